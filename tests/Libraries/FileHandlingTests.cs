/*
 * Tests for the file-handling library: text and XML logs, log-level settings, the hex, txt, map
 * and serial-number codecs of FileCoder, and the MD5-checked batch files. Each codec test feeds an
 * in-memory ASCII reader to a parse call that fills a record passed by ref. Where a writer exists,
 * the test encodes the record again and compares it with the input text. Bad-input theories expect
 * a FileCoderException. xUnit builds a new instance for every test, so each test gets its own
 * temporary directory, and Dispose deletes it with everything in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using FileHandling.Coding;
using FileHandling.Coding.Exceptions;
using FileHandling.Logging;
using Xunit;

namespace Tests.Libraries
{
    /// <summary>016_FileHandling: logs, log-level settings, hex/txt/map/serial-number codecs, MD5 batch files.</summary>
    public class FileHandlingTests : IDisposable
    {
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "FileHandlingTests_" + Guid.NewGuid().ToString("N"));

        public FileHandlingTests() { Directory.CreateDirectory(m_strDir); }

        public void Dispose() { Directory.Delete(m_strDir, true); }

        /// <summary>
        /// Wraps text as a stream reader over its ASCII bytes, so any non-ASCII character would
        /// arrive as '?'; the tests only pass ASCII here.
        /// </summary>
        private static StreamReader clReader(string strText)
        {
            return new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(strText)));
        }

        [Fact]
        public void TextLogWritesOnlyCategoriesWithinItsLevel()
        {
            string strFile = Path.Combine(m_strDir, "log", "LogFile.txt");
            // With level Warning, only the Error and Warning lines are written; the call without a
            // category and the Debug line are left out, which is why two lines are expected.
            FileLoggerTxt clLog = new FileLoggerTxt(strFile, LogLevel.Warning);
            clLog.WriteLine("err", LogCategory.Error);
            clLog.WriteLine("warn", LogCategory.WARNING);
            clLog.WriteLine("info");
            clLog.WriteLine("debug", LogCategory.Debug);

            string[] astrLines = File.ReadAllLines(strFile);
            Assert.Equal(2, astrLines.Length);
            Assert.EndsWith(LogCategory.Error + ": err", astrLines[0]);
            Assert.EndsWith(LogCategory.Warning + ": warn", astrLines[1]);

            // Clear empties the file but keeps it, so its length is 0 rather than the file being
            // missing.
            clLog.Clear();
            Assert.Equal(0, new FileInfo(strFile).Length);
        }

        [Fact]
        public void XmlLogKeepsOnlyTheNewestEntries()
        {
            string strFile = Path.Combine(m_strDir, "HistoryFile.xml");
            // Keeps at most 3 entries: after five writes, "a" and "b" are dropped and the file
            // holds c, d and e, oldest first.
            FileLoggerXml clLog = new FileLoggerXml(strFile, true, 3);
            foreach (string strEntry in new[] { "a", "b", "c", "d", "e" })
            {
                clLog.WriteLine(strEntry);
            }

            XmlDocument clDocument = new XmlDocument();
            clDocument.Load(strFile);
            XmlNodeList clEntries = clDocument.DocumentElement.ChildNodes;
            Assert.Equal(3, clEntries.Count);
            Assert.Equal("c", clEntries[0]["Data"].InnerText);
            Assert.Equal("e", clEntries[2]["Data"].InnerText);
        }

        [Fact]
        public void LogLevelSettingsAreWrittenAndReadBack()
        {
            string strFile = Path.Combine(m_strDir, "LogLevelSettings.xml");
            Dictionary<string, LogLevel> clSettings = new Dictionary<string, LogLevel> { { "Gui", LogLevel.Verbose }, { "Bcu", LogLevel.Error } };
            LogLevelManager.Write(strFile, clSettings);
            // The dictionary read back must equal the one written, key for key and level for
            // level.
            Assert.Equal(clSettings, LogLevelManager.clRead(strFile));
            // a key that is no XML name fails the write and leaves the settings written before
            Assert.Throws<FileHandling.Logging.Exceptions.LogLevelManagerException>(() => LogLevelManager.Write(strFile, new Dictionary<string, LogLevel> { { "Main Main", LogLevel.Info } }));
            // The earlier file must still read back unchanged, so the failed write left the last
            // good settings in place.
            Assert.Equal(clSettings, LogLevelManager.clRead(strFile));

            // A hand-written file with the level in lower case is also accepted, so reading does
            // not depend on the spelling Write uses.
            File.WriteAllText(strFile, "<LogLevelManager version=\"1.0\"><Timing>info</Timing></LogLevelManager>");
            Assert.Equal(LogLevel.Info, LogLevelManager.clRead(strFile)["Timing"]);
        }

        [Fact]
        public void HexRecordsAreParsedAndWrittenBack()
        {
            FileRecordHex clRecord = new FileRecordHex();
            // Two records on one reader: a data record, then an end record read by the second
            // parse call on the same reader.
            StreamReader clFile = clReader(":0300300002337A1E\n:00000001FF\n");
            // The data record reads as length 3, address 0x0030, type 00 and data 02 33 7A; its
            // checksum 1E is the two's complement of the byte sum 0x03+0x30+0x02+0x33+0x7A = 0xE2.
            FileCoder.ParseHexFileData(clFile, ref clRecord);
            Assert.Equal(0x0030, clRecord.wAddress);
            // abData can be longer than the record, so only the first bDataLength bytes are
            // compared.
            Assert.Equal(new byte[] { 0x02, 0x33, 0x7A }, new ArraySegment<byte>(clRecord.abData, 0, clRecord.bDataLength));

            MemoryStream clStream = new MemoryStream();
            // Disposing the writer flushes it; MemoryStream.ToArray still works after the stream
            // is closed.
            using (StreamWriter clOut = new StreamWriter(clStream))
            {
                FileCoder.WriteHexFileData(clOut, clRecord);
            }
            // Trim drops the line ending that the writer adds.
            Assert.Equal(":0300300002337A1E", Encoding.ASCII.GetString(clStream.ToArray()).Trim());

            FileCoder.ParseHexFileData(clFile, ref clRecord);
            Assert.Equal(HexRecordType.End, clRecord.enRecordType);
        }

        [Fact]
        public void TxtRecordsAreParsedAndWrittenBack()
        {
            // The address advances by each data line's length: "31 40 00 0A" sits at F000, so "B2
            // 40" lands at F004; a new "@" line sets the address again, and "q" ends the file.
            const string cstrText = "@F000\n31 40 00 0A\nB2 40\n@FFFE\n00 F0\nq\n";
            StreamReader clFile = clReader(cstrText);
            List<FileRecordTxt> aclRecords = new List<FileRecordTxt>();
            FileRecordTxt clRecord;
            // One record per call until the one that reports end of file, which is kept as well so
            // the write-back can emit "q".
            do
            {
                clRecord = new FileRecordTxt();
                FileCoder.ParseTxtFileData(clFile, ref clRecord);
                aclRecords.Add(clRecord);
            } while (!clRecord.boEndOfFile);
            Assert.Equal(0xF004, aclRecords[2].wAddress);
            Assert.Equal(new byte[] { 0xB2, 0x40 }, new ArraySegment<byte>(aclRecords[2].abData, 0, aclRecords[2].bDataLength));

            MemoryStream clStream = new MemoryStream();
            using (StreamWriter clOut = new StreamWriter(clStream))
            {
                foreach (FileRecordTxt clEach in aclRecords)
                {
                    FileCoder.WriteTxtFileData(clOut, clEach);
                }
            }
            // The writer's line endings may include "\r", so these are removed before comparing
            // with the input text.
            Assert.Equal(cstrText, Encoding.ASCII.GetString(clStream.ToArray()).Replace("\r", ""));
        }

        [Fact]
        public void MapLabelsAreResolvedAlsoAtLineStart()
        {
            // The first label is indented like the other lines, but the second starts at column 0,
            // and both must be found.
            StreamReader clFile = clReader("# linker map\n" +
                                           "   nAddrTabRef          F800   Data  Gb  tables\n" +
                                           "   main                 C000   Code  Gb  main\n" +
                                           "nAssocTabRef            F810   Data  Gb  tables\n" +
                                           "   init                 C100   Code  Gb  main\n");
            FileRecordMap[] aclRecords = { new FileRecordMap(), new FileRecordMap(), new FileRecordMap() };
            aclRecords[0].strLabel = "nAddrTabRef";
            aclRecords[1].strLabel = "nAssocTabRef";
            // Each call consumes input; the loop runs until the reader is at the end.
            while (!clFile.EndOfStream)
            {
                FileCoder.ParseMapFileData(clFile, ref aclRecords);
            }
            Assert.Equal(0xF800, aclRecords[0].wAddress);
            Assert.Equal(0xF810, aclRecords[1].wAddress);
            // The third record has no label set, so it keeps its default address of 0.
            Assert.Equal(0, aclRecords[2].wAddress);
        }

        [Fact]
        public void MapLabelIsNotMatchedInsideALongerSymbol()
        {
            // "m_pSerialNoBackup" starts with the sought label; it must not overwrite F000 with
            // F100.
            StreamReader clFile = clReader("   m_pSerialNo          F000   Data  Gb  main\n" +
                                           "   main                 C000   Code  Gb  main\n" +
                                           "   m_pSerialNoBackup    F100   Data  Gb  main\n" +
                                           "   init                 C100   Code  Gb  main\n");
            FileRecordMap[] aclRecords = { new FileRecordMap() };
            aclRecords[0].strLabel = "m_pSerialNo";
            while (!clFile.EndOfStream)
            {
                FileCoder.ParseMapFileData(clFile, ref aclRecords);
            }
            Assert.Equal(0xF000, aclRecords[0].wAddress);
        }

        [Fact]
        public void SerialNumberIsDecoded()
        {
            SerialNumber clSerialNumber = null;
            // Passing null shows that the parse call creates the SerialNumber itself and hands it
            // back through the ref.
            FileCoder.ParseSerialNumberData(clReader("00 1E 0E 01 E2 40\n"), ref clSerialNumber);
            Assert.Equal(SerialNumber.Manufacturer.Ixlavik, clSerialNumber.enGetManufacturer());
            Assert.Equal(SerialNumber.DeviceType.TouchPanel2, clSerialNumber.enGetDeviceType());
            // The plain number is held in the last three bytes: 0x01E240 = 123456.
            Assert.Equal(123456u, clSerialNumber.dwGetPlainSerialNumber());
        }

        [Theory]
        [InlineData(":0300300002337A1F")]   // checksum off by one
        [InlineData(":0300300202337A1C")]   // record type 02 is not accepted
        [InlineData("0300300002337A1E")]    // no start character
        [InlineData(":0400300002337A1E")]   // length does not match the data
        public void BadHexRecordIsRefused(string strLine)
        {
            FileRecordHex clRecord = new FileRecordHex();
            Assert.Throws<FileCoderException>(() => FileCoder.ParseHexFileData(clReader(strLine), ref clRecord));
        }

        [Theory]
        [InlineData("q\n31 40\n")]         // data before any address
        [InlineData("@F00\n")]             // short address line
        [InlineData("@F000\n31 4\n")]      // odd number of digits
        public void BadTxtRecordIsRefused(string strText)
        {
            string[] astrLines = strText.Split('\n');
            StreamReader clFile = clReader(strText);
            FileRecordTxt clRecord = new FileRecordTxt();
            // Split on the trailing newline yields one empty element more, so every line except
            // the last non-empty one parses without error. For "@F00\n", the length is 2, so the
            // loop does not run and the first parse must throw.
            for (int i = 0; i < astrLines.Length - 2; i++)
            {
                FileCoder.ParseTxtFileData(clFile, ref clRecord);
            }
            Assert.Throws<FileCoderException>(() => FileCoder.ParseTxtFileData(clFile, ref clRecord));
        }

        [Theory]
        [InlineData("00 1F 0E 01 E2 40")]  // unknown manufacturer
        [InlineData("00 1E 0E 00 00 00")]  // plain serial number 0
        [InlineData("00 1E 0E 01 E2")]     // too short
        public void BadSerialNumberIsRefused(string strLine)
        {
            SerialNumber clSerialNumber = null;
            // Each of the three lines must throw; the created serial number is never checked.
            Assert.Throws<FileCoderException>(() => FileCoder.ParseSerialNumberData(clReader(strLine), ref clSerialNumber));
        }

        [Fact]
        public void BatchFileIsEncodedCheckedAndDecoded()
        {
            FileInfo clPlain = new FileInfo(Path.Combine(m_strDir, "Script.bat"));
            File.WriteAllText(clPlain.FullName, "echo one\r\ncopy a b\r\n");

            FileInfo clEncoded = MD5HashCodeHandler.clBatchFileEncode(clPlain);
            // The encoded file begins with a batch comment line, so it stays a runnable batch
            // file.
            Assert.StartsWith("rem ", File.ReadAllLines(clEncoded.FullName)[0]);
            Assert.True(MD5HashCodeHandler.boBatchFileIsEncoded(clEncoded));
            // The plain file has no such line and must not count as encoded.
            Assert.False(MD5HashCodeHandler.boBatchFileIsEncoded(clPlain));

            FileInfo clDecoded = MD5HashCodeHandler.clBatchFileDecode(clEncoded);
            // Decoding must return the text of the plain file exactly.
            Assert.Equal(File.ReadAllText(clPlain.FullName), File.ReadAllText(clDecoded.FullName));
        }

        [Fact]
        public void BatchFileWithNonAsciiTextIsDecodedByteForByte()
        {
            FileInfo clPlain = new FileInfo(Path.Combine(m_strDir, "Script.bat"));
            // "copy März.txt b" in code page 1252, where the 0xE4 for "ä" is no valid UTF-8.
            byte[] abPlain = Encoding.ASCII.GetBytes("copy M?rz.txt b\r\n");
            // Index 6 is the '?' after "copy M"; the raw byte 0xE4 replaces it.
            abPlain[6] = 0xE4;
            File.WriteAllBytes(clPlain.FullName, abPlain);

            FileInfo clEncoded = MD5HashCodeHandler.clBatchFileEncode(clPlain);
            Assert.True(MD5HashCodeHandler.boBatchFileIsEncoded(clEncoded));
            // The bytes are compared, not the text, so any re-encoding of 0xE4 would fail the
            // test.
            Assert.Equal(abPlain, File.ReadAllBytes(MD5HashCodeHandler.clBatchFileDecode(clEncoded).FullName));
        }

        [Fact]
        public void TamperedBatchFileIsRefused()
        {
            FileInfo clPlain = new FileInfo(Path.Combine(m_strDir, "Script.bat"));
            File.WriteAllText(clPlain.FullName, "echo one\r\n");
            FileInfo clEncoded = MD5HashCodeHandler.clBatchFileEncode(clPlain);
            // A line added after encoding must make the check fail.
            File.AppendAllText(clEncoded.FullName, "del *.*\r\n");

            Assert.False(MD5HashCodeHandler.boBatchFileIsEncoded(clEncoded));
            Assert.Throws<MD5HashCodeHandlerException>(() => MD5HashCodeHandler.clBatchFileDecode(clEncoded));
            // The failed decode must not leave a decoded file next to the encoded one.
            Assert.False(File.Exists(Path.Combine(m_strDir, "Script_Encoded_Decoded.bat")));
        }
    }
}

/*
 * Reads the family name of a font file at construction. The constructor opens the file read-only,
 * parses the big-endian header and finds the name table through the table directory. It then walks
 * the name records for name id 1 and decodes that string into strFontName. All reads go through
 * one FileStream in order, each Read continuing where the last one stopped; explicit seeks are
 * used only to jump to the name table, to the string storage and back. A missing file, a wrong
 * version, a missing name table and an unsupported encoding each throw FontFileException.
 */
using System;
using System.Text;
using System.IO;

namespace FontFileHandling
{
    public class FontFile
    {
        private const ushort cwHeaderSize = 12;
        private const ushort cwTablesDirectorySize = 16;
        private const ushort cwNameTableHeaderSize = 6;
        private const ushort cwNameRecordSize = 12;

        /// <summary>
        /// Set only when a record with name id 1 and a non-zero string length is found. If the name
        /// table has no such record, it stays null and no exception is thrown.
        /// </summary>
        public string strFontName;

        // Header
        private ushort wMajorVersion;
        private ushort wMinorVersion;
        private ushort wNumOfTables;

        // Directory
        private byte[] abTag = new byte[4];
        private uint dwCheckSum;
        private uint dwOffset;
        private uint dwLength;

        // Name Table Header
        private ushort wFSelector;        
        private ushort wNameRecordsCount;        
        private ushort wStorageOffset;

        // Name Record
        private ushort wPlatformId;
        private ushort wEncodingId;
        private ushort wNameId;
        private ushort wStringLength;
        private ushort wStringOffset;

        /// <summary>
        /// Assigned in the constructor's using statement, so it is disposed when parsing ends and
        /// cannot be read from afterwards.
        /// </summary>
        private FileStream m_clFontFileStream;
                        
        public FontFile(string strFontFilePath)
        {
            // Checking first makes a missing path raise FontFileException instead of the exception
            // FileStream would throw.
            if (!File.Exists(strFontFilePath))
            {
                throw new FontFileException("The Font File: " + strFontFilePath + " does not exist!");
            }

            using (m_clFontFileStream = new FileStream(strFontFilePath, FileMode.Open, FileAccess.Read))
            {
            
                #region Header
                // The first 12 bytes hold the header. Major version is at bytes 0-1, minor version
                // at 2-3 and table count at 4-5; the remaining bytes are not read.
                byte[] abHeader = new byte[12];
                m_clFontFileStream.Read(abHeader, 0, 12);

                byte[] abWord = new byte[2];

                Array.Copy(abHeader, 0, abWord, 0, 2);
                // Font fields are stored most significant byte first. Reversing them lets
                // BitConverter, which reads in host byte order, decode them on a little-endian
                // machine: bytes 0x00 0x01 become 0x01 0x00 and give 1.
                abWord = ChangeByteOrder(abWord);
                wMajorVersion = BitConverter.ToUInt16(abWord, 0);

                Array.Copy(abHeader, 2, abWord, 0, 2);
                abWord = ChangeByteOrder(abWord);
                wMinorVersion = BitConverter.ToUInt16(abWord, 0);

                Array.Copy(abHeader, 4, abWord, 0, 2);
                abWord = ChangeByteOrder(abWord);
                wNumOfTables = BitConverter.ToUInt16(abWord, 0);

                // Only version 1.0 is accepted; any other pair throws before the directory is
                // read.
                if (wMajorVersion != 1 || wMinorVersion != 0)
                {
                    throw new FontFileException("Invalid Font File: " + strFontFilePath);        
                }
                #endregion

                // Seek the name table in the directory
                #region TableDirectory
                bool boFound = false;
                // Directory entries are 16 bytes each and follow the header directly, so each Read
                // continues where the previous one stopped. Bytes 0-3 are the tag, 8-11 the table
                // offset and 12-15 its length; bytes 4-7 are not read.
                for(ushort i=0;i<wNumOfTables;i++)
                {
                    byte[] abTableDirectoryEntry = new byte[16];
                    m_clFontFileStream.Read(abTableDirectoryEntry,0,16);

                    Array.Copy(abTableDirectoryEntry,0,abTag,0,4);
                    string strTag = strAsciiToString(abTag, Encoding.ASCII);

                    // The comparison ignores case, and the loop stops at the first match, so any
                    // later entry with the same tag is ignored.
                    if(strTag.ToLower() == "name")
                    {
                        byte[] abTmpDWord = new byte[4];

                        boFound = true;

                        Array.Copy(abTableDirectoryEntry, 8, abTmpDWord, 0, 4);
                        abTmpDWord = ChangeByteOrder(abTmpDWord);
                        dwOffset = BitConverter.ToUInt32(abTmpDWord, 0);

                        Array.Copy(abTableDirectoryEntry, 12, abTmpDWord, 0, 4);
                        abTmpDWord = ChangeByteOrder(abTmpDWord);
                        dwLength = BitConverter.ToUInt32(abTmpDWord, 0);

                        break;
                    }


                }
                #endregion

                // Seek the font name, inside the Name Table
                #region NameTable
                if(boFound)
                {
                    // dwOffset counts from the start of the file, hence the Begin origin. The
                    // 6-byte table header holds the record count at bytes 2-3 and the storage
                    // offset, relative to the table start, at bytes 4-5.
                    m_clFontFileStream.Seek(dwOffset,SeekOrigin.Begin);

                    byte[] abNameTableHeader = new byte[6];
                    m_clFontFileStream.Read(abNameTableHeader, 0, 6);

                    byte[] abTmpWord = new byte[2];
                    Array.Copy(abNameTableHeader, 2, abTmpWord, 0, 2);
                    abTmpWord = ChangeByteOrder(abTmpWord);
                    wNameRecordsCount = BitConverter.ToUInt16(abTmpWord, 0);

                    Array.Copy(abNameTableHeader, 4, abTmpWord, 0, 2);
                    abTmpWord = ChangeByteOrder(abTmpWord);
                    wStorageOffset = BitConverter.ToUInt16(abTmpWord, 0);
                }
                else
                {
                    // Reached when no directory entry carries the name tag, which includes a table
                    // count of zero.
                    throw new FontFileException("No font name found in the File: " + strFontFilePath);                    
                }

                #endregion

                // Seek the first occurrence of NameRecord for the name Id equal to 1
                #region NameRecord
                byte[] abNameRecord = new byte[12];
                // Name records are 12 bytes each and follow the table header directly, so they are
                // read in order. Bytes 4-5 of each record are not read.
                for(ushort i=0;i<wNameRecordsCount;i++)
                {
                    m_clFontFileStream.Read(abNameRecord,0,12);

                    byte[] abTmpWord = new byte[2];

                    Array.Copy(abNameRecord,6, abTmpWord, 0, 2);
                    abTmpWord = ChangeByteOrder(abTmpWord);
                    wNameId = BitConverter.ToUInt16(abTmpWord, 0);

                    if (wNameId == 1)
                    {
                        Array.Copy(abNameRecord, 0, abTmpWord, 0, 2);
                        abTmpWord = ChangeByteOrder(abTmpWord);
                        wPlatformId = BitConverter.ToUInt16(abTmpWord, 0);

                        Array.Copy(abNameRecord, 2, abTmpWord, 0, 2);
                        abTmpWord = ChangeByteOrder(abTmpWord);
                        wEncodingId = BitConverter.ToUInt16(abTmpWord, 0);

                        // The encoding is chosen before the length is read, so a name id 1 record
                        // with an unsupported platform and encoding throws from clGetEncoding
                        // instead of being skipped.
                        Encoding clEncoding = clGetEncoding();

                        Array.Copy(abNameRecord, 8, abTmpWord, 0, 2);
                        abTmpWord = ChangeByteOrder(abTmpWord);
                        wStringLength = BitConverter.ToUInt16(abTmpWord, 0);

                        Array.Copy(abNameRecord, 10, abTmpWord, 0, 2);
                        abTmpWord = ChangeByteOrder(abTmpWord);
                        wStringOffset = BitConverter.ToUInt16(abTmpWord, 0);

                        // save current position
                        ushort wCurrentPosition = (ushort)m_clFontFileStream.Position;

                        byte[] abFontName = new byte[wStringLength];

                        // The string lies at the table offset plus the storage offset plus the
                        // record's own offset. For example, 256 + 16 + 70 gives byte 342 of the
                        // file.
                        m_clFontFileStream.Seek(dwOffset + wStringOffset + wStorageOffset,SeekOrigin.Begin);
                        m_clFontFileStream.Read(abFontName, 0, wStringLength);

                        // A string length of 0 gives an empty array. That record is skipped by
                        // seeking back to the saved position so the next record can be read;
                        // otherwise decoding ends the search.
                        if (abFontName.Length > 0)
                        {
                            strFontName = strAsciiToString(abFontName, clEncoding);

                            break;
                        }
                        else
                        {
                            m_clFontFileStream.Seek(wCurrentPosition, SeekOrigin.Begin);
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Maps the record's platform id and encoding id to a decoder. Platform 0, and platform 3
        /// with encoding 1, give big-endian UTF-16; platform 1 gives ASCII; any other combination
        /// throws FontFileException.
        /// </summary>
        private Encoding clGetEncoding()
        {
            if (wPlatformId == 0)
            {
                return Encoding.BigEndianUnicode;
            }
            else if (wPlatformId == 1)
            {
                return Encoding.ASCII;
            }
            else if (wPlatformId == 3 && wEncodingId == 1)
            {
                return Encoding.BigEndianUnicode;
            }
            else
            {
                throw new FontFileException("Unsupported Character Encoding Platform Id.: " +
                                              wPlatformId.ToString()                        +
                                              " Encoding Id: " + wEncodingId.ToString());
            }
        }

        /// <summary>
        /// Decodes with whatever encoding it is given, not only ASCII. The char array is sized by
        /// GetCharCount first, so 8 bytes of big-endian UTF-16 give 4 characters.
        /// </summary>
        private string strAsciiToString(byte[] abAsciiData,Encoding clEncoding)
        {
            char[] achData = new char[clEncoding.GetCharCount(abAsciiData, 0, abAsciiData.Length)];
            clEncoding.GetChars(abAsciiData, 0, abAsciiData.Length, achData, 0);
            string str = new string(achData);

            return str;
        }

        /// <summary>
        /// Returns a new reversed array and leaves abSource unchanged. It works for any length and
        /// is called here with 2 and 4 bytes.
        /// </summary>
        private byte[] ChangeByteOrder(byte[] abSource)
        {
            byte[] abResult = new byte[abSource.Length];
            for(uint i=0;i < abSource.Length;i++)
            {
                abResult[i] = abSource[abSource.Length - 1 - i];
            }

            return abResult;
        }
    }
}

/*
 * Runs the programmer against a LoaderDevice on the far side of a PseudoTerminalPair and checks
 * the device's memory, its command log, the progress values and the GPIO pin history. Each test
 * gets a fresh temporary root holding the loader driver files, the firmware hex and map files
 * written by WriteFirmware, and the cable's link names. Jobs finish asynchronously: the
 * programmer's events collect exceptions and progress values under locks and set one
 * ManualResetEvent that WaitCompleted waits on, so a test running several jobs must clear the
 * lists and Reset the event between them. Jobs signal completion even when they fail, which is how
 * the error cases are checked. Dispose releases the programmer, device and cable in that order and
 * then deletes the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using BslLoader;
using BslProg;
using BslProg.TargetMsp;
using FileHandling.Logging;
using Xunit;

namespace Tests.Programming
{
    /// <summary>
    /// The programmer on a socat pseudo-terminal pair (unique link names in a temporary folder) against the
    /// loader stand-in; the RST/TCK pins are read back from the MNCFHWLib stand-in.
    /// </summary>
    public class ProgrammerTests : IDisposable
    {
        /// <summary>
        /// The pin history is read as text into a caller-sized buffer; GPIOStubClear empties it,
        /// which the constructor does so each test starts from an empty history.
        /// </summary>
        [DllImport("MNCFHWLib.dll")]
        private static extern int GPIOStubHistory(StringBuilder clBuffer, int iLength);
        [DllImport("MNCFHWLib.dll")]
        private static extern void GPIOStubClear();

        /// <summary>
        /// Both histories are compared literally; each ends in a space so that cstrBslEntry +
        /// cstrReset matches the whole history of one job.
        /// </summary>
        private const string cstrBslEntry = "52:O0 48:O1 48:O0 48:O1 48:O0 52:I0 48:I0 ";
        private const string cstrReset = "52:O0 52:I0 ";
        /// <summary>
        /// Six-byte serial numbers; WriteFirmware puts them at 0xF000 and at the serial property
        /// address.
        /// </summary>
        private static readonly byte[] m_abSerialOld = { 0x00, 0xC5, 0x11, 0x22, 0x33, 0x44 };
        private static readonly byte[] m_abSerialNew = { 0x00, 0xC5, 0x55, 0x66, 0x77, 0x88 };

        private readonly string m_strRoot;
        private readonly PseudoTerminalPair m_clCable;
        private readonly LoaderDevice m_clDevice;
        private readonly Programmer m_clProgrammer;
        /// <summary>
        /// Both lists are filled from event handlers that lock them, as the handlers may run on a
        /// thread other than the test's.
        /// </summary>
        private readonly List<Exception> m_aclExceptions = new List<Exception>();
        private readonly List<byte> m_abProgress = new List<byte>();
        /// <summary>
        /// Not auto-reset: once set it stays set until Reset, so a second job needs a Reset first.
        /// </summary>
        private readonly ManualResetEvent m_clCompleted = new ManualResetEvent(false);

        public ProgrammerTests()
        {
            m_strRoot = Path.Combine(Path.GetTempPath(), "bsl-" + Guid.NewGuid().ToString("N"));
            string strBase = Path.Combine(m_strRoot, "base");
            // loader drivers (TI-txt) that the programmer loads into RAM
            Write(Path.Combine(strBase, "Drivers", "BSL_Driver_V160_Complete.txt"), "@0220\r\n31 40 00 0A 3F 40 00 00 B0 12 34 12 30 41 00 00\r\nq\r\n");
            Write(Path.Combine(strBase, "Drivers", "BSL_Driver_V110_Patch.txt"), "@0220\r\n31 40 00 0A\r\nq\r\n");

            // The program side is named COM1, the device side loader, both under the test root.
            m_clCable = new PseudoTerminalPair(Path.Combine(m_strRoot, "COM1"), Path.Combine(m_strRoot, "loader"));
            m_clDevice = new LoaderDevice(m_clCable.strDeviceSide);

            // Verbose logging, with base as the folder that holds Drivers.
            m_clProgrammer = new Programmer(m_clCable.strProgramSide, strBase, LogLevel.Verbose);
            m_clProgrammer.OnExceptionOccured += delegate (Exception clException) { lock (m_aclExceptions) m_aclExceptions.Add(clException); };
            m_clProgrammer.OnBcuFirmwareProgressIndication += delegate (byte bValue) { lock (m_abProgress) m_abProgress.Add(bValue); };
            m_clProgrammer.OnBcuTablesProgressIndication += delegate (byte bValue) { lock (m_abProgress) m_abProgress.Add(bValue); };
            // Firmware and table jobs set the same event, so WaitCompleted serves both kinds.
            m_clProgrammer.OnBcuFirmwareCompleted += delegate { m_clCompleted.Set(); };
            m_clProgrammer.OnBcuTablesCompleted += delegate { m_clCompleted.Set(); };
            GPIOStubClear();
        }

        public void Dispose()
        {
            // The programmer is disposed before the device and the cable it talks through.
            m_clProgrammer.Dispose();
            m_clDevice.Dispose();
            m_clCable.Dispose();
            Directory.Delete(m_strRoot, true);
        }

        private static void Write(string strPath, string strText)
        {
            // Creates missing folders first, so Write works for nested paths such as base\Drivers.
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            File.WriteAllText(strPath, strText);
        }

        private static string strGpioHistory()
        {
            // The buffer's capacity is passed as the length the library may fill.
            StringBuilder clBuffer = new StringBuilder(8192);
            GPIOStubHistory(clBuffer, clBuffer.Capacity);
            return clBuffer.ToString();
        }

        private void WaitCompleted()
        {
            // Fails the test with a message instead of waiting forever if no completion event
            // arrives within 60 seconds.
            Assert.True(m_clCompleted.WaitOne(60000), "job did not complete");
        }

        /// <summary>
        /// Consecutive byte values, wrapping at 256 through the byte cast: abRange(0xA0, 16) is
        /// A0..AF, and abRange(0x10, 600) reaches 0xFF at index 239 and restarts at 0x00 at index
        /// 240.
        /// </summary>
        private static byte[] abRange(byte bFirst, int iLength)
        {
            byte[] abData = new byte[iLength];
            for (int i = 0; i < iLength; i++) abData[i] = (byte)(bFirst + i);
            return abData;
        }

        /// <summary>
        /// A firmware image: code at 0xE000 (longer than one loader frame), ETS tables at 0xE800 (pointers at 0xF010), serial number at
        /// 0xF000 (master reset) and in info memory (property), record table at 0xF400, interrupt vectors
        /// (the loader password) at 0xFFE0; and its linker map.
        /// </summary>
        private static void WriteFirmware(string strDirectory, byte bCode, byte[] abSerial, ushort wSerialProperty, byte bVector, bool boWithSerialLabel)
        {
            // Sixteen pairs of bVector and 0xE0 fill the 32 bytes 0xFFE0..0xFFFF, so the last
            // vector at 0xFFFE holds bVector, 0xE0, which the tests read back; 0xF000 gets the
            // serial followed by two zero bytes.
            HexImage.Write(Path.Combine(strDirectory, "TOUCH2.HEX"), new[] {
                new KeyValuePair<ushort, byte[]>(wSerialProperty, abSerial),
                new KeyValuePair<ushort, byte[]>(0xE000, abRange(bCode, 600)),
                new KeyValuePair<ushort, byte[]>(0xE800, abRange(0x40, 48)),
                new KeyValuePair<ushort, byte[]>(0xF000, abSerial.Concat(new byte[] { 0, 0 }).ToArray()),
                new KeyValuePair<ushort, byte[]>(0xF010, new byte[] { 0xE8, 0x00, 0xE8, 0x10, 0xE8, 0x20, 0x00, 0x00 }),
                new KeyValuePair<ushort, byte[]>(0xF400, abRange(0xA0, 16)),
                new KeyValuePair<ushort, byte[]>(0xFFE0, Enumerable.Repeat(new byte[] { bVector, 0xE0 }, 16).SelectMany(a => a).ToArray()) });
            // Each symbol line gives name, hex address and module, followed by a separator line.
            StringBuilder clMap = new StringBuilder("# linker map\r\n");
            string[,] astrSymbols = {
                { boWithSerialLabel ? "m_pSerialNo" : "m_pSerialNumber", "F000" }, { "nSerialNo", wSerialProperty.ToString("X4") },
                { "nAddrTabRef", "F010" }, { "nAssocTabRef", "F012" }, { "nIntObTabRef", "F014" }, { "pCommObjectTable", "E820" },
                { "Rec00", "F100" }, { "Rec02", "F110" }, { "pRecordTable", "F400" } };
            for (int i = 0; i < astrSymbols.GetLength(0); i++)
            {
                clMap.Append("    " + astrSymbols[i, 0] + "    " + astrSymbols[i, 1] + "    main.r43\r\n");
                clMap.Append("    ----\r\n");
            }
            Write(Path.Combine(strDirectory, "TOUCH2.MAP"), clMap.ToString());
        }

        private byte[] abMemory(int iAddress, int iLength)
        {
            // The device's memory is indexed by address, so skipping iAddress bytes starts the
            // slice at that address.
            return m_clDevice.abMemory.Skip(iAddress).Take(iLength).ToArray();
        }

        [Fact]
        public void FirmwareProgramWritesTheImageWithTheNewSerialNumber()
        {
            string strFirmware = Path.Combine(m_strRoot, "msp");
            // A blank serial at 0x1080 and vector bytes 0x00; the new serial is supplied by the
            // job.
            WriteFirmware(strFirmware, 0x10, new byte[6], 0x1080, 0x00, true);

            m_clProgrammer.BcuFirmwareProgram(MspType.MSP430F149, Path.Combine(strFirmware, "TOUCH2.HEX"), Path.Combine(strFirmware, "TOUCH2.MAP"), m_abSerialNew);
            WaitCompleted();

            Assert.Empty(m_aclExceptions);
            Assert.Equal(abRange(0x10, 600), abMemory(0xE000, 600));
            // The new serial must land both at 0xF000 and at the property address from the map.
            Assert.Equal(m_abSerialNew, abMemory(0xF000, 6));
            Assert.Equal(m_abSerialNew, abMemory(0x1080, 6));
            Assert.Equal(new byte[] { 0x00, 0xE0 }, abMemory(0xFFFE, 2));
            // The intermediate file with the serial set must not remain in the firmware folder.
            Assert.False(File.Exists(Path.Combine(strFirmware, "TOUCH2_SerialNumberSet.hex")));
            // Distinct keeps the first occurrence of each value in order, so this checks the
            // sequence of progress steps.
            Assert.Equal(new byte[] { 1, 7, 18, 77, 78, 99, 100 }, m_abProgress.Distinct());
            // loader driver started from RAM, then 38400 Bd; BSL entry before and a reset after the job
            Assert.Equal(LoaderDevice.cwVersionDriver, m_clDevice.wBslVersion);
            Assert.Equal(38400, m_clDevice.iBaudRate);
            // The pin history is exactly one BSL entry before the job and one reset after it.
            Assert.Equal(cstrBslEntry + cstrReset, strGpioHistory());
        }

        [Fact]
        public void LoaderDriverWithASectionAtAnOddAddressIsVerified()
        {
            // the ROM loader verifies the driver by reading it back; its second section starts at an odd address
            Write(Path.Combine(m_strRoot, "base", "Drivers", "BSL_Driver_V160_Complete.txt"), "@0220\r\n31 40 00 0A 3F 40 00 00 B0 12 34 12 30 41 00 00\r\n@0233\r\n12 34 56\r\nq\r\n");
            string strFirmware = Path.Combine(m_strRoot, "msp");
            WriteFirmware(strFirmware, 0x10, new byte[6], 0x1080, 0x00, true);

            m_clProgrammer.BcuFirmwareProgram(MspType.MSP430F149, Path.Combine(strFirmware, "TOUCH2.HEX"), Path.Combine(strFirmware, "TOUCH2.MAP"), m_abSerialNew);
            WaitCompleted();

            Assert.Empty(m_aclExceptions);
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56 }, abMemory(0x0233, 3));
        }

        [Fact]
        public void FirmwareUpdateKeepsTheSerialNumberAndBacksUpTheOldFirmware()
        {
            string strOld = Path.Combine(m_strRoot, "msp_old");
            string strNew = Path.Combine(m_strRoot, "msp");
            // The device holds the old firmware with its serial; the new firmware has a blank
            // serial, its property at 0x1090 and vector byte 0x02.
            WriteFirmware(strOld, 0x10, m_abSerialOld, 0x1080, 0x00, true);
            WriteFirmware(strNew, 0x20, new byte[6], 0x1090, 0x02, true);
            m_clDevice.LoadHex(Path.Combine(strOld, "TOUCH2.HEX"));

            m_clProgrammer.BcuFirmwareUpdate(MspType.MSP430F149, Path.Combine(strNew, "TOUCH2.HEX"), Path.Combine(strNew, "TOUCH2.MAP"), Path.Combine(strOld, "TOUCH2.HEX"), Path.Combine(strOld, "TOUCH2.MAP"));
            WaitCompleted();

            Assert.Empty(m_aclExceptions);
            Assert.Equal(abRange(0x20, 64), abMemory(0xE000, 64));
            // The old serial is kept at 0xF000 and moved to the new firmware's property address
            // 0x1090.
            Assert.Equal(m_abSerialOld, abMemory(0xF000, 6));
            Assert.Equal(m_abSerialOld, abMemory(0x1090, 6));
            Assert.Equal(new byte[] { 0x02, 0xE0 }, abMemory(0xFFFE, 2));
            // The command seen in the refused-password test, where the device is erased, must not
            // be among the first six commands.
            Assert.DoesNotContain("18 FFFE A506", m_clDevice.clCommands.Take(6));
            // The backup is written to Backup under the old firmware's folder, with lowercase
            // extensions, and holds the old code and serial.
            byte[] abBackup = HexImage.abRead(Path.Combine(strOld, "Backup", "TOUCH2.hex"));
            Assert.Equal(abRange(0x10, 64), abBackup.Skip(0xE000).Take(64));
            Assert.Equal(m_abSerialOld, abBackup.Skip(0x1080).Take(6));
            Assert.True(File.Exists(Path.Combine(strOld, "Backup", "TOUCH2.map")));
            // The intermediate file with the resumed serial must not remain.
            Assert.False(File.Exists(Path.Combine(strNew, "TOUCH2_SerialNumberResumed.hex")));
            Assert.Equal(100, m_abProgress.Last());
        }

        [Fact]
        public void TablesWriteReplacesTheTableSegmentsAndResetDeviceTogglesReset()
        {
            string strFirmware = Path.Combine(m_strRoot, "msp");
            WriteFirmware(strFirmware, 0x10, m_abSerialOld, 0x1080, 0x00, true);
            m_clDevice.LoadHex(Path.Combine(strFirmware, "TOUCH2.HEX"));
            string strTables = Path.Combine(m_strRoot, "EtsPlugIn", "tables_e.hex");
            // The tables file only covers 16 bytes at 0xE800.
            HexImage.Write(strTables, new[] { new KeyValuePair<ushort, byte[]>(0xE800, abRange(0x80, 16)) });

            m_clProgrammer.BcuTablesWrite(strTables, MspType.MSP430F149, Path.Combine(strFirmware, "TOUCH2.HEX"), Path.Combine(strFirmware, "TOUCH2.MAP"));
            WaitCompleted();

            Assert.Empty(m_aclExceptions);
            Assert.Equal(abRange(0x80, 16), abMemory(0xE800, 16));
            // 0xE810..0xE82F keep the firmware's values: abRange(0x40, 48) at offset 16 starts at
            // 0x50.
            Assert.Equal(abRange(0x50, 32), abMemory(0xE810, 32));
            // The record table at 0xF400 is left erased, all 0xFF.
            Assert.Equal(Enumerable.Repeat((byte)0xFF, 16), abMemory(0xF400, 16));
            Assert.Equal(abRange(0x10, 64), abMemory(0xE000, 64));
            Assert.Equal(m_abSerialOld, abMemory(0xF000, 6));
            // No temporary tables_e_* files remain next to the tables file.
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(strTables), "tables_e_*"));
            Assert.Equal(new byte[] { 1, 61, 72, 83, 85, 99, 100 }, m_abProgress.Distinct());

            // The history is cleared so only ResetDevice's pins are compared.
            GPIOStubClear();
            // The history is checked right after the call without waiting for a completion event.
            m_clProgrammer.ResetDevice();
            Assert.Equal(cstrReset, strGpioHistory());
        }

        [Fact]
        public void RefusedPasswordErasesTheDeviceBeforeProgramming()
        {
            string strOld = Path.Combine(m_strRoot, "msp_old");
            string strNew = Path.Combine(m_strRoot, "msp");
            WriteFirmware(strOld, 0x10, m_abSerialOld, 0x1080, 0x00, true);
            WriteFirmware(strNew, 0x20, new byte[6], 0x1080, 0x02, true);
            m_clDevice.LoadHex(Path.Combine(strOld, "TOUCH2.HEX"));
            // the panel's copy of the old firmware does not match the device: its password is refused
            WriteFirmware(strOld, 0x10, m_abSerialOld, 0x1080, 0x04, true);

            m_clProgrammer.BcuFirmwareUpdate(MspType.MSP430F149, Path.Combine(strNew, "TOUCH2.HEX"), Path.Combine(strNew, "TOUCH2.MAP"), Path.Combine(strOld, "TOUCH2.HEX"), Path.Combine(strOld, "TOUCH2.MAP"));
            WaitCompleted();

            Assert.Empty(m_aclExceptions);
            // The erase command appears in the device's command log.
            Assert.Contains("18 FFFE A506", m_clDevice.clCommands);
            // No backup is made when the password is refused.
            Assert.False(Directory.Exists(Path.Combine(strOld, "Backup")));
            Assert.Equal(abRange(0x20, 64), abMemory(0xE000, 64));
            // The old serial is not carried over: 0xF000 holds the new image's six zero bytes.
            Assert.Equal(new byte[6], abMemory(0xF000, 6));
        }

        [Fact]
        public void FirmwareProgramReportsNakBadRecordAndMissingLabel()
        {
            string strFirmware = Path.Combine(m_strRoot, "msp");
            string strHex = Path.Combine(strFirmware, "TOUCH2.HEX");
            string strMap = Path.Combine(strFirmware, "TOUCH2.MAP");

            // a flash cell that does not take the data: the loader answers NAK with the address in its error buffer
            WriteFirmware(strFirmware, 0x10, new byte[6], 0x1080, 0x00, true);
            // The device fails to take data at 0xE004 until this is set back to 0.
            m_clDevice.wStuckAddress = 0xE004;
            m_clProgrammer.BcuFirmwareProgram(MspType.MSP430F149, strHex, strMap, m_abSerialNew);
            WaitCompleted();
            // Exactly one exception is reported, naming the address.
            Assert.Contains("Error occured at address = 0xE004", Assert.Single(m_aclExceptions).ToString());
            m_clDevice.wStuckAddress = 0;

            // a record whose checksum does not match
            m_aclExceptions.Clear();
            m_clCompleted.Reset();
            string[] astrLines = File.ReadAllLines(strHex);
            // The last two characters of the third line are replaced with 00.
            astrLines[2] = astrLines[2].Substring(0, astrLines[2].Length - 2) + "00";
            File.WriteAllLines(strHex, astrLines);
            m_clProgrammer.BcuFirmwareProgram(MspType.MSP430F149, strHex, strMap, m_abSerialNew);
            WaitCompleted();
            Assert.Contains("Invalid checksum", Assert.Single(m_aclExceptions).ToString());

            // a map without the serial number's label
            m_aclExceptions.Clear();
            m_clCompleted.Reset();
            // Rewriting both files restores valid hex records and leaves out the serial number's
            // label.
            WriteFirmware(strFirmware, 0x10, new byte[6], 0x1080, 0x00, false);
            m_clProgrammer.BcuFirmwareProgram(MspType.MSP430F149, strHex, strMap, m_abSerialNew);
            WaitCompleted();
            Assert.Contains("Searched label could not be resolved: m_pSerialNo", Assert.Single(m_aclExceptions).ToString());
            // A failed serial lookup leaves no intermediate file with the serial set.
            Assert.False(File.Exists(Path.Combine(strFirmware, "TOUCH2_SerialNumberSet.hex")));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BslLoader;
using Tests.Programming;
using Microsoft.WindowsCE.Forms;
using Xunit;

namespace Tests.DeviceProgram
{
    /// <summary>
    /// Takes the device program's window messages, as the watchdog process does on the device.
    /// </summary>
    public class WatchdogMessages : MessageWindow
    {
        public const int csdwRetrigger = 0x400;
        public const int csdwForce = 0x401;
        public const int csdwReboot = 0x402;

        readonly List<int> m_aclMessages = new List<int>();

        protected override void WndProc(ref Message stMessage)
        {
            lock (m_aclMessages)
            {
                m_aclMessages.Add(stMessage.Msg);
            }
        }

        public int Count(int sdwMessage)
        {
            lock (m_aclMessages)
            {
                return m_aclMessages.FindAll(m => m == sdwMessage).Count;
            }
        }
    }

    /// <summary>
    /// The device program as it is started on the panel: GUI.exe with the watchdog's window handle,
    /// in a folder of its own (the serial ports COM1/COM3 and the stick "Hard Disk" are found there).
    /// </summary>
    public class DeviceStartTests : IDisposable
    {
        public const string cstrLogFile = "/Application Data/Eib/Gui/LogFile.txt";

        readonly string m_strDirectory;
        readonly List<Process> m_aclProcesses = new List<Process>();
        readonly WatchdogMessages m_clWatchdog = new WatchdogMessages();

        public DeviceStartTests()
        {
            m_strDirectory = Path.Combine(Path.GetTempPath(), "DeviceStartTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_strDirectory);
            InstallDevice();
            // Every start writes the program's log anew.
            File.Delete(cstrLogFile);
        }

        /// <summary>
        /// The panel as stubs/device-start.sh sets it up: log levels, loader drivers, the sample image,
        /// a BCU programmed at the factory, the display angle in the registry.
        /// </summary>
        public static void InstallDevice()
        {
            string strRoot = DeviceStartTests.strRoot();
            Directory.CreateDirectory("/Application Data/Eib/Gui");
            File.Copy(Path.Combine(strRoot, "022_GUI", "Gui", "LogLevelSettings.xml"), "/Application Data/Eib/Gui/LogLevelSettings.xml", true);
            Directory.CreateDirectory("/Application Data/Eib/BslProg/Drivers");
            File.WriteAllText("/Application Data/Eib/BslProg/Drivers/BSL_Driver_V160_Complete.txt", "@0220\r\n31 40 00 0A 3F 40 00 00 B0 12 34 12 30 41 00 00\r\nq\r\n");
            File.WriteAllText("/Application Data/Eib/BslProg/Drivers/BSL_Driver_V110_Patch.txt", "@0220\r\n31 40 00 0A\r\nq\r\n");
            Directory.CreateDirectory("/Application Data/Eib/Commissioning");
            File.WriteAllText("/Application Data/Eib/Commissioning/Persistence.xml", "<Commissioner version=\"1.0\">" +
                "<m_boUpdateFirmwareXscaleIsRequired>false</m_boUpdateFirmwareXscaleIsRequired>" +
                "<m_boUpdateFirmwareMspIsRequired>false</m_boUpdateFirmwareMspIsRequired>" +
                "<m_boUpdateTablesIsRequired>false</m_boUpdateTablesIsRequired></Commissioner>");
            // The device's file system ignores case: the commissioner writes the skin folder as "system",
            // the GUI reads "System"; here the one name is a link to the other.
            Shell("rm -rf '/Application Data/Eib/EtsPlugIn' && cp -r '" + strRoot + "/sample/EtsPlugIn' '/Application Data/Eib/EtsPlugIn'"
                + " && cd '/Application Data/Eib/EtsPlugIn' && mv System system && ln -s system System");
            // The BCU firmware the panel leaves the factory with; a stick without one keeps it.
            Directory.CreateDirectory("/Application Data/Eib/EtsPlugIn/msp");
            HexImage.Write("/Application Data/Eib/EtsPlugIn/msp/TOUCH2.HEX", new[] { new KeyValuePair<ushort, byte[]>(0xFF50, System.Text.Encoding.ASCII.GetBytes("TOUCH2,BCU,MSP430,F149,V1.0,2026-01-01,12:00\0")) });
            // The XScale application the panel leaves the factory with: the device program's own files, which the
            // commissioner lists in its system information after each download.
            Directory.CreateDirectory("/Application Data/Eib/EtsPlugIn/xs/programfiles/applicationxscale");
            File.Copy(typeof(GUI.GUI).Assembly.Location, "/Application Data/Eib/EtsPlugIn/xs/programfiles/applicationxscale/GUI.exe", true);
            Microsoft.Win32.RegistryKey clKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("System\\GDI\\ROTATION");
            clKey.SetValue("Angle", 0);
            clKey.Close();
        }

        public static string strRoot()
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(DeviceStartTests).Assembly.Location), "..", "..", ".."));
        }

        public static void Shell(string strCommand)
        {
            ProcessStartInfo clInfo = new ProcessStartInfo("sh");
            clInfo.UseShellExecute = false;
            clInfo.RedirectStandardInput = true;
            Process clShell = Process.Start(clInfo);
            clShell.StandardInput.WriteLine(strCommand);
            clShell.StandardInput.Close();
            clShell.WaitForExit();
        }

        public void Dispose()
        {
            foreach (Process clProcess in m_aclProcesses)
            {
                if (!clProcess.HasExited)
                {
                    clProcess.Kill();
                    clProcess.WaitForExit();
                }
            }
            m_clWatchdog.Dispose();
            Directory.Delete(m_strDirectory, true);
        }

        Process Start(string strFile, string strArguments)
        {
            ProcessStartInfo clInfo = new ProcessStartInfo("mono", "\"" + strFile + "\" " + strArguments);
            clInfo.UseShellExecute = false;
            clInfo.WorkingDirectory = m_strDirectory;
            clInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process clProcess = Process.Start(clInfo);
            m_aclProcesses.Add(clProcess);
            return clProcess;
        }

        Process StartGui(string strArguments)
        {
            return Start(Path.Combine(Path.GetDirectoryName(typeof(DeviceStartTests).Assembly.Location), "GUI.exe"), strArguments);
        }

        /// <summary>
        /// A serial line at the place the program opens it (COM1, COM3) with nobody at the other end.
        /// </summary>
        void SilentPort(string strName)
        {
            ProcessStartInfo clInfo = new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + strName + " pty,raw,echo=0,link=" + strName + ".peer");
            clInfo.UseShellExecute = false;
            clInfo.WorkingDirectory = m_strDirectory;
            m_aclProcesses.Add(Process.Start(clInfo));
            Assert.True(WaitFor(() => File.Exists(Path.Combine(m_strDirectory, strName)), 5000));
        }

        internal static bool WaitFor(Func<bool> clCondition, int sdwTimeoutMs)
        {
            Stopwatch clWatch = Stopwatch.StartNew();
            while (!clCondition())
            {
                if (clWatch.ElapsedMilliseconds > sdwTimeoutMs)
                {
                    return false;
                }
                Thread.Sleep(100);
            }
            return true;
        }

        static string Log()
        {
            if (!File.Exists(cstrLogFile))
            {
                return "";
            }
            using (FileStream clStream = new FileStream(cstrLogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader clReader = new StreamReader(clStream))
            {
                return clReader.ReadToEnd();
            }
        }

        [Fact]
        public void StartWithHandleOpensStartWindowAndRetriggersWatchdog()
        {
            StartGui(m_clWatchdog.Hwnd.ToInt32().ToString());

            Assert.True(WaitFor(() => m_clWatchdog.Count(WatchdogMessages.csdwRetrigger) >= 2, 15000));
            Assert.Contains("Application Start", Log());
        }

        [Theory]
        [InlineData("", "Incompatible argument count: 0")]
        [InlineData("1 2", "Incompatible argument count: 2")]
        [InlineData("0", "Invalid Watchdog handle 0 !")]
        public void StartWithWrongArgumentsEndsInMessage(string strArguments, string strMessage)
        {
            Process clGui = StartGui(strArguments);

            Assert.True(WaitFor(() => Log().Contains(strMessage), 15000));
            Assert.DoesNotContain("Application Start", Log());
            Assert.Equal(0, m_clWatchdog.Count(WatchdogMessages.csdwRetrigger));
        }

        [Fact]
        public void StartWithoutBcuPortEndsInMessage()
        {
            SilentPort("COM1");
            StartGui(m_clWatchdog.Hwnd.ToInt32().ToString());

            // COM3 is missing: the start is logged as failed before the configuration is read.
            Assert.True(WaitFor(() => Log().Contains("Opening BCU interface failed"), 20000));
            Assert.DoesNotContain("Read Configuration", Log());
        }

        [Fact]
        public void StartWithoutConfigurationEndsInMessage()
        {
            File.Delete("/Application Data/Eib/EtsPlugIn/config.hex");
            StartGui(m_clWatchdog.Hwnd.ToInt32().ToString());

            Assert.True(WaitFor(() => Log().Contains("The file of configuration data does not exist"), 20000));
            Assert.DoesNotContain("Read Configuration", Log());
        }

        /// <summary>
        /// A BCU firmware as HEX and MAP in strFolder: serial numbers, table references, version text at 0xFF50, vectors.
        /// </summary>
        static void WriteFirmware(string strFolder, string strVersion, byte[] abSerial)
        {
            Directory.CreateDirectory(strFolder);
            HexImage.Write(Path.Combine(strFolder, "TOUCH2.HEX"), new[] {
                new KeyValuePair<ushort, byte[]>(0x1080, abSerial),
                new KeyValuePair<ushort, byte[]>(0xE800, Enumerable.Repeat((byte)0x40, 48).ToArray()),
                new KeyValuePair<ushort, byte[]>(0xF000, abSerial.Concat(new byte[2]).ToArray()),
                new KeyValuePair<ushort, byte[]>(0xF010, new byte[] { 0xE8, 0x00, 0xE8, 0x10, 0xE8, 0x20, 0x00, 0x00 }),
                new KeyValuePair<ushort, byte[]>(0xFF50, System.Text.Encoding.ASCII.GetBytes("TOUCH2,BCU,MSP430,F149,V" + strVersion + ",2026-01-01,12:00\0")),
                new KeyValuePair<ushort, byte[]>(0xFFE0, Enumerable.Repeat(new byte[] { 0x00, 0xE0 }, 16).SelectMany(a => a).ToArray()) });
            string strMap = "";
            foreach (string strSymbol in new[] { "m_pSerialNo F000", "nSerialNo 1080", "nAddrTabRef F010", "nAssocTabRef F012",
                "nIntObTabRef F014", "pCommObjectTable E820", "Rec00 F100", "Rec02 F110", "pRecordTable F400" })
            {
                strMap += "    " + strSymbol.Replace(" ", "    ") + "    main.r43\r\n    ----\r\n";
            }
            File.WriteAllText(Path.Combine(strFolder, "TOUCH2.MAP"), strMap);
        }

        static void WriteRecord(bool boFirmware, bool boTables)
        {
            File.WriteAllText("/Application Data/Eib/Commissioning/Persistence.xml", "<Commissioner version=\"1.0\">" +
                "<m_boUpdateFirmwareXscaleIsRequired>false</m_boUpdateFirmwareXscaleIsRequired>" +
                "<m_boUpdateFirmwareMspIsRequired>" + boFirmware + "</m_boUpdateFirmwareMspIsRequired>" +
                "<m_boUpdateTablesIsRequired>" + boTables + "</m_boUpdateTablesIsRequired></Commissioner>");
        }

        /// <summary>
        /// A download left newer BCU firmware in the image: the start updates the BCU from the pair the last
        /// programming left in \Program Files\ApplicationMsp, keeping the BCU's serial number, shows the
        /// progress, writes the tables and keeps the new pair as the last programmed one.
        /// </summary>
        [Fact]
        public void StartWithNewFirmwareUpdatesTheBcuThroughTheLoader()
        {
            byte[] abSerial = { 0x00, 0x00, 0x0E, 0x00, 0x00, 0x01 };
            WriteFirmware("/Program Files/ApplicationMsp", "1.0", abSerial);
            WriteFirmware("/Application Data/Eib/EtsPlugIn/msp", "1.1", new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF });
            HexImage.Write("/Application Data/Eib/EtsPlugIn/tables_e.hex", new[] { new KeyValuePair<ushort, byte[]>(0xE800, Enumerable.Repeat((byte)0x81, 16).ToArray()) });
            WriteRecord(true, false);
            using (PseudoTerminalPair clCable = new PseudoTerminalPair(Path.Combine(m_strDirectory, "COM1"), Path.Combine(m_strDirectory, "COM1.bsl")))
            using (LoaderDevice clLoader = new LoaderDevice(clCable.strDeviceSide))
            {
                clLoader.LoadHex("/Program Files/ApplicationMsp/TOUCH2.HEX");
                StartGui(m_clWatchdog.Hwnd.ToInt32().ToString());

                Assert.True(WaitFor(() => Log().Contains("Updating BCU Firmware 100%done"), 60000), Log());
                Assert.True(WaitFor(() => Log().Contains("Writing BCU tables"), 20000), Log());
                Assert.Equal("V1.1", System.Text.Encoding.ASCII.GetString(clLoader.abMemory, 0xFF50 + 23, 4));
                Assert.Equal(abSerial, clLoader.abMemory.Skip(0x1080).Take(6));
                Assert.Contains("False</m_boUpdateFirmwareMspIsRequired>", File.ReadAllText("/Application Data/Eib/Commissioning/Persistence.xml"));
                Assert.Equal(File.ReadAllText("/Application Data/Eib/EtsPlugIn/msp/TOUCH2.HEX"), File.ReadAllText("/Program Files/ApplicationMsp/TOUCH2.HEX"));
            }
        }

        /// <summary>
        /// The commissioner's record asks for new BCU tables: the start writes tables_e.hex of the
        /// image into the BCU through the loader on COM1 and shows the progress before it goes on.
        /// </summary>
        [Fact]
        public void StartWithNewTablesWritesThemThroughTheLoader()
        {
            string strFirmware = "/Application Data/Eib/EtsPlugIn/msp";
            WriteFirmware(strFirmware, "1.0", new byte[] { 0x00, 0xC5, 0x11, 0x22, 0x33, 0x44 });
            HexImage.Write("/Application Data/Eib/EtsPlugIn/tables_e.hex", new[] { new KeyValuePair<ushort, byte[]>(0xE800, Enumerable.Repeat((byte)0x81, 16).ToArray()) });
            WriteRecord(false, true);
            using (PseudoTerminalPair clCable = new PseudoTerminalPair(Path.Combine(m_strDirectory, "COM1"), Path.Combine(m_strDirectory, "COM1.bsl")))
            using (LoaderDevice clLoader = new LoaderDevice(clCable.strDeviceSide))
            {
                clLoader.LoadHex(Path.Combine(strFirmware, "TOUCH2.HEX"));
                StartGui(m_clWatchdog.Hwnd.ToInt32().ToString());

                Assert.True(WaitFor(() => Log().Contains("Writing BCU tables 100%done"), 60000), Log());
                Assert.Equal(Enumerable.Repeat((byte)0x81, 16), clLoader.abMemory.Skip(0xE800).Take(16));
                Assert.Contains("False</m_boUpdateTablesIsRequired>", File.ReadAllText("/Application Data/Eib/Commissioning/Persistence.xml"));
            }
        }

        /// <summary>
        /// The commissioner's record asks for new BCU tables, but the image holds none: the start reports
        /// that the table write failed.
        /// </summary>
        [Fact]
        public void StartWithTablesThatFailToWriteReportsIt()
        {
            string strFirmware = "/Application Data/Eib/EtsPlugIn/msp";
            WriteFirmware(strFirmware, "1.0", new byte[] { 0x00, 0xC5, 0x11, 0x22, 0x33, 0x44 });
            WriteRecord(false, true);
            using (PseudoTerminalPair clCable = new PseudoTerminalPair(Path.Combine(m_strDirectory, "COM1"), Path.Combine(m_strDirectory, "COM1.bsl")))
            using (LoaderDevice clLoader = new LoaderDevice(clCable.strDeviceSide))
            {
                clLoader.LoadHex(Path.Combine(strFirmware, "TOUCH2.HEX"));
                StartGui(m_clWatchdog.Hwnd.ToInt32().ToString());

                Assert.True(WaitFor(() => Log().Contains("Writing BCU tables failed"), 20000), Log());
            }
        }
    }
}
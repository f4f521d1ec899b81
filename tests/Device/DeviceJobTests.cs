using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using BcuInterfacing;
using BslProg;
using Configuration;
using FileHandling.Logging;
using Tests.Bus;
using Tests.Configuration;
using Xunit;

namespace Tests.DeviceProgram
{
    /// <summary>
    /// Jobs of the device program's own classes: the watchdog messages, the general settings applied
    /// to the device, and the build of the pages from a configuration.
    /// </summary>
    public class DeviceJobTests : IDisposable
    {
        [DllImport("coredll.dll")]
        static extern long stub_device_state(int sdwIndex);

        static readonly Assembly m_clGui = typeof(GUI.GUI).Assembly;
        readonly string m_strDirectory;

        public DeviceJobTests()
        {
            m_strDirectory = Path.Combine(Path.GetTempPath(), "DeviceJobTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_strDirectory);
        }

        public void Dispose()
        {
            Directory.Delete(m_strDirectory, true);
        }

        static object Call(string strType, string strMethod, params object[] aclArguments)
        {
            return m_clGui.GetType(strType).GetMethod(strMethod, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, aclArguments);
        }

        [Theory]
        [InlineData(false, WatchdogMessages.csdwForce)]
        [InlineData(true, WatchdogMessages.csdwReboot)]
        public void WatchdogForcePostsForceOrReboot(bool boRebootDevice, int sdwMessage)
        {
            using (WatchdogMessages clWatchdog = new WatchdogMessages())
            {
                m_clGui.GetType("GUI.Program").GetField("m_hWatchDogMessageReceiver", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, clWatchdog.Hwnd);
                // Exit closes the browser navigation of a program that made one (a test before may have).
                m_clGui.GetType("GUI.Program").GetField("clBrowserNavigation", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, null);

                // From a page in a message loop of its own, as on the program's GUI thread: Exit posts its quit
                // message to that loop's main form (without one it would end the next modal dialog of a test).
                Thread clThread = new Thread(delegate()
                {
                    System.Windows.Forms.Form clPage = new System.Windows.Forms.Form();
                    clPage.Shown += delegate { Call("GUI.Program", "WatchdogForce", boRebootDevice); };
                    System.Windows.Forms.Application.Run(clPage);
                });
                clThread.Start();
                clThread.Join();

                for (int i = 0; i < 50 && clWatchdog.Count(sdwMessage) == 0; i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal(1, clWatchdog.Count(sdwMessage));
                Assert.Equal(0, clWatchdog.Count(WatchdogMessages.csdwRetrigger));
            }
        }

        /// <summary>
        /// The start's BCU reset: the programmer pulls the BCU's reset line (GPIO 52) low and releases it;
        /// the BCU, which sees the line, restarts and indicates its reset to the opened interface.
        /// </summary>
        [Fact]
        public void ResetThroughTheResetLineReachesTheBcuInterface()
        {
            string strRecord = Path.Combine(m_strDirectory, "gpio.txt");
            string strDrivers = Path.Combine(m_strDirectory, "BslProg", "Drivers");
            Directory.CreateDirectory(strDrivers);
            File.WriteAllText(Path.Combine(strDrivers, "BSL_Driver_V160_Complete.txt"), "@0220\r\n31 40 00 0A\r\nq\r\n");
            File.WriteAllText(Path.Combine(strDrivers, "BSL_Driver_V110_Patch.txt"), "@0220\r\n31 40 00 0A\r\nq\r\n");
            Environment.SetEnvironmentVariable("MNCFHWLIB_RECORD", strRecord);
            try
            {
                using (BcuStandInFixture clBcu = new BcuStandInFixture("--gpio \"" + strRecord + "\""))
                using (BcuInterface clBcuInterface = new BcuInterface(clBcu.PortName, 115200, Path.Combine(m_strDirectory, "BcuInterfacing"), LogLevel.Off))
                using (Programmer clProgrammer = new Programmer("COM1", Path.Combine(m_strDirectory, "BslProg"), LogLevel.Off))
                {
                    ManualResetEvent clReset = new ManualResetEvent(false);
                    clBcuInterface.OnResetIndication += delegate { clReset.Set(); };
                    clBcuInterface.Open();

                    clProgrammer.ResetDevice();

                    Assert.True(clReset.WaitOne(5000));
                    Assert.NotNull(clBcu.WaitForLine(s => s == "tx A0", 1000));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("MNCFHWLIB_RECORD", null);
            }
        }

        [Fact]
        public void BrightnessOfGeneralSettingsReachesDisplay()
        {
            Call("DeviceSettings.DisplayBrightness", "SetBrightness", (uint)42);
            Assert.Equal(42, stub_device_state(0));
            Assert.Equal(1, stub_device_state(1));
            Assert.Equal((uint)42, Call("DeviceSettings.DisplayBrightness", "GetBrightness"));

            // Brightness 0 switches the display off instead.
            Call("DeviceSettings.DisplayBrightness", "SetBrightness", (uint)0);
            Assert.Equal(0, stub_device_state(1));
            Assert.Equal(42, stub_device_state(0));
            Call("DeviceSettings.DisplayBrightness", "SetBrightness", (uint)100);
        }

        [Fact]
        public void BuildWithoutGeneralSettingsEndsInGuiException()
        {
            // A configuration whose pages are not read (the configuration read itself also refuses one
            // without general settings).
            string strEtsPlugIn = Path.Combine(m_strDirectory, "EtsPlugIn");
            ConfigImage.strWrite(strEtsPlugIn, 0x0202, 0, ConfigImage.abPage(0x21, 0xFFFF, 1, ConfigImage.abButton(0xFFFF)));
            Config clConfig = new Config(strEtsPlugIn, Path.Combine(m_strDirectory, "Configuration"), LogLevel.Error);
            GUI.GUI.clGeneralSettings = null;

            Exception clException = Assert.ThrowsAny<Exception>(() => GUI.GUI.Build(clConfig));

            Assert.IsType<GUI.GUIException>(clException);
            Assert.Contains("No GeneralSettings", ConfigImage.strInnermostMessage(clException));
        }
    }
}

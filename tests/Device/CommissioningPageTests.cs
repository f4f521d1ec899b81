using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ionic.Zip;
using Xunit;

namespace Tests.DeviceProgram
{
    /// <summary>
    /// The commissioning start-up page that the start ends on with unsigned pictures: a configuration
    /// folder on the stick ("Hard Disk", seen from the working folder) is read into the device's image,
    /// then the program asks the watchdog for a restart and ends.
    /// </summary>
    public class CommissioningPageTests : IDisposable
    {
        readonly string m_strDirectory;
        readonly string m_strCurrentDirectory = Environment.CurrentDirectory;
        volatile GUI.PageCommissioningStartup m_clPage;

        public CommissioningPageTests()
        {
            m_strDirectory = Path.Combine(Path.GetTempPath(), "CommissioningPageTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_strDirectory);
            DeviceStartTests.InstallDevice();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_strCurrentDirectory;
            DeviceStartTests.Shell("rm -rf '" + m_strDirectory + "'");
        }

        static T Member<T>(object clObject, string strName)
        {
            return (T)clObject.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(clObject);
        }

        [Fact]
        public void ConfigurationFolderOnStickIsReadThenWatchdogRestarts()
        {
            string strHashTable = MakeStick(m_strDirectory);
            Environment.CurrentDirectory = m_strDirectory;

            using (WatchdogMessages clWatchdog = new WatchdogMessages())
            {
                Type clProgram = typeof(GUI.GUI).Assembly.GetType("GUI.Program");
                clProgram.GetField("m_hWatchDogMessageReceiver", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, clWatchdog.Hwnd);
                Thread clGui = StartPage();
                GUI.PageCommissioningStartup clPage = m_clPage;

                // The stick's folders are shown; the configuration folder is chosen and read.
                TreeView clTree = null;
                Assert.True(DeviceStartTests.WaitFor(() => clPage != null && clPage.IsHandleCreated
                    && (bool)clPage.Invoke(new Func<bool>(() => (clTree = Member<TreeView>(clPage, "m_clTreeView")).Nodes[0].Nodes.Count == 1)), 20000));
                clPage.Invoke(new Action(() => clTree.SelectedNode = clTree.Nodes[0].Nodes[0]));
                clPage.Invoke(new Action(() => Member<Button>(clPage, "m_clBtnReadConfiguration").PerformClick()));

                // The message that the configuration has been read is acknowledged; the watchdog is forced.
                Form clMessage = null;
                Assert.True(DeviceStartTests.WaitFor(() => (clMessage = FindMessageBox()) != null, 60000));
                clMessage.Invoke(new Action(clMessage.Close));
                Assert.True(clGui.Join(20000));
                Assert.True(DeviceStartTests.WaitFor(() => clWatchdog.Count(WatchdogMessages.csdwForce) == 1, 5000));
                Assert.Equal(strHashTable, File.ReadAllText("/Application Data/Eib/EtsPlugIn/hashtable.xml"));
                Assert.True(File.Exists("/Application Data/Eib/EtsPlugIn/System/bgnd/Base.png"));
            }
        }

        /// <summary>
        /// Remote commissioning on the page: a configuration zipped by the FTP client, with its request file, is
        /// unzipped into the device's image after two checks; the page shows the progress, the progress files tell
        /// the FTP client, then the program asks the watchdog for a restart.
        /// </summary>
        [Fact]
        public void DownloadRequestUnzipsConfigurationThenWatchdogRestarts()
        {
            string strHashTable = "<?xml version=\"1.0\"?>\n<hashtable version=\"1.0\">\n  <config.hex>" + Guid.NewGuid().ToString("N") + "</config.hex>\n</hashtable>\n";
            Directory.CreateDirectory(GUI.GUI.cstrFTPDownloadDirectory);
            using (ZipFile clZip = new ZipFile())
            {
                clZip.AddDirectory(Path.Combine(DeviceStartTests.strRoot(), "sample", "EtsPlugIn"));
                clZip.AddEntry("hashtable.xml", strHashTable);
                clZip.Save(Path.Combine(GUI.GUI.cstrFTPDownloadDirectory, "Config.zip"));
            }
            File.WriteAllText(GUI.GUI.cstrDownloadRequestFile, "");
            // The archive names the skin folder 'System' as the designer writes it; the device's file system ignores
            // case, here the unzip replaces the image's 'system' with it (the link of that name goes).
            File.Delete("/Application Data/Eib/EtsPlugIn/System");
            // the fallback page at start: no configuration read; the program's log as Main opens it
            GUI.GUI.boInitialized = false;
            GUI.GUI.clGeneralSettings = null;
            string strLog = Path.Combine(m_strDirectory, "LogFile.txt");
            typeof(GUI.GUI).Assembly.GetType("GUI.Program").GetField("clLogFile").SetValue(null, new FileHandling.Logging.FileLoggerTxt(strLog, FileHandling.Logging.LogLevel.Verbose));

            using (WatchdogMessages clWatchdog = new WatchdogMessages())
            {
                Type clProgram = typeof(GUI.GUI).Assembly.GetType("GUI.Program");
                clProgram.GetField("m_hWatchDogMessageReceiver", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, clWatchdog.Hwnd);
                Thread clGui = StartPage();
                MethodInfo clCheck = clProgram.GetMethod("RemoteCommissioning", BindingFlags.NonPublic | BindingFlags.Static);
                m_clPage.Invoke(new Action(() => clCheck.Invoke(null, null)));
                Assert.True(File.Exists(GUI.GUI.cstrDownloadRequestFile));
                m_clPage.BeginInvoke(new Action(() => clCheck.Invoke(null, null)));

                Form clMessage = null;
                Assert.True(DeviceStartTests.WaitFor(() => (clMessage = FindMessageBox()) != null, 60000));
                Assert.Equal("Reading Configuration", (string)m_clPage.Invoke(new Func<string>(() => Member<Label>(m_clPage, "m_clLblProgress").Text)));
                Assert.True(File.Exists(Path.Combine(GUI.GUI.cstrProgressErrorDirectory, "100%.prg")));
                clMessage.Invoke(new Action(clMessage.Close));
                Assert.True(clGui.Join(20000));
                // (the message crosses to the watchdog's window after the thread has ended)
                Assert.True(DeviceStartTests.WaitFor(() => clWatchdog.Count(WatchdogMessages.csdwForce) == 1, 5000));
                // without a configuration read, a timer restarts 10 s later in case nobody acknowledges the message;
                // here the process lives on, so it is waited for (it would end the next test's forms)
                Assert.True(DeviceStartTests.WaitFor(() => clWatchdog.Count(WatchdogMessages.csdwForce) == 2, 15000));
                Assert.False(File.Exists(GUI.GUI.cstrDownloadRequestFile));
                Assert.Equal(strHashTable, File.ReadAllText("/Application Data/Eib/EtsPlugIn/hashtable.xml"));
            }
        }

        /// <summary>Ctrl+Alt+Del on the stick's tree ends the program, as an escape from the page.</summary>
        [Fact]
        public void CtrlAltDelOnTheTreeEndsTheProgram()
        {
            Thread clGui = StartPage();

            m_clPage.Invoke(new Action(() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Member<TreeView>(m_clPage, "m_clTreeView"), new object[] { new KeyEventArgs(Keys.Control | Keys.Alt | Keys.Delete) })));

            Assert.True(clGui.Join(20000));
        }

        /// <summary>
        /// The stick "Hard Disk" in strDirectory as stubs/device-start.sh lays it out: an image with its tables and
        /// hash table in the folder "Configuration", and the names the program asks for relative to the root, with
        /// '\', beside it. Returns the stick's hash table.
        /// </summary>
        public static string MakeStick(string strDirectory)
        {
            string strStick = Path.Combine(strDirectory, "Hard Disk", "Configuration");
            DeviceStartTests.Shell("mkdir -p '" + strStick + "' && cp -r '" + DeviceStartTests.strRoot() + "/sample/EtsPlugIn/.' '" + strStick + "'");
            File.WriteAllText(Path.Combine(strStick, "tables_e.hex"), ":00000001FF\r\n");
            File.WriteAllText(Path.Combine(strStick, "tables_i.hex"), ":00000001FF\r\n");
            string strHashTable = "<?xml version=\"1.0\"?>\n<hashtable version=\"1.0\">\n  <config.hex>" + Guid.NewGuid().ToString("N") + "</config.hex>\n</hashtable>\n";
            File.WriteAllText(Path.Combine(strStick, "hashtable.xml"), strHashTable);
            DeviceStartTests.Shell("cd '" + strDirectory + "' && ln -s 'Hard Disk/Configuration' 'Hard Disk\\Configuration'"
                + " && for n in System:SYSTEM txt:TXT config.hex:CONFIG.HEX hashtable.xml:HASHTABLE.XML tables_e.hex:TABLES_E.HEX tables_i.hex:TABLES_I.HEX;"
                + " do ln -s \"Hard Disk/Configuration/${n%%:*}\" 'Hard Disk\\Configuration\\'\"${n#*:}\"; done");
            return strHashTable;
        }

        /// <summary>
        /// Runs the page on a thread of its own as the start does; returns once its window stands.
        /// </summary>
        Thread StartPage()
        {
            Type clProgram = typeof(GUI.GUI).Assembly.GetType("GUI.Program");
            Thread clGui = new Thread(() =>
            {
                // Until the page stands, the program's start window takes the page's calls.
                Form clStartWindow = new Form();
                IntPtr hStartWindow = clStartWindow.Handle;
                clProgram.GetField("clStartPage").SetValue(null, clStartWindow);
                m_clPage = new GUI.PageCommissioningStartup();
                clProgram.GetField("clStartPage").SetValue(null, m_clPage);
                Application.Run(m_clPage);
            });
            clGui.Start();
            Assert.True(DeviceStartTests.WaitFor(() => m_clPage != null && m_clPage.IsHandleCreated, 20000));
            return clGui;
        }

        public static Form FindMessageBox()
        {
            foreach (Form clForm in Application.OpenForms)
            {
                if (clForm.GetType().Name.Contains("MessageBox"))
                {
                    return clForm;
                }
            }
            return null;
        }
    }
}

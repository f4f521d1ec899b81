using System;
using System.IO;
using System.Windows.Forms;
using Configuration;
using GUI;
using Ionic.Zip;
using Tests.DeviceProgram;
using Xunit;

namespace Tests.Pages
{
    /// <summary>
    /// The panel of the remote commissioning tests: one page with a button, and the device's own image
    /// (\Application Data\Eib\EtsPlugIn, with BCU firmware and XScale application) that the commissioner packs.
    /// </summary>
    public sealed class RemotePanel : IDisposable
    {
        public readonly Panel clPanel;

        public RemotePanel()
        {
            DeviceStartTests.InstallDevice();
            clPanel = new Panel(new byte[][] { Panel.abGeneralSettings(2) },
                new byte[][] { Panel.abPage(ParamDesc.PageFunction, 0xFFFF, 2, 0xFFFF, true, 0xFFFF, Panel.abButton(ButtonFunction.SwitchToggle, 10)) },
                "10 00", "11 00");
            // The hidden start window's message loop ends here: under Mono, a dialog that scrolls on showing waits
            // for an X event that another thread's message loop may take first (on the device it runs on).
            clPanel.EndStartWindowLoop();
        }

        public void Dispose()
        {
            clPanel.Dispose();
        }
    }

    /// <summary>
    /// Remote commissioning as the program's five-second check runs it: a request file in \Storage Card\Exchange\...
    /// seen on two checks in a row leads to the zip of the commissioning data or to the slide show's upload or
    /// download, with a progress dialog and a message at the end.
    /// </summary>
    public class CommissioningRemoteTests : IClassFixture<RemotePanel>
    {
        readonly Panel m_clPanel;

        public CommissioningRemoteTests(RemotePanel clRemotePanel)
        {
            m_clPanel = clRemotePanel.clPanel;
        }

        /// <summary>Puts the request file and has the program check for requests twice, then waits for the end of the job.</summary>
        void Request(string strRequestFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(strRequestFile));
            File.WriteAllText(strRequestFile, "");
            m_clPanel.Ui(() => Panel.Call("RemoteCommissioning"));
            Assert.False(Panel.Get<bool>("boCommissioningInProgress"));
            m_clPanel.UiLater(() => Panel.Call("RemoteCommissioning"));
            Assert.True(DeviceStartTests.WaitFor(() => !File.Exists(strRequestFile) && !Panel.Get<bool>("boCommissioningInProgress"), 30000), m_clPanel.strExceptions() + strErrorLog());
        }

        /// <summary>The error log that remote commissioning writes for the FTP client.</summary>
        static string strErrorLog()
        {
            string strFile = Path.Combine(GUI.GUI.cstrProgressErrorDirectory, "Error.log");
            return File.Exists(strFile) ? File.ReadAllText(strFile) : "";
        }

        [Fact]
        public void RequestFilesZipCommissioningDataAndMoveSlideShow()
        {
            Directory.CreateDirectory(GUI.GUI.cstrFTPDownloadDirectory);
            Directory.CreateDirectory(GUI.GUI.cstrFTPUploadDirectory);

            // the commissioning data, zipped for the FTP client
            Request(GUI.GUI.cstrUploadRequestFile);
            using (ZipFile clZip = ZipFile.Read(Path.Combine(GUI.GUI.cstrFTPUploadDirectory, "Config.zip")))
            {
                Assert.True(clZip.ContainsEntry("config.hex"));
                Assert.True(clZip.ContainsEntry("msp/TOUCH2.HEX"));
            }
            Assert.True(File.Exists(Path.Combine(GUI.GUI.cstrFTPUploadDirectory, "Update.txt")));

            // the slide show, copied out to the FTP client
            Directory.CreateDirectory(GUI.GUI.cstrPathDiaShow);
            File.WriteAllText(Path.Combine(GUI.GUI.cstrPathDiaShow, "Garden.jpg"), "picture");
            Request(GUI.GUI.cstrDiaShowUploadRequestFile);
            Assert.Equal("picture", File.ReadAllText(Path.Combine(GUI.GUI.cstrFTPUploadDiaShowDirectory, "Garden.jpg")));
            Assert.True(File.Exists(Path.Combine(GUI.GUI.cstrFTPUploadDiaShowDirectory, "Update.txt")));

            // a new slide show from the FTP client replaces the old one; the pictures leave the exchange folder
            Directory.CreateDirectory(GUI.GUI.cstrFTPDownloadDiaShowDirectory);
            File.WriteAllText(Path.Combine(GUI.GUI.cstrFTPDownloadDiaShowDirectory, "1.jpg"), "new picture");
            Request(GUI.GUI.cstrDiaShowDownloadRequestFile);
            Assert.Equal(new[] { "S_1.jpg" }, Array.ConvertAll(Directory.GetFiles(GUI.GUI.cstrPathDiaShow), Path.GetFileName));
            Assert.Empty(Directory.GetFiles(GUI.GUI.cstrFTPDownloadDiaShowDirectory));
        }
    }
}

namespace Tests.Pages
{
    /// <summary>
    /// Commissioning from a stick on the system settings (FrmCommissioning): the stick's configuration folder is
    /// chosen in the tree and read into the device's image with a progress dialog; then the program restarts.
    /// </summary>
    public class CommissioningStickTests : IClassFixture<RemotePanel>, IDisposable
    {
        readonly Panel m_clPanel;
        readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "CommissioningStickTests" + Guid.NewGuid().ToString("N"));
        readonly string m_strCurrentDirectory = Environment.CurrentDirectory;

        public CommissioningStickTests(RemotePanel clRemotePanel)
        {
            m_clPanel = clRemotePanel.clPanel;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_strCurrentDirectory;
            DeviceStartTests.Shell("rm -rf '" + m_strDirectory + "'");
        }

        [Fact]
        public void ConfigurationFolderOnStickIsReadThenWatchdogRestarts()
        {
            string strHashTable = CommissioningPageTests.MakeStick(m_strDirectory);
            Environment.CurrentDirectory = m_strDirectory;
            // the stick's caption in the tree, as the designer's texts name it (this image has none)
            GUI.GUI.clGeneralSettings.strCaptionUSBStick = "USB-Stick";

            using (WatchdogMessages clWatchdog = new WatchdogMessages())
            {
                Panel.Set("m_hWatchDogMessageReceiver", clWatchdog.Hwnd);
                FrmSystemSettingsFirst clSystemSettings = Panel.Get<FrmSystemSettingsFirst>("clFrmSystemSettings");
                // the first button of the system settings: commissioning
                m_clPanel.Ui(() => Panel.Raise(Panel.Find<GUIShortcutButton>(clSystemSettings)[0], "OnClick", EventArgs.Empty));
                FrmCommissioning clPage = (FrmCommissioning)Panel.Field(clSystemSettings, "m_clFrmCommissioning");
                TreeView clTree = (TreeView)Panel.Field(clPage, "m_clTreeView");
                Assert.True(DeviceStartTests.WaitFor(() => (bool)clPage.Invoke(new Func<bool>(() => clTree.Nodes.Count == 1 && clTree.Nodes[0].Nodes.Count == 1)), 20000));
                m_clPanel.Ui(() => clTree.SelectedNode = clTree.Nodes[0].Nodes[0]);

                m_clPanel.UiLater(() => Panel.Raise((Control)Panel.Field(clPage, "m_clButtonReadConfiguration"), "OnClick", EventArgs.Empty));

                // the progress dialog, then the message that the configuration has been read; then the restart
                Assert.True(DeviceStartTests.WaitFor(() => bOpen<DialogProgress>(), 20000));
                Assert.True(DeviceStartTests.WaitFor(() => bOpen<Touch2MessageBox>(), 60000), m_clPanel.strExceptions());
                Assert.True(DeviceStartTests.WaitFor(() => clWatchdog.Count(WatchdogMessages.csdwForce) == 1, 20000));
                Assert.Equal(strHashTable, File.ReadAllText("/Application Data/Eib/EtsPlugIn/hashtable.xml"));
            }
        }

        static bool bOpen<T>() where T : Form
        {
            foreach (Form clForm in Application.OpenForms)
            {
                if (clForm is T)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

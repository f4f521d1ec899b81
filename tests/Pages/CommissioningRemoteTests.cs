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
            DebugStartWindow clStartWindow = Panel.Get<DebugStartWindow>("clStartUpWindow");
            clStartWindow.Invoke(new Action(Application.ExitThread));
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

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Configuration;
using GUI;
using Tests.DeviceProgram;
using Xunit;

namespace Tests.Pages
{
    /// <summary>
    /// Image of the stand-by test: slide show with one second per picture, wake-up object (3) and
    /// display-off object (2, high active) among the general settings, one switch on the start page;
    /// two pictures in \Storage Card\dia, the dia show's error pictures, the touch calibration
    /// programs in \Windows.
    /// </summary>
    public sealed class StandByPanel : IDisposable
    {
        public const string cstrDiaShowLog = @"\Application Data\Eib\DiaShow\LogFile.txt";
        public readonly Panel clPanel;
        readonly string[] m_astrCreated;

        public StandByPanel()
        {
            // the slide show's folder holds only this class's pictures (another class may have left some)
            if (Directory.Exists("/Storage Card/dia"))
            {
                Directory.Delete("/Storage Card/dia", true);
            }
            // the folders the program names, unless they stand already (then the pictures and the log)
            m_astrCreated = new[] { "/Storage Card/dia", "/Application Data/Eib/DiaShow" }.Where(d => !Directory.Exists(d))
                .Concat(new[] { "/Storage Card/dia/a.png", "/Storage Card/dia/b.png" }).ToArray();
            File.Delete(cstrDiaShowLog);
            // the picture loader takes no '\\' paths
            Picture("/Storage Card/dia/a.png", Color.Red, ImageFormat.Png);
            Picture("/Storage Card/dia/b.png", Color.Blue, ImageFormat.Png);
            Picture("/Application Data/Eib/DiaShow/ErrorImages/OutOfMemory.jpg", Color.Gray, ImageFormat.Jpeg);
            Picture("/Application Data/Eib/DiaShow/ErrorImages/InvalidFormat.jpg", Color.Gray, ImageFormat.Jpeg);
            string strBin = Path.GetDirectoryName(typeof(StandByPanel).Assembly.Location);
            Directory.CreateDirectory(@"\Windows");
            File.Copy(Path.Combine(strBin, "TouchCalibration.exe"), @"\Windows\TouchCalibration.exe", true);
            File.Copy(Path.Combine(strBin, "TouchCalibration.exe"), @"\Windows\SaveRegistry.exe", true);
            clPanel = new Panel(
                new byte[][] { Panel.abGeneralSettings(2, 30, (int)StandByMode.SlideShow, 35, 1, 36, 1, 44, (int)DisplayStandByOff.HighActive),
                    Panel.abPasswordUser(0, 1234) },
                new byte[][] { Panel.abPage(ParamDesc.PageFunction, 0xFFFF, 2, 0xFFFF, false, 0xFFFF, Panel.abButton(ButtonFunction.SwitchToggle, 10)) },
                "2 00", "3 00", "10 00", "11 00");
            clPanel.EndStartWindowLoop();
        }

        static void Picture(string strFile, Color clColor, ImageFormat clFormat)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(strFile));
            using (Bitmap clBitmap = new Bitmap(160, 96))
            {
                using (Graphics clGraphics = Graphics.FromImage(clBitmap))
                {
                    clGraphics.Clear(clColor);
                }
                clBitmap.Save(strFile, clFormat);
            }
        }

        public void Dispose()
        {
            // (the program's stand-by timer, re-armed by any later touch, ends with the panel)
            clPanel.Dispose();
            foreach (string strPath in m_astrCreated)
            {
                if (Directory.Exists(strPath))
                {
                    Directory.Delete(strPath, true);
                }
                File.Delete(strPath);
            }
            File.Delete(cstrDiaShowLog);
        }
    }

    public class StandByTests : IClassFixture<StandByPanel>
    {
        [DllImport("coredll.dll")]
        static extern long stub_device_state(int sdwIndex);

        readonly Panel m_clPanel;

        public StandByTests(StandByPanel clStandByPanel)
        {
            m_clPanel = clStandByPanel.clPanel;
        }

        static bool boWaitFor(Func<bool> clCondition, int sdwMs = 5000)
        {
            for (int i = 0; i < sdwMs / 50 && !clCondition(); i++)
            {
                Thread.Sleep(50);
            }
            return clCondition();
        }

        static string[] astrShownPictures()
        {
            if (!File.Exists(StandByPanel.cstrDiaShowLog))
            {
                return new string[0];
            }
            using (StreamReader clReader = new StreamReader(new FileStream(StandByPanel.cstrDiaShowLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return clReader.ReadToEnd().Split('\n').Where(s => s.Contains("resizing")).Select(s => Path.GetFileName(s.Trim())).ToArray();
            }
        }

        FrmStandBy clStandBy()
        {
            FrmStandBy clForm = null;
            boWaitFor(() => (clForm = Panel.Get<FrmStandBy>("clFrmStandBy")) != null && clForm.Visible);
            return clForm;
        }

        [Fact]
        public void StandBySlideShowEndsOnTouchAndLongTouchCalibrates()
        {
            // as StartApplication ends: active brightness, stand-by timer on the configured time; the
            // stand-by button of the system settings then fires the timer at once
            m_clPanel.Ui(delegate
            {
                Panel.Get<BusinessLogic.BusinessLogic>("clBusinessLogic").SetBrightness();
                Panel.Call("ChangeStandByTimeout");
                Panel.Call("ActivateStandBy");
            });
            FrmStandBy clForm = clStandBy();
            Assert.True(clForm != null, m_clPanel.strExceptions());
            Assert.Equal(50, stub_device_state(0));
            Assert.Equal(1, stub_device_state(1));

            // the slide show goes through \Storage Card\dia, one picture a second
            Assert.True(boWaitFor(() => astrShownPictures().Length >= 3), string.Join(",", astrShownPictures()));
            Assert.Equal(new[] { "a.png", "b.png", "a.png" }, astrShownPictures().Take(3).ToArray());

            // the bus switches the display off while in stand-by
            m_clPanel.clBcu.Command("update 2 01");
            Assert.True(boWaitFor(() => stub_device_state(1) == 0));
            Assert.False(((Control)Panel.Field(clForm, "m_clDiaShow")).Visible);

            // a touch ends stand-by: active brightness again, wake-up telegram
            m_clPanel.Ui(() => m_clPanel.Touch(clForm));
            Assert.Equal("bus 3 01", m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus "), 5000));
            Assert.Null(Panel.Get<FrmStandBy>("clFrmStandBy"));
            Assert.Equal(100, stub_device_state(0));
            Assert.Equal(1, stub_device_state(1));

            // stand-by again, the display stays off; a long touch asks for the touch calibration, which
            // is stored (Yes) and ends in a reboot of the panel
            m_clPanel.Ui(() => Panel.Call("ActivateStandBy"));
            clForm = clStandBy();
            Assert.True(boWaitFor(() => stub_device_state(1) == 0));
            using (WatchdogMessages clWatchdog = new WatchdogMessages())
            {
                Panel.Set("m_hWatchDogMessageReceiver", clWatchdog.Hwnd);
                DateTime stStart = DateTime.UtcNow.AddSeconds(-1);
                MouseEventArgs clArgs = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
                m_clPanel.Ui(() => Panel.Raise(clForm, "OnMouseDown", clArgs));
                Thread.Sleep((int)GUI.GUI.cdwShortLongBorderMs + 200);
                FrmStandBy clStandByAtQuestion = clForm;
                m_clPanel.AnswerDialogs(() => Panel.Raise(clForm, "OnMouseUp", clArgs),
                    d => { clStandByAtQuestion = Panel.Get<FrmStandBy>("clFrmStandBy"); Panel.Answer(d, DialogResult.Yes); },
                    d => Panel.Answer(d, DialogResult.OK));
                // the question ended stand-by
                Assert.Null(clStandByAtQuestion);
                Assert.True(boWaitFor(() => clWatchdog.Count(WatchdogMessages.csdwReboot) == 1));
                Assert.True(boWaitFor(() => boRegistryWritten("CalibrationData", stStart)));
            }
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }

        /// <summary>Whether a file of Mono's machine registry got the value since stSince.</summary>
        static bool boRegistryWritten(string strValue, DateTime stSince)
        {
            const string cstrStore = "/etc/mono/registry/LocalMachine";
            return Directory.Exists(cstrStore) && Directory.GetFiles(cstrStore, "values.xml", SearchOption.AllDirectories)
                .Any(f => File.GetLastWriteTimeUtc(f) >= stSince && File.ReadAllText(f).Contains(strValue));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Configuration;
using GUI;
using GUIControls;
using Tests.DeviceProgram;
using Xunit;

namespace Tests.Pages
{
    /// <summary>
    /// Image of the system settings tests: the device's own data (DeviceStartTests.InstallDevice), a home
    /// page (2) with one switch, the clock in the title bar, and a stick
    /// ("Hard Disk" in the panel's folder, the working folder) with a script, the script encoded and an empty folder.
    /// </summary>
    public sealed class SystemSettingsPanel : IDisposable
    {
        public readonly Panel clPanel;
        public readonly WatchdogMessages clWatchdog = new WatchdogMessages();
        public readonly string strStick;
        readonly string m_strWorkingDirectory = Environment.CurrentDirectory;

        public SystemSettingsPanel()
        {
            DeviceStartTests.InstallDevice();
            InstallRegistry();
            // the panel program as the factory installs it, whose versions the system information lists
            Directory.CreateDirectory("/Application Data/Eib/EtsPlugIn/xs/programfiles/applicationxscale");
            File.Copy(typeof(GUI.GUI).Assembly.Location, "/Application Data/Eib/EtsPlugIn/xs/programfiles/applicationxscale/GUI.exe", true);
            // the device's button sound
            if (!File.Exists("/Windows/default.wav"))
            {
                Directory.CreateDirectory("/Windows");
                File.WriteAllBytes("/Windows/default.wav", new byte[44]);
            }
            clPanel = new Panel(
                new byte[][] { Panel.abGeneralSettings(2, 49, (int)ClockViewMode.Time) },
                new byte[][] { Panel.abPage(ParamDesc.PageFunction, 0xFFFF, 2, 0xFFFF, false, 0xFFFF, Panel.abButton(ButtonFunction.SwitchToggle, 10)) },
                "10 00", "11 00");
            Panel.Set("m_hWatchDogMessageReceiver", clWatchdog.Hwnd);
            NameTexts();
            // The hidden start window's loop ends: under Mono's X11 driver a second thread's loop may take the
            // X event that a page's scroll waits for while a modal box opens (no such driver on the device).
            clPanel.EndStartWindowLoop();
            strStick = Path.Combine(clPanel.strDirectory, "Hard Disk");
            Directory.CreateDirectory(strStick);
            // (named as a stick's file system gives it to the device, whose file names ignore case)
            File.WriteAllText(Path.Combine(strStick, "SCRIPT.BAT"), "echo one\r\n");
            // and the script encoded (016's MD5 line on top), which the panel starts through the command processor:
            // the stand-in stubs/cmd writes its calls to cmd.txt
            FileHandling.Coding.MD5HashCodeHandler.clBatchFileEncode(new FileInfo(Path.Combine(strStick, "SCRIPT.BAT")));
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Panel.strRepository(), "stubs", "cmd") + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("CMD_RECORD", Path.Combine(clPanel.strDirectory, "cmd.txt"));
            // the program names them relative to the root with '\', which Mono does not map: the folder is
            // written under that name, the stick lists it through a link
            DeviceStartTests.Shell("cd '" + clPanel.strDirectory + "' && mkdir 'Hard Disk/Backup' && ln -s 'Hard Disk/SCRIPT.BAT' 'Hard Disk\\SCRIPT.BAT'"
                + " && ln -s 'Hard Disk/SCRIPT_Encoded.BAT' 'Hard Disk\\SCRIPT_Encoded.BAT'");
            Environment.CurrentDirectory = clPanel.strDirectory;
        }

        /// <summary>The configuration's texts for the forms built from here on: each names its field.</summary>
        public static void NameTexts()
        {
            foreach (System.Reflection.FieldInfo clField in typeof(GeneralSettings).GetFields())
            {
                if (clField.FieldType == typeof(string) && string.IsNullOrEmpty((string)clField.GetValue(GUI.GUI.clGeneralSettings)))
                {
                    clField.SetValue(GUI.GUI.clGeneralSettings, clField.Name);
                }
            }
        }

        /// <summary>
        /// What the device image's registry holds for the system settings: the network adapter, summer time
        /// and time synchronisation switches, two time zones (removed again by RemoveRegistry).
        /// </summary>
        public static void InstallRegistry()
        {
            using (Microsoft.Win32.RegistryKey clKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Comm\\LAN90001\\Parms"))
            {
                clKey.SetValue("NetworkAddress", "00-50-C2-00-00-01");
            }
            using (Microsoft.Win32.RegistryKey clKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Comm\\LAN90001\\Parms\\TcpIp"))
            {
                clKey.SetValue("EnableDHCP", 0);
                clKey.SetValue("IpAddress", "127.0.0.1");
                clKey.SetValue("Subnetmask", "255.0.0.0");
                clKey.SetValue("DefaultGateway", "127.0.0.1");
            }
            using (Microsoft.Win32.RegistryKey clKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Clock"))
            {
                clKey.SetValue("AutoDST", 0);
            }
            using (Microsoft.Win32.RegistryKey clKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Services\\TIMESVC"))
            {
                clKey.SetValue("AutoUpdate", 0);
            }
            foreach (string[] astrZone in new string[][] { new[] { "GMT Standard Time", "(GMT) London", "GMT Daylight Time", "0" },
                new[] { "W. Europe Standard Time", "(GMT+01:00) Berlin", "W. Europe Daylight Time", "-60" } })
            {
                using (Microsoft.Win32.RegistryKey clKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Time Zones\\" + astrZone[0]))
                {
                    byte[] abTzi = new byte[44];
                    BitConverter.GetBytes(int.Parse(astrZone[3])).CopyTo(abTzi, 0);
                    BitConverter.GetBytes(-60).CopyTo(abTzi, 8);
                    clKey.SetValue("Display", astrZone[1]);
                    clKey.SetValue("Std", astrZone[0]);
                    clKey.SetValue("Dlt", astrZone[2]);
                    clKey.SetValue("TZI", abTzi);
                }
            }
        }

        public static void RemoveRegistry()
        {
            foreach (string strKey in new[] { "Comm\\LAN90001", "SOFTWARE\\Microsoft\\Clock", "Services\\TIMESVC", "Time Zones" })
            {
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(strKey, false);
            }
        }

        public void Dispose()
        {
            RemoveRegistry();
            Environment.CurrentDirectory = m_strWorkingDirectory;
            clPanel.Dispose();
            clWatchdog.Dispose();
        }
    }

    /// <summary>The system settings tests' steps on the panel's forms.</summary>
    public static class SettingsUi
    {
        /// <summary>A touch as the panel's touch screen gives it: down, up and the click.</summary>
        public static void Press(this Panel m_clPanel, Control clControl, int x = 5)
        {
            m_clPanel.Ui(delegate
            {
                m_clPanel.Touch(clControl, x);
                Panel.Raise(clControl, "OnClick", EventArgs.Empty);
            });
        }

        /// <summary>The open form of type T, waited for.</summary>
        public static T Open<T>(this Panel m_clPanel) where T : Form
        {
            for (int i = 0; i < 100; i++)
            {
                T clForm = null;
                m_clPanel.Ui(() => clForm = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible));
                if (clForm != null)
                {
                    return clForm;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no form " + typeof(T).Name + ": " + m_clPanel.strExceptions());
        }

        /// <summary>
        /// Presses clControl on the thread "GUI" and answers the message boxes it opens, one after the other,
        /// from a timer of that thread (the boxes' own loops run it): each answer gets the box's text and
        /// returns the button to press. Waits until all are answered.
        /// </summary>
        public static void PressAndAnswer(this Panel m_clPanel, Control clControl, params Func<string, DialogResult>[] aclAnswers)
        {
            int iAnswered = 0;
            string strForms = "";
            HashSet<Form> clSeen = new HashSet<Form>();
            ManualResetEvent clDone = new ManualResetEvent(aclAnswers.Length == 0);
            m_clPanel.UiLater(delegate
            {
                System.Windows.Forms.Timer clTimer = new System.Windows.Forms.Timer();
                clTimer.Interval = 200;
                clTimer.Tick += delegate
                {
                    strForms = string.Join(",", Application.OpenForms.Cast<Form>().Where(f => f.Visible).Select(f => f.GetType().Name));
                    foreach (Touch2MessageBox clBox in Application.OpenForms.OfType<Touch2MessageBox>().ToList())
                    {
                        if (clBox.Visible && clSeen.Add(clBox) && iAnswered < aclAnswers.Length)
                        {
                            DialogResult enAnswer = aclAnswers[iAnswered++](((Control)Panel.Field(clBox, "m_clMessageTextBox")).Text);
                            Panel.Raise(Panel.Find<GUIGenericButton>(clBox).First(b => b.enDialogResult == enAnswer), "OnClick", EventArgs.Empty);
                            if (iAnswered == aclAnswers.Length)
                            {
                                clTimer.Stop();
                                clDone.Set();
                            }
                        }
                    }
                };
                clTimer.Start();
                m_clPanel.Touch(clControl);
                Panel.Raise(clControl, "OnClick", EventArgs.Empty);
            });
            // the versions box waits for the BCU's answer first
            if (!clDone.WaitOne(30000))
            {
                throw new TimeoutException(iAnswered + " boxes answered (" + strForms + "): " + m_clPanel.strExceptions() + File.ReadAllText(Path.Combine(m_clPanel.strDirectory, "LogFile.txt")));
            }
        }

        public static List<GUIShortcutButton> Buttons(Form clPage)
        {
            return Panel.Find<GUIShortcutButton>(clPage).Where(b => b.GetType() == typeof(GUIShortcutButton)).ToList();
        }

        public static GUISystemButton Home(Form clPage)
        {
            return Panel.Find<GUISystemButton>(clPage).First(b => b.enButtonType == SystemButtonType.Home);
        }

        /// <summary>The configuration as the panel has written it back.</summary>
        public static GeneralSettings clWrittenSettings(this Panel m_clPanel)
        {
            Config clConfig = new Config(m_clPanel.strEtsPlugIn, Path.Combine(m_clPanel.strDirectory, "Written"), FileHandling.Logging.LogLevel.Off);
            clConfig.Read();
            return (GeneralSettings)clConfig.clPages[0].clInteractionUnits[0];
        }

        /// <summary>An answer that checks the box's text (null: any) and hands it on.</summary>
        public static Func<string, DialogResult> Expect(string strText, DialogResult enAnswer, Action<string> clText = null)
        {
            return delegate(string strShown)
            {
                if (strText != null)
                {
                    Assert.Equal(strText, strShown);
                }
                if (clText != null)
                {
                    clText(strShown);
                }
                return enAnswer;
            };
        }
    }

    public class SystemSettingsTests : IClassFixture<SystemSettingsPanel>
    {
        [DllImport("coredll.dll")]
        static extern long stub_device_state(int sdwIndex);

        [DllImport("coredll.dll")]
        static extern void stub_sound_state(StringBuilder clBuffer, int sdwLength, out uint dwFlags, out uint dwVolume, out uint dwPlays);

        readonly SystemSettingsPanel m_clFixture;
        readonly Panel m_clPanel;

        public SystemSettingsTests(SystemSettingsPanel clFixture)
        {
            m_clFixture = clFixture;
            m_clPanel = clFixture.clPanel;
        }

        static uint dwVolume()
        {
            uint dwFlags, dwVolume, dwPlays;
            stub_sound_state(new StringBuilder(1024), 1024, out dwFlags, out dwVolume, out dwPlays);
            return dwVolume;
        }

        [Fact]
        public void SystemSettingsPagesAndTheirForms()
        {
            GUIPage clHome = (GUIPage)m_clPanel.clStartPage;
            FrmSystemSettingsFirst clFirst = Panel.Get<FrmSystemSettingsFirst>("clFrmSystemSettings");
            m_clPanel.Ui(() => m_clPanel.Touch(Panel.Find<GUISystemButton>(clHome).First(b => b.enButtonType == SystemButtonType.SystemSettings)));
            Assert.True(clFirst.Visible);
            // landscape: commissioning, data exchange, cleaning, stand-by, display, calibration, signalling, date and time
            // (read on the program's thread, which orders the page's controls while it shows it)
            List<GUIShortcutButton> aclFirst = null;
            m_clPanel.Ui(() => aclFirst = SettingsUi.Buttons(clFirst));
            Assert.Equal(8, aclFirst.Count);

            // display: a touch on the active brightness's lower half steps it down at once
            m_clPanel.Press(aclFirst[4]);
            FrmDisplaySettings clDisplay = m_clPanel.Open<FrmDisplaySettings>();
            GUIValueSetButton clBrightness = (GUIValueSetButton)Panel.Field(clDisplay, "m_clBtnBrightnessActive");
            m_clPanel.Ui(() => m_clPanel.Touch(clBrightness, clBrightness.Width - 5));
            Assert.Equal(90, stub_device_state(0));
            // the value set's send timeout (1 s) runs out before the form is left
            Thread.Sleep(1500);
            m_clPanel.Ui(() => m_clPanel.Touch(SettingsUi.Home(clDisplay)));

            // signalling: the feedback volume's upper half raises it and beeps with it
            m_clPanel.Press(aclFirst[6]);
            FrmSignaling clSignaling = m_clPanel.Open<FrmSignaling>();
            GUIValueSetButton clFeedback = (GUIValueSetButton)Panel.Field(clSignaling, "m_clFeedbackVolume");
            m_clPanel.Ui(() => m_clPanel.Touch(clFeedback));
            Assert.Equal(0xFFFFu * 60 / 100 * 0x10001, dwVolume());
            Thread.Sleep(1500);
            m_clPanel.Ui(() => m_clPanel.Touch(SettingsUi.Home(clSignaling)));

            // leaving each form wrote its settings to the configuration
            GeneralSettings clWritten = m_clPanel.clWrittenSettings();
            Assert.Equal(90, clWritten.bBrightnessActive);
            Assert.Equal(Volume.Percentage060, clWritten.enButtonFeedbackVolume);
            Assert.True(clWritten.boButtonFeedback);

            // data exchange: a stick folder without a configuration is refused for reading
            FrmDataExchange clDataExchange = m_clPanel.OpenDataExchange("Backup");
            m_clPanel.PressAndAnswer(clDataExchange, "m_clButtonReadConfiguration", SettingsUi.Expect("strTextNoValidConfiguration", DialogResult.OK));
            m_clPanel.Ui(() => m_clPanel.Touch(SettingsUi.Home(clDataExchange)));

            m_clPanel.Ui(() => m_clPanel.Touch(Panel.Find<GUISystemButton>(clHome).First(b => b.enButtonType == SystemButtonType.SystemSettings)));
            // second page: service, script, versions, system state, network, device restart, application restart
            m_clPanel.Ui(() => m_clPanel.Touch(Panel.Find<GUISystemButton>(clFirst).First(b => b.enButtonType == SystemButtonType.Forward)));
            List<GUIShortcutButton> aclSecond = null;
            m_clPanel.Ui(() => aclSecond = SettingsUi.Buttons(clFirst.clNextSubPage));
            Assert.Equal(7, aclSecond.Count);

            // versions: configuration, application, BCU firmware (the stand-in's 0x01), framework and system dates
            string strVersions = null;
            m_clPanel.PressAndAnswer(aclSecond[2], SettingsUi.Expect(null, DialogResult.OK, s => strVersions = s));
            Assert.StartsWith("strCaptionConfigurationVersion: 2.2\r\nstrCaptionApplicationVersion: " + typeof(GUI.GUI).Assembly.GetName().Version
                + "\r\nstrCaptionFirmwareBauVersion: 0.1\r\n.NET CF: ", strVersions);
            // network: the adapter's settings from the registry
            m_clPanel.PressAndAnswer(aclSecond[4], SettingsUi.Expect("strCaptionIpAddressField: 127.0.0.1\r\nstrCaptionSubnetMaskField: 255.0.0.0\r\n"
                + "strCaptionStandardGatewayField: 127.0.0.1\r\nstrCaptionMacAddressField: 00-50-C2-00-00-01", DialogResult.OK));
            // service: the installer's address
            m_clPanel.PressAndAnswer(aclSecond[0], SettingsUi.Expect("strCompany\r\nstrAddress1\r\nstrAddress2\r\nstrAddress3\r\nstrPhone\r\nstrHomepage", DialogResult.OK));

            // system state: the commissioner's system information, read behind a progress dialog, lists the
            // panel program and the BCU firmware
            m_clPanel.Press(aclSecond[3]);
            FrmSystemState clSystemState = m_clPanel.Open<FrmSystemState>();
            ListView clSoftware = (ListView)Panel.Field(clSystemState, "m_clListViewSoftwareInfo");
            string strSoftware = "";
            for (int i = 0; i < 100 && !strSoftware.Contains("gui.exe"); i++)
            {
                Thread.Sleep(100);
                m_clPanel.Ui(() => strSoftware = string.Join(";", clSoftware.Items.Cast<ListViewItem>().Select(t => t.Text + " " + t.SubItems[1].Text)));
            }
            Assert.Contains("gui.exe " + typeof(GUI.GUI).Assembly.GetName().Version, strSoftware);

            // script: after the warning, a script on the stick that is not encoded is refused
            m_clPanel.PressAndAnswer(aclSecond[1], SettingsUi.Expect("strTextWarningScriptExecute", DialogResult.Yes));
            FrmScriptExecute clScript = m_clPanel.Open<FrmScriptExecute>();
            TreeView clFiles = Panel.Find<GUITreeView>(clScript)[0];
            m_clPanel.Ui(() => clFiles.SelectedNode = clFiles.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "SCRIPT.BAT"));
            m_clPanel.PressAndAnswer((Control)Panel.Field(clScript, "m_clButtonScritpExecute"), SettingsUi.Expect("strTextInvalidBatchFileHard Disk\\SCRIPT.BAT", DialogResult.OK));
            // the encoded one is started
            m_clPanel.Ui(() => clFiles.SelectedNode = clFiles.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "SCRIPT_Encoded.BAT"));
            m_clPanel.Press((Control)Panel.Field(clScript, "m_clButtonScritpExecute"));
            string strCmd = Path.Combine(m_clPanel.strDirectory, "cmd.txt");
            for (int i = 0; i < 50 && !File.Exists(strCmd); i++)
                Thread.Sleep(100);
            Assert.Equal("cmd /C Hard Disk\\SCRIPT_Encoded.BAT\n", File.ReadAllText(strCmd));
            m_clPanel.Ui(() => m_clPanel.Touch(SettingsUi.Home(clScript)));
            // a press on these buttons is no long press of a link button: no link editor follows after 3 s
            Thread.Sleep(3500);
            m_clPanel.Ui(() => Assert.Empty(Application.OpenForms.OfType<DialogEditURL>()));
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());

            // application restart: the watchdog is told to restart the program, which ends its loops
            m_clPanel.Ui(() => m_clPanel.Touch(Panel.Find<GUISystemButton>(clHome).First(b => b.enButtonType == SystemButtonType.SystemSettings)));
            m_clPanel.Ui(() => m_clPanel.Touch(Panel.Find<GUISystemButton>(clFirst).First(b => b.enButtonType == SystemButtonType.Forward)));
            m_clPanel.Press(aclSecond[6]);
            for (int i = 0; i < 50 && m_clFixture.clWatchdog.Count(WatchdogMessages.csdwForce) == 0; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(1, m_clFixture.clWatchdog.Count(WatchdogMessages.csdwForce));
            Assert.Equal(0, m_clFixture.clWatchdog.Count(WatchdogMessages.csdwReboot));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Configuration;
using GUI;
using GUIControls;
using Tests.Configuration;
using Tests.Functions;
using Xunit;

namespace Tests.Pages
{
    /// <summary>
    /// Image of the predefined pages: a home page (2) with a shortcut to each of the thermostat (4),
    /// time switch (5), presence simulation (6) and alarm (7) pages.
    /// Thermostat (heat, one-byte mode object) from object 60: 60 mode/status, 61 output, 62 base set
    /// point, 63 set point status, 64 room temperature from the bus. Time switch channel: switch on
    /// object 20, on at 03:00 daily (a second switch time, off at 04:00, on no day). Presence
    /// simulation: play/record 30, stop 31, one switch channel on 40. Alarm "Window open" on object
    /// 10 (On raises it), confirmation sent on 11.
    /// </summary>
    public sealed class PredefinedPanel : IDisposable
    {
        public const ushort cwThermostatPage = 4, cwTimeSwitchPage = 5, cwPresencePage = 6, cwAlarmPage = 7;
        public readonly Panel clPanel;

        public PredefinedPanel()
        {
            List<byte[]> clHome = new List<byte[]>();
            foreach (ushort wPage in new ushort[] { cwThermostatPage, cwTimeSwitchPage, cwPresencePage, cwAlarmPage })
            {
                clHome.Add(Panel.abButton(ButtonFunction.Navigation, 0xFFFF, wPage));
            }
            List<string> clObjects = new List<string> { "10 00", "11 00", "12 00", "20 00", "30 00", "31 00", "40 00", "41 00",
                "60 01", "61 00", "62 0C34", "63 0C34", "64 0C34" };
            // the device image's build date, which selects the thermostat's offset compensation
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Mikrap\MNImage\Version").SetValue("BuildDate", "2013-01-10");
            clPanel = new Panel(
                new byte[][] { Panel.abGeneralSettings(2) },
                new byte[][] { Panel.abPage(ParamDesc.PageNavigation, 0xFFFF, 2, 0xFFFF, false, 0xFFFF, clHome.ToArray()),
                    Panel.abPage(ParamDesc.PageFunctionPredefined, 0xFFFF, cwThermostatPage, 2, false, 0xFFFF, abThermostat(60)),
                    Panel.abPage(ParamDesc.PageFunctionPredefined, 0xFFFF, cwTimeSwitchPage, 2, false, 0xFFFF, FunctionImage.abTimerModule(
                        FunctionImage.abTimerChannel(0, 0, false, 0, 20, FunctionImage.cwNone,
                            FunctionImage.abSwitchTime(1, new DateTime(2000, 1, 1, 3, 0, 0), 0x7F),
                            FunctionImage.abSwitchTime(0, new DateTime(2000, 1, 1, 4, 0, 0), 0)))),
                    Panel.abPage(ParamDesc.PageFunctionPredefined, 0xFFFF, cwPresencePage, 2, false, 0xFFFF,
                        FunctionImage.abPresenceSimulation(0, 0, 30, FunctionImage.abPresenceChannel(0, 40))),
                    Panel.abPage(ParamDesc.PageFunctionPredefined, 0xFFFF, cwAlarmPage, 2, false, 0xFFFF,
                        ConfigImage.abBlock((byte)ParamDesc.AlarmGeneral, ConfigImage.cwNoText, new byte[] { 0, 50, 0, 0xFF, 0xFF, 60 }, FunctionImage.abAlarmMessage(FunctionImage.cwNone, 1, false, true, 1, false, 10))) },
                clObjects.ToArray());
        }

        /// <summary>
        /// Thermostat (block size 71): heat only, PI, base 21 °C, stand-by -2, night -4, frost 7, comfort
        /// extension 60 min, start in comfort, room temperature from the bus, set point adjustable 3 K
        /// either way in half kelvins.
        /// </summary>
        static byte[] abThermostat(ushort wExternal)
        {
            byte[] abPayload = { 0, 0, (byte)HeatCool.Heat, 0, 0, 40, 150, 5, 40, 150, 5, 21, 2, 2, 4, 4, 7, 35, 2, 1,
                (byte)ThermostatInputObjects.Konnex, 0, 0, 60, (byte)SetPointMode.Comfort, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 3, 0, 0,
                0, 100, 0, 100, 0, 1, 3, 3, 3, 3, (byte)StepSize.HalfAKelvin, 0, 0, 0, 0, 100, 30, 60, 5, 0, 0, 0, 0, 0, 0, 0,
                (byte)(wExternal >> 8), (byte)wExternal, 0xFF, 0xFF };
            return ConfigImage.abBlock((byte)ParamDesc.Thermostat, ConfigImage.cwNoText, abPayload);
        }

        public void Dispose()
        {
            // the thermostat keeps its offset in its folder when the program ends; this one goes with the panel's
            GC.SuppressFinalize(Panel.Get<object>("clThermostat"));
            // the alarm page polls for alarms to show as long as the program runs
            // (a tick under way re-arms the timer in the field: it finds one that never calls back)
            System.Reflection.FieldInfo clTimer = typeof(FrmAlarmHandler).GetField("m_clMessageBoxTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            System.Threading.Timer clPolling = (System.Threading.Timer)clTimer.GetValue(GUI.GUI.clGUIPages[cwAlarmPage]);
            clTimer.SetValue(GUI.GUI.clGUIPages[cwAlarmPage], new System.Threading.Timer(delegate { }, null, Timeout.Infinite, Timeout.Infinite));
            clPolling.Dispose();
            Thread.Sleep(500);
            clPanel.Dispose();
        }
    }

    public class PredefinedPageTests : IClassFixture<PredefinedPanel>
    {
        readonly Panel m_clPanel;

        public PredefinedPageTests(PredefinedPanel clPredefinedPanel)
        {
            m_clPanel = clPredefinedPanel.clPanel;
        }

        /// <summary>Touches the home page's shortcut to wPage and returns that page once shown.</summary>
        BaseForm clOpen(ushort wPage)
        {
            BaseForm clPage = GUI.GUI.clGUIPages[wPage];
            if (!clPage.Visible)
            {
                GUIPage clHome = (GUIPage)m_clPanel.clStartPage;
                m_clPanel.Ui(delegate
                {
                    BaseForm clShown = GUI.GUI.clGUIPages.Values.FirstOrDefault(p => p.Visible && p != clHome);
                    if (clShown != null)
                    {
                        m_clPanel.Touch(Panel.Find<GUISystemButton>(clShown).First(b => b.enButtonType == SystemButtonType.Home));
                    }
                });
                GUIShortcutButton clShortcut = Panel.Find<GUIShortcutButton>(clHome).First(b => ((TButton)b.Tag).wDestinationPageID == wPage);
                m_clPanel.Ui(() => m_clPanel.Touch(clShortcut));
            }
            for (int i = 0; i < 50 && !clPage.Visible; i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(clPage.Visible, m_clPanel.strExceptions());
            return clPage;
        }

        /// <summary>
        /// Waits until a form of type T shows (a modal one the program opens itself) and has
        /// clAction handle it on its own thread; true once that ran.
        /// </summary>
        bool boWhenShown<T>(Action<T> clAction, int sdwTimeoutMs) where T : Form
        {
            ManualResetEvent clDone = new ManualResetEvent(false);
            for (int i = 0; i < sdwTimeoutMs / 100; i++)
            {
                T clForm = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (clForm != null)
                {
                    clForm.BeginInvoke(new Action(delegate
                    {
                        try
                        {
                            clAction(clForm);
                        }
                        finally
                        {
                            clDone.Set();
                        }
                    }));
                    return clDone.WaitOne(5000);
                }
                Thread.Sleep(100);
            }
            return false;
        }

        static void Click(object clControl)
        {
            Panel.Raise((Control)clControl, "OnClick", EventArgs.Empty);
        }

        /// <summary>A temperature as the program's conversion puts it on the bus.</summary>
        static string strEis5(double dValue)
        {
            return BitConverter.ToString(ConversionCollection.TypeConversion.abDoubleToByteArrayEIS5(dValue)).Replace("-", "");
        }

        [Fact]
        public void ThermostatModeAndSetPointReachTheBus()
        {
            BaseForm clPage = clOpen(PredefinedPanel.cwThermostatPage);
            // the room temperature (20 °C) comes from the bus: the thermostat regulates from then on
            m_clPanel.clBcu.Command("update 64 " + strEis5(20.0));

            // night: set point status 17 °C (base 21 - 4), then the mode (DPT 20.102, 3 = economy)
            m_clPanel.Ui(() => Click(Panel.Field(clPage, "m_clBtnModeNight")));
            Assert.Equal("bus 63 " + strEis5(17.0), m_clPanel.clBcu.WaitForLine(l => l == "bus 63 " + strEis5(17.0), 25000));
            Assert.Equal("bus 60 03", m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus 60 "), 5000));
            Assert.True(((GUIButton)Panel.Field(clPage, "m_clBtnModeNight")).boOn);

            // the night set point half a kelvin up in the set point dialog (the step stands after a
            // second), then OK: 17.5 °C
            m_clPanel.TouchIntoDialog<DialogSetPoint>((Control)Panel.Field(clPage, "m_clBtnTempNight"), delegate(DialogSetPoint clDialog)
            {
                GUIValueSetButton clSet = (GUIValueSetButton)Panel.Field(clDialog, "m_clSetSetPoint");
                bool boUpLeft = GUI.GUI.clGeneralSettings.enButtonFunctionLeft != ButtonFunctionLeft.Off;
                m_clPanel.Touch(clSet, boUpLeft ? 5 : clSet.Width - 5, clSet.Height / 2);
            }, "OnClick");
            Thread.Sleep(1500);
            Assert.True(boWhenShown<DialogSetPoint>(clDialog => Click(Panel.Field(clDialog, "m_clBtnOK")), 5000));
            Assert.Equal("bus 63 " + strEis5(17.5), m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus 63 "), 25000));
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }

        [Fact]
        public void AlarmFromTheBusPopsUpIsConfirmedAndInTheHistory()
        {
            BaseForm clPage = clOpen(PredefinedPanel.cwAlarmPage);
            string strText = null;
            m_clPanel.clBcu.Command("update 10 01");
            Assert.True(boWhenShown<Touch2MessageBox>(delegate(Touch2MessageBox clBox)
            {
                strText = ((Control)Panel.Field(clBox, "m_clMessageTextBox")).Text;
                Click(Panel.Find<GUIGenericButton>(clBox).Single());
            }, 10000), "no alarm box: " + m_clPanel.strExceptions());
            Assert.Contains(GUI.GUI.clGeneralSettings.strCaptionStatusAppear, strText);
            // the confirmation is sent (object 11) and the history lists appearance and confirmation
            Assert.Equal("bus 11 01", m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus 11 "), 5000));
            m_clPanel.Ui(() => typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(clPage, new object[] { EventArgs.Empty }));
            ListView clHistory = (ListView)Panel.Field(clPage, "m_clAlarmList");
            Assert.True(clHistory.Items.Count >= 2, clHistory.Items.Count + " history entries");
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }

        [Fact]
        public void PresenceSimulationRecordsPlaysStopsShowsStatisticsAndClears()
        {
            FrmPresenceSimulation clPage = (FrmPresenceSimulation)clOpen(PredefinedPanel.cwPresencePage);
            ListView clStatistics = (ListView)Panel.Field(clPage, "m_clStatistics");
            Func<string, string> strStatisticsAfter = delegate(string strButton)
            {
                string strShown = null;
                m_clPanel.Ui(() => m_clPanel.Touch((Control)Panel.Field(clPage, strButton)));
                for (int i = 0; i < 100 && (strShown == null || strShown == ""); i++)
                {
                    Thread.Sleep(50);
                    m_clPanel.Ui(() => strShown = clStatistics.Items[2].Text);
                }
                return strShown;
            };

            // recording: two switchings on the channel's object are kept
            strStatisticsAfter("m_clOperatingModeRecord");
            Assert.Equal("bus 30 01", m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus 3"), 5000));
            m_clPanel.clBcu.Command("update 40 01");
            m_clPanel.clBcu.Command("update 40 00");
            Thread.Sleep(500);
            string strCount = strStatisticsAfter("m_clOperatingModeStop");
            Assert.Equal("bus 31 00", m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus 3"), 5000));
            Assert.EndsWith(": 2", strCount);
            string[] astrRecordings = Directory.GetFiles(m_clPanel.strDirectory, "*RecordingFile.xml", SearchOption.AllDirectories);
            Assert.Single(astrRecordings);

            // playing, stopped again; clearing deletes the recording and empties the statistics
            strStatisticsAfter("m_clOperatingModePlay");
            Assert.Equal("bus 30 00", m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus 3"), 5000));
            strStatisticsAfter("m_clOperatingModeStop");
            m_clPanel.Ui(() => Click(Panel.Field(clPage, "m_clDeleteRecords")));
            for (int i = 0; i < 100 && File.Exists(astrRecordings[0]); i++)
            {
                Thread.Sleep(50);
            }
            Assert.False(File.Exists(astrRecordings[0]));
            for (int i = 0; i < 100 && !strCount.EndsWith(": 0"); i++)
            {
                Thread.Sleep(50);
                m_clPanel.Ui(() => strCount = clStatistics.Items[2].Text);
            }
            Assert.EndsWith(": 0", strCount);
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }

        [Fact]
        public void TimeSwitchTimeEditedIsSavedAndSwitchesOnTime()
        {
            BaseForm clPage = clOpen(PredefinedPanel.cwTimeSwitchPage);
            TextBox clTime = (TextBox)Panel.Field(clPage, "m_clSwitchTime");

            // the channel's switch time (03:00, on) typed anew a few seconds ahead on the page's keyboard, whose
            // keys go into the system's input (the X server's, through the coredll stand-in)
            DateTime stSwitch = DateTime.Now.AddSeconds(12);
            while (stSwitch.Date != DateTime.Now.AddSeconds(30).Date)
            {
                Thread.Sleep(1000);
                stSwitch = DateTime.Now.AddSeconds(12);
            }
            string strTime = stSwitch.ToString("HH:mm:ss");
            object clKeyboard = Panel.Field(clPage, "m_clKeyboard");
            string[] astrDigits = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
            m_clPanel.Ui(delegate
            {
                clTime.Focus();
                clTime.SelectionStart = clTime.TextLength;
            });
            foreach (string strKey in Enumerable.Repeat("Back", 8).Concat(strTime.Select(c => c == ':' ? "DelimiterSign" : astrDigits[c - '0'])))
                m_clPanel.Ui(() => m_clPanel.Touch((Control)Panel.Field(clKeyboard, "m_clBtn" + strKey)));
            string strTyped = null;
            for (int i = 0; i < 50 && strTyped != strTime; i++)
            {
                Thread.Sleep(100);
                m_clPanel.Ui(() => strTyped = clTime.Text);
            }
            Assert.Equal(strTime, strTyped);

            // saved: the timer handler switches the channel's object at the new time
            m_clPanel.Ui(() => Click(Panel.Field(clPage, "m_clBtnSave")));
            Assert.Equal("bus 20 01", m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus 20 "), 20000));
            Assert.InRange(DateTime.Now, stSwitch.AddSeconds(-1), stSwitch.AddSeconds(3));
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }

        [Fact]
        public void TimeSwitchEditStaysPendingWhenAnotherSwitchTimeIsSaved()
        {
            BaseForm clPage = clOpen(PredefinedPanel.cwTimeSwitchPage);
            ComboBox clSwitchTimes = (ComboBox)Panel.Field(clPage, "m_clSwitchTimeRef");
            // Monday ticked for switch time 2, then switch time 1 selected and saved unchanged
            m_clPanel.Ui(delegate
            {
                clSwitchTimes.SelectedIndex = 1;
                Click(Panel.Field(clPage, "m_clChkBxMonday"));
                clSwitchTimes.SelectedIndex = 0;
                Click(Panel.Field(clPage, "m_clBtnSave"));
            });

            // leaving the page still asks to save the one edited switch time, and Yes saves it
            string strText = null;
            m_clPanel.TouchIntoDialog<Touch2MessageBox>(Panel.Find<GUISystemButton>(clPage).First(b => b.enButtonType == SystemButtonType.Home), delegate(Touch2MessageBox clBox)
            {
                strText = ((Control)Panel.Field(clBox, "m_clMessageTextBox")).Text;
                Panel.Answer(clBox, DialogResult.Yes);
            });
            Assert.Equal((GUI.GUI.clGeneralSettings.strTextSaveChangedValues + "1").Replace("\r\n", " "), strText);
            TimerModule.SwitchTime clSwitchTime = ((TimerModule)Panel.Field(clPage, "m_clTimerModule")).aclChannels[0].aclSwitchTimes[1];
            for (int i = 0; i < 50 && !clSwitchTime.clWeekDay.boMonday; i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(clSwitchTime.clWeekDay.boMonday);
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }
    }
}

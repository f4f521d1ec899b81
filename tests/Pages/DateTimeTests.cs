using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Configuration;
using GUI;
using GUIControls;
using Tests.DeviceProgram;
using Tests.Functions;
using Xunit;

namespace Tests.Pages
{
    /// <summary>
    /// Image of the date and time tests: a home page (2) with one switch and the clock in the title bar, a
    /// time switch whose channel switches object 20 in an hour; the device registry's time zones.
    /// </summary>
    public sealed class DateTimePanel : IDisposable
    {
        [DllImport("coredll.dll")]
        static extern uint SetLocalTime(ref DeviceSettings.SystemTime.stSystemTime stTime);

        public readonly Panel clPanel;
        public readonly WatchdogMessages clWatchdog = new WatchdogMessages();

        public DateTimePanel()
        {
            SystemSettingsPanel.InstallRegistry();
            clPanel = new Panel(
                new byte[][] { Panel.abGeneralSettings(2, 49, (int)ClockViewMode.Time), FunctionImage.abTimerModule(
                    FunctionImage.abTimerChannel(0, 0, false, 0, 20, FunctionImage.cwNone, FunctionImage.abSwitchTime(1, DateTime.Now.AddHours(1), 0x7F))) },
                new byte[][] { Panel.abPage(ParamDesc.PageFunction, 0xFFFF, 2, 0xFFFF, false, 0xFFFF, Panel.abButton(ButtonFunction.SwitchToggle, 10)) },
                "10 00", "11 00", "20 00");
            Panel.Set("m_hWatchDogMessageReceiver", clWatchdog.Hwnd);
            SystemSettingsPanel.NameTexts();
            // as in SystemSettingsPanel: no second loop on the X display
            clPanel.EndStartWindowLoop();
        }

        public void Dispose()
        {
            // the device clock (coredll stand-in) as the machine's again
            DateTime stNow = DateTime.Now;
            DeviceSettings.SystemTime.stSystemTime stTime = new DeviceSettings.SystemTime.stSystemTime { wYear = (ushort)stNow.Year,
                wMonth = (ushort)stNow.Month, wDay = (ushort)stNow.Day, wHour = (ushort)stNow.Hour, wMinute = (ushort)stNow.Minute, wSecond = (ushort)stNow.Second };
            SetLocalTime(ref stTime);
            SystemSettingsPanel.RemoveRegistry();
            clPanel.Dispose();
            clWatchdog.Dispose();
        }
    }

    public class DateTimeTests : IClassFixture<DateTimePanel>
    {
        [DllImport("coredll.dll")]
        static extern void GetLocalTime(ref DeviceSettings.SystemTime.stSystemTime stTime);

        readonly DateTimePanel m_clFixture;
        readonly Panel m_clPanel;

        public DateTimeTests(DateTimePanel clFixture)
        {
            m_clFixture = clFixture;
            m_clPanel = clFixture.clPanel;
        }

        /// <summary>The device clock (coredll stand-in) in minutes of the day.</summary>
        static int iClockMinutes()
        {
            DeviceSettings.SystemTime.stSystemTime stTime = new DeviceSettings.SystemTime.stSystemTime();
            GetLocalTime(ref stTime);
            return stTime.wHour * 60 + stTime.wMinute;
        }

        [Fact]
        public void BusTimeSetsClockAndReplansTimersTickUpdatesClocksDateTimeFormSetsClockAndZone()
        {
            // not across midnight: the times below are taken from today's
            while (DateTime.Now.TimeOfDay > new TimeSpan(21, 50, 0))
            {
                Thread.Sleep(1000);
            }
            GUIPage clHome = (GUIPage)m_clPanel.clStartPage;

            // the minute tick updates the clock of each page
            Control clClock = (Control)Panel.Field(clHome, "m_clLblDateTime");
            m_clPanel.Ui(() => clClock.Text = "");
            MethodInfo clTick = Panel.tProgram.GetMethod("OnWatchTimerTick", BindingFlags.NonPublic | BindingFlags.Static);
            Panel.Set("m_clWatchIntervall", new System.Threading.Timer((TimerCallback)Delegate.CreateDelegate(typeof(TimerCallback), clTick),
                null, Timeout.Infinite, Timeout.Infinite));
            clTick.Invoke(null, new object[] { null });
            Assert.Equal(DateTime.Now.ToString("HH:mm"), clClock.Text);

            // the time switch's channel is edited (in 4 s) without a reschedule: a time telegram two hours ahead
            // sets the clock, and the jump re-plans the timers, which carry out the edit
            TimerModule clTimerModule = Panel.Get<Config>("clConfiguration").clPages[0].clInteractionUnits.OfType<TimerModule>().Single();
            clTimerModule.aclChannels[0].aclSwitchTimes[0].stSwitchTime = DateTime.Now.AddSeconds(4);
            DateTime stBusTime = DateTime.Now.AddHours(2);
            byte[] abTime = ConversionCollection.TypeConversion.abDateTimeToDPT10(stBusTime);
            m_clPanel.clBcu.Command("update 0 " + abTime[2].ToString("X2") + abTime[1].ToString("X2") + abTime[0].ToString("X2"));
            Assert.Equal("bus 20 01", m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus "), 10000));
            Assert.InRange(iClockMinutes(), stBusTime.Hour * 60 + stBusTime.Minute, stBusTime.Hour * 60 + stBusTime.Minute + 1);

            // the date and time form: a time typed in and applied sets the clock
            m_clPanel.Ui(() => m_clPanel.Touch(Panel.Find<GUISystemButton>(clHome).First(b => b.enButtonType == SystemButtonType.SystemSettings)));
            m_clPanel.Press(SettingsUi.Buttons(Panel.Get<FrmSystemSettingsFirst>("clFrmSystemSettings"))[7]);
            FrmDateTime clDateTime = m_clPanel.Open<FrmDateTime>();
            TextBox clTime = (TextBox)Panel.Field(clDateTime, "m_clTxtBxTime");
            Control clApply = (Control)Panel.Field(clDateTime, "m_clBtnApply");
            m_clPanel.Ui(delegate
            {
                Panel.Raise(clTime, "OnGotFocus", EventArgs.Empty);
                clTime.Text = "05:06:07";
                Panel.Raise(clTime, "OnValidating", new CancelEventArgs());
                m_clPanel.Touch(clApply);
            });
            Assert.InRange(iClockMinutes(), 5 * 60 + 6, 5 * 60 + 7);

            // another time zone and automatic summer time: the zone is set, the switch stored in the registry
            // and the configuration, and the device restarts
            ComboBox clZone = (ComboBox)Panel.Field(clDateTime, "m_clCmbBxTimeZone");
            CheckBox clSummerTime = (CheckBox)Panel.Field(clDateTime, "m_clChkBxAutoSwitchSummerWinterTime");
            m_clPanel.Ui(delegate
            {
                clZone.SelectedIndex = clZone.Items.IndexOf("(GMT+01:00) Berlin");
                // a click ticks it
                Panel.Raise(clSummerTime, "OnClick", EventArgs.Empty);
            });
            string strBox = null;
            m_clPanel.PressAndAnswer(clApply, SettingsUi.Expect(null, DialogResult.OK, s => strBox = s));
            Assert.Equal("strTextRebootRequired 10s", strBox);
            Assert.Equal("W. Europe Standard Time", DeviceSettings.TimeZones.strGetTimeZoneStandardName());
            Assert.True(DeviceSettings.TimeService.boGetAutoChangeWinterSummer());
            Assert.True(m_clPanel.clWrittenSettings().boAutomaticSummerWinterAdjust);
            for (int i = 0; i < 50 && m_clFixture.clWatchdog.Count(WatchdogMessages.csdwReboot) == 0; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(1, m_clFixture.clWatchdog.Count(WatchdogMessages.csdwReboot));
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }
    }
}

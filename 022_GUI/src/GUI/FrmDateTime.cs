/*
 * Shows a page for setting the device's time, date, time zone, automatic summer/winter switching
 * and internet time synchronisation. The constructor builds the controls, starts a one-shot timer
 * and loads the current values. The timer callback moves to the UI thread, refreshes the clock
 * field and re-arms itself. Five edited flags are set by control events, and their setters keep
 * the Apply button's Enabled state current. The text fields are parsed into m_stTime and m_stDate
 * when they validate. Apply writes only the edited settings, then may force a watchdog restart or
 * reboot.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUIControls;
using Configuration;
using UserExceptions;
using DeviceSettings;
using Timing;
using FileHandling.Logging;

using static GUI.GUI;

namespace GUI
{
    /// <summary>
    /// Zusammenfassung für FrmDateTime.
    /// </summary>
    public class FrmDateTime : BasePage
    {
        #region Button timer control
        /// <summary>
        /// One-shot timer (its period is Infinite) that UpdateWatch re-arms after each tick, so the
        /// next tick is only scheduled once the previous callback has queued its UI update.
        /// </summary>
        System.Threading.Timer m_clWatchIntervallTimer;

        #endregion

        #region Component designer generated code
        /// <summary>
        /// Matches the signature of UpdateWatchInvoke so that method can be queued on the UI thread
        /// with BeginInvoke.
        /// </summary>
        private delegate void UpdateWatchInvokation();

        private System.Windows.Forms.ImageList m_clIconList;
        /// <summary>
        /// Backing field; write it through m_boTimeEdited so the Apply button state follows the
        /// change.
        /// </summary>
        private bool m_boTimeEditedFlag;

        /// <summary>
        /// Set when the time field gains focus and cleared after Apply; while it is true, the clock
        /// refresh stops overwriting the field.
        /// </summary>
        private bool m_boTimeEdited
        {
            get
            {
                return m_boTimeEditedFlag;
            }
            set
            {
                m_boTimeEditedFlag = value;
                UpdateApplyButtonState();
            }
        }
        private bool m_boDateEditedFlag;

        /// <summary>
        /// Set when the date field gains focus and cleared after Apply.
        /// </summary>
        private bool m_boDateEdited
        {
            get
            {
                return m_boDateEditedFlag;
            }
            set
            {
                m_boDateEditedFlag = value;
                UpdateApplyButtonState();
            }
        }
        private bool m_boTimeZoneEditedFlag;

        /// <summary>
        /// Set by every SelectedIndexChanged, including the one raised when the constructor selects
        /// the current zone, which is why the constructor resets it afterwards.
        /// </summary>
        private bool m_boTimeZoneEdited
        {
            get
            {
                return m_boTimeZoneEditedFlag;
            }
            set
            {
                m_boTimeZoneEditedFlag = value;
                UpdateApplyButtonState();
            }
        }
        private bool m_boSummerWinterTimeEditedFlag;

        /// <summary>
        /// Set on any click of the summer/winter check box, even a second click that restores the
        /// original state.
        /// </summary>
        private bool m_boSummerWinterTimeEdited
        {
            get
            {
                return m_boSummerWinterTimeEditedFlag;
            }
            set
            {
                m_boSummerWinterTimeEditedFlag = value;
                UpdateApplyButtonState();
            }
        }
        private bool m_boTimeSynchronizationEditedFlag;

        /// <summary>
        /// Set on any click of the synchronisation check box, whatever state the click leaves it
        /// in.
        /// </summary>
        private bool m_boTimeSynchronizationEdited
        {
            get
            {
                return m_boTimeSynchronizationEditedFlag;
            }
            set
            {
                m_boTimeSynchronizationEditedFlag = value;
                UpdateApplyButtonState();
            }
        }
        GUITextBox m_clTxtBxTime;
        GUITextBox m_clTxtBxDate;
        /// <summary>
        /// Holds only the time of day on a dummy date in year 1; Apply combines it with m_stDate.
        /// </summary>
        System.DateTime m_stTime;
        /// <summary>
        /// Holds only the date part at midnight; Apply ignores its time of day.
        /// </summary>
        System.DateTime m_stDate;
        GUIComboBox m_clCmbBxTimeZone;
        CheckBox m_clChkBxAutoSwitchSummerWinterTime;
        CheckBox m_clChkBxInternetTimeSynchronisation;
        GUIGenericButton m_clBtnApply;
        NumericalKeyboard m_clKeyboard;
        /// <summary>
        /// Set once a system button validates; after that, failed validations still refocus and
        /// cancel but show no message box.
        /// </summary>
        bool m_boPageClosing;
        /// <summary>
        /// Parallel to the combo box items: index i holds the standard name for the display name at
        /// item i, and Apply looks up the selection here.
        /// </summary>
        string[] m_astrTimeZoneStandardNames;

        Bitmap m_clBmpBtnDlgReleased;
        Bitmap m_clBmpBtnDlgPushed;
        Bitmap m_clBmpBtnDlgLocked;

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The timer is disposed even when disposing is false, so it stops re-arming; a tick
            // that is already running catches the ObjectDisposedException from Change.
            if (m_clWatchIntervallTimer != null)
            {
                m_clWatchIntervallTimer.Dispose();
            }

            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDateTime));
            this.m_clIconList = new System.Windows.Forms.ImageList();
            this.SuspendLayout();
            // 
            // m_clIconList
            // 
            this.m_clIconList.ImageSize = new System.Drawing.Size(24, 24);
            this.m_clIconList.Images.Clear();
            this.m_clIconList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
            // 
            // FrmDateTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 480);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmDateTime";
            this.Text = "Page Date Time";
            this.ResumeLayout(false);
        }
        #endregion
        #endregion


        #region --- Constructors ---

        public FrmDateTime(bool boPasswordProtection,
                ushort wUserId):base(boPasswordProtection, wUserId)
        {
            try
            {
                InitializeComponent();

                this.Width = GUI.cwScreenWidth;
                this.Height = GUI.cwScreenHeight;

                m_awFunctionPosY = GUI.TwelveElements.cawFunctionPosY;

                clFirstSubPage = this;

                // Lock-Page-Def
                this.Tag = new Page {enParamDesc = Configuration.ParamDesc.PageInternal};

                this.Text = GUI.clGeneralSettings.strCaptionDateTimeButton;

                // The bitmaps must exist before GenerateInteractionUnits runs, because it passes
                // them to the Apply button.
                InstanceButtonBitmaps();
                GenerateInteractionUnits();
                GenerateMainBarControls();
                // Due in 1000 ms with an Infinite period, so it fires once; UpdateWatch re-arms it
                // after each tick.
                m_clWatchIntervallTimer = new System.Threading.Timer(new System.Threading.TimerCallback(UpdateWatch), null, 1000, System.Threading.Timeout.Infinite);

                // Only controls whose exact type is GUISystemButton are hooked, because subclasses
                // fail the GetType comparison. Only controls already in Controls after the main
                // bar is built are considered.
                foreach (Control clControl in this.Controls)
                {
                    // TimeRange- and TimeRecordButtons are also handled by this page, because they are
                    // system buttons, too.
                    if (clControl.GetType() == typeof(GUISystemButton))
                    {
                        GUISystemButton systemButton = (GUISystemButton)clControl;
                        systemButton.boValidating += clSystemButton_boValidating;
                    }
                }

                // Takes a snapshot of the current time and date, so Apply has values even if a
                // field is never validated.
                m_stTime = new DateTime(1, 1, 1, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
                m_stDate = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);

                // Fills the time field now instead of waiting one second for the first timer tick.
                UpdateWatchInvoke();
                m_clTxtBxDate.Text = System.DateTime.Today.Date.ToShortDateString();

                TimeZones.TimeZoneNames[] arrayTimeZoneNames = TimeZones.clGetTimeZones();
                m_astrTimeZoneStandardNames = new string[arrayTimeZoneNames.Length];
                for (int i = 0; i < arrayTimeZoneNames.Length; i++)
                {
                    m_clCmbBxTimeZone.Items.Add(arrayTimeZoneNames[i].strDisplayName);
                    m_astrTimeZoneStandardNames[i] = arrayTimeZoneNames[i].strStandardName;
                }

                string strDefaultTimeZoneStandardName = TimeZones.strGetTimeZoneStandardName();
                // Array.IndexOf gives -1 when the current zone's standard name is not among the
                // listed zones.
                m_clCmbBxTimeZone.SelectedIndex = Array.IndexOf(m_astrTimeZoneStandardNames, strDefaultTimeZoneStandardName);
                // Selecting the index above raised SelectedIndexChanged and set this flag;
                // clearing it keeps Apply disabled until the user picks a zone.
                m_boTimeZoneEdited = false;

                m_clChkBxAutoSwitchSummerWinterTime.Checked = TimeService.boGetAutoChangeWinterSummer();

                m_clChkBxInternetTimeSynchronisation.Checked = TimeService.boGetTimeSynchronization();
            }
            catch (Exception ex)
            {
                throw new GUIException("Could not instance the page DateTime!", ex);
            }
        }
        #endregion

        #region --- private Methods ---

        #region --- private Event Handlers ---

        private void UpdateWatchInvoke()
        {
            // Runs the base page's clock update first, then refreshes this page's own time field.
            base.UpdateWatch();
            // Skipped while the user is editing the time, so typed input is not overwritten; the
            // null check covers any call made before the field exists.
            if (!m_boTimeEdited && m_clTxtBxTime != null)
            {
                // D2 pads each part to two digits; for example, hour 7, minute 5 and second 9 give
                // 07:05:09.
                m_clTxtBxTime.Text = System.DateTime.Now.Hour.ToString("D2") + ":" +
                    System.DateTime.Now.Minute.ToString("D2") + ":" +
                    System.DateTime.Now.Second.ToString("D2");
                // Keeps m_stTime in step with the displayed text, so an Apply that only changes
                // the date uses the last refreshed time.
                m_stTime = new DateTime(1, 1, 1, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
                m_clTxtBxTime.Invalidate();
            }
        }

        /// <summary>
        /// Timer callback on a thread-pool thread, so it must not touch controls directly; it
        /// queues UpdateWatchInvoke to the UI thread and then re-arms the timer.
        /// </summary>
        protected void UpdateWatch(object clSender)
        {
            try
            {
                // If BeginInvoke fails because the page is disposed or has no window handle yet,
                // the exception is only logged at Debug level and the timer is still re-armed
                // below.
                this.BeginInvoke(new UpdateWatchInvokation(UpdateWatchInvoke));
            }catch(ObjectDisposedException clException)
            {
                Program.clLogFile.WriteLine(clException.ObjectName + ": " + clException.Message, LogCategory.Debug);
            }
            catch (InvalidOperationException clException)
            {
                Program.clLogFile.WriteLine(clException.Message, LogCategory.Debug);
            }
            try
            {
                // Schedules exactly one more tick, 1000 ms from now.
                m_clWatchIntervallTimer.Change(1000, System.Threading.Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
                // The timer was disposed together with the page; no further ticks are needed.
            }

        }

        private void UpdateApplyButtonState()
        {
            // Enabled while at least one of the five edited flags is set.
            m_clBtnApply.Enabled = m_boTimeEdited || m_boDateEdited || m_boTimeZoneEdited || m_boSummerWinterTimeEdited || m_boTimeSynchronizationEdited;
        }

        private void InstanceButtonBitmaps()
        {
            // The Apply button bitmaps come from the TimeSwitch folder under the active colour
            // path.
            string strBitmapPathTimeSwitch = strSystemPath + strActiveColorPath + @"\PredefinedFunctions\TimeSwitch\";

            m_clBmpBtnDlgPushed = clGetBitmap(strBitmapPathTimeSwitch + "BtnDlgPushed" + strSystemBitmapsFileExtension);
            m_clBmpBtnDlgReleased = clGetBitmap(strBitmapPathTimeSwitch + "BtnDlgReleased" + strSystemBitmapsFileExtension);
            m_clBmpBtnDlgLocked = clGetBitmap(strBitmapPathTimeSwitch + "BtnDlgLocked" + strSystemBitmapsFileExtension);
        }

        private void GenerateInteractionUnits()
        {
            // Validating parses the typed text into m_stTime; GotFocus switches the keyboard to
            // colon mode and marks the time as edited.
            m_clTxtBxTime = new GUITextBox(this, GUI.clGeneralSettings.strCaptionTimeField, 0, 0, 1, 1, false);
            m_clTxtBxTime.Validating += m_clTxtBxTime_Validating;
            m_clTxtBxTime.GotFocus += m_clTxtBxTime_GotFocus;
            this.Controls.Add(m_clTxtBxTime);
            m_clTxtBxDate = new GUITextBox(this, GUI.clGeneralSettings.strCaptionDateField, 0, 1, 1, 1, false);
            m_clTxtBxDate.Validating += m_clTxtBxDate_Validating;
            m_clTxtBxDate.GotFocus += m_clTxtBxDate_GotFocus;
            this.Controls.Add(m_clTxtBxDate);
            // Changing the selection marks the time zone as edited; the items are added later, in
            // the constructor.
            m_clCmbBxTimeZone = new GUIComboBox(this, GUI.clGeneralSettings.strCaptionTimeZone, 1, 0, 2, 1, false);
            m_clCmbBxTimeZone.SelectedIndexChanged += m_clCmbBxTimeZone_SelectedIndexChanged;
            this.Controls.Add(m_clCmbBxTimeZone);

            m_clChkBxAutoSwitchSummerWinterTime = new GUIControls.GUICheckBox();
            m_clChkBxAutoSwitchSummerWinterTime.Text = GUI.clGeneralSettings.strCaptionSummerWinterTime;
            // In landscape, the box sits at y 300 and uses two thirds of the function window width
            // (a width of 600 gives 400). In portrait, it sits at y 419 and uses the full width.
            if (enDisplayOrientation == DisplayOrientation.Landscape)
            {
                m_clChkBxAutoSwitchSummerWinterTime.Location = new System.Drawing.Point(16 + GUI.cwFunctionBorderLeft, 300);
                m_clChkBxAutoSwitchSummerWinterTime.Size = new System.Drawing.Size(GUI.cwFunctionWindowWidth*2/3, GUI.csdwTitleHeight);
            }
            else
            {
                m_clChkBxAutoSwitchSummerWinterTime.Location = new System.Drawing.Point(16 + GUI.cwFunctionBorderLeft, 419);
                m_clChkBxAutoSwitchSummerWinterTime.Size = new System.Drawing.Size(GUI.cwFunctionWindowWidth, GUI.csdwTitleHeight);
            }
            m_clChkBxAutoSwitchSummerWinterTime.Click += m_clChkBxAutoSwitchSummerWinterTime_Click;
            this.Controls.Add(m_clChkBxAutoSwitchSummerWinterTime);

            m_clChkBxInternetTimeSynchronisation = new GUIControls.GUICheckBox();
            m_clChkBxInternetTimeSynchronisation.Text = GUI.clGeneralSettings.strCaptionTimeSynchronisation;
            // Sits below the summer/winter box: 60 pixels lower in landscape (360) and 48 pixels
            // lower in portrait (467).
            if (enDisplayOrientation == DisplayOrientation.Landscape)
            {
                m_clChkBxInternetTimeSynchronisation.Location = new System.Drawing.Point(16 + GUI.cwFunctionBorderLeft, 360);
                m_clChkBxInternetTimeSynchronisation.Size = new System.Drawing.Size(GUI.cwFunctionWindowWidth * 2 / 3, GUI.csdwTitleHeight);
            }
            else
            {
                m_clChkBxInternetTimeSynchronisation.Location = new System.Drawing.Point(16 + GUI.cwFunctionBorderLeft, 467);
                m_clChkBxInternetTimeSynchronisation.Size = new System.Drawing.Size(GUI.cwFunctionWindowWidth, GUI.csdwTitleHeight);
            }
            m_clChkBxInternetTimeSynchronisation.Click += m_clChkBxInternetTimeSynchronisation_Click;
            this.Controls.Add(m_clChkBxInternetTimeSynchronisation);

            // Positioned for the orientation; the GotFocus handlers of the two text fields switch
            // its delimiter.
            if (enDisplayOrientation == DisplayOrientation.Landscape)
            {
                m_clKeyboard = new NumericalKeyboard(this, new System.Drawing.Point(561, 129));
            }
            else
            {
                m_clKeyboard = new NumericalKeyboard(this, new System.Drawing.Point(16, 528));
            }

            if (enDisplayOrientation == DisplayOrientation.Landscape)
            {
                m_clBtnApply = new GUIGenericButton(m_clBmpBtnDlgReleased, m_clBmpBtnDlgPushed, m_clBmpBtnDlgLocked,
                    new Point(561, 411), false);
            }
            else
            {
                m_clBtnApply = new GUIGenericButton(m_clBmpBtnDlgReleased, m_clBmpBtnDlgPushed, m_clBmpBtnDlgLocked,
                    new Point(246, 720), false);
            }

            m_clBtnApply.boCanFocus = true;
            m_clBtnApply.strCaption = GUI.clGeneralSettings.strCaptionApplyButton;
            // Apply acts on MouseUp, not on Click.
            m_clBtnApply.MouseUp += m_clBtnApply_MouseUp;
            this.Controls.Add(m_clBtnApply);
        }

        private void m_clChkBxInternetTimeSynchronisation_Click(Object eventSender, EventArgs eventArgs)
        {
            m_boTimeSynchronizationEdited = true;
        }

        private void m_clChkBxAutoSwitchSummerWinterTime_Click(Object eventSender, EventArgs eventArgs)
        {
            m_boSummerWinterTimeEdited = true;
        }

        private void m_clCmbBxTimeZone_SelectedIndexChanged(Object eventSender, EventArgs eventArgs)
        {
            m_boTimeZoneEdited = true;
        }

        private void m_clTxtBxTime_GotFocus(Object eventSender, EventArgs eventArgs)
        {
            m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.Colon;
            // Focus alone counts as an edit, so Apply enables as soon as the field is entered,
            // even if nothing is typed.
            m_boTimeEdited = true;
        }

        private void m_clBtnApply_MouseUp(Object eventSender, System.Windows.Forms.MouseEventArgs eventArgs)
        {
            // Time and date are written together, so editing either one also writes the other's
            // current value.
            if (m_boTimeEdited || m_boDateEdited)
            {
                // Takes the date from m_stDate and the time of day from m_stTime.
                System.DateTime stDateTime = new System.DateTime(m_stDate.Year, m_stDate.Month, m_stDate.Day, m_stTime.Hour, m_stTime.Minute, m_stTime.Second);
                try
                {
                    Program.SetSystemDateTime(stDateTime);

                }
                catch (DeviceSettings.DeviceSettingsException)
                {
                    // A rejected value only shows the invalid-date text; the two flags are still
                    // cleared below.
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidDate, MessageBoxButtons.OK);
                }

                m_boTimeEdited = false;
                m_boDateEdited = false;
            }

            // OR-ed across the summer/winter and synchronisation settings, so either one can
            // request a reboot.
            bool boRebootRequired = false;

            if (m_boSummerWinterTimeEdited)
            {
                bool boAutomaticSummerWinterAdjust = m_clChkBxAutoSwitchSummerWinterTime.Checked;

                //Save summer-/ wintertime adjust to central device memory (for backup: old PC-Tool)
                GUI.clGeneralSettings.boAutomaticSummerWinterAdjust = boAutomaticSummerWinterAdjust; 

                //Try setting the value to the registry
                boRebootRequired = TimeService.boSetAutoChangeSummerWinter(boAutomaticSummerWinterAdjust);
                //true is returned if the value had to be changed.
            }

            if (m_boTimeSynchronizationEdited)
            {
                bool boTimeSynchronisation = m_clChkBxInternetTimeSynchronisation.Checked;

                //Save time synchronization option to central device memory (for backup: old PC-Tool)
                GUI.clGeneralSettings.boTimeSynchronisation = boTimeSynchronisation;

                //Try setting the value to the registry
                boRebootRequired |= TimeService.boSetTimeSynchronization(boTimeSynchronisation);
                //true is returned if the value had to be changed.
            }

            if (m_boTimeZoneEdited)
            {
                // Maps the selected display name back to its standard name through the parallel
                // array.
                string strTimeZoneStandardName = m_astrTimeZoneStandardNames[m_clCmbBxTimeZone.SelectedIndex];

                TimeZones.SetTimeZone(strTimeZoneStandardName);
                // When a reboot follows anyway, the separate time-zone message and the non-reboot
                // watchdog call are skipped.
                if (!boRebootRequired)
                {//time zone changed
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextTimeZoneSelected, MessageBoxButtons.OK, 10, DialogResult.OK);
                    Program.WatchdogForce(boRebootDevice: false);
                }
            }

            if (boRebootRequired)
            {//reboot required. The new values take effect. Message box informs the operator.
                // The configuration is written only on this reboot path; the time-zone-only path
                // above does not call Write.
                Program.clConfiguration.Write();
                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextRebootRequired, MessageBoxButtons.OK, 10, DialogResult.OK);
                Program.WatchdogForce(boRebootDevice: true);
            }
        }

        private void m_clTxtBxDate_GotFocus(Object eventSender, EventArgs eventArgs)
        {
            // Date entry uses the decimal point, matching the '.' separator that the date
            // validator parses.
            m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.DecimalPoint;
            m_boDateEdited = true;
        }
        private void m_clTxtBxDate_Validating(Object eventSender, CancelEventArgs eventArgs)
        {
            try
            {
                // On success, m_stDate becomes the value that Apply uses.
                m_stDate = StringParsing.StringToDate(m_clTxtBxDate.Text, '.');
            }
            catch (InvalidStringException)
            {
                // Refocusing together with Cancel keeps the user in the field until the text
                // parses.
                m_clTxtBxDate.Focus();
                // No message is shown once a system button has started leaving the page.
                if (!m_boPageClosing)
                {
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidDate, MessageBoxButtons.OK);
                }
                eventArgs.Cancel = true;
            }
        }
        private void m_clTxtBxTime_Validating(Object eventSender, CancelEventArgs eventArgs)
        {
            try
            {
                // Parsed with ':' as separator; on success, this replaces the clock snapshot that
                // Apply would otherwise use.
                m_stTime = StringParsing.StringToTime(m_clTxtBxTime.Text, ':');
            }
            catch (InvalidStringException)
            {
                m_clTxtBxTime.Focus();
                if (!m_boPageClosing)
                {
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidTime, MessageBoxButtons.OK);
                }
                eventArgs.Cancel = true;
            }
        }
        /// <summary>
        /// Returns true so the system button proceeds; its only effect here is to silence the
        /// validation message boxes.
        /// </summary>
        private bool clSystemButton_boValidating(object clSender)
        {
            m_boPageClosing = true;
            return true;
        }
        #endregion

        #endregion

    }
}

/*
 * Edits the switch times of the timer module found in a page's configuration, working on a private
 * copy rather than on the module itself. The constructor and Show build that copy with
 * CloneTimerChannels, in which each switch time becomes a SwitchTimeLocal that carries a boEdited
 * flag. The channel and switch-time combos select one copy, and UpdateSwitchTimeAndValue loads
 * that copy into the time box, the weekday boxes and a value field. Focus changes run the
 * validators, which parse the typed text back into the copy, mark it edited and count it. The Save
 * button writes the selected copy back to the module, and leaving through a system button offers
 * to write all pending copies back.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ConversionCollection;
using Configuration;
using GUIControls;
using static GUI.GUI;
//PRQA S 3120 -- not in namespace GUI
namespace GUI
{
    /// <summary>
    /// This class represents a the frame of the predefined alarm clock function
    /// </summary>
    public class FrmTimeSwitch : BasePage
    {
        // control elements
        private Bitmap m_clBmpBtnDlgPushed;
        /// <summary>
        /// The three save-button images (released, pushed, locked) are loaded by
        /// InstanceButtonBitmaps and have to exist before GenerateControls hands them to the
        /// GUIGenericButton constructor.
        /// </summary>
        private Bitmap m_clBmpBtnDlgReleased;
        private Bitmap m_clBmpBtnDlgLocked;
        /// <summary>
        /// Read once from the module's boUserEditEnable; it decides whether the time, value,
        /// weekday and save controls are enabled, while the two selector combos stay usable so the
        /// schedule can still be browsed when editing is off.
        /// </summary>
        private bool m_boEditEnabled;

        /// <summary>
        /// The SelectedIndex of this combo and of m_clSwitchTimeRef together address one copy, as
        /// m_aclTimerChannels[channel].aclSwitchTimes[switchTime]; every handler finds the switch
        /// time it works on this way.
        /// </summary>
        private GUIComboBox m_clChannel;
        private GUIComboBox m_clSwitchTimeRef;
        private GUITextBox m_clSwitchTime;
        /// <summary>
        /// The enum combo and the numeric text box sit at the same position, and
        /// UpdateSwitchTimeAndValue shows one or the other depending on the channel's function.
        /// </summary>
        private GUIComboBox m_clSwitchValueEnum;
        private GUITextBox m_clSwitchValueNumeric;
        private GUIGroupLabel m_clGrpLblDays;
        private GUICheckBox m_clChkBxMonday;
        private GUICheckBox m_clChkBxTuesday;
        private GUICheckBox m_clChkBxWednesday;
        private GUICheckBox m_clChkBxThursday;
        private GUICheckBox m_clChkBxFriday;
        private GUICheckBox m_clChkBxSaturday;
        private GUICheckBox m_clChkBxSunday;
        /// <summary>
        /// Created disabled so the user cannot change it; only OnLockingIndication sets its check
        /// state.
        /// </summary>
        private GUICheckBox m_clChkBxLocked;
        private GUIGenericButton m_clBtnSave;
        /// <summary>
        /// The on-screen keyboard's delimiter key is switched to a colon for the time field and to
        /// a minus or a decimal point for the numeric value, depending on the caret.
        /// </summary>
        private NumericalKeyboard m_clKeyboard;

        /// <summary>
        /// Counts switch times whose boEdited flag is set, not single field edits: every handler
        /// raises it only when a flag goes from false to true. Changing both the time and a weekday
        /// of one switch time therefore leaves it at 1. Show and SaveTimerChannels reset it to 0,
        /// and SaveCurrentSwitchTime lowers it by one.
        /// </summary>
        private uint m_dwNrOfChangedValues = 0;
        private TimerModule m_clTimerModule;
        private delegate void OnLockingIndicationDelegate(bool boLockState);
        /// <summary>
        /// The working copy that all edits go to. The element type is Channel, but
        /// CloneTimerChannels fills every aclSwitchTimes array with SwitchTimeLocal objects, which
        /// is why the casts to SwitchTimeLocal elsewhere succeed.
        /// </summary>
        private TimerModule.Channel[] m_aclTimerChannels = null;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Adds the per-switch-time edited flag that drives the change counter and the Save
        /// button's enabled state.
        /// </summary>
        private class SwitchTimeLocal : TimerModule.SwitchTime
        {
            public bool boEdited;
        }

        /// <summary>
        /// initializes a new instance of class <see cref="FrmTimeSwitch">FrmTimeSwitch</see>
        /// </summary>
        /// <param name="clConfigPage">the configuration of the time switch</param>
        public FrmTimeSwitch(Page clConfigPage)
            : base(clConfigPage.boPasswordProtection, clConfigPage.wPasswordUser)
        {
            // Any failure during setup, including the missing-module exception thrown below, is
            // caught here and rethrown as a GUIException with the original as inner exception.
            try
            {
                m_awFunctionPosY = TwelveElements.cawFunctionPosY;

                this.Tag = clConfigPage;

                // Only the first interaction unit is examined, and GetType() == typeof requires
                // the exact TimerModule type, so an instance of a derived type would also be
                // rejected.
                if (clConfigPage.clInteractionUnits[0].GetType() == typeof(TimerModule))
                {
                    m_clTimerModule = (TimerModule)clConfigPage.clInteractionUnits[0];
                }
                else
                {
                    throw new GUIException("Error in FrmTimeSwitch: No Timer Module found in the configuration !");
                }

                clFirstSubPage = this;

                // forms text
                Text = clConfigPage.strCaption;
        
                // Captured once here; later changes to the module's flag do not reach controls
                // that have already been created.
                m_boEditEnabled = m_clTimerModule.boUserEditEnable;

                this.AutoScroll = false;

                // The order of these calls matters. GenerateControls hooks validation on the
                // GUISystemButton controls already in Controls, it builds the save button from the
                // bitmaps, and it fills the channel combo from m_aclTimerChannels, so the three
                // calls before it must run first.
                GenerateMainBarControls();
                InstanceButtonBitmaps();
                CloneTimerChannels();
                GenerateControls();
            }
            catch (Exception clException)
            {
                throw new GUIException("Unexpected exception in FrmTimeSwitch()!", clException);
            }
        }

        /// <summary>
        /// Mirrors the lock state onto the read-only checkbox; the null check covers a call that
        /// arrives before GenerateControls has created the checkbox.
        /// </summary>
        private void OnLockingIndication(bool boLockingState)
        {
            // activate or deactivate the lock checkbox
            if (m_clChkBxLocked != null)
                m_clChkBxLocked.Checked = boLockingState;
        }

        /// <summary>
        /// Each time the form is shown, the copy is rebuilt from the module, so edits that were
        /// never saved during the previous visit are dropped; the counter and the Save button are
        /// then reset to match the fresh copy.
        /// </summary>
        public override void Show() //PRQA S 4211
        {
            CloneTimerChannels();
            if (m_clChannel.Items.Count > 0)
            {
                m_clChannel.SelectedIndex = 0;
                // Called directly so the switch-time list is rebuilt from the new copy whether or
                // not setting the index raises a change event.
                UpdateSwitchTimes();
            }
            // When there are no channels, this call takes its else branch and clears and disables
            // the value fields.
            UpdateSwitchTimeAndValue();         
            m_dwNrOfChangedValues = 0;
            m_clBtnSave.Enabled = false;
            m_clChannel.Focus();
 
            base.Show();
        }

        /// <summary>
        /// Makes a deep copy of the module's channels: new Channel and SwitchTimeLocal objects, a
        /// new abValue array filled with CopyTo, and weekday flags copied one by one. Editing the
        /// copy therefore never touches the module until a save. stSwitchTime is a DateTime, so it
        /// is copied by value. Each boEdited flag starts out false.
        /// </summary>
        private void CloneTimerChannels()   //PRQA S 3240
        {
            int nrOfChannels = m_clTimerModule.aclChannels.Length;
            m_aclTimerChannels = new TimerModule.Channel[nrOfChannels];
            for (int i = 0; i < nrOfChannels; i++)
            {
                TimerModule.Channel clChannel = m_clTimerModule.aclChannels[i];
                m_aclTimerChannels[i] = new TimerModule.Channel();
                m_aclTimerChannels[i].strCaption = clChannel.strCaption;

                int nrOfSwitchTimes = clChannel.aclSwitchTimes.Length;
                // The array is created as SwitchTimeLocal[], so every entry stored in it is a
                // SwitchTimeLocal, and later downcasts rely on this.
                m_aclTimerChannels[i].aclSwitchTimes = new SwitchTimeLocal[nrOfSwitchTimes];
                m_aclTimerChannels[i].enTimeChannelFunction = clChannel.enTimeChannelFunction;
                m_aclTimerChannels[i].enValueType = clChannel.enValueType;
                m_aclTimerChannels[i].enValueSubType = clChannel.enValueSubType;
                m_aclTimerChannels[i].enSceneFunction = clChannel.enSceneFunction;

                for (int j = 0; j < nrOfSwitchTimes; j++)
                {
                    TimerModule.SwitchTime clSwitchTime = clChannel.aclSwitchTimes[j];
                    m_aclTimerChannels[i].aclSwitchTimes[j] = new SwitchTimeLocal();
                    m_aclTimerChannels[i].aclSwitchTimes[j].strCaption = clSwitchTime.strCaption;
                    m_aclTimerChannels[i].aclSwitchTimes[j].stSwitchTime = clSwitchTime.stSwitchTime;
                    m_aclTimerChannels[i].aclSwitchTimes[j].abValue = new byte[clSwitchTime.abValue.Length];
                    clSwitchTime.abValue.CopyTo(m_aclTimerChannels[i].aclSwitchTimes[j].abValue, 0);
                    m_aclTimerChannels[i].aclSwitchTimes[j].clWeekDay = new TimerModule.SwitchTime.WeekDay();
                    m_aclTimerChannels[i].aclSwitchTimes[j].clWeekDay.boMonday = clSwitchTime.clWeekDay.boMonday;
                    m_aclTimerChannels[i].aclSwitchTimes[j].clWeekDay.boTuesday = clSwitchTime.clWeekDay.boTuesday;
                    m_aclTimerChannels[i].aclSwitchTimes[j].clWeekDay.boWednesday = clSwitchTime.clWeekDay.boWednesday;
                    m_aclTimerChannels[i].aclSwitchTimes[j].clWeekDay.boThursday = clSwitchTime.clWeekDay.boThursday;
                    m_aclTimerChannels[i].aclSwitchTimes[j].clWeekDay.boFriday = clSwitchTime.clWeekDay.boFriday;
                    m_aclTimerChannels[i].aclSwitchTimes[j].clWeekDay.boSaturday = clSwitchTime.clWeekDay.boSaturday;
                    m_aclTimerChannels[i].aclSwitchTimes[j].clWeekDay.boSunday = clSwitchTime.clWeekDay.boSunday;

                }
            }
        }

        /// <summary>
        /// Writes every copied switch time back into the module's existing objects at the same
        /// channel and switch-time indices, whether or not it was edited. Only the time, the value
        /// bytes and the weekdays are transferred; captions and channel settings are left alone.
        /// CopyTo needs each module abValue array to be at least as long as the copy's array.
        /// </summary>
        private void SaveTimerChannels()    //PRQA S 3240
        {
            int nrOfChannels = m_aclTimerChannels.Length;
            for (int i = 0; i < nrOfChannels; i++)
            {
                TimerModule.Channel clChannel = m_aclTimerChannels[i];
                int nrOfSwitchTimes = clChannel.aclSwitchTimes.Length;
                for (int j = 0; j < nrOfSwitchTimes; j++)
                {
                    SwitchTimeLocal clSwitchTime = (SwitchTimeLocal)(m_aclTimerChannels[i].aclSwitchTimes[j]);
                    m_clTimerModule.aclChannels[i].aclSwitchTimes[j].stSwitchTime = clSwitchTime.stSwitchTime;
                    clSwitchTime.abValue.CopyTo(m_clTimerModule.aclChannels[i].aclSwitchTimes[j].abValue, 0);
                    m_clTimerModule.aclChannels[i].aclSwitchTimes[j].clWeekDay.boMonday = clSwitchTime.clWeekDay.boMonday;
                    m_clTimerModule.aclChannels[i].aclSwitchTimes[j].clWeekDay.boTuesday = clSwitchTime.clWeekDay.boTuesday;
                    m_clTimerModule.aclChannels[i].aclSwitchTimes[j].clWeekDay.boWednesday = clSwitchTime.clWeekDay.boWednesday;
                    m_clTimerModule.aclChannels[i].aclSwitchTimes[j].clWeekDay.boThursday = clSwitchTime.clWeekDay.boThursday;
                    m_clTimerModule.aclChannels[i].aclSwitchTimes[j].clWeekDay.boFriday = clSwitchTime.clWeekDay.boFriday;
                    m_clTimerModule.aclChannels[i].aclSwitchTimes[j].clWeekDay.boSaturday = clSwitchTime.clWeekDay.boSaturday;
                    m_clTimerModule.aclChannels[i].aclSwitchTimes[j].clWeekDay.boSunday = clSwitchTime.clWeekDay.boSunday;
                    // Clearing the flag lets a later edit of this switch time count again.
                    clSwitchTime.boEdited = false;
                    m_clBtnSave.Enabled = false;
                }
            }
            // Every flag was just cleared, so no pending changes remain.
            m_dwNrOfChangedValues = 0;
        }

        /// <summary>
        /// Writes back only the switch time selected in the two combos, with the same fields that
        /// SaveTimerChannels transfers. It relies on both combos having a selection.
        /// </summary>
        private void SaveCurrentSwitchTime()
        {
            int nChannelNr = m_clChannel.SelectedIndex;
            int nSwitchTimeNr = m_clSwitchTimeRef.SelectedIndex;

            TimerModule.Channel clChannel = m_aclTimerChannels[nChannelNr];
            SwitchTimeLocal clSwitchTime = (SwitchTimeLocal)(clChannel.aclSwitchTimes[nSwitchTimeNr]);
            m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].stSwitchTime = clSwitchTime.stSwitchTime;
            clSwitchTime.abValue.CopyTo(m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].abValue, 0);
            m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boMonday = clSwitchTime.clWeekDay.boMonday;
            m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boTuesday = clSwitchTime.clWeekDay.boTuesday;
            m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boWednesday = clSwitchTime.clWeekDay.boWednesday;
            m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boThursday = clSwitchTime.clWeekDay.boThursday;
            m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boFriday = clSwitchTime.clWeekDay.boFriday;
            m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boSaturday = clSwitchTime.clWeekDay.boSaturday;
            m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boSunday = clSwitchTime.clWeekDay.boSunday;
            // Save is disabled even if other switch times are still edited; their count stays in
            // m_dwNrOfChangedValues and shows up in the prompt on leaving the page.
            m_clBtnSave.Enabled = false;

            // The counter is lowered by one only when this switch time was marked edited, and it
            // is kept from wrapping below zero because it is unsigned.
            if (clSwitchTime.boEdited && (m_dwNrOfChangedValues > 0))
                m_dwNrOfChangedValues--;
            // Clearing the flag after the counter check lets the next edit of this switch time
            // count again.
            clSwitchTime.boEdited = false;
        }

        // function to initialize all bitmaps
        private void InstanceButtonBitmaps()
        {
            string strFolderPath;
            // get the folder of the bitmaps for the system buttons
            strFolderPath = strSystemPath + strActiveColorPath + @"\PredefinedFunctions\TimeSwitch\";
            // get the bitmaps
            m_clBmpBtnDlgPushed = clGetBitmap(strFolderPath + @"BtnDlgPushed" + strSystemBitmapsFileExtension);
            m_clBmpBtnDlgReleased = clGetBitmap(strFolderPath + @"BtnDlgReleased" + strSystemBitmapsFileExtension);
            m_clBmpBtnDlgLocked = clGetBitmap(strFolderPath + @"BtnDlgLocked" + strSystemBitmapsFileExtension);
        }

        /// <summary>
        /// Creates and positions the page's controls for the current display orientation, fills the
        /// channel combo, wires the event handlers and adds the controls to the form. Handlers are
        /// attached only after the first channel has been loaded, so that initial load does not
        /// fire them.
        /// </summary>
        private void GenerateControls()
        {
            // <summary>
            // Offset for GUI objects in landscape format
            // Used in Portait format only, included in calulation of coordinates in Landscape format.
            // </summary>            
            int iOffsetX;
            int iOffsetY;

            // In portrait mode no offset is applied. In landscape mode everything moves 20 left
            // and 84 down, so the Monday box at (272, 129) in portrait ends up at (252, 213).
            if (enDisplayOrientation == DisplayOrientation.Portrait)
            {
                iOffsetX = 0;
                iOffsetY = 0;
            }
            else
            {
                iOffsetX = -20;
                iOffsetY = 84;
            }

                m_clGrpLblDays = new GUIGroupLabel();
                m_clGrpLblDays.strCaption = GUI.clGeneralSettings.strCaptionWeekdays;
                // The group label sits one title height above the Monday checkbox, at y = 129 -
                // csdwTitleHeight, and it is narrower in landscape mode.
                m_clGrpLblDays.Location = new Point(272 + iOffsetX, 129 - csdwTitleHeight + iOffsetY);
                if (enDisplayOrientation == DisplayOrientation.Portrait)
                    m_clGrpLblDays.Size = new Size(242, csdwTitleHeight);
                else
                    m_clGrpLblDays.Size = new Size(205, csdwTitleHeight);

                m_clChkBxMonday = new GUICheckBox();
                // The weekday boxes are stacked 47 pixels apart, from y = 129 for Monday down to y
                // = 411 for Sunday.
                m_clChkBxMonday.Location = new Point(272 + iOffsetX, 129 + iOffsetY);
                m_clChkBxMonday.Width = 250;
                m_clChkBxMonday.Text = GUI.clGeneralSettings.strCaptionMondayButton;
                m_clChkBxMonday.Enabled = m_boEditEnabled;

                m_clChkBxTuesday = new GUICheckBox();
                m_clChkBxTuesday.Location = new Point(272 + iOffsetX, 176 + iOffsetY);
                m_clChkBxTuesday.Width = 250;
                m_clChkBxTuesday.Text = GUI.clGeneralSettings.strCaptionTuesdayButton;
                m_clChkBxTuesday.Enabled = m_boEditEnabled;

                m_clChkBxWednesday = new GUICheckBox();
                m_clChkBxWednesday.Location = new Point(272 + iOffsetX, 223 + iOffsetY);
                m_clChkBxWednesday.Width = 250;
                m_clChkBxWednesday.Text = GUI.clGeneralSettings.strCaptionWednesdayButton;
                m_clChkBxWednesday.Enabled = m_boEditEnabled;

                m_clChkBxThursday = new GUICheckBox();
                m_clChkBxThursday.Location = new Point(272 + iOffsetX, 270 + iOffsetY);
                m_clChkBxThursday.Width = 250;
                m_clChkBxThursday.Text = GUI.clGeneralSettings.strCaptionThursdayButton;
                m_clChkBxThursday.Enabled = m_boEditEnabled;

                m_clChkBxFriday = new GUICheckBox();
                m_clChkBxFriday.Location = new Point(272 + iOffsetX, 317 + iOffsetY);
                m_clChkBxFriday.Width = 250;
                m_clChkBxFriday.Text = GUI.clGeneralSettings.strCaptionFridayButton;
                m_clChkBxFriday.Enabled = m_boEditEnabled;

                m_clChkBxSaturday = new GUICheckBox();
                m_clChkBxSaturday.Location = new Point(272 + iOffsetX, 364 + iOffsetY);
                m_clChkBxSaturday.Width = 250;
                m_clChkBxSaturday.Text = GUI.clGeneralSettings.strCaptionSaturdayButton;
                m_clChkBxSaturday.Enabled = m_boEditEnabled;

                m_clChkBxSunday = new GUICheckBox();
                m_clChkBxSunday.Location = new Point(272 + iOffsetX, 411 + iOffsetY);
                m_clChkBxSunday.Width = 250;
                m_clChkBxSunday.Text = GUI.clGeneralSettings.strCaptionSundayButton;
                m_clChkBxSunday.Enabled = m_boEditEnabled;

                m_clChkBxLocked = new GUICheckBox();
                if (enDisplayOrientation == DisplayOrientation.Portrait)
                {
                    // In portrait mode the lock box shares the Sunday row; in landscape mode it
                    // moves up to the Saturday row.
                    m_clChkBxLocked.Location = new Point(cwFunctionBorderLeft + 16, 411 + iOffsetY);
                }
                else
                {
                    m_clChkBxLocked.Location = new Point(cwFunctionBorderLeft + 16, 364 + iOffsetY);
                }
                m_clChkBxLocked.Width = 242;
                m_clChkBxLocked.Text = GUI.clGeneralSettings.strCaptionTimeSwitchLocked;
                m_clChkBxLocked.Enabled = false;

                Point clSwitchTimePosition = new Point(cwFunctionBorderLeft + 16, 239 + iOffsetY);
                Size clSwitchTimeSize = new Size(212, 34);
                // The time box is created without a caption, unlike the value fields below it.
                m_clSwitchTime = new GUITextBox(this, null, clSwitchTimePosition, clSwitchTimeSize);
                m_clSwitchTime.Enabled = m_boEditEnabled;

                Point clSwitchValueNumericPosition = new Point(cwFunctionBorderLeft + 16, 304 + iOffsetY);
                Size clSwitchValueNumericSize = new Size(212, 34);
                m_clSwitchValueNumeric = new GUITextBox(this, GUI.clGeneralSettings.strCaptionSwitchingValue, clSwitchValueNumericPosition, clSwitchValueNumericSize);
                m_clSwitchValueNumeric.Enabled = m_boEditEnabled;
                m_clSwitchValueNumeric.Visible = false;

                Point clSwitchValueEnumPosition = new Point(cwFunctionBorderLeft + 16, 304 + iOffsetY);
                Size clSwitchValueEnumSize = new Size(212, 45);
                m_clSwitchValueEnum = new GUIComboBox(this, GUI.clGeneralSettings.strCaptionSwitchingValue, clSwitchValueEnumPosition, clSwitchValueEnumSize);
                m_clSwitchValueEnum.Enabled = m_boEditEnabled;
                m_clSwitchValueNumeric.Visible = false;

                Point clSwitchTimeRefPosition = new Point(cwFunctionBorderLeft + 16, 194 + iOffsetY);
                Size clSwitchTimeRefSize = new Size(212, 45);
                m_clSwitchTimeRef = new GUIComboBox(this, GUI.clGeneralSettings.strCaptionSwitchingTime, clSwitchTimeRefPosition, clSwitchTimeRefSize);
                // Both selector combos stay enabled whatever m_boEditEnabled says, so the schedule
                // can always be browsed.
                m_clSwitchTimeRef.Enabled = true;

                Point clGeneralPosition = new Point(cwFunctionBorderLeft + 16, 129 + iOffsetY);
                Size clGeneralSize = new Size(212, 45);
                m_clChannel = new GUIComboBox(this, GUI.clGeneralSettings.strCaptionSwitchingChannel, clGeneralPosition, clGeneralSize);
                m_clChannel.Enabled = true;

                // The captions are added in array order, so a combo index is also an index into
                // m_aclTimerChannels.
                foreach (TimerModule.Channel clChannel in m_aclTimerChannels)
                {
                    m_clChannel.Items.Add(clChannel.strCaption);
                }

                if (m_clChannel.Items.Count > 0)
                {
                    // The SelectedIndexChanged handlers are attached further down, so setting the
                    // index here fires nothing; UpdateSwitchTimes is therefore called by hand to
                    // load the first channel's switch times.
                    m_clChannel.SelectedIndex = 0;
                    UpdateSwitchTimes();
                }
            
            if (enDisplayOrientation == DisplayOrientation.Portrait)
            {
                // The keyboard is placed to the right of the fields in portrait mode and below
                // them in landscape mode.
                m_clKeyboard = new NumericalKeyboard(this, new Point(561, 129));
            }
            else
            {
                m_clKeyboard = new NumericalKeyboard(this, new Point(16, 528));

            }

            if (enDisplayOrientation == DisplayOrientation.Portrait)
            {
                m_clBtnSave = new GUIGenericButton(m_clBmpBtnDlgReleased, m_clBmpBtnDlgPushed, m_clBmpBtnDlgLocked,
                    new Point(561, 411), false);
            }
            else
            {
                m_clBtnSave = new GUIGenericButton(m_clBmpBtnDlgReleased, m_clBmpBtnDlgPushed, m_clBmpBtnDlgLocked,
                    new Point(246, 720), false);
             }
            m_clBtnSave.strCaption = GUI.clGeneralSettings.strCaptionSaveButton;
            // The button starts out enabled whenever editing is allowed, but Show disables it
            // again until something changes.
            m_clBtnSave.Enabled = m_boEditEnabled;

            // Entering one field validates the other editable fields, so text typed in the field
            // just left is committed to the copy, or rejected, before the user works elsewhere.
            m_clChannel.GotFocus += new EventHandler(m_clChannel_GotFocus);
            m_clSwitchTimeRef.GotFocus += new EventHandler(m_clSwitchTimeRef_GotFocus);
            m_clSwitchTime.GotFocus += new EventHandler(m_clSwitchTime_GotFocus);
            m_clSwitchValueNumeric.GotFocus += new EventHandler(m_clSwitchValueNumeric_GotFocus);
            m_clSwitchValueNumeric.KeyUp += new KeyEventHandler(m_clSwitchValueNumeric_KeyUp);
            m_clSwitchValueEnum.GotFocus += new EventHandler(m_clSwitchValueEnum_GotFocus);

            m_clKeyboard.KeyPressed += new NumericalKeyboard.KeyEventDelegate(m_clKeyboard_KeyPressed);

            m_clChannel.SelectedIndexChanged += new EventHandler(m_clChannel_SelectedIndexChanged);
            m_clSwitchTimeRef.SelectedIndexChanged += new EventHandler(m_clSwitchTimeRef_SelectedIndexChanged);
            m_clSwitchValueEnum.SelectedIndexChanged += new EventHandler(m_clSwitchValueEnum_SelectedIndexChanged);
            m_clBtnSave.Click += new EventHandler(m_clBtnSave_Click);

            m_clChkBxMonday.Click += new EventHandler(m_clBtnWeekDay_Click);
            m_clChkBxTuesday.Click += new EventHandler(m_clBtnWeekDay_Click);
            m_clChkBxWednesday.Click += new EventHandler(m_clBtnWeekDay_Click);
            m_clChkBxThursday.Click += new EventHandler(m_clBtnWeekDay_Click);
            m_clChkBxFriday.Click += new EventHandler(m_clBtnWeekDay_Click);
            m_clChkBxSaturday.Click += new EventHandler(m_clBtnWeekDay_Click);
            m_clChkBxSunday.Click += new EventHandler(m_clBtnWeekDay_Click);

            // Only controls of exactly the GUISystemButton type are hooked, and only those present
            // in Controls at this point. Their boValidating callback lets this page stop the
            // navigation when input is invalid or when the user cancels the save prompt.
            foreach (Control clControl in Controls)
            {
                if (clControl.GetType() == typeof(GUISystemButton))
                {
                    GUISystemButton clSystemButton = (GUISystemButton)clControl;
                    clSystemButton.boValidating += new GUISystemButton.boValidatingDelegate(clSystemButton_boValidating);
                }
            }
        
            // Nothing is visible until the controls are added here, after all positions and
            // handlers have been set.
            this.Controls.Add(m_clChannel);
            this.Controls.Add(m_clSwitchTimeRef);
            this.Controls.Add(m_clSwitchTime);
            this.Controls.Add(m_clSwitchValueEnum);
            this.Controls.Add(m_clSwitchValueNumeric);
            this.Controls.Add(m_clGrpLblDays);
            this.Controls.Add(m_clChkBxMonday);
            this.Controls.Add(m_clChkBxTuesday);
            this.Controls.Add(m_clChkBxWednesday);
            this.Controls.Add(m_clChkBxThursday);
            this.Controls.Add(m_clChkBxFriday);
            this.Controls.Add(m_clChkBxSaturday);
            this.Controls.Add(m_clChkBxSunday);
            this.Controls.Add(m_clBtnSave);
            this.Controls.Add(m_clChkBxLocked);
        }

        /// <summary>
        /// The caret position after the key is predicted, because SelectionStart still holds the
        /// position before the key takes effect. Backspace moves it one back but not below 0, and
        /// any other key moves it one forward. At position 0 the keyboard offers a minus sign,
        /// elsewhere a decimal point. For example, backspace at caret 1 gives 0, so Minus; a digit
        /// at caret 0 gives 1, so DecimalPoint.
        /// </summary>
        private void m_clKeyboard_KeyPressed(char chKey)
        {
            if (m_clSwitchValueNumeric.Focused)
            {
                int nCharPos;

                if (chKey == (char)8) // BackSpace
                {
                    if (m_clSwitchValueNumeric.SelectionStart > 0)
                        nCharPos = m_clSwitchValueNumeric.SelectionStart - 1;
                    else
                        nCharPos = 0;
                }
                else
                {
                    nCharPos = m_clSwitchValueNumeric.SelectionStart + 1;
                }   

                if (nCharPos == 0)
                {
                    m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.Minus;
                }
                else
                {
                    m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.DecimalPoint;
                }     
            }
        }


        /// <summary>
        /// This applies the same rule as the keyboard handler, using the caret's real position once
        /// the key has been handled.
        /// </summary>
        private void m_clSwitchValueNumeric_KeyUp(object sender, KeyEventArgs e)
        {
            if (m_clSwitchValueNumeric.SelectionStart == 0)
            {
                m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.Minus;
            }
            else
            {
                m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.DecimalPoint;
            }                        
        }

        /// <summary>
        /// Entering the enum combo first commits or rejects the typed time. Save is then enabled as
        /// soon as the field is entered, before any value has changed.
        /// </summary>
        private void m_clSwitchValueEnum_GotFocus(object sender, System.EventArgs e)
        {
            CancelEventArgs cancelEvent = new CancelEventArgs();
            m_clSwitchTime_Validating(this, cancelEvent);
            m_clBtnSave.Enabled = true;
        
        }

        /// <summary>
        /// The Cancel results are not checked here; each validator refocuses its own field and
        /// shows its message when the input is invalid.
        /// </summary>
        private void m_clSwitchTimeRef_GotFocus(object sender, System.EventArgs e)
        {
            CancelEventArgs cancelEventValue = new CancelEventArgs();
            CancelEventArgs cancelEventTime = new CancelEventArgs();
            m_clSwitchValueNumeric_Validating(this, cancelEventValue);
            m_clSwitchTime_Validating(this, cancelEventTime);
        }

        private void m_clChannel_GotFocus(object sender, System.EventArgs e)
        {
            CancelEventArgs cancelEventValue = new CancelEventArgs();
            CancelEventArgs cancelEventTime = new CancelEventArgs();
            m_clSwitchValueNumeric_Validating(this, cancelEventValue);
            m_clSwitchTime_Validating(this, cancelEventTime);
        }

        /// <summary>
        /// The accepted range is 1 to 64 inclusive. A fractional number such as 2.5 passes, and the
        /// later byte cast truncates it: (byte)(2.5 - 1) = 1, which is stored as scene 2.
        /// </summary>
        private bool boValidateSceneNr(double dSceneNr)
        {
            bool boSuccess = true;

            if ((dSceneNr < 1) || (dSceneNr > 64))
            {
                boSuccess = false;
            }
            return boSuccess;
        }


        /// <summary>
        /// Every click copies all seven checkbox states into the selected copy, not just the box
        /// that was clicked. The first change marks the copy edited and raises the counter once.
        /// Nothing happens when either combo has no selection.
        /// </summary>
        private void m_clBtnWeekDay_Click(object sender, EventArgs e)
        {
            int nChannel = m_clChannel.SelectedIndex;
            int nSwitchTime = m_clSwitchTimeRef.SelectedIndex;
            if ((nChannel != -1) && (nSwitchTime != -1))
            {
                TimerModule.Channel clChannelLocal = m_aclTimerChannels[nChannel];

                SwitchTimeLocal clSwitchTimeLocal = (SwitchTimeLocal)(clChannelLocal.aclSwitchTimes[nSwitchTime]);
                if (!clSwitchTimeLocal.boEdited)
                {
                    clSwitchTimeLocal.boEdited = true;
                    m_dwNrOfChangedValues++;
                }
                clSwitchTimeLocal.clWeekDay.boMonday = m_clChkBxMonday.Checked;
                clSwitchTimeLocal.clWeekDay.boTuesday = m_clChkBxTuesday.Checked;
                clSwitchTimeLocal.clWeekDay.boWednesday = m_clChkBxWednesday.Checked;
                clSwitchTimeLocal.clWeekDay.boThursday = m_clChkBxThursday.Checked;
                clSwitchTimeLocal.clWeekDay.boFriday = m_clChkBxFriday.Checked;
                clSwitchTimeLocal.clWeekDay.boSaturday = m_clChkBxSaturday.Checked;
                clSwitchTimeLocal.clWeekDay.boSunday = m_clChkBxSunday.Checked;
                m_clBtnSave.Enabled = clSwitchTimeLocal.boEdited;
            }
        }

        /// <summary>
        /// Stores the chosen item's index in the first value byte. The copy is marked edited only
        /// when that byte actually changes, so selecting the item that is already stored changes
        /// nothing.
        /// </summary>
        private void m_clSwitchValueEnum_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int nChannel = m_clChannel.SelectedIndex;
            int nSwitchTime = m_clSwitchTimeRef.SelectedIndex;


            TimerModule.Channel clChannelLocal = m_aclTimerChannels[nChannel];

            SwitchTimeLocal clSwitchTimeLocal = (SwitchTimeLocal)(clChannelLocal.aclSwitchTimes[nSwitchTime]);

            if (clSwitchTimeLocal.abValue[0] != m_clSwitchValueEnum.SelectedIndex)
            {
                clSwitchTimeLocal.abValue[0] = (byte)m_clSwitchValueEnum.SelectedIndex;
                if (!clSwitchTimeLocal.boEdited)
                {
                    m_dwNrOfChangedValues++;
                    clSwitchTimeLocal.boEdited = true;
                }
            }
            m_clBtnSave.Enabled = clSwitchTimeLocal.boEdited;               
        }

        /// <summary>
        /// A time is typed as hours, minutes and seconds, so the keyboard's delimiter becomes a
        /// colon; any pending numeric value is validated before the time is edited.
        /// </summary>
        private void m_clSwitchTime_GotFocus(object sender, System.EventArgs e)
        {
            CancelEventArgs cancelEvent = new CancelEventArgs();
            m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.Colon;
            m_clSwitchValueNumeric_Validating(this, cancelEvent);
            m_clBtnSave.Enabled = true;
        }

        /// <summary>
        /// The delimiter follows the caret, with a minus at the start and a decimal point
        /// elsewhere; then the time box is validated and Save is enabled.
        /// </summary>
        private void m_clSwitchValueNumeric_GotFocus(object sender, System.EventArgs e)
        {
            CancelEventArgs cancelEvent = new CancelEventArgs();
            if (m_clSwitchValueNumeric.SelectionStart == 0)
            {
                m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.Minus;
            }
            else
            {
                m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.DecimalPoint;
            }
            
            m_clSwitchTime_Validating(this, cancelEvent);

            m_clBtnSave.Enabled = true;
        }

        /// <summary>
        /// Parses the time text with ':' as separator and compares only hour, minute and second
        /// with the stored time, so the date part never counts as a change. For example, "07:30:00"
        /// against a stored 07:30:00 changes nothing and counts nothing. Any parse exception puts
        /// the focus back on the time box, shows the invalid-time message and sets e.Cancel.
        /// </summary>
        private void m_clSwitchTime_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                int nChannel = m_clChannel.SelectedIndex;
                int nSwitchTime = m_clSwitchTimeRef.SelectedIndex;
                if ((nChannel != -1) && (nSwitchTime != -1))
                {
                    DateTime clSwitchTime = StringParsing.StringToTime(m_clSwitchTime.Text, ':');

                    TimerModule.Channel clChannelLocal = m_aclTimerChannels[nChannel];

                    SwitchTimeLocal clSwitchTimeLocal = (SwitchTimeLocal)(clChannelLocal.aclSwitchTimes[nSwitchTime]);

                    if ((clSwitchTime.Hour != clSwitchTimeLocal.stSwitchTime.Hour)
                       || (clSwitchTime.Minute != clSwitchTimeLocal.stSwitchTime.Minute)
                       || (clSwitchTime.Second != clSwitchTimeLocal.stSwitchTime.Second))
                    {
                        clSwitchTimeLocal.stSwitchTime = clSwitchTime;
                        if (!clSwitchTimeLocal.boEdited)
                        {
                            m_dwNrOfChangedValues++;
                            clSwitchTimeLocal.boEdited = true;
                        }
                    }
                    m_clBtnSave.Enabled = clSwitchTimeLocal.boEdited;
                }
            }
            catch (Exception)
            {
                m_clSwitchTime.Focus();
                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidTime, MessageBoxButtons.OK);

                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs only while the numeric box is visible, which happens for scene and value channels.
        /// A scene number is typed from 1 to 64 and stored zero-based, so typing "5" stores 4.
        /// Other values are encoded to bytes according to the channel's value type and subtype. In
        /// both cases the text is then rewritten from the stored bytes. Parse or conversion
        /// failures refocus the box, show the invalid-value message and set e.Cancel.
        /// </summary>
        private void m_clSwitchValueNumeric_Validating(object sender, CancelEventArgs e)
        {
            byte[] abByte1 = {0};

            if (m_clSwitchValueNumeric.Visible)

            {
                int nChannel = m_clChannel.SelectedIndex;
                int nSwitchTime = m_clSwitchTimeRef.SelectedIndex;

                TimerModule.Channel clChannelLocal = m_aclTimerChannels[nChannel];
                SwitchTimeLocal clSwitchTimeLocal = (SwitchTimeLocal)(clChannelLocal.aclSwitchTimes[nSwitchTime]);
                try
                {
                    double dValue1 = double.Parse(m_clSwitchValueNumeric.Text);

                    if (clChannelLocal.enTimeChannelFunction == TimeChannelFunc.Scene)
                    {
                        if (boValidateSceneNr(dValue1))
                        {
                            abByte1[0] = (byte)(dValue1 - 1);
                            if (abByte1[0] != clSwitchTimeLocal.abValue[0])
                            {
                                if (!clSwitchTimeLocal.boEdited)
                                {
                                    m_dwNrOfChangedValues++;
                                    clSwitchTimeLocal.boEdited = true;
                                }
                                clSwitchTimeLocal.abValue[0] = abByte1[0];
                            }
                        }
                        else
                        {
                            // The value is rejected and stays unchanged, so the line after the
                            // else rewrites the box with the previously stored scene number.
                            m_clSwitchValueNumeric.Focus();
                            Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidSceneNumber, MessageBoxButtons.OK);
 
                            e.Cancel = true;
                        }

                        // for OT compatibility: increment scene number by 1
                        byte bySceneNumber = (byte)(clSwitchTimeLocal.abValue[0] + 1);
                        m_clSwitchValueNumeric.Text = bySceneNumber.ToString();
                    }
                    else
                    {
                        // The typed value is encoded, and the bytes are compared one at a time; on
                        // the first difference the whole stored array is replaced by a new
                        // encoding and the copy is marked edited.
                        abByte1 = GUI.abDoublToKnxDpt(dValue1, clChannelLocal.enValueType, clChannelLocal.enValueSubType);
                        int i = 0;
                        for (; i < abByte1.Length; i++)
                        {
                            if (abByte1[i] != clSwitchTimeLocal.abValue[i])
                            {
                                clSwitchTimeLocal.abValue = GUI.abDoublToKnxDpt(dValue1, clChannelLocal.enValueType, clChannelLocal.enValueSubType);
                                if (!clSwitchTimeLocal.boEdited)
                                {
                                    m_dwNrOfChangedValues++;
                                    clSwitchTimeLocal.boEdited = true;
                                }
                                break;
                            }
                        }

                        // The text is rebuilt from the stored bytes, so the box shows the value
                        // exactly as the encoding can represent it rather than as it was typed.
                        double dValue2 = GUI.dKnxDptToDouble(clSwitchTimeLocal.abValue, clChannelLocal.enValueType, clChannelLocal.enValueSubType);
                        NumberFormat clNumberFormat = new NumberFormat(false, 2, 3);

                        string strFormatString = clNumberFormat.ToString();
                        m_clSwitchValueNumeric.Text = dValue2.ToString(strFormatString);
                    }
                    m_clBtnSave.Enabled = clSwitchTimeLocal.boEdited;
                }
                catch (Exception)
                {
                    m_clSwitchValueNumeric.Focus();
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidValue, MessageBoxButtons.OK);

                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Called when a system button is pressed: returns false to keep the user on the page. Both
        /// fields are validated first, and any failure blocks the navigation. If changes are
        /// pending, a Yes/No/Cancel prompt shows the count of edited switch times. Yes saves every
        /// copy, No leaves the module untouched (Show discards the copies on the next visit), and
        /// Cancel stays on the page.
        /// </summary>
        private bool clSystemButton_boValidating(object clSender)
        {
            bool boSuccess = true;
            CancelEventArgs cancelEventValue = new CancelEventArgs();
            CancelEventArgs cancelEventTime = new CancelEventArgs();
            m_clSwitchValueNumeric_Validating(this, cancelEventValue);
            m_clSwitchTime_Validating(this, cancelEventTime);
            if ((cancelEventValue.Cancel) || (cancelEventTime.Cancel))
            {
                boSuccess = false;
            }
            else if (m_dwNrOfChangedValues > 0)
            {
                // The count is appended to the message text, and the result is stored in the
                // form's DialogResult before the switch below reads it.
                DialogResult = Touch2MessageBox.Show(GUI.clGeneralSettings.strTextSaveChangedValues + m_dwNrOfChangedValues.ToString(), MessageBoxButtons.YesNoCancel);

                switch (DialogResult) //PRQA S 4524
                {
                    case DialogResult.Cancel:
                        boSuccess = false;
                        break;
                    
                    case DialogResult.No:
                        boSuccess = true;
                        break;

                    case DialogResult.Yes:
                        SaveTimerChannels();
                        boSuccess = true;
                        break;

                    default:
                        boSuccess = true;
                        break;
                }
            }
            return boSuccess;
        }

        /// <summary>
        /// Both validators share one CancelEventArgs, so a failure in either one skips the save;
        /// only the switch time currently selected is written to the module.
        /// </summary>
        private void m_clBtnSave_Click(object sender, System.EventArgs e)
        {
            m_clBtnSave.Focus();

            CancelEventArgs cancelEvent = new CancelEventArgs();
            
            m_clSwitchValueNumeric_Validating(this, cancelEvent);
            m_clSwitchTime_Validating(this, cancelEvent);
            if (!cancelEvent.Cancel)
                SaveCurrentSwitchTime();
        }

        /// <summary>
        /// Picking another switch time reloads the fields from that switch time's copy.
        /// </summary>
        private void m_clSwitchTimeRef_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateSwitchTimeAndValue();
        }

        /// <summary>
        /// Loads the selected switch time's copy into the time box, the weekday boxes and the value
        /// field, and enables the edit controls according to m_boEditEnabled. When either combo has
        /// no selection, it clears and disables them instead.
        /// </summary>
        private void UpdateSwitchTimeAndValue() //PRQA S 3240
        {
            int nChannel = m_clChannel.SelectedIndex;
            int nSwitchTime = m_clSwitchTimeRef.SelectedIndex;
            if ((nChannel != -1) && (nSwitchTime != -1))
            {
                TimerModule.Channel clChannelLocal = m_aclTimerChannels[nChannel];
                TimerModule.SwitchTime clSwitchTimeLocal = clChannelLocal.aclSwitchTimes[nSwitchTime];
                
                m_clSwitchTimeRef.Enabled = true;
                m_clSwitchTime.Enabled = m_boEditEnabled;
                m_clSwitchValueNumeric.Enabled = m_boEditEnabled;
                m_clSwitchValueEnum.Enabled = m_boEditEnabled;

                // The time is shown in the long time format, which the time validator later parses
                // back with ':' as separator.
                m_clSwitchTime.Text = clSwitchTimeLocal.stSwitchTime.ToLongTimeString();
                m_clChkBxMonday.Checked = clSwitchTimeLocal.clWeekDay.boMonday;
                m_clChkBxTuesday.Checked = clSwitchTimeLocal.clWeekDay.boTuesday;
                m_clChkBxWednesday.Checked = clSwitchTimeLocal.clWeekDay.boWednesday;
                m_clChkBxThursday.Checked = clSwitchTimeLocal.clWeekDay.boThursday;
                m_clChkBxFriday.Checked = clSwitchTimeLocal.clWeekDay.boFriday;
                m_clChkBxSaturday.Checked = clSwitchTimeLocal.clWeekDay.boSaturday;
                m_clChkBxSunday.Checked = clSwitchTimeLocal.clWeekDay.boSunday;

                TimeChannelFunc enTimeChannelFunction = clChannelLocal.enTimeChannelFunction;
                switch(enTimeChannelFunction)
                {
                    // Scene channels always use the numeric box, but what it shows depends on the
                    // scene philosophy setting.
                    case TimeChannelFunc.Scene:
                        {
                            m_clSwitchValueEnum.Visible = false;
                            m_clSwitchValueNumeric.Visible = true;

                            // MIN_OT_1.1
                            if (GUI.clGeneralSettings.enScenePhilosophy == ScenePhilosophy.NewConcept)
                            {
                                // set scene number in OT style: 1 .. 64
                                byte bySceneNumber = (byte)(clSwitchTimeLocal.abValue[0] + 1);
                                m_clSwitchValueNumeric.Text = bySceneNumber.ToString();
                                m_clSwitchValueNumeric.Enabled = m_boEditEnabled;
                            }
                            else
                            {   // TUCSON scene philosophy
                                // set scene function and disable control
                                byte bySceneFunction = (byte)((byte)clChannelLocal.enSceneFunction - 47);
                                // The box shows the channel's scene-function value minus 47,
                                // computed in byte arithmetic (an underlying value of 50 shows 3),
                                // and it is disabled, so this number cannot be edited here.
                                m_clSwitchValueNumeric.Text = bySceneFunction.ToString();
                                m_clSwitchValueNumeric.Enabled = false;
                            }
                            break;
                        }
                    // Switch channels offer two items, index 0 for off/up and 1 for on/down. The
                    // stored bytes, read as an integer, pick the item, so they have to hold 0 or
                    // 1.
                    case TimeChannelFunc.Switch:
                        {
                            // set default switch enumerations
                            string strValOff = GUI.clGeneralSettings.strCaptionValueOffUp;
                            string strValOn = GUI.clGeneralSettings.strCaptionValueOnDown;

                            m_clSwitchValueNumeric.Visible = false;
                            m_clSwitchValueEnum.Visible = true;
                            m_clSwitchValueEnum.Items.Clear();
                            m_clSwitchValueEnum.Items.Add(strValOff);
                            m_clSwitchValueEnum.Items.Add(strValOn);

                            m_clSwitchValueEnum.SelectedIndex = TypeConversion.sdwByteArrayToInt32(clSwitchTimeLocal.abValue);
                            break;
                        }
                    // Thermostat channels offer five items, indices 0 to 4, in the order they are
                    // added; the stored value picks the item by index in the same way as for
                    // switch channels.
                    case TimeChannelFunc.Thermostat:
                        {
                            // set default thermostat enumerations
                            string strValAbsent = GUI.clGeneralSettings.strCaptionValueAbsent;
                            string strValPresent = GUI.clGeneralSettings.strCaptionValuePresent;
                            string strValNight = GUI.clGeneralSettings.strCaptionValueNight;
                            string strValFreeze = GUI.clGeneralSettings.strCaptionValueFreezeHeatProtection;
                            string strValOff = GUI.clGeneralSettings.strCaptionValueOff;

                            m_clSwitchValueNumeric.Visible = false;
                            m_clSwitchValueEnum.Visible = true;
                            m_clSwitchValueEnum.Items.Clear();
                            m_clSwitchValueEnum.Items.Add(strValAbsent);
                            m_clSwitchValueEnum.Items.Add(strValPresent);
                            m_clSwitchValueEnum.Items.Add(strValNight);
                            m_clSwitchValueEnum.Items.Add(strValFreeze);
                            m_clSwitchValueEnum.Items.Add(strValOff);

                            m_clSwitchValueEnum.SelectedIndex = TypeConversion.sdwByteArrayToInt32(clSwitchTimeLocal.abValue);
                            break;
                        }
                    // Value channels decode the stored bytes with the channel's value type and
                    // subtype and show the number with the same format the numeric validator uses.
                    case TimeChannelFunc.Value:
                        {
                            m_clSwitchValueEnum.Visible = false;
                            m_clSwitchValueNumeric.Visible = true;

                            double dValue = GUI.dKnxDptToDouble(clSwitchTimeLocal.abValue, clChannelLocal.enValueType, clChannelLocal.enValueSubType);

                            NumberFormat clNumberFormat = new NumberFormat(false, 2, 3);

                            string strFormatString = clNumberFormat.ToString();

                            m_clSwitchValueNumeric.Text = dValue.ToString(strFormatString);

                            break;
                        }
                    // Other channel functions leave the value fields as the previous selection
                    // left them; only the time and the weekdays are refreshed.
                    default:
                    {
                        break;
                    }
                }
            }
            else
            {
                // The switch-time list is cleared as well, so a channel without switch times shows
                // an empty, disabled set of fields.
                m_clSwitchTimeRef.Items.Clear();
                m_clSwitchTime.Text = "";
                m_clSwitchValueNumeric.Text = "";
                m_clSwitchValueEnum.Items.Clear();

                m_clSwitchTimeRef.Enabled = false;
                m_clSwitchTime.Enabled = false;
                m_clSwitchValueNumeric.Enabled = false;
                m_clSwitchValueEnum.Enabled = false;
            }
        }

        /// <summary>
        /// Refills the switch-time combo from the selected channel's copy in array order, so a
        /// combo index is also an index into aclSwitchTimes. It requires a channel to be selected.
        /// Selecting the first entry and then refreshing directly keeps the fields correct even
        /// when no change event fires.
        /// </summary>
        private void UpdateSwitchTimes() //PRQA S 3240
        {
            int nChannel = m_clChannel.SelectedIndex;
            m_clSwitchTimeRef.Items.Clear();
            foreach (TimerModule.SwitchTime clSwitchTime in m_aclTimerChannels[nChannel].aclSwitchTimes)
            {
                m_clSwitchTimeRef.Items.Add(clSwitchTime.strCaption);
            }

            if(m_clSwitchTimeRef.Items.Count > 0)
            {
                m_clSwitchTimeRef.SelectedIndex = 0;
            }
            UpdateSwitchTimeAndValue();
            
        }

        /// <summary>
        /// Changing the channel rebuilds the switch-time list and, through it, the fields.
        /// </summary>
        private void m_clChannel_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateSwitchTimes();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) //PRQA S 2505
        {
            // The designer container is disposed only when it exists and disposal is explicit; the
            // base class's disposal then runs in every case.
            if( disposing && components != null)
            {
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
            this.SuspendLayout();
            // 
            // FrmTimeSwitch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Name = "FrmTimeSwitch";
            this.Text = "Time Switch";
            this.ResumeLayout(false);

        }
        #endregion
    }
}

/*
 * Lets the user view and edit the switch times of the channels of a timer module, taken from the
 * first interaction unit of the page configuration. Edits never touch the module directly:
 * CloneTimerChannels builds a deep working copy, and the controls read from and write to that
 * copy. SaveCurrentSwitchTime copies one switch time back, SaveTimerChannels copies all of them
 * back, and each then calls Program.clTimerHandler.Update(). Selecting a channel refills the
 * switch-time list, and selecting a switch time loads its time, weekdays and value into the
 * editing controls. Typed text is validated when focus moves to another field, on Save, and before
 * a system button leaves the page. Lock indications from the timer handler arrive through
 * BeginInvoke and only drive a read-only checkbox.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Timers;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

using Configuration;
using AlarmHandling;
using UserExceptions;
using BslProg;
using GUIControls;
using ConversionCollection;
using Locking;
using Timing;

#endregion

using static GUI.GUI;

namespace GUI
{
	/// <summary>
	/// Needs a Page whose first interaction unit is a TimerModule; all edits live in
	/// m_aclTimerChannels until one of the save paths copies them back.
	/// </summary>
	public class FrmTimeSwitch : BasePage
	{
		#region Private types

		/// <summary>
		/// CloneTimerChannels builds every copied switch time as this type, which is what lets the
		/// handlers cast the selected entry of the working copy back to SwitchTimeLocal.
		/// </summary>
		private class SwitchTimeLocal : TimerModule.SwitchTime
		{
			/// <summary>
			/// Set on the first change to this switch time since it was cloned or saved, so that
			/// m_dwNrOfChangedValues counts each switch time at most once however often it is
			/// edited.
			/// </summary>
			public bool boEdited;
		}

		#endregion

		#region Private members

		private Bitmap m_clBmpBtnDlgPushed;
		private Bitmap m_clBmpBtnDlgReleased;
		private Bitmap m_clBmpBtnDlgLocked;

		/// <summary>
		/// Copied from the module's boUserEditEnable; gates the time, value, weekday and save
		/// controls, while the channel and switch-time selectors stay usable so the data can still
		/// be browsed.
		/// </summary>
		private bool m_boEditEnabled;

		private GUIComboBox m_clChannel;
		private GUIComboBox m_clSwitchTimeRef;
		private GUITextBox m_clSwitchTime;
		/// <summary>
		/// Shares its position with m_clSwitchValueNumeric; UpdateSwitchTimeAndValue shows only one
		/// of them, chosen by the channel function.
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
		/// Display only: it is created disabled and changed only by OnLockingIndication.
		/// </summary>
		private GUICheckBox m_clChkBxLocked;
		private GUIGenericButton m_clBtnSave;
		private NumericalKeyboard m_clKeyboard;

		/// <summary>
		/// Number of distinct switch times with unsaved edits; it is appended to the save prompt
		/// and is reset whenever the copy is saved in full or re-cloned.
		/// </summary>
		private uint m_dwNrOfChangedValues;

		private TimerModule m_clTimerModule;
		/// <summary>
		/// Working copy of the module's channels, which is edited freely and discarded or written
		/// back as a whole.
		/// </summary>
		private TimerModule.Channel[] m_aclTimerChannels;

		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructor & Destructor

		/// <summary>
		/// The order of the steps matters: the bitmaps must exist before GenerateControls builds
		/// the save button from them, and the channels must be cloned before the channel combo box
		/// is filled from the copy.
		/// </summary>
		public FrmTimeSwitch(Page clConfigPage)
			: base(clConfigPage.boPasswordProtection, clConfigPage.wPasswordUser)
		{
			// Every failure, including the explicit one for a missing timer module, is wrapped
			// below as the inner exception of a single GUIException.
			try
			{
				m_awFunctionPosY = TwelveElements.cawFunctionPosY;
				Tag = clConfigPage;
				// An exact type comparison, so a subclass of TimerModule in this position is
				// rejected as well.
				if (clConfigPage.clInteractionUnits[0].GetType() == typeof(TimerModule))
				{
					m_clTimerModule = (TimerModule)(clConfigPage.clInteractionUnits[0]);
				}
				else
				{
					throw new GUIException("Error in FrmTimeSwitch: No Timer Module found in the configuration !");
				}

				clFirstSubPage = this;

				this.Text = clConfigPage.strCaption;

				m_boEditEnabled = m_clTimerModule.boUserEditEnable;

				AutoScroll = false;

				GenerateMainBarControls();
				InstanceButtonBitmaps();
				CloneTimerChannels();
				GenerateControls();
				// Subscribed only after GenerateControls, so the lock checkbox already exists when
				// the first indication arrives.
				Program.clTimerHandler.OnLockingIndication += new TimerHandler.LockingIndicationEventHandler(clTimerHandler_OnLockingIndication);
			}
			catch (Exception ex)
			{
				throw new GUIException("Unexpected exception in FrmTimeSwitch()!", ex);
			}
		}

		#endregion

		// --------------------------------------------------------------------
		#region private delegates

		private delegate void OnLockingIndicationDelegate(bool boLockState);

		#endregion

		// --------------------------------------------------------------------
		#region event handler

		private void OnLockingIndication(bool boLockingState)
		{
			if (m_clChkBxLocked != null)
			{
				m_clChkBxLocked.Checked = boLockingState;
			}
		}

		void clTimerHandler_OnLockingIndication(global::Locking.LockingState enLockingState)
		{
			// BeginInvoke queues the update on the form's own thread and returns at once; only
			// LockingState.Locked maps to a checked box, and every other state clears it.
			this.BeginInvoke(new OnLockingIndicationDelegate(this.OnLockingIndication), new object[] { enLockingState == global::Locking.LockingState.Locked });
		}

		#endregion

		// --------------------------------------------------------------------
		#region public methods

		public override void Show()
		{
			// Re-cloning on each Show discards unsaved edits left in the copy, for example after
			// the user answered No on leaving; the counter and the Save button are reset below to
			// match.
			CloneTimerChannels();
			if (m_clChannel.Items.Count > 0)
			{
				// UpdateSwitchTimes is also called directly, so the switch-time list is rebuilt
				// from the new copy even if setting the selection raises no change event.
				m_clChannel.SelectedIndex = 0;
				UpdateSwitchTimes();
			}
			// With no channels both indexes are -1, and this call clears and disables the
			// switch-time fields.
			UpdateSwitchTimeAndValue();

			m_dwNrOfChangedValues = 0;
			m_clBtnSave.Enabled = false;
			m_clChannel.Focus();
			base.Show();
		}
		#endregion

		// --------------------------------------------------------------------
		#region private methods

		private void CloneTimerChannels()
		{
			TimerModule.Channel clChannel;
			int dwNrOfChannels;
			int dwCount;
			int dwNrOfSwitchTimes;

			dwNrOfChannels = m_clTimerModule.aclChannels.Length;
			m_aclTimerChannels = new TimerModule.Channel[dwNrOfChannels];
			for (dwCount = 0; dwCount < dwNrOfChannels; dwCount++)
			{
				clChannel = m_clTimerModule.aclChannels[dwCount];
				m_aclTimerChannels[dwCount] = new TimerModule.Channel();
				m_aclTimerChannels[dwCount].strCaption = clChannel.strCaption;

				dwNrOfSwitchTimes = clChannel.aclSwitchTimes.Length;
				// Every element stored into this array is created as a SwitchTimeLocal below,
				// which the casts in the handlers rely on.
				m_aclTimerChannels[dwCount].aclSwitchTimes = new SwitchTimeLocal[dwNrOfSwitchTimes];


				m_aclTimerChannels[dwCount].enTimeChannelFunction = clChannel.enTimeChannelFunction;
				m_aclTimerChannels[dwCount].enValueType = clChannel.enValueType;
				m_aclTimerChannels[dwCount].enValueSubType = clChannel.enValueSubType;
				m_aclTimerChannels[dwCount].enSceneFunction = clChannel.enSceneFunction;

				for (int dwCount1 = 0; dwCount1 < dwNrOfSwitchTimes; dwCount1++)
				{
					TimerModule.SwitchTime clSwitchTime;
					clSwitchTime = (TimerModule.SwitchTime)(clChannel.aclSwitchTimes[dwCount1]);
					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1] = new SwitchTimeLocal();
					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].strCaption = clSwitchTime.strCaption;
					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].stSwitchTime = clSwitchTime.stSwitchTime;
					// A new array of the same length gets the bytes, so later writes to the copy's
					// value cannot reach the module's array.
					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].abValue = new byte[clSwitchTime.abValue.Length];
					clSwitchTime.abValue.CopyTo(m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].abValue, 0);

					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay = new TimerModule.SwitchTime.WeekDay();
					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boMonday = clSwitchTime.clWeekDay.boMonday;
					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boTuesday = clSwitchTime.clWeekDay.boTuesday;
					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boWednesday = clSwitchTime.clWeekDay.boWednesday;
					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boThursday = clSwitchTime.clWeekDay.boThursday;
					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boFriday = clSwitchTime.clWeekDay.boFriday;
					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boSaturday = clSwitchTime.clWeekDay.boSaturday;
					m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boSunday = clSwitchTime.clWeekDay.boSunday;
				}
			}
		}


		/// <summary>
		/// Writes the time, value bytes and weekdays of every copied switch time back by position,
		/// so the module's channel and switch-time arrays must still have the shape they had at
		/// clone time; captions and channel settings are not written back.
		/// </summary>
		private void SaveTimerChannels()
		{
			TimerModule.Channel clChannel;
			int dwNrOfChannels;
			int dwCount;
			int dwNrOfSwitchTimes;

			dwNrOfChannels = m_aclTimerChannels.Length;
			for (dwCount = 0; dwCount < dwNrOfChannels; dwCount++)
			{
				clChannel = m_aclTimerChannels[dwCount];


				dwNrOfSwitchTimes = clChannel.aclSwitchTimes.Length;
				for (int dwCount1 = 0; dwCount1 < dwNrOfSwitchTimes; dwCount1++)
				{
					SwitchTimeLocal clSwitchTime;
					clSwitchTime = (SwitchTimeLocal)(m_aclTimerChannels[dwCount].aclSwitchTimes[dwCount1]);
					m_clTimerModule.aclChannels[dwCount].aclSwitchTimes[dwCount1].stSwitchTime = clSwitchTime.stSwitchTime;
					// The bytes are copied into the module's existing array, so the copy's value
					// must still fit in its length.
					clSwitchTime.abValue.CopyTo(m_clTimerModule.aclChannels[dwCount].aclSwitchTimes[dwCount1].abValue, 0);

					m_clTimerModule.aclChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boMonday = clSwitchTime.clWeekDay.boMonday;
					m_clTimerModule.aclChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boTuesday = clSwitchTime.clWeekDay.boTuesday;
					m_clTimerModule.aclChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boWednesday = clSwitchTime.clWeekDay.boWednesday;
					m_clTimerModule.aclChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boThursday = clSwitchTime.clWeekDay.boThursday;
					m_clTimerModule.aclChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boFriday = clSwitchTime.clWeekDay.boFriday;
					m_clTimerModule.aclChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boSaturday = clSwitchTime.clWeekDay.boSaturday;
					m_clTimerModule.aclChannels[dwCount].aclSwitchTimes[dwCount1].clWeekDay.boSunday = clSwitchTime.clWeekDay.boSunday;

					clSwitchTime.boEdited = false;
					m_clBtnSave.Enabled = false;
				}
			}
			// All edit flags were cleared above, so the count of edited switch times is now zero
			// as well.
			m_dwNrOfChangedValues = 0;
			Program.clTimerHandler.Update();
		}

		/// <summary>
		/// Saves only the switch time currently selected; both selectors must hold a valid index,
		/// because -1 is not checked here.
		/// </summary>
		private void SaveCurrentSwitchTime()
		{
			TimerModule.Channel clChannel;
			SwitchTimeLocal clSwitchTime;

			int nChannelNr = m_clChannel.SelectedIndex;
			int nSwitchTimeNr = m_clSwitchTimeRef.SelectedIndex;

			clChannel = m_aclTimerChannels[nChannelNr];
			clSwitchTime = (SwitchTimeLocal)(clChannel.aclSwitchTimes[nSwitchTimeNr]);
			m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].stSwitchTime = clSwitchTime.stSwitchTime;
			clSwitchTime.abValue.CopyTo(m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].abValue, 0);

			m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boMonday = clSwitchTime.clWeekDay.boMonday;
			m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boTuesday = clSwitchTime.clWeekDay.boTuesday;
			m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boWednesday = clSwitchTime.clWeekDay.boWednesday;
			m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boThursday = clSwitchTime.clWeekDay.boThursday;
			m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boFriday = clSwitchTime.clWeekDay.boFriday;
			m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boSaturday = clSwitchTime.clWeekDay.boSaturday;
			m_clTimerModule.aclChannels[nChannelNr].aclSwitchTimes[nSwitchTimeNr].clWeekDay.boSunday = clSwitchTime.clWeekDay.boSunday;

			m_clBtnSave.Enabled = false;

			// The counter is unsigned and Save can be pressed on a switch time that was never
			// counted, so it is only decremented for a counted switch time and while above zero
			// to avoid wrapping to a huge value.
			if (clSwitchTime.boEdited && (m_dwNrOfChangedValues > 0))
			{
				m_dwNrOfChangedValues--;
			}
			clSwitchTime.boEdited = false;
			Program.clTimerHandler.Update();
		}


		/// <summary>
		/// The bitmaps come from the TimeSwitch folder under the active colour scheme, for example
		/// strSystemPath + strActiveColorPath + "\PredefinedFunctions\TimeSwitch\BtnDlgPushed" plus
		/// the system bitmap extension.
		/// </summary>
		private void InstanceButtonBitmaps()
		{
			string strPath = GUI.strSystemPath + GUI.strActiveColorPath + @"\PredefinedFunctions\TimeSwitch\";

			m_clBmpBtnDlgPushed = GUI.clGetBitmap(strPath + @"BtnDlgPushed" + GUI.strSystemBitmapsFileExtension);
			m_clBmpBtnDlgReleased = GUI.clGetBitmap(strPath + @"BtnDlgReleased" + GUI.strSystemBitmapsFileExtension);
			m_clBmpBtnDlgLocked = GUI.clGetBitmap(strPath + @"BtnDlgLocked" + GUI.strSystemBitmapsFileExtension);
		}

		/// <summary>
		/// Builds and places all editing controls, fills the channel list and then attaches the
		/// handlers; the handlers are attached only after the initial selection, so setting it here
		/// raises none of them.
		/// </summary>
		private void GenerateControls()
		{
			Point clLocation;
			Size clSize;
			int nWdShift;
			int nHtShift;

			if (enDisplayOrientation == DisplayOrientation.Landscape)              // not rotated
			{
				nWdShift = 0;
				nHtShift = 0;
			}
			else
			{
				// In portrait every control placed with these shifts moves 20 left and 84 down;
				// for example Monday goes from (272, 129) to (252, 213).
				nWdShift = -20;
				nHtShift = 84;
			}

			m_clGrpLblDays = new GUIGroupLabel();
			m_clGrpLblDays.strCaption = clGeneralSettings.strCaptionWeekdays;
			// The label sits one title height above the Monday row; the weekday rows below are 47
			// pixels apart, from 129 for Monday to 411 for Sunday.
			m_clGrpLblDays.Location = new Point(272 + nWdShift, 129 - csdwTitleHeight + nHtShift);
			if (enDisplayOrientation == DisplayOrientation.Landscape)              // not rotated
			{
				m_clGrpLblDays.Size = new Size(242, csdwTitleHeight);
			}
			else // rotated
			{
				m_clGrpLblDays.Size = new Size(205, csdwTitleHeight);
			}

			m_clChkBxMonday = new GUICheckBox();
			m_clChkBxMonday.Location = new Point(272 + nWdShift, 129 + nHtShift);
			m_clChkBxMonday.Width = 250;
			m_clChkBxMonday.Text = clGeneralSettings.strCaptionMondayButton;
			m_clChkBxMonday.Enabled = m_boEditEnabled;

			m_clChkBxTuesday = new GUICheckBox();
			m_clChkBxTuesday.Location = new Point(272 + nWdShift, 176 + nHtShift);
			m_clChkBxTuesday.Width = 250;
			m_clChkBxTuesday.Text = clGeneralSettings.strCaptionTuesdayButton;
			m_clChkBxTuesday.Enabled = m_boEditEnabled;

			m_clChkBxWednesday = new GUICheckBox();
			m_clChkBxWednesday.Location = new Point(272 + nWdShift, 223 + nHtShift);
			m_clChkBxWednesday.Width = 250;
			m_clChkBxWednesday.Text = clGeneralSettings.strCaptionWednesdayButton;
			m_clChkBxWednesday.Enabled = m_boEditEnabled;

			m_clChkBxThursday = new GUICheckBox();
			m_clChkBxThursday.Location = new Point(272 + nWdShift, 270 + nHtShift);
			m_clChkBxThursday.Width = 250;
			m_clChkBxThursday.Text = clGeneralSettings.strCaptionThursdayButton;
			m_clChkBxThursday.Enabled = m_boEditEnabled;

			m_clChkBxFriday = new GUICheckBox();
			m_clChkBxFriday.Location = new Point(272 + nWdShift, 317 + nHtShift);
			m_clChkBxFriday.Width = 250;
			m_clChkBxFriday.Text = clGeneralSettings.strCaptionFridayButton;
			m_clChkBxFriday.Enabled = m_boEditEnabled;

			m_clChkBxSaturday = new GUICheckBox();
			m_clChkBxSaturday.Location = new Point(272 + nWdShift, 364 + nHtShift);
			m_clChkBxSaturday.Width = 250;
			m_clChkBxSaturday.Text = clGeneralSettings.strCaptionSaturdayButton;
			m_clChkBxSaturday.Enabled = m_boEditEnabled;

			m_clChkBxSunday = new GUICheckBox();
			m_clChkBxSunday.Location = new Point(272 + nWdShift, 411 + nHtShift);
			m_clChkBxSunday.Width = 250;
			m_clChkBxSunday.Text = clGeneralSettings.strCaptionSundayButton;
			m_clChkBxSunday.Enabled = m_boEditEnabled;


			m_clChkBxLocked = new GUICheckBox();
			if (enDisplayOrientation == DisplayOrientation.Landscape)              // not rotated
			{
				// In landscape it lines up with the Sunday row at 411; in portrait it goes up one
				// row to 364 plus the shift.
				m_clChkBxLocked.Location = new Point(cwFunctionBorderLeft + 16, 411 + nHtShift);
			}
			else // rotated
			{
				m_clChkBxLocked.Location = new Point(cwFunctionBorderLeft + 16, 364 + nHtShift);
			}
			m_clChkBxLocked.Width = 242;
			m_clChkBxLocked.Text = clGeneralSettings.strCaptionTimeSwitchLocked;
			m_clChkBxLocked.Enabled = false;

			clLocation = new Point(cwFunctionBorderLeft + 16, 239 + nHtShift);
			clSize = new Size(212, 34);
			m_clSwitchTime = new GUITextBox(this, null, clLocation, clSize);
			m_clSwitchTime.Enabled = m_boEditEnabled;

			clLocation = new Point(cwFunctionBorderLeft + 16, 304 + nHtShift);
			clSize = new Size(212, 34);
			m_clSwitchValueNumeric = new GUITextBox(this, clGeneralSettings.strCaptionSwitchingValue, clLocation, clSize);
			m_clSwitchValueNumeric.Enabled = m_boEditEnabled;
			// Starts hidden; UpdateSwitchTimeAndValue decides which value control is visible for
			// the selected channel.
			m_clSwitchValueNumeric.Visible = false;

			clLocation = new Point(cwFunctionBorderLeft + 16, 304 + nHtShift);
			clSize = new Size(212, 45);
			m_clSwitchValueEnum = new GUIComboBox(this, clGeneralSettings.strCaptionSwitchingValue, clLocation, clSize);
			m_clSwitchValueEnum.Enabled = m_boEditEnabled;
			m_clSwitchValueNumeric.Visible = false;

			clLocation = new Point(cwFunctionBorderLeft + 16, 194 + nHtShift);
			clSize = new Size(212, 45);
			m_clSwitchTimeRef = new GUIComboBox(this, clGeneralSettings.strCaptionSwitchingTime, clLocation, clSize);
			m_clSwitchTimeRef.Enabled = true;

			clLocation = new Point(cwFunctionBorderLeft + 16, 129 + nHtShift);
			clSize = new Size(212, 45);
			m_clChannel = new GUIComboBox(this, clGeneralSettings.strCaptionSwitchingChannel, clLocation, clSize);
			m_clChannel.Enabled = true;

			// The channel list is filled from the working copy, so its indexes match
			// m_aclTimerChannels one to one.
			foreach (TimerModule.Channel clTimerChannel in m_aclTimerChannels)
			{
				m_clChannel.Items.Add(clTimerChannel.strCaption);
			}
			// No channel handler is attached yet, so UpdateSwitchTimes has to be called explicitly
			// to load the first channel's switch times.
			if (m_clChannel.Items.Count > 0)
			{
				m_clChannel.SelectedIndex = 0;
				UpdateSwitchTimes();
			}

			if (enDisplayOrientation == DisplayOrientation.Landscape)              // not rotated
			{
				m_clKeyboard = new NumericalKeyboard(this, new Point(561, 129));
			}
			else // rotated
			{
				m_clKeyboard = new NumericalKeyboard(this, new Point(16, 528));
			}


			if (enDisplayOrientation == DisplayOrientation.Landscape)              // not rotated
			{
				m_clBtnSave = new GUIGenericButton(m_clBmpBtnDlgReleased, m_clBmpBtnDlgPushed, m_clBmpBtnDlgLocked, new Point(561, 411), false);
			}
			else // rotated
			{
				m_clBtnSave = new GUIGenericButton(m_clBmpBtnDlgReleased, m_clBmpBtnDlgPushed, m_clBmpBtnDlgLocked, new Point(246, 720), false);
			}
			m_clBtnSave.strCaption = clGeneralSettings.strCaptionSaveButton;
			// Show disables the button again, and after that only the edit handlers enable it.
			m_clBtnSave.Enabled = m_boEditEnabled;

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

			// The system buttons were added by GenerateMainBarControls in the constructor; hooking
			// boValidating lets this page validate and ask to save before they leave it, and it
			// returns false to stay on the page.
			foreach (Control clControl in Controls)
			{
				if (clControl.GetType() == typeof(GUISystemButton))
				{
					GUISystemButton clSystemButton = (GUISystemButton)clControl;
					clSystemButton.boValidating += new GUISystemButton.boValidatingDelegate(clSystemButton_boValidating);
				}
			}

			Controls.Add(m_clChannel);
			Controls.Add(m_clSwitchTimeRef);
			Controls.Add(m_clSwitchTime);
			Controls.Add(m_clSwitchValueEnum);
			Controls.Add(m_clSwitchValueNumeric);
			Controls.Add(m_clGrpLblDays);
			Controls.Add(m_clChkBxMonday);
			Controls.Add(m_clChkBxTuesday);
			Controls.Add(m_clChkBxWednesday);
			Controls.Add(m_clChkBxThursday);
			Controls.Add(m_clChkBxFriday);
			Controls.Add(m_clChkBxSaturday);
			Controls.Add(m_clChkBxSunday);
			Controls.Add(m_clBtnSave);
			Controls.Add(m_clChkBxLocked);
		}

		/// <summary>
		/// Predicts where the caret will be after the key: backspace moves it one left but not
		/// below 0, and any other key moves it one right. At position 0 the keyboard's delimiter
		/// key offers a minus sign, elsewhere a decimal point; for example, backspace with the
		/// caret at 1 gives 0 and therefore Minus.
		/// </summary>
		private void m_clKeyboard_KeyPressed(char chKey)
		{
			if (m_clSwitchValueNumeric.Focused)
			{
				int nSelStart;
				if (chKey == (char)8) // BackSpace
				{
					if (m_clSwitchValueNumeric.SelectionStart > 0)
					{
						nSelStart = m_clSwitchValueNumeric.SelectionStart - 1;
					}
					else
					{
						nSelStart = 0;
					}
				}
				else
				{
					nSelStart = m_clSwitchValueNumeric.SelectionStart + 1;
				}

				if (nSelStart == 0)
				{
					m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.Minus;
				}
				else
				{
					m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.DecimalPoint;
				}
			}
		}

		private void m_clSwitchValueNumeric_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Applies the same rule as m_clKeyboard_KeyPressed, but uses the real caret position
			// after a key has been released.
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
		/// Focus arriving here means the user may have left the time field, so its text is
		/// committed first; a cancel from that validation is not checked, and Save is enabled in
		/// any case.
		/// </summary>
		private void m_clSwitchValueEnum_GotFocus(object sender, EventArgs e)
		{
			CancelEventArgs ce = new CancelEventArgs();
			m_clSwitchTime_Validating(this, ce);
			m_clBtnSave.Enabled = true;
		}

		/// <summary>
		/// Both text fields are committed to the copy before the user can pick another switch time,
		/// because UpdateSwitchTimeAndValue would then overwrite their text.
		/// </summary>
		private void m_clSwitchTimeRef_GotFocus(object sender, EventArgs e)
		{
			CancelEventArgs ce1 = new CancelEventArgs();
			CancelEventArgs ce2 = new CancelEventArgs();
			m_clSwitchValueNumeric_Validating(this, ce1);
			m_clSwitchTime_Validating(this, ce2);
		}

		/// <summary>
		/// Commits pending text in the same way before the channel can change and the fields are
		/// reloaded.
		/// </summary>
		private void m_clChannel_GotFocus(object sender, EventArgs e)
		{
			CancelEventArgs ce1 = new CancelEventArgs();
			CancelEventArgs ce2 = new CancelEventArgs();
			m_clSwitchValueNumeric_Validating(this, ce1);
			m_clSwitchTime_Validating(this, ce2);
		}

		/// <summary>
		/// Accepts 1 to 64 inclusive; fractions in range pass, and the caller truncates them, so
		/// 2.5 is stored as (byte)1.5 = 1 and then shown as 2.
		/// </summary>
		private bool boValidateSceneNr(double dSceneNr)
		{
			if (dSceneNr < 1 || dSceneNr > 64)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// All seven checkboxes are copied into the selected switch time on any click, and the
		/// switch time counts as edited even if the click leaves the days as they were.
		/// </summary>
		private void m_clBtnWeekDay_Click(object sender, EventArgs e)
		{
			TimerModule.Channel clChannel;
			SwitchTimeLocal clSwitchTime;

			int nChannelNr = m_clChannel.SelectedIndex;
			int nSwitchTimeNr = m_clSwitchTimeRef.SelectedIndex;

			if ((nChannelNr != -1) && (nSwitchTimeNr != -1))
			{
				clChannel = m_aclTimerChannels[nChannelNr];
				clSwitchTime = (SwitchTimeLocal)(clChannel.aclSwitchTimes[nSwitchTimeNr]);

				if (!clSwitchTime.boEdited)
				{
					clSwitchTime.boEdited = true;
					m_dwNrOfChangedValues++;
				}

				clSwitchTime.clWeekDay.boMonday = m_clChkBxMonday.Checked;
				clSwitchTime.clWeekDay.boTuesday = m_clChkBxTuesday.Checked;
				clSwitchTime.clWeekDay.boWednesday = m_clChkBxWednesday.Checked;
				clSwitchTime.clWeekDay.boThursday = m_clChkBxThursday.Checked;
				clSwitchTime.clWeekDay.boFriday = m_clChkBxFriday.Checked;
				clSwitchTime.clWeekDay.boSaturday = m_clChkBxSaturday.Checked;
				clSwitchTime.clWeekDay.boSunday = m_clChkBxSunday.Checked;
				m_clBtnSave.Enabled = clSwitchTime.boEdited;
			}
		}

		/// <summary>
		/// The selected index itself is stored as the value byte, so the order of the items added
		/// in UpdateSwitchTimeAndValue fixes the meaning of each value.
		/// </summary>
		private void m_clSwitchValueEnum_SelectedIndexChanged(object sender, EventArgs e)
		{
			TimerModule.Channel clChannel;
			SwitchTimeLocal clSwitchTime;

			int nChannelNr = m_clChannel.SelectedIndex;
			int nSwitchTimeNr = m_clSwitchTimeRef.SelectedIndex;

			clChannel = m_aclTimerChannels[nChannelNr];
			clSwitchTime = (SwitchTimeLocal)(clChannel.aclSwitchTimes[nSwitchTimeNr]);

			if (clSwitchTime.abValue[0] != m_clSwitchValueEnum.SelectedIndex)
			{
				clSwitchTime.abValue[0] = (byte)(m_clSwitchValueEnum.SelectedIndex);
				if (!clSwitchTime.boEdited)
				{
					m_dwNrOfChangedValues++;
					clSwitchTime.boEdited = true;
				}
			}
			m_clBtnSave.Enabled = clSwitchTime.boEdited;
		}

		private void m_clSwitchTime_GotFocus(object sender, EventArgs e)
		{
			CancelEventArgs ce = new CancelEventArgs();
			// Time entry uses a colon, which matches the separator that m_clSwitchTime_Validating
			// parses with.
			m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.Colon;
			m_clSwitchValueNumeric_Validating(this, ce);
			m_clBtnSave.Enabled = true;
		}

		private void m_clSwitchValueNumeric_GotFocus(object sender, EventArgs e)
		{
			CancelEventArgs ce = new CancelEventArgs();

			// Sets the delimiter key from the current caret position by the same rule as the key
			// handlers, then commits the time field the user may have left.
			if (m_clSwitchValueNumeric.SelectionStart == 0)
			{
				m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.Minus;
			}
			else
			{
				m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.DecimalPoint;
			}
			m_clSwitchTime_Validating(this, ce);
			m_clBtnSave.Enabled = true;
		}

		/// <summary>
		/// Only hour, minute and second are compared, so retyping the same time does not count as
		/// an edit. Any parse failure refocuses the field, shows the invalid-time message and sets
		/// Cancel, which callers use to stay on the page or to skip saving.
		/// </summary>
		private void m_clSwitchTime_Validating(object sender, CancelEventArgs e)
		{

			DateTime clSwitchDateTime;


			try
			{
				int nChannelNr = m_clChannel.SelectedIndex;
				int nSwitchTimeNr = m_clSwitchTimeRef.SelectedIndex;

				if ((nChannelNr != -1) && (nSwitchTimeNr != -1))
				{
					clSwitchDateTime = StringParsing.StringToTime(m_clSwitchTime.Text, ':');
					TimerModule.Channel clChannel;
					SwitchTimeLocal clSwitchTime;

					clChannel = m_aclTimerChannels[nChannelNr];
					clSwitchTime = (SwitchTimeLocal)(clChannel.aclSwitchTimes[nSwitchTimeNr]);

					// modification?
					if ((clSwitchDateTime.Hour != clSwitchTime.stSwitchTime.Hour) ||
						(clSwitchDateTime.Minute != clSwitchTime.stSwitchTime.Minute) ||
						(clSwitchDateTime.Second != clSwitchTime.stSwitchTime.Second))
					{
						clSwitchTime.stSwitchTime = clSwitchDateTime;

						if (!clSwitchTime.boEdited)
						{
							m_dwNrOfChangedValues++;
							clSwitchTime.boEdited = true;
						}
					}
					m_clBtnSave.Enabled = clSwitchTime.boEdited;
				}
			}
			catch (Exception)
			{
				m_clSwitchTime.Focus();
				Touch2MessageBox.Show(clGeneralSettings.strTextInvalidTime, MessageBoxButtons.OK);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Runs only while the numeric field is visible, that is for scene and value channels; each
		/// branch then rewrites the text from the stored bytes, so rejected input reverts to the
		/// last accepted value.
		/// </summary>
		private void m_clSwitchValueNumeric_Validating(object sender, CancelEventArgs e)
		{
			TimerModule.Channel clChannel;
			SwitchTimeLocal clSwitchTime;
			byte[] abNewValue = new byte[1] { 0 };

			if (m_clSwitchValueNumeric.Visible)
			{
				int nChannelNr = m_clChannel.SelectedIndex;
				int nSwitchTimeNr = m_clSwitchTimeRef.SelectedIndex;

				clChannel = m_aclTimerChannels[nChannelNr];
				clSwitchTime = (SwitchTimeLocal)(clChannel.aclSwitchTimes[nSwitchTimeNr]);

				try
				{
					double dValue = double.Parse(m_clSwitchValueNumeric.Text);
					if (clChannel.enTimeChannelFunction == TimeChannelFunc.Scene)
					{
						if (boValidateSceneNr(dValue))
						{

							// Scenes are entered from 1 and stored from 0: typing 12 stores 11 and
							// shows 12 again.
							abNewValue[0] = (byte)(dValue - 1);
							if (abNewValue[0] != clSwitchTime.abValue[0])
							{
								if (!clSwitchTime.boEdited)
								{
									m_dwNrOfChangedValues++;
									clSwitchTime.boEdited = true;
								}
								clSwitchTime.abValue[0] = abNewValue[0];
							}
						}
						else
						{
							m_clSwitchValueNumeric.Focus();
							Touch2MessageBox.Show(clGeneralSettings.strTextInvalidSceneNumber, MessageBoxButtons.OK);
							e.Cancel = true;
						}
						// Also runs after a rejected number, so an entry of 70 is replaced by the
						// previously stored scene plus one.
						m_clSwitchValueNumeric.Text = Convert.ToString((byte)(clSwitchTime.abValue[0] + 1));
					}
					else
					{
						// The number is encoded with the channel's value type and subtype; the
						// bytes are compared one by one, and on the first difference the whole
						// stored array is replaced by a fresh encoding.
						abNewValue = abDoublToKnxDpt(dValue, clChannel.enValueType, clChannel.enValueSubType);
						int nCount;
						for (nCount = 0; nCount < abNewValue.Length; nCount++)
						{
							if (abNewValue[nCount] != clSwitchTime.abValue[nCount])
							{
								clSwitchTime.abValue = abDoublToKnxDpt(dValue, clChannel.enValueType, clChannel.enValueSubType);
								if (clSwitchTime.boEdited == false)
								{
									m_dwNrOfChangedValues++;
									clSwitchTime.boEdited = true;
								}
								break;
							}
						}
						// Decoding the stored bytes again makes the field show the value as the
						// chosen type holds it, in the same format UpdateSwitchTimeAndValue uses.
						dValue = dKnxDptToDouble(clSwitchTime.abValue, clChannel.enValueType, clChannel.enValueSubType);
						NumberFormat NumFormat = new NumberFormat(false, 2, 3);
						string strFormat;
						strFormat = NumFormat.ToString();
						m_clSwitchValueNumeric.Text = dValue.ToString(strFormat);
					}
					m_clBtnSave.Enabled = clSwitchTime.boEdited;

				}
				catch (Exception)
				{
					m_clSwitchValueNumeric.Focus();
					Touch2MessageBox.Show(clGeneralSettings.strTextInvalidValue, MessageBoxButtons.OK);
					e.Cancel = true;
				}
			}

		}

		/// <summary>
		/// Returning false keeps the user on the page. It stays if either field fails validation,
		/// or if Cancel is chosen at the prompt. No leaves the unsaved edits in the copy, which the
		/// next Show discards. Yes saves every switch time and then leaves.
		/// </summary>
		private bool clSystemButton_boValidating(object clSender)
		{
			bool boReturnCode = true;
			CancelEventArgs ce1 = new CancelEventArgs();
			CancelEventArgs ce2 = new CancelEventArgs();

			m_clSwitchValueNumeric_Validating(this, ce1);
			m_clSwitchTime_Validating(this, ce2);

			if (ce1.Cancel || ce2.Cancel)
			{
				boReturnCode = false;
			}
			else
			{
				// check if values were changed and query for confirmation
				if (m_dwNrOfChangedValues > 0)
				{
					// The prompt text is followed by the number of edited switch times, for
					// example 3 when three different switch times were changed.
					DialogResult = Touch2MessageBox.Show(clGeneralSettings.strTextSaveChangedValues + Convert.ToString(m_dwNrOfChangedValues), MessageBoxButtons.YesNoCancel);
					switch (DialogResult)
					{
						case DialogResult.Cancel:
							boReturnCode = false;
							break;

						case DialogResult.No:
							boReturnCode = true;
							break;

						case DialogResult.Yes:
							SaveTimerChannels();
							boReturnCode = true;
							break;

						default:
							boReturnCode = true;
							break;
					}
				}
			}
			return boReturnCode;
		}

		/// <summary>
		/// Focusing the button first moves focus off the edited field. Both validations share one
		/// CancelEventArgs and only ever set Cancel, so a failure in either one blocks the save.
		/// </summary>
		private void m_clBtnSave_Click(object sender, EventArgs e)
		{
			CancelEventArgs ce = new CancelEventArgs();
			m_clBtnSave.Focus();
			m_clSwitchValueNumeric_Validating(this, ce);
			m_clSwitchTime_Validating(this, ce);

			if (ce.Cancel == false)
			{
				SaveCurrentSwitchTime();
			}
		}


		private void m_clSwitchTimeRef_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateSwitchTimeAndValue();
		}


		/// <summary>
		/// Loads the selected switch time from the working copy into the controls. If either index
		/// is -1 it clears and disables them instead, which is the case for an empty channel or an
		/// empty switch-time list.
		/// </summary>
		private void UpdateSwitchTimeAndValue()
		{
			TimerModule.Channel clChannel;
			TimerModule.SwitchTime clSwitchTime;

			int nChannelNr = m_clChannel.SelectedIndex;
			int nSwitchTimeNr = m_clSwitchTimeRef.SelectedIndex;

			if ((nChannelNr != -1) && (nSwitchTimeNr != -1))
			{
				// valid indexes ?
				clChannel = m_aclTimerChannels[nChannelNr];
				clSwitchTime = clChannel.aclSwitchTimes[nSwitchTimeNr];

				m_clSwitchTimeRef.Enabled = true;
				m_clSwitchTime.Enabled = m_boEditEnabled;
				m_clSwitchValueNumeric.Enabled = m_boEditEnabled;
				m_clSwitchValueEnum.Enabled = m_boEditEnabled;
				m_clSwitchTime.Text = clSwitchTime.stSwitchTime.ToLongTimeString();
				m_clChkBxMonday.Checked = clSwitchTime.clWeekDay.boMonday;
				m_clChkBxTuesday.Checked = clSwitchTime.clWeekDay.boTuesday;
				m_clChkBxWednesday.Checked = clSwitchTime.clWeekDay.boWednesday;
				m_clChkBxThursday.Checked = clSwitchTime.clWeekDay.boThursday;
				m_clChkBxFriday.Checked = clSwitchTime.clWeekDay.boFriday;
				m_clChkBxSaturday.Checked = clSwitchTime.clWeekDay.boSaturday;
				m_clChkBxSunday.Checked = clSwitchTime.clWeekDay.boSunday;

				// Functions without a case leave both value controls as they were.
				switch (clChannel.enTimeChannelFunction)
				{
					default:
						break;

					case TimeChannelFunc.Scene:
						m_clSwitchValueEnum.Visible = false;
						m_clSwitchValueNumeric.Visible = true;
						if (clGeneralSettings.enScenePhilosophy == ScenePhilosophy.NewConcept)
						{
							m_clSwitchValueNumeric.Text = Convert.ToString((byte)(clSwitchTime.abValue[0] + 1));
							m_clSwitchValueNumeric.Enabled = m_boEditEnabled;
						}
						else
						{
							// Outside the new scene concept the number shown comes from the
							// channel's scene function rather than from the stored byte, and the
							// field cannot be edited.
							m_clSwitchValueNumeric.Text = Convert.ToString((byte)((int)clChannel.enSceneFunction - 47));
							m_clSwitchValueNumeric.Enabled = false;
						}
						break;

					case TimeChannelFunc.Switch:
						String strValueOff = clGeneralSettings.strCaptionValueOffUp;
						String strValueOn = clGeneralSettings.strCaptionValueOnDown;

						m_clSwitchValueNumeric.Visible = false;
						m_clSwitchValueEnum.Visible = true;
						m_clSwitchValueEnum.Items.Clear();
						m_clSwitchValueEnum.Items.Add(strValueOff);
						m_clSwitchValueEnum.Items.Add(strValueOn);
						// The whole value array is read as an integer to select an item, so it
						// must hold 0 or 1 here, and 0 to 4 for the five thermostat items below.
						m_clSwitchValueEnum.SelectedIndex = TypeConversion.sdwByteArrayToInt32(clSwitchTime.abValue);

						break;

					case TimeChannelFunc.Thermostat:

						String strValueAbsent = clGeneralSettings.strCaptionValueAbsent;
						String strValuePresent = clGeneralSettings.strCaptionValuePresent;
						String strValueStandby = clGeneralSettings.strCaptionValueNight;
						String strValueFreeze = clGeneralSettings.strCaptionValueFreezeHeatProtection;
						String strValueSelfOperation = clGeneralSettings.strCaptionValueOff;

						m_clSwitchValueNumeric.Visible = false;
						m_clSwitchValueEnum.Visible = true;
						m_clSwitchValueEnum.Items.Clear();
						m_clSwitchValueEnum.Items.Add(strValueAbsent);
						m_clSwitchValueEnum.Items.Add(strValuePresent);
						m_clSwitchValueEnum.Items.Add(strValueStandby);
						m_clSwitchValueEnum.Items.Add(strValueFreeze);
						m_clSwitchValueEnum.Items.Add(strValueSelfOperation);
						m_clSwitchValueEnum.SelectedIndex = TypeConversion.sdwByteArrayToInt32(clSwitchTime.abValue);

						break;

					case TimeChannelFunc.Value:
						m_clSwitchValueEnum.Visible = false;
						m_clSwitchValueNumeric.Visible = true;
						double dValue = dKnxDptToDouble(clSwitchTime.abValue, clChannel.enValueType, clChannel.enValueSubType);
						NumberFormat NumFormat = new NumberFormat(false, 2, 3);
						string strFormat;
						strFormat = NumFormat.ToString();
						m_clSwitchValueNumeric.Text = dValue.ToString(strFormat);
						break;
				}
			}
			else
			{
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
		/// Needs a valid channel index, which its callers ensure by calling it only when the
		/// channel list has entries.
		/// </summary>
		private void UpdateSwitchTimes()
		{
			TimerModule.Channel clChannel;

			int nChannelNr = m_clChannel.SelectedIndex;

			m_clSwitchTimeRef.Items.Clear();

			clChannel = m_aclTimerChannels[nChannelNr];
			foreach (TimerModule.SwitchTime clSwitchTime in clChannel.aclSwitchTimes)
			{
				m_clSwitchTimeRef.Items.Add(clSwitchTime.strCaption);
			}
			// Selecting the first entry loads it through the change handler once that is attached;
			// the direct call below also covers an empty list, where the index stays -1 and the
			// fields are cleared and disabled.
			if (m_clSwitchTimeRef.Items.Count > 0)
			{
				m_clSwitchTimeRef.SelectedIndex = 0;
			}
			UpdateSwitchTimeAndValue();
		}

		/// <summary>
		/// Rebuilds the switch-time list for the new channel; pending text was already committed by
		/// m_clChannel_GotFocus.
		/// </summary>
		private void m_clChannel_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateSwitchTimes();
		}

		#endregion
		#region Windows Forms Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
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

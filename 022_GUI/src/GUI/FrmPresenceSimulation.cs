/*
 * Shows and drives a presence simulator through a PresenceSimulationProxy. The page has three mode
 * buttons for record, play and stop, a combo box for the recording mode, a button that deletes
 * recordings, and a four-row list of recording statistics. A user action calls the proxy, locks
 * the buttons and puts an updating prompt in the list. Results come back only as proxy events,
 * which are posted onto the UI thread with BeginInvoke. A mode indication sets the button states
 * and asks for statistics, and the statistics event rewrites the list and unlocks the buttons
 * again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Timing;
using Timing.Exceptions;

using GUIControls;
using Configuration;

using static GUI.GUI;

namespace GUI {
	public class FrmPresenceSimulation : BasePage{

		#region members
		private System.ComponentModel.IContainer components;

		private GUIControls.GUIComboBox m_clIntervalEnd;		
		private GUIGroupLabel m_clGrpLblOperatingMode = null;
		private GUIButton     m_clOperatingModeRecord;
		private GUIButton     m_clOperatingModePlay;		
		private GUIButton     m_clOperatingModeStop;
		/// <summary>
		/// Last mode reported by the simulator, written on the UI thread by SetOperatingMode;
		/// RefreshStatistics reads it to choose the text of the fourth list row.
		/// </summary>
		private PresenceSimulator.Mode m_enOperatingMode;

		/// <summary>
		/// Every simulator request goes through this proxy, and its answers arrive as the events
		/// wired in the constructor rather than as return values.
		/// </summary>
		private PresenceSimulationProxy m_clPresenceSimulatorProxy;
		/// <summary>
		/// Statistics from the latest StatisticsCompleted event, or null when none came;
		/// RefreshStatistics shows a zero record count for null.
		/// </summary>
		private PresenceSimulator.Statistic[] m_aclStatistics = null;
		private GUIControls.GUIListView m_clStatistics;
		private GUIButton m_clDeleteRecords;
		/// <summary>
		/// Sum of the switch-time counts from the last refresh, reset to zero at the start of every
		/// RefreshStatistics.
		/// </summary>
		private int m_sdwNrOfEntries = 0;
		/// <summary>
		/// Delegate types for posting RefreshStatistics and SetOperatingMode onto the UI thread
		/// with BeginInvoke, since proxy events may be raised elsewhere.
		/// </summary>
		private delegate void RefreshStatisticsDelegate();
		private delegate void SetOperatingModeDelegate (PresenceSimulator.Mode enMode);

		#endregion		

		protected override void Dispose (bool disposing) {
			if (disposing && components != null) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent () {
			this.SuspendLayout ();
			this.AutoScaleDimensions = new System.Drawing.SizeF (96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size (638, 455);
			this.Name = "FrmPresenceSimulation";
			this.Text = "PresenceSimulation";
			this.Activated += new System.EventHandler (this.FrmPresenceSimulation_Activated);
			this.ResumeLayout (false);
		}
		#endregion

		/// <summary>
		/// The password settings of the configuration page go to BasePage. GenerateInteractionUnits
		/// must run before the subscriptions below, because they dereference the controls it
		/// creates.
		/// </summary>
		public FrmPresenceSimulation (Configuration.Page clPresenceSimulation)
			: base(clPresenceSimulation.boPasswordProtection,
			clPresenceSimulation.wPasswordUser) {

			m_awFunctionPosY = TwelveElements.cawFunctionPosY;
			clFirstSubPage = this;

			// The configuration page is kept in Tag, and its caption becomes the form text.
			Tag = clPresenceSimulation;
			Text = clPresenceSimulation.strCaption;

			GenerateInteractionUnits ();
			GenerateMainBarControls ();

			// The simulator's indications are posted to this page before it is first shown: its
			// window is made here, as on the device, where a form's window exists from its construction.
			CreateHandle ();
			// The proxy is created only after CreateHandle, because each of its handlers here
			// calls BeginInvoke, and that needs an existing window handle.
			m_clPresenceSimulatorProxy = new PresenceSimulationProxy ();
			m_clPresenceSimulatorProxy.RuntimeModeIndication
				+= new PresenceSimulator.RuntimeModeIndicationEventHandler (
					m_clPresenceSimulatorProxy_RuntimeModeIndication);
			
			m_clPresenceSimulatorProxy.AsynchronousExceptionOccured
				+= new AsynchronousSupporting.AsynchronousExceptionDelegate (
					m_clPresenceSimulatorProxy_AsynchronousExceptionOccured);
			m_clPresenceSimulatorProxy.StatisticsCompleted 
				+= new AsynchronousSupporting.CompleteDelegate (
					m_clPresenceSimulatorProxy_StatisticsCompleted);

			// Each activation resynchronises the combo box and requests fresh statistics; see
			// FrmPresenceSimulation_Activated.
			Activated += new EventHandler(FrmPresenceSimulation_Activated);
			m_clIntervalEnd.SelectedIndexChanged 
				+= new EventHandler(m_clIntervalEnd_SelectedIndexChanged);
			m_clOperatingModePlay.MouseDown 
				+= new MouseEventHandler (m_clOperatingModePlay_MouseDown);
			m_clOperatingModeRecord.MouseDown 
				+= new MouseEventHandler (m_clOperatingModeRecord_MouseDown);
			m_clOperatingModeStop.MouseDown 
				+= new MouseEventHandler (m_clOperatingModeStop_MouseDown);

			m_clDeleteRecords.Click += new EventHandler (m_clDeleteRecords_Click);
		}

		#region class internal methods

		/// <summary>
		/// Runs on the UI thread and rewrites the four list rows from m_aclStatistics, then unlocks
		/// the buttons that a mode change or an activation locked.
		/// </summary>
		private void RefreshStatistics () {

			m_sdwNrOfEntries = 0;

			if (m_aclStatistics != null) {
				// Only the first and last elements are compared. Example: if first.earliest is
				// 08:00 and last.earliest is 06:00, there is no swap, so the start row shows 06:00
				// from the last element and the stop row shows the first element's latest time. On
				// equal times there is no swap either.
				int sdwLast = m_aclStatistics.GetLength(0) -1;

				PresenceSimulator.Statistic each =  m_aclStatistics[sdwLast];
				PresenceSimulator.Statistic enfirst = m_aclStatistics[0];

				if (each.stEarliestSwitchTime.Ticks > enfirst.stEarliestSwitchTime.Ticks) {
					each = m_aclStatistics[0];
					enfirst = m_aclStatistics[sdwLast];
				}

				// The start row takes the earliest switch time of whichever end element started
				// earlier; the stop row takes the latest switch time of the other end element.
				m_clStatistics.Items[0].Text = GUI.clGeneralSettings.strCaptionHistoryStart
					+ ": " + each.stEarliestSwitchTime.ToShortDateString() + " "
					+ each.stEarliestSwitchTime.ToLongTimeString();

				m_clStatistics.Items[1].Text = GUI.clGeneralSettings.strCaptionHistoryStop
					+ ": " + enfirst.stLatestSwitchTime.ToShortDateString() + " "
					+ enfirst.stLatestSwitchTime.ToLongTimeString();

				// Unlike the start and stop rows, the count covers every element. Example: counts
				// 3 and 5 give "…: 8".
				foreach (Timing.PresenceSimulator.Statistic clStat in m_aclStatistics) {
					m_sdwNrOfEntries += (int)clStat.dwNumberOfSwitchTimes;
				}

				m_clStatistics.Items[2].Text = 
					GUI.clGeneralSettings.strCaptionNumberOfRecords +  ": " + m_sdwNrOfEntries.ToString();

			}
			else {
				m_clStatistics.Items[0].Text = GUI.clGeneralSettings.strCaptionHistoryStart;
				m_clStatistics.Items[1].Text = GUI.clGeneralSettings.strCaptionHistoryStop;
				m_clStatistics.Items[2].Text = GUI.clGeneralSettings.strCaptionNumberOfRecords + ": 0";

			}

			// While recording, the fourth row warns that the figures are stale; in the other modes
			// it gets a fixed filler text.
			if (m_enOperatingMode == PresenceSimulator.Mode.Recording) {
				m_clStatistics.Items[3].Text =  
					GUI.clGeneralSettings.strTextDataNotUpToDate;
			} else {
				m_clStatistics.Items[3].Text = 
					"                                                                                                                n";
			}

			// This is the only place where the buttons are unlocked again after DisableButtons.
			EnableButtons ();
		}
		/// <summary>
		/// SetLock is applied to all four action buttons alike, so they are always locked or
		/// unlocked together.
		/// </summary>
		private void EnableButtons () {
			m_clOperatingModePlay.SetLock (false);
			m_clOperatingModeRecord.SetLock (false);
			m_clOperatingModeStop.SetLock (false);
			m_clDeleteRecords.SetLock (false);
		}

		private void DisableButtons () {
			m_clOperatingModePlay.SetLock (true);
			m_clOperatingModeRecord.SetLock (true);
			m_clOperatingModeStop.SetLock (true);
			m_clDeleteRecords.SetLock (true);
		}


		/// <summary>
		/// Stores the delivered array before posting the refresh, so RefreshStatistics reads the
		/// new data when it runs on the UI thread.
		/// </summary>
		private void m_clPresenceSimulatorProxy_StatisticsCompleted (object[] aclData) {
			if (aclData != null) {
				// The as cast gives null when the data is not a Statistic array, and that is then
				// shown like an empty history.
				m_aclStatistics = aclData as PresenceSimulator.Statistic[];
			}
			else {
				m_aclStatistics = null;
			}
			BeginInvoke (new FrmPresenceSimulation.RefreshStatisticsDelegate
				(this.RefreshStatistics));
		}

		/// <summary>
		/// Runs through BeginInvoke, so an exception reported by the proxy is rethrown on the UI
		/// thread instead of on the thread that raised the event.
		/// </summary>
		private void ThrowException (Exception clException) {
			throw clException;
		}

		/// <summary>
		/// Posts the exception to ThrowException instead of handling it here, so the exception
		/// surfaces on the UI thread.
		/// </summary>
		private void m_clPresenceSimulatorProxy_AsynchronousExceptionOccured 
			(Exception clException) {
			BeginInvoke (new AsynchronousSupporting.AsynchronousExceptionDelegate
				(this.ThrowException), new object[] {clException});
		}

		#region eventHandler
		/// <summary>
		/// The three mode handlers react on MouseDown and follow one pattern: request the mode,
		/// lock the buttons, show the prompt. The new mode is shown only when the proxy's
		/// RuntimeModeIndication arrives.
		/// </summary>
		private void m_clOperatingModeStop_MouseDown(object sender, 
			System.Windows.Forms.MouseEventArgs e) {
			try {
				// If RuntimeModeChange throws a PresenceSimulatorException, the lock and the
				// prompt are skipped, so the buttons stay usable after the message box. Other
				// exception types are not caught here.
				m_clPresenceSimulatorProxy.RuntimeModeChange (PresenceSimulator.Mode.Stopped);
				DisableButtons ();

				UpdatingPrompt ();
			}
			catch (PresenceSimulatorException clException) {
				Program.LogException (clException);
				Touch2MessageBox.Show (clException.Message, MessageBoxButtons.OK);
			}
		}
		private void m_clOperatingModeRecord_MouseDown(object sender, 
			System.Windows.Forms.MouseEventArgs e) {
			try {
				m_clPresenceSimulatorProxy.RuntimeModeChange (PresenceSimulator.Mode.Recording);
				DisableButtons ();

				UpdatingPrompt ();
			}
			catch (PresenceSimulatorException clException) {
				Program.LogException (clException);
				Touch2MessageBox.Show (clException.Message, MessageBoxButtons.OK);
			}
		}
		private void m_clOperatingModePlay_MouseDown(object sender, 
			System.Windows.Forms.MouseEventArgs e) {
			try {
				m_clPresenceSimulatorProxy.RuntimeModeChange (PresenceSimulator.Mode.Playing);
				DisableButtons ();

				UpdatingPrompt ();
			}
			catch (PresenceSimulatorException clException) {
				Program.LogException (clException);
				Touch2MessageBox.Show (clException.Message, MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Unlike the mode buttons, deleting neither locks the buttons nor shows the prompt; the
		/// list is refreshed when StatisticsCompleted arrives.
		/// </summary>
		private void m_clDeleteRecords_Click (object sender, EventArgs e) {
			try {
				m_clPresenceSimulatorProxy.RecordingFilesClear ();
				UpdateStatistics ();
			}
			catch (PresenceSimulatorException clException) {
				Program.LogException (clException);
				Touch2MessageBox.Show (clException.Message, MessageBoxButtons.OK);
			}
		}


		/// <summary>
		/// A SelectedIndex of -1, meaning nothing is selected, is ignored.
		/// </summary>
		private void m_clIntervalEnd_SelectedIndexChanged(object sender, EventArgs e) {
			try {
				if (m_clIntervalEnd.SelectedIndex >= 0) {
					// The list index is cast straight to RecordingMode, so the item order added in
					// GenerateInteractionUnits must match the enum values.
					RecordingMode enRecordingMode = (RecordingMode) 
						((byte) m_clIntervalEnd.SelectedIndex);
					// The mode is written only when it differs. Setting SelectedIndex during
					// activation also raises this event, and in that case the values already
					// match, so nothing is sent back to the simulator.
					if (m_clPresenceSimulatorProxy.enGetRecordingMode () != enRecordingMode) {
						m_clPresenceSimulatorProxy.SetRecordingMode (
							(RecordingMode) ((byte) m_clIntervalEnd.SelectedIndex));
					}
				}
			}
			catch (PresenceSimulatorException clException) {
				Program.LogException (clException);
				Touch2MessageBox.Show (clException.Message, MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Runs on the UI thread through BeginInvoke. For each of the three known modes exactly one
		/// button is put in its on state; any other value only updates m_enOperatingMode.
		/// </summary>
		private void SetOperatingMode (PresenceSimulator.Mode enOperatingMode) {
			m_enOperatingMode = enOperatingMode;
			switch (enOperatingMode) {
			case PresenceSimulator.Mode.Playing:
				m_clOperatingModePlay.SetState (true);
				m_clOperatingModeRecord.SetState (false);
				m_clOperatingModeStop.SetState (false);
				break;
			case PresenceSimulator.Mode.Recording:
				m_clOperatingModePlay.SetState (false);
				m_clOperatingModeRecord.SetState (true);
				m_clOperatingModeStop.SetState (false);
				break;
			case PresenceSimulator.Mode.Stopped:
				m_clOperatingModePlay.SetState (false);
				m_clOperatingModeRecord.SetState (false);
				m_clOperatingModeStop.SetState (true);
				break;
			}	
			// Each mode indication ends in a statistics request, and its completion unlocks the
			// buttons.
			UpdateStatistics ();
		}

		/// <summary>
		/// May be raised off the UI thread; it only posts the mode to SetOperatingMode.
		/// </summary>
		private void m_clPresenceSimulatorProxy_RuntimeModeIndication(
			PresenceSimulator.Mode enMode) {
			BeginInvoke (new SetOperatingModeDelegate 
				(this.SetOperatingMode), new object[] {enMode});
		}
		#endregion
		#endregion

		#region class internal methods private
		#region generateInteractionUnits
		/// <summary>
		/// Builds every control, with positions that depend on the display orientation. In
		/// landscape the three mode buttons vary the first coordinate passed to
		/// CreateInteractionUnit, and in portrait the second.
		/// </summary>
		private void GenerateInteractionUnits ()
		{
			this.SuspendLayout();

			//*** Generating "operating mode" selection groupLabel------------------------
			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape) {

				// Only landscape gets a group label over the mode buttons. In portrait the record
				// button carries that caption as its own title instead.
				m_clGrpLblOperatingMode = new GUIGroupLabel (0, 0, 3, 1, false);
				m_clGrpLblOperatingMode.strCaption
					= GUI.clGeneralSettings.strCaptionOperatingMode;
				this.Controls.Add (m_clGrpLblOperatingMode);
			}

			// One button description is reused for the three mode buttons, and only
			// strMarkingButtonOn is changed before each CreateInteractionUnit call.
			TButton textButton = new TButton ();
			textButton.enParamDesc = ParamDesc.Button;
			textButton.boVisible = true;
			textButton.enFunction = ButtonFunction.Generic;
			textButton.enControlPhilosophy = ButtonControlPhilosophy.OneButton;
			textButton.enViewMode = ViewMode.Text;

			textButton.strMarkingButtonOn 
				= GUI.clGeneralSettings.strCaptionRecordButton;
			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape) {
				m_clOperatingModeRecord 
					= (GUIButton)CreateInteractionUnit (0, 0, textButton, false);
				m_clOperatingModeRecord.boSuppressTitle = true;
			}
			else {
				// Without a group label, the record button shows the operating-mode caption as its
				// title, while play and stop keep their titles suppressed.
				m_clOperatingModeRecord = 
					(GUIButton) CreateInteractionUnit (0, 0, textButton, false);
				m_clOperatingModeRecord.Text 
					= GUI.clGeneralSettings.strCaptionOperatingMode;
				m_clOperatingModeRecord.boSuppressTitle = false;
			}

			textButton.strMarkingButtonOn = GUI.clGeneralSettings.strCaptionPlayButton;
			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape) {
				m_clOperatingModePlay = 
					(GUIButton) CreateInteractionUnit (1, 0, textButton, false);
			}
			else {
				m_clOperatingModePlay = (GUIButton) 
					CreateInteractionUnit (0, 1, textButton, false);
			}
			m_clOperatingModePlay.boSuppressTitle = true;

			textButton.strMarkingButtonOn = GUI.clGeneralSettings.strCaptionStopButton;
			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape) {
				m_clOperatingModeStop = 
					(GUIButton) CreateInteractionUnit (2, 0, textButton, false);
			}
			else {
				m_clOperatingModeStop = (GUIButton) 
					CreateInteractionUnit (0, 2, textButton, false);
			}
			m_clOperatingModeStop.boSuppressTitle = true;

			// IntervalEnd
			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape) {
				m_clIntervalEnd = new GUIComboBox (this, 
					GUI.clGeneralSettings.strCaptionIntervalEndBehavior, 1, 0, 2, 1, false);
			}
			else {
				m_clIntervalEnd = new GUIComboBox (this, 
					GUI.clGeneralSettings.strCaptionIntervalEndBehavior, 0, 1, 1, 1, false);
			}
			// Item order matters: index 0 and index 1 are cast to RecordingMode in
			// m_clIntervalEnd_SelectedIndexChanged and set from it in
			// FrmPresenceSimulation_Activated.
			m_clIntervalEnd.Items.Add (GUI.clGeneralSettings.strCaptionStopRecording);
			m_clIntervalEnd.Items.Add (GUI.clGeneralSettings.strCaptionContinuousMode);
			Controls.Add (m_clIntervalEnd);


			// Delete record memory button
			textButton = new TButton ();
			// The delete button needs a fresh description because it uses symbol view with a
			// caption, unlike the text-view mode buttons.
			textButton.enParamDesc = ParamDesc.Button;
			textButton.boVisible = true;
			textButton.enFunction = ButtonFunction.Generic;
			textButton.enControlPhilosophy = ButtonControlPhilosophy.OneButton;
			textButton.enViewMode = ViewMode.Symbol;

			textButton.strCaption = GUI.clGeneralSettings.strCaptionDeleteRecords;
			textButton.wSymbolButtonOnFileRef = 1;
			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape) {
				m_clDeleteRecords 
					= (GUIButton)CreateInteractionUnit (2, 1, textButton, false);
			}
			else {
				m_clDeleteRecords 
					= (GUIButton)CreateInteractionUnit (1, 2, textButton, false);
			}


			// statistics
			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape) {
				// A headerless list in List view serves as a four-line status display rather than
				// as a table.
				m_clStatistics = new GUIListView (this, 
					GUI.clGeneralSettings.strCaptionRecordHistory, 2, 0, 3, 2, false);
			}
			else {
				m_clStatistics = new GUIListView (this, 
					GUI.clGeneralSettings.strCaptionRecordHistory, 3, 0, 2, 2, false);
			}

			m_clStatistics.Font = new Font ("Verdana", 14, FontStyle.Regular);
			m_clStatistics.ForeColor = Color.FromArgb (74, 74, 74);
			m_clStatistics.HeaderStyle = ColumnHeaderStyle.None;
			
			// RefreshStatistics and UpdatingPrompt address these rows as Items[0] to Items[3], so
			// exactly four items must be added, in this order.
			System.Windows.Forms.ListViewItem clItem1 
				= new System.Windows.Forms.ListViewItem ();
			System.Windows.Forms.ListViewItem clItem2 
				= new System.Windows.Forms.ListViewItem ();
			System.Windows.Forms.ListViewItem clItem3 
				= new System.Windows.Forms.ListViewItem ();
			System.Windows.Forms.ListViewItem clItem4 
				= new System.Windows.Forms.ListViewItem ();

			Color bckcolor = GUI.clColorControlBackground;
			Color clr = GUI.clTextColorStatus;
			clItem1.BackColor = bckcolor;
			clItem1.ForeColor = clr;
			clItem2.BackColor = bckcolor;
			clItem2.ForeColor = clr;
			clItem3.BackColor = bckcolor;
			clItem3.ForeColor = clr;
			clItem4.BackColor = bckcolor;
			clItem4.ForeColor = clr;
			
			clItem1.Text = GUI.clGeneralSettings.strCaptionHistoryStart;
			clItem2.Text = GUI.clGeneralSettings.strCaptionHistoryStop;
			clItem3.Text = GUI.clGeneralSettings.strCaptionNumberOfRecords;
			clItem4.Text 
				= "                                                                                                       n";
			
			m_clStatistics.Items.Add (clItem1);
			m_clStatistics.Items.Add (clItem2);
			m_clStatistics.Items.Add (clItem3);
			m_clStatistics.Items.Add (clItem4);
			m_clStatistics.View = View.List;
			Controls.Add (m_clStatistics);
			this.ResumeLayout();
		}

		#endregion
		/// <summary>
		/// Shows the simulator's current recording mode in the combo box, locks the buttons and
		/// asks for statistics. The buttons stay locked until StatisticsCompleted triggers
		/// RefreshStatistics.
		/// </summary>
		private void FrmPresenceSimulation_Activated(object sender, EventArgs e) {
			m_clIntervalEnd.SelectedIndex = 
				(int) m_clPresenceSimulatorProxy.enGetRecordingMode ();

			DisableButtons ();

			UpdatingPrompt ();
			UpdateStatistics ();
		}
		/// <summary>
		/// Blanks the last three rows and puts a fixed prompt in the first; RefreshStatistics later
		/// replaces all four rows.
		/// </summary>
		private void UpdatingPrompt () {
			m_clStatistics.Items[0].Text = "Updating...";
			m_clStatistics.Items[1].Text = "";
			m_clStatistics.Items[2].Text = "";
			m_clStatistics.Items[3].Text = "";
		}
		/// <summary>
		/// The return value is not used here; the page receives its statistics through the
		/// StatisticsCompleted event.
		/// </summary>
		private void UpdateStatistics () {
			m_clPresenceSimulatorProxy.aclGetStatistics ();
		}

		#endregion
	}
}

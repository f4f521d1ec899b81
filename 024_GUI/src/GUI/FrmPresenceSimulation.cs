/*
 * Lets the user switch a presence simulator between recording, playing and stopped, pick the
 * interval-end behaviour, delete recorded data, and see a four-line record-history summary. Every
 * user action goes to the PresenceSimulationProxy; the mode buttons then lock and the history list
 * shows an "Updating..." prompt. The proxy reports back through three events, and each handler
 * posts its work to the form's UI thread with BeginInvoke. A mode indication runs
 * SetOperatingMode, which asks for statistics; the statistics reply runs RefreshStatistics, which
 * fills the list and unlocks the buttons. m_enOperatingMode and m_aclStatistics carry state
 * between these steps.
 */
namespace GUI
{
    using System;
    using Configuration;
    using Timing;
    using Timing.Exceptions;
    using GUIControls;
    using AsynchronousSupporting;
    using static GUI;

    using System.Windows.Forms;

    using Mode = Timing.PresenceSimulator.Mode;
    using Statistic = Timing.PresenceSimulator.Statistic;
    using RuntimeModeIndicationEventHandler = Timing.PresenceSimulator.RuntimeModeIndicationEventHandler;

    /// <summary>
    /// Form to simulate the user's presence.
    /// </summary>
    public class FrmPresenceSimulation : BasePage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>Currenty selected operating mode (Record/Play/Stop).</summary>
        Mode m_enOperatingMode;

        /// <summary>
        /// Proxy to communicate with the presence simulator.
        /// </summary>
        private PresenceSimulationProxy m_clPresenceSimulatorProxy;

        /// <summary>
        /// Received statistics of the presence simulator.
        /// </summary>
        private Statistic[] m_aclStatistics;

        /// <summary>
        /// Refreshes the statistics view of the form.
        /// </summary>
        private delegate void RefreshStatisticsDelegate();

        /// <summary>
        /// List view to prsent the data of the statistics.
        /// </summary>
        private GUIListView m_clStatistics;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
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
            // FrmPresenceSimulation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Name = "FrmPresenceSimulation";
            this.Text = "PresenceSimulation";
            this.Activated += new System.EventHandler(this.FrmPresenceSimulation_Activated);
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="clPresenceSimulation">The PresenceSimulation Page from the given configuration</param>
        public FrmPresenceSimulation( Page clPresenceSimulation )
            :
            base( clPresenceSimulation.boPasswordProtection, clPresenceSimulation.wPasswordUser )
        {
            m_awFunctionPosY = TwelveElements.cawFunctionPosY;
            clFirstSubPage = this;

            Tag = clPresenceSimulation;
            Text = clPresenceSimulation.strCaption;

            // Controls must exist before the handler subscriptions below, which dereference the
            // control fields.
            GenerateInteractionUnits();
            GenerateMainBarControls();

            // The proxy is created before the Activated subscription because
            // FrmPresenceSimulation_Activated calls into it immediately.
            m_clPresenceSimulatorProxy = new PresenceSimulationProxy();
            // Mode changes reported by the proxy drive the button states and trigger a statistics
            // request.
            m_clPresenceSimulatorProxy.RuntimeModeIndication += new RuntimeModeIndicationEventHandler( 
                m_clPresenceSimulatorProxy_RuntimeModeIndication );

            // Proxy-side exceptions are re-raised on the UI thread by the handler.
            m_clPresenceSimulatorProxy.AsynchronousExceptionOccured += new AsynchronousExceptionDelegate( 
                m_clPresenceSimulatorProxy_AsynchronousExceptionOccured );

            // Statistics replies fill the history list and unlock the buttons.
            m_clPresenceSimulatorProxy.StatisticsCompleted += new CompleteDelegate( 
                m_clPresenceSimulatorProxy_StatisticsCompleted );

            // Each activation rereads the recording mode and refreshes the history.
            Activated += new EventHandler( FrmPresenceSimulation_Activated );
            m_clIntervalEnd.SelectedIndexChanged += new EventHandler( m_clIntervalEnd_SelectedIndexChanged );
            // The mode buttons react on MouseDown rather than Click.
            m_clOperatingModePlay.MouseDown += new MouseEventHandler( m_clOperatingModePlay_MouseDown );
            m_clOperatingModeRecord.MouseDown += new MouseEventHandler( m_clOperatingModeRecord_MouseDown );
            m_clOperatingModeStop.MouseDown += new MouseEventHandler( m_clOperatingModeStop_MouseDown );
            m_clDeleteRecords.Click += new EventHandler( m_clDeleteRecords_Click );
        }

        /// <summary>
        /// The number of switch time entries currently available.
        /// </summary>
        int m_sdwNrOfEntries = 0;

        /// <summary>
        /// Refreshes the displayed values about the record history.
        /// </summary>
        void RefreshStatistics()
        {
            // Reset first so the count never accumulates across refreshes.
            m_sdwNrOfEntries = 0;

            if ( m_aclStatistics != null )
            {
                // Index of the last statistic; the first and last entries are taken to hold the
                // extremes of the history.
                int sdwMaxIndex = m_aclStatistics.GetLength( 0 ) - 1;

                Statistic stEarliestValue = m_aclStatistics[sdwMaxIndex];
                Statistic stLatestValue = m_aclStatistics[0];

                // Compares only the two end entries, so either array order works. Example: if [0]
                // starts at 08:00 and [last] at 12:00, the entries swap, making [0] the earliest
                // and [last] the latest; if [last] starts at 08:00 instead, they stay as they are.
                if ( stEarliestValue.stEarliestSwitchTime.Ticks > stLatestValue.stEarliestSwitchTime.Ticks )
                {
                    stEarliestValue = m_aclStatistics[0];
                    stLatestValue = m_aclStatistics[sdwMaxIndex];
                }
                
                // Items[0..3] are the four rows added in GenerateInteractionUnits, in that order;
                // the start line uses the earliest entry's earliest switch time.
                m_clStatistics.Items[0].Text = 
                    GUI.clGeneralSettings.strCaptionHistoryStart + ": " + 
                    stEarliestValue.stEarliestSwitchTime.ToShortDateString() + " " +
                    stEarliestValue.stEarliestSwitchTime.ToLongTimeString();
                
                // The stop line uses the latest entry's latest switch time, not its earliest.
                m_clStatistics.Items[1].Text = 
                    GUI.clGeneralSettings.strCaptionHistoryStop + ": " + 
                    stLatestValue.stLatestSwitchTime.ToShortDateString() + " " +
                    stLatestValue.stLatestSwitchTime.ToLongTimeString();
                
                // Total records is the sum over all entries, e.g. switch-time counts 5, 3 and 2
                // give ": 10"; each count is cast to int.
                foreach ( Statistic stTemp in m_aclStatistics )
                {
                    m_sdwNrOfEntries += (int)stTemp.dwNumberOfSwitchTimes;
                }

                m_clStatistics.Items[2].Text = 
                    GUI.clGeneralSettings.strCaptionNumberOfRecords
                    + ": " + m_sdwNrOfEntries.ToString();
            }
            else
            {
                // With no statistics, the rows fall back to bare captions and a count of 0.
                m_clStatistics.Items[0].Text = 
                    GUI.clGeneralSettings.strCaptionHistoryStart;
                m_clStatistics.Items[1].Text = 
                    GUI.clGeneralSettings.strCaptionHistoryStop;
                m_clStatistics.Items[2].Text = 
                    GUI.clGeneralSettings.strCaptionNumberOfRecords + ": 0";
            }

            // The note row depends on m_enOperatingMode, which SetOperatingMode stores before it
            // requests statistics.
            if ( m_enOperatingMode == Mode.Recording )
            {
                m_clStatistics.Items[3].Text = GUI.clGeneralSettings.strTextDataNotUpToDate;
            }
            else
            {
                m_clStatistics.Items[3].Text = "                                                                                                                n";
            }

            // Buttons locked by a mode change or by activation are released only here, after a
            // statistics reply has been shown.
            EnableButtons();
        }

        /// <summary>
        /// SetLock(false) on all four action buttons; counterpart of DisableButtons.
        /// </summary>
        void EnableButtons()
        {
            m_clOperatingModePlay.SetLock( false );
            m_clOperatingModeRecord.SetLock( false );
            m_clOperatingModeStop.SetLock( false );
            m_clDeleteRecords.SetLock( false );
        }

        /// <summary>
        /// Locks the three mode buttons and the delete button while a request is outstanding.
        /// </summary>
        void DisableButtons()
        {
            m_clOperatingModePlay.SetLock( true );
            m_clOperatingModeRecord.SetLock( true );
            m_clOperatingModeStop.SetLock( true );
            m_clDeleteRecords.SetLock( true );
        }

        /// <summary>
        /// Handler for the proxy's statistics reply; a null payload clears the stored statistics.
        /// </summary>
        void m_clPresenceSimulatorProxy_StatisticsCompleted( object[] aclData )
        {
            if ( aclData != null )
            {
                // The cast succeeds only when the runtime array type is Statistic[]; otherwise it
                // throws InvalidCastException.
                m_aclStatistics = (Statistic[])aclData;
            }
            else
            {
                m_aclStatistics = null;
            }

            // The field is set before posting, so RefreshStatistics reads the new data when it
            // runs on the UI thread that owns the list view.
            BeginInvoke( new RefreshStatisticsDelegate( RefreshStatistics ) );
        }

        void ThrowException( Exception clException )
        {
            // Runs on the UI thread through BeginInvoke, so the proxy's exception propagates from
            // the form's message dispatch.
            throw clException;
        }

        void m_clPresenceSimulatorProxy_AsynchronousExceptionOccured( Exception clException )
        {
            AsynchronousExceptionDelegate clThrowException = new AsynchronousExceptionDelegate( ThrowException );
            // BeginInvoke returns at once; the exception is thrown later, on the UI thread.
            BeginInvoke( clThrowException, new object[] { clException } );
        }

        void m_clOperatingModeStop_MouseDown( object sender, MouseEventArgs e )
        {
            try
            {
                // If the proxy rejects the change, it throws before the buttons are locked, so the
                // buttons stay usable and the error is shown.
                m_clPresenceSimulatorProxy.RuntimeModeChange( Mode.Stopped );
                // The lock lasts until a statistics reply reaches RefreshStatistics.
                DisableButtons();
                // Replaces the history rows with a placeholder until fresh statistics arrive.
                UpdatingPrompt();
            }
            catch ( PresenceSimulatorException clPresenceEx )
            {
                // Logged and shown, and otherwise swallowed, so the form remains open.
                Program.LogException( clPresenceEx );
                Touch2MessageBox.Show( clPresenceEx.Message, MessageBoxButtons.OK );
            }
        }

        void m_clOperatingModeRecord_MouseDown( object sender, MouseEventArgs e )
        {
            try
            {
                // Same flow as Stop: request the mode, lock the buttons, show the prompt.
                m_clPresenceSimulatorProxy.RuntimeModeChange( Mode.Recording );
                DisableButtons();
                UpdatingPrompt();
            }
            catch ( PresenceSimulatorException clPresenceEx )
            {
                Program.LogException( clPresenceEx );
                Touch2MessageBox.Show( clPresenceEx.Message, MessageBoxButtons.OK );
            }
        }

        void m_clOperatingModePlay_MouseDown( object sender, MouseEventArgs e )
        {
            try
            {
                // Same flow as Stop, with the Playing mode.
                m_clPresenceSimulatorProxy.RuntimeModeChange( Mode.Playing );
                DisableButtons();
                UpdatingPrompt();
            }
            catch ( PresenceSimulatorException clPresenceEx )
            {
                Program.LogException( clPresenceEx );
                Touch2MessageBox.Show( clPresenceEx.Message, MessageBoxButtons.OK );
            }
        }

        /// <summary>
        /// Group label above the three buttons that control the operating mode.
        /// </summary>
        private GUIGroupLabel m_clGrpLblOperatingMode;

        /// <summary>
        /// The button for changing to recording mode.
        /// </summary>
        private GUIButton m_clOperatingModeRecord;

        /// <summary>
        /// The button for changing to play mode.
        /// </summary>
        private GUIButton m_clOperatingModePlay;

        /// <summary>
        /// The button for changing to stop mode.
        /// </summary>
        private GUIButton m_clOperatingModeStop;

        /// <summary>
        /// The dropdown box to set the desired recording mode.
        /// </summary>
        private GUIComboBox m_clIntervalEnd;

        /// <summary>
        /// the button to delete the recorded data.
        /// </summary>
        private GUIButton m_clDeleteRecords;

        /// <summary>
        /// OnClick handler for deleting the entries in the statistics.
        /// </summary>
        void m_clDeleteRecords_Click(object sender, EventArgs e)
        {
            try
            {
                // After clearing, a statistics request follows, so the history display is
                // refreshed from the proxy's reply.
                m_clPresenceSimulatorProxy.RecordingFilesClear();
                UpdateStatistics();
            }
            catch ( PresenceSimulatorException clPresenceEx )
            {
                Program.LogException( clPresenceEx );
                Touch2MessageBox.Show( clPresenceEx.Message, MessageBoxButtons.OK );
            }
        }

        /// <summary>
        /// Handler for changing the recording mode.
        /// </summary>
        void m_clIntervalEnd_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when nothing is selected; that case is ignored.
                if ( m_clIntervalEnd.SelectedIndex >= 0 )
                {
                    // Relies on the combo items being added in RecordingMode order: index 0 is the
                    // stop-recording caption, index 1 the continuous-mode caption.
                    RecordingMode recordingMode = (RecordingMode)m_clIntervalEnd.SelectedIndex;
                    // Skipping an unchanged value matters because FrmPresenceSimulation_Activated
                    // sets SelectedIndex from the proxy, which raises this event; without the
                    // check, every activation would send the same mode back.
                    if ( m_clPresenceSimulatorProxy.enGetRecordingMode() != recordingMode )
                    {
                        // Indices 0 and 1 fit a byte unchanged, so this is the same value as
                        // recordingMode.
                        m_clPresenceSimulatorProxy.SetRecordingMode( (RecordingMode)(byte)m_clIntervalEnd.SelectedIndex );
                    }
                }
            }
            catch ( PresenceSimulatorException clException )
            {
                Program.LogException( clException );
                Touch2MessageBox.Show( clException.Message, MessageBoxButtons.OK );
            }
        }

        /// <summary>
        /// Delegate for updating the operating mode and refreshing.
        /// </summary>
        private delegate void SetOperatingModeDelegate( Mode enMode );

        /// <summary>
        /// Sets the active operating mode.
        /// </summary>
        /// <param name="enOperatingMode">The operating mode.</param>
        void SetOperatingMode( Mode enOperatingMode )
        {
            // Stored first so that the RefreshStatistics triggered later reads the new mode for
            // the note row.
            m_enOperatingMode = enOperatingMode;

            // Exactly one of the three mode buttons shows as active; a Mode value outside these
            // cases leaves the button states unchanged but still stores the mode and requests
            // statistics.
            switch ( enOperatingMode )
            {
                case Mode.Playing:
                    m_clOperatingModePlay.SetState( true );
                    m_clOperatingModeRecord.SetState( false );
                    m_clOperatingModeStop.SetState( false );
                    break;
                case Mode.Recording:
                    m_clOperatingModePlay.SetState( false );
                    m_clOperatingModeRecord.SetState( true );
                    m_clOperatingModeStop.SetState( false );
                    break;
                case Mode.Stopped:
                    m_clOperatingModePlay.SetState( false );
                    m_clOperatingModeRecord.SetState( false );
                    m_clOperatingModeStop.SetState( true );
                    break;
            }

            // Every mode indication ends in a statistics request, which ends in RefreshStatistics
            // re-enabling the buttons.
            UpdateStatistics();
        }

        void m_clPresenceSimulatorProxy_RuntimeModeIndication( Mode enMode )
        {
            // The local delegate shadows the method name; this.SetOperatingMode binds the method
            // itself.
            SetOperatingModeDelegate SetOperatingMode = new SetOperatingModeDelegate( this.SetOperatingMode );
            // Posts the mode change to the UI thread, since SetOperatingMode touches the controls.
            BeginInvoke( SetOperatingMode, new object[] { enMode } );
        }

        /// <summary>
        /// Creates all controls (gui elements).
        /// </summary>
        void GenerateInteractionUnits()
        {
            // Layout stays suspended until every control is added.
            this.SuspendLayout();

            // Create group label.
            if ( GUI.enDisplayOrientation == DisplayOrientation.Portrait )
            {
                // The group label exists only in portrait; in landscape the record button carries
                // the operating-mode caption instead.
                m_clGrpLblOperatingMode = new GUIGroupLabel( 0, 0, 3, 1, false );
                m_clGrpLblOperatingMode.strCaption = GUI.clGeneralSettings.strCaptionOperatingMode;
                Controls.Add( m_clGrpLblOperatingMode );
            }

            // prepare configuration data for the buttons.
            TButton clButtonConfiguation = new TButton();
            // One TButton is reused for the three mode buttons; only strMarkingButtonOn changes
            // between the CreateInteractionUnit calls.
            clButtonConfiguation.enParamDesc = ParamDesc.Button;
            clButtonConfiguation.boVisible = true;
            clButtonConfiguation.enFunction = ButtonFunction.Generic;
            clButtonConfiguation.enControlPhilosophy = ButtonControlPhilosophy.OneButton;
            clButtonConfiguation.enViewMode = ViewMode.Text;

            // create the buttons.
            clButtonConfiguation.strMarkingButtonOn = GUI.clGeneralSettings.strCaptionRecordButton;

            if ( GUI.enDisplayOrientation == DisplayOrientation.Portrait )
            {
                m_clOperatingModeRecord = (GUIButton)CreateInteractionUnit( 0, 0, clButtonConfiguation, false );
                m_clOperatingModeRecord.boSuppressTitle = true;
            }
            else
            {
                // In landscape the record button shows its title, set to the operating-mode
                // caption, in place of the portrait group label.
                m_clOperatingModeRecord = (GUIButton)CreateInteractionUnit( 0, 0, clButtonConfiguation, false );
                m_clOperatingModeRecord.Text = GUI.clGeneralSettings.strCaptionOperatingMode;
                m_clOperatingModeRecord.boSuppressTitle = false;
            }

            clButtonConfiguation.strMarkingButtonOn = GUI.clGeneralSettings.strCaptionPlayButton;

            if ( GUI.enDisplayOrientation == DisplayOrientation.Portrait )
            {
                // The mode buttons vary the first coordinate in portrait and the second in
                // landscape.
                m_clOperatingModePlay = (GUIButton)CreateInteractionUnit( 1, 0, clButtonConfiguation, false );
            }
            else
            {
                m_clOperatingModePlay = (GUIButton)CreateInteractionUnit( 0, 1, clButtonConfiguation, false );
            }

            // Only the record button may show a title, and only in landscape.
            m_clOperatingModePlay.boSuppressTitle = true;

            clButtonConfiguation.strMarkingButtonOn = GUI.clGeneralSettings.strCaptionStopButton;
            if ( GUI.enDisplayOrientation == DisplayOrientation.Portrait )
            {
                m_clOperatingModeStop = (GUIButton)CreateInteractionUnit( 2, 0, clButtonConfiguation, false );
            }
            else
            {
                m_clOperatingModeStop = (GUIButton)CreateInteractionUnit( 0, 2, clButtonConfiguation, false );
            }
            m_clOperatingModeStop.boSuppressTitle = true;

            // create the drop down box
            if ( GUI.enDisplayOrientation == DisplayOrientation.Portrait )
            {
                // Grid arguments differ by orientation so the combo box fits beside the mode
                // buttons in each layout.
                m_clIntervalEnd = new GUIControls.GUIComboBox( 
                    this, GUI.clGeneralSettings.strCaptionIntervalEndBehavior, 1, 0, 2, 1, false );
            }
            else
            {
                m_clIntervalEnd = new GUIControls.GUIComboBox( 
                    this, GUI.clGeneralSettings.strCaptionIntervalEndBehavior, 0, 1, 1, 1, false );
            }

            // Item order must match the RecordingMode values, because SelectedIndex is cast
            // directly to RecordingMode.
            m_clIntervalEnd.Items.Add( GUI.clGeneralSettings.strCaptionStopRecording );
            m_clIntervalEnd.Items.Add( GUI.clGeneralSettings.strCaptionContinuousMode );
            Controls.Add( m_clIntervalEnd );


            // Create deletion button
            clButtonConfiguation = new TButton();
            clButtonConfiguation.enParamDesc = ParamDesc.Button;
            clButtonConfiguation.boVisible = true;
            clButtonConfiguation.enFunction = ButtonFunction.Generic;
            clButtonConfiguation.enControlPhilosophy = ButtonControlPhilosophy.OneButton;
            clButtonConfiguation.enViewMode = ViewMode.Symbol;
            clButtonConfiguation.strCaption = GUI.clGeneralSettings.strCaptionDeleteRecords;
            clButtonConfiguation.wSymbolButtonOnFileRef = 1;

            if ( GUI.enDisplayOrientation == DisplayOrientation.Portrait )
            {
                m_clDeleteRecords = (GUIButton)CreateInteractionUnit( 2, 1, clButtonConfiguation, false );
            }
            else
            {
                m_clDeleteRecords = (GUIButton)CreateInteractionUnit( 1, 2, clButtonConfiguation, false );
            }

            // Create record history list
            if ( GUI.enDisplayOrientation == DisplayOrientation.Portrait )
            {
                // The history list gets a different grid placement per orientation.
                m_clStatistics = new GUIListView( 
                    this, GUI.clGeneralSettings.strCaptionRecordHistory, 2, 0, 3, 2, false );
            }
            else
            {
                m_clStatistics = new GUIListView( 
                    this, GUI.clGeneralSettings.strCaptionRecordHistory, 3, 0, 2, 2, false );
            }

            m_clStatistics.Font = new System.Drawing.Font( "Verdana", 14F, System.Drawing.FontStyle.Regular );
            m_clStatistics.ForeColor = System.Drawing.Color.FromArgb( 74, 74, 74 );
            // No header row, so the four items read as plain status lines.
            m_clStatistics.HeaderStyle = ColumnHeaderStyle.None;

            // Four rows whose order fixes the indexes 0 to 3 used by RefreshStatistics and
            // UpdatingPrompt.
            ListViewItem itemHistoryStart = new ListViewItem();
            ListViewItem itemHistoryStop = new ListViewItem();
            ListViewItem itemNrOfRecords = new ListViewItem();
            ListViewItem itemNote = new ListViewItem();

            // All rows share the control background and status text colours.
            System.Drawing.Color clItemBackgroundColor = GUI.clColorControlBackground;
            System.Drawing.Color clItemTextColor = GUI.clTextColorStatus;

            itemHistoryStart.BackColor = clItemBackgroundColor;
            itemHistoryStart.ForeColor = clItemTextColor;
            itemHistoryStart.Text = GUI.clGeneralSettings.strCaptionHistoryStart;
            
            itemHistoryStop.BackColor = clItemBackgroundColor;
            itemHistoryStop.ForeColor = clItemTextColor;
            itemHistoryStop.Text = GUI.clGeneralSettings.strCaptionHistoryStop;
            
            itemNrOfRecords.BackColor = clItemBackgroundColor;
            itemNrOfRecords.ForeColor = clItemTextColor;
            itemNrOfRecords.Text = GUI.clGeneralSettings.strCaptionNumberOfRecords;
            
            itemNote.BackColor = clItemBackgroundColor;
            itemNote.ForeColor = clItemTextColor;
            itemNote.Text = "                                                                                                       n";

            m_clStatistics.Items.Add( itemHistoryStart );
            m_clStatistics.Items.Add( itemHistoryStop );
            m_clStatistics.Items.Add( itemNrOfRecords );
            m_clStatistics.Items.Add( itemNote );

            // List view shows the rows without columns.
            m_clStatistics.View = View.List;
            Controls.Add( m_clStatistics );

            this.ResumeLayout();
        }

        /// <summary>
        /// OnActivated-Handler for the form.
        /// </summary>
        void FrmPresenceSimulation_Activated(object sender, EventArgs e)
        {
            // get the recording mode from proxy...
            m_clIntervalEnd.SelectedIndex = (int)m_clPresenceSimulatorProxy.enGetRecordingMode();
            // Buttons stay locked until the statistics requested below come back.
            DisableButtons();
            UpdatingPrompt();
            // The result arrives through StatisticsCompleted, not here.
            UpdateStatistics();
        }

        void UpdatingPrompt()
        {
            // Temporary content; RefreshStatistics overwrites all four rows when the reply
            // arrives.
            m_clStatistics.Items[0].Text = "Updating...";
            m_clStatistics.Items[1].Text = String.Empty;
            m_clStatistics.Items[2].Text = String.Empty;
            m_clStatistics.Items[3].Text = String.Empty;
        }

        void UpdateStatistics()
        {
            // The return value is not used; the form relies on the proxy raising
            // StatisticsCompleted, which then runs RefreshStatistics.
            m_clPresenceSimulatorProxy.aclGetStatistics();
        }
    }
}

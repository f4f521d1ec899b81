using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Microsoft.WindowsCE.Forms;
using Configuration;
using GUIControls;
using AlarmHandling;
using UserExceptions;

using static GUI.GUI;

namespace GUI
{
	/// <summary>
	/// Alarm handler page
	/// </summary>
	public class FrmAlarmHandler : BasePage
	{
        #region Delegates

        private delegate void ShowAlarmDelegate();

        #endregion

		#region Definitions

        /// <summary>
        /// Time between each MessageBox update in ms
        /// </summary>
        private ushort cdwMessageBoxUpdateInterval = 100;

	    #endregion

        #region Variables

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Whether a message box is currently open or not
        /// </summary>
        private bool m_boMessageBoxOpen;

        /// <summary>
        /// Timer for showing the latest alarm
        /// </summary>
        private System.Threading.Timer m_clMessageBoxTimer;

        /// <summary>
        /// List of alarms in the history
        /// </summary>
        private GUIListView m_clAlarmList;

        /// <summary>
        /// Reference to the alarm handler
        /// </summary>
        private AlarmHandlerProxy m_clAlarmHandlerProxy;

        /// <summary>
        /// Dictionary with valid alarm objects. Use to keep LIFO-existing alarms.
        /// </summary>
        private LinkedDictionary<ushort, AlarmMessage> m_clAlarmMessageDictionary;

        /// <summary>
        /// Message box for showing alarms as they are triggered
        /// </summary>
        private Touch2MessageBox m_clAlarmMessageBox;
 
        #endregion
		
        #region Constructor

		public FrmAlarmHandler(Page clConfigPage, AlarmHandlerProxy clAlarmHandlerProxy)
            : base(clConfigPage.boPasswordProtection, clConfigPage.wPasswordUser)
		{
            this.m_clAlarmHandlerProxy = clAlarmHandlerProxy;

            this.Tag = clConfigPage;

            this.m_awFunctionPosY = TwelveElements.cawFunctionPosY;

            this.clFirstSubPage = this;
            this.Text = clConfigPage.strCaption;

            this.m_clAlarmMessageDictionary = new LinkedDictionary<ushort, AlarmMessage>();

            this.Activated += new EventHandler(FrmAlarmHandler_Activated);
            this.m_clAlarmHandlerProxy.AlarmMessageIndication
                += new AlarmHandler.AlarmMessageIndicationEventHandler(m_clAlarmHandlerProxy_AlarmMessageIndication);

			this.GenerateMainBarControls();

			this.InstanceButtonBitmaps();
			this.GenerateControls();

            // The timer posts to this page before it is first shown: its window is made here, as on
            // the device, where a form's window exists from its construction.
            CreateHandle();
            m_clMessageBoxTimer = new System.Threading.Timer(MessageBoxTimerElapsed, null, cdwMessageBoxUpdateInterval, Timeout.Infinite);
		}

        #endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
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
			// FrmAlarmHandler
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(638, 455);
			this.Name = "FrmAlarmHandler";
			this.Text = "AlarmHandler";
			this.Load += new System.EventHandler(this.FrmAlarmHandler_Load);
			this.ResumeLayout(false);

		}
		#endregion

        #region Private methods

        /// <summary>
        /// Show the message box for the latest triggered alarm
        /// </summary>
        private void ShowMessageBox()
        {
            // Runs on the UI thread from the timer callback, so this flag is the only guard
            // against opening a second modal box on top of one that is still showing.
            if (!m_boMessageBoxOpen && (m_clAlarmMessageDictionary.clFirst != null))
            {
                m_boMessageBoxOpen = true;

                AlarmMessage clAlarmMessage = m_clAlarmMessageDictionary.clFirst;

                string strTextAlarm;
                if (clAlarmMessage.clMessage.enAlarmDataPointType == DataPointTypeAlarm.DPT1)
                {
                    strTextAlarm = clAlarmMessage.clMessage.strCaption + "; " + GUI.clGeneralSettings.strCaptionStatusAppear;
                }
                else
                {
                    strTextAlarm = clAlarmMessage.clMessage.strCaption + "; " + clAlarmMessage.strRuntimeMessage + "; "
                        + GUI.clGeneralSettings.strCaptionStatusAppear;
                }

                // The box is kept in a field so that AddAlarm and RemoveAlarm can close it when a
                // newer alarm arrives or the shown one clears.
                m_clAlarmMessageBox = new Touch2MessageBox(
                    strTextAlarm,
                    MessageBoxButtons.OK,
                    true);

                // ShowDialog blocks here, but handlers queued with BeginInvoke still run during
                // the modal loop, so the dictionary may have changed by the time this returns.
                DialogResult clDialogResult = m_clAlarmMessageBox.ShowDialog();

                if (clDialogResult == DialogResult.OK)
                {
                    // The alarm that was shown is confirmed and removed, even if the list changed
                    // while the box was open.
                    this.m_clAlarmHandlerProxy.AlarmConfirmedManually(clAlarmMessage);

                    RemoveAlarm(clAlarmMessage);
                }

                // When the box was closed by CloseAlarmMessageBox, the field is already null and
                // this does nothing.
                CloseAlarmMessageBox();

                // Cleared last so the next timer tick can show the next alarm, which is now first
                // in the list.
                m_boMessageBoxOpen = false;
            }
        }

        /// <summary>
        /// Timer callback: show the latest alarm on the UI thread and restart the timer.
        /// </summary>
        /// <param name="clState"></param>
        private void MessageBoxTimerElapsed(object clState)
        {
            // Timer callbacks run on a thread-pool thread, so the box must be marshalled to the UI
            // thread.
            this.BeginInvoke(new ShowAlarmDelegate(ShowMessageBox));

            // The timer is one-shot (period Infinite) and is re-armed on every tick, giving a poll
            // every 100 ms without callbacks overlapping.
            m_clMessageBoxTimer.Change(cdwMessageBoxUpdateInterval, Timeout.Infinite);
        }
        
        /// <summary>
        /// Show the alarm list each time the page appears
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void FrmAlarmHandler_Activated(object sender, EventArgs e)
		{
            ReadAlarmHistory();
		}

        /// <summary>
        /// Handles that an alarm has been triggered.
        /// </summary>
        /// <param name="clAlarmMessage"></param>
        private void AlarmMessageIndicationInvoke(AlarmMessage clAlarmMessage)
        {
            // We should only pop-up the box if enabled for the DP
            if (clAlarmMessage.clMessage.boGeneratePopUp)
            {
                // Appear and Update both move the alarm to the front; Clear drops it. Other
                // trigger values leave the list unchanged.
                switch (clAlarmMessage.enTrigger)
                {
                    case AlarmMessage.Trigger.Appeared:
                    case AlarmMessage.Trigger.ReAppeared:
                        this.AddAlarm(clAlarmMessage);
                        break;
                    case AlarmMessage.Trigger.DisAppeared:
                        this.RemoveAlarm(clAlarmMessage);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Close the alarm message box if open
        /// </summary>
        private void CloseAlarmMessageBox()
        {
            if (m_clAlarmMessageBox != null)
            {
                m_clAlarmMessageBox.Close();
                m_clAlarmMessageBox = null;
            }
        }

        /// <summary>
        /// Remove the given alarm from the list of active alarms. If the alarm is the latest triggered
        /// alarm, the message box is closed.
        /// </summary>
        /// <param name="clAlarmMessage"></param>
        private void RemoveAlarm(AlarmMessage clAlarmMessage)
        {
            // Get first element
            AlarmMessage clFirstAlarmMessage = m_clAlarmMessageDictionary.clFirst;

            // Alarms are matched by wObjectReferenceExternal, which is also the dictionary key.
            if (clFirstAlarmMessage != null)
            {
                // Check if this is the current alarm
                if (clFirstAlarmMessage.clMessage.wObjectReferenceExternal == clAlarmMessage.clMessage.wObjectReferenceExternal)
                {
                    // Close AlarmMessageBox if opened this alarm
                    CloseAlarmMessageBox();

                    // Remove first.
                    m_clAlarmMessageDictionary.RemoveFirst();
                }
                else
                {
                    // Remove given key.
                    m_clAlarmMessageDictionary.Remove(clAlarmMessage.clMessage.wObjectReferenceExternal);
                }
            }
            else
            {
                // With an empty list any box still open belongs to no active alarm, so it is
                // closed.
                CloseAlarmMessageBox();
            }

            // If no more active alarms, and there is an associated page - show this page!
            if (this.m_clAlarmMessageDictionary.sdwCount == 0 && clAlarmMessage.clMessage.wPageID != UInt16.MaxValue)
            {
                // A wPageID of UInt16.MaxValue means there is no linked page. This also runs when
                // the cleared alarm was never in the list, as long as the list is empty.
                GUI.clGUIPages[clAlarmMessage.clMessage.wPageID].Show();
            }
        }

        /// <summary>
        /// Adds an alarm to the list of active alarms.
        /// </summary>
        /// <param name="clAlarmMessage"></param>
        private void AddAlarm(AlarmMessage clAlarmMessage)
        {
            // Check if it's already there, and if it's first
            if (m_clAlarmMessageDictionary.Contains(clAlarmMessage.clMessage.wObjectReferenceExternal))
            {
                // Rearrange if it's not first
                if (clAlarmMessage.clMessage.wObjectReferenceExternal != m_clAlarmMessageDictionary.clFirst.clMessage.wObjectReferenceExternal)
                {
                    // Close AlarmMessageBox if opened another alarm
                    CloseAlarmMessageBox();

                    // Remove it from the list and add it first
                    m_clAlarmMessageDictionary.Remove(clAlarmMessage.clMessage.wObjectReferenceExternal);
                    // Removing first and then adding again keeps the key once in the list and puts
                    // it at the front, so the newest alarm is shown next.
                    m_clAlarmMessageDictionary.AddFirst(clAlarmMessage.clMessage.wObjectReferenceExternal, clAlarmMessage);
                }
                else
                {
                    // Already first, don't do anything
                }
            }
            else
            {
                // Close AlarmMessageBox if opened another alarm
                CloseAlarmMessageBox();

                // New alarm, add it first in the list.
                this.m_clAlarmMessageDictionary.AddFirst(clAlarmMessage.clMessage.wObjectReferenceExternal, clAlarmMessage);
            }
        }

        /// <summary>
        /// Handles that an alarm has been triggered in the handler instance.
        /// </summary>
        /// <param name="clAlarmMessage"></param>
        private void m_clAlarmHandlerProxy_AlarmMessageIndication(AlarmHandling.AlarmMessage clAlarmMessage)
        {
            // The indication can arrive on a non-UI thread; the change to the dictionary and the
            // box is done on the UI thread so it is serialised with ShowMessageBox.
            AlarmHandler.AlarmMessageIndicationEventHandler clAlarmMessageIndication
                = new AlarmHandler.AlarmMessageIndicationEventHandler(AlarmMessageIndicationInvoke);

            // Delegate to UI thread
            this.BeginInvoke(clAlarmMessageIndication, new object[] { clAlarmMessage });
        }

        /// <summary>
        /// Load button bitmaps
        /// </summary>
        private void InstanceButtonBitmaps()
        {
            string strAlarmBitmapPath =
                GUI.strSystemPath +
                GUI.strActiveColorPath +
                @"\PredefinedFunctions" +
                @"\Alarm\";
        }

        /// <summary>
        /// Generate all controls
        /// </summary>
        private void GenerateControls()
        {
            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // Rotated layout uses a fixed width of 768 minus the side borders and a fixed
                // height of 367; the normal layout fills down to the bottom border instead.
                Point clPointListView = new Point(15 + GUI.cwFunctionBorderRight, 101);
                Size clSizeListView = new Size(768 - GUI.cwFunctionBorderLeft - GUI.cwFunctionBorderRight, 367);

                this.m_clAlarmList = new GUIListView(this, null, clPointListView, clSizeListView);
            }
            else
            {
                Point clPointListView = new Point(15 + GUI.cwFunctionBorderRight, 185);
                Size clSizeListView = new Size(443 - GUI.cwFunctionBorderLeft - GUI.cwFunctionBorderRight,
                        GUI.cwScreenHeight - GUI.cwMainBorderBottom - clPointListView.Y);

                this.m_clAlarmList = new GUIListView(this, null, clPointListView, clSizeListView);
            }

            this.m_clAlarmList.Font = GUI.CreateFont(FontSizeAndStyle.Medium);
            this.m_clAlarmList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;

            this.Controls.Add(m_clAlarmList);
        }

        // Add column headers
        private void AddColumnHeaders()
        {
            ColumnHeader clColumnHeaderAlarmText = new ColumnHeader();
            ColumnHeader clColumnHeaderTime = new ColumnHeader();

            clColumnHeaderAlarmText.Text = GUI.clGeneralSettings.strColumnTitleAlarm;
            clColumnHeaderTime.Text = GUI.clGeneralSettings.strColumnTitleTime;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                clColumnHeaderAlarmText.Width = 480;
                clColumnHeaderTime.Width = 250;
            }
            else
            {
                clColumnHeaderAlarmText.Width = 300;
                clColumnHeaderTime.Width = 218;
            }

            this.m_clAlarmList.Columns.Add(clColumnHeaderAlarmText);
            this.m_clAlarmList.Columns.Add(clColumnHeaderTime);
        }

        // Get alarm history from alarm handler instance and create the GuiListViewItems
        private void ReadAlarmHistory()
        {
            AlarmHistory clAlarmHistory = this.m_clAlarmHandlerProxy.clGetAlarmHistoryMain();

            // Clear removes the columns as well as the items, so the headers must be added again
            // on every refresh.
            this.m_clAlarmList.Clear();

            this.AddColumnHeaders();

            // Entries are added from last to first, so the newest entry, if it is stored last,
            // appears at the top.
            for (int i = clAlarmHistory.clHistoryEntries.Count - 1; i >= 0; i--)
            {
                System.Windows.Forms.ListViewItem clListViewItem = new System.Windows.Forms.ListViewItem(clAlarmHistory.clHistoryEntries[i].strData);
                clListViewItem.SubItems.Add(clAlarmHistory.clHistoryEntries[i].strTimeStamp);
                m_clAlarmList.Items.Add(clListViewItem);
            }
        }
        
        private void FrmAlarmHandler_Load(object sender, System.EventArgs e)
        {
        }          
	    #endregion
    }
}

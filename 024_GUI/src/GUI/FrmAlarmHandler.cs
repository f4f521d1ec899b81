/*
 * Shows the alarm history list and pops up a modal box for each pop-up alarm until it is
 * acknowledged. Alarm indications from AlarmHandlerProxy are posted with BeginInvoke and handled
 * on the UI thread. There AddAlarm and RemoveAlarm keep a LinkedDictionary keyed by
 * wObjectReferenceExternal, with the newest alarm first. A one-shot System.Threading.Timer,
 * re-armed every 100 ms, posts ShowMessageBox, which shows the first queued alarm and, on OK,
 * reports the acknowledgment to the proxy and removes it. Changing the front of the queue closes
 * the open box so the next tick shows the new front, and each activation reloads the history list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using AlarmHandling;
using Configuration;

using GUIControls;
using static GUI.GUI;


namespace GUI
{
    public class FrmAlarmHandler : BasePage
    {
        #region members
        /// <summary>
        /// Guards ShowMessageBox against re-entry: ShowDialog runs a nested message loop, so timer
        /// posts keep arriving while a box is open and must return at once.
        /// </summary>
        private bool m_boMessageBoxOpen;

        /// <summary>
        /// One-shot timer with no period; MessageBoxTimerElapsed re-arms it after each post, so
        /// only one tick is scheduled at a time.
        /// </summary>
        private System.Threading.Timer m_clMessageBoxTimer;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Delay in milliseconds between checks for a queued alarm.
        /// </summary>
        private const UInt16 cdwMessageBoxUpdateInterval = 100;
        #endregion

        #region constructor
        public FrmAlarmHandler(Page clConfigPage, AlarmHandlerProxy clAlarmHandlerProxy) :
            base(clConfigPage.boPasswordProtection, clConfigPage.wPasswordUser)
        {
            m_clAlarmHandlerProxy = clAlarmHandlerProxy;

            // Keeps the configuration page reachable from the form through Tag.
            this.Tag = clConfigPage;

            m_awFunctionPosY = GUI.TwelveElements.cawFunctionPosY;

            this.clFirstSubPage = this;
            this.Text = clConfigPage.strCaption;

            m_clAlarmMessageDictionary = new LinkedDictionary<ushort, AlarmMessage>();

            Activated += new EventHandler(FrmAlarmHandler_Activated);

            // Subscribed only after the queue exists, since posted indications add to or remove
            // from it.
            m_clAlarmHandlerProxy.AlarmMessageIndication += new AlarmHandler.AlarmMessageIndicationEventHandler(m_clAlarmHandlerProxy_AlarmMessageIndication);

            // Generate MainBar
            GenerateMainBarControls();

            // Instatiates buttons bitmaps
            InstanceButtonBitmaps();

            // Generate Controls
            GenerateControls();

            // Timer to check for received messages
            m_clMessageBoxTimer = new System.Threading.Timer(new TimerCallback(MessageBoxTimerElapsed), null, cdwMessageBoxUpdateInterval, -1);
        }
        #endregion

        #region events
        /*!
         * \private
         * \brief
         */
        private void ShowMessageBox()
        {
            // A null clFirst means nothing is queued, so the tick does nothing.
            if (!m_boMessageBoxOpen && m_clAlarmMessageDictionary.clFirst != null)
            {
                m_boMessageBoxOpen = true;

                AlarmMessage clAlarmMessage = m_clAlarmMessageDictionary.clFirst;

                string strAlarmText;
                // DPT1 alarms show the caption and the appear text; every other type also inserts
                // the runtime message, giving "caption; runtime text; appear text".
                if (clAlarmMessage.clMessage.enAlarmDataPointType == DataPointTypeAlarm.DPT1)
                {
                    // digital
                    strAlarmText =
                        clAlarmMessage.clMessage.strCaption + "; " +
                        clGeneralSettings.strCaptionStatusAppear;
                }
                else
                {
                    // analog
                    strAlarmText =
                        clAlarmMessage.clMessage.strCaption + "; " +
                        clAlarmMessage.strRuntimeMessage + "; " +
                        clGeneralSettings.strCaptionStatusAppear;
                }

                // create new MessageBox...
                m_clAlarmMessageBox = new Touch2MessageBox(strAlarmText, MessageBoxButtons.OK, true);

                // ..and show it
                DialogResult dr = m_clAlarmMessageBox.ShowDialog();

                // MessageBox was closed by manual acknowledge
                if (dr == DialogResult.OK)
                {
                    // Pass acknowledge on to Runtime
                    m_clAlarmHandlerProxy.AlarmConfirmedManually(clAlarmMessage);

                    // If the acknowledged alarm was first, RemoveAlarm also closes the box; if the
                    // queue is then empty, its linked page may open.
                    RemoveAlarm(clAlarmMessage);
                }

                // Close MessageBox
                CloseAlarmMessageBox();

                // Reset only after the modal loop ends. Any result other than OK, such as the box
                // being closed by AddAlarm or RemoveAlarm (Close on a modal form yields Cancel),
                // leaves the alarm queued, so the next tick shows whatever is first.
                m_boMessageBoxOpen = false;
            }
        }

        /*!
         * \private
         * \brief
         */
        private void MessageBoxTimerElapsed(object clState)
        {
            // Runs on a thread-pool thread, so the UI work is posted to the form's thread;
            // BeginInvoke returns without waiting for the box to close.
            this.BeginInvoke(new ShowAlarmDelegate(ShowMessageBox));

            // Restart timer...
            m_clMessageBoxTimer.Change(cdwMessageBoxUpdateInterval, Timeout.Infinite);
        }

        /*!
         * \private
         * \brief
         */
        private void FrmAlarmHandler_Activated(object sender, EventArgs e)
        {
            // Reloaded on every activation so the list matches the proxy's current history.
            ReadAlarmHistory();
        }

        /*!
         * \private
         * \brief
         */
        private void FrmAlarmHandler_Load(object sender, EventArgs e)
        {
        }

        /*!
         * \private
         * \brief
         */
        private void AlarmMessageIndicationInvoke(AlarmMessage clAlarmMessage)
        {
            // Only alarms configured for pop-ups touch the queue; because DisAppeared is ignored,
            // an alarm stays queued until a confirmation arrives or it is acknowledged with OK.
            if (clAlarmMessage.clMessage.boGeneratePopUp)
            {
                switch (clAlarmMessage.enTrigger)
                {
                    case AlarmMessage.Trigger.DisAppeared:
                        // DisAppeared received, no action because of latches
                        break;
                    case AlarmMessage.Trigger.Appeared:
                        // Appeared received, add to POPUP list if not already in list
                        AddAlarm(clAlarmMessage);
                        // AddAlarm inserts a new alarm at the front, or moves an already queued
                        // one there, closing the open box so the next tick shows it. An alarm that
                        // is already first is left as it is with its box open. For example, with
                        // [B, A] queued, A appearing again gives [A, B].
                        break;
                    case AlarmMessage.Trigger.Confirmed:
                        // Confirm received, remove from POPUP list
                        RemoveAlarm(clAlarmMessage);
                        break;
                    case AlarmMessage.Trigger.ReAppeared:
                        // ReAppeared received, add to POPUP list if not already in list
                        AddAlarm(clAlarmMessage);
                        break;
                }
            }
        }

        /*!
         * \private
         * \brief
         */
        private void CloseAlarmMessageBox()
        {
            // Close MessageBox if open
            if (m_clAlarmMessageBox != null)
            {
                // Closing a modal box ends its ShowDialog call in ShowMessageBox; clearing the
                // field makes repeated calls do nothing.
                m_clAlarmMessageBox.Close();
                m_clAlarmMessageBox = null;
            }
        }

        /*!
         * \private
         * \brief
         */
        private void RemoveAlarm(AlarmMessage clAlarmMessage)
        {
            AlarmMessage clFirstMessage = m_clAlarmMessageDictionary.clFirst;

            // remove entries
            if (clFirstMessage != null)
            {
                // first entry?
                if (clFirstMessage.clMessage.wObjectReferenceExternal == clAlarmMessage.clMessage.wObjectReferenceExternal)
                {
                    // first entry --> remove (for all remaining entries the MessageBox remains...)
                    CloseAlarmMessageBox();
                    m_clAlarmMessageDictionary.RemoveFirst();
                }
                else
                {
                    // no first entry --> no action
                    m_clAlarmMessageDictionary.Remove(clAlarmMessage.clMessage.wObjectReferenceExternal);
                }
            }
            else
            {
                // collection is empty, close open alarm messagebox
                CloseAlarmMessageBox();
            }

            // no other entries --> open page if desired
            if (m_clAlarmMessageDictionary.sdwCount == 0)
            {
                // open page if linked
                if (clAlarmMessage.clMessage.wPageID != 0xFFFF)
                {
                    // The page opens only when the queue ends up empty, and this also happens when
                    // it was already empty. For example, with [A, B] queued, confirming A leaves B
                    // and opens nothing; confirming B then shows the clGUIPages entry at B's
                    // wPageID, unless that is 0xFFFF.
                    clGUIPages[clAlarmMessage.clMessage.wPageID].Show();
                }
            }
        }

        /*!
         * \private
         * \brief
         */
        private void AddAlarm(AlarmMessage clAlarmMessage)
        {
            // alarm already in messagebox list?
            if (m_clAlarmMessageDictionary.Contains(clAlarmMessage.clMessage.wObjectReferenceExternal))
            {
                // MessageBox already open for first entry?
                if (clAlarmMessage.clMessage.wObjectReferenceExternal != m_clAlarmMessageDictionary.clFirst.clMessage.wObjectReferenceExternal)
                {
                    // not first entry --> close MessageBox and move to beginning of sequence
                    CloseAlarmMessageBox();

                    // remove..
                    m_clAlarmMessageDictionary.Remove(clAlarmMessage.clMessage.wObjectReferenceExternal);
                    // .. and add
                    m_clAlarmMessageDictionary.AddFirst(clAlarmMessage.clMessage.wObjectReferenceExternal, clAlarmMessage);
                }
            }
            else
            {
                // close MessageBox...
                CloseAlarmMessageBox();
                // ..and add
                m_clAlarmMessageDictionary.AddFirst(clAlarmMessage.clMessage.wObjectReferenceExternal, clAlarmMessage);
            }
        }

        /*!
         * \private
         * \brief
         */
        private void m_clAlarmHandlerProxy_AlarmMessageIndication(AlarmMessage clAlarmMessage)
        {
            // The alarm is wrapped as the single argument for AlarmMessageIndicationInvoke, so the
            // queue and the box are touched only on the UI thread and need no lock.
            AlarmHandler.AlarmMessageIndicationEventHandler clDelegate = new AlarmHandler.AlarmMessageIndicationEventHandler(AlarmMessageIndicationInvoke);

            Object[] aobjArguments = new Object[1];
            aobjArguments[0] = clAlarmMessage;

            // Asynchronous: returns before the alarm is handled, and posted indications run in
            // arrival order on the UI thread.
            this.BeginInvoke(clDelegate, aobjArguments);
        }
        #endregion // eventhandler

        #region methods
        /*!
         * \private
         * \brief
         */
        private void InstanceButtonBitmaps()
        {
            String strBitmapPath = strSystemPath + strActiveColorPath + "\\PredefinedFunctions\\Alarm\\";

            // Nothing to do here, use colors which are defined to this buildingautomation
        }

        /*!
         * \privat
         * \brief
         */
        private void GenerateControls()
        {
            // LIST OF ALARMS
            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // List props
                Point clPos = new Point(15 + cwFunctionBorderRight, 101);
                Size clSize = new Size(768 - cwFunctionBorderLeft - cwFunctionBorderRight, 367);

                m_clAlarmList = new GUIListView(this, null, clPos, clSize);
            }
            else
            {
                // List props
                Point clPos = new Point(15 + cwFunctionBorderRight, 185);
                // Portrait fills from y 185 down to the bottom border, so its height is
                // cwScreenHeight - cwMainBorderBottom - 185; landscape is fixed at 367.
                Size clSize = new Size(443 - cwFunctionBorderLeft - cwFunctionBorderRight, cwScreenHeight - cwMainBorderBottom - clPos.Y);

                m_clAlarmList = new GUIListView(this, null, clPos, clSize);
            }

            m_clAlarmList.Font = CreateFont(FontSizeAndStyle.Medium);
            m_clAlarmList.HeaderStyle = ColumnHeaderStyle.Nonclickable;

            this.Controls.Add(m_clAlarmList);
        }

        /*!
         * \private
         * \brief
         */
        private void AddColumnHeaders()
        {
            // Create columns for the items and subitems.
            ColumnHeader clColumnAlarmTime = new ColumnHeader();

            ColumnHeader clColumnAlarmMessage = new ColumnHeader();

            clColumnAlarmMessage.Text = GUI.clGeneralSettings.strColumnTitleAlarm;
            clColumnAlarmTime.Text = GUI.clGeneralSettings.strColumnTitleTime;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // Column widths add up to 730 in landscape and 518 in portrait.
                clColumnAlarmMessage.Width = 480;
                clColumnAlarmTime.Width = 250;
            }
            else
            {
                clColumnAlarmMessage.Width = 300;
                clColumnAlarmTime.Width = 218;
            }

            // Add the columns.
            m_clAlarmList.Columns.Add(clColumnAlarmMessage);
            // The message column is added first to match ReadAlarmHistory, which puts the alarm
            // text in the item and the timestamp in its only subitem.
            m_clAlarmList.Columns.Add(clColumnAlarmTime);
        }

        /*!
         * \private
         * \brief
         */
        private void ReadAlarmHistory()
        {
            AlarmHistory clHistory = m_clAlarmHandlerProxy.clGetAlarmHistoryMain();

            // ListView.Clear removes columns as well as items, so AddColumnHeaders has to run
            // again after it on every reload.
            m_clAlarmList.Clear();

            AddColumnHeaders();

            // Walks the history backwards, so the last entry becomes the top row: entries [e0, e1,
            // e2] are listed as e2, e1, e0.
            for (int sdwEntry = clHistory.clHistoryEntries.Count - 1; sdwEntry >= 0; sdwEntry--)
            {
                // Create an item and subitems for each entry.
                ListViewItem clItem = new ListViewItem(clHistory.clHistoryEntries[sdwEntry].strData);
                clItem.SubItems.Add(clHistory.clHistoryEntries[sdwEntry].strTimeStamp);

                // Add the items to the list.
                m_clAlarmList.Items.Add(clItem);
            }
        }

        #endregion // methods

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (m_clMessageBoxTimer != null))
            {
                // The timer is disposed with the form, so no further ticks are scheduled after
                // disposal.
                m_clMessageBoxTimer.Dispose();
            }
            base.Dispose(disposing);
        }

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

        #region members
        GUIListView m_clAlarmList;

        AlarmHandlerProxy m_clAlarmHandlerProxy;

        /// <summary>
        /// Pop-up queue keyed by wObjectReferenceExternal; clFirst is the most recently added or
        /// promoted alarm, which is the one ShowMessageBox displays.
        /// </summary>
        LinkedDictionary<ushort, AlarmMessage> m_clAlarmMessageDictionary;

        /// <summary>
        /// The box ShowMessageBox is currently showing, or null; CloseAlarmMessageBox closes it
        /// when the front of the queue changes.
        /// </summary>
        Touch2MessageBox m_clAlarmMessageBox;
        #endregion

        #region delegates
        /// <summary>
        /// Signature used to post ShowMessageBox from the timer thread.
        /// </summary>
        private delegate void ShowAlarmDelegate();
        #endregion
    } // class FrmAlarmHandler
} // namespace  GUI

/*
 * Shows a page with two lists: memory types with their size and free space, and software files
 * with version and date. The lists are filled from a Commissioner once it has gathered that data.
 * The constructor builds the lists, creates and initialises the Commissioner, subscribes to its
 * exception, progress and completion events and starts a one-shot timer. When the timer fires, the
 * read is posted to the UI thread, a progress dialog opens and the request starts. Every
 * Commissioner event is forwarded to the UI thread with BeginInvoke, where progress updates the
 * dialog and completion or an exception closes it. Activation sets
 * Program.boCommissioningInProgress and a system button page change clears it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using Configuration;
using Commissioning;
using SystemInformation = Commissioning.SystemInformation;
using GUIControls;
using UserExceptions;
using System.Threading;

using static GUI.GUI;

namespace GUI
{
	public class FrmSystemState : BasePage
	{
		#region Delegates
			
		/// <summary>
		/// Each delegate matches the signature of a UI-thread method, so BeginInvoke can pass its
		/// arguments from the timer thread or the event threads.
		/// </summary>
		delegate void ExceptionOccuredDelegate(System.Exception clException);
		delegate void SystemInformationCompletedDelegate(SystemInformation clSystemInformation);
		delegate void SystemInformationProgressIndicationDelegate(byte bProgressValue);
		delegate void ReadSystemInformationDelegate();

		#endregion

        #region Variables

        private System.ComponentModel.IContainer components;

		/// <summary>
		/// One-shot timer: it is due after 200 ms with an infinite period, so the system
		/// information is read once per page instance.
		/// </summary>
		private System.Threading.Timer m_clReadSystemInformationTimer;
		/// <summary>
		/// Set just before the request starts and reset to null by whichever of completion or
		/// exception runs first, so later callbacks skip it.
		/// </summary>
		private DialogProgress m_clDialogProgress;
		/// <summary>
		/// Latest result from the Commissioner; UpdateSystemInformation reads it, so it must be set
		/// before that call.
		/// </summary>
		private SystemInformation m_clSystemInformation;
		private Commissioner.ExceptionOccuredEventHandler m_clExceptionOccuredEventHandler;
		private Commissioner.SystemInformationProgressIndicationEventHandler m_SystemInformationProgressIndicationEventHandler;
		private Commissioner.SystemInformationCompletedEventHandler m_SystemInformationCompletedEventHandler;
		
		private GUIListView m_clListViewHardwareInfo;
		private GUIListView m_clListViewSoftwareInfo;
        private Commissioner m_clCommissioner;
        
        #endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is disposed only on an explicit dispose and only when it exists; the
			// base page is disposed in every case.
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
			// FrmSystemState
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(638, 455);
			this.Name = "FrmSystemState";
			this.Text = "SystemState";
			this.ResumeLayout(false);

		}
		#endregion

		public FrmSystemState(Page clConfigPage)
            : base(GUI.clGeneralSettings.boPasswordProtectionSystemAll, GUI.clGeneralSettings.wPasswordUserSystemAll)
		{
			try
			{
				// The page is sized to the whole screen before any control is generated, since the
				// layout below works from screen constants.
				this.Width = GUI.cwScreenWidth;
				this.Height = GUI.cwScreenHeight;

                this.m_awFunctionPosY = TwelveElements.cawFunctionPosY;
                this.Tag = clConfigPage;

                this.clFirstSubPage = this;
				
                this.Text = GUI.clGeneralSettings.strCaptionSystemInfoButton;

				// Create control
				this.GenerateMainBarControls();

				InstantiateButtonBitmaps();
				GenerateControls();

				// Create a ChangePage handle for all system buttons
				GUISystemButton clSystemButton;
				// Only controls whose exact type is GUISystemButton and that are already in
				// Controls at this point get the handler; derived types and buttons added later
				// are not hooked.
				foreach (Control clControl in this.Controls)
				{
					if (clControl.GetType() == typeof(GUISystemButton))
					{
						clSystemButton = (GUISystemButton)clControl;
						clSystemButton.ChangePage += new GUISystemButton.ChangePageDelegate(clSystemButton_ChangePage);
					}
				}

                // Create Commissioning Manager with event handling
                m_clCommissioner = new Commissioner(GUI.cstrCommissioningDirectory, GUI.cstrStorageCardBaseDirectory,
                                                       GUI.cstrCommissioningBaseDirectory, LogLevelSettings.enCommissioner);
                
                // Init is called before the handlers are attached below, so events raised during
                // Init are not handled by this page.
                m_clCommissioner.Init();

				this.m_clExceptionOccuredEventHandler = new Commissioner.ExceptionOccuredEventHandler(this.clCommissioner_OnExceptionOccured);
				this.m_SystemInformationProgressIndicationEventHandler = new Commissioner.SystemInformationProgressIndicationEventHandler(this.clCommissioner_OnSystemInformationProgressIndication);
				this.m_SystemInformationCompletedEventHandler = new Commissioner.SystemInformationCompletedEventHandler(this.clCommissioner_OnSystemInformationCompleted);
				
                m_clCommissioner.OnExceptionOccured += m_clExceptionOccuredEventHandler;
                m_clCommissioner.OnSystemInformationProgressIndication += m_SystemInformationProgressIndicationEventHandler;
                m_clCommissioner.OnSystemInformationCompleted += m_SystemInformationCompletedEventHandler;
				
                // The timer callback runs on a thread-pool thread, so it only posts the read to
                // the UI thread; it is due 200 ms after construction.
                m_clReadSystemInformationTimer = new System.Threading.Timer(new System.Threading.TimerCallback(this.ReadSystemInformationInvoke), null, (int)200, Timeout.Infinite);
			}
			catch (Exception clException)
			{
				// Any failure during construction, including in the Commissioner set-up, is
				// rethrown as a GUIException with the original as its inner exception.
				throw new GUIException("Could not instance the page SystemState!", clException);
			}

		}

        protected override void OnActivated(EventArgs e)
        {
            // Set each time the page becomes active; it stays set until a system button requests
            // another page.
            Program.boCommissioningInProgress = true;

            base.OnActivated(e);
        }

		private void clSystemButton_ChangePage(object clSender)
		{
            // Clears the flag set in OnActivated; the sender is not used.
            Program.boCommissioningInProgress = false;
		}
		
		#region Callback methods

		// System information completed
		private void SystemInformationCompleted(SystemInformation clSystemInformation)
		{
			// Update dialog and close it
			if (m_clDialogProgress != null)
			{
				// Closing the dialog ends its ShowDialog loop in ReadSystemInformation; nulling
				// the field makes any later progress or exception callback leave it alone.
				m_clDialogProgress.Close();
				m_clDialogProgress = null;
			}

			// Receive the system information
			this.m_clSystemInformation = clSystemInformation;

			// Update GUI
			this.UpdateSystemInformation();
		}

		private void clCommissioner_OnSystemInformationCompleted(SystemInformation clSystemInformation)
		{
			SystemInformationCompletedDelegate clSystemInformationCompletedDelegate
				= new SystemInformationCompletedDelegate(SystemInformationCompleted);

			// The event may arrive off the UI thread, so the work is posted; BeginInvoke returns
			// at once, so the Commissioner is not held while the lists update.
			this.BeginInvoke(clSystemInformationCompletedDelegate, new object[] { clSystemInformation });
		}
		
		// System information progress
		private void SystemInformationProgressIndication(byte bProgressValue)
		{
			if (m_clDialogProgress != null)
			{
				// The byte is handed to the dialog unchanged; updates that arrive after completion
				// find the field null and are dropped.
				m_clDialogProgress.bValue = bProgressValue;
			}
		}

		private void clCommissioner_OnSystemInformationProgressIndication(byte bProgressValue)
		{
			SystemInformationProgressIndicationDelegate clSystemInformationProgressIndicationDelegate
				= new SystemInformationProgressIndicationDelegate(SystemInformationProgressIndication);
			
			this.BeginInvoke(clSystemInformationProgressIndicationDelegate, new object[] { bProgressValue });
		}
		
		// Exception occured
		private void ExceptionOccured(Exception clException)
		{
			// Close the progress dialog if opened
			if (m_clDialogProgress != null)
			{
				m_clDialogProgress.Close();
				m_clDialogProgress = null;
			}

			// Logged before the message box, because the box is modal and blocks this UI call
			// until it is dismissed.
			Program.LogException(clException);

            Touch2MessageBox.Show(clException.Message, MessageBoxButtons.OK);
		}
		
		private void clCommissioner_OnExceptionOccured(Exception clException)
		{
			ExceptionOccuredDelegate clExceptionOccuredDelegate
				= new ExceptionOccuredDelegate(ExceptionOccured);

			// Same posting as the other handlers, with the exception carried as the single
			// argument.
			this.BeginInvoke(clExceptionOccuredDelegate, new object[] { clException });
		}
		
		#endregion
		
		#region Initialization

		private void InstantiateButtonBitmaps()
		{
		}

		private void GenerateControls()
		{
			Point clListViewPoint;
			Size clListViewSize;
			
			ColumnHeader clColumnHeaderMemoryType;
			ColumnHeader clColumnHeaderSize;
			ColumnHeader clColumnHeaderFree;

			clColumnHeaderMemoryType = new ColumnHeader();
			clColumnHeaderSize = new ColumnHeader();
			clColumnHeaderFree = new ColumnHeader();

            clColumnHeaderMemoryType.Text = GUI.clGeneralSettings.strColumnTitleMemoryType;
            clColumnHeaderSize.Text = GUI.clGeneralSettings.strColumnTitleSize;
            clColumnHeaderFree.Text = GUI.clGeneralSettings.strColumnTitleFree;

            // Landscape places the hardware list at y = 101 and portrait at y = 185, both 100 px
            // tall; the landscape column widths add up to 250 + 125 + 125 = 500.
            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                clListViewPoint = new Point(15 + GUI.cwFunctionBorderRight, 101);
                clListViewSize = new Size(515 - GUI.cwFunctionBorderRight, 100);

                clColumnHeaderMemoryType.Width = 250;
                clColumnHeaderSize.Width = 125;
                clColumnHeaderFree.Width = 125;
            }
            else
            {
                clListViewPoint = new Point(15 + GUI.cwFunctionBorderRight, 185);
                clListViewSize = new Size(443 - GUI.cwFunctionBorderRight, 100);

                clColumnHeaderMemoryType.Width = 200;
                clColumnHeaderSize.Width = 117;
                clColumnHeaderFree.Width = 116;
            }

			m_clListViewHardwareInfo = new GUIListView(this, null, clListViewPoint, clListViewSize);

			// The size and free-space columns are right-aligned so their values line up at the
			// right edge.
			clColumnHeaderSize.TextAlign = HorizontalAlignment.Right;
			clColumnHeaderFree.TextAlign = HorizontalAlignment.Right;

			m_clListViewHardwareInfo.Font = GUI.CreateFont(FontSizeAndStyle.Medium);
			m_clListViewHardwareInfo.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			m_clListViewHardwareInfo.Columns.Add(clColumnHeaderMemoryType);
			m_clListViewHardwareInfo.Columns.Add(clColumnHeaderSize);
			m_clListViewHardwareInfo.Columns.Add(clColumnHeaderFree);

            // New header objects are made for the software list; the variables are reused, but the
            // first list keeps the headers already added to it.
            clColumnHeaderMemoryType = new ColumnHeader();
            clColumnHeaderSize = new ColumnHeader();
            clColumnHeaderFree = new ColumnHeader();

            clColumnHeaderMemoryType.Text = GUI.clGeneralSettings.strColumnTitleFile;
            clColumnHeaderSize.Text = GUI.clGeneralSettings.strColumnTitleVersion;
            clColumnHeaderFree.Text = GUI.clGeneralSettings.strColumnTitleDate;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // The software list starts 15 px below the hardware list and runs down to the
                // bottom border. In landscape that is y = 101 + 100 + 15 = 216, with a height of
                // cwScreenHeight − cwMainBorderBottom − 216.
                clListViewPoint = new Point(15 + GUI.cwFunctionBorderRight, m_clListViewHardwareInfo.Location.Y + m_clListViewHardwareInfo.Height + 15);
                clListViewSize = new Size(768 - GUI.cwFunctionBorderRight, GUI.cwScreenHeight - GUI.cwMainBorderBottom - clListViewPoint.Y);

                clColumnHeaderMemoryType.Width = 300;
                clColumnHeaderSize.Width = 220;
                clColumnHeaderFree.Width = 210;
            }
            else
            {
                clListViewPoint = new Point(15 + GUI.cwFunctionBorderRight, m_clListViewHardwareInfo.Location.Y + m_clListViewHardwareInfo.Height + 15);
                clListViewSize = new Size(443 - GUI.cwFunctionBorderRight, GUI.cwScreenHeight - GUI.cwMainBorderBottom - clListViewPoint.Y);

                clColumnHeaderMemoryType.Width = 250;
                clColumnHeaderSize.Width = 160;
                clColumnHeaderFree.Width = 210;
            }

			this.m_clListViewSoftwareInfo = new GUIListView(this, null, clListViewPoint, clListViewSize);

			m_clListViewSoftwareInfo.Font = GUI.CreateFont(FontSizeAndStyle.Medium);
			m_clListViewSoftwareInfo.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			m_clListViewSoftwareInfo.Columns.Add(clColumnHeaderMemoryType);
			m_clListViewSoftwareInfo.Columns.Add(clColumnHeaderSize);
			m_clListViewSoftwareInfo.Columns.Add(clColumnHeaderFree);

            this.Controls.Add(this.m_clListViewHardwareInfo);
			this.Controls.Add(this.m_clListViewSoftwareInfo);
		}

		private void UpdateSystemInformation()
		{
			ListViewItem clListViewItem;

			string strType;

			// Only items are cleared, so the column headers built in GenerateControls stay; a
			// second update replaces all rows.
			m_clListViewHardwareInfo.Items.Clear();

            foreach (SystemInformation.HardwareEntry clHardwareEntry in m_clSystemInformation.clHardwareEntries)
			{
				clListViewItem = new ListViewItem();
				
                strType = clHardwareEntry.strType;

                // Any type other than these two leaves the first column empty, while its size and
                // free columns are still filled.
                if (strType == "flashcard")
                {
                    clListViewItem.Text = GUI.clGeneralSettings.strTextFlashcard;
                }
                else if (strType == "harddisk")
                {
                    clListViewItem.Text = GUI.clGeneralSettings.strTextHarddisk;
                }

				// Total size and then free space become the second and third columns, matching the
				// header order.
				clListViewItem.SubItems.Add(new ListViewItem.ListViewSubItem().Text = clHardwareEntry.strSizeTotal);
				clListViewItem.SubItems.Add(new ListViewItem.ListViewSubItem().Text = clHardwareEntry.strSizeFree);

				m_clListViewHardwareInfo.Items.Add(clListViewItem);
			}

			m_clListViewSoftwareInfo.Items.Clear();

            foreach (SystemInformation.SoftwareEntry clSoftwareEntry in m_clSystemInformation.clSoftwareEntries)
			{
                // The file name is the first column; version and time stamp follow in header
                // order.
                clListViewItem = new ListViewItem(clSoftwareEntry.strFile);
                clListViewItem.SubItems.Add(clSoftwareEntry.strVersion);
                clListViewItem.SubItems.Add(clSoftwareEntry.strTimeStamp);
 
				m_clListViewSoftwareInfo.Items.Add(clListViewItem);
			}
		}

		#endregion
		
		#region Private methods
		
		private void ReadSystemInformationInvoke(Object clState)
		{
			// Runs on the timer thread; BeginInvoke is the only form member touched here.
			ReadSystemInformationDelegate clReadSystemInformationDelegate = new ReadSystemInformationDelegate(ReadSystemInformation);

			this.BeginInvoke(clReadSystemInformationDelegate);
		}

		private void ReadSystemInformation()
		{
			// The dialog is assigned before the request so that callbacks queued during or after
			// GetSystemInformation find it. These callbacks run only when the UI thread pumps
			// messages, which the modal loop of ShowDialog does, and completion or an exception
			// closes the dialog from there.
			m_clDialogProgress = new DialogProgress(GUI.clGeneralSettings.strCaptionReadingSystemInformation);

			m_clCommissioner.GetSystemInformation();

			m_clDialogProgress.ShowDialog();
		}
            
		#endregion
    }
}

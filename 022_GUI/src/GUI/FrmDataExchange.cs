/*
 * Lets the user copy configuration (commissioning) data and slideshow pictures between the device
 * and a folder picked in a tree view of the USB stick. A Commissioner does the copying and reports
 * back through events. Each button handler sets the success and abort texts, clears the shared
 * error flag, creates a progress dialog, sets m_enState and starts one Commissioner operation.
 * Every Commissioner and FileManagerProxy event handler only calls BeginInvoke on a second method,
 * so dialog and state changes run on the form's thread. The completion methods read m_enState and
 * m_boDownloadUploadError to pick the message; a configuration read ends in a watchdog call,
 * sometimes after an XScale software copy through FileManagerProxy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DeviceSettings;
using System.IO;

using GUIControls;

using Configuration;
using Commissioning;
using SystemInformation = Commissioning.SystemInformation;

namespace GUI
{
	/// <summary>
	/// Page for exchanging commissioning data and slideshow pictures with a USB stick.
	/// </summary>
	public class FrmDataExchange : BasePage
	{
		#region private member

        /// <summary>
        /// Container for designer-created components; Dispose releases it when the form is
        /// disposed.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Holds the single 24x24 icon loaded in InitializeComponent; the tree view uses it as
        /// image index 0 for its nodes.
        /// </summary>
        private ImageList m_clIconList;

		private GUIButton m_clButtonReadConfiguration;
		private GUIButton m_clButtonWriteConfiguration;

		private GUIButton m_clButtonReadDiaShow;
		private GUIButton m_clButtonWriteDiaShow;

		/// <summary>
		/// Progress dialog of the running operation, or null when none is open. Each path that ends
		/// an operation closes it and sets it back to null, and the progress methods test for null,
		/// so a progress event arriving after that changes nothing.
		/// </summary>
		private DialogProgress m_clProgress;

		private GUITreeView		m_clTreeView;
		/// <summary>
		/// Fills m_clTreeView with the USB stick folders and scans subfolders when a node is
		/// selected; it is created only after the tree view exists.
		/// </summary>
		private DirectoryBrowser m_clDirectoryBrowser;

        /// <summary>
        /// Which operation is running. The completion methods need it because the slideshow and
        /// configuration operations share the texts, the progress dialog and the error flag.
        /// </summary>
        private enum State { Idle, ReadCommissioningData, WriteCommissioningData, ReadDiaShow, WriteDiaShow };
        private State m_enState;

        /// <summary>
        /// Titles that the button handlers set and the matching progress methods write into the
        /// dialog, so one dialog can show whichever kind of progress is currently reported.
        /// </summary>
        private string m_strCaptionCommissiongDataProgress;
        private string m_strCaptionDiaShowProgress;
        private string m_strCaptionSystemInformationProgress;

        /// <summary>
        /// Handler instances attached to the Commissioner events in the constructor.
        /// </summary>
        private Commissioner.CommissioningDataCompletedEventHandler m_clCommissioningDataCompleteDelegate;
        private Commissioner.CommissioningDataProgressIndicationEventHandler m_clCommissioningDataProgressIndicationDelegate;
        private Commissioner.ExceptionOccuredEventHandler m_clExceptionOccuredDelegate;

        private Commissioner.DiaShowProgressIndicationEventHandler m_clDiaShowProgressIndicationDelegate;
        private Commissioner.DiaShowCompletedEventHandler m_clDiaShowCompletedDelegate;

        private Commissioner.SystemInformationProgressIndicationEventHandler m_clSystemInformationProgressIndicationDelegate;
        private Commissioner.SystemInformationCompletedEventHandler m_clSystemInformationCompletedDelegate;

        private FileManagerProxy m_clFileManager;

        Commissioner m_clCommissioner = null;
        
        /// <summary>
        /// Success and abort texts of the current operation; the completion methods show the first
        /// and OnExceptionInvoke shows the second.
        /// </summary>
        private string m_strActionComplete;
        private string m_strActionAborted;
        /// <summary>
        /// Set when an exception hits the current operation, so the completion methods skip the
        /// success message; they clear it again afterwards.
        /// </summary>
        private bool m_boDownloadUploadError;

        /// <summary>
        /// Signatures that BeginInvoke uses to run the matching method on the form's thread.
        /// </summary>
        private delegate void OperationCompletedInvokation();
        private delegate void OnExceptionInvokation (Exception clException);
        private delegate void SystemInformationCompletedDelegate (SystemInformation clSystemInformation);
        private delegate void SystemInformationProgressIndicationDelegate(byte bProgressValue);
        private delegate void UpdateProgressBarInvokation(byte bProgress);



		#endregion member

        /// <summary>
        /// Releases the designer components before the base class disposes the form.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDataExchange));
            this.m_clIconList = new System.Windows.Forms.ImageList();
            this.SuspendLayout();
            // 
            // m_clIconList
            // 
            this.m_clIconList.ImageSize = new System.Drawing.Size(24, 24);
            this.m_clIconList.Images.Clear();
            this.m_clIconList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 480);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmDataExchange";
            this.Text = "PageDataExchange";
            this.ResumeLayout(false);

        }
        #endregion
        #region public Methods


		/// <summary>
		/// Builds the page. The Commissioner is initialised and subscribed before the controls
		/// exist, and the window handle is created before the directory browser fills the tree.
		/// </summary>
		public FrmDataExchange(bool boPasswordProtection, UInt16 wUserId):
            base(boPasswordProtection,wUserId)
		{
            // Any failure during construction is rethrown as a GUIException that wraps the
            // original exception.
            try
            {
                // Required Windows Form Kontrollfeld-Initialisierung
                InitializeComponent();


                // Sizes the page to the screen constants, not to the 800x480 designer size.
                this.Width = GUI.cwScreenWidth;
                this.Height = GUI.cwScreenHeight;

				// create and init commissioner
                m_clCommissioner = new Commissioner(GUI.cstrCommissioningDirectory, GUI.cstrStorageCardBaseDirectory,
                    GUI.cstrCommissioningBaseDirectory, LogLevelSettings.enCommissioner);
				// Init runs before any handler is attached, so events it might raise reach no
				// handler on this page.
				m_clCommissioner.Init();

                m_clFileManager = new FileManagerProxy();

                m_clCommissioningDataCompleteDelegate = new Commissioner.CommissioningDataCompletedEventHandler(clCommissioner_OnCommissioningDataCompleted);
                m_clCommissioningDataProgressIndicationDelegate = new Commissioner.CommissioningDataProgressIndicationEventHandler(clCommissioner_OnCommissioningDataProgressIndication);
                m_clExceptionOccuredDelegate = new Commissioner.ExceptionOccuredEventHandler(clCommissioner_OnExceptionOccured);

                m_clDiaShowProgressIndicationDelegate = new Commissioner.DiaShowProgressIndicationEventHandler(clCommissioner_OnDiaShowProgressIndication);
                m_clDiaShowCompletedDelegate = new Commissioner.DiaShowCompletedEventHandler(clCommissioner_OnDiaShowCompleted);

                m_clSystemInformationProgressIndicationDelegate = new Commissioner.SystemInformationProgressIndicationEventHandler(clCommissioner_OnSystemInformationProgressIndication);
                m_clSystemInformationCompletedDelegate = new Commissioner.SystemInformationCompletedEventHandler(clCommissioner_OnSystemInformationCompleted);

                // From here on, progress, completion and exception events of a started operation
                // reach this page.
                m_clCommissioner.OnCommissioningDataCompleted += m_clCommissioningDataCompleteDelegate;
                m_clCommissioner.OnCommissioningDataProgressIndication += m_clCommissioningDataProgressIndicationDelegate;
                m_clCommissioner.OnExceptionOccured += m_clExceptionOccuredDelegate;

                m_clCommissioner.OnDiaShowProgressIndication += m_clDiaShowProgressIndicationDelegate;
                m_clCommissioner.OnDiaShowCompleted += m_clDiaShowCompletedDelegate;

                m_clCommissioner.OnSystemInformationProgressIndication += m_clSystemInformationProgressIndicationDelegate;
                m_clCommissioner.OnSystemInformationCompleted += m_clSystemInformationCompletedDelegate;

                // These events come only from the XScale software copy that CommissioningDataRead
                // starts after a configuration read.
                m_clFileManager.ProgressIndication += new FileManagerProxy.ProgressIndicationDelegate(m_clFileManager_ProgressIndication);
                m_clFileManager.OperationCompleted += new FileManagerProxy.OperationCompletedDelegate(m_clFileManager_OperationCompleted);
                m_clFileManager.ExceptionOccured += new FileManagerProxy.ExceptionOccuredDelegate(m_clFileManager_ExceptionOccured);

				// set position of function button Line
                m_awFunctionPosY = GUI.TwelveElements.cawFunctionPosY;

                // Set Check Password Property
                clFirstSubPage = this;

				// Tag property is used for password checking!
                Page clPageData = new Page();
                clPageData.enParamDesc = ParamDesc.PageInternal;
                Tag = clPageData;

                this.Text = GUI.clGeneralSettings.strCaptionDataExchangeButton;

                #region Interaction

                GenerateInteractionUnits();
				GenerateMainBarControls();
				
				// Hooks ChangePage on each system button so that leaving the page clears
				// Program.boCommissioningInProgress. The exact type check skips controls of types
				// derived from GUISystemButton.
				foreach(Control clControl in this.Controls)
				{
					if(clControl.GetType() == typeof(GUISystemButton))
					{
						GUISystemButton clButton = ((GUISystemButton)clControl);
						clButton.ChangePage += new GUISystemButton.ChangePageDelegate(clSystemButton_ChangePage);
					}
				}
				
				// The window stands from here on, as a form's window does on the device from its construction:
				// the folders read in the background are posted to it before the page is shown.
				CreateHandle();
				// Scans the selected node when the user picks it, so subfolders load on demand.
				m_clTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(m_clTreeView_AfterSelect);
				m_clDirectoryBrowser = new DirectoryBrowser(m_clTreeView, GUI.clGeneralSettings.strCaptionUSBStick);
                // Fills the tree with the USB stick folders for the first time.
                ReadUSBStickDirectories();
                #endregion Interaction

            }
            catch (Exception e)
            {
                throw new GUIException("Could not instance the page DataExchange!", e);
            }

        }

        /// <summary>
        /// Sets the global commissioning flag each time the page is activated; only
        /// clSystemButton_ChangePage clears it again.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            Program.boCommissioningInProgress = true;
            base.OnActivated(e);
        }

		private void clSystemButton_ChangePage(object clSender)
		{
			Program.boCommissioningInProgress = false;
        }

        /// <summary>
        /// Runs on the form's thread through m_clFileManager_ExceptionOccured and shows and logs an
        /// exception from the XScale copy.
        /// </summary>
        private void FileManagerExceptionOccured(Exception clException)
        {
            Program.ViewAndLogException(clException);
        }
        private void m_clFileManager_ExceptionOccured(Exception clException)
        {
            this.BeginInvoke(new FileManagerProxy.ExceptionOccuredDelegate(FileManagerExceptionOccured), new object[] { clException });
        }

        /// <summary>
        /// Runs once the XScale software copy has finished: it tells the Commissioner the update is
        /// done, shows the configuration-read message and then calls WatchdogForce with true,
        /// whereas CommissioningDataRead's other paths pass false.
        /// </summary>
        private void FileManagerOperationCompleted()
        {
            m_clCommissioner.UpdateFirmwareXscaleDone();

            // show Configuration Read and Reboot
            Touch2MessageBox.Show(GUI.clGeneralSettings.strTextConfigurationReadReboot, MessageBoxButtons.OK, 10, DialogResult.OK);

            // execute watchdog
            Program.WatchdogForce(true);
        }
        private void m_clFileManager_OperationCompleted()
        {
            this.BeginInvoke(new FileManagerProxy.OperationCompletedDelegate(FileManagerOperationCompleted));
        }

        /// <summary>
        /// Updates the configuration-read progress dialog, which CommissioningDataRead leaves open,
        /// and retitles it for the firmware copy.
        /// </summary>
        private void FileManagerProgressIndication(Byte bProgress)
        {
            if (m_clProgress != null)
            {
                m_clProgress.strCaption = GUI.clGeneralSettings.strTextCopyApplicationFirmware;
                m_clProgress.bValue = bProgress;
            }
        }
        private void m_clFileManager_ProgressIndication(Byte bProgress)
        {

            this.BeginInvoke(new FileManagerProxy.ProgressIndicationDelegate(FileManagerProgressIndication), new object[] { bProgress });
        }

        /// <summary>
        /// A completed system-information step causes no visible action on this page; only its
        /// progress is shown.
        /// </summary>
        private void SystemInformationCompleted(SystemInformation clSystemInformation)
        {
        }
        private void clCommissioner_OnSystemInformationCompleted(SystemInformation clSystemInformation)
        {
            this.BeginInvoke(new SystemInformationCompletedDelegate(SystemInformationCompleted), new object[] { clSystemInformation });
        }
            
        /// <summary>
        /// Shows system-information progress under the caption that the configuration read or write
        /// handler chose.
        /// </summary>
        private void SystemInformationProgressIndication(byte bProgressValue)
        {
            if (m_clProgress != null)
            {
                m_clProgress.strCaption = m_strCaptionSystemInformationProgress;
                m_clProgress.bValue = bProgressValue;
            }
        }

        private void clCommissioner_OnSystemInformationProgressIndication(byte bProgressValue)
        {
            this.BeginInvoke(new SystemInformationProgressIndicationDelegate(SystemInformationProgressIndication), new object[] { bProgressValue });
        }

        private void clCommissioner_OnDiaShowCompleted()
        {
            this.BeginInvoke(new OperationCompletedInvokation(DiaShowCompleted), null);
        }

        private void clCommissioner_OnDiaShowProgressIndication(byte bProgressValue)
        {
            this.BeginInvoke(new UpdateProgressBarInvokation(DiaShowProgressIndication), new object[] { bProgressValue });
        }

		/// <summary>
		/// Lets the directory browser scan the chosen node and expand it.
		/// </summary>
		private void m_clTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			m_clDirectoryBrowser.ScanAndExpandNode(e.Node);
		}

        #endregion

		#region private Methods
		/// <summary>
		/// Creates the four buttons and the tree view. Placement depends on orientation: in
		/// landscape the buttons go to 0,0 through 0,3 and the tree to 0,1; in portrait the buttons
		/// go to 0,4, 0,5, 1,4 and 1,5 and the tree to 0,0.
		/// </summary>
		private void GenerateInteractionUnits()
		{
			//Read Configuration
			Configuration.TButton clButton_Read_Configuration = new Configuration.TButton();
			clButton_Read_Configuration.enParamDesc = ParamDesc.Button;
			clButton_Read_Configuration.boVisible = true;
			clButton_Read_Configuration.enFunction = ButtonFunction.Generic;
			clButton_Read_Configuration.enControlPhilosophy = ButtonControlPhilosophy.OneButton;
			clButton_Read_Configuration.enViewMode = ViewMode.Symbol;
            clButton_Read_Configuration.wSymbolButtonOnFileRef = 1;
            clButton_Read_Configuration.strCaption = GUI.clGeneralSettings.strCaptionReadCommissioningButton;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
                m_clButtonReadConfiguration = (GUIButton)CreateInteractionUnit(0, 0, clButton_Read_Configuration, false);
            else
                m_clButtonReadConfiguration = (GUIButton)CreateInteractionUnit(0, 4, clButton_Read_Configuration, false);

			m_clButtonReadConfiguration.Click += new EventHandler(clButtonReadConfiguration_Click);

            // The read descriptor is used again for the write button, changing only its caption.
            clButton_Read_Configuration.strCaption = GUI.clGeneralSettings.strCaptionWriteConfigurationButton;
            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
                m_clButtonWriteConfiguration = (GUIButton)CreateInteractionUnit(0, 1, clButton_Read_Configuration, false);
            else
                m_clButtonWriteConfiguration = (GUIButton)CreateInteractionUnit(0, 5, clButton_Read_Configuration, false);
			m_clButtonWriteConfiguration.Click += new EventHandler(m_clButtonWriteConfiguration_Click);
				
			//Read DiaShow
			Configuration.TButton clButton_Read_DiaShow = new Configuration.TButton();
			clButton_Read_DiaShow.enParamDesc = ParamDesc.Button;
			clButton_Read_DiaShow.boVisible = true;
			clButton_Read_DiaShow.enFunction = ButtonFunction.Generic;
			clButton_Read_DiaShow.enControlPhilosophy = ButtonControlPhilosophy.OneButton;
			clButton_Read_DiaShow.enViewMode = ViewMode.Symbol;
            clButton_Read_DiaShow.wSymbolButtonOnFileRef = 1;
            clButton_Read_DiaShow.strCaption = GUI.clGeneralSettings.strCaptionReadDiashowButton;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
                m_clButtonReadDiaShow = (GUIButton)CreateInteractionUnit(0, 2, clButton_Read_DiaShow, false);
            else
                m_clButtonReadDiaShow = (GUIButton)CreateInteractionUnit(1, 4, clButton_Read_DiaShow, false);

            m_clButtonReadDiaShow.Click += new EventHandler(m_clButtonReadDiaShow_Click);

			//Write DiaShow
			Configuration.TButton clButton_Write_DiaShow = new Configuration.TButton();
			clButton_Write_DiaShow.enParamDesc = ParamDesc.Button;
			clButton_Write_DiaShow.boVisible = true;
			clButton_Write_DiaShow.enFunction = ButtonFunction.Generic;
			clButton_Write_DiaShow.enControlPhilosophy = ButtonControlPhilosophy.OneButton;
			clButton_Write_DiaShow.enViewMode = ViewMode.Symbol;
            clButton_Write_DiaShow.wSymbolButtonOnFileRef = 1;
            clButton_Write_DiaShow.strCaption = GUI.clGeneralSettings.strCaptionWriteDiashowButton;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
                m_clButtonWriteDiaShow = (GUIButton)CreateInteractionUnit(0, 3, clButton_Write_DiaShow, false);
            else
                m_clButtonWriteDiaShow = (GUIButton)CreateInteractionUnit(1, 5, clButton_Write_DiaShow, false);

			m_clButtonWriteDiaShow.Click += new EventHandler(m_clButtonWriteDiaShow_Click);

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
                m_clTreeView = new GUITreeView(this, GUI.clGeneralSettings.strCaptionDestinationSourcePath, 0, 1, 2, 4, false);
            else
                m_clTreeView = new GUITreeView(this, GUI.clGeneralSettings.strCaptionDestinationSourcePath, 0, 0, 2, 4, false);

			// Every tree node uses the single icon at index 0.
			m_clTreeView.ImageList = m_clIconList; 
			m_clTreeView.ImageIndex = 0;
			
			Controls.Add(m_clTreeView);

		}

		/// <summary>
		/// Starts writing the slideshow pictures to the selected USB folder. An exception thrown
		/// while starting sets the error flag, closes the dialog and shows the not-written message.
		/// </summary>
		private void m_clButtonWriteDiaShow_Click(object sender, EventArgs e)
		{
            try
            {
                m_strActionComplete = GUI.clGeneralSettings.strTextDiaShowPicturesStored;
                m_strActionAborted = GUI.clGeneralSettings.strTextDiashowNotWritten;

                m_strCaptionDiaShowProgress = GUI.clGeneralSettings.strCaptionWriteDiashowButton;

                m_boDownloadUploadError = false;

                m_clProgress = new DialogProgress(GUI.clGeneralSettings.strCaptionWriteDiashowButton);

                // The USB stick caption in the node path is replaced by "Hard Disk". Selecting
                // only the root node therefore gives exactly "Hard Disk", and the next check
                // rejects it. If no node is selected, SelectedNode is null and the catch below
                // handles the exception.
                string strDirectory = m_clTreeView.SelectedNode.FullPath;
                strDirectory = strDirectory.Replace(GUI.clGeneralSettings.strCaptionUSBStick, "Hard Disk");

                if (strDirectory == "Hard Disk")
                {
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidDestinationPath,
                        MessageBoxButtons.OK);
                    return;

                }
                
                // A folder that already holds files needs confirmation, and Cancel starts nothing.
                // On OK the dialog is not opened here; the first slideshow progress event opens
                // it.
                if (Directory.GetFiles(strDirectory).Length != 0)
                {
                    DialogResult enResult = Touch2MessageBox.Show(GUI.clGeneralSettings.strTextDestinationPathNotEmpty, MessageBoxButtons.OKCancel);

                    if (enResult == DialogResult.OK)
                    {
                        m_enState = State.WriteDiaShow;

                        m_clCommissioner.DiaShowUpload(strDirectory);

                        Program.StopStandByTimer();
                    }
                }
                else
                {
                    m_enState = State.WriteDiaShow;

                    m_clCommissioner.DiaShowUpload(strDirectory);

                    Program.StopStandByTimer();

                    // ShowDialog is modal and returns only after a completion or exception method
                    // closes the dialog; those methods run through BeginInvoke inside its message
                    // loop.
                    m_clProgress.ShowDialog();
                }
            }
            catch (Exception)
            {
                m_boDownloadUploadError = true;
                
                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }

                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextDiashowNotWritten, 
                                MessageBoxButtons.OK);
            }
		}

        /// <summary>
        /// Starts reading slideshow pictures from the selected folder once the user accepts the
        /// resolution warning; No does nothing. The root node is not rejected here, and the dialog
        /// is opened by the first progress event.
        /// </summary>
        private void m_clButtonReadDiaShow_Click(object sender, EventArgs e)
        {
            try
            {

                DialogResult enResult = Touch2MessageBox.Show(GUI.clGeneralSettings.strTextDiaShowResolutionWarning, MessageBoxButtons.YesNo);

                if (enResult == DialogResult.Yes)
                {
                    m_strActionComplete = GUI.clGeneralSettings.strTextDiaShowReadSuccesfully;
                    m_strActionAborted = GUI.clGeneralSettings.strTextDiashowNotRead;

                    m_boDownloadUploadError = false;

                    m_strCaptionDiaShowProgress = GUI.clGeneralSettings.strCaptionReadDiashowButton;

                    m_clProgress = new DialogProgress(GUI.clGeneralSettings.strCaptionReadDiashowButton);

                    string strDirectory = m_clTreeView.SelectedNode.FullPath;
                    strDirectory = strDirectory.Replace(GUI.clGeneralSettings.strCaptionUSBStick, "Hard Disk");

                    m_enState = State.ReadDiaShow;

                    m_clCommissioner.DiaShowDownload(strDirectory);

                    Program.StopStandByTimer();



                }
            }
            catch (Exception)
            {
                m_boDownloadUploadError = true;

                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }

                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextDiashowNotRead,
                                MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Starts writing the configuration to the selected USB folder. Titles for all three
        /// progress kinds are set, so whichever kind the Commissioner reports during the upload
        /// gets a caption.
        /// </summary>
        private void m_clButtonWriteConfiguration_Click(object sender, EventArgs e)
        {
            try
            {
                m_strActionComplete = GUI.clGeneralSettings.strTextConfigurationWrittenToUsb;
                m_strActionAborted = GUI.clGeneralSettings.strTextConfigurationNotWritten;

                m_boDownloadUploadError = false;

                m_strCaptionCommissiongDataProgress = GUI.clGeneralSettings.strCaptionWriteConfigurationButton;
                m_strCaptionDiaShowProgress = GUI.clGeneralSettings.strCaptionWriteDiashowButton;
                m_strCaptionSystemInformationProgress = GUI.clGeneralSettings.strCaptionWritingSystemInformation;

                m_clProgress = new DialogProgress(GUI.clGeneralSettings.strCaptionWriteConfigurationButton);

                string strDirectory = m_clTreeView.SelectedNode.FullPath;
                strDirectory = strDirectory.Replace(GUI.clGeneralSettings.strCaptionUSBStick, "Hard Disk");

                if (strDirectory == "Hard Disk")
                {
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidDestinationPath,
                                    MessageBoxButtons.OK);

                    return;
                }

                    // Same confirmation rule as the slideshow write: a folder that already holds
                    // files needs OK, and on that branch the first progress event opens the
                    // dialog.
                    if (Directory.GetFiles(strDirectory).Length != 0)
                    {

                        DialogResult enResult = Touch2MessageBox.Show(GUI.clGeneralSettings.strTextDestinationPathNotEmpty, MessageBoxButtons.OKCancel);

                        if (enResult == DialogResult.OK)
                        {
                            m_enState = State.WriteCommissioningData;

                            m_clCommissioner.CommissioningDataUpload(strDirectory);

                            Program.StopStandByTimer();


                        }
                    }
                    else
                    {
                        m_enState = State.WriteCommissioningData;

                        m_clCommissioner.CommissioningDataUpload(strDirectory);

                        Program.StopStandByTimer();

                        m_clProgress.ShowDialog();
                    }
            }
            catch (Exception)
            {
                // This catch also resets the state to Idle before closing the dialog and
                // reporting.
                m_enState = State.Idle;
                m_boDownloadUploadError = true;

                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }

                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextConfigurationNotWritten,
                                MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Rebuilds the tree from the USB stick through the directory browser.
        /// </summary>
        private void ReadUSBStickDirectories()
		{
			TreeNode clNewNode = new TreeNode(GUI.clGeneralSettings.strCaptionUSBStick);

			m_clDirectoryBrowser.UpdateTreeView();
		}

        /// <summary>
        /// Updates the caption and value. If the dialog is not yet visible, it is shown modally, so
        /// this call blocks until the dialog closes while later progress events run inside its
        /// loop.
        /// </summary>
        private void CommissioningDataProgressIndication(byte bProgressValue)
        {
            if (m_clProgress != null)
            {
                m_clProgress.strCaption = m_strCaptionCommissiongDataProgress;
                m_clProgress.bValue = bProgressValue;

                if (!m_clProgress.Visible)
                    m_clProgress.ShowDialog();
            }
        }

        /// <summary>
        /// Same pattern as CommissioningDataProgressIndication, but with the slideshow caption.
        /// </summary>
        private void DiaShowProgressIndication(byte bProgressValue)
        {
            if (m_clProgress != null)
            {
                m_clProgress.strCaption = m_strCaptionDiaShowProgress;
                m_clProgress.bValue = bProgressValue;
                if (!m_clProgress.Visible)
                    m_clProgress.ShowDialog();
            }
        }

        private void clCommissioner_OnCommissioningDataProgressIndication(byte bProgressValue)
        {
            this.BeginInvoke(new UpdateProgressBarInvokation(CommissioningDataProgressIndication), new object[] { bProgressValue });
        }

		/// <summary>
		/// Sets the error flag so the later completion event shows no success message, closes the
		/// dialog, logs the exception and shows the abort text of the current operation. m_enState
		/// is left unchanged for the completion method.
		/// </summary>
		private void OnExceptionInvoke(Exception clException)
		{
            m_boDownloadUploadError = true;

            if (m_clProgress != null)
            {
                m_clProgress.Close();
                m_clProgress = null;
            }

            Program.LogException(clException);

            Touch2MessageBox.Show(m_strActionAborted, MessageBoxButtons.OK);
		}

		private void clCommissioner_OnExceptionOccured(Exception clException)
		{
			this.BeginInvoke(new OnExceptionInvokation(OnExceptionInvoke), new object[] { clException });
		}

        /// <summary>
        /// Ends a slideshow run on the form's thread. It closes the dialog only if the state is a
        /// slideshow state, and it sets the state to Idle before the message check.
        /// </summary>
        private void DiaShowCompleted()
        {
            if (m_enState == State.ReadDiaShow || m_enState == State.WriteDiaShow)
            {

                m_enState = State.Idle;

                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }
            }

            
            // On error the flag is cleared here for a slideshow run only; a configuration run
            // keeps it for CommissioningDataCompleted. The error message has already been shown
            // by OnExceptionInvoke.
            if (!m_boDownloadUploadError)
            {
                // Example: in a slideshow write the state has just become Idle, so the success
                // text appears. In a configuration write the state is still
                // WriteCommissioningData, so nothing is shown here and CommissioningDataCompleted
                // reports instead.
                if (m_enState != State.WriteCommissioningData)
                    Touch2MessageBox.Show(m_strActionComplete, MessageBoxButtons.OK);
            }
            else if (m_enState != State.WriteCommissioningData && m_enState != State.ReadCommissioningData)
                m_boDownloadUploadError = false;
        }

        /// <summary>
        /// Ends a configuration operation. A write closes the dialog and either shows the success
        /// text or clears the error flag; any other state is treated as a read and handed to
        /// CommissioningDataRead. The state is Idle afterwards in both cases.
        /// </summary>
        private void CommissioningDataCompleted()
        {
            if (m_enState == State.WriteCommissioningData)
            {

                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }

                if (!m_boDownloadUploadError)
                    Touch2MessageBox.Show(m_strActionComplete, MessageBoxButtons.OK);
                else
                    m_boDownloadUploadError = false;
            }
            else
            {
                CommissioningDataRead();
            }

            m_enState = State.Idle;

        }

        private void clCommissioner_OnCommissioningDataCompleted()
        {
            this.BeginInvoke(new OperationCompletedInvokation(CommissioningDataCompleted), null);
        }

		/// <summary>
		/// Starts reading the configuration from the selected folder, but only if the directory
		/// browser finds parameterization data there; otherwise it shows the no-valid-configuration
		/// message.
		/// </summary>
		private void clButtonReadConfiguration_Click(object sender, EventArgs e)
		{
			try
			{
                m_strActionComplete = GUI.clGeneralSettings.strTextConfigurationRead;
				m_strActionAborted = GUI.clGeneralSettings.strTextConfiguationNotRead;
                m_boDownloadUploadError = false;

                m_strCaptionCommissiongDataProgress = GUI.clGeneralSettings.strCaptionReadCommissioningButton;
                m_strCaptionSystemInformationProgress = GUI.clGeneralSettings.strCaptionReadingSystemInformation;

                m_clProgress = new DialogProgress(GUI.clGeneralSettings.strCaptionReadCommissioningButton);

                string strDirectory = m_clTreeView.SelectedNode.FullPath;
                strDirectory = strDirectory.Replace(GUI.clGeneralSettings.strCaptionUSBStick, "Hard Disk");

                m_enState = State.ReadCommissioningData;

                if (m_clDirectoryBrowser.boContainsParameterization(strDirectory))
                {
                    // With the extended character set enabled, the configured font file is removed
                    // from the additional-font directory before the download starts.
                    if (GUI.clGeneralSettings.boCharacterSetExtended)
                    {
                        string strFontName = Path.Combine(GUI.cstrAdditionalFontDirectory, GUI.clGeneralSettings.strFontName);
                        FontHandler.RemoveFont(strFontName);
                    }
                 
                    m_clCommissioner.CommissioningDataDownload(strDirectory);

                    Program.StopStandByTimer();

                    // Blocks until CommissioningDataRead or OnExceptionInvoke closes the dialog.
                    m_clProgress.ShowDialog();
                }
                else
                {
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextNoValidConfiguration,
                        MessageBoxButtons.OK);
                }
			}
            catch (Exception clException)
			{
                // Unlike the other button handlers, this catch also logs the exception before
                // reporting it.
                m_boDownloadUploadError = true;
                Program.LogException(clException);

                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }

                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextConfiguationNotRead, 
                                                        MessageBoxButtons.OK);
			}
		}

        /// <summary>
        /// Runs after a configuration read. If there was no error and the Commissioner says an
        /// XScale update is needed, the copy runs and FileManagerOperationCompleted ends the
        /// process; otherwise the read message is shown and the watchdog is forced at once.
        /// </summary>
        private void CommissioningDataRead()
        {
            if (!m_boDownloadUploadError)
            {
                if (m_clCommissioner.boCheckUpdateFirmwareXscaleIsRequired())
                {
                    // A missing source or destination folder only produces a message; the copy
                    // below is still started.
                    if (!Directory.Exists(GUI.cstrPathXScaleSwSource))
                        Touch2MessageBox.Show("Unexpected Exception while copying the XScale Software: The Source Path " + GUI.cstrPathXScaleSwSource + " does not exist!", MessageBoxButtons.OK);

                    if (!Directory.Exists(GUI.cstrPathXScaleSwDestination))
                        Touch2MessageBox.Show("Unexpected Exception while copying the XScale Software: The Destination Path " + GUI.cstrPathXScaleSwDestination + " does not exist!", MessageBoxButtons.OK);

                    DirectoryInfo clSourceDirectory = new DirectoryInfo(GUI.cstrPathXScaleSwSource);
                    DirectoryInfo clDestinationDirectory = new DirectoryInfo(GUI.cstrPathXScaleSwDestination);

                    // The progress dialog stays open here, so FileManagerProgressIndication can
                    // show the copy progress in it.
                    m_clFileManager.Copy(clSourceDirectory, clDestinationDirectory, true, true);
                }
                else //No Update of XScale Software
                {

                    // show Configuration Read and Reboot
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextConfigurationRead, MessageBoxButtons.OK, 10, DialogResult.OK);

                    // execute watchdog
                    Program.WatchdogForce(false);
                }
            }
            else
            {

                // After a failed read the dialog is closed and the watchdog is still forced, with
                // false as for a read without an update.
                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }

                // execute watchdog
                Program.WatchdogForce(false);
            }
        }
		#endregion


	}
}

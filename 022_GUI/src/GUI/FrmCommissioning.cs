using System;
using System.Drawing;
using System.Windows.Forms;
using BcuInterfacing;
using Commissioning;
using Configuration;
using GUIControls;

namespace GUI
{
    /// <summary>
    /// Settings page for commissioning: shows the bus physical address, shows and toggles
    /// programming (learn) mode, and loads a configuration from a directory picked in the tree
    /// view. Program.boCommissioningInProgress is true while the page is active and is cleared
    /// again when a system button changes the page.
    /// </summary>
    public class FrmCommissioning : BasePage
    {
		#region variable decleration

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList m_clIconList;

        private BcuInterface.LearnModeChangedEventHandler m_clLearnModeChangedDelegate;
        private BcuInterface.ResetIndicationEventHandler m_clResetIndicationDelegate;
        private Commissioner.CommissioningDataCompletedEventHandler m_clCommissioningDataCompletedDelegate;
        private Commissioner.CommissioningDataProgressIndicationEventHandler m_clCommissioningDataProgressIndicationDelegate;
        private Commissioner.ExceptionOccuredEventHandler m_clExceptionOccuredEventHandler;                
        private Commissioner.SystemInformationProgressIndicationEventHandler m_clSystemInformationProgressIndicationDelegate;
        private Commissioner.SystemInformationCompletedEventHandler m_clSystemInformationCompletedDelegate;

        // contols     
        private GUIValueView m_clPhysicalAddress;
        private GUIBoolState m_clLearnMode;
        private GUITreeView m_clTreeView;
		private GUIButton m_clButtonReadConfiguration;        
        
		private DialogProgress m_clProgress;

        private DirectoryBrowser m_clDirectoryBrowser;
		private FileManagerProxy m_clFileManager;
		#endregion

        private Commissioner m_clCommissioner;
        private bool m_boDownloadCommissioningDataError;

        /// <summary>
        /// Clean up any resources being used.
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

            // Remove the event handlers
            Program.clBcuInterface.OnLearnModeChanged -= m_clLearnModeChangedDelegate;
            Program.clBcuInterface.OnResetIndication  -= m_clResetIndicationDelegate;

            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmCommissioning));
            this.m_clIconList = new System.Windows.Forms.ImageList();
            this.SuspendLayout();
            // 
            // m_clIconList
            // 
            this.m_clIconList.ImageSize = new System.Drawing.Size(24, 24);
            this.m_clIconList.Images.Clear();
            this.m_clIconList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
            // 
            // FrmCommissioning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 480);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmCommissioning";
            this.Text = "Page Commissioning";
            this.ResumeLayout(false);

		}
		#endregion

		#region constructor and destructor

		/// <summary>
		/// Every failure during construction is wrapped in a GUIException, so a caller sees a
		/// single exception type whichever step failed.
		/// </summary>
		public FrmCommissioning(bool boPasswordProtection, ushort wUserId)
			: base(boPasswordProtection, wUserId)
		{
			try
			{
				InitializeComponent();

				Width = GUI.cwScreenWidth;
				Height = GUI.cwScreenHeight;


                // Init runs before any event handler is attached, so events it raises during setup
                // do not reach this page.
                m_clCommissioner = new Commissioner(GUI.cstrCommissioningDirectory, GUI.cstrStorageCardBaseDirectory,                                                
                                                    GUI.cstrCommissioningBaseDirectory, LogLevelSettings.enCommissioner);
                m_clCommissioner.Init();

                // Event Handler Delegates
                m_clLearnModeChangedDelegate = new BcuInterface.LearnModeChangedEventHandler(clMSPInterface_OnLearnModeChanged);
                m_clResetIndicationDelegate  = new BcuInterface.ResetIndicationEventHandler(clMSPInterface_OnResetIndication);
                m_clCommissioningDataCompletedDelegate = new Commissioner.CommissioningDataCompletedEventHandler(clCommissioner_OnCommissioningDataCompleted);
                m_clCommissioningDataProgressIndicationDelegate = new Commissioner.CommissioningDataProgressIndicationEventHandler(clCommissioner_OnCommissioningDataProgressIndication);
                m_clExceptionOccuredEventHandler = new Commissioner.ExceptionOccuredEventHandler(clCommissioner_OnExceptionOccured);                
                m_clSystemInformationProgressIndicationDelegate = new Commissioner.SystemInformationProgressIndicationEventHandler(clCommissioner_OnSystemInformationProgressIndication);
                m_clSystemInformationCompletedDelegate          = new Commissioner.SystemInformationCompletedEventHandler(clCommissioner_OnSystemInformationCompleted);



                // register new event handlers
                m_clFileManager = new FileManagerProxy();

                // The BCU events fire on a non-UI thread; the handlers marshal back with Invoke
                // before touching any control.
                Program.clBcuInterface.OnLearnModeChanged  += m_clLearnModeChangedDelegate;
                Program.clBcuInterface.OnResetIndication   += m_clResetIndicationDelegate;
                m_clCommissioner.OnCommissioningDataCompleted += m_clCommissioningDataCompletedDelegate;
                m_clCommissioner.OnCommissioningDataProgressIndication += m_clCommissioningDataProgressIndicationDelegate;
                m_clCommissioner.OnExceptionOccured += m_clExceptionOccuredEventHandler;
                m_clCommissioner.OnSystemInformationProgressIndication += m_clSystemInformationProgressIndicationDelegate;
                m_clCommissioner.OnSystemInformationCompleted += m_clSystemInformationCompletedDelegate;
                
                m_clFileManager.ProgressIndication += new FileManagerProxy.ProgressIndicationDelegate(m_clFileManager_ProgressIndication);
                m_clFileManager.OperationCompleted += new FileManagerProxy.OperationCompletedDelegate(m_clFileManager_OperationCompleted);
                m_clFileManager.ExceptionOccured += new FileManagerProxy.ExceptionOccuredDelegate(m_clFileManager_ExceptionOccured);

				// initialize bar offset member; member variable cannot be used
				// as reference because the member variable is set back to the 
				// default values when leaving the page (especially important
				// when the main page and sub pages have different bar formats)
				m_awFunctionPosY     = GUI.TwelveElements.cawFunctionPosY;

				// foundation
				clFirstSubPage        = this;
				Configuration.Page P = new Configuration.Page();
				P.enParamDesc = ParamDesc.PageInternal;
				Tag           = P;

				Text = GUI.clGeneralSettings.strCaptionCommissioningButton;

                // GenerateInteractionUnits must run before the AfterSelect hookup below and before
                // the DirectoryBrowser is built, because both use m_clTreeView, which it creates.
                GenerateInteractionUnits();
				GenerateMainBarControls();

                // GetType() is compared for an exact type match, so a subclass of GUISystemButton
                // does not get the ChangePage handler.
                foreach (Control C in Controls)
                {
                    if (C.GetType() == typeof(GUISystemButton))
                    {
                        GUISystemButton SB;
                        SB = (GUISystemButton)C;
                        SB.ChangePage += new GUISystemButton.ChangePageDelegate(clSystemButton_ChangePage);
                    }
                }
                m_clTreeView.AfterSelect += new TreeViewEventHandler(m_clTreeView_AfterSelect);

                // The window stands from here on, as on the device: the stick's folders read in the background
                // are posted to the tree before the page is shown.
                CreateHandle();
                m_clDirectoryBrowser = new DirectoryBrowser(m_clTreeView, GUI.clGeneralSettings.strCaptionUSBStick);

                // Fills the tree from the USB stick once at construction; a stick plugged in later
                // appears only when a node is selected and rescanned.
                ReadUSBStickDirectories();                
			}
			catch (Exception clException)
			{
				throw new GUIException("Could not instance the page Commissioning!", 
									    clException);
			}
		}

        

		#endregion

        private void clSystemButton_ChangePage(object clSender)
        {
            // Reset Commissioning InProgress
            Program.boCommissioningInProgress = false;
        }

        protected override void OnActivated(EventArgs e)
        {
            // The flag is set on every activation and is cleared only through
            // clSystemButton_ChangePage.
            Program.boCommissioningInProgress = true;
            base.OnActivated(e);
        }

        private void FileManagerExceptionOccured(Exception clException)
        {
            Program.ViewAndLogException(clException);
        }

        private void m_clFileManager_ExceptionOccured(Exception clException)
        {
            // this is excecuted in non windows thread
            // that's why we have to make a invoke call,
            // even if this func is executed from non UI thread
            // see general remark above
            FileManagerProxy.ExceptionOccuredDelegate clDelegate = 
                                  new FileManagerProxy.ExceptionOccuredDelegate(FileManagerExceptionOccured);
            this.BeginInvoke(clDelegate, new object[] {clException});
        }

        /// <summary>
        /// Last step of a firmware update: report the copy to the commissioner, show the reboot
        /// message with the same 10 and DialogResult.OK arguments as the success path, then call
        /// WatchdogForce(true). The other completion paths pass false.
        /// </summary>
        private void FileManagerOperationCompleted()
        {           
            m_clCommissioner.UpdateFirmwareXscaleDone();

            Touch2MessageBox.Show(GUI.clGeneralSettings.strTextConfigurationReadReboot,
                                  MessageBoxButtons.OK,
                                  10,
                                  DialogResult.OK);
            Program.WatchdogForce(true);
        }

        private void m_clFileManager_OperationCompleted()
        {
            // this is excecuted in non windows thread
            // that's why we have to make a invoke call,
            // even if this func is executed from non UI thread
            // see general remark above
            this.BeginInvoke(new FileManagerProxy.OperationCompletedDelegate(FileManagerOperationCompleted));
        }

        private void FileManagerProgressIndication(byte bProgress)
        {
            if (m_clProgress != null)
            {
                m_clProgress.strCaption = GUI.clGeneralSettings.strTextCopyApplicationFirmware;
                m_clProgress.bValue     = bProgress;
            }
        }

        private void m_clFileManager_ProgressIndication(byte bProgress)
        {
            // this is excecuted in non windows thread
            // that's why we have to make a invoke call,
            // even if this func is executed from non UI thread
            // see general remark above
            FileManagerProxy.ProgressIndicationDelegate clDelegate =
                        new FileManagerProxy.ProgressIndicationDelegate(FileManagerProgressIndication);
            this.BeginInvoke(clDelegate, new object[] {bProgress});
        }

       
        private void m_clTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The node is scanned lazily, when it is selected, not all at once at startup.
            m_clDirectoryBrowser.ScanAndExpandNode(e.Node);
        }

        #region GUICEchoProtocol event handlers

        /// <summary>
        /// <seealso cref="BcuInterface.LearnModeChangedEventHandler"/>
        /// </summary>
        private void clMSPInterface_OnLearnModeChanged(bool boLearnModeOn)
        {
            SetLearnModeDelegate clDelegate = new SetLearnModeDelegate(SetLearnMode);
            // Invoke is synchronous, so the BCU thread waits until the indicator has been updated.
            // If the UI thread is itself blocked waiting on that thread, this call deadlocks.
            this.Invoke(clDelegate, new object[] { boLearnModeOn });
        }

        private void clMSPInterface_OnResetIndication()
        {
            SetLearnModeDelegate clDelegate = new SetLearnModeDelegate(SetLearnMode);
            // A reset indication turns the learn-mode indicator off and makes the address view
            // repaint, and that repaint reads the address again.
            this.Invoke(clDelegate, new object[] { false });

            this.Invoke(new UpdatePhysicalAddressDelegate(UpdatePhysicalAddress));
        }
        #endregion

        #region control event handlers
        private void clPhysicalAddress_Paint(object sender, PaintEventArgs e)
        {
            // The address is read from the BCU on every paint, so calling Invalidate is enough to
            // refresh it.
            m_clPhysicalAddress.SetValue(Program.clBcuInterface.clGetPhysicalAddress());
        }

        private void clProgramButton_Click(object sender, EventArgs e)
        {
            Program.clBcuInterface.ToggleLearnMode();
        }

        #endregion

        #region control setup and creation
        private void GenerateInteractionUnits()
        {            
            // Physical Address
            ValueView clAddrView = new ValueView();
            clAddrView.enParamDesc = ParamDesc.ValueView;
            clAddrView.enDatapointType = DataPointTypeValueView.PhysicalAddress;
            clAddrView.boVisible = true;
            clAddrView.strCaption = GUI.clGeneralSettings.strCaptionPhysicalAddress;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // The vertical and horizontal layouts use different grid cells; the first two
                // arguments are grid positions.
                m_clPhysicalAddress = (GUIValueView)CreateInteractionUnit(0, 0, clAddrView, false);
            }
            else 
            {
                m_clPhysicalAddress = (GUIValueView)CreateInteractionUnit(0, 4, clAddrView, false);
            }
            m_clPhysicalAddress.Text = clAddrView.strCaption;            
            m_clPhysicalAddress.Tag = clAddrView;            
            m_clPhysicalAddress.Paint += new PaintEventHandler(clPhysicalAddress_Paint);
                        

            // Learn Mode
            BoolState clProgramButtonView = new BoolState();

            clProgramButtonView.enParamDesc          = ParamDesc.BoolState;
            clProgramButtonView.boVisible            = true;
            clProgramButtonView.enViewMode           = ViewMode.Symbol;

            clProgramButtonView.wOffSymbolFileRef    = 2;
            clProgramButtonView.wOnSymbolFileRef     = 1;
            clProgramButtonView.strCaption           = GUI.clGeneralSettings.strCaptionProgramButton;
            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                m_clLearnMode = (GUIBoolState)CreateInteractionUnit(0, 1, clProgramButtonView,  true);
            }
            else
            {
                m_clLearnMode = (GUIBoolState)CreateInteractionUnit(1, 4, clProgramButtonView,  true);
            }


            // Toggle Learn Mode
			TButton clToggleLearnMode        = new TButton();
            clToggleLearnMode.enParamDesc    = ParamDesc.Button;
            clToggleLearnMode.boVisible      = true;
            clToggleLearnMode.enFunction     = ButtonFunction.Generic;
            clToggleLearnMode.enControlPhilosophy = ButtonControlPhilosophy.OneButton;
            clToggleLearnMode.enViewMode     = ViewMode.Symbol;
			clToggleLearnMode.wSymbolButtonOnFileRef  = 0;
            
                        
            GUIButton clToggleLearnControl;
            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                clToggleLearnControl = (GUIButton)CreateInteractionUnit(0, 2, clToggleLearnMode, false);    
            }
            else
            {
                clToggleLearnControl = (GUIButton)CreateInteractionUnit(1, 5, clToggleLearnMode, false);    
            }
            clToggleLearnControl.Click += new EventHandler(clProgramButton_Click);


            // Read commissioning button
            TButton clTButton     = new TButton();
            clTButton.enParamDesc = ParamDesc.Button;
            clTButton.boVisible   = true;
            clTButton.enFunction  = ButtonFunction.Generic;
            clTButton.enControlPhilosophy = ButtonControlPhilosophy.OneButton;
            clTButton.enViewMode  = ViewMode.Symbol;
            clTButton.wSymbolButtonOnFileRef  = 1;
            clTButton.strCaption  = GUI.clGeneralSettings.strCaptionReadCommissioningButton;
            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                m_clButtonReadConfiguration = (GUIButton)CreateInteractionUnit(0, 3, clTButton, false);            
            }
            else
            {
	            m_clButtonReadConfiguration = (GUIButton)CreateInteractionUnit(0, 5, clTButton, false);            
            }

			m_clButtonReadConfiguration.Click += new EventHandler(clButtonReadConfiguration_Click);

            // Create Treeview
            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                m_clTreeView = new GUITreeView(this, GUI.clGeneralSettings.strCaptionSourcePath,
                                                     0,1,
                                                     2,4, false);
            }
            else
            {
                m_clTreeView = new GUITreeView(this, GUI.clGeneralSettings.strCaptionSourcePath,
                                                     0,0,
                                                     2,4, false);
            }            
            m_clTreeView.ImageList = m_clIconList;
            m_clTreeView.ImageIndex = 0;
            Controls.Add(m_clTreeView);
		}

        private void ReadUSBStickDirectories()
        {
            // This node is built but never added to the tree; UpdateTreeView fills the tree by
            // itself.
            TreeNode clUSBStick = new TreeNode(GUI.clGeneralSettings.strCaptionUSBStick);
            m_clDirectoryBrowser.UpdateTreeView();
        }

		private void clButtonReadConfiguration_Click(object sender, EventArgs e)
		{
			try
			{
                m_boDownloadCommissioningDataError = false; // Reset Error

				m_clProgress = new DialogProgress(GUI.clGeneralSettings.strCaptionReadCommissioningButton);
                
                // SelectedNode is null when no node is selected; the NullReferenceException that
                // follows is caught below and reported as "configuration not read".
                string strTempSelectedNodePath = m_clTreeView.SelectedNode.FullPath;
                // The displayed root caption is swapped for "Hard Disk" to get the file-system
                // path. Because Replace changes every match, a subfolder whose name contains the
                // caption text is rewritten as well.
                strTempSelectedNodePath = strTempSelectedNodePath.Replace(GUI.clGeneralSettings.strCaptionUSBStick, "Hard Disk");

                // The download starts only if the chosen directory holds a parameterization;
                // otherwise the user just gets a message.
                if (m_clDirectoryBrowser.boContainsParameterization(strTempSelectedNodePath))
                {
                    if (GUI.clGeneralSettings.boCharacterSetExtended)
                    {
                        // font update
                        string strFontPath;
                        strFontPath = System.IO.Path.Combine(GUI.cstrAdditionalFontDirectory, GUI.clGeneralSettings.strFontName);
                        // With the extended character set, the installed font is removed before
                        // the download, presumably so it can be replaced. This is done before the
                        // download and is not undone if the download later fails.
                        DeviceSettings.FontHandler.RemoveFont(strFontPath);
                    }

                    // download the selected commissioning data
                    m_clCommissioner.CommissioningDataDownload(strTempSelectedNodePath);
                    Program.StopStandByTimer();

                    // Show the download progress dialog
					m_clProgress.ShowDialog();
                }
                else
                {
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextNoValidConfiguration, 
                                          MessageBoxButtons.OK);
                }
			}
			catch(Exception E)
			{
                // Setting the error flag makes a completion event that arrives later skip the
                // reboot path.
                m_boDownloadCommissioningDataError = true; // Error Occurred!
				Program.LogException(E);
				
                // The progress dialog is closed and set to null so that progress callbacks
                // arriving late, which check for null, leave it alone.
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
        /// This delegate is used to update the 'learn mode' indication.
        /// The delegate is necessary because the function is invoked 
        /// from a non UI thread.
        /// </summary>
        private delegate void SetLearnModeDelegate(bool boSetLearnModeOn);
        private void SetLearnMode(bool boLearnModeOn)
        {
            // Called from non-UI thread
            m_clLearnMode.SetState(boLearnModeOn);
        }

        /// <summary>
        /// This delegate is used to update the 'physical address' indication.
        /// The delegate is necessary because the function is invoked 
        /// from a non UI thread.
        /// </summary>
        private delegate void UpdatePhysicalAddressDelegate();
        private void UpdatePhysicalAddress()
        {
            // Called from non-UI thread
            m_clPhysicalAddress.Invalidate();
        }

        /// <summary>
        /// This delegate is used to update the progress bar.
        /// The delegate is necessary because the function is invoked 
        /// from a non UI thread.
        /// </summary>
        /// <param name="bProgress">Progress in percent</param>
        private delegate void UpdateProgressBarInvokation(byte bProgress);
        /// <summary>
        /// Runs on the UI thread by way of BeginInvoke. It does nothing once m_clProgress has been
        /// cleared after an error.
        /// </summary>
        private void CommissioningDataProgressIndication(byte bProgressValue)
        {
            // Called from non-UI thread
            if (m_clProgress != null)
            {
                m_clProgress.strCaption = GUI.clGeneralSettings.strCaptionReadCommissioningButton;
                m_clProgress.bValue = bProgressValue;
            }
        }

        private delegate void SystemInformationCompletedDelegate(Commissioning.SystemInformation clSystemInformation);
        /// <summary>
        /// Intentionally empty: the completion of system information only has to be marshalled, and
        /// nothing is shown for it.
        /// </summary>
        private void SystemInformationCompleted(Commissioning.SystemInformation clSystemInformation)        
        {
        }

        private void clCommissioner_OnSystemInformationCompleted(Commissioning.SystemInformation clSystemInformation)
        {
            // this is excecuted in non windows thread
            // that's why we have to make a invoke call,
            // even if this func is executed from non UI thread
            // see general remark above
            SystemInformationCompletedDelegate clDelegate = 
                                  new SystemInformationCompletedDelegate(SystemInformationCompleted);
            this.BeginInvoke(clDelegate, new object[] { clSystemInformation });
        }

        private delegate void SystemInformationProgressIndicationDelegate(byte bProgressValue);
        private void SystemInformationProgressIndication(byte bProgressValue)
        {
            // Called from non-UI thread
            if (m_clProgress != null)
            {
                m_clProgress.strCaption = GUI.clGeneralSettings.strCaptionReadingSystemInformation;
                m_clProgress.bValue = bProgressValue;
            }                   
        }

        private void clCommissioner_OnSystemInformationProgressIndication(byte bProgressValue)
        {
            // this is excecuted in non windows thread
            // that's why we have to make a invoke call,
            // even if this func is executed from non UI thread
            // see general remark above
            SystemInformationProgressIndicationDelegate clDelegate = 
                                  new SystemInformationProgressIndicationDelegate(SystemInformationProgressIndication);
            this.BeginInvoke(clDelegate, new object[] { bProgressValue });
        }

        private void clCommissioner_OnCommissioningDataProgressIndication(byte bProgressValue)
        {
            // this is excecuted in non windows thread
            // that's why we have to make a invoke call,
            // even if this func is executed from non UI thread
            // see general remark above
            this.BeginInvoke(new UpdateProgressBarInvokation(CommissioningDataProgressIndication), 
                             new object[] { bProgressValue });
        }

        private delegate void OnExceptionInvokation(Exception clException);
        /// <summary>
        /// Runs on the UI thread. It sets the error flag first, so the completion handler sees the
        /// flag and skips the reboot.
        /// </summary>
        private void OnExceptionInvoke(Exception clException)
        {
            // Error Occurred!
            m_boDownloadCommissioningDataError = true;

            Program.LogException(clException);

            // close and dispose progress bar
            if (m_clProgress != null)
            {
                m_clProgress.Close();
                m_clProgress = null;
            }

            Touch2MessageBox.Show(GUI.clGeneralSettings.strTextConfiguationNotRead, 
                                  MessageBoxButtons.OK);
        }

        private void clCommissioner_OnExceptionOccured(Exception clException)
        {
            // this is excecuted in non windows thread
            // that's why we have to make a invoke call,
            // even if this func is executed from non UI thread
            // see general remark above
            ViewAndLogExceptionDelegate clDelegate =
                                  new ViewAndLogExceptionDelegate(OnExceptionInvoke);
            this.BeginInvoke(clDelegate, new object[] {clException});
        }

        private delegate void OperationCompletedInvokation();
        /// <summary>
        /// Runs on the UI thread when the download ends. If there was no error, it either copies
        /// firmware, in which case the reboot follows from FileManagerOperationCompleted, or it
        /// confirms and calls WatchdogForce(false). After an error it closes the dialog and calls
        /// WatchdogForce(false).
        /// </summary>
        private void CommissioningCompleteInvoke()
        {
            
            try
            {
                if (m_boDownloadCommissioningDataError == false)
                {                
                    // Now all commissioning data have already been downloaded

                    // Handle XScale Update
                    if (m_clCommissioner.boCheckUpdateFirmwareXscaleIsRequired())
                    {                        
                        // SW Source Directory must exist
                        if (!System.IO.Directory.Exists(GUI.cstrPathXScaleSwSource))
                        {
                            Touch2MessageBox.Show("Unexpected Exception while copying the XScale Software: " +
                                "The Source Path " + GUI.cstrPathXScaleSwSource + " does not exist!", MessageBoxButtons.OK);                        
                        }
                        if (!System.IO.Directory.Exists(GUI.cstrPathXScaleSwDestination))
                        {
                            Touch2MessageBox.Show("Unexpected Exception while copying the XScale Software: " +
                                "The Destination Path " + GUI.cstrPathXScaleSwDestination + " does not exist!", MessageBoxButtons.OK);                        
                        }

                        // copy application to XScale directory
                        System.IO.DirectoryInfo clXscaleSoftwareSource = new System.IO.DirectoryInfo(GUI.cstrPathXScaleSwSource);
                        System.IO.DirectoryInfo clXscaleSoftwareDestination = new System.IO.DirectoryInfo(GUI.cstrPathXScaleSwDestination);

                        // The copy runs asynchronously. Completion comes back through
                        // m_clFileManager_OperationCompleted, and progress takes over the same
                        // m_clProgress dialog.
                        m_clFileManager.Copy(clXscaleSoftwareSource, clXscaleSoftwareDestination, true, true);
                    }
                    else
                    {
                        Touch2MessageBox.Show(GUI.clGeneralSettings.strTextConfigurationRead,
                                              MessageBoxButtons.OK,
                                              10,
                                              DialogResult.OK);

                        Program.WatchdogForce(false);
                    }
                }
                else
                {
                    if (m_clProgress != null)
                    {
                        m_clProgress.Close();
                        m_clProgress = null;
                    }
                    Program.WatchdogForce(false);
                }
            }
            catch(Exception clException)
            {
                Program.ViewAndLogException(clException);
            }
        }

        private void clCommissioner_OnCommissioningDataCompleted()
        {                                                            
            // this is excecuted in non windows thread
            // that's why we have to make a invoke call,
            // even if this func is executed from non UI thread
            // see general remark above
            this.BeginInvoke(new OperationCompletedInvokation(CommissioningCompleteInvoke));
        }

        #endregion
    }
}

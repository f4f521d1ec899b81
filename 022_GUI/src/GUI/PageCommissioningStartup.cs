/*
 * Startup page that lets the user pick a configuration folder on the USB stick and loads
 * commissioning data from it, then restarts the panel or application. A Commissioner downloads the
 * data and a FileManagerProxy copies XScale software when the new data requires a firmware update.
 * Both raise events that the handlers here do not process directly: each posts its work to the
 * form's thread with BeginInvoke, which needs the window handle the constructor creates. A
 * successful download either restarts the application at once or starts the software copy, whose
 * completion reboots the panel. A download error sets m_boDownloadCommissioningDataError, which
 * the completion step reads to re-enable the button instead.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Configuration;
using FileHandling;
using Commissioning;
using GUIControls;

namespace GUI
{
    public class PageCommissioningStartup : System.Windows.Forms.Form
    {
        #region Delegates
        private delegate void SystemInformationProgressIndicationDelegate(byte bProgressValue);
        private delegate void UpdateProgressBarInvokation(byte bProgress);
        private delegate void CommissioningExceptionDelegate(Exception clException);
        private delegate void OperationCompletedInvokation();
        #endregion

        #region Members

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TreeView m_clTreeView;
        private System.Windows.Forms.Button m_clBtnReadConfiguration;
        private System.Windows.Forms.TextBox m_clInfo;
        private System.Windows.Forms.ProgressBar m_clProgress;
        private System.Windows.Forms.ImageList m_clIconsList;
        private System.Windows.Forms.Label m_clLblProgress;
        private FileManagerProxy m_clFileManager;
        private Commissioner m_clCommissioner;
        private DirectoryBrowser m_clDirectoryBrowser;
        /// <summary>
        /// Shown in the info box from construction on and in every failure message.
        /// </summary>
        private string m_strConfigurationNotRead = "The configuration could not be read! Write a valid configuration onto the USB stick.";
        /// <summary>
        /// Used both as the tree's root caption and as the text replaced when a selected path is
        /// turned into a disk path, so the two must stay identical.
        /// </summary>
        private string m_strCaptionUsbStick = "USB-Stick";
        /// <summary>
        /// Cleared at the start of each read, set by a download exception or a failed click, and
        /// read when the download completes.
        /// </summary>
        private bool m_boDownloadCommissioningDataError;

        #endregion

        #region Constructor, Dispose
        
        public PageCommissioningStartup()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            m_clInfo.Text = m_strConfigurationNotRead;
            m_clBtnReadConfiguration.Text = "Read Configuration";

            //Instantiierung der Managerklassen
            m_clFileManager = new FileManagerProxy();
            // Init runs before the event subscriptions below, so any events it raises reach no
            // handler here.
            m_clCommissioner = new Commissioner(GUI.cstrCommissioningDirectory, GUI.cstrStorageCardBaseDirectory, GUI.cstrCommissioningBaseDirectory ,LogLevelSettings.enCommissioner);
            m_clCommissioner.Init();
            m_clCommissioner.OnCommissioningDataCompleted += new Commissioner.CommissioningDataCompletedEventHandler(clCommissioner_OnCommissioningDataCompleted);
            m_clCommissioner.OnCommissioningDataProgressIndication += new Commissioner.CommissioningDataProgressIndicationEventHandler(clCommissioner_OnCommissioningDataProgressIndication);
            m_clCommissioner.OnExceptionOccured += new Commissioner.ExceptionOccuredEventHandler(clCommissioner_OnExceptionOccured);
            m_clCommissioner.OnSystemInformationProgressIndication += new Commissioner.SystemInformationProgressIndicationEventHandler(clCommissioner_OnSystemInformationProgressIndication);

            m_clFileManager.ProgressIndication += new FileManagerProxy.ProgressIndicationDelegate (m_clFileManager_ProgressIndication);
            m_clFileManager.OperationCompleted += new FileManagerProxy.OperationCompletedDelegate (m_clFileManager_OperationCompleted);
            m_clFileManager.ExceptionOccured += new FileManagerProxy.ExceptionOccuredDelegate (m_clFileManager_ExceptionOccured);

            //Positionierung des Dialoges auf den angezeigten Screen
            Point point = new Point(0, 0);

            //Abhängigkeit von der Drehung des Displays
            Configuration.Orientation enOrientation = DeviceSettings.DisplayRotation.GetOrientation();

            // For orientation Three or Nine the page is centred horizontally on an 800-pixel
            // screen, otherwise vertically; a 480-pixel width, for example, gives X = (800 - 480)
            // / 2 = 160.
            if (enOrientation == Configuration.Orientation.Three || enOrientation == Configuration.Orientation.Nine)
            {
                point.X = (800 - this.Width) / 2;
                this.Location = point;
            }
            else
            {
                point.Y = (800 - this.Height) / 2;
                this.Location = point;
            }

            // The window stands from here on, as a form's window does on the device from its construction:
            // the folders read in the background are posted to it before the page is run.
            CreateHandle();
            m_clTreeView.AfterSelect += new TreeViewEventHandler(m_clTreeView_AfterSelect);
            // Created after the handle exists and before ReadUSBStickDirectories, which fills the
            // tree through it.
            m_clDirectoryBrowser = new DirectoryBrowser(m_clTreeView, m_strCaptionUsbStick);
            ReadUSBStickDirectories();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Sets the control directly, so it must be called on the form's thread.
        /// </summary>
        public void CommissioningInProgress(bool boCommissioningInProgress)
        {
            m_clBtnReadConfiguration.Enabled = !boCommissioningInProgress;
        }

        /// <summary>
        /// Must be called on the form's thread; the bar keeps its default 0 to 100 range, so a byte
        /// above 100 makes setting Value throw.
        /// </summary>
        public void SetProgress(string strCaption, byte bProgressValue)
        {
            m_clLblProgress.Text = strCaption;
            m_clProgress.Value = bProgressValue;
        }
        #endregion

        #region Overwritten Methods

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated (e);
        }

        #endregion

        #region Private Methods

        #region FileManager

        private void FileManagerExceptionOccured(Exception clException) 
        {
            Program.ViewAndLogException (clException);
        }

        private void m_clFileManager_ExceptionOccured(Exception clException) 
        {
            // File manager events may come from another thread, so each handler only queues the
            // real work on the form's thread.
            this.BeginInvoke(new FileManagerProxy.ExceptionOccuredDelegate(FileManagerExceptionOccured), new object[] {clException});
        }

        /// <summary>
        /// Runs after the XScale software copy: marks the firmware update done, tells the user and
        /// forces the watchdog with true to reboot the panel.
        /// </summary>
        private void FileManagerOperationCompleted()
        {
            m_clCommissioner.UpdateFirmwareXscaleDone();
            MessageBox.Show("The Configuration has been read. The Panel will reboot.");

            //Neustart
            Program.WatchdogForce (true);
        }

        private void m_clFileManager_OperationCompleted()
        {
            this.BeginInvoke(new FileManagerProxy.OperationCompletedDelegate(FileManagerOperationCompleted));
        }


        private void FileManagerProgressIndication(byte bProgress)
        {
            m_clLblProgress.Text = "Copying XScale SW";
            UpdateProgressBar (bProgress);
        }

        private void m_clFileManager_ProgressIndication(byte bProgress)
        {
            this.BeginInvoke(new FileManagerProxy.ProgressIndicationDelegate(FileManagerProgressIndication), new object [] {bProgress});
        }

        #endregion
        
        #region Commissioning

        private void SystemInformationProgressIndication(byte bProgressValue)
        {
            m_clLblProgress.Text = "Reading System Information";
            // Values above the bar's default maximum of 100 make this assignment throw on the
            // form's thread.
            m_clProgress.Value = bProgressValue;
        }

        private void clCommissioner_OnSystemInformationProgressIndication(byte bProgressValue)
        {
            this.BeginInvoke(new SystemInformationProgressIndicationDelegate(SystemInformationProgressIndication), new object [] {bProgressValue});
        }

        private void m_clTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            m_clDirectoryBrowser.ScanAndExpandNode (e.Node);
        }

        private void UpdateProgressBar (byte bProgressValue)
        {
            m_clProgress.Value = bProgressValue;
        }

        private void clCommissioner_OnCommissioningDataProgressIndication(byte bProgressValue)
        {
            this.BeginInvoke(new UpdateProgressBarInvokation(UpdateProgressBar), new object [] {bProgressValue});
        }

        /// <summary>
        /// On success either starts the software copy, whose completion handler reboots the panel,
        /// or restarts the application at once. On error it only re-enables the read button; on
        /// success the button stays disabled because a restart follows.
        /// </summary>
        private void CommissioningCompleteInvoke()
        {
            // If no exception occured while commissioning data, go on
            if (!m_boDownloadCommissioningDataError)
            {
                //Check if Update of Firmware is required
                if (m_clCommissioner.boCheckUpdateFirmwareXscaleIsRequired())
                {
                    //Check if Paths exists
                    if (!Directory.Exists (GUI.cstrPathXScaleSwSource))
                    {
                        MessageBox.Show("Unexpected Exception while copying the XScale Software: The Source Path " + GUI.cstrPathXScaleSwSource + " does not exist!");
                    }

                    if (!Directory.Exists (GUI.cstrPathXScaleSwDestination))
                    {
                        MessageBox.Show("Unexpected Exception while copying the XScale Software: The Destination Path " + GUI.cstrPathXScaleSwDestination + " does not exist!");
                    }


                    //Copy
                    DirectoryInfo clDirInfoSource = new DirectoryInfo(GUI.cstrPathXScaleSwSource);
                    DirectoryInfo clDirInfoDestination = new DirectoryInfo(GUI.cstrPathXScaleSwDestination);
                    // The copy reports its progress, completion and errors through the file
                    // manager handlers above, so this method returns before copying ends.
                    m_clFileManager.Copy (clDirInfoSource, clDirInfoDestination, true, true);


                }
                else
                {
                    // This branch ends with the watchdog forced with false, restarting the
                    // application rather than the panel.
                    MessageBox.Show("The Configuration has been read. The Application will be restarted.");
                    // force watchdog
                    Program.WatchdogForce (false);
                }
            }
            else
            {
                // If exception occured, reenable "Read Configuration" button
                m_clBtnReadConfiguration.Enabled = true;
            }
        }

        /// <summary>
        /// Posting a second time queues CommissioningCompleteInvoke behind anything posted before
        /// this ran, such as an exception report, so the error flag is already set when it is
        /// checked.
        /// </summary>
        private void CommissioningComplete()
        {
            this.BeginInvoke(new OperationCompletedInvokation(CommissioningCompleteInvoke));
        }

        private void clCommissioner_OnCommissioningDataCompleted()
        {
            this.BeginInvoke(new OperationCompletedInvokation(CommissioningComplete));
        }

        /// <summary>
        /// Leaves the button disabled; CommissioningCompleteInvoke re-enables it once it sees the
        /// flag.
        /// </summary>
        private void CommissionerExceptionOccured (Exception clException)
        {
            // Download of commissioning data aborted with exception
            m_boDownloadCommissioningDataError = true;
            MessageBox.Show(m_strConfigurationNotRead);
        }

        private void clCommissioner_OnExceptionOccured(Exception clException)
        {
            // Download of commissioning data aborted with exception
            this.BeginInvoke(new CommissioningExceptionDelegate(CommissionerExceptionOccured), new object[] {clException});
        }


        #endregion

        #region GUI
        private void ReadUSBStickDirectories()
        {
            m_clDirectoryBrowser.UpdateTreeView();
        }

        /// <summary>
        /// The tree shows the stick under m_strCaptionUsbStick, but the commissioning code expects
        /// the disk path, so the caption is swapped before any check.
        /// </summary>
        private void m_clBtnReadConfiguration_Click(object sender, System.EventArgs e)
        {
            try
            {
                m_boDownloadCommissioningDataError = false;
                // Selected path must be corrected (USBSatick -> HardDisk)
                string strContainingDirectory = m_clTreeView.SelectedNode.FullPath;
                // For example "USB-Stick\Config\Site1" becomes "Hard Disk\Config\Site1".
                strContainingDirectory = strContainingDirectory.Replace(m_strCaptionUsbStick, @"Hard Disk");

                // Contains USB Stick a commissioninig data
                if (m_clDirectoryBrowser.boContainsParameterization(strContainingDirectory))
                {
                    m_clLblProgress.Text = "Reading Configuration"; 
                    m_clBtnReadConfiguration.Enabled = false;
                    // The button stays disabled until completion or an error handler acts on the
                    // flag.
                    m_clCommissioner.CommissioningDataDownload(strContainingDirectory);
                }
                else
                {
                    MessageBox.Show("The selected directory contains no parametrization. Please select another directory.");
                }
            }
            catch (Exception)
            {
                // Also reached when no tree node is selected, because SelectedNode is then null
                // and reading FullPath throws.
                m_clBtnReadConfiguration.Enabled = true;
                m_boDownloadCommissioningDataError = true;
                MessageBox.Show(m_strConfigurationNotRead);
            }
        }

        #endregion

        #endregion

        #region Windows Form Designer generated code
		
        /// <summary>
        /// The info text and button caption set here are overwritten in the constructor; every tree
        /// node uses the single icon at index 0.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageCommissioningStartup));
            this.m_clTreeView = new System.Windows.Forms.TreeView();
            this.m_clIconsList = new System.Windows.Forms.ImageList();
            this.m_clBtnReadConfiguration = new System.Windows.Forms.Button();
            this.m_clInfo = new System.Windows.Forms.TextBox();
            this.m_clProgress = new System.Windows.Forms.ProgressBar();
            this.m_clLblProgress = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_clTreeView
            // 
            this.m_clTreeView.BackColor = System.Drawing.Color.Silver;
            this.m_clTreeView.Font = new System.Drawing.Font("Verdana", 14F, System.Drawing.FontStyle.Regular);
            this.m_clTreeView.ForeColor = System.Drawing.Color.Black;
            this.m_clTreeView.ImageIndex = 0;
            this.m_clTreeView.ImageList = this.m_clIconsList;
            this.m_clTreeView.Indent = 25;
            this.m_clTreeView.Location = new System.Drawing.Point(16, 63);
            this.m_clTreeView.Name = "m_clTreeView";
            this.m_clTreeView.SelectedImageIndex = 0;
            this.m_clTreeView.ShowPlusMinus = false;
            this.m_clTreeView.Size = new System.Drawing.Size(448, 339);
            this.m_clTreeView.TabIndex = 0;
            this.m_clTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_clTreeView_KeyDown);
            // 
            // m_clIconsList
            // 
            this.m_clIconsList.ImageSize = new System.Drawing.Size(24, 24);
            this.m_clIconsList.Images.Clear();
            this.m_clIconsList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
            // 
            // m_clBtnReadConfiguration
            // 
            this.m_clBtnReadConfiguration.BackColor = System.Drawing.Color.Silver;
            this.m_clBtnReadConfiguration.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular);
            this.m_clBtnReadConfiguration.ForeColor = System.Drawing.Color.Black;
            this.m_clBtnReadConfiguration.Location = new System.Drawing.Point(16, 420);
            this.m_clBtnReadConfiguration.Name = "m_clBtnReadConfiguration";
            this.m_clBtnReadConfiguration.Size = new System.Drawing.Size(218, 42);
            this.m_clBtnReadConfiguration.TabIndex = 1;
            this.m_clBtnReadConfiguration.Text = "Read Configuration";
            this.m_clBtnReadConfiguration.Click += new System.EventHandler(this.m_clBtnReadConfiguration_Click);
            // 
            // m_clInfo
            // 
            this.m_clInfo.BackColor = System.Drawing.SystemColors.Control;
            this.m_clInfo.Enabled = false;
            this.m_clInfo.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular);
            this.m_clInfo.Location = new System.Drawing.Point(16, 11);
            this.m_clInfo.Multiline = true;
            this.m_clInfo.Name = "m_clInfo";
            this.m_clInfo.Size = new System.Drawing.Size(448, 46);
            this.m_clInfo.TabIndex = 2;
            this.m_clInfo.Text = "No valid configuration found! Select the configuration directory and press \"Read Configuration\".";
            // 
            // m_clProgress
            // 
            this.m_clProgress.Location = new System.Drawing.Point(246, 440);
            this.m_clProgress.Name = "m_clProgress";
            this.m_clProgress.Size = new System.Drawing.Size(218, 22);
            // 
            // m_clLblProgress
            // 
            this.m_clLblProgress.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular);
            this.m_clLblProgress.Location = new System.Drawing.Point(246, 420);
            this.m_clLblProgress.Name = "m_clLblProgress";
            this.m_clLblProgress.Size = new System.Drawing.Size(218, 20);
            this.m_clLblProgress.Text = "Reading Configuration";
            // 
            // PageCommissioningStartup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Silver;
            this.ClientSize = new System.Drawing.Size(480, 480);
            this.ControlBox = false;
            this.Controls.Add(this.m_clLblProgress);
            this.Controls.Add(this.m_clProgress);
            this.Controls.Add(this.m_clInfo);
            this.Controls.Add(this.m_clBtnReadConfiguration);
            this.Controls.Add(this.m_clTreeView);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PageCommissioningStartup";
            this.Text = "PageCommissioningStartup";
            this.ResumeLayout(false);

        }

        #endregion

        #region Event Handler
        private void m_clTreeView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // For emergency purpose, exit the application on ctrl-alt-del
            if(e.Control && e.Alt && e.KeyCode == Keys.Delete)
            {
                // Reacts only while the tree view has keyboard focus, since the handler is
                // attached to it alone.
                Program.Exit();
            }
        }
        #endregion
    }
}

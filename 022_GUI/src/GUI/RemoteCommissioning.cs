/*
 * Drives commissioning-data transfer, slideshow transfer and a follow-up XScale software copy from
 * the GUI. The public methods record the running operation in m_enState, reset the shared error
 * flag, start work on the Commissioner and then wait in a modal DialogProgress. Commissioner and
 * FileManagerProxy events are forwarded through BeginInvoke on Program.clStartPage, so the
 * progress, exception and completion handlers run on that page's thread. There they update the
 * dialog, rewrite a percent marker file, log errors to Error.log and close the dialog. The
 * completion handlers branch on m_enState and m_boCommissioningError, and after written
 * configuration data they end with Program.WatchdogForce.
 */
using System;
using System.IO;
using UserExceptions;
using Commissioning;
using FileHandling.Logging;
using System.Windows.Forms;
using System.Threading;

namespace GUI
{
    /// <summary>
    /// Class for handling commissioning, diashow and xscale update.
    /// It also detects USB Drive availability.
    /// </summary>
    class RemoteCommissioning
    {
        #region private delegates
        /// <summary>
        /// OperationCompletedInvokation and UpdateProgressBarInvokation wrap the parameterless
        /// completion handlers and the byte progress handlers that are passed to BeginInvoke below.
        /// </summary>
        private delegate void OperationCompletedInvokation();
        private delegate void UpdateProgressBarInvokation(byte bProgress);
        private delegate void SystemInformationCompletedDelegate(Commissioning.SystemInformation clSystemInformation);
        private delegate void SystemInformationProgressIndicationDelegate(byte bProgressValue);
        private delegate void ZipDataInvokation(string strDestinationDirectory);
        private delegate void UnzipDataInvokation(string strSourceDirectory);
        private delegate void OnExceptionInvokation(Exception clException);
        private delegate void DiaShowDownloadInvokation(string strSourceDirectory);
        private delegate void DiaShowUploadInvokation(string strDestinationDirectory);
        #endregion

        #region Progress Indication
        /// <summary>
        /// Delegate for Progress Indication
        /// </summary>
        public delegate void ProgressDelegate(String strCaption, Byte bProgress);
        /// <summary>
        /// Occurs when the file transfer progress changed.
        /// </summary>
        /// <param name="bValue">Value from 0 to 100.</param>
        public event ProgressDelegate ProgressIndication;
        #endregion

        #region State of this Remote Commissioning Object
        /// <summary>
        /// State of this object.
        /// </summary>
        enum State
        {
            Idle,
            /// <summary>
            /// Zip (panel to media) runs as ReadCommissioningData and unzip (media to panel) as
            /// WriteCommissioningData; CommissioningComplete chooses its follow-up from these
            /// values.
            /// </summary>
            ReadCommissioningData,
            WriteCommissioningData,
            ReadDiaShow,
            WriteDiaShow
        }
        #endregion

        /// <summary>
        /// Handler instances are built once in the constructor and kept in fields, so the same
        /// delegate objects stay subscribed to the Commissioner events.
        /// </summary>
        private Commissioning.Commissioner.CommissioningDataCompletedEventHandler m_clCommissioningDataCompletedDelegate;
        private Commissioning.Commissioner.CommissioningDataProgressIndicationEventHandler m_clCommissioningDataProgressIndicationDelegate;
        private Commissioning.Commissioner.ExceptionOccuredEventHandler m_clExceptionOccuredEventHandler;
        private Commissioning.Commissioner.SystemInformationProgressIndicationEventHandler m_clSystemInformationProgressIndicationDelegate;
        private Commissioning.Commissioner.SystemInformationCompletedEventHandler m_clSystemInformationCompletedDelegate;
        private Commissioning.Commissioner.DiaShowProgressIndicationEventHandler m_clDiaShowProgressIndicationDelegate;
        private Commissioning.Commissioner.DiaShowCompletedEventHandler m_clDiaShowCompletedDelegate;
        /// <summary>
        /// Kept in a field so the one-shot restart timer stays referenced until it fires; a
        /// System.Threading.Timer that is no longer referenced can be collected before its callback
        /// runs.
        /// </summary>
        private System.Threading.Timer m_clAutoRebootTimer;

        /// <summary>
        /// The operation in progress is set by the start methods, read by CommissioningComplete and
        /// DiaShowCompleted, and returned to Idle by them.
        /// </summary>
        private State m_enState;
        /// <summary>
        /// The slideshow caption and the success and abort texts are chosen by each start method,
        /// so the shared progress, exception and completion handlers can show the texts that fit
        /// the running operation.
        /// </summary>
        private string m_strCaptionDiaShowProgress;
        private string m_strActionComplete;
        private string m_strActionAborted;

        /// <summary>
        /// Modal dialog of the current operation, or null. Every close path also sets it to null,
        /// so later progress events skip the dialog update.
        /// </summary>
        private DialogProgress m_clProgress;
        /// <summary>
        /// Set by the catch blocks and by CommissioningException, and cleared at each start. The
        /// completion handlers read it to skip success messages and to take their error branches.
        /// </summary>
        private bool m_boCommissioningError=false;

        private FileManagerProxy m_clFileManager;
        private Commissioner m_clCommissioner;

        /// <summary>
        /// Writes Error.log in the progress directory; DeleteProgressFiles leaves this file in
        /// place, and DeleteErrorLogFile removes it.
        /// </summary>
        private FileLoggerTxt m_clLogFile;

        #region Commissining In Progress
        /// <summary>
        /// Event regarding the commissioning progress. The variable indicating if commissioning is in progress gets set.
        /// </summary>
        public delegate void CommissioningInProgressDelegate(bool boYesNo);
        /// <summary>
        /// Event Handler to call methods that depend on the commissioning in progress variable.
        /// </summary>
        public event CommissioningInProgressDelegate CommissioningInProgress;
        #endregion

        /// <summary>
        /// Standard constructor of Remote Commissioning class
        /// </summary>
        public RemoteCommissioning()
        {
            // The order is logger, then Commissioner with Init, then delegates and subscriptions,
            // so every event is wired before any public operation can start.
            string strLogFileName = Path.Combine(GUI.cstrProgressErrorDirectory, "Error.log");
            m_clLogFile = new FileLoggerTxt(strLogFileName, LogLevelSettings.enGUI);

            //creating the Commissioner object
            m_clCommissioner = new Commissioner(
                GUI.cstrCommissioningDirectory,
                GUI.cstrStorageCardBaseDirectory,
                GUI.cstrCommissioningBaseDirectory,
                LogLevelSettings.enCommissioner);
            //init the commissioner
            m_clCommissioner.Init();

            // Initialize the Delegates
            m_clCommissioningDataCompletedDelegate =
                new Commissioning.Commissioner.CommissioningDataCompletedEventHandler(this.clCommissioner_OnCommissioningDataCompleted);
            m_clCommissioningDataProgressIndicationDelegate =
                new Commissioning.Commissioner.CommissioningDataProgressIndicationEventHandler(this.clCommissioner_OnCommissioningDataProgressIndication);
            m_clExceptionOccuredEventHandler =
                new Commissioning.Commissioner.ExceptionOccuredEventHandler(this.clCommissioner_OnExceptionOccured);
            m_clSystemInformationProgressIndicationDelegate =
                new Commissioning.Commissioner.SystemInformationProgressIndicationEventHandler(this.clCommissioner_OnSystemInformationProgressIndication);
            m_clSystemInformationCompletedDelegate =
                new Commissioning.Commissioner.SystemInformationCompletedEventHandler(this.clCommissioner_OnSystemInformationCompleted);
            m_clDiaShowProgressIndicationDelegate =
                new Commissioning.Commissioner.DiaShowProgressIndicationEventHandler(this.clCommissioner_OnDiaShowProgressIndication);
            m_clDiaShowCompletedDelegate =
                new Commissioning.Commissioner.DiaShowCompletedEventHandler(this.clCommissioner_OnDiaShowCompleted);
            //create instances
            m_clFileManager = new FileManagerProxy();

            // In this class the file manager's only copy is the XScale software copy started by
            // CommissioningDataWritten, so these events belong to that step.
            m_clFileManager.ProgressIndication += new FileManagerProxy.ProgressIndicationDelegate(m_clFileManager_ProgressIndication);
            m_clFileManager.OperationCompleted += new FileManagerProxy.OperationCompletedDelegate(m_clFileManager_OperationCompleted);
            m_clFileManager.ExceptionOccured += new FileManagerProxy.ExceptionOccuredDelegate(m_clFileManager_ExceptionOccured);

            //add event handlers of commissioner
            m_clCommissioner.OnCommissioningDataCompleted += m_clCommissioningDataCompletedDelegate;
            m_clCommissioner.OnCommissioningDataProgressIndication += m_clCommissioningDataProgressIndicationDelegate;
            m_clCommissioner.OnExceptionOccured += m_clExceptionOccuredEventHandler;
            m_clCommissioner.OnSystemInformationProgressIndication += m_clSystemInformationProgressIndicationDelegate;
            m_clCommissioner.OnSystemInformationCompleted += m_clSystemInformationCompletedDelegate;
            m_clCommissioner.OnDiaShowProgressIndication += m_clDiaShowProgressIndicationDelegate;
            m_clCommissioner.OnDiaShowCompleted += m_clDiaShowCompletedDelegate;
        }
        #region Commissioning Data

        #region Unzip
        /// <summary>
        /// Marks the write state and notifies listeners, chooses the dialog and abort text by start
        /// page, checks for Config.zip, then starts the unzip and waits in the dialog. Any
        /// exception, including a missing archive, ends in the catch with a logged report and the
        /// abort text.
        /// </summary>
        private void CommissioningDataUnzipInvoke(string strZippedDataSourceDirectory)
        {
            try
            {
                if (this.CommissioningInProgress != null)
                    this.CommissioningInProgress(true);
                m_enState = State.WriteCommissioningData;
                m_boCommissioningError = false;

                // This compares exact types. On a PageCommissioningStartup start page no progress
                // dialog is created and a fixed English abort text is used, so clGeneralSettings
                // is not read on that path.
                if (Program.clStartPage.GetType() != typeof(PageCommissioningStartup))
                {
                        m_clProgress = new DialogProgress(GUI.clGeneralSettings.strCaptionReadCommissioningButton);
                        m_strActionAborted = GUI.clGeneralSettings.strTextConfiguationNotRead;
                }
                else
                {
                        m_clProgress = null;
                        m_strActionAborted = "The configuration could not been read!";
                }

                // The archive must sit directly in the given directory under this exact name; if
                // it is missing, the throw below leads to the catch.
                string strConfigZipFile = Path.Combine(strZippedDataSourceDirectory, "Config.zip");
                if (File.Exists(strConfigZipFile) == true)
                {
                    if (GUI.clGeneralSettings != null)
                    {
                        if (GUI.clGeneralSettings.boCharacterSetExtended == true)
                        {
                            // With the extended character set enabled, the font file named in the
                            // current settings is removed from the additional font directory
                            // before the new data is unpacked.
                            string strFontFile = Path.Combine(GUI.cstrAdditionalFontDirectory, GUI.clGeneralSettings.strFontName);
                            DeviceSettings.FontHandler.RemoveFont(strFontFile);
                        }
                    }

                    m_clCommissioner.CommissioningDataUnzip(strZippedDataSourceDirectory);

                    // ShowDialog blocks this method until a handler closes m_clProgress. On the
                    // startup page there is no dialog, and the method returns right after starting
                    // the unzip.
                    Program.StopStandByTimer();
                    if (m_clProgress != null)
                        m_clProgress.ShowDialog();
                }
                else
                {
                    throw new Exception("File does not Exist: Config.zip. Unable to unzip the commissioning data");
                }

            }
            catch (Exception ex)
            {
                // The dialog may already exist when the failure comes after its creation, so it is
                // closed and released. Listeners are told that commissioning has stopped.
                m_boCommissioningError = true;
                RemoteExceptionReport(ex);
                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }

                if (this.CommissioningInProgress != null)
                    this.CommissioningInProgress(false);

                // The abort text chosen above also covers the startup page, where GeneralSettings
                // may not be loaded.
                Touch2MessageBox.Show(m_strActionAborted, MessageBoxButtons.OK);
            }

        }

        /// <summary>
        /// Unzipping the commissioning data from a source directory.
        /// </summary>
        /// <param name="strZippedDataSourceDirectory">Source Directory containing the zip file to unzip.</param>
        public void CommissioningDataUnzip(string strZippedDataSourceDirectory)
        {
            CommissioningDataUnzipInvoke(strZippedDataSourceDirectory);
        }

        #endregion

        #region Zip
        /// <summary>
        /// Follows the same pattern as the unzip path, but without the Config.zip check, the
        /// start-page choice or the CommissioningInProgress event. clGeneralSettings must be
        /// loaded, because its texts are read unconditionally.
        /// </summary>
        private void CommissioningDataZipInvoke(string strZippedDataDestinationDirectory)
        {
            try
            {
                m_enState = State.ReadCommissioningData;
                m_strActionAborted = GUI.clGeneralSettings.strTextConfigurationNotWritten;
                m_boCommissioningError = false;

                m_clProgress = new DialogProgress(GUI.clGeneralSettings.strCaptionWriteConfigurationButton);

                m_clCommissioner.CommissioningDataZip(strZippedDataDestinationDirectory);

                Program.StopStandByTimer();
                m_clProgress.ShowDialog();
            }
            catch (Exception ex)
            {
                m_boCommissioningError = true;
                RemoteExceptionReport(ex);
                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }
                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextConfiguationNotRead, MessageBoxButtons.OK);
            }

        }

        /// <summary>
        /// Zipping the commissioning data to a destination directory.
        /// </summary>
        /// <param name="strZippedDataDestinationDirectory">Destination Directory to place the archived data in.</param>
        public void CommissioningDataZip(string strZippedDataDestinationDirectory)
        {
            CommissioningDataZipInvoke(strZippedDataDestinationDirectory);
        }
        #endregion

        #endregion

        #region Diashow
        /// <summary>
        /// Stores the caption and the result texts for DiaShowProgressIndication and
        /// DiaShowCompleted, then starts the download in ReadDiaShow state and waits in the dialog.
        /// </summary>
        private void DiaShowDownloadInvoke(string strSourceDirectory)
        {
            try
            {
                m_strCaptionDiaShowProgress = GUI.clGeneralSettings.strCaptionReadDiashowButton;
                m_strActionComplete = GUI.clGeneralSettings.strTextDiaShowReadSuccesfully;
                m_strActionAborted = GUI.clGeneralSettings.strTextDiashowNotRead;
                m_boCommissioningError = false;

                m_clProgress = new DialogProgress(GUI.clGeneralSettings.strCaptionReadDiashowButton);

                // Set before the commissioner call so that a completion event finds ReadDiaShow;
                // in any other state DiaShowCompleted skips closing the dialog and emptying the
                // download directory.
                m_enState = State.ReadDiaShow;
                m_clCommissioner.DiaShowDownload(strSourceDirectory);

                Program.StopStandByTimer();
                m_clProgress.ShowDialog();
            }
            catch (Exception ex)
            {
                // This catch shows only the not-read text; the exception itself is not passed to
                // RemoteExceptionReport.
                m_boCommissioningError = true;
                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }
                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextDiashowNotRead, MessageBoxButtons.OK);
            }

        }
        /// <summary>
        /// method for downloading the diashow files from a source directory.
        /// </summary>
        /// <param name="strSourceDirectory">The source directory.</param>
        public void DiaShowDownload(string strSourceDirectory)
        {
            DiaShowDownloadInvoke(strSourceDirectory);
        }
        /// <summary>
        /// Mirrors the download path in WriteDiaShow state; on completion, DiaShowCompleted creates
        /// Update.txt in the upload directory instead of emptying a directory.
        /// </summary>
        private void DiaShowUploadInvoke(string strDestinationDirectory)
        {
            try
            {
                m_strCaptionDiaShowProgress = GUI.clGeneralSettings.strCaptionWriteDiashowButton;
                m_strActionComplete = GUI.clGeneralSettings.strTextDiaShowPicturesStored;
                m_strActionAborted = GUI.clGeneralSettings.strTextDiashowNotWritten;
                m_boCommissioningError = false;

                m_clProgress = new DialogProgress(GUI.clGeneralSettings.strCaptionWriteDiashowButton);

                m_enState = State.WriteDiaShow;
                m_clCommissioner.DiaShowUpload(strDestinationDirectory);

                Program.StopStandByTimer();
                m_clProgress.ShowDialog();
            }
            catch (Exception ex)
            {
                m_boCommissioningError = true;
                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }
                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextDiashowNotWritten, MessageBoxButtons.OK);
            }
        }
        /// <summary>
        /// method for uploading the diashow files to a destination directory.
        /// </summary>
        /// <param name="strDestinationDirectory">The destination directory.</param>
        public void DiaShowUpload(string strDestinationDirectory)
        {
            DiaShowUploadInvoke(strDestinationDirectory);
        }
        #endregion

        #region SystemInformation

        private void SystemInformationCompleted(Commissioning.SystemInformation clSystemInformation)
        {
        }

        #endregion

        #region FileManager event handlers

        /// <summary>
        /// Reports the copy twice: to ProgressIndication subscribers with a fixed English caption,
        /// and to an open dialog with the localized caption.
        /// </summary>
        private void FileManagerProgressIndication(Byte bProgress)
        {
            if (this.ProgressIndication != null)
                this.ProgressIndication("Copying XScale SW", bProgress);
            if (m_clProgress != null)
            {
                m_clProgress.strCaption =
                    GUI.clGeneralSettings.strTextCopyApplicationFirmware;
                m_clProgress.bValue = bProgress;
            }
        }

        /// <summary>
        /// Event to handle the progress indication of the file manager used for
        /// transferring the new XScale SW to the local directory.
        /// </summary>
        /// <param name="bProgress">Value from 0 to 100.</param>
        private void m_clFileManager_ProgressIndication(Byte bProgress)
        {
            // Posts the progress value to the start page's thread, where the dialog can be
            // updated.
            Program.clStartPage.BeginInvoke(new FileManagerProxy.ProgressIndicationDelegate(this.FileManagerProgressIndication)
                , new object[] { (Byte)bProgress });
        }

        /// <summary>
        /// Automatic Reboot, triggered by a timer if rebooted automatically by commissioning
        /// 
        /// </summary>
        /// <param name="clRebootDevice">Boolean indicating whether the device should be rebooted</param>
        private void AutoRebootInvoke(Object clRebootDevice)
        {
            // The timer hands over its state object as Object. The code below supplies true after
            // a firmware copy on an uninitialized GUI, and false when no copy was needed.
            bool boRebootDevice = (bool)clRebootDevice;
            Program.WatchdogForce(boRebootDevice);
        }
        /// <summary>
        /// Event handler to execute the update of the firmware.
        /// </summary>
        private void FileManagerOperationCompleted()
        {
            // Runs after the XScale copy finishes: the commissioner is told the update is done, a
            // reboot text is chosen and shown, and WatchdogForce(true) follows the message box.
            m_clCommissioner.UpdateFirmwareXscaleDone();
            String strReboot;
            // Without an initialized GUI a fixed text is used, and a one-shot timer calls
            // AutoRebootInvoke(true) after 10000 ms, independently of the message box below.
            if (GUI.boInitialized == true)
                strReboot = GUI.clGeneralSettings.strTextConfigurationReadReboot;
            else
            {
                strReboot = "The Configuration has been read. The Panel will reboot.";
                m_clAutoRebootTimer = new System.Threading.Timer(new TimerCallback(AutoRebootInvoke), true, 10000, System.Threading.Timeout.Infinite);
            }
            
                Touch2MessageBox.Show(strReboot, MessageBoxButtons.OK, 10, DialogResult.OK);
            Program.WatchdogForce(true);
        }

        /// <summary>
        /// Event to handle the file operation completed of the file manager.
        /// </summary>
        private void m_clFileManager_OperationCompleted()
        {
            // The completion is posted, so the firmware follow-up and its message box run on the
            // start page's thread.
            Program.clStartPage.BeginInvoke(new FileManagerProxy.OperationCompletedDelegate(this.FileManagerOperationCompleted));
        }
        private void FileManagerExceptionOccured(Exception clException)
        {
            RemoteExceptionReport(clException);
        }
        private void m_clFileManager_ExceptionOccured(Exception clException)
        {
            // Copy exceptions are reported on the start page's thread directly through
            // RemoteExceptionReport.
            Program.clStartPage.BeginInvoke(
                new FileManagerProxy.ExceptionOccuredDelegate(this.RemoteExceptionReport),
                new object[] { clException });
        }
        #endregion

        #region clCommissioner Events

        private void clCommissioner_OnSystemInformationCompleted(Commissioning.SystemInformation clSystemInformation)
        {
            // Passes the gathered system information to SystemInformationCompleted on the start
            // page's thread.
            Program.clStartPage.BeginInvoke(new SystemInformationCompletedDelegate(this.SystemInformationCompleted),
                new object[] { clSystemInformation });
        }

        #region System Information Progress Indication
        /// <summary>
        /// Handler to update the progress of System Information gathering.
        /// </summary>
        private void SystemInformationProgressIndication(byte bProgressValue)
        {
            //update modal 
            if (m_clProgress != null)
            {
                // Only updates a dialog that is already open; this progress writes no marker file.
                m_clProgress.strCaption = GUI.clGeneralSettings.strCaptionReadingSystemInformation;
                m_clProgress.bValue = bProgressValue;
            }
        }

        /// <summary>
        /// Handler to update the progress of System Information gathering. In order to provide
        /// intercomponent calls, the delegate is called over Invoke to the main window thread.
        /// </summary>
        /// <param name="bProgressValue">Value between 0 and 100.</param>
        private void clCommissioner_OnSystemInformationProgressIndication(byte bProgressValue)
        {
            //Calling from Window Thread
            Program.clStartPage.BeginInvoke(new SystemInformationProgressIndicationDelegate(this.SystemInformationProgressIndication),
                new object[] { bProgressValue });
        }

        #endregion

        #region Commissioning Data Progress Indication
        private void CommissioningDataProgressIndication(byte bProgressValue)
        {
            // Subscribers get a fixed English caption, while the dialog uses the localized one.
            if (ProgressIndication != null)
                ProgressIndication("Reading Configuration", bProgressValue);

            if (m_clProgress != null)
            {
                m_clProgress.strCaption = GUI.clGeneralSettings.strCaptionReadCommissioningButton;
                m_clProgress.bValue = bProgressValue;
            }
            // Replaces any previous marker with one named after the percentage, so the directory
            // holds only the latest step. For example, 42 gives "42%.prg".
            DeleteProgressFiles();
            FileStream cls = File.Create(Path.Combine(GUI.cstrProgressErrorDirectory, bProgressValue.ToString() + "%.prg"));
            cls.Close();
        }
        public void DeleteErrorLogFile()
        {
            // Removes the same Error.log file that the constructor's logger writes to, if it
            // exists.
            string strErrorLogFile = Path.Combine(GUI.cstrProgressErrorDirectory, "Error.log");
            if (File.Exists(strErrorLogFile) == true)
                File.Delete(strErrorLogFile);
        }
        public void DeleteProgressFiles()
        {
            // Do not delete the Error.log file anymore, since it needs to log the whole BCU Programming Procedure.
            // Delete all other progress files
            string[] astrFileNames = Directory.GetFiles(GUI.cstrProgressErrorDirectory);
            foreach (string strFileName in astrFileNames)
            {
                // Only names ending in ".prg" are removed, so Error.log and any other files in the
                // directory remain.
                if (strFileName.EndsWith(".prg") == true)
                {
                    File.Delete(strFileName);
                }
            }
        }
        /// <summary>
        /// Handler to update the progress of the Commissioning. In order to provide
        /// intercomponent calls, the delegate is called over Invoke to the main window thread.
        /// </summary>
        /// <param name="bProgressValue">Value between 0 and 100.</param>
        private void clCommissioner_OnCommissioningDataProgressIndication(byte bProgressValue)
        {
            //Calling from Window Thread
            Program.clStartPage.BeginInvoke(new UpdateProgressBarInvokation(CommissioningDataProgressIndication),
                new object[] { bProgressValue });
        }
        #endregion

        #region Commissioning Exception
        /// <summary>
        /// Sets the error flag before any completion handler posted after it runs, so
        /// CommissioningDataWritten takes its error branch and CommissioningDataRead skips its
        /// success message. The abort text comes from the start method.
        /// </summary>
        private void CommissioningException(Exception clException)
        {
            m_boCommissioningError = true;
            RemoteExceptionReport(clException);
            if (m_clProgress != null)
            {
                m_clProgress.Close();
                m_clProgress = null;
            }
            Touch2MessageBox.Show(m_strActionAborted, MessageBoxButtons.OK);
        }
        /// <summary>
        /// Handler to show an exception that occurred while executing an unzip or zip action of the commissioning data.
        /// </summary>
        /// <param name="clException">Exception occured.</param>
        private void clCommissioner_OnExceptionOccured(Exception clException)
        {
            // Forwards the commissioner's exception to CommissioningException on the start page's
            // thread.
            Program.clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(this.CommissioningException),
                new object[] { clException });
        }

        #endregion

        #region Commissioning Operation Completed
	    /// <summary>
	    /// Determines what happens after all the commissioning data 
        /// has been transfered (either successfully, or in an error case)
	    /// </summary>
        void CommissioningComplete()
        {
            // Dispatches on the state set by the start method. After CommissioningDataUnzip the
            // state is WriteCommissioningData, so CommissioningDataWritten runs; any other state
            // is logged as a GUIException. Afterwards the state returns to Idle and the Program
            // flag is cleared.
            if (m_enState == State.WriteCommissioningData)
                this.CommissioningDataWritten();
            else if (m_enState == State.ReadCommissioningData)
                this.CommissioningDataRead();
            else
                this.RemoteExceptionReport(new GUIException("Unexpected State: " + m_enState.ToString() + "in CommissioningComplete"));

            m_enState = State.Idle;
            Program.boCommissioningInProgress = false;
        }

        /// <summary>
        /// Handles the exception occurring at the remote commissioning (zipping and unzipping of the commissioning data).
        /// </summary>
        /// <param name="clException">Exception that occurred.</param>
        void RemoteExceptionReport(Exception clException)
        {
            // Builds one "Type: Message" line for the outer exception and one for each inner
            // exception. An Exception wrapping an IOException gives two lines, outer first. The
            // text goes to Error.log before Program.ViewAndLogException receives the outer
            // exception.
            Exception clInner = clException.InnerException;
            string strExceptionMessages = clException.GetType().ToString() + ": "
                + clException.Message + "\r\n";

            while (clInner != null)
            {
                strExceptionMessages += clInner.GetType().ToString() + ": ";
                strExceptionMessages += clInner.Message;
                strExceptionMessages += "\r\n";

                clInner = clInner.InnerException;
            }
            
            m_clLogFile.WriteLine(strExceptionMessages, LogCategory.enError);

            Program.ViewAndLogException(clException);         
        }

        /// <summary>
        /// Handles the finished reading of commissioning data from Panel to Media.
        /// </summary>
        void CommissioningDataRead()
        {
            // Closing the dialog ends the ShowDialog wait in the zip path. On error the flag is
            // only reset, because the abort text has already been shown.
            if (m_clProgress != null)
            {
                m_clProgress.Close();
                m_clProgress = null;
            }
            if (m_boCommissioningError == false)
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextConfigurationWrittenToUsb, MessageBoxButtons.OK, 5, DialogResult.OK);
                else
                    m_boCommissioningError = false;
        }

        /// <summary>
        /// Handles the finished writing of commissioning data from Media to Panel
        /// </summary>
        void CommissioningDataWritten()
        {
            try
            {
                // Runs after the unzip path completes; the branch taken depends on the error flag
                // and on whether the commissioner requires an XScale firmware update.
                if (m_boCommissioningError == false)
                {
                    //additional operation - update of the firmware
                    if (m_clCommissioner.boCheckUpdateFirmwareXscaleIsRequired() == true)
                    {
                        string test;
                        // Each missing path is reported in its own message box.
                        if (Directory.Exists(GUI.cstrPathXScaleSwSource) == false)
                        {
                            test = "Unexpected Exception while copying the XScale Software: The Source Path "
                                             + GUI.cstrPathXScaleSwSource + " does not exist!";
                            Touch2MessageBox.Show(test, MessageBoxButtons.OK);
                            
                        }
                        if (Directory.Exists(GUI.cstrPathXScaleSwDestination) == false)
                        {
                            test = "Unexpected Exception while copying the XScale Software: The Destination Path "
                                            + GUI.cstrPathXScaleSwDestination + " does not exist!";
                            Touch2MessageBox.Show(test, MessageBoxButtons.OK);
                        }

                        
                        DirectoryInfo clSourceDirectory = new DirectoryInfo(GUI.cstrPathXScaleSwSource);
                        DirectoryInfo clDestinationDirectory = new DirectoryInfo(GUI.cstrPathXScaleSwDestination);

                        //copy files/directories from source to destination directory
                        m_clFileManager.Copy(clSourceDirectory, clDestinationDirectory, true, true);
                    }
                    //no operation left
                    else
                    {
                        // Without a firmware step, listeners learn that commissioning has ended,
                        // and the success text is shown before WatchdogForce(false).
                        if (this.CommissioningInProgress != null)
                            this.CommissioningInProgress(false);
                        //Show successfull ending message
                        
                        String strReboot;
                        // Without loaded settings a fixed text is used, and a one-shot 10000 ms
                        // timer calls AutoRebootInvoke(false) independently of the message box.
                        if (GUI.clGeneralSettings != null)
                            strReboot = GUI.clGeneralSettings.strTextConfigurationRead;
                        else
                        {
                            strReboot = "The Configuration has been read. The Application will be restarted.";
                            m_clAutoRebootTimer = new System.Threading.Timer(new TimerCallback(AutoRebootInvoke), false, 10000, System.Threading.Timeout.Infinite);
                        }

                        Touch2MessageBox.Show(strReboot, MessageBoxButtons.OK, 10, DialogResult.OK);

                        Program.WatchdogForce(false);
                    }
                }
                else
                {
                    // Error branch: the dialog is closed and WatchdogForce(false) is called
                    // without a message, since CommissioningException or the start method's catch
                    // has already shown the abort text.
                    if (m_clProgress != null)
                    {
                        m_clProgress.Close();
                        m_clProgress = null;
                    }
                    Program.WatchdogForce(false);
                }
            }
            catch (Exception ex)
            {
                // An exception in this follow-up is logged and shown through
                // RemoteExceptionReport; CommissioningComplete still resets the state afterwards.
                RemoteExceptionReport(ex);
            }
        }

        /// <summary>
        /// Handler to determine that the commissioning data has been completely transfered (either successfully, or in an error case).
        /// </summary>       
        private void clCommissioner_OnCommissioningDataCompleted()
        {
            // Posting the completion puts it behind any progress or exception events posted
            // earlier, so the error flag is already up to date when CommissioningComplete reads
            // it.
            Program.clStartPage.BeginInvoke(new OperationCompletedInvokation(this.CommissioningComplete));
        }
        #endregion

        #endregion

        #region DiaShow
        /// <summary>
        /// Updates the caption and value from the texts stored by the start method, shows the
        /// dialog modally if it is not yet visible, and rewrites the percent marker file in the
        /// same way as CommissioningDataProgressIndication.
        /// </summary>
        private void DiaShowProgressIndication(byte bProgressValue)
        {
            if (m_clProgress != null)
            {
                m_clProgress.strCaption = m_strCaptionDiaShowProgress;
                m_clProgress.bValue = bProgressValue;
                if (m_clProgress.Visible == false)
                    m_clProgress.ShowDialog();
            }
            DeleteProgressFiles();
            FileStream cls = File.Create(Path.Combine(GUI.cstrProgressErrorDirectory, bProgressValue.ToString() + "%.prg"));
            cls.Close();
        }
        private void DiaShowCompleted()
        {
            // Only a slideshow state does the clean-up; a completion in any other state goes
            // straight to the message and the flags.
            if (m_enState == State.ReadDiaShow || m_enState == State.WriteDiaShow)
            {
                if (m_clProgress != null)
                {
                    m_clProgress.Close();
                    m_clProgress = null;
                }
                //upload
                if (m_enState == State.WriteDiaShow)
                {
                    //write update.txt -> show the watchdog that the panel should callCreateDiashow -> if the proper images on the diashow
                    FileStream cls = File.Create(Path.Combine(GUI.cstrUploadDiaShowDirectory, "Update.txt"));
                    // The file handle is closed at once; the file's existence is what matters, not
                    // its content.
                    cls.Close();
                }
                else //downl
                {
                    // A completed download empties the download directory. Only files are deleted;
                    // subdirectories are not touched.
                    string[] astrFileNames = Directory.GetFiles(GUI.cstrDownloadDiaShowDirectory);
                    foreach (string strFileName in astrFileNames)
                    {
                        File.Delete(strFileName);
                    }
                }
                m_enState = State.Idle;
            }
            // After a slideshow step the state is Idle here, so the complete text is shown unless
            // an error was flagged. It is suppressed while commissioning data is being written.
            // Both shared flags are then cleared.
            if (m_boCommissioningError == false && m_enState != State.WriteCommissioningData)
                    Touch2MessageBox.Show(m_strActionComplete, MessageBoxButtons.OK, 5, DialogResult.OK);
            Program.boCommissioningInProgress = false;
            m_boCommissioningError = false;
        }

        private void clCommissioner_OnDiaShowCompleted()
        {
            // Runs DiaShowCompleted on the start page's thread, behind any progress already
            // posted.
            Program.clStartPage.BeginInvoke(new OperationCompletedInvokation(this.DiaShowCompleted));
        }

        /// <summary>
        /// Posts each slideshow progress value to the start page's thread, where the dialog and the
        /// marker file are updated.
        /// </summary>
        private void clCommissioner_OnDiaShowProgressIndication(byte bProgressValue)
        {
            //Calling from Window Thread
            Program.clStartPage.BeginInvoke(new UpdateProgressBarInvokation(DiaShowProgressIndication),
                new object[] { bProgressValue });
        }

        #endregion
    }
}

/*
 * Implements the main window's device and view menu commands as nested UICommand classes, each
 * holding the MainWindow and working on its device, element tree, property grid, preview proxy and
 * resource monitor fields. Reading a device gets an image folder, either downloaded over FTP into
 * a temporary folder or picked by the user. It then loads the image, asks the user about version
 * and content warnings, and imports the chosen parts into the current device before handing that
 * device to the tree and grid controls again. Writing an unloaded image, reading system status,
 * toggling the firmware update flag, showing the preview or resource monitor, adding elements and
 * opening options follow the same Execute and UpdateUIState pattern. The last used image folder is
 * shared between commands through the DeviceImageFolder user setting, and long steps run under a
 * ProgressDialog and wait cursor that finally blocks restore.
 */
namespace Ixlavik.TouchPanel2V20.MainUI {
    using BusinessLogic;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using UIControls;
    using ResourceFactory;

    /// <summary>
    ///    This class represents the main window of the application.
    /// </summary>

    public partial class MainWindow : Form {
        #region class DeviceReadCommand

        private partial class DeviceReadCommand : UICommand {

            /// <summary>
            /// Runs the read in three stages: obtain a folder holding a device image, load it into
            /// an ImportInfo and confirm the warnings, then import the options chosen in
            /// ExportImportDialog into the current device. Once a folder is obtained, every exit,
            /// early returns included, passes through the outer finally, so an FTP temp folder is
            /// removed however the command ends.
            /// </summary>
            public override void Execute ( IWin32Window owner ) {

                // Answering No ends the command before any folder is created or any dialog is
                // opened.
                if ( MessageBox.Show ( owner, ResFactory.ResourceManager.GetString ( "Message_ImportRoot" ), ResFactory.ResourceManager.GetString ( "Message_UserWarning" ), MessageBoxButtons.YesNo, MessageBoxIcon.Warning ) == DialogResult.No ) {
                    return;                 // end of command
                }

                // Stays null unless a folder is obtained; a null path later ends the command
                // without loading anything.
                string sDownloadPath = null;

                // With m_boUseFtp set, the image is downloaded into a new temporary folder;
                // otherwise the user picks a local folder.
                if ( m_boUseFtp ) {

                    // download from FTP into the GUID named folder in the users temp folder

                    string sGuid = Guid.NewGuid().ToString ( "N" );
                    // The "N" format gives 32 hex digits without hyphens, so every run gets its
                    // own folder under the user's temp path.
                    sDownloadPath = Path.Combine ( Path.GetTempPath(), sGuid );

                    if ( ! Directory.Exists ( sDownloadPath ) ) {
                        Directory.CreateDirectory ( sDownloadPath );
                    }

                    // The server comes from the device's own general settings, while the proxy is
                    // a per-user setting.
                    FtpServer                           clFtpServer     =  m_clMainWindow.m_clDevice.Root.GeneralSettings.FtpServer;
                    FtpServer                           clFtpProxy      =  GlobalUserSettings.FtpProxy;

                    // Both the FTP access and the progress dialog are disposed when the download
                    // ends, whether it succeeded or not.
                    using ( FtpAccess clFtpAccess = new FtpAccess ( clFtpServer, clFtpProxy ) ) {
                        using ( ProgressDialog clProgressDialog = new ProgressDialog() ) {
                            clProgressDialog.Title              = ResFactory.ResourceManager.GetString ( "Title_ReadingFromFtp" );
                            clProgressDialog.Animation          = ProgressAnimation.FileCopy;
                            clProgressDialog.ShowImmediately    = true;
                            clProgressDialog.Start ( m_clMainWindow );

                            // Saved before switching to the wait cursor so the finally block can
                            // restore whatever cursor was showing.
                            Cursor clCursor                 = m_clMainWindow.Cursor;
                            m_clMainWindow.Cursor           = Cursors.WaitCursor;

                            try {
                                // The progress dialog is passed in so the download can report
                                // progress; a user cancel arrives as OperationAbortedException.
                                clFtpAccess.ReadConfiguration ( sDownloadPath, clProgressDialog );
                            }
                            catch ( OperationAbortedException ) {
                                // nothing to do - operation aborted by user
                                Device.RecursiveDeleteDirectory ( sDownloadPath );
                                // Clearing the path after deleting the partial download makes the
                                // null check below end the command quietly.
                                sDownloadPath   = null;
                            }
                            catch ( Exception eException ) {
                                // Any other failure is shown with the exception message, and the
                                // partial download is removed just as after a cancel.
                                MessageBox.Show ( owner, eException.Message, m_clMainWindow.Text );
                                Device.RecursiveDeleteDirectory ( sDownloadPath );
                                sDownloadPath   = null;
                            }
                            finally {
                                // Runs on success, cancel and error alike, so the dialog is
                                // stopped and the cursor restored in every case.
                                clProgressDialog.Stop();
                                m_clMainWindow.Cursor   = clCursor;
                            }
                        }
                    }
                }
                else {

                    // local directory; get path from user

                    FolderBrowserDialog dlgFolder   = new FolderBrowserDialog();
                    // The folder must already hold an image for a read, so no new folder can be
                    // created from the browser.
                    dlgFolder.ShowNewFolderButton   = false;

                    // Starts the browser at the folder stored by an earlier read, unload or system
                    // status command; null when nothing was stored yet.
                    string sImageFolder             = (string)GlobalUserSettings.Get ( "DeviceImageFolder", typeof(string) );

                    if ( sImageFolder != null ) {
                        dlgFolder.SelectedPath      = sImageFolder;
                    }

                    if ( dlgFolder.ShowDialog ( owner ) == DialogResult.OK ) {

                        // This is the user's own folder; the outer finally deletes the folder only
                        // when m_boUseFtp is set, so a local folder is left in place.
                        sDownloadPath               = dlgFolder.SelectedPath;

                        // check, if the folder contains a valid Touch Panel 2 image

                        if ( ! File.Exists ( Path.Combine ( sDownloadPath, "config.hex" ) ) ) {
                            // For manufacturer IDs 12 and 100 one panel name in the message text
                            // is swapped for another before it is shown; other IDs see the
                            // resource string as is.
                            string sMessage             = ResFactory.ResourceManager.GetString ( "Message_NoDeviceDataFound" );
                            if ( ( m_clMainWindow.m_clDevice.ManufacturerID == 12 ) ||
                                 ( m_clMainWindow.m_clDevice.ManufacturerID == 100 ) ) {
                                sMessage                    = sMessage.Replace ( "Touch Panel 2", "Touch Panel 7" );
                            }
                            MessageBox.Show ( owner, sMessage, m_clMainWindow.Text, MessageBoxButtons.OK, MessageBoxIcon.Error );
                            // The invalid folder is not stored in the setting, so the next browse
                            // starts at the last valid folder.
                            return;             // end of command, folder is not valid
                        }

                        // remember the current folder for the next call of the command

                        GlobalUserSettings.Set ( "DeviceImageFolder", sDownloadPath );
                    }
                }

                // Reached with null when the FTP download failed or was cancelled, or when the
                // user cancelled the folder browser.
                if ( sDownloadPath == null ) {
                    return;                 // no folder
                }

                try {
                    // Assigned only inside the try below, and every catch there returns, so it is
                    // always set when read after the using block.
                    Device.ImportInfo   stImportInfo;

                    using ( ProgressDialog  clProgressDialog = new ProgressDialog() ) {
                        // Brings the main window forward before the progress dialog is started
                        // over it.
                        m_clMainWindow.Activate();
                        clProgressDialog.Title              = ResFactory.ResourceManager.GetString ( "Title_ReadingFromMedium" );
                        clProgressDialog.Animation          = ProgressAnimation.FileCopy;
                        clProgressDialog.ShowImmediately    = true;
                        clProgressDialog.Start ( m_clMainWindow );

                        Cursor clCursor                 = m_clMainWindow.Cursor;
                        m_clMainWindow.Cursor           = Cursors.WaitCursor;

                        try {
                            // Returns the loaded root together with the relative configuration and
                            // firmware versions that the checks below test.
                            stImportInfo    = Device.LoadImage ( sDownloadPath, m_clMainWindow.m_clDevice );
                        }
                        catch ( OperationAbortedException ) {
                            // nothing to do - operation aborted by user
                            return;
                        }
                        catch ( LoadImageException eException ) {
                            // The dialog, window and cursor are restored before the warning
                            // appears so the message box shows over a normal window; the finally
                            // block then runs the same steps again after the return.
                            clProgressDialog.Stop();
                            m_clMainWindow.Activate();
                            m_clMainWindow.BringToFront();
                            m_clMainWindow.Cursor       = clCursor;
                            MessageBox.Show ( owner, eException.Message, m_clMainWindow.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                            return;
                        }
                        finally {
                            // Also runs after the returns in the catch blocks, and those returns
                            // still pass through the outer finally that removes an FTP temp
                            // folder.
                            clProgressDialog.Stop();
                            m_clMainWindow.Activate();
                            m_clMainWindow.BringToFront();
                            m_clMainWindow.Cursor       = clCursor;
                        }
                    }

                    // The warnings are asked in turn, and any answer other than the positive one
                    // ends the command before the device is changed: an older configuration needs
                    // Yes, an older firmware OK, a newer firmware OK.
                    if ( stImportInfo.RelativeConfigVersion == Device.RelativeVersion.Older ) {     // old configuration
                        if ( MessageBox.Show ( owner, ResFactory.ResourceManager.GetString ( "Message_RelativeConfigVersion_Older" ), m_clMainWindow.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning ) != DialogResult.Yes ) {
                            return; // break up
                        }
                    }
                    // Older and newer firmware are exclusive cases, so at most one firmware
                    // warning is shown; an equal version shows none.
                    if ( stImportInfo.RelativeFirmwareVersion == Device.RelativeVersion.Older ) {   // downgrade
                        if ( MessageBox.Show ( owner, ResFactory.ResourceManager.GetString ( "Message_RelativeFirmwareVersion_Older" ), m_clMainWindow.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning ) != DialogResult.OK ) {
                            return; // break up
                        }
                    }
                    else if ( stImportInfo.RelativeFirmwareVersion == Device.RelativeVersion.Newer ) {  // upgrade
                        // For a newer firmware Cancel is the default button, so pressing Enter
                        // aborts.
                        if ( MessageBox.Show ( owner, ResFactory.ResourceManager.GetString ( "Message_RelativeFirmwareVersion_Newer" ), m_clMainWindow.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2 ) != DialogResult.OK ) {
                            return; // break up
                        }
                    }

                    // verify if benutzerdefiniert data and non visual function page is still unchanged

                    bool    boAllUnchanged  = true;
                    // The image counts as unchanged only if every top-level child passes: the
                    // non-visual functions page holds at most two children, each navigation page
                    // has none, and no page of any other type exists. For example a functions page
                    // with 2 children plus an empty navigation page stays unchanged, while one
                    // more child on either page, or any other page, clears the flag.
                    foreach ( Element clChild in stImportInfo.ImportedRoot.Root.Children ) {

                        if ( clChild is NonVisualFunctionsPage ) {
                            if ( clChild.Children.Count > 2 ) {     // node plus two system nodes
                                boAllUnchanged      = false;
                            }
                        }
                        else if ( clChild is NavigationPage ) {
                            if ( clChild.Children.Count > 0 ) {
                                boAllUnchanged      = false;
                            }
                        }
                        else {      // A-page
                            boAllUnchanged      = false;
                        }
                    }

                    // An unchanged image needs an explicit Yes, with No as the default, before it
                    // is imported.
                    if ( boAllUnchanged == true ) {
                        if ( MessageBox.Show ( owner, ResFactory.ResourceManager.GetString ( "Message_Read_Unloaded" ), m_clMainWindow.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2 ) != DialogResult.Yes ) {
                            return; // break up
                        }
                    }

                    // ensure that there is always an main navigation page

                    if ( stImportInfo.ImportedRoot.Root.MainNavigationPage == null ) {
                        // The page IDs below are set to the main navigation page reference, so one
                        // is added when the loaded image has none.
                        stImportInfo.ImportedRoot.Root.AddChild ( new NavigationPage() );
                    }

                    // ensure, that the standard page and home page IDs are set

                    if ( stImportInfo.ImportedRoot.Root.GeneralSettings.StandardPageID.IsEmpty ) {
                        // Only empty IDs fall back to the main navigation page; IDs already set in
                        // the image are kept.
                        stImportInfo.ImportedRoot.Root.GeneralSettings.StandardPageID               = PageRef.MainNavigationPage;
                    }

                    if ( stImportInfo.ImportedRoot.Root.GeneralSettings.NavigationHomePageID.IsEmpty ) {
                        stImportInfo.ImportedRoot.Root.GeneralSettings.NavigationHomePageID         = PageRef.MainNavigationPage;
                    }

                    // retrieve page icon image

                    Image   clPageImage             =  m_clMainWindow.m_clElementTree.ImageList.Images[15];

                    // join languages and group addresses from the current image

                    ExportImportDialog  dlgOptions  = new ExportImportDialog ( m_clMainWindow.m_clDevice, stImportInfo.ImportedRoot, stImportInfo, clPageImage );

                    // The options dialog gets the current device, the imported root and its info;
                    // the import only runs when the user confirms with OK, otherwise nothing is
                    // merged.
                    if ( dlgOptions.ShowDialog ( owner ) == DialogResult.OK ) {

                        Cursor                      clSaveCursor        = m_clMainWindow.Cursor;
                        m_clMainWindow.Cursor                           = Cursors.WaitCursor;

                        // Assigned inside the try; if Import throws, the finally restores the
                        // cursor and the exception leaves the method, so the error checks below
                        // only run after a successful import.
                        Device.ImportResult         stImportResult;

                        try {
                            // Copies the chosen languages and the external group address, internal
                            // group address and slideshow image choices from the dialog into the
                            // import options.
                            Device.ImportOptions        stImportOptions     = new Device.ImportOptions();

                            stImportOptions.ImportLanguages                 = dlgOptions.Languages;
                            stImportOptions.WithExternalGroupAddresses      = dlgOptions.WithExternalGroupAddresses;
                            stImportOptions.WithInternalGroupAddresses      = dlgOptions.WithInternalGroupAddresses;
                            stImportOptions.WithSlideshowImages             = dlgOptions.WithSlideshowImages;

                            // The import is applied to the current device object, and that same
                            // object is then handed to the tree and grid controls again below.
                            stImportResult                                  = m_clMainWindow.m_clDevice.Import ( null, stImportInfo, stImportOptions );

                            if ( stImportInfo.RelativeFirmwareVersion == Device.RelativeVersion.Older ) {   // downgrade
                                // Sets the same flag that DeviceFirmwareUpdateCommand toggles and
                                // shows as checked.
                                m_clMainWindow.m_clDevice.IncludeFirmwareUpdate = true;     // so next time we write to flash
                            }

                            // Clearing the selection before the controls receive the device again,
                            // then selecting the device root afterwards, leaves the tree on the
                            // root of the imported content.
                            m_clMainWindow.m_clElementTree.SelectedElement      = null;

                            m_clMainWindow.m_clElementTree.Device               = m_clMainWindow.m_clDevice;
                            m_clMainWindow.m_clGroupAddressTree.Device          = m_clMainWindow.m_clDevice;
                            m_clMainWindow.m_clPropertyGrid.Device              = m_clMainWindow.m_clDevice;

                            m_clMainWindow.m_clElementTree.SelectedElement      = m_clMainWindow.m_clDevice.Root;
                        }
                        finally {
                            m_clMainWindow.Cursor                               = clSaveCursor;
                        }

                        // are there any errors from the import

                        if ( stImportResult.Errors.Length > 0 ) {
                            // Only shown when at least one error was returned; an empty error
                            // array skips the dialog.
                            ImportErrorDialog   importErrorsDlg = new ImportErrorDialog();
                            importErrorsDlg.Errors              = stImportResult.Errors;

                            importErrorsDlg.ShowDialog ( owner );
                        }

                        // The folder still exists here even for FTP, because the temp folder is
                        // removed only in the outer finally after this question.
                        if ( File.Exists ( Path.Combine ( sDownloadPath, "info.xml" ) ) ) {
                            if ( MessageBox.Show ( owner, ResFactory.ResourceManager.GetString ( "Message_ReadSystemStatus" ),
                                                            m_clMainWindow.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes ) {
                                m_clMainWindow.m_clDevice.ReadSystemStatus ( sDownloadPath );
                            }
                        }
                    }
                }
                finally {
                    // Only the temporary FTP folder is deleted; a folder the user picked is left
                    // in place.
                    if ( m_boUseFtp ) {                                     // delete temp folder again
                        Device.RecursiveDeleteDirectory ( sDownloadPath );
                    }
                }
            }

            /// <summary>
            /// Returns false, as every command in this file does.
            /// </summary>
            public override bool NeedsParentUndoUnit () {
                return false;
            }
        }

        #endregion class DeviceReadCommand

        #region class DeviceReadSystemStatusCommand

        private class DeviceReadSystemStatusCommand : UICommand {
            /// <summary>
            /// Set only by the constructor; supplies the owner window, the window title and the
            /// device.
            /// </summary>
            MainWindow  m_clMainWindow;

            public DeviceReadSystemStatusCommand ( MainWindow clMainWindow ) {

                m_clMainWindow  = clMainWindow;
            }

            /// <summary>
            /// Lets the user pick a folder and reads the device system status from it, without
            /// loading a configuration.
            /// </summary>
            public override void Execute ( IWin32Window owner ) {

                FolderBrowserDialog dlgFolder = new FolderBrowserDialog();
                dlgFolder.ShowNewFolderButton = false;

                string sImageFolder = (string)GlobalUserSettings.Get ( "DeviceImageFolder", typeof ( string ) );
                if ( sImageFolder != null ) {
                    dlgFolder.SelectedPath = sImageFolder;
                }

                // The browser is owned by the main window, while the error message below uses the
                // passed owner.
                if ( dlgFolder.ShowDialog ( m_clMainWindow ) == DialogResult.OK ) {

                    string sDownloadPath            =  dlgFolder.SelectedPath;

                    // check, if the folder contains a valid TouchPanel 2 image

                    if ( ! File.Exists ( Path.Combine ( sDownloadPath, "info.xml" ) ) ) {
                        // Same swap of the panel name for manufacturer IDs 12 and 100 as in the
                        // read command.
                        string sMessage             = ResFactory.ResourceManager.GetString ( "Message_NoDeviceSystemStatusFound" );
                        if ( ( m_clMainWindow.m_clDevice.ManufacturerID == 12 ) ||
                             ( m_clMainWindow.m_clDevice.ManufacturerID == 100 ) ) {
                            sMessage                    = sMessage.Replace ( "Touch Panel 2", "Touch Panel 7" );
                        }
                        MessageBox.Show ( owner, sMessage, m_clMainWindow.Text, MessageBoxButtons.OK, MessageBoxIcon.Error );
                        // The invalid folder is not stored, so the next browse starts at the last
                        // valid one.
                        return;         // end of command, folder not valid
                    }

                    // remember the current folder for the next call of the command

                    GlobalUserSettings.Set ( "DeviceImageFolder", sDownloadPath );

                    // Same call the read command makes after an import when the folder holds an
                    // info.xml.
                    m_clMainWindow.m_clDevice.ReadSystemStatus ( sDownloadPath );
                }
            }

            public override bool NeedsParentUndoUnit () {
                return false;
            }
        }

        #endregion class DeviceReadSystemStatusCommand

        #region class DeviceFirmwareUpdateCommand

        private class DeviceFirmwareUpdateCommand : UICommand {

            private MainWindow  m_clMainWindow;

            public DeviceFirmwareUpdateCommand ( MainWindow clMainWindow ) {
                m_clMainWindow      = clMainWindow;
            }

            public override bool NeedsParentUndoUnit () {
                return false;
            }

            public override void UpdateUIState ( IUpdateUIState clState ) {
                // Shows the item checked while the flag is set; the read command also sets it
                // after a firmware downgrade.
                clState.SetCheck ( m_clMainWindow.m_clDevice.IncludeFirmwareUpdate );
            }

            public override void Execute ( IWin32Window owner ) {
                // Each call flips the flag, so two calls leave it unchanged.
                m_clMainWindow.m_clDevice.IncludeFirmwareUpdate         = ! m_clMainWindow.m_clDevice.IncludeFirmwareUpdate;
            }
        }

        #endregion class DeviceFirmwareUpdateCommand

        #region class DeviceUnloadCommand

        private class DeviceUnloadCommand : UICommand {
            MainWindow m_clMainWindow;

            public DeviceUnloadCommand ( MainWindow clMainWindow ) {
                m_clMainWindow = clMainWindow;
            }

            /// <summary>
            /// Writes an image of a new, unloaded device into a folder the user picks, clearing
            /// that folder first after confirmation.
            /// </summary>
            public override void Execute ( IWin32Window owner ) {

                FolderBrowserDialog dlgFolder   = new FolderBrowserDialog();
                // Unlike the read commands, the browser allows creating a new folder as the
                // target.
                dlgFolder.ShowNewFolderButton   = true;

                string sImageFolder             = (string)GlobalUserSettings.Get ( "DeviceImageFolder", typeof(string) );

                // An empty stored string is skipped as well as null.
                if ( sImageFolder != null && sImageFolder != "" ) {
                    dlgFolder.SelectedPath      = sImageFolder;
                }

                string sUnloadFolder            = null;
                // Repeats the browser until the user picks a folder that is not a drive root, or
                // cancels. For example C:\ has the path root C:\ and is rejected with a message,
                // while C:\Images has root C:\ and is accepted.
                while ( dlgFolder.ShowDialog ( m_clMainWindow ) == DialogResult.OK ) {
                    if ( Path.GetPathRoot ( dlgFolder.SelectedPath ) == dlgFolder.SelectedPath ) {      // root
                        string sMessage           = string.Format ( ResFactory.ResourceManager.GetString ( "Message_TargetDirectoryIsRoot" ), dlgFolder.SelectedPath );
                        MessageBox.Show ( owner, sMessage, m_clMainWindow.Text, MessageBoxButtons.OK, MessageBoxIcon.Error );     // re-prompt
                    }
                    else {
                        sUnloadFolder               = dlgFolder.SelectedPath;
                        break;      // done
                    }
                }

                // Stays null when the user cancelled, so nothing is written.
                if ( sUnloadFolder != null ) {
                    bool    boDirectoyIsNotEmpty = false;

                    // check directory and ask user if delete

                    if ( Directory.Exists ( sUnloadFolder ) ) {
                        // The folder counts as not empty if it holds any file or subfolder at top
                        // level; the question defaults to Cancel, and Cancel ends the command
                        // before anything is deleted or stored.
                        if ( Directory.GetFiles ( sUnloadFolder, "*.*" ).Length > 0 || Directory.GetDirectories ( sUnloadFolder, "*.*" ).Length > 0 ) {
                            boDirectoyIsNotEmpty    = true;
                            string sMessage           = string.Format ( ResFactory.ResourceManager.GetString ( "Message_DeleteTargetDirectory" ), sUnloadFolder );
                            if ( MessageBox.Show ( owner, sMessage, m_clMainWindow.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2 ) != DialogResult.OK ) {
                                return;
                            }
                        }
                    }

                    // remember the current folder for the next call of the command

                    GlobalUserSettings.Set ( "DeviceImageFolder", sUnloadFolder );

                    // The confirmed deletion and the image creation both run under the progress
                    // dialog and wait cursor.
                    using ( ProgressDialog dlgProgress = new ProgressDialog() ) {
                        dlgProgress.Title               = ResFactory.ResourceManager.GetString ( "Title_WritingToMedium" );
                        dlgProgress.Animation           = ProgressAnimation.FileCopy;
                        dlgProgress.ShowImmediately     = true;
                        dlgProgress.Start ( m_clMainWindow );

                        Cursor cSaveCursor              = m_clMainWindow.Cursor;
                        m_clMainWindow.Cursor           = Cursors.WaitCursor;

                        try {
                            // Deletion only runs when the folder was found not empty and the user
                            // agreed; files are deleted one by one, subfolders with
                            // RecursiveDeleteDirectory.
                            if ( boDirectoyIsNotEmpty == true ) {
                                foreach ( string sFilePath in Directory.GetFiles ( sUnloadFolder, "*.*" ) ) {
                                    File.Delete ( sFilePath );
                                }
                                foreach ( string sFolderPath in Directory.GetDirectories ( sUnloadFolder, "*.*" ) ) {
                                    Device.RecursiveDeleteDirectory ( sFolderPath );
                                }
                            }

                            // The new device takes the manufacturer ID, application program number
                            // and version, and the name and code of language 0 from the current
                            // device.
                            Device   clDevice                                               = Device.CreateUnloadedDevice();
                            clDevice.ManufacturerID                                         = m_clMainWindow.m_clDevice.ManufacturerID;
                            clDevice.ApplicationProgramNumber                               = m_clMainWindow.m_clDevice.ApplicationProgramNumber;
                            clDevice.ApplicationProgramVersion                              = m_clMainWindow.m_clDevice.ApplicationProgramVersion;
                            clDevice.TextResourceManager.SetLanguageName                    ( 0, m_clMainWindow.m_clDevice.TextResourceManager.GetLanguageName ( 0 ) );
                            clDevice.TextResourceManager.SetLanguageCode                    ( 0, m_clMainWindow.m_clDevice.TextResourceManager.GetLanguageCode ( 0 ) );
                            clDevice.IndividualAddress                                      = 65535;
                            // The general settings texts are initialised before CreateImage writes
                            // the image, with the progress dialog passed in for reporting.
                            clDevice.Root.GeneralSettings.InitializeAllTexts();
                            clDevice.CreateImage ( sUnloadFolder, false, true, dlgProgress );
                        }
                        finally {
                            // The dialog is stopped and the cursor restored even if deletion or
                            // image creation throws; the exception then leaves the command.
                            dlgProgress.Stop();
                            m_clMainWindow.Cursor       = cSaveCursor;
                        }
                    }
                }
            }

            public override bool NeedsParentUndoUnit () {
                return false;
            }
        }

        #endregion class DeviceUnloadCommand

        #region class ViewPreviewCommand

        private class ViewPreviewCommand : UICommand {

            MainWindow m_clMainWindow;

            public ViewPreviewCommand ( MainWindow clMainWindow ) {
                m_clMainWindow = clMainWindow;
            }

            /// <summary>
            /// Toggles the preview: it opens only when the configuration check finds no errors, and
            /// a visible preview is hidden instead.
            /// </summary>
            public override void Execute ( IWin32Window owner ) {

                // do check without UI interactions (especially no errors/warnings log window)
                // Sure: I'm currently only interested in errors (no warnings)!

                Device.CheckResultsCountOnly clResults = new Device.CheckResultsCountOnly();
                // Uses a results object that only counts, so no log window opens; only the error
                // count is tested.
                m_clMainWindow.m_clDevice.Check ( clResults, Device.CheckOptions.Preview );
                // With any error the preview is hidden if it is showing, the user is told, and
                // ConfigurationCheckCommand is run with the same owner before the command ends.
                if ( clResults.Errors > 0 ) {
                    if ( m_clMainWindow.m_clPreviewProxy != null && m_clMainWindow.m_clPreviewProxy.Visible ) {
                        m_clMainWindow.m_clPreviewProxy.Hide();
                    }
                    MessageBox.Show ( owner, ResFactory.ResourceManager.GetString ( "Message_CannotOpenPreview" ), m_clMainWindow.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error );
                    ConfigurationCheckCommand   clCommand       = new ConfigurationCheckCommand ( m_clMainWindow );
                    clCommand.Execute ( owner );
                    return;
                }

                // The proxy is created on first use only, so the SelectionChanged handler is
                // attached once and the proxy is reused on later calls.
                if ( m_clMainWindow.m_clPreviewProxy == null ) {
                    m_clMainWindow.m_clPreviewProxy                         = new PreviewProxy();
                    m_clMainWindow.m_clPreviewProxy.SelectionChanged        += new PreviewProxy.SelectionChangedHandler ( m_clMainWindow.PreviewSelectionChanged );
                }

                if ( ! m_clMainWindow.m_clPreviewProxy.Visible ) {
                    // The image is written to the path BeginCreateNewImage returns, and both the
                    // success and failure paths end that transaction with EndCreateNewImage.
                    m_clMainWindow.m_clPreviewProxy.Start();

                    // start transaction

                    string sPath = m_clMainWindow.m_clPreviewProxy.BeginCreateNewImage();

                    // do the createimage process

                    try {
                        // The version returned by CreateImage is kept on the main window.
                        m_clMainWindow.m_dwLastPreviewImageVersion = m_clMainWindow.m_clDevice.CreateImage ( sPath, false, false );

                        // terminate transaction

                        m_clMainWindow.m_clPreviewProxy.EndCreateNewImage ( true, true );
                    }
                    catch ( Exception ) {

                        // terminate transaction

                        m_clMainWindow.m_clPreviewProxy.EndCreateNewImage ( false, false );

                        // After closing the transaction as failed the exception is rethrown, so
                        // the preview is not shown and the last page and element fields keep their
                        // old values.
                        throw;
                    }

                    // get currently selected element in the tree

                    Page    clPage          = null;
                    // Stays -1 when no element is selected; with no selected page an empty PageRef
                    // is used instead.
                    int     sdwElementIndex = -1;
                    m_clMainWindow.m_clElementTree.GetSelectedPageAndElement ( out clPage, out sdwElementIndex );

                    PageRef clPageRef       = ( clPage != null ) ? clPage.PageID : new PageRef();

                    // show the preview

                    m_clMainWindow.m_clPreviewProxy.Show ( clPageRef, (Int16) sdwElementIndex, 0 );

                    // Remembers the page and element index that the preview was opened with.
                    m_clMainWindow.m_clLastPreviewPage       = clPageRef;
                    m_clMainWindow.m_sdwLastPreviewElement   = sdwElementIndex;
                }
                else {
                    // Hiding a visible preview runs no check.
                    m_clMainWindow.m_clPreviewProxy.Hide();
                }
            }

            /// <summary>
            /// The item is checked while the preview is visible; with no proxy created yet it shows
            /// unchecked.
            /// </summary>
            public override void UpdateUIState ( IUpdateUIState clState ) {

                bool        boVisible           = false;

                if ( m_clMainWindow.m_clPreviewProxy != null ) {
                    boVisible                   = m_clMainWindow.m_clPreviewProxy.Visible;
                }

                clState.SetCheck ( boVisible );     // show how we have been called
            }

            public override bool NeedsParentUndoUnit () {
                return false;
            }
        }

        #endregion class ViewPreviewCommand

        #region class AddNewCommand

        /// <summary>
        /// A command for adding a new child element of the given type
        ///   to the selected element.
        /// </summary>
        public class AddNewCommand : UICommand {

            private MainWindow          m_clMainWindow;
            /// <summary>
            /// The element type this command adds.
            /// </summary>
            private   System.Type       m_clType;

            public AddNewCommand ( MainWindow clMainWindow, System.Type clType ) {

                m_clMainWindow              = clMainWindow;
                m_clType                    = clType;
            }

            /// <summary>
            /// Enables the item by the same rules Execute uses to choose a parent, so an enabled
            /// item always resolves to a parent that accepts the type.
            /// </summary>
            public override void UpdateUIState ( IUpdateUIState clState ) {

                Element     clElement       =  m_clMainWindow.m_clElementTree.SelectedElement;

                // No selection disables the item.
                if ( clElement == null ) {          // can happen
                    clState.Enable ( false );
                }
                else if ( clElement.CanAddChildren ( m_clType ) != 0 ) {

                    // A nonzero CanAddChildren result means the selected element accepts the type,
                    // except that a navigation page is never added directly to the root.
                    if ( clElement is Root && m_clType == typeof(NavigationPage) ) {
                        clState.Enable ( false );       // no new cols allow on the this page
                    }
                    else {
                        clState.Enable ( true );
                    }
                }
                else if ( clElement is Root && ( (Root) clElement ).NonVisualFunctionsPage.CanAddChildren ( m_clType ) != 0 ) {
                    // A root that refuses the type still enables the item when its non-visual
                    // functions page accepts it.
                    clState.Enable ( true );
                }
                else {
                    clState.Enable ( false );
                }
            }

            public override void Execute ( IWin32Window owner ) {

                // Returns without adding when nothing is selected or when a navigation page is
                // requested on the root.
                Element     clParent        =  m_clMainWindow.m_clElementTree.SelectedElement;

                if ( clParent == null ) {
                    return;
                }
                else if ( clParent.CanAddChildren ( m_clType ) != 0 ) {
                    if ( clParent is Root && m_clType == typeof(NavigationPage) ) {
                        return;
                    }
                }
                else if ( clParent is Root && ( (Root) clParent ).NonVisualFunctionsPage.CanAddChildren ( m_clType ) != 0 ) {
                    // well, the new element will go into the functions page
                    clParent        = ((Root)clParent).NonVisualFunctionsPage;
                }

                // Delegates the creation to the element tree's own AddNewCommand with the chosen
                // parent, which may be the functions page instead of the selected root.
                ElementTreeControl.AddNewCommand    clAddNewCommand = new ElementTreeControl.AddNewCommand ( m_clMainWindow.m_clElementTree, clParent, m_clType );

                clAddNewCommand.Execute ( owner );
            }

            public override bool NeedsParentUndoUnit () {
                return false;
            }
        }

        #endregion class AddNewCommand

        #region class ViewResourceMonitorCommand

        private class ViewResourceMonitorCommand : UICommand {

            /// <summary>
            /// Chooses what Execute does: hide, show, or toggle against the current visibility.
            /// </summary>
            public    enum    Method {
                Hide,
                Show,
                Toggle
            }

            private MainWindow  m_clMainWindow;
            private Method      m_enMethod;

            public ViewResourceMonitorCommand ( MainWindow clMainWindow, Method enMethod ) {

                m_clMainWindow                  = clMainWindow;
                m_enMethod                      = enMethod;
            }

            /// <summary>
            /// Toggle reads visibility through IsVisible, so a disposed monitor counts as hidden
            /// and is created again.
            /// </summary>
            public override void Execute ( IWin32Window owner ) {

                switch ( m_enMethod ) {
                    case Method.Hide:               Show ( false ); break;
                    case Method.Show:               Show ( true ); break;
                    case Method.Toggle:             Show ( ! IsVisible() ); break;
                }
            }

            public override void UpdateUIState ( IUpdateUIState clState ) {

                // show how we have been called

                clState.SetCheck ( IsVisible() );
            }

            public override bool NeedsParentUndoUnit() {
                return false;
            }

            /// <summary>
            /// Reading Visible on a disposed monitor throws ObjectDisposedException; the field is
            /// then cleared and false returned, so the next show creates a new monitor.
            /// </summary>
            private bool IsVisible() {
                bool    boVisible               = false;

                try {
                    if ( m_clMainWindow.m_clResourceMonitor != null ) {
                        boVisible               = m_clMainWindow.m_clResourceMonitor.Visible;
                    }
                }
                catch ( ObjectDisposedException ) {
                    m_clMainWindow.m_clResourceMonitor    = null;     // recover
                }

                return boVisible;
            }

            /// <summary>
            /// Hiding with no monitor does nothing; showing with none creates one and loads the
            /// main window's current memory usage before it is made visible.
            /// </summary>
            private void Show ( bool boShow ) {

                if ( m_clMainWindow.m_clResourceMonitor == null ) {

                    // open the resource monitor for the first time

                    if ( boShow == false ) {
                        return;         // nothing to do
                    }

                    Create();
                    m_clMainWindow.m_clResourceMonitor.Update ( m_clMainWindow.m_stMemoryUsage );
                }

                try {
                    // A monitor disposed while the field still held it throws here: showing then
                    // builds a replacement, loads the memory usage and makes it visible and
                    // enabled, while hiding just clears the field.
                    m_clMainWindow.m_clResourceMonitor.Visible                   = boShow;
                }
                catch ( ObjectDisposedException ) {

                    if ( boShow == true ) {

                        Create();
                        m_clMainWindow.m_clResourceMonitor.Update ( m_clMainWindow.m_stMemoryUsage );

                        m_clMainWindow.m_clResourceMonitor.Visible               = true;
                        m_clMainWindow.m_clResourceMonitor.Enabled               = true;
                    }
                    else {
                        m_clMainWindow.m_clResourceMonitor    = null;     // recover
                    }
                }
            }

            /// <summary>
            /// Places the new monitor at the main window's right edge and top, owned by the main
            /// window, and calls InitAppearance before it is shown.
            /// </summary>
            private void Create() {

                Screen  clScreen    =  Screen.FromControl ( m_clMainWindow );

                m_clMainWindow.m_clResourceMonitor       = new ResourceMonitor();

                m_clMainWindow.m_clResourceMonitor.Owner = m_clMainWindow;
                m_clMainWindow.m_clResourceMonitor.Left  = m_clMainWindow.Right;
                m_clMainWindow.m_clResourceMonitor.Top   = m_clMainWindow.Top;

                m_clMainWindow.m_clResourceMonitor.InitAppearance();
            }
        }

        #endregion class ViewResourceMonitorCommand

        #region class ViewOptionsCommand

        /// <summary>
        ///    Shows and modifies the general options of the configuration tool.
        /// </summary>

        private class ViewOptionsCommand : UICommand {

            /// <summary>
            /// Protected so StatusBarCurrentLanguageCommand can reach the device through it.
            /// </summary>
            protected MainWindow m_clMainWindow;

            public ViewOptionsCommand ( MainWindow clMainWindow ) {
                m_clMainWindow              = clMainWindow;
            }

            public override void Execute ( IWin32Window owner ) {

                // The dialog is modal and disposed when it closes; the window is refreshed only
                // when the dialog reports a display language change.
                using ( OptionsDialog dlgOptions    = new OptionsDialog ( m_clMainWindow.m_clDevice ) ) {
                    dlgOptions.ShowDialog ( m_clMainWindow );

                    if ( dlgOptions.DisplayLanguageChanged )
                        m_clMainWindow.UpdateAfterDisplayLanguageChange();
                }
            }

            public override bool NeedsParentUndoUnit () {
                return false;
            }
        }

        #endregion class  ViewOptionsCommand

        #region class ViewCurrentDisplayLanguageCommand

        /// <summary>
        ///    shows the options
        /// </summary>

        private class StatusBarCurrentLanguageCommand : ViewOptionsCommand {

            /// <summary>
            /// Inherits Execute, so activating the status bar item opens the same options dialog.
            /// </summary>
            public StatusBarCurrentLanguageCommand ( MainWindow clMainWindow ) : base ( clMainWindow ) {
            }

            public override void UpdateUIState ( IUpdateUIState clState ) {

                // Shows the name of the current UI language as the item text, looked up through
                // the device's text resource manager.
                clState.SetText ( m_clMainWindow.m_clDevice.TextResourceManager.GetLanguageName ( m_clMainWindow.m_clDevice.TextResourceManager.CurrentUILanguage ) );
            }
        }

        #endregion class  ViewCurrentDisplayLanguageCommand
    }
}

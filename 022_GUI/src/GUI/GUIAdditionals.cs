using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Drawing;

namespace GUI
{
    class LogLevelSettings   // needed to set the Log-Levels of the classes used in GUI
    {
        public        LogLevelSettings          ( )
        {
            // Fixed absolute path on the device; there is no fallback file, and a missing file
            // makes construction fail.
            String strLogLevelSettingsFileName
              = @"\Application Data\Eib\Gui\LogLevelSettings.xml";   // file to get the settings from

            try
            {
                if ( File.Exists ( strLogLevelSettingsFileName ) )   // does the file exist?
                {
                                                                     // read log settings from file and save them in the dictionary
                    Dictionary < String, FileHandling.Logging.LogLevel > clLogLevelSettings
                       = FileHandling.Logging.LogLevelManager.clRead ( strLogLevelSettingsFileName );

                    // Each entry is required; the first missing key aborts the constructor.
                    // Entries checked before it have already overwritten their static defaults, so
                    // a failed load can leave the fields partly updated.
                    if ( !clLogLevelSettings.TryGetValue ( "AlarmHandler",      out enAlarmHandler ) )      // AlarmHandler found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the AlarmHandler found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "BcuInterface", out enBcuInterface  ) )      // BcuInterface found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the BcuInterface found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "MspProgrammer",     out enMspProgrammer ) )     // MspProgrammer found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the MspProgrammer found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "Commissioner",      out enCommissioner ) )      // Commissioner found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the Commissioner found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "Configuration",     out enConfiguration ) )     // Configuration found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the Configuration found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "DiaShow",           out enDiaShow ) )           // DiaShow found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the DiaShow found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "GUI",               out enGUI ) )               // GUI found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the GUI found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "LockModuleManager", out enLockModuleManager ) ) // LockModuleManager found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the LockModuleManager found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "LogicManager",      out enLogicManager ) )      // LogicManager found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the LogicManager found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "PresenceSimulator", out enPresenceSimulator ) ) // PresenceSimulator found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the PresenceSimulator found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "TableManager",      out enTableManager ) )      // TableManager found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the TableManager found!" );
                    }

                    // Commissioner is looked up a second time here with the same key and target
                    // field, so this check never fails once the one above has passed.
                    if ( !clLogLevelSettings.TryGetValue ( "Commissioner",      out enCommissioner ) )      // Commissioner found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the Commissioner found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "TimerHandler",      out enTimerHandler ) )      // TimerHandler found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the TimerHandler found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "StateMachine",      out enStateMachine ) )      // StateMachine found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the StateMachine found!" );
                    }

                    if ( !clLogLevelSettings.TryGetValue ( "Thermostat",        out enThermostat ) )      // Thermostat found in file?
                    {
                        throw new GUIException ( "No LogLevel Entry for the Thermostat found!" );
                    }

                }
                else
                {
                    throw new GUIException ( "The File: " + strLogLevelSettingsFileName + " does not exist!" );   // file not found
                }
            }

            catch ( Exception e )
            {
                // Every failure in the constructor, including the GUIException thrown for a
                // missing file or entry, is wrapped once more here, so callers always receive a
                // GUIException whose inner exception holds the real cause.
                throw new GUIException ( "Unexpected Exception in LogLevelSettings.ctor! ", e );     // pass exception to caller
            }

        }   // End( ctor )

        // log levels of the modules
              public static FileHandling.Logging.LogLevel enAlarmHandler      = FileHandling.Logging.LogLevel.Information;    // default AlarmHandler
              /// <summary>
              /// These fields are static and the constructor assigns them, so every new
              /// LogLevelSettings instance overwrites the levels for the whole process. Until a
              /// constructor succeeds, each module logs at Information.
              /// </summary>
              public static FileHandling.Logging.LogLevel enBcuInterface      = FileHandling.Logging.LogLevel.Information;    // default BcuInterface
              public static FileHandling.Logging.LogLevel enMspProgrammer     = FileHandling.Logging.LogLevel.Information;    // default MspProgrammer
              public static FileHandling.Logging.LogLevel enCommissioner      = FileHandling.Logging.LogLevel.Information;    // default Commissioner
              public static FileHandling.Logging.LogLevel enConfiguration     = FileHandling.Logging.LogLevel.Information;    // default Configuration
              public static FileHandling.Logging.LogLevel enDiaShow           = FileHandling.Logging.LogLevel.Information;    // default DiaShow
              public static FileHandling.Logging.LogLevel enGUI               = FileHandling.Logging.LogLevel.Information;    // default GUI
              public static FileHandling.Logging.LogLevel enLockModuleManager = FileHandling.Logging.LogLevel.Information;    // default LockModuleManager
              public static FileHandling.Logging.LogLevel enLogicManager      = FileHandling.Logging.LogLevel.Information;    // default LogicManager
              public static FileHandling.Logging.LogLevel enPresenceSimulator = FileHandling.Logging.LogLevel.Information;    // default PresenceSimulator
              public static FileHandling.Logging.LogLevel enTableManager      = FileHandling.Logging.LogLevel.Information;    // default TableManager
              public static FileHandling.Logging.LogLevel enTimerHandler      = FileHandling.Logging.LogLevel.Information;    // default TimerHandler
              public static FileHandling.Logging.LogLevel enStateMachine      = FileHandling.Logging.LogLevel.Information;    // default StateMachine
              public static FileHandling.Logging.LogLevel enThermostat        = FileHandling.Logging.LogLevel.Information;    // default Thermostat


    }   // End( class LogLevelSettings)


    public class DirectoryBrowser
    {
        private DirectoryBrowserMessageHandler  clMessageReceiver;
        private AsynchronousSupporting.AsynchronousSupport      m_clAsynchronous;
        private AsynchronousSupporting.BeginInvokeDelegate      m_clReadDirectoriesBeginDelegate;
        private AsynchronousSupporting.CompleteDelegate         m_clReadDirectoriesCompleteDelegate;
        private AsynchronousSupporting.AsynchronousExceptionDelegate         m_clReadingDirectoriesExceptionDelegate;
        private delegate void    ReadDirectoriesDelegate           ( TreeNode clBaseNode, String[] astrDirectories );
        private String           m_strCaptionUsbStick;

        public  TreeView         m_clDirectoryTreeView;

        public DirectoryBrowser ( TreeView clDirectoryTreeView, String strCaptionUsbStick )
        {
            m_strCaptionUsbStick    = strCaptionUsbStick;
            m_clDirectoryTreeView   = clDirectoryTreeView;
            clMessageReceiver       = new DirectoryBrowserMessageHandler ( this );

            m_clAsynchronous                    = new AsynchronousSupporting.AsynchronousSupport ( );
            m_clReadDirectoriesBeginDelegate    = new AsynchronousSupporting.BeginInvokeDelegate ( ReadDirectoriesBegin );
            m_clReadDirectoriesCompleteDelegate = new AsynchronousSupporting.CompleteDelegate ( ReadDirectoriesComplete );
            m_clReadingDirectoriesExceptionDelegate   = new AsynchronousSupporting.AsynchronousExceptionDelegate ( ReadDirectoriesException );
        }

        public void UpdateTreeView ( )
        {
            TreeNode    clNodeUsbStick  = new TreeNode(m_strCaptionUsbStick);   // create a node

            // This is a relative path, checked against the root of the CE file system where the
            // stick is mounted as "Hard Disk".
            if ( Directory.Exists ( "Hard Disk" ) )     // USB-Stick is plugged in?
            {
                m_clDirectoryTreeView.Nodes.Add ( clNodeUsbStick );             // add Node to the Nodes-Collection of m_clDirectoryTreeView
                AddChildDirectoriesBegin ( clNodeUsbStick, @"Hard Disk" );      // start asynchronous scanning and filling of TreeView
            }
            else
            {
                String strNoUSBStickAvailable   = "No USB-Stick available";
                // The general settings may not be loaded yet, so the English text serves as the
                // default caption.
                if ( GUI.clGeneralSettings != null )
                {
                    strNoUSBStickAvailable = GUI.clGeneralSettings.strCaptionNoUSBStickAvailable;
                }

                m_clDirectoryTreeView.Nodes.Add ( strNoUSBStickAvailable ); // add Node to the Nodes-Collection of m_clDirectoryTreeView showing "No USB-Stick available" as Text
            }
        }

        public void ClearTreeView ( )
        {
            // The first node is collapsed before the clear; with no nodes the call is skipped,
            // because Nodes[0] would throw.
            if ( m_clDirectoryTreeView.Nodes.Count > 0 )     // are there nodes in m_clDirectoryTreeView?
            {
                m_clDirectoryTreeView.Nodes[0].Collapse ( );
                m_clDirectoryTreeView.Nodes.Clear ( );      // delete all Nodes
            }
        }

        public void ScanAndExpandNode ( TreeNode clNode )
        {
            AddChildDirectoriesBegin ( clNode, clNode.FullPath );   // start asynchronous scanning and filling of TreeView
        }

        /// <summary>
        /// This method checks if there exist a SYSTEM and a TXT directory as well as a TABLES_E.HEX, a TABLES_I.HEX,
        /// a HASHTABLE.XML and a CONFIG.HEX in the directory.
        /// If all of these exist in the directory, there is a downloaded parameterization in the directory
        /// and the method returns true.
        /// If any of them is missing, the method returns false, because there is no parameterization in the directory.
        /// </summary>
        /// <param name="strDirectory"> evaluate this directory </param>
        /// <returns> true, if the directory contains a parameterization 
        ///           false, if there is no parameterization in the directory </returns>
        public bool    boContainsParameterization ( String strDirectory )
        {
            bool        boResult = false;
            bool        boSystemDirExist    = false;
            bool        boTxtDirExist       = false;
            bool        boConfigFileExist   = false;
            bool        boHashTableExist    = false;
            bool        boTableEFileExist   = false;
            bool        boTableIFileExist   = false;

            boSystemDirExist    = Directory.Exists ( strDirectory + @"\SYSTEM" );
            boTxtDirExist       = Directory.Exists ( strDirectory + @"\TXT" );
            boConfigFileExist   = File.Exists ( strDirectory + @"\CONFIG.HEX" );
            boHashTableExist    = File.Exists ( strDirectory + @"\HASHTABLE.XML" );
            boTableEFileExist   = File.Exists ( strDirectory + @"\TABLES_E.HEX" );
            boTableIFileExist   = File.Exists ( strDirectory + @"\TABLES_I.HEX" );

            if ( boSystemDirExist
                 && boTxtDirExist
                 && boConfigFileExist 
                 && boHashTableExist
                 && boTableEFileExist 
                 && boTableIFileExist )
            {
                boResult = true;
            }

            return boResult;
        }   // End( boContainsParameterization )

        #region Background Threads
        private void ReadDirectoriesBegin ( params Object[] aclParamsIn )
        {
            TreeNode    clBaseNode = null;
            String      strBasePath = "";
            String[]    astrDirectories = null;

            try
            {
                if ( aclParamsIn != null )
                {
                    // The caller packs the node at index 0 and the path string at index 1.
                    clBaseNode = ( TreeNode ) aclParamsIn[ 0 ];
                    strBasePath = ( String ) aclParamsIn[ 1 ];
                    astrDirectories = Directory.GetDirectories ( strBasePath );
                }
                else
                {
                    throw new ArgumentNullException ( "No Parameters passed to ReadDirectoriesBegin()!" );
                }

                // Both arguments travel as an untyped object array, and ReadDirectoriesComplete
                // casts them back by position: index 0 is the node and index 1 is the directory
                // array. The order here and there must match.
                Object[]    aclParams = new Object[ 2 ] { clBaseNode, astrDirectories };

                m_clReadDirectoriesCompleteDelegate.Invoke ( aclParams );
            }
            catch ( Exception e )
            {
                // Every failure on the worker thread, including a stick pulled out during
                // GetDirectories, is routed to the exception delegate instead of escaping the
                // thread.
                m_clReadingDirectoriesExceptionDelegate.Invoke ( e );
            }
        }   // End( ReadDirectoriesBegin )

        private void ShowDirectories ( TreeNode clBaseNode, String[] astrDirectories )
        {
            try
            {
                // An empty result leaves the existing child nodes untouched and the node is not
                // expanded.
                if ( astrDirectories != null && astrDirectories.Length > 0 )
                {
                    // GetDirectories gives no guaranteed order, so the folders are sorted by file
                    // name for display.
                    Array.Sort<String>(astrDirectories, new ComparerCollection.ComparerFileNameAscending());
                    // Children are cleared before they are refilled, so scanning the same node
                    // twice does not duplicate entries.
                    // The tree is redrawn once at EndUpdate and not scrolled per node: Mono's X11 driver waits in a
                    // scroll for an X event that the start window's message loop on the Main thread may take.
                    m_clDirectoryTreeView.BeginUpdate ( );
                    clBaseNode.Nodes.Clear ( );     // delete all Nodes which are supposed to be deleted which occur in this context
                    TreeNode    clChildNode = null;

                    for ( int iCounter = 0; iCounter < astrDirectories.Length; iCounter ++ )
                    {
                        String      strDirectory = astrDirectories[ iCounter ];
                        String      strFileName = Path.GetFileName ( strDirectory );

                        clChildNode = new TreeNode ( strFileName );      // create child node

                        clBaseNode.Nodes.Add ( clChildNode );               // add new child node
                    }
                    m_clDirectoryTreeView.Focus ( );
                    clBaseNode.Expand ( );                                  // expand base node, to show child nodes
                    m_clDirectoryTreeView.EndUpdate ( );
                }
            }

            catch ( Exception e )
            {
                // An exact ObjectDisposedException means the view closed before the queued call
                // ran; it is only logged, while anything else is shown as well.
                if ( e.GetType ( ) == typeof ( ObjectDisposedException ) )
                {
                    Program.LogException ( e );
                }
                else
                {
                    Program.ViewAndLogException ( e );
                }
            }
        }   // End( ShowDirectories )

        private void ReadDirectoriesComplete ( params Object[] aclParams )
        {
            try
            {
                TreeNode clBaseNode  = ( TreeNode ) aclParams [ 0 ];
                String[] astrDirectories = ( String[] ) aclParams [ 1 ];

                // This runs on the background thread, so the tree is filled through BeginInvoke on
                // the tree to run on its UI thread, where Windows Forms controls must be touched.
                m_clDirectoryTreeView.BeginInvoke ( new ReadDirectoriesDelegate ( ShowDirectories ), new Object[] { clBaseNode, astrDirectories } );
            }
            catch ( Exception e )
            {
                m_clReadingDirectoriesExceptionDelegate.Invoke ( e );
            }
        }   // ReadDirectoriesComplete

        private void ReadDirectoriesException ( Exception clException )
        {
            // Only an exact IOException is logged quietly, because it is expected when the medium
            // disappears. Subclasses such as DirectoryNotFoundException do not match the exact
            // type test and are shown to the user.
            if ( clException.GetType ( ) == typeof ( IOException ) )    // IOException occured
            {
                Program.clStartPage.BeginInvoke ( new LogExceptionDelegate ( Program.LogException ), new Object[] { clException } );
            }
            else                                                        // any other Exception occured
            {
                Program.clStartPage.BeginInvoke ( new ViewAndLogExceptionDelegate ( Program.ViewAndLogException ),
                                              new Object[] { clException } );  // show and log occurred exception
            }
        }   // ReadDirectoriesException

        #endregion

        private void    AddChildDirectoriesBegin ( TreeNode clBaseNode, String strBasePath )
        {
            // The tree node text of the root is the USB caption, so FullPath begins with it.
            // Replacing it with "Hard Disk" turns a node path back into a real file system path,
            // for example "<caption>\Data" becomes "Hard Disk\Data". Any folder name that happens
            // to contain the caption text is replaced as well.
            strBasePath   =   strBasePath.Replace ( m_strCaptionUsbStick, "Hard Disk" );    // Translate CF-Card identifications for usage in QCF
            DirectoryInfo   clBaseInfo  = new DirectoryInfo ( strBasePath );

            // If the directory is gone, for example because the stick was just removed, nothing is
            // scheduled and the node stays unchanged.
            if ( clBaseInfo.Exists )                // does the base directory exist?
            {
                Object[]    aclParams   = new Object[ 2 ] { clBaseNode, strBasePath };

                m_clAsynchronous.BeginInvoke (  m_clReadDirectoriesBeginDelegate, 
                                                null, 
                                                null, 
                                                m_clReadingDirectoriesExceptionDelegate, 
                                                aclParams );
            }
        }   // End( AddChildDirectoriesBegin )
    }

    public class DirectoryBrowserMessageHandler : MessageWindow
    {
        /// <summary>
        /// Decimal forms of the Windows device-change message and of its arrival and
        /// remove-complete wParam codes.
        /// </summary>
        private const int       m_csdwWindowsMessageDeviceChanged   = 537;                              // message WM_DEVICECHANGE
        private const int       m_csdwParameterDeviceArrival        = 32768;                            // wParam DBT_DEVICEARRIVAL
        private const int       m_csdwParameterDeviceRemoveComplete = 32772;                            // wParam DBT_DEVICEREMOVECOMPLETE

        private DirectoryBrowser    m_clDirectoryBrowser;

        /// <summary>
        /// Create the MessageWindow-Object which process a WM_DEVICECHANGE message sent to it.
        /// </summary>
        /// <param name="clDirectoryBrowser"> this object processes the relevant DEVICECHANGE messages </param>
        public DirectoryBrowserMessageHandler ( DirectoryBrowser clDirectoryBrowser )
        {
            try
            {
                m_clDirectoryBrowser = clDirectoryBrowser;
            }
            catch ( Exception e )
            {
                String  strMessage = "Creating message handler failed.";
                throw new ApplicationException ( strMessage, e );
            }
        }   // End( ctor )

        protected override void WndProc ( ref Microsoft.WindowsCE.Forms.Message stMessage )
        {
            String  strNoUSBStickAvailable;

            switch ( stMessage.Msg )
            {
                // a device was plugged in or out
                case m_csdwWindowsMessageDeviceChanged:
                {
                    switch ( stMessage.WParam.ToInt32() )
                    {
                        case m_csdwParameterDeviceArrival:      // USB-Stick was plugged in
                        {
                            // The base handler runs first for this message, and then the tree is
                            // rebuilt.
                            base.WndProc ( ref stMessage );

                            try
                            {
                                m_clDirectoryBrowser.ClearTreeView ( );            // delete all nodes
                                // This sleep blocks the message window thread for half a second,
                                // giving the newly mounted volume time to appear before
                                // UpdateTreeView tests for "Hard Disk". Without it the stick can
                                // be reported as missing.
                                Thread.Sleep ( 500 );

                                m_clDirectoryBrowser.UpdateTreeView ( );           // update with any changes in the file system
                            }

                            // processing of messages is asynchronous, so the browser may already be disposed
                            catch ( ObjectDisposedException )
                            {
                                Program.clLogFile.WriteLine ( "The Object m_clDirectoryBrowser is disposed!", FileHandling.Logging.LogCategory.Error );
                            }

                            break;
                        }

                        case m_csdwParameterDeviceRemoveComplete:      // USB-Stick was plugged out
                        {
                            base.WndProc ( ref stMessage );

                            try
                            {
                                m_clDirectoryBrowser.ClearTreeView ( );

                                strNoUSBStickAvailable = "No USB-Stick available";
                                if ( GUI.clGeneralSettings != null )
                                {
                                    strNoUSBStickAvailable = GUI.clGeneralSettings.strCaptionNoUSBStickAvailable;
                                }

                                // After removal, the tree shows only the placeholder node and no
                                // rescan is made, since the volume is gone.
                                m_clDirectoryBrowser.m_clDirectoryTreeView.Nodes.Add ( strNoUSBStickAvailable );
                            }
                                                                                    // processing of messages is asynchronous, so the browser may already be disposed
                            catch ( ObjectDisposedException )
                            {
                                Program.clLogFile.WriteLine ( "The Object m_clDirectoryBrowser is disposed!", FileHandling.Logging.LogCategory.Error );
                            }

                            break;
                        }

                        default:
                        {
                            // Any other device-change wParam is passed on to the base handler.
                            base.WndProc ( ref stMessage );
                            break;
                        }
                    }

                    break;
                }

                // every other message goes here
                default:
                {
                    base.WndProc ( ref stMessage );
                    break;
                }
            }
        }   // End( WndProc )
    }

    // Used to present a progress value to the user while databases in the TM take a long time because of huge data blocks ( e.g. when DiaShow files are loaded )
    public class DialogProgress : BaseDialog
    {
        private GUIValueState m_clProgressBar;
        private byte                m_bValue;

        public byte bValue
        {
            get
            {
                return m_bValue;
            }

            set
            {
                m_bValue = value;
                // The value is passed straight on as a percentage; a byte does not stop values
                // above 100.
                m_clProgressBar.SetValuePercent ( m_bValue );
            }
        }

        public string strCaption
        {
            get
            {
                return Text;
            }
            set
            {
                // Only a real change updates the bar label and raises Activated, so setting the
                // same caption again costs nothing.
                if ( Text != value )
                {
                    Text = value;
                    // This check is needed because the base dialog may set Text before
                    // GenerateInteractionUnits has created the bar.
                    if(m_clProgressBar!=null)
                    {
                        m_clProgressBar.Text = Text;
                    }
                    OnActivated(new EventArgs());
                }
            }
        }

        public DialogProgress ( string strCaption )
        {
            InitializeComponent ( );

            FormBorderStyle         = FormBorderStyle.FixedDialog;

            // Text is set before GenerateInteractionUnits, because the bar copies it as its label.
            Text                    = strCaption;

            GenerateInteractionUnits ( );

        }

        private void GenerateInteractionUnits ( )
        {
            // The dialog is sized to zero before centering.
            SetSize ( 0, 0 );

            CenterDialog ( );

            // hard coded progressbar - no parameter number/description given like other GUIValueState's use!

            Configuration.ValueState clProgressBar     = new Configuration.ValueState ( );
            clProgressBar.enParamDesc                   = Configuration.ParamDesc.ValueState;
            clProgressBar.boVisible             = true;

            // The bar is positioned at 15, 43 inside the dialog. It uses a fixed description
            // rather than a parameter number, so it has no link to configuration data.
            m_clProgressBar                     = new GUIValueState ( clProgressBar, true, 15, 43 );
            // The Tag holds the describing ValueState, in the same place that other GUIValueState
            // controls keep their description.
            m_clProgressBar.Tag = clProgressBar;
            m_clProgressBar.Text = Text;
            Controls.Add ( m_clProgressBar );
        }

        public new DialogResult ShowDialog ( )
        {
            if ( Program.clFrmStandBy != null )
            {
                // The standby form is closed asynchronously on its own thread through BeginInvoke,
                // so it does not cover the modal progress dialog. The dialog does not wait for it
                // to finish.
                Program.clFrmStandBy.BeginInvoke ( new FrmStandBy.QuitDelegate ( Program.clFrmStandBy.Quit ) );  // quit Frm_Standby
            }

            return base.ShowDialog ( );
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        protected override void Dispose ( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose ( );
            }

            base.Dispose ( disposing );
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            // 
            // clPictureBox
            // 

            clPictureBox.Size = new Size ( 638, 455 );

            // 
            // DialogProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF ( 96F, 96F );
            this.AutoScaleMode      = AutoScaleMode.Dpi;
            this.ClientSize         = new Size ( 638, 455 );
            this.Name               = "DialogProgress";

            this.Text               = "Progress";


            this.ResumeLayout       (false);

        }

        #endregion Windows Form Designer generated code
    }
}

/*
 * Starts and supervises the touch panel application. Main checks the watchdog receiver handle
 * given on the command line and opens the log. It then runs a startup window on the main thread
 * while StartApplication, on a second thread, programs the BCU when needed, reads the
 * configuration, applies device settings, creates and initialises the modules, builds the page and
 * runs that page's own message loop. A one-shot five-second timer posts each watchdog retrigger
 * through the active window's message loop, so a stalled loop stops the retriggers, and
 * WatchdogForce posts a restart or reboot message and exits. Exceptions raised by components are
 * sent with BeginInvoke to the page's thread to be logged and shown, and further timers drive the
 * startup blink, stand-by, a minute tick and polling for remote commissioning request files.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using VisualStateInterface;
using Configuration;
using BcuInterfacing;
using BslProg;
using BslProg.TargetMsp;
using DeviceSettings;
using Timing;
using AlarmHandling;
using Logic;
using Locking;
using SoundPlaying;
using FileHandling.Coding;
using FileHandling.Logging;
using UserExceptions;
using BcuInterfacing.Exceptions;
using Microsoft.WindowsCE.Forms;
using System.Runtime.InteropServices;
using Commissioning;
using TableManagement;
using TemperatureControl;
using UserThreading;
using Timer = System.Threading.Timer;
using Thermostat = TemperatureControl.Thermostat;



namespace GUI
{
	/// <summary>
	/// Keeps all shared state in static fields, so every handler reads and writes the same
	/// component references. clStartPage decides which window's thread receives marshalled calls,
	/// and StartApplication moves it from the startup window to the built page.
	/// </summary>
	static class Program
	{	
        #region Delegates

        /// <summary>
        /// Delegate types used with Invoke and BeginInvoke below, so work raised on timer or
        /// component threads runs on a window's UI thread.
        /// </summary>
        private delegate void SetLearnModeDelegate(bool boLearnModeOn);
        private delegate void UpdateProgressBarDelegate(Byte bProgress);
        private delegate void OperationCompletedDelegate();
        private delegate void BcuExceptionDelegate(Exception clException);
        private delegate void BcuResetIndicationDelegate();
        private delegate void CloseStartupWindowDelegate();
        private delegate void RemoteCommissioningDelegate();
        private delegate void WatchDogRetriggerDelegate();

        #endregion

        #region Constants

        /// <summary>
        /// This is the first number Windows leaves free for application-defined messages (WM_USER).
        /// The three messages below are offsets from it.
        /// </summary>
        private const Int32 m_csdwWindowsMessageFirstUser = 0x00000400;
        /// <summary>
        /// Posted by WatchdogRetrigger on each five-second cycle to the handle passed on the
        /// command line.
        /// </summary>
        private const Int32 m_csdwWindowsMessageWatchDogRetrigger = m_csdwWindowsMessageFirstUser + 0;
        /// <summary>
        /// Posted by WatchdogForce when boRebootDevice is false.
        /// </summary>
        private const Int32 m_csdwWindowsMessageWatchDogForce = m_csdwWindowsMessageFirstUser + 1;
        /// <summary>
        /// Posted by WatchdogForce when boRebootDevice is true.
        /// </summary>
        private const Int32 m_csdwWindowsMessageRebootDevice = m_csdwWindowsMessageFirstUser + 2;

        #endregion

        #region Variables

        // Downloader
        public static bool boCommissioningInProgress = false;

        // Objects within this module
        // Firmware
        private static String m_strMspHexFile = "\\TOUCH2.HEX";
        /// <summary>
        /// Both names begin with a backslash because they are appended directly to the firmware
        /// directory constants, as in GUI.cstrPathFirmware + "\\TOUCH2.HEX".
        /// </summary>
        private static String m_strMspMapFile = "\\TOUCH2.MAP";

        // Configuration
        public static Config clConfiguration;

        // Programmer
        public static Programmer clProgrammer;

        // BusinessLogic
        public static BusinessLogic.BusinessLogic clBusinessLogic;

        // Pages
        public static FrmSystemSettingsFirst clFrmSystemSettings;

        // BCU Interface
        public static BcuInterface clBcuInterface;

        // Table Management
        public static TableManager clTableManager;

        // Temperature Control
        public static Thermostat clThermostat;

        // State Machine
        public static StateMachine clStateMachine;

        // Alarm Handler
        public static AlarmHandler clAlarmHandler;
        public static AlarmHandlerProxy clAlarmHandlerProxy;

        // Logic
        public static LogicGateManager clLogicGateManager;

        // Timing
        public static TimerHandler clTimerHandler;
        /// <summary>
        /// SetSystemDateTime re-initialises this on a separate thread after a large clock change,
        /// and clPresenceSimulatorLock serialises those calls.
        /// </summary>
        public static PresenceSimulator clPresenceSimulator;

        // Locking
        public static LockModuleManager clLockModuleManager;

        // Browser Navigation
        public static BrowserNavigation clBrowserNavigation;
        /// <summary>
        /// Non-null only while the stand-by form is showing. InvokeStandByTimeout uses it as its
        /// "already in stand-by" test, and the Closing handler sets it back to null.
        /// </summary>
        public static FrmStandBy clFrmStandBy;

        // Logging
        public static FileLoggerTxt clLogFile;

        /// <summary>
        /// Created only after every module Init has succeeded, so WatchdogRetrigger skips its
        /// Trigger call until then.
        /// </summary>
        private static Watchdog m_clWatchdog;

        /// <summary>
        /// One-shot fallback for the restart prompt in StartApplication. If the message box is
        /// still open after 5 s, Reboot calls WatchdogForce(true) from the timer thread.
        /// </summary>
        private static Timer m_clAutoRebootTimer;

        /// <summary>
        /// Backing field that InvokeStandByTimeout passes to each new stand-by form, so a change
        /// also applies to the next stand-by, not only through the setter.
        /// </summary>
        private static Boolean m_boSwitchDisplayOffInStandBy;
        public static Boolean boSwitchDisplayOffInStandBy
        {
            // Switches the backlight at once only while stand-by is active; otherwise the value is
            // just stored for the next time stand-by starts.
            set
            {
                if (clFrmStandBy != null)
                {
                    SwitchBacklightOnOff(value);
                }
                m_boSwitchDisplayOffInStandBy = value;
            }
            get
            {
                return m_boSwitchDisplayOffInStandBy;
            }
        }

        /// <summary>
        /// Changes the LED- Backlight state
        /// </summary>
        /// <param name="boOff">true = LED- backlight is switched off; false = LED- Backlight is switched to the stand-by brightness.</param>
        private static void SwitchBacklightOnOff(Boolean boOff)
        {
            // True sets brightness 0, and false restores the stand-by brightness rather than the
            // active one, because the setter calls this only while the stand-by form exists.
            if (boOff == true)
            {
                DeviceSettings.DisplayBrightness.SetBrightness(0);
            }
            else
            {
                DeviceSettings.DisplayBrightness.SetBrightness(GUI.clGeneralSettings.bBrightnessStandBy);
            }
            // clFrmStandBy must be non-null here, and the property setter checks that before
            // calling.
            clFrmStandBy.DisplayStateChanged(boOff);            
        }

        /// <summary>
        /// Runs the main thread's message loop during startup and receives the programmer's
        /// progress and completion calls.
        /// </summary>
        public static DebugStartWindow clStartUpWindow;

        /// <summary>
        /// Starts as the startup window and is replaced by the built page, or by
        /// PageCommissioningStartup after a startup failure. Its thread is the target of most
        /// BeginInvoke calls here.
        /// </summary>
        public static System.Windows.Forms.Form clStartPage;

        // Commissioning
        public static Commissioner m_clCommissioner;
        
        /// <summary>
        /// UpdateProgressBar repeats this prefix, so progress reads e.g. "Writing BCU tables 42%".
        /// </summary>
        private static String m_strCurrentLogLine;

        // Watchdog
        private static Boolean m_boStartup = false;
        /// <summary>
        /// Every watchdog and reboot message is posted to this handle. Main rejects a zero value.
        /// </summary>
        private static IntPtr m_hWatchDogMessageReceiver = IntPtr.Zero;

        // Event for main send tick
        public static event TimerTick WatchTimerTickEvent;
        /// <summary>
        /// Runs StartApplication, which ends by running the page's message loop, so this thread
        /// becomes the GUI thread.
        /// </summary>
        private static Thread m_clStartApplicationThread;



        // Timers
        private static Timer m_clFiveSecondInterval;
        
        // Lock for Watchdog-retrigger event
        private static object m_clLockWatchDogRetrigger;

        // GUI-Objekt
        private static GUI m_clGUI;

        // Semaphore to control programming processes
        private static Boolean m_boProgrammerBusy = false;

        /// <summary>
        /// Set by the startup reset handler and read by StartApplication after its grace period.
        /// </summary>
        private static Boolean m_boBcuReady = false;

        // Timer to switch off the startup page
        private static Timer m_clTimeTick;

        /// <summary>
        /// This lock and the one below keep the threads started by SetSystemDateTime from running
        /// Init or Reschedule at the same time when two clock changes come close together.
        /// </summary>
        private static Object clPresenceSimulatorLock = new Object();

        private static Object clTimerHandlerLock = new Object();

        /// <summary>
        /// Minute tick. It fires first 10 s after startup, and OnWatchTimerTick then re-arms it
        /// just past each minute boundary.
        /// </summary>
        private static Timer m_clWatchIntervall;

        // Stand-By
        private static Timer m_clStandByTimer;

        #endregion

        #region Methods

        /// <summary>
        /// Main registers the last-chance exception logger, names the thread, opens the log and
        /// requires exactly one argument, the watchdog receiver handle. It then starts the blink
        /// timer and the StartApplication thread, and runs the startup window's loop until that
        /// window closes or Application.Exit ends it. An exception anywhere here is logged and
        /// shown in a message box and Main returns; a failure before the thread start leaves
        /// StartApplication unstarted.
        /// </summary>
        [MTAThread]
		static void Main(string[] astrCommandLineArguments)
		{
            try
            {
                #region Startup

                // Application exception handler
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                // The instance is discarded; only its construction matters, and it happens before
                // any LogLevelSettings level is read below.
                new LogLevelSettings();

                // Name the ntain-Thread
                Thread.CurrentThread.Name = "Main";
				// Cleared so that only a successfully parsed argument sets the handle.
				m_hWatchDogMessageReceiver = IntPtr.Zero;

                // Open the Log-File
                clLogFile = new FileLoggerTxt(@"\Application Data\Eib\Gui\LogFile.txt", LogLevelSettings.enGUI, 0, true);

                // Startup
                if (astrCommandLineArguments != null)
				{
					// Convert.ToInt32 throws FormatException for a non-numeric argument, and the
					// outer catch logs it like the GUIExceptions below.
					if (astrCommandLineArguments.Length == 1)
					{
						m_hWatchDogMessageReceiver = (IntPtr)Convert.ToInt32(astrCommandLineArguments[0]);
						if (m_hWatchDogMessageReceiver == IntPtr.Zero)
						{
							throw new GUIException("Invalid Watchdog handle 0 !");
						}
					}
					else
					{
						throw new GUIException("Incompatible argument count: " + astrCommandLineArguments.Length);
					}
				}
				else
				{
					throw new GUIException("No argument is provided.");
				}

                // Startup page and general init
                clStartUpWindow = new DebugStartWindow(clLogFile);

                // While this is true, FiveSecondInterval posts the retrigger to the startup
                // window; StartApplication clears it just before running the page.
                m_boStartup = true;
                m_clLockWatchDogRetrigger = new Object();

                // One-shot 500 ms timer that TimerTick re-arms, giving a blink every half second
                // until StartApplication disposes it.
                m_clTimeTick = new Timer(TimerTick, null, 500, Timeout.Infinite);

                // StartApplication runs here while the main thread sits in Application.Run below.
                // Its long programming waits therefore leave the startup window free to repaint
                // and to run posted calls.
                m_clStartApplicationThread = new Thread(StartApplication);
                m_clStartApplicationThread.Name = "GUI";
                m_clStartApplicationThread.Start();

                System.Windows.Forms.Application.Run(clStartUpWindow);
                
                #endregion
            }
            catch (Exception clException)
            {
                String strMessageBoxText = LogException(clException);
                MessageBox.Show(strMessageBoxText);
            }
		}

        /// <summary>
        /// Runs the whole startup on its own thread. It programs BCU firmware or tables when the
        /// commissioner asks, opens the BCU interface and waits for its reset indication, and
        /// applies general settings, which may request a reboot. It then creates and initialises
        /// every module, builds the page and finally runs its message loop. A
        /// BcuNotRespondingException passes through the inner handler and ends in
        /// WatchdogForce(false) without a second message box. Any other startup failure is shown
        /// and the device falls back to PageCommissioningStartup.
        /// </summary>
        [MTAThread]
        public static void StartApplication()
        {
            try
            {
                // Until the page is built, handlers that post to clStartPage reach the startup
                // window.
                clStartPage = clStartUpWindow;

                String strPathEtsPlugInElement = @"\Application Data\Eib\EtsPlugIn";
                String strPathConfigurationElement = @"\Application Data\Eib\Configuration";

                // Create Wachdog event
                m_clFiveSecondInterval = new Timer(FiveSecondInterval, null, Timeout.Infinite, Timeout.Infinite);
                m_clFiveSecondInterval.Change(5000, Timeout.Infinite);

                SoundPlayer.Stop();

                clStartUpWindow.LogText("", true);
                clStartUpWindow.LogText("----------------------------------------------------------", true);
                clStartUpWindow.LogText("Application Start: ", false);
                clStartUpWindow.LogText(DateTime.Now.ToString(), true);

                m_clCommissioner = new Commissioner(GUI.cstrCommissioningDirectory,
                                                    GUI.cstrStorageCardBaseDirectory,
                                                    GUI.cstrCommissioningBaseDirectory,
                                                    LogLevelSettings.enCommissioner);
                m_clCommissioner.Init();

                // Create Programmer
                clProgrammer = new Programmer("COM1", GUI.cstrPathGeneralDirectory, LogLevelSettings.enMspProgrammer);
                clProgrammer.OnBcuFirmwareCompleted += new Programmer.BcuFirmwareCompletedEventHandler(clProgrammer_OnBcuFirmwareCompleted);
                clProgrammer.OnBcuFirmwareProgressIndication += new Programmer.BcuFirmwareProgressIndicationEventHandler(clProgrammer_OnBcuFirmwareProgressIndication);
                clProgrammer.OnBcuTablesCompleted += new Programmer.BcuTablesCompletedEventHandler(clProgrammer_OnBcuTablesCompleted);
                clProgrammer.OnBcuTablesProgressIndication += new Programmer.BcuTablesProgressIndicationEventHandler(clProgrammer_OnBcuTablesProgressIndication);
                clProgrammer.OnExceptionOccured += new Programmer.ExceptionOccuredEventHandler(clProgrammer_OnExceptionOccured);

                // A firmware update also rewrites the tables, while a tables-only request skips
                // the firmware. Both calls block this thread until the programmer reports
                // completion.
                if (m_clCommissioner.boCheckUpdateFirmwareMspIsRequired() == true)
                {
                    UpdateBcuFirmware();
                    WriteBcuTables();
                }
                else if (m_clCommissioner.boCheckUpdateTablesIsRequired() == true)
                {
                    WriteBcuTables();
                }

                try
                {
                    // read configuration
                    clConfiguration = new Configuration.Config(strPathEtsPlugInElement, strPathConfigurationElement, LogLevelSettings.enConfiguration);

                    // BCU-Interface
                    clBcuInterface = new BcuInterface("COM3", 115200, GUI.cstrBcuInterfaceDirectory, LogLevelSettings.enBcuInterface);
                    clBcuInterface.OnExceptionOccured += new BcuInterface.ExceptionOccuredEventHandler(clBcuInterface_OnExceptionOccured);

                    BcuInterface.ResetIndicationEventHandler resetIndicationEventHandler = new BcuInterface.ResetIndicationEventHandler(clBcuInterface_OnResetIndicationStartup);

                    m_boBcuReady = false;
                    // The startup handler is attached before Open and ResetDevice, so a reset
                    // indication arriving during either sets m_boBcuReady.
                    clBcuInterface.OnResetIndication += resetIndicationEventHandler;
                    clBcuInterface.Open();
                    clProgrammer.ResetDevice();


                    // Read Configuration
                    clStartUpWindow.LogText("Read Configuration... ", false);
                    Int32 dwStartlTime = Environment.TickCount;

                    clConfiguration.Read();
                    
                    Int32 dwEndtTime = Environment.TickCount;
                    // Converts elapsed TickCount milliseconds to seconds, e.g. 2350 ms gives 2.35.
                    float fDuration = (float)(dwEndtTime - dwStartlTime) / 1000;
                    
                    #region GeneralSettings first

                    // Read general settings
                    Configuration.Orientation enOrientationCurent = DeviceSettings.DisplayRotation.GetOrientation();
                    Boolean boReset = false;

                    Configuration.GeneralSettings clGeneralSettings = null;
                    // Scans every interaction unit on every page. If there is more than one
                    // GeneralSettings, the last one found wins because the loops do not stop at
                    // the first.
                    foreach (Page clPage in clConfiguration.clPages)
                    {
                        foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                        {
                            if (clInteractionUnit.GetType() == typeof(Configuration.GeneralSettings))
                            {
                                clGeneralSettings = (Configuration.GeneralSettings)clInteractionUnit;
                            }
                        }
                    }

                    if (clGeneralSettings == null)
                    {
                        throw new GUIException("Unexpected Exception in Program.StartApplication: GeneralSettings not found!");
                    }

                    // orientation
                    if (clGeneralSettings.enOrientation == Configuration.Orientation.Twelve ||
                        clGeneralSettings.enOrientation == Configuration.Orientation.Six)
                    {
                        GUI.enDisplayOrientation = DisplayOrientation.Landscape;
                    }
                    else
                    {
                        GUI.enDisplayOrientation = DisplayOrientation.Portrait;
                    }

                    m_clGUI = new GUI(strPathEtsPlugInElement);
                    // The manufacturer code and application id are checked before any device
                    // setting below is written.
                    if (!GUI.boManufacturerCodeAndApplicaitonIdValid(clConfiguration.wManufacturerCode, clConfiguration.wApplicaitonId))
                    {
                        throw new GUIException("Invalid Manufacturer or Application! Please use the correct ETS PlugIn.");
                    }

                    if (!GUI.boVerifyHomeButtons())
                    {
                        throw new GUIException("Invalid pictures for the current manufacturer! Please use the correct ETS PlugIn.");
                    }
                    #endregion

                    // backlight
                    DeviceSettings.DisplayBrightness.SetBrightness(clGeneralSettings.bBrightnessActive);

                    // orientation
                    if (enOrientationCurent != clGeneralSettings.enOrientation)
                    {
                        DeviceSettings.DisplayRotation.SetOrientation(clGeneralSettings.enOrientation);
                        boReset = true;
                    }
    				
                    // network
                    String[] astrDnsServerList = new String[2];
                    astrDnsServerList[0] = clGeneralSettings.strDNS1;
                    astrDnsServerList[1] = clGeneralSettings.strDNS2;
                    String[] astrWinsServerList = new String[2];
                    astrWinsServerList[0] = clGeneralSettings.strWins1;
                    astrWinsServerList[1] = clGeneralSettings.strWins2;

					if (clGeneralSettings.boDhcpEnable == true)
                    {
                        // Set-Register DHCP
		                boReset |= DeviceSettings.Internet.StoreNetworkAdapterSettingsEnableDhcp(astrDnsServerList, astrWinsServerList);
	                }
                    else
                    {
                        // Settings Ip-Address
						String strIpAddress = clGeneralSettings.strIpAddress;
						String strSubNetMask = clGeneralSettings.strSubNetMask;
						String strDefaultGateway = clGeneralSettings.strDefaultGateway;
						boReset |= DeviceSettings.Internet.StoreNetworkAdapterSettingsDisableDhcp(strIpAddress, strSubNetMask, 
																								 strDefaultGateway, 											                                                    astrDnsServerList, astrWinsServerList);
	                }

                    // Date / Time
                    // Automatic summer / winter adjust
                    boReset |= DeviceSettings.TimeService.boSetAutoChangeSummerWinter(clGeneralSettings.boAutomaticSummerWinterAdjust);

                    // Time-Server
                    boReset |= DeviceSettings.TimeService.boSetTimeSynchronization(clGeneralSettings.boTimeSynchronisation);

					// FTP Zugangsdaten einrichten
                    if (clGeneralSettings.boFTPDownload == false)
                    {
                        if (clGeneralSettings.boEnableFTPDownload == true)
                        {
                            CreateFTPExchangeDirectories();
                            if (DeviceSettings.UserAccounts.boFtpEnabled() == false)
                            {
                                DeviceSettings.UserAccounts.SetFtpServerState(true);
                                boReset = true;
                            }
                            DeviceSettings.UserAccounts.DeleteAllUsers();
                            DeviceSettings.UserAccounts.AddUser(clGeneralSettings.strFTPUser, clGeneralSettings.strFTPPassword);
                            DeviceSettings.UserAccounts.SetFtpUser(clGeneralSettings.strFTPUser);
                        }
                        else
                        {
                            if (DeviceSettings.UserAccounts.boFtpEnabled() == true)
                            {
                                DeviceSettings.UserAccounts.SetFtpServerState(false);
                                boReset = true;
                            }
                        }  
                    }

                    // characterset font
                    if (clGeneralSettings.boCharacterSetExtended == true)
                    {
                        // the font has to be named as follows
                        // <Fontname><PixelWidth><PixelHeight>
                        // with an preceeding "_"
                        // fontname, i.e. tahoma
                        // PixelWidth, i.e. 14
                        // PixelHeight, i.e. 15
                        // e.g.: "tahoma_14_15.ttf"

                        // Black_20.ttf

                        String strFullFilename = Path.Combine(GUI.cstrAdditionalFontDirectory, clGeneralSettings.strFontName);
                        // The name returned by strAddFont is stored as the GUI's font name.
                        GUI.strFontName = DeviceSettings.FontHandler.strAddFont(strFullFilename);
                    }

                    // Runs whether or not the extended character set is on; with it off, every
                    // file in the font directory is deleted.
                    boReset |= RemoveUnusedFonts(clGeneralSettings);

                    // reboot device if necessary and return
                    if (boReset == true)
                    {
                        // If the restart message box below is still open after 5 s, this timer
                        // calls Reboot from a pool thread.
                        m_clAutoRebootTimer = new Timer(Reboot, null, 5000, Timeout.Infinite);

                        MessageBox.Show(clGeneralSettings.strTextTouchPanelRestart);
                        // Posts the reboot message and then ends the message loops through Exit.
                        WatchdogForce(true);

                    }

					// proxy
					DeviceSettings.Internet.StoreProxySettings(clGeneralSettings.boProxyEnable, clGeneralSettings.strProxyAddress,
						                                       clGeneralSettings.strProxyPort, clGeneralSettings.boProxyBypassLocal);

                    // init table-manager
                    clTableManager = new TableManager(GUI.cstrInternalObjectsTable, GUI.cstrTableManagerBaseDirectory, LogLevelSettings.enTableManager);
                    clTableManager.OnExceptionOccured += new TableManager.ExceptionOccuredEventHandler(clTableManager_OnExceptionOccured);


                    // Create State Machine
                    clStartUpWindow.LogText("Init State Machine... ", false);
                    dwStartlTime = Environment.TickCount;

                    // Modules are only constructed here. Their Init calls come after the BCU has
                    // reported ready, and each module's exception event goes to a handler that
                    // posts ViewAndLogException to clStartPage's thread.
                    clStateMachine = new StateMachine(clConfiguration, clBcuInterface, clTableManager, GUI.cstrVisualStateInterfaceDirectory, LogLevelSettings.enStateMachine);
                    clStateMachine.OnExceptionOccured += new StateMachine.ExceptionOccuredEventHandler(clStateMachine_OnExceptionOccured);


                    // Create Alarmhandler
                    clAlarmHandler = new AlarmHandler(clConfiguration, clBcuInterface, GUI.cstrAlarmHandlingDirectory, LogLevelSettings.enAlarmHandler);
                    clAlarmHandler.OnExceptionOccured += new AlarmHandler.ExceptionOccuredEventHandler(clAlarmHandler_OnExceptionOccured);


                    // Create Logic Manager
                    clLogicGateManager = new LogicGateManager(clConfiguration, clBcuInterface, clTableManager, GUI.cstrLogicDirectory, LogLevelSettings.enLogicManager);
                    clLogicGateManager.OnExceptionOccured += new LogicGateManager.ExceptionOccuredEventHandler(clLogicGateManager_OnExceptionOccured);
                    
                    // Create Timer Handler
                    clTimerHandler = new TimerHandler(clConfiguration, clBcuInterface, clTableManager, clStateMachine, GUI.cstrTimerHandlerDirectory, LogLevelSettings.enTimerHandler);
                    clTimerHandler.OnExceptionOccured += new TimerHandler.ExceptionOccuredEventHandler(clTimerHandler_OnExceptionOccured);

                    // Create Presence Simulator
                    clPresenceSimulator = new PresenceSimulator(clConfiguration, clBcuInterface, GUI.cstrPresenceSimulatorDirectory, LogLevelSettings.enPresenceSimulator);
                    clPresenceSimulator.OnExceptionOccured += new PresenceSimulator.ExceptionOccuredEventHandler(clPresenceSimulator_OnExceptionOccured);

                    // Create Locking
                    clLockModuleManager = new LockModuleManager(clConfiguration, clBcuInterface, clTableManager, GUI.cstrLockingDirectory, LogLevelSettings.enLockModuleManager);
                    clLockModuleManager.OnExceptionOccured += new LockModuleManager.ExceptionOccuredEventHandler(clLockModuleManager_OnExceptionOccured);
                    
                    // Create Thermostat
                    clThermostat = new Thermostat(clConfiguration, clBcuInterface, GUI.cstrThermostatDirectory, LogLevelSettings.enThermostat);
                    clThermostat.ExceptionOccured += new Thermostat.ExceptionDelegate(clThermostat_ExceptionOccured);

                    // Create Business Logic
                    clBusinessLogic = new BusinessLogic.BusinessLogic();
                    clBusinessLogic.OnBusinessLogicException += new BusinessLogic.BusinessLogic.ExceptionEventHandler(clBusinessLogic_OnBusinessLogicExcpetion);


                    dwEndtTime = Environment.TickCount;
                    fDuration = (float)(dwEndtTime - dwStartlTime) / 1000;
                    clStartUpWindow.LogText("done in " + fDuration.ToString() + "s", true);
                        
                    // Building GUI
                    clStartUpWindow.LogText("Building GUI... ", false);
                    dwStartlTime = Environment.TickCount;
                    
                    // The form returned by GUI.Build replaces the startup window as clStartPage.
                    clStartPage = GUI.Build(clConfiguration);
                    
                    dwEndtTime = Environment.TickCount;
                    fDuration = (float)(dwEndtTime - dwStartlTime) / 1000;
                    clStartUpWindow.LogText("done in " + fDuration.ToString() + "s", true);

                    clBusinessLogic.Init();


                    // Wait for BcuReset Indication
                    clStartUpWindow.LogText("Waiting for BCU Reset Indication... ", false);
                    dwStartlTime = Environment.TickCount;
  
                    // Create BrowserNavigation
                    clBrowserNavigation = new BrowserNavigation();

                    // A single 2.5 s grace period, used only if the reset indication has not
                    // arrived yet; there is no further polling.
                    if (m_boBcuReady == false)
                    {
                        Thread.Sleep(2500);
                    }

                    clStartUpWindow.LogText("Initialize all modules", true);

                    // If the BCU is still not ready, the error is shown and a firmware update is
                    // requested for the next start. The BcuNotRespondingException is rethrown by
                    // the inner catch and ends in WatchdogForce(false).
                    if (m_boBcuReady == false)
                    {
                        Program.ViewAndLogException(new GUIException("The Bcu is not responding and must be reprogrammed!"));
                        m_clCommissioner.UpdateFirmwareMspIsRequired();
                        throw new BcuNotRespondingException();
                    }
                    else
                    {
                        // Swaps in the runtime handler, so a later BCU reset shows a message and
                        // forces a watchdog restart instead of setting the flag.
                        clBcuInterface.OnResetIndication -= resetIndicationEventHandler;
                        clBcuInterface.OnResetIndication += new BcuInterface.ResetIndicationEventHandler(clBcuInterface_OnResetIndicationRuntime);
                    }

                    dwEndtTime = Environment.TickCount;
                    fDuration = (float)(dwEndtTime - dwStartlTime) / 1000;

                    // Each module is initialised in this order, and only once the BCU has
                    // answered.
                    clStateMachine.Init();

                    clTableManager.Init();

                    clAlarmHandler.Init();

                    clLogicGateManager.Init();

                    clTimerHandler.Init();
                    clPresenceSimulator.Init();

                    clLockModuleManager.Init();

                    clThermostat.Init();

					m_clWatchdog = new Watchdog();

                    clStartPage.SuspendLayout();

                    // Stops and disposes the blink timer. A tick already under way may then call
                    // Change on a disposed timer, and TimerTick catches the resulting
                    // ObjectDisposedException.
                    m_clTimeTick.Change(Timeout.Infinite, Timeout.Infinite);
                    m_clTimeTick.Dispose();

                    clBusinessLogic.SetBrightness();

                    // The first minute tick comes 10 s from now.
                    m_clWatchIntervall = new Timer(OnWatchTimerTick, null, 10000, Timeout.Infinite);

                    // Starts the stand-by countdown, but only if a stand-by mode is configured.
                    ChangeStandByTimeout();

                    // From here on, ViewAndLogException uses Touch2MessageBox, and
                    // RemoteCommissioning accepts upload and slideshow requests.
                    GUI.boInitialized = true;
                }


                catch (Exception clExeption)
                {
                    // BcuNotRespondingException is passed on to the outer catch. Any other failure
                    // leaves the device on PageCommissioningStartup, from which
                    // RemoteCommissioning can still handle a download request.
                    if (clExeption.GetType() != typeof(BcuNotRespondingException))
                    {
                        String strMessageBoxText = LogException(clExeption);
                        MessageBox.Show(strMessageBoxText);
                        clStartPage = new PageCommissioningStartup();
                    }
                    else
                    {
                        throw clExeption;
                    }
                }
    			
                try
                {
                    // The startup window is hidden, not closed, so the main thread's loop keeps
                    // running and can still serve calls posted to it.
                    clStartUpWindow.Hide();

                    // Start Application
                    if (clStartPage is BasePage)
                    {
                        // A start page that is not a BasePage runs without the password check.
                        GUI.boCheckPassword((BasePage)clStartPage);
                    }

                    // Cleared just before the page's loop starts. From the next five-second tick,
                    // the retrigger goes through clStartPage and remote commissioning polling
                    // begins.
                    m_boStartup = false;
                    System.Windows.Forms.Application.Run(clStartPage);
                }
                catch (Exception clException)
                {
                    String strMessageBoxText = LogException(clException);
                    MessageBox.Show(strMessageBoxText);
                    // Keeps this thread alive for 8 s (80 × 100 ms) after the message box, then
                    // the method returns.
                    for (int i = 0; i < 80; i++)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            catch (Exception clException)
            {
                // For a non-responding BCU the error was already shown at the readiness check, so
                // only the watchdog restart follows.
                if (clException.GetType() != typeof(BcuNotRespondingException))
                {
                    String strMessageBoxText = LogException(clException);
                    MessageBox.Show(strMessageBoxText);
                }
                WatchdogForce(false);
            }
            
        }

        /// <summary>
        /// All five folders are created only when the top folder is missing; if it exists, missing
        /// subfolders are not recreated.
        /// </summary>
        private static void CreateFTPExchangeDirectories()
        {
            if (Directory.Exists(GUI.cstrFTPExchangeDirectory) == false)
            {
                Directory.CreateDirectory(GUI.cstrFTPExchangeDirectory);
                Directory.CreateDirectory(GUI.cstrFTPDownloadDirectory);
                Directory.CreateDirectory(GUI.cstrFTPUploadDirectory);
                Directory.CreateDirectory(GUI.cstrFTPDownloadDiaShowDirectory);
                Directory.CreateDirectory(GUI.cstrFTPUploadDiaShowDirectory);
            }
        }

        /// <summary>
        /// Deletes every file in the additional font directory except the configured font,
        /// comparing names case-insensitively, so "Black_20.ttf" keeps "BLACK_20.TTF". With the
        /// extended character set off, every file is deleted. A file that cannot be deleted is
        /// logged and makes the result true, which asks StartApplication to reboot.
        /// DirectoryInfo.GetFiles throws if the directory does not exist.
        /// </summary>
        private static Boolean RemoveUnusedFonts(Configuration.GeneralSettings clGeneralSettings)
        {
            Boolean boReset = false;

            DirectoryInfo clDirectoryInfo = new DirectoryInfo(GUI.cstrAdditionalFontDirectory);
            FileInfo[] aclFiles = clDirectoryInfo.GetFiles();
            if (aclFiles != null)
            {
                String strFont;
                if (clGeneralSettings.boCharacterSetExtended == true)
                {
                    strFont = clGeneralSettings.strFontName;
                }
                else
                {
                    strFont = "";
                }

                foreach (FileInfo clFile in aclFiles)
                {
                    if (clFile.Name.ToLower() != strFont.ToLower())
                    {
                        try
                        {
                            clFile.Delete();
                        }
                        catch (IOException ioException)
                        {
                            new GUIException("Font File " + clFile.Name + " can't be deleted!", ioException);
                            LogException(ioException);
                            boReset = true;
                        }
                    }
                }
            }
            return (boReset);
        }

        /// <summary>
        /// Timer callback for m_clAutoRebootTimer; the state argument is not used.
        /// </summary>
        private static void Reboot(Object clDummy)
        {
            WatchdogForce(true);
        }


        /// <summary>
        /// Last-chance handler. It wraps the exception object in a UserException and logs it,
        /// ignores objects that are not Exceptions, and neither shows a message nor restarts.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = e.ExceptionObject as Exception;
            if (exception != null)
            {
                UserException userExceptionApplication = new UserException("Unhandled Application Exception", exception);
                LogException(userExceptionApplication);
            }
        }

        /// <summary>
        /// Takes the configured timeout's numeric value as minutes, so 5 gives 300000 ms. It
        /// creates the one-shot timer on first use and re-arms it afterwards. With NoStandBy
        /// nothing is created or changed.
        /// </summary>
        public static void ChangeStandByTimeout()
        {
            if (GUI.clGeneralSettings.enStandByMode != StandByMode.NoStandBy)
            {
                if (m_clStandByTimer == null)
                {
                    m_clStandByTimer = new Timer(StandByTimeout, null, (int)GUI.clGeneralSettings.enStandByTimeout * 60000, Timeout.Infinite);
                }
                else
                {
                    m_clStandByTimer.Change((int)GUI.clGeneralSettings.enStandByTimeout * 60000, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Runs on the GUI thread during startup and blocks until the programmer's completion
        /// callback clears m_boProgrammerBusy. Afterwards it copies every current firmware file
        /// into the old-firmware folder, overwriting, so the next update has those files to work
        /// from.
        /// </summary>
        private static void UpdateBcuFirmware()
        {
            if (Directory.Exists(GUI.cstrPathFirmware) == false)
            {
                Directory.CreateDirectory(GUI.cstrPathFirmware);
            }
            if (Directory.Exists(GUI.cstrPathFirmwareOld) == false)
            {
                Directory.CreateDirectory(GUI.cstrPathFirmwareOld);
            }
            

            Int32 dwStartlTime;

            String[] astrDirectoryContent = Directory.GetFiles(GUI.cstrPathFirmwareOld);

            // An empty old-firmware folder leads to full programming with the serial number.
            // Otherwise the BCU is updated against the old hex and map copies.
            if (astrDirectoryContent.Length == 0)
            {
                // ****** MSP LOADER ********
                Byte[] abSerialNumber = GetSerialNumberFromFile();
                m_strCurrentLogLine = "Programming BCU Firmware ";
                clStartUpWindow.LogText(m_strCurrentLogLine, false);
                dwStartlTime = Environment.TickCount;
                m_boProgrammerBusy = true;
                clProgrammer.BcuFirmwareProgram(MspType.Msp430F149,
                                                GUI.cstrPathFirmware + m_strMspHexFile,
                                                GUI.cstrPathFirmware + m_strMspMapFile,
                                                abSerialNumber);
            }
            else
            {
                m_strCurrentLogLine = "Updating BCU Firmware ";
                clStartUpWindow.LogText(m_strCurrentLogLine, false);
                dwStartlTime = Environment.TickCount;
                m_boProgrammerBusy = true;
                clProgrammer.BcuFirmwareUpdate(MspType.Msp430F149,
                                               GUI.cstrPathFirmware + m_strMspHexFile,
                                               GUI.cstrPathFirmware + m_strMspMapFile,
                                               GUI.cstrPathFirmwareOld + m_strMspHexFile,
                                               GUI.cstrPathFirmwareOld + m_strMspMapFile);
            }
            // OperationCompleted clears the flag on the main thread's loop, so this thread only
            // yields with Sleep(0) until then; the wait has no timeout.
            while (m_boProgrammerBusy == true)
            {
                Thread.Sleep(0);
            }

            // update firmware file copy!
            String[] astrFirmwareFiles = Directory.GetFiles(GUI.cstrPathFirmware);
            foreach (String strFirmwareFile in astrFirmwareFiles)
            {
                String strFile = Path.GetFileName(strFirmwareFile);
                File.Copy(strFirmwareFile, GUI.cstrPathFirmwareOld + "\\" + strFile, true);
            }
            
            // Inform Commissioner -> Update done
            m_clCommissioner.UpdateFirmwareMspDone();

            Int32 dwEndtTime = Environment.TickCount;
            float fDuration = (float)(dwEndtTime - dwStartlTime) / 1000;
            clStartUpWindow.LogText("done in " + fDuration.ToString() + "s", true);


        }

        /// <summary>
        /// Reads the serial number file to its end, letting FileCoder fill clSerialNumber through
        /// the ref argument. An empty file leaves it null, and the return line then throws
        /// NullReferenceException.
        /// </summary>
        private static Byte[] GetSerialNumberFromFile()
        {
            SerialNumber clSerialNumber = null;
            using (StreamReader file = File.OpenText(@"\Application Data\Eib\Gui\SerialNumber\SerialNumber.txt"))
            {
                while (file.EndOfStream == false)
                {
                    FileCoder.ParseSerialNumberData(file, ref clSerialNumber);
                }
            }
            return (clSerialNumber.abGetRawSerialNumber());
        }

        /// <summary>
        /// Runs on clStartPage's thread through Invoke and creates and shows one stand-by form per
        /// stand-by period. Brightness becomes 0 in DisplayOff mode or when the display-off switch
        /// is set, and the stand-by brightness otherwise.
        /// </summary>
        private static void InvokeStandByTimeout()
        {
            if (GUI.clGeneralSettings.enStandByMode != StandByMode.NoStandBy)
            {
                if (clFrmStandBy == null)
                {
                    // reset current user
                    GUI.wCurrentUserId = 0xFFFF;
                    Program.clLogFile.WriteLine("Activating StandBy", LogCategory.enInformational);

                    clFrmStandBy = new FrmStandBy(GUI.cstrPathDiaShow, GUI.clGeneralSettings.bStandByPictureChangeDelay, m_boSwitchDisplayOffInStandBy);
                    clFrmStandBy.Closing += new System.ComponentModel.CancelEventHandler(clFrmStandBy_Closing);
                    clFrmStandBy.LongTouch += new FrmStandBy.LongTouchDelegate(clFrmStandBy_LongTouch);
                    clFrmStandBy.Show();

                    UInt32 dwBrightness;
                    if ((GUI.clGeneralSettings.enStandByMode == StandByMode.DisplayOff) ||
                        (m_boSwitchDisplayOffInStandBy == true))
                    {
                        dwBrightness = 0;
                    }
                    else
                    {
                        dwBrightness = GUI.clGeneralSettings.bBrightnessStandBy;
                    }
                    DeviceSettings.DisplayBrightness.SetBrightness(dwBrightness);
                }
            }
        }

        /// <summary>
        /// A long touch on the stand-by screen starts touch calibration.
        /// </summary>
        private static void clFrmStandBy_LongTouch()
        {
            TouchCalibration();
        }

        /// <summary>
        /// Leaving stand-by restores GUI.bDisplayBrightness, restarts the countdown and brings the
        /// page forward. It also clears clFrmStandBy so the next timeout can create a new form, and
        /// wakes the business logic.
        /// </summary>
        private static void clFrmStandBy_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Program.clLogFile.WriteLine("Leaving StandBy", LogCategory.enInformational);

            DeviceSettings.DisplayBrightness.SetBrightness(GUI.bDisplayBrightness);
            ResetStandByTimer();
            Program.clStartPage.BringToFront();
            clFrmStandBy = null;
            clBusinessLogic.WakeUp();
        }

        /// <summary>
        /// Timer-thread callback. Invoke blocks until InvokeStandByTimeout has run on clStartPage's
        /// thread, where the form must be created.
        /// </summary>
        private static void StandByTimeout(Object state)
        {
            clStartPage.Invoke(new TimerTick(InvokeStandByTimeout));
        }

        /// <summary>
        /// Backs up the calibration first so it can be restored. It asks for a password when
        /// system-wide or calibration protection is set, and the system-wide password takes
        /// precedence. Yes keeps the new calibration by saving the registry and No restores the
        /// backup. Either way a 10 s restart notice follows, then the device reboots.
        /// </summary>
        public static void TouchCalibration()
        {
            // touch calibration call must be protected by passworded
            Boolean boPasswordProtection = ((GUI.clGeneralSettings.boPasswordProtectionSystemAll == true) ||
                                            (GUI.clGeneralSettings.boPasswordProtectionCalibration == true));

            DeviceSettings.TouchCalibration.Backup();
            UInt16 wPassword;
            if (GUI.clGeneralSettings.boPasswordProtectionSystemAll == true)
            {
                wPassword = GUI.clGeneralSettings.wPasswordUserSystemAll;
            }
            else
            {
                wPassword = GUI.clGeneralSettings.wPasswordUserCalibration;
            }
            BasePage cl = new BasePage(boPasswordProtection, wPassword);
            if (GUI.boCheckPassword(cl) == true)
            {
                {
                    // start touch calibration
                    System.Diagnostics.Process.Start("\\Windows\\TouchCalibration.exe", "");

                    // need to temporarily stop standby timer, since the touch calibration function 
                    // does not keep the touch events
                    StopStandByTimer();

                    // Process.Start returns at once, so this Yes/No box is the only wait for the
                    // calibration program.
                    DialogResult result = Touch2MessageBox.Show(GUI.clGeneralSettings.strTextCalibrationDone, MessageBoxButtons.YesNo);

                    if (result == DialogResult.Yes)
                    {
                        // save registry
                        System.Diagnostics.Process.Start("\\Windows\\SaveRegistry.exe", "");
                    }
                    else
                    {
                        // restore registry
                        DeviceSettings.TouchCalibration.Restore();
                    }

                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextTouchPanelRestart,
                             MessageBoxButtons.OK,
                             10, // show the message box for 10 seconds.
                            DialogResult.OK // if not acknowledged by the user, exit with "OK"
                           );

                    // reboot touch panel PC
					WatchdogForce(true);
                }
            }
        }

        /// <summary>
        /// Logs the full exception text and shows it. It shows a box, so it has to run on a UI
        /// thread, and component handlers reach it through BeginInvoke.
        /// </summary>
        public static void ViewAndLogException(Exception clException)
        {
            // Logging
            String strMessageBoxText = LogException(clException);

            // wenn vor dem tatsaechlichen GUI-Start, feste Box verwenden
            if (GUI.boInitialized == true)
            {
                Touch2MessageBox.Show(strMessageBoxText, MessageBoxButtons.OK);
            }
            else
            {
                MessageBox.Show(strMessageBoxText, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Builds a "Type: message" line for the exception and each inner exception, outermost
        /// first, followed by the outer exception's stack trace only. It logs the text as an error
        /// and returns it for display, so a GUIException wrapping an IOException gives two lines
        /// plus the trace.
        /// </summary>
        public static String LogException(Exception clException)
        {
            Exception exception = clException.InnerException;

            String strMessage = clException.GetType().ToString() + ": " + clException.Message + "\r\n";

            while (exception != null)
            {
                strMessage += exception.GetType().ToString() + ": ";
                strMessage += exception.Message;
                strMessage += "\r\n";

                exception = exception.InnerException;
            }

            strMessage += clException.StackTrace;

            // Logging
            clLogFile.WriteLine(strMessage, LogCategory.enErrors);

            return (strMessage);
        }

        /// <summary>
        /// Pauses the countdown without dropping the timer; ResetStandByTimer later restarts it
        /// from the full timeout.
        /// </summary>
        public static void StopStandByTimer()
        {
            if (m_clStandByTimer != null)
            {
                m_clStandByTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Restarts the full countdown, and does nothing if stand-by was never configured.
        /// </summary>
        public static void ResetStandByTimer()
        {
            if (m_clStandByTimer != null)
            {
                m_clStandByTimer.Change((int)GUI.clGeneralSettings.enStandByTimeout * 60000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Fires the stand-by callback at once. It requires ChangeStandByTimeout to have run with a
        /// mode other than NoStandBy; otherwise m_clStandByTimer is null and this throws
        /// NullReferenceException.
        /// </summary>
        public static void ActivateStandBy()
        {
            m_clStandByTimer.Change(0, Timeout.Infinite);
        }

        /// <summary>
        /// Runtime BCU reset: logs the configured text, shows it for 5 s, then forces a watchdog
        /// restart without a reboot.
        /// </summary>
        private static void BcuResetIndication()
        {
            Program.clLogFile.WriteLine(GUI.clGeneralSettings.strTextBcuReset, LogCategory.enErrors);
            Touch2MessageBox.Show(GUI.clGeneralSettings.strTextBcuReset, MessageBoxButtons.OK, 5, System.Windows.Forms.DialogResult.OK);
            WatchdogForce(false);
        }

        /// <summary>
        /// BeginInvoke returns immediately, so the event's raiser is not held up by the message
        /// box.
        /// </summary>
        private static void clBcuInterface_OnResetIndicationRuntime()
        {
            clStartPage.BeginInvoke(new BcuResetIndicationDelegate(BcuResetIndication));
        }

        /// <summary>
        /// Attached only between Open and the readiness check; setting the flag is all it does.
        /// </summary>
        private static void clBcuInterface_OnResetIndicationStartup()
        {
            m_boBcuReady = true;
        }

        /// <summary>
        /// Runs on clStartPage's thread, testing the inner exception types in order; the first
        /// match decides. An invalid application id or an application that is not running marks a
        /// firmware update for the next start and forces a watchdog restart. A bus power failure
        /// shows only the configured text and logs no stack trace. Every other case is logged and
        /// shown.
        /// </summary>
        private static void BcuExceptionOccured(Exception clException)
        {
            Exception clInnerException;
            if (UserException.boTryGetInnerException(clException, typeof(BcuInterfaceErrorReportException), out clInnerException))
            {
                clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
            }
            else if (UserException.boTryGetInnerException(clException, typeof(BcuInterfaceErrorReportApplicationIdInvalidException), out clInnerException))
            {
                clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
                m_clCommissioner.UpdateFirmwareMspIsRequired();
                WatchdogForce(false);

            }
            else if (UserException.boTryGetInnerException(clException, typeof(BcuInterfaceErrorReportBusPowerFailureException), out clInnerException))
            {
                // exclude stack trace.
                // in this case it is somewhere inside the interrupt service routine
                Program.clLogFile.WriteLine(GUI.clGeneralSettings.strTextBusPowerFail, LogCategory.enErrors);
                // Shown synchronously because this already runs on the UI thread.
                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextBusPowerFail, MessageBoxButtons.OK);
            }
            else if (UserException.boTryGetInnerException(clException, typeof(BcuInterfaceErrorReportApplicationNotRunningException), out clInnerException))
            {
                clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
                m_clCommissioner.UpdateFirmwareMspIsRequired();
                WatchdogForce(false);
            }
            else
            {
                clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
            }

        }

        /// <summary>
        /// Posts to the page's thread, where BcuExceptionOccured sorts the exception.
        /// </summary>
        private static void clBcuInterface_OnExceptionOccured(Exception clException)
        {
            clStartPage.BeginInvoke(new BcuExceptionDelegate(BcuExceptionOccured), new object[] { clException });
        }

        /// <summary>
        /// Same pattern as the other module handlers below: the exception is posted, not handled
        /// inline, so the raising thread carries on.
        /// </summary>
        private static void clThermostat_ExceptionOccured(Exception clException)
        {
            clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
        }

		private static void clPresenceSimulator_OnExceptionOccured(Exception clException)
		{
			clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
		}

        /// <summary>
        /// Uses the same blocking pattern as UpdateBcuFirmware. It writes tables_e.hex together
        /// with the current firmware hex and map and yields until OperationCompleted clears
        /// m_boProgrammerBusy. It then reports completion to the commissioner and logs the time.
        /// </summary>
        private static void WriteBcuTables()
        {
            Int32 dwStartlTime;

            m_strCurrentLogLine = "Writing BCU tables ";
            clStartUpWindow.LogText(m_strCurrentLogLine, false);
            dwStartlTime = Environment.TickCount;
            m_boProgrammerBusy = true;
            clProgrammer.BcuTablesWrite(GUI.cstrPathTables + @"\tables_e.hex", MspType.Msp430F149,
                                        GUI.cstrPathFirmware + m_strMspHexFile, GUI.cstrPathFirmware + m_strMspMapFile);

            while (m_boProgrammerBusy == true)
            {
                Thread.Sleep(0);
            }
            // Inform Commissioner -> Update done
            m_clCommissioner.UpdateTablesDone();

            Int32 dwEndtTime = Environment.TickCount;
            float fDuration = (float)(dwEndtTime - dwStartlTime) / 1000;
            clStartUpWindow.LogText("done in " + fDuration.ToString() + "s", true);
        }

        private static void clLockModuleManager_OnExceptionOccured(Exception clException)
        {
            clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
        }

        private static void clTimerHandler_OnExceptionOccured(Exception clException)
        {
            clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
        }

        private static void clLogicGateManager_OnExceptionOccured(Exception clException)
        {
            clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
        }

        private static void clAlarmHandler_OnExceptionOccured(Exception clException)
        {
            clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
        }

        private static void clTableManager_OnExceptionOccured(Exception clException)
        {
            clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
        }

        private static void clStateMachine_OnExceptionOccured(Exception clException)
        {
            clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
        }

        private static void clBusinessLogic_OnBusinessLogicExcpetion(Exception clException)
        {
            clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
        }

        /// <summary>
        /// Runs on the startup window's thread; clearing the flag releases the Sleep(0) loops in
        /// UpdateBcuFirmware and WriteBcuTables.
        /// </summary>
        private static void OperationCompleted()
        {
            m_boProgrammerBusy = false;
        }

        private static void clProgrammer_OnExceptionOccured(Exception clException)
        {
            // Shown and logged, not thrown: the completion that ends the wait for the job comes
            // through the same message loop, so that loop must go on.
            clStartPage.BeginInvoke(new ViewAndLogExceptionDelegate(ViewAndLogException), new object[] { clException });
        }

        /// <summary>
        /// The byte percentage is posted to the startup window, where UpdateProgressBar writes it
        /// after the current prefix.
        /// </summary>
        private static void clProgrammer_OnBcuTablesProgressIndication(Byte bProgressValue)
        {
            clStartUpWindow.BeginInvoke(new UpdateProgressBarDelegate(UpdateProgressBar), new object[] { bProgressValue } );
        }

        /// <summary>
        /// Appends the percentage to the saved prefix, e.g. "Updating BCU Firmware 75%".
        /// </summary>
        private static void UpdateProgressBar(Byte bProgress)
        {
            String strTemp = m_strCurrentLogLine + bProgress.ToString() + "%";
            clStartUpWindow.LogText(strTemp, false);

        }

        /// <summary>
        /// Both completion events post OperationCompleted to the startup window instead of clearing
        /// the flag directly.
        /// </summary>
        private static void clProgrammer_OnBcuTablesCompleted()
        {
            clStartUpWindow.BeginInvoke(new OperationCompletedDelegate(OperationCompleted));
        }

        private static void clProgrammer_OnBcuFirmwareProgressIndication(Byte bProgressValue)
        {
            clStartUpWindow.BeginInvoke(new UpdateProgressBarDelegate(UpdateProgressBar), new object[] { bProgressValue });
        }

        private static void clProgrammer_OnBcuFirmwareCompleted()
        {
            clStartUpWindow.BeginInvoke(new OperationCompletedDelegate(OperationCompleted));
        }

        /// <summary>
        /// Minute tick on a pool thread. It forces a garbage collection, raises WatchTimerTickEvent
        /// on this same thread and then re-arms itself. The delay of (61 − current second) seconds
        /// lands one second past the next minute, e.g. at 12:00:45 it waits 16 s and fires at
        /// 12:01:01.
        /// </summary>
        private static void OnWatchTimerTick(Object clSender)
        {
            // GarbageCollector to avoid OutOfMemory-Exceptions!
            System.GC.Collect();

            if (WatchTimerTickEvent != null)
            {
                WatchTimerTickEvent();
            }

            DateTime clDateTime = System.DateTime.Now;
            Int32 dwTime = (61 - clDateTime.Second) * 1000;
            
            m_clWatchIntervall.Change(dwTime, Timeout.Infinite);
        }

        /// <summary>
        /// Thread entry used by SetSystemDateTime; the lock keeps two re-initialisations from
        /// overlapping.
        /// </summary>
        private static void PresenceSimulatorInit()
        {
            lock (clPresenceSimulatorLock)
            {
                clPresenceSimulator.Init();
            }
        }

        /// <summary>
        /// Thread entry used by SetSystemDateTime; the lock keeps two reschedules from overlapping.
        /// </summary>
        private static void TimerHandlerUpdate()
        {
            lock (clTimerHandlerLock)
            {
                // Timer neu aufsetzten
                clTimerHandler.Reschedule();
            }
        }
        
        /// <summary>
        /// Sets the clock. When the returned shift exceeds 10 in either direction, it reschedules
        /// the timer handler and re-initialises the presence simulator on two new threads, so the
        /// caller is not blocked; smaller shifts leave both alone.
        /// </summary>
        public static void SetSystemDateTime(DateTime clDateTime)
        {
            // update time
            // UserTimer with OnMeanwhileDone might become out of sync, need to update them
            // -> i.e. switch light vortimer goes to light on immediately
            // update timer only if time is changed by more than 10s

            Int32 dwTimeWarp = DeviceSettings.SystemTime.sdwSetSystemDateTime(clDateTime);
            if (Math.Abs(dwTimeWarp) > 10)
            {
                // if there is a time warp -> remove all registered user timers
                Thread clTimerUpdate = new Thread(TimerHandlerUpdate);
                clTimerUpdate.Start();

                Thread clPresenceSimulation = new Thread(PresenceSimulatorInit);
                clPresenceSimulation.Start();
            }
        }

        /// <summary>
        /// Runs on the UI thread chosen by FiveSecondInterval. It posts the retrigger message to
        /// the receiver, triggers the local Watchdog once that exists and re-arms the five-second
        /// timer, so a blocked loop ends the chain.
        /// </summary>
        private static void WatchdogRetrigger()
        {
            // Trigger-Watchdog event
			// Posts a message to the main thred, where the Watchdog is triggered
			
			Program.clLogFile.WriteLine("Watchdog Retrigger", LogCategory.enInformational);

			Microsoft.WindowsCE.Forms.Message m_clMessage;

			m_clMessage = Microsoft.WindowsCE.Forms.Message.Create(m_hWatchDogMessageReceiver, m_csdwWindowsMessageWatchDogRetrigger, IntPtr.Zero, IntPtr.Zero);
			MessageWindow.PostMessage(ref m_clMessage);

            if (m_clWatchdog != null)	
			{
				m_clWatchdog.Trigger();
			}

            m_clFiveSecondInterval.Change(5000, Timeout.Infinite);

        }

        /// <summary>
        /// Detaches user timers, closes browser navigation if it was created, and ends the
        /// application's message loops through Application.Exit.
        /// </summary>
        public static void Exit()
        {
            UserTimer.Detach();

            if (clBrowserNavigation != null)
            {
                clBrowserNavigation.Close();
            }

            System.Windows.Forms.Application.Exit(); // End created threads.

        }

        /// <summary>
        /// Posts either the reboot message or the force message to the receiver, then calls Exit,
        /// so the application shuts down after this.
        /// </summary>
        public static void WatchdogForce(Boolean boRebootDevice)
        {
            Microsoft.WindowsCE.Forms.Message clMessage;

            if (boRebootDevice == true)
            {
                clMessage = Microsoft.WindowsCE.Forms.Message.Create(m_hWatchDogMessageReceiver, m_csdwWindowsMessageRebootDevice, IntPtr.Zero, IntPtr.Zero);
            }
            else
            {
                clMessage = Microsoft.WindowsCE.Forms.Message.Create(m_hWatchDogMessageReceiver, m_csdwWindowsMessageWatchDogForce, IntPtr.Zero, IntPtr.Zero);
            }
            MessageWindow.PostMessage(ref clMessage);
            Exit();
        }

        /// <summary>
        /// Five-second timer callback on a pool thread. Once the page has replaced the startup
        /// window, it first posts RemoteCommissioning. It then posts WatchdogRetrigger to the
        /// startup window during startup and to clStartPage afterwards. It never re-arms itself.
        /// </summary>
        private static void FiveSecondInterval(Object clSender)
        {
            // Trigger Watchdog in Main thread -> thread will never stop

            if (clStartPage != clStartUpWindow)
            {
                clStartPage.BeginInvoke(new RemoteCommissioningDelegate(RemoteCommissioning));
            }

            Program.clLogFile.WriteLine("Invoke Watchdog Retrigger", LogCategory.enInformational);
            if (m_boStartup == true)
            {
                clStartUpWindow.BeginInvoke(new WatchDogRetriggerDelegate(WatchdogRetrigger));
            }
            else
            {
                clStartPage.BeginInvoke(new WatchDogRetriggerDelegate(WatchdogRetrigger));
            }
        }

        /// <summary>
        /// Counts earlier ticks that saw a request file. A request is acted on only when it is seen
        /// again on a later tick, at least five seconds after first being seen.
        /// </summary>
        private static UInt32 dwCnt = 0;

        /// <summary>
        /// Runs on clStartPage's thread every five seconds after startup. Download requests are
        /// honoured even if the GUI failed to initialise, but uploads and slideshow transfers need
        /// an initialised GUI. The first tick that sees a request only counts it. The next one sets
        /// boCommissioningInProgress, which halts further polling, removes the error log and
        /// progress files, and handles one request in the order download, upload, slideshow
        /// download, slideshow upload.
        /// </summary>
        private static void RemoteCommissioning()
        {
            // Increase max retry cnt in case of long registry saving etc.
            if (m_boStartup == false && boCommissioningInProgress == false)
            {
                if (System.IO.File.Exists(GUI.cstrDownloadRequestFile) == true ||
                    (System.IO.File.Exists(GUI.cstrUploadRequestFile) == true && GUI.boInitialized == true) ||
                    (System.IO.File.Exists(GUI.cstrDiaShowDownloadRequestFile) == true && GUI.boInitialized == true) ||
                    (System.IO.File.Exists(GUI.cstrDiaShowUploadRequestFile) == true && GUI.boInitialized == true))
                {
                    if (dwCnt > 0)
                    {
                        boCommissioningInProgress = true;
                        
                        dwCnt = 0;
                        RemoteCommissioning clRemoteCommissioning = new RemoteCommissioning();

                        // Progress is reported only when the running page is
                        // PageCommissioningStartup, the fallback page after a failed start.
                        if (clStartPage.GetType() == typeof(PageCommissioningStartup))
                        {
                            PageCommissioningStartup clPageCommissioningStartup = (PageCommissioningStartup)clStartPage;
                            clRemoteCommissioning.CommissioningInProgress +=
                                new RemoteCommissioning.CommissioningInProgressDelegate(clPageCommissioningStartup.CommissioningInProgress);
                            clRemoteCommissioning.ProgressIndication += new RemoteCommissioning.ProgressDelegate(clPageCommissioningStartup.SetProgress);
                        }

                        clRemoteCommissioning.DeleteErrorLogFile();
                        clRemoteCommissioning.DeleteProgressFiles();

                        if (System.IO.File.Exists(GUI.cstrDownloadRequestFile) == true)
                        {
                            // Each request file is deleted before its work starts, so the same
                            // request is not picked up again on a later tick.
                            System.IO.File.Delete(GUI.cstrDownloadRequestFile);

                            clRemoteCommissioning.CommissioningDataUnzip(GUI.cstrDownloadCommissioningDirectory);
                        }
                        else if (System.IO.File.Exists(GUI.cstrUploadRequestFile) == true && GUI.boInitialized == true)
                        {
                            System.IO.File.Delete(GUI.cstrUploadRequestFile);

                            clRemoteCommissioning.CommissioningDataZip(GUI.cstrUploadCommissioningDirectory);
                        }
                        else if (System.IO.File.Exists(GUI.cstrDiaShowDownloadRequestFile) == true && GUI.boInitialized == true)
                        {
                            System.IO.File.Delete(GUI.cstrDiaShowDownloadRequestFile);

                            clRemoteCommissioning.DiaShowDownload(GUI.cstrDownloadDiaShowDirectory);
                        }
                        else if (System.IO.File.Exists(GUI.cstrDiaShowUploadRequestFile) == true && GUI.boInitialized == true)
                        {
                            System.IO.File.Delete(GUI.cstrDiaShowUploadRequestFile);

                            clRemoteCommissioning.DiaShowUpload(GUI.cstrUploadDiaShowDirectory);
                        }
                    }
                    else
                    {
                        if (boCommissioningInProgress == false)
                        {
                            dwCnt++;
                        }
                    }
                }
            }
            else
            {
                // During startup, or while a transfer is in progress, the count starts over.
                dwCnt = 0;
            }
        }

        /// <summary>
        /// Blink timer callback on a pool thread. After StartApplication disposes the timer, a tick
        /// already under way gets ObjectDisposedException from Change, which ends the blinking.
        /// </summary>
        private static void TimerTick(Object clObject)
        {
            clStartUpWindow.Blink();
            try
            {
                m_clTimeTick.Change(500, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
                // in this case the timer has been disposed already.
            }
        }
        #endregion
        
    }
}

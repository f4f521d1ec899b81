/*
 * Holds the device-wide settings as one Element: start screen, FTP access, fonts, display,
 * standby, clock, button philosophies, password protection, network and a large set of
 * user-interface texts. The constructor fills in defaults and two internal communication objects.
 * Most properties then follow one pattern: store a new value only when it differs, and report old
 * and new through PropertyChanged. A few properties group that change with
 * PropertyVisibilityChanged inside an undo transaction, or call
 * CommunicationObjectVisibilityChanged. The FTP text properties fill in default texts lazily while
 * FTP transfer is enabled, and FtpServer reads them back through the root device's text resource
 * manager to build a connection object.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Resources;

using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// GeneralSettings element class. Manages the data and the user interface for the general settings of the Device.
    /// </summary>
    [Serializable]
    [LocalizedText("ElementClass_GeneralSettings")]
    public partial class GeneralSettings : Element
    {
        /// <summary>
        /// Kept apart from m_boEnableFTPTransfer: the FTP properties and FtpServer below consult
        /// only EnableFTPTransfer, and the constructor sets both flags to false.
        /// </summary>
        private bool m_boFTPTransfer;

        // display and standby
        private byte m_bBrightnessActive;
        /// <summary>
        /// Standby defaults from the constructor are display off after five minutes, with standby
        /// brightness 50 and a picture change delay of 3.
        /// </summary>
        private StandByMode m_enStandByMode;
        private StandByTimeout m_enStandByTimeout;
        private byte m_bBrightnessStandBy;
        /// <summary>
        /// The constructor assigns every display and standby field except this one, so the standby
        /// picture reference stays null until something sets it.
        /// </summary>
        private SlideshowImgRef m_clStandByPicture;
        private byte m_bStandByPictureChangeDelay;
        /// <summary>
        /// Wake-up and presence each pair a setting with a lockable flag; all of them start off,
        /// with presence Inactive.
        /// </summary>
        private bool m_boWakeUp;
        private bool m_boWakeUpLockable;
        private Presence m_enPresence;
        private bool m_boPresenceLockable;
        private DisplayStandByOff m_enDisplayStandByMode;
        private NightReduction m_enNightReduction;
        /// <summary>
        /// Brightness levels are bytes, so any value from 0 to 255 fits with no further check; the
        /// constructor uses 80 active, 50 standby and 50 for night reduction.
        /// </summary>
        private byte m_bBrightnessNightReduction;
        private bool m_boButtonFeedback;
        private Volume m_enButtonFeedbackVolume;

        // clock
        private ClockViewMode m_enClockViewMode;
        /// <summary>
        /// Clock defaults are time only, automatic summer/winter adjustment on, synchronisation and
        /// KNX time master off, and time and date sent once per day.
        /// </summary>
        private bool m_boAutomaticSummerWinterAdjust;
        private bool m_boTimeSynchronisation;
        private bool m_boKNXTimeMaster;
        private TimeDateAutoSend m_enTimeDateAutoSend;

        // philosophies
        private ScenePhilosophy m_enScenePhilosophy;
        /// <summary>
        /// These default to the new scene concept, the EIB shutter philosophy, On for the left
        /// button function and DownThenRight button order.
        /// </summary>
        private ShutterPhilosophy m_enShutterPhilosophy;
        private ButtonFunctionLeft m_enButtonFunctionLeft;
        private ButtonOrder m_enButtonOrder;

        // password protection
        private bool m_boPasswordProtectionSystemAll;
        /// <summary>
        /// Each protection flag is paired with the user reference for that section; the constructor
        /// gives every pair a new UserRef(0), and only the script file flag starts enabled.
        /// </summary>
        private UserRef m_clPasswordUserSystemAll;
        private bool m_boPasswordProtectionCommissioning;
        private UserRef m_clPasswordUserCommissioning;
        private bool m_boPasswordProtectionDisplay;
        private UserRef m_clPasswordUserDisplay;
        private bool m_boPasswordProtectionCalibration;
        private UserRef m_clPasswordUserCalibration;
        private bool m_boPasswordProtectionSignalling;
        private UserRef m_clPasswordUserSignalling;
        private bool m_boPasswordProtectionTimeDate;
        private UserRef m_clPasswordUserTimeDate;
        private bool m_boPasswordProtectionDataExchange;
        private UserRef m_clPasswordUserDataExchange;
        private bool m_boPasswordProtectionScriptFile;
        private UserRef m_clPasswordUserScriptFile;
        private bool m_boPasswordProtectionEditBrowserLink;
        private UserRef m_clPasswordUserEditBrowserLink;

        // IP and Proxy settings
        private bool m_boDhcpEnable;
        /// <summary>
        /// None of these address, proxy and page texts is set by the constructor, so they stay null
        /// until assigned; only the DHCP and proxy flags get defaults (DHCP on, proxy off, local
        /// bypass on).
        /// </summary>
        private TextRef m_clIpAddress;
        private TextRef m_clSubNetMask;
        private TextRef m_clDefaultGateway;
        private TextRef m_clDNS1;
        private TextRef m_clDNS2;
        private TextRef m_clWins1;
        private TextRef m_clWins2;
        private bool m_boProxyEnable;
        private TextRef m_clProxyAddress;
        private TextRef m_clProxyPort;
        private bool m_boProxyBypassLocal;
        private TextRef m_clStartPage;
        private TextRef m_clSearchPage;

        // texts
        private TextRef m_clCompany;
        /// <summary>
        /// The company, caption, dialog and message TextRefs in this block are not initialised by
        /// the constructor either; each stays null until it is assigned.
        /// </summary>
        private TextRef m_clAddress1;
        private TextRef m_clAddress2;
        private TextRef m_clAddress3;
        private TextRef m_clPhone;
        private TextRef m_clHomePage;
        private TextRef m_clCaptionCommissioningButton;
        private TextRef m_clCaptionProgramButton;
        private TextRef m_clCaptionReadCommissioningButton;
        private TextRef m_clCaptionPhysicalAddress;
        private TextRef m_clCaptionSourcePath;
        private TextRef m_clCaptionUSBStick;
        private TextRef m_clCaptionNoUSBStickAvailable;
        private TextRef m_clTextConfigurationReadReboot;
        private TextRef m_clTextNoValidConfiguration;
        private TextRef m_clCaptionDataExchangeButton;
        private TextRef m_clCaptionWriteConfigurationButton;
        private TextRef m_clCaptionReadSlideshowButton;
        private TextRef m_clCaptionWriteSlideshowButton;
        private TextRef m_clCaptionDestinationSourcePath;
        private TextRef m_clTextDiaShowPicturesStored;
        private TextRef m_clTextInvalidDestinationPath;
        private TextRef m_clTextDestinationPathNotEmpty;
        private TextRef m_clTextDiaShowResolutionWarning;
        private TextRef m_clTextDiaShowReadSuccesfully;
        private TextRef m_clTextConfigurationWrittenToUsb;
        private TextRef m_clCaptionPageScriptFile;
        private TextRef m_clCaptionButtonExecuteScriptFile;
        private TextRef m_clCaptionScriptFile;
        private TextRef m_clTextInvalidBatchFile;
        private TextRef m_clTextDirectoryInsteadOfFile;
        private TextRef m_clCaptionDisplayButton;
        private TextRef m_clCaptionBrightnessActive;
        private TextRef m_clCaptionBrightnessNight;
        private TextRef m_clCaptionBrightnessStandBy;
        private TextRef m_clCaptionCalibrationButton;
        private TextRef m_clCaptionViewModeStandBy;
        private TextRef m_clTextDisplayOff;
        private TextRef m_clTextFixedImage;
        private TextRef m_clTextDiaShow;
        private TextRef m_clTextStandByOff;
        private TextRef m_clCaptionStandByTimeout;
        private TextRef m_clTextMinute;
        private TextRef m_clTextMinutes;
        private TextRef m_clCaptionSignalizationButton;
        private TextRef m_clCaptionFeedbackToneButton;
        private TextRef m_clCaptionVolumeField;
        private TextRef m_clCaptionVolumeAlarmField;
        private TextRef m_clCaptionDateTimeButton;
        private TextRef m_clCaptionTimeField;
        private TextRef m_clCaptionDateField;
        private TextRef m_clCaptionTimeZone;
        private TextRef m_clCaptionSummerWinterTime;
        private TextRef m_clCaptionTimeSynchronisation;
        private TextRef m_clCaptionApplyButton;
        private TextRef m_clTextTimeZoneSelected;
        private TextRef m_clTextRebootRequired;
        private TextRef m_clTextInvalidDate;
        private TextRef m_clCaptionNetworkButton;
        private TextRef m_clCaptionIpAddress;
        private TextRef m_clCaptionSubnetMask;
        private TextRef m_clCaptionStandardGateway;
        private TextRef m_clCaptionMacAddress;
        private TextRef m_clColumnTitleAlarm;
        private TextRef m_clColumnTitleStatus;
        private TextRef m_clColumnTitleTime;
        private TextRef m_clCaptionStatusConfirmation;
        private TextRef m_clCaptionStatusAppear;
        private TextRef m_clCaptionStatusDisAppear;
        private TextRef m_clCaptionConfirmationButton;
        private TextRef m_clCaptionDeleteButton;
        private TextRef m_clCaptionDeleteAllButton;
        private TextRef m_clColumnTitleMemoryType;
        private TextRef m_clColumnTitleSize;
        private TextRef m_clColumnTitleFree;
        private TextRef m_clColumnTitleFile;
        private TextRef m_clColumnTitleModule;
        private TextRef m_clColumnTitleVersion;
        private TextRef m_clColumnTitleDate;
        private TextRef m_clTextHarddisk;
        private TextRef m_clTextFlashcard;
        private TextRef m_clCaptionMondayButton;
        private TextRef m_clCaptionTuesdayButton;
        private TextRef m_clCaptionWednesdayButton;
        private TextRef m_clCaptionThursdayButton;
        private TextRef m_clCaptionFridayButton;
        private TextRef m_clCaptionSaturdayButton;
        private TextRef m_clCaptionSundayButton;
        private TextRef m_clCaptionTitleChannel;
        private TextRef m_clCaptionTitleSwitchTimeNumber;
        private TextRef m_clCaptionTitleSwitchTime;
        private TextRef m_clCaptionTitleSwitchValue;
        private TextRef m_clCaptionTitleValue;
        private TextRef m_clCaptionTitleSceneNumber;
        private TextRef m_clCaptionTitleThermostatMode;
        private TextRef m_clCaptionValueOffUp;
        private TextRef m_clCaptionValueOnDown;
        private TextRef m_clCaptionValueAbsent;
        private TextRef m_clCaptionValuePresent;
        private TextRef m_clCaptionValueNight;
        private TextRef m_clCaptionValueFreezeHeatProtection;
        private TextRef m_clCaptionValueOff;
        private TextRef m_clCaptionSwitchingChannel;
        private TextRef m_clCaptionSwitchingTime;
        private TextRef m_clCaptionWeekdays;
        private TextRef m_clCaptionSwitchingValue;
        private TextRef m_clCaptionSceneNr;
        private TextRef m_clCaptionTimeSwitchLocked;
        private TextRef m_clTextSaveChangedValues;
        private TextRef m_clCaptionIntervalEndBehavior;
        private TextRef m_clCaptionStopRecording;
        private TextRef m_clCaptionContinuousMode;
        private TextRef m_clCaptionOperatingMode;
        private TextRef m_clCaptionPlayButton;
        private TextRef m_clCaptionRecordButton;
        private TextRef m_clCaptionStopButton;
        private TextRef m_clCaptionDeleteRecords;
        private TextRef m_clCaptionRecordHistory;
        private TextRef m_clCaptionHistoryStart;
        private TextRef m_clCaptionHistoryStop;
        private TextRef m_clCaptionNumberOfRecords;
        private TextRef m_clTextDataNotUpToDate;
        private TextRef m_clCaptionModeComfort;
        private TextRef m_clCaptionModeStandBy;
        private TextRef m_clCaptionModeNight;
        private TextRef m_clCaptionModeComfortExtension;
        private TextRef m_clCaptionRoomTemperature;
        private TextRef m_clCaptionState;
        private TextRef m_clCaptionFrostHeatProtection;
        private TextRef m_clTextSceneStored;
        private TextRef m_clTextSceneStoring;
        private TextRef m_clTextSceneDeleted;
        private TextRef m_clTextSceneCanceled;
        private TextRef m_clTextReadValues;
        private TextRef m_clTextProgrammingModeActivated;
        private TextRef m_clTextProgrammingModeLeft;
        private TextRef m_clCaptionButtonVersions;
        private TextRef m_clCaptionConfigurationVersion;
        private TextRef m_clCaptionApplicationVersion;
        private TextRef m_clCaptionFirmwareBauVersion;
        private TextRef m_clCaptionSystemButton;
        private TextRef m_clCaptionStandByButton;
        private TextRef m_clCaptionCleaningButton;
        private TextRef m_clCaptionServiceButton;
        private TextRef m_clCaptionPasswordButton;
        private TextRef m_clCaptionSystemInfoButton;
        private TextRef m_clCaptionCloseButton;
        private TextRef m_clCaptionOKButton;
        private TextRef m_clCaptionCancelButton;
        private TextRef m_clCaptionYesButton;
        private TextRef m_clCaptionNoButton;
        private TextRef m_clCaptionSaveButton;
        private TextRef m_clCaptionEnterPassword;
        private TextRef m_clCaptionReadingSystemInformation;
        private TextRef m_clCaptionWritingSystemInformation;
        private TextRef m_clTextLanguageChanged;
        private TextRef m_clTextLanguageNotChanged;
        private TextRef m_clTextInvalidPassword;
        private TextRef m_clTextBcuReset;
        private TextRef m_clTextBusPowerFail;
        private TextRef m_clTextCleanDisplay;
        private TextRef m_clTextCalibrationDone;
        private TextRef m_clTextWarningScriptExecute;
        private TextRef m_clDialogTextConfiguationNotRead;
        private TextRef m_clDialogTextConfigurationRead;
        private TextRef m_clDialogTextInvalidTime;
        private TextRef m_clDialogTextInvalidValue;
        private TextRef m_clDialogTextInvalidSceneNumber;
        private TextRef m_clDialogTextTouchPanelRestart;
        private TextRef m_clDialogTextApplicationRestart;
        private TextRef m_clDialogTextConfigurationNotWritten;
        private TextRef m_clDialogTextSlideshowNotRead;
        private TextRef m_clDialogTextSlideshowNotWritten;
        private TextRef m_clDialogTextScriptFileNotExecuted;
        private TextRef m_clTextInvalidUrl;
        private TextRef m_clTextEditBrowserLink;
        private TextRef m_clTextChangeBrowserLinkForAllLanguages;
        private TextRef m_clTextCopyApplicationFirmware;
        private TextRef m_clCaptionButtonRestartApplication;
        private TextRef m_clCaptionButtonRebootDevice;

        /// <summary>
        /// Constructor
        /// </summary>
        public GeneralSettings()
        {
            // set defaults
            m_clNavigationHomePageID = PageRef.MainNavigationPage;
            // The navigation home page and the standard start page both begin at
            // PageRef.MainNavigationPage, so they point to the same page until one of them is
            // changed.
            m_clStandardPageID = PageRef.MainNavigationPage;
            // Colour scheme 0 matches the property's DefaultValue((short)0); the language starts
            // as a LanguageRef built with 0, and runtime language switching is off.
            m_swColorScheme = 0;
            m_clLanguageRef = new LanguageRef(0);
            m_boLanguageRuntimeChangeable = false;

            // With both FTP flags false, the FTP text getters leave their fields null and
            // FtpServer returns null until EnableFTPTransfer is turned on.
            m_boEnableFTPTransfer = false;
            m_boFTPTransfer = false;

            // The Standard character set, the font sizes 11, 13 and 14 and the Standard styles
            // match the DefaultValue attributes on the properties. A property grid compares
            // against those attributes to show a value as changed or to reset it, so keep both in
            // step.
            m_enCharacterSetExtended = CharacterSet.Standard;
            m_bSmallFontSize = 11;
            m_enSmallFontStyle = FontStyle.Standard;
            m_bMiddleFontSize = 13;
            m_enMiddleFontStyle = FontStyle.Standard;
            m_bLargeFontSize = 14;
            m_enLargeFontStyle = FontStyle.Standard;

            // Twelve is one of the two landscape values, so a new object reports
            // OrientationIsLandscape true and OrientationIsPortait false.
            m_enOrientation = Orientation.Twelve;

            m_bBrightnessActive = 80;
            m_enStandByMode = BusinessLogic.StandByMode.DisplayOff;
            m_enStandByTimeout = StandByTimeout.After5Minutes;
            m_bBrightnessStandBy = 50;
            m_bStandByPictureChangeDelay = 3;
            m_boWakeUp = false;
            m_boWakeUpLockable = false;
            m_enPresence = Presence.Inactive;
            m_boPresenceLockable = false;
            m_enDisplayStandByMode = DisplayStandByOff.None;
            m_enNightReduction = NightReduction.None;
            m_bBrightnessNightReduction = 50;
            // Button feedback starts off, with Volume40 preset for when it is switched on.
            m_boButtonFeedback = false;
            m_enButtonFeedbackVolume = Volume.Volume40;

            m_enClockViewMode = BusinessLogic.ClockViewMode.TimeOnly;
            m_boAutomaticSummerWinterAdjust = true;
            m_boTimeSynchronisation = false;
            m_boKNXTimeMaster = false;
            m_enTimeDateAutoSend = TimeDateAutoSend.OncePerDay;

            m_enScenePhilosophy = ScenePhilosophy.NewConcept;
            m_enShutterPhilosophy = ShutterPhilosophy.EIB;
            m_enButtonFunctionLeft = ButtonFunctionLeft.On;
            m_enButtonOrder = ButtonOrder.DownThenRight;

            m_boPasswordProtectionSystemAll = false;
            m_clPasswordUserSystemAll = new UserRef(0);
            m_boPasswordProtectionCommissioning = false;
            m_clPasswordUserCommissioning = new UserRef(0);
            m_boPasswordProtectionDisplay = false;
            m_clPasswordUserDisplay = new UserRef(0);
            m_boPasswordProtectionCalibration = false;
            m_clPasswordUserCalibration = new UserRef(0);
            m_boPasswordProtectionSignalling = false;
            m_clPasswordUserSignalling = new UserRef(0);
            m_boPasswordProtectionTimeDate = false;
            m_clPasswordUserTimeDate = new UserRef(0);
            m_boPasswordProtectionDataExchange = false;
            m_clPasswordUserDataExchange = new UserRef(0);
            // The script file section is the only one protected by default. If
            // PasswordProtectionScriptFile reports this field, CheckPasswordProtection returns
            // true even for an untouched configuration.
            m_boPasswordProtectionScriptFile = true;
            m_clPasswordUserScriptFile = new UserRef(0);
            m_boPasswordProtectionEditBrowserLink = false;
            m_clPasswordUserEditBrowserLink = new UserRef(0);

            //IP and Proxy settings
            m_boDhcpEnable = true;

            // The proxy is disabled, but local bypass is preset. After these defaults, the
            // internal communication object array is replaced by exactly two objects,
            // LockActivation and LockPresence, each passed this element and the same arguments
            // (true, 1, 2, "W").
            m_boProxyEnable = false;
            m_boProxyBypassLocal = true;

            // internal communication objects
            m_aclInternalCommunicationObjects = new CommunicationObject[2]
                {
                    new CommunicationObject(this, "LockActivation", true, 1, 2, "W"),
                    new CommunicationObject(this, "LockPresence", true, 1, 2, "W"),
                };

        }


        /// <summary>
        /// Checks if password protection is activated on at least one page
        /// </summary>
        /// <returns>Returns true if password protection is activated, otherwise false</returns>
        private bool CheckPasswordProtection()
        {
            // Only the direct children of Root are examined; a Page counts as protected when it
            // has a PasswordUser that is not empty.
            foreach (Element elm in Root.Children)
            {
                // The null test must come before IsEmpty, since reading IsEmpty through a null
                // PasswordUser would throw a NullReferenceException.
                if (elm is Page && ((Page)elm).PasswordUser != null && ((Page)elm).PasswordUser.IsEmpty == false)
                {
                    // The first protected page ends the search; the section flags below are
                    // checked only when no page matched.
                    return true;
                }
            }

            // Any one of the nine section flags is enough; for example, only
            // PasswordProtectionScriptFile being true still gives true.
            if (PasswordProtectionSystemAll || PasswordProtectionCommissioning || PasswordProtectionDisplay || PasswordProtectionCalibration || PasswordProtectionSignalling || 
                PasswordProtectionTimeDate || PasswordProtectionDataExchange || PasswordProtectionScriptFile || PasswordProtectionEditBrowserLink)
            {
                return true;
            }

            // This is reached only when no child page is protected and all nine flags are false,
            // including when Root has no children at all.
            return false;
        }

        /// <summary>
        /// Initializes all needed text objects only for generating the localized xml-export.
        /// All texts which could not been localized by the Application GUI Forms are localized by calling this method
        /// </summary>
        public void InitializeAllTexts()
        {
            // get all properties
            PropertyInfo[] aclPropertyInfos = GetType().GetProperties();

            // for all properties
            foreach (PropertyInfo clPropertyInfo in aclPropertyInfos)
            {
                // get only TextRefs
                if (clPropertyInfo.PropertyType == typeof(TextRef))
                {
                    // get the textref only to localize the text references
                    TextRef clTextRef = (TextRef)clPropertyInfo.GetValue(this, null);
                }
            }
        }


        #region --- Properties ---
        ///////////////////////////////////////////////////////////////////
        // HIDDEN PROPERTIES (not visible in property inspector)
        ///////////////////////////////////////////////////////////////////

        private PageRef m_clNavigationHomePageID;
        /// <summary>
        /// Navigation home page number
        /// </summary>
        [BrowsableAttribute(false)]
        public PageRef NavigationHomePageID
        {
            // Returns the stored reference unchanged; the constructor sets it to
            // PageRef.MainNavigationPage, and Browsable(false) keeps it out of the property grid.
            get 
            {
                return m_clNavigationHomePageID;
            }
            set 
            {
                // The comparison uses PageRef's != operator, which is reference inequality unless
                // PageRef overloads it; an equal value returns without raising PropertyChanged.
                if (value != m_clNavigationHomePageID)
                {
                    // The old value is captured before the field is overwritten, so that
                    // PropertyChanged receives both the previous and the new reference.
                    PageRef clOldValue = m_clNavigationHomePageID;
                    m_clNavigationHomePageID = value;
                    // The name string is not tied to the property at compile time, so it must be
                    // kept equal to the property name if the property is renamed.
                    PropertyChanged("NavigationHomePageID", clOldValue, m_clNavigationHomePageID);
                }
            }
        }


        ///////////////////////////////////////////////////////////////////
        // PROPERTIES CATEGORY STARTSCREEN
        ///////////////////////////////////////////////////////////////////;

        private short m_swColorScheme;
        /// <summary>
        /// Standard page number
        /// </summary>
        [LocalizedText("ElementGeneralSettings_StandardPageID", "1|PropCategory_General")]
        [DisplayOrder(101)]
        public PageRef StandardPageID
        {
            // Shown first in the General category (DisplayOrder 101); it starts at the same page
            // as NavigationHomePageID.
            get
            {
                return m_clStandardPageID;
            }
            set
            {
                // Follows the same guard, store and notify sequence as NavigationHomePageID:
                // unchanged values are ignored, otherwise old and new go to PropertyChanged.
                if (value != m_clStandardPageID)
                {
                    PageRef clOldValue = m_clStandardPageID;
                    m_clStandardPageID = value;
                    PropertyChanged("StandardPageID", clOldValue, m_clStandardPageID);
                }
            }
        }

        /// <summary>
        /// Backing field for StandardPageID above, set by the constructor.
        /// </summary>
        private PageRef m_clStandardPageID;
        /// <summary>
        /// Color scheme
        /// </summary>
        [LocalizedText("ElementGeneralSettings_ColorScheme", "1|PropCategory_General")]
        [DefaultValue((short)0)]
        [DisplayOrder(102)]
        public short ColorScheme
        {
            // Any short is accepted; the setter applies no range check to the scheme number.
            get
            {
                return m_swColorScheme;
            }
            set
            {
                // A short compares by value, so assigning 0 again to the default scheme raises
                // nothing.
                if (value != m_swColorScheme)
                {
                    short swOldValue = m_swColorScheme;
                    m_swColorScheme = value;
                    PropertyChanged("ColorScheme", swOldValue, m_swColorScheme);
                }
            }
        }

        /// <summary>
        /// Starts as new LanguageRef(0); unlike the neighbouring scheme and flag properties,
        /// Language carries no DefaultValue attribute.
        /// </summary>
        private LanguageRef m_clLanguageRef;
        /// <summary>
        /// Language
        /// </summary>
        [LocalizedText("ElementGeneralSettings_Language", "1|PropCategory_General")]
        [DisplayOrder(103)]
        public LanguageRef Language
        {
            get
            {
                return m_clLanguageRef;
            }
            set
            {
                // This is a reference-type comparison, so a different LanguageRef instance with
                // the same content still counts as a change unless LanguageRef overloads !=.
                if (value != m_clLanguageRef)
                {
                    LanguageRef clOldValue = m_clLanguageRef;
                    m_clLanguageRef = value;
                    PropertyChanged("Language", clOldValue, m_clLanguageRef);
                }
            }
        }

        private bool m_boLanguageRuntimeChangeable;
        /// <summary>
        /// Language Runtime Changeable
        /// </summary>
        [LocalizedText("ElementGeneralSettings_LanguageRuntimeChangeable", "1|PropCategory_General")]
        [DisplayOrder(105)]
        [DefaultValue(false)]
        [AffectsCommunicationObjectVisibility]
        public bool LanguageRuntimeChangeable
        {
            get
            {
                return m_boLanguageRuntimeChangeable;
            }
            set
            {
                if (value != m_boLanguageRuntimeChangeable)
                {
                    // CheckOkToDeleteAssociations runs before anything is stored, so it sees the
                    // new value while the old one is still in place; if it throws, the field stays
                    // unchanged and no notification is raised.
                    CheckOkToDeleteAssociations("LanguageRuntimeChangeable", value);

                    bool boOldValue = m_boLanguageRuntimeChangeable;
                    m_boLanguageRuntimeChangeable = value;
                    // Communication object visibility is refreshed only after PropertyChanged,
                    // when the new value is already stored.
                    PropertyChanged("LanguageRuntimeChangeable", boOldValue, m_boLanguageRuntimeChangeable);
                    CommunicationObjectVisibilityChanged();
                }
            }
        }

        ///////////////////////////////////////////////////////////////////
        // PROPERTIES CATEGORY FTP TRANSFER
        ///////////////////////////////////////////////////////////////////;

        /// <summary>
        /// FtpServer for connecting to the touch screen device
        /// </summary>
        [BrowsableAttribute(false)]
        public FtpServer FtpServer
        {
            // Computed on every read with nothing cached, so each call builds a new FtpServer from
            // the current texts.
            get
            {
                // With FTP transfer disabled there is no server, and callers get null instead of
                // an object built from unset texts.
                if (EnableFTPTransfer == false)
                {
                    return null;
                }

                Root rTopNode = Root;

                // A null Root also yields null, before any text is resolved.
                if (rTopNode == null)
                {
                    return null;
                }

                // Each TextRef is resolved through the device's TextResourceManager with 0 as the
                // second argument. Because EnableFTPTransfer is true at this point, reading
                // FTPHost, FTPPort, FTPUser and FTPPassword first fills any empty one with its
                // default.
                string host = rTopNode.Device.TextResourceManager.GetText(FTPHost, 0);
                string strPort = rTopNode.Device.TextResourceManager.GetText(FTPPort, 0);
                string user = rTopNode.Device.TextResourceManager.GetText(FTPUser, 0);
                string password = rTopNode.Device.TextResourceManager.GetText(FTPPassword, 0);

                // Convert.ToUInt16 parses the port text; for example, the default "21" gives 21.
                // Text that is not a whole number from 0 to 65535 throws FormatException or
                // OverflowException out of this getter.
                ushort port = Convert.ToUInt16(strPort);

                return new FtpServer(host, port, user, password);
            }
        }

        /// <summary>
        /// Defaults to false; while false, every FTP text getter below skips its default and
        /// FtpServer returns null.
        /// </summary>
        private bool m_boEnableFTPTransfer;
        /// <summary>
        /// Enable FTP Transfer
        /// </summary>
        [LocalizedText("ElementGeneralSettings_EnableFTPTransfer", "2|PropCategory_FTP")]
        [DisplayOrder(201)]
        [DefaultValue(false)]
        [AffectsPropertyVisibility]
        public bool EnableFTPTransfer
        {
            get
            {
                return m_boEnableFTPTransfer;
            }
            set
            {
                if (value != m_boEnableFTPTransfer)
                {
                    // The change and the visibility refresh that follows are placed under one
                    // parent undo unit.
                    ParentUndoUnit clParentUndoUnit = StartUndoTransaction(false, null);

                    try
                    {
                        bool boOldValue = m_boEnableFTPTransfer;
                        m_boEnableFTPTransfer = value;
                        PropertyChanged("EnableFTPTransfer", boOldValue, m_boEnableFTPTransfer);
                        // The visibility refresh comes after PropertyChanged and still inside the
                        // transaction.
                        PropertyVisibilityChanged();
                        // Closing with true happens only after both calls have returned without an
                        // exception.
                        EndUndoTransaction(clParentUndoUnit, true);
                    }
                    catch (Exception)
                    {
                        // On any exception the unit is closed with false and the exception is
                        // rethrown. This code does not itself reset m_boEnableFTPTransfer, which
                        // already holds the new value.
                        EndUndoTransaction(clParentUndoUnit, false);
                        // A bare throw keeps the original stack trace.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Null until it is set, or until it is read while FTP transfer is enabled.
        /// </summary>
        private TextRef m_clFTPUser;
        /// <summary>
        /// User
        /// </summary>
        [LocalizedText("ElementGeneralSettings_FTPUser", "2|PropCategory_FTP")]
        [DisplayOrder(202)]
        public TextRef FTPUser
        {
            get
            {
                // Lazy default: a null or empty value is replaced only while FTP transfer is
                // enabled; when FTP is disabled, the getter returns the stored value, which may be
                // null.
                if (m_clFTPUser == null || m_clFTPUser.IsEmpty)
                {
                    if (EnableFTPTransfer)
                    {
                        // The default is written straight into the field without PropertyChanged,
                        // so the first read after enabling FTP changes state without a
                        // notification.
                        m_clFTPUser = GetDefaultText("Touchpanel7");
                    }
                }
                return m_clFTPUser;
            }
            set
            {
                // Setting null or an empty TextRef is accepted; the next read while FTP is enabled
                // replaces it with the default again.
                if (value != m_clFTPUser)
                {
                    TextRef clOldValue = m_clFTPUser;
                    m_clFTPUser = value;
                    PropertyChanged("FTPUser", clOldValue, m_clFTPUser);
                }
            }
        }

        private TextRef m_clFTPPassword;
        /// <summary>
        /// Password
        /// </summary>
        [LocalizedText("ElementGeneralSettings_FTPPassword", "2|PropCategory_FTP")]
        [DisplayOrder(203)]
        public TextRef FTPPassword
        {
            get
            {
                // Uses the same lazy default as FTPUser, with its own default text.
                if (m_clFTPPassword == null ||m_clFTPPassword.IsEmpty)
                {
                    if (EnableFTPTransfer)
                    {
                        // As in FTPUser, this write bypasses PropertyChanged.
                        m_clFTPPassword = GetDefaultText("Password");
                    }
                }
                return m_clFTPPassword;
            }
            set
            {
                if (value != m_clFTPPassword)
                {
                    TextRef clOldValue = m_clFTPPassword;
                    m_clFTPPassword = value;
                    PropertyChanged("FTPPassword", clOldValue, m_clFTPPassword);
                }
            }
        }

        private TextRef m_clFTPHost;
        /// <summary>
        /// Host
        /// </summary>
        [LocalizedText("ElementGeneralSettings_FTPHost", "2|PropCategory_FTP")]
        [DisplayOrder(204)]
        public TextRef FTPHost
        {
            get
            {
                // Uses the same lazy default pattern; the host text resolved from here is the
                // first argument of the FtpServer constructor.
                if (m_clFTPHost == null || m_clFTPHost.IsEmpty)
                {
                    if (EnableFTPTransfer)
                    {
                        m_clFTPHost = GetDefaultText("TP646150");
                    }
                }
                return m_clFTPHost;
            }
            set
            {
                if (value != m_clFTPHost)
                {
                    TextRef clOldValue = m_clFTPHost;
                    m_clFTPHost = value;
                    PropertyChanged("FTPHost", clOldValue, m_clFTPHost);
                }
            }
        }

        private TextRef m_clFTPPort;
        /// <summary>
        /// Port
        /// </summary>
        [LocalizedText("ElementGeneralSettings_FTPPort", "2|PropCategory_FTP")]
        [DisplayOrder(205)]
        public TextRef FTPPort
        {
            get
            {
                // Uses the same lazy default pattern; whatever text ends up here must parse as an
                // unsigned 16-bit number when FtpServer reads it.
                if (m_clFTPPort == null || m_clFTPPort.IsEmpty)
                {
                    if (EnableFTPTransfer)
                    {
                        // The default port text is "21", which FtpServer turns into port 21.
                        m_clFTPPort = GetDefaultText("21");
                    }
                }
                return m_clFTPPort;
            }
            set
            {
                if (value != m_clFTPPort)
                {
                    TextRef clOldValue = m_clFTPPort;
                    m_clFTPPort = value;
                    PropertyChanged("FTPPort", clOldValue, m_clFTPPort);
                }
            }
        }


        ///////////////////////////////////////////////////////////////////
        // PROPERTIES CATEGORY FONT
        ///////////////////////////////////////////////////////////////////;

        private CharacterSet m_enCharacterSetExtended;
        /// <summary>
        /// Character Set Extended
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CharacterSetExtended", "3|PropCategory_Font")]
        [DisplayOrder(301)]
        [AffectsPropertyVisibility]
        [DefaultValue(CharacterSet.Standard)]
        public CharacterSet CharacterSetExtended
        {
            // DefaultValue(CharacterSet.Standard) matches the value the constructor assigns.
            get
            {
                return m_enCharacterSetExtended;
            }
            set
            {
                if (value != m_enCharacterSetExtended)
                {
                    // Uses the same undo grouping as EnableFTPTransfer: store, PropertyChanged,
                    // PropertyVisibilityChanged, then commit. On failure the unit ends with false
                    // and the exception propagates.
                    ParentUndoUnit clParentUndoUnit = StartUndoTransaction(false, null);

                    try
                    {
                        CharacterSet enOldValue = m_enCharacterSetExtended;
                        m_enCharacterSetExtended = value;
                        PropertyChanged("CharacterSetExtended", enOldValue, m_enCharacterSetExtended);
                        PropertyVisibilityChanged();
                        EndUndoTransaction(clParentUndoUnit, true);
                    }
                    catch (Exception)
                    {
                        EndUndoTransaction(clParentUndoUnit, false);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Not set by the constructor, so it is null until a file is chosen.
        /// </summary>
        private TextRef m_clFontFile;
        /// <summary>
        /// Marked ReadOnly for the property grid and edited through SelectFileEditor, with the
        /// filter taken from Filter_FontFiles; the SelectFileEditorData attribute names the
        /// FontFileData property.
        /// </summary>
        [DisplayOrder(302)]
        [SelectFileEditorFilter("Filter_FontFiles")]
        [Editor(typeof(SelectFileEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizedText("ElementGeneralSettings_FontFile", "3|PropCategory_Font")]
        [SelectFileEditorData("FontFileData")]
        [ReadOnly(true)]
        public TextRef FontFile
        {
            get
            {
                return m_clFontFile;
            }
            set
            {
                if (value != m_clFontFile)
                {
                    TextRef clOldValue = m_clFontFile;
                    m_clFontFile = value;
                    PropertyChanged("FontFile", clOldValue, m_clFontFile);
                }
            }
        }

        /// <summary>
        /// Named by FontFile's SelectFileEditorData attribute; unlike the other properties, its
        /// setter stores directly with no equality check and no PropertyChanged.
        /// </summary>
        private ExternalFileData m_clFontFileData;
        [BrowsableAttribute(false)]
        public ExternalFileData FontFileData
        {
            get { return m_clFontFileData; }
            set { m_clFontFileData = value; }
        }

        /// <summary>
        /// A byte, so any size from 0 to 255 is accepted. The byte cast in DefaultValue((byte)11)
        /// matters, because a boxed int 11 does not compare equal to a byte value.
        /// </summary>
        private byte m_bSmallFontSize;
        /// <summary>
        /// Small font size
        /// </summary>
        [LocalizedText("ElementGeneralSettings_SmallFontSize", "3|PropCategory_Font")]
        [DisplayOrder(303)]
        [DefaultValue((byte)11)]
        public byte SmallFontSize
        {
            get
            {
                return m_bSmallFontSize;
            }
            set
            {
                if (value != m_bSmallFontSize)
                {
                    byte bOldValue = m_bSmallFontSize;
                    m_bSmallFontSize = value;
                    PropertyChanged("SmallFontSize", bOldValue, m_bSmallFontSize);
                }
            }
        }

        /// <summary>
        /// Small, middle and large styles all default to FontStyle.Standard, as in the constructor.
        /// </summary>
        private FontStyle m_enSmallFontStyle;
        /// <summary>
        /// Small font style
        /// </summary>
        [LocalizedText("ElementGeneralSettings_SmallFontStyle", "3|PropCategory_Font")]
        [DisplayOrder( 304 )]
        [DefaultValue(FontStyle.Standard)]
        public FontStyle SmallFontStyle
        {
            get
            {
                return m_enSmallFontStyle;
            }
            set
            {
                // Enum values compare by value, so setting the same style again does nothing.
                if (value != m_enSmallFontStyle)
                {
                    FontStyle enOldValue = m_enSmallFontStyle;
                    m_enSmallFontStyle = value;
                    PropertyChanged("SmallFontStyle", enOldValue, m_enSmallFontStyle);
                }
            }
        }

        /// <summary>
        /// Default 13, the middle of the three constructor sizes 11, 13 and 14.
        /// </summary>
        private byte m_bMiddleFontSize;
        /// <summary>
        /// Middle font size
        /// </summary>
        [LocalizedText("ElementGeneralSettings_MiddleFontSize", "3|PropCategory_Font")]
        [DisplayOrder( 305 )]
        [DefaultValue((byte)13)]
        public byte MiddleFontSize
        {
            get
            {
                return m_bMiddleFontSize;
            }
            set
            {
                // The order small < middle < large is not enforced; each size is set on its own,
                // with no check against the other two.
                if (value != m_bMiddleFontSize)
                {
                    byte bOldValue = m_bMiddleFontSize;
                    m_bMiddleFontSize = value;
                    PropertyChanged("MiddleFontSize", bOldValue, m_bMiddleFontSize);
                }
            }
        }

        private FontStyle m_enMiddleFontStyle;
        /// <summary>
        /// Middle font style
        /// </summary>
        [LocalizedText("ElementGeneralSettings_MiddleFontStyle", "3|PropCategory_Font")]
        [DisplayOrder( 306 )]
        [DefaultValue(FontStyle.Standard)]
        public FontStyle MiddleFontStyle
        {
            get
            {
                return m_enMiddleFontStyle;
            }
            set
            {
                if (value != m_enMiddleFontStyle)
                {
                    FontStyle enOldValue = m_enMiddleFontStyle;
                    m_enMiddleFontStyle = value;
                    PropertyChanged("MiddleFontStyle", enOldValue, m_enMiddleFontStyle);
                }
            }
        }

        /// <summary>
        /// Default 14, kept in step with DefaultValue((byte)14) and the constructor.
        /// </summary>
        private byte m_bLargeFontSize;
        /// <summary>
        /// Large font size
        /// </summary>
        [LocalizedText("ElementGeneralSettings_LargeFontSize", "3|PropCategory_Font")]
        [DisplayOrder( 307 )]
        [DefaultValue( (byte)14 )]
        public byte LargeFontSize
        {
            get
            {
                return m_bLargeFontSize;
            }
            set
            {
                if (value != m_bLargeFontSize)
                {
                    byte bOldValue = m_bLargeFontSize;
                    m_bLargeFontSize = value;
                    PropertyChanged("LargeFontSize", bOldValue, m_bLargeFontSize);
                }
            }
        }

        /// <summary>
        /// Backing field for LargeFontStyle; the constructor sets it to Standard.
        /// </summary>
        private FontStyle m_enLargeFontStyle;
        /// <summary>
        /// Large font style
        /// </summary>
        [LocalizedText("ElementGeneralSettings_LargeFontStyle", "3|PropCategory_Font")]
        [DisplayOrder( 308 )]
        [DefaultValue(FontStyle.Standard)]
        public FontStyle LargeFontStyle
        {
            get
            {
                return m_enLargeFontStyle;
            }
            set
            {
                if (value != m_enLargeFontStyle)
                {
                    FontStyle enOldValue = m_enLargeFontStyle;
                    m_enLargeFontStyle = value;
                    PropertyChanged("LargeFontStyle", enOldValue, m_enLargeFontStyle);
                }
            }
        }

        ///////////////////////////////////////////////////////////////////
        // PROPERTIES CATEGORY DISPLAY
        ///////////////////////////////////////////////////////////////////;


        private Orientation m_enOrientation;
        /// <summary>
        /// Orientation
        /// </summary>
        [LocalizedText("ElementGeneralSettings_Orientation", "4|PropCategory_Display")]
        [DisplayOrder( 400 )]
        [DefaultValue(Orientation.Twelve)]
        public Orientation Orientation
        {
            // OrientationIsPortait and OrientationIsLandscape are both derived from this value.
            get
            {
                return m_enOrientation;
            }
            set
            {
                // Only PropertyChanged is raised here; unlike EnableFTPTransfer, there is no undo
                // transaction or visibility refresh.
                if (value != m_enOrientation)
                {
                    Orientation enOldValue = m_enOrientation;
                    m_enOrientation = value;
                    PropertyChanged("Orientation", enOldValue, m_enOrientation);
                }
            }
        }

        /// <summary>
        /// Derived, not stored: Three and Nine count as portrait.
        /// </summary>
        [BrowsableAttribute(false)]
        public bool OrientationIsPortait
        {
            get { return Orientation == Orientation.Three || Orientation == Orientation.Nine; }
        }

        /// <summary>
        /// Twelve and Six count as landscape; any other Orientation value would make both this and
        /// OrientationIsPortait false.
        /// </summary>
        [BrowsableAttribute(false)]
        public bool OrientationIsLandscape
        {
            get { return Orientation == Orientation.Twelve || Orientation == Orientation.Six; }
        }
        #endregion
    }
}

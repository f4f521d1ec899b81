/*
 * Holds the panel GUI's shared state in static fields and turns a loaded configuration into page
 * forms. The constructor picks the landscape or portrait pixel layout from enDisplayOrientation,
 * derives every theme file path from the given base path, reads the colour text files and loads
 * the theme bitmaps. Build must run after it: it reads the settings, user and scene units of the
 * generic pages, sets the fonts, creates one form per function, navigation or predefined page in
 * clGUIPages and returns the start page. The remaining helpers cache captioned button bitmaps,
 * prompt for passwords, convert values to and from data point bytes and compare device identity.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

using FileHandling;
using FileHandling.Logging;

using Configuration;

namespace GUI
{
    /// <summary>
    /// Apart from the constructor every member is static, and the constructor only fills static
    /// fields. A second instance therefore reloads all theme images and replaces clUsers,
    /// clGUIPages and the bitmap cache with empty dictionaries, dropping everything Build stored in
    /// them.
    /// </summary>
    public class GUI
    {
        /// <summary>
        /// Marks both "no user" and "no fixed start page": wCurrentUserId starts at this value, and
        /// Build returns the first page it finds when wStandardPageID equals it.
        /// </summary>
        public const UInt16 cwUserUndefined = 0xFFFF;
        public const string cstrUSBStickSystemName = "Hard Disk";
        public const uint cdwShortLongBorderMs = 3000;

        /// <summary>
        /// Read only by the constructor, so it has to be set before the GUI object is created; any
        /// value other than Landscape gives the 480x800 portrait layout.
        /// </summary>
        public static DisplayOrientation enDisplayOrientation;
        
        /// <summary>
        /// Millisecond tick taken by StartMeasureInterval. StopMeasureInterval uses it only while
        /// boMeasurementRunning is true and then clears the flag, so each start yields at most one
        /// logged interval.
        /// </summary>
        public static int sdwStart;
        public static bool boMeasurementRunning = false;

        /// <summary>
        /// Assigned in Build from the GeneralSettings unit of the generic pages; when several exist
        /// the last one scanned wins. SetFonts, GetDirection and Build's start page and navigation
        /// home lookups read it, so they depend on Build having found one.
        /// </summary>
        public static GeneralSettings clGeneralSettings;
        /// <summary>
        /// Taken from the SceneConfiguration unit during Build, last one wins; it keeps its earlier
        /// value, null at first, when the configuration has none.
        /// </summary>
        public static SceneConfiguration clSceneConfiguration;
        public static byte bDisplayBrightness;

        /// <summary>
        /// Filled at the end of Build's page loop with the page whose ID is wNavigationHomePageID;
        /// if no built page has that ID it is left unchanged, which is null on a first build.
        /// </summary>
        public static BaseForm clNavigationHome;
        
        /// <summary>
        /// Result of GetDirection: which of the two directions a press on one half of a two-button
        /// control maps to.
        /// </summary>
        public enum Direction
        {
            Up,
            Down,
        };

        /// <summary>
        /// Keyed by user ID. Created empty by the constructor and filled by Build, whose Add throws
        /// on a repeated ID; boCheckPassword throws when ID 0 is missing.
        /// </summary>
        public static Dictionary<UInt16, PasswordUser> clUsers;  // The passwords and read/write access of the users
        /// <summary>
        /// Cache of captioned interaction unit bitmaps filled by GetGUIInteractionUnitBitmap; the
        /// EqualityComparer passed in the constructor decides when two ids hit the same entry.
        /// </summary>
        private static Dictionary<GUIInteractionUnitId, Bitmap> m_clBitmapDictionary;
        /// <summary>
        /// Created by the first boCheckPassword call that has to prompt and reused after that; its
        /// two user slots are rewritten on every call, so no earlier page's user lingers in it.
        /// </summary>
        private static DialogPassword m_clDialogPassword;  // the dialog window for password request

        
        /// <summary>
        /// Native cursor calls used by ShowWaitCursor and ShowDefaultCursor: with instance 0,
        /// LoadCursorW returns a handle to one of the predefined system cursors, which SetCursor
        /// then makes current.
        /// </summary>
        [DllImport("coredll.dll")]
        private extern static int LoadCursorW(int sdwInstance, int sdwCursorName);

        [DllImport("coredll.dll")]
        private extern static int SetCursor(int sdwCursor);			


        // The path of the directories where the GUI related data is located
        public static string strBasePath;
        /// <summary>
        /// Every theme path below is strSystemPath plus strActiveColorPath plus a relative name;
        /// since the constructor sets strActiveColorPath to an empty string, all theme files are
        /// looked up directly under the System folder of the base path.
        /// </summary>
        public static string strSystemPath;
		public static string strActiveColorPath;
        
        public static string strBaseImage;
        public static string strInteractionUnit;
        public static string strMainBarLine;
        public static string strSymbolPath;
        public static string cstrPicturesPath;

        /// <summary>
        /// Stems without state suffix or extension: the constructor appends strReleasedExtension,
        /// strPushedExtension or strLockedExtension and then strSystemBitmapsFileExtension, so the
        /// Home stem becomes ...\System\MainBar\HomeReleased.png and
        /// ...\System\MainBar\HomePushed.png.
        /// </summary>
        private static string m_strBtnHome;
        private static string m_strBtnUp;
        private static string m_strBtnNavigationHome; 
       
        private static string m_strPageCaptionSmallImage; 
        private static string m_strPageCaptionLargeImage; 
        private static string m_strPageIndexImage;
        
        private static string m_strBtnBackward;
        private static string m_strBtnForward;
        private static string m_strBtnSystem;
        /// <summary>
        /// Public stems of the shortcut bar buttons; the constructor loads a Released and a Pushed
        /// image for each of the six.
        /// </summary>
        public static string strBtnShortcutLeft;
        public static string strBtnShortcutMiddle;
        public static string strBtnShortcutRight;
        public static string strBtnShortcutSemiLeft;
        public static string strBtnShortcutSemiRight;
        public static string strBtnShortcutFull;
        
        /// <summary>
        /// Stem of the dialog button images, loaded with the Released and Pushed suffixes.
        /// </summary>
        private static string m_strDialogBtn;
        
        /// <summary>
        /// Eleven stems, StateSmall0 to StateSmall10, loaded into aclStateSmall in the same order.
        /// </summary>
        private static string m_strStateSmall0;
        private static string m_strStateSmall1;
        private static string m_strStateSmall2;
        private static string m_strStateSmall3;
        private static string m_strStateSmall4;
        private static string m_strStateSmall5;
        private static string m_strStateSmall6;
        private static string m_strStateSmall7;
        private static string m_strStateSmall8;
        private static string m_strStateSmall9;
        private static string m_strStateSmall10;
        
        /// <summary>
        /// Same scheme as the small states: StateLarge0 to StateLarge10 end up in aclStateLarge[0]
        /// to aclStateLarge[10].
        /// </summary>
        private static string m_strStateLarge0;
        private static string m_strStateLarge1;
        private static string m_strStateLarge2;
        private static string m_strStateLarge3;
        private static string m_strStateLarge4;
        private static string m_strStateLarge5;
        private static string m_strStateLarge6;
        private static string m_strStateLarge7;
        private static string m_strStateLarge8;
        private static string m_strStateLarge9;
        private static string m_strStateLarge10;
         
        /// <summary>
        /// Theme bitmaps loaded once by the constructor and shared by every page. Build draws the
        /// system button caption straight onto clImageBtnSystemReleased and clImageBtnSystemPushed,
        /// so drawing on one of these images shows wherever it is used, and a second Build without
        /// a new constructor call draws the caption again on top.
        /// </summary>
        public static Bitmap clMainBarImage;
        public static Bitmap clBaseImage;
        public static Bitmap clInteractionUnitTitle;
        public static Bitmap clImageBtnHomeReleased;
        public static Bitmap clImageBtnHomePushed;
        public static Bitmap clImageBtnUpReleased;
        public static Bitmap clImageBtnUpPushed;
        public static Bitmap clImageBtnUpLocked;
        public static Bitmap clImageBtnNavigationHomeReleased;
        public static Bitmap clImageBtnNavigationHomePushed;
        public static Bitmap clImageBtnBackwardReleased;
        public static Bitmap clImageBtnBackwardPushed;
        public static Bitmap clImageBtnBackwardLocked;
        public static Bitmap clImageBtnForwardReleased;
        public static Bitmap clImageBtnForwardPushed;
        public static Bitmap clImageBtnForwardLocked;
        public static Bitmap clImageBtnSystemReleased;
        public static Bitmap clImageBtnSystemPushed;
        public static Bitmap clImagePageCaptionSmallImage;
        public static Bitmap clImagePageCaptionLargeImage;
        public static Bitmap clImagePageIndexImage;
        public static Bitmap clImageBtnNavigationReleased;
        public static Bitmap clImageBtnNavigationPushed;
        public static Bitmap clImageBtnShortcutLeftReleased;
        public static Bitmap clImageBtnShortcutLeftPushed;
        public static Bitmap clImageBtnShortcutMiddleReleased;
        public static Bitmap clImageBtnShortcutMiddlePushed;
        public static Bitmap clImageBtnShortcutRightReleased;
        public static Bitmap clImageBtnShortcutRightPushed;
        public static Bitmap clImageBtnShortcutSemiLeftReleased;
        public static Bitmap clImageBtnShortcutSemiLeftPushed;
        public static Bitmap clImageBtnShortcutSemiRightReleased;
        public static Bitmap clImageBtnShortcutSemiRightPushed;
        public static Bitmap clImageBtnShortcutFullReleased;
        public static Bitmap clImageBtnShortcutFullPushed;
        public static Bitmap clImageDialogButtonReleased;
        public static Bitmap clImageDialogButtonPushed;

        /// <summary>
        /// Symbol slots of a thermostat control (GUIMultiState); a state at or above StateCount is not shown.
        /// </summary>
        public enum StateThermostat : byte { StateStandby, StateDay, StateEmergency, StateNight, StateCount, StateNoState = StateCount }
        /// <summary>
        /// Status backgrounds loaded from the StatusLarge and StatusSmall images.
        /// </summary>
        public static Bitmap clImageStatusLarge;
        public static Bitmap clImageStatusSmall;
        /// <summary>
        /// Eleven entries each, index 0 to 10, matching the number in the file name they were
        /// loaded from; an index above 10 is outside the array.
        /// </summary>
        public static Bitmap[] aclStateSmall;
        public static Bitmap[] aclStateLarge;

        /// <summary>
        /// Read once by the constructor from the General colour text files, each holding an R,G,B
        /// triple; alpha is always 255 because clGetColorFromFile passes only three components.
        /// </summary>
        public static Color clColorBackground;
        public static Color clColorControlBackground;
        public static Color clColorTitleBar;
        public static Color clTextColorMainbar;
        public static Color clTextColorOffReleased;
        public static Color clTextColorOffPushed;
        public static Color clTextColorOnReleased;
        public static Color clTextColorOnPushed;
        public static Color clTextColorStatus;
        public static Color clTextColorTitle;

        // Filenames of graphical elements
        public static string strFontNameFile;

        /// <summary>
        /// One-button stems; unlike the main bar stems they already end in the state, so only
        /// strSystemBitmapsFileExtension is appended, as the constructor does when it reuses
        /// BtnOffReleased and BtnOffPushed for the navigation images.
        /// </summary>
        public static string strBtnOffReleased;
        public static string strBtnOffPushed;
        public static string strBtnOnReleased;
        public static string strBtnOnPushed;
        public static string strBtnOffLocked;
        public static string strBtnOnLocked;

        /// <summary>
        /// Two-button stems under Functions\TwoButton, one per side, per on/off state and per
        /// released, pushed or locked look.
        /// </summary>
        public static string strBtnLeftOffReleased;
        public static string strBtnLeftOffPushed;
        public static string strBtnLeftOnReleased;
        public static string strBtnLeftOnPushed;
        public static string strBtnRightOffReleased;
        public static string strBtnRightOffPushed;
        public static string strBtnRightOnReleased;
        public static string strBtnRightOnPushed;
        public static string strBtnLeftOffLocked;
        public static string strBtnLeftOnLocked;
        public static string strBtnRightOffLocked;
        public static string strBtnRightOnLocked;
        
        public static string strStatusLarge;
        public static string strStatusSmall;

        /// <summary>
        /// Set by SetFonts and read by CreateFont; until SetFonts runs they hold the enum default,
        /// FontStyle.Regular.
        /// </summary>
        private static FontStyle m_cenFontStyleSmall;
        private static FontStyle m_cenFontStyleMedium;
        private static FontStyle m_cenFontStyleLarge;

        // Filename of the button images
        public static string strSystemBitmapsFileExtension = ".png";
        public static string strPicturesFileExtension = ".jpg";
        /// <summary>
        /// State suffixes go between stem and extension, so image files on disk must be named stem
        /// + Released, Pushed or Locked + .png.
        /// </summary>
        public static string strPushedExtension = "Pushed";
        public static string strReleasedExtension = "Released";
        public static string strLockedExtension = "Locked";
               
        /// <summary>
        /// Start values only; the constructor overwrites both with 800x480 or 480x800.
        /// </summary>
        public static int cwScreenWidth = 480;
        public static int cwScreenHeight = 480;
        /// <summary>
        /// The layout fields from here on are pixel values set by the constructor for the chosen
        /// orientation; they stay 0 until it runs.
        /// </summary>
        public static int cwMainBorderWidth;
        public static int cwMainBorderTop;
        public static int cwMainBorderBottom;
        public static int cwMainBarWidth;
        public static int cwMainBarHeight;
        public static int cwMainBarLinePosX;
        public static int cwMainBarLinePosY;
        public static int cwMainBarLine1PosY;
        public static int cwMainBarLine2PosY;
        public static int cwHomeButtonWidth;
        public static int cwUpButtonWidth;
        public static int cwPageCaptionSmallWidth;
        public static int cwBackwardButtonWidth;
        public static int cwForwardButtonWidth;
        public static int cwPageIndexWidth;
        public static int cwPageCaptionLargeWidth;
        public static int cwHomeButtonPosX;
        public static int cwUpButtonPosX;
        public static int cwPageCaptionPosX;
        public static int cwPageIndexPosX;
        public static int cwBackwardButtonPosX;
        public static int cwForwardButtonPosX;
        public static int cwSystemButtonPosX;
        public static int csdwTitleHeight;
        public static int cwFunctionsWindowPosX;
        public static int cwFunctionWindowWidth;
        public static int cwFunctionWidth;
        public static int cwFunctionHeight;
        public static int cwFunctionLargeHeight;
        public static int cwFunctionBorderTop;
        public static int cwFunctionBorderBottom;
        public static int cwFunctionLargeBorderBottom;
        public static int cwSystemButtonWidth;
        public static int cwSystemButtonAndBorderWidth;
        public static int cwFunctionBorderLeft;
        public static int cwFunctionBorderRight;
        public static int cwMainBarBorderTop; // distance of main bar from background image top border
        public static int cwMainBarBorderBottom; // distance of main bar from background image bottom border
        public static int cwIconTextPushedOffset; // vertical distance of icon/text for pushed state of button, used for views and vertical text alignment
      
        /// <summary>
        /// Function sizes including borders; cwFunctionAndBorderWidth is also the step between the
        /// entries of cawFunctionPosX.
        /// </summary>
        public static int cwFunctionAndBorderWidth;
        public static int cwFunctionAndBorderHeight;
        public static int cwFunctionAndBorderLargeHeight;
        public static int cwMainBarAndBorderHeight;

        // columns and lines
        public static int csdwColumnsPerPage;
        /// <summary>
        /// Left edge of each column, one entry per column: three in landscape, two in portrait, the
        /// same count as csdwColumnsPerPage.
        /// </summary>
        public static int[] cawFunctionPosX;

        // width of shortcut button for one, two, and three buttons per bar
        public static int cwShortcutThirdWidth;
        /// <summary>
        /// In both orientations these widths add up to the main bar width: landscape 3*252 + 2*6 =
        /// 768, 2*384 = 768 and 768; portrait 3*142 + 2*11 = 448, 2*224 = 448 and 448, where 768
        /// and 448 are cwMainBarWidth.
        /// </summary>
        public static int cwShortcutSemiWidth;
        public static int cwShortcutFullWidth;

        public static int cwShortcutHeight; // height without borders, height of large button depends on orientation
        public static int cwShortcutBorderTop; // top border of images
        public static int cwShortcutBorderBottom; // bottom border of images
        public static int cwShortcutAndBorderHeight; // height with borders 
        /// <summary>
        /// Left edge of the three third-width shortcut buttons: landscape 16, 274 and 526, portrait
        /// 16, 169 and 311.
        /// </summary>
        public static int[] cawShortcutPositionX;
        public static int cwShortcutPositionMiddleX;
        public static int cwShortcutPosY;
        public static int cwShortcutCaptionBorder;
        public static int[] cawShortcutBorderWidth; // the width of the inactive part for each button

        /// <summary>
        /// Two row layouts for the function area; TwelveElements adds one row above the first row
        /// of NineElements. Landscape gives 3 or 4 rows of 3 columns (9 or 12 places), portrait 5
        /// or 6 rows of 2 columns (10 or 12 places).
        /// </summary>
        public static class NineElements 
        {
            /// <summary>
            /// Top of each row; consecutive rows are 92 pixels apart in both orientations.
            /// </summary>
            public static int[] cawFunctionPosY;
            public static int cwFunctionWindowHeight; // height of the working area for the interaction units
            /// <summary>
            /// Equals the length of cawFunctionPosY.
            /// </summary>
            public static int csdwLinesPerPage;
        }

        public static class TwelveElements
        {
            /// <summary>
            /// Same row positions as NineElements.cawFunctionPosY with one more row, 92 pixels
            /// higher, at the front.
            /// </summary>
            public static int[] cawFunctionPosY;
            public static int cwFunctionWindowHeight; // height of the working area for the interaction units
            public static int csdwLinesPerPage;
        }

        // Positioning of the text and Icons
        public static int csdwBgndOffsetY; // background picture is higher then draw space, this moves it upwards

        public static int csdwTextPosX;
        public static int csdwTextPosY;

        public static int csdwLeftTextPosX;
        public static int csdwLeftTextPosY;
        
        /// <summary>
        /// Extra Y for text on pushed images; Build moves the system button caption down by it in
        /// the pushed image.
        /// </summary>
        public static int csdwFontOffsetPushedY;

        // variables for interaction unit views
        public static int csdwInteractionUnitWidth;

        public static int csdwRightTextPosX;
        public static int csdwButtonTextPosY;

        public static int csdwCenterTextPosX;
        public static int csdwCenterTextPosY;

        public static int csdwButtonOffsetX;
        public static int csdwButtonOffsetY;

        public static int csdwIconLeftPosX;
        public static int csdwIconLeftPosY;

        /// <summary>
        /// Used to place the right icon: csdwIconRightPosX is half the unit width minus this width.
        /// </summary>
        public static int cwIconWidth;
        public static int csdwIconRightPosX;
        public static int csdwIconRightPosY;

        public static int csdwIconCenterPosX;
        public static int csdwSmallControlIconCenterPosY;

        public static int csdwLargeControlIconCenterPosY;

        /// <summary>
        /// Pages keyed by page ID; for function and navigation pages only the first sub page is
        /// stored, the others are reached through its sub page links. Add throws on a repeated ID.
        /// </summary>
        public static Dictionary<Int32, BaseForm> clGUIPages;

        public static bool boInitialized = false;

        /// <summary>
        /// User whose password was last verified by boCheckPassword; it persists, so later pages of
        /// that user, or any page once user 0 is logged in, open without a prompt.
        /// </summary>
        public static ushort wCurrentUserId = cwUserUndefined;

        // The following variables are for the logging of configuration pages
        // Base path for the loggings
        private static string m_cstrLoggingBaseDirectory = "C:\\Temp\\Application Data\\Eib\\";
        /// <summary>
        /// Static initializers run in textual order, so m_cstrLoggingBaseDirectory has to stay
        /// declared above these fields: below them it would still be null when they run and each
        /// path would be just the folder name.
        /// </summary>
        public static string cstrCommissioningBaseDirectory = m_cstrLoggingBaseDirectory + "Commissioning";
        public static string cstrCommissioningDirectory = m_cstrLoggingBaseDirectory + "EtsPlugIn";
        public static string cstrVisualStateInterfaceDirectory = m_cstrLoggingBaseDirectory + "VisualStateInterface";
        public static string cstrAlarmHandlingDirectory = m_cstrLoggingBaseDirectory + "AlarmHandling";
        public static string cstrLogicDirectory = m_cstrLoggingBaseDirectory + "Logic";
        public static string cstrTableManagerBaseDirectory = m_cstrLoggingBaseDirectory + "TableManagement";
        public static string cstrPathGeneralDirectory = m_cstrLoggingBaseDirectory + "BslProg";
        // These paths are below Timing path
        public static string cstrTimerHandlerDirectory = m_cstrLoggingBaseDirectory + "Timing\\TimerHandler";
        public static string cstrPresenceSimulatorDirectory = m_cstrLoggingBaseDirectory + "Timing\\PresenceSimulator";

        public static string cstrLockingDirectory = m_cstrLoggingBaseDirectory + "Locking";
        public static string cstrThermostatDirectory = m_cstrLoggingBaseDirectory + "Thermostat";
        public static string cstrBcuInterfaceDirectory = m_cstrLoggingBaseDirectory + "BcuInterfacing";

        // path for dia show files
        public static string cstrPathDiaShow = "\\Storage Card\\dia";

        /// <summary>
        /// Log folder for the dia show, separate from the picture folder cstrPathDiaShow on the
        /// storage card.
        /// </summary>
        public static string cstrDiaShowLogPath = m_cstrLoggingBaseDirectory + "DiaShow";

        // path for the suota firmware download
        public static string cstrPathFirmware = "\\Application Data\\Eib\\EtsPlugIn\\msp";
        public static string cstrPathFirmwareOld = "\\Program Files\\ApplicationMsp";

        // path for the boot loading sw (XScale application)
        public static string cstrPathXScaleSwSource = "\\Application Data\\Eib\\EtsPlugIn\\XS";
        public static string cstrPathXScaleSwDestination = "\\Application Data\\Eib\\BootLoading\\XS";

        // path for the application programming tables / file
        public static string cstrPathTables = "\\Application Data\\Eib\\EtsPlugIn";
        public static string cstrInternalObjectsTable = "\\Application Data\\Eib\\EtsPlugIn\\tables_i.hex";

        /// <summary>
        /// Default family until SetFonts runs; SetFonts may replace it with the first line of
        /// FontName.txt.
        /// </summary>
        public static string strFontName = "Verdana";
        /// <summary>
        /// Sizes are scaled by CreateFont: 11, 13 and 14 become 13.2, 15.6 and 16.8 pixels.
        /// SetFonts resets them, or takes them from GeneralSettings when the extended character set
        /// is on.
        /// </summary>
        public static int csdwFontSizeSmall = 11;
        private static int m_csdwFontSizeMedium = 13;
        private static int m_csdwFontSizeLarge = 14;
        
        public static string cstrStorageCardBaseDirectory = "\\Storage Card";
        public static string cstrDiaShowDirectory = "\\Storage Card\\dia";
		public static string cstrAdditionalFontDirectory = "\\Storage Card\\font";
        public static string cstrAlarmSoundDirectory = "\\Storage Card\\alarm";
        public static string cstrFTPDownloadDirectory = "\\Storage Card\\Exchange\\Download\\";
        public static string cstrFTPUploadDirectory = "\\Storage Card\\Exchange\\Upload\\";
        public static string cstrFTPDownloadDiaShowDirectory = "\\Storage Card\\Exchange\\dia\\Download\\";
        public static string cstrFTPUploadDiaShowDirectory = "\\Storage Card\\Exchange\\dia\\Upload\\";

        // Directory for the Program Error files (Generic.txt, Progress.txt and Error.txt)
        public static string cstrFTPExchangeDirectory = "\\Storage Card\\Exchange\\";
        public static string cstrProgressErrorDirectory = "\\Storage Card\\Exchange\\";

        /// <summary>
        /// Built from the directory fields declared above, which must stay above for the same
        /// initialization order reason; this one becomes \Storage
        /// Card\Exchange\Download\Update.txt.
        /// </summary>
        public static string cstrDownloadRequestFile = cstrFTPDownloadDirectory + "Update.txt";
        public static string cstrUploadRequestFile = cstrFTPUploadDirectory + "Upload.txt";

        public static string cstrDiaShowDownloadRequestFile = cstrFTPDownloadDiaShowDirectory + "Update.txt";
        public static string cstrDiaShowUploadRequestFile = cstrFTPUploadDiaShowDirectory + "Upload.txt";


        /// <summary>
        /// Aliases copied at initialization time; assigning cstrFTPDownloadDirectory later does not
        /// change them.
        /// </summary>
        public static string cstrDownloadCommissioningDirectory = cstrFTPDownloadDirectory;
        public static string cstrUploadCommissioningDirectory = cstrFTPUploadDirectory;

        public static string cstrDownloadDiaShowDirectory = cstrFTPDownloadDiaShowDirectory;
        public static string cstrUploadDiaShowDirectory = cstrFTPUploadDiaShowDirectory;

        public static ImageAttributes clImageAttributes = new ImageAttributes();

        #region Methods

        /// <summary>
        /// Chooses font sizes, styles and family, then checks that the family can really be
        /// created. The check relies on a Font created with an unavailable family reporting a
        /// different Name, and throws GUIException in that case. It needs clGeneralSettings and
        /// strFontNameFile, so it can only run inside Build, after the constructor.
        /// </summary>
        private static void SetFonts()
        {
            Font clTestFont;

            // Without the extended character set the sizes and styles are fixed, with a bold small
            // font, and the family always comes from FontName.txt, whatever strFontName held
            // before.
            if (clGeneralSettings.boCharacterSetExtended == false)
            {
                csdwFontSizeSmall = 11;
                m_csdwFontSizeMedium = 13;
                m_csdwFontSizeLarge = 14;

                m_cenFontStyleSmall = FontStyle.Bold;
                m_cenFontStyleMedium = FontStyle.Regular;
                m_cenFontStyleLarge = FontStyle.Regular;

                strFontName = GetFontName(strFontNameFile);
            }
            else
            {
                // Sizes come from byte settings and styles are cast straight to FontStyle, so a
                // stored style value is used as a FontStyle flag combination as it is.
                csdwFontSizeSmall = clGeneralSettings.bSmallFontSize;
                m_csdwFontSizeMedium = clGeneralSettings.bMiddleFontSize;
                m_csdwFontSizeLarge = clGeneralSettings.bLargeFontSize;
                m_cenFontStyleSmall = (FontStyle)clGeneralSettings.enSmallFontStyle;
                m_cenFontStyleMedium = (FontStyle)clGeneralSettings.enMiddleFontStyle;
                m_cenFontStyleLarge = (FontStyle) clGeneralSettings.enLargeFontStyle;

                // If the current family, the Verdana default or one set by an earlier call,
                // already creates a matching font, FontName.txt is not read at all in this branch.
                clTestFont = CreateFont(FontSizeAndStyle.Small); // use small font to get name

                if(clTestFont.Name != strFontName)
                {
                    strFontName = GetFontName(strFontNameFile);
                }                
            }

            // Final check for both branches; in the extended branch it repeats the test with the
            // same settings, after the family was possibly re-read from the file.
            clTestFont = CreateFont(FontSizeAndStyle.Small); // test font to check if it is installed

            if (clTestFont.Name != strFontName) // Font is not available
            {
                throw new GUIException("Font " + strFontName + " is not installed ! File not found: " + strFontNameFile);
            }


        }

        /// <summary>
        /// Fills all layout, path, colour and image fields. Any failure, such as a missing image or
        /// colour file or an unparsable colour, is rethrown as a GUIException with the original as
        /// inner exception, and fields assigned before the failure keep their new values.
        /// </summary>
        public GUI(string strBasePath)
        {
            try
            {
                // The formulas below are repeated in the portrait branch with portrait values,
                // except the main bar positions, which are arranged differently there.
                if (enDisplayOrientation == DisplayOrientation.Landscape)
                {
                    // Size of LCD
                    cwScreenWidth = 800;
                    cwScreenHeight = 480;

                    // Sizes of Borders
                    cwMainBorderWidth = 16;
                    cwMainBorderTop = 29;
                    cwMainBorderBottom = 11;

                    // 800 - 2*16 = 768, the width shared by the main bar, the function window and
                    // the full shortcut button.
                    cwMainBarWidth = cwScreenWidth - 2 * cwMainBorderWidth;
                    cwMainBarHeight = 59;

                    cwMainBarLinePosX = cwMainBorderWidth;
                  
                    cwMainBarLinePosY = cwMainBorderTop;
                    cwMainBarLine1PosY = 35;
                    cwMainBarLine2PosY = 35;
                    
                    // images in the mainbar, for switching between pages
                    cwHomeButtonWidth = 183;
                    cwUpButtonWidth = 65;
                    cwPageCaptionSmallWidth = 197;
                    
                    // images in the mainbar, for scrolling between sub pages
                    cwBackwardButtonWidth = 63;
                    cwForwardButtonWidth = 63;
                    cwPageIndexWidth = 75;
                    // 197 + 75 + 63 + 63 = 398, the caption stretched over the index and both
                    // scroll buttons.
                    cwPageCaptionLargeWidth = cwPageCaptionSmallWidth + cwPageIndexWidth + cwBackwardButtonWidth + cwForwardButtonWidth;

                    // x positions of buttons in mainbar
                    cwHomeButtonPosX = 16;
                    // Buttons are laid left to right from the border: Up at 16 + 183 = 199,
                    // caption at 199 + 65 = 264.
                    cwUpButtonPosX = cwMainBorderWidth + cwHomeButtonWidth;
                    cwPageCaptionPosX = cwMainBorderWidth + cwHomeButtonWidth + cwUpButtonWidth;

                    // scroll mode only
                    cwPageIndexPosX = cwMainBorderWidth + cwHomeButtonWidth + cwUpButtonWidth + cwPageCaptionSmallWidth;
                    // Index at 264 + 197 = 461, backward at 461 + 75 = 536.
                    cwBackwardButtonPosX = cwMainBorderWidth + cwHomeButtonWidth + cwUpButtonWidth + cwPageCaptionSmallWidth + cwPageIndexWidth;
                    // Forward at 536 + 63 = 599; the system button follows at 599 + 63 = 662 and
                    // with its 116 pixels ends at 778, inside the right border at 784.
                    cwForwardButtonPosX = cwMainBorderWidth + cwHomeButtonWidth + cwUpButtonWidth + cwPageCaptionSmallWidth + cwPageIndexWidth + cwBackwardButtonWidth;
                 
                    // page mode only
                    cwSystemButtonPosX = cwMainBorderWidth + cwHomeButtonWidth + cwUpButtonWidth + cwPageCaptionSmallWidth + cwPageIndexWidth + cwBackwardButtonWidth + cwForwardButtonWidth;
                    
                    csdwTitleHeight = 28;

                    //Variables for the Pages

                    // Distance from the left border of the image to the left border of the first function
                    cwFunctionsWindowPosX = cwMainBorderWidth;
                    cwFunctionWindowWidth = cwMainBarWidth;

                    // width of the system button images
                    cwSystemButtonWidth = 116;
                    
                    // total width including the border and shadow graphics
                    cwSystemButtonAndBorderWidth = 122;

                    cwFunctionBorderLeft = 6;
                    cwFunctionBorderRight = 7;

                    // height of image without borders is same in both orientations
                    cwShortcutHeight = 50;
					cwShortcutBorderTop = 0;
                    cwShortcutBorderBottom = 10;
                	
                    // height of image with borders
                    cwShortcutAndBorderHeight = cwShortcutHeight + cwShortcutBorderTop + cwShortcutBorderBottom;

                    // Per function: 243 + 6 + 7 = 256 wide with borders, 52 + 0 + 12 = 64 high,
                    // and large ones 88 + 0 + 2 = 90 high.
                    cwFunctionWidth = 243;
                    cwFunctionHeight = 52;
                    cwFunctionLargeHeight = 88;
                    cwFunctionBorderTop = 0;
                    cwFunctionBorderBottom = 12;
                    cwFunctionLargeBorderBottom = 2;

                    cwIconWidth = 67;

                    // left and right border, same for both views
                    cwFunctionAndBorderWidth = cwFunctionWidth + cwFunctionBorderLeft + cwFunctionBorderRight;
                    cwFunctionAndBorderHeight = cwFunctionHeight + cwFunctionBorderTop + cwFunctionBorderBottom;
                    cwFunctionAndBorderLargeHeight = cwFunctionLargeHeight + cwFunctionBorderTop + cwFunctionLargeBorderBottom;

                    cwShortcutCaptionBorder = 21;
                    
                    cwMainBarBorderTop = 0;
                    cwMainBarBorderBottom = 7;
                    cwIconTextPushedOffset = 2;
                    // 59 + 0 + 7 = 66.
                    cwMainBarAndBorderHeight = cwMainBarHeight + cwMainBarBorderTop + cwMainBarBorderBottom;

                    // interaction unit positions for three columns
                    csdwColumnsPerPage = 3;
                    // Columns at 16, 272 and 528; the last ends at 528 + 256 = 784, exactly the
                    // right main border.
                    cawFunctionPosX = new[] { cwMainBorderWidth, cwMainBorderWidth + cwFunctionAndBorderWidth, cwMainBorderWidth + 2 * cwFunctionAndBorderWidth };
                    
                    // width of shortcut button for one, two, and three buttons per bar
                    cwShortcutThirdWidth = 252;
                    cwShortcutSemiWidth = 384; // one space between buttons needed
                    cwShortcutFullWidth = 768; // two spaces between buttons needed
                    
                    // shortcuts
                    cawShortcutPositionX = new[] { cwMainBorderWidth, cwMainBorderWidth + cwShortcutThirdWidth + 6, cwMainBorderWidth + 2 * cwShortcutThirdWidth + 6 };
                    // 400, the horizontal centre of the 800-pixel screen.
                    cwShortcutPositionMiddleX = cwScreenWidth / 2;
                    cwShortcutPosY = 104;
                    cawShortcutBorderWidth = new[] { 6, 0, 6 };
                    // Three rows 92 pixels apart; TwelveElements below adds a row at 129.
                    NineElements.cawFunctionPosY = new[] { 221, 313, 405 };
                    // 480 - 11 - 221 = 248 pixels from the first row down to the bottom border.
                    NineElements.cwFunctionWindowHeight = cwScreenHeight - cwMainBorderBottom - NineElements.cawFunctionPosY[0];
                    NineElements.csdwLinesPerPage = 3;

                    TwelveElements.cawFunctionPosY = new[] { 129, 221, 313, 405 };
                    // 480 - 11 - 129 = 340.
                    TwelveElements.cwFunctionWindowHeight = cwScreenHeight - cwMainBorderBottom - TwelveElements.cawFunctionPosY[0];
                    TwelveElements.csdwLinesPerPage = 4;

                    csdwBgndOffsetY = -5;

                    csdwTextPosX = cwFunctionBorderLeft + 3;
                    csdwTextPosY = -5;

                    csdwLeftTextPosX = 4 + cwFunctionBorderLeft;
                    // Integer arithmetic: 52 / 2 + 4 = 30; button and centre text reuse this Y.
                    csdwLeftTextPosY = cwFunctionHeight / 2 + 4;

                    csdwFontOffsetPushedY = 2;

                    csdwInteractionUnitWidth = cwFunctionWidth;

                    // 4 + 7 = 11; the right and centre text offsets are measured with the right
                    // border, the left one with the left border (4 + 6 = 10).
                    csdwRightTextPosX = 4 + cwFunctionBorderRight;
                    csdwButtonTextPosY = csdwLeftTextPosY;

                    csdwCenterTextPosX = 4 + cwFunctionBorderRight;
                    csdwCenterTextPosY = csdwLeftTextPosY;

                    csdwButtonOffsetX = 0;
                    csdwButtonOffsetY = 0;

                    csdwIconLeftPosX = cwFunctionBorderLeft + 3;
                    csdwIconLeftPosY = -3;

                    // Integer division: 243 / 2 = 121, minus the 67-pixel icon gives 54.
                    csdwIconRightPosX = csdwInteractionUnitWidth / 2 - cwIconWidth;
                    csdwIconRightPosY = csdwIconLeftPosY;

                    // 121 - 29 + 6 = 98.
                    csdwIconCenterPosX = csdwInteractionUnitWidth / 2 - 29 + cwFunctionBorderLeft;
                    csdwSmallControlIconCenterPosY = csdwIconLeftPosY;

                    // 88 / 2 - 29 + 0 = 15; the same in both orientations, since the large height
                    // does not change.
                    csdwLargeControlIconCenterPosY = cwFunctionLargeHeight / 2 - 29 + cwFunctionBorderTop; 

                }
                else
                {
                    // Size of LCD
                    cwScreenWidth = 480;
                    cwScreenHeight = 800;

                    // Sizes of Borders
                    cwMainBorderWidth = 16;
                    cwMainBorderTop = 29;
                    cwMainBorderBottom = 11;

                    // 480 - 32 = 448.
                    cwMainBarWidth = cwScreenWidth - 2 * cwMainBorderWidth;
                    cwMainBarHeight = 59;

                    cwMainBarLinePosX = cwMainBorderWidth;
                 
                    cwMainBarLinePosY = cwMainBorderTop;
                    cwMainBarLine1PosY = 43;
                    cwMainBarLine2PosY = 109;
                    
                    // images in the mainbar, for switching between pages
                    cwHomeButtonWidth = 196;
                    cwUpButtonWidth = 126;
                    cwPageCaptionSmallWidth = 259;
                    
                    // images in the mainbar, for scrolling between sub pages
                    cwBackwardButtonWidth = 60;
                    cwForwardButtonWidth = 66;
                    cwPageIndexWidth = 63;
                    // 259 + 63 + 60 + 66 = 448, exactly the main bar width.
                    cwPageCaptionLargeWidth = cwPageCaptionSmallWidth + cwPageIndexWidth + cwBackwardButtonWidth + cwForwardButtonWidth;

                    // x positions of buttons in mainbar
                    cwHomeButtonPosX = 16;
                    // Unlike landscape, the caption does not follow Home and Up: it starts again
                    // at the left border, while Up sits at 16 + 196 = 212.
                    cwUpButtonPosX = cwMainBorderWidth + cwHomeButtonWidth;
                    
                    // scroll mode only
                    cwPageCaptionPosX = cwMainBorderWidth;
                    // Index at 16 + 259 = 275, backward at 275 + 63 = 338.
                    cwPageIndexPosX = cwMainBorderWidth + cwPageCaptionSmallWidth;
                    cwBackwardButtonPosX = cwMainBorderWidth + cwPageCaptionSmallWidth + cwPageIndexWidth;
                    // Forward at 338 + 60 = 398, ending at 398 + 66 = 464, the right border. The
                    // system button is placed at 338, where the backward button starts, and with
                    // 120 pixels ends at 458.
                    cwForwardButtonPosX = cwMainBorderWidth + cwPageCaptionSmallWidth + cwPageIndexWidth + cwBackwardButtonWidth;

                    // page mode only
                    cwSystemButtonPosX = cwMainBorderWidth + cwPageCaptionSmallWidth + cwPageIndexWidth;
                    
                    csdwTitleHeight = 28;

                    //Variables for the Pages

                    // Distance from the left border of the image to the left border of the first function
                    cwFunctionsWindowPosX = cwMainBorderWidth;
                    cwFunctionWindowWidth = cwMainBarWidth;

                    // width of the system button images
                    cwSystemButtonWidth = 120;
                    
                    // total width including the border and shadow graphics
                    cwSystemButtonAndBorderWidth = 126;

                    cwFunctionBorderLeft = 6;
                    cwFunctionBorderRight = 7;

                    // height of image without borders is same in both orientations
					cwShortcutHeight = 50;
					cwShortcutBorderTop = 0;
                    cwShortcutBorderBottom = 10;
                    
                    // height of image with borders
                    cwShortcutAndBorderHeight = cwShortcutHeight + cwShortcutBorderTop + cwShortcutBorderBottom;

                    cwFunctionWidth = 211;
                    cwFunctionHeight = 52;
                    cwFunctionLargeHeight = 88;
                    cwFunctionBorderTop = 0;
                    cwFunctionBorderBottom = 12;
                    cwFunctionLargeBorderBottom = 2;

                    cwIconWidth = 67;

                    // left and right border, same for both views
                    cwFunctionAndBorderWidth = cwFunctionWidth + cwFunctionBorderLeft + cwFunctionBorderRight;
                    // Width with borders is 211 + 6 + 7 = 224; the heights match landscape, 64 and
                    // 90.
                    cwFunctionAndBorderHeight = cwFunctionHeight + cwFunctionBorderTop + cwFunctionBorderBottom;
                    cwFunctionAndBorderLargeHeight = cwFunctionLargeHeight + cwFunctionBorderTop + cwFunctionLargeBorderBottom;

                    cwShortcutCaptionBorder = 21;
                    
                    cwMainBarBorderTop = 0;
                    cwMainBarBorderBottom = 7;
                    cwIconTextPushedOffset = 2;
                    cwMainBarAndBorderHeight = cwMainBarHeight + cwMainBarBorderTop + cwMainBarBorderBottom;

                    // interaction unit positions for two columns
                    csdwColumnsPerPage = 2;
                    // Two columns at 16 and 16 + 224 = 240; the second ends at 464.
                    cawFunctionPosX = new[] { cwMainBorderWidth, cwMainBorderWidth + cwFunctionAndBorderWidth };

                    // width of shortcut button for one, two, and three buttons per bar
                    cwShortcutThirdWidth = 142;
                    cwShortcutSemiWidth = 224; // one space between buttons needed
                    cwShortcutFullWidth = 448; // two spaces between buttons needed

                    // shortcuts
                    cawShortcutPositionX = new[] { cwMainBorderWidth, cwMainBorderWidth + cwShortcutThirdWidth + 11, cwMainBorderWidth + 2 * cwShortcutThirdWidth + 11 };
                    // 240, the centre of the 480-pixel screen.
                    cwShortcutPositionMiddleX = cwScreenWidth / 2;
                    cwShortcutPosY = 224;
                    cawShortcutBorderWidth = new[] { 11, 0, 11 };
                    // Five rows 92 pixels apart; TwelveElements adds a sixth at 265.
                    NineElements.cawFunctionPosY = new[] { 357, 449, 541, 633, 725 };
                    // 800 - 11 - 357 = 432.
                    NineElements.cwFunctionWindowHeight = cwScreenHeight - cwMainBorderBottom - NineElements.cawFunctionPosY[0];
                    NineElements.csdwLinesPerPage = 5;

                    TwelveElements.cawFunctionPosY = new[] { 265, 357, 449, 541, 633, 725 };
                    // 800 - 11 - 265 = 524.
                    TwelveElements.cwFunctionWindowHeight = cwScreenHeight - cwMainBorderBottom - TwelveElements.cawFunctionPosY[0];
                    TwelveElements.csdwLinesPerPage = 6;

                    csdwBgndOffsetY = -5;

                    csdwTextPosX = cwFunctionBorderLeft + 3;
                    csdwTextPosY = -5;

                    csdwLeftTextPosX = 4 + cwFunctionBorderLeft;
                    csdwLeftTextPosY = cwFunctionHeight / 2 + 4;

                    csdwFontOffsetPushedY = 2;

                    csdwInteractionUnitWidth = cwFunctionWidth;

                    csdwRightTextPosX = 4 + cwFunctionBorderRight;
                    csdwButtonTextPosY = csdwLeftTextPosY;

                    csdwCenterTextPosX = 4 + cwFunctionBorderRight;
                    csdwCenterTextPosY = csdwLeftTextPosY;

                    csdwButtonOffsetX = 0;
                    csdwButtonOffsetY = 0;

                    csdwIconLeftPosX = cwFunctionBorderLeft + 3;
                    csdwIconLeftPosY = -3;

                    // 211 / 2 = 105, minus 67 gives 38; the centre icon below lands at 105 - 29 +
                    // 6 = 82.
                    csdwIconRightPosX = csdwInteractionUnitWidth / 2 - cwIconWidth;
                    csdwIconRightPosY = csdwIconLeftPosY;

                    csdwIconCenterPosX = csdwInteractionUnitWidth / 2 - 29 + cwFunctionBorderLeft;
                    csdwSmallControlIconCenterPosY = csdwIconLeftPosY;

                    csdwLargeControlIconCenterPosY = cwFunctionLargeHeight / 2 - 29 + cwFunctionBorderTop;
                }

                // New empty dictionaries on each construction; Build fills them, so it must not
                // run before the constructor.
                clUsers = new Dictionary<ushort, PasswordUser>();
                
                m_clBitmapDictionary = new Dictionary<GUIInteractionUnitId, Bitmap>(new EqualityComparer());
                
                clGUIPages = new Dictionary<Int32, BaseForm>();

                // Filenames of the image files
             
                strActiveColorPath = "";
                
                // The parameter hides the static field of the same name, hence the class prefix;
                // without it the assignment would only change the parameter.
                GUI.strBasePath = strBasePath;
                // With base path B this gives B\System\, B\System\symb\ and B\Page\; a base path
                // ending in a backslash would produce a doubled separator.
                strSystemPath = strBasePath + @"\System\";
                strSymbolPath = strSystemPath + @"symb\";
                cstrPicturesPath = strBasePath + @"\Page\";

                strInteractionUnit = strSystemPath + strActiveColorPath + @"Functions\InteractionUnit";
                strMainBarLine = strSystemPath + strActiveColorPath + @"MainBar\Title";
                strBaseImage = strSystemPath + strActiveColorPath + @"\bgnd\Base.png";
                m_strBtnHome = strSystemPath + strActiveColorPath + @"MainBar\Home";
                m_strBtnUp = strSystemPath + strActiveColorPath + @"MainBar\Up";
                m_strBtnNavigationHome = strSystemPath + strActiveColorPath + @"\MainBar\NavigationHome";
                
                m_strPageCaptionSmallImage = strSystemPath + strActiveColorPath + "MainBar\\PageCaptionSmall";
                m_strPageCaptionLargeImage = strSystemPath + strActiveColorPath + "MainBar\\PageCaptionLarge";
                m_strPageIndexImage = strSystemPath + strActiveColorPath + "MainBar\\PageIndex";
                
                m_strBtnBackward = strSystemPath + strActiveColorPath + "MainBar\\Backward";
                m_strBtnForward = strSystemPath + strActiveColorPath + "MainBar\\Forward";
                
                m_strBtnSystem = strSystemPath + strActiveColorPath + "MainBar\\System";

                m_strPageCaptionSmallImage = strSystemPath + strActiveColorPath + @"MainBar\PageCaptionSmall";
                m_strPageCaptionLargeImage = strSystemPath + strActiveColorPath + @"MainBar\PageCaptionLarge";
                m_strPageIndexImage = strSystemPath + strActiveColorPath + @"MainBar\PageIndex";

                strBtnShortcutLeft = strSystemPath + strActiveColorPath + @"ShortcutBar\ShortcutLeft";
                strBtnShortcutMiddle = strSystemPath + strActiveColorPath + @"ShortcutBar\ShortcutMiddle";
                strBtnShortcutRight = strSystemPath + strActiveColorPath + @"ShortcutBar\ShortcutRight";
                strBtnShortcutSemiLeft = strSystemPath + strActiveColorPath + @"ShortcutBar\ShortcutSemiLeft";
                strBtnShortcutSemiRight = strSystemPath + strActiveColorPath + @"ShortcutBar\ShortcutSemiRight";
                strBtnShortcutFull = strSystemPath + strActiveColorPath + @"ShortcutBar\ShortcutFull";


                m_strDialogBtn = strSystemPath + strActiveColorPath + @"PredefinedFunctions\Dialog\DialogButton";

                strBtnOffReleased = strSystemPath + strActiveColorPath + @"Functions\OneButton\BtnOffReleased";
                strBtnOffPushed = strSystemPath + strActiveColorPath + @"Functions\OneButton\BtnOffPushed";
                strBtnOnReleased = strSystemPath + strActiveColorPath + @"Functions\OneButton\BtnOnReleased";
                strBtnOnPushed = strSystemPath + strActiveColorPath + @"Functions\OneButton\BtnOnPushed";
                strBtnOffLocked = strSystemPath + strActiveColorPath + @"Functions\OneButton\BtnOffLocked";
                strBtnOnLocked = strSystemPath + strActiveColorPath + @"Functions\OneButton\BtnOnLocked";

                // variables which are determined by the selected color design
                // they are stored in txt files for the GUI, and are read one time during its construction 
                string strColorBackground = strSystemPath + strActiveColorPath + @"General\ColorControlBackground.txt";
                // The two local names are swapped against their files, and so are the two calls
                // below, so the effects cancel: clColorBackground comes from ColorBackground.txt
                // and clColorControlBackground from ColorControlBackground.txt.
                string strColorControlBackground = strSystemPath + strActiveColorPath + @"General\ColorBackground.txt";
                string strColorTitleBar = strSystemPath + strActiveColorPath + @"General\ColorTitleBar.txt";
                string strTextColorMainbar = strSystemPath + strActiveColorPath + @"General\TextColorMainbar.txt";
                string strTextColorOffReleased = strSystemPath + strActiveColorPath + @"General\TextColorOffReleased.txt";
                string strTextColorOffPushed = strSystemPath + strActiveColorPath + @"General\TextColorOffPushed.txt";
                string strTextColorOnReleased = strSystemPath + strActiveColorPath + @"General\TextColorOnReleased.txt";
                string strTextColorOnPushed = strSystemPath + strActiveColorPath + @"General\TextColorOnPushed.txt";
                string strTextColorStatus = strSystemPath + strActiveColorPath + @"General\TextColorStatus.txt";
                string strTextColorTitle = strSystemPath + strActiveColorPath + @"General\TextColorTitle.txt";

                //variables read from the txt files
                clColorBackground = clGetColorFromFile(strColorControlBackground);                
                clColorControlBackground = clGetColorFromFile(strColorBackground);
                clColorTitleBar = clGetColorFromFile(strColorTitleBar);
                clTextColorMainbar = clGetColorFromFile(strTextColorMainbar);
                clTextColorOffReleased = clGetColorFromFile(strTextColorOffReleased);
                clTextColorOffPushed = clGetColorFromFile(strTextColorOffPushed);
                clTextColorOnReleased = clGetColorFromFile(strTextColorOnReleased);
                clTextColorOnPushed = clGetColorFromFile(strTextColorOnPushed);
                clTextColorStatus = clGetColorFromFile(strTextColorStatus);
                clTextColorTitle = clGetColorFromFile(strTextColorTitle);

                // graphical elements, color scheme in the file elements are created with
                strStatusLarge = strSystemPath + strActiveColorPath + @"Functions\StatusLarge";
                strStatusSmall = strSystemPath + strActiveColorPath + @"Functions\StatusSmall";
                
                m_strStateSmall0 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateSmall0";
                m_strStateSmall1 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateSmall1";
                m_strStateSmall2 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateSmall2";
                m_strStateSmall3 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateSmall3";
                m_strStateSmall4 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateSmall4";
                m_strStateSmall5 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateSmall5";
                m_strStateSmall6 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateSmall6";
                m_strStateSmall7 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateSmall7";
                m_strStateSmall8 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateSmall8";
                m_strStateSmall9 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateSmall9";
                m_strStateSmall10 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateSmall10";
                
                m_strStateLarge0 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateLarge0";
                m_strStateLarge1 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateLarge1";
                m_strStateLarge2 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateLarge2";
                m_strStateLarge3 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateLarge3";
                m_strStateLarge4 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateLarge4";
                m_strStateLarge5 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateLarge5";
                m_strStateLarge6 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateLarge6";
                m_strStateLarge7 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateLarge7";
                m_strStateLarge8 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateLarge8";
                m_strStateLarge9 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateLarge9";
                m_strStateLarge10 = strSystemPath + strActiveColorPath + @"Functions\ValueState\StateLarge10";
                
                // Only the path is stored here; SetFonts reads the file later, during Build.
                strFontNameFile = strSystemPath + strActiveColorPath + @"General\FontName.txt";

                //graphical elements of pushbuttons
                strBtnLeftOffReleased = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnLeftOffReleased";
                strBtnLeftOffPushed = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnLeftOffPushed";
                strBtnLeftOnReleased = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnLeftOnReleased";
                strBtnLeftOnPushed = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnLeftOnPushed";
                strBtnRightOffReleased = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnRightOffReleased";
                strBtnRightOffPushed = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnRightOffPushed";
                strBtnRightOnReleased = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnRightOnReleased";
                strBtnRightOnPushed = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnRightOnPushed";

                strBtnLeftOffLocked = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnLeftOffLocked";
                strBtnLeftOnLocked = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnLeftOnLocked";
                strBtnRightOffLocked = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnRightOffLocked";
                strBtnRightOnLocked = strSystemPath + strActiveColorPath + @"Functions\TwoButton\BtnRightOnLocked";

                // Each load throws GUIException if its file is missing, which ends construction
                // through the catch below.
                clBaseImage = clGetBitmap(strBaseImage);
                
                clMainBarImage = clGetBitmap(strMainBarLine + strSystemBitmapsFileExtension);
                clInteractionUnitTitle = clGetBitmap(strInteractionUnit + strSystemBitmapsFileExtension);
                clImageBtnHomeReleased = clGetBitmap(m_strBtnHome + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnHomePushed = clGetBitmap(m_strBtnHome + strPushedExtension + strSystemBitmapsFileExtension);
                clImageBtnUpReleased = clGetBitmap(m_strBtnUp + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnUpPushed = clGetBitmap(m_strBtnUp + strPushedExtension + strSystemBitmapsFileExtension);
                clImageBtnUpLocked = clGetBitmap(m_strBtnUp + strLockedExtension + strSystemBitmapsFileExtension);
                clImageBtnNavigationHomeReleased = clGetBitmap(m_strBtnNavigationHome + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnNavigationHomePushed = clGetBitmap(m_strBtnNavigationHome + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnBackwardReleased = clGetBitmap(m_strBtnBackward + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnBackwardPushed = clGetBitmap(m_strBtnBackward + strPushedExtension + strSystemBitmapsFileExtension);
                clImageBtnBackwardLocked = clGetBitmap(m_strBtnBackward + strLockedExtension + strSystemBitmapsFileExtension);
                clImageBtnForwardReleased = clGetBitmap(m_strBtnForward + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnForwardPushed = clGetBitmap(m_strBtnForward + strPushedExtension + strSystemBitmapsFileExtension);
                clImageBtnForwardLocked = clGetBitmap(m_strBtnForward + strLockedExtension + strSystemBitmapsFileExtension);
                clImageBtnSystemReleased = clGetBitmap(m_strBtnSystem + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnSystemPushed = clGetBitmap(m_strBtnSystem + strPushedExtension + strSystemBitmapsFileExtension);
                clImagePageCaptionSmallImage = clGetBitmap(m_strPageCaptionSmallImage + strSystemBitmapsFileExtension);
                clImagePageCaptionLargeImage = clGetBitmap(m_strPageCaptionLargeImage + strSystemBitmapsFileExtension);
                clImagePageIndexImage = clGetBitmap(m_strPageIndexImage + strSystemBitmapsFileExtension);
                // The navigation images reuse the one-button Off images; their stems already
                // include the state, so only the extension is added.
                clImageBtnNavigationReleased = clGetBitmap(strBtnOffReleased + strSystemBitmapsFileExtension);
                clImageBtnNavigationPushed = clGetBitmap(strBtnOffPushed + strSystemBitmapsFileExtension);
                clImageBtnShortcutLeftReleased = clGetBitmap(strBtnShortcutLeft + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnShortcutLeftPushed = clGetBitmap(strBtnShortcutLeft + strPushedExtension + strSystemBitmapsFileExtension);
                clImageBtnShortcutMiddleReleased = clGetBitmap(strBtnShortcutMiddle + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnShortcutMiddlePushed = clGetBitmap(strBtnShortcutMiddle + strPushedExtension + strSystemBitmapsFileExtension);
                clImageBtnShortcutRightReleased = clGetBitmap(strBtnShortcutRight + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnShortcutRightPushed = clGetBitmap(strBtnShortcutRight + strPushedExtension + strSystemBitmapsFileExtension);

                clImageBtnShortcutSemiLeftReleased = clGetBitmap(strBtnShortcutSemiLeft + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnShortcutSemiLeftPushed = clGetBitmap(strBtnShortcutSemiLeft + strPushedExtension + strSystemBitmapsFileExtension);
                clImageBtnShortcutSemiRightReleased = clGetBitmap(strBtnShortcutSemiRight + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnShortcutSemiRightPushed = clGetBitmap(strBtnShortcutSemiRight + strPushedExtension + strSystemBitmapsFileExtension);

                clImageBtnShortcutFullReleased = clGetBitmap(strBtnShortcutFull + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageBtnShortcutFullPushed = clGetBitmap(strBtnShortcutFull + strPushedExtension + strSystemBitmapsFileExtension);

                clImageDialogButtonReleased = clGetBitmap(m_strDialogBtn + strReleasedExtension + strSystemBitmapsFileExtension);
                clImageDialogButtonPushed = clGetBitmap(m_strDialogBtn + strPushedExtension + strSystemBitmapsFileExtension);
                clImageStatusLarge = clGetBitmap(strStatusLarge + strSystemBitmapsFileExtension);
                clImageStatusSmall = clGetBitmap(strStatusSmall + strSystemBitmapsFileExtension);
                
                // Slots 0 to 10 are loaded from the matching numbered files.
                aclStateSmall = new Bitmap[11];
                aclStateSmall[0] = clGetBitmap(m_strStateSmall0 + strSystemBitmapsFileExtension);
                aclStateSmall[1] = clGetBitmap(m_strStateSmall1 + strSystemBitmapsFileExtension);
                aclStateSmall[2] = clGetBitmap(m_strStateSmall2 + strSystemBitmapsFileExtension);
                aclStateSmall[3] = clGetBitmap(m_strStateSmall3 + strSystemBitmapsFileExtension);
                aclStateSmall[4] = clGetBitmap(m_strStateSmall4 + strSystemBitmapsFileExtension);
                aclStateSmall[5] = clGetBitmap(m_strStateSmall5 + strSystemBitmapsFileExtension);
                aclStateSmall[6] = clGetBitmap(m_strStateSmall6 + strSystemBitmapsFileExtension);
                aclStateSmall[7] = clGetBitmap(m_strStateSmall7 + strSystemBitmapsFileExtension);
                aclStateSmall[8] = clGetBitmap(m_strStateSmall8 + strSystemBitmapsFileExtension);
                aclStateSmall[9] = clGetBitmap(m_strStateSmall9 + strSystemBitmapsFileExtension);
                aclStateSmall[10] = clGetBitmap(m_strStateSmall10 + strSystemBitmapsFileExtension);
                
                aclStateLarge = new Bitmap[11];
                aclStateLarge[0] = clGetBitmap(m_strStateLarge0 + strSystemBitmapsFileExtension);
                aclStateLarge[1] = clGetBitmap(m_strStateLarge1 + strSystemBitmapsFileExtension);
                aclStateLarge[2] = clGetBitmap(m_strStateLarge2 + strSystemBitmapsFileExtension);
                aclStateLarge[3] = clGetBitmap(m_strStateLarge3 + strSystemBitmapsFileExtension);
                aclStateLarge[4] = clGetBitmap(m_strStateLarge4 + strSystemBitmapsFileExtension);
                aclStateLarge[5] = clGetBitmap(m_strStateLarge5 + strSystemBitmapsFileExtension);
                aclStateLarge[6] = clGetBitmap(m_strStateLarge6 + strSystemBitmapsFileExtension);
                aclStateLarge[7] = clGetBitmap(m_strStateLarge7 + strSystemBitmapsFileExtension);
                aclStateLarge[8] = clGetBitmap(m_strStateLarge8 + strSystemBitmapsFileExtension);
                aclStateLarge[9] = clGetBitmap(m_strStateLarge9 + strSystemBitmapsFileExtension);
                aclStateLarge[10] = clGetBitmap(m_strStateLarge10 + strSystemBitmapsFileExtension);

            }
            catch (Exception e)
            {
                // Wraps every failure, including GUIException from the loaders, so callers see one
                // exception type with the cause inside.
                throw new GUIException("Exception in the GUI constructor", e);
            }
        }


        // Load an image; handling errors
        public static Bitmap clGetBitmap(string strFileName)
        {
            // Throws GUIException for a missing file before GDI+ would report its own error. The
            // file is read completely into memory, so it is not kept open, and the Bitmap is built
            // from a MemoryStream that is never disposed; a Bitmap created from a stream may read
            // from it for its whole lifetime. Each call returns a new Bitmap, so drawing on the
            // result changes only that copy.
            if (!System.IO.File.Exists(strFileName))
            {
                throw new GUIException("The File: " + strFileName + " does not exist");
            }
            
            // Read through a stream, as the icons are: the file name itself is not mapped to the
            // host's paths when GDI+ opens it.
            Bitmap clBitmap = new Bitmap(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(strFileName)));

            return clBitmap;
        }

        public static void Beep(Volume enVolume)
        {
        }


        public static void Beep()
        {
        }


        // Asks for the password of user 0 or of the page's user, as the panel does; the verified user stays logged in
        public static bool boCheckPassword(BaseForm clDestinationPage)
        {
            // No password for an unprotected page, a page of the current user, or for user 0 (access to every page)
            if ((clDestinationPage.boPasswordProtection == false) ||
                (wCurrentUserId == clDestinationPage.wUserId) ||
                (wCurrentUserId == 0))
            {
                // Three ways in without a prompt: the page is not protected, the current user owns
                // it, or the current user is 0. Example: once user 0 has logged in, every page
                // opens directly.
                return true;
            }

            // The dialog is only built on the first prompt and then reused.
            if (m_clDialogPassword == null)
            {
                m_clDialogPassword = new DialogPassword("Password");
            }

            // User 0 always fills the first slot and the second is cleared first, so a prompt
            // offers at most user 0 and the page's user.
            PasswordUser clUser;
            // set password contents for administrator
            if (clUsers.TryGetValue(0, out clUser))
            {
                m_clDialogPassword.clPasswordUser1 = clUser;
                m_clDialogPassword.clPasswordUser2 = null;
            }
            else
            {
                // A configuration without user 0 makes every prompt fail with this exception.
                throw new GUIException("Unexpected Error in GUI.boCheckPassword: The Administrator was not found!");
            }

            // set password contents for the user of the page
            if ((clDestinationPage.wUserId != 0) && clUsers.TryGetValue(clDestinationPage.wUserId, out clUser))
            {
                // A page user that is 0 or not in clUsers leaves the second slot null, so only
                // user 0 is offered.
                m_clDialogPassword.clPasswordUser2 = clUser;
            }

            // On OK the user reported by the dialog becomes current and stays logged in; on any
            // other result the current user is kept and false is returned. Example: current user 3
            // opens a page of user 5, and if the dialog reports user 5, wCurrentUserId becomes 5.
            if (m_clDialogPassword.ShowDialog() == DialogResult.OK)
            {
                wCurrentUserId = m_clDialogPassword.wVerifiedUserId;
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Switches to the system wait cursor; ShowDefaultCursor switches back to the arrow. The
        /// calls are not nested or counted, so the last one decides.
        /// </summary>
        public static void ShowWaitCursor()
        {
            int IDC_WAIT = 32514;

            int hInstApp = LoadCursorW(0,IDC_WAIT);
           
            SetCursor(hInstApp);
        }

        /// <summary>
        /// Checks the signature of both Home button images, released and pushed, against the
        /// manufacturer derived from the configured manufacturer code. Three codes map to their own
        /// Manufacturer values; any other code is passed on as NotFound, and the outcome then
        /// depends on PngFileHandler. The &amp;&amp; skips the pushed image when the released one
        /// fails.
        /// </summary>
        public static bool boVerifyHomeButtons()
        {
            PictureSignature.Manufacturer enManufacturer = PictureSignature.Manufacturer.NotFound;

            if (Program.clConfiguration.wManufacturerCode == 30)
            {
                enManufacturer = PictureSignature.Manufacturer.Ixlavik;
            }
            else if (Program.clConfiguration.wManufacturerCode == 100)
            {
                enManufacturer = PictureSignature.Manufacturer.Zallanex;
            }
            else if (Program.clConfiguration.wManufacturerCode == 12)
            {
                enManufacturer = PictureSignature.Manufacturer.Briritor;
            }
            else
            {
                enManufacturer = PictureSignature.Manufacturer.NotFound;
            }

            PictureSignature.PngFileHandler clPngFileHandler = new PictureSignature.PngFileHandler();

            return (clPngFileHandler.boVerifySignature(m_strBtnHome + strReleasedExtension + strSystemBitmapsFileExtension, enManufacturer) && clPngFileHandler.boVerifySignature(m_strBtnHome + strPushedExtension + strSystemBitmapsFileExtension, enManufacturer));
        }

        public static void ShowDefaultCursor()
        {
            int IDC_ARROW = 32512;

            int hInstApp = LoadCursorW(0, IDC_ARROW);

            SetCursor(hInstApp);
        }

        // Sets the PictureBox Image of the current page to null
        // Before Page got invisible
        public static void FreePageMemory(Form clDestinationPage, BaseForm clCurrentPage)
        {
            // Clears only the reference held by the current page's picture box; the image itself
            // is not disposed here.
            clCurrentPage.clPictureBox.Image = null;
        }

        /// <summary>
        /// Reads the whole text file as "R,G,B" decimal values. int.Parse accepts surrounding
        /// spaces and a trailing line break, so "255, 128, 0" plus a newline yields R=255, G=128,
        /// B=0 with alpha 255. Fields beyond the third are ignored; fewer than three fields or a
        /// non-number throw, as does a value outside 0..255 in Color.FromArgb, and the constructor
        /// turns any of these into a GUIException.
        /// </summary>
        private static Color clGetColorFromFile(string strColorFile)
        {
            string[] astrColor = new string[3];
            Color clTempColor = new Color();

            if (!System.IO.File.Exists(strColorFile))
            {
                throw new GUIException("The File: " + strColorFile + " does not exist!");
            }

            using (System.IO.StreamReader clSR = new System.IO.StreamReader(strColorFile, System.Text.Encoding.UTF8))
            {
                String str = clSR.ReadToEnd();
                astrColor = str.Split(new char[] { ',' });
				clTempColor = Color.FromArgb(int.Parse(astrColor[0]),int.Parse(astrColor[1]),int.Parse(astrColor[2]));
            }

            return clTempColor;
        }

        /// <summary>
        /// Builds a font from the current family and the size and style of the requested level.
        /// Sizes become pixels after scaling by 1.2, e.g. Medium 13 gives 15.6 pixels; the Bold
        /// preset is always overwritten by the chosen case, and an unknown level throws
        /// GUIException. Each call creates a new Font.
        /// </summary>
        public static Font CreateFont(FontSizeAndStyle enFontSizeAndStyle)
        {
            int sdwFontSize = 0;
            FontStyle enFontStyle = new FontStyle();
            enFontStyle = FontStyle.Bold;

            switch (enFontSizeAndStyle)
            {
                case FontSizeAndStyle.Small:
                    sdwFontSize = csdwFontSizeSmall;
                    enFontStyle = m_cenFontStyleSmall;
                    break;
                case FontSizeAndStyle.Medium:
                    sdwFontSize = m_csdwFontSizeMedium;
                    enFontStyle = m_cenFontStyleMedium;
                    break;
                case FontSizeAndStyle.Large:
                    sdwFontSize = m_csdwFontSizeLarge;
                    enFontStyle = m_cenFontStyleLarge;
                    break;
                default:
                    throw new GUIException("Invalid FontSizeAndStyle in GUI.CreateFont: " + enFontSizeAndStyle.ToString());
            }

            Font clFont = new Font(strFontName, (float)(sdwFontSize * 1.2), enFontStyle, GraphicsUnit.Pixel); // pixels does not match exactly

            return clFont;
        }

        private static void LogText(string strText, bool boLineFeed)
        {
        }

        #region Building the GUI

        /// <summary>
        /// GUI builder. Interprets all content in the Config class.
        /// Pages are selected one after another and every single interaction unit is interpreted.
        /// </summary>
        /// <param name="clConfiguration"></param>
        /// <returns></returns>
        public static Form Build(Config clConfiguration)
        {
            try
            {
                #region Read Page GeneralSettings - need to know the font to size buttons correctly
                // First pass over generic pages only: it gathers the settings, users and scene
                // configuration that SetFonts and the page building below rely on; Locking is
                // recognised and skipped, other unit types are ignored.
                foreach (Page clPage in clConfiguration.clPages)
                {
                    if (clPage.enParamDesc == ParamDesc.PageGeneric) // only general pages are scanned
                    {
                        foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                        {
                            switch (clInteractionUnit.enParamDesc)
                            {
                                case ParamDesc.GeneralSettings: // the generic settings are needed for the start up sequence
                                    {
                                        LogText("Read Page GeneralSettings", true);
                                        // Cast without a check: a unit tagged GeneralSettings has
                                        // to be of that type, or an InvalidCastException leaves
                                        // Build, passing the ApplicationException catch below
                                        // unwrapped.
                                        clGeneralSettings = (GeneralSettings)clInteractionUnit;
                                        break;
                                    }
                                case ParamDesc.PasswordUser: // users and their passwords are needed for authentication during editing
                                    {
                                        LogText("Read Page PasswordUser", true);
                                        PasswordUser clPasswordUser = (PasswordUser)clInteractionUnit;
                                        // Dictionary.Add throws ArgumentException for a repeated
                                        // user ID; that is not an ApplicationException, so it
                                        // leaves Build without the GUIException wrapper.
                                        clUsers.Add(clPasswordUser.wUserID, clPasswordUser);
                                        break;
                                    }
                                case ParamDesc.Locking: // not needed now because it has not a visual control
                                    {
                                        LogText("Read Page Locking", true);                                        
                                        break;
                                    }
                                case ParamDesc.SceneConfiguration: // needed in the functions to check if the page is configured for use or to use during jump back / page selection action
                                    {
                                        LogText("Read Page SceneConfiguration", true);
                                        clSceneConfiguration = (SceneConfiguration)clInteractionUnit;
                                        break;
                                    }
                            }
                        }
                    }
                }

                // Only a configuration that never supplied the unit is caught here; a
                // GeneralSettings kept from an earlier Build would pass this check.
                if (clGeneralSettings == null)
                {
                    throw new GUIException("Error in GUI.Build: No GeneralSettings Block found in the configuration !");
                }

                // Runs before any page or caption is built, so every CreateFont call from here on
                // sees the chosen family, sizes and styles.
                SetFonts();

                #endregion               

                #region Build Page(s)
                {
                    // Second pass: function and navigation pages go through BuildPage, which may
                    // split them into sub pages; predefined pages get one form chosen by the type
                    // of their first interaction unit. Generic pages get no form.
                    foreach (Page clConfigPage in clConfiguration.clPages)
                    {
                        // Build all pages with possibly sub functions or with navigation page template
                        if (clConfigPage.enParamDesc == ParamDesc.PageFunction || clConfigPage.enParamDesc == ParamDesc.PageNavigation)
                        {
                            LogText("Build Page " + clConfigPage.strCaption, true);

                            BuildPage(clConfigPage);
                        }

                        // Building a predefined page with the related interaction unit
                        else if (clConfigPage.enParamDesc == ParamDesc.PageFunctionPredefined)
                        {
                            LogText("Build Page " + clConfigPage.strCaption, true);

                            // Reads only the first unit, so a predefined page needs at least one;
                            // a unit type without a case throws.
                            switch (clConfigPage.clInteractionUnits[0].enParamDesc)
                            {
                                case ParamDesc.Thermostat:
                                    FrmThermostat clFrmThermostat = new FrmThermostat(clConfigPage);
                                    clGUIPages.Add(clConfigPage.wPageID, clFrmThermostat);
                                    break;
                                case ParamDesc.PresenceSimulationGeneral:
                                    FrmPresenceSimulation clFrmPresenceSimulation = new FrmPresenceSimulation(clConfigPage);
                                    clGUIPages.Add(clConfigPage.wPageID, clFrmPresenceSimulation);
                                    break;

                                case ParamDesc.TimerGeneral:
                                    FrmTimeSwitch clFrmTimeSwitch = new FrmTimeSwitch(clConfigPage);
                                    clGUIPages.Add(clConfigPage.wPageID, clFrmTimeSwitch);
                                    break;

                                case ParamDesc.AlarmGeneral:
                                    // The alarm page also creates the shared proxy in Program,
                                    // which the form receives; a second alarm page would replace
                                    // Program.clAlarmHandlerProxy.
                                    Program.clAlarmHandlerProxy = new AlarmHandlerProxy(clConfigPage);                                    
                                    FrmAlarmHandler clFrmAlarmHandler = new FrmAlarmHandler(clConfigPage, Program.clAlarmHandlerProxy);                                    
                                    clGUIPages.Add(clConfigPage.wPageID, clFrmAlarmHandler);
                                    break;

                                default:
                                    throw new GUIException("Error in GUI.Build: Unknown Parameter Descriptor " + clConfigPage.clInteractionUnits[0].enParamDesc.ToString());
                            }

                            // also, there is only one interaction unit, so no sub pages exist
                        }

                    }

                    // find the navigation page to call it from all other pages and store it in nav page variable for fast access
                    BaseForm clForm;
                    // Looked up after all pages exist, so the navigation home may be any page of
                    // the configuration, wherever it appears.
                    if (clGUIPages.TryGetValue(GUI.clGeneralSettings.wNavigationHomePageID, out clForm))
                    {
                         clNavigationHome = (GUIPage)clForm;
                    }
                }
                #endregion
            }
            catch (ApplicationException e)
            {
                // Only ApplicationException and derived types are wrapped here; other exceptions,
                // such as the dictionary and cast errors above, pass through as they are.
                throw new GUIException("Error in GUI.Build: GUI can not be built !", e);
            }

            #region Build user pages (e.g. Standard Page)
            {
                // This part runs outside the try, so failures while captioning the system button
                // are not wrapped.
                Color TextColor = clTextColorMainbar;
                Font Font = CreateFont(FontSizeAndStyle.Medium);

                StringFormat drawFormat = new StringFormat();
                drawFormat.Alignment = StringAlignment.Center;
                drawFormat.LineAlignment = StringAlignment.Center;

                // With landscape values the caption box is 116 x 19 pixels (59 - 40), starting 20
                // pixels down; the pushed version below is shifted csdwFontOffsetPushedY (2)
                // pixels further.
                Rectangle rText = new Rectangle(0, cwMainBarBorderTop + 20, cwSystemButtonWidth, cwMainBarHeight - 40);

                Graphics graphicsSystemReleased = Graphics.FromImage(clImageBtnSystemReleased);
                graphicsSystemReleased.DrawString(clGeneralSettings.strCaptionSystemButton, Font, new SolidBrush(TextColor), rText, drawFormat);

                // Font Offset und Textfarbe zum Drücken
                rText = new Rectangle(0, cwMainBarBorderTop + csdwFontOffsetPushedY + 20, cwSystemButtonWidth, cwMainBarHeight - 40);

                // The pushed caption uses the On-pushed text colour instead of the main bar
                // colour.
                TextColor = clTextColorOnPushed;

                Graphics graphicsSystemPushed = Graphics.FromImage(clImageBtnSystemPushed);
                graphicsSystemPushed.DrawString(clGeneralSettings.strCaptionSystemButton, Font, new SolidBrush(TextColor), rText, drawFormat);

                // With no fixed start page the first value enumerated from clGUIPages is returned;
                // Dictionary does not promise an enumeration order, so which page that is cannot
                // be relied on. With no pages at all null is returned.
                if (clGeneralSettings.wStandardPageID == cwUserUndefined)
                {
                    foreach (BaseForm clForm2 in clGUIPages.Values)
                    {
                        Page clCurrentPage = (Page)(clForm2.Tag);

                        return clForm2;
                    }
                    return null;
                }
                else
                {
                    BaseForm clForm2;

                    // A start page ID that is not among the built pages throws; this is outside
                    // the try above, so the GUIException reaches the caller directly.
                    if (clGUIPages.TryGetValue(GUI.clGeneralSettings.wStandardPageID, out clForm2))
                    {
                        return clForm2;
                    }
                    else
                    {
                        throw new GUIException("Error in GUI.Build: Start Page with ID: " + GUI.clGeneralSettings.wStandardPageID.ToString() + " not found !");
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Splits one configuration page into linked sub pages. BaseForm.wElementNr is a shared
        /// count of units already placed, and the loop keeps adding pages until it reaches the unit
        /// count, so it ends only if constructing a GUIPage advances that count. Example with three
        /// sub pages: _1, _2 and _3 are linked both ways through clPreviousSubPage and
        /// clNextSubPage, each points to _1, and _1 holds sdwNrOfSubPages = 3.
        /// </summary>
        public static void BuildPage(Page clConfigPage)
        {
            // Reset per configuration page, since the counter is static and would otherwise start
            // where the previous page stopped.
            BaseForm.wElementNr = 0;

            UInt16 wSubPageCounter = 1;
            // The first sub page gets null as its first page; later ones receive clFirstSubPage.
            GUIPage clPage = new GUIPage(clConfigPage, wSubPageCounter, null);
            clPage.clConfigurationPage = clConfigPage;

            clPage.Name = clConfigPage.strCaption + "_" + wSubPageCounter.ToString();
            GUIPage clFirstSubPage = clPage;
            clPage.wSubPageNr = wSubPageCounter;
            GUIPage clPreviousSubPage = clPage;

            // Add Page to the GUI pages list
            clGUIPages.Add(clConfigPage.wPageID, clPage);

            // if Controls left, generate further Pages
            while (BaseForm.wElementNr < clConfigPage.clInteractionUnits.Count)
            {
                // Sub pages are counted from 1; a page whose units all fit on the first sub page
                // never enters the loop and leaves sdwNrOfSubPages as the constructor set it.
                wSubPageCounter++;

                // fill new Page with Controls
                clPage = new GUIPage(clConfigPage, wSubPageCounter, clFirstSubPage);
                clPage.Name = clConfigPage.strCaption + "_" + wSubPageCounter.ToString();
                clPage.wSubPageNr = wSubPageCounter;
                clPage.clPreviousSubPage = clPreviousSubPage;
                // Links the new page after the previous one; clPreviousSubPage then moves on, so
                // the next iteration appends after it.
                clPreviousSubPage.clNextSubPage = clPage;                                
                clPreviousSubPage = clPage;

                clPage.clFirstSubPage = clFirstSubPage;
                // Updated on every iteration, so after the loop the first page holds the final
                // count.
                clFirstSubPage.sdwNrOfSubPages = wSubPageCounter;

                // generate the controls of the main bar
                clPage.GenerateMainBarControls();
            }

            // The first page's main bar is generated last, once sdwNrOfSubPages has its final
            // value; the later pages generate theirs right after creation, while the count is
            // still growing.
            clFirstSubPage.GenerateMainBarControls();
        }
        #endregion

        /// <summary>
        /// Starts a timing interval and logs the message at Debug level; a second start before a
        /// stop simply restarts the interval.
        /// </summary>
        public static void StartMeasureInterval (string strLogMessage, bool boLineFeed) 
        {
            boMeasurementRunning = true;
            sdwStart = Environment.TickCount;
            Program.clLogFile.WriteLine(strLogMessage, LogCategory.Debug);
        }

        /// <summary>
        /// Logs the message followed by the elapsed seconds, e.g. ticks 1000 and 3500 give 2.5 and
        /// "message2.5s", with the decimal separator of the current culture. Without a running
        /// start nothing is logged.
        /// </summary>
        public static void StopMeasureInterval (string strLogMessage, bool boLineFeed)
        {
            if (boMeasurementRunning)
            {
                boMeasurementRunning = false;

                int sdwEnd = Environment.TickCount;
                float sdwDifference = (float)(sdwEnd - sdwStart) / (float)1000;
                Program.clLogFile.WriteLine(strLogMessage + sdwDifference.ToString() + "s", LogCategory.Debug); // write float with comma
            }
        }
        
        /// <summary>
        /// Returns the bitmap for a combination of image file, alignment, pushed offset, caption
        /// and icon, creating it on first request: the base image is loaded fresh, the caption
        /// drawn in the medium font and the icon placed by alignment, then the result is cached.
        /// Later requests with an equal id get the same shared instance, drawn in the colour of the
        /// first call, since clTextColor is not part of the id.
        /// </summary>
        public static Bitmap GetGUIInteractionUnitBitmap(GUIInteractionUnitId clGUIInteractionUnitId, Color clTextColor)
        {
            StringFormat drawFormat = new StringFormat();

            // base position for icons
            int sdwPosX = 0;
            int sdwPosY = 0;

            drawFormat.Alignment = clGUIInteractionUnitId.enAlignment;
            drawFormat.LineAlignment = StringAlignment.Center;

            // Look in the dictionary to see if bitmap with this id combination of bitmap, alignment, text and icon already exists
            Bitmap clNewBitmap;

            // found in the dictionary
            if (m_clBitmapDictionary.TryGetValue(clGUIInteractionUnitId, out clNewBitmap))
            {
                // Cache hit: returned as it is, so drawing on it or disposing it would affect
                // every user of that entry.
                return clNewBitmap;
            }
           
            // set the position of the bitmap according to the allignment requested
            switch (clGUIInteractionUnitId.enAlignment)
            {
                // Near, Center and Far place the icon at the left, centre or right icon position;
                // landscape values are (9, -3), (98, -3) and (54, -3) before the pushed offset is
                // added.
                case StringAlignment.Near:                    
                    sdwPosX = csdwIconLeftPosX;
                    sdwPosY = csdwIconLeftPosY;
                    break;                
                case StringAlignment.Center:                    
                    sdwPosX = csdwIconCenterPosX;
                    sdwPosY = csdwSmallControlIconCenterPosY;
                    break;
                case StringAlignment.Far:                    
                    sdwPosX = csdwIconRightPosX;
                    sdwPosY = csdwIconRightPosY;
                    break;
            }
            
            // depending on the Y-offset for the pushed state change the Y-position by this offset
            sdwPosY += clGUIInteractionUnitId.wPushedOffsetY;
            
            // A fresh copy from disk each time, so drawing on it does not touch other cached
            // entries.
            clNewBitmap = clGetBitmap(clGUIInteractionUnitId.strBitmapName);
          
            // The text box starts 18 pixels inside the left border and 15 down plus the pushed
            // offset, is 36 pixels narrower than the inner width and 22 high (52 - 30); a
            // 256-pixel-wide image gives 256 - 6 - 7 - 36 = 207 pixels of width.
            Graphics graphics = Graphics.FromImage(clNewBitmap);
                       
            // set the position for the text, needs to be adjusted in size so it doesn't touch the image even if it is a 2 line text
            // vertically center, which means substract npixels top and bottom for the first and last line            
            Rectangle clRect = new Rectangle(cwFunctionBorderLeft+18, 15 + clGUIInteractionUnitId.wPushedOffsetY, clNewBitmap.Width - cwFunctionBorderLeft - cwFunctionBorderRight - 36, cwFunctionHeight - 30);

                        
            // create the text on the bitmap
            // write text caption centered vertically in the bitmap 
            if (clGUIInteractionUnitId.strCaption != "")
            {
                // An empty caption draws no text; the StringFormat's alignment places the text
                // left, centre or right in the box, centred vertically.
                Font Font = CreateFont(FontSizeAndStyle.Medium);
                graphics.DrawString(clGUIInteractionUnitId.strCaption, Font, new SolidBrush(clTextColor), clRect, drawFormat);
            }
            
            // create icon on the bitmap
            if (clGUIInteractionUnitId.strIconName != "")
            {
                FileStream icoFileStream;

                // A missing icon file throws GUIException before anything is cached, so the next
                // request for that id tries again from scratch.
                if (File.Exists(clGUIInteractionUnitId.strIconName))
                {
                    icoFileStream = new FileStream(clGUIInteractionUnitId.strIconName, FileMode.Open, FileAccess.Read);
                }
                else
                {
                    throw new GUIException("File: " + clGUIInteractionUnitId.strIconName + " not found !");
                }

                Icon ico = new Icon(icoFileStream);
                // The icon is drawn as a square of its own width, at the position chosen from the
                // alignment.
                Rectangle readyIconRect = new Rectangle(sdwPosX, sdwPosY, ico.Width, ico.Width);
                graphics.DrawIcon(ico, readyIconRect);
                icoFileStream.Close();
            }
            
            // create entry in the bitmap dictionary
            m_clBitmapDictionary.Add(clGUIInteractionUnitId, clNewBitmap);
            
            // Cached only after text and icon are drawn, so a failure leaves no half-drawn entry.
            return clNewBitmap;
        }

        /// <summary>
        /// Maps a press on a two-button control to a direction by the half that was hit and the
        /// configured role of the left button. Left half: Down when enButtonFunctionLeft is Off,
        /// otherwise Up; the right half gives the opposite. The split uses integer division, so on
        /// a 225-pixel button X = 112 already counts as the right half. It reads clGeneralSettings,
        /// so it works only after Build.
        /// </summary>
        public static Direction GetDirection(GUIButton clGUIButton, MouseEventArgs e)
        {
            // Get direction from e.X
            Direction enDirection;
            if (e.X < clGUIButton.Width / 2)
            {
                if (GUI.clGeneralSettings.enButtonFunctionLeft == ButtonFunctionLeft.Off) // the function of the left button in a two button view, possible values Up/Off
                {
                    enDirection = Direction.Down;
                }
                else
                {
                    enDirection = Direction.Up;
                }
            }
            else
            {
                if (GUI.clGeneralSettings.enButtonFunctionLeft == ButtonFunctionLeft.Off)
                {
                    enDirection = Direction.Up;
                }
                else
                {
                    enDirection = Direction.Down;
                }
            }

            return enDirection;
        }
        
        /// <summary>
        /// Turns a value into the bytes of the given data point type. The two 8-bit types are
        /// clamped and converted here, unsigned to 0..255 and signed to -128..127, the cast
        /// dropping the fraction toward zero (12.7 gives 12, -3.9 gives -3). All other types are
        /// handed to ConversionCollection.TypeConversion, the percent/angle type by view format;
        /// Time returns null, and an unknown type or format throws GUIException.
        /// </summary>
        public static byte[] abDoublToKnxDpt(double dValue, DataPointTypeValueView enKnxDpt, ViewFormat enViewFormat)
        {
            byte[] abKnxDpt;

            switch (enKnxDpt)
            {
                case DataPointTypeValueView.EightBitUnsignedValue:

                    abKnxDpt = new byte[1];

                    if (dValue > 255) dValue = 255;
                    if (dValue < 0) dValue = 0;

                    abKnxDpt[0] = (byte)dValue;

                    break;

                case DataPointTypeValueView.EightBitSignedValue:
                    abKnxDpt = new byte[1];

                    if (dValue > 127) dValue = 127;
                    if (dValue < -128) dValue = -128;

                    // The cast through SByte keeps the two's complement bit pattern: -1 is stored
                    // as 0xFF and -128 as 0x80.
                    abKnxDpt[0] = (byte)(SByte)dValue;
                    
                    break;

                case DataPointTypeValueView.TwoOctetUnsignedValue:
                    abKnxDpt = ConversionCollection.TypeConversion.abUInt16ToByteArray(dValue);
                    break;

                case DataPointTypeValueView.TwoOctetSignedValue:
                        abKnxDpt = ConversionCollection.TypeConversion.abInt16ToByteArray(dValue);
                        break;

                case DataPointTypeValueView.FourOctetUnsignedValue:
                    abKnxDpt = ConversionCollection.TypeConversion.abInt32ToByteArray(dValue);
                    break;

                case DataPointTypeValueView.FourOctetSignedValue:
                        abKnxDpt = ConversionCollection.TypeConversion.abInt32ToByteArray(dValue);
                        break;

                case DataPointTypeValueView.TwoOctetFloatValue:
                    abKnxDpt = ConversionCollection.TypeConversion.abDoubleToByteArrayEIS5(dValue);
                    break;

                case DataPointTypeValueView.FourOctetFloatValue:
                    abKnxDpt = ConversionCollection.TypeConversion.abDoubleToByteArray(dValue); 
                    break;
                                        
                case DataPointTypeValueView.EightBitPercentAngle:

                    // Only Percent and Degree are accepted for this type; any other view format
                    // throws.
                    switch (enViewFormat)
                    {
                        case ViewFormat.Percent:
                            abKnxDpt = ConversionCollection.TypeConversion.abPercentToByteArray(dValue);
                            break;
                        case ViewFormat.Degree:
                            abKnxDpt = ConversionCollection.TypeConversion.abAngleToByteArray(dValue);
                            break;
                        default:
                            throw new GUIException("Invalid View Format: " + enViewFormat + " in ValueView.GetString !");
                    }
                    break;

                case DataPointTypeValueView.Time:
                    // Time yields null, so callers receive no byte array for it.
                    abKnxDpt = null;

                    break;
                default:
                    throw new GUIException("Invalid Data Point type: " + enKnxDpt + " in ValueView.GetString !");
            }

            

            return abKnxDpt;
        }

        /// <summary>
        /// Inverse of abDoublToKnxDpt: the 8-bit types read the first byte directly, the wider ones
        /// are decoded by ConversionCollection.TypeConversion, and Time always yields 0. The 8-bit
        /// cases read only abValue[0] and ignore any further bytes; an empty array makes them
        /// throw.
        /// </summary>
        public static double dKnxDptToDouble(byte[] abValue, DataPointTypeValueView enKnxDpt, ViewFormat enViewFormat)
        {          
            double dValue; 

            switch (enKnxDpt)
            {
                case DataPointTypeValueView.EightBitUnsignedValue:
                    // 0xFF gives 255 here, while the signed case below turns it into -1.
                    dValue = abValue[0];
                    break;

                case DataPointTypeValueView.EightBitSignedValue:
                    // The SByte cast reinterprets the byte as two's complement: 0x80 gives -128.
                    dValue = (SByte)abValue[0];
                    break;

                case DataPointTypeValueView.TwoOctetUnsignedValue:
                    UInt16 wValue = ConversionCollection.TypeConversion.wByteArrayToUInt16(abValue);
                    dValue = wValue;
                    break;

                case DataPointTypeValueView.TwoOctetSignedValue:
                    Int16 swValue = ConversionCollection.TypeConversion.swByteArrayToInt16(abValue);
                    dValue = swValue;
                    break;

                case DataPointTypeValueView.FourOctetUnsignedValue:
                    UInt32 dwValue = ConversionCollection.TypeConversion.dwByteArrayToUInt32(abValue);
                    dValue = dwValue;
                    break;

                case DataPointTypeValueView.FourOctetSignedValue:
                    Int32 sdwValue = ConversionCollection.TypeConversion.sdwByteArrayToInt32(abValue);
                    dValue = sdwValue;
                    break;

                case DataPointTypeValueView.TwoOctetFloatValue:
                    dValue = ConversionCollection.TypeConversion.dByteArrayEIS5ToDouble(abValue);
                    break;

                case DataPointTypeValueView.FourOctetFloatValue:
                    dValue = ConversionCollection.TypeConversion.dByteArrayToDouble(abValue);
                    break;

                case DataPointTypeValueView.EightBitPercentAngle:
                    switch (enViewFormat)
                    {
                        case ViewFormat.Percent:
                            dValue = ConversionCollection.TypeConversion.dByteToPercent(abValue[0]);
                            break;
                        case ViewFormat.Degree:
                            dValue = ConversionCollection.TypeConversion.dByteToAngle(abValue[0]);
                            break;
                        default:
                            throw new GUIException("Invalid View Format: " + enViewFormat + " in ValueView.GetString !");
                    }
                    break;

                case DataPointTypeValueView.Time:
                    dValue = 0; 
                    break;
                default:
                    throw new GUIException("Invalid Data Point type: " + enKnxDpt + " in ValueView.GetString !");
            }
            
            return dValue;
        }

        /// <summary>
        /// Reads the first four EEPROM bytes as two big-endian 16-bit values: bytes 01 02 03 04
        /// give manufacturer 0x0102 = 258 and application 0x0304 = 772. When abReadBlock throws
        /// NotSupportedException both values are 0; other exceptions pass through.
        /// </summary>
        private static void GetManufacturerCodeAndApplicationId(out ushort wManufacturerCode, out ushort wApplicationId)
        {
            try
            {
                byte[] abData = DeviceSettings.Eeprom.abReadBlock(0, 4);

                wManufacturerCode = (ushort)((abData[0] << 8) + abData[1]);
                wApplicationId = (ushort)((abData[2] << 8) + abData[3]);
            }
            catch (NotSupportedException)
            {
                wManufacturerCode = 0;
                wApplicationId = 0;
            }
        }

        /// <summary>
        /// True when the device's pair equals the given pair, or when the device reports 0 and 0,
        /// which includes the NotSupportedException case, so such a device accepts any pair.
        /// Example: a device reading 258/772 accepts only 258/772.
        /// </summary>
        public static bool boManufacturerCodeAndApplicaitonIdValid(UInt16 wManufactureCode, UInt16 wApplicationId)
        {
            GetManufacturerCodeAndApplicationId(out ushort wLocalManufactureCode, out ushort wLocalApplicationId);

            return ((wLocalManufactureCode == wManufactureCode && wLocalApplicationId == wApplicationId)
                    || // or
                    (wLocalManufactureCode == 0 && wLocalApplicationId == 0));
        }

        /// <summary>
        /// Parses the first line of the file as a byte: "12" gives 12. A line that is not a number,
        /// a value above 255, or no line at all in an empty file makes Byte.Parse throw.
        /// </summary>
        private static byte GetFontSize (string strFileName)
        {
            if (!File.Exists(strFileName))
            {
                throw new GUIException("File " + strFileName + " not found !");
            }

            using (StreamReader clFileReader = new StreamReader(strFileName, Encoding.UTF8))
            {
                string strLine = clFileReader.ReadLine();
                return Byte.Parse(strLine);
            }
        }

        /// <summary>
        /// Returns the first line of the file, without its line break, as the family name; an empty
        /// file gives null.
        /// </summary>
        private static string GetFontName(string strFileName)
        {
            if (!File.Exists(strFileName))
            {
                throw new GUIException("The File: " + strFileName + " does not Exist!");
            }
            using (StreamReader oFileReader = new StreamReader(strFileName, Encoding.UTF8))
            {
                return oFileReader.ReadLine();
            }
        }

        #endregion
    }
}

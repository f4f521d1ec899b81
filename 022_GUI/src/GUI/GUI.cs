/*
 * Keeps the touch panel's screen layout, skin bitmaps, colors, fonts, users and built pages as
 * static state that every form reads. The constructor must run first. It picks the pixel layout
 * for the current display orientation, derives the sizes that depend on it, creates the user and
 * page dictionaries, and loads colors and bitmaps from the skin folders under the base path. Build
 * then walks the configuration twice: once for general settings and users, then to create the page
 * forms, and it returns the start form. The remaining helpers convert data point values to and
 * from byte arrays, cache captioned button bitmaps, check passwords and device identity, and
 * switch the cursor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

using SoundPlaying;
using FileHandling.Logging;
using ConversionCollection;

using Configuration;

namespace GUI
{
    /// <summary>
    /// Every member that holds data is static, so constructing a second instance overwrites all
    /// layout values, images and colors. It also replaces the user and page dictionaries, so pages
    /// built earlier can no longer be reached through clGUIPages.
    /// </summary>
    public class GUI
    {
        #region const
        /// <summary>
        /// Appended to every system bitmap name below. For example, the Home button base name plus
        /// "Released" plus this extension gives the file MainBar\HomeReleased.png.
        /// </summary>
        public static string strSystemBitmapsFileExtension = ".png";
        public static string strPicturesFileExtension = ".jpg";
        /// <summary>
        /// Static field initializers run in textual order, so this base must stay above the fields
        /// that append to it. If it were moved below them, those fields would see null and hold
        /// only their bare subfolder names, such as "Commissioning".
        /// </summary>
        static string m_cstrLoggingBaseDirectory = "\\Application Data\\Eib\\";
        public static string cstrCommissioningBaseDirectory = m_cstrLoggingBaseDirectory + "Commissioning";
        public static string cstrCommissioningDirectory = m_cstrLoggingBaseDirectory + "EtsPlugIn";
        public static string cstrVisualStateInterfaceDirectory = m_cstrLoggingBaseDirectory + "VisualStateInterface";
        public static string cstrAlarmHandlingDirectory = m_cstrLoggingBaseDirectory + "AlarmHandling";
        public static string cstrLogicDirectory = m_cstrLoggingBaseDirectory + "Logic";
        public static string cstrTableManagerBaseDirectory = m_cstrLoggingBaseDirectory + "TableManagement";
        public static string cstrPathGeneralDirectory = m_cstrLoggingBaseDirectory + "BslProg";
        public static string cstrTimerHandlerDirectory = m_cstrLoggingBaseDirectory + "Timing\\TimerHandler";
        public static string cstrPresenceSimulatorDirectory = m_cstrLoggingBaseDirectory + "Timing\\PresenceSimulator";
        public static string cstrLockingDirectory = m_cstrLoggingBaseDirectory + "Locking";
        public static string cstrThermostatDirectory = m_cstrLoggingBaseDirectory + "Thermostat";
        public static string cstrBcuInterfaceDirectory = m_cstrLoggingBaseDirectory + "BcuInterfacing";
        public static string cstrPathDiaShow = "\\Storage Card\\dia";
        public static string cstrDiaShowLogPath = m_cstrLoggingBaseDirectory+"DiaShow";        

        public const ushort cwUserUndefined = UInt16.MaxValue;

        public const string cstrUSBStickSystemName = "Hard Disk";
        public const uint cdwShortLongBorderMs = 3000;

        public static string cstrPathFirmware = "\\Application Data\\Eib\\EtsPlugIn\\msp";
        public static string cstrPathFirmwareOld = "\\Program Files\\ApplicationMsp";
        public static string cstrPathXScaleSwSource = "\\Application Data\\Eib\\EtsPlugIn\\XS";
        public static string cstrPathXScaleSwDestination = "\\Application Data\\Eib\\BootLoading\\XS";

        public static string cstrPathTables = "\\Application Data\\Eib\\EtsPlugIn";
        public static string cstrInternalObjectsTable = "\\Application Data\\Eib\\EtsPlugIn\\tables_i.hex";
        public static string cstrStorageCardBaseDirectory = "\\Storage Card";
        public static string cstrDiaShowDirectory = "\\Storage Card\\dia";
        public static string cstrAdditionalFontDirectory = "\\Storage Card\\font";
        public static string cstrAlarmSoundDirectory = "\\Storage Card\\alarm";
        public static string cstrFTPDownloadDirectory = "\\Storage Card\\Exchange\\Download\\";
        public static string cstrFTPUploadDirectory = "\\Storage Card\\Exchange\\Upload\\";
        public static string cstrFTPDownloadDiaShowDirectory = "\\Storage Card\\Exchange\\dia\\Download\\";
        public static string cstrFTPUploadDiaShowDirectory = "\\Storage Card\\Exchange\\dia\\Upload\\";
        public static string cstrFTPExchangeDirectory = "\\Storage Card\\Exchange\\";
        public static string cstrProgressErrorDirectory = "\\Storage Card\\Exchange\\";
        /// <summary>
        /// Built from the download and upload directories declared above, which must keep coming
        /// first. The result is, for example, \Storage Card\Exchange\Download\Update.txt.
        /// </summary>
        public static string cstrDownloadRequestFile = cstrFTPDownloadDirectory + "Update.txt";
        public static string cstrUploadRequestFile = cstrFTPUploadDirectory + "Upload.txt";
        public static string cstrDiaShowDownloadRequestFile = cstrFTPDownloadDiaShowDirectory + "Update.txt";
        public static string cstrDiaShowUploadRequestFile = cstrFTPUploadDiaShowDirectory + "Upload.txt";
        /// <summary>
        /// These aliases copy the string value once, during static initialization. If the FTP
        /// directory fields are assigned later, these fields keep the old path.
        /// </summary>
        public static string cstrDownloadCommissioningDirectory = cstrFTPDownloadDirectory;
        public static string cstrUploadCommissioningDirectory = cstrFTPUploadDirectory;
        public static string cstrDownloadDiaShowDirectory = cstrFTPDownloadDiaShowDirectory;
        public static string cstrUploadDiaShowDirectory = cstrFTPUploadDiaShowDirectory;   

        /// <summary>
        /// CreateFont uses this name. SetFonts may replace it with the first line of the skin's
        /// FontName.txt.
        /// </summary>
        public static string strFontName = "Verdana";
        /// <summary>
        /// These are defaults only. SetFonts overwrites the small, medium and large sizes with
        /// either the configured values or the fixed 11/13/14.
        /// </summary>
        public static int csdwFontSizeSmall = 11;
        static int m_csdwFontSizeMedium = 13;
        static int m_csdwFontSizeLarge = 14;

        /// <summary>
        /// Placeholders until the constructor runs. It sets 800x480 for landscape and 480x800 for
        /// every other orientation.
        /// </summary>
        public static int cwScreenWidth = 480;
        public static int cwScreenHeight = 480;

        /// <summary>
        /// Must be assigned before a GUI is constructed. Only Landscape selects the landscape
        /// table, and any other value gets the portrait layout.
        /// </summary>
        public static DisplayOrientation enDisplayOrientation;

        #endregion

        #region attributes
        /// <summary>
        /// Environment.TickCount in milliseconds, taken by StartMeasureInterval and read back by
        /// StopMeasureInterval.
        /// </summary>
        public static int sdwStart;
        public static bool boMeasurementRunning = false;

        /// <summary>
        /// Filled by Build from the configuration's GeneralSettings unit; if several are present,
        /// the last one wins. It stays null until then, so Beep(), SetFonts, GetDirection and the
        /// system button captions must not run before Build.
        /// </summary>
        public static GeneralSettings clGeneralSettings;
        /// <summary>
        /// Like the general settings, this holds the last SceneConfiguration unit that Build finds,
        /// or null if there is none.
        /// </summary>
        public static SceneConfiguration clSceneConfiguration;

        public static ImageAttributes clImageAttributes = new ImageAttributes();

        public enum Direction { Up, Down }

        /// <summary>
        /// Symbol slots of a thermostat control (GUIMultiState); a state at or above StateCount is not shown.
        /// </summary>
        public enum StateThermostat : byte { StateStandby, StateDay, StateEmergency, StateNight, StateCount, StateNoState = StateCount }

        public static byte bDisplayBrightness;

        public static bool boInitialized = false;

        /// <summary>
        /// The form that navigation home leads to. It is the page named in the general settings if
        /// that page was built, otherwise the system settings form.
        /// </summary>
        public static BaseForm clNavigationHome;
        /// <summary>
        /// Starts equal to cwUserUndefined (65535), so no user counts as logged in. A successful
        /// password dialog replaces it with the verified user's ID.
        /// </summary>
        public static ushort wCurrentUserId = ushort.MaxValue;
        /// <summary>
        /// Keyed by wUserID. ID 0 is treated as the administrator and must be present, or
        /// boCheckPassword throws on the first protected page.
        /// </summary>
        public static Dictionary<ushort, PasswordUser> clUsers;
        /// <summary>
        /// Caches captioned interaction unit bitmaps by their id. Keys are compared with the custom
        /// EqualityComparer set in the constructor.
        /// </summary>
        static Dictionary<GUIInteractionUnitId, Bitmap> m_clBitmapDictionary;
        /// <summary>
        /// Created on the first protected page access and reused by all later checks, so each check
        /// overwrites the user fields it shows.
        /// </summary>
        static DialogPassword m_clDialogPassword;

        public static string strBasePath;
        public static string strSystemPath;
        /// <summary>
        /// The constructor sets this to an empty string, so every skin path below resolves directly
        /// under strSystemPath.
        /// </summary>
        public static string strActiveColorPath;

        public static string strBaseImage;
        public static string strInteractionUnit;

        public static string strMainBarLine;

        public static string strSymbolPath;
        public static string cstrPicturesPath;

        static string m_strBtnHome;
        static string m_strBtnUp;
        static string m_strBtnNavigationHome;
        /// <summary>
        /// These state suffixes sit between a base name and the extension, for example Up + Locked
        /// + .png gives MainBar\UpLocked.png.
        /// </summary>
        public static string strPushedExtension = "Pushed";
        public static string strReleasedExtension = "Released";
        public static string strLockedExtension = "Locked";
        static string m_strPageCaptionSmallImage;
        static string m_strPageCaptionLargeImage;
        static string m_strPageIndexImage;
        static string m_strBtnBackward;
        static string m_strBtnForward;
        static string m_strBtnSystem;

        /// <summary>
        /// Shortcut base names without state suffix or extension. Callers outside the constructor
        /// append Released or Pushed and the extension themselves.
        /// </summary>
        public static string strBtnShortcutLeft;
        public static string strBtnShortcutMiddle;
        public static string strBtnShortcutRight;
        public static string strBtnShortcutSemiLeft;
        public static string strBtnShortcutSemiRight;
        public static string strBtnShortcutFull;

        static string m_strDialogBtn;
        /// <summary>
        /// File base names for eleven small and eleven large value state images, numbered 0 to 10.
        /// The constructor loads them into aclStateSmall and aclStateLarge at the same index.
        /// </summary>
        static string m_strStateSmall0;
        static string m_strStateSmall1;
        static string m_strStateSmall2;
        static string m_strStateSmall3;
        static string m_strStateSmall4;
        static string m_strStateSmall5;
        static string m_strStateSmall6;
        static string m_strStateSmall7;
        static string m_strStateSmall8;
        static string m_strStateSmall9;
        static string m_strStateSmall10;
        static string m_strStateLarge0;
        static string m_strStateLarge1;
        static string m_strStateLarge2;
        static string m_strStateLarge3;
        static string m_strStateLarge4;
        static string m_strStateLarge5;
        static string m_strStateLarge6;
        static string m_strStateLarge7;
        static string m_strStateLarge8;
        static string m_strStateLarge9;
        static string m_strStateLarge10;

        /// <summary>
        /// Decoded once by the constructor and shared by every form. Anything drawn into one of
        /// these images, as Build does with the system button caption, shows up wherever that image
        /// is used.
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
        public static Bitmap clImageStatusLarge;
        public static Bitmap clImageStatusSmall;
        /// <summary>
        /// Eleven entries, indexed 0 to 10, one per value state image. A larger index throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static Bitmap[] aclStateSmall;
        public static Bitmap[] aclStateLarge;

        /// <summary>
        /// Each color is read from a text file of the form "R,G,B" under the skin's General folder.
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

        /// <summary>
        /// Path of the text file whose first line names the font to use. SetFonts reads it through
        /// GetFontName.
        /// </summary>
        public static string strFontNameFile;
        /// <summary>
        /// One button and two button image base names without extension. Callers append the
        /// extension when they load them.
        /// </summary>
        public static string strBtnOffReleased;
        public static string strBtnOffPushed;
        public static string strBtnOnReleased;
        public static string strBtnOnPushed;
        public static string strBtnOffLocked;
        public static string strBtnOnLocked;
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
        /// These styles stay at the enum default, Regular, until SetFonts assigns the configured or
        /// fixed styles.
        /// </summary>
        static FontStyle m_cenFontStyleSmall;
        static FontStyle m_cenFontStyleMedium;
        static FontStyle m_cenFontStyleLarge;
        #endregion

        #region public

        #region Constructor
        /// <summary>
        /// Sets the screen layout for the current display orientation and loads the colors and system bitmaps.
        /// </summary>
        /// <param name="strBasePath">Base directory of the visualization files</param>
        public GUI(string strBasePath)
        {
            // Any failure while setting up layout, colors or bitmaps, such as a missing skin file,
            // is rethrown as a GUIException with the original exception inside.
            try
            {
                // These sizes are the same for both orientations. The values that differ are set
                // in the branch below.
                cwMainBorderWidth = 16;
                cwMainBorderTop = 29;
                cwMainBorderBottom = 11;
                cwMainBarHeight = 59;
                cwMainBarLinePosX = 16;
                cwHomeButtonPosX = 16;
                csdwTitleHeight = 28;
                cwFunctionHeight = 52;
                cwFunctionLargeHeight = 88;
                cwFunctionBorderTop = 0;
                cwFunctionBorderBottom = 12;
                cwFunctionLargeBorderBottom = 2;
                cwFunctionBorderLeft = 6;
                cwFunctionBorderRight = 7;
                cwMainBarBorderTop = 0;
                cwMainBarBorderBottom = 7;
                cwIconTextPushedOffset = 2;
                cwShortcutHeight = 50;
                cwShortcutBorderTop = 0;
                cwShortcutBorderBottom = 10;
                cwShortcutCaptionBorder = 21;
                csdwBgndOffsetY = -5;
                csdwTextPosY = -5;
                csdwFontOffsetPushedY = 2;
                csdwButtonOffsetX = 0;
                csdwButtonOffsetY = 0;
                csdwIconLeftPosY = -3;
                cwIconWidth = 67;

                // Landscape uses 800x480 with three columns of function windows. Every other
                // orientation uses 480x800 with two columns.
                if (enDisplayOrientation == DisplayOrientation.Landscape)
                {
                    cwScreenWidth = 800;
                    cwScreenHeight = 480;
                    cwMainBarLine1PosY = 35;
                    cwMainBarLine2PosY = 35;
                    cwHomeButtonWidth = 183;
                    cwUpButtonWidth = 65;
                    cwPageCaptionSmallWidth = 197;
                    cwBackwardButtonWidth = 63;
                    cwForwardButtonWidth = 63;
                    cwPageIndexWidth = 75;
                    cwUpButtonPosX = 199;
                    cwPageCaptionPosX = 264;
                    cwPageIndexPosX = 461;
                    cwBackwardButtonPosX = 536;
                    cwForwardButtonPosX = 599;
                    cwSystemButtonPosX = 662;
                    cwFunctionWidth = 243;
                    cwSystemButtonWidth = 116;
                    cwSystemButtonAndBorderWidth = 122;
                    csdwColumnsPerPage = 3;
                    // The column X positions are cwFunctionAndBorderWidth apart: 272 - 16 = 256 =
                    // 243 + 6 + 7.
                    cawFunctionPosX = new int[] { 16, 272, 528 };
                    cwShortcutThirdWidth = 252;
                    cwShortcutSemiWidth = 384;
                    cwShortcutFullWidth = 768;
                    cawShortcutPositionX = new int[] { 16, 274, 526 };
                    cwShortcutPosY = 104;
                    cawShortcutBorderWidth = new int[] { 6, 0, 6 };
                    // Row Y positions are 92 pixels apart. The twelve element layout has one more
                    // row on top (129) than the nine element layout, which starts at 221, and each
                    // array length matches its csdwLinesPerPage.
                    NineElements.cawFunctionPosY = new int[] { 221, 313, 405 };
                    NineElements.csdwLinesPerPage = 3;
                    TwelveElements.cawFunctionPosY = new int[] { 129, 221, 313, 405 };
                    TwelveElements.csdwLinesPerPage = 4;
                    csdwInteractionUnitWidth = 243;
                }
                else
                {
                    cwScreenWidth = 480;
                    cwScreenHeight = 800;
                    cwMainBarLine1PosY = 43;
                    cwMainBarLine2PosY = 109;
                    cwHomeButtonWidth = 196;
                    cwUpButtonWidth = 126;
                    cwPageCaptionSmallWidth = 259;
                    cwBackwardButtonWidth = 60;
                    cwForwardButtonWidth = 66;
                    cwPageIndexWidth = 63;
                    cwUpButtonPosX = 212;
                    cwPageCaptionPosX = 16;
                    cwPageIndexPosX = 275;
                    cwBackwardButtonPosX = 338;
                    cwForwardButtonPosX = 398;
                    cwSystemButtonPosX = 338;
                    cwFunctionWidth = 211;
                    cwSystemButtonWidth = 120;
                    cwSystemButtonAndBorderWidth = 126;
                    csdwColumnsPerPage = 2;
                    // Two columns 224 pixels apart, which is the portrait
                    // cwFunctionAndBorderWidth: 211 + 6 + 7.
                    cawFunctionPosX = new int[] { 16, 240 };
                    cwShortcutThirdWidth = 142;
                    cwShortcutSemiWidth = 224;
                    cwShortcutFullWidth = 448;
                    cawShortcutPositionX = new int[] { 16, 169, 311 };
                    cwShortcutPosY = 224;
                    cawShortcutBorderWidth = new int[] { 11, 0, 11 };
                    // Five rows from 357 to 725 in steps of 92. The twelve element layout adds a
                    // sixth row at 265.
                    NineElements.cawFunctionPosY = new int[] { 357, 449, 541, 633, 725 };
                    NineElements.csdwLinesPerPage = 5;
                    TwelveElements.cawFunctionPosY = new int[] { 265, 357, 449, 541, 633, 725 };
                    TwelveElements.csdwLinesPerPage = 6;
                    csdwInteractionUnitWidth = 211;
                }

                // These values are derived after both branches so they follow the chosen
                // orientation. The main bar width is the screen minus both side borders: 800 - 32
                // = 768 landscape, 480 - 32 = 448 portrait.
                cwMainBarWidth = cwScreenWidth - 2 * cwMainBorderWidth;
                cwMainBarLinePosY = cwMainBorderTop;
                // The large caption covers the small caption, page index, backward and forward
                // buttons. In landscape that is 197 + 75 + 63 + 63 = 398, ending at 264 + 398 =
                // 662, the system button's X. In portrait it is 259 + 63 + 60 + 66 = 448.
                cwPageCaptionLargeWidth = cwPageCaptionSmallWidth + cwPageIndexWidth + cwBackwardButtonWidth + cwForwardButtonWidth;
                cwFunctionsWindowPosX = cwMainBorderWidth;
                cwFunctionWindowWidth = cwMainBarWidth;
                // One function window with its left and right borders: 256 in landscape, 224 in
                // portrait.
                cwFunctionAndBorderWidth = cwFunctionWidth + cwFunctionBorderLeft + cwFunctionBorderRight;
                // Heights including borders: 52 + 0 + 12 = 64 for a function window, 88 + 0 + 2 =
                // 90 for a large one, 59 + 0 + 7 = 66 for the main bar, and 50 + 0 + 10 = 60 for a
                // shortcut.
                cwFunctionAndBorderHeight = cwFunctionHeight + cwFunctionBorderTop + cwFunctionBorderBottom;
                cwFunctionAndBorderLargeHeight = cwFunctionLargeHeight + cwFunctionBorderTop + cwFunctionLargeBorderBottom;
                cwMainBarAndBorderHeight = cwMainBarHeight + cwMainBarBorderTop + cwMainBarBorderBottom;
                cwShortcutAndBorderHeight = cwShortcutHeight + cwShortcutBorderTop + cwShortcutBorderBottom;
                // Horizontal screen center: 400 in landscape, 240 in portrait.
                cwShortcutPositionMiddleX = cwScreenWidth / 2;
                // The function window height runs from the first row down to the bottom border.
                // For nine elements that is 480 - 11 - 221 = 248 in landscape and 800 - 11 - 357 =
                // 432 in portrait. For twelve elements it is 340 and 524.
                NineElements.cwFunctionWindowHeight = cwScreenHeight - cwMainBorderBottom - NineElements.cawFunctionPosY[0];
                TwelveElements.cwFunctionWindowHeight = cwScreenHeight - cwMainBorderBottom - TwelveElements.cawFunctionPosY[0];
                // Text anchors inside a function window: X 9 for plain text, left X 10, right X
                // 11. Y is half the window height plus 4, which is 26 + 4 = 30.
                csdwTextPosX = cwFunctionBorderLeft + 3;
                csdwLeftTextPosX = 4 + cwFunctionBorderLeft;
                csdwLeftTextPosY = cwFunctionHeight / 2 + 4;
                csdwRightTextPosX = 4 + cwFunctionBorderRight;
                csdwButtonTextPosY = csdwLeftTextPosY;
                csdwCenterTextPosX = 4 + cwFunctionBorderRight;
                csdwCenterTextPosY = csdwLeftTextPosY;
                csdwIconLeftPosX = cwFunctionBorderLeft + 3;
                // Integer division is used. In landscape 243 / 2 = 121 and 121 - 67 = 54; in
                // portrait 105 - 67 = 38.
                csdwIconRightPosX = csdwInteractionUnitWidth / 2 - cwIconWidth;
                csdwIconRightPosY = csdwIconLeftPosY;
                // The center icon X is half the unit width minus 29, plus the left border: 121 -
                // 29 + 6 = 98 in landscape, 82 in portrait.
                csdwIconCenterPosX = csdwInteractionUnitWidth / 2 - 29 + cwFunctionBorderLeft;
                csdwSmallControlIconCenterPosY = csdwIconLeftPosY;
                // Large controls center the icon vertically: 88 / 2 - 29 + 0 = 15.
                csdwLargeControlIconCenterPosY = cwFunctionLargeHeight / 2 - 29 + cwFunctionBorderTop;

                // New, empty dictionaries. They must exist before Build adds users and pages and
                // before GetGUIInteractionUnitBitmap caches anything.
                clUsers = new Dictionary<ushort, PasswordUser>();
                m_clBitmapDictionary = new Dictionary<GUIInteractionUnitId, Bitmap>(new EqualityComparer());
                clGUIPages = new Dictionary<int, BaseForm>();

                strActiveColorPath = "";
                GUI.strBasePath = strBasePath;
                // With base path B, the system files live in B\System\, the symbols in
                // B\System\symb\ and the page pictures in B\Page\.
                strSystemPath = strBasePath + "\\System\\";
                strSymbolPath = strSystemPath + "symb\\";
                cstrPicturesPath = strBasePath + "\\Page\\";

                string strColorPath = strSystemPath + strActiveColorPath;

                // strColorPath already ends in a backslash, so names are appended without a
                // separator, as in B\System\Functions\InteractionUnit.
                strInteractionUnit = strColorPath + "Functions\\InteractionUnit";
                strMainBarLine = strColorPath + "MainBar\\Title";
                strBaseImage = strColorPath + "\\bgnd\\Base.png";
                m_strBtnHome = strColorPath + "MainBar\\Home";
                m_strBtnUp = strColorPath + "MainBar\\Up";
                m_strBtnNavigationHome = strColorPath + "\\MainBar\\NavigationHome";
                m_strPageCaptionSmallImage = strColorPath + "MainBar\\PageCaptionSmall";
                m_strPageCaptionLargeImage = strColorPath + "MainBar\\PageCaptionLarge";
                m_strPageIndexImage = strColorPath + "MainBar\\PageIndex";
                m_strBtnBackward = strColorPath + "MainBar\\Backward";
                m_strBtnForward = strColorPath + "MainBar\\Forward";
                m_strBtnSystem = strColorPath + "MainBar\\System";

                strBtnShortcutLeft = strColorPath + "ShortcutBar\\ShortcutLeft";
                strBtnShortcutMiddle = strColorPath + "ShortcutBar\\ShortcutMiddle";
                strBtnShortcutRight = strColorPath + "ShortcutBar\\ShortcutRight";
                strBtnShortcutSemiLeft = strColorPath + "ShortcutBar\\ShortcutSemiLeft";
                strBtnShortcutSemiRight = strColorPath + "ShortcutBar\\ShortcutSemiRight";
                strBtnShortcutFull = strColorPath + "ShortcutBar\\ShortcutFull";
                m_strDialogBtn = strColorPath + "PredefinedFunctions\\Dialog\\DialogButton";

                strBtnOffReleased = strColorPath + "Functions\\OneButton\\BtnOffReleased";
                strBtnOffPushed = strColorPath + "Functions\\OneButton\\BtnOffPushed";
                strBtnOnReleased = strColorPath + "Functions\\OneButton\\BtnOnReleased";
                strBtnOnPushed = strColorPath + "Functions\\OneButton\\BtnOnPushed";
                strBtnOffLocked = strColorPath + "Functions\\OneButton\\BtnOffLocked";
                strBtnOnLocked = strColorPath + "Functions\\OneButton\\BtnOnLocked";

                // Colors are read immediately. A missing or malformed color file aborts
                // construction.
                clColorBackground = clGetColorFromFile(strColorPath + "General\\ColorBackground.txt");
                clColorControlBackground = clGetColorFromFile(strColorPath + "General\\ColorControlBackground.txt");
                clColorTitleBar = clGetColorFromFile(strColorPath + "General\\ColorTitleBar.txt");
                clTextColorMainbar = clGetColorFromFile(strColorPath + "General\\TextColorMainbar.txt");
                clTextColorOffReleased = clGetColorFromFile(strColorPath + "General\\TextColorOffReleased.txt");
                clTextColorOffPushed = clGetColorFromFile(strColorPath + "General\\TextColorOffPushed.txt");
                clTextColorOnReleased = clGetColorFromFile(strColorPath + "General\\TextColorOnReleased.txt");
                clTextColorOnPushed = clGetColorFromFile(strColorPath + "General\\TextColorOnPushed.txt");
                clTextColorStatus = clGetColorFromFile(strColorPath + "General\\TextColorStatus.txt");
                clTextColorTitle = clGetColorFromFile(strColorPath + "General\\TextColorTitle.txt");

                strStatusLarge = strColorPath + "Functions\\StatusLarge";
                strStatusSmall = strColorPath + "Functions\\StatusSmall";

                string strValueStatePath = strColorPath + "Functions\\ValueState\\";
                m_strStateSmall0 = strValueStatePath + "StateSmall0";
                m_strStateSmall1 = strValueStatePath + "StateSmall1";
                m_strStateSmall2 = strValueStatePath + "StateSmall2";
                m_strStateSmall3 = strValueStatePath + "StateSmall3";
                m_strStateSmall4 = strValueStatePath + "StateSmall4";
                m_strStateSmall5 = strValueStatePath + "StateSmall5";
                m_strStateSmall6 = strValueStatePath + "StateSmall6";
                m_strStateSmall7 = strValueStatePath + "StateSmall7";
                m_strStateSmall8 = strValueStatePath + "StateSmall8";
                m_strStateSmall9 = strValueStatePath + "StateSmall9";
                m_strStateSmall10 = strValueStatePath + "StateSmall10";
                m_strStateLarge0 = strValueStatePath + "StateLarge0";
                m_strStateLarge1 = strValueStatePath + "StateLarge1";
                m_strStateLarge2 = strValueStatePath + "StateLarge2";
                m_strStateLarge3 = strValueStatePath + "StateLarge3";
                m_strStateLarge4 = strValueStatePath + "StateLarge4";
                m_strStateLarge5 = strValueStatePath + "StateLarge5";
                m_strStateLarge6 = strValueStatePath + "StateLarge6";
                m_strStateLarge7 = strValueStatePath + "StateLarge7";
                m_strStateLarge8 = strValueStatePath + "StateLarge8";
                m_strStateLarge9 = strValueStatePath + "StateLarge9";
                m_strStateLarge10 = strValueStatePath + "StateLarge10";

                strFontNameFile = strColorPath + "General\\FontName.txt";

                string strTwoButtonPath = strColorPath + "Functions\\TwoButton\\";
                strBtnLeftOffReleased = strTwoButtonPath + "BtnLeftOffReleased";
                strBtnLeftOffPushed = strTwoButtonPath + "BtnLeftOffPushed";
                strBtnLeftOnReleased = strTwoButtonPath + "BtnLeftOnReleased";
                strBtnLeftOnPushed = strTwoButtonPath + "BtnLeftOnPushed";
                strBtnRightOffReleased = strTwoButtonPath + "BtnRightOffReleased";
                strBtnRightOffPushed = strTwoButtonPath + "BtnRightOffPushed";
                strBtnRightOnReleased = strTwoButtonPath + "BtnRightOnReleased";
                strBtnRightOnPushed = strTwoButtonPath + "BtnRightOnPushed";
                strBtnLeftOffLocked = strTwoButtonPath + "BtnLeftOffLocked";
                strBtnLeftOnLocked = strTwoButtonPath + "BtnLeftOnLocked";
                strBtnRightOffLocked = strTwoButtonPath + "BtnRightOffLocked";
                strBtnRightOnLocked = strTwoButtonPath + "BtnRightOnLocked";

                // Every skin bitmap is decoded here. The first missing file throws, and no later
                // image is loaded.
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

                // The value state images are kept in arrays so callers can pick one by index.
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
            catch (Exception clException)
            {
                throw new GUIException("Exception in the GUI constructor", clException);
            }
        }
        #endregion

        /// <summary>
        /// Looks up the size and style for the requested level and creates a new Font for each
        /// call, which the caller owns. Before SetFonts has run, the sizes are 11/13/14 and all
        /// styles are Regular. Any value other than Small, Medium or Large throws a GUIException.
        /// </summary>
        public static Font CreateFont(FontSizeAndStyle enFontSizeAndStyle)
        {
            int sdwFontSize;
            FontStyle cenFontStyle;

            switch (enFontSizeAndStyle)
            {
                case FontSizeAndStyle.Small:
                    sdwFontSize = csdwFontSizeSmall;
                    cenFontStyle = m_cenFontStyleSmall;
                    break;
                case FontSizeAndStyle.Medium:
                    sdwFontSize = m_csdwFontSizeMedium;
                    cenFontStyle = m_cenFontStyleMedium;
                    break;
                case FontSizeAndStyle.Large:
                    sdwFontSize = m_csdwFontSizeLarge;
                    cenFontStyle = m_cenFontStyleLarge;
                    break;
                default:
                    throw new GUIException("Invalid FontSizeAndStyle in GUI.CreateFont: " + enFontSizeAndStyle.ToString());
            }

            Font cenFont;
            cenFont = new Font(strFontName, sdwFontSize, cenFontStyle);
            return cenFont;

        }

        #region Touch behaviour calculations

        #region Build
        /// <summary>
        /// Build GUI element instances from configuration. Create references between the Elements and the EtsToGuiInterface
        /// </summary>
        /// <param name="clConfiguration">Configuration for which the GUI Elements shall be built</param>
        public static Form Build(Config clConfiguration)
        {
            // Requires the constructor to have run, since it fills clUsers and clGUIPages. It
            // returns the start form and leaves the general settings, users, navigation home and
            // page dictionary filled in.
            BaseForm clGUIPage;

            try
            {
                // First pass: read only the settings and user units on generic pages. Fonts and
                // the system settings form depend on these, so they must be known before any page
                // is created.
                foreach (Page clConfigPage in clConfiguration.clPages)
                {
                    if (clConfigPage.enParamDesc == ParamDesc.PageGeneric)
                    {
                        foreach (InteractionUnit clUnit in clConfigPage.clInteractionUnits)
                        {
                            switch (clUnit.enParamDesc)
                            {
                                case ParamDesc.GeneralSettings:
                                    LogText("Read Page GeneralSettings", true);
                                    // Each GeneralSettings unit overwrites the previous one, so
                                    // the last one in the configuration is used.
                                    clGeneralSettings = (GeneralSettings)clUnit;
                                    break;
                                case ParamDesc.PasswordUser:
                                    LogText("Read Page PasswordUser", true);
                                    PasswordUser clPasswordUser;
                                    clPasswordUser = (PasswordUser)clUnit;
                                    // Dictionary.Add throws on a duplicate user ID, which stops
                                    // the build.
                                    clUsers.Add(clPasswordUser.wUserID, clPasswordUser);
                                    break;
                                case ParamDesc.Locking:
                                    // Locking units are only logged here.
                                    LogText("Read Page Locking", true);
                                    break;
                                case ParamDesc.SceneConfiguration:
                                    LogText("Read Page SceneConfiguration", true);
                                    clSceneConfiguration = (SceneConfiguration)clUnit;
                                    break;
                            }
                        }
                    }
                }
                // Without general settings there are no fonts, captions or start page, so the
                // build stops here.
                if (clGeneralSettings == null)
                {
                    throw new GUIException("Error in GUI.Build: No GeneralSettings Block found in the configuration !");
                }
                // SetFonts reads clGeneralSettings, so it must come after the first pass. It also
                // runs before any page is created and before CreateFont draws the captions below.
                SetFonts();
                // Created before the pages so it can serve as the fallback navigation home.
                Program.clFrmSystemSettings = new FrmSystemSettingsFirst();


                // Second pass: function and navigation pages are split into sub pages by
                // BuildPage, while predefined pages each get one specialized form.
                foreach (Page clConfigPage in clConfiguration.clPages)
                {
                    if ((clConfigPage.enParamDesc == ParamDesc.PageFunction) || (clConfigPage.enParamDesc == ParamDesc.PageNavigation))
                    {
                        LogText("Build Page " + clConfigPage.strCaption, true);
                        BuildPage(clConfigPage);
                    }
                    else if (clConfigPage.enParamDesc == ParamDesc.PageFunctionPredefined)
                    {
                        LogText("Build Page " + clConfigPage.strCaption, true);

                        // The first interaction unit of a predefined page decides which form is
                        // built. Such a page therefore needs at least one unit, and any other
                        // first unit type throws.
                        switch (clConfigPage.clInteractionUnits[0].enParamDesc)
                        {
                            case ParamDesc.Thermostat:
                                FrmThermostat clFrmThermostat;
                                clFrmThermostat = new FrmThermostat(clConfigPage);
                                // The page ID becomes the key, so two pages with the same ID make
                                // Add throw.
                                clGUIPages.Add((int)clConfigPage.wPageID, clFrmThermostat);
                                break;
                            case ParamDesc.PresenceSimulationGeneral:
                                FrmPresenceSimulation clFrmPresenceSimulation;
                                clFrmPresenceSimulation = new FrmPresenceSimulation(clConfigPage);
                                clGUIPages.Add((int)clConfigPage.wPageID, clFrmPresenceSimulation);
                                break;
                            case ParamDesc.TimerGeneral:
                                FrmTimeSwitch clFrmTimeSwitch;
                                clFrmTimeSwitch = new FrmTimeSwitch(clConfigPage);
                                clGUIPages.Add((int)clConfigPage.wPageID, clFrmTimeSwitch);
                                break;
                            case ParamDesc.AlarmGeneral:
                                // The proxy is stored globally and also passed to the alarm form,
                                // so both use the same instance.
                                Program.clAlarmHandlerProxy = new AlarmHandlerProxy(clConfigPage);
                                FrmAlarmHandler clFrmAlarmHandler;
                                clFrmAlarmHandler = new FrmAlarmHandler(clConfigPage,Program.clAlarmHandlerProxy);
                                clGUIPages.Add((int)clConfigPage.wPageID, clFrmAlarmHandler);
                                break;
                            default:
                                throw new GUIException("Error in GUI.Build: Unknown Parameter Descriptor " + clConfigPage.clInteractionUnits[0].enParamDesc.ToString());
                        }
                    }
                }

                // The navigation home page ID may name a page that was not built. In that case the
                // system settings form is used instead.
                if (clGUIPages.TryGetValue((int)clGeneralSettings.wNavigationHomePageID, out clGUIPage))
                {
                    clNavigationHome = clGUIPage;
                }
                else
                {
                    clNavigationHome = Program.clFrmSystemSettings;
                }
            }
            catch (ApplicationException clException)
            {
                throw new GUIException("Error in GUI.Build: GUI can not be built !", clException);
            }

            // The system button caption is drawn into the shared released and pushed bitmaps. It
            // therefore appears on every form, and calling Build again draws it a second time.
            Color clColor = clTextColorMainbar;
            Font clFont = CreateFont(FontSizeAndStyle.Medium);

            StringFormat clStringFormat = new StringFormat();
            clStringFormat.Alignment = StringAlignment.Center;
            clStringFormat.LineAlignment = StringAlignment.Center;

            // The text box starts 20 pixels below the main bar's top border and is 59 - 40 = 19
            // pixels high. Its width is the system button width, 116 in landscape and 120 in
            // portrait.
            Rectangle clRectangle = new System.Drawing.Rectangle(
                0,
                cwMainBarBorderTop + 20,
                cwSystemButtonWidth,
                cwMainBarHeight - 40);

            Graphics clGraphics = Graphics.FromImage(clImageBtnSystemReleased);
            clGraphics.DrawString(clGeneralSettings.strCaptionSystemButton, clFont, new SolidBrush(clColor), clRectangle, clStringFormat);

            // The pushed image gets its text 2 pixels lower (Y 22) and in the pushed on color, so
            // the text seems to move when the button is pressed.
            clRectangle = new System.Drawing.Rectangle(
                0,
                cwMainBarBorderTop + csdwFontOffsetPushedY + 20,
                cwSystemButtonWidth,
                cwMainBarHeight - 40);

            clColor = clTextColorOnPushed;
            clGraphics = Graphics.FromImage(clImageBtnSystemPushed);
            clGraphics.DrawString(clGeneralSettings.strCaptionSystemButton, clFont, new SolidBrush(clColor), clRectangle, clStringFormat);

            // A standard page ID of 65535 means no start page is configured. Build then returns
            // the first page the dictionary enumerates, or a commissioning form if no page was
            // built.
            if (clGeneralSettings.wStandardPageID == ushort.MaxValue)
            {
                foreach (BaseForm clPage in clGUIPages.Values)
                {
                    Page clConfigPage = (Page)clPage.Tag;
                    return clPage;
                }

                FrmCommissioning dlgFrmCommissioning = new FrmCommissioning(false,(ushort)0);
                return dlgFrmCommissioning;
            }
            // Otherwise the configured start page must exist. If it is missing, Build throws.
            if (clGUIPages.TryGetValue((int)clGeneralSettings.wStandardPageID, out clGUIPage))
            {
                return clGUIPage;
            }

            throw new GUIException("Error in GUI.Build: Start Page with ID: " + clGeneralSettings.wStandardPageID.ToString() + " not found !");
        }


        public static void BuildPage(Page clConfigPage)
        {
            // The shared element counter restarts at 0 for each configuration page. The GUIPage
            // constructors read it to know which interaction unit comes next.
            BaseForm.wElementNr = 0;
            ushort wSubPageNr = 1;

            // The first sub page is the master. It is the only one stored in clGUIPages, and the
            // other sub pages are reached through its links.
            GUIPage clGUIPage = new GUIPage(clConfigPage, wSubPageNr, null);
            clGUIPage.clConfigurationPage = clConfigPage;
            clGUIPage.Name = clConfigPage.strCaption + "_" + wSubPageNr.ToString();
            GUIPage clCurrentMasterPage = clGUIPage;
            clGUIPage.wSubPageNr = wSubPageNr;
            GUIPage clPreviousPage = clGUIPage;

            clGUIPages.Add((int)clConfigPage.wPageID, clGUIPage);
            // The loop ends only when page construction has raised BaseForm.wElementNr to the
            // number of units. Each pass adds one sub page for the units that are left.
            while (BaseForm.wElementNr < clConfigPage.clInteractionUnits.Count)
            {
                wSubPageNr++;
                clGUIPage = new GUIPage(clConfigPage, wSubPageNr, clCurrentMasterPage);

                clGUIPage.Name = clConfigPage.strCaption + "_" + wSubPageNr.ToString();
                clGUIPage.wSubPageNr = wSubPageNr;
                // Builds a doubly linked chain: each new sub page points back to the previous one
                // and to the master, and the previous one points forward to it.
                clGUIPage.clPreviousSubPage = clPreviousPage;
                clPreviousPage.clNextSubPage = clGUIPage;
                clPreviousPage = clGUIPage;
                clGUIPage.clFirstSubPage = clCurrentMasterPage;
                // The master's count is updated on every pass, so after the loop it equals the
                // last sub page number, for example 3 when three sub pages exist.
                clCurrentMasterPage.sdwNrOfSubPages = wSubPageNr;

                // A sub page builds its main bar controls as soon as it is created. At that moment
                // the master's count equals that sub page's own number.
                clGUIPage.GenerateMainBarControls();
            }
            // The master builds its main bar last, once the total number of sub pages is known.
            clCurrentMasterPage.GenerateMainBarControls();
        }

        #endregion
        #region Measurement
        /// <summary>
        /// Starts a time measurement and writes the given message to the log file
        /// </summary>
        /// <param name="strLogMessage">Message to be logged at the start of the measurement</param>
        /// <param name="boLineFeed">Line feed flag</param>
        public static void StartMeasureInterval(string strLogMessage, bool boLineFeed)
        {
            // A second Start before Stop simply restarts the interval with a new start tick.
            boMeasurementRunning = true;
            sdwStart = Environment.TickCount;
            Program.clLogFile.WriteLine(strLogMessage, LogCategory.Debug);
        }

        /// <summary>
        /// Stops a running time measurement and logs the elapsed time in seconds
        /// </summary>
        /// <param name="strLogMessage">Message to be logged in front of the elapsed time</param>
        /// <param name="boLineFeed">Line feed flag</param>
        public static void StopMeasureInterval(string strLogMessage, bool boLineFeed)
        {
            // Stop without a running measurement logs nothing. After one Stop, the next Stop is
            // silent until Start is called again.
            if (boMeasurementRunning)
            {
                boMeasurementRunning = false;
                int sdwStop = Environment.TickCount;
                // TickCount is in milliseconds, so 1500 ticks are logged as "1.5s". Unchecked int
                // subtraction still gives the right difference across one wraparound of TickCount.
                float fElapsedSeconds = (sdwStop - sdwStart) / 1000f;
                Program.clLogFile.WriteLine(strLogMessage + fElapsedSeconds.ToString() + "s", LogCategory.Debug);
            }
        }
        #endregion
        #region File access

        #region GetBitmap
        /// <summary>
        /// Creates a bitmap from a file
        /// </summary>
        /// <param name="strFileName">Filename with complete path for the file from which shall be read</param>
        /// <returns>Bitmap with the picture which has been read from the file</returns>
        public static Bitmap clGetBitmap(string strFileName)
        {
            // A missing file becomes a GUIException rather than a library exception. The
            // constructor's catch then wraps that again.
            if (!File.Exists(strFileName))
            {
                throw new GUIException("The File: " + strFileName + " does not exist");
            }

            // Read through the file system, which knows the device paths, and decoded from memory.
            Bitmap clBitmap = new Bitmap(new MemoryStream(File.ReadAllBytes(strFileName)));

            // Each call returns a new Bitmap decoded from a byte copy of the file. Drawing into it
            // changes neither the file nor other bitmaps loaded from it.
            return clBitmap;
        }
        #endregion
        #endregion
        #region Beep
        /// <summary>
        /// perform a beep with the given volume
        /// </summary>
        /// <param name="enVolume">Volume to be used to make the beep</param>
        public static void Beep(Volume enVolume)
        {
            // The volume is set before the sound is played, so this beep uses the given level.
            SoundPlayer.VolumeSet(enVolume);
            SoundPlayer.Play(@"\Windows\default.wav");
        }
        /// <summary>
        /// perform a beep with the current setting if beep not disabled
        /// </summary>
        public static void Beep()
        {
            // Depends on Build having set clGeneralSettings. When button feedback is switched off,
            // nothing is played.
            if (clGeneralSettings.boButtonFeedback)
            {
                SoundPlayer.VolumeSet(clGeneralSettings.enButtonFeedbackVolume);
                SoundPlayer.Play(@"\Windows\default.wav");
            }
        }

        #endregion
        #region HomeButtonVerification
        public static bool boVerifyHomeButtons()
        {
            // The manufacturer code from the configuration selects the signature enum value. Three
            // known codes have their own values, and any other code maps to NotFound.
            PictureSignature.PngFileHandler clVerifier = new PictureSignature.PngFileHandler();
            PictureSignature.Manufacturer enManufacturer;
            if (Program.clConfiguration.wManufacturerCode == 0x001E)
            {
                enManufacturer = PictureSignature.Manufacturer.Ixlavik;
            }
            else if (Program.clConfiguration.wManufacturerCode == 0x0064)
            {
                enManufacturer = PictureSignature.Manufacturer.Zallanex;
            }
            else if (Program.clConfiguration.wManufacturerCode == 0x000C)
            {
                enManufacturer = PictureSignature.Manufacturer.Briritor;
            }
            else
            {
                enManufacturer = PictureSignature.Manufacturer.NotFound;
            }
            // Both Home button images, released and pushed, must pass. Because && short-circuits,
            // the pushed image is not checked when the released one fails.
            return clVerifier.boVerifySignature(m_strBtnHome + strReleasedExtension + strSystemBitmapsFileExtension, enManufacturer)
                && clVerifier.boVerifySignature(m_strBtnHome + strPushedExtension + strSystemBitmapsFileExtension, enManufacturer);
        }
        #endregion
        #region CheckPassword
        /// <summary>
        /// Checks if the given user has to enter a password to access the giben page. 
        /// </summary>
        /// <param name="clDestinationPage">Page which shall be accessed</param>
        /// <returns>true, if the user is allowed to access the page. If not, in case of a password error, the password dialog will be dispalyed again. Returns false if the password entering is not OK or the user is no entitled to access this page </returns>
        public static bool boCheckPassword(BaseForm clDestinationPage)
        {
            // No dialog is shown if the page is unprotected, belongs to the current user, or the
            // current user is ID 0, the administrator.
            if (clDestinationPage.boPasswordProtection == false ||
                GUI.wCurrentUserId == clDestinationPage.wUserId ||
                GUI.wCurrentUserId == 0)
            {
                return true;
            }

            // The dialog is created once and kept. Its user fields are reset below before each
            // use.
            if (m_clDialogPassword == null)
            {
                m_clDialogPassword = new DialogPassword("Password");
            }
            PasswordUser clUser;
            // The administrator (ID 0) is always offered as the first user. If that user is
            // missing from the configuration, the check throws instead of showing a dialog.
            if (clUsers.TryGetValue(0, out clUser))
            {
                m_clDialogPassword.clPasswordUser1 = clUser;
                m_clDialogPassword.clPasswordUser2 = null;
            }
            else
            {
                throw new GUIException("Unexpected Error in GUI.boCheckPassword: The Administrator was not found!");
            }

            // The page's own user is offered as the second choice only if it exists and is not the
            // administrator. Otherwise only the administrator can unlock the page.
            if (clUsers.TryGetValue(clDestinationPage.wUserId, out clUser))
            {
                if (clDestinationPage.wUserId != 0)
                {
                    m_clDialogPassword.clPasswordUser2 = clUser;
                }
            }

            // After a successful entry, the verified user stays logged in, so later pages that
            // belong to the same user open without a dialog.
            if (m_clDialogPassword.ShowDialog() == DialogResult.OK)
            {
                wCurrentUserId = m_clDialogPassword.wVerifiedUserId;
                return (true);
            }

            // A cancelled or failed dialog leaves wCurrentUserId unchanged.
            return false;
        }
        #endregion
        public static void ShowWaitCursor()
        {
            // Instance 0 tells LoadCursorW to load a predefined system cursor. The returned handle
            // is then made the current cursor.
            int sdwCursor = LoadCursorW(0, Constants.IDC_WAIT);
            SetCursor(sdwCursor);
        }
        public static void ShowDefaultCursor()
        {
            int sdwCursor = LoadCursorW(0, Constants.IDC_ARROW);
            SetCursor(sdwCursor);
        }

        public static void FreePageMemory(Form clDestinationPage, BaseForm clCurrentPage)
        {
            // Only the current page is touched. Clearing its picture box image releases this
            // page's reference to the displayed bitmap.
            clCurrentPage.clPictureBox.Image = null;
        }
        #endregion
        #endregion

        #region private

        #region External Functions
        /// <summary>
        /// Identifiers of the predefined system cursors.
        /// </summary>
        static class Constants
        {
            /// <summary>
            /// Standard system cursor identifiers: 32512 is the arrow and 32514 the wait cursor.
            /// </summary>
            public const Int32 IDC_ARROW = 32512;
            public const Int32 IDC_WAIT = 32514;
        }

        /// <summary>
        /// Platform invoke into the Windows CE core library, which provides the cursor functions.
        /// </summary>
        [DllImport("coredll.dll")]
        static extern int LoadCursorW(Int32 sdwInstance, Int32 sdwCursorName);

        [DllImport("coredll.dll")]
        static extern int SetCursor(Int32 sdwCursor);
        #endregion

        #region SetFonts
        /// <summary>
        /// Read Fonts from files
        /// </summary>
        static void SetFonts()
        {
            Font clFont;

            // With the extended character set, sizes and styles come from the general settings.
            // The font file is read only if the current font name cannot be created.
            if (clGeneralSettings.boCharacterSetExtended)
            {
                csdwFontSizeSmall = clGeneralSettings.bSmallFontSize;
                m_csdwFontSizeMedium = clGeneralSettings.bMiddleFontSize;
                m_csdwFontSizeLarge = clGeneralSettings.bLargeFontSize;
                m_cenFontStyleSmall = clGeneralSettings.enSmallFontStyle;
                m_cenFontStyleMedium = clGeneralSettings.enMiddleFontStyle;
                m_cenFontStyleLarge = clGeneralSettings.enLargeFontStyle;

                // This probe font uses the current strFontName. A different Name on the created
                // font means that family was not found, so the name is then read from the skin
                // file.
                clFont = CreateFont(FontSizeAndStyle.Small);

                if (clFont.Name != strFontName)
                {
                    strFontName = GetFontName(strFontNameFile);
                }
            }
            else
            {
                // Without the extended character set, the fixed sizes 11/13/14 are used with bold
                // small text. The font name always comes from the skin file.
                csdwFontSizeSmall = 11;
                m_csdwFontSizeMedium = 13;
                m_csdwFontSizeLarge = 14;
                m_cenFontStyleSmall = FontStyle.Bold;
                m_cenFontStyleMedium = FontStyle.Regular;
                m_cenFontStyleLarge = FontStyle.Regular;

                strFontName = GetFontName(strFontNameFile);
            }
            // Final check for both branches: if the chosen name still yields a font with another
            // Name, the font is treated as not installed and the build stops.
            clFont = CreateFont(FontSizeAndStyle.Small);
            if (clFont.Name != strFontName)
            {
                throw new GUIException("Font " + strFontName + " is not installed ! File not found: " + strFontNameFile);
            }
        }

        /// <summary>
        /// Reads the whole file and expects "R,G,B". For example, "255,128,0" gives an opaque
        /// orange, because FromArgb with three values sets alpha to 255.
        /// </summary>
        static Color clGetColorFromFile(string strColorFile)
        {
            string strColorArgb;
            string[] astrColorArgb = new string[3];
            Color clColor;

            if (!File.Exists(strColorFile))
            {
                throw new GUIException("The File: " + strColorFile + " does not exist!");
            }

            using (StreamReader clFileReader = new StreamReader(strColorFile, Encoding.UTF8))
            {
                strColorArgb = clFileReader.ReadToEnd();
                // Fewer than three parts make the indexing below throw IndexOutOfRangeException. A
                // non-numeric part makes Int32.Parse throw FormatException.
                astrColorArgb = strColorArgb.Split(',');

                // Int32.Parse allows whitespace around a number, so a trailing line break after
                // the blue value is accepted. A value outside 0 to 255 makes FromArgb throw
                // ArgumentException.
                clColor = Color.FromArgb(Int32.Parse(astrColorArgb[0]), Int32.Parse(astrColorArgb[1]), Int32.Parse(astrColorArgb[2]));
            }

            return clColor;

        }
        #endregion

        /// <summary>
        /// Progress messages go to the startup window, so Build can only run while
        /// Program.clStartUpWindow is set.
        /// </summary>
        static void LogText(string strText, bool boLineFeed)
        {
            Program.clStartUpWindow.LogText(strText, boLineFeed);
        }
        #endregion

        #region 6 Elements

        #region const
        /// <summary>
        /// All layout fields in this region are zero or null until the constructor fills them for
        /// the current orientation.
        /// </summary>
        public static int cwMainBorderWidth;
        public static int cwMainBorderTop;
        public static int cwMainBorderBottom;
        /// <summary>
        /// Width of Mainbar in Normal Orientation: 768 Pixel; Rotated Orientation: 448 Pixel
        /// </summary>
        public static int cwMainBarWidth;
        /// <summary>
        /// Height of Mainbar: 59 Pixel
        /// </summary>
        public static int cwMainBarHeight;
        public static int cwMainBarLinePosX;
        public static int cwMainBarLinePosY;
        /// <summary>
        /// The two main bar line rows share Y 35 in landscape but are 43 and 109 in portrait, where
        /// the main bar is split over two lines.
        /// </summary>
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
        /// <summary>
        /// Width of a functional window in a 2 Elements GUI: in a 4 Element GUI - minus the left and the right border: 256 - 13 = 243 Pixel
        /// </summary>
        public static int cwFunctionWidth;
        /// <summary>
        /// Height of a functional window: 52
        /// </summary>
        public static int cwFunctionHeight;
        /// <summary>
        /// Height of a large control window, 88 pixels, against 52 for a normal one. It is used in
        /// cwFunctionAndBorderLargeHeight and csdwLargeControlIconCenterPosY.
        /// </summary>
        public static int cwFunctionLargeHeight;
        public static int cwFunctionBorderTop;
        public static int cwFunctionBorderBottom;
        public static int cwFunctionLargeBorderBottom;
        public static int cwSystemButtonWidth;
        public static int cwSystemButtonAndBorderWidth;
        public static int cwFunctionBorderLeft;
        public static int cwFunctionBorderRight;
        public static int cwMainBarBorderTop;
        public static int cwMainBarBorderBottom;
        public static int cwIconTextPushedOffset;
        public static int cwFunctionAndBorderWidth;
        public static int cwFunctionAndBorderHeight;
        public static int cwFunctionAndBorderLargeHeight;
        public static int cwMainBarAndBorderHeight;
        /// <summary>
        /// number of Functional Windows per page in x-axis
        /// </summary>
        public static int csdwColumnsPerPage;
        /// <summary>
        /// One X position per column. The array length equals csdwColumnsPerPage: three in
        /// landscape, two in portrait.
        /// </summary>
        public static int[] cawFunctionPosX;

        public static int cwShortcutThirdWidth;
        public static int cwShortcutSemiWidth;

        public static int cwShortcutFullWidth;
        public static int cwShortcutHeight;
        public static int cwShortcutBorderTop;
        public static int cwShortcutBorderBottom;
        public static int cwShortcutAndBorderHeight;
        /// <summary>
        /// X positions of the left, middle and right shortcut slots. cawShortcutBorderWidth holds
        /// each slot's border, with 0 for the middle one.
        /// </summary>
        public static int[] cawShortcutPositionX;
        public static int cwShortcutPositionMiddleX;
        public static int cwShortcutPosY;
        public static int cwShortcutCaptionBorder;
        public static int[] cawShortcutBorderWidth;

        public static int csdwBgndOffsetY;
        public static int csdwTextPosX;
        public static int csdwTextPosY;
        public static int csdwLeftTextPosX;
        public static int csdwLeftTextPosY;
        public static int csdwFontOffsetPushedY;
        public static int csdwInteractionUnitWidth;
        public static int csdwRightTextPosX;
        public static int csdwButtonTextPosY;
        public static int csdwCenterTextPosX;
        public static int csdwCenterTextPosY;
        public static int csdwButtonOffsetX;
        public static int csdwButtonOffsetY;
        public static int csdwIconLeftPosX;
        public static int csdwIconLeftPosY;
        public static int cwIconWidth;
        public static int csdwIconRightPosX;
        public static int csdwIconRightPosY;
        public static int csdwIconCenterPosX;
        public static int csdwSmallControlIconCenterPosY;
        public static int csdwLargeControlIconCenterPosY;
        #endregion
        #region 9 Elements
        /// <summary>
        /// Row positions for the nine element page layout. cawFunctionPosY has one entry per line,
        /// and its length equals csdwLinesPerPage.
        /// </summary>
        public static class NineElements
        {
            public static int[] cawFunctionPosY;
            public static int cwFunctionWindowHeight;
            public static int csdwLinesPerPage;
        }

        #endregion
        #region 12 Elements
        /// <summary>
        /// The twelve element layout works the same way with one extra top row. Its window is
        /// therefore taller than the nine element one.
        /// </summary>
        public static class TwelveElements
        {
            public static int[] cawFunctionPosY;
            public static int cwFunctionWindowHeight;
            public static int csdwLinesPerPage; 
        }

        #endregion
        #endregion

        /// <summary>
        /// Keyed by configuration page ID. The value is the master sub page of a generated page or
        /// the single form of a predefined page.
        /// </summary>
        public static Dictionary<int, BaseForm> clGUIPages;
        
        #region Tools
        /// <summary>
        /// Returns a skin bitmap with the caption and optional icon drawn in. Results are cached by
        /// id, so each distinct id is loaded and drawn only once.
        /// </summary>
        public static Bitmap GetGUIInteractionUnitBitmap(GUIInteractionUnitId clGUIInteractionUnitId, Color clTextColor)
        {

            StringFormat cenStringFormat = new StringFormat();
            Rectangle clRectangle;

            int sdwIconPosX = 0;
            int sdwIconPosY = 0;

            cenStringFormat.Alignment = clGUIInteractionUnitId.enAlignment;
            cenStringFormat.LineAlignment = StringAlignment.Center;

            // A cache hit returns the same Bitmap instance every time. The text color is not part
            // of the key, so a later call with an equal id gets the image drawn in the first
            // call's color.
            if (m_clBitmapDictionary.TryGetValue(clGUIInteractionUnitId, out Bitmap clBitmap))
            {
                return clBitmap;
            }

            // The icon sits left, centered or right in the unit, depending on the caption
            // alignment.
            switch (clGUIInteractionUnitId.enAlignment)
            {
                case StringAlignment.Near:
                    sdwIconPosX = csdwIconLeftPosX;
                    sdwIconPosY = csdwIconLeftPosY;
                    break;
                case StringAlignment.Center:
                    sdwIconPosX = csdwIconCenterPosX;
                    sdwIconPosY = csdwSmallControlIconCenterPosY;
                    break;
                case StringAlignment.Far:
                    sdwIconPosX = csdwIconRightPosX;
                    sdwIconPosY = csdwIconRightPosY;
                    break;
            }

            // A pushed id moves the icon down by wPushedOffsetY, and the caption rectangle below
            // moves by the same amount.
            sdwIconPosY += clGUIInteractionUnitId.wPushedOffsetY;

            clBitmap = clGetBitmap(clGUIInteractionUnitId.strBitmapName);
            Graphics clGraphics = Graphics.FromImage(clBitmap);
            // The caption box is inset by the left border, 3 and 15 pixels. With a 243 pixel wide
            // bitmap it starts at X 24 and is 243 - 6 - 7 - 6 - 30 = 194 wide and 52 - 30 = 22
            // high.
            clRectangle = new Rectangle(cwFunctionBorderLeft + 3 + 15, 15 + clGUIInteractionUnitId.wPushedOffsetY, clBitmap.Width - cwFunctionBorderLeft - cwFunctionBorderRight - 6 - 30, cwFunctionHeight - 30);

            // An empty caption draws no text, so the image shows only the skin and any icon.
            if (clGUIInteractionUnitId.strCaption != "")
            {
                Font clFont = CreateFont(FontSizeAndStyle.Medium);
                clGraphics.DrawString(clGUIInteractionUnitId.strCaption, clFont, new SolidBrush(clTextColor), clRectangle, cenStringFormat);
            }
            // An icon is drawn only if a name is given. The named file must exist, or a
            // GUIException is thrown before anything is cached.
            if (clGUIInteractionUnitId.strIconName != "")
            {
                FileStream clStream;
                if (File.Exists(clGUIInteractionUnitId.strIconName))
                {
                    clStream = new FileStream(clGUIInteractionUnitId.strIconName, FileMode.Open, FileAccess.Read);
                }
                else
                {
                    throw new GUIException("File: " + clGUIInteractionUnitId.strIconName + " not found !");
                }
                Icon clIcon = new Icon(clStream);
                clGraphics.DrawIcon(clIcon, sdwIconPosX, sdwIconPosY);
                clStream.Close();
            }         
            // The bitmap is cached only after drawing, so a failure above leaves no half drawn
            // entry.
            m_clBitmapDictionary.Add(clGUIInteractionUnitId, clBitmap);
            return clBitmap;

        }

        public static GUI.Direction GetDirection(GUIButton clGUIButton, MouseEventArgs e)
        {
            
        
            // The button is split at half its width. With a width of 243, X 100 falls in the left
            // half because 100 < 121.
            if (e.X < clGUIButton.Width / 2)
            {
                // With the left function set to Off, the left half steps down and the right half
                // steps up. Every other setting swaps the two.
                if(clGeneralSettings.enButtonFunctionLeft==Configuration.ButtonFunctionLeft.Off){
                    return (GUI.Direction.Down);
                }
                else                    
                {
                    return(GUI.Direction.Up);
                }                
            }
            else                    
            {
                if(clGeneralSettings.enButtonFunctionLeft==Configuration.ButtonFunctionLeft.Off)
                {
                    return(GUI.Direction.Up);
                }
                else
                {
                    return(GUI.Direction.Down);
                }
            }
        }
        #endregion
        #region BitmapManager
        public static byte[] abDoublToKnxDpt(double dValue, Configuration.DataPointTypeValueView enKnxDpt, Configuration.ViewFormat enViewFormat)
        {
            byte[] abValue;
            switch (enKnxDpt)
            {
                // The value is clamped to the range of the target type before the cast. For
                // example, 300 becomes 255 and -5 becomes 0.
                case Configuration.DataPointTypeValueView.EightBitUnsignedValue:
                    abValue = new byte[1];
                    if (dValue > Byte.MaxValue)
                    {
                        dValue = Byte.MaxValue;
                    }
                    if (dValue < Byte.MinValue)
                    {
                        dValue = Byte.MinValue;
                    }
                    // The cast drops the fraction, so 12.7 is sent as 12.
                    abValue[0] = (byte)dValue;
                    break;
                case Configuration.DataPointTypeValueView.EightBitSignedValue:
                    abValue = new byte[1];
                    if (dValue > SByte.MaxValue)
                    {
                        dValue = SByte.MaxValue;
                    }
                    if (dValue < SByte.MinValue)
                    {
                        dValue = SByte.MinValue;
                    }
                    // The value is clamped to -128 to 127 and then stored as two's complement, so
                    // -1 becomes 0xFF.
                    abValue[0] = (byte)((sbyte)dValue);
                    break;
                case Configuration.DataPointTypeValueView.TwoOctetUnsignedValue:
                    // Wider and floating point types are encoded by the TypeConversion helpers.
                    abValue = TypeConversion.abUInt16ToByteArray(dValue);
                    break;
                case Configuration.DataPointTypeValueView.TwoOctetSignedValue:
                    abValue = TypeConversion.abInt16ToByteArray(dValue);
                    break;
                case Configuration.DataPointTypeValueView.FourOctetUnsignedValue:
                    abValue = TypeConversion.abInt32ToByteArray(dValue);
                    break;
                case Configuration.DataPointTypeValueView.FourOctetSignedValue:
                    abValue = TypeConversion.abInt32ToByteArray(dValue);
                    break;
                case Configuration.DataPointTypeValueView.TwoOctetFloatValue:
                    abValue = TypeConversion.abDoubleToByteArrayEIS5(dValue);
                    break;
                case Configuration.DataPointTypeValueView.FourOctetFloatValue:
                    abValue = TypeConversion.abDoubleToByteArray(dValue);
                    break;
                case Configuration.DataPointTypeValueView.EightBitPercentAngle:
                    // A one byte percent or angle value is scaled according to the view format.
                    // Any other format throws.
                    switch (enViewFormat)
                    {
                        case Configuration.ViewFormat.Percent:
                            abValue = TypeConversion.abPercentToByteArray(dValue);
                            break;
                        case Configuration.ViewFormat.Degree:
                            abValue = TypeConversion.abAngleToByteArray(dValue);
                            break;
                        default:
                            throw new GUIException("Invalid View Format: " + enViewFormat + " in ValueView.GetString !");
                    }
                    break;
                case Configuration.DataPointTypeValueView.Time:
                    // Time values produce no bytes. Callers get null and must handle it.
                    abValue = null;
                    break;
                default:
                    throw new GUIException("Invalid Data Point type: " + enKnxDpt + " in ValueView.GetString !");
            }
            return abValue;
        }

        /// <summary>
        /// Reverses abDoublToKnxDpt for the same data point type and view format. Single byte types
        /// read only abValue[0], so an empty array throws IndexOutOfRangeException.
        /// </summary>
        public static double dKnxDptToDouble(byte[] abValue, Configuration.DataPointTypeValueView enKnxDpt, Configuration.ViewFormat enViewFormat)
        {
            double dValue;
            int sdwValue;
            uint dwValue;
            switch (enKnxDpt)
            {
                case Configuration.DataPointTypeValueView.EightBitUnsignedValue:
                    dValue = abValue[0];
                    break;
                case Configuration.DataPointTypeValueView.EightBitSignedValue:
                    // The byte is reinterpreted as signed, so 0xFF reads as -1.
                    dValue = (sbyte)abValue[0];
                    break;
                case Configuration.DataPointTypeValueView.TwoOctetUnsignedValue:
                    UInt16 wValue;
                    wValue = TypeConversion.wByteArrayToUInt16(abValue);
                    dValue = wValue;
                    break;
                case Configuration.DataPointTypeValueView.TwoOctetSignedValue:
                    short swValue;
                    swValue = TypeConversion.swByteArrayToInt16(abValue);
                    dValue = swValue;
                    break;
                case Configuration.DataPointTypeValueView.FourOctetUnsignedValue:
                    dwValue = TypeConversion.dwByteArrayToUInt32(abValue);
                    dValue = dwValue;
                    break;
                case Configuration.DataPointTypeValueView.FourOctetSignedValue:
                    sdwValue = TypeConversion.sdwByteArrayToInt32(abValue);
                    dValue = sdwValue;
                    break;
                case Configuration.DataPointTypeValueView.TwoOctetFloatValue:
                    dValue = TypeConversion.dByteArrayEIS5ToDouble(abValue);
                    break;
                case Configuration.DataPointTypeValueView.FourOctetFloatValue:
                    dValue = TypeConversion.dByteArrayToDouble(abValue);
                    break;
                case Configuration.DataPointTypeValueView.EightBitPercentAngle:
                    switch (enViewFormat)
                    {
                        case Configuration.ViewFormat.Percent:
                            dValue = TypeConversion.dByteToPercent(abValue[0]);
                            break;
                        case Configuration.ViewFormat.Degree:
                            dValue = TypeConversion.dByteToAngle(abValue[0]);
                            break;
                        default:
                            throw new GUIException("Invalid View Format: " + enViewFormat + " in ValueView.GetString !");
                    }
                    break;
                case Configuration.DataPointTypeValueView.Time:
                    // Time values always map to 0.
                    dValue = 0;
                    break;
                default:
                    throw new GUIException("Invalid Data Point type: " + enKnxDpt + " in ValueView.GetString !");
            }
            return dValue;
        }

        #endregion

        #region ManufacturerCodeApplicationId
        /// <summary>
        /// Reads the first four EEPROM bytes as two big-endian 16-bit values. For example, bytes 01
        /// 02 03 04 give 0x0102 and 0x0304.
        /// </summary>
        static void GetManufacturerCodeAndApplicationId(out ushort wManufacturerCode, out ushort wApplicationId)
        {
            try
            {
                byte[] abParameterSet = DeviceSettings.Eeprom.abReadBlock(0, 4);
                wManufacturerCode = (ushort)((abParameterSet[0] << 8) + abParameterSet[1]);
                wApplicationId = (ushort)((abParameterSet[2] << 8) + abParameterSet[3]);
            }
            catch (NotSupportedException) // if there is no device file, probably not on the device, do not check
            {
                // Both values are reported as 0 in this case.
                // boManufacturerCodeAndApplicaitonIdValid accepts 0/0 as a valid pair.
                wManufacturerCode = 0x0000;
                wApplicationId = 0x0000;
            }
        }
        /// <summary>
        /// Compares the given pair with the EEPROM pair.
        /// </summary>
        public static bool boManufacturerCodeAndApplicaitonIdValid(ushort wManufactureCode, ushort wApplicationId)
        {
            ushort wManufacturerCodeFlash;
            ushort wApplicationIdFlash;
            GetManufacturerCodeAndApplicationId(out wManufacturerCodeFlash, out wApplicationIdFlash);

            // && binds tighter than ||, so the result is true when both values match, or when the
            // EEPROM reads 0 and 0 regardless of the arguments.
            return ((wManufacturerCodeFlash == wManufactureCode)
                && (wApplicationIdFlash == wApplicationId) || (wManufacturerCodeFlash == 0x0000) && (wApplicationIdFlash == 0x0000));
        }
        #endregion

        #region XML Read
        /// <summary>
        /// Parses the first line of the file as a byte. A missing file throws GUIException, and
        /// text outside 0 to 255 throws from Byte.Parse.
        /// </summary>
        static byte GetFontSize(string strFileName)
        {
            string strFontSize;
            byte bFontSize;

            StreamReader clFileReader;
            if (File.Exists(strFileName))
            {
                clFileReader = new StreamReader(strFileName, Encoding.UTF8);

            }
            else
            {
                throw new GUIException("File " + strFileName + " not found !");
            }

            using (clFileReader)
            {
                strFontSize = clFileReader.ReadLine();

                bFontSize = Byte.Parse(strFontSize);
            }

            return bFontSize;
        }

        /// <summary>
        /// Returns the first line of the file as the font name. An empty file gives null, which
        /// SetFonts then fails to match against the created font.
        /// </summary>
        static string GetFontName(string strFileName)
        {
            string strFontName;

            if (!File.Exists(strFileName))
            {
                throw new GUIException("The File: " + strFileName + " does not Exist!");
            }

            using (StreamReader clFileReader = new StreamReader(strFileName, Encoding.UTF8))
            {
                strFontName = clFileReader.ReadLine();
            }

            return strFontName;
        }

        #endregion
    }
}

/*
 * Reads the general panel settings of a GeneralSettings element from a binary image and decides
 * which of its properties and communication objects the editor shows. LoadFromImage pulls values
 * from the LoadImageContext in one fixed sequence. Depending on ctxt.Version, some blocks are
 * included, some are skipped, and some are read in a different order. It ends by handing the
 * reserved-area sizes to ReadCommunicationObjects. IsPropertyVisible and
 * IsCommunicationObjectVisible then derive visibility from the loaded state, hiding entries whose
 * controlling setting disables them. CheckOkToDeleteAssociations applies matching conditions to a
 * pending property change, and FilterEnumValues removes the zero StandByTimeout value that
 * LoadFromImage also replaces in old images.
 */
using System;
using System.Collections;

using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
  public partial class GeneralSettings : Element
  {
    #region Image conversion
    /// <summary>
    /// Every read consumes the next item of the element data, so the order of the calls below is
    /// the image layout itself: moving, adding or removing a read shifts every later value. Version
    /// checks decide which items an image of a given version contains. Properties in a block the
    /// version excludes keep whatever value they had before the call.
    /// </summary>
    public override void LoadFromImage(LoadImageContext ctxt)
    {

      // General
      Caption = ctxt.ReadElementDataTextRef();
      NavigationHomePageID = ctxt.ReadElementDataPageRef();
      StandardPageID = ctxt.ReadElementDataPageRef();
      // The word is cast to short, so a stored value above 32767 wraps to a negative number; for
      // example 0xFFFF loads as -1.
      ColorScheme = (short)ctxt.ReadElementDataWord();
      Language = ctxt.ReadElementDataLanguageRef();
      LanguageRuntimeChangeable = ctxt.ReadElementDataBool();

      // FTP settings exist only in images of version 512 or higher. The second bool is stored
      // straight into the field m_boFTPTransfer rather than through a property.
      if (ctxt.Version >= 512)
      {
        EnableFTPTransfer = ctxt.ReadElementDataBool();
        m_boFTPTransfer = ctxt.ReadElementDataBool();
        FTPUser = ctxt.ReadElementDataTextRef();
        FTPPassword = ctxt.ReadElementDataTextRef();
        FTPHost = ctxt.ReadElementDataTextRef();
        FTPPort = ctxt.ReadElementDataTextRef();
      }

      // The character set, font file and the three font size/style pairs are present only from
      // version 262 on.
      if (ctxt.Version >= 262)
      {
        // Each of these settings occupies a single byte, so a size is limited to 0 through 255 and
        // a style or character set is whatever enum value that byte maps to.
        CharacterSetExtended = (CharacterSet)ctxt.ReadElementDataByte();

        if (ctxt.Version >= 512)
        {
          FontFile = ctxt.ReadElementDataTextRef();
        }
        else
        {
          // Images below 512 still hold a text reference in this slot. It is read and dropped so
          // the following reads stay aligned, and FontFile keeps its current value.
          ctxt.ReadElementDataTextRef();
        }

        // The external font file is read only for the extended character set with a FontFile that
        // is non-null and not empty. FontFile is cast to ResourceRef for the null test before
        // IsEmpty is touched.
        if (CharacterSetExtended == CharacterSet.Extended && (ResourceRef)FontFile != null && FontFile.IsEmpty == false)
        {
          // The reference is resolved to its text through the device's TextResourceManager, with
          // UInt16.MinValue (0) as the second argument. The resulting text serves as the font's
          // file name.
          string strFileName = ctxt.Root.Device.TextResourceManager.GetText(FontFile, UInt16.MinValue);
          // A leading "$Invisible$" marker is removed before the file is opened, so
          // "$Invisible$myfont.ttf" is read from "font\myfont.ttf".
          if (strFileName.StartsWith("$Invisible$"))
          {
            strFileName = strFileName.Substring("$Invisible$".Length);
          }

          FontFileData = ctxt.ReadExternalFile("font\\" + strFileName);
        }

        SmallFontSize = ctxt.ReadElementDataByte();
        SmallFontStyle = (FontStyle)ctxt.ReadElementDataByte();
        MiddleFontSize = ctxt.ReadElementDataByte();
        MiddleFontStyle = (FontStyle)ctxt.ReadElementDataByte();
        LargeFontSize = ctxt.ReadElementDataByte();
        LargeFontStyle = (FontStyle)ctxt.ReadElementDataByte();
      }

      Orientation = (Orientation)ctxt.ReadElementDataByte();

      // Helligkeit
      BrightnessActive = ctxt.ReadElementDataByte();

      // Stand-By
      if (ctxt.Version >= 260)
      {
        // From version 260 on, the three stand-by bytes are stored as mode, timeout, brightness.
        // Older images store them in the reverse order, handled in the else branch.
        StandByMode = (StandByMode)ctxt.ReadElementDataByte();
        StandByTimeout = (StandByTimeout)ctxt.ReadElementDataByte();
        BrightnessStandBy = ctxt.ReadElementDataByte();
      }
      else
      {
        BrightnessStandBy = ctxt.ReadElementDataByte();
        StandByTimeout = (StandByTimeout)ctxt.ReadElementDataByte();
        StandByMode = (StandByMode)ctxt.ReadElementDataByte();

        // In old images a timeout byte of 0 overrides whatever mode byte was stored. For example,
        // a stored mode of StaticPicture with timeout 0 loads as NoStandBy with After5Minutes.
        // FilterEnumValues keeps the 0 value out of the editor, so it cannot be chosen again.
        if ((byte)StandByTimeout == 0)
        {
          StandByMode = StandByMode.NoStandBy;
          StandByTimeout = StandByTimeout.After5Minutes;
        }
      }

      // The stand-by picture is read as a slideshow image reference, not as a text reference.
      StandByPicture = ctxt.ReadElementDataSlideshowImgRef();
      StandByPictureChangeDelay = ctxt.ReadElementDataByte();
      WakeUp = ctxt.ReadElementDataBool();
      WakeUpLockable = ctxt.ReadElementDataBool();
      // The word is read only to move past it, and its value is discarded.
      ctxt.ReadElementDataWord();   // Debug information

      // Prasenz
      Presence = (Presence)ctxt.ReadElementDataByte();
      // The lock flag is read unconditionally, even when Presence is Inactive; only the editor
      // hides it.
      PresenceLockable = ctxt.ReadElementDataBool();
      ctxt.ReadElementDataWord();   // Debug information

      // Display stand-by and night reduction bytes exist from version 512, but the night
      // brightness byte only from 513, so a version 512 image leaves BrightnessNightReduction
      // unchanged.
      if (ctxt.Version >= 512)
      {
        // Stand-By
        DisplayStandByMode = (DisplayStandByOff)ctxt.ReadElementDataByte();

        // Night Reduction
        NightReduction = (NightReduction)ctxt.ReadElementDataByte();

        if (ctxt.Version >= 513)
        {
          BrightnessNightReduction = ctxt.ReadElementDataByte();
        }
      }

      // Bedientongeber
      ButtonFeedback = ctxt.ReadElementDataBool();
      // Like the presence lock, the volume is stored whether or not ButtonFeedback is on.
      ButtonFeedbackVolume = (Volume)ctxt.ReadElementDataByte();

      // Only images below 260 keep the system-button caption at this position; newer images store
      // it in the caption block near the end.
      if (ctxt.Version < 260)
      {
        CaptionSystemButton = ctxt.ReadElementDataTextRef();
      }

      // Uhr
      if (ctxt.Version < 512)
      {
        // Images below 512 store the clock as a single bool, where true maps to TimeOnly and false
        // to None. From 512 on, the full enum byte is stored.
        ClockViewMode = (ctxt.ReadElementDataBool() ? ClockViewMode.TimeOnly : ClockViewMode.None);
      }
      else
      {
        ClockViewMode = (ClockViewMode)ctxt.ReadElementDataByte();
      }

      if (ctxt.Version >= 260)
      {
        // Daylight-saving adjustment, time synchronisation, the KNX time master flag and the
        // auto-send mode exist only from version 260.
        AutomaticSummerWinterAdjust = ctxt.ReadElementDataBool();
        TimeSynchronisation = ctxt.ReadElementDataBool();
        KNXTimeMaster = ctxt.ReadElementDataBool();
        TimeDateAutoSend = (TimeDateAutoSend)ctxt.ReadElementDataByte();
      }

      // Applikation
      ScenePhilosophy = (ScenePhilosophy)ctxt.ReadElementDataByte();
      ShutterPhilosophy = (ShutterPhilosophy)ctxt.ReadElementDataByte();
      ButtonFunctionLeft = (ButtonFunctionLeft)ctxt.ReadElementDataByte();
      ButtonOrder = (ButtonOrder)ctxt.ReadElementDataByte();

      // Passworte
      PasswordProtectionSystemAll = ctxt.ReadElementDataBool();
      // Each protected area is stored as a bool followed by a user reference, always in that pair
      // order.
      PasswordUserSystemAll = ctxt.ReadElementDataUserRef();
      PasswordProtectionCommissioning = ctxt.ReadElementDataBool();
      PasswordUserCommissioning = ctxt.ReadElementDataUserRef();
      PasswordProtectionDisplay = ctxt.ReadElementDataBool();
      PasswordUserDisplay = ctxt.ReadElementDataUserRef();
      PasswordProtectionCalibration = ctxt.ReadElementDataBool();
      PasswordUserCalibration = ctxt.ReadElementDataUserRef();
      PasswordProtectionSignalling = ctxt.ReadElementDataBool();
      PasswordUserSignalling = ctxt.ReadElementDataUserRef();
      PasswordProtectionTimeDate = ctxt.ReadElementDataBool();
      PasswordUserTimeDate = ctxt.ReadElementDataUserRef();
      PasswordProtectionDataExchange = ctxt.ReadElementDataBool();
      PasswordUserDataExchange = ctxt.ReadElementDataUserRef();
      PasswordProtectionScriptFile = ctxt.ReadElementDataBool();
      PasswordUserScriptFile = ctxt.ReadElementDataUserRef();
      // Three further bool/user-reference pairs are read and discarded to keep the stream aligned.
      ctxt.ReadElementDataBool();
      ctxt.ReadElementDataUserRef();
      ctxt.ReadElementDataBool();
      ctxt.ReadElementDataUserRef();
      ctxt.ReadElementDataBool();
      ctxt.ReadElementDataUserRef();

      if (ctxt.Version >= 512)
      {
        // The browser-link pair comes after the discarded pairs, and only in images of 512 or
        // higher.
        PasswordProtectionEditBrowserLink = ctxt.ReadElementDataBool();
        PasswordUserEditBrowserLink = ctxt.ReadElementDataUserRef();
      }

      // Netzwerk
      DhcpEnable = ctxt.ReadElementDataBool();
      // Addresses, masks, gateways, name servers and the proxy port are all read as text
      // references rather than numeric values.
      IpAddress = ctxt.ReadElementDataTextRef();
      SubNetMask = ctxt.ReadElementDataTextRef();
      DefaultGateway = ctxt.ReadElementDataTextRef();
      DNS1 = ctxt.ReadElementDataTextRef();
      DNS2 = ctxt.ReadElementDataTextRef();
      Wins1 = ctxt.ReadElementDataTextRef();
      Wins2 = ctxt.ReadElementDataTextRef();
      ProxyEnable = ctxt.ReadElementDataBool();
      ProxyAddress = ctxt.ReadElementDataTextRef();
      ProxyPort = ctxt.ReadElementDataTextRef();
      ProxyBypassLocal = ctxt.ReadElementDataBool();
      StartPage = ctxt.ReadElementDataTextRef();
      SearchPage = ctxt.ReadElementDataTextRef();
      Company = ctxt.ReadElementDataTextRef();
      Address1 = ctxt.ReadElementDataTextRef();
      Address2 = ctxt.ReadElementDataTextRef();
      Address3 = ctxt.ReadElementDataTextRef();
      Phone = ctxt.ReadElementDataTextRef();
      HomePage = ctxt.ReadElementDataTextRef();
      CaptionCommissioningButton = ctxt.ReadElementDataTextRef();
      CaptionProgramButton = ctxt.ReadElementDataTextRef();
      CaptionReadCommissioningButton = ctxt.ReadElementDataTextRef();
      CaptionPhysicalAddress = ctxt.ReadElementDataTextRef();
      CaptionSourcePath = ctxt.ReadElementDataTextRef();
      CaptionUSBStick = ctxt.ReadElementDataTextRef();
      CaptionNoUSBStickAvailable = ctxt.ReadElementDataTextRef();

      if (ctxt.Version >= 260)
      {
        // The version-gated message texts are interleaved with the unconditional captions. A
        // guarded block must stay at its exact position in the sequence, not merely be read
        // somewhere, or every later caption shifts.
        TextConfigurationReadReboot = ctxt.ReadElementDataTextRef();
        TextNoValidConfiguration = ctxt.ReadElementDataTextRef();
      }

      CaptionDataExchangeButton = ctxt.ReadElementDataTextRef();
      CaptionWriteConfigurationButton = ctxt.ReadElementDataTextRef();
      CaptionReadSlideshowButton = ctxt.ReadElementDataTextRef();
      CaptionWriteSlideshowButton = ctxt.ReadElementDataTextRef();
      CaptionDestinationSourcePath = ctxt.ReadElementDataTextRef();

      if (ctxt.Version >= 260)
      {
        TextDiaShowPicturesStored = ctxt.ReadElementDataTextRef();
        TextInvalidDestinationPath = ctxt.ReadElementDataTextRef();
        TextDestinationPathNotEmpty = ctxt.ReadElementDataTextRef();
        TextDiaShowResolutionWarning = ctxt.ReadElementDataTextRef();
        TextDiaShowReadSuccesfully = ctxt.ReadElementDataTextRef();
        TextConfigurationWrittenToUsb = ctxt.ReadElementDataTextRef();
      }

      CaptionPageScriptFile = ctxt.ReadElementDataTextRef();
      CaptionButtonExecuteScriptFile = ctxt.ReadElementDataTextRef();
      CaptionScriptFile = ctxt.ReadElementDataTextRef();

      if (ctxt.Version >= 260)
      {
        TextInvalidBatchFile = ctxt.ReadElementDataTextRef();
        TextDirectoryInsteadOfFile = ctxt.ReadElementDataTextRef();
      }

      CaptionDisplayButton = ctxt.ReadElementDataTextRef();
      CaptionBrightnessActive = ctxt.ReadElementDataTextRef();
      CaptionBrightnessNight = ctxt.ReadElementDataTextRef();
      CaptionBrightnessStandBy = ctxt.ReadElementDataTextRef();
      CaptionCalibrationButton = ctxt.ReadElementDataTextRef();

      if (ctxt.Version >= 260)
      {
        CaptionViewModeStandBy = ctxt.ReadElementDataTextRef();
        TextDisplayOff = ctxt.ReadElementDataTextRef();
        TextFixedImage = ctxt.ReadElementDataTextRef();
        TextDiaShow = ctxt.ReadElementDataTextRef();
        TextStandByOff = ctxt.ReadElementDataTextRef();
        CaptionStandByTimeout = ctxt.ReadElementDataTextRef();
        TextMinute = ctxt.ReadElementDataTextRef();
        TextMinutes = ctxt.ReadElementDataTextRef();
      }

      CaptionSignalizationButton = ctxt.ReadElementDataTextRef();
      CaptionFeedbackToneButton = ctxt.ReadElementDataTextRef();
      CaptionVolumeField = ctxt.ReadElementDataTextRef();

      if (ctxt.Version >= 260)
      {
        CaptionVolumeAlarmField = ctxt.ReadElementDataTextRef();
      }

      CaptionDateTimeButton = ctxt.ReadElementDataTextRef();
      CaptionTimeField = ctxt.ReadElementDataTextRef();
      CaptionDateField = ctxt.ReadElementDataTextRef();

      if (ctxt.Version >= 260)
      {
        CaptionTimeZone = ctxt.ReadElementDataTextRef();
        CaptionSummerWinterTime = ctxt.ReadElementDataTextRef();
        CaptionTimeSynchronisation = ctxt.ReadElementDataTextRef();
        CaptionApplyButton = ctxt.ReadElementDataTextRef();
        TextTimeZoneSelected = ctxt.ReadElementDataTextRef();
        TextRebootRequired = ctxt.ReadElementDataTextRef();
        TextInvalidDate = ctxt.ReadElementDataTextRef();
      }

      if (ctxt.Version >= 261)
      {
        // The network captions start at version 261, one version later than the surrounding 260
        // blocks.
        CaptionNetworkButton = ctxt.ReadElementDataTextRef();
        CaptionIpAddress = ctxt.ReadElementDataTextRef();
        CaptionSubnetMask = ctxt.ReadElementDataTextRef();
        CaptionStandardGateway = ctxt.ReadElementDataTextRef();
        CaptionMacAddress = ctxt.ReadElementDataTextRef();
      }

      if (ctxt.Version < 260)
      {
        // Older images keep these button captions here. From 260 on, they are read in the block
        // near the end together with the system-button caption, so each caption comes from exactly
        // one place per version.
        CaptionStandByButton = ctxt.ReadElementDataTextRef();
        CaptionCleaningButton = ctxt.ReadElementDataTextRef();
        CaptionServiceButton = ctxt.ReadElementDataTextRef();
        CaptionPasswordButton = ctxt.ReadElementDataTextRef();
        CaptionSystemInfoButton = ctxt.ReadElementDataTextRef();
        CaptionCloseButton = ctxt.ReadElementDataTextRef();
        CaptionOKButton = ctxt.ReadElementDataTextRef();
        CaptionCancelButton = ctxt.ReadElementDataTextRef();
      }

      ColumnTitleAlarm = ctxt.ReadElementDataTextRef();
      ColumnTitleStatus = ctxt.ReadElementDataTextRef();
      ColumnTitleTime = ctxt.ReadElementDataTextRef();
      CaptionStatusConfirmation = ctxt.ReadElementDataTextRef();
      CaptionStatusAppear = ctxt.ReadElementDataTextRef();
      CaptionStatusDisAppear = ctxt.ReadElementDataTextRef();
      CaptionConfirmationButton = ctxt.ReadElementDataTextRef();
      CaptionDeleteButton = ctxt.ReadElementDataTextRef();
      CaptionDeleteAllButton = ctxt.ReadElementDataTextRef();
      ColumnTitleMemoryType = ctxt.ReadElementDataTextRef();
      ColumnTitleSize = ctxt.ReadElementDataTextRef();
      ColumnTitleFree = ctxt.ReadElementDataTextRef();
      ColumnTitleFile = ctxt.ReadElementDataTextRef();
      ColumnTitleModule = ctxt.ReadElementDataTextRef();
      ColumnTitleVersion = ctxt.ReadElementDataTextRef();
      ColumnTitleDate = ctxt.ReadElementDataTextRef();

      if (ctxt.Version >= 260)
      {
        // The two memory-type texts only follow the column titles from version 260.
        TextHarddisk = ctxt.ReadElementDataTextRef();
        TextFlashcard = ctxt.ReadElementDataTextRef();
      }

      CaptionMondayButton = ctxt.ReadElementDataTextRef();
      CaptionTuesdayButton = ctxt.ReadElementDataTextRef();
      CaptionWednesdayButton = ctxt.ReadElementDataTextRef();
      CaptionThursdayButton = ctxt.ReadElementDataTextRef();
      CaptionFridayButton = ctxt.ReadElementDataTextRef();
      CaptionSaturdayButton = ctxt.ReadElementDataTextRef();
      CaptionSundayButton = ctxt.ReadElementDataTextRef();

      CaptionTitleChannel = ctxt.ReadElementDataTextRef();
      CaptionTitleSwitchTimeNumber = ctxt.ReadElementDataTextRef();
      CaptionTitleSwitchTime = ctxt.ReadElementDataTextRef();
      CaptionTitleSwitchValue = ctxt.ReadElementDataTextRef();
      CaptionTitleValue = ctxt.ReadElementDataTextRef();
      CaptionTitleSceneNumber = ctxt.ReadElementDataTextRef();
      CaptionTitleThermostatMode = ctxt.ReadElementDataTextRef();
      CaptionValueOffUp = ctxt.ReadElementDataTextRef();
      CaptionValueOnDown = ctxt.ReadElementDataTextRef();
      CaptionValueAbsent = ctxt.ReadElementDataTextRef();
      CaptionValuePresent = ctxt.ReadElementDataTextRef();
      CaptionValueNight = ctxt.ReadElementDataTextRef();
      CaptionValueFreezeHeatProtection = ctxt.ReadElementDataTextRef();
      CaptionValueOff = ctxt.ReadElementDataTextRef();

      if (ctxt.Version >= 260)
      {
        CaptionSwitchingChannel = ctxt.ReadElementDataTextRef();
        CaptionSwitchingTime = ctxt.ReadElementDataTextRef();
        CaptionWeekdays = ctxt.ReadElementDataTextRef();
        CaptionSwitchingValue = ctxt.ReadElementDataTextRef();
        CaptionSceneNr = ctxt.ReadElementDataTextRef();
        CaptionTimeSwitchLocked = ctxt.ReadElementDataTextRef();

        TextSaveChangedValues = ctxt.ReadElementDataTextRef();
      }

      CaptionIntervalEndBehavior = ctxt.ReadElementDataTextRef();
      CaptionStopRecording = ctxt.ReadElementDataTextRef();
      CaptionContinuousMode = ctxt.ReadElementDataTextRef();
      CaptionOperatingMode = ctxt.ReadElementDataTextRef();
      CaptionPlayButton = ctxt.ReadElementDataTextRef();
      CaptionRecordButton = ctxt.ReadElementDataTextRef();
      CaptionStopButton = ctxt.ReadElementDataTextRef();
      CaptionDeleteRecords = ctxt.ReadElementDataTextRef();
      CaptionRecordHistory = ctxt.ReadElementDataTextRef();
      CaptionHistoryStart = ctxt.ReadElementDataTextRef();
      CaptionHistoryStop = ctxt.ReadElementDataTextRef();
      CaptionNumberOfRecords = ctxt.ReadElementDataTextRef();

      if (ctxt.Version >= 260)
      {
        TextDataNotUpToDate = ctxt.ReadElementDataTextRef();
      }

      if (ctxt.Version >= 513)
      {
        // Thermostat mode captions exist only from version 513.
        CaptionModeComfort = ctxt.ReadElementDataTextRef();
        CaptionModeStandBy = ctxt.ReadElementDataTextRef();
        CaptionModeNight = ctxt.ReadElementDataTextRef();
        CaptionModeComfortExtension = ctxt.ReadElementDataTextRef();
        CaptionRoomTemperature = ctxt.ReadElementDataTextRef();
        CaptionState = ctxt.ReadElementDataTextRef();
        CaptionFrostHeatProtection = ctxt.ReadElementDataTextRef();
      }

      if (ctxt.Version >= 260)
      {
        TextSceneStored = ctxt.ReadElementDataTextRef();
        TextSceneStoring = ctxt.ReadElementDataTextRef();
        TextSceneDeleted = ctxt.ReadElementDataTextRef();
        TextSceneCanceled = ctxt.ReadElementDataTextRef();
        TextReadValues = ctxt.ReadElementDataTextRef();
        TextProgrammingModeActivated = ctxt.ReadElementDataTextRef();
        TextProgrammingModeLeft = ctxt.ReadElementDataTextRef();
      }

      if (ctxt.Version >= 513)
      {
        // The version captions, likewise, exist only from version 513.
        CaptionButtonVersions = ctxt.ReadElementDataTextRef();
        CaptionConfigurationVersion = ctxt.ReadElementDataTextRef();
        CaptionApplicationVersion = ctxt.ReadElementDataTextRef();
        CaptionFirmwareBauVersion = ctxt.ReadElementDataTextRef();
      }

      if (ctxt.Version >= 260)
      {
        // For images of 260 or higher, this block supplies the captions that older images stored
        // earlier. It also adds captions such as Yes, No and Save and the message texts, which
        // older images lack and therefore leave unchanged.
        CaptionSystemButton = ctxt.ReadElementDataTextRef();
        CaptionStandByButton = ctxt.ReadElementDataTextRef();
        CaptionCleaningButton = ctxt.ReadElementDataTextRef();
        CaptionServiceButton = ctxt.ReadElementDataTextRef();
        CaptionPasswordButton = ctxt.ReadElementDataTextRef();
        CaptionSystemInfoButton = ctxt.ReadElementDataTextRef();
        CaptionCloseButton = ctxt.ReadElementDataTextRef();
        CaptionOKButton = ctxt.ReadElementDataTextRef();
        CaptionCancelButton = ctxt.ReadElementDataTextRef();
        CaptionYesButton = ctxt.ReadElementDataTextRef();
        CaptionNoButton = ctxt.ReadElementDataTextRef();
        CaptionSaveButton = ctxt.ReadElementDataTextRef();
        CaptionEnterPassword = ctxt.ReadElementDataTextRef();
        CaptionReadingSystemInformation = ctxt.ReadElementDataTextRef();
        CaptionWritingSystemInformation = ctxt.ReadElementDataTextRef();
        TextLanguageChanged = ctxt.ReadElementDataTextRef();
        TextLanguageNotChanged = ctxt.ReadElementDataTextRef();
        TextInvalidPassword = ctxt.ReadElementDataTextRef();
        TextBcuReset = ctxt.ReadElementDataTextRef();
        TextBusPowerFail = ctxt.ReadElementDataTextRef();
        TextCleanDisplay = ctxt.ReadElementDataTextRef();
        TextCalibrationDone = ctxt.ReadElementDataTextRef();
        TextWarningScriptExecute = ctxt.ReadElementDataTextRef();
      }

      // The dialog texts are present in every version. The only difference is one extra slot after
      // the restart text in old images.
      DialogTextConfiguationNotRead = ctxt.ReadElementDataTextRef();
      DialogTextConfigurationRead = ctxt.ReadElementDataTextRef();
      DialogTextInvalidTime = ctxt.ReadElementDataTextRef();
      DialogTextInvalidValue = ctxt.ReadElementDataTextRef();
      DialogTextInvalidSceneNumber = ctxt.ReadElementDataTextRef();
      DialogTextTouchPanelRestart = ctxt.ReadElementDataTextRef();

      if (ctxt.Version < 260)
      {
        // Images below 260 hold one extra text reference at this point. It is read and discarded.
        ctxt.ReadElementDataTextRef();
      }

      DialogTextApplicationRestart = ctxt.ReadElementDataTextRef();
      DialogTextConfigurationNotWritten = ctxt.ReadElementDataTextRef();
      DialogTextSlideshowNotRead = ctxt.ReadElementDataTextRef();
      DialogTextSlideshowNotWritten = ctxt.ReadElementDataTextRef();
      DialogTextScriptFileNotExecuted = ctxt.ReadElementDataTextRef();

      if (ctxt.Version >= 260)
      {
        TextInvalidUrl = ctxt.ReadElementDataTextRef();
      }

      if (ctxt.Version >= 512)
      {
        TextEditBrowserLink = ctxt.ReadElementDataTextRef();
        TextChangeBrowserLinkForAllLanguages = ctxt.ReadElementDataTextRef();
      }

      if (ctxt.Version >= 513)
      {
        TextCopyApplicationFirmware = ctxt.ReadElementDataTextRef();
        CaptionButtonRestartApplication = ctxt.ReadElementDataTextRef();
        CaptionButtonRebootDevice = ctxt.ReadElementDataTextRef();
      }

      // Reserved area
      UInt16 intDataSegmentReservedSize = ctxt.ReadElementDataWord();
      // The reserved-area size and expected value are read as two words and passed with
      // VisibleCommunicationObjects to ReadCommunicationObjects, the last read of this method.
      UInt16 intDataSegmentReservedExpected = ctxt.ReadElementDataWord();
      ctxt.ReadCommunicationObjects(VisibleCommunicationObjects, intDataSegmentReservedSize, intDataSegmentReservedExpected);
    }
    #endregion

    #region Editor integration
    /// <summary>
    /// The base visibility check runs first, so a property hidden by the base class stays hidden.
    /// Caption is always hidden. Each later check makes a dependent property visible only when its
    /// controlling setting enables it, and any name not matched falls through to true.
    /// </summary>
    protected override bool IsPropertyVisible(System.ComponentModel.PropertyDescriptor prop)
    {
      if (!base.IsPropertyVisible(prop)) return false;

      if (prop.Name == "Caption") return false;

      // With StandByMode set to NoStandBy, StandByTimeout and BrightnessStandBy are hidden. The
      // picture shows only for StaticPicture and the change delay only for SlideShow, so at most
      // one of those two is visible at a time.
      if (prop.Name == "StandByTimeout" || prop.Name == "BrightnessStandBy") return (StandByMode != StandByMode.NoStandBy);
      if (prop.Name == "StandByPicture") return (StandByMode == StandByMode.StaticPicture);
      if (prop.Name == "StandByPictureChangeDelay") return (StandByMode == StandByMode.SlideShow);
      if (prop.Name == "WakeUpLockable") return WakeUp == true;

      if (prop.Name == "PresenceLockable") return Presence != Presence.Inactive;

      if (prop.Name == "BrightnessNightReduction") return NightReduction != NightReduction.None;

      if (prop.Name == "ButtonFeedbackVolume") return ButtonFeedback;

      if (prop.Name == "TimeDateAutoSend") return KNXTimeMaster;

      // With DHCP on, the static address fields are hidden. The name servers and Wins entries are
      // not in this list and stay visible either way.
      if (prop.Name == "IpAddress" || prop.Name == "SubNetMask" || prop.Name == "DefaultGateway") return !DhcpEnable;

      if (prop.Name == "ProxyAddress" || prop.Name == "ProxyPort" || prop.Name == "ProxyBypassLocal") return ProxyEnable;

      if (prop.Name == "FTPUser" || prop.Name == "FTPPassword" || prop.Name == "FTPHost" || prop.Name == "FTPPort") return EnableFTPTransfer;

      // FontFile and all font sizes and styles depend on the extended character set, the same
      // condition under which LoadFromImage reads the external font file.
      if (prop.Name == "FontFile" || prop.Name == "SmallFontSize" || prop.Name == "SmallFontStyle" || 
          prop.Name == "MiddleFontSize" || prop.Name == "MiddleFontStyle" || prop.Name == "LargeFontSize" || prop.Name == "LargeFontStyle")
      {
        return CharacterSetExtended == CharacterSet.Extended;
      }

      // Once SystemAll is on, every PasswordProtection switch other than SystemAll is hidden. For
      // example, SystemAll true hides PasswordProtectionDisplay, while SystemAll false shows it.
      if (prop.Name.StartsWith("PasswordProtection"))
      {
        if (prop.Name == "PasswordProtectionSystemAll")
        {
          return true;
        }

        return !PasswordProtectionSystemAll;
      }

      // PasswordUserSystemAll shows only when SystemAll is on. Every other user reference needs
      // SystemAll off and its own protection switch on; for example, SystemAll false with
      // PasswordProtectionDisplay true shows PasswordUserDisplay. A PasswordUser name not listed
      // here falls through to true.
      if (prop.Name.StartsWith("PasswordUser"))
      {
        if (prop.Name == "PasswordUserSystemAll")
        {
          return PasswordProtectionSystemAll;
        }

        if (PasswordProtectionSystemAll) return false;

        if (prop.Name == "PasswordUserCommissioning") return PasswordProtectionCommissioning;
        if (prop.Name == "PasswordUserDisplay") return PasswordProtectionDisplay;
        if (prop.Name == "PasswordUserCalibration") return PasswordProtectionCalibration;
        if (prop.Name == "PasswordUserSignalling") return PasswordProtectionSignalling;
        if (prop.Name == "PasswordUserTimeDate") return PasswordProtectionTimeDate;
        if (prop.Name == "PasswordUserDataExchange") return PasswordProtectionDataExchange;
        if (prop.Name == "PasswordUserScriptFile") return PasswordProtectionScriptFile;
        if (prop.Name == "PasswordUserEditBrowserLink") return PasswordProtectionEditBrowserLink;
      }

      return true;
    }

    /// <summary>
    /// Hides a communication object whose controlling setting is off, matching by the object's
    /// name; names not listed stay visible. LockActivation and LockPresence need both their feature
    /// and its lockable flag to be on.
    /// </summary>
    protected override bool IsCommunicationObjectVisible(CommunicationObject co)
    {
      if (co.Name == "DisplayStandByMode")
      {
        return DisplayStandByMode != DisplayStandByOff.None;
      }

      if (co.Name == "NightReduction")
      {
        return NightReduction != NightReduction.None;
      }

      if (co.Name == "SendActivation")
      {
        return WakeUp == true;
      }

      if (co.Name == "LockActivation")
      {
        return WakeUp == true && WakeUpLockable == true;
      }

      if (co.Name == "Presence")
      {
        return Presence != Presence.Inactive;
      }

      if (co.Name == "LockPresence")
      {
        return Presence != Presence.Inactive && PresenceLockable == true;
      }

      if (co.Name == "Language")
      {
        return LanguageRuntimeChangeable;
      }

      return true;
    }

    /// <summary>
    /// Collects communication objects that have group addresses and that changing strProperty to
    /// value would hide. It then asks OkToDeleteAssociations whether their associations may be
    /// dropped, and a refusal throws OperationAbortedException. value is unboxed directly, so it
    /// must have the property's own type: a bool for the flags, or the enum for Presence,
    /// DisplayStandByMode and NightReduction.
    /// </summary>
    private void CheckOkToDeleteAssociations(string strProperty, object value)
    {
      ArrayList arr = new ArrayList();

      foreach (CommunicationObject co in CommunicationObjects)
      {
        // Objects without group addresses have no associations to lose, so they are never
        // collected.
        if (co.GroupAddresses.Length > 0)
        {
          if (strProperty == "WakeUp")
          {
            // Turning WakeUp off collects both SendActivation and LockActivation, matching
            // IsCommunicationObjectVisible. Turning it on collects nothing.
            if ((bool)value == false)
            {
              if (co.Name == "SendActivation" || co.Name == "LockActivation")
              {
                arr.Add(co);
              }
            }
          }
          else if (strProperty == "WakeUpLockable")
          {
            if ((bool)value == false)
            {
              if (co.Name == "LockActivation")
              {
                arr.Add(co);
              }
            }
          }
          else if (strProperty == "Presence")
          {
            // Switching Presence to Inactive collects LockPresence as well, since its visibility
            // also requires an active presence.
            if ((Presence)value == Presence.Inactive)
            {
              if (co.Name == "Presence" || co.Name == "LockPresence")
              {
                arr.Add(co);
              }
            }
          }
          else if (strProperty == "PresenceLockable")
          {
            if ((bool)value == false)
            {
              if (co.Name == "LockPresence")
              {
                arr.Add(co);
              }
            }
          }
          else if (strProperty == "LanguageRuntimeChangeable")
          {
            if ((bool)value == false)
            {
              if (co.Name == "Language")
              {
                arr.Add(co);
              }
            }
          }
          else if (strProperty == "ScenePhilosophy")
          {
          }
          else if (strProperty == "DisplayStandByMode")
          {
            // Only the None value collects the object; switching between other display stand-by
            // modes keeps it.
            if ((DisplayStandByOff)value == DisplayStandByOff.None)
            {
              if (co.Name == "DisplayStandByMode")
              {
                arr.Add(co);
              }
            }
          }
          else if (strProperty == "NightReduction")
          {
            if ((NightReduction)value == NightReduction.None)
            {
              if (co.Name == "NightReduction")
              {
                arr.Add(co);
              }
            }
          }
        }
      }

      // The collected objects are passed as one CommunicationObject array, so the user is asked
      // once for all of them. An empty list skips the question and the change goes ahead.
      if (arr.Count > 0 && !OkToDeleteAssociations(this, strProperty, (CommunicationObject[])arr.ToArray(typeof(CommunicationObject))))
      {
        throw new OperationAbortedException();
      }
    }

    /// <summary>
    /// The base descriptor setup runs first. Then only ColorScheme gets its own type converter and
    /// editor in place of those the base assigned.
    /// </summary>
    protected override void InitElementPropertyDescriptor(ElementPropertyDescriptor clDescr)
    {
      base.InitElementPropertyDescriptor(clDescr);

      if (clDescr.Name == "ColorScheme")
      {
        clDescr.OverrideConverter(new ColorSchemeTypeConverter());
        clDescr.OverrideEditor(new ColorSchemeEditor());
      }
    }

    /// <summary>
    /// For StandByTimeout only, builds a new values collection that leaves out the entry whose byte
    /// value is 0, so the editor cannot offer it; for example, values 0, 1 and 2 become 1 and 2.
    /// Other enum types get the incoming collection back unchanged. The unboxing to byte relies on
    /// StandByTimeout having byte as its underlying type.
    /// </summary>
    public override System.ComponentModel.TypeConverter.StandardValuesCollection FilterEnumValues(Type clEnumType, System.ComponentModel.TypeConverter.StandardValuesCollection clValues)
    {
      System.ComponentModel.TypeConverter.StandardValuesCollection clResult = clValues;

      if (clEnumType == typeof(StandByTimeout))
      {
        ArrayList arrList = new ArrayList();

        foreach (object value in clValues)
        {
          if ((byte)value != 0x00) arrList.Add(value);
        }

        clResult = new System.ComponentModel.TypeConverter.StandardValuesCollection(arrList);
      }

      return clResult;
    }
    #endregion
  }
}

/*
 * Builds the general-settings record of a device image and supplies the defaults and communication
 * objects that record depends on. The Reset methods restore text properties to localized defaults
 * looked up by key. They also restore the language and password-user references to index 0 and the
 * proxy port to the literal "8080". CreateExternalCommunicationObjects builds seven communication
 * objects, and the last argument of the Time and Date objects ("T" or "W") depends on
 * KNXTimeMaster. CreateImage writes a header and then every setting in one fixed sequence, emits
 * the font file as an external file when needed, appends the two values from
 * CreateCommunicationObjects and finally patches the element size into the header.
 */
using System;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// General image settings
    /// </summary>
    public partial class GeneralSettings: Element
    {
		#region Reset Default

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetTextSceneStoring()
        {
			// The lookup key is "Default_" followed by the property name, so key and property stay
			// in step only by hand. Every text reset in this region follows that pattern, and each
			// restored text is later written by CreateImage as a ResourceRef.
			TextSceneStoring = GetLocalizedDefaultText("Default_TextSceneStoring");
        }

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetTextSceneDeleted()
        {
			TextSceneDeleted = GetLocalizedDefaultText("Default_TextSceneDeleted");
        }

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetTextSceneCanceled()
        {
			TextSceneCanceled = GetLocalizedDefaultText("Default_TextSceneCanceled");
        }

		/// <summary>
		/// Reset the Default Text of the User
		/// </summary>
		private void ResetTextReadValues()
		{
			// TextReadValues is written by CreateImage directly after TextSceneCanceled, inside
			// the run of scene texts.
			TextReadValues = GetLocalizedDefaultText("Default_TextReadValues");
		}

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetTextProgrammingModeActivated()
        {
			// The activated/left pair is written by CreateImage as two consecutive references,
			// activated first.
			TextProgrammingModeActivated = GetLocalizedDefaultText("Default_TextProgrammingModeActivated");
        }

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetTextProgrammingModeLeft()
        {
			TextProgrammingModeLeft = GetLocalizedDefaultText("Default_TextProgrammingModeLeft");
        }

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetCaptionButtonVersions()
        {
			// The four version captions reset here and below (buttons, configuration, application,
			// firmware) are written consecutively by CreateImage, in the same order as these
			// methods.
			CaptionButtonVersions = GetLocalizedDefaultText("Default_CaptionButtonVersions");
        }

		/// <summary>
		/// Reset the Default Text of the User
		/// </summary>
		private void ResetCaptionConfigurationVersion()
		{
			CaptionConfigurationVersion = GetLocalizedDefaultText("Default_CaptionConfigurationVersion");
		}

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetCaptionApplicationVersion()
        {
            CaptionApplicationVersion = GetLocalizedDefaultText("Default_CaptionApplicationVersion");
        }

		/// <summary>
		/// Reset the Default Text of the User
		/// </summary>
		private void ResetCaptionFirmwareBauVersion()
		{
			CaptionFirmwareBauVersion = GetLocalizedDefaultText("Default_CaptionFirmwareBauVersion");
		}

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetDialogTextConfiguationNotRead()
        {
			// The key repeats the property name character for character, including "Configuation",
			// so changing either spelling alone breaks the match. The dialog texts reset from here
			// through DialogTextScriptFileNotExecuted appear in CreateImage as one contiguous run,
			// in this same order.
			DialogTextConfiguationNotRead = GetLocalizedDefaultText("Default_DialogTextConfiguationNotRead");
        }

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetDialogTextConfigurationRead()
        {
			DialogTextConfigurationRead = GetLocalizedDefaultText("Default_DialogTextConfigurationRead");
        }

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetDialogTextInvalidTime()
        {
			DialogTextInvalidTime = GetLocalizedDefaultText("Default_DialogTextInvalidTime");
        }

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetDialogTextInvalidValue()
        {
			DialogTextInvalidValue = GetLocalizedDefaultText("Default_DialogTextInvalidValue");
        }

		/// <summary>
		/// Reset the Default Text of the User
		/// </summary>
		private void ResetDialogTextInvalidSceneNumber()
		{
			DialogTextInvalidSceneNumber = GetLocalizedDefaultText("Default_DialogTextInvalidSceneNumber");
		}

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetDialogTextTouchPanelRestart()
        {
			DialogTextTouchPanelRestart = GetLocalizedDefaultText("Default_DialogTextTouchPanelRestart");
        }

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetDialogTextApplicationRestart()
        {
			DialogTextApplicationRestart = GetLocalizedDefaultText("Default_DialogTextApplicationRestart");
        }

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetDialogTextConfigurationNotWritten()
        {
			DialogTextConfigurationNotWritten = GetLocalizedDefaultText("Default_DialogTextConfigurationNotWritten");
        }

		/// <summary>
		/// Reset the Default Text of the User
		/// </summary>
		private void ResetDialogTextSlideshowNotRead()
		{
			DialogTextSlideshowNotRead = GetLocalizedDefaultText("Default_DialogTextSlideshowNotRead");
		}

		/// <summary>
		/// Reset the Default Text of the User
		/// </summary>
		private void ResetDialogTextSlideshowNotWritten()
		{
			DialogTextSlideshowNotWritten = GetLocalizedDefaultText("Default_DialogTextSlideshowNotWritten");
		}

		/// <summary>
		/// Reset the Default Text of the User
		/// </summary>
		private void ResetDialogTextScriptFileNotExecuted()
		{
			DialogTextScriptFileNotExecuted = GetLocalizedDefaultText("Default_DialogTextScriptFileNotExecuted");
		}

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetTextInvalidUrl()
        {
            // This and the two browser-link resets below correspond to the three references
            // CreateImage writes right after the dialog texts.
            TextInvalidUrl = GetLocalizedDefaultText("Default_TextInvalidUrl");
        }

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetTextEditBrowserLink()
        {
            TextEditBrowserLink = GetLocalizedDefaultText("Default_TextEditBrowserLink");
        }

        /// <summary>
        /// Reset the Default Text of the User
        /// </summary>
        private void ResetTextChangeBrowserLinkForAllLanguages()
        {
            TextChangeBrowserLinkForAllLanguages = GetLocalizedDefaultText("Default_TextChangeBrowserLinkForAllLanguages");
        }

		/// <summary>
		/// Reset the Default Text of the User
		/// </summary>
		private void ResetTextCopyApplicationFirmware()
		{
			// This text and the two captions reset below are the last resource references
			// CreateImage writes before the communication object data.
			TextCopyApplicationFirmware = GetLocalizedDefaultText("Default_TextCopyApplicationFirmware");
		}

		/// <summary>
		/// Reset the Default Text of the User
		/// </summary>
		private void ResetCaptionButtonRestartApplication()
		{
			CaptionButtonRestartApplication = GetLocalizedDefaultText("Default_CaptionButtonRestartApplication");
		}

		/// <summary>
		/// Reset the Default Text of the User
		/// </summary>
		private void ResetCaptionButtonRebootDevice()
		{
			CaptionButtonRebootDevice = GetLocalizedDefaultText("Default_CaptionButtonRebootDevice");
		}


        /// <summary>
        /// Reset the value to the FTB default
        /// </summary>
        private void ResetLanguage()
        {
            // Unlike the text resets, this assigns a fresh LanguageRef built from index 0 instead
            // of a localized lookup. CreateImage writes it as a ResourceRef right after
            // ColorScheme.
            Language = new LanguageRef(0);
        }

        /// <summary>
        /// Reset the User-Value
        /// </summary>
        private void ResetPasswordUserSystemAll()
        {
			// Each password-user reset assigns a new UserRef(0). CreateImage writes that value
			// directly after its matching PasswordProtection flag, e.g.
			// PasswordProtectionSystemAll followed by PasswordUserSystemAll.
			PasswordUserSystemAll = new UserRef(0);
        }

        /// <summary>
        /// Reset the User-Value
        /// </summary>
        private void ResetPasswordUserCommissioning()
        {
			PasswordUserCommissioning = new UserRef(0);
        }

        /// <summary>
        /// Reset the User-Value
        /// </summary>
        private void ResetPasswordUserDisplay()
        {
			PasswordUserDisplay = new UserRef(0);
        }

        /// <summary>
        /// Reset the User-Value
        /// </summary>
        private void ResetPasswordUserCalibration()
        {
			PasswordUserCalibration = new UserRef(0);
        }

		/// <summary>
		/// Reset the User-Value
		/// </summary>
		private void ResetPasswordUserSignalling()
		{
			PasswordUserSignalling = new UserRef(0);
		}

        /// <summary>
        /// Reset the User-Value
        /// </summary>
        private void ResetPasswordUserTimeDate()
        {
			PasswordUserTimeDate = new UserRef(0);
        }

		/// <summary>
		/// Reset the User-Value
		/// </summary>
		private void ResetPasswordUserDataExchange()
		{
			PasswordUserDataExchange = new UserRef(0);
		}

		/// <summary>
		/// Reset the User-Value
		/// </summary>
		private void ResetPasswordUserScriptFile()
		{
			// ScriptFile is the last of the eight password-user resets. In CreateImage its pair is
			// followed by three constant false/0xFFFF pairs.
			PasswordUserScriptFile = new UserRef(0);
		}

        /// <summary>
        /// Reset the default value
        /// </summary>
        private void ResetProxyPort()
        {
            // Passes a literal value to GetDefaultText rather than a "Default_" key. The port is
            // kept as text and written as a ResourceRef, like the proxy address.
            ProxyPort = GetDefaultText("8080");
        }

        #endregion


        #region Create External Communication Objects

        /// <summary>
        /// Create the external communication objects
        /// </summary>
        protected override void CreateExternalCommunicationObjects()
        {
            // Create external communication objects
            this.m_aclExternalCommunicationObjects = new CommunicationObject[] {
                new CommunicationObject(this, "Time", false, 10, 1, KNXTimeMaster ? "T" : "W" ),
                new CommunicationObject(this, "Date", false, 11, 1, KNXTimeMaster ? "T" : "W"),
                new CommunicationObject(this, "DisplayStandByMode", false, 1, 2, "W" ),
                new CommunicationObject(this, "NightReduction", false, 1, 2, "W"),
                new CommunicationObject(this, "SendActivation", false, 1, 1, "T" ),
                new CommunicationObject(this, "Presence", false, 1, 2, "W"),
				new CommunicationObject(this, "Language", false, 5, 10, "W"),
            };
        }
        #endregion


        #region CreateImage

        /// <summary>
        /// Create the device-dependent part of the image
        /// </summary>
        /// <param name="ctxt">Image Creation Context</param>
        public override void CreateImage(CreateImageContext ctxt)
        {
            // Runs before anything is written; the communication objects themselves are only
            // emitted near the end, by CreateCommunicationObjects.
            InvalidateCommunicationObjectIndexes();
            // The returned offset is kept so PatchElementSize can fill in the size once all data
            // is written. Every following write appends in sequence, so the order of these calls
            // is the record layout: inserting, removing or reordering one line shifts every later
            // field.
            ushort wHeaderOffset = ctxt.WriteElementHeader(0, ParamDesc.GeneralSettings);
            ctxt.WriteElementData((ResourceRef) Caption);
            // Page IDs are cast to ResourceRef and written as references, the same way the text
            // properties are.
            ctxt.WriteElementData((ResourceRef) NavigationHomePageID);
            ctxt.WriteElementData((ResourceRef) StandardPageID);
            ctxt.WriteElementData(ColorScheme);
            ctxt.WriteElementData((ResourceRef) Language);
            ctxt.WriteElementData(LanguageRuntimeChangeable);
            ctxt.WriteElementData(EnableFTPTransfer);
            // This value comes from the context, not from this element. The EnableFTPTransfer flag
            // just before it is the element's own setting.
            ctxt.WriteElementData(ctxt.FTPTransfer);
            ctxt.WriteElementData((ResourceRef) FTPUser);
            ctxt.WriteElementData((ResourceRef) FTPPassword);
            ctxt.WriteElementData((ResourceRef) FTPHost);
            ctxt.WriteElementData((ResourceRef) FTPPort);
            // Enum-typed settings cast to byte occupy one byte each, and the raw member value is
            // written, so renumbering enum members changes the image.
            ctxt.WriteElementData((byte)CharacterSetExtended);
            // The font reference is written whether or not the font file itself is emitted below.
            ctxt.WriteElementData((ResourceRef) FontFile);
            // The font file is emitted only when the extended character set is selected and
            // FontFile is both non-null and non-empty. Because the null comparison comes first,
            // IsEmpty is read only after it passes.
            if (CharacterSetExtended == CharacterSet.Extended && (ResourceRef) FontFile != (ResourceRef) null && !FontFile.IsEmpty)
            {
                Root root = this.Root;
                // Reads the file name stored as the FontFile text, using index 0 of the device's
                // text resource manager.
                string sFileName = root.Device.TextResourceManager.GetText(FontFile, 0);
                // Example: "$Invisible$myfont.ttf" becomes "myfont.ttf"; a name without the prefix
                // passes through unchanged.
                if (sFileName.StartsWith("$Invisible$")) sFileName = sFileName.Substring("$Invisible$".Length);
                // The bytes in m_clFontFileData go out under a "font\" subfolder, e.g.
                // "font\myfont.ttf" for the name above.
                ctxt.CreateExternalFile(@"font\" + sFileName, m_clFontFileData);
            }
            // Each font size is followed by its style as one byte, for small, middle and large in
            // turn.
            ctxt.WriteElementData(SmallFontSize);
            ctxt.WriteElementData((byte) SmallFontStyle);
            ctxt.WriteElementData(MiddleFontSize);
            ctxt.WriteElementData((byte) MiddleFontStyle);
            ctxt.WriteElementData(LargeFontSize);
            ctxt.WriteElementData((byte) LargeFontStyle);
            ctxt.WriteElementData((byte) Orientation);
            ctxt.WriteElementData(BrightnessActive);
            ctxt.WriteElementData((byte) StandByMode);
            // StandByTimeout is written as a single byte, so only values from 0 to 255 fit.
            ctxt.WriteElementData((byte) StandByTimeout);
            ctxt.WriteElementData(BrightnessStandBy);
            ctxt.WriteElementData((ResourceRef) StandByPicture);
            ctxt.WriteElementData(StandByPictureChangeDelay);
			ctxt.WriteElementData(WakeUp);
			ctxt.WriteElementData(WakeUpLockable);
			// A fixed two-byte 0xFFFF, not taken from any property. It holds this place so that
			// Presence and every field after it keep their positions.
			ctxt.WriteElementData((ushort) 0xFFFF);
			ctxt.WriteElementData((byte) Presence);
			ctxt.WriteElementData(PresenceLockable);
			// The same fixed 0xFFFF follows PresenceLockable, ahead of the DisplayStandByMode
			// byte.
			ctxt.WriteElementData((ushort) 0xFFFF);
            ctxt.WriteElementData((byte) DisplayStandByMode);
            ctxt.WriteElementData((byte) NightReduction);
            ctxt.WriteElementData(BrightnessNightReduction);
            // The feedback flag is followed by its volume written as one byte.
            ctxt.WriteElementData(ButtonFeedback);
            ctxt.WriteElementData((byte) ButtonFeedbackVolume);
            ctxt.WriteElementData((byte) ClockViewMode);
            ctxt.WriteElementData(AutomaticSummerWinterAdjust);
            ctxt.WriteElementData(TimeSynchronisation);
            // This is the same flag that picks "T" or "W" for the Time and Date objects in
            // CreateExternalCommunicationObjects. That method reads it only when it runs, so those
            // objects do not follow later changes of the flag until they are rebuilt.
            ctxt.WriteElementData(KNXTimeMaster);
            ctxt.WriteElementData((byte) TimeDateAutoSend);
            ctxt.WriteElementData((byte) ScenePhilosophy);
			ctxt.WriteElementData((byte) ShutterPhilosophy);
            ctxt.WriteElementData((byte) ButtonFunctionLeft);
			ctxt.WriteElementData((byte) ButtonOrder);
            // Each of the eight protection blocks writes a flag followed by its user as a
            // ResourceRef, in the same order as the password-user Reset methods.
            ctxt.WriteElementData(PasswordProtectionSystemAll);
            ctxt.WriteElementData((ResourceRef) PasswordUserSystemAll);
            ctxt.WriteElementData(PasswordProtectionCommissioning);
            ctxt.WriteElementData((ResourceRef) PasswordUserCommissioning);
            ctxt.WriteElementData(PasswordProtectionDisplay);
            ctxt.WriteElementData((ResourceRef) PasswordUserDisplay);
            ctxt.WriteElementData(PasswordProtectionCalibration);
            ctxt.WriteElementData((ResourceRef) PasswordUserCalibration);
            ctxt.WriteElementData(PasswordProtectionSignalling);
            ctxt.WriteElementData((ResourceRef) PasswordUserSignalling);
            ctxt.WriteElementData(PasswordProtectionTimeDate);
            ctxt.WriteElementData((ResourceRef) PasswordUserTimeDate);
            ctxt.WriteElementData(PasswordProtectionDataExchange);
            ctxt.WriteElementData((ResourceRef) PasswordUserDataExchange);
            ctxt.WriteElementData(PasswordProtectionScriptFile);
            ctxt.WriteElementData((ResourceRef) PasswordUserScriptFile);
			// Three constant pairs of false and 0xFFFF follow, shaped like the flag/user pairs
			// around them but drawn from no property, so later fields keep their positions.
			ctxt.WriteElementData(false);
			ctxt.WriteElementData((ushort)0xFFFF);
			ctxt.WriteElementData(false);
			ctxt.WriteElementData((ushort)0xFFFF);
			ctxt.WriteElementData(false);
			ctxt.WriteElementData((ushort)0xFFFF);
			// The edit-browser-link pair resumes the flag/user pattern with real properties.
			ctxt.WriteElementData(PasswordProtectionEditBrowserLink);
            ctxt.WriteElementData((ResourceRef) PasswordUserEditBrowserLink);
            // The DHCP flag comes first; each address after it is written as a text reference
            // rather than as binary address bytes.
            ctxt.WriteElementData(DhcpEnable);
            ctxt.WriteElementData((ResourceRef) IpAddress);
            ctxt.WriteElementData((ResourceRef) SubNetMask);
            ctxt.WriteElementData((ResourceRef) DefaultGateway);
            ctxt.WriteElementData((ResourceRef) DNS1);
            ctxt.WriteElementData((ResourceRef) DNS2);
            ctxt.WriteElementData((ResourceRef) Wins1);
            ctxt.WriteElementData((ResourceRef) Wins2);
            // The proxy block ends with ProxyPort, whose default from ResetProxyPort is the text
            // "8080", and then the bypass flag.
            ctxt.WriteElementData(ProxyEnable);
            ctxt.WriteElementData((ResourceRef) ProxyAddress);
            ctxt.WriteElementData((ResourceRef) ProxyPort);
            ctxt.WriteElementData(ProxyBypassLocal);
            ctxt.WriteElementData((ResourceRef) StartPage);
            ctxt.WriteElementData((ResourceRef) SearchPage);
            // From here to CaptionButtonRebootDevice every write is a text reference, grouped as
            // contact data, page captions, column titles and messages.
            ctxt.WriteElementData((ResourceRef) Company);
            ctxt.WriteElementData((ResourceRef) Address1);
            ctxt.WriteElementData((ResourceRef) Address2);
            ctxt.WriteElementData((ResourceRef) Address3);
            ctxt.WriteElementData((ResourceRef) Phone);
            ctxt.WriteElementData((ResourceRef) HomePage);
            ctxt.WriteElementData((ResourceRef) CaptionCommissioningButton);
            ctxt.WriteElementData((ResourceRef) CaptionProgramButton);
            ctxt.WriteElementData((ResourceRef) CaptionReadCommissioningButton);
			ctxt.WriteElementData((ResourceRef) CaptionPhysicalAddress);
            ctxt.WriteElementData((ResourceRef) CaptionSourcePath);
            ctxt.WriteElementData((ResourceRef) CaptionUSBStick);
            ctxt.WriteElementData((ResourceRef) CaptionNoUSBStickAvailable);
            ctxt.WriteElementData((ResourceRef) TextConfigurationReadReboot);
            ctxt.WriteElementData((ResourceRef) TextNoValidConfiguration);
			ctxt.WriteElementData((ResourceRef) CaptionDataExchangeButton);
			ctxt.WriteElementData((ResourceRef) CaptionWriteConfigurationButton);
			ctxt.WriteElementData((ResourceRef) CaptionReadSlideshowButton);
			ctxt.WriteElementData((ResourceRef) CaptionWriteSlideshowButton);
			ctxt.WriteElementData((ResourceRef) CaptionDestinationSourcePath);
			ctxt.WriteElementData((ResourceRef) TextDiaShowPicturesStored);
			ctxt.WriteElementData((ResourceRef) TextInvalidDestinationPath);
			ctxt.WriteElementData((ResourceRef) TextDestinationPathNotEmpty);
			ctxt.WriteElementData((ResourceRef) TextDiaShowResolutionWarning);
			ctxt.WriteElementData((ResourceRef) TextDiaShowReadSuccesfully);
			ctxt.WriteElementData((ResourceRef) TextConfigurationWrittenToUsb);
			ctxt.WriteElementData((ResourceRef) CaptionPageScriptFile);
			ctxt.WriteElementData((ResourceRef) CaptionButtonExecuteScriptFile);
			ctxt.WriteElementData((ResourceRef) CaptionScriptFile);
			ctxt.WriteElementData((ResourceRef) TextInvalidBatchFile);
			ctxt.WriteElementData((ResourceRef) TextDirectoryInsteadOfFile);
            ctxt.WriteElementData((ResourceRef) CaptionDisplayButton);
            ctxt.WriteElementData((ResourceRef) CaptionBrightnessActive);
            ctxt.WriteElementData((ResourceRef) CaptionBrightnessNight);
            ctxt.WriteElementData((ResourceRef) CaptionBrightnessStandBy);
            ctxt.WriteElementData((ResourceRef) CaptionCalibrationButton);
            ctxt.WriteElementData((ResourceRef) CaptionViewModeStandBy);
            ctxt.WriteElementData((ResourceRef) TextDisplayOff);
            ctxt.WriteElementData((ResourceRef) TextFixedImage);
            ctxt.WriteElementData((ResourceRef) TextDiaShow);
            ctxt.WriteElementData((ResourceRef) TextStandByOff);
            ctxt.WriteElementData((ResourceRef) CaptionStandByTimeout);
            ctxt.WriteElementData((ResourceRef) TextMinute);
            ctxt.WriteElementData((ResourceRef) TextMinutes);
			ctxt.WriteElementData((ResourceRef) CaptionSignalizationButton);
			ctxt.WriteElementData((ResourceRef) CaptionFeedbackToneButton);
			ctxt.WriteElementData((ResourceRef) CaptionVolumeField);
			ctxt.WriteElementData((ResourceRef) CaptionVolumeAlarmField);
            ctxt.WriteElementData((ResourceRef) CaptionDateTimeButton);
            ctxt.WriteElementData((ResourceRef) CaptionTimeField);
            ctxt.WriteElementData((ResourceRef) CaptionDateField);
            ctxt.WriteElementData((ResourceRef) CaptionTimeZone);
            ctxt.WriteElementData((ResourceRef) CaptionSummerWinterTime);
            ctxt.WriteElementData((ResourceRef) CaptionTimeSynchronisation);
            ctxt.WriteElementData((ResourceRef) CaptionApplyButton);
            ctxt.WriteElementData((ResourceRef) TextTimeZoneSelected);
            ctxt.WriteElementData((ResourceRef) TextRebootRequired);
            ctxt.WriteElementData((ResourceRef) TextInvalidDate);
            ctxt.WriteElementData((ResourceRef) CaptionNetworkButton);
            ctxt.WriteElementData((ResourceRef) CaptionIpAddress);
            ctxt.WriteElementData((ResourceRef) CaptionSubnetMask);
            ctxt.WriteElementData((ResourceRef) CaptionStandardGateway);
            ctxt.WriteElementData((ResourceRef) CaptionMacAddress);
            ctxt.WriteElementData((ResourceRef) ColumnTitleAlarm);
            ctxt.WriteElementData((ResourceRef) ColumnTitleStatus);
            ctxt.WriteElementData((ResourceRef) ColumnTitleTime);
            ctxt.WriteElementData((ResourceRef) CaptionStatusConfirmation);
            ctxt.WriteElementData((ResourceRef) CaptionStatusAppear);
            ctxt.WriteElementData((ResourceRef) CaptionStatusDisAppear);
            ctxt.WriteElementData((ResourceRef) CaptionConfirmationButton);
            ctxt.WriteElementData((ResourceRef) CaptionDeleteButton);
            ctxt.WriteElementData((ResourceRef) CaptionDeleteAllButton);
            ctxt.WriteElementData((ResourceRef) ColumnTitleMemoryType);
            ctxt.WriteElementData((ResourceRef) ColumnTitleSize);
            ctxt.WriteElementData((ResourceRef) ColumnTitleFree);
            ctxt.WriteElementData((ResourceRef) ColumnTitleFile);
            ctxt.WriteElementData((ResourceRef) ColumnTitleModule);
            ctxt.WriteElementData((ResourceRef) ColumnTitleVersion);
            ctxt.WriteElementData((ResourceRef) ColumnTitleDate);
            ctxt.WriteElementData((ResourceRef) TextHarddisk);
            ctxt.WriteElementData((ResourceRef) TextFlashcard);
            // Weekday captions are written Monday through Sunday; the position encodes the day, so
            // this order must not change.
            ctxt.WriteElementData((ResourceRef) CaptionMondayButton);
            ctxt.WriteElementData((ResourceRef) CaptionTuesdayButton);
            ctxt.WriteElementData((ResourceRef) CaptionWednesdayButton);
            ctxt.WriteElementData((ResourceRef) CaptionThursdayButton);
            ctxt.WriteElementData((ResourceRef) CaptionFridayButton);
            ctxt.WriteElementData((ResourceRef) CaptionSaturdayButton);
            ctxt.WriteElementData((ResourceRef) CaptionSundayButton);
            ctxt.WriteElementData((ResourceRef) CaptionTitleChannel);
            ctxt.WriteElementData((ResourceRef) CaptionTitleSwitchTimeNumber);
            ctxt.WriteElementData((ResourceRef) CaptionTitleSwitchTime);
            ctxt.WriteElementData((ResourceRef) CaptionTitleSwitchValue);
            ctxt.WriteElementData((ResourceRef) CaptionTitleValue);
            ctxt.WriteElementData((ResourceRef) CaptionTitleSceneNumber);
            ctxt.WriteElementData((ResourceRef) CaptionTitleThermostatMode);
            ctxt.WriteElementData((ResourceRef) CaptionValueOffUp);
            ctxt.WriteElementData((ResourceRef) CaptionValueOnDown);
            ctxt.WriteElementData((ResourceRef) CaptionValueAbsent);
            ctxt.WriteElementData((ResourceRef) CaptionValuePresent);
            ctxt.WriteElementData((ResourceRef) CaptionValueNight);
            ctxt.WriteElementData((ResourceRef) CaptionValueFreezeHeatProtection);
            ctxt.WriteElementData((ResourceRef) CaptionValueOff);
            ctxt.WriteElementData((ResourceRef) CaptionSwitchingChannel);
            ctxt.WriteElementData((ResourceRef) CaptionSwitchingTime);
            ctxt.WriteElementData((ResourceRef) CaptionWeekdays);
            ctxt.WriteElementData((ResourceRef) CaptionSwitchingValue);
            ctxt.WriteElementData((ResourceRef) CaptionSceneNr);
            ctxt.WriteElementData((ResourceRef) CaptionTimeSwitchLocked);
            ctxt.WriteElementData((ResourceRef) TextSaveChangedValues);
            ctxt.WriteElementData((ResourceRef) CaptionIntervalEndBehavior);
            ctxt.WriteElementData((ResourceRef) CaptionStopRecording);
            ctxt.WriteElementData((ResourceRef) CaptionContinuousMode);
            ctxt.WriteElementData((ResourceRef) CaptionOperatingMode);
            ctxt.WriteElementData((ResourceRef) CaptionPlayButton);
            ctxt.WriteElementData((ResourceRef) CaptionRecordButton);
            ctxt.WriteElementData((ResourceRef) CaptionStopButton);
            ctxt.WriteElementData((ResourceRef) CaptionDeleteRecords);
            ctxt.WriteElementData((ResourceRef) CaptionRecordHistory);
            ctxt.WriteElementData((ResourceRef) CaptionHistoryStart);
            ctxt.WriteElementData((ResourceRef) CaptionHistoryStop);
            ctxt.WriteElementData((ResourceRef) CaptionNumberOfRecords);
            ctxt.WriteElementData((ResourceRef) TextDataNotUpToDate);
            ctxt.WriteElementData((ResourceRef) CaptionModeComfort);
            ctxt.WriteElementData((ResourceRef) CaptionModeStandBy);
            ctxt.WriteElementData((ResourceRef) CaptionModeNight);
            ctxt.WriteElementData((ResourceRef) CaptionModeComfortExtension);
            ctxt.WriteElementData((ResourceRef) CaptionRoomTemperature);
            ctxt.WriteElementData((ResourceRef) CaptionState);
            ctxt.WriteElementData((ResourceRef) CaptionFrostHeatProtection);
			// TextSceneStored is written before the three scene texts and TextReadValues that have
			// Reset methods above.
			ctxt.WriteElementData((ResourceRef) TextSceneStored);
            ctxt.WriteElementData((ResourceRef) TextSceneStoring);
            ctxt.WriteElementData((ResourceRef) TextSceneDeleted);
			ctxt.WriteElementData((ResourceRef) TextSceneCanceled);
			ctxt.WriteElementData((ResourceRef)TextReadValues);
            ctxt.WriteElementData((ResourceRef) TextProgrammingModeActivated);
			ctxt.WriteElementData((ResourceRef) TextProgrammingModeLeft);
			ctxt.WriteElementData((ResourceRef) CaptionButtonVersions);
			ctxt.WriteElementData((ResourceRef) CaptionConfigurationVersion);
            ctxt.WriteElementData((ResourceRef) CaptionApplicationVersion);
			ctxt.WriteElementData((ResourceRef) CaptionFirmwareBauVersion);
            ctxt.WriteElementData((ResourceRef) CaptionSystemButton);
            ctxt.WriteElementData((ResourceRef) CaptionStandByButton);
            ctxt.WriteElementData((ResourceRef) CaptionCleaningButton);
            ctxt.WriteElementData((ResourceRef) CaptionServiceButton);
            ctxt.WriteElementData((ResourceRef) CaptionPasswordButton);
            ctxt.WriteElementData((ResourceRef) CaptionSystemInfoButton);
            ctxt.WriteElementData((ResourceRef) CaptionCloseButton);
            ctxt.WriteElementData((ResourceRef) CaptionOKButton);
            ctxt.WriteElementData((ResourceRef) CaptionCancelButton);
            ctxt.WriteElementData((ResourceRef) CaptionYesButton);
            ctxt.WriteElementData((ResourceRef) CaptionNoButton);
            ctxt.WriteElementData((ResourceRef) CaptionSaveButton);
            ctxt.WriteElementData((ResourceRef) CaptionEnterPassword);
            ctxt.WriteElementData((ResourceRef) CaptionReadingSystemInformation);
            ctxt.WriteElementData((ResourceRef) CaptionWritingSystemInformation);
            ctxt.WriteElementData((ResourceRef) TextLanguageChanged);
            ctxt.WriteElementData((ResourceRef) TextLanguageNotChanged);
            ctxt.WriteElementData((ResourceRef) TextInvalidPassword);
            ctxt.WriteElementData((ResourceRef) TextBcuReset);
            ctxt.WriteElementData((ResourceRef) TextBusPowerFail);
			ctxt.WriteElementData((ResourceRef) TextCleanDisplay);
			ctxt.WriteElementData((ResourceRef) TextCalibrationDone);
			ctxt.WriteElementData((ResourceRef) TextWarningScriptExecute);
			// The dialog texts follow in exactly the order of their Reset methods, ending with the
			// script-file text.
			ctxt.WriteElementData((ResourceRef) DialogTextConfiguationNotRead);
            ctxt.WriteElementData((ResourceRef) DialogTextConfigurationRead);
            ctxt.WriteElementData((ResourceRef) DialogTextInvalidTime);
            ctxt.WriteElementData((ResourceRef) DialogTextInvalidValue);
            ctxt.WriteElementData((ResourceRef) DialogTextInvalidSceneNumber);
            ctxt.WriteElementData((ResourceRef) DialogTextTouchPanelRestart);
            ctxt.WriteElementData((ResourceRef) DialogTextApplicationRestart);
            ctxt.WriteElementData((ResourceRef) DialogTextConfigurationNotWritten);
			ctxt.WriteElementData((ResourceRef) DialogTextSlideshowNotRead);
			ctxt.WriteElementData((ResourceRef) DialogTextSlideshowNotWritten);
			ctxt.WriteElementData((ResourceRef) DialogTextScriptFileNotExecuted);
            // The three browser-link texts come right after the dialog texts, matching the order
            // of their resets.
            ctxt.WriteElementData((ResourceRef) TextInvalidUrl);
            ctxt.WriteElementData((ResourceRef) TextEditBrowserLink);
            ctxt.WriteElementData((ResourceRef) TextChangeBrowserLinkForAllLanguages);
			ctxt.WriteElementData((ResourceRef) TextCopyApplicationFirmware);
			ctxt.WriteElementData((ResourceRef) CaptionButtonRestartApplication);
			ctxt.WriteElementData((ResourceRef) CaptionButtonRebootDevice);
            // Both values are outputs of CreateCommunicationObjects, which is given only
            // VisibleCommunicationObjects.
            ushort wAppData, wOS4Data;
            ctxt.CreateCommunicationObjects(VisibleCommunicationObjects, out wAppData, out wOS4Data);
            // Written after all text references as two two-byte values, wAppData first.
            ctxt.WriteElementData(wAppData);
            ctxt.WriteElementData(wOS4Data);
            // Comes after the last data write, so the size patched into the header at
            // wHeaderOffset covers every field above.
            ctxt.PatchElementSize(wHeaderOffset);
        }
        #endregion

    }
}

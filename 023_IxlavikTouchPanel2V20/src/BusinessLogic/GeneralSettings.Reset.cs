namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region NamespaceUsings

	using System.ComponentModel;
	using System.Xml.Serialization;

	#endregion

	/// <summary>
	/// Module 											: BLGeneralSettings
	/// Module Description 								: Allgemeine Einstellungen
	/// </summary>
	public partial class GeneralSettings : Element
	{
        #region ShouldSerialize Functions

        /// <summary>
        /// Each ShouldSerialize method is paired by name with the property after its prefix, so
        /// renaming either one silently breaks the pairing. Returning false means the component
        /// model treats the value as its default: it is not shown in bold in a property grid and is
        /// not written out. Each text check hands its field and the resource key of its language
        /// default to ImplementShouldSerializeText, and the answer depends on that helper's
        /// comparison.
        /// </summary>
        private bool ShouldSerializeCaptionDeleteRecords()
        {
            // The key string must match the one used in ResetCaptionDeleteRecords. If the two keys
            // differ, a value that Reset has just restored would still count as changed and be
            // saved.
            return ImplementShouldSerializeText(m_clCaptionDeleteRecords, "Default_CaptionDeleteRecords");
        }

        private bool ShouldSerializeCaptionRecordHistory()
        {
            // Uses the same key as ResetCaptionRecordHistory, so a text restored to its default is
            // no longer reported as changed.
            return ImplementShouldSerializeText(m_clCaptionRecordHistory, "Default_CaptionRecordHistory");
        }

        private bool ShouldSerializeCaptionHistoryStart()
        {
            return ImplementShouldSerializeText(m_clCaptionHistoryStart, "Default_CaptionHistoryStart");
        }

        private bool ShouldSerializeCaptionHistoryStop()
        {
            return ImplementShouldSerializeText(m_clCaptionHistoryStop, "Default_CaptionHistoryStop");
        }

        private bool ShouldSerializeCaptionNumberOfRecords()
        {
            return ImplementShouldSerializeText(m_clCaptionNumberOfRecords, "Default_CaptionNumberOfRecords");
        }

        private bool ShouldSerializeTextDataNotUpToDate()
        {
            // The Text and DialogText settings follow the same rule as the captions: the default
            // key is the property name with a Default_ prefix.
            return ImplementShouldSerializeText(m_clTextDataNotUpToDate, "Default_TextDataNotUpToDate");
        }

        private bool ShouldSerializeCaptionModeComfort()
        {
            return ImplementShouldSerializeText(m_clCaptionModeComfort, "Default_CaptionModeComfort");
        }

        private bool ShouldSerializeCaptionModeStandBy()
        {
            return ImplementShouldSerializeText(m_clCaptionModeStandBy, "Default_CaptionModeStandBy");
        }

        private bool ShouldSerializeCaptionModeNight()
        {
            return ImplementShouldSerializeText(m_clCaptionModeNight, "Default_CaptionModeNight");
        }

        private bool ShouldSerializeCaptionModeComfortExtension()
        {
            // The key must be spelled exactly like the property. A differing key would look up a
            // different default, or none, and the comparison would then follow whatever the helper
            // returns for that key.
            return ImplementShouldSerializeText(m_clCaptionModeComfortExtension, "Default_CaptionModeComfortExtension");
        }

        private bool ShouldSerializeCaptionRoomTemperature()
        {
            return ImplementShouldSerializeText(m_clCaptionRoomTemperature, "Default_CaptionRoomTemperature");
        }

        private bool ShouldSerializeCaptionState()
        {
            return ImplementShouldSerializeText(m_clCaptionState, "Default_CaptionState");
        }

        private bool ShouldSerializeCaptionFrostHeatProtection()
        {
            return ImplementShouldSerializeText(m_clCaptionFrostHeatProtection, "Default_CaptionFrostHeatProtection");
        }

        private bool ShouldSerializeTextSceneStored()
        {
            return ImplementShouldSerializeText(m_clTextSceneStored, "Default_TextSceneStored");
        }

        private bool ShouldSerializeTextSceneStoring()
        {
            return ImplementShouldSerializeText(m_clTextSceneStoring, "Default_TextSceneStoring");
        }

        private bool ShouldSerializeTextSceneDeleted()
        {
            return ImplementShouldSerializeText(m_clTextSceneDeleted, "Default_TextSceneDeleted");
        }

        private bool ShouldSerializeTextSceneCanceled()
        {
            return ImplementShouldSerializeText(m_clTextSceneCanceled, "Default_TextSceneCanceled");
        }

        private bool ShouldSerializeTextReadValues()
        {
            return ImplementShouldSerializeText(m_clTextReadValues, "Default_TextReadValues");
        }

        private bool ShouldSerializeTextProgrammingModeActivated()
        {
            return ImplementShouldSerializeText(m_clTextProgrammingModeActivated, "Default_TextProgrammingModeActivated");
        }

        private bool ShouldSerializeTextProgrammingModeLeft()
        {
            return ImplementShouldSerializeText(m_clTextProgrammingModeLeft, "Default_TextProgrammingModeLeft");
        }

        private bool ShouldSerializeCaptionButtonVersions()
        {
            return ImplementShouldSerializeText(m_clCaptionButtonVersions, "Default_CaptionButtonVersions");
        }

        private bool ShouldSerializeCaptionConfigurationVersion()
        {
            return ImplementShouldSerializeText(m_clCaptionConfigurationVersion, "Default_CaptionConfigurationVersion");
        }

        private bool ShouldSerializeCaptionApplicationVersion()
        {
            return ImplementShouldSerializeText(m_clCaptionApplicationVersion, "Default_CaptionApplicationVersion");
        }

        private bool ShouldSerializeCaptionFirmwareBauVersion()
        {
            // The key carries the property name unchanged, including its mixed wording, so
            // renaming the property means renaming the key as well.
            return ImplementShouldSerializeText(m_clCaptionFirmwareBauVersion, "Default_CaptionFirmwareBauVersion");
        }

        private bool ShouldSerializeDialogTextConfiguationNotRead()
        {
            // The key repeats the property's spelling letter for letter. Correcting the spelling
            // in only one of the property name, the field, or the key would break either the name
            // pairing or the default lookup.
            return ImplementShouldSerializeText(m_clDialogTextConfiguationNotRead, "Default_DialogTextConfiguationNotRead");
        }

        private bool ShouldSerializeDialogTextConfigurationRead()
        {
            return ImplementShouldSerializeText(m_clDialogTextConfigurationRead, "Default_DialogTextConfigurationRead");
        }

        private bool ShouldSerializeDialogTextInvalidTime()
        {
            return ImplementShouldSerializeText(m_clDialogTextInvalidTime, "Default_DialogTextInvalidTime");
        }

        private bool ShouldSerializeDialogTextInvalidValue()
        {
            return ImplementShouldSerializeText(m_clDialogTextInvalidValue, "Default_DialogTextInvalidValue");
        }

        private bool ShouldSerializeDialogTextInvalidSceneNumber()
        {
            return ImplementShouldSerializeText(m_clDialogTextInvalidSceneNumber, "Default_DialogTextInvalidSceneNumber");
        }

        private bool ShouldSerializeDialogTextTouchPanelRestart()
        {
            return ImplementShouldSerializeText(m_clDialogTextTouchPanelRestart, "Default_DialogTextTouchPanelRestart");
        }

        private bool ShouldSerializeDialogTextApplicationRestart()
        {
            return ImplementShouldSerializeText(m_clDialogTextApplicationRestart, "Default_DialogTextApplicationRestart");
        }

        private bool ShouldSerializeDialogTextConfigurationNotWritten()
        {
            return ImplementShouldSerializeText(m_clDialogTextConfigurationNotWritten, "Default_DialogTextConfigurationNotWritten");
        }

        private bool ShouldSerializeDialogTextSlideshowNotRead()
        {
            return ImplementShouldSerializeText(m_clDialogTextSlideshowNotRead, "Default_DialogTextSlideshowNotRead");
        }

        private bool ShouldSerializeDialogTextSlideshowNotWritten()
        {
            return ImplementShouldSerializeText(m_clDialogTextSlideshowNotWritten, "Default_DialogTextSlideshowNotWritten");
        }

        private bool ShouldSerializeDialogTextScriptFileNotExecuted()
        {
            return ImplementShouldSerializeText(m_clDialogTextScriptFileNotExecuted, "Default_DialogTextScriptFileNotExecuted");
        }

        private bool ShouldSerializeTextInvalidUrl()
        {
            return ImplementShouldSerializeText(m_clTextInvalidUrl, "Default_TextInvalidUrl");
        }

        private bool ShouldSerializeTextEditBrowserLink()
        {
            return ImplementShouldSerializeText(m_clTextEditBrowserLink, "Default_TextEditBrowserLink");
        }

        private bool ShouldSerializeTextChangeBrowserLinkForAllLanguages()
        {
            // This is the last text in the block that uses the language-default comparison. The
            // Language, password and proxy checks below compare against fixed values instead.
            return ImplementShouldSerializeText(m_clTextChangeBrowserLinkForAllLanguages, "Default_TextChangeBrowserLinkForAllLanguages");
        }

        /// <summary>
        /// Language is judged by its numeric value rather than by a text. Only a value other than
        /// zero is written, so zero is the value assumed when Language is missing from a saved
        /// file.
        /// </summary>
        private bool ShouldSerializeLanguage()
        {
            // ToUInt16 converts the setting to a 16-bit number, so only that number decides the
            // outcome, whatever other state the value carries.
            return (Language.ToUInt16() != 0);
        }

        /// <summary>
        /// Each user password is written only when its 16-bit value is not zero. A password left at
        /// zero is absent from the saved file, and on loading it takes whatever the property starts
        /// with.
        /// </summary>
        private bool ShouldSerializePasswordUserSystemAll()
        {
            // The comparison is numeric rather than textual, so two different password objects
            // that convert to the same non-zero number are both written.
            return (PasswordUserSystemAll.ToUInt16() != 0);
        }

        /// <summary>
        /// Follows the same zero-means-not-written rule as PasswordUserSystemAll. Keep all eight
        /// password checks aligned, so that loading a file treats a missing password the same way
        /// for every user level.
        /// </summary>
        private bool ShouldSerializePasswordUserCommissioning()
        {
            return (PasswordUserCommissioning.ToUInt16() != 0);
        }

        private bool ShouldSerializePasswordUserDisplay()
        {
            return (PasswordUserDisplay.ToUInt16() != 0);
        }

        private bool ShouldSerializePasswordUserCalibration()
        {
            return (PasswordUserCalibration.ToUInt16() != 0);
        }

        private bool ShouldSerializePasswordUserSignalling()
        {
            return (PasswordUserSignalling.ToUInt16() != 0);
        }

        private bool ShouldSerializePasswordUserTimeDate()
        {
            return (PasswordUserTimeDate.ToUInt16() != 0);
        }

        private bool ShouldSerializePasswordUserDataExchange()
        {
            return (PasswordUserDataExchange.ToUInt16() != 0);
        }

        private bool ShouldSerializePasswordUserScriptFile()
        {
            // This is the last password check. Any user level added later needs its own method in
            // this same form, or it will always be treated as changed.
            return (PasswordUserScriptFile.ToUInt16() != 0);
        }

        /// <summary>
        /// The proxy port is compared with a fixed text rather than a localized default, so its
        /// default does not change with the panel language.
        /// </summary>
        private bool ShouldSerializeProxyPort()
        {
            // Only the entry at index 0 of the text reference is compared. A difference held under
            // any other index does not by itself cause the port to be written.
            return GetStringFromTextRef(m_clProxyPort, 0) != "8080";
        }

        private bool ShouldSerializeTextCopyApplicationFirmware()
        {
            // This check sits after the fixed-value checks but still uses the language-default
            // comparison. Its key follows the Default_ plus property name rule.
            return ImplementShouldSerializeText(m_clTextCopyApplicationFirmware, "Default_TextCopyApplicationFirmware");
        }

        private bool ShouldSerializeCaptionButtonRestartApplication()
        {
            return ImplementShouldSerializeText(m_clCaptionButtonRestartApplication, "Default_CaptionButtonRestartApplication");
        }

        private bool ShouldSerializeCaptionButtonRebootDevice()
        {
            return ImplementShouldSerializeText(m_clCaptionButtonRebootDevice, "Default_CaptionButtonRebootDevice");
        }
        #endregion

        #region Reset Functions
        /// <summary>
        /// Each Reset method is found by name, like its ShouldSerialize counterpart, and restores
        /// the property to the value that counts as its default. Setting the value through the
        /// property rather than the field means any logic in the setter also runs on reset.
        /// </summary>
        private void ResetStandardPageID()
        {
            // The start page falls back to the main navigation page, a fixed reference that does
            // not depend on language.
            this.StandardPageID = PageRef.MainNavigationPage;
        }

        /// <summary>
        /// The FTP settings are reset through GetDefaultText with a literal argument instead of a
        /// Default_ resource key. Their defaults therefore come from the given text, not from a
        /// language table.
        /// </summary>
        private void ResetFTPUser()
        {
            // The argument is a literal value, not a key. Changing it changes the default FTP user
            // for every language.
            this.FTPUser = this.GetDefaultText("Touchpanel7");
        }

        private void ResetFTPPassword()
        {
            // The FTP password default is a literal passed to GetDefaultText. No ShouldSerialize
            // method is shown for it in this file, so reset is the only default handling it
            // receives here.
            this.FTPPassword = this.GetDefaultText("Password");
        }

        private void ResetFTPHost()
        {
            // The host default is a fixed literal and is not looked up by language.
            this.FTPHost = this.GetDefaultText("TP646150");
        }

        private void ResetFTPPort()
        {
            // The port is kept as text, so the default is the string form of the number and is not
            // checked as a number here.
            this.FTPPort = this.GetDefaultText("21");
        }

        private void ResetCaptionSystemButton()
        {
			// The captions and texts from here on are restored from the language default under the
			// key Default_ plus the property name. The same key must be used wherever that
			// setting's default is compared, otherwise a just-reset value counts as changed.
			this.CaptionSystemButton = GetLocalizedDefaultText("Default_CaptionSystemButton");
		}

        private void ResetCaptionCommissioningButton()
        {
			this.CaptionCommissioningButton = GetLocalizedDefaultText("Default_CaptionCommissioningButton");
		}

        private void ResetCaptionProgramButton()
        {
			this.CaptionProgramButton = GetLocalizedDefaultText("Default_CaptionProgramButton");
		}

        private void ResetCaptionReadCommissioningButton()
        {
			this.CaptionReadCommissioningButton = GetLocalizedDefaultText("Default_CaptionReadCommissioningButton");
		}

        private void ResetCaptionPhysicalAddress()
        {
			this.CaptionPhysicalAddress = GetLocalizedDefaultText("Default_CaptionPhysicalAddress");
		}

        private void ResetCaptionSourcePath()
        {
			this.CaptionSourcePath = GetLocalizedDefaultText("Default_CaptionSourcePath");
		}

        private void ResetCaptionUSBStick()
        {
			this.CaptionUSBStick = GetLocalizedDefaultText("Default_CaptionUSBStick");
		}

        private void ResetCaptionNoUSBStickAvailable()
        {
			this.CaptionNoUSBStickAvailable = GetLocalizedDefaultText("Default_CaptionNoUSBStickAvailable");
		}

        private void ResetTextConfigurationReadReboot()
        {
			// Dialog and message texts reset the same way as captions. The key names the text that
			// the panel displays.
			this.TextConfigurationReadReboot = GetLocalizedDefaultText("Default_TextConfigurationReadReboot");
		}

        private void ResetTextNoValidConfiguration()
        {
			this.TextNoValidConfiguration = GetLocalizedDefaultText("Default_TextNoValidConfiguration");
		}

        private void ResetCaptionDataExchangeButton()
        {
			this.CaptionDataExchangeButton = GetLocalizedDefaultText("Default_CaptionDataExchangeButton");
		}

        private void ResetCaptionWriteConfigurationButton()
        {
			this.CaptionWriteConfigurationButton = GetLocalizedDefaultText("Default_CaptionWriteConfigurationButton");
		}

        private void ResetCaptionReadSlideshowButton()
        {
			this.CaptionReadSlideshowButton = GetLocalizedDefaultText("Default_CaptionReadSlideshowButton");
		}

        private void ResetCaptionWriteSlideshowButton()
        {
			this.CaptionWriteSlideshowButton = GetLocalizedDefaultText("Default_CaptionWriteSlideshowButton");
		}

        private void ResetCaptionDestinationSourcePath()
        {
			this.CaptionDestinationSourcePath = GetLocalizedDefaultText("Default_CaptionDestinationSourcePath");
		}

        private void ResetTextDiaShowPicturesStored()
        {
			this.TextDiaShowPicturesStored = GetLocalizedDefaultText("Default_TextDiaShowPicturesStored");
		}

        private void ResetTextInvalidDestinationPath()
        {
			this.TextInvalidDestinationPath = GetLocalizedDefaultText("Default_TextInvalidDestinationPath");
		}

        private void ResetTextDestinationPathNotEmpty()
        {
			this.TextDestinationPathNotEmpty = GetLocalizedDefaultText("Default_TextDestinationPathNotEmpty");
		}

        private void ResetTextDiaShowResolutionWarning()
        {
			this.TextDiaShowResolutionWarning = GetLocalizedDefaultText("Default_TextDiaShowResolutionWarning");
		}

        private void ResetTextDiaShowReadSuccesfully()
        {
			this.TextDiaShowReadSuccesfully = GetLocalizedDefaultText("Default_TextDiaShowReadSuccesfully");
		}

        private void ResetTextConfigurationWrittenToUsb()
        {
			this.TextConfigurationWrittenToUsb = GetLocalizedDefaultText("Default_TextConfigurationWrittenToUsb");
		}

        private void ResetCaptionPageScriptFile()
        {
			this.CaptionPageScriptFile = GetLocalizedDefaultText("Default_CaptionPageScriptFile");
		}

        private void ResetCaptionButtonExecuteScriptFile()
        {
			this.CaptionButtonExecuteScriptFile = GetLocalizedDefaultText("Default_CaptionButtonExecuteScriptFile");
		}

        private void ResetCaptionScriptFile()
        {
			this.CaptionScriptFile = GetLocalizedDefaultText("Default_CaptionScriptFile");
		}

        private void ResetTextInvalidBatchFile()
        {
			this.TextInvalidBatchFile = GetLocalizedDefaultText("Default_TextInvalidBatchFile");
		}

        private void ResetTextDirectoryInsteadOfFile()
        {
			this.TextDirectoryInsteadOfFile = GetLocalizedDefaultText("Default_TextDirectoryInsteadOfFile");
		}

        private void ResetCaptionDisplayButton()
        {
			this.CaptionDisplayButton = GetLocalizedDefaultText("Default_CaptionDisplayButton");
		}

        private void ResetCaptionBrightnessActive()
        {
			this.CaptionBrightnessActive = GetLocalizedDefaultText("Default_CaptionBrightnessActive");
		}

        private void ResetCaptionBrightnessNight()
        {
			this.CaptionBrightnessNight = GetLocalizedDefaultText("Default_CaptionBrightnessNight");
		}

        private void ResetCaptionBrightnessStandBy()
        {
			this.CaptionBrightnessStandBy = GetLocalizedDefaultText("Default_CaptionBrightnessStandBy");
		}

        private void ResetCaptionCalibrationButton()
        {
			this.CaptionCalibrationButton = GetLocalizedDefaultText("Default_CaptionCalibrationButton");
		}

        private void ResetCaptionViewModeStandBy()
        {
			this.CaptionViewModeStandBy = GetLocalizedDefaultText("Default_CaptionViewModeStandBy");
		}

        private void ResetTextDisplayOff()
        {
			this.TextDisplayOff = GetLocalizedDefaultText("Default_TextDisplayOff");
		}

        private void ResetTextFixedImage()
        {
			this.TextFixedImage = GetLocalizedDefaultText("Default_TextFixedImage");
		}

        private void ResetTextDiaShow()
        {
			this.TextDiaShow = GetLocalizedDefaultText("Default_TextDiaShow");
		}

        private void ResetTextStandByOff()
        {
			this.TextStandByOff = GetLocalizedDefaultText("Default_TextStandByOff");
		}

        private void ResetCaptionStandByTimeout()
        {
			// The timeout caption is reset on its own. TextMinute and TextMinutes below are
			// separate singular and plural texts, and each keeps its own default.
			this.CaptionStandByTimeout = GetLocalizedDefaultText("Default_CaptionStandByTimeout");
		}

        private void ResetTextMinute()
        {
			// The singular and plural forms are stored separately, so resetting one does not touch
			// the other.
			this.TextMinute = GetLocalizedDefaultText("Default_TextMinute");
		}

        private void ResetTextMinutes()
        {
			this.TextMinutes = GetLocalizedDefaultText("Default_TextMinutes");
		}

        private void ResetCaptionSignalizationButton()
        {
			this.CaptionSignalizationButton = GetLocalizedDefaultText("Default_CaptionSignalizationButton");
		}

        private void ResetCaptionFeedbackToneButton()
        {
			this.CaptionFeedbackToneButton = GetLocalizedDefaultText("Default_CaptionFeedbackToneButton");
		}

        private void ResetCaptionVolumeField()
        {
			this.CaptionVolumeField = GetLocalizedDefaultText("Default_CaptionVolumeField");
		}

        private void ResetCaptionVolumeAlarmField()
        {
			this.CaptionVolumeAlarmField = GetLocalizedDefaultText("Default_CaptionVolumeAlarmField");
		}

        private void ResetCaptionDateTimeButton()
        {
			this.CaptionDateTimeButton = GetLocalizedDefaultText("Default_CaptionDateTimeButton");
		}

        private void ResetCaptionTimeField()
        {
			this.CaptionTimeField = GetLocalizedDefaultText("Default_CaptionTimeField");
		}

        private void ResetCaptionDateField()
        {
			this.CaptionDateField = GetLocalizedDefaultText("Default_CaptionDateField");
		}

        private void ResetCaptionTimeZone()
        {
			this.CaptionTimeZone = GetLocalizedDefaultText("Default_CaptionTimeZone");
		}

        private void ResetCaptionSummerWinterTime()
        {
			this.CaptionSummerWinterTime = GetLocalizedDefaultText("Default_CaptionSummerWinterTime");
		}

        private void ResetCaptionTimeSynchronisation()
        {
			this.CaptionTimeSynchronisation = GetLocalizedDefaultText("Default_CaptionTimeSynchronisation");
		}

        private void ResetCaptionApplyButton()
        {
			this.CaptionApplyButton = GetLocalizedDefaultText("Default_CaptionApplyButton");
		}

        private void ResetTextTimeZoneSelected()
        {
			this.TextTimeZoneSelected = GetLocalizedDefaultText("Default_TextTimeZoneSelected");
		}

        private void ResetTextRebootRequired()
        {
			this.TextRebootRequired = GetLocalizedDefaultText("Default_TextRebootRequired");
		}

        private void ResetTextInvalidDate()
        {
			this.TextInvalidDate = GetLocalizedDefaultText("Default_TextInvalidDate");
		}

        private void ResetCaptionNetworkButton()
        {
			this.CaptionNetworkButton = GetLocalizedDefaultText("Default_CaptionNetworkButton");
		}

        private void ResetCaptionIpAddress()
        {
			this.CaptionIpAddress = GetLocalizedDefaultText("Default_CaptionIpAddress");
		}

        private void ResetCaptionSubnetMask()
        {
			this.CaptionSubnetMask = GetLocalizedDefaultText("Default_CaptionSubnetMask");
		}

        private void ResetCaptionStandardGateway()
        {
			this.CaptionStandardGateway = GetLocalizedDefaultText("Default_CaptionStandardGateway");
		}

        private void ResetCaptionMacAddress()
        {
			this.CaptionMacAddress = GetLocalizedDefaultText("Default_CaptionMacAddress");
		}

        private void ResetCaptionStandByButton()
        {
			this.CaptionStandByButton = GetLocalizedDefaultText("Default_CaptionStandByButton");
		}

        private void ResetCaptionCleaningButton()
        {
			this.CaptionCleaningButton = GetLocalizedDefaultText("Default_CaptionCleaningButton");
		}

        private void ResetCaptionServiceButton()
        {
			this.CaptionServiceButton = GetLocalizedDefaultText("Default_CaptionServiceButton");
		}

        private void ResetCaptionPasswordButton()
        {
			this.CaptionPasswordButton = GetLocalizedDefaultText("Default_CaptionPasswordButton");
		}

        private void ResetCaptionSystemInfoButton()
        {
			this.CaptionSystemInfoButton = GetLocalizedDefaultText("Default_CaptionSystemInfoButton");
		}

        private void ResetCaptionCloseButton()
        {
			this.CaptionCloseButton = GetLocalizedDefaultText("Default_CaptionCloseButton");
		}

        private void ResetCaptionOKButton()
        {
			this.CaptionOKButton = GetLocalizedDefaultText("Default_CaptionOKButton");
		}

        private void ResetCaptionCancelButton()
        {
			this.CaptionCancelButton = GetLocalizedDefaultText("Default_CaptionCancelButton");
		}

        private void ResetCaptionYesButton()
        {
			this.CaptionYesButton = GetLocalizedDefaultText("Default_CaptionYesButton");
		}

        private void ResetCaptionNoButton()
        {
			this.CaptionNoButton = GetLocalizedDefaultText("Default_CaptionNoButton");
		}

        private void ResetCaptionSaveButton()
        {
			this.CaptionSaveButton = GetLocalizedDefaultText("Default_CaptionSaveButton");
		}

        private void ResetCaptionEnterPassword()
        {
			this.CaptionEnterPassword = GetLocalizedDefaultText("Default_CaptionEnterPassword");
		}

        private void ResetCaptionReadingSystemInformation()
        {
			this.CaptionReadingSystemInformation = GetLocalizedDefaultText("Default_CaptionReadingSystemInformation");
		}

        private void ResetCaptionWritingSystemInformation()
        {
			this.CaptionWritingSystemInformation = GetLocalizedDefaultText("Default_CaptionWritingSystemInformation");
		}

        private void ResetTextLanguageChanged()
        {
			this.TextLanguageChanged = GetLocalizedDefaultText("Default_TextLanguageChanged");
		}

        private void ResetTextLanguageNotChanged()
        {
			this.TextLanguageNotChanged = GetLocalizedDefaultText("Default_TextLanguageNotChanged");
		}

        private void ResetTextInvalidPassword()
        {
			this.TextInvalidPassword = GetLocalizedDefaultText("Default_TextInvalidPassword");
		}

        private void ResetTextBcuReset()
        {
			this.TextBcuReset = GetLocalizedDefaultText("Default_TextBcuReset");
		}

        private void ResetTextBusPowerFail()
        {
			this.TextBusPowerFail = GetLocalizedDefaultText("Default_TextBusPowerFail");
		}

        private void ResetTextCleanDisplay()
        {
			this.TextCleanDisplay = GetLocalizedDefaultText("Default_TextCleanDisplay");
		}

        private void ResetTextCalibrationDone()
        {
			this.TextCalibrationDone = GetLocalizedDefaultText("Default_TextCalibrationDone");
		}

        private void ResetTextWarningScriptExecute()
        {
			this.TextWarningScriptExecute = GetLocalizedDefaultText("Default_TextWarningScriptExecute");
		}

        private void ResetColumnTitleAlarm()
        {
			this.ColumnTitleAlarm = GetLocalizedDefaultText("Default_ColumnTitleAlarm");
		}

        private void ResetColumnTitleStatus()
        {
			this.ColumnTitleStatus = GetLocalizedDefaultText("Default_ColumnTitleStatus");
		}

        private void ResetColumnTitleTime()
        {
			this.ColumnTitleTime = GetLocalizedDefaultText("Default_ColumnTitleTime");
		}

        private void ResetCaptionStatusConfirmation()
        {
			this.CaptionStatusConfirmation = GetLocalizedDefaultText("Default_CaptionStatusConfirmation");
		}

        private void ResetCaptionStatusAppear()
        {
			this.CaptionStatusAppear = GetLocalizedDefaultText("Default_CaptionStatusAppear");
		}

        private void ResetCaptionStatusDisAppear()
        {
			this.CaptionStatusDisAppear = GetLocalizedDefaultText("Default_CaptionStatusDisAppear");
		}

        private void ResetCaptionStatusAcknowledge()
        {
			// This method's name and the property and key it uses differ. The value written is
			// CaptionConfirmationButton from Default_CaptionConfirmationButton.
			this.CaptionConfirmationButton = GetLocalizedDefaultText("Default_CaptionConfirmationButton");
		}

        private void ResetCaptionDeleteButton()
        {
			this.CaptionDeleteButton = GetLocalizedDefaultText("Default_CaptionDeleteButton");
		}

        private void ResetCaptionDeleteAllButton()
        {
			// This assigns CaptionDeleteAllButton, using the default stored under the DeleteAll key.
			this.CaptionDeleteAllButton = GetLocalizedDefaultText("Default_CaptionDeleteAllButton");
		}

        private void ResetColumnTitleMemoryType()
        {
			this.ColumnTitleMemoryType = GetLocalizedDefaultText("Default_ColumnTitleMemoryType");
		}

        private void ResetColumnTitleSize()
        {
			this.ColumnTitleSize = GetLocalizedDefaultText("Default_ColumnTitleSize");
		}

        private void ResetColumnTitleFree()
        {
			this.ColumnTitleFree = GetLocalizedDefaultText("Default_ColumnTitleFree");
		}

        private void ResetColumnTitleFile()
        {
			this.ColumnTitleFile = GetLocalizedDefaultText("Default_ColumnTitleFile");
		}

        private void ResetColumnTitleModule()
        {
			this.ColumnTitleModule = GetLocalizedDefaultText("Default_ColumnTitleModule");
		}

        private void ResetColumnTitleVersion()
        {
			this.ColumnTitleVersion = GetLocalizedDefaultText("Default_ColumnTitleVersion");
		}

        private void ResetColumnTitleDate()
        {
			this.ColumnTitleDate = GetLocalizedDefaultText("Default_ColumnTitleDate");
		}

        private void ResetTextHarddisk()
        {
			this.TextHarddisk = GetLocalizedDefaultText("Default_TextHarddisk");
		}

        private void ResetTextFlashcard()
        {
			this.TextFlashcard = GetLocalizedDefaultText("Default_TextFlashcard");
		}

        private void ResetCaptionMondayButton()
        {
			this.CaptionMondayButton = GetLocalizedDefaultText("Default_CaptionMondayButton");
		}

        private void ResetCaptionTuesdayButton()
        {
			this.CaptionTuesdayButton = GetLocalizedDefaultText("Default_CaptionTuesdayButton");
		}

        private void ResetCaptionWednesdayButton()
        {
			this.CaptionWednesdayButton = GetLocalizedDefaultText("Default_CaptionWednesdayButton");
		}

        private void ResetCaptionThursdayButton()
        {
			this.CaptionThursdayButton = GetLocalizedDefaultText("Default_CaptionThursdayButton");
		}

        private void ResetCaptionFridayButton()
        {
			this.CaptionFridayButton = GetLocalizedDefaultText("Default_CaptionFridayButton");
		}

        private void ResetCaptionSaturdayButton()
        {
			this.CaptionSaturdayButton = GetLocalizedDefaultText("Default_CaptionSaturdayButton");
		}

        private void ResetCaptionSundayButton()
        {
			this.CaptionSundayButton = GetLocalizedDefaultText("Default_CaptionSundayButton");
		}

        private void ResetCaptionTitleChannel()
        {
			this.CaptionTitleChannel = GetLocalizedDefaultText("Default_CaptionTitleChannel");
		}

        private void ResetCaptionTitleSwitchTimeNumber()
        {
			this.CaptionTitleSwitchTimeNumber = GetLocalizedDefaultText("Default_CaptionTitleSwitchTimeNumber");
		}

        private void ResetCaptionTitleSwitchTime()
        {
			this.CaptionTitleSwitchTime = GetLocalizedDefaultText("Default_CaptionTitleSwitchTime");
		}

        private void ResetCaptionTitleSwitchValue()
        {
			this.CaptionTitleSwitchValue = GetLocalizedDefaultText("Default_CaptionTitleSwitchValue");
		}

        private void ResetCaptionTitleValue()
        {
			this.CaptionTitleValue = GetLocalizedDefaultText("Default_CaptionTitleValue");
		}

        private void ResetCaptionTitleSceneNumber()
        {
			this.CaptionTitleSceneNumber = GetLocalizedDefaultText("Default_CaptionTitleSceneNumber");
		}

        private void ResetCaptionTitleThermostatMode()
        {
			this.CaptionTitleThermostatMode = GetLocalizedDefaultText("Default_CaptionTitleThermostatMode");
		}

        private void ResetCaptionValueOffUp()
        {
			this.CaptionValueOffUp = GetLocalizedDefaultText("Default_CaptionValueOffUp");
		}

        private void ResetCaptionValueOnDown()
        {
			this.CaptionValueOnDown = GetLocalizedDefaultText("Default_CaptionValueOnDown");
		}

        private void ResetCaptionValueAbsent()
        {
			this.CaptionValueAbsent = GetLocalizedDefaultText("Default_CaptionValueAbsent");
		}

        private void ResetCaptionValuePresent()
        {
			this.CaptionValuePresent = GetLocalizedDefaultText("Default_CaptionValuePresent");
		}

        private void ResetCaptionValueNight()
        {
			this.CaptionValueNight = GetLocalizedDefaultText("Default_CaptionValueNight");
		}

        private void ResetCaptionValueFreezeHeatProtection()
        {
			this.CaptionValueFreezeHeatProtection = GetLocalizedDefaultText("Default_CaptionValueFreezeHeatProtection");
		}

        private void ResetCaptionValueOff()
        {
			this.CaptionValueOff = GetLocalizedDefaultText("Default_CaptionValueOff");
		}

        private void ResetCaptionSwitchingChannel()
        {
			this.CaptionSwitchingChannel = GetLocalizedDefaultText("Default_CaptionSwitchingChannel");
		}

        private void ResetCaptionSwitchingTime()
        {
			this.CaptionSwitchingTime = GetLocalizedDefaultText("Default_CaptionSwitchingTime");
		}

        private void ResetCaptionWeekdays()
        {
			this.CaptionWeekdays = GetLocalizedDefaultText("Default_CaptionWeekdays");
		}

        private void ResetCaptionSwitchingValue()
        {
			this.CaptionSwitchingValue = GetLocalizedDefaultText("Default_CaptionSwitchingValue");
		}

        private void ResetCaptionSceneNr()
        {
			this.CaptionSceneNr = GetLocalizedDefaultText("Default_CaptionSceneNr");
		}

        private void ResetCaptionTimeSwitchLocked()
        {
			this.CaptionTimeSwitchLocked = GetLocalizedDefaultText("Default_CaptionTimeSwitchLocked");
		}

        private void ResetTextSaveChangedValues()
        {
			this.TextSaveChangedValues = GetLocalizedDefaultText("Default_TextSaveChangedValues");
		}

        private void ResetCaptionIntervalEndBehavior()
        {
			this.CaptionIntervalEndBehavior = GetLocalizedDefaultText("Default_CaptionIntervalEndBehavior");
		}

        private void ResetCaptionStopRecording()
        {
			this.CaptionStopRecording = GetLocalizedDefaultText("Default_CaptionStopRecording");
		}

        private void ResetCaptionContinuousMode()
        {
			this.CaptionContinuousMode = GetLocalizedDefaultText("Default_CaptionContinuousMode");
		}

        private void ResetCaptionOperatingMode()
        {
			this.CaptionOperatingMode = GetLocalizedDefaultText("Default_CaptionOperatingMode");
		}

        private void ResetCaptionPlayButton()
        {
			this.CaptionPlayButton = GetLocalizedDefaultText("Default_CaptionPlayButton");
		}

        private void ResetCaptionRecordButton()
        {
			this.CaptionRecordButton = GetLocalizedDefaultText("Default_CaptionRecordButton");
		}

        private void ResetCaptionStopButton()
        {
			this.CaptionStopButton = GetLocalizedDefaultText("Default_CaptionStopButton");
		}

        private void ResetCaptionDeleteRecords()
        {
			// From here on, each reset has a matching ShouldSerialize method above that uses the
			// same key. Keep each pair's key identical so that a reset value is not saved.
			this.CaptionDeleteRecords = GetLocalizedDefaultText("Default_CaptionDeleteRecords");
		}

        private void ResetCaptionRecordHistory()
        {
			this.CaptionRecordHistory = GetLocalizedDefaultText("Default_CaptionRecordHistory");
		}

        private void ResetCaptionHistoryStart()
        {
			this.CaptionHistoryStart = GetLocalizedDefaultText("Default_CaptionHistoryStart");
		}

        private void ResetCaptionHistoryStop()
        {
			this.CaptionHistoryStop = GetLocalizedDefaultText("Default_CaptionHistoryStop");
		}

        private void ResetCaptionNumberOfRecords()
        {
			this.CaptionNumberOfRecords = GetLocalizedDefaultText("Default_CaptionNumberOfRecords");
		}

        private void ResetTextDataNotUpToDate()
        {
			this.TextDataNotUpToDate = GetLocalizedDefaultText("Default_TextDataNotUpToDate");
		}

        private void ResetCaptionModeComfort()
        {
			// The key matches ShouldSerializeCaptionModeComfort, so after this reset the comfort
			// caption is left out of the saved file as long as the helper finds it equal to its
			// default.
			this.CaptionModeComfort = GetLocalizedDefaultText("Default_CaptionModeComfort");
		}

        private void ResetCaptionModeStandBy()
        {
			this.CaptionModeStandBy = GetLocalizedDefaultText("Default_CaptionModeStandBy");
		}

        private void ResetCaptionModeNight()
        {
			this.CaptionModeNight = GetLocalizedDefaultText("Default_CaptionModeNight");
		}

        private void ResetCaptionModeComfortExtension()
        {
			this.CaptionModeComfortExtension = GetLocalizedDefaultText("Default_CaptionModeComfortExtension");
		}

        private void ResetCaptionRoomTemperature()
        {
			this.CaptionRoomTemperature = GetLocalizedDefaultText("Default_CaptionRoomTemperature");
		}

        private void ResetCaptionState()
        {
			this.CaptionState = GetLocalizedDefaultText("Default_CaptionState");
		}

        private void ResetCaptionFrostHeatProtection()
        {
			// The frost and heat protection caption is separate from
			// CaptionValueFreezeHeatProtection. Each has its own key, and resetting one leaves the
			// other as it is.
			this.CaptionFrostHeatProtection = GetLocalizedDefaultText("Default_CaptionFrostHeatProtection");
		}

        private void ResetTextSceneStored()
        {
			// The key matches ShouldSerializeTextSceneStored. The other scene texts are compared
			// by ShouldSerialize methods above, but they are not reset in this file.
			this.TextSceneStored = GetLocalizedDefaultText("Default_TextSceneStored");
		}
        #endregion
    }
}

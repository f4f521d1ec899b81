/*
 * Supplies values for GeneralSettings fields that are missing from data serialized under older
 * format versions, and corrects the stand-by settings once such data has been loaded.
 * LoadFieldValueFromOldData receives the stored version number and a field, and checks four
 * version thresholds in rising order. Each field name it matches gets a fixed default or a value
 * derived from an older entry in the same SerializationInfo. Any field it does not match is handed
 * to the base class. The deserialization constructor runs the base constructor first and then
 * applies one version-dependent fix to the stand-by mode and timeout.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;


namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Represents the GeneralSettings element.
	/// </summary>
	public partial class GeneralSettings : Element
	{
		#region Overridden functions
		/// <summary>
		/// Loads a value from an old serialized element.
		/// </summary>
		/// <param name="clInfo">The instance of <b>SerializationInfo</b> that contains the serialized element.</param>
		/// <param name="bSerializeVersion">The version number of the serialized element.</param>
		/// <param name="clField">The element's property to load.</param>
		/// <returns>The value of the element's property.</returns>
		protected override object LoadFieldValueFromOldData(SerializationInfo clInfo, byte bSerializeVersion, FieldInfo clField)
		{
			// The four version blocks are separate if statements, not an else chain, so the tests
			// fall through. A version 1 stream can match a field in any block, while a version 3
			// stream skips the first two blocks. Example: version 3 with m_clFontFile fails the <
			// 2 and < 3 tests, then matches in the < 5 block and gets null.
			if (bSerializeVersion < 2)
			{
				if (clField.Name == "m_swColorScheme")
				{
					// The color scheme is rebuilt from the older entry m_enColorScheme. Unboxing
					// it as ushort succeeds only if the boxed enum's underlying type is ushort;
					// otherwise it throws InvalidCastException. The cast to short then
					// reinterprets the bits, so 65535 becomes -1.
					return (short)(ushort)clInfo.GetValue("m_enColorScheme", typeof(ColorScheme));
				}
				else if (clField.Name == "m_boAutomaticSummerWinterAdjust")
				{
					// For data older than version 2, automatic summer/winter adjustment defaults
					// to on, while time synchronisation and KNX time master default to off.
					return true;
				}
				else if (clField.Name == "m_boTimeSynchronisation")
				{
					return false;
				}
				else if (clField.Name == "m_boKNXTimeMaster")
				{
					return false;
				}
				else if (clField.Name == "m_enTimeDateAutoSend")
				{
					// Data older than version 2 has no automatic time/date send setting, so it
					// gets OncePerDay.
					return TimeDateAutoSend.OncePerDay;
				}
				else if (clField.Name == "m_clTextConfigurationReadReboot")
				{
					// Every text and caption field in this block is left null when loading data
					// older than version 2.
					return null;
				}
				else if (clField.Name == "m_clTextNoValidConfiguration")
				{
					return null;
				}
				else if (clField.Name == "m_clTextDiaShowPicturesStored")
				{
					return null;
				}
				else if (clField.Name == "m_clTextInvalidDestinationPath")
				{
					return null;
				}
				else if (clField.Name == "m_clTextDestinationPathNotEmpty")
				{
					return null;
				}
				else if (clField.Name == "m_clTextDiaShowResolutionWarning")
				{
					return null;
				}
				else if (clField.Name == "m_clTextDiaShowReadSuccesfully")
				{
					return null;
				}
				else if (clField.Name == "m_clTextConfigurationWrittenToUsb")
				{
					return null;
				}
				else if (clField.Name == "m_clTextInvalidBatchFile")
				{
					return null;
				}
				else if (clField.Name == "m_clTextDirectoryInsteadOfFile")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionViewModeStandBy")
				{
					return null;
				}
				else if (clField.Name == "m_clTextDisplayOff")
				{
					return null;
				}
				else if (clField.Name == "m_clTextFixedImage")
				{
					return null;
				}
				else if (clField.Name == "m_clTextDiaShow")
				{
					return null;
				}
				else if (clField.Name == "m_clTextStandByOff")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionStandByTimeout")
				{
					return null;
				}
				else if (clField.Name == "m_clTextMinute")
				{
					return null;
				}
				else if (clField.Name == "m_clTextMinutes")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionVolumeAlarmField")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionTimeZone")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionSummerWinterTime")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionTimeSynchronisation")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionApplyButton")
				{
					return null;
				}
				else if (clField.Name == "m_clTextTimeZoneSelected")
				{
					return null;
				}
				else if (clField.Name == "m_clTextRebootRequired")
				{
					return null;
				}
				else if (clField.Name == "m_clTextInvalidDate")
				{
					return null;
				}
				else if (clField.Name == "m_clTextHarddisk")
				{
					return null;
				}
				else if (clField.Name == "m_clTextFlashcard")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionSwitchingChannel")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionSwitchingTime")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionWeekdays")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionSwitchingValue")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionSceneNr")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionTimeSwitchLocked")
				{
					return null;
				}
				else if (clField.Name == "m_clTextSaveChangedValues")
				{
					return null;
				}
				else if (clField.Name == "m_clTextDataNotUpToDate")
				{
					return null;
				}
				else if (clField.Name == "m_clTextSceneStored")
				{
					return null;
				}
				else if (clField.Name == "m_clTextSceneStoring")
				{
					return null;
				}
				else if (clField.Name == "m_clTextSceneDeleted")
				{
					return null;
				}
				else if (clField.Name == "m_clTextSceneCanceled")
				{
					return null;
				}
				else if (clField.Name == "m_clTextReadValues")
				{
					return null;
				}
				else if (clField.Name == "m_clTextProgrammingModeActivated")
				{
					return null;
				}
				else if (clField.Name == "m_clTextProgrammingModeLeft")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionYesButton")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionNoButton")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionSaveButton")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionEnterPassword")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionReadingSystemInformation")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionWritingSystemInformation")
				{
					return null;
				}
				else if (clField.Name == "m_clTextLanguageChanged")
				{
					return null;
				}
				else if (clField.Name == "m_clTextLanguageNotChanged")
				{
					return null;
				}
				else if (clField.Name == "m_clTextInvalidPassword")
				{
					return null;
				}
				else if (clField.Name == "m_clTextBcuReset")
				{
					return null;
				}
				else if (clField.Name == "m_clTextBusPowerFail")
				{
					return null;
				}
				else if (clField.Name == "m_clTextCleanDisplay")
				{
					return null;
				}
				else if (clField.Name == "m_clTextCalibrationDone")
				{
					return null;
				}
				else if (clField.Name == "m_clTextWarningScriptExecute")
				{
					return null;
				}
				else if (clField.Name == "m_clTextInvalidUrl")
				{
					return null;
				}
			}

			// Fields matched here are absent from streams older than version 3, so versions 1 and
			// 2 both reach this block.
			if (bSerializeVersion < 3)
			{
				// The network captions are left null for these streams.
				if (clField.Name == "m_clCaptionNetworkButton")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionIpAddress")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionSubnetMask")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionStandardGateway")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionMacAddress")
				{
					return null;
				}
			}

			// For streams older than version 4, the character set and the three font styles get
			// Standard. The small, middle and large sizes get the byte values 11, 13 and 14.
			if (bSerializeVersion < 4)
			{
				if (clField.Name == "m_enCharacterSetExtended")
				{
					return CharacterSet.Standard;
				}
				else if (clField.Name == "m_bSmallFontSize")
				{
					// The size is boxed as byte rather than int so that the returned object
					// matches a byte field.
					return (byte)11;
				}
				else if (clField.Name == "m_enSmallFontStyle")
				{
					return FontStyle.Standard;
				}
				else if (clField.Name == "m_bMiddleFontSize")
				{
					return (byte)13;
				}
				else if (clField.Name == "m_enMiddleFontStyle")
				{
					return FontStyle.Standard;
				}
				else if (clField.Name == "m_bLargeFontSize")
				{
					return (byte)14;
				}
				else if (clField.Name == "m_enLargeFontStyle")
				{
					return FontStyle.Standard;
				}
			}

			// This block covers everything older than version 5: font file, FTP settings, display
			// stand-by, night reduction and clock view mode. The many captions added with these
			// settings are included too.
			if (bSerializeVersion < 5)
			{
				if (clField.Name == "m_clFontFile")
				{
					return null;
				}
				else if (clField.Name == "m_clFontFileData")
				{
					return null;
				}
				else if (clField.Name == "m_boEnableFTPTransfer")
				{
					// Both FTP flags default to off, and the user, password, host and port fields
					// are left null.
					return false;
				}
				else if (clField.Name == "m_boFTPTransfer")
				{
					return false;
				}
				else if (clField.Name == "m_clFTPUser")
				{
					return null;
				}
				else if (clField.Name == "m_clFTPPassword")
				{
					return null;
				}
				else if (clField.Name == "m_clFTPHost")
				{
					return null;
				}
				else if (clField.Name == "m_clFTPPort")
				{
					return null;
				}
				else if (clField.Name == "m_enDisplayStandByMode")
				{
					// Display stand-by and night reduction default to None.
					return DisplayStandByOff.None;
				}
				else if (clField.Name == "m_enNightReduction")
				{
					return Ixlavik.TouchPanel2V20.BusinessLogic.NightReduction.None;
				}
				else if (clField.Name == "m_bBrightnessNightReduction")
				{
					// Night-reduction brightness is boxed as byte 50 to match a byte field.
					return (byte)50;
				}
				else if (clField.Name == "m_enClockViewMode")
				{
					// The clock view mode is derived from the older boolean entry m_boViewClock.
					// GetValue throws SerializationException if that entry is absent from clInfo.
					if ((bool)clInfo.GetValue("m_boViewClock", typeof(bool)))
					{
						// A stored true maps to TimeOnly.
						return Ixlavik.TouchPanel2V20.BusinessLogic.ClockViewMode.TimeOnly;
					}
					else
					{
						// A stored false maps to None.
						return Ixlavik.TouchPanel2V20.BusinessLogic.ClockViewMode.None;
					}
				}
				else if (clField.Name == "m_boPasswordProtectionEditBrowserLink")
				{
					// Password protection for editing the browser link defaults to off, and its
					// password user is left null.
					return false;
				}
				else if (clField.Name == "m_clPasswordUserEditBrowserLink")
				{
					return null;
				}
				else if (clField.Name == "m_clTextEditBrowserLink")
				{
					return null;
				}
				else if (clField.Name == "m_clTextChangeBrowserLinkForAllLanguages")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionModeComfort")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionModeStandBy")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionModeNight")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionModeComfortExtension")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionRoomTemperature")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionState")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionFrostHeatProtection")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionButtonVersions")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionConfigurationVersion")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionApplicationVersion")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionFirmwareBauVersion")
				{
					return null;
				}
				else if (clField.Name == "m_clTextCopyApplicationFirmware")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionButtonRestartApplication")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionButtonRebootDevice")
				{
					return null;
				}
				else if (clField.Name == "m_clCaptionBrightnessNight")
				{
					return null;
				}
			}

			// Fields that no block matched go to the base class. This includes every field when
			// the stream is version 5 or newer.
			return base.LoadFieldValueFromOldData(clInfo, bSerializeVersion, clField);
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Protected constructor for deserialization.
		/// </summary>
		/// <param name="clInfo">The instance of <b>SerializationInfo</b> that contains the serialized element.</param>
		/// <param name="clContext">Looking at the context's <b>DeserializationContext</b> property you can get the version of the serialized object.</param>
		protected GeneralSettings(SerializationInfo clInfo, StreamingContext clContext) :
			base(clInfo, clContext)
		{
			// Only a DeserializationContext carries the serialized version. With any other context
			// object, or none, the stand-by fields are left as loaded.
			if (clContext.Context is DeserializationContext)
			{
				// The version is read again from the context rather than passed in, because this
				// constructor receives only SerializationInfo and StreamingContext.
				byte bSerializeVersion = ((DeserializationContext)clContext.Context).SerializeVersion;
				// m_enStandByTimeout is tested after base(clInfo, clContext) has returned. It is
				// compared through its byte value, so only a stored 0 triggers the fix, and only
				// for streams older than version 2.
				if (bSerializeVersion < 2 && (byte)m_enStandByTimeout == 0)
				{
					// no stand by
					m_enStandByMode = Ixlavik.TouchPanel2V20.BusinessLogic.StandByMode.NoStandBy;
					// The timeout is replaced so that it no longer holds 0. Example: version 1
					// data with timeout byte 0 ends with NoStandBy and After5Minutes. Version 1
					// data with a nonzero timeout, or version 2 data with 0, is left unchanged.
					m_enStandByTimeout = Ixlavik.TouchPanel2V20.BusinessLogic.StandByTimeout.After5Minutes;
				}
			}
		}
		#endregion
	}
}

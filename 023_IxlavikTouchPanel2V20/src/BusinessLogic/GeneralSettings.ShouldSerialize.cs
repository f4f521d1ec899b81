/*
 * Supplies the general-settings element with localized message properties that fall back to
 * resource defaults, switches off copy, cut and export for it, gives it a caption taken from the
 * device's text resources, and decides per property whether a stored value differs from its
 * default and so has to be serialized. Each TextRef getter here fills its backing field from
 * GetLocalizedDefaultText when the field is null or empty, and each setter reports a real change
 * through PropertyChanged with old and new value. The private ShouldSerialize methods compare a
 * backing field with either a fixed value or the resource key of its default. InitializeCaption
 * does nothing until Root and its Device are set.
 */
#region

using System.ComponentModel;

#endregion

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    public partial class GeneralSettings : Element
    {
        #region all defaults of GeneralSettings

        /// <summary>
        /// Text shown when writing the configuration did not succeed; the LocalizedText keys name
        /// the caption resource and the category resource this property is listed under, and
        /// DisplayOrder gives its position among the general settings.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_DialogTextConfigurationNotWritten", "26|PropCategory_CaptionGeneral")]
        [DisplayOrder(2694)]
        public TextRef DialogTextConfigurationNotWritten
        {
            // The getter never returns null or an empty text: it swaps either one for the
            // localized default before returning.
            get
            {
                // Both cases count as "not set": a field that was never assigned (null) and a
                // TextRef whose IsEmpty is true, e.g. after a setter call with an empty text.
                if (m_clDialogTextConfigurationNotWritten == null || m_clDialogTextConfigurationNotWritten.IsEmpty)
                {
                    // The default is written into the field itself, so later reads return the same
                    // instance without a new lookup; this write does not go through the setter and
                    // raises no PropertyChanged.
                    m_clDialogTextConfigurationNotWritten =
                        GetLocalizedDefaultText("Default_DialogTextConfigurationNotWritten");
                }
                return m_clDialogTextConfigurationNotWritten;
            }
            // Assigning null or an empty TextRef is accepted here; the next read of the getter
            // then replaces it with the default again.
            set
            {
                // The static object.Equals copes with null on either side, so setting null over
                // null, or a value equal to the current one, is a no-op and raises no
                // notification.
                if (!Equals(value, m_clDialogTextConfigurationNotWritten))
                {
                    // The old value has to be captured before the field is overwritten, otherwise
                    // PropertyChanged would receive the new value twice.
                    TextRef clOldValue = m_clDialogTextConfigurationNotWritten;
                    m_clDialogTextConfigurationNotWritten = value;
                    // The name passed must match the property name exactly, because the
                    // notification identifies the property only by this string.
                    PropertyChanged("DialogTextConfigurationNotWritten", clOldValue,
                                    m_clDialogTextConfigurationNotWritten);
                }
            }
        }

        /// <summary>
        /// Same lazy-default and change-notification scheme as above, for the text used when the
        /// slideshow could not be read.
        /// </summary>
        [DisplayOrder(2695)]
        [LocalizedText("ElementGeneralSettings_DialogTextSlideshowNotRead", "26|PropCategory_CaptionGeneral")]
        public TextRef DialogTextSlideshowNotRead
        {
            get
            {
                // Example: a project loaded without this text leaves the field null; the first
                // read stores and returns the text behind "Default_DialogTextSlideshowNotRead".
                if (m_clDialogTextSlideshowNotRead == null || m_clDialogTextSlideshowNotRead.IsEmpty)
                {
                    m_clDialogTextSlideshowNotRead = GetLocalizedDefaultText("Default_DialogTextSlideshowNotRead");
                }
                return m_clDialogTextSlideshowNotRead;
            }
            set
            {
                // Compared against the raw field, not against the getter, so assigning the default
                // text while the field is still null counts as a change and is notified.
                if (!Equals(value, m_clDialogTextSlideshowNotRead))
                {
                    TextRef clOldValue = m_clDialogTextSlideshowNotRead;
                    m_clDialogTextSlideshowNotRead = value;
                    // Carries the old field value, which may be null if the getter was never read
                    // before this assignment.
                    PropertyChanged("DialogTextSlideshowNotRead", clOldValue, m_clDialogTextSlideshowNotRead);
                }
            }
        }


        /// <summary>
        /// Text shown when the slideshow could not be written; follows the same pattern as its
        /// neighbours.
        /// </summary>
        [DisplayOrder(2696)]
        [LocalizedText("ElementGeneralSettings_DialogTextSlideshowNotWritten", "26|PropCategory_CaptionGeneral")]
        public TextRef DialogTextSlideshowNotWritten
        {
            get
            {
                // The fallback key is the property name prefixed with "Default_"; keep this key in
                // step with the property if the property is renamed.
                if (m_clDialogTextSlideshowNotWritten == null || m_clDialogTextSlideshowNotWritten.IsEmpty)
                {
                    m_clDialogTextSlideshowNotWritten =
                        GetLocalizedDefaultText("Default_DialogTextSlideshowNotWritten");
                }
                return m_clDialogTextSlideshowNotWritten;
            }
            set
            {
                // Only a value that differs according to Equals replaces the field; equal values
                // leave the old instance in place.
                if (!Equals(value, m_clDialogTextSlideshowNotWritten))
                {
                    TextRef clOldValue = m_clDialogTextSlideshowNotWritten;
                    m_clDialogTextSlideshowNotWritten = value;
                    // Notifies with the field as just assigned, so an empty value is reported as
                    // empty even though the getter would return the default.
                    PropertyChanged("DialogTextSlideshowNotWritten", clOldValue, m_clDialogTextSlideshowNotWritten);
                }
            }
        }

        /// <summary>
        /// Text shown when a script file could not be executed.
        /// </summary>
        [DisplayOrder(2697)]
        [LocalizedText("ElementGeneralSettings_DialogTextScriptFileNotExecuted", "26|PropCategory_CaptionGeneral")]
        public TextRef DialogTextScriptFileNotExecuted
        {
            get
            {
                // Null and IsEmpty are checked in this order; the short-circuit keeps IsEmpty from
                // being read on a null field.
                if (m_clDialogTextScriptFileNotExecuted == null || m_clDialogTextScriptFileNotExecuted.IsEmpty)
                {
                    m_clDialogTextScriptFileNotExecuted =
                        GetLocalizedDefaultText("Default_DialogTextScriptFileNotExecuted");
                }
                return m_clDialogTextScriptFileNotExecuted;
            }
            set
            {
                // Setter for the script-failure text; it follows the same compare, swap, notify
                // order as the other text setters in this file.
                if (!Equals(value, m_clDialogTextScriptFileNotExecuted))
                {
                    TextRef clOldValue = m_clDialogTextScriptFileNotExecuted;
                    m_clDialogTextScriptFileNotExecuted = value;
                    // Old value first, then the new one, matching the argument order of every
                    // other PropertyChanged call here.
                    PropertyChanged(
                        "DialogTextScriptFileNotExecuted", clOldValue, m_clDialogTextScriptFileNotExecuted);
                }
            }
        }

        /// <summary>
        /// Text shown for an invalid URL.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextInvalidUrl", "26|PropCategory_CaptionGeneral")]
        [DisplayOrder(2698)]
        public TextRef TextInvalidUrl
        {
            get
            {
                // Caching the default in the field means a later change of UI language does not
                // refresh it through this getter, since the field is no longer null or empty.
                if (m_clTextInvalidUrl == null || m_clTextInvalidUrl.IsEmpty)
                {
                    m_clTextInvalidUrl = GetLocalizedDefaultText("Default_TextInvalidUrl");
                }
                return m_clTextInvalidUrl;
            }
            set
            {
                // No notification is sent when the value is unchanged, so listeners see at most
                // one change per distinct assignment.
                if (!Equals(value, m_clTextInvalidUrl))
                {
                    TextRef clOldValue = m_clTextInvalidUrl;
                    m_clTextInvalidUrl = value;
                    PropertyChanged("TextInvalidUrl", clOldValue, m_clTextInvalidUrl);
                }
            }
        }

        /// <summary>
        /// Text used for editing a browser link.
        /// </summary>
        [DisplayOrder(2699)]
        [LocalizedText("ElementGeneralSettings_TextEditBrowserLink", "26|PropCategory_CaptionGeneral")]
        public TextRef TextEditBrowserLink
        {
            get
            {
                // Falls back to the resource "Default_TextEditBrowserLink" when nothing is stored.
                if (m_clTextEditBrowserLink == null || m_clTextEditBrowserLink.IsEmpty)
                {
                    m_clTextEditBrowserLink = GetLocalizedDefaultText("Default_TextEditBrowserLink");
                }
                return m_clTextEditBrowserLink;
            }
            set
            {
                // Setter for the browser-link edit text, following the same guarded assignment as
                // the others.
                if (!Equals(value, m_clTextEditBrowserLink))
                {
                    TextRef clOldValue = m_clTextEditBrowserLink;
                    m_clTextEditBrowserLink = value;
                    PropertyChanged("TextEditBrowserLink", clOldValue, m_clTextEditBrowserLink);
                }
            }
        }


        /// <summary>
        /// Text used when a browser link is changed for all languages; its display order follows
        /// directly after the edit-link text.
        /// </summary>
        [DisplayOrder(2700)]
        [LocalizedText("ElementGeneralSettings_TextChangeBrowserLinkForAllLanguages", "26|PropCategory_CaptionGeneral")
        ]
        public TextRef TextChangeBrowserLinkForAllLanguages
        {
            get
            {
                // Same null-or-empty condition as the other getters, only wrapped over several
                // lines.
                if (
                    m_clTextChangeBrowserLinkForAllLanguages == null ||
                    m_clTextChangeBrowserLinkForAllLanguages.IsEmpty)
                {
                    m_clTextChangeBrowserLinkForAllLanguages =
                        GetLocalizedDefaultText("Default_TextChangeBrowserLinkForAllLanguages");
                }
                return m_clTextChangeBrowserLinkForAllLanguages;
            }
            set
            {
                // An equal value ends the setter here; a different one, including null, continues
                // to the assignment below.
                if (!Equals(value, m_clTextChangeBrowserLinkForAllLanguages))
                {
                    TextRef clOldValue = m_clTextChangeBrowserLinkForAllLanguages;
                    m_clTextChangeBrowserLinkForAllLanguages = value;
                    // The property name string is split from the call only by layout; it must
                    // still read exactly "TextChangeBrowserLinkForAllLanguages".
                    PropertyChanged(
                        "TextChangeBrowserLinkForAllLanguages", clOldValue, m_clTextChangeBrowserLinkForAllLanguages);
                }
            }
        }

        /// <summary>
        /// Browsable(false) keeps this flag out of the property grid; the element always reports
        /// that it cannot be copied.
        /// </summary>
        [Browsable(false)]
        public override bool CanCopy
        {
            // Constant result: no state of the element can make copying possible.
            get { return false; }
        }

        /// <summary>
        /// Hidden from the property grid as well; cutting is refused in every case.
        /// </summary>
        [Browsable(false)]
        public override bool CanCut
        {
            get { return false; }
        }

        #region XML export/import

        /// <summary>
        /// Returns false for every instance, so the element reports that it cannot be exported;
        /// unlike CanCopy and CanCut it carries no Browsable attribute.
        /// </summary>
        public override bool CanExport
        {
            get { return false; }
        }

        #endregion XML export/import

        /// <summary>
        /// General settings get their own caption because their invisible defaults need invisible caption properties
        /// </summary>
        public override void InitializeCaption()
        {
            // Root is read once into a local so the null checks and the later use see the same
            // object.
            Root clRoot = Root;

            // Without a root there is no device to ask for text resources, so the caption stays as
            // it was.
            if (clRoot == null)
            {
                return;
            }

            // The device owns the TextResourceManager; without it the caption cannot be resolved
            // and is left unchanged.
            if (clRoot.Device == null)
            {
                return;
            }

            TextResourceManager textManager = clRoot.Device.TextResourceManager;

            // A missing text manager is tolerated silently as well: all three missing cases return
            // without throwing and without touching Caption.
            if (textManager != null)
            {
                // The fixed key means every call asks for the same resource, so repeated
                // initialization yields the same caption resource instead of a new one for each
                // call.
                Caption = textManager.FindOrAddTextResource("$Invisible$GeneralSettings");
            }
        }

        #endregion

        #region 

        /// <summary>
        /// These methods follow the ShouldSerializeXxx naming convention of System.ComponentModel:
        /// a serializer or property grid that honours it finds them by name through reflection even
        /// though they are private, so each name must match its property name letter for letter,
        /// and renaming a property without its method breaks the pairing without any compile error.
        /// </summary>
        private bool ShouldSerializeStandardPageID()
        {
            // Serialized only when the start page differs from PageRef.MainNavigationPage,
            // compared with the != operator of PageRef; keeping the main navigation page writes
            // nothing.
            return m_clStandardPageID != PageRef.MainNavigationPage;
        }

        /// <summary>
        /// The FTP settings are compared as strings: the stored TextRef is turned into text by
        /// GetStringFromTextRef and checked against a fixed literal.
        /// </summary>
        private bool ShouldSerializeFTPUser()
        {
            // String inequality in C# is ordinal and case-sensitive, so a user name differing from
            // the literal only in letter case counts as changed and is written.
            return (GetStringFromTextRef(m_clFTPUser) != "Touchpanel7");
        }

        /// <summary>
        /// Returns true only when the stored password text differs from the literal; an equal value
        /// is left out of the serialized data.
        /// </summary>
        private bool ShouldSerializeFTPPassword()
        {
            return (GetStringFromTextRef(m_clFTPPassword) != "Password");
        }

        /// <summary>
        /// Host name check uses the same rule: exact text equality with the literal means
        /// "default", anything else is serialized.
        /// </summary>
        private bool ShouldSerializeFTPHost()
        {
            return (GetStringFromTextRef(m_clFTPHost) != "TP646150");
        }

        /// <summary>
        /// The port is held as text, so the comparison is textual, not numeric.
        /// </summary>
        private bool ShouldSerializeFTPPort()
        {
            // Example: "21" is treated as default and not written, while "021" or " 21" differ as
            // strings and are serialized even though they would parse to the same number.
            return (GetStringFromTextRef(m_clFTPPort) != "21");
        }

        /// <summary>
        /// From here on each text setting delegates to ImplementShouldSerializeText with its
        /// backing field and the resource key of its default, so the decision for all of them rests
        /// on that one helper.
        /// </summary>
        private bool ShouldSerializeCaptionSystemButton()
        {
            // The key is the field name without its m_cl prefix, preceded by "Default_", the same
            // form the getters above pass to GetLocalizedDefaultText.
            return ImplementShouldSerializeText(m_clCaptionSystemButton, "Default_CaptionSystemButton");
        }

        private bool ShouldSerializeCaptionCommissioningButton()
        {
            return ImplementShouldSerializeText(m_clCaptionCommissioningButton, "Default_CaptionCommissioningButton");
        }

        private bool ShouldSerializeCaptionProgramButton()
        {
            return ImplementShouldSerializeText(m_clCaptionProgramButton, "Default_CaptionProgramButton");
        }

        private bool ShouldSerializeCaptionReadCommissioningButton()
        {
            // A call split over two lines only for length; the field and the key still have to
            // name the same setting.
            return ImplementShouldSerializeText(
                m_clCaptionReadCommissioningButton, "Default_CaptionReadCommissioningButton");
        }

        private bool ShouldSerializeCaptionPhysicalAddress()
        {
            // If a field and its key ever named different settings, the check would compare the
            // value against the wrong default text.
            return ImplementShouldSerializeText(m_clCaptionPhysicalAddress, "Default_CaptionPhysicalAddress");
        }

        private bool ShouldSerializeCaptionSourcePath()
        {
            return ImplementShouldSerializeText(m_clCaptionSourcePath, "Default_CaptionSourcePath");
        }

        private bool ShouldSerializeCaptionUSBStick()
        {
            return ImplementShouldSerializeText(m_clCaptionUSBStick, "Default_CaptionUSBStick");
        }

        private bool ShouldSerializeCaptionNoUSBStickAvailable()
        {
            return ImplementShouldSerializeText(m_clCaptionNoUSBStickAvailable, "Default_CaptionNoUSBStickAvailable");
        }

        /// <summary>
        /// The message texts start here and use the same helper; only the field and key change from
        /// method to method.
        /// </summary>
        private bool ShouldSerializeTextConfigurationReadReboot()
        {
            return ImplementShouldSerializeText(m_clTextConfigurationReadReboot, "Default_TextConfigurationReadReboot");
        }

        private bool ShouldSerializeTextNoValidConfiguration()
        {
            return ImplementShouldSerializeText(m_clTextNoValidConfiguration, "Default_TextNoValidConfiguration");
        }

        private bool ShouldSerializeCaptionDataExchangeButton()
        {
            // The data-exchange group follows: button captions and path texts for configuration
            // and slideshow transfer.
            return ImplementShouldSerializeText(m_clCaptionDataExchangeButton, "Default_CaptionDataExchangeButton");
        }

        private bool ShouldSerializeCaptionWriteConfigurationButton()
        {
            return ImplementShouldSerializeText(
                m_clCaptionWriteConfigurationButton, "Default_CaptionWriteConfigurationButton");
        }

        private bool ShouldSerializeCaptionReadSlideshowButton()
        {
            return ImplementShouldSerializeText(m_clCaptionReadSlideshowButton, "Default_CaptionReadSlideshowButton");
        }

        private bool ShouldSerializeCaptionWriteSlideshowButton()
        {
            return ImplementShouldSerializeText(m_clCaptionWriteSlideshowButton, "Default_CaptionWriteSlideshowButton");
        }

        private bool ShouldSerializeCaptionDestinationSourcePath()
        {
            return ImplementShouldSerializeText(
                m_clCaptionDestinationSourcePath, "Default_CaptionDestinationSourcePath");
        }

        /// <summary>
        /// Slideshow message texts; the key must keep the same spelling as the field, "DiaShow"
        /// included.
        /// </summary>
        private bool ShouldSerializeTextDiaShowPicturesStored()
        {
            return ImplementShouldSerializeText(m_clTextDiaShowPicturesStored, "Default_TextDiaShowPicturesStored");
        }

        private bool ShouldSerializeTextInvalidDestinationPath()
        {
            return ImplementShouldSerializeText(m_clTextInvalidDestinationPath, "Default_TextInvalidDestinationPath");
        }

        private bool ShouldSerializeTextDestinationPathNotEmpty()
        {
            return ImplementShouldSerializeText(
                m_clTextDestinationPathNotEmpty, "Default_TextDestinationPathNotEmpty");
        }

        private bool ShouldSerializeTextDiaShowResolutionWarning()
        {
            return ImplementShouldSerializeText(
                m_clTextDiaShowResolutionWarning, "Default_TextDiaShowResolutionWarning");
        }

        /// <summary>
        /// The method name has to match the property name exactly, so its spelling stays as it is
        /// as long as the property keeps the same spelling.
        /// </summary>
        private bool ShouldSerializeTextDiaShowReadSuccesfully()
        {
            return ImplementShouldSerializeText(m_clTextDiaShowReadSuccesfully, "Default_TextDiaShowReadSuccesfully");
        }

        private bool ShouldSerializeTextConfigurationWrittenToUsb()
        {
            return ImplementShouldSerializeText(
                m_clTextConfigurationWrittenToUsb, "Default_TextConfigurationWrittenToUsb");
        }

        /// <summary>
        /// Script-file captions and their error texts.
        /// </summary>
        private bool ShouldSerializeCaptionPageScriptFile()
        {
            return ImplementShouldSerializeText(m_clCaptionPageScriptFile, "Default_CaptionPageScriptFile");
        }

        private bool ShouldSerializeCaptionButtonExecuteScriptFile()
        {
            return ImplementShouldSerializeText(
                m_clCaptionButtonExecuteScriptFile, "Default_CaptionButtonExecuteScriptFile");
        }

        private bool ShouldSerializeCaptionScriptFile()
        {
            return ImplementShouldSerializeText(m_clCaptionScriptFile, "Default_CaptionScriptFile");
        }

        private bool ShouldSerializeTextInvalidBatchFile()
        {
            return ImplementShouldSerializeText(m_clTextInvalidBatchFile, "Default_TextInvalidBatchFile");
        }

        private bool ShouldSerializeTextDirectoryInsteadOfFile()
        {
            return ImplementShouldSerializeText(m_clTextDirectoryInsteadOfFile, "Default_TextDirectoryInsteadOfFile");
        }

        /// <summary>
        /// Display and brightness captions begin here.
        /// </summary>
        private bool ShouldSerializeCaptionDisplayButton()
        {
            return ImplementShouldSerializeText(m_clCaptionDisplayButton, "Default_CaptionDisplayButton");
        }

        private bool ShouldSerializeCaptionBrightnessActive()
        {
            return ImplementShouldSerializeText(m_clCaptionBrightnessActive, "Default_CaptionBrightnessActive");
        }

        private bool ShouldSerializeCaptionBrightnessNight()
        {
            return ImplementShouldSerializeText(m_clCaptionBrightnessNight, "Default_CaptionBrightnessNight");
        }

        private bool ShouldSerializeCaptionBrightnessStandBy()
        {
            return ImplementShouldSerializeText(m_clCaptionBrightnessStandBy, "Default_CaptionBrightnessStandBy");
        }

        private bool ShouldSerializeCaptionCalibrationButton()
        {
            return ImplementShouldSerializeText(m_clCaptionCalibrationButton, "Default_CaptionCalibrationButton");
        }

        /// <summary>
        /// Stand-by view mode captions and the texts for its choices.
        /// </summary>
        private bool ShouldSerializeCaptionViewModeStandBy()
        {
            return ImplementShouldSerializeText(m_clCaptionViewModeStandBy, "Default_CaptionViewModeStandBy");
        }

        private bool ShouldSerializeTextDisplayOff()
        {
            return ImplementShouldSerializeText(m_clTextDisplayOff, "Default_TextDisplayOff");
        }

        private bool ShouldSerializeTextFixedImage()
        {
            return ImplementShouldSerializeText(m_clTextFixedImage, "Default_TextFixedImage");
        }

        private bool ShouldSerializeTextDiaShow()
        {
            return ImplementShouldSerializeText(m_clTextDiaShow, "Default_TextDiaShow");
        }

        private bool ShouldSerializeTextStandByOff()
        {
            return ImplementShouldSerializeText(m_clTextStandByOff, "Default_TextStandByOff");
        }

        private bool ShouldSerializeCaptionStandByTimeout()
        {
            return ImplementShouldSerializeText(m_clCaptionStandByTimeout, "Default_CaptionStandByTimeout");
        }

        /// <summary>
        /// Singular and plural minute texts are separate settings, each with its own default key
        /// and its own check.
        /// </summary>
        private bool ShouldSerializeTextMinute()
        {
            return ImplementShouldSerializeText(m_clTextMinute, "Default_TextMinute");
        }

        private bool ShouldSerializeTextMinutes()
        {
            return ImplementShouldSerializeText(m_clTextMinutes, "Default_TextMinutes");
        }

        /// <summary>
        /// Signalization and volume captions.
        /// </summary>
        private bool ShouldSerializeCaptionSignalizationButton()
        {
            return ImplementShouldSerializeText(m_clCaptionSignalizationButton, "Default_CaptionSignalizationButton");
        }

        private bool ShouldSerializeCaptionFeedbackToneButton()
        {
            return ImplementShouldSerializeText(m_clCaptionFeedbackToneButton, "Default_CaptionFeedbackToneButton");
        }

        private bool ShouldSerializeCaptionVolumeField()
        {
            return ImplementShouldSerializeText(m_clCaptionVolumeField, "Default_CaptionVolumeField");
        }

        private bool ShouldSerializeCaptionVolumeAlarmField()
        {
            return ImplementShouldSerializeText(m_clCaptionVolumeAlarmField, "Default_CaptionVolumeAlarmField");
        }

        /// <summary>
        /// Date and time settings captions.
        /// </summary>
        private bool ShouldSerializeCaptionDateTimeButton()
        {
            return ImplementShouldSerializeText(m_clCaptionDateTimeButton, "Default_CaptionDateTimeButton");
        }

        private bool ShouldSerializeCaptionTimeField()
        {
            return ImplementShouldSerializeText(m_clCaptionTimeField, "Default_CaptionTimeField");
        }

        private bool ShouldSerializeCaptionDateField()
        {
            return ImplementShouldSerializeText(m_clCaptionDateField, "Default_CaptionDateField");
        }

        private bool ShouldSerializeCaptionTimeZone()
        {
            return ImplementShouldSerializeText(m_clCaptionTimeZone, "Default_CaptionTimeZone");
        }

        private bool ShouldSerializeCaptionSummerWinterTime()
        {
            return ImplementShouldSerializeText(m_clCaptionSummerWinterTime, "Default_CaptionSummerWinterTime");
        }

        private bool ShouldSerializeCaptionTimeSynchronisation()
        {
            return ImplementShouldSerializeText(
                m_clCaptionTimeSynchronisation, "Default_CaptionTimeSynchronisation");
        }

        private bool ShouldSerializeCaptionApplyButton()
        {
            return ImplementShouldSerializeText(m_clCaptionApplyButton, "Default_CaptionApplyButton");
        }

        /// <summary>
        /// Messages shown around time zone and date changes.
        /// </summary>
        private bool ShouldSerializeTextTimeZoneSelected()
        {
            return ImplementShouldSerializeText(m_clTextTimeZoneSelected, "Default_TextTimeZoneSelected");
        }

        private bool ShouldSerializeTextRebootRequired()
        {
            return ImplementShouldSerializeText(m_clTextRebootRequired, "Default_TextRebootRequired");
        }

        private bool ShouldSerializeTextInvalidDate()
        {
            return ImplementShouldSerializeText(m_clTextInvalidDate, "Default_TextInvalidDate");
        }

        /// <summary>
        /// Network captions; each address field has its own default key.
        /// </summary>
        private bool ShouldSerializeCaptionNetworkButton()
        {
            return ImplementShouldSerializeText(m_clCaptionNetworkButton, "Default_CaptionNetworkButton");
        }

        private bool ShouldSerializeCaptionIpAddress()
        {
            return ImplementShouldSerializeText(m_clCaptionIpAddress, "Default_CaptionIpAddress");
        }

        private bool ShouldSerializeCaptionSubnetMask()
        {
            return ImplementShouldSerializeText(m_clCaptionSubnetMask, "Default_CaptionSubnetMask");
        }

        private bool ShouldSerializeCaptionStandardGateway()
        {
            return ImplementShouldSerializeText(m_clCaptionStandardGateway, "Default_CaptionStandardGateway");
        }

        private bool ShouldSerializeCaptionMacAddress()
        {
            return ImplementShouldSerializeText(m_clCaptionMacAddress, "Default_CaptionMacAddress");
        }

        /// <summary>
        /// Captions of the system menu buttons.
        /// </summary>
        private bool ShouldSerializeCaptionStandByButton()
        {
            return ImplementShouldSerializeText(m_clCaptionStandByButton, "Default_CaptionStandByButton");
        }

        private bool ShouldSerializeCaptionCleaningButton()
        {
            return ImplementShouldSerializeText(m_clCaptionCleaningButton, "Default_CaptionCleaningButton");
        }

        private bool ShouldSerializeCaptionServiceButton()
        {
            return ImplementShouldSerializeText(m_clCaptionServiceButton, "Default_CaptionServiceButton");
        }

        private bool ShouldSerializeCaptionPasswordButton()
        {
            return ImplementShouldSerializeText(m_clCaptionPasswordButton, "Default_CaptionPasswordButton");
        }

        private bool ShouldSerializeCaptionSystemInfoButton()
        {
            return ImplementShouldSerializeText(m_clCaptionSystemInfoButton, "Default_CaptionSystemInfoButton");
        }

        private bool ShouldSerializeCaptionCloseButton()
        {
            return ImplementShouldSerializeText(m_clCaptionCloseButton, "Default_CaptionCloseButton");
        }

        /// <summary>
        /// Generic dialog button captions.
        /// </summary>
        private bool ShouldSerializeCaptionOKButton()
        {
            return ImplementShouldSerializeText(m_clCaptionOKButton, "Default_CaptionOKButton");
        }

        private bool ShouldSerializeCaptionCancelButton()
        {
            return ImplementShouldSerializeText(m_clCaptionCancelButton, "Default_CaptionCancelButton");
        }

        private bool ShouldSerializeCaptionYesButton()
        {
            return ImplementShouldSerializeText(m_clCaptionYesButton, "Default_CaptionYesButton");
        }

        private bool ShouldSerializeCaptionNoButton()
        {
            return ImplementShouldSerializeText(m_clCaptionNoButton, "Default_CaptionNoButton");
        }

        private bool ShouldSerializeCaptionSaveButton()
        {
            return ImplementShouldSerializeText(m_clCaptionSaveButton, "Default_CaptionSaveButton");
        }

        /// <summary>
        /// Password and system-information captions and related messages.
        /// </summary>
        private bool ShouldSerializeCaptionEnterPassword()
        {
            return ImplementShouldSerializeText(m_clCaptionEnterPassword, "Default_CaptionEnterPassword");
        }

        private bool ShouldSerializeCaptionReadingSystemInformation()
        {
            return ImplementShouldSerializeText(
                m_clCaptionReadingSystemInformation, "Default_CaptionReadingSystemInformation");
        }

        private bool ShouldSerializeCaptionWritingSystemInformation()
        {
            return ImplementShouldSerializeText(
                m_clCaptionWritingSystemInformation, "Default_CaptionWritingSystemInformation");
        }

        private bool ShouldSerializeTextLanguageChanged()
        {
            return ImplementShouldSerializeText(m_clTextLanguageChanged, "Default_TextLanguageChanged");
        }

        private bool ShouldSerializeTextLanguageNotChanged()
        {
            return ImplementShouldSerializeText(m_clTextLanguageNotChanged, "Default_TextLanguageNotChanged");
        }

        private bool ShouldSerializeTextInvalidPassword()
        {
            return ImplementShouldSerializeText(m_clTextInvalidPassword, "Default_TextInvalidPassword");
        }

        /// <summary>
        /// Status messages about the device and the display.
        /// </summary>
        private bool ShouldSerializeTextBcuReset()
        {
            return ImplementShouldSerializeText(m_clTextBcuReset, "Default_TextBcuReset");
        }

        private bool ShouldSerializeTextBusPowerFail()
        {
            return ImplementShouldSerializeText(m_clTextBusPowerFail, "Default_TextBusPowerFail");
        }

        private bool ShouldSerializeTextCleanDisplay()
        {
            return ImplementShouldSerializeText(m_clTextCleanDisplay, "Default_TextCleanDisplay");
        }

        private bool ShouldSerializeTextCalibrationDone()
        {
            return ImplementShouldSerializeText(m_clTextCalibrationDone, "Default_TextCalibrationDone");
        }

        private bool ShouldSerializeTextWarningScriptExecute()
        {
            return ImplementShouldSerializeText(m_clTextWarningScriptExecute, "Default_TextWarningScriptExecute");
        }

        /// <summary>
        /// Column titles and captions used for alarm lists.
        /// </summary>
        private bool ShouldSerializeColumnTitleAlarm()
        {
            return ImplementShouldSerializeText(m_clColumnTitleAlarm, "Default_ColumnTitleAlarm");
        }

        private bool ShouldSerializeColumnTitleStatus()
        {
            return ImplementShouldSerializeText(m_clColumnTitleStatus, "Default_ColumnTitleStatus");
        }

        private bool ShouldSerializeColumnTitleTime()
        {
            return ImplementShouldSerializeText(m_clColumnTitleTime, "Default_ColumnTitleTime");
        }

        private bool ShouldSerializeCaptionStatusConfirmation()
        {
            return ImplementShouldSerializeText(m_clCaptionStatusConfirmation, "Default_CaptionStatusConfirmation");
        }

        private bool ShouldSerializeCaptionStatusAppear()
        {
            return ImplementShouldSerializeText(m_clCaptionStatusAppear, "Default_CaptionStatusAppear");
        }

        private bool ShouldSerializeCaptionStatusDisAppear()
        {
            return ImplementShouldSerializeText(m_clCaptionStatusDisAppear, "Default_CaptionStatusDisAppear");
        }

        private bool ShouldSerializeCaptionConfirmationButton()
        {
            return ImplementShouldSerializeText(m_clCaptionConfirmationButton, "Default_CaptionConfirmationButton");
        }

        private bool ShouldSerializeCaptionDeleteButton()
        {
            return ImplementShouldSerializeText(m_clCaptionDeleteButton, "Default_CaptionDeleteButton");
        }

        private bool ShouldSerializeCaptionDeleteAllButton()
        {
            return ImplementShouldSerializeText(m_clCaptionDeleteAllButton, "Default_CaptionDeleteAllButton");
        }

        /// <summary>
        /// Column titles for memory and file information, followed by the storage type texts.
        /// </summary>
        private bool ShouldSerializeColumnTitleMemoryType()
        {
            return ImplementShouldSerializeText(m_clColumnTitleMemoryType, "Default_ColumnTitleMemoryType");
        }

        private bool ShouldSerializeColumnTitleSize()
        {
            return ImplementShouldSerializeText(m_clColumnTitleSize, "Default_ColumnTitleSize");
        }

        private bool ShouldSerializeColumnTitleFree()
        {
            return ImplementShouldSerializeText(m_clColumnTitleFree, "Default_ColumnTitleFree");
        }

        private bool ShouldSerializeColumnTitleFile()
        {
            return ImplementShouldSerializeText(m_clColumnTitleFile, "Default_ColumnTitleFile");
        }

        private bool ShouldSerializeColumnTitleModule()
        {
            return ImplementShouldSerializeText(m_clColumnTitleModule, "Default_ColumnTitleModule");
        }

        private bool ShouldSerializeColumnTitleVersion()
        {
            return ImplementShouldSerializeText(m_clColumnTitleVersion, "Default_ColumnTitleVersion");
        }

        private bool ShouldSerializeColumnTitleDate()
        {
            return ImplementShouldSerializeText(m_clColumnTitleDate, "Default_ColumnTitleDate");
        }

        private bool ShouldSerializeTextHarddisk()
        {
            return ImplementShouldSerializeText(m_clTextHarddisk, "Default_TextHarddisk");
        }

        private bool ShouldSerializeTextFlashcard()
        {
            return ImplementShouldSerializeText(m_clTextFlashcard, "Default_TextFlashcard");
        }

        /// <summary>
        /// One caption per weekday; each day is checked on its own, so changing a single day
        /// serializes only that day.
        /// </summary>
        private bool ShouldSerializeCaptionMondayButton()
        {
            return ImplementShouldSerializeText(m_clCaptionMondayButton, "Default_CaptionMondayButton");
        }

        private bool ShouldSerializeCaptionTuesdayButton()
        {
            return ImplementShouldSerializeText(m_clCaptionTuesdayButton, "Default_CaptionTuesdayButton");
        }

        private bool ShouldSerializeCaptionWednesdayButton()
        {
            return ImplementShouldSerializeText(m_clCaptionWednesdayButton, "Default_CaptionWednesdayButton");
        }

        private bool ShouldSerializeCaptionThursdayButton()
        {
            return ImplementShouldSerializeText(m_clCaptionThursdayButton, "Default_CaptionThursdayButton");
        }

        private bool ShouldSerializeCaptionFridayButton()
        {
            return ImplementShouldSerializeText(m_clCaptionFridayButton, "Default_CaptionFridayButton");
        }

        private bool ShouldSerializeCaptionSaturdayButton()
        {
            return ImplementShouldSerializeText(m_clCaptionSaturdayButton, "Default_CaptionSaturdayButton");
        }

        private bool ShouldSerializeCaptionSundayButton()
        {
            return ImplementShouldSerializeText(m_clCaptionSundayButton, "Default_CaptionSundayButton");
        }

        /// <summary>
        /// Title captions for channel, switch times, values, scenes and thermostat mode.
        /// </summary>
        private bool ShouldSerializeCaptionTitleChannel()
        {
            return ImplementShouldSerializeText(m_clCaptionTitleChannel, "Default_CaptionTitleChannel");
        }

        private bool ShouldSerializeCaptionTitleSwitchTimeNumber()
        {
            return ImplementShouldSerializeText(
                m_clCaptionTitleSwitchTimeNumber, "Default_CaptionTitleSwitchTimeNumber");
        }

        private bool ShouldSerializeCaptionTitleSwitchTime()
        {
            return ImplementShouldSerializeText(m_clCaptionTitleSwitchTime, "Default_CaptionTitleSwitchTime");
        }

        private bool ShouldSerializeCaptionTitleSwitchValue()
        {
            return ImplementShouldSerializeText(m_clCaptionTitleSwitchValue, "Default_CaptionTitleSwitchValue");
        }

        private bool ShouldSerializeCaptionTitleValue()
        {
            return ImplementShouldSerializeText(m_clCaptionTitleValue, "Default_CaptionTitleValue");
        }

        private bool ShouldSerializeCaptionTitleSceneNumber()
        {
            return ImplementShouldSerializeText(m_clCaptionTitleSceneNumber, "Default_CaptionTitleSceneNumber");
        }

        private bool ShouldSerializeCaptionTitleThermostatMode()
        {
            return ImplementShouldSerializeText(m_clCaptionTitleThermostatMode, "Default_CaptionTitleThermostatMode");
        }

        /// <summary>
        /// Captions for the switch and mode values.
        /// </summary>
        private bool ShouldSerializeCaptionValueOffUp()
        {
            return ImplementShouldSerializeText(m_clCaptionValueOffUp, "Default_CaptionValueOffUp");
        }

        private bool ShouldSerializeCaptionValueOnDown()
        {
            return ImplementShouldSerializeText(m_clCaptionValueOnDown, "Default_CaptionValueOnDown");
        }

        private bool ShouldSerializeCaptionValueAbsent()
        {
            return ImplementShouldSerializeText(m_clCaptionValueAbsent, "Default_CaptionValueAbsent");
        }

        private bool ShouldSerializeCaptionValuePresent()
        {
            return ImplementShouldSerializeText(m_clCaptionValuePresent, "Default_CaptionValuePresent");
        }

        private bool ShouldSerializeCaptionValueNight()
        {
            return ImplementShouldSerializeText(m_clCaptionValueNight, "Default_CaptionValueNight");
        }

        private bool ShouldSerializeCaptionValueFreezeHeatProtection()
        {
            return ImplementShouldSerializeText(
                m_clCaptionValueFreezeHeatProtection, "Default_CaptionValueFreezeHeatProtection");
        }

        private bool ShouldSerializeCaptionValueOff()
        {
            return ImplementShouldSerializeText(m_clCaptionValueOff, "Default_CaptionValueOff");
        }


        /// <summary>
        /// Captions of the switching-time fields.
        /// </summary>
        private bool ShouldSerializeCaptionSwitchingChannel()
        {
            return ImplementShouldSerializeText(m_clCaptionSwitchingChannel, "Default_CaptionSwitchingChannel");
        }


        private bool ShouldSerializeCaptionSwitchingTime()
        {
            return ImplementShouldSerializeText(m_clCaptionSwitchingTime, "Default_CaptionSwitchingTime");
        }

        private bool ShouldSerializeCaptionWeekdays()
        {
            return ImplementShouldSerializeText(m_clCaptionWeekdays, "Default_CaptionWeekdays");
        }


        private bool ShouldSerializeCaptionSwitchingValue()
        {
            return ImplementShouldSerializeText(m_clCaptionSwitchingValue, "Default_CaptionSwitchingValue");
        }

        private bool ShouldSerializeCaptionSceneNr()
        {
            return ImplementShouldSerializeText(m_clCaptionSceneNr, "Default_CaptionSceneNr");
        }


        /// <summary>
        /// Lock caption and the save prompt for changed values.
        /// </summary>
        private bool ShouldSerializeCaptionTimeSwitchLocked()
        {
            return ImplementShouldSerializeText(m_clCaptionTimeSwitchLocked, "Default_CaptionTimeSwitchLocked");
        }

        private bool ShouldSerializeTextSaveChangedValues()
        {
            return ImplementShouldSerializeText(m_clTextSaveChangedValues, "Default_TextSaveChangedValues");
        }

        /// <summary>
        /// Captions for interval-end behaviour and operating modes.
        /// </summary>
        private bool ShouldSerializeCaptionIntervalEndBehavior()
        {
            return ImplementShouldSerializeText(m_clCaptionIntervalEndBehavior, "Default_CaptionIntervalEndBehavior");
        }

        private bool ShouldSerializeCaptionStopRecording()
        {
            return ImplementShouldSerializeText(m_clCaptionStopRecording, "Default_CaptionStopRecording");
        }

        private bool ShouldSerializeCaptionContinuousMode()
        {
            return ImplementShouldSerializeText(m_clCaptionContinuousMode, "Default_CaptionContinuousMode");
        }

        private bool ShouldSerializeCaptionOperatingMode()
        {
            return ImplementShouldSerializeText(m_clCaptionOperatingMode, "Default_CaptionOperatingMode");
        }

        /// <summary>
        /// Play, record and stop button captions; like every text setting above, each one is
        /// written only when ImplementShouldSerializeText finds it different from its localized
        /// default.
        /// </summary>
        private bool ShouldSerializeCaptionPlayButton()
        {
            return ImplementShouldSerializeText(m_clCaptionPlayButton, "Default_CaptionPlayButton");
        }

        private bool ShouldSerializeCaptionRecordButton()
        {
            return ImplementShouldSerializeText(m_clCaptionRecordButton, "Default_CaptionRecordButton");
        }

        private bool ShouldSerializeCaptionStopButton()
        {
            return ImplementShouldSerializeText(m_clCaptionStopButton, "Default_CaptionStopButton");
        }

        #endregion
    }
}

/*
 * Holds the editable caption and message texts of the general settings element as TextRef
 * properties, tagged into numbered groups (data exchange, script file, display, signal, time and
 * date, network) by their LocalizedText and DisplayOrder attributes. Every property follows one
 * pattern: the getter replaces a null or empty backing field with the localized text for its
 * "Default_" key and keeps it, and the setter stores a differing value and then reports the old
 * and new value through PropertyChanged. The backing fields, GetLocalizedDefaultText and
 * PropertyChanged belong to the rest of this partial class. Reads can change the stored field, but
 * only writes raise notifications.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

// make FxCop happy
#pragma warning disable 1591

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    public partial class GeneralSettings : Element
    {
        //Category Data exchange
        [LocalizedText("ElementGeneralSettings_TextDestinationPathNotEmpty", "13|PropCategory_CaptionDataExchange")]
        [DisplayOrder(1323)]
        public TextRef TextDestinationPathNotEmpty
        {
            // On the first read the field is usually null, so this getter stores the text returned
            // for "Default_TextDestinationPathNotEmpty" and returns it, and later reads return
            // that same stored object. The substitution raises no PropertyChanged, so a plain read
            // can turn a null field into a default value without anyone being told.
            get
            {
                // Null and IsEmpty both count as unset, and the short-circuit keeps IsEmpty from
                // being called on null. An empty TextRef that was assigned is therefore never
                // handed out; it is overwritten on the next read. If the default itself is empty,
                // the lookup runs again on every read.
                if (m_clTextDestinationPathNotEmpty == null || m_clTextDestinationPathNotEmpty.IsEmpty)
                    m_clTextDestinationPathNotEmpty = GetLocalizedDefaultText("Default_TextDestinationPathNotEmpty");
                // Returns null only if GetLocalizedDefaultText returned null for this key;
                // otherwise callers always get a stored, non-empty text.
                return m_clTextDestinationPathNotEmpty;
            }
            // The setter works on the raw field, not on the defaulted value the getter shows, so
            // the value it compares against and reports as old can be null if the property was
            // never read.
            set
            {
                // Static Object.Equals treats two nulls as equal, a single null as different, and
                // otherwise defers to the new value's Equals. Example: after a read stored default
                // D, assigning D again does nothing, while assigning another text T stores T and
                // reports (D, T).
                if (!Object.Equals(value, m_clTextDestinationPathNotEmpty))
                {
                    // The previous reference must be saved before the assignment, or
                    // PropertyChanged would receive the new value as both old and new.
                    TextRef clOldTextDestinationPathNotEmpty = m_clTextDestinationPathNotEmpty;
                    m_clTextDestinationPathNotEmpty = value;
                    // Called after the field is updated, so a handler that reads the property sees
                    // the new text, or the default if null or an empty text was assigned.
                    PropertyChanged(
                        "TextDestinationPathNotEmpty",
                        clOldTextDestinationPathNotEmpty,
                        m_clTextDestinationPathNotEmpty
                    );
                }
            }
        }

        /// <summary>
        /// Second data exchange text, ordered 1324 directly after 1323. As in every member here,
        /// the LocalizedText key, the default key and the name passed to PropertyChanged are all
        /// spelled from the property name in string literals, so a rename has to touch all three by
        /// hand; the compiler does not check them.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextDiaShowResolutionWarning", "13|PropCategory_CaptionDataExchange")]
        [DisplayOrder(1324)]
        public TextRef TextDiaShowResolutionWarning
        {
            get
            {
                // Example: the field holds an empty TextRef, IsEmpty is true, so it is replaced by
                // the "Default_TextDiaShowResolutionWarning" text and that is what the caller
                // receives.
                if (m_clTextDiaShowResolutionWarning == null || m_clTextDiaShowResolutionWarning.IsEmpty)
                    m_clTextDiaShowResolutionWarning = GetLocalizedDefaultText("Default_TextDiaShowResolutionWarning");
                return m_clTextDiaShowResolutionWarning;
            }
            set
            {
                // Assigning null when the field already holds the stored default counts as a
                // change: PropertyChanged reports (default, null), and the next read loads the
                // default again without a notification.
                if (!Object.Equals(value, m_clTextDiaShowResolutionWarning))
                {
                    TextRef clOldTextDiaShowResolutionWarning = m_clTextDiaShowResolutionWarning;
                    m_clTextDiaShowResolutionWarning = value;
                    PropertyChanged(
                        "TextDiaShowResolutionWarning",
                        clOldTextDiaShowResolutionWarning,
                        m_clTextDiaShowResolutionWarning
                    );
                }
            }
        }
        
        /// <summary>
        /// In the group string "13|PropCategory_CaptionDataExchange" the number before the pipe
        /// matches the first two digits of the DisplayOrder values of this group (13 and 1325), and
        /// the same holds for every group below; new members keep both in step.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextDiaShowReadSuccesfully", "13|PropCategory_CaptionDataExchange")]
        [DisplayOrder(1325)]
        public TextRef TextDiaShowReadSuccesfully
        {
            get
            {
                if (m_clTextDiaShowReadSuccesfully == null || m_clTextDiaShowReadSuccesfully.IsEmpty)
                    m_clTextDiaShowReadSuccesfully = GetLocalizedDefaultText("Default_TextDiaShowReadSuccesfully");
                return m_clTextDiaShowReadSuccesfully;
            }
            set
            {
                // No validation happens here: any TextRef, including null or an empty one, is
                // stored as given, and only the getter later hides null or empty behind the
                // default.
                if (!Object.Equals(value, m_clTextDiaShowReadSuccesfully))
                {
                    TextRef clOldTextDiaShowReadSuccesfully = m_clTextDiaShowReadSuccesfully;
                    m_clTextDiaShowReadSuccesfully = value;
                    PropertyChanged(
                        "TextDiaShowReadSuccesfully",
                        clOldTextDiaShowReadSuccesfully,
                        m_clTextDiaShowReadSuccesfully
                    );
                }
            }
        }
        
        /// <summary>
        /// Last data exchange text, ordered 1326.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextConfigurationWrittenToUsb", "13|PropCategory_CaptionDataExchange")]
        [DisplayOrder(1326)]
        public TextRef TextConfigurationWrittenToUsb
        {
            get
            {
                // If the property was never read and a text equal to the default is assigned, the
                // field is still null, so the comparison in the setter fails and a notification is
                // raised although the visible value stays the same.
                if (m_clTextConfigurationWrittenToUsb == null || m_clTextConfigurationWrittenToUsb.IsEmpty)
                    m_clTextConfigurationWrittenToUsb = GetLocalizedDefaultText("Default_TextConfigurationWrittenToUsb");
                return m_clTextConfigurationWrittenToUsb;
            }
            set
            {
                if (!Object.Equals(value, m_clTextConfigurationWrittenToUsb))
                {
                    TextRef clOldTextConfigurationWrittenToUsb = m_clTextConfigurationWrittenToUsb;
                    m_clTextConfigurationWrittenToUsb = value;
                    // The property name is passed as a literal, so it must match the declared name
                    // exactly for any listener that looks members up by that string.
                    PropertyChanged(
                        "TextConfigurationWrittenToUsb",
                        clOldTextConfigurationWrittenToUsb,
                        m_clTextConfigurationWrittenToUsb
                    );
                }
            }
        }
        
        //Category Script file
        [LocalizedText("ElementGeneralSettings_CaptionPageScriptFile", "14|PropCategory_CaptionScriptFile")]
        [DisplayOrder(1400)]
        public TextRef CaptionPageScriptFile
        {
            // First member of the script file group, prefix 14. The captions here are ordered
            // 1400, 1410 and 1420 in steps of ten, and the two message texts after them take 1421
            // and 1422 in steps of one.
            get
            {
                // The default key is built from the property name with the "Default_" prefix, as
                // everywhere in this file; a mismatch would silently load some other text or none.
                if (m_clCaptionPageScriptFile == null || m_clCaptionPageScriptFile.IsEmpty)
                    m_clCaptionPageScriptFile = GetLocalizedDefaultText("Default_CaptionPageScriptFile");
                return m_clCaptionPageScriptFile;
            }
            set
            {
                // Assigning the exact reference already stored is always a no-op, whatever
                // TextRef's Equals does, because Object.Equals checks reference identity first.
                if (!Object.Equals(value, m_clCaptionPageScriptFile))
                {
                    TextRef clOldCaptionPageScriptFile = m_clCaptionPageScriptFile;
                    m_clCaptionPageScriptFile = value;
                    PropertyChanged(
                        "CaptionPageScriptFile",
                        clOldCaptionPageScriptFile,
                        m_clCaptionPageScriptFile
                    );
                }
            }
        }
        
        /// <summary>
        /// Script file caption at order 1410, between the page caption and the script file caption.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionButtonExecuteScriptFile", "14|PropCategory_CaptionScriptFile")]
        [DisplayOrder(1410)]
        public TextRef CaptionButtonExecuteScriptFile
        {
            get
            {
                // Because the defaulted text is written back into the field, a later save or copy
                // of this element sees a real value here even if nobody ever assigned one.
                if (m_clCaptionButtonExecuteScriptFile == null || m_clCaptionButtonExecuteScriptFile.IsEmpty)
                    m_clCaptionButtonExecuteScriptFile = GetLocalizedDefaultText("Default_CaptionButtonExecuteScriptFile");
                return m_clCaptionButtonExecuteScriptFile;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionButtonExecuteScriptFile))
                {
                    TextRef clOldCaptionButtonExecuteScriptFile = m_clCaptionButtonExecuteScriptFile;
                    m_clCaptionButtonExecuteScriptFile = value;
                    PropertyChanged(
                        "CaptionButtonExecuteScriptFile",
                        clOldCaptionButtonExecuteScriptFile,
                        m_clCaptionButtonExecuteScriptFile
                    );
                }
            }
        }
        
        /// <summary>
        /// Script file caption at order 1420, directly followed by the two script file messages.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionScriptFile", "14|PropCategory_CaptionScriptFile")]
        [DisplayOrder(1420)]
        public TextRef CaptionScriptFile
        {
            get
            {
                if (m_clCaptionScriptFile == null || m_clCaptionScriptFile.IsEmpty)
                    m_clCaptionScriptFile = GetLocalizedDefaultText("Default_CaptionScriptFile");
                return m_clCaptionScriptFile;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionScriptFile))
                {
                    // Old and new are only locals and the field; no other state is touched, so the
                    // notification is the only side effect of a successful write.
                    TextRef clOldCaptionScriptFile = m_clCaptionScriptFile;
                    m_clCaptionScriptFile = value;
                    PropertyChanged(
                        "CaptionScriptFile",
                        clOldCaptionScriptFile,
                        m_clCaptionScriptFile
                    );
                }
            }
        }
        
        /// <summary>
        /// Script file message at order 1421.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextInvalidBatchFile", "14|PropCategory_CaptionScriptFile")]
        [DisplayOrder(1421)]
        public TextRef TextInvalidBatchFile
        {
            get
            {
                // Example: a freshly created element whose field is null returns the
                // "Default_TextInvalidBatchFile" text here, and the field keeps that object from
                // then on.
                if (m_clTextInvalidBatchFile == null || m_clTextInvalidBatchFile.IsEmpty)
                    m_clTextInvalidBatchFile = GetLocalizedDefaultText("Default_TextInvalidBatchFile");
                return m_clTextInvalidBatchFile;
            }
            set
            {
                if (!Object.Equals(value, m_clTextInvalidBatchFile))
                {
                    TextRef clOldTextInvalidBatchFile = m_clTextInvalidBatchFile;
                    m_clTextInvalidBatchFile = value;
                    PropertyChanged(
                        "TextInvalidBatchFile",
                        clOldTextInvalidBatchFile,
                        m_clTextInvalidBatchFile
                    );
                }
            }
        }
        
        /// <summary>
        /// Last script file message, order 1422.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextDirectoryInsteadOfFile", "14|PropCategory_CaptionScriptFile")]
        [DisplayOrder(1422)]
        public TextRef TextDirectoryInsteadOfFile
        {
            get
            {
                if (m_clTextDirectoryInsteadOfFile == null || m_clTextDirectoryInsteadOfFile.IsEmpty)
                    m_clTextDirectoryInsteadOfFile = GetLocalizedDefaultText("Default_TextDirectoryInsteadOfFile");
                return m_clTextDirectoryInsteadOfFile;
            }
            set
            {
                // Two distinct empty TextRef instances may or may not count as equal, depending on
                // TextRef's Equals; if they differ, swapping one for the other raises a
                // notification the user cannot see, since both read back as the default.
                if (!Object.Equals(value, m_clTextDirectoryInsteadOfFile))
                {
                    TextRef clOldTextDirectoryInsteadOfFile = m_clTextDirectoryInsteadOfFile;
                    m_clTextDirectoryInsteadOfFile = value;
                    PropertyChanged(
                        "TextDirectoryInsteadOfFile",
                        clOldTextDirectoryInsteadOfFile,
                        m_clTextDirectoryInsteadOfFile
                    );
                }
            }
        }

        //Category Display
        [LocalizedText("ElementGeneralSettings_CaptionDisplayButton", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1500)]
        public TextRef CaptionDisplayButton
        {
            // First member of the display group, prefix 15, which is the largest group here with
            // thirteen members ordered from 1500 to 1518.
            get
            {
                // The getter also writes, so two readers running at once could both call
                // GetLocalizedDefaultText before either stores the result; the last store wins.
                if (m_clCaptionDisplayButton == null || m_clCaptionDisplayButton.IsEmpty)
                    m_clCaptionDisplayButton = GetLocalizedDefaultText("Default_CaptionDisplayButton");
                return m_clCaptionDisplayButton;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionDisplayButton))
                {
                    TextRef clOldCaptionDisplayButton = m_clCaptionDisplayButton;
                    m_clCaptionDisplayButton = value;
                    PropertyChanged(
                        "CaptionDisplayButton",
                        clOldCaptionDisplayButton,
                        m_clCaptionDisplayButton
                    );
                }
            }
        }
        
        /// <summary>
        /// First of three brightness captions ordered 1505, 1506 and 1507; the gap after 1500
        /// separates them from the display button caption.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionBrightnessActive", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1505)]
        public TextRef CaptionBrightnessActive
        {
            get
            {
                if (m_clCaptionBrightnessActive == null || m_clCaptionBrightnessActive.IsEmpty)
                    m_clCaptionBrightnessActive = GetLocalizedDefaultText("Default_CaptionBrightnessActive");
                return m_clCaptionBrightnessActive;
            }
            set
            {
                // Comparison is against the current field, not against the default, so writing the
                // default text into a field that holds a different custom text is a real change
                // and is reported.
                if (!Object.Equals(value, m_clCaptionBrightnessActive))
                {
                    TextRef clOldCaptionBrightnessActive = m_clCaptionBrightnessActive;
                    m_clCaptionBrightnessActive = value;
                    PropertyChanged(
                        "CaptionBrightnessActive",
                        clOldCaptionBrightnessActive,
                        m_clCaptionBrightnessActive
                    );
                }
            }
        }

        /// <summary>
        /// Brightness caption at order 1506.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionBrightnessNight", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1506)]
        public TextRef CaptionBrightnessNight
        {
            get
            {
                // Empty and null are handled alike, so clearing the text to empty through the
                // setter and then reading it returns the default rather than an empty caption.
                if (m_clCaptionBrightnessNight == null || m_clCaptionBrightnessNight.IsEmpty)
                    m_clCaptionBrightnessNight = GetLocalizedDefaultText("Default_CaptionBrightnessNight");
                return m_clCaptionBrightnessNight;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionBrightnessNight))
                {
                    TextRef clOldCaptionBrightnessNight = m_clCaptionBrightnessNight;
                    m_clCaptionBrightnessNight = value;
                    PropertyChanged(
                        "CaptionBrightnessNight",
                        clOldCaptionBrightnessNight,
                        m_clCaptionBrightnessNight
                    );
                }
            }
        }

        /// <summary>
        /// Brightness caption at order 1507, the last of the three.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionBrightnessStandBy", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1507)]
        public TextRef CaptionBrightnessStandBy
        {
            get
            {
                if (m_clCaptionBrightnessStandBy == null || m_clCaptionBrightnessStandBy.IsEmpty)
                    m_clCaptionBrightnessStandBy = GetLocalizedDefaultText("Default_CaptionBrightnessStandBy");
                return m_clCaptionBrightnessStandBy;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionBrightnessStandBy))
                {
                    // Captured before the assignment on the next line; the two statements must
                    // stay in this order.
                    TextRef clOldCaptionBrightnessStandBy = m_clCaptionBrightnessStandBy;
                    m_clCaptionBrightnessStandBy = value;
                    PropertyChanged(
                        "CaptionBrightnessStandBy",
                        clOldCaptionBrightnessStandBy,
                        m_clCaptionBrightnessStandBy
                    );
                }
            }
        }

        /// <summary>
        /// Display caption at order 1510, starting a second run of display entries that continues
        /// in steps of one up to 1518.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionCalibrationButton", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1510)]
        public TextRef CaptionCalibrationButton
        {
            get
            {
                // Reading this property inside a PropertyChanged handler for it is fine: the
                // getter only writes when the field is null or empty, and it does not raise any
                // event itself.
                if (m_clCaptionCalibrationButton == null || m_clCaptionCalibrationButton.IsEmpty)
                    m_clCaptionCalibrationButton = GetLocalizedDefaultText("Default_CaptionCalibrationButton");
                return m_clCaptionCalibrationButton;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionCalibrationButton))
                {
                    TextRef clOldCaptionCalibrationButton = m_clCaptionCalibrationButton;
                    m_clCaptionCalibrationButton = value;
                    PropertyChanged(
                        "CaptionCalibrationButton",
                        clOldCaptionCalibrationButton,
                        m_clCaptionCalibrationButton
                    );
                }
            }
        }
        
        /// <summary>
        /// Display caption at order 1511, followed by four display texts ordered 1512 to 1515.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionViewModeStandBy", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1511)]
        public TextRef CaptionViewModeStandBy
        {
            get
            {
                if (m_clCaptionViewModeStandBy == null || m_clCaptionViewModeStandBy.IsEmpty)
                    m_clCaptionViewModeStandBy = GetLocalizedDefaultText("Default_CaptionViewModeStandBy");
                return m_clCaptionViewModeStandBy;
            }
            set
            {
                // A notification is raised only when the stored value actually changes in the
                // sense of Object.Equals, so repeated identical assignments from a property grid
                // produce no repeated events.
                if (!Object.Equals(value, m_clCaptionViewModeStandBy))
                {
                    TextRef clOldCaptionViewModeStandBy = m_clCaptionViewModeStandBy;
                    m_clCaptionViewModeStandBy = value;
                    PropertyChanged(
                        "CaptionViewModeStandBy",
                        clOldCaptionViewModeStandBy,
                        m_clCaptionViewModeStandBy
                    );
                }
            }
        }
        
        /// <summary>
        /// Display text at order 1512.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextDisplayOff", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1512)]
        public TextRef TextDisplayOff
        {
            get
            {
                if (m_clTextDisplayOff == null || m_clTextDisplayOff.IsEmpty)
                    m_clTextDisplayOff = GetLocalizedDefaultText("Default_TextDisplayOff");
                return m_clTextDisplayOff;
            }
            set
            {
                // Assigning null when the field is already null compares equal and does nothing,
                // so no event carries (null, null).
                if (!Object.Equals(value, m_clTextDisplayOff))
                {
                    TextRef clOldTextDisplayOff = m_clTextDisplayOff;
                    m_clTextDisplayOff = value;
                    PropertyChanged(
                        "TextDisplayOff",
                        clOldTextDisplayOff,
                        m_clTextDisplayOff
                    );
                }
            }
        }
        
        /// <summary>
        /// Display text at order 1513.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextFixedImage", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1513)]
        public TextRef TextFixedImage
        {
            get
            {
                // Default key "Default_TextFixedImage"; the field keeps whatever that lookup
                // returns, even on later reads, until a setter call or an empty value replaces it.
                if (m_clTextFixedImage == null || m_clTextFixedImage.IsEmpty)
                    m_clTextFixedImage = GetLocalizedDefaultText("Default_TextFixedImage");
                return m_clTextFixedImage;
            }
            set
            {
                if (!Object.Equals(value, m_clTextFixedImage))
                {
                    TextRef clOldTextFixedImage = m_clTextFixedImage;
                    m_clTextFixedImage = value;
                    PropertyChanged(
                        "TextFixedImage",
                        clOldTextFixedImage,
                        m_clTextFixedImage
                    );
                }
            }
        }

        /// <summary>
        /// Display text at order 1514.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextDiaShow", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1514)]
        public TextRef TextDiaShow
        {
            get
            {
                if (m_clTextDiaShow == null || m_clTextDiaShow.IsEmpty)
                    m_clTextDiaShow = GetLocalizedDefaultText("Default_TextDiaShow");
                return m_clTextDiaShow;
            }
            set
            {
                if (!Object.Equals(value, m_clTextDiaShow))
                {
                    // Holds the value from before this assignment, which may be the lazily stored
                    // default if the property was read earlier, or null if it never was.
                    TextRef clOldTextDiaShow = m_clTextDiaShow;
                    m_clTextDiaShow = value;
                    PropertyChanged(
                        "TextDiaShow",
                        clOldTextDiaShow,
                        m_clTextDiaShow
                    );
                }
            }
        }
        
        /// <summary>
        /// Display text at order 1515.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextStandByOff", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1515)]
        public TextRef TextStandByOff
        {
            get
            {
                // The result of the lookup is cached, so changes to the default texts after the
                // first read are not picked up unless the field is cleared to null or empty again.
                if (m_clTextStandByOff == null || m_clTextStandByOff.IsEmpty)
                    m_clTextStandByOff = GetLocalizedDefaultText("Default_TextStandByOff");
                return m_clTextStandByOff;
            }
            set
            {
                if (!Object.Equals(value, m_clTextStandByOff))
                {
                    TextRef clOldTextStandByOff = m_clTextStandByOff;
                    m_clTextStandByOff = value;
                    PropertyChanged(
                        "TextStandByOff",
                        clOldTextStandByOff,
                        m_clTextStandByOff
                    );
                }
            }
        }
        
        /// <summary>
        /// Display caption at order 1516, followed by the two minute texts.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionStandByTimeout", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1516)]
        public TextRef CaptionStandByTimeout
        {
            get
            {
                if (m_clCaptionStandByTimeout == null || m_clCaptionStandByTimeout.IsEmpty)
                    m_clCaptionStandByTimeout = GetLocalizedDefaultText("Default_CaptionStandByTimeout");
                return m_clCaptionStandByTimeout;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionStandByTimeout))
                {
                    // Example: field holds custom text A, value is B; Object.Equals(B, A) is
                    // false, so A is saved here, B is stored and PropertyChanged reports (A, B).
                    TextRef clOldCaptionStandByTimeout = m_clCaptionStandByTimeout;
                    m_clCaptionStandByTimeout = value;
                    PropertyChanged(
                        "CaptionStandByTimeout",
                        clOldCaptionStandByTimeout,
                        m_clCaptionStandByTimeout
                    );
                }
            }
        }
        
        /// <summary>
        /// Display text at order 1517, with its own default key, separate from the one of
        /// TextMinutes.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextMinute", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1517)]
        public TextRef TextMinute
        {
            get
            {
                if (m_clTextMinute == null || m_clTextMinute.IsEmpty)
                    m_clTextMinute = GetLocalizedDefaultText("Default_TextMinute");
                return m_clTextMinute;
            }
            set
            {
                if (!Object.Equals(value, m_clTextMinute))
                {
                    // Kept for the notification only; nothing else in this setter uses the
                    // previous text.
                    TextRef clOldTextMinute = m_clTextMinute;
                    m_clTextMinute = value;
                    PropertyChanged(
                        "TextMinute",
                        clOldTextMinute,
                        m_clTextMinute
                    );
                }
            }
        }
        
        /// <summary>
        /// Last display text, order 1518; it has its own field and default key, so changing
        /// TextMinute never changes this value.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextMinutes", "15|PropCategory_CaptionDisplay")]
        [DisplayOrder(1518)]
        public TextRef TextMinutes
        {
            get
            {
                // As everywhere in this file, the check and the store use the same field, so the
                // value returned is always the field's content after this line runs.
                if (m_clTextMinutes == null || m_clTextMinutes.IsEmpty)
                    m_clTextMinutes = GetLocalizedDefaultText("Default_TextMinutes");
                return m_clTextMinutes;
            }
            set
            {
                if (!Object.Equals(value, m_clTextMinutes))
                {
                    TextRef clOldTextMinutes = m_clTextMinutes;
                    m_clTextMinutes = value;
                    PropertyChanged(
                        "TextMinutes",
                        clOldTextMinutes,
                        m_clTextMinutes
                    );
                }
            }
        }
        
        //Category Signal      
        [LocalizedText("ElementGeneralSettings_CaptionSignalizationButton", "16|PropCategory_CaptionSignal")]
        [DisplayOrder(1600)]
        public TextRef CaptionSignalizationButton
        {
            // First member of the signal group, prefix 16, ordered 1600.
            get
            {
                // Example: the field was set to an empty TextRef through the setter; IsEmpty is
                // true here, so the "Default_CaptionSignalizationButton" text replaces it and is
                // returned.
                if (m_clCaptionSignalizationButton == null || m_clCaptionSignalizationButton.IsEmpty)
                    m_clCaptionSignalizationButton = GetLocalizedDefaultText("Default_CaptionSignalizationButton");
                return m_clCaptionSignalizationButton;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionSignalizationButton))
                {
                    TextRef clOldCaptionSignalizationButton = m_clCaptionSignalizationButton;
                    m_clCaptionSignalizationButton = value;
                    PropertyChanged(
                        "CaptionSignalizationButton",
                        clOldCaptionSignalizationButton,
                        m_clCaptionSignalizationButton
                    );
                }
            }
        }
        
        /// <summary>
        /// Signal caption at order 1610.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionFeedbackToneButton", "16|PropCategory_CaptionSignal")]
        [DisplayOrder(1610)]
        public TextRef CaptionFeedbackToneButton
        {
            get
            {
                if (m_clCaptionFeedbackToneButton == null || m_clCaptionFeedbackToneButton.IsEmpty)
                    m_clCaptionFeedbackToneButton = GetLocalizedDefaultText("Default_CaptionFeedbackToneButton");
                return m_clCaptionFeedbackToneButton;
            }
            set
            {
                // Object.Equals is called with the new value first, so when both are non-null it
                // is the new value's Equals that decides.
                if (!Object.Equals(value, m_clCaptionFeedbackToneButton))
                {
                    TextRef clOldCaptionFeedbackToneButton = m_clCaptionFeedbackToneButton;
                    m_clCaptionFeedbackToneButton = value;
                    PropertyChanged(
                        "CaptionFeedbackToneButton",
                        clOldCaptionFeedbackToneButton,
                        m_clCaptionFeedbackToneButton
                    );
                }
            }
        }

        /// <summary>
        /// Signal caption at order 1620, followed directly by the alarm volume caption at 1621.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionVolumeField", "16|PropCategory_CaptionSignal")]
        [DisplayOrder(1620)]
        public TextRef CaptionVolumeField
        {
            get
            {
                // The default is fetched by key through GetLocalizedDefaultText, which is shared
                // by every property in this file; only the key differs.
                if (m_clCaptionVolumeField == null || m_clCaptionVolumeField.IsEmpty)
                    m_clCaptionVolumeField = GetLocalizedDefaultText("Default_CaptionVolumeField");
                return m_clCaptionVolumeField;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionVolumeField))
                {
                    TextRef clOldCaptionVolumeField = m_clCaptionVolumeField;
                    m_clCaptionVolumeField = value;
                    PropertyChanged(
                        "CaptionVolumeField",
                        clOldCaptionVolumeField,
                        m_clCaptionVolumeField
                    );
                }
            }
        }

        /// <summary>
        /// Last signal caption, order 1621.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionVolumeAlarmField", "16|PropCategory_CaptionSignal")]
        [DisplayOrder(1621)]
        public TextRef CaptionVolumeAlarmField
        {
            get
            {
                if (m_clCaptionVolumeAlarmField == null || m_clCaptionVolumeAlarmField.IsEmpty)
                    m_clCaptionVolumeAlarmField = GetLocalizedDefaultText("Default_CaptionVolumeAlarmField");
                return m_clCaptionVolumeAlarmField;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionVolumeAlarmField))
                {
                    TextRef clOldCaptionVolumeAlarmField = m_clCaptionVolumeAlarmField;
                    m_clCaptionVolumeAlarmField = value;
                    // The event fires after the new value is in place, so if a handler throws, the
                    // field has already changed.
                    PropertyChanged(
                        "CaptionVolumeAlarmField",
                        clOldCaptionVolumeAlarmField,
                        m_clCaptionVolumeAlarmField
                    );
                }
            }
        }
        
        //Category Time date
        [LocalizedText("ElementGeneralSettings_CaptionDateTimeButton", "17|PropCategory_TimeDate")]
        [DisplayOrder(1700)]
        public TextRef CaptionDateTimeButton
        {
            // First member of the time and date group, prefix 17; its group key is
            // PropCategory_TimeDate, without the Caption part the other group keys carry, so new
            // members of this group copy it exactly as written.
            get
            {
                if (m_clCaptionDateTimeButton == null || m_clCaptionDateTimeButton.IsEmpty)
                    m_clCaptionDateTimeButton = GetLocalizedDefaultText("Default_CaptionDateTimeButton");
                return m_clCaptionDateTimeButton;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionDateTimeButton))
                {
                    TextRef clOldCaptionDateTimeButton = m_clCaptionDateTimeButton;
                    m_clCaptionDateTimeButton = value;
                    PropertyChanged(
                        "CaptionDateTimeButton",
                        clOldCaptionDateTimeButton,
                        m_clCaptionDateTimeButton
                    );
                }
            }
        }

        /// <summary>
        /// Time and date caption at order 1705.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionTimeField", "17|PropCategory_TimeDate")]
        [DisplayOrder(1705)]
        public TextRef CaptionTimeField
        {
            get
            {
                // Both halves of the condition are needed: dropping the null test would throw on
                // first read, and dropping the IsEmpty test would let an empty caption through.
                if (m_clCaptionTimeField == null || m_clCaptionTimeField.IsEmpty)
                    m_clCaptionTimeField = GetLocalizedDefaultText("Default_CaptionTimeField");
                return m_clCaptionTimeField;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionTimeField))
                {
                    TextRef clOldCaptionTimeField = m_clCaptionTimeField;
                    m_clCaptionTimeField = value;
                    PropertyChanged(
                        "CaptionTimeField",
                        clOldCaptionTimeField,
                        m_clCaptionTimeField
                    );
                }
            }
        }
        
        /// <summary>
        /// Time and date caption at order 1710; from here the group continues in steps of one up to
        /// 1717.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionDateField", "17|PropCategory_TimeDate")]
        [DisplayOrder(1710)]
        public TextRef CaptionDateField
        {
            get
            {
                if (m_clCaptionDateField == null || m_clCaptionDateField.IsEmpty)
                    m_clCaptionDateField = GetLocalizedDefaultText("Default_CaptionDateField");
                return m_clCaptionDateField;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionDateField))
                {
                    TextRef clOldCaptionDateField = m_clCaptionDateField;
                    m_clCaptionDateField = value;
                    PropertyChanged(
                        "CaptionDateField",
                        clOldCaptionDateField,
                        m_clCaptionDateField
                    );
                }
            }
        }
        
        /// <summary>
        /// Time and date caption at order 1711.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionTimeZone", "17|PropCategory_TimeDate")]
        [DisplayOrder(1711)]
        public TextRef CaptionTimeZone
        {
            get
            {
                if (m_clCaptionTimeZone == null || m_clCaptionTimeZone.IsEmpty)
                    m_clCaptionTimeZone = GetLocalizedDefaultText("Default_CaptionTimeZone");
                return m_clCaptionTimeZone;
            }
            set
            {
                // When the property was never read, the old value handed to PropertyChanged is
                // null even though readers would have seen the default, so handlers should accept
                // a null old value.
                if (!Object.Equals(value, m_clCaptionTimeZone))
                {
                    TextRef clOldCaptionTimeZone = m_clCaptionTimeZone;
                    m_clCaptionTimeZone = value;
                    PropertyChanged(
                        "CaptionTimeZone",
                        clOldCaptionTimeZone,
                        m_clCaptionTimeZone
                    );
                }
            }
        }

        /// <summary>
        /// Time and date caption at order 1712.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionSummerWinterTime", "17|PropCategory_TimeDate")]
        [DisplayOrder(1712)]
        public TextRef CaptionSummerWinterTime
        {
            get
            {
                if (m_clCaptionSummerWinterTime == null || m_clCaptionSummerWinterTime.IsEmpty)
                    m_clCaptionSummerWinterTime = GetLocalizedDefaultText("Default_CaptionSummerWinterTime");
                return m_clCaptionSummerWinterTime;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionSummerWinterTime))
                {
                    TextRef clOldCaptionSummerWinterTime = m_clCaptionSummerWinterTime;
                    m_clCaptionSummerWinterTime = value;
                    PropertyChanged(
                        "CaptionSummerWinterTime",
                        clOldCaptionSummerWinterTime,
                        m_clCaptionSummerWinterTime
                    );
                }
            }
        }

        /// <summary>
        /// Time and date caption at order 1713.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionTimeSynchronisation", "17|PropCategory_TimeDate")]
        [DisplayOrder(1713)]
        public TextRef CaptionTimeSynchronisation
        {
            get
            {
                // Default key "Default_CaptionTimeSynchronisation", spelled from the property name
                // like every other key in this file.
                if (m_clCaptionTimeSynchronisation == null || m_clCaptionTimeSynchronisation.IsEmpty)
                    m_clCaptionTimeSynchronisation = GetLocalizedDefaultText("Default_CaptionTimeSynchronisation");
                return m_clCaptionTimeSynchronisation;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionTimeSynchronisation))
                {
                    TextRef clOldCaptionTimeSynchronisation = m_clCaptionTimeSynchronisation;
                    m_clCaptionTimeSynchronisation = value;
                    PropertyChanged(
                        "CaptionTimeSynchronisation",
                        clOldCaptionTimeSynchronisation,
                        m_clCaptionTimeSynchronisation
                    );
                }
            }
        }

        /// <summary>
        /// Time and date caption at order 1714.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionApplyButton", "17|PropCategory_TimeDate")]
        [DisplayOrder(1714)]
        public TextRef CaptionApplyButton
        {
            get
            {
                if (m_clCaptionApplyButton == null || m_clCaptionApplyButton.IsEmpty)
                    m_clCaptionApplyButton = GetLocalizedDefaultText("Default_CaptionApplyButton");
                return m_clCaptionApplyButton;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionApplyButton))
                {
                    TextRef clOldCaptionApplyButton = m_clCaptionApplyButton;
                    m_clCaptionApplyButton = value;
                    PropertyChanged(
                        "CaptionApplyButton",
                        clOldCaptionApplyButton,
                        m_clCaptionApplyButton
                    );
                }
            }
        }

        /// <summary>
        /// Time and date text at order 1715.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextTimeZoneSelected", "17|PropCategory_TimeDate")]
        [DisplayOrder(1715)]
        public TextRef TextTimeZoneSelected
        {
            get
            {
                if (m_clTextTimeZoneSelected == null || m_clTextTimeZoneSelected.IsEmpty)
                    m_clTextTimeZoneSelected = GetLocalizedDefaultText("Default_TextTimeZoneSelected");
                return m_clTextTimeZoneSelected;
            }
            set
            {
                if (!Object.Equals(value, m_clTextTimeZoneSelected))
                {
                    TextRef clOldTextTimeZoneSelected = m_clTextTimeZoneSelected;
                    m_clTextTimeZoneSelected = value;
                    PropertyChanged(
                        "TextTimeZoneSelected",
                        clOldTextTimeZoneSelected,
                        m_clTextTimeZoneSelected
                    );
                }
            }
        }
        
        /// <summary>
        /// Time and date text at order 1716.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextRebootRequired", "17|PropCategory_TimeDate")]
        [DisplayOrder(1716)]
        public TextRef TextRebootRequired
        {
            get
            {
                if (m_clTextRebootRequired == null || m_clTextRebootRequired.IsEmpty)
                    m_clTextRebootRequired = GetLocalizedDefaultText("Default_TextRebootRequired");
                return m_clTextRebootRequired;
            }
            set
            {
                // Like every setter here, it accepts any value and leaves the fallback to the
                // getter, so the event may carry null or an empty text as the new value.
                if (!Object.Equals(value, m_clTextRebootRequired))
                {
                    TextRef clOldTextRebootRequired = m_clTextRebootRequired;
                    m_clTextRebootRequired = value;
                    PropertyChanged(
                        "TextRebootRequired",
                        clOldTextRebootRequired,
                        m_clTextRebootRequired
                    );
                }
            }
        }
        
        /// <summary>
        /// Last time and date text, order 1717.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextInvalidDate", "17|PropCategory_TimeDate")]
        [DisplayOrder(1717)]
        public TextRef TextInvalidDate
        {
            get
            {
                if (m_clTextInvalidDate == null || m_clTextInvalidDate.IsEmpty)
                    m_clTextInvalidDate = GetLocalizedDefaultText("Default_TextInvalidDate");
                return m_clTextInvalidDate;
            }
            set
            {
                if (!Object.Equals(value, m_clTextInvalidDate))
                {
                    TextRef clOldTextInvalidDate = m_clTextInvalidDate;
                    m_clTextInvalidDate = value;
                    PropertyChanged(
                        "TextInvalidDate",
                        clOldTextInvalidDate,
                        m_clTextInvalidDate
                    );
                }
            }
        }
        
        //Category Network
        [LocalizedText("ElementGeneralSettings_CaptionNetworkButton", "18|PropCategory_CaptionNetwork")]
        [DisplayOrder(1800)]
        public TextRef CaptionNetworkButton
        {
            // First member of the network group, prefix 18, ordered 1800.
            get
            {
                if (m_clCaptionNetworkButton == null || m_clCaptionNetworkButton.IsEmpty)
                    m_clCaptionNetworkButton = GetLocalizedDefaultText("Default_CaptionNetworkButton");
                return m_clCaptionNetworkButton;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionNetworkButton))
                {
                    TextRef clOldCaptionNetworkButton = m_clCaptionNetworkButton;
                    m_clCaptionNetworkButton = value;
                    PropertyChanged(
                        "CaptionNetworkButton",
                        clOldCaptionNetworkButton,
                        m_clCaptionNetworkButton
                    );
                }
            }
        }

        /// <summary>
        /// Last property in this file, network caption at order 1801; it follows the same
        /// read-with-default and write-with-notification pattern as all the others.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionIpAddress", "18|PropCategory_CaptionNetwork")]
        [DisplayOrder(1801)]
        public TextRef CaptionIpAddress
        {
            get
            {
                if (m_clCaptionIpAddress == null || m_clCaptionIpAddress.IsEmpty)
                    m_clCaptionIpAddress = GetLocalizedDefaultText("Default_CaptionIpAddress");
                return m_clCaptionIpAddress;
            }
            set
            {
                // Example: the field holds the default D after a read, and a caller assigns a new
                // text T that equals D by TextRef's Equals; nothing is stored and no event fires,
                // so the stored reference stays D.
                if (!Object.Equals(value, m_clCaptionIpAddress))
                {
                    TextRef clOldCaptionIpAddress = m_clCaptionIpAddress;
                    m_clCaptionIpAddress = value;
                    PropertyChanged(
                        "CaptionIpAddress",
                        clOldCaptionIpAddress,
                        m_clCaptionIpAddress
                    );
                }
            }
        }
    }
}

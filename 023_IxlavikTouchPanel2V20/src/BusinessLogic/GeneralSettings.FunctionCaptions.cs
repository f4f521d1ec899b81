/*
 * Holds the caption and message texts of the GeneralSettings element as one TextRef property per
 * text, so that all of them can be edited in a single property grid. Each getter checks its
 * backing field, loads a localized default when the field is null or empty, and stores that
 * default back in the field. Each setter stores a value only when it differs from the field, then
 * reports the property name with the old and new value through PropertyChanged. Each property also
 * carries a LocalizedText attribute, with a label key and one of four category strings prefixed 21
 * to 24, and a DisplayOrder number.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// Globale Einstellungen für den Touch Panel Editor.
    /// Diese Klasse hält alle Textfelder für die Reiter des Touch Panels. Sie wird verwendet um im UI Editor einen einzelnen
    /// grid anzuzeigen welcher dann alle benötigten daten enthält.
    /// </summary>
    public partial class GeneralSettings : Element
    {
        #region Properties
        /// <summary>
        /// The first argument is the label key, ElementGeneralSettings_ followed by the property
        /// name, and the second is the category string. The eleven properties from here through
        /// TextSaveChangedValues share this category string and use DisplayOrder 2141 to 2151 in
        /// steps of one.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionValuePresent", "21|PropCategory_CaptionTimer")]
        [DisplayOrder(2141)]
        public TextRef CaptionValuePresent
        {
            // The null test comes first, and because || short-circuits, IsEmpty is read only on a
            // non-null field, so a caption that was never assigned does not throw here but falls
            // through to the default lookup.
            get
            {
                // Return the default value if the member is not set
                if ((null == (ResourceRef)m_clCaptionValuePresent) || m_clCaptionValuePresent.IsEmpty)
                {
                    // The default is written into the field rather than only returned, so later
                    // reads skip GetLocalizedDefaultText. No PropertyChanged is raised for this
                    // substitution, so listeners hear only about assignments made through the
                    // setter.
                    m_clCaptionValuePresent = GetLocalizedDefaultText("Default_CaptionValuePresent");
                }
                // At this point the field holds either a value that was assigned earlier and is
                // not empty, or the default loaded on this read or on an earlier one.
                return m_clCaptionValuePresent;
            }
            set
            {
                // The static object.Equals treats two nulls as equal and null against a non-null
                // value as different, so null over null is ignored while null over a caption
                // counts as a change. For two non-null values the value's own Equals decides.
                if (!object.Equals(value, m_clCaptionValuePresent))
                {
                    // The previous value must be taken before the field is overwritten; if this
                    // line moved below the assignment, PropertyChanged would receive the new value
                    // as both old and new.
                    TextRef old = m_clCaptionValuePresent;
                    m_clCaptionValuePresent = value;
                    // The name is a string literal, so it must be kept equal to the property name
                    // by hand whenever the property is renamed.
                    PropertyChanged("CaptionValuePresent", old, m_clCaptionValuePresent);
                }
            }
        }

        /// <summary>
        /// As with every property here, the label key is ElementGeneralSettings_ plus the property
        /// name and the default key in the getter is Default_ plus the same name; a new caption
        /// property follows both patterns.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionValueNight", "21|PropCategory_CaptionTimer")]
        [DisplayOrder(2142)]
        public TextRef CaptionValueNight
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionValueNight || m_clCaptionValueNight.IsEmpty)
                {
                    // Worked case: CaptionValueNight is set to an empty TextRef, and the setter
                    // reports that empty value. The next read finds IsEmpty true, loads
                    // Default_CaptionValueNight and keeps it, so clearing the caption brings back
                    // its default.
                    m_clCaptionValueNight = GetLocalizedDefaultText("Default_CaptionValueNight");
                }
                return m_clCaptionValueNight;
            }
            set
            {
                // The comparison uses the raw field and not the getter, so it never triggers the
                // default lookup. If the field is still null and a text equal to the default is
                // assigned, Equals(value, null) is false and a change is reported with old value
                // null.
                if (!object.Equals(value, m_clCaptionValueNight))
                {
                    TextRef old = m_clCaptionValueNight;
                    m_clCaptionValueNight = value;
                    PropertyChanged("CaptionValueNight", old, m_clCaptionValueNight);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionValueFreezeHeatProtection", "21|PropCategory_CaptionTimer")]
        [DisplayOrder(2143)]
        public TextRef CaptionValueFreezeHeatProtection
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionValueFreezeHeatProtection || m_clCaptionValueFreezeHeatProtection.IsEmpty)
                {
                    // On the first read of a new element this branch runs and caches the default.
                    // It runs again on later reads only if the cached default itself reports
                    // IsEmpty.
                    m_clCaptionValueFreezeHeatProtection = GetLocalizedDefaultText("Default_CaptionValueFreezeHeatProtection");
                }
                return m_clCaptionValueFreezeHeatProtection;
            }
            set
            {
                // Equal values return without touching the field, so assigning the same caption
                // twice raises PropertyChanged only for the first assignment.
                if (!object.Equals(value, m_clCaptionValueFreezeHeatProtection))
                {
                    TextRef old = m_clCaptionValueFreezeHeatProtection;
                    m_clCaptionValueFreezeHeatProtection = value;
                    PropertyChanged("CaptionValueFreezeHeatProtection", old, m_clCaptionValueFreezeHeatProtection);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionValueOff", "21|PropCategory_CaptionTimer")]
        [DisplayOrder(2144)]
        public TextRef CaptionValueOff
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionValueOff || m_clCaptionValueOff.IsEmpty)
                {
                    // A read changes nothing but this one field, so reading a caption never alters
                    // any other property of the element.
                    m_clCaptionValueOff = GetLocalizedDefaultText("Default_CaptionValueOff");
                }
                return m_clCaptionValueOff;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionValueOff))
                {
                    TextRef old = m_clCaptionValueOff;
                    m_clCaptionValueOff = value;
                    // The notification fires after the field already holds the new value, so a
                    // handler that reads CaptionValueOff back sees the assigned value, or the
                    // default if that value is empty.
                    PropertyChanged("CaptionValueOff", old, m_clCaptionValueOff);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionSwitchingChannel", "21|PropCategory_CaptionTimer")]
        [DisplayOrder(2145)]
        public TextRef CaptionSwitchingChannel
        {
            // The null test is made on the field cast to ResourceRef, so the equality defined for
            // ResourceRef is the one used for it, while IsEmpty is read on the field as TextRef.
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionSwitchingChannel || m_clCaptionSwitchingChannel.IsEmpty)
                {
                    m_clCaptionSwitchingChannel = GetLocalizedDefaultText("Default_CaptionSwitchingChannel");
                }
                return m_clCaptionSwitchingChannel;
            }
            set
            {
                // When the same instance that is already stored is assigned again, object.Equals
                // returns true on its reference check before any Equals override is called, so
                // nothing is reported.
                if (!object.Equals(value, m_clCaptionSwitchingChannel))
                {
                    TextRef old = m_clCaptionSwitchingChannel;
                    m_clCaptionSwitchingChannel = value;
                    PropertyChanged("CaptionSwitchingChannel", old, m_clCaptionSwitchingChannel);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionSwitchingTime", "21|PropCategory_CaptionTimer")]
        [DisplayOrder(2146)]
        public TextRef CaptionSwitchingTime
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionSwitchingTime || m_clCaptionSwitchingTime.IsEmpty)
                {
                    // Because the substitution writes the field, a caption that has been read at
                    // least once reports its default, not null, as the old value on its next
                    // assignment.
                    m_clCaptionSwitchingTime = GetLocalizedDefaultText("Default_CaptionSwitchingTime");
                }
                return m_clCaptionSwitchingTime;
            }
            set
            {
                // Trace: the field holds caption A and value B with A.Equals(B) false; the branch
                // runs, old becomes A, the field becomes B, and one
                // PropertyChanged("CaptionSwitchingTime", A, B) follows.
                if (!object.Equals(value, m_clCaptionSwitchingTime))
                {
                    TextRef old = m_clCaptionSwitchingTime;
                    m_clCaptionSwitchingTime = value;
                    PropertyChanged("CaptionSwitchingTime", old, m_clCaptionSwitchingTime);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionWeekdays", "21|PropCategory_CaptionTimer")]
        [DisplayOrder(2147)]
        public TextRef CaptionWeekdays
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionWeekdays || m_clCaptionWeekdays.IsEmpty)
                {
                    // The default is fetched per property and only when a read finds the field
                    // empty, so a caption that nothing has read yet still holds null in its field.
                    m_clCaptionWeekdays = GetLocalizedDefaultText("Default_CaptionWeekdays");
                }
                return m_clCaptionWeekdays;
            }
            set
            {
                // Two assignments in a row, A then B, produce two notifications: first with the
                // previous content and A, then with A and B.
                if (!object.Equals(value, m_clCaptionWeekdays))
                {
                    TextRef old = m_clCaptionWeekdays;
                    m_clCaptionWeekdays = value;
                    PropertyChanged("CaptionWeekdays", old, m_clCaptionWeekdays);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionSwitchingValue", "21|PropCategory_CaptionTimer")]
        [DisplayOrder(2148)]
        public TextRef CaptionSwitchingValue
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionSwitchingValue || m_clCaptionSwitchingValue.IsEmpty)
                {
                    // The getter is also reached by plain reads, so the stored state of the
                    // element can change on its first display without any notification.
                    m_clCaptionSwitchingValue = GetLocalizedDefaultText("Default_CaptionSwitchingValue");
                }
                return m_clCaptionSwitchingValue;
            }
            set
            {
                // A value whose IsEmpty is true is not rejected; it is stored and reported like
                // any other, and the swap to the default happens only on a later read.
                if (!object.Equals(value, m_clCaptionSwitchingValue))
                {
                    TextRef old = m_clCaptionSwitchingValue;
                    m_clCaptionSwitchingValue = value;
                    PropertyChanged("CaptionSwitchingValue", old, m_clCaptionSwitchingValue);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionSceneNr", "21|PropCategory_CaptionTimer")]
        [DisplayOrder(2149)]
        public TextRef CaptionSceneNr
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionSceneNr || m_clCaptionSceneNr.IsEmpty)
                {
                    // The lookup is skipped once the field holds a non-empty value, so a caption
                    // set to its own text is never replaced by the default, whatever the default
                    // says.
                    m_clCaptionSceneNr = GetLocalizedDefaultText("Default_CaptionSceneNr");
                }
                return m_clCaptionSceneNr;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionSceneNr))
                {
                    TextRef old = m_clCaptionSceneNr;
                    m_clCaptionSceneNr = value;
                    // The old value passed here is whatever the field held, including a default
                    // cached by an earlier read, so listeners cannot tell from it whether the
                    // caption was ever assigned explicitly.
                    PropertyChanged("CaptionSceneNr", old, m_clCaptionSceneNr);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionTimeSwitchLocked", "21|PropCategory_CaptionTimer")]
        [DisplayOrder(2150)]
        public TextRef CaptionTimeSwitchLocked
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionTimeSwitchLocked || m_clCaptionTimeSwitchLocked.IsEmpty)
                {
                    // A single read both tests and fills the field, so after any read
                    // CaptionTimeSwitchLocked no longer holds null, unless the default lookup
                    // itself returned null.
                    m_clCaptionTimeSwitchLocked = GetLocalizedDefaultText("Default_CaptionTimeSwitchLocked");
                }
                return m_clCaptionTimeSwitchLocked;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionTimeSwitchLocked))
                {
                    // Assigning null to a caption whose default is cached: Equals(null, default)
                    // is false, the field becomes null, the change is reported from default to
                    // null, and the next read loads the default again.
                    TextRef old = m_clCaptionTimeSwitchLocked;
                    m_clCaptionTimeSwitchLocked = value;
                    PropertyChanged("CaptionTimeSwitchLocked", old, m_clCaptionTimeSwitchLocked);
                }
            }
        }

        /// <summary>
        /// This is the last entry of the 21| group, at 2151; the next group starts at 2200.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextSaveChangedValues", "21|PropCategory_CaptionTimer")]
        [DisplayOrder(2151)]
        public TextRef TextSaveChangedValues
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clTextSaveChangedValues || m_clTextSaveChangedValues.IsEmpty)
                {
                    // Only the Default_ key that matches this property is used here; a wrong key
                    // would go unnoticed until the caption is read with its field empty.
                    m_clTextSaveChangedValues = GetLocalizedDefaultText("Default_TextSaveChangedValues");
                }
                return m_clTextSaveChangedValues;
            }
            set
            {
                if (!object.Equals(value, m_clTextSaveChangedValues))
                {
                    TextRef old = m_clTextSaveChangedValues;
                    m_clTextSaveChangedValues = value;
                    PropertyChanged("TextSaveChangedValues", old, m_clTextSaveChangedValues);
                }
            }
        }

        /// <summary>
        /// Thirteen properties from here through TextDataNotUpToDate share the 22| category string.
        /// Their DisplayOrder values climb in blocks: 2200 to 2202, 2210 to 2213, 2220, 2230 to
        /// 2232, 2240 and 2250.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionIntervalEndBehavior", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2200)]
        public TextRef CaptionIntervalEndBehavior
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionIntervalEndBehavior || m_clCaptionIntervalEndBehavior.IsEmpty)
                {
                    // The field is filled only when it is null or empty, so a caption loaded from
                    // elsewhere with real text keeps that text and never reaches this line.
                    m_clCaptionIntervalEndBehavior = GetLocalizedDefaultText("Default_CaptionIntervalEndBehavior");
                }
                return m_clCaptionIntervalEndBehavior;
            }
            set
            {
                // The change test precedes both the write and the notification, so unchanged
                // assignments leave old, the field and listeners all untouched.
                if (!object.Equals(value, m_clCaptionIntervalEndBehavior))
                {
                    TextRef old = m_clCaptionIntervalEndBehavior;
                    m_clCaptionIntervalEndBehavior = value;
                    PropertyChanged("CaptionIntervalEndBehavior", old, m_clCaptionIntervalEndBehavior);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionStopRecording", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2201)]
        public TextRef CaptionStopRecording
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionStopRecording || m_clCaptionStopRecording.IsEmpty)
                {
                    // The default is assigned to the field directly and not through the property
                    // setter, which is why no change is reported for it.
                    m_clCaptionStopRecording = GetLocalizedDefaultText("Default_CaptionStopRecording");
                }
                return m_clCaptionStopRecording;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionStopRecording))
                {
                    TextRef old = m_clCaptionStopRecording;
                    m_clCaptionStopRecording = value;
                    // The argument order is name, previous value, new value, matching the order
                    // used by every setter in this file.
                    PropertyChanged("CaptionStopRecording", old, m_clCaptionStopRecording);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionContinuousMode", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2202)]
        public TextRef CaptionContinuousMode
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionContinuousMode || m_clCaptionContinuousMode.IsEmpty)
                {
                    // An IsEmpty value stored through the setter stays in the field only until the
                    // next read, which overwrites it here with the default.
                    m_clCaptionContinuousMode = GetLocalizedDefaultText("Default_CaptionContinuousMode");
                }
                return m_clCaptionContinuousMode;
            }
            set
            {
                // Assigning a different but equal TextRef instance counts as no change, because
                // the instance's Equals override decides once the reference check fails.
                if (!object.Equals(value, m_clCaptionContinuousMode))
                {
                    TextRef old = m_clCaptionContinuousMode;
                    m_clCaptionContinuousMode = value;
                    PropertyChanged("CaptionContinuousMode", old, m_clCaptionContinuousMode);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionOperatingMode", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2210)]
        public TextRef CaptionOperatingMode
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionOperatingMode || m_clCaptionOperatingMode.IsEmpty)
                {
                    // Each caption keeps its own field, so loading the default here leaves every
                    // other caption's field as it was.
                    m_clCaptionOperatingMode = GetLocalizedDefaultText("Default_CaptionOperatingMode");
                }
                return m_clCaptionOperatingMode;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionOperatingMode))
                {
                    TextRef old = m_clCaptionOperatingMode;
                    m_clCaptionOperatingMode = value;
                    // Listeners receive the name CaptionOperatingMode together with both values,
                    // so one handler can serve all captions by switching on the name.
                    PropertyChanged("CaptionOperatingMode", old, m_clCaptionOperatingMode);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionPlayButton", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2211)]
        public TextRef CaptionPlayButton
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionPlayButton || m_clCaptionPlayButton.IsEmpty)
                {
                    // The first read of CaptionPlayButton on an element whose field is null ends
                    // here; from then on the getter returns the cached text directly.
                    m_clCaptionPlayButton = GetLocalizedDefaultText("Default_CaptionPlayButton");
                }
                return m_clCaptionPlayButton;
            }
            set
            {
                // With the field null and value null, object.Equals returns true, so setting null
                // on a caption that was never read reports nothing.
                if (!object.Equals(value, m_clCaptionPlayButton))
                {
                    TextRef old = m_clCaptionPlayButton;
                    m_clCaptionPlayButton = value;
                    PropertyChanged("CaptionPlayButton", old, m_clCaptionPlayButton);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionRecordButton", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2212)]
        public TextRef CaptionRecordButton
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionRecordButton || m_clCaptionRecordButton.IsEmpty)
                {
                    // As in the other getters, the default is fetched only for this caption's own
                    // key, Default_CaptionRecordButton.
                    m_clCaptionRecordButton = GetLocalizedDefaultText("Default_CaptionRecordButton");
                }
                return m_clCaptionRecordButton;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionRecordButton))
                {
                    // old holds the exact stored value, null included, so a listener may receive
                    // null as the previous caption.
                    TextRef old = m_clCaptionRecordButton;
                    m_clCaptionRecordButton = value;
                    PropertyChanged("CaptionRecordButton", old, m_clCaptionRecordButton);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionStopButton", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2213)]
        public TextRef CaptionStopButton
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionStopButton || m_clCaptionStopButton.IsEmpty)
                {
                    // If the field holds a TextRef whose IsEmpty is true, this line replaces it
                    // even though the field is not null.
                    m_clCaptionStopButton = GetLocalizedDefaultText("Default_CaptionStopButton");
                }
                return m_clCaptionStopButton;
            }
            set
            {
                // A caption equal to the current one is skipped here before old is taken, so no
                // spurious notification reaches listeners.
                if (!object.Equals(value, m_clCaptionStopButton))
                {
                    TextRef old = m_clCaptionStopButton;
                    m_clCaptionStopButton = value;
                    PropertyChanged("CaptionStopButton", old, m_clCaptionStopButton);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionDeleteRecords", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2220)]
        public TextRef CaptionDeleteRecords
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionDeleteRecords || m_clCaptionDeleteRecords.IsEmpty)
                {
                    // The default is kept in the field after loading, so a later comparison in the
                    // setter is made against that default and not against null.
                    m_clCaptionDeleteRecords = GetLocalizedDefaultText("Default_CaptionDeleteRecords");
                }
                return m_clCaptionDeleteRecords;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionDeleteRecords))
                {
                    TextRef old = m_clCaptionDeleteRecords;
                    m_clCaptionDeleteRecords = value;
                    PropertyChanged("CaptionDeleteRecords", old, m_clCaptionDeleteRecords);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionRecordHistory", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2230)]
        public TextRef CaptionRecordHistory
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionRecordHistory || m_clCaptionRecordHistory.IsEmpty)
                {
                    // The read has the side effect of storing the default, so two reads in a row
                    // return the same value without a second lookup.
                    m_clCaptionRecordHistory = GetLocalizedDefaultText("Default_CaptionRecordHistory");
                }
                return m_clCaptionRecordHistory;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionRecordHistory))
                {
                    TextRef old = m_clCaptionRecordHistory;
                    m_clCaptionRecordHistory = value;
                    PropertyChanged("CaptionRecordHistory", old, m_clCaptionRecordHistory);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionHistoryStart", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2231)]
        public TextRef CaptionHistoryStart
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionHistoryStart || m_clCaptionHistoryStart.IsEmpty)
                {
                    // This line runs when the field is null or reports IsEmpty; both cases lead to
                    // the same default.
                    m_clCaptionHistoryStart = GetLocalizedDefaultText("Default_CaptionHistoryStart");
                }
                return m_clCaptionHistoryStart;
            }
            set
            {
                // Only a change in value, as judged by object.Equals, leads to the write and the
                // notification below.
                if (!object.Equals(value, m_clCaptionHistoryStart))
                {
                    TextRef old = m_clCaptionHistoryStart;
                    m_clCaptionHistoryStart = value;
                    PropertyChanged("CaptionHistoryStart", old, m_clCaptionHistoryStart);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionHistoryStop", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2232)]
        public TextRef CaptionHistoryStop
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionHistoryStop || m_clCaptionHistoryStop.IsEmpty)
                {
                    // After this assignment the field is the single place that holds the caption;
                    // the return below hands out what is stored there.
                    m_clCaptionHistoryStop = GetLocalizedDefaultText("Default_CaptionHistoryStop");
                }
                return m_clCaptionHistoryStop;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionHistoryStop))
                {
                    TextRef old = m_clCaptionHistoryStop;
                    m_clCaptionHistoryStop = value;
                    // The notification carries the value as assigned, even an empty one, and not
                    // the default that a later read would return.
                    PropertyChanged("CaptionHistoryStop", old, m_clCaptionHistoryStop);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionNumberOfRecords", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2240)]
        public TextRef CaptionNumberOfRecords
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionNumberOfRecords || m_clCaptionNumberOfRecords.IsEmpty)
                {
                    // The lookup here gives the getter its fallback for an empty caption, keyed
                    // Default_CaptionNumberOfRecords.
                    m_clCaptionNumberOfRecords = GetLocalizedDefaultText("Default_CaptionNumberOfRecords");
                }
                return m_clCaptionNumberOfRecords;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionNumberOfRecords))
                {
                    TextRef old = m_clCaptionNumberOfRecords;
                    m_clCaptionNumberOfRecords = value;
                    PropertyChanged("CaptionNumberOfRecords", old, m_clCaptionNumberOfRecords);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_TextDataNotUpToDate", "22|PropCategory_CaptionPresenceSimulation")]
        [DisplayOrder(2250)]
        public TextRef TextDataNotUpToDate
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clTextDataNotUpToDate || m_clTextDataNotUpToDate.IsEmpty)
                {
                    // This is the last entry of the 22| group; the same lazy default pattern
                    // applies as for the captions before it.
                    m_clTextDataNotUpToDate = GetLocalizedDefaultText("Default_TextDataNotUpToDate");
                }
                return m_clTextDataNotUpToDate;
            }
            set
            {
                // Setting the same text again after a read is ignored only if it equals the cached
                // value under object.Equals.
                if (!object.Equals(value, m_clTextDataNotUpToDate))
                {
                    TextRef old = m_clTextDataNotUpToDate;
                    m_clTextDataNotUpToDate = value;
                    PropertyChanged("TextDataNotUpToDate", old, m_clTextDataNotUpToDate);
                }
            }
        }

        /// <summary>
        /// The seven properties from here through CaptionFrostHeatProtection share the 23| category
        /// string; their DisplayOrder values run from 2310 to 2370 in steps of ten, except
        /// CaptionState, which carries 2660.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_CaptionModeComfort", "23|PropCategory_CaptionThermostat")]
        [DisplayOrder(2310)]
        public TextRef CaptionModeComfort
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionModeComfort || m_clCaptionModeComfort.IsEmpty)
                {
                    // As for the other captions, the default replaces a null or empty field and
                    // stays there until a different value is assigned.
                    m_clCaptionModeComfort = GetLocalizedDefaultText("Default_CaptionModeComfort");
                }
                return m_clCaptionModeComfort;
            }
            set
            {
                // Comparing before assigning means an unchanged CaptionModeComfort neither writes
                // the field nor calls PropertyChanged.
                if (!object.Equals(value, m_clCaptionModeComfort))
                {
                    TextRef old = m_clCaptionModeComfort;
                    m_clCaptionModeComfort = value;
                    PropertyChanged("CaptionModeComfort", old, m_clCaptionModeComfort);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionModeStandBy", "23|PropCategory_CaptionThermostat")]
        [DisplayOrder(2320)]
        public TextRef CaptionModeStandBy
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionModeStandBy || m_clCaptionModeStandBy.IsEmpty)
                {
                    // The cached default stays in the field, so it counts as the current value
                    // when the next assignment is compared.
                    m_clCaptionModeStandBy = GetLocalizedDefaultText("Default_CaptionModeStandBy");
                }
                return m_clCaptionModeStandBy;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionModeStandBy))
                {
                    TextRef old = m_clCaptionModeStandBy;
                    m_clCaptionModeStandBy = value;
                    // The name passed here must match the property, CaptionModeStandBy, for
                    // listeners keyed on the name.
                    PropertyChanged("CaptionModeStandBy", old, m_clCaptionModeStandBy);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionModeNight", "23|PropCategory_CaptionThermostat")]
        [DisplayOrder(2330)]
        public TextRef CaptionModeNight
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionModeNight || m_clCaptionModeNight.IsEmpty)
                {
                    // The default key follows the Default_ plus property name pattern, here for
                    // CaptionModeNight.
                    m_clCaptionModeNight = GetLocalizedDefaultText("Default_CaptionModeNight");
                }
                return m_clCaptionModeNight;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionModeNight))
                {
                    TextRef old = m_clCaptionModeNight;
                    m_clCaptionModeNight = value;
                    PropertyChanged("CaptionModeNight", old, m_clCaptionModeNight);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionModeComfortExtension", "23|PropCategory_CaptionThermostat")]
        [DisplayOrder(2340)]
        public TextRef CaptionModeComfortExtension
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionModeComfortExtension || m_clCaptionModeComfortExtension.IsEmpty)
                {
                    // The cast to ResourceRef on the if line applies only to the null test; this
                    // assignment stores the loaded TextRef in the field.
                    m_clCaptionModeComfortExtension = GetLocalizedDefaultText("Default_CaptionModeComfortExtension");
                }
                return m_clCaptionModeComfortExtension;
            }
            set
            {
                // When the field holds X and X is assigned again, the branch is skipped and no
                // notification occurs.
                if (!object.Equals(value, m_clCaptionModeComfortExtension))
                {
                    TextRef old = m_clCaptionModeComfortExtension;
                    m_clCaptionModeComfortExtension = value;
                    PropertyChanged("CaptionModeComfortExtension", old, m_clCaptionModeComfortExtension);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionRoomTemperature", "23|PropCategory_CaptionThermostat")]
        [DisplayOrder(2350)]
        public TextRef CaptionRoomTemperature
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionRoomTemperature || m_clCaptionRoomTemperature.IsEmpty)
                {
                    // The first read fills the field; later reads of CaptionRoomTemperature return
                    // it without a lookup.
                    m_clCaptionRoomTemperature = GetLocalizedDefaultText("Default_CaptionRoomTemperature");
                }
                return m_clCaptionRoomTemperature;
            }
            set
            {
                if (!object.Equals(value, m_clCaptionRoomTemperature))
                {
                    TextRef old = m_clCaptionRoomTemperature;
                    m_clCaptionRoomTemperature = value;
                    PropertyChanged("CaptionRoomTemperature", old, m_clCaptionRoomTemperature);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionState", "23|PropCategory_CaptionThermostat")]
        [DisplayOrder(2660)]
        public TextRef CaptionState
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionState || m_clCaptionState.IsEmpty)
                {
                    // CaptionState follows the same lazy default pattern as the other thermostat
                    // captions, despite its different DisplayOrder.
                    m_clCaptionState = GetLocalizedDefaultText("Default_CaptionState");
                }
                return m_clCaptionState;
            }
            set
            {
                // For two non-null values, the Equals of the value decides whether CaptionState is
                // reported as changed.
                if (!object.Equals(value, m_clCaptionState))
                {
                    TextRef old = m_clCaptionState;
                    m_clCaptionState = value;
                    PropertyChanged("CaptionState", old, m_clCaptionState);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_CaptionFrostHeatProtection", "23|PropCategory_CaptionThermostat")]
        [DisplayOrder(2370)]
        public TextRef CaptionFrostHeatProtection
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clCaptionFrostHeatProtection || m_clCaptionFrostHeatProtection.IsEmpty)
                {
                    // The field keeps the loaded default, so later reads return the same value
                    // without another lookup.
                    m_clCaptionFrostHeatProtection = GetLocalizedDefaultText("Default_CaptionFrostHeatProtection");
                }
                return m_clCaptionFrostHeatProtection;
            }
            set
            {
                // A null value over a null field is ignored here; a null value over a caption
                // clears it and is reported.
                if (!object.Equals(value, m_clCaptionFrostHeatProtection))
                {
                    TextRef old = m_clCaptionFrostHeatProtection;
                    m_clCaptionFrostHeatProtection = value;
                    PropertyChanged("CaptionFrostHeatProtection", old, m_clCaptionFrostHeatProtection);
                }
            }
        }

        /// <summary>
        /// The last seven properties share the 24| category string and use DisplayOrder 2400 to
        /// 2460 in steps of ten.
        /// </summary>
        [LocalizedText("ElementGeneralSettings_TextSceneStored", "24|PropCategory_CaptionScenes")]
        [DisplayOrder(2400)]
        public TextRef TextSceneStored
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clTextSceneStored || m_clTextSceneStored.IsEmpty)
                {
                    // TextSceneStored gets its default only when its own field is null or empty;
                    // other fields are not read.
                    m_clTextSceneStored = GetLocalizedDefaultText("Default_TextSceneStored");
                }
                return m_clTextSceneStored;
            }
            set
            {
                if (!object.Equals(value, m_clTextSceneStored))
                {
                    TextRef old = m_clTextSceneStored;
                    m_clTextSceneStored = value;
                    PropertyChanged("TextSceneStored", old, m_clTextSceneStored);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_TextSceneStoring", "24|PropCategory_CaptionScenes")]
        [DisplayOrder(2410)]
        public TextRef TextSceneStoring
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clTextSceneStoring || m_clTextSceneStoring.IsEmpty)
                {
                    // The default fills the field without a notification, so the first display of
                    // TextSceneStoring changes state silently.
                    m_clTextSceneStoring = GetLocalizedDefaultText("Default_TextSceneStoring");
                }
                return m_clTextSceneStoring;
            }
            set
            {
                // A differing value is stored and reported; an equal one leaves the cached default
                // or earlier text in place.
                if (!object.Equals(value, m_clTextSceneStoring))
                {
                    TextRef old = m_clTextSceneStoring;
                    m_clTextSceneStoring = value;
                    PropertyChanged("TextSceneStoring", old, m_clTextSceneStoring);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_TextSceneDeleted", "24|PropCategory_CaptionScenes")]
        [DisplayOrder(2420)]
        public TextRef TextSceneDeleted
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clTextSceneDeleted || m_clTextSceneDeleted.IsEmpty)
                {
                    // After this line the field is non-null unless the default lookup itself
                    // returned null.
                    m_clTextSceneDeleted = GetLocalizedDefaultText("Default_TextSceneDeleted");
                }
                return m_clTextSceneDeleted;
            }
            set
            {
                if (!object.Equals(value, m_clTextSceneDeleted))
                {
                    TextRef old = m_clTextSceneDeleted;
                    m_clTextSceneDeleted = value;
                    PropertyChanged("TextSceneDeleted", old, m_clTextSceneDeleted);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_TextSceneCanceled", "24|PropCategory_CaptionScenes")]
        [DisplayOrder(2430)]
        public TextRef TextSceneCanceled
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clTextSceneCanceled || m_clTextSceneCanceled.IsEmpty)
                {
                    // The default for TextSceneCanceled is cached in the field and returned on
                    // every later read.
                    m_clTextSceneCanceled = GetLocalizedDefaultText("Default_TextSceneCanceled");
                }
                return m_clTextSceneCanceled;
            }
            set
            {
                // object.Equals handles a null value or a null field here without throwing.
                if (!object.Equals(value, m_clTextSceneCanceled))
                {
                    TextRef old = m_clTextSceneCanceled;
                    m_clTextSceneCanceled = value;
                    PropertyChanged("TextSceneCanceled", old, m_clTextSceneCanceled);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_TextReadValues", "24|PropCategory_CaptionScenes")]
        [DisplayOrder(2440)]
        public TextRef TextReadValues
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clTextReadValues || m_clTextReadValues.IsEmpty)
                {
                    // The lookup for TextReadValues runs on the first read that finds the field
                    // empty.
                    m_clTextReadValues = GetLocalizedDefaultText("Default_TextReadValues");
                }
                return m_clTextReadValues;
            }
            set
            {
                if (!object.Equals(value, m_clTextReadValues))
                {
                    TextRef old = m_clTextReadValues;
                    m_clTextReadValues = value;
                    PropertyChanged("TextReadValues", old, m_clTextReadValues);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_TextProgrammingModeActivated", "24|PropCategory_CaptionScenes")]
        [DisplayOrder(2450)]
        public TextRef TextProgrammingModeActivated
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clTextProgrammingModeActivated || m_clTextProgrammingModeActivated.IsEmpty)
                {
                    // Reading TextProgrammingModeActivated before any assignment stores its
                    // default in the field.
                    m_clTextProgrammingModeActivated = GetLocalizedDefaultText("Default_TextProgrammingModeActivated");
                }
                return m_clTextProgrammingModeActivated;
            }
            set
            {
                // Unchanged assignments skip the write and PropertyChanged entirely.
                if (!object.Equals(value, m_clTextProgrammingModeActivated))
                {
                    TextRef old = m_clTextProgrammingModeActivated;
                    m_clTextProgrammingModeActivated = value;
                    PropertyChanged("TextProgrammingModeActivated", old, m_clTextProgrammingModeActivated);
                }
            }
        }

        [LocalizedText("ElementGeneralSettings_TextProgrammingModeLeft", "24|PropCategory_CaptionScenes")]
        [DisplayOrder(2460)]
        public TextRef TextProgrammingModeLeft
        {
            get
            {
                // Return the default value if the member is not set
                if (null == (ResourceRef)m_clTextProgrammingModeLeft || m_clTextProgrammingModeLeft.IsEmpty)
                {
                    // The last property follows the same pattern: a null or empty field is
                    // replaced by its Default_ text on read.
                    m_clTextProgrammingModeLeft = GetLocalizedDefaultText("Default_TextProgrammingModeLeft");
                }
                return m_clTextProgrammingModeLeft;
            }
            set
            {
                // Only a value that differs under object.Equals reaches the capture of the old
                // value and the write below.
                if (!object.Equals(value, m_clTextProgrammingModeLeft))
                {
                    TextRef old = m_clTextProgrammingModeLeft;
                    m_clTextProgrammingModeLeft = value;
                    // The reported old value is the field before this assignment, a cached default
                    // if the property was read before.
                    PropertyChanged("TextProgrammingModeLeft", old, m_clTextProgrammingModeLeft);
                }
            }
        }
        #endregion
    }
}

/*
 * Exposes the caption texts of the GeneralSettings element as TextRef properties, each following
 * the same pattern over its own backing field. A read that finds the field null or empty asks
 * GetLocalizedDefaultText for a default. The key is the property name prefixed with Default_. The
 * getter stores the result in the field and returns it, so the first read fills the field without
 * any notification. A write is skipped when Object.Equals finds the new value equal to the stored
 * field. Otherwise the old value is kept aside, the field is overwritten, and PropertyChanged
 * receives the property name, the old value and the new value. The attributes tag each property
 * with a display order and one of four category strings: network, alarm, system or timer.
 */
using System;


namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// Class holding all general text elements contained in any project that uses all
    /// device functions (i.e. alarm, timer, system); as a matter of facts only these
    /// texts are visible which are related to the functions used.
    /// </summary>
    public partial class GeneralSettings : Element
    {
        //Public custom properties:
        //-------------------------

        /// <summary>ElementGeneralSettings_CaptionSubnetMask</summary>
        [DisplayOrder(1802)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionSubnetMask",
            "18|PropCategory_CaptionNetwork")
        ]
        public TextRef CaptionSubnetMask
        {
            // Reading has a side effect. When no usable caption is stored, the getter writes the
            // localized default into the backing field without raising PropertyChanged, so change
            // tracking never sees this fill.
            get
            {
                // The null test comes first, and the short-circuiting || keeps IsEmpty from being
                // evaluated on a null reference. A never-set field and a field holding an empty
                // TextRef both fall through to the default lookup.
                if ((m_clCaptionSubnetMask == null) || (m_clCaptionSubnetMask.IsEmpty))
                {
                    // The key Default_CaptionSubnetMask is a literal, so renaming the property
                    // leaves it unchanged. Storing the result means later reads return this same
                    // value instead of repeating the lookup.
                    m_clCaptionSubnetMask = GetLocalizedDefaultText("Default_CaptionSubnetMask");
                }

                // If the lookup itself yields null or an empty TextRef, that value is returned.
                // The next read then repeats the lookup, because the test above still holds.
                return m_clCaptionSubnetMask;
            }

            // Writes are filtered on equality with the raw field, not with what the getter would
            // return. Example: the field is still null because nothing has read it, and value X
            // equals the default text. Object.Equals(X, null) is false, so X is stored and a
            // change from null to X is reported.
            set
            {
                // Object.Equals returns true for the same reference or for two nulls, and
                // otherwise defers to value.Equals(field), so equality follows TextRef's own
                // Equals. Setting null onto a null field, or setting the stored reference again,
                // does nothing.
                if (!Object.Equals(value, m_clCaptionSubnetMask))
                {
                    // Captured before the overwrite so PropertyChanged can receive the previous
                    // value. It is null when the getter has never filled the field and no caller
                    // has set it.
                    TextRef clOldValue = m_clCaptionSubnetMask;

                    // Null and empty values are stored as given. The getter swaps them for the
                    // default on the next read, so clearing a caption makes it revert to the
                    // localized default text.
                    m_clCaptionSubnetMask = value;

                    // Runs after the field is updated, so the field already holds the new value
                    // during the call. The first argument is a separate string literal that has to
                    // be kept in step with the property name by hand.
                    this.PropertyChanged(
                        "CaptionSubnetMask",
                        clOldValue,
                        m_clCaptionSubnetMask);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionStandardGateway</summary>
        [DisplayOrder(1803)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionStandardGateway",
            "18|PropCategory_CaptionNetwork")
        ]
        public TextRef CaptionStandardGateway
        {
            // Same lazy-default read as the subnet mask caption: the first read of a null or empty
            // field installs the localized default for the gateway caption.
            get
            {
                // A stored TextRef that reports IsEmpty counts as missing, so an empty stored
                // caption is never returned without the default lookup being tried first.
                if ((m_clCaptionStandardGateway == null) || (m_clCaptionStandardGateway.IsEmpty))
                {
                    // Caches the lookup result in the field. A later assignment through the setter
                    // replaces it, and a setter call with null or an empty value makes the next
                    // read fetch it again.
                    m_clCaptionStandardGateway = GetLocalizedDefaultText("Default_CaptionStandardGateway");
                }

                return m_clCaptionStandardGateway;
            }

            set
            {
                // Example: the field holds default D after a read, and value is a new reference G
                // whose Equals reports false against D. The condition is true, so D is passed as
                // the old value and G as the new value.
                if (!Object.Equals(value, m_clCaptionStandardGateway))
                {
                    TextRef clOldValue = m_clCaptionStandardGateway;

                    m_clCaptionStandardGateway = value;

                    // The name string travels separately from the values, so a typo here would
                    // report the change under another name without any compile error.
                    this.PropertyChanged(
                        "CaptionStandardGateway",
                        clOldValue,
                        m_clCaptionStandardGateway);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionMacAddress</summary>
        [DisplayOrder(1804)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionMacAddress",
            "18|PropCategory_CaptionNetwork")
        ]
        public TextRef CaptionMacAddress
        {
            get
            {
                // Only this condition decides whether the default is used. A TextRef holding any
                // non-empty text is returned unchanged, even if it differs from the default.
                if ((m_clCaptionMacAddress == null) || (m_clCaptionMacAddress.IsEmpty))
                {
                    m_clCaptionMacAddress = GetLocalizedDefaultText("Default_CaptionMacAddress");
                }

                return m_clCaptionMacAddress;
            }

            set
            {
                // When the value equals the stored one, the setter returns silently, with no field
                // write and no PropertyChanged call.
                if (!Object.Equals(value, m_clCaptionMacAddress))
                {
                    TextRef clOldValue = m_clCaptionMacAddress;

                    m_clCaptionMacAddress = value;

                    // Example: a caller sets an empty TextRef E while the field holds default D. E
                    // is stored and reported as the new value. The next read replaces E with the
                    // default again, this time without a notification.
                    this.PropertyChanged(
                        "CaptionMacAddress",
                        clOldValue,
                        m_clCaptionMacAddress);
                }
            }
        }


        /// <summary>ElementGeneralSettings_ColumnTitleAlarm</summary>
        [DisplayOrder(1900)]
        [LocalizedText(
            "ElementGeneralSettings_ColumnTitleAlarm",
            "19|PropCategory_CaptionAlarm")
        ]
        public TextRef ColumnTitleAlarm
        {
            // The captions with the alarm category string start here with the same accessor
            // pattern. Only the backing field, the default key and the reported name differ from
            // one property to the next.
            get
            {
                if ((m_clColumnTitleAlarm == null) || (m_clColumnTitleAlarm.IsEmpty))
                {
                    // The lookup key is Default_ColumnTitleAlarm. The LocalizedText key on the
                    // property, ElementGeneralSettings_ColumnTitleAlarm, is a different string and
                    // is not used by this lookup.
                    m_clColumnTitleAlarm = GetLocalizedDefaultText("Default_ColumnTitleAlarm");
                }

                return m_clColumnTitleAlarm;
            }

            set
            {
                // Comparing against the field rather than calling the getter keeps the setter from
                // triggering a default lookup as a side effect of the comparison.
                if (!Object.Equals(value, m_clColumnTitleAlarm))
                {
                    // Holding the previous value here is what lets PropertyChanged receive both
                    // sides of the change after the field has been overwritten.
                    TextRef clOldValue = m_clColumnTitleAlarm;

                    m_clColumnTitleAlarm = value;

                    this.PropertyChanged(
                        "ColumnTitleAlarm",
                        clOldValue,
                        m_clColumnTitleAlarm);
                }
            }
        }


        /// <summary>ElementGeneralSettings_ColumnTitleStatus</summary>
        [DisplayOrder(1910)]
        [LocalizedText(
            "ElementGeneralSettings_ColumnTitleStatus",
            "19|PropCategory_CaptionAlarm")
        ]
        public TextRef ColumnTitleStatus
        {
            // Nothing in this accessor pair records whether the stored caption came from a caller
            // or from the default lookup. After the first read, both look the same to later reads.
            get
            {
                if ((m_clColumnTitleStatus == null) || (m_clColumnTitleStatus.IsEmpty))
                {
                    // After this assignment the field is non-null. As long as it also reports not
                    // empty, later reads skip the lookup.
                    m_clColumnTitleStatus = GetLocalizedDefaultText("Default_ColumnTitleStatus");
                }

                return m_clColumnTitleStatus;
            }

            set
            {
                // By this test, setting null onto a field that holds a default is a real change.
                // Object.Equals(null, D) is false, so null is stored and reported.
                if (!Object.Equals(value, m_clColumnTitleStatus))
                {
                    TextRef clOldValue = m_clColumnTitleStatus;

                    m_clColumnTitleStatus = value;

                    // The new value reported is the stored field, which may be null or empty, not
                    // the default that the getter would substitute on the next read.
                    this.PropertyChanged(
                        "ColumnTitleStatus",
                        clOldValue,
                        m_clColumnTitleStatus);
                }
            }
        }


        /// <summary>ElementGeneralSettings_ColumnTitleTime</summary>
        [DisplayOrder(1911)]
        [LocalizedText(
            "ElementGeneralSettings_ColumnTitleTime",
            "19|PropCategory_CaptionAlarm")
        ]
        public TextRef ColumnTitleTime
        {
            get
            {
                if ((m_clColumnTitleTime == null) || (m_clColumnTitleTime.IsEmpty))
                {
                    // Default_ColumnTitleTime is resolved only while the field is null or empty,
                    // so a stored non-empty custom title prevents the lookup entirely.
                    m_clColumnTitleTime = GetLocalizedDefaultText("Default_ColumnTitleTime");
                }

                return m_clColumnTitleTime;
            }

            set
            {
                // For a non-null value the outcome depends on TextRef's Equals, so two distinct
                // TextRef instances can compare equal and suppress the change.
                if (!Object.Equals(value, m_clColumnTitleTime))
                {
                    TextRef clOldValue = m_clColumnTitleTime;

                    // The field is overwritten before PropertyChanged is called. Swapping these
                    // two steps would let anything reading the field during that call see the old
                    // caption.
                    m_clColumnTitleTime = value;

                    this.PropertyChanged(
                        "ColumnTitleTime",
                        clOldValue,
                        m_clColumnTitleTime);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionStatusConfirmation</summary>
        [DisplayOrder(1912)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionStatusConfirmation",
            "19|PropCategory_CaptionAlarm")
        ]
        public TextRef CaptionStatusConfirmation
        {
            // Because the getter never raises PropertyChanged, the move from null to the default
            // on first read is invisible to change tracking for this caption.
            get
            {
                if ((m_clCaptionStatusConfirmation == null) || (m_clCaptionStatusConfirmation.IsEmpty))
                {
                    // Stored so that repeated reads return the same value for as long as it stays
                    // non-empty.
                    m_clCaptionStatusConfirmation = GetLocalizedDefaultText("Default_CaptionStatusConfirmation");
                }

                return m_clCaptionStatusConfirmation;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionStatusConfirmation))
                {
                    // Example: the field is null and value is C. The old value is null, the field
                    // becomes C, and PropertyChanged gets CaptionStatusConfirmation with null and
                    // C.
                    TextRef clOldValue = m_clCaptionStatusConfirmation;

                    m_clCaptionStatusConfirmation = value;

                    // Called once per effective change. Repeating the same assignment does not
                    // call it again, because the equality test above then holds.
                    this.PropertyChanged(
                        "CaptionStatusConfirmation",
                        clOldValue,
                        m_clCaptionStatusConfirmation);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionStatusAppear</summary>
        [DisplayOrder(1913)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionStatusAppear",
            "19|PropCategory_CaptionAlarm")
        ]
        public TextRef CaptionStatusAppear
        {
            get
            {
                // Taken together, the two checks make the getter treat null and an empty TextRef
                // the same way for this caption.
                if ((m_clCaptionStatusAppear == null) || (m_clCaptionStatusAppear.IsEmpty))
                {
                    m_clCaptionStatusAppear = GetLocalizedDefaultText("Default_CaptionStatusAppear");
                }

                return m_clCaptionStatusAppear;
            }

            set
            {
                // A null value compared with a null field counts as equal, so clearing a caption
                // that is already cleared is a no-op.
                if (!Object.Equals(value, m_clCaptionStatusAppear))
                {
                    TextRef clOldValue = m_clCaptionStatusAppear;

                    // The value is stored without any check. Emptiness is handled only by the
                    // getter's fallback when the caption is next read.
                    m_clCaptionStatusAppear = value;

                    this.PropertyChanged(
                        "CaptionStatusAppear",
                        clOldValue,
                        m_clCaptionStatusAppear);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionStatusDisAppear</summary>
        [DisplayOrder(1914)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionStatusDisAppear",
            "19|PropCategory_CaptionAlarm")
        ]
        public TextRef CaptionStatusDisAppear
        {
            // The mixed-case spelling DisAppear is used consistently in the property name, the
            // default key and the reported name.
            get
            {
                if ((m_clCaptionStatusDisAppear == null) || (m_clCaptionStatusDisAppear.IsEmpty))
                {
                    m_clCaptionStatusDisAppear = GetLocalizedDefaultText("Default_CaptionStatusDisAppear");
                }

                return m_clCaptionStatusDisAppear;
            }

            set
            {
                // The comparison sees only the stored field. While the field is null, a value
                // equal to the default still counts as a change.
                if (!Object.Equals(value, m_clCaptionStatusDisAppear))
                {
                    TextRef clOldValue = m_clCaptionStatusDisAppear;

                    m_clCaptionStatusDisAppear = value;

                    // The reported name repeats the property's spelling, capital A included.
                    // Renaming one without the other makes them diverge.
                    this.PropertyChanged(
                        "CaptionStatusDisAppear",
                        clOldValue,
                        m_clCaptionStatusDisAppear);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionConfirmationButton</summary>
        [DisplayOrder(1920)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionConfirmationButton",
            "19|PropCategory_CaptionAlarm")
        ]
        public TextRef CaptionConfirmationButton
        {
            get
            {
                if ((m_clCaptionConfirmationButton == null) || (m_clCaptionConfirmationButton.IsEmpty))
                {
                    // Whatever GetLocalizedDefaultText returns for
                    // Default_CaptionConfirmationButton is stored, even null or empty. In that
                    // case the condition above stays true and the next read asks again.
                    m_clCaptionConfirmationButton = GetLocalizedDefaultText("Default_CaptionConfirmationButton");
                }

                return m_clCaptionConfirmationButton;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionConfirmationButton))
                {
                    // Keeps the value that is about to be replaced. It is used only as the
                    // old-value argument below.
                    TextRef clOldValue = m_clCaptionConfirmationButton;

                    m_clCaptionConfirmationButton = value;

                    // In this accessor pair, only this call reports a change; the getter's default
                    // fill reports nothing.
                    this.PropertyChanged(
                        "CaptionConfirmationButton",
                        clOldValue,
                        m_clCaptionConfirmationButton);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionDeleteButton</summary>
        [DisplayOrder(1930)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionDeleteButton",
            "19|PropCategory_CaptionAlarm")
        ]
        public TextRef CaptionDeleteButton
        {
            get
            {
                // Example: the field holds an empty TextRef E from an earlier set. IsEmpty is
                // true, so the field is replaced by the default and that default is returned.
                if ((m_clCaptionDeleteButton == null) || (m_clCaptionDeleteButton.IsEmpty))
                {
                    m_clCaptionDeleteButton = GetLocalizedDefaultText("Default_CaptionDeleteButton");
                }

                return m_clCaptionDeleteButton;
            }

            set
            {
                // Example: the field holds D and value is the same reference D. Object.Equals
                // returns true, so nothing is written and no change is reported.
                if (!Object.Equals(value, m_clCaptionDeleteButton))
                {
                    TextRef clOldValue = m_clCaptionDeleteButton;

                    m_clCaptionDeleteButton = value;

                    this.PropertyChanged(
                        "CaptionDeleteButton",
                        clOldValue,
                        m_clCaptionDeleteButton);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionDeleteAllButton</summary>
        [DisplayOrder(1940)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionDeleteAllButton",
            "19|PropCategory_CaptionAlarm")
        ]
        public TextRef CaptionDeleteAllButton
        {
            // This caption shares no state with the delete button caption. Each has its own
            // backing field and its own default key.
            get
            {
                if ((m_clCaptionDeleteAllButton == null) || (m_clCaptionDeleteAllButton.IsEmpty))
                {
                    m_clCaptionDeleteAllButton = GetLocalizedDefaultText("Default_CaptionDeleteAllButton");
                }

                return m_clCaptionDeleteAllButton;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionDeleteAllButton))
                {
                    TextRef clOldValue = m_clCaptionDeleteAllButton;

                    m_clCaptionDeleteAllButton = value;

                    // The arguments are name, previous field value and new field value, in that
                    // order, as in every setter of this class part.
                    this.PropertyChanged(
                        "CaptionDeleteAllButton",
                        clOldValue,
                        m_clCaptionDeleteAllButton);
                }
            }
        }


        /// <summary>ElementGeneralSettings_ColumnTitleMemoryType</summary>
        [DisplayOrder(2000)]
        [LocalizedText(
            "ElementGeneralSettings_ColumnTitleMemoryType",
            "20|PropCategory_CaptionSystem")
        ]
        public TextRef ColumnTitleMemoryType
        {
            // The captions with the system category string start here. Their defaults are looked
            // up independently of the alarm and timer captions.
            get
            {
                if ((m_clColumnTitleMemoryType == null) || (m_clColumnTitleMemoryType.IsEmpty))
                {
                    // Runs at most once per emptying of the field. After it stores a non-empty
                    // result, further reads return that result directly.
                    m_clColumnTitleMemoryType = GetLocalizedDefaultText("Default_ColumnTitleMemoryType");
                }

                return m_clColumnTitleMemoryType;
            }

            set
            {
                // Example: a caller reads default D, which fills the field with D, and sets D
                // back. Object.Equals(D, D) is true, so the round trip writes nothing and reports
                // nothing.
                if (!Object.Equals(value, m_clColumnTitleMemoryType))
                {
                    TextRef clOldValue = m_clColumnTitleMemoryType;

                    // Any value is accepted here, including one equal to the localized default.
                    // The field then simply holds that value, as if the getter had filled it.
                    m_clColumnTitleMemoryType = value;

                    this.PropertyChanged(
                        "ColumnTitleMemoryType",
                        clOldValue,
                        m_clColumnTitleMemoryType);
                }
            }
        }


        /// <summary>ElementGeneralSettings_ColumnTitleSize</summary>
        [DisplayOrder(2001)]
        [LocalizedText(
            "ElementGeneralSettings_ColumnTitleSize",
            "20|PropCategory_CaptionSystem")
        ]
        public TextRef ColumnTitleSize
        {
            get
            {
                // When both the null test and the empty test fail, the stored caption is returned
                // as is, with no lookup.
                if ((m_clColumnTitleSize == null) || (m_clColumnTitleSize.IsEmpty))
                {
                    m_clColumnTitleSize = GetLocalizedDefaultText("Default_ColumnTitleSize");
                }

                return m_clColumnTitleSize;
            }

            set
            {
                if (!Object.Equals(value, m_clColumnTitleSize))
                {
                    // Example: the field holds custom S1 and value S2 is not equal to it. S1 is
                    // captured here and passed as the old value, and S2 as the new value.
                    TextRef clOldValue = m_clColumnTitleSize;

                    m_clColumnTitleSize = value;

                    this.PropertyChanged(
                        "ColumnTitleSize",
                        clOldValue,
                        m_clColumnTitleSize);
                }
            }
        }


        /// <summary>ElementGeneralSettings_ColumnTitleFree</summary>
        [DisplayOrder(2002)]
        [LocalizedText(
            "ElementGeneralSettings_ColumnTitleFree",
            "20|PropCategory_CaptionSystem")
        ]
        public TextRef ColumnTitleFree
        {
            // Because reading fills the field, code that only displays this caption can still
            // leave the field changed afterwards.
            get
            {
                if ((m_clColumnTitleFree == null) || (m_clColumnTitleFree.IsEmpty))
                {
                    m_clColumnTitleFree = GetLocalizedDefaultText("Default_ColumnTitleFree");
                }

                return m_clColumnTitleFree;
            }

            set
            {
                // Suppressing equal assignments keeps PropertyChanged from firing for writes that
                // change nothing.
                if (!Object.Equals(value, m_clColumnTitleFree))
                {
                    TextRef clOldValue = m_clColumnTitleFree;

                    m_clColumnTitleFree = value;

                    this.PropertyChanged(
                        "ColumnTitleFree",
                        clOldValue,
                        m_clColumnTitleFree);
                }
            }
        }


        /// <summary>ElementGeneralSettings_ColumnTitleFile</summary>
        [DisplayOrder(2003)]
        [LocalizedText(
            "ElementGeneralSettings_ColumnTitleFile",
            "20|PropCategory_CaptionSystem")
        ]
        public TextRef ColumnTitleFile
        {
            get
            {
                if ((m_clColumnTitleFile == null) || (m_clColumnTitleFile.IsEmpty))
                {
                    // The lookup key is written as a literal, not built from the property name. A
                    // new caption needs both a property and a matching Default_ key.
                    m_clColumnTitleFile = GetLocalizedDefaultText("Default_ColumnTitleFile");
                }

                return m_clColumnTitleFile;
            }

            set
            {
                if (!Object.Equals(value, m_clColumnTitleFile))
                {
                    TextRef clOldValue = m_clColumnTitleFile;

                    m_clColumnTitleFile = value;

                    // Reported under ColumnTitleFile, with the old value taken before the
                    // assignment above.
                    this.PropertyChanged(
                        "ColumnTitleFile",
                        clOldValue,
                        m_clColumnTitleFile);
                }
            }
        }


        /// <summary>ElementGeneralSettings_ColumnTitleModule</summary>
        [DisplayOrder(2004)]
        [LocalizedText(
            "ElementGeneralSettings_ColumnTitleModule",
            "20|PropCategory_CaptionSystem")
        ]
        public TextRef ColumnTitleModule
        {
            get
            {
                // Reads of the module column title go through the same null-or-empty fallback as
                // the other system captions.
                if ((m_clColumnTitleModule == null) || (m_clColumnTitleModule.IsEmpty))
                {
                    m_clColumnTitleModule = GetLocalizedDefaultText("Default_ColumnTitleModule");
                }

                return m_clColumnTitleModule;
            }

            set
            {
                if (!Object.Equals(value, m_clColumnTitleModule))
                {
                    // Without this saved value, the old side of the change would be lost, because
                    // the next statement overwrites the field.
                    TextRef clOldValue = m_clColumnTitleModule;

                    m_clColumnTitleModule = value;

                    this.PropertyChanged(
                        "ColumnTitleModule",
                        clOldValue,
                        m_clColumnTitleModule);
                }
            }
        }


        /// <summary>ElementGeneralSettings_ColumnTitleVersion</summary>
        [DisplayOrder(2005)]
        [LocalizedText(
            "ElementGeneralSettings_ColumnTitleVersion",
            "20|PropCategory_CaptionSystem")
        ]
        public TextRef ColumnTitleVersion
        {
            get
            {
                if ((m_clColumnTitleVersion == null) || (m_clColumnTitleVersion.IsEmpty))
                {
                    // Stores the version column default. This caption then keeps that value until
                    // a caller sets a different one or sets an empty one.
                    m_clColumnTitleVersion = GetLocalizedDefaultText("Default_ColumnTitleVersion");
                }

                return m_clColumnTitleVersion;
            }

            set
            {
                if (!Object.Equals(value, m_clColumnTitleVersion))
                {
                    TextRef clOldValue = m_clColumnTitleVersion;

                    m_clColumnTitleVersion = value;

                    // Called only on the branch where the values differ, so the old and new
                    // arguments are never equal by Object.Equals.
                    this.PropertyChanged(
                        "ColumnTitleVersion",
                        clOldValue,
                        m_clColumnTitleVersion);
                }
            }
        }


        /// <summary>ElementGeneralSettings_ColumnTitleDate</summary>
        [DisplayOrder(2006)]
        [LocalizedText(
            "ElementGeneralSettings_ColumnTitleDate",
            "20|PropCategory_CaptionSystem")
        ]
        public TextRef ColumnTitleDate
        {
            get
            {
                if ((m_clColumnTitleDate == null) || (m_clColumnTitleDate.IsEmpty))
                {
                    // A null field, as before any read or after setting null, leads here and is
                    // replaced by the Default_ColumnTitleDate text.
                    m_clColumnTitleDate = GetLocalizedDefaultText("Default_ColumnTitleDate");
                }

                return m_clColumnTitleDate;
            }

            set
            {
                // Example: the field is null and value is null. Object.Equals(null, null) is true,
                // so nothing happens and no change is reported.
                if (!Object.Equals(value, m_clColumnTitleDate))
                {
                    TextRef clOldValue = m_clColumnTitleDate;

                    m_clColumnTitleDate = value;

                    this.PropertyChanged(
                        "ColumnTitleDate",
                        clOldValue,
                        m_clColumnTitleDate);
                }
            }
        }


        /// <summary>ElementGeneralSettings_TextHarddisk</summary>
        [DisplayOrder(2007)]
        [LocalizedText(
            "ElementGeneralSettings_TextHarddisk",
            "20|PropCategory_CaptionSystem")
        ]
        public TextRef TextHarddisk
        {
            get
            {
                // The harddisk text follows the caption pattern. Its default is looked up under
                // Default_TextHarddisk, not under a caption-style key.
                if ((m_clTextHarddisk == null) || (m_clTextHarddisk.IsEmpty))
                {
                    m_clTextHarddisk = GetLocalizedDefaultText("Default_TextHarddisk");
                }

                return m_clTextHarddisk;
            }

            set
            {
                if (!Object.Equals(value, m_clTextHarddisk))
                {
                    TextRef clOldValue = m_clTextHarddisk;

                    // After this line the previous value is reachable only through clOldValue.
                    m_clTextHarddisk = value;

                    this.PropertyChanged(
                        "TextHarddisk",
                        clOldValue,
                        m_clTextHarddisk);
                }
            }
        }


        /// <summary>ElementGeneralSettings_TextFlashcard</summary>
        [DisplayOrder(2008)]
        [LocalizedText(
            "ElementGeneralSettings_TextFlashcard",
            "20|PropCategory_CaptionSystem")
        ]
        public TextRef TextFlashcard
        {
            get
            {
                // Example: the first read finds the field null, looks up Default_TextFlashcard,
                // stores result F and returns F. A second read finds F non-null and, while F
                // reports not empty, returns it without a lookup.
                if ((m_clTextFlashcard == null) || (m_clTextFlashcard.IsEmpty))
                {
                    m_clTextFlashcard = GetLocalizedDefaultText("Default_TextFlashcard");
                }

                return m_clTextFlashcard;
            }

            set
            {
                if (!Object.Equals(value, m_clTextFlashcard))
                {
                    TextRef clOldValue = m_clTextFlashcard;

                    m_clTextFlashcard = value;

                    // Sent with the literal TextFlashcard. Only this string identifies which of
                    // the element's captions changed.
                    this.PropertyChanged(
                        "TextFlashcard",
                        clOldValue,
                        m_clTextFlashcard);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionMondayButton</summary>
        [DisplayOrder(2100)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionMondayButton",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionMondayButton
        {
            // The captions with the timer category string start here with the weekday button
            // captions. Each weekday has its own field and default key, and none reads another's
            // value.
            get
            {
                if ((m_clCaptionMondayButton == null) || (m_clCaptionMondayButton.IsEmpty))
                {
                    // Filled on first read. Reading the Monday caption does not fill any other
                    // weekday caption.
                    m_clCaptionMondayButton = GetLocalizedDefaultText("Default_CaptionMondayButton");
                }

                return m_clCaptionMondayButton;
            }

            set
            {
                // An assignment of the current value is filtered out here, so rebinding the same
                // caption again and again stays quiet.
                if (!Object.Equals(value, m_clCaptionMondayButton))
                {
                    TextRef clOldValue = m_clCaptionMondayButton;

                    m_clCaptionMondayButton = value;

                    this.PropertyChanged(
                        "CaptionMondayButton",
                        clOldValue,
                        m_clCaptionMondayButton);
                }
            }
        }

        
        /// <summary>ElementGeneralSettings_CaptionTuesdayButton</summary>
        [DisplayOrder(2101)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionTuesdayButton",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionTuesdayButton
        {
            get
            {
                // The empty check also covers a TextRef that was deliberately set empty, and turns
                // it back into the Tuesday default.
                if ((m_clCaptionTuesdayButton == null) || (m_clCaptionTuesdayButton.IsEmpty))
                {
                    m_clCaptionTuesdayButton = GetLocalizedDefaultText("Default_CaptionTuesdayButton");
                }

                return m_clCaptionTuesdayButton;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionTuesdayButton))
                {
                    TextRef clOldValue = m_clCaptionTuesdayButton;

                    m_clCaptionTuesdayButton = value;

                    // The old value may be the looked-up default if the caption was read before
                    // this set, or null if it was not.
                    this.PropertyChanged(
                        "CaptionTuesdayButton",
                        clOldValue,
                        m_clCaptionTuesdayButton);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionWednesdayButton</summary>
        [DisplayOrder(2102)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionWednesdayButton",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionWednesdayButton
        {
            get
            {
                if ((m_clCaptionWednesdayButton == null) || (m_clCaptionWednesdayButton.IsEmpty))
                {
                    // Caches the Wednesday default. Every read after this returns the cached value
                    // until the setter replaces it.
                    m_clCaptionWednesdayButton = GetLocalizedDefaultText("Default_CaptionWednesdayButton");
                }

                return m_clCaptionWednesdayButton;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionWednesdayButton))
                {
                    TextRef clOldValue = m_clCaptionWednesdayButton;

                    // Stored even when empty, which gives callers a way to make the next read fall
                    // back to the default.
                    m_clCaptionWednesdayButton = value;

                    this.PropertyChanged(
                        "CaptionWednesdayButton",
                        clOldValue,
                        m_clCaptionWednesdayButton);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionThursdayButton</summary>
        [DisplayOrder(2103)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionThursdayButton",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionThursdayButton
        {
            get
            {
                // Example: the Thursday field holds an empty TextRef. The test is true, the
                // default replaces it, and the caller sees the default without any
                // PropertyChanged.
                if ((m_clCaptionThursdayButton == null) || (m_clCaptionThursdayButton.IsEmpty))
                {
                    m_clCaptionThursdayButton = GetLocalizedDefaultText("Default_CaptionThursdayButton");
                }

                return m_clCaptionThursdayButton;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionThursdayButton))
                {
                    TextRef clOldValue = m_clCaptionThursdayButton;

                    m_clCaptionThursdayButton = value;

                    // Reported only after the field assignment, so during the call the stored
                    // Thursday caption is already the new one.
                    this.PropertyChanged(
                        "CaptionThursdayButton",
                        clOldValue,
                        m_clCaptionThursdayButton);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionFridayButton</summary>
        [DisplayOrder(2104)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionFridayButton",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionFridayButton
        {
            get
            {
                // The null check must stay before IsEmpty; reversing the order would call IsEmpty
                // on a null field.
                if ((m_clCaptionFridayButton == null) || (m_clCaptionFridayButton.IsEmpty))
                {
                    m_clCaptionFridayButton = GetLocalizedDefaultText("Default_CaptionFridayButton");
                }

                return m_clCaptionFridayButton;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionFridayButton))
                {
                    TextRef clOldValue = m_clCaptionFridayButton;

                    // Assignment and notification happen in a single setter call, so the field is
                    // never left updated without the change being reported.
                    m_clCaptionFridayButton = value;

                    this.PropertyChanged(
                        "CaptionFridayButton",
                        clOldValue,
                        m_clCaptionFridayButton);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionSaturdayButton</summary>
        [DisplayOrder(2105)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionSaturdayButton",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionSaturdayButton
        {
            get
            {
                // Only a null or empty Saturday caption triggers the lookup. Any other stored
                // value is returned unchanged.
                if ((m_clCaptionSaturdayButton == null) || (m_clCaptionSaturdayButton.IsEmpty))
                {
                    m_clCaptionSaturdayButton = GetLocalizedDefaultText("Default_CaptionSaturdayButton");
                }

                return m_clCaptionSaturdayButton;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionSaturdayButton))
                {
                    // Taken while the field still holds the previous Saturday caption.
                    TextRef clOldValue = m_clCaptionSaturdayButton;

                    m_clCaptionSaturdayButton = value;

                    this.PropertyChanged(
                        "CaptionSaturdayButton",
                        clOldValue,
                        m_clCaptionSaturdayButton);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionSundayButton</summary>
        [DisplayOrder(2106)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionSundayButton",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionSundayButton
        {
            get
            {
                if ((m_clCaptionSundayButton == null) || (m_clCaptionSundayButton.IsEmpty))
                {
                    // Stores the Sunday default so the lookup is not repeated on later reads while
                    // the value stays non-empty.
                    m_clCaptionSundayButton = GetLocalizedDefaultText("Default_CaptionSundayButton");
                }

                return m_clCaptionSundayButton;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionSundayButton))
                {
                    TextRef clOldValue = m_clCaptionSundayButton;

                    m_clCaptionSundayButton = value;

                    // Reported under CaptionSundayButton with the stored values, not with defaults
                    // substituted by the getter.
                    this.PropertyChanged(
                        "CaptionSundayButton",
                        clOldValue,
                        m_clCaptionSundayButton);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionTitleChannel</summary>
        [DisplayOrder(2110)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionTitleChannel",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionTitleChannel
        {
            // The remaining timer captions are column and value texts. They use the same lazy
            // default fill as the weekday buttons.
            get
            {
                if ((m_clCaptionTitleChannel == null) || (m_clCaptionTitleChannel.IsEmpty))
                {
                    m_clCaptionTitleChannel = GetLocalizedDefaultText("Default_CaptionTitleChannel");
                }

                return m_clCaptionTitleChannel;
            }

            set
            {
                // Equality is checked on the channel caption's field directly, so the comparison
                // itself never causes a default lookup.
                if (!Object.Equals(value, m_clCaptionTitleChannel))
                {
                    TextRef clOldValue = m_clCaptionTitleChannel;

                    m_clCaptionTitleChannel = value;

                    this.PropertyChanged(
                        "CaptionTitleChannel",
                        clOldValue,
                        m_clCaptionTitleChannel);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionTitleSwitchTimeNumber</summary>
        [DisplayOrder(2111)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionTitleSwitchTimeNumber",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionTitleSwitchTimeNumber
        {
            get
            {
                // Both conditions are checked on each read of the switch time number title, so the
                // cost of a read is the lookup only when the field is null or empty.
                if ((m_clCaptionTitleSwitchTimeNumber == null) || (m_clCaptionTitleSwitchTimeNumber.IsEmpty))
                {
                    m_clCaptionTitleSwitchTimeNumber = GetLocalizedDefaultText("Default_CaptionTitleSwitchTimeNumber");
                }

                return m_clCaptionTitleSwitchTimeNumber;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionTitleSwitchTimeNumber))
                {
                    TextRef clOldValue = m_clCaptionTitleSwitchTimeNumber;

                    // Example: the field holds N1 and value N2 differs. The field becomes N2, and
                    // the next read returns N2 because it is non-null and, unless empty, skips the
                    // lookup.
                    m_clCaptionTitleSwitchTimeNumber = value;

                    this.PropertyChanged(
                        "CaptionTitleSwitchTimeNumber",
                        clOldValue,
                        m_clCaptionTitleSwitchTimeNumber);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionTitleSwitchTime</summary>
        [DisplayOrder(2112)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionTitleSwitchTime",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionTitleSwitchTime
        {
            get
            {
                if ((m_clCaptionTitleSwitchTime == null) || (m_clCaptionTitleSwitchTime.IsEmpty))
                {
                    // Looks up Default_CaptionTitleSwitchTime. The field keeps whatever comes
                    // back, so a null or empty result leaves the next read to try again.
                    m_clCaptionTitleSwitchTime = GetLocalizedDefaultText("Default_CaptionTitleSwitchTime");
                }

                return m_clCaptionTitleSwitchTime;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionTitleSwitchTime))
                {
                    TextRef clOldValue = m_clCaptionTitleSwitchTime;

                    m_clCaptionTitleSwitchTime = value;

                    // Sent with both values, so a receiver can tell what the switch time title
                    // changed from and to.
                    this.PropertyChanged(
                        "CaptionTitleSwitchTime",
                        clOldValue,
                        m_clCaptionTitleSwitchTime);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionTitleSwitchValue</summary>
        [DisplayOrder(2113)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionTitleSwitchValue",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionTitleSwitchValue
        {
            get
            {
                if ((m_clCaptionTitleSwitchValue == null) || (m_clCaptionTitleSwitchValue.IsEmpty))
                {
                    // The switch value title falls back to its own default. It shares no key with
                    // the plain value title that follows.
                    m_clCaptionTitleSwitchValue = GetLocalizedDefaultText("Default_CaptionTitleSwitchValue");
                }

                return m_clCaptionTitleSwitchValue;
            }

            set
            {
                // Example: value V2 is a different reference but equal by TextRef's Equals to the
                // stored V1. The test fails, so V1 stays stored and nothing is reported.
                if (!Object.Equals(value, m_clCaptionTitleSwitchValue))
                {
                    TextRef clOldValue = m_clCaptionTitleSwitchValue;

                    m_clCaptionTitleSwitchValue = value;

                    this.PropertyChanged(
                        "CaptionTitleSwitchValue",
                        clOldValue,
                        m_clCaptionTitleSwitchValue);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionTitleValue</summary>
        [DisplayOrder(2114)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionTitleValue",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionTitleValue
        {
            get
            {
                if ((m_clCaptionTitleValue == null) || (m_clCaptionTitleValue.IsEmpty))
                {
                    // Filled under Default_CaptionTitleValue, which is distinct from
                    // Default_CaptionTitleSwitchValue.
                    m_clCaptionTitleValue = GetLocalizedDefaultText("Default_CaptionTitleValue");
                }

                return m_clCaptionTitleValue;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionTitleValue))
                {
                    TextRef clOldValue = m_clCaptionTitleValue;

                    // Overwrites the stored value title. A null value here makes the next read
                    // fall back to the default.
                    m_clCaptionTitleValue = value;

                    this.PropertyChanged(
                        "CaptionTitleValue",
                        clOldValue,
                        m_clCaptionTitleValue);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionTitleSceneNumber</summary>
        [DisplayOrder(2120)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionTitleSceneNumber",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionTitleSceneNumber
        {
            get
            {
                if ((m_clCaptionTitleSceneNumber == null) || (m_clCaptionTitleSceneNumber.IsEmpty))
                {
                    // The scene number title defaults the same way. Its field becomes non-null
                    // after this line.
                    m_clCaptionTitleSceneNumber = GetLocalizedDefaultText("Default_CaptionTitleSceneNumber");
                }

                return m_clCaptionTitleSceneNumber;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionTitleSceneNumber))
                {
                    TextRef clOldValue = m_clCaptionTitleSceneNumber;

                    m_clCaptionTitleSceneNumber = value;

                    // Reported only for a real change of the scene number title, after the old
                    // value has been saved and the field written.
                    this.PropertyChanged(
                        "CaptionTitleSceneNumber",
                        clOldValue,
                        m_clCaptionTitleSceneNumber);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionTitleThermostatMode</summary>
        [DisplayOrder(2125)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionTitleThermostatMode",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionTitleThermostatMode
        {
            get
            {
                if ((m_clCaptionTitleThermostatMode == null) || (m_clCaptionTitleThermostatMode.IsEmpty))
                {
                    // The thermostat mode title is resolved on first read and cached in its field.
                    m_clCaptionTitleThermostatMode = GetLocalizedDefaultText("Default_CaptionTitleThermostatMode");
                }

                return m_clCaptionTitleThermostatMode;
            }

            set
            {
                // Filtering here keeps repeated writes of the same thermostat title from producing
                // a stream of identical change calls.
                if (!Object.Equals(value, m_clCaptionTitleThermostatMode))
                {
                    TextRef clOldValue = m_clCaptionTitleThermostatMode;

                    m_clCaptionTitleThermostatMode = value;

                    this.PropertyChanged(
                        "CaptionTitleThermostatMode",
                        clOldValue,
                        m_clCaptionTitleThermostatMode);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionValueOffUp</summary>
        [DisplayOrder(2130)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionValueOffUp",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionValueOffUp
        {
            get
            {
                if ((m_clCaptionValueOffUp == null) || (m_clCaptionValueOffUp.IsEmpty))
                {
                    // The off or up value text has its own default key. It is independent of the
                    // on or down text below.
                    m_clCaptionValueOffUp = GetLocalizedDefaultText("Default_CaptionValueOffUp");
                }

                return m_clCaptionValueOffUp;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionValueOffUp))
                {
                    // Captured before the field changes, as the setter's first step after the
                    // equality test.
                    TextRef clOldValue = m_clCaptionValueOffUp;

                    m_clCaptionValueOffUp = value;

                    this.PropertyChanged(
                        "CaptionValueOffUp",
                        clOldValue,
                        m_clCaptionValueOffUp);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionValueOnDown</summary>
        [DisplayOrder(2131)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionValueOnDown",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionValueOnDown
        {
            get
            {
                if ((m_clCaptionValueOnDown == null) || (m_clCaptionValueOnDown.IsEmpty))
                {
                    // Example: the field is null, so the lookup runs, stores result O and returns
                    // it. Setting O back later matches the field and reports nothing.
                    m_clCaptionValueOnDown = GetLocalizedDefaultText("Default_CaptionValueOnDown");
                }

                return m_clCaptionValueOnDown;
            }

            set
            {
                if (!Object.Equals(value, m_clCaptionValueOnDown))
                {
                    TextRef clOldValue = m_clCaptionValueOnDown;

                    m_clCaptionValueOnDown = value;

                    // Called with the new field value after assignment, so the stored value and
                    // the reported new value are the same object.
                    this.PropertyChanged(
                        "CaptionValueOnDown",
                        clOldValue,
                        m_clCaptionValueOnDown);
                }
            }
        }


        /// <summary>ElementGeneralSettings_CaptionValueAbsent</summary>
        [DisplayOrder(2140)]
        [LocalizedText(
            "ElementGeneralSettings_CaptionValueAbsent",
            "21|PropCategory_CaptionTimer")
        ]
        public TextRef CaptionValueAbsent
        {
            get
            {
                // The absent value text is the last caption in this part and uses the same
                // null-or-empty fallback.
                if ((m_clCaptionValueAbsent == null) || (m_clCaptionValueAbsent.IsEmpty))
                {
                    m_clCaptionValueAbsent = GetLocalizedDefaultText("Default_CaptionValueAbsent");
                }

                return m_clCaptionValueAbsent;
            }

            set
            {
                // Example: the field holds default A, and a caller sets an empty TextRef. The
                // values differ, so the empty value is stored and reported. The next read restores
                // A without reporting it.
                if (!Object.Equals(value, m_clCaptionValueAbsent))
                {
                    TextRef clOldValue = m_clCaptionValueAbsent;

                    m_clCaptionValueAbsent = value;

                    // The name argument must be updated by hand if this property is renamed, since
                    // it is a plain string rather than derived from the member.
                    this.PropertyChanged(
                        "CaptionValueAbsent",
                        clOldValue,
                        m_clCaptionValueAbsent);
                }
            }
        }
    }
}

/*
 * Holds the caption and message texts of the general settings element as TextRef properties,
 * sorted by their LocalizedText attributes into two property categories. Every property follows
 * the same pattern. The getter lazily fills a null or empty backing field with a localized default
 * looked up by a "Default_" key. The setter stores a new value and reports the change through
 * PropertyChanged with the old and new values. As a result, a read can change the field without
 * raising a notification, while a write notifies only when object.Equals finds the values
 * different.
 */
using System;
using System.Drawing.Design;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Represents a specific element.
	/// </summary>
	public partial class GeneralSettings :
		Element
	{
		#region Properties

		#region PropCategory_CaptionVersions

		/// <summary>
		///  string representation of captionbuttonversions
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionButtonVersions", "25|PropCategory_CaptionVersions")]
		[DisplayOrder(2500)]
		public TextRef CaptionButtonVersions
		{
			// Reads never hand back a null or empty caption. The first read on an unset field
			// stores the localized default, and later reads return that stored object until a
			// setter replaces it.
			get
			{
				// The null test comes first, so IsEmpty is only read on an existing object,
				// because || skips it when the field is null. Storing the default here raises no
				// PropertyChanged, so a read can change the field silently.
				if (this.m_clCaptionButtonVersions == null || this.m_clCaptionButtonVersions.IsEmpty)
					this.m_clCaptionButtonVersions = this.GetLocalizedDefaultText("Default_CaptionButtonVersions");
				return this.m_clCaptionButtonVersions;
			}
			set
			{
				// Static object.Equals is true for two nulls or the same instance and otherwise
				// defers to value.Equals. Assigning what is already stored therefore returns
				// without any notification.
				if (!object.Equals(value, this.m_clCaptionButtonVersions))
				{
					// The previous value is saved before the overwrite. It can be null if the
					// property was never read or was last set to null.
					TextRef trOldValue = this.m_clCaptionButtonVersions;
					this.m_clCaptionButtonVersions = value;
					// Example: the field holds default text A and the caller assigns B; the event
					// receives A as the old value and B as the new one.
					this.PropertyChanged("CaptionButtonVersions", trOldValue, this.m_clCaptionButtonVersions);
				}
			}
		}

		/// <summary>
		/// string representation of captionconfigurationversion
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionConfigurationVersion", "25|PropCategory_CaptionVersions")]
		[DisplayOrder(2510)]
		public TextRef CaptionConfigurationVersion
		{
			// Example on a fresh object: the field is null, so the lookup with
			// Default_CaptionConfigurationVersion runs and its result is stored and returned. The
			// next read skips the lookup unless that result was itself empty.
			get
			{
				if (this.m_clCaptionConfigurationVersion == null || this.m_clCaptionConfigurationVersion.IsEmpty)
					this.m_clCaptionConfigurationVersion = this.GetLocalizedDefaultText("Default_CaptionConfigurationVersion");
				return this.m_clCaptionConfigurationVersion;
			}
			set
			{
				// The comparison uses the raw field, not the getter. Before the first read the
				// field is null, so assigning text equal to the default still counts as a change
				// and notifies with a null old value.
				if (!object.Equals(value, this.m_clCaptionConfigurationVersion))
				{
					TextRef trOldValue = this.m_clCaptionConfigurationVersion;
					this.m_clCaptionConfigurationVersion = value;
					// The property name is passed as a literal string, so renaming the property
					// means editing this argument as well.
					this.PropertyChanged("CaptionConfigurationVersion", trOldValue, this.m_clCaptionConfigurationVersion);
				}
			}
		}

		/// <summary>
		/// string representation of captionapplicationversion
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionApplicationVersion", "25|PropCategory_CaptionVersions")]
		[DisplayOrder(2520)]
		public TextRef CaptionApplicationVersion
		{
			// The key given to GetLocalizedDefaultText is separate from the key in the
			// LocalizedText attribute; one uses the Default_ prefix and the other the
			// ElementGeneralSettings_ prefix.
			get
			{
				if (this.m_clCaptionApplicationVersion == null || this.m_clCaptionApplicationVersion.IsEmpty)
					this.m_clCaptionApplicationVersion = this.GetLocalizedDefaultText("Default_CaptionApplicationVersion");
				// Returns the field itself, so callers get the stored instance rather than a fresh
				// lookup each time.
				return this.m_clCaptionApplicationVersion;
			}
			set
			{
				// Only a differing value enters the body, which keeps repeated identical
				// assignments from producing change events.
				if (!object.Equals(value, this.m_clCaptionApplicationVersion))
				{
					TextRef trOldValue = this.m_clCaptionApplicationVersion;
					this.m_clCaptionApplicationVersion = value;
					// The field is passed after the assignment, so the event carries exactly the
					// assigned value. This holds even when that value is null or empty and later
					// reads will show the default instead.
					this.PropertyChanged("CaptionApplicationVersion", trOldValue, this.m_clCaptionApplicationVersion);
				}
			}
		}
		/// <summary>
		/// string representation of captionfirmwarebauversion
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionFirmwareBauVersion", "25|PropCategory_CaptionVersions")]
		[DisplayOrder(2530)]
		public TextRef CaptionFirmwareBauVersion
		{
			// As with the other captions, an empty TextRef is treated the same as a missing one
			// and replaced by the Default_CaptionFirmwareBauVersion text.
			get
			{
				if (this.m_clCaptionFirmwareBauVersion == null || this.m_clCaptionFirmwareBauVersion.IsEmpty)
					this.m_clCaptionFirmwareBauVersion = this.GetLocalizedDefaultText("Default_CaptionFirmwareBauVersion");
				return this.m_clCaptionFirmwareBauVersion;
			}
			set
			{
				// Example of setting null while text is stored: object.Equals(null, text) is
				// false, so the field becomes null. The event reports the text as old and null as
				// new, and the next read fills the default back in.
				if (!object.Equals(value, this.m_clCaptionFirmwareBauVersion))
				{
					// Capturing the old value before the assignment is what lets the event show
					// the pre-change text. In the reverse order, both event arguments would be the
					// new value.
					TextRef trOldValue = this.m_clCaptionFirmwareBauVersion;
					this.m_clCaptionFirmwareBauVersion = value;
					this.PropertyChanged("CaptionFirmwareBauVersion", trOldValue, this.m_clCaptionFirmwareBauVersion);
				}
			}
		}
		#endregion
		#region PropCategory_CaptionGeneral

		/// <summary>
		///  string representation of CaptionSystemButton
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionSystemButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2600)]
		public TextRef CaptionSystemButton
		{
			// The getter and the setter communicate only through the backing field; the getter's
			// lazy fill is what the setter later sees as the old value.
			get
			{
				if (this.m_clCaptionSystemButton == null || this.m_clCaptionSystemButton.IsEmpty)
					this.m_clCaptionSystemButton = this.GetLocalizedDefaultText("Default_CaptionSystemButton");
				return this.m_clCaptionSystemButton;
			}
			set
			{
				// Whether two distinct TextRef objects count as equal here depends on TextRef's
				// own Equals; when TextRef is not equal, the reference decides.
				if (!object.Equals(value, this.m_clCaptionSystemButton))
				{
					TextRef trOldValue = this.m_clCaptionSystemButton;
					this.m_clCaptionSystemButton = value;
					// Listeners get both TextRef objects. The old one may be a default that an
					// earlier read filled in without any notification of its own.
					this.PropertyChanged("CaptionSystemButton", trOldValue, this.m_clCaptionSystemButton);
				}
			}
		}
		
		/// <summary>
		/// string representation of CaptionStandByButton
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionStandByButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2601)]
		public TextRef CaptionStandByButton
		{
			// The default is fetched lazily, so GetLocalizedDefaultText is not called for this
			// caption until something first reads it.
			get
			{
				if (this.m_clCaptionStandByButton == null || this.m_clCaptionStandByButton.IsEmpty)
					this.m_clCaptionStandByButton = this.GetLocalizedDefaultText("Default_CaptionStandByButton");
				return this.m_clCaptionStandByButton;
			}
			set
			{
				// Assigning the very instance the getter returned is a no-op, because
				// object.Equals finds the same reference.
				if (!object.Equals(value, this.m_clCaptionStandByButton))
				{
					TextRef trOldValue = this.m_clCaptionStandByButton;
					this.m_clCaptionStandByButton = value;
					this.PropertyChanged("CaptionStandByButton", trOldValue, this.m_clCaptionStandByButton);
				}
			}
		}

		/// <summary>
		/// string representation of CaptionCleaningButton
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionCleaningButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2610)]
		public TextRef CaptionCleaningButton
		{
			// An empty stored caption is overwritten on the next read, so an empty value only
			// persists between a set and the following get.
			get
			{
				if (this.m_clCaptionCleaningButton == null || this.m_clCaptionCleaningButton.IsEmpty)
					this.m_clCaptionCleaningButton = this.GetLocalizedDefaultText("Default_CaptionCleaningButton");
				return this.m_clCaptionCleaningButton;
			}
			set
			{
				if (!object.Equals(value, this.m_clCaptionCleaningButton))
				{
					TextRef trOldValue = this.m_clCaptionCleaningButton;
					this.m_clCaptionCleaningButton = value;
					// The event is raised after the field holds the new value. A listener that
					// reads CaptionCleaningButton then sees the new text, or the default if the
					// new value is null or empty.
					this.PropertyChanged("CaptionCleaningButton", trOldValue, this.m_clCaptionCleaningButton);
				}
			}
		}


		/// <summary>
		/// string representation of CaptionServiceButton
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionServiceButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2620)]
		public TextRef CaptionServiceButton
		{
			// For a stored non-empty caption, the null/empty check is the only work a read does.
			get
			{
				if (this.m_clCaptionServiceButton == null || this.m_clCaptionServiceButton.IsEmpty)
					this.m_clCaptionServiceButton = this.GetLocalizedDefaultText("Default_CaptionServiceButton");
				return this.m_clCaptionServiceButton;
			}
			set
			{
				if (!object.Equals(value, this.m_clCaptionServiceButton))
				{
					// Example: the field is null because it was never read, and text X is
					// assigned; the event reports null as old and X as new.
					TextRef trOldValue = this.m_clCaptionServiceButton;
					this.m_clCaptionServiceButton = value;
					this.PropertyChanged("CaptionServiceButton", trOldValue, this.m_clCaptionServiceButton);
				}
			}
		}

		/// <summary>
		/// string representation of CaptionPasswordButton  
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionPasswordButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2630)]
		public TextRef CaptionPasswordButton
		{
			// The lookup key is the property name with a Default_ prefix, here
			// Default_CaptionPasswordButton.
			get
			{
				if (this.m_clCaptionPasswordButton == null || this.m_clCaptionPasswordButton.IsEmpty)
					this.m_clCaptionPasswordButton = this.GetLocalizedDefaultText("Default_CaptionPasswordButton");
				return this.m_clCaptionPasswordButton;
			}
			set
			{
				// Equal values return early, leaving the field untouched and raising no event.
				if (!object.Equals(value, this.m_clCaptionPasswordButton))
				{
					TextRef trOldValue = this.m_clCaptionPasswordButton;
					this.m_clCaptionPasswordButton = value;
					this.PropertyChanged("CaptionPasswordButton", trOldValue, this.m_clCaptionPasswordButton);
				}
			}
		}
		/// <summary>
		/// string representation of CaptionSystemInfoButton
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionSystemInfoButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2650)]
		public TextRef CaptionSystemInfoButton
		{
			// If the localized default is itself empty, the condition stays true and the lookup
			// repeats on every read.
			get
			{
				if (this.m_clCaptionSystemInfoButton == null || this.m_clCaptionSystemInfoButton.IsEmpty)
					this.m_clCaptionSystemInfoButton = this.GetLocalizedDefaultText("Default_CaptionSystemInfoButton");
				return this.m_clCaptionSystemInfoButton;
			}
			set
			{
				// The steps run in a fixed order: remember the old value, store the new one, then
				// notify. Notifying before the store would let listeners read the stale field.
				if (!object.Equals(value, this.m_clCaptionSystemInfoButton))
				{
					TextRef trOldValue = this.m_clCaptionSystemInfoButton;
					this.m_clCaptionSystemInfoButton = value;
					this.PropertyChanged("CaptionSystemInfoButton", trOldValue, this.m_clCaptionSystemInfoButton);
				}
			}
		}
		/// <summary>
		/// string representation of CaptionRebootDevice
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionButtonRebootDevice", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2652)]
		public TextRef CaptionButtonRebootDevice
		{
			// The Default_ key and the name passed to PropertyChanged both use the full property
			// name CaptionButtonRebootDevice.
			get
			{
				if (this.m_clCaptionButtonRebootDevice == null || this.m_clCaptionButtonRebootDevice.IsEmpty)
					this.m_clCaptionButtonRebootDevice = this.GetLocalizedDefaultText("Default_CaptionButtonRebootDevice");
				return this.m_clCaptionButtonRebootDevice;
			}
			set
			{
				// No validation beyond equality is applied, so any TextRef, including null or an
				// empty one, is accepted and stored.
				if (!object.Equals(value, this.m_clCaptionButtonRebootDevice))
				{
					TextRef trOldValue = this.m_clCaptionButtonRebootDevice;
					this.m_clCaptionButtonRebootDevice = value;
					this.PropertyChanged("CaptionButtonRebootDevice", trOldValue, this.m_clCaptionButtonRebootDevice);
				}
			}
		}
		/// <summary>
		/// string representation of CaptionRestartApplication
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionButtonRestartApplication", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2653)]
		public TextRef CaptionButtonRestartApplication
		{
			// Same lazy-default rule as the other captions; once the default is stored, it is
			// returned unchanged on later reads.
			get
			{
				if (this.m_clCaptionButtonRestartApplication == null || this.m_clCaptionButtonRestartApplication.IsEmpty)
					this.m_clCaptionButtonRestartApplication = this.GetLocalizedDefaultText("Default_CaptionButtonRestartApplication");
				return this.m_clCaptionButtonRestartApplication;
			}
			set
			{
				if (!object.Equals(value, this.m_clCaptionButtonRestartApplication))
				{
					// The old reference is kept only for the event argument; the setter itself
					// does not use it.
					TextRef trOldValue = this.m_clCaptionButtonRestartApplication;
					this.m_clCaptionButtonRestartApplication = value;
					this.PropertyChanged("CaptionButtonRestartApplication", trOldValue, this.m_clCaptionButtonRestartApplication);
				}
			}
		}
		/// <summary>
		/// string representation of CaptionCloseButton
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionCloseButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2660)]
		public TextRef CaptionCloseButton
		{
			// The null or empty test guards against both a field that was never set and one that
			// was explicitly set to an empty text.
			get
			{
				if (this.m_clCaptionCloseButton == null || this.m_clCaptionCloseButton.IsEmpty)
					this.m_clCaptionCloseButton = this.GetLocalizedDefaultText("Default_CaptionCloseButton");
				return this.m_clCaptionCloseButton;
			}
			set
			{
				// Comparing against the field rather than the property avoids triggering the lazy
				// default lookup from inside the setter.
				if (!object.Equals(value, this.m_clCaptionCloseButton))
				{
					TextRef trOldValue = this.m_clCaptionCloseButton;
					this.m_clCaptionCloseButton = value;
					// The name argument must stay identical to this property's name, since it is
					// the only identifier the event receives.
					this.PropertyChanged("CaptionCloseButton", trOldValue, this.m_clCaptionCloseButton);
				}
			}
		}
		/// <summary>
		/// string representation of CaptionOKButton
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionOKButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2670)]
		public TextRef CaptionOKButton
		{
			// Example: after CaptionOKButton has been set to null, the next read fetches
			// Default_CaptionOKButton, stores it, and returns it without raising an event.
			get
			{
				if (this.m_clCaptionOKButton == null || this.m_clCaptionOKButton.IsEmpty)
					this.m_clCaptionOKButton = this.GetLocalizedDefaultText("Default_CaptionOKButton");
				return this.m_clCaptionOKButton;
			}
			set
			{
				// If value is null and the field is also null, object.Equals returns true and
				// nothing happens.
				if (!object.Equals(value, this.m_clCaptionOKButton))
				{
					TextRef trOldValue = this.m_clCaptionOKButton;
					this.m_clCaptionOKButton = value;
					this.PropertyChanged("CaptionOKButton", trOldValue, this.m_clCaptionOKButton);
				}
			}
		}
		/// <summary>
		/// string representation of CaptionCancelButton
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionCancelButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2671)]
		public TextRef CaptionCancelButton
		{
			// The stored default persists after the first read, so a later change of the localized
			// default text does not reach this field.
			get
			{
				if (this.m_clCaptionCancelButton == null || this.m_clCaptionCancelButton.IsEmpty)
					this.m_clCaptionCancelButton = this.GetLocalizedDefaultText("Default_CaptionCancelButton");
				return this.m_clCaptionCancelButton;
			}
			set
			{
				if (!object.Equals(value, this.m_clCaptionCancelButton))
				{
					// The old value may be the default text filled in by the getter rather than
					// anything a caller assigned.
					TextRef trOldValue = this.m_clCaptionCancelButton;
					this.m_clCaptionCancelButton = value;
					this.PropertyChanged("CaptionCancelButton", trOldValue, this.m_clCaptionCancelButton);
				}
			}
		}
		/// <summary>
		///  string representation of CaptionYesButton
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionYesButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2672)]
		public TextRef CaptionYesButton
		{
			// Reading this property on a fresh object both returns and stores the default text
			// from Default_CaptionYesButton.
			get
			{
				if (this.m_clCaptionYesButton == null || this.m_clCaptionYesButton.IsEmpty)
					this.m_clCaptionYesButton = this.GetLocalizedDefaultText("Default_CaptionYesButton");
				return this.m_clCaptionYesButton;
			}
			set
			{
				if (!object.Equals(value, this.m_clCaptionYesButton))
				{
					// Holding the previous reference in a local keeps it available after the field
					// is overwritten on the next step.
					TextRef trOldValue = this.m_clCaptionYesButton;
					this.m_clCaptionYesButton = value;
					this.PropertyChanged("CaptionYesButton", trOldValue, this.m_clCaptionYesButton);
				}
			}
		}
		/// <summary>
		/// string representation of CaptionNoButton
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionNoButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2673)]
		public TextRef CaptionNoButton
		{
			// The default lookup happens only here in the getter; the setter never consults
			// GetLocalizedDefaultText.
			get
			{
				if (this.m_clCaptionNoButton == null || this.m_clCaptionNoButton.IsEmpty)
					this.m_clCaptionNoButton = this.GetLocalizedDefaultText("Default_CaptionNoButton");
				return this.m_clCaptionNoButton;
			}
			set
			{
				if (!object.Equals(value, this.m_clCaptionNoButton))
				{
					TextRef trOldValue = this.m_clCaptionNoButton;
					this.m_clCaptionNoButton = value;
					// The event reports the raw assigned value, not the text the getter would
					// later show for a null or empty assignment.
					this.PropertyChanged("CaptionNoButton", trOldValue, this.m_clCaptionNoButton);
				}
			}
		}
		/// <summary>
		/// string representation of CaptionSaveButton
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionSaveButton", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2674)]
		public TextRef CaptionSaveButton
		{
			// This caption follows the same null or empty fallback as its neighbours, with the key
			// Default_CaptionSaveButton.
			get
			{
				if (this.m_clCaptionSaveButton == null || this.m_clCaptionSaveButton.IsEmpty)
					this.m_clCaptionSaveButton = this.GetLocalizedDefaultText("Default_CaptionSaveButton");
				return this.m_clCaptionSaveButton;
			}
			set
			{
				// A write of an equal value is ignored entirely, so the change mechanism sees only
				// real changes to the stored reference or content.
				if (!object.Equals(value, this.m_clCaptionSaveButton))
				{
					TextRef trOldValue = this.m_clCaptionSaveButton;
					this.m_clCaptionSaveButton = value;
					this.PropertyChanged("CaptionSaveButton", trOldValue, this.m_clCaptionSaveButton);
				}
			}
		}
		/// <summary>
		/// string representation of CaptionEnterPassword
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionEnterPassword", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2675)]
		public TextRef CaptionEnterPassword
		{
			// Lazily filled on first read, so an untouched instance keeps a null field until
			// something reads CaptionEnterPassword.
			get
			{
				if (this.m_clCaptionEnterPassword == null || this.m_clCaptionEnterPassword.IsEmpty)
					this.m_clCaptionEnterPassword = this.GetLocalizedDefaultText("Default_CaptionEnterPassword");
				return this.m_clCaptionEnterPassword;
			}
			set
			{
				if (!object.Equals(value, this.m_clCaptionEnterPassword))
				{
					// Old value first, then the store, then the event; reordering these steps
					// would change what listeners receive.
					TextRef trOldValue = this.m_clCaptionEnterPassword;
					this.m_clCaptionEnterPassword = value;
					this.PropertyChanged("CaptionEnterPassword", trOldValue, this.m_clCaptionEnterPassword);
				}
			}
		}
		/// <summary>
		/// string representation of CaptionReadingSystemInformation
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionReadingSystemInformation", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2676)]
		public TextRef CaptionReadingSystemInformation
		{
			// The fallback key Default_CaptionReadingSystemInformation is derived from the
			// property name, as with every caption in this group.
			get
			{
				if (this.m_clCaptionReadingSystemInformation == null || this.m_clCaptionReadingSystemInformation.IsEmpty)
					this.m_clCaptionReadingSystemInformation = this.GetLocalizedDefaultText("Default_CaptionReadingSystemInformation");
				return this.m_clCaptionReadingSystemInformation;
			}
			set
			{
				if (!object.Equals(value, this.m_clCaptionReadingSystemInformation))
				{
					TextRef trOldValue = this.m_clCaptionReadingSystemInformation;
					this.m_clCaptionReadingSystemInformation = value;
					// Raised after the store, so the event arguments are the replaced reference
					// and the current field.
					this.PropertyChanged("CaptionReadingSystemInformation", trOldValue, this.m_clCaptionReadingSystemInformation);
				}
			}
		}
		/// <summary>
		/// string representation of CaptionWritingSystemInformation
		/// </summary>
		[LocalizedText("ElementGeneralSettings_CaptionWritingSystemInformation", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2677)]
		public TextRef CaptionWritingSystemInformation
		{
			// An empty text counts as unset, so a caller cannot make this caption read back as
			// empty.
			get
			{
				if (this.m_clCaptionWritingSystemInformation == null || this.m_clCaptionWritingSystemInformation.IsEmpty)
					this.m_clCaptionWritingSystemInformation = this.GetLocalizedDefaultText("Default_CaptionWritingSystemInformation");
				return this.m_clCaptionWritingSystemInformation;
			}
			set
			{
				// Example: the stored text A is assigned again as the same object; object.Equals
				// is true, so neither the field nor any listener is touched.
				if (!object.Equals(value, this.m_clCaptionWritingSystemInformation))
				{
					TextRef trOldValue = this.m_clCaptionWritingSystemInformation;
					this.m_clCaptionWritingSystemInformation = value;
					this.PropertyChanged("CaptionWritingSystemInformation", trOldValue, this.m_clCaptionWritingSystemInformation);
				}
			}
		}
		/// <summary>
		/// string representation of TextLanguageChanged  
		/// </summary>
		[LocalizedText("ElementGeneralSettings_TextLanguageChanged", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2678)]
		public TextRef TextLanguageChanged
		{
			// Falls back to the Default_TextLanguageChanged text whenever the field is null or
			// reports IsEmpty.
			get
			{
				if (this.m_clTextLanguageChanged == null || this.m_clTextLanguageChanged.IsEmpty)
					this.m_clTextLanguageChanged = this.GetLocalizedDefaultText("Default_TextLanguageChanged");
				return this.m_clTextLanguageChanged;
			}
			set
			{
				// When TextRef compares by content, setting a separate but equal TextRef keeps the
				// existing instance and raises nothing.
				if (!object.Equals(value, this.m_clTextLanguageChanged))
				{
					TextRef trOldValue = this.m_clTextLanguageChanged;
					this.m_clTextLanguageChanged = value;
					this.PropertyChanged("TextLanguageChanged", trOldValue, this.m_clTextLanguageChanged);
				}
			}
		}
		/// <summary>
		///  string representation of TextLanguageNotChanged
		/// </summary>
		[LocalizedText("ElementGeneralSettings_TextLanguageNotChanged", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2679)]
		public TextRef TextLanguageNotChanged
		{
			// The default fill is a write without notification, so any change tracking sees this
			// property's default only as the old value of a later set.
			get
			{
				if (this.m_clTextLanguageNotChanged == null || this.m_clTextLanguageNotChanged.IsEmpty)
					this.m_clTextLanguageNotChanged = this.GetLocalizedDefaultText("Default_TextLanguageNotChanged");
				return this.m_clTextLanguageNotChanged;
			}
			set
			{
				if (!object.Equals(value, this.m_clTextLanguageNotChanged))
				{
					// The field is replaced by the assigned reference; the setter makes no copy of
					// it.
					TextRef trOldValue = this.m_clTextLanguageNotChanged;
					this.m_clTextLanguageNotChanged = value;
					this.PropertyChanged("TextLanguageNotChanged", trOldValue, this.m_clTextLanguageNotChanged);
				}
			}
		}
		/// <summary>
		/// string representation of TextInvalidPassword
		/// </summary>
		[LocalizedText("ElementGeneralSettings_TextInvalidPassword", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2680)]
		public TextRef TextInvalidPassword
		{
			// The getter stores and returns the localized default on the first access when no
			// non-empty text is held.
			get
			{
				if (this.m_clTextInvalidPassword == null || this.m_clTextInvalidPassword.IsEmpty)
					this.m_clTextInvalidPassword = this.GetLocalizedDefaultText("Default_TextInvalidPassword");
				return this.m_clTextInvalidPassword;
			}
			set
			{
				if (!object.Equals(value, this.m_clTextInvalidPassword))
				{
					TextRef trOldValue = this.m_clTextInvalidPassword;
					this.m_clTextInvalidPassword = value;
					// The literal "TextInvalidPassword" must match the property name for the
					// notification to describe this property.
					this.PropertyChanged("TextInvalidPassword", trOldValue, this.m_clTextInvalidPassword);
				}
			}
		}
		/// <summary>
		/// string representation of TextBcuReset
		/// </summary>
		[LocalizedText("ElementGeneralSettings_TextBcuReset", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2681)]
		public TextRef TextBcuReset
		{
			// The lookup key Default_TextBcuReset keeps the property's exact spelling; renaming
			// the property does not change the key.
			get
			{
				if (this.m_clTextBcuReset == null || this.m_clTextBcuReset.IsEmpty)
					this.m_clTextBcuReset = this.GetLocalizedDefaultText("Default_TextBcuReset");
				return this.m_clTextBcuReset;
			}
			set
			{
				// Identity or Equals equality with the current field suppresses the whole update.
				if (!object.Equals(value, this.m_clTextBcuReset))
				{
					TextRef trOldValue = this.m_clTextBcuReset;
					this.m_clTextBcuReset = value;
					this.PropertyChanged("TextBcuReset", trOldValue, this.m_clTextBcuReset);
				}
			}
		}
		/// <summary>
		///string representation of TextBusPowerFail
		/// </summary>
		[LocalizedText("ElementGeneralSettings_TextBusPowerFail", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2682)]
		public TextRef TextBusPowerFail
		{
			// A null or empty field triggers the fallback text from Default_TextBusPowerFail;
			// otherwise the stored text is returned untouched.
			get
			{
				if (this.m_clTextBusPowerFail == null || this.m_clTextBusPowerFail.IsEmpty)
					this.m_clTextBusPowerFail = this.GetLocalizedDefaultText("Default_TextBusPowerFail");
				return this.m_clTextBusPowerFail;
			}
			set
			{
				if (!object.Equals(value, this.m_clTextBusPowerFail))
				{
					// Captured before the overwrite, so the old value reaches the event even
					// though the field no longer holds it.
					TextRef trOldValue = this.m_clTextBusPowerFail;
					this.m_clTextBusPowerFail = value;
					this.PropertyChanged("TextBusPowerFail", trOldValue, this.m_clTextBusPowerFail);
				}
			}
		}
		/// <summary>
		/// string representation of TextCleanDisplay
		/// </summary>
		[LocalizedText("ElementGeneralSettings_TextCleanDisplay", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2683)]
		public TextRef TextCleanDisplay
		{
			// Because || short-circuits, IsEmpty is evaluated only when the field is non-null,
			// which avoids a null dereference.
			get
			{
				if (this.m_clTextCleanDisplay == null || this.m_clTextCleanDisplay.IsEmpty)
					this.m_clTextCleanDisplay = this.GetLocalizedDefaultText("Default_TextCleanDisplay");
				return this.m_clTextCleanDisplay;
			}
			set
			{
				// Null, empty, and non-empty values all pass through the same equality gate; there
				// is no special case for empty text.
				if (!object.Equals(value, this.m_clTextCleanDisplay))
				{
					TextRef trOldValue = this.m_clTextCleanDisplay;
					this.m_clTextCleanDisplay = value;
					this.PropertyChanged("TextCleanDisplay", trOldValue, this.m_clTextCleanDisplay);
				}
			}
		}
		/// <summary>
		///string representation of TextCalibrationDone
		/// </summary>
		[LocalizedText("ElementGeneralSettings_TextCalibrationDone", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2684)]
		public TextRef TextCalibrationDone
		{
			// Example: the field was set to an empty TextRef; IsEmpty is true, so this read
			// replaces it with the Default_TextCalibrationDone text.
			get
			{
				if (this.m_clTextCalibrationDone == null || this.m_clTextCalibrationDone.IsEmpty)
					this.m_clTextCalibrationDone = this.GetLocalizedDefaultText("Default_TextCalibrationDone");
				return this.m_clTextCalibrationDone;
			}
			set
			{
				if (!object.Equals(value, this.m_clTextCalibrationDone))
				{
					TextRef trOldValue = this.m_clTextCalibrationDone;
					this.m_clTextCalibrationDone = value;
					// The notification follows the store and carries the name, the old text and
					// the new text, in that order.
					this.PropertyChanged("TextCalibrationDone", trOldValue, this.m_clTextCalibrationDone);
				}
			}
		}
		/// <summary>
		/// string representation of TextWarningScriptExecute
		/// </summary>
		[LocalizedText("ElementGeneralSettings_TextWarningScriptExecute", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2685)]
		public TextRef TextWarningScriptExecute
		{
			// Repeated reads cost one field check each once a non-empty default or assigned text
			// is stored.
			get
			{
				if (this.m_clTextWarningScriptExecute == null || this.m_clTextWarningScriptExecute.IsEmpty)
					this.m_clTextWarningScriptExecute = this.GetLocalizedDefaultText("Default_TextWarningScriptExecute");
				return this.m_clTextWarningScriptExecute;
			}
			set
			{
				// Because the comparison ignores the getter, a still-null field treats any
				// non-null assignment as a change.
				if (!object.Equals(value, this.m_clTextWarningScriptExecute))
				{
					TextRef trOldValue = this.m_clTextWarningScriptExecute;
					this.m_clTextWarningScriptExecute = value;
					this.PropertyChanged("TextWarningScriptExecute", trOldValue, this.m_clTextWarningScriptExecute);
				}
			}
		}
		/// <summary>
		/// string representation of TextCopyApplicationFirmware
		/// </summary>
		[LocalizedText("ElementGeneralSettings_TextCopyApplicationFirmware", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2686)]
		public TextRef TextCopyApplicationFirmware
		{
			// The stored default becomes the field's value, so it is what a later setter reports
			// as the old value.
			get
			{
				if (this.m_clTextCopyApplicationFirmware == null || this.m_clTextCopyApplicationFirmware.IsEmpty)
					this.m_clTextCopyApplicationFirmware = this.GetLocalizedDefaultText("Default_TextCopyApplicationFirmware");
				return this.m_clTextCopyApplicationFirmware;
			}
			set
			{
				if (!object.Equals(value, this.m_clTextCopyApplicationFirmware))
				{
					// The old reference is kept in a local because the field is overwritten on the
					// next step.
					TextRef trOldValue = this.m_clTextCopyApplicationFirmware;
					this.m_clTextCopyApplicationFirmware = value;
					this.PropertyChanged("TextCopyApplicationFirmware", trOldValue, this.m_clTextCopyApplicationFirmware);
				}
			}
		}
		/// <summary>
		/// string representation of DialogTextConfiguationNotRead
		/// </summary>
		[LocalizedText("ElementGeneralSettings_DialogTextConfiguationNotRead", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2687)]
		public TextRef DialogTextConfiguationNotRead
		{
			// The property name and the key Default_DialogTextConfiguationNotRead share the same
			// spelling and must be changed together to stay aligned.
			get
			{
				if (this.m_clDialogTextConfiguationNotRead == null || this.m_clDialogTextConfiguationNotRead.IsEmpty)
					this.m_clDialogTextConfiguationNotRead = this.GetLocalizedDefaultText("Default_DialogTextConfiguationNotRead");
				return this.m_clDialogTextConfiguationNotRead;
			}
			set
			{
				// Returning early on equal values prevents PropertyChanged from firing for
				// assignments that change nothing.
				if (!object.Equals(value, this.m_clDialogTextConfiguationNotRead))
				{
					TextRef trOldValue = this.m_clDialogTextConfiguationNotRead;
					this.m_clDialogTextConfiguationNotRead = value;
					this.PropertyChanged("DialogTextConfiguationNotRead", trOldValue, this.m_clDialogTextConfiguationNotRead);
				}
			}
		}
		/// <summary>
		/// string representation of DialogTextConfigurationRead
		/// </summary>
		[LocalizedText("ElementGeneralSettings_DialogTextConfigurationRead", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2688)]
		public TextRef DialogTextConfigurationRead
		{
			// Behaves like the other dialog texts: null or empty fields are replaced from
			// Default_DialogTextConfigurationRead on read.
			get
			{
				if (this.m_clDialogTextConfigurationRead == null || this.m_clDialogTextConfigurationRead.IsEmpty)
					this.m_clDialogTextConfigurationRead = this.GetLocalizedDefaultText("Default_DialogTextConfigurationRead");
				return this.m_clDialogTextConfigurationRead;
			}
			set
			{
				if (!object.Equals(value, this.m_clDialogTextConfigurationRead))
				{
					TextRef trOldValue = this.m_clDialogTextConfigurationRead;
					this.m_clDialogTextConfigurationRead = value;
					// Listeners are told about the change only after the field already holds the
					// new TextRef.
					this.PropertyChanged("DialogTextConfigurationRead", trOldValue, this.m_clDialogTextConfigurationRead);
				}
			}
		}
		/// <summary>
		/// string representation of DialogTextInvalidTime
		/// </summary>
		[LocalizedText("ElementGeneralSettings_DialogTextInvalidTime", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2689)]
		public TextRef DialogTextInvalidTime
		{
			// The getter has the side effect of storing the fallback, so the first read of an
			// unset field is also a write.
			get
			{
				if (this.m_clDialogTextInvalidTime == null || this.m_clDialogTextInvalidTime.IsEmpty)
					this.m_clDialogTextInvalidTime = this.GetLocalizedDefaultText("Default_DialogTextInvalidTime");
				return this.m_clDialogTextInvalidTime;
			}
			set
			{
				if (!object.Equals(value, this.m_clDialogTextInvalidTime))
				{
					// A null value is accepted here and only replaced by the default when the
					// property is next read.
					TextRef trOldValue = this.m_clDialogTextInvalidTime;
					this.m_clDialogTextInvalidTime = value;
					this.PropertyChanged("DialogTextInvalidTime", trOldValue, this.m_clDialogTextInvalidTime);
				}
			}
		}
		/// <summary>
		/// string representation of DialogTextInvalidValue
		/// </summary>
		[LocalizedText("ElementGeneralSettings_DialogTextInvalidValue", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2690)]
		public TextRef DialogTextInvalidValue
		{
			// Fallback key Default_DialogTextInvalidValue, applied whenever the stored text is
			// missing or empty.
			get
			{
				if (this.m_clDialogTextInvalidValue == null || this.m_clDialogTextInvalidValue.IsEmpty)
					this.m_clDialogTextInvalidValue = this.GetLocalizedDefaultText("Default_DialogTextInvalidValue");
				return this.m_clDialogTextInvalidValue;
			}
			set
			{
				if (!object.Equals(value, this.m_clDialogTextInvalidValue))
				{
					// The previous value may be null; listeners must accept a null old value.
					TextRef trOldValue = this.m_clDialogTextInvalidValue;
					this.m_clDialogTextInvalidValue = value;
					this.PropertyChanged("DialogTextInvalidValue", trOldValue, this.m_clDialogTextInvalidValue);
				}
			}
		}
		/// <summary>
		/// string representation of DialogTextInvalidSceneNumber
		/// </summary>
		[LocalizedText("ElementGeneralSettings_DialogTextInvalidSceneNumber", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2691)]
		public TextRef DialogTextInvalidSceneNumber
		{
			// Example: on a new instance, reading twice performs one lookup of
			// Default_DialogTextInvalidSceneNumber, provided that text is not empty.
			get
			{
				if (this.m_clDialogTextInvalidSceneNumber == null || this.m_clDialogTextInvalidSceneNumber.IsEmpty)
					this.m_clDialogTextInvalidSceneNumber = this.GetLocalizedDefaultText("Default_DialogTextInvalidSceneNumber");
				return this.m_clDialogTextInvalidSceneNumber;
			}
			set
			{
				if (!object.Equals(value, this.m_clDialogTextInvalidSceneNumber))
				{
					TextRef trOldValue = this.m_clDialogTextInvalidSceneNumber;
					this.m_clDialogTextInvalidSceneNumber = value;
					// The event arguments are the pre-change reference and the assigned reference;
					// neither passes through the getter's fallback.
					this.PropertyChanged("DialogTextInvalidSceneNumber", trOldValue, this.m_clDialogTextInvalidSceneNumber);
				}
			}
		}
		/// <summary>
		/// string representation of DialogTextTouchPanelRestart
		/// </summary>
		[LocalizedText("ElementGeneralSettings_DialogTextTouchPanelRestart", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2692)]
		public TextRef DialogTextTouchPanelRestart
		{
			// Null or empty becomes the Default_DialogTextTouchPanelRestart text on first access,
			// and that text is kept in the field.
			get
			{
				if (this.m_clDialogTextTouchPanelRestart == null || this.m_clDialogTextTouchPanelRestart.IsEmpty)
					this.m_clDialogTextTouchPanelRestart = this.GetLocalizedDefaultText("Default_DialogTextTouchPanelRestart");
				return this.m_clDialogTextTouchPanelRestart;
			}
			set
			{
				// An assignment equal to the current field is dropped, so setting a property to
				// its own value is safe to repeat.
				if (!object.Equals(value, this.m_clDialogTextTouchPanelRestart))
				{
					TextRef trOldValue = this.m_clDialogTextTouchPanelRestart;
					this.m_clDialogTextTouchPanelRestart = value;
					this.PropertyChanged("DialogTextTouchPanelRestart", trOldValue, this.m_clDialogTextTouchPanelRestart);
				}
			}
		}
		/// <summary>
		/// string representation of DialogTextApplicationRestart
		/// </summary>
		[LocalizedText("ElementGeneralSettings_DialogTextApplicationRestart", "26|PropCategory_CaptionGeneral")]
		[DisplayOrder(2693)]
		public TextRef DialogTextApplicationRestart
		{
			// Same lazy fallback as every property here, keyed by
			// Default_DialogTextApplicationRestart.
			get
			{
				if (this.m_clDialogTextApplicationRestart == null || this.m_clDialogTextApplicationRestart.IsEmpty)
					this.m_clDialogTextApplicationRestart = this.GetLocalizedDefaultText("Default_DialogTextApplicationRestart");
				return this.m_clDialogTextApplicationRestart;
			}
			set
			{
				// The setter compares, stores, and notifies in the same order as all the other
				// properties of this element.
				if (!object.Equals(value, this.m_clDialogTextApplicationRestart))
				{
					TextRef trOldValue = this.m_clDialogTextApplicationRestart;
					this.m_clDialogTextApplicationRestart = value;
					// The name string is the last of this group's notifications and must match
					// DialogTextApplicationRestart exactly.
					this.PropertyChanged("DialogTextApplicationRestart", trOldValue, this.m_clDialogTextApplicationRestart);
				}
			}
		}
		#endregion
		#endregion
	}
}

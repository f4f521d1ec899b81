namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	using System;
	using System.ComponentModel;
	using System.Resources;
	using System.Collections;
	using System.Runtime.Serialization;
	using Ixlavik.TouchPanel2V20.ResourceFactory;


	/// <summary>
	/// Specifies the length of a communication object.
	/// </summary>
	public enum CommunicationObjectLength : byte
	{
		/// <summary>1 bit of user data (in some cases used for timer destinations with the scene function)</summary>
		Size1Bit = 0,
		/// <summary>2 bits of user data (in some cases used for timer destinations with the scene function)</summary>
		Size2Bit = 1,
		/// <summary>4 bits of user data (in some cases used for timer destinations with the scene function)</summary>
		Size4Bit = 2,
		/// <summary>1 byte of user data or string for aux operations</summary>
		DataSize1Byte = 3,
		/// <summary>2 bytes of user data (or 6 bytes for aux operations)</summary>
		DataSize2Byte = 4,
		/// <summary>3 bytes of user data</summary>
		DataSize3Byte = 5,
		/// <summary>4 bytes of user data</summary>
		DataSize4Byte = 6,

		// Values for the hex format
		/// <summary>One byte, hex format</summary>
		Size1Byte = 16,
		/// <summary>2 bytes, hex format</summary>
		Size2Byte = 17,
		/// <summary>3 bytes, hex format</summary>
		Size3Byte = 18,
		/// <summary>4 bytes, hex format</summary>
		Size4Byte = 19,
		/// <summary>14 bytes, hex format</summary>
		Size14Byte = 20,
		/// <summary>Size unknown (will be determined when the first group address is linked)</summary>
		SizeUnknown = 0xff,
		// Other spellings used by the element classes and the ETS persistence
		Bit1 = Size1Bit, Bit2 = Size2Bit, Bit4 = Size4Bit,
		Byte1 = Size1Byte, Byte2 = Size2Byte, Byte4 = Size4Byte, Byte14 = Size14Byte,
		/// <summary>Lengths ETS knows that the panel has no object for</summary>
		Size3Bit = 32, Size5Bit = 33, Size6Bit = 34, Size7Bit = 35, Size6Byte = 36, Size8Byte = 37, Size10Byte = 38
	}




	/// <summary>
	/// Class representing a communication object.
	/// </summary>
	[Serializable]
	[LocalizedText("ElementClass_CommunicationObject")]
	[UIImage(UIElementImageIndex.CommunicationObject)]
	public class CommunicationObject : ISerializable, IDeserializationCallback, ICustomTypeDescriptor
	{
		/// <summary>
		/// Instantiates a communication object.
		/// </summary>
		/// <param name="clParent">The parent element</param>
		/// <param name="strName">The name of the communication object</param>
		/// <param name="boInternal">If the communication object is a 'light' communication object</param>
		/// <param name="swDPType">The ETS datapoint type</param>
		/// <param name="swDPSubType">The ETS datapoint subtype</param>
		/// <param name="strFlags">A string containing R (read), W (write), T (transmission) and U (update)</param>
		public CommunicationObject(Element clParent, string strName, bool boInternal, Int16 swDPType, Int16 swDPSubType, string strFlags)
		{
			m_clParent  = clParent;
			m_strName   = strName;

			m_boCommunicationEnabled   = true;

			// Each flag's initial value is also kept as its default, so ShouldSerialize and the
			// grid's DefaultValue show only changes from it.
			m_boReadEnabled         = m_boDefaultReadEnabled         = strFlags.IndexOf('R') >= 0;
			m_boWriteEnabled        = m_boDefaultWriteEnabled        = strFlags.IndexOf('W') >= 0;
			m_boTransmissionEnabled = m_boDefaultTransmissionEnabled = strFlags.IndexOf('T') >= 0;
			m_boUpdateEnabled       = m_boDefaultUpdateEnabled       = strFlags.IndexOf('U') >= 0;
			m_enTransmissionPriority = TransmissionPriority.Low;
			m_swDPType    = swDPType;
			m_swDPSubType = swDPSubType;
			// The datapoint type must be one handled by LengthFromDatapointType, otherwise
			// construction throws.
			m_enLength    = LengthFromDatapointType(swDPType);
			// -1 marks the object index as unassigned.
			m_swObjectIndex = -1;
			m_boInternal = boInternal;
		}

		/// <summary>
		/// Instantiates a communication object.
		/// </summary>
		/// <param name="clParent">The parent element</param>
		/// <param name="strName">The name of the communication object</param>
		/// <param name="boInternal">If the communication object is a 'light' communication object</param>
		/// <param name="enLength">The length of the communication object, if no ETS datapoint type is specified</param>
		/// <param name="strFlags">A string containing R (read), W (write), T (transmission) and U (update)</param>
		public CommunicationObject(Element clParent, string strName, bool boInternal, CommunicationObjectLength enLength, string strFlags)
		{
			m_clParent  = clParent;
			m_strName   = strName;

			m_boCommunicationEnabled   = true;

			m_boReadEnabled         = m_boDefaultReadEnabled         = strFlags.IndexOf('R') >= 0;
			m_boWriteEnabled        = m_boDefaultWriteEnabled        = strFlags.IndexOf('W') >= 0;
			m_boTransmissionEnabled = m_boDefaultTransmissionEnabled = strFlags.IndexOf('T') >= 0;
			m_boUpdateEnabled       = m_boDefaultUpdateEnabled       = strFlags.IndexOf('U') >= 0;
			m_enTransmissionPriority = TransmissionPriority.Low;
			m_enLength    = enLength;
			// Type 0 and subtype -1 mark the length as set directly instead of from a datapoint
			// type.
			m_swDPType    = 0;
			m_swDPSubType = -1;
			m_swObjectIndex = -1;
			m_boInternal = boInternal;
		}

		/// <summary>
		/// Converts the communication object into a string.
		/// </summary>
		/// <returns>The object index (if set) followed by the display name and function.</returns>
		public override string ToString()
		{
			// A negative index means no index has been assigned; only the display name and
			// function are shown.
			if (ObjectIndex < 0)
			{
				return DisplayNameAndFunction;
			}
			else
			{
				return ObjectIndex.ToString() + ": " + DisplayNameAndFunction;
			}
		}

		/// <summary>
		/// Gets the parent.
		/// </summary>
		[Browsable(false)]
		public Element Parent
		{
			get { return m_clParent; }
		}

		/// <summary>
		/// Gets the name of the communication object.
		/// </summary>
		[Browsable(false)]
		public string Name
		{
			get { return m_strName; }
		}

		/// <summary>
		/// Gets or sets the customized display name.
		/// </summary>
		[DisplayOrder(100)]
		[LocalizedText("ElementCommunicationObject_DisplayName", "0|PropCategory_General")]
		public string DisplayName
		{
			get
			{
				// An empty or null name is replaced by the localized default, built anew on each
				// call.
				string strDisplayName = m_strDisplayName;
				if ((strDisplayName == null) || (strDisplayName.Length == 0))
				{
					strDisplayName = DefaultInternalDisplayName;
				}
				// "$(Parent.Caption)" is a placeholder resolved against the current language on
				// each read. Inside a Container the grandparent's caption is used.
				if ((strDisplayName == "$(Parent.Caption)") && (Parent != null))
				{
					TextRef clCaption = null;
					if (Parent.Parent is Container)
					{
						clCaption = Parent.Parent.Caption;
					}
					else
					{
						clCaption = Parent.Caption;
					}
					// If the caption can't be resolved, the raw placeholder text is returned.
					try
					{
						return Parent.Root.Device.TextResourceManager.GetText(clCaption, 0);
					}
					catch (Exception)
					{
					}
				}
				else if ((strDisplayName == "$(Parent.Parent.Caption)") && (Parent != null) && (Parent.Parent != null))
				{
					try
					{
						return Parent.Root.Device.TextResourceManager.GetText(Parent.Parent.Caption, 0);
					}
					catch (Exception)
					{
					}
				}
				return strDisplayName;
			}
			set
			{
				if (! object.Equals(value, m_strDisplayName))
				{
					// A value equal to the parent's current caption is stored as a placeholder, so
					// it follows later caption or language changes.
					if (Parent != null)
					{
						try
						{
							string strCaption = Parent.Root.Device.TextResourceManager.GetText(Parent.Caption, 0);
							if (value == strCaption)
							{
								value = "$(Parent.Caption)";
							}
							else if ((Parent is LogicInput) || (Parent is LogicOutput))
							{
								string strParentCaption = Parent.Root.Device.TextResourceManager.GetText(Parent.Parent.Caption, 0);
								if (value == strParentCaption)
								{
									value = "$(Parent.Parent.Caption)";
								}
							}
						}
						catch (Exception)
						{
						}
					}
					string clOldValue = m_strDisplayName;
					m_strDisplayName = value;
					// Reports the stored value, which may be a placeholder instead of the text
					// typed in.
					PropertyChanged("DisplayName", clOldValue, m_strDisplayName);
				}
			}
		}

		/// <summary>
		/// Gets the default display name. Note that this must not be used directly to assign it to CommunicationObject.DisplayName, as
		/// the default display name must be created dynamically from the current language!
		/// </summary>
		[Browsable(false)]
		internal string DefaultInternalDisplayName
		{
			get
			{
				try
				{
					string strParentType = Parent.GetType().Name;
					// Function and navigation buttons share one "Button" resource key prefix.
					if ((strParentType == "FunctionButton") || (strParentType == "NavigationButton"))
					{
						strParentType = "Button";
					}
					string strName = "CommunicationObject_" + strParentType + "_" + m_strName;
					// A missing key makes GetString return null, so IndexOf throws, which this
					// catch does not handle.
					string strDefaultName = ResFactory.ResourceManager.GetString(strName);
					// Resource text has the form "name;function"; the name is the part before the
					// first ';', or the whole text when there is none.
					int sdwIndex = strDefaultName.IndexOf(";");
					if (sdwIndex < 0)
					{
						return strDefaultName;
					}
					else
					{
						return strDefaultName.Substring(0, sdwIndex);
					}
				}
				catch (MissingManifestResourceException)
				{
				}
				// Falls back to the internal name when the resource file itself is missing.
				return m_strName;
			}
		}

		/// <summary>
		/// Gets or sets the customized display function.
		/// </summary>
		[LocalizedText("ElementCommunicationObject_DisplayFunction", "0|PropCategory_General")]
		[DisplayOrder(101)]
		public string DisplayFunction
		{
			get
			{
				string strDisplayFunction = m_strDisplayFunction;
				if ((strDisplayFunction == null) || (strDisplayFunction.Length == 0))
				{
					strDisplayFunction = DefaultInternalDisplayFunction;
				}
				if ((strDisplayFunction == "$(Parent.Caption)") && (Parent != null))
				{
					try
					{
						return Parent.Root.Device.TextResourceManager.GetText(Parent.Caption, 0);
					}
					catch (Exception)
					{
					}
				}
				else if ((strDisplayFunction.IndexOf("$(Parent.SceneName)") >= 0) && (Parent != null))
				{
					if ((Parent is FunctionButton) && (((FunctionButton) Parent).MainFunction == ButtonMainFunction.SceneOld))
					{
						// The subfunction byte holds a digit character; subtracting 48 ('0') gives
						// the scene index. Example: '3' (51) gives scene 3. Only 0 to 7 are
						// accepted.
						int swScene = ((byte) ((FunctionButton) Parent).SubFunction) - 48;
						if ((swScene >= 0) && (swScene < 8))
						{
							string strSceneName = LocalizedEnumConverter.GetSceneName(Parent.Root, swScene);
							if (strSceneName != null)
							{
								return strDisplayFunction.Replace("$(Parent.SceneName)", strSceneName);
							}
						}
					}
					else if ((Parent is TimerChannel) && (((TimerChannel) Parent).Function == TimeChannelFunc.Scene))
					{
						int swScene = ((byte) ((TimerChannel) Parent).SceneFunction) - 48;
						if ((swScene >= 0) && (swScene < 8))
						{
							string strSceneName = LocalizedEnumConverter.GetSceneName(Parent.Root, swScene);
							if (strSceneName != null)
							{
								return strDisplayFunction.Replace("$(Parent.SceneName)", strSceneName);
							}
						}
					}
				}
				else if ((strDisplayFunction.IndexOf("$(Parent.SceneNumber)") >= 0) && (Parent != null) && (Parent is FunctionButton) && (((FunctionButton) Parent).MainFunction == ButtonMainFunction.SceneNew))
				{
					return strDisplayFunction.Replace("$(Parent.SceneNumber)", ((FunctionButton) Parent).SceneNumber.ToString());
				}
				return strDisplayFunction;
			}
			set
			{
				if (! object.Equals(value, m_strDisplayFunction))
				{
					if ((Parent != null) && (Parent is LogicInput))
					{
						try
						{
							string strCaption = Parent.Root.Device.TextResourceManager.GetText(Parent.Caption, 0);
							if (value == strCaption)
							{
								value = "$(Parent.Caption)";
							}
						}
						catch (Exception)
						{
						}
					}
					else if ((Parent != null) && (Parent is FunctionButton) && (((FunctionButton) Parent).MainFunction == ButtonMainFunction.SceneOld))
					{
						// Old-style scene buttons put "$(Parent.SceneName)" in place of each
						// occurrence of the current scene name.
						try
						{
							int swScene = ((byte) ((FunctionButton) Parent).SubFunction) - 48;
							if ((swScene >= 0) && (swScene < 8))
							{
								string strSceneName = LocalizedEnumConverter.GetSceneName(Parent.Root, swScene);
								if ((strSceneName != null) && (value.IndexOf(strSceneName) >= 0))
								{
									value = value.Replace(strSceneName, "$(Parent.SceneName)");
								}
							}
						}
						catch (Exception)
						{
						}
					}
					else if ((Parent != null) && (Parent is FunctionButton) && (((FunctionButton) Parent).MainFunction == ButtonMainFunction.SceneNew))
					{
						try
						{
							string strSceneNumber = ((FunctionButton) Parent).SceneNumber.ToString();
							// Every occurrence of the number's digits is replaced, including ones
							// inside other numbers. Example: scene 1 in "Scene 10" becomes "Scene
							// $(Parent.SceneNumber)0".
							if (value.IndexOf(strSceneNumber) >= 0)
							{
								value = value.Replace(strSceneNumber, "$(Parent.SceneNumber)");
							}
						}
						catch (Exception)
						{
						}
					}
					else if ((Parent != null) && (Parent is TimerChannel) && (((TimerChannel) Parent).Function == TimeChannelFunc.Scene))
					{
						try
						{
							int swScene = ((byte) ((TimerChannel) Parent).SceneFunction) - 48;
							if ((swScene >= 0) && (swScene < 8))
							{
								string strSceneName = LocalizedEnumConverter.GetSceneName(Parent.Root, swScene);
								if ((strSceneName != null) && (value.IndexOf(strSceneName) >= 0))
								{
									value = value.Replace(strSceneName, "$(Parent.SceneName)");
								}
							}
						}
						catch (Exception)
						{
						}
					}
					string clOldValue = m_strDisplayFunction;
					m_strDisplayFunction = value;
					PropertyChanged("DisplayFunction", clOldValue, m_strDisplayFunction);
				}
			}
		}

		/// <summary>
		/// Gets the default display function. Note that this must not be used directly to assign it to CommunicationObject.DisplayFunction, as
		/// the default display function must be created dynamically from the current language!
		/// </summary>
		[Browsable(false)]
		internal string DefaultInternalDisplayFunction
		{
			get
			{
				try
				{
					string strName;
					// Date and time objects under general settings use their own resource keys,
					// with "_Master" added when the panel is the bus time master.
					if ((Parent is GeneralSettings) && ((m_strName == "Date") || (m_strName == "Time")))
					{
						strName = "CommunicationObject_GeneralSettings_" + m_strName;
						if (((GeneralSettings) Parent).KNXTimeMaster)
						{
							strName += "_Master";
						}
					}
					else
					{
						string strParentType = Parent.GetType().Name;
						if ((strParentType == "FunctionButton") || (strParentType == "NavigationButton"))
						{
							strParentType = "Button";
						}
						strName = "CommunicationObject_" + strParentType + "_" + m_strName;
					}
					string strDefaultText = ResFactory.ResourceManager.GetString(strName); 
					// The function is the text after the first ';' with leading spaces removed;
					// with no ';' it is empty.
					int sdwIndex = strDefaultText.IndexOf(";");
					if (sdwIndex < 0)
					{
						return "";
					}
					else
					{
						return strDefaultText.Substring(sdwIndex + 1).TrimStart(' ');
					}
				}
				catch (MissingManifestResourceException)
				{
				}
				return "";
			}
		}

		/// <summary>
		/// Gets or sets the display name and function with the format "name; function"
		/// </summary>
		[Browsable(false)]
		public string DisplayNameAndFunction
		{
			get
			{
				string strName = DisplayName;
				string strFunction = DisplayFunction;
				if((strFunction != null) && (strFunction.Length > 0))
				{
					return strName + "; " + strFunction; 
				}
				else
				{
					return strName;
				}
			}
			set
			{
				// Null clears both parts, so each getter falls back to its localized default.
				if (value == null)
				{
					DisplayName = null;
					DisplayFunction = null;
				}
				else
				{
					// Splits on the first ';' the same way the getters join the parts. Example:
					// "Light; On/Off" sets name "Light" and function "On/Off".
					int sdwIndex = value.IndexOf(";");
					if (sdwIndex < 0)
					{
						DisplayName = value;
						DisplayFunction = "";
					}
					else
					{
						DisplayName = value.Substring(0, sdwIndex);
						DisplayFunction = value.Substring(sdwIndex + 1).TrimStart(' ');
					}
				}
			}
		}

		/// <summary>
		/// Gets the object number as a string. In case of an internal group address, this string is prefixed with "int/".
		/// </summary>
		[DisplayOrder(102)]
		[LocalizedText("ElementCommunicationObject_Number", "0|PropCategory_General")]
		public string Number
		{
			get
			{
				// With no index assigned the number is shown as empty; internal objects get the
				// "int/" prefix.
				if (ObjectIndex < 0)
				{
					return "";
				}
				else if (Internal)
				{
					return "int/" + ObjectIndex.ToString();
				}
				else
				{
					return ObjectIndex.ToString();
				}
			}
		}

		/// <summary>
		/// Gets or sets if the communication object is sent to the bus in case of a change.
		/// </summary>
		[DefaultValue(true)]
		[LocalizedText("ElementCommunicationObject_CommunicationEnabled", "1|PropCategory_Function")]
		[DisplayOrder(200)]
		public bool CommunicationEnabled
		{
			get { return m_boCommunicationEnabled; }
			set
			{
				if (! value.Equals(m_boCommunicationEnabled))
				{
					bool boOldValue = m_boCommunicationEnabled;
					m_boCommunicationEnabled = value;
					PropertyChanged("CommunicationEnabled", boOldValue, m_boCommunicationEnabled);
				}
			}
		}

		/// <summary>
		/// Gets or sets if the communication object can be read by the bus.
		/// </summary>
		[DisplayOrder(210)]
		[LocalizedText("ElementCommunicationObject_ReadEnabled", "1|PropCategory_Function")]
		public bool ReadEnabled
		{
			get { return m_boReadEnabled; }
			set
			{
				if (! value.Equals(m_boReadEnabled))
				{
					bool boOldValue = m_boReadEnabled;
					m_boReadEnabled = value;
					PropertyChanged("ReadEnabled", boOldValue, m_boReadEnabled);
				}
			}
		}

		/// <summary>
		/// Gets or sets if the communication object can be written by the bus.
		/// </summary>
		[LocalizedText("ElementCommunicationObject_WriteEnabled", "1|PropCategory_Function")]
		[DisplayOrder(220)]
		public bool WriteEnabled
		{
			get { return m_boWriteEnabled; }
			set
			{
				if (! value.Equals(m_boWriteEnabled))
				{
					bool boOldValue = m_boWriteEnabled;
					m_boWriteEnabled = value;
					PropertyChanged("WriteEnabled", boOldValue, m_boWriteEnabled);
				}
			}
		}

		/// <summary>
		/// Gets or sets if the communication object can be transmitted to the bus.
		/// </summary>
		[LocalizedText("ElementCommunicationObject_TransmissionEnabled", "1|PropCategory_Function")]
		[DisplayOrder(230)]
		public bool TransmissionEnabled
		{
			get { return m_boTransmissionEnabled; }
			set
			{
				if (! value.Equals(m_boTransmissionEnabled))
				{
					bool boOldValue = m_boTransmissionEnabled;
					m_boTransmissionEnabled = value;
					PropertyChanged("TransmissionEnabled", boOldValue, m_boTransmissionEnabled);
				}
			}
		}

		/// <summary>
		/// If the communication object can be updated by the bus.
		/// </summary>
		[DisplayOrder(240)]
		[LocalizedText("ElementCommunicationObject_UpdateEnabled", "1|PropCategory_Function")]
		public bool UpdateEnabled
		{
			get { return m_boUpdateEnabled; }
			set
			{
				if (! value.Equals(m_boUpdateEnabled))
				{
					bool boOldValue = m_boUpdateEnabled;
					m_boUpdateEnabled = value;
					PropertyChanged("UpdateEnabled", boOldValue, m_boUpdateEnabled);
				}
			}
		}


		/// <summary>
		/// Gets or sets the transmission priority.
		/// </summary>
		[DisplayOrder(250)]
		[DefaultValue(TransmissionPriority.Low)]
		[LocalizedText("ElementCommunicationObject_TransmissionPriority", "1|PropCategory_Function")]
		public TransmissionPriority TransmissionPriority
		{
			get { return m_enTransmissionPriority; }
			set
			{
				if (! value.Equals(m_enTransmissionPriority))
				{
					TransmissionPriority enOldValue = m_enTransmissionPriority;
					m_enTransmissionPriority = value;
					PropertyChanged("TransmissionPriority", enOldValue, m_enTransmissionPriority);
				}
			}
		}


		/// <summary>
		/// Gets the length of the communication object.
		/// </summary>
		[DisplayOrder(300)]
		[ReadOnly(true)]
		[LocalizedText("ElementCommunicationObject_Length", "0|PropCategory_General")]
		public CommunicationObjectLength Length
		{
			get { return m_enLength; }
		}

		
		/// <summary>
		/// Gets the ETS datapoint type.
		/// </summary>
		[Browsable(false)]
		public Int16 DatapointType
		{
			get { return m_swDPType; }
		}


		/// <summary>
		/// Gets the ETS datapoint subtype.
		/// </summary>
		[Browsable(false)]
		public Int16 DatapointSubType
		{
			get { return m_swDPSubType; }
		}

		
		/// <summary>
		/// Gets a text representation of the ETS datapoint type.
		/// </summary>
		[LocalizedText("ElementCommunicationObject_DatapointType", "0|PropCategory_General")]
		[DisplayOrder(310)]
		[ReadOnly(true)]
		public string DatapointTypeText
		{
			get
			{
				// Type 0 means no datapoint type. A negative subtype shows as a wildcard. Example:
				// type 1 with subtype 1 gives "1.001"; subtype -1 gives "1.*".
				if (DatapointType > 0)
				{
					if (DatapointSubType >= 0)
					{
						return string.Format("{0}.{1:000}", DatapointType, DatapointSubType);
					}
					else
					{
						return string.Format("{0}.*", DatapointType);
					}
				}
				else
				{
					return "";
				}
			}
		}


		/// <summary>
		/// Gets if the communication objectis an 'internal' communication object.
		/// </summary>
		[Browsable(false)]
		public bool Internal
		{
			get { return m_boInternal; }
		}

		
		/// <summary>
		/// Gets or sets the object index.
		/// </summary>
		[Browsable(false)]
		public Int16 ObjectIndex
		{
			get { return m_swObjectIndex; }
			set { m_swObjectIndex = value; }
		}


		/// <summary>
		/// Gets an array of the linked group addresses.
		/// </summary>
		[LocalizedText("ElementCommunicationObject_GroupAddresses", "1|PropCategory_Function")]
		[DisplayOrder(410)]
		[Browsable(false)]
		public GroupAddress[] GroupAddresses
		{
			get
			{
				if (m_aclGroupAddresses == null)
				{
					m_aclGroupAddresses = new ArrayList();
				}
				// Returns a copy, so changing the array does not change the links; use
				// AddGroupAddress and RemoveGroupAddress.
				return (GroupAddress[]) m_aclGroupAddresses.ToArray(typeof(GroupAddress));
			}
		}


		/// <summary>
		/// Gets a code for the communication object length.
		/// </summary>
		[Browsable(false)]
		internal byte TypeCode
		{
			// The numeric enum value is used directly as the code, so enum values must not be
			// renumbered.
			get { return (byte) m_enLength; }
		}


		/// <summary>
		/// Gets or sets the flags.
		/// </summary>
		[Browsable(false)]
		internal byte Flags
		{
			// Bit layout: 0x04 communication, 0x08 read, 0x10 write, 0x40 transmit, 0x80 update,
			// priority in the low two bits; 0x20 is never set. Example: read+write+communication
			// at priority 0 gives 0x1C.
			get { return (byte)((CommunicationEnabled ? 0x04 : 0) | (ReadEnabled ? 0x08 : 0) | (WriteEnabled ? 0x10 : 0) | (TransmissionEnabled ? 0x40 : 0) | (UpdateEnabled ? 0x80 : 0) | ((byte) TransmissionPriority)); }
			set
			{
				CommunicationEnabled = (value & 0x04) != 0;
				ReadEnabled     = (value & 0x08) != 0;
				WriteEnabled    = (value & 0x10) != 0;
				TransmissionEnabled = (value & 0x40) != 0;
				UpdateEnabled   = (value & 0x80) != 0;
				// Only the low two bits are taken, so any byte yields a priority value from 0 to
				// 3. Each assignment goes through its property setter, so each changed flag raises
				// its own change notification.
				TransmissionPriority = (TransmissionPriority) (value & 0x03);
			}
		}


		/// <summary>
		/// Adds a group address.
		/// </summary>
		/// <param name="clGroupAddress">The group address to add</param>
		public void AddGroupAddress(GroupAddress clGroupAddress)
		{
			AddGroupAddress(clGroupAddress, false);
		}


		/// <summary>
		/// Adds a group address.
		/// </summary>
		/// <param name="clGroupAddress">The group address to add</param>
		/// <param name="boSending">If the group address is the sending group address.</param>
		public void AddGroupAddress(GroupAddress clGroupAddress, bool boSending)
		{
			// Internal objects link only to internal group addresses and external objects only to
			// external ones; the message key names the side of the rejected address.
			if (Internal != clGroupAddress.Internal)
			{
				throw new ArgumentException(clGroupAddress.Internal ? "Message_CannotLinkGroupAddressInt" : "Message_CannotLinkGroupAddressExt");
			}
			if (m_aclGroupAddresses == null)
			{
				m_aclGroupAddresses = new ArrayList();
			}
			// Linking the same group address twice is rejected, so the list never holds
			// duplicates.
			if (m_aclGroupAddresses.Contains(clGroupAddress))
			{
				throw new ArgumentException();
			}
			// A group address of unknown length can link to any object; otherwise both lengths
			// must match exactly.
			if ((clGroupAddress.Length != CommunicationObjectLength.SizeUnknown) && (clGroupAddress.Length != this.Length))
			{
				throw new ArgumentException(string.Format(ResFactory.ResourceManager.GetString("Message_CannotLinkGroupAddressOfLength"), clGroupAddress.Length, this.Length));
			}
			if (boSending)
			{
				// The sending group address is kept at index 0; the property grid labels only that
				// entry as the sending association.
				m_aclGroupAddresses.Insert(0, clGroupAddress);
			}
			else
			{
				m_aclGroupAddresses.Add(clGroupAddress);
			}
			// The link is kept on both sides; the group address records this object after the list
			// has been updated.
			clGroupAddress.InternalAddCommunicationObject(this);

			if (m_clParent != null)
			{
				UndoManager clUndoManager = m_clParent.UndoManager;
				if ((clUndoManager != null) && (clUndoManager.Enabled))
				{
					clUndoManager.Add(new AddAssociationUndoUnit(this, clGroupAddress));
				}
				Root clTVRoot = m_clParent.Root;
				if ((clTVRoot != null) && (clTVRoot.Device != null))
				{
					clTVRoot.Device.CommunicationObjectPropertyChanged(this, "GroupAddresses", null, null, false);
					clTVRoot.Device.GroupAddressPropertyChanged(clGroupAddress, "CommunicationObjects", null, null, false);
				}
			}
		}


		/// <summary>
		/// Removes a group address.
		/// </summary>
		/// <param name="clGroupAddress">The group address to be removed</param>
		public void RemoveGroupAddress(GroupAddress clGroupAddress)
		{
			if (m_aclGroupAddresses == null)
			{
				return;
			}
			if (! m_aclGroupAddresses.Contains(clGroupAddress))
			{
				return;
			}

			// Index 0 holds the sending group address, which AddGroupAddress inserts at the front.
			// The position is recorded before removal so the undo unit can put the address back at
			// the front.
			bool boSending = (clGroupAddress == m_aclGroupAddresses[0]);
			m_aclGroupAddresses.Remove(clGroupAddress);
			clGroupAddress.InternalRemoveCommunicationObject(this);

			if (m_clParent != null)
			{
				UndoManager clUndoManager = m_clParent.UndoManager;
				if ((clUndoManager != null) && (clUndoManager.Enabled))
				{
					clUndoManager.Add(new DeleteAssociationUndoUnit(this, clGroupAddress, boSending));
				}
				Root clTVRoot = m_clParent.Root;
				if ((clTVRoot != null) && (clTVRoot.Device != null))
				{
					clTVRoot.Device.CommunicationObjectPropertyChanged(this, "GroupAddresses", null, null, false);
					clTVRoot.Device.GroupAddressPropertyChanged(clGroupAddress, "CommunicationObjects", null, null, false);
				}
			}
		}


		/// <summary>
		/// Removes all group addresses.
		/// </summary>
		public void RemoveAllGroupAddresses()
		{
			if (m_aclGroupAddresses == null)
			{
				return;
			}

			while (m_aclGroupAddresses.Count > 0)
			{
				// Always takes index 0, since each removal shifts the list down; every removal
				// records its own undo unit and notifications.
				RemoveGroupAddress ((GroupAddress) m_aclGroupAddresses[0]);
			}
		}


		/// <summary>
		/// Reports a property change to the parent root element.
		/// Call this to notify all devices on a change of a property.
		/// </summary>
		/// <param name="strProperty">The name of the property</param>
		/// <param name="clOldValue">The old property value (may be null)</param>
		/// <param name="clNewValue">The new property value (may be null)</param>
		protected void PropertyChanged(string strProperty, Object clOldValue, Object clNewValue)
		{
			// Assumes a parent is set; an object without one throws here on any property change.
			Root clTVRoot = m_clParent.Root;
			if ((clTVRoot != null) && (clTVRoot.Device != null))
			{
				clTVRoot.Device.CommunicationObjectPropertyChanged(this, strProperty, clOldValue, clNewValue, true);
			}
		}


		/// <summary>
		/// Gets the length from a datapoint type.
		/// </summary>
		/// <param name="swDPType">The datapoint type</param>
		/// <returns>The communication object length</returns>
		private static CommunicationObjectLength LengthFromDatapointType (Int16 swDPType)
		{
			// Datapoint types map only to the hex-format length values. Any type not listed
			// throws, including from the constructor and deserialization.
			switch (swDPType)
			{
				case 1:
					return CommunicationObjectLength.Size1Bit;
				case 2:
					return CommunicationObjectLength.Size2Bit;
				case 3:
					return CommunicationObjectLength.Size4Bit;
				case 4:
				case 5:
				case 6:
				case 18:
				case 20:
					return CommunicationObjectLength.Size1Byte;
				case 7:
				case 8:
				case 9:
					return CommunicationObjectLength.Size2Byte;
				case 10:
				case 11:
					return CommunicationObjectLength.Size3Byte;
				case 12:
				case 13:
				case 14:
				case 15:
					return CommunicationObjectLength.Size4Byte;
				case 16:
					return CommunicationObjectLength.Size14Byte;
				default:
					throw new ArgumentException();
			}
		}


		/// <summary>
		/// Initializes the instance using values previously stored into a SerializationInfo instance.
		/// </summary>
		/// <param name="clInfo">The SerializationInfo containing the instance data</param>
		/// <param name="clContext">The StreamingContext</param>
		protected CommunicationObject (SerializationInfo clInfo, StreamingContext clContext)
		{
			if (clInfo == null)
			{
				throw new ArgumentNullException();
			}
			m_strName = clInfo.GetString("Name");
			m_boInternal = clInfo.GetBoolean("Internal");
			m_strDisplayName = clInfo.GetString("DisplayName");
			m_strDisplayFunction = clInfo.GetString("DisplayFunction");
			m_swDPType = clInfo.GetInt16("DPType");
			
			// Objects with a datapoint type get their length from it again and store only the
			// subtype; the others store the length byte directly. GetObjectData writes the same
			// split.
			if (m_swDPType > 0)
			{
				m_enLength = LengthFromDatapointType(m_swDPType);
				m_swDPSubType = clInfo.GetInt16("DPSubType");
			}
			else
			{
				m_enLength = (CommunicationObjectLength) clInfo.GetByte("Length");
				m_swDPSubType = -1;
			}
			m_boCommunicationEnabled = clInfo.GetBoolean("CommunicationEnabled");
			m_boReadEnabled         = clInfo.GetBoolean("ReadEnabled");
			m_boWriteEnabled        = clInfo.GetBoolean("WriteEnabled");
			m_boTransmissionEnabled = clInfo.GetBoolean("TransmissionEnabled");
			m_boUpdateEnabled       = clInfo.GetBoolean("UpdateEnabled");

			// Streams written before the priority was stored lack it and come back with low
			// priority.
			try
			{
				m_enTransmissionPriority = (TransmissionPriority) clInfo.GetByte("TransmissionPriority");
			}
			catch (SerializationException)
			{
				m_enTransmissionPriority = TransmissionPriority.Low;
			}
			
			DeserializationContext clDecontext = clContext.Context as DeserializationContext;
			// Default flags are read only from version 2 streams or later; older streams leave
			// them false, so ShouldSerialize compares against false.
			if ((clDecontext != null) && (clDecontext.SerializeVersion >= 2))
			{
				m_boDefaultReadEnabled         = clInfo.GetBoolean("DefaultReadEnabled");
				m_boDefaultWriteEnabled        = clInfo.GetBoolean("DefaultWriteEnabled");
				m_boDefaultTransmissionEnabled = clInfo.GetBoolean("DefaultTransmissionEnabled");
				m_boDefaultUpdateEnabled       = clInfo.GetBoolean("DefaultUpdateEnabled");
			}

			m_clDeserializedAssociations = null;
			if (clDecontext != null)
			{
				// Undo always restores links; import and merge restore them only when internal
				// group addresses are included. By C# precedence the && binds only to the
				// import/merge part.
				if ((clDecontext.Type == DeserializationType.Undo) || ((clDecontext.Type == DeserializationType.Import) || (clDecontext.Type == DeserializationType.Merge)) && clDecontext.ImportOptions.WithInternalGroupAddresses)
				{
					try
					{
						// A stream written without group addresses leaves the associations null
						// instead of failing the load.
						m_clDeserializedAssociations = (ArrayList) clInfo.GetValue("GroupAddresses", typeof(ArrayList));
					}
					catch (SerializationException)
					{
					}
				}
			}
			// The context is kept only when there are links to restore in OnDeserialization.
			if (m_clDeserializedAssociations != null)
			{
				m_clDeserializationContext = clDecontext;
			}
		}


		/// <summary>
		/// Populates a SerializationInfo with the data needed to serialize this instance.
		/// </summary>
		/// <param name="clInfo">The SerializationInfo to fill with data</param>
		/// <param name="clContext">The StreamingContext</param>
		void ISerializable.GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			clInfo.AddValue("Name", m_strName);
			clInfo.AddValue("Internal", m_boInternal);
			clInfo.AddValue("DisplayName", m_strDisplayName);
			clInfo.AddValue("DisplayFunction", m_strDisplayFunction);
			clInfo.AddValue("DPType", m_swDPType);
			if (m_swDPType > 0)
			{
				clInfo.AddValue("DPSubType", m_swDPSubType);
			}
			else
			{
				clInfo.AddValue("Length", (byte) m_enLength);
			}
			clInfo.AddValue("CommunicationEnabled", m_boCommunicationEnabled);
			clInfo.AddValue("ReadEnabled", m_boReadEnabled);
			clInfo.AddValue("WriteEnabled", m_boWriteEnabled);
			clInfo.AddValue("TransmissionEnabled", m_boTransmissionEnabled);
			clInfo.AddValue("UpdateEnabled", m_boUpdateEnabled);
			clInfo.AddValue("TransmissionPriority", (byte) m_enTransmissionPriority);

			clInfo.AddValue("DefaultReadEnabled", m_boDefaultReadEnabled);
			clInfo.AddValue("DefaultWriteEnabled", m_boDefaultWriteEnabled);
			clInfo.AddValue("DefaultTransmissionEnabled", m_boDefaultTransmissionEnabled);
			clInfo.AddValue("DefaultUpdateEnabled", m_boDefaultUpdateEnabled);

			// On export, links are written only if internal group addresses are included; with no
			// context the links are always written; any other context writes no GroupAddresses
			// entry at all.
			if (clContext.Context is Device.ExportOptions)
			{
				Device.ExportOptions clExportOptions = (Device.ExportOptions)clContext.Context;
				clInfo.AddValue("GroupAddresses", clExportOptions.WithInternalGroupAddresses ? m_aclGroupAddresses : null);
			}
			else if (clContext.Context == null)
			{
				clInfo.AddValue("GroupAddresses", m_aclGroupAddresses);
			}
		}


		/// <summary>
		/// Called when deserialization has completed.
		/// </summary>
		/// <param name="sender">The sender</param>
		public void OnDeserialization(Object sender)
		{
			if (m_clDeserializedAssociations != null)
			{
				foreach (GroupAddress clGroupAddress in m_clDeserializedAssociations)
				{
					GroupAddress clLocalGroupAddress = null;
					// On merge, each link is mapped onto the target device's internal group
					// address with the same complete address, which is created from the incoming
					// name and description if none exists.
					if (m_clDeserializationContext.Type == DeserializationType.Merge)
					{
						Device clDevice = m_clDeserializationContext.Device;
						clLocalGroupAddress = clDevice.FindInternalGroupAddress(clGroupAddress.CompleteAddress);
						if (clLocalGroupAddress == null)
						{
							clLocalGroupAddress = new GroupAddress(clGroupAddress.CompleteAddress, true);
							clLocalGroupAddress.Name = clGroupAddress.Name;
							clLocalGroupAddress.Description = clGroupAddress.Description;
							clDevice.InternalGroupAddresses.Add(clLocalGroupAddress);
						}
					}
					else
					{
						clLocalGroupAddress = clGroupAddress;
						ImportExportData clImportData = m_clDeserializationContext.ImportData;
						if (clImportData != null)
						{
							clImportData.EnsureGroupAddressInTree(clLocalGroupAddress);
						}
					}
					// A link that fails (wrong length, duplicate, internal/external mismatch) is
					// recorded as a non-fatal error so the rest still load.
					try
					{
						this.AddGroupAddress(clLocalGroupAddress);
					}
					catch (Exception ex)
					{
						m_clDeserializationContext.AddNonFatalException(ex);
					}
				}
			}
			// Cleared so a second callback does not link the addresses again.
			m_clDeserializedAssociations = null;
			m_clDeserializationContext = null;
		}


		/// <summary>
		/// Sets the parent element.
		/// Called by the undo/redo operations.
		/// </summary>
		/// <param name="clElement">The new parent element</param>
		internal void InternalSetParent(Element clElement)
		{
			m_clParent = clElement;
		}


		/// <summary>
		/// Replaces the external group address which is assigned at the specified position.
		/// </summary>
		/// <param name="sdwIndex">The index position of the current external group address</param>
		/// <param name="clGroupAddress">The new external group address</param>
		internal void ReplaceExternalGroupAddress(int sdwIndex, GroupAddress clGroupAddress)
		{
			// Swaps the address at the same position, which keeps the sending slot. No undo unit,
			// notification or length check is done here.
			GroupAddress clOldGroupAddress = (GroupAddress) m_aclGroupAddresses[sdwIndex];
			m_aclGroupAddresses[sdwIndex] = clGroupAddress;
			clOldGroupAddress.InternalRemoveCommunicationObject(this);
			clGroupAddress.InternalAddCommunicationObject(this);
		}


		/// <summary>Do not serialize enable read property if it has the default value.</summary>
		/// <returns>If the property should be serialized.</returns>
		private bool ShouldSerializeReadEnabled()
		{
			// Lets the designer skip and bold the flag only when it differs from its per-instance
			// default.
			return m_boReadEnabled != m_boDefaultReadEnabled;
		}


		/// <summary>Do not serialize enable write property if it has the default value.</summary>
		/// <returns>If the property should be serialized.</returns>
		private bool ShouldSerializeWriteEnabled()
		{
			return m_boWriteEnabled != m_boDefaultWriteEnabled;
		}


		/// <summary>Do not serialize enable transmission property if it has the default value.</summary>
		/// <returns>If the property should be serialized.</returns>
		private bool ShouldSerializeTransmissionEnabled()
		{
			return m_boTransmissionEnabled != m_boDefaultTransmissionEnabled;
		}


		/// <summary>Do not serialize enable update property if it has the default value.</summary>
		/// <returns>If the property should be serialized.</returns>
		private bool ShouldSerializeUpdateEnabled()
		{
			return m_boUpdateEnabled != m_boDefaultUpdateEnabled;
		}


		#region IPropertyBrowser implementation

		
		/// <summary>
		/// Gets additional attributes for a given property.
		/// </summary>
		/// <param name="clDescr">A PropertyDescriptor</param>
		/// <returns>An array of Attribute objects</returns>
		protected Attribute[] GetAdditionalAttributes(PropertyDescriptor clDescr)
		{
			// The flag defaults differ per instance, so they are added at runtime instead of
			// through static attributes.
			Attribute clAttr = null;
			if (clDescr.Name == "ReadEnabled")
			{
				clAttr = new DefaultValueAttribute(m_boDefaultReadEnabled);
			}
			else if (clDescr.Name == "WriteEnabled")
			{
				clAttr = new DefaultValueAttribute(m_boDefaultWriteEnabled);
			}
			else if (clDescr.Name == "TransmissionEnabled")
			{
				clAttr = new DefaultValueAttribute(m_boDefaultTransmissionEnabled);
			}
			else if (clDescr.Name == "UpdateEnabled")
			{
				clAttr = new DefaultValueAttribute(m_boDefaultUpdateEnabled);
			}
			if (clAttr == null)
			{
				return null;
			}
			else
			{
				return new Attribute[]{clAttr};
			}
		}


		/// <summary>
		/// Adds the property descriptors to the collection that describe their associations.
		/// </summary>
		/// <param name="props">the collection to add the descriptors to</param>
		/// <param name="attributes">the attributes to use for the new descriptors, if any</param>
		private void AddAssociationPropertyDescriptors(PropertyDescriptorCollection props, Attribute[] attributes)
		{
			if (m_aclGroupAddresses != null)
			{
				for (int i = 0; i < m_aclGroupAddresses.Count; i++)
				{
					GroupAddress clGroupAddress = (GroupAddress) m_aclGroupAddresses[i];
					// Each linked address becomes a grid row named by its index, ordered after all
					// regular properties from 1000 on.
					string strName = string.Format("GroupAddress[{0}]", i); 

					Attribute[] aclAttr = new Attribute[]{new LocalizedTextAttribute((string) null, "3|PropCategory_GroupAdresses"),
															 new DisplayOrderAttribute(1000 + i)};

					ElementPropertyDescriptor clDescr = new ElementPropertyDescriptor(strName, aclAttr);
					// Only the first row, the sending address, gets a label.
					clDescr.OverrideDisplayName(i == 0 ? ResFactory.ResourceManager.GetString("ElementCommunicationObject_SendingAssociation") : "");
					clDescr.SetComponentType(typeof(CommunicationObject));
					clDescr.SetPropertyType(typeof(GroupAddress));
					props.Add(clDescr);
				}
			}
		}


		/// <summary>
		/// Returns a TypeConverter for this object. 
		/// </summary>
		/// <returns>The converter to be used</returns>
		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}


		/// <summary>
		/// Returns the events for this instance using the specified attribute array as a filter. 
		/// </summary>
		/// <param name="attributes">the attributes to use for filtering</param>
		/// <returns>A collection of events</returns>
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}


		/// <summary>
		/// Returns the events for this instance. 
		/// </summary>
		/// <returns>A collection of events</returns> 
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}


		/// <summary>
		/// Returns the component name of this instance. 
		/// </summary>
		/// <returns>The name of the component</returns>
		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}


		/// <summary>
		/// Returns an object that contains the property described by the specified property descriptor. 
		/// </summary>
		/// <param name="pd">Ignored</param>
		/// <returns>"this"</returns>
		Object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}


		/// <summary>
		/// Returns the attributes for this object. 
		/// </summary>
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}


		/// <summary>
		/// Returns a collection of PropertyDescriptors for this object using the specified array of attributes as a filter. 
		/// </summary>
		/// <param name="attributes">the attributes to use for filtering</param>
		/// <returns>An arry of PropertyDescriptor objects</returns>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, attributes, true);
			PropertyDescriptorCollection newProps = new PropertyDescriptorCollection(null);

			foreach (PropertyDescriptor prop in props)
			{
				Attribute[] additional = GetAdditionalAttributes(prop);
				ElementPropertyDescriptor cs = additional == null ? new ElementPropertyDescriptor(prop) : new ElementPropertyDescriptor(prop, additional);
				newProps.Add(cs);
			}
			AddAssociationPropertyDescriptors(newProps, attributes);
			// Rows are sorted by the comparer so the DisplayOrder values, not declaration order,
			// set the grid order.
			return newProps.Sort(new ElementPropertyComparer());
		}


		/// <summary>
		/// Returns the properties for this instance. 
		/// </summary>
		/// <returns>A collection of PropertyDescriptor objects</returns>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, true);
			PropertyDescriptorCollection newProps = new PropertyDescriptorCollection(null);

			foreach (PropertyDescriptor prop in props)
			{
				Attribute[] additional = GetAdditionalAttributes(prop);
				ElementPropertyDescriptor cs = additional == null ? new ElementPropertyDescriptor(prop) : new ElementPropertyDescriptor(prop, additional);
				newProps.Add(cs);
			}		
			AddAssociationPropertyDescriptors(newProps, null);
			return newProps.Sort(new ElementPropertyComparer());
		}


		/// <summary>
		/// Returns an editor of the specified type for this instance. 
		/// </summary>
		/// <param name="editorBaseType">The base type of the editor</param>
		/// <returns>The editor, or null if none is found</returns>
		Object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}


		/// <summary>
		/// Returns the default property for this instance. 
		/// </summary>
		/// <returns>The default property, or null if there is none</returns>
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}


		/// <summary>
		/// Returns the default event for this instance. 
		/// </summary>
		/// <returns>The default event, or null if there is none</returns>
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}


		/// <summary>
		/// Returns the name of the class for this instance. 
		/// </summary>
		/// <returns>The name of the class</returns>
		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}
		#endregion


		/// <summary>The parent element</summary>
		private Element m_clParent;
		/// <summary>The name of the communication object</summary>
		private string m_strName;
		/// <summary>The customized display name</summary>
		internal string m_strDisplayName;
		/// <summary>The customized display function</summary>
		internal string m_strDisplayFunction;
		/// <summary>If the communication object is sent to the bus in case of a change</summary>
		private bool m_boCommunicationEnabled;
		/// <summary>Read flag</summary>
		private bool m_boReadEnabled;
		/// <summary>Write flag</summary>
		private bool m_boWriteEnabled;
		/// <summary>Transmission flag</summary>
		private bool m_boTransmissionEnabled;
		/// <summary>Update flag</summary>
		private bool m_boUpdateEnabled;
		/// <summary>Default read flag</summary>
		private bool m_boDefaultReadEnabled;
		/// <summary>Default write flag</summary>
		internal bool m_boDefaultWriteEnabled;
		/// <summary>Default transmission flag</summary>
		internal bool m_boDefaultTransmissionEnabled;
		/// <summary>Default update flag</summary>
		private bool m_boDefaultUpdateEnabled;
		/// <summary>The length of the communication object</summary>
		private CommunicationObjectLength m_enLength;
		/// <summary>The ETS datapoint type</summary>
		private Int16 m_swDPType;
		/// <summary>The ETS datapoint subtype</summary>
		private Int16 m_swDPSubType;
		/// <summary>The object index</summary>
		private Int16 m_swObjectIndex;
		/// <summary>The linked group addresses</summary>
		private ArrayList m_aclGroupAddresses;
		/// <summary>The transmission priority</summary>
		private TransmissionPriority m_enTransmissionPriority;
		/// <summary>If the communication object is an 'internal' communication object</summary>
		private bool m_boInternal;
		/// <summary>The group addresses read during deserialization</summary>
		private ArrayList m_clDeserializedAssociations;
		/// <summary>The context of the current deserialization</summary>
		private DeserializationContext m_clDeserializationContext;
	}
}

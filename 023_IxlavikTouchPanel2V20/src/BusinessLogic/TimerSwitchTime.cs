/*
 * Holds one switching point of a timer channel: a time of day, a set of weekdays and one value
 * whose meaning depends on the parent TimerChannel's Function and ValueType. Every setter compares
 * the new value with the stored one and raises PropertyChanged with the old and new value only
 * when they differ. The unsigned, signed and float setters first narrow a range through
 * InitValueRange for the parent's data type. CreateImage writes the caption, one value slot, the
 * switch time and the weekdays into the RAM image; LoadFromImage reads them back in the same order
 * and converts the value slot for the channel type. IsPropertyVisible and
 * InitElementPropertyDescriptor shape the property view, and Check reports values outside their
 * range.
 */
using System;

using System.Diagnostics;




using System.ComponentModel;

using System.Runtime.Serialization;

using Ixlavik.TouchPanel2V20.ResourceFactory;


namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Aktion der Zeitfunkofn
	/// </summary>
	[Serializable]
	[UIImage(UIElementImageIndex.TimerSwitchTime)]
	[LocalizedText("ElementClass_TimerSwitchTime")]
	public class TimerSwitchTime : FunctionElement
	{
		#region Private Data Members

		/// <summary>
		/// Wert des Switch-Telegramms
		/// </summary>
		private TimerValueSwitch m_enValueSwitch;

		/// <summary>
		/// Wert des Unsigned-Telegramms
		/// </summary>
		private uint m_dwValueUnsigned;

		/// <summary>
		/// Wert des Signed-Telegramms
		/// </summary>
		private int m_sdwValueSigned;

		/// <summary>
		/// Wert des Float-Telegramms
		/// </summary>
		private float m_flValueFloat;

		/// <summary>
		/// Neue Szene des Szenen-Telegramms
		/// </summary>
		private byte	m_bValueNewScene;

		/// <summary>
		/// Modus des Thermostat-Telegramms
		/// </summary>
		private StartUpMode	m_enValueThermostatMode;

		/// <summary>
		/// Startzeit
		/// </summary>
		private TimeSpan m_clSwitchTime;

		/// <summary>
		/// Wochentage
		/// </summary>
		private WeekDay m_stWeekDay;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gibt den Wert des Switch-Telegramms an
		/// </summary>
		[LocalizedText ("ElementTimerSwitchTime_ValueSwitch", "2|PropCategory_Function")]
		[DefaultValue (TimerValueSwitch.OffUp)]
		[DisplayOrder(110)]
		public TimerValueSwitch ValueSwitch
		{
			get
			{
				return m_enValueSwitch;
			}
			set
			{
				// object.Equals boxes both enum values and compares them by value, so assigning
				// the current value raises no PropertyChanged.
				if (!object.Equals (value, m_enValueSwitch))
				{
					TimerValueSwitch enOld = m_enValueSwitch;
					m_enValueSwitch = value;
					PropertyChanged("ValueSwitch", enOld, m_enValueSwitch);
				}
			}
		}

		/// <summary>
		/// Gibt den Wert des Unsigned-Telegramms an
		/// </summary>
		[DisplayOrder(200)]
		[Range(uint.MinValue, uint.MaxValue)]
		[LocalizedText ("ElementTimerSwitchTime_ValueUnsigned", "2|PropCategory_Function")]
		public uint ValueUnsigned
		{
			get
			{
				return m_dwValueUnsigned;
			}
			set
			{
				// Starts from the full uint range and lets InitValueRange narrow it to the
				// parent's value type. For example, DPT_5_00x in percent gives 0..100, so 150 is
				// reported.
				RangeAttribute clRange = new RangeAttribute(uint.MinValue, uint.MaxValue);
				InitValueRange(clRange);

				// This only reports the problem; if ReportPropertyOutOfRange returns, the value is
				// still stored below.
				if (value < (uint)clRange.MinValue || value > (uint)clRange.MaxValue)
					ReportPropertyOutOfRange("ValueUnsigned", value);
				
				if (!object.Equals (value, m_dwValueUnsigned))
				{
					uint dwOld = m_dwValueUnsigned;
					m_dwValueUnsigned = value;
					PropertyChanged("ValueUnsigned", dwOld, m_dwValueUnsigned);
				}
			}
		}
     
		/// <summary>
		/// Gibt den Wert des Signed-Telegramms an
		/// </summary>
		[Range(int.MinValue, int.MaxValue)]
		[LocalizedText ("ElementTimerSwitchTime_ValueSigned", "2|PropCategory_Function")]
		[DefaultValue(0)]
		[DisplayOrder(200)]
		public int ValueSigned
		{
			get
			{
				return m_sdwValueSigned;
			}
			set
			{
				// Narrowed in the same way as ValueUnsigned; DPT_6_010, for example, gives
				// -128..127.
				RangeAttribute clRange = new RangeAttribute(int.MinValue, int.MaxValue);
				InitValueRange(clRange);

				if (value < (int)clRange.MinValue || value > (int)clRange.MaxValue)
					ReportPropertyOutOfRange("ValueSigned", value);
				
				if (!object.Equals (value, m_sdwValueSigned))
				{
					int sdwOld = m_sdwValueSigned;
					m_sdwValueSigned = value;
					PropertyChanged("ValueSigned", sdwOld, m_sdwValueSigned);
				}
			}
		}

		/// <summary>
		/// Gibt den Wert des Float-Telegrams an
		/// </summary>
		[DisplayOrder(200)]
		[LocalizedText ("ElementTimerSwitchTime_ValueFloat", "2|PropCategory_Function")]
		[DefaultValue(0.0f)]
		public float ValueFloat
		{
			get
			{
				return m_flValueFloat;
			}
			set
			{
				// DPT_9_xxx narrows this to -671088.64..670760.96, while DPT_14_xxx keeps the full
				// float range.
				RangeAttribute clRange = new RangeAttribute(float.MinValue, float.MaxValue);
				InitValueRange(clRange);

				if (value < (float)clRange.MinValue || value > (float)clRange.MaxValue)
					ReportPropertyOutOfRange("ValueFloat", value);

				if (!object.Equals (value, m_flValueFloat)) 
				{
					float flOld = m_flValueFloat;
					m_flValueFloat = value;
					PropertyChanged("ValueFloat", flOld, m_flValueFloat);
				}
			}
		}

		/// <summary>
		/// Gibt die Szene an, auf die geschaltet wird
		/// </summary>
		[LocalizedText ("ElementTimerSwitchTime_ValueScene", "2|PropCategory_Function")]
		[DefaultValue((byte)1)]
		[DisplayOrder(200)]
		[Range((byte)1, (byte)64)]
		public byte	ValueNewScene
		{
			get
			{
				return m_bValueNewScene;
			}
			set
			{
				// The scene range 1..64 is checked with constants that match the Range attribute,
				// not through InitValueRange.
				if (value < 1 || value > 64)
					ReportPropertyOutOfRange("ValueNewScene", value);

				if (!object.Equals (value, m_bValueNewScene)) 
				{
					byte bOld = m_bValueNewScene;
					m_bValueNewScene = value;
					PropertyChanged("ValueNewScene", bOld, m_bValueNewScene);
				}
			}
		}

		/// <summary>
		/// Gibt den Thermostat-Modus an, der eingestellt wird
		/// </summary>		
		[LocalizedText ("ElementTimerSwitchTime_ValueThermostatMode", "2|PropCategory_Function")]
		[DefaultValue (StartUpMode.Present)]
		[DisplayOrder(200)]
		public StartUpMode	ValueThermostatMode
		{
			get
			{
				return m_enValueThermostatMode;
			}
			set
			{
				if (!object.Equals (value, m_enValueThermostatMode)) 
				{
					StartUpMode enOld = m_enValueThermostatMode;
					m_enValueThermostatMode = value;
					PropertyChanged("ValueThermostatMode", enOld, m_enValueThermostatMode);
				}
			}
		}

		/// <summary>
		/// Gibt die Zeit des Zeitschaltpunktes an
		/// </summary>
		[DisplayOrder(300)]
		[LocalizedText ("ElementTimerSwitchTime_SwitchTime", "2|PropCategory_Function")]
		public TimeSpan SwitchTime 
		{
			get
			{
				return m_clSwitchTime;
			}
			set
			{
				// Accepts a time of day from zero up to, but not including, one day. 23:59:59
				// passes; 24:00:00 (TotalDays 1.0) and negative spans are reported.
				if ((value.TotalDays < 0.0 ) || (value.TotalDays >= 1.0))
					ReportPropertyOutOfRange ("SwitchTime", value);

				if (!object.Equals (value, m_clSwitchTime)) 
				{
					TimeSpan clOld = m_clSwitchTime;
					m_clSwitchTime = value;
					PropertyChanged("SwitchTime", clOld, m_clSwitchTime);
				}
			}
		}

		/// <summary>
		/// Gibt an, auf welche Wochentage sich dieser Aktion bezueht
		/// </summary>
		[DisplayOrder(400)]
		[LocalizedText ("ElementTimerSwitchTime_WeekDay", "2|PropCategory_Function")]
		public WeekDay WeekDay
		{
			get
			{
				return m_stWeekDay;
			}
			set
			{
				if (!object.Equals (value, m_stWeekDay)) 
				{
					WeekDay stOld = m_stWeekDay;
					m_stWeekDay = value;
					PropertyChanged("WeekDay", stOld, m_stWeekDay);
				}
			}
		}
		#endregion

		#region Overrides / orverridable methods

		/// <summary>
		/// Initialisiert den Anzeigetext neu
		/// </summary>
		public override void InitializeCaption()
		{
			// If the root, the device or its text resource manager is missing, Caption is left
			// unchanged, so calling this on an unattached element does nothing.
			Root clParent = Root;
			if (clParent == null)
				return;

			if (clParent.Device == null)
				return;

			TextResourceManager clResourceManager = clParent.Device.TextResourceManager;
			if (clResourceManager == null)
				return;

			// Builds the standard caption with global uniqueness, and the text reference returned
			// by FindOrAddTextResource becomes the Caption.
			string sTemp = GetStdCaption(clResourceManager, Element.UniquenessRule.Global);
			Caption = clResourceManager.FindOrAddTextResource(sTemp);

		}


		/// <summary>
		/// Prueft, ob eine Property sichtbar ist
		/// </summary>
		/// <param name="prop">Property, die geprueft wird</param>
		/// <returns>true, wenn Property sichtbar ist</returns>
		protected override bool IsPropertyVisible(PropertyDescriptor prop)
		{
			// A property the base class hides stays hidden, whatever the channel settings are.
			if (!base.IsPropertyVisible (prop))
				return false;

			if (prop.Name == "ValueSwitch")
			{
				// Parent must be a TimerChannel, otherwise the cast throws InvalidCastException.
				// Each branch checks Function, so only the value field that fits the channel's
				// current function is shown.
				TimerChannel clChannelParent = (TimerChannel)Parent;
				return (clChannelParent.Function == TimeChannelFunc.Switch);
			}
			else if (prop.Name == "ValueUnsigned" || prop.Name == "ValueSigned" || prop.Name == "ValueFloat")
			{
				TimerChannel clChannelParent = (TimerChannel)Parent;
				if (clChannelParent.Function != TimeChannelFunc.Value)
					return false;

				// Each numeric property matches a group of ValueTypes. These are the same groups
				// used by CreateImage, LoadFromImage and InitValueRange; for example, DPT_7_001
				// shows only ValueUnsigned.
				if (prop.Name == "ValueUnsigned")
				{
					return (clChannelParent.ValueType == DataPointTypeValueView.DPT_5_00x ||
						    clChannelParent.ValueType == DataPointTypeValueView.DPT_5_010 ||
						    clChannelParent.ValueType == DataPointTypeValueView.DPT_7_001 ||
						    clChannelParent.ValueType == DataPointTypeValueView.DPT_12_001);
				}
				else if (prop.Name == "ValueSigned")
				{
					return (clChannelParent.ValueType == DataPointTypeValueView.DPT_6_010 ||
						clChannelParent.ValueType == DataPointTypeValueView.DPT_8_001 ||
						clChannelParent.ValueType == DataPointTypeValueView.DPT_13_001);
				}
				else if (prop.Name == "ValueFloat")
				{
					return (clChannelParent.ValueType == DataPointTypeValueView.DPT_9_xxx ||
						clChannelParent.ValueType == DataPointTypeValueView.DPT_14_xxx);
				}

			}
			else if (prop.Name == "ValueNewScene")
			{
				TimerChannel clChannelParent = (TimerChannel)Parent;
				if (clChannelParent.Function != TimeChannelFunc.Scene)
					return false;

				// NewConcept is the fallback when Root or GeneralSettings is missing, and the
				// scene number is shown only under NewConcept.
				ScenePhilosophy enPhilosophy = ScenePhilosophy.NewConcept;
				if(Root != null)
					if(Root.GeneralSettings != null)
						enPhilosophy = Root.GeneralSettings.ScenePhilosophy;

				return (enPhilosophy == ScenePhilosophy.NewConcept);
			}
			else if (prop.Name == "ValueThermostatMode")
			{
				TimerChannel clChannelParent = (TimerChannel)Parent;
				return (clChannelParent.Function == TimeChannelFunc.ThermostatMode);			

			}
			// Properties not named above, such as SwitchTime and WeekDay, are visible whenever the
			// base class allows it.
			return true;
		}

		/// <summary>
		/// Erstellt das RAM-Image
		/// </summary>
		/// <param name="ctxt">Info fuer Erstellung</param>
		public override void CreateImage(CreateImageContext ctxt)
		{
			InvalidateCommunicationObjectIndexes ();

			// The header returns the position of the size field, which PatchElementSize fills once
			// all data has been written. The writes in between must stay in the order that
			// LoadFromImage reads them.
			ushort usSizePos = ctxt.WriteElementHeader(0, ParamDesc.TimerSwitchTime);

			ctxt.WriteElementData(Caption);

			TimerChannel clChannelParent = (TimerChannel)Parent;
			switch (clChannelParent.Function)
			{
			case TimeChannelFunc.Switch:
				ctxt.WriteElementData((uint)ValueSwitch);
				break;

			case TimeChannelFunc.Value:
				switch (clChannelParent.ValueType)
				{
				case DataPointTypeValueView.DPT_5_00x:
					uint dwValue;
					// A ValueSubType of 0 means percent; any other subtype is treated as an angle.
					// Math.Round rounds halves to even: 50 % gives 127.5, which becomes 128, and
					// 90 degrees gives 63.75, which becomes 64.
					if ((byte)clChannelParent.ValueSubType == 0) // Prozent
					{
						// (uint) [ ( Prozent-Wert * 255 ) / 100 ]
						dwValue = (uint)Math.Round((double)ValueUnsigned * (double)255 / (double)100);
					}
					else // Winkel (Wertebereich: 0...360)
					{
						// (uint) [ ( Winkel-Wert * 255 ) / 360 ]
						dwValue = (uint)Math.Round((double)ValueUnsigned * (double)255 / (double)360);
					}
					// Clamps inputs above 100 % or 360 degrees; for example, 120 % gives 306 and
					// is written as 255.
					if (dwValue > 255)
						dwValue = 255;
					ctxt.WriteElementData(dwValue & 0xFF);
					break;

				case DataPointTypeValueView.DPT_5_010:
					// The masks keep only the low byte or word, so 300 under DPT_5_010 is written
					// as 44.
					ctxt.WriteElementData(ValueUnsigned & 0xFF);
					break;

				case DataPointTypeValueView.DPT_7_001:
					ctxt.WriteElementData(ValueUnsigned & 0xFFFF);
					break;

				case DataPointTypeValueView.DPT_12_001:
					ctxt.WriteElementData(ValueUnsigned);
					break;

				case DataPointTypeValueView.DPT_6_010:
					// Negative values are written in two's complement, so -2 becomes 0xFE;
					// LoadFromImage sign-extends it back through sbyte.
					ctxt.WriteElementData(((uint)ValueSigned) & 0xFF);
					break;

				case DataPointTypeValueView.DPT_8_001:
					ctxt.WriteElementData(((uint)ValueSigned) & 0xFFFF);
					break;

				case DataPointTypeValueView.DPT_13_001:
					ctxt.WriteElementData(ValueSigned);
					break;

				case DataPointTypeValueView.DPT_9_xxx:
					// Writes a zero ushort before the 16-bit encoded value. LoadFromImage reads
					// the whole slot as one dword and decodes only its low 16 bits.
					ctxt.WriteElementData((ushort)0);
					ctxt.WriteElementDataAsDpt9(ValueFloat);
					break;

				case DataPointTypeValueView.DPT_14_xxx:
					// Writes the float directly; LoadFromImage reads the same bits back as a
					// float.
					ctxt.WriteElementData(ValueFloat);
					break;
				}
				break;


			case TimeChannelFunc.Scene:

				ScenePhilosophy enPhilosophy = ScenePhilosophy.NewConcept;
				if(Root != null)
					if(Root.GeneralSettings != null)
						enPhilosophy = Root.GeneralSettings.ScenePhilosophy;

				// Under Obsolete the scene is stored zero-based, so scene 1 becomes 0 and scene 64
				// becomes 63. Under NewConcept the slot is 0 and ValueNewScene is not written.
				if(enPhilosophy == ScenePhilosophy.Obsolete)
					ctxt.WriteElementData((uint)(ValueNewScene - 1));
				else
					ctxt.WriteElementData((uint)0);

				break;

			case TimeChannelFunc.ThermostatMode:
				ctxt.WriteElementData((uint)ValueThermostatMode);
				break;

			}

			ctxt.WriteElementData(SwitchTime);
			ctxt.WriteElementData(WeekDay);

			// Must stay the last step, because the size is known only after all element data has
			// been written.
			ctxt.PatchElementSize(usSizePos);
		}

		/// <summary>
		/// Laedt die Daten aus dem RAM-Image in das BL-Element
		/// </summary>
		/// <param name="ctxt">Info fuer LOad</param>
		public override void LoadFromImage(LoadImageContext ctxt)
		{
			// Reads in the order CreateImage wrote: caption, value dword, switch time, weekdays.
			// The dword is always read, even when the switch below uses none of it, so the later
			// reads stay aligned.
			Caption = ctxt.ReadElementDataTextRef();
			uint dwData = ctxt.ReadElementDataDWord();

			// Decoding uses the parent's current Function and ValueType, so these must match the
			// settings that were in force when the image was written.
			TimerChannel clChannelParent = (TimerChannel)Parent;
			switch (clChannelParent.Function)
			{
			case TimeChannelFunc.Switch:
				// Zero becomes OffUp and any nonzero value becomes OnDown.
				ValueSwitch = (dwData == 0) ? TimerValueSwitch.OffUp : TimerValueSwitch.OnDown;
				break;

			case TimeChannelFunc.Value:
				switch (clChannelParent.ValueType)
				{
				case DataPointTypeValueView.DPT_5_00x:

					// Reverses the scaling in CreateImage: 128 in percent gives 50.2, stored as
					// 50, and 64 as an angle gives 90.35, stored as 90. The value passes through
					// the setter, so its range check and PropertyChanged apply.
					uint dwValue = dwData & 0xFF;
					
					if ((byte)clChannelParent.ValueSubType == 0) // Prozent
					{
						// Prozent-Wert = (uint) [ ( (uint)dwValue * 100 ) / 255 ]
						ValueUnsigned = (uint)Math.Round((double)dwValue * (double)100 / (double)255);
					}
					else // Winkel
					{
						// Winkel-Wert = (uint) [ ( (uint)dwValue * 360 ) / 255 ]
						ValueUnsigned = (uint)Math.Round((double)dwValue * (double)360 / (double)255);
					}
					break;

				case DataPointTypeValueView.DPT_5_010:
					ValueUnsigned = dwData & 0xFF;
					break;

				case DataPointTypeValueView.DPT_7_001:
					ValueUnsigned = dwData & 0xFFFF;
					break;

				case DataPointTypeValueView.DPT_12_001:
					ValueUnsigned = dwData;
					break;

				case DataPointTypeValueView.DPT_6_010:
					// The casts sign-extend the masked bits: 0xFE becomes -2, and under DPT_8_001
					// 0x8000 becomes -32768.
					ValueSigned = (sbyte)(dwData & 0xFF);
					break;

				case DataPointTypeValueView.DPT_8_001:
					ValueSigned = (Int16)(dwData & 0xFFFF);
					break;

				case DataPointTypeValueView.DPT_13_001:
					ValueSigned = (int)dwData;
					break;

				case DataPointTypeValueView.DPT_9_xxx:
					// Masken:
					int nMantisse = (ushort)dwData & 0x7ff;
					
					// Example: 0x87FF has bit 15 set, so the mantissa becomes 0x7FF − 0x800 = −1
					// and the exponent 0, which gives −0.01.
					if ((dwData & 0x00008000) != 0)
					{
						nMantisse -= 0x800;
					}
				
					// Bits 0–10 hold the low mantissa bits, bit 15 its sign and bits 11–14 the
					// exponent, giving 0.01 × mantissa × 2^exponent. Example: 0x0C1A has exponent
					// 1 and mantissa 0x41A = 1050, so 0.01 × 1050 × 2 = 21.0. The sign bit makes the
					// 12-bit mantissa a two's-complement value.
					int nExponent = ((ushort)dwData & 0x7800) >> 11;
				
					// Zahl kalkulieren
					ValueFloat = (float)((float) 0.01 * nMantisse * Math.Pow (2, nExponent));
					break;

				case DataPointTypeValueView.DPT_14_xxx:
					
					// convert bits to float
					float[] flFloatValue = new float[1];
					
					// The int is copied into a 4-byte unmanaged buffer and read back as a float.
					// This reinterprets the bits without numeric conversion, so 0x3F800000 gives
					// 1.0f. The buffer is freed before the value is stored.
					IntPtr unmanagedFloat = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);

					int[] iData = new int[1];
					iData[0] = (int) dwData;
					System.Runtime.InteropServices.Marshal.Copy(iData, 0, unmanagedFloat, 1);
					
					// then take the float
					System.Runtime.InteropServices.Marshal.Copy(unmanagedFloat, flFloatValue, 0, 1);
					System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedFloat);

					ValueFloat = flFloatValue[0];
					break;
				}
				break;


			case TimeChannelFunc.Scene:

				ScenePhilosophy enPhilosophy = ScenePhilosophy.NewConcept;
				if(Root != null)
					if(Root.GeneralSettings != null)
						enPhilosophy = Root.GeneralSettings.ScenePhilosophy;

				// Only Obsolete restores the scene from the slot (0 becomes 1); under NewConcept,
				// ValueNewScene keeps its current value.
				if(enPhilosophy == ScenePhilosophy.Obsolete)
					ValueNewScene = (byte)(dwData + 1);

				break;

			case TimeChannelFunc.ThermostatMode:
				// Assigns the field directly, so no PropertyChanged is raised, and the dword is
				// cast to the enum without any check.
				m_enValueThermostatMode = (StartUpMode)dwData;
				break;
			}

			// Both values go through their setters, so a time outside one day is reported there.
			SwitchTime = ctxt.ReadElementDataTimeSpan();
			WeekDay = ctxt.ReadElementDataWeekDay();
		}


		#endregion

		#region Other overridables


		/// <summary>
		/// Initialisiert einen Property Descriptor
		/// </summary>
		/// <param name="clDescr">Der zu initialisierende Descriptor</param>
		/// <remarks>In dieser Methode kann der Name einer Property und ihr Wertebereich geaendert werden</remarks>
		protected override void InitElementPropertyDescriptor(ElementPropertyDescriptor clDescr)
		{
			// Wertebereich erzeugen

			if(clDescr.Name == "ValueUnsigned")
			{
				// Reads the Range attribute from the descriptor, lets InitValueRange narrow that
				// same object in place, and adds its bounds to the display name, for example
				// "(0...100)" for DPT_5_00x in percent.
				RangeAttribute clRange = (RangeAttribute) clDescr.Attributes[typeof(RangeAttribute)];
				if(clRange != null)
				{
					InitValueRange(clRange);
					string sDisplayName = string.Format("{0} ({1}...{2})", clDescr.DisplayName, clRange.MinValue, clRange.MaxValue);
					clDescr.OverrideDisplayName(sDisplayName);
				}
			}
			else if(clDescr.Name == "ValueSigned")
			{
				RangeAttribute clRange = (RangeAttribute) clDescr.Attributes[typeof(RangeAttribute)];
				if(clRange != null)
				{
					InitValueRange(clRange);
					string sDisplayName = string.Format("{0} ({1}...{2})", clDescr.DisplayName, clRange.MinValue, clRange.MaxValue);
					clDescr.OverrideDisplayName(sDisplayName);

				}
			}
			else if(clDescr.Name == "ValueFloat")
			{
				// ValueFloat has no Range attribute, so a new range is built here before its
				// bounds are added to the name.
				RangeAttribute clRange = new RangeAttribute(float.MinValue, float.MaxValue);
				if(clRange != null)
				{
					InitValueRange(clRange);
					string sDisplayName = string.Format("{0} ({1}...{2})", clDescr.DisplayName, clRange.MinValue, clRange.MaxValue);
					clDescr.OverrideDisplayName(sDisplayName);
				}
			}

			// The base class runs after the display name has been overridden.
			base.InitElementPropertyDescriptor(clDescr);
		}

		/// <summary>
		/// Initialisiert einen Wertebereich
		/// </summary>
		/// <param name="clRange">Der Wertebereich, der initialisiert wird</param>
		private void InitValueRange(RangeAttribute clRange)
		{ 
			// Sets both bounds from the parent's ValueType as uint, int or float objects, matching
			// the casts the callers apply. For a ValueType not listed, the bounds stay as the
			// caller passed them.
			TimerChannel clChannelParent = (TimerChannel)Parent;
			switch (clChannelParent.ValueType)
			{
			case DataPointTypeValueView.DPT_5_00x:
				clRange.MinValue = 0u;

				if ((byte)clChannelParent.ValueSubType == 0) // Prozent
					clRange.MaxValue = 100u;
				else // winkel
					clRange.MaxValue = 360u;
				break;

			case DataPointTypeValueView.DPT_5_010:
				clRange.MinValue = 0u;
				clRange.MaxValue = 255u;
				break;

			case DataPointTypeValueView.DPT_7_001:
				clRange.MinValue = 0u;
				clRange.MaxValue = 0xFFFFu;
				break;

			case DataPointTypeValueView.DPT_12_001:
				clRange.MinValue = 0u;
				clRange.MaxValue = 0xFFFFFFFF;
				break;

			case DataPointTypeValueView.DPT_6_010:
				clRange.MinValue = (int)sbyte.MinValue;
				clRange.MaxValue = (int)sbyte.MaxValue;
				break;
			
			case DataPointTypeValueView.DPT_8_001:
				clRange.MinValue = (int)Int16.MinValue;
				clRange.MaxValue = (int)Int16.MaxValue;
				break;

			case DataPointTypeValueView.DPT_13_001:
				clRange.MinValue = int.MinValue;
				clRange.MaxValue = int.MaxValue;
				break;

			case DataPointTypeValueView.DPT_9_xxx:
				// These limits follow from the decoding in LoadFromImage: 0.01 × 2047 × 2^15 =
				// 670760.96 and 0.01 × −2048 × 2^15 = −671088.64.
				clRange.MinValue = -671088.64f;
				clRange.MaxValue = 670760.96f;
				break;

			case DataPointTypeValueView.DPT_14_xxx:
				clRange.MinValue = float.MinValue;
				clRange.MaxValue = float.MaxValue;
				break;
			}
		}

		#endregion

		/// <summary>
		/// Prueft den Elementinhalt auf Konsistenz
		/// </summary>
		/// <param name="clResult">Fehliste</param>
		/// <param name="enOptions">Usereinstellungen</param>
		public override void Check (ICheckResult clResult, Device.CheckOptions enOptions)
		{
			// The base checks run first; range checks are added only for channels whose Function
			// is Value.
			base.Check (clResult, enOptions);

			TimerChannel clChannelParent = (TimerChannel)Parent;

			if(clChannelParent.Function == TimeChannelFunc.Value)
			{

				try
				{
					// Verletzung der Wertebereigsgrenzen

					switch (clChannelParent.ValueType)
					{
					// Each group checks only the property that CreateImage writes for that
					// ValueType, so values left in the other numeric properties are not checked.
					case DataPointTypeValueView.DPT_5_010:
					case DataPointTypeValueView.DPT_7_001:
					case DataPointTypeValueView.DPT_12_001:
					case DataPointTypeValueView.DPT_5_00x:
						RangeAttribute clRange1 = new RangeAttribute(uint.MinValue, uint.MaxValue);
						InitValueRange (clRange1);
						if (ValueUnsigned < (uint)clRange1.MinValue || ValueUnsigned > (uint)clRange1.MaxValue) 
							ReportPropertyOutOfRange("ValueUnsigned", ValueUnsigned);
						break;

					case DataPointTypeValueView.DPT_6_010:
					case DataPointTypeValueView.DPT_8_001:
					case DataPointTypeValueView.DPT_13_001:
						RangeAttribute clRange2 = new RangeAttribute(int.MinValue, int.MaxValue);
						InitValueRange (clRange2);
						if (ValueSigned < (int) clRange2.MinValue || ValueSigned > (int) clRange2.MaxValue) 
							ReportPropertyOutOfRange("ValueSigned", ValueSigned);
						break;

					case DataPointTypeValueView.DPT_9_xxx:
					case DataPointTypeValueView.DPT_14_xxx:
						RangeAttribute clRange3 = new RangeAttribute(float.MinValue, float.MaxValue);
						InitValueRange (clRange3);
						if (ValueFloat < (float) clRange3.MinValue || ValueFloat > (float) clRange3.MaxValue) 
							ReportPropertyOutOfRange("ValueFloat", ValueFloat);		
						break;
					}
				}
				catch (ArgumentOutOfRangeException ex)
				{
					// Turns an ArgumentOutOfRangeException from the checks above into an Error
					// entry. The entry names the channel caption, the element caption and the
					// exception message.
					clResult.ReportError(CheckSeverity.Error, this, string.Format (ResFactory.ResourceManager.GetString ("Check_TimerValueOutOfRange"), clChannelParent.Root.Device.TextResourceManager.GetText (clChannelParent.Caption), clChannelParent.Root.Device.TextResourceManager.GetText (Caption), ex.Message));
				}
			}
		}

		#region Properties die vom Standard abweichen

		/// <summary>
		/// Entscheidet, ob die Property-Eigenschaften von SwitchTime serialisiert werden
		/// </summary>
		/// <returns>true, wenn die Elemente serialisiert werden</returns>
		private bool ShouldSerializeSwitchTime()
		{
			// Midnight (zero) counts as the default and is not serialized; ResetSwitchTime
			// restores it. The System.ComponentModel pattern finds these ShouldSerialize and Reset
			// methods by name, so their names must keep matching the property names.
			return (SwitchTime.TotalSeconds != 0);
		}

		/// <summary>
		/// Setzt die SwitchTime auf Default
		/// </summary>
		private void ResetSwitchTime()
		{
			SwitchTime = new TimeSpan(0, 0, 0);
		}

		/// <summary>
		/// Entscheidet, ob die Property-Eigenschaften von WeekDay serialisiert werden
		/// </summary>
		/// <returns>true, wenn die Elemente serialisiert werden</returns>
		private bool ShouldSerializeWeekDay()
		{
			// The default for weekdays is no day set, which matches what ResetWeekDay and the
			// constructor produce.
			return WeekDay.AnyDaySet;
		}

		/// <summary>
		/// Setzt die WeekDay auf Default
		/// </summary>
		private void ResetWeekDay()
		{
			WeekDay stWeekDayDefValue = new WeekDay();
			stWeekDayDefValue.SetNoDays();
			WeekDay = stWeekDayDefValue;
		}

		/// <summary>
		/// Entscheidet, ob die Property-Eigenschaften von ValueUnsigned serialisiert werden
		/// </summary>
		/// <returns>true, wenn die Elemente serialisiert werden</returns>
		private bool ShouldSerializeValueUnsigned()
		{
			// Zero counts as the default, matching ResetValueUnsigned.
			return (ValueUnsigned != 0);
		}

		/// <summary>
		/// Setzt die ValueUnsigned auf Default
		/// </summary>
		private void ResetValueUnsigned()
		{
			ValueUnsigned = 0;
		}

		#endregion

		#region Cunstructor and de-serialisation constructor
		/// <summary>
		/// Konstruktor: Werte wie ihre Default-Attribute, keine Wochentage
		/// </summary>
		public TimerSwitchTime()
		{
			// Matches the DefaultValue attributes. The numeric values and SwitchTime are not
			// assigned and start at zero, which the ShouldSerialize methods treat as default.
			m_enValueSwitch = TimerValueSwitch.OffUp;
			m_bValueNewScene = 1;
			m_enValueThermostatMode = StartUpMode.Present;
			m_stWeekDay.SetNoDays();
		}

		/// <summary>
		/// Konstruktor fuer SerializationInfo
		/// </summary>
		/// <param name="clInfo">SerializationInfo</param>
		/// <param name="clContext">StreamingContext</param>
		protected TimerSwitchTime(SerializationInfo  clInfo, StreamingContext clContext) :
			base(clInfo, clContext)
		{
		}

		#endregion
	}
}

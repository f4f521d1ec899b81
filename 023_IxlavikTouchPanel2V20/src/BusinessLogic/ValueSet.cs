using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// A ValueSet is a set of two or more buttons that are mutually exclusive and associated
	/// with a significant value (such as up / down or min / mid / max / auto). It can also be used
	/// to send a sequence of commands by giving the buttons mnemonic values in the range 0..255.
	/// </summary>
	[Serializable]
	[UIImage(UIElementImageIndex.ValueSet)]
	[LocalizedText("ElementClass_ValueSet")]
	public class ValueSet : ValueView
	{
		#region Constructors

		/// <summary>
		/// Constructs a ValueSet element instance.
		/// </summary>
		public ValueSet() : base()
		{
			m_flStepSize		= 1.0;
			m_flInitialValue	= 0.0;

			m_enViewMode		= ViewMode.Symbol;
			m_boLockable		= false;
			m_enLockBehavior	= LockBehavior.KeepStateAndLock;
			m_boSendOnUnlock	= false;

			m_aclInternalCommunicationObjects = new CommunicationObject[] {
				new CommunicationObject(this, "Lock", true, 1, 2, "W")};

			// Sets LowerLimit and UpperLimit to the datapoint type's range. Through LimitsChanged
			// it also recomputes InitialValue as their rounded midpoint, so the 0.0 assigned above
			// does not survive construction.
			DatapointTypeChanged();
		}

		/// <summary>
		/// Constructs a ValueSet element instance during deserialization.
		/// </summary>
		protected ValueSet(System.Runtime.Serialization.SerializationInfo clInfo, System.Runtime.Serialization.StreamingContext clContext)
			: base(clInfo, clContext)
		{
		}

		#endregion

		#region Element Data Properties

		/// <summary>
		/// Gets or sets the lower limit.
		/// </summary>
		[LocalizedText(">ElementValueSet_LowerLimit", "2|PropCategory_Function")]
		[Range((double)Single.MinValue, (double)Single.MaxValue)]
		[DisplayOrder(340)]
		public double LowerLimit
		{
			get { return m_flLowerLimit; }
			set
			{
				if (!object.Equals(value, m_flLowerLimit))
				{
					// Checked against the datapoint type's range. For types InitValueRange does
					// not list, the bounds are those of float.
					RangeAttribute clRange = new RangeAttribute((double)Single.MinValue, (double)Single.MaxValue);
					InitValueRange(clRange);
					if (value < Convert.ToDouble(clRange.MinValue) || value > Convert.ToDouble(clRange.MaxValue))
						ReportPropertyOutOfRange("LowerLimit", value);

					// Groups the limit change with the InitialValue reset from LimitsChanged into
					// one undo unit. On an exception the unit is closed with false and the
					// exception is rethrown.
					ParentUndoUnit clUnit = StartUndoTransaction(false, null);
					try
					{
						double flOldLowerLimit = m_flLowerLimit;
						m_flLowerLimit = value;

						PropertyChanged("LowerLimit", flOldLowerLimit, m_flLowerLimit);
						// Resets InitialValue to the rounded midpoint inside the same undo
						// transaction, so one undo restores both the limit and the previous
						// InitialValue. Any InitialValue the user set is replaced.
						LimitsChanged();
						EndUndoTransaction(clUnit, true);
					}
					catch (Exception)
					{
						EndUndoTransaction(clUnit, false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the upper limit.
		/// </summary>
		[LocalizedText(">ElementValueSet_UpperLimit", "2|PropCategory_Function")]
		[Range((double)Single.MinValue, (double)Single.MaxValue)]
		[DisplayOrder(350)]
		public double UpperLimit
		{
			get { return m_flUpperLimit; }
			set
			{
				if (!object.Equals(value, m_flUpperLimit))
				{
					RangeAttribute clRange = new RangeAttribute((double)Single.MinValue, (double)Single.MaxValue);
					InitValueRange(clRange);
					if (value < Convert.ToDouble(clRange.MinValue) || value > Convert.ToDouble(clRange.MaxValue))
						ReportPropertyOutOfRange("UpperLimit", value);

					ParentUndoUnit clUnit = StartUndoTransaction(false, null);
					try
					{
						double flOldUpperLimit = m_flUpperLimit;
						m_flUpperLimit = value;

						PropertyChanged("UpperLimit", flOldUpperLimit, m_flUpperLimit);
						LimitsChanged();
						EndUndoTransaction(clUnit, true);
					}
					catch (Exception)
					{
						EndUndoTransaction(clUnit, false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the step size that is used when telegrams with the operations 'Increase by step size' and
		/// 'Decrease by step size' are received; increasing from the upper limit or decreasing from the lower 
		/// limit is not accepted. This limit criteria is independent of the object value transmission.
		/// </summary>
		[LocalizedText("ElementValueSet_StepSize", "2|PropCategory_Function")]
		[Range(0.0, (double)Single.MaxValue)]
		[System.ComponentModel.DefaultValue(1.0)]
		[DisplayOrder(390)]
		public double StepSize
		{
			get { return m_flStepSize; }
			set
			{
				if (!object.Equals(value, m_flStepSize))
				{
					RangeAttribute clRange = new RangeAttribute((double)Single.MinValue, (double)Single.MaxValue);
					InitValueRange(clRange);
					if (value < 0.0)
						ReportPropertyOutOfRange("StepSize", value);
					// The largest step is the width of the datapoint range, e.g. 255 for
					// -128..127. No upper bound applies when the range ends at Single.MaxValue,
					// since that width exceeds what a float can hold.
					if (Convert.ToDouble(clRange.MaxValue) != Single.MaxValue
						&& value > Convert.ToDouble(clRange.MaxValue) - Convert.ToDouble(clRange.MinValue))
						ReportPropertyOutOfRange("StepSize", value);

					double flOldStepSize = m_flStepSize;
					m_flStepSize = value;

					PropertyChanged("StepSize", flOldStepSize, m_flStepSize);
				}
			}
		}

		/// <summary>
		/// Gets or sets the initial object value when the application is restarted. Readback is used if supported.
		/// </summary>
		[LocalizedText("ElementValueSet_InitialValue", "2|PropCategory_Function")]
		[Range((double)Single.MinValue, (double)Single.MaxValue)]
		[DisplayOrder(395)]
		public double InitialValue
		{
			get { return m_flInitialValue; }
			set
			{
				if (!object.Equals(value, m_flInitialValue))
				{
					RangeAttribute clRange = new RangeAttribute((double)Single.MinValue, (double)Single.MaxValue);
					InitValueRange(clRange);
					if (value < Convert.ToDouble(clRange.MinValue) || value > Convert.ToDouble(clRange.MaxValue))
						ReportPropertyOutOfRange("InitialValue", value);

					double flOldInitialValue = m_flInitialValue;
					m_flInitialValue = value;

					PropertyChanged("InitialValue", flOldInitialValue, m_flInitialValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether to display text or symbols in the group buttons.
		/// </summary>
		[LocalizedText("ElementValueSet_ViewMode", "2|PropCategory_Function")]
		[System.ComponentModel.DefaultValue(ViewMode.Symbol)]
		[DisplayOrder(400)]
		[AffectsPropertyVisibility]
		public ViewMode ViewMode
		{
			get { return m_enViewMode; }
			set
			{
				if (value != m_enViewMode)
				{
					ParentUndoUnit clUnit = StartUndoTransaction(false, null);
					try
					{
						ViewMode enOldViewMode = m_enViewMode;
						m_enViewMode = value;

						PropertyChanged("ViewMode", enOldViewMode, m_enViewMode);
						PropertyVisibilityChanged();
						EndUndoTransaction(clUnit, true);
					}
					catch (Exception)
					{
						EndUndoTransaction(clUnit, false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the reference to a user symbol which will be displayed on the 'On' button.
		/// </summary>
		[LocalizedText(">ElementValueSet_SymbolButtonOn", "2|PropCategory_Function")]
		[DisplayOrder(410)]
		public SymbolRef SymbolButtonOn
		{
			get
			{
				// A null or empty reference is replaced by default symbol reference 3 and stored,
				// so this getter never returns null.
				if (m_clSymbolButtonOn == null || m_clSymbolButtonOn.IsEmpty)
					m_clSymbolButtonOn = new SymbolRef((ushort)3);
				return m_clSymbolButtonOn;
			}
			set
			{
				if (value != m_clSymbolButtonOn)
				{
					SymbolRef clOldSymbol = m_clSymbolButtonOn;
					m_clSymbolButtonOn = value;

					PropertyChanged("SymbolButtonOn", clOldSymbol, m_clSymbolButtonOn);
				}
			}
		}

		/// <summary>
		/// Gets or sets the reference to a user symbol which will be displayed on the 'Off' button.
		/// </summary>
		[LocalizedText(">ElementValueSet_SymbolButtonOff", "2|PropCategory_Function")]
		[DisplayOrder(411)]
		public SymbolRef SymbolButtonOff
		{
			get
			{
				// Same rule as SymbolButtonOn, with default symbol reference 4.
				if (m_clSymbolButtonOff == null || m_clSymbolButtonOff.IsEmpty)
					m_clSymbolButtonOff = new SymbolRef((ushort)4);
				return m_clSymbolButtonOff;
			}
			set
			{
				if (value != m_clSymbolButtonOff)
				{
					SymbolRef clOldSymbol = m_clSymbolButtonOff;
					m_clSymbolButtonOff = value;

					PropertyChanged("SymbolButtonOff", clOldSymbol, m_clSymbolButtonOff);
				}
			}
		}

		/// <summary>
		/// Gets or sets the reference to a text resource containing the button text on the first button.
		/// </summary>
		[LocalizedText(">ElementValueSet_MarkingButtonOn", "2|PropCategory_Function")]
		[DisplayOrder(420)]
		public TextRef MarkingButtonOn
		{
			get
			{
				if (m_clMarkingButtonOn == null || m_clMarkingButtonOn.IsEmpty)
				{
					// A default text is supplied only in Text mode. In Symbol mode a null or empty
					// reference is returned unchanged.
					if (ViewMode == ViewMode.Text)
						m_clMarkingButtonOn = GetLocalizedDefaultText("Default_MarkingButtonOn");
				}
				return m_clMarkingButtonOn;
			}
			set
			{
				if (value != m_clMarkingButtonOn)
				{
					TextRef clOldText = m_clMarkingButtonOn;
					m_clMarkingButtonOn = value;

					PropertyChanged("MarkingButtonOn", clOldText, m_clMarkingButtonOn);
				}
			}
		}

		/// <summary>
		/// Gets or sets the reference to a text resource containing the button text on the second button.
		/// </summary>
		[LocalizedText(">ElementValueSet_MarkingButtonOff", "2|PropCategory_Function")]
		[DisplayOrder(421)]
		public TextRef MarkingButtonOff
		{
			get
			{
				if (m_clMarkingButtonOff == null || m_clMarkingButtonOff.IsEmpty)
				{
					if (ViewMode == ViewMode.Text)
						m_clMarkingButtonOff = GetLocalizedDefaultText("Default_MarkingButtonOff");
				}
				return m_clMarkingButtonOff;
			}
			set
			{
				if (value != m_clMarkingButtonOff)
				{
					TextRef clOldText = m_clMarkingButtonOff;
					m_clMarkingButtonOff = value;

					PropertyChanged("MarkingButtonOff", clOldText, m_clMarkingButtonOff);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the ValueSet element can be locked by external devices.
		/// If the ValueSet is locked, any input or datapoint receive events are discarded.
		/// </summary>
		[LocalizedText("ElementValueSet_Lockable", "2|PropCategory_Function")]
		[System.ComponentModel.DefaultValue(false)]
		[DisplayOrder(500)]
		[AffectsPropertyVisibility]
		[AffectsCommunicationObjectVisibility]
		public bool Lockable
		{
			get { return m_boLockable; }
			set
			{
				if (!object.Equals(value, m_boLockable))
				{
					ParentUndoUnit clUndo = StartUndoTransaction(false, null);
					try
					{
						// Runs before the field changes. If removal of the Lock object's group
						// addresses is not confirmed, the thrown OperationAbortedException leaves
						// Lockable unchanged and the undo unit is closed with false.
						CheckOkToDeleteAssociations("Lockable", value);

						bool boTemp = m_boLockable;
						m_boLockable = value;

						PropertyChanged("Lockable", boTemp, m_boLockable);
						PropertyVisibilityChanged();
						CommunicationObjectVisibilityChanged();
						EndUndoTransaction(clUndo, true);
					}
					catch (System.Exception)
					{
						EndUndoTransaction(clUndo, false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the lock behavior.
		/// </summary>
		[LocalizedText(">ElementValueSet_LockBehavior", "2|PropCategory_Function")]
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.DefaultValue(LockBehavior.KeepStateAndLock)]
		[DisplayOrder(520)]
		public LockBehavior LockBehavior
		{
			get { return m_enLockBehavior; }
			set
			{
				if (!object.Equals(value, m_enLockBehavior))
				{
					LockBehavior enOldLockBehavior = m_enLockBehavior;

					m_enLockBehavior = value;
					
					PropertyChanged("LockBehavior", enOldLockBehavior, m_enLockBehavior);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether to send the current state when the ValueSet is unlocked.
		/// Only applicable if Lockable is true.
		/// </summary>
		[LocalizedText(">ElementValueSet_SendOnUnlock", "2|PropCategory_Function")]
		[System.ComponentModel.DefaultValue(false)]
		[DisplayOrder(530)]
		public bool SendOnUnlock
		{
			get { return m_boSendOnUnlock; }
			set
			{
				if (!object.Equals(value, m_boSendOnUnlock))
				{
					bool boTemp = m_boSendOnUnlock;
					m_boSendOnUnlock = value;
					
					PropertyChanged("SendOnUnlock", boTemp, m_boSendOnUnlock);
				}
			}
		}
		#endregion

		#region Protected methods

		/// <summary>
		/// Tests whether the specified property should be visible in the property grid.
		/// </summary>
		protected override bool IsPropertyVisible(PropertyDescriptor prop)
		{
			if (!base.IsPropertyVisible(prop))
				return false;

			// TouchUpdate is always hidden for this element, although CreateImage still writes its
			// value.
			if (prop.Name == "TouchUpdate")
				return false;

			// These properties are only visible if locking is enabled
			if (prop.Name == "LockBehavior" || prop.Name == "SendOnUnlock")
				return Lockable;

			// Prefix match: any property whose name starts with SymbolButton or MarkingButton
			// follows ViewMode.
			if (prop.Name.StartsWith("SymbolButton"))
				return (ViewMode == ViewMode.Symbol);
			if (prop.Name.StartsWith("MarkingButton"))
				return (ViewMode == ViewMode.Text);
			return true;
		}

		/// <summary>
		/// Tests whether the specified communication object should be visible.
		/// </summary>
		protected override bool IsCommunicationObjectVisible(CommunicationObject co)
		{
			// Hides the Lock object while locking is off. CreateImage and LoadFromImage both work
			// on VisibleCommunicationObjects.
			if (co.Name == "Lock")
				return Lockable;
			else
				return base.IsCommunicationObjectVisible(co);
		}

		/// <summary>
		/// Checks whether it is OK to delete any group address associations on one or more communication
		/// objects. If any associations are to be affected and the deletion is not confirmed,
		/// an OperationAbortedException is thrown.
		/// </summary>
		private void CheckOkToDeleteAssociations(string strProperty, object value)
		{
			// Collect communication objects whose associations would be deleted
			ArrayList clAssoc = new ArrayList();
			foreach (CommunicationObject clCo in CommunicationObjects)
			{
				if (clCo.GroupAddresses.Length > 0)
				{
					// Only the Lock object is affected by Lockable, and only when it already has
					// group addresses; with none, no confirmation is asked for.
					if (strProperty == "Lockable" && clCo.Name == "Lock")
						clAssoc.Add(clCo);
				}
			}

			if (clAssoc.Count > 0 && !OkToDeleteAssociations(this, strProperty, 
				(CommunicationObject[])clAssoc.ToArray(typeof(CommunicationObject))))
			{
				throw new OperationAbortedException();
			}
		}

		/// <summary>
		/// Initializes the property descriptor with element-specific information.
		/// </summary>
		protected override void InitElementPropertyDescriptor(ElementPropertyDescriptor clDescr)
		{
			if (clDescr.Name == "LowerLimit" || clDescr.Name == "UpperLimit" || clDescr.Name == "InitialValue")
			{
				RangeAttribute clRange = (RangeAttribute)clDescr.Attributes[typeof(RangeAttribute)];
				if (clRange != null)
					InitValueRange(clRange);
			}
			else if (clDescr.Name == "StepSize")
			{
				RangeAttribute clRange = (RangeAttribute)clDescr.Attributes[typeof(RangeAttribute)];
				if (clRange != null)
				{
					InitValueRange(clRange);
					// MaxValue must be narrowed before MinValue is set to 0, because the width is
					// taken from the type's own minimum. This mirrors the StepSize setter:
					// -32768..32767 becomes 0..65535.
					if (Convert.ToDouble(clRange.MaxValue) != Single.MaxValue)
						clRange.MaxValue = Convert.ToDouble(clRange.MaxValue) - Convert.ToDouble(clRange.MinValue);
					clRange.MinValue = 0.0;
				}
			}
			base.InitElementPropertyDescriptor(clDescr);
		}

		#region Reset methods for limits

		/// <summary>
		/// Tests whether the LowerLimit property should be persisted by the serializer.
		/// </summary>
		private bool ShouldSerializeLowerLimit()
		{
			// Only a limit that differs from the datapoint type's full range is persisted.
			RangeAttribute clRange = new RangeAttribute((double)Single.MinValue, (double)Single.MaxValue);
			InitValueRange(clRange);
			return (LowerLimit != Convert.ToDouble(clRange.MinValue));
		}

		/// <summary>
		/// Tests whether the UpperLimit property should be persisted by the serializer.
		/// </summary>
		private bool ShouldSerializeUpperLimit()
		{
			RangeAttribute clRange = new RangeAttribute((double)Single.MinValue, (double)Single.MaxValue);
			InitValueRange(clRange);
			return (UpperLimit != Convert.ToDouble(clRange.MaxValue));
		}

		/// <summary>
		/// Resets the LowerLimit property to its default value.
		/// </summary>
		private void ResetLowerLimit()
		{
			RangeAttribute clRange = new RangeAttribute((double)Single.MinValue, (double)Single.MaxValue);
			InitValueRange(clRange);
			// Goes through the setter, so the reset is undoable and InitialValue is recomputed.
			LowerLimit = Convert.ToDouble(clRange.MinValue);
		}

		/// <summary>
		/// Resets the UpperLimit property to its default value.
		/// </summary>
		private void ResetUpperLimit()
		{
			RangeAttribute clRange = new RangeAttribute((double)Single.MinValue, (double)Single.MaxValue);
			InitValueRange(clRange);
			UpperLimit = Convert.ToDouble(clRange.MaxValue);
		}

		/// <summary>
		/// Initializes the specified range attribute based on datapoint type and format. Sets MinValue and MaxValue
		/// according to the datatype.
		/// </summary>
		private void InitValueRange(RangeAttribute clRange)
		{
			switch (DatapointType)
			{
				// For DPT_5_00x the upper bound also depends on ViewFormat: 100 for DaliConfig,
				// 360 otherwise.
				case DataPointTypeValueView.DPT_5_00x:
					clRange.MinValue = 0.0;
					if (ViewFormat == ViewFormat.DaliConfig)
						clRange.MaxValue = 100.0;
					else
						clRange.MaxValue = 360.0;
					break;
				case DataPointTypeValueView.DPT_5_010:
					clRange.MinValue = 0.0;
					clRange.MaxValue = 255.0;
					break;
				case DataPointTypeValueView.DPT_6_010:
					clRange.MinValue = -128.0;
					clRange.MaxValue = 127.0;
					break;
				case DataPointTypeValueView.DPT_7_001:
					clRange.MinValue = 0.0;
					clRange.MaxValue = 65535.0;
					break;
				case DataPointTypeValueView.DPT_8_001:
					clRange.MinValue = -32768.0;
					clRange.MaxValue = 32767.0;
					break;
				case DataPointTypeValueView.DPT_12_001:
					clRange.MinValue = 0.0;
					clRange.MaxValue = 4294967295.0;
					break;
				case DataPointTypeValueView.DPT_13_001:
					clRange.MinValue = -2147483648.0;
					clRange.MaxValue = 2147483647.0;
					break;
				case DataPointTypeValueView.DPT_9_xxx:
					clRange.MinValue = -671088.64;
					clRange.MaxValue = 670760.96;
					break;
				case DataPointTypeValueView.DPT_14_xxx:
					clRange.MinValue = (double)Single.MinValue;
					clRange.MaxValue = (double)Single.MaxValue;
					break;
				default:
					// Unlisted datapoint types leave the attribute as it came in, which is why
					// every caller starts from a Single.MinValue..Single.MaxValue range.
					return;			// main class handles the others
			}
		}

		#endregion

		/// <summary>
		/// Called when the datapoint type has changed.
		/// </summary>
		protected override void DatapointTypeChanged()
		{
			RangeAttribute clRange = new RangeAttribute((double)Single.MinValue, (double)Single.MaxValue);
			InitValueRange(clRange);
			// Assigns the fields directly, bypassing the setters' range checks and undo
			// transactions. LimitsChanged then runs once for both limits.
			double flOldLowerLimit = m_flLowerLimit;
			double flOldUpperLimit = m_flUpperLimit;
			m_flLowerLimit = Convert.ToDouble(clRange.MinValue);
			m_flUpperLimit = Convert.ToDouble(clRange.MaxValue);

			PropertyChanged("LowerLimit", flOldLowerLimit, m_flLowerLimit);
			PropertyChanged("UpperLimit", flOldUpperLimit, m_flUpperLimit);
			LimitsChanged();
		}

		/// <summary>
		/// Called when the format has changed.
		/// </summary>
		protected override void FormatChanged()
		{
			// A new format can change DecimalPlaces, so InitialValue is recomputed and any value
			// the user set is replaced.
			ResetInitialValue();
		}

		/// <summary>
		/// Called when lower or upper limit changed.
		/// </summary>
		protected void LimitsChanged()
		{
			// Update initial value to be in the middle of the new value range
			ResetInitialValue();
		}

		#endregion

		#region Base class overrides

		/// <summary>
		/// Creates a TP04 image of the element.
		/// </summary>
		public override void CreateImage(CreateImageContext ctxt)
		{
			InvalidateCommunicationObjectIndexes();

			// Returns the position that PatchElementSize fills in, so that patch must stay the
			// last write.
			ushort wSizeToPatch = ctxt.WriteElementHeader(0, ParamDesc.ValueSet);

			// The write order must match LoadFromImage exactly. The fixed placeholders keep the
			// positions the reader skips.
			ctxt.WriteElementData(Caption);							// TextRef
			ctxt.WriteElementData(Visible);							// bool

			// These four words are read back and discarded by ReadElementDataSize and
			// ReadElementDataPoint in LoadFromImage.
			ctxt.WriteElementData((ushort)0xFFFF);					// SizeRef
			ctxt.WriteElementData((ushort)0xFFFF);					// SizeRef
			ctxt.WriteElementData((ushort)0xFFFF);					// SizeRef
			ctxt.WriteElementData((ushort)0xFFFF);					// SizeRef
			ctxt.WriteElementData(Prefix);							// TextRef
			ctxt.WriteElementData(Postfix);							// TextRef
			ctxt.WriteElementData((byte)DatapointType);				// byte
			ctxt.WriteElementData(Format, true);					// format0
			ctxt.WriteElementData(Factor);							// float
			ctxt.WriteElementData(Offset);							// float
			ctxt.WriteElementData((byte)ViewFormat);				// byte enum
			ctxt.WriteElementData(TouchUpdate);						// bool
			// Limits, step and initial value are narrowed from double to float here, so they can
			// lose precision in the image.
			ctxt.WriteElementData((float)LowerLimit);				// float
			ctxt.WriteElementData((float)UpperLimit);				// float
			ctxt.WriteElementData((float)StepSize);					// float
			ctxt.WriteElementData((float)InitialValue);				// float
			// Placeholder byte, skipped on load.
			ctxt.WriteElementData((byte)0xff);						// byte (unused)
			ctxt.WriteElementData(SymbolButtonOn);					// SymbolRef
			ctxt.WriteElementData(SymbolButtonOff);					// SymbolRef
			ctxt.WriteElementData(MarkingButtonOn);					// TextRef
			ctxt.WriteElementData(MarkingButtonOff);				// TextRef
			ctxt.WriteElementData((byte)ViewMode);					// byte enum
			ctxt.WriteElementData(Lockable);							// bool
			// Read back and discarded as the VisibilitySource word on load.
			ctxt.WriteElementData((ushort)0xFFFF);					// SizeRef
			ctxt.WriteElementData((byte)LockBehavior);				// byte
			ctxt.WriteElementData(SendOnUnlock);					// bool
			ushort iFirst;
			ushort iLast;
			// Only visible communication objects are written. iFirst and iLast are outputs of this
			// call, so they must be written after it.
			ctxt.CreateCommunicationObjects(VisibleCommunicationObjects, out iFirst, out iLast);
			ctxt.WriteElementData(iFirst);							// ushort
			ctxt.WriteElementData(iLast);							// ushort

			ctxt.PatchElementSize(wSizeToPatch);					// element size
		}

		/// <summary>
		/// Loads a TP04 image of the element.
		/// </summary>
		public override void LoadFromImage(LoadImageContext ctxt)
		{
			Caption					= ctxt.ReadElementDataTextRef();
			Visible					= ctxt.ReadElementDataBool();

			ctxt.ReadElementDataSize();								// Size
			ctxt.ReadElementDataPoint();							// Point
			Prefix					= ctxt.ReadElementDataTextRef();
			Postfix					= ctxt.ReadElementDataTextRef();
			DatapointType			= (DataPointTypeValueView)ctxt.ReadElementDataByte();
			Format					= ctxt.ReadElementDataNumberFormat(true);
			Factor					= ctxt.ReadElementDataFloat();
			Offset					= ctxt.ReadElementDataFloat();
			ViewFormat				= (ViewFormat)ctxt.ReadElementDataByte();

			TouchUpdate				= ctxt.ReadElementDataBool();

			// The limits must be read after DatapointType and ViewFormat, because their range
			// checks go through InitValueRange. They must also be read before InitialValue,
			// because each limit setter resets InitialValue to the midpoint and would overwrite
			// the stored value.
			LowerLimit				= ctxt.ReadElementDataFloat();
			// The stored float can round above the datapoint type's maximum, so it is capped there.
			RangeAttribute clRange = new RangeAttribute((double)Single.MinValue, (double)Single.MaxValue);
			InitValueRange(clRange);
			UpperLimit				= Math.Min((double)ctxt.ReadElementDataFloat(), Convert.ToDouble(clRange.MaxValue));
			StepSize				= ctxt.ReadElementDataFloat();
			InitialValue			= ctxt.ReadElementDataFloat();

			ctxt.ReadElementDataByte();								// unused
			SymbolButtonOn			= ctxt.ReadElementDataSymbolRef();
			SymbolButtonOff			= ctxt.ReadElementDataSymbolRef();
			MarkingButtonOn			= ctxt.ReadElementDataTextRef();
			MarkingButtonOff		= ctxt.ReadElementDataTextRef();

			ViewMode				= (ViewMode)ctxt.ReadElementDataByte();

			Lockable				= ctxt.ReadElementDataBool();
			ctxt.ReadElementDataWord();								// VisibilitySource
			LockBehavior			= (LockBehavior)ctxt.ReadElementDataByte();
			SendOnUnlock			= ctxt.ReadElementDataBool();
			// These indexes bound the range ReadCommunicationObjects loads.
			ushort iStartCo			= ctxt.ReadElementDataWord();
			ushort iEndCo			= ctxt.ReadElementDataWord();

			// Load any communication objects that are actually present
			ctxt.ReadCommunicationObjects(VisibleCommunicationObjects, iStartCo, iEndCo);
		}

		#endregion

		#region Methods to support serializing MarkingButtonOn / MarkingButtonOff

		/// <summary>
		/// Tests whether the MarkingButtonOn property should be persisted by the serializer.
		/// </summary>
		private bool ShouldSerializeMarkingButtonOn()
		{
			// Uses the field rather than the property, so that the check does not itself store the
			// localized default.
			return ImplementShouldSerializeText(m_clMarkingButtonOn, "Default_MarkingButtonOn");
		}

		/// <summary>
		/// Tests whether the MarkingButtonOff property should be persisted by the serializer.
		/// </summary>
		private bool ShouldSerializeMarkingButtonOff()
		{
			return ImplementShouldSerializeText(m_clMarkingButtonOff, "Default_MarkingButtonOff");
		}

		/// <summary>
		/// Resets the MarkingButtonOn property to its default value.
		/// </summary>
		private void ResetMarkingButtonOn()
		{
			MarkingButtonOn = GetLocalizedDefaultText("Default_MarkingButtonOn");
		}

		/// <summary>
		/// Resets the MarkingButtonOff property to its default value.
		/// </summary>
		private void ResetMarkingButtonOff()
		{
			MarkingButtonOff = GetLocalizedDefaultText("Default_MarkingButtonOff");
		}

		#endregion

		#region Methods to support serializing InitialValue

		/// <summary>
		/// Tests whether the InitialValue property should be persisted by the serializer.
		/// </summary>
		private bool ShouldSerializeInitialValue()
		{
			// Must use the same formula as ResetInitialValue. Otherwise a value equal to the
			// default would still be persisted, or a different one dropped.
			return (InitialValue != System.Math.Round((LowerLimit + UpperLimit) / 2, Format.DecimalPlaces));
		}

		/// <summary>
		/// Resets the InitialValue property to its default value.
		/// </summary>
		private void ResetInitialValue()
		{
			// The midpoint is rounded to the format's decimal places using Math.Round's default
			// round-to-even rule. For 0..255 with 0 places this gives 127.5, rounded to 128. For
			// -128..127 it gives -0.5, rounded to 0.
			InitialValue = System.Math.Round((LowerLimit + UpperLimit) / 2, Format.DecimalPlaces);
		}

		#endregion

		#region Private fields

		private double			m_flLowerLimit;
		private double			m_flUpperLimit;
		private double			m_flStepSize;
		private double			m_flInitialValue;
		private SymbolRef		m_clSymbolButtonOn;
		private SymbolRef		m_clSymbolButtonOff;
		private TextRef			m_clMarkingButtonOn;
		private TextRef			m_clMarkingButtonOff;
		private ViewMode		m_enViewMode;
		private bool			m_boLockable;
		private LockBehavior	m_enLockBehavior;
		private bool			m_boSendOnUnlock;

		#endregion
	}
}

using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// A ValueState is a value view that has no associated datapoint; it can only receive updates from
	/// the bus. Theoretically, it can be used anywhere a ValueView, ValueGroup or ValueField can be used without datapoint.
	/// </summary>
	[Serializable]
	[LocalizedText("ElementClass_ValueState")]
	[UIImage(UIElementImageIndex.ValueState)]
	public class ValueState : VisualElement
	{
		#region Constructors

		/// <summary>
		/// Constructs a ValueState element instance.
		/// </summary>
		public ValueState() : base()
		{
			// Matches the DefaultValue(true) attribute on TouchUpdate; keep both in step. The
			// deserialization constructor leaves the value to the base.
			m_boTouchUpdate	= true;
		}

		/// <summary>
		/// Constructs a ValueState element instance during deserialization.
		/// </summary>
		protected ValueState(System.Runtime.Serialization.SerializationInfo clInfo, System.Runtime.Serialization.StreamingContext clContext)
			: base(clInfo, clContext)
		{
		}

		#endregion

		#region Element Data Properties

		/// <summary>
		/// Gets or sets whether updates will be displayed immediately.
		/// </summary>
		[LocalizedText("ElementValueState_TouchUpdate", "1|PropCategory_Appearance")]
		[System.ComponentModel.DefaultValue(true)]
		[DisplayOrder(300)]
		public bool TouchUpdate
		{
			get { return m_boTouchUpdate; }
			set
			{
				if (value != m_boTouchUpdate)
				{
					bool boOldTouchUpdate = m_boTouchUpdate;
					m_boTouchUpdate = value;

					PropertyChanged("TouchUpdate", boOldTouchUpdate, m_boTouchUpdate);
				}
			}
		}

		#endregion

		#region Base class overrides

		/// <summary>
		/// Creates the communication objects of the ValueState.
		/// </summary>
		protected override void CreateExternalCommunicationObjects()
		{
			// The element exposes exactly one external communication object, named Status.
			m_aclExternalCommunicationObjects = new CommunicationObject[] {
				new CommunicationObject(this, "Status", false, 5, 1, "WTU")};
		}

		/// <summary>
		/// Creates a TP04 image of the element.
		/// </summary>
		public override void CreateImage(CreateImageContext ctxt)
		{
			// The same layout rules as ValueSet apply: the write order must match LoadFromImage,
			// and PatchElementSize stays last.
			InvalidateCommunicationObjectIndexes();

			ushort wSizeToPatch = ctxt.WriteElementHeader(0, ParamDesc.ValueState);

			ctxt.WriteElementData(Caption);							// TextRef
			ctxt.WriteElementData(Visible);							// bool
			// Four placeholder words, read back and discarded by ReadElementDataSize and
			// ReadElementDataPoint.
			ctxt.WriteElementData((ushort)0xFFFF);					// SizeRef
			ctxt.WriteElementData((ushort)0xFFFF);					// SizeRef
			ctxt.WriteElementData((ushort)0xFFFF);					// SizeRef
			ctxt.WriteElementData((ushort)0xFFFF);					// SizeRef
			ctxt.WriteElementData(TouchUpdate);						// bool
			ushort iFirst;
			ushort iLast;
			// Only visible communication objects are written. iFirst and iLast come from this
			// call.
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
			// Read after the skipped size and position, in the order CreateImage writes it.
			TouchUpdate				= ctxt.ReadElementDataBool();
			ushort iStartCo			= ctxt.ReadElementDataWord();
			ushort iEndCo			= ctxt.ReadElementDataWord();

			// Load any communication objects that are actually present
			ctxt.ReadCommunicationObjects(VisibleCommunicationObjects, iStartCo, iEndCo);
		}

		#endregion

		#region Private fields

		private bool m_boTouchUpdate;

		#endregion
	}
}

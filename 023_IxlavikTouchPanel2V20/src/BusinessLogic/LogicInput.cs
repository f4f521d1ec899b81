using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// LogicInput element
	/// </summary>
	[LocalizedText("ElementClass_LogicInput"), UIImage(UIElementImageIndex.LogicInput), Serializable]
	public class LogicInput : FunctionElement
	{
		#region Data members
		
		InputOutputLogic m_enInputLogic;
		LogicState m_enStateAfterReset;
		ObjectType m_enObjectType;

		#endregion

		/// <summary>
		/// Default Ctor
		/// </summary>
		public LogicInput() 
		{
			m_enInputLogic = InputOutputLogic.Normal;
			m_enStateAfterReset = LogicState.Off;
			m_enObjectType = ObjectType.External;

			// The internal object is made here and the external one in
			// CreateExternalCommunicationObjects. ObjectType decides which of the two is visible
			// and exported.
			m_aclInternalCommunicationObjects = new CommunicationObject[] 
				{	new CommunicationObject(this, "InputInt", true, 
						1, 2, "WU")};
		}

		#region Element member functions

		/// <summary>
		/// Which logic to use for input.
		/// </summary>
		[LocalizedText("ElementLogicInput_InputLogic", "2|PropCategory_Function")]
		[DefaultValue(InputOutputLogic.Normal)]
		[DisplayOrder(200)]
		public InputOutputLogic InputLogic 
		{
			get { return m_enInputLogic; }
			set 
			{ 
				if (! object.Equals(value, m_enInputLogic))
				{
					InputOutputLogic enOldInputLogic = m_enInputLogic; 
					m_enInputLogic = value;
					PropertyChanged("InputLogic", enOldInputLogic, m_enInputLogic);
				}
			}
		}

		/// <summary>
		/// state after a reset
		/// </summary>
		[LocalizedText("ElementLogicInput_StateAfterReset", "2|PropCategory_Function")]
		[DefaultValue(LogicState.Off)]
		[DisplayOrder(210)]
		public LogicState StateAfterReset 
		{
			get { return m_enStateAfterReset; }
			set 
			{ 
				if (! object.Equals(value, m_enStateAfterReset))
				{
					LogicState enOldStateAfterReset = m_enStateAfterReset; 
					m_enStateAfterReset = value;
					PropertyChanged("StateAfterReset", enOldStateAfterReset, m_enStateAfterReset);
				}
			}
		}

		/// <summary>
		/// Get/set the linked sensor type.
		/// </summary>
		[LocalizedText("ElementLogicInput_ObjectType", "2|PropCategory_Function")]
		[DefaultValue(ObjectType.External)]
		[DisplayOrder(220)]
		[AffectsCommunicationObjectVisibility]
		public ObjectType ObjectType 
		{
			get { return m_enObjectType; }
			set 
			{
				if (! object.Equals(value, m_enObjectType))
				{
					// This runs before the field changes. A declined prompt throws
					// OperationAbortedException and ObjectType stays as it was.
					CheckOkToDeleteAssociations("ObjectType", value);

					ObjectType enOldObjectType = m_enObjectType; 
					m_enObjectType = value;
					PropertyChanged("ObjectType", enOldObjectType, m_enObjectType);
					
					// The visibility of InputExt and InputInt follows ObjectType, so it must be
					// refreshed.
					CommunicationObjectVisibilityChanged();
				}
			}
		}


		/// <summary>
		/// Get/set the default caption.
		/// </summary>
		public override void InitializeCaption()
		{
			Root clRoot = Root;
			if (null == clRoot)
				return;
			if (null == clRoot.Device)
				return;
			TextResourceManager	clRes = clRoot.Device.TextResourceManager;
			if (null == clRes)
				return;

			// Input captions use UniquenessRule.Global, as the gate does; LogicOutput uses None.
			string	strCaption = GetStdCaption(clRes, UniquenessRule.Global);
			Caption = clRes.FindOrAddTextResource(strCaption);
		}

		/// <summary>
		/// Create all external communication objects.
		/// </summary>
		protected override void CreateExternalCommunicationObjects()
		{
			m_aclExternalCommunicationObjects = new CommunicationObject[] { new CommunicationObject(this, "InputExt", false, 
				1, 2, "WU") };
		}

		/// <summary>
		/// Determine if a communcation object is visible or not.
		/// </summary>
		protected override bool IsCommunicationObjectVisible(CommunicationObject co)
		{
		
			// For External only InputExt is visible, and for Internal only InputInt.
			if (co.Name == "InputExt")
				return this.ObjectType == ObjectType.External;
			if (co.Name == "InputInt")
				return this.ObjectType == ObjectType.Internal;

			return true;
		}


		/// <summary>
		/// Check the given property and show no-delete warning if there are communication object associations.
		/// </summary>
		private void CheckOkToDeleteAssociations(string strProperty, object value)
		{
			// collect all communication objects with group addresses
			ArrayList clWithGrpAddrs = new ArrayList();
			foreach(CommunicationObject co in CommunicationObjects)
			{
				if(	(co.GroupAddresses.Length > 0) && 
					(strProperty == "ObjectType"))
				{
					if ((((ObjectType) value) != 0) &&
							(co.Name == "InputExt"))
						clWithGrpAddrs.Add(co);
					// An InputInt with group addresses is collected whenever the new type is not
					// Internal, in line with its visibility rule.
					if ((((ObjectType) value) != ObjectType.Internal) &&
							(co.Name == "InputInt"))
						clWithGrpAddrs.Add(co);
				}
			}	// end foreach

			// if there are any, make sure it is OK to delete them
			if (	(0 < clWithGrpAddrs.Count) 
				&&	! OkToDeleteAssociations(this, strProperty, 
							(CommunicationObject[]) clWithGrpAddrs.ToArray(typeof(CommunicationObject))))
				throw new OperationAbortedException();
		}

		#region Export related members

		/// <summary>
		/// Create an image of the element.
		/// </summary>
		/// <param name="ctxt"></param>
		public override void CreateImage(CreateImageContext ctxt)
		{
			InvalidateCommunicationObjectIndexes();
			// The field order here is what LoadFromImage reads; change both together.
			ushort ushSizeIndex = ctxt.WriteElementHeader(0, ParamDesc.LogicInput);
			ctxt.WriteElementData((ResourceRef)Caption);
			ctxt.WriteElementData((byte)InputLogic);
			ctxt.WriteElementData((byte)StateAfterReset);
			ctxt.WriteElementData((byte)ObjectType);

			ushort wCommObjectIndexOffset = 65535; // FFFF for undefined since block is 0 in "InformationObject" block
			ushort wCommObjectValueOffset = 65535;
			// This is the same two-way scheme as the gate. Either the offset position is
			// registered before the two words are written, or the objects are created and their
			// real offsets written now.
			if (ctxt.m_astRegisterFixUpCommunicationObjectsData != null)
				ctxt.RegisterFixUpCommunicationObjects(this, ctxt.GetCurrentSize());
			else
				ctxt.CreateCommunicationObjects(VisibleCommunicationObjects, out wCommObjectIndexOffset, 
						out wCommObjectValueOffset);
			ctxt.WriteElementData(wCommObjectIndexOffset);
			ctxt.WriteElementData(wCommObjectValueOffset);

			ctxt.PatchElementSize(ushSizeIndex);
		}

		/// <summary>
		/// Correct the communication object offsets for a given element.
		/// </summary>
		/// <param name="ctxt"></param>
		/// <param name="wOffsObjIndex"></param>
		public override void FixUpCommunicationObjects(CreateImageContext ctxt,
			ushort wOffsObjIndex)
		{
			ushort wCommObjectIndexOffset;
			ushort wCommObjectValueOffset;
			ctxt.CreateCommunicationObjects(VisibleCommunicationObjects, out wCommObjectIndexOffset, 
					out wCommObjectValueOffset);
			ctxt.PatchObjectIndexes(wOffsObjIndex, wCommObjectIndexOffset, wCommObjectValueOffset);
		}


		/// <summary>
		/// Loads the parameters of the business logic element from an image produced by the device editor.
		/// </summary>
		public override void LoadFromImage (LoadImageContext ctxt)
		{
			Caption = ctxt.ReadElementDataTextRef();
			InputLogic = (InputOutputLogic)ctxt.ReadElementDataByte();
			StateAfterReset = (LogicState)ctxt.ReadElementDataByte();
			// ObjectType must be set before ReadCommunicationObjects, since it decides which
			// objects are visible and therefore read.
			ObjectType = (ObjectType) ctxt.ReadElementDataByte();
			ushort wCommObjectIndexOffset = ctxt.ReadElementDataWord();
			ushort wCommObjectValueOffset = ctxt.ReadElementDataWord();
			ctxt.ReadCommunicationObjects(VisibleCommunicationObjects, wCommObjectIndexOffset, 
					wCommObjectValueOffset);
		}

		#endregion	// IXS image




		/// <summary>
		/// Deserialization ctor.
		/// </summary>
		protected LogicInput(SerializationInfo clInfo, StreamingContext clContext) : base(clInfo, clContext)
		{
		}

		#endregion
	}
}

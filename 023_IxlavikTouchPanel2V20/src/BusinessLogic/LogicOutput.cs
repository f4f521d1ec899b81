using System;
using System.ComponentModel;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// LogicOutput element
	/// </summary>
	[LocalizedText("ElementClass_LogicOutput"), UIImage(UIElementImageIndex.LogicOutput), Serializable]
	public class LogicOutput : FunctionElement
	{
		#region Data members

		InputOutputLogic m_enOutputLogic;
		ObjectType m_enObjectType;
				
		#endregion

		/// <summary>
		/// Default Ctor
		/// </summary>
		public LogicOutput() 
		{
			m_enOutputLogic = InputOutputLogic.Normal;
			m_enObjectType = ObjectType.External;

			// The internal object is made here and the external one in
			// CreateExternalCommunicationObjects. ObjectType decides which one is visible and
			// exported.
			m_aclInternalCommunicationObjects = new CommunicationObject[] 
				{	new CommunicationObject(this, "OutputInt", true, 
						1, 2, "T")};
		}

		#region Element member functions

		/// <summary>
		/// Which logic to use for output.
		/// </summary>
		[LocalizedText("ElementLogicOutput_OutputLogic", "2|PropCategory_Function")]
		[DefaultValue(InputOutputLogic.Normal)]
		[DisplayOrder(200)]
		public InputOutputLogic OutputLogic 
		{
			get { return m_enOutputLogic; }
			set 
			{ 
				if (! object.Equals(value, m_enOutputLogic))
				{
					InputOutputLogic enOldOutputLogic = m_enOutputLogic; 
					m_enOutputLogic = value;
					PropertyChanged("OutputLogic", enOldOutputLogic, m_enOutputLogic);
				}
			}
		}

		/// <summary>
		/// Get/set the linked sensor type.
		/// </summary>
		[LocalizedText("ElementLogicOutput_ObjectType", "2|PropCategory_Function")]
		[DefaultValue(ObjectType.External)]
		[DisplayOrder(210)]
		[AffectsCommunicationObjectVisibility]
		public ObjectType ObjectType 
		{
			get { return m_enObjectType; }
			set 
			{
				if (! object.Equals(value, m_enObjectType))
				{
					// This runs before the field changes. A declined prompt throws
					// OperationAbortedException and leaves ObjectType unchanged.
					CheckOkToDeleteAssociations("ObjectType", value);

					ObjectType enOldObjectType = m_enObjectType; 
					m_enObjectType = value;
					PropertyChanged("ObjectType", enOldObjectType, m_enObjectType);
					
					// The visibility of OutputExt and OutputInt follows ObjectType, so it must be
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

			// Output captions use UniquenessRule.None, unlike the gate and the inputs, which use
			// Global.
			string	strCaption = GetStdCaption(clRes, UniquenessRule.None);
			Caption = clRes.FindOrAddTextResource(strCaption);
		}

		/// <summary>
		/// Create all external communication objects.
		/// </summary>
		protected override void CreateExternalCommunicationObjects()
		{
			m_aclExternalCommunicationObjects = new CommunicationObject[] { new CommunicationObject(this, "OutputExt", false, 
				1, 2, "T") };
		}

		/// <summary>
		/// Determine if a communcation object is visible or not.
		/// </summary>
		protected override bool IsCommunicationObjectVisible(CommunicationObject co)
		{
		
			// For External only OutputExt is visible, and for Internal only OutputInt.
			if (co.Name == "OutputExt")
				return this.ObjectType == ObjectType.External;
			if (co.Name == "OutputInt")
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
							(co.Name == "OutputExt"))
						clWithGrpAddrs.Add(co);
					// An OutputInt with group addresses is collected whenever the new type is not
					// Internal, in line with its visibility rule.
					if ((((ObjectType) value) != ObjectType.Internal) &&
							(co.Name == "OutputInt"))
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
			ushort ushSizeIndex = ctxt.WriteElementHeader(0, ParamDesc.LogicOutput);
			ctxt.WriteElementData((ResourceRef)Caption);
			ctxt.WriteElementData((byte)OutputLogic);
			ctxt.WriteElementData((byte)ObjectType);

			ushort wCommObjectIndexOffset = 65535; // FFFF for undefined since block is 0 in "InformationObject" block
			ushort wCommObjectValueOffset = 65535;
			// Either the offset position is registered before the two words below are written and
			// patched later, or the objects are created and their real offsets written now.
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
			OutputLogic = (InputOutputLogic)ctxt.ReadElementDataByte();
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
		protected LogicOutput(SerializationInfo clInfo, StreamingContext clContext) : base(clInfo, clContext)
		{
		}

		#endregion
	}
}

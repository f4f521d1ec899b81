/*
 * A presence simulation channel whose DataType selects which of seven sized data communication
 * objects is visible. Before DataType changes, CheckOkToDeleteAssociations asks whether group
 * addresses on objects about to be hidden may be dropped, and throws to abort the change if not.
 * CreateImage and LoadFromImage write and read the caption, the data type and the visible objects'
 * index and count in the same order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Presence simulation channel.
	/// </summary>
	[LocalizedText("ElementClass_PresenceSimulationChannel")]
	[UIImage(UIElementImageIndex.PresenceSimulationChannel)]
	[Serializable()]
	public class PresenceSimulationChannel : FunctionElement
	{
		#region Attributes
		#region General

		private DataTypePresSimu m_enDataType;
		
		#endregion
		#endregion
		
		#region Construction
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public PresenceSimulationChannel()
		{
			// Starting at Size1Bit makes Data1Bit the initially visible data object.
			m_enDataType = DataTypePresSimu.Size1Bit;
		}
		
		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		protected PresenceSimulationChannel(SerializationInfo clInfo, StreamingContext clContext)
			: base(clInfo, clContext)
		{
		}
		
		#endregion
		#region Internal element access

		[LocalizedText("ElementPresenceSimulationChannel_DataType", "2|PropCategory_Function")]
		[DefaultValue(DataTypePresSimu.Size1Bit)]
		[AffectsCommunicationObjectVisibility]
		[DisplayOrder(200)]
		public DataTypePresSimu DataType
		{
			get
			{
				return m_enDataType;
			}
			set
			{
				if(! Equals(value, m_enDataType))
				{
					// This check runs before the field changes, so an OperationAbortedException
					// leaves DataType and the visible objects as they were.
					CheckOkToDeleteAssociations("DataType", value);
					DataTypePresSimu enOldValue = m_enDataType;
					m_enDataType = value;
					PropertyChanged("DataType", enOldValue, m_enDataType);
					// Visibility is refreshed only after the field holds the new type, because
					// IsCommunicationObjectVisible reads DataType.
					CommunicationObjectVisibilityChanged();
				}
			}
		}
		#endregion
		
		#region Initialization
		
		public override void InitializeCaption()
		{
			if(null == Root) { return; }
			if(null == Root.Device) { return; }
			TextResourceManager clTRM = Root.Device.TextResourceManager;
			if(null == clTRM) { return; }
			
			// Uses UniquenessRule.Global, whereas the parent page uses None.
			string strCaption = GetStdCaption(clTRM, UniquenessRule.Global);
			Caption = clTRM.FindOrAddTextResource(strCaption);
		}
		
		#endregion
		#region Internal element access

		protected override void CreateExternalCommunicationObjects()
		{
			m_aclExternalCommunicationObjects = new CommunicationObject[]
				{
					new CommunicationObject(this, "Data1Bit", false,
						CommunicationObjectLength.Bit1, "WTU"),
					new CommunicationObject(this, "Data2Bit", false,
						CommunicationObjectLength.Bit2, "WTU"),
					new CommunicationObject(this, "Data4Bit", false,
						CommunicationObjectLength.Bit4, "WTU"),
					new CommunicationObject(this, "Data1Byte", false,
						CommunicationObjectLength.Byte1, "WTU"),
					new CommunicationObject(this, "Data2Byte", false,
						CommunicationObjectLength.Byte2, "WTU"),
					new CommunicationObject(this, "Data4Byte", false,
						CommunicationObjectLength.Byte4, "WTU"),
					new CommunicationObject(this, "Data14Byte", false,
						CommunicationObjectLength.Byte14, "WTU"),
				};
		}
		
		#endregion
		#region Communication Object Support
		
		protected override bool IsCommunicationObjectVisible(CommunicationObject co)
		{
			// Each data object is visible only when its name matches DataType; for example,
			// Size2Byte leaves only Data2Byte visible among the seven. Objects with any other name
			// are always visible.
			if(co.Name == "Data1Bit") return DataType == DataTypePresSimu.Size1Bit;
			if(co.Name == "Data2Bit") return DataType == DataTypePresSimu.Size2Bit;
			if(co.Name == "Data4Bit") return DataType == DataTypePresSimu.Size4Bit;
			if(co.Name == "Data1Byte") return DataType == DataTypePresSimu.Size1Byte;
			if(co.Name == "Data2Byte") return DataType == DataTypePresSimu.Size2Byte;
			if(co.Name == "Data4Byte") return DataType == DataTypePresSimu.Size4Byte;
			if(co.Name == "Data14Byte") return DataType == DataTypePresSimu.Size14Byte;
			return true;
		}
		
		#endregion
		#region Property Change Helper Functions

		/// <summary>
		/// Check if any Group Address would be deleted when changing this property,
		/// display a message box to the user and confirm.
		/// Throws an OperationAbortedException if the property value must not be changed.
		/// </summary>
		private void CheckOkToDeleteAssociations(string strProperty, object value)
		{
			ArrayList clAL = new ArrayList();
			foreach(CommunicationObject co in CommunicationObjects)
			{
				// Objects without group addresses lose nothing when hidden, so they are skipped.
				if(co.GroupAddresses.Length <= 0) { continue; }
				if(strProperty == "DataType")
				{
					// Collects each data object that has group addresses but does not match the
					// new type; for example, switching to Size1Byte while Data1Bit has addresses
					// adds Data1Bit to the list.
					if(!((DataTypePresSimu) value == DataTypePresSimu.Size1Bit)     && co.Name == "Data1Bit")     { clAL.Add(co); }
					if(!((DataTypePresSimu) value == DataTypePresSimu.Size2Bit)     && co.Name == "Data2Bit")     { clAL.Add(co); }
					if(!((DataTypePresSimu) value == DataTypePresSimu.Size4Bit)     && co.Name == "Data4Bit")     { clAL.Add(co); }
					if(!((DataTypePresSimu) value == DataTypePresSimu.Size1Byte)    && co.Name == "Data1Byte")    { clAL.Add(co); }
					if(!((DataTypePresSimu) value == DataTypePresSimu.Size2Byte)    && co.Name == "Data2Byte")    { clAL.Add(co); }
					if(!((DataTypePresSimu) value == DataTypePresSimu.Size4Byte)    && co.Name == "Data4Byte")    { clAL.Add(co); }
					if(!((DataTypePresSimu) value == DataTypePresSimu.Size14Byte)   && co.Name == "Data14Byte")   { clAL.Add(co); }
				}
			}
			if(clAL.Count > 0)
			{
				// If the confirmation is declined, the exception stops the DataType setter before
				// the field is assigned.
				if(! OkToDeleteAssociations(this, strProperty, (CommunicationObject[]) clAL.ToArray(typeof(CommunicationObject))))
				{
					throw new OperationAbortedException();
				}
			}
		}

		#endregion
		#region .cct File Support
		
		public override void CreateImage(CreateImageContext ctxt)
		{
			InvalidateCommunicationObjectIndexes();
			
			ushort iElementSizePosition = ctxt.WriteElementHeader(0, ParamDesc.PresenceSimulationChannel);
			ctxt.WriteElementData(Caption);
			ctxt.WriteElementData((byte) DataType);
			ushort wComIndex, wComCount;
			// VisibleCommunicationObjects depends on DataType, so only the data object for the
			// current type, plus any objects that are always visible, is written.
			ctxt.CreateCommunicationObjects(VisibleCommunicationObjects, out wComIndex, out wComCount);
			ctxt.WriteElementData(wComIndex);
			ctxt.WriteElementData(wComCount);
			ctxt.PatchElementSize(iElementSizePosition);
		}
		
		public override void LoadFromImage(LoadImageContext ctxt)
		{
			Caption = ctxt.ReadElementDataTextRef();
			// DataType is set through the property before ReadCommunicationObjects runs, so the
			// visible set matches the stored type and the stored index and count line up with the
			// objects CreateImage wrote.
			DataType = (DataTypePresSimu) ctxt.ReadElementDataByte();
			ushort wComIndex = ctxt.ReadElementDataWord();
			ushort wComCount = ctxt.ReadElementDataWord();
			ctxt.ReadCommunicationObjects(VisibleCommunicationObjects, wComIndex, wComCount);
		}
		
		#endregion
	}
}

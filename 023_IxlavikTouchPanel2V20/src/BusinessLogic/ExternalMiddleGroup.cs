/*
 * Models the middle part of a group address, numbered 0 to 7 within one ExternalMainGroup, and
 * owns a lazily created GroupAddresses collection. Address changes pass CheckNewAddressOK, which
 * checks the range, uniqueness within the parent and the 0/0/0 case, and are then reported through
 * PropertyChanged. The parent reference is written into the serialized data. When deserialization
 * completes, OnDeserialization puts this group back into the parent's MiddleGroups, and
 * UpdateAfterDeserialize later sets the parent again and relinks the group addresses below it.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Runtime.Serialization;
using CabLib;
using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Summary description for ExternalMiddleGroup.
	/// </summary>

	[Serializable]
	[LocalizedText("GroupAddress_MiddleGroup")]
	[UIImage(UIGroupAddressImageIndex.MiddleGroup)]
	public class ExternalMiddleGroup : GroupAddressBase, IDeserializationCallback
	{
		/// <summary>
		/// Although marked NonSerialized, this field is written under "ParentMainGroup" by
		/// GetObjectData and read back by the serialization constructor.
		/// </summary>
		[NonSerialized]
		private ExternalMainGroup m_clParent;
		private GroupAddresses m_clGroupAddresses;

		public ExternalMiddleGroup(ushort wAddress)
		{
			m_clParent = null;
			m_wAddress = wAddress;
			m_clGroupAddresses = null;
		}

		public override string ToString()
		{
			return (string.Format("{0} {1}", AddressAsText, Name));
		}

		#region Properties

		[Browsable(false)]
		public override GroupAddressCollection ParentGroupAddressCollection
		{
			get
			{
				// Needs Parent to be set, otherwise this dereferences null.
				return (m_clParent.MiddleGroups);
			}
		}

		[Browsable(false)]
		public override bool Internal
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public ExternalMainGroup Parent
		{
			get 
			{
				return m_clParent;
			}
			set
			{
				m_clParent = value;
			}
		}

		[Browsable(false)]
		public override Device Device
		{
			get
			{
				// A detached middle group yields null here instead of throwing.
				if (Parent == null)
				{
					return (null);
				}
				return (Parent.Device);
			}
		}

		internal void UpdateAfterDeserialize(ExternalMainGroup clMainGroup)
		{
			m_clParent = clMainGroup;
			GroupAddresses.UpdateAfterDeserialize(this);
		}

		[Range(0, 7)]
		[LocalizedText("GroupAddress_Address", "1|PropCategory_General")]
		[DisplayOrder(100)]
		public override ushort Address
		{
			get
			{
				return m_wAddress;
			}
			set
			{
				if (Internal)
				{
					throw new ArgumentException();
				}
				if (!object.Equals(value, m_wAddress))
				{
					if (ReadOnly)
					{
						throw new InvalidOperationException(ResFactory.ResourceManager.GetString("Message_GroupAddressReadonly"));
					}
					// With no parent, only the range check applies.
					CheckNewAddressOK(Parent, value);
					ushort wOldValue = m_wAddress;
					m_wAddress = value;
					PropertyChanged("Address", wOldValue, m_wAddress);
				}
			}
		}

		[Browsable(false)]
		public override ushort CompleteAddress
		{
			get
			{
				// Main group 3 with middle group 2 gives (2 << 8) + 6144 = 6656. This requires a
				// parent.
				return ((ushort)((m_wAddress << 8) + Parent.CompleteAddress));
			}
		}

		[Browsable(false)]
		public string AddressAsText
		{
			get 
			{
				if (Parent != null)
				{
					// Produces text such as "3/2", or "-/2" when the group is detached.
					return (string.Format("{0}/{1}", Parent.Address, Address));
				}
				else
				{
					return (string.Format("-/{0}", Address));
				}
			}
		}

		[Browsable(false)]
		public GroupAddresses GroupAddresses
		{
			get
			{
				if (m_clGroupAddresses == null)
				{
					m_clGroupAddresses = new GroupAddresses(this);
				}
				return (m_clGroupAddresses);
			}
		}

		#endregion

		public void CheckNewAddressOK(ExternalMainGroup clMainGroup, ushort wNewAddress)
		{
			// The limit of 7 matches Range(0, 7) and the eight slots used by
			// ExternalMiddleGroups.GetNextFreeAddress.
			if(wNewAddress > 7)
				ReportAddressOutOfRange(wNewAddress, 0, 7);

			if (clMainGroup != null)
			{
				ExternalMiddleGroup clGroup = clMainGroup.MiddleGroups.FindByAddress(wNewAddress);
				if ((clGroup != null) && (clGroup != this))
				{
					ReportAddressNotUnique(wNewAddress);
				}
				// Moving to 0 is rejected only when the main group is also 0 and this group
				// already holds group address 0. For example, 0/1/0 cannot become 0/0/0.
				if ((wNewAddress == 0) && (clMainGroup.Address == 0) && (GroupAddresses.FindByAddress(0) != null))
				{
					ReportWouldCreateAddress0();
				}
			}
		}

		#region ISerializable Member
		protected ExternalMiddleGroup(SerializationInfo clInfo, StreamingContext clContext) 
			: base(clInfo, clContext)
		{
			m_clParent = (ExternalMainGroup)clInfo.GetValue("ParentMainGroup", typeof(ExternalMainGroup));
			m_clGroupAddresses = (GroupAddresses)clInfo.GetValue("GroupAddresses", typeof(GroupAddresses));
		}

		public override void GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			base.GetObjectData(clInfo, clContext);
			clInfo.AddValue("ParentMainGroup", m_clParent);
			clInfo.AddValue("GroupAddresses", m_clGroupAddresses);
		}
		#endregion

		#region IDeserializationCallback Member

		/// <summary>
		/// The parent collection's serialization constructor starts with an empty list, so each
		/// middle group adds itself back here. AddAfterDeserialization ignores a repeated add.
		/// </summary>
		public void OnDeserialization(object sender)
		{
			if (m_clParent != null)
			{
				m_clParent.MiddleGroups.AddAfterDeserialization(this);
			}
		}

		#endregion
	}
}

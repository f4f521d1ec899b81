/*
 * Models the top level of a three-part group address. It belongs to a Device and owns a lazily
 * created collection of middle groups. Setting Address runs CheckNewAddressOK before storing the
 * value and then reports the old and new values through PropertyChanged. The parent device link is
 * not serialized, so after deserialization UpdateAfterDeserialize must be called to restore it and
 * pass the main group down to every middle group. CompleteAddress places the main group number in
 * bit 11 and above, and the lower levels add their parts below it.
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
	/// Summary description for ExternalMainGroup.
	/// </summary>
	/// 
	[Serializable]
	[UIImage(UIGroupAddressImageIndex.MainGroup)]
	[LocalizedText("GroupAddress_MainGroup")]
	public class ExternalMainGroup : GroupAddressBase
	{
		/// <summary>
		/// Stays null until MiddleGroups is first read, or until the serialization constructor sets
		/// it.
		/// </summary>
		private ExternalMiddleGroups m_clMiddleGroups;
		/// <summary>
		/// Not serialized; stays null until Parent is assigned or UpdateAfterDeserialize runs.
		/// </summary>
		[NonSerialized]
		private Device m_clParent;
		
		public ExternalMainGroup(ushort wAddress)
		{
			m_clParent = null;
			m_wAddress = wAddress;
			m_clMiddleGroups = null;
		}

		#region Properties

		[Browsable(false)]
		public string AddressAsText
		{
			get {
				return (string.Format("{0}", Address));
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

		/// <summary>
		/// The static upper bound of 15 is replaced with Device.MaxMainGroupAddress in
		/// InitElementPropertyDescriptor.
		/// </summary>
		[DisplayOrder(100)]
		[LocalizedText("GroupAddress_Address", "1|PropCategory_General")]
		[Range(0, 15)]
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
				// Assigning the current value returns early, so no read-only, range or uniqueness
				// check runs and no change is reported.
				if (!object.Equals(value, m_wAddress))
				{
					if (ReadOnly)
					{
						throw new InvalidOperationException(ResFactory.ResourceManager.GetString("Message_GroupAddressReadonly"));
					}
					// Without a parent, the uniqueness check is skipped and only the range and
					// 0/0/0 checks apply.
					CheckNewAddressOK(Parent == null ? null : Parent.ExternalMainGroups, value);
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
				// For example, main group 3 gives 3 << 11 = 6144;
				// ExternalMiddleGroup.CompleteAddress adds its own bits to this value.
				return ((ushort)(m_wAddress << 11));
			}
		}

		[Browsable(false)]
		public ExternalMiddleGroups MiddleGroups
		{
			get
			{
				if (m_clMiddleGroups == null)
				{
					m_clMiddleGroups = new ExternalMiddleGroups(this);
				}
				return (m_clMiddleGroups);
			}
		}

		[Browsable(false)]
		public Device Parent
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
				return (m_clParent);
			}
		}

		[Browsable(false)]
		public override GroupAddressCollection ParentGroupAddressCollection
		{
			get
			{
				// Dereferences the parent directly, so Parent must be set before this is read.
				return (m_clParent.ExternalMainGroups);
			}
		}

		#endregion

		/// <summary>
		/// Relinks the graph after deserialization. It sets the device and has the middle groups,
		/// and through them their group addresses, point back to this object.
		/// </summary>
		internal void UpdateAfterDeserialize(Device clDevice)
		{
			m_clParent = clDevice;
			MiddleGroups.UpdateAfterDeserialize(this);
		}

		[Browsable(false)]
		public override string ToString()
		{
			return (string.Format("{0} {1}", AddressAsText, Name));
		}

		protected override void InitElementPropertyDescriptor(ElementPropertyDescriptor clDescr)
		{
			if (clDescr.Name == "Address")
			{
				RangeAttribute clRange = (RangeAttribute) clDescr.Attributes[typeof(RangeAttribute)];
				if (clRange != null)
				{
					// Gives the property descriptor the device's real maximum instead of the
					// attribute's fixed 15.
					clRange.MaxValue = Device.MaxMainGroupAddress;
				}
			}
			base.InitElementPropertyDescriptor(clDescr);
		}

		public void CheckNewAddressOK(ExternalMainGroups clCollection, ushort wNewAddress)
		{
			// Each Report helper throws, so the checks run in order and stop at the first failure:
			// range, then uniqueness among siblings, then 0/0/0.
			if(wNewAddress > Device.MaxMainGroupAddress)
				ReportAddressOutOfRange(wNewAddress, 0, Device.MaxMainGroupAddress);

			if (clCollection != null)
			{
				ExternalMainGroup clGroup = clCollection.FindByAddress(wNewAddress);
				if ((clGroup != null) && (clGroup != this))
				{
					ReportAddressNotUnique(wNewAddress);
				}
			}

			// to be safe create address 0/0/0 is disallowed
			if (wNewAddress == 0)
			{
				// The check fails only if middle group 0 here already contains group address 0.
				// For example, moving main group 2 to 0 while it holds 2/0/0 would produce 0/0/0.
				ExternalMiddleGroup clMiddleGroup = MiddleGroups.FindByAddress(0);
				if ((clMiddleGroup != null) && (clMiddleGroup.GroupAddresses.FindByAddress(0) != null))
				{
					ReportWouldCreateAddress0();
				}
			}
		}
	
		#region ISerializable Member
		protected ExternalMainGroup(SerializationInfo clInfo, StreamingContext clContext) 
			: base(clInfo, clContext)
		{
			// The middle groups come back without their back-pointers; UpdateAfterDeserialize sets
			// them.
			m_clMiddleGroups = (ExternalMiddleGroups) clInfo.GetValue("MiddleGroups", typeof(ExternalMiddleGroups));
		}

		public override void GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			base.GetObjectData(clInfo, clContext);
			clInfo.AddValue("MiddleGroups", m_clMiddleGroups);
		}
		#endregion
	}
}

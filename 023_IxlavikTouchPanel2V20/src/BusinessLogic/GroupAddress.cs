using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.ComponentModel;


using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region GroupAddress
	/// <summary>
	/// Represents a group address.
	/// </summary>
	/// <remarks>
	/// <p>The <see cref="Address"/> is unique within its <see cref="GroupAddress.ParentMiddleGroup"/>,
	/// if the initially assigned address is 0 (try <i>0/1/0</i> for example), it is unique within the device.</p>
	/// <p><b>Internal group addresses</b> address a communication object belonging to the TouchPanel device
	/// itself, e.g. the display of the device. In this case, <see cref="GroupAddressBase.Internal"/> is true.</p>
	/// <p><b>External group addresses</b> address communication objects attached to the bus.
	/// They are members of their <see cref="GroupAddress.ParentMiddleGroup"/>.</p>
	/// </remarks>
	[Serializable]
	[UIImage(UIGroupAddressImageIndex.GroupAddress)]
	[LocalizedText("GroupAddress_GroupAddress")]
	public class GroupAddress : GroupAddressBase, IDeserializationCallback
	{
		#region Member variables
		/// <summary>
		/// The list of <see cref="CommunicationObject"/>.
		/// </summary>
		/// <remarks>
		/// This will usually only contain one object. But the ETS files setting files allow it to be empty and to contain two or more objects.
		/// </remarks>
		ArrayList m_aclCommunicationObjects;
		/// <summary>
		/// The length of this group address.
		/// </summary>
		CommunicationObjectLength m_enLength;
		/// <summary>
		/// Determines whether the group address is internal or external.
		/// </summary>
		bool m_boInternal;
		/// <summary>
		/// The <see cref="ExternalMiddleGroup"/> this group address belongs to.
		/// </summary>
		[NonSerialized]
		ExternalMiddleGroup m_clParentMiddleGroup;
		/// <summary>
		/// The <see cref="Device"/> this internal group address is assigned to.
		/// </summary>
		[NonSerialized]
		Device m_clParentDevice;
		#endregion


		#region Constructor
		/// <summary>
		/// Creates a new internal or external group address.
		/// </summary>
		/// <param name="wAddress">The address.</param>
		/// <param name="boInternal">True, if the address should be internal.</param>.
		public GroupAddress(ushort wAddress, bool boInternal)
		{
			// Whether the address is internal is fixed for the object's lifetime and decides which
			// parent it may have.
			m_boInternal = boInternal;
			m_clParentMiddleGroup = null;
			m_clParentDevice = null;
			m_enLength = CommunicationObjectLength.SizeUnknown;
			m_wAddress = wAddress;
		}
		#endregion


		#region Overridden functions
		/// <summary>
		/// Returns a string representation of this object.
		/// </summary>
		/// <returns>The concatenation of <see cref="AddressAsText"/> and <see cref="Name"/>.</returns>
		public override string ToString()
		{
			return string.Format("{0} {1}", this.AddressAsText, this.Name);
		}
		#endregion


		#region Internal vs. external
		/// <summary>
		/// Gets a value indicating whether the group address is an internal or external address.
		/// </summary>
		[Browsable(false)]
		public override bool Internal
		{
			get
			{
				return m_boInternal;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="ExternalMiddleGroup"/> this group address belongs to.
		/// </summary>
		/// <exception cref="InvalidOperationException">Thrown if the group address is an <see cref="Internal">internal</see> one.</exception>
		[Browsable(false)]
		public ExternalMiddleGroup ParentMiddleGroup
		{
			get
			{
				return m_clParentMiddleGroup;
			}
			set
			{
				// Internal addresses hang off a Device, never off a middle group.
				if (m_boInternal) throw new InvalidOperationException();
				m_clParentMiddleGroup = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="Device"/> this internal group address is assigned to.
		/// </summary>
		/// <exception cref="InvalidOperationException">Thrown if the group address is an <see cref="Internal">external</see> one.</exception>
		[Browsable(false)]
		public Device ParentDevice
		{
			get
			{
				if (!m_boInternal) throw new InvalidOperationException();
				return m_clParentDevice;
			}
			set
			{
				if (!m_boInternal) throw new InvalidOperationException();
				m_clParentDevice = value;
			}
		}

		/// <summary>
		/// Gets the device this group address belongs to.
		/// </summary>
		[Browsable(false)]
		public override Device Device
		{
			get
			{
				if (m_boInternal)
				{
					return ParentDevice;
				}
				else
				{
					// An external address not yet placed in a middle group has no device.
					if (ParentMiddleGroup == null) return null;
					return ParentMiddleGroup.Device;
				}
			}
		}

		/// <summary>
		/// Updates the parent middle group.
		/// </summary>
		/// <param name="clMiddleGroup">The parent <see cref="ExternalMiddleGroup"/>.</param>
		/// <remarks>This method is called by upgrading code after deserialization.</remarks>
		internal void UpdateAfterDeserialize(ExternalMiddleGroup clMiddleGroup)
		{
			m_clParentMiddleGroup = clMiddleGroup;
		}

		/// <summary>
		/// Updates the parent device.
		/// </summary>
		/// <param name="clDevice">The parent <see cref="Device"/>.</param>
		/// <remarks>This method is called by upgrading code after deserialization.</remarks>
		internal void UpdateAfterDeserialize(Device clDevice)
		{
			m_clParentDevice = clDevice;
		}
		#endregion


		#region Main group, middle group, group address
		/// <summary>
		/// Gets or sets the unique address within the <see cref="ParentMiddleGroup">middle group</see>.
		/// </summary>
		[Browsable(false)]
		public override ushort Address
		{
			get
			{
				return m_wAddress;
			}
			set
			{
				// Assigning an unchanged value does nothing: there is no check and no change
				// event.
				if (!object.Equals(value, m_wAddress))
				{
					if (this.ReadOnly)
						throw new InvalidOperationException(ResFactory.ResourceManager.GetString("Message_GroupAddressReadonly"));

					if (this.Internal)
					{
						// Each check runs before the field changes. A rejection is reported
						// through the Report methods, and the field is written only if they
						// return.
						CheckNewAddressOK(this.ParentDevice, value);
					}
					else
					{
						CheckNewAddressOK(this.ParentMiddleGroup, value);
					}

					ushort wOldAddress = m_wAddress;
					m_wAddress = value;
					this.PropertyChanged("Address", wOldAddress, m_wAddress);
				}
			}
		}

		/// <summary>
		/// Gets or sets the address within the <see cref="ParentMiddleGroup">middle group</see> as it is seen by the user.
		/// </summary>
		/// <remarks>
		/// The byte <see cref="Address"/> is only used internally. This property will also update the <see cref="ParentMiddleGroup"/> if required.
		/// </remarks>
		[Range((ushort)0, (ushort)255)]
		[DisplayOrder(100)]
		[LocalizedText("GroupAddress_Address", "1|PropCategory_General")]
		public ushort AddressForUser
		{
			get
			{
				if (this.Internal)
				{
					return m_wAddress;
				}
				else
				{
					// With two-level addressing the user sees the middle group in the high byte.
					// For example, middle group 3 and address 5 give 3*256+5 = 773.
					if (Device.TwoLevelGroupAddresses)
					{
						return (ushort)(m_wAddress + (this.ParentMiddleGroup.Address << 8));
					}
					else
					{
						return m_wAddress;
					}
				}
			}
			set
			{
				if (!object.Equals(value, this.AddressForUser))
				{
					if (this.ReadOnly)
						throw new InvalidOperationException(ResFactory.ResourceManager.GetString("Message_GroupAddressReadonly"));

					ushort wOldAddress = this.AddressForUser;

					// Internal addresses and three-level addressing map directly to Address, with
					// its checks.
					if (this.Internal || !Device.TwoLevelGroupAddresses)
					{
						Address = value;
					}
					else
					{
						// set middle group ...
						ExternalMainGroup clMainGroup = this.ParentMiddleGroup.Parent;
						// minimum address is 0 (1 if main group is 0)
						ushort wMinimum = 0;
						// Main group 0 with user address 0 would give the complete address 0, so
						// the minimum becomes 1. The upper limit of 2047 is 11 bits: 7 for the
						// middle group and 8 for the address.
						if (clMainGroup.Address == 0) wMinimum = 1;
						if (value < wMinimum || value > 2047) ReportAddressOutOfRange(value, wMinimum, 2047);

						// The value is split back into its parts, for example 773 gives middle
						// group 3 and address 5.
						ushort wMiddleGroup = (ushort)(value >> 8);
						ushort wGroupAddress = (ushort)(value & 255);
						// A move to another middle group bypasses the Address setter, so the
						// new group is checked directly below.
						if (wMiddleGroup != this.ParentMiddleGroup.Address)
						{
							// insert group address into new middle group
							ParentUndoUnit clUndoUnit = null;
							// The move is grouped as one undo step when undo is active. If it
							// fails, the unit is closed with false and the exception is thrown
							// again.
							if (this.Device.UndoManager != null && this.Device.UndoManager.Enabled)
							{ // enclose actions in undo unit
								clUndoUnit = new ParentUndoUnit(false, null);
								this.Device.UndoManager.Open(clUndoUnit);
							}
							try
							{
								ExternalMiddleGroup clNewMiddleGroup = clMainGroup.MiddleGroups.FindByAddress(wMiddleGroup);
								if (clNewMiddleGroup == null)
								{ // create middle group
									// A middle group that does not exist yet is created on demand.
									clNewMiddleGroup = new ExternalMiddleGroup(wMiddleGroup);
									clMainGroup.MiddleGroups.Add(clNewMiddleGroup);
								}
								CheckNewAddressOK(clNewMiddleGroup, wGroupAddress);
								// remove group address from old middle group and insert it to new one	
								this.ParentMiddleGroup.GroupAddresses.Remove(this);
								// The address is written after removal from the old group and
								// before insertion into the new one, so the new collection sees
								// the final value.
								m_wAddress = wGroupAddress;
								clNewMiddleGroup.GroupAddresses.Add(this);

								if (clUndoUnit != null)
								{ // close undo unit
									this.Device.UndoManager.Close(clUndoUnit, true);
								}
							}
							catch (Exception)
							{
								if (clUndoUnit != null)
								{ // close undo unit
									this.Device.UndoManager.Close(clUndoUnit, false);
								}
								throw;
							}
						}
						else
						{
							if (wGroupAddress != this.Address) this.Address = wGroupAddress;
						}
					}

					// One AddressForUser change event is raised for the whole change, in addition
					// to any Address event raised above.
					this.PropertyChanged("AddressForUser", wOldAddress, this.AddressForUser);
				}
			}
		}

		/// <summary>
		/// Gets the complete address: Same as <see cref="Address"/> + <see cref="ParentMiddleGroup">middle group</see> address (<see cref="ExternalMiddleGroup.CompleteAddress"/>).
		/// </summary>
		[Browsable(false)]
		public override ushort CompleteAddress
		{
			get
			{
				if (this.Internal)
				{
					return m_wAddress;
				}
				else
				{
					// External addresses require a parent middle group here. Without one this
					// throws.
					return (ushort)(m_wAddress + ParentMiddleGroup.CompleteAddress);
				}
			}
		}

		/// <summary>
		/// Gets the address as a string, for example <i>0/1/2</i>.
		/// </summary>
		[Browsable(false)]
		public string AddressAsText
		{
			get
			{
				if (this.Internal)
				{
					return "int/" + this.Address;
				}
				else
				{
					// Two-level text shows the main group and then the combined value, for example
					// 2/773. A missing parent is shown as "-".
					if (Device.TwoLevelGroupAddresses)
					{
						if (this.ParentMiddleGroup != null && this.ParentMiddleGroup.Parent != null)
						{
							return string.Format("{0}/{1}", this.ParentMiddleGroup.Parent.Address, (this.ParentMiddleGroup.Address << 8) | this.Address);
						}
						else if (this.ParentMiddleGroup != null)
						{
							return string.Format("-/{0}", (this.ParentMiddleGroup.Address << 8) | this.Address);
						}
						else
						{
							return string.Format("-/{0}", this.Address);
						}
					}
					else
					{
						if (this.ParentMiddleGroup != null)
						{
							return string.Format("{0}/{1}", this.ParentMiddleGroup.AddressAsText, this.Address);
						}
						else
						{
							return string.Format("-/-/{0}", this.Address);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the collection of <see cref="CommunicationObject">communication objects</see> belonging to this group address.
		/// </summary>
		/// <remarks>
		/// This collection is maintained via the <see cref="CommunicationObject.GroupAddresses"/> property.
		/// </remarks>
		[LocalizedText("GroupAddress_CommunicationObject", "1|PropCategory_General")]
		[DisplayOrder(350)]
		[Browsable(false)]
		public CommunicationObject[] CommunicationObjects
		{
			get
			{
				if (m_aclCommunicationObjects == null)
				{
					m_aclCommunicationObjects = new ArrayList();
				}
				// Callers get a copy, so changing the array does not change the associations.
				// Associations change only through CommunicationObject.
				return (CommunicationObject[])m_aclCommunicationObjects.ToArray(typeof(CommunicationObject));
			}
		}
		#endregion


		#region Communication objects and length
		/// <summary>
		/// Gets the length of this group address, used for datapoint types in the ETS variant.
		/// </summary>
		[ReadOnly(true)]
		[LocalizedText("GroupAddress_Length", "1|PropCategory_General")]
		[DisplayOrder(300)]
		public CommunicationObjectLength Length
		{
			get
			{
				// An explicitly set length takes priority. Otherwise the first linked object's
				// length is used, and with no objects the length is SizeUnknown.
				if (m_enLength != CommunicationObjectLength.SizeUnknown)
				{
					return m_enLength;
				}
				else
				{
					if (m_aclCommunicationObjects != null && m_aclCommunicationObjects.Count > 0)
					{
						return ((CommunicationObject)m_aclCommunicationObjects[0]).Length;
					}
					else
					{
						return CommunicationObjectLength.SizeUnknown;
					}
				}
			}
		}
		#endregion


		#region Property descriptors
		/// <summary>
		/// Sets a range of allowed values to the <see cref="AddressForUser"/> property descriptor.
		/// </summary>
		/// <param name="clDescr">The property descriptor.</param>
		protected override void InitElementPropertyDescriptor(ElementPropertyDescriptor clDescr)
		{
			base.InitElementPropertyDescriptor(clDescr);

			if (clDescr.Name == "AddressForUser")
			{
				if (!Internal && ParentMiddleGroup != null)
				{
					// The Range attribute is adjusted per instance to match the checks in the
					// setters: minimum 1 under 0/0, and maximum 0x7ff with two levels.
					RangeAttribute range = (RangeAttribute)clDescr.Attributes[typeof(RangeAttribute)];
					if (range != null)
					{
						if (ParentMiddleGroup.Address == 0 && ParentMiddleGroup.Parent != null && ParentMiddleGroup.Parent.Address == 0)
						{
							range.MinValue = 1;
						}
						if (Device.TwoLevelGroupAddresses)
						{
							range.MaxValue = 0x7ff;
						}
					}
				}
			}
		}
		#endregion


		#region Checking
		/// <summary>
		/// Checks whether a new address for an <see cref="ExternalMiddleGroup"/> is valid.
		/// </summary>
		/// <param name="clMiddleGroup">The desired <see cref="ExternalMiddleGroup"/>.</param>
		/// <param name="wNewAddress">The desired <see cref="Address"/>.</param>
		public void CheckNewAddressOK(ExternalMiddleGroup clMiddleGroup, ushort wNewAddress)
		{
			if (clMiddleGroup != null && clMiddleGroup.Parent != null)
			{
				// Middle group 0 under main group 0 would make address 0 the complete address 0,
				// which is rejected.
				if (clMiddleGroup.Address == 0 && clMiddleGroup.Parent != null && clMiddleGroup.Parent.Address == 0 && wNewAddress == 0)
				{
					ReportAddressOutOfRange(wNewAddress, 1, 0xff);
				}
				
				GroupAddress clSameAddress = clMiddleGroup.GroupAddresses.FindByAddress(wNewAddress);
				// Finding this same object again is allowed, so an address can be re-validated
				// without error.
				if (clSameAddress != null && clSameAddress != this)
				{
					ReportAddressNotUnique(wNewAddress);
				}
				if (wNewAddress == 0 && clMiddleGroup.CompleteAddress == 0)
				{
					ReportWouldCreateAddress0();
				}
			}
		}

		/// <summary>
		/// Checks whether a new address for an <see cref="Device"/> (internal group address) is valid.
		/// </summary>
		/// <param name="clDevice">The desired <see cref="Device"/>.</param>
		/// <param name="wNewAddress">The desired <see cref="Address"/>.</param>
		public void CheckNewAddressOK(Device clDevice, ushort wNewAddress)
		{
			if (clDevice != null)
			{
				// Internal addresses start at 1.
				if (wNewAddress == 0)
				{
					ReportAddressOutOfRange(wNewAddress, 1, 0xff);
				}

				// The lookup goes through this.Device, not clDevice, so it uses the current
				// parent's list.
				GroupAddress clSameAddress = this.Device.InternalGroupAddresses.FindByAddress(wNewAddress);
				if (clSameAddress != null && clSameAddress != this)
				{
					ReportAddressNotUnique(wNewAddress);
				}
			}
		}
		#endregion


		#region Associated communication object administration
		/// <summary>
		/// Removes all associations to communication objects.
		/// </summary>
		public void RemoveAllAssociations()
		{
			if (m_aclCommunicationObjects != null)
			{
				// Each pass removes the entry at index 0, either through the object or directly,
				// so the loop ends.
				while (m_aclCommunicationObjects.Count > 0)
				{
					CommunicationObject clObject = (CommunicationObject)m_aclCommunicationObjects[0];
					// If the object no longer lists this address, RemoveGroupAddress would not
					// call back. The stale entry is dropped here so the loop does not run forever.
					if (Array.IndexOf(clObject.GroupAddresses, this) >= 0)
					{ // the remove will remove it from the list, too
						clObject.RemoveGroupAddress(this);
					}
					else
					{ // Remove will do nothing, because the CommunicationObject.GroupAddresses.Remove method instantly calls us, so there is no clObject anymore.
						m_aclCommunicationObjects.RemoveAt(0);
					}
				}
			}
		}

		/// <summary>
		/// Adds an association to the specified object.
		/// </summary>
		/// <param name="clCommunicationObject">The <see cref="CommunicationObject"/> to be associated.</param>
		internal void InternalAddCommunicationObject(CommunicationObject clCommunicationObject)
		{
			if (m_aclCommunicationObjects == null) m_aclCommunicationObjects = new ArrayList();
			m_aclCommunicationObjects.Add(clCommunicationObject);
		}

		/// <summary>
		/// Removes the association to the specified object.
		/// </summary>
		/// <param name="clCommunicationObject">The <see cref="CommunicationObject"/> whose association should be removed.</param>
		internal void InternalRemoveCommunicationObject(CommunicationObject clCommunicationObject)
		{
			if (m_aclCommunicationObjects != null) m_aclCommunicationObjects.Remove(clCommunicationObject);
		}

		/// <summary>
		/// Sets the length of the group address.
		/// </summary>
		/// <param name="enLength">The new <see cref="CommunicationObjectLength">length</see>.</param>
		public void InternalSetLength(CommunicationObjectLength enLength)
		{
			m_enLength = enLength;
		}
		#endregion


		#region Serialization
		/// <summary>
		/// Protected constructor for deserialization.
		/// </summary>
		/// <param name="clInfo">The instance of <b>SerializationInfo</b> that contains the serialized element.</param>
		/// <param name="clContext">Looking at the context's <b>DeserializationContext</b> property you can get the version of the serialized object.</param>
		protected GroupAddress(SerializationInfo clInfo, StreamingContext clContext) :
			base(clInfo, clContext)
		{
			m_boInternal = clInfo.GetBoolean("Internal");
			// The length is stored as a byte, matching GetObjectData.
			m_enLength = (CommunicationObjectLength)clInfo.GetByte("Length");
			if (!m_boInternal)
			{
				// Only external addresses store a parent. The internal parent device is restored
				// through UpdateAfterDeserialize.
				m_clParentMiddleGroup = (ExternalMiddleGroup)clInfo.GetValue("ParentMiddleGroup", typeof(ExternalMiddleGroup));
			}
		}

		/// <summary>
		/// Extends the serialization of the <b>Element</b>.
		/// </summary>
		/// <remarks>This method will be called by .NET itself to serialize the element.</remarks>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			base.GetObjectData(clInfo, clContext);

			clInfo.AddValue("Internal", m_boInternal);
			clInfo.AddValue("Length", (byte)m_enLength);
			if (!m_boInternal)
			{
				clInfo.AddValue("ParentMiddleGroup", m_clParentMiddleGroup);
			}
		}


		#region IDeserializationCallback Members

		/// <summary>
		/// Runs when the entire object graph has been deserialized.
		/// </summary>
		/// <param name="sender">The object that initiated the callback.</param>
		public void OnDeserialization(Object sender)
		{
			if (m_clParentMiddleGroup != null)
			{
				// Registration with the parent collection waits until the whole graph is rebuilt,
				// because the collection may not be complete while the constructor runs.
				m_clParentMiddleGroup.GroupAddresses.AddAfterDeserialization(this);
			}
		}

		#endregion
		#endregion


		#region Property descriptors
		/// <summary>
		/// Gets the collection of the parent.
		/// </summary>
		[Browsable(false)]
		public override GroupAddressCollection ParentGroupAddressCollection
		{
			get
			{
				if (Internal)
				{
					// This requires a parent, so an unattached address throws here.
					return m_clParentDevice.InternalGroupAddresses;
				}
				else
				{
					return m_clParentMiddleGroup.GroupAddresses;
				}
			}
		}

		/// <summary>
		/// Adds data about associated communication objects.
		/// </summary>
		/// <param name="props">A collection to be extended.</param>
		/// <param name="attributes">The attributes of the element the descriptors are returned for.</param>
		protected override void AddAssociationPropertyDescriptors(PropertyDescriptorCollection props, Attribute[] attributes)
		{
			if (m_aclCommunicationObjects != null)
			{
				for (int iIndex = 0; iIndex < m_aclCommunicationObjects.Count; iIndex++)
				{
					CommunicationObject clCommunicationObject = (CommunicationObject)m_aclCommunicationObjects[iIndex];

					// One read-only descriptor is made per association. Indexing keeps the names
					// unique and the display order follows the list order.
					string strPropertyName = string.Format("CommunicationObject[{0}]", iIndex);
					Attribute[] aclCommunicationObjectAttributes = new Attribute[2];
					aclCommunicationObjectAttributes[0] = new LocalizedTextAttribute(null, "3|PropCategory_CommunicationObjects");
					aclCommunicationObjectAttributes[1] = new DisplayOrderAttribute(1000 + iIndex);
					ElementPropertyDescriptor clDescr = new ElementPropertyDescriptor(strPropertyName, aclCommunicationObjectAttributes);

					clDescr.OverrideDisplayName("");
					clDescr.SetComponentType(typeof(GroupAddress));
					clDescr.SetPropertyType(typeof(CommunicationObject));

					props.Add(clDescr);
				}
			}
		}
		#endregion
	}
	#endregion
}

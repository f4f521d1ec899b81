/*
 * Common base for group addresses and external address groups, providing name and description with
 * length checks, a read-only state, grid descriptors and serialization. Setters validate the
 * value, store it and then report the change to the owning Device through PropertyChanged. The
 * ICustomTypeDescriptor implementation wraps every reflected property in an
 * ElementPropertyDescriptor, lets subclasses adjust each one and add association properties, then
 * sorts them by DisplayOrderAttribute. Subclasses supply the address, the Internal flag, the
 * parent collection and the device.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region class GroupAddressBase
	[Serializable]
	public abstract class GroupAddressBase : ISerializable, ICustomTypeDescriptor, IComparable
	{
		protected string m_strName;
		protected string m_strDescription;
		protected UInt16 m_wAddress;
		private Object m_clPersistenceData;
		public abstract bool Internal { get; }
		protected GroupAddressBase()
		{
			m_clPersistenceData = null;
		}

		/// <summary>
		/// Any non-null persistence data marks the address read-only. The data is not serialized,
		/// so a deserialized instance starts writable.
		/// </summary>
		[Browsable(false)]
		public bool ReadOnly { get { return m_clPersistenceData != null; } }

		[DisplayOrder(200), LocalizedText("GroupAddress_Name", "1|PropCategory_General")]
		public string Name
		{
			get { return m_strName; }
			set
			{
				// Comparing first means that assigning the current value again never throws, even
				// on a read-only address. Null is allowed, and the 50-character limit is skipped
				// for internal addresses.
				if (!Object.Equals(value, m_strName))
				{
					if (ReadOnly)
					{
						throw new InvalidOperationException(ResourceFactory.ResFactory.ResourceManager.GetString("Message_GroupAddressReadonly"));
					}
					if (!Internal && value != null && value.Length > 50)
					{
						throw new ArgumentException(ResourceFactory.ResFactory.ResourceManager.GetString("Message_NameTooLong"));
					}
					string strOldValue = m_strName;
					m_strName = value;
					// The change is reported after the field is updated, and an address without a
					// Device reports nothing.
					PropertyChanged("Name", strOldValue, m_strName);
				}
			}
		}

		[DisplayOrder(210), LocalizedText("GroupAddress_Description", "1|PropCategory_General")]
		public string Description
		{
			get { return m_strDescription; }
			set
			{
				// Same rules as Name, with an 80-character limit for non-internal addresses.
				if (!Object.Equals(value, m_strDescription))
				{
					if (ReadOnly)
					{
						throw new InvalidOperationException(ResourceFactory.ResFactory.ResourceManager.GetString("Message_GroupAddressReadonly"));
					}
					if (!Internal && value != null && value.Length > 80)
					{
						throw new ArgumentException(ResourceFactory.ResFactory.ResourceManager.GetString("Message_DescriptionTooLong"));
					}
					string strOldValue = m_strDescription;
					m_strDescription = value;
					PropertyChanged("Description", strOldValue, m_strDescription);
				}
			}
		}

		[Browsable(false)]
		public object PersistenceData { get { return m_clPersistenceData; } set { m_clPersistenceData = value; } }
		public abstract UInt16 Address { get; set; }
		public abstract UInt16 CompleteAddress { get; }

		[Browsable(false)]
		public GroupAddressCollection GroupAddressCollection
		{
			// Only the two external group kinds return a child collection. GroupAddress and any
			// other subclass return null.
			get
			{
				if (this is GroupAddress)
				{
					return null;
				}
				else if (this is ExternalMainGroup)
				{
					return ((ExternalMainGroup)this).MiddleGroups;
				}
				else if (this is ExternalMiddleGroup)
				{
					return ((ExternalMiddleGroup)this).GroupAddresses;
				}
				return null;
			}
		}

		/// <summary>
		/// Hook for subclasses to append extra descriptors after wrapping, and the base adds none.
		/// </summary>
		protected virtual void AddAssociationPropertyDescriptors(PropertyDescriptorCollection props, Attribute[] attributes)
		{
		}
		[Browsable(false)]
		public abstract GroupAddressCollection ParentGroupAddressCollection { get; }
		[Browsable(false)]
		public abstract Device Device { get; }

		#region ICustomTypeDescriptor
		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}
		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			// Get properties from object
			PropertyDescriptorCollection clOriginal = TypeDescriptor.GetProperties(this, attributes, true);
			// Create new element property descriptors with localization support
			PropertyDescriptorCollection clModified = new PropertyDescriptorCollection(null);
			// InitElementPropertyDescriptor runs on each wrapper before it is added, so a subclass
			// can call SetReadOnly, OverrideConverter and similar on it.
			foreach (PropertyDescriptor clOrigPropDesc in clOriginal)
			{
				ElementPropertyDescriptor clPropDesc = new ElementPropertyDescriptor(clOrigPropDesc);
				InitElementPropertyDescriptor(clPropDesc);
				clModified.Add(clPropDesc);
			}
			// Add props needed by binary editor
			AddAssociationPropertyDescriptors(clModified, attributes);
			// Return sorted by display order
			return clModified.Sort(new ElementPropertyComparer());
		}
		/// <summary>
		/// Same as the filtered overload, but passes null attributes to the association hook.
		/// </summary>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			// Get properties from object
			PropertyDescriptorCollection clOriginal = TypeDescriptor.GetProperties(this, true);
			// Create new element property descriptors with localization support
			PropertyDescriptorCollection clModified = new PropertyDescriptorCollection(null);
			foreach (PropertyDescriptor clOrigPropDesc in clOriginal)
			{
				ElementPropertyDescriptor clPropDesc = new ElementPropertyDescriptor(clOrigPropDesc);
				InitElementPropertyDescriptor(clPropDesc);
				clModified.Add(clPropDesc);
			}
			// Add props needed by binary editor
			AddAssociationPropertyDescriptors(clModified, null);
			// Return sorted by display order
			return clModified.Sort(new ElementPropertyComparer());
		}
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}
		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}
		#endregion

		#region IComparable Members
		public int CompareTo(object obj)
		{
			// Only instances of the identical runtime type with the same Internal flag can be
			// compared, and anything else throws ArgumentException. Ordering uses the abstract
			// Address property.
			if (obj.GetType() != this.GetType())
			{
				throw new ArgumentException();
			}
			if (((GroupAddressBase)obj).Internal != this.Internal)
			{
				throw new ArgumentException();
			}
			return Address.CompareTo(((GroupAddressBase)obj).Address);
		}
		#endregion

		#region ISerializable Members
		/// <summary>
		/// The keys "Name", "Description" and "Address" must match GetObjectData, and persistence
		/// data is not restored.
		/// </summary>
		protected GroupAddressBase(SerializationInfo clInfo, StreamingContext clContext)
		{
			m_strName = clInfo.GetString("Name");
			m_strDescription = clInfo.GetString("Description");
			// Address
			m_wAddress = clInfo.GetUInt16("Address");
		}
		/// <summary>
		/// Subclasses overriding this write their own values, and the three keys above are written
		/// only if this base method runs.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			clInfo.AddValue("Name", m_strName);
			clInfo.AddValue("Description", m_strDescription);
			// Address
			clInfo.AddValue("Address", m_wAddress);
		}
		#endregion

		protected virtual void InitElementPropertyDescriptor(ElementPropertyDescriptor clDescr)
		{
		}
		protected void PropertyChanged(string strProperty, object clOldValue, object clNewValue)
		{
			Device clDevice = this.Device;
			if (clDevice != null)
			{
				clDevice.GroupAddressPropertyChanged(this, strProperty, clOldValue, clNewValue, true);
			}
		}
		#region Error reporting
		/// <summary>
		/// Formats the range message and always throws, so it never returns to the caller.
		/// </summary>
		protected void ReportAddressOutOfRange(UInt16 wValue, UInt16 wMinValue, UInt16 wMaxValue)
		{
			string strMessage = string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_AddressValueOutOfRange"), wValue, wMinValue, wMaxValue);
			throw new ArgumentOutOfRangeException("Address", wValue, strMessage);
		}
		protected void ReportAddressNotUnique(UInt16 wValue)
		{
			string strMessage = string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_AddressAlreadyExists"), wValue);
			throw new ArgumentException(strMessage, "Address");
		}
		protected void ReportWouldCreateAddress0()
		{
			// The sample address in the message follows the device's two-level or three-level
			// address format.
			string strMessage = string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_InvalidGroupAddress"), Device.TwoLevelGroupAddresses ? "0/0" : "0/0/0");
			throw new ArgumentException(strMessage, "Address");
		}
		#endregion
	}
	#endregion
}

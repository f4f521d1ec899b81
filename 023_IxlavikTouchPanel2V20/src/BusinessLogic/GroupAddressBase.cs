/*
 * Abstract base for the group address levels. It stores the raw level number in m_wAddress and
 * serializes it under "Address". Derived levels supply Address, CompleteAddress, Device and their
 * parent collection. The Report helpers build an ErrorItem with a resource key and arguments and
 * throw ErrorException, so a call to one of them never returns normally.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using CabLib;
using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Summary description for GroupAddressBase.
	/// </summary>
	/// 
	[Serializable]
	public abstract class GroupAddressBase : UndoableElement
	{
		protected ushort m_wAddress;

		#region Properties

		[Browsable(false)]
		public abstract GroupAddressCollection ParentGroupAddressCollection
		{
			get;
		}

		/// <summary>
		/// Returns false here; the Address setters and ExternalMiddleGroups.Remove refuse changes
		/// when an override returns true.
		/// </summary>
		[Browsable(false)]
		public virtual bool ReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Defaults to true. The Address setters throw ArgumentException when Internal is true, so
		/// the external levels override it to return false.
		/// </summary>
		[Browsable(false)]
		public virtual bool Internal
		{
			get
			{
				return (true);
			}
		}

		[LocalizedText("GroupAddress_Address", "1|PropCategory_General")]
		[DisplayOrder(100)]
		public abstract ushort Address
		{
			get;
			set;
		}

		[Browsable(false)]
		public abstract ushort CompleteAddress
		{
			get;
		}

		[Browsable(false)]
		public abstract Device Device
		{
			get;
		}

		#endregion

		protected void ReportAddressOutOfRange(ushort wValue, int nMinValue, int nMaxValue)
		{
			ErrorItem clItem = new ErrorItem(GetType(), this, "Address", "Message_IllegalValue");
			// Slots 1 to 3 carry the rejected value and the allowed range. For example, 9 against
			// a limit of 7 fills in 9, 0 and 7.
			clItem[1] = wValue;
			clItem[2] = nMinValue;
			clItem[3] = nMaxValue;	
			throw (new ErrorException(clItem));
		}

		protected void ReportAddressNotUnique(ushort wValue)
		{
			ErrorItem clItem = new ErrorItem(GetType(), this, "Address", "Message_GroupAddressNotUnique");
			clItem[1] = wValue;
			throw (new ErrorException(clItem));
		}

		protected void ReportWouldCreateAddress0()
		{
			ErrorItem clItem = new ErrorItem(GetType(), this, "Address", "Message_WouldCreateAddress0");
			throw (new ErrorException(clItem));
		}

		#region ISerializable Member
		protected GroupAddressBase(SerializationInfo clInfo, StreamingContext clContext) 
			: base(clInfo, clContext)
		{
			// Read as UInt16 to match the ushort that GetObjectData writes.
			m_wAddress = clInfo.GetUInt16("Address");
		}

		public override void GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			base.GetObjectData(clInfo, clContext);
			clInfo.AddValue("Address", m_wAddress);
		}
		#endregion
	}
}

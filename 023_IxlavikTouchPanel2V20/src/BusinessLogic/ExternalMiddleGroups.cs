/*
 * Holds the middle groups of one main group. The list is filled lazily from the device's
 * persistence the first time Load runs, and indexing, searching, counting and enumerating all call
 * it first. Add validates the group, appends it, sets its parent and notifies the device. Remove
 * clears the group's own addresses and detaches it inside one undo transaction. After
 * deserialization the parent is read back, and UpdateAfterDeserialize passes the main group on to
 * every child.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using CabLib;
using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Summary description for ExternalMiddleGroups.
	/// </summary>
	/// 
	[Serializable]
	public class ExternalMiddleGroups : GroupAddressCollection
	{
		[NonSerialized]
		private ExternalMainGroup m_clParent;

		public ExternalMiddleGroups(ExternalMainGroup clParent)
		{
			m_clParent = clParent;
		}

		#region Properties

		[Browsable(false)]
		public override bool Internal
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Throws if the collection has no parent.
		/// </summary>
		public override Device Device
		{
			get
			{
				return (m_clParent.Device);
			}
		}

		internal void UpdateAfterDeserialize(ExternalMainGroup clMainGroup)
		{
			m_clParent = clMainGroup;
			// Enumerating calls Load, but a deserialized collection is already marked loaded, so
			// persistence is not asked again.
			foreach (ExternalMiddleGroup clMiddleGroup in this)
			{
				clMiddleGroup.UpdateAfterDeserialize(clMainGroup);
			}
		}

		public ExternalMiddleGroup this[int index]
		{
			get
			{
				Load();
				return ((ExternalMiddleGroup)m_aclChildren[index]);
			}
		}

		#endregion

		public void Add(ExternalMiddleGroup clMiddleGroup)
		{
			Load();
			// Validation throws before the list changes, so a rejected group is never added.
			clMiddleGroup.CheckNewAddressOK(m_clParent, clMiddleGroup.Address);
			m_aclChildren.Add(clMiddleGroup);
			clMiddleGroup.Parent = m_clParent;
			ChildAdded(clMiddleGroup);
		}

		public ushort GetNextFreeAddress()
		{
			// One flag for each middle address from 0 to 7. If 0, 1 and 3 are used, the result is
			// 2; if all eight are used, ArgumentOutOfRangeException is thrown.
			bool[] aboFlags = new bool[8];
			for (int i=0; i<8; i++) 
			{
				aboFlags[i] = false;
			}
			
			Load();
			// Indexing by Address depends on every child having an address no greater than 7,
			// which Add enforces.
			foreach (ExternalMiddleGroup clMiddleGroup in m_aclChildren)
			{
				// Reads the list after Load, so persisted children are considered.
				aboFlags[clMiddleGroup.Address] = true;
			}
			
			for (int i=0; i<8; i++)
			{
				if (!aboFlags[i])
				{
					return ((ushort) i);
				}
			}
			throw (new ArgumentOutOfRangeException());
		}

		public ExternalMiddleGroup FindByAddress(ushort wAddress)
		{
			Load();
			foreach(ExternalMiddleGroup clMiddleGroup in m_aclChildren)
			{
				if (clMiddleGroup.Address == wAddress)
				{
					return (clMiddleGroup);
				}
			}
			return (null);		
		}

		public void Remove(ExternalMiddleGroup clMiddleGroup)
		{
			// A read-only group is not removed and causes ArgumentException.
			if (!clMiddleGroup.ReadOnly)
			{
				// One undo unit covers the removal of the group's addresses and the group itself.
				// On an exception the unit is closed without commit and the exception is rethrown.
				ParentUndoUnit clUnit = StartUndoTransaction(false, null);
				try
				{
					// The group's own addresses go first, while it is still attached to this main
					// group.
					clMiddleGroup.GroupAddresses.RemoveAll();
					m_aclChildren.Remove(clMiddleGroup);
					ChildDeleted(clMiddleGroup);
					clMiddleGroup.Parent = null;
					EndUndoTransaction(clUnit, true);
				}
				catch (Exception)
				{
					EndUndoTransaction(clUnit, false);
					throw;
				}
			}
			else
			{
				throw (new ArgumentException());
			}
		}

		public void RemoveAll()
		{
			// Reads the list directly without Load, removing only children already present. A
			// read-only first child makes Remove throw and ends the loop.
			while (m_aclChildren.Count > 0)
			{
				Remove((ExternalMiddleGroup)m_aclChildren[0]);
			}
		}

		public override void AddGroupAddressBase(GroupAddressBase clGroupAddress)
		{
			Add((ExternalMiddleGroup)clGroupAddress);
		}

		public override void RemoveGroupAddressBase(GroupAddressBase clGroupAddress)
		{
			Remove((ExternalMiddleGroup)clGroupAddress);
		}

		protected override void Load()
		{
			// Loads at most once, and only once a parent with a device exists; until then later
			// calls try again. The flag is set before loading so that Load calls during the load
			// return at once, and m_boInLoad keeps ChildAdded from notifying the device for
			// persisted children.
			if (!m_boLoaded && m_clParent != null && m_clParent.Device != null)
			{
				m_boLoaded = true;
				if (m_clParent.Device.Persistence != null)
				{
					m_boInLoad = true;
					try
					{
						m_clParent.Device.Persistence.LoadExternalMiddleGroups(m_clParent);
					}
					finally
					{
						m_boInLoad = false;
					}
				}
			}
		}

		/// <summary>
		/// Returns a snapshot array of the current list without calling Load.
		/// </summary>
		public ExternalMiddleGroup[] GetWithoutLoad()
		{
			return ((ExternalMiddleGroup[])m_aclChildren.ToArray(typeof(ExternalMiddleGroup)));
		}

		#region ISerializable Member
		protected ExternalMiddleGroups(SerializationInfo clInfo, StreamingContext clContext) 
			: base(clInfo, clContext)
		{
			// Restores the parent link written by GetObjectData.
			m_clParent = (ExternalMainGroup) clInfo.GetValue("ParentMainGroup", typeof(ExternalMainGroup));
		}

		public override void GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			base.GetObjectData(clInfo, clContext);
			clInfo.AddValue("ParentMainGroup", m_clParent);
		}
		#endregion
	}
}

/*
 * Abstract base for collections of group address elements, backed by an ArrayList. Count and
 * enumeration call Load first so that derived classes can fill the list from persistence on
 * demand. ChildAdded and ChildDeleted forward changes to the owning Device, and additions made
 * during a load are not forwarded. The undo helpers do nothing when there is no device or its undo
 * manager is disabled. Serialization writes no children; the deserialization constructor starts
 * with an empty list marked as loaded, and children add themselves back through
 * AddAfterDeserialization.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using CabLib;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Summary description for GroupAddressCollection.
	/// </summary>
	/// 
	[Serializable]
	public abstract class GroupAddressCollection : ISerializable, ICollection
	{
		protected ArrayList m_aclChildren;
		protected bool m_boLoaded;
		/// <summary>
		/// True only while a derived Load is filling the list; ChildAdded checks it.
		/// </summary>
		protected bool m_boInLoad;

		#region Properties

		public abstract bool Internal
		{
			get;
		}

		public abstract Device Device
		{
			get;
		}

		#endregion

		#region Abstract Methodes

		public abstract void AddGroupAddressBase(GroupAddressBase clGroupAddress);
		public abstract void RemoveGroupAddressBase(GroupAddressBase clGroupAddress);
		protected abstract void Load();

		#endregion

		public GroupAddressCollection()
		{
			m_aclChildren = new ArrayList();
			m_boLoaded = false;
			m_boInLoad = false;
		}

		public IEnumerator GetEnumerator()
		{
			Load();
			return (m_aclChildren.GetEnumerator());
		}

		public int Count
		{
			get
			{
				Load();
				return (m_aclChildren.Count);
			}
		}

		public UndoManager UndoManager
		{
			get
			{
				Device clDevice = Device;
				if (clDevice != null)
				{
					return (clDevice.UndoManager);
				}
				return (null);
			}
		}

		protected void ChildAdded(GroupAddressBase clChild)
		{
			if (!m_boInLoad)
			{
				Device clDevice = Device;
				if(clDevice != null)
				{
					clDevice.ChildGroupAddressAdded(this, clChild);
				}
			}
		}
		
		/// <summary>
		/// Unlike ChildAdded, this is not suppressed during a load.
		/// </summary>
		protected void ChildDeleted(GroupAddressBase clChild)
		{
			Device clDevice = Device;
			if(clDevice != null)
			{
				clDevice.ChildGroupAddressDeleted(this, clChild);
			}
		}

		/// <summary>
		/// Returns null when no undo manager is enabled, and EndUndoTransaction accepts that null,
		/// so callers can always pair the two calls.
		/// </summary>
		protected ParentUndoUnit StartUndoTransaction(bool boUndoInReverseOrder = true, string strDescription = null)
		{
			ParentUndoUnit clUnit = null;
			UndoManager clUndoManager = UndoManager;
			if(clUndoManager != null && clUndoManager.Enabled)
			{
				clUnit = new ParentUndoUnit(boUndoInReverseOrder, strDescription);
				clUndoManager.Open(clUnit);
			}
			return (clUnit);
		}

		protected void EndUndoTransaction(ParentUndoUnit clUnit, bool boCommit = true)
		{
			if(clUnit != null)
			{
				UndoManager clUndoManager = UndoManager;
				if(clUndoManager != null && clUndoManager.Enabled)
				{
					clUndoManager.Close(clUnit, boCommit);
				}
			}
		}

		#region ISerializable Member

		protected GroupAddressCollection(SerializationInfo clInfo, StreamingContext clContext)
		{
			m_aclChildren = new ArrayList();
			// Marked as loaded so that a deserialized collection never asks persistence for its
			// children.
			m_boLoaded = true;
		}

		/// <summary>
		/// Writes nothing; each child puts itself back into the collection after deserialization.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
		}

		internal void AddAfterDeserialization(GroupAddressBase clGroupAddress)
		{
			// Ignores a child that is already present, so a repeated callback adds it only once.
			Load();
			if (!m_aclChildren.Contains(clGroupAddress))
			{
				m_aclChildren.Add(clGroupAddress);
			}
		}
		#endregion

		#region ICollection Members

		public bool IsSynchronized
		{
			get
			{
				return m_aclChildren.IsSynchronized;
			}
		}

		/// <summary>
		/// Copies the list as it is, without calling Load, unlike Count and GetEnumerator.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			m_aclChildren.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get
			{
				return m_aclChildren.SyncRoot;
			}
		}

		#endregion
	}
}

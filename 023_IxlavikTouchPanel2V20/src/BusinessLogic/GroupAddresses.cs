using System;
using System.Collections;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Eine <see cref="GroupAddressCollection">GroupAddressCollection</see> für
	/// eine beliebige Anzahl von <see cref="GroupAddress">GroupAddress</see>-Objekten
	/// in einer alternativen Reihenfolge.
	/// </summary>
	/// <remarks>
	/// Beachten sie das in der Basisklasse durch den LoadImmediately-Member dynamisch
	/// nachgeladen wird.
	/// </remarks>
	[Serializable]
	public class GroupAddresses : GroupAddressCollection
	{
		[NonSerialized] 
		private ExternalMiddleGroup m_clParentMiddleGroup;
		[NonSerialized]
		private Device m_clParentDevice;
		private bool m_boInternal;


		/// <summary>
		/// Initialisiert eine Instanz eines GroupAdresses-Objektes mit dem
		/// übergebenen ExternalMiddleGroup als Parent.
		/// </summary>
		/// <param name="clParent">Die übergeordnete ExternalMiddleGroup</param>
		/// <remarks>
		/// LoadImmediate wird in diesem Fall auf false gesetzt.
		/// </remarks>
		public GroupAddresses(ExternalMiddleGroup clParent)
		{
			m_clParentMiddleGroup = clParent;
			// External addresses start unloaded; the first Load call pulls them from the device's
			// persistence.
			m_boInternal = false;												// LoadImmediately s.o.
		}

		/// <summary>
		/// Initialisiert eine Instanz eines GroupAdresses-Objektes mit dem
		/// übergebenen Device als Parent.
		/// </summary>
		/// <param name="clParent">Die übergeordnete Device</param>
		public GroupAddresses(Device clParent)
		{
			m_clParentDevice = clParent;
			m_boInternal = true;
			// Internal addresses live only in this collection, so there is nothing to load and
			// Load never runs for them.
			m_boLoaded = true;
		}

		/// <summary>
		/// Ruft ab, ob es sich um interne (unter einer Topology befindliche)
		/// oder externe (unter einem Device befindliche) Gruppenadressen handelt.
		/// </summary>
		public override bool Internal
		{
			get { return m_boInternal; }
		}

		/// <summary>
		/// Ruft das zugeordnete Device-Objekt ab.
		/// </summary>
		public override Device Device
		{
			// Prefers the device set directly; otherwise the device is reached through the parent
			// middle group, and null if neither is set.
			get
			{
				if (m_clParentDevice != null)
				{
					return m_clParentDevice;
				}
				else if (m_clParentMiddleGroup != null)
				{
					return m_clParentMiddleGroup.Device;
				}
				else 
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Nur intern bzw. intern hinzugefügte Adressen!
		/// <para>Setzt das Device unter welchem diese internen Adressen laufen</para>
		/// </summary>
		/// <param name="clDevice"></param>
		public void SetDeviceParent(Device clDevice)
		{
			// Children get the same device so their ParentDevice stays in step with this
			// collection.
			m_clParentDevice = clDevice;
			foreach(GroupAddress clAddress in this)
			{
				clAddress.ParentDevice = clDevice;
			}
		}

		/// <summary>
		/// Restores the parent link that is not serialized and passes it on to every child.
		/// </summary>
		internal void UpdateAfterDeserialize(ExternalMiddleGroup clMiddleGroup)
		{
			m_clParentMiddleGroup = clMiddleGroup;
			foreach(GroupAddress clChild in this)
			{
				clChild.UpdateAfterDeserialize(clMiddleGroup);
			}
		}

		internal void UpdateAfterDeserialize(Device clDevice)
		{
			m_clParentDevice = clDevice;
			foreach(GroupAddress clChild in this)
			{
				clChild.UpdateAfterDeserialize(clDevice);
			}
		}

		/// <summary>
		/// Ruft ein GroupAddress-Objekt anhand seines Index ab.
		/// </summary>
		/// <param name="index">Die Position des abzurufenden GroupAddress-Objektes</param>
		public GroupAddress this[int index]
		{
			get
			{
				Load();
				return (GroupAddress) m_aclChildren[index];
			}
		}

		/// <summary>
		/// Fügt die übergebene GroupAddress der Collection hinzu.
		/// </summary>
		/// <param name="clGroupAddress">Die hinzuzufügende GroupAddress</param>
		public void Add(GroupAddress clGroupAddress)
		{
			// An address that already has a parent of its own kind belongs to another collection
			// and is rejected.
			if(clGroupAddress.Internal)
			{
				if(clGroupAddress.ParentDevice != null)
				{
					throw new ArgumentException();
				}
			}
			else
			{
				if(clGroupAddress.ParentMiddleGroup != null)
				{
					throw new ArgumentException();
				}
			}

			// Internal and external addresses must not mix in one collection.
			if (clGroupAddress.Internal != m_boInternal)
			{
				throw new ArgumentException();
			}
			// Load before the duplicate test so a duplicate of a lazily loaded address is still
			// caught.
			Load();
			if (m_aclChildren.Contains(clGroupAddress))
			{
				throw new ArgumentException();
			}

			// Only external addresses are checked against the middle group for room and clashes.
			if (!m_boInternal)
			{
				// Check on room for address:
				clGroupAddress.CheckNewAddressOK(m_clParentMiddleGroup, clGroupAddress.Address);
			}

			// The parent is set after the add, so a failing check above leaves both the collection
			// and the address unchanged.
			m_aclChildren.Add(clGroupAddress);
			if (m_boInternal)
			{
				clGroupAddress.ParentDevice = m_clParentDevice;
			}
			else
			{
				clGroupAddress.ParentMiddleGroup = m_clParentMiddleGroup;
			}

			ChildAdded(clGroupAddress);
		}

		/// <summary>
		/// Ermittelt die erste freie Gruppenadresse (gruppe.untergruppe)
		/// in der Sub-Group dieser GroupAddresses.
		/// </summary>
		public UInt16 GetNextFreeAddress()
		{
			// Addresses range 0 to 255; the lookup table below covers exactly that range.
			UInt16 wStart = 0;

			if(Internal)
			{
				throw new ArgumentException();
			}

			// Addr 0.0.0 not allowed:
			if (m_clParentMiddleGroup.Address == 0 
				&& m_clParentMiddleGroup.Parent != null
				&& m_clParentMiddleGroup.Parent.Address == 0)
			{
				// With middle group 0 under main group 0, sub address 0 would give 0/0/0, so the
				// search starts at 1.
				wStart = 1;
			}

			bool[] abOccupied = new bool[256];
			for(int i = 0; i < 256; i++)
			{
				abOccupied[i] = false;
			}

			// Loads first so the stored addresses count as taken as well.
			Load();
			foreach(GroupAddress clAddress in m_aclChildren)
			{
				abOccupied[clAddress.Address] = true;
			}
			for(int i = wStart; i < 256; i++)
			{
				if(!abOccupied[i])
				{
					return (ushort) i;
				}
			}
			
			// No empty group address found:
			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Ermittelt die erste freie Gruppenadresse (nur die Untergruppe zählt!!)
		/// in der Sub-Group dieser GroupAddresses.
		/// </summary>
		public UInt16 GetNextFreeNumber()
		{
			// Unlike GetNextFreeAddress, 0 is always skipped and internal collections are allowed.
			UInt16 wStart = 1;

			bool[] abOccupied = new bool[256];
			for(int i = 0; i < 256; i++)
			{
				abOccupied[i] = false;
			}

			foreach(GroupAddress clAddress in m_aclChildren)
			{
				abOccupied[clAddress.Address] = true;
			}
			for(int i = wStart; i < 256; i++)
			{
				if(!abOccupied[i])
				{
					return (ushort) i;
				}
			}
			
			// No empty group address found:
			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Ruft die Gruppenadresse mit der im Parameter angegebenen Gruppenadresse
		/// ab.
		/// </summary>
		/// <param name="wAddress">Adresse zum Suchen</param>
		/// <returns>GruppenAdresse mit der gewünschten Adresse</returns>
		public GroupAddress FindByAddress( UInt16 wAddress)
		{
			// Load:
			if (!m_boInternal)
			{
				Load();
			}

			foreach(GroupAddress clGroupAddress in m_aclChildren)
			{
				if (clGroupAddress.Address == wAddress)
				{
					return clGroupAddress;
				}
			}

			return null;
		}


		/// <summary>
		/// Entfernt die übergebene GroupAddress aus der Collection.
		/// </summary>
		/// <param name="clGroupAddress">Die zu entfernende GroupAddress</param>
		public void Remove(GroupAddress clGroupAddress)
		{
			// Read-only external addresses, such as those added while loading, cannot be removed.
			if (clGroupAddress.Internal || !clGroupAddress.ReadOnly)
			{
				// Removal runs in one undo transaction, so removing associations and unlinking can
				// be undone together.
				ParentUndoUnit clParentUndoUnit = StartUndoTransaction(false, null);
				try
				{
					// Associations are removed first, while the address is still linked to its
					// parent.
					clGroupAddress.RemoveAllAssociations();

					m_aclChildren.Remove(clGroupAddress);
					ChildDeleted(clGroupAddress);
					if (m_boInternal)
					{
						clGroupAddress.ParentDevice = null;
					}
					else
					{
						clGroupAddress.ParentMiddleGroup = null;
					}
					EndUndoTransaction(clParentUndoUnit, true);			// OK
				}
				catch (Exception)
				{
					// On failure the transaction is closed as failed and the exception rethrown.
					EndUndoTransaction(clParentUndoUnit, false);		// Error
					throw;
				}
			}
			else
			{
				throw new ArgumentException();
			}
			
		}

		/// <summary>
		/// Entfernt alle GroupAddresses aus der Collection.<br></br>
		/// Die GroupAddresses werden mit Remove(GroupAddress) entfernt.
		/// </summary>
		public void RemoveAll()
		{
			// Always removes index 0 because Remove shrinks the list; it stops at once if an
			// address cannot be removed and Remove throws.
			while (m_aclChildren.Count > 0)
			{
				Remove((GroupAddress) m_aclChildren[0]);
			}
		}


		#region Over- und Overrides
		public override void AddGroupAddressBase(GroupAddressBase clGroupAddress)
		{
			Add((GroupAddress)clGroupAddress);
		}
		public override void RemoveGroupAddressBase(GroupAddressBase clGroupAddress)
		{
			Remove((GroupAddress)clGroupAddress);
		}
		protected override void Load()
		{
			// Loads at most once and only with a device; m_boLoaded is set before the call so a
			// reentrant Load does not load again.
			if (!m_boInternal && !m_boLoaded && m_clParentMiddleGroup != null && m_clParentMiddleGroup.Device != null)
			{
				m_boLoaded = true;
				if (m_clParentMiddleGroup.Device.Persistence != null)
				{
					// While m_boInLoad is set, addresses added by the persistence are marked
					// write-protected.
					m_boInLoad = true;
					// From now all new GroupAddresses are write protected.
					try
					{
						m_clParentMiddleGroup.Device.Persistence.LoadExternalGroupAddresses(
							m_clParentMiddleGroup);
					}
					finally
					{
						// Reset in finally so a failed load does not leave later additions
						// write-protected.
						m_boInLoad = false;
					}
				}
			}
		}

		/// <summary>
		/// Liefert ein Array aller von der Collection kontrollierten 
		/// GroupAddress-Objekte.<br></br>
		/// Es wird nicht auf Notwendigkeit eines Ladevorgangs geprüft!
		/// </summary>
		/// <returns>Ein Array von GroupAddress-Objekten</returns>
		public GroupAddress[] GetWithoutLoad()
		{
			return (GroupAddress[]) m_aclChildren.ToArray(typeof(GroupAddress));
		}

		#endregion


		#region Serialisierung
		/// <summary>
		/// Deserialisierungskonstruktor.
		/// </summary>
		protected GroupAddresses(SerializationInfo clInfo, StreamingContext clContext)
			: base(clInfo, clContext)
		{
			// External collections store only their parent group; their addresses come back
			// through lazy loading, not from the stream.
			m_boInternal = clInfo.GetBoolean("Internal");
			if (!m_boInternal)
			{
				m_clParentMiddleGroup = (ExternalMiddleGroup) clInfo.GetValue("ParentMiddleGroup", typeof(ExternalMiddleGroup));
			}
			if (m_boInternal)
			{
				// Count is -1 for exports, which the nCount > 0 test treats like an empty list.
				int nCount = clInfo.GetInt32("Count");
				if (nCount > 0)
				{
					m_aclChildren = new ArrayList(nCount);
					for (int i = 0; i < nCount; i++)
					{
						GroupAddress clGroupAddress = 
							(GroupAddress) clInfo.GetValue(i.ToString(), typeof(GroupAddress));
						m_aclChildren.Add(clGroupAddress);
					}
				}
			}
		}


		public override void GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			base.GetObjectData (clInfo, clContext);
			clInfo.AddValue("Internal", m_boInternal);
			if (!m_boInternal)
			{
				clInfo.AddValue("ParentMiddleGroup", m_clParentMiddleGroup);
			}
			if (m_boInternal)
			{
				// With device export options the internal addresses are left out and Count is
				// written as -1.
				if (clContext.Context is Device.ExportOptions)
				{
					clInfo.AddValue("Count", -1);
				}
				else
				{
					clInfo.AddValue("Count", m_aclChildren.Count);
					for (int i = 0; i < m_aclChildren.Count; i++)
					{
						GroupAddress clGroupAddress = (GroupAddress) m_aclChildren[i];
						// Each child is stored under its index as the key, "0", "1", and so on.
						clInfo.AddValue(i.ToString(), clGroupAddress);
					}
				}
			}
		}
		#endregion
	}
}

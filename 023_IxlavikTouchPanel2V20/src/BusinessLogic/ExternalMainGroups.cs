using System;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Collection class for BL class ExternalMainGroup
	/// </summary>
	[Serializable]
	public class ExternalMainGroups : GroupAddressCollection
    {
        /// <summary>
        /// The device owning this collection
        /// </summary>
        [NonSerialized]
        private Device m_clParent;

        /// <summary>
        /// Constructor for this object
        /// </summary>
        /// <param name="clParent">The owner of this object instance</param>
        public ExternalMainGroups(Device clParent)
        {
            m_clParent = clParent;
        }

        #region Properties

        /// <summary>
        /// Says: This is an internal collection = FALSE!
        /// This inherited property from base class must be overloaded
        /// because the normal hidden main groups are also used in this
        /// collection and the inherited property is overridden
        /// with settings for a external main group instance
        /// ( -> parent must be Device instead of MainGroup)
        /// </summary>
        [Browsable(false)]
        public override bool Internal
        {
            get
            {
                // Because this collection is used only from a Device
                // this property must always be FALSE
                return false;
            }
        }

        /// <summary>
        /// The device owning this collection
        /// </summary>
        public override Device Device
        {
            get
            {
                return m_clParent;
            }
        }

        #endregion

        /// <summary>
        /// Is called from Device to update the object references after a deserialization
        /// </summary>
        /// <param name="clDevice">device</param>
        internal void UpdateAfterDeserialize(Device clDevice)
        {
            // The parent is not serialized and is null after deserialization until it is restored
            // here.
            m_clParent = clDevice;
            foreach (ExternalMainGroup clExternalMainGroup in this)
            {
                clExternalMainGroup.UpdateAfterDeserialize(clDevice);
            }
        }

        /// <summary>
        /// Overload of collection indexer, casting the result object
        /// </summary>
		public ExternalMainGroup this [int index]
		{
			get
			{
				Load();
                return (ExternalMainGroup)m_aclChildren[index];
			}
		}

        /// <summary>
        /// Add a external main group to the collection
        /// </summary>
        /// <param name="clMainGroup">External Main group class which should be added to the childrens collection</param>
        public void Add(ExternalMainGroup clMainGroup)
        {
            // Loads first so the address check also sees the stored groups.
            Load();
            // Runs before insertion, so a rejected address leaves the collection unchanged.
            clMainGroup.CheckNewAddressOK(this, clMainGroup.Address);
            // Add the childs element into the collection ...
            m_aclChildren.Add(clMainGroup);
            // ... and set the supervisor of this child class instance to "this"
            clMainGroup.Parent = m_clParent;
            ChildAdded(clMainGroup);
        }

        /// <summary>
        /// Called from the external main group add/remove dialogs to
        /// find a free external main group address in the respective collection.
        /// </summary>
        /// <returns>The first main group address which was found as not used.</returns>
        public ushort GetNextFreeAddress()
        {
            // Slots are indexed by address, so every child address and Device.MaxMainGroupAddress
            // must lie below 32.
            bool[] ared = new bool[32];
            for (int i = 0; i <= Device.MaxMainGroupAddress; i++)
            {
                ared[i] = false;
            }
            // Loads first so the stored groups are counted as well.
            Load();
            foreach (ExternalMainGroup clChild in m_aclChildren)
            {
                ared[clChild.Address] = true;
            }
            for (int i = 0; i <= Device.MaxMainGroupAddress; i++)
            {
                {
                    // Returns the lowest unused address, e.g. with children at 0, 1 and 3 the
                    // result is 2.
                    if (!(ared[i])) return (ushort)i;
                }
            }

            // Reached only when every address from 0 to Device.MaxMainGroupAddress is taken.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// This method provides a "easy to use" search function to
        /// determinate if an external main group with a special address
        /// already exists in the Device context.
        /// </summary>
        /// <param name="wAddress">an address of an external main group</param>
        /// <returns>the found group address, or NULL if no external main group with this address was found</returns>
        public new ExternalMainGroup FindByAddress(ushort wAddress)
        {
            Load();
            foreach(ExternalMainGroup clMainGroup in m_aclChildren)
                if (clMainGroup.Address == wAddress)
                {
                    // Returns the first match; null when no group has this address.
                    return clMainGroup;
                }
            return null;
        }

        /// <summary>
        /// Remove a external main group from the collection
        /// </summary>
        /// <param name="clMainGroup">External Main group class which should be removed</param>
        public void Remove(ExternalMainGroup clMainGroup)
        {
            if (!(clMainGroup.ReadOnly))
            {
                // Middle groups and the main group are removed in one undo transaction, so a
                // single undo restores both.
                ParentUndoUnit clUndoTransaction = StartUndoTransaction(false);
                try
                {
                    // Remove all middle groups first!
                    clMainGroup.MiddleGroups.RemoveAll();
                    m_aclChildren.Remove(clMainGroup);

                    // Notified while the child still has its parent set.
                    ChildDeleted(clMainGroup);
                    clMainGroup.Parent = null;
                    EndUndoTransaction(clUndoTransaction, true);
                }
                catch (Exception)
                {
                    // On failure the transaction is closed as not committed and the original
                    // exception is passed on.
                    EndUndoTransaction(clUndoTransaction, false);
                    throw;			// rethrow original exception!
                }
            }
            else
            {
                // Read-only groups are never removed; the collection stays unchanged.
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Remove all external main groups from the collection
        /// </summary>
        public void RemoveAll()
        {
            while(m_aclChildren.Count>0)
            {
                // Always removes index 0 because Remove() shrinks the list; a read-only child ends
                // the loop with an ArgumentException.
                Remove((ExternalMainGroup)m_aclChildren[0]);
            }
        }
		
        /// <summary>
        /// Add a external main group in an inherited supported way
        /// </summary>
        /// <param name="clGroupAddress">the external main group instance which should be added</param>
        public override void AddGroupAddressBase(GroupAddressBase clGroupAddress)
        {
            // Anything other than an ExternalMainGroup fails the cast with InvalidCastException.
            Add((ExternalMainGroup)clGroupAddress);
        }

        /// <summary>
        /// Remove a external main group in an inherited supported way
        /// </summary>
        /// <param name="clGroupAddress">the external main group instance which should be removed</param>
        public override void RemoveGroupAddressBase(GroupAddressBase clGroupAddress)
        {
            Remove((ExternalMainGroup)clGroupAddress);
        }

        /// <summary>
        /// Load all external main groups collection from persistence
        /// </summary>
        protected override void Load()
        {
            if(!m_boLoaded && m_clParent!=null)
            {
                // The flag is set before loading, so an Add() made by the persistence layer during
                // the load does not start a second load. It stays set even without persistence, so
                // no later load is attempted.
                m_boLoaded = true;
                if (m_clParent.Persistence != null)
                {
                    m_boInLoad = true;
                    try
                    {
                        m_clParent.Persistence.LoadExternalMainGroups(m_clParent);
                    }
                    finally
                    {
                        // Cleared in finally so a failed load does not leave the collection marked
                        // as loading.
                        m_boInLoad = false;
                    }

                }
            }
        }

        /// <summary>
        /// This function returns the ExternalMainGroups collection without load!
        /// </summary>
        /// <returns>External Main groups</returns>
        public ExternalMainGroup[] GetWithoutLoad()
        {
            // Returns a new array of what is in memory, which is empty before any load.
            return (ExternalMainGroup[])m_aclChildren.ToArray(typeof(ExternalMainGroup));
        }

        /// <summary>
        /// Constructor needed for serialization
        /// </summary>
        protected ExternalMainGroups(SerializationInfo clInfo, StreamingContext clContext)
            : base(clInfo, clContext)
        {
        }
    }
}

/*
 * Undo units for adding or deleting an entry in a group address collection. One class handles each
 * of three child kinds: external main groups, external middle groups and group addresses. Each
 * unit stores the collection and the child. Do checks the child's runtime type and casts the
 * collection to the matching typed collection before calling Remove or Add.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region AddGroupAddressUndoUnit

	/// <summary>
	/// Summary description for AddGroupAddressUndoUnit.
	/// </summary>
	public class AddGroupAddressUndoUnit : IUndoUnit
	{
		private GroupAddressCollection m_clCollection;
		/// <summary>
		/// The field is typed as the common base, so Do must test the concrete type to choose the
		/// right collection method.
		/// </summary>
		private GroupAddressBase m_clChild;
		
		public AddGroupAddressUndoUnit(GroupAddressCollection clCollection, GroupAddressBase clChild)
		{
			m_clCollection = clCollection;
			m_clChild = clChild;
		}

		#region IUndoUnit members

		public void Do(UndoManager clUndoManager)
		{
			// The cast assumes the collection's type matches the child's type, because the pair is
			// stored together. A child of any other type falls through every branch and nothing
			// happens.
			if (m_clChild is ExternalMainGroup)
			{
				((ExternalMainGroups)m_clCollection).Remove((ExternalMainGroup)m_clChild);
			}
			else if (m_clChild is ExternalMiddleGroup)
			{
				((ExternalMiddleGroups)m_clCollection).Remove((ExternalMiddleGroup)m_clChild);
			}
			else if (m_clChild is GroupAddress)
			{
				((GroupAddresses)m_clCollection).Remove((GroupAddress)m_clChild);
			}
		}
		public string Description
		{
			get
			{
				return null;
			}
		}
		public string InternalDescription
		{
			get
			{
				return string.Format("AddGroupAddress({0}, {1})", m_clCollection, m_clChild);
			}
		}
		#endregion

	}

	#endregion
	#region DeleteGroupAddressUndoUnit

	/// <summary>
	/// Summary description for DeleteGroupAddressUndoUnit.
	/// </summary>
	public class DeleteGroupAddressUndoUnit : IUndoUnit
	{
		private GroupAddressCollection m_clCollection;
		private GroupAddressBase m_clChild;
		
		public DeleteGroupAddressUndoUnit(GroupAddressCollection clCollection, GroupAddressBase clChild)
		{
			m_clCollection = clCollection;
			m_clChild = clChild;
		}

		#region IUndoUnit members

		public void Do(UndoManager clUndoManager)
		{
			// This mirrors the add unit's type tests, but calls Add so the deleted child returns
			// to its collection.
			if (m_clChild is ExternalMainGroup)
			{
				((ExternalMainGroups)m_clCollection).Add((ExternalMainGroup)m_clChild);
			}
			else if (m_clChild is ExternalMiddleGroup)
			{
				((ExternalMiddleGroups)m_clCollection).Add((ExternalMiddleGroup)m_clChild);
			}
			else if (m_clChild is GroupAddress)
			{
				((GroupAddresses)m_clCollection).Add((GroupAddress)m_clChild);
			}
		}
		public string Description
		{
			get
			{
				return null;
			}
		}
		public string InternalDescription
		{
			get
			{
				return string.Format("DeleteGroupAddress({0}, {1})", m_clCollection, m_clChild);
			}
		}
		#endregion
	}
	#endregion
}

/*
 * Undo units for changes to the links between a communication object and a group address. Each
 * unit records the object and address when it is created and acts on them only when Do is called.
 * The add unit undoes a link by removing the group address. The delete unit restores it by adding
 * the address back with its recorded sending flag.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region AddAssociationUndoUnit

	/// <summary>
	/// Summary description for AddAssociationUndoUnit.
	/// </summary>
	public class AddAssociationUndoUnit : IUndoUnit
	{
		private CommunicationObject m_clCommunicationObject;
		private GroupAddress m_clGroupAddress;

		public AddAssociationUndoUnit(CommunicationObject clCommunicationObject, GroupAddress clGroupAddress)
		{
			m_clCommunicationObject = clCommunicationObject;
			m_clGroupAddress = clGroupAddress;
		}

		#region IUndoUnit members

		public void Do(UndoManager clUndoManager)
		{
			m_clCommunicationObject.RemoveGroupAddress(m_clGroupAddress);
		}
		public string Description
		{
			get
			{
				// A null description lets a ParentUndoUnit that wraps this unit fall back to its
				// own description.
				return null;
			}
		}
		public string InternalDescription
		{
			get
			{
				return string.Format("AddAssociation({0}, {1})", m_clCommunicationObject, m_clGroupAddress);
			}
		}
		#endregion

	}

	#endregion
	#region DeleteAssociationUndoUnit

	/// <summary>
	/// Summary description for DeleteAssociationUndoUnit.
	/// </summary>
	public class DeleteAssociationUndoUnit : IUndoUnit
	{
		private CommunicationObject m_clCommunicationObject;
		private GroupAddress m_clGroupAddress;
		/// <summary>
		/// This is the sending flag the association had before it was deleted. Do needs it to
		/// rebuild the link the same way.
		/// </summary>
		private bool m_boSending;

		public DeleteAssociationUndoUnit(CommunicationObject clCommunicationObject, GroupAddress clGroupAddress, bool boSending)
		{
			m_clCommunicationObject = clCommunicationObject;
			m_clGroupAddress = clGroupAddress;
			m_boSending = boSending;
		}

		#region IUndoUnit members

		public void Do(UndoManager clUndoManager)
		{
			// The stored flag is passed back so the restored association has the same sending
			// setting as before the deletion.
			m_clCommunicationObject.AddGroupAddress(m_clGroupAddress, m_boSending);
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
				return string.Format("DeleteAssociation({0}, {1})", m_clCommunicationObject, m_clGroupAddress);
			}
		}
		#endregion

	}

	#endregion
}

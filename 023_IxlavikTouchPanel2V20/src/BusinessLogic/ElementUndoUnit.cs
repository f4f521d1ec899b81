/*
 * Undo units for adding or removing a child element under a parent element. The add unit undoes by
 * deleting the child from the parent. The delete unit puts the child back at its recorded
 * position.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region AddElementUndoUnit

	/// <summary>
	/// Summary description for AddElementUndoUnit.
	/// </summary>
	public class AddElementUndoUnit : IUndoUnit
	{
		private Element m_clParent;
		private Element m_clChild;

		public AddElementUndoUnit(Element clParent, Element clChild)
		{
			m_clParent = clParent;
			m_clChild = clChild;
		}

		#region IUndoUnit members

		public void Do(UndoManager clUndoManager)
		{
			m_clParent.DeleteChild(m_clChild);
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
				return string.Format("AddElement({0}, {1})", m_clParent, m_clChild);
			}
		}
		#endregion

	}

	#endregion
	#region DeleteElementUndoUnit

	/// <summary>
	/// Summary description for DeleteElementUndoUnit.
	/// </summary>
	public class DeleteElementUndoUnit : IUndoUnit
	{
		private Element m_clParent;
		private Element m_clChild;
		/// <summary>
		/// This is the position the child held in the parent before deletion. It lets undo restore
		/// the original sibling order instead of appending.
		/// </summary>
		private int m_sdwIndex;

		public DeleteElementUndoUnit(Element clParent, Element clChild, int sdwIndex)
		{
			m_clParent = clParent;
			m_clChild = clChild;
			m_sdwIndex = sdwIndex;
		}

		#region IUndoUnit members

		public void Do(UndoManager clUndoManager)
		{
			// The child is reinserted at the saved index. For example, a child deleted from
			// position 2 returns to position 2, not to the end.
			m_clParent.AddChild(m_clChild, m_sdwIndex);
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
				return string.Format("DeleteElement({0}, {1})", m_clParent, m_clChild);
			}
		}
		#endregion

	}

	#endregion
}

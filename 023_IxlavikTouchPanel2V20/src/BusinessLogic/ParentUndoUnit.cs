/*
 * A composite undo unit that groups child units into one step and manages a chain of nested,
 * currently open groups. Open passes a new group down to the innermost open level. Add stores
 * units at that innermost level. Close finishes the innermost group by storing it as one child or,
 * on rollback, undoing it at once. A blocked state makes the unit ignore Open and Add while a
 * rollback runs, so the rollback's own actions are not recorded. Do replays all children and, with
 * a manager, wraps them in a new group so the reverse action is also one step.
 */
using System;
using System.Collections;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Summary description for ParentUndoUnit.
	/// </summary>
	public class ParentUndoUnit : IUndoUnit
	{
		private ArrayList m_aclChildren;						// Array of IUndoUnit classes
		private string m_strDescription;
		private UndoManager.ParentState m_enParentState;
		/// <summary>
		/// This is the innermost nested group currently open under this unit, or null. Open, Add
		/// and Close are passed down this chain.
		/// </summary>
		private ParentUndoUnit m_clOpenParentUndoUnit;
		/// <summary>
		/// When true, new children go to the front of the list, so Do replays them newest-first.
		/// </summary>
		private bool m_boUndoInReverseOrder;

		public ParentUndoUnit(bool boUndoInReverseOrder)
		{
			m_enParentState = UndoManager.ParentState.Normal;
			m_boUndoInReverseOrder = boUndoInReverseOrder;
		}

		public ParentUndoUnit(bool boUndoInReverseOrder, string strDescription)
		{
			m_enParentState = UndoManager.ParentState.Normal;
			m_boUndoInReverseOrder = boUndoInReverseOrder;
			m_strDescription = strDescription;
		}
		public void Open(ParentUndoUnit clParent)
		{
			if (m_enParentState == UndoManager.ParentState.Blocked)
			{
				return;
			}
			
			// With groups A, B and C already open, opening D from A passes through B and C until
			// it reaches the level that has nothing open.
			if (m_clOpenParentUndoUnit != null)
			{
				// Pass Open() to m_clOpenParentUndoUnit
				m_clOpenParentUndoUnit.Open(clParent);
				return;
			}

			m_clOpenParentUndoUnit = clParent;
		}
		public bool Close(ParentUndoUnit clParent, bool boCommit)
		{
			bool boHandled = true;
			if (m_enParentState == UndoManager.ParentState.Blocked)
			{
				// When blocked, the call counts as handled unless it targets this unit itself.
				boHandled = (clParent != this);
			}
			else if (m_clOpenParentUndoUnit == null)
			{
				// A unit with nothing open reports false, so its caller closes the group it
				// opened. For example, A.Close(C) calls B.Close(C), which calls C.Close(C). C
				// returns false, so B closes C and returns true, and A does nothing more.
				boHandled = false;
			}
			else
			{
				// See if Close() is called for this level.
				// First pass Close() to m_clOpenParentUndoUnit.
				boHandled = m_clOpenParentUndoUnit.Close(clParent, boCommit);

				if (!boHandled)
				{
					// Close() was not called for this level. Handle it.
					boHandled = true;

					if (boCommit)
					{
						// An empty group is dropped. A group with only one child is replaced by
						// that child.
						if (!clParent.IsEmpty)
						{
							// Add parent unit to our list of UndoUnits
							if (m_aclChildren == null)
							{
								m_aclChildren = new ArrayList();
							}

							IUndoUnit clChildUnit = clParent.GetSingleUnit();
							if (m_boUndoInReverseOrder)
							{
								m_aclChildren.Insert(0, (clChildUnit != null) ? clChildUnit : clParent);
							}
							else
							{
								m_aclChildren.Add((clChildUnit != null) ? clChildUnit : clParent);
							}
						}
					}
					else
					{
						// Undo stuff we have just done for this level
						UndoManager.ParentState enParentStateSav = m_enParentState;
						// Blocking while undoing keeps the units that Do generates from being
						// added here. The finally block restores the previous state even if an
						// undo throws.
						m_enParentState = UndoManager.ParentState.Blocked;
						try
						{
							clParent.Do(null);
						}
						finally
						{
							m_enParentState = enParentStateSav;
						}
					}

					// The group is detached whether it was committed or rolled back, so later Add
					// calls go to this level again.
					m_clOpenParentUndoUnit = null;
				}
			}
			return boHandled;
		}
		public void Add(IUndoUnit clUnit)
		{
			if (m_enParentState == UndoManager.ParentState.Blocked)
			{
				return;
			}

			if (m_clOpenParentUndoUnit != null)
			{
				// Pass Add() to m_clOpenParentUndoUnit
				m_clOpenParentUndoUnit.Add(clUnit);
				return;
			}

			if (m_aclChildren == null)
			{
				m_aclChildren = new ArrayList();
			}

			if (clUnit is ParentUndoUnit)
			{
				// An empty group is discarded, and a group with one child is unwrapped, as on
				// commit.
				if (((ParentUndoUnit)clUnit).IsEmpty)
				{
					clUnit = null;
				}
				else
				{
					// If clUnit has only one child, use that child instead
					IUndoUnit clChildUnit = ((ParentUndoUnit)clUnit).GetSingleUnit();
					if (clChildUnit != null)
					{
						clUnit = clChildUnit;
					}
				}
			}

			if (clUnit != null)
			{
				if (m_boUndoInReverseOrder)
				{
					m_aclChildren.Insert(0, clUnit);
				}
				else
				{
					m_aclChildren.Add(clUnit);
				}
			}
		}
		public bool FindUnit(IUndoUnit clUnit)
		{
			return ((m_aclChildren != null) && (m_aclChildren.IndexOf(clUnit) >= 0));
		}

		public UndoManager.ParentState GetParentState()
		{
			return m_enParentState;
		}

		public bool IsEmpty
		{
			get
			{
				return ((m_aclChildren == null) || (m_aclChildren.Count == 0));
			}
		}
		public IUndoUnit GetSingleUnit()
		{
			if ((m_aclChildren != null) && (m_aclChildren.Count == 1))
			{
				return (IUndoUnit)m_aclChildren[0];
			}
			return null;
		}

		#region IUndoUnit members

		public void Do(UndoManager clUndoManager)
		{
			if (IsEmpty)
			{
				return;
			}

			ParentUndoUnit clParentUndoUnit = null;
			bool boHandled = false;
			// The result is wrapped in a new group only when there are two or more children. A
			// single child's redo unit can be added to the manager directly.
			if ((clUndoManager != null) && (m_aclChildren.Count > 1))
			{
				clParentUndoUnit = new ParentUndoUnit(m_boUndoInReverseOrder, m_strDescription);
				clUndoManager.Open(clParentUndoUnit);
			}

			foreach (IUndoUnit clUndoUnit in m_aclChildren)
			{
				clUndoUnit.Do(clUndoManager);
				boHandled = true;
			}

			if ((clUndoManager != null) && (clParentUndoUnit != null))
			{
				// boHandled is true only if at least one child ran. That cannot be false here,
				// because IsEmpty already returned, so the group is committed.
				clUndoManager.Close(clParentUndoUnit, boHandled);
			}
		}
		public string Description
		{
			get
			{
				// Without its own text, a group with exactly one child borrows that child's
				// description.
				if ((m_strDescription == null) && (m_aclChildren != null) && (m_aclChildren.Count == 1))
				{
					IUndoUnit clUndoUnit = (IUndoUnit)m_aclChildren[0];
					return clUndoUnit.Description;
				}
				return m_strDescription;
			}
		}
		public string InternalDescription
		{
			get
			{
				return string.Format("ParentUndoUnit({0} children)", (m_aclChildren == null) ? 0 : m_aclChildren.Count);
			}
		}
		#endregion
	}
}

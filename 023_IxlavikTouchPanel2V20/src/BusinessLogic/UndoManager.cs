/*
 * Keeps undo and redo history on two stacks of IUndoUnit and lets callers group changes into
 * nested parent units through Open and Close. Add routes each unit by the current state: normal
 * edits go onto the undo stack and clear redo history. During UndoTo a unit that is added lands on
 * the redo stack, and during RedoTo it lands back on the undo stack. UndoRedoTo pops units and
 * calls Do(this), which lets them register their reverse through Add. If a Do call fails, the
 * manager tries to reverse that step, then clears all history and rethrows.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	public class UndoManager
	{
		public enum ParentState
		{
			Normal = 0,					// operation will notify parent
			Blocked = 1,				// operation closed by others who use method-scope
			NoParentEnable = 2,			// operation not closed yet, but operation can not notify parent if child is add
		};

		/// <summary>
		/// Chooses where Add pushes units; Undo and Redo hold only while UndoTo or RedoTo runs.
		/// </summary>
		private enum State
		{
			Base = 0,
			Undo = 1,
			Redo = 2,
		}



		/// <summary>
		/// A positive capacity bounds each stack by dropping its oldest units; zero or a negative
		/// value, as the parameterless constructor uses, means no bound.
		/// </summary>
		public UndoManager(int sdwCapacity)
		{
			m_boEnabled = true;
			m_enState = State.Base;
			m_clOpenParentUndoUnit = null;

			m_clUndoStack = new UndoUnitStack(sdwCapacity);
			m_clRedoStack = new UndoUnitStack(sdwCapacity);
		}

		public UndoManager()
		{
			m_boEnabled = true;
			m_enState = State.Base;
			m_clOpenParentUndoUnit = null;

			m_clUndoStack = new UndoUnitStack(-1);
			m_clRedoStack = new UndoUnitStack(-1);
		}

		/// <summary>
		/// Only the outermost parent is held here; nested opens are passed into it. Calls are
		/// ignored while disabled.
		/// </summary>
		public void Open(ParentUndoUnit clParent)
		{
			if (m_boEnabled == true)
			{
				if (m_clOpenParentUndoUnit != null)
				{
					m_clOpenParentUndoUnit.Open(clParent);
				}
				else
				{
					m_clOpenParentUndoUnit = clParent;
				}
			}
		}

		/// <summary>
		/// Returns true only when the outermost parent is closed with commit and Add accepts it.
		/// Closing without commit reverses it by calling Do(null).
		/// </summary>
		public bool Close(ParentUndoUnit clParent, bool boCommit)
		{
			bool boResult = false;

			if (m_boEnabled == true && m_clOpenParentUndoUnit != null)
			{
				bool boOpenUnitStillOpen = m_clOpenParentUndoUnit.Close(clParent, boCommit);

				if (boOpenUnitStillOpen == false)
				{
					m_clOpenParentUndoUnit = null;

					if (boCommit == true)
					{
						boResult = Add(clParent);
					}
					else
					{
						// Disabling the manager during the reverse keeps its actions from being
						// recorded, and the finally block restores the flag even if Do throws.
						bool boManEn = m_boEnabled;
						m_boEnabled = false;
						try
						{
							clParent.Do(null);
						}
						finally
						{
							m_boEnabled = boManEn;
						}
					}
				}
			}

			return boResult;
		}

		/// <summary>
		/// An empty parent is rejected with false. While a parent is open, units go into it and not
		/// onto the stacks.
		/// </summary>
		public bool Add(IUndoUnit clUnit)
		{
			bool boResult = false;

			if (m_boEnabled == true)
			{
				if (clUnit is ParentUndoUnit == true)
				{
					if (((ParentUndoUnit)clUnit).IsEmpty == true)
					{
						return false;
					}

					((ParentUndoUnit)clUnit).GetSingleUnit();
				}

				boResult = true;

				if (m_clOpenParentUndoUnit != null)
				{
					m_clOpenParentUndoUnit.Add(clUnit);
				}
				else
				{
					switch (m_enState)
					{
						case State.Base:
							m_clUndoStack.Push(clUnit);
							// A fresh edit makes the redo history invalid.
							m_clRedoStack.Clear();
							break;

						case State.Undo:
							m_clRedoStack.Push(clUnit);
							break;

						case State.Redo:
							m_clUndoStack.Push(clUnit);
							break;
					}
				}
			}

			return boResult;
		}

		/// <summary>
		/// Disabled gives Blocked, and no open parent gives NoParentEnable; otherwise the open
		/// parent decides.
		/// </summary>
		private ParentState GetOpenParentState()
		{
			if (m_boEnabled == false)
			{
				return ParentState.Blocked;
			}

			if (m_clOpenParentUndoUnit != null)
			{
				return m_clOpenParentUndoUnit.GetParentState();
			}

			return ParentState.NoParentEnable;
		}

		/// <summary>
		/// Null wipes all history and any open parent. Otherwise the unit and every older unit are
		/// removed from the first stack that holds it, checking undo before redo.
		/// </summary>
		public void DiscardFrom(IUndoUnit clUnit)
		{
			if (m_boEnabled == false)
			{
				throw new InvalidOperationException();
			}

			if (clUnit == null)
			{
				m_clOpenParentUndoUnit = null;
				m_clUndoStack.Clear();
				m_clRedoStack.Clear();
				return;
			}

			if (m_clUndoStack.ClearFrom(clUnit) == false)
			{
				m_clRedoStack.ClearFrom(clUnit);
			}
		}

		public void Clear()
		{
			if (m_boEnabled == true)
			{
				DiscardFrom(null);
			}
		}

		public void UndoTo(IUndoUnit clUnit)
		{
			if (m_boEnabled == true)
			{
				// The finally block returns the state to Base even when UndoRedoTo rethrows.
				m_enState = State.Undo;
				try
				{
					UndoRedoTo(clUnit);
				}
				finally
				{
					m_enState = State.Base;
				}
			}
		}

		public void RedoTo(IUndoUnit clUnit)
		{
			if (m_boEnabled == true)
			{
				m_enState = State.Redo;
				try
				{
					UndoRedoTo(clUnit);
				}
				finally
				{
					m_enState = State.Base;
				}
			}
		}

		public void Undo()
		{
			UndoTo(null);
		}

		public void Redo()
		{
			RedoTo(null);
		}

		public bool CanUndo
		{
			get
			{
				return m_boEnabled == true && m_clUndoStack.IsEmpty == false;
			}
		}

		public bool CanRedo
		{
			get
			{
				return m_boEnabled == true && m_clRedoStack.IsEmpty == false;
			}
		}

		public IUndoUnit LastUndoUnit
		{
			get
			{
				if (m_boEnabled == false || m_clUndoStack.IsEmpty == true)
				{
					return null;
				}
				return m_clUndoStack.Peek();
			}
		}

		public IUndoUnit LastRedoUnit
		{
			get
			{
				if (m_boEnabled == false || m_clRedoStack.IsEmpty == true)
				{
					return null;
				}
				return m_clRedoStack.Peek();
			}
		}

		public int UndoStackSize
		{
			get
			{
				return m_clUndoStack.Count;
			}
		}
		public int RedoStackSize
		{
			get
			{
				return m_clRedoStack.Count;
			}
		}

		/// <summary>
		/// Disabling throws during undo/redo or while a parent is open, and it drops all history;
		/// enabling again does not bring it back.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return m_boEnabled;
			}
			set
			{
				if (value != m_boEnabled)
				{
					if (value == true)
					{
						m_boEnabled = true;
					}
					else
					{
						if (m_enState != State.Base)
						{
							throw new InvalidOperationException();
						}

						if (m_clOpenParentUndoUnit != null)
						{
							throw new InvalidOperationException();
						}

						m_clUndoStack.Clear();
						m_clRedoStack.Clear();

						m_boEnabled = false;
					}
				}
			}
		}

		public bool InUndoRedo
		{
			get
			{
				return m_enState != State.Base;
			}
		}

		/// <summary>
		/// Pops until the target unit has been done, or after one unit when the target is null.
		/// With an undo stack of [A,B,C], UndoTo(B) does C and then B; a target that is not on the
		/// stack empties it.
		/// </summary>
		private void UndoRedoTo(IUndoUnit clUnit)
		{
			UndoUnitStack clFromStack = m_enState == State.Undo ? m_clUndoStack : m_clRedoStack;
			UndoUnitStack clToStack = m_enState == State.Undo ? m_clRedoStack : m_clUndoStack;

			if (clFromStack.IsEmpty == true)
			{
				return ;
			}

			Trace.WriteLine(String.Format("1#Performing {0}", m_enState));
			Trace.Indent();
			while (clFromStack.IsEmpty == false)
			{
				IUndoUnit clPop = clFromStack.Pop();

				// Lets the failure path tell whether the failed unit pushed exactly one reverse
				// unit.
				int sdwTargetCountBefore = clToStack.Count;
				try
				{
					clPop.Do(this);
				}
				catch (Exception clEx)
				{
					Trace.WriteLine(String.Format("W#UndoUnit({0}).Do failed; trying to roll back: {1}", clPop.InternalDescription, clEx));

					// try to compensate
					// first, force to close open parent
					clUnit = null;
					// The open parent is committed so that any reverse recorded inside it reaches
					// the target stack before the count is checked.
					if (m_clOpenParentUndoUnit != null)
					{
						Close(m_clOpenParentUndoUnit, true);
						m_clOpenParentUndoUnit = null;
					}

					if (clToStack.Count == sdwTargetCountBefore + 1)
					{
						// Flipping the state sends anything added by the compensating Do(null)
						// call to the other stack, and the caller's finally block later resets the
						// state to Base.
						m_enState = m_enState == State.Undo ? State.Redo : State.Undo;
						IUndoUnit clPopUndo = clToStack.Pop();
						try
						{
							clPopUndo.Do(null);
						}
						catch (Exception clEx2)
						{
							Trace.WriteLine(String.Format("1#UndoUnit({0}).Do failed during rollback: {1}", clPop.InternalDescription, clEx2));
							// we just hope there was no nasty change; so also discard the remaining;...
						}
					}

					m_clRedoStack.Clear();
					m_clUndoStack.Clear();

					throw;
				}

				if (clUnit == null || clPop == clUnit)
				{
					break;
				}
			}

			Trace.Unindent();
		}

		/// <summary>
		/// Index 0 holds the oldest unit, and the end of the list is the top.
		/// </summary>
		private class UndoUnitStack
		{
			public UndoUnitStack(int sdwCapacity)
			{
				m_sdwCapacity = sdwCapacity;
				m_aclStack = new ArrayList();
			}

			public void Push(IUndoUnit clUnit)
			{
				m_aclStack.Add(clUnit);
				// With a capacity of 3, pushing a fourth unit gives a count of 4, so
				// RemoveRange(0,1) drops the oldest.
				if (m_sdwCapacity > 0 && m_aclStack.Count > m_sdwCapacity)
				{
					m_aclStack.RemoveRange(0, m_aclStack.Count-m_sdwCapacity);
				}
			}

			/// <summary>
			/// On an empty stack the ArrayList indexer throws, so callers check IsEmpty first.
			/// </summary>
			public IUndoUnit Pop()
			{
				IUndoUnit unit = (IUndoUnit)m_aclStack[m_aclStack.Count - 1];
				m_aclStack.RemoveAt(m_aclStack.Count - 1);
				return unit;
			}

			public IUndoUnit Peek()
			{
				IUndoUnit unit = (IUndoUnit)m_aclStack[m_aclStack.Count - 1];
				return unit;
			}

			public void Clear()
			{
				m_aclStack.Clear();
			}

			/// <summary>
			/// Removes the unit and everything older. For [A,B,C,D], ClearFrom(B) finds index 1 and
			/// leaves [C,D].
			/// </summary>
			public bool ClearFrom(IUndoUnit clUnit)
			{
				int sdwIndex = m_aclStack.IndexOf(clUnit);
				if (sdwIndex < 0)
				{
					return false;
				}

				m_aclStack.RemoveRange(0, sdwIndex + 1);
				return true;
			}

			public bool IsEmpty
			{
				get
				{
					return m_aclStack.Count == 0;
				}
			}

			public int Count
			{
				get
				{
					return m_aclStack.Count;
				}
			}

            private int m_sdwCapacity;
			private ArrayList m_aclStack;
		}

        private State m_enState;
		private bool m_boEnabled;
		private ParentUndoUnit m_clOpenParentUndoUnit;
		private UndoUnitStack m_clUndoStack;
		private UndoUnitStack m_clRedoStack;
	}
}

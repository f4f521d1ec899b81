/*
 * Extends the Windows Forms tree view with drag-and-drop feedback, cut-state marking, text search
 * and lazily filled children. During a drag, a subclass calls DragScroll and DragAutoExpand from
 * its drag-over handling, sets DropTarget and DropInsertBefore to draw the native highlight and
 * insert mark, may call SelectDropEffect after a right-button drag, and calls DragEnd to clear all
 * of that and stop both timers. Nodes given a DummyNode child are filled by the overridable
 * DelayedPopulateChildren when they are expanded or walked by Find. Cut marks live in the native
 * item state and are also kept in a list so they can be queried and cleared without walking the
 * tree.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	public class TreeViewEx : System.Windows.Forms.TreeView
	{
		private const int TPM_RETURNCMD = 0x0100;
		private const int TVM_GETITEMSTATE = (0x1100 + 39);
		private const int TVM_SETITEMA = (0x1100 + 13);
		private const uint TVIS_CUT = 0x0004;
		private const uint TVIF_STATE = 0x0008;
		
		[DllImport("user32", EntryPoint="TrackPopupMenu")]
		private static extern int TrackPopupMenu(
			IntPtr hMenu,
			int wFlags,
			int x,
			int y,
			int nReserved,
			IntPtr hwnd,
			IntPtr lprc
			);

		/// <summary>
		/// Mirrors the native tree-view item record field for field, so the order and types must
		/// not change; only mask, hItem, state and stateMask are filled by TreeView_SetItemState.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=8, CharSet=System.Runtime.InteropServices.CharSet.Auto)] 
		private struct TVITEMA {
			public uint mask; 
			public IntPtr hItem; 
			public uint state;         
			public uint stateMask; 
			public IntPtr pszText; 
			public int cchTextMax; 
			public int iImage; 
			public int iSelectedImage; 
			public int cChildren; 
			public IntPtr lParam; 
		}
		
		[DllImport("user32.dll", EntryPoint="SendMessage")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);
		
		[DllImport("user32.dll", EntryPoint="SendMessage", CharSet=CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, int wParam, ref TVITEMA lParam); 
		
			
		
		[DllImport("kernel32.dll", EntryPoint = "GetProfileInt")]
		private static extern int GetProfileInt(string strAppName, string strKeyName, int sdwDefault);
		
		/// <summary>
		/// The auto-scroll timer has no synchronizing object, so its handler runs on a pool thread.
		/// The auto-expand timer is marshalled onto this control's thread because its handler calls
		/// TreeNode.Expand.
		/// </summary>
		public TreeViewEx()
		{
			m_clAutoScrollTimer = new System.Timers.Timer();
			m_clAutoScrollTimer.Enabled = false;
			m_clAutoScrollTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.AutoScrollTimerElapsed);
			m_clAutoExpandTimer = new System.Timers.Timer();
			m_clAutoExpandTimer.Enabled = false;
			m_clAutoExpandTimer.SynchronizingObject = this;
			m_clAutoExpandTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.AutoExpandTimerElapsed);
			m_clDropInsertBefore = null;

		}
		
		private const int TVM_GETNEXTITEM = (0x1100 + 10); 
		private const int TVM_SELECTITEM = (0x1100 + 11);
		private const int TVGN_DROPHILITE = 0x0008; 
		/// <summary>
		/// Reads and writes the native drop-highlight item rather than a field, so it reflects what
		/// the control is actually drawing. It yields null when there is no handle or nothing is
		/// highlighted.
		/// </summary>
		public TreeNode DropTarget
		{
			get 
			{ 
				if (Handle != IntPtr.Zero)
				{
					IntPtr hDrop = SendMessage(Handle, TVM_GETNEXTITEM, TVGN_DROPHILITE, 0);
					if (hDrop == IntPtr.Zero)
					{
						return null;
					}
					else
					{
						return TreeNode.FromHandle(this, hDrop);
					}
				}
				else
				{
					return null;
				}
			}
			set
			{
				
				if (Handle != IntPtr.Zero)
				{
					// A zero item handle removes the highlight, which is how DragEnd clears it
					// through a null value.
					SendMessage(Handle, TVM_SELECTITEM, TVGN_DROPHILITE, 
						(int) (value == null ? (IntPtr) 0 : value.Handle));
				}
			} 
		}
		
		
		private const int TVM_SETINSERTMARK = (0x1100 + 26);
		/// <summary>
		/// The native insert mark is only resent when the node changes, so repeated drag-over calls
		/// with the same node cost nothing.
		/// </summary>
		public TreeNode DropInsertBefore
		{
			get {return m_clDropInsertBefore;} 
			set 
			{
				if (value != m_clDropInsertBefore)
				{
					m_clDropInsertBefore = value;
					SetInsertMark();
				}
			}
		}
		
		/// <summary>
		/// Changes only the cut bit, through the state mask, and records the node so
		/// AnyItemInCutState and ClearAllCutStates can find it. Calling it twice with true records
		/// the node twice, and each false call removes one entry.
		/// </summary>
		public void SetCutState(TreeNode clNode, bool boState)
		{
			if (boState)
			{
				TreeView_SetItemState(this.Handle, clNode.Handle, TVIS_CUT, TVIS_CUT);
				if (m_clItemsInCutState == null)
				{
					m_clItemsInCutState = new ArrayList();
				}	
				m_clItemsInCutState.Add(clNode);
			}
			else
			{
				TreeView_SetItemState(this.Handle, clNode.Handle, 0, TVIS_CUT);
				if (m_clItemsInCutState != null)
				{
					m_clItemsInCutState.Remove(clNode);
				}
			}
		}
		
		public bool GetCutState(TreeNode clNode)
		{
			// The native state comes back masked to the cut bit, so any nonzero value means the
			// node is marked.
			return (TreeView_GetItemState(this.Handle, clNode.Handle, TVIS_CUT) == 0 ? false : true);			
		}
		
		/// <summary>
		/// Prunes lazily: entries whose node is gone from this tree or no longer carries the cut
		/// bit are removed as they are met. For [A removed from tree, B cut], A is dropped, B moves
		/// to index 0, and the result is true.
		/// </summary>
		public bool AnyItemInCutState
		{
			get 
			{ 
				if (m_clItemsInCutState == null)
				{
					return false;
				}
				else
				{
					// n is never incremented, because RemoveAt shifts the next entry into slot n
					// and any live entry returns at once.
					for (int n = 0; n < m_clItemsInCutState.Count; )
					{
						TreeNode clNode = (TreeNode) m_clItemsInCutState[n];
						if (clNode == null || clNode.TreeView != this || !GetCutState(clNode))
						{
							m_clItemsInCutState.RemoveAt(n);
						}
						else
						{
							return true;
						}
					}
					return false;
				}
			}
		}
		
		public void ClearAllCutStates()
		{
			if (m_clItemsInCutState == null)
			{
				return; 
			}
			// Walks backwards because SetCutState(false) removes entries from this same list
			// during the loop. Nodes now in another tree or none are skipped, and the whole list
			// is then discarded.
			for (int n = m_clItemsInCutState.Count - 1; n >= 0; --n)
			{
				TreeNode clNode = (TreeNode) m_clItemsInCutState[n];
				if (clNode == null || clNode.TreeView != this)
				{
					continue;
				}
				SetCutState(clNode, false);
			}
			m_clItemsInCutState = null;
		}

		/// <summary>
		/// Tests nodes after clNodeStart, never the start node itself, and stops at the tree's edge
		/// without wrapping; null means no match. A null start begins at the first node going down
		/// or at the deepest last node going up.
		/// </summary>
		public TreeNode Find(TreeNode clNodeStart, FindDialog.FindEventArgs clFindArgs)
		{
			TreeNode clNode = NextFindCandidate(clNodeStart, clFindArgs.FindDirection);
			while (clNode != null)
			{
				if (FindMatch(clNode, clFindArgs))
				{
					break;
				}
				clNode = NextFindCandidate(clNode, clFindArgs.FindDirection);
			}
			return clNode;
		}

		/// <summary>
		/// Down is a pre-order walk: first child, else next sibling, else the next sibling of the
		/// nearest ancestor that has one. Up is the exact reverse. For root R with children A{A1}
		/// and B, down from A1 gives B and up from B gives A1.
		/// </summary>
		private TreeNode NextFindCandidate(TreeNode clNode, FindDirection enFindDirection)
		{
			if (enFindDirection == FindDirection.Down)
			{
				if (clNode == null)
				{
					if (Nodes.Count > 0)
					{
						return Nodes[0];
					}
					else
					{
						return null;
					}
				}
				// ReplaceDummyNode fills lazy children first, so a downward search can populate
				// every unloaded node it passes.
				if (clNode.Nodes.Count > 0 && ReplaceDummyNode(clNode))
				{
					return clNode.Nodes[0];
				}
				if (clNode.NextNode != null)
				{
					return clNode.NextNode;
				}
				clNode = clNode.Parent;
				while (clNode != null)
				{
					if (clNode.NextNode != null)
					{
						return clNode.NextNode;
					}
					clNode = clNode.Parent;
				}
				return null;
			}
			else
			{
				if (clNode == null)
				{
					if (Nodes.Count == 0)
					{
						return null;
					}
					clNode = Nodes[Nodes.Count - 1];
					// Descends to the deepest last descendant; the loop stops early when a node's
					// lazy population leaves it with no children.
					while (clNode.Nodes.Count > 0)
					{
						if (!ReplaceDummyNode(clNode))
						{
							break;
						}
						clNode = clNode.LastNode;
					}
					return clNode;
				}
				if (clNode.PrevNode != null)
				{
					clNode = clNode.PrevNode;
					while (clNode.Nodes.Count > 0)
					{ 
						if (!ReplaceDummyNode(clNode))
						{
							break;
						}
						clNode = clNode.LastNode;
					}
					return clNode;
				}
				// With no previous sibling the parent comes next, since in reverse pre-order a
				// parent follows all of its children.
				return clNode.Parent;
			}
		}

		private bool FindMatch(TreeNode clNode, FindDialog.FindEventArgs clFindArgs)
		{
			string strText = clNode.Text;
			string strFindWhat = clFindArgs.FindWhat;
			// Both sides are lowered with the current culture, so case-insensitive matching
			// follows that culture's casing rules.
			if (!clFindArgs.MatchCase)
			{
				strText = strText.ToLower();
				strFindWhat = strFindWhat.ToLower();
			}
			if (clFindArgs.MatchWholeWord)
			{
				// Whole word here means the whole node text must equal the search text, not a word
				// within it.
				return (strText.CompareTo(strFindWhat) == 0);
			}
			else
			{
				// An empty search text matches every node, since IndexOf of an empty string
				// returns 0.
				return (strText.IndexOf(strFindWhat) >= 0);
			}
		}

		/// <summary>
		/// Placeholder child that gives a node an expand button before its real children are
		/// loaded.
		/// </summary>
		protected class DummyNode : TreeNode
		{
			public DummyNode()
			{
			}
		}

		protected void AddDummyChildNode(TreeNode clNode)
		{
			clNode.Nodes.Add(new DummyNode());
		}

		protected override void OnBeforeExpand(System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			base.OnBeforeExpand (e);
			// Runs after the base call so handlers of BeforeExpand can cancel first; a cancelled
			// expansion leaves the placeholder in place.
			if(!e.Cancel)ReplaceDummyNode(e.Node);
		}

		/// <summary>
		/// Replaces the placeholder only when it is the sole child. The return value tells callers
		/// whether the node still has children after population, which Find uses to decide whether
		/// to descend.
		/// </summary>
		private bool ReplaceDummyNode(TreeNode clNode)
		{
			if (clNode.Nodes.Count == 1 && clNode.Nodes[0] is DummyNode)
			{
				clNode.Nodes.RemoveAt(0);
				DelayedPopulateChildren(clNode);
			}
			return (clNode.Nodes.Count > 0);
		}

		/// <summary>
		/// The default adds nothing, so a placeholder node left to this version ends up with no
		/// children.
		/// </summary>
		protected virtual void DelayedPopulateChildren(TreeNode clNode)
		{
			return;
		}

		/// <summary>
		/// e.X and e.Y are screen coordinates. A point within ScrollInset pixels of the top or
		/// bottom starts scrolling: with an inset of 11 and a bottom of 200, y = 195 is 5 pixels
		/// away and scrolls down. A running timer only has its direction changed, which keeps the
		/// first-tick delay.
		/// </summary>
		protected void DragScroll(DragEventArgs e)
		{
			Point clPoint = new Point(e.X, e.Y);
			Point clLocalPoint = PointToClient(clPoint);
			if (clLocalPoint.Y <= ScrollInset || ClientRectangle.Bottom - clLocalPoint.Y <= ScrollInset)
			{
				m_nAutoScrollDirection = (clLocalPoint.Y <= ScrollInset ? SB_LINEUP : SB_LINEDOWN);
				if (!m_clAutoScrollTimer.Enabled)
				{
					m_clAutoScrollTimer.Interval = ScrollDelay;
					m_clAutoScrollTimer.Enabled = true;
				}
			}
			else
			{
				m_clAutoScrollTimer.Enabled = false;
			}
		}

		/// <summary>
		/// The countdown restarts only when the hovered node changes, so the pointer must rest on
		/// one node for AutoExpandDelay before it opens. Moving onto empty space clears the node,
		/// and the timer handler then does nothing.
		/// </summary>
		protected void DragAutoExpand(DragEventArgs e)
		{
			Point clPoint = new Point(e.X, e.Y);
			Point clLocalPoint = PointToClient(clPoint);
			TreeNode clNode = GetNodeAt(clLocalPoint);
			if (clNode != m_clAutoExpandNode)
			{
				m_clAutoExpandNode = clNode;
				if (clNode != null)
				{
					m_clAutoExpandTimer.Enabled = false;
					m_clAutoExpandTimer.Interval = AutoExpandDelay;
					m_clAutoExpandTimer.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Undoes every piece of drag feedback; a subclass should call it on drop and when the drag
		/// leaves.
		/// </summary>
		protected void DragEnd()
		{
			DropTarget = null;
			DropInsertBefore = null;
			m_clAutoScrollTimer.Enabled = false;
			m_clAutoExpandTimer.Enabled = false;
			m_clAutoExpandNode = null;
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			// Bit 2 of KeyState is the right mouse button; it is sampled only on entry and exposed
			// through RightDrag.
			m_boRightDrag = ((e.KeyState & 0x0002) != 0);
			base.OnDragEnter (e);
		}
		
		protected bool RightDrag
		{
			get{return m_boRightDrag;}
		}

		protected struct DropInfo
		{
			public DragDropEffects m_enPossibleDropEffects;
			public DragDropEffects m_enDefaultDropEffect;
			public TreeNode m_clDropTarget;
			public TreeNode m_clDropInsertBefore;
		}

		/// <summary>
		/// Shows a menu of the allowed effects, with the default one bold, plus Cancel. A separator
		/// is added only when at least one effect item precedes Cancel.
		/// </summary>
		protected DragDropEffects SelectDropEffect(DragEventArgs e, DropInfo di)
		{
			ContextMenu clContextMenu = new ContextMenu();
			DropEffectMenuItem clCopyHereMenuItem = null;
			if ((di.m_enPossibleDropEffects & DragDropEffects.Copy) != 0)
			{
				clCopyHereMenuItem = new DropEffectMenuItem("ContextMenu_CopyHere", DragDropEffects.Copy);
				if (di.m_enDefaultDropEffect == DragDropEffects.Copy)
				{
					clCopyHereMenuItem.DefaultItem = true;
				}
			}
			DropEffectMenuItem clMoveHereMenuItem = null;
			if ((di.m_enPossibleDropEffects & DragDropEffects.Move) != 0)
			{
				clMoveHereMenuItem = new DropEffectMenuItem("ContextMenu_MoveHere", DragDropEffects.Move);
				if (di.m_enDefaultDropEffect == DragDropEffects.Move)
				{
					clMoveHereMenuItem.DefaultItem = true;
				}
			}
			DropEffectMenuItem clLinkHereMenuItem = null;
			if ((di.m_enPossibleDropEffects & DragDropEffects.Link) != 0)
			{
				clLinkHereMenuItem = new DropEffectMenuItem("ContextMenu_LinkHere", DragDropEffects.Link);
				if (di.m_enDefaultDropEffect == DragDropEffects.Link)
				{
					clLinkHereMenuItem.DefaultItem = true;
				}
			}
			DropEffectMenuItem clCancelMenuItem = new DropEffectMenuItem("ContextMenu_Cancel", DragDropEffects.None);
			if (clCopyHereMenuItem != null)
			{
				clContextMenu.MenuItems.Add(clCopyHereMenuItem);
			}
			if (clMoveHereMenuItem != null)
			{
				clContextMenu.MenuItems.Add(clMoveHereMenuItem);
			}
			if (clLinkHereMenuItem != null)
			{
				clContextMenu.MenuItems.Add(clLinkHereMenuItem);
			}
			if (clCancelMenuItem != null)
			{
				if (clContextMenu.MenuItems.Count > 0)
				{
					clContextMenu.MenuItems.Add(new MenuItem("-"));
				}
				clContextMenu.MenuItems.Add(clCancelMenuItem);
			}
			Point clPointInClient = new Point(e.X, e.Y);
			clPointInClient = PointToClient(clPointInClient);
			// The return-command flag makes the call return the chosen item's menu ID instead of
			// posting a command message; dismissing the menu returns 0, which matches no item and
			// leaves None.
			int nItemSelected = TrackPopupMenu(clContextMenu.Handle, TPM_RETURNCMD, e.X, e.Y, 0, Handle, IntPtr.Zero);
			DragDropEffects enDropEffect = DragDropEffects.None;
			foreach (MenuItem clMenuItem in clContextMenu.MenuItems)
			{
				if (clMenuItem is DropEffectMenuItem && nItemSelected == ((DropEffectMenuItem) clMenuItem).GetMenuID())
				{
					enDropEffect = ((DropEffectMenuItem) clMenuItem).m_enEffect;
					break;
				}
			}
			return enDropEffect;
		}
		
		/// <summary>
		/// Setting the state flag in mask tells the control that only state and stateMask are
		/// valid, and only bits within stateMask change.
		/// </summary>
		private static void TreeView_SetItemState(IntPtr hwndTV, IntPtr hItem, uint state, uint stateMask)
		{
			TVITEMA clItem;
			
			clItem = new TVITEMA();

			clItem.mask = TVIF_STATE;
			clItem.hItem = hItem;
			clItem.stateMask = stateMask;
			clItem.state = state;
			SendMessage(hwndTV, TVM_SETITEMA, 0, ref clItem);
		}
		
		private static uint TreeView_GetItemState(IntPtr hwndTV, IntPtr hItem, uint stateMask)
		{
			// The item handle travels in wParam and the mask in lParam; the result holds only the
			// masked bits.
			return (uint) (int) SendMessage(hwndTV, TVM_GETITEMSTATE, (int) hItem, (int) stateMask);
		}

		private void AutoScrollTimerElapsed(System.Object sender, System.Timers.ElapsedEventArgs e)
		{
			if (Handle != IntPtr.Zero)
			{
				SendMessage(Handle, WM_VSCROLL, m_nAutoScrollDirection, 0);
			}
			// The first tick waits ScrollDelay and every later tick ScrollInterval, each scrolling
			// one line.
			m_clAutoScrollTimer.Interval = ScrollInterval;
		}
		
		private void AutoExpandTimerElapsed(System.Object sender, System.Timers.ElapsedEventArgs e)
		{
			if (m_clAutoExpandNode != null)
			{
				m_clAutoExpandNode.Expand();
				m_clAutoExpandNode = null;
				// Expands once and stops, so the node opens once per hover.
				m_clAutoExpandTimer.Enabled = false;
			}
		}
		
		private void SetInsertMark()
		{
			if (Handle != IntPtr.Zero)
			{
				// wParam 0 places the mark before the item; a zero item handle removes the mark.
				SendMessage(Handle, TVM_SETINSERTMARK, 0, (int) (m_clDropInsertBefore != null ? m_clDropInsertBefore.Handle : IntPtr.Zero));					
			}
		}

		/// <summary>
		/// Enumerates the Operation enum's public static fields, its members, in declaration order
		/// and adds a menu item only for operations currently enabled. Text comes from a resource
		/// key such as "ContextMenu_ExpandAll".
		/// </summary>
		protected void AddExpandNodeCommands(UICommandManager clUICommandManager, Menu clMenu, TreeNode clNode)
		{
			foreach (System.Reflection.FieldInfo clField in typeof(ExpandNodeCommand.Operation).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
			{
				ExpandNodeCommand clCommand = new ExpandNodeCommand(this, clNode, (ExpandNodeCommand.Operation) clField.GetValue(null));
				if (clCommand.Enabled)
				{
					MenuItem clMenuItem = new MenuItem(ResourceFactory.ResFactory.ResourceManager.GetString("ContextMenu_" + clField.Name));
					clUICommandManager.RegisterCommand(clMenuItem, clCommand);
					clMenu.MenuItems.Add(clMenuItem);
				}
			}
		}
		
		/// <summary>
		/// Text is looked up as a resource key, and MenuID is what TrackPopupMenu returns for this
		/// item.
		/// </summary>
		private class DropEffectMenuItem : MenuItem
		{
			public DragDropEffects m_enEffect;
			public DropEffectMenuItem(string strKey, DragDropEffects enEffect)
				: base(ResourceFactory.ResFactory.ResourceManager.GetString(strKey))
			{
				m_enEffect = enEffect;
			}
			public int GetMenuID() {return MenuID;}
		}
		
		public class ExpandNodeCommand : UICommand
		{
			private TreeViewEx m_clControl;
			private TreeNode m_clNode;
			public enum Operation 
			{
				Expand,
				ExpandAll,
				Collapse
			}
			private Operation m_enOperation;
			
			public ExpandNodeCommand(TreeViewEx clControl, TreeNode clNode, Operation enOperation)
			{
				m_clControl = clControl;
				m_clNode = clNode;
				m_enOperation = enOperation;
			}
			
			public override void UpdateUIState(IUpdateUIState clState)
			{
				clState.Enable(Enabled);
			}
			
			public override void Execute(IWin32Window owner)
			{
				switch (m_enOperation)
				{
					case Operation.Expand:
						m_clNode.Expand();
						break;
					case Operation.ExpandAll:
						m_clNode.ExpandAll();
						break;
					case Operation.Collapse:
						m_clNode.Collapse();
						break;
					default:
						break;
				}
			}
			
			/// <summary>
			/// A placeholder counts as a child, so an unloaded node still offers Expand. ExpandAll
			/// stays enabled while the node or any descendant with children is collapsed.
			/// </summary>
			public bool Enabled
			{
				get
				{
					switch (m_enOperation)
					{
						case Operation.Expand:
							return (m_clNode.Nodes.Count > 0 && !m_clNode.IsExpanded);
						case Operation.ExpandAll:
							return (m_clNode.Nodes.Count > 0 && (!m_clNode.IsExpanded || AnyChildNotExpanded(m_clNode)));
						case Operation.Collapse:
							return m_clNode.IsExpanded;
						default:
							return false;
					}
				}
			}
			
			private bool AnyChildNotExpanded(TreeNode clNode)
			{
				foreach (TreeNode clChildNode in clNode.Nodes)
				{
					if (clChildNode.Nodes.Count > 0 && (!clChildNode.IsExpanded || AnyChildNotExpanded(clChildNode)))
					{
						return true;
					}
				}
				return false;
			}
			
			public override bool NeedsParentUndoUnit() {return true;}
		}
		
		private const int WM_VSCROLL = 277;
		private const int SB_LINEUP = 0;
		private const int SB_LINEDOWN = 1;
		
		/// <summary>
		/// Read once at type initialization from the system profile's Windows section, falling back
		/// to 11 pixels and 50 ms; AutoExpandDelay is in milliseconds.
		/// </summary>
		private static int ScrollInset = GetProfileInt("Windows", "ScrollInset", 11);
		private static int ScrollDelay = GetProfileInt("Windows", "ScrollDelay", 50); 
		private static int ScrollInterval = GetProfileInt("Windows", "ScrollInterval", 50);
		private static int AutoExpandDelay = 750;
		private bool m_boRightDrag;
		/// <summary>
		/// Null until the first node is cut, and reset to null by ClearAllCutStates.
		/// </summary>
		private ArrayList m_clItemsInCutState; 
		private int m_nAutoScrollDirection;
		private System.Timers.Timer m_clAutoScrollTimer;
		private System.Timers.Timer m_clAutoExpandTimer;
		private TreeNode m_clAutoExpandNode;

		private TreeNode m_clDropInsertBefore;
	}
}

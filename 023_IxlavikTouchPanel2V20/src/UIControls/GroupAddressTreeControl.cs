/*
 * Shows a Device's group addresses as a tree and edits them through context-menu commands and drag
 * and drop. The tree has two tagless root nodes, external (image 0) and internal (image 1).
 * External main and middle groups get placeholder children and are only filled when
 * DelayedPopulateChildren runs on expand. The commands change only the model. The tree follows
 * through the device events that the Device setter subscribes to, so AddNewCommand can find and
 * select the node that the Added handler just inserted. In TwoLevelGroupAddresses mode,
 * middle-group nodes are hidden and addresses are listed flat under their main group.
 */
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.ResourceFactory;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.UIControls
{
  /// <summary>
  /// Displays and edits the structure of a GroupAddressCollection.
  /// </summary>
  /// <remarks>Because the two-level-structure differs from the other
  /// structures, this one will contain tricks (and ugly code).</remarks>
  public class GroupAddressTreeControl: TreeViewEx
  {
    /// <summary>
    /// This control's event-arguments. They indicate the node that has been
    /// selected. If node-selection has been
    /// cleared, clGroupAddress is null.
    /// </summary>
    public class SelectionChangedEventArgs: EventArgs
    {
      /// <summary>
      /// Filled from the node's Tag cast to GroupAddressBase, so it is also null when one of the
      /// two tagless root nodes is selected.
      /// </summary>
      private GroupAddressBase m_clGroupAddress;

      /// <summary>
      /// Create SelectionChangedEventArgs.
      /// </summary>
      /// <param name="clGroupAddress">This GroupAddress node is selected.</param>
      /// <remarks>clGroupAddress may be null.</remarks>
      public SelectionChangedEventArgs(GroupAddressBase clGroupAddress)
      {
        m_clGroupAddress = clGroupAddress;
      }

      /// <summary>
      /// The currently selected node.
      /// </summary>
      /// <remarks>May be null.</remarks>
      public GroupAddressBase GroupAddress
      {
        get
        {
          return m_clGroupAddress;
        }
      }
    }

    /// <summary>
    /// SelectionChanged-delegate type.
    /// </summary>
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs args);

    /// <summary>
    /// Add a new GroupAddressBase to its parent.
    /// </summary>
    public class AddNewCommand: UICommand
    {
      private GroupAddressTreeControl m_clControl;
      private GroupAddressCollection m_clParent;
      private Type m_clType;
      /// <summary>
      /// Decides whether Execute first asks how many elements to create. When false, exactly one is
      /// created.
      /// </summary>
      private bool m_boPromptForNumber;
      /// <summary>
      /// Passed to the dialog as its maximum only when positive. The value -1 from the single-add
      /// constructor means no cap is set.
      /// </summary>
      private int m_sdwMaximumNumber;

      /// <summary>
      /// Creates one element of clType in clParent without prompting. clParent's runtime type must
      /// match the cast that Execute chooses for clType, or an InvalidCastException follows.
      /// </summary>
      public AddNewCommand(GroupAddressTreeControl clControl, GroupAddressCollection clParent, Type clType)
      {
        m_clControl = clControl;
        m_clParent = clParent;
        m_clType = clType;
        m_boPromptForNumber = false;
        m_sdwMaximumNumber = -1;
      }

      /// <summary>
      /// Prompts for a count, capped by sdwMaximumNumber. For example, with 2 free main-group
      /// addresses the menu passes a cap of 2.
      /// </summary>
      public AddNewCommand(GroupAddressTreeControl clControl, GroupAddressCollection clParent, Type clType, int sdwMaximumNumber)
      {
        m_clControl = clControl;
        m_clParent = clParent;
        m_clType = clType;
        m_boPromptForNumber = true;
        m_sdwMaximumNumber = sdwMaximumNumber;
      }
      /// <summary>
      /// Each loop pass creates one element of m_clType, takes the next free address from the
      /// parent, names it "&lt;localized type&gt; &lt;number&gt;" and selects its tree node. The
      /// tree node exists only because adding to the model raises the device event that
      /// OnChildGroupAddressAdded handles.
      /// </summary>
      public override void Execute(IWin32Window owner)
      {
        // Without a prompt, a single element is created.
        uint sdwCount = 1;
        if (m_boPromptForNumber)
        {
          ElementNumberDialog dlg = new ElementNumberDialog(Element.GetLocalizedElementTypeName(m_clType));
          if (m_sdwMaximumNumber > 0)
            dlg.MaximumNumber = (uint) m_sdwMaximumNumber;
          if (dlg.ShowDialog() == DialogResult.OK)
            sdwCount = dlg.Number;
          else
            sdwCount = 0;
          // Cancelling the dialog or entering 0 leaves the model untouched.
          if (sdwCount == 0)
            return;
        }
        ResourceManager res = ResFactory.ResourceManager;

        // The previous cursor is saved here and restored in the finally block, even if creation
        // throws part way through the loop.
        Cursor clCursor = Cursor.Current;
        Cursor.Current = Cursors.WaitCursor;
        try
        {
          for (uint sdwNumber = 0; sdwNumber < sdwCount; sdwNumber++)
          {
            GroupAddressBase clNew = null;
            if (m_clType == typeof(GroupAddress))
            {
              // A middle-group collection with typeof(GroupAddress) is what the main-group menu
              // passes in two-level mode. The address then goes into whichever middle group still
              // has room.
              if (m_clParent is ExternalMiddleGroups)
              {
                // The next main group is filled
                // To find the middle group, we search an unfilled middle group, this means
                // one that has no maingroup-address for a new group address.
                for (UInt16 uwMiddleAddress = 0; uwMiddleAddress < 8; uwMiddleAddress++)
                {
                  // Middle groups 0 to 7 are scanned in order, and the first that yields a free
                  // address receives it. If all eight are full, clNew stays null and this pass
                  // adds nothing.
                  ExternalMiddleGroup clMiddle = ((ExternalMiddleGroups)m_clParent).FindByAddress(uwMiddleAddress);
                  if (clMiddle == null)
                  {
                    // If the middle group does not exist yet, create it and use it.
                    clMiddle = new ExternalMiddleGroup(uwMiddleAddress);
                    ((ExternalMiddleGroups)m_clParent).Add(clMiddle);
                  }
                  // An ArgumentOutOfRangeException anywhere in this block is swallowed and the
                  // next middle group is tried. A middle group created just above stays in the
                  // model even then.
                  try
                  {
                    UInt16 uwAddress = clMiddle.GroupAddresses.GetNextFreeAddress();
                    GroupAddress clNewAddress = new GroupAddress(uwAddress, false);
                    // The shown number flattens middle and address into one value, matching the
                    // flat two-level listing. For example, middle 2 with address 5 is named
                    // 256*2+5 = 517.
                    clNewAddress.Name = string.Format("{0} {1}", res.GetString("GroupAddress_GroupAddress"), 256 * uwMiddleAddress + uwAddress);
                    clMiddle.GroupAddresses.Add(clNewAddress);
                    clNew = clNewAddress;
                    break;
                  }
                  catch (ArgumentOutOfRangeException)
                  {
                  }
                }
              }
              else
              {
                // The collection's Internal flag selects between the external path, which uses the
                // parent's own free address, and the internal numbering.
                if (!((GroupAddresses)m_clParent).Internal)
                {
                  UInt16 uwAddress = ((GroupAddresses)m_clParent).GetNextFreeAddress();
                  GroupAddress clNewAddress = new GroupAddress(uwAddress, false);
                  clNewAddress.Name = string.Format("{0} {1}", res.GetString("GroupAddress_GroupAddress"), uwAddress);
                  ((GroupAddresses)m_clParent).Add(clNewAddress);
                  clNew = clNewAddress;
                }
                else
                {
                  // Internal addresses are numbered and added through the device's internal
                  // collection, not through the cast parent.
                  UInt16 uwAddress = m_clControl.Device.InternalGroupAddresses.GetNextFreeNumber();
                  GroupAddress clNewAddress = new GroupAddress(uwAddress, true);
                  clNewAddress.Name = string.Format("{0} {1}", res.GetString("GroupAddress_InternalAddress"), uwAddress);
                  m_clControl.Device.InternalGroupAddresses.Add(clNewAddress);
                  clNew = clNewAddress;
                }
              }
            }
            else if (m_clType == typeof(ExternalMiddleGroup))
            {
              UInt16 uwAddress = ((ExternalMiddleGroups)m_clParent).GetNextFreeAddress();
              ExternalMiddleGroup clNewMiddle = new ExternalMiddleGroup(uwAddress);
              clNewMiddle.Name = string.Format("{0} {1}", res.GetString("GroupAddress_MiddleGroup"), uwAddress);
              ((ExternalMiddleGroups)m_clParent).Add(clNewMiddle);
              clNew = clNewMiddle;
            }
            else if (m_clType == typeof(ExternalMainGroup))
            {
              UInt16 uwAddress = ((ExternalMainGroups)m_clParent).GetNextFreeAddress();
              ExternalMainGroup clNewMain = new ExternalMainGroup(uwAddress);
              clNewMain.Name = string.Format("{0} {1}", res.GetString("GroupAddress_MainGroup"), uwAddress);
              ((ExternalMainGroups)m_clParent).Add(clNewMain);
              clNew = clNewMain;
            }
            // clNew is null when every middle group was full, so no selection change happens.
            if (clNew != null)
            {
              // Selecting the node raises AfterSelect, which rebuilds the context menu and fires
              // SelectionChanged. In a multi-add, the last created element ends up selected.
              TreeNode clNewNode = m_clControl.FindTreeNode(clNew);
              if (clNewNode != null)
              {
                clNewNode.EnsureVisible();
                m_clControl.SelectedNode = clNewNode;
              }
            }
          }
        }
        finally
        {
          if (clCursor != null)
            Cursor.Current = clCursor;
        }
      }

      /// <summary>
      /// Must return true as the parent gets modified.
      /// </summary>
      /// <returns></returns>
      public override bool NeedsParentUndoUnit()
      {
        return true;
      }

      /// <summary>
      /// A parent collection of GroupAddressBases of abitrary type.
      /// </summary>
      public GroupAddressCollection Parent
      {
        get
        {
          return m_clParent;
        }
      }

      /// <summary>
      /// The type of the GroupAddressBases to be added.
      /// </summary>
      public Type Type
      {
        get
        {
          return m_clType;
        }
      }
    }


    /// <summary>
    /// Deletes a GroupAddressBase and removes it from its parent.
    /// </summary>
    public class DeleteGroupAddressCommand: UICommand
    {
      private GroupAddressTreeControl m_clControl;
      private GroupAddressBase m_clGroupAddress;

      public DeleteGroupAddressCommand(GroupAddressTreeControl clControl, GroupAddressBase clGroupAddress)
      {
        m_clControl = clControl;
        m_clGroupAddress = clGroupAddress;
      }

      /// <summary>
      /// Read-only elements are refused with a localized InvalidOperationException. An element
      /// without a parent collection is left alone. The tree node is removed later by
      /// OnChildGroupAddressDeleted.
      /// </summary>
      public override void Execute(IWin32Window owner)
      {
        if (m_clGroupAddress.ReadOnly)
          throw new InvalidOperationException(ResFactory.ResourceManager.GetString("Message_GroupAddressReadonly"));

        if (m_clGroupAddress.ParentGroupAddressCollection != null)
        {
          m_clGroupAddress.ParentGroupAddressCollection.RemoveGroupAddressBase(m_clGroupAddress);
        }
      }

      /// <summary>
      /// Must return true as the parent gets modified.
      /// </summary>
      /// <returns></returns>
      public override bool NeedsParentUndoUnit()
      {
        return true;
      }
    }

    /// <summary>
    /// Backing delegate for SelectionChanged. Its add and remove accessors lock on the control.
    /// </summary>
    private SelectionChangedEventHandler m_clSelectionChanged;
    private ImageList m_clGroupAddressImageList;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// The two root nodes carry no Tag. GetContextMenuForNode tells them apart only by ImageIndex 0
    /// (external) and 1 (internal).
    /// </summary>
    private TreeNode m_clInternalAddresses;
    private TreeNode m_clExternalAddresses;
    private Device m_clDevice;
    /// <summary>
    /// Replaced by a new manager, tied to the device's undo manager, every time a context menu is
    /// built.
    /// </summary>
    private UICommandManager m_clUICommandManager;
    /// <summary>
    /// The last deleted two-level external group address and the tick time of its deletion. If the
    /// same object is re-added within 100 ms, its node is reselected. The field is cleared after
    /// every Added event and every property change.
    /// </summary>
    private GroupAddress m_clSelectedTwoLevelGroupAddressDeleted;
    private long m_lSelectedTwoLevelGroupAddressDeleted;

    /// <summary>
    /// Create a new GroupAddressTreeControl.
    /// </summary>
    public GroupAddressTreeControl()
    {
      // The tree stays empty until Device is assigned.
      InitializeComponent();
      m_clDevice = null;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Designer

    /// <summary>
    /// Sets up the image list whose indices 0, 1 and 2 are used for the external root, the internal
    /// root and internal addresses. It also enables dropping and hooks the mouse, focus and
    /// selection handlers.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GroupAddressTreeControl));
      this.m_clGroupAddressImageList = new System.Windows.Forms.ImageList(this.components);
      // 
      // m_clGroupAddressImageList
      // 
      this.m_clGroupAddressImageList.ImageSize = new System.Drawing.Size(16, 16);
      this.m_clGroupAddressImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_clGroupAddressImageList.ImageStream")));
      this.m_clGroupAddressImageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // GroupAddressTreeControl
      // 
      this.AllowDrop = true;
      this.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ImageIndex = 0;
      this.ImageList = this.m_clGroupAddressImageList;
      this.SelectedImageIndex = 0;
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
      this.GotFocus += new System.EventHandler(this.OnGotFocus);
      this.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterSelect);

    }

    #endregion

    /// <summary>
    /// The displayed device.
    /// </summary>
    public Device Device
    {
      get
      {
        return m_clDevice;
      }
      // Unhooks from the old device and clears the tree before building for the new one. Assigning
      // null leaves an empty, unsubscribed control. Assigning the same device again rebuilds the
      // tree from scratch.
      set
      {
        // Have to unregister from old
        if (m_clDevice != null)
        {
          m_clDevice.OnChildGroupAddressAdded -= new Device.ChildGroupAddressEventHandler(this.OnChildGroupAddressAdded);
          m_clDevice.OnChildGroupAddressDeleted -= new Device.ChildGroupAddressEventHandler(this.OnChildGroupAddressDeleted);
          m_clDevice.OnGroupAddressPropertyChanged -= new Device.GroupAddressPropertyChangedEventHandler(this.OnGroupAddressPropertyChanged);
          m_clDevice.OnRootReplaced -= new EventHandler(this.OnRootReplaced);
          m_clDevice = null;
          Nodes.Clear();
        }
        // Initialize with new
        if (value != null)
        {
          m_clDevice = value;
          // The tree is built before subscribing, so events can never find an uninitialized tree.
          Initialize();
          // Have to register for new
          m_clDevice.OnChildGroupAddressAdded += new Device.ChildGroupAddressEventHandler(this.OnChildGroupAddressAdded);
          m_clDevice.OnChildGroupAddressDeleted += new Device.ChildGroupAddressEventHandler(this.OnChildGroupAddressDeleted);
          m_clDevice.OnGroupAddressPropertyChanged += new Device.GroupAddressPropertyChangedEventHandler(this.OnGroupAddressPropertyChanged);
          m_clDevice.OnRootReplaced += new EventHandler(this.OnRootReplaced);
        }
      }
    }

    /// <summary>
    /// The currently selected GroupAddressBase. May be null.
    /// </summary>
    public GroupAddressBase SelectedGroupAdress
    {
      get
      {
        // Root nodes have no Tag, so this is null for them as well as for no selection.
        TreeNode clNode = SelectedNode;
        if (clNode == null)
          return null;
        return clNode.Tag as GroupAddressBase;
      }
    }

    /// <summary>
    /// Formats clGroupAddress's Name and Address for TreeNode.Text
    /// </summary>
    /// <param name="clGroupAddress"></param>
    /// <returns></returns>
    public static string FormatGroupAddressText(GroupAddressBase clGroupAddress)
    {
      // Plain group addresses show AddressForUser, while main and middle groups show Address. Both
      // use the form "[address] name".
      if (clGroupAddress is GroupAddress)
        return string.Format("[{0}] {1}", ((GroupAddress)clGroupAddress).AddressForUser, clGroupAddress.Name);

      return string.Format("[{0}] {1}", clGroupAddress.Address, clGroupAddress.Name);
    }

    /// <summary>
    /// Depth-first search over the nodes that exist right now. Children of a main or middle group
    /// that was never expanded are not found.
    /// </summary>
    private TreeNode FindTreeNode(GroupAddressBase clGroupAddress)
    {
      foreach (TreeNode clNode in Nodes)
      {
        TreeNode clFound = FindTreeNode(clNode, clGroupAddress);
        if (clFound != null)
          return clFound;
      }
      return null;
    }

    private TreeNode FindTreeNode(TreeNode clFrom, GroupAddressBase clGroupAddress)
    {
      // Matches by comparing the node's Tag with clGroupAddress using ==.
      if ((clFrom.Tag as GroupAddressBase) == clGroupAddress)
        return clFrom;
      foreach (TreeNode clNode in clFrom.Nodes)
      {
        TreeNode clFound = FindTreeNode(clNode, clGroupAddress);
        if (clFound != null)
          return clFound;
      }
      return null;
    }

    /// <summary>
    /// Fires when the current selection is changed.
    /// </summary>
    public event SelectionChangedEventHandler SelectionChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        m_clSelectionChanged += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        m_clSelectionChanged -= value;
      }
    }

    /// <summary>
    /// External main groups get only placeholder children here. Internal addresses are loaded
    /// completely, because they have no deeper levels.
    /// </summary>
    private void Initialize()
    {
      // External Addresses
      m_clExternalAddresses = CreateNode(ResFactory.ResourceManager.GetString("ExternalAddresses"), 0);
      Nodes.Add(m_clExternalAddresses);
      LoadExternalMainGroups();

      // Internal Addresses
      m_clInternalAddresses = CreateNode(ResFactory.ResourceManager.GetString("InternalAddresses"), 1);
      Nodes.Add(m_clInternalAddresses);
      LoadInternalAddresses();
    }

    private TreeNode CreateNode(string strText, int sdwImageIndex)
    {
      return new TreeNode(strText, sdwImageIndex, sdwImageIndex);
    }

    private TreeNode CreateNode(GroupAddressBase clGroupAddress)
    {
      int sdwImageIndex = GetImageIndex(clGroupAddress);

      string strText = FormatGroupAddressText(clGroupAddress);

      TreeNode clNode = new TreeNode(strText, sdwImageIndex, sdwImageIndex);
      clNode.Tag = clGroupAddress;
      
      return clNode;
    }

    /// <summary>
    /// Internal elements always get image 2. Any other element's runtime type must carry a
    /// UIImageAttribute; otherwise indexing arrAttributes[0] throws.
    /// </summary>
    private int GetImageIndex(GroupAddressBase clGroupAddress)
    {
      object[] arrAttributes = clGroupAddress.GetType().GetCustomAttributes(typeof(UIImageAttribute), false);
      if (clGroupAddress.Internal)
        return 2;

      return (int)((UIImageAttribute)arrAttributes[0]).UIGroupAddressImageIndex;
    }

    /// <summary>
    /// A null node is ignored.
    /// </summary>
    private void AddNode(TreeNode clParent, TreeNode clNode)
    {
      if (clNode != null)
      {
        clParent.Nodes.Add(clNode);
      }
    }

    private GroupAddresses InternalAddresses
    {
      get
      {
        return Device.InternalGroupAddresses;
      }
    }

    private ExternalMainGroups ExternalMainGroups
    {
      get
      {
        return Device.ExternalMainGroups;
      }
    }

    private void LoadInternalAddresses()
    {
      // Sorting a copy leaves the order of the device's collection unchanged. Sort relies on the
      // elements' own comparison.
      ArrayList clCopy = new ArrayList(InternalAddresses);
      clCopy.Sort();
      foreach (GroupAddress clGroupAddress in clCopy)
      {
        TreeNode clNode = CreateNode(clGroupAddress);
        AddNode(m_clInternalAddresses, clNode);
      }
    }

    /// <summary>
    /// Main groups are added in collection order, unsorted, each with a placeholder so the expand
    /// button appears before any children are loaded.
    /// </summary>
    private void LoadExternalMainGroups()
    {
      foreach (ExternalMainGroup clMainGroup in ExternalMainGroups)
      {
        TreeNode clNode = CreateNode(clMainGroup);
        // Add a placeholder child so the node can be expanded
        AddDummyChildNode(clNode);
        AddNode(m_clExternalAddresses, clNode);
      }
    }

    /// <summary>
    /// Fills an expanded main or middle group node. It first drops the lone placeholder, so a
    /// second call would append duplicates rather than replace the children.
    /// </summary>
    private void LoadExternalGroupAddresses(TreeNode clParent)
    {
      if (clParent.Tag is GroupAddressBase)
      {
        GroupAddressBase clGroupAddress = (GroupAddressBase)clParent.Tag;
        // Add the new Nodes
        if (clParent.Nodes.Count == 1 && clParent.Nodes[0] is DummyNode)
          clParent.Nodes.RemoveAt(0);

        // Elements without a child collection get no children.
        GroupAddressCollection clCollection = clGroupAddress.GroupAddressCollection;
        if (clCollection != null)
        {
          // In two-level mode the addresses of all middle groups are appended directly under the
          // main group, middle group by middle group. Being leaves, they get no placeholder.
          if (Device.TwoLevelGroupAddresses && clGroupAddress is ExternalMainGroup)
          {
            // Skip middle group nodes so a flat group address list is shown.
            foreach (ExternalMiddleGroup clMiddle in clCollection)
            {
              foreach (GroupAddress clAddress in clMiddle.GroupAddresses)
              {
                TreeNode clNodeGroupAddress = CreateNode(clAddress);
                clParent.Nodes.Add(clNodeGroupAddress);
              }
            }
          }
          else
          {
            foreach (GroupAddressBase clChild in clCollection)
            {
              TreeNode clNodeGroupAddress = CreateNode(clChild);
              if (clChild is ExternalMiddleGroup)
              {
                AddDummyChildNode(clNodeGroupAddress);
              }
              clParent.Nodes.Add(clNodeGroupAddress);
            }
          }
        }
      }
    }

    /// <summary>
    /// Built again on every right-click and selection change. Expand commands come first, then a
    /// separator if any exist, then add items in pairs. The "more" item appears only when at least
    /// two free slots remain, and its cap is the number of free slots.
    /// </summary>
    private ContextMenu GetContextMenuForNode(TreeNode clNode)
    {
      if (clNode == null || Device == null)
        return null;

      m_clUICommandManager = new UICommandManager(m_clDevice != null ? m_clDevice.UndoManager : null);
      ContextMenu clContextMenu = new ContextMenu();

      AddExpandNodeCommands(m_clUICommandManager, clContextMenu, clNode);

      if (clContextMenu.MenuItems.Count > 0)
        clContextMenu.MenuItems.Add(new MenuItem("-"));

      if (clNode.Tag == null)
      {
        // External or internal addresses
        if (clNode.ImageIndex == 0)
        {
          // Main-group addresses run from 0 to MaxMainGroupAddress, giving Max+1 slots. If Max
          // were 15 with 14 groups, both items show and the cap is 2. With 15 groups, only the
          // single add shows.
          if (Device.ExternalMainGroups.Count + 1 <= Device.MaxMainGroupAddress + 1)
          {
            MenuItem clMenu = new MenuItem(ResFactory.ResourceManager.GetString("ContextMenu_AddMainGroup"));
            m_clUICommandManager.RegisterCommand(clMenu, new AddNewCommand(this, m_clDevice.ExternalMainGroups, typeof(ExternalMainGroup)));
            clContextMenu.MenuItems.Add(clMenu);
          }
          if (Device.ExternalMainGroups.Count + 1 < Device.MaxMainGroupAddress + 1)
          {
            MenuItem clMenu = new MenuItem(ResFactory.ResourceManager.GetString("ContextMenu_AddMoreMainGroups"));
            m_clUICommandManager.RegisterCommand(clMenu, new AddNewCommand(this, m_clDevice.ExternalMainGroups, typeof(ExternalMainGroup), Device.MaxMainGroupAddress + 1 - Device.ExternalMainGroups.Count));
            clContextMenu.MenuItems.Add(clMenu);
          }
        }
        else if (clNode.ImageIndex == 1)
        {
          // At most 254 internal addresses. With 252 existing, both items show and the cap is 2.
          if (Device.InternalGroupAddresses.Count + 1 <= 254)
          {
            MenuItem clMenu = new MenuItem(ResFactory.ResourceManager.GetString("ContextMenu_AddInternalAddress"));
            m_clUICommandManager.RegisterCommand(clMenu, new AddNewCommand(this, m_clDevice.InternalGroupAddresses, typeof(GroupAddress)));
            clContextMenu.MenuItems.Add(clMenu);
          }
          if (Device.InternalGroupAddresses.Count + 1 < 254)
          {
            MenuItem clMenu = new MenuItem(ResFactory.ResourceManager.GetString("ContextMenu_AddMoreInternalAddresses"));
            m_clUICommandManager.RegisterCommand(clMenu, new AddNewCommand(this, m_clDevice.InternalGroupAddresses, typeof(GroupAddress), 254 - Device.InternalGroupAddresses.Count));
            clContextMenu.MenuItems.Add(clMenu);
          }
        }
      }
      else
      {
        if (clNode.Tag is ExternalMainGroup)
        {
          ExternalMainGroup clParent = (ExternalMainGroup)clNode.Tag;
          // In two-level mode this menu adds addresses, not middle groups. AddNewCommand then
          // places each one in the first middle group (0 to 7) that has room.
          if (Device.TwoLevelGroupAddresses)
          {
            // Count group addresses in all middle groups
            int sdwCountGroupAddresses = 0;
            foreach (ExternalMiddleGroup clMiddle in clParent.MiddleGroups)
            {
              sdwCountGroupAddresses += clMiddle.GroupAddresses.Count;
            }
            // Allow at most 2048 addresses in all middle groups together
            int sdwMaxAddresses = 2048;
            // Only main group 0 loses one slot, giving 2047.
            if (clParent.Address == 0)
            {
              // Addresses 0xz00 are not allowed for 1st level group addresses.
              sdwMaxAddresses--;
            }
            if (sdwCountGroupAddresses + 1 <= sdwMaxAddresses)
            {
              MenuItem clMenu = new MenuItem(ResFactory.ResourceManager.GetString("ContextMenu_AddGroupAddress"));
              m_clUICommandManager.RegisterCommand(clMenu, new AddNewCommand(this, clParent.MiddleGroups, typeof(GroupAddress)));
              clContextMenu.MenuItems.Add(clMenu);
            }
            if (sdwCountGroupAddresses + 1 < sdwMaxAddresses)
            {
              MenuItem clMenu = new MenuItem(ResFactory.ResourceManager.GetString("ContextMenu_AddMoreGroupAddresses"));
              m_clUICommandManager.RegisterCommand(clMenu, new AddNewCommand(this, clParent.MiddleGroups, typeof(GroupAddress), sdwMaxAddresses - sdwCountGroupAddresses));
              clContextMenu.MenuItems.Add(clMenu);
            }
          }
          else // old behavior before switchable 2LGA
          {
            // Without two-level mode, a main group holds up to 8 middle groups.
            int sdwCountMiddles = clParent.MiddleGroups.Count;
            int sdwMaxMiddles = 8;
            if (sdwCountMiddles + 1 <= sdwMaxMiddles)
            {
              MenuItem clMenu = new MenuItem(ResFactory.ResourceManager.GetString("ContextMenu_AddMiddleGroup"));
              m_clUICommandManager.RegisterCommand(clMenu, new AddNewCommand(this, clParent.MiddleGroups, typeof(ExternalMiddleGroup)));
              clContextMenu.MenuItems.Add(clMenu);
            }
            if (sdwCountMiddles + 1 < sdwMaxMiddles)
            {
              MenuItem clMenu = new MenuItem(ResFactory.ResourceManager.GetString("ContextMenu_AddMoreMiddleGroups"));
              m_clUICommandManager.RegisterCommand(clMenu, new AddNewCommand(this, clParent.MiddleGroups, typeof(ExternalMiddleGroup), sdwMaxMiddles - sdwCountMiddles));
              clContextMenu.MenuItems.Add(clMenu);
            }
          }
        } // end if (clNode.Tag is ExternalMainGroup)
        else if (clNode.Tag is ExternalMiddleGroup)
        {
          ExternalMiddleGroup clParent = (ExternalMiddleGroup)clNode.Tag;
          int sdwCountGroupAddresses = clParent.GroupAddresses.Count;
          int sdwMaxGroupAddresses = 256;
          // A middle group whose CompleteAddress is 0 holds at most 255 addresses.
          if (clParent.CompleteAddress == 0)
          {
            // Addresses 0xz00 are not allowed for 1st level group addresses.
            sdwMaxGroupAddresses--;
          }
          if (sdwCountGroupAddresses + 1 <= sdwMaxGroupAddresses)
          {
            MenuItem clMenu = new MenuItem(ResFactory.ResourceManager.GetString("ContextMenu_AddGroupAddress"));
            m_clUICommandManager.RegisterCommand(clMenu, new AddNewCommand(this, clParent.GroupAddresses, typeof(GroupAddress)));
            clContextMenu.MenuItems.Add(clMenu);
          }
          if (sdwCountGroupAddresses + 1 < sdwMaxGroupAddresses)
          {
            MenuItem clMenu = new MenuItem(ResFactory.ResourceManager.GetString("ContextMenu_AddMoreGroupAddresses"));
            m_clUICommandManager.RegisterCommand(clMenu, new AddNewCommand(this, clParent.GroupAddresses, typeof(GroupAddress), sdwMaxGroupAddresses - sdwCountGroupAddresses));
            clContextMenu.MenuItems.Add(clMenu);
          }
        } // end if (clNode.Tag is ExternalMiddleGroup)
        // Delete
        if (clNode.Tag is GroupAddressBase)
        {
          // Offered for every element node, read-only ones included. For those,
          // DeleteGroupAddressCommand.Execute throws.
          MenuItem clMenu = new MenuItem(ResFactory.ResourceManager.GetString("ContextMenu_Delete"));
          m_clUICommandManager.RegisterCommand(clMenu, new DeleteGroupAddressCommand(this, (GroupAddressBase)clNode.Tag));
          clContextMenu.MenuItems.Add(clMenu);
        }
      } // element nodes
      return clContextMenu;
    }
    
    /// <summary>
    /// A right-click moves the selection to the node under the mouse before the menu appears. A
    /// click on empty space removes the menu.
    /// </summary>
    private void OnMouseDown(object sender, MouseEventArgs e)
    {
      if ( e.Button == MouseButtons.Right )
      {
        TreeNode clNode = GetNodeAt(e.X, e.Y);
        SelectedNode = clNode;
        if (clNode != null)
        {
          ContextMenu = GetContextMenuForNode(clNode);
        }
        else
        {
          ContextMenu = null;
        }
      }
    }

    /// <summary>
    /// The menu is kept in step with the keyboard selection too, not only with right-clicks.
    /// </summary>
    private void OnAfterSelect(object sender, TreeViewEventArgs e)
    {
      if (e.Node != null)
      {
        ContextMenu = GetContextMenuForNode(e.Node);
      }
      else
      {
        ContextMenu = null;
      }
      FireSelectionChanged(e.Node);
    }

    /// <summary>
    /// Listeners receive the current selection again each time the control gains focus.
    /// </summary>
    private void OnGotFocus(object sender, EventArgs e)
    {
      if (SelectedNode != null)
      {
        FireSelectionChanged(SelectedNode);
      }
    }

    /// <summary>
    /// clNode must not be null. Root nodes produce event arguments with a null GroupAddress.
    /// </summary>
    private void FireSelectionChanged(TreeNode clNode)
    {
      GroupAddressBase clGroupAddress = clNode.Tag as GroupAddressBase;
      if (m_clSelectionChanged != null)
        m_clSelectionChanged(this, new SelectionChangedEventArgs(clGroupAddress));
    }

    #region DelayedPopulateChildren

    /// <summary>
    /// Only main and middle groups load children lazily.
    /// </summary>
    protected override void DelayedPopulateChildren(TreeNode clNode)
    {
      GroupAddressBase clGroupAddress = clNode.Tag as GroupAddressBase;
      if (clGroupAddress is ExternalMainGroup || clGroupAddress is ExternalMiddleGroup)
      {
        LoadExternalGroupAddresses(clNode);
      }
    }

    #endregion

    #region DragDrop

    /// <summary>
    /// Only group-address nodes can be dragged, and only with the Link effect. Other nodes start no
    /// drag.
    /// </summary>
    protected override void OnItemDrag(ItemDragEventArgs e)
    {
      base.OnItemDrag (e);

      DragDropEffects enPossibleDropEffects = 0;
      object clDragObject = ((TreeNode)e.Item).Tag;

      object clDataObject = null;
      if (clDragObject is GroupAddress)
      {
        enPossibleDropEffects = DragDropEffects.Link;
        clDataObject = clDragObject;
      }

      if (clDataObject != null && enPossibleDropEffects != 0)
      {
        DoDragDrop(clDataObject, enPossibleDropEffects);
      }

    }

    /// <summary>
    /// Link is possible only when a CommunicationObject is dragged onto a group-address node with
    /// the same Internal flag. The lengths must also be equal or the target's length SizeUnknown,
    /// and the object must not already hold that address. Any other case returns no effects and a
    /// null target.
    /// </summary>
    private DropInfo GetPossibleDropEffects(DragEventArgs e)
    {
      DropInfo clDropInfo = new DropInfo();
      clDropInfo.m_enPossibleDropEffects = 0;
      clDropInfo.m_enDefaultDropEffect = 0;

      clDropInfo.m_clDropTarget = null;
      clDropInfo.m_clDropInsertBefore = null;

      Point clPositionOnScreen = new Point(e.X, e.Y);
      Point clPositionOnControl = PointToClient(clPositionOnScreen);
      TreeNode clDropAt = GetNodeAt(clPositionOnControl);

      if ((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link && e.Data.GetDataPresent(typeof(CommunicationObject)))
      {
        CommunicationObject clCO = (CommunicationObject)e.Data.GetData(typeof(CommunicationObject));
        if (clDropAt != null && clDropAt.Tag is GroupAddress)
        {
          GroupAddress clGADest = (GroupAddress) clDropAt.Tag;
          if (clCO.Internal == clGADest.Internal)
          {
            if (clGADest.Length == clCO.Length || clGADest.Length == CommunicationObjectLength.SizeUnknown)
            {
              if (Array.IndexOf(clCO.GroupAddresses, clGADest) < 0)
              {
                clDropInfo.m_enPossibleDropEffects = DragDropEffects.Link;
                clDropInfo.m_enDefaultDropEffect = DragDropEffects.Link;
                clDropInfo.m_clDropTarget = clDropAt;
              }
            }
          }
        }
      }
      return clDropInfo;
    }

    /// <summary>
    /// The default effect decides both the cursor and which node is highlighted as the drop target.
    /// </summary>
    protected override void OnDragOver(DragEventArgs e)
    {
      base.OnDragOver (e);
      DragScroll(e);
      DragAutoExpand(e);
      DropInfo clDropInfo = GetPossibleDropEffects(e);
      e.Effect = clDropInfo.m_enDefaultDropEffect;
      if (e.Effect != 0)
      {
        DropTarget = clDropInfo.m_clDropTarget;
      }
      else
      {
        DropTarget = null;
      }
    }

    protected override void OnDragDrop(DragEventArgs e)
    {
      base.OnDragDrop (e);

      // The target highlighted during drag-over is used first. A hit test at the drop point is
      // only the fallback.
      TreeNode clDropAt = DropTarget;
      if (clDropAt == null)
      {
        Point clPositionOnScreen = new Point(e.X, e.Y);
        Point clPositionOnControl = PointToClient(clPositionOnScreen);
        clDropAt = GetNodeAt(clPositionOnControl);
      }
      // The drag highlight is cleared before the link is made, whatever the result.
      DragEnd();
      if (clDropAt != null)
      {
        DropInfo clDropInfo = GetPossibleDropEffects(e);

        // A right-button drag lets the user choose the effect. Otherwise e.Effect is used as it
        // arrives.
        if (RightDrag)
          e.Effect = SelectDropEffect(e, clDropInfo);

        if (e.Effect == DragDropEffects.Link && e.Data.GetDataPresent(typeof(CommunicationObject)))
        {
          CommunicationObject clCO = (CommunicationObject)e.Data.GetData(typeof(CommunicationObject));
          if ((clDropAt.Tag is GroupAddress))
          {
            GroupAddress clGADest = (GroupAddress)clDropAt.Tag;
            clCO.AddGroupAddress(clGADest);
          }
        }
      }
    }

    protected override void OnDragLeave(EventArgs e)
    {
      base.OnDragLeave (e);
      DragEnd();
    }

    #endregion

    #region Change management

    /// <summary>
    /// Ignored if a node for the child already exists. The parent node is chosen by kind. In
    /// two-level mode a group address goes under its main group, and middle groups are not shown at
    /// all.
    /// </summary>
    private void OnChildGroupAddressAdded(object sender, Device.ChildGroupAddressEventArgs args)
    {
      TreeNode clChildNode = FindTreeNode(args.Child);
      if (clChildNode == null)
      {
        TreeNode clParentNode = null;
        if (args.Child.Internal)
        {
          clParentNode = m_clInternalAddresses;
        }
        else if (args.Child is ExternalMainGroup)
        {
          clParentNode = m_clExternalAddresses;
        }
        else if (args.Child is ExternalMiddleGroup)
        {
          if (Device.TwoLevelGroupAddresses)
            return; // noop when we don't display middle groups

          clParentNode = FindTreeNode(((ExternalMiddleGroup)args.Child).Parent);
        }
        else
        {
          // GroupAddress
          if (Device.TwoLevelGroupAddresses)
            clParentNode = FindTreeNode(((GroupAddress)args.Child).ParentMiddleGroup.Parent);
          else
            clParentNode = FindTreeNode(((GroupAddress)args.Child).ParentMiddleGroup);
        }
        if (clParentNode != null)
        {
          // Expanding may populate the children through DelayedPopulateChildren, which can already
          // include the new child. That is why the node is searched for again before one is
          // created.
          clParentNode.Expand();

          clChildNode = FindTreeNode(args.Child);
          if (clChildNode == null)
          {
            clChildNode = CreateNode(args.Child);
            AddNode(clParentNode, clChildNode);
            if (m_clSelectedTwoLevelGroupAddressDeleted == args.Child)
            {
              // 100 ms equals 1,000,000 ticks. A delete followed by an add of the same object
              // within that window counts as a move, and its node is selected again.
              if (DateTime.Now.Ticks - m_lSelectedTwoLevelGroupAddressDeleted < 100 * TimeSpan.TicksPerMillisecond)
              {
                // Restore position of deleted element.
                SelectedNode = clChildNode;
              }
            }
          }
        }
      }
      // Cleared after every add, so the remembered deletion applies to the very next Added event
      // only.
      m_clSelectedTwoLevelGroupAddressDeleted = null;
    }

    /// <summary>
    /// Nodes that were never loaded, and root-level nodes, are left alone.
    /// </summary>
    private void OnChildGroupAddressDeleted(object sender, Device.ChildGroupAddressEventArgs args)
    {
      TreeNode clChildNode = FindTreeNode(args.Child);
      if (clChildNode != null && clChildNode.Parent != null)
      {
        // Only external group addresses in two-level mode are remembered for reselection.
        if (Device.TwoLevelGroupAddresses && args.Child is GroupAddress && !args.Child.Internal)
        {
          // Remember last deleted group address so we can restore position when it will be added again.
          m_clSelectedTwoLevelGroupAddressDeleted = (GroupAddress)args.Child;
          m_lSelectedTwoLevelGroupAddressDeleted = DateTime.Now.Ticks;
        }
        clChildNode.Parent.Nodes.Remove(clChildNode);
      }
    }

    private void OnGroupAddressPropertyChanged(object sender, Device.GroupAddressPropertyChangedEventArgs args)
    {
      // Any property change cancels a pending reselection.
      m_clSelectedTwoLevelGroupAddressDeleted = null;
      if (sender is Device)
      {
        GroupAddressBase clGroupAddress = args.GroupAddress;
        TreeNode clTreeNode = FindTreeNode(clGroupAddress);

        if (clTreeNode != null)
        {
          // Only name and address changes alter the node text. Other properties do not touch the
          // tree.
          if (args.Property == "Name" ||
            args.Property == "Address" ||
            args.Property == "AddressForUser")
          {
            clTreeNode.Text = FormatGroupAddressText(clGroupAddress);
          }
        }
      }
    }

    /// <summary>
    /// The same device object stays subscribed. Only the nodes are rebuilt from its new contents.
    /// </summary>
    private void OnRootReplaced(object sender, EventArgs e)
    {
      this.Nodes.Clear();
      Initialize();
    }

    #endregion
  }
}

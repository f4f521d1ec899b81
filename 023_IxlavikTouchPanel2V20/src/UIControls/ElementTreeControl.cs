/*
 * Shows a device's element model as a Windows Forms tree and keeps the tree in step with the
 * model. Setting Device builds the nodes through Initialize and LoadChildren and subscribes to the
 * device's change events, whose handlers add, delete, retitle or refresh nodes in place. Element
 * nodes carry their Element in Tag and communication-object nodes carry their CommunicationObject.
 * Four group nodes (pages, logic gates, lock modules, users) have no Tag; they are held in fields
 * and mapped back to elements by ElementFromNode. Selecting or right-clicking a node builds a
 * context menu from the nested command classes for adding, deleting, importing and exporting,
 * while drag and drop moves, copies or links elements and links group addresses to communication
 * objects.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Timer = Ixlavik.TouchPanel2V20.BusinessLogic.Timer;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// Summary description for ElementTreeControl.
	/// </summary>
	public class ElementTreeControl : TreeViewEx
	{
		#region SelectionChangedEventArgs class

		/// <summary>
		/// Summary description for SelectionChangedEventArgs.
		/// </summary>
		public class SelectionChangedEventArgs : EventArgs
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="clObject">Tree node data of the selected node.</param>
			public SelectionChangedEventArgs(object clObject)
			{
				m_clObject = clObject;
			}

			#region Properties

			/// <summary>
			/// Tree node data of the selected node.
			/// </summary>
			public object Object
			{
				get
				{
					// The value is null when FireSelectionChanged got no node or the non-visual
					// functions page node; for the root node it is the root's GeneralSettings
					// rather than the root itself.
					return m_clObject;
				}
			}

			#endregion

			#region Data members

			private object m_clObject;

			#endregion
		}

		/// <summary>
		/// Used for handling selection change events.
		/// </summary>
		public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs args);

		#endregion

		#region Constructors and destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public ElementTreeControl()
		{
			// No device yet: the tree stays empty until the Device property is set, which builds
			// the nodes and hooks the model events.
			m_clDevice = null;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The resources hold no image stream: a plain square per element kind stands for its icon.
			if (m_clElementImageList.Images.Count == 0)
			{
				// Fills the list with one placeholder per UIElementImageIndex value, so the list
				// holds as many images as the enum has values; Enum.GetValues yields them sorted
				// by value, and CreateNode and the elements' ImageIndex values index into this
				// list.
				foreach (UIElementImageIndex enIndex in Enum.GetValues(typeof(UIElementImageIndex)))
				{
					// A new 16x16 bitmap starts fully transparent, so only the 12x12 square inset
					// by two pixels is visible, matching the ImageSize set in InitializeComponent.
					System.Drawing.Bitmap clIcon = new System.Drawing.Bitmap(16, 16);
					using (System.Drawing.Graphics clGraphics = System.Drawing.Graphics.FromImage(clIcon))
					{
						clGraphics.FillRectangle(System.Drawing.Brushes.SteelBlue, 2, 2, 12, 12);
					}
					// The Graphics is disposed by the using block before the bitmap is handed to
					// the image list, which keeps it.
					m_clElementImageList.Images.Add(clIcon);
				}
			}
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		/// <param name="disposing">True if method is called from Dispose, otherwise false</param>
		protected override void Dispose(bool disposing)
		{
			// The designer container is released only on the disposing path; it also owns the
			// image list that InitializeComponent created inside it.
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent
		/// <summary>
		/// Loads the image stream from the class's resources and wires the mouse, focus and
		/// selection handlers; AllowDrop is what lets OnDragOver and OnDragDrop receive drops at
		/// all. When the stream yields no images, the constructor fills the list itself.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ElementTreeControl));
			this.m_clElementImageList = new System.Windows.Forms.ImageList(components);
			// 
			// m_clElementImageList
			// 
			this.m_clElementImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.m_clElementImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_clElementImageList.ImageStream")));
			this.m_clElementImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// this
			// 
			this.AllowDrop = true;
			this.ImageIndex = 0;
			this.ImageList = this.m_clElementImageList;
			this.SelectedImageIndex = 0;
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.GotFocus += new System.EventHandler(this.OnGotFocus);
			this.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterSelect);
		}
		#endregion

		#region Properties

		/// <summary>
		/// The currently displayed device.
		/// </summary>
		public Device Device
		{
			get
			{
				return m_clDevice;
			}

			set
			{
				// Detaches from the previous device first: removes all seven handlers, clears
				// every node and forgets the cached group nodes, so no node or handler keeps
				// pointing at the old model. Assigning the same device again therefore rebuilds
				// the tree from scratch.
				if(m_clDevice != null)
				{
					m_clDevice.OnChildElementAdded -= new Device.ChildElementEventHandler(this.OnChildElementAdded);
					m_clDevice.OnChildElementDeleted -= new Device.ChildElementEventHandler(this.OnChildElementDeleted);
					m_clDevice.OnElementPropertyChanged -= new Device.ElementPropertyChangedEventHandler(this.OnElementPropertyChanged);
					m_clDevice.OnCommunicationObjectPropertyChanged -= new Device.CommunicationObjectPropertyChangedEventHandler(this.OnCommunicationObjectPropertyChanged);
					m_clDevice.OnCommunicationObjectVisibilityChanged -= new Device.CommunicationObjectVisibilityChangedEventHandler(this.OnCommunicationObjectVisibilityChanged);
					m_clDevice.OnTextResourceChanged -= new Device.TextResourceChangedEventHandler(this.OnTextResourceChanged);
					m_clDevice.OnRootReplaced -= new System.EventHandler(this.OnRootReplaced);
					m_clDevice = null;
					this.Nodes.Clear();
					m_clNodeRoot = null;
					m_clNodePages = null;
					m_clNodeLogicGates = null;
					m_clNodeLockModules = null;
					m_clNodeUsers = null;
				}

				// Initialize runs before the handlers are attached, so a child-added event raised
				// while it adds a missing non-visual functions page is not handled against a tree
				// that is still being built. Assigning null leaves the tree empty.
				if(value != null)
				{
					m_clDevice = value;
					Initialize();

					m_clDevice.OnChildElementAdded += new Device.ChildElementEventHandler(this.OnChildElementAdded);
					m_clDevice.OnChildElementDeleted += new Device.ChildElementEventHandler(this.OnChildElementDeleted);
					m_clDevice.OnElementPropertyChanged += new Device.ElementPropertyChangedEventHandler(this.OnElementPropertyChanged);
					m_clDevice.OnCommunicationObjectPropertyChanged += new Device.CommunicationObjectPropertyChangedEventHandler(this.OnCommunicationObjectPropertyChanged);
					m_clDevice.OnCommunicationObjectVisibilityChanged += new Device.CommunicationObjectVisibilityChangedEventHandler(this.OnCommunicationObjectVisibilityChanged);
					m_clDevice.OnTextResourceChanged += new Device.TextResourceChangedEventHandler(this.OnTextResourceChanged);
					m_clDevice.OnRootReplaced += new System.EventHandler(this.OnRootReplaced);
				}
			}
		}

		/// <summary>
		/// The element that is selected in the tree control.
		/// </summary>
		public Element SelectedElement
		{
			get
			{
				// ElementFromNode maps group nodes to the element that owns their children, and a
				// communication-object node yields null.
				return ElementFromNode(SelectedNode);
			}

			set
			{
				// Null clears the selection; otherwise the whole tree is searched, and an element
				// without a node also clears the selection because FindTreeNode then returns null.
				// A GeneralSettings value selects the root node.
				if(value == null)
				{
					SelectedNode = null;
				}
				else
				{
					SelectedNode = FindTreeNode(value);
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// For the currently selected element, the containing page and the element number are determined.
		/// </summary>
		/// <param name="clPage">The containing page or null if no element is selected.</param>
		/// <param name="sdwElement">The element number or -1 if not applicable.</param>
		public void GetSelectedPageAndElement(out Page clPage, out int sdwElement)
		{
			// Element numbering counts a shortcut bar as its children rather than as one entry; a
			// node inside a bar gets the count of page entries before the bar plus its index
			// within that bar.
			clPage = null;
			sdwElement = -1;

			// Example: page children [button A, shortcut bar with x, y, z, button B] give A the
			// number 0, x to z the numbers 1 to 3, and B the number 4.
			TreeNode clNode = SelectedNode;
			if(clNode != null)
			{
				// A selected page yields the page itself with element number -1.
				if(clNode.Tag is Page)
				{
					clPage = (Page)clNode.Tag;
				}
				else
				{
					TreeNode clParent = clNode.Parent;
					// Walks up the ancestors; after each step clNode is the ancestor just below
					// clParent, so a node nested deeper inside a page element reports the number
					// of its top-level page element.
					while(clParent != null)
					{
						if(clParent.Tag is Page)
						{
							clPage = (Page)clParent.Tag;
							// Only visual elements other than shortcut bars get a number; a
							// selected bar, or a non-visual child under the page, returns the page
							// with -1.
							if(clNode.Tag is VisualElement && !(clNode.Tag is ShortcutBar))
							{
								sdwElement = 0;

								foreach(Element clElement in clPage.Children)
								{
									if(clElement == clNode.Tag)
									{
										break;
									}
									else if(clElement is ShortcutBar)
									{
										sdwElement += clElement.Children.Count;
									}
									else
									{
										sdwElement++;
									}
								}
							}
							break;
						}
						else if(clParent.Tag is ShortcutBar)
						{
							ShortcutBar clShortcutBar = (ShortcutBar)clParent.Tag;
							clPage = (Page)clParent.Parent.Tag;
							// sdwOffset counts the numbers used before this bar, with the same
							// rule as above; example: a button and then a bar of 2 before this bar
							// give an offset of 3.
							int sdwOffset = 0;
							foreach(Element clElement in clPage.Children)
							{
								if(clElement == clShortcutBar)
								{
									break;
								}
								else if(clElement is ShortcutBar)
								{
									sdwOffset += clElement.Children.Count;
								}
								else
								{
									sdwOffset++;
								}
							}
												
							// The number is the offset plus the index inside the bar, so in that
							// example the bar's second child (index 1) gets number 4.
							for(int sdwElementIndex = 0; sdwElementIndex < clShortcutBar.Children.Count; sdwElementIndex++)
							{
								if(clShortcutBar.Children[sdwElementIndex] == clNode.Tag)
								{
									sdwElement = sdwOffset + sdwElementIndex;
									break;
								}
							}
													
							break;
						}

						clNode = clParent;
						clParent = clNode.Parent;
					}
				}
			}
		}

		/// <summary>
		/// For the specified element, the containing page and the element number are selected.
		/// </summary>
		/// <param name="clPage">The new containing page or null.</param>
		/// <param name="sdwElement">The new element number or 0 if not applicable or -1 to just select the page.</param>
		public void SetSelectedPageAndElement(Page clPage, int sdwElement)
		{
			// Reads the current page and number first, so an unchanged selection is not set again.
			Page clOldPage;
			int sdwOldElement;
			GetSelectedPageAndElement(out clOldPage, out sdwOldElement);
			// The page is reselected when it differs, or when -1 asks for the page alone while an
			// element is selected; resetting sdwOldElement then forces the element search below
			// whenever a number is given. A null page clears the selection.
			if(clPage != clOldPage || (sdwElement < 0 && sdwOldElement >= 0))
			{
				sdwOldElement = -1;
				SelectedElement = clPage;
			}

			// Reverses the numbering of GetSelectedPageAndElement by counting sdwElement down over
			// the page entries, each bar child using one number. Example: children [A, bar with x,
			// y] and number 2: A brings it to 1, x to 0, so y is chosen.
			if(sdwElement >= 0 && sdwElement != sdwOldElement)
			{
				Element clNewElement = null;

				for(int sdwIndex = 0; clNewElement == null && sdwIndex < clPage.Children.Count; sdwIndex++)
				{
					if(clPage.Children[sdwIndex] is ShortcutBar)
					{
						ShortcutBar clShortcutBar = (ShortcutBar)clPage.Children[sdwIndex];
						for(int sdwShortcutBarIndex = 0; clNewElement == null && sdwShortcutBarIndex < clShortcutBar.Children.Count; sdwShortcutBarIndex++)
						{
							if(sdwElement == 0)
							{
								clNewElement = clShortcutBar.Children[sdwShortcutBarIndex];
							}
							else
							{
								sdwElement--;
							}
						}
					}
					else
					{
						if(sdwElement == 0)
						{
							clNewElement = clPage.Children[sdwIndex];
						}
						else
						{
							sdwElement--;
						}
					}
				}

				// A number beyond the last entry finds nothing, and the selection stays as the
				// page step above left it.
				if(clNewElement != null)
				{
					SelectedElement = clNewElement;
				}
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the selection has changed.
		/// </summary>
		public event SelectionChangedEventHandler SelectionChanged;

		#endregion

		#region Utility functions

		private void Initialize()
		{
			// The model must contain a non-visual functions page: its children are shown under the
			// root node, and ElementFromNode and the group-node menus refer to it.
			if(Device.Root.NonVisualFunctionsPage == null)
			{
				Device.Root.AddChild(new NonVisualFunctionsPage());
			}

			// The single top-level node carries the root element; having no parent is how
			// LoadChildren and OnTextResourceChanged recognise it.
			m_clNodeRoot = CreateNode(Device.Root);

			this.Nodes.Add(m_clNodeRoot);

			// The pages group node is created here as the root's first child, while the other
			// group nodes appear only when GetParentNodeForElement needs them; LoadChildren places
			// function pages under it.
			m_clNodePages = CreateNode(ResourceFactory.ResFactory.ResourceManager.GetString("Node_Pages"), UIElementImageIndex.FunctionPages);

			m_clNodeRoot.Nodes.Add(m_clNodePages);
			
			LoadChildren(m_clNodeRoot, Device.Root);
			// Only the root node is expanded; deeper levels start collapsed.
			m_clNodeRoot.Expand();
		}

		private Element ElementFromNode(TreeNode clNode)
		{
			// Group nodes carry no Tag, so they are mapped by identity: the pages node to the
			// root, the other three to the non-visual functions page, which owns their elements.
			// Communication-object nodes fall through to the as-cast and yield null.
			if(clNode == null)
			{
				return null;
			}
			else if(clNode == m_clNodePages)
			{
				return Device.Root;
			}
			else if(clNode == m_clNodeLogicGates || clNode == m_clNodeLockModules || clNode == m_clNodeUsers)
			{
				return Device.Root.NonVisualFunctionsPage;
			}
			else
			{
				return clNode.Tag as Element;
			}
		}

		/// <summary>
		/// Works out which node an element's node belongs under: function pages go under the pages
		/// group, logic gates, lock modules and users under their own groups, other non-visual
		/// functions directly under the root, and everything else under its model parent's node.
		/// With boAddIfMissing a missing group node is created and placed; without it a missing
		/// group gives null. The root has no parent node.
		/// </summary>
		private TreeNode GetParentNodeForElement(Element clElement, bool boAddIfMissing)
		{
			if(clElement is Root)
			{
				return null;
			}

			TreeNode clParent = null;
			bool boAdded = false;

			if(clElement is FunctionPage)
			{
				if(m_clNodePages == null)
				{
					if(boAddIfMissing)
					{
						m_clNodePages = CreateNode(ResourceFactory.ResFactory.ResourceManager.GetString("Node_Pages"), UIElementImageIndex.FunctionPages);
						boAdded = true;
					}
				}
				clParent = m_clNodePages;
			}
			else if(clElement.Parent is NonVisualFunctionsPage)
			{
				if(clElement is LogicGate)
				{
					if(m_clNodeLogicGates == null)
					{
						if(boAddIfMissing)
						{
							m_clNodeLogicGates = CreateNode(ResourceFactory.ResFactory.ResourceManager.GetString("Node_LogicGates"), UIElementImageIndex.LogicGate);
							boAdded = true;
						}
					}
					clParent = m_clNodeLogicGates;
				}
				else if(clElement is LockModule)
				{
					if(m_clNodeLockModules == null)
					{
						if(boAddIfMissing)
						{
							m_clNodeLockModules = CreateNode(ResourceFactory.ResFactory.ResourceManager.GetString("Node_LockModules"), UIElementImageIndex.LockModule);
							boAdded = true;
						}
					}
					clParent = m_clNodeLockModules;
				}
				else if(clElement is User)
				{
					if(m_clNodeUsers == null)
					{
						if(boAddIfMissing)
						{
							m_clNodeUsers = CreateNode(ResourceFactory.ResFactory.ResourceManager.GetString("Node_Users"), UIElementImageIndex.User);
							boAdded = true;
						}
					}
					clParent = m_clNodeUsers;
				}
				else
				{
					clParent = m_clNodeRoot;
				}
			}
			else
			{
				// Searches the whole tree, so a parent element without a node yields null and the
				// caller adds nothing.
				clParent = FindTreeNode(clElement.Parent);
			}

			// A freshly created group node is placed among the root node's children in a fixed
			// order: the pages node, navigation pages, predefined function pages, non-visual
			// entries ordered by their type's position in the non-visual page's
			// PossibleChildTypes, and communication objects last.
			if(boAdded)
			{
				int sdwNewIndex = -1;
				if(clParent == m_clNodePages)
				{
					sdwNewIndex = 0;
				}
				else if(clElement is NavigationPage)
				{
					sdwNewIndex = 0;
					if(sdwNewIndex < m_clNodeRoot.Nodes.Count && m_clNodeRoot.Nodes[sdwNewIndex] == m_clNodePages)
					{
						sdwNewIndex++;
					}
				}
				else if(clElement is PredefinedFunctionPage)
				{
					sdwNewIndex = 0;
					while(sdwNewIndex < m_clNodeRoot.Nodes.Count &&
						  (m_clNodeRoot.Nodes[sdwNewIndex] == m_clNodePages || m_clNodeRoot.Nodes[sdwNewIndex].Tag is NavigationPage))
					{
						sdwNewIndex++;
					}

					Root clRoot = clElement.Root;
					int sdwElementTypeIndex = Array.IndexOf(clRoot.PossibleChildTypes, clElement.GetType());
					while(sdwNewIndex < m_clNodeRoot.Nodes.Count && m_clNodeRoot.Nodes[sdwNewIndex].Tag is PredefinedFunctionPage)
					{
						int sdwNodeTypeIndex = Array.IndexOf(clRoot.PossibleChildTypes, m_clNodeRoot.Nodes[sdwNewIndex].Tag.GetType());
						if(sdwNodeTypeIndex >= sdwElementTypeIndex)
						{
							break;
						}
						sdwNewIndex++;
					}
				}
				else if(clElement.Parent is NonVisualFunctionsPage)
				{
					// Skips the pages node and every navigation and predefined page node, then
					// steps past non-visual entries whose category index is lower. Example: if
					// PossibleChildTypes lists LogicGate, LockModule and User at 0, 1 and 2, a new
					// lock modules group passes a logic gates group and stops before a users
					// group.
					sdwNewIndex = 0;
					while(sdwNewIndex < m_clNodeRoot.Nodes.Count &&
						  (m_clNodeRoot.Nodes[sdwNewIndex] == m_clNodePages ||
						   m_clNodeRoot.Nodes[sdwNewIndex].Tag is NavigationPage ||
						   m_clNodeRoot.Nodes[sdwNewIndex].Tag is PredefinedFunctionPage))
					{
						sdwNewIndex++;
					}

					int sdwCategoryIndex = Array.IndexOf(clElement.Parent.PossibleChildTypes, clElement.GetType());
					while(sdwNewIndex < m_clNodeRoot.Nodes.Count && !(m_clNodeRoot.Nodes[sdwNewIndex].Tag is CommunicationObject))
					{
						// Element nodes report their own type; group nodes have no Tag, so their
						// type comes from which field they are. Any other node leaves clType null,
						// IndexOf then gives -1, and the walk passes it.
						Type clType = null;
						if(m_clNodeRoot.Nodes[sdwNewIndex].Tag is Element)
						{
							clType = m_clNodeRoot.Nodes[sdwNewIndex].Tag.GetType();
						}
						else if(m_clNodeRoot.Nodes[sdwNewIndex] == m_clNodeLogicGates)
						{
							clType = typeof(LogicGate);
						}
						else if(m_clNodeRoot.Nodes[sdwNewIndex] == m_clNodeLockModules)
						{
							clType = typeof(LockModule);
						}
						else if(m_clNodeRoot.Nodes[sdwNewIndex] == m_clNodeUsers)
						{
							clType = typeof(User);
						}

						int sdwNodeCategoryIndex = Array.IndexOf(clElement.Parent.PossibleChildTypes, clType);
						if(sdwNodeCategoryIndex >= sdwCategoryIndex)
						{
							break;
						}
						sdwNewIndex++;
					}
				}

				if(sdwNewIndex < 0)
				{
					// Insert before the first communication object node
					for(int sdwChildIndex = 0; sdwChildIndex < m_clNodeRoot.Nodes.Count; sdwChildIndex++)
					{
						if(m_clNodeRoot.Nodes[sdwChildIndex].Tag is CommunicationObject)
						{
							sdwNewIndex = sdwChildIndex;
							break;
						}
					}
				}

				// With no communication-object node, or an index past the end, the group node goes
				// to the end of the root node's children.
				if(sdwNewIndex < 0 || sdwNewIndex >= m_clNodeRoot.Nodes.Count)
				{
					m_clNodeRoot.Nodes.Add(clParent);
				}
				else
				{
					m_clNodeRoot.Nodes.Insert(sdwNewIndex, clParent);
				}
			}

			return clParent;
		}

		private TreeNode CreateNode(Element clElement)
		{
			// The text is the resource label for the root, the localized type name for an element
			// without caption, and otherwise the caption in language 0, the language the whole
			// tree shows.
			int sdwImageIndex = GetElementImageIndex(clElement);

			string strText;
			if(clElement is Root)
			{
				strText = ResourceFactory.ResFactory.ResourceManager.GetString("Root");
				// For these two manufacturer IDs one wording inside the root label is swapped for
				// another; otherwise the resource string is used unchanged.
				if(Device.ManufacturerID == 12 || Device.ManufacturerID == 100)
				{
					strText = strText.Replace("Touch Panel 2", "Touch Panel 7");
				}
			}
			else if(clElement.Caption == null || clElement.Caption.IsEmpty)
			{
				strText = Element.GetLocalizedElementTypeName(clElement.GetType());
			}
			else
			{
				strText = Device.TextResourceManager.GetText(clElement.Caption, 0);
			}

			TreeNode clNode = new TreeNode(strText, sdwImageIndex, sdwImageIndex);
			// The Tag links the node back to its element; FindTreeNode, ElementFromNode and the
			// drag and drop code all rely on it.
			clNode.Tag = clElement;

			return clNode;
		}

		private TreeNode CreateNode(CommunicationObject clCommunicationObject)
		{
			// The image depends only on the Internal flag; the text is recomputed by the refresh
			// methods when names, captions or scene settings change.
			int sdwImageIndex = (clCommunicationObject.Internal ? 31 : 3);

			string strText = clCommunicationObject.DisplayNameAndFunction;
			TreeNode clNode = new TreeNode(strText, sdwImageIndex, sdwImageIndex);
			clNode.Tag = clCommunicationObject;

			return clNode;
		}

		private TreeNode CreateNode(string strText, UIElementImageIndex enImageIndex)
		{
			// Group nodes get text and image but no Tag; a null Tag is how GetContextMenuForNode
			// tells them apart, with field identity deciding which group it is.
			return new TreeNode(strText, (int)enImageIndex, (int)enImageIndex);
		}

		/// <summary>
		/// Recursively builds the nodes below clParentNode for clParentElement's children, then
		/// appends its visible communication objects, so within a parent the communication-object
		/// nodes follow the element nodes; OnChildElementAdded and GetParentNodeForElement insert
		/// later element nodes before them.
		/// </summary>
		private void LoadChildren(TreeNode clParentNode, Element clParentElement)
		{
			foreach(Element clElement in clParentElement.Children)
			{
				// GeneralSettings gets no node of its own; its communication objects are hung on
				// the root node further down, and FindTreeNode maps it to the root node.
				if(!(clElement is GeneralSettings))
				{
					if(clElement is NonVisualFunctionsPage)
					{
						// Don't create node for this class, but load its children
						LoadChildren(clParentNode, clElement);
					}
					else
					{
						TreeNode clNode = CreateNode(clElement);

						// Function pages go under the pages group wherever they are found in the
						// model.
						if(clElement is FunctionPage)
						{
							AddNode(m_clNodePages, clNode);
						}
						else if(clParentElement is NonVisualFunctionsPage)
						{
							// Children of the non-visual functions page go to their kind's group,
							// created on first use, or directly under the root node.
							TreeNode clChildParent = GetParentNodeForElement(clElement, true);
							AddNode(clChildParent, clNode);
						}
						else if(clParentNode.Parent == null)
						{
							// Insert in correct order
							int sdwNewIndex = -1;
							// clParentNode has no parent only for the root node, so this places
							// direct children of the root: navigation pages right after the pages
							// node, predefined function pages after those in the order of the
							// root's PossibleChildTypes, anything else before the first
							// communication-object node. Example: with page B shown and A listed
							// before B in PossibleChildTypes, A is inserted before B.
							if(clElement is NavigationPage)
							{
								sdwNewIndex = 0;
								if(sdwNewIndex < m_clNodeRoot.Nodes.Count && m_clNodeRoot.Nodes[sdwNewIndex] == m_clNodePages)
								{
									sdwNewIndex++;
								}
							}
							else if(clElement is PredefinedFunctionPage)
							{
								sdwNewIndex = 0;
								while(sdwNewIndex < m_clNodeRoot.Nodes.Count &&
									(m_clNodeRoot.Nodes[sdwNewIndex] == m_clNodePages || m_clNodeRoot.Nodes[sdwNewIndex].Tag is NavigationPage))
								{
									sdwNewIndex++;
								}

								Root clRoot = clParentElement.Root;
								int sdwElementTypeIndex = Array.IndexOf(clRoot.PossibleChildTypes, clElement.GetType());
								while(sdwNewIndex < m_clNodeRoot.Nodes.Count && m_clNodeRoot.Nodes[sdwNewIndex].Tag is PredefinedFunctionPage)
								{
									int sdwNodeTypeIndex = Array.IndexOf(clRoot.PossibleChildTypes, m_clNodeRoot.Nodes[sdwNewIndex].Tag.GetType());
									if(sdwNodeTypeIndex >= sdwElementTypeIndex)
									{
										break;
									}
									sdwNewIndex++;
								}
							}

							if(sdwNewIndex < 0)
							{
								// Insert before the first communication object node
								for(int sdwChildIndex = 0; sdwChildIndex < m_clNodeRoot.Nodes.Count; sdwChildIndex++)
								{
									if(m_clNodeRoot.Nodes[sdwChildIndex].Tag is CommunicationObject)
									{
										sdwNewIndex = sdwChildIndex;
										break;
									}
								}
							}

							if(sdwNewIndex < 0 || sdwNewIndex >= m_clNodeRoot.Nodes.Count)
							{
								m_clNodeRoot.Nodes.Add(clNode);
							}
							else
							{
								m_clNodeRoot.Nodes.Insert(sdwNewIndex, clNode);
							}
						}
						else
						{
							AddNode(clParentNode, clNode);
						}

						// Recurses with the new node, so its whole subtree, communication objects
						// included, is built before the next sibling.
						LoadChildren(clNode, clElement);
					}
				}
			}

			// Only visible communication objects get nodes; OnCommunicationObjectVisibilityChanged
			// rebuilds them when visibility changes.
			foreach(CommunicationObject clCommunicationObject in clParentElement.VisibleCommunicationObjects)
			{
				TreeNode clCommunicationObjectNode = CreateNode(clCommunicationObject);
				AddNode(clParentNode, clCommunicationObjectNode);
			}

			// The root's general settings objects are listed under the root node, which is also
			// where FindTreeNode looks for them.
			if(clParentElement is Root)
			{
				foreach(CommunicationObject clCommunicationObject in ((Root)clParentElement).GeneralSettings.VisibleCommunicationObjects)
				{
					TreeNode clCommunicationObjectNode = CreateNode(clCommunicationObject);
					AddNode(m_clNodeRoot, clCommunicationObjectNode);
				}
			}
		}

		private int GetElementImageIndex(Element clElement)
		{
			// The element supplies its own index into m_clElementImageList; ImportCommand uses an
			// element's ImageIndex the same way to pick its dialog image.
			return clElement.ImageIndex;
		}

		private void AddNode(TreeNode clParent, TreeNode clNode, int sdwIndex)
		{
			// A null node is ignored; otherwise the node is placed at sdwIndex among clParent's
			// children.
			if(clNode != null)
			{
				clParent.Nodes.Insert(sdwIndex, clNode);
			}
		}

		private void AddNode(TreeNode clParent, TreeNode clNode)
		{
			if(clNode != null)
			{
				clParent.Nodes.Add(clNode);
			}
		}
		
		private void DeleteNode(TreeNode clNode)
		{
			// A node without a parent, the top-level root node, is left in place; removing any
			// other node takes its whole subtree with it.
			if(clNode != null && clNode.Parent != null)
			{
				clNode.Parent.Nodes.Remove(clNode);
			}
		}

		private MenuItem[] CreateContextMenu(Element clElement, TreeNode clNode)
		{
			// Offers children of the types the element itself allows.
			return CreateContextMenu(clElement, clNode, clElement.PossibleChildTypes);
		}

		/// <summary>
		/// Builds the items in a fixed order: add items per child type, the non-visual page's items
		/// when this is the root node, then export, import and delete as they apply after one
		/// separator. Every item is registered with m_clUICommandManager, so the manager for the
		/// menu being built must be set first, as GetContextMenuForNode does.
		/// </summary>
		private MenuItem[] CreateContextMenu(Element clElement, TreeNode clNode, Type[] aclChildTypes)
		{
			ArrayList clMenuItems = new ArrayList();

			if(aclChildTypes != null)
			{
				for(int sdwIndex = 0; sdwIndex < aclChildTypes.Length; sdwIndex++)
				{
					// Shortcut bars are not offered here, and navigation pages are not offered
					// under the root.
					if(aclChildTypes[sdwIndex] != typeof(ShortcutBar) &&
					  !(aclChildTypes[sdwIndex] == typeof(NavigationPage) && clElement is Root))
					{
						// The returned count decides the items. Example: 0 offers nothing, 1
						// offers only the single add, 3 or -1 also offers the numbered add, which
						// receives that value as its maximum; AddNewCommand applies it only when
						// positive.
						int sdwMaxAddable = clElement.CanAddChildren(aclChildTypes[sdwIndex]);
						if(sdwMaxAddable != 0)
						{
							// Texts come from resource keys built from the type name, so each
							// offered type needs both a ContextMenu_New_ and a ContextMenu_More_
							// string.
							String strIDAdd = "ContextMenu_New_" + aclChildTypes[sdwIndex].Name;
							String strTextAdd = ResourceFactory.ResFactory.ResourceManager.GetString(strIDAdd);
							MenuItem clMenuItemAdd = new MenuItem(strTextAdd);
							m_clUICommandManager.RegisterCommand(clMenuItemAdd, new AddNewCommand(this, clElement, aclChildTypes[sdwIndex]));
							clMenuItems.Add(clMenuItemAdd);
						}
						if(sdwMaxAddable > 1 || sdwMaxAddable < 0)
						{
							String strIDMore = "ContextMenu_More_" + aclChildTypes[sdwIndex].Name;
							String strTextMore = ResourceFactory.ResFactory.ResourceManager.GetString(strIDMore);
							MenuItem clMenuItemMore = new MenuItem(strTextMore);
							m_clUICommandManager.RegisterCommand(clMenuItemMore, new AddNewCommand(this, clElement, aclChildTypes[sdwIndex], sdwMaxAddable));
							clMenuItems.Add(clMenuItemMore);
						}
					}
				}
			}

			if(clNode == m_clNodeRoot)
			{
				// Insert menu items for non-visual function page and its children
				MenuItem[] aclItems = CreateContextMenu(((Root)clElement).NonVisualFunctionsPage, null);
				// Passing a null node leaves out export and import for the non-visual page, while
				// a delete item can still appear if its parent allows deletion.
				clMenuItems.AddRange(aclItems);
			}

			// At most one separator is added, and only after earlier items; whichever of export,
			// import or delete comes first adds it.
			bool boAddSeparator = (clMenuItems.Count > 0);
			bool boSeparatorAdded = false;

			if(clNode != null)
			{
				ExportCommand clExport = new ExportCommand(this, clElement, clNode);
				if(clExport.CanExecute)
				{
					if(boAddSeparator && !boSeparatorAdded)
					{
						clMenuItems.Add(new MenuItem("-"));
						boSeparatorAdded = true;
					}

					MenuItem clMenuItemExport = new MenuItem(ResourceFactory.ResFactory.ResourceManager.GetString("ContextMenu_Export"));
					m_clUICommandManager.RegisterCommand(clMenuItemExport, clExport);
					clMenuItems.Add(clMenuItemExport);
				}
				ImportCommand clImport = new ImportCommand(this, clElement);
				if(clImport.CanExecute)
				{
					if(boAddSeparator && !boSeparatorAdded)
					{
						clMenuItems.Add(new MenuItem("-"));
						boSeparatorAdded = true;
					}

					MenuItem clMenuItemImport = new MenuItem(ResourceFactory.ResFactory.ResourceManager.GetString("ContextMenu_Import"));
					m_clUICommandManager.RegisterCommand(clMenuItemImport, clImport);
					clMenuItems.Add(clMenuItemImport);
				}
			}

			// Deletion is offered only when the element has a parent that allows it;
			// DeleteElementCommand checks again when run.
			if(clElement.Parent != null && clElement.Parent.CanDeleteChild(clElement))
			{
				if(boAddSeparator && !boSeparatorAdded)
				{
					clMenuItems.Add(new MenuItem("-"));
					boSeparatorAdded = true;
				}

				MenuItem clMenuItemDelete = new MenuItem(ResourceFactory.ResFactory.ResourceManager.GetString("ContextMenu_Delete"));
				m_clUICommandManager.RegisterCommand(clMenuItemDelete, new DeleteElementCommand(this, clElement));
				clMenuItems.Add(clMenuItemDelete);
			}

			return (MenuItem[])clMenuItems.ToArray(typeof(MenuItem));
		}

		private ContextMenu GetContextMenuForNode(TreeNode clNode)
		{
			// A null node gets no menu at all.
			if(clNode == null)
			{
				return null;
			}

			// Each build creates a new command manager, bound to the current device's undo manager
			// or to none, and this menu's commands are registered with it.
			m_clUICommandManager = new UICommandManager(m_clDevice != null ? m_clDevice.UndoManager : null);

			ContextMenu clContextMenu = new ContextMenu();

			// Items from AddExpandNodeCommands come first, with a separator after them if there
			// were any.
			AddExpandNodeCommands(m_clUICommandManager, clContextMenu, clNode);

			if(clContextMenu.MenuItems.Count > 0)
			{
				clContextMenu.MenuItems.Add(new MenuItem("-"));
			}
		
			// Element nodes get the full element menu; communication-object nodes get nothing
			// beyond the items above.
			if(clNode.Tag != null)
			{
				if(clNode.Tag is Element)
				{
					MenuItem[] aclMenuItems = CreateContextMenu((Element)clNode.Tag, clNode);
					clContextMenu.MenuItems.AddRange(aclMenuItems);
				}
			}
			else
			{
				// Group nodes have no Tag: the pages group offers only FunctionPage with the root
				// as parent, and each non-visual group offers only its own element type with the
				// non-visual functions page as parent.
				if(clNode == m_clNodePages)
				{
					MenuItem[] aclMenuItems = CreateContextMenu(Device.Root, clNode, new Type[] { typeof(FunctionPage) });
					clContextMenu.MenuItems.AddRange(aclMenuItems);
				}
				else if(clNode == m_clNodeLogicGates || clNode == m_clNodeLockModules || clNode == m_clNodeUsers)
				{
					Type clType = null;
					if(clNode == m_clNodeLogicGates)
					{
						clType = typeof(LogicGate);
					}
					else if(clNode == m_clNodeLockModules)
					{
						clType = typeof(LockModule);
					}
					else if(clNode == m_clNodeUsers)
					{
						clType = typeof(User);
					}

					MenuItem[] aclMenuItems = CreateContextMenu(Device.Root.NonVisualFunctionsPage, clNode, clType == null ? null : new Type[] { clType });
					clContextMenu.MenuItems.AddRange(aclMenuItems);
				}
			}

			return clContextMenu;
		}

		#endregion

		#region Drag'n'Drop

		/// <summary>
		/// Override this virtual method to perform the drag operation. This method is called when the user starts dragging with the mouse in this tree control.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			// Elements are dragged wrapped in an ImportExportData of their device; a communication
			// object is dragged as itself and may only be linked. Other nodes start no drag.
			base.OnItemDrag(e);

			DragDropEffects enPossibleDropEffects = (DragDropEffects)0;
			object clData = ((TreeNode)e.Item).Tag;
			object clDragObject = null;
			if(clData is Element)
			{
				// Only elements below the top level of the tree can be dragged
				if (((TreeNode)e.Item).Parent != null && ((TreeNode)e.Item).Parent.Parent != null)
				{
					Element clDraggedElement = (Element)clData;
					enPossibleDropEffects = DragDropEffects.Move | DragDropEffects.Copy;
					// Pages may also be linked, which OnDragDrop turns into a navigation button
					// pointing at the page.
					if(clDraggedElement is FunctionPage || clDraggedElement is NavigationPage)
					{
						enPossibleDropEffects |= DragDropEffects.Link;
					}
					clDragObject = new ImportExportData(clDraggedElement.Root.Device, clDraggedElement);
				}
			}
			else if(clData is CommunicationObject)
			{
				enPossibleDropEffects = DragDropEffects.Link;
				clDragObject = clData;
			}

			if(clDragObject != null && enPossibleDropEffects != 0)
			{
				// DoDragDrop runs the whole drag, including OnDragOver and OnDragDrop on this or
				// another control, before it returns.
				DoDragDrop(clDragObject, enPossibleDropEffects);
			}
		}

		/// <summary>
		/// Decides for the node under the mouse which effects a drop may have, which one is the
		/// default, and whether the drop lands on the node or just before it. Two payloads are
		/// handled: elements in ImportExportData, and group addresses dropped on
		/// communication-object nodes.
		/// </summary>
		private DropInfo GetPossibleDropEffects(DragEventArgs e)
		{	
			// Find out if and what we're allowed to drop on the current mouse location
			DropInfo clDropInfo;
			// DropInfo is filled field by field, so every field is set before it can be read or
			// returned.
			clDropInfo.m_enPossibleDropEffects = 0;
			clDropInfo.m_enDefaultDropEffect = 0;
			clDropInfo.m_clDropTarget = null;
			clDropInfo.m_clDropInsertBefore = null;

			Point clPoint = new Point(e.X, e.Y);
			Point clClient = PointToClient(clPoint);
			// The event's screen coordinates are converted to client coordinates first; with no
			// node under the mouse nothing may be dropped.
			TreeNode clTargetNode = GetNodeAt(clClient);

			if(clTargetNode != null)
			{
				if(e.Data.GetDataPresent(typeof(ImportExportData)))
				{
					// The drag source are elements which are exported to local object by the ImportExport method
					ImportExportData data = (ImportExportData)e.Data.GetData(typeof(ImportExportData));
					Element clImportedElement = data.Root;

					// Group nodes map to the root or the non-visual functions page; a
					// communication-object node gives null, and then only the insert-before checks
					// below can allow a drop.
					Element clTargetElement = (clTargetNode == null) ? Device.Root : ElementFromNode(clTargetNode);
					
					bool boCanAdd = false, boCanMove = false, boCanLink = false;

					if(clTargetElement != null)
					{
						// Each effect is tested only if the drag source allows it, and the -1
						// index asks whether the element can be appended to the target.
						if((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
						{
							boCanAdd = clTargetElement.CanAddCopyOf(clImportedElement, -1);
						}
						if((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
						{
							boCanMove = clTargetElement.CanMoveElement(clImportedElement, -1);
						}
						if((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link)
						{
							// Linking a page needs a navigation page other than the page itself,
							// or a shortcut bar that is not on that page, with room for a
							// navigation button.
							if(clImportedElement is FunctionPage || clImportedElement is NavigationPage)
							{
								if(clTargetElement is NavigationPage && clTargetElement != clImportedElement)
								{
									boCanLink = (clTargetElement.CanAddChildren(typeof(NavigationButton)) != 0);
								}
								else if(clTargetElement is ShortcutBar && clTargetElement.Parent != clImportedElement)
								{
									boCanLink = (clTargetElement.CanAddChildren(typeof(NavigationButton)) != 0);
								}
							}
						}
					}

					// Find Target Element and Index to insert the imported Element
					Element clTarget = null;
					// The insert-before parent: the root for a node inside the pages group, the
					// non-visual functions page for a node inside the group matching the dragged
					// kind, otherwise the element of the node's parent. The root node itself
					// leaves it null.
					if (!(clTargetElement is Root) && clTargetNode.Parent != null)
					{
						if (clImportedElement is FunctionPage && clTargetNode.Parent == m_clNodePages)
						{
							clTarget = Device.Root;
						}

						else if ((clImportedElement is User && clTargetNode.Parent == m_clNodeUsers) ||
								(clImportedElement is LockModule && clTargetNode.Parent == m_clNodeLockModules) ||
								(clImportedElement is LogicGate && clTargetNode.Parent == m_clNodeLogicGates))

						{
							clTarget = Device.Root.NonVisualFunctionsPage;
						}
						else if (clTargetNode.Parent.Tag is Element) 
						{
							clTarget = (Element)clTargetNode.Parent.Tag;
						}
					}

					bool boCanAddBefore = false;
					bool boCanMoveBefore = false;
					bool boCanLinkBefore = false;
					// Check if mouse is over the upper part of the element node
					Rectangle clBounds = clTargetNode.Bounds;
			
					// The drop counts as before the node only in its upper quarter: for a node 16
					// pixels high, the top 4 pixels (16 / 4). The insert index is the target
					// element's position among clTarget's children.
					if (clTarget != null && clClient.Y < clBounds.Top + clBounds.Height / 4)
					{
						int sdwInsertBefore = clTarget.Children.IndexOf(clTargetElement);

						// If they are at the same Parent, we have to decrements insert position if we want to move element
						if (e.Effect == DragDropEffects.Move && 
							clImportedElement.Parent == clTargetElement)
						{
							int sdwImportPosition = clTargetElement.Children.IndexOf(clImportedElement);
							if(sdwImportPosition < sdwInsertBefore)
							{
								sdwInsertBefore--;
							}
						}

						if((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
						{
							boCanAddBefore = clTarget.CanAddCopyOf(clImportedElement, sdwInsertBefore);
						}
						if((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
						{
							boCanMoveBefore = clTarget.CanMoveElement(clImportedElement, sdwInsertBefore);
						}

						if(boCanAddBefore || boCanMoveBefore || boCanLinkBefore)
						{
							clDropInfo.m_clDropInsertBefore = clTargetNode;
						}

					}

					// A possible insert-before wins over a drop onto the node: DropInsertBefore is
					// set and DropTarget stays null, so OnDragDrop inserts rather than adds.
					if(boCanAddBefore || boCanMoveBefore || boCanLinkBefore)
					{
						// Drop is just before another element
						if(boCanAddBefore)
						{
							clDropInfo.m_enPossibleDropEffects |= DragDropEffects.Copy;
						}
						if(boCanMoveBefore)
						{
							clDropInfo.m_enPossibleDropEffects |= DragDropEffects.Move;
						}
						if(boCanLinkBefore)
						{
							clDropInfo.m_enPossibleDropEffects |= DragDropEffects.Link;
						}
					}
					else if(boCanAdd || boCanMove || boCanLink)
					{
						// Drop is over another element
						if(boCanAdd)
						{
							clDropInfo.m_enPossibleDropEffects |= DragDropEffects.Copy;
						}
						if(boCanMove)
						{
							clDropInfo.m_enPossibleDropEffects |= DragDropEffects.Move;
						}
						if(boCanLink)
						{
							clDropInfo.m_enPossibleDropEffects |= DragDropEffects.Link;
						}
						clDropInfo.m_clDropTarget = clTargetNode;
					}

					// Default effect: Copy if the Ctrl bit (8) of KeyState is set, Link if the Alt
					// bit (32) is set, otherwise the first possible of Move, Copy and Link.
					// Example: with copy and move possible and no key held the default is Move;
					// holding Ctrl makes it Copy.
					if((clDropInfo.m_enPossibleDropEffects & DragDropEffects.Copy) != 0 && ((e.KeyState & 8) == 8))
					{
						clDropInfo.m_enDefaultDropEffect = DragDropEffects.Copy;
					}
					else if((clDropInfo.m_enPossibleDropEffects & DragDropEffects.Link) != 0 && ((e.KeyState & 32) == 32))
					{
						clDropInfo.m_enDefaultDropEffect = DragDropEffects.Link;
					}
					else if((clDropInfo.m_enPossibleDropEffects & DragDropEffects.Move) != 0)
					{
						clDropInfo.m_enDefaultDropEffect = DragDropEffects.Move;
					}
					else if((clDropInfo.m_enPossibleDropEffects & DragDropEffects.Copy) != 0)
					{
						clDropInfo.m_enDefaultDropEffect = DragDropEffects.Copy;
					}
					else if((clDropInfo.m_enPossibleDropEffects & DragDropEffects.Link) != 0)
					{
						clDropInfo.m_enDefaultDropEffect = DragDropEffects.Link;
					}
				}
				else if((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link &&
					e.Data.GetDataPresent(typeof(GroupAddress)))
				{
					// A group address may be linked only onto a communication-object node with the
					// same Internal flag, a matching length or an address of unknown length, and
					// not already holding that address (Array.IndexOf compares with Equals).
					CommunicationObject clCommunicationObject = clTargetNode.Tag as CommunicationObject;
					if(clCommunicationObject != null)
					{
						GroupAddress clGroupAddress = (GroupAddress)e.Data.GetData(typeof(GroupAddress));
						if(clCommunicationObject.Internal == clGroupAddress.Internal &&
						  (clGroupAddress.Length == clCommunicationObject.Length || clGroupAddress.Length == CommunicationObjectLength.SizeUnknown) &&
						  Array.IndexOf(clCommunicationObject.GroupAddresses, clGroupAddress) < 0)
						{
							clDropInfo.m_enPossibleDropEffects = DragDropEffects.Link;
							clDropInfo.m_enDefaultDropEffect = DragDropEffects.Link;
							clDropInfo.m_clDropTarget = clTargetNode;
						}
					}
				}
			}

			return clDropInfo;
		}

		/// <summary>
		/// Override this virtual method to perform the drag operation. This method is called when something has been dragged over this tree control.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);

			// Scrolling and auto-expansion run first, and the node under the mouse is looked up
			// afterwards.
			DragScroll(e);
			DragAutoExpand(e);

			DropInfo clDropInfo = GetPossibleDropEffects(e);

			// The default effect becomes the drag feedback; the target and insert-before nodes are
			// kept for OnDragDrop and cleared when nothing may be dropped.
			e.Effect = clDropInfo.m_enDefaultDropEffect;

			if(e.Effect != 0)
			{
				DropTarget = clDropInfo.m_clDropTarget;
				DropInsertBefore = clDropInfo.m_clDropInsertBefore;
			}
			else
			{
				DropTarget = null;
				DropInsertBefore = null;
			}
		}

		/// <summary>
		/// Override this virtual method to perform the drag operation. This method is called when something has been dropped on this tree control.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);

			// The destination is read from DropInsertBefore or DropTarget before DragEnd clears
			// them; the node under the mouse is the fallback.
			TreeNode clParentNode = null, clBeforeNode = null;
			if(DropInsertBefore != null)
			{
				clParentNode = DropInsertBefore.Parent;
				clBeforeNode = DropInsertBefore;
			}
			else
			{
				clParentNode = DropTarget;
			}
			
			if(clParentNode == null)
			{
				Point clPoint = new Point(e.X, e.Y);
				Point clClient = PointToClient(clPoint);
				clParentNode = GetNodeAt(clClient);
			}
			
			// We're done with the dragging, so clear the drop target
			DragEnd();

			if(clParentNode != null)
			{
				// Effects are computed again at the drop position; here they serve the right-drag
				// menu.
				DropInfo clPossibleEffects = GetPossibleDropEffects(e);
				if(RightDrag)
				{
					// On right-drag, show popup menu with context-dependent actions
					e.Effect = SelectDropEffect(e, clPossibleEffects);
				}

				// Without a right-drag, e.Effect still holds the default set by the last
				// OnDragOver.
				if(e.Effect == DragDropEffects.Copy || e.Effect == DragDropEffects.Move)
				{
					// Setting the new parent element
				
					if(e.Data.GetDataPresent(typeof(ImportExportData)))
					{
						// The drag source are elements which are exported to local object by the ImportExport method
						ImportExportData data = (ImportExportData)e.Data.GetData(typeof(ImportExportData));
						Element clSourceElement = (Element)data.Root;

						Element clNewParent = (clParentNode == null) ? Device.Root : ElementFromNode(clParentNode);
						if(clNewParent != null)
						{
							// Dropping a user, lock module, logic gate or scene module on the root
							// or the pages group redirects it to the non-visual functions page.
							if(clNewParent is Root)
							{
								if(clSourceElement is User || clSourceElement is LockModule || clSourceElement is LogicGate || clSourceElement is SceneModule)
								{
									clNewParent = Device.Root.NonVisualFunctionsPage;
								}
							}

							// Find Index to insert the new element
							int sdwNewIndex = -1;
							// -1 appends; an insert-before node gives the position of its element
							// in the new parent, or -1 when that element is not one of its
							// children.
							if(clBeforeNode != null)
							{
								if(clBeforeNode == clParentNode)
								{
									sdwNewIndex = 0;
								}
								else
								{
									Element clTargetElement = clBeforeNode.Tag as Element;
									if(clTargetElement != null)
									{
										sdwNewIndex = clNewParent.Children.IndexOf(clTargetElement);

										// If they are at the same Parent, we have to decrements insert position if we want to move element
										if (e.Effect == DragDropEffects.Move && 
											clSourceElement.Parent == clNewParent)
										{
											// Example: children [S, A, B] and S moved before B: B
											// is at 2, S at 0 is lower, so the index becomes 1,
											// where B sits once S is taken out.
											int sdwImportPosition = clNewParent.Children.IndexOf(clSourceElement);
											if(sdwImportPosition < sdwNewIndex)
											{
												sdwNewIndex--;
											}
										}
									}
								}
							}					
						
							if(e.Effect == DragDropEffects.Copy)
							{
								// The node for the copy is looked up after the model change; when
								// none is found nothing is selected.
								Element clNewElement = clNewParent.AddCopyOf(clSourceElement, sdwNewIndex);
								TreeNode clNewNode = FindTreeNode(clNewElement);
								
								if (clNewNode != null)
								{
									clNewNode.EnsureVisible();
									SelectedNode = clNewNode;
								}
							}
							else
							{
								Debug.Assert(e.Effect == DragDropEffects.Move);
								// A move keeps the same element, so its node is looked up again
								// after the model has moved it.
								clNewParent.MoveElement(clSourceElement, sdwNewIndex);
								TreeNode clTreeNode = FindTreeNode(clSourceElement);
								
								if (clTreeNode != null)
								{
									clTreeNode.EnsureVisible();
									SelectedNode = clTreeNode;
								}
							}
						}
					}
				}
				else if(e.Effect == DragDropEffects.Link && e.Data.GetDataPresent(typeof(ImportExportData)))
				{
					// The drag source are elements which are exported to local object by the ImportExport method
					ImportExportData data = (ImportExportData)e.Data.GetData(typeof(ImportExportData));
					Element clSourceElement = (Element)data.Root;

					Element clTargetElement = (clParentNode == null) ? null : ElementFromNode(clParentNode);

					// Linking creates a navigation button with the dragged page's PageID and
					// caption and adds it to the target navigation page or shortcut bar, under the
					// same conditions that GetPossibleDropEffects checks.
					if(clSourceElement is FunctionPage || clSourceElement is NavigationPage)
					{
						if(clTargetElement is NavigationPage && clTargetElement != clSourceElement || 
						   (clTargetElement is ShortcutBar && clTargetElement.Parent != clSourceElement))
						{
							NavigationButton clNavigationButton = new NavigationButton();
							clNavigationButton.PageID = ((Page)clSourceElement).PageID;
							clNavigationButton.Caption = ((Page)clSourceElement).Caption;

							clTargetElement.AddChild(clNavigationButton);
							TreeNode clTreeNode = FindTreeNode(clNavigationButton);
							if(clTreeNode != null)
							{
								clTreeNode.EnsureVisible();
								SelectedNode = clTreeNode;
							}
						}
					}
				}
				else if(e.Effect == DragDropEffects.Link && e.Data.GetDataPresent(typeof(GroupAddress)))
				{
					// A group address dropped on a communication-object node is added to that
					// object; a drop on any other node does nothing.
					CommunicationObject clCommunicationObject = clParentNode.Tag as CommunicationObject;
					if(clCommunicationObject != null)
					{
						GroupAddress clGroupAddress = (GroupAddress)e.Data.GetData(typeof(GroupAddress));
						clCommunicationObject.AddGroupAddress(clGroupAddress);
					}
				}
			}
		}

		/// <summary>
		/// Override this virtual method to perform the drag operation. This method is called when something that has been dragged is leaving this tree control.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);

			// We're done with the dragging, so clear the drop target
			DragEnd();
		}
		#endregion

		#region Tree events
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			// A right click selects the node under the mouse, so listeners are told and its menu
			// is shown. The menu is also built here for the case where that node was already
			// selected.
			if(e.Button == MouseButtons.Right)
			{
				TreeNode clNode = GetNodeAt(e.X, e.Y);

				SelectedNode = clNode;

				if(clNode != null)
				{
					ContextMenu = GetContextMenuForNode(clNode);
				}
				else
				{
					// A right click on empty space clears both selection and menu.
					ContextMenu = null;
				}
			}
		}

		private void OnAfterSelect(object sender, TreeViewEventArgs e)
		{
			// A wait cursor is shown while the menu is built and listeners run; finally restores
			// the previous one even if a handler throws.
			Cursor clCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			try
			{
				TreeNode clNode = e.Node;

				if(clNode != null)
				{
					ContextMenu = GetContextMenuForNode(clNode);
				}
				else
				{
					ContextMenu = null;
				}

				FireSelectionChanged(clNode);
			}
			finally
			{
				if(clCursor != null)
				{
					Cursor.Current = clCursor;
				}
			}
		}
		
		private void OnGotFocus(object sender, EventArgs e)
		{
			// Regaining focus re-sends the current selection, so SelectionChanged listeners see
			// this tree's element again.
			if(SelectedNode != null)
			{
				FireSelectionChanged(SelectedNode);
			}
		}
		#endregion

		#region Selection change

		private void FireSelectionChanged(TreeNode clNode)
		{
			// A null node reports null.
			object clData = null;
			if(clNode != null)
			{
				if(clNode.Tag is NonVisualFunctionsPage)
				{
					// Never select the non-visual function page node, as it is hidden in the inspector
					clData = null;
				}
				else if(clNode.Tag is Root)
				{
					// Select the general settings of the root node
					clData = ((Root)clNode.Tag).GeneralSettings;
				}
				else
				{
					clData = clNode.Tag;
				}
			}

			if(SelectionChanged != null)
			{
				SelectionChanged(this, new SelectionChangedEventArgs(clData));
			}
		}

		#endregion

		#region Element lookup

		/// <summary>
		/// Find the tree node for the specified element.
		/// </summary>
		/// <param name="clElement">The element/</param>
		/// <returns>The tag node for the element or null if it was not found.</returns>
		public TreeNode FindTreeNode(Element clElement)
		{
			// Depth-first search from the top-level nodes, returning the first match. A null
			// element matches the first node in that order whose Tag is not an Element, such as
			// the pages group node.
			foreach(TreeNode clChild in Nodes)
			{
				TreeNode clFoundNode = FindTreeNode(clChild, clElement);
				if(clFoundNode != null)
				{
					return clFoundNode;
				}
			}

			return null;
		}

		private TreeNode FindTreeNode(TreeNode clFrom, Element clElement)
		{
			if(clFrom.Tag as Element == clElement)
			{
				return clFrom;
			}
			else if(clFrom == m_clNodeRoot && clElement is GeneralSettings)
			{
				return clFrom;
			}
			else
			{
				foreach(TreeNode clChild in clFrom.Nodes)
				{
					TreeNode clFoundNode = FindTreeNode(clChild, clElement);
					if(clFoundNode != null)
					{
						return clFoundNode;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Find the tree node for the specified communication object.
		/// </summary>
		/// <param name="clCommunicationObject">The communication object.</param>
		/// <returns>The tag node for the communication object or null if it was not found.</returns>
		public TreeNode FindTreeNode(CommunicationObject clCommunicationObject)
		{
			// Only the direct children of the owner's node are searched, which is where
			// LoadChildren and RefreshElementCommunicationObjects put these nodes; general
			// settings objects live under the root node.
			Element clElement = clCommunicationObject.Parent;
			TreeNode clTreeNode;
			if(clElement is GeneralSettings)
			{
				clTreeNode = m_clNodeRoot;
			}
			else
			{
				clTreeNode = FindTreeNode(clElement);
			}

			if(clTreeNode != null)
			{
				foreach(TreeNode clChild in clTreeNode.Nodes)
				{
					if(clChild.Tag as CommunicationObject == clCommunicationObject)
					{
						return clChild;
					}
				}
			}

			return null;
		}

		#endregion

		#region Other stuff

		private void RefreshElementCommunicationObjects(Element clElement)
		{
			// Rebuilds the communication-object children of the element's node; an element without
			// a node is ignored.
			TreeNode clElementNode = FindTreeNode(clElement);
			if(clElementNode != null)
			{
				// Delete all existing node's children
				ArrayList clNodesToDelete = new ArrayList();
				// The nodes to delete are gathered first because removing from Nodes while
				// enumerating it would disturb the enumeration.
				foreach(TreeNode clNode in clElementNode.Nodes)
				{
					if(clNode.Tag is CommunicationObject)
					{
						clNodesToDelete.Add(clNode);
					}
				}
				foreach(TreeNode clNode in clNodesToDelete)
				{
					DeleteNode(clNode);
				}

				// Create and insert nodes for all communication objects
				foreach(CommunicationObject clCommunicationObject in clElement.VisibleCommunicationObjects)
				{
					// The new nodes are appended, so they follow the element's child element nodes
					// as LoadChildren places them.
					TreeNode clCommunicationObjectNode = CreateNode(clCommunicationObject);
					AddNode(clElementNode, clCommunicationObjectNode);
				}
			}
		}

		private void OnElementPropertyChanged(object sender, Device.ElementPropertyChangedEventArgs args)
		{
			// A caption change retitles the element's node with the same rule as CreateNode, then
			// refreshes the communication-object texts below it; for a scene, old-style scene
			// buttons and timer channels are refreshed as well.
			if(args.Property == "Caption")
			{
				TreeNode clTreeNode = FindTreeNode(args.Element);
				if(clTreeNode != null)
				{
					TextRef clNewValue = (TextRef)args.NewValue;
					string strText;
					if(clNewValue == null || clNewValue.IsEmpty)
					{
						strText = Element.GetLocalizedElementTypeName(args.Element.GetType());
					}
					else
					{
						strText = Device.TextResourceManager.GetText(clNewValue, 0);
					}
					clTreeNode.Text = strText;

					// Refresh texts in nodes of scenes and dependent elements
					RefreshDependentCommunicationObjectTexts(clTreeNode);

					if(args.Element is Scene)
					{
						RefreshAllOldSceneButtons((Scene)args.Element, m_clNodePages);
						RefreshAllOldSceneTimerChannels((Scene)args.Element);
					}
				}
			}
			else if(args.Property == "SceneNumber" || args.Property == "SceneFunction")
			{
				// Refresh texts in nodes of scenes and dependent elements
				TreeNode clTreeNode = FindTreeNode(args.Element);
				if(clTreeNode != null)
				{
					RefreshDependentCommunicationObjectTexts(clTreeNode);
				}
			}
			else if(args.Property == "ScenePhilosophy")
			{
				// A ScenePhilosophy change only rebuilds the context menu of the selected node.
				TreeNode clNode = SelectedNode;

				if(clNode != null)
				{
					ContextMenu = GetContextMenuForNode(clNode);
				}
				else
				{
					ContextMenu = null;
				}
			}
		}

		private void OnTextResourceChanged(object sender, Device.TextResourceChangedEventArgs args)
		{
			// Only language 0 matters, as the tree shows texts in that language alone.
			if(args.Language == 0)
			{
				// Every use of the changed text reference is looked up; only element captions
				// change node texts.
				ResourceUsage[] aclResourceUsage = m_clDevice.Root.GetResourceUsage(args.TextRef, true);
				if(aclResourceUsage != null)
				{
					foreach(ResourceUsage clResourceUsage in aclResourceUsage)
					{
						if(clResourceUsage.Element is Element && clResourceUsage.Property == "Caption")
						{
							TreeNode clTreeNode = FindTreeNode((Element)clResourceUsage.Element);
							// The root node, which has no parent, keeps its resource label.
							if(clTreeNode != null && clTreeNode.Parent != null)
							{
								clTreeNode.Text = Device.TextResourceManager.GetText(args.TextRef, 0);
								RefreshDependentCommunicationObjectTexts(clTreeNode);

								if(clResourceUsage.Element is Scene)
								{
									RefreshAllOldSceneButtons((Scene)clResourceUsage.Element, m_clNodePages);
									RefreshAllOldSceneTimerChannels((Scene)clResourceUsage.Element);
								}
							}
						}
					}
				}
			}
		}

		private void RefreshDependentCommunicationObjectTexts(TreeNode clNode)
		{
			// Refreshes the texts of communication objects directly under the node, and one level
			// further down below logic inputs and outputs, or below every child when the node
			// itself is a container.
			foreach(TreeNode clChild in clNode.Nodes)
			{
				if(clChild.Tag is CommunicationObject)
				{
					clChild.Text = ((CommunicationObject)clChild.Tag).DisplayNameAndFunction;
				}
				else if(clChild.Tag is LogicInput || clChild.Tag is LogicOutput || clNode.Tag is Container)
				{
					foreach(TreeNode clGrandChild in clChild.Nodes)
					{
						if(clGrandChild.Tag is CommunicationObject)
						{
							clGrandChild.Text = ((CommunicationObject)clGrandChild.Tag).DisplayNameAndFunction;
						}
					}
				}
			}
		}

		private void RefreshAllOldSceneButtons(Scene clScene, TreeNode clNode)
		{
			// Recursion from the pages group through function pages and containers; each function
			// button with main function SceneOld found on the way has its communication-object
			// texts refreshed.
			if(clNode.Tag is FunctionButton && ((FunctionButton)clNode.Tag).MainFunction == ButtonMainFunction.SceneOld)
			{
				foreach(TreeNode clChild in clNode.Nodes)
				{
					if(clChild.Tag is CommunicationObject)
					{
						clChild.Text = ((CommunicationObject)clChild.Tag).DisplayNameAndFunction;
					}
				}
			}
			else if(clNode.Tag is FunctionPage || clNode.Tag is Container || clNode == m_clNodePages)
			{
				foreach(TreeNode clChild in clNode.Nodes)
				{
					RefreshAllOldSceneButtons(clScene, clChild);
				}
			}
		}

		private void RefreshAllOldSceneTimerChannels(Scene clScene)
		{
			// Takes the first Timer child of the scene's root, looked up by type, and walks its
			// node; a scene without root or a root without timer changes nothing.
			Root clRoot = clScene.Root;
			if(clRoot != null)
			{
				Element clTimer = clRoot.Children[typeof(Timer)];
				if(clTimer != null)
				{
					TreeNode clTreeNode = FindTreeNode(clTimer);
					if(clTreeNode != null)
					{
						RefreshAllOldSceneTimerChannels(clScene, clTreeNode);
					}
				}
			}
		}

		private void RefreshAllOldSceneTimerChannels(Scene clScene, TreeNode clNode)
		{
			// Timer channel nodes get their communication-object texts refreshed; the timer node
			// is only descended into, and other nodes end the walk.
			if(clNode.Tag is TimerChannel)
			{
				foreach(TreeNode clChild in clNode.Nodes)
				{
					if(clChild.Tag is CommunicationObject)
					{
						clChild.Text = ((CommunicationObject)clChild.Tag).DisplayNameAndFunction;
					}
				}
			}
			else if(clNode.Tag is Timer)
			{
				foreach(TreeNode clChild in clNode.Nodes)
				{
					RefreshAllOldSceneTimerChannels(clScene, clChild);
				}
			}
		}

		private void OnCommunicationObjectPropertyChanged(object sender, Device.CommunicationObjectPropertyChangedEventArgs args)
		{
			// Only DisplayName and DisplayFunction changes retitle the node; other properties are
			// ignored.
			if(args.Property == "DisplayName" || args.Property == "DisplayFunction")
			{
				TreeNode clTreeNode = FindTreeNode(args.CommunicationObject);
				if(clTreeNode != null)
				{
					clTreeNode.Text = args.CommunicationObject.DisplayNameAndFunction;
				}
			}
		}

		private void OnCommunicationObjectVisibilityChanged(object sender, Device.CommunicationObjectVisibilityChangedEventArgs args)
		{
			// A visibility change rebuilds all communication-object nodes of the owning element.
			RefreshElementCommunicationObjects(args.Element);
		}

		private void OnChildElementAdded(object sender, Device.ChildElementEventArgs args)
		{
			// Gets or creates the node the child belongs under; nothing happens when none is
			// found.
			TreeNode clParentNode = GetParentNodeForElement(args.Child, true);

			if(clParentNode != null)
			{
				TreeNode clNode = FindTreeNode(args.Child);
				// A child that already has a node is skipped, so it is not shown twice.
				if(clNode == null)
				{
					clNode = CreateNode(args.Child);

					int sdwNewIndex = args.Parent.Children.IndexOf(args.Child);

					// Case 1, the parent node is the model parent's node. An appended child goes
					// before the first communication object, scene module or group node; an
					// inserted one goes before the node of its next sibling, or before that
					// sibling's group. Example: children become [A, X, B] with X at 1, so X is
					// placed before B's node.
					if(clParentNode.Tag is Element && (Element)clParentNode.Tag == args.Parent)
					{
						if(sdwNewIndex >= args.Parent.Children.Count - 1)
						{
							// Element was appended, add node before first communication object node
							sdwNewIndex = -1;
							for(int sdwNodeIndex = 0; sdwNodeIndex < clParentNode.Nodes.Count; sdwNodeIndex++)
							{
								if(clParentNode.Nodes[sdwNodeIndex].Tag is CommunicationObject ||
								   clParentNode.Nodes[sdwNodeIndex].Tag is SceneModule ||
								   clParentNode.Nodes[sdwNodeIndex] == m_clNodeLogicGates ||
								   clParentNode.Nodes[sdwNodeIndex] == m_clNodeLockModules ||
								   clParentNode.Nodes[sdwNodeIndex] == m_clNodeUsers)
								{
									sdwNewIndex = sdwNodeIndex;
									break;
								}
							}
						}
						else
						{
							// Element was inserted, add node before element with next higher index
							Element clNextChild = args.Parent.Children[sdwNewIndex + 1];
							sdwNewIndex = -1;
							for(int sdwNodeIndex = 0; sdwNodeIndex < clParentNode.Nodes.Count; sdwNodeIndex++)
							{
								TreeNode clExistingNode = clParentNode.Nodes[sdwNodeIndex];
								if(clExistingNode.Tag == clNextChild ||
								(clExistingNode == m_clNodeLockModules && clNextChild is LockModule ||
								 clExistingNode == m_clNodeLogicGates && clNextChild is LogicGate ||
								 clExistingNode == m_clNodeUsers && clNextChild is User))
								{
									sdwNewIndex = sdwNodeIndex;
									break;
								}
							}
						}
					}
					else if(clParentNode == m_clNodePages ||
						    clParentNode == m_clNodeLogicGates ||
							clParentNode == m_clNodeLockModules ||
						    clParentNode == m_clNodeUsers)
					{
						// Case 2, a group parent: the node goes before the node of the next later
						// sibling of the same type, or at the end. Example: children [G1, L1, G2]
						// with gate G1 just added at 0 go before G2's node; an empty group simply
						// appends.
						if(clParentNode.Nodes.Count == 0)
						{
							sdwNewIndex = -1;
						}
						else
						{
							Element clNextElement = null;
							for(int sdwChildIndex = sdwNewIndex + 1; sdwChildIndex < args.Parent.Children.Count; sdwChildIndex++)
							{
								if(args.Parent.Children[sdwChildIndex].GetType() == args.Child.GetType())
								{
									clNextElement = args.Parent.Children[sdwChildIndex];
									break;
								}
							}

							if(clNextElement != null)
							{
								TreeNode clNextTreeNode = FindTreeNode(clParentNode, clNextElement);
								sdwNewIndex = clParentNode.Nodes.IndexOf(clNextTreeNode);
							}
							else
							{
								sdwNewIndex = -1;
							}
						}
					}
					else if(args.Parent is NonVisualFunctionsPage)
					{
						// Find position among communication objects
						TreeNode clInsertBeforeNode = FindTreeNode(clParentNode, Device.Root.MainNavigationPage);
						// Case 3, other non-visual functions shown under the root: the search
						// starts after the main navigation page's node and steps over element
						// nodes of lower category index; a node without an Element Tag, such as a
						// group or communication-object node, ends the search there.
						clInsertBeforeNode = clInsertBeforeNode.NextNode;

						int sdwCategoryIndex = Array.IndexOf(Device.Root.NonVisualFunctionsPage.PossibleChildTypes, args.Child.GetType());
						while(clInsertBeforeNode != null && clInsertBeforeNode.Tag is Element)
						{
							int sdwNodeCategoryIndex = Array.IndexOf(Device.Root.NonVisualFunctionsPage.PossibleChildTypes, clInsertBeforeNode.Tag.GetType());
							if(sdwNodeCategoryIndex >= sdwCategoryIndex)
							{
								break;
							}
							clInsertBeforeNode = clInsertBeforeNode.NextNode;
						}

						if(clInsertBeforeNode != null)
						{
							sdwNewIndex = clParentNode.Nodes.IndexOf(clInsertBeforeNode);
						}
					}
					
					// Any case that found no position appends the node.
					if(sdwNewIndex < 0)
					{
						AddNode(clParentNode, clNode);
					}
					else
					{
						AddNode(clParentNode, clNode, sdwNewIndex);
					}

					// Builds the child's own subtree and communication objects under the new node.
					LoadChildren(clNode, args.Child);
				}
			}
		}

		private void OnChildElementDeleted(object sender, Device.ChildElementEventArgs args)
		{
			// Removing the node removes its subtree; group nodes stay even when they become empty.
			TreeNode clNode = FindTreeNode(args.Child);
			if(clNode != null)
			{
				DeleteNode(clNode);
			}
		}

		private void OnRootReplaced(object sender, EventArgs e)
		{
			// Rebuilds the tree for the device's new root; the device and its handlers stay as
			// they are, only the nodes and cached group nodes are reset.
			this.Nodes.Clear();
			m_clNodeRoot = null;
			m_clNodePages = null;
			m_clNodeLogicGates = null;
			m_clNodeLockModules = null;
			m_clNodeUsers = null;
			Initialize();
		}

		#endregion

		#region Data members

		/// <summary>
		/// The model shown; changed only through the Device property, which also moves the event
		/// subscriptions.
		/// </summary>
		private Device m_clDevice;
		private System.Windows.Forms.ImageList m_clElementImageList;
		/// <summary>
		/// The single top-level node, tagged with the device root.
		/// </summary>
		private TreeNode m_clNodeRoot;
		/// <summary>
		/// Group nodes with null Tag; each is null until created and reset whenever the tree is
		/// rebuilt.
		/// </summary>
		private TreeNode m_clNodePages;
		private TreeNode m_clNodeLogicGates;
		private TreeNode m_clNodeLockModules;
		private TreeNode m_clNodeUsers;
		/// <summary>
		/// Replaced on every GetContextMenuForNode call; CreateContextMenu registers each menu
		/// item's command with it.
		/// </summary>
		private UICommandManager m_clUICommandManager;
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region AddNewCommand class

		/// <summary>
		/// Summary description for AddNewCommand.
		/// </summary>
		public class AddNewCommand : UICommand
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="clControl">The tree control.</param>
			/// <param name="clParent">The parent element.</param>
			/// <param name="clType">The type of the child.</param>
			public AddNewCommand(ElementTreeControl clControl, Element clParent, Type clType)
			{
				// Adds exactly one child, without asking for a number.
				m_clControl = clControl;
				m_clParent = clParent;
				m_clType = clType;
				m_boPromptForNumber = false;
				m_sdwMaximumNumber = -1;
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="clControl">The tree control.</param>
			/// <param name="clParent">The parent.</param>
			/// <param name="clType">The type of the child.</param>
			/// <param name="sdwMaximumNumber">The maximum number available for the child type.</param>
			public AddNewCommand(ElementTreeControl clControl, Element clParent, Type clType, int sdwMaximumNumber)
			{
				// Asks how many children to add; a positive maximum is passed to the number
				// dialog, zero or a negative value leaves the dialog's own setting.
				m_clControl = clControl;
				m_clParent = clParent;
				m_clType = clType;
				m_boPromptForNumber = true;
				m_sdwMaximumNumber = sdwMaximumNumber;
			}

			/// <summary>
			/// Execute the command.
			/// </summary>
			/// <param name="owner">Owning window (used for dialogs).</param>
			public override void Execute(IWin32Window owner)
			{
				// Children are added only while the current UI language is 0; the user can switch
				// to it or cancel.
				if (m_clParent.Root.Device.TextResourceManager.CurrentUILanguage != 0)
				{
					if(MessageBox.Show(ResourceFactory.ResFactory.ResourceManager.GetString("Message_NonDefaultCurrentUILanguage"), ResourceFactory.ResFactory.ResourceManager.GetString("Message_AddChildError"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
					{
						m_clParent.Root.Device.TextResourceManager.CurrentUILanguage = 0;
					}
					else
					{
						return;
					}
				}

				// One child unless the number dialog is used; cancelling that dialog adds none.
				uint sdwCount = 1;

				if(m_boPromptForNumber)
				{
					ElementNumberDialog clNumberDialog = new ElementNumberDialog(Element.GetLocalizedElementTypeName(m_clType));
					if(m_sdwMaximumNumber > 0)
					{
						clNumberDialog.MaximumNumber = (uint)m_sdwMaximumNumber;
					}
					if(clNumberDialog.ShowDialog() != DialogResult.OK)
					{
						return;
					}
					sdwCount = clNumberDialog.Number;
				}

				Cursor clOldCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;

				try
				{
					// Each child is a new instance of m_clType made with its parameterless
					// constructor and checked with CanAddChild; the first refusal stops the loop
					// with a message, and children added before it stay. Example: asking for 5
					// where 3 fit adds 3, then warns.
					for(uint sdwIndex = 0; sdwIndex < sdwCount; sdwIndex++)
					{
						Element clNewChild = (Element)Activator.CreateInstance(m_clType);
						if(m_clParent.CanAddChild(clNewChild))
						{
							m_clParent.AddChild(clNewChild);
							// If the tree now has a node for the child, it is scrolled into view,
							// selected, and its communication-object nodes rebuilt.
							TreeNode clNewNode = m_clControl.FindTreeNode(clNewChild);
							if (clNewNode != null)
							{
								clNewNode.EnsureVisible();
								m_clControl.SelectedNode = clNewNode;
								m_clControl.RefreshElementCommunicationObjects(clNewChild);						
							}
						}
						else
						{
							// The cursor is restored before the message box and cleared, so
							// finally does not restore it again.
							if(clOldCursor != null)
							{
								Cursor.Current = clOldCursor;
								clOldCursor = null;
							}
							MessageBox.Show(string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_ElementCannotBeAdded"), Element.GetLocalizedElementTypeName(m_clType)), ResourceFactory.ResFactory.ResourceManager.GetString("Message_AddChildError"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							break;
						}
					}
				}
				finally
				{
					if(clOldCursor != null)
					{
						Cursor.Current = clOldCursor;
					}
				}
			}

			/// <summary>
			/// For most commands, the undo support is implemented in the Element class. Override this method to return true if the command requires a ParentUndoUnit.
			/// </summary>
			/// <returns>true if a ParentUndoUnit is required.</returns>
			public override bool NeedsParentUndoUnit()
			{
				// Returns true; one run may add several children.
				return true;
			}

			#region Properties

			/// <summary>
			/// The parent.
			/// </summary>
			public Element Parent
			{
				get
				{
					return m_clParent;
				}
			}

			/// <summary>
			/// The type of the child.
			/// </summary>
			public Type Type
			{
				get
				{
					return m_clType;
				}
			}

			#endregion

			#region Data members

			private ElementTreeControl m_clControl;
			private Element m_clParent;
			private Type m_clType;
			private bool m_boPromptForNumber;
			private int m_sdwMaximumNumber;

			#endregion
		}

		#endregion

		#region DeleteElementCommand class

		/// <summary>
		/// Summary description for DeleteElementCommand.
		/// </summary>
		public class DeleteElementCommand : UICommand
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="clControl">The tree control.</param>
			/// <param name="clElement">The element to delete.</param>
			public DeleteElementCommand(ElementTreeControl clControl, Element clElement)
			{
				m_clControl = clControl;
				m_clElement = clElement;
			}

			/// <summary>
			/// Execute the command.
			/// </summary>
			/// <param name="owner">Owning window (used for dialogs).</param>
			public override void Execute(IWin32Window owner)
			{
				// Permission is checked again at run time, not only when the menu was built.
				if(m_clElement.Parent.CanDeleteChild(m_clElement))
				{
					m_clElement.Parent.DeleteChild(m_clElement);
				}
				else
				{
					MessageBox.Show(string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_ElementCannotBeDeleted"), Element.GetLocalizedElementTypeName(m_clElement.GetType())), ResourceFactory.ResFactory.ResourceManager.GetString("Message_DeleteChildError"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}

			/// <summary>
			/// For most commands, the undo support is implemented in the Element class. Override this method to return true if the command requires a ParentUndoUnit.
			/// </summary>
			/// <returns>true if a ParentUndoUnit is required.</returns>
			public override bool NeedsParentUndoUnit()
			{
				return true;
			}

			#region Data members

			private ElementTreeControl m_clControl;
			private Element m_clElement;

			#endregion
		}

		#endregion

		#region ImportCommand class

		/// <summary>
		/// Summary description for ImportCommand.
		/// </summary>
		public class ImportCommand : UICommand
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="clControl">The tree control.</param>
			/// <param name="clElement">The element to import into.</param>
			public ImportCommand(ElementTreeControl clControl, Element clElement)
			{
				m_clControl = clControl;
				m_clElement = clElement;
			}

			/// <summary>
			/// Execute the command.
			/// </summary>
			/// <param name="owner">Owning window (used for dialogs).</param>
			public override void Execute(IWin32Window owner)
			{
				// Imports into m_clElement; an element that takes no imported children ends the
				// command at once, as CanExecute reports.
				if(m_clElement == null || !m_clElement.CanImportChildren)
				{
					return;
				}

				Device clDevice = m_clElement.Root.Device;
				Element clImportRoot = m_clElement;

				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					// The folder last used is shared by import and export through the
					// ExportImportFolder setting.
					String strImportFolder = (String) GlobalUserSettings.Get("ExportImportFolder", typeof(String));
					if(strImportFolder != null)
					{
						dialog.InitialDirectory = strImportFolder;
					}					

					dialog.ShowHelp = false;
					
					dialog.Filter = ResourceFactory.ResFactory.ResourceManager.GetString("Filter_ImportFiles");					

					if (dialog.ShowDialog(m_clControl) == DialogResult.OK)
					{
						string pathFile = dialog.FileName;
						// A first analysis with all data options and no language selection reads
						// what the file holds before anything is asked.
						Device.ImportOptions opts = new Device.ImportOptions();
						opts.WithExternalGroupAddresses = true;
						opts.WithInternalGroupAddresses = true;
						opts.WithSlideshowImages = true;
						opts.ImportLanguages = null;
						Device.ImportInfo info = Device.Analyze(pathFile, opts);

						// A file from an older configuration version is imported only after the
						// user agrees.
						if (info.RelativeConfigVersion == Device.RelativeVersion.Older &&
							MessageBox.Show(ResourceFactory.ResFactory.ResourceManager.GetString("Message_RelativeConfigVersion_Older"),
							ResourceFactory.ResFactory.ResourceManager.GetString("Message_UserWarning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
						{
							return;
						}

						// The file's first language must equal the device's language 0; otherwise
						// the import ends with a message.
						if (info.ImportLanguageCodes[0] != clDevice.TextResourceManager.GetLanguageCode(0))
						{
							string strText = string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_DifferentPrimaryLanguage"),
								info.ImportLanguageCodes[0], info.ImportLanguageNames[0], clDevice.TextResourceManager.GetLanguageCode(0),
								clDevice.TextResourceManager.GetLanguageName(0));
							MessageBox.Show(strText, ResourceFactory.ResFactory.ResourceManager.GetString("Message_UserWarning"), MessageBoxButtons.OK);
							return;
						}

						// check if there is already a general element of the imported element type
						Element othElem = null;
						// A whole root can be imported after confirmation; it is later passed to
						// Import with no target element.
						if (info.ImportedRoot is Root)
						{
							if (MessageBox.Show(ResourceFactory.ResFactory.ResourceManager.GetString("Message_ImportRoot"), ResourceFactory.ResFactory.ResourceManager.GetString("Message_UserWarning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
							{
								return;
							}
						}
						else
						{
							// When the selected element cannot take the imported one, a root
							// redirects to the non-visual functions page if the type belongs
							// there; a navigation page is refused under the root even when
							// CanAddChild allows it.
							bool boCanImport = clImportRoot.CanAddChild(info.ImportedRoot);
							if (!boCanImport)
							{
								if(clImportRoot is Root && Array.IndexOf(((Root)clImportRoot).NonVisualFunctionsPage.PossibleChildTypes, info.ImportedRoot.GetType()) >= 0)
								{
									clImportRoot = ((Root)clImportRoot).NonVisualFunctionsPage;
									boCanImport = clImportRoot.CanAddChild(info.ImportedRoot);
								}
							}
							else if (clImportRoot is Root && info.ImportedRoot is NavigationPage)
							{
								boCanImport = false;
							}

							// Picks the message for a refused import; only the
							// one-existing-element case asks Yes or No, and each OK-only message
							// ends the command because OK is not Yes.
							if (!boCanImport)
							{
								string strMessage;
								MessageBoxButtons enButtons = MessageBoxButtons.OK;
								MessageBoxDefaultButton enDefaultButton = MessageBoxDefaultButton.Button1;
								MessageBoxIcon enIcon = MessageBoxIcon.Error;
								Type clImportedType = info.ImportedRoot.GetType();

								if (clImportRoot is Container && info.ImportedRoot is VisualElement)
								{
									strMessage = string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_CannotImportHereMaxCount"), 2, Element.GetLocalizedElementTypeName(typeof(VisualElement)));
								}
								else if (clImportRoot is Root && info.ImportedRoot is NavigationPage)
								{
									strMessage = string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_CannotImportHere"), Element.GetLocalizedElementTypeName(clImportedType), Element.GetLocalizedElementTypeName(clImportRoot.GetType()));
								}
								else if (Array.IndexOf(clImportRoot.PossibleChildTypes, clImportedType) >= 0 && clImportRoot.Children[clImportedType] != null)
								{
									// With exactly one element of the type already there, Yes
									// replaces it: othElem is deleted just before the import.
									int sdwExistingCount = clImportRoot.Children.GetCountOfType(clImportedType);
									if (sdwExistingCount == 1)
									{
										strMessage = string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_CannotImportHereMaxCount1"), Element.GetLocalizedElementTypeName(clImportedType));
										enButtons = MessageBoxButtons.YesNo;
										enDefaultButton = MessageBoxDefaultButton.Button2;
										enIcon = MessageBoxIcon.Warning;
										othElem = clImportRoot.Children[clImportedType];
									}
									else
									{
										strMessage = string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_CannotImportHereMaxCount"), sdwExistingCount, Element.GetLocalizedElementTypeName(clImportedType));
									}
								}
								else
								{
									strMessage = string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_CannotImportHere"), Element.GetLocalizedElementTypeName(clImportedType), Element.GetLocalizedElementTypeName(clImportRoot.GetType()));
								}

								if (MessageBox.Show(strMessage, ResourceFactory.ResFactory.ResourceManager.GetString("Message_UserWarning"), enButtons, enIcon, enDefaultButton) != DialogResult.Yes)
								{
									return;
								}
							}
						}

						// The dialog shows the imported element's image from the tree's image
						// list, indexed by its ImageIndex.
						int sdwImportElementImageIndex = info.ImportedRoot.ImageIndex;
						Image elementImage = m_clControl.ImageList.Images[sdwImportElementImageIndex];

						ExportImportDialog dlg = new ExportImportDialog(clDevice, info.ImportedRoot, info, elementImage);

						if (dlg.ShowDialog(m_clControl) == DialogResult.OK)
						{
							Cursor oldCursor = Cursor.Current;
							Cursor.Current = Cursors.WaitCursor;

							Device.ImportResult result2;
							try
							{
								// The dialog's choices replace the options of the first analysis
								// before the second one.
								opts.ImportLanguages = dlg.Languages;
								opts.WithExternalGroupAddresses = dlg.WithExternalGroupAddresses;
								opts.WithInternalGroupAddresses = dlg.WithInternalGroupAddresses;
								opts.WithSlideshowImages = dlg.WithSlideshowImages;

								// re-analyze file to get correct ImportedRootElementType
								info = Device.Analyze(pathFile, opts);

								// check import languages
								ArrayList noGoodDays = new ArrayList();
								string linesNewLanguages = "";
								// noGoodDays collects the indices of chosen file languages the
								// device lacks, and their names are joined with commas for the
								// question. Yes adds them to the device, No removes them from the
								// options, Cancel ends the import with the cursor restored by
								// finally.
								foreach (ushort iLang in opts.ImportLanguages)
								{
									string langCode = info.ImportLanguageCodes[iLang];
									if (clDevice.TextResourceManager.FindLanguage(langCode) < 0)
									{
										noGoodDays.Add(iLang);
										if (linesNewLanguages.Length > 0)
										{
											linesNewLanguages += ", ";
										}
										linesNewLanguages += info.ImportLanguageNames[iLang];
									}
								}
								if (noGoodDays.Count > 0)
								{
									string strText = string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_ImportNewLanguage"), linesNewLanguages);
									// The question uses the active form's title as its caption.
									DialogResult result = MessageBox.Show(strText, Form.ActiveForm.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
									if (result == DialogResult.Cancel)
									{
										return;
									}
									else if (result == DialogResult.Yes)
									{
										// import languages are already in opts
										foreach (ushort iLang in noGoodDays)
										{
											clDevice.TextResourceManager.AddLanguage(info.ImportLanguageCodes[iLang], info.ImportLanguageNames[iLang]);
										}
									}
									else
									{
										// remove missing languages from opts
										ArrayList reducedLanguages = new ArrayList();
										foreach (ushort i in opts.ImportLanguages)
										{
											if (noGoodDays.IndexOf(i) < 0)
											{
												reducedLanguages.Add(i);
											}
										}
										opts.ImportLanguages = (ushort[])reducedLanguages.ToArray(typeof(ushort));
									}
								}


								if (info.ImportedRoot is Root)
								{
									result2 = clDevice.Import(null, info, opts);
								}
								else
								{
									// When an element is replaced and undo is enabled, the delete
									// and the import share one ParentUndoUnit, closed with true on
									// success and with false before an exception is rethrown.
									UndoManager undoManager = m_clControl.Device.UndoManager;
									ParentUndoUnit undoUnit = null;

									try
									{
										// if there is already a general setup of this type, delete this general setup
										if (othElem != null)
										{
											if (undoManager != null && undoManager.Enabled)
											{
												undoUnit = new ParentUndoUnit(true, "");
												undoManager.Open(undoUnit);
											}
											clImportRoot.DeleteChild(othElem);
										}

										result2 = clDevice.Import(clImportRoot, info, opts);
										if (undoUnit != null)
										{
											undoManager.Close(undoUnit, true);
										}
									}
									catch (Exception)
									{
										if (undoUnit != null)
										{
											undoManager.Close(undoUnit, false);
										}
										throw;
									}
								}
							}
							finally
							{
								Cursor.Current = oldCursor;
							}
							// Errors are shown after the cursor is back; an import with errors
							// still refreshes the selection and stores the folder.
							if (result2.Errors.Length > 0)
							{
								ImportErrorDialog errorDialog = new ImportErrorDialog();
								errorDialog.Errors = result2.Errors;
								errorDialog.ShowDialog(m_clControl);
							}
							// Refresh selected element information
							// Don't know why this is necessary, but when not refreshing it the element inspector doesn't always display values
							// of the first selected element when the element is selected the first time.
							m_clControl.FireSelectionChanged(null);
							m_clControl.FireSelectionChanged(m_clControl.SelectedNode);

							// save last folder
							string dir = Path.GetDirectoryName(dialog.FileName);
							GlobalUserSettings.Set("ExportImportFolder", dir);
						}
					}
				}
			}

			/// <summary>
			/// Allowed to execute.
			/// </summary>
			public bool CanExecute
			{
				get
				{
					if(m_clElement == null)
					{
						return false;
					}
					return m_clElement.CanImportChildren;
				}
			}

			/// <summary>
			/// Update the state of the GUI element, e.g. disable it.
			/// </summary>
			/// <param name="clState"></param>
			public override void UpdateUIState(IUpdateUIState clState)
			{
				clState.Enable(CanExecute);
			}

			/// <summary>
			/// For most commands, the undo support is implemented in the Element class. Override this method to return true if the command requires a ParentUndoUnit.
			/// </summary>
			/// <returns>true if a ParentUndoUnit is required.</returns>
			public override bool NeedsParentUndoUnit()
			{
				// No ParentUndoUnit is requested; Execute opens its own when it replaces an
				// element.
				return false;
			}

			#region Data members

			private ElementTreeControl m_clControl;
			private Element m_clElement;

			#endregion
		}

		#endregion

		#region ExportCommand class

		/// <summary>
		/// Summary description for ExportCommand.
		/// </summary>
		public class ExportCommand : UICommand
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="clControl">The tree control.</param>
			/// <param name="clElement">The element to export.</param>
			/// <param name="clNode">The TreeNode</param>
			public ExportCommand(ElementTreeControl clControl, Element clElement, TreeNode clNode)
			{
				m_clControl = clControl;
				m_clElement = clElement;
				m_clNode = clNode;
			}

			/// <summary>
			/// Execute the command.
			/// </summary>
			/// <param name="owner">Owning window (used for dialogs).</param>
			public override void Execute(IWin32Window owner)
			{
				// The same conditions as CanExecute, checked again at run time.
				if(m_clElement == null || !m_clElement.CanExport)
				{
					return;
				}

				if(m_clElement is NonVisualFunctionsPage)
				{
					return;
				}

				// The pages group's menu also passes the root, together with the group node; this
				// check keeps root export to the top-level node.
				if(m_clElement is Root && m_clNode.Parent != null)
				{
					return;
				}

				Device clDevice = m_clElement.Root.Device;

				using(SaveFileDialog dialog = new SaveFileDialog())
				{
					String strExportFolder = (String) GlobalUserSettings.Get("ExportImportFolder", typeof(String));
					if(strExportFolder != null)
					{
						dialog.InitialDirectory = strExportFolder;
					}					

					dialog.ShowHelp = false;
					dialog.Filter = ResourceFactory.ResFactory.ResourceManager.GetString("Filter_ImportFiles");
					// The default file name is the node text with unsafe characters escaped;
					// Path.ChangeExtension replaces anything after the last dot, so "Page 1.5"
					// becomes "Page 1.tpf".
					String strNodeName = MakeValidBaseFileName(m_clNode.Text);
					dialog.FileName = Path.ChangeExtension(strNodeName, ".tpf");

					if(dialog.ShowDialog(m_clControl) == DialogResult.OK)
					{
						String strPathName = dialog.FileName;

						// Get the right image of the element which image should be exported as collection of Byte
						int sdwExportedElementImageIndex = m_clNode.ImageIndex;
						Image imElement = m_clControl.ImageList.Images[sdwExportedElementImageIndex];

						// this dialog decides which langages shoud be exported
						// and which settings of special data should be exported or not
						ExportImportDialog exportDialog = new ExportImportDialog(clDevice, m_clElement, imElement);

						if (exportDialog.ShowDialog(m_clControl) == DialogResult.OK)
						{
							Device.ExportOptions opts = new Device.ExportOptions();
							opts.WithExternalGroupAddresses = exportDialog.WithExternalGroupAddresses;
							opts.WithInternalGroupAddresses = exportDialog.WithInternalGroupAddresses;
							// Not all slideshow images are exported; the other choices come from
							// the dialog.
							opts.WithAllSlideshowImages = false;
							opts.ExportLanguages = exportDialog.Languages;

							Cursor clPrevCursor = Cursor.Current;
							Cursor.Current = Cursors.WaitCursor;

							try
							{
								clDevice.Export(m_clElement, strPathName, opts);
							}
							finally
							{
								Cursor.Current = clPrevCursor;
							}

							String strExportedFolder = Path.GetDirectoryName(dialog.FileName);
							GlobalUserSettings.Set("ExportImportFolder", strExportedFolder);
						}
					}
				}
			}

			/// <summary>
			/// Escapes each invalid path character and ':', '\', '/' and '%' as '%' followed by at
			/// least two uppercase hex digits of its code; escaping '%' too keeps the result
			/// unambiguous. Example: "A/B" becomes "A%2FB".
			/// </summary>
			private string MakeValidBaseFileName(String str)
			{
				StringBuilder result = new StringBuilder(str.Length);

				for (int i = 0; i < str.Length; i++)
				{
					char c = str[i];

					if (Array.IndexOf(Path.InvalidPathChars, c) >= 0 || 
						c == ':' || c == '\\' || c == '/' || c == '%')
					{
						result.AppendFormat("%{0:X2}", (int) c);
					}
					else 
					{
						result.Append(c);
					}
				}

				return result.ToString();
			}

			#region Properties

			/// <summary>
			/// Allow to execute.
			/// </summary>
			public bool CanExecute
			{
				get
				{
					// A null element, the non-visual functions page, and the root on any node but
					// the top one are excluded before the element is asked.
					if(m_clElement == null)
					{
						return false;
					}

					if(m_clElement is NonVisualFunctionsPage)
					{
						return false;
					}

					if(m_clElement is Root && m_clNode.Parent != null)
					{
						return false;
					}

					return m_clElement.CanExport;
				}
			}

			#endregion

			/// <summary>
			/// Update the state of the GUI element, e.g. disable it.
			/// </summary>
			/// <param name="clState"></param>
			public override void UpdateUIState(IUpdateUIState clState)
			{
				clState.Enable(CanExecute);
			}

			/// <summary>
			/// For most commands, the undo support is implemented in the Element class. Override this method to return true if the command requires a ParentUndoUnit.
			/// </summary>
			/// <returns>true if a ParentUndoUnit is required.</returns>
			public override bool NeedsParentUndoUnit()
			{
				return false;
			}

			#region Data members

			private ElementTreeControl m_clControl;
			private Element m_clElement;
			private TreeNode m_clNode;

			#endregion
		}

		#endregion
	}
}

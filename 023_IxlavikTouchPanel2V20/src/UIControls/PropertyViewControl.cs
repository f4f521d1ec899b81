/*
 * Shows the objects of a Device in a categorized, toolbar-less PropertyGrid, keeps that view
 * current and turns its error dialogs into shorter messages. The constructor builds a UIService
 * and a ServiceProvider and writes the provider into the grid's inner view by reflection, so the
 * view's dialogs reach UIService.ShowDialog, which rewrites the error text. Setting Device
 * subscribes to its change events, and each handler refreshes the grid only when the changed
 * object is the one shown. When the selected grid item changes, the control picks one of two
 * context menus by the property's types and raises SelectionChanged with the shown object and
 * property.
 */
using System;
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;

using Ixlavik.TouchPanel2V20.BusinessLogic;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// Owns two context menus that are swapped into ContextMenu by OnSelectedGridItemChanged: one
	/// resets a value, the other edits a link between a CommunicationObject and a GroupAddress.
	/// </summary>
	public class PropertyViewControl : PropertyGrid
	{        
		/// <summary>
		/// Carries the grid's SelectedObject and the PropertyDescriptor of the selected item;
		/// Property is null when no item, or an item without a descriptor, is selected.
		/// </summary>
		public class SelectionChangedEventArgs : EventArgs
		{
			private object                   m_clObject;
			private PropertyDescriptor       m_clProperty;

			public SelectionChangedEventArgs(object clObject, PropertyDescriptor clProperty)
			{
				m_clObject   = clObject;
				m_clProperty = clProperty;
			}

			public object Object
			{
				get
				{
					return m_clObject;
				}
			}
			
			public PropertyDescriptor Property
			{
				get
				{
					return m_clProperty;
				}
			}
		}
        
		public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs args);

        /// <summary>
        /// Backing delegate for the SelectionChanged event; it stays null until a handler is added,
        /// so callers test it before invoking.
        /// </summary>
        private SelectionChangedEventHandler          m_clSelectionChangedDelegate = null;

		/// <summary>
		/// Written into the grid view's private serviceProvider field by UpdateServiceProvider; it
		/// hands out m_clUIService.
		/// </summary>
		private IServiceProvider                      m_clServiceProvider          = null;
		private System.Windows.Forms.Design.IUIService m_clUIService                = null;
		private System.ComponentModel.IContainer components                         = null;
        /// <summary>
        /// The device whose change events are subscribed; swapped only through the Device property
        /// so handlers are never left on an old device.
        /// </summary>
        private Device                                m_clDevice                    = null;
        private ContextMenu                           m_clPropertyContextMenu       = null;
        private MenuItem                              m_clResetValueMenuItem        = null;
        private ContextMenu                           m_clAssociationContextMenu    = null;
        private MenuItem                              m_clDeleteAssociationMenuItem = null;
        private MenuItem                              m_clSetSendingAssociationMenuItem = null;
        /// <summary>
        /// Set when SelectedObject changes and cleared at the next grid item selection, so the
        /// collapse of GeneralSettings categories runs once per new object instead of on every
        /// click.
        /// </summary>
        private bool                                  m_boInitNewObject             = false;
        
		public PropertyViewControl()
		{		
			InitializeComponent();

			// Both objects keep a reference to this control and read its fields when called, so
			// m_clUIService only has to be assigned before the first GetService call.
			m_clServiceProvider = new ServiceProvider(this);
			m_clUIService       = new UIService(this);

            // Must follow the creation of m_clServiceProvider; called earlier it would write null
            // into the grid view.
            UpdateServiceProvider();

            m_boInitNewObject = false;

            // Menu for ordinary properties; its Reset item is enabled or disabled in
            // OnContextMenuPopup each time it opens.
            m_clPropertyContextMenu = new ContextMenu();
            m_clResetValueMenuItem  = new MenuItem(ResourceFactory.ResFactory.ResourceManager.GetString("ContextMenu_ResetValue"));
            m_clPropertyContextMenu.MenuItems.Add(m_clResetValueMenuItem);
            m_clPropertyContextMenu.Popup             += new EventHandler(OnContextMenuPopup);
            m_clResetValueMenuItem.Click              += new EventHandler(OnResetValue);

            // Menu for link properties; both menus share OnContextMenuPopup, which tells them
            // apart by the sender.
            m_clAssociationContextMenu         = new ContextMenu();
            m_clDeleteAssociationMenuItem      = new MenuItem(ResourceFactory.ResFactory.ResourceManager.GetString("ContextMenu_Delete"));
            m_clAssociationContextMenu.MenuItems.Add(m_clDeleteAssociationMenuItem);
            m_clSetSendingAssociationMenuItem  = new MenuItem(ResourceFactory.ResFactory.ResourceManager.GetString("ContextMenu_SetSending"));
            m_clAssociationContextMenu.MenuItems.Add(m_clSetSendingAssociationMenuItem);
            m_clAssociationContextMenu.Popup         += new EventHandler(OnContextMenuPopup);
            m_clDeleteAssociationMenuItem.Click      += new EventHandler(OnDeleteAssociation);
            m_clSetSendingAssociationMenuItem.Click  += new EventHandler(OnSetSendingAssociation);
		}
        
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Minimal context passed to type converters in GetAllEntriesAsText so they can see the
		/// instance and property; it has no container, offers no services and OnComponentChanging
		/// always reports false.
		/// </summary>
		private class TypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
		{
			private object m_clInstance            = null;
			private PropertyDescriptor m_clPropertyDescriptor = null;

			public TypeDescriptorContext(object clInstance, PropertyDescriptor clPropertyDescriptor)
			{
				m_clInstance            = clInstance;
				m_clPropertyDescriptor  = clPropertyDescriptor;
			}

			public void OnComponentChanged()
			{

			}

			public IContainer Container
			{
				get
				{
					return null;
				}
			}

			public bool OnComponentChanging()
			{
				return false;
			}

			public Object Instance
			{
				get
				{
					return m_clInstance;
				}
			}

			public PropertyDescriptor PropertyDescriptor
			{
				get
				{
					return m_clPropertyDescriptor;
				}
			}

			public Object GetService(Type serviceType)
			{
				return null;
			}
		}

        /// <summary>
        /// Answers only requests for IUIService, with the owning control's UIService; every other
        /// type yields null.
        /// </summary>
        private class ServiceProvider : IServiceProvider
        {
            private PropertyViewControl m_clPropertyView;

            public ServiceProvider(PropertyViewControl clPropertyView)
            {
                m_clPropertyView = clPropertyView;
            }

            public object GetService(Type serviceType)
            {
                if (serviceType == typeof(System.Windows.Forms.Design.IUIService))
                {
                    return m_clPropertyView.m_clUIService;
                }
                return null;
            }
        }

		/// <summary>
		/// Sends the messages and dialogs of the PropertyGrid to message boxes owned by the
		/// control's ParentForm. ShowDialog reshapes the grid's own error dialog; component editors
		/// and tool windows are reported as not available.
		/// </summary>
		private class UIService : System.Windows.Forms.Design.IUIService
		{
			private PropertyViewControl m_clPropertyView;
			/// <summary>
			/// Returned by Styles; nothing in this class adds entries, so callers see an empty
			/// dictionary.
			/// </summary>
			private Hashtable           m_clStyles;

			public UIService(PropertyViewControl clPropertyView)
			{
				m_clPropertyView = clPropertyView;
				m_clStyles       = new Hashtable();
			}

			/// <summary>
			/// Unlike the other ShowMessage overloads, this one passes the caller's buttons and an
			/// information icon.
			/// </summary>
			public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
			{
				return MessageBox.Show(m_clPropertyView.ParentForm, message, caption, buttons, MessageBoxIcon.Information);
			}

			void System.Windows.Forms.Design.IUIService.ShowMessage(string message, string caption)
			{
				MessageBox.Show(m_clPropertyView.ParentForm, message, caption);
			}

			void System.Windows.Forms.Design.IUIService.ShowMessage(string message)
			{
				MessageBox.Show(m_clPropertyView.ParentForm, message);
			}

			public bool ShowComponentEditor(object component, IWin32Window parent)
			{
				return false;
			}

            public IDictionary Styles
            {
                get
                {
                    return m_clStyles;
                }
            }

			/// <summary>
			/// Recognises the grid's error dialog by a type name ending in GridErrorDlg and shows a
			/// shorter message through ShowInvalidMessage; any other form is shown modally over
			/// ParentForm.
			/// </summary>
			public DialogResult ShowDialog(Form form)
			{
                if (form != null && form.GetType().Name.EndsWith("GridErrorDlg"))
                {
                    try
                    {
                        // The failing value belongs to the selected grid item; its property name
                        // is used to find and drop the trailing lines that name the property.
                        PropertyDescriptor clMainProperty    = m_clPropertyView.SelectedGridItem.PropertyDescriptor;

                        // Program bug fix or trick here ...
                        FieldInfo          fiField           = form.GetType().GetField("details", BindingFlags.Instance | BindingFlags.NonPublic);
                        // Reads the dialog's private details TextBox by reflection; if the field
                        // is absent, the exception is caught below and the dialog is shown
                        // unchanged.
                        TextBox            clDetailTextBox   = fiField.GetValue(form) as TextBox;

                        string             strMessage        = clDetailTextBox.Text;
                        // CRLF is first turned into LF so a split on LF gives one entry per line
                        // with no stray carriage returns.
                        string[]           strMessageLines   = strMessage.Replace("\r\n", "\n").Split('\n');
                        string             strPropertyName   = clMainProperty.Name;

                        // Drops the last two lines when the second-to-last names the property,
                        // e.g. lines A, B, "x Foo", "" for property Foo become "A\r\nB". For
                        // AddressForUser a line ending in Address counts too.
                        if (strMessageLines.Length >= 3 &&
                            (strMessageLines[strMessageLines.Length - 2].EndsWith(strPropertyName) ||
                             (strPropertyName == "AddressForUser" && strMessageLines[strMessageLines.Length - 2].EndsWith("Address"))))
                        {
                            strMessage = String.Join("\r\n", strMessageLines, 0, strMessageLines.Length - 2);
                        }
                        else if (strMessageLines.Length >= 2 &&
                                 (strMessageLines[strMessageLines.Length - 1].EndsWith(strPropertyName) ||
                                  (strPropertyName == "AddressForUser" && strMessageLines[strMessageLines.Length - 1].EndsWith("Address"))))
                        {
                            // Single-line variant, e.g. lines A and "x Foo" become just A.
                            strMessage = String.Join("\r\n", strMessageLines, 0, strMessageLines.Length - 1);
                        }
                        else if (strMessageLines.Length == 1)
                        {
                            // Only one-line messages naming one of these value types are rewritten
                            // into a range message; other single lines are kept as they are.
                            if (strMessage.Contains("Byte") ||
                                strMessage.Contains("UInt16") ||
                                strMessage.Contains("UInt32") ||
                                strMessage.Contains("Single") ||
                                strMessage.Contains("Double") ||
                                strMessage.Contains("TimeSpan"))
                            {
                                // The type label shown to the user is taken from the message text
                                // itself.
                                string strPropertyType;
                                if (strMessage.Contains("'"))
                                {
                                    // Text between the first and the last apostrophe is used, e.g.
                                    // "a 'Byte' b" gives Byte; with a single apostrophe everything
                                    // after it is kept.
                                    strPropertyType = strMessage.Substring(strMessage.IndexOf("'") + 1);
                                    if (strPropertyType.LastIndexOf("'") >= 0)
                                    {
                                        strPropertyType = strPropertyType.Substring(0, strPropertyType.LastIndexOf("'"));
                                    }
                                }
                                else if (strMessage.Contains(" "))
                                {
                                    // Without apostrophes the first word is used, e.g. "UInt16 x"
                                    // gives UInt16; a first word of TimeSpan or The becomes an
                                    // empty label.
                                    strPropertyType = strMessage.Substring(0, strMessage.IndexOf(" "));
                                    if (strPropertyType == "TimeSpan" ||
                                        strPropertyType == "The")
                                    {
                                        strPropertyType = "";
                                    }
                                }
                                else
                                {
                                    // No apostrophe and no space leaves no word to take, so a
                                    // question mark stands in as the label.
                                    strPropertyType = "?";
                                }

                                // A RangeAttribute found through ElementPropertyDescriptor sets
                                // the bounds; only without one do the built-in limits of the named
                                // type apply.
                                ElementPropertyDescriptor clElementProperty = new ElementPropertyDescriptor(clMainProperty);
                                RangeAttribute            clRange           = (RangeAttribute) clElementProperty.Attributes[typeof(RangeAttribute)];
                                if (clRange != null)
                                {
                                    // The resource string gets the type label as {0}, the minimum
                                    // as {1} and the maximum as {2}.
                                    strMessage = String.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_ValueOutOfRangeSettingPropertyRange"), strPropertyType, clRange.MinValue, clRange.MaxValue);
                                }
                                else if (strMessage.Contains("Byte"))
                                {
                                    // The Contains tests run in a fixed order, so a message naming
                                    // both Byte and a later type uses Byte's limits.
                                    strMessage = String.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_ValueOutOfRangeSettingPropertyRange"), strPropertyType, Byte.MinValue, Byte.MaxValue);
                                }
                                else if (strMessage.Contains("UInt16"))
                                {
                                    strMessage = String.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_ValueOutOfRangeSettingPropertyRange"), strPropertyType, UInt16.MinValue, UInt16.MaxValue);
                                }
                                else if (strMessage.Contains("UInt32"))
                                {
                                    strMessage = String.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_ValueOutOfRangeSettingPropertyRange"), strPropertyType, UInt32.MinValue, UInt32.MaxValue);
                                }
                                else if (strMessage.Contains("Single"))
                                {
                                    strMessage = String.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_ValueOutOfRangeSettingPropertyRange"), strPropertyType, Single.MinValue, Single.MaxValue);
                                }
                                else if (strMessage.Contains("Double"))
                                {
                                    strMessage = String.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_ValueOutOfRangeSettingPropertyRange"), strPropertyType, Double.MinValue, Double.MaxValue);
                                }
                                else if (strMessage.Contains("TimeSpan"))
                                {
                                    // Time values have no numeric range, so only the type label is
                                    // passed, to a separate resource string.
                                    strMessage = String.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_InvalidValueTime"), strPropertyType);
                                }
                            }
                        }

                        // An OperationAbortedException in the text means the change was aborted on
                        // purpose: no message is shown and OK is returned, the same result as
                        // Retry in ShowInvalidMessage.
                        if (strMessage.Contains("Ixlavik.TouchPanel2V20.BusinessLogic.OperationAbortedException"))
                        {
                            return DialogResult.OK;
                        }
                        else
                        {
                            return m_clPropertyView.ShowInvalidMessage(clMainProperty, strMessage);
                        }
                    }
                    catch (Exception)
                    {
                        /* Do nothing */
                    }
                }
                // Also reached when any step of the rewrite above throws, so the original dialog
                // is shown instead.
                return form.ShowDialog(m_clPropertyView.ParentForm);
			}

			public bool ShowToolWindow(Guid toolWindow)
			{
				return false;
			}

			public IWin32Window GetDialogOwnerWindow()
			{
				return m_clPropertyView.ParentForm;
			}

			public bool CanShowComponentEditor(object component)
			{
				return false;
			}

			/// <summary>
			/// Appends the exception's full ToString output, stack trace included, on a new line
			/// below the message.
			/// </summary>
			public void ShowError(Exception ex, string message)
			{
				MessageBox.Show(m_clPropertyView.ParentForm, message + Environment.NewLine + ex.ToString());
			}

			void System.Windows.Forms.Design.IUIService.ShowError(Exception ex)
			{
				MessageBox.Show(m_clPropertyView.ParentForm, ex.ToString());
			}

			void System.Windows.Forms.Design.IUIService.ShowError(string message)
			{
				MessageBox.Show(m_clPropertyView.ParentForm, message);
			}

			public void SetUIDirty() 
			{
            }
		}

		/// <summary>
		/// Fills the parent, sorts by category and hides the toolbar.
		/// </summary>
		private void InitializeComponent()
		{
			Dock         = DockStyle.Fill;
            PropertySort = PropertySort.Categorized;
			ToolbarVisible = false;
		}
               
		#region Public properties

        /// <summary>
        /// Setting a new device or null first unhooks every handler from the old one; setting the
        /// same device again unhooks and rehooks, so handlers are never added twice.
        /// </summary>
        public Device Device
        {
            get
            {
                return m_clDevice;
            }
            set
            {
                if (m_clDevice != null)
                {
                    m_clDevice.OnElementPropertyChanged                -= new Device.ElementPropertyChangedEventHandler(OnElementPropertyChanged);
                    m_clDevice.OnCommunicationObjectPropertyChanged    -= new Device.CommunicationObjectPropertyChangedEventHandler(OnCommunicationObjectPropertyChanged);
                    m_clDevice.OnGroupAddressPropertyChanged           -= new Device.GroupAddressPropertyChangedEventHandler(OnGroupAddressPropertyChanged);
                    m_clDevice.OnElementPropertyVisibilityChanged      -= new Device.ElementPropertyVisibilityChangedEventHandler(OnElementPropertyVisibilityChanged);
                    m_clDevice.OnRootReplaced                          -= new EventHandler(OnRootReplaced);
                    m_clDevice = null;
                }
                if (value != null)
                {
                    m_clDevice = value;
                    m_clDevice.OnElementPropertyChanged                += new Device.ElementPropertyChangedEventHandler(OnElementPropertyChanged);
                    m_clDevice.OnCommunicationObjectPropertyChanged    += new Device.CommunicationObjectPropertyChangedEventHandler(OnCommunicationObjectPropertyChanged);
                    m_clDevice.OnGroupAddressPropertyChanged           += new Device.GroupAddressPropertyChangedEventHandler(OnGroupAddressPropertyChanged);
                    m_clDevice.OnElementPropertyVisibilityChanged      += new Device.ElementPropertyVisibilityChangedEventHandler(OnElementPropertyVisibilityChanged);
                    m_clDevice.OnRootReplaced                          += new EventHandler(OnRootReplaced);
                }
            }
        }

		#endregion
        
		#region Public events

		/// <summary>
		/// Custom accessors combine handlers into m_clSelectionChangedDelegate; Synchronized locks
		/// on the instance so concurrent add and remove calls don't lose a handler.
		/// </summary>
		public event SelectionChangedEventHandler  SelectionChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_clSelectionChangedDelegate += value;
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_clSelectionChangedDelegate-= value;
			}
		}

		#endregion

        /// <summary>
        /// Runs as either menu opens and enables only the items that would change something for the
        /// selected item.
        /// </summary>
        private void OnContextMenuPopup(object sender, EventArgs args)
        {
            GridItem clItem = SelectedGridItem;
            PropertyDescriptor clDescriptor = (clItem != null) ? clItem.PropertyDescriptor : null;
            if (sender == m_clPropertyContextMenu)
            {
                if (clDescriptor != null)
                {
                    // A non-null DefaultValue enables Reset only if the current value differs from
                    // it, e.g. value 5 with default 5 stays disabled; otherwise the descriptor's
                    // own CanResetValue decides.
                    DefaultValueAttribute clDefaultValue = clDescriptor.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                    if (clDefaultValue != null && clDefaultValue.Value != null)
                    {
                        object obValue = clDescriptor.GetValue(SelectedObject);
                        m_clResetValueMenuItem.Enabled = !Object.Equals(obValue, clDefaultValue.Value);
                    }
                    else if (clDescriptor.CanResetValue(SelectedObject))
                    {
                        m_clResetValueMenuItem.Enabled = true;
                    }
                    else
                    {
                        m_clResetValueMenuItem.Enabled = false;
                    }
                }
                else
                {
                    m_clResetValueMenuItem.Enabled = false;
                }
            }
            else if (sender == m_clAssociationContextMenu)
            {
                // A link property is seen from either end: on a CommunicationObject its value is a
                // GroupAddress, on a GroupAddress its value is a CommunicationObject; the other
                // end is SelectedObject.
                object                clValue              = clDescriptor.GetValue(SelectedObject);
                CommunicationObject   clComObject          = null;
                GroupAddress          clGroupAddress       = null;
                if (clValue is GroupAddress)
                {
                    clComObject       = (CommunicationObject) SelectedObject;
                    clGroupAddress    = (GroupAddress) clValue;
                }
                else if (clValue is CommunicationObject)
                {
                    clComObject       = (CommunicationObject) clValue;
                    clGroupAddress    = (GroupAddress) SelectedObject;
                }
                m_clDeleteAssociationMenuItem.Enabled = (clGroupAddress != null && clComObject != null);
                // Set Sending needs the CommunicationObject to be the selected object, so it is
                // enabled only when the value is a GroupAddress.
                m_clSetSendingAssociationMenuItem.Enabled = (clValue is GroupAddress && clComObject != null);
            }
        }

        /// <summary>
        /// Uses the same rule as the Reset item's enabling: a non-null DefaultValue is written back
        /// with SetValue, otherwise ResetValue runs only if CanResetValue allows it; with nothing
        /// selected it returns at once.
        /// </summary>
        private void OnResetValue(object sender, EventArgs args)
        {
            GridItem clItem = SelectedGridItem;
            if (clItem == null)
            {
                return;
            }
            PropertyDescriptor clDescriptor = clItem.PropertyDescriptor;
            DefaultValueAttribute clDefaultValue = clDescriptor.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
            if (clDefaultValue != null && clDefaultValue.Value != null)
            {
                clDescriptor.SetValue(SelectedObject, clDefaultValue.Value);
            }
            else if (clDescriptor.CanResetValue(SelectedObject))
            {
                clDescriptor.ResetValue(SelectedObject);
            }
        }

        /// <summary>
        /// Works out both ends of the selected link as OnContextMenuPopup does and removes the
        /// GroupAddress from the CommunicationObject's list; a refresh then drops the row.
        /// </summary>
        private void OnDeleteAssociation(object sender, EventArgs args)
        {
            GridItem               clItem         = SelectedGridItem;
            PropertyDescriptor     clDescriptor   = clItem.PropertyDescriptor;
            object                 clValue        = clDescriptor.GetValue(SelectedObject);

            CommunicationObject    clComObject    = null;
            GroupAddress           clGroupAddress = null;

            if (clValue is GroupAddress)
            {
                clComObject     = (CommunicationObject) SelectedObject;
                clGroupAddress  = (GroupAddress) clValue;
            }
            else if (clValue is CommunicationObject)
            {
                clComObject     = (CommunicationObject) clValue;
                clGroupAddress  = (GroupAddress) SelectedObject;
            }

            if (clComObject != null && clGroupAddress != null)
            {
                clComObject.RemoveGroupAddress(clGroupAddress);
                Refresh();
            }
        }

        /// <summary>
        /// Moves the selected GroupAddress within the CommunicationObject's list by removing it and
        /// adding it back with the flag set to true; nothing happens when it is already at index 0
        /// of GroupAddresses.
        /// </summary>
        private void OnSetSendingAssociation(object sender, EventArgs args)
        {
            GridItem              clItem         = SelectedGridItem;
            PropertyDescriptor    clDescriptor   = clItem.PropertyDescriptor;
            object                clValue        = clDescriptor.GetValue(SelectedObject);

            CommunicationObject   clComObject    = null;
            GroupAddress          clGroupAddress = null;

            if (clValue is GroupAddress)
            {
                clComObject        = (CommunicationObject) SelectedObject;
                clGroupAddress     = (GroupAddress) clValue;
            }
            else if (clValue is CommunicationObject)
            {
                clComObject        = (CommunicationObject) clValue;
                clGroupAddress     = (GroupAddress) SelectedObject;
            }

            if (clComObject != null && clGroupAddress != null && !ReferenceEquals(clGroupAddress, clComObject.GroupAddresses[0]))
            {
                // The undo manager is found through the CommunicationObject's Parent, Root and
                // Device.
                UndoManager           clUndoManager  = clComObject.Parent.Root.Device.UndoManager;
                ParentUndoUnit        clUndoUnit     = null;
                // A ParentUndoUnit is opened only when an undo manager exists and is enabled;
                // otherwise the edit runs without undo tracking.
                if (clUndoManager != null && clUndoManager.Enabled)
                {
                    clUndoUnit     = new ParentUndoUnit(true);
                }

                // The unit is closed with true once the remove, add and refresh have succeeded; on
                // any exception it is closed with false and the exception is rethrown.
                try
                {
                    clComObject.RemoveGroupAddress(clGroupAddress);
                    clComObject.AddGroupAddress(clGroupAddress, true);
                    Refresh();
                    if (clUndoUnit != null)
                    {
                        clUndoManager.Close(clUndoUnit, true);
                    }
                }
                catch (Exception)
                {
                    if (clUndoUnit != null)
                    {
                        clUndoManager.Close(clUndoUnit, false);
                    }
                    throw;
                }
            }
        }
        
		/// <summary>
		/// Only marks the new object; the collapse of categories waits for
		/// OnSelectedGridItemChanged, when the grid items exist.
		/// </summary>
		protected override void OnSelectedObjectsChanged(EventArgs e)
		{
			base.OnSelectedObjectsChanged(e);
            m_boInitNewObject = true;
		}
        
        /// <summary>
        /// Runs the one-time setup for a new object, then picks the context menu for the selected
        /// property and raises SelectionChanged.
        /// </summary>
        protected override void OnSelectedGridItemChanged(SelectedGridItemChangedEventArgs e)
        {
            base.OnSelectedGridItemChanged(e);
            if (m_boInitNewObject && SelectedGridItem != null)
            {
                m_boInitNewObject = false;
                if (SelectedObject is GeneralSettings)
                {
                    // Walks up from the selected item to the root, whose children are the
                    // top-level categories.
                    GridItem clItem = SelectedGridItem;
                    while (clItem.Parent != null)
                    {
                        clItem = clItem.Parent;
                    }
                    // Counts only Category items: with snCount zero-based, the first nine keep
                    // their state and the tenth and later are collapsed.
                    int snCount = 0;
                    foreach (GridItem clItemTmp in clItem.GridItems)
                    {
                        if (clItemTmp.GridItemType == GridItemType.Category)
                        {
                            if (snCount >= 9)
                            {
                                clItemTmp.Expanded = false;
                            }
                            snCount++;
                        }
                    }
                }
            }
            PropertyDescriptor clProperty = null;
            if (SelectedGridItem != null)
            {
                clProperty = SelectedGridItem.PropertyDescriptor;
                if (clProperty != null)
                {
                    // A link between GroupAddress and CommunicationObject, in either direction,
                    // gets the association menu; any other property gets the Reset menu, and an
                    // item without a descriptor gets none.
                    if (clProperty.ComponentType == typeof(GroupAddress) && clProperty.PropertyType == typeof(CommunicationObject))
                    {
                        ContextMenu = m_clAssociationContextMenu;
                    }
                    else if (clProperty.ComponentType == typeof(CommunicationObject) && clProperty.PropertyType == typeof(GroupAddress))
                    {
                        ContextMenu = m_clAssociationContextMenu;
                    }
                    else
                    {
                        ContextMenu = m_clPropertyContextMenu;
                    }
                }
                else
                {
                    ContextMenu = null;
                }
            }
            else
            {
                ContextMenu = null;
            }

            // Raised after every grid item change, including when the item or its property is
            // null.
            if (m_clSelectionChangedDelegate != null)
            {
                m_clSelectionChangedDelegate(this, new SelectionChangedEventArgs(SelectedObject, clProperty));
            }
        }
                
        /// <summary>
        /// This and the next three handlers refresh only when the changed object is the one shown,
        /// compared by reference.
        /// </summary>
        private void OnElementPropertyChanged(object sender, Device.ElementPropertyChangedEventArgs args)
        {
            if (args.Element == SelectedObject)
            {
                Refresh();
            }
        }

        private void OnCommunicationObjectPropertyChanged(object sender, Device.CommunicationObjectPropertyChangedEventArgs args)
        {
            if (args.CommunicationObject == SelectedObject)
            {
                Refresh();
            }
        }
        
        private void OnGroupAddressPropertyChanged(object sender, Device.GroupAddressPropertyChangedEventArgs args)
        {
            if (args.GroupAddress == SelectedObject)
            {
                Refresh();
            }
        }
        
        private void OnElementPropertyVisibilityChanged(object sender, Device.ElementPropertyVisibilityChangedEventArgs args)
        {
            if (args.Element == SelectedObject)
            {
                Refresh();
            }
        }

        /// <summary>
        /// A replaced root can change whatever is shown, so the grid refreshes with no test.
        /// </summary>
        private void OnRootReplaced(object sender, EventArgs args)
        {
            Refresh();
        }

        /// <summary>
        /// Returns the grid's rows as text: a category gives "+ label" and a property gives label,
        /// tab, value, each ending in CRLF. Returns null if no child control's type name ends in
        /// PropertyGridView.
        /// </summary>
        public string GetAllEntriesAsText()
        {
            foreach (Control clControl in Controls)
            {
                if (clControl.GetType().Name.EndsWith("PropertyGridView"))
                {
                    // Reads the view's private allGridEntries field by reflection, which lists the
                    // rows the view holds.
                    GridItemCollection clGridItemCollection = (GridItemCollection) clControl.GetType().InvokeMember("allGridEntries", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, clControl, null);
                    StringBuilder      clBuffer  = new StringBuilder();
                    foreach (GridItem clItem in clGridItemCollection)
                    {
                        string strLabel      = clItem.Label;
                        // Leading zero-width spaces (U+200B) are removed so the label reads as
                        // shown.
                        strLabel             = strLabel.TrimStart('\u200B');

                        if (clItem.GridItemType == GridItemType.Category)
                        {
                            clBuffer.AppendFormat("+ {0}\r\n", strLabel);
                        }
                        else
                        {
                            PropertyDescriptor clPropertyDescriptor = clItem.PropertyDescriptor;
                            TypeConverter clConverter = clPropertyDescriptor.Converter;
                            string strValue;
                            if (clConverter != null)
                            {
                                // Converters get a context with the shown object and property and
                                // a null culture; without a converter that can produce a string
                                // the value's ToString is used.
                                if (clConverter.CanConvertTo(typeof(string)))
                                {
                                    ITypeDescriptorContext clContext = new TypeDescriptorContext(SelectedObject, clPropertyDescriptor);
                                    strValue = (string) clConverter.ConvertTo(clContext, null, clItem.Value, typeof(string));
                                }
                                else
                                {
                                    strValue = clItem.Value.ToString();
                                }
                            }
                            else
                            {
                                strValue = clItem.Value.ToString();
                            }
                            clBuffer.AppendFormat("{0}\t{1}\r\n", strLabel, strValue);
                        }
                    }

                    return clBuffer.ToString();
                }
            }

            return null;
        }

        /// <summary>
        /// Shows an error box with Retry and Cancel, Cancel as the default button; Retry maps to OK
        /// and anything else to Cancel, which is what the grid gets back from ShowDialog.
        /// </summary>
        private DialogResult ShowInvalidMessage(PropertyDescriptor clProperty, string strMessage)
        {
            DialogResult enDlgResult = MessageBox.Show(ParentForm, strMessage, ResourceFactory.ResFactory.ResourceManager.GetString("Message_InvalidPropertyValue"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);
            if (enDlgResult == DialogResult.Retry)
            {
                return DialogResult.OK;
            }
            else
            {
                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Gives the control's own service requests the same UIService as the grid view, and leaves
        /// other types to the base class.
        /// </summary>
        protected override object GetService(Type service)
        {
            if (service == typeof(System.Windows.Forms.Design.IUIService))
            {
                return m_clUIService;
            }
            return base.GetService(service);
        }
        
        /// <summary>
        /// Finds the child control whose type name ends in PropertyGridView and writes
        /// m_clServiceProvider into its private serviceProvider field, so that view asks
        /// ServiceProvider for its IUIService.
        /// </summary>
        private void UpdateServiceProvider()
        {
            try
            {
                FieldInfo clServiceProviderField;
                foreach (Control clControl in Controls)
                {// Program bug fix or trick here ...
                    if (clControl.GetType().Name.EndsWith("PropertyGridView"))
                    {
                        clServiceProviderField = clControl.GetType().GetField("serviceProvider", BindingFlags.NonPublic | BindingFlags.Instance);
                        clServiceProviderField.GetValue(clControl);
                        // Stops at the first matching view; a missing field throws and lands in
                        // the empty catch below, leaving the grid with its own provider.
                        clServiceProviderField.SetValue(clControl, m_clServiceProvider);
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Exception is occurring by changing the SelectedObject property value by program //
            }
        }
	}
}

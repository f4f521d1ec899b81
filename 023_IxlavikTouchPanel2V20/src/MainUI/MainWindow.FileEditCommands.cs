/*
 * Implements the File, Edit and Configuration menu commands of the main window as UICommand
 * subclasses. Each command keeps a reference back to the MainWindow and works through its device,
 * element tree, group address tree and dialogs. The command framework calls UpdateUIState to
 * enable an item or change its text, Execute to run it, and NeedsParentUndoUnit to ask whether the
 * action wants a parent undo unit. Most Edit commands act only when the element tree is the active
 * pane, and then on its selected element or node. The check and device-write commands also
 * implement ICheckResult: Execute resets the counters and an XML result document, then passes
 * itself to Device.Check, which calls ReportError for each finding; the findings are then shown in
 * a print preview dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Text;
using System.Resources;
using System.Runtime.InteropServices;

using ICSharpCode.SharpZipLib.Zip;
using Ixlavik.TouchPanel2V20.ResourceFactory;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.MainUI
{
	/// <summary>
	/// Main Window of TP2
	/// </summary>
	public partial class MainWindow : System.Windows.Forms.Form
	{
		private partial class FileExportCommand : UICommand
		{
			/// <summary>
			/// Hands the work to the element tree's own ExportCommand, passing both the selected
			/// element and the selected tree node. No checks are repeated here; the enabling rules
			/// are kept in UpdateUIState.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				Element clSelectedElement			= m_clMainWindow.m_clElementTree.SelectedElement;
				
				UIControls.ElementTreeControl.ExportCommand clCommand = new UIControls.ElementTreeControl.ExportCommand(m_clMainWindow.m_clElementTree, clSelectedElement, m_clMainWindow.m_clElementTree.SelectedNode);
				clCommand.Execute(owner);
			}
			
			/// <summary>
			/// Applies the checks in order and stops at the first one that disables the item. The
			/// element tree must be the active pane, an element must be selected, and it must not
			/// be the NonVisualFunctionsPage. A Root element is refused when its tree node has a
			/// parent node. Only when all of these pass does the element's own CanExport decide.
			/// </summary>
			public override void UpdateUIState(IUpdateUIState clState)
			{
				// When not active, element must be disabled
				if (m_clMainWindow.ActivePane != m_clMainWindow.m_clElementTree)
				{
					clState.Enable(false);
					return;
				}

				Element clSelectedElement = m_clMainWindow.m_clElementTree.SelectedElement;

				// No element selected ?
				if(clSelectedElement == null)
				{
					clState.Enable(false);
					return;
				}

				// Non Visual Functions ?
				if(clSelectedElement is NonVisualFunctionsPage)
				{
					clState.Enable(false);
					return;
				}

				// Top element ?
				if(clSelectedElement is Root && m_clMainWindow.m_clElementTree.SelectedNode.Parent != null)
				{
					clState.Enable(false);
					return;
				}

				clState.Enable(clSelectedElement.CanExport);
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}
		}

		private class FileSaveCommand : UICommand
		{
			private MainWindow m_clMainWindow;

			public FileSaveCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}

			/// <summary>
			/// Calls MainWindow.Save with false. FileExitCommand makes the same call when it is
			/// asked to save before closing.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				// Save device again
				m_clMainWindow.Save(false);
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}
		}

		/// <summary>
		/// One class serves both Print and Print Preview, and m_boPreview chooses between them.
		/// </summary>
		private class FilePrintCommand : UICommand
		{
			private MainWindow m_clMainWindow;
			private bool m_boPreview;

			public FilePrintCommand(MainWindow clMainWindow, bool boPreview)
			{
				m_clMainWindow = clMainWindow;
				m_boPreview = boPreview;
			}

			/// <summary>
			/// Turns the whole device into XML with GetAsXml and hands that document to the print
			/// preview dialog, using the device's StdText as the print title.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				// Get the XML document of the configuration
				XmlDocument clConfigurationDocument = m_clMainWindow.m_clDevice.GetAsXml();

				// Make print preview
				using(UIControls.PrintPreviewDialog clDialog = new UIControls.PrintPreviewDialog())
				{
					clDialog.Document = clConfigurationDocument;
					clDialog.PrintTitle = m_clMainWindow.m_clDevice.StdText;
					// With m_boPreview false the dialog is told to print and exit immediately;
					// with it true the dialog is shown as a preview.
					clDialog.PrintAndExitImmediately = !m_boPreview;
					clDialog.ShowDialog(owner);
				}
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}
		}

		private class FileExitCommand : UICommand
		{
			private MainWindow m_clMainWindow;
			private bool m_boSave;

			public FileExitCommand(MainWindow clMainWindow, bool boSave)
			{
				m_clMainWindow = clMainWindow;
				m_boSave = boSave;
			}

			/// <summary>
			/// When m_boSave is set, Save runs to completion before Close is called on the main
			/// window. With m_boSave false, Close runs directly.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				// Save first?
				if(m_boSave)
				{
					m_clMainWindow.Save(false);
				}

				// Close Main Window
				m_clMainWindow.Close();
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}
		}

		/// <summary>
		/// One class serves both Undo and Redo, chosen by m_boRedo, and both act on the device's
		/// UndoManager.
		/// </summary>
		private class EditUndoRedoCommand : UICommand
		{
			private MainWindow m_clMainWindow;
			private bool m_boRedo;

			public EditUndoRedoCommand(MainWindow clMainWindow, bool boRedo)
			{
				m_clMainWindow = clMainWindow;
				m_boRedo = boRedo;
			}

			public override void Execute(IWin32Window owner)
			{
				if(m_boRedo)
				{
					m_clMainWindow.m_clDevice.UndoManager.Redo();
				}else
				{
					m_clMainWindow.m_clDevice.UndoManager.Undo();
				}
			}
			
			/// <summary>
			/// Enables the item from CanUndo or CanRedo, then builds its text from the menu item's
			/// resource string plus the description of the unit that would be undone or redone.
			/// Example: with resource text "Undo" and a last undo unit described as "Delete", the
			/// item reads "Undo: Delete". With nothing to undo, or with an empty description, it
			/// stays "Undo".
			/// </summary>
			public override void UpdateUIState(IUpdateUIState clState)
			{
				// Resource manager
				ResourceManager clResManager = new ResourceManager(typeof(MainWindow));

				// Enable/Disable
				if(m_boRedo)
				{
					clState.Enable(m_clMainWindow.m_clDevice.UndoManager.CanRedo);
				}else
				{
					clState.Enable(m_clMainWindow.m_clDevice.UndoManager.CanUndo);
				}

				// Set text
				if(m_boRedo)
				{
					string strText = clResManager.GetString("m_clEditRedoMenuItem.Text");

					// LastRedoUnit is read only after CanRedo is true, so a description is
					// appended only when there is something to redo.
					if(m_clMainWindow.m_clDevice.UndoManager.CanRedo)
					{
						string strState = m_clMainWindow.m_clDevice.UndoManager.LastRedoUnit.Description;
						// A null or empty description leaves the plain text, with no colon suffix.
						if(strState != null && strState.Length > 0)
						{
							strText += ": " + strState;
						}
					}

					clState.SetText(strText);
				}else
				{
					string strText = clResManager.GetString("m_clEditUndoMenuItem.Text");

					// Same rule as the redo branch: LastUndoUnit is read only when CanUndo is
					// true.
					if(m_clMainWindow.m_clDevice.UndoManager.CanUndo)
					{
						string strState = m_clMainWindow.m_clDevice.UndoManager.LastUndoUnit.Description;
						if(strState != null && strState.Length > 0)
						{
							strText += ": " + strState;
						}
					}

					clState.SetText(strText);
				}
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}
		}

		private class EditCutCopyCommand : UICommand
		{
			private MainWindow m_clMainWindow;
			private bool m_boCut;

			public EditCutCopyCommand(MainWindow clMainWindow, bool boCut)
			{
				m_clMainWindow = clMainWindow;
				m_boCut = boCut;
			}

			/// <summary>
			/// Acts only on the element tree's selected element. In any other pane, or with nothing
			/// selected, it does nothing.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				// Element tree active?
				if(m_clMainWindow.ActivePane == m_clMainWindow.m_clElementTree)
				{
					// Get selected Element
					Element clSelectedElement = m_clMainWindow.m_clElementTree.SelectedElement;

					// Selected element can be cut or copied?
					if(clSelectedElement != null)
					{
						// Copy or cut
						DragDropEffects enEffect = m_boCut ? DragDropEffects.Move : DragDropEffects.Copy | DragDropEffects.Link;
						// A cut places the element on the clipboard with the Move effect; a copy
						// uses Copy combined with Link.
						clSelectedElement.CopyToClipboard(enEffect);

						// Set cut state?
						if(m_boCut)
						{
							// For a cut, this method removes nothing from the tree; it only marks
							// the selected tree node with the cut state.
							m_clMainWindow.m_clElementTree.SetCutState(m_clMainWindow.m_clElementTree.SelectedNode, true);
						}
					}
				}
			}

			/// <summary>
			/// Enabled only when the element tree is active and an element is selected. The
			/// element's CanCut or CanCopy then decides, depending on m_boCut.
			/// </summary>
			public override void UpdateUIState(IUpdateUIState clState)
			{
				// Element tree active?
				if(m_clMainWindow.ActivePane == m_clMainWindow.m_clElementTree)
				{
					// Get selected Element
					Element clSelectedElement = m_clMainWindow.m_clElementTree.SelectedElement;

					// Selected element can be cut/copied?
					if(clSelectedElement != null)
					{
						clState.Enable(m_boCut ? clSelectedElement.CanCut : clSelectedElement.CanCopy);
					}
					else
					{
						clState.Enable(false);
					}
				}
				else
				{
					// Disable Edit Cut/Copy menu
					clState.Enable(false);
				}
			}

			/// <summary>
			/// Only a cut asks for a parent undo unit; a copy returns false. Paste and delete below
			/// always return true, and every other command in this file returns false.
			/// </summary>
			public override bool NeedsParentUndoUnit()
			{
				return m_boCut;
			}
		}

		private class EditPasteCommand : UICommand
		{
			private MainWindow m_clMainWindow;

			public EditPasteCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}

			/// <summary>
			/// Pastes into the selected element of the active element tree through its
			/// PasteFromClipboard. Any other pane, or no selection, makes this a no-op.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				// Element tree active?
				if(m_clMainWindow.ActivePane == m_clMainWindow.m_clElementTree)
				{
					// Get selected Element
					Element clSelectedElement = m_clMainWindow.m_clElementTree.SelectedElement;

					// Selected element can be paste to?
					if(clSelectedElement != null)
					{
						clSelectedElement.PasteFromClipboard();
					}
				}
			}

			/// <summary>
			/// Uses the same conditions as Execute, and the selected element's CanPaste gives the
			/// final answer.
			/// </summary>
			public override void UpdateUIState(IUpdateUIState clState)
			{
				// Element tree active?
				if(m_clMainWindow.ActivePane == m_clMainWindow.m_clElementTree)
				{
					// Get selected Element
					Element clSelectedElement = m_clMainWindow.m_clElementTree.SelectedElement;

					// Selected element can be paste to?
					if(clSelectedElement != null)
					{
						// Enable/Disable Paste command
						clState.Enable(clSelectedElement.CanPaste);
					}
					else
					{
						// Disable Edit Paste menu
						clState.Enable(false);
					}
				}
				else
				{
					// Disable Edit Paste menu
					clState.Enable(false);
				}
			}

			public override bool NeedsParentUndoUnit()
			{
				return true;
			}
		}

		private class EditDeleteCommand : UICommand
		{
			private MainWindow m_clMainWindow;

			public EditDeleteCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}

			/// <summary>
			/// Unlike the other Edit commands, delete also works in the group address tree. Each
			/// pane's own delete command is created and run on that pane's selection, so the
			/// deletion logic itself is kept in the tree controls.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				// Element tree active?
				if(m_clMainWindow.ActivePane == m_clMainWindow.m_clElementTree)
				{
					// Get selected Element
					Element clSelectedElement = m_clMainWindow.m_clElementTree.SelectedElement;

					// Selected element can be deleted?
					if(clSelectedElement != null)
					{
						UIControls.ElementTreeControl.DeleteElementCommand clCommand = new UIControls.ElementTreeControl.DeleteElementCommand(m_clMainWindow.m_clElementTree, clSelectedElement);
						clCommand.Execute(owner);
					}
				}
				else if(m_clMainWindow.ActivePane == m_clMainWindow.m_clGroupAddressTree)
				{
					// Get selected group address
					GroupAddressBase clSelectedGroupAdress = m_clMainWindow.m_clGroupAddressTree.SelectedGroupAdress;

					// Selected group address can be deleted?
					if(clSelectedGroupAdress != null)
					{
						UIControls.GroupAddressTreeControl.DeleteGroupAddressCommand clCommand = new UIControls.GroupAddressTreeControl.DeleteGroupAddressCommand(m_clMainWindow.m_clGroupAddressTree, clSelectedGroupAdress);
						clCommand.Execute(owner);
					}
				}
			}

			/// <summary>
			/// In the element tree the item is enabled only when the selected element has a parent
			/// and that parent's CanDeleteChild allows it, so an element without a parent is never
			/// deletable from here. In the group address tree any selected group address enables
			/// it, with no further check.
			/// </summary>
			public override void UpdateUIState(IUpdateUIState clState)
			{
				// Element tree active?
				if(m_clMainWindow.ActivePane == m_clMainWindow.m_clElementTree)
				{
					// Get selected Element
					Element clSelectedElement = m_clMainWindow.m_clElementTree.SelectedElement;

					// Selected element can be deleted?
					if(clSelectedElement != null && clSelectedElement.Parent != null)
					{
						// Enable/Disable Delete command
						clState.Enable(clSelectedElement.Parent.CanDeleteChild(clSelectedElement));
					}
					else
					{
						// Disable Edit Delete menu
						clState.Enable(false);
					}
				}
				else if(m_clMainWindow.ActivePane == m_clMainWindow.m_clGroupAddressTree)
				{
					// Get selected group address
					GroupAddressBase clSelectedGroupAdress = m_clMainWindow.m_clGroupAddressTree.SelectedGroupAdress;

					// Selected group address can be deleted?
					if(clSelectedGroupAdress != null)
					{
						// Enable Delete command
						clState.Enable(true);
					}
					else
					{
						// Disable Edit Delete menu
						clState.Enable(false);
					}
				}
				else
				{
					// Disable Edit Delete menu
					clState.Enable(false);
				}
			}

			public override bool NeedsParentUndoUnit()
			{
				return true;
			}
		}

		private class EditFindCommand : UICommand
		{
			private MainWindow m_clMainWindow;

			public EditFindCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}

			/// <summary>
			/// The find dialog is created once and kept in MainWindow.m_clFindDialog. The Find
			/// handler is attached only at creation, so later invocations reuse the same dialog
			/// without subscribing the handler again. Setting Visible and calling Activate shows
			/// the dialog modeless, so the main window stays usable while it is open.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				if(m_clMainWindow.m_clFindDialog == null)
				{
					m_clMainWindow.m_clFindDialog = new FindDialog(m_clMainWindow);
					m_clMainWindow.m_clFindDialog.Find += m_clMainWindow.Find;
				}

				m_clMainWindow.m_clFindDialog.Visible = true;
				m_clMainWindow.m_clFindDialog.Activate();
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}
		}

		private class EditFindObjectCommand : UICommand
		{
			private MainWindow m_clMainWindow;
			/// <summary>
			/// Created on first use and reused on later invocations rather than rebuilt each time.
			/// </summary>
			private FindCommunicationObject m_clDialog;

			public EditFindObjectCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}

			/// <summary>
			/// On OK, the device image is refreshed first and the communication object is then
			/// looked up by the dialog's Internal flag and its object index, converted from ushort
			/// to Int16. If found, its node is selected in the element tree. If it is not found, a
			/// message is shown.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				// Initialize dialog
				if(m_clDialog == null)
				{
					m_clDialog = new FindCommunicationObject();
				}

				// Show dialog ?
				if(m_clDialog.ShowDialog(m_clMainWindow) == DialogResult.OK)
				{
					// Get object index
					ushort wObjectIndex = m_clDialog.ObjectIndex;

					// Get device
					Device	clDevice = m_clMainWindow.m_clDevice;

					// Make sure the image is up-to-date
					clDevice.LightweightImageUpdate();

					// Try to find communication object
					CommunicationObject clCommunicationObject = clDevice.Root.CommunicationObjectFromObjectIndex(m_clDialog.Internal, (Int16) wObjectIndex);

					if(clCommunicationObject != null)
					{
						// Get tree node									
						TreeNode clNode = m_clMainWindow.m_clElementTree.FindTreeNode(clCommunicationObject);

						// If the object exists but has no node in the tree, the selection stays
						// unchanged and no message is shown.
						if(clNode != null)
						{
							// Select node
							m_clMainWindow.m_clElementTree.SelectedNode = clNode;
						}
					}else
					{
						// Communication object could not be found
						MessageBox.Show(
							owner,
							ResFactory.ResourceManager.GetString("Message_CommunicationObjectNotFound")
							);
					}
				}
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}
		}

		private class ConfigurationTextResourceEditorCommand : UICommand
		{
			private MainWindow m_clMainWindow;

			public ConfigurationTextResourceEditorCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}

			/// <summary>
			/// Opens the text resource editor for the current device as a modal dialog owned by the
			/// main window.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				// Create Text Resource Editor
				TextResourceEditor clTextResEditor	= new TextResourceEditor(m_clMainWindow.m_clDevice);

				// Show text resource editor
				clTextResEditor.ShowDialog(m_clMainWindow);
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}
		}

		/// <summary>
		/// One class can serve several image resource menu items. The PropertyInfo names the Device
		/// property that holds the ImageResourceManager to edit.
		/// </summary>
		private class ConfigurationImageResourceEditorCommand : UICommand
		{
			private MainWindow m_clMainWindow;
			private Device m_clDevice;
			private PropertyInfo m_clProperty;

			public ConfigurationImageResourceEditorCommand(MainWindow clMainWindow, Device clDevice, PropertyInfo clProperty)
			{
				m_clMainWindow = clMainWindow;
				m_clDevice = clDevice;
				m_clProperty = clProperty;
			}

			/// <summary>
			/// Reads the manager by reflection from m_clDevice through m_clProperty, then opens the
			/// editor on the main window's device. The third constructor argument is false only for
			/// the property named SlideshowImgResourceManager and true for every other property.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				// Get Image resource manager
				ImageResourceManager clManager	= (ImageResourceManager) m_clProperty.GetValue(m_clDevice, null);

				// Create window
				ImageResourceEditor clEditor	= new ImageResourceEditor(m_clMainWindow.m_clDevice, clManager,m_clProperty.Name!= "SlideshowImgResourceManager");
				clEditor.ShowDialog(owner);
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}
		}

		private class ConfigurationPasswordCommand : UICommand
		{
			private MainWindow m_clMainWindow;

			public ConfigurationPasswordCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}

			/// <summary>
			/// When the device's StandByMode is NoStandBy, the user is warned first, and Cancel
			/// returns before the dialog is created. Because the &amp;&amp; short-circuits, the
			/// warning box appears only in the NoStandBy case. With any other standby mode, or
			/// after OK, the password protection dialog opens.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				// Make sure Standby mode is enabled
				if(	m_clMainWindow.m_clDevice.Root.GeneralSettings.StandByMode == StandByMode.NoStandBy &&
					System.Windows.Forms.MessageBox.Show(
						owner,
						ResFactory.ResourceManager.GetString("Message_StandByWarning"),
						ResFactory.ResourceManager.GetString("Message_UserWarning"),
				MessageBoxButtons.OKCancel) == DialogResult.Cancel)
				{
					// Cancel
					return;
				}
				
				// Create dialog
				PasswordProtectionMatrix clDialog	= new PasswordProtectionMatrix(m_clMainWindow.m_clDevice);
				
				// Show dialog
				clDialog.ShowDialog(m_clMainWindow);
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}
		}

		

		/// <summary>
		/// Runs the device check on demand and reports the result. Because it is its own
		/// ICheckResult, the counters and the result document are instance state that holds meaning
		/// only while Execute runs.
		/// </summary>
		private class ConfigurationCheckCommand : UICommand, ICheckResult
		{
			private MainWindow m_clMainWindow;
			/// <summary>
			/// Count of reported findings by severity, reset at the start of every Execute.
			/// Findings of any other severity are written to the document but counted in neither
			/// field.
			/// </summary>
			private uint m_dwErrors;
			private uint m_dwWarnings;

			/// <summary>
			/// Result document with a tp2-check root element. ReportError appends to it, so it must
			/// exist before Device.Check runs; it is set back to null once the results have been
			/// shown.
			/// </summary>
			private XmlDocument m_clResultDocument;
			private XmlElement m_clResultRoot;

			public ConfigurationCheckCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}

			public override void Execute(IWin32Window owner)
			{
				// The wait cursor covers only the check itself. The finally block restores the
				// previous cursor even if Check throws, before any message box or preview appears.
				Cursor clOriginalCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;

				try
				{
					// Initialize variables
					m_dwErrors = 0;
					m_dwWarnings = 0;

					// Create XML document
					m_clResultDocument = new XmlDocument();
					m_clResultRoot = m_clResultDocument.CreateElement("tp2-check");
					m_clResultDocument.AppendChild(m_clResultRoot);

					// Check device configuration
					m_clMainWindow.m_clDevice.Check(this, Device.CheckOptions.Default);
				}
				finally
				{
					if(clOriginalCursor != null)
					{
						Cursor.Current = clOriginalCursor;
					}
				}				

				// Have we found errors?

				if(m_dwErrors == 0 && m_dwWarnings == 0)
				{					
					// Show message
					MessageBox.Show(
						owner,
						ResFactory.ResourceManager.GetString("Message_CheckNoErors"),
						ResFactory.ResourceManager.GetString("Message_ConfigurationCheck"),
						MessageBoxButtons.OK);
				}else
				{
					// Show messages via print preview
					using(UIControls.PrintPreviewDialog clDialog = new UIControls.PrintPreviewDialog())
					{
						// Findings are shown by handing the XML result document to the print
						// preview dialog, and the window title doubles as the print title.
						clDialog.Document = m_clResultDocument;
						clDialog.Text = ResFactory.ResourceManager.GetString("Message_ConfigurationCheck");
						clDialog.PrintTitle = clDialog.Text;
						
						clDialog.ShowDialog(m_clMainWindow);
					}
				}

				// Clear error variables
				m_clResultDocument = null;
				m_clResultRoot = null;
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}

			#region ICheckResult Members

			/// <summary>
			/// Called back by Device.Check once per finding. An Error raises m_dwErrors and a
			/// Warning raises m_dwWarnings. Every severity then gets an error element with a
			/// severity attribute holding the enum name and the message as its text. Example: a
			/// Warning with text "X" adds one element with severity "Warning" and text "X", and
			/// m_dwWarnings goes from 0 to 1.
			/// </summary>
			public void ReportError(CheckSeverity enSeverity, object clWhere, string strError)
			{
				if(enSeverity == CheckSeverity.Error)
				{
					m_dwErrors++;
				}else if(enSeverity == CheckSeverity.Warning)
				{
					m_dwWarnings++;
				}

				// Add error element
				XmlElement clError = m_clResultDocument.CreateElement("error");

				// Set attribute severity
				clError.SetAttribute("severity", enSeverity.ToString());
				clError.InnerText = strError;

				m_clResultRoot.AppendChild(clError);
			}

			#endregion
		}		

		/// <summary>
		/// Writes the device image either to a folder the user picks or, through a temporary
		/// folder, to an FTP server, as chosen by m_boUseFtp.
		/// </summary>
		private class DeviceWriteCommand : UICommand, ICheckResult
		{
			private MainWindow m_clMainWindow;
			private bool m_boUseFtp;

			private uint m_dwErrors;
			private uint m_dwWarnings;

			private XmlDocument m_clResultDocument;
			private XmlElement m_clResultRoot;

			public DeviceWriteCommand(MainWindow clMainWindow, bool boUseFtp)
			{
				m_clMainWindow = clMainWindow;
				m_boUseFtp = boUseFtp;
			}

			/// <summary>
			/// Only the FTP variant is ever disabled here, by the EnableFTPTransfer general
			/// setting; the folder variant makes no Enable call.
			/// </summary>
			public override void UpdateUIState(IUpdateUIState clState)
			{
				// Should command be disabled?
				if(m_boUseFtp)
				{
					clState.Enable(m_clMainWindow.m_clDevice.Root.GeneralSettings.EnableFTPTransfer);
				}
			}

			/// <summary>
			/// Steps, in order: check the configuration, confirm any firmware update, choose the
			/// target directory, confirm and empty a non-empty directory, create the image under a
			/// progress dialog, upload it for FTP, and remove the temporary directory for FTP.
			/// </summary>
			public override void Execute(IWin32Window owner)
			{
				// Initialize variables
				m_dwErrors = 0;
				m_dwWarnings = 0;

				// Create XML document
				m_clResultDocument = new XmlDocument();
				m_clResultRoot = m_clResultDocument.CreateElement("tp2-check");
				m_clResultDocument.AppendChild(m_clResultRoot);

				// Check device configuration
				m_clMainWindow.m_clDevice.Check(this, Device.CheckOptions.Default);

				// Have we found errors?
				if(m_dwErrors != 0 || m_dwWarnings != 0)
				{
					// Show messages via print preview
					using(UIControls.PrintPreviewDialog clPreviewDialog = new UIControls.PrintPreviewDialog())
					{
						// Warnings block writing just as errors do. Any finding shows the report
						// and returns before a file is touched or a directory is chosen.
						clPreviewDialog.Document = m_clResultDocument;
						clPreviewDialog.Text = ResFactory.ResourceManager.GetString("Message_ConfigurationCheck");
						clPreviewDialog.PrintTitle = clPreviewDialog.Text;
						
						clPreviewDialog.ShowDialog(m_clMainWindow);
					}

					// Clear error variables
					m_clResultDocument = null;
					m_clResultRoot = null;

					return;
				}

				// Clear error variables
				m_clResultDocument = null;
				m_clResultRoot = null;

				// After writing the configuration to TRIM mode, the device will automatically reset. -> The user has to be informed.
				if(m_clMainWindow.m_clDevice.IncludeFirmwareUpdate)
				{
					string strMessage = ResFactory.ResourceManager.GetString("Message_IncludeFirmwareUpdate");

					// The default button is No. Any answer other than Yes clears
					// IncludeFirmwareUpdate on the device, so the choice stays on the device after
					// this command ends.
					if(MessageBox.Show(owner, strMessage, m_clMainWindow.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
					{
						// Don't include exe file
						m_clMainWindow.m_clDevice.IncludeFirmwareUpdate = false;
					}
				}

				// Where should files be written to?
				string strPath = null;

				// FTP writes into a new directory under the system temp path, named by a GUID in N
				// format (32 hex digits, no hyphens). The finally block below removes it again.
				if(m_boUseFtp)
				{
					// Create temporary directory
					string strTempDir		= Guid.NewGuid().ToString("N");
					strPath					= Path.Combine(Path.GetTempPath(), strTempDir);
				}
				else
				{
					// Query target directory
					FolderBrowserDialog clFolderDialog = new FolderBrowserDialog();
					clFolderDialog.ShowNewFolderButton = true;

					// Select last used sub directory
					string strLastUsedSubDir	= (string) GlobalUserSettings.Get("DeviceImageFolder", typeof(string));

					if(strLastUsedSubDir != null)
					{
						clFolderDialog.SelectedPath	= strLastUsedSubDir;
					}

					// Make sure, we don't select the root directory
					while(clFolderDialog.ShowDialog(m_clMainWindow) == DialogResult.OK)
					{
						// The folder dialog is shown again until the user picks a folder that is
						// not a drive root, or cancels. A selection equal to its own path root,
						// such as C:\, is rejected with an error message. Cancel leaves strPath
						// null, and the command returns.
						string strRoot = Path.GetPathRoot(clFolderDialog.SelectedPath);

						if(strRoot == clFolderDialog.SelectedPath)
						{
							// Root directory, can't be root directory
							string strMessage = string.Format(ResFactory.ResourceManager.GetString("Message_TargetDirectoryIsRoot"), clFolderDialog.SelectedPath);
							MessageBox.Show(owner, strMessage, m_clMainWindow.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						else
						{
							// Use selected directory
							strPath = clFolderDialog.SelectedPath;
							break;
						}
					}

					// Clicked OK ?
					if(strPath == null)
					{
						return;
					}
				}

				// Remove all files and subdirectories, if directory already exists
				bool boDirectoryAlreadyExists = false;

				// A directory counts as already existing only if it holds files or subdirectories;
				// an empty existing directory is reused without a prompt. Only folder targets are
				// asked for confirmation, and Cancel returns before anything is deleted. The
				// deletion itself happens later, inside the progress block.
				if(Directory.Exists(strPath))
				{
					if(Directory.GetFiles(strPath, "*.*").Length > 0 || Directory.GetDirectories(strPath, "*.*").Length > 0)
					{
						// directory is not empty
						boDirectoryAlreadyExists = true;

						// Warn user
						if(!m_boUseFtp)
						{
							string strMessage = string.Format(ResFactory.ResourceManager.GetString("Message_DeleteTargetDirectory"), strPath);

							if(MessageBox.Show(
								owner,
								strMessage,
								m_clMainWindow.Text,
								MessageBoxButtons.OKCancel,
								MessageBoxIcon.Warning,
								MessageBoxDefaultButton.Button2) != DialogResult.OK)
							{
								// Cancel
								return;
							}
						}
					}
				}

				// Covers both the new temporary FTP directory and a user folder that was picked
				// but does not yet exist.
				if(!Directory.Exists(strPath))
				{
					Directory.CreateDirectory(strPath);
				}

				// Save sub directory for next time
				if(!m_boUseFtp)
				{
					// Save current sub directory
					GlobalUserSettings.Set("DeviceImageFolder", strPath);
				}

				// Create dialog
				ProgressDialog clDialog = new ProgressDialog();
				try
				{
					// Setup dialog
					clDialog.Title = ResFactory.ResourceManager.GetString(m_boUseFtp ? "Title_WritingViaFtp" : "Title_WritingToMedium");
					clDialog.Animation = ProgressAnimation.FileCopy;
					clDialog.ShowImmediately = true;
					// The progress dialog is started before the cursor changes. It is passed to
					// CreateImage and WriteConfiguration so that both can report progress through
					// it.
					clDialog.Start(m_clMainWindow);		

					// Change cursor to wait cursor...
					Cursor	clOriginalCursor = m_clMainWindow.Cursor;
					m_clMainWindow.Cursor = Cursors.WaitCursor;
					// OperationAbortedException ends the work silently. Any other exception is
					// shown as a message and not rethrown. In every case the finally block stops
					// the dialog and restores the cursor, and for FTP it also deletes the
					// temporary directory.
					try
					{
						// Cleanup directory, if it already existed
						if(boDirectoryAlreadyExists)
						{
							// Delete all files in the root directory
							foreach(string strCurrentFile in Directory.GetFiles(strPath, "*.*"))
							{
								// Only the contents are removed, never strPath itself, so the
								// chosen directory is still there for CreateImage.
								File.Delete(strCurrentFile);
							}

							// Recursively delete all directories
							foreach(string strCurrentDirectory in Directory.GetDirectories(strPath, "*.*"))
							{
								Device.RecursiveDeleteDirectory(strCurrentDirectory);
							}
						}

						// Create image of configuration
						m_clMainWindow.m_clDevice.CreateImage(strPath, m_boUseFtp, true, clDialog);

						// Write with FTP ?
						if(m_boUseFtp)
						{	
							//Werte ueber Eigenschaftsfenster lesen
							FtpServer	clFtpServer		= m_clMainWindow.m_clDevice.Root.GeneralSettings.FtpServer;
							// The server comes from the device's general settings, while the proxy
							// comes from the per-user GlobalUserSettings.
							FtpServer	clFtpProxy		= GlobalUserSettings.FtpProxy;

							// Make FTP upload
							using(FtpAccess clFtpAccess = new FtpAccess(clFtpServer, clFtpProxy))
							{	
								// Write with FTP
								clFtpAccess.WriteConfiguration(strPath, clDialog);	
							}
						}
					}
					catch(OperationAbortedException)
					{
						// Stop progress dialog
						clDialog.Stop();

						// Restore cursor
						m_clMainWindow.Cursor = clOriginalCursor;
					}
					catch(Exception clException)
					{
						// Stop progress dialog
						clDialog.Stop();

						// Restore cursor
						m_clMainWindow.Cursor = clOriginalCursor;
					
						// Show exception
						MessageBox.Show(owner, clException.Message, m_clMainWindow.Text);
					}
					finally
					{
						// Delete image directory
						if(m_boUseFtp)
						{
							// For FTP the temporary image directory is removed whether the write
							// succeeded, was aborted or failed. Folder targets keep the written
							// image.
							Device.RecursiveDeleteDirectory(strPath);
						}

						// Hide progress dialog
						clDialog.Stop();

						// Restore cursor
						m_clMainWindow.Cursor = clOriginalCursor;
					}
				}
				finally
				{
					// Disposes the progress dialog through IDisposable even if an exception
					// escapes the inner try.
					if(clDialog != null)
					{
						((IDisposable) clDialog).Dispose();
					}
				}
			}

			public override bool NeedsParentUndoUnit()
			{
				return false;
			}

			#region ICheckResult Members

			/// <summary>
			/// Same reporting as in ConfigurationCheckCommand: counts errors and warnings, and
			/// appends an error element for every severity to the document that Execute created
			/// just before the check.
			/// </summary>
			public void ReportError(CheckSeverity enSeverity, object clWhere, string strError)
			{
				if(enSeverity == CheckSeverity.Error)
				{
					m_dwErrors++;
				}else if(enSeverity == CheckSeverity.Warning)
				{
					m_dwWarnings++;
				}
				
				// Add error element
				XmlElement clError = m_clResultDocument.CreateElement("error");

				// Set attribute severity
				clError.SetAttribute("severity", enSeverity.ToString());
				clError.InnerText = strError;

				m_clResultRoot.AppendChild(clError);
			}

			#endregion
		}

		


		private partial class DeviceReadCommand : UICommand
		{
			private MainWindow m_clMainWindow;
			private bool m_boUseFtp;

			public DeviceReadCommand(MainWindow clMainWindow, bool boUseFtp)
			{
				m_clMainWindow = clMainWindow;
				m_boUseFtp = boUseFtp;
			}

			/// <summary>
			/// As with the write command, only the FTP read variant is gated by EnableFTPTransfer;
			/// the other variant makes no Enable call here.
			/// </summary>
			public override void UpdateUIState(IUpdateUIState clState)
			{
				// Should command be disabled?
				if(m_boUseFtp)
				{
					clState.Enable(m_clMainWindow.m_clDevice.Root.GeneralSettings.EnableFTPTransfer);
				}
			}
		}
	}
}

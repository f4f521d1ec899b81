using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.ResourceFactory;
using Ixlavik.TouchPanel2V20.UIControls;
using SHDocVw;

namespace Ixlavik.TouchPanel2V20.MainUI
{
	public partial class MainWindow : System.Windows.Forms.Form
	{
		private void ElementTreeSelectionChanged(object clSender,
								  ElementTreeControl.SelectionChangedEventArgs clArgs)
		{
			m_clPropertyGrid.SelectedObject = clArgs.Object;
		}

		private void GroupAddressTreeSelectionChanged(object clSender,
								   GroupAddressTreeControl.SelectionChangedEventArgs clArgs)
		{
			m_clPropertyGrid.SelectedObject = clArgs.GroupAddress;
		}

		private void Find(object sender, FindDialog.FindEventArgs args)
		{
			TreeViewEx clTree;
			System.Windows.Forms.TreeNode clNodeStart = null;
			Control clActivePane = ActivePane;

			// Searching starts after the selected node of the focused tree. With any other pane
			// focused the element tree is searched from its beginning.
			if (clActivePane == m_clElementTree)
			{
				clTree = m_clElementTree;
				clNodeStart = m_clElementTree.SelectedNode;
			}
			else if (clActivePane == m_clGroupAddressTree)
			{
				clTree = m_clGroupAddressTree;
				clNodeStart = m_clGroupAddressTree.SelectedNode;
			}
			else
			{
				clTree = m_clElementTree;
				clNodeStart = null;
			}

			TreeNode clFoundNode = clTree.Find(clNodeStart, args);
			// switch over to other tree if nothing found yet
			if (clFoundNode == null)
			{
				if (clTree == m_clElementTree)
				{
					clTree = m_clGroupAddressTree;
				}
				else
				{
					clTree = m_clElementTree;
				}
				// The second tree is always searched from its start, and focus only moves to it
				// when it holds a match, so a failed search leaves the current pane active.
				clFoundNode = clTree.Find(null, args);
				if (clFoundNode != null)
				{
					ActivePane = clTree;
				}
			}
			if (clFoundNode != null)
			{
				clTree.SelectedNode = clFoundNode;
				clFoundNode.EnsureVisible();
			}
		}

		public void PreviewSelectionChanged(object sender,
										PreviewProxy.SelectionChangedEventArgs e)
		{
			if (e.PageRef != null && !e.PageRef.IsEmpty)
			{
				Page clPage = m_clDevice.Root.GetPage(e.PageRef);
				m_clElementTree.SetSelectedPageAndElement(clPage, e.Element);
			}
		}

		// The control (or one of its children) which has the input focus
		private Control ActivePane
		{
			get
			{
				Control clActive = ActiveControl;

				// Climbs out of Splitter containers so that the returned control can be compared
				// directly with the tree and grid fields; stops at a direct child of the form.
				while (clActive != null && clActive.Parent != (Control)this && clActive.Parent is Splitter)
				{
					clActive = clActive.Parent;
				}

				return clActive;
			}

			set
			{
				ActiveControl = value;
			}
		}

		public static bool PromptPrimaryLanguage(
												Device clDevice,
												IWin32Window clOwnerWnd
												)
		{
			AddLanguageDialog clDialog = null;

			// A device counts as new when it has exactly one language and that language has no
			// code yet; any other device skips the prompt and returns true.
			if (clDevice.TextResourceManager.LanguageCount == 1
				&& clDevice.TextResourceManager.GetLanguageCode(0).Length == 0)
			{
				// new device, prompt for primary language
				try
				{
					clDialog = new AddLanguageDialog();
					clDialog.LanguageDialogStyle = LanguageDialogStyle.PrimaryLanguageSelection;
					ArrayList clLanguages = new ArrayList();
					// get list of languages from directories under the application
					string sPath = Assembly.GetExecutingAssembly().CodeBase;
					// CodeBase is a URI; dropping the eight-character scheme prefix leaves a plain
					// local path for GetDirectoryName.
					if (sPath.StartsWith("file:///"))
					{
						// remove URL header
						sPath = sPath.Substring(8);
					}
					sPath = System.IO.Path.GetDirectoryName(sPath);

					// Each two-character subdirectory next to the executable is offered as a
					// language; its directory name is used as the language code.
					string[] asDirectories = Directory.GetDirectories(sPath, "??");
					foreach (string sLanguageCode in asDirectories)
					{
						clLanguages.Add(System.IO.Path.GetFileName(sLanguageCode));
					}

					clDialog.IncludeLanguages(clLanguages);

					// Without an owner the dialog would have no taskbar entry, leaving it hard to
					// find while the main window is not yet shown.
					if (clOwnerWnd == null)
					{
						clDialog.ShowInTaskbar = true;
					}
					if (clDialog.ShowDialog(clOwnerWnd) == DialogResult.OK)
					{
						clDevice.TextResourceManager.SetLanguageCode(0, clDialog.LanguageCode);
						clDevice.TextResourceManager.SetLanguageName(0, clDialog.LanguageName);
					}
					else
					{
						// Cancelling returns false and leaves the language code empty, so the
						// caller aborts loading.
						return false;
					}
				}
				finally
				{
					if (clDialog != null)
					{
						clDialog.Dispose();
					}
				}
			}
			return true;
		}

		public void UpdateAfterDisplayLanguageChange()
		{
			m_clPropertyGrid.Refresh();
		}

		private void OnLoad(object sender, System.EventArgs e)
		{
			// Registered first so that exceptions raised during the rest of loading are already
			// routed to OnUIThreadException.
			System.Windows.Forms.Application.ThreadException
									+= new ThreadExceptionEventHandler(OnUIThreadException);

			if (m_clDevice == null)
			{
				// m_boEmergencyExit makes the closing handler skip the save prompt, since there is
				// no usable device to save.
				DialogResult = DialogResult.Abort;
				m_boEmergencyExit = true;
				Close();
				return;
			}

			if (!PromptPrimaryLanguage(m_clDevice, null))
			{
				DialogResult = DialogResult.Abort;
				m_boEmergencyExit = true;
				Close();
				return;
			}

			// Initialize texts of new device
			if (m_clDevice.InitFirstTime)
			{
				m_clDevice.Root.GeneralSettings.InitializeAllTexts();
				// set the system text indicator
				m_clDevice.TextResourceManager.SetSystemTextMark();
			}

			// All pages and elements of device have to have (language neutral) captions
			// Needed for display in tree view.
			// Initialize them explicitly here - needed for documents from versions < 2.0.130
			GetAllCaptions(m_clDevice.Root);

			// Initialize Undo Manager
			if (m_clDevice.UndoManager != null)
			{
				m_clDevice.UndoManager.Clear();
				m_clDevice.UndoManager.Enabled = true;
			}

			System.Windows.Forms.Application.Idle += new EventHandler(OnIdle);

			// Handle deletion of associations initiated by Device object.
			m_clDevice.PreDeleteAssociations += new Device.PreDeleteAssociationsEventHandler(this.PreDeleteAssociations);


			// Place initial focus to Element Tree view
			ActiveControl = m_clElementTree;

			m_sdwSplitterVerticalRatio
							  = (int)GlobalUserSettings.Get("Splitter", 0);
			if (m_sdwSplitterVerticalRatio == 0)
			{
				if (ClientRectangle.Width != 0)
				{
					m_sdwSplitterVerticalRatio
								= 1000 * m_clSplitterVertical.SplitPosition / ClientRectangle.Width;
				}
			}
			m_sdwSplitterHorizontalLeftRatio
							  = (int)GlobalUserSettings.Get("SplitterL", 0);
			if (m_sdwSplitterHorizontalLeftRatio == 0)
			{
				if (m_clPanelLeft.ClientRectangle.Height != 0)
				{
					m_sdwSplitterHorizontalLeftRatio
								= 1000 * m_clSplitterHorizontalLeft.SplitPosition / m_clPanelLeft.ClientRectangle.Height;
				}
			}
			// Unlike the other two splitters, the right one is stored as an absolute pixel
			// position, not a ratio, so it does not scale with the window height.
			m_sdwSplitterHorizontalRight
							  = (int)GlobalUserSettings.Get("SplitterR", 0);

			int nWidthSaved = (int)GlobalUserSettings.Get("Width", 0);
			int nHeightSaved = (int)GlobalUserSettings.Get("Height", 0);
			// The saved size is only applied when it is larger than the designer size in either
			// direction; a smaller saved size is ignored, so the window never shrinks below its
			// initial size.
			if (nWidthSaved > Width || nHeightSaved > Height)
			{
				// viewable area is bigger than the one in form's initial settings
				nWidthSaved = Math.Max(nWidthSaved, Width);
				nHeightSaved = Math.Max(nHeightSaved, Height);
				// restrict to screen size
				Screen clScreen = Screen.FromControl(this);
				// Clamped to the working area, so a size saved on a larger screen still fits. The
				// window is then shifted left or up by the overhang, e.g. Right 1300 on a
				// 1280-wide area moves Left back by 20.
				nWidthSaved = Math.Min(nWidthSaved, clScreen.WorkingArea.Width);
				nHeightSaved = Math.Min(nHeightSaved, clScreen.WorkingArea.Height);

				Width = nWidthSaved;
				Height = nHeightSaved;
				if (Right > clScreen.WorkingArea.Width)
				{
					Left = Left - (Right - clScreen.WorkingArea.Width);
				}
				if (Bottom > clScreen.WorkingArea.Height)
				{
					Top = Top - (Bottom - clScreen.WorkingArea.Height);
				}
			}

			// position window
			int nLeft = (int)GlobalUserSettings.Get("Left", -1);
			int nTop = (int)GlobalUserSettings.Get("Top", -1);
			if (nLeft >= 0 && nTop >= 0)
			{
				Screen clScreen = Screen.FromControl(this);
				// Each coordinate is applied separately and only if the whole window then stays
				// inside the working area; otherwise the default position is kept for that axis.
				if (nLeft + Width < clScreen.WorkingArea.Width)
				{
					Left = nLeft;
				}
				if (nTop + Height < clScreen.WorkingArea.Height)
				{
					Top = nTop;
				}
			}

			// maximize window
			bool boMaximized = ((int)GlobalUserSettings.Get("Maximized", 0) != 0);
			this.WindowState = boMaximized ? FormWindowState.Maximized : FormWindowState.Normal;

			if (m_sdwSplitterVerticalRatio != 0)
			{
				// Ratios are stored in thousandths of the client size, so a ratio of 250 on a
				// 1200-pixel-wide client gives a split position of 300. Zero means no ratio is
				// known and leaves the designer position in place.
				m_clSplitterVertical.SplitPosition = m_sdwSplitterVerticalRatio * ClientRectangle.Width / 1000;
			}
			if (m_sdwSplitterHorizontalLeftRatio != 0)
			{
				m_clSplitterHorizontalLeft.SplitPosition = m_sdwSplitterHorizontalLeftRatio * m_clPanelLeft.ClientRectangle.Height / 1000;
			}
			if (m_sdwSplitterHorizontalRight != 0)
			{
				m_clSplitterHorizontalRight.SplitPosition = m_sdwSplitterHorizontalRight;
			}

			// Splitter and resize handlers ignore all events until here, so layout events raised
			// while the form is being built and positioned cannot replace the restored ratios.
			m_boAllowSplitterHandling = true;

			if ((int)GlobalUserSettings.Get("ResMonVisible", 0) != 0)
			{
				// show it later from OnIdle
				// must be done here otherwise modal dialog
				m_boShowResMonOnIdle = true;
			}

			if ((int)GlobalUserSettings.Get("PreviewVisible", 0) != 0)
			{
				// show it later from OnIdle
				// must be done here otherwise modal dialog
				m_boShowPreviewOnIdle = true;
			}

		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (m_clFindDialog != null)
			{
				m_clFindDialog.Close();
			}
			base.OnClosing (e);
		}

		/// <summary>
		/// Walks the whole element tree depth-first and initializes only captions that are null, so
		/// existing captions are kept.
		/// </summary>
		private void GetAllCaptions(Element clElement)
		{
			TextRef clTextRef = clElement.Caption;
			if (clTextRef == null)
			{
				clElement.InitializeCaption();
			}

			foreach (Element clChild in clElement.Children)
			{
				GetAllCaptions(clChild);
			}
		}

		private void OnActivated(object sender, System.EventArgs e)
		{
			Control clActive = ActiveControl;
			if (clActive == null)
			{
				clActive = m_clElementTree;
			}
			ActiveControl = clActive;
			clActive.Focus();
		}

		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!m_boEmergencyExit)
			{
				// normal exit

				if (!Save(true))
				{
					// abort exit
					e.Cancel = true;
				}
			}

			m_sdwSplitterHorizontalRight
									= m_clSplitterHorizontalRight.SplitPosition;

			GlobalUserSettings.Set("Splitter", m_sdwSplitterVerticalRatio);
			GlobalUserSettings.Set("SplitterL", m_sdwSplitterHorizontalLeftRatio);
			GlobalUserSettings.Set("SplitterR", m_sdwSplitterHorizontalRight);

			GlobalUserSettings.Set("Maximized", (this.WindowState == FormWindowState.Maximized) ? 1 : 0);
			if (this.WindowState == FormWindowState.Normal)
			{
				// not saving size of maximized form
				GlobalUserSettings.Set("Left", Left);
				GlobalUserSettings.Set("Top", Top);
				GlobalUserSettings.Set("Width", Width);
				GlobalUserSettings.Set("Height", Height);
			}

			if (m_clResourceMonitor != null && m_clResourceMonitor.Visible)
			{
				GlobalUserSettings.Set("ResMonVisible", 1);
				m_clResourceMonitor.SaveAppearance();
			}
			else
			{
				GlobalUserSettings.Set("ResMonVisible", 0);
			}

			if (m_clPreviewProxy != null && m_clPreviewProxy.Visible)
			{
				GlobalUserSettings.Set("PreviewVisible", 1);
				m_clPreviewProxy.SaveAppearance();
			}
			else
			{
				GlobalUserSettings.Set("PreviewVisible", 0);
			}
		}

		private void SplitterVerticalMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			if (m_boAllowSplitterHandling)
			{
				if (ClientRectangle.Width != 0)
				{
					m_sdwSplitterVerticalRatio
								= 1000 * m_clSplitterVertical.SplitPosition / ClientRectangle.Width;
				}
			}
		}

		private void SplitterHorizontalLeftMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			if (m_boAllowSplitterHandling)
			{
				if (m_clPanelLeft.ClientRectangle.Height != 0)
				{
					m_sdwSplitterHorizontalLeftRatio = 1000 * m_clSplitterHorizontalLeft.SplitPosition / m_clPanelLeft.ClientRectangle.Height;
				}
			}
		}

		private void FormResize(object sender, System.EventArgs e)
		{
			if (m_boAllowSplitterHandling)
			{
				// Cleared while the splitters are repositioned so that the SplitterMoved handlers
				// do not recompute and overwrite the stored ratios from positions that are still
				// being set, which would make the ratios drift with rounding on every resize.
				m_boAllowSplitterHandling = false;
				try
				{
					if (m_sdwSplitterVerticalRatio != 0)
					{
						m_clSplitterVertical.SplitPosition = m_sdwSplitterVerticalRatio * ClientRectangle.Width / 1000;
					}
					if (m_sdwSplitterHorizontalLeftRatio != 0)
					{
						m_clSplitterHorizontalLeft.SplitPosition = m_sdwSplitterHorizontalLeftRatio * m_clPanelLeft.ClientRectangle.Height / 1000;
					}
				}
					// Absolutely needed so that this variable is reset in case of exception
				finally
				{
					m_boAllowSplitterHandling = true;
				}
			}
		}

		// returns: 
		// false: User chose cancel, don't do anything
		// true: User chose save or not, save activity needs to be done
		private bool Save(bool boPromptIfModified)
		{
			bool boReturn = true;
			bool boSaveIt = true;

			if (boPromptIfModified)
			{
				// initialized to false, so that Save(false) does not prompt
				boSaveIt = false;

				if (m_clDevice.Modified)
				{
					switch (System.Windows.Forms.MessageBox.Show(this, ResFactory.ResourceManager.GetString("Message_PromptSave"), Text,
						MessageBoxButtons.YesNoCancel))
					{
						case DialogResult.Cancel:
							boReturn = false;
							break;
						case DialogResult.Yes:
							boSaveIt = true;
							break;
						case DialogResult.No:
							boSaveIt = false;
							break;
					}

				}
			}

			if (boSaveIt)
			{
				// Check whether the number of application communication objects exceeds the maximum number.
				MemoryUsage stMemUsage = m_clDevice.GetMemoryUsage(true);
				// Checked before writing anything; when the limit is exceeded nothing is saved and
				// false is returned, which also cancels closing.
				if (stMemUsage.UsedExternalCommunicationObjects
						> stMemUsage.MaxExternalCommunicationObjects)
				{
					string sMsg = string.Format (ResFactory.ResourceManager.GetString("Message_SaveTooManyObjects"), stMemUsage.UsedExternalCommunicationObjects);
					MessageBox.Show (this, sMsg, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				IDevicePersistence clPersistence = m_clDevice.Persistence;
				if (clPersistence != null)
				{
					// Reset before saving so that any nonzero count afterwards comes from this
					// save alone.
					clPersistence.TextConversionLosses = 0;
					try
					{
						clPersistence.SaveDeviceData(m_clDevice);
					}
					catch (Exception ex)
					{
						string sMsg = ex.Message;
						if (ex is DevicePersistenceException && ((DevicePersistenceException)ex).ExceptionReason == DevicePersistenceException.Reason.CreatingAssociationsFailed)
						{
							sMsg = ResFactory.ResourceManager.GetString ("Message_CreatingAssociationsFailed");
						}
						MessageBox.Show (this, sMsg, MessageBoxCaption, 
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}

					if (clPersistence.TextConversionLosses != 0)
					{
						string sMsg = ResFactory.ResourceManager.GetString("Message_TextConversionLosses");
						MessageBox.Show (this, sMsg, MessageBoxCaption,
							MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}

				// Only reached when SaveDeviceData did not throw, so undo history and the modified
				// flag are kept after a failed save.
				m_clDevice.UndoManager.Clear();
				m_clDevice.Modified = false;
			}
			return boReturn;
		}

		// The title of the program

		public string MessageBoxCaption
		{
			get
			{
				string message_caption;
				message_caption = ResourceFactory.ResFactory.ResourceManager.GetString("Message_TouchPanel2");
				// For these manufacturer IDs the product name in the caption is replaced.
				if (m_clDevice.ManufacturerID == 12 ||
					m_clDevice.ManufacturerID == 100 )
				{
					message_caption = message_caption.Replace("Touch Panel 2","Touch Panel 7");
				}
				return message_caption;					
			}
		}

		private void OnClosed(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Application.Idle -= new System.EventHandler(OnIdle);
			if (m_clDevice != null)
			{
				m_clDevice.PreDeleteAssociations -= new Device.PreDeleteAssociationsEventHandler(this.PreDeleteAssociations);
			}
			System.Windows.Forms.Application.ThreadException
									-= new ThreadExceptionEventHandler(OnUIThreadException);

			if (m_clPreviewProxy != null)
			{
				((IDisposable)m_clPreviewProxy).Dispose();
			}

			// Empty the clipboard if it contains application data from this instance.
			// Otherwise the next instance of the application could interrupt a paste
			// operation and present an elaborate question.
			IDataObject clData = Clipboard.GetDataObject();
			// Only clipboard content holding this application's element format is replaced; other
			// clipboard data is left alone.
			if (clData != null && clData.GetDataPresent("TouchPanel2.Element"))
			{
				DataObject clDataEmpty = new DataObject();
				Clipboard.SetDataObject(clDataEmpty);
			}
		}

		// Handler for idle state
		private void OnIdle(object sender, EventArgs e)
		{
			if (m_clDevice != null)
			{
				// check if "Show Resource Monitor later" flag is set
				if (m_boShowResMonOnIdle)
				{
					// Cleared before showing so the monitor is opened only once, even if showing
					// it raises further idle events.
					m_boShowResMonOnIdle = false;
					ViewResourceMonitorCommand cmd = new ViewResourceMonitorCommand (this, ViewResourceMonitorCommand.Method.Show);
					cmd.Execute(this);
					// must be done here otherwise Resource Monitor shows up
					// behind the Touch Panel program window, as it does not always
					// happen automatically.
					Activate();
				}

				MemoryUsage stNewMemoryUsage = m_clDevice.GetMemoryUsage(false);
				// Repaints and updates the monitor only when the usage actually changed, since
				// idle fires very often.
				if (!stNewMemoryUsage.Equals(m_stMemoryUsage))
				{
					m_stMemoryUsage = stNewMemoryUsage;
					// memory usage has changed - repaint status bar
					m_clStatusBar.Invalidate();
					// and update Resource Monitor window if shown
					try
					{
						if (m_clResourceMonitor != null && m_clResourceMonitor.Visible)
						{
							m_clResourceMonitor.Update(m_stMemoryUsage);
						}
					}
					catch (System.ObjectDisposedException)
					{
						m_clResourceMonitor = null;
					}
				}

				// check if "Show Preview later" flag is set
				if (m_boShowPreviewOnIdle)
				{
					m_boShowPreviewOnIdle = false;
					if (m_clPreviewProxy == null || !m_clPreviewProxy.Visible)
					{
						// open preview window only if not already shown
						ViewPreviewCommand cmd = new ViewPreviewCommand (this);
						cmd.Execute (this);
						// must be done here otherwise Preview window shows up
						// behind the Touch Panel program window, as it does not always
						// happen automatically.
						Activate();
					}
				}

				if (m_clPreviewProxy != null && m_clPreviewProxy.Visible
					&& m_dwLastPreviewImageVersion != m_clDevice.ImageVersion)
				{
					// update preview image

					// check validity of the whole configuration
					Device.CheckResultsCountOnly clCheckResults
						= new Device.CheckResultsCountOnly();
					m_clDevice.Check(clCheckResults, Device.CheckOptions.Preview);
					// A configuration with errors is never sent to the preview; the preview is
					// hidden and the check window shown instead.
					if (clCheckResults.Errors > 0)
					{
						// no changes to preview
						// close preview window
						m_clPreviewProxy.Hide();
						MessageBox.Show(this, ResFactory.ResourceManager.GetString("Message_ClosePreviewOnError"), MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
						// show configuration check window
						ConfigurationCheckCommand cmd = new ConfigurationCheckCommand(this);
						cmd.Execute(this);
					}
					else
					{
						// create cab file
						string sCabFilePath = m_clPreviewProxy.BeginCreateNewImage();
						try
						{
							m_dwLastPreviewImageVersion = m_clDevice.CreateImage(sCabFilePath, false, false);
							m_clPreviewProxy.EndCreateNewImage(true, true);
						}
						catch(System.Exception)
						{
							m_clPreviewProxy.EndCreateNewImage(false, false);
							throw;
						}
					}
				}

				// check selection in application
				if (m_clPreviewProxy != null && m_clPreviewProxy.Visible)
				{
					Page clPage = null;
					int sdwElement = -1;
					m_clElementTree.GetSelectedPageAndElement(out clPage, out sdwElement);
					PageRef clPageRef;
					// With no selected page an empty PageRef is used, which still differs from a
					// real page and so clears the preview selection.
					clPageRef = clPage != null ? clPage.PageID : new PageRef();
					// Updating only on change keeps the preview from being re-sent the same
					// selection on every idle event.
					if (clPageRef != m_clLastPreviewPage || sdwElement != m_sdwLastPreviewElement)
					{
						// Note that here always a channel 0 is assumed in case of a logic button. This is okay
						// for preview.
						// show element in preview
						m_clPreviewProxy.Show(clPageRef, (short)sdwElement, 0);
						m_clLastPreviewPage = clPageRef;
						m_sdwLastPreviewElement = sdwElement;
					}
				}
			}

			if (m_clContextHelpView != null && m_clContextHelpView.Visible)
			{
				Control clActive = ActivePane;
				// A null topic is passed for the group address tree and for selections that do not
				// map to a help page.
				string sObject = null;
				if (clActive == m_clGroupAddressTree)
				{
					// do nothing, as URL points directly to the Online Help Topic
				}
				else if (clActive == m_clElementTree)
				{
					if (m_clElementTree.SelectedNode != null)
					{
						object o = m_clElementTree.SelectedNode.Tag;
						if (o is Element)
						{
							// treat non-playable instance like device
							if (o is NonVisualFunctionsPage)
							{
								o = m_clDevice.Root;
							}
							sObject = "parameters_objects/" + o.GetType().Name + "/" + o.GetType().Name;
						}
						else if (o is CommunicationObject)
						{
							CommunicationObject clObj = (CommunicationObject)o;
							sObject = "parameters_objects/" + clObj.Parent.GetType().Name
								+ "/Obj_" + clObj.Parent.GetType().Name + "_" + clObj.Name;
						}
					}
				}
				else if (clActive == m_clPropertyGrid)
				{
					object o = m_clPropertyGrid.SelectedObject;
					if (o is Element)
					{
						if (o is NonVisualFunctionsPage)
						{
							o = m_clDevice.Root;
						}
						if (m_clPropertyGrid.SelectedGridItem != null
							&& m_clPropertyGrid.SelectedGridItem.PropertyDescriptor != null)
						{
							// Help topics follow the pattern parameters_objects/Type/Type_Property
							// when a property is selected in the grid.
							sObject = "parameters_objects/" + o.GetType().Name + "/" + o.GetType().Name + "_" + m_clPropertyGrid.SelectedGridItem.PropertyDescriptor.Name;
						}
						else
						{
							// no offset found - search for element page
							sObject = "parameters_objects/" + o.GetType().Name + "/" + o.GetType().Name;
						}
					}
					else if (o is CommunicationObject)
					{
						CommunicationObject clObj = (CommunicationObject)o;
						sObject = "parameters_objects/" + clObj.Parent.GetType().Name + "/Obj_" + clObj.Parent.GetType().Name + "_" + clObj.Name;
					}
				}
				m_clContextHelpView.ShowHelpTopic(sObject);

				m_clContextHelpView.Enabled = true;
			}

			// update tool bar and status bar since this spot was experimentally
			// found to happen when everything is idle, e.g. after mouse click.
			m_clUICommandManager.UpdateToolBarUIState (m_clToolBar.Buttons, true);
			m_clUICommandManager.UpdateStatusBarUIState (m_clStatusBar.Panels, false);

			// In case our element tree is in "cut" state and we no longer have valid cut data in the clipboard,
			// it is time to clear the element's "cut" state.

			if (m_clElementTree.AnyItemInCutState && Element.ClipboardContainsCutData == null)
			{
				m_clElementTree.ClearAllCutStates();
			}
		}

		private void OnUIThreadException(object sender, ThreadExceptionEventArgs e)
		{
			if (e.Exception is OperationAbortedException)
			{
				// Ignore this exception. This can occur when binding to an ETEC server.
				// This is such an essential step, that no help dialog is shown. We don't have to
				// decide here whether this message should have been shown earlier or if it should
				// show up here. Either way, we just don't show a Fatal Error message (which is the
				// meaning of this top level exception handler) but just ignore the exception -- for now...
				return;
			}



			Trace.WriteLine("E#Exception occurred: " + e.Exception.Message);
			Trace.WriteLine(e.Exception.StackTrace);
			DialogResult res = DialogResult.Cancel;

			try
			{
				// If the exception dialog itself fails, a plain message box is used and the
				// application is marked for an emergency exit so closing skips the save prompt.
				using (GenericExceptionDialog ged = new GenericExceptionDialog(e.Exception))
				{
					res = ged.ShowDialog(this);
				}
			}
			catch
			{
				try
				{
					res = DialogResult.Abort;
					MessageBox.Show(this, ResFactory.ResourceManager.GetString("Message_FatalError"), MessageBoxCaption, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
				}
				finally
				{
					m_boEmergencyExit = true;
				}
			}

			// Only Abort closes the window; any other answer continues running.
			if (res == DialogResult.Abort)
			{
				m_boEmergencyExit = true;
				Close();
			}
		}

		private void OnCopyPropertyGridToClipboard (object sender, EventArgs e)
		{
			string sText = m_clPropertyGrid.GetAllEntriesAsText();
			Clipboard.SetDataObject(sText);
		}

		private void OnStatusBarDrawItem (object sender, StatusBarDrawItemEventArgs sbdevent)
		{
			if (sbdevent.Panel == m_clResMonSummaryPanel)
			{
				// The summary is colored green up to 60%, yellow up to 80% and red above; the bar
				// length is truncated while the text is rounded up, e.g. 62.3% shows "63%".
				double dblSummaryPercent = m_stMemoryUsage.GetSummaryPercent(false);
				string sText = string.Format("{0}%", (int)Math.Ceiling(dblSummaryPercent));
				Color color;
				if (dblSummaryPercent <= 60)
				{
					color = Color.LightGreen;
				}
				else if (dblSummaryPercent <= 80)
				{
					color = Color.Yellow;
				}
				else
				{
					color = Color.Red;
				}
				Rectangle rect = sbdevent.Bounds;
				int nFilledWidth = (int)(sbdevent.Bounds.Width * dblSummaryPercent / 100.0);
				sbdevent.Graphics.FillRectangle(new SolidBrush(color),
					rect.Left, rect.Top, nFilledWidth, rect.Height);
				sbdevent.Graphics.FillRectangle(Brushes.White,
					nFilledWidth, rect.Top, rect.Width - nFilledWidth, rect.Height);
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				sbdevent.Graphics.DrawString(sText, this.Font, Brushes.Black, rect, format);
			}
		}

		private static object SetIEPrintBackground (object clSetting)
		{
			object oReturn = null;
			// Returns the previous Print_Background value so a caller can restore it; passing null
			// removes the value instead of setting it.
			RegistryKey clSoftwareKey = Registry.CurrentUser.OpenSubKey("Software", true);
			RegistryKey clMicrosoft = clSoftwareKey.OpenSubKey("Microsoft", true);
			RegistryKey clIE = clMicrosoft.OpenSubKey("Internet Explorer", true);
			if (clIE != null)
			{
				RegistryKey clMain = clIE.OpenSubKey("Main", true);
				if (clMain != null)
				{
					oReturn = clMain.GetValue ("Print_Background");
					if (clSetting != null)
					{
						clMain.SetValue ("Print_Background", clSetting);
					}
					else
					{
						clMain.DeleteValue ("Print_Background");
					}
				}
			}

			return oReturn;
		}

		private void PreDeleteAssociations (object sender, 
			Device.PreDeleteAssociationsEventArgs args)
		{
			String msg = string.Format (ResFactory.ResourceManager.GetString ("Message_OKToDeleteAssociations"));
			// Cancel in this prompt sets args.Cancel so that the device keeps the associations.
			if (MessageBox.Show (this, msg, base.Text, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
			{
				args.Cancel = true;
			}
		}

		private class FileImportCommand : UICommand
		{
			private MainWindow m_clMainWindow;

			public FileImportCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}

			public override void Execute(System.Windows.Forms.IWin32Window owner)
			{
				Element clElement = m_clMainWindow.m_clElementTree.SelectedElement;
				ElementTreeControl.ImportCommand clImportCmd
					= new ElementTreeControl.ImportCommand(m_clMainWindow.m_clElementTree, clElement);
				clImportCmd.Execute(owner);
			}

			public override void UpdateUIState(IUpdateUIState clState)
			{
				// Import is only available while the element tree has focus and the selected
				// element accepts imported children.
				if (m_clMainWindow.ActivePane != m_clMainWindow.m_clElementTree)
				{
					clState.Enable(false);
					return;
				}
				Element clElement = m_clMainWindow.m_clElementTree.SelectedElement;
				if (clElement == null)
				{
					clState.Enable(false);
					return;
				}
				clState.Enable(clElement.CanImportChildren);
			}

			/// <summary>
			/// Returns false, so the import is not wrapped in an undo unit by the caller.
			/// </summary>
			public override bool NeedsParentUndoUnit ()
			{
				return false;
			}
		}

		private partial class FileExportCommand : UICommand
		{
			private MainWindow m_clMainWindow;

			public FileExportCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}
		}
	}
}

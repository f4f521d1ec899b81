/*
 * Binds menu items, toolbar buttons and status bar panels to UICommand objects, runs the bound
 * command when the control is used, and lets commands refresh each control's enabled, checked and
 * text state. Menu items and panels are looked up through hashtables, while a toolbar button
 * carries its command in Tag. Each toolbar and status bar gets its shared handler the first time
 * one of its children is registered. Every click path ends in ExecuteCommand.
 */
using System.Windows.Forms;
using System.Collections;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using System;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	public class UICommandManager
	{
		Hashtable m_clMenuItemToCommand = new Hashtable();
		Hashtable m_clStatusBarPanelToCommand = new Hashtable();
		/// <summary>
		/// Toolbars already hooked to ButtonClick, so each bar gets the handler once however many
		/// of its buttons are registered.
		/// </summary>
		ArrayList m_aclToolBars = new ArrayList();
		ArrayList m_aclStatusBars = new ArrayList();
		UndoManager m_clUndoManager;

		public UICommandManager(UndoManager clUndoManager)
		{
			m_clUndoManager = clUndoManager;
		}

		/// <summary>
		/// Passing null unbinds the item. An item with children is a submenu and is hooked on Popup
		/// to refresh its children; a leaf is hooked on Click to run its command.
		/// </summary>
		public void RegisterCommand(MenuItem clItem, UICommand clCommand)
		{
			if (clCommand != null)
			{
				m_clMenuItemToCommand[clItem] = clCommand;
				if (clItem.MenuItems.Count > 0)
				{
					// Removing before adding keeps a repeated registration from attaching the
					// handler twice.
					clItem.Popup -= new EventHandler(MenuItemPopup);
					clItem.Popup += new EventHandler(MenuItemPopup);
				}
				else
				{
					clItem.Click -= new EventHandler(MenuItemClick);
					clItem.Click += new EventHandler(MenuItemClick);
				}
			}
			else
			{
				m_clMenuItemToCommand.Remove(clItem);
				if (clItem.MenuItems.Count > 0)
				{
					clItem.Click -= new EventHandler(MenuItemPopup);
				}
				else
				{
					clItem.Click -= new EventHandler(MenuItemClick);
				}			
			}
		}

		public void RegisterPopup(MenuItem clItem)
		{
			clItem.Popup += new EventHandler(MenuItemPopup);
		}

		public UICommand CommandFromMenuItem(MenuItem clItem)
		{
			return (UICommand) m_clMenuItemToCommand[clItem];
		}

		public void RegisterCommand(ToolBarButton clButton, UICommand clCommand)
		{
			// The button itself carries the command, so no table is kept and null simply clears
			// it.
			clButton.Tag = clCommand;
			if (clCommand != null)
			{
				// The button must already sit in a toolbar when it is registered.
				ToolBar clBar = clButton.Parent;
				if (!m_aclToolBars.Contains(clBar))
				{
					clBar.ButtonClick += new ToolBarButtonClickEventHandler(ToolBarButtonClick);
					m_aclToolBars.Add(clBar);
				}
			}
		}

		public UICommand CommandFromToolBarButton(ToolBarButton clButton)
		{
			return clButton.Tag as UICommand;
		}

		public void RegisterCommand(StatusBarPanel clPanel, UICommand clCommand)
		{
			if (clCommand != null)
			{
				m_clStatusBarPanelToCommand[clPanel] = clCommand;
				StatusBar clBar = clPanel.Parent;
				if (!m_aclStatusBars.Contains(clBar))
				{
					clBar.PanelClick += new StatusBarPanelClickEventHandler(StatusBarPanelClick);
					m_aclStatusBars.Add(clBar);
				}
			}
			else
			{
				m_clStatusBarPanelToCommand[clPanel] = clCommand;
			}
		}

		public UICommand CommandFromStatusBarPanel(StatusBarPanel clPanel)
		{
			return (UICommand) m_clStatusBarPanelToCommand[clPanel];
		}

		/// <summary>
		/// Only this level is walked; nested submenus refresh when they pop up. A command that
		/// throws while updating leaves its item disabled, and with boDisableIfNoCommand unbound
		/// leaves are disabled while unbound submenus stay usable.
		/// </summary>
		public void UpdateMenuUIState(Menu.MenuItemCollection clMenuItems, bool boDisableIfNoCommand)
		{
			UICommand clCommand;
			foreach (MenuItem clItem in clMenuItems)
			{
				clCommand = CommandFromMenuItem(clItem);
				if (clCommand != null)
				{
					try
					{
						clCommand.UpdateUIState(new UpdateMenuItemState(clItem));
					}
					catch (Exception)
					{
						clItem.Enabled = false;
					}
				}
				else if (boDisableIfNoCommand && clItem.MenuItems.Count == 0)
				{
					clItem.Enabled = false;
				}
			}
		}

		public void UpdateToolBarUIState(ToolBar.ToolBarButtonCollection clButtons, bool boDisableIfNoCommand)
		{
			UICommand clCommand;
			foreach (ToolBarButton clButton in clButtons)
			{
				clCommand = CommandFromToolBarButton(clButton);
				if (clCommand != null)
				{
					try
					{
						clCommand.UpdateUIState(new UpdateToolBarButtonState(clButton));
					}
					catch (Exception)
					{
						clButton.Enabled = false;
					}
				}
				else if (boDisableIfNoCommand)
				{
					clButton.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Panels have no enabled state, so disabling means blanking the text; a throwing update is
		/// ignored.
		/// </summary>
		public void UpdateStatusBarUIState(StatusBar.StatusBarPanelCollection clPanels, bool boDisableIfNoCommand)
		{
			UICommand clCommand;
			foreach (StatusBarPanel clPanel in clPanels)
			{
				clCommand = CommandFromStatusBarPanel(clPanel);
				if (clCommand != null)
				{
					try
					{
						clCommand.UpdateUIState(new UpdateStatusBarPanelState(clPanel));
					}
					catch (Exception)
					{
					}
				}
				else if (boDisableIfNoCommand)
				{
					clPanel.Text = "";
				}
			}
		}

		/// <summary>
		/// The active form is the owner. When the command asks for it and undo is enabled, its
		/// changes are gathered in one parent undo unit, closed with true on success and false on
		/// failure.
		/// </summary>
		void ExecuteCommand(UICommand clCommand)
		{
			Form clMain = Form.ActiveForm;
			ParentUndoUnit clUnit = null;

			if (clCommand.NeedsParentUndoUnit() && m_clUndoManager != null && m_clUndoManager.Enabled)
			{
				clUnit = new ParentUndoUnit(true);
				m_clUndoManager.Open(clUnit);
			}
			try
			{
				clCommand.Execute(clMain);
				if (clUnit != null)
				{
					m_clUndoManager.Close(clUnit, true);
				}
			}
			catch(Exception e)
			{
				if (clUnit != null)
				{
					m_clUndoManager.Close(clUnit, false);
				}
				// An InvalidOperationException with a message shows as a plain error box titled
				// with the active form's caption; anything else opens the generic exception
				// dialog.
				if (e is InvalidOperationException && e.Message != null && e.Message.Length > 0)
				{
					MessageBox.Show(clMain, e.Message, Form.ActiveForm != null ? Form.ActiveForm.Text : "", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					GenericExceptionDialog clDlg = new GenericExceptionDialog(e);
					clDlg.ShowDialog(clMain);
				}
			}
		}

		void MenuItemClick(object sender, EventArgs e)
		{
			MenuItem clItem = (MenuItem) sender;
			UICommand clCommand = CommandFromMenuItem(clItem);
			if (clCommand != null)
			{
				ExecuteCommand(clCommand);
			}
		}

		void MenuItemPopup(object sender, EventArgs e)
		{
			MenuItem clItem = (MenuItem) sender;
			UpdateMenuUIState(clItem.MenuItems, true);
		}

		void ToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			UICommand clCommand = CommandFromToolBarButton(e.Button);
			if (clCommand != null)
			{
				ExecuteCommand(clCommand);
			}
		}

		void StatusBarPanelClick(object sender, StatusBarPanelClickEventArgs e)
		{
			// Only a double click on a panel runs its command.
			if (e.Clicks >= 2)
			{
				UICommand clCommand = CommandFromStatusBarPanel(e.StatusBarPanel);
				if (clCommand != null)
				{
					ExecuteCommand(clCommand);
				}
			}
		}
	}
}

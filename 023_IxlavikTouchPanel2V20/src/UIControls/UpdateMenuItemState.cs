/*
 * Adapts a MenuItem to IUpdateUIState, so a command's update calls set the item's Enabled, Checked
 * and Text directly.
 */
using System.Windows.Forms;
namespace Ixlavik.TouchPanel2V20.UIControls
{
	public class UpdateMenuItemState : IUpdateUIState
	{
		private MenuItem m_clMenuItem;

		public UpdateMenuItemState(MenuItem clMenuItem)
		{
			m_clMenuItem = clMenuItem;
		}

		public void Enable(bool boEnable)
		{
			m_clMenuItem.Enabled = boEnable;
		}

		public void SetCheck(bool boCheck)
		{
			m_clMenuItem.Checked = boCheck;
		}

		public void SetText(string strText)
		{
			m_clMenuItem.Text = strText;
		}
	}
}

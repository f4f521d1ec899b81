using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// Status-bar adapter: a panel has no enabled or checked state, so disabling blanks its text
	/// instead.
	/// </summary>
	public class UpdateStatusBarPanelState : IUpdateUIState
	{
		private StatusBarPanel m_clPanel;

		public UpdateStatusBarPanelState(StatusBarPanel clPanel)
		{
			m_clPanel = clPanel;
		}

		public void Enable(bool boEnable)
		{
			if (!boEnable)
			{
				m_clPanel.Text = "";
			}
		}

		public void SetCheck(bool boCheck)
		{
		}

		public void SetText(string strText)
		{
			// Set on every idle: Mono repaints the panel on each set, even of the same text, so only a
			// change is set.
			if (m_clPanel.Text != strText)
				m_clPanel.Text = strText;
		}
	}
}

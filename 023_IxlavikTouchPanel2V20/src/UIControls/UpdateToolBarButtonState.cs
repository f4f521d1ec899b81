/*
 * Adapts a ToolBarButton to IUpdateUIState: enabling sets Enabled, checking sets Pushed, and text
 * updates are ignored.
 */
using System.Windows.Forms;
namespace Ixlavik.TouchPanel2V20.UIControls
{
	public class UpdateToolBarButtonState : IUpdateUIState
	{
		private ToolBarButton m_clButton;

		public UpdateToolBarButtonState(ToolBarButton clButton)
		{
			m_clButton = clButton;
		}

		public void Enable(bool boEnable)
		{
			m_clButton.Enabled = boEnable;
		}

		public void SetCheck(bool boCheck)
		{
			m_clButton.Pushed = boCheck;
		}

		public void SetText(string strText)
		{
		}
	}
}

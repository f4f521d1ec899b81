using System;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.MainUI
{
	public partial class MainWindow
	{
		#region class HelpContentsCommand

		/// <summary>
		///    Opens the help file (TouchPanel2.chm) at its contents.
		/// </summary>
		private class HelpContentsCommand : UICommand
		{
			private MainWindow m_clMainWindow;

			public HelpContentsCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}

			public override void Execute(IWin32Window owner)
			{
				Help.ShowHelp(m_clMainWindow, m_clMainWindow.m_strHelpFile);
			}

			public override void UpdateUIState(IUpdateUIState clState)
			{
				// Without a help file for the current culture there is nothing to open.
				clState.Enable(m_clMainWindow.m_strHelpFile != null);
			}
		}

		#endregion class HelpContentsCommand

		#region class HelpAboutCommand

		/// <summary>
		///    Shows the about box.
		/// </summary>
		private class HelpAboutCommand : UICommand
		{
			private MainWindow m_clMainWindow;

			public HelpAboutCommand(MainWindow clMainWindow)
			{
				m_clMainWindow = clMainWindow;
			}

			public override void Execute(IWin32Window owner)
			{
				using (AboutBox clAboutBox = new AboutBox())
				{
					clAboutBox.ShowDialog(m_clMainWindow);
				}
			}
		}

		#endregion class HelpAboutCommand
	}
}

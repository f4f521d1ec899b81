using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// A command behind a menu item, toolbar button or status bar panel (see UICommandManager).
	/// </summary>
	public abstract class UICommand
	{
		/// <summary>Runs the command.</summary>
		public virtual void Execute(IWin32Window owner)
		{
		}

		/// <summary>Sets the enabled, checked and text state of the command's controls.</summary>
		public virtual void UpdateUIState(IUpdateUIState clState)
		{
		}

		/// <summary>True if the command's changes are undone as one unit.</summary>
		public virtual bool NeedsParentUndoUnit()
		{
			return false;
		}
	}

	/// <summary>
	/// The state of a control that a command sets, whatever the control type.
	/// </summary>
	public interface IUpdateUIState
	{
		void Enable(bool boEnable);
		void SetCheck(bool boCheck);
		void SetText(string strText);
	}
}

// The OLE declarations the designer's browser site and progress dialog use, and a stand-in for
// the shell's progress dialog (IProgressDialog), which has no Mono counterpart: a small window
// with the text lines, a progress bar and a Cancel button.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.UIControls.ComInterfaces
{
	public class HRESULT
	{
		public const int S_OK = 0;
		public const int S_FALSE = 1;
	}

	public interface IOleClientSite { }
	public interface IOleContainer { }
	public interface IDocHostUIHandler { }

	public interface IOleObject
	{
		void SetClientSite(IOleClientSite pClientSite);
	}

	public interface IOleWindow
	{
		void GetWindow(ref IntPtr phwnd);
	}

	public struct POINT { public int x; public int y; }
	public struct RECT { public int left; public int top; public int right; public int bottom; }

	public struct MSG
	{
		public IntPtr hwnd;
		public int message;
		public IntPtr wParam;
		public IntPtr lParam;
		public int time;
		public POINT pt;
	}

	[Flags]
	public enum DOCHOSTUIFLAG : uint { DIALOG = 0x1 }

	public struct DOCHOSTUIINFO
	{
		public uint cbSize;
		public DOCHOSTUIFLAG dwFlags;
		public uint dwDoubleClick;
	}
}

namespace Ixlavik.TouchPanel2V20.UIControls
{
	[Flags]
	public enum ShellPropDialogFlags : uint
	{
		PROGDLG_NORMAL = 0x0, PROGDLG_MODAL = 0x1, PROGDLG_AUTOTIME = 0x2, PROGDLG_NOTIME = 0x4,
		PROGDLG_NOMINIMIZE = 0x8, PROGDLG_NOPROGRESSBAR = 0x10
	}

	public interface IShellProgressDialog
	{
		void StartProgressDialog(IntPtr hwndParent, object punkEnableModless, ShellPropDialogFlags dwFlags, IntPtr pvResevered);
		void StopProgressDialog();
		void SetTitle(string pwzTitle);
		void SetAnimation(IntPtr hInstAnimation, uint idAnimation);
		bool HasUserCancelled();
		void SetProgress(uint dwCompleted, uint dwTotal);
		void SetLine(uint dwLineNum, string pwzString, bool fCompactPath, IntPtr pvResevered);
	}

	/// <summary>Stand-in for the shell's progress dialog.</summary>
	public class ShellProgressDialog : IShellProgressDialog, ComInterfaces.IOleWindow
	{
		private Form m_clForm;
		private ProgressBar m_clBar;
		private Label[] m_aclLines = new Label[3];
		private string m_strTitle = "";
		private bool m_boCancelled;

		/// <summary>
		/// The parent window, punkEnableModless and flags are ignored here, so PROGDLG_MODAL or
		/// PROGDLG_NOPROGRESSBAR change nothing, unlike the shell dialog, which honours them.
		/// </summary>
		public void StartProgressDialog(IntPtr hwndParent, object punkEnableModless, ShellPropDialogFlags dwFlags, IntPtr pvResevered)
		{
			m_boCancelled = false;
			m_clForm = new Form();
			m_clForm.Text = m_strTitle;
			m_clForm.FormBorderStyle = FormBorderStyle.FixedDialog;
			m_clForm.ClientSize = new Size(360, 130);
			m_clForm.StartPosition = FormStartPosition.CenterScreen;
			m_clForm.ShowInTaskbar = false;
			for (int i = 0; i < 3; i++)
			{
				m_aclLines[i] = new Label();
				m_aclLines[i].SetBounds(10, 8 + 18 * i, 340, 16);
				m_clForm.Controls.Add(m_aclLines[i]);
			}
			m_clBar = new ProgressBar();
			m_clBar.SetBounds(10, 64, 340, 18);
			m_clForm.Controls.Add(m_clBar);
			Button clCancel = new Button();
			clCancel.Text = "Cancel";
			clCancel.SetBounds(275, 96, 75, 24);
			clCancel.Click += delegate { m_boCancelled = true; };
			m_clForm.Controls.Add(clCancel);
			m_clForm.Show();
		}

		public void StopProgressDialog()
		{
			if (m_clForm != null)
			{
				m_clForm.Close();
				m_clForm.Dispose();
				m_clForm = null;
			}
		}

		public void SetTitle(string pwzTitle)
		{
			m_strTitle = pwzTitle ?? "";
			if (m_clForm != null)
				m_clForm.Text = m_strTitle;
		}

		/// <summary>
		/// This stub shows no animation, unlike the shell dialog, which plays the given animation
		/// resource.
		/// </summary>
		public void SetAnimation(IntPtr hInstAnimation, uint idAnimation)
		{
		}

		public bool HasUserCancelled()
		{
			return m_boCancelled;
		}

		public void SetProgress(uint dwCompleted, uint dwTotal)
		{
			if (m_clBar != null && dwTotal > 0)
				m_clBar.Value = (int)Math.Min(100, 100UL * dwCompleted / dwTotal);
		}

		/// <summary>
		/// fCompactPath is ignored here, unlike the shell dialog, which shortens a path that does
		/// not fit the line.
		/// </summary>
		public void SetLine(uint dwLineNum, string pwzString, bool fCompactPath, IntPtr pvResevered)
		{
			if (m_clForm != null && dwLineNum >= 1 && dwLineNum <= 3)
				m_aclLines[dwLineNum - 1].Text = pwzString;
		}

		public void GetWindow(ref IntPtr phwnd)
		{
			phwnd = m_clForm != null ? m_clForm.Handle : IntPtr.Zero;
		}
	}
}

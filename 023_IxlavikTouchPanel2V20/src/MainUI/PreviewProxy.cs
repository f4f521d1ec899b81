using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;

namespace Ixlavik.TouchPanel2V20.MainUI
{
	/// <summary>
	/// The designer's side of the preview program (TouchPanel2Preview.exe, beside this assembly): starts it
	/// with this window's handle and a base folder, hands it each new image (folder base\version) and the
	/// page and element to show, and passes on the selections the user makes in it.
	/// </summary>
	public class PreviewProxy : NativeWindow, IDisposable
	{
		public class SelectionChangedEventArgs : EventArgs
		{
			public SelectionChangedEventArgs(PageRef clPageRef, int sdwElement)
			{
				PageRef = clPageRef;
				Element = sdwElement;
			}
			public PageRef PageRef;
			public int Element;
		}

		public delegate void SelectionChangedHandler(object sender, SelectionChangedEventArgs e);

		/// <summary>Raised when the user selects another page or element in the preview.</summary>
		public event SelectionChangedHandler SelectionChanged;

		#region Messages of the preview window (offsets from WM_APP, as the preview uses them)
		private const int WM_CLOSE = 0x0010;
		private const int WM_APP = 0x8000;
		private const int PWM_QUERY = WM_APP;
		private const int PWM_NEWIMAGE = WM_APP + 2;
		private const int PWM_GOTO = WM_APP + 3;
		private const int PWM_SELECTIONCHANGED = WM_APP + 10;
		private const int PWM_CLOSED = WM_APP + 11;

		[DllImport("user32.dll")]
		private static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
		#endregion

		private string m_strImageFolder;
		private uint m_dwImageVersion;
		private Process m_clProcess;
		private IntPtr m_hWndPreview = IntPtr.Zero;
		private bool m_boVisible;

		public bool Visible { get { return m_boVisible && m_clProcess != null && !m_clProcess.HasExited; } }

		/// <summary>The page shown last</summary>
		public PageRef Page;
		/// <summary>The element shown last (-1: none)</summary>
		public short ElementIndex = -1;

		/// <summary>Starts the preview program, which reports its window with PWM_QUERY.</summary>
		public void Start()
		{
			if (Handle == IntPtr.Zero)
			{
				// Mono's window needs a caption.
				CreateParams clParams = new CreateParams();
				clParams.Caption = "";
				CreateHandle(clParams);
			}
			if (m_strImageFolder == null)
			{
				m_strImageFolder = Path.Combine(Path.GetTempPath(), "TouchPanel2Preview" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(m_strImageFolder);
			}
			if (!Visible)
			{
				m_hWndPreview = IntPtr.Zero;
				string strProgram = Path.Combine(Path.GetDirectoryName(typeof(PreviewProxy).Assembly.Location), "TouchPanel2Preview.exe");
				ProcessStartInfo clStartInfo = new ProcessStartInfo(strProgram, Handle.ToInt32() + " \"" + m_strImageFolder + "\"");
				clStartInfo.UseShellExecute = false;
				m_clProcess = Process.Start(clStartInfo);
			}
			m_boVisible = true;
		}

		/// <summary>Returns the folder the new image is written into: the preview's next version.</summary>
		public string BeginCreateNewImage()
		{
			string strFolder = Path.Combine(m_strImageFolder, (m_dwImageVersion + 1).ToString());
			Directory.CreateDirectory(strFolder);
			return strFolder;
		}

		public void EndCreateNewImage(bool boSuccess, bool boReload)
		{
			if (boSuccess)
			{
				m_dwImageVersion++;
				// The panel's file system ignores case, this one may not: the skin and page pictures
				// go under the names the preview reads them by.
				string strFolder = Path.Combine(m_strImageFolder, m_dwImageVersion.ToString());
				foreach (string strName in new string[] { "System", "Page" })
				{
					if (!Directory.Exists(Path.Combine(strFolder, strName)) && Directory.Exists(Path.Combine(strFolder, strName.ToLower())))
					{
						Directory.Move(Path.Combine(strFolder, strName.ToLower()), Path.Combine(strFolder, strName));
					}
				}
				Post(PWM_NEWIMAGE, (int)m_dwImageVersion, boReload ? 1 : 0);
			}
		}

		public void Show(PageRef clPageRef, short swElement, int sdwChannel)
		{
			Page = clPageRef;
			ElementIndex = swElement;
			Post(PWM_GOTO, clPageRef.ToUInt16(), swElement);
		}

		/// <summary>Closes the preview window, and with it the program.</summary>
		public void Hide()
		{
			Post(WM_CLOSE, 0, 0);
			m_boVisible = false;
		}

		/// <summary>The preview keeps its position and "On Top" itself as it closes.</summary>
		public void SaveAppearance()
		{
		}

		/// <summary>Posts a message to the preview window once the preview has reported it.</summary>
		private void Post(int iMsg, int iWParam, int iLParam)
		{
			if (m_hWndPreview != IntPtr.Zero)
			{
				PostMessage(m_hWndPreview, iMsg, iWParam, iLParam);
			}
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case PWM_QUERY:
					// The preview's window is up: it gets the image and the page it missed.
					m_hWndPreview = m.WParam;
					if (m_dwImageVersion != 0)
					{
						Post(PWM_NEWIMAGE, (int)m_dwImageVersion, 1);
					}
					if (Page != null)
					{
						Post(PWM_GOTO, Page.ToUInt16(), ElementIndex);
					}
					break;
				case PWM_SELECTIONCHANGED:
					Select(new PageRef((ushort)(int)m.WParam), (int)m.LParam);
					break;
				case PWM_CLOSED:
					m_hWndPreview = IntPtr.Zero;
					m_boVisible = false;
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		/// <summary>Selects a page and element as if the user had clicked them in the preview.</summary>
		public void Select(PageRef clPageRef, int sdwElement)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, new SelectionChangedEventArgs(clPageRef, sdwElement));
		}

		void IDisposable.Dispose()
		{
			if (Visible)
			{
				Hide();
			}
			if (m_clProcess != null && !m_clProcess.WaitForExit(5000))
			{
				m_clProcess.Kill();
				m_clProcess.WaitForExit();
			}
			// Mono destroys only the windows of controls: this one is let go, and goes with the process.
			ReleaseHandle();
			if (m_strImageFolder != null && Directory.Exists(m_strImageFolder))
				Directory.Delete(m_strImageFolder, true);
		}
	}
}

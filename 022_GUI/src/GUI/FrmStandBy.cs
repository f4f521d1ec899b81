using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DiaShow;
using FileHandling.Logging;

namespace GUI
{
	/// <summary>
	/// Full-screen stand-by form: a slide show of the pictures in one folder, or a dark screen
	/// while the display is to be off. A touch closes it; a touch held longer than
	/// GUI.cdwShortLongBorderMs reports a long touch.
	/// </summary>
	public class FrmStandBy : Form
	{
		#region Definitions
		public delegate void LongTouchDelegate();
		public delegate void QuitDelegate();
		#endregion

		#region Members
		public event LongTouchDelegate LongTouch;

		private DiaShowControl m_clDiaShow;
		private DateTime m_clTouchDown;
		#endregion

		#region Constructor
		/// <param name="strDirectoryPictures">folder of the slide show pictures</param>
		/// <param name="bPictureChangeDelay">seconds between two pictures</param>
		/// <param name="boDisplayOff">true = dark screen instead of the slide show</param>
		public FrmStandBy(String strDirectoryPictures, Byte bPictureChangeDelay, Boolean boDisplayOff)
		{
			FormBorderStyle = FormBorderStyle.None;
			// the screen's size as the pages have it (a window manager may be missing to maximize it)
			Size = new Size(GUI.cwScreenWidth, GUI.cwScreenHeight);
			WindowState = FormWindowState.Maximized;
			BackColor = Color.Black;
			MouseDown += new MouseEventHandler(OnTouchDown);
			MouseUp += new MouseEventHandler(OnTouchUp);
			try
			{
				// The folders in this platform's separator: the picture loader does not map '\\'.
				m_clDiaShow = new DiaShowControl(strDirectoryPictures.Replace('\\', Path.DirectorySeparatorChar), GUI.clGeneralSettings.enStandByMode,
					bPictureChangeDelay * 1000, GUI.cstrDiaShowLogPath.Replace('\\', Path.DirectorySeparatorChar), LogLevelSettings.enDiaShow);
				m_clDiaShow.Dock = DockStyle.Fill;
				m_clDiaShow.MouseDown += new MouseEventHandler(OnTouchDown);
				m_clDiaShow.MouseUp += new MouseEventHandler(OnTouchUp);
				Controls.Add(m_clDiaShow);
				Shown += new EventHandler(OnShown);
			}
			catch (Exception ex)
			{
				// Without pictures the stand-by screen stays dark.
				Program.clLogFile.WriteLine("Dia show not available: " + ex.Message + " " + ((ex.InnerException != null) ? ex.InnerException.Message : ""), LogCategory.Warning);
				m_clDiaShow = null;
			}
			DisplayStateChanged(boDisplayOff);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Hides the slide show while the display is off.
		/// </summary>
		public void DisplayStateChanged(Boolean boOff)
		{
			if (m_clDiaShow != null)
			{
				m_clDiaShow.Visible = !boOff;
			}
		}

		/// <summary>
		/// Starts the slide show once the form stands: its picture changes are invoked on the control.
		/// </summary>
		private void OnShown(object sender, EventArgs e)
		{
			m_clDiaShow.Init();
		}

		/// <summary>
		/// Called while a dialog opens, which disables this form; a disabled form would not close.
		/// </summary>
		public void Quit()
		{
			Enabled = true;
			Close();
		}

		private void OnTouchDown(object sender, MouseEventArgs e)
		{
			m_clTouchDown = DateTime.Now;
		}

		private void OnTouchUp(object sender, MouseEventArgs e)
		{
			if (((DateTime.Now - m_clTouchDown).TotalMilliseconds > GUI.cdwShortLongBorderMs) && (LongTouch != null))
			{
				LongTouch();
			}
			Close();
		}
		#endregion
	}
}

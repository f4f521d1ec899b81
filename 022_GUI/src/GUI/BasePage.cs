/*
 * Gives every full-screen page a common frame: the screen size, the background colour, the main
 * bar image drawn over the base form's page, and an optional clock label in the top line. The
 * clock label is created only by the constructor that takes password settings, and it is shown and
 * kept current only when the configured clock view mode is not None. In that case the page
 * subscribes to the program's static watch timer tick and to the system time update event. Both
 * events can fire off the UI thread, so Program_WatchTimerTickEvent marshals the refresh through
 * Invoke. Dispose removes both subscriptions again.
 */
using Microsoft.WindowsCE.Forms;
using System;
using System.Drawing;

namespace GUI
{
	////////////////////////////////////////////////////////////////////////////////
	//
	// CLASS: BasePage
	//
	////////////////////////////////////////////////////////////////////////////////
	public class BasePage : BaseForm
	{
		////////////////////////////////////////////////////////////////////////////////
		// private data
		//
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Clock label in the top line; stays null when the parameterless constructor is used,
		/// which UpdateWatch relies on.
		/// </summary>
		private GUILabel m_clLblDateTime;
		/// <summary>
		/// Delegate instances are kept so that Dispose can unsubscribe exactly the delegates that
		/// were added.
		/// </summary>
		private TimerTick m_clTimerTick;
		private DeviceSettings.SystemTime.SystemTimeUpdatedDelegate m_clTimeUpdateDelegate;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// Both events are static, so an undetached handler would keep this disposed page
			// reachable and still receive ticks.
			Program.WatchTimerTickEvent -= m_clTimerTick;
			DeviceSettings.SystemTime.SystemTimeUpdated -= m_clTimeUpdateDelegate;
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BasePage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(478, 775);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "BasePage";
			this.Text = "BasePage";
			this.ResumeLayout(false);

		}
		#endregion
		////////////////////////////////////////////////////////////////////////////////
		// member functions
		//
		//////////////////////////////////////////////////////////////////////////////
		// constructor
		public BasePage()
			: base()
		{
			// Pages built this way get no clock label and no event subscriptions; only the size is
			// fixed to the full screen.
			InitializeComponent();

			Width = GUI.cwScreenWidth;
			Height = GUI.cwScreenHeight;
		}
		public BasePage(bool boPasswordProtection, ushort wUserId)
			: base()
		{
			InitializeComponent();

			Width = GUI.cwScreenWidth;
			Height = GUI.cwScreenHeight;

			clPictureBox.BackColor = GUI.clColorBackground;


			// Create Watch Label
			m_clLblDateTime = new GUILabel();
			m_clLblDateTime.Location = new Point(GUI.cwMainBorderWidth, 0);
			// Spans the screen minus the main border on both sides and the right function border,
			// with a fixed height of 29 pixels.
			m_clLblDateTime.Size = new Size(GUI.cwScreenWidth - 2 * GUI.cwMainBorderWidth - GUI.cwFunctionBorderRight, 29);
			m_clLblDateTime.Font = GUI.CreateFont(FontSizeAndStyle.Small);
			m_clLblDateTime.ForeColor = GUI.clTextColorTitle;
			m_clLblDateTime.BackColor = GUI.clColorBackground;
			// The text is filled in before the mode check, so it is already correct when the label
			// is added to the controls.
			ShowCurrentDateAndTime();

			// Integrate Watch-Time-Functions and Watch-Visualization, if Date/Time are being displayed
			if (GUI.clGeneralSettings.enClockViewMode != Configuration.ClockViewMode.None)
			{
				// With the None mode the label exists but is never added, so it is never painted.
				this.Controls.Add(m_clLblDateTime);
			}
			// Update Watch, if WatchTimer or Time has changed
			if (GUI.clGeneralSettings != null && GUI.clGeneralSettings.enClockViewMode != Configuration.ClockViewMode.None)
			{
				// The same handler serves both the periodic tick and an explicit system time
				// change, so the clock refreshes immediately when the time is set.
				m_clTimerTick = new TimerTick(Program_WatchTimerTickEvent);
				Program.WatchTimerTickEvent += m_clTimerTick;
				m_clTimeUpdateDelegate = new DeviceSettings.SystemTime.SystemTimeUpdatedDelegate(Program_WatchTimerTickEvent);
				DeviceSettings.SystemTime.SystemTimeUpdated += m_clTimeUpdateDelegate;
				// The window stands from here on, as a form's window does on the device from its
				// construction: the ticks are invoked on it also before the page is first shown.
				CreateHandle();
			}
			// These values are stored on the base form; GUI.boCheckPassword reads them when the
			// page is navigated to.
			this.boPasswordProtection = boPasswordProtection;
			this.wUserId = wUserId;
		}
		/// <summary>
		/// Builds the label text from the current local time in the configured mode; any mode other
		/// than the three handled ones leaves the label empty.
		/// </summary>
		private void ShowCurrentDateAndTime()
		{
			switch (GUI.clGeneralSettings.enClockViewMode)
			{
				case Configuration.ClockViewMode.Time:

					// Hour and minute are zero-padded to two digits, so 9 h 5 min shows as
					// "09:05"; seconds are never shown.
					m_clLblDateTime.Text = DateTime.Now.Hour.ToString("D2") + ":" +
							DateTime.Now.Minute.ToString("D2");
					break;
				case Configuration.ClockViewMode.Date:
					m_clLblDateTime.Text = DateTime.Now.Date.ToShortDateString();
					break;
				case Configuration.ClockViewMode.TimeAndDate:
					// Combines both parts as "<short date> / HH:mm", using the device culture's
					// short date format.
					m_clLblDateTime.Text = DateTime.Now.Date.ToShortDateString() +
							" / " +
							DateTime.Now.Hour.ToString("D2") + ":" +
							DateTime.Now.Minute.ToString("D2");
					break;
				default:
					m_clLblDateTime.Text = "";
					break;
			}
		}
		//////////////////////////////////////////////////////////////////////////////
		// Show
		//
		public override void Show()
		{
			base.Show();
		}
		//////////////////////////////////////////////////////////////////////////////
		// DrawPage
		//
		public override Bitmap DrawPage()
		{
			// The base form renders the page first; the main bar is then drawn through the shared
			// page graphics and the base bitmap is returned.
			Bitmap clBackground = base.DrawPage();

			// Draw Topline
			Bitmap clMainbar = new Bitmap(GUI.clMainBarImage);

			// The whole main bar image is copied at its native size, so no scaling happens between
			// source and target.
			Rectangle clRectSource = new Rectangle(
					0,
					0,
					clMainbar.Size.Width,
					clMainbar.Size.Height);

			Rectangle clRectTarget = new Rectangle(
					GUI.cwMainBarLinePosX,
					GUI.cwMainBarLinePosY,
					clMainbar.Size.Width,
					clMainbar.Size.Height);

			m_clPageGraphics.DrawImage(clMainbar, clRectTarget, clRectSource, GraphicsUnit.Pixel);
			// Only the temporary copy of the main bar image is disposed; the shared
			// GUI.clMainBarImage stays valid for later pages.
			clMainbar.Dispose();

			return clBackground;
		}
		//////////////////////////////////////////////////////////////////////////////
		// UpdateWatch
		//
		protected virtual void UpdateWatch()
		{
			// Tolerates pages without a clock label, since the timer can still reach this method
			// through overrides.
			if (m_clLblDateTime != null)
			{
				ShowCurrentDateAndTime();
				// Invalidate only queues a repaint; GUILabel.Draw then renders the new text.
				m_clLblDateTime.Invalidate();
			}
		}
		//////////////////////////////////////////////////////////////////////////////
		// WatchTimer_Tick
		//
		protected void Program_WatchTimerTickEvent()
		{
			try
			{
				// Invoke runs UpdateWatch on the thread that owns the page and blocks the caller
				// until it has finished.
				this.Invoke(new TimerTick(UpdateWatch));
			}
			catch (System.ObjectDisposedException e)
			{
				// A tick that arrives for a page already disposed is logged as an error instead of
				// being passed to the timer's caller.
				Program.clLogFile.WriteLine("" + e.ObjectName + ": " + e.Message, FileHandling.Logging.LogCategory.Error);
			}
		}
	}
}

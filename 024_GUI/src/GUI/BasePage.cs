/*
 * Base form for full-screen pages. It sizes itself to the screen constants and can show a date or
 * time label across the top. It can also paint the main bar image onto the page bitmap. The
 * parameterised constructor subscribes to the program-wide watch tick and to the
 * system-time-updated event, but only when the clock view mode is not None. Dispose removes both
 * subscriptions again. Both events lead to Program_WatchTimerTickEvent, which uses Invoke to run
 * UpdateWatch on the form's own thread before the label text is rebuilt from DateTime.Now.
 */
#define TRACE

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace GUI
{
	/// <summary>
	/// Summary description for BasePage.
	/// </summary>
	public class BasePage : BaseForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;


        #region private member variables

        /// <summary>
        /// Stays null when the page is built with the parameterless constructor; UpdateWatch checks
        /// for that.
        /// </summary>
        private GUILabel m_clLblDateTime;
        /// <summary>
        /// Kept in a field so the same delegate instance can be removed from the static event in
        /// Dispose.
        /// </summary>
        private TimerTick m_clTimerTick;
        /// <summary>
        /// Wraps the same handler as the tick delegate, so a change of the system clock refreshes
        /// the label at once instead of waiting for the next tick.
        /// </summary>
        private DeviceSettings.SystemTime.SystemTimeUpdatedDelegate m_clTimeUpdateDelegate;

		#endregion

		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
			    if (components != null) 
			    {
			        components.Dispose();
			    }
			}

            // Runs whether or not disposing is true, so the static events stop referring to a
            // disposed page. If the constructor never subscribed, the fields are null and removing
            // them changes nothing.
            Program.WatchTimerTickEvent -= m_clTimerTick;
            DeviceSettings.SystemTime.SystemTimeUpdated -= m_clTimeUpdateDelegate;
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            //
            // BasePage
            //
            this.SuspendLayout();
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

		#region constructor

        /// <summary>
        /// Only sets the size: no clock label, no event subscriptions, no password data and no MDI
        /// parent.
        /// </summary>
        public BasePage()
        {
            InitializeComponent();
            Width = GUI.cwScreenWidth;
            Height = GUI.cwScreenHeight;
        }

        /// <summary>
        /// Initializes a instance of the class BasePage, but does NOT fill it.
        /// </summary>
        public BasePage(bool boPasswordProtection, UInt16 wUserId) : base()
        {
            InitializeComponent();
            Width = GUI.cwScreenWidth;
            Height = GUI.cwScreenHeight;
            clPictureBox.BackColor = GUI.clColorBackground;
            
            // Placed inside the main border at the top. Its width is the screen width minus both
            // main borders and the right function border, and it is 29 px high.
            m_clLblDateTime = new GUILabel();
            m_clLblDateTime.Location = new Point(GUI.cwMainBorderWidth, 0);
            m_clLblDateTime.Size = new Size(GUI.cwScreenWidth - 2 * GUI.cwMainBorderWidth - GUI.cwFunctionBorderRight, 29);
            m_clLblDateTime.Font = GUI.CreateFont(FontSizeAndStyle.Small);
            m_clLblDateTime.ForeColor = GUI.clTextColorTitle;
            m_clLblDateTime.BackColor = GUI.clColorBackground;
            // Fills the text before the label is added, so the first paint already shows the
            // current value.
            ShowCurrentDateAndTime();

            if(GUI.clGeneralSettings.enClockViewMode != Configuration.ClockViewMode.None)
                Controls.Add(m_clLblDateTime);

            if (GUI.clGeneralSettings != null && GUI.clGeneralSettings.enClockViewMode != Configuration.ClockViewMode.None)
            {
                // The handler takes no arguments, so one method can serve both the tick and the
                // time-update delegate types.
                m_clTimerTick = new TimerTick(Program_WatchTimerTickEvent);
                Program.WatchTimerTickEvent += m_clTimerTick;

                m_clTimeUpdateDelegate = new DeviceSettings.SystemTime.SystemTimeUpdatedDelegate(Program_WatchTimerTickEvent);
                DeviceSettings.SystemTime.SystemTimeUpdated += m_clTimeUpdateDelegate;
            }
            
            this.boPasswordProtection = boPasswordProtection;
            this.wUserId = wUserId;
			// With a manual start position and the program's MDI parent, the page opens inside the
			// main window at its own Location.
			StartPosition = FormStartPosition.Manual;
            MdiParent = Program.clMdiParent;
        }
    	
        /// <summary>
        /// Builds the label text for the configured mode. Hour and minute are padded to two digits,
        /// so 9:05 becomes "09:05". TimeAndDate joins the short date and that time with " / ". Any
        /// other mode gives an empty text.
        /// </summary>
        private void ShowCurrentDateAndTime()
        {
            switch (GUI.clGeneralSettings.enClockViewMode)
            {
                case Configuration.ClockViewMode.Date:
                    m_clLblDateTime.Text = DateTime.Now.Date.ToShortDateString();
                    break;
                case Configuration.ClockViewMode.Time:
                    m_clLblDateTime.Text = DateTime.Now.Hour.ToString("D2") + ":" + DateTime.Now.Minute.ToString("D2");
                    break;
                case Configuration.ClockViewMode.TimeAndDate:
                    m_clLblDateTime.Text = DateTime.Now.Date.ToShortDateString() + " / " + DateTime.Now.Hour.ToString("D2") + ":" + DateTime.Now.Minute.ToString("D2");
                    break;
                default:
                    m_clLblDateTime.Text = "";
                    break;
            }
        }

		#endregion

        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// Lets the base draw the page first, then copies the main bar image at its native size to
        /// cwMainBarLinePosX/cwMainBarLinePosY. The temporary copy of the image is disposed; the
        /// bitmap returned is the one from the base.
        /// </summary>
        public override Bitmap DrawPage()
        {
            Bitmap clPageBitmap;
            clPageBitmap = base.DrawPage();

            Bitmap clBitmap = new Bitmap((Image)(GUI.clMainBarImage));

            Rectangle clRawRectangle = new Rectangle(0, 0, clBitmap.Size.Width, clBitmap.Size.Height);
            Rectangle clTargetRectangle = new Rectangle(GUI.cwMainBarLinePosX, GUI.cwMainBarLinePosY, clBitmap.Size.Width, clBitmap.Size.Height);
            m_clPageGraphics.DrawImage(clBitmap, clTargetRectangle, clRawRectangle, GraphicsUnit.Pixel);
            clBitmap.Dispose();
            return clPageBitmap;
        }

        /// <summary>
        /// Virtual so derived pages can do more on each tick. The null check covers pages built
        /// without a clock label.
        /// </summary>
        protected virtual void UpdateWatch()
        {
            if (m_clLblDateTime != null)
            {
                ShowCurrentDateAndTime();
                m_clLblDateTime.Invalidate();
            }
        }

        /// <summary>
        /// Invoke waits until UpdateWatch has run on the form's thread. If the form is already
        /// disposed, the ObjectDisposedException is logged as an error rather than passed on to
        /// whoever raised the event.
        /// </summary>
        protected void Program_WatchTimerTickEvent()
        {
            try
            {
                Invoke(new TimerTick(UpdateWatch));
            }
            catch (ObjectDisposedException clException)
            {
                Program.clLogFile.WriteLine(clException.ObjectName + ": " + clException.Message, FileHandling.Logging.LogCategory.Error);
            }
        }
	}
}

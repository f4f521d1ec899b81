/*
 * Implements a picture button that either navigates to another page or opens a browser link.
 * Pressing draws the pushed bitmap at once. A navigation button then switches pages, while a
 * browser button starts a one-shot 3-second timer. On release, a browser button cancels the timer
 * and opens its link, unless the timer has already fired; in that case the long press has opened a
 * dialog for editing the caption and the link, and the changes are written back to the
 * configuration. Every press also raises the static PushedEvent with the destination page, which
 * is null for browser buttons.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Configuration;

namespace GUI
{
	////////////////////////////////////////////////////////////////////////////////
	//
	// GUIShortcutButton class
	//
	public class GUIShortcutButton : GUIInteractionUnit
	{
        public delegate void ShortcutButtonPushedDelegate(BaseForm clDestinationPage);

        /// <summary>
        /// Static like the base class events, so one subscriber list serves every shortcut button.
        /// </summary>
        static private ShortcutButtonPushedDelegate m_clPushedHandler;
        public static event ShortcutButtonPushedDelegate PushedEvent 
        {
            add { m_clPushedHandler += value; }
            remove { m_clPushedHandler -= value; }
        }
        
        public ShortcutLocation enShortcutLocation;
        public ShortcutPosition enShortcutPosition;
        /// <summary>
        /// Source images for both states; Draw copies them before drawing text, so the originals
        /// stay unchanged.
        /// </summary>
        public Bitmap clBitmapReleased;
        public Bitmap clBitmapPushed;
        /// <summary>
        /// Only its width and height are used, to size the caption box.
        /// </summary>
        public Rectangle clBtnOutline;
        /// <summary>
        /// Selects the bitmap, text colour and caption offset in Draw; set on press and cleared on
        /// release or navigation.
        /// </summary>
        private bool m_boPushed;
        /// <summary>
        /// Created on each browser-button press and disposed on release, which cancels a long press
        /// that has not fired yet.
        /// </summary>
        private System.Threading.Timer m_clTimerButtonPressDuration;
        /// <summary>
        /// Set by the long-press handler so that the following release does not also open the link.
        /// </summary>
        private bool m_boLongPush;

		////////////////////////////////////////////////////////////////////////////////
		// member functions
		//
		//////////////////////////////////////////////////////////////////////////////
		// constructor
		public GUIShortcutButton(ShortcutLocation enShortcutLocation)
		{
			this.enShortcutLocation = enShortcutLocation;
		}
		// constructor for copy on main level
		public GUIShortcutButton(GUIShortcutButton clSource)
		{
			// Copies the configuration, text and geometry used for layout and drawing; the
			// bitmaps, outline and location enum are left at their defaults.
			Tag = clSource.Tag;
			Text = clSource.Text;
			Size = clSource.Size;
			Location = clSource.Location;
			enShortcutPosition = clSource.enShortcutPosition;
		}
		//////////////////////////////////////////////////////////////////////////////
		//
		// Draw
		//
		public override void Draw(PaintEventArgs clPaintArgs, bool boRefresh)
		{
			// Renders the caption onto a copy of the state bitmap and copies the needed part onto
			// the screen.
			Graphics clGraphWorker;
			Font clFontLarge = GUI.CreateFont(FontSizeAndStyle.Large);
			StringFormat clStrFormatCentered = new StringFormat();
			Rectangle clRectSource;

			if (boRefresh)
			{
				clRectSource = clPaintArgs.ClipRectangle;
			}
			else
			{
				clRectSource = new Rectangle(
					0,
					0,
					Width,
					Height);
			}

			// Center Shortcut Captions vertically
			clStrFormatCentered.LineAlignment = StringAlignment.Center;

			Rectangle clRect;
			Bitmap clBackground;
			Color dwTextColor;

			// Draw Pushed
            if (m_boPushed)
            {
                // The caption box leaves 12 pixels above and below; in the pushed state it is
                // moved down by the pushed font offset so the text seems to sink with the button.
                clRect = new Rectangle(
                    GUI.cwShortcutCaptionBorder ,						// X Position
                    12 + GUI.csdwFontOffsetPushedY,	// Y Position
                    clBtnOutline.Width - GUI.cwShortcutCaptionBorder - GUI.cwFunctionBorderRight,				// Width
                    clBtnOutline.Height - 24);			// Height
                clBackground = new Bitmap(clBitmapPushed);
                dwTextColor = GUI.clTextColorOffPushed;
            }
            // Draw Released
            else
            {
                clRect = new Rectangle(
                    GUI.cwShortcutCaptionBorder ,					// X Position
                    12,					// Y Position
                    clBtnOutline.Width - GUI.cwShortcutCaptionBorder - GUI.cwFunctionBorderRight,				// Width
                    clBtnOutline.Height - 24);			// Height
                clBackground = new Bitmap(clBitmapReleased);
                dwTextColor = GUI.clTextColorOffReleased;
            }

			// Show the result !
			clGraphWorker = System.Drawing.Graphics.FromImage(clBackground);
			using (SolidBrush clBrush = new SolidBrush(dwTextColor))
				clGraphWorker.DrawString(Text, clFontLarge, clBrush,
					clRect, clStrFormatCentered);
			// With boRefresh the clip area is copied 1:1; without it the whole bitmap is scaled
			// into the clip rectangle.
			clPaintArgs.Graphics.DrawImage(clBackground, clPaintArgs.ClipRectangle,
					clRectSource, GraphicsUnit.Pixel);
			clGraphWorker.Dispose();
			clBackground.Dispose();
			clFontLarge.Dispose();
			clStrFormatCentered.Dispose();
        }
		/// <summary>
		/// Left empty because Draw covers the control with its bitmap.
		/// </summary>
		public override void DrawBackground(PaintEventArgs clPaintArgs)
		{
			return;
		}


		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			Draw(e, true);
		}


		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
		{
			DrawBackground(pevent);
		}

		/// <summary>
		/// Long-press handler, run on the UI thread: offers editing of caption and link when both
		/// have a text reference.
		/// </summary>
		private void LongButtonPushInvoke()
		{
			Configuration.TButton clButtonUnit = (Configuration.TButton)Tag;
			m_boLongPush = true;

			bool boPasswordProtection;
			ushort wUserID;

			// 0xFFFF in either reference disables editing, since there would be nowhere to write
			// the change.
			if (clButtonUnit.wCaptionReference != 0xFFFF &&
				clButtonUnit.wBrowserLinkReference != 0xFFFF)
			{
				// as this shortcutbutton isn't attached to a page, use systemAll passwords
				boPasswordProtection =
					GUI.clGeneralSettings.boPasswordProtectionSystemAll ||
					GUI.clGeneralSettings.boPasswordProtectionEditBrowserLink;

				if (GUI.clGeneralSettings.boPasswordProtectionSystemAll)
				{
					wUserID = GUI.clGeneralSettings.wPasswordUserSystemAll;
				}
				else
				{
					wUserID = GUI.clGeneralSettings.wPasswordEditBrowserLink;
				}

				DialogEditURL clEditUrl = new DialogEditURL(clButtonUnit.strCaption, clButtonUnit.strBrowserLink, boPasswordProtection, wUserID);

				// The dialog is shown only after the password check for the dialog's own
				// protection settings succeeds.
				if (GUI.boCheckPassword(clEditUrl))
				{
					DialogResult enResult = clEditUrl.ShowDialog();

					if (enResult == DialogResult.OK)
					{
						byte bRefLanguage;

						// Beantworten der Frage, ob die Browserlink für alle Sprachen eingestellt werden soll
						if (GUI.clGeneralSettings.boLanguageRuntimeChangeable)
						{
							if (Touch2MessageBox.Show(
									GUI.clGeneralSettings.strTextChangeBrowserLinkForAllLanguages,
									MessageBoxButtons.YesNo)
									== DialogResult.Yes)
							{
								// 0xFF is passed as the language reference when the user chooses
								// to change the text for all languages.
								bRefLanguage = 0xFF;
							}
							else
							{
								// The language ID is truncated to a byte for the text change call.
								bRefLanguage = (byte)GUI.clGeneralSettings.wLanguageID;
							}
						}
						else
						{
							bRefLanguage = (byte)GUI.clGeneralSettings.wLanguageID;
						}

						if (clButtonUnit.strCaption != clEditUrl.strTextUpper)
						{
							clButtonUnit.strCaption = clEditUrl.strTextUpper;

							// Writes the new caption under its text reference in the
							// configuration.
							Program.clConfiguration.ChangeText(
									clButtonUnit.wCaptionReference,
									clButtonUnit.strCaption,
									bRefLanguage);

							Touch2MessageBox.Show(
									GUI.clGeneralSettings.strTextApplicationRestart,
									MessageBoxButtons.OK,
									10,
									DialogResult.OK);

							// Called after the restart notice, and only when the caption changed.
							Program.WatchdogForce(false);
						}

						if (clButtonUnit.strBrowserLink != clEditUrl.strTextLower)
						{
							clButtonUnit.strBrowserLink = clEditUrl.strTextLower;
							// The link change is written independently of the caption, so changing
							// only the link shows no restart notice.
							Program.clConfiguration.ChangeText(
									clButtonUnit.wBrowserLinkReference,
									clButtonUnit.strBrowserLink,
									bRefLanguage);
						}
					}
				}
			}
		}

		/// <summary>
		/// Timer callback on a thread pool thread; BeginInvoke queues the dialog onto the start
		/// page's UI thread without waiting for it.
		/// </summary>
		private void LongButtonPush(System.Object Sender)
		{
			////////////////////////////////////////////////////////////////////
			// WORKAROUND: The osk is presented on 12-item subpages if we call
			//             this function directly
			Program.clStartPage.BeginInvoke(new LongButtonPushInvokation(LongButtonPushInvoke));
		}

		//////////////////////////////////////////////////////////////////////////////
		//
		// OnMouseDown
		//
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Stays null unless a navigation lookup succeeds, which is what PushedEvent receives
			// otherwise.
			BaseForm clDestinationPage = null;
			Configuration.TButton clButtonUnit = (Configuration.TButton)Tag;
			// Assumes the button sits directly on a BaseForm; any other parent throws an
			// InvalidCastException here.
			BaseForm clSourcePage = (BaseForm)Parent;
			// Painting through CreateGraphics gives visible feedback immediately instead of
			// waiting for a queued repaint.
			PaintEventArgs clPaintArgs = new PaintEventArgs(CreateGraphics(), ClientRectangle);

			// Audible Notification

			GUI.Beep();

			m_boPushed = true;
			Draw(clPaintArgs, true);

			// Invisible buttons still beep, draw pushed and raise PushedEvent, but perform no
			// action.
			if (clButtonUnit.boVisible)
			{
				if (clButtonUnit.enFunction == ButtonFunction.Navigation)
				{
					if (GUI.clGUIPages.TryGetValue(clButtonUnit.wDestinationPageID, out clDestinationPage))
					{
						// Pressing a button that points to the current page does nothing beyond
						// the visual feedback.
						if (clSourcePage != clDestinationPage)
						{
							// Cleared before the page switch so that the button is drawn released
							// when its page is shown again.
							m_boPushed = false;

							if (GUI.boCheckPassword((BasePage)clDestinationPage))
							{
								clDestinationPage.Show();
								clDestinationPage.BringToFront();
							}
							// Runs whether or not the password check passed.
							GUI.FreePageMemory(clDestinationPage, clSourcePage);
						}
					}
				}
				else if (clButtonUnit.enFunction == ButtonFunction.Browser)
				{
					// Reset so that only a timer that fires during this press counts as a long
					// press.
					m_boLongPush = false;
					// Period Infinite makes the timer fire once, 3000 ms after the press.
					m_clTimerButtonPressDuration = new System.Threading.Timer(
							new TimerCallback(LongButtonPush),
							null, 3000, System.Threading.Timeout.Infinite);
				}
			}

			if (m_clPushedHandler != null)
				m_clPushedHandler(clDestinationPage);
		}
		//////////////////////////////////////////////////////////////////////////////
		//
		// OnMouseUp
		//
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			// Release is drawn immediately, the same way as the press.
			PaintEventArgs clPaintArgs = new PaintEventArgs(CreateGraphics(), ClientRectangle);
			Configuration.TButton clButtonUnit = (Configuration.TButton)Tag; 

			m_boPushed = false;
			Draw(clPaintArgs, true);

			if (clButtonUnit.enFunction == ButtonFunction.Browser)
			{
				// Disposing the timer before it fires prevents the long-press dialog.
				if (m_clTimerButtonPressDuration != null)
					m_clTimerButtonPressDuration.Dispose();
				m_clTimerButtonPressDuration = null;

				if (!m_boLongPush)
				{
					// A short press, meaning one released within 3 seconds, opens the configured
					// link in the browser view.
					Program.clBrowserNavigation.Show(clButtonUnit.strBrowserLink);
				}
			}
		}
	}
}

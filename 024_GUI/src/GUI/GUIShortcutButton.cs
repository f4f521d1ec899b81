/*
 * A page shortcut button. It paints a pushed or released bitmap with its caption, and on press it
 * navigates to the destination page stored in its TButton Tag, after a password check. The static
 * PushedEvent is raised with that destination, or with null when there is none. LongButtonPush
 * matches a System.Threading.Timer callback and queues LongButtonPushInvoke onto the start page's
 * thread. That method opens an edit dialog and writes a changed caption or browser link back into
 * the configuration texts. Press, release and long press all cast Tag to TButton, so Tag must hold
 * one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Configuration;

namespace GUI
{
    public class GUIShortcutButton : GUIInteractionUnit
    {
        /// <summary>
        /// GUIPage compares this with ShortcutBar to decide which buttons are copied onto later
        /// sub-pages.
        /// </summary>
        public ShortcutLocation enShortcutLocation;
        public ShortcutPosition enShortcutPosition;

        /// <summary>
        /// Serves only as a template: Draw copies it before writing the caption, so text never
        /// builds up on it.
        /// </summary>
        public Bitmap clBitmapReleased;

         public Bitmap clBitmapPushed;

         /// <summary>
         /// The caption rectangle is derived from this outline.
         /// </summary>
         public Rectangle clBtnOutline;

         public static event ShortcutButtonPushedDelegate PushedEvent;

         /// <summary>
         /// Chooses the bitmap and text colour used by Draw; set on press and cleared on release or
         /// on navigation.
         /// </summary>
         private bool m_boPushed;

         private System.Threading.Timer m_clTimerButtonPressDuration;
         private bool m_boLongPush;

        public delegate void ShortcutButtonPushedDelegate(BaseForm clDestinationPage);

        public GUIShortcutButton(ShortcutLocation enShortcutLocation)
        {
            this.enShortcutLocation = enShortcutLocation;
        }

        /// <summary>
        /// Copies Tag, Text, Size, Location and enShortcutPosition from the source; other fields
        /// keep their defaults.
        /// </summary>
        public GUIShortcutButton(GUIShortcutButton clSource)
        {
            Tag = clSource.Tag;
            Text = clSource.Text;
            Size = clSource.Size;
            Location = clSource.Location;
            enShortcutPosition = clSource.enShortcutPosition;

        }

        /// <summary>
        /// Each call copies the state bitmap, writes the caption into it and then copies it to the
        /// target graphics. The text band starts 12 px down and is 24 px shorter than the outline,
        /// so an outline 80 px high gives a 56 px band from y 12. The pushed state adds
        /// csdwFontOffsetPushedY to the top.
        /// </summary>
        public override void Draw(PaintEventArgs clPaintArgs, bool boRefresh)
        {
            Font clFont = GUI.CreateFont(FontSizeAndStyle.Large);
            StringFormat clStringFormat = new StringFormat();

            Rectangle clRectangle;
            // With boRefresh, the clip rectangle is also the source region, so only the affected
            // part is copied. Otherwise the whole button image is drawn into the clip rectangle.
            if (boRefresh)
                clRectangle = clPaintArgs.ClipRectangle;
            else
                clRectangle = new Rectangle(0, 0, this.Width, this.Height);

            clStringFormat.LineAlignment = StringAlignment.Center;

            if (m_boPushed)
            {
                Rectangle clTextRectangle_Pushed = new Rectangle(GUI.cwShortcutCaptionBorder, 12 + GUI.csdwFontOffsetPushedY, this.clBtnOutline.Width - GUI.cwShortcutCaptionBorder - GUI.cwFunctionBorderRight, this.clBtnOutline.Height - 24);
                Bitmap clBitmap_Pushed = new Bitmap(clBitmapPushed);
                Color clFontColor_Pushed = GUI.clTextColorOffPushed;

                Graphics clGraphics_Pushed = Graphics.FromImage(clBitmap_Pushed);

                using (SolidBrush clBrush_Pushed = new SolidBrush(clFontColor_Pushed))
                    clGraphics_Pushed.DrawString(Text, clFont, clBrush_Pushed, (RectangleF)clTextRectangle_Pushed, clStringFormat);
                clGraphics_Pushed.Dispose();
                // The font is disposed in each branch once the caption has been drawn.
                clFont.Dispose();
                clPaintArgs.Graphics.DrawImage(clBitmap_Pushed, clPaintArgs.ClipRectangle, clRectangle, GraphicsUnit.Pixel);
                clBitmap_Pushed.Dispose();
            }
            else
            {

                Rectangle clTextRectangle_Released = new Rectangle(GUI.cwShortcutCaptionBorder, 12, this.clBtnOutline.Width - GUI.cwShortcutCaptionBorder - GUI.cwFunctionBorderRight, this.clBtnOutline.Height - 24);
                Bitmap clBitmap_Released = new Bitmap(clBitmapReleased);

                Color clFontColor_Released = GUI.clTextColorOffReleased;

                Graphics clGraphics_Released = Graphics.FromImage(clBitmap_Released);                

                using (SolidBrush clBrush_Released = new SolidBrush(clFontColor_Released))
                    clGraphics_Released.DrawString(Text, clFont, clBrush_Released, (RectangleF)clTextRectangle_Released, clStringFormat);
                clGraphics_Released.Dispose();
                clFont.Dispose();
                clPaintArgs.Graphics.DrawImage(clBitmap_Released, clPaintArgs.ClipRectangle, clRectangle, GraphicsUnit.Pixel);
                clBitmap_Released.Dispose();
            }            
            clStringFormat.Dispose();
             
        }

        /// <summary>
        /// Does nothing: Draw covers the surface with the full bitmap.
        /// </summary>
        public override void DrawBackground(PaintEventArgs clPaintArgs)
        {
            //Ignore paint background messages
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e, true) ;
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            DrawBackground(pevent);
        }

        /// <summary>
        /// Acts only when both the caption and the link references differ from
        /// Program.LastValue_UInt16. For the password check, the system-wide protection user takes
        /// precedence over the browser-link edit user.
        /// </summary>
        private void LongButtonPushInvoke()
        {
            Configuration.TButton clButtonInteractionUnit = (TButton)Tag;
            m_boLongPush = true;
            if (clButtonInteractionUnit.wCaptionReference != Program.LastValue_UInt16 && clButtonInteractionUnit.wBrowserLinkReference != Program.LastValue_UInt16)
            {
                bool boPwdOn = GUI.clGeneralSettings.boPasswordProtectionSystemAll || GUI.clGeneralSettings.boPasswordProtectionEditBrowserLink;
                UInt16 wUserID;
                if (GUI.clGeneralSettings.boPasswordProtectionSystemAll)
                    wUserID = GUI.clGeneralSettings.wPasswordUserSystemAll;
                else
                    wUserID = GUI.clGeneralSettings.wPasswordEditBrowserLink;
                
                DialogEditURL clDlgUrl = new DialogEditURL(clButtonInteractionUnit.strCaption, clButtonInteractionUnit.strBrowserLink, boPwdOn, wUserID);
                if (GUI.boCheckPassword(clDlgUrl))
                {
                    DialogResult clResult = clDlgUrl.ShowDialog();
                    if (clResult == DialogResult.OK)
                    {
                        DialogResult clResult2;
                        byte bLanguage;
                        if (GUI.clGeneralSettings.boLanguageRuntimeChangeable)
                        {
                            // Per the inline comment, 255 stands for all languages. Otherwise the
                            // current language ID is cut to a byte.
                            clResult2 = Touch2MessageBox.Show(GUI.clGeneralSettings.strTextChangeBrowserLinkForAllLanguages, MessageBoxButtons.YesNo);
                            if (clResult2 == DialogResult.Yes)
                                bLanguage = 255; // all languages
                            else
                                bLanguage = (byte)GUI.clGeneralSettings.wLanguageID;
                        }
                        else
                            bLanguage = (byte)GUI.clGeneralSettings.wLanguageID;
                        // A changed caption is stored, the restart message is shown, and
                        // WatchdogForce(false) is called. A changed link is only stored.
                        if (clButtonInteractionUnit.strCaption != clDlgUrl.strTextUpper)
                        {
                            clButtonInteractionUnit.strCaption = clDlgUrl.strTextUpper;
                            Program.clConfiguration.ChangeText(clButtonInteractionUnit.wCaptionReference, clButtonInteractionUnit.strCaption, bLanguage);
                            Touch2MessageBox.Show(GUI.clGeneralSettings.strTextApplicationRestart, MessageBoxButtons.OK, 10, DialogResult.OK);
                            Program.WatchdogForce(false);
                        }
                        if (clButtonInteractionUnit.strBrowserLink != clDlgUrl.strTextLower)
                        {
                            clButtonInteractionUnit.strBrowserLink = clDlgUrl.strTextLower;
                            Program.clConfiguration.ChangeText(clButtonInteractionUnit.wBrowserLinkReference, clButtonInteractionUnit.strBrowserLink, bLanguage);
                        }                       
                    }
                }
            }
        }

        /// <summary>
        /// Matches the timer callback signature. BeginInvoke queues the work on the start page's
        /// thread without blocking the timer thread.
        /// </summary>
        private void LongButtonPush(object Sender)
        {
            Program.clStartPage.BeginInvoke(new MethodInvoker(LongButtonPushInvoke));
        }
        

        /// <summary>
        /// The base call resets the standby timer. The button then beeps and repaints as pushed
        /// right away. Navigation happens only for a visible navigation button whose destination is
        /// found in clGUIPages and is not the current page. FreePageMemory is called even when the
        /// password check fails. Any other function only shows the preview message box.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);

            BaseForm clDestinationPage = null;
            TButton clButtonInteractionUnit = (TButton)Tag;            
            // Parent must be a BaseForm, or this cast throws.
            BaseForm clCurrentPage = (BaseForm)Parent;            
            // Drawing through CreateGraphics over the whole client area shows the pushed state at
            // once, without waiting for a paint message.
            PaintEventArgs paintArgs = new PaintEventArgs(CreateGraphics(), ClientRectangle);
            GUI.Beep();
            m_boPushed = true;
                Draw(paintArgs, true);

                if(clButtonInteractionUnit.boVisible)
                {
                    if (clButtonInteractionUnit.enFunction == ButtonFunction.Navigation)
                    {
                        if (GUI.clGUIPages.TryGetValue(clButtonInteractionUnit.wDestinationPageID, out clDestinationPage))
                        {
                            if (clCurrentPage != clDestinationPage)
                            {
                                // Cleared before the page change, so the button is not left in its
                                // pushed state.
                                m_boPushed = false; // page change is initiated
                                if (GUI.boCheckPassword((BasePage)clDestinationPage))
                                {
                                    clDestinationPage.Show();
                                    clDestinationPage.BringToFront();
                                }
                                GUI.FreePageMemory(clDestinationPage, clCurrentPage);
                            }
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("This function is not available in the preview!", "Function not available!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        m_boPushed = false;
                        Invalidate();
                    }
                }

                // Raised for every press, with null when no navigation took place.
                if (PushedEvent != null)
                    PushedEvent(clDestinationPage);
        }

        /// <summary>
        /// Does not call the base method, so the static ReleasedEvent is not raised for shortcut
        /// buttons.
        /// </summary>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            PaintEventArgs paintArgs = new PaintEventArgs(CreateGraphics(), ClientRectangle);
            TButton clButtonInteractionUnit = (TButton)Tag;
            
                m_boPushed = false;

                Draw(paintArgs, true);
            
            if (clButtonInteractionUnit.enFunction == ButtonFunction.Browser)
            {
                // The press-duration timer is disposed and cleared only for Browser buttons.
                if (m_clTimerButtonPressDuration != null)
                    m_clTimerButtonPressDuration.Dispose();
                m_clTimerButtonPressDuration = null;
            }
        }
    }
}

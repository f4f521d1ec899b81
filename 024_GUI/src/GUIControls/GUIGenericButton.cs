using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GUIControls
{
    /// <summary>
    /// Summary description for GUIGenericButton.
    /// </summary>
    public class GUIGenericButton : UserControl
    {
        private String m_strCaption;
        public int sdwFontSize;

        private bool m_boSelected;
        private bool m_boCanFocus;
        public DialogResult enDialogResult;
        private bool m_boLongPush = false;

        private System.Threading.Timer m_clTimerButtonPressDuration = null;

        public event EventHandler PushedLong;
        public event EventHandler PushedShort;

        /// <summary>
        /// Caption for the button. Drawn into button if not null <example>strButtonTitle</example>
        /// </summary>
        public String strCaption
        {
            get { return m_strCaption; }
            set
            {
                m_strCaption = value;
                Invalidate();
            }
        }

        public bool boSelected
        {
            get { return m_boSelected; }
            set
            {
                m_boSelected = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Hides the base Enabled only so a change also repaints; Draw picks the locked bitmap from
        /// this value, so a disabled button always shows m_clBmpLocked.
        /// </summary>
        public bool Enabled 
        {
            get {return base.Enabled;}
            set
            {
                base.Enabled = value;
                Invalidate();
            }
        }


        /// <summary>
        /// Enables/disables the button focussing via Tab key navigation (Symbian solution).
        /// </summary>
        public bool boCanFocus
        {
            get { return m_boCanFocus; }
            set
            {
                m_boCanFocus = value;

                // TabStop follows this flag, so only buttons with boCanFocus set take part in Tab
                // navigation; the constructor starts every button with TabStop off.
                TabStop = value;
            }
        }

        /// <summary>
        /// When true, every press resets the stand-by timer in the MouseDown handler, so touching
        /// the button counts as operator activity.
        /// </summary>
        public bool boRetriggerStandByTimer = true;

        /// <summary>
        /// Runs on the UI thread after the long press timer fires. m_boLongPush stays true until
        /// the next press, so the release after a long press skips PushedShort.
        /// </summary>
        private void LongButtonPushInvoke()
        {
            m_boLongPush = true;
            if (PushedLong != null)
            {
                Configuration.TButton clButton = (Configuration.TButton)Tag;
                PushedLong(this, null);
            }
        }

        /// <summary>
        /// timer called
        /// </summary>
        /// <param name="Sender"></param>
        private void LongButtonPush(Object Sender)
        {
            //explicit multi thread handling
            GUI.Program.clStartPage.BeginInvoke(new GUI.LongButtonPushInvokation(LongButtonPushInvoke));
        }

        /// <summary>
        /// m_boPushed is true only between OnMouseDown and OnMouseUp; m_boSnapIn makes the selected
        /// state also draw the pushed look.
        /// </summary>
        private bool m_boPushed;
        private bool m_boSnapIn;

        /// <summary>
        /// Private copies of the caller's bitmaps, because icons are drawn into them and the caller
        /// may hand the same bitmaps to many buttons.
        /// </summary>
        private System.Drawing.Bitmap m_clBmpReleased;
        private System.Drawing.Bitmap m_clBmpPushed;
        private System.Drawing.Bitmap m_clBmpLocked;

        /// <summary>
        /// The GUIGenericButton constructior
        /// </summary>
        /// <param name="clBmpReleased">Bitmap used in the released state.</param>
        /// <param name="clBmpPushed">Bitmap used in the pushed state.</param>
        /// <param name="clBmpLocked">Bitmap used in the locked state.clBmpLocked.</param>
        /// <param name="clTopLeft">The client area coordinates of the top left corner 
        /// of the button using the BmpReleased bounding rectangle.</param>
        /// <param name="boSnapIn">Sets the toggle button selected state. Press it and it stays down.
        /// Press it again and it pops back up (like the ON/OFF buttons).</param>
        public GUIGenericButton(Bitmap clBmpReleased, Bitmap clBmpPushed, Bitmap clBmpLocked, Point clTopLeft, bool boSnapIn)
        {
            CommonConstructor(clBmpReleased, clBmpPushed, clBmpLocked, clTopLeft, boSnapIn);
        }

        public GUIGenericButton(Bitmap clBmpReleased, Bitmap clBmpPushed, Point clTopLeft, bool boSnapIn)
        {
            CommonConstructor(clBmpReleased, clBmpPushed, null, clTopLeft, boSnapIn);
        }

        /// <param name="clBmpPushed">Bitmap used in the pushed state.</param>
        /// <param name="clBmpReleased">Bitmap used in the released state.</param>
        /// <param name="clBmpLocked">Bitmap used in the locked state.clBmpLocked.</param>
        /// <param name="clTopLeft">Position relative to parent</param>
        /// <param name="sdwIconReference">The value used to access the icon in the protocol.</param>
        /// <param name="boSnapIn">Sets the toggle button selected state. Press it and it stays down.Press it again and it pops back up (like the ON/OFF buttons).</param>
        public GUIGenericButton(Bitmap clBmpReleased, Bitmap clBmpPushed, Bitmap clBmpLocked, Point clTopLeft, int sdwIconReference, bool boSnapIn)
        {
            CommonConstructor(clBmpReleased, clBmpPushed, clBmpLocked, clTopLeft, boSnapIn);

            // Read and draw Icon
            String strIconPath = GUI.GUI.strSymbolPath + "X" + sdwIconReference.ToString("X4") + "_OffReleased.ico";
            // The released and locked icons sit centred; the pushed icon is moved down by
            // cwIconTextPushedOffset so it follows the pushed look. The icon file name is the
            // reference as four upper-case hex digits, e.g. 26 gives "X001A_Pushed.ico".
            DrawIcon(strIconPath, 0, m_clBmpReleased);

            strIconPath = GUI.GUI.strSymbolPath + "X" + sdwIconReference.ToString("X4") + "_Pushed.ico";
            DrawIcon(strIconPath, GUI.GUI.cwIconTextPushedOffset, m_clBmpPushed);

            strIconPath = GUI.GUI.strSymbolPath + "X" + sdwIconReference.ToString("X4") + "_OffLocked.ico";
            // This overload needs a locked bitmap: with a null clBmpLocked, m_clBmpLocked stays
            // null and drawing into it fails.
            DrawIcon(strIconPath, 0, m_clBmpLocked);
                

        }

        /// <summary>
        /// Throws GUIException when the icon file is missing. The icon is centred on the released
        /// bitmap's size, so all three bitmaps are expected to have that size.
        /// </summary>
        private void DrawIcon(String strIconPath, int sdwIconOffsetY, Bitmap clButtonBitmap)
        {
            Stream f;
            if (File.Exists(strIconPath))
            {
                f = new FileStream(strIconPath, FileMode.Open, FileAccess.Read);
            }
            else
            {
                throw new GUI.GUIException("File: " + strIconPath + " not found !");

            }
            Icon lIcon = new Icon(f);
            // The stream is closed right after the Icon is built, so the Icon must not need the
            // file afterwards.
            f.Close();

            int cwLeft = (m_clBmpReleased.Width - lIcon.Width) / 2;
            int cwTop = (m_clBmpReleased.Height - lIcon.Height) / 2 + sdwIconOffsetY;

            Graphics ptrG = Graphics.FromImage(clButtonBitmap);
            ptrG.DrawIcon(lIcon, cwLeft, cwTop);
        }

        private void CommonConstructor(Bitmap clBmpReleased, Bitmap clBmpPushed, Bitmap clBmpLocked, Point clTopLeft, bool boSnapIn)
        {
            // Released and pushed bitmaps are required; the locked bitmap may be null, in which
            // case the disabled state has nothing to draw.
            if (clBmpReleased == null || clBmpPushed == null)
            {
                throw new GUI.GUIException(@"Invalid parameter in the GUIGenericButton constructor: 
                    No button bitmaps specified!");
            }

            TabStop = false; // Symbian solution

            m_clBmpReleased = new Bitmap(clBmpReleased);
            m_clBmpPushed = new Bitmap(clBmpPushed);

            if (clBmpLocked != null)
            {
                m_clBmpLocked = new Bitmap(clBmpLocked);
            }


            Location = clTopLeft;
            m_boSnapIn = boSnapIn;

            // The button takes the size of the released bitmap, so that bitmap also sets the hit
            // area.
            Size = new System.Drawing.Size(m_clBmpReleased.Width, m_clBmpReleased.Height);
            MouseDown += new MouseEventHandler(GUIGenericButton_MouseDown);
        }

        private void GUIGenericButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (boRetriggerStandByTimer)
            {
                GUI.Program.ResetStandByTimer();
            }
        }

        /// <summary>
        /// With boRefresh true only the clip area is copied from the bitmap, at the same
        /// coordinates, so a partial repaint draws just the matching part of the bitmap.
        /// </summary>
        public void Draw(PaintEventArgs e, Boolean boRefresh)
        {
            Rectangle clRectSrc;
            Bitmap clBitmap;
            Color clTextColor;

            //Select the button bitmap
            if (Enabled)
            {
                // A snap-in button keeps the pushed look while selected even after release; a
                // plain button shows it only while held.
                if (m_boPushed == true
                    || m_boSnapIn && boSelected)
                {
                    // Select the bitmap according to the state
                    clBitmap = m_clBmpPushed;
                    clTextColor = GUI.GUI.clTextColorOffPushed;

                    // Calculate the bitmap clienting area
                    clRectSrc = new Rectangle(this.ClientRectangle.X
                        , this.ClientRectangle.Y + GUI.GUI.csdwFontOffsetPushedY
                        , this.ClientRectangle.Width
                        , this.ClientRectangle.Height - GUI.GUI.cwFunctionBorderBottom);
                }
                else
                {
                    // Select the bitmap according to the state
                    clBitmap = m_clBmpReleased;
                    clTextColor = GUI.GUI.clTextColorOffReleased;

                    // Calculate the bitmap clienting area
                    clRectSrc = new Rectangle(this.ClientRectangle.X
                        , this.ClientRectangle.Y
                        , this.ClientRectangle.Width
                        , this.ClientRectangle.Height - GUI.GUI.cwFunctionBorderBottom);

                }

            }
            else
            {
                clBitmap = m_clBmpLocked;
                clTextColor = GUI.GUI.clTextColorOffReleased;

                // Calculate the bitmap clienting area
                clRectSrc = new Rectangle(this.ClientRectangle.X
                    , this.ClientRectangle.Y
                    , this.ClientRectangle.Width
                    , this.ClientRectangle.Height - GUI.GUI.cwFunctionBorderBottom);
            }

            // Draw the button
            Rectangle clRectWork;
            // The source rectangle equals the destination, so the bitmap is drawn 1:1 with no
            // scaling.
            if (boRefresh)
            {
                clRectWork = e.ClipRectangle;
            }
            else
            {
                clRectWork = new Rectangle(0, 0, this.Width, this.Height);
            }

            if (clBitmap != null)
            e.Graphics.DrawImage(clBitmap //Image Object
                , e.ClipRectangle //destination rectangle
                , clRectWork //source rectangle
                , GraphicsUnit.Pixel
                );



            // Draw caption
            if ((strCaption != null) && (strCaption != ""))
            {
                Font clTmpFont = GUI.GUI.CreateFont(GUI.FontSizeAndStyle.Large);
                StringFormat clTmpStringFormat = new StringFormat();

                clTmpStringFormat.LineAlignment = StringAlignment.Center;
                clTmpStringFormat.Alignment = StringAlignment.Center;

                Brush clTmpBrush = new SolidBrush(clTextColor);

                e.Graphics.DrawString(strCaption, clTmpFont, clTmpBrush, clRectSrc, clTmpStringFormat);
            }


        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e, true);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Set before Focus and the base call so that handlers raised from here already see the
            // button as pushed.
            m_boPushed = true;


            /* Set focus first to trigger possible OnValidating Event of the control
             * which has previously the focus. This Event is used in GUINumericalTextBox 
             * to validate input*/
            if (boCanFocus)
            {
                Focus();
            }

            // boSelected flips on every press, also for buttons that are not snap-in; only the
            // drawing ignores it there.
            GUI.GUI.Beep();

            // Manage (select, unselect) the button
            boSelected = !boSelected;

            // Call OnMouseDown event (from Windows)
            base.OnMouseDown(e);

            // If button state change (so color)
            if (m_boPushed)
            {
                Invalidate();
            }

            // A one-shot timer: after 3000 ms held down it raises PushedLong via the start page.
            // It is only cancelled in OnMouseUp; a press that never gets a MouseUp keeps its
            // timer.
            m_boLongPush = false;
            m_clTimerButtonPressDuration = new System.Threading.Timer(
                new System.Threading.TimerCallback(LongButtonPush),
                null,
                3000,
                System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Releasing disposes the pending long press timer, so a release before 3000 ms gives only
        /// PushedShort. If the timer already fired, m_boLongPush is set and PushedShort is skipped.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            Configuration.TButton clButton = (Configuration.TButton)Tag;
            base.OnMouseUp(e);

            // State of button change
            m_boPushed = false;


            // a believed long push
            if (m_clTimerButtonPressDuration != null)
            {
                m_clTimerButtonPressDuration.Dispose();
                m_clTimerButtonPressDuration = null;
            }

            // if there was a else a long push this is a true short push
            if ((!m_boLongPush))
            {
                if (PushedShort != null)
                {
                    PushedShort(this, null);
                }
            }

            // Update button
            Invalidate();
        }
    }
}

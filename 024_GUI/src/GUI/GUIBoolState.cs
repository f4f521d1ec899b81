using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Configuration;

namespace GUI
{
    /// <summary>
    /// Represents a general status on the GUI2 user interface.
    /// </summary>
    public class GUIBoolState : GUIInteractionUnit
    {
        public delegate void PushedDelegate(GUIBoolState clGUIBoolState, MouseEventArgs clMouseEventArgs);

        /// <summary>
        /// Static, so all status controls share the subscribers of this event.
        /// </summary>
        public static event PushedDelegate PushedEvent;

        /// <summary>
        /// true : status is on
        /// </summary>
        bool m_boStateOn;
        /// <summary>
        /// alternating icon for on state
        /// </summary>
        Icon m_clIconStateOn;
        /// <summary>
        /// alternating icon for off state
        /// </summary>
        Icon m_clIconStateOff;

        /// <summary>
        /// Constructor of the inherited form of GUIBoolState.
        /// Only the state icons are loaded in advance as a member of the class.
        /// </summary>
        /// <param name="clConfigBoolState">configuration information about the status</param>
        /// <param name="boLargeControl">control size = CONTROL_LARGE or CONTROL_SMALL (default)</param>
        /// <param name="wTopLeftX">left x-position</param>
        /// <param name="wTopLeftY">top y-position</param>
        public GUIBoolState(Configuration.BoolState clConfigBoolState, bool boLargeControl, int wTopLeftX, int wTopLeftY) :
          base((InteractionUnit)clConfigBoolState, boLargeControl, wTopLeftX, wTopLeftY)
        {
            // Load the state icons
            // - Try to load the off symbol
            if (clConfigBoolState.wOffSymbolFileRef != 0xFFFF)
            {
                // File name is the symbol path, "X", the reference as four upper-case hex digits
                // and a suffix. Example: reference 26 gives "X001A_OffReleased.ico". The on symbol
                // is read with the same suffix.
                String strImageFileName = GUI.strSymbolPath + "X" + clConfigBoolState.wOffSymbolFileRef.ToString("X4") + "_OffReleased.ico";
                // A missing file throws FileNotFoundException, so the constructor fails. A
                // reference of 0xFFFF skips loading and leaves the icon null.
                Stream stmImageFileStream = new FileStream(strImageFileName, FileMode.Open, FileAccess.Read);
                m_clIconStateOff = new Icon(stmImageFileStream);
                // The icon is built before the stream is closed, so the icon data is read while
                // the file is still open.
                stmImageFileStream.Close();
            }
            if (clConfigBoolState.wOnSymbolFileRef != 0xFFFF)
            {
                String strImageFileName = GUI.strSymbolPath + "X" + clConfigBoolState.wOnSymbolFileRef.ToString("X4") + "_OffReleased.ico";
                Stream stmImageFileStream = new FileStream(strImageFileName, FileMode.Open, FileAccess.Read);
                m_clIconStateOn = new Icon(stmImageFileStream);
                stmImageFileStream.Close();
            }
        }

        /// <summary>
        /// sets the on state and redraws the display element
        /// </summary>
        /// <param name="boOn">state of the function (true = on; false = off)</param>
        public void SetState(bool boOn)
        {
            PaintEventArgs clPaintArgs = new PaintEventArgs(this.CreateGraphics(), this.ClientRectangle);
            m_boStateOn = boOn;
            this.Draw(clPaintArgs, true);
            clPaintArgs.Graphics.Dispose();
        }

        /// <summary>
        /// draws the status with its caption or icon on the background image
        /// matching the control size.
        /// </summary>
        /// <param name="clPaintArgs">arguments to be used for painting the display element</param>
        /// <param name="boRefresh">true, only changes; false, all is painted</param>
        public override void Draw(PaintEventArgs clPaintArgs, bool boRefresh)
        {
            Configuration.BoolState clConfigFunction = (Configuration.BoolState)this.Tag;

            // Get a copy of the background image
            Bitmap clImage;
            int dwIconCenterPosY;
            if (this.boLargeControl == true)
            {// Background image is large format
                // A new copy is made on every Draw, so text and icons are never drawn into the
                // shared background image.
                clImage = new Bitmap(GUI.clImageStatusLarge); // copy of a large format image
                dwIconCenterPosY = GUI.csdwLargeControlIconCenterPosY;
            }
            else
            {
                clImage = new Bitmap(GUI.clImageStatusSmall); // copy of a small format image
                dwIconCenterPosY = GUI.csdwSmallControlIconCenterPosY;
            }

            Rectangle clPaintRect;
            if (boRefresh == true) // if true, only the changes are shown
                clPaintRect = clPaintArgs.ClipRectangle;
            else
                clPaintRect = new Rectangle(0, 0, this.Width, this.Height);

            // All drawing goes into the copy first, and the copy is then put on screen in one
            // DrawImage call.
            Graphics clBitmapHandle = Graphics.FromImage(clImage);
            // text string(s) or icon must be painted on the copy and used for painting the image

            //  decide if there is text or an icon
            if (clConfigFunction.enViewMode == ViewMode.Text)
            {
                // The caption matches the state and is centred in the function area, which is
                // taller for large controls.
                Font clFont = GUI.CreateFont(FontSizeAndStyle.Large);
                StringFormat clFormat = new StringFormat();
                RectangleF clTextSpace;
                if (this.boLargeControl == true)
                {
                    clTextSpace = new RectangleF((float)GUI.cwFunctionBorderLeft, (float)GUI.cwFunctionBorderTop, (float)GUI.cwFunctionWidth, (float)GUI.cwFunctionLargeHeight);
                }
                else
                {
                    clTextSpace = new RectangleF((float)GUI.cwFunctionBorderLeft, (float)GUI.cwFunctionBorderTop, (float)GUI.cwFunctionWidth, (float)GUI.cwFunctionHeight);
                }
                clFormat.LineAlignment = StringAlignment.Center;
                clFormat.Alignment = StringAlignment.Center;
                Color clTextColor = GUI.clTextColorStatus;
                String strText;
                if (m_boStateOn == true)
                    strText = clConfigFunction.strOnCaption;
                else
                    strText = clConfigFunction.strOffCaption;

                SolidBrush clBrush = new SolidBrush(clTextColor);
                clBitmapHandle.DrawString(strText, clFont, clBrush, clTextSpace, clFormat); // draw the text
                // draw the place
                clPaintArgs.Graphics.DrawImage(clImage, clPaintArgs.ClipRectangle, clPaintRect, GraphicsUnit.Pixel);
                clBrush.Dispose();
                clFormat.Dispose();
                clFont.Dispose();
            }
            else // icon view
            {
                // prepare the Icon, which is part of the display element
                Icon clFunctionIcon;
                if (m_boStateOn == true)
                {
                    clFunctionIcon = this.m_clIconStateOn;
                }
                else
                {
                    clFunctionIcon = this.m_clIconStateOff;
                }
                // Without an icon for the current state, only the background is drawn.
                if (clFunctionIcon != null)
                {
                    clBitmapHandle.DrawIcon(clFunctionIcon, GUI.csdwIconCenterPosX, dwIconCenterPosY);
                }
                // draw the place
                clPaintArgs.Graphics.DrawImage(clImage, clPaintArgs.ClipRectangle, clPaintRect, GraphicsUnit.Pixel);
            }
            clBitmapHandle.Dispose();
            clImage.Dispose();
        }

        /// <summary>
        /// overwrites the paint-event for own painting management
        /// </summary>
        /// <param name="e">information about the paint event</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base handler runs first, so Paint event subscribers are called before the status
            // is drawn.
            base.OnPaint(e);
            Draw(e, true);
        }

        /// <summary>
        /// raises the pushed event of the status
        /// </summary>
        /// <param name="e">parameters of the mouse event</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Raised on every press, with no Enabled check in this class.
            if (PushedEvent != null) // raise EVENT
              {
                PushedEvent(this, e);
              }
        }
    }
}

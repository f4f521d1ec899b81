/*
 * Renders a configured picture into a one-time cached bitmap and provides a key type with its
 * comparer for interaction-unit lookups. GUIPictureBox does all of its work in the constructor: it
 * sizes itself from grid units, loads the image named by the picture reference, scales it to fit
 * while keeping its aspect ratio, and composes it onto a background-filled bitmap aligned by
 * display column. At paint time, OnPaint calls Draw, which only copies that cached bitmap.
 * GUIInteractionUnitId is a plain value holder, and EqualityComparer compares these holders field
 * by field for use as dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FileHandling.Logging;
using SoundPlaying;

namespace GUI
{
    /*****************************************************************************
    * GUIInteractionUnit
    *****************************************************************************/
    /// <summary>
    /// Picture box and helper classes used by GUI interaction units
    /// </summary>
    /*****************************************************************************
   * Structure definitions
   *****************************************************************************/
		#region internal classes

        public class GUIPictureBox : GUIInteractionUnit
        {
            /// <summary>
            /// This is the horizontal shift applied to the location passed in, so the box lines up
            /// with the page's function border.
            /// </summary>
            private readonly int m_csdwOffsetX = GUI.cwFunctionBorderLeft;
            private const int m_csdwOffsetY = 0;
            /// <summary>
            /// These are pixel gaps between adjacent grid units. They are added once for each unit
            /// after the first when spanning several units.
            /// </summary>
            private const int m_csdwClearanceX = 13;
            private const int m_csdwClearanceY = 40;

            private DisplayColumn m_enDisplayColumn;
            /// <summary>
            /// This bitmap holds the composed picture. It stays null when the picture reference is
            /// invalid, and Draw then paints nothing.
            /// </summary>
            private Bitmap m_clBitmap;

            /*****************************************************************************
            * GUIPictureBox() Constructor
            *****************************************************************************/
            /// <summary>
            /// create picture box object
            /// </summary>
            /*****************************************************************************
            * Function parameters
            *****************************************************************************/
            /// <param name="clConfigPictureBox">TPictureBox object reference from Config</param>
            /// <param name="wTopLeftX">left x position inside page</param>
            /// <param name="wTopLeftY">top y position inside page</param>
            /// <param name="boShortcutBarVisible">whether the shortcut bar is shown or not</param>
            /// <param name="enDisplayColumn">one of three colums designated to either max 3 GUI_InteractionUnits or max. one PictureBox</param>
            public GUIPictureBox(Configuration.TPictureBox clConfigPictureBox, int wTopLeftX, int wTopLeftY, bool boShortcutBarVisible, DisplayColumn enDisplayColumn)
            {
                // With an invalid picture reference, no size, location, caption or bitmap is set.
                if (clConfigPictureBox.wPictureReference != Configuration.InteractionUnit.cwInvalidReference)
                {
                    // Three Colums are available on GUI page when no Slider or PictureBox
                    m_enDisplayColumn = enDisplayColumn;

                    wTopLeftX += m_csdwOffsetX;
                    wTopLeftY += m_csdwOffsetY;

                    // For example, a box two units wide and three high is 2 function widths plus
                    // 13 pixels across, and 3 function heights plus 2 × 40 = 80 pixels tall.
                    int sdwPictureBoxWidth = clConfigPictureBox.clSize.Width * GUI.cwFunctionWidth + (clConfigPictureBox.clSize.Width - 1) * m_csdwClearanceX;
                    int sdwPictureBoxHeight = clConfigPictureBox.clSize.Height * GUI.cwFunctionHeight + (clConfigPictureBox.clSize.Height - 1) * m_csdwClearanceY;
                    
                    Tag = clConfigPictureBox;
                    Text = clConfigPictureBox.strCaption;
                    Size = new Size(sdwPictureBoxWidth, sdwPictureBoxHeight);
                    Location = new Point(wTopLeftX, wTopLeftY);
                    
                    // The file name is "X" followed by the reference as four uppercase hex digits.
                    // For example, reference 26 becomes "X001A", and the configured extension is
                    // appended next.
                    string strImagePath = System.IO.Path.Combine(GUI.cstrPicturesPath, "X" + clConfigPictureBox.wPictureReference.ToString("X4"));
                    strImagePath += GUI.strPicturesFileExtension;

                    Bitmap clBitmap;

                    clBitmap = GUI.clGetBitmap(strImagePath);
                    // The image is scaled to fit inside the box, so it can leave blank space on
                    // one axis, which the placement below distributes.
                    Bitmap clResizedBitmap = ResizeImage(clBitmap, Size);

                    m_clBitmap = new Bitmap(Width, Height);
                    Graphics gfx = Graphics.FromImage(m_clBitmap);
                    BackColor = GUI.clColorBackground;

                    // The background color is filled in first, so the blank margins around the
                    // scaled image match the page. This is why DrawBackground can stay empty.
                    gfx.FillRectangle(new SolidBrush(BackColor), ClientRectangle);
                    Rectangle rcSource;
                    Rectangle rcDest;
                    int sdwStartX, sdwStartY;

                    rcSource = new Rectangle(0, 0, clResizedBitmap.Width, clResizedBitmap.Height);
                    // The image is always centered vertically. Only the horizontal position
                    // depends on the column.
                    sdwStartY = (Size.Height - clResizedBitmap.Height) / 2;

                    // For example, with a 373-pixel-wide box and a 200-pixel-wide image, Left
                    // starts at 0, Middle at 173 / 2 = 86, and Right at 173.
                    switch (m_enDisplayColumn)
                    {
                        case DisplayColumn.Left:
                            sdwStartX = 0;
                            rcDest = new Rectangle(sdwStartX, sdwStartY, clResizedBitmap.Width, clResizedBitmap.Height);
                            break;
                        case DisplayColumn.Middle:
                            sdwStartX = (Size.Width - clResizedBitmap.Width) / 2;
                            rcDest = new Rectangle(sdwStartX, sdwStartY, clResizedBitmap.Width, clResizedBitmap.Height);
                            break;
                        case DisplayColumn.Right:
                            sdwStartX = (Size.Width - clResizedBitmap.Width);
                            rcDest = new Rectangle(sdwStartX, sdwStartY, clResizedBitmap.Width, clResizedBitmap.Height);
                            break;
                        default:
                            // Any column value outside the three handled ones stops construction
                            // with an exception.
                            throw new GUIException("Exception in GUIPictureBox.Paint(): Unknown DisplayColumn " + m_enDisplayColumn);
                    }
                    gfx.DrawImage(clResizedBitmap, rcDest, rcSource, GraphicsUnit.Pixel);
                }
            }

            /*****************************************************************************
            * ResizeImage
            *****************************************************************************/
            /// <summary>
            /// Resize the image by scaling it to specified size with same aspect ratio.
            /// </summary>
            /*****************************************************************************
            * Function parameters
            *****************************************************************************/
            /// <param name="clSourceImage">source image</param>
            /// <param name="clDestinationSize">size of the expected image to be scaled to</param>
            private Bitmap ResizeImage(Bitmap clSourceImage, Size clDestinationSize)
            {
                Bitmap clResizedBitmap;
                Graphics gfx;
                float fAspectRatioSource;
                float fAspectRatioDestination;
                int sdwScaledWidth;
                int sdwScaledHeight;

                // The aspect ratios decide which side limits the scaling. If the source is
                // relatively wider, the width is pinned to the destination width; otherwise the
                // height is pinned.
                fAspectRatioSource = (float)clSourceImage.Width / clSourceImage.Height;
                fAspectRatioDestination = (float)clDestinationSize.Width / clDestinationSize.Height;

                if (fAspectRatioSource >= fAspectRatioDestination)
                {
                    // For example, a 400×200 source (ratio 2.0) fitted into 300×300 (ratio 1.0)
                    // gets width 300 and height 200 × 300 / 400 = 150. The multiplication comes
                    // before the integer division so precision is kept.
                    sdwScaledWidth = clDestinationSize.Width;
                    sdwScaledHeight = clSourceImage.Height * sdwScaledWidth / clSourceImage.Width;
                }
                else
                {
                    sdwScaledHeight = clDestinationSize.Height;
                    sdwScaledWidth = clSourceImage.Width * sdwScaledHeight / clSourceImage.Height;
                }

                // This rectangle covers the whole source image.
                Rectangle rcDest = new Rectangle(0, 0, clSourceImage.Width, clSourceImage.Height);
                // This rectangle is the scaled target area. It also sets the size of the new
                // bitmap, and DrawImage stretches the full source into it.
                Rectangle rcSource = new Rectangle(0, 0, sdwScaledWidth, sdwScaledHeight);
                clResizedBitmap = new Bitmap(rcSource.Width, rcSource.Height);
                gfx = Graphics.FromImage(clResizedBitmap);
                gfx.DrawImage(clSourceImage, rcSource, rcDest, GraphicsUnit.Pixel);
                return clResizedBitmap;
            }

            /*****************************************************************************
            * DrawBackground()
            *****************************************************************************/
            /// <summary>
            /// Overwritten as no implementation required. Draw() does the needed work.
            /// </summary>
            /*****************************************************************************
            * Function parameters
            *****************************************************************************/
            /// <param name="clPaintArgs">mandatory</param>
            public override void DrawBackground(PaintEventArgs clPaintArgs)
            {
                // Nothing is drawn here because the background is already part of the cached
                // bitmap.
                return;
            }

            /*****************************************************************************
            * Draw()
            *****************************************************************************/
            /// <summary>
            /// Draw GUIInteractionUnit object
            /// </summary>
            /*****************************************************************************
            * Function parameters
            *****************************************************************************/
            /// <param name="clPaintArgs">mandatory</param>
            /// <param name="boRefresh">true: copy only the clipped area, false: draw the whole bitmap into it</param>
            public override void Draw(PaintEventArgs clPaintArgs, bool boRefresh)
            {
                Graphics gfx = clPaintArgs.Graphics;

                Rectangle rcSource;

                if (m_clBitmap != null)
                {
                    if (boRefresh)
                    {
                        // When refreshing, the same region of the cached bitmap is copied
                        // one-to-one into the clip area.
                        rcSource = clPaintArgs.ClipRectangle;
                    }
                    else
                    {
                        // Without refresh, the whole bitmap is scaled into the clip rectangle.
                        // This matches one-to-one only when the clip covers the full control.
                        rcSource = new Rectangle(0, 0, Width, Height);
                    }
                    gfx.DrawImage(m_clBitmap, clPaintArgs.ClipRectangle, rcSource, GraphicsUnit.Pixel);
                }
                return;
            }

            /*****************************************************************************
            * OnPaintBackground()
            *****************************************************************************/
            /// <summary>
            /// Paint background.
            /// </summary>
            /*****************************************************************************
            * Function parameters
            *****************************************************************************/
            /// <param name="pevent">mandatory</param>
            protected override void OnPaintBackground(PaintEventArgs pevent)
            {
                base.OnPaintBackground(pevent);
            }

            /*****************************************************************************
            * OnPaint()
            *****************************************************************************/
            /// <summary>
            /// Paint the picture box.
            /// </summary>
            /*****************************************************************************
            * Function parameters
            *****************************************************************************/
            /// <param name="e">mandatory</param>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                // Each paint goes through Draw in refresh mode, so only the invalidated area is
                // copied.
                Draw(e, true);
            }
        }

        /// <summary>
        /// This holds the attributes that identify an interaction unit's appearance, for use as a
        /// key with EqualityComparer.
        /// </summary>
        public class GUIInteractionUnitId
        {
            public Configuration.ParamDesc enParameterDescriptor;
            public string strBitmapName;
            public string strIconName;
            public int wPushedOffsetY;
            public string strCaption;
            public StringAlignment enAlignment;

            public GUIInteractionUnitId(Configuration.ParamDesc enParameterDescriptor, string strBitmapName, string strIconName, int wPushedOffsetY, string strCaption, StringAlignment enAlignment)
            {
                this.enParameterDescriptor = enParameterDescriptor;
                this.strBitmapName = strBitmapName;
                this.strIconName = strIconName;
                this.wPushedOffsetY = wPushedOffsetY;
                this.strCaption = strCaption;
                this.enAlignment = enAlignment;
            }
        }

        public class EqualityComparer : IEqualityComparer<GUIInteractionUnitId>
        {
            #region IEqualityComparer<> Members

            public bool Equals( GUIInteractionUnitId clKeyLeft, GUIInteractionUnitId clKeyRight)
            {
                bool boResult;

                // The comparison covers descriptor, bitmap name, caption, icon name and alignment.
                // wPushedOffsetY is not compared, so two ids that differ only in that field count
                // as equal.
                boResult = ((clKeyLeft.enParameterDescriptor == clKeyRight.enParameterDescriptor) &&
                            (clKeyLeft.strBitmapName == clKeyRight.strBitmapName) && 
                            (clKeyLeft.strCaption == clKeyRight.strCaption) &&
                            (clKeyLeft.strIconName == clKeyRight.strIconName) &&
                            (clKeyLeft.enAlignment == clKeyRight.enAlignment)
                           );

                return boResult;
            }

            public int GetHashCode(GUIInteractionUnitId clKey)
            {
                return base.GetHashCode();
            }

            #endregion
        }

		#endregion
}

using System.Windows.Forms;
using System.Drawing;

namespace GUI
{
    /// <summary>
    /// PictureBox reusable
    /// </summary>
    public class PagePictureBox : PictureBox
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PagePictureBox()
        {
        }
        /// <summary>
        /// <see cref="PictureBox.OnPaint"/>
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.Image != null)
            {
                // Draw immediately
                e.Graphics.DrawImage(Image, e.ClipRectangle, e.ClipRectangle,	GraphicsUnit.Pixel);
                // Ends the timing started before the page was drawn.
                GUI.StopMeasureInterval("... done in ", true);
            }
        }

        /// <summary>
        /// <see cref="PictureBox.OnPaintBackground"/>
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        /// <summary>
        /// <see cref="PictureBox.OnMouseDown"/>
        /// </summary>
        /// <param name="e">Contains the event data</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Any touch resets the standby timer.
            Program.ResetStandByTimer();
        }
    }// class
} // namespace

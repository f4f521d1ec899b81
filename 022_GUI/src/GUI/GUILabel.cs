/*
 * Draws a plain text label: the background colour fills the whole control and the text is aligned
 * to the bottom right. The label renders into an off-screen bitmap the size of the control and
 * then copies it to the screen. Both background hooks are emptied and OnPaint does not call the
 * base class, so this Draw method is the only painting done.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GUI
{
	////////////////////////////////////////////////////////////////////////////////
	//
	// GUILabel class
	//
	public class GUILabel : GUIInteractionUnit
	{
		/// <summary>
		/// Builds a fresh bitmap of the control's size on every paint, so drawing cost grows with
		/// the control area.
		/// </summary>
		public override void Draw(PaintEventArgs clPaintArgs, bool boRefresh)
		{
			// Assign access to 2D-drawing functions.
			StringFormat clStrFormatCentered = new StringFormat();
			Bitmap clBackground;
			Graphics clGraphWorker;
			Rectangle clRectSource;
			Size clSize;

			clSize = Size;

            // Create the new bitmap and associated graphics object
            clBackground = new Bitmap(clSize.Width , Size.Height);
            clGraphWorker = System.Drawing.Graphics.FromImage(clBackground);

            if (boRefresh)
            {
                // When refreshing, the clip area of the bitmap is copied 1:1 onto the same area of
                // the screen; otherwise the whole bitmap is scaled into the clip rectangle.
                clRectSource = clPaintArgs.ClipRectangle;
            }
            else
            {
                clRectSource = new Rectangle(
                    0,
                    0,
                    clBackground.Size.Width,
                    clBackground.Size.Height);
            }

            clStrFormatCentered.LineAlignment = StringAlignment.Far;
            // Far on both axes aligns the text to the bottom right corner of the label.
            clStrFormatCentered.Alignment = StringAlignment.Far;

            // Clear background
            clGraphWorker.FillRectangle(new SolidBrush(BackColor), ClientRectangle);

            // Draw the text onto the image
            clGraphWorker.DrawString(Text,
                Font,
                new SolidBrush(ForeColor),
                new Rectangle(0, 0, Size.Width, Size.Height),
                clStrFormatCentered);

            // Show the result !
            clPaintArgs.Graphics.DrawImage(
                clBackground,
                clPaintArgs.ClipRectangle,
                clRectSource,
                GraphicsUnit.Pixel);


			clGraphWorker.Dispose();
			clBackground.Dispose();
			clStrFormatCentered = null;
			clBackground = null;
			clGraphWorker = null;
		}

		/// <summary>
		/// Left empty because Draw itself fills the complete client rectangle with BackColor.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{

		}

		public override void DrawBackground(PaintEventArgs pevent)
		{

		}

		/// <summary>
		/// Skipping base.OnPaint means the Paint event is not raised for labels.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			Draw(e, true);
		}

		public GUILabel()
		{

		}
	}
}

/*
 * Draws the main bar label of a page: a copy of its bitmap with a centred caption. Each paint
 * first asks the parent page to update its page index and sub-page buttons. The label therefore
 * must sit directly on a BaseForm. Background painting is suppressed, because the bitmap covers
 * the whole area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace GUI
{
	////////////////////////////////////////////////////////////////////////////////
	//
	// GUISystemLabel class
	//
	public class GUISystemLabel : GUIInteractionUnit
	{
		/// <summary>
		/// Must be set before the first paint, since Draw copies it each time.
		/// </summary>
		public Bitmap clBitmap;
        /// <summary>
        /// An empty caption draws only the bitmap.
        /// </summary>
        public String strCaption;

		public GUISystemLabel()
		{
		}

		//////////////////////////////////////////////////////////////////////////////
		//
		// DrawBackground
		//
		public override void DrawBackground(PaintEventArgs clPaintArgs)
		{

		}

		public override void Draw(PaintEventArgs clPaintArgs, bool boRefresh)
		{
			Bitmap clBackground;

			clBackground = new Bitmap(clBitmap);
			// The cast fails for any parent that is not a BaseForm.
			BaseForm clActPage = (BaseForm)this.Parent;

			// Assign access to 2D-drawing functions.
			Graphics clGraphWorker;
			Font clFontLarge = GUI.CreateFont(FontSizeAndStyle.Large);
			StringFormat clStrFormatCentered = new StringFormat();
			// Caption band starts 15 pixels below the main bar's top border and is 30 pixels
			// shorter than the bar, leaving 15 pixels on each side.
			RectangleF clRect = new RectangleF(
					0,
					GUI.cwMainBarBorderTop + 15,
					Width,
					GUI.cwMainBarHeight - 30);
			Rectangle clRectSource;

            // Runs on every paint, so the page index and sub-page buttons are refreshed whenever
            // the main bar is redrawn.
            clActPage.SetPageIndexAndSubPageButtons();

			if (boRefresh)
			{
				// With boRefresh only the clip area is copied 1:1; otherwise the whole bitmap is
				// scaled into the clip rectangle.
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

			// Center Caption to Middle of Label
			clStrFormatCentered.LineAlignment = StringAlignment.Center;
			// Centred on both axes within the caption band.
			clStrFormatCentered.Alignment = StringAlignment.Center;

			Color dwTextColor = GUI.clTextColorMainbar;

			// Show the result !
			clGraphWorker = System.Drawing.Graphics.FromImage(clBackground);
            if (strCaption != "")
			    using (SolidBrush clBrush = new SolidBrush(dwTextColor))
			        clGraphWorker.DrawString(strCaption, clFontLarge, clBrush, clRect, clStrFormatCentered);
			clPaintArgs.Graphics.DrawImage(clBackground, clPaintArgs.ClipRectangle,
					clRectSource, GraphicsUnit.Pixel);
			// Only the per-paint copies and the font are disposed; clBitmap stays in use for the
			// next paint.
			clGraphWorker.Dispose();
			clBackground.Dispose();
			clFontLarge.Dispose();
			clStrFormatCentered.Dispose();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			// Does not call base.OnPaint, so the Paint event is not raised for this label.
			Draw(e, true);
		}


		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
		{
			DrawBackground(pevent);

		}
	}
}

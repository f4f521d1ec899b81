/*
 * Main-bar label that, on each paint, copies clBitmap and writes strCaption centred into a band 15
 * px below cwMainBarBorderTop and 30 px shorter than cwMainBarHeight. Every paint also asks the
 * parent page to update its page index and sub-page buttons. Parent must be a BaseForm, and
 * clBitmap must be set before the first paint. Background painting does nothing, because the
 * bitmap covers the surface.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUI
{
    public class GUISystemLabel : GUIInteractionUnit
    {
        public Bitmap clBitmap;
        public String strCaption;

        public GUISystemLabel()
        {
        }

        public override void DrawBackground(PaintEventArgs clPaintArgs)
        {
        }

        public override void Draw(PaintEventArgs clPaintArgs, bool boRefresh)
        {
            // Drawing on a copy keeps the template bitmap unchanged between paints.
            Bitmap clBitmap = new Bitmap(this.clBitmap);
            BaseForm clParentPage = (BaseForm)Parent;
            Font clFont = GUI.CreateFont(FontSizeAndStyle.Large);
            
            StringFormat clStringFormat = new StringFormat();
            RectangleF clWelcomeMessageRectangle = new RectangleF(0, GUI.cwMainBarBorderTop + 15, Width, GUI.cwMainBarHeight - 30);
            
            
            // Called on every paint, not only when the page changes.
            clParentPage.SetPageIndexAndSubPageButtons();
            
            Rectangle clRectangle;

            if (boRefresh)
                clRectangle = clPaintArgs.ClipRectangle;
            else
                clRectangle = new Rectangle(0, 0, clBitmap.Size.Width, clBitmap.Size.Height);

            clStringFormat.LineAlignment = StringAlignment.Center;
            clStringFormat.Alignment = StringAlignment.Center;

            Color clColor = GUI.clTextColorMainbar;

            Graphics clGraphics = Graphics.FromImage(clBitmap);
            
            // An empty caption leaves the bitmap without text.
            if (strCaption != "")
                using (SolidBrush clBrush = new SolidBrush(clColor))
                    clGraphics.DrawString(strCaption, clFont, clBrush, clWelcomeMessageRectangle, clStringFormat);

            clPaintArgs.Graphics.DrawImage(clBitmap, clPaintArgs.ClipRectangle, clRectangle, GraphicsUnit.Pixel);  
            clGraphics.Dispose();
            clStringFormat.Dispose();
            clFont.Dispose();
            clBitmap.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e, true);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            DrawBackground(pevent);
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUI
{
    public class GUIPictureBox : GUIInteractionUnit
    {
        private const int       m_csdwOffsetY   = 0;    //All picture boxes except 4 are placed in one line therefore the vertical offset is 0

        private const int       m_csdwClearanceX = 13;  //Space between a picture box and other platzhalters/picture boxes in the x direction
        private const int       m_csdwClearanceY = 40;  //Space between a picture box and other platzhalters/picture boxes in the y direction
        
        /// <summary>
        /// Offset between the left border of the picture box panel and the desktop
        /// </summary>
        private readonly int    m_csdwOffsetX       = GUI.cwFunctionBorderLeft;

        /// <summary>
        /// Indicates where to display the picture in case the picture box is wider than the picture
        /// </summary>
        private DisplayColumn m_enDisplayColumn;

        /// <summary>
        /// Picture prepared in the constructor, drawn when the picture box is painted
        /// </summary>
        private Bitmap m_clBitmap;

        /// <summary>
        /// Shows a picture
        /// </summary>
        /// <param name="clConfigPictureBox">Stores display name etc. for the picture box</param>
        /// <param name="wTopLeftX">Top left x coordinate of the picture on the TouchPanel</param>
        /// <param name="wTopLeftY">Top left y coordinate of the picture on the TouchPanel</param>
        /// <param name="boShortcutBarVisible">Indicates whether or not the shortcut bar is visible.</param>
        /// <param name="enDisplayColumn">Indicates where to display the picture in case the picture box is wider than the picture</param>
        public GUIPictureBox( Configuration.TPictureBox clConfigPictureBox, int wTopLeftX, int wTopLeftY, bool boShortcutBarVisible, DisplayColumn enDisplayColumn )
        {
            // A picture reference of 0xFFFF skips all setup, so no size, location or bitmap is
            // assigned, m_clBitmap stays null and Draw paints nothing.
            if( clConfigPictureBox.wPictureReference != 0xFFFF ) {
                m_enDisplayColumn = enDisplayColumn;
                wTopLeftX += m_csdwOffsetX;
                wTopLeftY = wTopLeftY ;

                // The size spans clSize grid cells plus the clearance between neighbouring cells,
                // e.g. 3 cells wide gives 3 * cwFunctionWidth + 2 * 13. A size of 1 adds no
                // clearance.
                int dwWidth = clConfigPictureBox.clSize.Width * GUI.cwFunctionWidth + ( clConfigPictureBox.clSize.Width - 1 ) * m_csdwClearanceX;
                int dwHeight = clConfigPictureBox.clSize.Height * GUI.cwFunctionHeight + ( clConfigPictureBox.clSize.Height - 1 ) * m_csdwClearanceY;

                //Derived from Control
                Tag = clConfigPictureBox;
                Text = clConfigPictureBox.strCaption;
                // Size must be set before the picture is resized and before m_clBitmap is created,
                // because both use this.Size and Width/Height.
                Size = new Size( dwWidth, dwHeight );
                Location = new Point( wTopLeftX, wTopLeftY );

                //Actually create the picture box
                string strImagePath = System.IO.Path.Combine( GUI.cstrPicturesPath, "X" + (clConfigPictureBox.wPictureReference).ToString("X4") );
                strImagePath += GUI.strPicturesFileExtension;
                Bitmap clOriginalImage = GUI.clGetBitmap( strImagePath );
                Bitmap clImageFromImage = ResizeImage( clOriginalImage, this.Size );
                
                m_clBitmap = new Bitmap( this.Width, this.Height);
                Graphics clGraphicsFromImage = Graphics.FromImage( m_clBitmap );
                
                //Fill the background of the image with the backgroundscreen of the picture box
                BackColor = GUI.clColorBackground;
                // The background is filled first so the margins the scaled picture leaves
                // uncovered show the background colour. ClientRectangle matches the bitmap because
                // Size was set above.
                clGraphicsFromImage.FillRectangle( new SolidBrush(BackColor), ClientRectangle );

                //Copy the resized image to the picture box
                Rectangle clSourceRectangle = new Rectangle( 0, 0, clImageFromImage.Width, clImageFromImage.Height );
                // The picture is always centred vertically. After ResizeImage it is no taller than
                // the box, so dwY is never negative; an odd difference truncates toward the top.
                int dwY = (Size.Height - clImageFromImage.Height) / 2;
                int dwX = 0;
                Rectangle clDestinationRectangle;
                switch ( m_enDisplayColumn ) {
                    case DisplayColumn.Left:
                        dwX = 0;
                        clDestinationRectangle = new Rectangle( dwX, dwY, clImageFromImage.Width, clImageFromImage.Height );
                        break;
                    case DisplayColumn.Middle:
                        // Any extra width is split evenly, with an odd pixel going to the right
                        // margin.
                        dwX = (Size.Width - clImageFromImage.Width) / 2;
                        clDestinationRectangle = new Rectangle( dwX, dwY, clImageFromImage.Width, clImageFromImage.Height );
                        break;
                    case DisplayColumn.Right:
                        // The picture is flush with the right edge.
                        dwX = Size.Width - clImageFromImage.Width;
                        clDestinationRectangle = new Rectangle( dwX, dwY, clImageFromImage.Width, clImageFromImage.Height );
                        break;
                    default:
                        throw new GUIException( "Exception in GUIPictureBox.Paint(): Unknown DisplayColumn " + m_enDisplayColumn );
                }
                clGraphicsFromImage.DrawImage( clImageFromImage, clDestinationRectangle, clSourceRectangle, GraphicsUnit.Pixel );
            }
        }

        /// <summary>
        /// Resizes an image without changing the side proportions of the image
        /// </summary>
        /// <param name="clSourceImage">Image to resize</param>
        /// <param name="clDestinationSize">The requested size</param>
        private Bitmap ResizeImage( Bitmap clSourceImage, Size clDestinationSize )
        {
            float fSourceSideProportion = (float)clSourceImage.Width / (float)clSourceImage.Height;
            float fDestinationSideProportion = (float)clDestinationSize.Width / (float) clDestinationSize.Height;
            
            int dwDestinationWidth;
            int dwDestinationHeight;

            // The side that reaches its limit first is taken at full size and the other is scaled
            // to keep the proportions. E.g. a 400x200 source into 300x300: 2.0 >= 1.0, so the
            // result is 300 wide and 200*300/400 = 150 high. Integer division truncates, so the
            // scaled side may lose up to one pixel.
            if( fSourceSideProportion >= fDestinationSideProportion ) {
                dwDestinationWidth = clDestinationSize.Width;
                dwDestinationHeight = (clSourceImage.Height * dwDestinationWidth) / clSourceImage.Width;
            } else {
                dwDestinationHeight = clDestinationSize.Height;
                dwDestinationWidth = (clSourceImage.Width * dwDestinationHeight) / clSourceImage.Height;
            }

            Rectangle clSource = new Rectangle( 0, 0, clSourceImage.Width, clSourceImage.Height );
            Rectangle clResize = new Rectangle( 0, 0, dwDestinationWidth, dwDestinationHeight );

            Bitmap clDestinationImage = new Bitmap( clResize.Width, clResize.Height );
            Graphics gr = Graphics.FromImage( clDestinationImage );

            gr.DrawImage( clSourceImage, clResize, clSource, GraphicsUnit.Pixel );

            return clDestinationImage;
        }

        #region Overloaded Member Functions

        /// <summary>
        /// The background is already part of m_clBitmap, drawn in the constructor.
        /// </summary>
        public override void DrawBackground( PaintEventArgs clPaintArgs )
        {
            //Do nothing, cause the work has been done in the constructor
        }
        
        public override void Draw( PaintEventArgs clPaintArgs, bool boRefresh )
        { 
            if( m_clBitmap != null ) {
                Rectangle clSourceRectangle;
                //In case of a screen refresh, such as when this picture box was overlapped by another
                //panel before and has been uncovered, only cut out the clipped region
                if( boRefresh == true ) {
                    clSourceRectangle = clPaintArgs.ClipRectangle;
                } else {
                    clSourceRectangle = new Rectangle( 0, 0, this.Width, this.Height );
                }
                // The destination is always the clip rectangle. With boRefresh the source is the
                // same rectangle, copied 1:1. Otherwise the whole bitmap is scaled into the clip
                // rectangle.
                clPaintArgs.Graphics.DrawImage( m_clBitmap, clPaintArgs.ClipRectangle, clSourceRectangle, GraphicsUnit.Pixel );
            }
        }

        /// <summary>
        /// Paints the background of the control by its base object
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground( pevent );
        }

        /// <summary>
        /// In the first place the picture box will be drawn by its base object, after that
        /// this function will paint the bitmap on the picture box.
        /// </summary>
        /// <param name="e">Contains information about the parent control to paint</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            //Paint re-draw the complete panel now
            base.OnPaint(e);    
            // OnPaint always passes true, so only the clipped region of the prepared bitmap is
            // copied.
            Draw( e, true );
        }

        #endregion //Overloaded Member Functions
    }
}

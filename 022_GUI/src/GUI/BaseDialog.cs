/*
 * Builds a fixed-layout dialog form on top of BaseForm whose size is counted in grid units rather
 * than pixels. The constructor picks the unit width from the display orientation and tags the form
 * as an internal page. A subclass then calls SetSize with column and line counts, followed by
 * CenterDialog, which uses the resulting Width and Height. DrawPage adds a one-pixel black frame
 * to the page bitmap that the base class draws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FileHandling.Logging;

using Configuration;

namespace GUI
{
	// ************************************************************************
	// Class BaseDialog
	// ************************************************************************
	public partial class BaseDialog : BaseForm
	{
        // Layout parameters on the Pocket PC display
        protected const int m_csdwBorderLeft        =  15;
        protected const int m_csdwBorderRight       =  15;
        protected const int m_csdwBorderTop         =  15;
        protected const int m_csdwBorderBottom      =  15;

        // Max width and height for a dialog
        protected const int m_csdwMaxNrOfColumns    =   3;
        protected const int m_csdwMaxNrOfLines      =   4;
        protected const int m_csdwUnitHeigt         =  64;
        protected const int m_csdwLargeUnitHeight   =  92;
        protected const int m_csdwCaptionHeight     =  28;

        // Dimensions

        protected int m_sdwUnitWidth;                   
        protected int m_sdwNrOfColumns;
        protected int m_sdwNrOfLines;


		/// <summary>
		/// The unit width depends on orientation: 256 pixels in portrait and 224 otherwise. SetSize
		/// reads it, so it has to be set before any sizing.
		/// </summary>
		public BaseDialog()
		{
			InitializeComponent();
			if(GUI.enDisplayOrientation == DisplayOrientation.Portrait)
				m_sdwUnitWidth  = 256;
			else
				m_sdwUnitWidth  = 224; 
			clPictureBox.BackColor = GUI.clColorBackground;

			Page clConfig = new Page();
			clConfig.enParamDesc = ParamDesc.PageInternal;
			Tag = clConfig;
			m_awFunctionPosY = GUI.TwelveElements.cawFunctionPosY;

		}

        // Set the size of the dialog
        // sdwNrOfColumns must be between 1 and m_csdwMaxNrOfColumns
        // sdwNrOfLines must be between 1 and m_csdwMaxNrOfLines
		protected void SetSize(int sdwNrOfColumns, int sdwNrOfLines)
		{
			m_sdwNrOfColumns = sdwNrOfColumns;
			m_sdwNrOfLines = sdwNrOfLines;
			// One extra unit is added to each count before the borders. For example, 2 columns in
			// portrait give 3 × 256 + 15 + 15 = 798, which is then capped at the screen width.
			Width = Math.Min((m_sdwNrOfColumns + 1) * m_sdwUnitWidth + m_csdwBorderLeft + m_csdwBorderRight, GUI.cwScreenWidth);
			// Lines use the large unit height plus the caption. For example, 3 lines give 4 × 92 +
			// 15 + 15 + 28 = 426, capped at the screen height.
			Height = Math.Min((m_sdwNrOfLines + 1) * m_csdwLargeUnitHeight + m_csdwBorderTop + m_csdwBorderBottom + m_csdwCaptionHeight, GUI.cwScreenHeight);
		}

        // Center the dialog with respect to the display
		protected void CenterDialog()
		{
			System.Drawing.Point clOffset, clNewLocation;
			clOffset = new System.Drawing.Point();
			clNewLocation = new System.Drawing.Point(); 
			// For example, a 400×240 dialog on a 640×480 screen is placed at (320 − 200, 240 −
			// 120) = (120, 120).
			clOffset.X = Width / 2;
			clOffset.Y = Height / 2;
			clNewLocation.X =  GUI.cwScreenWidth / 2;
			clNewLocation.Y =  (GUI.cwScreenHeight) / 2; 
			clNewLocation.X -= clOffset.X; 
			clNewLocation.Y -= clOffset.Y;
			this.Location = clNewLocation;

		}

		public override Bitmap DrawPage()
		{
			Bitmap clBitmap = base.DrawPage() ;
			// The size is reduced by one because a one-pixel pen draws width + 1 pixels, so this
			// keeps the right and bottom edges inside the picture box.
			Rectangle clRec = new Rectangle(0, 0, clPictureBox.Width - 1, clPictureBox.Height - 1);
			m_clPageGraphics.DrawRectangle(new Pen(Color.Black, 1.0f), clRec);
			return clBitmap;
		}

		protected override void OnClosed(EventArgs e)
		{
			// The page image is detached from the picture box before the base close handling runs.
			clPictureBox.Image = null;
			base.OnClosed(e);
		}
	}
}

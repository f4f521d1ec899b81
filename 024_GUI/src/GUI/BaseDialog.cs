#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using GUIControls;
using Configuration;
using static GUI.GUI;

#endregion

namespace GUI
{
	/// <summary>
	/// Base for the modal dialogs: fixes unit widths and borders and lays out the size in whole
	/// units.
	/// </summary>
	public class BaseDialog : BaseForm
	{
		#region Private Constants
		protected const int m_csdwBorderLeft = 15;
		protected const int m_csdwBorderRight = 15;
		protected const int m_csdwBorderTop = 15;
		protected const int m_csdwBorderBottom = 15;

		protected const int m_csdwMaxNrOfColumns = 3;
		protected const int m_csdwMaxNrOfLines = 4;

		// Defines the total height of the interaction unit per function and device.
		protected const int m_csdwUnitHeigt = 64;
		/// <summary>
		/// The dialog height is sized from this value, not from m_csdwUnitHeigt.
		/// </summary>
		protected const int m_csdwLargeUnitHeight = 92;

		protected const int m_csdwCaptionHeight = 28;
		
		#endregion

		#region Private Variables

		/// <summary>
		/// Set once in the constructor from the display orientation; SetSize reads it.
		/// </summary>
		protected int m_sdwUnitWidth;
		protected int m_sdwNrOfColumns;
		protected int m_sdwNrOfLines;

		#endregion

		#region Private Components

		private System.ComponentModel.IContainer components;

		#endregion

		#region Constructor

		public BaseDialog()
			: base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Set the width of an unit, depending on the display orientation.
			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
			{
				m_sdwUnitWidth = 256;
			}
			else
			{
				m_sdwUnitWidth = 224;
			}

			// Set Image and Background Color
			clPictureBox.BackColor = clColorBackground;

			// Set the Page Tag-Property so the color is defined once...
			Page Page = new Page();
			// The predefined page tag makes the dialog pick up the shared page colors.
			Page.enParamDesc = ParamDesc.PageFunctionPredefined;
			this.Tag = Page;

			// Dialogs take their function row positions from the twelve-element page layout.
			m_awFunctionPosY = TwelveElements.cawFunctionPosY;

		}

		#endregion
		
		#region Public/Protected Methods

		/// <summary>
		/// Sets the dialog size.
		/// </summary>
		/// <param name="sdwNrOfColumns">Number of columns of the dialog</param>
		/// <param name="sdwNrOfLines">Number of lines of the dialog</param>
		protected void SetSize(int sdwNrOfColumns, int sdwNrOfLines)
		{
			m_sdwNrOfColumns	= sdwNrOfColumns;
			m_sdwNrOfLines		= sdwNrOfLines;

			// Set the dialogs form size...
			this.Width = (m_sdwNrOfColumns + 1) * m_sdwUnitWidth + m_csdwBorderLeft + m_csdwBorderRight;
			// One extra row is added on top of the requested lines. Example: 2 lines give 3 * 92 +
			// 15 + 15 + 28 = 334.
			this.Height = (m_sdwNrOfLines + 1) * m_csdwLargeUnitHeight + m_csdwBorderTop + m_csdwBorderBottom + m_csdwCaptionHeight;
		}

		/// <summary>
		/// Centers on the configured panel screen size, not the host window. A dialog larger than
		/// the screen gets a negative location.
		/// </summary>
		protected void CenterDialog()
		{
			System.Drawing.Point clHalfSize		= new Point();
			System.Drawing.Point clNewLocation	= new Point();

			clHalfSize.X = this.Width / 2;
			clHalfSize.Y = this.Height / 2;
			
			clNewLocation.X = cwScreenWidth/2 - clHalfSize.X;
			clNewLocation.Y	= cwScreenHeight/2 - clHalfSize.Y;

			this.Location = clNewLocation;
		}

        public override System.Drawing.Bitmap DrawPage()
        {
            System.Drawing.Bitmap clBitmap = base.DrawPage();

            System.Drawing.Rectangle clBorder = new Rectangle(0, 0, clPictureBox.Width - 1, clPictureBox.Height - 1);

            // The frame is drawn onto the page graphics after the base page is rendered, so it
            // stays on top. One is taken from width and height to keep the right and bottom edges
            // inside the bitmap.
            base.m_clPageGraphics.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Black, 1), clBorder);

            return clBitmap;
        }


		#endregion

		#region Event-Handler

		/// <summary>
		/// Event Handler for the Dialogs Close Event. Set the PictureBox' Image to Null
		/// So the GUI does not try to draw anything
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClosed(EventArgs e)
		{
			// The image is cleared so nothing is drawn for a closed dialog.
			this.clPictureBox.Image = null;
			base.OnClosed(e);
		}

		#endregion 


		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BaseDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(400, 240);
			this.Name = "BaseDialog";
			this.Text = "Base Dialog";
			this.ResumeLayout(false);

		}
		#endregion

	}
}

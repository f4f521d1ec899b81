/*
 * Borderless, disabled form painted in the GUI background colour, with its size and position
 * chosen by the display orientation.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GUI
{
	/// <summary>
	/// Plain background window shown behind the browser.
	/// </summary>
	public class BrowserBackground : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public BrowserBackground()
		{
			InitializeComponent();

			if((int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape)
			{
				Width	= 800;
				Height	= 403;
			
				// The top is set so the bottom edge lands at y = 480. 480 - 403 = 77 is the same
				// top the designer sets. In portrait, 800 - 662 puts the top at y = 138.
				Point point = new Point(0, 480 - Height);
				Location = point;
			}
			else
			{
				Width	= 480;
				Height	= 662;
			
				Point point = new Point(0, 800 - Height);
				Location = point;
			}

			BackColor = GUI.clColorBackground;
		}


		#region disposal
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region InitializeComponent
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BrowserBackground
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(800, 403);
			this.ControlBox = false;
			this.Enabled = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 77);
			this.Name = "BrowserBackground";
			this.Text = "BrowserBackground";
			this.ResumeLayout(false);

		}
		#endregion
	}
}

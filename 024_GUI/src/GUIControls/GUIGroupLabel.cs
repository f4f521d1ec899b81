/*
 * A caption control that sits above another control, one title height tall and placed just above a
 * given top edge. When its background is painted, it first draws the base background. It then
 * draws a 2-pixel line in the title-bar color and the caption in the small font, both offset from
 * the control height by GUI.GUI constants.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GUIControls
{
	public class GUIGroupLabel : Control
	{
		private readonly int m_csdwOffsetX = GUI.GUI.cwFunctionBorderLeft;
		private const int m_csdwOffsetY = 0;

		private const int m_csdwClearanceX = 13;
		private const int m_csdwClearanceY = 40;

		public string strCaption;

		public GUIGroupLabel()
		{
			SetLayout();
		}

		public GUIGroupLabel(int sdwTopLeftLine, int sdwTopLeftColumn, int sdwWidthCount, int sdwHeightCount, bool boShortcutBar)
		{
			int[] paw;

			if (true == boShortcutBar)
			{
				paw = GUI.GUI.NineElements.cawFunctionPosY;
			}
			else
			{
				paw = GUI.GUI.TwelveElements.cawFunctionPosY;
			}

			int sdwWidth  = (sdwWidthCount  * GUI.GUI.cwFunctionWidth) + ((sdwWidthCount  - 1) * m_csdwClearanceX);
			int sdwHeight = GUI.GUI.csdwTitleHeight;
			
			int x = GUI.GUI.cawFunctionPosX[sdwTopLeftColumn] + m_csdwOffsetX;
			// Subtracting its own height places the label directly above the slot row it titles.
			int y = paw[sdwTopLeftLine] - sdwHeight;

			this.Location = new Point(x, y);
			this.Size     = new Size(sdwWidth, sdwHeight);

			SetLayout();
		}

		/// <summary>
		/// Takes the top-left corner of the control being titled and places the label one title
		/// height above it, at the given width.
		/// </summary>
		public GUIGroupLabel(int sdwTopLeftX, int sdwTopLeftY, int sdwWidth)
		{
			Location = new Point(sdwTopLeftX, sdwTopLeftY - GUI.GUI.csdwTitleHeight);
			Size     = new Size(sdwWidth, GUI.GUI.csdwTitleHeight);

			SetLayout();
		}

		private void SetLayout()
		{
			BackColor = GUI.GUI.clColorBackground;

			Color clTextColor = GUI.GUI.clTextColorStatus;
			ForeColor         = clTextColor;

			Font clFont = GUI.GUI.CreateFont(GUI.FontSizeAndStyle.Large);
			Font        = clFont;
		}

		public void DrawBackground(PaintEventArgs e)
		{
			Color clTextColor = GUI.GUI.clTextColorTitle;
			Color clLineColor = GUI.GUI.clColorTitleBar;
			Font  clFont      = GUI.GUI.CreateFont(GUI.FontSizeAndStyle.Small);

			StringFormat clStringFormat = new StringFormat();
			// Far line alignment makes the y coordinate the bottom edge of the text rather than
			// its top.
			clStringFormat.LineAlignment = StringAlignment.Far;

			Brush clLineBrush = new SolidBrush(clLineColor);
			e.Graphics.FillRectangle(clLineBrush, new Rectangle(0, Size.Height + GUI.GUI.csdwBgndOffsetY, Width, 2));
			e.Graphics.DrawString(strCaption, clFont, new SolidBrush(clTextColor), GUI.GUI.csdwTextPosX - m_csdwOffsetX, Size.Height + GUI.GUI.csdwTextPosY, clStringFormat);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			DrawBackground(e);
		}
	}
}

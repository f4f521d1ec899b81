/*
 * A check box placed on the grid of function slots and styled from the shared GUI palette. The
 * grid constructor turns a slot line, a column and span counts into pixels. Both constructors end
 * with SetLayout, which sets the background, the title text color and the small font.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GUIControls
{
	public class GUICheckBox : CheckBox
	{
		/// <summary>
		/// Indents by twice the left function border, twice the offset that the other grid controls
		/// use.
		/// </summary>
		private readonly int m_csdwOffsetX = GUI.GUI.cwFunctionBorderLeft + GUI.GUI.cwFunctionBorderLeft;
		private const int m_csdwOffsetY = 0;

		private const int m_csdwClearanceX = 13;
		private const int m_csdwClearanceY = 40;

		public GUICheckBox(GUI.BaseForm clParent, string strTitle, int sdwTopLeftLine, int sdwTopLeftColumn, int sdwWidthCount, int sdwHeightCount, bool boShortcutBar)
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

			// Spans cover whole slots plus the gaps between them; for example a width count of 2
			// gives 2 * cwFunctionWidth + 13.
			int sdwWidth  = (sdwWidthCount  * GUI.GUI.cwFunctionWidth) + ((sdwWidthCount  - 1) * m_csdwClearanceX);
			int sdwHeight = (sdwHeightCount * GUI.GUI.cwFunctionHeight) + ((sdwHeightCount - 1) * m_csdwClearanceY);

			int x = GUI.GUI.cawFunctionPosX[sdwTopLeftColumn] + m_csdwOffsetX;
			int y = paw[sdwTopLeftLine];

			Point clLocation = new Point(x, y);
			Size  clSize     = new Size(sdwWidth, sdwHeight);

			this.Location = clLocation;
			this.Size     = clSize;

			SetLayout();
		}

		public GUICheckBox()
		{
			SetLayout();
		}

		private void SetLayout()
		{
			this.BackColor = GUI.GUI.clColorBackground;

			Color clForeColor = GUI.GUI.clTextColorTitle;
			this.ForeColor    = clForeColor;

			Font clFont = GUI.GUI.CreateFont(GUI.FontSizeAndStyle.Small);
			this.Font   = clFont;
		}
	}
}

/*
 * A text box that follows the same layout pattern as the other grid controls: an explicit
 * rectangle or a slot-grid position, plus an optional caption label above. Both constructors lead
 * into GUITextBoxConstructor. It sets the bounds, adds the caption to the parent and applies the
 * shared colors and the large font. It also hooks GotFocus so that focusing the box resets the
 * program's stand-by timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUIControls
{
	public class GUITextBox : TextBox
	{
		private readonly int m_csdwOffsetX = GUI.GUI.cwFunctionBorderLeft;
		private const int m_csdwOffsetY = 0;

		private const int m_csdwClearanceX = 13;
		private const int m_csdwClearanceY = 40;

		private GUIGroupLabel m_clTitle;

		private string m_strTitle;

		public GUITextBox(GUI.BaseForm clParent, string strTitle, Point clLocation, Size clSize)
		{
			GUITextBoxConstructor(clParent, strTitle, clLocation, clSize);
		}

		public GUITextBox(GUI.BaseForm clParent, string strTitle, int sdwTopLeftLine, int sdwTopLeftColumn, int sdwWidthCount, int sdwHeightCount, bool boShortcutBar)
		{
			int[] paw;

			// The shortcut-bar flag selects the table of row tops, nine-element or twelve-element;
			// sdwTopLeftLine must be an index within that table.
			if (true == boShortcutBar)
			{
				paw = GUI.GUI.NineElements.cawFunctionPosY;
			}
			else
			{
				paw = GUI.GUI.TwelveElements.cawFunctionPosY;
			}

			int sdwWidth  = (sdwWidthCount  * GUI.GUI.cwFunctionWidth) + ((sdwWidthCount  - 1) * m_csdwClearanceX);
			int sdwHeight = (sdwHeightCount * GUI.GUI.cwFunctionHeight) + ((sdwHeightCount - 1) * m_csdwClearanceY);

			int x = GUI.GUI.cawFunctionPosX[sdwTopLeftColumn] + m_csdwOffsetX;
			int y = paw[sdwTopLeftLine];

			Point clLocation = new Point(x, y);
			Size  clSize     = new Size(sdwWidth, sdwHeight);
			
			GUITextBoxConstructor(clParent, strTitle, clLocation, clSize);
		}

		private void GUITextBox_GotFocus(object sender, System.EventArgs e)
		{
			GUI.Program.ResetStandByTimer();
		}

		private void GUITextBoxConstructor(GUI.BaseForm clParent, string strTitle, Point clLocation, Size clSize)
		{
			m_strTitle = strTitle;

			this.Location = clLocation;
			this.Size     = clSize;

			// A null or empty title skips the caption and leaves m_clTitle unset.
			if ((null != m_strTitle) && ("" != m_strTitle))
			{
				m_clTitle = new GUIGroupLabel();

				clLocation.Y -= GUI.GUI.csdwTitleHeight;
				m_clTitle.Location = clLocation;

				clSize.Height = GUI.GUI.csdwTitleHeight;
				m_clTitle.Size = clSize;

				m_clTitle.strCaption = m_strTitle;
			}
			clParent.Controls.Add(m_clTitle);

			SetLayout();

			this.GotFocus += new EventHandler(GUITextBox_GotFocus);
		}

		private void SetLayout()
		{
			this.BackColor = GUI.GUI.clColorControlBackground;

			Color clForeColor = GUI.GUI.clTextColorStatus;
			this.ForeColor    = clForeColor;

			Font clFont = GUI.GUI.CreateFont(GUI.FontSizeAndStyle.Large);
			this.Font   = clFont;
		}
	}
}

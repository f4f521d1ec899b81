/*
 * A details-mode list view placed at explicit pixels or on the function-slot grid, with an
 * optional GUIGroupLabel caption above it. Both constructors lead into GUIListViewConstructor. It
 * positions the list, builds and adds the caption, and applies the shared colors and the large
 * font. It also resets the program's stand-by timer when a column header is clicked.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GUIControls
{
	public class GUIListView : ListView
	{
		private readonly int m_csdwOffsetX = GUI.GUI.cwFunctionBorderLeft;
		private const int m_csdwOffsetY = 0;

		private const int m_csdwClearanceX = 13;
		private const int m_csdwClearanceY = 40;

		private GUIGroupLabel m_clTitle;

		private string m_strTitle;

		public GUIListView(GUI.BaseForm clParent, string strTitle, Point clLocation, Size clSize)
		{
			GUIListViewConstructor(clParent, strTitle, clLocation, clSize);
		}

		public GUIListView(GUI.BaseForm clParent, string strTitle, int sdwTopLeftLine, int sdwTopLeftColumn, int sdwWidthCount, int sdwHeightCount, bool boShortcutBar)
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

			// Width covers whole slots plus 13-pixel gaps; a width count of 1 gives exactly
			// cwFunctionWidth.
			int sdwWidth  = (sdwWidthCount  * GUI.GUI.cwFunctionWidth) + ((sdwWidthCount  - 1) * m_csdwClearanceX);
			int sdwHeight = (sdwHeightCount * GUI.GUI.cwFunctionHeight) + ((sdwHeightCount - 1) * m_csdwClearanceY);

			int x = GUI.GUI.cawFunctionPosX[sdwTopLeftColumn] + m_csdwOffsetX;
			// y is the row's own top, not shifted, because the caption is placed above it
			// separately.
			int y = paw[sdwTopLeftLine];

			Point clLocation = new Point(x, y);
			Size  clSize     = new Size(sdwWidth, sdwHeight);
			
			GUIListViewConstructor(clParent, strTitle, clLocation, clSize);
		}

		private void GUIListViewConstructor(GUI.BaseForm clParent, string strTitle, Point clLocation, Size clSize)
		{
			m_strTitle = strTitle;

			this.Location = clLocation;
			this.Size     = clSize;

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

			ColumnClick += new ColumnClickEventHandler(GUIListView_ColumnClick);
		}

		private void GUIListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			GUI.Program.ResetStandByTimer();
		}

		private void SetLayout()
		{
			this.BackColor = GUI.GUI.clColorControlBackground;

			Color clForeColor = GUI.GUI.clTextColorStatus;
			this.ForeColor    = clForeColor;

			Font clFont = GUI.GUI.CreateFont(GUI.FontSizeAndStyle.Large);
			this.Font   = clFont;

			// Column headers, and with them the ColumnClick event, appear only in Details view.
			View = View.Details;
		}
	}
}

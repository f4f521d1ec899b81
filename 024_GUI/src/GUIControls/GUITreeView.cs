/*
 * A tree view built like the other grid controls, from a pixel rectangle or a slot-grid position,
 * with an optional caption label above it. GUITreeViewConstructor sets the bounds and adds the
 * caption to the parent. It applies the colors, the large font and a plain tree style. It also
 * hooks AfterSelect so that each selection beeps and resets the program's stand-by timer.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GUIControls
{
	public class GUITreeView : TreeView
	{
		private readonly int m_csdwOffsetX = GUI.GUI.cwFunctionBorderLeft;
		private const int m_csdwOffsetY = 0;

		private const int m_csdwClearanceX = 13;
		private const int m_csdwClearanceY = 40;

		private GUIGroupLabel m_clTitle;

		private string m_strTitle;

		public GUITreeView(GUI.BaseForm clParent, string strTitle, Point clLocation, Size clSize)
		{
			GUITreeViewConstructor(clParent, strTitle, clLocation, clSize);
		}

		public GUITreeView(GUI.BaseForm clParent, string strTitle, int sdwTopLeftLine, int sdwTopLeftColumn, int sdwWidthCount, int sdwHeightCount, bool boShortcutBar)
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
			int sdwHeight = (sdwHeightCount * GUI.GUI.cwFunctionHeight) + ((sdwHeightCount - 1) * m_csdwClearanceY);

			int x = GUI.GUI.cawFunctionPosX[sdwTopLeftColumn] + m_csdwOffsetX;
			int y = paw[sdwTopLeftLine];

			Point clLocation = new Point(x, y);
			Size  clSize     = new Size(sdwWidth, sdwHeight);
			
			GUITreeViewConstructor(clParent, strTitle, clLocation, clSize);
		}

		private void SetLayout()
		{
			this.BackColor = GUI.GUI.clColorControlBackground;

			Color clForeColor = GUI.GUI.clTextColorStatus;
			this.ForeColor    = clForeColor;

			Font clFont = GUI.GUI.CreateFont(GUI.FontSizeAndStyle.Large);
			this.Font   = clFont;

			// Hides the expand signs and the root connector lines; each child level is still
			// offset by 27 pixels.
			Indent       = 27;
			ShowPlusMinus  = false;
			ShowRootLines  = false;
		}

		/// <summary>
		/// AfterSelect also fires when the selection is set from code, so a programmatic selection
		/// beeps too.
		/// </summary>
		private void GUITreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			GUI.GUI.Beep();
			GUI.Program.ResetStandByTimer();
		}

		private void GUITreeViewConstructor(GUI.BaseForm clParent, string strTitle, Point clLocation, Size clSize)
		{
			m_strTitle = strTitle;

			this.Location = clLocation;
			this.Size     = clSize;

			if ((null != m_strTitle) && ("" != m_strTitle))
			{
				m_clTitle = new GUIGroupLabel();

				// Only the local copy moves up; the tree view keeps the location already assigned.
				clLocation.Y -= GUI.GUI.csdwTitleHeight;
				m_clTitle.Location = clLocation;

				clSize.Height = GUI.GUI.csdwTitleHeight;
				m_clTitle.Size = clSize;

				m_clTitle.strCaption = m_strTitle;
			}
			clParent.Controls.Add(m_clTitle);

			SetLayout();

			AfterSelect += new TreeViewEventHandler(GUITreeView_AfterSelect);
		}
	}
}

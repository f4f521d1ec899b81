using System;
using System.Configuration;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace GUI
{
    #region Type of number

    /// <summary>
    /// Describes how a number is displayed. ToString turns it into a .NET custom numeric format
    /// string.
    /// </summary>
    public struct NumberFormat
    {
        #region Constructor

        /// <summary>
        /// The values are stored as given, with no range check. FieldWidth must be at least 1 when
        /// leading zeros are shown, or ToString throws.
        /// </summary>
        public NumberFormat (bool boViewLeadingZeros, byte bDecimalPlaces, byte bFieldWidth)
        {
            this.m_boViewLeadingZeros = boViewLeadingZeros; 
            this.m_bDecimalPlaces = bDecimalPlaces; 
            this.m_bFieldWidth = bFieldWidth;
        } 

        #endregion

        #region Properties

        public bool ViewLeadingZeros
        {
            get { return this.m_boViewLeadingZeros; }
            set { this.m_boViewLeadingZeros = value; }
        }

        public byte DecimalPlaces
        {
            get { return this.m_bDecimalPlaces; }
            set { this.m_bDecimalPlaces = value; }
        }

        public byte FieldWidth
        {
            get { return this.m_bFieldWidth; }
            set { this.m_bFieldWidth = value; }
        }

        #endregion
		
		#region Equality methods

		/// <summary>
		/// Two formats are equal when all three fields match. This must stay in line with
		/// GetHashCode and operator ==.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is NumberFormat))
			{
				return false;
			}
			NumberFormat numFormB = (NumberFormat)obj;
			return (m_boViewLeadingZeros == numFormB.m_boViewLeadingZeros) &&
					(m_bDecimalPlaces == numFormB.m_bDecimalPlaces) &&
					(m_bFieldWidth == numFormB.m_bFieldWidth);
		}

		public override int GetHashCode()
		{
			// Each field goes into its own byte, so equal formats always give equal hashes. For
			// example, leading zeros on, 2 decimals and width 6 give 0x10206.
			return ((m_boViewLeadingZeros ? 1 : 0) << 16) | (m_bDecimalPlaces << 8) | m_bFieldWidth;
		}

		#endregion	
		
		#region Overrides

		/// <summary>
		/// With leading zeros, the field width counts the forced digits: width 4 and 2 decimals
		/// give "#,#0000.00". With no leading zeros, width only decides whether an integer part is
		/// written at all. Width 0 and 0 decimals give an empty string.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			if (m_boViewLeadingZeros)
			{
				sb.Append("#,#0");
				// StringBuilder.Append(char, int) throws ArgumentOutOfRangeException on a negative
				// count, which happens here when the field width is 0.
				sb.Append('0', m_bFieldWidth - 1);
			}
			else if (m_bFieldWidth > 0)
			{
				// Without leading zeros, only one digit is forced, plus group separators.
				sb.Append("#,#0");
			}
			if (m_bDecimalPlaces > 0)
			{
				sb.Append('.');
				sb.Append('0', m_bDecimalPlaces);
			}		
			return sb.ToString();
		}

		#endregion

		#region Comparision Operators

		/// <summary>
		/// Compares field by field, the same way as Equals. Keep both in step when a field is
		/// added.
		/// </summary>
		public static bool operator == (NumberFormat a, NumberFormat b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}
			return (a.m_boViewLeadingZeros == b.m_boViewLeadingZeros) &&
					(a.m_bDecimalPlaces == b.m_bDecimalPlaces) &&
					(a.m_bFieldWidth == b.m_bFieldWidth);
		}

		/// <summary>
		/// Defined through == so the two operators can never disagree.
		/// </summary>
		public static bool operator != (NumberFormat a, NumberFormat b)
		{
			return !(a == b);
		}

		#endregion

		private bool m_boViewLeadingZeros; 
        private byte m_bDecimalPlaces;
        private byte m_bFieldWidth;
    }

    #endregion
}

#region GUITreeView

namespace GUIControls
{
    using GUI;

    /// <summary>
    /// <para>Subclass of TreeView.
    /// </para>
    /// </summary>
    public class GUITreeView : TreeView
    {
        /// <summary>
        /// The fixed pixel grid is shared by all the list and entry widgets. Columns are spaced 13
        /// px apart and lines 40 px apart.
        /// </summary>
        private readonly int m_csdwOffsetX = GUI.cwFunctionBorderLeft;
        private const int m_csdwOffsetY = 0;
        private const int m_csdwClearanceX = 13;
        private const int m_csdwClearanceY = 40;
        private GUIGroupLabel m_clTitle;
        private string m_strTitle;

        /// <summary>
        /// Creates a GUI tree view with location and size.
        /// </summary>
        /// <param name="clParent">Form where the button is located.</param>
        /// <param name="strTitle">Title.</param>
        /// <param name="clLocation">Location of text box.</param>
        /// <param name="clSize">Size of text box.</param>
        public GUITreeView(BaseForm clParent, string strTitle, Point clLocation, Size clSize)
        {
            GUITreeViewConstructor(clParent, strTitle, clLocation, clSize);
        }

        /// <summary>
        /// Creates a GUI tree view with coordinates and dimensions.
        /// </summary>
        /// <param name="strTitle">Lable title.</param>
        /// <param name="sdwTopLeftLine">Line number for top left position.</param>
        /// <param name="sdwTopLeftColumn">Column number for left position.</param>
        /// <param name="sdwWidthCount">Width in number of columns.</param>
        /// <param name="sdwHeightCount">Height in number of lines.</param>
        /// <param name="boShortcutBar">False for full height (over shortcut bar).</param>
        public GUITreeView(BaseForm clParent, string strTitle, int sdwTopLeftLine, int sdwTopLeftColumn,
            int sdwWidthCount, int sdwHeightCount, bool boShortcutBar)
        {
            // The shortcut bar decides which line table is used, so the same line index lands at a
            // different Y position.
            int[] cawFunctionPosY;
            if (boShortcutBar)
            {
                cawFunctionPosY = GUI.NineElements.cawFunctionPosY;
            }
            else
            {
                cawFunctionPosY = GUI.TwelveElements.cawFunctionPosY;
            }
            // A span of n cells also covers the n-1 gaps between them. For example, 3 columns give
            // 3 * cwFunctionWidth + 26 px.
            int sdwWidth = (sdwWidthCount * GUI.cwFunctionWidth) + ((sdwWidthCount - 1) * m_csdwClearanceX);
            int sdwHeight = (sdwHeightCount * GUI.cwFunctionHeight) + ((sdwHeightCount - 1) * m_csdwClearanceY);
            // The column and line indices must be valid for the position arrays. Otherwise an
            // IndexOutOfRangeException is thrown.
            int sdwTopleftx = GUI.cawFunctionPosX[sdwTopLeftColumn] + m_csdwOffsetX;
            int sdwToplefty = cawFunctionPosY[sdwTopLeftLine];
            Point clLocation = new Point(sdwTopleftx, sdwToplefty);
            Size clSize = new Size(sdwWidth, sdwHeight);
            GUITreeViewConstructor(clParent, strTitle, clLocation, clSize);
        }

        /// <summary>
        /// Setting of common graphical properties.
        /// </summary>
        private void SetLayout()
        {
            this.BackColor = GUI.clColorControlBackground;
            Color textcolor = GUI.clTextColorStatus;
            this.ForeColor = textcolor;
            Font font = GUI.CreateFont( FontSizeAndStyle.Large );
            this.Font = font;
            // Tree lines and plus/minus glyphs are hidden, so nesting is shown by the 27 px indent
            // alone.
            Indent = 27;
            ShowPlusMinus = false;
            ShowRootLines = false;
        }

        /// <summary>
        /// A selection counts as a touch, so it beeps and keeps the panel out of standby.
        /// </summary>
        private void GUITreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            GUI.Beep();
            Program.ResetStandByTimer(); 
        }

        /// <summary>
        /// Performs the work of setting the specified properties.
        /// </summary>
        /// <param name="clLocation">Location of text box.</param>
        /// <param name="clSize">Size of text box.</param>
        private void GUITreeViewConstructor(BaseForm clParent, string strTitle, Point clLocation, Size clSize)
        {
            // The title is optional. With a null or empty title, no label is created.
            m_strTitle = strTitle;

            // TreeView at specific location
            this.Location = clLocation;
            // Point and Size are value types, so the changes to clLocation and clSize below move
            // only the label, never this control.
            this.Size = clSize;

            // Optional Title label
            if (m_strTitle != null && m_strTitle != "")
            {
                m_clTitle = new GUIGroupLabel(); 
                // The label sits directly above the control with the same width, taking
                // csdwTitleHeight px of space from the layout above.
                clLocation.Y -= GUI.csdwTitleHeight;
                m_clTitle.Location = clLocation;
                clSize.Height = GUI.csdwTitleHeight;
                m_clTitle.Size = clSize;
                m_clTitle.strCaption = m_strTitle;
            }

            // Add controls to parent form
            clParent.Controls.Add(m_clTitle);

            // Styling is applied after placement and after the title label is prepared.
            SetLayout();
            AfterSelect+=new TreeViewEventHandler(GUITreeView_AfterSelect);
        }
    }
}

#endregion

#region GUIListView

namespace GUIControls
{
    using GUI;

    /// <summary>
    /// <para>Subclass of ListView.
    /// </para>
    /// </summary>
    public class GUIListView : ListView
    {
        /// <summary>
        /// Same grid constants as GUITreeView. Keep them equal so mixed widgets line up.
        /// </summary>
        private readonly int m_csdwOffsetX = GUI.cwFunctionBorderLeft;
		private const int m_csdwOffsetY = 0;
		private const int m_csdwClearanceX = 13;
		private const int m_csdwClearanceY = 40;
		private GUIGroupLabel m_clTitle;
        private string m_strTitle;

		/// <summary>
		/// Creates a GUI list view with location and size.
		/// </summary>
		/// <param name="clParent">Form where the button is located.</param>
		/// <param name="strTitle">Title.</param>
		/// <param name="clLocation">Location of text box.</param>
		/// <param name="clSize">Size of text box.</param>
		public GUIListView(BaseForm clParent, string strTitle, Point clLocation, Size clSize)
		{
			GUIListViewConstructor(clParent, strTitle, clLocation, clSize);
		}

		/// <summary>
		/// Creates a GUI list view with coordinates and dimensions.
		/// </summary>
		/// <param name="strTitle">Lable title.</param>
		/// <param name="sdwTopLeftLine">Line number for top left position.</param>
		/// <param name="sdwTopLeftColumn">Column number for left position.</param>
		/// <param name="sdwWidthCount">Width in number of columns.</param>
		/// <param name="sdwHeightCount">Height in number of lines.</param>
		/// <param name="boShortcutBar">False for full height (over shortcut bar).</param>
		public GUIListView(BaseForm clParent, string strTitle, int sdwTopLeftLine, int sdwTopLeftColumn,
			int sdwWidthCount, int sdwHeightCount, bool boShortcutBar)
		{
			// The shortcut bar decides which line table is used, so the same line index lands at a
			// different Y position.
			int[] cawFunctionPosY;
			if (boShortcutBar)
			{
				cawFunctionPosY = GUI.NineElements.cawFunctionPosY;
			}
			else
			{
				cawFunctionPosY = GUI.TwelveElements.cawFunctionPosY;
			}
			// A span of n cells includes n-1 gaps of 13 px horizontally and 40 px vertically.
			int sdwWidth = (sdwWidthCount * GUI.cwFunctionWidth) + ((sdwWidthCount - 1) * m_csdwClearanceX);
			int sdwHeight = (sdwHeightCount * GUI.cwFunctionHeight) + ((sdwHeightCount - 1) * m_csdwClearanceY);
			// The column and line indices must be valid for the position arrays.
			int sdwTopleftx = GUI.cawFunctionPosX[sdwTopLeftColumn] + m_csdwOffsetX;
			int sdwToplefty = cawFunctionPosY[sdwTopLeftLine];
			Point clLocation = new Point(sdwTopleftx, sdwToplefty);
			Size clSize = new Size(sdwWidth, sdwHeight);
			GUIListViewConstructor(clParent, strTitle, clLocation, clSize);
		}

		/// <summary>
		/// Performs the work of setting the specified properties.
		/// </summary>
		/// <param name="clLocation">Location of text box.</param>
		/// <param name="clSize">Size of text box.</param>
		private void GUIListViewConstructor(BaseForm clParent, string strTitle, Point clLocation, Size clSize)
		{
            // The title is optional. With a null or empty title, no label is created.
            m_strTitle = strTitle;

			// ListView at specific location
			this.Location = clLocation;
			// The changes to clLocation and clSize below affect only the label, because both are
			// value types.
			this.Size = clSize;

			// Optional Title label
			if (m_strTitle != null && m_strTitle != "")
			{
				m_clTitle = new GUIGroupLabel();
				// The label is placed above the list, with the list's width and the title height.
				clLocation.Y -= GUI.csdwTitleHeight;
				m_clTitle.Location = clLocation;
				clSize.Height = GUI.csdwTitleHeight;
				m_clTitle.Size = clSize;
				m_clTitle.strCaption = m_strTitle;
			}

			// Add controls to parent form
			clParent.Controls.Add(m_clTitle);

			SetLayout();
            // Only a column header tap restarts the standby timer here. It does not beep.
            ColumnClick += new ColumnClickEventHandler(GUIListView_ColumnClick);
		}

        private void GUIListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            Program.ResetStandByTimer();
        }

		/// <summary>
		/// Setting of common graphical properties.
		/// </summary>
		private void SetLayout()
		{
			this.BackColor = GUI.clColorControlBackground;
			Color textcolor = GUI.clTextColorStatus;
			this.ForeColor = textcolor;
			Font font = GUI.CreateFont( FontSizeAndStyle.Large );
			this.Font = font;
            // The details view is needed for column headers and column clicks.
            View = View.Details;
		}
	}
}

#endregion

#region GUIComboBox

namespace GUIControls
{
    using GUI;

    /// <summary>
    /// <para>
    /// Subclass of control 'ComboBox' that supports 
    /// GUI specifications and common properties.
    /// </para>
    /// </summary>
    public class GUIComboBox : ComboBox
    {
        /// <summary>
        /// Same grid constants as the other widgets, so combo boxes line up with them.
        /// </summary>
        private readonly int m_csdwOffsetX = GUI.cwFunctionBorderLeft;
        private const int m_csdwOffsetY = 0;
        private const int m_csdwClearanceX = 13;
        private const int m_csdwClearanceY = 40;
        private GUIGroupLabel m_clTitle;
        private string m_strTitle;

        /// <summary>
        /// Creates a GUI combo box with location and size.
        /// </summary>
        /// <param name="clParent">Form where the button is located.</param>
        /// <param name="strTitle">Title.</param>
        /// <param name="clLocation">Location of text box.</param>
        /// <param name="clSize">Size of text box.</param>
        public GUIComboBox(BaseForm clParent, string strTitle, Point clLocation, Size clSize)
        {
            GUIComboBoxConstructor(clParent, strTitle, clLocation, clSize);
        }

        /// <summary>
        /// Creates a GUI combo box with coordinates and dimensions.
        /// </summary>
        /// <param name="strTitle">Lable title.</param>
        /// <param name="sdwTopLeftLine">Line number for top left position.</param>
        /// <param name="sdwTopLeftColumn">Column number for left position.</param>
        /// <param name="sdwWidthCount">Width in number of columns.</param>
        /// <param name="sdwHeightCount">Height in number of lines.</param>
        /// <param name="boShortcutBar">False for full height (over shortcut bar).</param>
        public GUIComboBox(BaseForm clParent, string strTitle, int sdwTopLeftLine, int sdwTopLeftColumn,
            int sdwWidthCount, int sdwHeightCount, bool boShortcutBar)
        {
            // The shortcut bar decides which line table is used, so the same line index lands at a
            // different Y position.
            int[] cawFunctionPosY;
            if (boShortcutBar)
            {
                cawFunctionPosY = GUI.NineElements.cawFunctionPosY;
            }
            else
            {
                cawFunctionPosY = GUI.TwelveElements.cawFunctionPosY;
            }
            // A span of n cells includes the n-1 gaps between them.
            int sdwWidth = (sdwWidthCount * GUI.cwFunctionWidth) + ((sdwWidthCount - 1) * m_csdwClearanceX);
            int sdwHeight = (sdwHeightCount * GUI.cwFunctionHeight) + ((sdwHeightCount - 1) * m_csdwClearanceY);
            // The column and line indices must be valid for the position arrays.
            int sdwTopleftx = GUI.cawFunctionPosX[sdwTopLeftColumn] + m_csdwOffsetX;
            int sdwToplefty = cawFunctionPosY[sdwTopLeftLine];
            Point clLocation = new Point(sdwTopleftx, sdwToplefty);
            Size clSize = new Size(sdwWidth, sdwHeight);
            GUIComboBoxConstructor(clParent, strTitle, clLocation, clSize);
        }

        /// <summary>
        /// Performs the work of setting the specified properties.
        /// </summary>
        /// <param name="clLocation">Location of text box.</param>
        /// <param name="clSize">Size of text box.</param>
        private void GUIComboBoxConstructor(BaseForm clParent, string strTitle, Point clLocation, Size clSize)
        {
            // The title is optional. With a null or empty title, no label is created.
            m_strTitle = strTitle;

            // ComboBox at specific location
            this.Location = clLocation;
            // The label geometry below is worked out on copies, because Point and Size are value
            // types.
            this.Size = clSize;

            // Optional Title label
            if (m_strTitle != null && m_strTitle != "")
            {
                m_clTitle = new GUIGroupLabel(); 
                // The title label sits csdwTitleHeight px above the combo box.
                clLocation.Y -= GUI.csdwTitleHeight;
                m_clTitle.Location = clLocation;
                clSize.Height = GUI.csdwTitleHeight;
                m_clTitle.Size = clSize;
                m_clTitle.strCaption = m_strTitle;
            }

            // Add controls to parent form
            clParent.Controls.Add(m_clTitle);

            SetLayout();
            // Getting focus counts as user activity for the standby timer.
            GotFocus += new EventHandler(GUIComboBox_GotFocus);
        }

        private void GUIComboBox_GotFocus(object sender, EventArgs e)
        {
            Program.ResetStandByTimer(); 
        }

        /// <summary>
        /// Setting of common graphical properties.
        /// </summary>
        private void SetLayout()
        {
            this.BackColor = GUI.clColorControlBackground;
            Color textcolor = GUI.clTextColorStatus;
            this.ForeColor = textcolor;
            Font font = GUI.CreateFont( FontSizeAndStyle.Large );
            this.Font = font;
        }
    }

}
#endregion

#region GUITextBox

namespace GUIControls
{
    using GUI;

    /// <summary>
    /// <para>
    /// Subclass of control 'TextBox' that supports 
    /// GUI specifications and common properties.
    /// </para>
    /// </summary>
    public class GUITextBox : TextBox
    {
        /// <summary>
        /// Same grid constants as the other widgets, so text boxes line up with them.
        /// </summary>
        private readonly int m_csdwOffsetX = GUI.cwFunctionBorderLeft;
        private const int m_csdwOffsetY = 0;
        private const int m_csdwClearanceX = 13;
        private const int m_csdwClearanceY = 40;
        private GUIGroupLabel m_clTitle;
        private string m_strTitle;

        /// <summary>
        /// Creates a GUI text box with location and size.
        /// </summary>
        /// <param name="clParent">Form where the button is located.</param>
        /// <param name="strTitle">Title.</param>
        /// <param name="clLocation">Location of text box.</param>
        /// <param name="clSize">Size of text box.</param>
        public GUITextBox(BaseForm clParent, string strTitle, Point clLocation, Size clSize)
        {
            GUITextBoxConstructor(clParent, strTitle, clLocation, clSize);
        }

        /// <summary>
        /// Creates a GUI text box with coordinates and dimensions.
        /// </summary>
        /// <param name="strTitle">Lable title.</param>
        /// <param name="sdwTopLeftLine">Line number for top left position.</param>
        /// <param name="sdwTopLeftColumn">Column number for left position.</param>
        /// <param name="sdwWidthCount">Width in number of columns.</param>
        /// <param name="sdwHeightCount">Height in number of lines.</param>
        /// <param name="boShortcutBar">False for full height (over shortcut bar).</param>
        public GUITextBox(BaseForm clParent, string strTitle, int sdwTopLeftLine, int sdwTopLeftColumn,
                    int sdwWidthCount, int sdwHeightCount, bool boShortcutBar)
        {
            // The shortcut bar decides which line table is used, so the same line index lands at a
            // different Y position.
            int[] cawFunctionPosY;
            if (boShortcutBar)
            {
                cawFunctionPosY = GUI.NineElements.cawFunctionPosY;
            }
            else
            {
                cawFunctionPosY = GUI.TwelveElements.cawFunctionPosY;
            }
            // A span of n cells includes the n-1 gaps between them.
            int sdwWidth = (sdwWidthCount * GUI.cwFunctionWidth) + ((sdwWidthCount - 1) * m_csdwClearanceX);
            int sdwHeight = (sdwHeightCount * GUI.cwFunctionHeight) + ((sdwHeightCount - 1) * m_csdwClearanceY);
            // The column and line indices must be valid for the position arrays.
            int sdwTopleftx = GUI.cawFunctionPosX[sdwTopLeftColumn] + m_csdwOffsetX;
            int sdwToplefty = cawFunctionPosY[sdwTopLeftLine];
            Point clLocation = new Point(sdwTopleftx, sdwToplefty);
            Size clSize = new Size(sdwWidth, sdwHeight);
            GUITextBoxConstructor(clParent, strTitle, clLocation, clSize);
        }

        /// <summary>
        /// Getting focus counts as user activity, so typing into the box keeps the panel awake.
        /// </summary>
        private void GUITextBox_GotFocus(object sender, EventArgs e)
        {
            Program.ResetStandByTimer(); 
        }

        /// <summary>
        /// Performs the work of setting the specified properties.
        /// </summary>
        /// <param name="clLocation">Location of text box.</param>
        /// <param name="clSize">Size of text box.</param>
        private void GUITextBoxConstructor(BaseForm clParent, string strTitle, Point clLocation, Size clSize)
        {
            // The title is optional. With a null or empty title, no label is created.
            m_strTitle = strTitle;

            // TextBox at specific location
            this.Location = clLocation;
            // The label geometry below is worked out on copies, because Point and Size are value
            // types.
            this.Size = clSize;

            // Optional Title label
            if (m_strTitle != null && m_strTitle != "")
            {
                m_clTitle = new GUIGroupLabel(); 
                // The title label sits csdwTitleHeight px above the text box.
                clLocation.Y -= GUI.csdwTitleHeight;
                m_clTitle.Location = clLocation;
                clSize.Height = GUI.csdwTitleHeight;
                m_clTitle.Size = clSize;
                m_clTitle.strCaption = m_strTitle;
            }

            // Add controls to parent form
            clParent.Controls.Add(m_clTitle);

            SetLayout();
            GotFocus += new EventHandler(GUITextBox_GotFocus);
        }

        /// <summary>
        /// Setting of common graphical properties.
        /// </summary>
        private void SetLayout()
        {
            this.BackColor = GUI.clColorControlBackground;
            Color textcolor = GUI.clTextColorStatus;
            this.ForeColor = textcolor;
            Font font = GUI.CreateFont( FontSizeAndStyle.Large );
            this.Font = font;
        }
    }

}
#endregion

#region GUICheckBox

namespace GUIControls
{
    using GUI;

    /// <summary>
    /// <para>
    /// Subclass of control 'GUICheckBox' that supports 
    /// GUI specifications and common properties.
    /// </para>
    /// </summary>
    public class GUICheckBox : CheckBox
    {
        /// <summary>
        /// The check box is indented by two border widths, one more than the other widgets.
        /// </summary>
        private readonly int m_csdwOffsetX = GUI.cwFunctionBorderLeft + GUI.cwFunctionBorderLeft;
        private const int m_csdwOffsetY = 0;
        private const int m_csdwClearanceX = 13;
        private const int m_csdwClearanceY = 40;

        /// <summary>
        /// Creates a GUI check box with coordinates and dimensions.
        /// </summary>
        /// <param name="strTitle">Lable title.</param>
        /// <param name="sdwTopLeftLine">Line number for top left position.</param>
        /// <param name="sdwTopLeftColumn">Column number for left position.</param>
        /// <param name="sdwWidthCount">Width in number of columns.</param>
        /// <param name="sdwHeightCount">Height in number of lines.</param>
        /// <param name="boShortcutBar">False for full height (over shortcut bar).</param>
        public GUICheckBox(BaseForm clParent, string strTitle, int sdwTopLeftLine, int sdwTopLeftColumn,
                    int sdwWidthCount, int sdwHeightCount, bool boShortcutBar)
        {
            int[] cawFunctionPosY;
            if (boShortcutBar)
            {
                cawFunctionPosY = GUI.NineElements.cawFunctionPosY;
            }
            else
            {
                cawFunctionPosY = GUI.TwelveElements.cawFunctionPosY;
            }
            // A span of n cells includes the n-1 gaps between them.
            int sdwWidth = (sdwWidthCount * GUI.cwFunctionWidth) + ((sdwWidthCount - 1) * m_csdwClearanceX);
            int sdwHeight = (sdwHeightCount * GUI.cwFunctionHeight) + ((sdwHeightCount - 1) * m_csdwClearanceY);
            // The column and line indices must be valid for the position arrays.
            int sdwTopleftx = GUI.cawFunctionPosX[sdwTopLeftColumn] + m_csdwOffsetX;
            int sdwToplefty = cawFunctionPosY[sdwTopLeftLine];
            Point clLocation = new Point(sdwTopleftx, sdwToplefty);
            Size clSize = new Size(sdwWidth, sdwHeight);
            // No title label is made here. The strTitle and clParent arguments are not used by
            // this constructor.
            Location = clLocation;
            Size = clSize;
            SetLayout();
        }

        /// <summary>
        /// The default constructor only styles the box. The caller must set location and size.
        /// </summary>
        public GUICheckBox()
        {
            SetLayout();
        }

        /// <summary>
        /// Setting of common graphical properties.
        /// </summary>
        private void SetLayout()
        {
            // The form background and the small title font make the check box look like a label
            // rather than an entry field.
            this.BackColor = GUI.clColorBackground;
            Color textcolor = GUI.clTextColorTitle;
            this.ForeColor = textcolor;
            Font font = GUI.CreateFont( FontSizeAndStyle.Small );
            this.Font = font;
        }
    }

}
#endregion

#region GUIGroupLabel
namespace GUIControls
{
    using GUI;

    /// <summary>
    /// <para>
    /// Subclass of control 'Control' that supports 
    /// GUI specifications and common properties for displaying group titles in GUI.
    /// </para>
    /// </summary>
    public class GUIGroupLabel : Control
    {
        #region local definitions

        /// <summary>
        /// Used as the X offset for placement and again as a left shift of the caption when it is
        /// drawn.
        /// </summary>
        private readonly int m_csdwOffsetX = GUI.cwFunctionBorderLeft;
        private const int m_csdwOffsetY = 0;
        private const int m_csdwClearanceX = 13;
        private const int m_csdwClearanceY = 40;

        /// <summary>
        /// A public field, read on every paint. It is not invalidated on change, so a new caption
        /// shows only on the next repaint.
        /// </summary>
        public string strCaption;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a GUI group label with default geometry.
        /// </summary>
        public GUIGroupLabel()
        {
            SetLayout();
        }

        /// <summary>
        /// Creates a GUI group label with coordinates and dimensions.
        /// </summary>
        /// <param name="sdwTopLeftLine">Line number for top left position.</param>
        /// <param name="sdwTopLeftColumn">Column number for left position.</param>
        /// <param name="sdwWidthCount">Width in number of columns.</param>
        /// <param name="sdwHeightCount">Height in number of lines.</param>
        /// <param name="boShortcutBar">False for full height (over shortcut bar).</param>
        public GUIGroupLabel(int sdwTopLeftLine, int sdwTopLeftColumn,
            int sdwWidthCount, int sdwHeightCount, bool boShortcutBar)
        {
            // The shortcut bar decides which line table is used, so the same line index lands at a
            // different Y position.
            int[] cawFunctionPosY;
            if (boShortcutBar)
            {
                cawFunctionPosY = GUI.NineElements.cawFunctionPosY;
            }
            else
            {
                cawFunctionPosY = GUI.TwelveElements.cawFunctionPosY;
            }
            int sdwWidth = (sdwWidthCount * GUI.cwFunctionWidth) + ((sdwWidthCount - 1) * m_csdwClearanceX);
            int sdwHeight = GUI.csdwTitleHeight;
            int sdwTopleftx = GUI.cawFunctionPosX[sdwTopLeftColumn] + m_csdwOffsetX;
            // The label occupies the title height just above the given grid line, so the control
            // placed on that line sits right below it.
            int sdwToplefty = cawFunctionPosY[sdwTopLeftLine] - sdwHeight;
            Location = new Point(sdwTopleftx, sdwToplefty);
            Size = new Size(sdwWidth, sdwHeight);
            SetLayout();
        }

        /// <summary>
        /// Creates a GUI group label with coordinates and dimensions.
        /// </summary>
        /// <param name="sdwTopLeftX">X coordinate for top left position.</param>
        /// <param name="sdwTopLeftY">Y coordinate for top left position.</param>
        /// <param name="sdwWidth">Width in pixels.</param>
        public GUIGroupLabel(int sdwTopLeftX, int sdwTopLeftY, int sdwWidth)
        {
            // The given Y is the top of the titled control, not of the label. The label is drawn
            // csdwTitleHeight px above it.
            Location = new Point(sdwTopLeftX, sdwTopLeftY - GUI.csdwTitleHeight);
            Size = new Size(sdwWidth, GUI.csdwTitleHeight);
            SetLayout();
        }

        #endregion

        /// <summary>
        /// Setting of common graphical properties.
        /// </summary>
        private void SetLayout()
        {
            BackColor = GUI.clColorBackground;
            Color textcolor = GUI.clTextColorStatus;
            ForeColor = textcolor;
            Font font = GUI.CreateFont( FontSizeAndStyle.Large );
            Font = font;
        }

        #region Drawing

        /// <summary>
        /// Draws a 2 px bar in the title bar colour and then the caption, aligned to the bottom of
        /// its text box.
        /// </summary>
        public void DrawBackground(PaintEventArgs e)
        {
            Color textcolor = GUI.clTextColorTitle;
            Color bgcolor = GUI.clColorTitleBar;
            
            Font font = GUI.CreateFont(FontSizeAndStyle.Small);
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Far;

            Brush brush = new SolidBrush(bgcolor);
            // The bar's Y position comes from the label height plus csdwBgndOffsetY.
            e.Graphics.FillRectangle(brush, new Rectangle(0, Size.Height + GUI.csdwBgndOffsetY, Width, 2));

            e.Graphics.DrawString(strCaption, font, new SolidBrush(textcolor),
                GUI.csdwTextPosX - m_csdwOffsetX, Size.Height + GUI.csdwTextPosY, format);
        }

        // Used instead of paint because of flickering
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The caption is drawn during background painting. OnPaint is not used for it.
            base.OnPaintBackground(e);
            DrawBackground(e);
        }

        #endregion

    }

}
#endregion

#region GUIIconButton
namespace GUIControls
{
    using GUI;

    /// <summary>
    /// <para>
    /// Subclass of control 'Control' that supports 
    /// GUI specifications and common properties for button handling.
    /// </para>
    /// </summary>
    public class GUIGenericButton : UserControl
    {
        #region local definitions

        #region events
        /// <summary>
        /// Caption shown centred on the button. Changing it repaints the button.
        /// </summary>
        private string m_strCaption;
        public int sdwFontSize;
        private bool m_boSelected;
        private bool m_boCanFocus; 
        public DialogResult enDialogResult;

        /// <summary>
        /// Set when the long-press path runs, cleared on the next press.
        /// </summary>
        private bool m_boLongPush;
        /// <summary>
        /// A one-shot timer, started on press and disposed on release.
        /// </summary>
        private System.Threading.Timer m_clTimerButtonPressDuration;

        public event EventHandler PushedLong;
        public event EventHandler PushedShort;

        #endregion

		// Very ugly hack to soft-override status
        public new bool Enabled
        {
            get { return base.Enabled;}
            set
            {
                base.Enabled = value;
                Invalidate();
            }
        }

		/// <summary>
		/// Runs on the GUI thread, so PushedLong handlers may touch controls directly.
		/// </summary>
		private void LongButtonPushInvoke()
		{
			m_boLongPush = true;
			if (PushedLong != null)
			{
				Configuration.TButton l_tThis = (Configuration.TButton)this.Tag;
				PushedLong.Invoke(this, null);
			}
		}

        /// <summary>
        /// This is the timer callback and runs on a thread pool thread. Control access must go
        /// through BeginInvoke on the start page.
        /// </summary>
        private void LongButtonPush(object Sender)
        {
			// Switch to main thread for GUI access
			Program.clStartPage.BeginInvoke(new LongButtonPushInvokation(LongButtonPushInvoke));
        }

        private bool m_boPushed;
        private bool m_boSnapIn;

        #region properties

        public string strCaption
        {
            get { return m_strCaption; }
            set
            {
                m_strCaption = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Toggled on every press. On a snap-in button it keeps the pushed bitmap shown after
        /// release.
        /// </summary>
        public bool boSelected
        {
            get { return m_boSelected; }
            set
            {
                m_boSelected = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Focus and tab stop follow each other.
        /// </summary>
        public bool boCanFocus
        {
            get { return m_boCanFocus; }
            set 
            { 
                m_boCanFocus = value;
                this.TabStop = value; 
            }
        }

        #endregion

        private System.Drawing.Bitmap m_clBmpReleased;
        private System.Drawing.Bitmap m_clBmpPushed;
        private System.Drawing.Bitmap m_clBmpLocked;

        #endregion

        #region constructors

        /// <summary>
        /// Buttons with this cleared do not restart the standby timer when pressed.
        /// </summary>
        public bool boRetriggerStandByTimer = true; 


        /// <summary>
        /// Creates a GUI button with coordinates and dimensions.
        /// </summary>
        /// <param name="clBmpReleased"> Bitmap for button released.</param>
        /// <param name="clBmpPushed"> Bitmap for button pushed.</param>
        /// <param name="clBmpLocked"> Bitmap for button locked.</param>
        /// <param name="clTopLeft">Position of top left corner.</param>
        /// <param name="boSnapIn">True for snap-in</param>
        public GUIGenericButton(System.Drawing.Bitmap clBmpReleased, System.Drawing.Bitmap clBmpPushed,
            System.Drawing.Bitmap clBmpLocked, System.Drawing.Point clTopLeft, bool boSnapIn)
        {
            // The caller's bitmaps are copied, so icons and captions never change them.
            CommonConstructor(clBmpReleased, clBmpPushed, clBmpLocked, clTopLeft, boSnapIn);
        }

        /// <summary>
        /// Creates a GUI button with coordinates and dimensions.
        /// </summary>
        /// <param name="clBmpReleased"> Bitmap for button released.</param>
        /// <param name="clBmpPushed"> Bitmap for button pushed.</param>
        /// <param name="clTopLeft">Position of top left corner.</param>
        /// <param name="boSnapIn">True for snap-in</param>
        public GUIGenericButton(System.Drawing.Bitmap clBmpReleased, System.Drawing.Bitmap clBmpPushed,
           System.Drawing.Point clTopLeft, bool boSnapIn)
		{
            // No locked bitmap is given, so m_clBmpLocked stays null.
            CommonConstructor(clBmpReleased, clBmpPushed, null, clTopLeft, boSnapIn);
		}

		/// <summary>
		/// Creates a GUI button with default geometry.
		/// </summary>
        /// <param name="clBmpReleased"> Bitmap for released.</param>
        /// <param name="clBmpPushed">Bitmap for pushed.</param>
        /// <param name="clBmpLocked">Bitmap for locked.</param>
        /// <param name="clTopLeft">Position of top left corner.</param>
        /// <param name="sdwIconReference">Icon to be drawn.</param>
        /// <param name="boSnapIn">True for snap-in.</param>
        public GUIGenericButton(System.Drawing.Bitmap clBmpReleased, System.Drawing.Bitmap clBmpPushed,
            System.Drawing.Bitmap clBmpLocked, System.Drawing.Point clTopLeft, int sdwIconReference, bool boSnapIn)
        {
            CommonConstructor(clBmpReleased, clBmpPushed, clBmpLocked, clTopLeft, boSnapIn);
            String strIconPath;

            // The icon name is "X", then the reference as 4 upper-case hex digits, then a state
            // suffix. For example, 26 gives X001A_Pushed.ico.
            strIconPath = GUI.strSymbolPath + "X" + sdwIconReference.ToString("X4") + "_OffReleased.ico";
            // Icons are drawn into the copied bitmaps once, at construction. Painting then only
            // copies the bitmaps.
            DrawIcon(strIconPath, 0, m_clBmpReleased);
            strIconPath = GUI.strSymbolPath + "X" + sdwIconReference.ToString("X4") + "_Pushed.ico";
            // The pushed icon is moved down by cwIconTextPushedOffset, matching the caption shift.
            DrawIcon(strIconPath, GUI.cwIconTextPushedOffset, m_clBmpPushed);
            strIconPath = GUI.strSymbolPath + "X" + sdwIconReference.ToString("X4") + "_OffLocked.ico";
            DrawIcon(strIconPath, 0, m_clBmpLocked);
        }

        /// <summary>
        /// Throws GUIException if the icon file does not exist.
        /// </summary>
        private void DrawIcon(System.String strIconPath, int sdwIconOffsetY, System.Drawing.Bitmap clButtonBitmap)
        {
            System.Drawing.Icon icon;
            System.IO.Stream fs;
            if (System.IO.File.Exists(strIconPath))
            {
                fs = new System.IO.FileStream(strIconPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            }
            else
            {
                // Stops construction when an icon is missing.
                throw new GUIException("File: " + strIconPath + " not found !");
            }

            // create icon
            icon = new System.Drawing.Icon(fs);
            // close file stream
            fs.Close();
            // draw icon to given bitmap
            Graphics graphics;
            // The icon is centred on the released bitmap's size, so all state bitmaps should have
            // the same dimensions.
            int x = (m_clBmpReleased.Width - icon.Width) / 2;
            int y = (m_clBmpReleased.Height - icon.Height) / 2 + sdwIconOffsetY;
            graphics = Graphics.FromImage(clButtonBitmap);
            graphics.DrawIcon(icon, x, y);
            
        }

        private void CommonConstructor(System.Drawing.Bitmap clBmpReleased, System.Drawing.Bitmap clBmpPushed,
            System.Drawing.Bitmap clBmpLocked, System.Drawing.Point clTopLeft, bool boSnapIn)
        {
            // Released and pushed bitmaps are required. The locked bitmap is optional.
            if (clBmpReleased == null || clBmpPushed == null)
            {
                throw new GUIException("Invalid parameter in the GUIGenericButton constructor: \r\n" +
                    "                    No button bitmaps specified!");
            }

            this.TabStop = false;
            // Each bitmap is copied, so drawing icons does not change bitmaps shared between
            // buttons.
            m_clBmpReleased = new Bitmap(clBmpReleased);
            m_clBmpPushed = new Bitmap(clBmpPushed);
            if (clBmpLocked != null)
            {
                m_clBmpLocked = new Bitmap(clBmpLocked);
            }

            this.Location = clTopLeft;
            m_boSnapIn = boSnapIn;
            // The button size always follows the released bitmap.
            this.Size = new System.Drawing.Size(m_clBmpReleased.Width, m_clBmpReleased.Height);
            // This handler runs through base.OnMouseDown, after the beep and the selection toggle.
            MouseDown += new MouseEventHandler(GUIGenericButton_MouseDown);
        }

        private void GUIGenericButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (boRetriggerStandByTimer) Program.ResetStandByTimer(); 
        }

        #endregion
        #region draw & refresh

        public void Draw(PaintEventArgs e, bool boRefresh)
        {
            System.Drawing.Bitmap drawBitmap;
            Rectangle rectBitmap;
            Color txtcolor;
            Rectangle txtrect;

            // When disabled, the locked bitmap is shown no matter whether the button is pushed or
            // selected.
            if (Enabled)
            {
                // A snap-in button stays shown as pushed while selected. A normal button shows
                // pushed only while held.
                if (m_boPushed || (boSelected && m_boSnapIn))
                {
                    drawBitmap = m_clBmpPushed;
                    txtcolor = GUI.clTextColorOffPushed;
                    // The pushed caption moves down by csdwFontOffsetPushedY. The text box
                    // excludes the bottom border in every state.
                    txtrect = new Rectangle(ClientRectangle.X, ClientRectangle.Y + GUI.csdwFontOffsetPushedY,
                                    ClientRectangle.Width, ClientRectangle.Height - GUI.cwFunctionBorderBottom);
                }
                else
                {
                    drawBitmap = m_clBmpReleased;
                    txtcolor = GUI.clTextColorOffReleased;
                    txtrect = new Rectangle(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, 
                        ClientRectangle.Height - GUI.cwFunctionBorderBottom);
                }
            }
            else
            {
                // A button made without a locked bitmap keeps its released one (a modal dialog
                // disables the forms behind it here).
                drawBitmap = m_clBmpLocked ?? m_clBmpReleased;
                txtcolor = GUI.clTextColorOffReleased;
                txtrect = new Rectangle(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, 
                        ClientRectangle.Height - GUI.cwFunctionBorderBottom);
            }

			// For a refresh, the source area equals the clip area, so only the invalidated part is
			// copied at 1:1 scale. Otherwise the whole bitmap is scaled into the clip area.
			if (boRefresh)
			{
				rectBitmap = e.ClipRectangle;
			}
			else
			{
				rectBitmap = new Rectangle(0, 0, Width, Height);
			}
            e.Graphics.DrawImage(drawBitmap, e.ClipRectangle, rectBitmap, GraphicsUnit.Pixel);

            // An empty or null caption draws the bitmap alone.
            if (strCaption != null && strCaption != "")
            {
                #region draw text
                Font font = GUI.CreateFont( FontSizeAndStyle.Large );
                StringFormat strFormat = new StringFormat();
                strFormat.LineAlignment = StringAlignment.Center;
                strFormat.Alignment = StringAlignment.Center;
                Brush brush = new SolidBrush(txtcolor);

                e.Graphics.DrawString(strCaption, font, brush, txtrect, strFormat);
            }
                #endregion
        }

        // Used to overlap setting of transparent control background
        // which might lead to performance problems. Instead background is drawn as rectangle.
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e, true); 
        }

        #endregion

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The pushed state is set before the repaint, so the pushed bitmap shows at once.
            m_boPushed = true;
            if (boCanFocus)
            {
                this.Focus();
            }

            GUI.Beep();
            // The toggle is applied on each press. Snap-in buttons use it as an on/off state.
            boSelected = !boSelected; 

            // Raises MouseDown, which restarts the standby timer when allowed.
            base.OnMouseDown(e);
            if (m_boPushed)
            {
                this.Invalidate();
            }
            // If the button is held for 3000 ms, the long-press path runs. The period is Infinite,
            // so the timer fires at most once.
            m_boLongPush = false;
            m_clTimerButtonPressDuration = new System.Threading.Timer(LongButtonPush, null, 3000, System.Threading.Timeout.Infinite);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Configuration.TButton l_tThis = (Configuration.TButton)this.Tag;
            base.OnMouseUp(e);
            // The timer is disposed on release, so a release within 3000 ms cancels the long
            // press.
            m_boPushed = false;
            if (m_clTimerButtonPressDuration != null)
            {
                m_clTimerButtonPressDuration.Dispose();
                m_clTimerButtonPressDuration = null;
            }

            // PushedShort is skipped once the long-press path has run for this press.
            if (!m_boLongPush && PushedShort != null)
            {            
                PushedShort.Invoke(this, null);
            }            
            this.Invalidate();
        }
    }

}
#endregion

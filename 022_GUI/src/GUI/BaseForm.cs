/*
 * Builds and renders one page of a fixed-size screen UI from the Configuration.Page held in Tag:
 * it turns configured interaction units into GUI controls, lays them out on a column/line grid,
 * and draws them into one bitmap that a full-screen picture box shows. CreateInteractionUnit
 * places a unit at a given cell, and SetNextInteractionUnitPosition moves the grid cursor
 * (m_wColumn, m_wLine) onward, skipping cells marked in m_aboPositionOccupied.
 * GenerateButtonBitmaps and SetShortcutButtonReferences give buttons their state bitmaps.
 * Sub-pages are chained through clFirstSubPage, clPreviousSubPage and clNextSubPage, and
 * GenerateMainBarControls and SetPageIndexAndSubPageButtons read the sub-page count from the first
 * one. Each activation redraws the page through DrawPage and logs the time taken, and a
 * designer-built context menu offers page stepping, button locking, test dialogs and exit.
 */
using System;

using Configuration;
using FileHandling.Logging;
using Logic;

using System.Windows.Forms;
using System.Drawing;

using GUIControls;

namespace GUI
{
	public partial class BaseForm : Form
	{
        public static UInt16	wElementNr;

		/// <summary>
		/// Number of this sub-page. SetPageIndexAndSubPageButtons shows it in the index label and
		/// compares it with the first sub-page's number and with the count to decide which step
		/// buttons are enabled.
		/// </summary>
		public int				wSubPageNr;
		/// <summary>
		/// Links between the sub-pages of one page. clFirstSubPage must be set before
		/// GenerateMainBarControls or SetPageIndexAndSubPageButtons run, because both read the
		/// sub-page count from it rather than from this form.
		/// </summary>
		public BaseForm			clPreviousSubPage;
		public BaseForm			clNextSubPage;
		public BaseForm			clFirstSubPage;
		/// <summary>
		/// Count of sub-pages, read here only on clFirstSubPage. Zero selects the wide caption and
		/// leaves out the index label and the backward/forward buttons.
		/// </summary>
		public int				sdwNrOfSubPages;
		/// <summary>
		/// Number of buttons in the shortcut bar. SetShortcutButtonReferences uses it to pick
		/// widths and bitmaps, and it throws for a left-position button when the count is not 1, 2
		/// or 3.
		/// </summary>
		public int				sdwNrOfShortcuts;
		public bool				boPasswordProtection;
		/// <summary>
		/// Graphics over the bitmap that DrawPage created most recently. It is replaced on each
		/// draw.
		/// </summary>
		protected Graphics		m_clPageGraphics;
		/// <summary>
		/// Y coordinate of each grid line, indexed by line number. Together with
		/// GUI.cawFunctionPosX, indexed by column, it turns a grid cell into a pixel position.
		/// Units that take two lines also read index wLine + 1, so the array must reach one past
		/// the unit's line.
		/// </summary>
		protected int[]			m_awFunctionPosY;
		/// <summary>
		/// Grid cursor: column and line of the next interaction unit, moved on by
		/// SetNextInteractionUnitPosition.
		/// </summary>
		protected int			m_wLine;
		protected int			m_wColumn;
		/// <summary>
		/// Slot for the next shortcut-bar button. It indexes GUI.cawShortcutBorderWidth and
		/// GUI.cawShortcutPositionX, is cast to ShortcutPosition, and CreateInteractionUnit
		/// increments it after each shortcut it adds.
		/// </summary>
		protected int			m_wShortcutButtonNr;
		/// <summary>
		/// Must be true for CreateInteractionUnit to put navigation or browser buttons in the
		/// shortcut bar. While it is false, such a button throws instead.
		/// </summary>
		protected bool			m_boBuildShortCutBar;
		/// <summary>
		/// Set by CreateInteractionUnit when it meets a navigation or browser button. While it is
		/// true, SetNextInteractionUnitPosition leaves the cursor where it is, so a shortcut-bar
		/// button takes no grid cell.
		/// </summary>
		protected bool			m_boShortCutButton;
		/// <summary>
		/// Number of grid lines used when moving the cursor. The column count comes from
		/// GUI.csdwColumnsPerPage instead.
		/// </summary>
		protected int			m_wLinesPerPage;
		/// <summary>
		/// Cells already taken, indexed [column, line], which the cursor skips. In this class only
		/// picture boxes mark cells, and they mark their whole width and height.
		/// </summary>
		protected bool[,]		m_aboPositionOccupied;

		/// <summary>
		/// Sub-page index label and step buttons. They stay null unless GenerateMainBarControls ran
		/// with a nonzero sub-page count, and SetPageIndexAndSubPageButtons does nothing while the
		/// label is null.
		/// </summary>
		protected GUISystemLabel	m_clSubPageIndex;
		protected GUISystemButton	m_clButtonForward;
		protected GUISystemButton	m_clButtonBackward;
		
        /// <summary>
        /// Starts at UInt16.MaxValue, the same value this class treats as "none" for parent page
        /// IDs and symbol file references.
        /// </summary>
        public UInt16			wUserId					= UInt16.MaxValue;

        /// <summary>
        /// Full-screen picture box that shows the bitmap rendered by DrawPage. It is created with
        /// the form so that the constructor can dock and add it.
        /// </summary>
        public PagePictureBox   clPictureBox            = new PagePictureBox();

        #region Construction

        /// <summary>
        /// InitializeComponent runs first, so the context menu and the MouseDown hookup exist
        /// before the picture box is added and the form is sized to the screen constants from GUI.
        /// </summary>
        public BaseForm()
        {
            InitializeComponent();

            // Dock Fill makes the picture box cover the whole client area. The explicit location
            // and size give it the screen size before layout runs.
            clPictureBox.Dock       = DockStyle.Fill;
            clPictureBox.Location   = new Point(0, 0);
            clPictureBox.Name       = "clPictureBox";
            clPictureBox.Size       = new Size(GUI.cwScreenWidth, GUI.cwScreenHeight);
            Controls.Add(clPictureBox);

            Width = GUI.cwScreenWidth;
            Height = GUI.cwScreenHeight;

            // LostFocus is hooked here in code, not in the designer part of the class.
            LostFocus += new EventHandler(BaseForm_LostFocus);
        }

        /// <summary>
        /// Form.Show is not virtual, so this declares a new virtual method that hides it. A call
        /// made through a Form or Control reference goes straight to Form.Show and skips any
        /// override in a derived page.
        /// </summary>
        public virtual void Show()
        {
            base.Show();
        }

        void BaseForm_LostFocus(object sender, EventArgs e)
        {
            // Forces a full garbage collection each time the form loses focus, so bitmaps from
            // earlier DrawPage calls that nothing refers to any more can be reclaimed.
            GC.Collect();
        }

        public void GenerateMainBarControls()
        {
            try
            {
                Configuration.Page	clPage								=	(Configuration.Page)Tag;
                GUISystemButton		clButton;

                clButton								=	new GUISystemButton();
                clButton.Size							=	new Size(GUI.cwHomeButtonWidth, GUI.cwMainBarAndBorderHeight);
                clButton.Location						=	new Point(GUI.cwHomeButtonPosX, GUI.cwMainBarLine1PosY);
                Controls.Add(clButton);
                clButton.enButtonType					=	SystemButtonType.Home;
                clButton.clBitmapReleased				=	GUI.clImageBtnHomeReleased;
                clButton.clBitmapPushed					=	GUI.clImageBtnHomePushed;
                
                clButton								=	new GUISystemButton();
                clButton.Size							=	new Size(GUI.cwUpButtonWidth, GUI.cwMainBarAndBorderHeight);
                clButton.Location						=	new Point(GUI.cwUpButtonPosX, GUI.cwMainBarLine1PosY);

                // A navigation page gets an up button leading to its parent, with a locked bitmap.
                // Other pages get a navigation-home button, with no locked bitmap set.
                if (clPage.enParamDesc == ParamDesc.PageNavigation)
                {
                    clButton.clBitmapReleased			=	GUI.clImageBtnUpReleased;
                    clButton.clBitmapPushed				=	GUI.clImageBtnUpPushed;
                    clButton.clBitmapLocked             =   GUI.clImageBtnUpLocked;
                    // A parent ID of UInt16.MaxValue means no parent, so the button is disabled.
                    // For example, a parent ID of 12 enables it and 65535 disables it.
                    clButton.Enabled					=	! clPage.wParentPageID.Equals(UInt16.MaxValue);
                    clButton.enButtonType				=	SystemButtonType.Up;
                }
                else
                {
                    clButton.clBitmapReleased			=	GUI.clImageBtnNavigationHomeReleased;
                    clButton.clBitmapPushed				=	GUI.clImageBtnNavigationHomePushed;
                    clButton.enButtonType				=	SystemButtonType.NavigationHome;
                }
                
                Controls.Add(clButton);

                GUISystemLabel  clCaption       =   new GUISystemLabel();
                
                clCaption.Location = new Point(GUI.cwPageCaptionPosX, GUI.cwMainBarLine2PosY);
                
                if(clFirstSubPage.sdwNrOfSubPages == 0)
                {
                    clCaption.Size			=		new Size(GUI.cwPageCaptionLargeWidth, GUI.cwMainBarAndBorderHeight);
                    clCaption.clBitmap       =      GUI.clImagePageCaptionLargeImage;
                }
                else
                {
                    clCaption.Size			=		new Size(GUI.cwPageCaptionSmallWidth, GUI.cwMainBarAndBorderHeight);
                    clCaption.clBitmap       =      GUI.clImagePageCaptionSmallImage;
                }
                
                // The form's Text is the caption shown here. The same Text also appears in the
                // draw-time log line in OnActivated.
                clCaption.strCaption            =       Text;

                Controls.Add(clCaption);

                if (clFirstSubPage.sdwNrOfSubPages > 0)
                {
                    GUISystemLabel  clPageIndex =           new GUISystemLabel();
                    
                    clPageIndex.Size            =           new Size(GUI.cwPageIndexWidth, GUI.cwMainBarAndBorderHeight);
                    clPageIndex.Location        =           new Point(GUI.cwPageIndexPosX, GUI.cwMainBarLine2PosY);
                    clPageIndex.clBitmap        =           GUI.clImagePageIndexImage;
                    // Kept in fields so that SetPageIndexAndSubPageButtons can later update the
                    // label text and enable or disable the buttons.
                    m_clSubPageIndex            =           clPageIndex;

                    Controls.Add(clPageIndex);

                    clButton                    =           new GUISystemButton();
                    clButton.Size               =           new Size(GUI.cwBackwardButtonWidth, GUI.cwMainBarAndBorderHeight);
                    clButton.Location           =           new Point(GUI.cwBackwardButtonPosX, GUI.cwMainBarLine2PosY);
                    Controls.Add(clButton);
                    clButton.enButtonType       =           SystemButtonType.Backward;
                    clButton.clBitmapReleased   =           GUI.clImageBtnBackwardReleased;
                    clButton.clBitmapPushed     =           GUI.clImageBtnBackwardPushed;
                    clButton.clBitmapLocked     =           GUI.clImageBtnBackwardLocked;
                    m_clButtonBackward          =           clButton;
                    
                    clButton                    =           new GUISystemButton();
                    clButton.Size               =           new Size(GUI.cwForwardButtonWidth, GUI.cwMainBarAndBorderHeight);
                    clButton.Location           =           new Point(GUI.cwForwardButtonPosX, GUI.cwMainBarLine2PosY);
                    Controls.Add(clButton);
                    clButton.clBitmapReleased   =           GUI.clImageBtnForwardReleased;
                    clButton.clBitmapPushed     =           GUI.clImageBtnForwardPushed;
                    clButton.clBitmapLocked     =           GUI.clImageBtnForwardLocked;
                    clButton.enButtonType       =           SystemButtonType.Forward;
                    m_clButtonForward           =           clButton;                   
                }
                
                // The system-settings button is added on every page, whether or not it has
                // sub-pages.
                clButton                        =           new GUISystemButton();
                
                clButton.Size                   =           new Size(GUI.cwSystemButtonAndBorderWidth, GUI.cwMainBarAndBorderHeight);
                clButton.Location               =           new Point(GUI.cwSystemButtonPosX, GUI.cwMainBarLine1PosY);
                Controls.Add(clButton);
                clButton.enButtonType           =           SystemButtonType.SystemSettings;
                clButton.clBitmapReleased       =           GUI.clImageBtnSystemReleased;
                clButton.clBitmapPushed         =           GUI.clImageBtnSystemPushed;
            }
            catch (Exception clException)
            {
                throw new GUIException("Exception in GUIPage.GenerateMainBarControls !", clException);
            }
        }

        #endregion

        #region Methods
        protected bool SetNextInteractionUnitPosition()
        {
            bool    boPageFull              =       false;
            
            // A shortcut-bar button takes no grid cell, so the cursor stays put and false is
            // returned.
            if (!m_boShortCutButton)
            {
                do
                {
                    // With ButtonOrder.DownThenRight the grid fills down a column before moving right.
                    // Otherwise it fills across a line before moving down. For example, with 3
                    // lines and 2 columns, First visits (0,0),(0,1),(0,2),(1,0) and so on.
                    if (GUI.clGeneralSettings.enButtonOrder == ButtonOrder.DownThenRight)
                    {
                        if (m_wLine < m_wLinesPerPage - 1)
                        {
                            m_wLine++;
                        }
                        else
                        {
                            m_wLine = 0;

                            if (m_wColumn < GUI.csdwColumnsPerPage - 1)
                            {
                                m_wColumn++;
                            }
                            else
                            {
                                // Past the last line of the last column the page is full. The
                                // cursor is reset to (0,0) for the next page, and the break leaves
                                // the loop without testing occupancy.
                                m_wLine = 0;
                                m_wColumn = 0;
                                boPageFull = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (m_wColumn < GUI.csdwColumnsPerPage - 1)
                        {
                            m_wColumn++;
                        }
                        else
                        {
                            m_wColumn = 0;
                            if (m_wLine < m_wLinesPerPage - 1)
                            {
                                m_wLine++;
                            }
                            else
                            {
                                // Same page-full exit for across filling: past the last column of
                                // the last line, the cursor is reset and the occupancy test is
                                // skipped.
                                m_wLine = 0;
                                m_wColumn = 0;
                                boPageFull = true;
                                break;
                            }
                        }
                    }
                } while (m_aboPositionOccupied[m_wColumn, m_wLine]);
            }

            return boPageFull;
        }

        /// <summary>
        /// Builds a plain button at a grid cell with a centred caption. Unlike the button case of
        /// CreateInteractionUnit, it does not check boVisible and always adds the control.
        /// </summary>
        protected GUIButton CreateCenteredCaptionButton(int sdwColumn, int sdwLine, TButton clConfigButton)
        {
            GUIButton       clButton =       new GUIButton(clConfigButton, false, GUI.cawFunctionPosX[sdwColumn], m_awFunctionPosY[sdwLine]);
            
            Controls.Add(clButton);
            GenerateButtonBitmaps(clButton, true);

            return clButton;
        }

        /// <summary>
        /// Turns one configured interaction unit into GUI controls at cell (wColumn, wLine) and
        /// returns the control that stands for it, or null when the unit is invisible. Navigation
        /// pages and the two system-settings page types accept only buttons, which become
        /// navigation shortcut buttons. Other pages dispatch on the parameter descriptor. Every
        /// exception, including the GUIExceptions thrown inside, is wrapped again by the catch at
        /// the end.
        /// </summary>
        protected GUIInteractionUnit CreateInteractionUnit(int wColumn, int wLine, InteractionUnit clInteractionUnit, bool boLargeInteractionUnit)
        {
            try
            {
                Configuration.Page          clPage =        (Configuration.Page)Tag;
                GUIInteractionUnit  clGUIInteractionUnit =  null;

                // An Offline-SystemSettingsFirstPage does not have the attribut "InteractionUnit" (PT_InteractionUnit) and GUI.ChangePage can't handle this.
                if (clPage.enParamDesc == ParamDesc.PageNavigation || GetType() == typeof(FrmSystemSettingsFirst) || GetType() == typeof(FrmSystemSettingsSecond))
                {
                    // Any non-button unit on these pages throws. An invisible button yields null
                    // without error.
                    if (clInteractionUnit.enParamDesc == ParamDesc.Button)
                    {
                        if (clInteractionUnit.boVisible)
                        {
                            TButton                     clButton = (TButton)clInteractionUnit;
                            GUIShortcutButton           clShortcutButton = new GUIShortcutButton(ShortcutLocation.NavigationPage);

                            // Called while the button's location is NavigationPage, so only the
                            // navigation bitmaps are assigned. The outline, size and position set
                            // after it are the grid-cell ones.
                            SetShortcutButtonReferences(clShortcutButton);
                            clShortcutButton.Tag = clButton;
                            Rectangle btnOutline = new Rectangle(0, 0, GUI.cwFunctionWidth, GUI.cwFunctionHeight);
                            clShortcutButton.clBtnOutline = btnOutline;
                            clShortcutButton.Text =                 clButton.strCaption;
                            clShortcutButton.Size =                 new Size(GUI.cwFunctionAndBorderWidth, GUI.cwFunctionAndBorderHeight);
                            clShortcutButton.Location =             new Point(GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);
                            Controls.Add(clShortcutButton);
                            clGUIInteractionUnit =                  clShortcutButton;
                        }
                    }
                    else
                    {
                        throw new GUIException("Error in GUIPage: Invalid Interaction unit " + clInteractionUnit.enParamDesc.ToString() + " on a navigation page detected !");
                    }
                }
                else
                {
                    switch (clInteractionUnit.enParamDesc)
                    {
                        case ParamDesc.Button:
                            {
                                TButton             clButton;
                                GUIShortcutButton   clShortcutButton;
                                GUIButton           clGUIButton;

                                clButton = (TButton)clInteractionUnit;

                                // Navigation and browser buttons go to the shortcut bar instead of
                                // the grid. The flag set here stops SetNextInteractionUnitPosition
                                // from moving the cursor.
                                if ((clButton.enFunction == ButtonFunction.Navigation) ||
                                    (clButton.enFunction == ButtonFunction.Browser))
                                {
                                    m_boShortCutButton = true;
                                    // Slots 0 to 3 pass this test, and each shortcut added takes
                                    // the next slot. The shortcut is built even when the button is
                                    // invisible; only its text is then left unset.
                                    if (m_boBuildShortCutBar && (m_wShortcutButtonNr <= 3))
                                    {
                                        clShortcutButton = new GUIShortcutButton(ShortcutLocation.ShortcutBar);
                                        clShortcutButton.Tag = clButton;
                                        if (clButton.boVisible)
                                        {
                                            clShortcutButton.Text = clButton.strCaption;
                                        }
                                        // Width is the third-width shortcut plus that slot's
                                        // border width. Y is raised by the top border, so the
                                        // border sits above the shortcut row.
                                        clShortcutButton.Size = new Size(GUI.cwShortcutThirdWidth + GUI.cawShortcutBorderWidth[m_wShortcutButtonNr], GUI.cwShortcutAndBorderHeight);
                                        clShortcutButton.Location = new Point(GUI.cawShortcutPositionX[m_wShortcutButtonNr], GUI.cwShortcutPosY - GUI.cwShortcutBorderTop);
                                        // The slot number is cast to the ShortcutPosition with
                                        // that numeric value.
                                        clShortcutButton.enShortcutPosition = (ShortcutPosition)m_wShortcutButtonNr;
                                        Controls.Add(clShortcutButton);
                                        clGUIInteractionUnit = clShortcutButton;
                                        m_wShortcutButtonNr++;
                                    }
                                    else
                                    {
                                        throw new GUIException("Error in GUIPage: More than 3 Shortcut Buttons on page" + clPage.strCaption + " detected !");
                                    }
                                }
                                else
                                {
                                    // Other button functions take a grid cell when visible. An
                                    // invisible one adds nothing and returns null.
                                    if (clButton.boVisible)
                                    {
                                        clGUIButton =       new GUIButton(clButton, false, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);
                                        Controls.Add(clGUIButton);
                                        GenerateButtonBitmaps(clGUIButton, false);
                                        clGUIInteractionUnit = clGUIButton;

                                        // Scene buttons get a hidden multi-line text box as a user
                                        // info tip. This covers SceneRecallSave and every function
                                        // between Scene1 and Scene8 in enum order. The tip is
                                        // placed inside the button's side borders, 80 pixels high
                                        // and 120 pixels above the button's top, so a button at Y
                                        // 300 gets its tip at Y 180.
                                        if (((clButton.enFunction >= ButtonFunction.Scene1) && (clButton.enFunction <= ButtonFunction.Scene8))     ||
                                            ((clButton.enFunction == ButtonFunction.SceneRecallSave)))
                                        {
                                            Size caption_size =     new Size(clGUIButton.Width - GUI.cwFunctionBorderLeft - GUI.cwFunctionBorderRight, 80);
                                            Point caption_Location = new Point(clGUIButton.Location.X + GUI.cwFunctionBorderLeft, clGUIButton.Location.Y - 120);
                                            
                                            clGUIButton.clUserInfoTip =     new GUITextBox(this, null, caption_Location, caption_size);
                                            clGUIButton.clUserInfoTip.Multiline =   true;
                                            clGUIButton.clUserInfoTip.Visible =     false;
                                            clGUIButton.clUserInfoTip.Font =        GUI.CreateFont(FontSizeAndStyle.Small);

                                            Controls.Add(clGUIButton.clUserInfoTip);
                                        }
                                    }
                                }
                            }
                            break;
                        case ParamDesc.BoolState:
                            {
                                BoolState       clBoolState;

                                // BoolState, ValueState and ValueView each become one control
                                // whose size class is chosen by boLargeInteractionUnit, and they
                                // add nothing when invisible.
                                clBoolState = (BoolState)clInteractionUnit;
                                if (clBoolState.boVisible)
                                {
                                    GUIBoolState    clGUIBoolState =    new GUIBoolState(clBoolState, boLargeInteractionUnit, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);
                                    Controls.Add(clGUIBoolState);
                                    clGUIInteractionUnit = clGUIBoolState;
                                }
                            }
                            break;
                        case ParamDesc.ValueState:
                            {
                                ValueState      clValueState;

                                clValueState = (ValueState)clInteractionUnit;
                                if (clValueState.boVisible)
                                {
                                    GUIValueState   clGUIValueState =   new GUIValueState(clValueState, boLargeInteractionUnit, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);
                                    Controls.Add(clGUIValueState);
                                    clGUIInteractionUnit = clGUIValueState;
                                }
                            }
                            break;
                        case ParamDesc.ValueView:
                            {
                                ValueView       clValueView;

                                clValueView = (ValueView)clInteractionUnit;
                                if (clValueView.boVisible)
                                {
                                    GUIValueView    clGUIValueView =    new GUIValueView(clValueView, boLargeInteractionUnit, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);
                                    Controls.Add(clGUIValueView);
                                    clGUIInteractionUnit = clGUIValueView;
                                }
                            }
                            break;
                        case ParamDesc.ValueSet:
                            {
                                ValueSet            clValueSet;
                                GUIValueView        clGUIValueView;
                                GUIValueSetButton   clGUIValueSetButton;

                                clValueSet = (ValueSet)clInteractionUnit;
                                if (clValueSet.boVisible)
                                {
                                    // ValueSet uses two lines: a large value view at wLine and the
                                    // set button directly below at wLine + 1. The button is given
                                    // the view as an argument and is the control returned. Neither
                                    // line is marked occupied here.
                                    clGUIValueView =    new GUIValueView(clValueSet, true, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);  
                                    Controls.Add(clGUIValueView);

                                    clGUIValueSetButton =       new GUIValueSetButton(clValueSet, clGUIValueView, false, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine + 1]);  
                                    Controls.Add(clGUIValueSetButton);
                                    GenerateButtonBitmaps(clGUIValueSetButton, false);

                                    clGUIInteractionUnit =      clGUIValueSetButton;
                                }
                            }
                            break;
                        case ParamDesc.SwitchControl:
                            {
                                SwitchControl               clSwitchControl;
                                GUIMultiState               clGUIMultiState;
                                GUISwitchControlButton      clGUISwitchControlButton;

                                clSwitchControl = (SwitchControl)clInteractionUnit;
                                if (clSwitchControl.boVisible)
                                {
                                    // SwitchControl uses the same two-line layout, with a
                                    // multi-state display above its button.
                                    clGUIMultiState =               new GUIMultiState(clSwitchControl, true, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);
                                    Controls.Add(clGUIMultiState);

                                    clGUISwitchControlButton =      new GUISwitchControlButton(clSwitchControl, clGUIMultiState, false, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine + 1]);
                                    Controls.Add(clGUISwitchControlButton);
                                    GenerateButtonBitmaps(clGUISwitchControlButton, false);
                                    clGUIInteractionUnit =          clGUISwitchControlButton;
                                }
                            }
                            break;
                        case ParamDesc.ThermostatControl:
                            {
                                ThermostatControl            clThermostatControl;
                                GUIMultiState                clGUIMultiState;
                                GUIThermostatControlButton   clGUIThermostatControlButton;

						        // Unlike the other cases, the thermostat control is built without
						        // a boVisible check, so it is always added and never yields null.
						        clThermostatControl =               (ThermostatControl)clInteractionUnit;
						        clGUIMultiState =                   new GUIMultiState(clThermostatControl, true, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);
						        Controls.Add(clGUIMultiState);

						        clGUIThermostatControlButton =      new GUIThermostatControlButton(clThermostatControl, clGUIMultiState, false, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine + 1]);
						        Controls.Add(clGUIThermostatControlButton);
						        GenerateButtonBitmaps(clGUIThermostatControlButton, false);
						        clGUIInteractionUnit =              clGUIThermostatControlButton;
					        }
					        break;
                        case ParamDesc.PictureBox:
                            {
                                TPictureBox         clPictureBox;
                                GUIPictureBox       clGUIPictureBox;

                                clPictureBox = (TPictureBox)clInteractionUnit;
                                if (clPictureBox.boVisible)
                                {
                                    // The column index is cast to DisplayColumn, and the page's
                                    // shortcut-bar visibility is passed along.
                                    clGUIPictureBox = new GUIPictureBox(clPictureBox, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine], clPage.boShortcutBarVisible, (DisplayColumn)wColumn);
                                    Controls.Add(clGUIPictureBox);
                                    clGUIInteractionUnit = clGUIPictureBox;
                                }

                                for (int j = wLine; j < wLine + clPictureBox.clSize.Height; j++)
                                {
                                    for (int i = wColumn; i < wColumn + clPictureBox.clSize.Width; i++)
                                    {
                                        m_aboPositionOccupied[i, j] = true;
                                    }
                                }
                            }
                            break;
                        default:
                            // Any descriptor not handled above is rejected for a page that is
                            // shown.
                            throw new GUIException("Error in GUI.Build: Invalid parameter descriptor for a visible page: " + clInteractionUnit.enParamDesc.ToString());
                    }
                }

                return clGUIInteractionUnit;
            }
            catch (Exception clException)
            {
                throw new GUIException("Exception in GUIPage.CreateInteractionUnit !", clException);
            }
        }

        /// <summary>
        /// Updates the "n/count" index text and the step buttons for this sub-page. For example,
        /// with 3 sub-pages and the first numbered 1, sub-page 3 shows "3/3" with only Backward
        /// enabled, sub-page 1 shows "1/3" with only Forward enabled, and sub-page 2 enables both.
        /// The last-page test comes first, so when the count equals the first page's number,
        /// Backward stays enabled.
        /// </summary>
        public void SetPageIndexAndSubPageButtons()
        {
            try
            {
                if (m_clSubPageIndex != null)
                {
                    m_clSubPageIndex.strCaption = wSubPageNr.ToString() + "/" + clFirstSubPage.sdwNrOfSubPages;

                    if (wSubPageNr == clFirstSubPage.sdwNrOfSubPages)
                    {
                        m_clButtonBackward.Enabled = true;
                        m_clButtonForward.Enabled = false;
                    }
                    else if (wSubPageNr == clFirstSubPage.wSubPageNr)
                    {
                        m_clButtonBackward.Enabled = false;
                        m_clButtonForward.Enabled = true;
                    }
                    else
                    {
                        m_clButtonBackward.Enabled = true;
                        m_clButtonForward.Enabled = true;
                    }
                }
            }
            catch (Exception clException)
            {
                throw new GUIException("Exception occured in SetPageIndex !", clException);
            }
        }
        #endregion

        #region Event handling

        #pragma warning disable
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
        }

        /// <summary>
        /// Renders the page into a new bitmap on every activation and logs the elapsed time under
        /// LogCategory.Time. Environment.TickCount counts milliseconds, so a difference of 250 is
        /// logged as 0.25s.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            int					sdwStartTime, sdwEndTime;
            float				sfTimeConsumed;

            sdwStartTime = Environment.TickCount;

            clPictureBox.Image = DrawPage();

            sdwEndTime = Environment.TickCount;
            sfTimeConsumed = (sdwEndTime - sdwStartTime) / 1000f;

            Program.clLogFile.WriteLine("    Draw Page " + Text + " done in " + sfTimeConsumed.ToString() + "s", LogCategory.Time);
            // Putting the picture box on top of the z-order makes the rendered bitmap the visible
            // surface over the individual controls.
            clPictureBox.BringToFront();
            
            base.OnActivated(e);
        }

        /// <summary>
        /// Paints the page onto a fresh copy of GUI.clBaseImage. Each qualifying control draws its
        /// background and then itself into the page graphics, clipped to the control's own bounds.
        /// Nothing is painted on screen here; the caller shows the returned bitmap. It is virtual
        /// so a page type can render in its own way.
        /// </summary>
        public virtual Bitmap DrawPage()
        {
            try
            {
                // new Bitmap(Image) makes a separate copy, so the shared base image is not drawn
                // on.
                Bitmap clBitmap =  new Bitmap(GUI.clBaseImage);
                m_clPageGraphics = Graphics.FromImage(clBitmap);

                foreach (Control clControl in Controls)
                {
                    // Only controls whose direct base class is GUIInteractionUnit, or whose type
                    // is exactly GUIValueSetButton, GUISwitchControlButton or
                    // GUIThermostatControlButton, are drawn. A type further down the hierarchy
                    // is skipped unless it is added here.
                    if ((clControl.GetType().BaseType == typeof(GUIInteractionUnit)) ||
                        (clControl.GetType() == typeof(GUIValueSetButton)) ||
                        (clControl.GetType() == typeof(GUISwitchControlButton)) ||
                        (clControl.GetType() == typeof(GUIThermostatControlButton)))
                    {
                        GUIInteractionUnit  clGUIInteractionUnit = (GUIInteractionUnit)clControl;
                        // The region is in form coordinates, which match the control's place on
                        // the page bitmap.
                        Rectangle           clRegion = new Rectangle(clGUIInteractionUnit.Location.X, clGUIInteractionUnit.Location.Y, clGUIInteractionUnit.Width, clGUIInteractionUnit.Height);
                        PaintEventArgs      clPaintEventArgs = new PaintEventArgs(m_clPageGraphics, clRegion);

                        clGUIInteractionUnit.DrawBackground(clPaintEventArgs);
                        clGUIInteractionUnit.Draw(clPaintEventArgs, false);
                    }
                }
                return clBitmap;
            }
            catch (Exception clException)
            {
                throw new GUIException("Exception occured in DrawPage! Evaluate inner exception for details", clException);
            }
        }

        /// <summary>
        /// Assigns bitmaps to a shortcut button according to where it lives and, for some
        /// positions, also its size, outline and X. Navigation-page shortcuts only get the
        /// navigation bitmaps. Shortcut-bar buttons are styled by their position and
        /// sdwNrOfShortcuts. For example, with 2 shortcuts the Left button becomes a semi-width
        /// left half and the Middle one a semi-width right half. With 3 shortcuts each button keeps
        /// its size and gets a third-width outline.
        /// </summary>
        protected void SetShortcutButtonReferences(GUIShortcutButton clShortcutButton)
        {
	        ShortcutPosition	enPosition;

	        // The position is read before the location test, although navigation-page buttons do
	        // not use it.
	        enPosition =                                                                   clShortcutButton.enShortcutPosition;

	        if(clShortcutButton.enShortcutLocation == ShortcutLocation.NavigationPage)
	        {
		        clShortcutButton.clBitmapReleased =                                     GUI.clImageBtnNavigationReleased;
		        clShortcutButton.clBitmapPushed =                                       GUI.clImageBtnNavigationPushed;
	        }
	        else
	        {
		        switch(enPosition)
		        {
		        case ShortcutPosition.Left:
			        switch(sdwNrOfShortcuts)
			        {
			        // A single shortcut spans the full bar width, so both its size and its outline
			        // are widened.
			        case 1:
				        clShortcutButton.clBitmapReleased =                             GUI.clImageBtnShortcutFullReleased;
				        clShortcutButton.clBitmapPushed =                               GUI.clImageBtnShortcutFullPushed;
				        clShortcutButton.Size =                                         new Size(GUI.cwShortcutFullWidth, clShortcutButton.Size.Height);
				        Rectangle btnOutline = new Rectangle(0, 0, GUI.cwShortcutFullWidth, GUI.cwShortcutHeight);
				        clShortcutButton.clBtnOutline = btnOutline;
				        break;
			        case 2:
				        clShortcutButton.clBitmapReleased =                             GUI.clImageBtnShortcutSemiLeftReleased;
				        clShortcutButton.clBitmapPushed =                               GUI.clImageBtnShortcutSemiLeftPushed;
				        clShortcutButton.Size =                                         new Size(GUI.cwShortcutSemiWidth, clShortcutButton.Size.Height);
				        Rectangle btnOutline2 = new Rectangle(0, 0, GUI.cwShortcutSemiWidth, GUI.cwShortcutHeight);
				        clShortcutButton.clBtnOutline = btnOutline2;
				        break;
			        case 3:
				        clShortcutButton.clBitmapReleased =                             GUI.clImageBtnShortcutLeftReleased;
				        clShortcutButton.clBitmapPushed =                               GUI.clImageBtnShortcutLeftPushed;
				        Rectangle btnOutline3 = new Rectangle(0, 0, GUI.cwShortcutThirdWidth, GUI.cwShortcutHeight);
				        clShortcutButton.clBtnOutline = btnOutline3;
				        break;
			        default:
				        throw new GUIException("Invalid nr of shortcut buttons: " + sdwNrOfShortcuts);
			        }
			        break;
		        case ShortcutPosition.Middle:
			        // With two shortcuts the Middle button is the right half, so it is set to semi
			        // width and moved to GUI.cwShortcutPositionMiddleX. Otherwise it is styled as
			        // the middle third.
			        if(sdwNrOfShortcuts == 2)
			        {
				        clShortcutButton.clBitmapReleased =                             GUI.clImageBtnShortcutSemiRightReleased;
				        clShortcutButton.clBitmapPushed =                               GUI.clImageBtnShortcutSemiRightPushed;
				        clShortcutButton.Size =                                         new Size(GUI.cwShortcutSemiWidth, clShortcutButton.Size.Height);
				        Point p2 = clShortcutButton.Location;
				        p2.X =                              GUI.cwShortcutPositionMiddleX;
				        clShortcutButton.Location = p2;
				        Rectangle btnOutline4 = new Rectangle(0, 0, GUI.cwShortcutSemiWidth, GUI.cwShortcutHeight);
				        clShortcutButton.clBtnOutline = btnOutline4;
			        }
			        else
			        {
				        clShortcutButton.clBitmapReleased =                             GUI.clImageBtnShortcutMiddleReleased;
				        clShortcutButton.clBitmapPushed =                               GUI.clImageBtnShortcutMiddlePushed;
				        Rectangle btnOutline5 = new Rectangle(0, 0, GUI.cwShortcutThirdWidth, GUI.cwShortcutHeight);
				        clShortcutButton.clBtnOutline = btnOutline5;
			        }


			        break;
		        // The right button's style does not depend on the shortcut count.
		        case ShortcutPosition.Right:
			        clShortcutButton.clBitmapReleased =                                 GUI.clImageBtnShortcutRightReleased;
			        clShortcutButton.clBitmapPushed =                                   GUI.clImageBtnShortcutRightPushed;
			        Rectangle btnOutline6 = new Rectangle(0, 0, GUI.cwShortcutThirdWidth, GUI.cwShortcutHeight);
			        clShortcutButton.clBtnOutline = btnOutline6;
			        break;
		        default:
			        throw new GUIException("Unknown Shortcut Button type detected: " + enPosition.ToString());
		        }
	        }
        }

        /// <summary>
        /// Renders every state bitmap for a button from the TButton in its Tag. One-button controls
        /// get six bitmaps: off and on, each released, pushed and locked. Two-button controls get
        /// six for the left half and six for the right. Each bitmap comes from
        /// GUI.GetGUIInteractionUnitBitmap, using an id built from the descriptor, base bitmap
        /// file, symbol file, pushed text offset, caption and alignment, plus a text colour.
        /// </summary>
        protected void GenerateButtonBitmaps(GUIButton clGUIButton, bool boCenterCaption)
        {
	        TButton                         clConfigButton =    (TButton)clGUIButton.Tag;
	        GUIInteractionUnitId            clBitmapId;

	        // These stay empty whenever the view mode or a UInt16.MaxValue symbol reference leaves
	        // them unset.
	        string                          strSymbolOffReleasedBmpName =		"";
	        string                          strSymbolOffPushedBmpName =			"";
	        string                          strSymbolOnReleasedBmpName =		"";
	        string                          strSymbolOnPushedBmpName =			"";
	        string                          strSymbolOffLockedBmpName =			"";
	        string                          strSymbolOnLockedBmpName =			"";
	        string                          strSymbolOffReleased2BmpName =		"";
	        string                          strSymbolOffPushed2BmpName =		"";
	        string                          strSymbolOnReleased2BmpName =		"";
	        string                          strSymbolOnPushed2BmpName =			"";
	        string                          strSymbolOffLocked2BmpName =		"";
	        string                          strSymbolOnLocked2BmpName =			"";
	        string							strCaptionLeft =					"";
	        string							strCaptionRight =					"";

	        if(clConfigButton.enControlPhilosophy == ButtonControlPhilosophy.OneButton)
	        {
		        StringAlignment		enMMIAlignment;

		        // CreateCenteredCaptionButton asks for centring; grid buttons use near alignment.
		        if(boCenterCaption == true)
		        {
			        enMMIAlignment =									StringAlignment.Center;
		        }
		        else
		        {
			        enMMIAlignment =									StringAlignment.Near;
		        }

		        switch(clConfigButton.enViewMode)
		        {
		        case ViewMode.Text:
			        // Text mode shows the On marking and sets no symbol names.
			        strCaptionLeft =                                    clConfigButton.strMarkingButtonOn;
			        break;
		        case ViewMode.Symbol:
			        // UInt16.MaxValue means no symbol. Otherwise each name is the symbol path,
			        // "X", the reference as four upper-case hex digits and a state suffix; for
			        // example, reference 26 gives X001A_OffReleased.ico. Both pushed states share
			        // the _Pushed file.
			        if(clConfigButton.wSymbolButtonOnFileRef != UInt16.MaxValue)
			        {
				        strSymbolOffReleasedBmpName =   GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OffReleased.ico";
				        strSymbolOffPushedBmpName =     GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_Pushed.ico"; 
				        strSymbolOnReleasedBmpName =    GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OnReleased.ico";
				        strSymbolOnPushedBmpName =      GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_Pushed.ico";
				        strSymbolOffLockedBmpName =     GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OffLocked.ico";
				        strSymbolOnLockedBmpName =      GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OnLocked.ico";
			        }
			        break;
		        default:
			        throw new GUIException("Unknown ViewMode: " + clConfigButton.enViewMode.ToString() + "detected while generating a button");
		        }

		        // Pushed bitmaps get GUI.cwIconTextPushedOffset, released and locked ones get 0.
		        // Locked bitmaps reuse the released text colours.
		        clBitmapId =    new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnOffReleased + GUI.strSystemBitmapsFileExtension, strSymbolOffReleasedBmpName, 0, strCaptionLeft, enMMIAlignment);
		        clGUIButton.clBmpOffReleased = GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOffReleased);

		        clBitmapId =    new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnOffPushed + GUI.strSystemBitmapsFileExtension, strSymbolOffPushedBmpName, GUI.cwIconTextPushedOffset, strCaptionLeft, enMMIAlignment);
		        clGUIButton.clBmpOffPushed =	GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOffPushed);

		        clBitmapId =    new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnOnReleased + GUI.strSystemBitmapsFileExtension, strSymbolOnReleasedBmpName, 0, strCaptionLeft, enMMIAlignment);
		        clGUIButton.clBmpOnReleased  = GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOnReleased);

		        clBitmapId =    new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnOnPushed + GUI.strSystemBitmapsFileExtension, strSymbolOnPushedBmpName, GUI.cwIconTextPushedOffset, strCaptionLeft, enMMIAlignment);
		        clGUIButton.clBmpOnPushed    = GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOnPushed);

		        clBitmapId =    new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnOffLocked + GUI.strSystemBitmapsFileExtension, strSymbolOffLockedBmpName, 0, strCaptionLeft, enMMIAlignment);
		        clGUIButton.clBmpOffLocked   = GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOffReleased);

		        clBitmapId =    new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnOnLocked + GUI.strSystemBitmapsFileExtension, strSymbolOnLockedBmpName, 0, strCaptionLeft, enMMIAlignment);
		        clGUIButton.clBmpOnLocked    = GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOnReleased);
	        }
	        else
	        {
		        // Two-button controls split the face into left and right halves. With
		        // ButtonFunctionLeft.Off the left half carries the On marking and the right half
		        // the Off marking; with any other setting they swap.
		        switch(clConfigButton.enViewMode)
		        {
		        case ViewMode.Text:
			        if(GUI.clGeneralSettings.enButtonFunctionLeft == ButtonFunctionLeft.Off)
			        {
				        strCaptionLeft =                                clConfigButton.strMarkingButtonOn;
				        strCaptionRight =                               clConfigButton.strMarkingButtonOff;
			        }
			        else
			        {
				        strCaptionRight =                               clConfigButton.strMarkingButtonOn;
				        strCaptionLeft =                                clConfigButton.strMarkingButtonOff;
			        }
			        break;
		        case ViewMode.Symbol:
			        // First symbol set, used for the left half: the On reference when the left
			        // function is Off, otherwise the Off reference.
			        if(GUI.clGeneralSettings.enButtonFunctionLeft == ButtonFunctionLeft.Off)
			        {
				        // set as button left:
				        if(clConfigButton.wSymbolButtonOnFileRef != UInt16.MaxValue)
				        {
    				        strSymbolOffReleasedBmpName =               GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OffReleased.ico";
					        strSymbolOffPushedBmpName =                 GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_Pushed.ico";
					        strSymbolOnReleasedBmpName =                GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OnReleased.ico";
					        strSymbolOnPushedBmpName =                  GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_Pushed.ico";
					        strSymbolOffLockedBmpName =                 GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OffLocked.ico";
					        strSymbolOnLockedBmpName =                  GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OnLocked.ico";
				        }
			        }
			        else
			        {
				        // set as button right
				        if(clConfigButton.wSymbolButtonOffFileRef != UInt16.MaxValue)
				        {
    				        strSymbolOffReleasedBmpName =               GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_OffReleased.ico";
					        strSymbolOffPushedBmpName =                 GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_Pushed.ico";
					        strSymbolOnReleasedBmpName =                GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_OnReleased.ico";
					        strSymbolOnPushedBmpName =                  GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_Pushed.ico";
					        strSymbolOffLockedBmpName =                 GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_OffLocked.ico";
					        strSymbolOnLockedBmpName =                  GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_OnLocked.ico";
				        }
			        }

			        // Second symbol set, used for the right half: the On reference when the left
			        // function is On, otherwise the Off reference. So with Off the left half shows
			        // the On symbol and the right the Off symbol, and with On it is the other way
			        // round, matching the caption swap above.
			        if(GUI.clGeneralSettings.enButtonFunctionLeft == ButtonFunctionLeft.On)
			        {
				        // set as button Left
				        if(clConfigButton.wSymbolButtonOnFileRef != UInt16.MaxValue)
				        {
    				        strSymbolOffReleased2BmpName =              GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OffReleased.ico";
					        strSymbolOffPushed2BmpName =                GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_Pushed.ico";
					        strSymbolOnReleased2BmpName =               GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OnReleased.ico";
					        strSymbolOnPushed2BmpName =                 GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_Pushed.ico";
					        strSymbolOffLocked2BmpName =                GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OffLocked.ico";
					        strSymbolOnLocked2BmpName =                 GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") + "_OnLocked.ico";
				        }
			        }
			        else
			        {
				        // set as button right
				        if(clConfigButton.wSymbolButtonOffFileRef != UInt16.MaxValue)
				        {
    				        strSymbolOffReleased2BmpName =              GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_OffReleased.ico";
					        strSymbolOffPushed2BmpName =                GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_Pushed.ico";
					        strSymbolOnReleased2BmpName =               GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_OnReleased.ico";
					        strSymbolOnPushed2BmpName =                 GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_Pushed.ico";
					        strSymbolOffLocked2BmpName =                GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_OffLocked.ico";
					        strSymbolOnLocked2BmpName =                 GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") + "_OnLocked.ico";
				        }
			        }

			        break;
		        default:
			        throw new GUIException("Unknown ViewMode: " + clConfigButton.enViewMode.ToString() + "detected while generating a button");
		        }

		        // Left-half bitmaps use the first symbol set, the left caption and near alignment.
		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOffReleased + GUI.strSystemBitmapsFileExtension, strSymbolOffReleasedBmpName, 0, strCaptionLeft, StringAlignment.Near);
		        clGUIButton.clBmpLeftOffReleased =                  GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOffReleased);

		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOffPushed + GUI.strSystemBitmapsFileExtension, strSymbolOffPushedBmpName, GUI.cwIconTextPushedOffset, strCaptionLeft, StringAlignment.Near);
		        clGUIButton.clBmpLeftOffPushed =                    GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOffPushed);

		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOnReleased + GUI.strSystemBitmapsFileExtension, strSymbolOnReleasedBmpName, 0, strCaptionLeft, StringAlignment.Near);
		        clGUIButton.clBmpLeftOnReleased  =                    GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOnReleased);
		    
		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOnPushed + GUI.strSystemBitmapsFileExtension, strSymbolOnPushedBmpName, GUI.cwIconTextPushedOffset, strCaptionLeft, StringAlignment.Near);
		        clGUIButton.clBmpLeftOnPushed =                     GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOnPushed);

		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOffLocked + GUI.strSystemBitmapsFileExtension, strSymbolOffLockedBmpName, 0, strCaptionLeft, StringAlignment.Near);
		        clGUIButton.clBmpLeftOffLocked =                    GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOffReleased);

		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOnLocked + GUI.strSystemBitmapsFileExtension, strSymbolOnLockedBmpName, 0, strCaptionLeft, StringAlignment.Near);
		        clGUIButton.clBmpLeftOnLocked =                     GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOnReleased);

		        clBitmapId.strCaption =     strCaptionRight;
		        // Right-half bitmaps use the second symbol set, the right caption and far
		        // alignment.
		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOffReleased + GUI.strSystemBitmapsFileExtension, strSymbolOffReleased2BmpName, 0, strCaptionRight, StringAlignment.Far);
		        clGUIButton.clBmpRightOffReleased =                 GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOffReleased);

		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOffPushed + GUI.strSystemBitmapsFileExtension, strSymbolOffPushed2BmpName, GUI.cwIconTextPushedOffset, strCaptionRight, StringAlignment.Far);
		        clGUIButton.clBmpRightOffPushed =                   GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOffPushed);

		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOnReleased + GUI.strSystemBitmapsFileExtension, strSymbolOnReleased2BmpName, 0, strCaptionRight, StringAlignment.Far);
		        clGUIButton.clBmpRightOnReleased =                  GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOnReleased);

		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOnPushed + GUI.strSystemBitmapsFileExtension, strSymbolOnPushed2BmpName, GUI.cwIconTextPushedOffset, strCaptionRight, StringAlignment.Far);
		        clGUIButton.clBmpRightOnPushed =                    GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOnPushed);

		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOffLocked + GUI.strSystemBitmapsFileExtension, strSymbolOffLocked2BmpName, 0, strCaptionRight, StringAlignment.Far);
		        clGUIButton.clBmpRightOffLocked =                   GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOffReleased);

		        clBitmapId =                                        new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOnLocked + GUI.strSystemBitmapsFileExtension, strSymbolOnLocked2BmpName, 0, strCaptionRight, StringAlignment.Far);
		        clGUIButton.clBmpRightOnLocked =                    GUI.GetGUIInteractionUnitBitmap(clBitmapId, GUI.clTextColorOnReleased);
	        }
        }

        #endregion

        #region Processing mouse events

        /// <summary>
        /// Empty, but attached to MouseDown in InitializeComponent, so removing it means removing
        /// that hookup too.
        /// </summary>
        void BaseForm_MouseDown(object sender, MouseEventArgs e)
        {
            
        }

        /// <summary>
        /// Unlocks disabled buttons whose type is exactly GUIButton; derived types such as
        /// GUIValueSetButton fail the type test and are left alone. With boAll false it stops after
        /// the first match in Controls order.
        /// </summary>
        private void UnLockButtons(Boolean boAll)
        {
            GUIButton clGUIButton;
            foreach (Control clControl in Controls)
            {
                if (clControl.GetType() == typeof(GUIButton))
                {
                    clGUIButton = (GUIButton)clControl;
                    if (!clGUIButton.Enabled)
                    {
                        clGUIButton.SetLock(false);
                        if (boAll == false)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of UnLockButtons: locks enabled GUIButtons, either all of them or only the
        /// first one found.
        /// </summary>
        private void LockButtons(Boolean boAll)
        {
            GUIButton clGUIButton;
            foreach (Control clControl in Controls)
            {
                if (clControl.GetType() == typeof(GUIButton))
                {
                    clGUIButton = (GUIButton)clControl;
                    if (clGUIButton.Enabled)
                    {
                        clGUIButton.SetLock(true);
                        if (boAll == false)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The Exit submenu entry leaves the program through Program.Exit.
        /// </summary>
        private void menuItem4_Click(object sender, EventArgs e)
        {
            Program.Exit();
        }

        /// <summary>
        /// Looks up the page whose ID is one above this page's in GUI.clGUIPages and shows it; page
        /// 7 shows page 8. If the key is missing nothing happens, and this form stays as it is.
        /// </summary>
        private void menuItem2_Click_1(object sender, EventArgs e)
        {
            Configuration.Page		clPage =		(Configuration.Page)Tag;
            BaseForm clForm;
            int x = clPage.wPageID + 1;
            if (GUI.clGUIPages.TryGetValue(x, out clForm))
            {
                clForm.Show();
            }
        }

        /// <summary>
        /// Same lookup with the ID minus one; page 7 looks up page 6.
        /// </summary>
        private void menuItem5_Click_1(object sender, EventArgs e)
        {
            Configuration.Page		clPage =		(Configuration.Page)Tag;
            BaseForm clForm;
            int x = clPage.wPageID -1;
            if (GUI.clGUIPages.TryGetValue(x, out clForm))
            {
                clForm.Show();
            }
        }

        /// <summary>
        /// The four locking entries map to LockButtons and UnLockButtons, with boAll false for the
        /// "first" entries and true for the "all" entries.
        /// </summary>
        private void menuItem17_Click(object sender, EventArgs e)
        {
            LockButtons(false);
        }

        private void menuItem18_Click(object sender, EventArgs e)
        {
            UnLockButtons(false);
        }

        private void menuItem19_Click(object sender, EventArgs e)
        {
            LockButtons(true);
        }

        private void menuItem20_Click(object sender, EventArgs e)
        {
            UnLockButtons(true);
        }

        /// <summary>
        /// Passes the text, an OK button, the value 10 and DialogResult.OK to
        /// Touch2MessageBox.Show.
        /// </summary>
        private void menuItem8_Click(object sender, EventArgs e)
        {
            Touch2MessageBox.Show("Test, Auto close in", MessageBoxButtons.OK, 10, DialogResult.OK);

        }

        /// <summary>
        /// User 0 must exist in GUI.clUsers, otherwise the handler throws before the dialog opens.
        /// User 1 is optional and is set only when present. The modal dialog's result decides which
        /// message box follows.
        /// </summary>
        private void menuItem7_Click(object sender, EventArgs e)
        {
            Configuration.PasswordUser  clPasswordObject;

            DialogPassword clForm = new DialogPassword("Password");
            if (GUI.clUsers.TryGetValue(0, out clPasswordObject))
            {
                clForm.clPasswordUser1 = clPasswordObject;
            }
            else
            {
                throw new GUIException("Unexpected Error in OnTestPassword: The Administrator was not found!");
            }
            if (GUI.clUsers.TryGetValue(1, out clPasswordObject))
            {
                clForm.clPasswordUser2 = clPasswordObject;
            }

            if (clForm.ShowDialog() == DialogResult.OK)
            {
                Touch2MessageBox.Show("Password correct", MessageBoxButtons.OK);
            }
            else
            {
                Touch2MessageBox.Show("Password dialog aborted", MessageBoxButtons.OK);
            }
            
        }

        /// <summary>
        /// Both watchdog entries call Program.WatchdogForce: "Force Watchdog" passes false and
        /// "Restart Panel" passes true.
        /// </summary>
        private void menuItem9_Click(object sender, EventArgs e)
        {
            Program.WatchdogForce(false);
        }

        private void menuItem10_Click(object sender, EventArgs e)
        {
            Program.WatchdogForce(true);
        }

        /// <summary>
        /// Opens a new TestPageBif window on each click.
        /// </summary>
        private void menuItem12_Click_1(object sender, EventArgs e)
        {
            TestPageBif clPage = new TestPageBif();

            clPage.Show();
        }

        /// <summary>
        /// Raises a GUIException from the click handler, as the menu text "Throw Exception" states;
        /// nothing here catches it.
        /// </summary>
        private void menuItem11_Click_1(object sender, EventArgs e)
        {
            throw (new GUIException("Test Exception"));
        }

        private void menuItem14_Click(object sender, EventArgs e)
        {
            // The executable path is wrapped in quotes because it contains a space. It is started
            // with no arguments, and the handler does not wait for it to finish.
            System.Diagnostics.Process.Start("\"\\Program Files\\GetTemparatureValue\\GetTemparatureValue.exe\"", "");
        }

        #endregion
	}
}

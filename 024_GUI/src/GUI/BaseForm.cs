using System;
using System.Drawing;
using System.Windows.Forms;
using GUIControls;
using Configuration;
using FileHandling.Logging;

namespace GUI
{
  public class BaseForm : Form
  {
    private System.ComponentModel.IContainer components;
    private MenuItem menuItem1;
    protected ContextMenu clDebugMenu;
    private MenuItem menuItem13;
    private MenuItem menuItem4;
    private MenuItem menuItem3;
    private MenuItem menuItem2;
    private MenuItem menuItem5;
    private MenuItem menuItem16;
    private MenuItem menuItem17;
    private MenuItem menuItem18;
    private MenuItem menuItem19;
    private MenuItem menuItem20;
    private MenuItem menuItem6;
    private MenuItem menuItem8;
    private MenuItem menuItem7;
    private MenuItem menuItem12;
    private MenuItem menuItem9;
    private MenuItem menuItem10;
    private MenuItem menuItem11;
    private MenuItem menuItem14;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }



    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.clDebugMenu = new System.Windows.Forms.ContextMenu();
        this.menuItem3 = new System.Windows.Forms.MenuItem();
        this.menuItem2 = new System.Windows.Forms.MenuItem();
        this.menuItem5 = new System.Windows.Forms.MenuItem();
        this.menuItem16 = new System.Windows.Forms.MenuItem();
        this.menuItem17 = new System.Windows.Forms.MenuItem();
        this.menuItem18 = new System.Windows.Forms.MenuItem();
        this.menuItem19 = new System.Windows.Forms.MenuItem();
        this.menuItem20 = new System.Windows.Forms.MenuItem();
        this.menuItem6 = new System.Windows.Forms.MenuItem();
        this.menuItem8 = new System.Windows.Forms.MenuItem();
        this.menuItem7 = new System.Windows.Forms.MenuItem();
        this.menuItem12 = new System.Windows.Forms.MenuItem();
        this.menuItem11 = new System.Windows.Forms.MenuItem();
        this.menuItem14 = new System.Windows.Forms.MenuItem();
        this.menuItem13 = new System.Windows.Forms.MenuItem();
        this.menuItem1 = new System.Windows.Forms.MenuItem();
        this.menuItem4 = new System.Windows.Forms.MenuItem();
        this.menuItem9 = new System.Windows.Forms.MenuItem();
        this.menuItem10 = new System.Windows.Forms.MenuItem();
        this.SuspendLayout();
        // 
        // clDebugMenu
        // 
        this.clDebugMenu.MenuItems.Add(this.menuItem3);
        this.clDebugMenu.MenuItems.Add(this.menuItem16);
        this.clDebugMenu.MenuItems.Add(this.menuItem6);
        this.clDebugMenu.MenuItems.Add(this.menuItem13);
        this.clDebugMenu.MenuItems.Add(this.menuItem1);
        // 
        // menuItem3
        // 
        this.menuItem3.MenuItems.Add(this.menuItem2);
        this.menuItem3.MenuItems.Add(this.menuItem5);
        this.menuItem3.Text = "Navigation";
        // 
        // menuItem2
        // 
        this.menuItem2.Text = "Next";
        this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click_1);
        // 
        // menuItem5
        // 
        this.menuItem5.Text = "Previous";
        this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click_1);
        // 
        // menuItem16
        // 
        this.menuItem16.MenuItems.Add(this.menuItem17);
        this.menuItem16.MenuItems.Add(this.menuItem18);
        this.menuItem16.MenuItems.Add(this.menuItem19);
        this.menuItem16.MenuItems.Add(this.menuItem20);
        this.menuItem16.Text = "Locking";
        // 
        // menuItem17
        // 
        this.menuItem17.Text = "Lock first unlocked";
        this.menuItem17.Click += new System.EventHandler(this.menuItem17_Click);
        // 
        // menuItem18
        // 
        this.menuItem18.Text = "Unlock first unlocked";
        this.menuItem18.Click += new System.EventHandler(this.menuItem18_Click);
        // 
        // menuItem19
        // 
        this.menuItem19.Text = "Lock all";
        this.menuItem19.Click += new System.EventHandler(this.menuItem19_Click);
        // 
        // menuItem20
        // 
        this.menuItem20.Text = "Unlock all";
        this.menuItem20.Click += new System.EventHandler(this.menuItem20_Click);
        // 
        // menuItem6
        // 
        this.menuItem6.MenuItems.Add(this.menuItem8);
        this.menuItem6.MenuItems.Add(this.menuItem7);
        this.menuItem6.MenuItems.Add(this.menuItem12);
        this.menuItem6.MenuItems.Add(this.menuItem11);
        this.menuItem6.MenuItems.Add(this.menuItem14);
        this.menuItem6.Text = "Test";
        // 
        // menuItem8
        // 
        this.menuItem8.Text = "Message Box";
        this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
        // 
        // menuItem7
        // 
        this.menuItem7.Text = "Password";
        this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
        // 
        // menuItem12
        // 
        this.menuItem12.Text = "Test Page Bif";
        this.menuItem12.Click += new System.EventHandler(this.menuItem12_Click_1);
        // 
        // menuItem11
        // 
        this.menuItem11.Text = "Throw Exception";
        this.menuItem11.Click += new System.EventHandler(this.menuItem11_Click_1);
        // 
        // menuItem14
        // 
        this.menuItem14.Text = "Measure Temperature";
        this.menuItem14.Click += new System.EventHandler(this.menuItem14_Click);
        // 
        // menuItem13
        // 
        this.menuItem13.Text = "-";
        // 
        // menuItem1
        // 
        this.menuItem1.MenuItems.Add(this.menuItem4);
        this.menuItem1.MenuItems.Add(this.menuItem9);
        this.menuItem1.MenuItems.Add(this.menuItem10);
        this.menuItem1.Text = "Exit";
        // 
        // menuItem4
        // 
        this.menuItem4.Text = "Exit";
        this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
        // 
        // menuItem9
        // 
        this.menuItem9.Text = "Force Watchdog";
        this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
        // 
        // menuItem10
        // 
        this.menuItem10.Text = "Restart Panel";
        this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
        // 
        // BaseForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.ClientSize = new System.Drawing.Size(800, 480);
        this.ControlBox = false;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.MaximizeBox = false;
        this.Name = "BaseForm";
        this.Text = "BaseForm";
        this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BaseForm_MouseDown);
        this.ResumeLayout(false);

    }
    #endregion

    #region Member Variables
    public PagePictureBox clPictureBox = new PagePictureBox();
    /// <summary>
    /// Static, so one value is shared by every page instance.
    /// </summary>
    public static ushort wElementNr;
    /// <summary>
    /// The sub page number of this page. If this the page has no sub pages, this value is 0.
    /// </summary>
    public int wSubPageNr;
    /// <summary>
    /// A reference to the previous Sub page (wSubPageNr == this.wSubPageNr - 1). This reference
    /// also points to the "main page" whenever this.wSubPageNr is 1.
    /// </summary>
    public BaseForm clPreviousSubPage;
    /// <summary>
    /// A reference to the next Sub page (wSubPageNr == this.wSubPageNr + 1). This reference
    /// also points to the "main page" whenever this.wSubPageNr + 1 = Number of Subpages.
    /// </summary>
    public BaseForm clNextSubPage;
    /// <summary>
    /// A reference to sub page 1 of this class. If this page has no sub pages, this reference
    /// is just "this".
    /// </summary>
    public BaseForm clFirstSubPage;
    /// <summary>
    /// The number of sub pages that this page has. If it's only one page, this value is 0.
    /// </summary>
    public int sdwNrOfSubPages;
    /// <summary>
    /// The number of shortcuts of this page.
    /// </summary>
    public int sdwNrOfShortcuts;

    /// <summary>
    /// true if a BaseForm has password protection enabled
    /// </summary>
    public bool boPasswordProtection;

    /// <summary>
    /// The graphics object for this page that is used for drawing the completed GUI in DrawBackground.
    /// Several Draw- routines are based on this graphics object.
    /// </summary>
    protected Graphics m_clPageGraphics;
    /// <summary>
    /// Contains the Y position of each line of the page.
    /// </summary>
    protected int[] m_awFunctionPosY;
    /// <summary>
    /// This is the controlling variable while building a page, it tells you which line of the page you are currently building
    /// while building the interaction units with the Build-routine.
    /// </summary>
    protected int m_wLine;
    /// <summary>
    /// This is the controlling variable while building a page, it tells you which column of the page you are currently building
    /// while building the interaction units with the Build-routine.
    /// </summary>
    protected int m_wColumn;
    /// <summary>
    /// This is the controlling variable for the shortcut bar, it tells you which button nr you are currently building. If 0, no
    /// shortcut bar was detected.
    /// </summary>
    protected int m_wShortcutButtonNr;
    /// <summary>
    /// True if a Navigation or Browser button was found on the currently processed page, false otherwise.
    /// This value is used to avoid building large interaction units on a page where the shortcut bar has been
    /// already drawn. (The shortcut bar has a bigger height than a button and would overlap it)
    /// </summary>
    protected bool m_boBuildShortCutBar;
    /// <summary>
    /// True if a Navigation or Browser button was found on the currently processed page, false otherwise.
    /// </summary>
    protected bool m_boShortCutButton;
    /// <summary>
    /// Contains the number of lines per page reduced by 1 on pages with a navigation bar.
    /// Used for checking the line in the build-routines
    /// </summary>
    protected int m_wLinesPerPage;
    /// <summary>
    /// A 2-dimensional array containing information about which fields on this page are already occupied by a
    /// large interaction unit. This is needed for building pages.
    /// </summary>
    protected bool[,] m_aboPositionOccupied;

    /// <summary>
    /// The current Subpage Indicator button located on every page with subpages on top of the forward and backward buttons.
    /// It displayes the current page number in the form of current/total pages.
    /// </summary>
    protected GUISystemLabel m_clSubPageIndex;
    /// <summary>
    /// The current Forward button the the navigation line. If this page is the last page of a subpage-structure this button
    /// is disabled.
    /// </summary>
    protected GUISystemButton m_clButtonForward;
    /// <summary>
    /// The current Forward button the the navigation line. If this page is the first page of a subpage-structure this button
    /// is disabled.
    /// </summary>
    protected GUISystemButton m_clButtonBackward;

    /// <summary>
    /// User of the form
    /// </summary>
    public ushort wUserId = ushort.MaxValue;
    #endregion

    //Constructor
    public BaseForm()
    {
      // InitializeComponent runs first; its 800 x 480 client size is then replaced by the GUI
      // screen constants below.
      InitializeComponent();

      // 
      // clPictureBox
      // 
      clPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
      clPictureBox.Location = new System.Drawing.Point(0, 0);
      clPictureBox.Name = "clPictureBox";
      // With Dock set to Fill, the form's client area decides the final size of the picture box.
      clPictureBox.Size = new System.Drawing.Size(GUI.cwScreenWidth, GUI.cwScreenHeight);
      this.Controls.Add(clPictureBox);

      this.Width = GUI.cwScreenWidth;
      this.Height = GUI.cwScreenHeight;

      this.LostFocus += new EventHandler(BaseForm_LostFocus);
    }


    /// <summary>
    /// Declared new, not override: a call through a Form reference runs Form.Show and skips any
    /// override in derived pages.
    /// </summary>
    public virtual new void Show()
    {
      base.Show();
    }


    private void BaseForm_LostFocus(object sender, EventArgs e)
    {
      // Runs a full, blocking collection every time the form loses focus.
      GC.Collect();
    }

    /// <summary>
    /// Generates the current main bar on top of a page.
    /// </summary>
    public void GenerateMainBarControls()
    {
      // Tag must hold the Page configuration and clFirstSubPage must be set before this runs; both
      // are read without a null check, and any failure comes out wrapped in GUIException.
      try
      {
        GUISystemButton clMainBarButton;
        GUISystemLabel clMainBarLabel;

        //Get the page tag
        Page pageConfiguration = (Page)Tag;

        //Home button
        clMainBarButton = new GUISystemButton();
        clMainBarButton.Size = new System.Drawing.Size(GUI.cwHomeButtonWidth, GUI.cwMainBarAndBorderHeight);
        clMainBarButton.Location = new System.Drawing.Point(GUI.cwHomeButtonPosX, GUI.cwMainBarLine1PosY);
        Controls.Add(clMainBarButton);
        clMainBarButton.enButtonType = SystemButtonType.Home;
        clMainBarButton.clBitmapReleased = GUI.clImageBtnHomeReleased;
        clMainBarButton.clBitmapPushed = GUI.clImageBtnHomePushed;

        //Up button - Navigation home button on navigational pages
        clMainBarButton = new GUISystemButton();
        clMainBarButton.Size = new System.Drawing.Size(GUI.cwUpButtonWidth, GUI.cwMainBarAndBorderHeight);
        clMainBarButton.Location = new System.Drawing.Point(GUI.cwUpButtonPosX, GUI.cwMainBarLine1PosY);

        //Disable the Up button if no parent page ID is defined.
        if (pageConfiguration.enParamDesc == ParamDesc.PageNavigation)
        {
          clMainBarButton.clBitmapReleased = GUI.clImageBtnUpReleased;
          clMainBarButton.clBitmapPushed = GUI.clImageBtnUpPushed;
          clMainBarButton.clBitmapLocked = GUI.clImageBtnUpLocked;
          // A wParentPageID of UInt16.MaxValue means no parent page, so the Up button is created
          // disabled.
          clMainBarButton.Enabled = pageConfiguration.wParentPageID != UInt16.MaxValue;
          clMainBarButton.enButtonType = SystemButtonType.Up;
        }
        else
        {
          clMainBarButton.clBitmapReleased = GUI.clImageBtnNavigationHomeReleased;
          clMainBarButton.clBitmapPushed = GUI.clImageBtnNavigationHomePushed;
          clMainBarButton.enButtonType = SystemButtonType.NavigationHome;
        }
        Controls.Add(clMainBarButton);

        //Page title caption label
        clMainBarLabel = new GUISystemLabel();
        clMainBarLabel.Location = new System.Drawing.Point(GUI.cwPageCaptionPosX, GUI.cwMainBarLine2PosY);

        //Different bitmaps depending on whether this page has sub pages or not.
        if (clFirstSubPage.sdwNrOfSubPages == 0)
        {
          clMainBarLabel.Size = new System.Drawing.Size(GUI.cwPageCaptionLargeWidth, GUI.cwMainBarAndBorderHeight);
          clMainBarLabel.clBitmap = GUI.clImagePageCaptionLargeImage;
        }
        else
        {
          clMainBarLabel.Size = new System.Drawing.Size(GUI.cwPageCaptionSmallWidth, GUI.cwMainBarAndBorderHeight);
          clMainBarLabel.clBitmap = GUI.clImagePageCaptionSmallImage;
        }
        clMainBarLabel.strCaption = Text;
        Controls.Add(clMainBarLabel);

        //If this page has sub pages create the page index and the forward and backward buttons
        if (clFirstSubPage.sdwNrOfSubPages > 0)
        {
          //Create the page index indicator
          clMainBarLabel = new GUISystemLabel();
          clMainBarLabel.Size = new System.Drawing.Size(GUI.cwPageIndexWidth, GUI.cwMainBarAndBorderHeight);
          clMainBarLabel.Location = new System.Drawing.Point(GUI.cwPageIndexPosX, GUI.cwMainBarLine2PosY);
          clMainBarLabel.clBitmap = GUI.clImagePageIndexImage;

          //Note: Here we are overwriting the member variable with the created GUIControl. Therfore, make
          //sure that only two sub pages exist on a page if you are using this construction, or things go bad!
          m_clSubPageIndex = clMainBarLabel;
          Controls.Add(clMainBarLabel);


          //Create the backward button
          clMainBarButton = new GUISystemButton();
          clMainBarButton.Size = new System.Drawing.Size(GUI.cwBackwardButtonWidth, GUI.cwMainBarAndBorderHeight);
          clMainBarButton.Location = new System.Drawing.Point(GUI.cwBackwardButtonPosX, GUI.cwMainBarLine2PosY);
          Controls.Add(clMainBarButton);
          clMainBarButton.enButtonType = SystemButtonType.Backward;
          clMainBarButton.clBitmapReleased = GUI.clImageBtnBackwardReleased;
          clMainBarButton.clBitmapPushed = GUI.clImageBtnBackwardPushed;
          clMainBarButton.clBitmapLocked = GUI.clImageBtnBackwardLocked;
          // These three fields are assigned only on pages with sub pages;
          // SetPageIndexAndSubPageButtons tests m_clSubPageIndex for null and then uses both
          // buttons.
          m_clButtonBackward = clMainBarButton;

          //Create the forward button
          clMainBarButton = new GUISystemButton();
          clMainBarButton.Size = new System.Drawing.Size(GUI.cwForwardButtonWidth, GUI.cwMainBarAndBorderHeight);
          clMainBarButton.Location = new System.Drawing.Point(GUI.cwForwardButtonPosX, GUI.cwMainBarLine2PosY);
          Controls.Add(clMainBarButton);
          clMainBarButton.clBitmapReleased = GUI.clImageBtnForwardReleased;
          clMainBarButton.clBitmapPushed = GUI.clImageBtnForwardPushed;
          clMainBarButton.clBitmapLocked = GUI.clImageBtnForwardLocked;
          clMainBarButton.enButtonType = SystemButtonType.Forward;
          m_clButtonForward = clMainBarButton;
        }

        //Create the system button
        clMainBarButton = new GUISystemButton();
        clMainBarButton.Size = new System.Drawing.Size(GUI.cwSystemButtonAndBorderWidth, GUI.cwMainBarAndBorderHeight);
        clMainBarButton.Location = new System.Drawing.Point(GUI.cwSystemButtonPosX, GUI.cwMainBarLine1PosY);
        Controls.Add(clMainBarButton);
        clMainBarButton.enButtonType = SystemButtonType.SystemSettings;
        clMainBarButton.clBitmapReleased = GUI.clImageBtnSystemReleased;
        clMainBarButton.clBitmapPushed = GUI.clImageBtnSystemPushed;
      }
      catch (Exception clException)
      {
        throw new GUIException("Exception in GUIPage.GenerateMainBarControls !", clException);
      }
    }

    /// <summary>
    /// Finds the next free position where an interaction unit can be placed. This only works if every interaction unit
    /// is exactly the the size of the predefined matrix element. If an interaction unit covers two same size elements,
    /// the interaction unit takes two fields in the y direction. This also marks inbetween positions as 'used'. This function
    /// increments the current line and column member variables to run through the page matrix of interaction elements like
    /// described above.
    /// </summary>
    /// <returns>
    /// True if there is no free position on the page left, false otherwise.
    /// </returns>
    protected bool SetNextInteractionUnitPosition()
    {
      // start search offset, so the function looks after every call
      // at the next free position
      bool boNoFreePositionFound = false; //returned by the function

      //Only increment if there is no shortcutbutton. (Shortcut buttons are only present on 
      //Function pages with one column)
      if (!m_boShortCutButton)
      {
        //Checks whether the element is occupied by a large interaction unit and increments the position.
        do
        {
          //Switch by execution order.
          if (GUI.clGeneralSettings.enButtonOrder == ButtonOrder.DownThenRight)
          {
            if (m_wLine < m_wLinesPerPage - 1)
            {
              m_wLine++;
              continue;
            }

            m_wLine = 0;

            if (m_wColumn < GUI.csdwColumnsPerPage - 1)
            {
              m_wColumn++;
              continue;
            }

            m_wLine = 0;
            m_wColumn = 0;
            boNoFreePositionFound = true;
            break;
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
                m_wLine = 0;
                m_wColumn = 0;
                boNoFreePositionFound = true;
                break;
              }
            }
          }
        } while (m_aboPositionOccupied[m_wColumn, m_wLine]);
      }

      // When m_boShortCutButton is set the position is not moved at all and false is returned.
      return boNoFreePositionFound;
    }

    /// <summary>
    /// Creates the Caption that is always centered with navigation pages and informational pages regardless of 
    /// the language and creates the buttons aswell
    /// </summary>
    /// <param name="sdwColumn">Column of the button</param>
    /// <param name="sdwLine">Line of the button</param>
    /// <param name="clConfigButton">The configuration object.</param>
    protected GUIButton CreateCenteredCaptionButton(int sdwColumn, int sdwLine, TButton clConfigButton)
    {
      //Create the button
      GUIButton clButton = new GUIButton(clConfigButton, false, GUI.cawFunctionPosX[sdwColumn], m_awFunctionPosY[sdwLine]);
      // GenerateButtonBitmaps reads the TButton back from the button's Tag, so the GUIButton must
      // keep clConfigButton there.
      Controls.Add(clButton);

      //Modify the bitmaps to display the caption in the center.
      GenerateButtonBitmaps(clButton, true);
      return clButton;
    }

    /// <summary>
    /// Contains the Code for creating an interaction unit as long as no navigation or browser button was found
    /// in it. When this happens a shortcut bar is created.
    /// </summary>
    /// <param name="wColumn">The column the interaction unit will take in the page matrix.</param>
    /// <param name="wLine">The line the interaction unit will take in the page matrix.</param>
    /// <param name="clInteractionUnit">The interaction unit configuration object.</param>
    /// <param name="boLargeInteractionUnit">True if the interaction unit object is large, false otherwise</param>
    /// <returns>A GUI interaction unit object</returns>
    protected GUIInteractionUnit CreateInteractionUnit(int wColumn, int wLine,
      InteractionUnit clInteractionUnit, bool boLargeInteractionUnit)
    {
      try
      {
        //Get the page tag
        Page pageConfiguration = (Page)Tag;

        GUIInteractionUnit clGeneratedUnit = null;

        // The two system settings forms are handled like navigation pages: only buttons are
        // allowed and each becomes a navigation-style shortcut button. The type test is exact, so
        // subclasses of those forms take the other path.
        if (pageConfiguration.enParamDesc == ParamDesc.PageNavigation ||
          GetType() == typeof(FrmSystemSettingsFirst) || GetType() == typeof(FrmSystemSettingsSecond))
        {
          //A navigation page always has buttons as link buttons. Informational pages 
          //can only occur as sub pages of functional pages.
          if (clInteractionUnit.enParamDesc == ParamDesc.Button)
          {
            // An invisible button on a navigation page yields null and adds no control.
            if (clInteractionUnit.boVisible)
            {
              //Cast the button to access the link members.
              TButton clConfigButton = (TButton)clInteractionUnit;

              //Create the shortcut button.
              GUIShortcutButton clShortcutButton = new GUIShortcutButton(ShortcutLocation.NavigationPage);
              // Called before Size and Location are set; for NavigationPage it only assigns the
              // two bitmaps, so the size and outline set below are the ones kept.
              SetShortcutButtonReferences(clShortcutButton);
              clShortcutButton.Tag = clConfigButton;

              //Set the outline rectangle for navigation buttons
              Rectangle clOutline = new Rectangle(0, 0, GUI.cwFunctionWidth, GUI.cwFunctionHeight);
              // The outline is the function size without border, while the control itself gets the
              // size including the border.
              clShortcutButton.clBtnOutline = clOutline;

              //Set the caption of the button.
              clShortcutButton.Text = clConfigButton.strCaption;
              clShortcutButton.Size = new System.Drawing.Size(GUI.cwFunctionAndBorderWidth, GUI.cwFunctionAndBorderHeight);
              clShortcutButton.Location = new System.Drawing.Point(GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);

              //Add the button to the current page.
              Controls.Add(clShortcutButton);

              clGeneratedUnit = clShortcutButton;
            }
          }
          else
          {
            throw new GUIException("Error in GUIPage: Invalid Interaction unit " +
              clInteractionUnit.enParamDesc + " on a navigation page detected !");
          }
        }
        else
        {
          switch (clInteractionUnit.enParamDesc)
          {
            case ParamDesc.Button:
              TButton clButton = (TButton)clInteractionUnit;

              // Navigation and Browser buttons never become grid buttons; they go to the shortcut
              // bar and wColumn and wLine are not used for them.
              if (clButton.enFunction == ButtonFunction.Navigation || clButton.enFunction == ButtonFunction.Browser)
              {
                // Set before the limit check, so it stays true even when the branch below throws;
                // once set, SetNextInteractionUnitPosition stops moving the line and column.
                m_boShortCutButton = true;

                //If the shortcut bar is not build, we build it. There can only be one shortcut bar on any page.
                //Only up to 3 buttons are supported.
                if (m_boBuildShortCutBar && m_wShortcutButtonNr <= 3)
                {
                  // m_wShortcutButtonNr indexes cawShortcutBorderWidth and cawShortcutPositionX
                  // and becomes the ShortcutPosition, so it must stay inside both arrays and the
                  // enum. It is incremented only after the button is added. If
                  // m_boBuildShortCutBar is false the else branch throws even for the first
                  // button.
                  GUIShortcutButton clShortcutButton = new GUIShortcutButton(ShortcutLocation.ShortcutBar);
                  clShortcutButton.Tag = clButton;

                  //Define the shortcut button parameter, only visible if boVisible is true
                  if (clButton.boVisible)
                  {
                    clShortcutButton.Text = clButton.strCaption;
                  }
                  // The width is a third of the bar plus this slot's own border, and Y is lifted
                  // by the top border so the border is drawn above cwShortcutPosY.
                  clShortcutButton.Size = new System.Drawing.Size(GUI.cwShortcutThirdWidth +
                    GUI.cawShortcutBorderWidth[m_wShortcutButtonNr],
                    GUI.cwShortcutAndBorderHeight);
                  clShortcutButton.Location = new System.Drawing.Point(GUI.cawShortcutPositionX[m_wShortcutButtonNr],
                    GUI.cwShortcutPosY - GUI.cwShortcutBorderTop);
                  // The slot number is cast straight to ShortcutPosition;
                  // SetShortcutButtonReferences switches on that value.
                  clShortcutButton.enShortcutPosition = (ShortcutPosition)(byte)m_wShortcutButtonNr;
                  Controls.Add(clShortcutButton);

                  clGeneratedUnit = clShortcutButton;
                  m_wShortcutButtonNr++;
                }
                else
                {
                  throw new GUIException("Error in GUIPage: More than 3 Shortcut Buttons on page" +
                    pageConfiguration.strCaption + " detected !");
                }
              }
              else if (clButton.boVisible)
              {
                //Button parameter
                GUIButton clGUIButton = new GUIButton(clButton, false, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);
                Controls.Add(clGUIButton);

                GenerateButtonBitmaps(clGUIButton, false);

                clGeneratedUnit = clGUIButton;

                //Create guiinfotip here
                if (((clButton.enFunction >= ButtonFunction.Scene1) &&
                  (clButton.enFunction <= ButtonFunction.Scene8)) ||
                  (clButton.enFunction == ButtonFunction.SceneRecallSave))
                {
                  // The tip is 80 px tall with its top 120 px above the button, leaving a 40 px
                  // gap, and is inset by the left border. If the button is 200 px wide and each
                  // border is 10 px, the tip is 180 px wide. The range test above relies on the
                  // ButtonFunction order from Scene1 to Scene8.
                  Size clSize = new Size(clGUIButton.Width - GUI.cwFunctionBorderLeft - GUI.cwFunctionBorderRight, 80);
                  Point clPoint = new Point(clGUIButton.Location.X + GUI.cwFunctionBorderLeft, clGUIButton.Location.Y - 120);
                  clGUIButton.clUserInfoTip = new GUITextBox(this, null, clPoint, clSize);
                  clGUIButton.clUserInfoTip.Multiline = true;
                  clGUIButton.clUserInfoTip.Visible = false;
                  clGUIButton.clUserInfoTip.Font = GUI.CreateFont(FontSizeAndStyle.Small);
                  Controls.Add(clGUIButton.clUserInfoTip);
                }
              }
              break;
            case ParamDesc.BoolState:
              BoolState clBoolState = (BoolState)clInteractionUnit;
              if (clBoolState.boVisible)
              {
                GUIBoolState clGUIBoolState = new GUIBoolState(clBoolState, boLargeInteractionUnit,
                  GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);

                Controls.Add(clGUIBoolState);
                clGeneratedUnit = clGUIBoolState;
              }
              break;
            case ParamDesc.ValueState:
              ValueState clValueState = (ValueState)clInteractionUnit;
              if (clValueState.boVisible)
              {
                GUIValueState clGUIValueState = new GUIValueState(clValueState, boLargeInteractionUnit,
                  GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);

                Controls.Add(clGUIValueState);
                clGeneratedUnit = clGUIValueState;
              }
              break;
            case ParamDesc.ValueView:
              ValueView clValueView = (ValueView)clInteractionUnit;
              if (clValueView.boVisible)
              {
                GUIValueView clGUIValueView = new GUIValueView(clValueView, boLargeInteractionUnit,
                  GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);

                Controls.Add(clGUIValueView);
                clGeneratedUnit = clGUIValueView;
              }
              break;
            case ParamDesc.ValueSet:
              // The value view takes wLine and the button wLine + 1, so this unit spans two lines
              // and wLine must be below the last index of m_awFunctionPosY. The same holds for the
              // switch and thermostat controls.
              ValueSet clConfigValueSet = (ValueSet)clInteractionUnit;
              if (clConfigValueSet.boVisible)
              {
                //The value view of the value set
                GUIValueView clGUIValueViewInValueSet = new GUIValueView(clConfigValueSet, true,
                  GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);
                Controls.Add(clGUIValueViewInValueSet);

                //The valueSet button
                GUIValueSetButton clGUIValueSetButton = new GUIValueSetButton(clConfigValueSet,
                  clGUIValueViewInValueSet, false,
                  GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine + 1]);
                Controls.Add(clGUIValueSetButton);

                //Generate the value set bitmaps.
                GenerateButtonBitmaps(clGUIValueSetButton, false);

                clGeneratedUnit = clGUIValueSetButton;
              }
              break;
            case ParamDesc.SwitchControl:
              SwitchControl clConfigSwitchControl = (SwitchControl)clInteractionUnit;
              if (clConfigSwitchControl.boVisible)
              {
                //The Multistate of the switch control
                GUIMultiState clGUIMultiStateInSwitchControl = new GUIMultiState(clConfigSwitchControl,
                  true, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);
                Controls.Add(clGUIMultiStateInSwitchControl);

                //The switch control button
                GUISwitchControlButton clGUISwitchControlButton = new GUISwitchControlButton(clConfigSwitchControl,
                  clGUIMultiStateInSwitchControl,
                  false,
                  GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine + 1]);
                Controls.Add(clGUISwitchControlButton);

                //SwitchControl bitmaps
                GenerateButtonBitmaps(clGUISwitchControlButton, false);

                clGeneratedUnit = clGUISwitchControlButton;
              }
              break;
            case ParamDesc.ThermostatControl:
              // Unlike the other cases there is no boVisible test: the multistate and its button
              // are always created, added and returned.
              ThermostatControl clConfigThermostatControl = (ThermostatControl)clInteractionUnit;

              //The Multistate of the switch control
              GUIMultiState clGUIMultiStateInThermostatControl = new GUIMultiState(clConfigThermostatControl,
                true, GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine]);
              Controls.Add(clGUIMultiStateInThermostatControl);

              //The switch control button
              GUIThermostatControlButton clGUIThermostatControlButton =
                new GUIThermostatControlButton(clConfigThermostatControl,
                clGUIMultiStateInThermostatControl,
                false,
                GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine + 1]);
              Controls.Add(clGUIThermostatControlButton);

              //SwitchControl bitmaps
              GenerateButtonBitmaps(clGUIThermostatControlButton, false);

              clGeneratedUnit = clGUIThermostatControlButton;
              break;
            case ParamDesc.PictureBox:
              TPictureBox clConfigPictureBox = (TPictureBox)clInteractionUnit;
              // The occupied cells below are marked whether or not the picture is visible, so a
              // hidden picture still reserves its cells.
              if (clConfigPictureBox.boVisible)
              {
                // The column number is cast directly to DisplayColumn.
                GUIPictureBox clGUIPictureBox = new GUIPictureBox(clConfigPictureBox,
                  GUI.cawFunctionPosX[wColumn], m_awFunctionPosY[wLine], pageConfiguration.boShortcutBarVisible, (DisplayColumn)(byte)wColumn);
                Controls.Add(clGUIPictureBox);

                clGeneratedUnit = clGUIPictureBox;
              }

              //Mark the occupied positions.
              for (int y = wLine; y < (wLine + clConfigPictureBox.clSize.Height); y++)
              {
                for (int x = wColumn; x < (wColumn + clConfigPictureBox.clSize.Width); x++)
                {
                  m_aboPositionOccupied[x, y] = true;
                }
              }

              break;
            default:
              throw new GUIException("Error in GUI.Build: Invalid parameter descriptor for a visible page: " +
                clInteractionUnit.enParamDesc.ToString());
          }
        }
        // Null when the unit is not visible (the thermostat control excepted), so callers must
        // allow for a null result.
        return clGeneratedUnit;
      }
      catch (Exception clException)
      {
        // Every exception, including the GUIExceptions thrown above, is wrapped once more, so the
        // detail is in InnerException.
        throw new GUIException("Exception in GUIPage.CreateInteractionUnit !", clException);
      }
    }

    /// <summary>
    /// Sets the Page index caption text and enables/disables the forward, and/or backward buttons.
    /// </summary>
    public void SetPageIndexAndSubPageButtons()
    {
      // The caption reads current/total, so sub page 2 of 3 shows 2/3. The last page disables
      // forward, the first (clFirstSubPage.wSubPageNr) disables backward, and pages between enable
      // both. The last-page test runs first, so when both match forward is off and backward on.
      try
      {
        if (m_clSubPageIndex != null)
        {
          //Only works with two subpages per page for now
          m_clSubPageIndex.strCaption = wSubPageNr.ToString() + "/" + clFirstSubPage.sdwNrOfSubPages;

          //Esure that the buttons are only enabled when needed.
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
      catch (Exception ex)
      {
        throw new GUIException("Exception occured in SetPageIndex !", ex);
      }
    }

    protected override void OnDeactivate(EventArgs e)
    {
      base.OnDeactivate(e);
    }

    protected override void OnActivated(EventArgs e)
    {
      int sdwStart = System.Environment.TickCount;
      // The page image is rebuilt on every activation, so changes made since the last one are
      // drawn.
      clPictureBox.Image = DrawPage();

      int sdwEnd = System.Environment.TickCount;
      // TickCount is in milliseconds, so 1250 ms is logged as 1.25s. The int subtraction stays
      // correct across a single wrap of TickCount.
      float sdwTimediff = (float)(sdwEnd - sdwStart) / (float)1000;
      Program.clLogFile.WriteLine("    Draw Page " + Text + " done in " + sdwTimediff.ToString() + "s", LogCategory.Debug);

      // The picture box was added to Controls first, which puts it at the front of the z-order;
      // sending it back keeps the page image behind the controls added later.
      clPictureBox.SendToBack();

      base.OnActivated(e);
    }

    /// <summary>
    /// Draws the visible parts of the page. Cannot be called by sub-pages !
    /// </summary>
    /// <returns>A visible Bitmap object containing the page contents.</returns>
    public virtual Bitmap DrawPage()
    {
      try
      {
        // Drawing goes onto a copy of GUI.clBaseImage so the shared base image is left unchanged;
        // the caller owns the returned bitmap.
        Bitmap clPageBitmap = new Bitmap(GUI.clBaseImage);
        // Kept in a field so other Draw routines can use this page's graphics; it is replaced on
        // every call.
        m_clPageGraphics = Graphics.FromImage(clPageBitmap);

        foreach (Control clControl in Controls)
        {
          // BaseType matches only direct subclasses of GUIInteractionUnit, so GUIValueSetButton is
          // listed by exact type; other deeper subclasses and the page picture box are skipped.
          // Units are drawn in collection order, later ones over earlier ones.
          if (clControl.GetType().BaseType == typeof(GUIInteractionUnit) ||
              clControl.GetType() == typeof(GUIValueSetButton))
          {
            GUIInteractionUnit clGUIInteractionUnitCasted = (GUIInteractionUnit)clControl;

            Rectangle cldimenstion = new Rectangle((int)(clGUIInteractionUnitCasted.Location.X),
                                                    (int)(clGUIInteractionUnitCasted.Location.Y),
                                                    (int)(clGUIInteractionUnitCasted.Width),
                                                    (int)(clGUIInteractionUnitCasted.Height));
            PaintEventArgs clpaintArgs = new PaintEventArgs(m_clPageGraphics, cldimenstion);

            // Background first, then content, both with the unit's bounds in page coordinates, so
            // each lands at its own location on the page bitmap.
            clGUIInteractionUnitCasted.DrawBackground(clpaintArgs);
            clGUIInteractionUnitCasted.Draw(clpaintArgs, false);
          }
        }

        return clPageBitmap;
      }
      catch (Exception clException)
      {
        throw new GUIException("Exception occured in DrawPage! Evaluate inner exception for details", clException);
      }
    }

    /// <summary>
    /// Sets the color and size fo the shortcut button dependant on the location of the shortcut bar.
    /// </summary>
    /// <param name="clShortcutButton">
    /// The shortcut button. Only the rectangle and background must be set after calling this function.
    /// </param>
    protected void SetShortcutButtonReferences(GUIShortcutButton clShortcutButton)
    {
      // The position is read before the location test; for NavigationPage only the two bitmaps are
      // set and size and outline are left to the caller.
      ShortcutPosition enPosition = clShortcutButton.enShortcutPosition;

      //If this is a navigation page, a different kind of the bitmap is used.
      if (clShortcutButton.enShortcutLocation == ShortcutLocation.NavigationPage)
      {
        clShortcutButton.clBitmapReleased = GUI.clImageBtnNavigationReleased;
        clShortcutButton.clBitmapPushed = GUI.clImageBtnNavigationPushed;
        return;
      }

      //Set the bitmaps based on the number of shortcuts and the buttons position in the shortcut bar.
      switch (enPosition)
      {
        case ShortcutPosition.Left:
          // For the left slot sdwNrOfShortcuts must be 1, 2 or 3, other counts throw. Only the
          // full and semi cases change the width; the third case keeps the width the caller set
          // and only sets the outline.
          switch (sdwNrOfShortcuts)
          {
            case 1: //Full shortcut, only one column on the page
              clShortcutButton.clBitmapReleased = GUI.clImageBtnShortcutFullReleased;
              clShortcutButton.clBitmapPushed = GUI.clImageBtnShortcutFullPushed;
              Size clLeftSize = clShortcutButton.Size;
              clLeftSize.Width = GUI.cwShortcutFullWidth;
              clShortcutButton.Size = clLeftSize;

              Rectangle clLeftOutline = new Rectangle(0, 0, GUI.cwShortcutFullWidth, GUI.cwShortcutHeight);
              clShortcutButton.clBtnOutline = clLeftOutline;
              break;
            case 2: //Semi shortcut, page with 2 colums contains exactly two shortcut connections
              clShortcutButton.clBitmapReleased = GUI.clImageBtnShortcutSemiLeftReleased;
              clShortcutButton.clBitmapPushed = GUI.clImageBtnShortcutSemiLeftPushed;
              Size clSemiLeftSize = clShortcutButton.Size;
              clSemiLeftSize.Width = GUI.cwShortcutSemiWidth;
              clShortcutButton.Size = clSemiLeftSize;

              Rectangle clSemiLeftOutline = new Rectangle(0, 0, GUI.cwShortcutSemiWidth, GUI.cwShortcutHeight);
              clShortcutButton.clBtnOutline = clSemiLeftOutline;
              break;
            case 3: //Third shortcut default, default on pages with three columns. No other shortcut on the page.
              clShortcutButton.clBitmapReleased = GUI.clImageBtnShortcutLeftReleased;
              clShortcutButton.clBitmapPushed = GUI.clImageBtnShortcutLeftPushed;

              Rectangle clThirdLeftOutline = new Rectangle(0, 0, GUI.cwShortcutThirdWidth, GUI.cwShortcutHeight);
              clShortcutButton.clBtnOutline = clThirdLeftOutline;
              break;
            default: //Invalid case.
              throw new GUIException("Invalid nr of shortcut buttons: " + sdwNrOfShortcuts);
          }
          break;
        case ShortcutPosition.Middle:
          // With two shortcuts the middle slot is the right half: semi width and X moved to
          // cwShortcutPositionMiddleX. Any other count uses the third-width middle bitmaps and
          // keeps size and location.
          if (sdwNrOfShortcuts == 2)
          {
            clShortcutButton.clBitmapReleased = GUI.clImageBtnShortcutSemiRightReleased;
            clShortcutButton.clBitmapPushed = GUI.clImageBtnShortcutSemiRightPushed;
            Size clSemiRightSize = clShortcutButton.Size;
            clSemiRightSize.Width = GUI.cwShortcutSemiWidth;
            clShortcutButton.Size = clSemiRightSize;
            Point clSemiRightPosition = clShortcutButton.Location;
            clSemiRightPosition.X = GUI.cwShortcutPositionMiddleX;
            clShortcutButton.Location = clSemiRightPosition;

            Rectangle clSemiMiddleOutline = new Rectangle(0, 0, GUI.cwShortcutSemiWidth, GUI.cwShortcutHeight);
            clShortcutButton.clBtnOutline = clSemiMiddleOutline;
          }
          else
          {
            clShortcutButton.clBitmapReleased = GUI.clImageBtnShortcutMiddleReleased;
            clShortcutButton.clBitmapPushed = GUI.clImageBtnShortcutMiddlePushed;

            //Just redundancy...
            Rectangle clThirdMiddleOutline = new Rectangle(0, 0, GUI.cwShortcutThirdWidth, GUI.cwShortcutHeight);
            clShortcutButton.clBtnOutline = clThirdMiddleOutline;
          }

          break;
        case ShortcutPosition.Right:
          // The right slot does not depend on sdwNrOfShortcuts.
          clShortcutButton.clBitmapReleased = GUI.clImageBtnShortcutRightReleased;
          clShortcutButton.clBitmapPushed = GUI.clImageBtnShortcutRightPushed;

          //Just redundancy
          Rectangle clRightOutline = new Rectangle(0, 0, GUI.cwShortcutThirdWidth, GUI.cwShortcutHeight);
          clShortcutButton.clBtnOutline = clRightOutline;
          break;
        default:
          throw new GUIException("Unknown Shortcut Button type detected: " + enPosition.ToString());
      }

    }

    /// <summary>
    /// Builds the state bitmaps of a button from the TButton held in its Tag. The OneButton
    /// philosophy fills only the Off and On released, pushed and locked bitmaps and returns;
    /// otherwise the Left and Right sets are filled. A symbol ref of UInt16.MaxValue leaves the
    /// file names empty, and Text mode sets no file names.
    /// </summary>
    protected void GenerateButtonBitmaps(GUIButton clGUIButton, bool boCenterCaption)
    {
      TButton clConfigButton = (TButton)clGUIButton.Tag;

      String clLeftOffReleasedFileName = "", clLeftOffPushedFileName = "";
      String clLeftOnReleasedFileName = "", clLeftOnPushedFileName = "";
      String clLeftOffLockedFileName = "", clLeftOnLockedFileName = "";

      String clRightOffReleasedFileName = "", clRightOffPushedFileName = "";
      String clRightOnReleasedFileName = "", clRightOnPushedFileName = "";
      String clRightOffLockedFileName = "", clRightOnLockedFileName = "";

      //Left and right caption
      String strLeftCaption = "", strRightCaption = "";

      StringAlignment enAlignment;
      // boCenterCaption affects only the OneButton bitmaps; the left and right sets always use
      // Near and Far.
      if (boCenterCaption)
      {
        //In this case the caption is always centered.
        enAlignment = StringAlignment.Center;
      }
      else
      {
        enAlignment = StringAlignment.Near;
      }

      //Always create the icon sets for the right interaction unit element, and swap over the icons if
      //the left button was selected in the configuration.
      if (clConfigButton.enControlPhilosophy == ButtonControlPhilosophy.OneButton)
      {
        //Load both icons, depending on if the text or the icons were selected
        switch (clConfigButton.enViewMode)
        {
          case ViewMode.Text:
            // A one-button unit in text mode shows only the On marking.
            strLeftCaption = clConfigButton.strMarkingButtonOn;
            break;
          case ViewMode.Symbol:
            if (clConfigButton.wSymbolButtonOnFileRef != UInt16.MaxValue)
            {
              // File names use the symbol ref as four hex digits: ref 42 gives strSymbolPath +
              // X002A_OffReleased.ico. The off and on pushed states share the same _Pushed icon.
              clLeftOffReleasedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OffReleased.ico";
              clLeftOffPushedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_Pushed.ico";

              clLeftOnReleasedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OnReleased.ico";
              clLeftOnPushedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_Pushed.ico";

              clLeftOffLockedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OffLocked.ico";
              clLeftOnLockedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OnLocked.ico";
            }
            break;
          default:
            throw new GUIException("Unknown ViewMode: " + clConfigButton.enViewMode.ToString() + "detected while generating a button");
        }

        //Create the input for the bitmap creator.
        GUIInteractionUnitId clBitmapLeftOffReleasedId = new GUIInteractionUnitId(clConfigButton.enParamDesc,
          GUI.strBtnOffReleased + GUI.strSystemBitmapsFileExtension, clLeftOffReleasedFileName,
          0, strLeftCaption, enAlignment);

        //Generate all six bitmaps.
        clGUIButton.clBmpOffReleased = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOffReleasedId, GUI.clTextColorOffReleased);

        // Pushed states get cwIconTextPushedOffset, released and locked states 0. The locked
        // bitmaps reuse the released text colors.
        GUIInteractionUnitId clBitmapLeftffPushedId = new GUIInteractionUnitId(clConfigButton.enParamDesc,
          GUI.strBtnOffPushed + GUI.strSystemBitmapsFileExtension, clLeftOffPushedFileName,
          GUI.cwIconTextPushedOffset, strLeftCaption, enAlignment);
        clGUIButton.clBmpOffPushed = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftffPushedId, GUI.clTextColorOffPushed);

        GUIInteractionUnitId clBitmapLeftOnReleasedId = new GUIInteractionUnitId(clConfigButton.enParamDesc,
          GUI.strBtnOnReleased + GUI.strSystemBitmapsFileExtension, clLeftOnReleasedFileName,
          0, strLeftCaption, enAlignment);
        clGUIButton.clBmpOnReleased = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOnReleasedId, GUI.clTextColorOnReleased);

        GUIInteractionUnitId clBitmapLeftOnPushedId = new GUIInteractionUnitId(clConfigButton.enParamDesc,
          GUI.strBtnOnPushed + GUI.strSystemBitmapsFileExtension, clLeftOnPushedFileName,
          GUI.cwIconTextPushedOffset, strLeftCaption, enAlignment);
        clGUIButton.clBmpOnPushed = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOnPushedId, GUI.clTextColorOnPushed);

        GUIInteractionUnitId clBitmapLeftOffLockedId = new GUIInteractionUnitId(clConfigButton.enParamDesc,
          GUI.strBtnOffLocked + GUI.strSystemBitmapsFileExtension, clLeftOffLockedFileName,
          0, strLeftCaption, enAlignment);
        clGUIButton.clBmpOffLocked = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOffLockedId, GUI.clTextColorOffReleased);

        GUIInteractionUnitId clBitmapLeftOnLockedId = new GUIInteractionUnitId(clConfigButton.enParamDesc,
                    GUI.strBtnOnLocked + GUI.strSystemBitmapsFileExtension, clLeftOnLockedFileName,
          0, strLeftCaption, enAlignment);
        clGUIButton.clBmpOnLocked = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOnLockedId, GUI.clTextColorOnReleased);

        // Returning here leaves the Left and Right bitmaps unset for one-button units.
        return;
      }

      //Load both icons, depending on if the text or the icons were selected
      switch (clConfigButton.enViewMode)
      {
        case ViewMode.Text:
          //Reverse the order of the texts if the left function is off
          if (GUI.clGeneralSettings.enButtonFunctionLeft == ButtonFunctionLeft.On)
          {
            strLeftCaption = clConfigButton.strMarkingButtonOn;
            strRightCaption = clConfigButton.strMarkingButtonOff;
          }
          else
          {
            strLeftCaption = clConfigButton.strMarkingButtonOff;
            strRightCaption = clConfigButton.strMarkingButtonOn;
          }
          break;
        case ViewMode.Symbol:
          // enButtonFunctionLeft decides which half carries On: with On the left half uses the On
          // symbol and the right the Off symbol, otherwise they swap. Text captions follow the
          // same rule.
          if (GUI.clGeneralSettings.enButtonFunctionLeft == ButtonFunctionLeft.On)
          {
            if (clConfigButton.wSymbolButtonOnFileRef != UInt16.MaxValue)
            {
              clLeftOffReleasedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OffReleased.ico";
              clLeftOffPushedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_Pushed.ico";

              clLeftOnReleasedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OnReleased.ico";
              clLeftOnPushedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_Pushed.ico";

              clLeftOffLockedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OffLocked.ico";
              clLeftOnLockedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OnLocked.ico";
            }
          }
          else
          {
            if (clConfigButton.wSymbolButtonOffFileRef != UInt16.MaxValue)
            {
              clLeftOffReleasedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_OffReleased.ico";
              clLeftOffPushedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_Pushed.ico";

              clLeftOnReleasedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_OnReleased.ico";
              clLeftOnPushedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_Pushed.ico";

              clLeftOffLockedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_OffLocked.ico";
              clLeftOnLockedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_OnLocked.ico";
            }
          }

          //Right

          if (GUI.clGeneralSettings.enButtonFunctionLeft == ButtonFunctionLeft.Off)
          {
            if (clConfigButton.wSymbolButtonOnFileRef != UInt16.MaxValue)
            {
              clRightOffReleasedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OffReleased.ico";
              clRightOffPushedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_Pushed.ico";

              clRightOnReleasedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OnReleased.ico";
              clRightOnPushedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_Pushed.ico";

              clRightOffLockedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OffLocked.ico";
              clRightOnLockedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOnFileRef.ToString("X4") +
                "_OnLocked.ico";
            }
          }
          else
          {
            if (clConfigButton.wSymbolButtonOffFileRef != UInt16.MaxValue)
            {
              clRightOffReleasedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_OffReleased.ico";
              clRightOffPushedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_Pushed.ico";

              clRightOnReleasedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_OnReleased.ico";
              clRightOnPushedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_Pushed.ico";

              clRightOffLockedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_OffLocked.ico";
              clRightOnLockedFileName = GUI.strSymbolPath + "X" + clConfigButton.wSymbolButtonOffFileRef.ToString("X4") +
                "_OnLocked.ico";
            }
          }
          break;
        default:
          throw new GUIException("Unknown ViewMode: " + clConfigButton.enViewMode.ToString() + "detected while generating a button");
      }

      //Left Bitmaps
      GUIInteractionUnitId clBitmapLeftOffReleasedLeftId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOffReleased + GUI.strSystemBitmapsFileExtension, clLeftOffReleasedFileName, 0, strLeftCaption, StringAlignment.Near);
      clGUIButton.clBmpLeftOffReleased = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOffReleasedLeftId, GUI.clTextColorOffReleased);

      GUIInteractionUnitId clBitmapLeftOffPushedLeftId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOffPushed + GUI.strSystemBitmapsFileExtension, clLeftOffPushedFileName, GUI.cwIconTextPushedOffset, strLeftCaption, StringAlignment.Near);
      clGUIButton.clBmpLeftOffPushed = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOffPushedLeftId, GUI.clTextColorOffPushed);

      GUIInteractionUnitId clBitmapLeftOnReleasedLeftId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOnReleased + GUI.strSystemBitmapsFileExtension, clLeftOnReleasedFileName, 0, strLeftCaption, StringAlignment.Near);
      clGUIButton.clBmpLeftOnReleased = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOnReleasedLeftId, GUI.clTextColorOnReleased);

      GUIInteractionUnitId clBitmapLeftOnPushedLeftId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOnPushed + GUI.strSystemBitmapsFileExtension, clLeftOnPushedFileName, GUI.cwIconTextPushedOffset, strLeftCaption, StringAlignment.Near);
      clGUIButton.clBmpLeftOnPushed = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOnPushedLeftId, GUI.clTextColorOnPushed);

      GUIInteractionUnitId clBitmapLeftOffLockedLeftId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOffLocked + GUI.strSystemBitmapsFileExtension, clLeftOffLockedFileName, 0, strLeftCaption, StringAlignment.Near);
      clGUIButton.clBmpLeftOffLocked = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOffLockedLeftId, GUI.clTextColorOffReleased);

      GUIInteractionUnitId clBitmapLeftOnLockedLeftId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnLeftOnLocked + GUI.strSystemBitmapsFileExtension, clLeftOnLockedFileName, 0, strLeftCaption, StringAlignment.Near);
      clGUIButton.clBmpLeftOnLocked = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOnLockedLeftId, GUI.clTextColorOnReleased);

      //Right Bitmaps
      clBitmapLeftOnLockedLeftId.strCaption = strRightCaption;

      GUIInteractionUnitId clBitmapLeftOffReleasedRightId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOffReleased + GUI.strSystemBitmapsFileExtension, clRightOffReleasedFileName, 0, strRightCaption, StringAlignment.Far);
      clGUIButton.clBmpRightOffReleased = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOffReleasedRightId, GUI.clTextColorOffReleased);

      GUIInteractionUnitId clBitmapLeftOffPushedRightId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOffPushed + GUI.strSystemBitmapsFileExtension, clRightOffPushedFileName, GUI.cwIconTextPushedOffset, strRightCaption, StringAlignment.Far);
      clGUIButton.clBmpRightOffPushed = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOffPushedRightId, GUI.clTextColorOffPushed);

      GUIInteractionUnitId clBitmapLeftOnReleasedRightId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOnReleased + GUI.strSystemBitmapsFileExtension, clRightOnReleasedFileName, 0, strRightCaption, StringAlignment.Far);
      clGUIButton.clBmpRightOnReleased = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOnReleasedRightId, GUI.clTextColorOnReleased);

      GUIInteractionUnitId clBitmapLeftOnPushedRightId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOnPushed + GUI.strSystemBitmapsFileExtension, clRightOnPushedFileName, GUI.cwIconTextPushedOffset, strRightCaption, StringAlignment.Far);
      clGUIButton.clBmpRightOnPushed = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOnPushedRightId, GUI.clTextColorOnPushed);

      GUIInteractionUnitId clBitmapLeftOffLockedRightId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOffLocked + GUI.strSystemBitmapsFileExtension, clRightOffLockedFileName, 0, strRightCaption, StringAlignment.Far);
      clGUIButton.clBmpRightOffLocked = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOffLockedRightId, GUI.clTextColorOffReleased);

      GUIInteractionUnitId clBitmapLeftOnLockedRightId = new GUIInteractionUnitId(clConfigButton.enParamDesc, GUI.strBtnRightOnLocked + GUI.strSystemBitmapsFileExtension, clRightOnLockedFileName, 0, strRightCaption, StringAlignment.Far);
      clGUIButton.clBmpRightOnLocked = GUI.GetGUIInteractionUnitBitmap(clBitmapLeftOnLockedRightId, GUI.clTextColorOnReleased);
    }

    private void BaseForm_MouseDown(object sender, MouseEventArgs e)
    {
    }

    /// <summary>
    /// Only controls of exact type GUIButton are considered, so subclasses are not touched, and a
    /// disabled button counts as locked. With boAll false it stops after the first button it
    /// changes.
    /// </summary>
    private void UnLockButtons(bool boAll)
    {
      foreach (Control clControl in Controls)
      {
        if (clControl.GetType() == typeof(GUIButton))
        {
          GUIButton Btn = (GUIButton)clControl;
          if (!Btn.Enabled)
          {
            Btn.SetLock(false);
            if (!boAll)
              return;
          }
        }
      }
    }

    /// <summary>
    /// Mirror of UnLockButtons: locks enabled GUIButtons, only the first one found when boAll is
    /// false.
    /// </summary>
    private void LockButtons(bool boAll)
    {
      foreach (Control clControl in Controls)
      {
        if (clControl.GetType() == typeof(GUIButton))
        {
          GUIButton Btn = (GUIButton)clControl;
          if (Btn.Enabled)
          {
            Btn.SetLock(true);
            if (!boAll)
              return;
          }
        }
      }
    }

    private void menuItem4_Click(object sender, EventArgs e)
    {
      Program.Exit();
    }

    private void menuItem2_Click_1(object sender, EventArgs e)
    {
      Page clPage = (Page)Tag;
      // Pages are looked up by the adjacent page ID; when no page has that ID nothing happens.
      int sdwNextPageId = clPage.wPageID + 1;

      BaseForm clPicBaseForm;
      if (GUI.clGUIPages.TryGetValue(sdwNextPageId, out clPicBaseForm))
      {
        clPicBaseForm.Show();
      }
    }

    private void menuItem5_Click_1(object sender, EventArgs e)
    {
      Page clPage = (Page)Tag;
      // Computed in int, so page 0 gives -1 rather than wrapping around.
      int sdwNextPageId = clPage.wPageID - 1;

      BaseForm clPicBaseForm;
      if (GUI.clGUIPages.TryGetValue(sdwNextPageId, out clPicBaseForm))
      {
        clPicBaseForm.Show();
      }
    }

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

    private void menuItem8_Click(object sender, EventArgs e)
    {
      Touch2MessageBox.Show("Test, Auto close in", MessageBoxButtons.OK, 10, DialogResult.OK); 
    }

    private void menuItem7_Click(object sender, EventArgs e)
    {
      // User 0 is required and its absence throws; user 1 is optional and stays unset on the
      // dialog when missing.
      DialogPassword nDlgPassword = new DialogPassword("Password");
      Configuration.PasswordUser pswUser;
      //set password contents for administrator
      if (GUI.clUsers.TryGetValue(0, out pswUser))
        nDlgPassword.clPasswordUser1 = pswUser;
      else
        throw new GUIException("Unexpected Error in OnTestPassword: The Administrator was not found!");

      //set password contents for user
      if (GUI.clUsers.TryGetValue(1, out pswUser))
        nDlgPassword.clPasswordUser2 = pswUser;

      if (nDlgPassword.ShowDialog() == DialogResult.OK)
        Touch2MessageBox.Show("Password correct", MessageBoxButtons.OK);
      else
        Touch2MessageBox.Show("Password dialog aborted", MessageBoxButtons.OK);
    }

    private void menuItem9_Click(object sender, EventArgs e)
    {
      Program.WatchdogForce(false);
    }
    private void menuItem10_Click(object sender, EventArgs e)
    {
      Program.WatchdogForce(true);
    }

    private void menuItem12_Click_1(object sender, EventArgs e)
    {
    }

    private void menuItem11_Click_1(object sender, EventArgs e)
    {
      // Thrown on purpose from a menu handler to exercise the application's exception handling.
      throw new GUIException("Test Exception");
    }

    private void menuItem14_Click(object sender, EventArgs e)
    {
      // The path is wrapped in quotes so the space in Program Files stays part of one file name.
      System.Diagnostics.Process.Start("\"\\Program Files\\GetTemparatureValue\\GetTemparatureValue.exe\"", "");
    }
  }
}

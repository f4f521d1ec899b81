/*
 * Runs an external browser process behind a touch navigation bar and steers it through
 * BrowserInterface commands, all addressed to browser window 0. The constructor lays out the bar
 * for the display orientation, starts the browser executable, opens the interface and places the
 * browser window. Show then navigates to a URL and reveals the window. Every command is followed
 * by CheckBrowserResponse, which waits and reads the reply. The close button and every failed
 * command take the same hide path, while Close shuts the browser down and releases the form.
 */
namespace GUI
{
  using System;
  using System.Diagnostics;
  using System.IO;
  using System.Threading;
  using System.Windows.Forms;

  /// <summary>
  /// Navigation bar controlling the external browser application.
  /// </summary>
  public partial class BrowserNavigation : System.Windows.Forms.Form
  {
    /// <summary>
    /// Window ID passed with every BrowserInterface command; the bar only ever controls this one
    /// browser window.
    /// </summary>
    private const byte m_cbWindowID = 0;
    private const string m_cstrExcecutableFileMNBrowserApplication = "\\Program Files\\MNBrowser\\MNBrowser.exe";
    /// <summary>
    /// Local page the browser is navigated to whenever the bar is hidden; like the executable, it
    /// must exist or construction stops.
    /// </summary>
    private const string m_cstrFileEmptyBrowserPage = "\\Application Data\\Eib\\BrowserInterfacing\\EmptyBrowserPage.txt";

    /// <summary>
    /// Background form shown in Show and hidden in the close-button path together with the bar;
    /// Close closes it and sets it to null.
    /// </summary>
    private BrowserBackground m_clBrowserBackground;
    /// <summary>
    /// Command connection to the browser process; opened in the constructor after the process is
    /// started, and closed in Close after Shutdown.
    /// </summary>
    private BrowserInterfacing.BrowserInterface m_clBrowserInterface;

    /// <summary>
    /// Six buttons built by GenerateControls; back, forward, refresh and close react to Click,
    /// while home and search react to short and long pushes.
    /// </summary>
    private GUIControls.GUIGenericButton m_clBtnBackward;
    private GUIControls.GUIGenericButton m_clBtnForward;
    private GUIControls.GUIGenericButton m_clBtnRefresh;
    private GUIControls.GUIGenericButton m_clBtnHome;
    private GUIControls.GUIGenericButton m_clBtnSearch;
    private GUIControls.GUIGenericButton m_clBtnClose;

    /// <summary>
    /// Only one bitmap set is loaded: landscape fills the nine Left/Middle/Right fields, portrait
    /// the eighteen Above/Below fields, and the other set stays null.
    /// </summary>
    private System.Drawing.Bitmap m_clBmpBtnLeftReleased;
    private System.Drawing.Bitmap m_clBmpBtnLeftPushed;
    private System.Drawing.Bitmap m_clBmpBtnLeftLocked;
    private System.Drawing.Bitmap m_clBmpBtnMiddleReleased;
    private System.Drawing.Bitmap m_clBmpBtnMiddlePushed;
    private System.Drawing.Bitmap m_clBmpBtnMiddleLocked;
    private System.Drawing.Bitmap m_clBmpBtnRightReleased;
    private System.Drawing.Bitmap m_clBmpBtnRightPushed;
    private System.Drawing.Bitmap m_clBmpBtnRightLocked;
    private System.Drawing.Bitmap m_clBmpBtnAboveLeftReleased;
    private System.Drawing.Bitmap m_clBmpBtnAboveLeftPushed;
    private System.Drawing.Bitmap m_clBmpBtnAboveLeftLocked;
    private System.Drawing.Bitmap m_clBmpBtnAboveMiddleReleased;
    private System.Drawing.Bitmap m_clBmpBtnAboveMiddlePushed;
    private System.Drawing.Bitmap m_clBmpBtnAboveMiddleLocked;
    private System.Drawing.Bitmap m_clBmpBtnAboveRightReleased;
    private System.Drawing.Bitmap m_clBmpBtnAboveRightPushed;
    private System.Drawing.Bitmap m_clBmpBtnAboveRightLocked;
    private System.Drawing.Bitmap m_clBmpBtnBelowLeftReleased;
    private System.Drawing.Bitmap m_clBmpBtnBelowLeftPushed;
    private System.Drawing.Bitmap m_clBmpBtnBelowLeftLocked;
    private System.Drawing.Bitmap m_clBmpBtnBelowMiddleReleased;
    private System.Drawing.Bitmap m_clBmpBtnBelowMiddlePushed;
    private System.Drawing.Bitmap m_clBmpBtnBelowMiddleLocked;
    private System.Drawing.Bitmap m_clBmpBtnBelowRightReleased;
    private System.Drawing.Bitmap m_clBmpBtnBelowRightPushed;
    private System.Drawing.Bitmap m_clBmpBtnBelowRightLocked;

    /// <summary>
    /// Creates the navigation bar, starts the browser application and positions its window.
    /// </summary>
    public BrowserNavigation()
    {
      // Any failure below is only logged, and the constructor still returns a form. Steps after
      // the failing one are skipped, so a missing file, for example, leaves m_clBrowserInterface
      // null.
      try
      {
        this.InitializeComponent();
        if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
        {
          // Landscape gives an 800x77 bar holding one row of buttons, portrait a 480x138 bar
          // holding two rows, matching the positions used in GenerateControls.
          this.Size = new System.Drawing.Size(800, 77);
        }
        else
        {
          this.Size = new System.Drawing.Size(480, 138);
        }
        this.BackColor = GUI.clColorBackground;
        this.m_clBrowserBackground = new BrowserBackground();
        // Bitmaps must be loaded before GenerateControls, because each button is constructed with
        // them.
        this.InstanceButtonBitmaps();
        this.GenerateControls();

        // Both files are checked before the browser is started, so a missing file stops
        // construction before any browser process is launched.
        if (!File.Exists(m_cstrExcecutableFileMNBrowserApplication))
        {
          throw new GUIException("File does not exist: " + m_cstrExcecutableFileMNBrowserApplication);
        }
        if (!File.Exists(m_cstrFileEmptyBrowserPage))
        {
          throw new GUIException("File does not exist: " + m_cstrFileEmptyBrowserPage);
        }

        Process clBrowserProcess = new Process();
        clBrowserProcess.StartInfo.FileName = m_cstrExcecutableFileMNBrowserApplication;
        // The process is started without waiting for it; only the fixed 100 ms pause separates the
        // start from opening the interface.
        clBrowserProcess.Start();
        Thread.Sleep(100);

        this.m_clBrowserInterface = new BrowserInterfacing.BrowserInterface();
        this.m_clBrowserInterface.Open();
        // Reads the reply to Open before WindowMove sends the next command.
        this.CheckBrowserResponse();
        if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
        {
          this.m_clBrowserInterface.WindowMove(m_cbWindowID, 80, 22, 469, 778);
        }
        else
        {
          this.m_clBrowserInterface.WindowMove(m_cbWindowID, 141, 22, 789, 458);
        }
        this.CheckBrowserResponse();
      }
      catch (Exception ex)
      {
        Program.ViewAndLogException(ex);
      }
    }

    /// <summary>
    /// Lets the user replace a browser link. strBrowserLink refers to the settings field itself, so
    /// a change updates the setting in memory as well as the configuration text that
    /// wStringReference names. Protection applies if either flag is set, and the system-wide
    /// password wins over the link password: with SystemAll false and EditBrowserLink true, the
    /// dialog checks wPasswordEditBrowserLink.
    /// </summary>
    private void EditBrowserLink(ref string strBrowserLink, ushort wStringReference)
    {
      bool boPasswordProtection = GUI.clGeneralSettings.boPasswordProtectionSystemAll || GUI.clGeneralSettings.boPasswordProtectionEditBrowserLink;
      ushort wPassword;
      if (GUI.clGeneralSettings.boPasswordProtectionSystemAll)
      {
        wPassword = GUI.clGeneralSettings.wPasswordUserSystemAll;
      }
      else
      {
        wPassword = GUI.clGeneralSettings.wPasswordEditBrowserLink;
      }

      DialogEditURL clDialogEditURL = new DialogEditURL(strBrowserLink, boPasswordProtection, wPassword);
      // When GUI.boCheckPassword returns false, nothing happens; the dialog is shown only after it
      // succeeds.
      if (GUI.boCheckPassword(clDialogEditURL))
      {
        DialogResult enDialogResult = clDialogEditURL.ShowDialog();
        if (enDialogResult == DialogResult.OK)
        {
          byte byLanguageID;
          // With runtime-changeable languages the user chooses: Yes passes 255 to ChangeText, No
          // passes the current language. Otherwise only the current language is changed. The cast
          // keeps the low byte of wLanguageID.
          if (GUI.clGeneralSettings.boLanguageRuntimeChangeable)
          {
            DialogResult enAnswer = Touch2MessageBox.Show(GUI.clGeneralSettings.strTextChangeBrowserLinkForAllLanguages, MessageBoxButtons.YesNo);
            if (enAnswer == DialogResult.Yes)
            {
              byLanguageID = 255;
            }
            else
            {
              byLanguageID = (byte)GUI.clGeneralSettings.wLanguageID;
            }
          }
          else
          {
            byLanguageID = (byte)GUI.clGeneralSettings.wLanguageID;
          }

          // An unchanged link is neither reassigned nor written to the configuration.
          if (strBrowserLink != clDialogEditURL.strTextUpper)
          {
            strBrowserLink = clDialogEditURL.strTextUpper;
            Program.clConfiguration.ChangeText(wStringReference, strBrowserLink, byLanguageID);
          }
        }
      }
    }

    /// <summary>
    /// Landscape places all six buttons in one row at y 18 (x 16, 148, 274, 400, 526, 652);
    /// portrait uses two rows of three, at y 18 and y 79. Only the landscape branch turns off
    /// boRetriggerStandByTimer, and there not for the close button.
    /// </summary>
    private void GenerateControls()
    {
      this.SuspendLayout();
      if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
      {
        this.m_clBtnBackward = new GUIControls.GUIGenericButton(this.m_clBmpBtnLeftReleased, this.m_clBmpBtnLeftPushed, this.m_clBmpBtnLeftLocked, new System.Drawing.Point(16, 18), 17, false);
        this.m_clBtnBackward.boRetriggerStandByTimer = false;
        this.m_clBtnForward = new GUIControls.GUIGenericButton(this.m_clBmpBtnMiddleReleased, this.m_clBmpBtnMiddlePushed, this.m_clBmpBtnMiddleLocked, new System.Drawing.Point(148, 18), 18, false);
        this.m_clBtnForward.boRetriggerStandByTimer = false;
        this.m_clBtnRefresh = new GUIControls.GUIGenericButton(this.m_clBmpBtnMiddleReleased, this.m_clBmpBtnMiddlePushed, this.m_clBmpBtnMiddleLocked, new System.Drawing.Point(274, 18), 19, false);
        this.m_clBtnRefresh.boRetriggerStandByTimer = false;
        this.m_clBtnHome = new GUIControls.GUIGenericButton(this.m_clBmpBtnMiddleReleased, this.m_clBmpBtnMiddlePushed, this.m_clBmpBtnMiddleLocked, new System.Drawing.Point(400, 18), 20, false);
        this.m_clBtnHome.boRetriggerStandByTimer = false;
        this.m_clBtnHome.Enabled = GUI.clGeneralSettings.strStartPage != "" && GUI.clGeneralSettings.strStartPage != "http://";
        // A long push edits the start page instead of navigating to it.
        this.m_clBtnHome.PushedLong += new EventHandler(this.m_clBtnHome_PushedLong);
        this.m_clBtnSearch = new GUIControls.GUIGenericButton(this.m_clBmpBtnMiddleReleased, this.m_clBmpBtnMiddlePushed, this.m_clBmpBtnMiddleLocked, new System.Drawing.Point(526, 18), 21, false);
        this.m_clBtnSearch.boRetriggerStandByTimer = false;
        this.m_clBtnSearch.Enabled = GUI.clGeneralSettings.strSearchPage != "" && GUI.clGeneralSettings.strSearchPage != "http://";
        this.m_clBtnSearch.PushedLong += new EventHandler(this.m_clBtnSearch_PushedLong);
        this.m_clBtnClose = new GUIControls.GUIGenericButton(this.m_clBmpBtnRightReleased, this.m_clBmpBtnRightPushed, this.m_clBmpBtnRightLocked, new System.Drawing.Point(652, 18), 22, false);
      }
      else
      {
        this.m_clBtnBackward = new GUIControls.GUIGenericButton(this.m_clBmpBtnAboveLeftReleased, this.m_clBmpBtnAboveLeftPushed, this.m_clBmpBtnAboveLeftLocked, new System.Drawing.Point(16, 18), 17, false);
        this.m_clBtnForward = new GUIControls.GUIGenericButton(this.m_clBmpBtnAboveMiddleReleased, this.m_clBmpBtnAboveMiddlePushed, this.m_clBmpBtnAboveMiddleLocked, new System.Drawing.Point(168, 18), 18, false);
        this.m_clBtnRefresh = new GUIControls.GUIGenericButton(this.m_clBmpBtnAboveRightReleased, this.m_clBmpBtnAboveRightPushed, this.m_clBmpBtnAboveRightLocked, new System.Drawing.Point(312, 18), 19, false);
        this.m_clBtnHome = new GUIControls.GUIGenericButton(this.m_clBmpBtnBelowLeftReleased, this.m_clBmpBtnBelowLeftPushed, this.m_clBmpBtnBelowLeftLocked, new System.Drawing.Point(16, 79), 20, false);
        this.m_clBtnHome.Enabled = GUI.clGeneralSettings.strStartPage != "" && GUI.clGeneralSettings.strStartPage != "http://";
        this.m_clBtnHome.PushedLong += new EventHandler(this.m_clBtnHome_PushedLong);
        this.m_clBtnSearch = new GUIControls.GUIGenericButton(this.m_clBmpBtnBelowMiddleReleased, this.m_clBmpBtnBelowMiddlePushed, this.m_clBmpBtnBelowMiddleLocked, new System.Drawing.Point(168, 79), 21, false);
        this.m_clBtnSearch.Enabled = GUI.clGeneralSettings.strSearchPage != "" && GUI.clGeneralSettings.strSearchPage != "http://";
        this.m_clBtnSearch.PushedLong += new EventHandler(this.m_clBtnSearch_PushedLong);
        this.m_clBtnClose = new GUIControls.GUIGenericButton(this.m_clBmpBtnBelowRightReleased, this.m_clBmpBtnBelowRightPushed, this.m_clBmpBtnBelowRightLocked, new System.Drawing.Point(312, 79), 22, false);
      }

      this.Controls.Add(this.m_clBtnBackward);
      this.Controls.Add(this.m_clBtnForward);
      this.Controls.Add(this.m_clBtnRefresh);
      this.Controls.Add(this.m_clBtnHome);
      this.Controls.Add(this.m_clBtnSearch);
      this.Controls.Add(this.m_clBtnClose);
      this.ResumeLayout();

      // Click and short-push handlers are attached after the buttons are added and laid out; the
      // long-push handlers were attached above.
      this.m_clBtnClose.Click += new EventHandler(this.m_clBtnClose_Click);
      this.m_clBtnBackward.Click += new EventHandler(this.m_clBtnBackward_Click);
      this.m_clBtnForward.Click += new EventHandler(this.m_clBtnForward_Click);
      this.m_clBtnRefresh.Click += new EventHandler(this.m_clBtnRefresh_Click);
      this.m_clBtnHome.PushedShort += new EventHandler(this.m_clBtnHome_PushedShort);
      this.m_clBtnSearch.PushedShort += new EventHandler(this.m_clBtnSearch_PushedShort);
    }

    private void m_clBtnSearch_PushedLong(object sender, EventArgs e)
    {
      // Passes the settings field by reference so EditBrowserLink can store the edited URL
      // directly in it.
      this.EditBrowserLink(ref GUI.clGeneralSettings.strSearchPage, GUI.clGeneralSettings.wSearchPageReference);
    }

    private void m_clBtnHome_PushedLong(object sender, EventArgs e)
    {
      // Same as the search long push, with the start page field and its configuration reference.
      this.EditBrowserLink(ref GUI.clGeneralSettings.strStartPage, GUI.clGeneralSettings.wStartPageReference);
    }

    /// <summary>
    /// Navigates to the configured search page. On any failure the browser is first hidden through
    /// the close-button path. When boTryGetInnerException finds a
    /// BrowserInterfaceUriFormatException in ex, an invalid-URL message shows the page; anything
    /// else is logged.
    /// </summary>
    private void m_clBtnSearch_PushedShort(object sender, EventArgs e)
    {
      try
      {
        this.m_clBrowserInterface.Navigate(m_cbWindowID, GUI.clGeneralSettings.strSearchPage);
        this.CheckBrowserResponse();
      }
      catch (Exception ex)
      {
        Exception clInnerException;
        // The close handler does not read its arguments, so nulls are passed.
        this.m_clBtnClose_Click(null, null);
        if (UserExceptions.UserException.boTryGetInnerException(ex, typeof(BrowserInterfacing.Exceptions.BrowserInterfaceUriFormatException), out clInnerException))
        {
          Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidUrl + " " + GUI.clGeneralSettings.strSearchPage, MessageBoxButtons.OK);
        }
        else
        {
          Program.ViewAndLogException(ex);
        }
      }
    }

    /// <summary>
    /// Same flow as the search short push, for the start page.
    /// </summary>
    private void m_clBtnHome_PushedShort(object sender, EventArgs e)
    {
      try
      {
        this.m_clBrowserInterface.Navigate(m_cbWindowID, GUI.clGeneralSettings.strStartPage);
        this.CheckBrowserResponse();
      }
      catch (Exception ex)
      {
        Exception clInnerException;
        this.m_clBtnClose_Click(null, null);
        if (UserExceptions.UserException.boTryGetInnerException(ex, typeof(BrowserInterfacing.Exceptions.BrowserInterfaceUriFormatException), out clInnerException))
        {
          Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidUrl + " " + GUI.clGeneralSettings.strStartPage, MessageBoxButtons.OK);
        }
        else
        {
          Program.ViewAndLogException(ex);
        }
      }
    }

    /// <summary>
    /// Unlike home and search, refresh, forward and back show no URL message: any failure hides the
    /// browser and is logged.
    /// </summary>
    private void m_clBtnRefresh_Click(object sender, EventArgs e)
    {
      try
      {
        this.m_clBrowserInterface.Refresh(m_cbWindowID);
        this.CheckBrowserResponse();
      }
      catch (Exception ex)
      {
        this.m_clBtnClose_Click(null, null);
        Program.ViewAndLogException(ex);
      }
    }

    private void m_clBtnForward_Click(object sender, EventArgs e)
    {
      try
      {
        this.m_clBrowserInterface.Forward(m_cbWindowID);
        this.CheckBrowserResponse();
      }
      catch (Exception ex)
      {
        this.m_clBtnClose_Click(null, null);
        Program.ViewAndLogException(ex);
      }
    }

    private void m_clBtnBackward_Click(object sender, EventArgs e)
    {
      try
      {
        this.m_clBrowserInterface.Back(m_cbWindowID);
        this.CheckBrowserResponse();
      }
      catch (Exception ex)
      {
        this.m_clBtnClose_Click(null, null);
        Program.ViewAndLogException(ex);
      }
    }

    /// <summary>
    /// Shuts down the browser application and closes the navigation bar.
    /// </summary>
    public new void Close()
    {
      // Declared with new, so only calls made through a BrowserNavigation reference arrive here; a
      // call through a Form reference runs Form.Close and skips the browser shutdown. A failing
      // Shutdown or response read is logged and skips the interface Close, but the finally block
      // still runs.
      try
      {
        try
        {
          this.m_clBrowserInterface.Shutdown();
          this.CheckBrowserResponse();
          this.m_clBrowserInterface.Close();
        }
        catch (Exception ex)
        {
          Program.ViewAndLogException(ex);
        }
      }
      finally
      {
        // Runs even when shutdown fails. It closes and drops the background, closes the form,
        // clears Program.clBrowserNavigation and resets the standby timer that Show stopped.
        this.m_clBrowserBackground.Close();
        this.m_clBrowserBackground = null;
        base.Close();
        Program.clBrowserNavigation = null;
        Program.ResetStandByTimer();
      }
    }

    /// <summary>
    /// Hides rather than closes: the browser process keeps running, its window is hidden and left
    /// on the empty page, and the bar and background are hidden. Errors from the browser commands
    /// are logged, and the finally block hides both forms in every case. Every failure handler in
    /// this class calls it.
    /// </summary>
    private void m_clBtnClose_Click(object sender, EventArgs e)
    {
      try
      {
        try
        {
          this.m_clBrowserInterface.WindowHide(m_cbWindowID);
          this.CheckBrowserResponse();
          // the page's path in this platform's separator, which the URL check (System.Uri) takes as a file
          this.m_clBrowserInterface.Navigate(m_cbWindowID, m_cstrFileEmptyBrowserPage.Replace('\\', Path.DirectorySeparatorChar));
          this.CheckBrowserResponse();
        }
        catch (Exception ex)
        {
          Program.ViewAndLogException(ex);
        }
      }
      finally
      {
        this.m_clBrowserBackground.Hide();
        this.Hide();
      }
    }

    /// <summary>
    /// Builds each path as system path + active color path + "\PredefinedFunctions\Browser\" + name
    /// + extension, e.g. ...\Browser\LeftReleased followed by the extension. Landscape loads nine
    /// bitmaps and returns early; portrait loads eighteen.
    /// </summary>
    private void InstanceButtonBitmaps()
    {
      string strPath = GUI.strSystemPath + GUI.strActiveColorPath + "\\PredefinedFunctions\\Browser\\";
      if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
      {
        this.m_clBmpBtnLeftReleased = GUI.clGetBitmap(strPath + "LeftReleased" + GUI.strSystemBitmapsFileExtension);
        this.m_clBmpBtnLeftPushed = GUI.clGetBitmap(strPath + "LeftPushed" + GUI.strSystemBitmapsFileExtension);
        this.m_clBmpBtnLeftLocked = GUI.clGetBitmap(strPath + "LeftLocked" + GUI.strSystemBitmapsFileExtension);
        this.m_clBmpBtnMiddleReleased = GUI.clGetBitmap(strPath + "MiddleReleased" + GUI.strSystemBitmapsFileExtension);
        this.m_clBmpBtnMiddlePushed = GUI.clGetBitmap(strPath + "MiddlePushed" + GUI.strSystemBitmapsFileExtension);
        this.m_clBmpBtnMiddleLocked = GUI.clGetBitmap(strPath + "MiddleLocked" + GUI.strSystemBitmapsFileExtension);
        this.m_clBmpBtnRightReleased = GUI.clGetBitmap(strPath + "RightReleased" + GUI.strSystemBitmapsFileExtension);
        this.m_clBmpBtnRightPushed = GUI.clGetBitmap(strPath + "RightPushed" + GUI.strSystemBitmapsFileExtension);
        this.m_clBmpBtnRightLocked = GUI.clGetBitmap(strPath + "RightLocked" + GUI.strSystemBitmapsFileExtension);
        return;
      }

      this.m_clBmpBtnAboveLeftReleased = GUI.clGetBitmap(strPath + "AboveLeftReleased" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnAboveLeftPushed = GUI.clGetBitmap(strPath + "AboveLeftPushed" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnAboveLeftLocked = GUI.clGetBitmap(strPath + "AboveLeftLocked" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnAboveMiddleReleased = GUI.clGetBitmap(strPath + "AboveMiddleReleased" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnAboveMiddlePushed = GUI.clGetBitmap(strPath + "AboveMiddlePushed" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnAboveMiddleLocked = GUI.clGetBitmap(strPath + "AboveMiddleLocked" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnAboveRightReleased = GUI.clGetBitmap(strPath + "AboveRightReleased" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnAboveRightPushed = GUI.clGetBitmap(strPath + "AboveRightPushed" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnAboveRightLocked = GUI.clGetBitmap(strPath + "AboveRightLocked" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnBelowLeftReleased = GUI.clGetBitmap(strPath + "BelowLeftReleased" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnBelowLeftPushed = GUI.clGetBitmap(strPath + "BelowLeftPushed" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnBelowLeftLocked = GUI.clGetBitmap(strPath + "BelowLeftLocked" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnBelowMiddleReleased = GUI.clGetBitmap(strPath + "BelowMiddleReleased" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnBelowMiddlePushed = GUI.clGetBitmap(strPath + "BelowMiddlePushed" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnBelowMiddleLocked = GUI.clGetBitmap(strPath + "BelowMiddleLocked" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnBelowRightReleased = GUI.clGetBitmap(strPath + "BelowRightReleased" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnBelowRightPushed = GUI.clGetBitmap(strPath + "BelowRightPushed" + GUI.strSystemBitmapsFileExtension);
      this.m_clBmpBtnBelowRightLocked = GUI.clGetBitmap(strPath + "BelowRightLocked" + GUI.strSystemBitmapsFileExtension);
    }

    /// <summary>
    /// Shows the navigation bar and lets the browser display the given URL.
    /// </summary>
    /// <param name="strUrl">URL to display</param>
    public void Show(string strUrl)
    {
      // Stops the standby timer while the browser is visible; Close resets it. The background and
      // bar are shown before navigating, and the browser window is revealed only after the
      // Navigate reply has been read.
      try
      {
        Program.StopStandByTimer();
        this.m_clBrowserBackground.Show();
        base.Show();
        this.m_clBrowserInterface.Navigate(m_cbWindowID, strUrl);
        this.CheckBrowserResponse();
        this.m_clBrowserInterface.WindowShow(m_cbWindowID);
        this.CheckBrowserResponse();
      }
      catch (Exception ex)
      {
        Exception clInnerException;
        // On failure the page is hidden again through the close-button path. An invalid URL is
        // reported with the requested strUrl; other errors are logged.
        this.m_clBtnClose_Click(null, null);
        if (UserExceptions.UserException.boTryGetInnerException(ex, typeof(BrowserInterfacing.Exceptions.BrowserInterfaceUriFormatException), out clInnerException))
        {
          Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidUrl + " " + strUrl, MessageBoxButtons.OK);
        }
        else
        {
          Program.ViewAndLogException(ex);
        }
      }
    }

    /// <summary>
    /// Waits a fixed 100 ms, then reads one reply, so each command is paired with its reply. The
    /// reply text is discarded, and anything thrown by strReceiveResponse reaches the caller's
    /// catch block.
    /// </summary>
    private void CheckBrowserResponse()
    {
      Thread.Sleep(100);
      this.m_clBrowserInterface.strReceiveResponse();
    }
  }
}

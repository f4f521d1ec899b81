/*
 * Shows a preview of a panel image inside this MDI container window, driven by a host window whose
 * handle it gets at construction. The host controls it with application messages handled in
 * WndProc: set the language, load a new image version, go to a page or element, or refresh. It
 * reports back with PostMessage when a button or page is selected and when it closes.
 * ReloadImageData must run before RefreshPreview can find pages, because both work on static state
 * in GUI.GUI and GUI.Program. The "on top" flag and the window position are kept in a per-user
 * registry key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;
using FileHandling.Logging;
using Configuration;
using BusinessLogic;
using UserExceptions;

using GUI;

namespace PreviewWindow
{
    public partial class PreviewWnd : Form
    {
        #region DllImport

        /// <summary>
        /// PostMessage queues the message on the target window's thread and returns without
        /// waiting, so the host handles each notification later and no reply reaches this window.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        #endregion

        #region Registry Access

        /// <summary>
        /// Opened under HKEY_CURRENT_USER in the constructor; every value under it is written as a
        /// DWORD.
        /// </summary>
        private const string m_cstrRegistryKeyPreview = @"Software\Ixlavik AG\TouchPanel2\1.1\Preview";
        private const string m_cstrRegistryValueOnTop = "OnTop";
        private const string m_cstrRegistryValueTop = "Top";
        private const string m_cstrRegistryValueLeft = "Left";
        /// <summary>
        /// Static and shared by all instances: each constructor replaces it, and the static
        /// SaveOnTopFlag writes through whichever key was opened last.
        /// </summary>
        private static RegistryKey m_clRegistryKeyPreview;

        #endregion

        #region WndProc
        private const int WM_CLOSE = 0x0010;
        private const int WM_APP = 0x8000;

        /// <summary>
        /// Host and preview must agree on these numbers, all taken from the WM_APP range; PWM_QUERY
        /// to PWM_REFRESH are received here, while PWM_SELECTIONCHANGED and PWM_CLOSED are posted
        /// to the host.
        /// </summary>
        private const int PWM_QUERY = WM_APP;
        private const int PWM_SETLANG = WM_APP + 1;
        private const int PWM_NEWIMAGE = WM_APP + 2;
        private const int PWM_GOTO = WM_APP + 3;
        private const int PWM_REFRESH = WM_APP + 4;
        private const int PWM_SELECTIONCHANGED = WM_APP + 10;
        private const int PWM_CLOSED = WM_APP + 11;
        #endregion

        /// <summary>
        /// IntPtr.Zero means the window runs without a host: then no messages are posted, and
        /// activating the window shows the start page.
        /// </summary>
        private IntPtr m_hWndCaller;
        private string m_strBaseDir;
        private static Config m_clConfiguration;
        private bool boSetWindowPosition;
        
        /// <summary>
        /// Names the image subdirectory under m_strBaseDir; 0 makes ImageDirectory null, so
        /// ReloadImageData then does nothing.
        /// </summary>
        private uint m_dwImageVersion;
        private UInt16 m_wLanguage;
        /// <summary>
        /// Stays 0xFFFF until a PWM_GOTO arrives; m_swElement -1 means a whole page is meant, with
        /// no element.
        /// </summary>
        private UInt16 m_wPageID;
        Int16 m_swElement;

        public PreviewWnd(IntPtr hWndCaller, string strBaseDir)
        {
            InitializeComponent();
 
            m_hWndCaller = hWndCaller;
            m_strBaseDir = strBaseDir;
            m_dwImageVersion = 1;
            m_wLanguage = 0;
            m_wPageID = 0xFFFF;
            m_swElement = -1;

            // CreateSubKey opens the key if it exists and creates it otherwise, so the reads below
            // always have a key to work on.
            m_clRegistryKeyPreview = Registry.CurrentUser.CreateSubKey(
                m_cstrRegistryKeyPreview, RegistryKeyPermissionCheck.ReadWriteSubTree);
            GetRegistrySettings();
            // Makes the first RefreshPreview read and apply the stored settings once more.
            boSetWindowPosition = true;

            // These are static events, so this window handles pushes from buttons on every page
            // built by GUI.GUI.Build.
            GUIButton.PushedEvent += new GUIButton.PushedDelegate(this.GUIButton_PushedEvent);
            GUISystemButton.PushedEvent += new GUISystemButton.PushedDelegate(this.GUISystemButton_PushedEvent);
            GUIShortcutButton.PushedEvent += new GUIShortcutButton.ShortcutButtonPushedDelegate(this.GUIShortcutButton_PushedEvent);

        }

        private void GetRegistrySettings()
        {
            object objDefault = new object();
            objDefault = 0;
            // A missing value falls back to 0 (not on top); a stored value must be a DWORD,
            // because it is unboxed to int.
            TopMost = (((int)m_clRegistryKeyPreview.GetValue(m_cstrRegistryValueOnTop, objDefault) > 0) ? true : false);

            this.onTopToolStripMenuItem.Checked = TopMost;

            int iTop = (int)m_clRegistryKeyPreview.GetValue(m_cstrRegistryValueTop, objDefault);
            int iLeft = (int)m_clRegistryKeyPreview.GetValue(m_cstrRegistryValueLeft, objDefault);

            // When neither value is stored, the window is placed at 0,0.
            SetDesktopLocation(iLeft, iTop);
        }

        private void GUISystemButton_PushedEvent(GUI.BasePage clDestinationPage)
        {
            if (clDestinationPage != null)
            {
                // The Tag of a built page holds its configuration Page; element -1 tells the host
                // that the whole page was selected.
                Page clPagePopUp = (Page) clDestinationPage.Tag;

                PostMessage(m_hWndCaller, PWM_SELECTIONCHANGED, clPagePopUp.wPageID, -1);
            }
        }

        private void GUIShortcutButton_PushedEvent(GUI.BaseForm clDestinationPage)
        {
            if (clDestinationPage != null)
            {
                Page clPagePopUp = (Page)clDestinationPage.Tag;

                PostMessage(m_hWndCaller, PWM_SELECTIONCHANGED, clPagePopUp.wPageID, -1);
            }
        }

        private void GUIButton_PushedEvent(GUIInteractionUnit clGUIInteractionUnit, MouseEventArgs clMouseEventArgs)
        {
            GUIButton guiButton = (GUIButton)clGUIInteractionUnit;
            // Only buttons whose parent is exactly a GUIPage report here; all other buttons are
            // ignored. The on state is toggled first, so the preview shows the push, and then the
            // page and element are posted.
            if (guiButton.Parent.GetType() == typeof(GUIPage))
            {
                GUIPage clGUIPage = (GUIPage)guiButton.Parent;
                Page clPage = (Page)clGUIPage.Tag;

                guiButton.boOn = !guiButton.boOn;

                PostMessage(m_hWndCaller, PWM_SELECTIONCHANGED, clPage.wPageID, guiButton.wElementID);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The host cannot look this window up across the processes: it is told its handle.
            if (m_hWndCaller != IntPtr.Zero)
            {
                PostMessage(m_hWndCaller, PWM_QUERY, (int)Handle, 0);
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case(PWM_QUERY):
                    // A sender that uses SendMessage gets 1 back as long as this window exists.
                    m.Result = (IntPtr)1;
                    break;
                case (PWM_SETLANG):
                    // wParam carries the language id; a nonzero lParam asks for a refresh
                    // afterwards.
                    m_wLanguage = (UInt16)((int)m.WParam);
                    // As on the panel, a known language is stored in the image's general settings
                    // and the image is read again, so the texts come in that language.
                    if ((m_clConfiguration != null) && (GUI.GUI.clGeneralSettings.wLanguageID != m_wLanguage) &&
                        (m_clConfiguration.strGetLanguageName(m_wLanguage) != null))
                    {
                        GUI.GUI.clGeneralSettings.wLanguageID = m_wLanguage;
                        // Writing first stores the new language in the configuration files, so the
                        // Read inside ReloadImageData loads it; otherwise the reload would bring
                        // back the old language.
                        m_clConfiguration.Write();
                        ReloadImageData(ImageDirectory);
                    }
                    if ((int)m.LParam != 0)
                    {
                        RefreshPreview();
                    }
                    break;
                case (PWM_NEWIMAGE):
                    // For example, wParam 3 loads the image from the subdirectory "3" of the base
                    // directory, while 0 makes ImageDirectory null and loads nothing.
                    m_dwImageVersion = (uint)((int)m.WParam);
                    ReloadImageData(ImageDirectory);

                    if ((int)m.LParam != 0)
                    {
                        RefreshPreview();
                    }
                    break;
                case (PWM_GOTO):
                    // wParam is cut to 16 bits as the page id and lParam to 16 signed bits as the
                    // element, where -1 means the page only.
                    m_wPageID = (UInt16)(int)m.WParam;
                    m_swElement = (Int16)(int)m.LParam;

                    RefreshPreview();
                    break;
                case (PWM_REFRESH):
                    RefreshPreview();
                    break;
                default:
                    // Every other message, including WM_CLOSE, gets the default Form handling.
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Constructor needed for serialization in .NET WinForms designer only.
        /// </summary>
        PreviewWnd()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool boDisposing)
        {
            if (boDisposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(boDisposing);
        }

        public string ImageDirectory
        {
            get
            {
                if (m_dwImageVersion == 0)
                {
                    return null;
                }

                // With a base directory "base" and version 2, the result is "base\2".
                return Path.Combine(m_strBaseDir, m_dwImageVersion.ToString());
            }
        }

        public void ReloadImageData(string strDirectory)
        {
            // A null or empty directory leaves the previous configuration and pages in place.
            if (!string.IsNullOrEmpty(strDirectory))
            {
                // Hide all MDI child forms to ensure that they get reloaded.
                foreach (Form child in GUI.Program.clMdiParent.MdiChildren)
                {
                    child.Hide();
                }

                // if there is a new directory (and a new config version), load it anew
                m_clConfiguration = new Config(strDirectory, strDirectory, LogLevel.Error);
                m_clConfiguration.Read();
                GUI.Program.clConfiguration = m_clConfiguration;

                GeneralSettings generalSettings = null;
                // Searches the interaction units of every page; if there are several
                // GeneralSettings, the last one found wins.
                foreach (Page clPage in m_clConfiguration.clPages)
                {
                    foreach (InteractionUnit clUnit in clPage.clInteractionUnits)
                    {
                        if (clUnit.GetType() == typeof(GeneralSettings))
                        {
                            generalSettings = (GeneralSettings)clUnit;
                        }
                    }
                }
                if (generalSettings == null)
                {
                    // Thrown after m_clConfiguration and Program.clConfiguration have been
                    // replaced, but before the orientation or the GUI pages are touched.
                    throw new GUIException("Unexpected Exception in Program.StartApplication: GeneralSettings not found!");
                }

                SetOrientation(generalSettings.enOrientation);

                // The constructed object is not kept; Build then creates the page forms from the
                // configuration and returns the start page.
                new GUI.GUI(strDirectory);
                GUI.Program.clStartPage = GUI.GUI.Build(m_clConfiguration);
            }
        }

        public static void SetOrientation(Configuration.Orientation enOrientation)
        {
            // Set global orientation variable
            if ((enOrientation == Configuration.Orientation.Twelve) || (enOrientation == Configuration.Orientation.Six))
            {
                GUI.GUI.enDisplayOrientation = DisplayOrientation.Landscape;
                GUI.Program.clMdiParent.ClientSize = new Size(804, 508);
            }
            else
            {
                GUI.GUI.enDisplayOrientation = DisplayOrientation.Portrait;
                GUI.Program.clMdiParent.ClientSize = new Size(484, 828);
            }
        }

        public void RefreshPreview()
        {
            bool boDestinationFound = false;
            if (boSetWindowPosition)
            {
                GetRegistrySettings();
                boSetWindowPosition = false;
            }

            BaseForm clGUIDestinationPage = null;

            // If no page with this id has been built, for example 0xFFFF before any PWM_GOTO, only
            // the start page is shown.
            if (GUI.GUI.clGUIPages.TryGetValue((int)m_wPageID, out clGUIDestinationPage))
            {
                BaseForm clGUIDestinationSubPage = clGUIDestinationPage;

                if (m_swElement != -1)
                {
                    // Walks the chain of sub-pages looking for a control with the wanted element
                    // id. The last sub-page is not searched, and when no earlier sub-page holds
                    // the element, the loop stops on the last sub-page, which is then shown.
                    while (clGUIDestinationSubPage.clNextSubPage != null)
                    {
                        foreach (Control clControl in clGUIDestinationSubPage.Controls)
                        {
                            // IsSubclassOf is false for GUIInteractionUnit itself, so only derived
                            // controls are checked.
                            if (clControl.GetType().IsSubclassOf(typeof(GUIInteractionUnit)))
                            {
                                GUIInteractionUnit clGUIInteractionUnit = (GUIInteractionUnit)clControl;
                                if (clGUIInteractionUnit.wElementID == m_swElement)
                                {
                                    boDestinationFound = true;
                                    break;
                                }
                            }
                        }
                        if (boDestinationFound)
                        {
                            break;
                        }
                        else
                        {
                            clGUIDestinationSubPage = clGUIDestinationSubPage.clNextSubPage;
                        }
                    }//end while
                }
                else
                {
                    // With no element given, if the active child page belongs to the wanted page
                    // (its first sub-page is the destination), that active sub-page stays shown
                    // instead of going back to the first one.
                    if ((this.ActiveMdiChild != null) && 
                        (this.ActiveMdiChild.GetType() == typeof(GUI.GUIPage)))
                    {
                        GUIPage clGUIActivePage = (GUIPage)this.ActiveMdiChild;
                        if (clGUIActivePage.clFirstSubPage == clGUIDestinationPage)
                        {
                            clGUIDestinationSubPage = (BaseForm)clGUIActivePage;
                        }
                    }
                }

                clGUIDestinationSubPage.Show();
                clGUIDestinationSubPage.BringToFront();
            }
        
            // The start page is shown after the destination page whenever it exists.
            if (GUI.Program.clStartPage != null)
            {
                GUI.Program.clStartPage.Show();
            }
        }

        private void OnSelectionChanged(UInt16 wPageID, Int16 swElement)
        {
            if (m_hWndCaller != IntPtr.Zero)
            {
                PostMessage(m_hWndCaller, PWM_SELECTIONCHANGED, wPageID, swElement);
            }
        }

        private void PreviewWnd_FormClosed(object sender, FormClosedEventArgs e)
        {

            // The position is saved on every close, before the host is told with PWM_CLOSED.
            SaveWindowPosition();
            if (m_hWndCaller != IntPtr.Zero)
            {
                PostMessage(m_hWndCaller, PWM_CLOSED, 0, 0);
            }
        }

        public static void SaveOnTopFlag(bool boOnTop)
        {
            // Stored as DWORD 1 or 0, which GetRegistrySettings reads back as on or off.
            uint dwOnTop = Convert.ToUInt32(boOnTop);
            m_clRegistryKeyPreview.SetValue(m_cstrRegistryValueOnTop, dwOnTop, RegistryValueKind.DWord);
        }

        private void SaveWindowPosition()
        {
            // A minimized window lies off screen: the position of its normal state is saved instead.
            Rectangle clBounds = (WindowState == FormWindowState.Minimized) ? RestoreBounds : Bounds;
            m_clRegistryKeyPreview.SetValue(m_cstrRegistryValueTop, clBounds.Top, RegistryValueKind.DWord);
            m_clRegistryKeyPreview.SetValue(m_cstrRegistryValueLeft, clBounds.Left, RegistryValueKind.DWord);
        }

        private void onTopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The designer does not toggle this item on click, so it is done here before the
            // setting is applied and saved.
            onTopToolStripMenuItem.Checked = !onTopToolStripMenuItem.Checked;

            TopMost = onTopToolStripMenuItem.Checked;
            SaveOnTopFlag(onTopToolStripMenuItem.Checked);

        }

        private void PreviewWnd_Activated(object sender, EventArgs e)
        {
            // Without a host, activating the window shows the start page; this relies on
            // Program.clStartPage having been built.
            if ((int) m_hWndCaller == 0)
            {        
                GUI.Program.clStartPage.Show();
            }
        }
    }
}

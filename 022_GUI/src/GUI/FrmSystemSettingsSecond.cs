/*
 * Shows the second system settings page: a grid of shortcut buttons. Some open message boxes with
 * service contact, version or network details. Others open the script execution or system state
 * forms, or call the watchdog to restart the application or reboot the device. The constructor
 * links the page to the page passed in, and the handlers cast that page to FrmSystemSettingsFirst
 * and ask it to close its open forms before showing anything new. Forms opened here are kept in
 * two fields so DisposeAllOpenForms can close them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;



using GUIControls;
using FileHandling.Logging;
using DeviceSettings;

using static GUI.GUI;

namespace GUI
{
    /// <summary>
    /// System settings page 2.
    /// </summary>
    public class FrmSystemSettingsSecond : BasePage
    {
        private System.ComponentModel.IContainer components;

        #region --- Delegate definitions ---
        private delegate void OperationCompletedInvokation();
        private delegate void SetLearnModeInvokation(bool boLearnModeOn);
        private delegate void UpdateProgressBarInvokation(byte bProgress);
        #endregion


        /// <summary>
        /// System state form opened by the system info button; null when this page holds none.
        /// </summary>
        FrmSystemState          m_clFrmSystemState  = null;
        /// <summary>
        /// Script execution form, created only after the user confirms the warning.
        /// </summary>
        private FrmScriptExecute   m_clFrmScriptExecute    = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FrmSystemSettingsSecond
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 480);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmSystemSettingsSecond";
            this.Text = "System Settings";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Creates system settings page 2
        /// </summary>
        /// <param name="clPreviousPage">Points to the parent page (screen)</param>
        public FrmSystemSettingsSecond(BaseForm clPreviousPage): base( false, 0xFFFF)
        {
            try
            {
                InitializeComponent();
                
                this.Width = GUI.cwScreenWidth;
                this.Height = GUI.cwScreenHeight;

                m_awFunctionPosY = GUI.TwelveElements.cawFunctionPosY;

                // Every handler below casts clFirstSubPage to FrmSystemSettingsFirst, so the
                // caller must pass that type or those casts throw InvalidCastException.
                clFirstSubPage = clPreviousPage;
                // Marks this page as sub page 2; both the first and the previous sub page point to
                // the page passed in.
                wSubPageNr = 2;
                clPreviousSubPage = clPreviousPage;

                //Lock-Page-Def
                this.Tag = new Configuration.Page {enParamDesc = Configuration.ParamDesc.PageInternal};

                this.Text = GUI.clGeneralSettings.strCaptionSystemButton;

                // The navigation buttons are created before the main bar controls.
                GenerateNavigationButtons();
                GenerateMainBarControls();
                                
            }
            catch ( Exception ex )
            {
                // Any construction failure is wrapped in a GUIException, with the original kept as
                // the inner exception.
                throw new GUIException("Could not instance the page SystemSettingsSecond!", ex);
            }
        }
        
        #region --- private Methods ---

        /// <summary>
        /// Generates the navigation buttons for the menu bar.
        /// </summary>
        private void GenerateNavigationButtons()
        {
            // Connect method does not work with this page, because GUIShortcutButtons were
            // used instead of Interaction Units (Buttons). -> Invalid cast exception
            // Methods have to be connected via CreateInteractionUnit method.

            // create interaction template to initialize button  
            Configuration.TButton clButtonTemplate = new Configuration.TButton
            {
                enParamDesc = Configuration.ParamDesc.Button,
                boVisible = true,
                enFunction = Configuration.ButtonFunction.Generic
            };
    // One template object is reused for every button; only strCaption changes before each
    // CreateInteractionUnit call.
    GUIShortcutButton shortcutButtonReboot;
    GUIShortcutButton shortcutButtonRestart;
    // Both orientations place the first five buttons at the same positions; only reboot and
    // restart move, to (2,0) and (2,1) in landscape and to (0,4) and (1,4) in portrait.
    if (enDisplayOrientation == DisplayOrientation.Landscape)  
    {
        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionServiceButton;
        // The cast throws InvalidCastException if CreateInteractionUnit returns something other
        // than a GUIShortcutButton for this template.
        GUIShortcutButton shortcutButtonService = (GUIShortcutButton)CreateInteractionUnit(0, 0, clButtonTemplate, false);
        shortcutButtonService.Click += clServiceBtn_Click;

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionExecuteScriptFileButton;
        GUIShortcutButton shortcutButtonScript = (GUIShortcutButton)CreateInteractionUnit(0, 2, clButtonTemplate, false);
        shortcutButtonScript.Click += clScriptBtn_Click;

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionButtonVersions;
        GUIShortcutButton shortcutButtonVersions = (GUIShortcutButton)CreateInteractionUnit(1, 0, clButtonTemplate, false);
        shortcutButtonVersions.Click += clVersionsBtn_Click;

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionSystemInfoButton;
        GUIShortcutButton shortcutButtonInfo = (GUIShortcutButton)CreateInteractionUnit(1, 1, clButtonTemplate, false);
        shortcutButtonInfo.Click += clSystemStateBtn_Click;

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionNetworkButton;
        GUIShortcutButton btnNetwork = (GUIShortcutButton)CreateInteractionUnit(1, 2, clButtonTemplate, false);
        btnNetwork.Click += clNetworkBtn_Click;

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionButtonRebootDevice;
        shortcutButtonReboot = (GUIShortcutButton)CreateInteractionUnit(2, 0, clButtonTemplate, false);

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionButtonRestartApplication;
        shortcutButtonRestart = (GUIShortcutButton)CreateInteractionUnit(2, 1, clButtonTemplate, false);
    }
    else // portrait
    {
        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionServiceButton;
        GUIShortcutButton shortcutButtonService = (GUIShortcutButton)CreateInteractionUnit(0, 0, clButtonTemplate, false);
        shortcutButtonService.Click += clServiceBtn_Click;

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionExecuteScriptFileButton;
        GUIShortcutButton shortcutButtonScript = (GUIShortcutButton)CreateInteractionUnit(0, 2, clButtonTemplate, false);
        shortcutButtonScript.Click += clScriptBtn_Click;

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionButtonVersions;
        GUIShortcutButton shortcutButtonVersions = (GUIShortcutButton)CreateInteractionUnit(1, 0, clButtonTemplate, false);
        shortcutButtonVersions.Click += clVersionsBtn_Click;

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionSystemInfoButton;
        GUIShortcutButton shortcutButtonInfo = (GUIShortcutButton)CreateInteractionUnit(1, 1, clButtonTemplate, false);
        shortcutButtonInfo.Click += clSystemStateBtn_Click;

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionNetworkButton;
        GUIShortcutButton btnNetwork = (GUIShortcutButton)CreateInteractionUnit(1, 2, clButtonTemplate, false);
        btnNetwork.Click += clNetworkBtn_Click;

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionButtonRebootDevice;
        shortcutButtonReboot = (GUIShortcutButton)CreateInteractionUnit(0, 4, clButtonTemplate, false);

        clButtonTemplate.strCaption = GUI.clGeneralSettings.strCaptionButtonRestartApplication;
        shortcutButtonRestart = (GUIShortcutButton)CreateInteractionUnit(1, 4, clButtonTemplate, false);
    }
    // Wired once after the branch because only the restart buttons' positions depend on
    // orientation.
    shortcutButtonReboot.Click += clDeviceRestart_Click;
    shortcutButtonRestart.Click += clAppRestart_Click;

 

}

        private void clVersionsBtn_Click(object sender, System.EventArgs e)
        {
            // Closes the forms opened from the first page before the message box is shown.
            FrmSystemSettingsFirst win = (FrmSystemSettingsFirst)(this.clFirstSubPage);
            win.DisposeAllOpenForms();

            string      strFWVersion;
            string      strConfigurationVersion;
            string      strAppVersion;
            byte        cbFirmwareVersion;
            byte        cbFirmwareMajorVersionNumber;
            byte        cbFirmwareMinorVersionNumber;
            string      strFile;
            FileInfo    fileInfo;
            string      strDateFWDll;
            string      strDateOS;
            string      strVersionMessage;

            // The high byte is the major number and the low byte the minor number; for example,
            // 0x0203 gives 2.3.
            strConfigurationVersion = (Configuration.Config.cwExpectedConfigurationVersion >> 8).ToString()
                + "." + (Configuration.Config.cwExpectedConfigurationVersion & 0xFF).ToString();

            Assembly assembly = Assembly.GetExecutingAssembly();
            // Assembly version in its four-part form.
            strAppVersion = assembly.GetName().Version.ToString();

            cbFirmwareVersion = Program.clBcuInterface.bGetBcuVersion();
            // The high nibble is the major number and the low nibble the minor number; for
            // example, 0x25 gives 2.5.
            cbFirmwareMajorVersionNumber = (byte)(cbFirmwareVersion >> 4);
            cbFirmwareMinorVersionNumber = (byte)(cbFirmwareVersion & 0x0F);
            strFWVersion = cbFirmwareMajorVersionNumber.ToString() + "." + cbFirmwareMinorVersionNumber.ToString();

            // The last write time of this fixed file is what appears under the .NET CF label.
            strFile = @"\Windows\GAC_mscorlib_v2_0_0_0_cneutral_1.dll";

            fileInfo = new FileInfo(strFile);
            DateTime date = fileInfo.LastWriteTime;
            strDateFWDll = date.ToShortDateString();

            // The OS build date text comes from OSVersion.
            strDateOS = OSVersion.strGetBuildDate();
            strVersionMessage = clGeneralSettings.strCaptionConfigurationVersion + ": "
                + strConfigurationVersion + "\r\n"
                + clGeneralSettings.strCaptionApplicationVersion + ": "
                + strAppVersion + "\r\n"
                + clGeneralSettings.strCaptionFirmwareBauVersion + ": "
                + strFWVersion + "\r\n"
                + ".NET CF: " + strDateFWDll + "\r\nOS: " + strDateOS;

            // All five entries are shown in one message box, one per line, with only an OK button.
            Touch2MessageBox.Show(strVersionMessage, MessageBoxButtons.OK, false);
        }

        private void clAppRestart_Click(object sender, System.EventArgs e)
        {
            // The same watchdog call that the date/time page makes after a time-zone change, with
            // boRebootDevice false.
            Program.WatchdogForce(boRebootDevice: false);
        }

        private void clDeviceRestart_Click(object sender, System.EventArgs e)
        {
            // boRebootDevice is true, as on the date/time page's reboot path.
            Program.WatchdogForce(boRebootDevice: true);
        }

        private void clNetworkBtn_Click(object sender, System.EventArgs e)
        {
            //Disposes all opened sub forms
            FrmSystemSettingsFirst win = (FrmSystemSettingsFirst)(this.clFirstSubPage);
            win.DisposeAllOpenForms();
                        
            string strLocalIP;
            string strSubnetMask;
            string strDefaultGateway;
            string strMacAddress;
            // All four values come back as out parameters and are joined one per line below.
            Internet.ReadNetworkSettings(out strLocalIP, out strSubnetMask, out strDefaultGateway, out strMacAddress);

            string strNetworkValues;
            strNetworkValues = clGeneralSettings.strCaptionIpAddressField + ": " + strLocalIP + "\r\n"
                              + clGeneralSettings.strCaptionSubnetMaskField + ": " + strSubnetMask + "\r\n"
                              + clGeneralSettings.strCaptionStandardGatewayField + ": " + strDefaultGateway + "\r\n"
                              + clGeneralSettings.strCaptionMacAddressField + ": " + strMacAddress;

            Touch2MessageBox.Show(strNetworkValues, MessageBoxButtons.OK, false);
        }

        private void clServiceBtn_Click(object sender, System.EventArgs e)
        {
            //Disposes all opened sub forms
            FrmSystemSettingsFirst win = (FrmSystemSettingsFirst)(this.clFirstSubPage);
            win.DisposeAllOpenForms();
                        
            // Contact fields from the general settings, one per line.
            string text = clGeneralSettings.strCompany + "\r\n"
                + clGeneralSettings.strAddress1 + "\r\n"
                + clGeneralSettings.strAddress2 + "\r\n"
                + clGeneralSettings.strAddress3 + "\r\n"
                + clGeneralSettings.strPhone + "\r\n"
                + clGeneralSettings.strHomepage;

            Touch2MessageBox.Show(text, MessageBoxButtons.OK, false);
        }

        /// <summary>
        /// Click eventhandler for button EXECUTE SCRIPT FILE.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clScriptBtn_Click(object sender, System.EventArgs e)
        {
            // A password is required if either system-wide or script-file protection is on.
            bool boPassword = clGeneralSettings.boPasswordProtectionSystemAll || clGeneralSettings.boPasswordProtectionScriptFile;
            ushort wUserId;
            DialogResult clDialogResult = Touch2MessageBox.Show(clGeneralSettings.strTextWarningScriptExecute, MessageBoxButtons.YesNo);

            if (clDialogResult == DialogResult.Yes)
            {
                // System-wide protection takes precedence, so its user id is used whenever it is
                // set, even if script-file protection is also set.
                if (GUI.clGeneralSettings.boPasswordProtectionSystemAll)
                {
                    wUserId = clGeneralSettings.wPasswordUserSystemAll;
                }
                else
                {
                    wUserId = clGeneralSettings.wPasswordUserScriptFile;
                }
                FrmSystemSettingsFirst frmSSF = (FrmSystemSettingsFirst)(this.clFirstSubPage);
                frmSSF.DisposeAllOpenForms();
                m_clFrmScriptExecute = new FrmScriptExecute(boPassword, wUserId);
                // The form is created before the password check; if the check fails, it is not
                // shown but stays in m_clFrmScriptExecute, where DisposeAllOpenForms closes it
                // later.
                if (GUI.boCheckPassword(m_clFrmScriptExecute ))
                { m_clFrmScriptExecute.Show(); }
            }
        }

        /// <summary>
        /// Click eventhandler for button SYSTEM STATE.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clSystemStateBtn_Click(object sender, System.EventArgs e)
        {
            // A fresh page descriptor marked PageInternal is passed to the system state form.
            Configuration.Page clConfigurationPage = new Configuration.Page();
            clConfigurationPage.enParamDesc = Configuration.ParamDesc.PageInternal;
            FrmSystemSettingsFirst win = (FrmSystemSettingsFirst)(this.clFirstSubPage);

            //Disposes all opened sub forms
            win.DisposeAllOpenForms();

            m_clFrmSystemState = new FrmSystemState(clConfigurationPage);
            // Opened with Show, so this handler returns without waiting for the form to close.
            m_clFrmSystemState.Show();
        }//private void clSystemStateBtn_Click(object sender, System.EventArgs e)

        /// <summary>
        /// Disposes all form which are opended by this form.
        /// </summary>
        public void DisposeAllOpenForms()
        {

            //Dispose form of a sub page (if open)
            if (m_clFrmSystemState != null)
            {
                // Each form is closed and its field cleared, so a repeated call does nothing.
                m_clFrmSystemState.Close();
                m_clFrmSystemState = null;
            }

            // Dispose Script Form, if open
            if (m_clFrmScriptExecute != null)
            {
                m_clFrmScriptExecute.Close();
                m_clFrmScriptExecute = null;
            }
        }

        #endregion
    }
}

/*
 * Serves as the first of two sub-pages in the system settings area. It arranges a grid of eight
 * navigation buttons whose positions depend on display orientation. Each handler closes any child
 * forms open from either sub-page before acting. Password-guarded handlers pick the system-wide
 * password when that protection is on and the area's own password otherwise. They build the target
 * form and show it only if GUI.boCheckPassword accepts it. The five form fields are the state
 * shared between the handlers and DisposeAllOpenForms.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml.XPath;
using Configuration;

using static GUI.GUI;

namespace GUI
{
	/// <summary>
	/// Passes false and ushort.MaxValue to the base page, so this page itself is built without
	/// password protection arguments of its own.
	/// </summary>
	public class FrmSystemSettingsFirst : BasePage
	{
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Each of these fields holds the child form last opened from this page, or null;
        /// DisposeAllOpenForms closes and clears them, so a handler never leaves an older form of
        /// the same kind open.
        /// </summary>
        FrmCommissioning m_clFrmCommissioning;
        FrmDataExchange m_clFrmDataExchange;
        FrmDateTime m_clFrmDateTime;
        FrmDisplaySettings m_clFrmDisplaySettings;
        FrmSignaling m_clFrmSignaling;

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // Child components are released only on an explicit Dispose, not from a finalizer; the
            // base class is disposed in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 480);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmSystemSettingsFirst";
            this.Text = "System Settings";
            this.ResumeLayout(false);
		}
		#endregion

        #region - * Method: public SystemSettingsFirst(void)
        /// <summary>
        /// Constructor and initialization for the form
        /// </summary>
        public FrmSystemSettingsFirst():base(false, ushort.MaxValue)
        {
            // Any failure during setup is rethrown as a GUIException carrying the original
            // exception as its inner exception, so callers see one exception type.
            try
            {
                InitializeComponent();

                // The runtime screen size from GUI replaces the fixed 800 by 480 client size set
                // in InitializeComponent.
                this.Width = GUI.cwScreenWidth;
                this.Height = GUI.cwScreenHeight;

                // Button row positions come from the twelve-element layout table, which
                // CreateInteractionUnit is expected to use when placing buttons.
                m_awFunctionPosY = TwelveElements.cawFunctionPosY;

                // Paging setup: this page is registered as the first of two sub-pages, and the
                // second page is created with a back reference to this one.
                clFirstSubPage = this;
                sdwNrOfSubPages = 2;

                wSubPageNr = 1;
                // DisposeAllOpenForms casts this field to FrmSystemSettingsSecond, so it must keep
                // holding that type.
                clNextSubPage = new FrmSystemSettingsSecond(this);

                // The Tag carries a Page descriptor marked PageInternal.
                Page clPage = new Page();
                clPage.enParamDesc = ParamDesc.PageInternal;
                this.Tag = clPage;

                this.Text = GUI.clGeneralSettings.strCaptionSystemButton;

                // Buttons are generated only after the paging fields are set.
                GenerateNavigationButtons();
                GenerateMainBarControls();
            }
            catch (Exception clException)
            {
                throw new GUIException("Could not instance the page SystemSettingsFirst!",
                    clException);
            }
        }
        #endregion

        #region - * Method: private void GenerateNavigationButtons(void)
        /// <summary>
        /// Places the same eight buttons in both orientations; only the grid coordinates differ,
        /// and each button is wired to its own click handler.
        /// </summary>
        private void GenerateNavigationButtons()
        {
            // One TButton descriptor is reused for all eight buttons; only strCaption changes
            // between the CreateInteractionUnit calls, so the other settings are shared by every
            // button.
            TButton clButton = new TButton();
            clButton.enParamDesc = ParamDesc.Button;
            clButton.boVisible = true;
            clButton.enFunction = ButtonFunction.Navigation;

            // In landscape the first coordinate groups the buttons into three sets: 0 and 1 hold
            // two buttons each at second coordinate 0 and 2, and 2 holds four buttons at 0 to 3.
            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                clButton.strCaption = GUI.clGeneralSettings.strCaptionCommissioningButton;
                GUIShortcutButton clCommissioningBtn = (GUIShortcutButton)CreateInteractionUnit(0, 0, clButton, false);
                clCommissioningBtn.Click += new System.EventHandler(clCommissioningBtn_Click);

                clButton.strCaption = GUI.clGeneralSettings.strCaptionDataExchangeButton;
                GUIShortcutButton clDataExchangeBtn = (GUIShortcutButton)CreateInteractionUnit(0, 2, clButton, false);
                clDataExchangeBtn.Click += new System.EventHandler(clDataExchangeBtn_Click);


                clButton.strCaption = GUI.clGeneralSettings.strCaptionCleaningButton;
                GUIShortcutButton clCleaningBtn = (GUIShortcutButton)CreateInteractionUnit(1, 0, clButton, false);
                clCleaningBtn.Click += new System.EventHandler(clCleaningBtn_Click);

                clButton.strCaption = GUI.clGeneralSettings.strCaptionStandByButton;
                GUIShortcutButton clStandByBtn = (GUIShortcutButton)CreateInteractionUnit(1, 2, clButton, false);
                clStandByBtn.Click += new System.EventHandler(clStandByBtn_Click);


                clButton.strCaption = GUI.clGeneralSettings.strCaptionDisplayButton;
                GUIShortcutButton clDisplaySettingsBtn = (GUIShortcutButton)CreateInteractionUnit(2, 0, clButton, false);
                clDisplaySettingsBtn.Click += new System.EventHandler(clDisplaySettingsBtn_Click);

                clButton.strCaption = GUI.clGeneralSettings.strCaptionCalibrationButton;
                GUIShortcutButton clCalibrationBtn = (GUIShortcutButton)CreateInteractionUnit(2, 1, clButton, false);
                clCalibrationBtn.Click += new System.EventHandler(clCalibrationBtn_Click);

                clButton.strCaption = GUI.clGeneralSettings.strCaptionSignalizationButton;
                GUIShortcutButton clSignalizationBtn = (GUIShortcutButton)CreateInteractionUnit(2, 2, clButton, false);
                clSignalizationBtn.Click += new System.EventHandler(clSignalizationBtn_Click);

                clButton.strCaption = GUI.clGeneralSettings.strCaptionDateTimeButton;
                GUIShortcutButton clDateTimeBtn = (GUIShortcutButton)CreateInteractionUnit(2, 3, clButton, false);
                clDateTimeBtn.Click += new System.EventHandler(clDateTimeBtn_Click);
            }
            else
            {
                // Any orientation other than Landscape takes this layout. It alternates the first
                // coordinate between 0 and 1 and uses second coordinates 0, 2, 3 and 4, so display
                // settings lands at (0,3) and date/time at (1,4).
                clButton.strCaption = GUI.clGeneralSettings.strCaptionCommissioningButton;
                GUIShortcutButton clCommissioningBtn = (GUIShortcutButton)CreateInteractionUnit(0, 0, clButton, false);
                clCommissioningBtn.Click += new System.EventHandler(clCommissioningBtn_Click);

                clButton.strCaption = GUI.clGeneralSettings.strCaptionDataExchangeButton;
                GUIShortcutButton clDataExchangeBtn = (GUIShortcutButton)CreateInteractionUnit(1, 0, clButton, false);
                clDataExchangeBtn.Click += new System.EventHandler(clDataExchangeBtn_Click);

                
                clButton.strCaption = GUI.clGeneralSettings.strCaptionCleaningButton;
                GUIShortcutButton clCleaningBtn = (GUIShortcutButton)CreateInteractionUnit(0, 2, clButton, false);
                clCleaningBtn.Click += new System.EventHandler(clCleaningBtn_Click);

                clButton.strCaption = GUI.clGeneralSettings.strCaptionStandByButton;
                GUIShortcutButton clStandByBtn = (GUIShortcutButton)CreateInteractionUnit(1, 2, clButton, false);
                clStandByBtn.Click += new System.EventHandler(clStandByBtn_Click);


                clButton.strCaption = GUI.clGeneralSettings.strCaptionDisplayButton;
                GUIShortcutButton clDisplaySettingsBtn = (GUIShortcutButton)CreateInteractionUnit(0, 3, clButton, false);
                clDisplaySettingsBtn.Click += new System.EventHandler(clDisplaySettingsBtn_Click);

                clButton.strCaption = GUI.clGeneralSettings.strCaptionCalibrationButton;
                GUIShortcutButton clCalibrationBtn = (GUIShortcutButton)CreateInteractionUnit(1, 3, clButton, false);
                clCalibrationBtn.Click += new System.EventHandler(clCalibrationBtn_Click);

                clButton.strCaption = GUI.clGeneralSettings.strCaptionSignalizationButton;
                GUIShortcutButton clSignalizationBtn = (GUIShortcutButton)CreateInteractionUnit(0, 4, clButton, false);
                clSignalizationBtn.Click += new System.EventHandler(clSignalizationBtn_Click);

                clButton.strCaption = GUI.clGeneralSettings.strCaptionDateTimeButton;
                GUIShortcutButton clDateTimeBtn = (GUIShortcutButton)CreateInteractionUnit(1, 4, clButton, false);
                clDateTimeBtn.Click += new System.EventHandler(clDateTimeBtn_Click);
            }
        }
        #endregion

        #region - * Method: private void clDataExchangeBtn_Click(object sender, System.EventArgs e)
        /// <summary>
        /// Protection is on if either the system-wide or the data exchange flag is set. For
        /// example, system-wide off and data exchange on gives protection with
        /// wPasswordUserDataExchange. With both off, the area password is still passed but
        /// boPwEnabled is false.
        /// </summary>
        private void clDataExchangeBtn_Click(object sender, System.EventArgs e)
        {
            bool boPwEnabled = GUI.clGeneralSettings.boPasswordProtectionSystemAll || GUI.clGeneralSettings.boPasswordProtectionDataExchange;
            ushort wPw;

            if (GUI.clGeneralSettings.boPasswordProtectionSystemAll)
            {
                wPw = GUI.clGeneralSettings.wPasswordUserSystemAll;
            }
            else
            {
                wPw = GUI.clGeneralSettings.wPasswordUserDataExchange;
            }

            // Closing every open form first means at most one child form from these pages exists
            // when the new one is created.
            DisposeAllOpenForms();

            m_clFrmDataExchange = new FrmDataExchange(boPwEnabled, wPw);

            // If the check fails the form is not shown but stays in the field, and the next
            // DisposeAllOpenForms call closes it.
            if (GUI.boCheckPassword(m_clFrmDataExchange))
            {
                m_clFrmDataExchange.Show();
            }
        }
        #endregion

        #region - * Method: private void clCleaningBtn_Click(object sender, System.EventArgs e)
        /// <summary>
        /// No password is involved; the open forms are closed and a message box shows the cleaning
        /// text, with 30 passed as the second argument.
        /// </summary>
        private void clCleaningBtn_Click(object sender, System.EventArgs e)
        {
            DisposeAllOpenForms();

            Touch2MessageBox.Show(GUI.clGeneralSettings.strTextCleanDisplay, 30);
        }
        #endregion

        #region - * Method: private void clStandByBtn_Click(object sender, System.EventArgs e)
        private void clStandByBtn_Click(object sender, System.EventArgs e)
        {
            DisposeAllOpenForms();

            // When the configured mode is NoStandBy the button only closes the open forms and
            // nothing else happens.
            if (GUI.clGeneralSettings.enStandByMode != StandByMode.NoStandBy)
            {
                Program.ActivateStandBy();
            }
        }
        #endregion

        #region - * Method: private void clDateTimeBtn_Click(object sender, System.EventArgs e)
        /// <summary>
        /// Same password selection as data exchange, using the time/date flag and password when
        /// system-wide protection is off.
        /// </summary>
        private void clDateTimeBtn_Click(object sender, System.EventArgs e)
        {
            bool boPwEnabled = GUI.clGeneralSettings.boPasswordProtectionSystemAll || GUI.clGeneralSettings.boPasswordProtectionTimeDate;
            ushort wPw;

            if (GUI.clGeneralSettings.boPasswordProtectionSystemAll)
            {
                wPw = GUI.clGeneralSettings.wPasswordUserSystemAll;
            }
            else
            {
                wPw = GUI.clGeneralSettings.wPasswordUserTimeDate;
            }
            
            DisposeAllOpenForms();

            m_clFrmDateTime = new FrmDateTime(boPwEnabled, wPw);

            if (GUI.boCheckPassword(m_clFrmDateTime))
            {
                m_clFrmDateTime.Show();
            }
        }
        #endregion

        #region - * Method: private void clSignalizationBtn_Click(object sender, System.EventArgs e)
        /// <summary>
        /// Same password selection as the other guarded buttons, using the signaling flag and
        /// password.
        /// </summary>
        private void clSignalizationBtn_Click(object sender, System.EventArgs e)
        {
            bool boPwEnabled = GUI.clGeneralSettings.boPasswordProtectionSystemAll || GUI.clGeneralSettings.boPasswordProtectionSignaling;
            ushort wPw;

            if (GUI.clGeneralSettings.boPasswordProtectionSystemAll)
            {
                wPw = GUI.clGeneralSettings.wPasswordUserSystemAll;
            }
            else
            {
                wPw = GUI.clGeneralSettings.wPasswordUserSignaling;
            }
            
            DisposeAllOpenForms();

            m_clFrmSignaling = new FrmSignaling(boPwEnabled, wPw);

            if (GUI.boCheckPassword(m_clFrmSignaling))
            {
                m_clFrmSignaling.Show();
            }
        }
        #endregion

        #region - * Method: private void clCalibrationBtn_Click(object sender, System.EventArgs e)
        /// <summary>
        /// Touch calibration is started without any password check, after the open forms are
        /// closed.
        /// </summary>
        private void clCalibrationBtn_Click(object sender, System.EventArgs e)
        {
            DisposeAllOpenForms();
            Program.TouchCalibration();
        }
        #endregion

        #region - * Method: private void clDisplaySettingsBtn_Click(object sender, System.EventArgs e)
        /// <summary>
        /// Same password selection as the other guarded buttons, using the display flag and
        /// password.
        /// </summary>
        private void clDisplaySettingsBtn_Click(object sender, System.EventArgs e)
        {
            bool boPwEnabled = GUI.clGeneralSettings.boPasswordProtectionSystemAll || GUI.clGeneralSettings.boPasswordProtectionDisplay;
            ushort wPw;

            if (GUI.clGeneralSettings.boPasswordProtectionSystemAll)
            {
                wPw = GUI.clGeneralSettings.wPasswordUserSystemAll;
            }
            else
            {
                wPw = GUI.clGeneralSettings.wPasswordUserDisplay;
            }
            
            DisposeAllOpenForms();

            m_clFrmDisplaySettings = new FrmDisplaySettings(boPwEnabled, wPw);

            if (GUI.boCheckPassword(m_clFrmDisplaySettings))
            {
                m_clFrmDisplaySettings.Show();
            }
        }
        #endregion

        #region - * Method: private void clCommissioningBtn_Click(object sender, System.EventArgs e)
        /// <summary>
        /// Same password selection as the other guarded buttons, using the commissioning flag and
        /// password field.
        /// </summary>
        private void clCommissioningBtn_Click(object sender, System.EventArgs e)
        {
            bool boPwEnabled = GUI.clGeneralSettings.boPasswordProtectionSystemAll || GUI.clGeneralSettings.boPasswordProtectionCommissioning;
            ushort wPw;

            if (GUI.clGeneralSettings.boPasswordProtectionSystemAll)
            {
                wPw = GUI.clGeneralSettings.wPasswordUserSystemAll;
            }
            else
            {
                wPw = GUI.clGeneralSettings.wPasswordUserCommisioning;
            }
            
            DisposeAllOpenForms();

            m_clFrmCommissioning = new FrmCommissioning(boPwEnabled, wPw);

            if (GUI.boCheckPassword(m_clFrmCommissioning))
            {
                m_clFrmCommissioning.Show();
            }
        }
        #endregion

        #region - * Method: public void DisposeAllOpenForms()
        /// <summary>
        /// This method is public, and the second sub-page keeps its own version. Calling it from
        /// either page closes the forms opened from both pages before a new one is opened.
        /// </summary>
        public void DisposeAllOpenForms()
        {
            // The cast throws if clNextSubPage was not set to a FrmSystemSettingsSecond; the
            // constructor assigns it before any button exists.
            FrmSystemSettingsSecond clPage = (FrmSystemSettingsSecond)clNextSubPage;
            clPage.DisposeAllOpenForms();

            // Each field is closed only when non-null and then set to null, so calling this method
            // twice in a row does nothing the second time.
            if (m_clFrmCommissioning != null)
            {
                m_clFrmCommissioning.Close();
                m_clFrmCommissioning = null;
            }
            if (m_clFrmDataExchange != null)
            {
                m_clFrmDataExchange.Close();
                m_clFrmDataExchange = null;
            }
            if (m_clFrmDisplaySettings != null)
            {
                m_clFrmDisplaySettings.Close();
                m_clFrmDisplaySettings = null;
            }
            if (m_clFrmSignaling != null)
            {
                m_clFrmSignaling.Close();
                m_clFrmSignaling = null;
            }
            if (m_clFrmDateTime != null)
            {
                m_clFrmDateTime.Close();
                m_clFrmDateTime = null;
            }
        }
        #endregion

        private delegate void OperationCompletedInvokation();
        private delegate void SetLearnModeInvokation(bool boLearnModeOn);
        private delegate void UpdateProgressBarInvokation(byte bProgress);
    }
}

/*
 * Shows a modal password prompt for one or two configured users and records which one entered the
 * right number. The caller fills clPasswordUser1, and optionally clPasswordUser2, before showing
 * the dialog. On each activation the dialog captions the user buttons from those fields and
 * preselects user 2 when present, else user 1. The user buttons switch the active user, and OK
 * parses the text box as an unsigned integer and compares it with the active user's password. On a
 * match it stores that user's ID in wVerifiedUserId and closes with DialogResult.OK; Cancel closes
 * with DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.Xml.Serialization;

using Configuration;
using GUIControls;
using AlarmHandling;
using static GUI.GUI;

namespace GUI
{
    /*=========================================================================================*\
     * Class DialogPassword
    \*=========================================================================================*/
    /*!
 *  \class DialogPassword
 *  \brief
 *  \details
\*=========================================================================================*/
    public class DialogPassword : BaseDialog
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Must be set before the dialog is activated; activation throws a GUIException if it is
        /// null.
        /// </summary>
        public Configuration.PasswordUser clPasswordUser1;
        /// <summary>
        /// Optional; when null the second user button stays hidden and user 1 is the only choice.
        /// </summary>
        public Configuration.PasswordUser clPasswordUser2;

        /// <summary>
        /// User whose password OK checks against; set on every activation and changed by the two
        /// user buttons.
        /// </summary>
        private PasswordUser m_clActiveUser;

        #region attributes - Ressources
        /// <summary>
        /// Both bitmaps are shared by every button built in GenerateInteractionUnits, so
        /// InstanceButtonBitmaps has to run before it.
        /// </summary>
        Bitmap m_clButtonReleased;
        Bitmap m_clButtonPushed;
        #endregion

        #region attribtutes - Controls
        private GUITextBox m_clTxtBxPassword;

        private GUIGenericButton m_clBtnUser1;
        private GUIGenericButton m_clBtnUser2;
        private GUIGroupLabel m_clLblTitle;

        private GUIGenericButton m_clBtnOk;
        private GUIGenericButton m_clBtnCancel;

        private NumericalKeyboard m_clKeyboard;
        #endregion

        #region properties
        /// <summary>
        /// Set only on a successful OK; a failed attempt or Cancel leaves the previous value, which
        /// starts at 0.
        /// </summary>
        public UInt16 wVerifiedUserId = 0;
        #endregion

        /*=====================================================================================*\
        * Constructor
        \*=====================================================================================*/
        #region constructor
        /*!
         * \public
         * \brief
         */
        public DialogPassword(String strCaption)
        {
            this.InitializeComponent();

            this.FormBorderStyle = FormBorderStyle.FixedDialog;

            // Setting of layout parameters (button positions, gui element placement, size of dialog)
            this.Text = strCaption;

            // Load all necessary bitmaps
            InstanceButtonBitmaps();

            // Generate new geometric objects on screen
            GenerateInteractionUnits();

            // Init Event Handlers
            this.Activated += new EventHandler(DialogPassword_Activated);
            // Handlers are attached only after GenerateInteractionUnits, because the buttons and
            // keyboard are created there and are null before it.
            m_clBtnCancel.Click += new EventHandler(m_clBtnCancel_Click);
            m_clBtnUser1.Click += new EventHandler(m_clBtnUser1_Click);
            m_clBtnUser2.Click += new EventHandler(m_clBtnUser2_Click);
            m_clBtnOk.Click += new EventHandler(m_clBtnOk_Click);
            m_clKeyboard.KeyPressed += new NumericalKeyboard.KeyEventDelegate(m_clKeyboard_KeyPressed);
        }
        #endregion // constructor

        /*=====================================================================================*\
         *  Methods
        \*=====================================================================================*/
        #region eventHandlers - private
        void m_clKeyboard_KeyPressed(Char chKey)
        {
            // Each key press puts focus back on the password box.
            m_clTxtBxPassword.Focus();
        }

        /*!
         * \private
         * \brief
         */
        void m_clBtnOk_Click(object sender, EventArgs e)
        {
            try
            {
                UInt32 dwTemp;
                // Convert.ToUInt32 accepts only a whole number. For example, "0042" gives 42 and
                // so matches a password of 42. An empty box throws FormatException, and "-1" or
                // anything above 4294967295 throws OverflowException, which the
                // ArithmeticException clause catches.
                dwTemp = System.Convert.ToUInt32(m_clTxtBxPassword.Text);

                // Check if the password was correct
                if (m_clActiveUser.dwUserPassword == dwTemp)
                {
                    wVerifiedUserId = m_clActiveUser.wUserID;
                    // Setting DialogResult on a modally shown form closes it and returns OK to the
                    // ShowDialog caller.
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    // A wrong number shows the invalid-password text with the user's caption and
                    // clears the box for another try; the dialog stays open.
                    Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidPassword + " " + m_clActiveUser.strCaption, MessageBoxButtons.OK);
                    m_clTxtBxPassword.Text = "";
                }
            }
            catch (FormatException)
            {
                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidPassword + " " + m_clActiveUser.strCaption, MessageBoxButtons.OK);
                m_clTxtBxPassword.Text = "";
            }
            catch (ArithmeticException)
            {
                Touch2MessageBox.Show(GUI.clGeneralSettings.strTextInvalidPassword + " " + m_clActiveUser.strCaption, MessageBoxButtons.OK);
                m_clTxtBxPassword.Text = "";
            }
            catch (Exception ex)
            {
                // Any failure other than a bad or out-of-range number is wrapped in a GUIException
                // and rethrown rather than treated as a wrong password.
                throw new GUIException("Unexpected Exception in DialogPassword.m_clBtnOk_Click!", ex);
            }
        }

        /*!
         * \private
         * \brief
         */
        void m_clBtnUser2_Click(object sender, EventArgs e)
        {
            // Change name of active user
            m_clActiveUser = this.clPasswordUser2;
            // Only one user button shows as selected at a time; the pair is kept in step here and
            // in the user 1 handler.
            m_clBtnUser1.boSelected = false;
            m_clBtnUser2.boSelected = true;
            m_clTxtBxPassword.Focus();
        }

        /*!
         * \private
         * \brief
         */
        void m_clBtnUser1_Click(object sender, EventArgs e)
        {
            // Change name of active user
            m_clActiveUser = this.clPasswordUser1;
            m_clBtnUser1.boSelected = true;
            m_clBtnUser2.boSelected = false;
            m_clTxtBxPassword.Focus();
        }

        /*!
         * \private
         * \brief
         */
        void m_clBtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /*!
         * \private
         * \brief
         */
        private void DialogPassword_Activated(object sender, EventArgs e)
        {
            Graphics g = Graphics.FromImage(clPictureBox.Image);
            PaintEventArgs e2 = new PaintEventArgs(g, m_clLblTitle.ClientRectangle);

            // Activation runs each time the dialog gains focus, so the captions, the selection and
            // the cleared password are rebuilt from the two user fields every time.
            m_clBtnUser2.Visible = false;

            // Delete text box
            m_clTxtBxPassword.Text = "";

            if (clPasswordUser1 != null)
            {
                m_clBtnUser1.strCaption = clPasswordUser1.strCaption;
                this.m_clActiveUser = this.clPasswordUser1;
                this.m_clBtnUser1.boSelected = true;
                this.m_clBtnUser2.boSelected = false;
            }
            else
            {
                throw new GUIException("Unexpected Exception in PasswordDialog: No User1 was specified!");
            }

            if (clPasswordUser2 != null)
            {
                m_clBtnUser2.strCaption = clPasswordUser2.strCaption;
                // When a second user exists it overrides the user 1 preselection made just above,
                // so user 2 becomes the default; with only user 1, user 1 stays active.
                this.m_clActiveUser = clPasswordUser2;
                this.m_clBtnUser1.boSelected = false;
                this.m_clBtnUser2.boSelected = true;
                this.m_clBtnUser2.Visible = true;
            }
            else
            {
                this.m_clBtnUser2.Visible = false;
            }

            m_clTxtBxPassword.Focus();
        }
        #endregion // eventHandlers

        /*=====================================================================================*\
         *  help methods
        \*=====================================================================================*/
        #region help methods
        /*!
         * \private
         * \brief
         */
        private void GenerateInteractionUnits()
        {
            // Rartanpassen der Groesse des Dialogs
            this.Width = 480;
            this.Height = 424;

            CenterDialog();

            // Label1
            this.m_clLblTitle = new GUIGroupLabel();
            // With the 480-pixel width the title is 451 pixels wide (480 - 32 + 3) minus both
            // function borders, and it starts 16 pixels past the left border.
            m_clLblTitle.Width = this.Width - 32 - cwFunctionBorderLeft - cwFunctionBorderRight + 3;
            m_clLblTitle.Height = csdwTitleHeight;
            m_clLblTitle.Location = new Point(16 + cwFunctionBorderLeft, 28);
            m_clLblTitle.strCaption = clGeneralSettings.strCaptionEnterPassword;

            // Textboxes
            Point clPos = new Point(16 + cwFunctionBorderRight - 1, 75);
            Size clSize = new Size(212, 34);
            m_clTxtBxPassword = new GUITextBox(this, null, clPos, clSize);
            m_clTxtBxPassword.PasswordChar = '*';

            // Buttons
            m_clBtnUser1 = new GUIGenericButton(this.m_clButtonReleased, this.m_clButtonPushed, new System.Drawing.Point(16, 139), true);

            // The user buttons sit 64 pixels apart in the left column; OK and Cancel share row
            // 343, and Cancel lines up with the keyboard at x 244.
            m_clBtnUser2 = new GUIGenericButton(this.m_clButtonReleased, this.m_clButtonPushed, new System.Drawing.Point(16, 203), true);

            // Keyboard for Numbers
            this.m_clKeyboard = new NumericalKeyboard(this, new Point(244, 75));
            // No delimiter sign is set, in keeping with the whole-number parse done by OK.
            m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.None;

            // Ok-Button
            this.m_clBtnOk = new GUIGenericButton(this.m_clButtonReleased, this.m_clButtonPushed, new System.Drawing.Point(16, 343), false);
            this.m_clBtnOk.strCaption = clGeneralSettings.strCaptionOKButton;

            // Cancel-Button
            this.m_clBtnCancel = new GUIGenericButton(this.m_clButtonReleased, this.m_clButtonPushed, new System.Drawing.Point(244, 343), false);
            this.m_clBtnCancel.strCaption = clGeneralSettings.strCaptionCancelButton;

            // make controls visible

            this.Controls.Add(this.m_clLblTitle);

            this.Controls.Add(this.m_clTxtBxPassword);

            this.Controls.Add(this.m_clBtnUser1);
            this.Controls.Add(this.m_clBtnUser2);

            this.Controls.Add(this.m_clBtnOk);
            this.Controls.Add(this.m_clBtnCancel);
        }

        /*!
         * \private
         * \brief
         */
        private void InstanceButtonBitmaps()
        {
            // Text boxes and buttons have got the same bitmaps
            // determine path of TimeSwitch folder
            string strBitmapPath = strSystemPath + strActiveColorPath + "\\PredefinedFunctions\\TimeSwitch\\";

            // The pushed and released images both come from the TimeSwitch folder of the active
            // color path.
            m_clButtonPushed = GUI.clGetBitmap(strBitmapPath + "BtnDlgPushed" + strSystemBitmapsFileExtension);
            m_clButtonReleased = GUI.clGetBitmap(strBitmapPath + "BtnDlgReleased" + strSystemBitmapsFileExtension);
        }
        #endregion // help methods

        /*=================================================================================================*
            * Designer
        *=================================================================================================*/
        #region Designer
        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when one exists, then always passes on to the base
            // form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DialogPassword
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Name = "DialogPassword";
            this.Text = "Dialog Password";
            this.ResumeLayout(false);

        }
        #endregion
    } // class dialog password
} // namespace GUI

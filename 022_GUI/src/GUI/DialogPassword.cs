/*
 * Asks for a numeric password for one of up to two users and records which user passed. The caller
 * sets clPasswordUser1, and optionally clPasswordUser2, before showing the dialog. Each activation
 * clears the entry, labels the user buttons from those objects and preselects user 2 if present,
 * else user 1. The user buttons switch m_clActiveUser, and OK converts the masked text to an
 * unsigned number and compares it with that user's dwUserPassword. A match stores the user's
 * wUserID in wVerifiedUserId and closes with OK; a wrong or unparsable entry shows a message
 * naming the user, clears the box and keeps the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GUIControls;
using FileHandling;
using Configuration;

namespace GUI
{
	public class DialogPassword : BaseDialog
	{
          #region Members
        
        private System.ComponentModel.IContainer components;
          /// <summary>
          /// Must be assigned before the dialog is activated, since activation throws a
          /// GUIException when it is null; clPasswordUser2 may stay null, which hides the second
          /// user button.
          /// </summary>
          public PasswordUser clPasswordUser1;
          public PasswordUser clPasswordUser2;
          /// <summary>
          /// Written only on a successful OK, so after Cancel it keeps its earlier value, which is
          /// 0 on a newly built dialog.
          /// </summary>
          public ushort wVerifiedUserId;

          /// <summary>
          /// The user whose dwUserPassword the OK handler checks; set on every activation and
          /// switched by the two user buttons.
          /// </summary>
          private PasswordUser m_clActiveUser;
          /// <summary>
          /// One pair of images is shared by all four buttons built in GenerateInteractionUnits.
          /// </summary>
          private Bitmap m_clButtonReleased;
          private Bitmap m_clButtonPushed;

		    private GUITextBox m_clTxtBxPassword;
		    private GUIGenericButton m_clBtnUser1;
		    private GUIGenericButton m_clBtnUser2;
          private GUIGroupLabel m_clLblTitle;
          private GUIGenericButton m_clBtnOk;
          private GUIGenericButton m_clBtnCancel;

          private NumericalKeyboard m_clKeyboard;
        #endregion

        #region Constructor, Dispose

        public DialogPassword(string strCaption)
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            
            // Set window caption
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // Assigned after InitializeComponent so it replaces the designer's title "Dialog
            // Password".
            Text = strCaption;

            // Must run first: GenerateInteractionUnits passes these bitmaps to every button
            // constructor, and reversing the calls would hand the buttons null images.
            InstanceButtonBitmaps();
            GenerateInteractionUnits();

            // Hook up event handlers
            Activated += new System.EventHandler(DialogPassword_Activated);
            // Handlers are attached only now because the controls they listen to are created in
            // GenerateInteractionUnits.
            m_clBtnCancel.Click += new System.EventHandler(m_clBtnCancel_Click);
            m_clBtnUser1.Click += new System.EventHandler(m_clBtnUser1_Click);
            m_clBtnUser2.Click += new System.EventHandler(m_clBtnUser2_Click);
            m_clBtnOk.Click += new System.EventHandler(m_clBtnOk_Click);
            m_clKeyboard.KeyPressed += new NumericalKeyboard.KeyEventDelegate(m_clKeyboard_KeyPressed);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
		  
	    #region Private Methods

        /// <summary>
        /// Returns focus to the password box after every key on the on-screen keyboard.
        /// </summary>
        private void m_clKeyboard_KeyPressed(char chKey)
        {
            // Set the focus assuming that a key will be pressed
            m_clTxtBxPassword.Focus();    
        }

        private void m_clBtnOk_Click(object sender, System.EventArgs e)
        {
            // Empty or non-numeric text raises FormatException, and a number above 4294967295
            // raises OverflowException, which is an ArithmeticException; both are handled like a
            // wrong password. Any other exception is rethrown wrapped in a GUIException.
            try
            {
                // Check password by numeric comparison
                uint dwInsertedPassword = Convert.ToUInt32(m_clTxtBxPassword.Text);
                // The check is numeric, not textual: an entry of "0042" becomes 42 and matches a
                // stored password of 42.
                if (m_clActiveUser.dwUserPassword == dwInsertedPassword)
                {
                    wVerifiedUserId = m_clActiveUser.wUserID;
                    // Setting DialogResult closes a dialog shown with ShowDialog and returns OK to
                    // the caller.
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    // Show invalid password message
                    Touch2MessageBox.Show (GUI.clGeneralSettings.strTextInvalidPassword + " " + m_clActiveUser.strCaption, MessageBoxButtons.OK);

                    // Delete password
                    m_clTxtBxPassword.Text = "";
                }
            }
            catch (System.FormatException)
            {
                // Show invalid password message
                Touch2MessageBox.Show (GUI.clGeneralSettings.strTextInvalidPassword + " " + m_clActiveUser.strCaption, MessageBoxButtons.OK);

                // Delete password
                m_clTxtBxPassword.Text = "";
            }
            catch (System.ArithmeticException)
            {
                // Show invalid password message
                Touch2MessageBox.Show (GUI.clGeneralSettings.strTextInvalidPassword + " " + m_clActiveUser.strCaption, MessageBoxButtons.OK);

                // Delete password
                m_clTxtBxPassword.Text = "";
            }
            catch (Exception clException)
            {
                throw new GUIException("Unexpected Exception in DialogPassword.m_clBtnOk_Click!", clException);
            }
        }

        private void m_clBtnUser2_Click(object sender, System.EventArgs e)
        {
            // user selection for user 2
            m_clActiveUser = clPasswordUser2;
            // The two user buttons act as a radio pair, and the selected one always matches
            // m_clActiveUser.
            m_clBtnUser1.boSelected = false;
            m_clBtnUser2.boSelected = true;

            // Set the focus assuming that a user button was pressed    
            m_clTxtBxPassword.Focus();
        }

        private void m_clBtnUser1_Click(object sender, System.EventArgs e)
        {
            // user selection for user 1
            m_clActiveUser = clPasswordUser1;
            m_clBtnUser1.boSelected = true;
            m_clBtnUser2.boSelected = false;

            // Set the focus assuming that a user button was pressed    
            m_clTxtBxPassword.Focus();
        
        }

        private void m_clBtnCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        
        /// <summary>
        /// Runs on every activation, so coming back to the dialog discards a half-typed password
        /// and restores the default user selection.
        /// </summary>
        private void DialogPassword_Activated(object sender, System.EventArgs e)
        {
            Graphics clDialogGraphics = Graphics.FromImage(clPictureBox.Image);
            PaintEventArgs clPaintEventsArgs = new PaintEventArgs(clDialogGraphics, m_clLblTitle.ClientRectangle);

            // Per default, second user is disabled
            m_clBtnUser2.Visible = false;

            // Clear password
            m_clTxtBxPassword.Text = "";
        

            // Set default parameterization dependang on number of passed users
            if ((InteractionUnit) clPasswordUser1 != null)
            {
                m_clBtnUser1.strCaption = clPasswordUser1.strCaption;
                m_clActiveUser = clPasswordUser1;
                m_clBtnUser1.boSelected = true;
                m_clBtnUser2.boSelected = false;
            }
            else
            {
                throw new GUIException("Unexpected Exception in PasswordDialog: No User1 was specified!");
            }

            // When both users exist, this block overrides the user 1 defaults set just above, so
            // user 2 is preselected.
            if ((InteractionUnit) clPasswordUser2 != null) // Also admin selected
            {
                m_clBtnUser2.strCaption = clPasswordUser2.strCaption;
                m_clActiveUser = clPasswordUser2;
                m_clBtnUser1.boSelected = false;
                m_clBtnUser2.boSelected = true;
                m_clBtnUser2.Visible = true;
            }
            else
            {
                m_clBtnUser2.Visible = false;
            }

            // Set the focus assuming that the dialog was activated
            m_clTxtBxPassword.Focus();
        }

        #endregion
        #region Private Methods

        private void GenerateInteractionUnits()
        {
            // Set window dimension
            Width = 480;
            // These dimensions replace the designer's ClientSize of 638 by 455.
            Height = 424;

            // This functions Centers the dialog in the window
            CenterDialog();

            // Generate Display groups                         
            m_clLblTitle = new GUIGroupLabel();
            // The title spans the dialog width less a 16-pixel margin on each side and both
            // function borders, plus 3 pixels.
            m_clLblTitle.Width = Width - 32 - GUI.cwFunctionBorderLeft - GUI.cwFunctionBorderRight + 3;
            m_clLblTitle.Height = GUI.csdwTitleHeight;
            m_clLblTitle.Location = new Point(16 + GUI.cwFunctionBorderLeft, 28);
            m_clLblTitle.strCaption = GUI.clGeneralSettings.strCaptionEnterPassword;
            
            // Generate text box item to place the curser                        
            Point clTxtBxPoint = new Point(16 + GUI.cwFunctionBorderRight - 1, 75);
            Size clTxtBxSize = new Size(212, 34);
            m_clTxtBxPassword = new GUITextBox(this, null, clTxtBxPoint, clTxtBxSize);
            // The entry is shown masked as asterisks.
            m_clTxtBxPassword.PasswordChar = '*';

            // Generate button to select user 1
            m_clBtnUser1 = new GUIGenericButton(m_clButtonReleased, m_clButtonPushed, new Point(16, 139), true);

            // Generate button to select user 2
            m_clBtnUser2 = new GUIGenericButton(m_clButtonReleased, m_clButtonPushed, new Point(16, 203), true);

            // Generate keyboard
            m_clKeyboard = new NumericalKeyboard(this, new Point(244, 75));
            // Any delimiter character in the text would make Convert.ToUInt32 in the OK handler
            // throw a FormatException and count as a wrong password.
            m_clKeyboard.enDelimiterSign = NumericalKeyboard.DelimiterSign.None;

            // Generate Functional Buttons
            m_clBtnOk = new GUIGenericButton(m_clButtonReleased, m_clButtonPushed, new Point(16, 343), false);
            m_clBtnOk.strCaption = GUI.clGeneralSettings.strCaptionOKButton;
            
            m_clBtnCancel = new GUIGenericButton(m_clButtonReleased, m_clButtonPushed, new Point(244, 343), false);
            m_clBtnCancel.strCaption = GUI.clGeneralSettings.strCaptionCancelButton;
            
            
            // Add Controls to dialog
            Controls.Add(m_clLblTitle);
            // The keyboard is not added here; it receives the dialog as its parent in its own
            // constructor.
            Controls.Add(m_clTxtBxPassword);
            Controls.Add(m_clBtnUser1);
            Controls.Add(m_clBtnUser2);
            Controls.Add(m_clBtnOk);
            Controls.Add(m_clBtnCancel);
        }

        private void InstanceButtonBitmaps()
        {
            // Standard button images
            string strBitmapsPath = GUI.strSystemPath + GUI.strActiveColorPath + "\\PredefinedFunctions\\TimeSwitch\\";
            // The images come from the TimeSwitch folder of the active colour set, so a colour
            // change picks another set.
            m_clButtonPushed = GUI.clGetBitmap(strBitmapsPath + "BtnDlgPushed" + GUI.strSystemBitmapsFileExtension);
            m_clButtonReleased = GUI.clGetBitmap(strBitmapsPath + "BtnDlgReleased" + GUI.strSystemBitmapsFileExtension);
        }

        #endregion

		 #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
    }
}

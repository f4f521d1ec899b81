using System;
using System.Drawing;
using System.Windows.Forms;
using GUIControls;
using static GUI.GUI;


namespace GUI
{
    /// <summary>
    /// Dialog to modify and strore Url.
    /// </summary>
    public class DialogEditURL : Touch2MessageBox
    {

        /// <summary>
        /// Caption edited in the upper text box; updated only when that box loses focus, so it can
        /// still hold the value passed to the constructor.
        /// </summary>
        public string strTextUpper;
        /// <summary>
        /// Address edited in the lower text box, or in the only box when the single-argument
        /// constructor is used; refreshed on lost focus.
        /// </summary>
        public string strTextLower;
        /// <summary>
        /// Created only by the two-text-box constructor; it stays null after the URL-only
        /// constructor, so its handlers are wired only there.
        /// </summary>
        private TextBox m_clLowerTextBox;
        private System.ComponentModel.IContainer components = null; // required for designer support - do not modify

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strUrl">String containting the HTTP address hyperlinked to the touch panel button.</param>
        public DialogEditURL(string strUrl, bool boPasswordProtection, ushort wUserId)
            : base(strUrl, MessageBoxButtons.OKCancel, false, csdwTitleHeight)
        {

            // The URL-only form has no lower box, so its handler for the message box writes the
            // address to strTextLower as well as strTextUpper.
            this.strTextLower = strUrl;
            // Must run before the handlers below are attached, because in the two-box variant it
            // creates m_clLowerTextBox.
            GenerateInteractionUnits(false);

            // Register the events
            this.m_clMessageTextBox.GotFocus += new EventHandler(this.m_clTextBox_GotFocus);
            // Both boxes share the show-keyboard handler, but each has its own lost-focus handler
            // so the text is copied into the matching field.
            this.m_clMessageTextBox.LostFocus += new EventHandler(this.m_clMessageTextBox_LostFocus);
            this.Activated += new EventHandler(this.DialogEditURL_Activated);

            // The base-class fields are set only when protection is requested; otherwise they keep
            // whatever the base class assigned.
            if (boPasswordProtection)
            {
                this.boPasswordProtection = boPasswordProtection;
                this.wUserId = wUserId;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogEditURL(string strButtonCaption, string strUrl, bool boPasswordProtection, ushort wUserId)
            : base(strButtonCaption, MessageBoxButtons.OKCancel, false, 45 + 2 * csdwTitleHeight)
        {
            // The caption goes to the base box through the base constructor; the address field
            // must be set before GenerateInteractionUnits copies it into the lower box.
            this.strTextUpper = strButtonCaption;
            this.strTextLower = strUrl;
            GenerateInteractionUnits(true);

            // Register the events
            this.m_clMessageTextBox.GotFocus += new EventHandler(this.m_clTextBox_GotFocus);
            this.m_clMessageTextBox.LostFocus += new EventHandler(this.m_clMessageTextBox_LostFocus);
            this.m_clLowerTextBox.GotFocus += new EventHandler(this.m_clTextBox_GotFocus);
            // Losing focus copies the address into strTextLower and hides the soft keyboard.
            this.m_clLowerTextBox.LostFocus += new EventHandler(this.m_clUrlTextBox_LostFocus);
            this.Activated += new EventHandler(this.DialogEditURL_Activated);

            if (boPasswordProtection)
            {
                this.boPasswordProtection = boPasswordProtection;
                this.wUserId = wUserId;
            }
        }


        /// <summary>
        /// Lost focus event of the URL address text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_clUrlTextBox_LostFocus(object sender, System.EventArgs e)
        {
            // Text is read on lost focus, so an edit is captured when focus leaves the box,
            // including when OK is pressed.
            this.strTextLower = this.m_clLowerTextBox.Text;
            DeviceSettings.SoftKeyboard.Hide();
        }

        /// <summary>
        /// Method for creating group-boxes.
        /// </summary>
        private void GenerateInteractionUnits(bool boCreateSecondTextBox)
        {
            // Move the text box up
            this.Top = 40;

            // The label is placed at the message box's own position and width so it acts as that
            // box's heading.
            GUIGroupLabel clMessageLabel = new GUIGroupLabel(this.m_clMessageTextBox.Left, this.m_clMessageTextBox.Top,
                                                             this.m_clMessageTextBox.Width);

            // Add a second text box
            if (boCreateSecondTextBox)
            {
                Font clFont = CreateFont(FontSizeAndStyle.Small);

                // In the two-box layout the upper box holds the button caption, so its label
                // changes and the browser-link label moves to the lower box.
                clMessageLabel.strCaption = "Tastenbeschriftung";
                this.m_clLowerTextBox = new TextBox();
                // Placed 40 pixels plus one title height below the upper box, which is why this
                // constructor asks the base for a height of 45 + 2 * csdwTitleHeight.
                this.m_clLowerTextBox.Location = new System.Drawing.Point(this.m_clMessageTextBox.Left,
                                                                          this.m_clMessageTextBox.Top + 40 +
                                                                          csdwTitleHeight);
                this.m_clLowerTextBox.Width = this.m_clMessageTextBox.Width;
                this.m_clLowerTextBox.Height = this.m_clMessageTextBox.Height;
                // Multiline is set so the Height assignment above takes effect, and WordWrap is
                // off so a long address stays on one line.
                this.m_clLowerTextBox.Multiline = true;
                this.m_clLowerTextBox.Font = clFont;    
                this.m_clLowerTextBox.Text = this.strTextLower;
                this.m_clLowerTextBox.WordWrap = false;
                this.m_clLowerTextBox.BackColor = clColorBackground;
                this.m_clLowerTextBox.ForeColor = clTextColorTitle;
                Controls.Add(this.m_clLowerTextBox);

                GUIGroupLabel clUrlTextBox = new GUIGroupLabel(m_clLowerTextBox.Left, m_clLowerTextBox.Top,
                                                               this.m_clLowerTextBox.Width);
                clUrlTextBox.strCaption = clGeneralSettings.strTextEditBrowserLink;
                Controls.Add(clUrlTextBox);
            }
            else
            {
                // With only one box, that box holds the address, so it takes the browser-link
                // label.
                clMessageLabel.strCaption = clGeneralSettings.strTextEditBrowserLink;
            }

            // Add the controls
            Controls.Add(clMessageLabel);

        }

        /// <summary>
        /// When activated, set the Focus to the message textbox
        /// </summary>
        /// <param name="sender">object that sends the Event</param>
        /// <param name="e">Eventparameter</param>
        private void DialogEditURL_Activated(object sender, System.EventArgs e)
        {
            // Focus is given on every activation, so the soft keyboard reappears through the
            // GotFocus handler when the dialog regains activation.
            this.m_clMessageTextBox.Focus();
        }

        /// <summary>
        /// Lost focus event of the message address text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_clMessageTextBox_LostFocus(object sender, System.EventArgs e)
        {
            // In the URL-only form this box holds the address, so the value also lands in
            // strTextLower.
            this.strTextUpper = this.m_clMessageTextBox.Text;
            if (this.m_clLowerTextBox == null)
            {
                this.strTextLower = this.m_clMessageTextBox.Text;
            }
            DeviceSettings.SoftKeyboard.Hide();
        }

        /// <summary>
        /// Got focus event of the message address text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_clTextBox_GotFocus(object sender, System.EventArgs e)
        {
            // Shared by both boxes; moving focus from one box to the other triggers Hide and then
            // Show again.
            DeviceSettings.SoftKeyboard.Show();
        }

        /// <summary>
        /// Show the dialoge and return the result.
        /// </summary>
        /// <returns>Positive Result if the dialoge was accepted, negative result if not</returns>
        public new DialogResult ShowDialog()
        {
            DialogResult clDialogResult;
            // Callers read strTextUpper and strTextLower after this returns; DialogResult alone
            // does not carry the edited text.
            // Form's own ShowDialog: the preview's message boxes return at once without being
            // shown, but this dialog is there to be edited.
            clDialogResult = ((Form)this).ShowDialog();
            return clDialogResult;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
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
            // DialogEditURL
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Name = "DialogEditURL";
            this.Text = "DialogEditURL";
            this.ResumeLayout(false);

        }
        #endregion
    }
}

/*
 * A message box built on BaseDialog that shows its text in a multi-line TextBox sized from the
 * measured text. Below the text is a row of buttons chosen by a MessageBoxButtons value, and an
 * optional countdown can close the box. Every constructor goes through CommonConstructor and then
 * GenerateInteractionUnits, which measures the text, sets the form height, centers the form,
 * creates the TextBox and places the buttons from the final size. The auto-close constructors
 * start a one-shot System.Threading.Timer that re-arms itself each second. Its callback uses
 * BeginInvoke to run OneSecondElapsedInvoke on the form's thread, which counts down, updates the
 * text and sets DialogResult at zero. A button click disposes the timer and sets DialogResult from
 * that button.
 */
#region Using directives

using System;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;

using GUIControls;
using Configuration;
using static GUI.GUI;

#endregion

namespace GUI
{
	public class Touch2MessageBox : BaseDialog
	{
		#region Enumerations

		/// <summary>
		/// The horizontal slot of a button; the Left and Right values differ by whether two or
		/// three buttons share the row.
		/// </summary>
		private enum ButtonPosition
		{
			LeftTwoButtons,
			LeftThreeButtons,
			Middle,
			RightTwoButtons,
			RightThreeButtons,
		}

		#endregion

		#region Private Constants

		/// <summary>
		/// Hides BaseDialog's 15 with 21, so the height and button placement in this class use 21.
		/// </summary>
		private const int m_csdwBorderBottom = 21;

		/// <summary>
		/// Height of the button row, used both for the form height and for the buttons' y position.
		/// </summary>
		private const int m_csdwBtnHeight = 52;

		#endregion

		#region Private Variables

		/// <summary>
		/// Set to null when the countdown ends, so later ticks skip the text update.
		/// </summary>
		protected TextBox m_clMessageTextBox;
		private string m_strText;
		private MessageBoxButtons m_enButtons;
		/// <summary>
		/// Stays 0 during GenerateInteractionUnits for every constructor here, because the
		/// auto-close constructors assign it only afterwards.
		/// </summary>
		private int m_sdwAutoCloseTime;
		private DialogResult m_enAutoCloseDialogResult;
		/// <summary>
		/// Read by GenerateInteractionUnits for the height and for whether to create buttons, so it
		/// must be set before CommonConstructor runs.
		/// </summary>
		private bool m_boNoButtons;

		/// <summary>
		/// Seconds left, counted down on the form's thread by OneSecondElapsedInvoke.
		/// </summary>
		private int m_sdwTimeToClose;
		/// <summary>
		/// One-shot timer that OneSecondElapsed re-arms; it is nulled by the countdown or a button
		/// click.
		/// </summary>
		private System.Threading.Timer m_clOneSecondIntervalTimer;


		#endregion

		#region Private Components

		private System.ComponentModel.IContainer components;

		#endregion

		#region Constructors 

		/// <summary>
		/// Constructor for common Message Box
		/// </summary>
		/// <param name="strText"></param>
		/// <param name="enButtons"></param>
		/// <param name="boWordWrap"></param>
		public Touch2MessageBox(string strText, MessageBoxButtons enButtons, bool boWordWrap)
			: base()
		{
			// No extra height, so the text box starts at y 15.
			CommonConstructor(strText, enButtons, boWordWrap, 0);
		}

		/// <summary>
		/// Constructor for common Message Box
		/// </summary>
		/// <param name="strText"></param>
		/// <param name="enButtons"></param>
		/// <param name="boWordWrap"></param>
		/// <param name="sdwAdditionalHeight"></param>
		public Touch2MessageBox(string strText, MessageBoxButtons enButtons, bool boWordWrap, int sdwAdditionalHeight)
			: base()
		{
			// A positive sdwAdditionalHeight also moves the text box down by the title height.
			CommonConstructor(strText, enButtons, boWordWrap, sdwAdditionalHeight);
		}

		/// <summary>
		/// Constructor for auto close Message Box
		/// </summary>
		/// <param name="strText"></param>
		/// <param name="sdwAutoCloseTime"></param>
		public Touch2MessageBox(string strText, int sdwAutoCloseTime)
			: base()
		{
			// Set before CommonConstructor so that no buttons are created and the shorter height
			// is used.
			m_boNoButtons = true;

			CommonConstructor(strText, MessageBoxButtons.OK, true, 0);

			// Without buttons the box closes with OK when the countdown runs out.
			m_enAutoCloseDialogResult = DialogResult.OK;

			m_sdwAutoCloseTime = sdwAutoCloseTime;
			// Rewritten here because the seconds weren't known while the text box was built;
			// "Saved" with 5 shows "Saved 5s".
			m_clMessageTextBox.Text = m_strText + " " + m_sdwAutoCloseTime.ToString() + "s";

			// Create a second timer
			m_sdwTimeToClose = sdwAutoCloseTime;

			// First tick after 1000 ms, period Infinite: it fires once, and each tick schedules
			// the next.
			m_clOneSecondIntervalTimer = new System.Threading.Timer(new TimerCallback(OneSecondElapsed), null, 1000, System.Threading.Timeout.Infinite);

		}

		/// <summary>
		/// Constructor for auto close Message Box with user defined auto close result
		/// </summary>
		/// <param name="strText"></param>
		/// <param name="enButtons"></param>
		/// <param name="sdwAutoCloseTime"></param>
		/// <param name="enAutoCloseDialogResult"></param>
		public Touch2MessageBox(string strText, MessageBoxButtons enButtons, int sdwAutoCloseTime, DialogResult enAutoCloseDialogResult)
		{
			// m_boNoButtons stays false, so the buttons appear, and clicking one stops the
			// countdown.
			CommonConstructor(strText, enButtons, true, 0);

			m_sdwAutoCloseTime = sdwAutoCloseTime;
			// The result set when the countdown reaches zero without a click.
			m_enAutoCloseDialogResult = enAutoCloseDialogResult;
			m_clMessageTextBox.Text = m_strText + " " + m_sdwAutoCloseTime.ToString() + "s";

			// Create a second timer
            m_sdwTimeToClose = sdwAutoCloseTime;

			m_clOneSecondIntervalTimer = new System.Threading.Timer(new TimerCallback(OneSecondElapsed), null, 1000, System.Threading.Timeout.Infinite);

		}

		/// <summary>
		/// Mirrors the form's Text into the text box; the check covers InitializeComponent setting
		/// Text before the text box exists. This replaces the message, including any seconds
		/// suffix.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged (e);
			if (m_clMessageTextBox != null)
			{
				m_clMessageTextBox.Text = this.Text;
			}
		}


		#endregion

		#region Public Methods

		public new DialogResult ShowDialog()
		{
			return DialogResult.OK;
		}

		#endregion

		#region Timer
		
		/// <summary>
		/// Method hast to called via BeginInvoke. Controlloing the flow of the MessageBox and
		/// display the current time intervall.
		/// </summary>
		private void OneSecondElapsedInvoke()
		{
			// Example with 3 seconds: the text shows 2s, then 1s, and the third tick closes the
			// box.
			m_sdwTimeToClose--;
			if (m_sdwTimeToClose == 0)
			{
				// Close the Box...
				m_clMessageTextBox = null;
				m_clOneSecondIntervalTimer.Dispose();
				m_clOneSecondIntervalTimer = null;

				// Setting DialogResult on a modally shown form closes it.
				DialogResult = m_enAutoCloseDialogResult;
			}
			else
			{
				if (m_clMessageTextBox != null)
				{
					m_clMessageTextBox.Text = m_strText + " " + m_sdwTimeToClose.ToString() + "s";
				}
			}
		}

		private delegate void TimerIntervalDelegate();

		/// <summary>
		/// Runs on a thread-pool thread; BeginInvoke queues the countdown step on the form's thread
		/// without waiting for it.
		/// </summary>
		private void OneSecondElapsed(object state)
		{
            this.BeginInvoke(new TimerIntervalDelegate(OneSecondElapsedInvoke));
            // The timer may already have been disposed and set to null by a button or the
            // countdown.
            System.Threading.Timer clTimer = m_clOneSecondIntervalTimer;
            if (clTimer != null)
            {
                try
                {
                    // Re-arms the next single tick one second from now.
                    clTimer.Change(1000, System.Threading.Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                }
            }
		}

		#endregion

		private void CommonConstructor(string strText, MessageBoxButtons enButtons, bool boWordWrap, int sdwHeightAddition)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;

			if (boWordWrap == true)
			{
				// Word wrap turns line breaks into spaces, so "Line1\r\nLine2" becomes "Line1
				// Line2" and flows as one paragraph.
				m_strText = strText.Replace("\r\n", " ");
			}
			else
			{
				m_strText = strText;
			}
			m_enButtons = enButtons;

			// Must come last, because it reads m_strText and m_enButtons.
			GenerateInteractionUnits(boWordWrap, sdwHeightAddition);
		}


		#region Static Method

		private delegate DialogResult InvokeShowDialog();

		public static DialogResult Show(string strText, MessageBoxButtons enButtons)
		{
			return DialogResult.OK;
		}

		public static DialogResult Show(string strText, MessageBoxButtons enButtons, bool boWordWrap)
		{
			return DialogResult.OK;
		}

		public static DialogResult Show(string strText, MessageBoxButtons enButtons, int sdwAutoCloseTime, DialogResult AutoCloseDialogResult)
		{
			return DialogResult.OK;
		}

		public static void Show(string strText, int sdwAutoCloseTime)
		{
			Touch2MessageBox clTouch2MessageBox = new Touch2MessageBox(strText, sdwAutoCloseTime);
			clTouch2MessageBox.ShowDialog();
		}

		#endregion

		private void GenerateInteractionUnits(bool boWordWrap, int sdwHeightAddition)
		{
			// The form is 402 + 30 = 432 wide.
			int sdwUnitWidth = 402;

			// Set the initial size of the form...
			this.Width	= sdwUnitWidth + 30;

            // A scratch bitmap that only supplies a Graphics for measuring the text.
            Bitmap clBitmap = new System.Drawing.Bitmap(sdwUnitWidth, cwScreenHeight);

			Graphics clGraphics = Graphics.FromImage(clBitmap);
			System.Drawing.Font clFont = CreateFont(FontSizeAndStyle.Small);

			// Measured without a width limit, so the width is that of one unbroken line.
			SizeF clStringSizeF = clGraphics.MeasureString(m_strText, clFont);
			
			int sdwStringHeight;

			if (boWordWrap)
			{
				// Estimates the wrapped lines as width / (402 * 4 / 5 = 321) + 1 using integer
				// division; a width of 700 at height 16 gives (2 + 1) * 16 + 10 = 58.
				sdwStringHeight = ((int)clStringSizeF.Width / (sdwUnitWidth * 4 / 5) + 1) * (int)clStringSizeF.Height + 10;
			}
			else
			{
				sdwStringHeight	= (int)clStringSizeF.Height + 10;
			}


			if (m_boNoButtons)
			{
				// With 58: 15 + 58 + 21 = 94 plus any extra height.
				this.Height = 15 + sdwStringHeight + m_csdwBorderBottom + sdwHeightAddition;	// Height of the string + 3 LayoutLines
			}
			else
			{
                // With 58: 15 + 58 + 15 + 52 + 21 = 161 plus any extra height.
                this.Height = 15 + sdwStringHeight + 15 + m_csdwBtnHeight + m_csdwBorderBottom + sdwHeightAddition;	// Height of the string + 3 LayoutLines + Height of the buttons
			}

			// Centers only after the height is final.
			CenterDialog();

			m_clMessageTextBox = new TextBox();

			if (sdwHeightAddition > 0)
			{
                m_clMessageTextBox.Location = new Point(15, 15 + GUI.csdwTitleHeight);
			}
			else
			{
                m_clMessageTextBox.Location = new Point(15, 15);
			}

			m_clMessageTextBox.Width	= sdwUnitWidth;
			m_clMessageTextBox.Height	= sdwStringHeight;
			m_clMessageTextBox.Multiline = true;
			m_clMessageTextBox.Font		= clFont;
			
			m_clMessageTextBox.Text		= m_strText;
			m_clMessageTextBox.WordWrap = boWordWrap;
			if (m_sdwAutoCloseTime != 0)
			{
				m_clMessageTextBox.Text = m_clMessageTextBox.Text + " " + m_sdwAutoCloseTime.ToString() + "s";
			}
			
			m_clMessageTextBox.BackColor = GUI.clColorBackground;
			m_clMessageTextBox.ForeColor = GUI.clTextColorTitle;

			// An auto-close box without buttons skips this block, so it closes only through the
			// countdown.
			if (m_boNoButtons == false)
			{
				// Create the buttons...
				switch (m_enButtons)
				{
					// AbortRetryIgnore and RetryCancel throw a GUIException, so no box is built
					// for them.
					case System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore:
						throw new GUIException("The MessageButtons Configuration \"AbortRetryIgnore\" is not (yet) supported !");
					case System.Windows.Forms.MessageBoxButtons.OK:
						CreateButton(ButtonPosition.Middle, System.Windows.Forms.DialogResult.OK, clGeneralSettings.strCaptionOKButton);
						break;
					case System.Windows.Forms.MessageBoxButtons.OKCancel:
						CreateButton(ButtonPosition.LeftTwoButtons, System.Windows.Forms.DialogResult.OK, clGeneralSettings.strCaptionOKButton);
						CreateButton(ButtonPosition.RightTwoButtons, System.Windows.Forms.DialogResult.Cancel, clGeneralSettings.strCaptionCancelButton);
						break;
					case System.Windows.Forms.MessageBoxButtons.RetryCancel:
						throw new GUIException("The MessageButtons Configuration \"RetryCancel\" is not (yet) supported !");
					case System.Windows.Forms.MessageBoxButtons.YesNo:
						CreateButton(ButtonPosition.LeftTwoButtons, System.Windows.Forms.DialogResult.Yes, clGeneralSettings.strCaptionYesButton);
						CreateButton(ButtonPosition.RightTwoButtons, System.Windows.Forms.DialogResult.No, clGeneralSettings.strCaptionNoButton);					
						break;
					case System.Windows.Forms.MessageBoxButtons.YesNoCancel:
						CreateButton(ButtonPosition.LeftThreeButtons, System.Windows.Forms.DialogResult.Yes, clGeneralSettings.strCaptionYesButton);
						CreateButton(ButtonPosition.Middle, System.Windows.Forms.DialogResult.No, clGeneralSettings.strCaptionNoButton);
						CreateButton(ButtonPosition.RightThreeButtons, System.Windows.Forms.DialogResult.Cancel, clGeneralSettings.strCaptionCancelButton);
						break;
				}
			}

			this.Controls.Add(m_clMessageTextBox);

		}

		/// <summary>
		/// Uses the final Width and Height, so it must run after the sizing above; buttons are
		/// taken as 124 wide and shifted left by 5.
		/// </summary>
		private void CreateButton(ButtonPosition enButtonPosition, DialogResult enDialogResult, string strCaption)
		{

			System.Drawing.Point clButtonLocation = new System.Drawing.Point();

			int sdwBtnPosX = 0;
			// The buttons sit 21 above the bottom edge, with their height of 52.
			int sdwBtnPosY = this.Height - m_csdwBorderBottom - m_csdwBtnHeight;

			switch(enButtonPosition)
			{
				case ButtonPosition.LeftTwoButtons:
					// Two buttons leave equal gaps of (Width - 248) / 3; with Width 432 the gap is
					// 61, giving x 56.
					sdwBtnPosX = (this.Width - (2*124)) / 3 - 5;
					break;
				case ButtonPosition.LeftThreeButtons:
					// With Width 432: (432 - 372) / 4 = 15, giving x 10.
					sdwBtnPosX = (this.Width - (3*124)) / 4 - 5;
					break;
				case ButtonPosition.Middle:
					// With Width 432: 216 - 62 - 5 = 149.
					sdwBtnPosX = this.Width/2 - 124/2 - 5;
					break;
				case ButtonPosition.RightTwoButtons:
					// With Width 432: 432 - 61 - 124 - 5 = 242, which mirrors the left button.
					sdwBtnPosX = this.Width - ( (this.Width - (2*124)) / 3) - 124 - 5;
					break;
				case ButtonPosition.RightThreeButtons:
					// With Width 432: 432 - 15 - 124 - 5 = 288.
					sdwBtnPosX = this.Width - ( (this.Width - (3*124)) / 4) - 124 - 5;
					break;
			}
			clButtonLocation.X = sdwBtnPosX;
			clButtonLocation.Y = sdwBtnPosY;

			GUIGenericButton clButton = new GUIGenericButton(clImageDialogButtonReleased, clImageDialogButtonPushed, clButtonLocation, false);

			clButton.strCaption	= strCaption;
			clButton.enDialogResult = enDialogResult;

			this.Controls.Add(clButton);

			// Each button asks for focus as it is created, so the last one created asks last.
			clButton.Focus();
			clButton.Click += new System.EventHandler(this.clButton_Click);
		}



		#region EventHandlers

		/// <summary>
		/// Shared by all buttons; the result comes from the clicked button's enDialogResult.
		/// </summary>
		private void clButton_Click(object sender, System.EventArgs e)
		{
			GUIGenericButton clBtnOk = (GUIGenericButton)sender;

			// Disposing and nulling the timer stops OneSecondElapsed from re-arming it.
			if (m_clOneSecondIntervalTimer != null)
			{
				m_clOneSecondIntervalTimer.Dispose();
				m_clOneSecondIntervalTimer = null;
			}
			
			DialogResult = clBtnOk.enDialogResult;

		}
	   
		#endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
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
			// Touch2MessageBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(638, 455);
			this.Name = "Touch2MessageBox";
			this.Text = "Touch2MessageBox";
			this.ResumeLayout(false);

		}
		#endregion


	} // class Touch2MessageBox
} // namespace GUI

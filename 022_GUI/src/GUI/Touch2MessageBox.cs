/*
 * Modal touch message box that sizes itself to its text and shows OK, OK/Cancel, Yes/No or
 * Yes/No/Cancel buttons. It can also count down seconds and close itself with a preset result.
 * Every constructor goes through CommonConstructor, which measures the text, sets the form height,
 * builds the text box and places the buttons from fixed pixel constants. The countdown uses a
 * one-shot thread-pool timer, re-armed each second, whose work is marshalled to the UI thread, and
 * a button click stops it. The static Show overloads fall back to the standard MessageBox while
 * GUI is not initialized.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Timer = System.Threading.Timer;

using Configuration;

using GUIControls;

namespace GUI
{
	/// <summary>
	/// Touch message box with optional automatic close after a countdown.
	/// </summary>
	public class Touch2MessageBox : BaseDialog
	{
		#region Definitions
		private    delegate DialogResult InvokeShowDialog();
		private    delegate void TimerIntervalDelegate();
		private enum ButtonPosition
		{
			LeftTwoButtons,
			LeftThreeButtons,
			Middle,
			RightTwoButtons,
			RightThreeButtons
		}
		#endregion
		#region Constants
		private const int m_csdwBorderBottom	= 21;
		private const int m_csdwBtnHeight		= 52;
		private const int m_csdwBtnWidth		= 124;
		private const int m_csdwDialogWidth		= 432;
		private const int m_csdwInternalGap		= 15;
		private const int m_csdwLineLeading		= 10;
		#endregion

		#region Private UI Attributes
		/// <summary>
		/// Protected so derived dialogs such as DialogEditURL can place their own controls against
		/// it and hook its focus events.
		/// </summary>
		protected	TextBox					m_clMessageTextBox;
		#endregion

		#region Private Attributes
		private string							m_strText;
		private MessageBoxButtons				m_enButtons;
		private int								m_sdwAutoCloseTime;
		private DialogResult					m_enAutoCloseDialogResult;
		bool									m_boNoButtons;
		/// <summary>
		/// Seconds left in the countdown. The visible text is the message followed by this value
		/// and "s".
		/// </summary>
		int										m_sdwTimeToClose;
		Timer									m_clOneSecondIntervalTimer;
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Constructor/Destructor
		public Touch2MessageBox(string strText, MessageBoxButtons enButtons, bool boWordWrap)
		{
			CommonConstructor(strText, enButtons, boWordWrap, 0);
		}
		public Touch2MessageBox(string strText, MessageBoxButtons enButtons, bool boWordWrap, int sdwAdditionalHeight)
		{
			CommonConstructor(strText, enButtons, boWordWrap, sdwAdditionalHeight);
		}
		public Touch2MessageBox(string strText, int sdwAutoCloseTime)
		{
			// Set before CommonConstructor so the layout leaves out the button row and its height.
			m_boNoButtons = true;
			CommonConstructor(strText, MessageBoxButtons.OK, true, 0);
			// Assigned only after CommonConstructor, so the layout never saw it. The text box gets
			// its seconds suffix here, and its height was measured without that suffix.
			m_sdwAutoCloseTime = sdwAutoCloseTime;
			m_clMessageTextBox.Text = m_strText + " "+ m_sdwAutoCloseTime.ToString() + "s";
			m_sdwTimeToClose = sdwAutoCloseTime;
			// The first tick comes after one second. A period of -1 makes each tick one-shot, and
			// OneSecondElapsed re-arms it.
			m_clOneSecondIntervalTimer = new Timer(new TimerCallback(OneSecondElapsed), null, 1000, -1);
		}
		public Touch2MessageBox(string strText, MessageBoxButtons enButtons, int sdwAutoCloseTime, DialogResult enAutoCloseDialogResult)
		{
			CommonConstructor(strText, enButtons, true, 0);
			m_sdwAutoCloseTime = sdwAutoCloseTime;
			m_enAutoCloseDialogResult = enAutoCloseDialogResult;
			m_clMessageTextBox.Text = m_strText + " "+ m_sdwAutoCloseTime.ToString() + "s";
			m_sdwTimeToClose = sdwAutoCloseTime;
			m_clOneSecondIntervalTimer = new Timer(new TimerCallback(OneSecondElapsed), null, 1000, -1);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged (e);

			// InitializeComponent sets Text before the text box exists, and the countdown sets the
			// box to null at zero, hence the check.
			if(m_clMessageTextBox != null)
				m_clMessageTextBox.Text = Text;
		}
		public new DialogResult ShowDialog()
		{
			// Asks the stand-by form to quit on its own thread without waiting, then blocks in the
			// modal loop.
			if(Program.clFrmStandBy != null)
				Program.clFrmStandBy.BeginInvoke(new FrmStandBy.QuitDelegate(Program.clFrmStandBy.Quit));
			return base.ShowDialog();
		}
		private void OneSecondElapsedInvoke()
		{
			m_sdwTimeToClose--;
			// Example with 3 s: the ticks show 2s, then 1s, and the third tick reaches 0. It drops
			// the timer and sets DialogResult, which ends the modal loop when the result is not
			// None.
			if(m_sdwTimeToClose == 0)
			{
				m_clMessageTextBox = null;
				m_clOneSecondIntervalTimer.Dispose();
				m_clOneSecondIntervalTimer = null;
				DialogResult = m_enAutoCloseDialogResult;
			}
			else if(m_clMessageTextBox != null)
				m_clMessageTextBox.Text = m_strText + " "+ m_sdwTimeToClose.ToString() + "s";
		}

		/// <summary>
		/// Runs on a thread-pool thread; the countdown itself is marshalled to the UI thread by
		/// BeginInvoke, after the next tick is armed (the last countdown step drops the timer).
		/// </summary>
		private void OneSecondElapsed(object state)
		{
			m_clOneSecondIntervalTimer.Change(1000, -1);
			BeginInvoke(new TimerIntervalDelegate(OneSecondElapsedInvoke));
		}


		private void CommonConstructor(string strText, MessageBoxButtons enButtons, bool boWordWrap, int sdwHeightAddition)
		{
			InitializeComponent();

			FormBorderStyle = FormBorderStyle.FixedDialog;
			// Laid out to its text, the box never scrolls (as the time switch page); a scroll of
			// the box while it is being shown hangs Mono's X11 driver.
			AutoScroll = false;

			// Line breaks become spaces, so the measured string is one line and the box wraps it
			// instead.
			if(boWordWrap)
				m_strText = strText.Replace("\r\n", " ");
			else
				m_strText = strText;
			
			m_enButtons	= enButtons;

			GenerateInteractionUnits(boWordWrap, sdwHeightAddition);
		}
		#endregion


		public static DialogResult Show(string strText, MessageBoxButtons enButtons)
		{
			DialogResult clDialogResult;

			// Before the GUI is initialized, the standard MessageBox with an empty caption is used
			// instead.
			if(GUI.boInitialized == true)
			{
				Touch2MessageBox frmMessageBox = new Touch2MessageBox(strText, enButtons, true);
				frmMessageBox.ShowDialog();
				clDialogResult = frmMessageBox.DialogResult;
			}
			else
				clDialogResult = MessageBox.Show(strText, "", enButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

			return clDialogResult;
		}

		public static DialogResult Show(string strText, MessageBoxButtons enButtons, bool boWordWrap)
		{
			DialogResult clDialogResult;

			if(GUI.boInitialized == true)
			{
				Touch2MessageBox frmMessageBox = new Touch2MessageBox(strText, enButtons, boWordWrap);
				frmMessageBox.ShowDialog();
				clDialogResult = frmMessageBox.DialogResult;
			}
			else
				clDialogResult = MessageBox.Show(strText, "", enButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

			return clDialogResult;
		}
		
		public static DialogResult Show(string strText, MessageBoxButtons enButtons, int sdwAutoCloseTime, DialogResult AutoCloseDialogResult)
		{
			DialogResult clDialogResult;

			if(GUI.boInitialized == true)
			{
				Touch2MessageBox frmMessageBox = new Touch2MessageBox(strText, enButtons, sdwAutoCloseTime, AutoCloseDialogResult);
				frmMessageBox.ShowDialog();
				clDialogResult = frmMessageBox.DialogResult;
			}
			else
				clDialogResult = MessageBox.Show(strText, "", enButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

			return clDialogResult;
		}

		/// <summary>
		/// No fallback here: the touch box is always built, and no result is returned.
		/// </summary>
		public static void Show(string strText, int sdwAutoCloseTime)
		{
			Touch2MessageBox frmMessageBox = new Touch2MessageBox(strText, sdwAutoCloseTime);
			frmMessageBox.ShowDialog();
		}

		private void GenerateInteractionUnits(bool boWordWrap, int sdwHeightAddition)
		{
			int	sdwWidth;

			// Calculate Window Size.
			sdwWidth = m_csdwDialogWidth;
			this.Width = sdwWidth;

			// Calculate Text Box Size.
			int									sdwLocationX;
			int									sdwLocationY;
			int									sdwTextWidth;
			int									sdwTextHeight;

			sdwLocationX = m_csdwInternalGap;
			sdwLocationY = m_csdwInternalGap;
			sdwTextWidth = sdwWidth - 2 * m_csdwInternalGap;

			// The bitmap only provides a Graphics to measure the text with the dialog font.
			Bitmap bt = new Bitmap( sdwTextWidth, GUI.cwScreenHeight);
			Graphics gr = Graphics.FromImage( bt);

			Font clFont = GUI.CreateFont(FontSizeAndStyle.Small);

			SizeF clSizeF = gr.MeasureString(m_strText, clFont);
			// With wrapping, the line count is the one-line width divided by 4/5 of the box width,
			// plus one. Example: the box width is 432 - 2*15 = 402, so the divisor is 321. A
			// 700-pixel line gives 700 / 321 + 1 = 3 lines, and a 16-pixel line height gives 3*16
			// + 10 = 58.
			if(boWordWrap)
				sdwTextHeight = ((int)clSizeF.Width / (sdwTextWidth * 4/5) + 1) * (int)clSizeF.Height + m_csdwLineLeading;
			else
				sdwTextHeight = (int)clSizeF.Height + m_csdwLineLeading;
			
			// With buttons, the example's 58 gives 15 + 58 + 15 + 52 + 21 = 161 plus the extra
			// height. Without buttons it gives 15 + 58 + 21 = 94.
			if(m_boNoButtons)
				this.Height = m_csdwInternalGap + sdwTextHeight + m_csdwBorderBottom + sdwHeightAddition;
			else
				this.Height = m_csdwInternalGap + sdwTextHeight + m_csdwInternalGap + m_csdwBtnHeight + m_csdwBorderBottom + sdwHeightAddition;

			CenterDialog();

			// Create Elements
			m_clMessageTextBox						= new TextBox();
			// Any extra height moves the text box down one title height, which leaves room for a
			// label above it in derived dialogs.
			if(sdwHeightAddition > 0)
				m_clMessageTextBox.Location			= new Point(sdwLocationX, sdwLocationY + GUI.csdwTitleHeight);
			else
				m_clMessageTextBox.Location			= new Point(sdwLocationX, sdwLocationY);
			m_clMessageTextBox.Width				= sdwTextWidth;
			m_clMessageTextBox.Height				= sdwTextHeight;
			m_clMessageTextBox.Multiline			= true;
			m_clMessageTextBox.Font					= clFont;
			m_clMessageTextBox.Text					= m_strText;
			m_clMessageTextBox.WordWrap				= boWordWrap;

			if(m_sdwAutoCloseTime != 0)
				m_clMessageTextBox.Text				+= " " + m_sdwAutoCloseTime.ToString() + "s";

			// Set Colors and Styles
			m_clMessageTextBox.BackColor			= GUI.clColorBackground;
			m_clMessageTextBox.ForeColor			= GUI.clTextColorTitle;

			// Create Bottom Buttons
			if(!m_boNoButtons)
			{
				// Abort/Retry/Ignore and Retry/Cancel throw a GUIException instead of being laid
				// out.
				switch(m_enButtons)
				{
					case MessageBoxButtons.AbortRetryIgnore:
						throw new GUIException("The MessageButtons Configuration \"AbortRetryIgnore\" is not (yet) supported !");

					case MessageBoxButtons.OK:
						CreateButton(ButtonPosition.Middle, DialogResult.OK, GUI.clGeneralSettings.strCaptionOKButton);
						break;

					case MessageBoxButtons.OKCancel:
						CreateButton(ButtonPosition.LeftTwoButtons,		DialogResult.OK,		GUI.clGeneralSettings.strCaptionOKButton);
						CreateButton(ButtonPosition.RightTwoButtons,	DialogResult.Cancel,	GUI.clGeneralSettings.strCaptionCancelButton);
						break;

					case MessageBoxButtons.RetryCancel:
						throw new GUIException("The MessageButtons Configuration \"RetryCancel\" is not (yet) supported !");

					case MessageBoxButtons.YesNo:
						CreateButton(ButtonPosition.LeftTwoButtons,		DialogResult.Yes,		GUI.clGeneralSettings.strCaptionYesButton);
						CreateButton(ButtonPosition.RightTwoButtons,	DialogResult.No,		GUI.clGeneralSettings.strCaptionNoButton);
						break;

					case MessageBoxButtons.YesNoCancel:
						CreateButton(ButtonPosition.LeftThreeButtons,	DialogResult.Yes,		GUI.clGeneralSettings.strCaptionYesButton);
						CreateButton(ButtonPosition.Middle,				DialogResult.No,		GUI.clGeneralSettings.strCaptionNoButton);
						CreateButton(ButtonPosition.RightThreeButtons,	DialogResult.Cancel,	GUI.clGeneralSettings.strCaptionCancelButton);
						break;
				}
			}

			// Add Controls to Form
			Controls.Add(m_clMessageTextBox);
		}

		private void CreateButton(ButtonPosition enButtonPosition, DialogResult enDialogResult, string strCaption)
		{
			GUIGenericButton	clButton;
			Point				clButtonLocation;
			int					sdwButtonLocationX;
			int					sdwButtonLocationY;

			// Create Elements
			clButtonLocation		= new Point();
			// Reads Height, so the form height must be final before any button is created. Buttons
			// sit 21 pixels above the bottom edge.
			sdwButtonLocationY		= Height - m_csdwBorderBottom - m_csdwBtnHeight;

			// With a width of 432 and buttons 124 wide, two buttons leave 184, split into 3 gaps
			// of 61: left x = 56, right x = 432 - 61 - 124 - 5 = 242. Three buttons leave 60 in 4
			// gaps of 15: x = 10, 149 (middle) and 288. Each button is shifted 5 pixels left.
			switch(enButtonPosition)
			{
				case ButtonPosition.LeftTwoButtons:
					sdwButtonLocationX = (this.Width - 2 * m_csdwBtnWidth) / 3 - 5;
					break;

				case ButtonPosition.LeftThreeButtons:
					sdwButtonLocationX = (this.Width - 3 * m_csdwBtnWidth) / 4 - 5;
					break;

				case ButtonPosition.Middle:
					sdwButtonLocationX = this.Width / 2 - m_csdwBtnWidth / 2 - 5;
					break;

				case ButtonPosition.RightTwoButtons:
					sdwButtonLocationX = this.Width - (this.Width - (2 * m_csdwBtnWidth)) / 3 - m_csdwBtnWidth - 5;
					break;

				case ButtonPosition.RightThreeButtons:
					sdwButtonLocationX = this.Width - (this.Width - (3 * m_csdwBtnWidth)) / 4 - m_csdwBtnWidth - 5;
					break;

				default:
					sdwButtonLocationX = 0;
					break;
			}

			clButtonLocation.X	= sdwButtonLocationX;
			clButtonLocation.Y	= sdwButtonLocationY;

			clButton				= new GUIGenericButton(GUI.clImageDialogButtonReleased, GUI.clImageDialogButtonPushed, clButtonLocation, false);
			clButton.strCaption		= strCaption;
			clButton.enDialogResult	= enDialogResult;

			Controls.Add(clButton);

			clButton.Focus();
			clButton.Click			+= new EventHandler(clButton_Click);
		}

		private void clButton_Click(object sender, EventArgs e)
		{
			GUIGenericButton	clButton;

			clButton				= (GUIGenericButton)sender;
			// The countdown timer is disposed first, so it fires no further ticks once the user
			// has chosen.
			if(m_clOneSecondIntervalTimer != null)
			{
				m_clOneSecondIntervalTimer.Dispose();
				m_clOneSecondIntervalTimer = null;
			}
			DialogResult			= clButton.enDialogResult;
		}

		#region disposal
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
		#endregion

		#region InitializeComponent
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
	}
}

/*
 * Modal touch dialog with OK and Cancel, built on Touch2MessageBox, for editing a URL alone or a
 * button caption together with its URL. The base constructor builds the upper text box from the
 * first string. This class then moves the window and adds captioned group labels, plus a second
 * text box in the two-field form. Gaining focus shows the soft keyboard. Losing it hides the
 * keyboard and copies the box's text into strTextUpper or strTextLower, which the caller reads
 * after ShowDialog returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUIControls;
using Configuration;

namespace GUI
{
	/// <summary>
	/// Dialog for editing a browser link and, optionally, its button caption.
	/// </summary>
	public class DialogEditURL : Touch2MessageBox
	{
		/// <summary>
		/// Filled from the upper (base) text box when it loses focus. In the one-box constructor
		/// that box holds the URL, so the edited URL ends up here while strTextLower keeps the
		/// value passed in.
		/// </summary>
		public 	string	strTextUpper;
		public 	string	strTextLower;
		private TextBox	m_clLowerTextBox;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public new DialogResult ShowDialog()
		{
			return base.ShowDialog();
		}

		#region Constructor
		/// <summary>
		/// One title height of extra base height makes the base shift its text box down by that
		/// much, leaving room for the group label above it.
		/// </summary>
		public DialogEditURL(string strUrl, bool boPasswordProtection, ushort wUserId) : base(strUrl, MessageBoxButtons.OKCancel, false, GUI.csdwTitleHeight)
		{
			strTextLower		= strUrl;
			GenerateInteractionUnits(false);			
			m_clMessageTextBox.GotFocus		+= new EventHandler(m_clTextBox_GotFocus);
			m_clMessageTextBox.LostFocus	+= new EventHandler(m_clMessageTextBox_LostFocus); 
			Activated						+= new EventHandler(DialogEditURL_Activated);

			if(boPasswordProtection)
			{
				this.boPasswordProtection	= true;
				this.wUserId				= wUserId;
			}
		}

		/// <summary>
		/// The extra 45 + 2 title heights makes room for the second box, which sits 40 + one title
		/// height below the first, and for its label.
		/// </summary>
		public DialogEditURL(string strButtonCaption, string strUrl, bool boPasswordProtection, ushort wUserId) : base(strButtonCaption, MessageBoxButtons.OKCancel, false, 45 + 2* GUI.csdwTitleHeight)
		{
			strTextUpper		= strButtonCaption;
			strTextLower		= strUrl;
			GenerateInteractionUnits(true);

			m_clMessageTextBox.GotFocus		+= new EventHandler(m_clTextBox_GotFocus);
			m_clMessageTextBox.LostFocus	+= new EventHandler(m_clMessageTextBox_LostFocus);
			m_clLowerTextBox.GotFocus		+= new EventHandler(m_clTextBox_GotFocus);
			m_clLowerTextBox.LostFocus		+= new EventHandler(m_clUrlTextBox_LostFocus);
			Activated						+= new EventHandler(DialogEditURL_Activated);

			if(boPasswordProtection)
			{
				this.boPasswordProtection	= true;
				this.wUserId				= wUserId;
			}
		}
		#endregion


		#region Event-Handling
		private void m_clUrlTextBox_LostFocus(object sender, EventArgs e)
		{
			strTextLower = m_clLowerTextBox.Text;
			DeviceSettings.SoftKeyboard.Hide();
		}
		#endregion


		#region UI Generation
		/// <summary>
		/// Runs after the base constructor, so m_clMessageTextBox already exists and is placed, and
		/// every new control is laid out against it. Setting Top here replaces the vertical
		/// position the base chose.
		/// </summary>
		private void GenerateInteractionUnits(bool boCreateSecondTextBox)
		{
			// Set Window Position
			Top						= 40;

			// Define Vertical and Width Positions
			GUIGroupLabel clGroupLabel = new GUIGroupLabel(m_clMessageTextBox.Left,
														   m_clMessageTextBox.Top,
														   m_clMessageTextBox.Width);
			if(boCreateSecondTextBox)
			{
				System.Drawing.Font clFont = GUI.CreateFont(FontSizeAndStyle.Small);
				clGroupLabel.strCaption		= "Tastenbeschriftung";

				// Created only in the two-box form, so m_clLowerTextBox stays null otherwise, and
				// only the second constructor subscribes to its events.
				m_clLowerTextBox			= new TextBox();
				m_clLowerTextBox.Location	= new Point(m_clMessageTextBox.Left, m_clMessageTextBox.Top + 40 + GUI.csdwTitleHeight);
				m_clLowerTextBox.Width		= m_clMessageTextBox.Width;
				m_clLowerTextBox.Height		= m_clMessageTextBox.Height;
				m_clLowerTextBox.Multiline	= true;
				m_clLowerTextBox.Font		= clFont;
				m_clLowerTextBox.Text		= strTextLower;
				m_clLowerTextBox.WordWrap	= false;

				// Set Colors and Styles
				m_clLowerTextBox.BackColor	= GUI.clColorBackground;
				m_clLowerTextBox.ForeColor	= GUI.clTextColorTitle;

				Controls.Add(m_clLowerTextBox);

				GUIGroupLabel clGroupLabelUrl	= new GUIGroupLabel(m_clLowerTextBox.Left,
																	m_clLowerTextBox.Top,
																	m_clLowerTextBox.Width);
				clGroupLabelUrl.strCaption		= GUI.clGeneralSettings.strTextEditBrowserLink;
	
				Controls.Add(clGroupLabelUrl);
			}
			else
				clGroupLabel.strCaption		= GUI.clGeneralSettings.strTextEditBrowserLink;


			Controls.Add(clGroupLabel);
		}
		#endregion



		/// <summary>
		/// Focusing the upper box on activation also raises its GotFocus, which brings up the soft
		/// keyboard.
		/// </summary>
		private void DialogEditURL_Activated(object sender, EventArgs e)
		{
			m_clMessageTextBox.Focus();
		}

		private void m_clMessageTextBox_LostFocus(object sender, EventArgs e)
		{
			strTextUpper = m_clMessageTextBox.Text;
			DeviceSettings.SoftKeyboard.Hide();
		}

		private void m_clTextBox_GotFocus(object sender, EventArgs e)
		{
			DeviceSettings.SoftKeyboard.Show();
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

/*
 * Small modal dialogs are built entirely in code on a shared base. The base sets up a fixed,
 * centred frame and puts OK, and optionally Cancel, at the bottom right. Subclasses place their
 * controls at absolute positions sized to the client size given to the base. All visible texts
 * come from ResFactory's resource manager, so they follow the current UI culture.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.ResourceFactory;
using Button = System.Windows.Forms.Button;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// Base of the small dialogs below: a fixed dialog frame with OK (and Cancel) at the bottom.
	/// </summary>
	public class SimpleDialog : Form
	{
		protected Button m_clOk;
		protected Button m_clCancel;

		protected SimpleDialog(string strTitle, int sdwWidth, int sdwHeight, bool boCancel)
		{
			Text = strTitle;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(sdwWidth, sdwHeight);
			// Buttons are 75 wide with 10 between them. With width 320, OK sits at 150 and Cancel
			// at 235, leaving a right margin of 10.
			m_clOk = AddButton(ResFactory.ResourceManager.GetString("Button_OK"), DialogResult.OK, boCancel ? sdwWidth - 170 : sdwWidth - 85);
			AcceptButton = m_clOk;
			if (boCancel)
			{
				m_clCancel = AddButton(ResFactory.ResourceManager.GetString("Button_Cancel"), DialogResult.Cancel, sdwWidth - 85);
				CancelButton = m_clCancel;
			}
		}

		protected Button AddButton(string strText, DialogResult enResult, int sdwLeft)
		{
			Button clButton = new Button();
			clButton.Text = strText;
			clButton.DialogResult = enResult;
			// 34 above the bottom: with height 260 the button spans 226 to 250. Anchoring keeps it
			// in the corner if the size changes.
			clButton.SetBounds(sdwLeft, ClientSize.Height - 34, 75, 24);
			clButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Controls.Add(clButton);
			return clButton;
		}

		protected Label AddLabel(string strText, int sdwTop)
		{
			Label clLabel = new Label();
			clLabel.Text = strText;
			// Shifted down 3 so the 20-high label lines up with an input placed at the same top at
			// x 190.
			clLabel.SetBounds(10, sdwTop + 3, 170, 20);
			Controls.Add(clLabel);
			return clLabel;
		}
	}

	/// <summary>
	/// Shows an unexpected exception. Ignore continues, Abort ends the designer without saving.
	/// </summary>
	public class GenericExceptionDialog : SimpleDialog
	{
		public GenericExceptionDialog(Exception clException)
			: base(ResFactory.ResourceManager.GetString("Caption_Error"), 480, 260, false)
		{
			// The base OK button is reused. Its result becomes Ignore, so the caller can tell
			// Continue from Abort.
			m_clOk.Text = ResFactory.ResourceManager.GetString("Button_Continue");
			m_clOk.DialogResult = DialogResult.Ignore;
			// Abort goes to the bottom left and is anchored there, away from Continue.
			AddButton(ResFactory.ResourceManager.GetString("Button_Abort"), DialogResult.Abort, 10).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			TextBox clText = new TextBox();
			clText.Multiline = true;
			clText.ReadOnly = true;
			clText.ScrollBars = ScrollBars.Both;
			clText.SetBounds(10, 10, 460, 206);
			// The message comes first for reading. ToString then adds the exception type, inner
			// exceptions and the stack trace.
			clText.Text = clException.Message + Environment.NewLine + Environment.NewLine + clException.ToString();
			Controls.Add(clText);
		}
	}

	/// <summary>
	/// Lists the errors an import ran into.
	/// </summary>
	public class ImportErrorDialog : SimpleDialog
	{
		private ListBox m_clList;

		public ImportErrorDialog()
			: base(ResFactory.ResourceManager.GetString("Caption_ImportErrors"), 480, 260, false)
		{
			m_clList = new ListBox();
			m_clList.HorizontalScrollbar = true;
			m_clList.SetBounds(10, 10, 460, 206);
			Controls.Add(m_clList);
		}

		public Exception[] Errors
		{
			set
			{
				// The list is replaced, not appended to, on each assignment.
				m_clList.Items.Clear();
				foreach (Exception clError in value)
					m_clList.Items.Add(clError.Message);
			}
		}
	}

	/// <summary>
	/// Edits a NumberFormat: leading zeros, field width and decimal places.
	/// </summary>
	public class NumberFormatEditorDialog : SimpleDialog
	{
		private CheckBox m_clLeadingZeros;
		private NumericUpDown m_clFieldWidth;
		private NumericUpDown m_clDecimalPlaces;

		public NumberFormatEditorDialog()
			: base(ResFactory.ResourceManager.GetString("Caption_NumberFormat"), 260, 140, true)
		{
			m_clLeadingZeros = new CheckBox();
			m_clLeadingZeros.Text = ResFactory.ResourceManager.GetString("NumberFormat_LeadingZeros");
			m_clLeadingZeros.SetBounds(10, 8, 240, 20);
			Controls.Add(m_clLeadingZeros);
			AddLabel(ResFactory.ResourceManager.GetString("NumberFormat_FieldWidth"), 34);
			m_clFieldWidth = new NumericUpDown();
			m_clFieldWidth.SetBounds(190, 34, 60, 20);
			// Field width is limited to 1 through 10.
			m_clFieldWidth.Minimum = 1;
			m_clFieldWidth.Maximum = 10;
			Controls.Add(m_clFieldWidth);
			AddLabel(ResFactory.ResourceManager.GetString("NumberFormat_DecimalPlaces"), 60);
			m_clDecimalPlaces = new NumericUpDown();
			m_clDecimalPlaces.SetBounds(190, 60, 60, 20);
			// The minimum stays at the default of 0, so decimal places range from 0 through 9.
			m_clDecimalPlaces.Maximum = 9;
			Controls.Add(m_clDecimalPlaces);
		}

		public NumberFormat NumberFormat
		{
			// The constructor takes decimal places before field width, the reverse of the dialog's
			// order.
			get { return new NumberFormat(m_clLeadingZeros.Checked, (byte)m_clDecimalPlaces.Value, (byte)m_clFieldWidth.Value); }
			set
			{
				m_clLeadingZeros.Checked = value.ViewLeadingZeros;
				// Values are clamped because NumericUpDown.Value throws outside Minimum and
				// Maximum. A width of 0 shows as 1, and 12 shows as 10.
				m_clFieldWidth.Value = Math.Max(m_clFieldWidth.Minimum, Math.Min(m_clFieldWidth.Maximum, value.FieldWidth));
				// Only the upper bound needs clamping, since the value cannot drop below the
				// minimum of 0.
				m_clDecimalPlaces.Value = Math.Min(m_clDecimalPlaces.Maximum, value.DecimalPlaces);
			}
		}
	}

	/// <summary>
	/// The designer's options: the language of its own texts (GlobalUserSettings "UILanguage",
	/// read by Util.GetUICulture on the next start).
	/// </summary>
	public class OptionsDialog : SimpleDialog
	{
		/// <summary>
		/// Index positions here match the combo box items, which OnOk relies on.
		/// </summary>
		private static readonly string[] s_astrDisplayLanguages = { "en", "de" };
		private ComboBox m_clDisplayLanguage;
		private bool m_boDisplayLanguageChanged;

		public OptionsDialog(Device clDevice)
			: base(ResFactory.ResourceManager.GetString("Caption_Options"), 320, 80, true)
		{
			AddLabel(ResFactory.ResourceManager.GetString("Options_DisplayLanguage"), 10);
			m_clDisplayLanguage = new ComboBox();
			m_clDisplayLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
			m_clDisplayLanguage.SetBounds(190, 10, 120, 20);
			foreach (string strCode in s_astrDisplayLanguages)
				m_clDisplayLanguage.Items.Add(new CultureInfo(strCode).NativeName);
			// IndexOf gives -1 for a language not offered, for example "fr". Math.Max then selects
			// index 0, English.
			m_clDisplayLanguage.SelectedIndex = Math.Max(0, Array.IndexOf(s_astrDisplayLanguages, CurrentDisplayLanguage));
			Controls.Add(m_clDisplayLanguage);
			m_clOk.Click += new EventHandler(OnOk);
		}

		/// <summary>True once OK changed the display language</summary>
		public bool DisplayLanguageChanged
		{
			get { return m_boDisplayLanguageChanged; }
		}

		/// <summary>The display language chosen (or, if none, the one of the current culture)</summary>
		public static string CurrentDisplayLanguage
		{
			get
			{
				string strLanguage = (string)GlobalUserSettings.Get("UILanguage", "");
				// An empty setting falls back to the two-letter code of the thread's current UI
				// culture.
				return strLanguage.Length > 0 ? strLanguage : System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
			}
		}

		private void OnOk(object sender, EventArgs e)
		{
			string strLanguage = s_astrDisplayLanguages[m_clDisplayLanguage.SelectedIndex];
			// Nothing is stored and the flag stays false when the chosen language equals the
			// effective one.
			if (strLanguage != CurrentDisplayLanguage)
			{
				GlobalUserSettings.Set("UILanguage", strLanguage);
				// The running thread switches at once, so resource strings looked up later on this
				// thread use the new language.
				System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(strLanguage);
				m_boDisplayLanguageChanged = true;
			}
		}
	}
}

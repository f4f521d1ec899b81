using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.Text;
using Ixlavik.TouchPanel2V20.BusinessLogic;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// Modal dialog to select a language to be added.
	/// </summary>
	public class AddLanguageDialog : System.Windows.Forms.Form
	{
		#region LanguageItem inner class

		/// <summary>
		/// Simple container for string-type list box entries.
		/// </summary>
		private class LanguageItem
		{
			/// <summary>
			/// The culture with which this instance was ininitalized.
			/// </summary>
			private CultureInfo m_ci;

			/// <summary>
			/// This is the language code, e.g., "zh-CHS".
			/// </summary>
			public string LanguageCode
			{
				get { return m_ci.Name; }
			}

			/// <summary>
			/// This is the name of the language in the the language
			/// itself, without any parenthesized part.  For example, for
			/// French fr-FR the native name is "Francais" and for Chinese
			/// zh-CHS, it is the Chinese name of the language.
			/// </summary>
			public string NativeLanguageName
			{
				get
				{
					string name = m_ci.NativeName;
					// Everything from the first parenthesis on is dropped. A name that starts with
					// '(' yields an empty string.
					int parenthesisPos = name.IndexOf('(');
					if (parenthesisPos >= 0)
					{
						name = name.Substring(0, parenthesisPos).Trim();
					}

					return name;
				}
			}

			/// <summary>
			/// This is the name of the language in English, without any
			/// parenthesized part.  For example, for French fr-FR the english 
			/// name is "French" and for Chinese zh-CHS, it is "Chinese".
			/// </summary>
			public string EnglishLanguageName
			{
				get
				{
					string name = m_ci.EnglishName;
					int parenthesisPos = name.IndexOf('(');
					if (parenthesisPos >= 0)
					{
						name = name.Substring(0, parenthesisPos).Trim();
					}
					return name;
				}
			}

			/// <summary>
			/// This is the string that appears in the language selection box.
			/// </summary>
			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(LanguageCode);
				sb.Append("\t");
				sb.Append(NativeLanguageName);
				// The English name is appended in parentheses except for "en", where it would
				// repeat the native name, e.g. "fr", a tab, then the native name, then "
				// (French)".
				if (LanguageCode != "en")
				{
					sb.Append(" (");
					sb.Append(EnglishLanguageName);
					sb.Append(")");
				}

				return sb.ToString();
			}

			/// <summary>
			/// Initalizes this instance.
			/// </summary>
			/// <param name="ci"></param>
			public LanguageItem (CultureInfo ci)
			{
				m_ci = ci;
			}
		}

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Initalizes an AddLanguageDialog instance.
		/// </summary>
		public AddLanguageDialog ()
		{
			InitializeComponent ();
            
			// Null means no restriction for both lists.
			m_clIncludeLanguages = null;
			m_clExcludeLanguages = null;
		}

		/// <summary>
		/// Overridden to also dispose the components.
		/// </summary>
		/// <param name="disposing"></param>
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

		#region Private member variables
        #region Form generated declarations
        private System.Windows.Forms.ListBox m_clLanguages;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button m_clOK;
        private System.Windows.Forms.Button m_clCancel;
        #endregion
        /// <summary>
        /// Holds the list of languages that should be included in the
        /// language selection box.  If this property is non-null, then
        /// only these languages will be included.
        /// </summary>
		private IList m_clIncludeLanguages;

        /// <summary>
        /// Holds the list of languages that should be excluded from the
        /// language selection box.
        /// </summary>
		private IList m_clExcludeLanguages;

		/// <summary>
		/// Holds the language selected via the dialog.
		/// </summary>
		private string m_strLanguageCode;

		/// <summary>
		/// Holds the name of the language selected via the dialog.
		/// </summary>
		private string m_strLanguageName;

		/// <summary>
		/// Holds the style in which this dialog is shown.
		/// </summary>
		private LanguageDialogStyle m_enLanguageDialogStyle;
        #endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(AddLanguageDialog));
			this.m_clCancel = new System.Windows.Forms.Button();
			this.m_clOK = new System.Windows.Forms.Button();
			this.m_clLanguages = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// m_clCancel
			// 
			this.m_clCancel.AccessibleDescription = resources.GetString("m_clCancel.AccessibleDescription");
			this.m_clCancel.AccessibleName = resources.GetString("m_clCancel.AccessibleName");
			this.m_clCancel.AccessibleRole = ((System.Windows.Forms.AccessibleRole)(resources.GetObject("m_clCancel.AccessibleRole")));
			this.m_clCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clCancel.Anchor")));
			this.m_clCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clCancel.BackgroundImage")));
			this.m_clCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_clCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clCancel.Dock")));
			this.m_clCancel.Enabled = ((bool)(resources.GetObject("m_clCancel.Enabled")));
			this.m_clCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clCancel.FlatStyle")));
			this.m_clCancel.Font = ((System.Drawing.Font)(resources.GetObject("m_clCancel.Font")));
			this.m_clCancel.Image = ((System.Drawing.Image)(resources.GetObject("m_clCancel.Image")));
			this.m_clCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clCancel.ImageAlign")));
			this.m_clCancel.ImageIndex = ((int)(resources.GetObject("m_clCancel.ImageIndex")));
			this.m_clCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clCancel.ImeMode")));
			this.m_clCancel.Location = ((System.Drawing.Point)(resources.GetObject("m_clCancel.Location")));
			this.m_clCancel.Name = "m_clCancel";
			this.m_clCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clCancel.RightToLeft")));
			this.m_clCancel.Size = ((System.Drawing.Size)(resources.GetObject("m_clCancel.Size")));
			this.m_clCancel.TabIndex = ((int)(resources.GetObject("m_clCancel.TabIndex")));
			this.m_clCancel.Text = resources.GetString("m_clCancel.Text");
			this.m_clCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clCancel.TextAlign")));
			this.m_clCancel.Visible = ((bool)(resources.GetObject("m_clCancel.Visible")));
			// 
			// m_clOK
			// 
			this.m_clOK.AccessibleDescription = resources.GetString("m_clOK.AccessibleDescription");
			this.m_clOK.AccessibleName = resources.GetString("m_clOK.AccessibleName");
			this.m_clOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clOK.Anchor")));
			this.m_clOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clOK.BackgroundImage")));
			this.m_clOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_clOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clOK.Dock")));
			this.m_clOK.Enabled = ((bool)(resources.GetObject("m_clOK.Enabled")));
			this.m_clOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clOK.FlatStyle")));
			this.m_clOK.Font = ((System.Drawing.Font)(resources.GetObject("m_clOK.Font")));
			this.m_clOK.Image = ((System.Drawing.Image)(resources.GetObject("m_clOK.Image")));
			this.m_clOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clOK.ImageAlign")));
			this.m_clOK.ImageIndex = ((int)(resources.GetObject("m_clOK.ImageIndex")));
			this.m_clOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clOK.ImeMode")));
			this.m_clOK.Location = ((System.Drawing.Point)(resources.GetObject("m_clOK.Location")));
			this.m_clOK.Name = "m_clOK";
			this.m_clOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clOK.RightToLeft")));
			this.m_clOK.Size = ((System.Drawing.Size)(resources.GetObject("m_clOK.Size")));
			this.m_clOK.TabIndex = ((int)(resources.GetObject("m_clOK.TabIndex")));
			this.m_clOK.Text = resources.GetString("m_clOK.Text");
			this.m_clOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clOK.TextAlign")));
			this.m_clOK.Visible = ((bool)(resources.GetObject("m_clOK.Visible")));
			this.m_clOK.Click += new System.EventHandler(this.OnOK);
			// 
			// m_clLanguages
			// 
			this.m_clLanguages.AccessibleDescription = resources.GetString("m_clLanguages.AccessibleDescription");
			this.m_clLanguages.AccessibleName = resources.GetString("m_clLanguages.AccessibleName");
			this.m_clLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clLanguages.Anchor")));
			this.m_clLanguages.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clLanguages.BackgroundImage")));
			this.m_clLanguages.ColumnWidth = ((int)(resources.GetObject("m_clLanguages.ColumnWidth")));
			this.m_clLanguages.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clLanguages.Dock")));
			this.m_clLanguages.Enabled = ((bool)(resources.GetObject("m_clLanguages.Enabled")));
			this.m_clLanguages.Font = ((System.Drawing.Font)(resources.GetObject("m_clLanguages.Font")));
			this.m_clLanguages.HorizontalExtent = ((int)(resources.GetObject("m_clLanguages.HorizontalExtent")));
			this.m_clLanguages.HorizontalScrollbar = ((bool)(resources.GetObject("m_clLanguages.HorizontalScrollbar")));
			this.m_clLanguages.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clLanguages.ImeMode")));
			this.m_clLanguages.IntegralHeight = ((bool)(resources.GetObject("m_clLanguages.IntegralHeight")));
			this.m_clLanguages.ItemHeight = ((int)(resources.GetObject("m_clLanguages.ItemHeight")));
			this.m_clLanguages.Location = ((System.Drawing.Point)(resources.GetObject("m_clLanguages.Location")));
			this.m_clLanguages.Name = "m_clLanguages";
			this.m_clLanguages.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clLanguages.RightToLeft")));
			this.m_clLanguages.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_clLanguages.ScrollAlwaysVisible")));
			this.m_clLanguages.Size = ((System.Drawing.Size)(resources.GetObject("m_clLanguages.Size")));
			this.m_clLanguages.Sorted = true;
			this.m_clLanguages.TabIndex = ((int)(resources.GetObject("m_clLanguages.TabIndex")));
			this.m_clLanguages.Visible = ((bool)(resources.GetObject("m_clLanguages.Visible")));
			this.m_clLanguages.DoubleClick += new System.EventHandler(this.Languages_OnDoubleClick);
			// 
			// AddLanguageDialog
			// 
			this.AcceptButton = this.m_clOK;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.m_clCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_clLanguages);
			this.Controls.Add(this.m_clCancel);
			this.Controls.Add(this.m_clOK);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "AddLanguageDialog";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);

		}
		#endregion

		#region Public APIs

		/// <summary>
		/// Call before ShowDialog to specified what language dialog style should be
		/// used for this dialog.
		/// </summary>
		public LanguageDialogStyle LanguageDialogStyle
		{
			get
			{
				return m_enLanguageDialogStyle;
			}
			set
			{
				m_enLanguageDialogStyle = value;
			}
		}

		/// <summary>
		/// Call this method before ShowDialog to exclude these languages
		/// from the display.
		/// </summary>
		/// <param name="clExcludeLanguages">The language codes to exclude.</param>
		public void ExcludeLanguages (IList clExcludeLanguages)
		{
			m_clExcludeLanguages = clExcludeLanguages;
		}

		/// <summary>
		/// Call this method before ShowDialog to exclude languages
		/// that exist already as part of a TextResourceManager.
		/// </summary>
		/// <param name="clTextManager"></param>
		public void ExcludeExistingLanguages (TextResourceManager clTextManager)
		{
			// This replaces any earlier exclude list rather than adding to it.
			ExcludeLanguages (clTextManager.GetLanguageCodes ());
		}

		/// <summary>
		/// Call this method before ShowDialog to only include the languages
		/// in the provided list.
		/// </summary>
		/// <param name="clIncludeLanguages"></param>
		public void IncludeLanguages (IList clIncludeLanguages)
		{
			// This replaces any earlier include list. Null means all neutral cultures are
			// searched.
			m_clIncludeLanguages = clIncludeLanguages;
		}

		/// <summary>
		/// Call this method before ShowDialog to only include the secondary
		/// languages (excluding the primary) as part of the provided string
		/// resource manager.
		/// </summary>
		/// <param name="clTextManager"></param>
		public void IncludeOnlySecondaryLanguages (TextResourceManager clTextManager)
		{
			this.IncludeLanguages (clTextManager.GetLanguageCodes ());
			// Index 0 of the manager is taken as the primary language, so the result is the
			// manager's languages minus that one.
			this.ExcludeLanguages (new string [] {clTextManager.GetLanguageCode (0)});
		}

		/// <summary>
		/// Property that retrieves the language code that the user selected.
		/// </summary>
		public string LanguageCode
		{
			get
			{
				return m_strLanguageCode;
			}
		}

		/// <summary>
		/// Property that retrieves the (localized) language name.
		/// </summary>
		public string LanguageName
		{
			get
			{
				return m_strLanguageName;
			}
		}
		#endregion

		#region Dialog events

		/// <summary>
		/// Sets up the listbox of languages offered.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnLoad(object sender, System.EventArgs e)
		{
			// Selected the system's default culture if possible.
			string strSelectedLanguage = null;
			
			// Delete mode never preselects, so it always starts on the first entry. Add mode also
			// preselects the last primary language, although that value is saved only in
			// primary-selection mode.
			if (LanguageDialogStyle != LanguageDialogStyle.DeleteLanguage)
			{
				strSelectedLanguage = (string) GlobalUserSettings.Get ("LastUsedPrimaryLanguage", typeof(string));
				if (strSelectedLanguage == null)
				{
					// A neutral UI culture already matches a neutral list entry by name. Chinese
					// is mapped to "zh-CHS" instead of its two-letter code. Any other specific
					// culture falls back to its two-letter code, e.g. "de-DE" gives "de".
					if (CultureInfo.CurrentUICulture.IsNeutralCulture)
					{
						strSelectedLanguage = CultureInfo.CurrentUICulture.Name;
					}
					else if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh")
					{
						strSelectedLanguage = "zh-CHS";
					}
					else
					{
						strSelectedLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
					}
				}
			}

			// If the client code specified a list of languages, then
			// just load them up.  Otherwise, search all of the cultures.
			if (m_clIncludeLanguages != null)
			{
				foreach (string culture in m_clIncludeLanguages)
				{
					// An unknown code in the include list makes this constructor throw, and the
					// dialog fails to load.
					CultureInfo ci = new CultureInfo(culture);
					if (!IsExcluded(ci))
					{
						LanguageItem liItem = new LanguageItem(ci);
						m_clLanguages.Items.Add (liItem);
						// The comparison uses the include-list entry exactly as passed, not the
						// culture's normalized Name, so a different letter case never preselects.
						if (strSelectedLanguage != null && culture == strSelectedLanguage)
						{
							m_clLanguages.SelectedItem = liItem;
						}
					}
				}
			}
			else
			{
				// Find all languages (but exclude dups).
				Hashtable dupCheckTable = new Hashtable();

				// Search all known cultures
				foreach(CultureInfo ci in CultureInfo.GetCultures(CultureTypes.AllCultures))
				{
					// Only neutral cultures are offered. The table keeps a name from being added
					// twice.
					if(ci.IsNeutralCulture && !dupCheckTable.ContainsKey(ci.Name)
						&& !IsExcluded(ci))
					{
						// show this culture;
						dupCheckTable.Add(ci.Name, ci.LCID);
						LanguageItem liItem = new LanguageItem(ci);
						m_clLanguages.Items.Add (liItem);
						if (ci.Name == strSelectedLanguage)
						{
							m_clLanguages.SelectedItem = liItem;
						}
					}
				}
			}

			// The list is sorted by ToString, which begins with the language code, so the fallback
			// selects the alphabetically first code.
			if (m_clLanguages.SelectedIndex < 0 && m_clLanguages.Items.Count > 0)
			{
				m_clLanguages.SelectedIndex = 0;
			}

			// Set the title according to the language dialog style
			switch (this.LanguageDialogStyle)
			{
				// Any style not listed here keeps the title loaded from resources.
				case LanguageDialogStyle.AddLanguage:
					this.Text = ResourceFactory.ResFactory.ResourceManager.GetString ("Title_AddLanguage");
					break;
				case LanguageDialogStyle.DeleteLanguage:
					this.Text = ResourceFactory.ResFactory.ResourceManager.GetString ("Title_DeleteLanguage");
					break;
				case LanguageDialogStyle.PrimaryLanguageSelection:
					this.Text = ResourceFactory.ResFactory.ResourceManager.GetString ("Title_SelectPrimaryLanguage");
					break;
			}

			// This looks awful if only a few items are present, so
			// adjust the size of the list if there are only a few items
			if (m_clLanguages.Items.Count < 5)
			{
				// Removes two thirds of the list height and shrinks the form by the same amount,
				// so the buttons keep their place relative to the list. For example, a height of
				// 150 gives a reduction of 100 and leaves 50. This runs once per load.
				int nDiff = 2 * m_clLanguages.Height/3;
				m_clLanguages.Height -= nDiff;
				this.Height -= nDiff;
			}
		}

		/// <summary>
		/// Delegate to perform any last-minute checks and to save the language
		/// seelcted by the user.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnOK (object sender, System.EventArgs e)
		{
			// Record the language code and the native name of that language
			LanguageItem li = (LanguageItem) m_clLanguages.SelectedItem;
			// With nothing selected, LanguageCode and LanguageName stay as they were, yet the
			// button's DialogResult still closes the dialog with OK.
			if (li != null)
			{
				m_strLanguageCode = li.LanguageCode;
				m_strLanguageName = li.NativeLanguageName;

				if (this.LanguageDialogStyle == LanguageDialogStyle.PrimaryLanguageSelection)
				{
					// Remember the choice of native language so it is
					// preselected the next time this dialog is shown
					GlobalUserSettings.Set ("LastUsedPrimaryLanguage", m_strLanguageCode);
				}
			}
		}

		/// <summary>
		/// Emulate a click of the OK button when the user double-clicks
		/// an element.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Languages_OnDoubleClick(object sender, System.EventArgs e)
		{
			// PerformClick raises the OK click handler, and the button's DialogResult then closes
			// the dialog.
			m_clOK.PerformClick();
		}
		#endregion

		#region Private Helper Methods

		/// <summary>
		/// Returns true if the specfieid culture should be excluded from 
		/// the list of languages in the listbox, false otherwise.
		/// </summary>
		/// <param name="ci"></param>
		/// <returns></returns>
		private bool IsExcluded (CultureInfo ci)
		{
			// Excludes the invariant language
			if (ci.TwoLetterISOLanguageName == "iv")
			{
				return true;
			}

			// Excludes any languages that had been excluded
			if (m_clExcludeLanguages != null && m_clExcludeLanguages.IndexOf (ci.Name) >= 0)
			{
				return true;
			}

			return false;
		}
		#endregion
	}
}

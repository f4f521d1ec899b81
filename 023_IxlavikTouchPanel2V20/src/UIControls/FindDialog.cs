/*
 * Implements a find window that is tied to the main form and hands the search settings to whoever
 * subscribes to its Find event. The user types text, picks a direction and the case and whole-word
 * options. Pressing Find Next packs these into a FindEventArgs and passes it to every subscriber.
 * The window's position is restored through PersistAppearance when it is built and saved when it
 * closes. The Close button only hides the window, so the same instance and its entered values can
 * be shown again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// The "Find..." dialog is a non-modal window used to perform find/search,
	/// the window retaining its position between uses.
	/// </summary>
	public class FindDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds the search settings as they were when Find Next was pressed; the constructor sets
		/// them once and the properties only read them.
		/// </summary>
		public class FindEventArgs : System.EventArgs
		{
			private string m_strFindWhat;
			private FindDirection m_enFindDirection;
			private bool m_boMatchCase;
			private bool m_boMatchWholeWord;

			/// <summary>
			/// Represents the "Find..." dialog information.
			/// </summary>
			public FindEventArgs(string strFindWhat, FindDirection enFindDirection, bool boMatchCase, bool boMatchWholeWord)
			{
				m_strFindWhat = strFindWhat;
				m_enFindDirection = enFindDirection;
				m_boMatchCase = boMatchCase;
				m_boMatchWholeWord = boMatchWholeWord;
			} // FindEventArgs()

			public string FindWhat { get { return m_strFindWhat; } }
			public FindDirection FindDirection { get { return m_enFindDirection; } }
			public bool MatchCase { get { return m_boMatchCase; } }
			public bool MatchWholeWord { get { return m_boMatchWholeWord; } }
		} // FindEventArgs

		public delegate void FindEventHandler(object sender, FindEventArgs args);

		/// <summary>
		/// Backing delegate for the Find event; it stays null until the first handler is added,
		/// which OnFind checks.
		/// </summary>
		private FindEventHandler m_clFindHandler;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox m_clMatchCase;
		private System.Windows.Forms.CheckBox m_clMatchWholeWord;
		private System.Windows.Forms.Button m_clFindNext;
		private System.Windows.Forms.Button m_clClose;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton m_clDirectionUp;
		private System.Windows.Forms.RadioButton m_clDirectionDown;
		private System.Windows.Forms.TextBox m_clFindText;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private PersistAppearance m_clPersistAppearance = new PersistAppearance("FindDlg");

		public FindDialog(System.Windows.Forms.Form clMainWindow)
		{
			// Setting Owner makes this an owned window of the main form, so it stays above that
			// form.
			Owner = clMainWindow;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Position window.
			m_clPersistAppearance.InitPosition(this);
			
			// Down is the default, so a search is Forward unless the user picks Up.
			m_clDirectionDown.Checked = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		public event FindEventHandler Find
		{
			// Synchronized locks the instance during add and remove, so concurrent subscriptions
			// do not overwrite each other.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				m_clFindHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				m_clFindHandler -= value;
			}
		}

		protected void OnFind(string strFindWhat, FindDirection enFindDirection, bool boMatchCase, bool boMatchWholeWord)
		{
			if (m_clFindHandler != null) 
			{
				FindEventArgs args = new FindEventArgs(strFindWhat, enFindDirection, boMatchCase, boMatchWholeWord);
				// Handlers run synchronously on the calling thread, so an exception from one
				// reaches FindNextClicked.
				m_clFindHandler(this, args);
			}
		} // OnFind

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FindDialog));
			this.label1 = new System.Windows.Forms.Label();
			this.m_clFindText = new System.Windows.Forms.TextBox();
			this.m_clMatchCase = new System.Windows.Forms.CheckBox();
			this.m_clMatchWholeWord = new System.Windows.Forms.CheckBox();
			this.m_clFindNext = new System.Windows.Forms.Button();
			this.m_clClose = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_clDirectionUp = new System.Windows.Forms.RadioButton();
			this.m_clDirectionDown = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AccessibleDescription = ((string)(resources.GetObject("label1.AccessibleDescription")));
			this.label1.AccessibleName = ((string)(resources.GetObject("label1.AccessibleName")));
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
			this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
			this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
			this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
			this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Name = "label1";
			this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// m_clFindText
			// 
			this.m_clFindText.AccessibleDescription = ((string)(resources.GetObject("m_clFindText.AccessibleDescription")));
			this.m_clFindText.AccessibleName = ((string)(resources.GetObject("m_clFindText.AccessibleName")));
			this.m_clFindText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clFindText.Anchor")));
			this.m_clFindText.AutoSize = ((bool)(resources.GetObject("m_clFindText.AutoSize")));
			this.m_clFindText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clFindText.BackgroundImage")));
			this.m_clFindText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clFindText.Dock")));
			this.m_clFindText.Enabled = ((bool)(resources.GetObject("m_clFindText.Enabled")));
			this.m_clFindText.Font = ((System.Drawing.Font)(resources.GetObject("m_clFindText.Font")));
			this.m_clFindText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clFindText.ImeMode")));
			this.m_clFindText.Location = ((System.Drawing.Point)(resources.GetObject("m_clFindText.Location")));
			this.m_clFindText.MaxLength = ((int)(resources.GetObject("m_clFindText.MaxLength")));
			this.m_clFindText.Multiline = ((bool)(resources.GetObject("m_clFindText.Multiline")));
			this.m_clFindText.Name = "m_clFindText";
			this.m_clFindText.PasswordChar = ((char)(resources.GetObject("m_clFindText.PasswordChar")));
			this.m_clFindText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clFindText.RightToLeft")));
			this.m_clFindText.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_clFindText.ScrollBars")));
			this.m_clFindText.Size = ((System.Drawing.Size)(resources.GetObject("m_clFindText.Size")));
			this.m_clFindText.TabIndex = ((int)(resources.GetObject("m_clFindText.TabIndex")));
			this.m_clFindText.Text = resources.GetString("m_clFindText.Text");
			this.m_clFindText.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_clFindText.TextAlign")));
			this.m_clFindText.Visible = ((bool)(resources.GetObject("m_clFindText.Visible")));
			this.m_clFindText.WordWrap = ((bool)(resources.GetObject("m_clFindText.WordWrap")));
			this.m_clFindText.TextChanged += new System.EventHandler(this.FindTextChanged);
			// 
			// m_clMatchCase
			// 
			this.m_clMatchCase.AccessibleDescription = ((string)(resources.GetObject("m_clMatchCase.AccessibleDescription")));
			this.m_clMatchCase.AccessibleName = ((string)(resources.GetObject("m_clMatchCase.AccessibleName")));
			this.m_clMatchCase.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clMatchCase.Anchor")));
			this.m_clMatchCase.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_clMatchCase.Appearance")));
			this.m_clMatchCase.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clMatchCase.BackgroundImage")));
			this.m_clMatchCase.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMatchCase.CheckAlign")));
			this.m_clMatchCase.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clMatchCase.Dock")));
			this.m_clMatchCase.Enabled = ((bool)(resources.GetObject("m_clMatchCase.Enabled")));
			this.m_clMatchCase.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clMatchCase.FlatStyle")));
			this.m_clMatchCase.Font = ((System.Drawing.Font)(resources.GetObject("m_clMatchCase.Font")));
			this.m_clMatchCase.Image = ((System.Drawing.Image)(resources.GetObject("m_clMatchCase.Image")));
			this.m_clMatchCase.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMatchCase.ImageAlign")));
			this.m_clMatchCase.ImageIndex = ((int)(resources.GetObject("m_clMatchCase.ImageIndex")));
			this.m_clMatchCase.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clMatchCase.ImeMode")));
			this.m_clMatchCase.Location = ((System.Drawing.Point)(resources.GetObject("m_clMatchCase.Location")));
			this.m_clMatchCase.Name = "m_clMatchCase";
			this.m_clMatchCase.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clMatchCase.RightToLeft")));
			this.m_clMatchCase.Size = ((System.Drawing.Size)(resources.GetObject("m_clMatchCase.Size")));
			this.m_clMatchCase.TabIndex = ((int)(resources.GetObject("m_clMatchCase.TabIndex")));
			this.m_clMatchCase.Text = resources.GetString("m_clMatchCase.Text");
			this.m_clMatchCase.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMatchCase.TextAlign")));
			this.m_clMatchCase.Visible = ((bool)(resources.GetObject("m_clMatchCase.Visible")));
			// 
			// m_clMatchWholeWord
			// 
			this.m_clMatchWholeWord.AccessibleDescription = ((string)(resources.GetObject("m_clMatchWholeWord.AccessibleDescription")));
			this.m_clMatchWholeWord.AccessibleName = ((string)(resources.GetObject("m_clMatchWholeWord.AccessibleName")));
			this.m_clMatchWholeWord.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clMatchWholeWord.Anchor")));
			this.m_clMatchWholeWord.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_clMatchWholeWord.Appearance")));
			this.m_clMatchWholeWord.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clMatchWholeWord.BackgroundImage")));
			this.m_clMatchWholeWord.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMatchWholeWord.CheckAlign")));
			this.m_clMatchWholeWord.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clMatchWholeWord.Dock")));
			this.m_clMatchWholeWord.Enabled = ((bool)(resources.GetObject("m_clMatchWholeWord.Enabled")));
			this.m_clMatchWholeWord.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clMatchWholeWord.FlatStyle")));
			this.m_clMatchWholeWord.Font = ((System.Drawing.Font)(resources.GetObject("m_clMatchWholeWord.Font")));
			this.m_clMatchWholeWord.Image = ((System.Drawing.Image)(resources.GetObject("m_clMatchWholeWord.Image")));
			this.m_clMatchWholeWord.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMatchWholeWord.ImageAlign")));
			this.m_clMatchWholeWord.ImageIndex = ((int)(resources.GetObject("m_clMatchWholeWord.ImageIndex")));
			this.m_clMatchWholeWord.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clMatchWholeWord.ImeMode")));
			this.m_clMatchWholeWord.Location = ((System.Drawing.Point)(resources.GetObject("m_clMatchWholeWord.Location")));
			this.m_clMatchWholeWord.Name = "m_clMatchWholeWord";
			this.m_clMatchWholeWord.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clMatchWholeWord.RightToLeft")));
			this.m_clMatchWholeWord.Size = ((System.Drawing.Size)(resources.GetObject("m_clMatchWholeWord.Size")));
			this.m_clMatchWholeWord.TabIndex = ((int)(resources.GetObject("m_clMatchWholeWord.TabIndex")));
			this.m_clMatchWholeWord.Text = resources.GetString("m_clMatchWholeWord.Text");
			this.m_clMatchWholeWord.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMatchWholeWord.TextAlign")));
			this.m_clMatchWholeWord.Visible = ((bool)(resources.GetObject("m_clMatchWholeWord.Visible")));
			// 
			// m_clFindNext
			// 
			this.m_clFindNext.AccessibleDescription = ((string)(resources.GetObject("m_clFindNext.AccessibleDescription")));
			this.m_clFindNext.AccessibleName = ((string)(resources.GetObject("m_clFindNext.AccessibleName")));
			this.m_clFindNext.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clFindNext.Anchor")));
			this.m_clFindNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clFindNext.BackgroundImage")));
			this.m_clFindNext.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clFindNext.Dock")));
			this.m_clFindNext.Enabled = ((bool)(resources.GetObject("m_clFindNext.Enabled")));
			this.m_clFindNext.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clFindNext.FlatStyle")));
			this.m_clFindNext.Font = ((System.Drawing.Font)(resources.GetObject("m_clFindNext.Font")));
			this.m_clFindNext.Image = ((System.Drawing.Image)(resources.GetObject("m_clFindNext.Image")));
			this.m_clFindNext.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clFindNext.ImageAlign")));
			this.m_clFindNext.ImageIndex = ((int)(resources.GetObject("m_clFindNext.ImageIndex")));
			this.m_clFindNext.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clFindNext.ImeMode")));
			this.m_clFindNext.Location = ((System.Drawing.Point)(resources.GetObject("m_clFindNext.Location")));
			this.m_clFindNext.Name = "m_clFindNext";
			this.m_clFindNext.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clFindNext.RightToLeft")));
			this.m_clFindNext.Size = ((System.Drawing.Size)(resources.GetObject("m_clFindNext.Size")));
			this.m_clFindNext.TabIndex = ((int)(resources.GetObject("m_clFindNext.TabIndex")));
			this.m_clFindNext.Text = resources.GetString("m_clFindNext.Text");
			this.m_clFindNext.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clFindNext.TextAlign")));
			this.m_clFindNext.Visible = ((bool)(resources.GetObject("m_clFindNext.Visible")));
			this.m_clFindNext.Click += new System.EventHandler(this.FindNextClicked);
			// 
			// m_clClose
			// 
			this.m_clClose.AccessibleDescription = ((string)(resources.GetObject("m_clClose.AccessibleDescription")));
			this.m_clClose.AccessibleName = ((string)(resources.GetObject("m_clClose.AccessibleName")));
			this.m_clClose.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clClose.Anchor")));
			this.m_clClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clClose.BackgroundImage")));
			this.m_clClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_clClose.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clClose.Dock")));
			this.m_clClose.Enabled = ((bool)(resources.GetObject("m_clClose.Enabled")));
			this.m_clClose.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clClose.FlatStyle")));
			this.m_clClose.Font = ((System.Drawing.Font)(resources.GetObject("m_clClose.Font")));
			this.m_clClose.Image = ((System.Drawing.Image)(resources.GetObject("m_clClose.Image")));
			this.m_clClose.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clClose.ImageAlign")));
			this.m_clClose.ImageIndex = ((int)(resources.GetObject("m_clClose.ImageIndex")));
			this.m_clClose.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clClose.ImeMode")));
			this.m_clClose.Location = ((System.Drawing.Point)(resources.GetObject("m_clClose.Location")));
			this.m_clClose.Name = "m_clClose";
			this.m_clClose.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clClose.RightToLeft")));
			this.m_clClose.Size = ((System.Drawing.Size)(resources.GetObject("m_clClose.Size")));
			this.m_clClose.TabIndex = ((int)(resources.GetObject("m_clClose.TabIndex")));
			this.m_clClose.Text = resources.GetString("m_clClose.Text");
			this.m_clClose.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clClose.TextAlign")));
			this.m_clClose.Visible = ((bool)(resources.GetObject("m_clClose.Visible")));
			this.m_clClose.Click += new System.EventHandler(this.CloseClicked);
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleDescription = ((string)(resources.GetObject("groupBox1.AccessibleDescription")));
			this.groupBox1.AccessibleName = ((string)(resources.GetObject("groupBox1.AccessibleName")));
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBox1.Anchor")));
			this.groupBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox1.BackgroundImage")));
			this.groupBox1.Controls.Add(this.m_clDirectionUp);
			this.groupBox1.Controls.Add(this.m_clDirectionDown);
			this.groupBox1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBox1.Dock")));
			this.groupBox1.Enabled = ((bool)(resources.GetObject("groupBox1.Enabled")));
			this.groupBox1.Font = ((System.Drawing.Font)(resources.GetObject("groupBox1.Font")));
			this.groupBox1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBox1.ImeMode")));
			this.groupBox1.Location = ((System.Drawing.Point)(resources.GetObject("groupBox1.Location")));
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBox1.RightToLeft")));
			this.groupBox1.Size = ((System.Drawing.Size)(resources.GetObject("groupBox1.Size")));
			this.groupBox1.TabIndex = ((int)(resources.GetObject("groupBox1.TabIndex")));
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = resources.GetString("groupBox1.Text");
			this.groupBox1.Visible = ((bool)(resources.GetObject("groupBox1.Visible")));
			// 
			// m_clDirectionUp
			// 
			this.m_clDirectionUp.AccessibleDescription = ((string)(resources.GetObject("m_clDirectionUp.AccessibleDescription")));
			this.m_clDirectionUp.AccessibleName = ((string)(resources.GetObject("m_clDirectionUp.AccessibleName")));
			this.m_clDirectionUp.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clDirectionUp.Anchor")));
			this.m_clDirectionUp.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_clDirectionUp.Appearance")));
			this.m_clDirectionUp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clDirectionUp.BackgroundImage")));
			this.m_clDirectionUp.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDirectionUp.CheckAlign")));
			this.m_clDirectionUp.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clDirectionUp.Dock")));
			this.m_clDirectionUp.Enabled = ((bool)(resources.GetObject("m_clDirectionUp.Enabled")));
			this.m_clDirectionUp.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clDirectionUp.FlatStyle")));
			this.m_clDirectionUp.Font = ((System.Drawing.Font)(resources.GetObject("m_clDirectionUp.Font")));
			this.m_clDirectionUp.Image = ((System.Drawing.Image)(resources.GetObject("m_clDirectionUp.Image")));
			this.m_clDirectionUp.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDirectionUp.ImageAlign")));
			this.m_clDirectionUp.ImageIndex = ((int)(resources.GetObject("m_clDirectionUp.ImageIndex")));
			this.m_clDirectionUp.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clDirectionUp.ImeMode")));
			this.m_clDirectionUp.Location = ((System.Drawing.Point)(resources.GetObject("m_clDirectionUp.Location")));
			this.m_clDirectionUp.Name = "m_clDirectionUp";
			this.m_clDirectionUp.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clDirectionUp.RightToLeft")));
			this.m_clDirectionUp.Size = ((System.Drawing.Size)(resources.GetObject("m_clDirectionUp.Size")));
			this.m_clDirectionUp.TabIndex = ((int)(resources.GetObject("m_clDirectionUp.TabIndex")));
			this.m_clDirectionUp.Text = resources.GetString("m_clDirectionUp.Text");
			this.m_clDirectionUp.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDirectionUp.TextAlign")));
			this.m_clDirectionUp.Visible = ((bool)(resources.GetObject("m_clDirectionUp.Visible")));
			// 
			// m_clDirectionDown
			// 
			this.m_clDirectionDown.AccessibleDescription = ((string)(resources.GetObject("m_clDirectionDown.AccessibleDescription")));
			this.m_clDirectionDown.AccessibleName = ((string)(resources.GetObject("m_clDirectionDown.AccessibleName")));
			this.m_clDirectionDown.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clDirectionDown.Anchor")));
			this.m_clDirectionDown.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_clDirectionDown.Appearance")));
			this.m_clDirectionDown.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clDirectionDown.BackgroundImage")));
			this.m_clDirectionDown.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDirectionDown.CheckAlign")));
			this.m_clDirectionDown.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clDirectionDown.Dock")));
			this.m_clDirectionDown.Enabled = ((bool)(resources.GetObject("m_clDirectionDown.Enabled")));
			this.m_clDirectionDown.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clDirectionDown.FlatStyle")));
			this.m_clDirectionDown.Font = ((System.Drawing.Font)(resources.GetObject("m_clDirectionDown.Font")));
			this.m_clDirectionDown.Image = ((System.Drawing.Image)(resources.GetObject("m_clDirectionDown.Image")));
			this.m_clDirectionDown.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDirectionDown.ImageAlign")));
			this.m_clDirectionDown.ImageIndex = ((int)(resources.GetObject("m_clDirectionDown.ImageIndex")));
			this.m_clDirectionDown.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clDirectionDown.ImeMode")));
			this.m_clDirectionDown.Location = ((System.Drawing.Point)(resources.GetObject("m_clDirectionDown.Location")));
			this.m_clDirectionDown.Name = "m_clDirectionDown";
			this.m_clDirectionDown.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clDirectionDown.RightToLeft")));
			this.m_clDirectionDown.Size = ((System.Drawing.Size)(resources.GetObject("m_clDirectionDown.Size")));
			this.m_clDirectionDown.TabIndex = ((int)(resources.GetObject("m_clDirectionDown.TabIndex")));
			this.m_clDirectionDown.Text = resources.GetString("m_clDirectionDown.Text");
			this.m_clDirectionDown.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDirectionDown.TextAlign")));
			this.m_clDirectionDown.Visible = ((bool)(resources.GetObject("m_clDirectionDown.Visible")));
			// 
			// $this
			// 
			this.AcceptButton = this.m_clFindNext;
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.m_clClose;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.m_clClose);
			this.Controls.Add(this.m_clFindNext);
			this.Controls.Add(this.m_clMatchCase);
			this.Controls.Add(this.m_clFindText);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_clMatchWholeWord);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FindDialog";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);	
			// The TextChanged handler is attached after the resource text is set, so the button
			// state is set here once to match the initial text.
			m_clFindNext.Enabled = m_clFindText.Text.Length > 0;
		} // OnLoad()

		protected override void OnClosed(System.EventArgs e)
		{
			// Runs only on a real close; hiding through the Close button does not save the
			// position.
			m_clPersistAppearance.SavePosition(this);
			base.OnClosed(e);	
		} // OnClosed()

		private void FindTextChanged(object sender, System.EventArgs e)
		{
			m_clFindNext.Enabled = m_clFindText.Text.Length > 0;	
		}

		private void FindNextClicked(object sender, System.EventArgs e)
		{
			// With Up checked the search goes Backward; with Down checked it goes Forward.
			OnFind(m_clFindText.Text, m_clDirectionUp.Checked ? FindDirection.Backward : FindDirection.Forward, 
											m_clMatchCase.Checked, m_clMatchWholeWord.Checked);
		} // FindNextClicked()

		private void CloseClicked(object sender, System.EventArgs e)
		{
			// Hides rather than closes, so the typed text and options are kept for the next time
			// the window is shown.
			Visible = false;
		} // CloseClicked()
	} // FindDialog
}

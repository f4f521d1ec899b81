/*
 * Lets the user choose which days of the week a WeekDay value covers, either by ticking seven day
 * check boxes or by picking one of five preset combinations from a drop-down list. The caller
 * assigns the WeekDay property, and the Load event copies it into the controls. Each check box or
 * preset change updates the stored value and then refreshes every control from it. A shared
 * suppress flag stops that refresh from re-entering the handlers.
 */
namespace Ixlavik.TouchPanel2V20.UIControls
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Ixlavik.TouchPanel2V20.BusinessLogic;

	/// <summary>
	///    Summary description for WeekDayEditorDialog.
	/// </summary>
	public class WeekDayEditorDialog : System.Windows.Forms.Form
	{
		/// <summary>
		///    The week day being edited.
		/// </summary>
		private WeekDay m_stWeekDay;

		/// <summary>
		///    If true, updating the controls based on some other control's
		///    value will be suppressed.
		/// </summary>
		private bool m_boSuppressUpdate = false;
		/// <summary>
		/// Positions, texts and the five preset entries are loaded from the form's resources in
		/// InitializeComponent; the order of the preset entries must match the indices 0 to 4 used
		/// in OnPredefinedIndexChanged and UpdateControls.
		/// </summary>
		private System.Windows.Forms.Button m_clCancel;
		private System.Windows.Forms.Button m_clOK;
		private System.Windows.Forms.ComboBox m_clPredefined;
		private System.Windows.Forms.CheckBox m_clMonday;
		private System.Windows.Forms.CheckBox m_clTuesday;
		private System.Windows.Forms.CheckBox m_clWednesday;
		private System.Windows.Forms.CheckBox m_clThursday;
		private System.Windows.Forms.CheckBox m_clFriday;
		private System.Windows.Forms.CheckBox m_clSaturday;
		private System.Windows.Forms.CheckBox m_clSunday;
		/// <summary>
		///    Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose; the base class then
			// disposes the form's controls.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		///    Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		#region Windows Form Designer generated code
		/// <summary>
		///    Required method for Designer support - do not modify
		///    the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WeekDayEditorDialog));
			this.m_clCancel = new System.Windows.Forms.Button();
			this.m_clOK = new System.Windows.Forms.Button();
			this.m_clPredefined = new System.Windows.Forms.ComboBox();
			this.m_clMonday = new System.Windows.Forms.CheckBox();
			this.m_clTuesday = new System.Windows.Forms.CheckBox();
			this.m_clWednesday = new System.Windows.Forms.CheckBox();
			this.m_clThursday = new System.Windows.Forms.CheckBox();
			this.m_clFriday = new System.Windows.Forms.CheckBox();
			this.m_clSaturday = new System.Windows.Forms.CheckBox();
			this.m_clSunday = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// m_clCancel
			// 
			this.m_clCancel.AccessibleDescription = resources.GetString("m_clCancel.AccessibleDescription");
			this.m_clCancel.AccessibleName = resources.GetString("m_clCancel.AccessibleName");
			this.m_clCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.Default;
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
			// m_clPredefined
			// 
			this.m_clPredefined.AccessibleDescription = resources.GetString("m_clPredefined.AccessibleDescription");
			this.m_clPredefined.AccessibleName = resources.GetString("m_clPredefined.AccessibleName");
			this.m_clPredefined.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clPredefined.Anchor")));
			this.m_clPredefined.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clPredefined.BackgroundImage")));
			this.m_clPredefined.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clPredefined.Dock")));
			this.m_clPredefined.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_clPredefined.Enabled = ((bool)(resources.GetObject("m_clPredefined.Enabled")));
			this.m_clPredefined.Font = ((System.Drawing.Font)(resources.GetObject("m_clPredefined.Font")));
			this.m_clPredefined.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clPredefined.ImeMode")));
			this.m_clPredefined.IntegralHeight = ((bool)(resources.GetObject("m_clPredefined.IntegralHeight")));
			this.m_clPredefined.ItemHeight = ((int)(resources.GetObject("m_clPredefined.ItemHeight")));
			this.m_clPredefined.Items.AddRange(new object[] {
																resources.GetString("m_clPredefined.Items"),
																resources.GetString("m_clPredefined.Items1"),
																resources.GetString("m_clPredefined.Items2"),
																resources.GetString("m_clPredefined.Items3"),
																resources.GetString("m_clPredefined.Items4")});
			this.m_clPredefined.Location = ((System.Drawing.Point)(resources.GetObject("m_clPredefined.Location")));
			this.m_clPredefined.MaxDropDownItems = ((int)(resources.GetObject("m_clPredefined.MaxDropDownItems")));
			this.m_clPredefined.MaxLength = ((int)(resources.GetObject("m_clPredefined.MaxLength")));
			this.m_clPredefined.Name = "m_clPredefined";
			this.m_clPredefined.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clPredefined.RightToLeft")));
			this.m_clPredefined.Size = ((System.Drawing.Size)(resources.GetObject("m_clPredefined.Size")));
			this.m_clPredefined.TabIndex = ((int)(resources.GetObject("m_clPredefined.TabIndex")));
			this.m_clPredefined.Text = resources.GetString("m_clPredefined.Text");
			this.m_clPredefined.Visible = ((bool)(resources.GetObject("m_clPredefined.Visible")));
			this.m_clPredefined.SelectedIndexChanged += new System.EventHandler(this.OnPredefinedIndexChanged);
			// 
			// m_clMonday
			// 
			this.m_clMonday.AccessibleDescription = resources.GetString("m_clMonday.AccessibleDescription");
			this.m_clMonday.AccessibleName = resources.GetString("m_clMonday.AccessibleName");
			this.m_clMonday.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clMonday.Anchor")));
			this.m_clMonday.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_clMonday.Appearance")));
			this.m_clMonday.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clMonday.BackgroundImage")));
			this.m_clMonday.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMonday.CheckAlign")));
			this.m_clMonday.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clMonday.Dock")));
			this.m_clMonday.Enabled = ((bool)(resources.GetObject("m_clMonday.Enabled")));
			this.m_clMonday.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clMonday.FlatStyle")));
			this.m_clMonday.Font = ((System.Drawing.Font)(resources.GetObject("m_clMonday.Font")));
			this.m_clMonday.Image = ((System.Drawing.Image)(resources.GetObject("m_clMonday.Image")));
			this.m_clMonday.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMonday.ImageAlign")));
			this.m_clMonday.ImageIndex = ((int)(resources.GetObject("m_clMonday.ImageIndex")));
			this.m_clMonday.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clMonday.ImeMode")));
			this.m_clMonday.Location = ((System.Drawing.Point)(resources.GetObject("m_clMonday.Location")));
			this.m_clMonday.Name = "m_clMonday";
			this.m_clMonday.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clMonday.RightToLeft")));
			this.m_clMonday.Size = ((System.Drawing.Size)(resources.GetObject("m_clMonday.Size")));
			this.m_clMonday.TabIndex = ((int)(resources.GetObject("m_clMonday.TabIndex")));
			this.m_clMonday.Text = resources.GetString("m_clMonday.Text");
			this.m_clMonday.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMonday.TextAlign")));
			this.m_clMonday.Visible = ((bool)(resources.GetObject("m_clMonday.Visible")));
			this.m_clMonday.CheckedChanged += new System.EventHandler(this.OnWeekdayChanged);
			// 
			// m_clTuesday
			// 
			this.m_clTuesday.AccessibleDescription = resources.GetString("m_clTuesday.AccessibleDescription");
			this.m_clTuesday.AccessibleName = resources.GetString("m_clTuesday.AccessibleName");
			this.m_clTuesday.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clTuesday.Anchor")));
			this.m_clTuesday.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_clTuesday.Appearance")));
			this.m_clTuesday.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clTuesday.BackgroundImage")));
			this.m_clTuesday.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clTuesday.CheckAlign")));
			this.m_clTuesday.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clTuesday.Dock")));
			this.m_clTuesday.Enabled = ((bool)(resources.GetObject("m_clTuesday.Enabled")));
			this.m_clTuesday.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clTuesday.FlatStyle")));
			this.m_clTuesday.Font = ((System.Drawing.Font)(resources.GetObject("m_clTuesday.Font")));
			this.m_clTuesday.Image = ((System.Drawing.Image)(resources.GetObject("m_clTuesday.Image")));
			this.m_clTuesday.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clTuesday.ImageAlign")));
			this.m_clTuesday.ImageIndex = ((int)(resources.GetObject("m_clTuesday.ImageIndex")));
			this.m_clTuesday.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clTuesday.ImeMode")));
			this.m_clTuesday.Location = ((System.Drawing.Point)(resources.GetObject("m_clTuesday.Location")));
			this.m_clTuesday.Name = "m_clTuesday";
			this.m_clTuesday.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clTuesday.RightToLeft")));
			this.m_clTuesday.Size = ((System.Drawing.Size)(resources.GetObject("m_clTuesday.Size")));
			this.m_clTuesday.TabIndex = ((int)(resources.GetObject("m_clTuesday.TabIndex")));
			this.m_clTuesday.Text = resources.GetString("m_clTuesday.Text");
			this.m_clTuesday.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clTuesday.TextAlign")));
			this.m_clTuesday.Visible = ((bool)(resources.GetObject("m_clTuesday.Visible")));
			this.m_clTuesday.CheckedChanged += new System.EventHandler(this.OnWeekdayChanged);
			// 
			// m_clWednesday
			// 
			this.m_clWednesday.AccessibleDescription = resources.GetString("m_clWednesday.AccessibleDescription");
			this.m_clWednesday.AccessibleName = resources.GetString("m_clWednesday.AccessibleName");
			this.m_clWednesday.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clWednesday.Anchor")));
			this.m_clWednesday.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_clWednesday.Appearance")));
			this.m_clWednesday.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clWednesday.BackgroundImage")));
			this.m_clWednesday.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clWednesday.CheckAlign")));
			this.m_clWednesday.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clWednesday.Dock")));
			this.m_clWednesday.Enabled = ((bool)(resources.GetObject("m_clWednesday.Enabled")));
			this.m_clWednesday.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clWednesday.FlatStyle")));
			this.m_clWednesday.Font = ((System.Drawing.Font)(resources.GetObject("m_clWednesday.Font")));
			this.m_clWednesday.Image = ((System.Drawing.Image)(resources.GetObject("m_clWednesday.Image")));
			this.m_clWednesday.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clWednesday.ImageAlign")));
			this.m_clWednesday.ImageIndex = ((int)(resources.GetObject("m_clWednesday.ImageIndex")));
			this.m_clWednesday.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clWednesday.ImeMode")));
			this.m_clWednesday.Location = ((System.Drawing.Point)(resources.GetObject("m_clWednesday.Location")));
			this.m_clWednesday.Name = "m_clWednesday";
			this.m_clWednesday.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clWednesday.RightToLeft")));
			this.m_clWednesday.Size = ((System.Drawing.Size)(resources.GetObject("m_clWednesday.Size")));
			this.m_clWednesday.TabIndex = ((int)(resources.GetObject("m_clWednesday.TabIndex")));
			this.m_clWednesday.Text = resources.GetString("m_clWednesday.Text");
			this.m_clWednesday.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clWednesday.TextAlign")));
			this.m_clWednesday.Visible = ((bool)(resources.GetObject("m_clWednesday.Visible")));
			this.m_clWednesday.CheckedChanged += new System.EventHandler(this.OnWeekdayChanged);
			// 
			// m_clThursday
			// 
			this.m_clThursday.AccessibleDescription = resources.GetString("m_clThursday.AccessibleDescription");
			this.m_clThursday.AccessibleName = resources.GetString("m_clThursday.AccessibleName");
			this.m_clThursday.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clThursday.Anchor")));
			this.m_clThursday.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_clThursday.Appearance")));
			this.m_clThursday.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clThursday.BackgroundImage")));
			this.m_clThursday.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clThursday.CheckAlign")));
			this.m_clThursday.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clThursday.Dock")));
			this.m_clThursday.Enabled = ((bool)(resources.GetObject("m_clThursday.Enabled")));
			this.m_clThursday.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clThursday.FlatStyle")));
			this.m_clThursday.Font = ((System.Drawing.Font)(resources.GetObject("m_clThursday.Font")));
			this.m_clThursday.Image = ((System.Drawing.Image)(resources.GetObject("m_clThursday.Image")));
			this.m_clThursday.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clThursday.ImageAlign")));
			this.m_clThursday.ImageIndex = ((int)(resources.GetObject("m_clThursday.ImageIndex")));
			this.m_clThursday.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clThursday.ImeMode")));
			this.m_clThursday.Location = ((System.Drawing.Point)(resources.GetObject("m_clThursday.Location")));
			this.m_clThursday.Name = "m_clThursday";
			this.m_clThursday.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clThursday.RightToLeft")));
			this.m_clThursday.Size = ((System.Drawing.Size)(resources.GetObject("m_clThursday.Size")));
			this.m_clThursday.TabIndex = ((int)(resources.GetObject("m_clThursday.TabIndex")));
			this.m_clThursday.Text = resources.GetString("m_clThursday.Text");
			this.m_clThursday.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clThursday.TextAlign")));
			this.m_clThursday.Visible = ((bool)(resources.GetObject("m_clThursday.Visible")));
			this.m_clThursday.CheckedChanged += new System.EventHandler(this.OnWeekdayChanged);
			// 
			// m_clFriday
			// 
			this.m_clFriday.AccessibleDescription = resources.GetString("m_clFriday.AccessibleDescription");
			this.m_clFriday.AccessibleName = resources.GetString("m_clFriday.AccessibleName");
			this.m_clFriday.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clFriday.Anchor")));
			this.m_clFriday.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_clFriday.Appearance")));
			this.m_clFriday.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clFriday.BackgroundImage")));
			this.m_clFriday.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clFriday.CheckAlign")));
			this.m_clFriday.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clFriday.Dock")));
			this.m_clFriday.Enabled = ((bool)(resources.GetObject("m_clFriday.Enabled")));
			this.m_clFriday.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clFriday.FlatStyle")));
			this.m_clFriday.Font = ((System.Drawing.Font)(resources.GetObject("m_clFriday.Font")));
			this.m_clFriday.Image = ((System.Drawing.Image)(resources.GetObject("m_clFriday.Image")));
			this.m_clFriday.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clFriday.ImageAlign")));
			this.m_clFriday.ImageIndex = ((int)(resources.GetObject("m_clFriday.ImageIndex")));
			this.m_clFriday.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clFriday.ImeMode")));
			this.m_clFriday.Location = ((System.Drawing.Point)(resources.GetObject("m_clFriday.Location")));
			this.m_clFriday.Name = "m_clFriday";
			this.m_clFriday.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clFriday.RightToLeft")));
			this.m_clFriday.Size = ((System.Drawing.Size)(resources.GetObject("m_clFriday.Size")));
			this.m_clFriday.TabIndex = ((int)(resources.GetObject("m_clFriday.TabIndex")));
			this.m_clFriday.Text = resources.GetString("m_clFriday.Text");
			this.m_clFriday.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clFriday.TextAlign")));
			this.m_clFriday.Visible = ((bool)(resources.GetObject("m_clFriday.Visible")));
			this.m_clFriday.CheckedChanged += new System.EventHandler(this.OnWeekdayChanged);
			// 
			// m_clSaturday
			// 
			this.m_clSaturday.AccessibleDescription = resources.GetString("m_clSaturday.AccessibleDescription");
			this.m_clSaturday.AccessibleName = resources.GetString("m_clSaturday.AccessibleName");
			this.m_clSaturday.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clSaturday.Anchor")));
			this.m_clSaturday.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_clSaturday.Appearance")));
			this.m_clSaturday.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clSaturday.BackgroundImage")));
			this.m_clSaturday.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clSaturday.CheckAlign")));
			this.m_clSaturday.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clSaturday.Dock")));
			this.m_clSaturday.Enabled = ((bool)(resources.GetObject("m_clSaturday.Enabled")));
			this.m_clSaturday.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clSaturday.FlatStyle")));
			this.m_clSaturday.Font = ((System.Drawing.Font)(resources.GetObject("m_clSaturday.Font")));
			this.m_clSaturday.Image = ((System.Drawing.Image)(resources.GetObject("m_clSaturday.Image")));
			this.m_clSaturday.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clSaturday.ImageAlign")));
			this.m_clSaturday.ImageIndex = ((int)(resources.GetObject("m_clSaturday.ImageIndex")));
			this.m_clSaturday.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clSaturday.ImeMode")));
			this.m_clSaturday.Location = ((System.Drawing.Point)(resources.GetObject("m_clSaturday.Location")));
			this.m_clSaturday.Name = "m_clSaturday";
			this.m_clSaturday.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clSaturday.RightToLeft")));
			this.m_clSaturday.Size = ((System.Drawing.Size)(resources.GetObject("m_clSaturday.Size")));
			this.m_clSaturday.TabIndex = ((int)(resources.GetObject("m_clSaturday.TabIndex")));
			this.m_clSaturday.Text = resources.GetString("m_clSaturday.Text");
			this.m_clSaturday.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clSaturday.TextAlign")));
			this.m_clSaturday.Visible = ((bool)(resources.GetObject("m_clSaturday.Visible")));
			this.m_clSaturday.CheckedChanged += new System.EventHandler(this.OnWeekdayChanged);
			// 
			// m_clSunday
			// 
			this.m_clSunday.AccessibleDescription = resources.GetString("m_clSunday.AccessibleDescription");
			this.m_clSunday.AccessibleName = resources.GetString("m_clSunday.AccessibleName");
			this.m_clSunday.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clSunday.Anchor")));
			this.m_clSunday.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_clSunday.Appearance")));
			this.m_clSunday.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clSunday.BackgroundImage")));
			this.m_clSunday.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clSunday.CheckAlign")));
			this.m_clSunday.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clSunday.Dock")));
			this.m_clSunday.Enabled = ((bool)(resources.GetObject("m_clSunday.Enabled")));
			this.m_clSunday.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clSunday.FlatStyle")));
			this.m_clSunday.Font = ((System.Drawing.Font)(resources.GetObject("m_clSunday.Font")));
			this.m_clSunday.Image = ((System.Drawing.Image)(resources.GetObject("m_clSunday.Image")));
			this.m_clSunday.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clSunday.ImageAlign")));
			this.m_clSunday.ImageIndex = ((int)(resources.GetObject("m_clSunday.ImageIndex")));
			this.m_clSunday.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clSunday.ImeMode")));
			this.m_clSunday.Location = ((System.Drawing.Point)(resources.GetObject("m_clSunday.Location")));
			this.m_clSunday.Name = "m_clSunday";
			this.m_clSunday.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clSunday.RightToLeft")));
			this.m_clSunday.Size = ((System.Drawing.Size)(resources.GetObject("m_clSunday.Size")));
			this.m_clSunday.TabIndex = ((int)(resources.GetObject("m_clSunday.TabIndex")));
			this.m_clSunday.Text = resources.GetString("m_clSunday.Text");
			this.m_clSunday.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clSunday.TextAlign")));
			this.m_clSunday.Visible = ((bool)(resources.GetObject("m_clSunday.Visible")));
			this.m_clSunday.CheckedChanged += new System.EventHandler(this.OnWeekdayChanged);
			// 
			// WeekDayEditorDialog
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
			this.Controls.Add(this.m_clMonday);
			this.Controls.Add(this.m_clPredefined);
			this.Controls.Add(this.m_clCancel);
			this.Controls.Add(this.m_clOK);
			this.Controls.Add(this.m_clTuesday);
			this.Controls.Add(this.m_clWednesday);
			this.Controls.Add(this.m_clThursday);
			this.Controls.Add(this.m_clFriday);
			this.Controls.Add(this.m_clSaturday);
			this.Controls.Add(this.m_clSunday);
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
			this.Name = "WeekDayEditorDialog";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		///    Contructor.
		/// </summary>
		public WeekDayEditorDialog()
		{
			//
			// Required for Windows Form Designer support.
			//
			InitializeComponent();
		}

		/// <summary>
		///    The week day. (in/out parameter)
		/// </summary>
		public WeekDay WeekDay
		{
			get
			{
				return m_stWeekDay;
			}
			// Assign before ShowDialog, because OnLoad reads this value to set the controls; read
			// it back after the dialog returns OK.
			set
			{
				m_stWeekDay = value;
			}
		}

		private void OnLoad(object sender, System.EventArgs e)
		{
			// Update the controls according to the week day
			UpdateControls();
		}

		/// <summary>
		/// Runs on the OK click before the dialog closes with DialogResult.OK, writing each check
		/// box into the stored value so the result matches what is shown.
		/// </summary>
		private void OnOK(object sender, System.EventArgs e)
		{
			// Update the week day according to the controls
			m_stWeekDay.Monday = m_clMonday.Checked;
			m_stWeekDay.Tuesday = m_clTuesday.Checked;
			m_stWeekDay.Wednesday = m_clWednesday.Checked;
			m_stWeekDay.Thursday = m_clThursday.Checked;
			m_stWeekDay.Friday = m_clFriday.Checked;
			m_stWeekDay.Saturday = m_clSaturday.Checked;
			m_stWeekDay.Sunday = m_clSunday.Checked;
		}

		private void OnPredefinedIndexChanged(object sender, System.EventArgs e)
		{
			// Event is also fired when updating the weekday controls. Suppress this, otherwise
			// an endless loop will occur.
			if (m_boSuppressUpdate)
			{
				return;
			}

			// An index outside 0 to 4 matches no case and leaves the days unchanged before the
			// refresh.
			switch (m_clPredefined.SelectedIndex)
			{
				case 0:	// Every day
					m_stWeekDay.SetAllDays();
					break;

				case 1:	// Monday to Friday
					m_stWeekDay.SetMondayToFriday();
					break;

				case 2:	// Monday to Saturday
					m_stWeekDay.SetMondayToSaturday();
					break;

				case 3:	// Saturday and Sunday
					m_stWeekDay.SetSaturdayAndSunday();
					break;

				case 4: // No day
					m_stWeekDay.SetNoDays();
					break;
			}
			// Update the controls according to the new week day
			UpdateControls();
		}

		/// <summary>
		/// A user click flips the matching day in the stored value instead of reading Checked. This
		/// relies on UpdateControls having kept every check box equal to that value, so a click
		/// always flips both.
		/// </summary>
		private void OnWeekdayChanged(object sender, System.EventArgs e)
		{
			// Event is also fired when updating the weekday controls. Suppress this, otherwise
			// an endless loop will occur.
			if (m_boSuppressUpdate)
			{
				return;
			}

			// Check on which control's click we have to react
			if (sender == m_clMonday)
			{
				m_stWeekDay.Monday = !m_stWeekDay.Monday;
			}
			else if (sender == m_clTuesday)
			{
				m_stWeekDay.Tuesday = !m_stWeekDay.Tuesday;
			}
			else if (sender == m_clWednesday)
			{
				m_stWeekDay.Wednesday = !m_stWeekDay.Wednesday;
			}
			else if (sender == m_clThursday)
			{
				m_stWeekDay.Thursday = !m_stWeekDay.Thursday;
			}
			else if (sender == m_clFriday)
			{
				m_stWeekDay.Friday = !m_stWeekDay.Friday;
			}
			else if (sender == m_clSaturday)
			{
				m_stWeekDay.Saturday = !m_stWeekDay.Saturday;
			}
			else if (sender == m_clSunday)
			{
				m_stWeekDay.Sunday = !m_stWeekDay.Sunday;
			}

			// Update the controls according to the new week day
			UpdateControls();
		}

		private void UpdateControls()
		{
			// We will fire events while changing control states that we don't want to react to.
			if (m_boSuppressUpdate)
			{
				return;
			}
			// Set before any control changes, because each Checked or SelectedIndex assignment
			// below raises CheckedChanged or SelectedIndexChanged, and those handlers return early
			// while this is true.
			m_boSuppressUpdate = true;

			try
			{
				// Set the controls' states according to the week day
				m_clMonday.Checked = m_stWeekDay.Monday;
				m_clTuesday.Checked = m_stWeekDay.Tuesday;
				m_clWednesday.Checked = m_stWeekDay.Wednesday; 
				m_clThursday.Checked = m_stWeekDay.Thursday;
				m_clFriday.Checked = m_stWeekDay.Friday;
				m_clSaturday.Checked = m_stWeekDay.Saturday;
				m_clSunday.Checked = m_stWeekDay.Sunday;

				// Recognize some day combinations to set the predefined combobox
				if (!m_stWeekDay.AnyDaySet)
				{
					// The tests run in this order, so the first one that holds picks the entry; an
					// empty selection is tested first.
					m_clPredefined.SelectedIndex = 4;
				}
				else if (m_stWeekDay.AllDaysSet)
				{
					m_clPredefined.SelectedIndex = 0;
				}
				else if (m_stWeekDay.MondayToFridaySet)
				{
					m_clPredefined.SelectedIndex = 1;
				}
				else if (m_stWeekDay.MondayToSaturdaySet)
				{
					m_clPredefined.SelectedIndex = 2;
				}
				else if (m_stWeekDay.SaturdayAndSundaySet)
				{
					m_clPredefined.SelectedIndex = 3;
				}
				else
				{
					// No preset matches, so the selection is cleared and the list shows no entry.
					m_clPredefined.SelectedIndex = -1;
				}
			}
			finally
			{
				// Reset in finally so that an exception while setting controls cannot leave every
				// later handler silenced.
				m_boSuppressUpdate = false;
			}
		}
	}
}

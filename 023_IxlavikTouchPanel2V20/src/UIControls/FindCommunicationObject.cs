/*
 * Modal dialog that asks the user to choose internal or external and type an object number; the
 * Find and Cancel buttons close it with OK or Cancel. The properties read and write the controls
 * directly, so they hold valid values only after InitializeComponent has run.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	public class FindCommunicationObject : Form
	{

		public FindCommunicationObject()
		{
			InitializeComponent();
			// Defaults select External and show "0". They must follow InitializeComponent, because
			// both setters touch the controls.
			Internal = false;
			ObjectIndex = 0;

			m_clPersistAppearance.InitPosition(this);
		}

		private RadioButton m_clExternal;
		private RadioButton m_clInternal;
		private Label label1;
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.Container components = null;
		private TextBox m_clObjectNumber;
		private Button m_clFind;
		private Button m_clCancel;
		private PersistAppearance m_clPersistAppearance = new PersistAppearance("FindCommObj");

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(FindCommunicationObject));
			this.m_clExternal = new RadioButton();
			this.m_clInternal = new RadioButton();
			this.label1 = new Label();
			this.m_clObjectNumber = new TextBox();
			this.m_clFind = new Button();
			this.m_clCancel = new Button();
			this.SuspendLayout();
			// 
			// m_clExternal
			// 
			this.m_clExternal.AccessibleDescription = resources.GetString("m_clExternal.AccessibleDescription");
			this.m_clExternal.AccessibleName = resources.GetString("m_clExternal.AccessibleName");
			this.m_clExternal.Anchor = ((AnchorStyles)(resources.GetObject("m_clExternal.Anchor")));
			this.m_clExternal.Appearance = ((Appearance)(resources.GetObject("m_clExternal.Appearance")));
			this.m_clExternal.BackgroundImage = ((Image)(resources.GetObject("m_clExternal.BackgroundImage")));
			this.m_clExternal.CheckAlign = ((ContentAlignment)(resources.GetObject("m_clExternal.CheckAlign")));
			this.m_clExternal.Dock = ((DockStyle)(resources.GetObject("m_clExternal.Dock")));
			this.m_clExternal.Enabled = ((bool)(resources.GetObject("m_clExternal.Enabled")));
			this.m_clExternal.FlatStyle = ((FlatStyle)(resources.GetObject("m_clExternal.FlatStyle")));
			this.m_clExternal.Font = ((Font)(resources.GetObject("m_clExternal.Font")));
			this.m_clExternal.Image = ((Image)(resources.GetObject("m_clExternal.Image")));
			this.m_clExternal.ImageAlign = ((ContentAlignment)(resources.GetObject("m_clExternal.ImageAlign")));
			this.m_clExternal.ImageIndex = ((int)(resources.GetObject("m_clExternal.ImageIndex")));
			this.m_clExternal.ImeMode = ((ImeMode)(resources.GetObject("m_clExternal.ImeMode")));
			this.m_clExternal.Location = ((Point)(resources.GetObject("m_clExternal.Location")));
			this.m_clExternal.Name = "m_clExternal";
			this.m_clExternal.RightToLeft = ((RightToLeft)(resources.GetObject("m_clExternal.RightToLeft")));
			this.m_clExternal.Size = ((Size)(resources.GetObject("m_clExternal.Size")));
			this.m_clExternal.TabIndex = ((int)(resources.GetObject("m_clExternal.TabIndex")));
			this.m_clExternal.Text = resources.GetString("m_clExternal.Text");
			this.m_clExternal.TextAlign = ((ContentAlignment)(resources.GetObject("m_clExternal.TextAlign")));
			this.m_clExternal.Visible = ((bool)(resources.GetObject("m_clExternal.Visible")));
			// 
			// m_clInternal
			// 
			this.m_clInternal.AccessibleDescription = resources.GetString("m_clInternal.AccessibleDescription");
			this.m_clInternal.AccessibleName = resources.GetString("m_clInternal.AccessibleName");
			this.m_clInternal.Anchor = ((AnchorStyles)(resources.GetObject("m_clInternal.Anchor")));
			this.m_clInternal.Appearance = ((Appearance)(resources.GetObject("m_clInternal.Appearance")));
			this.m_clInternal.BackgroundImage = ((Image)(resources.GetObject("m_clInternal.BackgroundImage")));
			this.m_clInternal.CheckAlign = ((ContentAlignment)(resources.GetObject("m_clInternal.CheckAlign")));
			this.m_clInternal.Dock = ((DockStyle)(resources.GetObject("m_clInternal.Dock")));
			this.m_clInternal.Enabled = ((bool)(resources.GetObject("m_clInternal.Enabled")));
			this.m_clInternal.FlatStyle = ((FlatStyle)(resources.GetObject("m_clInternal.FlatStyle")));
			this.m_clInternal.Font = ((Font)(resources.GetObject("m_clInternal.Font")));
			this.m_clInternal.Image = ((Image)(resources.GetObject("m_clInternal.Image")));
			this.m_clInternal.ImageAlign = ((ContentAlignment)(resources.GetObject("m_clInternal.ImageAlign")));
			this.m_clInternal.ImageIndex = ((int)(resources.GetObject("m_clInternal.ImageIndex")));
			this.m_clInternal.ImeMode = ((ImeMode)(resources.GetObject("m_clInternal.ImeMode")));
			this.m_clInternal.Location = ((Point)(resources.GetObject("m_clInternal.Location")));
			this.m_clInternal.Name = "m_clInternal";
			this.m_clInternal.RightToLeft = ((RightToLeft)(resources.GetObject("m_clInternal.RightToLeft")));
			this.m_clInternal.Size = ((Size)(resources.GetObject("m_clInternal.Size")));
			this.m_clInternal.TabIndex = ((int)(resources.GetObject("m_clInternal.TabIndex")));
			this.m_clInternal.Text = resources.GetString("m_clInternal.Text");
			this.m_clInternal.TextAlign = ((ContentAlignment)(resources.GetObject("m_clInternal.TextAlign")));
			this.m_clInternal.Visible = ((bool)(resources.GetObject("m_clInternal.Visible")));
			// 
			// label1
			// 
			this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
			this.label1.Anchor = ((AnchorStyles)(resources.GetObject("label1.Anchor")));
			this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.label1.Dock = ((DockStyle)(resources.GetObject("label1.Dock")));
			this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.label1.Font = ((Font)(resources.GetObject("label1.Font")));
			this.label1.Image = ((Image)(resources.GetObject("label1.Image")));
			this.label1.ImageAlign = ((ContentAlignment)(resources.GetObject("label1.ImageAlign")));
			this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = ((ImeMode)(resources.GetObject("label1.ImeMode")));
			this.label1.Location = ((Point)(resources.GetObject("label1.Location")));
			this.label1.Name = "label1";
			this.label1.RightToLeft = ((RightToLeft)(resources.GetObject("label1.RightToLeft")));
			this.label1.Size = ((Size)(resources.GetObject("label1.Size")));
			this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// m_clObjectNumber
			// 
			this.m_clObjectNumber.AccessibleDescription = resources.GetString("m_clObjectNumber.AccessibleDescription");
			this.m_clObjectNumber.AccessibleName = resources.GetString("m_clObjectNumber.AccessibleName");
			this.m_clObjectNumber.Anchor = ((AnchorStyles)(resources.GetObject("m_clObjectNumber.Anchor")));
			this.m_clObjectNumber.AutoSize = ((bool)(resources.GetObject("m_clObjectNumber.AutoSize")));
			this.m_clObjectNumber.BackgroundImage = ((Image)(resources.GetObject("m_clObjectNumber.BackgroundImage")));
			this.m_clObjectNumber.Dock = ((DockStyle)(resources.GetObject("m_clObjectNumber.Dock")));
			this.m_clObjectNumber.Enabled = ((bool)(resources.GetObject("m_clObjectNumber.Enabled")));
			this.m_clObjectNumber.Font = ((Font)(resources.GetObject("m_clObjectNumber.Font")));
			this.m_clObjectNumber.ImeMode = ((ImeMode)(resources.GetObject("m_clObjectNumber.ImeMode")));
			this.m_clObjectNumber.Location = ((Point)(resources.GetObject("m_clObjectNumber.Location")));
			this.m_clObjectNumber.MaxLength = ((int)(resources.GetObject("m_clObjectNumber.MaxLength")));
			this.m_clObjectNumber.Multiline = ((bool)(resources.GetObject("m_clObjectNumber.Multiline")));
			this.m_clObjectNumber.Name = "m_clObjectNumber";
			this.m_clObjectNumber.PasswordChar = ((char)(resources.GetObject("m_clObjectNumber.PasswordChar")));
			this.m_clObjectNumber.RightToLeft = ((RightToLeft)(resources.GetObject("m_clObjectNumber.RightToLeft")));
			this.m_clObjectNumber.ScrollBars = ((ScrollBars)(resources.GetObject("m_clObjectNumber.ScrollBars")));
			this.m_clObjectNumber.Size = ((Size)(resources.GetObject("m_clObjectNumber.Size")));
			this.m_clObjectNumber.TabIndex = ((int)(resources.GetObject("m_clObjectNumber.TabIndex")));
			this.m_clObjectNumber.Text = resources.GetString("m_clObjectNumber.Text");
			this.m_clObjectNumber.TextAlign = ((HorizontalAlignment)(resources.GetObject("m_clObjectNumber.TextAlign")));
			this.m_clObjectNumber.Visible = ((bool)(resources.GetObject("m_clObjectNumber.Visible")));
			this.m_clObjectNumber.WordWrap = ((bool)(resources.GetObject("m_clObjectNumber.WordWrap")));
			// 
			// m_clFind
			// 
			this.m_clFind.AccessibleDescription = resources.GetString("m_clFind.AccessibleDescription");
			this.m_clFind.AccessibleName = resources.GetString("m_clFind.AccessibleName");
			this.m_clFind.Anchor = ((AnchorStyles)(resources.GetObject("m_clFind.Anchor")));
			this.m_clFind.BackgroundImage = ((Image)(resources.GetObject("m_clFind.BackgroundImage")));
			this.m_clFind.DialogResult = DialogResult.OK;
			this.m_clFind.Dock = ((DockStyle)(resources.GetObject("m_clFind.Dock")));
			this.m_clFind.Enabled = ((bool)(resources.GetObject("m_clFind.Enabled")));
			this.m_clFind.FlatStyle = ((FlatStyle)(resources.GetObject("m_clFind.FlatStyle")));
			this.m_clFind.Font = ((Font)(resources.GetObject("m_clFind.Font")));
			this.m_clFind.Image = ((Image)(resources.GetObject("m_clFind.Image")));
			this.m_clFind.ImageAlign = ((ContentAlignment)(resources.GetObject("m_clFind.ImageAlign")));
			this.m_clFind.ImageIndex = ((int)(resources.GetObject("m_clFind.ImageIndex")));
			this.m_clFind.ImeMode = ((ImeMode)(resources.GetObject("m_clFind.ImeMode")));
			this.m_clFind.Location = ((Point)(resources.GetObject("m_clFind.Location")));
			this.m_clFind.Name = "m_clFind";
			this.m_clFind.RightToLeft = ((RightToLeft)(resources.GetObject("m_clFind.RightToLeft")));
			this.m_clFind.Size = ((Size)(resources.GetObject("m_clFind.Size")));
			this.m_clFind.TabIndex = ((int)(resources.GetObject("m_clFind.TabIndex")));
			this.m_clFind.Text = resources.GetString("m_clFind.Text");
			this.m_clFind.TextAlign = ((ContentAlignment)(resources.GetObject("m_clFind.TextAlign")));
			this.m_clFind.Visible = ((bool)(resources.GetObject("m_clFind.Visible")));
			// 
			// m_clCancel
			// 
			this.m_clCancel.AccessibleDescription = resources.GetString("m_clCancel.AccessibleDescription");
			this.m_clCancel.AccessibleName = resources.GetString("m_clCancel.AccessibleName");
			this.m_clCancel.Anchor = ((AnchorStyles)(resources.GetObject("m_clCancel.Anchor")));
			this.m_clCancel.BackgroundImage = ((Image)(resources.GetObject("m_clCancel.BackgroundImage")));
			this.m_clCancel.DialogResult = DialogResult.Cancel;
			this.m_clCancel.Dock = ((DockStyle)(resources.GetObject("m_clCancel.Dock")));
			this.m_clCancel.Enabled = ((bool)(resources.GetObject("m_clCancel.Enabled")));
			this.m_clCancel.FlatStyle = ((FlatStyle)(resources.GetObject("m_clCancel.FlatStyle")));
			this.m_clCancel.Font = ((Font)(resources.GetObject("m_clCancel.Font")));
			this.m_clCancel.Image = ((Image)(resources.GetObject("m_clCancel.Image")));
			this.m_clCancel.ImageAlign = ((ContentAlignment)(resources.GetObject("m_clCancel.ImageAlign")));
			this.m_clCancel.ImageIndex = ((int)(resources.GetObject("m_clCancel.ImageIndex")));
			this.m_clCancel.ImeMode = ((ImeMode)(resources.GetObject("m_clCancel.ImeMode")));
			this.m_clCancel.Location = ((Point)(resources.GetObject("m_clCancel.Location")));
			this.m_clCancel.Name = "m_clCancel";
			this.m_clCancel.RightToLeft = ((RightToLeft)(resources.GetObject("m_clCancel.RightToLeft")));
			this.m_clCancel.Size = ((Size)(resources.GetObject("m_clCancel.Size")));
			this.m_clCancel.TabIndex = ((int)(resources.GetObject("m_clCancel.TabIndex")));
			this.m_clCancel.Text = resources.GetString("m_clCancel.Text");
			this.m_clCancel.TextAlign = ((ContentAlignment)(resources.GetObject("m_clCancel.TextAlign")));
			this.m_clCancel.Visible = ((bool)(resources.GetObject("m_clCancel.Visible")));
			// 
			// FindCommunicationObject
			// 
			this.AcceptButton = this.m_clFind;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.m_clCancel;
			this.ClientSize = ((Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_clCancel);
			this.Controls.Add(this.m_clFind);
			this.Controls.Add(this.m_clObjectNumber);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_clInternal);
			this.Controls.Add(this.m_clExternal);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FindCommunicationObject";
			this.RightToLeft = ((RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties

		public bool Internal
		{
			set
			{
					// Both radio buttons are set, so the getter, which reads only m_clInternal,
					// matches the value that was set.
					m_clExternal.Checked = !value;
					m_clInternal.Checked = value;
			}
			get
			{
				return m_clInternal.Checked;
			}
		}
		public ushort ObjectIndex
		{
			set
			{
					m_clObjectNumber.Text = value.ToString();
			}
			get
			{
				// Convert.ToUInt16 throws on empty or non-numeric text, and on values above 65535
				// or below zero, e.g. "70000".
				return Convert.ToUInt16(m_clObjectNumber.Text);
			}
		}
		#endregion
	}
}

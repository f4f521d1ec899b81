/*
 * Shows a fixed-size about dialog whose layout, text and images all come from the form's
 * resources. On load it replaces the version box text with the running assembly's version.
 * Clicking the link label passes the label's own text to the shell to open. The single button is
 * both accept and cancel button and closes the dialog with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using CabLib;
using System.Resources;
using System.Diagnostics;
using System.Text;
using System.Reflection;
using Ixlavik.TouchPanel2V20;
using Ixlavik.TouchPanel2V20.MainUI;
using ICSharpCode.SharpZipLib.Zip;

namespace Ixlavik.TouchPanel2V20.MainUI
{
	public class AboutBoxZallanex : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_clOKButton;
		private System.Windows.Forms.Label m_clVersionLabel;
		private System.Windows.Forms.TextBox m_clVersionBox;
		/// <summary>
		/// InitializeComponent never assigns this, so Dispose's null check skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.LinkLabel m_clWebLink;
		private System.Windows.Forms.PictureBox	m_clLogo;
		private System.Windows.Forms.TextBox m_clCompany;
		//---------------------------------------------------------------------
		public AboutBoxZallanex()
		{
			InitializeComponent();
		} 
		//---------------------------------------------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		//---------------------------------------------------------------------
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutBoxZallanex));
			this.m_clOKButton = new System.Windows.Forms.Button();
			this.m_clVersionLabel = new System.Windows.Forms.Label();
			this.m_clLogo = new System.Windows.Forms.PictureBox();
			this.m_clCompany = new System.Windows.Forms.TextBox();
			this.m_clWebLink = new System.Windows.Forms.LinkLabel();
			this.m_clVersionBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// m_clOKButton
			// 
			this.m_clOKButton.AccessibleDescription = resources.GetString("m_clOKButton.AccessibleDescription");
			this.m_clOKButton.AccessibleName = resources.GetString("m_clOKButton.AccessibleName");
			this.m_clOKButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clOKButton.Anchor")));
			this.m_clOKButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clOKButton.BackgroundImage")));
			this.m_clOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_clOKButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clOKButton.Dock")));
			this.m_clOKButton.Enabled = ((bool)(resources.GetObject("m_clOKButton.Enabled")));
			this.m_clOKButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clOKButton.FlatStyle")));
			this.m_clOKButton.Font = ((System.Drawing.Font)(resources.GetObject("m_clOKButton.Font")));
			this.m_clOKButton.Image = ((System.Drawing.Image)(resources.GetObject("m_clOKButton.Image")));
			this.m_clOKButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clOKButton.ImageAlign")));
			this.m_clOKButton.ImageIndex = ((int)(resources.GetObject("m_clOKButton.ImageIndex")));
			this.m_clOKButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clOKButton.ImeMode")));
			this.m_clOKButton.Location = ((System.Drawing.Point)(resources.GetObject("m_clOKButton.Location")));
			this.m_clOKButton.Name = "m_clOKButton";
			this.m_clOKButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clOKButton.RightToLeft")));
			this.m_clOKButton.Size = ((System.Drawing.Size)(resources.GetObject("m_clOKButton.Size")));
			this.m_clOKButton.TabIndex = ((int)(resources.GetObject("m_clOKButton.TabIndex")));
			this.m_clOKButton.Text = resources.GetString("m_clOKButton.Text");
			this.m_clOKButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clOKButton.TextAlign")));
			this.m_clOKButton.Visible = ((bool)(resources.GetObject("m_clOKButton.Visible")));
			// 
			// m_clVersionLabel
			// 
			this.m_clVersionLabel.AccessibleDescription = resources.GetString("m_clVersionLabel.AccessibleDescription");
			this.m_clVersionLabel.AccessibleName = resources.GetString("m_clVersionLabel.AccessibleName");
			this.m_clVersionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clVersionLabel.Anchor")));
			this.m_clVersionLabel.AutoSize = ((bool)(resources.GetObject("m_clVersionLabel.AutoSize")));
			this.m_clVersionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clVersionLabel.Dock")));
			this.m_clVersionLabel.Enabled = ((bool)(resources.GetObject("m_clVersionLabel.Enabled")));
			this.m_clVersionLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_clVersionLabel.Font")));
			this.m_clVersionLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_clVersionLabel.Image")));
			this.m_clVersionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clVersionLabel.ImageAlign")));
			this.m_clVersionLabel.ImageIndex = ((int)(resources.GetObject("m_clVersionLabel.ImageIndex")));
			this.m_clVersionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clVersionLabel.ImeMode")));
			this.m_clVersionLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_clVersionLabel.Location")));
			this.m_clVersionLabel.Name = "m_clVersionLabel";
			this.m_clVersionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clVersionLabel.RightToLeft")));
			this.m_clVersionLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_clVersionLabel.Size")));
			this.m_clVersionLabel.TabIndex = ((int)(resources.GetObject("m_clVersionLabel.TabIndex")));
			this.m_clVersionLabel.Text = resources.GetString("m_clVersionLabel.Text");
			this.m_clVersionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clVersionLabel.TextAlign")));
			this.m_clVersionLabel.Visible = ((bool)(resources.GetObject("m_clVersionLabel.Visible")));
			// 
			// m_clLogo
			// 
			this.m_clLogo.AccessibleDescription = resources.GetString("m_clLogo.AccessibleDescription");
			this.m_clLogo.AccessibleName = resources.GetString("m_clLogo.AccessibleName");
			this.m_clLogo.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clLogo.Anchor")));
			this.m_clLogo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clLogo.BackgroundImage")));
			this.m_clLogo.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clLogo.Dock")));
			this.m_clLogo.Enabled = ((bool)(resources.GetObject("m_clLogo.Enabled")));
			this.m_clLogo.Font = ((System.Drawing.Font)(resources.GetObject("m_clLogo.Font")));
			this.m_clLogo.Image = ((System.Drawing.Image)(resources.GetObject("m_clLogo.Image")));
			this.m_clLogo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clLogo.ImeMode")));
			this.m_clLogo.Location = ((System.Drawing.Point)(resources.GetObject("m_clLogo.Location")));
			this.m_clLogo.Name = "m_clLogo";
			this.m_clLogo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clLogo.RightToLeft")));
			this.m_clLogo.Size = ((System.Drawing.Size)(resources.GetObject("m_clLogo.Size")));
			this.m_clLogo.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("m_clLogo.SizeMode")));
			this.m_clLogo.TabIndex = ((int)(resources.GetObject("m_clLogo.TabIndex")));
			this.m_clLogo.TabStop = false;
			this.m_clLogo.Text = resources.GetString("m_clLogo.Text");
			this.m_clLogo.Visible = ((bool)(resources.GetObject("m_clLogo.Visible")));
			// 
			// m_clCompany
			// 
			this.m_clCompany.AccessibleDescription = resources.GetString("m_clCompany.AccessibleDescription");
			this.m_clCompany.AccessibleName = resources.GetString("m_clCompany.AccessibleName");
			this.m_clCompany.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clCompany.Anchor")));
			this.m_clCompany.AutoSize = ((bool)(resources.GetObject("m_clCompany.AutoSize")));
			this.m_clCompany.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clCompany.BackgroundImage")));
			this.m_clCompany.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_clCompany.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clCompany.Dock")));
			this.m_clCompany.Enabled = ((bool)(resources.GetObject("m_clCompany.Enabled")));
			this.m_clCompany.Font = ((System.Drawing.Font)(resources.GetObject("m_clCompany.Font")));
			this.m_clCompany.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clCompany.ImeMode")));
			this.m_clCompany.Location = ((System.Drawing.Point)(resources.GetObject("m_clCompany.Location")));
			this.m_clCompany.MaxLength = ((int)(resources.GetObject("m_clCompany.MaxLength")));
			this.m_clCompany.Multiline = ((bool)(resources.GetObject("m_clCompany.Multiline")));
			this.m_clCompany.Name = "m_clCompany";
			this.m_clCompany.PasswordChar = ((char)(resources.GetObject("m_clCompany.PasswordChar")));
			this.m_clCompany.ReadOnly = true;
			this.m_clCompany.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clCompany.RightToLeft")));
			this.m_clCompany.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_clCompany.ScrollBars")));
			this.m_clCompany.Size = ((System.Drawing.Size)(resources.GetObject("m_clCompany.Size")));
			this.m_clCompany.TabIndex = ((int)(resources.GetObject("m_clCompany.TabIndex")));
			this.m_clCompany.Text = resources.GetString("m_clCompany.Text");
			this.m_clCompany.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_clCompany.TextAlign")));
			this.m_clCompany.Visible = ((bool)(resources.GetObject("m_clCompany.Visible")));
			this.m_clCompany.WordWrap = ((bool)(resources.GetObject("m_clCompany.WordWrap")));
			// 
			// m_clWebLink
			// 
			this.m_clWebLink.AccessibleDescription = resources.GetString("m_clWebLink.AccessibleDescription");
			this.m_clWebLink.AccessibleName = resources.GetString("m_clWebLink.AccessibleName");
			this.m_clWebLink.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clWebLink.Anchor")));
			this.m_clWebLink.AutoSize = ((bool)(resources.GetObject("m_clWebLink.AutoSize")));
			this.m_clWebLink.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clWebLink.Dock")));
			this.m_clWebLink.Enabled = ((bool)(resources.GetObject("m_clWebLink.Enabled")));
			this.m_clWebLink.Font = ((System.Drawing.Font)(resources.GetObject("m_clWebLink.Font")));
			this.m_clWebLink.Image = ((System.Drawing.Image)(resources.GetObject("m_clWebLink.Image")));
			this.m_clWebLink.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clWebLink.ImageAlign")));
			this.m_clWebLink.ImageIndex = ((int)(resources.GetObject("m_clWebLink.ImageIndex")));
			this.m_clWebLink.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clWebLink.ImeMode")));
			this.m_clWebLink.LinkArea = ((System.Windows.Forms.LinkArea)(resources.GetObject("m_clWebLink.LinkArea")));
			this.m_clWebLink.Location = ((System.Drawing.Point)(resources.GetObject("m_clWebLink.Location")));
			this.m_clWebLink.Name = "m_clWebLink";
			this.m_clWebLink.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clWebLink.RightToLeft")));
			this.m_clWebLink.Size = ((System.Drawing.Size)(resources.GetObject("m_clWebLink.Size")));
			this.m_clWebLink.TabIndex = ((int)(resources.GetObject("m_clWebLink.TabIndex")));
			this.m_clWebLink.TabStop = true;
			this.m_clWebLink.Text = resources.GetString("m_clWebLink.Text");
			this.m_clWebLink.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clWebLink.TextAlign")));
			this.m_clWebLink.Visible = ((bool)(resources.GetObject("m_clWebLink.Visible")));
			this.m_clWebLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ClickedWebLink);
			// 
			// m_clVersionBox
			// 
			this.m_clVersionBox.AccessibleDescription = resources.GetString("m_clVersionBox.AccessibleDescription");
			this.m_clVersionBox.AccessibleName = resources.GetString("m_clVersionBox.AccessibleName");
			this.m_clVersionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clVersionBox.Anchor")));
			this.m_clVersionBox.AutoSize = ((bool)(resources.GetObject("m_clVersionBox.AutoSize")));
			this.m_clVersionBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clVersionBox.BackgroundImage")));
			this.m_clVersionBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_clVersionBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clVersionBox.Dock")));
			this.m_clVersionBox.Enabled = ((bool)(resources.GetObject("m_clVersionBox.Enabled")));
			this.m_clVersionBox.Font = ((System.Drawing.Font)(resources.GetObject("m_clVersionBox.Font")));
			this.m_clVersionBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clVersionBox.ImeMode")));
			this.m_clVersionBox.Location = ((System.Drawing.Point)(resources.GetObject("m_clVersionBox.Location")));
			this.m_clVersionBox.MaxLength = ((int)(resources.GetObject("m_clVersionBox.MaxLength")));
			this.m_clVersionBox.Multiline = ((bool)(resources.GetObject("m_clVersionBox.Multiline")));
			this.m_clVersionBox.Name = "m_clVersionBox";
			this.m_clVersionBox.PasswordChar = ((char)(resources.GetObject("m_clVersionBox.PasswordChar")));
			this.m_clVersionBox.ReadOnly = true;
			this.m_clVersionBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clVersionBox.RightToLeft")));
			this.m_clVersionBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_clVersionBox.ScrollBars")));
			this.m_clVersionBox.Size = ((System.Drawing.Size)(resources.GetObject("m_clVersionBox.Size")));
			this.m_clVersionBox.TabIndex = ((int)(resources.GetObject("m_clVersionBox.TabIndex")));
			this.m_clVersionBox.Text = resources.GetString("m_clVersionBox.Text");
			this.m_clVersionBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_clVersionBox.TextAlign")));
			this.m_clVersionBox.Visible = ((bool)(resources.GetObject("m_clVersionBox.Visible")));
			this.m_clVersionBox.WordWrap = ((bool)(resources.GetObject("m_clVersionBox.WordWrap")));
			// 
			// AboutBoxZallanex
			// 
			this.AcceptButton = this.m_clOKButton;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.m_clOKButton;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_clVersionBox);
			this.Controls.Add(this.m_clCompany);
			this.Controls.Add(this.m_clWebLink);
			this.Controls.Add(this.m_clLogo);
			this.Controls.Add(this.m_clVersionLabel);
			this.Controls.Add(this.m_clOKButton);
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
			this.Name = "AboutBoxZallanex";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);

		} 
		//---------------------------------------------------------------------
		private void OnLoad(object sender, EventArgs e)
		{
			// Reads the version of the assembly containing this form.
			System.Version clAssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
			m_clVersionBox.Text= clAssemblyVersion.ToString();
		}
		//---------------------------------------------------------------------
		private void ClickedWebLink(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Disposing the Process object after Start does not stop the launched program.
			using (Process clTest = new Process()) 
			{
				// The whole label text, not its LinkArea, is handed to the shell, so it must be a
				// complete openable target.
				clTest.StartInfo.FileName = m_clWebLink.Text; 
				clTest.StartInfo.UseShellExecute = true; 
				clTest.StartInfo.RedirectStandardOutput =false; 
				clTest.Start();	   
			}
		}
	}
}

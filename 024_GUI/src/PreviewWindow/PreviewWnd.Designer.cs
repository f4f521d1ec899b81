namespace PreviewWindow
{
    partial class PreviewWnd
    {
        private System.Windows.Forms.MenuStrip clMainMenu;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem onTopToolStripMenuItem;
        private System.ComponentModel.Container components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewWnd));
            this.clMainMenu = new System.Windows.Forms.MenuStrip();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clMainMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // clMainMenu
            // 
            this.clMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem});
            this.clMainMenu.Location = new System.Drawing.Point(0, 0);
            this.clMainMenu.Name = "clMainMenu";
            this.clMainMenu.Size = new System.Drawing.Size(804, 24);
            this.clMainMenu.TabIndex = 1;
            this.clMainMenu.Text = "clMainMenu";
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.onTopToolStripMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.optionsToolStripMenuItem.Text = "Options";
            // 
            // onTopToolStripMenuItem
            // 
            this.onTopToolStripMenuItem.Checked = true;
            this.onTopToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.onTopToolStripMenuItem.Name = "onTopToolStripMenuItem";
            this.onTopToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.onTopToolStripMenuItem.Text = "On Top";
            this.onTopToolStripMenuItem.Click += new System.EventHandler(this.onTopToolStripMenuItem_Click);
            // 
            // PreviewWnd
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(804, 508);
            this.Controls.Add(this.clMainMenu);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.clMainMenu;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreviewWnd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Preview";
            this.Activated += new System.EventHandler(this.PreviewWnd_Activated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PreviewWnd_FormClosed);
            this.clMainMenu.ResumeLayout(false);
            this.clMainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

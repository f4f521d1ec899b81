/*
 * A dialog for editing a device's text resources in a grid, with one row per text. Each row has a
 * hidden ID, a read-only usage count and one text column per language. OnLoad creates the DataSet
 * and table, fills them with FillData, binds the grid and lays out columns with InitColumns. Grid
 * edits stay in the DataTable until UpdateData writes deleted, modified and added rows to the
 * TextResourceManager. The language, export, import, delete-unused and OK handlers call UpdateData
 * before the manager changes the texts. When undo is enabled, one undo unit spans the dialog's
 * lifetime; OK and closing commit it, and Cancel closes it with false.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Data;

using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.UIControls
{
 	/// <summary>
	/// Dialog for editing text resources.
	/// </summary>
	public class TextResourceEditor : System.Windows.Forms.Form
	{
        #region Member variables
        Device m_clDevice;
        /// <summary>
        /// Undo unit opened in OnLoad. It stays null when the device has no enabled undo manager,
        /// and it is reset to null once closed, so the close handlers close it at most once.
        /// </summary>
        ParentUndoUnit m_clParentUndoUnit;
        TextResourceManager m_clTextResourceManager;
        /// <summary>
        /// On entry, the text to select in the grid; after OK, the text at the grid's current row.
        /// </summary>
        TextRef m_clTextRef;
        /// <summary>
        /// Set by casting the filter combo's index, so the combo's item order must match the enum
        /// values.
        /// </summary>
        TextResourceManager.Filter m_enFilter;
        private System.Windows.Forms.Button m_clExport;
        private System.Windows.Forms.Button m_clImport;
        private System.Windows.Forms.Button m_clAddLanguage;
        private System.Windows.Forms.Button m_clDeleteLanguage;
        private System.Windows.Forms.Button m_clDeleteUnused;
        private System.Windows.Forms.Button m_clOK;
        private System.Windows.Forms.Button m_clCancel;
		private TextResourceGrid m_clDataGridTexts;
		private System.Data.DataSet m_clDataSet;
		private System.Data.DataTable m_clDataTable;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_clFilter;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Restores the window position in the constructors and saves it in OnClosing under this
        /// key.
        /// </summary>
        private PersistAppearance m_clPersistAppearance = new PersistAppearance("TextResEditor");
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves device and manager null; FillData then adds only the two fixed columns.
        /// </summary>
        private TextResourceEditor()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            m_clTextResourceManager = null;
            m_clDevice = null;
            m_enFilter = TextResourceManager.Filter.AllTexts;
            m_clPersistAppearance.InitPosition(this);
        }
        /// <param name="clDevice">The device whose text resources are edited.</param>
        public TextResourceEditor(Device clDevice)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Later calls use this manager reference, not a fresh lookup on the device.
            m_clTextResourceManager = clDevice.TextResourceManager;
            m_clDevice = clDevice;
            m_enFilter = TextResourceManager.Filter.AllTexts;
            m_clPersistAppearance.InitPosition(this);
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // disposing is used if called from Dispose (set to true), but not from destructor (is set to false)
            if( disposing )
            {
                //
                // Clean up any components being used.
                //
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TextResourceEditor));
			this.m_clDataGridTexts = new TextResourceEditor.TextResourceGrid();
			this.m_clExport = new System.Windows.Forms.Button();
			this.m_clImport = new System.Windows.Forms.Button();
			this.m_clAddLanguage = new System.Windows.Forms.Button();
			this.m_clOK = new System.Windows.Forms.Button();
			this.m_clCancel = new System.Windows.Forms.Button();
			this.m_clDeleteLanguage = new System.Windows.Forms.Button();
			this.m_clDeleteUnused = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.m_clFilter = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.m_clDataGridTexts)).BeginInit();
			this.SuspendLayout();
			// 
			// m_clDataGridTexts
			// 
			this.m_clDataGridTexts.AccessibleDescription = resources.GetString("m_clDataGridTexts.AccessibleDescription");
			this.m_clDataGridTexts.AccessibleName = resources.GetString("m_clDataGridTexts.AccessibleName");
			this.m_clDataGridTexts.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clDataGridTexts.Anchor")));
			this.m_clDataGridTexts.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clDataGridTexts.BackgroundImage")));
			this.m_clDataGridTexts.CaptionFont = ((System.Drawing.Font)(resources.GetObject("m_clDataGridTexts.CaptionFont")));
			this.m_clDataGridTexts.CaptionText = resources.GetString("m_clDataGridTexts.CaptionText");
			this.m_clDataGridTexts.CaptionVisible = false;
			this.m_clDataGridTexts.DataMember = "";
			this.m_clDataGridTexts.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clDataGridTexts.Dock")));
			this.m_clDataGridTexts.Enabled = ((bool)(resources.GetObject("m_clDataGridTexts.Enabled")));
			this.m_clDataGridTexts.Font = ((System.Drawing.Font)(resources.GetObject("m_clDataGridTexts.Font")));
			this.m_clDataGridTexts.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.m_clDataGridTexts.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clDataGridTexts.ImeMode")));
			this.m_clDataGridTexts.Location = ((System.Drawing.Point)(resources.GetObject("m_clDataGridTexts.Location")));
			this.m_clDataGridTexts.Name = "m_clDataGridTexts";
			this.m_clDataGridTexts.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clDataGridTexts.RightToLeft")));
			this.m_clDataGridTexts.Size = ((System.Drawing.Size)(resources.GetObject("m_clDataGridTexts.Size")));
			this.m_clDataGridTexts.TabIndex = ((int)(resources.GetObject("m_clDataGridTexts.TabIndex")));
			this.m_clDataGridTexts.Visible = ((bool)(resources.GetObject("m_clDataGridTexts.Visible")));
			// 
			// m_clExport
			// 
			this.m_clExport.AccessibleDescription = resources.GetString("m_clExport.AccessibleDescription");
			this.m_clExport.AccessibleName = resources.GetString("m_clExport.AccessibleName");
			this.m_clExport.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clExport.Anchor")));
			this.m_clExport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clExport.BackgroundImage")));
			this.m_clExport.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clExport.Dock")));
			this.m_clExport.Enabled = ((bool)(resources.GetObject("m_clExport.Enabled")));
			this.m_clExport.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clExport.FlatStyle")));
			this.m_clExport.Font = ((System.Drawing.Font)(resources.GetObject("m_clExport.Font")));
			this.m_clExport.Image = ((System.Drawing.Image)(resources.GetObject("m_clExport.Image")));
			this.m_clExport.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clExport.ImageAlign")));
			this.m_clExport.ImageIndex = ((int)(resources.GetObject("m_clExport.ImageIndex")));
			this.m_clExport.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clExport.ImeMode")));
			this.m_clExport.Location = ((System.Drawing.Point)(resources.GetObject("m_clExport.Location")));
			this.m_clExport.Name = "m_clExport";
			this.m_clExport.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clExport.RightToLeft")));
			this.m_clExport.Size = ((System.Drawing.Size)(resources.GetObject("m_clExport.Size")));
			this.m_clExport.TabIndex = ((int)(resources.GetObject("m_clExport.TabIndex")));
			this.m_clExport.Text = resources.GetString("m_clExport.Text");
			this.m_clExport.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clExport.TextAlign")));
			this.m_clExport.Visible = ((bool)(resources.GetObject("m_clExport.Visible")));
			this.m_clExport.Click += new System.EventHandler(this.OnExport);
			// 
			// m_clImport
			// 
			this.m_clImport.AccessibleDescription = resources.GetString("m_clImport.AccessibleDescription");
			this.m_clImport.AccessibleName = resources.GetString("m_clImport.AccessibleName");
			this.m_clImport.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clImport.Anchor")));
			this.m_clImport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clImport.BackgroundImage")));
			this.m_clImport.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clImport.Dock")));
			this.m_clImport.Enabled = ((bool)(resources.GetObject("m_clImport.Enabled")));
			this.m_clImport.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clImport.FlatStyle")));
			this.m_clImport.Font = ((System.Drawing.Font)(resources.GetObject("m_clImport.Font")));
			this.m_clImport.Image = ((System.Drawing.Image)(resources.GetObject("m_clImport.Image")));
			this.m_clImport.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clImport.ImageAlign")));
			this.m_clImport.ImageIndex = ((int)(resources.GetObject("m_clImport.ImageIndex")));
			this.m_clImport.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clImport.ImeMode")));
			this.m_clImport.Location = ((System.Drawing.Point)(resources.GetObject("m_clImport.Location")));
			this.m_clImport.Name = "m_clImport";
			this.m_clImport.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clImport.RightToLeft")));
			this.m_clImport.Size = ((System.Drawing.Size)(resources.GetObject("m_clImport.Size")));
			this.m_clImport.TabIndex = ((int)(resources.GetObject("m_clImport.TabIndex")));
			this.m_clImport.Text = resources.GetString("m_clImport.Text");
			this.m_clImport.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clImport.TextAlign")));
			this.m_clImport.Visible = ((bool)(resources.GetObject("m_clImport.Visible")));
			this.m_clImport.Click += new System.EventHandler(this.OnImport);
			// 
			// m_clAddLanguage
			// 
			this.m_clAddLanguage.AccessibleDescription = resources.GetString("m_clAddLanguage.AccessibleDescription");
			this.m_clAddLanguage.AccessibleName = resources.GetString("m_clAddLanguage.AccessibleName");
			this.m_clAddLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clAddLanguage.Anchor")));
			this.m_clAddLanguage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clAddLanguage.BackgroundImage")));
			this.m_clAddLanguage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clAddLanguage.Dock")));
			this.m_clAddLanguage.Enabled = ((bool)(resources.GetObject("m_clAddLanguage.Enabled")));
			this.m_clAddLanguage.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clAddLanguage.FlatStyle")));
			this.m_clAddLanguage.Font = ((System.Drawing.Font)(resources.GetObject("m_clAddLanguage.Font")));
			this.m_clAddLanguage.Image = ((System.Drawing.Image)(resources.GetObject("m_clAddLanguage.Image")));
			this.m_clAddLanguage.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clAddLanguage.ImageAlign")));
			this.m_clAddLanguage.ImageIndex = ((int)(resources.GetObject("m_clAddLanguage.ImageIndex")));
			this.m_clAddLanguage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clAddLanguage.ImeMode")));
			this.m_clAddLanguage.Location = ((System.Drawing.Point)(resources.GetObject("m_clAddLanguage.Location")));
			this.m_clAddLanguage.Name = "m_clAddLanguage";
			this.m_clAddLanguage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clAddLanguage.RightToLeft")));
			this.m_clAddLanguage.Size = ((System.Drawing.Size)(resources.GetObject("m_clAddLanguage.Size")));
			this.m_clAddLanguage.TabIndex = ((int)(resources.GetObject("m_clAddLanguage.TabIndex")));
			this.m_clAddLanguage.Text = resources.GetString("m_clAddLanguage.Text");
			this.m_clAddLanguage.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clAddLanguage.TextAlign")));
			this.m_clAddLanguage.Visible = ((bool)(resources.GetObject("m_clAddLanguage.Visible")));
			this.m_clAddLanguage.Click += new System.EventHandler(this.OnAddLanguage);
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
			// m_clCancel
			// 
			this.m_clCancel.AccessibleDescription = resources.GetString("m_clCancel.AccessibleDescription");
			this.m_clCancel.AccessibleName = resources.GetString("m_clCancel.AccessibleName");
			this.m_clCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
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
			this.m_clCancel.Click += new System.EventHandler(this.OnCancel);
			// 
			// m_clDeleteLanguage
			// 
			this.m_clDeleteLanguage.AccessibleDescription = resources.GetString("m_clDeleteLanguage.AccessibleDescription");
			this.m_clDeleteLanguage.AccessibleName = resources.GetString("m_clDeleteLanguage.AccessibleName");
			this.m_clDeleteLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clDeleteLanguage.Anchor")));
			this.m_clDeleteLanguage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clDeleteLanguage.BackgroundImage")));
			this.m_clDeleteLanguage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clDeleteLanguage.Dock")));
			this.m_clDeleteLanguage.Enabled = ((bool)(resources.GetObject("m_clDeleteLanguage.Enabled")));
			this.m_clDeleteLanguage.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clDeleteLanguage.FlatStyle")));
			this.m_clDeleteLanguage.Font = ((System.Drawing.Font)(resources.GetObject("m_clDeleteLanguage.Font")));
			this.m_clDeleteLanguage.Image = ((System.Drawing.Image)(resources.GetObject("m_clDeleteLanguage.Image")));
			this.m_clDeleteLanguage.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDeleteLanguage.ImageAlign")));
			this.m_clDeleteLanguage.ImageIndex = ((int)(resources.GetObject("m_clDeleteLanguage.ImageIndex")));
			this.m_clDeleteLanguage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clDeleteLanguage.ImeMode")));
			this.m_clDeleteLanguage.Location = ((System.Drawing.Point)(resources.GetObject("m_clDeleteLanguage.Location")));
			this.m_clDeleteLanguage.Name = "m_clDeleteLanguage";
			this.m_clDeleteLanguage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clDeleteLanguage.RightToLeft")));
			this.m_clDeleteLanguage.Size = ((System.Drawing.Size)(resources.GetObject("m_clDeleteLanguage.Size")));
			this.m_clDeleteLanguage.TabIndex = ((int)(resources.GetObject("m_clDeleteLanguage.TabIndex")));
			this.m_clDeleteLanguage.Text = resources.GetString("m_clDeleteLanguage.Text");
			this.m_clDeleteLanguage.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDeleteLanguage.TextAlign")));
			this.m_clDeleteLanguage.Visible = ((bool)(resources.GetObject("m_clDeleteLanguage.Visible")));
			this.m_clDeleteLanguage.Click += new System.EventHandler(this.OnDeleteLanguage);
			// 
			// m_clDeleteUnused
			// 
			this.m_clDeleteUnused.AccessibleDescription = resources.GetString("m_clDeleteUnused.AccessibleDescription");
			this.m_clDeleteUnused.AccessibleName = resources.GetString("m_clDeleteUnused.AccessibleName");
			this.m_clDeleteUnused.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clDeleteUnused.Anchor")));
			this.m_clDeleteUnused.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clDeleteUnused.BackgroundImage")));
			this.m_clDeleteUnused.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clDeleteUnused.Dock")));
			this.m_clDeleteUnused.Enabled = ((bool)(resources.GetObject("m_clDeleteUnused.Enabled")));
			this.m_clDeleteUnused.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clDeleteUnused.FlatStyle")));
			this.m_clDeleteUnused.Font = ((System.Drawing.Font)(resources.GetObject("m_clDeleteUnused.Font")));
			this.m_clDeleteUnused.Image = ((System.Drawing.Image)(resources.GetObject("m_clDeleteUnused.Image")));
			this.m_clDeleteUnused.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDeleteUnused.ImageAlign")));
			this.m_clDeleteUnused.ImageIndex = ((int)(resources.GetObject("m_clDeleteUnused.ImageIndex")));
			this.m_clDeleteUnused.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clDeleteUnused.ImeMode")));
			this.m_clDeleteUnused.Location = ((System.Drawing.Point)(resources.GetObject("m_clDeleteUnused.Location")));
			this.m_clDeleteUnused.Name = "m_clDeleteUnused";
			this.m_clDeleteUnused.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clDeleteUnused.RightToLeft")));
			this.m_clDeleteUnused.Size = ((System.Drawing.Size)(resources.GetObject("m_clDeleteUnused.Size")));
			this.m_clDeleteUnused.TabIndex = ((int)(resources.GetObject("m_clDeleteUnused.TabIndex")));
			this.m_clDeleteUnused.Text = resources.GetString("m_clDeleteUnused.Text");
			this.m_clDeleteUnused.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDeleteUnused.TextAlign")));
			this.m_clDeleteUnused.Visible = ((bool)(resources.GetObject("m_clDeleteUnused.Visible")));
			this.m_clDeleteUnused.Click += new System.EventHandler(this.OnDeleteUnused);
			// 
			// label1
			// 
			this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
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
			// m_clFilter
			// 
			this.m_clFilter.AccessibleDescription = resources.GetString("m_clFilter.AccessibleDescription");
			this.m_clFilter.AccessibleName = resources.GetString("m_clFilter.AccessibleName");
			this.m_clFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clFilter.Anchor")));
			this.m_clFilter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clFilter.BackgroundImage")));
			this.m_clFilter.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clFilter.Dock")));
			this.m_clFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_clFilter.Enabled = ((bool)(resources.GetObject("m_clFilter.Enabled")));
			this.m_clFilter.Font = ((System.Drawing.Font)(resources.GetObject("m_clFilter.Font")));
			this.m_clFilter.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clFilter.ImeMode")));
			this.m_clFilter.IntegralHeight = ((bool)(resources.GetObject("m_clFilter.IntegralHeight")));
			this.m_clFilter.ItemHeight = ((int)(resources.GetObject("m_clFilter.ItemHeight")));
			this.m_clFilter.Items.AddRange(new object[] {
															resources.GetString("m_clFilter.Items"),
															resources.GetString("m_clFilter.Items1"),
															resources.GetString("m_clFilter.Items2")});
			this.m_clFilter.Location = ((System.Drawing.Point)(resources.GetObject("m_clFilter.Location")));
			this.m_clFilter.MaxDropDownItems = ((int)(resources.GetObject("m_clFilter.MaxDropDownItems")));
			this.m_clFilter.MaxLength = ((int)(resources.GetObject("m_clFilter.MaxLength")));
			this.m_clFilter.Name = "m_clFilter";
			this.m_clFilter.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clFilter.RightToLeft")));
			this.m_clFilter.Size = ((System.Drawing.Size)(resources.GetObject("m_clFilter.Size")));
			this.m_clFilter.TabIndex = ((int)(resources.GetObject("m_clFilter.TabIndex")));
			this.m_clFilter.Text = resources.GetString("m_clFilter.Text");
			this.m_clFilter.Visible = ((bool)(resources.GetObject("m_clFilter.Visible")));
			this.m_clFilter.SelectedIndexChanged += new System.EventHandler(this.FilterChanged);
			// 
			// TextResourceEditor
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.m_clFilter);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_clDeleteUnused);
			this.Controls.Add(this.m_clCancel);
			this.Controls.Add(this.m_clOK);
			this.Controls.Add(this.m_clExport);
			this.Controls.Add(this.m_clDataGridTexts);
			this.Controls.Add(this.m_clImport);
			this.Controls.Add(this.m_clAddLanguage);
			this.Controls.Add(this.m_clDeleteLanguage);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "TextResourceEditor";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.OnLoad);
			this.Closed += new System.EventHandler(this.OnClosed);
			((System.ComponentModel.ISupportInitialize)(this.m_clDataGridTexts)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Accessors
		/// <summary>
		/// Gets or sets the selected text.
		/// </summary>
		public TextRef SelectedText
		{
			// Callers set this before showing the dialog to preselect a row, and read it after OK.
			get
			{
				return m_clTextRef;
			}
			set
			{
				m_clTextRef = value;
			}
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Rebuilds the table. Column 0 is the hidden int ID, column 1 the read-only usage count,
		/// and column 2+i the text of language i. The two fixed columns are kept across calls;
		/// language columns are dropped and re-added because languages may have been added or
		/// removed. AcceptChanges at the end marks the loaded rows unchanged, so UpdateData later
		/// sees only the user's edits.
		/// </summary>
		private void FillData()
		{
			// Delete all rows so that we can start again
			m_clDataTable.Clear();
			// Example: with three languages the table has 5 columns, and this loop removes 3 of
			// them, leaving ID and Used.
			while (m_clDataTable.Columns.Count > 2)
			{
				m_clDataTable.Columns.RemoveAt(m_clDataTable.Columns.Count - 1);
			}
			DataColumn clCol;
			// The table is empty only on the first call after OnLoad creates it.
			if (m_clDataTable.Columns.Count == 0) 
			{
				// First time - the columns
				clCol = m_clDataTable.Columns.Add("ID", typeof(int));
				clCol.ReadOnly = true;
				clCol.ColumnMapping=MappingType.Hidden;
				clCol = m_clDataTable.Columns.Add(ResFactory.ResourceManager.GetString("Header_Used"), typeof(int));
				clCol.ReadOnly = true;
			}

			// Fill the data table
			if (m_clTextResourceManager != null)
			{
				ushort i;
				for (i = 0; i < m_clTextResourceManager.LanguageCount; i++)
				{
					string strName = m_clTextResourceManager.GetLanguageName(i);
					// The header joins name and index, e.g. language 1 named German gives "German
					// [1]".
					clCol = m_clDataTable.Columns.Add(string.Format("{0} [{1}]", strName, i), typeof(string));
				}
				
				foreach (TextRef clRef in m_clTextResourceManager.GetResources())
				{
					// The first language's text decides visibility and fills column 2.
					string text = m_clTextResourceManager.GetText(clRef, 0);

					// Apply filter
					bool addThis = true;
					// Texts whose first-language string starts with this marker are hidden under
					// every filter.
					if (text.StartsWith("$Invisible$"))
					{
						addThis = false;
					}
					else if (m_enFilter == TextResourceManager.Filter.SystemTextsOnly)
					{
						if (!m_clTextResourceManager.IsSystemText(clRef))
							addThis = false;
					}
					else if (m_enFilter == TextResourceManager.Filter.UserTextsOnly)
					{
						if (m_clTextResourceManager.IsSystemText(clRef))
							addThis = false;
					}

					if (addThis)
					{
						object [] clArray = new object[2 + m_clTextResourceManager.LanguageCount];
						clArray[0] = (int)clRef.ToUInt16();

						// A null usage array counts as 0. TextResourceGrid reads this column to
						// block deleting texts in use.
						ResourceUsage [] clUsages = m_clDevice.Root.GetResourceUsage(clRef);
						clArray[1] = clUsages == null ? 0 : clUsages.Length;

						clArray[2] = text;
						// Starts at 1 because language 0's text was already stored in column 2.
						for (i=1; i<m_clTextResourceManager.LanguageCount; i++)
						{
							clArray[2+i] = m_clTextResourceManager.GetText(clRef, i);
						}
						m_clDataTable.Rows.Add(clArray);
					}
				}
			}

			m_clDataTable.AcceptChanges();
		}
		/// <summary>
		/// Writes pending grid changes to the manager, in this order: deletions, modifications,
		/// additions. It then calls AcceptChanges so a later call does not apply them twice.
		/// </summary>
		private void UpdateData()
		{
			// For all new defined texts, add a new text resource object
			if (m_clTextResourceManager != null)
			{
				DataTable clChanges;

				clChanges = m_clDataTable.GetChanges(DataRowState.Deleted);
				if (clChanges != null)
				{
					foreach (DataRow clRow in clChanges.Rows)
					{
						// A deleted row's current values cannot be read, so the ID comes from its
						// Original version.
						TextRef clRef = new TextRef((ushort)((int)clRow[0, DataRowVersion.Original]));
						m_clTextResourceManager.DeleteResource(clRef);
					}
				}

				clChanges = m_clDataTable.GetChanges(DataRowState.Modified);
				if (clChanges != null)
				{
					foreach (DataRow clRow in clChanges.Rows)
					{
						TextRef clRef = new TextRef((ushort) (int)clRow[0]);
						for (ushort i = 0; i < m_clTextResourceManager.LanguageCount; i++)
						{
							// DBNull becomes null. Language 0 is written only when it has text,
							// while other languages are written even when null. Example: a row
							// with language 0 empty and language 1 "x" calls SetText only for
							// language 1.
							string strText = (clRow[2+i] == DBNull.Value) ? null : (string) clRow[2+i];
							if (i > 0 || strText != null)
							{
								m_clTextResourceManager.SetText(clRef, i, strText);
							}
						}
					}
				}

				clChanges = m_clDataTable.GetChanges(DataRowState.Added);
				if (clChanges != null)
				{
					foreach(DataRow clRow in clChanges.Rows)
					{
						// A new row with no first-language text gets an empty string. The new
						// reference is not written back into the row, so its ID cell stays empty.
						string strText0 = clRow[2] == DBNull.Value ? "" : (string) clRow[2];
						TextRef clRef = m_clTextResourceManager.AddTextResource(strText0);
						for (ushort i=1; i<m_clTextResourceManager.LanguageCount; i++)
						{
							// Languages left empty in a new row are not set.
							if (clRow[2+i] != DBNull.Value)
							{
								string strTextI = (string) clRow[2+i];
								m_clTextResourceManager.SetText(clRef, i, strTextI);
							}
						}
					}
				}

			}
			m_clDataTable.AcceptChanges();
		}
		#endregion

		private void OnLoad(object sender, System.EventArgs e)
		{
			// The DataSet is built on load; FillData and the binding below depend on it existing.
			m_clDataSet = new DataSet();
			m_clDataTable = m_clDataSet.Tables.Add("TextResourceManager");

			// Changing the index raises FilterChanged, which already calls FillData, so the table
			// must be created before this line.
			m_clFilter.SelectedIndex = 0;

			FillData();
			m_clDataGridTexts.SetDataBinding(m_clDataSet, "TextResourceManager");

			// Runs after binding because the table style maps onto the bound table's name.
			InitColumns();

			// Select row with selected text
			if (m_clTextRef != null)
			{
				int i;
				// Right after binding, grid positions equal table row order, so the row index can
				// serve as the currency position.
				for (i=0; i<m_clDataTable.Rows.Count; i++)
				{
					if ((int)m_clDataTable.Rows[i].ItemArray[0] == m_clTextRef.ToUInt16())
					{
						CurrencyManager mgr = (CurrencyManager) BindingContext[m_clDataGridTexts.DataSource, m_clDataGridTexts.DataMember];
						mgr.Position = i;
						break;
					}
				}
			}

			// Disable "Delete Language" button if there is only one language
			// (first language cannot be deleted)
			m_clDeleteLanguage.Enabled = (m_clTextResourceManager.LanguageCount > 1);
			
			// Edits made while the dialog is open are grouped under one parent undo unit.
			if (m_clDevice.UndoManager != null && m_clDevice.UndoManager.Enabled)
			{
				m_clParentUndoUnit = new ParentUndoUnit(true);
				m_clDevice.UndoManager.Open(m_clParentUndoUnit);
			}
			
		}
		/// <summary>
		/// Widths are saved here, while the grid and its table style still exist.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			m_clPersistAppearance.SavePosition(this);
			SaveColumnWidths();
			base.OnClosing(e);
		}
		/// <summary>
		/// After InitColumns the last column style is the Used column, and its width is stored. The
		/// widest of the other columns is stored as the text width. Example: widths 120, 150, 40
		/// save Used = 40 and Text = 150. Nothing is saved unless there is exactly one table style
		/// with at least two columns.
		/// </summary>
		private void SaveColumnWidths()
		{
            if (m_clDataGridTexts.TableStyles.Count == 1)
            {
                DataGridTableStyle clStyle = m_clDataGridTexts.TableStyles[0];
                if (clStyle.GridColumnStyles.Count >= 2)
                {
                    int iLastCol = clStyle.GridColumnStyles[clStyle.GridColumnStyles.Count - 1].Width;
                    GlobalUserSettings.Set("TextResEditorColWidthUsed", iLastCol);

                    int iFirstCol = 0;
                    for (int i = 0; i < clStyle.GridColumnStyles.Count - 1; i++)
                    {
                        if (clStyle.GridColumnStyles[i].Width > iFirstCol)
                            iFirstCol = clStyle.GridColumnStyles[i].Width;
                    }
                    GlobalUserSettings.Set("TextResEditorColWidthText", iFirstCol);
                }
            }
		}
		/// <summary>
		/// UpdateData runs before the language is added so pending edits survive the table rebuild.
		/// FillData and InitColumns then add the new column.
		/// </summary>
		private void OnAddLanguage(object sender, System.EventArgs e)
		{
			using (AddLanguageDialog dlg = new AddLanguageDialog())
			{
                dlg.ExcludeExistingLanguages(m_clTextResourceManager);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Store edit data, so that we do not lose anything when the 
                    // column headers change
                    UpdateData();
                    SaveColumnWidths();

                    // Add the new language
                    m_clTextResourceManager.AddLanguage(dlg.LanguageCode, dlg.LanguageName);

                    // After adding a language, we must rebind the text resource grid view
                    FillData();
                    InitColumns();
                    m_clDeleteLanguage.Enabled = (m_clTextResourceManager.LanguageCount > 1);
                }
			}
		}

		private void OnDeleteLanguage(object sender, System.EventArgs e)
		{
			using (AddLanguageDialog dlg = new AddLanguageDialog())
			{
				dlg.LanguageDialogStyle = LanguageDialogStyle.DeleteLanguage;
				dlg.IncludeOnlySecondaryLanguages(m_clTextResourceManager);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // FindLanguage gives the language index. Only indexes above 0 are deleted, so
                    // language 0 is never removed and a negative (not found) result does nothing.
                    int lang = m_clTextResourceManager.FindLanguage(dlg.LanguageCode);

                    if (lang > 0)
                    {
                        // Store edit data, so that we do not lose anything when the 
                        // column headers change
                        UpdateData();
                        SaveColumnWidths();

                        // Deleting columns will call events which would try to sort the list (raising exceptions)
                        // so that we disable sorting on the grid view
                        m_clDataGridTexts.AllowSorting = false;
                        try
                        {
                            m_clTextResourceManager.DeleteLanguage((ushort)lang);

                            FillData();
                            // Rebinds after the column set shrinks, inside the try so sorting is
                            // re-enabled even if deletion throws.
                            m_clDataGridTexts.SetDataBinding(m_clDataSet, "TextResourceManager");
                            InitColumns();
                            m_clDeleteLanguage.Enabled = (m_clTextResourceManager.LanguageCount > 1);
                        }
                        finally
                        {
                            m_clDataGridTexts.AllowSorting = true;
                        }
                    }
                }
			}
		}
		/// <summary>
		/// Replaces any existing table style with a new one. The text width is clamped to 1/8 to
		/// 7/8 of the grid width, and the Used width to 1/16 to 1/4. Example: an 800-pixel grid
		/// gives text widths between 100 and 700; the missing-setting default of -1 becomes 100.
		/// The Used width defaults to 100 and is clamped between 50 and 200.
		/// </summary>
		private void InitColumns()
		{
            if (m_clDataGridTexts.TableStyles.Count > 0)
            {
                m_clDataGridTexts.TableStyles.RemoveAt(0);
            }

            // Width of text column
            int width0 = (int)GlobalUserSettings.Get("TextResEditorColWidthText", -1);
            if (width0 < m_clDataGridTexts.Width / 8)
                width0 = m_clDataGridTexts.Width / 8;
            else if (width0 > 7 * m_clDataGridTexts.Width / 8)
                width0 = 7 * m_clDataGridTexts.Width / 8;

            // Width of last (=used) column
            int width2 = (int)GlobalUserSettings.Get("TextResEditorColWidthUsed", m_clDataGridTexts.Width / 8);
            if (width2 < m_clDataGridTexts.Width / 16)
                width2 = m_clDataGridTexts.Width / 16;
            else if (width2 > m_clDataGridTexts.Width / 4)
                width2 = m_clDataGridTexts.Width / 4;

            DataGridTableStyle clStyle = new DataGridTableStyle();
            {
                // create new table style
                clStyle.MappingName = "TextResourceManager";
                // The preferred width applies to every generated column; the Used column is
                // resized below.
                clStyle.PreferredColumnWidth = width0;

                // put table style to Text Resource Editor's Grid View
                m_clDataGridTexts.TableStyles.Add(clStyle);

                // update width of "Used" column AFTER creating table style (the default table style 
                // can screw up the column widths).
                clStyle.GridColumnStyles[0].Width = width2;

                // move the "Used" column to the end
                DataGridColumnStyle clUsed = clStyle.GridColumnStyles[0];
                // Moving Used to the end is what lets SaveColumnWidths read it as the last style.
                clStyle.GridColumnStyles.RemoveAt(0);
                clStyle.GridColumnStyles.Add(clUsed);
            }
		}
		/// <summary>
		/// Starts in the last export/import folder, writes grid edits to the manager, exports with
		/// the current filter, and remembers the chosen folder.
		/// </summary>
		private void OnExport(object sender, System.EventArgs e)
		{
			using (SaveFileDialog clDlg = new SaveFileDialog())
			{
				string strDir = (string) GlobalUserSettings.Get("TextExportImportFolder", typeof(string));
				if (strDir != null)
				{
					clDlg.InitialDirectory = strDir;
				}
				clDlg.ShowHelp = false;
				clDlg.Filter = ResFactory.ResourceManager.GetString("Filter_CsvFiles");
				clDlg.FileName = ResFactory.ResourceManager.GetString("Default_TextResourceExportFile");
				if (clDlg.ShowDialog(this) == DialogResult.OK)
				{
					// Write grid view data back to text resources
					UpdateData();
					// Export the text resources to a CSV file
					m_clTextResourceManager.ExportAsCsv(clDlg.FileName, m_enFilter);
					strDir = Path.GetDirectoryName(clDlg.FileName);
					GlobalUserSettings.Set("TextExportImportFolder", strDir);
				}
			}
		}
		/// <summary>
		/// Reads the file's language list first. If reading fails, the error is shown and nothing
		/// is changed. Selected languages the device lacks are added before the import, and columns
		/// are relaid only when languages were added.
		/// </summary>
		private void OnImport(object sender, System.EventArgs e)
		{
			using (OpenFileDialog clDlg = new OpenFileDialog())
			{
				string strDir = (string) GlobalUserSettings.Get("TextExportImportFolder", typeof(string));
				if (strDir != null)
				{
					clDlg.InitialDirectory = strDir;
				}
				clDlg.ShowHelp = false;
				clDlg.Filter = ResFactory.ResourceManager.GetString("Filter_CsvTxtFiles");
				if (clDlg.ShowDialog(this) == DialogResult.OK)
				{
					string [] astrLanguages = null;
					try 
					{
						astrLanguages = m_clTextResourceManager.GetImportLanguages(clDlg.FileName);
					} 
					catch (Exception exc) 
					{
						// Display the error message
						MessageBox.Show(this, exc.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					ImportTextOptionsDialog clOptionsDlg = new ImportTextOptionsDialog(m_clTextResourceManager, astrLanguages);
					if (clOptionsDlg.ShowDialog(this) == DialogResult.OK)
					{
						string [] astrLanguagesToImport = clOptionsDlg.SelectedLanguages;
						if (astrLanguagesToImport != null && astrLanguagesToImport.Length > 0)
						{
							// Write grid view data back to text resources
							UpdateData();
							// Import the text resources from a CSV file
							bool bAddedLanguages = false;
							foreach(string strLanguageCode in astrLanguagesToImport)
							{
								if (m_clTextResourceManager.FindLanguage(strLanguageCode) < 0)
								{
									string strLanguageName = "";
									for (int i=0; i<astrLanguages.Length; i++)
									{
										// Finds the file entry whose code matches; if none does,
										// the language is added with an empty name.
										if (strLanguageCode == TextResourceManager.GetLanguageCodeFromText(astrLanguages[i]))
										{
											strLanguageName = TextResourceManager.GetLanguageNameFromText(astrLanguages[i]);
											break;
										}
									}

									m_clTextResourceManager.AddLanguage(strLanguageCode, strLanguageName);
									bAddedLanguages = true;
								}
							}
							// All selected languages exist by now, added in the loop above if they
							// were missing.
							m_clTextResourceManager.ImportFromCsv(clDlg.FileName, astrLanguagesToImport);
							FillData();
							if (bAddedLanguages)
							{
								InitColumns();
							}
							strDir = Path.GetDirectoryName(clDlg.FileName);
							GlobalUserSettings.Set("TextExportImportFolder", strDir);
						}
					}
				}
			}
		}

		/// <summary>
		/// Deletes unused texts within the current filter only, after saving grid edits so none are
		/// lost in the refill.
		/// </summary>
		private void OnDeleteUnused(object sender, System.EventArgs e)
		{
			// Write grid view date back to text resources
			UpdateData();

			m_clTextResourceManager.DeleteAllUnusedResources(m_enFilter);
			FillData();
		}
		/// <summary>
		/// Commits edits and the undo unit, then records the current row's text as the result.
		/// </summary>
		private void OnOK(object sender, System.EventArgs e)
		{
			// Store effective data in the database
			UpdateData();

			if (m_clParentUndoUnit != null)
			{
				m_clDevice.UndoManager.Close(m_clParentUndoUnit, true);
				m_clParentUndoUnit = null;
			}

			CurrencyManager mgr = (CurrencyManager)BindingContext[m_clDataGridTexts.DataSource, m_clDataGridTexts.DataMember];
			if (mgr.Count > 0)
			{
				DataRowView row = (DataRowView) mgr.Current;
				object o = row.Row[0];
				// Rows added in this session have no ID, so SelectedText keeps its previous value
				// for them.
				if (o is int)
				{
					m_clTextRef = new TextRef((ushort)(int) o);
				}
			}

		}
		/// <summary>
		/// Closes the undo unit with false; UpdateData is not called here, so grid edits since the
		/// last write are not applied.
		/// </summary>
		private void OnCancel(object sender, System.EventArgs e)
		{
			if (m_clParentUndoUnit != null)
			{
				m_clDevice.UndoManager.Close(m_clParentUndoUnit, false);
				m_clParentUndoUnit = null;
			}
		}

		/// <summary>
		/// Commits an undo unit still open when the form closes by some path other than OK or
		/// Cancel.
		/// </summary>
		private void OnClosed(object sender, System.EventArgs e)
		{
			if (m_clParentUndoUnit != null)
			{
				m_clDevice.UndoManager.Close(m_clParentUndoUnit, true);
				m_clParentUndoUnit = null;
			}

			m_clDevice.GetMemoryUsage(true);
		}
		/// <summary>
		/// Re-reads the filter from the combo index and refills the table.
		/// </summary>
		private void FilterChanged(object sender, System.EventArgs e)
		{
			m_enFilter = (TextResourceManager.Filter) m_clFilter.SelectedIndex;
			FillData();
		}

        /// <summary>
        /// Data grid that refuses to delete texts which are in use.
        /// </summary>
        public class TextResourceGrid : DataGrid
        {
            /// <summary>
            /// The Delete key is masked from modifiers, so any Delete combination is caught. When
            /// the current row's usage count is above 0, returning true swallows the key and the
            /// row is not deleted. All other keys and unused rows get the default handling.
            /// </summary>
            protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
            {
                if ((keyData & Keys.KeyCode) == Keys.Delete)
                {
                    // Do not allow deleting texts that are in use
                    CurrencyManager mgr = (CurrencyManager)Parent.BindingContext[this.DataSource, this.DataMember];
                    if (mgr.Count > 0)
                    {
                        DataRowView row = (DataRowView) mgr.Current;
                        object o = row.Row[1];
                        if (o != null && o != DBNull.Value && (int) o > 0)
                        {
                            return true;
                        }
                    }
                }

                return base.ProcessDialogKey(keyData);
            }
        }
    }
}

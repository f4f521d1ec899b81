/*
 * A modal dialog that lists the image resources of an ImageResourceManager as thumbnails, lets the
 * user add, edit, delete, import and export them, and reports the chosen image on OK. OnLoad fills
 * the list through ReloadImages and AddImage, then opens a ParentUndoUnit on the device's undo
 * manager when one is enabled; OK, Cancel and Closed each close that unit as committed, and Closed
 * also refreshes the device memory usage. Add and Edit pass images through DoImageEditorDialog,
 * which shrinks oversized results to its target size. Each list item keeps its ResourceRef in Tag
 * and its thumbnail position in ImageIndex, so the list view and m_clImageList must stay in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// Summary description for ImageResourceEditor.
	/// </summary>
	public class ImageResourceEditor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Container that owns m_clImageList and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Each item's Tag holds its ResourceRef, and its ImageIndex points into m_clImageList.
		/// </summary>
		private System.Windows.Forms.ListView m_clImages;
		private System.Windows.Forms.ColumnHeader m_clColumnHeader;
		/// <summary>
		/// The last of the two columns; OnLoad removes it when the usage column is hidden.
		/// </summary>
		private System.Windows.Forms.ColumnHeader m_clColumnHeaderUsed;
		/// <summary>
		/// Thumbnails are appended in the order items are added, and no code here removes single
		/// entries, so existing ImageIndex values stay valid after a delete.
		/// </summary>
		private System.Windows.Forms.ImageList m_clImageList;
		private System.Windows.Forms.Button m_clOK;
		private System.Windows.Forms.Button m_clCancel;
		private System.Windows.Forms.Button m_clAddImage;
		private System.Windows.Forms.Button m_clDelete;
        private System.Windows.Forms.Button m_clEditImage;

		/// <summary>
		/// Restores the window position in both constructors and saves it in OnClosing.
		/// </summary>
		private PersistAppearance m_clPersistAppearance = new PersistAppearance("ImgResEditor");
        private System.Windows.Forms.Button m_clExport;
		private System.Windows.Forms.Button m_clImport;
		private Device m_clDevice;
		private ImageResourceManager m_clImageResourceManager;
		/// <summary>
		/// Non-null only from OnLoad until the first of OnOK, OnCancel or OnClosed, each of which
		/// nulls it so the unit is closed once.
		/// </summary>
		private ParentUndoUnit m_clParentUndoUnit;
        /// <summary>
        /// Serves as input (the item to preselect when the list loads) and as output (the item
        /// chosen when OK is pressed).
        /// </summary>
        private ResourceRef m_clImgRef;
		private bool m_boCloseOnDoubleClick;
        private bool m_boShowUsageColumn;

		// required for VS >= 2005 binary designer serialization
        private ImageResourceEditor()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The parameterless constructor leaves the manager and device null.
            m_clImageResourceManager = null;
			m_clDevice = null;

            m_boCloseOnDoubleClick = false;
            m_boShowUsageColumn = false;

            //
            // restore user preferences
            //
            m_clPersistAppearance.InitPosition(this);
		}

		/// <summary>
		/// The caller supplies the device, the manager whose resources are listed, and whether a
		/// usage-count column is shown.
		/// </summary>
		public ImageResourceEditor(Device clDevice, ImageResourceManager clImageResourceManager, bool boShowUsageColumn)
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            m_clImageResourceManager = clImageResourceManager;
			m_clDevice = clDevice;

            // member to show or hide the "used" column, intialized in the
            // constructor
            m_boShowUsageColumn = boShowUsageColumn;

            //
            // restore user preferences
            //
            m_clPersistAppearance.InitPosition(this);
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Disposing the container also disposes the thumbnail ImageList.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer code: nearly every property is read from the form's resources, and all event
		/// handlers are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageResourceEditor));
			this.m_clCancel = new System.Windows.Forms.Button();
			this.m_clOK = new System.Windows.Forms.Button();
			this.m_clExport = new System.Windows.Forms.Button();
			this.m_clImport = new System.Windows.Forms.Button();
			this.m_clAddImage = new System.Windows.Forms.Button();
			this.m_clImages = new System.Windows.Forms.ListView();
			this.m_clColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.m_clColumnHeaderUsed = new System.Windows.Forms.ColumnHeader();
			this.m_clImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_clDelete = new System.Windows.Forms.Button();
			this.m_clEditImage = new System.Windows.Forms.Button();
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
			this.m_clCancel.Click += new System.EventHandler(this.OnCancel);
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
			// m_clAddImage
			// 
			this.m_clAddImage.AccessibleDescription = resources.GetString("m_clAddImage.AccessibleDescription");
			this.m_clAddImage.AccessibleName = resources.GetString("m_clAddImage.AccessibleName");
			this.m_clAddImage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clAddImage.Anchor")));
			this.m_clAddImage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clAddImage.BackgroundImage")));
			this.m_clAddImage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clAddImage.Dock")));
			this.m_clAddImage.Enabled = ((bool)(resources.GetObject("m_clAddImage.Enabled")));
			this.m_clAddImage.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clAddImage.FlatStyle")));
			this.m_clAddImage.Font = ((System.Drawing.Font)(resources.GetObject("m_clAddImage.Font")));
			this.m_clAddImage.Image = ((System.Drawing.Image)(resources.GetObject("m_clAddImage.Image")));
			this.m_clAddImage.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clAddImage.ImageAlign")));
			this.m_clAddImage.ImageIndex = ((int)(resources.GetObject("m_clAddImage.ImageIndex")));
			this.m_clAddImage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clAddImage.ImeMode")));
			this.m_clAddImage.Location = ((System.Drawing.Point)(resources.GetObject("m_clAddImage.Location")));
			this.m_clAddImage.Name = "m_clAddImage";
			this.m_clAddImage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clAddImage.RightToLeft")));
			this.m_clAddImage.Size = ((System.Drawing.Size)(resources.GetObject("m_clAddImage.Size")));
			this.m_clAddImage.TabIndex = ((int)(resources.GetObject("m_clAddImage.TabIndex")));
			this.m_clAddImage.Text = resources.GetString("m_clAddImage.Text");
			this.m_clAddImage.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clAddImage.TextAlign")));
			this.m_clAddImage.Visible = ((bool)(resources.GetObject("m_clAddImage.Visible")));
			this.m_clAddImage.Click += new System.EventHandler(this.OnAddImage);
			// 
			// m_clImages
			// 
			this.m_clImages.AccessibleDescription = resources.GetString("m_clImages.AccessibleDescription");
			this.m_clImages.AccessibleName = resources.GetString("m_clImages.AccessibleName");
			this.m_clImages.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("m_clImages.Alignment")));
			this.m_clImages.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clImages.Anchor")));
			this.m_clImages.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clImages.BackgroundImage")));
			this.m_clImages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_clColumnHeader,
            this.m_clColumnHeaderUsed});
			this.m_clImages.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clImages.Dock")));
			this.m_clImages.Enabled = ((bool)(resources.GetObject("m_clImages.Enabled")));
			this.m_clImages.Font = ((System.Drawing.Font)(resources.GetObject("m_clImages.Font")));
			this.m_clImages.FullRowSelect = true;
			this.m_clImages.GridLines = true;
			this.m_clImages.HideSelection = false;
			this.m_clImages.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clImages.ImeMode")));
			this.m_clImages.LabelWrap = ((bool)(resources.GetObject("m_clImages.LabelWrap")));
			this.m_clImages.LargeImageList = this.m_clImageList;
			this.m_clImages.Location = ((System.Drawing.Point)(resources.GetObject("m_clImages.Location")));
			this.m_clImages.MultiSelect = false;
			this.m_clImages.Name = "m_clImages";
			this.m_clImages.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clImages.RightToLeft")));
			this.m_clImages.Size = ((System.Drawing.Size)(resources.GetObject("m_clImages.Size")));
			this.m_clImages.SmallImageList = this.m_clImageList;
			this.m_clImages.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.m_clImages.TabIndex = ((int)(resources.GetObject("m_clImages.TabIndex")));
			this.m_clImages.Text = resources.GetString("m_clImages.Text");
			this.m_clImages.View = System.Windows.Forms.View.Details;
			this.m_clImages.Visible = ((bool)(resources.GetObject("m_clImages.Visible")));
			this.m_clImages.DoubleClick += new System.EventHandler(this.ImageDoubleClick);
			this.m_clImages.SelectedIndexChanged += new System.EventHandler(this.SelectedImageChanged);
			// 
			// m_clColumnHeader
			// 
			this.m_clColumnHeader.Text = resources.GetString("m_clColumnHeader.Text");
			this.m_clColumnHeader.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_clColumnHeader.TextAlign")));
			this.m_clColumnHeader.Width = ((int)(resources.GetObject("m_clColumnHeader.Width")));
			// 
			// m_clColumnHeaderUsed
			// 
			this.m_clColumnHeaderUsed.Text = resources.GetString("m_clColumnHeaderUsed.Text");
			this.m_clColumnHeaderUsed.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_clColumnHeaderUsed.TextAlign")));
			this.m_clColumnHeaderUsed.Width = ((int)(resources.GetObject("m_clColumnHeaderUsed.Width")));
			// 
			// m_clImageList
			// 
			this.m_clImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("m_clImageList.ImageSize")));
			this.m_clImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_clDelete
			// 
			this.m_clDelete.AccessibleDescription = resources.GetString("m_clDelete.AccessibleDescription");
			this.m_clDelete.AccessibleName = resources.GetString("m_clDelete.AccessibleName");
			this.m_clDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clDelete.Anchor")));
			this.m_clDelete.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clDelete.BackgroundImage")));
			this.m_clDelete.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clDelete.Dock")));
			this.m_clDelete.Enabled = ((bool)(resources.GetObject("m_clDelete.Enabled")));
			this.m_clDelete.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clDelete.FlatStyle")));
			this.m_clDelete.Font = ((System.Drawing.Font)(resources.GetObject("m_clDelete.Font")));
			this.m_clDelete.Image = ((System.Drawing.Image)(resources.GetObject("m_clDelete.Image")));
			this.m_clDelete.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDelete.ImageAlign")));
			this.m_clDelete.ImageIndex = ((int)(resources.GetObject("m_clDelete.ImageIndex")));
			this.m_clDelete.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clDelete.ImeMode")));
			this.m_clDelete.Location = ((System.Drawing.Point)(resources.GetObject("m_clDelete.Location")));
			this.m_clDelete.Name = "m_clDelete";
			this.m_clDelete.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clDelete.RightToLeft")));
			this.m_clDelete.Size = ((System.Drawing.Size)(resources.GetObject("m_clDelete.Size")));
			this.m_clDelete.TabIndex = ((int)(resources.GetObject("m_clDelete.TabIndex")));
			this.m_clDelete.Text = resources.GetString("m_clDelete.Text");
			this.m_clDelete.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clDelete.TextAlign")));
			this.m_clDelete.Visible = ((bool)(resources.GetObject("m_clDelete.Visible")));
			this.m_clDelete.Click += new System.EventHandler(this.OnDeleteImage);
			// 
			// m_clEditImage
			// 
			this.m_clEditImage.AccessibleDescription = resources.GetString("m_clEditImage.AccessibleDescription");
			this.m_clEditImage.AccessibleName = resources.GetString("m_clEditImage.AccessibleName");
			this.m_clEditImage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clEditImage.Anchor")));
			this.m_clEditImage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clEditImage.BackgroundImage")));
			this.m_clEditImage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clEditImage.Dock")));
			this.m_clEditImage.Enabled = ((bool)(resources.GetObject("m_clEditImage.Enabled")));
			this.m_clEditImage.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clEditImage.FlatStyle")));
			this.m_clEditImage.Font = ((System.Drawing.Font)(resources.GetObject("m_clEditImage.Font")));
			this.m_clEditImage.Image = ((System.Drawing.Image)(resources.GetObject("m_clEditImage.Image")));
			this.m_clEditImage.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clEditImage.ImageAlign")));
			this.m_clEditImage.ImageIndex = ((int)(resources.GetObject("m_clEditImage.ImageIndex")));
			this.m_clEditImage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clEditImage.ImeMode")));
			this.m_clEditImage.Location = ((System.Drawing.Point)(resources.GetObject("m_clEditImage.Location")));
			this.m_clEditImage.Name = "m_clEditImage";
			this.m_clEditImage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clEditImage.RightToLeft")));
			this.m_clEditImage.Size = ((System.Drawing.Size)(resources.GetObject("m_clEditImage.Size")));
			this.m_clEditImage.TabIndex = ((int)(resources.GetObject("m_clEditImage.TabIndex")));
			this.m_clEditImage.Text = resources.GetString("m_clEditImage.Text");
			this.m_clEditImage.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clEditImage.TextAlign")));
			this.m_clEditImage.Visible = ((bool)(resources.GetObject("m_clEditImage.Visible")));
			this.m_clEditImage.Click += new System.EventHandler(this.OnEditImage);
			// 
			// ImageResourceEditor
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
			this.Controls.Add(this.m_clEditImage);
			this.Controls.Add(this.m_clDelete);
			this.Controls.Add(this.m_clImages);
			this.Controls.Add(this.m_clAddImage);
			this.Controls.Add(this.m_clCancel);
			this.Controls.Add(this.m_clOK);
			this.Controls.Add(this.m_clExport);
			this.Controls.Add(this.m_clImport);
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
			this.Name = "ImageResourceEditor";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.OnLoad);
			this.Closed += new System.EventHandler(this.OnClosed);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// When true, double-clicking an item acts like pressing OK.
		/// </summary>
		public bool CloseOnDoubleClick
		{
			get
			{
				return m_boCloseOnDoubleClick;
			}
			set
			{
				m_boCloseOnDoubleClick = value;
			}
		}

        /// <summary>
        /// Set before showing the dialog to preselect an image; read afterwards to get the image
        /// chosen on OK.
        /// </summary>
        public ResourceRef SelectedImage
		{
			get
			{
                return m_clImgRef;
			}
			set
			{
                m_clImgRef = value;
			}
		}

		/// <summary>
		/// The usage column is removed before any items are loaded, and the undo unit is opened
		/// only after the list is filled.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
            if (!m_boShowUsageColumn)
            {
                // Removes the last column, which is m_clColumnHeaderUsed as added by the designer.
                m_clImages.Columns.RemoveAt(m_clImages.Columns.Count - 1);
            }

            //
            // load images
            //
			ReloadImages();

			// Without an enabled undo manager the field stays null and the close handlers skip the
			// undo step.
			if (m_clDevice.UndoManager != null && m_clDevice.UndoManager.Enabled)
			{
				m_clParentUndoUnit = new ParentUndoUnit(true);
				m_clDevice.UndoManager.Open(m_clParentUndoUnit);
			}
            UpdateButtonStates();
		}

		/// <summary>
		/// Saves the window position before the base class raises Closing.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			m_clPersistAppearance.SavePosition(this);
			base.OnClosing(e);
		}

		/// <summary>
		/// Rebuilds the list from scratch. Items and thumbnails are cleared together, so ImageIndex
		/// numbering restarts at zero.
		/// </summary>
		private void ReloadImages()
		{
			int sdwUsageCount;

			m_clImages.BeginUpdate();
			m_clImages.Items.Clear();
			m_clImageList.Images.Clear();
            foreach (ResourceRef clResRef in m_clImageResourceManager.GetResources())
			{
				// The count stays 0 when the usage column is hidden or the usage lookup returns
				// null.
				sdwUsageCount = 0;
                if (m_boShowUsageColumn)
                {
                    ResourceUsage[] aclResourceUsage = m_clDevice.Root.GetResourceUsage(clResRef);
                    if (aclResourceUsage != null)
                    {
                        sdwUsageCount = aclResourceUsage.Length;
                    }
                }

                // The default label is X plus the 16-bit ID as four hex digits, plus the file
                // extension. For example, ID 26 with extension "bmp" gives "X001A.bmp". AddImage
                // replaces it with a stored file name when one exists.
                string strName = string.Format("X{0:X4}.{1}", clResRef.ToUInt16(), m_clImageResourceManager.FileExtension);
                ListViewItem clListViewItem = AddImage(strName, clResRef, sdwUsageCount);
                // Restores the selection held in m_clImgRef, for example after an import.
                if(m_clImgRef != null && m_clImgRef == clResRef)
                {
                    clListViewItem.Selected = true;
                    clListViewItem.Focused = true;
                }
			}
			m_clImages.EndUpdate();
		}

		/// <summary>
		/// Runs before the dialog closes with the button's OK result. The selection is stored only
		/// when exactly one item is selected and its Tag is a ResourceRef; otherwise m_clImgRef
		/// keeps its earlier value.
		/// </summary>
		private void OnOK(object sender, System.EventArgs e)
		{
			if (m_clParentUndoUnit != null)
			{
				m_clDevice.UndoManager.Close(m_clParentUndoUnit, true);
				m_clParentUndoUnit = null;
			}

            if (m_clImages.SelectedItems.Count == 1)
            {
                object clTag = m_clImages.SelectedItems[0].Tag;
                if (clTag is ResourceRef)
                {
                    m_clImgRef = (ResourceRef)clTag;
                }
            }
		}

		/// <summary>
		/// Cancel also closes the undo unit as committed, and it leaves m_clImgRef unchanged.
		/// </summary>
		private void OnCancel(object sender, System.EventArgs e)
		{
			if (m_clParentUndoUnit != null)
			{
				m_clDevice.UndoManager.Close(m_clParentUndoUnit, true);
				m_clParentUndoUnit = null;
			}
		}

		private void OnClosed(object sender, System.EventArgs e)
		{
			if (m_clParentUndoUnit != null)
			{
				// we close the ParentUndoUnit with a committed flag because we've carried the
				// changes in undo/redo so far. This is neccessary even then the user
				// presses the "Cancel" button. This is neccessary because
				// the edit dialog may be opened and closed any time by the user. The
				// add / delete / replace operations are transparent for other
				// parts of the application. The current state ends up in the underlying
				// data structure only after the user presses the "Ok" button of the
				// TouchPanelPageConfiguration dialog.
				m_clDevice.UndoManager.Close(m_clParentUndoUnit, true);
				m_clParentUndoUnit = null;
			}

			//
			// update memory usage before we leave in case
			// the user has pressed ok (otherwise we'd have to update to keep consistency)
			//
			m_clDevice.GetMemoryUsage(true);
		}

		/// <summary>
		/// Loads the chosen file, lets the user edit it, and stores the result as a new resource. A
		/// null result from the editor means it was cancelled, and nothing is added.
		/// </summary>
		private void OnAddImage(object sender, System.EventArgs e)
		{
			OpenFileDialog clOpenFileDlg = new OpenFileDialog();
			clOpenFileDlg.ShowHelp = false;

			// get initial dir for file open dialog
			string strInitialDir = (string)GlobalUserSettings.Get("ImageAddFolder", typeof(string)); // reading a string
			if (strInitialDir != null)
			{
				clOpenFileDlg.InitialDirectory = strInitialDir;
			}

			clOpenFileDlg.Filter = ResFactory.ResourceManager.GetString("Filter_AllPictureFiles");

			if (clOpenFileDlg.ShowDialog(this) == DialogResult.OK)
			{
				Image clImage = Image.FromFile(clOpenFileDlg.FileName);
                Image clEditedImage = DoImageEditorDialog(clImage);
                if (clEditedImage != null)
				{
					byte[] abImageBits = m_clImageResourceManager.ConvertImageToBuffer(clEditedImage);
					ResourceRef clResRef = m_clImageResourceManager.AddResource(m_clImageResourceManager.ConvertImageBitsToResource(abImageBits));

                    // Here the label also shows the source file name, for example "X001A.bmp
                    // (photo.png)", unless AddImage finds a stored file name.
                    string strName = String.Format("X{0:X4}.{1} ({2})", clResRef.ToUInt16(), m_clImageResourceManager.FileExtension, Path.GetFileName(clOpenFileDlg.FileName));
                    ListViewItem clListViewItem = AddImage(strName, clResRef, 0);
					clListViewItem.Selected = true;
                    UpdateButtonStates();
				}

				// store initial directory for next dialog
                strInitialDir = Path.GetDirectoryName(clOpenFileDlg.FileName);
				// The folder is remembered even when the editor was cancelled.
				GlobalUserSettings.Set("ImageAddFolder", strInitialDir);
			}
		}

		/// <summary>
		/// Deletes the selected resources. The device's standby picture is skipped and reported in
		/// a warning afterwards, and it stays in both the list and the manager.
		/// </summary>
		private void OnDeleteImage(object sender, System.EventArgs e)
		{
			ListViewItem clStandbyPicListView = null;
			foreach (ListViewItem clSelectedItem in m_clImages.SelectedItems)
			{
                ResourceRef clResRef = (ResourceRef)clSelectedItem.Tag;

				// Only slideshow references can match the standby picture.
				if (clResRef is SlideshowImgRef && ((SlideshowImgRef)clResRef).Equals(m_clDevice.Root.GeneralSettings.StandByPicture))
				{
					clStandbyPicListView = clSelectedItem;
				}
				else
				{
					m_clImageResourceManager.DeleteResource(clResRef);
                    m_clImages.Items.Remove(clSelectedItem);
				}
			}
			if (clStandbyPicListView != null)
			{
				MessageBox.Show( this, string.Format(ResFactory.ResourceManager.GetString("Message_CannotDeleteStandByPicture"), clStandbyPicListView.Text), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
        /// <summary>
        /// Replaces the image content under the same ResourceRef, so usages of that reference stay
        /// in place. If the manager returns no bitmap, the method returns silently.
        /// </summary>
        private void OnEditImage(object sender, System.EventArgs e)
        {
            if (m_clImages.SelectedItems.Count > 0)
            {
                ResourceRef clResRef = (ResourceRef)m_clImages.SelectedItems[0].Tag;
                Bitmap clBitmap = m_clImageResourceManager.GetImageAsBitmap(clResRef);
                if (clBitmap == null)
                {
                    return;
                }
                
                Image clEditedImage = DoImageEditorDialog(clBitmap);
                if (clEditedImage != null)
                {
                    byte[] abImageBits = m_clImageResourceManager.ConvertImageToBuffer(clEditedImage);
                    m_clImageResourceManager.SetImage(clResRef, m_clImageResourceManager.ConvertImageBitsToResource(abImageBits));
                    // The thumbnail is swapped in place at the item's existing ImageIndex, so no
                    // other item's index shifts.
                    m_clImageList.Images[m_clImages.SelectedItems[0].ImageIndex] = GetThumbnail(clEditedImage);
                    // Resets the label to the ID form, dropping any file name shown before.
                    m_clImages.SelectedItems[0].Text = String.Format("X{0:X4}.{1}", clResRef.ToUInt16(), m_clImageResourceManager.FileExtension);
                    m_clImages.Refresh();
                }
            }
        }

		/// <summary>
		/// Writes the manager's resources to the archive chosen by the user. Export and import
		/// share one remembered folder.
		/// </summary>
		private void OnExport(object sender, System.EventArgs e)
		{
			SaveFileDialog clSaveFileDlg = new SaveFileDialog();

			string strInitialDir = (string)GlobalUserSettings.Get("ImageExportImportFolder", typeof(string));
			if (strInitialDir != null)
			{
				clSaveFileDlg.InitialDirectory = strInitialDir;
			}

			clSaveFileDlg.ShowHelp = false;
			clSaveFileDlg.Filter = ResFactory.ResourceManager.GetString("Filter_ImageArchives");

			if (clSaveFileDlg.ShowDialog(this) == DialogResult.OK)
			{
			    m_clImageResourceManager.ExportAsCab(clSaveFileDlg.FileName);

				strInitialDir = Path.GetDirectoryName(clSaveFileDlg.FileName);
				GlobalUserSettings.Set("ImageExportImportFolder", strInitialDir);
			}
		}

		/// <summary>
		/// After an import the whole list is rebuilt, because the set of resources may have
		/// changed.
		/// </summary>
		private void OnImport(object sender, System.EventArgs e)
		{
			OpenFileDialog clOpenFileDlg = new OpenFileDialog();

			string strInitialDir = (string)GlobalUserSettings.Get("ImageExportImportFolder", typeof(string));
			if (strInitialDir != null)
			{
				clOpenFileDlg.InitialDirectory = strInitialDir;
			}

			clOpenFileDlg.ShowHelp = false;
			clOpenFileDlg.Filter = ResFactory.ResourceManager.GetString("Filter_ImageArchives");

			if (clOpenFileDlg.ShowDialog(this) == DialogResult.OK)
			{
				m_clImageResourceManager.ImportFromCab(clOpenFileDlg.FileName);

				ReloadImages();
				UpdateButtonStates();

				strInitialDir = Path.GetDirectoryName(clOpenFileDlg.FileName);
				GlobalUserSettings.Set("ImageExportImportFolder", strInitialDir);
			}
		}

		/// <summary>
		/// Keeps the Edit and Delete buttons in line with the current selection.
		/// </summary>
		private void SelectedImageChanged(object sender, System.EventArgs e)
		{
			UpdateButtonStates();
		}

		/// <summary>
		/// Occurs when the mouse is double clicked on the image.
		/// If the appropriate property is set, the dialog will be closed,
		/// which will bring up the slideshow editor to browse for an image.
		/// This is especially handy when doubleclicking to add a slideshow action.
		/// </summary>
		private void ImageDoubleClick(object sender, System.EventArgs e)
		{
			// When the flag is off, a double-click does nothing.
			if (m_boCloseOnDoubleClick)
			{
				// emulate OnOk
				m_clOK.PerformClick();
			}
		}

		/// <summary>
		/// Shows the editor sized to the manager's target size and returns the edited image, or
		/// null if the editor was not confirmed. Oversized results are scaled down to fit the
		/// editor's MaxTargetSize, which the user may have changed.
		/// </summary>
		private System.Drawing.Image DoImageEditorDialog(System.Drawing.Image clSrcImage)
		{
			Size clMaxTargetSize = m_clImageResourceManager.Size;

			// Slideshow images in portrait orientation use a fixed 480x800 limit instead of the
			// manager's size.
			if (m_clImageResourceManager is SlideshowImgResourceManager && m_clDevice.Root.GeneralSettings.OrientationIsPortait)
			{
				clMaxTargetSize = new Size(480, 800);
			}

			ImageEditorDialog clImageEditorDialog = new ImageEditorDialog(clSrcImage, clMaxTargetSize);

			// tweak ImageEditorDialog for page images
			if (m_clImageResourceManager is PageImgResourceManager)
			{
				if (m_clDevice.Root.GeneralSettings.OrientationIsLandscape)
				{
					// Page images get lists of selectable widths and heights: three widths and
					// four heights in landscape, two widths and six heights otherwise.
					clImageEditorDialog.AllowMaxTargetSizeSelection(new int[] { 243, 499, 755 },
                                                                    new int[] {52, 144, 236, 328});
				}
				else
				{
					clImageEditorDialog.AllowMaxTargetSizeSelection(new int[] {211, 435},
                                                                    new int[] { 52, 144, 236, 328, 420, 512 });
				}
			}

			if (clImageEditorDialog.ShowDialog(this) == DialogResult.OK)
			{
				Image clImage = clImageEditorDialog.Image;

				// resize image if too large
				if (clImage.Width > clImageEditorDialog.MaxTargetSize.Width ||
					clImage.Height > clImageEditorDialog.MaxTargetSize.Height)
				{
                    bool boSource_is_Portrait = false;
                    // This is integer division, so the result is below 1 only when the width is
                    // less than the height. For example, 600/800 gives 0 (portrait), while 800/800
                    // gives 1.
                    if ( (clImage.Width / clImage.Height) < 1) 
                        boSource_is_Portrait = true;
                
					// image too big, resize
					// keep aspect ratio in order not to distort picture
					// find out how to resize image

                    double dblPicAspectRatio = ( (double) clImage.Width)/((double)clImage.Height); 
                    // Both ratios are rounded to two decimals before comparing. For example,
                    // 1.6667 and 1.6660 both become 1.67 and count as equal.
                    dblPicAspectRatio = Math.Round(dblPicAspectRatio, 2);

                    double dblDevAspectRatio = ((double)clImageEditorDialog.MaxTargetSize.Width) / ((double)clImageEditorDialog.MaxTargetSize.Height);
                    dblDevAspectRatio = Math.Round(dblDevAspectRatio, 2);
                    
                    // to avoid rounding issues we compare
                    // aspect ratios rounded to two decimals
                    if (dblPicAspectRatio == dblDevAspectRatio)
                    {
						// With matching ratios, the image is scaled straight to the target size.
						clImage = ImageEditorDialog.ResizeImage(clImage, clImageEditorDialog.MaxTargetSize, true);
                    }
                    else if (dblPicAspectRatio > dblDevAspectRatio)
					{
                        // pic aspect ratio is bigger than the device one, so 
                        // the width needs to be concerned for down-scaling
                        int newHeight = (int)(clImageEditorDialog.MaxTargetSize.Width / dblPicAspectRatio);

						Size clNewImageSize = new Size(clImageEditorDialog.MaxTargetSize.Width, newHeight);

						clImage = ImageEditorDialog.ResizeImage(clImage, clNewImageSize, true);
					}
					else
					{
                        Size clNewImageSize;
                        // pic aspect ratio is smaller than the device one, so 
                        // the height needs to be concerned for down-scaling
                        if (boSource_is_Portrait)
                        {
                            // Height-bound portrait case. With an 800x480 target (ratio 1.67) and
                            // a 600x900 image (ratio 0.67), the height becomes 480 and the width
                            // 480*0.67 = 321.6, truncated to 321.
                            int newWidth = (int)(clImageEditorDialog.MaxTargetSize.Height * dblPicAspectRatio);
                            clNewImageSize = new Size(newWidth, clImageEditorDialog.MaxTargetSize.Height);
                        }
                        else
                        {
						    // A non-portrait image narrower in ratio than the target takes the
						    // full target size. For example, a 1200x1000 image with an 800x480
						    // target becomes 800x480.
						    clNewImageSize = clImageEditorDialog.MaxTargetSize;
                        }
                        
						clImage = ImageEditorDialog.ResizeImage(clImage, clNewImageSize, true);
					}
				}

				return clImage;
			}

			return null;
		}

		/// <summary>
		/// Returns the image itself when it fits the ImageList size. Otherwise it draws a scaled,
		/// centred copy on a white canvas of exactly that size.
		/// </summary>
		private System.Drawing.Image GetThumbnail(System.Drawing.Image clBitmap)
		{
			if (clBitmap.Width > m_clImageList.ImageSize.Width ||
				clBitmap.Height > m_clImageList.ImageSize.Height)
			{
				int w = clBitmap.Width, h = clBitmap.Height;
				// The smaller of the two scale factors keeps the aspect ratio. For example, with
				// an ImageSize of 64x48 and an 800x480 image, the factors are 0.08 and 0.1, so
				// 0.08 gives 64x38, drawn at offset (0,5).
				double SizeFactor = Math.Min((double)m_clImageList.ImageSize.Width / (w + 0), (double)m_clImageList.ImageSize.Height / (h + 0));
				int nw = (int)Math.Round(w * SizeFactor), nh = (int)Math.Round(h * SizeFactor);
				// The canvas always has the full ImageList size, so scaled thumbnails share one
				// size, and the bars left by the scaling stay white.
				Bitmap clReturnBitmap = new Bitmap(m_clImageList.ImageSize.Width, m_clImageList.ImageSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				Graphics g = Graphics.FromImage(clReturnBitmap);
				try
				{
                    g.FillRectangle(System.Drawing.Brushes.White, 0, 0, m_clImageList.ImageSize.Width, m_clImageList.ImageSize.Height);
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    g.DrawImage(clBitmap, (m_clImageList.ImageSize.Width - nw) / 2, (m_clImageList.ImageSize.Height - nh) / 2, nw, nh);
                }
				finally
				{
					if(g != null) g.Dispose();
				}
				return clReturnBitmap;
			}
			return clBitmap;
		}

		/// <summary>
		/// Appends one thumbnail and one list item, and returns the item so callers can select it.
		/// </summary>
		private ListViewItem AddImage(string strName, ResourceRef clResRef, int sdwUsageCount)
		{
			// get image
			ImageResource clImageResource = m_clImageResourceManager.GetImage(clResRef);

			// well ... for user convenience we would like to display
			// the original file name, if avaliable. Otherwise the resource's ID
			if (clImageResource.FileName != null)
			{
				// A stored original file name takes precedence over the label passed in.
				strName = clImageResource.FileName;
			}

			Bitmap clBitmap = clImageResource.GetAsBitmap();

			// generate thumbnail and add to image list
			m_clImageList.Images.Add(GetThumbnail(clBitmap));

			// add item
			ListViewItem clListViewItem = new ListViewItem();
			clListViewItem.Text = strName; // will be truncated in list view, if too long
			clListViewItem.Tag = clResRef;
            if (m_boShowUsageColumn)
            {
                // The sub-item is added only when the usage column exists, so the sub-items match
                // the columns.
                clListViewItem.SubItems.Add(sdwUsageCount.ToString(CultureInfo.InvariantCulture));
            }
            // Valid only because the thumbnail was appended just above.
            clListViewItem.ImageIndex = m_clImageList.Images.Count - 1;

			m_clImages.BeginUpdate();
			m_clImages.Items.Add(clListViewItem);
			m_clImages.EndUpdate();

			return clListViewItem;
		}

		/// <summary>
		/// Edit and Delete are enabled only while an item is selected.
		/// </summary>
		private void UpdateButtonStates()
		{
			if (m_clImages.SelectedItems.Count > 0)
			{
				m_clEditImage.Enabled = true;
				m_clDelete.Enabled = true;
			}
			else
			{
				m_clEditImage.Enabled = false;
				m_clDelete.Enabled = false;
			}
		}
	}
}

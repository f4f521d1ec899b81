/*
 * A modal form that shows an image scaled to fit its preview control and lets the user place a
 * selection rectangle whose aspect ratio follows a maximum target size. On OK it crops the image
 * to that selection. The constructor stores the image and size. OnLoad, Rotate, Reset and any
 * change of the maximum size all go through UpdateDisplay, which recomputes m_flScale, builds the
 * preview and centres a default selection. The selection lives in preview pixels, and
 * GetSelectionRectInSourceCoords divides by m_flScale to map it back to source pixels, so
 * UpdateDisplay must have run before any mapping. The caller reads Image after the dialog closes.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	public class ImageEditorDialog : System.Windows.Forms.Form
	{
		private ImageEditorControl		m_clImageControl;
		private System.Windows.Forms.Button m_clOK;
		private System.Windows.Forms.Button m_clCancel;
		private System.Windows.Forms.Button m_clRotate;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label m_clMaximumImageSizeLabel;
    private System.Windows.Forms.Label m_clCurrentImageSize;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label m_clClipRectangleSize;
    private System.Windows.Forms.Label label2;
    private System.Drawing.Size m_stMaxSize;
    /// <summary>
    /// Preview pixels per source pixel, capped at 1. The initial 2.0 is overwritten by
    /// UpdateDisplay before the value is read.
    /// </summary>
    private double m_flScale = 2.0;
    private  Image m_clImage;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Button m_clResetSelection;
    private System.Windows.Forms.ComboBox m_clMaxTargetWidth;
    private System.Windows.Forms.ComboBox m_clMaxTargetHeight;
    private System.Windows.Forms.Label m_clMaxTargetWidthLabel;
    private System.Windows.Forms.Label m_clMaxTargetHeightLabel;
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Window position is stored under the key "ImgEditor". It is restored in the constructor and
    /// saved in OnClosing.
    /// </summary>
    private PersistAppearance m_clPersistAppearance = new PersistAppearance("ImgEditor");

		public ImageEditorDialog(Image clImage, Size stMaxSize)
		{
			InitializeComponent();
      m_clImage = clImage;
      m_stMaxSize = stMaxSize;
      // Runs after InitializeComponent so the restored position overrides the designer location.
      m_clPersistAppearance.InitPosition(this);
      // Each combo starts with one entry that displays "1" and holds the full max size. Selecting
      // it raises MaxTargetSizeChanged, but the setter sees an equal size and does not redraw.
      this.m_clMaxTargetWidth.Items.Add (new TargetSize(1, this.m_stMaxSize.Width));
      this.m_clMaxTargetWidth.SelectedIndex = 0;
      this.m_clMaxTargetHeight.Items.Add (new TargetSize(1, this.m_stMaxSize.Height));
      this.m_clMaxTargetHeight.SelectedIndex = 0;
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageEditorDialog));
      this.m_clImageControl = new Ixlavik.TouchPanel2V20.UIControls.ImageEditorControl();
      this.m_clOK = new System.Windows.Forms.Button();
      this.m_clRotate = new System.Windows.Forms.Button();
      this.m_clCancel = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.m_clMaximumImageSizeLabel = new System.Windows.Forms.Label();
      this.m_clCurrentImageSize = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.m_clClipRectangleSize = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.m_clResetSelection = new System.Windows.Forms.Button();
      this.m_clMaxTargetWidthLabel = new System.Windows.Forms.Label();
      this.m_clMaxTargetWidth = new System.Windows.Forms.ComboBox();
      this.m_clMaxTargetHeight = new System.Windows.Forms.ComboBox();
      this.m_clMaxTargetHeightLabel = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // m_clImageControl
      // 
      this.m_clImageControl.AccessibleDescription = resources.GetString("m_clImageControl.AccessibleDescription");
      this.m_clImageControl.AccessibleName = resources.GetString("m_clImageControl.AccessibleName");
      this.m_clImageControl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clImageControl.Anchor")));
      this.m_clImageControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clImageControl.BackgroundImage")));
      this.m_clImageControl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clImageControl.Dock")));
      this.m_clImageControl.Enabled = ((bool)(resources.GetObject("m_clImageControl.Enabled")));
      this.m_clImageControl.Font = ((System.Drawing.Font)(resources.GetObject("m_clImageControl.Font")));
      this.m_clImageControl.Image = ((System.Drawing.Image)(resources.GetObject("m_clImageControl.Image")));
      this.m_clImageControl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clImageControl.ImeMode")));
      this.m_clImageControl.Location = ((System.Drawing.Point)(resources.GetObject("m_clImageControl.Location")));
      this.m_clImageControl.Name = "m_clImageControl";
      this.m_clImageControl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clImageControl.RightToLeft")));
      this.m_clImageControl.Selection = new System.Drawing.Rectangle(0, 0, 0, 0);
      this.m_clImageControl.SelectionVisible = false;
      this.m_clImageControl.Size = ((System.Drawing.Size)(resources.GetObject("m_clImageControl.Size")));
      this.m_clImageControl.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("m_clImageControl.SizeMode")));
      this.m_clImageControl.TabIndex = ((int)(resources.GetObject("m_clImageControl.TabIndex")));
      this.m_clImageControl.TabStop = false;
      this.m_clImageControl.Text = resources.GetString("m_clImageControl.Text");
      this.m_clImageControl.Visible = ((bool)(resources.GetObject("m_clImageControl.Visible")));
      this.m_clImageControl.SelectionChanged += new Ixlavik.TouchPanel2V20.UIControls.ImageEditorControl.SelectionChangedEventHandler(this.OnSelectionRectChanged);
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
      // m_clRotate
      // 
      this.m_clRotate.AccessibleDescription = resources.GetString("m_clRotate.AccessibleDescription");
      this.m_clRotate.AccessibleName = resources.GetString("m_clRotate.AccessibleName");
      this.m_clRotate.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clRotate.Anchor")));
      this.m_clRotate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clRotate.BackgroundImage")));
      this.m_clRotate.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clRotate.Dock")));
      this.m_clRotate.Enabled = ((bool)(resources.GetObject("m_clRotate.Enabled")));
      this.m_clRotate.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clRotate.FlatStyle")));
      this.m_clRotate.Font = ((System.Drawing.Font)(resources.GetObject("m_clRotate.Font")));
      this.m_clRotate.Image = ((System.Drawing.Image)(resources.GetObject("m_clRotate.Image")));
      this.m_clRotate.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clRotate.ImageAlign")));
      this.m_clRotate.ImageIndex = ((int)(resources.GetObject("m_clRotate.ImageIndex")));
      this.m_clRotate.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clRotate.ImeMode")));
      this.m_clRotate.Location = ((System.Drawing.Point)(resources.GetObject("m_clRotate.Location")));
      this.m_clRotate.Name = "m_clRotate";
      this.m_clRotate.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clRotate.RightToLeft")));
      this.m_clRotate.Size = ((System.Drawing.Size)(resources.GetObject("m_clRotate.Size")));
      this.m_clRotate.TabIndex = ((int)(resources.GetObject("m_clRotate.TabIndex")));
      this.m_clRotate.Text = resources.GetString("m_clRotate.Text");
      this.m_clRotate.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clRotate.TextAlign")));
      this.m_clRotate.Visible = ((bool)(resources.GetObject("m_clRotate.Visible")));
      this.m_clRotate.Click += new System.EventHandler(this.OnRotate);
      // 
      // m_clCancel
      // 
      this.m_clCancel.AccessibleDescription = resources.GetString("m_clCancel.AccessibleDescription");
      this.m_clCancel.AccessibleName = resources.GetString("m_clCancel.AccessibleName");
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
      // m_clMaximumImageSizeLabel
      // 
      this.m_clMaximumImageSizeLabel.AccessibleDescription = resources.GetString("m_clMaximumImageSizeLabel.AccessibleDescription");
      this.m_clMaximumImageSizeLabel.AccessibleName = resources.GetString("m_clMaximumImageSizeLabel.AccessibleName");
      this.m_clMaximumImageSizeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clMaximumImageSizeLabel.Anchor")));
      this.m_clMaximumImageSizeLabel.AutoSize = ((bool)(resources.GetObject("m_clMaximumImageSizeLabel.AutoSize")));
      this.m_clMaximumImageSizeLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clMaximumImageSizeLabel.Dock")));
      this.m_clMaximumImageSizeLabel.Enabled = ((bool)(resources.GetObject("m_clMaximumImageSizeLabel.Enabled")));
      this.m_clMaximumImageSizeLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_clMaximumImageSizeLabel.Font")));
      this.m_clMaximumImageSizeLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_clMaximumImageSizeLabel.Image")));
      this.m_clMaximumImageSizeLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMaximumImageSizeLabel.ImageAlign")));
      this.m_clMaximumImageSizeLabel.ImageIndex = ((int)(resources.GetObject("m_clMaximumImageSizeLabel.ImageIndex")));
      this.m_clMaximumImageSizeLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clMaximumImageSizeLabel.ImeMode")));
      this.m_clMaximumImageSizeLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_clMaximumImageSizeLabel.Location")));
      this.m_clMaximumImageSizeLabel.Name = "m_clMaximumImageSizeLabel";
      this.m_clMaximumImageSizeLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clMaximumImageSizeLabel.RightToLeft")));
      this.m_clMaximumImageSizeLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_clMaximumImageSizeLabel.Size")));
      this.m_clMaximumImageSizeLabel.TabIndex = ((int)(resources.GetObject("m_clMaximumImageSizeLabel.TabIndex")));
      this.m_clMaximumImageSizeLabel.Text = resources.GetString("m_clMaximumImageSizeLabel.Text");
      this.m_clMaximumImageSizeLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMaximumImageSizeLabel.TextAlign")));
      this.m_clMaximumImageSizeLabel.Visible = ((bool)(resources.GetObject("m_clMaximumImageSizeLabel.Visible")));
      // 
      // m_clCurrentImageSize
      // 
      this.m_clCurrentImageSize.AccessibleDescription = resources.GetString("m_clCurrentImageSize.AccessibleDescription");
      this.m_clCurrentImageSize.AccessibleName = resources.GetString("m_clCurrentImageSize.AccessibleName");
      this.m_clCurrentImageSize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clCurrentImageSize.Anchor")));
      this.m_clCurrentImageSize.AutoSize = ((bool)(resources.GetObject("m_clCurrentImageSize.AutoSize")));
      this.m_clCurrentImageSize.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clCurrentImageSize.Dock")));
      this.m_clCurrentImageSize.Enabled = ((bool)(resources.GetObject("m_clCurrentImageSize.Enabled")));
      this.m_clCurrentImageSize.Font = ((System.Drawing.Font)(resources.GetObject("m_clCurrentImageSize.Font")));
      this.m_clCurrentImageSize.Image = ((System.Drawing.Image)(resources.GetObject("m_clCurrentImageSize.Image")));
      this.m_clCurrentImageSize.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clCurrentImageSize.ImageAlign")));
      this.m_clCurrentImageSize.ImageIndex = ((int)(resources.GetObject("m_clCurrentImageSize.ImageIndex")));
      this.m_clCurrentImageSize.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clCurrentImageSize.ImeMode")));
      this.m_clCurrentImageSize.Location = ((System.Drawing.Point)(resources.GetObject("m_clCurrentImageSize.Location")));
      this.m_clCurrentImageSize.Name = "m_clCurrentImageSize";
      this.m_clCurrentImageSize.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clCurrentImageSize.RightToLeft")));
      this.m_clCurrentImageSize.Size = ((System.Drawing.Size)(resources.GetObject("m_clCurrentImageSize.Size")));
      this.m_clCurrentImageSize.TabIndex = ((int)(resources.GetObject("m_clCurrentImageSize.TabIndex")));
      this.m_clCurrentImageSize.Text = resources.GetString("m_clCurrentImageSize.Text");
      this.m_clCurrentImageSize.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clCurrentImageSize.TextAlign")));
      this.m_clCurrentImageSize.Visible = ((bool)(resources.GetObject("m_clCurrentImageSize.Visible")));
      // 
      // label3
      // 
      this.label3.AccessibleDescription = resources.GetString("label3.AccessibleDescription");
      this.label3.AccessibleName = resources.GetString("label3.AccessibleName");
      this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label3.Anchor")));
      this.label3.AutoSize = ((bool)(resources.GetObject("label3.AutoSize")));
      this.label3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label3.Dock")));
      this.label3.Enabled = ((bool)(resources.GetObject("label3.Enabled")));
      this.label3.Font = ((System.Drawing.Font)(resources.GetObject("label3.Font")));
      this.label3.Image = ((System.Drawing.Image)(resources.GetObject("label3.Image")));
      this.label3.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label3.ImageAlign")));
      this.label3.ImageIndex = ((int)(resources.GetObject("label3.ImageIndex")));
      this.label3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label3.ImeMode")));
      this.label3.Location = ((System.Drawing.Point)(resources.GetObject("label3.Location")));
      this.label3.Name = "label3";
      this.label3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label3.RightToLeft")));
      this.label3.Size = ((System.Drawing.Size)(resources.GetObject("label3.Size")));
      this.label3.TabIndex = ((int)(resources.GetObject("label3.TabIndex")));
      this.label3.Text = resources.GetString("label3.Text");
      this.label3.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label3.TextAlign")));
      this.label3.Visible = ((bool)(resources.GetObject("label3.Visible")));
      // 
      // m_clClipRectangleSize
      // 
      this.m_clClipRectangleSize.AccessibleDescription = resources.GetString("m_clClipRectangleSize.AccessibleDescription");
      this.m_clClipRectangleSize.AccessibleName = resources.GetString("m_clClipRectangleSize.AccessibleName");
      this.m_clClipRectangleSize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clClipRectangleSize.Anchor")));
      this.m_clClipRectangleSize.AutoSize = ((bool)(resources.GetObject("m_clClipRectangleSize.AutoSize")));
      this.m_clClipRectangleSize.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clClipRectangleSize.Dock")));
      this.m_clClipRectangleSize.Enabled = ((bool)(resources.GetObject("m_clClipRectangleSize.Enabled")));
      this.m_clClipRectangleSize.Font = ((System.Drawing.Font)(resources.GetObject("m_clClipRectangleSize.Font")));
      this.m_clClipRectangleSize.Image = ((System.Drawing.Image)(resources.GetObject("m_clClipRectangleSize.Image")));
      this.m_clClipRectangleSize.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clClipRectangleSize.ImageAlign")));
      this.m_clClipRectangleSize.ImageIndex = ((int)(resources.GetObject("m_clClipRectangleSize.ImageIndex")));
      this.m_clClipRectangleSize.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clClipRectangleSize.ImeMode")));
      this.m_clClipRectangleSize.Location = ((System.Drawing.Point)(resources.GetObject("m_clClipRectangleSize.Location")));
      this.m_clClipRectangleSize.Name = "m_clClipRectangleSize";
      this.m_clClipRectangleSize.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clClipRectangleSize.RightToLeft")));
      this.m_clClipRectangleSize.Size = ((System.Drawing.Size)(resources.GetObject("m_clClipRectangleSize.Size")));
      this.m_clClipRectangleSize.TabIndex = ((int)(resources.GetObject("m_clClipRectangleSize.TabIndex")));
      this.m_clClipRectangleSize.Text = resources.GetString("m_clClipRectangleSize.Text");
      this.m_clClipRectangleSize.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clClipRectangleSize.TextAlign")));
      this.m_clClipRectangleSize.Visible = ((bool)(resources.GetObject("m_clClipRectangleSize.Visible")));
      // 
      // label2
      // 
      this.label2.AccessibleDescription = resources.GetString("label2.AccessibleDescription");
      this.label2.AccessibleName = resources.GetString("label2.AccessibleName");
      this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label2.Anchor")));
      this.label2.AutoSize = ((bool)(resources.GetObject("label2.AutoSize")));
      this.label2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label2.Dock")));
      this.label2.Enabled = ((bool)(resources.GetObject("label2.Enabled")));
      this.label2.Font = ((System.Drawing.Font)(resources.GetObject("label2.Font")));
      this.label2.Image = ((System.Drawing.Image)(resources.GetObject("label2.Image")));
      this.label2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.ImageAlign")));
      this.label2.ImageIndex = ((int)(resources.GetObject("label2.ImageIndex")));
      this.label2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label2.ImeMode")));
      this.label2.Location = ((System.Drawing.Point)(resources.GetObject("label2.Location")));
      this.label2.Name = "label2";
      this.label2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label2.RightToLeft")));
      this.label2.Size = ((System.Drawing.Size)(resources.GetObject("label2.Size")));
      this.label2.TabIndex = ((int)(resources.GetObject("label2.TabIndex")));
      this.label2.Text = resources.GetString("label2.Text");
      this.label2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.TextAlign")));
      this.label2.Visible = ((bool)(resources.GetObject("label2.Visible")));
      // 
      // label4
      // 
      this.label4.AccessibleDescription = resources.GetString("label4.AccessibleDescription");
      this.label4.AccessibleName = resources.GetString("label4.AccessibleName");
      this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label4.Anchor")));
      this.label4.AutoSize = ((bool)(resources.GetObject("label4.AutoSize")));
      this.label4.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label4.Dock")));
      this.label4.Enabled = ((bool)(resources.GetObject("label4.Enabled")));
      this.label4.Font = ((System.Drawing.Font)(resources.GetObject("label4.Font")));
      this.label4.Image = ((System.Drawing.Image)(resources.GetObject("label4.Image")));
      this.label4.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label4.ImageAlign")));
      this.label4.ImageIndex = ((int)(resources.GetObject("label4.ImageIndex")));
      this.label4.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label4.ImeMode")));
      this.label4.Location = ((System.Drawing.Point)(resources.GetObject("label4.Location")));
      this.label4.Name = "label4";
      this.label4.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label4.RightToLeft")));
      this.label4.Size = ((System.Drawing.Size)(resources.GetObject("label4.Size")));
      this.label4.TabIndex = ((int)(resources.GetObject("label4.TabIndex")));
      this.label4.Text = resources.GetString("label4.Text");
      this.label4.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label4.TextAlign")));
      this.label4.Visible = ((bool)(resources.GetObject("label4.Visible")));
      // 
      // label5
      // 
      this.label5.AccessibleDescription = resources.GetString("label5.AccessibleDescription");
      this.label5.AccessibleName = resources.GetString("label5.AccessibleName");
      this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label5.Anchor")));
      this.label5.AutoSize = ((bool)(resources.GetObject("label5.AutoSize")));
      this.label5.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label5.Dock")));
      this.label5.Enabled = ((bool)(resources.GetObject("label5.Enabled")));
      this.label5.Font = ((System.Drawing.Font)(resources.GetObject("label5.Font")));
      this.label5.Image = ((System.Drawing.Image)(resources.GetObject("label5.Image")));
      this.label5.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label5.ImageAlign")));
      this.label5.ImageIndex = ((int)(resources.GetObject("label5.ImageIndex")));
      this.label5.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label5.ImeMode")));
      this.label5.Location = ((System.Drawing.Point)(resources.GetObject("label5.Location")));
      this.label5.Name = "label5";
      this.label5.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label5.RightToLeft")));
      this.label5.Size = ((System.Drawing.Size)(resources.GetObject("label5.Size")));
      this.label5.TabIndex = ((int)(resources.GetObject("label5.TabIndex")));
      this.label5.Text = resources.GetString("label5.Text");
      this.label5.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label5.TextAlign")));
      this.label5.Visible = ((bool)(resources.GetObject("label5.Visible")));
      // 
      // label6
      // 
      this.label6.AccessibleDescription = resources.GetString("label6.AccessibleDescription");
      this.label6.AccessibleName = resources.GetString("label6.AccessibleName");
      this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label6.Anchor")));
      this.label6.AutoSize = ((bool)(resources.GetObject("label6.AutoSize")));
      this.label6.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label6.Dock")));
      this.label6.Enabled = ((bool)(resources.GetObject("label6.Enabled")));
      this.label6.Font = ((System.Drawing.Font)(resources.GetObject("label6.Font")));
      this.label6.Image = ((System.Drawing.Image)(resources.GetObject("label6.Image")));
      this.label6.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label6.ImageAlign")));
      this.label6.ImageIndex = ((int)(resources.GetObject("label6.ImageIndex")));
      this.label6.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label6.ImeMode")));
      this.label6.Location = ((System.Drawing.Point)(resources.GetObject("label6.Location")));
      this.label6.Name = "label6";
      this.label6.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label6.RightToLeft")));
      this.label6.Size = ((System.Drawing.Size)(resources.GetObject("label6.Size")));
      this.label6.TabIndex = ((int)(resources.GetObject("label6.TabIndex")));
      this.label6.Text = resources.GetString("label6.Text");
      this.label6.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label6.TextAlign")));
      this.label6.Visible = ((bool)(resources.GetObject("label6.Visible")));
      // 
      // m_clResetSelection
      // 
      this.m_clResetSelection.AccessibleDescription = resources.GetString("m_clResetSelection.AccessibleDescription");
      this.m_clResetSelection.AccessibleName = resources.GetString("m_clResetSelection.AccessibleName");
      this.m_clResetSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clResetSelection.Anchor")));
      this.m_clResetSelection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clResetSelection.BackgroundImage")));
      this.m_clResetSelection.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clResetSelection.Dock")));
      this.m_clResetSelection.Enabled = ((bool)(resources.GetObject("m_clResetSelection.Enabled")));
      this.m_clResetSelection.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clResetSelection.FlatStyle")));
      this.m_clResetSelection.Font = ((System.Drawing.Font)(resources.GetObject("m_clResetSelection.Font")));
      this.m_clResetSelection.Image = ((System.Drawing.Image)(resources.GetObject("m_clResetSelection.Image")));
      this.m_clResetSelection.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clResetSelection.ImageAlign")));
      this.m_clResetSelection.ImageIndex = ((int)(resources.GetObject("m_clResetSelection.ImageIndex")));
      this.m_clResetSelection.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clResetSelection.ImeMode")));
      this.m_clResetSelection.Location = ((System.Drawing.Point)(resources.GetObject("m_clResetSelection.Location")));
      this.m_clResetSelection.Name = "m_clResetSelection";
      this.m_clResetSelection.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clResetSelection.RightToLeft")));
      this.m_clResetSelection.Size = ((System.Drawing.Size)(resources.GetObject("m_clResetSelection.Size")));
      this.m_clResetSelection.TabIndex = ((int)(resources.GetObject("m_clResetSelection.TabIndex")));
      this.m_clResetSelection.Text = resources.GetString("m_clResetSelection.Text");
      this.m_clResetSelection.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clResetSelection.TextAlign")));
      this.m_clResetSelection.Visible = ((bool)(resources.GetObject("m_clResetSelection.Visible")));
      this.m_clResetSelection.Click += new System.EventHandler(this.OnResetSelection);
      // 
      // m_clMaxTargetWidthLabel
      // 
      this.m_clMaxTargetWidthLabel.AccessibleDescription = resources.GetString("m_clMaxTargetWidthLabel.AccessibleDescription");
      this.m_clMaxTargetWidthLabel.AccessibleName = resources.GetString("m_clMaxTargetWidthLabel.AccessibleName");
      this.m_clMaxTargetWidthLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clMaxTargetWidthLabel.Anchor")));
      this.m_clMaxTargetWidthLabel.AutoSize = ((bool)(resources.GetObject("m_clMaxTargetWidthLabel.AutoSize")));
      this.m_clMaxTargetWidthLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clMaxTargetWidthLabel.Dock")));
      this.m_clMaxTargetWidthLabel.Enabled = ((bool)(resources.GetObject("m_clMaxTargetWidthLabel.Enabled")));
      this.m_clMaxTargetWidthLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_clMaxTargetWidthLabel.Font")));
      this.m_clMaxTargetWidthLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_clMaxTargetWidthLabel.Image")));
      this.m_clMaxTargetWidthLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMaxTargetWidthLabel.ImageAlign")));
      this.m_clMaxTargetWidthLabel.ImageIndex = ((int)(resources.GetObject("m_clMaxTargetWidthLabel.ImageIndex")));
      this.m_clMaxTargetWidthLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clMaxTargetWidthLabel.ImeMode")));
      this.m_clMaxTargetWidthLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_clMaxTargetWidthLabel.Location")));
      this.m_clMaxTargetWidthLabel.Name = "m_clMaxTargetWidthLabel";
      this.m_clMaxTargetWidthLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clMaxTargetWidthLabel.RightToLeft")));
      this.m_clMaxTargetWidthLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_clMaxTargetWidthLabel.Size")));
      this.m_clMaxTargetWidthLabel.TabIndex = ((int)(resources.GetObject("m_clMaxTargetWidthLabel.TabIndex")));
      this.m_clMaxTargetWidthLabel.Text = resources.GetString("m_clMaxTargetWidthLabel.Text");
      this.m_clMaxTargetWidthLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMaxTargetWidthLabel.TextAlign")));
      this.m_clMaxTargetWidthLabel.Visible = ((bool)(resources.GetObject("m_clMaxTargetWidthLabel.Visible")));
      // 
      // m_clMaxTargetWidth
      // 
      this.m_clMaxTargetWidth.AccessibleDescription = resources.GetString("m_clMaxTargetWidth.AccessibleDescription");
      this.m_clMaxTargetWidth.AccessibleName = resources.GetString("m_clMaxTargetWidth.AccessibleName");
      this.m_clMaxTargetWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clMaxTargetWidth.Anchor")));
      this.m_clMaxTargetWidth.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clMaxTargetWidth.BackgroundImage")));
      this.m_clMaxTargetWidth.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clMaxTargetWidth.Dock")));
      this.m_clMaxTargetWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_clMaxTargetWidth.Enabled = ((bool)(resources.GetObject("m_clMaxTargetWidth.Enabled")));
      this.m_clMaxTargetWidth.Font = ((System.Drawing.Font)(resources.GetObject("m_clMaxTargetWidth.Font")));
      this.m_clMaxTargetWidth.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clMaxTargetWidth.ImeMode")));
      this.m_clMaxTargetWidth.IntegralHeight = ((bool)(resources.GetObject("m_clMaxTargetWidth.IntegralHeight")));
      this.m_clMaxTargetWidth.ItemHeight = ((int)(resources.GetObject("m_clMaxTargetWidth.ItemHeight")));
      this.m_clMaxTargetWidth.Location = ((System.Drawing.Point)(resources.GetObject("m_clMaxTargetWidth.Location")));
      this.m_clMaxTargetWidth.MaxDropDownItems = ((int)(resources.GetObject("m_clMaxTargetWidth.MaxDropDownItems")));
      this.m_clMaxTargetWidth.MaxLength = ((int)(resources.GetObject("m_clMaxTargetWidth.MaxLength")));
      this.m_clMaxTargetWidth.Name = "m_clMaxTargetWidth";
      this.m_clMaxTargetWidth.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clMaxTargetWidth.RightToLeft")));
      this.m_clMaxTargetWidth.Size = ((System.Drawing.Size)(resources.GetObject("m_clMaxTargetWidth.Size")));
      this.m_clMaxTargetWidth.TabIndex = ((int)(resources.GetObject("m_clMaxTargetWidth.TabIndex")));
      this.m_clMaxTargetWidth.Text = resources.GetString("m_clMaxTargetWidth.Text");
      this.m_clMaxTargetWidth.Visible = ((bool)(resources.GetObject("m_clMaxTargetWidth.Visible")));
      this.m_clMaxTargetWidth.SelectedIndexChanged += new System.EventHandler(this.MaxTargetSizeChanged);
      // 
      // m_clMaxTargetHeight
      // 
      this.m_clMaxTargetHeight.AccessibleDescription = resources.GetString("m_clMaxTargetHeight.AccessibleDescription");
      this.m_clMaxTargetHeight.AccessibleName = resources.GetString("m_clMaxTargetHeight.AccessibleName");
      this.m_clMaxTargetHeight.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clMaxTargetHeight.Anchor")));
      this.m_clMaxTargetHeight.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clMaxTargetHeight.BackgroundImage")));
      this.m_clMaxTargetHeight.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clMaxTargetHeight.Dock")));
      this.m_clMaxTargetHeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_clMaxTargetHeight.Enabled = ((bool)(resources.GetObject("m_clMaxTargetHeight.Enabled")));
      this.m_clMaxTargetHeight.Font = ((System.Drawing.Font)(resources.GetObject("m_clMaxTargetHeight.Font")));
      this.m_clMaxTargetHeight.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clMaxTargetHeight.ImeMode")));
      this.m_clMaxTargetHeight.IntegralHeight = ((bool)(resources.GetObject("m_clMaxTargetHeight.IntegralHeight")));
      this.m_clMaxTargetHeight.ItemHeight = ((int)(resources.GetObject("m_clMaxTargetHeight.ItemHeight")));
      this.m_clMaxTargetHeight.Location = ((System.Drawing.Point)(resources.GetObject("m_clMaxTargetHeight.Location")));
      this.m_clMaxTargetHeight.MaxDropDownItems = ((int)(resources.GetObject("m_clMaxTargetHeight.MaxDropDownItems")));
      this.m_clMaxTargetHeight.MaxLength = ((int)(resources.GetObject("m_clMaxTargetHeight.MaxLength")));
      this.m_clMaxTargetHeight.Name = "m_clMaxTargetHeight";
      this.m_clMaxTargetHeight.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clMaxTargetHeight.RightToLeft")));
      this.m_clMaxTargetHeight.Size = ((System.Drawing.Size)(resources.GetObject("m_clMaxTargetHeight.Size")));
      this.m_clMaxTargetHeight.TabIndex = ((int)(resources.GetObject("m_clMaxTargetHeight.TabIndex")));
      this.m_clMaxTargetHeight.Text = resources.GetString("m_clMaxTargetHeight.Text");
      this.m_clMaxTargetHeight.Visible = ((bool)(resources.GetObject("m_clMaxTargetHeight.Visible")));
      this.m_clMaxTargetHeight.SelectedIndexChanged += new System.EventHandler(this.MaxTargetSizeChanged);
      // 
      // m_clMaxTargetHeightLabel
      // 
      this.m_clMaxTargetHeightLabel.AccessibleDescription = resources.GetString("m_clMaxTargetHeightLabel.AccessibleDescription");
      this.m_clMaxTargetHeightLabel.AccessibleName = resources.GetString("m_clMaxTargetHeightLabel.AccessibleName");
      this.m_clMaxTargetHeightLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clMaxTargetHeightLabel.Anchor")));
      this.m_clMaxTargetHeightLabel.AutoSize = ((bool)(resources.GetObject("m_clMaxTargetHeightLabel.AutoSize")));
      this.m_clMaxTargetHeightLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clMaxTargetHeightLabel.Dock")));
      this.m_clMaxTargetHeightLabel.Enabled = ((bool)(resources.GetObject("m_clMaxTargetHeightLabel.Enabled")));
      this.m_clMaxTargetHeightLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_clMaxTargetHeightLabel.Font")));
      this.m_clMaxTargetHeightLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_clMaxTargetHeightLabel.Image")));
      this.m_clMaxTargetHeightLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMaxTargetHeightLabel.ImageAlign")));
      this.m_clMaxTargetHeightLabel.ImageIndex = ((int)(resources.GetObject("m_clMaxTargetHeightLabel.ImageIndex")));
      this.m_clMaxTargetHeightLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clMaxTargetHeightLabel.ImeMode")));
      this.m_clMaxTargetHeightLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_clMaxTargetHeightLabel.Location")));
      this.m_clMaxTargetHeightLabel.Name = "m_clMaxTargetHeightLabel";
      this.m_clMaxTargetHeightLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clMaxTargetHeightLabel.RightToLeft")));
      this.m_clMaxTargetHeightLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_clMaxTargetHeightLabel.Size")));
      this.m_clMaxTargetHeightLabel.TabIndex = ((int)(resources.GetObject("m_clMaxTargetHeightLabel.TabIndex")));
      this.m_clMaxTargetHeightLabel.Text = resources.GetString("m_clMaxTargetHeightLabel.Text");
      this.m_clMaxTargetHeightLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clMaxTargetHeightLabel.TextAlign")));
      this.m_clMaxTargetHeightLabel.Visible = ((bool)(resources.GetObject("m_clMaxTargetHeightLabel.Visible")));
      // 
      // ImageEditorDialog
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
      this.Controls.Add(this.label6);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.m_clMaximumImageSizeLabel);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.m_clCancel);
      this.Controls.Add(this.m_clRotate);
      this.Controls.Add(this.m_clOK);
      this.Controls.Add(this.m_clResetSelection);
      this.Controls.Add(this.m_clMaxTargetWidthLabel);
      this.Controls.Add(this.m_clMaxTargetWidth);
      this.Controls.Add(this.m_clMaxTargetHeightLabel);
      this.Controls.Add(this.m_clMaxTargetHeight);
      this.Controls.Add(this.m_clImageControl);
      this.Controls.Add(this.m_clCurrentImageSize);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.m_clClipRectangleSize);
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
      this.Name = "ImageEditorDialog";
      this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
      this.ShowInTaskbar = false;
      this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
      this.Text = resources.GetString("$this.Text");
      this.Load += new System.EventHandler(this.OnLoad);
      this.ResumeLayout(false);

    }
    #endregion


    /// <summary>
    ///   Selected source image
    /// </summary>
    public Image Image
    {
      // Returns the caller's object until OK replaces it with a new cropped bitmap; Rotate changes
      // that object in place.
      get
      {
        return m_clImage;
      }
    }


    /// <summary>
    ///   Max selectable width and height
    /// </summary>
    public Size MaxTargetSize
    {
      get
      {
        return m_stMaxSize;
      }

      set
      {
        // A redraw resets the user's selection to the centred default, so it runs only on a real
        // change.
        if (m_stMaxSize != value)
        {
          m_stMaxSize = value;
          UpdateDisplay();
        }
      }
    }


    /// <summary>
    /// For each axis, picks the first entry in array order that is at least the current image size,
    /// or the last entry if none is. For example, widths {320, 640, 800} with a 700-wide image
    /// select 800, which displays as "3". Both arrays must be non-empty, because the selected items
    /// are unboxed at 607.
    /// </summary>
    public void AllowMaxTargetSizeSelection(int[] asdwWidths, int[] asdwHeights)
    {
      Size stCurSize = m_clImage.Size;

      // Each selection change fires MaxTargetSizeChanged and may redraw with a half-rebuilt pair
      // of combos; the assignment at 607 settles the final size.
      m_clMaxTargetWidth.SelectedIndex = -1;
      m_clMaxTargetWidth.Items.Clear();
      for (int i = 0; i < asdwWidths.Length; i++)
      {
        m_clMaxTargetWidth.Items.Add(new TargetSize(i + 1, asdwWidths[i]));
        if (m_clMaxTargetWidth.SelectedIndex == -1 && asdwWidths[i] >= stCurSize.Width)
        {
          m_clMaxTargetWidth.SelectedIndex = m_clMaxTargetWidth.Items.Count - 1;
        }
      }
      if (m_clMaxTargetWidth.SelectedIndex == -1)
      {
        m_clMaxTargetWidth.SelectedIndex = m_clMaxTargetWidth.Items.Count - 1;
      }

      m_clMaxTargetHeight.SelectedIndex = -1;
      m_clMaxTargetHeight.Items.Clear();
      for (int i=0; i<asdwHeights.Length; i++)
      {
        m_clMaxTargetHeight.Items.Add(new TargetSize(i + 1, asdwHeights[i]));
        if (m_clMaxTargetHeight.SelectedIndex == -1 && asdwHeights[i] >= stCurSize.Height)
        {
          m_clMaxTargetHeight.SelectedIndex = m_clMaxTargetHeight.Items.Count - 1;
        }
      }
      if (m_clMaxTargetHeight.SelectedIndex == -1)
      {
        m_clMaxTargetHeight.SelectedIndex = m_clMaxTargetHeight.Items.Count - 1;
      }

      MaxTargetSize  = new Size(((TargetSize)m_clMaxTargetWidth.SelectedItem).m_sdwSizeInPixel, ((TargetSize)m_clMaxTargetHeight.SelectedItem).m_sdwSizeInPixel);
      m_clMaxTargetWidthLabel.Visible = true;
      m_clMaxTargetWidth.Visible = true;
      m_clMaxTargetHeightLabel.Visible = true;
      m_clMaxTargetHeight.Visible = true;
    }

    /// <summary>
    /// Runs at load, once the control sizes that the scale depends on are known.
    /// </summary>
    private void OnLoad(object sender, System.EventArgs e)
		{
			UpdateDisplay();
		}

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      // Runs on OK and on Cancel alike.
      m_clPersistAppearance.SavePosition(this);
      base.OnClosing(e);
    }

    private void OnRotate(object sender, System.EventArgs e)
		{
			// Rotates 90° clockwise in place, then redraws, which also resets the selection.
			m_clImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
			UpdateDisplay();
		}

    private void OnResetSelection(object sender, System.EventArgs e)
    {
      // UpdateDisplay rebuilds the centred default selection, discarding the user's rectangle.
      UpdateDisplay();
    }

    /// <summary>
    /// Runs before the form closes with DialogResult OK.
    /// </summary>
    private void OnOK(object sender, System.EventArgs e)
		{
			if (m_clImageControl.SelectionVisible)
			{

				Rectangle			stRectF = GetSelectionRectInSourceCoords();

				m_clImage = ClipImage(m_clImage, stRectF);
				// The target equals the clip size, so both scale factors are 1 and this copies the
				// crop into a fresh bitmap of the same size.
				m_clImage = ResizeImage(m_clImage, stRectF.Size, false);
			}
		}

		private void OnSelectionRectChanged(object sender, System.EventArgs args)
		{
			Rectangle			stRectF = GetSelectionRectInSourceCoords();

      m_clClipRectangleSize.Text = String.Format("{0}x{1}", stRectF.Width, stRectF.Height);
    }

    private void MaxTargetSizeChanged(object sender, System.EventArgs e)
    {
      // One combo can have no selection while AllowMaxTargetSizeSelection rebuilds the lists.
      if(m_clMaxTargetWidth.SelectedItem != null && m_clMaxTargetHeight.SelectedItem != null)
      {
        MaxTargetSize  = new Size(((TargetSize)m_clMaxTargetWidth.SelectedItem).m_sdwSizeInPixel, ((TargetSize)m_clMaxTargetHeight.SelectedItem).m_sdwSizeInPixel);
      }
    }

    /// <summary>
    /// Example: a 400x300 control with a 1000x600 image gives min(0.4, 0.5) = 0.4, floored to
    /// 409/1024 ≈ 0.3994. The preview is then 399x240.
    /// </summary>
    private void UpdateDisplay()
    {
      double    flScaleW;
      double    flScaleH;

      flScaleW = (double)m_clImageControl.Width / (double)this.Image.Width;
      flScaleH = (double)m_clImageControl.Height / (double)this.Image.Height;
      m_flScale = Math.Min(flScaleW, flScaleH);

      if (m_flScale >= 1.0)
      {
        // scale factor of 1 means, that the control is bigger than the image, so mustn't scale it.
        m_flScale = 1.0;
      }

      // round to a value, that is devisible in whole pixels for the image
      if (m_flScale > 0.001)
      {
        // Rounds down to a multiple of 1/1024. Below 1/1024 the floor would yield 0, and the later
        // divisions by m_flScale would divide by zero.
        m_flScale = Math.Floor(1024.0 * m_flScale) / 1024.0;
      }

      // calculate the new width and height of the image, when the calculated scale factor is used
      int   sdwNewWidth = (int)Math.Round(this.Image.Width * m_flScale);
      int   sdwNewHeight = (int)Math.Round(this.Image.Height * m_flScale);

      if (m_flScale < 1.0)
      {
        // Both dimensions come from one scale, so ResizeImage's two factors are nearly equal and
        // barely crop.
        Size    stNewSize = new Size(sdwNewWidth, sdwNewHeight);

        // do the real scaling of the image. This is only done, if the scale factor differs from 1.0
        m_clImageControl.Image = ResizeImage(m_clImage, stNewSize, true);
      }
      else
      {
        // At scale 1 the control shows the source object itself rather than a copy.
        m_clImageControl.Image = this.Image;
      }

      // the selection gets the largest size inside the image that has the aspect ratio of the max target size
      double flAspectRatio = (double)m_stMaxSize.Height / (double)m_stMaxSize.Width;
      // Example: a 320x240 max size gives 0.75. A 1000x600 image gives 1000x750, which is too
      // tall, so it becomes 800x600.
      Size stOptSelSize = new Size(this.Image.Width, (int)Math.Round(flAspectRatio * this.Image.Width));
      if (stOptSelSize.Height > this.Image.Height)
      {
        stOptSelSize = new Size((int)Math.Round(this.Image.Height / flAspectRatio), this.Image.Height);
      }

      int sdwSelectW = (int)Math.Round(m_flScale * stOptSelSize.Width);
      int sdwSelectH = (int)Math.Round(m_flScale * stOptSelSize.Height);

      // Centred in preview pixels. With a 399x240 preview and a 320x240 selection, x = 79/2 = 39
      // by integer division, and y = 0.
      m_clImageControl.Selection = new Rectangle((sdwNewWidth - sdwSelectW) / 2, (sdwNewHeight - sdwSelectH) / 2, sdwSelectW, sdwSelectH);
      m_clImageControl.SelectionVisible = true;

      // update the values in the value display panel
      m_clMaximumImageSizeLabel.Text = String.Format("{0}x{1}", m_stMaxSize.Width, m_stMaxSize.Height);
      m_clCurrentImageSize.Text = String.Format("{0}x{1}", this.Image.Width, this.Image.Height);

      if (m_clImageControl.SelectionVisible)
      {
        Rectangle      stRectF = GetSelectionRectInSourceCoords();

        m_clClipRectangleSize.Text = String.Format("{0}x{1}", stRectF.Width, stRectF.Height);
      }
      else
      {
        m_clClipRectangleSize.Text = "";
      }
    }

    /// <summary>
    /// resizes a given image to the requested size. If it differs in aspect ratio, it is clipped.
    /// </summary>
    public static Bitmap ResizeImage(Image clImageToResize, Size stSize, bool boKeepAspectRatio)
    {
      // With boKeepAspectRatio the larger factor is applied to both sides. The image then covers
      // the target, and any overflow is cut off evenly on both sides. Example: 200x100 to 100x100
      // gives factors 0.5 and 1.0, so both become 1.0 and the image is drawn at x = -50.
      Bitmap          clNewImage;
      int             sdwSourceWidth = clImageToResize.Width;
      int             sdwSourceHeight = clImageToResize.Height;
      double          flScaleW = (double)stSize.Width / (double)sdwSourceWidth;
      double          flScaleH = (double)stSize.Height / (double)sdwSourceHeight;

      if (boKeepAspectRatio)
      {
        // use the larger of both scale factors for both sides, so that the image fills the whole target size
        if (flScaleW < flScaleH)
        {
          flScaleW = flScaleH;
        }
        else
        {
          flScaleH = flScaleW;
        }
      }

      // determine the size of the image before drawing it to the destination. When the aspect ratio is not kept,
      // the image is stretched to fit in the target size.
      int  sdwNewWidth = (int)Math.Round(sdwSourceWidth * flScaleW);
      int  sdwNewHeight = (int)Math.Round(sdwSourceHeight * flScaleH);

      // determine the total number of pixels which aren't filled by the image currently
      int  sdwDeltaWidth = stSize.Width - sdwNewWidth;
      int  sdwDeltaHeight = stSize.Height - sdwNewHeight;

      // create a new image with a black background and the desired output size
      clNewImage = new Bitmap(stSize.Width, stSize.Height, PixelFormat.Format24bppRgb);

      using (Graphics clGraph = Graphics.FromImage(clNewImage))
      {
        // draw the image centered with high quality scaling
        clGraph.InterpolationMode = InterpolationMode.HighQualityBicubic;
        clGraph.CompositingQuality = CompositingQuality.HighQuality;
        clGraph.PixelOffsetMode = PixelOffsetMode.HighQuality;
        clGraph.DrawImage(clImageToResize, sdwDeltaWidth / 2, sdwDeltaHeight / 2, sdwNewWidth, sdwNewHeight);
      }

      // and return the new image.
      return (clNewImage);
    }

    /// <summary>
    /// Clip a given image to a result image with the given size.
    /// Paremeters:
    /// - clImgToClip : the image to be clipped
    /// - stRect : the rectangle (in the coordinate system of the original image) to be clipped to the returned bitmap
    /// </summary>
    public static Bitmap ClipImage(Image clImageToClip, Rectangle stRect)
    {
      Size        stClipSize = stRect.Size;
      // The result has exactly the rectangle's size. The DrawImage overload below maps stRect in
      // source pixels onto it 1:1, and any part of stRect outside the source stays unfilled.
      Bitmap      clClippedImage = new Bitmap(stClipSize.Width, stClipSize.Height, PixelFormat.Format24bppRgb);

      using (Graphics clGraphics = Graphics.FromImage(clClippedImage))
      {
        // do the copying:
        // copy only the region of the image, that is inside the selection rectangle into the new bitmap
        clGraphics.DrawImage(clImageToClip, new Rectangle(Point.Empty, stClipSize), stRect, GraphicsUnit.Pixel);
      }

      return (clClippedImage);
    }

    /// <summary>
    /// calculate the selected region as it appears in the coordinate system of the image (the values are in image pixels)
    /// </summary>
    private Rectangle GetSelectionRectInSourceCoords()
    {
      // Maps preview pixels back to source pixels. At scale ≈ 0.3994, x 39 becomes 98, width 320
      // becomes 801 and height 240 becomes 601.
      int                     sdwLeftSelection = (int)Math.Round(m_clImageControl.Selection.X / m_flScale);
      int                     sdwTopSelection = (int)Math.Round(m_clImageControl.Selection.Y / m_flScale);
      int                     sdwWidthSelection = (int)Math.Round(m_clImageControl.Selection.Width / m_flScale);
      int                     sdwHeightSelection = (int)Math.Round(m_clImageControl.Selection.Height / m_flScale);

      // make even smalles Selection coordinates correct
      if (sdwLeftSelection <= 1)
      {
        // Left or top values of 0 or 1 snap to 0 to absorb rounding from the division.
        sdwLeftSelection = 0;
      }
      if (sdwTopSelection <= 1)
      {
        sdwTopSelection = 0;
      }

      // make continous selections have the size of the real image
      if (sdwWidthSelection >= (Image.Width - 1))
      {
        // A size within one pixel of the full image, or beyond it, becomes exactly the image size.
        // In the example, 601 ≥ 599 so the height becomes 600. Only the size is snapped; x and y
        // are left as computed.
        sdwWidthSelection = Image.Width;
      }
      if (sdwHeightSelection >= (Image.Height - 1))
      {
        sdwHeightSelection = Image.Height;
      }

      // return the calculated values
      return (new Rectangle(sdwLeftSelection, sdwTopSelection, sdwWidthSelection, sdwHeightSelection));
    }

    /// <summary>
    /// A combo item whose ToString shows a 1-based ordinal, while m_sdwSizeInPixel feeds
    /// MaxTargetSize. It is boxed into the combo and unboxed at 607 and 659.
    /// </summary>
    struct TargetSize
    {
      public int          m_sdwSizeForDisplay;
      public int          m_sdwSizeInPixel;

      public TargetSize(int sdwSizeForDisplay, int sdwSizeInPixel)
      {
        m_sdwSizeForDisplay = sdwSizeForDisplay;
        m_sdwSizeInPixel = sdwSizeInPixel;
      }

      public override string ToString()
      {
        return m_sdwSizeForDisplay.ToString ();
      }
    }
  }
}

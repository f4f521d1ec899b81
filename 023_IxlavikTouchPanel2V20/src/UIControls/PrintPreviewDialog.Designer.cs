namespace Ixlavik.TouchPanel2V20.UIControls
{
    using System;

    public class PrintPreviewDialog : System.Windows.Forms.Form
    {
        private PersistAppearance m_clPersistAppearance = new PersistAppearance("PrintPreview");

        public PrintPreviewDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            m_clWebBrowser.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(OnDocumentComplete);
            m_clWebBrowser.NavigateError += new AxSHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler(OnNavigateError);
            m_clPersistAppearance.InitPosition(this);
        }

        public bool PrintAndExitImmediately
        {
            get
            {
                return m_boPrintAndExitImmediately;
            }
            set
            {
                m_boPrintAndExitImmediately = value;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        public System.Xml.XmlDocument Document
        {
            get
            {
                return m_clXmlDocument;
            }
            set
            {
                m_clXmlDocument = value;
                if( Visible )
                {
                    LoadDocument();
                }
            }
        }

        public string PrintTitle
        {
            get
            {
                return m_strPrintTitle;
            }
            set
            {
                m_strPrintTitle = value;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PrintPreviewDialog));
            this.m_clWebBrowser = new WebBrowserControl();
            this.m_clPrint = new System.Windows.Forms.Button();
            this.m_clClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_clWebBrowser)).BeginInit();
            this.SuspendLayout();
            // 
            // m_clWebBrowser
            // 
            this.m_clWebBrowser.AccessibleDescription = resources.GetString("m_clWebBrowser.AccessibleDescription");
            this.m_clWebBrowser.AccessibleName = resources.GetString("m_clWebBrowser.AccessibleName");
            this.m_clWebBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clWebBrowser.Anchor")));
            this.m_clWebBrowser.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clWebBrowser.BackgroundImage")));
            this.m_clWebBrowser.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clWebBrowser.Dock")));
            this.m_clWebBrowser.Enabled = ((bool)(resources.GetObject("m_clWebBrowser.Enabled")));
            this.m_clWebBrowser.Font = ((System.Drawing.Font)(resources.GetObject("m_clWebBrowser.Font")));
            this.m_clWebBrowser.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clWebBrowser.ImeMode")));
            this.m_clWebBrowser.Location = ((System.Drawing.Point)(resources.GetObject("m_clWebBrowser.Location")));
            this.m_clWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("m_clWebBrowser.OcxState")));
            this.m_clWebBrowser.RightToLeft = ((bool)(resources.GetObject("m_clWebBrowser.RightToLeft")));
            this.m_clWebBrowser.Size = ((System.Drawing.Size)(resources.GetObject("m_clWebBrowser.Size")));
            this.m_clWebBrowser.TabIndex = ((int)(resources.GetObject("m_clWebBrowser.TabIndex")));
            this.m_clWebBrowser.Text = resources.GetString("m_clWebBrowser.Text");
            this.m_clWebBrowser.Visible = ((bool)(resources.GetObject("m_clWebBrowser.Visible")));
            // 
            // m_clPrint
            // 
            this.m_clPrint.AccessibleDescription = resources.GetString("m_clPrint.AccessibleDescription");
            this.m_clPrint.AccessibleName = resources.GetString("m_clPrint.AccessibleName");
            this.m_clPrint.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clPrint.Anchor")));
            this.m_clPrint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clPrint.BackgroundImage")));
            this.m_clPrint.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clPrint.Dock")));
            this.m_clPrint.Enabled = ((bool)(resources.GetObject("m_clPrint.Enabled")));
            this.m_clPrint.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_clPrint.FlatStyle")));
            this.m_clPrint.Font = ((System.Drawing.Font)(resources.GetObject("m_clPrint.Font")));
            this.m_clPrint.Image = ((System.Drawing.Image)(resources.GetObject("m_clPrint.Image")));
            this.m_clPrint.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clPrint.ImageAlign")));
            this.m_clPrint.ImageIndex = ((int)(resources.GetObject("m_clPrint.ImageIndex")));
            this.m_clPrint.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clPrint.ImeMode")));
            this.m_clPrint.Location = ((System.Drawing.Point)(resources.GetObject("m_clPrint.Location")));
            this.m_clPrint.Name = "m_clPrint";
            this.m_clPrint.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clPrint.RightToLeft")));
            this.m_clPrint.Size = ((System.Drawing.Size)(resources.GetObject("m_clPrint.Size")));
            this.m_clPrint.TabIndex = ((int)(resources.GetObject("m_clPrint.TabIndex")));
            this.m_clPrint.Text = resources.GetString("m_clPrint.Text");
            this.m_clPrint.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_clPrint.TextAlign")));
            this.m_clPrint.Visible = ((bool)(resources.GetObject("m_clPrint.Visible")));
            this.m_clPrint.Click += new System.EventHandler(this.OnPrint);
            // 
            // m_clClose
            // 
            this.m_clClose.AccessibleDescription = resources.GetString("m_clClose.AccessibleDescription");
            this.m_clClose.AccessibleName = resources.GetString("m_clClose.AccessibleName");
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
            // 
            // PrintPreviewDialog
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.CancelButton = this.m_clClose;
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Controls.Add(this.m_clClose);
            this.Controls.Add(this.m_clPrint);
            this.Controls.Add(this.m_clWebBrowser);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimizeBox = false;
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "PrintPreviewDialog";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.ShowInTaskbar = false;
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.m_clWebBrowser)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Auto-generated declarations
        private System.ComponentModel.Container components = null;
        private WebBrowserControl m_clWebBrowser;
        private System.Windows.Forms.Button m_clPrint;
        private System.Windows.Forms.Button m_clClose;
        #endregion

        private WebBrowserSite m_clWebBrowserSite;

        private System.Xml.XmlDocument m_clXmlDocument;
        private string m_strPrintTitle;
        private System.Xml.Xsl.XslTransform m_clTransform;

        private bool m_boPrintAndExitImmediately;

        private static bool c_boReCreateCachedImageFiles = true;

        private void OnDocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
        {
            if( !DesignMode )
            {
                if( null != m_clXmlDocument )
                {
                    LoadDocument();
                }
                if( m_boPrintAndExitImmediately )
                {
                    Print();
                    m_clClose.PerformClick();
                }
            }
        }

        private void OnNavigateError(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
        {
            System.Diagnostics.Trace.WriteLine( string.Format( "E#Could not navigate to {0}: ${1:X8}", e.uRL, e.statusCode ) );
            e.cancel = true;
        }

        private void LoadDocument()
        {
            #region Copy the icon resources into the temp directory
            string strTempPath = System.IO.Path.Combine( System.IO.Path.GetTempPath(), "Ixlavik.tp2.icons" );
            try
            {
                if( !System.IO.Directory.Exists( strTempPath ) )
                {
                    System.IO.Directory.CreateDirectory( strTempPath );
                }
                string[] arr_strIcons = { "IconError.png", "IconWarning.png", "IconInfo.png" };
                foreach( string strIcon in arr_strIcons )
                {
                    if( !System.IO.File.Exists( System.IO.Path.Combine( strTempPath, strIcon ) ) )
                    {
                        System.IO.Stream stm = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( "Ixlavik.TouchPanel2V20.UIControls." + strIcon );
                        if( null != stm )
                        {
                            using( System.IO.FileStream fs = new System.IO.FileStream( System.IO.Path.Combine( strTempPath, strIcon ), System.IO.FileMode.CreateNew ) )
                            {
                                byte[] arr_by = new byte[stm.Length];
                                stm.Read( arr_by, 0, (int)stm.Length );
                                fs.Write( arr_by, 0, (int)stm.Length );
                            }
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine( "Failed to locate Ixlavik.TouchPanel2V20.UIControls." + strIcon );
                        }
                    }
                }
            }
            catch( Exception ex )
            {
                System.Diagnostics.Trace.WriteLine( "W#Error creating icon files in temp directory: " + ex.ToString() );
            }
            #endregion

            #region Get the transform from the resources
            if( null == m_clTransform )
            {
                System.IO.Stream stm = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( "Ixlavik.TouchPanel2V20.UIControls.PrintData.xsl" );
                if( null == stm )
                {
                    System.Diagnostics.Trace.WriteLine( "Failed to locate Ixlavik.TouchPanel2V20.UIControls.PrintData.xsl" );
                    return;
                }
                System.Xml.XmlTextReader xtr = new System.Xml.XmlTextReader( stm );
                m_clTransform = new System.Xml.Xsl.XslTransform();
                try
                {
                    m_clTransform.Load( xtr, null, null );
                }
                catch( Exception ex )
                {
                    System.Diagnostics.Trace.WriteLine( string.Format( "Failed to load PrintData.xsl: {0}", ex ) );
                    throw;
                }
            #region export the Bitmaps of ElementTreeControl.m_clElementImageList as png files if they do not yet exist
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager( typeof( ElementTreeControl ) );
                System.Windows.Forms.ImageList imlst = new System.Windows.Forms.ImageList();
                imlst.ImageSize = new System.Drawing.Size( 16, 16 );
                imlst.ImageStream = (System.Windows.Forms.ImageListStreamer)rm.GetObject( "m_clElementImageList.ImageStream" );
                imlst.TransparentColor = System.Drawing.Color.Transparent;
                for( int i = 0; i < imlst.Images.Count; ++i )
                {
                    string strPngFile = System.IO.Path.Combine( strTempPath, string.Format( "E{0}.png", i ) );
                    if( c_boReCreateCachedImageFiles || !System.IO.File.Exists( strPngFile ) )
                    {
                        imlst.Images[i].Save( strPngFile, System.Drawing.Imaging.ImageFormat.Png );
                    }
                }
                c_boReCreateCachedImageFiles = false;
                #endregion
            }
            #endregion

            #region Perform the transformation
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.IO.StringWriter txtRdr = new System.IO.StringWriter( sb );
            m_clTransform.Transform( m_clXmlDocument, (System.Xml.Xsl.XsltArgumentList)null, txtRdr, (System.Xml.XmlResolver)null );
            string strHtml = sb.ToString();
            #endregion

            #region Extract the contents of the resulting <body></body>
            int nBegin = strHtml.IndexOf( "<body>" );
            int nEnd = strHtml.IndexOf( "</body>" );
            string strBody;
            if( nBegin >= 0 && nEnd > nBegin )
            {
                strBody = strHtml.Substring( nBegin + 6, nEnd - nBegin - 6 ).Trim();
            }
            else
            {
                strBody = strHtml;
            }
            strBody = strBody.Replace( "<img src=\"", "<img src=\"file://" + strTempPath.Replace( "\\", "/" ) + "/" );
            strBody = strBody.Replace( "url(", "url(" + strTempPath.Replace( "\\", "/" ) + "/" );
            #endregion

            #region Access the DOM and store the contents thereof in the desired container
            object oDocument = m_clWebBrowser.Document;
            object oBody = oDocument.GetType().InvokeMember( "body", System.Reflection.BindingFlags.GetProperty, null, oDocument, null );
            oBody.GetType().InvokeMember( "innerHTML", System.Reflection.BindingFlags.SetProperty, null, oBody, new object[] { strBody } );
            oDocument.GetType().InvokeMember( "title", System.Reflection.BindingFlags.SetProperty, null, oDocument, new object[] { PrintTitle } );
            #endregion

            #region Copy the stylesheet content, replacing relative URLS by absolute ones
            try
            {
                int nStyleBegin = strHtml.IndexOf( "<style type=\"text/css\">" );
                int nStyleEnd = strHtml.IndexOf( "</style>" );
                if( nStyleBegin >= 0 && nStyleEnd > nStyleBegin )
                {
                    string strStyles = strHtml.Substring( nStyleBegin + 0x17, nStyleEnd - nStyleBegin - 0x17 ).Trim();
                    strStyles = strStyles.Replace( "<img src=\"", "<img src=\"file://" + strTempPath.Replace( "\\", "/" ) + "/" );
                    strStyles = strStyles.Replace( "url(", "url(" + strTempPath.Replace( "\\", "/" ) + "/" );

                    object oStyleSheets = oDocument.GetType().InvokeMember( "styleSheets", System.Reflection.BindingFlags.GetProperty, null, oDocument, null );
                    object oLength = oStyleSheets.GetType().InvokeMember( "length", System.Reflection.BindingFlags.GetProperty, null, oStyleSheets, null );
                    object oStyle;
                    if( 0 == (int)oLength )
                    {
                        oStyle = oDocument.GetType().InvokeMember( "createStyleSheet", System.Reflection.BindingFlags.InvokeMethod, null, oDocument, null );
                    }
                    else
                    {
                        oStyle = oStyleSheets.GetType().InvokeMember( "item", System.Reflection.BindingFlags.GetProperty, null, oStyleSheets, new object[] { 0 } );
                    }
                    oStyle.GetType().InvokeMember( "cssText", System.Reflection.BindingFlags.SetProperty, null, oStyle, new object[] { strStyles } );
                }
            }
            catch( Exception ex )
            {
                System.Diagnostics.Trace.WriteLine( string.Format( "Exception {0} while setting style sheet", ex ) );
            }
            #endregion
        }

        private void OnLoad( object sender, System.EventArgs e )
        {
            if( null == m_clWebBrowserSite )
            {
                m_clWebBrowserSite = new WebBrowserSite();
            }
            m_clWebBrowser.SetSite( m_clWebBrowserSite );
            if( !DesignMode )
            {
                object oHtmlInit = "about:blank";
                object oEmpty = null;
                m_clWebBrowser.Navigate2( ref oHtmlInit, ref oEmpty, ref oEmpty, ref oEmpty, ref oEmpty );
            }

            if( m_boPrintAndExitImmediately )
            {
                WindowState = System.Windows.Forms.FormWindowState.Minimized;
            }
        }

        protected override void OnClosing( System.ComponentModel.CancelEventArgs e )
        {
            m_clPersistAppearance.SavePosition( this );
            base.OnClosing( e );
        }

        public void Print()
        {
            object oNoPrompt = (short)2;
            object oEmpty = null;
            SHDocVw.OLECMDID eCommand = SHDocVw.OLECMDID.OLECMDID_PRINT;
            SHDocVw.OLECMDEXECOPT eExecute = SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_PROMPTUSER;
            m_clWebBrowser.ExecWB( eCommand, eExecute, ref oNoPrompt, ref oEmpty );
        }

        private void OnPrint( object sender, System.EventArgs e )
        {
            Print();
            Focus();
        }
    }
}

using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using Configuration;
using FileHandling;
using FileHandling.Coding;

namespace GUI
{
	/// <summary>
	/// Grid cells (column, line, width and height counts) of the script page, as the data exchange page places them.
	/// </summary>
	public enum CommonInteractionUnitPosition
	{
		FIRST_QUARTER_OF_FIRST_ELEVEN = 0,
		SECOND_QUARTER_OF_FIRST_ELEVEN = 2,
		FIRST_ELEVEN_ROW = 0,
		SECOND_ELEVEN_ROW = 4
	}

	/// <summary>
	/// Summary description for PageScriptExecute.
	/// </summary>
	public class FrmScriptExecute : BasePage
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ImageList m_clIconList;

		private GUIButton    m_clButtonScritpExecute;
		private GUIControls.GUITreeView m_clTreeView;
		private FileBrowser  m_clFileBrowser;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmScriptExecute));
			this.m_clIconList = new System.Windows.Forms.ImageList();
			this.SuspendLayout();
			// 
			// m_clIconList
			// 
			this.m_clIconList.ImageSize = new System.Drawing.Size(24, 24);
			this.m_clIconList.Images.Clear();
			this.m_clIconList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
			this.m_clIconList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource1"))));
			// 
			// FrmScriptExecute
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 480);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "PageScriptExecute";
			this.Text = "Script Execute";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Default constructor
		/// </summary>
		public FrmScriptExecute()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
				
		/// <summary>
		/// Instance a BasePage and sets the basic properties of form
		/// </summary>
		/// <param name="boPasswordProtection">true:  password protection of this page, false: no password protection of this page</param>
		/// <param name="wUserId">If PasswordProctection is true the UserID is required, elsewise 0</param>
		public FrmScriptExecute(bool boPasswordProtection, ushort wUserId) : base(boPasswordProtection, wUserId)
		{
			try
			{
				//
				// Required for Windows Form Designer support
				// 
				InitializeComponent();

				// Set form parameters
				this.Width = GUI.cwScreenWidth;
				this.Height = GUI.cwScreenHeight;
				
				m_awFunctionPosY = GUI.TwelveElements.cawFunctionPosY;
				// first page
				clFirstSubPage = this;

				// set own page parameter for function key presses. This must be done, when password protection is used
				Page clPage = new Page();
				clPage.enParamDesc = ParamDesc.PageInternal;

				// The Page tag carries the parameter id used for function key handling, which the
				// password protection needs.
				this.Tag  = clPage;
				// set captions
				this.Text = GUI.clGeneralSettings.strCaptionScriptFilePage;

				GenerateInteractionUnits();
				
				GenerateMainBarControls();

				m_clTreeView.AfterSelect += new TreeViewEventHandler( m_clTreeView_AfterSelect );
				// The browser fills the tree and lists only files with the BAT extension, under a
				// root named after the stick caption.
				m_clFileBrowser = new FileBrowser( m_clTreeView, GUI.clGeneralSettings.strCaptionUSBStick, "BAT");
				ReadUSBStickDirectories();
			}
			catch ( Exception ex )
			{
				throw new GUIException("Could not instance the page ScriptExecute!", ex );
			}
		}

		private void m_clTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Nodes are scanned lazily: a folder's children are read only when it is selected.
			m_clFileBrowser.ScanAndExpandNode( e.Node );
		}


		/// <summary>
		/// Generate the user specific controls. 
		/// </summary>
		private void GenerateInteractionUnits()
		{
			TButton clTButton = new TButton();
			clTButton.enParamDesc   = ParamDesc.Button;
			clTButton.boVisible = true;
			clTButton.enFunction = ButtonFunction.Generic;
			clTButton.enControlPhilosophy     = ButtonControlPhilosophy.OneButton;
			clTButton.enViewMode              = ViewMode.Symbol;
			clTButton.wSymbolButtonOnFileRef  = 1;
			clTButton.strCaption    = GUI.clGeneralSettings.strCaptionExecuteScriptFileButton;

			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
			{
				m_clButtonScritpExecute = (GUIButton)CreateInteractionUnit((int)CommonInteractionUnitPosition.FIRST_QUARTER_OF_FIRST_ELEVEN, 
					(int)CommonInteractionUnitPosition.FIRST_ELEVEN_ROW, clTButton, false);
			}
			else  // VERTICAL ORIENTED DISPLAY
			{
				m_clButtonScritpExecute = (GUIButton)CreateInteractionUnit((int)CommonInteractionUnitPosition.FIRST_QUARTER_OF_FIRST_ELEVEN, 
					(int)CommonInteractionUnitPosition.SECOND_ELEVEN_ROW, clTButton, false);
			}
			m_clButtonScritpExecute.Click += new EventHandler(this.m_clButtonScritpExecute_Click);

			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
			{
				// absolute treeview position 
				m_clTreeView = new GUIControls.GUITreeView(
					this, 
					GUI.clGeneralSettings.strCaptionScriptFile, 
					(int)CommonInteractionUnitPosition.FIRST_QUARTER_OF_FIRST_ELEVEN, 
					(int)CommonInteractionUnitPosition.FIRST_ELEVEN_ROW + 1,
					(int)CommonInteractionUnitPosition.SECOND_QUARTER_OF_FIRST_ELEVEN,
					(int)CommonInteractionUnitPosition.SECOND_ELEVEN_ROW - 1, false);
			}
			else //  VERTICAL ORIENTED DISPLAY
			{
				// absolute treeview position
				m_clTreeView = new GUIControls.GUITreeView(
					this, 
					GUI.clGeneralSettings.strCaptionScriptFile,
					(int)CommonInteractionUnitPosition.FIRST_QUARTER_OF_FIRST_ELEVEN, 
					(int)CommonInteractionUnitPosition.FIRST_ELEVEN_ROW,
					(int)CommonInteractionUnitPosition.SECOND_QUARTER_OF_FIRST_ELEVEN,
					(int)CommonInteractionUnitPosition.SECOND_ELEVEN_ROW, false);
			}
			// Icon 0 is the default node image; icon 1 is the button symbol set above.
			m_clTreeView.ImageList = m_clIconList;
			m_clTreeView.ImageIndex = 0;
			this.Controls.Add( m_clTreeView );
		}

		private void m_clButtonScritpExecute_Click(object sender, System.EventArgs e)
		{
			try
			{
				// SelectedNode is null when nothing is picked; the resulting exception lands in
				// the catch below and shows the not-executed message.
				if ( m_clTreeView.SelectedNode.Tag != null )
				{
					// Tag holds a bool set by the file browser: true for a file, false for a
					// folder. A node without a Tag, such as a root, is ignored without a message.
					bool boFile  = (bool)m_clTreeView.SelectedNode.Tag;
					if ( boFile == true )
					{
						// get path of BAT file and replace "OP. PANEL" with "HARD DISK"
						string strFile = m_clTreeView.SelectedNode.FullPath;
						// The tree's full path starts with the stick caption shown at the root
						// node; swapping it for "Hard Disk" gives the real file system path the
						// FileInfo and cmd need. A changed caption that no longer matches leaves
						// the path unchanged and the run fails.
						strFile = strFile.Replace(GUI.clGeneralSettings.strCaptionUSBStick,"Hard Disk");
						FileInfo clBATFile    = new FileInfo( strFile );
						// The script is started only when this integrity check passes; otherwise
						// the operator sees the invalid-file text followed by the path.
						if ( MD5HashCodeHandler.boBatchFileIsEncoded( clBATFile ) == true )
						{
							Process clProcess = new Process();
							clProcess.StartInfo.FileName  = "cmd";
							// The path is quoted so folders or names with spaces reach cmd as one
							// argument; /C makes cmd close once the script ends.
							clProcess.StartInfo.Arguments = " /C \"" + strFile + "\"";
							
							// The standby timer is stopped before the start, so the panel does not
							// drop into standby while the script runs. The process is not waited
							// on, so the page stays usable.
							Program.StopStandByTimer();
							clProcess.Start();
						}
						else
						{
							Touch2MessageBox.Show( GUI.clGeneralSettings.strTextInvalidBatchFile + strFile, MessageBoxButtons.OK );
						}
					}
					else
					{
						Touch2MessageBox.Show( GUI.clGeneralSettings.strTextDirectoryInsteadOfFile, MessageBoxButtons.OK );
					}
				}
			}
			catch ( Exception )
			{
				// Every failure, from a missing selection to a failed start, collapses into this
				// one message.
				Touch2MessageBox.Show( GUI.clGeneralSettings.strTextScriptFileNotExecuted, MessageBoxButtons.OK );
			}
		}

		/// <summary>
		/// Create all nodes for each batch file under USB memory directory.
		/// </summary>
		private void ReadUSBStickDirectories()
		{
			m_clFileBrowser.UpdateTreeView();
		}
	}
}

using System;
using System.IO;
using System.Windows.Forms;

namespace GUI{
	/// <summary>
	/// This class handles the directories. Gets all directories and files located on the
	/// USB stick and places these into the tree view.
	/// </summary>
	public class FileBrowser{
		#region Members
		/// <summary>
		/// Handler for receiving the windows messages.
		/// </summary>
		private FileBrowserMessageHandler clMessageReceiver;
		/// <summary>
		/// Array containing the directories.
		/// </summary>
		private string[] m_astrDirectories;
		/// <summary>
		/// Array containing the files.
		/// </summary>
		private string[] m_astrFiles;
		/// <summary>
		/// String for defining the right file type
		/// </summary>
		private string m_strFileExtension;
        
		/// <summary>
		/// Caption of the USB stick root node
		/// </summary>
		private string m_strCaptionUsbStick;

		public TreeView m_clDirectoryTreeView;
       
		#endregion

		#region Constructor
		public FileBrowser(TreeView clDirectoryTreeView, string strCaptionUsbStick, string strFileExtension){
			m_strCaptionUsbStick = strCaptionUsbStick;
			m_clDirectoryTreeView = clDirectoryTreeView;
			m_strFileExtension = strFileExtension;
			clMessageReceiver = new FileBrowserMessageHandler(this);       
		}
		#endregion

		#region Methods

		/// <summary>
		/// Rebuilds the tree from the "Hard Disk" root. If the scan fails, the tree shows a single
		/// "no USB stick" entry instead.
		/// </summary>
		public void UpdateTreeView()
		{
			TreeNode clRootNode = new TreeNode(GUI.clGeneralSettings.strCaptionUSBStick);
			// Tag false marks a directory node and true marks a file node.
			clRootNode.Tag = false;

			// A missing "Hard Disk" directory still returns true, giving an empty root node; only
			// an exception produces the "no stick" entry.
			if (AddChildDirectoriesAndFiles(clRootNode, "Hard Disk"))
			{
				ClearTreeView();
				m_clDirectoryTreeView.Nodes.Add(clRootNode);
				clRootNode.Expand();
			}
			else
				{
					ClearTreeView();

					m_clDirectoryTreeView.Nodes.Add(GUI.clGeneralSettings.strCaptionNoUSBStickAvailable);
				}
		}

		public void ClearTreeView(){
			if(m_clDirectoryTreeView.Nodes.Count > 0){
				m_clDirectoryTreeView.Nodes[0].Collapse();
				m_clDirectoryTreeView.Nodes.Clear();
			}
		}

        /// <summary>
        /// Used for lazy expansion: FullPath starts with the root caption, which gets mapped back
        /// to "Hard Disk".
        /// </summary>
        public void ScanAndExpandNode(TreeNode clNode)
        {
            AddChildDirectoriesAndFiles(clNode, clNode.FullPath);
            clNode.Expand();

        }

		/// <summary>
		/// Adds all child directories and the files located in the given directory
		/// to the given node.
		/// </summary>
		/// <param name="clBaseNode">
		/// Describes the base node where to add the child directories and files.
		/// </param>
		/// <param name="strBasePath">
		/// Describes the desired path to be scanned,
		/// </param>
		/// <returns>
		/// True if the scan succeeded, otherwise false.
		/// </returns>
		private bool AddChildDirectoriesAndFiles(TreeNode clBaseNode, string strBasePath){
			TreeNode clNode;
			try{
                GUI.ShowWaitCursor();
				// Swaps the displayed root caption for the real mount folder so tree paths become
				// file-system paths.
				strBasePath = strBasePath.Replace(m_strCaptionUsbStick, "Hard Disk");

				DirectoryInfo clBaseDir = new DirectoryInfo(strBasePath);
				if (true == clBaseDir.Exists){
					// Get directories at this node.
					m_astrDirectories = null;
					m_astrDirectories = Directory.GetDirectories(strBasePath);
					// Clearing here means a rescan replaces the children rather than duplicating
					// them.
					clBaseNode.Nodes.Clear();

					if (m_astrDirectories != null && m_astrDirectories.Length > 0 ){
						// Sort the array containing the directories
						Array.Sort(m_astrDirectories, new ComparerCollection.ComparerFileNameAscending());

						for (int nCounter = 0; nCounter < m_astrDirectories.Length; nCounter++){
							String strPath = m_astrDirectories[nCounter];
							String strDir = Path.GetFileName(strPath);
							clNode = new TreeNode(strDir);
							String strDummy = clNode.Text;
							clBaseNode.Nodes.Add(clNode);
							clNode.Tag = false;
						}
					}
					// Get files at this node.
					m_astrFiles = null;
					// With a null extension every file is listed; otherwise only "*.<extension>"
					// files are listed.
					if (m_strFileExtension != null){
						m_astrFiles = Directory.GetFiles(strBasePath, "*." + m_strFileExtension);
					}
					else{
						m_astrFiles = Directory.GetFiles(strBasePath);
					}


					// Sort the array containing the files to display.
					Array.Sort(m_astrFiles, new ComparerCollection.ComparerFileNameAscending());

					for (int nCounter = 0; nCounter < m_astrFiles.Length; nCounter++){
						String strPath = m_astrFiles[nCounter];
						String strFile = Path.GetFileName(strPath);
						clNode = new TreeNode(strFile);
						// Image 1 is the file icon; directories keep the default image.
						clNode.ImageIndex = 1;
						clNode.SelectedImageIndex = 1;

						String strDummy = clNode.Text;
						clBaseNode.Nodes.Add(clNode);
						clNode.Tag = true;
					}			
				}
				return true;
			}
			catch(Exception){
				return false;
			}
			finally
			{
                 GUI.ShowDefaultCursor();
			}
		}
		#endregion
	}
}

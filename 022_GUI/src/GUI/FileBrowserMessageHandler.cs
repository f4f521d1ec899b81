using System;
using Microsoft.WindowsCE.Forms;
using FileHandling.Logging;

namespace GUI{
	/// <summary>
	/// Receives the device change messages for the file browser.
	/// </summary>
	public class FileBrowserMessageHandler : MessageWindow{
		#region Constants
		/// <summary>
		/// Windows message identifier
		/// </summary>
		private const Int32 m_csdwWindowsMessageDeviceChanged	= 0x0219;
		/// <summary>
		/// Windows message parameter
		/// </summary>
		private const Int32 m_csdwParameterDeviceArrival		= 0x8000;
		private const Int32 m_csdwParameterDeviceRemoveComplete = 0x8004;
		#endregion

		#region Members
		/// <summary>
		/// Reference to the file browser to inform about changes.
		/// </summary>
		FileBrowser m_clFileBrowser;		
		#endregion

		#region Constructor
		public FileBrowserMessageHandler(FileBrowser clFileBrowser){
			try{
				m_clFileBrowser = clFileBrowser;
			}
			catch (Exception ex){
				String strErrorMessage = "Creating message handler failed.";
				throw new GUIException(strErrorMessage, ex);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Handles only device arrival and removal-complete for the device-change message; all
		/// other messages go to the default handler.
		/// </summary>
		protected override void WndProc(ref Message stMessage){
			Int32 dwMessage = stMessage.Msg;
			// Check if the message refers to the device change
			if (dwMessage == m_csdwWindowsMessageDeviceChanged){
				IntPtr dwWParameter = stMessage.WParam;
				Int32 dwMessageParameter = dwWParameter.ToInt32();
				switch (dwMessageParameter){
					//Check if new device has arrived
					case m_csdwParameterDeviceArrival:
						// The default handling runs before the tree is refreshed.
						base.WndProc(ref stMessage);	// Device has arrived
						try{
							m_clFileBrowser.ClearTreeView();
							m_clFileBrowser.UpdateTreeView();
						}
						catch( System.ObjectDisposedException ) {
							Program.clLogFile.WriteLine("The Object m_clFileBrowser is disposed!", LogCategory.Warning);
						}
						return;

					// Check if the removal of the device is completed
					case m_csdwParameterDeviceRemoveComplete:
						base.WndProc(ref stMessage);  // device has been removed
						try{
							m_clFileBrowser.ClearTreeView();
							m_clFileBrowser.m_clDirectoryTreeView.Nodes.Add(GUI.clGeneralSettings.strCaptionNoUSBStickAvailable);
						}
						catch( System.ObjectDisposedException ) {
							Program.clLogFile.WriteLine("The Object m_clFileBrowser is disposed!", LogCategory.Warning);
						}
						return;
						
					default:
						// Any other device-change parameter goes to the default handler.
						break;
				}	//end switch(dwMessageParameter)
			}	// end if (dwMessage == m_csdwWindowsMessageDeviceChanged)
			base.WndProc(ref stMessage);	// Process ordinary messages

		}
		#endregion
	}
}

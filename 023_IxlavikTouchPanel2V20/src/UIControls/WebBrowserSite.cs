using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Permissions;

using Ixlavik.TouchPanel2V20.UIControls.ComInterfaces;
using MfcDouble = System.Double;
using MfcFxCharacter = System.Char;
using MfcFxNumber = System.Int32;
using MfcByteBool = System.Byte;
using MfcWord = System.UInt16;
using MfcDword = System.UInt32;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// Implements IOleClientSite and IDocHostUIHandler interfaces.
	/// </summary>
	internal class WebBrowserSite : IDocHostUIHandler, IOleClientSite
	{
		#region メンバ変数
		/// <summary>
		/// Windows message and virtual-key codes compared against the MSG passed to
		/// TranslateAccelerator.
		/// </summary>
		private const int WM_KEYDOWN = 0x100;
		private const int VK_TAB = 0x09;
		private const int VK_BACKSPACE = 0x08;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// Constructor.
		/// </summary>
		public WebBrowserSite()
			: base() {}
		#endregion

		#region IOleClientSite インターフェースメソッド
		/// <summary>
		/// Stub IOleClientSite members report success and return no moniker or container, so the
		/// browser has nothing further to query.
		/// </summary>
		public int SaveObject()
		{
			return HRESULT.S_OK;
		}

		public int GetMoniker(MfcDword dwAssign, MfcDword dwWhichMoniker, out System.Runtime.InteropServices.UCOMIMoniker ppmk)
		{
			ppmk = null;
			return HRESULT.S_OK;
		}

		public int GetContainer(out IOleContainer ppContainer)
		{
			ppContainer = null;
			return HRESULT.S_OK;
		}

		public int ShowObject()
		{
			return HRESULT.S_OK;
		}

		public int OnShowWindow([In, MarshalAs(UnmanagedType.Bool)] bool fShow)
		{
			return HRESULT.S_OK;
		}

		public int RequestNewObjectLayout()
		{
			return HRESULT.S_OK;
		}
		#endregion

		#region IDocHostUIHandler インターフェースメソッド
		/// <summary>
		/// Called when the browser control receives a right-click. If you don't
		/// want a context menu to pop up, you can implement it to do nothing.
		/// </summary>
		public int ShowContextMenu(MfcDword dwID, ref POINT ppt, object pcmdtReserved, object pdispReserved)
		{
			// Returning S_OK tells the browser the host handled the menu, so no context menu
			// appears.
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Use this method to customize the UI of the WebBrowser control. You can
		/// turn dialogs off, or customize the way the browser displays itself by 
		/// changing the flags in DOCHOSTUIINFO.
		/// </summary>
		public void GetHostInfo(ref DOCHOSTUIINFO pInfo)
		{
			// Replaces all flags rather than adding to them, so any default flags are dropped.
			pInfo.dwFlags = DOCHOSTUIFLAG.DIALOG;
		}

		/// <summary>
		/// Called when the control is first activated (becomes UI active). Display
		/// your own pallets, menus, and tool bars in this function.
		/// </summary>
		public void ShowUI(
			MfcDword dwID,
			object pActiveObject,
			object pCommandTarget,
			object pFrame,
			object pDoc)
		{
		}
        
		/// <summary>
		/// Called when the browser control is unloaded. Used to exit pallets, 
		/// menus and tool bars.
		/// </summary>
		public void HideUI()
		{
		}
        
		/// <summary>
		/// Called after the loading of a new document.
		/// </summary>
		public void UpdateUI()
		{
		}
        
		/// <summary>
		/// Called when the control becomes UI inactive (happens when the control
		/// is deactivated). 
		/// </summary>
		public void EnableModeless(bool fEnable)
		{
		}

		/// <summary>
		/// Called when the document window is activated.
		/// </summary>
		public void OnDocWindowActivate(bool fActivate)
		{
		}

		/// <summary>
		/// Called when the frame window is activated.
		/// </summary>
		public void OnFrameWindowActivate(bool fActivate)
		{
		}

		/// <summary>
		/// Called when the browser control is resized.
		/// </summary>
		public void ResizeBorder(ref RECT prcBorder, object pUIWindow, bool fRameWindow)
		{
		}

		/// <summary>
		/// This method is called for WM_KEYDOWN and WM_SYSCHAR key press; that is,
		/// when any key is pressed or when any alphanumeric accelerator set key is
		///  pressed. Implement this method to implement a custom accelerator table.
		/// </summary>
		public int TranslateAccelerator(ref MSG lpMsg, ref Guid pguidCmdGroup, MfcDword nCmdID)
		{
			// Returning S_OK marks a key as handled so the browser ignores it; S_FALSE at the end
			// lets every other key through.
			if (lpMsg.message == WM_KEYDOWN) 
			{
				// Tab is swallowed so focus cannot move between links in the help page.
				if ((System.IntPtr)lpMsg.wParam == (System.IntPtr)VK_TAB) 
				{
					// filter out TAB key
					return HRESULT.S_OK;
				}
				// Backspace is swallowed because in the browser it navigates back.
				if ((System.IntPtr)lpMsg.wParam == (System.IntPtr)VK_BACKSPACE) 
				{
					// filter out Backspace key
					return HRESULT.S_OK;
				}
				// Ctrl is read from the current keyboard state, not from the message, so a key is
				// only blocked while Ctrl is held down.
				if ((Control.ModifierKeys & Keys.Control) == Keys.Control) 
				{
					// filter out Ctrl-N and other commands
					if ((System.IntPtr)lpMsg.wParam == ((System.IntPtr) 'F')) 
					{
						return HRESULT.S_OK;
					}
					if ((System.IntPtr)lpMsg.wParam == ((System.IntPtr) 'N')) 
					{
						return HRESULT.S_OK;
					}
					if ((System.IntPtr)lpMsg.wParam == ((System.IntPtr) 'O')) 
					{
						return HRESULT.S_OK;
					}
					if ((System.IntPtr)lpMsg.wParam == ((System.IntPtr) 'P')) 
					{
						return HRESULT.S_OK;
					}
				}
			}
			return HRESULT.S_FALSE;
		}

		/// <summary>
		/// Called by the control to allow you to substitute an alternate Registry
		/// location for storing user options from the Internet Explorer browser 
		/// control they hosting.
		/// </summary>
		public void GetOptionKeyPath(ref string pchKey, MfcDword dw)
		{
		}

		/// <summary>
		/// Return your class's IDropTarget interface. If you don't wish the 
		/// WebBrowser control to support drag-n-drop.
		/// </summary>
		public int GetDropTarget(IDropTarget pDropTarget, out IDropTarget ppDropTarget)
		{
			ppDropTarget = null;
			// S_FALSE with a null target leaves the browser without a host drop target.
			return HRESULT.S_FALSE;
		}

		/// <summary>
		/// Return your own scriptor access object to add your own functionality.
		/// You can also catch events raised by the WebBrowser control with the 
		/// methods this object implements.
		/// </summary>
		public int GetExternal(out object ppDispatch)
		{
			ppDispatch = null;
			// No object is exposed to scripts in the page through window.external.
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Called for browser navigation.  Use this function to filter browser
		/// navigation for non-standard protocols or invalid http domains. You can
		/// return your own URL back to the control as well.
		/// </summary>
		public virtual int TranslateUrl(
			MfcDword dwTranslate,
			[ In, MarshalAs( UnmanagedType.LPWStr ) ]  string pchURLIn,
			[ Out, MarshalAs( UnmanagedType.LPWStr ) ] out string ppchURLOut)
		{
			// Supress IE error pages for invalid urls
			if(pchURLIn == "res://ieframe.dll/dnserrordiagoff_webOC.htm")
			{
				// The browser's built-in "cannot display" page is replaced with a blank page.
				ppchURLOut = "about:blank";
			}
			else
			{
				// All other URLs pass through unchanged, and S_OK is returned in both cases.
				ppchURLOut = pchURLIn;
			}
			return HRESULT.S_OK;
		}

		/// <summary>
		/// Called to allow the host to intercept data being copied into the 
		/// browser. This method is also called when the browser is receiving data
		/// by drag-n-drop or through the IDataObject interface.
		/// </summary>
		public int FilterDataObject(IDataObject pDO, out IDataObject ppDORet)
		{
			ppDORet = null;
			// S_FALSE with a null result means incoming data is not replaced.
			return HRESULT.S_FALSE;
		}
		#endregion
	}
}

/*
 * Wraps the ActiveX web browser with a navigate-by-string helper and a way to give its underlying
 * OLE object a custom client site.
 */
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	public class WebBrowserControl : AxSHDocVw.AxWebBrowser
	{
		public WebBrowserControl()
		{
		}

		public void ShowURL(string strURL)
		{
			// Navigation is skipped in the designer; the other Navigate2 arguments are passed as
			// null.
			if (DesignMode == false)
			{
				object objURL = strURL;
				object objFlags = null;
				object objTargetFrameName = null;
				object objPostData = null;
				object objHeaders = null;
				Navigate2(ref objURL, ref objFlags, ref objTargetFrameName, ref objPostData, ref objHeaders);
			}
		}

		public void ShowEmpty()
		{
			ShowURL("about:blank");
		}

		internal void SetSite(WebBrowserSite clSite)
		{
			ComInterfaces.IOleObject clObject = GetOcx() as ComInterfaces.IOleObject;
			if (clObject != null)
			{
				clObject.SetClientSite(clSite);
			}
		}
	}
}

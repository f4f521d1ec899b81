using System;
using System.Runtime.InteropServices;

using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AxSHDocVw;
using Ixlavik.TouchPanel2V20.UIControls.ComInterfaces;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// 設定ツールで利用するHTMLベースのヘルプファイルを表示するためコントロールです.
	/// </summary>
	public class ContextHelpControl : System.Windows.Forms.UserControl
	{
		private const string strProtocol = "ms-its";

		private WebBrowserControl m_clWebBrowser;
		private ContextHelpControlBrowserSite m_clWebBrowserSite = null;

		private string m_strHelpFilePath;
		private string m_strDefaultTopic;
		
		private string m_strLastURL;
		private string m_strCurrentURL;

		/// <summary>
		/// Visual Studio で Designer サポートのために必要とされます。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Keyed by URL, so a page that fails once is never requested again for the life of the
		/// control.
		/// </summary>
		private Hashtable m_listNonExistentPages = new Hashtable();

		/// <summary>
		/// ContextHelpControlコントロールのinstanceを初期化する.
		/// </summary>
		public ContextHelpControl() : base()
		{
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();

			m_clWebBrowser.NavigateError += new DWebBrowserEvents2_NavigateErrorEventHandler ( OnNavigateError );
				
			m_clWebBrowser.TabIndex = 100;
		}

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region コンポーネント デザイナ生成コード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ContextHelpControl));
			this.m_clWebBrowser = new Ixlavik.TouchPanel2V20.UIControls.WebBrowserControl();
			((System.ComponentModel.ISupportInitialize)(this.m_clWebBrowser)).BeginInit();
			this.SuspendLayout();
			// 
			// m_clWebBrowser
			// 
			this.m_clWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_clWebBrowser.Enabled = false;
			this.m_clWebBrowser.Location = new System.Drawing.Point(0, 0);
			this.m_clWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("m_clWebBrowser.OcxState")));
			this.m_clWebBrowser.Size = new System.Drawing.Size(272, 264);
			this.m_clWebBrowser.TabIndex = 100;
			this.m_clWebBrowser.NavigateComplete2 += new DWebBrowserEvents2_NavigateComplete2EventHandler(OnNavigateComplete);

			// 
			// ContextHelpControl
			// 
			this.Controls.Add(this.m_clWebBrowser);
			this.Name = "ContextHelpControl";
			this.Size = new System.Drawing.Size(272, 264);
			this.Load += new System.EventHandler(this.OnLoad);

			((System.ComponentModel.ISupportInitialize)(this.m_clWebBrowser)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region プロパティ

		/// <summary>
		/// Get/Set the help file path
		/// </summary>
		public string HelpFilePath
		{
			get { return m_strHelpFilePath; }
			set { m_strHelpFilePath = value; }
		}

		/// <summary>
		/// Get/Set the default help topic.  This is displayed whenever there is no
		/// available context help topic
		/// </summary>
		public string DefaultTopic
		{
			get { return m_strDefaultTopic; }
			set { m_strDefaultTopic = value; }
		}

		#endregion
		
		#region メソッド

		/// <summary>
		/// Displays the specified help topic
		/// </summary>
		public void ShowHelpTopic(string strTopic)
		{
			if((m_strHelpFilePath != null) && (m_strHelpFilePath.Length > 0) &&
				(strTopic != null) && (strTopic.Length > 0))
			{
				// The same format is rebuilt in TranslateUrl; both must match, or known-missing
				// pages are no longer recognised.
				string strUrl = String.Format( "{0}:{1}::{2}.htm", strProtocol, System.Web.HttpUtility.UrlPathEncode( m_strHelpFilePath ), System.Web.HttpUtility.UrlPathEncode( strTopic ) );
				
				// A page that already failed is replaced by a blank page rather than retried.
				if(m_listNonExistentPages.Contains(strUrl))
				{
					Empty();
				}
				else if((strUrl != m_strCurrentURL) && (strUrl != m_strLastURL))
				{
					m_clWebBrowser.ShowURL(strUrl);
					this.m_strLastURL = strUrl;
				}
			}
			else
			{
				Empty();
			}
		}

		/// <summary>
		/// Navigate to about:blank
		/// </summary>
		public void Empty()
		{
			// Avoids a redundant navigation that would reset the page when it is already blank.
			if(m_strCurrentURL != "about:blank")
			{
				m_clWebBrowser.ShowEmpty();
				m_strLastURL = null;
			}
		}

		#endregion

		#region コールバック処理

		/// <summary>
		/// Capture the navigate error so we don't display the IE error dialog
		/// </summary>
		private void OnNavigateError(object sender, DWebBrowserEvents2_NavigateErrorEvent e)
		{
			System.Diagnostics.Trace.WriteLine(
				String.Format("1#Could not navigate to {0}: ${1:X8}", e.uRL, e.statusCode));
			// Cancelling stops the browser from showing its own error page.
			e.cancel = true;
			// The value is ignored; only the key's presence matters to ShowHelpTopic.
			this.m_listNonExistentPages[e.uRL as string] = true;
		}

		/// <summary>
		/// Hook the browser control up to our custom browser site handler
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			if(m_clWebBrowserSite == null)
			{
				m_clWebBrowserSite = new ContextHelpControlBrowserSite(this);
			}
			// Installing the site here, not in the constructor, so the browser is set up before
			// the first navigation; the site is reused on later loads.
			m_clWebBrowser.SetSite(m_clWebBrowserSite);

			// Starts on a blank page so no stale content is shown before a topic is chosen.
			this.Empty();
		}

		/// <summary>
		/// Called when navigation is complete so we can remember the current URL
		/// </summary>
		private void OnNavigateComplete(object sender, DWebBrowserEvents2_NavigateComplete2Event e)
		{
			// Records the URL actually reached, which Empty and ShowHelpTopic compare against.
			m_strCurrentURL = e.uRL as string;
		}
		#endregion

		#region インナークラス

		/// <summary>
		/// Implements overridden methods of the DIDocHostUIHandler through the 
		/// WebBrowserSite class.  The 'site' object is plugged into the WebBrowser
		/// control and is then notified on certain browser events.
		///
		/// Note that this class does not implement all of the available methods.
		/// </summary>
		private class ContextHelpControlBrowserSite : WebBrowserSite
		{
			ContextHelpControl m_clControl;

			public ContextHelpControlBrowserSite(ContextHelpControl clControl)
			{
				m_clControl = clControl;
			}

			/// <summary>
			/// We use this method to intercept and catch "internet explorer cannot
			/// display a webpage" because there is no way to disable those dialogs
			/// </summary>
			public override int TranslateUrl(
				uint dwTranslate,
				[ In, MarshalAs( UnmanagedType.LPWStr ) ]  string pchURLIn,
				[ Out, MarshalAs( UnmanagedType.LPWStr ) ] out string ppchURLOut)
			{
				if(pchURLIn == "res://ieframe.dll/dnserrordiagoff_webOC.htm")
				{
					// Redirects the error page to the default topic, unless the default topic is
					// missing or empty, in which case a blank page is shown.
					if ( (m_clControl.m_strDefaultTopic != null) &&
						(m_clControl.m_strDefaultTopic.Length > 0) &&
						(!pchURLIn.EndsWith(m_clControl.m_strDefaultTopic + ".htm")) ) 
					{
						ppchURLOut = String.Format( "{0}:{1}::{2}.htm", strProtocol, System.Web.HttpUtility.UrlPathEncode( m_clControl.m_strHelpFilePath ), System.Web.HttpUtility.UrlPathEncode( m_clControl.m_strDefaultTopic ) );
					}
					else
						ppchURLOut = "about:blank";
					return HRESULT.S_OK;
				}
				else
				{
					// Other URLs go through the base handling, which passes them unchanged.
					return base.TranslateUrl(dwTranslate, pchURLIn, out ppchURLOut);
				}
			}
		}
		#endregion

	}
}

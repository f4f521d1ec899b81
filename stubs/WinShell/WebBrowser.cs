// Stand-in for the IE WebBrowser ActiveX control (SHDocVw / AxSHDocVw), which has no Mono
// counterpart here. It keeps the document the designer writes into it (body, title, style sheet)
// and shows its text; navigation raises the same events the control raises.
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SHDocVw
{
	public enum OLECMDID { OLECMDID_PRINT = 6 }
	public enum OLECMDEXECOPT { OLECMDEXECOPT_DODEFAULT = 0, OLECMDEXECOPT_PROMPTUSER = 1, OLECMDEXECOPT_DONTPROMPTUSER = 2 }
}

namespace AxSHDocVw
{
	public class DWebBrowserEvents2_NavigateComplete2Event
	{
		public object pDisp;
		public object uRL;
	}

	public class DWebBrowserEvents2_DocumentCompleteEvent
	{
		public object pDisp;
		public object uRL;
	}

	public class DWebBrowserEvents2_NavigateErrorEvent
	{
		public object pDisp;
		public object uRL;
		public object frame;
		public object statusCode;
		public bool cancel;
	}

	public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);
	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);
	public delegate void DWebBrowserEvents2_NavigateErrorEventHandler(object sender, DWebBrowserEvents2_NavigateErrorEvent e);

	/// <summary>The HTML document of the browser (the members the designer sets through late binding).</summary>
	public class HtmlDocumentStandIn
	{
		private readonly AxWebBrowser m_clOwner;
		internal HtmlDocumentStandIn(AxWebBrowser clOwner) { m_clOwner = clOwner; body = new HtmlBodyStandIn(clOwner); styleSheets = new StyleSheetsStandIn(); }
		public HtmlBodyStandIn body { get; private set; }
		public string title { get; set; }
		public StyleSheetsStandIn styleSheets { get; private set; }
		public StyleSheetStandIn createStyleSheet() { return styleSheets.Add(); }
	}

	public class HtmlBodyStandIn
	{
		private readonly AxWebBrowser m_clOwner;
		private string m_strInnerHtml = "";
		internal HtmlBodyStandIn(AxWebBrowser clOwner) { m_clOwner = clOwner; }
		public string innerHTML
		{
			get { return m_strInnerHtml; }
			set { m_strInnerHtml = value ?? ""; m_clOwner.ShowText(m_strInnerHtml); }
		}
	}

	public class StyleSheetStandIn
	{
		public string cssText { get; set; }
	}

	public class StyleSheetsStandIn
	{
		private readonly System.Collections.Generic.List<StyleSheetStandIn> m_aclSheets = new System.Collections.Generic.List<StyleSheetStandIn>();
		public int length { get { return m_aclSheets.Count; } }
		public StyleSheetStandIn item(int i) { return m_aclSheets[i]; }
		internal StyleSheetStandIn Add() { StyleSheetStandIn s = new StyleSheetStandIn(); m_aclSheets.Add(s); return s; }
	}

	/// <summary>The browser control: shows the text of its document in a read-only text box.</summary>
	public class AxWebBrowser : AxHostStandIn
	{
		private readonly TextBox m_clView;

		public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
		public event DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;

		public AxWebBrowser()
		{
			m_clView = new TextBox();
			m_clView.Multiline = true;
			m_clView.ReadOnly = true;
			m_clView.ScrollBars = ScrollBars.Vertical;
			m_clView.Dock = DockStyle.Fill;
			Controls.Add(m_clView);
		}

		/// <summary>The current document (null before the first navigation)</summary>
		public object Document { get; private set; }

		/// <summary>The address shown last</summary>
		public string LocationURL { get; private set; }

		/// <summary>Number of print commands received</summary>
		public int PrintCount { get; private set; }

		/// <summary>Shows a file, "about:blank" or a help address; an unreadable address raises NavigateError.</summary>
		public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			string strUrl = URL as string ?? "";
			string strPath = strUrl.StartsWith("file://") ? new Uri(strUrl).LocalPath : strUrl;
			string strText = "";
			if (strUrl != "about:blank")
			{
				if (!System.IO.File.Exists(strPath))
				{
					DWebBrowserEvents2_NavigateErrorEvent clError = new DWebBrowserEvents2_NavigateErrorEvent();
					clError.uRL = strUrl;
					clError.statusCode = unchecked((int)0x800C0005);
					if (NavigateError != null)
						NavigateError(this, clError);
					return;
				}
				strText = System.IO.File.ReadAllText(strPath);
			}
			LocationURL = strUrl;
			Document = new HtmlDocumentStandIn(this);
			ShowText(strText);
			DWebBrowserEvents2_NavigateComplete2Event clComplete = new DWebBrowserEvents2_NavigateComplete2Event();
			clComplete.uRL = strUrl;
			if (NavigateComplete2 != null)
				NavigateComplete2(this, clComplete);
			DWebBrowserEvents2_DocumentCompleteEvent clDoc = new DWebBrowserEvents2_DocumentCompleteEvent();
			clDoc.uRL = strUrl;
			if (DocumentComplete != null)
				DocumentComplete(this, clDoc);
		}

		/// <summary>Runs a browser command; printing is counted (there is no printer here).</summary>
		public void ExecWB(SHDocVw.OLECMDID cmdID, SHDocVw.OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
		{
			if (cmdID == SHDocVw.OLECMDID.OLECMDID_PRINT)
				PrintCount++;
		}

		/// <summary>The text shown (the document without its markup)</summary>
		public string DocumentText { get { return m_clView.Text; } }

		internal void ShowText(string strHtml)
		{
			string strText = Regex.Replace(strHtml, "<(br|/p|/tr|/div|/h[1-6])[^>]*>", "\r\n", RegexOptions.IgnoreCase);
			strText = Regex.Replace(strText, "<[^>]*>", " ");
			m_clView.Text = System.Net.WebUtility.HtmlDecode(strText);
		}
	}

	/// <summary>What the ActiveX host offers the designer: the saved state and the control object.</summary>
	public class AxHostStandIn : UserControl, System.ComponentModel.ISupportInitialize
	{
		public AxHost.State OcxState { get; set; }
		public new bool RightToLeft { get; set; }
		public object GetOcx() { return null; }
		public void BeginInit() { }
		public void EndInit() { }
	}
}

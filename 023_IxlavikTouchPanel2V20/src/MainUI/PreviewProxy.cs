using System;
using System.IO;
using Ixlavik.TouchPanel2V20.BusinessLogic;

namespace Ixlavik.TouchPanel2V20.MainUI
{
	/// <summary>
	/// Stand-in for the live panel preview (the panel visualization the designer drove): it keeps
	/// the image folder the designer writes for it and the page and element it is asked to show.
	/// </summary>
	public class PreviewProxy : IDisposable
	{
		public class SelectionChangedEventArgs : EventArgs
		{
			public SelectionChangedEventArgs(PageRef clPageRef, int sdwElement)
			{
				PageRef = clPageRef;
				Element = sdwElement;
			}
			public PageRef PageRef;
			public int Element;
		}

		public delegate void SelectionChangedHandler(object sender, SelectionChangedEventArgs e);

		/// <summary>Raised when the user selects another page or element in the preview.</summary>
		public event SelectionChangedHandler SelectionChanged;

		private string m_strImageFolder;
		private bool m_boVisible;

		public bool Visible { get { return m_boVisible; } }

		/// <summary>The page shown last</summary>
		public PageRef Page;
		/// <summary>The element shown last (-1: none)</summary>
		public short ElementIndex = -1;

		public void Start()
		{
			m_boVisible = true;
		}

		/// <summary>Returns the folder the new image is written into.</summary>
		public string BeginCreateNewImage()
		{
			if (m_strImageFolder == null)
			{
				m_strImageFolder = Path.Combine(Path.GetTempPath(), "TouchPanel2Preview" + Guid.NewGuid().ToString("N"));
			}
			Directory.CreateDirectory(m_strImageFolder);
			return m_strImageFolder;
		}

		public void EndCreateNewImage(bool boSuccess, bool boReload)
		{
		}

		public void Show(PageRef clPageRef, short swElement, int sdwChannel)
		{
			Page = clPageRef;
			ElementIndex = swElement;
			m_boVisible = true;
		}

		public void Hide()
		{
			m_boVisible = false;
		}

		public void SaveAppearance()
		{
		}

		/// <summary>Selects a page and element as if the user had clicked them in the preview.</summary>
		public void Select(PageRef clPageRef, int sdwElement)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, new SelectionChangedEventArgs(clPageRef, sdwElement));
		}

		void IDisposable.Dispose()
		{
			m_boVisible = false;
			if (m_strImageFolder != null && Directory.Exists(m_strImageFolder))
				Directory.Delete(m_strImageFolder, true);
		}
	}
}

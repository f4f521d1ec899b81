/*
 * Design-time drop-down editor for page reference properties: EditValue fills a ListBox with the
 * pages under the edited Element's Root, shows it through the editor service, and returns the
 * reference of the item selected when the drop-down closes. AddChildPages walks the element tree
 * recursively, descending only into NavigationPage children, and indents each entry by its depth.
 * A replaceable PageFilter decides which pages are listed; the default hides
 * NonVisualFunctionsPage instances and invisible pages. m_clList and m_clEdSvc are shared with the
 * click handler and are reset at the end of each EditValue call that got an editor service.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Ixlavik.TouchPanel2V20.BusinessLogic;


namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// Zusammenfassung für PageRefEditor.
	/// </summary>
	public class PageRefEditor : UITypeEditor
	{
		////////////////////////////////////////////
		#region constructor

		public PageRefEditor() 
		{
			m_clList = null;
			m_clEdSvc = null;
			m_clPageFilter = new PageFilterDelegate (DefaultPageFilter);
		}

		public bool DefaultPageFilter (Page clPage)
		{
			// remove non-visual function page
			if (clPage is NonVisualFunctionsPage)
			{
				return false;
			}

			// page are not visible
			if (!clPage.Visible)
			{
				return false;
			}

			return true;
		}

		#endregion
		////////////////////////////////////////////
		#region public propertys

		public PageFilterDelegate PageFilter
		{
			get { return m_clPageFilter; }
			set { m_clPageFilter = value; }
		}

		#endregion
		////////////////////////////////////////////
		#region overrides

		public override UITypeEditorEditStyle GetEditStyle(
			System.ComponentModel.ITypeDescriptorContext ctxt)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue( System.ComponentModel.ITypeDescriptorContext ctxt,
			System.IServiceProvider provider, object value)
		{
			m_clEdSvc=null;
			if (provider!=null)
			{
				m_clEdSvc=(IWindowsFormsEditorService) provider.GetService(typeof( IWindowsFormsEditorService));
			}


			if (m_clEdSvc!=null)
			{
				m_clList = new ListBox();
				m_clList.Name="PageList";
				m_clList.BorderStyle=BorderStyle.None;


				// The empty entry is offered only when the property carries
				// EditorIncludeNullRefAttribute with IncludeNullRef true; it wraps a fresh PageRef
				// and is preselected when the current value equals it.
				EditorIncludeNullRefAttribute _clAttribute =(EditorIncludeNullRefAttribute)ctxt.PropertyDescriptor.Attributes[typeof(EditorIncludeNullRefAttribute)];
				if (_clAttribute!=null && _clAttribute.IncludeNullRef)
				{
					PageRef _clRef=new PageRef();
					string _strName=ResourceFactory.ResFactory.ResourceManager.GetString("ResourceRef_Empty");
					
					int _iPos=m_clList.Items.Add(new PageItem(_clRef, _strName, 0));
				
					if (Object.Equals(_clRef, value as PageRef))
					{
						m_clList.SelectedIndex=_iPos;
					}
				}

				Element _clElement=ctxt.Instance as Element;
				if (_clElement!=null)
				{
					Root _clRoot=_clElement.Root;
					if (_clRoot!=null && _clRoot.Device!=null)
					{
						AddChildPages(_clRoot, _clRoot.Device.TextResourceManager, 0, value as PageRef);
					}
				}
  
				m_clList.Click += new EventHandler(ListClick);
				// DropDownControl blocks until the drop-down closes; a click in the list closes it
				// through ListClick, so the chosen item is read afterwards.
				m_clEdSvc.DropDownControl(m_clList);

				// If nothing is selected, for example when no entry matched the current value and
				// the user closed the drop-down without clicking, the incoming value is returned
				// unchanged.
				if (m_clList.SelectedItem!=null)
				{
					value=((PageItem) m_clList.SelectedItem).PageRef;
				}

				m_clEdSvc=null;
				m_clList=null;
			}

			return value;
		}

		#endregion
		////////////////////////////////////////////
		#region handlers
		
		void ListClick(object sender, System.EventArgs e)
		{
			if (m_clEdSvc!=null)
			{
				m_clEdSvc.CloseDropDown();
			}
		}

		#endregion
		////////////////////////////////////////////
		#region privates

		private void AddChildPages(Element clParent, TextResourceManager clTextMgr, UInt32 dwLevel, PageRef clCurrentValue)
		{
			foreach (Element _clChild in clParent.Children)
			{
				if (_clChild is Page)
				{
					// A null filter lists every page; a navigation page that is filtered out also
					// hides all of its children, since the recursion happens only inside this
					// branch.
					if ((m_clPageFilter==null) || m_clPageFilter((Page)_clChild))
					{
						PageRef _clRef=((Page)_clChild).PageID;
						TextRef _clTextRef=((Page)_clChild).Caption;
						string _strName=clTextMgr.GetText(_clTextRef, 0);
					
						int _iPos=m_clList.Items.Add(new PageItem(_clRef, _strName, dwLevel));
				
						// When several entries equal the current value, the last one added stays
						// selected.
						if (Object.Equals(_clRef, clCurrentValue))
						{
							m_clList.SelectedIndex=_iPos;
						}
					
						if (_clChild is NavigationPage)
						{
							AddChildPages(_clChild, clTextMgr, dwLevel+1, clCurrentValue);
						}
					}
				}
			}
		}
		
		#endregion
		////////////////////////////////////////////
		#region members

		private ListBox							m_clList;
		private IWindowsFormsEditorService		m_clEdSvc;
		private PageFilterDelegate				m_clPageFilter;
		#endregion
		////////////////////////////////////////////
		#region types

		public delegate bool PageFilterDelegate(Page clPage);

		private class PageItem
		{
			public PageItem(PageRef clPageRef, string strName, uint dwLevel)
			{
				m_clPageRef=clPageRef;
				m_strName=strName;
				m_dwLevel=dwLevel;
			}

			public PageRef PageRef
			{
				get {return m_clPageRef;}
			}

			public override string ToString()
			{
				// Indents with one dot per level; for example, a level 2 caption "Main" shows as
				// "··Main".
				return new string('·', (int)m_dwLevel) + m_strName;
			}

			private PageRef					m_clPageRef;
			private string					m_strName;
			private uint					m_dwLevel;
		}

		#endregion
	}
}

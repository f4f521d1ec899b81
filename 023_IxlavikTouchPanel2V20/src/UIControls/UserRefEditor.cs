/*
 * Drop-down property-grid editor that picks a user reference from the users defined on the root's
 * non-visual functions page. EditValue fills a ListBox with one item per User, preselects the one
 * equal to the current value, and blocks in DropDownControl until a click closes the list or the
 * drop-down is dismissed. The selected item's reference then becomes the returned value.
 */
using System;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using System.ComponentModel;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	public class UserRefEditor : UITypeEditor
	{
		/// <summary>
		/// Pairs a user reference with its display name; ToString supplies the text the ListBox
		/// shows.
		/// </summary>
		private class UserItem
		{
			private UserRef m_clUserRef;
			private string m_strName;

			public UserItem(UserRef clUserRef, string strName)
			{
				m_clUserRef = clUserRef;
				m_strName = strName;
			}

			public UserRef UserRef
			{
				get
				{
					return m_clUserRef;
				}
			}

			public override string ToString()
			{
				return m_strName;
			}
		}

		ListBox m_clList;
		/// <summary>
		/// Held only while EditValue runs, so ListClick can close the drop-down; cleared again
		/// afterwards.
		/// </summary>
		IWindowsFormsEditorService m_clEdSvc;

		public UserRefEditor()
		{
			m_clList = null;
			m_clEdSvc = null;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext ctxt)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext ctxt, IServiceProvider provider, object value)
		{
			m_clEdSvc = null;
			if (provider != null)
			{
				m_clEdSvc = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
			}
			// Without an editor service no list is shown and the value comes back unchanged.
			if (m_clEdSvc != null)
			{
				m_clList = new ListBox();
				m_clList.Name = "UserList";
				m_clList.BorderStyle = BorderStyle.None;
				Element clElement = ctxt.Instance as Element;
				if (clElement != null)
				{
					Root clRoot = clElement.Root;
					if (clRoot != null && clRoot.Device != null && clRoot.NonVisualFunctionsPage != null)
					{
						TextResourceManager mgr = clRoot.Device.TextResourceManager;
						foreach (Element clElem in clRoot.NonVisualFunctionsPage.Children)
						{
							if (clElem is User)
							{
								UserRef clUserRef = ((User) clElem).UserID;
								TextRef clTextRef = ((User) clElem).Caption;
								string strName = mgr.GetText(clTextRef, (ushort) 0);
								int nIndex = m_clList.Items.Add(new UserItem(clUserRef, strName));
								if (object.Equals(clUserRef, value))
								{
									m_clList.SelectedIndex = nIndex;
								}
							}
						}
					}
				}
				m_clList.Click += new EventHandler(ListClick);

				m_clEdSvc.DropDownControl(m_clList);
				// When nothing is selected, for example because no element, root or users were
				// found, the incoming value is returned unchanged.
				if (m_clList.SelectedItem != null)
				{
					System.Diagnostics.Trace.WriteLine(string.Format("UserRefEditor: new value {0}={1}",
						((UserItem) m_clList.SelectedItem).UserRef,
						((UserItem) m_clList.SelectedItem).ToString()));
					value = ((UserItem) m_clList.SelectedItem).UserRef;
				}
				else
				{
					Trace.WriteLine("UserRefEditor: SelectedItem == null");
				}
				m_clEdSvc = null;
				m_clList = null;
			}
			return value;
		}

		void ListClick(object sender, EventArgs e)
		{
			if (m_clEdSvc != null)
			{
				m_clEdSvc.CloseDropDown();
			}
		}
	}
}

/*
 * Lets a property grid pick a language reference for an element from a drop-down list. EditValue
 * gets the editor service, fills a ListBox with one entry per language of the device's text
 * resource manager, and preselects the entry that equals the current value. It then waits in
 * DropDownControl until the drop-down closes. ListClick closes the drop-down, using the service
 * that EditValue stored in a field. Both fields hold state only during one edit, and the selected
 * entry's reference becomes the returned value.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// UITypeEditor to let the user select a Language for the Text Element
	/// </summary>
	public class LanguageRefEditor : UITypeEditor
	{
        //----------------------------------------------------------------
        // Private classes
        //----------------------------------------------------------------
        #region -----  Private classes  --------------------------------------
        //----------------------------------------------------------------
        /// <summary>
        /// Item for the listbox to contain the LangageRef and the name of the language
        /// </summary>
        private class LanguageItem
        {
            /// <summary>
            /// The reference handed back as the edited value when this item is chosen.
            /// </summary>
            private LanguageRef m_clLanguageRef;
            /// <summary>
            /// Display text; ToString returns it so the ListBox shows the language name rather than
            /// the type name.
            /// </summary>
            private string m_strName;

            //----------------------------------------------------------------
            /// <summary>
            /// Item for the listbox containing the LangageRef and the name of the language
            /// </summary>
            /// <param name="clLanguageRef"></param>
            /// <param name="strName"></param>
            public LanguageItem(LanguageRef clLanguageRef, string strName)
            {
                m_clLanguageRef = clLanguageRef;
                m_strName = strName;
            }

            public LanguageRef LanguageRef { get { return m_clLanguageRef; } }

            public override string ToString()
            {
                return m_strName;
            }
        }
        #endregion  Private classes  --------------------------------------


		//----------------------------------------------------------------
		// Private fields
		//----------------------------------------------------------------
		#region -----  Private fields  ---------------------------------------
		//----------------------------------------------------------------
		private System.Windows.Forms.ListBox m_clList;
		/// <summary>
		/// Set only while EditValue runs so ListClick can close the drop-down; null outside an
		/// edit.
		/// </summary>
		private System.Windows.Forms.Design.IWindowsFormsEditorService m_clEdSvc;
		#endregion	// Private fields


		//----------------------------------------------------------------
		// Construction and Destruction
		//----------------------------------------------------------------
		#region -----  Construction and Destruction  -------------------------
		//----------------------------------------------------------------
		#region Constructor LanguageRefEditor()

		public LanguageRefEditor()
		{
			m_clList = null;
			m_clEdSvc = null;
		}

		#endregion	// Constructor LanguageRefEditor()
		#endregion	// Construction and Destruction
		

		//----------------------------------------------------------------
		// Methods
		//----------------------------------------------------------------
		#region -----  Methods  ----------------------------------------------
		//----------------------------------------------------------------

        #region method GetEditStyle : UITypeEditorEditStyle - OK
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext ctxt)
		{
            // DropDown makes the grid show an arrow button and host the list that EditValue builds
            // directly under the property.
            return UITypeEditorEditStyle.DropDown;
		}
		#endregion method GetEditStyle : UITypeEditorEditStyle - OK

        #region method EditValue() : object
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext ctxt, System.IServiceProvider provider, object value)
		{
            // Reset first so a service left from an earlier edit is never reused.
            m_clEdSvc = null;
			if (provider != null)
			{
				m_clEdSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			}

			// Without the service nothing can be shown, so the incoming value is returned
			// unchanged.
			if (m_clEdSvc != null)
			{
				m_clList = new ListBox();
				m_clList.Name = "LanguageList";
				m_clList.BorderStyle = BorderStyle.None;

				// If the instance is not an Element, or it has no root or device, the list stays
				// empty and no new value can be chosen.
				Element clElement = ctxt.Instance as Element;
				if (clElement != null)
				{
					Root clRoot = clElement.Root;
					if (clRoot != null && clRoot.Device != null)
					{
						TextResourceManager clManager = clRoot.Device.TextResourceManager;
						// Indices run from 0 to LanguageCount-1 in order; with 3 languages the
						// items are 0, 1, 2, so the list index equals the language index.
						for (ushort us = 0; us < clManager.LanguageCount; us++)
						{
							LanguageRef clLanguageRef = new LanguageRef(us);
							string strName = clManager.GetLanguageName(us);
							int iIndex = m_clList.Items.Add(new LanguageItem(clLanguageRef, strName));
							// The current language is highlighted; if no item equals the value,
							// nothing is selected.
							if (object.Equals(clLanguageRef, value))
							{
								m_clList.SelectedIndex = iIndex;
							}
						}
					}
				}
				// Attached before showing so that a single click picks an item and ends the
				// drop-down.
				m_clList.Click += ListClick;
				// Returns only after the drop-down closes, whether by a click or by the user
				// leaving it.
				m_clEdSvc.DropDownControl(m_clList);

				// With no selection, for example an empty list, the original value is kept.
				if (m_clList.SelectedItem != null)
				{
                    System.Diagnostics.Trace.WriteLine(string.Format("LanguageRefEditor: new value {0}={1}",
                        ((LanguageItem)m_clList.SelectedItem).LanguageRef, ((LanguageItem)m_clList.SelectedItem).ToString()));
					value = ((LanguageItem)m_clList.SelectedItem).LanguageRef;
				}
                else
                {
                    System.Diagnostics.Trace.WriteLine("LanguageRefEditor: SelectedItem == null");
                }
				// Cleared so a later ListClick does nothing and the list is not kept past this
				// edit.
				m_clEdSvc = null;
				m_clList = null;
			}
			return value;
		}
        #endregion method EditValue() : object

        private void ListClick(object sender, EventArgs e)
        {
            if (m_clEdSvc != null)
            {
                m_clEdSvc.CloseDropDown();
            }
        }
		#endregion	// Methods

	}
}

using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.IO;
using System.ComponentModel;
using System.Reflection;

using Ixlavik.TouchPanel2V20.BusinessLogic;

namespace Ixlavik.TouchPanel2V20.UIControls {
	/// <summary>
	/// Marks a property whose file dialog filter comes from this resource key, looked up via
	/// ResFactory before the dialog opens.
	/// </summary>
	[AttributeUsage( AttributeTargets.Property )]
	public class SelectFileEditorFilterAttribute : Attribute {
		string m_strFilter;
		public SelectFileEditorFilterAttribute( string strFilter ) { m_strFilter = strFilter; }
		public string Filter { get { return m_strFilter; } }
	}
	/// <summary>
	/// Names a sibling property on the same component that receives the loaded ExternalFileData
	/// after a file is picked.
	/// </summary>
	[AttributeUsage( AttributeTargets.Property )]
	public class SelectFileEditorDataAttribute : Attribute {
		string m_strPropName;
		public SelectFileEditorDataAttribute( string strPropName ) { m_strPropName = strPropName; }
		public string PropName { get { return m_strPropName; } }
	}

	public class SelectFileEditor : UITypeEditor {
		// P/Invoke-Deklaration:
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		static extern IntPtr GetFocus();

		public SelectFileEditor() {}

		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext ctxt ) {
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue( ITypeDescriptorContext ctxt, IServiceProvider provider, object value ) {
			IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService( typeof( IWindowsFormsEditorService ) );

			// Without the editor service there is no grid to edit in, so null is returned instead
			// of the unchanged value.
			if( svc == null ) {
				return null;
			}

			global::System.Windows.Forms.OpenFileDialog dlg = new global::System.Windows.Forms.OpenFileDialog();

			//	check if filter has been passed as attribute
			SelectFileEditorFilterAttribute filterAttr = (SelectFileEditorFilterAttribute)ctxt.PropertyDescriptor.Attributes[typeof( SelectFileEditorFilterAttribute )];

			//	check if dataobject has been passed as attribute
			SelectFileEditorDataAttribute dataAttr = (SelectFileEditorDataAttribute)ctxt.PropertyDescriptor.Attributes[typeof( SelectFileEditorDataAttribute )];

			dlg.ShowHelp = false;
			if( filterAttr != null ) {
				string strFilter = ResourceFactory.ResFactory.ResourceManager.GetString( filterAttr.Filter );
				dlg.Filter = strFilter;
			}
			if( dlg.ShowDialog() == global::System.Windows.Forms.DialogResult.OK ) {
				// The "$Invisible$" prefix makes each selection a distinct text table entry, even
				// when two properties pick files with the same name.
				string strName = "$Invisible$" + Path.GetFileName( dlg.FileName );
				// Cast without a check, so the editor only works on properties of an Element.
				Element e = (Element)ctxt.Instance;
				Root    r = e.Root;
				if( r != null && r.Device != null ) {
					TextResourceManager trm = r.Device.TextResourceManager;
					ushort old = trm.CurrentUILanguage;
					// Language 0 is switched in only for this call and restored in the finally
					// block, so a failing SmartGetNewTextRef never leaves the user's UI language
					// changed.
					trm.CurrentUILanguage = 0;	//	Always Master: English
					try {
						bool bDlgOK;
						//	Pass "$Invisible$..." string to the TextResourceManager to force it to place another string to
						//	the Texttable which always represents a unique text value -> separate entries in Texttable even with
						//	same strings
						//	Also pass false as parameter bEnableDialog to prevent the text editor to popup, as this dialog is 
						//	not closed properly and stays hanging in the background
						value = trm.SmartGetNewTextRef( e, ctxt.PropertyDescriptor, strName, false, out bDlgOK );
					} finally {
						trm.CurrentUILanguage = old;
					}
				}
				//	check if dataobject has been set so function behaves like before
				//	it had been enhanced by requirement for
				if( dataAttr != null ) {
					//	Add external file (LoginPicture 3/4) to Project and save it as element property Value
					ExternalFileData dataToSave = ExternalFileData.LoadFromFile( dlg.FileName );
					// The name comes from the attribute unchecked; if no such property exists, pi
					// is null and SetValue throws.
					PropertyInfo pi = ctxt.PropertyDescriptor.ComponentType.GetProperty( dataAttr.PropName );
					pi.SetValue( ctxt.Instance, dataToSave, null );
				}
				//	Special hack: If property is of ReadOnly type, store result value manually in Element!
				if( ctxt.PropertyDescriptor.IsReadOnly ) {
					PropertyInfo pi = ctxt.PropertyDescriptor.ComponentType.GetProperty( ctxt.PropertyDescriptor.Name );
					pi.SetValue( ctxt.Instance, value, null );
				}
			}

			// On Cancel, or with no Device, the incoming value is returned unchanged.
			return value;
		}

	}
}

/*
 * A modal property-grid editor for text references: it opens a TextResourceEditor for the
 * element's device, preselects the current TextRef, and returns the chosen reference only if the
 * dialog ends with OK.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

using Ixlavik.TouchPanel2V20.BusinessLogic;

namespace Ixlavik.TouchPanel2V20.UIControls {
	public class TextRefEditor : System.Drawing.Design.UITypeEditor {

		public TextRefEditor() {}

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(
			System.ComponentModel.ITypeDescriptorContext ctxt
			) {
			// Read-only properties get no edit button at all.
			if( ctxt.PropertyDescriptor.IsReadOnly ) {
				return System.Drawing.Design.UITypeEditorEditStyle.None;
			}	else {
				return System.Drawing.Design.UITypeEditorEditStyle.Modal;
			}
		}

		public override object EditValue(
			System.ComponentModel.ITypeDescriptorContext ctxt,
			System.IServiceProvider provider,
			object value
			) {
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService( typeof( IWindowsFormsEditorService ) );	

			if( edSvc == null ) {
				// Without an editor service the result is null, not the value passed in.
				return null;
			}

			Element elem = ctxt.Instance as Element;
			if( elem != null ) {
				// Root is dereferenced directly, so the element must be attached to a Root here.
				using( TextResourceEditor editor = new TextResourceEditor( elem.Root.Device ) ) {
					if( value is TextRef ) {
						editor.SelectedText = (TextRef)value;
					}
					// If the dialog is cancelled, the value passed in is returned unchanged.
					if( edSvc.ShowDialog( editor ) == DialogResult.OK ) {
						value = editor.SelectedText;
					}
				}
			}

			return value;
		}
	}
}

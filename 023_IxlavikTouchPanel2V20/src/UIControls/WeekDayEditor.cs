/*
 * Modal property-grid editor for WeekDay values that opens WeekDayEditorDialog near the focused
 * control and returns the dialog's WeekDay only when it closes with OK.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using Ixlavik.TouchPanel2V20.BusinessLogic;
namespace Ixlavik.TouchPanel2V20.UIControls
{
	public class WeekDayEditor : UITypeEditor
	{
		/// <summary>
		/// Win32 GetFocus returns the focused window's handle, which Control.FromHandle maps back
		/// to a managed control if there is one.
		/// </summary>
		[DllImport("user32")]
		static extern IntPtr GetFocus();		

		public WeekDayEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext ctxt)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext ctxt, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService ed;

			ed = (IWindowsFormsEditorService) (provider.GetService(typeof(IWindowsFormsEditorService)));
			if (ed == null)
			{
				return null;
			}
			using (WeekDayEditorDialog dlg = new WeekDayEditorDialog())
			{
				dlg.WeekDay = (WeekDay) value;
				dlg.Top = 100;
				dlg.Left = 100;
				Control clFocusControl = Control.FromHandle(GetFocus());
				if (clFocusControl != null)
				{
					// Aligns the dialog's right edge with the focused control's bottom-right
					// corner in screen coordinates; Manual start position makes the form keep that
					// location.
					Point pt = clFocusControl.Parent.PointToScreen(new Point(clFocusControl.Right, clFocusControl.Bottom));
					dlg.Left = pt.X - dlg.Width;
					dlg.Top = pt.Y;
					dlg.StartPosition = FormStartPosition.Manual;
				}
				if (ed.ShowDialog(dlg) == DialogResult.OK)
				{
					value = dlg.WeekDay;
				}
			}
			return value;
		}
	}
}

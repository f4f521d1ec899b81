/*
 * Edits a NumberFormat property in a modal dialog. EditValue gets the editor service, copies the
 * current value into a NumberFormatEditorDialog, and places the dialog below the focused control
 * when one is found. It then shows the dialog through the service, replacing the value only on OK.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Ixlavik.TouchPanel2V20.UIControls
{
    /// <summary>
    /// UITypeEditor to let the user edit a NumberFormat in a modal dialog
    /// </summary>
    public class NumberFormatEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Win32 GetFocus returns the handle of the window that has keyboard focus, used to find
        /// the grid control being edited.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr GetFocus();


        public NumberFormatEditor()
        {
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext ctxt)
        {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext ctxt, IServiceProvider provider, object value)
        {
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null)
            {
                // Here null is returned, not the incoming value.
                return null;
            }
            
            using (NumberFormatEditorDialog dlg = new NumberFormatEditorDialog())
            {
                // A direct cast; a value of another type throws InvalidCastException, while null
                // passes through.
                dlg.NumberFormat = (NumberFormat)value;
                // Fallback coordinates; StartPosition is set to Manual only in the branch below.
                dlg.Top = 100;
                dlg.Left = 100;
                Control ctl = Control.FromHandle(GetFocus());
                if (ctl != null)
                {
                    // Right and Bottom are in parent coordinates, hence the parent's
                    // PointToScreen. A corner at screen (500,300) with a dialog 400 wide gives
                    // Left 100 and Top 300.
                    Point edge = ctl.Parent.PointToScreen(new Point(ctl.Right, ctl.Bottom));
                    dlg.Left = edge.X - dlg.Width;
                    dlg.Top = edge.Y;
                    dlg.StartPosition = FormStartPosition.Manual;
                }
                // Any result other than OK keeps the original value.
                if (edSvc.ShowDialog(dlg) == DialogResult.OK)
                {
                    value = dlg.NumberFormat;
                }
            }
            return value;
        }
    }
}

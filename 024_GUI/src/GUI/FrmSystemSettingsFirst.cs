/*
 * Two settings page types, each built by calling the BasePage constructor with false and
 * ushort.MaxValue, adding nothing else.
 */
using System.Windows.Forms;

namespace GUI
{
    public class FrmSystemSettingsFirst : BasePage
    {
        public FrmSystemSettingsFirst() : base(false, ushort.MaxValue) { }
    }

    public class FrmSystemSettingsSecond : BasePage
    {
        public FrmSystemSettingsSecond(BaseForm clPreviousPage) : base(false, ushort.MaxValue) { }
    }
}

/*
 * Window style flags that WindowCreate casts to uint and sends as decimal text.
 */
using System;

namespace BrowserInterfacing
{
    [Flags]
    public enum Style : uint
    {
        Border = 0x00800000,
        /// <summary>
        /// Caption equals Border | DlgFrame (0x00800000 | 0x00400000), so setting Caption sets both
        /// of those bits.
        /// </summary>
        Caption = 0x00C00000,
        DlgFrame = 0x00400000,
        SysMenu = 0x00080000,
        ThickFrame = 0x00040000,
        MaximizeBox = 0x00020000,
        MinimizeBox = 0x00010000,
        Visible = 0x10000000
    }
}

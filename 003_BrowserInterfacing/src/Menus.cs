/*
 * Flag bits for a window's menu parts; WindowCreate sends them as one decimal byte.
 */
using System;

namespace BrowserInterfacing
{
    [FlagsAttribute]
    public enum Menus : byte
    {
        ToolBar = 0x00000001,
        StatusBar = 0x00000002,
        HideButton = 0x00000004,
        Animation = 0x00000008,
        ProgressBar = 0x00000010
    }
}

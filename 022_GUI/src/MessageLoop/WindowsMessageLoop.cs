using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;


using FileHandling.Logging;


namespace MessageLoop
{
    /// <summary>
    /// Runs the application's message pump through native calls and keeps a short history of recent
    /// messages with their timing. Run shows the main form, then pulls each message, records it
    /// through StoreMessage, and translates and dispatches it. This continues until GetMessage
    /// returns zero (quit) or a negative value (error). On an error, the native error code is
    /// turned into an exception and logged. Either way, the watchdog is released before returning.
    /// The history list, the last timestamp and the entry limit are static and shared by all calls.
    /// </summary>
    public static class WindowsMessageLoop
    {
        /// <summary>
        /// These are native message-loop functions imported from coredll.dll. SetLastError lets the
        /// error code be read after a failed call.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern sbyte GetMessage(ref WindowsMessage lpMsg, IntPtr hWnd, UInt16 wMsgFilterMin, UInt16 wMsgFilterMax);
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern sbyte TranslateMessage(ref WindowsMessage lpMsg);
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern sbyte DispatchMessage(ref WindowsMessage lpMsg);
        [DllImport("coredll.dll", SetLastError = false)]
        private static extern UInt32 GetLastError();


        public static void Run( Form clMainForm)
        {
            WindowsMessage clMessage = new WindowsMessage();
            int sdwReturn;

            // The form is shown before the loop starts, so its window exists to receive messages.
            clMainForm.Show();

            do
            {
                // A null window handle and 0/0 filters retrieve every message for this thread.
                sdwReturn = GetMessage(ref clMessage, IntPtr.Zero, 0, 0);

                // Only positive results are recorded. The quit message (result 0) and error
                // results are not stored.
                if (sdwReturn > 0)
                {
                    StoreMessage(clMessage);
                }

                TranslateMessage(ref clMessage);
                DispatchMessage(ref clMessage);

            } while (sdwReturn > 0);

            // App aborted
            if (sdwReturn < 0)
            {
                // This reads the error code from the failed GetMessage call.
                UInt32 dwErrorCode = GetLastError();
                try
                {
                    // The code is converted into an exception only so that its message text can be
                    // logged. The exception is caught right away.
                    Marshal.ThrowExceptionForHR((int)dwErrorCode);
                }
                catch (Exception e)
                {
                    GUI.Program.clLogFile.WriteLine(e.Message, LogCategory.Error);
                }
            }
            // App closed
            // Force watchdog to stop watching, then exit
            GUI.Program.WatchdogForce(false);
        }

        // Store a translated copy of the message in the message history
        private static void StoreMessage(WindowsMessage clMessage)
        {
            // A value that has no enum member still casts without error. Its ToString then gives
            // the number instead of a name.
            WindowsMessageText enMessageText = (WindowsMessageText)(UInt32)clMessage.message;
            switch (enMessageText)
            {
                case WindowsMessageText.WM_PAINT:
                case WindowsMessageText.WM_MOUSEMOVE:
                    // Pointless to store these messages
                    // Draw is called by OnPaint()
                    // Mouse moves usually cause clutter
                    break;
                default:
                    WindowsMessageTranslated clTranslatedMessage = new WindowsMessageTranslated();
                    int sdwCurrentTimeStamp = Environment.TickCount;

                    clTranslatedMessage.psdwHandle = clMessage.hwnd;
                    clTranslatedMessage.strMessage = enMessageText.ToString();
                    clTranslatedMessage.wParam = clMessage.wParam;
                    clTranslatedMessage.lParam = clMessage.lParam;

                    // The first recorded message has no predecessor, so its delay and time
                    // difference are both zero.
                    if (m_dLastTimeStamp == 0)
                    {
                        clTranslatedMessage.dDelay = 0;
                        clTranslatedMessage.dTimeDiff = 0;
                    }
                    else
                    {
                        // Delay between posting and retrieving the message
                        clTranslatedMessage.dDelay = (sdwCurrentTimeStamp / 1000.0) - (clMessage.time / 1000.0);

                        // Message times are in milliseconds and are stored here in seconds. For
                        // example, a message at 5000 ms after one at 4.2 s gives 0.8 s, and if
                        // TickCount reads 5030, the delay is 0.03 s.
                        clTranslatedMessage.dTimeDiff = (clMessage.time / 1000.0) - m_dLastTimeStamp;
                    }

                    // The timestamp is updated for every stored message, so dTimeDiff measures the
                    // gap to the previous stored message, not to the previous pumped one.
                    m_dLastTimeStamp = clMessage.time/1000.0;
                    clTranslatedMessage.stLocation = new SystemPoint();
                    clTranslatedMessage.stLocation.x = clMessage.pt.x;
                    clTranslatedMessage.stLocation.y = clMessage.pt.y;

                    /* Clear the queue if the queue is full with meaningful info */
                    if (clMessages.Count >= m_cdwMaxEntries)
                    {
                        // The history is emptied rather than trimmed. With a limit of 50, the 51st
                        // message leaves a single entry.
                        clMessages.Clear();
                    }

                    clMessages.Add(clTranslatedMessage);

                    break;
            }
        }



        /* Types */

        public enum WindowsMessageText : uint
        {
            WM_ACTIVATE = 0x0006,
            WM_BUTTON_NOTIFYCLICKED = 0x8000,
            WM_CHECKBOX_NOTIFYVALUECHANGED = 0x8006,
            WM_CLOSE = 0x0010,
            WM_COMBOBOX_NOTIFYTEXTCHANGED = 0x8020,
            WM_CREATE = 0x0001,
            WM_DATETIME_NOTIFYVALUECHANGED = 0x800B,
            WM_DESTROY = 0x0002,
            WM_DOCLIST_NOTIFYACTIVATED = 0x800E,
            WM_DOCLIST_NOTIFYDELETING = 0x8010,
            WM_DOCLIST_NOTIFYFOLDER = 0x800F,
            WM_ENABLE = 0x000A,
            WM_EXECPENDINGTASK = 0x9000,

            WM_FOCUS = 0x0007,
            WM_HANDLECREATED = 0x9110,
            WM_HANDLEDESTROYED = 0x9111,
            WM_HELP = 0x0053,
            WM_HIBERNATE = 0x03FF,
            WM_KEYCHAR = 0x0102,
            WM_KEYDOWN = 0x0100,
            WM_KEYUP = 0x0101,
            WM_LINKLABEL_NOTIFYCLICKED = 0x800D,
            WM_LIST_NOTIFYSELCHANGED = 0x8002,
            WM_LISTVIEW_AUTORESIZE = 0x8106,
            WM_LISTVIEW_CLICK = 0x8100,
            WM_LISTVIEW_COLUMN_CLICK = 0x8101,
            WM_LISTVIEW_DOUBLE_CLICK = 0x8104,
            WM_LISTVIEW_ITEM_ACTIVATE = 0x8105,
            WM_LISTVIEW_ITEM_CHANGED = 0x8102,
            WM_LISTVIEW_ITEM_CHANGING = 0x8107,
            WM_LISTVIEW_ITEM_CHECK_CHANGED = 0x8103,
            WM_LMOUSEDOWN = 0x0201,
            WM_LMOUSEUP = 0x0202,
            WM_LMOUSEUPDBLCLK = 0x9100,
            WM_MENU_NOTIFYCLICKED = 0x8007,
            WM_MENU_NOTIFYPOPUP = 0x8008,
            WM_MONTHCALENDAR_NOTIFYDATECHANGED = 0x800C,
            WM_MOUSEMOVE = 0x0200,
            WM_NOTIFY_BUBBLECHANGED = 0x8300,
            WM_NOTIFY_RESPONSE = 0x8301,
            WM_NULL = 0x0000,

            WM_PAINT = 0x000F,
            WM_PAINTBACKGROUND = 0x0014,
            WM_RADIOBUTTON_NOTIFYVALUECHANGED = 0x8005,
            WM_RMOUSEDOWN = 0x0204,
            WM_RMOUSEUP = 0x0205,
            WM_RMOUSEUPDBLCLK = 0x9101,
            WM_SCROLLBAR_NOTIFYVALUECHANGED = 0x8001,
            WM_SIZE = 0x0005,
            WM_TAB_NOTIFYSELCHANGED = 0x800A,
            WM_TEXTBOX_TEXTCHANGED = 0x8004,
            WM_TIMER = 0x0113,
            WM_TRACKBAR_NOTIFYVALUECHANGED = 0x8009,
            WM_TREEVIEW_CHECKCHANGED = 0x8201,
            WM_TREEVIEW_ITEMEXPANDED = 0x8203,
            WM_TREEVIEW_ITEMEXPANDING = 0x8202,
            WM_TREEVIEW_SELCHANGED = 0x8200,
            WM_UPDOWN_NOTIFYVALUECHANGED = 0x8003,
            WM_VALIDATETOTHIS = 0x8040,

            WM_WEBBROWSER_BACKCHANGED = 0x8033,
            WM_WEBBROWSER_DOCUMENTCOMPLETED = 0x8030,
            WM_WEBBROWSER_FORWARDCHANGED = 0x8034,
            WM_WEBBROWSER_NAVIGATED = 0x8032,
            WM_WEBBROWSER_NAVIGATING = 0x8031,
        
        }
        /// <summary>
        /// This is the shared message history, filled only from the message loop thread by
        /// StoreMessage.
        /// </summary>
        public static List<WindowsMessageTranslated> clMessages = new List<WindowsMessageTranslated>();
        private static double m_dLastTimeStamp = 0;
        private const UInt32 m_cdwMaxEntries = 50;

        /// <summary>
        /// The field order must match the native message structure, because it is passed by
        /// reference to the native calls.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WindowsMessage
        {
            public IntPtr   hwnd;
            public int      message;
            public IntPtr   wParam;
            public IntPtr   lParam;
            public UInt32   time;
            public SystemPoint pt;
        }

        public struct SystemPoint
        {
            public int x;
            public int y;
        }

        public struct WindowsMessageTranslated
        {
            public string strMessage;
            public IntPtr psdwHandle;
            public IntPtr wParam;
            public IntPtr lParam;
            public double dTimeDiff;
            public double dDelay;
            public SystemPoint stLocation;

            public override string ToString()
            {
                // For example, an entry reads "WM_KEYDOWN; Last Entry: 0.800s; Delay: 0.030s".
                return strMessage + "; Last Entry: " + dTimeDiff.ToString("f3") + "s; Delay: " + dDelay.ToString("f3") + "s";
            }
        }
    }
}

// Stand-in for the device's watchdog process: it owns the window whose handle the device program
// (022_GUI) gets as its argument, and shows each message the program posts to it: retrigger
// (WM_USER + 0), force (WM_USER + 1) and reboot (WM_USER + 2). The first line it writes is the handle.
using System;
using System.Threading;
using Microsoft.WindowsCE.Forms;

namespace Watchdog
{
    public class WatchdogReceiver : MessageWindow
    {
        private const Int32 m_csdwWindowsMessageFirstUser = 0x00000400;

        protected override void WndProc(ref Message stMessage)
        {
            String strMessage;
            switch (stMessage.Msg - m_csdwWindowsMessageFirstUser)
            {
                case 0: strMessage = "retrigger"; break;
                case 1: strMessage = "force"; break;
                case 2: strMessage = "reboot"; break;
                default: strMessage = "message 0x" + stMessage.Msg.ToString("X"); break;
            }
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + strMessage);
        }

        public static void Main(string[] astrArguments)
        {
            WatchdogReceiver clReceiver = new WatchdogReceiver();
            Console.WriteLine(clReceiver.Hwnd.ToInt32());
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

// Stand-in for Microsoft.WindowsCE.Forms.Message and MessageWindow of the .NET Compact Framework.
// A window handle here is the UDP port on 127.0.0.1 of its owner: the owner of a handle
// (a MessageWindow or the watchdog receiver) gets a datagram (hwnd, msg, wParam, lParam as four
// 32-bit integers); a MessageWindow hands each one to its WndProc.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        public IntPtr HWnd;
        public Int32 Msg;
        public IntPtr WParam;
        public IntPtr LParam;
        public IntPtr Result;

        public static Message Create(IntPtr hWnd, Int32 msg, IntPtr wparam, IntPtr lparam)
        {
            Message stMessage = new Message();
            stMessage.HWnd = hWnd;
            stMessage.Msg = msg;
            stMessage.WParam = wparam;
            stMessage.LParam = lparam;
            return stMessage;
        }
    }

    public class MessageWindow : IDisposable
    {
        private UdpClient m_clSocket;

        public MessageWindow()
        {
            m_clSocket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            Thread clThread = new Thread(Receive);
            clThread.IsBackground = true;
            clThread.Start();
        }

        public IntPtr Hwnd
        {
            get { return new IntPtr(((IPEndPoint)m_clSocket.Client.LocalEndPoint).Port); }
        }

        protected virtual void WndProc(ref Message m)
        {
        }

        private void Receive()
        {
            try
            {
                while (true)
                {
                    IPEndPoint clSender = null;
                    Byte[] abData = m_clSocket.Receive(ref clSender);
                    Message stMessage = Message.Create(Hwnd, BitConverter.ToInt32(abData, 4),
                        new IntPtr(BitConverter.ToInt32(abData, 8)), new IntPtr(BitConverter.ToInt32(abData, 12)));
                    WndProc(ref stMessage);
                }
            }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
        }

        public static void PostMessage(ref Message message)
        {
            Byte[] abData = new Byte[16];
            BitConverter.GetBytes(message.HWnd.ToInt32()).CopyTo(abData, 0);
            BitConverter.GetBytes(message.Msg).CopyTo(abData, 4);
            BitConverter.GetBytes(message.WParam.ToInt32()).CopyTo(abData, 8);
            BitConverter.GetBytes(message.LParam.ToInt32()).CopyTo(abData, 12);
            using (UdpClient clSocket = new UdpClient())
            {
                clSocket.Send(abData, abData.Length, new IPEndPoint(IPAddress.Loopback, message.HWnd.ToInt32()));
            }
        }

        public void Dispose()
        {
            m_clSocket.Close();
        }
    }
}

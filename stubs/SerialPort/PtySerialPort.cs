using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace SerialPortStandIn
{
  /// <summary>
  /// Stand-in for System.IO.Ports.SerialPort (the members the device code calls) on a serial device
  /// or pseudo-terminal of this machine (e.g. one end of a socat pty pair, set raw by socat).
  /// Mono's SerialPort fails to open a pseudo-terminal (modem signals) and never raises DataReceived;
  /// this one opens the device by name, reads it on a thread of its own and raises DataReceived on
  /// the thread pool as .NET does. Baud rate, parity and buffer sizes are kept but mean nothing on a pty.
  /// </summary>
  public class PtySerialPort : IDisposable
  {
    private const int O_RDWR = 0x0002;
    private const int O_NOCTTY = 0x0100;
    private const short POLLIN = 0x0001;

    [StructLayout(LayoutKind.Sequential)]
    private struct PollFd
    {
      public int fd;
      public short events;
      public short revents;
    }

    [DllImport("libc", SetLastError = true)]
    private static extern int open(string strPath, int sdwFlags);
    [DllImport("libc", SetLastError = true)]
    private static extern int close(int sdwFd);
    [DllImport("libc", SetLastError = true)]
    private static extern IntPtr read(int sdwFd, byte[] abBuffer, IntPtr sdwCount);
    [DllImport("libc", SetLastError = true)]
    private static extern IntPtr write(int sdwFd, byte[] abBuffer, IntPtr sdwCount);
    [DllImport("libc", SetLastError = true)]
    private static extern int poll([In, Out] PollFd[] astFds, uint dwCount, int sdwTimeout);

    private int m_sdwFd = -1;
    private Thread m_clReader;
    private Thread m_clEvents;
    private volatile bool m_boStop;
    private bool m_boNewData;
    private readonly Queue<byte> m_clReceived = new Queue<byte>();

    public event SerialDataReceivedEventHandler DataReceived;
    public event SerialErrorReceivedEventHandler ErrorReceived;

    public string PortName { get; set; }
    public int BaudRate { get; set; }
    public Parity Parity { get; set; }
    public int DataBits { get; set; }
    public StopBits StopBits { get; set; }
    public int ReadBufferSize { get; set; }
    public int WriteBufferSize { get; set; }
    public int ReadTimeout { get; set; }
    public int ReceivedBytesThreshold { get; set; }

    public PtySerialPort() : this("COM1", 9600, Parity.None, 8, StopBits.One)
    {
    }

    public PtySerialPort(string strPortName, int sdwBaudRate, Parity enParity, int sdwDataBits, StopBits enStopBits)
    {
      PortName = strPortName;
      BaudRate = sdwBaudRate;
      Parity = enParity;
      DataBits = sdwDataBits;
      StopBits = enStopBits;
      ReadBufferSize = 4096;
      WriteBufferSize = 2048;
      ReadTimeout = SerialPort.InfiniteTimeout;
      ReceivedBytesThreshold = 1;
    }

    public bool IsOpen
    {
      get { return m_sdwFd >= 0; }
    }

    public int BytesToRead
    {
      get { lock (m_clReceived) return m_clReceived.Count; }
    }

    /// <summary>
    /// Writes go straight to the device, so nothing is ever left to write.
    /// </summary>
    public int BytesToWrite
    {
      get { return 0; }
    }

    public void Open()
    {
      if (IsOpen)
        throw new InvalidOperationException("The port is already open.");
      int sdwFd = open(PortName, O_RDWR | O_NOCTTY);
      if (sdwFd < 0)
        throw new IOException("Opening " + PortName + " failed; errno " + Marshal.GetLastWin32Error());
      m_sdwFd = sdwFd;
      m_boStop = false;
      m_clReader = new Thread(ReadLoop);
      m_clReader.IsBackground = true;
      m_clReader.Name = "SerialPort " + PortName;
      m_clReader.Start();
      m_clEvents = new Thread(EventLoop);
      m_clEvents.IsBackground = true;
      m_clEvents.Start();
    }

    public void Close()
    {
      if (!IsOpen)
        return;
      m_boStop = true;
      if (m_clReader != null && m_clReader != Thread.CurrentThread)
        m_clReader.Join();
      m_clReader = null;
      if (m_clEvents != null && m_clEvents != Thread.CurrentThread)
        m_clEvents.Join();
      m_clEvents = null;
      close(m_sdwFd);
      m_sdwFd = -1;
      DiscardInBuffer();
    }

    public void Dispose()
    {
      Close();
    }

    public void DiscardInBuffer()
    {
      lock (m_clReceived) m_clReceived.Clear();
    }

    public void DiscardOutBuffer()
    {
    }

    public int ReadByte()
    {
      byte[] abByte = new byte[1];
      Read(abByte, 0, 1);
      return abByte[0];
    }

    /// <summary>
    /// Waits up to ReadTimeout for at least one byte, then returns what is there (up to sdwCount).
    /// </summary>
    public int Read(byte[] abBuffer, int sdwOffset, int sdwCount)
    {
      lock (m_clReceived)
      {
        while (m_clReceived.Count == 0)
        {
          if (!IsOpen)
            throw new InvalidOperationException("The port is closed.");
          if (!Monitor.Wait(m_clReceived, ReadTimeout))
            throw new TimeoutException("The operation has timed out.");
        }
        int sdwRead = 0;
        while (sdwRead < sdwCount && m_clReceived.Count > 0)
          abBuffer[sdwOffset + sdwRead++] = m_clReceived.Dequeue();
        return sdwRead;
      }
    }

    public void Write(byte[] abBuffer, int sdwOffset, int sdwCount)
    {
      if (!IsOpen)
        throw new InvalidOperationException("The port is closed.");
      byte[] abPart = new byte[sdwCount];
      Array.Copy(abBuffer, sdwOffset, abPart, 0, sdwCount);
      int sdwDone = 0;
      while (sdwDone < sdwCount)
      {
        byte[] abRest = new byte[sdwCount - sdwDone];
        Array.Copy(abPart, sdwDone, abRest, 0, abRest.Length);
        long sqwWritten = (long)write(m_sdwFd, abRest, (IntPtr)abRest.Length);
        if (sqwWritten < 0)
          throw new IOException("Writing to " + PortName + " failed; errno " + Marshal.GetLastWin32Error());
        sdwDone += (int)sqwWritten;
      }
    }

    private void ReadLoop()
    {
      PollFd[] astFds = new PollFd[1];
      byte[] abBuffer = new byte[256];
      while (!m_boStop)
      {
        astFds[0].fd = m_sdwFd;
        astFds[0].events = POLLIN;
        astFds[0].revents = 0;
        if (poll(astFds, 1, 20) <= 0 || (astFds[0].revents & POLLIN) == 0)
        {
          // The other end closed (POLLHUP without data): wait instead of spinning.
          if (astFds[0].revents != 0)
            Thread.Sleep(20);
          continue;
        }
        long sqwRead = (long)read(m_sdwFd, abBuffer, (IntPtr)abBuffer.Length);
        if (sqwRead <= 0)
          continue;
        lock (m_clReceived)
        {
          for (int i = 0; i < sqwRead; i++)
            m_clReceived.Enqueue(abBuffer[i]);
          m_boNewData = true;
          Monitor.PulseAll(m_clReceived);
        }
      }
    }

    /// <summary>
    /// Raises DataReceived on the thread pool for data that came since the last one, one at a time, so
    /// that two handlers do not read the same bytes; a handler still running after a second (e.g. one
    /// waiting for an answer itself) no longer holds back the next.
    /// </summary>
    private void EventLoop()
    {
      while (!m_boStop)
      {
        lock (m_clReceived)
        {
          if (!m_boNewData || m_clReceived.Count < ReceivedBytesThreshold)
          {
            Monitor.Wait(m_clReceived, 20);
            continue;
          }
          m_boNewData = false;
        }
        SerialDataReceivedEventHandler clHandler = DataReceived;
        if (clHandler == null)
          continue;
        ManualResetEvent clDone = new ManualResetEvent(false);
        ThreadPool.QueueUserWorkItem(delegate
        {
          try
          {
            clHandler(this, clCharsEventArgs);
          }
          finally
          {
            clDone.Set();
          }
        });
        clDone.WaitOne(1000);
      }
    }

    /// <summary>
    /// SerialDataReceivedEventArgs has no public constructor; the framework's own is used.
    /// </summary>
    private static readonly SerialDataReceivedEventArgs clCharsEventArgs = (SerialDataReceivedEventArgs)typeof(SerialDataReceivedEventArgs)
      .GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(SerialData) }, null)
      .Invoke(new object[] { SerialData.Chars });
  }
}

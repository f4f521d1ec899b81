using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using SerialPortStandIn;

namespace BcuStandIn
{
  /// <summary>
  /// Stand-in for the bus coupler (BCU) that the panel reaches on COM3 (115200 Bd), speaking the frame
  /// protocol of 002_BcuInterfacing: a header byte (bit 7 even parity, bits 6-5 tag 01, bits 4-0 length
  /// of service octet plus data), the service octet and the data; a lone 0xA0 is a reset.
  /// It keeps object values and a small memory (BCU version at 0xB6E9, address table with the physical
  /// address), confirms requests, answers reads, toggles learn mode and reports faults as the BCU's
  /// error report indications.
  /// Start: mono BcuStandIn.exe &lt;device&gt; [--version 0xNN] [--address area.line.device] [--gpio FILE]
  /// (&lt;device&gt;: the BCU end of a pty pair, e.g. socat pty,raw,echo=0,link=COM3 pty,raw,echo=0,link=COM3.bcu;
  /// FILE: the record of the panel's GPIO lines that the MNCFHWLib stand-in writes where MNCFHWLIB_RECORD names it:
  /// the BCU's reset line is GPIO 52, its TCK line GPIO 48; when reset is released without TCK pulses in between,
  /// the BCU restarts its application and sends the reset indication, with pulses it stays in its loader).
  /// Lines on stdin play the bus side:
  ///   update N HEX   an object changed on the bus: keep and indicate it (0x80)
  ///   set N HEX      preset an object value without indication
  ///   reset          reset the BCU: reset indication (0xA0)
  ///   learn          press the learn button: toggle learn mode and indicate it (0x81)
  ///   error C [HEX]  send an error report indication (0x82) with code C
  ///   raw HEX        send these bytes as they are (faulty frames)
  ///   mute / unmute  stop / resume answering requests
  ///   quit
  /// Each frame received and sent is written to stdout ("rx HEX", "tx HEX"), values sent on the bus as
  /// "bus N HEX", "ready" once the device is open and "done LINE" after each command. Numbers are decimal or 0x-hex, HEX is bytes like 0A1B.
  /// </summary>
  internal static class Program
  {
    // Services (002 Service.cs).
    private const byte ReadMemoryRequest = 0x10;
    private const byte GetObjectValueRequest = 0x20;
    private const byte ReadObjectValueRequest = 0x22;
    private const byte SetObjectValueRequest = 0x24;
    private const byte WriteObjectValueRequest = 0x26;
    private const byte GetTableReferenceRequest = 0x28;
    private const byte ToggleLearnModeRequest = 0x2a;
    private const byte ObjectValueUpdateIndication = 0x80;
    private const byte LearnModeChangeIndication = 0x81;
    private const byte ErrorReportIndication = 0x82;
    private const byte ResetFrame = 0xa0;

    // Error report codes (002 ErrorReportCodes.cs).
    private const byte ServiceInvalid = 0x10;
    private const byte FrameLengthIncompatible = 0x13;
    private const byte FrameHeaderInvalid = 0x14;
    private const byte ByteReceptionTimeout = 0x15;
    private const byte ReadMemoryOverflow = 0x61;
    private const byte ObjectSizeMismatch = 0x62;
    private const byte TableInvalid = 0x63;
    private const byte KnxAlGetValue = 0x70;
    private const byte KnxAlRequestValueRead = 0x74;

    private const ushort cwVersionAddress = 0xB6E9;
    private const ushort cwAddressTableAddress = 0x0116;
    private const byte cbAddressTable = 0x01;
    private const int cdwByteTimeout = 50;

    private static PtySerialPort s_clPort;
    private static readonly object s_clLock = new object();
    private static readonly Dictionary<byte, byte[]> s_clObjects = new Dictionary<byte, byte[]>();
    private static readonly Dictionary<ushort, byte> s_clMemory = new Dictionary<ushort, byte>();
    private static bool s_boLearnMode;
    private static volatile bool s_boMute;
    private static string s_strGpioRecord;
    private const string cstrResetLine = "52";
    private const string cstrTckLine = "48";

    private static int Main(string[] astrArgs)
    {
      if (astrArgs.Length < 1)
      {
        Console.Error.WriteLine("usage: BcuStandIn.exe <device> [--version 0xNN] [--address area.line.device]");
        return 2;
      }
      byte bVersion = 0x01;
      ushort wPhysicalAddress = 0xFFFF; // 15.15.255, the address of a device not yet programmed.
      for (int i = 1; i + 1 < astrArgs.Length; i += 2)
      {
        if (astrArgs[i] == "--version")
          bVersion = (byte)ParseNumber(astrArgs[i + 1]);
        else if (astrArgs[i] == "--gpio")
          s_strGpioRecord = astrArgs[i + 1];
        else if (astrArgs[i] == "--address")
        {
          string[] astrParts = astrArgs[i + 1].Split('.');
          wPhysicalAddress = (ushort)((int.Parse(astrParts[0]) << 12) | (int.Parse(astrParts[1]) << 8) | int.Parse(astrParts[2]));
        }
      }
      s_clMemory[cwVersionAddress] = bVersion;
      s_clMemory[cwAddressTableAddress] = 1;
      s_clMemory[(ushort)(cwAddressTableAddress + 1)] = (byte)(wPhysicalAddress >> 8);
      s_clMemory[(ushort)(cwAddressTableAddress + 2)] = (byte)wPhysicalAddress;

      s_clPort = new PtySerialPort(astrArgs[0], 115200, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
      s_clPort.ReadTimeout = cdwByteTimeout;
      s_clPort.Open();
      Thread clReceiver = new Thread(ReceiveLoop);
      clReceiver.IsBackground = true;
      clReceiver.Start();
      if (s_strGpioRecord != null)
        new Thread(WatchResetLine) { IsBackground = true }.Start();
      Log("ready");

      string strLine;
      while ((strLine = Console.ReadLine()) != null)
      {
        try
        {
          if (!Command(strLine.Trim()))
            break;
          Log("done " + strLine.Trim());
        }
        catch (Exception clException)
        {
          Log("command failed: " + clException.Message);
        }
      }
      s_clPort.Close();
      return 0;
    }

    private static bool Command(string strLine)
    {
      string[] astrWords = strLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      if (astrWords.Length == 0)
        return true;
      lock (s_clLock)
      {
        switch (astrWords[0])
        {
          case "update":
            byte bObject = (byte)ParseNumber(astrWords[1]);
            s_clObjects[bObject] = ParseHex(astrWords[2]);
            Send(new byte[] { ObjectValueUpdateIndication, bObject }.Concat(s_clObjects[bObject]).ToArray());
            break;
          case "set":
            s_clObjects[(byte)ParseNumber(astrWords[1])] = ParseHex(astrWords[2]);
            break;
          case "reset":
            Reset();
            break;
          case "learn":
            ToggleLearnMode();
            break;
          case "error":
            Send(new byte[] { ErrorReportIndication, (byte)ParseNumber(astrWords[1]) }.Concat(astrWords.Length > 2 ? ParseHex(astrWords[2]) : new byte[0]).ToArray());
            break;
          case "raw":
            byte[] abRaw = ParseHex(astrWords[1]);
            Log("tx " + Hex(abRaw));
            s_clPort.Write(abRaw, 0, abRaw.Length);
            break;
          case "mute":
            s_boMute = true;
            break;
          case "unmute":
            s_boMute = false;
            break;
          case "quit":
            return false;
          default:
            Log("unknown command: " + astrWords[0]);
            break;
        }
      }
      return true;
    }

    /// <summary>
    /// Reads frames byte by byte; a frame whose bytes stop coming for 50 ms is dropped with an error report.
    /// </summary>
    private static void ReceiveLoop()
    {
      while (s_clPort.IsOpen)
      {
        int sdwHeader;
        try
        {
          sdwHeader = s_clPort.ReadByte();
        }
        catch (TimeoutException)
        {
          continue;
        }
        catch (InvalidOperationException)
        {
          return;
        }
        byte bHeader = (byte)sdwHeader;
        if ((bHeader & 0x60) != 0x20 || bParity(bHeader) != 0)
        {
          Log("rx " + Hex(new byte[] { bHeader }) + " (header invalid)");
          Answer(new byte[] { ErrorReportIndication, FrameHeaderInvalid, bHeader });
          continue;
        }
        byte[] abFrame = new byte[1 + (bHeader & 0x1F)];
        abFrame[0] = bHeader;
        int sdwReceived = 1;
        try
        {
          while (sdwReceived < abFrame.Length)
            sdwReceived += s_clPort.Read(abFrame, sdwReceived, abFrame.Length - sdwReceived);
        }
        catch (TimeoutException)
        {
          Log("rx " + Hex(abFrame.Take(sdwReceived).ToArray()) + " (byte reception timeout)");
          Answer(new byte[] { ErrorReportIndication, ByteReceptionTimeout });
          continue;
        }
        Log("rx " + Hex(abFrame));
        if (!s_boMute)
        {
          lock (s_clLock)
            Process(abFrame);
        }
      }
    }

    private static void Process(byte[] abFrame)
    {
      if (abFrame.Length == 1)
      {
        Reset();
        return;
      }
      byte bService = abFrame[1];
      byte[] abData = abFrame.Skip(2).ToArray();
      switch (bService)
      {
        case ReadMemoryRequest:
          if (abData.Length != 3)
            break;
          ushort wAddress = (ushort)(abData[0] | (abData[1] << 8));
          if (abData[2] > 30)
          {
            Send(new byte[] { ErrorReportIndication, ReadMemoryOverflow, abData[2] });
            return;
          }
          byte[] abMemory = new byte[abData[2]];
          for (int i = 0; i < abMemory.Length; i++)
          {
            byte bValue;
            abMemory[i] = s_clMemory.TryGetValue((ushort)(wAddress + i), out bValue) ? bValue : (byte)0xFF;
          }
          Confirm(bService, abMemory);
          return;
        case GetObjectValueRequest:
          if (abData.Length != 1)
            break;
          if (!s_clObjects.ContainsKey(abData[0]))
          {
            Send(new byte[] { ErrorReportIndication, KnxAlGetValue, abData[0] });
            return;
          }
          Confirm(bService, s_clObjects[abData[0]]);
          return;
        case ReadObjectValueRequest:
          if (abData.Length != 1)
            break;
          if (!s_clObjects.ContainsKey(abData[0]))
          {
            Send(new byte[] { ErrorReportIndication, KnxAlRequestValueRead, abData[0] });
            return;
          }
          Confirm(bService, new byte[0]);
          // The bus answers the read: the response updates the object.
          Send(new byte[] { ObjectValueUpdateIndication, abData[0] }.Concat(s_clObjects[abData[0]]).ToArray());
          return;
        case SetObjectValueRequest:
        case WriteObjectValueRequest:
          if (abData.Length < 2)
            break;
          byte[] abValue = abData.Skip(1).ToArray();
          byte[] abOld;
          if (s_clObjects.TryGetValue(abData[0], out abOld) && abOld.Length != abValue.Length)
          {
            Send(new byte[] { ErrorReportIndication, ObjectSizeMismatch, abData[0] });
            return;
          }
          s_clObjects[abData[0]] = abValue;
          if (bService == WriteObjectValueRequest)
            Log("bus " + abData[0] + " " + Hex(abValue));
          Confirm(bService, new byte[0]);
          return;
        case GetTableReferenceRequest:
          if (abData.Length != 1)
            break;
          if (abData[0] != cbAddressTable)
          {
            Send(new byte[] { ErrorReportIndication, TableInvalid, abData[0] });
            return;
          }
          Confirm(bService, new byte[] { (byte)(cwAddressTableAddress >> 8), (byte)(cwAddressTableAddress & 0xFF) });
          return;
        case ToggleLearnModeRequest:
          if (abData.Length != 0)
            break;
          Confirm(bService, new byte[0]);
          ToggleLearnMode();
          return;
        default:
          Send(new byte[] { ErrorReportIndication, ServiceInvalid, bService });
          return;
      }
      Send(new byte[] { ErrorReportIndication, FrameLengthIncompatible });
    }

    /// <summary>
    /// Follows the GPIO record: reset held low ("52:O0"), then released ("52:I.." or "52:O1"): the reset indication,
    /// unless TCK was pulsed meanwhile (the loader is entered).
    /// </summary>
    private static void WatchResetLine()
    {
      long qwPosition = 0;
      bool boInReset = false;
      bool boLoader = false;
      while (true)
      {
        Thread.Sleep(10);
        if (!System.IO.File.Exists(s_strGpioRecord))
          continue;
        string strNew;
        using (System.IO.FileStream clStream = new System.IO.FileStream(s_strGpioRecord, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
        {
          clStream.Position = qwPosition;
          strNew = new System.IO.StreamReader(clStream).ReadToEnd();
        }
        int sdwEnd = strNew.LastIndexOf('\n') + 1;
        qwPosition += System.Text.Encoding.ASCII.GetByteCount(strNew.Substring(0, sdwEnd));
        foreach (string strLine in strNew.Substring(0, sdwEnd).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
          string[] astrParts = strLine.Split(':');
          if (astrParts[0] == cstrResetLine && astrParts[1] == "O0")
          {
            boInReset = true;
            boLoader = false;
          }
          else if (astrParts[0] == cstrTckLine && boInReset)
            boLoader = true;
          else if (astrParts[0] == cstrResetLine && boInReset)
          {
            boInReset = false;
            Log("reset line released" + (boLoader ? " (loader)" : ""));
            if (!boLoader)
              lock (s_clLock)
                Reset();
          }
        }
      }
    }

    private static void Reset()
    {
      Log("tx A0");
      s_clPort.Write(new byte[] { ResetFrame }, 0, 1);
    }

    private static void ToggleLearnMode()
    {
      s_boLearnMode = !s_boLearnMode;
      Send(new byte[] { LearnModeChangeIndication, (byte)(s_boLearnMode ? 1 : 0) });
    }

    private static void Confirm(byte bService, byte[] abData)
    {
      Send(new byte[] { (byte)(bService + 1) }.Concat(abData).ToArray());
    }

    private static void Answer(byte[] abTelegram)
    {
      lock (s_clLock)
        Send(abTelegram);
    }

    /// <summary>
    /// Sends service octet and data behind a header with their length and even parity.
    /// </summary>
    private static void Send(byte[] abTelegram)
    {
      byte bHeader = (byte)(0x20 | (abTelegram.Length & 0x1F));
      bHeader |= (byte)(bParity(bHeader) << 7);
      byte[] abFrame = new byte[] { bHeader }.Concat(abTelegram).ToArray();
      Log("tx " + Hex(abFrame));
      s_clPort.Write(abFrame, 0, abFrame.Length);
    }

    private static int bParity(byte bValue)
    {
      int sdwBits = 0;
      for (int i = 0; i < 8; i++)
        sdwBits += (bValue >> i) & 1;
      return sdwBits & 1;
    }

    private static void Log(string strLine)
    {
      lock (Console.Out)
      {
        Console.Out.WriteLine(strLine);
        Console.Out.Flush();
      }
    }

    private static string Hex(byte[] abData)
    {
      return string.Concat(abData.Select(b => b.ToString("X2")));
    }

    private static byte[] ParseHex(string strHex)
    {
      byte[] abData = new byte[strHex.Length / 2];
      for (int i = 0; i < abData.Length; i++)
        abData[i] = byte.Parse(strHex.Substring(2 * i, 2), NumberStyles.HexNumber);
      return abData;
    }

    private static int ParseNumber(string strNumber)
    {
      return strNumber.StartsWith("0x") ? int.Parse(strNumber.Substring(2), NumberStyles.HexNumber) : int.Parse(strNumber);
    }
  }
}

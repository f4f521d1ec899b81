// Stand-in for the browser process of the device (MNBrowser.exe), which BrowserInterfacing (003) drives over TCP.
// It listens on 127.0.0.1 (port from the first argument, default 100), reads one command per line
// "<window>;<command>;<parameters>", keeps the windows it is told to create (position, visibility, page history)
// and answers every command with one line "<window>;<command>;OK[;<current URL>]" or "<window>;<command>;ERROR;<reason>".
// It renders nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace MNBrowser
{
  /// <summary>
  /// One browser window of the stand-in.
  /// </summary>
  internal class BrowserWindow
  {
    public bool boVisible;
    public string strPosition = "0;0;0;0";
    public List<string> clHistory = new List<string>();
    public int sdwHistoryIndex = -1;

    public string strCurrentUrl
    {
      get { return (sdwHistoryIndex >= 0) ? clHistory[sdwHistoryIndex] : String.Empty; }
    }
  }

  public class BrowserHost
  {
    /// <summary>
    /// The page a window shows after GoHome.
    /// </summary>
    public const string cstrHomePage = "about:home";

    // the browser's own window 0 stands from its start (the device program moves and shows it without creating it)
    private Dictionary<byte, BrowserWindow> m_clWindows = new Dictionary<byte, BrowserWindow> { { 0, new BrowserWindow() } };

    public static int Main(string[] astrArgs)
    {
      int sdwPort = (astrArgs.Length > 0) ? int.Parse(astrArgs[0]) : 100;
      TcpListener clListener = new TcpListener(IPAddress.Loopback, sdwPort);
      clListener.Start();
      Console.WriteLine("listening on " + sdwPort);
      BrowserHost clHost = new BrowserHost();
      bool boShutdown = false;
      while (!boShutdown)
      {
        using (TcpClient clClient = clListener.AcceptTcpClient())
        {
          boShutdown = clHost.Serve(clClient.GetStream());
        }
      }
      clListener.Stop();
      return 0;
    }

    /// <summary>
    /// Serves one connection until it closes; returns true when the browser was told to shut down.
    /// </summary>
    public bool Serve(Stream clStream)
    {
      StreamReader clReader = new StreamReader(clStream, Encoding.UTF8);
      StreamWriter clWriter = new StreamWriter(clStream, new UTF8Encoding(false));
      clWriter.NewLine = "\r\n";
      clWriter.AutoFlush = true;
      bool boShutdown = false;
      string strLine;
      while ((strLine = clReader.ReadLine()) != null)
      {
        string strResponse = Execute(strLine, ref boShutdown);
        Console.WriteLine(strLine + " -> " + strResponse);
        clWriter.WriteLine(strResponse);
      }
      return boShutdown;
    }

    /// <summary>
    /// Carries out one command line and returns the response line.
    /// </summary>
    private string Execute(string strLine, ref bool boShutdown)
    {
      string[] astrFields = strLine.Split(new char[] { ';' }, 3);
      if (astrFields.Length < 3)
      {
        return strLine + ";ERROR;malformed command";
      }
      string strPrefix = astrFields[0] + ";" + astrFields[1] + ";";
      byte bWindowId;
      byte bCommand;
      if (!byte.TryParse(astrFields[0], out bWindowId) || !byte.TryParse(astrFields[1], out bCommand))
      {
        return strPrefix + "ERROR;malformed command";
      }
      string strParameter = astrFields[2];
      BrowserWindow clWindow;
      m_clWindows.TryGetValue(bWindowId, out clWindow);

      switch (bCommand)
      {
        case 15: // Create
          m_clWindows[bWindowId] = new BrowserWindow();
          return strPrefix + "OK";
        case 11: // ExecuteProcess
          return strPrefix + "OK";
        case 12: // NextWindow
        case 13: // PreviousWindow
          return strPrefix + "OK";
        case 14: // Shutdown
          boShutdown = true;
          return strPrefix + "OK";
      }

      if (clWindow == null)
      {
        return strPrefix + "ERROR;no window " + bWindowId;
      }
      switch (bCommand)
      {
        case 1: // Show
          clWindow.boVisible = true;
          return strPrefix + "OK";
        case 2: // Hide
          clWindow.boVisible = false;
          return strPrefix + "OK";
        case 3: // MoveWindow: top;left;bottom;right
          if (strParameter.Split(';').Length != 4)
          {
            return strPrefix + "ERROR;bad position";
          }
          clWindow.strPosition = strParameter;
          return strPrefix + "OK;" + strParameter;
        case 4: // NavigateTo
          Visit(clWindow, strParameter);
          break;
        case 5: // Back
          if (clWindow.sdwHistoryIndex > 0)
          {
            clWindow.sdwHistoryIndex--;
          }
          break;
        case 6: // Forward
          if (clWindow.sdwHistoryIndex < clWindow.clHistory.Count - 1)
          {
            clWindow.sdwHistoryIndex++;
          }
          break;
        case 7: // GoHome
          Visit(clWindow, cstrHomePage);
          break;
        case 8: // Refresh
          break;
        case 9: // Close
          m_clWindows.Remove(bWindowId);
          return strPrefix + "OK";
        default:
          return strPrefix + "ERROR;unknown command";
      }
      return strPrefix + "OK;" + clWindow.strCurrentUrl;
    }

    /// <summary>
    /// Goes to a new page; the pages after the current one are dropped from the history.
    /// </summary>
    private static void Visit(BrowserWindow clWindow, string strUrl)
    {
      clWindow.clHistory.RemoveRange(clWindow.sdwHistoryIndex + 1, clWindow.clHistory.Count - clWindow.sdwHistoryIndex - 1);
      clWindow.clHistory.Add(strUrl);
      clWindow.sdwHistoryIndex++;
    }
  }
}

/*
 * Starts MNBrowser.exe under mono on a free loopback port and talks to it through
 * BrowserInterface. Each command is followed by a poll for its text response. The response carries
 * the window id, a command code and OK or ERROR, then any echoed data. The process is killed in
 * Dispose if a test did not shut it down.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BrowserInterfacing;
using BrowserInterfacing.Exceptions;
using Xunit;

namespace Tests.Functions
{
  /// <summary>
  /// Drives the browser process stand-in (stubs/MNBrowser) through BrowserInterface as BrowserNavigation does:
  /// every command followed by a read of its response.
  /// </summary>
  public class BrowserInterfaceTests : IDisposable
  {
    private readonly Process m_clBrowser;
    private readonly int m_sdwPort;

    public BrowserInterfaceTests()
    {
      // Binding port 0 lets the system pick a free port. The listener is stopped again so the
      // browser process can bind that port.
      TcpListener clProbe = new TcpListener(IPAddress.Loopback, 0);
      clProbe.Start();
      m_sdwPort = ((IPEndPoint)clProbe.LocalEndpoint).Port;
      clProbe.Stop();
      string strExe = Path.Combine(Path.GetDirectoryName(typeof(BrowserInterfaceTests).Assembly.Location), "MNBrowser.exe");
      ProcessStartInfo clInfo = new ProcessStartInfo("mono", "\"" + strExe + "\" " + m_sdwPort);
      clInfo.UseShellExecute = false;
      clInfo.RedirectStandardOutput = true;
      m_clBrowser = Process.Start(clInfo);
      // Reading the first output line blocks until the process is listening, so Open does not race
      // its start.
      m_clBrowser.StandardOutput.ReadLine(); // "listening on <port>"
    }

    public void Dispose()
    {
      if (!m_clBrowser.HasExited)
      {
        m_clBrowser.Kill();
      }
      m_clBrowser.WaitForExit();
      m_clBrowser.Dispose();
    }

    /// <summary>
    /// Polls up to 50 times with 20 ms pauses, about one second in all. The first non-empty
    /// response is returned without trailing whitespace, or an empty string if nothing arrives.
    /// </summary>
    private static string Response(BrowserInterface clBrowser)
    {
      for (int i = 0; i < 50; i++)
      {
        string strResponse = clBrowser.strReceiveResponse();
        if (strResponse.Length > 0)
        {
          return strResponse.TrimEnd();
        }
        Thread.Sleep(20);
      }
      return String.Empty;
    }

    [Fact]
    public void WindowIsCreatedMovedNavigatedAndClosed()
    {
      BrowserInterface clBrowser = new BrowserInterface("localhost", m_sdwPort);
      clBrowser.Open();
      clBrowser.WindowCreate(3, Style.Caption | Style.Visible, Menus.ToolBar | Menus.StatusBar, true);
      Assert.Equal("3;15;OK", Response(clBrowser));
      clBrowser.WindowMove(3, 80, 22, 469, 778);
      Assert.Equal("3;3;OK;80;22;469;778", Response(clBrowser));
      clBrowser.Navigate(3, "http://127.0.0.1/a.html");
      Assert.Equal("3;4;OK;http://127.0.0.1/a.html", Response(clBrowser));
      clBrowser.WindowShow(3);
      Assert.Equal("3;1;OK", Response(clBrowser));
      clBrowser.Navigate(3, "http://127.0.0.1/b.html");
      Assert.Equal("3;4;OK;http://127.0.0.1/b.html", Response(clBrowser));
      clBrowser.Back(3);
      Assert.Equal("3;5;OK;http://127.0.0.1/a.html", Response(clBrowser));
      clBrowser.Forward(3);
      Assert.Equal("3;6;OK;http://127.0.0.1/b.html", Response(clBrowser));
      clBrowser.Refresh(3);
      Assert.Equal("3;8;OK;http://127.0.0.1/b.html", Response(clBrowser));
      clBrowser.Home(3);
      Assert.Equal("3;7;OK;about:home", Response(clBrowser));
      clBrowser.WindowHide(3);
      Assert.Equal("3;2;OK", Response(clBrowser));
      clBrowser.WindowClose(3);
      Assert.Equal("3;9;OK", Response(clBrowser));
      clBrowser.WindowShow(3);
      // After WindowClose, window 3 is gone, and showing it is answered with ERROR.
      Assert.Equal("3;1;ERROR;no window 3", Response(clBrowser));
      clBrowser.Shutdown();
      // Shutdown is answered on window 0, after which the process must end within 5 s.
      Assert.Equal("0;14;OK", Response(clBrowser));
      clBrowser.Close();
      Assert.True(m_clBrowser.WaitForExit(5000));
    }

    [Fact]
    public void InvalidUrlWindowIdAndClosedConnectionAreReported()
    {
      BrowserInterface clBrowser = new BrowserInterface("localhost", m_sdwPort);
      clBrowser.Open();
      Exception clInner;
      // A relative URL is rejected as a BrowserInterfaceException that wraps a
      // BrowserInterfaceUriFormatException.
      BrowserInterfaceException clException = Assert.Throws<BrowserInterfaceException>(() => clBrowser.Navigate(0, "page.html"));
      Assert.True(UserExceptions.UserException.boTryGetInnerException(clException, typeof(BrowserInterfaceUriFormatException), out clInner));
      Assert.Throws<BrowserInterfaceException>(() => clBrowser.WindowShow(BrowserInterface.cbWindowIdLast + 1));
      // An immediate empty read shows that neither rejected call brought an answer.
      Assert.Equal(String.Empty, clBrowser.strReceiveResponse());
      clBrowser.Close();
      // Once the connection is closed, every command throws.
      Assert.Throws<BrowserInterfaceException>(() => clBrowser.Back(0));
    }
  }
}

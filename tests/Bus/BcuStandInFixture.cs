using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests.Bus
{
  /// <summary>
  /// A BCU on a pseudo-terminal for tests: starts socat with a pty pair in a new temporary folder
  /// (links COM3 for the program, COM3.bcu for the device) and the BCU stand-in (stubs/Bcu) on the
  /// device end; Dispose stops both and deletes the folder.
  /// Open the program's side by PortName (e.g. new BcuInterface(bcu.PortName, 115200, dir, level)),
  /// play the bus side with Command ("update 5 01", "reset", "learn", "mute", "raw A2", ... see
  /// stubs/Bcu/BcuStandIn.cs) and check what the BCU got with WaitForLine ("rx HEX", "tx HEX", "bus N HEX").
  /// </summary>
  public sealed class BcuStandInFixture : IDisposable
  {
    private readonly Process m_clSocat;
    private readonly Process m_clStandIn;
    private readonly List<string> m_clLines = new List<string>();
    private int m_sdwSeen;

    public string Directory { get; private set; }
    public string PortName { get; private set; }

    /// <param name="strArguments">extra stand-in arguments, e.g. "--version 0x21 --address 1.2.3"</param>
    public BcuStandInFixture(string strArguments = "")
    {
      Directory = Path.Combine(Path.GetTempPath(), "bcu-" + Guid.NewGuid().ToString("N"));
      System.IO.Directory.CreateDirectory(Directory);
      PortName = Path.Combine(Directory, "COM3");
      string strDevice = PortName + ".bcu";
      m_clSocat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + PortName + " pty,raw,echo=0,link=" + strDevice) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
      for (int i = 0; i < 100 && !(File.Exists(PortName) && File.Exists(strDevice)); i++)
        Thread.Sleep(50);

      string strExe = Path.Combine(Path.GetDirectoryName(typeof(BcuStandInFixture).Assembly.Location), "BcuStandIn.exe");
      m_clStandIn = Process.Start(new ProcessStartInfo("mono", "\"" + strExe + "\" \"" + strDevice + "\" " + strArguments)
      {
        UseShellExecute = false,
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
      });
      m_clStandIn.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (m_clLines) { m_clLines.Add(e.Data); Monitor.PulseAll(m_clLines); } };
      m_clStandIn.BeginOutputReadLine();
      m_clStandIn.BeginErrorReadLine();
      if (WaitForLine(s => s == "ready", 10000) == null)
      {
        Dispose();
        throw new InvalidOperationException("BCU stand-in did not start.");
      }
    }

    /// <summary>
    /// Sends one command line to the stand-in (the bus side) and waits until it is carried out.
    /// </summary>
    public void Command(string strLine)
    {
      m_clStandIn.StandardInput.WriteLine(strLine);
      m_clStandIn.StandardInput.Flush();
      if (WaitForLine(s => s == "done " + strLine, 5000) == null)
        throw new TimeoutException("BCU stand-in did not carry out: " + strLine);
    }

    /// <summary>
    /// Waits for the next stand-in output line, after the last one matched, that fulfils clMatch; null on timeout.
    /// </summary>
    public string WaitForLine(Func<string, bool> clMatch, int sdwTimeoutMs = 3000)
    {
      DateTime stEnd = DateTime.UtcNow.AddMilliseconds(sdwTimeoutMs);
      lock (m_clLines)
      {
        while (true)
        {
          for (int i = m_sdwSeen; i < m_clLines.Count; i++)
          {
            if (clMatch(m_clLines[i]))
            {
              m_sdwSeen = i + 1;
              return m_clLines[i];
            }
          }
          TimeSpan stLeft = stEnd - DateTime.UtcNow;
          if (stLeft <= TimeSpan.Zero)
            return null;
          Monitor.Wait(m_clLines, stLeft);
        }
      }
    }

    public void Dispose()
    {
      foreach (Process clProcess in new Process[] { m_clStandIn, m_clSocat })
      {
        try
        {
          if (clProcess != null && !clProcess.HasExited)
          {
            clProcess.Kill();
            clProcess.WaitForExit(5000);
          }
        }
        catch (InvalidOperationException)
        {
        }
      }
      try
      {
        System.IO.Directory.Delete(Directory, true);
      }
      catch (IOException)
      {
      }
    }
  }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests.Programming
{
    /// <summary>
    /// A serial cable for tests: a pair of pseudo-terminals made by socat, reachable under two link names
    /// (one for the program's port, e.g. COM1, one for the device stand-in). Dispose ends the socat process.
    /// </summary>
    internal sealed class PseudoTerminalPair : IDisposable
    {
        private readonly Process m_clSocat;

        public string strProgramSide { get; private set; }
        public string strDeviceSide { get; private set; }

        public PseudoTerminalPair(string strProgramSide, string strDeviceSide)
        {
            this.strProgramSide = strProgramSide;
            this.strDeviceSide = strDeviceSide;
            ProcessStartInfo clStart = new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=\"" + strProgramSide + "\" pty,raw,echo=0,link=\"" + strDeviceSide + "\"");
            clStart.UseShellExecute = false;
            clStart.RedirectStandardError = true;
            m_clSocat = Process.Start(clStart);
            for (int i = 0; i < 100 && !(File.Exists(strProgramSide) && File.Exists(strDeviceSide)); i++)
            {
                Thread.Sleep(20);
            }
            if (!(File.Exists(strProgramSide) && File.Exists(strDeviceSide)))
            {
                Dispose();
                throw new IOException("socat did not create " + strProgramSide + " and " + strDeviceSide);
            }
        }

        public void Dispose()
        {
            try
            {
                if (!m_clSocat.HasExited)
                {
                    m_clSocat.Kill();
                }
                m_clSocat.WaitForExit(2000);
            }
            catch (InvalidOperationException)
            {
            }
            m_clSocat.Dispose();
        }
    }
}

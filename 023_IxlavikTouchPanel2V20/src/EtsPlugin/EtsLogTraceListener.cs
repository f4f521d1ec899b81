/*
 * Sends trace output to the ETS log through a COM log source. Write buffers text until a line
 * ends, and WriteLine joins that buffer with the new text, reads an optional severity prefix and
 * logs the message. If the log source cannot be created, messages are dropped and IsLogEnabled
 * reports false.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using EIBA.Interop.EtecFwk;

#pragma warning disable 1591

namespace Ixlavik.TouchPanel2V20.EtsPlugin
{
  /// <summary>
  /// Logs message into the ETS log.
  /// </summary>
  [ComVisible(false)]
  public class EtsLogTraceListener : TraceListener
  {
    private ILogSource m_clLogSource;

    private StringBuilder m_clCurrentLine;

    public EtsLogTraceListener()
    {
      try
      {
        // If this fails, the field stays null, and WriteLine and IsLogEnabled check for that
        // before they use it.
        m_clLogSource = new LogSourceClass();
        ((ILogSourceDisp)m_clLogSource).Source = "IxlavikTouchPanelV20";
      }
      catch (Exception)
      {
        // gracefully deal with absent log because of security restrictions
      }
      m_clCurrentLine = new StringBuilder();
    }

    public override void Write(string strMessage)
    {
      // Only one trailing newline is removed. The text before it is finished through WriteLine,
      // together with any buffered part.
      if (strMessage.EndsWith("\n"))
      {
        WriteLine(strMessage.Substring(0, strMessage.Length - 1));
      }
      else
      {
        m_clCurrentLine.Append(strMessage);
      }
    }

    public override void WriteLine(string strMessage)
    {
      string strLogMessage = null;

      // determine what to log
      if (m_clCurrentLine.Length > 0)
      {
        m_clCurrentLine.Append(strMessage);
        strLogMessage = m_clCurrentLine.ToString();
        // Setting the length to zero empties the buffer, so the next line starts fresh.
        m_clCurrentLine.Length = 0;
      }
      else
      {
        strLogMessage = strMessage;
      }

      LOGSEVERITY eSeverity = LOGSEVERITY.LOGSEVERITY_INFO;

      // Extract single character severity code 
      if (strLogMessage.Length >= 2 && strLogMessage[1] == '#')
      {
        switch (strLogMessage[0])
        {
          case 'E':
            eSeverity = LOGSEVERITY.LOGSEVERITY_ERROR;
            strLogMessage = strLogMessage.Substring(2);
            break;
          case '1':
            eSeverity = LOGSEVERITY.LOGSEVERITY_DEBUG1;
            strLogMessage = strLogMessage.Substring(2);
            break;
          case '2':
            eSeverity = LOGSEVERITY.LOGSEVERITY_DEBUG2;
            strLogMessage = strLogMessage.Substring(2);
            break;
          case 'W':
            eSeverity = LOGSEVERITY.LOGSEVERITY_WARNING;
            strLogMessage = strLogMessage.Substring(2);
            break;
          case 'I':
            eSeverity = LOGSEVERITY.LOGSEVERITY_INFO;
            strLogMessage = strLogMessage.Substring(2);
            break;
        }
      }

      // write message string
      if (m_clLogSource != null) 
        m_clLogSource.Log(eSeverity, strLogMessage);
    }

    protected override void Dispose(bool disposing)
    {
      if (m_clLogSource != null)
      {
        if (Marshal.IsComObject(m_clLogSource))
        {
          // The COM reference is released once and the field is cleared, so a second Dispose call
          // skips this step.
          Marshal.ReleaseComObject(m_clLogSource);
        }
        m_clLogSource = null;
      }

      base.Dispose(disposing);
    }

    public bool IsLogEnabled(LOGSEVERITY enSev)
    {
      return m_clLogSource != null && m_clLogSource.get_LogEnabled(enSev);
    }

  }
}

/*
 * Runs a presence simulator end to end against the BCU on a serial port, in a fixed order: the
 * configuration image is read, the BCU interface opened, then the simulator is built and
 * initialised. One recording day is recorded on a channel, read back as statistics through
 * BeginInvoke, backdated by a day and replayed, survives a restart and is cleared. Every simulator
 * made by clStart reports its mode indications and exceptions into the same event collection, so
 * strNext sees events from the restarted simulator as well as from the first one.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Xml;
using AsynchronousSupporting;
using BcuInterfacing;
using Configuration;
using FileHandling.Logging;
using Tests.Bus;
using Timing;
using Xunit;

namespace Tests.Functions
{
  /// <summary>
  /// PresenceSimulator as the device program joins it: Config read from an image, BcuInterface on the BCU
  /// stand-in; statistics fetched through AsynchronousSupport as the presence simulation page does.
  /// </summary>
  public class PresenceSimulatorTests : IDisposable
  {
    /// <summary>
    /// A fresh temporary folder per test instance; the simulator's files go under its Timing
    /// subfolder, and Dispose deletes the whole tree.
    /// </summary>
    private readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "presence-" + Guid.NewGuid().ToString("N"));
    private readonly BcuStandInFixture m_clBcu = new BcuStandInFixture();
    /// <summary>
    /// Handlers may be raised on other threads, so a blocking collection lets strNext wait for the
    /// next event.
    /// </summary>
    private readonly BlockingCollection<string> m_clEvents = new BlockingCollection<string>();
    private BcuInterface m_clBcuInterface;

    public void Dispose()
    {
      // The interface is only created inside the test, so it is still null if the test failed
      // before opening it.
      if (m_clBcuInterface != null)
      {
        m_clBcuInterface.Dispose();
      }
      m_clBcu.Dispose();
      Directory.Delete(m_strDirectory, true);
    }

    /// <summary>
    /// The handlers are attached before Init, so the mode indication that follows the start is not
    /// lost.
    /// </summary>
    private PresenceSimulator clStart(Config clConfig)
    {
      PresenceSimulator clSimulator = new PresenceSimulator(clConfig, m_clBcuInterface, Path.Combine(m_strDirectory, "Timing"), LogLevel.Verbose);
      clSimulator.OnRuntimeModeIndication += delegate(PresenceSimulator.Mode enMode) { m_clEvents.Add("mode " + enMode); };
      clSimulator.OnExceptionOccured += delegate(Exception clException) { m_clEvents.Add("exception " + clException); };
      clSimulator.Init();
      return clSimulator;
    }

    private string strNext()
    {
      string strEvent;
      // Waits up to five seconds; on timeout it returns "nothing", so an assertion shows a
      // readable mismatch instead of throwing.
      return m_clEvents.TryTake(out strEvent, 5000) ? strEvent : "nothing";
    }

    private string strBus(int sdwObject, int sdwTimeoutMs = 5000)
    {
      // The prefix ends in a space, so object 30 does not match a line for object 300; from "bus
      // 30 01" the last token "01" is returned.
      string strLine = m_clBcu.WaitForLine(s => s.StartsWith("bus " + sdwObject + " "), sdwTimeoutMs);
      return strLine == null ? "nothing" : strLine.Substring(strLine.LastIndexOf(' ') + 1);
    }

    private PresenceSimulator.Statistic[] aclStatistics(PresenceSimulator clSimulator)
    {
      // The success callback adds the returned array, or an empty one for null, and the error
      // callback adds the exception; the test thread blocks on the collection for either.
      BlockingCollection<object> clResult = new BlockingCollection<object>();
      clSimulator.BeginInvoke(new BeginInvokeDelegate(clSimulator.aclGetStatistics), null,
        delegate(object[] aclReturnData) { clResult.Add(aclReturnData ?? new object[0]); },
        delegate(Exception clException) { clResult.Add(clException); });
      object clData;
      Assert.True(clResult.TryTake(out clData, 5000));
      // An exception delivered by the error callback fails here with its own type, rather than as
      // a cast error below.
      Assert.IsNotType<AsynchronousSupporting.Exceptions.AsynchronousSupportException>(clData);
      return Array.ConvertAll((object[])clData, o => (PresenceSimulator.Statistic)o);
    }

    [Fact]
    public void RecordsPlaysKeepsItsModeAndClears()
    {
      // Not across midnight: the replay below takes yesterday's recording at today's time of day.
      while (DateTime.Now.TimeOfDay > new TimeSpan(23, 59, 30) || DateTime.Now.TimeOfDay < new TimeSpan(0, 0, 30))
      {
        // Polls once a second until the clock is outside the last and first thirty seconds of the
        // day.
        Thread.Sleep(1000);
      }
      // One-day recording; play/record on object 30, stop on 31; one 1-bit channel on object 40.
      string strConfig = FunctionImage.strWriteConfig(m_strDirectory,
        FunctionImage.abPresenceSimulation(0, 0, 30, FunctionImage.abPresenceChannel(0, 40)));
      Config clConfig = new Config(strConfig, Path.Combine(m_strDirectory, "Configuration"), LogLevel.Verbose);
      clConfig.Read();
      m_clBcuInterface = new BcuInterface(m_clBcu.PortName, 115200, Path.Combine(m_strDirectory, "BcuInterfacing"), LogLevel.Verbose);
      m_clBcuInterface.Open();
      PresenceSimulator clSimulator = clStart(clConfig);
      Assert.Equal("mode Stopped", strNext());

      // Entering recording sends 01 on the play/record object 30 before the mode indication
      // arrives.
      clSimulator.RuntimeModeChange(PresenceSimulator.Mode.Recording);
      Assert.Equal("01", strBus(30));
      Assert.Equal("mode Recording", strNext());
      // Two changes on the recorded object 40 give two switch times; object 41 is not a channel,
      // so it is not counted.
      m_clBcu.Command("update 40 01");
      m_clBcu.Command("update 40 00");
      m_clBcu.Command("update 41 01");
      // Gives the updates time to reach the simulator before recording stops.
      Thread.Sleep(500);
      clSimulator.RuntimeModeChange(PresenceSimulator.Mode.Stopped);
      // Stopping sends 00 on the stop object 31.
      Assert.Equal("00", strBus(31));
      Assert.Equal("mode Stopped", strNext());

      // A single statistic is expected, for today's weekday, holding the two switchings of object
      // 40.
      PresenceSimulator.Statistic[] aclRecorded = aclStatistics(clSimulator);
      Assert.Single(aclRecorded);
      Assert.Equal(DateTime.Now.DayOfWeek, aclRecorded[0].enWeekDay);
      Assert.Equal(2u, aclRecorded[0].dwNumberOfSwitchTimes);

      // As if recorded yesterday, a few seconds later in the day: played today at that time.
      string strRecording = Path.Combine(m_strDirectory, "Timing", "040_RecordingFile.xml");
      XmlDocument clDocument = new XmlDocument();
      clDocument.Load(strRecording);
      XmlNodeList clTimeStamps = clDocument.GetElementsByTagName("TimeStamp");
      for (int i = 0; i < clTimeStamps.Count; i++)
      {
        // Each time stamp becomes yesterday at now plus five seconds plus its index, so the
        // entries fall five and six seconds ahead in today's time of day and in their recorded
        // order.
        clTimeStamps[i].FirstChild.Value = DateTime.Now.AddDays(-1).AddSeconds(5 + i).ToString();
      }
      clDocument.Save(strRecording);
      clSimulator.RuntimeModeChange(PresenceSimulator.Mode.Playing);
      Assert.Equal("00", strBus(30));
      Assert.Equal("mode Playing", strNext());
      // The longer wait covers the five-second offset; the recorded 01 and then 00 are replayed on
      // object 40.
      Assert.Equal("01", strBus(40, 10000));
      Assert.Equal("00", strBus(40));

      // The mode is kept over a restart. The program makes one simulator; the first one here goes on (it
      // has no end), so its log is silenced, leaving the log file to the restarted one.
      FileLoggerTxt clFirstLog = (FileLoggerTxt)typeof(PresenceSimulator).GetField("m_clLogFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(clSimulator);
      // The private field names must match the simulator's and the logger's members, or GetField
      // returns null and the test throws.
      typeof(FileLoggerTxt).GetField("m_enLogLevel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(clFirstLog, LogLevel.Off);
      // A second simulator on the same configuration and folder reports Playing, read back from
      // what the first one kept.
      clStart(clConfig);
      Assert.Equal("mode Playing", strNext());

      // Clearing the recordings returns the mode to Stopped, deletes the recording file and leaves
      // no statistics.
      clSimulator.RecordingFilesClear();
      Assert.Equal("mode Stopped", strNext());
      Assert.False(File.Exists(strRecording));
      Assert.Empty(aclStatistics(clSimulator));
      // Nothing further, neither an indication nor an exception, arrives within five seconds.
      Assert.Equal("nothing", strNext());
    }
  }
}

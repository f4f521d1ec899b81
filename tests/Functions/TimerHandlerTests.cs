using System;
using System.IO;
using System.Threading;
using BcuInterfacing;
using Configuration;
using FileHandling.Logging;
using TableManagement;
using Tests.Bus;
using Timing;
using Xunit;

namespace Tests.Functions
{
  /// <summary>
  /// TimerHandler as the device program joins it: Config read from an image, BcuInterface on the BCU stand-in,
  /// TableManager (channel lock 262 -> 263) and the state machine.
  /// </summary>
  public class TimerHandlerTests : IDisposable
  {
    private readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "timer-" + Guid.NewGuid().ToString("N"));
    private readonly BcuStandInFixture m_clBcu = new BcuStandInFixture();
    private BcuInterface m_clBcuInterface;

    public void Dispose()
    {
      if (m_clBcuInterface != null)
      {
        m_clBcuInterface.Dispose();
      }
      m_clBcu.Dispose();
      Directory.Delete(m_strDirectory, true);
    }

    /// <summary>The next value the BCU sent on the bus for object 20, 21 or 22, as "N HEX", or "nothing".</summary>
    private string strBus(int sdwTimeoutMs = 5000)
    {
      string strLine = m_clBcu.WaitForLine(s => s.StartsWith("bus 2"), sdwTimeoutMs);
      return strLine == null ? "nothing" : strLine.Substring(4);
    }

    [Fact]
    public void SwitchTimesAreWrittenWhenDueRescheduledAndLockedChannelsKeepStill()
    {
      // Not across midnight: the switch times below are taken from today's time of day.
      while (DateTime.Now.TimeOfDay > new TimeSpan(23, 59, 45))
      {
        Thread.Sleep(1000);
      }
      DateTime stNow = DateTime.Now;
      // Channel 1 switches object 20 (a switch time in the past, 0, is not carried out; in 4 s, 1) and is locked
      // through internal object 263 (Off, then lock); channel 2 writes the 8-bit value 0x2A to object 21 in 4 s,
      // channel 3 calls scene 5 on object 22 (new scene concept: the low six bits of 0x45).
      string strConfig = FunctionImage.strWriteConfig(m_strDirectory, FunctionImage.abTimerModule(
        FunctionImage.abTimerChannel(0, 0, true, 2, 20, 263,
          FunctionImage.abSwitchTime(0, stNow.AddSeconds(-60), 0x7F), FunctionImage.abSwitchTime(1, stNow.AddSeconds(4), 0x7F)),
        FunctionImage.abTimerChannel(1, 0, false, 0, 21, FunctionImage.cwNone,
          FunctionImage.abSwitchTime(0x2A, stNow.AddSeconds(4), 0x7F)),
        FunctionImage.abTimerChannel(2, 0, false, 0, 22, FunctionImage.cwNone,
          FunctionImage.abSwitchTime(0x45, stNow.AddSeconds(4), 0x7F))));
      string strTables = FunctionImage.strWriteTables(strConfig, 8, new ushort[] { 262, 263 });
      Config clConfig = new Config(strConfig, Path.Combine(m_strDirectory, "Configuration"), LogLevel.Verbose);
      clConfig.Read();
      m_clBcuInterface = new BcuInterface(m_clBcu.PortName, 115200, Path.Combine(m_strDirectory, "BcuInterfacing"), LogLevel.Verbose);
      m_clBcuInterface.Open();
      TableManager clTableManager = new TableManager(strTables, Path.Combine(m_strDirectory, "TableManagement"), LogLevel.Verbose);
      VisualStateInterface.StateMachine clStateMachine = new VisualStateInterface.StateMachine(clConfig, m_clBcuInterface, clTableManager, Path.Combine(m_strDirectory, "VisualStateInterface"), LogLevel.Verbose);
      TimerHandler clTimerHandler = new TimerHandler(clConfig, m_clBcuInterface, clTableManager, clStateMachine, Path.Combine(m_strDirectory, "Timing"), LogLevel.Verbose);
      Exception clFailure = null;
      clTimerHandler.OnExceptionOccured += delegate(Exception clException) { clFailure = clException; };
      clTableManager.Init();
      clTimerHandler.Init();

      string[] astrDue = { strBus(), strBus(), strBus() };
      Array.Sort(astrDue, StringComparer.Ordinal);
      Assert.Equal(new string[] { "20 01", "21 2A", "22 05" }, astrDue);

      // An edit of channel 2's switch time, as the time switch page makes it (once the scheduler has gone on to
      // its next event).
      Thread.Sleep(500);
      TimerModule clTimerModule = (TimerModule)clConfig.clPages[1].clInteractionUnits[0];
      clTimerModule.aclChannels[1].aclSwitchTimes[0].stSwitchTime = DateTime.Now.AddSeconds(2);
      clTimerModule.aclChannels[1].aclSwitchTimes[0].abValue[0] = 0x2B;
      clTimerHandler.Reschedule();
      Assert.Equal("21 2B", strBus());

      // Locking channel 1 switches it off; its switch times then do nothing.
      clTableManager.WriteObjectValue(262, new byte[] { 1 });
      Assert.Equal("20 00", strBus());
      clTimerModule.aclChannels[0].aclSwitchTimes[1].stSwitchTime = DateTime.Now.AddSeconds(1);
      clTimerHandler.Reschedule();
      Assert.Equal("nothing", strBus(3000));
      Assert.Null(clFailure);
    }
  }
}

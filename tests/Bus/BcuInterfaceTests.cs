using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BcuInterfacing;
using BcuInterfacing.Exceptions;
using FileHandling.Logging;
using Xunit;

namespace Tests.Bus
{
  /// <summary>
  /// 002 BcuInterface against the BCU stand-in on a pty.
  /// </summary>
  public class BcuInterfaceTests : IDisposable
  {
    private BcuStandInFixture m_clBcu;
    private BcuInterface m_clInterface;
    private readonly List<Exception> m_clExceptions = new List<Exception>();

    /// <summary>
    /// Each test calls this once, since the fields keep only the latest fixture and interface for
    /// Dispose. The handler is attached before Open, so exceptions the interface reports from then
    /// on land in m_clExceptions.
    /// </summary>
    private BcuInterface clOpen(string strArguments = "")
    {
      m_clBcu = new BcuStandInFixture(strArguments);
      m_clInterface = new BcuInterface(m_clBcu.PortName, 115200, Path.Combine(m_clBcu.Directory, "log"), LogLevel.Off);
      m_clInterface.OnExceptionOccured += e => { lock (m_clExceptions) m_clExceptions.Add(e); };
      m_clInterface.Open();
      return m_clInterface;
    }

    public void Dispose()
    {
      if (m_clInterface != null)
        m_clInterface.Dispose();
      if (m_clBcu != null)
        m_clBcu.Dispose();
    }

    /// <summary>
    /// Checks the condition before the first sleep, so a condition that already holds returns true
    /// at once. Otherwise it polls every 10 ms and gives false rather than throwing once the
    /// deadline passes, which is why callers wrap it in Assert.True.
    /// </summary>
    private static bool boWait(Func<bool> clCondition, int sdwTimeoutMs = 3000)
    {
      DateTime stEnd = DateTime.UtcNow.AddMilliseconds(sdwTimeoutMs);
      while (!clCondition())
      {
        if (DateTime.UtcNow > stEnd)
          return false;
        Thread.Sleep(10);
      }
      return true;
    }

    [Fact]
    public void WriteObjectValue_BcuReceivesFrameAndConfirms()
    {
      clOpen().WriteObjectValue(5, new byte[] { 0x01 });

      // Header 0xA3: length 3 (service, object, value) with the parity bit set.
      Assert.NotNull(m_clBcu.WaitForLine(s => s == "rx A3260501"));
      Assert.NotNull(m_clBcu.WaitForLine(s => s == "bus 5 01"));
      Assert.NotNull(m_clBcu.WaitForLine(s => s == "tx 2127"));
    }

    [Fact]
    public void GetObjectValue_ReturnsSetValueThenBusUpdate()
    {
      BcuInterface clInterface = clOpen();
      clInterface.SetObjectValue(7, new byte[] { 0x12, 0x34 });
      // The value set locally is read back before any bus traffic for object 7.
      Assert.Equal(new byte[] { 0x12, 0x34 }, clInterface.abGetObjectValue(7));

      m_clBcu.Command("update 7 5678");
      Assert.Equal(new byte[] { 0x56, 0x78 }, clInterface.abGetObjectValue(7));
    }

    [Fact]
    public void BusUpdateAndReadResponse_ReachOnObjectUpdated()
    {
      BcuInterface clInterface = clOpen();
      List<string> clUpdates = new List<string>();
      clInterface.OnObjectUpdated += (n, v) => { lock (clUpdates) clUpdates.Add(n + ":" + BitConverter.ToString(v)); };

      m_clBcu.Command("update 9 0C");
      // BitConverter.ToString gives "0C" for one byte and "00-FF" for two, hence the dash in the
      // later check.
      Assert.True(boWait(() => { lock (clUpdates) return clUpdates.Contains("9:0C"); }));

      // A read request is answered from the bus by an update of the object.
      m_clBcu.Command("set 11 00FF");
      clInterface.ReadObjectValue(11);
      Assert.True(boWait(() => { lock (clUpdates) return clUpdates.Contains("11:00-FF"); }));
    }

    [Fact]
    public void SubscriberThatThrowsOnce_DoesNotStopLaterIndications()
    {
      BcuInterface clInterface = clOpen();
      List<string> clUpdates = new List<string>();
      clInterface.OnObjectUpdated += (n, v) =>
      {
        lock (clUpdates) clUpdates.Add(n + ":" + BitConverter.ToString(v));
        // Only the first indication throws, as the count is 1 just after the first value is added.
        if (clUpdates.Count == 1)
          throw new InvalidOperationException("subscriber");
      };

      m_clBcu.Command("update 9 0C");
      // The subscriber's exception reaches OnExceptionOccured, and some message in its
      // inner-exception chain names OnProcessObjectIndicationTrigger.
      Assert.True(boWait(() => strExceptions().Contains("OnProcessObjectIndicationTrigger")));
      // A second value shows that indications are still delivered after the subscriber threw.
      m_clBcu.Command("update 9 0D");
      Assert.True(boWait(() => { lock (clUpdates) return clUpdates.Contains("9:0D"); }));
    }

    [Fact]
    public void ResetBcu_ReachesOnResetIndication()
    {
      BcuInterface clInterface = clOpen();
      int sdwResets = 0;
      clInterface.OnResetIndication += () => Interlocked.Increment(ref sdwResets);

      // No confirmation follows a reset; ResetBcu waits out the confirmation timeout and accepts it.
      clInterface.ResetBcu();
      Assert.NotNull(m_clBcu.WaitForLine(s => s == "rx A0"));
      // The count is checked without waiting, so the reset indication must already have arrived
      // while ResetBcu waited.
      Assert.Equal(1, sdwResets);
    }

    [Fact]
    public void HeartBeat_ReportsPeriod()
    {
      BcuInterface clInterface = clOpen();
      List<int> clPeriods = new List<int>();
      clInterface.HeartBeat += p => { lock (clPeriods) clPeriods.Add(p); };

      // Only the last of the reported periods is checked against the range, so earlier ones may
      // lie outside it.
      Assert.True(boWait(() => { lock (clPeriods) return clPeriods.Count >= 4; }));
      lock (clPeriods)
        Assert.InRange(clPeriods[clPeriods.Count - 1], 30, 5000);
    }

    [Fact]
    public void ToggleLearnMode_IsIndicatedBothWays()
    {
      BcuInterface clInterface = clOpen();
      List<bool> clModes = new List<bool>();
      clInterface.OnLearnModeChanged += b => { lock (clModes) clModes.Add(b); };

      clInterface.ToggleLearnMode();
      Assert.True(boWait(() => { lock (clModes) return clModes.Count == 1; }));
      // The learn button on the device toggles it back.
      m_clBcu.Command("learn");
      Assert.True(boWait(() => { lock (clModes) return clModes.Count == 2; }));
      // The list must hold the modes in order: true after ToggleLearnMode, false after the learn
      // button.
      Assert.Equal(new[] { true, false }, clModes);
    }

    [Fact]
    public void VersionAndPhysicalAddress_AreReadFromBcuMemory()
    {
      BcuInterface clInterface = clOpen("--version 0x21 --address 1.2.3");

      Assert.Equal(0x21, clInterface.bGetBcuVersion());
      Assert.Equal("1.2.3", clInterface.clGetPhysicalAddress().ToString());
    }

    [Fact]
    public void SilentBcu_RequestTimesOut()
    {
      BcuInterface clInterface = clOpen();
      m_clBcu.Command("mute");

      BcuInterfaceException clException = Assert.Throws<BcuInterfaceException>(() => clInterface.SetObjectValue(1, new byte[] { 0x01 }));
      Exception clTimeout;
      // The thrown BcuInterfaceException must carry a BcuInterfaceTimeoutProtocolEntityException
      // among its inner exceptions.
      Assert.True(UserExceptions.UserException.boTryGetInnerException(clException, typeof(BcuInterfaceTimeoutProtocolEntityException), out clTimeout));
    }

    [Fact]
    public void FaultyFramesAndErrorReports_AreReportedAndReceptionGoesOn()
    {
      BcuInterface clInterface = clOpen();
      List<string> clUpdates = new List<string>();
      clInterface.OnObjectUpdated += (n, v) => { lock (clUpdates) clUpdates.Add(n + ":" + BitConverter.ToString(v)); };

      // Header of length 2 with a wrong parity bit.
      m_clBcu.Command("raw A2");
      Assert.True(boWait(() => strExceptions().Contains("parity")));
      // Header of length 3 followed by one byte only: the frame is dropped after the byte timeout.
      m_clBcu.Command("raw A380");
      Assert.True(boWait(() => strExceptions().Contains("Byte reception timeout")));
      // The BCU reports a bus power failure.
      m_clBcu.Command("error 0x81");
      Assert.True(boWait(() => { lock (m_clExceptions) return m_clExceptions.Exists(e => e is BcuInterfaceErrorReportBusPowerFailureException); }));

      m_clBcu.Command("update 3 01");
      // A plain update after the three faults shows that reception of valid frames goes on.
      Assert.True(boWait(() => { lock (clUpdates) return clUpdates.Contains("3:01"); }));
    }

    /// <summary>
    /// Joins the message of every collected exception and of each of its inner exceptions, one per
    /// line. It takes the same lock as the handler, so tests can search the whole text for a word.
    /// </summary>
    private string strExceptions()
    {
      lock (m_clExceptions)
      {
        string strText = "";
        foreach (Exception clException in m_clExceptions)
          for (Exception e = clException; e != null; e = e.InnerException)
            strText += e.Message + "\n";
        return strText;
      }
    }
  }
}

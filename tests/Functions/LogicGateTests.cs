using System;
using System.Collections.Concurrent;
using System.IO;
using BcuInterfacing;
using Configuration;
using FileHandling.Logging;
using Locking;
using Logic;
using Logic.Exceptions;
using TableManagement;
using Tests.Bus;
using Tests.Configuration;
using Xunit;

namespace Tests.Functions
{
  /// <summary>
  /// LogicGateManager and LockModuleManager as the device program joins them: Config read from an image,
  /// BcuInterface on the BCU stand-in, the internal objects of tables_i.hex (gate inputs, output and lock
  /// linked through internal group addresses).
  /// </summary>
  public class LogicGateTests : IDisposable
  {
    private readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "logic-" + Guid.NewGuid().ToString("N"));
    private readonly BlockingCollection<string> m_clEvents = new BlockingCollection<string>();
    private readonly BcuStandInFixture m_clBcu = new BcuStandInFixture();
    private TableManager m_clTableManager;
    private BcuInterface m_clBcuInterface;

    public void Dispose()
    {
      m_clBcuInterface.Dispose();
      m_clBcu.Dispose();
      Directory.Delete(m_strDirectory, true);
    }

    /// <summary>
    /// Reads the configuration, starts the table manager, the logic gate manager and the lock module
    /// manager; every update of object 261 (linked to the gate output 260) and 263 (linked to the lock
    /// object 262) is recorded.
    /// </summary>
    private void Start(params byte[][] aabBlocks)
    {
      string strConfig = FunctionImage.strWriteConfig(m_strDirectory, aabBlocks);
      // 256 -> 257 input A, 258 -> 259 input B, 260 output -> 261, 262 lock -> 263 gate lock object.
      string strTables = FunctionImage.strWriteTables(strConfig, 8, new ushort[] { 256, 257 }, new ushort[] { 258, 259 },
        new ushort[] { 260, 261 }, new ushort[] { 262, 263 });
      Config clConfig = new Config(strConfig, Path.Combine(m_strDirectory, "Configuration"), LogLevel.Verbose);
      clConfig.Read();
      m_clBcuInterface = new BcuInterface(m_clBcu.PortName, 115200, Path.Combine(m_strDirectory, "BcuInterfacing"), LogLevel.Verbose);
      m_clBcuInterface.Open();
      m_clTableManager = new TableManager(strTables, Path.Combine(m_strDirectory, "TableManagement"), LogLevel.Verbose);
      m_clTableManager.OnObjectUpdated += delegate(ushort wObject, byte[] abValue)
      {
        if (wObject == 261 || wObject == 263)
        {
          m_clEvents.Add((wObject == 261 ? "out=" : "lock=") + abValue[0]);
        }
      };
      LogicGateManager clManager = new LogicGateManager(clConfig, m_clBcuInterface, m_clTableManager, Path.Combine(m_strDirectory, "Logic"), LogLevel.Verbose);
      clManager.OnExceptionOccured += delegate(Exception clException) { m_clEvents.Add("exception: " + clException); };
      LockModuleManager clLockModuleManager = new LockModuleManager(clConfig, m_clBcuInterface, m_clTableManager, Path.Combine(m_strDirectory, "Locking"), LogLevel.Verbose);
      clLockModuleManager.OnExceptionOccured += delegate(Exception clException) { m_clEvents.Add("exception: " + clException); };
      m_clTableManager.Init();
      clManager.Init();
      clLockModuleManager.Init();
    }

    /// <summary>The value the BCU next sent on the bus for the object, or "nothing".</summary>
    private string strBus(int sdwObject, int sdwTimeoutMs = 5000)
    {
      string strLine = m_clBcu.WaitForLine(s => s.StartsWith("bus " + sdwObject + " "), sdwTimeoutMs);
      return strLine == null ? "nothing" : strLine.Substring(strLine.LastIndexOf(' ') + 1);
    }

    private string strNext()
    {
      string strEvent;
      return m_clEvents.TryTake(out strEvent, 5000) ? strEvent : "nothing";
    }

    private string strNothingElse()
    {
      string strEvent;
      return m_clEvents.TryTake(out strEvent, 500) ? strEvent : "nothing";
    }

    private void Write(ushort wObject, byte bValue)
    {
      m_clTableManager.WriteObjectValue(wObject, new byte[] { bValue });
    }

    [Fact]
    public void AndGateOfBusAndInternalInputsLockedByLockModule()
    {
      // AND of bus object 5 and not internal 259, output to bus object 6; locked through the lock module on bus
      // object 8 (On locks): Off when locked, recomputed and sent when released.
      m_clBcu.Command("set 5 00");
      m_clBcu.Command("set 8 00");
      Start(FunctionImage.abLockModule(1, 0, 8, 262),
        FunctionImage.abLogicGate(0, 0, false, 0, true, 2, true, 263,
        FunctionImage.abLogicInput(0, 0, 5, FunctionImage.cwNone),
        FunctionImage.abLogicInput(1, 1, FunctionImage.cwNone, 259),
        FunctionImage.abLogicOutput(0, 0, 6, FunctionImage.cwNone)));
      Assert.Equal("00", strBus(6));
      m_clBcu.Command("update 5 01");
      Assert.Equal("01", strBus(6));
      Write(258, 1);
      Assert.Equal("00", strBus(6));
      Write(258, 0);
      Assert.Equal("01", strBus(6));

      m_clBcu.Command("update 8 01");
      Assert.Equal("00", strBus(6));
      Assert.Equal(new byte[] { (byte)LockingState.Locked }, m_clTableManager.abGetObjectValue(262));
      m_clBcu.Command("update 5 00");
      m_clBcu.Command("update 5 01");
      Assert.Equal("nothing", strBus(6, 500));
      m_clBcu.Command("update 8 00");
      Assert.Equal("01", strBus(6));
      Assert.Equal("nothing", strBus(6, 500));
    }

    [Fact]
    public void FilterPassesOnlyOnAndOutputInversionApplies()
    {
      // OR of A and B, output on change of output, only On passes the filter, output inverted.
      Start(FunctionImage.abLogicGate(1, 1, true, 0, false, 0, false, FunctionImage.cwNone,
        FunctionImage.abLogicInput(0, 1, FunctionImage.cwNone, 257),
        FunctionImage.abLogicInput(0, 1, FunctionImage.cwNone, 259),
        FunctionImage.abLogicOutput(1, 1, FunctionImage.cwNone, 260)));
      // The first computed value after the start is not sent; Off never passes.
      Write(256, 1);
      Assert.Equal("nothing", strNothingElse());
      Write(256, 0);
      Assert.Equal("nothing", strNothingElse());
      Write(258, 1);
      Assert.Equal("out=0", strNext());
      // Off is filtered, and On again is no change of the output.
      Write(258, 0);
      Assert.Equal("nothing", strNothingElse());
      Write(256, 1);
      Assert.Equal("nothing", strNothingElse());
    }

    [Fact]
    public void LockModuleWithInverseTriggerStartsFromTheBusValue()
    {
      // Off locks, On releases; at the start the lock object's value is read from the BCU.
      m_clBcu.Command("set 9 00");
      Start(FunctionImage.abLockModule(2, 1, 9, 262));
      Assert.Equal("lock=1", strNext());
      m_clBcu.Command("update 9 01");
      Assert.Equal("lock=0", strNext());
      m_clBcu.Command("update 9 00");
      Assert.Equal("lock=1", strNext());
    }

    [Fact]
    public void GateWritingAMissingObjectStopsTheStart()
    {
      LogicGateManagerException clException = Assert.Throws<LogicGateManagerException>(() =>
        Start(FunctionImage.abLogicGate(1, 0, false, 0, false, 0, false, FunctionImage.cwNone,
          FunctionImage.abLogicInput(0, 1, FunctionImage.cwNone, 257),
          FunctionImage.abLogicOutput(0, 1, FunctionImage.cwNone, 300))));
      Assert.Equal("Communication object number is not available: 300", ConfigImage.strInnermostMessage(clException));
    }
  }
}

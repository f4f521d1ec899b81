using System;
using System.Collections.Concurrent;
using System.IO;
using BcuInterfacing;
using Configuration;
using FileHandling.Logging;
using Logic;
using TableManagement;
using Xunit;

namespace Tests.Functions
{
  /// <summary>
  /// LogicGateManager as the device program joins it: Config read from an image, the internal objects of
  /// tables_i.hex, gate inputs, output and lock linked through internal group addresses.
  /// </summary>
  public class LogicGateTests : IDisposable
  {
    private readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "logic-" + Guid.NewGuid().ToString("N"));
    private readonly BlockingCollection<string> m_clEvents = new BlockingCollection<string>();
    private TableManager m_clTableManager;
    private BcuInterface m_clBcuInterface;

    public void Dispose()
    {
      m_clBcuInterface.Dispose();
      Directory.Delete(m_strDirectory, true);
    }

    /// <summary>
    /// Reads the configuration, starts the table manager and the logic gate manager; every update of
    /// object 261 (linked to the gate output 260) is recorded.
    /// </summary>
    private void Start(params byte[][] aabBlocks)
    {
      string strConfig = FunctionImage.strWriteConfig(m_strDirectory, aabBlocks);
      // 256 -> 257 input A, 258 -> 259 input B, 260 output -> 261, 262 lock -> 263 gate lock object.
      string strTables = FunctionImage.strWriteTables(strConfig, 8, new ushort[] { 256, 257 }, new ushort[] { 258, 259 },
        new ushort[] { 260, 261 }, new ushort[] { 262, 263 });
      Config clConfig = new Config(strConfig, Path.Combine(m_strDirectory, "Configuration"), LogLevel.Verbose);
      clConfig.Read();
      m_clBcuInterface = new BcuInterface("COM3", 115200, Path.Combine(m_strDirectory, "BcuInterfacing"), LogLevel.Verbose);
      m_clTableManager = new TableManager(strTables, Path.Combine(m_strDirectory, "TableManagement"), LogLevel.Verbose);
      m_clTableManager.OnObjectUpdated += delegate(ushort wObject, byte[] abValue)
      {
        if (wObject == 261)
        {
          m_clEvents.Add("out=" + abValue[0]);
        }
      };
      LogicGateManager clManager = new LogicGateManager(clConfig, m_clBcuInterface, m_clTableManager, Path.Combine(m_strDirectory, "Logic"), LogLevel.Verbose);
      clManager.OnExceptionOccured += delegate(Exception clException) { m_clEvents.Add("exception: " + clException); };
      m_clTableManager.Init();
      clManager.Init();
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
    public void AndGateOfInternalInputsWithInversionAndLocking()
    {
      // AND of A and not B, output on change of input, lockable: off when locked, recomputed when released.
      Start(FunctionImage.abLogicGate(0, 0, false, 0, true, 2, true, 263,
        FunctionImage.abLogicInput(0, 1, FunctionImage.cwNone, 257),
        FunctionImage.abLogicInput(1, 1, FunctionImage.cwNone, 259),
        FunctionImage.abLogicOutput(0, 1, FunctionImage.cwNone, 260)));
      Assert.Equal("out=0", strNext());
      Write(256, 1);
      Assert.Equal("out=1", strNext());
      Write(258, 1);
      Assert.Equal("out=0", strNext());
      Write(258, 0);
      Assert.Equal("out=1", strNext());

      Write(262, 1);
      Assert.Equal("out=0", strNext());
      Write(256, 0);
      Assert.Equal("nothing", strNothingElse());
      Write(256, 1);
      Assert.Equal("nothing", strNothingElse());
      Write(262, 0);
      Assert.Equal("out=1", strNext());
      Assert.Equal("nothing", strNothingElse());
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
  }
}

/*
 * Runs AlarmHandler end to end. Start writes a configuration image with one alarm message, reads
 * it through Config, opens a BcuInterface on the port of BcuStandInFixture and initialises the
 * handler. Tests then drive bus objects with fixture commands and take indications and exceptions
 * from two blocking queues that the handler's events fill. They check the buzzer through
 * SoundPlayerTests.strPlaying. Each instance has its own temporary folder and sound file, and
 * Dispose removes both after closing the interface and the fixture.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using AlarmHandling;
using AlarmHandling.Exceptions;
using BcuInterfacing;
using Configuration;
using FileHandling.Logging;
using Tests.Bus;
using Tests.Configuration;
using Xunit;

namespace Tests.Functions
{
  /// <summary>
  /// AlarmHandler as the device program joins it: Config read from an image, BcuInterface on the BCU stand-in,
  /// the buzzer through SoundPlayer on the coredll stand-in.
  /// </summary>
  public class AlarmHandlerTests : IDisposable
  {
    private const string cstrUserAlarmSoundDirectory = "\\Storage Card\\alarm";
    private readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "alarm-" + Guid.NewGuid().ToString("N"));
    private readonly BcuStandInFixture m_clBcu = new BcuStandInFixture();
    private readonly BlockingCollection<AlarmMessage> m_clIndications = new BlockingCollection<AlarmMessage>();
    private readonly BlockingCollection<Exception> m_clExceptions = new BlockingCollection<Exception>();
    /// <summary>
    /// File name unique to this instance, so parallel instances do not share or delete each other's
    /// sound.
    /// </summary>
    private readonly string m_strSoundFile;
    private BcuInterface m_clBcuInterface;
    private AlarmHandler m_clAlarmHandler;

    public AlarmHandlerTests()
    {
      // The user's alarm sound on the storage card (mapped by MONO_IOMAP to /Storage Card/alarm); the stand-in
      // plays nothing.
      m_strSoundFile = "alarm-" + Guid.NewGuid().ToString("N") + ".wav";
      Directory.CreateDirectory(cstrUserAlarmSoundDirectory);
      // 44 zero bytes are enough for the file to exist under the name that text 0x0021 gives.
      File.WriteAllBytes(Path.Combine(cstrUserAlarmSoundDirectory, m_strSoundFile), new byte[44]);
    }

    public void Dispose()
    {
      // The interface exists only if Start ran, and it is closed before the fixture that serves
      // its port.
      if (m_clBcuInterface != null)
      {
        m_clBcuInterface.Dispose();
      }
      m_clBcu.Dispose();
      Directory.Delete(m_strDirectory, true);
      File.Delete(Path.Combine(cstrUserAlarmSoundDirectory, m_strSoundFile));
    }

    /// <summary>
    /// One message "Window open" on object 10 (On raises it), with buzzer until confirmation, the confirmed
    /// state sent on object 11 and external confirmation on object 12; the user's sound, volume 60 %.
    /// </summary>
    private void Start()
    {
      // Module parameters: at most 50 history entries, sound file named by text 0x0021, volume 60.
      // The message uses caption text 0x0020 and raises on value 1.
      string strConfig = FunctionImage.strWriteConfig(m_strDirectory,
        FunctionImage.abAlarmModule(50, 0x0021, 60, FunctionImage.abAlarmMessage(0x0020, 1, true, true, 1, true, 10)));
      ConfigImage.Text(strConfig, 1, 0x0020, "Window open");
      ConfigImage.Text(strConfig, 0, 0x0021, m_strSoundFile);
      // Read must come before the handler is built, since AlarmHandler takes its module from this
      // Config.
      Config clConfig = new Config(strConfig, Path.Combine(m_strDirectory, "Configuration"), LogLevel.Verbose);
      clConfig.Read();
      m_clBcuInterface = new BcuInterface(m_clBcu.PortName, 115200, Path.Combine(m_strDirectory, "BcuInterfacing"), LogLevel.Verbose);
      // The interface is opened before the handler is created and initialised on it.
      m_clBcuInterface.Open();
      m_clAlarmHandler = new AlarmHandler(clConfig, m_clBcuInterface, Path.Combine(m_strDirectory, "AlarmHandling"), LogLevel.Verbose);
      // Both handlers are attached before Init, so indications and exceptions raised once Init
      // runs reach the queues.
      m_clAlarmHandler.OnAlarmMessageIndication += delegate(AlarmMessage clMessage) { m_clIndications.Add(clMessage); };
      m_clAlarmHandler.OnExceptionOccured += delegate(Exception clException) { m_clExceptions.Add(clException); };
      m_clAlarmHandler.Init();
    }

    /// <summary>
    /// Waits up to 5 s for the next indication. On a timeout the assertion message lists every
    /// exception collected so far.
    /// </summary>
    private AlarmMessage clNextIndication()
    {
      AlarmMessage clMessage;
      Assert.True(m_clIndications.TryTake(out clMessage, 5000), "no alarm indication; " + string.Join(" / ", Array.ConvertAll(m_clExceptions.ToArray(), e => e.ToString())));
      return clMessage;
    }

    private static string strBuzzer()
    {
      uint dwFlags, dwVolume;
      string strPlaying = SoundPlayerTests.strPlaying(out dwFlags, out dwVolume);
      // Bit 0x08 of the flags is reported as looping. The volume is the low word scaled to
      // percent: 0x9999 = 39321 gives 39321 * 100 / 65535 = 60.
      return strPlaying == "" ? "off" : strPlaying + (((dwFlags & 0x08) != 0) ? " looping" : "") + " at " + (dwVolume & 0xFFFF) * 100 / 0xFFFF + " %";
    }

    [Fact]
    public void AlarmAppearsDisappearsAndIsConfirmedManuallyAndExternally()
    {
      // Objects 10 and 12 get their starting values before Start, so the handler begins with no
      // pending alarm or confirmation.
      m_clBcu.Command("set 10 00");
      m_clBcu.Command("set 12 00");
      Start();

      m_clBcu.Command("update 10 01");
      AlarmMessage clAppeared = clNextIndication();
      Assert.Equal(AlarmMessage.Trigger.Appeared, clAppeared.enTrigger);
      Assert.Equal("Window open", clAppeared.clMessage.strCaption);
      Assert.True(clAppeared.boIsPending);
      // The buzzer loops the user's sound from the storage card at the configured 60 %.
      Assert.Equal(Path.Combine(cstrUserAlarmSoundDirectory, m_strSoundFile) + " looping at 60 %", strBuzzer());

      // Disappearing is only written to the history; the buzzer goes on until the confirmation.
      m_clBcu.Command("update 10 00");
      m_clBcu.Command("update 10 01");
      Assert.Equal(AlarmMessage.Trigger.Appeared, clNextIndication().enTrigger);
      m_clAlarmHandler.AlarmConfirmedManually(clAppeared);
      // Substring(7) drops the "bus 11 " prefix and leaves the value sent as the confirmed state.
      Assert.Equal("01", m_clBcu.WaitForLine(s => s.StartsWith("bus 11 ")).Substring(7));
      Assert.Equal("off", strBuzzer());

      m_clBcu.Command("update 10 01");
      Assert.Equal(AlarmMessage.Trigger.Appeared, clNextIndication().enTrigger);
      m_clBcu.Command("update 12 01");
      // An external confirmation on object 12 is indicated as Confirmed, and the alarm is no
      // longer pending.
      AlarmMessage clConfirmed = clNextIndication();
      Assert.Equal(AlarmMessage.Trigger.Confirmed, clConfirmed.enTrigger);
      Assert.False(clConfirmed.boIsPending);
      Assert.NotNull(m_clBcu.WaitForLine(s => s == "bus 11 01"));
      Assert.Equal("off", strBuzzer());

      AlarmHistory clHistory = m_clAlarmHandler.clGetAlarmHistoryMain();
      // Six entries: appeared, disappeared, appeared, manual confirmation, appeared and external
      // confirmation.
      Assert.Equal(6, clHistory.clHistoryEntries.Count);
      Assert.All(clHistory.clHistoryEntries, e => Assert.StartsWith("Window open", e.strData));
      Assert.True(File.Exists(Path.Combine(m_strDirectory, "AlarmHandling", "010_HistoryFile.xml")));
      Assert.Empty(m_clExceptions);
    }

    [Fact]
    public void ConfirmingAnAlarmOfAnUnknownObjectFails()
    {
      m_clBcu.Command("set 10 00");
      Start();
      AlarmModule.Message clOther = new AlarmModule.Message();
      clOther.wObjectReferenceExternal = 33;
      // Object 33 belongs to no configured message, so confirming it cannot be traced back to a
      // source.
      AlarmHandlerException clException = Assert.Throws<AlarmHandlerException>(() => m_clAlarmHandler.AlarmConfirmedManually(new AlarmMessage(clOther)));
      Assert.StartsWith("There can not be found the original trigger source", ConfigImage.strInnermostMessage(clException));
    }
  }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Tests.Configuration;

namespace Tests.Functions
{
  /// <summary>
  /// Configuration blocks of the function modules (field order as Config.Read reads them) and the internal
  /// objects table tables_i.hex as TableManager.Init reads it.
  /// </summary>
  internal static class FunctionImage
  {
    public const ushort cwNone = 0xFFFF;

    private static byte Hi(int sdwValue) { return (byte)(sdwValue >> 8); }
    private static byte Lo(int sdwValue) { return (byte)sdwValue; }

    /// <summary>Lock module 0x60: id, trigger, external object, internal object.</summary>
    public static byte[] abLockModule(ushort wId, byte bTrigger, ushort wExternal, ushort wInternal)
    {
      return ConfigImage.abBlock(0x60, cwNone, new byte[] { Hi(wId), Lo(wId), bTrigger, Hi(wExternal), Lo(wExternal), Hi(wInternal), Lo(wInternal) });
    }

    /// <summary>Logic gate 0x48 with its inputs and output as children.</summary>
    public static byte[] abLogicGate(byte bGateType, byte bOutputTrigger, bool boFilter, byte bFilterType, bool boLockable,
      byte bLockBehavior, bool boSendOnUnlock, ushort wLockInternal, params byte[][] aabChildren)
    {
      byte[] abPayload = { bGateType, bOutputTrigger, 0, 0, 0, (byte)(boFilter ? 1 : 0), bFilterType, (byte)(boLockable ? 1 : 0), 0xFF, 0xFF,
        bLockBehavior, (byte)(boSendOnUnlock ? 1 : 0), 0xFF, 0xFF, Hi(wLockInternal), Lo(wLockInternal) };
      return ConfigImage.abBlock(0x48, cwNone, abPayload, aabChildren);
    }

    /// <summary>Logic input 0x49: logic, state after reset, object type (0 external, 1 internal), objects.</summary>
    public static byte[] abLogicInput(byte bLogic, byte bObjectType, ushort wExternal, ushort wInternal)
    {
      return ConfigImage.abBlock(0x49, cwNone, new byte[] { bLogic, 0, bObjectType, Hi(wExternal), Lo(wExternal), Hi(wInternal), Lo(wInternal) });
    }

    /// <summary>Logic output 0x4A: logic, object type, objects.</summary>
    public static byte[] abLogicOutput(byte bLogic, byte bObjectType, ushort wExternal, ushort wInternal)
    {
      return ConfigImage.abBlock(0x4A, cwNone, new byte[] { bLogic, bObjectType, Hi(wExternal), Lo(wExternal), Hi(wInternal), Lo(wInternal) });
    }

    /// <summary>Alarm module 0x44 (user sound file named by a text of X0000) with its messages as children.</summary>
    public static byte[] abAlarmModule(ushort wMaxEntries, ushort wSoundText, byte bVolume, params byte[][] aabMessages)
    {
      return ConfigImage.abBlock(0x44, cwNone, new byte[] { Hi(wMaxEntries), Lo(wMaxEntries), 1, Hi(wSoundText), Lo(wSoundText), bVolume }, aabMessages);
    }

    /// <summary>
    /// Alarm message 0x45 (DPT 1): trigger value, buzzer until confirmation, send on confirmation, external
    /// confirmation (trigger On), history of appear, disappear and confirmation.
    /// </summary>
    public static byte[] abAlarmMessage(ushort wCaption, byte bTrigger, bool boBuzzer, bool boSendOnConfirmation, byte bConfirmationValue,
      bool boExternalConfirmation, ushort wExternal)
    {
      byte[] abPayload = { 1, 0xFF, 0xFF, 0, bTrigger, (byte)(boBuzzer ? 1 : 0), 255, (byte)(boSendOnConfirmation ? 1 : 0), bConfirmationValue,
        0xFF, 0xFF, (byte)(boExternalConfirmation ? 1 : 0), 1, 0xFF, 0xFF, 1, 0, 50, 1, 1, 1, Hi(wExternal), Lo(wExternal), 0xFF, 0xFF };
      return ConfigImage.abBlock(0x45, wCaption, abPayload);
    }

    /// <summary>Timer module 0x41 with its channels as children.</summary>
    public static byte[] abTimerModule(params byte[][] aabChannels)
    {
      return ConfigImage.abBlock(0x41, cwNone, new byte[] { 1, 0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, aabChannels);
    }

    /// <summary>Timer channel 0x42: function, scene function, value type, lockable, lock behavior, objects; switch times as children.</summary>
    public static byte[] abTimerChannel(byte bFunction, byte bValueType, bool boLockable, byte bLockBehavior, ushort wExternal, ushort wInternal,
      params byte[][] aabSwitchTimes)
    {
      byte[] abPayload = { bFunction, 0, bValueType, 0, 0, (byte)(boLockable ? 1 : 0), 0xFF, 0xFF, bLockBehavior, 0,
        Hi(wExternal), Lo(wExternal), Hi(wInternal), Lo(wInternal) };
      return ConfigImage.abBlock(0x42, cwNone, abPayload, aabSwitchTimes);
    }

    /// <summary>Switch time 0x43: value (most significant byte first), time (DPT 10: day/hour, minute, second), weekday bits.</summary>
    public static byte[] abSwitchTime(uint dwValue, DateTime stTime, byte bWeekDays)
    {
      byte[] abPayload = { (byte)(dwValue >> 24), (byte)(dwValue >> 16), (byte)(dwValue >> 8), (byte)dwValue,
        (byte)stTime.Hour, (byte)stTime.Minute, (byte)stTime.Second, bWeekDays };
      return ConfigImage.abBlock(0x43, cwNone, abPayload);
    }

    /// <summary>Presence simulation 0x46: recording time span, recording mode, start delay, objects; channels as children.</summary>
    public static byte[] abPresenceSimulation(byte bTimeSpan, byte bRecordingMode, ushort wExternal, params byte[][] aabChannels)
    {
      return ConfigImage.abBlock(0x46, cwNone, new byte[] { bTimeSpan, bRecordingMode, 0, Hi(wExternal), Lo(wExternal), 0xFF, 0xFF }, aabChannels);
    }

    /// <summary>Presence simulation channel 0x47: data type, objects.</summary>
    public static byte[] abPresenceChannel(byte bDataType, ushort wExternal)
    {
      return ConfigImage.abBlock(0x47, cwNone, new byte[] { bDataType, Hi(wExternal), Lo(wExternal), 0xFF, 0xFF });
    }

    /// <summary>
    /// Writes config.hex (general settings on page 1, with the new scene concept; the blocks on page 2) and
    /// returns the configuration folder.
    /// </summary>
    public static string strWriteConfig(string strDirectory, params byte[][] aabBlocks)
    {
      string strConfig = Path.Combine(strDirectory, "EtsPlugIn");
      byte[] abGeneralSettings = ConfigImage.abGeneralSettings(1, 2);
      // Size word, descriptor and caption, then byte 54 of the settings: the scene philosophy.
      abGeneralSettings[5 + 54] = 0;
      ConfigImage.strWrite(strConfig, 0x0202, 0,
        ConfigImage.abPage(0x20, ConfigImage.cwNoText, 1, abGeneralSettings),
        ConfigImage.abPage(0x21, ConfigImage.cwNoText, 2, aabBlocks));
      ConfigImage.Text(strConfig, 1, 0x0000, "en=English");
      return strConfig;
    }

    /// <summary>
    /// Writes tables_i.hex with iObjects one-bit internal objects (256 on), all flags set, and the given
    /// group links: each inner array lists the objects on one group address.
    /// </summary>
    public static string strWriteTables(string strDirectory, int iObjects, params ushort[][] aawGroups)
    {
      List<byte> clAddresses = new List<byte> { Hi(aawGroups.Length), Lo(aawGroups.Length) };
      List<byte> clAssociations = new List<byte>();
      int iAssociations = 0;
      for (int iGroup = 0; iGroup < aawGroups.Length; iGroup++)
      {
        clAddresses.Add(0x10);
        clAddresses.Add((byte)(iGroup + 1));
        foreach (ushort wObject in aawGroups[iGroup])
        {
          clAssociations.AddRange(new byte[] { Hi(iGroup), Lo(iGroup), Hi(wObject), Lo(wObject) });
          iAssociations++;
        }
      }
      clAssociations.InsertRange(0, new byte[] { Hi(iAssociations), Lo(iAssociations) });
      List<byte> clObjects = new List<byte> { Hi(iObjects), Lo(iObjects), 0x00, 0x00 };
      for (int i = 0; i < iObjects; i++)
      {
        clObjects.AddRange(new byte[] { 0x00, 0x00, 0xDC, 0x00 });
      }

      StringBuilder clHex = new StringBuilder();
      Records(clHex, 0x0800, new byte[] { 0x10, 0x00 });
      Records(clHex, 0x0802, new byte[] { 0x20, 0x00 });
      Records(clHex, 0x0804, new byte[] { 0x30, 0x00 });
      Records(clHex, 0x1000, clAddresses.ToArray());
      Records(clHex, 0x2000, clAssociations.ToArray());
      Records(clHex, 0x3000, clObjects.ToArray());
      clHex.Append(":00000001FF\r\n");
      Directory.CreateDirectory(strDirectory);
      string strFile = Path.Combine(strDirectory, "tables_i.hex");
      File.WriteAllText(strFile, clHex.ToString());
      return strFile;
    }

    private static void Records(StringBuilder clHex, int sdwAddress, byte[] abData)
    {
      for (int iOffset = 0; iOffset < abData.Length; iOffset += 16)
      {
        int iLength = Math.Min(16, abData.Length - iOffset);
        int iAddress = sdwAddress + iOffset;
        int iSum = iLength + Hi(iAddress) + Lo(iAddress);
        clHex.Append(':').Append(iLength.ToString("X2")).Append(iAddress.ToString("X4")).Append("00");
        for (int i = 0; i < iLength; i++)
        {
          clHex.Append(abData[iOffset + i].ToString("X2"));
          iSum += abData[iOffset + i];
        }
        clHex.Append(((byte)-iSum).ToString("X2")).Append("\r\n");
      }
    }
  }
}

/*
 * Reads and toggles two DWORD flags under HKEY_LOCAL_MACHINE that switch automatic daylight-saving
 * changes and automatic time updates, and treats any nonzero value as on. Keys are opened with
 * CreateSubKey, so a missing key is created. The value itself must already exist, because unboxing
 * a missing (null) value to int throws.
 */
using System;
using Microsoft.Win32;

namespace DeviceSettings
{
  /// <summary>
  /// Static class to handle TimeService functions (AutoDST, Timesynchronization) provided by Microsoft CE
  /// </summary>
  public static class TimeService
  {
    private const string m_cstrRegistryKeyAutoDST = "SOFTWARE\\Microsoft\\Clock";
    private const string m_cstrRegistryValueAutoDST = "AutoDST";

    private const string m_cstrRegistryKeyAutoUpdate = "Services\\TIMESVC";
    private const string m_cstrRegistryValueAutoUpdate = "AutoUpdate";

    public static bool boGetAutoChangeWinterSummer()
    {
      bool boOn;
      RegistryKey clRegistryKey = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyAutoDST);
      int sdwValue = (int) clRegistryKey.GetValue(m_cstrRegistryValueAutoDST);

      boOn = Convert.ToBoolean(sdwValue);

      return boOn;
    }

    /// <summary>
    /// Writes 1 or 0 only when the requested state differs from the stored one, and returns true in
    /// exactly that case, so the caller learns whether anything changed. For example, a stored 2
    /// with boOn true reads as on and returns false without writing.
    /// </summary>
    public static bool boSetAutoChangeSummerWinter(bool boOn)
    {
      RegistryKey clRegistryKey = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyAutoDST);

      int sdwValue = (int)clRegistryKey.GetValue(m_cstrRegistryValueAutoDST);
      bool boInitialValue = Convert.ToBoolean(sdwValue);


      if (boInitialValue != boOn)
      {
        sdwValue = Convert.ToInt32(boOn);
        clRegistryKey.SetValue(m_cstrRegistryValueAutoDST, sdwValue);

        return true;
      }

      return false;
    }

    public static bool boGetTimeSynchronization()
    {
      bool boOn;
      RegistryKey clRegistryKey = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyAutoUpdate);
      int sdwValue = (int)clRegistryKey.GetValue(m_cstrRegistryValueAutoUpdate);

      boOn = Convert.ToBoolean(sdwValue);

      return boOn;
    }

    /// <summary>
    /// Follows the same compare-then-write rule and return value as boSetAutoChangeSummerWinter,
    /// applied to the AutoUpdate value.
    /// </summary>
    public static bool boSetTimeSynchronization(bool boOn)
    {
      RegistryKey clRegistryKey = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyAutoUpdate);

      int sdwValue = (int)clRegistryKey.GetValue(m_cstrRegistryValueAutoUpdate);
      bool boInitialValue = Convert.ToBoolean(sdwValue);

      if (boInitialValue != boOn)
      {
        sdwValue = Convert.ToInt32(boOn);
        clRegistryKey.SetValue(m_cstrRegistryValueAutoUpdate, sdwValue);

        return true;
      }

      return false;
    }
  }
}

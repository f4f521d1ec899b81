/*
 * Lists the time zones stored as subkeys of HKEY_LOCAL_MACHINE\Time Zones and applies one of them
 * through SetTimeZoneInformation. On its first call clGetTimeZones builds a cached array of
 * display, standard and daylight names sorted by display name, plus a map from standard name to
 * subkey. SetTimeZone looks the zone up in that map, so clGetTimeZones has to be called first.
 * SetTimeZone then unpacks the zone's binary TZI value into the Win32 structure and flushes the
 * Time key.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace DeviceSettings
{
  /// <summary>
  /// Static class to handle Timezones
  /// </summary>
  public static class TimeZones
  {
    private const string m_cstrRegistryKeyTimeZones = "Time Zones";
    /// <summary>
    /// Filled once by clGetTimeZones and never reloaded; if the first call found no subkeys, it
    /// stays an empty array.
    /// </summary>
    private static TimeZoneNames[] m_aclTimeZoneNames;
    /// <summary>
    /// Maps a zone's trimmed Std name to its registry subkey name; SetTimeZone depends on it being
    /// filled.
    /// </summary>
    private static Dictionary<string, string> m_clTimeZonesByStandardName;
    
    private static RegistryKey m_clRegistryKeyTimeZones;

    /// <summary>
    /// Mirrors the Win32 TIME_ZONE_INFORMATION layout: biases in minutes, names as fixed
    /// 32-character Unicode buffers, and transition dates as SYSTEMTIME values.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    public struct TimeZoneInformation
    {
      public int sdwBias;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string strStandardName;
      public SystemTime.stSystemTime stStandardDate;
      public int sdwStandardBias;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string strDaylightName;
      public SystemTime.stSystemTime stDayLightDate;
      public int sdwDaylightBias;
    }

    public struct TimeZoneNames
    {
      public string strDisplayName;
      public string strStandardName;
      public string strDaylightName;
    }

    public class ComparerTimeZoneNamesAscending : IComparer<TimeZoneNames>
    {
      /// <summary>
      /// Orders by display name with current-culture rules, so the list order follows the device's
      /// culture.
      /// </summary>
      public int Compare(TimeZoneNames x, TimeZoneNames y)
      {
        return String.Compare(x.strDisplayName, y.strDisplayName, StringComparison.CurrentCulture);
      }
    }

    [DllImport("coredll.dll", EntryPoint = "SetTimeZoneInformation")]
    private static extern bool SetTimeZoneInformation(ref TimeZoneInformation stTimeZoneInformation);

    [DllImport("coredll.dll", EntryPoint = "GetTimeZoneInformation")]
    private static extern int GetTimeZoneInformation(ref TimeZoneInformation stTimeZoneInformation);

    [DllImport("coredll.dll", EntryPoint = "GetLastError")]
    private static extern uint GetLastError();

    /// <summary>
    /// Get Timezones from Registry; set the registry keys appropriately before calling this method !!
    /// </summary>
    public static TimeZoneNames[] clGetTimeZones()
    {
      if (m_aclTimeZoneNames == null)
      {
        m_clRegistryKeyTimeZones = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyTimeZones);
        string[] astrTimeZoneSubkeys = m_clRegistryKeyTimeZones.GetSubKeyNames();
        m_aclTimeZoneNames = new TimeZoneNames[astrTimeZoneSubkeys.Length];
        m_clTimeZonesByStandardName = new Dictionary<string, string>();

        for (int n = 0; n < astrTimeZoneSubkeys.Length; n++)
        {
          // Each subkey must hold Display, Std and Dlt string values; a missing one makes Trim
          // throw.
          RegistryKey clRegistryKeyTimeZone = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyTimeZones + "\\" + astrTimeZoneSubkeys[n]);
          // read relevant time zone information from registry and write them back to an array
          m_aclTimeZoneNames[n].strDisplayName = ((string)clRegistryKeyTimeZone.GetValue("Display")).Trim(new char[] {'\0'});
          m_aclTimeZoneNames[n].strStandardName = ((string)clRegistryKeyTimeZone.GetValue("Std")).Trim(new char[] {'\0'});
          m_aclTimeZoneNames[n].strDaylightName = ((string)clRegistryKeyTimeZone.GetValue("Dlt")).Trim(new char[] {'\0'});
          // Add throws ArgumentException if two subkeys share the same Std name.
          m_clTimeZonesByStandardName.Add(m_aclTimeZoneNames[n].strStandardName, astrTimeZoneSubkeys[n]);
        }

        Array.Sort(m_aclTimeZoneNames, new ComparerTimeZoneNamesAscending());
      }

      return m_aclTimeZoneNames;
    }

    public static void SetTimeZone(string strStandardName)
    {
      try
      {
        string strSubKey;
        // The map is created in clGetTimeZones, so calling this first throws, and the error is
        // wrapped below.
        if (m_clTimeZonesByStandardName.TryGetValue(strStandardName, out strSubKey))
        {
          RegistryKey clRegistryKeyTimeZone = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyTimeZones + "\\" + strSubKey);

          string strDisplay = ((string)clRegistryKeyTimeZone.GetValue("Display")).Trim(new char[] {'\0'});
          string strDlt = ((string)clRegistryKeyTimeZone.GetValue("Dlt")).Trim(new char[] { '\0' });
          // TZI is a 44-byte block: Bias, StandardBias and DaylightBias as 32-bit ints at offsets
          // 0, 4 and 8, then the standard-time SYSTEMTIME at 12 to 27 and the daylight-time
          // SYSTEMTIME at 28 to 43. That order differs from TimeZoneInformation, so the fields are
          // unpacked one by one.
          byte[] abTZI = (byte[])clRegistryKeyTimeZone.GetValue("TZI");

          SystemTime.stSystemTime stStandardDate = new SystemTime.stSystemTime();
          SystemTime.stSystemTime stDaylightDate = new SystemTime.stSystemTime();
          TimeZoneInformation stTimeZoneInformation = new TimeZoneInformation();
          stTimeZoneInformation.sdwBias = BitConverter.ToInt32(abTZI, 0);
          stTimeZoneInformation.sdwStandardBias = BitConverter.ToInt32(abTZI, 4);
          stTimeZoneInformation.sdwDaylightBias = BitConverter.ToInt32(abTZI, 8);
          stStandardDate.wYear = BitConverter.ToUInt16(abTZI, 12);
          stStandardDate.wMonth = BitConverter.ToUInt16(abTZI, 14);
          stStandardDate.wDayOfWeek = BitConverter.ToUInt16(abTZI, 16);
          stStandardDate.wDay = BitConverter.ToUInt16(abTZI, 18);
          stStandardDate.wHour = BitConverter.ToUInt16(abTZI, 20);
          stStandardDate.wMinute = BitConverter.ToUInt16(abTZI, 22);
          stStandardDate.wSecond = BitConverter.ToUInt16(abTZI, 24);
          stStandardDate.wMilliseconds = BitConverter.ToUInt16(abTZI, 26);
          stDaylightDate.wYear = BitConverter.ToUInt16(abTZI, 28);
          stDaylightDate.wMonth = BitConverter.ToUInt16(abTZI, 30);
          stDaylightDate.wDayOfWeek = BitConverter.ToUInt16(abTZI, 32);
          stDaylightDate.wDay = BitConverter.ToUInt16(abTZI, 34);
          stDaylightDate.wHour = BitConverter.ToUInt16(abTZI, 36);
          stDaylightDate.wMinute = BitConverter.ToUInt16(abTZI, 38);
          stDaylightDate.wSecond = BitConverter.ToUInt16(abTZI, 40);
          stDaylightDate.wMilliseconds = BitConverter.ToUInt16(abTZI, 42);
          stTimeZoneInformation.stStandardDate = stStandardDate;
          stTimeZoneInformation.stDayLightDate = stDaylightDate;
          // The name passed in is used unchanged as the standard name, and the trimmed Dlt value
          // as the daylight name.
          stTimeZoneInformation.strStandardName = strStandardName;
          stTimeZoneInformation.strDaylightName = strDlt;

          if (false == SetTimeZoneInformation(ref stTimeZoneInformation))
          {
            uint dwError = GetLastError();

            throw new DeviceSettingsException("WindowsCE API function SetTimeZoneInformation failed! Error Code: " + dwError.ToString());
          }


          // Opens HKEY_LOCAL_MACHINE\Time and flushes it so the key is written to storage.
          RegistryKey clRegistryKeyTime = Registry.LocalMachine.CreateSubKey("Time");
          clRegistryKeyTime.Flush();
        }
        else
        {
          // This exception, like any other in the try block, is caught below and rethrown with the
          // generic message, so callers see the outer exception with the specific one as its inner
          // exception.
          throw new DeviceSettingsException("The Timezone " + strStandardName + "was not found!");
        }
      }
      catch (Exception exc)
      {
        throw new DeviceSettingsException("Unexpected Exception in SetTimeZone!", exc);
      }
    }

    public static string strGetTimeZoneStandardName()
    {
      TimeZoneInformation stTimeZoneInformation = new TimeZoneInformation();

      // The return code is not checked; only the standard name of the zone now in effect is
      // returned.
      GetTimeZoneInformation(ref stTimeZoneInformation);

      return stTimeZoneInformation.strStandardName;
    }
  }
}

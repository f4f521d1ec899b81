/*
 * Sets the device's local clock from a DateTime with the Windows CE SetLocalTime call and notifies
 * SystemTimeUpdated subscribers after a successful change. The return value is the jump in whole
 * seconds measured against the clock before the change. A failing call raises
 * DeviceSettingsException carrying the GetLastError code.
 */
using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace DeviceSettings
{
  /// <summary>
  /// Static class to handle system time
  /// </summary>
  public static class SystemTime
  {
    public delegate void SystemTimeUpdatedDelegate();
    public static event SystemTimeUpdatedDelegate SystemTimeUpdated;

    [StructLayout(LayoutKind.Sequential)]
    public struct stSystemTime
    {
      public ushort wYear;
      public ushort wMonth;
      public ushort wDayOfWeek;
      public ushort wDay;
      public ushort wHour;
      public ushort wMinute;
      public ushort wSecond;
      public ushort wMilliseconds;
    }

    [DllImport("coredll.dll", EntryPoint = "GetLocalTime")]
    private static extern void GetLocalTime(ref stSystemTime stSystemTime);

    [DllImport("coredll.dll", EntryPoint = "SetLocalTime")]
    private static extern uint SetLocalTime(ref stSystemTime stSystemTime);
  
    [DllImport("coredll.dll", EntryPoint = "GetSystemTime")]
    private static extern void GetSystemTime(ref stSystemTime stSystemTime);


    [DllImport("coredll.dll", EntryPoint = "SetSystemTime")]
    private static extern uint SetSystemTime(ref stSystemTime stSystemTime);

    [DllImport("coredll.dll", EntryPoint = "GetLastError")]
    private static extern uint GetLastError();

    public static int sdwSetSystemDateTime(DateTime clDateTime)
    {
      DateTime clNow = DateTime.Now;
      // Ticks are 100 ns, so dividing by 10,000,000 gives seconds, and the cast truncates toward
      // zero: a target 90.7 s ahead gives 90, and one 2.5 s behind gives -2.
      int sdwDifference = (int)((clDateTime.Ticks - clNow.Ticks) / 10000000.0);

      stSystemTime stNewTime = new stSystemTime();

      stNewTime.wYear = (ushort) clDateTime.Year;
      stNewTime.wMonth = (ushort)clDateTime.Month;
      stNewTime.wDay = (ushort)clDateTime.Day;
      stNewTime.wHour = (ushort)clDateTime.Hour;
      stNewTime.wMinute = (ushort)clDateTime.Minute;
      // wDayOfWeek and wMilliseconds stay 0, so the sub-second part of clDateTime is dropped.
      stNewTime.wSecond = (ushort)clDateTime.Second;
      
      uint sdwResult = SetLocalTime(ref stNewTime);

      if (sdwResult == 0)
      {
        uint dwError = GetLastError();
        throw new DeviceSettingsException("WindowsCE API function SetLocalTime failed! Error Code: " + dwError.ToString());
      }

      if (SystemTimeUpdated != null)
      {
        SystemTimeUpdated();
      }

      return sdwDifference;
    }
  }
}

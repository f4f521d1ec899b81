/*
 * Reads and writes the display rotation angle in System\GDI\ROTATION under HKEY_LOCAL_MACHINE and
 * maps between angles and Orientation by member name, so Orientation needs members named Twelve,
 * Three, Six and Nine, matched case-insensitively. GetOrientation must run before SetOrientation,
 * because only it opens the key that SetOrientation writes to.
 */
using System;
using Microsoft.Win32;
using Configuration;

namespace DeviceSettings
{
  /// <summary>
  /// Static class to handle orientation of display/touch panel
  /// </summary>
  internal static class DisplayRotation
  {
    /// <summary>
    /// Rotation angles of the device
    /// </summary>
    private enum Rotation
    {
      Twelve = 0,
      Three = 270,
      Six = 180,
      Nine = 90
    };

    private const string m_cstrRegistryKeyOrientation = "System\\GDI\\ROTATION";
    private const string m_cstrRegistryValueOrienation = "Angle";
    private static RegistryKey m_clRegistryKeyOrientation;

    public static Orientation GetOrientation()
    {
      Rotation enRotation;
      Orientation enOrientation = (Orientation)0;

      m_clRegistryKeyOrientation = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyOrientation);
      // The stored DWORD is unboxed into Rotation, so 270 becomes Three, and the name Three is
      // then parsed into Orientation; a missing value unboxes null and throws.
      enRotation = (Rotation)m_clRegistryKeyOrientation.GetValue(m_cstrRegistryValueOrienation);
      enOrientation = (Orientation) Enum.Parse(enOrientation.GetType(), enRotation.ToString(), true);

      return enOrientation;
    }

    public static void SetOrientation(Orientation enOrientation)
    {
      Rotation enRotation = Rotation.Twelve;

      enRotation = (Rotation) Enum.Parse(enRotation.GetType(), enOrientation.ToString(), true);

      m_clRegistryKeyOrientation.SetValue(m_cstrRegistryValueOrienation, (int) enRotation);
    }
  }
}

/*
 * Backup keeps the touch calibration string from HARDWARE\DEVICEMAP\TOUCH in memory, and Restore
 * writes it back; the key is opened once in the static constructor. Backup must run before
 * Restore, which throws DeviceSettingsException when nothing, or an empty string, was saved.
 */
using Microsoft.Win32;

namespace DeviceSettings
{
  /// <summary>
  /// Static class to handle touch calibration
  /// </summary>
  internal static class TouchCalibration
  {
    private const string m_cstrRegistryKeyCalibration = "HARDWARE\\DEVICEMAP\\TOUCH";
    private const string m_cstrRegistryValueCalibrationData = "CalibrationData";
    private static string m_strCalibrationData;

    private static RegistryKey m_clRegistryKeyCalibration;

    static TouchCalibration()
    { 
      m_clRegistryKeyCalibration = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyCalibration);
    }

    public static void Backup()
    {
      // Overwrites any earlier copy; a missing value stores null, and a later Restore then throws.
      m_strCalibrationData = (string) m_clRegistryKeyCalibration.GetValue(m_cstrRegistryValueCalibrationData);
    }

    public static void Restore()
    {
      if (m_strCalibrationData != null && m_strCalibrationData != "")
      {
        m_clRegistryKeyCalibration.SetValue(m_cstrRegistryValueCalibrationData, m_strCalibrationData);
      }
      else
      {
        throw new DeviceSettingsException("No valid calibration has been stored! Use Backup to store the current calibration data");
      }
    }
  }
}

// Stand-in for two programs of the device image that the device program (022_GUI) starts:
// \Windows\TouchCalibration.exe stores a new touch calibration in the registry (there is no touch
// screen to calibrate here: the calibration of the full 800 x 480 screen is stored), and
// \Windows\SaveRegistry.exe saves the registry to persistent storage. The file name decides which.
using System;
using Microsoft.Win32;

namespace TouchCalibration
{
    public static class Program
    {
        public static void Main(string[] astrArguments)
        {
            if (System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]).StartsWith("SaveRegistry", StringComparison.OrdinalIgnoreCase))
            {
                Registry.LocalMachine.Flush();
                Console.Error.WriteLine("SaveRegistry: registry saved");
            }
            else
            {
                RegistryKey clKey = Registry.LocalMachine.CreateSubKey("HARDWARE\\DEVICEMAP\\TOUCH");
                clKey.SetValue("CalibrationData", "400,240 0,0 799,0 799,479 0,479");
                clKey.Close();
                Console.Error.WriteLine("TouchCalibration: calibration stored");
            }
        }
    }
}

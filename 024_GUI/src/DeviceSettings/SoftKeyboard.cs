/*
 * Shows or hides the Windows CE software input panel through SipShowIM, turning a false return
 * into a DeviceSettingsException that carries the GetLastError code.
 */
using System.Runtime.InteropServices;

namespace DeviceSettings
{
    internal static class SoftKeyboard
    {
        #region Constants
        /// <summary>
        /// On and off values for SipShowIM; Show and Hide pass the same values as the literals 1
        /// and 0.
        /// </summary>
        private const uint SIPF_OFF = 0x00000000;
        private const uint SIPF_ON = 0x00000001;
        #endregion

        #region Dll imports;
        [DllImport("coredll.dll")]
        private static extern uint GetLastError();

        [DllImport("coredll.dll")]
        private static extern bool SipShowIM(uint dwOnOff);
        #endregion

        #region Public interface
        public static void Show()
        {
            bool boResult = SipShowIM(1);
            if (boResult == false)
            {
                // Read right after the failed call, so the code belongs to SipShowIM.
                uint dwLastError = GetLastError();
                throw new DeviceSettingsException("Error showing the soft keyboard! WinAPI Error Code: " + dwLastError);
            }

        }

        public static void Hide()
        {
            bool boResult = SipShowIM(0);
            if (boResult == false)
            {
                uint dwLastError = GetLastError();
                throw new DeviceSettingsException("Error hiding the soft keyboard! WinAPI Error Code: " + dwLastError);
            }

        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Microsoft.Win32;

namespace DeviceSettings
{
    /// <summary>
    /// Summary description for UserAccounts.
    /// </summary>
    internal static class UserAccounts
    {
        // Account database
        [DllImport("Ntlmssp.dll")]
        private static extern bool NTLMSetUserInfo(string pszUser, string pszPassword);
        [DllImport("Ntlmssp.dll")]
        private static extern bool NTLMDeleteUser(string pszUser);
        [DllImport("Ntlmssp.dll")]
        unsafe private static extern bool NTLMEnumUser(UInt32 dwIndex, char* pszUser, ref UInt32 pcchUser);

        const string m_cstrRegistryKeyFtpD = "Comm\\FTPD";
        /// <summary>
        /// Only one user can be enabled; writing replaces the whole list.
        /// </summary>
        const string m_cstrRegistryValueUserList = "UserList"; // registry value where the enabled user list is stored - on CE only ONE user can be enabled
        const string m_cstrRegistryValueFtpEnable = "IsEnabled";
        const string m_cstrRegistryValueAllowAnonymous = "AllowAnonymous";
        const string m_cstrRegistryValueDefaultDir = "DefaultDir";

        const byte m_cbMaxNrOfChars = 50;
        [StructLayout(LayoutKind.Sequential)]
        unsafe private struct tStData
        {
            public unsafe fixed char achData[m_cbMaxNrOfChars]; /* data-buffer */
        }



        /// <summary>
        /// Checks if the FTP is enabled in the registration database
        /// </summary>
        /// <returns>True if the FTP-Server is enabled</returns>
        public static bool boFtpEnabled()
        {
            bool boRetVal;
            RegistryKey clRegistryKeyFtpD = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyFtpD);
            object objCurVal = clRegistryKeyFtpD.GetValue(m_cstrRegistryValueFtpEnable);
            // A missing IsEnabled counts as disabled.
            boRetVal = (objCurVal != null) && (((int)objCurVal) > 0);
            return (boRetVal);
        }
        public static void SetFtpServerState(bool boEnable)
        {
            int fl;
            const int nonanonymousaccess = 0;
            RegistryKey clRegistryKeyFtpD = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyFtpD);
            if (boEnable)
            {
                fl = 1;
                // When enabling, the default directory is set and anonymous login is turned off
                // (0) each time.
                clRegistryKeyFtpD.SetValue(m_cstrRegistryValueDefaultDir, GUI.GUI.cstrFTPExchangeDirectory, RegistryValueKind.String);
                clRegistryKeyFtpD.SetValue(m_cstrRegistryValueAllowAnonymous, nonanonymousaccess);

            }
            else
            {
                fl = 0;
            }
            // Written without Flush, unlike SetFtpUser.
            clRegistryKeyFtpD.SetValue(m_cstrRegistryValueFtpEnable, fl);
        }

        /// <summary>
        /// Stores the FTP user in the registration database
        /// </summary>
        /// <param name="strUser">User name (there can only be one on CE)</param>
        public static void SetFtpUser(string strUser)
        {
            RegistryKey clRegistryKeyFtpD = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyFtpD);
            clRegistryKeyFtpD.SetValue(m_cstrRegistryValueUserList, strUser);
            clRegistryKeyFtpD.Flush();
        }

        /// <summary>
        /// Deletes a user
        /// </summary>
        /// <param name="strUser">name of the userr</param>
        public static void DeleteUser(string strUser)
        {
            // Failure throws DeviceSettingsException, so DeleteAllUsers stops at the first user it
            // cannot delete.
            if (!NTLMDeleteUser(strUser))
            {
                throw new DeviceSettingsException("The user " + strUser + " could not be deleted");
            }
        }

        /// <summary>
        /// deletes all users, needed for cleanup
        /// </summary>
        public static void DeleteAllUsers()
        {
            // Enumeration finishes before deleting, so removing users does not shift the indices
            // NTLMEnumUser is walking.
            List<string> clUsers = clGetUsers();
            foreach (string user in clUsers)
            {
                DeleteUser(user);
            }
        }

        /// <summary>
        /// Adds a user to the registration database.
        /// </summary>
        /// <param name="strUserName">User name</param>
        /// <param name="strPassword">Corresponding password</param>
        public static void AddUser(string strUserName, string strPassword)
        {
            // Add a user
            if (!NTLMSetUserInfo(strUserName, strPassword))
            {
                throw new DeviceSettingsException("The user " + strUserName + " could not be added!");
            }
        }


        /// <summary>
        /// Reads all current users form the registration database
        /// </summary>
        /// <returns>List of defined users</returns>
        unsafe public static List<string> clGetUsers()
        {
            List<string> clUserNames = new List<string>();
            char* achName;                  /* buffer for user name */
            tStData stData;
            uint dwIndex = 0;
            UInt32 dwSize;                  /* buffer */
            bool boSucc;

            achName = (char*)&stData;

            //Enumerate a user
            do
            {
                // Reset each pass because NTLMEnumUser updates dwSize; the buffer holds 50 chars.
                dwSize = m_cbMaxNrOfChars;
                boSucc = NTLMEnumUser(dwIndex, achName, ref dwSize);
                if (boSucc)
                {
                    // The string takes all 50 chars of the buffer, including the zero terminator
                    // and any leftover characters after it.
                    string tst = new string(stData.achData);
                    clUserNames.Add(tst);
                }
                dwIndex++;
            } while (boSucc);

            return (clUserNames);
        }
    }
}

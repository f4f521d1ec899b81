/*
 * Manages FTP server settings in the registry and NTLM user accounts through Ntlmssp.dll. The FTP
 * methods open the Comm\FTPD key under HKEY_LOCAL_MACHINE, creating it if absent, then read or
 * write its values. The account methods wrap the NTLM add, delete and enumerate calls, throwing
 * DeviceSettingsException when one reports failure. DeleteAllUsers builds on the other two, taking
 * the full list from clGetUsers and then deleting each name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace DeviceSettings
{
    internal static class UserAccounts
    {
        #region private data type
        private unsafe struct tStData
        {
            /// <summary>
            /// Fixed 50-char buffer that NTLMEnumUser fills with one user name; keeping it in a
            /// stack struct lets its address be passed without pinning.
            /// </summary>
            public unsafe fixed char achData[m_cbMaxNrOfChars];
        }
        #endregion
        
 
        #region Constants
        private const string m_cstrRegistryKeyFtpD = "Comm\\FTPD";
        private const string m_cstrRegistryValueUserList = "UserList";
        private const string m_cstrRegistryValueFtpEnable = "IsEnabled";
        private const string m_cstrRegistryValueAllowAnonymous = "AllowAnonymous";
        private const string m_cstrRegistryValueDefaultDir = "DefaultDir";

        private const byte m_cbMaxNrOfChars = 50;
        #endregion

        #region Dll Imports
        [DllImport("Ntlmssp.dll")]
        static extern bool NTLMSetUserInfo(string pszUser, string pszPassword);

        [DllImport("Ntlmssp.dll")]
        static extern bool NTLMDeleteUser(string pszUser);

        [DllImport("Ntlmssp.dll")]
        unsafe static extern bool NTLMEnumUser(UInt32 dwIndex, char* pszUser, ref UInt32 pcchUser);
        #endregion

        #region Public interface
        public static bool boFtpEnabled()
        {
            // CreateSubKey opens the key or creates it, so a missing key yields false instead of
            // throwing.
            RegistryKey rkFtpDKey = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyFtpD);
            object obj = rkFtpDKey.GetValue(m_cstrRegistryValueFtpEnable);
            // A missing value counts as disabled and any positive value as enabled; the cast
            // expects an integer value, the type SetFtpServerState writes.
            bool boEnabled = (obj != null && (int)obj > 0);
            return boEnabled;
        }

        public static void SetFtpServerState(bool boEnable)
        {
            const int iAllowAnonymous = 0;
            int iEnable;

            RegistryKey rkFtpDKey = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyFtpD);

            // The directory and anonymous settings are written only when enabling; disabling
            // changes IsEnabled alone and leaves the other values as they were.
            if (boEnable)
            {
                iEnable = 1;
                // EXCHANGE Directory must exist
                rkFtpDKey.SetValue(m_cstrRegistryValueDefaultDir, GUI.GUI.cstrFTPExchangeDirectory, RegistryValueKind.String);
                // It is not allowed to log in as an Anonymous user
                rkFtpDKey.SetValue(m_cstrRegistryValueAllowAnonymous, iAllowAnonymous);
            }
            else
            {
                iEnable = 0;
            }
            rkFtpDKey.SetValue(m_cstrRegistryValueFtpEnable, iEnable);
        }

        public static void SetFtpUser(string strUser)
        {
            RegistryKey rkFtpDKey = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyFtpD);
            // Replaces the whole UserList value with strUser, and Flush commits the key to the
            // registry store at once.
            rkFtpDKey.SetValue(m_cstrRegistryValueUserList, strUser);
            rkFtpDKey.Flush();
        }

        public static void DeleteUser(string strUser)
        {
            bool boSuccess = NTLMDeleteUser(strUser);

            if (boSuccess == false)
            {
                throw new DeviceSettingsException("The user " + strUser + " could not be deleted");
            }
        }
        
        public static void DeleteAllUsers()
        {
            // The list is taken before any deletion, so removals cannot shift the enumeration
            // indices; the first failed delete throws and leaves the remaining users in place.
            List<string> acstrUsers = clGetUsers();
            foreach (string strUser in acstrUsers)
            {
                DeleteUser(strUser);
            }
        }

        public static void AddUser(string strUserName, string strPassword)
        {
            bool boSuccess = NTLMSetUserInfo(strUserName, strPassword);
            
            if (boSuccess == false)
            {
                throw new DeviceSettingsException("The user " + strUserName + " could not be added!");
            }
        }
        
        /// <summary>
        /// Returns all Configured Users
        /// </summary>
        public static unsafe List<string> clGetUsers()
        {
            List<string> acstrUsers = new List<string>();
            tStData stData;
            UInt32 dwUserIndex = 0;
            char* pszData = (char*)&stData;

            // Indices count up from 0 until NTLMEnumUser returns false, which marks the end of the
            // list.
            while (true)
            {
                // Reset on each pass because the call takes it by ref and may change it; 50
                // matches the size of achData. The name is then read from the buffer up to its
                // terminating null.
                UInt32 dwNameLength = 50;
                // Try to read the next User
                if (NTLMEnumUser(dwUserIndex, pszData, ref dwNameLength) == false)
                {
                    // No more Users available
                    break;
                }

                // Add Username to the Usernames resulttable
                string strUserName = new string(stData.achData);

                acstrUsers.Add(strUserName);
                dwUserIndex++;
            }
            return acstrUsers;
        }
        #endregion
    }
}

using System;
using Microsoft.Win32;

namespace DeviceSettings
{
    /// <summary>
    /// Gives access to Version-Inforamtion like build date and article number
    /// </summary>
    public static class OSVersion
    {
        const string m_cstrRegistryKeyArticleNr = @"SOFTWARE\Mikrap\MNImage\Version";       
        const string m_cstrRegistryValueArticleNr = @"ArticleNr";

        const string m_cstrRegistryKeyBuildDate = @"SOFTWARE\Mikrap\MNImage\Version";       
        const string m_cstrRegistryValueBuildDate = @"BuildDate";

        /// <summary>
        /// Returns the Article-Number
        /// </summary>
        /// <returns>Article-Number</returns>
        public static string strGetArticleNr()
        {
            string strArticleNr;                        /* Article number */

            // Both values are read from the same key and are null when absent.
            RegistryKey clRegistryKeyArticleNr = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyArticleNr);
            strArticleNr = (string)clRegistryKeyArticleNr.GetValue(m_cstrRegistryValueArticleNr);

            return (strArticleNr);
        }


        /// <summary>
        /// Returns the buildate of the running  operationsystem
        /// </summary>
        /// <returns>Build date</returns>
        public static string strGetBuildDate()
        {
            string strBuildDate;                     /* Build date */

            RegistryKey clRegistryKeyBuildDate = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyBuildDate);
            strBuildDate = (string)clRegistryKeyBuildDate.GetValue(m_cstrRegistryValueBuildDate);

            return (strBuildDate);
        }

    }
}

/*
 * Holds system information in two public lists, one for hardware entries and one for software
 * entries. The constructor creates both lists empty, so callers can add to them without null
 * checks. Each nested entry class starts every string field as an empty string, not null.
 */
#region Using directives

using System.Collections.Generic;

#endregion

namespace Commissioning
{
    public class SystemInformation
    {
        public List<HardwareEntry> clHardwareEntries;
        public List<SoftwareEntry> clSoftwareEntries;

        public SystemInformation()
        {
            clHardwareEntries = new List<HardwareEntry>();
            clSoftwareEntries = new List<SoftwareEntry>();
        }

        public class HardwareEntry
        {
            /// <summary>
            /// These constants are the known values for strType, but the field is a plain string,
            /// so other values are not rejected.
            /// </summary>
            public const string cstrTypeHardDisk = "harddisk";
            public const string cstrTypeFlashCard = "flashcard";
            public string strType;
            /// <summary>
            /// Free and total sizes are stored as unparsed text.
            /// </summary>
            public string strSizeFree;
            public string strSizeTotal;

            public HardwareEntry()
            {
                strType = "";
                strSizeFree = "";
                strSizeTotal = "";
            }

        }
        public class SoftwareEntry
        {
            public string strFile;
            public string strModule;
            public string strVersion;
            public string strTimeStamp;
            public SoftwareEntry()
            {
                strFile = "";
                strModule = "";
                strVersion = "";
                strTimeStamp = "";
            }
        }
    }
}

using System.Collections.Generic;

namespace TableManagement
{
    /// <summary>
    /// Holds the communication objects in list order together with the RAM pointer for their flags.
    /// </summary>
    internal class CommunicationObjectTable : Table
    {
        public const ushort cwStartAddressPointer = 0x0804;

        public const byte cbEntrySize = 4;

        /// <summary>
        /// Number of the first internal object; object number N is entry N - 256 of the list.
        /// </summary>
        public const ushort cwInternalObjectNumberStart = 256;

        public ushort wRamFlagsPointer;
        public List<CommunicationObject> clCommunicationObjects;

        public CommunicationObjectTable()
        {
            // 0xFFFF marks a flags pointer that has not been assigned yet.
            wRamFlagsPointer = 0xFFFF;
            clCommunicationObjects = new List<CommunicationObject>();
        }
    }
}

namespace BslProg
{
    namespace ProtocolHandler
    {
        public enum BslUtility : ushort
        {
            /// <summary>
            /// Zero marks an invalid address, so a real block cannot be placed at 0x0000.
            /// </summary>
            AddressInvalid = 0x0000,                                        // Invalid address
            AddressInitSaveStackPointer = 0x0c22,                           // Initial save Stack Pointer
            DummyAddress = 0xfffe,                                          // Dummy address
            DummyLength = 0x0000,                                           // Dummy length
            /// <summary>
            /// All three patterns share the high byte 0xa5. The low byte 02, 04 or 06 selects
            /// segment, main or all.
            /// </summary>
            ErasePatternSegment = 0xa502,                                   // Erase segment
            ErasePatternMain = 0xa504,                                      // Erase main
            ErasePatternAll = 0xa506,                                       // Erase All
        }
    }
}

namespace BslProg
{
    namespace ProtocolHandler
    {
        // Specifies BSL driver properties
        public enum BslDriver : ushort
        {
            // BSL driver property for the name of size of ram required by the bootstrap loader driver of version 1.60
            RamSizeBslDriverV160Complete = 1094,
            /// <summary>
            /// The reduced V1.60 driver needs 488 bytes against 1094 for the complete one.
            /// </summary>
            RamSizeBslDriverV160Reduced = 488,

            // BSL driver property for the name of size of ram required by the bootstrap loader driver of version 1.10 with patch
            RamSizeBslDriverV110Patch = 226,

            // BSL driver property for the name of the start address of the RAM occupied by the bootstrap loader
            AddressStartRamBslDriverV160 = 548,
            /// <summary>
            /// The V1.10 driver starts at 544 (0x220), four bytes below the V1.60 start at 548
            /// (0x224).
            /// </summary>
            AddressStartRamBslDriverV110 = 544,

            // BSL driver property for the name of the start address of the BSL start address
            AddressStartRomBslDriver = 3072,

            // BSL driver property for the name of the start address of the BSL error buffer address
            AddressRamBslErrorBuffer = 512,

            // BSL driver property for the name of the length of the BSL error buffer memory
            LengthRamBslErrorBuffer = 2,

            // BSL driver property for the name of the versions of the BSL driver
            VersionV110 = 0x110,
            /// <summary>
            /// Versions are written as hex digits, so 0x140 stands for 1.40. This gives the
            /// ordering V110 &lt; V140 &lt; V160.
            /// </summary>
            VersionV140 = 0x140,
            VersionV160 = 0x160,
        }
    }
}

namespace BslProg
{
    namespace ProtocolHandler
    {
        // Specifies BSL frame properties: byte positions, header and answer bytes, lengths
        public static class BslFrame
        {
            // Byte positions within a frame: HDR CMD L1 L2 AL AH LL LH D1 ... Dn CKL CKH
            public enum EnIndex : byte
            {
                Header = 0,
                Command,
                Length1,
                Length2,
                AddressLow,
                AddressHigh,
                DataLengthLow,
                DataLengthHigh,
                Data,
            }

            public enum Header : byte
            {
                Data                       = 0x80,          // Header for protocol handler (UART)
                /// <summary>
                /// Sync equals Header (0x80), so by value the two cannot be told apart.
                /// </summary>
                Sync                       = 0x80,          // Sync-byte (optional) for protocol handler (UART)
            }

            public enum ReceiveMessage : byte
            {
                Ack                        = 0x90,          // The data was received correctly
                Nak                        = 0xa0,          // BSL command syntax error
                NakFormat                  = 0x70,          // BSL command failed
            }

            /// <summary>
            /// LengthHeader and LengthCommand share 0x01.
            /// </summary>
            public const byte LengthHeader                   = 0x01;          // Length of a header in bytes
            public const byte LengthCommand                  = 0x01;          // Length of a command in bytes
            public const byte LengthSubFrameCount            = 0x02;          // Length of a sub-frame count field (L1, L2) in bytes
            public const byte LengthAddress                  = 0x02;          // Length of an address field in bytes
            public const byte LengthDataCount                = 0x02;          // Length of a data count field in bytes
            public const byte LengthAddressAndLength         = LengthAddress + LengthDataCount;                    // Length of address and data count fields
            public const byte LengthMetaData                 = LengthHeader + LengthCommand + LengthSubFrameCount; // Bytes in front of address (request) or data (response)
            public const byte LengthDataMax                  = 0xfa;          // Maximum length of a data in bytes
            public const byte LengthChecksum                 = 0x02;          // Length of a check sum field in bytes
            /// <summary>
            /// 0x104 = 260 bytes: 250 data bytes plus header 1, command 1, sub-frame count 2,
            /// address 2, data count 2 and checksum 2.
            /// </summary>
            public const ushort LengthFrameMax               = 0x104;         // Maximum length of a single frame in bytes
            public const byte LengthAckNackByte              = 0x01;          // Length of an acknowledge in bytes
            public const byte LengthRepeatMax                = LengthAddressAndLength + LengthDataMax + 1; // L1/L2 must stay below this
            public const byte MinTelegramLength              = LengthMetaData + LengthChecksum;             // Shortest response frame
            public const byte UnusedData                     = 0xff;          // Filler byte for word alignment; leaves erased flash unchanged

            /// <summary>
            /// 0x20 = 32 password bytes.
            /// </summary>
            public const byte LengthPassword                 = 0x20;          // BSL password length
            /// <summary>
            /// 0x10 = 16 bytes of data returned for the version request.
            /// </summary>
            public const byte LengthBslVersion               = 0x10;          // CmdRecieveBslVerion's return data length
        }
    }
}

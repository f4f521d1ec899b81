namespace BslProg
{
    namespace ProtocolHandler
    {
        // Specifies BSL frame properties
        public enum BslFrame : ushort
        {
            /// <summary>
            /// LengthHeader and LengthCommand share 0x01, so a lookup by value returns either name.
            /// </summary>
            LengthHeader                   = 0x01,          // Length of a header in bytes
            LengthCommand                  = 0x01,          // Length of a command in bytes
            LengthSubFrameCount            = 0x02,          // Length of a sub-frame count field in bytes
            LengthAddress                  = 0x02,          // Length of an address field in bytes
            LengthDataCount                = 0x02,          // Length of a data count field in bytes
            LengthDataMax                  = 0xfa,          // Maximum length of a data in bytes
            LengthCheckSum                 = 0x02,          // Length of a check sum field in bytes
            /// <summary>
            /// 0x104 = 260 bytes: 250 data bytes plus header 1, command 1, sub-frame count 2,
            /// address 2, data count 2 and checksum 2.
            /// </summary>
            LengthFrameMax                 = 0x104,         // Maximum length of a single frame in bytes
            LengthAcknowledge              = 0x01,          // Length of an acknowledge in bytes

            Header                         = 0x80,          // Header for protocol handler (UART)
            /// <summary>
            /// Sync equals Header (0x80), so by value the two cannot be told apart.
            /// </summary>
            Sync                           = 0x80,          // Sync-byte (optional) for protocol handler (UART)

            DataAck                        = 0x90,          // The data was received correctly
            DataNack                       = 0xa0,          // BSL command syntax error
            DataNackCmdFailed              = 0x70,          // BSL command failed

            /// <summary>
            /// 0x20 = 32 password bytes.
            /// </summary>
            LengthPassword                 = 0x20,          // BSL password length
            /// <summary>
            /// 0x10 = 16 bytes of data returned for the version request.
            /// </summary>
            LengthCmdReceiveBslVersionData = 0x10,          // CmdRecieveBslVerion's return data length   
        }
    }
}

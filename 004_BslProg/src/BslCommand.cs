namespace BslProg
{
    namespace ProtocolHandler
    {
        /// <summary>
        /// Values are not in numeric order. CmdSetMemoryOffset (0x21) is the only odd code.
        /// </summary>
        public enum BslCommand : byte
        {
            CmdTransmitData       = 0x12,   // Transmit data from PC (Mico Computer) to EEM (BSL command specific)
            CmdTransmitPassword   = 0x10,   // Transmit password to be compared with those stored in the Flash
            CmdEraseSegment       = 0x16,   // Erase a segment of Flash (or not) depending on data sent in the frame
            /// <summary>
            /// This shares 0x16 with CmdEraseSegment, so a switch or ToString on the value cannot
            /// tell the two apart. The erase pattern sent in the frame selects the action.
            /// </summary>
            CmdEraseMainOrInfo    = 0x16,   // Erase a segment of Flash (or not) depending on data sent in the frame
            CmdMassErase          = 0x18,   // Erase all main Flash memory (clear of security locks happens here)
            CmdLoadProgramCounter = 0x1a,   // Put a new value in the Program Counter and start user program from there
            CmdReceiveData        = 0x14,   // Receive data from EEM to transfer to a PC (Mico Computer)
            CmdEraseCheck         = 0x1c,   // Erase check
            CmdReceiveBslVersion  = 0x1e,   // Receive Bootstrap Loader version
            CmdChangeBaudRate     = 0x20,   // Change the baud rate of the serial communication
            CmdSetMemoryOffset    = 0x21,   // Set memory offset used for RX and TX commands 

            // The names the programmer uses, seen from the loader (Rx: the loader receives)
            RxPassword            = CmdTransmitPassword,
            RxDataBlock           = CmdTransmitData,
            TxDataBlock           = CmdReceiveData,
            EraseSegment          = CmdEraseSegment,
            MassErase             = CmdMassErase,
            RxDataBlockFast       = CmdLoadProgramCounter,  // sent with an address only: the loader jumps there
            RxBslVersion          = CmdEraseCheck,          // sent with an address range: ACK when blank, NAK otherwise
            ConfigurationFrecuency = CmdChangeBaudRate,     // the address and length fields carry the baud rate setting
        }
    }
}

namespace BslProg.ProtocolHandler
{
    /// <summary>
    /// Holds the address, length and data for one boot loader operation. The 250-byte buffer is
    /// allocated once and reused.
    /// </summary>
    class BslDataBuffer
    {

#region Constructor

        /// <summary>
        /// Class constructor
        /// </summary>
        public BslDataBuffer()
        {
            wAddress = 0;
            bDataLength = 0;
            abData = new byte[250]; // Set to maximum value
        }

#endregion


#region Member Variables

        /// <summary>address for next operation</summary>
        public  ushort wAddress;
        /// <summary>length for next operation</summary>
        public	byte bDataLength;
        /// <summary>pointer to data buffer</summary>
        public  byte[] abData;

#endregion

    }

}

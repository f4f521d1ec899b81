using System;

namespace FileHandling.Coding
{
    /// <summary>
    /// Map lookup entry. strLabel is the text to find, and wAddress stays 0 unless a line with the
    /// label is parsed.
    /// </summary>
    public class FileRecordMap
    {
        public String strLabel;
        public UInt16 wAddress;

        public FileRecordMap()
        {
            strLabel = "";
            wAddress = 0;
        }
    }


    /// <summary>
    /// Hex line record. abData is fixed at 16 bytes, matching the 43-char line limit, and only the
    /// first bDataLength bytes are meaningful.
    /// </summary>
    public class FileRecordHex
    {
        // record length
        public byte bDataLength;
        // record address
        public UInt16 wAddress;
        // record type
        public HexRecordType enRecordType;
        // record data stream
        public byte[] abData;
        // record checksum
        public byte bCheckSum;


        public FileRecordHex()
        {
            bDataLength = 0;
            wAddress = 0;
            enRecordType = HexRecordType.Data;
            abData = new byte[16];
            bCheckSum = 0;
        }

    }

    // Class containing the txt file record for parser to read into
    public class FileRecordTxt
    {
        // record length
        public byte bDataLength;
        // record address
        public UInt16 wAddress;
        // end of file byte
        public Boolean boEndOfFile;
        // record data stream
        public byte[] abData;

        /// <summary>
        /// Txt data line record. The 16-byte abData matches the 32-digit data line limit.
        /// </summary>
        public FileRecordTxt()
        {
            bDataLength = 0;
            wAddress = 0;
            boEndOfFile = false;
            abData = new byte[16];
        }

    }
}

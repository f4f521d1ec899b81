using System;
using System.IO;
using System.Text;

namespace FontFileHandling {
        /// <summary>
        /// This class represents a font file.
        /// </summary>
        public class FontFile {

                /// <summary>
                /// These sizes follow the TrueType/OpenType layout: the offset table uses 12 bytes,
                /// each table directory entry 16, the name table header 6, and each name record 12.
                /// </summary>
                private const ushort m_cwHeaderSize = 12;
                private const ushort m_cwTablesDirectorySize = 16;
                private const ushort m_cwNameTableHeaderSize = 6;
                private const ushort m_cwNameRecordSize = 12;

                /// <summary>
                /// This property defines the name of the font.
                /// </summary>
                public string strFontName;

                // This field contains the Major Version of the font file.
                private ushort m_wMajorVersion;

                // This field contains the Minor Version of the font file.
                private ushort m_wMinorVersion;

                // This field contains the count of the font file tables. 
                private ushort m_wNumOfTables;

                // This field contains the CheckSum of the font file tables.
                private uint m_dwCheckSum;

                // This field contains the offset of the font file tables.
                private uint m_dwOffset;

                // This field contains the length of the font file tables.
                private uint m_dwLength;

                // This field contains the Font Selector.
                private ushort m_wFSelector;

                // This field contains the count of the font's name records.
                private ushort m_wNameRecordsCount;

                // This field contains the storage offset of the name records.
                private ushort m_wStorageOffset;

                // This field contains the Platform Id.
                private ushort m_wPlatformId;

                // This field contains the Encoding Id.
                private ushort m_wEncodingId;

                // This field contains the Name Id.
                private ushort m_wNameId;

                // This field contains the String Length.
                private ushort m_wStringLength;

                // This field contains the String's Offset.
                private ushort m_wStringOffset;

                // This field contains the Tag of the font file.
                private byte []m_abTag = new byte[4];

                // This field contains the FileStream of the font file.
                private FileStream m_clFontFileStream;

                /// <summary>
                /// This constructor creates an instance of the class FontFile.
                /// </summary>
                /// <param name="strFontFilePath">This parameter defines the path of the font file.</param>
                public FontFile(string strFontFilePath) {

                        // The existence check gives a clear FontFileException before FileStream
                        // would throw its own exception.
                        if(!File.Exists(strFontFilePath)) {
                                throw new FontFileException("The Font File: " + strFontFilePath + " does not exist!");
                        }

                        // The using block disposes the stream when the constructor ends, so
                        // m_clFontFileStream must not be used after construction.
                        using (m_clFontFileStream = new FileStream(strFontFilePath, FileMode.Open, FileAccess.Read)) {

                        // Read the font file header

                        byte []abFileHeader = new byte[m_cwHeaderSize];
                        // Read's return count is not checked; a file shorter than the header
                        // leaves zero bytes in the buffer, and those fail the version check below.
                        m_clFontFileStream.Read(abFileHeader, 0, m_cwHeaderSize);

                        byte []abVersion = new byte[2];

                        // Get the Major version
                        Array.Copy(abFileHeader, 0, abVersion, 0, 2);
                        // Font files store integers big-endian, while BitConverter reads in
                        // machine order, little-endian on this platform, so the bytes are reversed
                        // first. Example: bytes 00 01 become 01 00, which is read as 1.
                        abVersion = ChangeByteOrder(abVersion);
                        m_wMajorVersion = BitConverter.ToUInt16(abVersion, 0);
                        
                        // Get the Minor Version
                        Array.Copy(abFileHeader, 2, abVersion, 0, 2);
                        abVersion = ChangeByteOrder(abVersion);
                        m_wMinorVersion = BitConverter.ToUInt16(abVersion, 0);

                        // Get the Num of Tables
                        Array.Copy(abFileHeader, 4, abVersion, 0, 2);
                        abVersion = ChangeByteOrder(abVersion);
                        m_wNumOfTables = BitConverter.ToUInt16(abVersion, 0);

                        // Only version 1.0 is accepted; any other header version is rejected as an
                        // invalid font file.
                        if(m_wMajorVersion != 1 || m_wMinorVersion != 0) {
                                throw new FontFileException("Invalid Font File: " + strFontFilePath);
                        }

                        // CheckSum, Offset, Length, fSelector are 4 bytes length variables.
                        // Read the tables header for every table and seek to the next one.
                        // When find the name table, define the offset and length to get the font info.

                        byte []abTableHeader;
                        bool boFound = false;
                        string strTag;

                        // Directory entries follow the header back to back, so each Read continues
                        // from the previous position without seeking.
                        for(ushort i = 0; i < m_wNumOfTables; i++) {

                                abTableHeader = new byte[m_cwTablesDirectorySize];
                                m_clFontFileStream.Read(abTableHeader, 0, m_cwTablesDirectorySize);
                                Array.Copy(abTableHeader, 0, m_abTag, 0, 4);

                                // The tag is compared without regard to case, so "NAME" would
                                // match as well as "name".
                                strTag = strAsciiToString(m_abTag, Encoding.ASCII);

                                // When the name TAG will be found, assign the proper values and get out from the loop.
                                if(strTag.ToLower() == "name") {

                                        byte []abData = new byte[4];
                                        boFound = true;

                                        // Bytes 4 to 7 of the entry hold the checksum and are
                                        // skipped; the name table offset is at byte 8 and its
                                        // length at byte 12.
                                        Array.Copy(abTableHeader, 8, abData, 0, 4);
                                        abData = ChangeByteOrder(abData);
                                        m_dwOffset = BitConverter.ToUInt32(abData, 0);

                                        Array.Copy(abTableHeader, 12, abData, 0, 4);
                                        abData = ChangeByteOrder(abData);
                                        m_dwLength = BitConverter.ToUInt32(abData, 0);
                                        break;
                                }
                        }

                        if(boFound) {

                                // NameTableHeader length = 6 Bytes !!!
                                m_clFontFileStream.Seek(m_dwOffset, SeekOrigin.Begin);
                                byte []abNameTableHeader = new byte[m_cwNameTableHeaderSize];
                                // The first two bytes of the name table header hold the format and
                                // are not read; the record count is at byte 2 and the storage
                                // offset at byte 4.
                                m_clFontFileStream.Read(abNameTableHeader, 0, m_cwNameTableHeaderSize);

                                byte []abNameData = new byte[2];

                                // Get the Name Records count and the Storage Offset.
                                Array.Copy(abNameTableHeader, 2, abNameData, 0, 2);
                                abNameData = ChangeByteOrder(abNameData);
                                m_wNameRecordsCount = BitConverter.ToUInt16(abNameData, 0);

                                Array.Copy(abNameTableHeader, 4, abNameData, 0, 2);
                                abNameData = ChangeByteOrder(abNameData);
                                m_wStorageOffset = BitConverter.ToUInt16(abNameData, 0);
                        }
                        // Font file name table was not found.
                        else {
                                // A font without a name table is rejected, so strFontName is only
                                // ever filled from a name table.
                                throw new FontFileException("No font name found in the File: " + strFontFilePath);
                        }

                        // Seek for the Name Record that contains the font name.
                        // NAme Record length = 12 Bytes !!!
                        byte []abNameRecord = new byte[m_cwNameRecordSize];

                        // The name records follow the 6-byte header directly, so reading starts at
                        // m_dwOffset + 6 without a seek.
                        for(ushort i = 0; i < m_wNameRecordsCount; i++) {
                                m_clFontFileStream.Read(abNameRecord, 0, m_cwNameRecordSize);
                                byte []abData = new byte[2];

                                // Get the Name Id to find the font name record.
                                Array.Copy(abNameRecord, 6, abData, 0, 2);
                                abData = ChangeByteOrder(abData);
                                m_wNameId = BitConverter.ToUInt16(abData, 0);

                                // The Name Id for the Font name is 1.
                                if(m_wNameId == 1) {

                                        // Get the Platform Id.
                                        Array.Copy(abNameRecord, 0, abData, 0, 2);
                                        // Platform and encoding are read only for records with
                                        // name ID 1, because they select how that record's string
                                        // bytes are decoded.
                                        abData = ChangeByteOrder(abData);
                                        this.m_wPlatformId = BitConverter.ToUInt16(abData, 0);

                                        // Get the Encoding Id.
                                        Array.Copy(abNameRecord, 2, abData, 0, 2);
                                        abData = ChangeByteOrder(abData);
                                        m_wEncodingId = BitConverter.ToUInt16(abData, 0);

                                        // Get the string encoding based on the Platform Id and the Encoding Id.
                                        Encoding clEncoding = clGetEncoding();

                                        // Get the String Length.
                                        Array.Copy(abNameRecord, 8, abData, 0, 2);
                                        abData = ChangeByteOrder(abData);
                                        m_wStringLength = BitConverter.ToUInt16(abData, 0);

                                        // Get the String Offset.
                                        Array.Copy(abNameRecord, 10, abData, 0, 2);
                                        abData = ChangeByteOrder(abData);
                                        m_wStringOffset = BitConverter.ToUInt16(abData, 0);

                                        // Save the Stream position because we'll move back for the next name table record.
                                        long lPosition = m_clFontFileStream.Position;

                                        // Create an array to put the string's characters.
                                        byte []abName = new byte[m_wStringLength];

                                        // Seek to the String's offset.
                                        m_clFontFileStream.Seek(m_dwOffset + m_wStringOffset + m_wStorageOffset, SeekOrigin.Begin);

                                        // Read the font's name.
                                        m_clFontFileStream.Read(abName, 0, m_wStringLength);

                                        // An empty string, with a length of zero, is skipped;
                                        // otherwise the first name ID 1 record decides the name.
                                        // If no record qualifies, strFontName stays null.
                                        if(abName.Length > 0) {
                                                strFontName = strAsciiToString(abName, clEncoding);
                                                break;
                                        }
                                        // If the font's name was not found, back to the name table record and find the next name table record.
                                        else {
                                                // The stream position is restored to the end of this
                                                // record so the next loop iteration reads the next
                                                // 12-byte record.
                                                m_clFontFileStream.Seek(lPosition, SeekOrigin.Begin);
                                        }
                                }
                        }
                        }
                }

                /// <summary>
                /// This method returns the encoding based on Platform Id and the Encoding Id.
                /// </summary>
                /// <returns>Returns the encoding based on Platform Id and the Encoding Id.</returns>
                private Encoding clGetEncoding() {

                        // Platform 0 (Unicode) and platform 3 with encoding 1 (Windows Unicode
                        // BMP) store UTF-16 big-endian text; platform 1 (Macintosh) is decoded
                        // here as ASCII.
                        if(m_wPlatformId == 0) {
                                return(Encoding.BigEndianUnicode);
                        }
                        else if(m_wPlatformId == 1) {
                                return(Encoding.ASCII);
                        }
                        else if(m_wPlatformId == 3 && this.m_wEncodingId == 1) {
                                return(Encoding.BigEndianUnicode);
                        }
                        else {
                                throw new FontFileException("Unsupported Character Encoding Platform Id.: " + m_wPlatformId.ToString() + " Encoding Id: " + m_wEncodingId.ToString());
                        }
                }

                /// <summary>
                /// This method converts the ASCII values in an array into a string.
                /// </summary>
                /// <param name="abAsciiData">This parameter defines the array with
                /// the ASCII values.</param>
                /// <param name="clEncoding">This parameter defines the font file encoding.</param>
                /// <returns>Returns the string converted.</returns>
                private string strAsciiToString(byte []abAsciiData, Encoding clEncoding) {

                        // The char array is sized from GetCharCount, so multi-byte encodings get
                        // the right length. Example: 8 bytes of UTF-16BE give 4 characters.
                        char []achChars = new char[clEncoding.GetCharCount(abAsciiData, 0, abAsciiData.Length)];
                        clEncoding.GetChars(abAsciiData, 0, abAsciiData.Length, achChars, 0);

                        string strChars = new string(achChars);
                        return(strChars);
                }

                /// <summary>
                /// This method changes the byte order inside the array as
                /// for example the byte indexed o (at position 0) will be
                /// saved at the last cell, while the byte at position 
                /// AbSource.Length will be saved at the position 0.
                /// </summary>
                /// <param name="abSource">This parameter defines the source array
                /// with the values to change the byte order.</param>
                /// <returns>Returns an array with the byte order changed.</returns>
                private byte []ChangeByteOrder(byte []abSource) {

                        // Returns a new reversed array and leaves the source unchanged. Any length
                        // works, and an empty array returns an empty array.
                        byte []abResult = new byte[abSource.Length];

                        for(uint i = 0; i < abSource.Length; i++) {
                                abResult[i] = abSource[abSource.Length - 1 - i];
                        }

                        return(abResult);
                }
        }

        /// <summary>
        /// This class represents the exceptions for the class FontFile.
        /// </summary>
        public class FontFileException : Exception {

                /// <summary>
                /// This constructor creates an instance of the class FontFileException.
                /// </summary>
                public FontFileException() {
                }

                /// <summary>
                /// This constructor creates an instance of the class FontFileException.
                /// </summary>
                /// <param name="strMessage">This parameter defines the Exception message.</param>
                public FontFileException(string strMessage)
                        : base(strMessage) {
                }

                /// <summary>
                /// This constructor creates an instance of the class FontFileException.
                /// </summary>
                /// <param name="strMessage">This parameter defines the Exception message.</param>
                /// <param name="clInnerException">This parameter defines the Exception
                /// for the Inner Exception.</param>
                public FontFileException(string strMessage, Exception clInnerException)
                        : base(strMessage, clInnerException) {
                }
        }
}

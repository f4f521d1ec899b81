namespace PictureSignature
{
    using System;
    using System.IO;

    #region Signature-Class

    #region PngFileHandler-Class

    /// <summary>
    /// This class can be used to process png - files and manipulate their data.
    /// It is mainly designed for clearing or inserting signature chunks into the file.
    /// Signature chunks are proprietary chunk - types written into PNG files in order to
    /// identificate their manufacturer.
    /// The class works only with PNG version 1.0.
    /// </summary>
    internal class PngFileHandler
    {
        /// <summary>
        /// Stream object used to deal with the given source file.
        /// </summary>
        FileStream m_clSourceFileStream;

        /// <summary>
        /// Stream object used to deal with the given destination file.
        /// </summary>
        FileStream m_clDestinationFileStream;

        /// <summary>
        /// Attribute reflecting the signature of a PNG file in general.
        /// </summary>
        private byte[] m_abFileSignature = new Byte[8];

        /// <summary>
        /// Attribute needed to hold the value of a chunk's length.
        /// </summary>
        private byte[] m_abChunkSize = new Byte[4];

        /// <summary>
        /// Attribute needed to hold the four ansii - characters of a chunk's type.
        /// </summary>
        private byte[] m_abChunkType = new Byte[4];

        /// <summary>
        /// Attribute holding the data of a chunk.
        /// </summary>
        private byte[] m_abChunkData;

        /// <summary>
        /// Attribute needed to hold the CRC - value of a chunk.
        /// </summary>
        private byte[] m_abChunkCRC = new Byte[4];

        /// <summary>
        /// Attribute containing the signature of a PNG - file.
        /// </summary>
        private byte[] m_abPngSignature = new byte[8] { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>
        /// Attribute containing the chunk type of a PNG - file - header.
        /// </summary>
        private byte[] m_abHeaderChunkType = new byte[4] { 73, 72, 68, 82 };

        /// <summary>
        /// Attribute containing the chunk type of a PNG - file - data.
        /// </summary>
        private byte[] m_abChunkTypeIDAT = new byte[4] { 73, 68, 65, 84 };

        /// <summary>
        /// Attribute containing the chunk type of the signature of the first manufacturer.
        /// </summary>
        private byte[] m_abSignatureTypeIxlavik = new byte[4] { 121, 122, 83, 83 };

        /// <summary>
        /// Attribute containing the chunk type of the signature of the second manufacturer.
        /// </summary>
        private byte[] m_abSignatureTypeZallanex = new byte[4] { 108, 124, 87, 80 };

        /// <summary>
        /// Attribute containing the chunk type of the signature of the third manufacturer.
        /// </summary>
        private byte[] m_abSignatureTypeBriritor = new byte[4] { 114, 122, 77, 75 };

        /// <summary>
        /// Method used to verify the correctness of a signature chunk
        /// inside a given PNG - file regarding its creator.
        /// </summary>
        /// <param name="strFilePath">String containing the path to the file that is to be examined.</param>
        /// <param name="enManufacturer">The manufacturer that might have created the signature.</param>
        /// <returns>True if the signature if correct, otherwise false.</returns>
        public bool boVerifySignature( string strFilePath, Manufacturer enManufacturer )
        {
            bool boSignatureCodeCorrect, boSignatureCrcCorrect;
            Manufacturer enDetectedSignature;

            // Both flags must be true and the detected manufacturer must match for success.
            enDetectedSignature = enVerifySignature( strFilePath, out boSignatureCodeCorrect, out boSignatureCrcCorrect );

            if ( enDetectedSignature == enManufacturer )
            {
                if ( boSignatureCodeCorrect )
                {
                    return( boSignatureCrcCorrect );
                }
            }

            return ( false );
        }

        /// <summary>
        /// Method used to verify the correctness of a signature chunk
        /// inside a given PNG - file regarding its creator.
        /// </summary>
        /// <param name="strFilePath">String containing the path to the file that is to be examined.</param>
        /// <param name="boSignatureCodeCorrect">Flag showing if the type code of the signature chunkand the inverted CRC
        /// are equal.</param>
        /// <param name="boSignatureCrcCorrect">Flag showing if the calculated CRC and the given chunk CRC are identical.</param>
        /// <returns>A <see cref="Manufacturer"/> - object that is set to the creator detected.</returns>
        public Manufacturer enVerifySignature( string strFilePath, out bool boSignatureCodeCorrect, out bool boSignatureCrcCorrect )
        {
            Manufacturer enManufacturer;

            // Throws on a missing or unreadable file; the stream is closed by the using block in
            // every case.
            m_clSourceFileStream = new FileStream( strFilePath, FileMode.Open, FileAccess.Read );

            using ( m_clSourceFileStream )
            {
                ReadFileHeader();
                // Only the first chunk after the header is checked, so a signature placed anywhere
                // else is reported as NotFound.
                ReadChunk();

                // The chunk type of a signature can be read independently from the signature type's Enum.
                byte[] abTypeCode = new byte[4];
                // Copied because ReadChunk overwrites m_abChunkType while scanning for IDAT below.
                m_abChunkType.CopyTo( abTypeCode, 0 );

                // See which kind of manufacturer chunk we have found (if any) and set the 
                // right type in return details.
                if ( boArraysEqual( m_abChunkType, m_abSignatureTypeIxlavik ) )
                {
                    enManufacturer = Manufacturer.Ixlavik;
                }
                else if ( boArraysEqual( m_abChunkType, m_abSignatureTypeZallanex ) )
                {
                    enManufacturer = Manufacturer.Zallanex;
                }
                else if ( boArraysEqual( m_abChunkType, m_abSignatureTypeBriritor ) )
                {
                    enManufacturer = Manufacturer.Briritor;
                }
                else
                {
                    enManufacturer = Manufacturer.NotFound;
                }

                // if a signature was found, check its integrity
                if ( enManufacturer != Manufacturer.NotFound )
                {
                    // save the signature's type code and CRC.
                    byte[] abTypeSignatureCode = new byte[4];
                    // Assumes the signature chunk holds at least four data bytes; a shorter one
                    // makes CopyTo throw.
                    m_abChunkData.CopyTo( abTypeSignatureCode, 0 );

                    byte[] abTypeCRC = new byte[4];
                    m_abChunkCRC.CopyTo( abTypeCRC, 0 );

                    bool boIsIdatChunk = false;

                    // read chunks past the signature chunk until the
                    // first image data chunk (IDAT):
                    do
                    {
                        ReadChunk();
                        boIsIdatChunk = boArraysEqual( m_abChunkType, m_abChunkTypeIDAT );
                    }
                    while ( !boIsIdatChunk );

                    CRC clTypeCrcCalculator = new CRC( CRC.PolynomType.Ixlavik );
                    uint dwCalculatedTypeCRC = clTypeCrcCalculator.dwUpdateCrc( uint.MaxValue, 
                        m_abChunkType, (short)m_abChunkType.Length );
                    dwCalculatedTypeCRC = clTypeCrcCalculator.dwUpdateCrc( dwCalculatedTypeCRC, 
                        m_abChunkData, (short)m_abChunkData.Length );
                    // Final inversion of a reflected CRC-32 seeded with all ones.
                    dwCalculatedTypeCRC = ~dwCalculatedTypeCRC;

                    // GetBytes gives platform byte order (little-endian on Windows), the same
                    // order in which InsertSignatureChunk stores the code.
                    byte[] abCalculatedTypeCrcAsByteArray = BitConverter.GetBytes( dwCalculatedTypeCRC ); 

                    boSignatureCodeCorrect = boArraysEqual( abCalculatedTypeCrcAsByteArray, abTypeSignatureCode );

                    CRC clCrcVerifyer = new CRC( CRC.PolynomType.Standard );
                    uint dwTypeAndCrcCRC = clCrcVerifyer.dwUpdateCrc( uint.MaxValue, abTypeCode, 
                        (short)abTypeCode.Length );
                    dwTypeAndCrcCRC = clCrcVerifyer.dwUpdateCrc( dwTypeAndCrcCRC, 
                        abTypeSignatureCode, (short)abTypeSignatureCode.Length );
                    dwTypeAndCrcCRC = ~dwTypeAndCrcCRC;

                    byte[] abTypeCrcAndCrcAsArray = BitConverter.GetBytes( dwTypeAndCrcCRC );
                    // The chunk CRC is stored big-endian, as PNG requires, so the native bytes are
                    // reversed before comparing.
                    abTypeCrcAndCrcAsArray = ChangeByteOrder( abTypeCrcAndCrcAsArray );

                    boSignatureCrcCorrect = boArraysEqual( abTypeCrcAndCrcAsArray, abTypeCRC );
                }
                else
                {
                    boSignatureCodeCorrect = false;
                    boSignatureCrcCorrect = false;
                }
            }

            return ( enManufacturer );
        }


        /// <summary>
        /// Public method used to insert a signature chunk into a PNG - file.
        /// Warning: to preserve bytes, this is not an in - place - method, therefore
        /// it will create an output - file containing the signature.
        /// </summary>
        /// <param name="strSourceFilePath">Valid file path to the file containing the sourceFile.</param>
        /// <param name="strDestinationFilePath">The path to the output file.</param>
        /// <param name="enManufacturer">The type of the <see cref="Manufacturer"/> signature to be inserted.</param>
        public void InsertSignatureChunk( string strSourceFilePath, string strDestinationFilePath, Manufacturer enManufacturer )
        {
            m_clSourceFileStream = new FileStream( strSourceFilePath, FileMode.Open, FileAccess.Read );

            using ( m_clSourceFileStream )
            {
                ReadFileHeader();

                // The output is always written as a new file, so an existing destination is
                // removed first for CreateNew to succeed.
                if ( File.Exists( strDestinationFilePath ) == true )
                {
                    File.Delete( strDestinationFilePath );
                }

                byte[] abHeaderData = ChangeByteOrder( m_abChunkSize );
                uint dwHeaderSize = BitConverter.ToUInt32( abHeaderData, 0 );
                m_clDestinationFileStream = new FileStream( strDestinationFilePath, FileMode.CreateNew );

                using ( m_clDestinationFileStream )
                {
                    // copy file signature and the header chunk
                    m_clDestinationFileStream.Write( m_abFileSignature, 0, 8 );
                    m_clDestinationFileStream.Write( m_abChunkSize, 0, 4 );
                    m_clDestinationFileStream.Write( m_abChunkType, 0, 4 );
                    // The header chunk is copied unchanged, so its CRC stays valid.
                    m_clDestinationFileStream.Write( m_abChunkData, 0, (int)dwHeaderSize );
                    m_clDestinationFileStream.Write( m_abChunkCRC, 0, 4 );

                    // remember the offset in the stream, where the chunks after the header begin
                    long lLengthTillFirstIDAT = m_clSourceFileStream.Position;

                    // read chunks and inspect their types
                    bool boIsIdatChunk = false;

                    // Throws if no IDAT exists before the end, so a file without image data is
                    // never written in full.
                    do
                    {
                        ReadChunk();
                        boIsIdatChunk = boArraysEqual( m_abChunkType, m_abChunkTypeIDAT );
                    }
                    while ( !boIsIdatChunk );

                    // create a spare chunk
                    // create chunk data and CRC

                    byte[] abChunkDataLength = new Byte[4];
                    // Big-endian length of 4, the four-byte type code sent as chunk data.
                    abChunkDataLength[3] = 4;

                    // Defaults to the first manufacturer's type if the enum value is not listed
                    // below.
                    byte[] abChunkData = m_abSignatureTypeIxlavik;

                    switch ( enManufacturer )
                    {
                        case Manufacturer.Ixlavik:
                            abChunkData = m_abSignatureTypeIxlavik;
                            break;
                        case Manufacturer.Zallanex:
                            abChunkData = m_abSignatureTypeZallanex;
                            break;
                        case Manufacturer.Briritor:
                            abChunkData = m_abSignatureTypeBriritor;
                            break;
                    }

                    // create CRC of the signature type code

                    CRC clTypeCRCCalculator = new CRC( CRC.PolynomType.Ixlavik );

                    // Uses the first IDAT's type and data, the same input the verifier uses.
                    uint dwCalculatedTypeCRC = clTypeCRCCalculator.dwUpdateCrc( uint.MaxValue, 
                        m_abChunkType, (short)m_abChunkType.Length );
                    dwCalculatedTypeCRC = clTypeCRCCalculator.dwUpdateCrc( dwCalculatedTypeCRC, 
                        m_abChunkData, (short)m_abChunkData.Length );
                    dwCalculatedTypeCRC = ~dwCalculatedTypeCRC;

                    byte[] abTypeCrc = BitConverter.GetBytes( dwCalculatedTypeCRC ); 

                    CRC clCrcCRCCalculator = new CRC( CRC.PolynomType.Standard );

                    // Covers the chunk type and the type-code CRC, which is the chunk's data, as
                    // PNG requires for the chunk CRC.
                    uint dwChunkCRC = clCrcCRCCalculator.dwUpdateCrc( uint.MaxValue, 
                        abChunkData, (short)abChunkData.Length );
                    dwChunkCRC = clCrcCRCCalculator.dwUpdateCrc( dwChunkCRC, 
                        abTypeCrc, (short)abTypeCrc.Length );
                    dwChunkCRC = ~dwChunkCRC;

                    byte[] abChunkCRC = BitConverter.GetBytes( dwChunkCRC );
                    abChunkCRC = ChangeByteOrder( abChunkCRC );

                    // write chunk into the file
                    m_clDestinationFileStream.Write( abChunkDataLength, 0, 4 );
                    m_clDestinationFileStream.Write( abChunkData, 0, 4 );
                    m_clDestinationFileStream.Write( abTypeCrc, 0, 4 );
                    m_clDestinationFileStream.Write( abChunkCRC, 0, 4 );

                    // position read stream back to the first chunk after the header
                    m_clSourceFileStream.Seek( lLengthTillFirstIDAT, SeekOrigin.Begin );

                    // read and copy data till end of file
                    int sdwDataLength = (int)( m_clSourceFileStream.Length - m_clSourceFileStream.Position );
                    byte[] abTail = new byte[sdwDataLength];
                    // A single Read call may return fewer bytes than asked; the count returned is
                    // not checked here.
                    m_clSourceFileStream.Read( abTail, 0, sdwDataLength );

                    m_clDestinationFileStream.Write( abTail, 0, sdwDataLength );
                }

            }
        }

        /// <summary>
        /// This method reads a single chunk from the given PNG file.
        /// </summary>
        private void ReadChunk()
        {
                // A new array each time so references held from an earlier chunk are not
                // overwritten.
                m_abChunkSize = new Byte[4];
                ReadExactly( m_abChunkSize, 4 );

                // PNG stores the length big-endian; reversing gives a little-endian value for
                // BitConverter.
                byte[] abHeaderData = ChangeByteOrder( m_abChunkSize );
                uint dwHeaderSize = BitConverter.ToUInt32( abHeaderData, 0 );

                ReadExactly( m_abChunkType, 4 );

                // Guards against a length larger than the rest of the file before allocating, so a
                // corrupt length cannot force a huge buffer.
                if ( dwHeaderSize > m_clSourceFileStream.Length - m_clSourceFileStream.Position )
                {
                    throw new FileSignatureException( "Keine gültige PNG Datei!" );
                }

                m_abChunkData = new byte[dwHeaderSize];
                ReadExactly( m_abChunkData, (int)dwHeaderSize );
                ReadExactly( m_abChunkCRC, 4 );
        }

        /// <summary>
        /// Reads exactly the given number of bytes from the source file into the buffer.
        /// </summary>
        /// <param name="abBuffer">Buffer receiving the bytes.</param>
        /// <param name="sdwCount">Number of bytes to read.</param>
        private void ReadExactly( byte[] abBuffer, int sdwCount )
        {
            int sdwOffset = 0;

            while ( sdwOffset < sdwCount )
            {
                int sdwRead = m_clSourceFileStream.Read( abBuffer, sdwOffset, sdwCount - sdwOffset );

                // Read returns 0 at end of stream; without this check the loop would never end on
                // a truncated file.
                if ( sdwRead <= 0 )
                {
                    throw new FileSignatureException( "Keine gültige PNG Datei!" );
                }

                sdwOffset += sdwRead;
            }
        }

        /// <summary>
        /// This method verifies, if the given file is a PNG - file.
        /// </summary>
        private void ReadFileHeader()
        {
            m_abFileSignature = new Byte[8];
            // A short file leaves zeros in the buffer, which then fails the signature comparison.
            m_clSourceFileStream.Read( m_abFileSignature, 0, 8 );

            if ( boArraysEqual( m_abFileSignature, m_abPngSignature ) == false )
            {
                throw new FileSignatureException( "Keine gültige PNG Datei!" );
            }

            ReadChunk();

            if ( boArraysEqual( m_abChunkType, m_abHeaderChunkType ) == false )
            {
                throw new PngFileHeaderException( "Der PNG Header ist nicht der erste Datenblock in der Datei!" );
            }
        }

        /// <summary>
        /// Method used to proof the equality of two arrays of byte.
        /// </summary>
        /// <param name="abArray1">Byte array containing bytes to be compared.</param>
        /// <param name="abArray2">Byte array containing the second set of the bytes.</param>
        /// <returns>True if both arrays contain the same bytes, otherwise false.</returns>
        private bool boArraysEqual( byte[] abArray1, byte[] abArray2 )
        {
            // Only equal lengths are allowed; every caller compares four- or eight-byte fields.
            if ( abArray1.Length != abArray2.Length )
            {
                throw new ArgumentException( "Exception in ArraysEqual: abArray1 and abArray2 are not of the same size!" );
            }

            bool boEquality = true;

            for ( uint udwI = 0; udwI < abArray1.Length; udwI++ )
            {
                if ( abArray1[udwI] != abArray2[udwI] )
                {
                    boEquality = false;
                    break;
                }
            }


            return ( boEquality );
        }

        /// <summary>
        /// Method used to correct the byte order of a given byte array.
        /// </summary>
        /// <param name="abSource">Byte array consisting of the bytes to be inverted.</param>
        /// <returns>A byte array that consists of the original's elements in reverse order.</returns>
        private byte[] ChangeByteOrder( byte[] abSource )
        {
            byte[] abTarget = new byte[abSource.Length];

            for ( uint udwI = 0; udwI < abSource.Length; udwI++ )
            {
                abTarget[udwI] = abSource[( abSource.Length - 1 ) - udwI];
            }

            return ( abTarget );
        }
    }

    #endregion PngFileHandler-Class
    #endregion Signature-Class
    
    #region CRC-Class
    /// <summary>
    /// This is the C# - version of Co_CRC_32.cpp.
    /// It encapsulates the CRC - table calculation as well as the mathematics
    /// to calculate the CRC - checksum.
    /// </summary>
    internal class CRC
    {

        #region CRC-Class members

        /// <summary>
        /// Enum defining the polynoms to be used in calculating CRC.
        /// </summary>
        public enum PolynomType
        {
            /// <summary>
            /// Standard ethernet CRC - 32 - polynom.
            /// </summary>
            Standard = 0,
            /// <summary>
            /// Proprietary polynom used for the signature type code.
            /// </summary>
            Ixlavik = 1
        }

        // These constants guarantee a fast access to their values.
        /// <summary>
        /// Standard ethernet CRC - 32 - polynom.
        /// </summary>
        private const uint m_cdwStandard = (uint) 3988292384;

        /// <summary>
        /// Proprietary polynom used for the signature type code.
        /// </summary>
        private const uint m_cdwIxlavik = (uint) 2476058937;

        /// <summary>
        /// Array containing the CRC - table as defined in Co_CRC_32.cpp. Note that it uses unsigned integers.
        /// </summary>
        private uint[] adwCrcTable = new uint[256];

        /// <summary>
        /// Method building the CRC - table for the given polynom.
        /// </summary>
        /// <param name="dwPolynom">Unsigned integer containing the polynom to be used.</param>
        private void MakeCrcTable( uint dwPolynom )
        {
            uint dwCrc = 0;

            for ( int sdwI = 0; sdwI < 256; sdwI++ )
            {
                dwCrc = (uint)sdwI;

                for ( int sdwJ = 0; sdwJ < 8; sdwJ++ )
                {
                    if ( ( dwCrc & 0x00000001 ) == 1 )
                    {
                        // Shifts right and XORs with the polynomial: the reflected,
                        // least-significant-bit-first table form.
                        dwCrc = dwPolynom ^ ( dwCrc >> 1 );
                    }
                    else
                    {
                        dwCrc >>= 1;
                    }
                }

                adwCrcTable[sdwI] = dwCrc;
            }
        }


        /// <summary>
        /// Method calculating a CRC - value till a given length is reached.
        /// </summary>
        /// <param name="dwCrcSeed">Unsigned integer containing the initial CRC - value.</param>
        /// <param name="abBuffer">Byte array with the data to calculate the CRC - value from.</param>
        /// <param name="sdwLength">The length till which  CRC - calculation shall be performed.</param>
        /// <returns>Integer with a 32 - bit wide value containing the overall CRC - value.</returns>
        public uint dwUpdateCrc( uint dwCrcSeed, byte[] abBuffer, short sdwLength )
        {
            uint dwCrc;
            dwCrc = dwCrcSeed;

            for ( int sdwI = 0; sdwI < sdwLength; sdwI++ )
            {
                // The low byte of the CRC XOR the input byte picks the table entry; the mask
                // clears the top byte after the shift.
                dwCrc = adwCrcTable[(byte)( dwCrc ^ abBuffer[sdwI] )] ^ ( ( dwCrc >> 8 ) & 0x00FFFFFF );
            }

            return ( dwCrc );
        }

        /// <summary>
        /// This is simple wrapper for "dwUpdateCrc". It calculates the entire CRC value.
        /// </summary>
        /// <param name="abBuffer">The data to calculate the CRC value from.</param>
        /// <param name="sdwLength">The length till which the CRC calculation shall be performed.</param>
        /// <returns>Integer with a 32 - bit wide value containing the total CRC - value.</returns>
        public uint dwCrc( byte[] abBuffer, short sdwLength )
        {
            // Seeds with all ones and inverts the result, the standard CRC-32 framing; the file
            // code above does the same by hand.
            return dwUpdateCrc( uint.MaxValue, abBuffer, sdwLength) ^ uint.MaxValue;
        }

        /// <summary>
        /// CRC - Calculator - class contructor. This method prepares the calculator for its usage.
        /// </summary>
        /// <param name="enPolynomType">Polynom_Type containing the polynom to be used in the cacluation.</param>
        public CRC( PolynomType enPolynomType )
        {
            switch ( enPolynomType )
            {
                case PolynomType.Standard:
                    MakeCrcTable( m_cdwStandard );
                    break;
                case PolynomType.Ixlavik:
                    MakeCrcTable( m_cdwIxlavik );
                    break;
                // Any other value leaves the table all zeros, so every update then only shifts the
                // seed.
                default:
                    break;
            }
        }

        #endregion public members
    }

    #endregion CRC-Class
}

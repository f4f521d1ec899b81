/*
 * Reads PNG files chunk by chunk to insert or check a signature chunk placed directly after the
 * IHDR header. The chunk's type selects a manufacturer. Its four data bytes are a CRC, over the
 * second polynomial, of the first IDAT chunk's type and data. Its chunk CRC is a standard CRC-32
 * over type and code, stored most significant byte first. InsertSignatureChunk writes that chunk
 * into a copy of the file, and enVerifySignature reads it back and recomputes both values. The
 * public calls share the stream and chunk-buffer fields.
 */
using System;
using System.IO;

namespace PictureSignature {
	/// <summary>
	/// PNG-File Signature Handler
	/// </summary>
	internal class PngFileHandler {
		#region  constructors
		public PngFileHandler () {
		}
		#endregion
		#region private members
		/// <summary>
		/// Opened by each public call in a using block; ReadChunk and ReadBytes read from the
		/// stream that is current.
		/// </summary>
		private FileStream m_clSourceFileStream = null;
		private FileStream m_clDestinationFileStream = null;

		private byte[] m_abFileSignature = new byte[8];
		/// <summary>
		/// Buffers for the most recent chunk. ReadChunk allocates new size and data arrays but
		/// refills the type and CRC arrays in place, so callers copy those before reading further.
		/// </summary>
		private byte[] m_abChunkSize = new byte[4];
		private byte[] m_abChunkType = new byte[4];
		private byte[] m_abChunkData = null;
		private byte[] m_abChunkCRC = new byte[4];

		/// <summary>
		/// The eight-byte signature that starts every PNG file, checked by ReadFileHeader.
		/// </summary>
		private byte[] m_abPngSignature = new byte[8] {137, 80, 78, 71, 13, 10, 26, 10};

		/// <summary>
		/// The IHDR and IDAT chunk types: ReadFileHeader requires IHDR to be the first chunk, and
		/// both public paths search for the first IDAT.
		/// </summary>
		private byte[] m_abHeaderChunkType = new byte[4] {73, 72, 68, 82};
		private byte[] m_abChunkTypeIDAT = new byte[4] {73, 68, 65, 84};
		
		private byte[] m_abSignatureTypeIxlavik = new byte[4] {121, 122, 83, 83};		// yzSS
		private byte[] m_abSignatureTypeZallanex = new byte[4] {108, 124, 87, 80};		// l|WP
		private byte[] m_abSignatureTypeBriritor = new byte[4] {114, 122, 77, 75};		// rzMK
		#endregion

		#region public methods
		/// <summary>
		/// True only if the manufacturer matches and both the code check and the CRC check pass.
		/// File and format exceptions from enVerifySignature pass through to the caller.
		/// </summary>
		public bool boVerifySignature (string strFilePath, Manufacturer enManufacturer) {
			bool boSignatureCodeCorrect;
			bool boSignatureCrcCorrect;
			Manufacturer enFileManufacturer = enVerifySignature (strFilePath, 
				out boSignatureCodeCorrect, out boSignatureCrcCorrect);
			if (enFileManufacturer == enManufacturer) {
				if (boSignatureCodeCorrect) {
					return boSignatureCrcCorrect;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns the manufacturer named by the chunk after IHDR, or NotFound; both out flags are
		/// false for NotFound.
		/// </summary>
		public Manufacturer enVerifySignature (string strFilePath, 
			out bool boSignatureCodeCorrect, out bool boSignatureCrcCorrect) {
			Manufacturer enManufacturer;
			
			using (m_clSourceFileStream = new FileStream 
				(strFilePath, FileMode.Open, FileAccess.Read)) {

				ReadFileHeader ();

				// The signature chunk is looked for only directly after IHDR, where
				// InsertSignatureChunk puts it.
				ReadChunk ();

				byte[] abChunkType = new byte[4];
				// The type is copied because the IDAT search below refills m_abChunkType in place.
				m_abChunkType.CopyTo (abChunkType, 0);

				if (boArraysEqual (m_abChunkType, m_abSignatureTypeIxlavik)) {
					enManufacturer = Manufacturer.Ixlavik;
				}
				else if (boArraysEqual (m_abChunkType, m_abSignatureTypeZallanex)) {
					enManufacturer = Manufacturer.Zallanex;
				}
				else if (boArraysEqual (m_abChunkType, m_abSignatureTypeBriritor)) {
					enManufacturer = Manufacturer.Briritor;
				}
				else {
					enManufacturer = Manufacturer.NotFound;
				}

				if (enManufacturer != Manufacturer.NotFound) {
					// Signature Chunk found
					byte[] abSignatureCodeInFile = new byte[4];
					// The stored code and the stored CRC are copied because the IDAT search
					// replaces m_abChunkData and overwrites m_abChunkCRC.
					m_abChunkData.CopyTo (abSignatureCodeInFile, 0);

					byte[] abSignatureCrcInFile = new byte[4];
					m_abChunkCRC.CopyTo (abSignatureCrcInFile, 0);
					// Searching for first IDAT chunk
					bool boIDATfound = false;
					// If no IDAT chunk follows, ReadBytes reaches the end of the stream and throws
					// a FileSignatureException.
					do {
						ReadChunk ();
						boIDATfound = boArraysEqual (m_abChunkType, m_abChunkTypeIDAT);
					} while (!boIDATfound);

					// Same computation as in InsertSignatureChunk: CRC of the IDAT type, then its
					// data, then inverted, with the bytes in the machine's order.
					CRC clCrcSignatureCode = new CRC (CRC.PolynomType.Ixlavik);
					UInt32 dwCrc = clCrcSignatureCode.dwUpdateCrc (UInt32.MaxValue, 
						m_abChunkType, (Int16) m_abChunkType.Length);
					dwCrc = clCrcSignatureCode.dwUpdateCrc (dwCrc, 
						m_abChunkData, (Int16) m_abChunkData.Length);
					dwCrc = ~dwCrc;
					byte[] abSignatureCode = BitConverter.GetBytes (dwCrc);
					boSignatureCodeCorrect 
						= boArraysEqual (abSignatureCode, abSignatureCodeInFile);

					// The chunk CRC is computed over the stored code and not the recomputed one.
					// It therefore checks the chunk itself, while the code check ties it to the
					// image data.
					CRC clCrcSignatureCrc = new CRC (CRC.PolynomType.Standard);
					UInt32 dwCrcSignatureCrc = clCrcSignatureCrc.dwUpdateCrc (UInt32.MaxValue, 
						abChunkType, (Int16) abChunkType.Length);
					dwCrcSignatureCrc = clCrcSignatureCrc.dwUpdateCrc (dwCrcSignatureCrc, 
						abSignatureCodeInFile, 
						(Int16) abSignatureCodeInFile.Length);
					dwCrcSignatureCrc = ~dwCrcSignatureCrc;
					byte[] abSignatureCrc = BitConverter.GetBytes (dwCrcSignatureCrc);

					// workaround for byte order expectations
					abSignatureCrc = ChangeByteOrder (abSignatureCrc);

					boSignatureCrcCorrect 
						= boArraysEqual (abSignatureCrc, abSignatureCrcInFile);
				}
				else {
					// no signature inside
					boSignatureCodeCorrect = false;
					boSignatureCrcCorrect = false;
				}		
			}
			return enManufacturer;
		}

		/// <summary>
		/// Copies the signature and IHDR, appends a new signature chunk, then copies everything
		/// after IHDR unchanged. This places the signature chunk where enVerifySignature looks for
		/// it.
		/// </summary>
		public void InsertSignatureChunk (string strSourceFilePath, string strDestinationFilePath,
			Manufacturer enManufacturer) {
			using (m_clSourceFileStream = new FileStream 
				(strSourceFilePath, FileMode.Open, FileAccess.Read)) {

				ReadFileHeader ();

				// FileMode.CreateNew throws when the file exists, so an existing destination is
				// deleted first.
				if (File.Exists (strDestinationFilePath)) {
					File.Delete (strDestinationFilePath);
				}
				// The big-endian length bytes are reversed for BitConverter. For example, 00 00 00
				// 0D gives 13, the usual IHDR data size.
				byte[] abTemp = ChangeByteOrder (m_abChunkSize);
				UInt32 dwChunkDataSize = BitConverter.ToUInt32 (abTemp, 0);

				using (m_clDestinationFileStream 
					= new FileStream (strDestinationFilePath, FileMode.CreateNew)) {

					//** copy header and first chunk to destinition file
					m_clDestinationFileStream.Write (m_abFileSignature, 0, 8);
					m_clDestinationFileStream.Write (m_abChunkSize, 0, 4);
					m_clDestinationFileStream.Write (m_abChunkType, 0, 4);
					m_clDestinationFileStream.Write (m_abChunkData, 0, (Int32) dwChunkDataSize);
					m_clDestinationFileStream.Write (m_abChunkCRC, 0, 4);

					//** read ahead in source file until first IDAT chunk
					Int64 lnPosition = m_clSourceFileStream.Position;
					bool boIDATfound = false;
					do {
						ReadChunk ();
						boIDATfound = boArraysEqual (m_abChunkType, m_abChunkTypeIDAT);
					} while (!boIDATfound);

					// A big-endian data length of 4: the signature code.
					byte[] abSignatureChunkSize = new byte[4] {0, 0, 0, 4};
					byte[] abSignatureType = m_abSignatureTypeIxlavik;
					// Manufacturer values other than these three fall back to the first signature
					// type set above.
					switch (enManufacturer) {
						case Manufacturer.Ixlavik:
							abSignatureType = m_abSignatureTypeIxlavik;
							break;
						case Manufacturer.Zallanex:
							abSignatureType = m_abSignatureTypeZallanex;
							break;
						case Manufacturer.Briritor:
							abSignatureType = m_abSignatureTypeBriritor;
							break;
					}
					// calculate signature code
					
					CRC clCrcSignatureCode = new CRC (CRC.PolynomType.Ixlavik);
					UInt32 dwCrc = clCrcSignatureCode.dwUpdateCrc (UInt32.MaxValue, m_abChunkType, (Int16) m_abChunkType.Length);
					dwCrc = clCrcSignatureCode.dwUpdateCrc (dwCrc, m_abChunkData, (Int16) m_abChunkData.Length);
					dwCrc = ~dwCrc;
					byte[] abSignatureCode = BitConverter.GetBytes (dwCrc);

					// calculate signature crc
					CRC clCrcSignatureCrc = new CRC (CRC.PolynomType.Standard);
					UInt32 dwCrcSignatureCrc = clCrcSignatureCrc.dwUpdateCrc (UInt32.MaxValue, abSignatureType, (Int16) abSignatureType.Length);
					dwCrcSignatureCrc = clCrcSignatureCrc.dwUpdateCrc (dwCrcSignatureCrc, abSignatureCode, (Int16) abSignatureCode.Length);
					dwCrcSignatureCrc = ~dwCrcSignatureCrc;
					byte[] abSignatureCrc = BitConverter.GetBytes (dwCrcSignatureCrc);

					// workaround for byte order expectations
					abSignatureCrc = ChangeByteOrder (abSignatureCrc);

					// write signature chunk to destination file
					m_clDestinationFileStream.Write (abSignatureChunkSize, 0, 4);
					m_clDestinationFileStream.Write (abSignatureType, 0, 4);
					m_clDestinationFileStream.Write (abSignatureCode, 0, 4);
					m_clDestinationFileStream.Write (abSignatureCrc, 0, 4);

					//** copy rest of source file to destination file
					m_clSourceFileStream.Seek (lnPosition, SeekOrigin.Begin);
					Int32 sdwStreamRest = (Int32) (m_clSourceFileStream.Length - m_clSourceFileStream.Position);

					byte[] abStreamRest = new byte[sdwStreamRest];
					m_clSourceFileStream.Read (abStreamRest, 0, sdwStreamRest);
					m_clDestinationFileStream.Write (abStreamRest, 0, sdwStreamRest);
				}
			}
		}
		#endregion

		#region private methods
		/// <summary>
		/// Reads length, type, data and CRC. Its bounds check runs before the data array is
		/// allocated.
		/// </summary>
		private void ReadChunk () {
			m_abChunkSize = new byte[4];
			ReadBytes (m_abChunkSize, 4);
			byte[] abTemp = ChangeByteOrder (m_abChunkSize);
			UInt32 dwChunkDataSize = BitConverter.ToUInt32 (abTemp, 0);

			ReadBytes (m_abChunkType, 4);

			// After the type is read, the data and the 4-byte CRC must still fit in the remaining
			// stream. A length over Int32.MaxValue or beyond the file end is rejected as not a
			// valid PNG.
			if (dwChunkDataSize > Int32.MaxValue
				|| dwChunkDataSize > m_clSourceFileStream.Length - m_clSourceFileStream.Position) {
				throw new FileSignatureException ("Keine gültige PNG Datei!");
			}

			m_abChunkData = new byte[(Int64) dwChunkDataSize];
			ReadBytes (m_abChunkData, (Int32) dwChunkDataSize);

			ReadBytes (m_abChunkCRC, 4);
		}

		/// <summary>
		/// Loops because a single Stream.Read may return fewer bytes than asked. A result of 0
		/// means the stream ended early, which is reported as an invalid PNG.
		/// </summary>
		private void ReadBytes (byte[] abBuffer, Int32 sdwCount) {
			Int32 sdwOffset = 0;
			while (sdwOffset < sdwCount) {
				Int32 sdwRead = m_clSourceFileStream.Read (abBuffer, sdwOffset, sdwCount - sdwOffset);
				if (sdwRead <= 0) {
					throw new FileSignatureException ("Keine gültige PNG Datei!");
				}
				sdwOffset += sdwRead;
			}
		}

		/// <summary>
		/// Leaves the IHDR chunk in the buffers, which InsertSignatureChunk copies out next.
		/// </summary>
		private void ReadFileHeader () {
			// Read First 8 bytes of File

			m_abFileSignature = new byte[8];
			m_clSourceFileStream.Read (m_abFileSignature, 0, 8);
			if (!boArraysEqual (m_abFileSignature, m_abPngSignature)) {
				throw new FileSignatureException ("Keine gültige PNG Datei!");
			}

			ReadChunk ();
			if (!boArraysEqual (m_abChunkType, m_abHeaderChunkType)) {
				throw new PngFileHeaderException ("Der PNG Header ist nicht der erste Datenblock in der Datei!");
			}
		}

		/// <summary>
		/// Stops at the first differing byte. Arrays of different lengths throw ArgumentException
		/// instead of comparing unequal.
		/// </summary>
		private bool boArraysEqual (byte[] abArray1, byte[] abArray2) {
			if (abArray1.Length != abArray2.Length) {
				throw new ArgumentException ("Exception in ArraysEqual: abArray1 and abArray2 are not of the same size!");
			}
			bool boEqual = true;

			for (UInt32 dwIndex = 0; dwIndex < abArray1.Length; dwIndex++) {
				if (abArray1[dwIndex] != abArray2[dwIndex]) {
					boEqual = false;
					break;
				}
			}

			return boEqual;
		}

		/// <summary>
		/// Returns a new reversed array and leaves the source untouched. For example, {0, 0, 0, 13}
		/// becomes {13, 0, 0, 0}.
		/// </summary>
		private byte[] ChangeByteOrder (byte[] abSource) {
			byte[] abDestination = new byte[abSource.Length];
			for (UInt32 dwIndex = 0; dwIndex < abSource.Length; dwIndex++) {
				abDestination[dwIndex] = abSource[abSource.Length - 1 - dwIndex];
			}
			return abDestination;
		}
		#endregion
	}
}

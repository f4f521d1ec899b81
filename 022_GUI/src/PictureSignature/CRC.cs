/*
 * Computes 32-bit CRCs with a 256-entry table built from one of two polynomials, selected by
 * PolynomType in the constructor. dwUpdateCrc continues a CRC from any seed so buffers can be
 * chained, and dwCrc adds the all-ones start value and the final inversion.
 */
using System;

namespace PictureSignature {
	/// <summary>
	/// CRC Methoden
	/// </summary>
	internal class CRC {
		#region constants
		private const UInt32 m_cdwStandard = 0xEDB88320 /*3988292384*/;
		private const UInt32 m_cdwIxlavik = 0x9395A939 /*2476058937*/;
		#endregion

		#region public types
		public enum PolynomType {
			Standard,
			Ixlavik,
		}
		#endregion

		#region private members
		private UInt32[] adwCrcTable = new UInt32[256];
		#endregion
		
		#region constructors
		public CRC (PolynomType enPolynomType) {
			switch (enPolynomType) {
				case PolynomType.Standard:
					MakeCrcTable (m_cdwStandard);
					break;
				case PolynomType.Ixlavik:
					MakeCrcTable (m_cdwIxlavik);
					break;
			}
		}
		#endregion

		#region methods
		/// <summary>
		/// Entry n is n shifted right eight times, XORing the polynomial whenever the bit shifted
		/// out is 1. With 0xEDB88320 this yields the usual CRC-32 table, whose entry 1 is
		/// 0x77073096.
		/// </summary>
		private void MakeCrcTable (UInt32 dwPolynom) {
			UInt32 dwCrc = 0;
			for (int sdwCrcIndex = 0; sdwCrcIndex < 256; sdwCrcIndex++) {
				dwCrc = (UInt32) sdwCrcIndex;
				for (int sdwStreamIndex = 0; sdwStreamIndex < 8; sdwStreamIndex++) {
					if ((dwCrc & 0x00000001) == 0x00000001) {
						dwCrc = dwPolynom ^ (dwCrc >> 1);
					}
					else {
						dwCrc = dwCrc >> 1;
					}
				}
				adwCrcTable[sdwCrcIndex] = dwCrc;
			}
		}

		/// <summary>
		/// A zero or negative Int16 count leaves the seed unchanged.
		/// </summary>
		public UInt32 dwUpdateCrc (UInt32 dwCrcSeed, byte[] abBuffer, Int16 sdwLength) {
			UInt32 dwCrc = dwCrcSeed;
			for (int sdwIndex = 0; sdwIndex < sdwLength; sdwIndex++) {
				dwCrc = adwCrcTable[(byte) (dwCrc ^ abBuffer[sdwIndex])] 
					^ (dwCrc >> 8) & 0x00FFFFFF;
			}
			return dwCrc;
		}

		public UInt32 dwCrc (byte[] abBuffer, Int16 sdwLength) {
			// An empty buffer gives MaxValue XOR MaxValue, which is 0.
			return dwUpdateCrc (UInt32.MaxValue, abBuffer, sdwLength) ^ UInt32.MaxValue;
		}
		#endregion
	}
}

/*
 * Writes and reads byte blocks in the Intel HEX text format using 16-bit addresses. Write emits
 * data records of up to 16 bytes, and WriteEnd emits the single end record that should follow
 * them. Read fills a buffer from the data records that fit inside a given address window. It
 * returns the bytes from the window start up to the highest address filled.
 */
using System;
using System.IO;
using System.Text;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Provides read and write methods for Intel HEX files.
	/// </summary>
	public class IntelHex
	{
		private IntelHex()
		{
		}

		/// <summary>
		/// Each line is a colon followed by the byte count, the address, record type 00, the data
		/// and a checksum, all as uppercase hex.
		/// </summary>
		public static void Write( StreamWriter clFile, byte[] abData, UInt16 wStartAddr )
		{
			StringBuilder clStringBuilder;
			byte bChecksum;
			for ( UInt16 wOffset = 0; wOffset < abData.Length; wOffset += 16 )
			{
				UInt16 wLength = (UInt16)( abData.Length - wOffset );
				if ( wLength > 16 ) wLength = 16;
				clStringBuilder = new StringBuilder( 50 );
				clStringBuilder.Append( ":" );
				clStringBuilder.Append( wLength.ToString( "X02" ) );
				clStringBuilder.Append( ( wStartAddr + wOffset ).ToString( "X04" ) );
				clStringBuilder.Append( "00" );
				// The checksum is the two's complement of the byte sum. For example, count 02 at
				// address 0x0100 with data AA BB gives a sum of 0x168; its low byte 0x68 gives
				// 256-104 = 0x98.
				bChecksum = (byte)( (byte)wLength + (byte)( ( ( wStartAddr + wOffset ) >> 8 ) & 0xFF ) + (byte)( ( wStartAddr + wOffset ) & 0xFF ) );
				for ( UInt16 wI = 0; wI < wLength; wI++ )
				{
					clStringBuilder.Append( abData[wOffset+wI].ToString( "X02" ) );
					bChecksum += abData[wOffset+wI];
				}
				bChecksum = (byte)( 256 - bChecksum );
				clStringBuilder.Append( bChecksum.ToString( "X02" ) );
				clFile.WriteLine( clStringBuilder.ToString() );
			}
		}

		public static void WriteEnd( StreamWriter clFile )
		{
			clFile.WriteLine( ":00000001FF" );
		}

		public static byte[] Read( StreamReader clFile, UInt16 wStartAddr, UInt16 wMaxLength )
		{
			byte[] abData = new byte[wMaxLength];
			UInt16 wLength = 0;
			string strLine;
			while ( ( strLine = clFile.ReadLine() ) != null )
			{
				if ( !strLine.StartsWith( ":" ) ) throw new IOException();
				byte bLength = Convert.ToByte( strLine.Substring( 1, 2 ), 16 );
				UInt16 wAddress = Convert.ToUInt16( strLine.Substring( 3, 4 ), 16 );
				byte bType = Convert.ToByte( strLine.Substring( 7, 2 ), 16 );
				if ( bType == 1 ) break; // Dateiende
				// Data records that fall partly or fully outside the window are skipped; gaps
				// inside the window stay zero.
				if ( bType == 0 && wAddress >= wStartAddr && wAddress + bLength <= wStartAddr + wMaxLength )
				{
					for ( int i = 0; i < bLength; i++ ) abData[wAddress - wStartAddr + i] = Convert.ToByte( strLine.Substring( 9+2*i, 2 ), 16 );
					if ( wAddress + bLength > wStartAddr + wLength ) wLength = (UInt16)( wAddress + bLength - wStartAddr );
				}
			}
			byte[] abProject = new byte[wLength];
			Array.Copy( abData, abProject, wLength );
			return abProject;
		}
	}
}

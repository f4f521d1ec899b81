#region Usings

using System;
using System.IO;
using System.Globalization;
using FileHandling.Coding.Exceptions;

#endregion


namespace FileHandling.Coding
{
	/// <summary>
	/// Provide file coding related input output handling.
	/// </summary>
	public static class FileCoder
	{
		#region Fields

		private static ushort m_wCurrentTxtFileAddress;

		#endregion

		#region Public_Functions

		/// <summary>
		/// Parse EIB serial number data from a text file.
		/// </summary>
		/// <param name="clFile">Stream reader instance.</param>
		/// <param name="clSerialNumber">EIB serial number instance to return raw data.</param>
		public static void ParseSerialNumberData(StreamReader clFile, ref SerialNumber clSerialNumber)
		{
			// Try to handle exceptions.
			try
			{
				// Read line
				string strLine = clFile.ReadLine(); 
				
				// Remove white spaces for a more flexible parsing.
				strLine = strLine.Replace(" ", "");

				if (strLine != "")
				{
					// Store line.
					char[] achAsciiHexRecord = strLine.ToCharArray();
					// Buffer for serial number raw date.
					byte[] abSerialNumberBuffer = new byte[SerialNumber.cbRawSerialNumberLength];

					// Group converted Ascii hex numbers into bytes.
					if (achAsciiHexRecord.Length != abSerialNumberBuffer.Length * 2)
					{
						// Create exception.
						string strVerbose = "Parsed line is not serial number compliant. " +
											"Invalid number of characters in line: " + achAsciiHexRecord.Length;
						FileCoderException clBufferException = new FileCoderException(strVerbose);
						throw clBufferException;
					}
					else
					{
						// Convert char (Ascii hex number) into real hex number character.
						ConversionCollection.TypeConversion.AsciiToHex(ref achAsciiHexRecord);
						
						for (byte bRecordByteIndex = 0; bRecordByteIndex < achAsciiHexRecord.Length; bRecordByteIndex++)
						{
							// Separate hex character to group 
							if (bRecordByteIndex % 2 == 0)
							{
								// Clear array element for new OR-operation.
								abSerialNumberBuffer[bRecordByteIndex / 2] &= 0x0F;
								// Shift hex character by 4 positions to left, OR it with the temp. variable.
								abSerialNumberBuffer[bRecordByteIndex / 2] |= (byte)(achAsciiHexRecord[bRecordByteIndex] << 4);
							}
							else
							{
								// Clear array element for new OR-operation.
								abSerialNumberBuffer[bRecordByteIndex / 2] &= 0xF0;
								// OR as it this is into the temp. variable.
								abSerialNumberBuffer[bRecordByteIndex / 2] |= ((byte)achAsciiHexRecord[bRecordByteIndex]);
							}
						}

						// Pass raw serial number data to new instance.
						clSerialNumber = new SerialNumber();
						clSerialNumber.SetRawSerialNumber(abSerialNumberBuffer);
					}								
				}
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Parsing serial number data failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// Parse *.map file data. Function parses line currently in *.map file for the labels of the passed records
		/// and returns their hexadecimal addresses.
		/// </summary>
		/// <param name="clFile">Stream reader instance.</param>
		/// <param name="aclMapRecords">Array of map records; records with an empty label are skipped.</param>
		public static void ParseMapFileData(StreamReader clFile, ref FileRecordMap[] aclMapRecords)
		{
			// Try to handle exceptions.
			try
			{
				// Read line.
				string strLine = clFile.ReadLine(); 

				if (strLine == "")
				{
					return;
				}
				// Check for comment line, no label to search for.
				else if (strLine[0] == '#')
				{
					return;
				}
				else
				{
					// Loop through label array for search.
					for (byte bLabel = 0; bLabel < aclMapRecords.Length; bLabel++)
					{
						if (aclMapRecords[bLabel].strLabel != "")
						{
							// Try to find label in line, as a whole word.
							int dwIndex = Array.IndexOf(strLine.Split(), aclMapRecords[bLabel].strLabel);

							// If label was not found, continue with next label.
							if (dwIndex < 0)
							{
								continue;
							}

							// Append following line to string.
							strLine = strLine + clFile.ReadLine();
							
							// Split whole string at spaces.
							string[] astrDataPart = strLine.Split();

							// Parse split parts for the hex location of the found symbol.
							byte bCounter = 1;
							for (uint dwIndex2 = 0; dwIndex2 < astrDataPart.Length; dwIndex2++)
							{
								// Skip empty parts induced by spaces.
								if (astrDataPart[dwIndex2] == "")
								{
									continue;
								}

								// Read address.
								if (bCounter == 2)
								{
									aclMapRecords[bLabel].wAddress = ushort.Parse(astrDataPart[dwIndex2], NumberStyles.HexNumber);
								}

								// Increment hex number position counter.
								bCounter += 1;
							}
						}
					}
				}
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Parsing map file data failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// Parse *.hex file data.
		/// </summary>
		/// <param name="clFile">Stream reader instance.</param>
		/// <param name="clHexRecord">Hex record instance.</param>
		public static void ParseHexFileData(StreamReader clFile, ref FileRecordHex clHexRecord)
		{
			// Try to handle exceptions.
			try
			{
				// Clear hex record data.
				clHexRecord.bDataLength = 0;
				clHexRecord.wAddress = 0x0000;
				clHexRecord.enRecordType = HexRecordType.Data;
				clHexRecord.bCheckSum = 0;

				// Read line
				string strLine = clFile.ReadLine(); 
				
				// Remove white spaces for a more flexible parsing.
				strLine = strLine.Replace(" ", "");

				// Store line.
				char[] achAsciiHexRecordLine = strLine.ToCharArray();
				
				// If line is empty, leave parsing.
				if (achAsciiHexRecordLine.Length == 0)
				{
					return;
				}

				// Verify not fillable hex *.hex record.
				if (achAsciiHexRecordLine.Length > 43)
				{
					string strVerbose = "Parsed line not *.hex file compliant. Line length overflow.";
					FileCoderException clBufferException = new FileCoderException(strVerbose);
					throw clBufferException;
				}
				if (achAsciiHexRecordLine[0] != ':')
				{
					string strVerbose = "Parsed line not *.hex file compliant. Missing record start character.";
					FileCoderException clBufferException = new FileCoderException(strVerbose);
					throw clBufferException;
				}
				
				// Convert char (Ascii hex number) into real hex number character.
				ConversionCollection.TypeConversion.AsciiToHex(ref achAsciiHexRecordLine, 1);

				// Get data length of *.hex record and verify it.
				clHexRecord.bDataLength = (byte)((achAsciiHexRecordLine[1] << 4) | achAsciiHexRecordLine[2]);
				if (clHexRecord.bDataLength * 2 != (achAsciiHexRecordLine.Length - 11))
				{
					string strVerbose = "Parsed line not *.hex file compliant. Data length does not match.";
					FileCoderException clBufferException = new FileCoderException(strVerbose);
					throw clBufferException;
				}
				
				// Get address of *.hex record.
				clHexRecord.wAddress = (ushort)((achAsciiHexRecordLine[3] << 12) | (achAsciiHexRecordLine[4] << 8) |
												(achAsciiHexRecordLine[5] << 4) | achAsciiHexRecordLine[6]);

				// Get type of *.hex record and verify it.
				clHexRecord.enRecordType = (HexRecordType)((byte)((achAsciiHexRecordLine[7] << 4) | achAsciiHexRecordLine[8]));
				if (((byte)clHexRecord.enRecordType != (byte)HexRecordType.Data) && (clHexRecord.enRecordType != HexRecordType.End))
				{
					string strVerbose = "Parsed line not *.hex file compliant. Invalid record type.";
					FileCoderException clBufferException = new FileCoderException(strVerbose);
					throw clBufferException;
				}

				// Retrieve its data.
				if (clHexRecord.bDataLength > clHexRecord.abData.Length)
				{
					string strVerbose = "Hex record data buffer overflow.";
					FileCoderException clBufferException = new FileCoderException(strVerbose);
					throw clBufferException;
				}
				for (byte bDataIndex = 0; bDataIndex < clHexRecord.bDataLength; bDataIndex++)
				{
					clHexRecord.abData[bDataIndex] = (byte)((achAsciiHexRecordLine[bDataIndex * 2 + 9] << 4) | 
															 achAsciiHexRecordLine[bDataIndex * 2 + 9 + 1]);
				}

				// Calculate and verify checksum of *.hex record.
				byte bCheckSum = bCalculateChecksum(clHexRecord);
				clHexRecord.bCheckSum = (byte)((achAsciiHexRecordLine[9 + clHexRecord.bDataLength * 2] << 4) |
											   (achAsciiHexRecordLine[9 + clHexRecord.bDataLength * 2 + 1]));
				if (clHexRecord.bCheckSum != bCheckSum)
				{
					string strVerbose = "Parsed line not *.hex file compliant. Invalid checksum.";
					FileCoderException clBufferException = new FileCoderException(strVerbose);
					throw clBufferException;
				}
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Parsing hex file data failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// Write *.hex file data.
		/// </summary>
		/// <param name="clFile">Stream writer instance.</param>
		/// <param name="clHexRecord">Hex record instance.</param>
		public static void WriteHexFileData(StreamWriter clFile, FileRecordHex clHexRecord)
		{
			// Try to handle exceptions.
			try
			{
				string strDataLine = "";

				// Calculate checm sum of *.hex data.
				clHexRecord.bCheckSum = bCalculateChecksum(clHexRecord);

				// Compile *.hex file data.
				strDataLine += ':';
				strDataLine += clHexRecord.bDataLength.ToString("X2");
				strDataLine += clHexRecord.wAddress.ToString("X4");
				strDataLine += ((byte)clHexRecord.enRecordType).ToString("X2");
				for (byte bDataIndex = 0; bDataIndex < clHexRecord.bDataLength; bDataIndex++)
				{
					strDataLine += clHexRecord.abData[bDataIndex].ToString("X2");
				}
				strDataLine += clHexRecord.bCheckSum.ToString("X2");
				clFile.WriteLine(strDataLine);
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Writing hex file data failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		#endregion

		#region Private_Functions

		private static byte bCalculateChecksum(FileRecordHex clHexRecord)
		{
			// Try to handle exceptions.
			try
			{
				// Checksum = Data length + DataAdress H + DataAddress L + Data1 + Data2 + ... + DataN
				byte bChecksum = clHexRecord.bDataLength;
				bChecksum += (byte)((clHexRecord.wAddress & 0xFF00) >> 8);
				bChecksum += (byte)(clHexRecord.wAddress & 0x00FF);
				bChecksum += (byte)clHexRecord.enRecordType;

				for (byte bDataIndex = 0; bDataIndex < clHexRecord.bDataLength; bDataIndex++)
				{
					bChecksum += (byte)(clHexRecord.abData[bDataIndex]);
				}

				// Calc two's complement.
				bChecksum = (byte)(0x00 - bChecksum); 

				// Return check sum.
				return bChecksum;
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Calculating checksum failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// Parse *.txt file data.
		/// </summary>
		/// <param name="clFile">Stream reader instance.</param>
		/// <param name="clTxtRecord">Txt record instance.</param>
		public static void ParseTxtFileData(StreamReader clFile, ref FileRecordTxt clTxtRecord)
		{
			// Try to handle exceptions.
			try
			{
				// Clear Txt record data.
				clTxtRecord.bDataLength = 0;
				clTxtRecord.wAddress = 0x0000;
				clTxtRecord.boEndOfFile = false;

				// Read line
				string strLine = clFile.ReadLine(); 
				
				// Remove white spaces for a more flexible parsing.
				strLine = strLine.Replace(" ", "");

				// Store line.
				char[] achAsciiHexRecordLine = strLine.ToCharArray();
				
				// If line is empty, leave parsing.
				if (achAsciiHexRecordLine.Length == 0)
				{
					return;
				}

				// Check for end of file.
				if (achAsciiHexRecordLine[0] == 'q')
				{
					clTxtRecord.boEndOfFile = true;
					m_wCurrentTxtFileAddress = 0;
					return;
				}

				// Check for address change in file.
				if (achAsciiHexRecordLine[0] == '@')
				{
					// At address change, length must be 5.
					if (achAsciiHexRecordLine.Length != 5)
					{
						string strVerbose = "Parsed line not *.txt file compliant. Address line length is not correct.";
						FileCoderException clBufferException = new FileCoderException(strVerbose);
						throw clBufferException;
					}
			
					// Convert char (Ascii hex number) into real hex number character.
					ConversionCollection.TypeConversion.AsciiToHex(ref achAsciiHexRecordLine, 1);

					// Determine new address.
					m_wCurrentTxtFileAddress = (ushort)((achAsciiHexRecordLine[1] << (3 * 4)) | 
						                                (achAsciiHexRecordLine[2] << (2 * 4)) |
														(achAsciiHexRecordLine[3] << (1 * 4)) |
														(achAsciiHexRecordLine[4]));

					// Store address into address record.
					clTxtRecord.wAddress = m_wCurrentTxtFileAddress;
				}
				else
				{
					// Verify not fillable txt record.
					if (achAsciiHexRecordLine.Length > 32)
					{
						string strVerbose = "Parsed line not *.txt file compliant. Data line length overflow.";
						FileCoderException clBufferException = new FileCoderException(strVerbose);
						throw clBufferException;
					}
					if (achAsciiHexRecordLine.Length % 2 != 0)
					{
						string strVerbose = "Parsed line not *.txt file compliant. Data line length is not even.";
						FileCoderException clBufferException = new FileCoderException(strVerbose);
						throw clBufferException;
					}
					if (m_wCurrentTxtFileAddress == 0)
					{
						string strVerbose = "Parsed line not *.txt file compliant. No valid address set.";
						FileCoderException clBufferException = new FileCoderException(strVerbose);
						throw clBufferException;
					}
					clTxtRecord.wAddress = m_wCurrentTxtFileAddress;

					// Convert char (Ascii hex number) into real hex number character.
					ConversionCollection.TypeConversion.AsciiToHex(ref achAsciiHexRecordLine);

					// Retrieve its data.
					if ((achAsciiHexRecordLine.Length / 2) > clTxtRecord.abData.Length)
					{
						string strVerbose = "Txt record data buffer overflow.";
						FileCoderException clBufferException = new FileCoderException(strVerbose);
						throw clBufferException;
					}

					// Group converted Ascii hex numbers into bytes.
					for (byte bRecordByteIndex = 0; bRecordByteIndex < achAsciiHexRecordLine.Length; bRecordByteIndex++)
					{
						// Separate hex character to group, store it into data record.
						if (bRecordByteIndex % 2 == 0)
						{
							// Clear array element for new OR-operation.
							clTxtRecord.abData[bRecordByteIndex / 2] &= 0x0F;
							// Shift hex character by 4 positions to left, OR it with the temp. variable.
							clTxtRecord.abData[bRecordByteIndex / 2] |= (byte)(achAsciiHexRecordLine[bRecordByteIndex] << 4);
						}
						else
						{
							// Clear array element for new OR-operation.
							clTxtRecord.abData[bRecordByteIndex / 2] &= 0xF0;
							// OR as it this is into the temp. variable.
							clTxtRecord.abData[bRecordByteIndex / 2] |= ((byte)achAsciiHexRecordLine[bRecordByteIndex]);

							// Increment byte count.
							clTxtRecord.bDataLength += 1;
						}
					}

					// Increment current txt file address.
					m_wCurrentTxtFileAddress += clTxtRecord.bDataLength;
				}
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Parsing txt file data failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// Write *.txt file data.
		/// </summary>
		/// <param name="clFile">Stream writer instance.</param>
		/// <param name="clTxtRecord">Txt record instance.</param>
		public static void WriteTxtFileData(StreamWriter clFile, FileRecordTxt clTxtRecord)
		{
			// Try to handle exceptions.
			try
			{
				string strLine = "";
				string strAddressLine = "";

				// If end of file is indicated, create ending.
				if (clTxtRecord.boEndOfFile)
				{
					clFile.WriteLine('q');
					m_wCurrentTxtFileAddress = 0;
					return;
				}

				// If record is empty, skip it.
				else if ((clTxtRecord.bDataLength == 0) || (clTxtRecord.wAddress == 0))
				{
					return;
				}

				// If current address and the address of the record are not equal,
				// write new address line.
				if (m_wCurrentTxtFileAddress != clTxtRecord.wAddress)
				{
					strAddressLine = '@' + clTxtRecord.wAddress.ToString("X4");
					clFile.WriteLine(strAddressLine);
					m_wCurrentTxtFileAddress = clTxtRecord.wAddress;
				}

				// Compile *.txt file data.
				strLine = "";

				for (byte bIndex = 0; bIndex < clTxtRecord.bDataLength; bIndex++)
				{
					strLine += clTxtRecord.abData[bIndex].ToString("X2") + " ";
				}
				// Remove a possible space at the very end of the line.
				strLine = strLine.Trim();

				// Write line.
				clFile.WriteLine(strLine);

				// Increment txt file address.
				m_wCurrentTxtFileAddress += clTxtRecord.bDataLength;
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Writing txt file data failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		#endregion
	}
}

using System;
using ConversionCollection;
using System.IO;
using FileHandling.Coding.Exceptions;
using System.Globalization;

namespace FileHandling.Coding
{
    public static class FileCoder
    {
        #region Private Fields

        private static UInt16 m_wCurrentTxtFileAddress;

        #endregion

        #region Public Methods

        public static void ParseSerialNumberData(StreamReader clFile, ref SerialNumber clSerialNumber)
        {
            try
            {
                // read the serial number from the text file ------------------------------
                string strLine = clFile.ReadLine();
                strLine = strLine.Replace(" ", "");
                if (strLine != "")
                {
                    // prepare the buffer for ChangeAsciiToHex ------------------------------
                    char[] acBuffer = strLine.ToCharArray();
                    // prepare the serial number info ---------------------------------------
                    byte[] abSerialNumber = new byte[SerialNumber.cbRawSerialNumberLength];
                    // check the characters count -------------------------------------------
                    if (acBuffer.Length != (abSerialNumber.Length * 2))
                    {
                        throw new FileCoderException("Parsed line is not serial number compliant. Invalid number of characters in line: " + acBuffer.Length);
                    }
                    // convert the charcters to hex values ----------------------------------
                    TypeConversion.AsciiToHex(ref acBuffer);
                    // prove the serial number numbers and copy them for checksum calculation
                    for (byte i = 0; i < acBuffer.Length; i++)
                    {
                        if ((i % 2) == 0)
                        {
                            // set the bits to 0
                            abSerialNumber[i / 2] &= 0x0F;
                            // add the 2 bits msb's
                            abSerialNumber[i / 2] |= (byte)(acBuffer[i] << 4);

                        }
                        else
                        {
                            // set the bits to 0
                            abSerialNumber[i / 2] &= 0xF0;
                            // add the 2 bits lsb's
                            abSerialNumber[i / 2] |= (byte)(acBuffer[i]);
                        }
                    }
                    // set the parsed info ------------------------------------------------
                    clSerialNumber = new SerialNumber();
                    clSerialNumber.SetRawSerialNumber(abSerialNumber);
                }
            }
            catch (Exception ex)
            {
                string message = "Parsing serial number data failed.";
                throw new FileCoderException(message, ex);
            }
            return;
        }

        /// <summary>
        /// Method for parsing the lines from a map file
        /// </summary>
        /// <param name="clFile">File to read from <see cref="StreamReader"/></param>
        /// <param name="aclMapRecords">Labels to search for and their found addresses <see cref="FileRecordMap"/></param>
        public static void ParseMapFileData(StreamReader clFile, ref FileRecordMap[] aclMapRecords)
        {
            try
            {
                string strLine = clFile.ReadLine();
                if (strLine != "")
                {
                    if (strLine[0] != '#')
                    {
                        for(byte b=0;b<aclMapRecords.Length;b++)
                        {
                            if (aclMapRecords[b].strLabel != "")
                            {
                                int pos = Array.IndexOf(strLine.Split(), aclMapRecords[b].strLabel);
                                if (pos > 0)
                                {
                                    strLine += clFile.ReadLine();

                                    string[] addressItems = strLine.Split(new char[0]);
                                    byte bCount = 1;
                                    for (uint i = 0; i < addressItems.Length; i++)
                                    {
                                        if (addressItems[i] != "")
                                        {
                                            if (bCount == 2)
                                            {
                                                aclMapRecords[b].wAddress = UInt16.Parse(addressItems[i], System.Globalization.NumberStyles.HexNumber);
                                            }
                                            bCount++;
                                        }
                                    }

                                }
                            }
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                string message = "Parsing map file data failed.";
                throw new FileCoderException(message, ex);
            }
            return;
        }

        /// <summary>
        /// Method for parsing the lines from a Hex file
        /// </summary>
        /// <param name="clFile">File to read from <see cref="StreamReader"/></param>
        /// <param name="clHexRecord">Record to fill with the parsed line <see cref="FileRecordHex"/></param>
        public static void ParseHexFileData(StreamReader clFile, ref FileRecordHex clHexRecord)
        {
            try
            {
                clHexRecord.bDataLength = 0;
                clHexRecord.wAddress = 0;
                clHexRecord.enRecordType = HexRecordType.Data;
                clHexRecord.bCheckSum = 0;

                // read the data from the hexfile --------------------------------------
                string strLine = clFile.ReadLine();
                // remove all whitespaces ----------------------------------------------
                strLine = strLine.Replace(" ", "");
                // prepare the buffer for ChangeAsciiToHex -----------------------------
                char[] acBuffer = strLine.ToCharArray();
                if (acBuffer.Length == 0)
                {
                    return;
                }

                // check if the data matches the TI-Hex standards ----------------------
                if (acBuffer.Length > 43)
                {
                    string message = "Parsed line not *.hex file compliant. Line length overflow.";
                    throw new FileCoderException(message);
                }
                // check the record mark (:) -------------------------------------------
                if (acBuffer[0] != ':')
                {
                    string message = "Parsed line not *.hex file compliant. Missing record start character.";
                    throw new FileCoderException(message);
                }
                // convert the charcters to hex values ---------------------------------
                TypeConversion.AsciiToHex(ref acBuffer, 1);

                // get the record length -----------------------------------------------
                clHexRecord.bDataLength = (byte)((acBuffer[1] << 4) | acBuffer[2]);
                // check the record length ---------------------------------------------
                if (clHexRecord.bDataLength * 2 != (acBuffer.Length - 11))
                {
                    string message = "Parsed line not *.hex file compliant. Data length does not match.";
                    throw new FileCoderException(message);
                }
                // get the record address ----------------------------------------------
                clHexRecord.wAddress = (UInt16)((acBuffer[3] << 12) | (acBuffer[4] <<  8) | (acBuffer[5] << 4) | acBuffer[6]);
                // get the record type -------------------------------------------------
                clHexRecord.enRecordType = (HexRecordType)((byte)((acBuffer[7] << 4) | acBuffer[8]));
                // check for valid record types ----------------------------------------
                if ((clHexRecord.enRecordType != HexRecordType.Data) &&
                    (clHexRecord.enRecordType != HexRecordType.End))
                {
                    string message = "Parsed line not *.hex file compliant. Invalid record type.";
                    throw new FileCoderException(message);
                }
                // get the data --------------------------------------------------------
                if (clHexRecord.bDataLength > clHexRecord.abData.Length)
                {
                    string message = "Hex record data buffer overflow.";
                    throw new FileCoderException(message);
                }
                for (byte b = 0; b < clHexRecord.bDataLength; b++)
                {
                    clHexRecord.abData[b] = (byte)((acBuffer[9 + b * 2] << 4) |
                                                    (acBuffer[9 + b * 2 + 1]));
                }

                // test the checksum ---------------------------------------------------
                byte bChecksum = bCalculateChecksum(clHexRecord);
                clHexRecord.bCheckSum = (byte)(acBuffer[9 + clHexRecord.bDataLength * 2] <<  4 |
                                         acBuffer[10 + clHexRecord.bDataLength * 2]);
                if (clHexRecord.bCheckSum != bChecksum)
                {
                    string message = "Parsed line not *.hex file compliant. Invalid checksum.";
                    throw new FileCoderException(message);
                }
            }
            catch (Exception ex)
            {
                string message = "Parsing hex file data failed.";
                throw new FileCoderException(message, ex);
            }
            return;
        }

        public static void WriteHexFileData(StreamWriter clFile, FileRecordHex clHexRecord)
        {
            try
            {
                string strRecord = "";

                // Calculate the checksum
                clHexRecord.bCheckSum = bCalculateChecksum(clHexRecord);
                // Add start character
                strRecord += ':';
                // Convert the record length
                strRecord += clHexRecord.bDataLength.ToString("X02");
                // Convert the address
                strRecord += clHexRecord.wAddress.ToString("X04");
                // Add the index
                strRecord += ((byte)(clHexRecord.enRecordType)).ToString("X02");
                // Add the data
                for (byte x = 0; x < clHexRecord.bDataLength; x++)
                {
                    strRecord += clHexRecord.abData[x].ToString("X02");
                }
                // Add the checksum
                strRecord += clHexRecord.bCheckSum.ToString("X02");
                // Write the line
                clFile.WriteLine(strRecord);

            }
            catch (Exception ex)
            {
                string message = "Writing hex file data failed.";
                throw new FileCoderException(message, ex);
            }
            return;
        }

        public static void ParseTxtFileData(StreamReader clFile, ref FileRecordTxt clTxtRecord)
        {
            try
            {
                clTxtRecord.bDataLength = 0;
                clTxtRecord.wAddress = 0;
                clTxtRecord.boEndOfFile = false;
                // read the data from the txtfile --------------------------------------
                string strLine = clFile.ReadLine();
                // remove all whitespaces ----------------------------------------------
                strLine = strLine.Replace(" ", "");
                // prepare the buffer for ChangeAsciiToHex -----------------------------
                char[] acBuffer = strLine.ToCharArray();
                if (acBuffer.Length == 0)
                {
                    return;
                }
                // check for end of file character ------------------------------------
                if (acBuffer[0] == 'q')
                {
                    clTxtRecord.boEndOfFile = true;
                    m_wCurrentTxtFileAddress = 0;
                    return;
                }
                // check if the data matches the TI-Txt standards ----------------------
                // check for address line ---------------------------------------------
                if (acBuffer[0] == '@')
                {
                    if (acBuffer.Length != 5)
                    {
                        string message = "Parsed line not *.txt file compliant. Address line length is not correct.";
                        throw new FileCoderException(message);
                    }
                    // convert the charcters to hex values ---------------------------------
                    TypeConversion.AsciiToHex(ref acBuffer, 1);

                    m_wCurrentTxtFileAddress = (UInt16)((acBuffer[1] << 12) | (acBuffer[2] << 8) | (acBuffer[3] << 4) | acBuffer[4]);

                    clTxtRecord.wAddress = m_wCurrentTxtFileAddress;

                    return;
                }
                // check the line length ---------------------------------------------
                if (acBuffer.Length > 32)
                {
                    string message = "Parsed line not *.txt file compliant. Data line length overflow.";
                    throw new FileCoderException(message);
                }
                // check for modulo 2 of the line length -------------------------------
                if (acBuffer.Length % 2 != 0)
                {
                    string message = "Parsed line not *.txt file compliant. Data line length is not even.";
                    throw new FileCoderException(message);
                }
                // check for a valid address -------------------------------------
                if (m_wCurrentTxtFileAddress == 0)
                {
                    string message = "Parsed line not *.txt file compliant. No valid address set.";
                    throw new FileCoderException(message);
                }
                clTxtRecord.wAddress = m_wCurrentTxtFileAddress;
                // convert the charcters to hex values ---------------------------------
                TypeConversion.AsciiToHex(ref acBuffer);

                // get the data --------------------------------------------------------
                if ((acBuffer.Length / 2) > clTxtRecord.abData.Length)
                {
                    string message = "Txt record data buffer overflow.";
                    throw new FileCoderException(message);
                }

                for (byte b = 0; b < acBuffer.Length; b++)
                {
                    if ((b % 2) == 0)
                    {
                        clTxtRecord.abData[b / 2] &= 0x0F;
                        clTxtRecord.abData[b / 2] |= (byte)(acBuffer[b] << 4);
                    }
                    else
                    {
                        clTxtRecord.abData[b / 2] &= 0xF0;
                        clTxtRecord.abData[b / 2] |= (byte)(acBuffer[b]);
                        clTxtRecord.bDataLength++;
                    }
                }
                m_wCurrentTxtFileAddress += clTxtRecord.bDataLength;
            }
            catch (Exception ex)
            {
                string message = "Parsing txt file data failed.";
                throw new FileCoderException(message, ex);
            }
            return;
        }

        public static void WriteTxtFileData(StreamWriter clFile, FileRecordTxt clTxtRecord)
        {
            try
            {
                string strRecord = "";
                string strAddress = "";
                if (clTxtRecord.boEndOfFile == true)
                {
                    // write end of file character
                    // Write the line
                    clFile.WriteLine('q');

                    m_wCurrentTxtFileAddress = 0;

                    return;
                }

                if ((clTxtRecord.bDataLength == 0) ||
                    (clTxtRecord.wAddress == 0))
                {
                    return;
                }


                if (m_wCurrentTxtFileAddress != clTxtRecord.wAddress)
                {
                    // Add start charac ter
                    strAddress += '@';
                    // Convert the address
                    strAddress += clTxtRecord.wAddress.ToString("X04");
                    // Write the line
                    clFile.WriteLine(strAddress);

                    m_wCurrentTxtFileAddress = clTxtRecord.wAddress;
                }



                // Add the data
                for (byte x = 0; x < clTxtRecord.bDataLength; x++)
                {
                    strRecord += clTxtRecord.abData[x].ToString("X02") + ' ';
                }
                // remove last space character
                strRecord = strRecord.Trim();
                // Write the line
                clFile.WriteLine(strRecord);

                m_wCurrentTxtFileAddress += clTxtRecord.bDataLength;

            }
            catch (Exception ex)
            {
                string message = "Writing txt file data failed.";
                throw new FileCoderException(message, ex);
            }
            return;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Calculates the checksum over a textrecord according to the Flashloader Whitepaper document
        /// </summary>
        /// 
        /// <Inputs>
        ///     clHexRecord             : the information of the line from a *.hex file
        /// </Inputs>
        /// 
        /// <Outputs>
        ///     None
        /// </Outputs>
        /// 
        /// <Returns>
        ///     bChechsum               : checksum of a line of a *.hex file
        /// </Returns>
        private static byte bCalculateChecksum(FileRecordHex clHexRecord)
        {
            try
            {
                // checksum is summed record length, address msb, address lsb, record type
                // plus the byte values of the data items
                byte bChecksum = clHexRecord.bDataLength;
                bChecksum += (byte)((clHexRecord.wAddress & 0xFF00) >> 8);
                bChecksum += (byte)(clHexRecord.wAddress & 0x00FF);
                bChecksum += (byte)clHexRecord.enRecordType;
                // algorithm takes all bytes of the line from recordlength to data to the back
                // adds the bytes together and creates 2's compliment (0 - bTotal)
                for (byte x = 0; x < clHexRecord.bDataLength; x++)
                {
                    bChecksum += clHexRecord.abData[x];
                }

                // calculate the 2's compliment of bChecksum
                bChecksum = (byte)(0 - bChecksum);

                // return the checksum
                return bChecksum;
            }
            catch (Exception ex)
            {
                string message = "Calculating checksum failed.";
                throw new FileCoderException(message, ex);
            }
        }


        #endregion

    }
}

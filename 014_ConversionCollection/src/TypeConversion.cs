/*
 * Static helpers that turn raw byte arrays into numbers, dates, times and text, and back again,
 * mostly as matched pairs where the encoder writes what the decoder reads. The multi-byte integer
 * readers take the low byte first, while the encoders use BitConverter, so the pairs line up on
 * little-endian hardware. Encoders clamp out-of-range input to the target's limits instead of
 * failing. Every method that wraps its body in try/catch turns any failure, including its own
 * argument checks, into a ConversionCollectionException with the cause as InnerException. The
 * class holds no state besides one constant, so calls may come in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ConversionCollection.Exceptions;

namespace ConversionCollection
{
    public static class TypeConversion
    {
        /// <summary>
        /// Longest text a DPT16 array holds; strDPT16ToString stops reading after this many bytes,
        /// and abStringToDPT16 builds arrays of the same size from its own literal 14.
        /// </summary>
        public const byte cbDPT16TextLengthMax = 14;

        /// <summary>Convert byte array to ushort</summary>
        /// <param name="abValue">Byte array</param>
        /// <returns></returns>
        public static ushort wByteArrayToUInt16(byte[] abValue)
        {
            try
            {
                // Low byte first, so {0x34, 0x12} gives 0x1234; bytes after index 1 are ignored,
                // and a null or one-byte array fails with a null or index error that the catch
                // wraps.
                return (ushort)((abValue[1] << 8) + abValue[0]);
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion ByteArrayToUInt16 failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert double to byte array length 2</summary>
        /// <param name="dValue">Value to convert</param>
        /// <returns></returns>
        public static byte[] abUInt16ToByteArray(double dValue)
        {
            try
            {
                // Clamping before the narrowing cast keeps it in range, so 70000 becomes 65535 and
                // -5 becomes 0; the cast then drops any fraction toward zero, so 12.9 is written
                // as 12.
                if (dValue > ushort.MaxValue) { dValue = ushort.MaxValue; }
                if (dValue < ushort.MinValue) { dValue = ushort.MinValue; }

                ushort wValue = (ushort)dValue;
                // BitConverter writes in the machine's byte order; on little-endian hardware that
                // is the low-byte-first layout wByteArrayToUInt16 reads.
                return BitConverter.GetBytes(wValue);
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion UInt16ToByteArray failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert byte array to short</summary>
        /// <param name="abValue">Byte array</param>
        /// <returns></returns>
        public static short swByteArrayToInt16(byte[] abValue)
        {
            try
            {
                // The int sum is at most 0xFFFF, and the cast to short reads its top bit as the
                // sign, so in the default unchecked context {0xFF, 0xFF} gives -1 and {0x00, 0x80}
                // gives -32768.
                return (short)((abValue[1] << 8) + abValue[0]);
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion ByteArrayToInt16 failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert double to byte array length 2</summary>
        /// <param name="dValue">Value to convert</param>
        /// <returns></returns>
        public static byte[] abInt16ToByteArray(double dValue)
        {
            try
            {
                // Same clamp-then-truncate as the unsigned version, here to -32768..32767; -40000
                // is written as -32768.
                if (dValue > short.MaxValue) { dValue = short.MaxValue; }
                if (dValue < short.MinValue) { dValue = short.MinValue; }

                short sValue = (short)dValue;
                return BitConverter.GetBytes(sValue);
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion Int16ToByteArray failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert byte array to uint</summary>
        /// <param name="abValue">Byte array</param>
        /// <returns></returns>
        public static uint dwByteArrayToUInt32(byte[] abValue)
        {
            try
            {
                // Four bytes, lowest first, each widened to uint before shifting so byte 3 can
                // fill the top bits; {0x78, 0x56, 0x34, 0x12} gives 0x12345678.
                return ((uint)abValue[3] << 24) + ((uint)abValue[2] << 16) + ((uint)abValue[1] << 8) + (uint)abValue[0];
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion ByteArrayToUInt32 failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert double to byte array length 4</summary>
        /// <param name="dValue">Value to convert</param>
        /// <returns></returns>
        public static byte[] abUInt32ToByteArray(double dValue)
        {
            try
            {
                // uint.MaxValue is exact as a double, so anything above it clamps to 4294967295
                // and any negative value clamps to 0.
                if (dValue > uint.MaxValue) { dValue = uint.MaxValue; }
                if (dValue < uint.MinValue) { dValue = uint.MinValue; }

                uint dwValue = (uint)dValue;
                return BitConverter.GetBytes(dwValue);
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion UInt32ToByteArray failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert byte array to int</summary>
        /// <param name="abValue">Byte array</param>
        /// <returns></returns>
        public static int sdwByteArrayToInt32(byte[] abValue)
        {
            try
            {
                // Byte 3 shifted by 24 lands in the sign bit, so {0xFF, 0xFF, 0xFF, 0xFF} sums as
                // -16777216 + 16711680 + 65280 + 255 = -1 without overflowing.
                return ((int)abValue[3] << 24) + ((int)abValue[2] << 16) + ((int)abValue[1] << 8) + (int)abValue[0];
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion ByteArrayToInt32 failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert double to byte array length 4</summary>
        /// <param name="dValue">Value to convert</param>
        /// <returns></returns>
        public static byte[] abInt32ToByteArray(double dValue)
        {
            try
            {
                // Clamped to int range, so 3e9 becomes 2147483647; the fraction then truncates
                // toward zero, so -1.7 becomes -1.
                if (dValue > int.MaxValue) { dValue = int.MaxValue; }
                if (dValue < int.MinValue) { dValue = int.MinValue; }

                int sdwValue = (int)dValue;
                return BitConverter.GetBytes(sdwValue);
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion Int32ToByteArray failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert byte array to double (EIS5 Format)</summary>
        /// <param name="abValue">Byte array</param>
        /// <returns></returns>
        public static double dByteArrayEIS5ToDouble(byte[] abValue)
        {
            try
            {
                // The EIS5 word is two bytes, low first. Bit 15 is the sign, bits 11 to 14 hold an
                // exponent of 0 to 15, and bits 0 to 10 hold the mantissa. The value is mantissa
                // times 2 to the exponent, divided by 100.
                ushort wTemp = (ushort)((abValue[1] << 8) + abValue[0]);

                ushort wValue = (ushort)(wTemp & 0x07FF);    //0000011111111111
                //Sign
                short swValue;
                if ((wTemp & 0x8000) > 0)
                {     //1000000000000000
                    // With the sign set, the 11 bits are the low part of a negative
                    // two's-complement number. OR-ing in 0xF800 extends it to 16 bits, and ~x + 1
                    // gives the magnitude. For word 0x97E7 the mantissa is 0x7E7, and ~0xFFE7 + 1
                    // truncated to ushort is 25, so swValue becomes -25.
                    wValue = (ushort)(~(wValue | 0xF800) + 1);   //1111100000000000  
                    swValue = (short)(-1 * wValue);
                }
                else
                {
                    swValue = (short)wValue;
                }
                //Exponent
                byte bExp = (byte)((wTemp & 0x7800) >> 11);   //0111100000000000

                // In the example above the exponent is 2, so the result is -25 * 4 / 100 = -1.0.
                // Because of the float cast, the multiply and divide run in single precision
                // before the result widens to double.
                return swValue * (float)Math.Pow(2, bExp) / 100;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion ByteArrayEIS5ToDouble failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert double to byte array (EIS5 Format) length 2</summary>
        /// <param name="dValue">Value to convert</param>
        /// <returns></returns>
        public static byte[] abDoubleToByteArrayEIS5(double dValue)
        {
            try
            {
                byte[] abRetValue = new byte[2];
                byte bExponent = 0;

                // The largest magnitude the format holds is 2047 * 2^15 / 100 = 670760.96. Below
                // its negative, the word 0xF801 (sign, exponent 15, mantissa 1) is returned, which
                // the decoder reads back as -2047 * 32768 / 100 = -670760.96.
                if (dValue < -670760.96)
                {
                    abRetValue[0] = 0x01;
                    abRetValue[1] = 0xF8;
                    return abRetValue;
                }
                // Word 0x7FFF has exponent 15 and mantissa 2047, which decodes to exactly
                // +670760.96.
                if (dValue > 670760.96)
                {
                    abRetValue[0] = 0xFF;
                    abRetValue[1] = 0x7F;
                    return abRetValue;
                }

                // Scaled to hundredths and truncated toward zero, so 21.509 becomes 2150.
                int nValueInt = (int)(dValue * 100);
                ushort wValue;

                if (nValueInt < 0)
                {
                    // Halve while the mantissa is even or still too large for 11 bits, raising the
                    // exponent each time; this leaves the smallest odd mantissa that fits. For
                    // -1.0 the steps are -100, -50, -25, ending at exponent 2. Zero stays even, so
                    // it runs to exponent 15 and is written as 0x7800, which still decodes to 0.
                    while ((nValueInt % 2 == 0 || nValueInt < -2047) && (bExponent < 15))
                    {
                        nValueInt /= 2;
                        bExponent++;
                    }
                    // Masking the negative int keeps the sign bit and the low 11 two's-complement
                    // bits: -25 is 0xFFFFFFE7, which gives 0x87E7.
                    wValue = (ushort)(nValueInt & 0x87FF);    //1000011111111111
                }
                else
                {
                    // For 21.5, 2150 halves once to 1075 with exponent 1; that is odd and fits in
                    // 11 bits, so the loop stops.
                    while ((nValueInt % 2 == 0 || nValueInt > 2047) && (bExponent < 15))
                    {
                        nValueInt /= 2;
                        bExponent++;
                    }
                    wValue = (ushort)(nValueInt);    //0000011111111111
                }

                // The exponent goes into bits 11 to 14. For 21.5 this gives 0x0800 | 1075 =
                // 0x0C33, and for -1.0 it gives 0x1000 | 0x87E7 = 0x97E7, the word in the decode
                // example.
                wValue = (ushort)((bExponent << 11) | wValue);
                // On little-endian hardware 0x0C33 becomes {0x33, 0x0C}, the order
                // dByteArrayEIS5ToDouble reads.
                abRetValue = BitConverter.GetBytes(wValue);

                return abRetValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion abDoubleToByteArrayEIS5 failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert byte array to Double</summary>
        /// <param name="abValue">Byte array</param>
        /// <returns></returns>
        public static double dByteArrayToDouble(byte[] abValue)
        {
            try
            {
                // Reads the first four bytes as an IEEE single-precision float and widens it to
                // double; fewer than four bytes makes BitConverter throw an argument error, which
                // is wrapped.
                return BitConverter.ToSingle(abValue, 0);
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion ByteArrayToDouble failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert double to byte array length 4</summary>
        /// <param name="dValue">Value to convert</param>
        /// <returns></returns>
        public static byte[] abDoubleToByteArray(double dValue)
        {
            try
            {
                // Clamping keeps the narrowing cast to float from producing infinity; positive
                // infinity itself also clamps to Single.MaxValue.
                if (dValue > Single.MaxValue) { dValue = Single.MaxValue; }
                if (dValue < Single.MinValue) { dValue = Single.MinValue; }

                byte[] abRetValue = BitConverter.GetBytes((Single)dValue);

                return abRetValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion DoubleToByteArray failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert byte to percent</summary>
        /// <param name="bValue">Byte value</param>
        /// <returns></returns>
        public static double dByteToPercent(byte bValue)
        {
            try
            {
                // Scales 0..255 to 0..100 and rounds half up by adding 0.5 before truncating. For
                // example, 255 gives 100.5 and then 100, while 128 gives about 50.7 and then 50.
                double dValue = (((double)bValue) / 2.55) + 0.5;
                return (int)dValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion ByteToPercent failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert percent to byte</summary>
        /// <param name="dPercent">Percent</param>
        /// <returns></returns>
        public static byte[] abPercentToByteArray(double dPercent)
        {
            try
            {
                byte[] abValue = new byte[1];
                // Inverse of dByteToPercent with the same round-half-up: 50 gives 128.0 and byte
                // 128, 100 gives 255.5 and clamps to 255, and negative percentages clamp to 0.
                double dValue = (dPercent * 2.55) + 0.5;
                if (dValue > byte.MaxValue) { dValue = byte.MaxValue; }
                if (dValue < byte.MinValue) { dValue = byte.MinValue; }

                abValue[0] = (byte)dValue;
                return abValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion PercentToByteArray failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert byte to angle</summary>
        /// <param name="dAngle">Byte value</param>
        /// <returns></returns>
        public static double dByteToAngle(double dAngle)
        {
            try
            {
                // Byte 255 gives 360.0 + 0.5 and truncates to 360, while 128 gives about 181.2 and
                // then 181; the uint cast always yields a whole number.
                double dValue = (dAngle * 1.411764705882353) + 0.5;
                return (uint)dValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion ByteToAngle failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert angle to byte</summary>
        /// <param name="dAngle">Angle</param>
        /// <returns></returns>
        public static byte[] abAngleToByteArray(double dAngle)
        {
            try
            {
                byte[] abValue = new byte[1];
                // Inverse scaling: 360 gives 255.0 + 0.5 and clamps to 255, while 180 gives 128.0
                // and byte 128.
                double dValue = (dAngle * 0.7083333333333334) + 0.5;
                if (dValue > byte.MaxValue) { dValue = byte.MaxValue; }
                if (dValue < byte.MinValue) { dValue = byte.MinValue; }

                abValue[0] = (byte)dValue;
                return abValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion AngleToByteArray failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert DTP10 array to date time</summary>
        /// <param name="abTime">Time array (must be exactly length of 3)</param>
        /// <returns></returns>
        public static DateTime stDPT10ToDateTime(byte[] abTime)
        {
            try
            {
                //Argument test
                if (abTime == null)
                {
                    throw new ConversionCollectionException("Null reference is not allowed for time array.");
                }
                if (abTime.Length != 3)
                {
                    throw new ConversionCollectionException("Invalid length of time array.");
                }

                // Starts from DateTime's default of 0001-01-01 00:00, which is a Monday, so adding
                // the day code minus one lands on a date whose DayOfWeek matches the code.
                DateTime stRetValue = new DateTime();

                byte bValue;
                // Bits 5 to 7 of byte 2 hold the day of week, 1 for Monday through 7 for Sunday as
                // abDateTimeToDPT10 writes them, and 0 leaves the date at 0001-01-01. Example:
                // byte 2 = 0x6E gives day 3 (Wednesday, 0001-01-03) and hour 14.
                if ((bValue = (byte)((abTime[2] & 0xE0) >> 5)) != 0)
                {   //Convert numeric day of week to datetime
                    stRetValue = stRetValue.AddDays(bValue - 1);    //Add day count to date (Monday is first day)
                }

                // Hours come from the low 5 bits of byte 2, and minutes and seconds from the low 6
                // bits of bytes 1 and 0; the unused top bits are masked away.
                stRetValue = stRetValue.AddHours((abTime[2] & 0x1F));
                stRetValue = stRetValue.AddMinutes((abTime[1] & 0x3F));
                stRetValue = stRetValue.AddSeconds((abTime[0] & 0x3F));

                return stRetValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion DPT10ToDateTime failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert time to DTP10 array</summary>
        /// <param name="stTime">Time to convert</param>
        /// <returns></returns>
        public static byte[] abDateTimeToDPT10(DateTime stTime)
        {
            try
            {
                byte[] abValue = new byte[3];

                // A date of 0001-01-01 counts as time only and gets day code 0, which is what
                // stDPT10ToDateTime returns for a zero day field.
                if (stTime.Date != DateTime.MinValue.Date)
                {   //Time contains date
                    // Each day goes into bits 5 to 7 as 0x20 times its number, Monday 1 through
                    // Sunday 7; for example, Friday at 09:xx gives 0xA0 | 9 = 0xA9.
                    switch (stTime.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            abValue[2] = (byte)(0x20 | stTime.Hour);
                            break;

                        case DayOfWeek.Tuesday:
                            abValue[2] = (byte)(0x40 | stTime.Hour);
                            break;

                        case DayOfWeek.Wednesday:
                            abValue[2] = (byte)(0x60 | stTime.Hour);
                            break;

                        case DayOfWeek.Thursday:
                            abValue[2] = (byte)(0x80 | stTime.Hour);
                            break;

                        case DayOfWeek.Friday:
                            abValue[2] = (byte)(0xA0 | stTime.Hour);
                            break;

                        case DayOfWeek.Saturday:
                            abValue[2] = (byte)(0xC0 | stTime.Hour);
                            break;

                        case DayOfWeek.Sunday:
                            abValue[2] = (byte)(0xE0 | stTime.Hour);
                            break;

                        default:
                            throw new ConversionCollectionException("Invalid day of week.");
                    }
                }
                else
                {   //Only time (no date)
                    abValue[2] = (byte)(stTime.Hour);
                }

                // Minute and second are 0 to 59, so they fit in the 6 bits the decoder masks.
                abValue[1] = (byte)(stTime.Minute);
                abValue[0] = (byte)(stTime.Second);

                return abValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion DateTimeToDPT10 failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert DTP11 array to date</summary>
        /// <param name="abDate">Date array (must be exactly length of 3)</param>
        /// <returns></returns>
        public static DateTime stDPT11ToDateTime(byte[] abDate)
        {
            try
            {
                //Argument test
                if (abDate == null)
                {
                    throw new ConversionCollectionException("Null reference is not allowed for time array.");
                }
                if (abDate.Length != 3)
                {
                    throw new ConversionCollectionException("Invalid length of time array.");
                }

                // Year is the low 7 bits of byte 2 (0 to 127). Values 0 to 89 map to 2000 to 2089,
                // and 90 to 127 map to 1990 to 2027; for example, 21 gives 2021 and 95 gives 1995.
                ushort wYear = (ushort)(abDate[2] & 0x7F);
                if (wYear < 90)
                {
                    wYear += 2000;
                }
                else
                {
                    wYear += 1900;
                }

                // Month is the low 4 bits of byte 1 and day the low 5 bits of byte 0. A month or
                // day the calendar rejects, such as month 0 or 31 February, makes the DateTime
                // constructor throw, and that error is wrapped.
                DateTime stRetValue = new DateTime(wYear, abDate[1] & 0x0F, abDate[0] & 0x1F);
                return stRetValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion DPT11ToDateTime failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert date to DTP11 array</summary>
        /// <param name="stDate">Date to convert</param>
        /// <returns></returns>
        public static byte[] abDateTimeToDPT11(DateTime stDate)
        {
            try
            {
                byte[] abValue = new byte[3];

                abValue[0] = (byte)(stDate.Day);
                abValue[1] = (byte)(stDate.Month);
                // Two-digit year: 1995 gives 95 and 2021 gives 21. Only 1990 to 2089 survive a
                // round trip through stDPT11ToDateTime, since 2090 is written as 90 and read back
                // as 1990.
                abValue[2] = (byte)((stDate.Year < 2000) ? (stDate.Year - 1900) : (stDate.Year - 2000));

                return abValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion DateTimeToDPT11 failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert DPT16 array to string</summary>
        /// <param name="abSourceText">Source text</param>
        /// <returns></returns>
        public static string strDPT16ToString(byte[] abSourceText)
        {
            try
            {
                string strRetValue = "";
                // Reads at most cbDPT16TextLengthMax bytes and stops at the first zero byte, so
                // {0x48, 0x69, 0x00, 0x41} gives "Hi". Each byte becomes the char with that code,
                // 0 to 255.
                for (byte bIndex = 0; bIndex < abSourceText.Length; bIndex++)
                {
                    if (bIndex >= cbDPT16TextLengthMax)
                    {
                        break;
                    }
                    if (abSourceText[bIndex] == 0)
                    {
                        break;
                    }
                    strRetValue += (char)abSourceText[bIndex];
                }
                return strRetValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion DPT16ToString failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert string to DPT 16 array</summary>
        /// <param name="strSourceText">Source text</param>
        /// <returns></returns>
        public static byte[] abStringToDPT16(string strSourceText)
        {
            try
            {
                char[] achSourceText = strSourceText.ToCharArray();

                // The output is always 14 bytes: shorter text is padded with zeros, and longer
                // text is cut off after 14 chars.
                byte[] abRetValue = new byte[14];
                for (byte bIndex = 0; bIndex < abRetValue.Length; ++bIndex)
                {
                    if (bIndex >= achSourceText.Length)
                    {
                        abRetValue[bIndex] = 0;
                        continue;
                    }
                    // The cast keeps only the low 8 bits of each UTF-16 code unit, so a char above
                    // 255 is stored as that remainder.
                    abRetValue[bIndex] = (byte)achSourceText[bIndex];
                }
                return abRetValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion StringToDPT16 failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert byte array to string</summary>
        /// <param name="abValue">Value to convert</param>
        /// <returns></returns>
        public static string strByteArrayToString(byte[] abValue)
        {
            // These defaults turn {0x01, 0xAB} into "0x01 0xAB ", with the separator also after
            // the last byte.
            string strFormat = "X2";
            string strPrefix = "0x";
            string strSeparator = " ";
            return strByteArrayToString(abValue, strFormat, strPrefix, strSeparator);
        }

        /// <summary>Convert byte array to string</summary>
        /// <param name="abValue">Value to convert</param>
        /// <param name="strFormat">Numeric format</param>
        /// <param name="strPrefix">Numeric representation prefix</param>
        /// <param name="strSeparator">Numeric representation separator</param>
        /// <returns></returns>
        public static string strByteArrayToString(byte[] abValue, string strFormat, string strPrefix, string strSeparator)
        {
            try
            {
                string strRetValue = "";
                // Each byte adds prefix, formatted value and separator in that order, so the
                // separator also trails the last byte; an empty array gives an empty string.
                foreach (byte bData in abValue)
                {
                    strRetValue += strPrefix + bData.ToString(strFormat) + strSeparator;
                }
                return strRetValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion ByteArrayToString failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert string to byte array</summary>
        /// <param name="strValue">Value to convert</param>
        /// <returns></returns>
        public static byte[] abStringToByteArray(string strValue)
        {
            // The defaults read bare hex digits with nothing to strip, so "0AFF" gives {0x0A,
            // 0xFF}.
            NumberStyles enNumberStyle = NumberStyles.HexNumber;
            string strPrefix = "";
            string strSeparator = "";
            return abStringToByteArray(strValue, enNumberStyle, strPrefix, strSeparator);
        }

        /// <summary>Convert string to byte array</summary>
        /// <param name="strValue">Value to convert</param>
        /// <param name="enFormat">Numeric format</param>
        /// <param name="strPrefix">Numeric representation prefix</param>
        /// <param name="strSeparator">Numeric representation separator</param>
        /// <returns></returns>
        public static byte[] abStringToByteArray(string strValue, NumberStyles enFormat, string strPrefix, string strSeparator)
        {
            try
            {
                // Only hex is accepted, because the two-characters-per-byte pairing below depends
                // on it.
                if(enFormat != NumberStyles.HexNumber)
                {
                    throw new ConversionCollectionException("Invalid number style format: " + enFormat + "; Only supported number style format: " + NumberStyles.HexNumber);
                }

                // Separator and prefix are removed everywhere in the string, not just at the ends.
                // For example, "0x0A 0xFF" with prefix "0x" and separator " " becomes "0AFF".
                strValue = strValue.Trim();
                if (strSeparator != "")
                {
                    strValue = strValue.Replace(strSeparator, "");
                }
                if (strPrefix != "")
                {
                    strValue = strValue.Replace(strPrefix, "");
                }

                List<byte> abRetValue = new List<byte>();
                string strPart = "";
                byte bValue = 0;
                // Walks from the right end two digits at a time, so a leftover odd digit forms the
                // first byte on its own: "ABC" yields "BC" and then "A". The extra decrement
                // inside each branch, plus the loop's own, moves two places per byte.
                for (int nIndex = strValue.Length - 1; nIndex >= 0; nIndex--)
                {
                    if (nIndex > 0)
                    {
                        strPart = strValue.Substring(nIndex - 1, 2);
                        nIndex -= 1;
                    }
                    else if (nIndex == 0)
                    {
                        strPart = strValue.Substring(nIndex, 1);
                        nIndex -= 1;
                    }

                    try
                    {
                        // Each parse failure gets a specific message here, and the outer catch
                        // wraps it again. The caller therefore finds that message one
                        // InnerException level down and the original parse error two levels down.
                        bValue = byte.Parse(strPart, enFormat);
                    }
                    catch (FormatException exp)
                    {
                        string strMsg = "Parsing error. Format is not correct.";
                        throw new ConversionCollectionException(strMsg, exp);
                    }
                    catch (OverflowException exp)
                    {
                        string strMsg = "Parsing error. Number is less than MinValue or greater than MaxValue.";
                        throw new ConversionCollectionException(strMsg, exp);
                    }
                    catch (ArgumentException exp)
                    {
                        string strMsg = "Parsing error. Number style format is not compliant to: " + NumberStyles.HexNumber;
                        throw new ConversionCollectionException(strMsg, exp);
                    }
                    catch(Exception exp)
                    {
                        string strMsg = "Unexpected parsing error.";
                        throw new ConversionCollectionException(strMsg, exp);
                    }

                    // Bytes are collected last-first, and reversing at the end restores source
                    // order, so "ABC" returns {0x0A, 0xBC}. An empty or fully stripped string
                    // returns an empty array.
                    abRetValue.Add(bValue);
                }
                byte[] abInvertedRetValue = abRetValue.ToArray();
                Array.Reverse(abInvertedRetValue);
                return abInvertedRetValue;
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion StringToByteArray failed.";

                throw new ConversionCollectionException(strMsg, exp);
            }
        }

        /// <summary>Convert ASCII sign to hex</summary>
        /// <param name="chCharacter">Character to convert</param>
        public static void AsciiToHex(ref char chCharacter)
        {
            // Wraps the char in a one-element array, converts index 0 to 0 through the range
            // overload, and copies the result back.
            char[] achCharacterArray = new char[1];
            achCharacterArray[0] = chCharacter;
            uint dwStartIndex = 0;
            uint dwStopIndex = dwStartIndex;
            AsciiToHex(ref achCharacterArray, dwStartIndex, dwStopIndex);
            chCharacter = achCharacterArray[0];
        }

        /// <summary>Convert byte array from ASCII to hex</summary>
        /// <param name="achCharacterArray">Character array to convert</param>
        public static void AsciiToHex(ref char[] achCharacterArray)
        {
            uint dwStartIndex = 0;
            uint dwStopIndex = 0;
            if (achCharacterArray != null)
            {
                // For an empty array, Length - 1 is -1, which as uint becomes 4294967295, so the
                // range overload rejects it as a stop index out of range. A null array keeps stop
                // 0 and is rejected as missing data.
                dwStopIndex = (uint)(achCharacterArray.Length - 1);
            }
            AsciiToHex(ref achCharacterArray, dwStartIndex, dwStopIndex);
        }

        /// <summary>Convert byte array from ASCII to hex</summary>
        /// <param name="achCharacterArray">Character array to convert</param>
        /// <param name="dwStartIndex">Character array start index range</param>
        public static void AsciiToHex(ref char[] achCharacterArray, uint dwStartIndex)
        {
            uint dwStopIndex = 0;
            if (achCharacterArray != null)
            {
                // Converts from dwStartIndex through the last element; empty and null arrays fail
                // the same way as in the whole-array overload.
                dwStopIndex = (uint)(achCharacterArray.Length - 1);
            }
            AsciiToHex(ref achCharacterArray, dwStartIndex, dwStopIndex);
        }

        /// <summary>Convert byte array from ASCII to hex</summary>
        /// <param name="achCharacterArray">Character array to convert</param>
        /// <param name="dwStartIndex">Character array start index range</param>
        /// <param name="dwStopIndex">Character array stop index range</param>
        public static void AsciiToHex(ref char[] achCharacterArray, uint dwStartIndex, uint dwStopIndex)
        {
            try
            {
                if (achCharacterArray == null)
                {
                    string strMsg = "Missing data to convert.";
                    throw new ConversionCollectionException(strMsg);
                }
                // Indices are compared as ulong against LongLength so that any uint value is
                // checked without overflow; both bounds are inclusive.
                if ((ulong)dwStartIndex >= (ulong)achCharacterArray.LongLength)
                {
                    string strMsg = "Start index out of range.";
                    throw new ConversionCollectionException(strMsg);
                }
                if ((ulong)dwStopIndex >= (ulong)achCharacterArray.LongLength)
                {
                    string strMsg = "Stop index out of range.";
                    throw new ConversionCollectionException(strMsg);
                }
                if (dwStartIndex > dwStopIndex)
                {
                    string strMsg = "Start index bigger than stop index.";
                    throw new ConversionCollectionException(strMsg);
                }

                for (uint dwIndex = dwStartIndex; dwIndex <= dwStopIndex; dwIndex++)
                {
                    // Each char must be a single hex digit, and it is replaced in place by the
                    // char whose code is that digit's value, so 'A' becomes (char)10 and '7'
                    // becomes (char)7. A non-hex char ends the loop with a wrapped
                    // FormatException, and the elements before it stay converted.
                    achCharacterArray[dwIndex] = (char)byte.Parse(achCharacterArray[dwIndex].ToString(), NumberStyles.HexNumber);
                }
            }
            catch (Exception exp)
            {
                string strMsg = "Conversion AsciiToHex failed.";
                throw new ConversionCollectionException(strMsg, exp);
            }
        }
    }
}

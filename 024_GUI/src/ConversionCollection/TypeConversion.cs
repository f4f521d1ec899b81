/*
 * Converts between raw byte arrays and .NET values: integers, floats, the KNX/EIB formats for
 * 2-byte EIS5 floats, 8-bit percentage and angle scaling, DPT10 time, DPT11 date and DPT16
 * 14-character text, plus hex strings and single hex-digit characters. The methods are stateless
 * and independent. Paired methods read and write the same layout, with multi-byte integers taken
 * low byte first. Numeric encoders clamp out-of-range input to the target range instead of
 * failing, while most decoders index the array directly. Failures surface as
 * ConversionCollectionException with the underlying exception as InnerException, so callers need
 * to catch only one type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ConversionCollection.Exceptions;

namespace ConversionCollection
{
    /// <summary>
    /// This class includes utilities for data type conversion.
    /// </summary>
    public static class TypeConversion
    {
        #region Data Type Conversion Constants

        /// <summary>
        /// Maximum number of characters in a DPT16 text. strDPT16ToString reads at most this many
        /// bytes, and abStringToDPT16 always returns an array of exactly this length.
        /// </summary>
        public const byte cbDPT16TextLengthMax = 14;

        #endregion

        #region UInt16 Conversion Utilities

        /// <summary>
        /// Converts byte array to UInt16.
        /// </summary>
        /// <param name="abValue">Byte array.</param>
        /// <returns>UInt16 value.</returns>
        public static UInt16 wByteArrayToUInt16(byte[] abValue)
        {
            try
            {
                // Little-endian: abValue[0] is the low byte and abValue[1] the high byte, so
                // {0x34, 0x12} gives 0x1234 (4660). Extra elements are ignored. A shorter or null
                // array throws inside the try and is rethrown wrapped.
                return (UInt16)((abValue[1] << 8) + abValue[0]);
            }
            catch (Exception e)
            {
                string strMessage = "Conversion ByteArrayToUInt16 failed.";
                // Wraps any failure and keeps the original as InnerException; the other
                // conversions here follow the same pattern, each with its own message.
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts UInt16 to byte array.
        /// </summary>
        /// <param name="dValue">UInt16 value.</param>
        /// <returns>Byte array.</returns>
        public static byte[] abUInt16ToByteArray(double dValue)
        {
            try
            {
                // Clamps to 0...65535 before the cast, so 70000 encodes as 65535 and -5 as 0
                // instead of wrapping around.
                if (dValue > UInt16.MaxValue)
                {
                    dValue = UInt16.MaxValue;
                }

                if (dValue < UInt16.MinValue)
                {
                    dValue = UInt16.MinValue;
                }

                // The cast truncates the fraction toward zero, so 12.9 becomes 12.
                UInt16 wValue = (UInt16)dValue;

                // BitConverter writes in the host's byte order; on little-endian hosts that is low
                // byte first, matching wByteArrayToUInt16.
                return BitConverter.GetBytes(wValue);
            }
            catch (Exception e)
            {
                string strMessage = "Conversion UInt16ToByteArray failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        #endregion

        #region Int16 Conversion Utilities

        /// <summary>
        /// Converts byte array to Int16.
        /// </summary>
        /// <param name="abValue">Byte array.</param>
        /// <returns>Int16 value.</returns>
        public static Int16 swByteArrayToInt16(byte[] abValue)
        {
            try
            {
                // The shifted sum is an int from 0 to 65535. Casting it to Int16 in the default
                // unchecked context reads the high bit as the sign, so {0xFF, 0xFF} gives -1 and
                // {0x00, 0x80} gives -32768.
                return (Int16)((abValue[1] << 8) + abValue[0]);
            }
            catch (Exception e)
            {
                string strMessage = "Conversion ByteArrayToInt16 failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts Int16 to byte array.
        /// </summary>
        /// <param name="dValue">Int16 value.</param>
        /// <returns>Byte array.</returns>
        public static byte[] abInt16ToByteArray(double dValue)
        {
            try
            {
                // Clamps to -32768...32767 before the cast, so 40000 encodes as 32767, bytes FF 7F
                // on a little-endian host.
                if (dValue > Int16.MaxValue)
                {
                    dValue = Int16.MaxValue;
                }

                if (dValue < Int16.MinValue)
                {
                    dValue = Int16.MinValue;
                }

                Int16 swValue = (Int16)dValue;

                return BitConverter.GetBytes(swValue);
            }
            catch (Exception e)
            {
                string strMessage = "Conversion Int16ToByteArray failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        #endregion

        #region UInt32 Conversion Utilities

        /// <summary>
        /// Converts byte array to UInt32.
        /// </summary>
        /// <param name="abValue">Byte array.</param>
        /// <returns>UInt32 value.</returns>
        public static UInt32 dwByteArrayToUInt32(byte[] abValue)
        {
            try
            {
                // Each byte is widened to UInt32 before shifting, so abValue[3] values of 0x80 and
                // above fill the top bit as an unsigned quantity. Bytes are ordered lowest first.
                return ((UInt32)abValue[3] << 24) +
                          ((UInt32)abValue[2] << 16) +
                          ((UInt32)abValue[1] << 8) +
                          abValue[0];
            }
            catch (Exception e)
            {
                string strMessage = "Conversion ByteArrayToUInt32 failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts UInt32 to byte array.
        /// </summary>
        /// <param name="dValue">UInt32 value.</param>
        /// <returns>Byte array.</returns>
        public static byte[] abUInt32ToByteArray(double dValue)
        {
            try
            {
                if (dValue > UInt32.MaxValue)
                {
                    dValue = UInt32.MaxValue;
                }

                if (dValue < UInt32.MinValue)
                {
                    dValue = UInt32.MinValue;
                }

                // The cast truncates toward zero after clamping to 0...4294967295, so 1.7 encodes
                // as 1.
                UInt32 dwValue = (UInt32)dValue;

                return BitConverter.GetBytes(dwValue);
            }
            catch (Exception e)
            {
                string strMessage = "Conversion UInt32ToByteArray failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        #endregion

        #region Int32 Conversion Utilities

        /// <summary>
        /// Converts byte array to Int32.
        /// </summary>
        /// <param name="abValue">Byte array.</param>
        /// <returns>Int32 value.</returns>
        public static Int32 sdwByteArrayToInt32(byte[] abValue)
        {
            try
            {
                // Shifting in int lets abValue[3] set the sign bit, which yields two's complement
                // directly: {0xFF, 0xFF, 0xFF, 0xFF} sums -16777216 + 16711680 + 65280 + 255 = -1.
                return (abValue[3] << 24) +
                          (abValue[2] << 16) +
                          (abValue[1] << 8) +
                          abValue[0];
            }
            catch (Exception e)
            {
                string strMessage = "Conversion ByteArrayToInt32 failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts Int32 to byte array.
        /// </summary>
        /// <param name="dValue">Int32 value.</param>
        /// <returns>Byte array.</returns>
        public static byte[] abInt32ToByteArray(double dValue)
        {
            try
            {
                // Both Int32 limits are exactly representable in double, so after this clamp the
                // cast stays in range; 3e9 encodes as 2147483647.
                if (dValue > Int32.MaxValue)
                {
                    dValue = Int32.MaxValue;
                }

                if (dValue < Int32.MinValue)
                {
                    dValue = Int32.MinValue;
                }

                Int32 sdwValue = (Int32)dValue;

                return BitConverter.GetBytes(sdwValue);
            }
            catch (Exception e)
            {
                string strMessage = "Conversion Int32ToByteArray failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        #endregion

        #region Float Conversion Utilities

        /// <summary>
        /// 2 byte floating point data. According to EIB floating point format only small
        /// values are supported compared to the Space Navigator floating point format.
        /// The Space Navigator floating point format has a range of -670760.96 ... 670760.955
        /// and uses two bytes plus an exponent of two bytes (4 byte total).
        /// </summary>
        /// <param name="abValue">Byte Array.</param>
        /// <returns>Double value.</returns>
        public static double dByteArrayEIS5ToDouble(byte[] abValue)
        {
            try
            {
                // Assembles the 16-bit EIS5 word low byte first. The word holds the sign in bit
                // 15, the exponent in bits 14-11 and an 11-bit mantissa in bits 10-0, and its
                // value is mantissa * 2^exponent / 100.
                UInt16 wValue = (UInt16)((abValue[1] << 8) + abValue[0]);

                UInt16 wMantisse = (UInt16)(wValue & 2047);	// Datamask: 0000 0111 1111 1111

                // Bit 15 (32768) set means the mantissa is negative, and its 11 bits are the low
                // part of a 12-bit two's complement number.
                bool boMantisseIsPositive = (wValue & 32768) <= 0;

                Int16 swMantisse;

                // OR with 63488 (0xF800) fills bits 15-11 with ones, making a 16-bit two's
                // complement pattern whose negation, cast back to UInt16, is the magnitude.
                // Example: bits 0x7FF give 0xFFFF, magnitude 1, mantissa -1; bits 0x000 give
                // 0xF800, magnitude 2048, mantissa -2048.
                if (boMantisseIsPositive == false)
                {
                    // two-complements necessary
                    wMantisse = (UInt16)(~(wMantisse | 63488) + 1);	// Invert bits and increase 
                    swMantisse = (Int16)(-1 * wMantisse);	    // Inverted binary representation is negativ
                }
                else
                {
                    swMantisse = (Int16)wMantisse;
                }

                // The four bits give an exponent from 0 to 15.
                byte bExponent = (byte)((wValue & 30720) >> 11);	// Datamask: 0111 1000 0000 0000

                // Example: word 0x0864 (bytes 0x64, 0x08) has exponent 1 and mantissa 100, giving
                // 100 * 2 / 100 = 2.0. Word 0x8000 gives -2048 / 100 = -20.48. The arithmetic is
                // done in float, so the returned double carries only float precision.
                float fValue = (float)(((float)swMantisse * (float)Math.Pow(2, bExponent)) / 100.0);

                return fValue;
            }
            catch (Exception e)
            {
                String strMessage = "Conversion ByteArrayEIS5ToDouble failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts float to byte array according to EIS5 standard
        /// </summary>
        /// <param name="dValue">Double value.</param>
        /// <returns>Byte Array.</returns>
        public static byte[] abDoubleToByteArrayEIS5(double dValue)
        {
            try
            {
                byte[] abValue = new byte[2];
                byte bExponent = 0;

                // Below the range, returns {1, 248}. That is word 0xF801, with sign set, exponent
                // 15 and mantissa bits 1, which dByteArrayEIS5ToDouble decodes as -2047 * 32768 /
                // 100 = -670760.96.
                if (dValue < -670760.96)
                {
                    // dirty fallback!
                    abValue[0] = 1;
                    abValue[1] = 248;

                    return abValue;
                }

                // Above the range, returns {255, 127}. That is word 0x7FFF, with exponent 15 and
                // mantissa 2047, the largest encodable value: 2047 * 32768 / 100 = 670760.96.
                if (dValue > 670760.96)
                {
                    // dirty fallback!
                    abValue[0] = 255;
                    abValue[1] = 127;

                    return abValue;
                }

                // Scales to hundredths. The int cast truncates toward zero, so 0.019 becomes 1.
                int intMantisse = (int)(dValue * 100);

                UInt16 wValue;

                if (intMantisse < 0)
                {
                    // Halves the mantissa while it is even or below -2047, raising the exponent
                    // each time. It stops once the mantissa is odd and fits 11 signed bits, or
                    // once the exponent reaches 15. Integer division truncates toward zero, so an
                    // odd out-of-range mantissa loses its lowest bit. Example: -0.01 gives -1,
                    // which is odd and in range, so the exponent stays 0.
                    while ((intMantisse % 2 == 0 || intMantisse < -2047) && bExponent < 15)
                    {
                        intMantisse = intMantisse / 2;
                        bExponent++;
                    }

                    // Masking with 34815 (0x87FF) keeps the int's sign bit at bit 15 and its low
                    // 11 bits. For a mantissa from -2048 to -1 this is the two's complement form
                    // the decoder expects, so -1 becomes 0x87FF.
                    wValue = (UInt16)(intMantisse & 34815);       // Datamask: 10000111 11111111
                }
                else
                {
                    // Same normalization for positive values. Example: 30.00 gives 3000, halved to
                    // 1500, 750 and 375 with exponent 3, and stored as 0x1977; 375 * 8 / 100 =
                    // 30.0. Zero stays even, so the exponent runs up to 15 and it encodes as
                    // 0x7800, which still decodes to 0.
                    while ((intMantisse % 2 == 0 || intMantisse > 2047) && bExponent < 15)
                    {
                        intMantisse = intMantisse / 2;
                        bExponent++;
                    }

                    wValue = (UInt16)intMantisse;
                }

                // Places the exponent in bits 14-11. The mantissa bits, and for negative values
                // the sign bit, are already set in wValue.
                wValue = (UInt16)((bExponent << 11) | wValue);

                // GetBytes writes the word in host byte order, which is low byte first on
                // little-endian hosts, as the decoder reads it.
                abValue = BitConverter.GetBytes(wValue);

                return abValue;
            }
            catch (Exception e)
            {
                String strMessage = "Conversion abDoubleToByteArrayEIS5 failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts byte array to Double (float).
        /// </summary>
        /// <param name="abValue">Byte array.</param>
        /// <returns>Double value.</returns>
        public static double dByteArrayToDouble(byte[] abValue)
        {
            try
            {
                // Reads four bytes from offset 0 as an IEEE 754 single in host byte order and
                // widens the result to double. Fewer than four bytes throws, and the exception is
                // wrapped.
                return BitConverter.ToSingle(abValue, 0);
            }
            catch (Exception e)
            {
                string strMessage = "Conversion ByteArrayToDouble failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts Double (float) to byte array.
        /// </summary>
        /// <param name="dValue">Double value.</param>
        /// <returns>Byte array.</returns>
        public static byte[] abDoubleToByteArray(double dValue)
        {
            try
            {
                // Clamping to the float limits makes large doubles encode as ±float.MaxValue
                // rather than becoming infinity in the cast below.
                if (dValue > float.MaxValue)
                {
                    dValue = float.MaxValue;
                }

                if (dValue < float.MinValue)
                {
                    dValue = float.MinValue;
                }

                byte[] abValue = BitConverter.GetBytes((float)dValue);

                return abValue;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion DoubleToByteArray failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        #endregion

        #region Percentage Conversion Utilities

        /// <summary>
        /// Converts a byte to percentage value.
        /// Formula according to EIB/KNX Handbuch Band 5, Kapitel 2, Beschreibung von Datenpunkt-Typen, 8-bit-Skalierung values
        /// byte + 0,5 * 100%/255 = Percent
        /// </summary>
        /// <param name="bValue">Byte.</param>
        /// <returns>Percentage value.</returns>
        public static double dByteToPercent(byte bValue)
        {
            try
            {
                // Maps 0...255 to 0...100, rounding by adding 0.5 and truncating. Example: 128
                // gives 50.196 + 0.5 = 50.696, returned as 50, and 255 gives exactly 100. The
                // result is a whole number held in a double.
                double dPercent = ((double)bValue / 2.55) + 0.5;

                return (int)dPercent;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion ByteToPercent failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts a percent value to byte array.
        /// Formula according to EIB/KNX Handbuch Band 5, Kapitel 2, Beschreibung von Datenpunkt-Typen, 8-bit-Skalierung values
        /// Byte = Percent * 2.55 + 0.5
        /// </summary>
        /// <param name="dPercent">Percentage value.</param>
        /// <returns>Byte array.</returns>
        public static byte[] abPercentToByteArray(double dPercent)
        {
            try
            {
                byte[] abPercent = new byte[1];

                // Example: 50% gives 127.5 + 0.5 = 128. The value is clamped to 0...255 before the
                // byte cast, so 120% becomes 255 and negative input becomes 0. The cast then
                // truncates, which with the added 0.5 rounds to nearest.
                double dBytes = (dPercent * 2.55) + 0.5;
                
                if (dBytes > 255)
                {
                    dBytes = 255;
                }

                if (dBytes < 0)
                {
                    dBytes = 0;
                }

                abPercent[0] = (byte)dBytes;

                return abPercent;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion PercentToByteArray failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        #endregion

        #region Angle Conversion Utilities

        /// <summary>
        /// Converts byte to angle representation.
        /// Byte * 360°/255 + 0.5 = Angle
        /// </summary>
        /// <param name="dAngle">Angle (0...360).</param>
        /// <returns>Byte.</returns>
        public static double dByteToAngle(double dAngle)
        {
            try
            {
                // Multiplies by 1.411764705882353 (360 / 255), adds 0.5 and truncates through
                // UInt32, treating the argument as the raw byte value. Example: 64 gives 90.35 +
                // 0.5, returned as 90, and 255 gives 360.
                double dBytes = (double)(dAngle * 1.411764705882353) + 0.5;

                return (UInt32)dBytes;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion ByteToAngle failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts double value to angle representation.
        /// Angle * 255 / 360° + 0.5 = Bytes
        /// </summary>
        /// <param name="dAngle">Angle (0...360).</param>
        /// <returns>Byte array.</returns>
        public static byte[] abAngleToByteArray(double dAngle)
        {
            try
            {
                byte[] abAngle = new byte[1];

                // 0.7083333333333334 is 255 / 360, so 180° gives 127.5 + 0.5 = 128. 360° gives
                // 255.5, clamped to 255, and negative angles clamp to 0.
                double dBytes = (double)(dAngle * 0.7083333333333334) + 0.5;

                if (dBytes > 255)
                {
                    dBytes = 255;
                }

                if (dBytes < 0)
                {
                    dBytes = 0;
                }

                abAngle[0] = (byte)dBytes;

                return abAngle;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion AngleToByteArray failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        #endregion

        #region Time and Date Conversion Utilities

        /// <summary>
        /// Converts byte array containing KNX time (DPT 10) to date time.
        /// </summary>
        /// <param name="abTime">Time array containing at least three entries.</param>
        /// <returns>Date time.</returns>
        public static DateTime stDPT10ToDateTime(byte[] abTime)
        {
            try
            {
                // These checks throw inside the try, so the caller receives them as the
                // InnerException of the DPT10ToDateTime failure.
                if (abTime == null)
                {
                    throw new ConversionCollectionException("Null reference is not allowed for time array.");
                }

                if (abTime.Length != 3)
                {
                    throw new ConversionCollectionException("Invalid length of time array.");
                }

                DateTime stTime = new DateTime();

                // Byte 2 holds the weekday in bits 7-5 (0 means no day, 1 Monday through 7 Sunday,
                // as the encoder writes them) and the hour in bits 4-0.
                byte bWeekDay = (byte)((abTime[2] & 0xFF) >> 5);

                if (bWeekDay > 0)
                {
                    // The default DateTime is day one of year one, which is a Monday, so adding
                    // weekday - 1 days lands on the matching weekday. Code 0 leaves the date
                    // untouched.
                    stTime = stTime.AddDays(bWeekDay - 1);
                }

                // Fields are masked but not range checked, so an hour field of 25 rolls into the
                // next day. Example: {30, 45, 0x2C} gives weekday 1 at 12:45:30.
                stTime = stTime.AddHours(abTime[2] & 0x1F);

                stTime = stTime.AddMinutes(abTime[1] & 0x3F);

                stTime = stTime.AddSeconds(abTime[0] & 0x3F);

                return stTime;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion DPT10ToDateTime failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts a DateTime to byte array containing KNX time (DPT10) format.
        /// </summary>
        /// <param name="stTime">Date time.</param>
        /// <returns>Byte array with time format.</returns>
        public static byte[] abDateTimeToDPT10(DateTime stTime)
        {
            try
            {
                byte[] abTime = new byte[3];

                // A date other than day one of year one gets a weekday code. A bare time on the
                // default date is sent with code 0, meaning no day.
                if (stTime.Date != DateTime.MinValue.Date)
                {
                    // The code goes into bits 7-5, from Monday 0x20 (1) up to Sunday 0xE0 (7),
                    // ORed with the hour (0-23) in bits 4-0. Example: a Friday at 14:05:09 gives
                    // {9, 5, 0xAE}.
                    switch (stTime.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            {
                                abTime[2] = (byte)(0x20 | stTime.Hour);
                                break;
                            }
                        case DayOfWeek.Tuesday:
                            {
                                abTime[2] = (byte)(0x40 | stTime.Hour);
                                break;
                            }
                        case DayOfWeek.Wednesday:
                            {
                                abTime[2] = (byte)(0x60 | stTime.Hour);
                                break;
                            }
                        case DayOfWeek.Thursday:
                            {
                                abTime[2] = (byte)(0x80 | stTime.Hour);
                                break;
                            }
                        case DayOfWeek.Friday:
                            {
                                abTime[2] = (byte)(0xA0 | stTime.Hour);
                                break;
                            }
                        case DayOfWeek.Saturday:
                            {
                                abTime[2] = (byte)(0xC0 | stTime.Hour);
                                break;
                            }
                        case DayOfWeek.Sunday:
                            {
                                abTime[2] = (byte)(0xE0 | stTime.Hour);
                                break;
                            }
                        default:
                            {
                                throw new ConversionCollectionException("Invalid day of week.");
                            }
                    }
                }
                else
                {
                    abTime[2] = (byte)stTime.Hour;
                }
                abTime[1] = (byte)stTime.Minute;
                abTime[0] = (byte)stTime.Second;

                return abTime;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion DateTimeToDPT10 failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts a KNX byte array containing date (DPT11) date time structure.
        /// </summary>
        /// <param name="abDate">Date array containing at least three entries.</param>
        /// <returns>Date time.</returns>
        public static DateTime stDPT11ToDateTime(byte[] abDate)
        {
            try
            {
                if (abDate == null)
                {
                    throw new ConversionCollectionException("Null reference is not allowed for time array.");
                }

                if (abDate.Length != 3)
                {
                    throw new ConversionCollectionException("Invalid length of time array.");
                }

                // Byte 2 holds a two-digit year in its low 7 bits. Values of 90 and above get 1900
                // added (95 becomes 1995); lower values get 2000 added (5 becomes 2005).
                UInt16 wDate = (UInt16)(abDate[2] & 0x7F);

                if (wDate >= 90)
                {
                    wDate += 1900;
                }
                else
                {
                    wDate += 2000;
                }

                // Month is the low 4 bits of byte 1 and day the low 5 bits of byte 0. An
                // impossible combination, such as month 0 or day 31 in April, makes the DateTime
                // constructor throw, and the catch below wraps it.
                DateTime stTime = new DateTime(wDate, (abDate[1] & 0x0F), (abDate[0] & 0x1F));

                return stTime;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion DPT11ToDateTime failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts a DateTime to byte array containing KNX (DPT11) format.
        /// </summary>
        /// <param name="stDate">Date time.</param>
        /// <returns>Byte array with date format.</returns>
        public static byte[] abDateTimeToDPT11(DateTime stDate)
        {
            try
            {
                byte[] abDate = new byte[3];

                abDate[0] = (byte)stDate.Day;
                abDate[1] = (byte)stDate.Month;
                
                // Years from 2000 on are stored as year - 2000 and earlier ones as year - 1900. So
                // 2005 becomes 5 and 1995 becomes 95, which stDPT11ToDateTime maps back for years
                // 1990-2089.
                if (stDate.Year >= 2000)
                {
                    abDate[2] = (byte)(stDate.Year - 2000);
                }
                else
                {
                    abDate[2] = (byte)(stDate.Year - 1900);
                }

                return abDate;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion DateTimeToDPT11 failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        #endregion

        #region Text Conversion Utilities

        /// <summary>
        /// Converts length word byte array containing KNX maximum 14 character text (DPT16) to text string.
        /// Conversion ends at the first occured NULL entry.
        /// </summary>
        /// <param name="abSourceText">14 word length KNX text.</param>
        /// <returns>String containing text.</returns>
        public static string strDPT16ToString(byte[] abSourceText)
        {
            try
            {
                string strResult = "";

                // Reads at most 14 bytes, stopping earlier at the end of the array or at the first
                // zero byte, so {0x48, 0x69, 0, 0x41} gives "Hi". A null array throws and is
                // wrapped.
                for (byte bIndex = 0; (bIndex < cbDPT16TextLengthMax) && (bIndex < abSourceText.Length); bIndex++)
                {
                    if (abSourceText[bIndex] == 0)
                    {
                        break;
                    }

                    // Each byte becomes the char with the same code, so values 128-255 map into
                    // the Latin-1 range of Unicode.
                    strResult = (strResult + (char)abSourceText[bIndex]);
                }

                return strResult;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion DPT16ToString failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts a string to byte array containing KNX format of a maximum 14 character text (DPT16).
        /// As NULL terminated ending character is used.
        /// </summary>
        /// <param name="strSourceText">Text string.</param>
        /// <returns>Byte array with text format.</returns>
        public static byte[] abStringToDPT16(string strSourceText)
        {
            try
            {
                char[] achSourceText = strSourceText.ToCharArray();

                // The result is always 14 bytes: characters past the fourteenth are dropped and
                // shorter text is padded with zeros. A 14-character text therefore has no
                // terminating zero; the decoder stops at its length limit instead.
                byte[] abResult = new byte[cbDPT16TextLengthMax];

                for (byte bIndex = 0; bIndex < abResult.Length; bIndex++)
                {
                    if (bIndex < achSourceText.Length)
                    {
                        // The cast keeps only the low 8 bits of the UTF-16 code unit, so
                        // characters above 255 are changed rather than rejected.
                        abResult[bIndex] = (byte)achSourceText[bIndex];
                    }
                    else
                    {
                        abResult[bIndex] = 0;
                    }
                }

                return abResult;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion StringToDPT16 failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        #endregion

        #region Byte Array - String Conversion Utilities

        /// <summary>
        /// Converts byte to string format (defaults: "X2").
        /// </summary>
        /// <param name="abValue">Byte Array.</param>
        /// <returns>String.</returns>
        public static string strByteArrayToString(byte[] abValue)
        {
            // The defaults produce uppercase two-digit hex with a 0x prefix and a space after
            // every byte, so {0x0A, 0xFF} gives "0x0A 0xFF ".
            string strFormat = "X2";
            string strPrefix = "0x";
            string strSeparator = " ";

            string strValue = strByteArrayToString(abValue, strFormat, strPrefix, strSeparator);
            return strValue;
        }

        /// <summary>
        /// Converts byte to string format.
        /// </summary>
        /// <param name="abValue">Byte Array.</param>
        /// <returns>String.</returns>
        public static string strByteArrayToString(byte[] abValue, string strFormat, string strPrefix, string strSeparator)
        {
            try
            {
                string strValue = "";

                // Prefix, formatted value and separator are appended for each byte, so the
                // separator also follows the last byte. An empty array gives an empty string.
                foreach (byte Value in abValue)
                {
                    strValue += strPrefix + Value.ToString(strFormat) + strSeparator;
                }

                return strValue;
            }
            catch (Exception e)
            {
                String strMessage = "Conversion ByteArrayToString failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        /// <summary>
        /// Converts string to byte array.
        /// </summary>
        /// <param name="strValue">Text String.</param>
        /// <returns>Byte.</returns>
        public static byte[] abStringToByteArray(string strValue)
        {
            // These defaults parse plain hex digits such as "0AFF", with no prefix or separator.
            NumberStyles enFormat = NumberStyles.HexNumber;
            string strPrefix = "";
            string strSeparator = "";

            byte[] abValue = abStringToByteArray(strValue, enFormat, strPrefix, strSeparator);
            return abValue;
        }

        /// <summary>
        /// Converts string to byte array.
        /// </summary>
        /// <param name="strValue">Text String.</param>
        /// <returns>Byte.</returns>
        public static byte[] abStringToByteArray(string strValue, NumberStyles enFormat, string strPrefix, string strSeparator)
        {
            try
            {
                // Only HexNumber is accepted, because the loop below splits the text into
                // two-character hex pairs.
                if (enFormat != NumberStyles.HexNumber)
                {
                    throw new ConversionCollectionException(
                        "Invalid number style format: " + enFormat + 
                        "; Only supported number style format: " + NumberStyles.HexNumber);
                }

                // Trims, then removes every separator occurrence and then every prefix occurrence
                // anywhere in the text. So "0x0A 0xFF ", with prefix "0x" and separator " ",
                // reduces to "0AFF" and round-trips strByteArrayToString.
                strValue = strValue.Trim();

                if (strSeparator != "")
                {
                    strValue = strValue.Replace(strSeparator, "");
                }

                if (strPrefix != "")
                {
                    strValue = strValue.Replace(strPrefix, "");
                }

                List<byte> Values = new List<byte>();
                string strValuePart = "";
                byte bValuePart = 0;

                // Walks from the end in two-character steps, so an odd-length string leaves its
                // leading digit as a byte of its own: "ABC" yields "BC" then "A", collected as
                // {0xBC, 0x0A}. An empty string skips the loop and returns an empty array.
                for (int Index = (strValue.Length - 1); Index >= 0; )
                {
                    if (Index > 0)
                    {
                        strValuePart = strValue.Substring(Index - 1, 2);
                        Index -= 2;
                    }
                    else
                    {
                        if (Index == 0)
                        {
                            strValuePart = strValue.Substring(Index, 1);
                            Index -= 1;
                        }
                    }

                    try
                    {
                        // Each parse failure gets its own message and is then wrapped a second
                        // time by the outer catch.
                        bValuePart = Byte.Parse(strValuePart, enFormat);
                    }
                    catch (FormatException e)
                    {
                        string strMessage = "Parsing error. Format is not correct.";
                        throw new ConversionCollectionException(strMessage, e);
                    }
                    catch (OverflowException e)
                    {
                        string strMessage = "Parsing error. Number is less than " +
                                            "MinValue or greater than MaxValue.";
                        throw new ConversionCollectionException(strMessage, e);
                    }
                    catch (ArgumentException e)
                    {
                        string strMessage = "Parsing error. Number style format is not compliant to: " +
                                            NumberStyles.HexNumber;
                        throw new ConversionCollectionException(strMessage, e);
                    }
                    catch (Exception e)
                    {
                        string strMessage = "Unexpected parsing error.";
                        throw new ConversionCollectionException(strMessage, e);
                    }

                    Values.Add(bValuePart);
                }

                byte[] abValue = Values.ToArray();

                // Bytes were collected from the right, so reversing restores text order: {0xBC,
                // 0x0A} becomes {0x0A, 0xBC}.
                Array.Reverse(abValue);
                return abValue;
            }
            catch (Exception e)
            {
                string strMessage = "Conversion StringToByteArray failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }

        #endregion

        #region Ascii - Hex Conversion Utilities

        /// <summary>
        /// Method to convert a ASCII-character to a hex value.
        /// </summary>
        /// <param name="chCharacter">A single character.</param>
        public static void AsciiToHex(ref char chCharacter)
        {
            // Puts the character in a one-element array so the range overload converts it, then
            // copies the result back through the ref parameter.
            char[] achCharacterArray = new char[1] { chCharacter };
            AsciiToHex(ref achCharacterArray, 0, 0);
            chCharacter = achCharacterArray[0];
        }

        /// <summary>
        /// Method to convert ASCII-characters to hex values.
        /// </summary>
        /// <param name="achCharacterArray">A character array.</param>
        public static void AsciiToHex(ref char[] achCharacterArray)
        {
            uint dwStartIndex = 0;
            uint dwStopIndex = 0;

            if (achCharacterArray != null)
            {
                // Converts the whole array. A null array keeps stop index 0 and is rejected by the
                // range overload. For an empty array, Length - 1 wraps to uint.MaxValue, but the
                // start-index check fails first.
                dwStopIndex = ((uint)(achCharacterArray.Length - 1));
            }

            AsciiToHex(ref achCharacterArray, dwStartIndex, dwStopIndex);
        }

        /// <summary>
        /// Method to convert ASCII-characters to hex values.
        /// </summary>
        /// <param name="achCharacterArray">A character array.</param>
        /// <param name="dwStartIndex">Start index.</param>
        public static void AsciiToHex(ref char[] achCharacterArray, uint dwStartIndex)
        {
            uint dwStopIndex = 0;

            if (achCharacterArray != null)
            {
                // Converts from dwStartIndex to the last element; the range overload validates
                // dwStartIndex.
                dwStopIndex = ((uint)(achCharacterArray.Length - 1));
            }

            AsciiToHex(ref achCharacterArray, dwStartIndex, dwStopIndex);
        }

        /// <summary>
        /// Method to convert ASCII-characters to hex values.
        /// </summary>
        /// <param name="achCharacterArray">A character array.</param>
        /// <param name="dwStartIndex">Start index.</param>
        /// <param name="dwStopIndex">Stop index.</param>
        public static void AsciiToHex(
            ref char[] achCharacterArray,
            uint dwStartIndex,
            uint dwStopIndex)
        {
            try
            {
                if (achCharacterArray == null)
                {
                    string strMessage = "Missing data to convert.";
                    throw new ConversionCollectionException(strMessage);
                }

                if (dwStartIndex >= achCharacterArray.Length)
                {
                    string strMessage = "Start index out of range.";
                    throw new ConversionCollectionException(strMessage);
                }

                if (dwStopIndex >= achCharacterArray.Length)
                {
                    string strMessage = "Stop index out of range.";
                    throw new ConversionCollectionException(strMessage);
                }

                // Start and stop are inclusive indices. The checks above throw inside the try and
                // are rethrown wrapped.
                if (dwStartIndex > dwStopIndex)
                {
                    string strMessage = "Start index bigger than stop index.";
                    throw new ConversionCollectionException(strMessage);
                }

                for (uint dwIndex = dwStartIndex; dwIndex <= dwStopIndex; dwIndex++)
                {
                    // Each character must be a single hex digit and is replaced by the char with
                    // that numeric value: 'A' or 'a' becomes (char)10 and '7' becomes (char)7. A
                    // non-hex character throws a FormatException, which is wrapped, and elements
                    // before it stay converted.
                    achCharacterArray[dwIndex] = (char)byte.Parse(
                        achCharacterArray[dwIndex].ToString(),
                        NumberStyles.HexNumber);
                }
            }
            catch (Exception e)
            {
                string strMessage = "Conversion AsciiToHex failed.";
                throw new ConversionCollectionException(strMessage, e);
            }
        }
        #endregion
    }
}

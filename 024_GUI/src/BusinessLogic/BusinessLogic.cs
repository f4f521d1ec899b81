/*
 * Converts numbers between doubles and KNX data point type byte arrays, and keeps a dictionary of
 * external objects keyed by object number. The two static converters mirror each other.
 * abDoublToKnxDpt picks an encoding by DataPointTypeValueView, and for the percent/angle type also
 * by ViewFormat. dKnxDptToDouble decodes the same types with the matching
 * ConversionCollection.TypeConversion routine. Building an instance subscribes it to the static
 * GUIButton.AddExternalObjectEvent, so objects raised by buttons reach AddExternalObject, where a
 * duplicate object number or any other insert failure becomes a BusinessLogicException.
 */
using System;
using System.Collections.Generic;
using GUI;
using Configuration;

namespace BusinessLogic
{
    /// <summary>
    /// Class for all business logic calculations
    /// </summary>
    public class BusinessLogic
    {
        #region Events

        /// <summary>
        /// Signature for handlers of the exception event; the handler receives the exception object
        /// itself.
        /// </summary>
        public delegate void ExceptionEventHandler(Exception clException);
        /// <summary>
        /// Execution event for all exceptions, that occur in the business logic code
        /// </summary>
        public event ExceptionEventHandler OnBusinessLogicExcpetion;

        #endregion

        public BusinessLogic()
        {
            // The event is static, so every constructed instance adds its own subscription and
            // stays referenced by the event; with two instances, each raise inserts into both
            // dictionaries.
            GUIButton.AddExternalObjectEvent += new GUIInteractionUnit.AddExternalObjectDelegate(GUIButton_AddExternalObjectEvent);
        }

        #region DataPointType Converter

        /// <summary>
        /// Converts the double value into a byte array corresponding to the Knx dpt
        /// in the value view <see cref="ValueView"/>. Used in 
        /// <see cref="ValueView.Value"/> set method. 
        /// </summary>
        /// <returns>Corresponding byte array of the double value</returns>
        public static byte[] abDoublToKnxDpt(double dValue, DataPointTypeValueView enKnxDpt, ViewFormat enViewFormat)
        {
            // Every supported branch assigns this and every unsupported one throws, so it is
            // always set before the return.
            byte[] abValue;

            switch (enKnxDpt)
            {
                case DataPointTypeValueView.EightBitUnsignedValue:
                    {
                        abValue = new byte[1];

                        // Clamps before the cast so it stays in range, e.g. 300 becomes 255 and -5
                        // becomes 0; the cast then drops any fraction toward zero, so 12.7 is
                        // stored as 12.
                        if (dValue > byte.MaxValue) { dValue = byte.MaxValue; }
                        if (dValue < byte.MinValue) { dValue = byte.MinValue; }

                        abValue[0] = (byte)dValue;
                        break;
                    }

                case DataPointTypeValueView.EightBitSignedValue:
                    {
                        abValue = new byte[1];

                        // Clamps to -128..127 for the same reason as the unsigned case, e.g. -200
                        // becomes -128.
                        if (dValue > sbyte.MaxValue) { dValue = sbyte.MaxValue; }
                        if (dValue < sbyte.MinValue) { dValue = sbyte.MinValue; }

                        // Casting through sbyte keeps the two's-complement bit pattern in the
                        // byte, e.g. -1 is stored as 0xFF and -128 as 0x80.
                        abValue[0] = (byte)(sbyte)dValue;
                        break;
                    }

                case DataPointTypeValueView.TwoOctetUnsignedValue:
                    {
                        abValue = ConversionCollection.TypeConversion.abUInt16ToByteArray(dValue);
                        break;
                    }

                case DataPointTypeValueView.TwoOctetSignedValue:
                    {
                        abValue = ConversionCollection.TypeConversion.abInt16ToByteArray(dValue);
                        break;
                    }

                case DataPointTypeValueView.FourOctetUnsignedValue:
                    {
                        // The unsigned four-octet case calls the same Int32 routine as the signed
                        // case below.
                        abValue = ConversionCollection.TypeConversion.abInt32ToByteArray(dValue);
                        break;
                    }

                case DataPointTypeValueView.FourOctetSignedValue:
                    {
                        abValue = ConversionCollection.TypeConversion.abInt32ToByteArray(dValue);
                        break;
                    }

                case DataPointTypeValueView.TwoOctetFloatValue:
                    {
                        abValue = ConversionCollection.TypeConversion.abDoubleToByteArrayEIS5(dValue);
                        break;
                    }

                case DataPointTypeValueView.FourOctetFloatValue:
                    {
                        abValue = ConversionCollection.TypeConversion.abDoubleToByteArray(dValue);
                        break;
                    }

                // The same one-byte type encodes either a percentage or an angle, so the view
                // format decides which conversion is used.
                case DataPointTypeValueView.EightBitPercentAngle:
                    switch (enViewFormat)
                    {
                        case ViewFormat.Percent:
                            {
                                abValue = ConversionCollection.TypeConversion.abPercentToByteArray(dValue);
                                break;
                            }
                        case ViewFormat.Degree:
                            {
                                abValue = ConversionCollection.TypeConversion.abAngleToByteArray(dValue);
                                break;
                            }
                        default:
                            {
                                // A view format other than Percent or Degree throws instead of
                                // producing bytes.
                                throw new GUIException("Invalid View Format: " + enViewFormat + " in ValueView.GetString !");
                            }
                    }
                    // Ends the outer case after the inner switch, since C# does not allow control
                    // to fall into the next case.
                    break;

                default:
                    {
                        // Any data point type without a case here throws GUIException rather than
                        // returning an empty array.
                        throw new GUIException("Invalid Data Point type: " + enKnxDpt + " in ValueView.GetString !");
                    }
            }

            return abValue;
        }

        private void GUIButton_AddExternalObjectEvent(int wObjectNr, object clObject)
        {
            AddExternalObject(wObjectNr, clObject);
        }

        /// <summary>
        /// external object collection
        /// </summary>
        private Dictionary<int, object> m_clCObjectByExternalEIBObject = new Dictionary<int, object>();

        /// <summary>
        /// Stores the object under its number; Dictionary.Add throws ArgumentException on a
        /// duplicate key, and that catch must come before the general one to give the specific
        /// message, e.g. key 26 is reported as 0x001A.
        /// </summary>
        public void AddExternalObject(int wObjectNr, object clObject)
        {
            try
            {
                m_clCObjectByExternalEIBObject.Add(wObjectNr, clObject);
            }
            catch (ArgumentException exc)
            {
                throw new BusinessLogicException("The key 0x" + wObjectNr.ToString("X4") + " does already exist in the external object list", exc);
            }
            catch (Exception exc)
            {
                // Any other failure is wrapped too, so callers only need to handle
                // BusinessLogicException, with the cause kept as the inner exception.
                throw new BusinessLogicException("Exception in BusinessLogic.AddExternalObject !", exc);
            }
        }

        /// <summary>
        /// Converts the knx dpt byte array representation into a double value corresponding
        /// to the Knx dpt in the value view <see cref="ValueView"/>. Used in 
        /// <see cref="ValueView.Value"/> get method, and in 
        /// <see cref="ValueView.GetString"/>. 
        /// </summary>
        public static double dKnxDptToDouble(byte[] abValue, DataPointTypeValueView enKnxDpt, ViewFormat enViewFormat)
        {
            // Exactly one of these locals is used, depending on the data point type.
            double dValue;
            int wValue;
            int swValue;

            switch (enKnxDpt)
            {
                case DataPointTypeValueView.EightBitUnsignedValue:
                    {
                        // Reads only the first byte, so the array needs at least one element or
                        // indexing throws IndexOutOfRangeException.
                        dValue = abValue[0];
                        break;
                    }

                case DataPointTypeValueView.EightBitSignedValue:
                    {
                        // Reinterprets the stored bits as signed, reversing the encoder, e.g. 0xFF
                        // reads back as -1.
                        dValue = (sbyte)abValue[0];
                        break;
                    }

                case DataPointTypeValueView.TwoOctetUnsignedValue:
                    {
                        wValue = ConversionCollection.TypeConversion.wByteArrayToUInt16(abValue);
                        dValue = wValue;
                        break;
                    }

                case DataPointTypeValueView.TwoOctetSignedValue:
                    {
                        swValue = ConversionCollection.TypeConversion.swByteArrayToInt16(abValue);
                        dValue = swValue;
                        break;
                    }

                case DataPointTypeValueView.FourOctetUnsignedValue:
                    {
                        // Held in a uint because values above int.MaxValue would not fit in the
                        // int locals; a double represents every uint exactly.
                        uint wValueTmp = ConversionCollection.TypeConversion.dwByteArrayToUInt32(abValue);
                        dValue = wValueTmp;
                        break;
                    }

                case DataPointTypeValueView.FourOctetSignedValue:
                    {
                        // Signed 32-bit result; converting int to double below is exact.
                        swValue = ConversionCollection.TypeConversion.sdwByteArrayToInt32(abValue);

                        dValue = swValue;
                        break;
                    }

                case DataPointTypeValueView.TwoOctetFloatValue:
                    {
                        // Decodes the two-octet float format; this is the inverse of
                        // abDoubleToByteArrayEIS5 used by the encoder.
                        dValue = ConversionCollection.TypeConversion.dByteArrayEIS5ToDouble(abValue);
                        break;
                    }

                case DataPointTypeValueView.FourOctetFloatValue:
                    {
                        dValue = ConversionCollection.TypeConversion.dByteArrayToDouble(abValue);
                        break;
                    }

                case DataPointTypeValueView.EightBitPercentAngle:
                    // As in the encoder, the view format decides whether the single byte is read
                    // as a percentage or as an angle.
                    switch (enViewFormat)
                    {
                        case ViewFormat.Percent:
                            {
                                dValue = ConversionCollection.TypeConversion.dByteToPercent(abValue[0]);
                                break;
                            }
                        case ViewFormat.Degree:
                            {
                                dValue = ConversionCollection.TypeConversion.dByteToAngle(abValue[0]);
                                break;
                            }
                        default:
                            {
                                throw new GUIException("Invalid View Format: " + enViewFormat + " in ValueView.GetString !");
                            }
                    }
                    // Leaves the outer case after the nested switch, since fall-through is not
                    // allowed.
                    break;


                default:
                    {
                        // Unknown data point types throw here, matching the encoder's behaviour.
                        throw new GUIException("Invalid Data Point type: " + enKnxDpt + " in ValueView.GetString !");
                    }
            }

            // Every branch above either assigned dValue or threw, so the returned value always
            // comes from the conversion for the requested type.
            return dValue;
        }

        #endregion
    }
}

using System;
using FileHandling.Coding.Exceptions;

namespace FileHandling.Coding
{
    /// <summary>
    /// Class for storing the serial number infos according to EIBA resource code guideline:
    /// http://www.eiba.com/eib_press/eiba-publikations/plain-text-import-export-format.html
    /// </summary>
    public class SerialNumber
    {
        #region Definitions

        /// <summary>
        /// Only defined, non-zero values pass SetRawSerialNumber.
        /// </summary>
        public enum Manufacturer : UInt16
        {
            InvalidManufacturer = 0,
            Ixlavik = 30
        }
        /// <summary>
        /// 0 and Reserved are both rejected by SetRawSerialNumber.
        /// </summary>
        public enum DeviceType : byte
        {
            InvalidDeviceType = 0,
            TouchPanel2 = 14,
            Reserved = 255
        }

        /// <summary>
        /// Layout: 2 bytes manufacturer, 1 byte device type, 3 bytes plain serial number.
        /// </summary>
        public const byte cbRawSerialNumberLength = 6;
        public const uint cdwInvalidPlainSerialNumber = 0;

        #endregion

        #region Private Fields

        /// <summary>
        /// Null until SetRawSerialNumber runs, and every getter throws while it is null.
        /// </summary>
        private byte[] m_abRawSerialNumber;
        private Manufacturer m_enManufacturer;
        private DeviceType m_enDeviceType;
        private uint m_dwPlainSerialNumber;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize the member of this class. Creates an invalid serial number object.
        /// </summary>
        public SerialNumber()
        {
            m_abRawSerialNumber = null;
            m_enManufacturer = Manufacturer.InvalidManufacturer;
            m_enDeviceType = DeviceType.InvalidDeviceType;
            m_dwPlainSerialNumber = cdwInvalidPlainSerialNumber;
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Gets the manufacturer information out of the serial number.
        /// </summary>
        /// <returns>
        /// Contains the manufacturer information.
        /// </returns>
        /// <exception cref="FileCoderException">
        /// Getting manufacturer out of EIB serial number failed:
        /// - Serial number is not initialized.
        /// </exception>
        public Manufacturer enGetManufacturer()
        {
            try
            {
                if (m_abRawSerialNumber == null)
                {
                    throw new FileCoderException("Serial number is not initialized. Use FileCoder.ParseSerialNumberData().");
                }
                return m_enManufacturer;
            }
            catch (Exception ex)
            {
                string message = "Getting manufacturer out of EIB serial number failed.";
                throw new FileCoderException(message, ex);
            }
        }

        /// <summary>
        /// Gets the device type information out of the serial number.
        /// </summary>
        /// <returns>
        /// Contains the device type information.
        /// </returns>
        /// <exception cref="FileCoderException">
        /// Getting device type out of EIB serial number failed
        /// - Serial number is not initialized.
        /// </exception>
        public DeviceType enGetDeviceType()
        {
            try
            {
                if (m_abRawSerialNumber == null)
                {
                    throw new FileCoderException("Serial number is not initialized. Use FileCoder.ParseSerialNumberData().");
                }
                return m_enDeviceType;
            }
            catch (Exception ex)
            {
                string message = "Getting device type out of EIB serial number failed.";
                throw new FileCoderException(message, ex);
            }
        }

        /// <summary>
        /// Gets the plain serial number out of the serial number.
        /// </summary>
        /// <returns>
        /// Contains the serial number information.
        /// </returns>
        /// <exception cref="FileCoderException">
        /// Getting plain serial number out of EIB serial number failed
        /// - Serial number is not initialized.
        /// </exception>
        public uint dwGetPlainSerialNumber()
        {
            try
            {
                if (m_abRawSerialNumber == null)
                {
                    throw new FileCoderException("Serial number is not initialized. Use FileCoder.ParseSerialNumberData().");
                }
                return m_dwPlainSerialNumber;
            }
            catch (Exception ex)
            {
                string message = "Getting plain serial number out of EIB serial number failed.";
                throw new FileCoderException(message, ex);
            }
        }

        /// <summary>
        /// Gets the raw serial number (according to EIBA resource code guideline).
        /// </summary>
        /// <returns>
        /// Contains the serial number information.
        /// </returns>
        /// <exception cref="FileCoderException">
        /// Getting raw EIB serial number failed
        /// - Serial number is not initialized.
        /// </exception>
        public byte[] abGetRawSerialNumber()
        {
            try
            {
                if (m_abRawSerialNumber == null)
                {
                    throw new FileCoderException("Serial number is not initialized. Use FileCoder.ParseSerialNumberData().");
                }
                // Returns the stored array itself, which is the same array passed to
                // SetRawSerialNumber.
                return m_abRawSerialNumber;
            }
            catch (Exception ex)
            {
                string message = "Getting raw EIB serial number failed.";
                throw new FileCoderException(message, ex);
            }
        }

        #endregion


        #region Internal Methods

        /// <summary>
        /// Sets the raw serial number (according to EIBA resource code guideline).
        /// </summary>
        /// <exception cref="FileCoderException">
        /// Setting raw EIB serial number failed:
        /// - Invalid length of serial number.
        /// - Invalid manufacturer.
        /// - Invalid device type.
        /// - Invalid plain serial number.
        /// </exception>
        internal void SetRawSerialNumber(byte[] abSerialNumber)
        {
            try
            {
                // The caller's array is stored directly, so later changes to it show through the
                // getters.
                m_abRawSerialNumber = abSerialNumber;

                if (m_abRawSerialNumber == null)
                {
                    throw new FileCoderException("Serial number is not initialized.");
                }

                if (m_abRawSerialNumber.Length != cbRawSerialNumberLength)
                {
                    throw new FileCoderException("Invalid length of serial number: " + m_abRawSerialNumber.Length);
                }

                // The manufacturer is big-endian, e.g. bytes 01 02 give 258.
                m_enManufacturer = (Manufacturer)((UInt16)((m_abRawSerialNumber[0] << 8) | m_abRawSerialNumber[1]));
                m_enDeviceType = (DeviceType)(m_abRawSerialNumber[2]);
                // 24-bit big-endian value, e.g. 12 34 56 gives 0x123456 (1193046). The maximum is
                // 0xFFFFFF.
                m_dwPlainSerialNumber = (uint)(m_abRawSerialNumber[3] << 16) | (uint)(m_abRawSerialNumber[4] << 8) | m_abRawSerialNumber[5];

                // For an undefined value the message shows the number, because the enum prints its
                // raw value.
                if ((!Enum.IsDefined(typeof(Manufacturer), m_enManufacturer)) ||
                    ((UInt16)m_enManufacturer == (UInt16)Manufacturer.InvalidManufacturer))
                {
                    throw new FileCoderException("Invalid manufacturer: " + m_enManufacturer);
                }
                if ((!Enum.IsDefined(typeof(DeviceType), m_enDeviceType)) ||
                    ((byte)m_enDeviceType == (byte)DeviceType.InvalidDeviceType) ||
                    (m_enDeviceType == DeviceType.Reserved))
                {
                    throw new FileCoderException("Invalid device type: " + m_enDeviceType);
                }
                // A plain number of 0 is rejected even when manufacturer and type are valid.
                if (m_dwPlainSerialNumber == cdwInvalidPlainSerialNumber)
                {
                    throw new FileCoderException("Invalid plain serial number: " + m_dwPlainSerialNumber);
                }
            }
            catch (Exception ex)
            {
                string message = "Setting raw EIB serial number failed.";
                throw new FileCoderException(message, ex);
            }
        }
        #endregion

    }
}

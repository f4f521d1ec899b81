using System;
using System.IO.Ports;
namespace BcuInterfacing
{
    /// <summary>
    /// Class holding a physical address. Address has normally the format P.A.L.D
    /// where P is the programming address and A.L.D can be separately programmed (KNX Colour Book 6.3.2 Address Allocation).
    /// </summary>
    public class PhysicalAddress
    {
        #region Constants
        /// <summary>
        /// Maximum value for area number (15)
        /// </summary>
        public const byte cbAreaValueMax = 15;
        /// <summary>
        /// Maximum value for line number (15)
        /// </summary>
        public const byte cbLineValueMax = 15;
        /// <summary>
        /// Maximum value for device number (255)
        /// </summary>
        public const byte cbDeviceValueMax = 255;
        #endregion
        #region Data fields
        /// <summary>
        /// Area number of address (range 0 – cbAreaValueMax)
        /// </summary>
        public byte bArea;
        /// <summary>
        /// Line number within area (range 0 – cbLineValueMax)
        /// </summary>
        public byte bLine;
        /// <summary>
        /// Device number within line (range 0 – cbDeviceValueMax)
        /// </summary>
        public byte bDevice;
        #endregion
        #region Methods
        /// <summary>
        /// Default constructor sets all fields to maximum value
        /// </summary>
        public PhysicalAddress()
            : base()
        {
            // set all fields to default maximum value (default for unconfigured device with 15.15.255)
            bArea = cbAreaValueMax;
            // Area and line max out at 15 and device at 255, so the default is the highest value
            // each part can take. The public fields accept any byte, so nothing in this class
            // keeps area or line within 0–15. Callers have to hold that range.
            bLine = cbLineValueMax;
            bDevice = cbDeviceValueMax;
        }
        /// <summary>
        /// Grants string output in format "area.line.device"
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            return bArea + "." + bLine + "." + bDevice;
        }
        #endregion
    }
    /// <summary>
    /// Class holding constant strings for the different errors
    /// </summary>
    class ErrorReportStrings
    {
        #region Constants
        /// <summary>
        /// Error report string: Invalid service! Service id:
        /// </summary>
        public const string cstrServiceInvalid = "Invalid service: ";
        /// <summary>
        /// Error report string: Decoded frame length does not match to received frame length!
        /// </summary>
        public const string cstrFrameLengthInvalid = "Decoded frame length does not match to the actual received frame length.";
        /// <summary>
        /// Error report string: Received frame length does not match to service!
        /// </summary>
        public const string cstrFrameLengthIncompatible = "Frame length does not match to service.";
        /// <summary>
        /// Error report string: Received frame header does not match to defined outstation header (0x68 0x68)
        /// </summary>
        public const string cstrFrameHeaderInvalid = "Invalid frame header.";
        /// <summary>
        /// Error report string: Byte reception timeout! Coding error in protocol implementation.
        /// </summary>
        public const string cstrByteReceptionTimeout = "Byte reception timeout.";
        /// <summary>
        /// Error report string: Raw buffer overflow! Coding error in protocol implementation.
        /// </summary>
        public const string cstrRxBufRawOverflow = "Reception raw buffer overflow.";
        /// <summary>
        /// Error report string: Raw buffer overflow! Coding error in protocol implementation.
        /// </summary>
        public const string cstrTxBufRawOverflow = "Transmission raw buffer overflow.";
        /// <summary>
        /// Error report string: Telegram buffer overflow! Coding error in protocol implementation.
        /// </summary>
        public const string cstrRxBufOverflow = "Reception buffer overflow.";
        /// <summary>
        /// Error report string: Telegram buffer overflow! Coding error in protocol implementation.
        /// </summary>
        public const string cstrTxBufOverflow = "Transmission buffer overflow.";
        /// <summary>
        /// Error report string: Moderate. USART error. (Check logfile! No transmission error expected.)
        /// </summary>
        public const string cstrUsartFrame = "USART frame error.";
        /// <summary>
        /// Error report string: Moderate. USART error. (Check logfile! No transmission error expected.)
        /// </summary>
        public const string cstrUsartParity = "USART parity error.";
        /// <summary>
        /// Error report string: Moderate. USART error. (Check logfile! No transmission error expected.)
        /// </summary>
        public const string cstrUsartOverflow = "USART overflow.";
        /// <summary>
        /// Error report string: Moderate. USART error. (Check logfile! No transmission error expected.)
        /// </summary>
        public const string cstrUsartBreak = "USART break.";
        /// <summary>
        /// Error report string: Array index out of range! Coding error in protocol implementation.
        /// </summary>
        public const string cstrArrayIndexOverflow = "Array index out of range.";
        /// <summary>
        /// Error report string: Reset indication buffer overflow! Coding error in application.
        /// </summary>
        public const string cstrResetBufOverflow = "Reset buffer overflow.";
        /// <summary>
        /// Error report string: Error report indication buffer overflow! Coding error in application.
        /// </summary>
        public const string cstrErrorReportBufOverflow = "Error report buffer overflow.";
        /// <summary>
        /// Error report string: Learn mode changed indication buffer overflow! Coding error in application.
        /// </summary>
        public const string cstrLearnModeChangedBufOverflow = "Learn mode changed buffer overflow.";
        /// <summary>
        /// Error report string: Object update indication buffer overflow! Coding error in application.
        /// </summary>
        public const string cstrObjectUpdatedBufOverflow = "Object updated buffer overflow.";
        /// <summary>
        /// Error report string: Confirmation data larger than 32 bytes! Coding error in protocol implementation.
        /// </summary>
        public const string cstrConfirmationDataOverflow = "Overflow of confirmation telegram data length: ";
        /// <summary>
        /// Error report string: Number of bytes to read too large! Coding error in application.
        /// </summary>
        public const string cstrReadMemoryOverflow = "Overflow of number of bytes to read: ";
        /// <summary>
        /// Error report string: Object has wrong size! Check GA and/or COM-object length!
        /// </summary>
        public const string cstrObjectSizeMismatch = "Object size does not match to the frame length; object number: ";
        /// <summary>
        /// Error report string: Invalid table id! Coding error in application.
        /// </summary>
        public const string cstrTableInvalid = "Invalid table requested: ";
        /// <summary>
        /// Error report string: KnxAl_GetValue() failed! Unexpected error in protocol implementation.
        /// </summary>
        public const string cstrKnxAlGetValue = "KnxAl_GetValue() failed; object number: ";
        /// <summary>
        /// Error report string: KnxAl_GetCoBufferLength() failed! Unexpected error in protocol implementation.
        /// </summary>
        public const string cstrKnxAlGetCoBufferLength = "KnxAl_GetCoBufferLength() failed; object number: ";
        /// <summary>
        /// Error report string: KnxAl_GetRamFlags() failed! Unexpected error in protocol implementation.
        /// </summary>
        public const string cstrKnxAlGetRamFlags = "KnxAl_GetRamFlags() failed; object number: ";
        /// <summary>
        /// Error report string: Communication object transmission overflow! Initiated KnxAl_RequestValueRead/Write to fast.
        /// </summary>
        public const string cstrObjectTransmissionOverflow = "Object transmission overflow. Not ready for new transmission; object number: ";
        /// <summary>
        /// Error report string: KnxAl_RequestValueRead() failed! Coding error in application.
        /// </summary>
        public const string cstrKnxAlRequestValueRead = "KnxAl_RequestValueRead() failed; object number: ";
        /// <summary>
        /// Error report string: KnxAl_SetValue() failed! Unexpected error in protocol implementation.
        /// </summary>
        public const string cstrKnxAlSetValue = "KnxAl_SetValue() failed; object number: ";
        /// <summary>
        /// Error report string: Write object value failed! Transmission flag not set.
        /// </summary>
        public const string cstrKnxAlRequestValueWrite = "Write object value failed. Transmission flag not set! Object number: ";
        /// <summary>
        /// Error report string: KnxMem_GetCoValueType() failed! Unexpected error in protocol implementation.
        /// </summary>
        public const string cstrKnxMemGetCoValueType = "KnxMem_GetCoValueType() failed; object number: ";
        /// <summary>
        /// Error report string: Invalid application ID. Register user application.
        /// </summary>
        public const string cstrApplicationIdInvalid = "Invalid application ID.";
        /// <summary>
        /// Error report string: Bus power failure detected. Check logfile!
        /// </summary>
        public const string cstrBusPowerFailure = "Bus power failure detected.";
        /// <summary>
        /// Error report string: User application is not running (stopped or not loaded). Check logfile!
        /// </summary>
        public const string cstrApplicationNotRunning = "User application is not running. It was stopped or could not be loaded.";
        #endregion
    }
    /// <summary>
    /// Class holding the raw telegram and its status.
    /// </summary>
    class TelegramRaw
    {
        #region Constants
        /// <summary>
        /// Minimum frame size (ACK and NAK)
        /// </summary>
        public const byte cbFrameSizeMin = 0x02;
        /// <summary>
        /// Maximum frame size
        /// </summary>
        public const byte cbFrameSizeMax = 32;
        #endregion
        #region Data fields
        /// <summary>
        /// Raw frame length in octets
        /// </summary>
        public byte bFrameLength;
        /// <summary>
        /// Raw frame octets
        /// </summary>
        public byte[] abFrame;
        /// <summary>
        /// Status of frame
        /// </summary>
        public StatusTelegram enStatus;
        #endregion
        #region Methods
        /// <summary>
        /// Default constructor
        /// </summary>
        public TelegramRaw()
            : base()
        {
            // initialize  fields
            bFrameLength = 0;
            // 32 bytes equals cbFrameSizeMax, so the largest allowed frame fits. Only the first
            // bFrameLength bytes belong to the frame. This class never clears the array, so bytes
            // past that length are not frame content.
            abFrame = new byte[32];
            // A new instance starts Idle with zero length, so it holds no frame bytes yet.
            enStatus = StatusTelegram.Idle;
        }
        #endregion
    }
    /// <summary>
    /// Class holding the telegram related service and telegram and its status.
    /// </summary>
    class Telegram
    {
        #region Constants
        /// <summary>
        /// Maximum data size
        /// </summary>
        public const byte cbDataSizeMax = 30;
        #endregion
        #region Data fields
        /// <summary>
        /// Data length in octets
        /// </summary>
        public byte bDataLength;
        /// <summary>
        /// Decoded data
        /// </summary>
        public byte[] abData;
        /// <summary>
        /// Telegram service of decoded data
        /// </summary>
        public Service enService;
        /// <summary>
        /// Status of telegram
        /// </summary>
        public StatusTelegram enStatus;
        #endregion
        #region Methods
        /// <summary>
        /// Default constructor
        /// </summary>
        public Telegram()
            : base()
        {
            // initialize  fields
            bDataLength = 0;
            // The service stays Undefined until it is assigned elsewhere. This class never derives
            // it from abData.
            enService = Service.Undefined;
            // Capacity is cbDataSizeMax (30), two bytes fewer than TelegramRaw.cbFrameSizeMax
            // (32). bDataLength gives how many of these bytes are valid, from 0 up to 30.
            abData = new byte[cbDataSizeMax];
            enStatus = StatusTelegram.Idle;
        }
        #endregion
    }
    /// <summary>
    /// Pairs one service request with its confirmation service, the data that came with the
    /// confirmation, and the status of that exchange.
    /// </summary>
    class ProtocolEntity
    {
        #region Data fields
        /// <summary>
        /// Service request
        /// </summary>
        public Service enServiceRequest;
        /// <summary>
        /// Service confirmation
        /// </summary>
        public Service enServiceConfirmation;
        public byte[] abConfirmationData;
        public StatusProtocolEntity enStatus;
        #endregion
        #region Methods
        /// <summary>
        /// Initializing constructor
        /// </summary>
        public ProtocolEntity()
            : base()
        {
            // set fields
            enServiceRequest = Service.Undefined;
            // Both services start Undefined, so neither one holds a real service until it is
            // assigned.
            enServiceConfirmation = Service.Undefined;
            // This is an empty array rather than null, so Length reads 0 before any confirmation
            // data is stored. Callers need no null check.
            abConfirmationData = new byte[0];
            enStatus = StatusProtocolEntity.Idle;
        }
        #endregion
    }
    /// <summary>
    /// Pairs an object number with the value bytes that belong to it.
    /// </summary>
    class ObjectIndication
    {
        #region Data fields
        /// <summary>
        /// The object number is a single byte, so at most 256 distinct objects (0–255) can be told
        /// apart.
        /// </summary>
        public byte bObjectNumber;
        public byte[] abObjectValue;
        #endregion
        #region Methods
        /// <summary>
        /// Initializing constructor
        /// </summary>
        /// <param name="bObjectNumber">Object number</param>
        /// <param name="abObjectValue">Object value</param>
        public ObjectIndication(byte bObjectNumber, byte[] abObjectValue)
            : base()
        {
            this.bObjectNumber = bObjectNumber;
            // The array reference is stored as given and is not copied. Later changes to the
            // caller's array show up here, and null or an array of any length is accepted.
            this.abObjectValue = abObjectValue;
        }
        #endregion
    }
}

namespace BcuInterfacing
{
  /// <summary>
  /// Defined service errors.
  /// </summary>
  internal enum ErrorReportCodes: byte
  {
    // Received service is invalid.
    ServiceInvalid = 0x10,
    
    // Decoded frame length does not match to the actual received frame length.
    FrameLengthInvalid = 0x12,

    // Frame length does not match to service.
    FrameLengthIncompatible = 0x13,
    
    // Invalid frame header.
    FrameHeaderInvalid = 0x14,
    
    // Byte reception timeout.
    ByteReceptionTimeout = 0x15,

    // Reception raw buffer overflow.
    RxBufRawOverflow = 0x30,
    
    // Transmission raw buffer overflow.
    TxBufRawOverflow = 0x31,
    
    // Reception buffer overflow.
    RxBufOverflow = 0x32,
    
    // Transmission buffer overflow.
    TxBufOverflow = 0x33,

    // USART frame error.
    UsartFrame = 0x40,
    
    // USART parity error.
    UsartParity = 0x41,
    
    // USART overflow.
    UsartOverflow = 0x42,
    
    // USART break.
    UsartBreak = 0x43,

    // Array index out of range.
    ArrayIndexOverflow = 0x50,

    // Reset buffer overflow.
    ResetBufOverflow = 0x51,

    // Error report buffer overflow.
    ErrorReportBufOverflow = 0x52,

    // Learn mode changed buffer overflow.
    LearnModeChangedBufOverflow = 0x53,

    // Object updated buffer overflow.
    ObjectUpdatedBufOverflow = 0x54,

    // Overflow of confirmation telegram data length.
    ConfirmationDataOverflow = 0x60,
    
    // Overflow of number of bytes to read.
    ReadMemoryOverflow = 0x61,
    
    // Object size does not match to the frame length.
    ObjectSizeMismatch = 0x62,
    
    // Invalid table requested.
    TableInvalid = 0x63,
    
    // KnxAl_GetValue() failed.
    KnxAlGetValue = 0x70,

    // KnxAl_GetCoBufferLength() failed.
    KnxAlGetCoBufferLength = 0x71,

    // KnxAl_GetRamFlags() failed.
    KnxAlGetRamFlags = 0x72,
    
    // Not ready for transmission.
    ObjectTransmissionOverflow = 0x73,
    
    // KnxAl_RequestValueRead() failed.
    KnxAlRequestValueRead = 0x74,
    
    // KnxAl_SetValue() failed.
    KnxAlSetValue = 0x75,
    
    // KnxAl_RequestValueWrite() failed.
    KnxAlRequestValueWrite = 0x76,

    // KnxMem_GetCoValueType() failed.
    KnxMemGetCoValueType = 0x77,

    // Invalid application ID.
    ApplicationIdInvalid = 0x80,

    // Bus power failure detected.
    BusPowerFailure = 0x81,

    // User application is not running. It was stopped or could not be loaded.
    ApplicationNotRunning = 0x82,
  }
}

namespace BcuInterfacing
{
  /// <summary>
  /// Unambiguity of error report descriptions shall be ensured.
  /// </summary>
  internal class ErrorReportStrings
  {
    // ErrorReportCodes.ServiceInvalid
    public const string cstrServiceInvalid = "Invalid service: ";

    // ErrorReportCodes.FrameLengthInvalid
    public const string cstrFrameLengthInvalid = "Decoded frame length does not match to the actual received frame length.";

    // ErrorReportCodes.FrameLengthIncompatible
    public const string cstrFrameLengthIncompatible = "Frame length does not match to service.";

    // ErrorReportCodes.FrameHeaderInvalid
    public const string cstrFrameHeaderInvalid = "Invalid frame header.";

    // ErrorReportCodes.ByteReceptionTimeout
    public const string cstrByteReceptionTimeout = "Byte reception timeout.";

    // ErrorReportCodes.RxBufRawOverflow
    public const string cstrRxBufRawOverflow = "Reception raw buffer overflow.";

    // ErrorReportCodes.TxBufRawOverflow
    public const string cstrTxBufRawOverflow = "Transmission raw buffer overflow.";

    // ErrorReportCodes.RxBufOverflow
    public const string cstrRxBufOverflow = "Reception buffer overflow.";

    // ErrorReportCodes.TxBufOverflow
    public const string cstrTxBufOverflow = "Transmission buffer overflow.";

    // ErrorReportCodes.UsartFrame
    public const string cstrUsartFrame = "USART frame error.";

    // ErrorReportCodes.UsartParity
    public const string cstrUsartParity = "USART parity error.";

    // ErrorReportCodes.UsartOverflow
    public const string cstrUsartOverflow = "USART overflow.";

    // ErrorReportCodes.UsartBreak
    public const string cstrUsartBreak = "USART break.";

    // ErrorReportCodes.ArrayIndexOverflow
    public const string cstrArrayIndexOverflow = "Array index out of range.";

    // ErrorReportCodes.ResetBufOverflow
    public const string cstrResetBufOverflow = "Reset buffer overflow.";

    // ErrorReportCodes.ErrorReportBufOverflow
    public const string cstrErrorReportBufOverflow = "Error report buffer overflow.";

    // ErrorReportCodes.LearnModeChangedBufOverflow
    public const string cstrLearnModeChangedBufOverflow = "Learn mode changed buffer overflow.";

    // ErrorReportCodes.ObjectUpdatedBufOverflow
    public const string cstrObjectUpdatedBufOverflow = "Object updated buffer overflow.";

    // ErrorReportCodes.ConfirmationDataOverflow
    public const string cstrConfirmationDataOverflow = "Overflow of confirmation telegram data length: ";

    // ErrorReportCodes.ReadMemoryOverflow
    public const string cstrReadMemoryOverflow = "Overflow of number of bytes to read: ";

    // ErrorReportCodes.ObjectSizeMismatch
    public const string cstrObjectSizeMismatch = "Object size does not match to the frame length; object number: ";

    // ErrorReportCodes.TableInvalid
    public const string cstrTableInvalid = "Invalid table requested: ";

    // ErrorReportCodes.KnxAlGetValue
    public const string cstrKnxAlGetValue = "KnxAl_GetValue() failed; object number: ";

    // ErrorReportCodes.KnxAlGetCoBufferLength
    public const string cstrKnxAlGetCoBufferLength = "KnxAl_GetCoBufferLength() failed; object number: ";

    // ErrorReportCodes.KnxAlGetRamFlags
    public const string cstrKnxAlGetRamFlags = "KnxAl_GetRamFlags() failed; object number: ";

    // ErrorReportCodes.ObjectTransmissionOverflow
    public const string cstrObjectTransmissionOverflow = "Object transmission overflow. Not ready for new transmission; object number: ";

    // ErrorReportCodes.KnxAlRequestValueRead
    public const string cstrKnxAlRequestValueRead = "KnxAl_RequestValueRead() failed; object number: ";

    // ErrorReportCodes.KnxAlSetValue
    public const string cstrKnxAlSetValue = "KnxAl_SetValue() failed; object number: ";

    // ErrorReportCodes.KnxAlRequestValueWrite
    public const string cstrKnxAlRequestValueWrite = "Write object value failed. Transmission flag not set! Object number: ";

    // ErrorReportCodes.KnxMemGetCoValueType
    public const string cstrKnxMemGetCoValueType = "KnxMem_GetCoValueType() failed; object number: ";

    // ErrorReportCodes.ApplicationIdInvalid
    public const string cstrApplicationIdInvalid = "Invalid application ID.";

    // ErrorReportCodes.BusPowerFailure
    public const string cstrBusPowerFailure = "Bus power failure detected.";

    // ErrorReportCodes.ApplicationNotRunning
    public const string cstrApplicationNotRunning = "User application is not running. It was stopped or could not be loaded.";
  }
}

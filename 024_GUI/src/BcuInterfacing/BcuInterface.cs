using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.IO;
using System.Threading;

using UserThreading;
using FileHandling.Logging;
using ConversionCollection;
using GenericCollection;
using BcuInterfacing.Exceptions;
using UserExceptions;


namespace BcuInterfacing
{
    /// <summary>
    /// Provides all methods for the communication with the BCU (Bus Coupling Unit) according to its Spinal API. This class provides all methods without any dependancy to an ETS.
    /// </summary>
    /// <example> This is a example which describes the general procedure of communication with a visu.
    /// <code>
    /// const byte cbObjectNumberColor = 0;;
    /// const byte cbObjectNumberRotation = 1;
    /// byte[] abColor = new byte[] {0, 255};
    /// byte[] abRotation = new byte[0];
    /// 
    /// // Get virtual address of BCU => only necessary for learn mode
    /// PhysicalAddress clPhysicalAddress = Interface.clGetPhysicalAddress();
    /// // Change color for group address which is linked with object "rotation" => after that color value was updated on BCU
    /// // The color change is initiated via bus from another group address (e.g. 0/1/2). There is already a link set for this object in the ETS project: so group address 0/0/3 <=> color
    /// // All this has to be done in the ETS first
    /// Interface.WriteObjectValue(cbObjectNumberColor, abColor);
    /// // Get color value from BCU => after that both color values are the same
    /// object o = Interface.abGetObjectValue(cbObjectNumberColor);
    /// // Write value to BCU => the value will be send to the bus if data point has correct transmit flag
    /// Interface.WriteObjectValue(cbObjectNumberRotation, abRotation);
    /// </code>
    /// </example>
    public class BcuInterface : IDisposable
    {
        #region Delegates
        /// <summary>
        /// Signature of exception occured event handler
        /// </summary>
        public delegate void ExceptionOccuredEventHandler(Exception clException);
        /// <summary>
        /// Signature of learn mode changed event handler
        /// </summary>
        public delegate void LearnModeChangedEventHandler(bool boLearnModeOn);
        /// <summary>
        /// Signature of object updated event handler
        /// </summary>
        public delegate void ObjectUpdatedEventHandler(byte bObjectNumber, byte[] abObjectValue);
        /// <summary>
        /// Signature of reset indication event handler
        /// </summary>
        public delegate void ResetIndicationEventHandler();
        #endregion


        #region Constants
        // BCU version 3 (TP-UART internal)
        /// <summary>
        /// Maximum number of bytes for a communication object is 14
        /// </summary>
        public const byte cbObjectValueSizeMax = 14;
        /// <summary>
        /// Timeout in milliseconds for byte reception
        /// </summary>
        private const ushort m_cwTimeoutByteReception = 50;
        /// <summary>
        /// Timeout in milliseconds for a complete send-and-receive procedure
        /// </summary>
        private const ushort m_cwTimeoutProtocolEntity = 5000;
        /// <summary>
        /// Telegram limitation time in milliseconds
        /// </summary>
        private const ushort m_cwTelegramLimiationLockTime = 50;
        /// <summary>
        /// Interval in milliseconds for triggering check if there are any object indications available
        /// </summary>
        private const UInt32 m_cdwProcessObjectIndicationTriggerInterval = 50;
        /// <summary>
        /// Confirmation time threshold for indication event
        /// </summary>
        private readonly TimeSpan m_cstConfirmationTimeThreshold = new TimeSpan(0, 0, 0, 0, 100);
        /// <summary>
        /// Object updated indication time threshold for indication event
        /// </summary>
        private readonly TimeSpan m_cstObjectUpdatedTimeThreshold = new TimeSpan(0, 0, 0, 0, 10);
        /// <summary>
        /// File name for BCU interface file logger
        /// </summary>
        private const string m_cstrFileNameLogFile = "LogFile.txt";
        #endregion

        private HeartBeatDelegate m_clHeartBeat;

        // Define the event to raise when an event occurs that you want to
        // alert clients about.
        public event HeartBeatDelegate HeartBeat
        {
            add
            {
                m_clHeartBeat = (HeartBeatDelegate)System.Delegate.Combine(m_clHeartBeat, value);
            }
            remove
            {
                m_clHeartBeat = (HeartBeatDelegate)System.Delegate.Remove(m_clHeartBeat, value);
            }
        }

        private int m_sdwLastHeartBeat;



        #region Events
        /// <summary>
        /// Event occurs when an exception occures within a thread.
        /// </summary>
        public event ExceptionOccuredEventHandler OnExceptionOccured;
        /// <summary>
        /// Event occurs when an object was updated.
        /// <remarks>
        /// When object indication telegram is received this event will occur.
        /// </remarks>
        /// </summary>
        public event ObjectUpdatedEventHandler OnObjectUpdated;
        /// <summary>
        /// Event occurs when learn mode was changed.
        /// </summary>
        /// <remarks>
        /// Learn mode can be switch on or off by hardware or software.
        /// </remarks>
        public event LearnModeChangedEventHandler OnLearnModeChanged;
        /// <summary>
        /// Event occurs when reset indication was received.
        /// </summary>
        public event ResetIndicationEventHandler OnResetIndication;
        #endregion
        #region Private operations for events
        /// <summary>
        /// Occurs when an exception was broaden.
        /// </summary>
        /// <param name="clException">original exception</param>
        private void ExceptionOccured(Exception clException)
        {
            // raise event
            if (OnExceptionOccured != null)
            {
                OnExceptionOccured(clException);
            }
        }
        /// <summary>
        /// Occurs when an object was updated (by hardware of software).
        /// </summary>
        /// <param name="bObjectNumber">object number</param>
        /// <param name="abObjectValue">new object value</param>
        private void ObjectUpdated(byte bObjectNumber, byte[] abObjectValue)
        {
            m_clLogFile.WriteLine(ToString() + ".ObjectUpdated(); " + "object number: " + bObjectNumber + "; " + "object value: " + TypeConversion.strByteArrayToString(abObjectValue), LogCategory.Fifth);
            // raise event
            if (OnObjectUpdated != null)
            {
                // Time critical block start
                uint dwTimeStart = (uint)Environment.TickCount;
                OnObjectUpdated(bObjectNumber, abObjectValue);
                // Time critical block end
                uint dwTimeEnd = (uint)Environment.TickCount;
                // Evaluate time to process indication event
                TimeSpan clProcessTime = new TimeSpan((Int64)((dwTimeEnd - dwTimeStart) * 10000));
                if (clProcessTime > m_cstObjectUpdatedTimeThreshold)
                {
                    m_clLogFile.WriteLine(ToString() + ".ObjectUpdated(); " + "object number: " + bObjectNumber + "; " + "object value: " + TypeConversion.strByteArrayToString(abObjectValue) + "; " + "processing time: " + clProcessTime.Minutes.ToString() + " minute(s) " + clProcessTime.Seconds.ToString() + " second(s) " + clProcessTime.Milliseconds.ToString() + " millisecond(s)", LogCategory.Second);
                }
            }
        }
        /// <summary>
        /// Occurs when learn mode was changed.
        /// </summary>
        /// <param name="clLearnModeOn">learn mode status</param>
        private void LearnModeChanged(bool boLearnModeOn)
        {
            m_clLogFile.WriteLine(ToString() + ".LearnModeChanged(); " + "learn mode on: " + boLearnModeOn.ToString(), LogCategory.Fifth);
            // raise event
            if (OnLearnModeChanged != null)
            {
                OnLearnModeChanged(boLearnModeOn);
            }
        }
        /// <summary>
        /// Occurs when reset indication was received.
        /// </summary>
        private void ResetIndication()
        {
            m_clLogFile.WriteLine(ToString() + ".ResetIndication()", LogCategory.Fifth);
            // raise event
            if (OnResetIndication != null)
            {
                OnResetIndication();
            }
        }
        /// <summary>
        /// Occurs when error report was received.
        /// </summary>
        /// <param name="bErrorCode">error code</param>
        /// <param name="abErrorData">error data</param>
        private void ErrorReportIndication(byte bErrorCode, byte[] abErrorData)
        {
            try
            {
                string strMessageError = "Error occured on remote BCU. ";
                switch ((ErrorReportCodes)bErrorCode)
                {
                    case ErrorReportCodes.ServiceInvalid:
                        strMessageError += "Invalid service: ";
                        break;
                    case ErrorReportCodes.FrameLengthInvalid:
                        strMessageError += "Decoded frame length does not match to the actual received frame length.";
                        break;
                    case ErrorReportCodes.FrameLengthIncompatible:
                        strMessageError += "Frame length does not match to service.";
                        break;
                    case ErrorReportCodes.FrameHeaderInvalid:
                        strMessageError += "Invalid frame header.";
                        break;
                    case ErrorReportCodes.ByteReceptionTimeout:
                        strMessageError += "Byte reception timeout.";
                        break;
                    case ErrorReportCodes.RxBufRawOverflow:
                        strMessageError += "Reception raw buffer overflow.";
                        break;
                    case ErrorReportCodes.TxBufRawOverflow:
                        strMessageError += "Transmission raw buffer overflow.";
                        break;
                    case ErrorReportCodes.RxBufOverflow:
                        strMessageError += "Reception buffer overflow.";
                        break;
                    case ErrorReportCodes.TxBufOverflow:
                        strMessageError += "Transmission buffer overflow.";
                        break;
                    case ErrorReportCodes.UsartFrame:
                        strMessageError += "USART frame error.";
                        break;
                    case ErrorReportCodes.UsartParity:
                        strMessageError += "USART parity error.";
                        break;
                    case ErrorReportCodes.UsartOverflow:
                        strMessageError += "USART overflow.";
                        break;
                    case ErrorReportCodes.UsartBreak:
                        strMessageError += "USART overflow.";
                        break;
                    case ErrorReportCodes.ArrayIndexOverflow:
                        strMessageError += "Array index out of range.";
                        break;
                    case ErrorReportCodes.ResetBufOverflow:
                        strMessageError += "Reset buffer overflow.";
                        break;
                    case ErrorReportCodes.ErrorReportBufOverflow:
                        strMessageError += "Error report buffer overflow.";
                        break;
                    case ErrorReportCodes.LearnModeChangedBufOverflow:
                        strMessageError += "Learn mode changed buffer overflow.";
                        break;
                    case ErrorReportCodes.ObjectUpdatedBufOverflow:
                        strMessageError += "Object updated buffer overflow.";
                        break;
                    case ErrorReportCodes.ConfirmationDataOverflow:
                        strMessageError += "Overflow of confirmation telegram data length: ";
                        break;
                    case ErrorReportCodes.ReadMemoryOverflow:
                        strMessageError += "Overflow of number of bytes to read: ";
                        break;
                    case ErrorReportCodes.ObjectSizeMismatch:
                        strMessageError += "Object size does not match to the frame length; object number: ";
                        break;
                    case ErrorReportCodes.TableInvalid:
                        strMessageError += "Invalid table requested: ";
                        break;
                    case ErrorReportCodes.KnxAlGetValue:
                        strMessageError += "KnxAl_GetValue() failed; object number: ";
                        break;
                    case ErrorReportCodes.KnxAlGetCoBufferLength:
                        strMessageError += "KnxAl_GetCoBufferLength() failed; object number: ";
                        break;
                    case ErrorReportCodes.KnxAlGetRamFlags:
                        strMessageError += "KnxAl_GetRamFlags() failed; object number: ";
                        break;
                    case ErrorReportCodes.ObjectTransmissionOverflow:
                        strMessageError += "Object transmission overflow. Not ready for new transmission; object number: ";
                        break;
                    case ErrorReportCodes.KnxAlRequestValueRead:
                        strMessageError += "KnxAl_RequestValueRead() failed; object number: ";
                        break;
                    case ErrorReportCodes.KnxAlSetValue:
                        strMessageError += "KnxAl_SetValue() failed; object number: ";
                        break;
                    case ErrorReportCodes.KnxAlRequestValueWrite:
                        strMessageError += "Write object value failed. Transmission flag not set! Object number: ";
                        break;
                    case ErrorReportCodes.KnxMemGetCoValueType:
                        strMessageError += "KnxMem_GetCoValueType() failed; object number: ";
                        break;
                    case ErrorReportCodes.ApplicationIdInvalid:
                        strMessageError += "Invalid application ID.";
                        break;
                    case ErrorReportCodes.BusPowerFailure:
                        strMessageError += "Bus power failure detected.";
                        break;
                    case ErrorReportCodes.ApplicationNotRunning:
                        strMessageError += "User application is not running. It was stopped or could not be loaded.";
                        break;
                    default:
                        strMessageError += "Invalid error code: 0x" + bErrorCode.ToString("X2");
                        break;
                }

                // get error data if available 
                if (abErrorData.Length > 0)
                {
                    switch ((ErrorReportCodes)bErrorCode)
                    {
                        case ErrorReportCodes.ServiceInvalid:
                        case ErrorReportCodes.TableInvalid:
                            strMessageError += TypeConversion.strByteArrayToString(abErrorData, "X2", "0x", " ");
                            break;
                        case ErrorReportCodes.ConfirmationDataOverflow:
                        case ErrorReportCodes.ReadMemoryOverflow:
                        case ErrorReportCodes.ObjectSizeMismatch:
                        case ErrorReportCodes.KnxAlGetValue:
                        case ErrorReportCodes.KnxAlGetCoBufferLength:
                        case ErrorReportCodes.KnxAlGetRamFlags:
                        case ErrorReportCodes.ObjectTransmissionOverflow:
                        case ErrorReportCodes.KnxAlRequestValueRead:
                        case ErrorReportCodes.KnxAlSetValue:
                        case ErrorReportCodes.KnxAlRequestValueWrite:
                        case ErrorReportCodes.KnxMemGetCoValueType:
                            strMessageError += TypeConversion.strByteArrayToString(abErrorData, "D", "", " ");
                            break;
                        case ErrorReportCodes.FrameLengthInvalid:
                        case ErrorReportCodes.FrameLengthIncompatible:
                        case ErrorReportCodes.FrameHeaderInvalid:
                        case ErrorReportCodes.ByteReceptionTimeout:
                        case ErrorReportCodes.RxBufRawOverflow:
                        case ErrorReportCodes.TxBufRawOverflow:
                        case ErrorReportCodes.RxBufOverflow:
                        case ErrorReportCodes.TxBufOverflow:
                        case ErrorReportCodes.UsartFrame:
                        case ErrorReportCodes.UsartParity:
                        case ErrorReportCodes.UsartOverflow:
                        case ErrorReportCodes.UsartBreak:
                        case ErrorReportCodes.ArrayIndexOverflow:
                        case ErrorReportCodes.ResetBufOverflow:
                        case ErrorReportCodes.ErrorReportBufOverflow:
                        case ErrorReportCodes.LearnModeChangedBufOverflow:
                        case ErrorReportCodes.ObjectUpdatedBufOverflow:
                        case ErrorReportCodes.ApplicationIdInvalid:
                        case ErrorReportCodes.BusPowerFailure:
                        case ErrorReportCodes.ApplicationNotRunning:
                            // error data is not part of the message
                            break;
                        default:
                            strMessageError += "; data: " + TypeConversion.strByteArrayToString(abErrorData, "X2", "0x", " ");
                            break;
                    }
                }
                // Errors from BCU will not be handled as internal exceptions
                m_clLogFile.WriteLine(ToString() + ".ErrorReportIndication(); " + strMessageError, LogCategory.Fourth);

                // raise exception
                switch ((ErrorReportCodes)bErrorCode)
                {
                    case ErrorReportCodes.ApplicationIdInvalid:
                        ExceptionOccured(new BcuInterfaceErrorReportApplicationIdInvalidException(strMessageError));
                        break;
                    case ErrorReportCodes.BusPowerFailure:
                        ExceptionOccured(new BcuInterfaceErrorReportBusPowerFailureException(strMessageError));
                        break;
                    case ErrorReportCodes.ApplicationNotRunning:
                        ExceptionOccured(new BcuInterfaceErrorReportApplicationNotRunningException(strMessageError));
                        break;
                    case ErrorReportCodes.ServiceInvalid:
                    case ErrorReportCodes.FrameLengthInvalid:
                    case ErrorReportCodes.FrameLengthIncompatible:
                    case ErrorReportCodes.FrameHeaderInvalid:
                    case ErrorReportCodes.ByteReceptionTimeout:
                    case ErrorReportCodes.RxBufRawOverflow:
                    case ErrorReportCodes.TxBufRawOverflow:
                    case ErrorReportCodes.RxBufOverflow:
                    case ErrorReportCodes.TxBufOverflow:
                    case ErrorReportCodes.UsartFrame:
                    case ErrorReportCodes.UsartParity:
                    case ErrorReportCodes.UsartOverflow:
                    case ErrorReportCodes.UsartBreak:
                    case ErrorReportCodes.ArrayIndexOverflow:
                    case ErrorReportCodes.ResetBufOverflow:
                    case ErrorReportCodes.ErrorReportBufOverflow:
                    case ErrorReportCodes.LearnModeChangedBufOverflow:
                    case ErrorReportCodes.ObjectUpdatedBufOverflow:
                    case ErrorReportCodes.ConfirmationDataOverflow:
                    case ErrorReportCodes.ReadMemoryOverflow:
                    case ErrorReportCodes.ObjectSizeMismatch:
                    case ErrorReportCodes.TableInvalid:
                    case ErrorReportCodes.KnxAlGetValue:
                    case ErrorReportCodes.KnxAlGetCoBufferLength:
                    case ErrorReportCodes.KnxAlGetRamFlags:
                    case ErrorReportCodes.ObjectTransmissionOverflow:
                    case ErrorReportCodes.KnxAlRequestValueRead:
                    case ErrorReportCodes.KnxAlSetValue:
                    case ErrorReportCodes.KnxAlRequestValueWrite:
                    case ErrorReportCodes.KnxMemGetCoValueType:
                        ExceptionOccured(new BcuInterfaceErrorReportException(strMessageError));
                        break;
                    default:
                        // An unknown error code is thrown here and then wrapped again by the catch
                        // below, so it reaches the receive handler rather than the exception
                        // event.
                        throw new BcuInterfaceException(strMessageError);
                }
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "ErrorReportIndication() failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        #endregion

        /// <summary>
        /// Creates BCU interface instance.
        /// </summary>
        /// <param name="strSerialPortName">serial port name</param>
        /// <param name="sdwBaudRate">baud rate</param>
        /// <param name="strDirectoryBase">base directory for file IO (e.g. log files)</param>
        /// <param name="enLogLevel">log level</param>
        /// <remarks>This instance constructor does not open a serial port. You have to call method Open() after you have created this instance.</remarks>
        public BcuInterface(string strSerialPortName, int sdwBaudRate, string strDirectoryBase, LogLevel enLogLevel)
        {
            try
            {
                // create base directory ifnot exist
                if (!Directory.Exists(strDirectoryBase))
                {
                    Directory.CreateDirectory(strDirectoryBase);
                }
                m_strDirectoryBase = strDirectoryBase;

                // byte reception timeout
                m_clTimeoutByteReceptionCallback = new TimerCallback(OnTimeoutByteReceptionOccured);
                m_clTimeoutByteReception = new Timer(m_clTimeoutByteReceptionCallback, null, Timeout.Infinite, Timeout.Infinite);
                // protocol entity timeout
                m_clTimeoutProtocolEntityCallback = new TimerCallback(OnTimeoutProtocolEntityOccured);
                m_clTimeoutProtocolEntity = new Timer(m_clTimeoutProtocolEntityCallback, null, Timeout.Infinite, Timeout.Infinite);
                // telegram limitation
                m_clTelegramLimitationCallback = new TimerCallback(OnTelegramLimitationExpired);
                m_clTelegramLimitation = new UserTimer(m_clTelegramLimitationCallback, null, Timeout.Infinite, Timeout.Infinite);
                m_boTelegramLimitationReadyToSend = true;
                // object indication queue
                m_clObjectIndicationQueue = new QueueThreadSafe<ObjectIndication>();
                // process object indication trigger
                m_clProcessObjectIndicationTriggerCallback = new TimerCallback(OnProcessObjectIndicationTrigger);
                m_clProcessObjectIndicationTriggerTimer = new Timer(m_clProcessObjectIndicationTriggerCallback, null, m_cdwProcessObjectIndicationTriggerInterval, Timeout.Infinite);

                m_bCurrentReceiveFramePosition = 0;
                m_clProtocolEntity = new ProtocolEntity();
                m_clAccessLock = new Object();
                m_clTelegramRawReceive = new TelegramRaw();
                m_clTelegramRawTransmit = new TelegramRaw();
                m_clTelegramReceive = new Telegram();
                m_clTelegramTransmit = new Telegram();
                m_strSerialPortName = strSerialPortName;
                m_sdwBaudRate = sdwBaudRate;
                m_clSerialPort = null;
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
                m_clLogFile.WriteLine("-------------------------------------------------", LogCategory.Fifth);
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Creating BCU interface failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        #region Byte reception handling
        /// <summary>
        /// Starts byte reception timeout.
        /// <remarks>
        /// Serial byte reception is supervised.
        /// </remarks>
        /// </summary>
        private void TimeoutByteReceptionStart()
        {
            try
            {
                m_clTimeoutByteReception.Change(m_cwTimeoutByteReception, Timeout.Infinite);
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Starting byte reception timeout failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Stops byte reception timeout
        /// </summary>
        private void TimeoutByteReceptionStop()
        {
            try
            {
                m_clTimeoutByteReception.Change(Timeout.Infinite, Timeout.Infinite);
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Stopping byte reception timeout failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Occurs when byte reception timeout was ocurred.
        /// </summary>
        /// <remarks>
        /// It may occur when not all bytes of a complete frame were received.
        /// </remarks>
        /// <param name="clDummyObject">timer callback object</param>
        private void OnTimeoutByteReceptionOccured(Object clDummyObject)
        {
            m_clLogFile.WriteLine(ToString() + ".OnTimeoutByteReceptionOccured()", LogCategory.Fourth);
            // reset buffer index
            m_bCurrentReceiveFramePosition = 0;
            // reset raw receive telegram
            m_clTelegramRawReceive.enStatus = StatusTelegram.Idle;
            // raise exception
            ExceptionOccured(new BcuInterfaceException("Byte reception timeout occured."));
        }
        #endregion
        #region Protocol entity handling
        /// <summary>
        /// Starts protocol entity timeout.
        /// <remarks>
        /// Protocol entity operation is supervised for a complete send-and-receive procedure.
        /// </remarks>
        /// </summary>
        private void TimeoutProtocolEntityStart()
        {
            try
            {
                if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Processing)
                {
                    m_clTimeoutProtocolEntity.Change(m_cwTimeoutProtocolEntity, Timeout.Infinite);
                }
                else
                {
                    throw new BcuInterfaceException("Protocol entity is not processing. The protocol entity was not opened correctly or closed too early.");
                }
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Starting protocol entity timeout failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Stops protocol entity timeout
        /// </summary>
        private void TimeoutProtocolEntityStop()
        {
            try
            {
                if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Processing)
                {
                    m_clTimeoutProtocolEntity.Change(Timeout.Infinite, Timeout.Infinite);
                }
                else
                {
                    throw new BcuInterfaceException("Protocol entity is not processing. The protocol entity was not opened correctly or closed too early.");
                }
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Stopping protocol entity timeout failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Occurs when protocol entity timeout ocurred.
        /// </summary>
        /// <remarks>
        /// It happens when no complete send-and-receive telegram procedure is done or a confirmation was never send (e.g. need of reset).
        /// </remarks>
        /// <param name="clDummyObject">timer callback object</param>
        private void OnTimeoutProtocolEntityOccured(Object clDummyObject)
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".OnTimeoutProtocolEntityOccured()", LogCategory.Fourth);
                // set protocol entity status
                if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Processing)
                {
                    m_clProtocolEntity.enStatus = StatusProtocolEntity.Timeout;
                }
                else
                {
                    throw new BcuInterfaceException("Protocol entity is not processing. The protocol entity was not opened correctly or closed too early.");
                }
            }
            catch (Exception clExceptionOccured)
            {
                string strMessageBoxText = "OnTimeoutProtocolEntityOccured() failed.";
                ExceptionOccured(new BcuInterfaceException(strMessageBoxText, clExceptionOccured));
            }
        }
        #endregion
        #region Telegram limitation handling
        /// <summary>
        /// Starts telegram limitation.
        /// <remarks>
        /// Telegrams are limited to one per m_cwTelegramLimiationLockTime.
        /// This is necessary to prevent overflow of receive buffer on BCU.
        /// This telegram limitation can be done within BCU firmware too. So it is possible to minimize this intervals here.
        /// </remarks>
        /// </summary>
        private void TelegramLimitationStart()
        {
            try
            {
                TelegramLimitationStop();
                // The flag is cleared only after the previous timer is stopped, because stopping
                // sets the flag back to true.
                m_boTelegramLimitationReadyToSend = false;
                m_clTelegramLimitation.boChange(m_cwTelegramLimiationLockTime, Timeout.Infinite);
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Starting telegram limitation failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Stops telegram limitation
        /// </summary>
        private void TelegramLimitationStop()
        {
            try
            {
                m_clTelegramLimitation.boChange(Timeout.Infinite, Timeout.Infinite);
                m_boTelegramLimitationReadyToSend = true;
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Stopping telegram limitation failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Occurs when telegram limitation is expired.
        /// </summary>
        /// <remarks>
        /// Telegram transmission is allowed then.
        /// </remarks>
        /// <param name="clDummyObject">timer callback object</param>
        private void OnTelegramLimitationExpired(Object clDummyObject)
        {
            try
            {
                TelegramLimitationStop();
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "OnTelegramLimitationExpired() failed.";
                ExceptionOccured(new BcuInterfaceException(strMessageBoxText, clExceptionCaught));
            }
        }
        /// <summary>
        /// Returns whether telegram transmission is allowed or telegram limitation time has not expired yet.
        /// </summary>
        /// <returns>true if allowed/expired</returns>
        private bool boTelegramLimitationReadyToSend()
        {
            try
            {
                return m_boTelegramLimitationReadyToSend;
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Evaluating telegram limitation clearance failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        #endregion
        #region Indication telegram handling
        /// <summary>
        /// Occurs when process indication trigger was occured
        /// </summary>
        /// <param name="clDummyObject"></param>
        private void OnProcessObjectIndicationTrigger(Object clDummyObject)
        {
            try
            {
                // send heart beat
                var dwTimeNow = Environment.TickCount;
                // The heartbeat gets the milliseconds since the previous tick; on the first call
                // the last value is zero, so it gets the raw TickCount.
                var Increment = dwTimeNow - m_sdwLastHeartBeat;
                m_clHeartBeat?.Invoke(Increment);
                m_sdwLastHeartBeat = dwTimeNow;
                // process object indications
                if (m_clObjectIndicationQueue.Count > 0)
                {
                    ObjectIndication clObjectIndication = m_clObjectIndicationQueue.Dequeue();
                    ObjectUpdated(clObjectIndication.bObjectNumber, clObjectIndication.abObjectValue);
                }
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "OnProcessObjectIndicationTrigger() failed.";
                ExceptionOccured(new BcuInterfaceException(strMessageBoxText, clExceptionCaught));
            }
            finally
            {
                // re-trigger timer
                m_clProcessObjectIndicationTriggerTimer.Change(m_cdwProcessObjectIndicationTriggerInterval, Timeout.Infinite);
            }
        }
        #endregion

        #region Serial port events
        /// <summary>
        /// Occurs when data were received via serial port.
        /// </summary>
        /// <remarks>
        /// Received telegram will be decoded here.
        /// </remarks>
        /// <param name="sender">object sender</param>
        /// <param name="e">serial data received arguments</param>
        private void m_clSerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // chars were recceived (not events)
            if (e.EventType == SerialData.Chars)
            {
                try
                {
                    // reset timeout
                    TimeoutByteReceptionStop();
                    int dwBytesToRead = m_clSerialPort.BytesToRead;
                    // Each byte is stored before the status switch, so the header byte is already
                    // in place when the Idle case decodes it.
                    for (uint cdwByte = 0; cdwByte < dwBytesToRead; cdwByte++)
                    {
                        // each received byte will be put in raw receive buffer.
                        // buffer overflow cannot be occured because BCU raw receive telegram datalength is 32 at max and declared buffer size is also 32.
                        m_clTelegramRawReceive.abFrame[m_bCurrentReceiveFramePosition] = (byte)m_clSerialPort.ReadByte();
                        switch (m_clTelegramRawReceive.enStatus)
                        {
                            case StatusTelegram.Idle:
                                if (m_bCurrentReceiveFramePosition != 0)
                                {
                                    throw new BcuInterfaceException("Raw receive buffer index was not reset correctly. Value: " + m_bCurrentReceiveFramePosition.ToString());
                                }
                                // decode frame header and get length of this frame
                                m_clTelegramRawReceive.bFrameLength = (byte)(bFrameHeaderDecode(m_clTelegramRawReceive.abFrame[m_bCurrentReceiveFramePosition]) + 1);
                                // set status
                                m_clTelegramRawReceive.enStatus = StatusTelegram.Processing;
                                break;
                            case StatusTelegram.Processing:
                                break;
                            default:
                                throw new BcuInterfaceException("Raw receive telegram is not idle. The last raw receive telegram was not closed correctly.");
                        }
                        switch (m_clTelegramRawReceive.enStatus)
                        {
                            case StatusTelegram.Processing:
                                // check if there are enough bytes to complete receive telegram
                                if (m_bCurrentReceiveFramePosition == (m_clTelegramRawReceive.bFrameLength - 1))
                                {
                                    // set status
                                    m_clTelegramRawReceive.enStatus = StatusTelegram.Ready;
                                    // if not continued the writing of telegram bytes buffer index will be also incremented to its max.
                                    // this index will be reseted always.
                                    // the received raw telegram will be decoded and send to transmitter if it is not reset indication
                                    if (boResetIndicationReceive() == false)
                                    {
                                        TelegramReceive();
                                        TelegramDecode();
                                    }
                                    // The position is reset after every complete frame, including
                                    // reset indications, so the next byte is treated as a new
                                    // header.
                                    m_bCurrentReceiveFramePosition = 0;
                                }
                                else
                                {
                                    m_bCurrentReceiveFramePosition++;
                                }
                                break;
                            default:
                                throw new BcuInterfaceException("Raw receive telegram is not processing. The raw receive telegram was not opened correctly before.");
                        }
                    }
                    // check if there are bytes to read or a complete frame was received yet
                    if (m_clTelegramRawReceive.enStatus == StatusTelegram.Processing)
                    {
                        // retrigger timeout
                        TimeoutByteReceptionStart();
                    }
                }
                catch (Exception clExceptionCaught)
                {
                    // stop timmeout
                    TimeoutByteReceptionStop();
                    // reset buffer index
                    m_bCurrentReceiveFramePosition = 0;
                    // reset raw receive telegram
                    m_clTelegramRawReceive.enStatus = StatusTelegram.Idle;
                    string strMessageBoxText = "Receiving data from serial port failed.";
                    ExceptionOccured(new BcuInterfaceException(strMessageBoxText, clExceptionCaught));
                }
            }
        }
        /// <summary>
        /// Occurs error was received on serial port.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="clError">serial error received arguments</param>
        private void m_clSerialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs clError)
        {
            try
            {
                switch (clError.EventType)
                {
                    case SerialError.Frame:
                        throw new BcuInterfaceException("Frame error detected.");
                    case SerialError.Overrun:
                        throw new BcuInterfaceException("Character buffer overrun. The next character is lost.");
                    case SerialError.RXOver:
                        throw new BcuInterfaceException("Input buffer overflow or character received after the EOF.");
                    case SerialError.RXParity:
                        throw new BcuInterfaceException("Parity mask error.");
                    case SerialError.TXFull:
                        throw new BcuInterfaceException("Output buffer overflow.");
                    default:
                        throw new BcuInterfaceException("Unknown error: " + clError.EventType);
                }
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Serial port low lovel error occured.";
                ExceptionOccured(new BcuInterfaceException(strMessageBoxText, clExceptionCaught));
            }
        }
        #endregion

        #region Telegram handling
        /// <summary>
        /// Decodes frame header and returns its length.
        /// </summary>
        /// <remarks>
        /// This refers to both, receive and transmit direction.
        /// </remarks>
        /// <param name="bFrameHeader">frame header</param>
        /// <returns>telegram length (excluding frame header)</returns>
        private byte bFrameHeaderDecode(byte bFrameHeader)
        {
            try
            {
                // Length is taken from the masked header bits before the header byte is shifted
                // away by the parity loop below.
                byte bTelegramLength = (byte)(bFrameHeader & (byte)FrameHeader.LengthMask);
                // check header tag
                if (((byte)(bFrameHeader & 0x60)) != 0x20)
                {
                    throw new BcuInterfaceException("Invalid frame header tag.");
                }
                // calculate parity
                byte bParityCount = 0;
                // All eight bits are counted, including the parity bit 0x80, so a valid header
                // always has an even number of ones.
                for (byte cbPos = 0; cbPos < 8; cbPos++)
                {
                    if ((bFrameHeader & 1) == 1)
                    {
                        bParityCount++;
                    }
                    // shift LSB throw
                    bFrameHeader >>= 1;
                }
                // check if replace bit has to be set or not (e.g. even or odd has numbers of 1's)
                if ((bParityCount & 1) == 1)
                {
                    throw new BcuInterfaceException("Invalid frame header parity.");
                }
                return bTelegramLength;
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Decoding frame header failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Encodes frame header.
        /// </summary>
        /// <remarks>
        /// This refers to both, receive and transmit direction.
        /// </remarks>
        /// <param name="bTelegramLength">telegram length (excluding frame header)</param>
        /// <returns>encoded frame header</returns>
        private byte bFrameHeaderEncode(byte bTelegramLength)
        {
            try
            {
                if (bTelegramLength > (byte)FrameHeader.LengthMask)
                {
                    throw new BcuInterfaceException("Overflow of telegram length: " + bTelegramLength + "; Max. allowed: " + ((byte)FrameHeader.LengthMask).ToString("D"));
                }
                // add tag
                byte bFrameHeader = (byte)((bTelegramLength & (byte)FrameHeader.LengthMask) | 0x20);
                byte bData = bFrameHeader;
                // calculate parity
                byte bParityCount = 0;
                // Only the low seven bits are counted; bit 7 is then set to make the total count
                // of ones even, matching the eight-bit check in bFrameHeaderDecode. Example:
                // length 3 gives 0x23, three ones, so the header becomes 0xA3.
                for (byte cbPos = 0; cbPos < 7; cbPos++)
                {
                    if ((bData & 1) == 1)
                    {
                        bParityCount++;
                    }
                    // shift LSB throw
                    bData >>= 1;
                }
                // check if replace bit has to be set or not (e.g. even or odd has numbers of 1's)
                if ((bParityCount & 1) == 1)
                {
                    bFrameHeader |= 0x80;
                }
                return bFrameHeader;
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Encoding frame header failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Returns whether received telegram is a reset indication or not.
        /// </summary>
        /// <remarks>
        /// A reset indication is the only one telegram which does not comprise header. It can only be received.
        /// </remarks>
        /// <returns>true if it is a indication</returns>
        private bool boResetIndicationReceive()
        {
            try
            {
                // A reset indication is recognised by its first byte alone, so this check must run
                // before TelegramReceive, which would otherwise read it as a header.
                if (m_clTelegramRawReceive.abFrame[0] == 0xA0)
                {
                    ResetIndication();
                    m_clTelegramRawReceive.enStatus = StatusTelegram.Idle;
                    return true;
                }
                return false;
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Receiving reset indication failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Receives raw receive telegram from buffer
        /// </summary>
        private void TelegramReceive()
        {
            try
            {
                try
                {
                    if (m_clTelegramRawReceive.enStatus != StatusTelegram.Ready)
                    {
                        throw new BcuInterfaceException("Raw receive telegram is not ready. The raw receive telegram was not prepared correctly.");
                    }
                    m_clTelegramRawReceive.enStatus = StatusTelegram.Processing;
                    if (m_clTelegramRawReceive.bFrameLength < 2)
                    {
                        throw new BcuInterfaceException("There is not provided enough data in frame.");
                    }
                    if (m_clTelegramReceive.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Receive telegram is not idle. The last receive telegram was not closed correctly.");
                    }
                    // decode frame header and get length of data field
                    m_clTelegramReceive.bDataLength = (byte)(bFrameHeaderDecode(m_clTelegramRawReceive.abFrame[0]) - 1);
                    // get service
                    m_clTelegramReceive.enService = (Service)(m_clTelegramRawReceive.abFrame[1]);
                    // get data
                    Array.Copy(m_clTelegramRawReceive.abFrame, 2, m_clTelegramReceive.abData, 0, m_clTelegramReceive.bDataLength);
                    // set status
                    m_clTelegramReceive.enStatus = StatusTelegram.Ready;
                }
                catch (Exception clExceptionCaught)
                {
                    // reset receive telegram
                    m_clTelegramReceive.enStatus = StatusTelegram.Idle;
                    string strMessageBoxText = "Receiving telegram failed.";
                    throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
                }
            }
            finally
            {
                // reset raw receive telegram
                m_clTelegramRawReceive.enStatus = StatusTelegram.Idle;
            }
        }
        /// <summary>
        /// Transmits raw transmit telegram via buffer
        /// </summary>
        private void TelegramTransmit()
        {
            try
            {
                // Transition from transmit operation should be "finally".
                // After this operation a timeout will be called.
                // But with "finally" it would be very cool to implement ifnot-ready-do-last-and-exit.
                // However similar to that do here within subsequent processing methods.
                try
                {
                    if (m_clProtocolEntity.enStatus != StatusProtocolEntity.Processing)
                    {
                        throw new BcuInterfaceException("Protocol entity is not processing. The protocol entity was not opened correctly or closed too early.");
                    }
                    if (m_clTelegramRawTransmit.enStatus != StatusTelegram.Ready)
                    {
                        throw new BcuInterfaceException("Raw transmit telegram is not ready. The raw transmit telegram was not prepared correctly.");
                    }
                    if (m_clSerialPort == null)
                    {
                        throw new BcuInterfaceException("Serial port is not open.");
                    }
                    if (!m_clSerialPort.IsOpen)
                    {
                        throw new BcuInterfaceException("Serial port is not open.");
                    }
                    // write each byte of telegram to serial port
                    m_clTelegramRawTransmit.enStatus = StatusTelegram.Processing;
                    // Bytes are written one at a time and each is drained before the next, so a
                    // protocol entity timeout can stop the transmission between bytes.
                    for (int cdwIndex = 0; (cdwIndex < m_clTelegramRawTransmit.bFrameLength) && (m_clProtocolEntity.enStatus != StatusProtocolEntity.Timeout); cdwIndex++)
                    {
                        m_clSerialPort.Write(m_clTelegramRawTransmit.abFrame, cdwIndex, 1);
                        while ((m_clSerialPort.BytesToWrite > 0) && (m_clProtocolEntity.enStatus != StatusProtocolEntity.Timeout))
                        {
                            Thread.Sleep(0);
                        }
                    }
                    if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Timeout)
                    {
                        throw new BcuInterfaceException("Timeout occured while transmitting telegram.");
                    }
                }
                catch (Exception clExceptionCaught)
                {
                    string strMessageBoxText = "Transmitting telegram failed.";
                    throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
                }
            }
            finally
            {
                // reset raw transmit telegram
                m_clTelegramRawTransmit.enStatus = StatusTelegram.Idle;
            }
        }
        /// <summary>
        /// Encodes transmit telegram.
        /// </summary>
        private void TelegramEncode()
        {
            try
            {
                // Transition from encode operation should be "finally".
                // The operation calls the transmit operation which calls after some operations a timeout start
                // which which records a confirmation response. So "finally" will be called after the transmit operation
                // within the new record interval.
                // But with "finally" it would be very cool to implement ifnot-ready-do-last-and-exit.
                // But similar to that do here within subsequent processing methods.
                try
                {
                    m_clLogFile.WriteLine(ToString() + ".TelegramEncode(); " + "service: " + m_clTelegramTransmit.enService, LogCategory.Fifth);
                    if (m_clProtocolEntity.enStatus != StatusProtocolEntity.Processing)
                    {
                        throw new BcuInterfaceException("Protocol entity is not processing. The protocol entity was not opened correctly or closed too early.");
                    }
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Ready)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not ready. The transmit telegram was not prepared correctly.");
                    }
                    m_clTelegramTransmit.enStatus = StatusTelegram.Processing;
                    switch (m_clTelegramRawTransmit.enStatus)
                    {
                        case StatusTelegram.Idle:
                            // calculate length of raw transmit telegram
                            m_clTelegramRawTransmit.bFrameLength = (byte)(m_clTelegramTransmit.bDataLength + 1);
                            // encode frame header
                            m_clTelegramRawTransmit.abFrame[0] = bFrameHeaderEncode(m_clTelegramTransmit.bDataLength);
                            // add service
                            m_clTelegramRawTransmit.abFrame[1] = (byte)m_clTelegramTransmit.enService;
                            // add data
                            Array.Copy(m_clTelegramTransmit.abData, 0, m_clTelegramRawTransmit.abFrame, 2, m_clTelegramTransmit.bDataLength);
                            // set status
                            m_clTelegramRawTransmit.enStatus = StatusTelegram.Ready;
                            break;
                        default:
                            throw new BcuInterfaceException("Raw transmit telegram is not idle. The last raw transmit telegram was not closed correctly.");
                    }
                }
                catch (Exception clExceptionCaught)
                {
                    // reset raw transmit telegram
                    m_clTelegramRawTransmit.enStatus = StatusTelegram.Idle;
                    string strMessageBoxText = "Encoding telegram failed.";
                    throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
                }
            }
            finally
            {
                // reset transmit telegram
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
            }
        }
        /// <summary>
        /// Decodes received telegram.
        /// </summary>
        private void TelegramDecode()
        {
            try
            {
                // Transition from decode operation should be "finally".
                // Either the operation calls a handling routine where a thread references to this BCU interface in order to get an event (broaden exception or object updated indication)
                // or it puts an indication object in queue.
                // But with "finally" it would be very cool to implement ifnot-ready-do-last-and-exit.
                // The reset of this telegram operation will be done within converting from raw receive telegram to receive telegram (but also very cool is the last time indication).
                try
                {
                    m_clLogFile.WriteLine(ToString() + ".TelegramDecode(); " + "service: " + m_clTelegramReceive.enService, LogCategory.Fifth);
                    if (m_clTelegramReceive.enStatus != StatusTelegram.Ready)
                    {
                        throw new BcuInterfaceException("Receive telegram is not ready. The receive telegram was not prepared correctly.");
                    }
                    m_clTelegramReceive.enStatus = StatusTelegram.Processing;
                    // reset protocol entity timeout and reinstantiate incase of any indication
                    switch (m_clTelegramReceive.enService)
                    {
                        case Service.ObjectValueUpdateIndication:
                        case Service.LearnModeChangeIndication:
                        case Service.ErrorReportIndication:
                            if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Processing)
                            {
                                // An indication arriving during a request restarts the 5000 ms
                                // timeout, so an indication burst cannot cut short the wait for
                                // the confirmation.
                                TimeoutProtocolEntityStart();
                                m_clLogFile.WriteLine(ToString() + ".TelegramDecode(); Indication telegram received while protocol entity is processing. Timeout is retriggered.", LogCategory.Second);
                            }
                            break;
                    }
                    switch (m_clTelegramReceive.enService)
                    {
                        case Service.ObjectValueUpdateIndication:
                            byte bObjectNumber = m_clTelegramReceive.abData[0];
                            // The first data byte is the object number, so the value is one byte
                            // shorter than the data field; an empty data field makes this length
                            // negative and throws.
                            byte[] abObjectValue = new byte[m_clTelegramReceive.bDataLength - 1];
                            Array.Copy(m_clTelegramReceive.abData, 1, abObjectValue, 0, abObjectValue.Length);
                            // check size of object value
                            if (abObjectValue.Length > cbObjectValueSizeMax)
                            {
                                throw new BcuInterfaceException("Overflow of size of communication object: " + abObjectValue.Length + "; Max. allowed: " + cbObjectValueSizeMax);
                            }
                            // put object indication in queue and let it process by seperate event trigger
                            m_clObjectIndicationQueue.Enqueue(new ObjectIndication(bObjectNumber, abObjectValue));
                            break;
                        case Service.LearnModeChangeIndication:
                            bool boLeanModeOn;
                            if (m_clTelegramReceive.abData[0] == 0)
                            {
                                boLeanModeOn = false;
                            }
                            else
                            {
                                boLeanModeOn = true;
                            }
                            // raise event
                            LearnModeChanged(boLeanModeOn);
                            break;
                        case Service.ErrorReportIndication:
                            byte bErrorCode = m_clTelegramReceive.abData[0];
                            byte[] abErrorData = new byte[m_clTelegramReceive.bDataLength - 1];
                            Array.Copy(m_clTelegramReceive.abData, 1, abErrorData, 0, abErrorData.Length);
                            // raise event
                            ErrorReportIndication(bErrorCode, abErrorData);
                            break;
                        case Service.ReadMemoryConfirmation:
                        case Service.GetObjectValueConfirmation:
                        case Service.ReadObjectValueConfirmation:
                        case Service.SetObjectValueConfirmation:
                        case Service.WriteObjectValueConfirmation:
                        case Service.GetTableReferenceConfirmation:
                        case Service.ToggleLearnModeConfirmation:
                            // stop timeout
                            TimeoutProtocolEntityStop();
                            if (m_clProtocolEntity.enStatus != StatusProtocolEntity.Processing)
                            {
                                throw new BcuInterfaceException("Protocol entity is not processing. The protocol entity was not opened correctly or closed too early.");
                            }
                            if (m_clTelegramReceive.enService == m_clProtocolEntity.enServiceConfirmation)
                            {
                                m_clProtocolEntity.abConfirmationData = new byte[m_clTelegramReceive.bDataLength];
                                Array.Copy(m_clTelegramReceive.abData, 0, m_clProtocolEntity.abConfirmationData, 0, m_clProtocolEntity.abConfirmationData.Length);
                                m_clProtocolEntity.enStatus = StatusProtocolEntity.ConfirmationValid;
                            }
                            else
                            {
                                // A mismatched confirmation carries no data and ends the wait with
                                // ConfirmationInvalid.
                                m_clProtocolEntity.abConfirmationData = new byte[0];
                                m_clProtocolEntity.enStatus = StatusProtocolEntity.ConfirmationInvalid;
                                m_clLogFile.WriteLine(ToString() + ".TelegramDecode(); Invalid confirmation telegram received: " + m_clTelegramReceive.enService + "; expected: " + m_clProtocolEntity.enServiceConfirmation, LogCategory.Fourth);
                            }
                            break;
                        default:
                            throw new BcuInterfaceException("Invalid service: " + m_clTelegramReceive.enService);
                    }
                }
                catch (Exception clExceptionCaught)
                {
                    string strMessageBoxText = "Decoding telegram failed.";
                    throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
                    // exit of receive event will be done within read thread and will not be forwarded to application
                }
            }
            finally
            {
                // reset receive telegram
                m_clTelegramReceive.enStatus = StatusTelegram.Idle;
            }
        }
        #endregion

        /// <summary>
        /// Processes protocol entity for a complete send-and-receive telegram procedure.
        /// </summary>
        /// <returns>received confirmation bytes</returns>
        private byte[] abProcessProtocolEntity()
        {
            try
            {
                if (m_clProtocolEntity.enStatus != StatusProtocolEntity.Idle)
                {
                    throw new BcuInterfaceException("Protocol entity is not idle. The last protocol entity was not closed correctly.");
                }
                // set the service comprising process
                m_clProtocolEntity.enServiceRequest = m_clTelegramTransmit.enService;
                // The confirmation service code is taken as the request code plus one; this
                // pairing must hold for every request in the Service enum or every reply is judged
                // invalid.
                m_clProtocolEntity.enServiceConfirmation = (Service)(byte)(m_clProtocolEntity.enServiceRequest + 1);
                // set status
                m_clProtocolEntity.enStatus = StatusProtocolEntity.Processing;
                // start timeout
                TimeoutProtocolEntityStart();
                // encode telegram
                TelegramEncode();
                // transmit telegram
                TelegramTransmit();

                // wait for an expected confirmation
                // Time critical block start
                uint dwTimeStart = (uint)Environment.TickCount;
                // Busy wait until the receive path sets ConfirmationValid or ConfirmationInvalid,
                // or the timeout callback sets Timeout; there is no other exit from this loop.
                while (m_clProtocolEntity.enStatus == StatusProtocolEntity.Processing)
                {
                    Thread.Sleep(0);
                }
                // Time critical block end
                uint dwTimeEnd = (uint)Environment.TickCount;
                // Evaluate time to process confirmation telegram
                TimeSpan clProcessTime = new TimeSpan((Int64)((dwTimeEnd - dwTimeStart) * 10000));
                if (clProcessTime > m_cstConfirmationTimeThreshold)
                {
                    m_clLogFile.WriteLine(ToString() + ".abProcessProtocolEntity(); " + "Confirmation telegram time: " + clProcessTime.Minutes.ToString() + " minute(s) " + clProcessTime.Seconds.ToString() + " second(s) " + clProcessTime.Milliseconds.ToString() + " millisecond(s)", LogCategory.Second);
                }

                // Process confirmation telegram
                if (m_clProtocolEntity.enStatus == StatusProtocolEntity.ConfirmationValid)
                {
                    return m_clProtocolEntity.abConfirmationData;
                }
                else if (m_clProtocolEntity.enStatus == StatusProtocolEntity.ConfirmationInvalid)
                {
                    throw new BcuInterfaceException("Invalid confirmation telegram received.");
                }
                else if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Timeout)
                {
                    throw new BcuInterfaceTimeoutProtocolEntityException("Timeout occured while receiving confirmation telegram, or no confirmation telegram was received.");
                }
                else if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Idle)
                {
                    throw new BcuInterfaceException("Protocol entity was closed too early.");
                }
                else
                {
                    throw new BcuInterfaceException("Unexpected protocol entity status: " + m_clProtocolEntity.enStatus);
                }
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Processing protocol entity failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
            finally
            {
                // reset protocol entity
                m_clProtocolEntity.enStatus = StatusProtocolEntity.Idle;
            }
        }
        #region Service offerings
        /// <summary>
        /// Reads BCU memory bytes.
        /// </summary>
        /// <param name="wAddressStart">start address</param>
        /// <param name="bNumberOfBytes">number of bytes</param>
        /// <returns>received memory block</returns>
        private byte[] abReadMemory(UInt16 wAddressStart, byte bNumberOfBytes)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".abReadMemory(); " + "start address: 0x" + wAddressStart.ToString("X4") + "; " + "number of bytes: " + bNumberOfBytes, LogCategory.Fifth);
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    // At most 30 bytes can be asked for, which with header and service fits the 32
                    // byte raw receive buffer.
                    if (bNumberOfBytes > 30)
                    {
                        throw new BcuInterfaceException("Overflow of number of bytes to read: " + bNumberOfBytes + "; Max. allowed: 30");
                    }
                    // 2 bytes start address, 1 byte length, 1 reserve byte for reception
                    m_clTelegramTransmit.bDataLength = 4;
                    m_clTelegramTransmit.enService = Service.ReadMemoryRequest;
                    // first LSB, second MSB
                    m_clTelegramTransmit.abData[0] = (byte)(wAddressStart & 0xff);
                    m_clTelegramTransmit.abData[1] = (byte)((wAddressStart & 0xff00) >> 8);
                    m_clTelegramTransmit.abData[2] = bNumberOfBytes;
                    // set status
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;
                    byte[] abConfirmationData = abProcessProtocolEntity();

                    // decode return data
                    m_clLogFile.WriteLine(ToString() + ".abReadMemory(); " + "memory block: " + TypeConversion.strByteArrayToString(abConfirmationData), LogCategory.Fifth);
                    return abConfirmationData;
                }
            }
            catch (Exception clExceptionCaught)
            {
                // reset transmit telegram
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                string strMessageBoxText = "Reading memory failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Gets the start address of a BCU table.
        /// </summary>
        /// <param name="enTable">table</param>
        /// <returns>start address of requested table</returns>
        private UInt16 wGetTableStartAddress(TableType enTable)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".wGetTableStartAddress(); " + "table: " + enTable, LogCategory.Fifth);
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    m_clTelegramTransmit.bDataLength = 2;
                    m_clTelegramTransmit.enService = Service.GetTableReferenceRequest;
                    m_clTelegramTransmit.abData[0] = (byte)enTable;
                    // set status
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;
                    byte[] abConfirmationData = abProcessProtocolEntity();

                    // decode return data
                    if (abConfirmationData.Length != 2)
                    {
                        throw new BcuInterfaceException("Invalid length of start address: " + abConfirmationData.Length + "; expected: 2");
                    }
                    // first MSB, second LSB
                    Array.Reverse(abConfirmationData);
                    UInt16 wStartAddress = TypeConversion.wByteArrayToUInt16(abConfirmationData);

                    m_clLogFile.WriteLine(ToString() + ".wGetTableStartAddress(); " + "start address: 0x" + wStartAddress.ToString("X4"), LogCategory.Fifth);
                    return wStartAddress;
                }
            }
            catch (Exception clExceptionCaught)
            {
                // reset transmit telegram
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                string strMessageBoxText = "Getting table start address failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Gets the object value stored in BCU.
        /// </summary>
        /// <param name="bObjectNumber">object number</param>
        /// <returns>object value</returns>
        public byte[] abGetObjectValue(byte bObjectNumber)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".abGetObjectValue(); " + "object number: " + bObjectNumber, LogCategory.Fifth);
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    m_clTelegramTransmit.bDataLength = 2;
                    m_clTelegramTransmit.enService = Service.GetObjectValueRequest;
                    m_clTelegramTransmit.abData[0] = bObjectNumber;
                    // set status
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;
                    byte[] abObjectValue = abProcessProtocolEntity();

                    // display return data
                    m_clLogFile.WriteLine(ToString() + ".abGetObjectValue(); " + "object value: " + TypeConversion.strByteArrayToString(abObjectValue), LogCategory.Fifth);
                    return abObjectValue;
                }
            }
            catch (Exception clExceptionCaught)
            {
                // reset transmit telegram
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                string strMessageBoxText = "Getting object value failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Sends request to read a object value from remote BCU.
        /// </summary>
        /// <remarks>
        /// Returned object value will not be received here but only confirmation longtimeconfirm. Object value will be received by ObjectValueUpdateIndication().
        /// </remarks>
        /// <param name="bObjectNumber">object number</param>
        public void ReadObjectValue(byte bObjectNumber)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".ReadObjectValue(); " + "object number: " + bObjectNumber, LogCategory.Fifth);
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    // check if telegram transmission is allowed
                    if (!boTelegramLimitationReadyToSend())
                    {
                        uint dwTimeStart = (uint)Environment.TickCount;
                        // wait until clearance for telegram transmission is given
                        while (!boTelegramLimitationReadyToSend())
                        {
                            Thread.Sleep(0);
                        };
                        // Time critical block end
                        uint dwTimeEnd = (uint)Environment.TickCount;
                        // Evaluate time to process confirmation telegram
                        TimeSpan clProcessTime = new TimeSpan((Int64)((dwTimeEnd - dwTimeStart) * 10000));
                        m_clLogFile.WriteLine(ToString() + ".ReadObjectValue(); " + "Waiting for telegram limitation clearance: " + clProcessTime.Minutes.ToString() + " minute(s) " + clProcessTime.Seconds.ToString() + " second(s) " + clProcessTime.Milliseconds.ToString() + " millisecond(s)", LogCategory.Second);
                    }

                    m_clTelegramTransmit.bDataLength = 2;
                    m_clTelegramTransmit.enService = Service.ReadObjectValueRequest;
                    m_clTelegramTransmit.abData[0] = bObjectNumber;
                    // set status
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;
                    byte[] abObjectValue = abProcessProtocolEntity();

                    // Limitation starts only after the confirmation, so the 50 ms gap is measured
                    // from the completed exchange.
                    TelegramLimitationStart();
                    // object value will not be sent here
                }
            }
            catch (Exception clExceptionCaught)
            {
                // reset transmit telegram
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                string strMessageBoxText = "Reading object value failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Sets object value to value of selected BCU object.
        /// </summary>
        /// <param name="bObjectNumber">object number</param>
        /// <param name="abObjectValue">object value</param>
        public void SetObjectValue(byte bObjectNumber, byte[] abObjectValue)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".SetObjectValue(); " + "object number: " + bObjectNumber + "; " + "object value: " + TypeConversion.strByteArrayToString(abObjectValue), LogCategory.Fifth);
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    // check size of object value
                    if (abObjectValue.Length > cbObjectValueSizeMax)
                    {
                        throw new BcuInterfaceException("Overflow of size of communication object: " + abObjectValue.Length + "; Max. allowed: " + cbObjectValueSizeMax);
                    }
                    // 2 bytes object index and object value
                    m_clTelegramTransmit.bDataLength = (byte)(2 + abObjectValue.Length);
                    m_clTelegramTransmit.enService = Service.SetObjectValueRequest;
                    m_clTelegramTransmit.abData[0] = bObjectNumber;
                    Array.Copy(abObjectValue, 0, m_clTelegramTransmit.abData, 1, abObjectValue.Length);
                    // set status
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;
                    byte[] abQuantities = abProcessProtocolEntity();
                }
            }
            catch (Exception clExceptionCaught)
            {
                // reset transmit telegram
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                string strMessageBoxText = "Setting object value failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Sets object value to value of selected BCU object and transmits it as indication via bus.
        /// </summary>
        /// <param name="bObjectNumber">object number</param>
        /// <param name="abObjectValue">object value</param>
        public void WriteObjectValue(byte bObjectNumber, byte[] abObjectValue)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".WriteObjectValue(); " + "object number: " + bObjectNumber + "; " + "object value: " + TypeConversion.strByteArrayToString(abObjectValue), LogCategory.Fifth);
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    // check size of object value
                    if (abObjectValue.Length > cbObjectValueSizeMax)
                    {
                        throw new BcuInterfaceException("Overflow of size of communication object: " + abObjectValue.Length + "; Max. allowed: " + cbObjectValueSizeMax);
                    }
                    // check if telegram transmission is allowed
                    if (!boTelegramLimitationReadyToSend())
                    {
                        uint dwTimeStart = (uint)Environment.TickCount;
                        // wait until clearance for telegram transmission is given
                        while (!boTelegramLimitationReadyToSend())
                        {
                            Thread.Sleep(0);
                        }
                        // Time critical block end
                        uint dwTimeEnd = (uint)Environment.TickCount;
                        // Evaluate time to process confirmation telegram
                        TimeSpan clProcessTime = new TimeSpan((Int64)((dwTimeEnd - dwTimeStart) * 10000));
                        m_clLogFile.WriteLine(ToString() + ".WriteObjectValue(); " + "Waiting for telegram limitation clearance: " + clProcessTime.Minutes.ToString() + " minute(s) " + clProcessTime.Seconds.ToString() + " second(s) " + clProcessTime.Milliseconds.ToString() + " millisecond(s)", LogCategory.Second);
                    }
                    // 2 bytes object index, object value
                    m_clTelegramTransmit.bDataLength = (byte)(2 + abObjectValue.Length);
                    m_clTelegramTransmit.enService = Service.WriteObjectValueRequest;
                    m_clTelegramTransmit.abData[0] = bObjectNumber;
                    Array.Copy(abObjectValue, 0, m_clTelegramTransmit.abData, 1, abObjectValue.Length);
                    // set status
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;
                    byte[] abQuantities = abProcessProtocolEntity();

                    TelegramLimitationStart();
                }
            }
            catch (Exception clExceptionCaught)
            {
                // reset transmit telegram
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                string strMessageBoxText = "Writing object value failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Gets BCU version.
        /// </summary>
        public byte bGetBcuVersion()
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".bGetBcuVersion()", LogCategory.Fifth);
                    // read static variable table - currently: "const uint8 g_abBcuVersion[1] = {BCU_FIRMWARE_VERSION};" => start address = 46825 (0xb6e9)
                    byte[] abBcuVersion = abReadMemory(0xb6e9, 1);
                    m_clLogFile.WriteLine(ToString() + ".bGetBcuVersion(); BcuVersion: " + abBcuVersion[0].ToString("X2"), LogCategory.Fifth);
                    return abBcuVersion[0];
                }
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Getting BCU version failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Gets physical address of BCU.
        /// </summary>
        public PhysicalAddress clGetPhysicalAddress()
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".clGetPhysicalAddress()", LogCategory.Fifth);
                    // get start address of address table
                    UInt16 wAddressTableStartAddress = wGetTableStartAddress(TableType.Address);
                    // read address table only length field and group address (ignore association table pointer)
                    byte[] abQuantities = abReadMemory((UInt16)(wAddressTableStartAddress + 1), 2);
                    // extract physical address
                    // first MSB, second LSB
                    Array.Reverse(abQuantities);
                    UInt16 wQuantityPhysicalAddress = TypeConversion.wByteArrayToUInt16(abQuantities);

                    PhysicalAddress clPhysicalAddress = new PhysicalAddress();
                    // Area is the top 4 bits, line the next 4 and device the low byte; for example
                    // 0x1203 gives area 1, line 2, device 3.
                    clPhysicalAddress.bArea = (byte)((wQuantityPhysicalAddress >> 12) & 0xf);
                    clPhysicalAddress.bLine = (byte)((wQuantityPhysicalAddress >> 8) & 0xf);
                    clPhysicalAddress.bDevice = (byte)(wQuantityPhysicalAddress & 0xff);

                    m_clLogFile.WriteLine(ToString() + ".clGetPhysicalAddress(); physical address: " + clPhysicalAddress.ToString(), LogCategory.Fifth);
                    return clPhysicalAddress;
                }
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Getting physical address failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Toggles learn mode of BCU.
        /// </summary>
        /// <remarks>
        /// This has the same effect than hardware toggling which is done by learn button.
        /// </remarks>
        public void ToggleLearnMode()
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".ToggleLearnMode()", LogCategory.Fifth);
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    m_clTelegramTransmit.bDataLength = 1;
                    m_clTelegramTransmit.enService = Service.ToggleLearnModeRequest;
                    // set status
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;
                    byte[] abQuantities = abProcessProtocolEntity();
                }
            }
            catch (Exception clExceptionCaught)
            {
                // reset transmit telegram
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                string strMessageBoxText = "Toggling learn mode failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Resets BCU.
        /// </summary>
        public void ResetBcu()
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".ResetBcu()", LogCategory.Fifth);
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    // With data length 0 the service stays at its previous value; the unit sends
                    // no confirmation, so the request always runs into the protocol entity
                    // timeout.
                    m_clTelegramTransmit.bDataLength = 0;
                    // set status
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;
                    // reset indication will not comprise confirmation telegram
                    // reset will process to timeout
                    try
                    {
                        byte[] abQuantities = abProcessProtocolEntity();
                    }
                    catch (Exception clExceptionCaught)
                    {
                        Exception clInnerExceptionCaught;
                        // Only a timeout nested inside the wrapped exceptions is ignored; any
                        // other failure during reset is passed on.
                        if (UserException.boTryGetInnerException(clExceptionCaught, typeof(BcuInterfaceTimeoutProtocolEntityException), out clInnerExceptionCaught))
                        {
                            // ignore timeout
                            m_clLogFile.WriteLine(ToString() + ".ResetBcu(); " + clInnerExceptionCaught.Message + "; Hint: timeout may occur when resetting BCU, because there does not exist a confirmation frame.", LogCategory.Second);
                        }
                        else
                        {
                            throw clExceptionCaught;
                        }
                    }
                }
            }
            catch (Exception clExceptionCaught)
            {
                // reset transmit telegram
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                string strMessageBoxText = "Resetting BCU failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        #endregion
        /// <summary>
        /// Opens BCU interface.
        /// </summary>
        public void Open()
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".Open()", LogCategory.Fifth);
                    // reset common members
                    TimeoutByteReceptionStop();
                    // The timeout stop throws unless the entity is processing, so it is only
                    // called in that state.
                    if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Processing)
                    {
                        TimeoutProtocolEntityStop();
                    }
                    m_bCurrentReceiveFramePosition = 0;
                    m_clProtocolEntity.enStatus = StatusProtocolEntity.Idle;
                    m_clTelegramRawReceive.enStatus = StatusTelegram.Idle;
                    m_clTelegramRawTransmit.enStatus = StatusTelegram.Idle;
                    m_clTelegramReceive.enStatus = StatusTelegram.Idle;
                    m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                    if (m_clSerialPort == null)
                    {
                        m_clSerialPort = new SerialPort(m_strSerialPortName, m_sdwBaudRate, Parity.None, 8, StopBits.One);
                        // do not use StatusChanged event because it will disturb main thread
                        // register to the serial port received event
                        m_clSerialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(m_clSerialPort_DataReceived);
                        // register to the serial port error event
                        m_clSerialPort.ErrorReceived += new System.IO.Ports.SerialErrorReceivedEventHandler(m_clSerialPort_ErrorReceived);
                    }
                    // An open port is closed and given 100 ms before reopening, so the settings
                    // below are applied to a fresh open.
                    if (m_clSerialPort.IsOpen)
                    {
                        m_clSerialPort.Close();
                        Thread.Sleep(100);
                    }
                    // set the event occurs after one byte was received
                    m_clSerialPort.ReceivedBytesThreshold = 1;
                    m_clSerialPort.Open();
                    // discard maybe old data which were not handled properly
                    m_clSerialPort.DiscardInBuffer();
                    m_clSerialPort.DiscardOutBuffer();
                }
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Opening BCU interface failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Closes BCU interface.
        /// </summary>
        public void Close()
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".Close()", LogCategory.Fifth);
                    Dispose();
                }
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Closing BCU interface failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }
        /// <summary>
        /// Disposes BCU interface.
        /// </summary>
        public void Dispose()
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".Dispose()", LogCategory.Fifth);
                    if (m_clSerialPort != null)
                    {
                        m_clSerialPort.Close();
                        m_clSerialPort.Dispose();
                        m_clSerialPort = null;
                    }
                }
            }
            catch (Exception clExceptionCaught)
            {
                string strMessageBoxText = "Disposing BCU interface failed.";
                throw new BcuInterfaceException(strMessageBoxText, clExceptionCaught);
            }
        }


        // serial port members
        private string m_strSerialPortName;
        private int m_sdwBaudRate;
        /// <summary>
        /// Each instance owns its own serial port; disposing an instance closes only its port.
        /// </summary>
        private System.IO.Ports.SerialPort m_clSerialPort;
        // BCU abstraction management members
        private Timer m_clTimeoutByteReception;
        private TimerCallback m_clTimeoutByteReceptionCallback;
        private Timer m_clTimeoutProtocolEntity;
        private TimerCallback m_clTimeoutProtocolEntityCallback;
        private UserTimer m_clTelegramLimitation;
        private TimerCallback m_clTelegramLimitationCallback;
        private bool m_boTelegramLimitationReadyToSend;
        private Timer m_clProcessObjectIndicationTriggerTimer;
        private TimerCallback m_clProcessObjectIndicationTriggerCallback;
        private QueueThreadSafe<ObjectIndication> m_clObjectIndicationQueue;
        private byte m_bCurrentReceiveFramePosition;
        private ProtocolEntity m_clProtocolEntity;
        // interface telegram handling members
        private TelegramRaw m_clTelegramRawReceive;
        private TelegramRaw m_clTelegramRawTransmit;
        private Telegram m_clTelegramReceive;
        private Telegram m_clTelegramTransmit;
        // threading management members
        private Object m_clAccessLock;
        // file handling members
        private string m_strDirectoryBase;
        private FileLoggerTxt m_clLogFile;
    }
}

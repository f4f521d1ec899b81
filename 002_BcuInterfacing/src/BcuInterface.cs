/*
 * Drives a BCU attached to a serial port through a framed request and confirmation protocol, and
 * turns the device's unsolicited indications into .NET events. Each public command takes
 * m_clAccessLock, fills the shared transmit telegram and calls abProcessProtocolEntity. That
 * method encodes the telegram into a raw frame, writes it byte by byte, and spins until the serial
 * receive thread or the 5 s timer moves the protocol entity out of Processing. The SerialPort
 * DataReceived handler assembles raw frames starting from a header byte, decodes them, and either
 * completes the pending confirmation or handles an indication. Object updates are queued and
 * handed out one per 50 ms tick by a timer that also drives the heart beat; errors on these
 * background threads are reported through OnExceptionOccured instead of being thrown. Open must
 * come before any command, since transmission throws while the port is null or closed.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;
using System.IO.Ports;
using ConversionCollection;
using FileHandling.Logging;
using GenericCollection;
using UserThreading;
using BcuInterfacing.Exceptions;


namespace BcuInterfacing
{
    /// <summary>
    /// Class stands for a BCU Interface.
    /// </summary>
    public class BcuInterface : IDisposable
    {
        #region Constants
        /// <summary>
        /// max. length of KnxAl_Object_Value as supported by KnxAl interface
        /// </summary>
        public const byte cbObjectValueSizeMax = 14;
        /// <summary>
        /// One-shot timeout, armed after each DataReceived batch that leaves a frame unfinished; if
        /// no further byte arrives within 50 ms, OnTimeoutByteReceptionOccured discards the partial
        /// frame.
        /// </summary>
        private const UInt16 m_cwTimeoutByteReception = 50; //timeout for reception of one byte - 500ms is not acceptable as global timeout, because absolute timout for parity error receptions accumulates
        /// <summary>
        /// Due time of the protocol entity timer in ms. It is started before the request is
        /// encoded, so these 5 s cover writing the frame plus the wait for its confirmation, and
        /// each indication received meanwhile restarts it from zero.
        /// </summary>
        private const UInt16 m_cwTimeoutProtocolEntity = 5000; //timeout for confirmation telegram
        /// <summary>
        /// Lock time in ms applied by TelegramLimitationStart after ReadObjectValue and
        /// WriteObjectValue; a further read or write inside this window spins until the limitation
        /// timer sets the ready flag again.
        /// </summary>
        private const UInt16 m_cwTelegramLimiationLockTime = 50; //timeout for telegrams limitation [ms], which will be triggered by indication telegrams received and by read/write telegrams sent
        /// <summary>
        /// Due time of the one-shot indication trigger. The callback rearms it in its finally
        /// block, so ticks are about 50 ms apart plus the callback's own runtime, and at most one
        /// queued object update is delivered per tick, roughly 20 per second.
        /// </summary>
        private const UInt32 m_cdwProcessObjectIndicationTriggerInterval = 50; //in milliseconds
        /// <summary>
        /// Combined with the base directory in the constructor to form the log path.
        /// </summary>
        private const string m_cstrFileNameLogFile = "LogFile.txt";
        /// <summary>
        /// abProcessProtocolEntity writes confirmation waits longer than 100 ms to the log as
        /// Status entries.
        /// </summary>
        private readonly TimeSpan m_cstConfirmationTimeThreshold = new TimeSpan(0, 0, 0, 0, 100);
        /// <summary>
        /// OnObjectUpdated subscribers that take longer than 10 ms in total are logged as Status
        /// entries together with the measured time.
        /// </summary>
        private readonly TimeSpan m_cstObjectUpdatedTimeThreshold = new TimeSpan(0, 0, 0, 0, 10);
        #endregion
        #region Variables
        /// <summary>Delegate for OnObjectUpdated event.</summary>
        public delegate void ObjectUpdatedEventHandler(byte bObjectNumber, byte[] abObjectValue);
        /// <summary>
        /// Backing fields for the public events. The add and remove accessors below are their only
        /// writers, and each private raise method checks the field for null before invoking it.
        /// </summary>
        private event ObjectUpdatedEventHandler m_evObjectUpdated;
        /// <summary>Delegate for OnLearnModeChanged event.</summary>
        public delegate void LearnModeChangedEventHandler(bool boLearnModeOn);
        private event LearnModeChangedEventHandler m_evLearnModeChanged;
        /// <summary>Delegate for OnResetIndication event.</summary>
        public delegate void ResetIndicationEventHandler();
        private event ResetIndicationEventHandler m_evResetIndication;
        /// <summary>Delegate for OnExceptionOccured event.</summary>
        public delegate void ExceptionOccuredEventHandler(Exception clException);
        /// <summary>
        /// Observers of this event receive failures from the serial receive thread and the timer
        /// callbacks, which have no caller to throw to, so these errors are handed to observers
        /// here instead.
        /// </summary>
        private event ExceptionOccuredEventHandler m_ExceptionOccured;
        //middleware heart beat observer
        private event HeartBeatDelegate m_evHeartBeat;
        /// <summary>
        /// Tick count of the previous indication trigger tick. It starts at 0, so the first heart
        /// beat reports the raw Environment.TickCount rather than a real interval.
        /// </summary>
        private Int32 m_sdwLastHeartBeat = 0;
        
        //byte reception timeout for serial port elements
        private TimerCallback m_clTimeoutByteReceptionCallback;
        /// <summary>
        /// Created disarmed in the constructor. Only the Change calls in TimeoutByteReceptionStart
        /// and TimeoutByteReceptionStop arm or disarm it, and it never repeats because the period
        /// passed is always Timeout.Infinite.
        /// </summary>
        private Timer m_clTimeoutByteReception;

        //protocol entity timeout for protocoll entity elements
        private TimerCallback m_clTimeoutProtocolEntityCallback;
        /// <summary>
        /// One-shot timer that guards a pending request. Its callback turns a Processing protocol
        /// entity into Timeout, which ends the wait loops in TelegramTransmit and
        /// abProcessProtocolEntity.
        /// </summary>
        private Timer m_clTimeoutProtocolEntity;

        //telegram limitation
        private TimerCallback m_clTelegramLimitationCallback;
        /// <summary>
        /// Drives the send limitation for object reads and writes; it is called with the same due
        /// time and period arguments as the Timer fields.
        /// </summary>
        private UserTimer m_clTelegramLimitation;
        /// <summary>
        /// True while a read or write may be sent. TelegramLimitationStart clears it, and
        /// TelegramLimitationStop sets it again, also from the limitation timer callback. It starts
        /// true, so the first read or write after construction does not wait.
        /// </summary>
        private Boolean m_boTelegramLimitationReadyToSend;

        //object indications event trigger
        private TimerCallback m_clProcessObjectIndicationTriggerCallback;
        private Timer m_clProcessObjectIndicationTriggerTimer; //time to automatically process device objects indications - used for time controlled event trigger
        /// <summary>
        /// Filled by TelegramDecode on the serial receive thread and drained by
        /// OnProcessObjectIndicationTrigger on a timer thread, so OnObjectUpdated subscribers never
        /// run on the serial thread.
        /// </summary>
        private QueueThreadSafe<ObjectIndication> m_clObjectIndicationQueue; //queue to store not yet processed device objects indications

        /// <summary>
        /// Index in the raw receive frame where the next byte is stored. It must be 0 whenever a
        /// new header byte arrives, or the handler throws. It is reset to 0 after each completed,
        /// timed-out or failed frame.
        /// </summary>
        private Byte m_bCurrentReceiveFramePosition; //position of current received byte in raw receive frame

        /// <summary>
        /// Single request and confirmation slot shared by the calling thread, the serial receive
        /// thread and the timeout timer. The caller sets Processing, and the other two end it with
        /// ConfirmationValid, ConfirmationInvalid or Timeout.
        /// </summary>
        private ProtocolEntity m_clProtocolEntity;

        /// <summary>
        /// Raw buffers hold the header byte followed by the service octet and the data, exactly as
        /// on the wire. One serves reception and one transmission, each with its own status.
        /// </summary>
        private TelegramRaw m_clTelegramRawReceive;
        private TelegramRaw m_clTelegramRawTransmit;

        /// <summary>
        /// For reception, bDataLength counts only the data bytes after the service octet. For
        /// transmission, callers set it to include the service octet, because TelegramEncode writes
        /// it straight into the header length field.
        /// </summary>
        private Telegram m_clTelegramReceive;
        private Telegram m_clTelegramTransmit;

        private String m_strSerialPortName;
        private Int32 m_sdwBaudRate;
        /// <summary>
        /// Each instance owns its own port; disposing an instance closes only its port.
        /// </summary>
        private SerialPort m_clSerialPort;

        /// <summary>
        /// Held for the whole duration of each command, including the wait for its confirmation, so
        /// only one protocol entity can be in flight. Nested calls, such as clGetPhysicalAddress
        /// calling abReadMemory, take it again on the same thread, which C# lock allows.
        /// </summary>
        private object m_clAccessLock; //for processing operations

        private String m_strDirectoryBase;
        /// <summary>
        /// Written from the calling thread, the serial receive thread and the timer threads alike.
        /// </summary>
        private FileLoggerTxt m_clLogFile;
        #endregion //Variables


        #region Middleware heart beat observer
        /// <summary>
        /// Raised on each indication trigger tick with the milliseconds elapsed since the previous
        /// tick, as computed from m_sdwLastHeartBeat.
        /// </summary>
        public event HeartBeatDelegate HeartBeat
        {
            // MethodImplOptions.Synchronized on an instance accessor locks on this instance, so
            // subscription changes are serialized with the other event accessors of the class.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_evHeartBeat += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_evHeartBeat -= value; }
        }
        #endregion //middleware heart beat observer


        #region Constructors and Destructor methods
        /// <summary>
        /// Implicit constructor.
        /// </summary>
        /// <param name="strSerialPortName">name of serial port</param>
        /// <param name="sdwBaudRate">baud rate</param>
        /// <param name="strDirectoryBase">base directory, that must have write permissions</param>
        /// <param name="enLogLevel">log level</param>
        public BcuInterface(String strSerialPortName, Int32 sdwBaudRate, String strDirectoryBase, LogLevel enLogLevel)
        {
            // Any failure, such as a base directory that cannot be created or a logger that cannot
            // be opened, is wrapped in BcuInterfaceException. The serial port is not created here;
            // it stays null until Open.
            try
            {
                if (!Directory.Exists(strDirectoryBase))
                {
                    Directory.CreateDirectory(strDirectoryBase);
                }
                m_strDirectoryBase = strDirectoryBase;
                m_clTimeoutByteReceptionCallback = new TimerCallback(OnTimeoutByteReceptionOccured);
                // Both timeout timers start disarmed, with due time and period Infinite, and only
                // their Start methods arm them.
                m_clTimeoutByteReception = new Timer(m_clTimeoutByteReceptionCallback, null, Timeout.Infinite, Timeout.Infinite);
                m_clTimeoutProtocolEntityCallback = new TimerCallback(OnTimeoutProtocolEntityOccured);
                m_clTimeoutProtocolEntity = new Timer(m_clTimeoutProtocolEntityCallback, null, Timeout.Infinite, Timeout.Infinite);
                m_clTelegramLimitationCallback = new TimerCallback(OnTelegramLimitationExpired);
                // The limitation timer also starts disarmed, and the ready flag is set so that
                // sending is allowed immediately.
                m_clTelegramLimitation = new UserTimer(m_clTelegramLimitationCallback, null, Timeout.Infinite, Timeout.Infinite);
                m_boTelegramLimitationReadyToSend = true;
                m_clObjectIndicationQueue = new QueueThreadSafe<ObjectIndication>();
                m_clProcessObjectIndicationTriggerCallback = new TimerCallback(OnProcessObjectIndicationTrigger);
                // Unlike the other timers, the indication trigger starts right away with a 50 ms
                // due time, so heart beats and queue processing run even before Open is called.
                m_clProcessObjectIndicationTriggerTimer = new Timer(m_clProcessObjectIndicationTriggerCallback, null, m_cdwProcessObjectIndicationTriggerInterval, Timeout.Infinite);
                m_bCurrentReceiveFramePosition = 0;
                m_clProtocolEntity = new ProtocolEntity();
                m_clAccessLock = new object();
                m_clTelegramRawReceive = new TelegramRaw();
                m_clTelegramRawTransmit = new TelegramRaw();
                m_clTelegramReceive = new Telegram();
                m_clTelegramTransmit = new Telegram();
                m_strSerialPortName = strSerialPortName;
                m_sdwBaudRate = sdwBaudRate;
                m_clSerialPort = null;
                // The log file lives in the base directory; the separator line marks where this
                // instance's entries begin.
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
                m_clLogFile.WriteLine("-------------------------------------------------", LogCategory.Debug);
            }
            catch (Exception Ex)
            {
                String strMessage = "Creating BCU interface failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        #endregion //Constructors and Destructor methods


        #region Events
        #region OnExceptionOccured
        /// <summary>
        /// Adds or removes an observer for OnExceptionOccured events raised by this instance of BcuInterface.
        /// </summary>
        public event ExceptionOccuredEventHandler OnExceptionOccured
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_ExceptionOccured += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_ExceptionOccured -= value; }
        }
        /// <summary>
        /// Called to raise an OnExceptionOccured event on all observers which have been subscribed for.
        /// </summary>
        /// <param name="clException">the occured exception</param>
        private void ExceptionOccured(Exception clException)
        {
            // Observers run synchronously on whichever thread reported the error, either the
            // serial receive thread or a timer thread. With no subscriber, the exception is
            // discarded.
            if (m_ExceptionOccured != null)
            {
                //Notify all observers.
                m_ExceptionOccured(clException);
            }
        }
        #endregion //OnExceptionOccured

        #region OnObjectUpdated
        /// <summary>
        /// Adds or removes an observer for OnObjectUpdated events raised by this instance of BcuInterface.
        /// </summary>
        public event ObjectUpdatedEventHandler OnObjectUpdated
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_evObjectUpdated += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_evObjectUpdated -= value; }
        }
        /// <summary>
        /// Called to raise an OnObjectUpdated event on all observers which have been subscribed for.
        /// KnxAl_Object_Value specifies the object value.
        /// </summary>
        /// <param name="bObjectNumber">indicated object number</param>
        /// <param name="abObjectValue">updated object value</param>
        private void ObjectUpdated(Byte bObjectNumber, Byte[] abObjectValue)
        {
            // Runs on the indication trigger's timer thread. The value is logged whether or not
            // anyone subscribed.
            m_clLogFile.WriteLine(this.ToString() + ".ObjectUpdated(); object number: " + bObjectNumber + "; object value: " + TypeConversion.strByteArrayToString(abObjectValue), LogCategory.Debug);
            if (m_evObjectUpdated != null)
            {
                //measurement - start
                UInt32 dwTimeStart = (UInt32)Environment.TickCount;
                //Notify all observers.
                m_evObjectUpdated(bObjectNumber, abObjectValue);
                //measurement - end
                UInt32 dwTimeEnd = (UInt32)Environment.TickCount;
                // Environment.TickCount is in milliseconds and TimeSpan ticks are 100 ns, hence
                // the factor 10000. The subtraction is done on UInt32, so a wrap of TickCount
                // still gives the right interval: start 0xFFFFFFF0 and end 0x10 give 32 ms.
                TimeSpan clTimeProcessing = new TimeSpan((dwTimeEnd - dwTimeStart) * 10000);
                // The time of all subscribers is measured together. When it is above 10 ms, it is
                // logged at Status level so that slow handlers show up in the log.
                if (clTimeProcessing > m_cstObjectUpdatedTimeThreshold)
                {
                    m_clLogFile.WriteLine(this.ToString()+ ".ObjectUpdated(); object number: " + bObjectNumber + "; object value: " + TypeConversion.strByteArrayToString(abObjectValue) + "; processing time: " + clTimeProcessing.Minutes + " minute(s) " + clTimeProcessing.Seconds + " second(s) " + clTimeProcessing.Milliseconds + " millisecond(s)", LogCategory.Status);
                }
            }
        }
        #endregion //OnObjectUpdated
        #region OnLearnModeChanged
        /// <summary>
        /// Adds or removes an observer for OnLearnModeChanged events raised by this instance of BcuInterface.
        /// </summary>
        public event LearnModeChangedEventHandler OnLearnModeChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_evLearnModeChanged += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_evLearnModeChanged -= value; }
        }
        /// <summary>
        /// Called to raise an OnLearnModeChanged event on all observers which have been subscribed for.
        /// </summary>
        /// <param name="boLearnModeOn">indicated learn mode</param>
        private void LearnModeChanged(Boolean boLearnModeOn)
        {
            // Called synchronously from TelegramDecode on the serial receive thread, so observers
            // hold up the handling of further received bytes until they return.
            m_clLogFile.WriteLine(this.ToString() + ".LearnModeChanged(); learn mode on: " + boLearnModeOn, LogCategory.Debug);
            if (m_evLearnModeChanged != null)
            {
                //Notify all observers.
                m_evLearnModeChanged(boLearnModeOn);
            }
        }
        #endregion //OnLearnModeChanged
        #region OnResetIndication
        /// <summary>
        /// Adds or removes an observer for OnResetIndication events raised by this instance of BcuInterface.
        /// </summary>
        public event ResetIndicationEventHandler OnResetIndication
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_evResetIndication += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_evResetIndication -= value; }
        }
        /// <summary>
        /// Called to raise an OnResetIndication event on all observers which have been subscribed for.
        /// </summary>
        private void ResetIndication()
        {
            // Raised from boResetIndicationReceive on the serial receive thread when the single
            // byte 0xA0 arrives. Neither the protocol entity nor any pending request is touched.
            m_clLogFile.WriteLine(this.ToString() + ".ResetIndication()", LogCategory.Debug);
            if (m_evResetIndication != null)
            {
                //Notify all observers.
                m_evResetIndication();
            }
        }
        #endregion //OnResetIndication
        #region ErrorReportIndication
        /// <summary>
        /// Turns an error report indication into a log entry and an exception event. The first
        /// switch picks the message text for the code, the second appends the error data in the
        /// format that fits the code, and the third chooses the exception type. Known codes are
        /// reported through OnExceptionOccured without interrupting reception. An unknown code is
        /// thrown, wrapped by the catch below, and passed up through TelegramDecode to the
        /// DataReceived handler, which also reports it through OnExceptionOccured.
        /// </summary>
        private void ErrorReportIndication(Byte bErrorCode, Byte[] abErrorData)
        {
            try
            {
                String strMessage = "Error occured on remote BCU. ";
                // bErrorCode is cast without validation. Codes outside the enumeration fall to the
                // default branch, which prints the raw value; for example, 0x7F gives "Invalid
                // error code: 0x7F".
                switch ((ErrorReportCodes)bErrorCode)
                {
                    case ErrorReportCodes.ServiceInvalid: strMessage += "Invalid service: "; break;
                    case ErrorReportCodes.FrameLengthInvalid: strMessage += "Decoded frame length does not match to the actual received frame length."; break;
                    case ErrorReportCodes.FrameLengthIncompatible: strMessage += "Frame length does not match to service."; break;
                    case ErrorReportCodes.FrameHeaderInvalid: strMessage += "Invalid frame header."; break;
                    case ErrorReportCodes.ByteReceptionTimeout: strMessage += "Byte reception timeout."; break;
                    case ErrorReportCodes.RxBufRawOverflow: strMessage += "Reception raw buffer overflow."; break;
                    case ErrorReportCodes.TxBufRawOverflow: strMessage += "Transmission raw buffer overflow."; break;
                    case ErrorReportCodes.RxBufOverflow: strMessage += "Reception buffer overflow."; break;
                    case ErrorReportCodes.TxBufOverflow: strMessage += "Transmission buffer overflow."; break;
                    case ErrorReportCodes.UsartFrame: strMessage += "USART frame error."; break;
                    case ErrorReportCodes.UsartParity: strMessage += "USART parity error."; break;
                    case ErrorReportCodes.UsartOverflow: strMessage += "USART overflow."; break;
                    case ErrorReportCodes.UsartBreak: strMessage += "USART overflow."; break;
                    case ErrorReportCodes.ArrayIndexOverflow: strMessage += "Array index out of range."; break;
                    case ErrorReportCodes.ResetBufOverflow: strMessage += "Reset buffer overflow."; break;
                    case ErrorReportCodes.ErrorReportBufOverflow: strMessage += "Error report buffer overflow."; break;
                    case ErrorReportCodes.LearnModeChangedBufOverflow: strMessage += "Learn mode changed buffer overflow."; break;
                    case ErrorReportCodes.ObjectUpdatedBufOverflow: strMessage += "Object updated buffer overflow."; break;
                    case ErrorReportCodes.ConfirmationDataOverflow: strMessage += "Overflow of confirmation telegram data length: "; break;
                    case ErrorReportCodes.ReadMemoryOverflow: strMessage += "Overflow of number of bytes to read: "; break;
                    case ErrorReportCodes.ObjectSizeMismatch: strMessage += "Object size does not match to the frame length; object number: "; break;
                    case ErrorReportCodes.TableInvalid: strMessage += "Invalid table requested: "; break;
                    case ErrorReportCodes.KnxAlGetValue: strMessage += "KnxAl_GetValue() failed; object number: "; break;
                    case ErrorReportCodes.KnxAlGetCoBufferLength: strMessage += "KnxAl_GetCoBufferLength() failed; object number: "; break;
                    case ErrorReportCodes.KnxAlGetRamFlags: strMessage += "KnxAl_GetRamFlags() failed; object number: "; break;
                    case ErrorReportCodes.ObjectTransmissionOverflow: strMessage += "Object transmission overflow. Not ready for new transmission; object number: "; break;
                    case ErrorReportCodes.KnxAlRequestValueRead: strMessage += "KnxAl_RequestValueRead() failed; object number: "; break;
                    case ErrorReportCodes.KnxAlSetValue: strMessage += "KnxAl_SetValue() failed; object number: "; break;
                    case ErrorReportCodes.KnxAlRequestValueWrite: strMessage += "Write object value failed. Transmission flag not set! Object number: "; break;
                    case ErrorReportCodes.KnxMemGetCoValueType: strMessage += "KnxMem_GetCoValueType() failed; object number: "; break;
                    case ErrorReportCodes.ApplicationIdInvalid: strMessage += "Invalid application ID."; break;
                    case ErrorReportCodes.BusPowerFailure: strMessage += "Bus power failure detected."; break;
                    case ErrorReportCodes.ApplicationNotRunning: strMessage += "User application is not running. It was stopped or could not be loaded."; break;
                    default: strMessage += "Invalid error code: 0x" + bErrorCode.ToString("X2"); break;
                }
                // Data bytes are appended only when the device sent some; an empty array leaves
                // the message as it is.
                if (abErrorData.Length > 0)
                {
                    switch ((ErrorReportCodes)bErrorCode)
                    {
                        case ErrorReportCodes.ServiceInvalid:
                        case ErrorReportCodes.TableInvalid:
                            // Service and table identifiers are printed in hex with a 0x prefix,
                            // completing the messages above that end in a colon.
                            strMessage += TypeConversion.strByteArrayToString(abErrorData, "X2", "0x", " "); break;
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
                            // Object numbers and byte counts are printed in decimal, without
                            // prefix and separated by spaces.
                            strMessage += TypeConversion.strByteArrayToString(abErrorData, "D", "", " "); break;
                        // Unknown codes keep all their data, printed in hex after a "; data:"
                        // label.
                        default: strMessage += "; data: " + TypeConversion.strByteArrayToString(abErrorData, "X2", "0x", " "); break;
                    }
                }
                m_clLogFile.WriteLine(this.ToString() + ".ErrorReportIndication(); " + strMessage, LogCategory.Error);
                //instantiates new exception and raises OnExceptionOccured event, unknown error codes are thrown
                switch ((ErrorReportCodes)bErrorCode)
                {
                    // Observers can tell these three conditions apart by exception type; all other
                    // known codes share BcuInterfaceErrorReportException.
                    case ErrorReportCodes.ApplicationIdInvalid: ExceptionOccured(new BcuInterfaceErrorReportApplicationIdInvalidException(strMessage)); break;
                    case ErrorReportCodes.BusPowerFailure: ExceptionOccured(new BcuInterfaceErrorReportBusPowerFailureException(strMessage)); break;
                    case ErrorReportCodes.ApplicationNotRunning: ExceptionOccured(new BcuInterfaceErrorReportApplicationNotRunningException(strMessage)); break;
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
                        ExceptionOccured(new BcuInterfaceErrorReportException(strMessage)); break;
                    // Thrown rather than raised: the catch below wraps it, and it propagates to
                    // the caller of ErrorReportIndication.
                    default: throw new BcuInterfaceException(strMessage);
                }
            }
            catch (Exception Ex)
            {
                // Every failure leaves this method as a BcuInterfaceException, including the throw
                // for unknown codes and any exception from an OnExceptionOccured observer.
                String strMessage = "ErrorReportIndication() failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        #endregion //ErrorReportIndication
        #endregion //Events

        #region Private Methods
        #region TimeoutByteReception
        /// <summary>
        /// Arms the byte reception timer once for 50 ms; calling it again before expiry restarts
        /// the countdown.
        /// </summary>
        private void TimeoutByteReceptionStart()
        {
            try
            {
                m_clTimeoutByteReception.Change(m_cwTimeoutByteReception, Timeout.Infinite);
            }
            catch (Exception Ex)
            {
                String strMessage = "Starting byte reception timeout failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Disarms the byte timer. It is called at the start of each Chars event, so bytes that
        /// arrive in time cancel a pending expiry.
        /// </summary>
        private void TimeoutByteReceptionStop()
        {
            try
            {
                m_clTimeoutByteReception.Change(Timeout.Infinite, Timeout.Infinite);
            }
            catch (Exception Ex)
            {
                String strMessage = "Stopping byte reception timeout failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Runs on a timer thread when a frame stays incomplete for 50 ms. The partial frame is
        /// abandoned so that the next byte is treated as a new header, and the loss is reported as
        /// an exception event. A command waiting for a confirmation in that frame is not released
        /// here; it ends through the 5 s protocol entity timeout.
        /// </summary>
        private void OnTimeoutByteReceptionOccured(Object clDummyObject)
        {
            m_clLogFile.WriteLine(this.ToString() + ".OnTimeoutByteReceptionOccured()", LogCategory.Error);
            //release raw receive frame
            m_bCurrentReceiveFramePosition = 0;
            // Without Idle, the next byte would be stored at position 0 but checked against the
            // old frame length instead of being decoded as a header.
            m_clTelegramRawReceive.enStatus = StatusTelegram.Idle;
            ExceptionOccured(new BcuInterfaceException("Byte reception timeout occured."));
        }
        #endregion //TimeoutByteReception

        #region TimeoutProtocolEntity
        /// <summary>
        /// Arms the 5 s confirmation timeout, or restarts it if it is already armed. It refuses
        /// unless the protocol entity is Processing, so the timeout is only armed while a request
        /// is pending.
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
            catch (Exception Ex)
            {
                String strMessage = "Starting protocol entity timeout failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Disarms the confirmation timeout. It throws if the entity is not Processing, which makes
        /// TelegramDecode reject a confirmation that arrives with no request waiting or after the
        /// timeout.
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
            catch (Exception Ex)
            {
                String strMessage = "Stopping protocol entity timeout failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Runs on a timer thread after 5 s without a confirmation. Switching Processing to Timeout
        /// is the only signal the waiting caller gets: its loop in abProcessProtocolEntity ends and
        /// it throws BcuInterfaceTimeoutProtocolEntityException. If the entity has already left
        /// Processing, the throw below is reported as an exception event instead.
        /// </summary>
        private void OnTimeoutProtocolEntityOccured(Object clDummyObject)
        {
            try
            {
                //timeout occured - no confirmation telegram has been received, notify blocked thread, which is waiting for confirmation
                m_clLogFile.WriteLine(this.ToString() + ".OnTimeoutProtocolEntityOccured()", LogCategory.Error);
                if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Processing)
                {
                    m_clProtocolEntity.enStatus = StatusProtocolEntity.Timeout;
                }
                else
                {
                    throw new BcuInterfaceException("Protocol entity is not processing. The protocol entity was not opened correctly or closed too early.");
                }
            }
            catch (Exception Ex)
            {
                String strMessage = "OnTimeoutProtocolEntityOccured() failed.";
                // There is no caller to rethrow to from a timer thread, so the failure becomes an
                // OnExceptionOccured event.
                ExceptionOccured(new BcuInterfaceException(strMessage, Ex));
            }
        }
        #endregion //TimeoutProtocolEntity

        #region TelegramLimitation
        /// <summary>
        /// Blocks further object reads and writes for 50 ms. Stopping first disarms any running
        /// countdown before the flag is cleared and the new 50 ms begin.
        /// </summary>
        private void TelegramLimitationStart()
        {
            try
            {
                TelegramLimitationStop();
                m_boTelegramLimitationReadyToSend = false;
                // The 50 ms count from the moment the confirmation arrived, because callers run
                // this only after abProcessProtocolEntity has returned.
                m_clTelegramLimitation.boChange(m_cwTelegramLimiationLockTime, Timeout.Infinite);
            }
            catch (Exception Ex)
            {
                String strMessage = "Starting telegram limitation failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Disarms the limitation timer and allows the next read or write. The timer callback also
        /// runs this method.
        /// </summary>
        private void TelegramLimitationStop()
        {
            try
            {
                m_clTelegramLimitation.boChange(Timeout.Infinite, Timeout.Infinite);
                m_boTelegramLimitationReadyToSend = true;
            }
            catch (Exception Ex)
            {
                String strMessage = "Stopping telegram limitation failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Runs on a timer thread 50 ms after TelegramLimitationStart. Setting the flag ends the
        /// wait loops in ReadObjectValue and WriteObjectValue.
        /// </summary>
        private void OnTelegramLimitationExpired(Object clDummyObject)
        {
            try
            {
                TelegramLimitationStop();
            }
            catch (Exception Ex)
            {
                String strMessage = "OnTelegramLimitationExpired() failed.";
                ExceptionOccured(new BcuInterfaceException(strMessage, Ex));
            }
        }
        /// <summary>
        /// Plain read of the flag for the wait loops. It is written from the limitation timer
        /// thread and read from the calling thread that holds m_clAccessLock.
        /// </summary>
        private Boolean boTelegramLimitationReadyToSend()
        {
            try
            {
                return m_boTelegramLimitationReadyToSend;
            }
            catch (Exception Ex)
            {
                String strMessage = "Evaluating telegram limitation clearance failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }

        #endregion //TelegramLimitation

        #region ObjectIndications
        /// <summary>
        /// Runs on a timer thread about every 50 ms. It first reports the heart beat, then hands at
        /// most one queued object update to subscribers, so a burst of N updates takes about N
        /// times 50 ms to deliver; for example, 10 updates take about half a second.
        /// </summary>
        private void OnProcessObjectIndicationTrigger(Object clDummyObject)
        {
            try
            {
                //middleware heart beat observer
                Int32 sdwActTickCount = Environment.TickCount;
                // In C#'s default unchecked context, Int32 subtraction still gives the correct
                // interval when TickCount wraps from Int32.MaxValue to negative values.
                Int32 sdwDifference = sdwActTickCount - m_sdwLastHeartBeat;
                if (m_evHeartBeat != null)
                {
                    // Heart beat observers run on this timer thread before the queue is processed,
                    // so a slow heart beat handler also delays object updates.
                    m_evHeartBeat(sdwDifference);
                }
                m_sdwLastHeartBeat = sdwActTickCount;


                //process object indication
                if (m_clObjectIndicationQueue.Count > 0)
                {
                    // Count and Dequeue are separate calls. Only this callback dequeues, and the
                    // one-shot rearming keeps two callbacks from overlapping, so an item seen by
                    // Count is still there.
                    ObjectIndication clObjectIndication = m_clObjectIndicationQueue.Dequeue();
                    // An exception from a subscriber is caught below and reported. The item has
                    // already been removed, so that update is not delivered again.
                    ObjectUpdated(clObjectIndication.bObjectNumber, clObjectIndication.abObjectValue);
                }
            }
            catch (Exception Ex)
            {
                String strMessage = "OnProcessObjectIndicationTrigger() failed.";
                ExceptionOccured(new BcuInterfaceException(strMessage, Ex));
            }
            finally
            {
                // Rearming in finally keeps the trigger, and with it the heart beat, running even
                // when a subscriber throws. Because the timer is one-shot, a slow subscriber
                // delays the next tick instead of causing overlapping callbacks.
                m_clProcessObjectIndicationTriggerTimer.Change(m_cdwProcessObjectIndicationTriggerInterval, Timeout.Infinite);
            }
        }
        #endregion //ObjectIndications

        #region SerialPort events
        /// <summary>
        /// Assembles raw frames byte by byte on the SerialPort's event thread. The first byte of a
        /// frame is decoded as a header to learn the frame length. When the last byte arrives, the
        /// frame is checked for a reset indication; otherwise it is converted into
        /// m_clTelegramReceive and dispatched by TelegramDecode. Bytes of several frames can arrive
        /// in one call, and one frame can span several calls, with the byte timeout guarding the
        /// gaps between calls.
        /// </summary>
        private void m_clSerialPort_DataReceived(Object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Events of type SerialData.Eof are ignored; only Chars events are read as frame
                // bytes.
                if (e.EventType == SerialData.Chars)
                {
                    //read chars from serial port
                    TimeoutByteReceptionStop();
                    // The count is taken once; bytes that arrive while the loop runs are left in
                    // the port's buffer for a later event.
                    Int32 sdwNumberBytesRead = m_clSerialPort.BytesToRead;
                    for (UInt32 dwBytecount = 0; dwBytecount < sdwNumberBytesRead; dwBytecount++)
                    {
                        // The byte is stored before the status checks, so once the position has
                        // been reset, a header byte lands at index 0 of the raw frame.
                        m_clTelegramRawReceive.abFrame[m_bCurrentReceiveFramePosition] = (Byte)m_clSerialPort.ReadByte();

                        //check if this seems to be a header byte
                        if (m_clTelegramRawReceive.enStatus != StatusTelegram.Processing)
                        {
                            if (m_clTelegramRawReceive.enStatus != StatusTelegram.Idle)
                            {
                                throw new BcuInterfaceException("Raw receive telegram is not idle. The last raw receive telegram was not closed correctly.");
                            }
                            
                            // Together these checks let a new frame start only from a clean state:
                            // status Idle and position 0.
                            if (m_bCurrentReceiveFramePosition != 0)
                            {
                                throw new BcuInterfaceException("Raw receive buffer index was not reset correctly. Value: " + m_bCurrentReceiveFramePosition);
                            }
                            // The header's length field counts the service and data octets, so one
                            // is added for the header itself. Header 0x24, with length 4, gives a
                            // raw frame of 5 bytes; header 0xA0, with length 0, gives a 1-byte
                            // frame that is complete at once. A header with a wrong tag or parity
                            // throws, and the catch discards the frame.
                            m_clTelegramRawReceive.bFrameLength = (Byte)(bFrameHeaderDecode(m_clTelegramRawReceive.abFrame[m_bCurrentReceiveFramePosition])+1); //add header byte to frame length
                            m_clTelegramRawReceive.enStatus = StatusTelegram.Processing;
                        }
                        //process raw frame
                        if (m_clTelegramRawReceive.enStatus == StatusTelegram.Processing)
                        {
                            // The frame is complete once its last index, bFrameLength - 1, has
                            // been written; for a 5-byte frame this is position 4.
                            if (m_bCurrentReceiveFramePosition == (m_clTelegramRawReceive.bFrameLength - 1))
                            {
                                m_clTelegramRawReceive.enStatus = StatusTelegram.Ready;
                                // The byte 0xA0 alone is a reset indication and has no service
                                // octet, so it skips decoding. Every other frame goes through
                                // TelegramReceive, which also returns the raw frame to Idle.
                                if(!boResetIndicationReceive())
                                {
                                    TelegramReceive();
                                    TelegramDecode();
                                }
                                // Reset after each completed frame, so that a following byte in
                                // the same batch starts a new frame at position 0.
                                m_bCurrentReceiveFramePosition = 0;
                            }
                            else
                            {
                                m_bCurrentReceiveFramePosition++;
                            }
                        }
                        else
                        {
                            throw new BcuInterfaceException("Raw receive telegram is not processing. The raw receive telegram was not opened correctly before.");
                        }
                    }
                    //restart byte reception timeout, if telegram is still not finished
                    if (m_clTelegramRawReceive.enStatus == StatusTelegram.Processing)
                    {
                        // Only a frame left unfinished at the end of the batch arms the 50 ms byte
                        // timeout; a batch that ends on a frame boundary leaves it off.
                        TimeoutByteReceptionStart();
                    }
                }
            }
            catch (Exception Ex)
            {
                //release raw receive frame
                TimeoutByteReceptionStop();
                // Any failure drops the current frame and stops reading this batch, and the next
                // byte is taken as a new header. This covers a bad header, a decode error, or an
                // exception from an observer of OnLearnModeChanged, OnResetIndication or
                // OnExceptionOccured.
                m_bCurrentReceiveFramePosition = 0;
                m_clTelegramRawReceive.enStatus = StatusTelegram.Idle;
                String strMessage = "Receiving data from serial port failed.";
                // A SerialPort event handler has no caller to receive the exception, so it is
                // reported as an event.
                ExceptionOccured(new BcuInterfaceException(strMessage, Ex));
            }
        }

        /// <summary>
        /// Every SerialError type, known or not, ends up as one OnExceptionOccured event; the
        /// switch only chooses the inner message. The receive state is not reset here.
        /// </summary>
        private void m_clSerialPort_ErrorReceived(Object sender, SerialErrorReceivedEventArgs clError)
        {
            try
            {
                switch (clError.EventType)
                {
                    case SerialError.Frame: throw new BcuInterfaceException("Frame error detected.");
                    case SerialError.Overrun: throw new BcuInterfaceException("Character buffer overrun. The next character is lost.");
                    case SerialError.RXOver: throw new BcuInterfaceException("Input buffer overflow or character received after the EOF.");
                    case SerialError.RXParity: throw new BcuInterfaceException("Parity mask error.");
                    case SerialError.TXFull: throw new BcuInterfaceException("Output buffer overflow.");
                    default: throw new BcuInterfaceException("Unknown error: " + clError.EventType);
                }
            }
            catch (Exception Ex)
            {
                String strMessage = "Serial port low lovel error occured.";
                ExceptionOccured(new BcuInterfaceException(strMessage, Ex));
            }
        }
        #endregion //SerialPort events

        #region Low level
        #region FrameHeader
        //General description of frame header byte
        //---------------------------------------------------------------------
        //| Bit 7     | Bit 6 - Bit 5         | Bit 4 - Bit 0
        //| Parity    | Tag, fix value 01     | Length of frame
        //---------------------------------------------------------------------
        //Coding of fields:
        //--------------------
        //| Field   | Value
        //|----------
        //| Length  | Length of data frame in bytes, including service octet
        //--------------------
        //| Parity  | Parity check, all bits in header have to add up to an even value
        //--------------------
        //Frame length may be a max. of 31 bytes
        private Byte bFrameHeaderDecode(Byte bFrameHeader)
        {
            // Validates a received header byte and returns its length field. For 0xA3, bits 6 and
            // 5 are 01, the length is 3, and its four set bits give even parity, so 3 is returned.
            // 0x23 would fail the parity check because it has three set bits.
            try
            {
                Byte bFrameLength = (Byte)(bFrameHeader & 0x1F);
                // Masking with 0x60 keeps bits 6 and 5; only the pattern 01, which is 0x20, is
                // accepted.
                if ((Byte)(bFrameHeader & 0x60) != 0x20)
                {
                    throw new BcuInterfaceException("Invalid frame header tag.");
                }

                //check parity
                Byte bParity = 0;
                // All eight bits are counted, including the parity bit; the header is valid only
                // when the count is even.
                for (Byte bBit = 0; bBit < 8; bBit++)
                {
                    if ((bFrameHeader & 0x01) == 1U)
                    {
                        bParity++;
                    }
                    bFrameHeader >>= 1;
                }
                if ((bParity & 0x01) == 1U)
                {
                    throw new BcuInterfaceException("Invalid frame header parity.");
                }
                return bFrameLength;
            }
            catch (Exception Ex)
            {
                String strMessage = "Decoding frame header failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }

        /// <summary>
        /// Builds a header for a frame whose service-plus-data length is bTelegramLength, setting
        /// bit 7 so that the header has an even number of set bits. Length 4 gives 0x24, length 3
        /// gives 0xA3, and length 0 gives 0xA0, the single byte sent by ResetBcu.
        /// </summary>
        private Byte bFrameHeaderEncode(Byte bTelegramLength)
        {
            try
            {
                //set frame length and tag field
                if (bTelegramLength > 0x1F)
                {
                    throw new BcuInterfaceException("Overflow of telegram length: " + bTelegramLength + "; Max. allowed: " + ((Enum)FrameHeader.LengthMask).ToString("D"));
                }
                Byte bFrameHeader = (Byte)((bTelegramLength & 0x1F) | 0x20);
                //calculate parity
                Byte bCounter = bFrameHeader;
                Byte bParity = 0;
                // Seven bits are counted because bit 7 is still clear; the parity bit is then set
                // when this count is odd.
                for (Byte bBit = 0; bBit < 7; bBit++)
                {
                    if ((bCounter & 0x01) == 1U)
                    {
                        bParity++;
                    }
                    bCounter >>= 1;
                }
                if ((bParity & 0x01) == 1U)
                {
                    bFrameHeader |= 0x80;
                }
                return bFrameHeader;
            }
            catch (Exception Ex)
            {
                String strMessage = "Encoding frame header failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        #endregion //FrameHeader

        #region ResetIndicationReceive
        /// <summary>
        /// Checks a completed raw frame for the one-byte reset indication 0xA0. On a match it
        /// notifies observers and frees the raw frame itself, because TelegramReceive, which
        /// otherwise does that, is skipped.
        /// </summary>
        private Boolean boResetIndicationReceive()
        {
            try
            {
                //reset indication frame consists of the header byte only
                if (m_clTelegramRawReceive.abFrame[0] == 0xA0)
                {
                    ResetIndication();
                    m_clTelegramRawReceive.enStatus = StatusTelegram.Idle; //receive reset indication telegram, that is currently being processed
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception Ex)
            {
                String strMessage = "Receiving reset indication failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        #endregion //ResetIndicationReceive

        #region Telegram
        /// <summary>
        /// Dispatches the decoded receive telegram. Indications are handled at once, with object
        /// updates only queued. Confirmations are matched against the pending protocol entity and
        /// complete it by setting its data and status, which releases the caller waiting in
        /// abProcessProtocolEntity. The receive telegram is returned to Idle in finally in every
        /// case, so one failed telegram does not block the next.
        /// </summary>
        private void TelegramDecode()
        {
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".TelegramDecode(); service: " + m_clTelegramReceive.enService, LogCategory.Debug);
                //check status of receive telegram
                if (m_clTelegramReceive.enStatus != StatusTelegram.Ready)
                {
                    throw new BcuInterfaceException("Receive telegram is not ready. The receive telegram was not prepared correctly.");
                }
                m_clTelegramReceive.enStatus = StatusTelegram.Processing;

                //start timeout for protocol entity, if a running protocol entity is interrupted by an indication telegram
                switch (m_clTelegramReceive.enService)
                {
                    case Service.ObjectValueUpdateIndication:
                    case Service.LearnModeChangeIndication:
                    case Service.ErrorReportIndication:
                        // An indication that arrives while a request waits restarts the 5 s
                        // timeout from zero. Indications spaced less than 5 s apart therefore keep
                        // extending the wait.
                        if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Processing)
                        {
                            TimeoutProtocolEntityStart();
                            m_clLogFile.WriteLine(this.ToString() + ".TelegramDecode(); Indication telegram received while protocol entity is processing. Timeout is retriggered.", LogCategory.Status);
                        }
                        break;
                }

                //handle service type
                switch (m_clTelegramReceive.enService)
                {
                    case Service.ObjectValueUpdateIndication :
                        //indication
                        //extract data
                        Byte bObjectNumber = m_clTelegramReceive.abData[0];
                        // Here bDataLength excludes the service octet. The first data byte is the
                        // object number and the rest is the value, so bDataLength 3 gives an
                        // object number plus a 2-byte value. A telegram with no data bytes gives a
                        // size of -1, so the array creation throws and the telegram ends as an
                        // exception event.
                        Byte[] abObjectValue = new Byte[(Byte)m_clTelegramReceive.bDataLength - 1];
                        Array.Copy(m_clTelegramReceive.abData, 1, abObjectValue, 0, abObjectValue.Length);
                        // An oversized value is rejected before it reaches the queue. The 14-byte
                        // limit is the same one that SetObjectValue and WriteObjectValue apply.
                        if (abObjectValue.Length > cbObjectValueSizeMax)
                        {
                            throw new BcuInterfaceException("Overflow of size of communication object: " + abObjectValue.Length + "; Max. allowed: " + cbObjectValueSizeMax);
                        }
                        //enqueue to notify subscribers by periodically processing queue
                        m_clObjectIndicationQueue.Enqueue(new ObjectIndication(bObjectNumber, abObjectValue));
                        break;
                    case Service.LearnModeChangeIndication :
                        //indication
                        Boolean boLearnModeOn;
                        // Any nonzero first data byte counts as learn mode on.
                        if (m_clTelegramReceive.abData[0] == 0)
                        {
                            boLearnModeOn = false;
                        }
                        else
                        {
                            boLearnModeOn = true;
                        }
                        LearnModeChanged(boLearnModeOn);
                        break;
                    case Service.ErrorReportIndication:
                        //indication
                        Byte bErrorCode = m_clTelegramReceive.abData[0];
                        // Same split as for object updates: the error code comes first, and the
                        // remaining bytes, possibly none, are the error details.
                        Byte[] abErrorData = new Byte[(Byte)m_clTelegramReceive.bDataLength - 1];
                        Array.Copy(m_clTelegramReceive.abData, 1, abErrorData, 0, abErrorData.Length);
                        // Handled synchronously on this thread; an unknown error code makes this
                        // call throw, and the whole telegram fails.
                        ErrorReportIndication(bErrorCode, abErrorData);
                        break;
                    case Service.ReadMemoryConfirmation:
                    case Service.GetObjectValueConfirmation:
                    case Service.ReadObjectValueConfirmation:
                    case Service.SetObjectValueConfirmation:
                    case Service.WriteObjectValueConfirmation:
                    case Service.GetTableReferenceConfirmation:
                    case Service.ToggleLearnModeConfirmation:
                        //confirmation
                        //reset protocol entity timeout
                        //compare service of received confirmation telegram with possibly awaited confirmation telegram - service can't get mixed up, due to one-by-one telegram processing
                        TimeoutProtocolEntityStop();
                        // A confirmation that arrives after the timeout has set Timeout, or with
                        // no request open, already fails in the stop call above and is reported as
                        // an exception event; the waiting caller is not affected.
                        if (m_clProtocolEntity.enStatus != StatusProtocolEntity.Processing)
                        {
                            throw new BcuInterfaceException("Protocol entity is not processing. The protocol entity was not opened correctly or closed too early.");
                        }
                        // The expected confirmation is the request service plus one, set in
                        // abProcessProtocolEntity. Any other confirmation service ends the request
                        // as ConfirmationInvalid instead of leaving it to time out.
                        if (m_clTelegramReceive.enService == m_clProtocolEntity.enServiceConfirmation)
                        {
                            //everything is fine - confirmation for valid service received
                            //copy confirmation data ignoring service field
                            m_clProtocolEntity.abConfirmationData = new Byte[(Byte)m_clTelegramReceive.bDataLength];
                            // The data must be assigned before the status changes, because the
                            // waiting caller reads abConfirmationData as soon as it sees
                            // ConfirmationValid.
                            Array.Copy(m_clTelegramReceive.abData, 0, m_clProtocolEntity.abConfirmationData, 0, m_clProtocolEntity.abConfirmationData.Length);
                            m_clProtocolEntity.enStatus = StatusProtocolEntity.ConfirmationValid;
                        }
                        else
                        {
                            //error - service of received confirmation telegram does not match to the awaited confirmation service
                            m_clProtocolEntity.abConfirmationData = new Byte[0];
                            // An empty array rather than null is stored for this case; the caller
                            // throws on ConfirmationInvalid without reading it.
                            m_clProtocolEntity.enStatus = StatusProtocolEntity.ConfirmationInvalid;
                            m_clLogFile.WriteLine(this.ToString() + ".TelegramDecode(); Invalid confirmation telegram received: " + m_clTelegramReceive.enService + "; expected: " + m_clProtocolEntity.enServiceConfirmation, LogCategory.Error);
                        }
                        break;
                    default:
                        //reception of invalid service must be handled by external host
                        throw new BcuInterfaceException("Invalid service: " + m_clTelegramReceive.enService);
                }
            }
            catch (Exception Ex)
            {
                String strMessage = "Decoding telegram failed.";
                // The wrapped exception goes up to the DataReceived handler, which drops the frame
                // and reports it.
                throw new BcuInterfaceException(strMessage, Ex);
            }
            finally
            {
                m_clTelegramReceive.enStatus = StatusTelegram.Idle;
            }
        }

        /// <summary>
        /// Copies the transmit telegram into the raw transmit frame: the header byte from
        /// bDataLength, then the service octet, then the data. Because bDataLength already includes
        /// the service octet, the raw frame is bDataLength + 1 bytes; a read memory request with
        /// bDataLength 4 becomes header 0x24, the service and three data bytes, 5 bytes in all. It
        /// runs only inside an open protocol entity and leaves the transmit telegram Idle in
        /// finally.
        /// </summary>
        private void TelegramEncode()
        {
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".TelegramEncode(); service: " + m_clTelegramTransmit.enService, LogCategory.Debug);
                if (m_clProtocolEntity.enStatus != StatusProtocolEntity.Processing)
                {
                    throw new BcuInterfaceException("Protocol entity is not processing. The protocol entity was not opened correctly or closed too early.");
                }
                
                //check status of transmit telegram
                if (m_clTelegramTransmit.enStatus != StatusTelegram.Ready)
                {
                    throw new BcuInterfaceException("Transmit telegram is not ready. The transmit telegram was not prepared correctly.");
                }
                m_clTelegramTransmit.enStatus = StatusTelegram.Processing;

                //check state of raw transmit telegram
                if (m_clTelegramRawTransmit.enStatus != StatusTelegram.Idle)
                {
                    throw new BcuInterfaceException("Raw transmit telegram is not idle. The last raw transmit telegram was not closed correctly.");
                }
                //copy octets to raw frame
                //prepare header
                m_clTelegramRawTransmit.bFrameLength = (Byte)(m_clTelegramTransmit.bDataLength + 1);
                // Lengths above 31 throw here, and the catch returns the raw frame to Idle.
                m_clTelegramRawTransmit.abFrame[0] = bFrameHeaderEncode(m_clTelegramTransmit.bDataLength);
                //insert service
                m_clTelegramRawTransmit.abFrame[1] = (Byte)m_clTelegramTransmit.enService;
                //update raw transmit frame with data
                Array.Copy(m_clTelegramTransmit.abData, 0, m_clTelegramRawTransmit.abFrame, 2, (Byte)m_clTelegramTransmit.bDataLength);
                //set status
                m_clTelegramRawTransmit.enStatus = StatusTelegram.Ready;
            }
            catch (Exception Ex)
            {
                m_clTelegramRawTransmit.enStatus = StatusTelegram.Idle;
                String strMessage = "Encoding telegram failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
            finally
            {
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
            }
        }

        /// <summary>
        /// Converts the completed raw frame into m_clTelegramReceive. The header is decoded again
        /// to get the length, the second byte becomes the service, and the following bytes become
        /// the data. bDataLength is the header length minus the service octet, so header 0x24
        /// yields 3 data bytes copied from raw index 2. The raw frame is set to Idle in finally in
        /// every case, which readies the receiver for the next header.
        /// </summary>
        private void TelegramReceive()
        {
            try
            {
                //check state of raw receive telegram
                if (m_clTelegramRawReceive.enStatus != StatusTelegram.Ready)
                {
                    throw new BcuInterfaceException("Raw receive telegram is not ready. The raw receive telegram was not prepared correctly.");
                }
                m_clTelegramRawReceive.enStatus = StatusTelegram.Processing;
                //check frame length to prevent "Index was out of range..." in next block
                if (m_clTelegramRawReceive.bFrameLength < 2)
                {
                    throw new BcuInterfaceException("There is not provided enough data in frame.");
                }

                //check state of receive telegram
                if (m_clTelegramReceive.enStatus != StatusTelegram.Idle)
                {
                    throw new BcuInterfaceException("Receive telegram is not idle. The last receive telegram was not closed correctly.");
                }

                //decode service of raw receive telegram
                m_clTelegramReceive.bDataLength = (Byte)(bFrameHeaderDecode(m_clTelegramRawReceive.abFrame[0]) - 1);
                // The service byte is cast without checking; unknown values are rejected later by
                // the default branch of TelegramDecode.
                m_clTelegramReceive.enService = (Service)m_clTelegramRawReceive.abFrame[1];

                //update receive telegram with data
                Array.Copy(m_clTelegramRawReceive.abFrame, 2, m_clTelegramReceive.abData, 0, m_clTelegramReceive.bDataLength);
                //set state
                m_clTelegramReceive.enStatus = StatusTelegram.Ready;
            }
            catch (Exception Ex)
            {
                m_clTelegramReceive.enStatus = StatusTelegram.Idle;
                String strMessage = "Receiving telegram failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
            finally
            {
                m_clTelegramRawReceive.enStatus = StatusTelegram.Idle;
            }
        }

        /// <summary>
        /// Writes the raw frame one byte at a time and, after each byte, waits until the driver's
        /// output buffer is empty. The wait stops as soon as the protocol entity timer sets
        /// Timeout, and the request then fails here instead of waiting for a confirmation.
        /// </summary>
        private void TelegramTransmit()
        {
            try
            {
                if (m_clProtocolEntity.enStatus != StatusProtocolEntity.Processing)
                {
                    throw new BcuInterfaceException("Protocol entity is not processing. The protocol entity was not opened correctly or closed too early.");
                }

                //check state of raw transmit telegram
                if (m_clTelegramRawTransmit.enStatus != StatusTelegram.Ready)
                {
                    throw new BcuInterfaceException("Raw transmit telegram is not ready. The raw transmit telegram was not prepared correctly.");
                }

                //check if serial port is opened
                if (m_clSerialPort == null)
                {
                    throw new BcuInterfaceException("Serial port is not open.");
                }
                if (!m_clSerialPort.IsOpen)
                {
                    throw new BcuInterfaceException("Serial port is not open.");
                }
                m_clTelegramRawTransmit.enStatus = StatusTelegram.Processing;
                // Both loops also watch the entity status, since the timeout timer is started
                // before transmission and may fire while bytes are still being written.
                for (Int32 ibByteCount = 0; (ibByteCount < m_clTelegramRawTransmit.bFrameLength) && (m_clProtocolEntity.enStatus != StatusProtocolEntity.Timeout); ibByteCount++)
                {
                    m_clSerialPort.Write(m_clTelegramRawTransmit.abFrame, ibByteCount, 1);
                    //wait until byte has been sent
                    //prevent busy waiting
                    while ((m_clSerialPort.BytesToWrite > 0) && (m_clProtocolEntity.enStatus != StatusProtocolEntity.Timeout))
                    {
                        // Sleep(0) gives up the rest of the time slice to other ready threads
                        // before BytesToWrite is polled again.
                        Thread.Sleep(0);
                    }
                }
                if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Timeout)
                {
                    throw new BcuInterfaceException("Timeout occured while transmitting telegram.");
                }
            }
            catch (Exception Ex)
            {
                String strMessage = "Transmitting telegram failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
            finally
            {
                //set state
                m_clTelegramRawTransmit.enStatus = StatusTelegram.Idle;
            }
        }
        #endregion //Telegram

        #region ProtocolEntity
        /// <summary>
        /// Runs one complete request and confirmation exchange and returns the confirmation data.
        /// It derives the expected confirmation service from the request, arms the 5 s timeout,
        /// encodes and sends the frame, and then spins until the serial thread or the timer changes
        /// the entity status. The status decides the outcome: ConfirmationValid returns data, and
        /// every other status throws, a timeout as BcuInterfaceTimeoutProtocolEntityException
        /// inside the wrapping BcuInterfaceException. The entity goes back to Idle in finally, so
        /// the next command can start even after a failure.
        /// </summary>
        private Byte[] abProcessProtocolEntity()
        {
            try
            {
                if (m_clProtocolEntity.enStatus != StatusProtocolEntity.Idle)
                {
                    throw new BcuInterfaceException("Protocol entity is not idle. The last protocol entity was not closed correctly.");
                }
                //prepare protocol entity
                m_clProtocolEntity.enServiceRequest = m_clTelegramTransmit.enService;
                // In the Service numbering, each confirmation follows its request by one;
                // TelegramDecode compares incoming confirmations against this value.
                m_clProtocolEntity.enServiceConfirmation = (Service)((Byte)m_clProtocolEntity.enServiceRequest + 1);
                m_clProtocolEntity.enStatus = StatusProtocolEntity.Processing;
                // Armed before encoding and transmitting, so the 5 s budget includes the time
                // spent writing the frame.
                TimeoutProtocolEntityStart();

                //encode transmit telegram
                TelegramEncode();

                //transmit telegram
                TelegramTransmit();

                //wait for confirmation or timeout
                UInt32 dwTimeStart = (UInt32)Environment.TickCount;
                // The loop re-reads enStatus until the serial receive thread or the timeout timer
                // changes it; Sleep(0) yields the time slice between reads.
                while (m_clProtocolEntity.enStatus == StatusProtocolEntity.Processing)
                {
                    Thread.Sleep(0);
                }
                UInt32 dwTimeEnd = (UInt32)Environment.TickCount;
                // Elapsed milliseconds times 10000 give TimeSpan ticks; 150 ms becomes 1,500,000
                // ticks and exceeds the 100 ms threshold, so it is logged.
                TimeSpan clTimeConfirmation = new TimeSpan((dwTimeEnd-dwTimeStart) * 10000);
                if (clTimeConfirmation > m_cstConfirmationTimeThreshold)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".abProcessProtocolEntity(); Confirmation telegram time: " + clTimeConfirmation.Minutes + " minute(s) " + clTimeConfirmation.Seconds + " second(s) " + clTimeConfirmation.Milliseconds + " millisecond(s)", LogCategory.Status);
                }

                //return telegram data
                if (m_clProtocolEntity.enStatus == StatusProtocolEntity.ConfirmationValid)
                {
                    return m_clProtocolEntity.abConfirmationData;
                }
                else
                {
                    if (m_clProtocolEntity.enStatus == StatusProtocolEntity.ConfirmationInvalid)
                    {
                        throw new BcuInterfaceException("Invalid confirmation telegram received.");
                    }
                    else
                    {
                        if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Timeout)
                        {
                            // ResetBcu looks for this type among the inner exceptions, because the
                            // catch below wraps it once more.
                            throw new BcuInterfaceTimeoutProtocolEntityException("Timeout occured while receiving confirmation telegram, or no confirmation telegram was received.");
                        }
                        else
                        {
                            if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Idle)
                            {
                                throw new BcuInterfaceException("Protocol entity was closed too early.");
                            }
                            else
                            {
                                throw new BcuInterfaceException("Unexpected protocol entity status: " + m_clProtocolEntity.enStatus);
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                String strMessage = "Processing protocol entity failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
            finally
            {
                //close protocol entity
                m_clProtocolEntity.enStatus = StatusProtocolEntity.Idle;
            }
        }
        #endregion //ProtocolEntity
        #endregion //Low level

        #region High level
        /// <summary>
        /// Reads bNumberOfBytes bytes from device memory starting at wAddressStart, and returns
        /// whatever bytes the confirmation carried.
        /// </summary>
        private Byte[] abReadMemory(UInt16 wAddressStart, Byte bNumberOfBytes)
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".abReadMemory(); start address: 0x" + wAddressStart.ToString("X4") + "; number of bytes: " + bNumberOfBytes, LogCategory.Debug);
                
                    //check state of transmit telegram
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    //number of bytes to read is limited to 30 bytes
                    if (bNumberOfBytes > 30)
                    {
                        // Counts above 30 are refused before anything is sent.
                        throw new BcuInterfaceException("Overflow of number of bytes to read: " + bNumberOfBytes + "; Max. allowed: " + 30);
                    }
                    // compose transmit telegram
                    m_clTelegramTransmit.bDataLength = 4;
                    // The bDataLength of 4 just set counts the service octet plus the three data
                    // bytes written below, as TelegramEncode expects.
                    m_clTelegramTransmit.enService = Service.ReadMemoryRequest;
                    // The address is sent low byte first: 0xB6E9 goes out as 0xE9, then 0xB6.
                    m_clTelegramTransmit.abData[0] = (Byte)(wAddressStart & 0x00FF);
                    m_clTelegramTransmit.abData[1] = (Byte)((wAddressStart & 0xFF00) >> 8);
                    m_clTelegramTransmit.abData[2] = bNumberOfBytes;
                    //set state
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;

                    //process protocol entity
                    Byte[] abMemoryBlock = abProcessProtocolEntity();
                    m_clLogFile.WriteLine(this.ToString() + ".abReadMemory(); memory block: " + TypeConversion.strByteArrayToString(abMemoryBlock), LogCategory.Debug);
                    return abMemoryBlock;
                }
            }
            catch (Exception Ex)
            {
                // Needed when abProcessProtocolEntity fails before TelegramEncode runs, for
                // instance because the protocol entity was not Idle. Otherwise the transmit
                // telegram would stay Ready, and every later command would fail its Idle check.
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                String strMessage = "Reading memory failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }

        /// <summary>
        /// Asks the device for the start address of a table and returns it as a 16-bit value. The
        /// confirmation must carry exactly two bytes, which are reversed before
        /// TypeConversion.wByteArrayToUInt16 combines them.
        /// </summary>
        private UInt16 wGetTableStartAddress(TableType enTable)
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".wGetTableStartAddress(); table: " + enTable, LogCategory.Debug);

                    //check state of transmit telegram
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    //compose transmit telegram
                    m_clTelegramTransmit.bDataLength = 2;
                    m_clTelegramTransmit.enService = Service.GetTableReferenceRequest;
                    // bDataLength 2 covers the service octet and this single table selector byte.
                    m_clTelegramTransmit.abData[0] = (Byte)enTable;
                    //set state
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;

                    //process protocol entity
                    Byte[] abTableStartAddress = abProcessProtocolEntity();
                    if (abTableStartAddress.Length != 2)
                    {
                        throw new BcuInterfaceException("Invalid length of start address: " + abTableStartAddress.Length + "; expected: 2");
                    }
                    Array.Reverse(abTableStartAddress);

                    // Get the start address.
                    UInt16 wTableStartAddress = TypeConversion.wByteArrayToUInt16(abTableStartAddress);
                    m_clLogFile.WriteLine(this.ToString() + ".wGetTableStartAddress(); start address: 0x" + wTableStartAddress.ToString("X4"), LogCategory.Debug);
                    return wTableStartAddress;
                }
            }
            catch (Exception Ex)
            {
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                String strMessage = "Getting table start address failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Queries the specified device object value and returns the result. 
        /// </summary>
        /// <param name="bObjectNumber">Object number.</param>
        /// <returns>Object value.</returns>
        public Byte[] abGetObjectValue(Byte bObjectNumber)
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".abGetObjectValue(); object number: " + bObjectNumber, LogCategory.Debug);

                    //check state of transmit telegram
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    //compose transmit telegram
                    m_clTelegramTransmit.bDataLength = 2;
                    m_clTelegramTransmit.enService = Service.GetObjectValueRequest;
                    // bDataLength 2 counts the service octet and the object number. The returned
                    // array is the confirmation data as received, so its length is whatever the
                    // device sent.
                    m_clTelegramTransmit.abData[0] = bObjectNumber;
                    //set state
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;

                    //process protocol entity
                    Byte[] abObjectValue = abProcessProtocolEntity();
                    m_clLogFile.WriteLine(this.ToString() + ".abGetObjectValue(); object value: " + TypeConversion.strByteArrayToString(abObjectValue), LogCategory.Debug);
                    return abObjectValue;
                }
            }
            catch (Exception Ex)
            {
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                String strMessage = "Getting object value failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Queries the specified device object value from installed application hardware in the bus device and triggers the read response from the application.
        /// </summary>
        /// <param name="bObjectNumber">Object number.</param>
        public void ReadObjectValue(Byte bObjectNumber)
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".ReadObjectValue(); object number: " + bObjectNumber, LogCategory.Debug);

                    //check state of transmit telegram
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }

                    //prevent overloading the KNX bus ... (limitation of telegrams sent per second)
                    if (!boTelegramLimitationReadyToSend())
                    {
                        //wait for telegram limitation clearance
                        UInt32 dwTimeStart = (UInt32)Environment.TickCount;
                        // Spins while the previous read or write is still within its 50 ms lock
                        // time. m_clAccessLock is held meanwhile, so all other commands wait as
                        // well.
                        while (!boTelegramLimitationReadyToSend())
                        {
                            Thread.Sleep(0);
                        }
                        UInt32 dwTimeEnd = (UInt32)Environment.TickCount;
                        TimeSpan clTimeBlocked = new TimeSpan((dwTimeEnd - dwTimeStart) * 10000);
                        m_clLogFile.WriteLine(this.ToString() + ".ReadObjectValue(); Waiting for telegram limitation clearance: " + clTimeBlocked.Minutes + " minute(s) " + clTimeBlocked.Seconds + " second(s) " + clTimeBlocked.Milliseconds + " millisecond(s)", LogCategory.Status);
                    }

                    //compose transmit telegram
                    m_clTelegramTransmit.bDataLength = 2;
                    m_clTelegramTransmit.enService = Service.ReadObjectValueRequest;
                    // The confirmation data is discarded below. The limitation starts only after a
                    // successful exchange, because a failure jumps straight to the catch.
                    m_clTelegramTransmit.abData[0] = bObjectNumber;
                    //set state
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;

                    //process protocol entity
                    abProcessProtocolEntity();
                    //start telegram limitation ...
                    TelegramLimitationStart();
                }
            }
            catch (Exception Ex)
            {
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                String strMessage = "Reading object value failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Sets the specified device object value in the bus device.
        /// </summary>
        /// <param name="bObjectNumber">Object number.</param>
        /// <param name="abObjectValue">Object value</param>
        public void SetObjectValue(Byte bObjectNumber, Byte[] abObjectValue)
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".SetObjectValue(); object number: " + bObjectNumber + "; object value: " + TypeConversion.strByteArrayToString(abObjectValue), LogCategory.Debug);

                    //check state of transmit telegram
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }

                    // At most 14 value bytes keep bDataLength at 16 or less (service octet, object
                    // number and value) and the header length field within 31. For example, 14
                    // bytes give header 0x30 and a 17-byte raw frame.
                    if (abObjectValue.Length > cbObjectValueSizeMax)
                    {
                        throw new BcuInterfaceException("Overflow of size of communication object: " + abObjectValue.Length + "; Max. allowed: " + cbObjectValueSizeMax);
                    }
                    //compose transmit telegram
                    m_clTelegramTransmit.bDataLength = (Byte)(2 + abObjectValue.Length);
                    m_clTelegramTransmit.enService = Service.SetObjectValueRequest;
                    m_clTelegramTransmit.abData[0] = bObjectNumber;
                    // Value bytes follow the object number from index 1. Unlike WriteObjectValue,
                    // this request applies no telegram limitation.
                    Array.Copy(abObjectValue, 0, m_clTelegramTransmit.abData, 1, abObjectValue.Length);
                    //set state
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;

                    //process protocol entity
                    abProcessProtocolEntity();
                }
            }
            catch (Exception Ex)
            {
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                String strMessage = "Setting object value failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Writes the specified device object value to installed application hardware in the bus device and sets the object's transmission flag, so that the value is transmitted on the bus automatically.
        /// </summary>
        /// <param name="bObjectNumber">Object number.</param>
        /// <param name="abObjectValue">Object value.</param>
        public void WriteObjectValue(Byte bObjectNumber, Byte[] abObjectValue)
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".WriteObjectValue(); object number: " + bObjectNumber + "; object value: " + TypeConversion.strByteArrayToString(abObjectValue), LogCategory.Debug);

                    //check state of transmit telegram
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }

                    if (abObjectValue.Length > cbObjectValueSizeMax)
                    {
                        throw new BcuInterfaceException("Overflow of size of communication object: " + abObjectValue.Length + "; Max. allowed: " + cbObjectValueSizeMax);
                    }

                    //prevent overloading the KNX bus ... (limitation of telegrams sent per second)
                    if (!boTelegramLimitationReadyToSend())
                    {
                        //wait for telegram limitation clearance
                        UInt32 dwTimeStart = (UInt32)Environment.TickCount;
                        // Same wait as in ReadObjectValue. It comes after the size check, so an
                        // oversized value fails without waiting.
                        while (!boTelegramLimitationReadyToSend())
                        {
                            Thread.Sleep(0);
                        }
                        UInt32 dwTimeEnd = (UInt32)Environment.TickCount;
                        TimeSpan clTimeBlocked = new TimeSpan((dwTimeEnd - dwTimeStart) * 10000);
                        m_clLogFile.WriteLine(this.ToString() + ".WriteObjectValue(); Waiting for telegram limitation clearance: " + clTimeBlocked.Minutes + " minute(s) " + clTimeBlocked.Seconds + " second(s) " + clTimeBlocked.Milliseconds + " millisecond(s)", LogCategory.Status);
                    }

                    //compose transmit telegram
                    m_clTelegramTransmit.bDataLength = (Byte)(2 + abObjectValue.Length);
                    // The limitation restarts only after the confirmation, so consecutive writes
                    // are spaced by at least the confirmation time plus 50 ms.
                    m_clTelegramTransmit.enService = Service.WriteObjectValueRequest;
                    m_clTelegramTransmit.abData[0] = bObjectNumber;
                    Array.Copy(abObjectValue, 0, m_clTelegramTransmit.abData, 1, abObjectValue.Length);
                    //set state
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;

                    //process protocol entity
                    abProcessProtocolEntity();
                    //start telegram limitation ...
                    TelegramLimitationStart();
                }
            }
            catch (Exception Ex)
            {
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                String strMessage = "Writing object value failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Gets the version identifier of the installed firmware in the attached BCU hardware.
        /// </summary>
        /// <returns>BCU version.</returns>
        public Byte bGetBcuVersion()
        {
            // Reads one byte at a fixed device memory address through abReadMemory, which takes
            // m_clAccessLock again on the same thread.
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".bGetBcuVersion()", LogCategory.Debug);

                    //read version via memory block
                    Byte[] abMemoryBlock = abReadMemory((UInt16)0xB6E9, (Byte)1);
                    // Indexing element 0 throws if the confirmation carried no data, and that
                    // failure is wrapped like any other.
                    m_clLogFile.WriteLine(this.ToString() + ".bGetBcuVersion(); BcuVersion: " + abMemoryBlock[0].ToString("X2"), LogCategory.Debug);
                    return abMemoryBlock[0];
                }
            }
            catch (Exception Ex)
            {
                String strMessage = "Getting BCU version failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Gets the full physical address of the attached BCU device.
        /// </summary>
        /// <returns>Physical address.</returns>
        public PhysicalAddress clGetPhysicalAddress()
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".clGetPhysicalAddress()", LogCategory.Debug);

                    // Get the start address of the address table ... (start address of memory block)
                    UInt16 wTableStartAddress = wGetTableStartAddress(TableType.Address);

                    // Read the address table containing the physical device address.
                    Byte[] abMemoryBlock = abReadMemory((UInt16)(wTableStartAddress + 1), (Byte)2);

                    //Convert the memory bytes which are contained in the address table...
                    Array.Reverse(abMemoryBlock);
                    UInt16 wPhysicalAddress = TypeConversion.wByteArrayToUInt16(abMemoryBlock);
                    PhysicalAddress clPhysicalAddress = new PhysicalAddress();
                    //fill in physical device address ...
                    clPhysicalAddress.bArea = (Byte)((wPhysicalAddress >> 12) & 0x0F);
                    clPhysicalAddress.bLine = (Byte)((wPhysicalAddress >> 8) & 0x0F);
                    clPhysicalAddress.bDevice = (Byte)(wPhysicalAddress & 0xFF);
                    m_clLogFile.WriteLine(this.ToString() + ".clGetPhysicalAddress(); physical address: " + clPhysicalAddress, LogCategory.Debug);
                    return clPhysicalAddress;
                }
            }
            catch (Exception Ex)
            {
                String strMessage = "Getting physical address failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }


        /// <summary>
        /// Turns BCU learn mode on and off.
        /// Learn mode is maintained by bus device after reset.
        /// </summary>
        public void ToggleLearnMode()
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".ToggleLearnMode()", LogCategory.Debug);

                    //check state of transmit telegram
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    //compose transmit telegram
                    m_clTelegramTransmit.bDataLength = 1;
                    // bDataLength 1 means the frame carries only the header and the service octet,
                    // so the raw frame is two bytes, the first being header 0x21.
                    m_clTelegramTransmit.enService = Service.ToggleLearnModeRequest;
                    //set state
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;

                    //process protocol entity - confirmation data is ignored
                    abProcessProtocolEntity();
                }
            }
            catch (Exception Ex)
            {
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                String strMessage = "Toggling learn mode failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        /// <summary>
        /// Restarts BCU.
        /// </summary>
        public void ResetBcu()
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".ResetBcu()", LogCategory.Debug);

                    //check state of transmit telegram
                    if (m_clTelegramTransmit.enStatus != StatusTelegram.Idle)
                    {
                        throw new BcuInterfaceException("Transmit telegram is not idle. The last transmit telegram was not closed correctly.");
                    }
                    //compose transmit telegram
                    m_clTelegramTransmit.bDataLength = 0;
                    //set state
                    m_clTelegramTransmit.enStatus = StatusTelegram.Ready;

                    //process protocol entity
                    try
                    {
                        // The bDataLength of 0 set above makes TelegramEncode produce a one-byte
                        // frame: header 0xA0 only, with no service octet. On reception,
                        // boResetIndicationReceive treats the same byte as a reset indication.
                        abProcessProtocolEntity();
                    }
                    catch (Exception clException)
                    {
                        //reception of confirmation telegram is possible but not necessary (it is possible that there will be no confirmation telegram sent, because of the reset before)
                        //descendents of BcuInterfaceTimeoutProtocolEntityException will be blanked out, if BcuInterfaceTimeoutProtocolEntityException can be retrieved from inner exceptions
                        Exception clExceptionTimeout;
                        // Only a timeout anywhere in the inner-exception chain is tolerated; it is
                        // logged as Status and the reset counts as done. Invalid confirmations and
                        // all other failures are rethrown and wrapped below.
                        if (UserExceptions.UserException.boTryGetInnerException(clException, typeof(BcuInterfaceTimeoutProtocolEntityException), out clExceptionTimeout))
                        {
                            m_clLogFile.WriteLine(this.ToString() + ".ResetBcu(); " + clExceptionTimeout.Message + "; Hint: timeout may occur when resetting BCU, because there does not exist a confirmation frame.", LogCategory.Status);
                        }
                        else
                        {
                            throw clException;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                m_clTelegramTransmit.enStatus = StatusTelegram.Idle;
                String strMessage = "Resetting BCU failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        #endregion //High level
        #endregion //Private Methods


        #region Public Methods
        /// <summary>
        /// Opens the serial port and initalizes the attached BCU hardware.
        /// </summary>
        public void Open()
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock) 
                {
                    m_clLogFile.WriteLine(this.ToString() + ".Open()", LogCategory.Debug);

                    //deactivate events during connect (observer must connect first)
                    TimeoutByteReceptionStop();
                    // The protocol entity timer is only stopped while the entity is Processing,
                    // because TimeoutProtocolEntityStop throws in any other state.
                    if (m_clProtocolEntity.enStatus == StatusProtocolEntity.Processing)
                    {
                        TimeoutProtocolEntityStop();
                    }
                    m_bCurrentReceiveFramePosition = 0;
                    // The entity and all four telegram slots are forced back to Idle, so Open also
                    // restores an instance whose state earlier failures left inconsistent.
                    m_clProtocolEntity.enStatus = StatusProtocolEntity.Idle;
                    m_clTelegramRawReceive.enStatus = StatusTelegram.Idle;
                    m_clTelegramRawTransmit.enStatus = StatusTelegram.Idle;
                    m_clTelegramReceive.enStatus = StatusTelegram.Idle;
                    m_clTelegramTransmit.enStatus = StatusTelegram.Idle;

                    if (m_clSerialPort == null)
                    {
                        //create port and register event handlers:
                        m_clSerialPort = new SerialPort(m_strSerialPortName, m_sdwBaudRate, Parity.None, 8, StopBits.One);
                        // Handlers are attached only when the port object is created, so calling
                        // Open twice does not register them twice. Close disposes the port and
                        // nulls the field, so the next Open creates a new port with fresh
                        // handlers.
                        m_clSerialPort.DataReceived += new SerialDataReceivedEventHandler(m_clSerialPort_DataReceived);
                        m_clSerialPort.ErrorReceived += new SerialErrorReceivedEventHandler(m_clSerialPort_ErrorReceived);
                    }
                    if (m_clSerialPort.IsOpen)
                    {
                        m_clSerialPort.Close();
                        Thread.Sleep(100); //give port context time to release resources ...
                    }

                    //open port
                    m_clSerialPort.ReceivedBytesThreshold = 1;
                    // The threshold of 1 set above raises DataReceived as soon as a single byte is
                    // available, which the byte-by-byte frame assembly and the 50 ms byte timeout
                    // depend on.
                    m_clSerialPort.Open();
                    // Discarding both buffers drops anything left over from before the open, so
                    // the first byte received afterwards is taken as a header.
                    m_clSerialPort.DiscardInBuffer();
                    m_clSerialPort.DiscardOutBuffer();
                }
            }
            catch (Exception Ex)
            {
                String strMessage = "Opening BCU interface failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }

        /// <summary>
        /// Closes the serial port and releases the attached BCU hardware.
        /// </summary>
        public void Close()
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock) 
                {
                    m_clLogFile.WriteLine(this.ToString() + ".Close()", LogCategory.Debug);
                
                    // Close is Dispose under the same lock, which Dispose takes again on this
                    // thread. Because the port field becomes null, the instance can be reopened
                    // with Open afterwards.
                    Dispose();
                }
            }
            catch (Exception Ex)
            {
                String strMessage = "Closing BCU interface failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        #endregion //Public Methods


        #region IDisposable Members
        /// <summary>
        /// Closes the serial port and releases the attached BCU hardware.
        /// </summary>
        public void Dispose()
        {
            try
            {
                //Locks/Unlocks the exclusive access for processing operations.
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".Dispose()", LogCategory.Debug);

                    // A second Dispose call finds the port field null and does nothing.
                    if (m_clSerialPort != null)
                    {
                        m_clSerialPort.Close();
                        m_clSerialPort.Dispose();
                        m_clSerialPort = null;
                    }
                }
            }
            catch (Exception Ex)
            {
                String strMessage = "Disposing BCU interface failed.";
                throw new BcuInterfaceException(strMessage, Ex);
            }
        }
        #endregion //IDisposable Members
    }
}

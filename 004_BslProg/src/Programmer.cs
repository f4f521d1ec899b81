/*
 * Sets up and tears down the programmer: constants for the map-file labels that locate serial
 * number and table addresses in firmware builds, the static serial port shared by every instance,
 * the target, protocol and device information objects, the loader driver paths, and the fields
 * that hand job parameters to worker threads. The constructor creates the base directory, checks
 * that both driver files exist in its Drivers folder and then opens the log file; Close and
 * Dispose only close and null the shared port. Each event raiser calls its handlers on the thread
 * that raises it, which for jobs is the worker thread, and does nothing when none is attached.
 */
using System;

using System.IO;
using System.IO.Ports;
using System.Threading;

using UserExceptions;
using ConversionCollection;
using FileHandling.Coding;
using FileHandling.Logging;

using BslProg;
using BslProg.ProtocolHandler;

namespace BslProg
{
    /// <summary>
    /// MSP430 programmer to flash or verify internal flash memory.
    /// </summary>
    /// <remarks>
    /// 
    /// PUBLIC METHODS
    /// 
    /// Programmer(strSerialPortName, strDirectoryBase, enLogLevel)
    /// .Dispose()
    /// .BcuFirmwareProgram(enDeviceType, strFileNewFirmwareData, strFileNewFirmwareMap, abNewSerialNumber)
    /// .BcuFirmwareUpdate(enDeviceType, strFileNewFirmwareData, strFileNewFirmwareMap, strFileOldFirmwareData, strFileOldFirmwareMap)
    /// .BcuTablesWrite(strFileTables, enDeviceType, strFileLoadedFirmwareData, strFileLoadedFirmwareMap)
    /// .ResetDevice()
    /// 
    /// PUBLIC EVENTS
    /// 
    /// OnExceptionOccured
    /// OnBcuFirmwareProgressIndication
    /// OnBcuFirmwareCompleted
    /// OnBcuTablesProgressIndication
    /// OnBcuTablesCompleted
    /// 
    /// </remarks>
    public partial class Programmer : IDisposable
    {
        #region Definitions

        // map file labels
        // ----------------
        const string m_cstrMapFileLabel_AddressTablePointerProperty = "nAddrTabRef";
        /// <summary>
        /// Labels looked up with ParseMapFileData: the three pointer properties, pCommObjectTable
        /// and the Rec00/Rec02 pair serve ResumeOldEtsConfiguration, the two serial labels serve
        /// SetNewSerialNumber and ResumeOldSerialNumber, and pRecordTable serves
        /// CleanUpRecordTable.
        /// </summary>
        const string m_cstrMapFileLabel_AssociationTablePointerProperty = "nAssocTabRef";
        const string m_cstrMapFileLabel_InterfaceObjectTablePointerProperty = "nIntObTabRef";

        /// <summary>
        /// Used at its map address directly, unlike the three pointer properties, whose addresses
        /// hold pointers to their tables.
        /// </summary>
        const string m_cstrMapFileLabel_CommunicationObjectTablePointer = "pCommObjectTable";

        const string m_cstrMapFileLabel_ParameterPointerStart = @"";
        const string m_cstrMapFileLabel_ParameterPointerEnd = @"";

        /// <summary>
        /// The distance between the addresses of these two labels sets how many memory control
        /// block bytes are copied.
        /// </summary>
        const string m_cstrMapFileLabel_MemoryControlBlockPointerStart = "Rec00";
        const string m_cstrMapFileLabel_MemoryControlBlockPointerEnd = "Rec02";

        /// <summary>
        /// Both serial number fields are handled as six bytes.
        /// </summary>
        const string m_cstrMapFileLabel_SerialNumberMasterReset = "m_pSerialNo";
        const string m_cstrMapFileLabel_SerialNumberProperty = "nSerialNo";

        /// <summary>
        /// Its address becomes a one-address block that the table job erases together with its
        /// whole segment.
        /// </summary>
        const string m_cstrMapFileLabel_RecordTablePointer = "pRecordTable";

        // log file name
        // --------------
        const string m_cstrFileNameLogFile = "LogFile.txt";

        #endregion

        #region Fields

        // communication
        internal static SerialPort clSerialPort;
        /// <summary>
        /// clSerialPort, declared just before, is static and internal: all Programmer instances in
        /// the process share one port, and Close or Dispose on any of them closes it and sets it to
        /// null.
        /// </summary>
        private TargetMsp.TargetMsp m_clTargetMsp;
        private ProtocolHandler.ProtocolHandler m_clProtocolHandler;
        /// <summary>
        /// Filled by ReadDeviceInfo and the ranges set in Open, and replaced by UpdateBsl with a
        /// copy holding the new loader version; its wBslVersion selects commands throughout the
        /// flash methods.
        /// </summary>
        private TargetMsp.DeviceInformation m_clDeviceInfo;
        private string m_strSerialPortName;

        // BSL driver files
        private string m_strFileBslDriverV160Complete;
        /// <summary>
        /// Paths under the base directory's Drivers folder, checked for existence in the
        /// constructor and loaded by UpdateBsl.
        /// </summary>
        private string m_strFileBslDriverV110Patch;

        // flags
        private bool m_boBackupOldFirmwareAdditionalVerification;

        // async firmware variables
        private TargetMsp.MspType m_enDeviceTypeAsyncBcuFirmware;
        /// <summary>
        /// Hand-off to the firmware worker: written by BcuFirmwareProgram or BcuFirmwareUpdate just
        /// before the thread starts and read once by BcuFirmwareUpdateAsync.
        /// </summary>
        private string m_strFileNewFirmwareDataAsyncBcuFirmware;
        private string m_strFileNewFirmwareMapAsyncBcuFirmware;
        private byte[] m_abNewSerialNumberAsyncBcuFirmware;
        private string m_strFileOldFirmwareDataAsyncBcuFirmware;
        private string m_strFileOldFirmwareMapAsyncBcuFirmware;
        private bool m_boResumeOldSerialNumberAsyncBcuFirmware;
        private bool m_boResumeOldEtsConfigurationAsyncBcuFirmware;
        private Thread m_clBcuFirmwareProgramAsync;

        // async tables variables
        private string m_strFileTablesAsyncBcuTables;
        /// <summary>
        /// Hand-off to the table worker, written by BcuTablesWrite and read by BcuTablesWriteAsync.
        /// </summary>
        private TargetMsp.MspType m_enDeviceTypeAsyncBcuTables;
        private string m_strFileFirmwareDataAsyncBcuTables;
        private string m_strFileFirmwareMapAsyncBcuTables;
        private Thread m_clBcuTablesWriteAsync;

        // sync variables
        private object m_clMspProgrammerAccessLock;

        // base directory and log file
        private string m_strDirectoryBase;
        /// <summary>
        /// Created at the end of the constructor, after the driver checks.
        /// </summary>
        private FileLoggerTxt m_clLogFile;

        #endregion

        #region Constructor / Finalizer

        /// <summary>
        /// Creates instance to programmer object.
        /// </summary>
        /// <param name="strSerialPortName">Serial port name used for communication.</param>
        /// <param name="strDirectoryBase">Base directory containing the BSL drivers and the log file.</param>
        /// <param name="enLogLevel">Log level of log file.</param>
        public Programmer(string strSerialPortName, string strDirectoryBase, LogLevel enLogLevel)
        {
            // Prepares the base directory, the shared port, the protocol handler with its error
            // forwarding, the target and device info objects and the driver paths, then creates
            // the logger. A missing driver file or a directory error is rethrown wrapped; in that
            // case the logger has not been constructed yet.
            try
            {
                // create base directoy
                // ---------------------
                if (Directory.Exists(strDirectoryBase) != true)
                {
                    Directory.CreateDirectory(strDirectoryBase);
                }
                m_strDirectoryBase = strDirectoryBase;

                // An open port, such as one in use by another instance, is kept; a null or closed
                // one is replaced.
                if ((clSerialPort == null) || (clSerialPort.IsOpen != true))
                {
                    clSerialPort = new SerialPort();
                }
                // The handler's OnExceptionOccured is forwarded to this object's
                // OnExceptionOccured through m_clProtocolHandler_OnExceptionOccured.
                m_clProtocolHandler = new ProtocolHandler.ProtocolHandler();

                // initialize Programmer data fields
                // ----------------------------------
                m_clProtocolHandler.OnExceptionOccured += new ProtocolHandler.ProtocolHandler.ExceptionOccuredEventHandler(m_clProtocolHandler_OnExceptionOccured);

                m_clTargetMsp = new TargetMsp.TargetMsp();
                m_clDeviceInfo = new BslProg.TargetMsp.DeviceInformation();

                m_strSerialPortName = strSerialPortName;

                // BSL driver V160
                m_strFileBslDriverV160Complete = m_strDirectoryBase + @"\Drivers\BSL_Driver_V160_Complete.txt";
                // Both drivers must exist under base\Drivers; UpdateBsl loads one of them during
                // Open.
                if (File.Exists(m_strFileBslDriverV160Complete) != true)
                {
                    throw new BslProg.Exceptions.BslProgException("BSL driver file does not exist: " + m_strFileBslDriverV160Complete);
                }

                // BSL driver V110
                m_strFileBslDriverV110Patch = m_strDirectoryBase + @"\Drivers\BSL_Driver_V110_Patch.txt";
                if (File.Exists(m_strFileBslDriverV110Patch) != true)
                {
                    throw new BslProg.Exceptions.BslProgException("BSL driver file does not exist: " + m_strFileBslDriverV110Patch);
                }

                // flag default values
                // --------------------
                m_boBackupOldFirmwareAdditionalVerification = false;

                // async firmware variables
                m_enDeviceTypeAsyncBcuFirmware = BslProg.TargetMsp.MspType.Msp430F133;
                // Initial values; each job starter overwrites these fields before starting its
                // thread.
                m_strFileNewFirmwareDataAsyncBcuFirmware = null;
                m_strFileNewFirmwareMapAsyncBcuFirmware = null;
                m_abNewSerialNumberAsyncBcuFirmware = null;
                m_strFileOldFirmwareDataAsyncBcuFirmware = null;
                m_strFileOldFirmwareMapAsyncBcuFirmware = null;
                m_boResumeOldSerialNumberAsyncBcuFirmware = false;
                m_boResumeOldEtsConfigurationAsyncBcuFirmware = false;

                // async tables variables
                m_strFileTablesAsyncBcuTables = null;
                // Same for the table fields, which BcuTablesWrite overwrites before its thread
                // starts.
                m_enDeviceTypeAsyncBcuTables = BslProg.TargetMsp.MspType.Msp430F133;
                m_strFileFirmwareDataAsyncBcuTables = null;
                m_strFileFirmwareMapAsyncBcuTables = null;

                // sync variables
                m_clMspProgrammerAccessLock = new object();

                // log file
            	m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
                // The separator line marks a new programmer instance in the log.
                m_clLogFile.WriteLine("-------------------------------------------------",
                                        LogCategory.Information);
            }
            catch (Exception clException)
            {
                const string strMessage = "Creating programmer failed.";
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        } // end of Programmer


        /// <summary>
        /// Close connection and free resources.
        /// </summary>
        private void Close()
        {
            // Called at the end of each job after ResetDevice; it logs and calls Dispose.
            m_clLogFile.WriteLine(ToString() + ".Close()", LogCategory.Information);
            Dispose();
        } // end of Close

        /// <summary>
        /// Forwards protocol handler errors to this object's subscribers.
        /// </summary>
        private void m_clProtocolHandler_OnExceptionOccured(Exception clException)
        {
            ExceptionOccured(clException);
        } // end of m_clProtocolHandler_OnExceptionOccured

        /// <summary>
        /// Close connection and free resources.
        /// </summary>
        public void Dispose()
        {
            // Closes the static port shared by all instances and sets it to null, so a later Open
            // creates a new one; the logger is not touched, and a second Dispose only writes its
            // log line.
            m_clLogFile.WriteLine(ToString() + ".Dispose()");
            if (clSerialPort != null)
            {
                clSerialPort.Close();
                clSerialPort = null;
            }
        } // end of Dispose
        #endregion

        #region Delegates and Events


        public delegate void ExceptionOccuredEventHandler(Exception clException);
        public event ExceptionOccuredEventHandler OnExceptionOccured;
        /// <summary>
        /// Raised on the calling thread, which for the jobs is the worker thread, so handlers run
        /// there.
        /// </summary>
        void ExceptionOccured(Exception clException)
        {
            if (OnExceptionOccured != null)
            {
                OnExceptionOccured(clException);
            }
        }


        public delegate void BcuFirmwareProgressIndicationEventHandler(byte bProgressValue);
        public event BcuFirmwareProgressIndicationEventHandler OnBcuFirmwareProgressIndication;
        /// <summary>
        /// Values from 1 to 100 in fixed steps chosen by the firmware job.
        /// </summary>
        void BcuFirmwareIndicateProgress(byte bProgressValue)
        {
            if (OnBcuFirmwareProgressIndication != null)
            {
                OnBcuFirmwareProgressIndication(bProgressValue);
            }
        }


        public delegate void BcuFirmwareCompletedEventHandler();
        public event BcuFirmwareCompletedEventHandler OnBcuFirmwareCompleted;
        /// <summary>
        /// Raised once per firmware job from its finally, after cleanup.
        /// </summary>
        void BcuFirmwareCompleted()
        {
            if (OnBcuFirmwareCompleted != null)
            {
                OnBcuFirmwareCompleted();
            }
        }


        public delegate void BcuTablesProgressIndicationEventHandler(byte bProgressValue);
        public event BcuTablesProgressIndicationEventHandler OnBcuTablesProgressIndication;
        /// <summary>
        /// Values from 1 to 100 in fixed steps chosen by the table job.
        /// </summary>
        void BcuTablesIndicateProgress(byte bProgressValue)
        {
            if (OnBcuTablesProgressIndication != null)
            {
                OnBcuTablesProgressIndication(bProgressValue);
            }
        }


        public delegate void BcuTablesCompletedEventHandler();
        public event BcuTablesCompletedEventHandler OnBcuTablesCompleted;
        /// <summary>
        /// Raised once per table job from its finally, after the temporary files are deleted.
        /// </summary>
        void BcuTablesCompleted()
        {
            if (OnBcuTablesCompleted != null)
            {
                OnBcuTablesCompleted();
            }
        }
        #endregion
    }
}

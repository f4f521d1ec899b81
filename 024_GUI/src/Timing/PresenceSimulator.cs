using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using System.IO;
using System.Threading;
using UserExceptions;
using FileHandling.Logging;
using Configuration;
using AsynchronousSupporting;
using Timing.Exceptions;
using BcuInterfacing;

namespace Timing
{
    /// <summary>
    /// Implements a presence simulator that can record switch times of up to 2^14 communication objects.
    /// </summary>
    public class PresenceSimulator : AsynchronousSupport
    {
        #region class: PresenceSimulationInternal
        /// <summary>
        /// Represents the presence simulation together with its runtime data.
        /// </summary>
        internal class PresenceSimulationInternal
        {
            /// <summary>
            /// Presence simulation of configuration.
            /// </summary>
            public PresenceSimulation clPresenceSimulation;
            /// <summary>
            /// Runtime mode.
            /// </summary>
            public Mode enMode;
            /// <summary>
            /// Channels.
            /// </summary>
            public Channel[] aclChannels;

            /// <summary>
            /// Initializes an instance of this class.
            /// </summary>
            /// <param name="clPresenceSimulation">Presence simulation of configuration.</param>
            public PresenceSimulationInternal(PresenceSimulation clPresenceSimulation)
            {
                // Keeps the configuration object itself, so later changes such as SetRecordingMode
                // act on the same instance that m_clConfiguration.Write() persists.
                this.clPresenceSimulation = clPresenceSimulation;
                // Starts as Stopped; PersistenceRead in Init then overwrites it with the persisted
                // mode.
                enMode = Mode.Stopped;
                // Creates one internal channel per configuration channel at the same index, so
                // position n here always wraps position n of the configuration array.
                aclChannels = new Channel[clPresenceSimulation.aclChannels.Length];
                for (UInt32 dwPosition = 0; dwPosition < aclChannels.Length; dwPosition++)
                {
                    // The recording file is not opened here; Init assigns it later, and only for
                    // channels that have an external object reference.
                    aclChannels[dwPosition] = new Channel(clPresenceSimulation.aclChannels[dwPosition]);
                }
            }

            /// <summary>
            /// Represents a channel of the presence simulation.
            /// </summary>
            public class Channel : Scheduler.Channel
            {
                /// <summary>
                /// Channel of configuration.
                /// </summary>
                public PresenceSimulation.Channel clChannel;
                /// <summary>
                /// Recording file.
                /// </summary>
                public FileLoggerXml clRecordingFile;

                /// <summary>
                /// Initializes an instance of this class.
                /// </summary>
                /// <param name="clChannel">Channel of configuration.</param>
                public Channel(PresenceSimulation.Channel clChannel)
                {
                    this.clChannel = clChannel;
                    // Stays null unless Init opens a file for this channel; only channels that
                    // have a file are entered into the lookup dictionary, so only those reach
                    // SwitchTimeWrite.
                    clRecordingFile = null;
                }
            }
        }
        #endregion

        #region class: Statistic
        /// <summary>
        /// Represents the file statistic.
        /// </summary>
        public class Statistic
        {
            #region Fields

            /// <summary>
            /// Weekday.
            /// </summary>
            public DayOfWeek enWeekDay;
            /// <summary>
            /// Number of switch times.
            /// </summary>
            public UInt32 dwNumberOfSwitchTimes;
            /// <summary>
            /// Earliest switch time.
            /// </summary>
            public DateTime stEarliestSwitchTime;
            /// <summary>
            /// Latest switch time.
            /// </summary>
            public DateTime stLatestSwitchTime;
            /// <summary>
            /// Default switch time.
            /// </summary>
            public readonly DateTime cstDefaultSwitchTime = DateTime.MinValue;

            #endregion
            /// <summary>
            /// Initializes an instance of this class.
            /// </summary>
            public Statistic()
            {
                // Monday is just a placeholder; clGetStatistic sets the real weekday straight
                // after construction.
                enWeekDay = DayOfWeek.Monday;
                dwNumberOfSwitchTimes = 0;
                // DateTime.MinValue marks "no switch time seen yet"; RecordingFilesReOrganize
                // compares against cstDefaultSwitchTime so that the first in-window entry is
                // always taken as both earliest and latest.
                stEarliestSwitchTime = cstDefaultSwitchTime;
                stLatestSwitchTime = cstDefaultSwitchTime;
            }
        }
        #endregion

        #region class: TimerTrigger
        /// <summary>
        /// Data passed to the trigger timers.
        /// </summary>
        internal class TimerTrigger
        {
            /// <summary>
            /// Position of the timer reference.
            /// </summary>
            public Int32 sdwTimerReferencePosition;
            /// <summary>
            /// Channel.
            /// </summary>
            public PresenceSimulationInternal.Channel clChannelInternal;
            /// <summary>
            /// Object value.
            /// </summary>
            public Byte[] abObjectValue;
            /// <summary>
            /// Runtime mode.
            /// </summary>
            public Mode enMode;

            /// <summary>
            /// Initializes an instance of this class.
            /// </summary>
            public TimerTrigger()
            {
                // -1 marks a slot that is not assigned yet; the trigger methods overwrite it with
                // the real index in m_clTimerReferences before the timer starts.
                sdwTimerReferencePosition = -1;
                clChannelInternal = null;
                abObjectValue = null;
                enMode = Mode.Stopped;
            }
        }
        #endregion

        #region Constants

        /// <summary>
        /// File name of persistence.
        /// </summary>
        private const String m_cstrFileNamePersistence = "Persistence.xml";
        /// <summary>
        /// File name of log file.
        /// </summary>
        private const String m_cstrFileNameLogFile = "LogFile.txt";

        /// <summary>
        /// File name of recording (of a certain channel).
        /// </summary>
        private const String m_cstrFileNameRecording = "RecordingFile.xml";
        /// <summary>
        /// Search pattern to delete recording files only.
        /// </summary>
        private const String m_cstrSearchPatternRecordingFilesOnly = "*RecordingFile.xml";

        /// <summary>
        /// XML format version attribute name.
        /// </summary>
        private const String m_cstrXmlFormatVersionAttributeName = "version";
        /// <summary>
        /// XML format version attribute value of persistence.
        /// </summary>
        private const String m_cstrXmlFormatVersionAttributeValuePersistence = "1.0";

        /// <summary>
        /// XML declaration: version attribute value.
        /// </summary>
        private const String m_cstrXmlDeclarationVersionAttributeValue = "1.0";

        /// <summary>
        /// Prefix object reference external length [digit].
        /// </summary>
        private const UInt16 m_cwPrefixObjectReferenceExternalLength = 3;

        /// <summary>
        /// Timespan of one day.
        /// </summary>
        private readonly TimeSpan m_cstRecordingTimeSpanOneDay = new TimeSpan(23, 59, 59);
        /// <summary>
        /// Timespane of one week.
        /// </summary>
        private readonly TimeSpan m_cstRecordingTimeSpanOneWeek = new TimeSpan(6, 23, 59, 59);

        #endregion

        #region delegate: ExceptionOccuredEventHandler

        public delegate void ExceptionOccuredEventHandler(Exception clException);
        public event ExceptionOccuredEventHandler OnExceptionOccured = null;
        /// <summary>
        /// Raises the event only when someone has subscribed; otherwise the exception is dropped.
        /// Timer and event callbacks report through here because no caller is waiting to catch what
        /// they throw.
        /// </summary>
        private void ExceptionOccured(Exception clException)
        {
            if (OnExceptionOccured != null)
            {
                // The handler runs on whichever thread raised the error, for example a thread-pool
                // timer thread.
                OnExceptionOccured(clException);
            }
        }
        #endregion

        #region Enums

        /// <summary>
        /// Object state of play/record object.
        /// </summary>
        internal enum ObjectPlayRecordState : byte
        {
            /// <summary>
            /// Playing is requested.
            /// </summary>
            Playing = 0,
            /// <summary>
            /// Recording is requested.
            /// </summary>
            Recording = 1
        }

        /// <summary>
        /// Runtime mode of presence simulation.
        /// </summary>
        public enum Mode : byte
        {
            /// <summary>
            /// Scheduler - stopped.
            /// </summary>
            Stopped = 0,
            /// <summary>
            /// Scheduler - initializing for playing.
            /// </summary>
            Playing = 1,
            /// <summary>
            /// Scheduler - initializing for recording.
            /// </summary>
            Recording = 2
        }
        #endregion

        #region delegate: RuntimeModeIndicationHandler

        public delegate void RuntimeModeIndicationEventHandler(Mode enMode);
        public event RuntimeModeIndicationEventHandler OnRuntimeModeIndication = null;
        /// <summary>
        /// Called at the end of SchedulerInitialize, so subscribers see the new mode after the
        /// scheduler restart has been queued and before it has run.
        /// </summary>
        private void RuntimeModeIndication(Mode enMode)
        {
            m_clLogFile.WriteLine(this.ToString() + ".RuntimeModeIndication(); mode: " + enMode, LogCategory.Debug);

            if (OnRuntimeModeIndication != null)
            {
                // Raised only when a handler is attached; the debug log line above is written
                // either way.
                OnRuntimeModeIndication(enMode);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The configuration.
        /// </summary>
        private Config m_clConfiguration;

        /// <summary>
        /// Statistics of recording files.
        /// </summary>
        private List<Statistic> m_clRecordingFilesStatistics;

        /// <summary>
        /// Scheduler instance.
        /// </summary>
        private Scheduler m_clScheduler;

        #region Bi-directional

        /// <summary>
        /// Message endpoint instance.
        /// </summary>
        private BcuInterface m_clBcuInterface;

        /// <summary>
        /// Object number play record external.
        /// </summary>
        private UInt16 m_wObjectNumberPlayRecord;
        /// <summary>
        /// Object number stop external.
        /// </summary>
        private UInt16 m_wObjectNumberStop;

        /// <summary>
        /// Presence simulation channels by external objects.
        /// </summary>
        private Dictionary<UInt16, PresenceSimulationInternal.Channel> m_clPresenceSimulationChannelsByExternalObjects;

        #endregion

        /// <summary>
        /// Presence simulation internal.
        /// </summary>
        private PresenceSimulationInternal m_clPresenceSimulationInternal;

        #region Trigger methods

        /// <summary>
        /// Timer callback: indication (non-blocking).
        /// </summary>
        private TimerCallback m_clRuntimeModeChangeInternallyTriggerCallback;
        /// <summary>
        /// Lock RuntimeModeChangeInternallyTrigger().
        /// </summary>
        private Object m_clRuntimeModeChangeInternallyLock;
        /// <summary>
        /// Timer callback: commit asynchronously.
        /// </summary>
        private TimerCallback m_clSwitchTimeWriteTriggerCallback;
        /// <summary>
        /// Lock SwitchTimeWriteTrigger().
        /// </summary>
        private Object m_clSwitchTimeWriteLock;
        /// <summary>
        /// Timer references.
        /// </summary>
        private List<Timer> m_clTimerReferences;

        /// <summary>
        /// Timer callback: initialize scheduler.
        /// </summary>
        private TimerCallback m_clSchedulerInitializeTriggerCallback;
        /// <summary>
        /// Timer for trigger: initialize scheduler.
        /// </summary>
        private Timer m_clSchedulerInitializeTriggerTimer;

        /// <summary>
        /// Timer callback: auto stop of recording.
        /// </summary>
        private TimerCallback m_clRecordingAutoStopTriggerCallback;
        /// <summary>
        /// Timer for trigger: auto stop of recording.
        /// </summary>
        private Timer m_clRecordingAutoStopTriggerTimer;

        #endregion

        #region Lock objects

        /// <summary>
        /// Lock for process.
        /// </summary>
        private Object m_clProcessLock;

        /// <summary>
        /// Lock members related to recording files.
        /// </summary>
        private Object m_clRecordingFilesLock;

        #endregion

        #region Folder/file

        /// <summary>
        /// Base directory.
        /// </summary>
        private String m_strDirectoryBase;

        /// <summary>
        /// Path file of persistence.
        /// </summary>
        private String m_strFilePersistence;

        /// <summary>
        /// Path file of log file.
        /// </summary>
        private FileLoggerTxt m_clLogFile;
        
        #endregion

        #endregion

        #region Methods

        #region Creation/Initialization

        /// <summary>
        /// Initializes an instance of the PresenceSimulator class.
        /// </summary>
        /// <param name="clConfiguration">Configuration (layout, function block instances, interconnect info).</param>
        /// <param name="clBcuInterface">Message endpoint to communicate with one XP100.</param>
        /// <param name="strDirectoryBase">Path to folder where simulator related data shall be stored.</param>
        /// <param name="enLogLevel">Log level of log file.</param>
        public PresenceSimulator(Config clConfiguration, BcuInterface clBcuInterface, String strDirectoryBase, LogLevel enLogLevel)
        {
            // Any failure during construction, including the two explicit null checks, is wrapped
            // once more in a PresenceSimulatorException with a generic message.
            try
            {
                #region Store reference

                if (clConfiguration != null)
                {
                    m_clConfiguration = clConfiguration;
                }
                else
                {
                    throw new PresenceSimulatorException("There is not provided a valid configuration.");
                }

                if (clBcuInterface != null)
                {
                    m_clBcuInterface = clBcuInterface;
                }
                else
                {
                    throw new PresenceSimulatorException("There is not provided a valid MSP interface.");
                }

                // Creates the base directory when it is missing, because the persistence file, the
                // log file and every recording file are created inside it.
                if (!Directory.Exists(strDirectoryBase))
                {
                    Directory.CreateDirectory(strDirectoryBase);
                }
                m_strDirectoryBase = strDirectoryBase;
                // The persistence file sits directly in the base directory under the fixed name
                // Persistence.xml.
                m_strFilePersistence = Path.Combine(strDirectoryBase, m_cstrFileNamePersistence);

                #endregion

                #region Member initialization

                // UInt16.MaxValue means "no object assigned". RuntimeModeChange skips the BCU
                // write for it, and because incoming object numbers are bytes (0 to 255) an
                // unassigned value of 65535 can never match in m_clBcuInterface_OnObjectUpdated.
                m_wObjectNumberPlayRecord = UInt16.MaxValue;
                m_wObjectNumberStop = UInt16.MaxValue;

                // Filled by Init with one entry per channel that has an external object reference;
                // RecordingFilesCleanUp and the object update handler both rely on it.
                m_clPresenceSimulationChannelsByExternalObjects = new Dictionary<UInt16, PresenceSimulationInternal.Channel>();
                // Remains null until Init finds a PresenceSimulation unit in the configuration.
                m_clPresenceSimulationInternal = null;

                #endregion

                #region Trigger methods

                // Each callback delegate is created once here and reused for every timer instance
                // of its kind.
                m_clSchedulerInitializeTriggerCallback = new TimerCallback(OnSchedulerInitializeTrigger);
                m_clSchedulerInitializeTriggerTimer = null;

                m_clRecordingAutoStopTriggerCallback = new TimerCallback(OnRecordingAutoStopTrigger);
                m_clRecordingAutoStopTriggerTimer = null;

                m_clRuntimeModeChangeInternallyTriggerCallback = new TimerCallback(OnRuntimeModeChangeInternallyTrigger);
                // Serializes RuntimeModeChangeInternally; RecordingFilesClear also takes it so
                // that it can change the mode without another change slipping in.
                m_clRuntimeModeChangeInternallyLock = new Object();
                m_clSwitchTimeWriteTriggerCallback = new TimerCallback(OnSwitchTimeWriteTrigger);
                m_clSwitchTimeWriteLock = new Object();
                // Slot list for one-shot timers: a null entry is a free slot. Each fired callback
                // disposes its own timer and sets its slot back to null so that the slot can be
                // reused.
                m_clTimerReferences = new List<Timer>();

                #endregion

                #region Lock objects

                m_clProcessLock = new Object();

                m_clRecordingFilesLock = new Object();
                m_clRecordingFilesStatistics = new List<Statistic>();
                
                #endregion

                // The text log lives in the base directory and filters entries by the given log
                // level.
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);

                m_clLogFile.WriteLine("-------------------------------------------------", LogCategory.Debug);

                // The scheduler shares the log file; its process indications lead to Process, and
                // its exceptions are forwarded through this class's OnExceptionOccured event.
                m_clScheduler = new Scheduler(m_clLogFile);
                m_clScheduler.OnProcessIndication += new Scheduler.ProcessIndicationEventHandler(m_clScheduler_OnProcessIndication);
                m_clScheduler.OnExceptionOccured += new Scheduler.ExceptionOccuredEventHandler(m_clScheduler_OnExceptionOccured);

                // Every object update from the BCU goes through m_clBcuInterface_OnObjectUpdated,
                // which handles the mode objects and the value recording.
                m_clBcuInterface.OnObjectUpdated += new BcuInterface.ObjectUpdatedEventHandler(m_clBcuInterface_OnObjectUpdated);
            }
            catch (Exception clException)
            {
                // The original exception is kept as the inner exception so that the cause stays
                // visible.
                String strException = "Creating presence simulator failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        #endregion

        #region Trigger methods

        #region RuntimeModeChangeInternally()/OnRuntimeModeChangeInternallyTrigger()

        /// <summary>
        /// Timer method to trigger changement of runtime mode internally (non-blocking, timer is disposed).
        /// </summary>
        /// <param name="enMode">Mode.</param>
        private void RuntimeModeChangeInternallyTrigger(Mode enMode)
        {
            // Reserves a slot in m_clTimerReferences and starts a timer that fires at once, so
            // that the mode change runs on a thread-pool thread and not on the caller's thread.
            try
            {
                // THREAD SAFE -- START
                lock (m_clTimerReferences)
                {
                Boolean boTimerReferenceFree = false;
                Int32 sdwTimerReferencePosition;
                // Searches for the first free (null) slot. For slots [T, null, T] the loop stops
                // at 1; for [T, T] it ends with the position at 2, which equals Count.
                for (sdwTimerReferencePosition = 0; sdwTimerReferencePosition < m_clTimerReferences.Count; sdwTimerReferencePosition++)
                {
                    if (m_clTimerReferences[sdwTimerReferencePosition] == null)
                    {
                        boTimerReferenceFree = true;
                        break;
                    }
                }

                if (!boTimerReferenceFree)
                {
                    // When no free slot exists the position equals Count, so Insert at that
                    // position appends a new slot at the end.
                    m_clTimerReferences.Insert(sdwTimerReferencePosition, null);
                }

                TimerTrigger clTimerTrigger = new TimerTrigger();
                // The slot index travels with the trigger so that the callback can find and
                // dispose its own timer.
                clTimerTrigger.sdwTimerReferencePosition = sdwTimerReferencePosition;
                clTimerTrigger.enMode = enMode;

                // A due time of 0 with an infinite period fires once, immediately. The callback
                // locks m_clTimerReferences, which is still held here, so it waits until the timer
                // reference has been stored in its slot.
                Timer clTimer = new Timer(m_clRuntimeModeChangeInternallyTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);

                // Store timer reference in a "thread safe" manner
                m_clTimerReferences[sdwTimerReferencePosition] = clTimer;
                }
                // THREAD SAFE -- END
            }
            catch (Exception clException)
            {
                // Failures here are thrown to the caller, unlike those in the callback, which go
                // to OnExceptionOccured.
                String strException = "RuntimeModeChangeInternallyTrigger() failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Message method to trigger changement of runtime mode internally (non-blocking).
        /// </summary>
        /// <param name="clTimerTriggerAsObject">TimerTrigger instance.</param>
        private void OnRuntimeModeChangeInternallyTrigger(Object clTimerTriggerAsObject)
        {
            // Runs on a thread-pool thread; it releases its timer slot first and then performs the
            // mode change.
            try
            {
                // An exact type match is required; a derived type would also be rejected.
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

                    lock (m_clTimerReferences)
                    {
                        // The slot is cleared under the same lock used when it was filled, so a
                        // concurrent trigger can reuse it straight away.
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }

                    // The mode change happens outside the timer list lock, so new triggers can be
                    // queued while it runs.
                    RuntimeModeChangeInternally(clTimerTrigger.enMode);
                }
                else
                {
                    throw new PresenceSimulatorException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
                }
            }
            catch (Exception clException)
            {
                // Nobody waits for this callback, so errors are reported only through the
                // OnExceptionOccured event.
                String strException = "OnRuntimeModeChangeInternallyTrigger() failed.";
                ExceptionOccured(new PresenceSimulatorException(strException, clException));
            }
        }

        #endregion

        #region SwitchTimeWriteTrigger()/OnSwitchTimeWriteTrigger()

        /// <summary>
        /// Timer method to trigger commit (non-blocking, timer is disposed).
        /// </summary>
        /// <param name="clChannelInternal">Channel</param>
        /// <param name="abObjectValue">Object value to be committed.</param>
        private void SwitchTimeWriteTrigger(PresenceSimulationInternal.Channel clChannelInternal, Byte[] abObjectValue)
        {
            // Uses the same slot scheme as RuntimeModeChangeInternallyTrigger, but the trigger
            // carries a channel and a value to be recorded instead of a mode.
            try
            {
                // THREAD SAFE -- START
                lock (m_clTimerReferences)
                {
                Boolean boTimerReferenceFree = false;
                Int32 sdwTimerReferencePosition;
                // The first null slot is reused; with none free, the position ends at Count and
                // the Insert below appends.
                for (sdwTimerReferencePosition = 0; sdwTimerReferencePosition < m_clTimerReferences.Count; sdwTimerReferencePosition++)
                {
                    if (m_clTimerReferences[sdwTimerReferencePosition] == null)
                    {
                        boTimerReferenceFree = true;
                        break;
                    }
                }

                if (!boTimerReferenceFree)
                {
                   // The position equals Count at this point, so Insert adds the new slot at the
                   // end of the list.
                   m_clTimerReferences.Insert(sdwTimerReferencePosition, null);
                }

                TimerTrigger clTimerTrigger = new TimerTrigger();
                clTimerTrigger.sdwTimerReferencePosition = sdwTimerReferencePosition;
                clTimerTrigger.clChannelInternal = clChannelInternal;
                // Only the array reference is stored, so SwitchTimeWrite later masks the caller's
                // array in place.
                clTimerTrigger.abObjectValue = abObjectValue;

                // A one-shot timer that fires immediately; the write itself runs on a thread-pool
                // thread.
                Timer clTimer = new Timer(m_clSwitchTimeWriteTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);

                // Store timer reference in a "thread safe" manner
                m_clTimerReferences[sdwTimerReferencePosition] = clTimer;
                }
                // THREAD SAFE -- END
            }
            catch (Exception clException)
            {
                String strException = "SwitchTimeWriteTrigger() failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Message method to trigger commit (non-blocking).
        /// </summary>
        /// <param name="clTimerTriggerAsObject">TimerTrigger instance.</param>
        private void OnSwitchTimeWriteTrigger(Object clTimerTriggerAsObject)
        {
            // Frees its timer slot first, then appends the value to the channel's recording file.
            try
            {
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

                    lock (m_clTimerReferences)
                    {
                        // The slot was filled under this lock, so the timer reference is present
                        // by the time the callback gets here.
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }

                    // Errors from the write are caught below and reported through
                    // OnExceptionOccured.
                    SwitchTimeWrite(clTimerTrigger.clChannelInternal, clTimerTrigger.abObjectValue);
                }
                else
                {
                    throw new PresenceSimulatorException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
                }
            }
            catch (Exception clException)
            {
                String strException = "OnSwitchTimeWriteTrigger() failed.";
                // Raised only as an event, because no caller is waiting on this timer thread.
                ExceptionOccured(new PresenceSimulatorException(strException, clException));
            }
        }

        #endregion

        #region SchedulerInitializeTriggerDispose()/SchedulerInitializeTrigger()/OnSchedulerInitializeTrigger()

        /// <summary>
        /// Disposes scheduler channel initialize timer.
        /// </summary>
        private void SchedulerInitializeTriggerDispose()
        {
            // Disposing the timer cancels an initialization that has not fired yet; null marks
            // that none is pending.
            try
            {
                if (m_clSchedulerInitializeTriggerTimer != null)
                {
                    m_clSchedulerInitializeTriggerTimer.Dispose();
                    m_clSchedulerInitializeTriggerTimer = null;
                }
            }
            catch (Exception clException)
            {
                String strException = "SchedulerInitializeTriggerDispose() failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Timer method to trigger initializiation of scheduler (non-blocking, timer is disposed).
        /// </summary>
        /// <param name="aclChannels">Channels.</param>
        /// <param name="stDelay">Time delay.</param>
        private void SchedulerInitializeTrigger(PresenceSimulationInternal.Channel[] aclChannels, TimeSpan stDelay)
        {
            try
            {
                // Only one scheduler initialization can be pending at a time: a new request
                // replaces an earlier one that has not fired.
                SchedulerInitializeTriggerDispose();
                // The delay is converted to whole milliseconds, for example TwoMinutes gives
                // 120000. The channels array is passed as the callback state.
                m_clSchedulerInitializeTriggerTimer = new Timer(m_clSchedulerInitializeTriggerCallback, aclChannels, (Int32)stDelay.TotalMilliseconds, Timeout.Infinite);
            }
            catch (Exception clException)
            {
                String strException = "SchedulerInitializeTrigger() failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Message method to trigger initializiation of scheduler (non-blocking).
        /// </summary>
        /// <param name="clChannelsAsObject">Array of PresenceSimulation.Channel instances.</param>
        private void OnSchedulerInitializeTrigger(Object clChannelsAsObject)
        {
            try
            {
                // The state must be exactly a PresenceSimulationInternal.Channel array; anything
                // else raises a SchedulerException, which is reported through the event.
                if (clChannelsAsObject.GetType() == typeof(PresenceSimulationInternal.Channel[]))
                {
                    PresenceSimulationInternal.Channel[] aclChannels = (PresenceSimulationInternal.Channel[])clChannelsAsObject;
                    // Clears the field before initializing so that SchedulerInitializeTrigger sees
                    // no pending timer.
                    SchedulerInitializeTriggerDispose();
                    // An empty array (used for Stopped and Recording) leaves the scheduler with
                    // nothing to play.
                    m_clScheduler.Init(aclChannels);
                }
                else
                {
                    throw new SchedulerException("Unknown type: " + clChannelsAsObject.GetType());
                }
            }
            catch (Exception clException)
            {
                String strException = "OnSchedulerInitializeTrigger() failed.";
                ExceptionOccured(new PresenceSimulatorException(strException, clException));
            }
        }

        #endregion

        #region RecordingAutoStopTriggerDispose()/RecordingAutoStopTrigger()/OnRecordingAutoStopTrigger()

        /// <summary>
        /// Disposes recording auto stop timer.
        /// </summary>
        private void RecordingAutoStopTriggerDispose()
        {
            // Cancels a pending auto stop; SchedulerInitialize calls it on every mode change, so
            // leaving Recording drops the timer.
            try
            {
                if (m_clRecordingAutoStopTriggerTimer != null)
                {
                    m_clRecordingAutoStopTriggerTimer.Dispose();
                    m_clRecordingAutoStopTriggerTimer = null;
                }
            }
            catch (Exception clException)
            {
                String strException = "RecordingAutoStopTriggerDispose() failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Timer method to auto stop recording (non-blocking, timer is disposed).
        /// </summary>
        private void RecordingAutoStopTrigger()
        {
            // Arms a single auto-stop timer for the configured recording span, replacing any timer
            // that was armed before.
            try
            {
                RecordingAutoStopTriggerDispose();

                TimeSpan stDelay;
                switch (m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan)
                {
                    case RecordingTimeSpan.OneDay:
                        // 23:59:59 gives 86,399,000 ms; the one-week span of 6 days 23:59:59 gives
                        // 604,799,000 ms, which still fits the Int32 cast below.
                        stDelay = m_cstRecordingTimeSpanOneDay;
                        break;
                    case RecordingTimeSpan.OneWeek:
                        stDelay = m_cstRecordingTimeSpanOneWeek;
                        break;
                    default:
                        throw new PresenceSimulatorException("Not supported recording time span: " + m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan);
                }
                // A one-shot timer with no state; OnRecordingAutoStopTrigger ignores its argument.
                m_clRecordingAutoStopTriggerTimer = new Timer(m_clRecordingAutoStopTriggerCallback, null, (Int32)stDelay.TotalMilliseconds, Timeout.Infinite);
            }
            catch (Exception clException)
            {
                String strException = "RecordingAutoStopTrigger() failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Message method to auto stop recording (non-blocking).
        /// </summary>
        /// <param name="clDummyObject">Dummy object.</param>
        private void OnRecordingAutoStopTrigger(Object clDummyObject)
        {
            try
            {
                // The timer is disposed before RecordingAutoStop runs, so the Continuing branch
                // can arm a fresh one.
                RecordingAutoStopTriggerDispose();
                RecordingAutoStop();
            }
            catch (Exception clException)
            {
                String strException = "OnRecordingAutoStopTrigger() failed.";
                ExceptionOccured(new PresenceSimulatorException(strException, clException));
            }
        }

        #endregion

        #endregion

        #region RecordingAutoStop()/RecordingFilesCleanUp()/RecordingFilesReOrganize()/RecordingFilesClear()

        /// <summary>
        /// Stops recording automatically.
        /// </summary>
        private void RecordingAutoStop()
        {
            // Valid only while recording; any other mode raises an exception that reaches
            // OnExceptionOccured through the timer callback.
            try
            {
                if (m_clPresenceSimulationInternal.enMode != Mode.Recording)
                {
                    throw new PresenceSimulatorException("Invalid runtime mode of presence simulation: " + m_clPresenceSimulationInternal.enMode);
                }

                switch (m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingMode)
                {
                    case RecordingMode.AutoStop:

                        // Sends the stop indication to the BCU, but the internal switch to Stopped
                        // is only queued on a timer, so the reorganization below runs without
                        // waiting for it.
                        RuntimeModeChange(Mode.Stopped);
                        RecordingFilesReOrganize();

                        break;

                    case RecordingMode.Continuing:
                        
                        // This implies some strange behaviour, because the recording does not stop, but
                        // actually recording is auto stopped and restarted again after re-organization!!!
                        RuntimeModeChangeInternally(Mode.Stopped);
                        // Between the internal stop and the restart, the files are trimmed to the
                        // recording window, which yields the sliding buffer described on
                        // RecordingFilesReOrganize.
                        RecordingFilesReOrganize();
                        RuntimeModeChangeInternally(Mode.Recording);

                        // Re-arms the auto stop so that the next span ends with another
                        // reorganization.
                        RecordingAutoStopTrigger();

                        break;

                    default:
                        throw new PresenceSimulatorException("Not supported recording mode: " + m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingMode);
                }
            }
            catch (Exception clException)
            {
                String strException = "Auto stop recording failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Sets (persisted) recording mode.
        /// </summary>
        public void SetRecordingMode(RecordingMode enRecordingMode)
        {
            // Changing the recording mode while recording stops internally, stores the setting,
            // writes the configuration and restarts recording; in Playing or Stopped only the
            // setting changes.
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".SetRecordingMode(); mode: " + enRecordingMode, LogCategory.Debug);

                Mode enModeOfPresenceSimulation = m_clPresenceSimulationInternal.enMode;

                switch (enModeOfPresenceSimulation)
                {
                    case Mode.Stopped:
                        break;
                    case Mode.Playing:
                        break;
                    case Mode.Recording:
                        // The internal variant changes the mode without a BCU indication, so the
                        // BCU keeps showing Recording during the restart.
                        RuntimeModeChangeInternally(Mode.Stopped);
                        break;
                    default:
                        throw new PresenceSimulatorException("Not supported runtime mode: " + enModeOfPresenceSimulation);
                }

                m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingMode = enRecordingMode;
                // Persists the whole configuration, including the changed recording mode.
                m_clConfiguration.Write();

                if (enModeOfPresenceSimulation == Mode.Recording)
                {
                    // Restarting through SchedulerInitialize also arms a new auto-stop timer that
                    // counts from now.
                    RuntimeModeChangeInternally(Mode.Recording);
                }
            }
            catch (Exception clException)
            {
                String strException = "Setting recording mode failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Gets recording mode.
        /// </summary>
        /// <returns>Recording mode.</returns>
        public RecordingMode enGetRecordingMode()
        {
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".enGetRecordingMode()", LogCategory.Debug);

                // Read straight from the configuration object that SetRecordingMode updates.
                return m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingMode;
            }
            catch (Exception clException)
            {
                String strException = "Getting recording mode failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// A linear search by weekday; when the weekday is missing, a new zeroed statistic is
        /// appended and returned. Because entries are added only here, the list holds at most one
        /// statistic per weekday, so at most seven.
        /// </summary>
        private Statistic clGetStatistic(List<Statistic> clStatistics, DayOfWeek enWeekDay)
        {
            try
            {
                foreach (Statistic clCurrentStatistic in clStatistics)
                {
                    if (clCurrentStatistic.enWeekDay == enWeekDay)
                    {
                        return clCurrentStatistic;
                    }
                }

                Statistic clStatistic = new Statistic();
                clStatistic.enWeekDay = enWeekDay;
                    
                clStatistics.Add(clStatistic);
                return clStatistic;
            }
            catch (Exception clException)
            {
                String strException = "Getting statistic failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Gets statistics.
        /// </summary>
        /// <returns>Statistics.</returns>
        private Statistic[] aclGetStatistics()
        {
            // In Stopped mode the files are reorganized first to refresh the statistics; in
            // Playing or Recording the statistics from the last reorganization are returned. The
            // result is null when there are no statistics or when an error occurred.
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".aclGetStatistics()", LogCategory.Debug);

                Mode enMode = m_clPresenceSimulationInternal.enMode;

                if (enMode == Mode.Stopped)
                {
                    // Playing mode reorganizes inside SchedulerInitialize, so the cached
                    // statistics are already current after a switch to Playing.
                    RecordingFilesReOrganize();
                }

                if (m_clRecordingFilesStatistics.Count > 0)
                {
                    // Sorts a copy so that the shared statistics list keeps its own order.
                    Statistic[] aclStatisticsSorted = m_clRecordingFilesStatistics.ToArray();
                    // The order comes from ComparerStatisticLatestFirst.
                    Array.Sort(aclStatisticsSorted, new ComparerStatisticLatestFirst());
                    return aclStatisticsSorted;
                }
                else
                {
                    return null;
                }
            }
            catch(Exception clException)
            {
                String strException = "Gettings Statistics failed.";
                PresenceSimulatorException clPresenceSimulatorException = new PresenceSimulatorException(strException, clException);
                // Errors are handed to the asynchronous exception delegate when one is set, and
                // the method then returns null instead of throwing.
                if (m_clAsynchronousException != null)
                {
                    m_clAsynchronousException(clPresenceSimulatorException);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets statistics asynchronously.
        /// </summary>
        /// <param name="clInputData">Input data (not used).</param>
        public void aclGetStatistics(Object[] clInputData)
        {
            // Entry point with an object array parameter whose result is stored in m_aclReturnData
            // instead of being returned.
            m_aclReturnData = aclGetStatistics();
        }

        /// <summary>
        /// Deletes recording files of channels without object reference external.
        /// </summary>
        /// <remarks>
        /// Shall be called after reading the persistence.
        /// </remarks>
        private void RecordingFilesCleanUp()
        {
            // Recording file names start with the channel's external object reference as three
            // digits, for example 012_RecordingFile.xml. A file is deleted when no channel in the
            // dictionary has that reference, when its name is shorter than three characters, or
            // when its prefix is not a number.
            try
            {
                // THREAD SAFE -- START
                lock (m_clRecordingFilesLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".RecordingFilesCleanUp()", LogCategory.Debug);

                    // The pattern also matches a bare RecordingFile.xml; its prefix "Rec" fails to
                    // parse, and that file is deleted in the FormatException branch.
                    String[] astrFilePaths = Directory.GetFiles(m_strDirectoryBase, m_cstrSearchPatternRecordingFilesOnly);
                    foreach (String strFilePath in astrFilePaths)
                    {
                        String strFileName = Path.GetFileName(strFilePath);
                        try
                        {
                            if (strFileName.Length >= m_cwPrefixObjectReferenceExternalLength)
                            {
                                String strObjectReferenceExternalAsString = strFileName.Substring(0, m_cwPrefixObjectReferenceExternalLength);
                                // For example "012" parses to 12, and the file is kept only if
                                // Init registered a channel whose external reference is 12.
                                UInt16 wObjectReferenceExternal = UInt16.Parse(strObjectReferenceExternalAsString);
                                if (!m_clPresenceSimulationChannelsByExternalObjects.ContainsKey(wObjectReferenceExternal))
                                {
                                    File.Delete(strFilePath);
                                }
                            }
                            else
                            {
                                File.Delete(strFilePath);
                            }
                        }
                        catch (FormatException)
                        {
                            // A prefix that is not numeric means the file cannot belong to any
                            // channel, so it is deleted.
                            File.Delete(strFilePath);
                        }
                    }
                }
                // THREAD SAFE -- END
            }
            catch (Exception clException)
            {
                String strException = "Cleaning up recording files failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Sorts entries in the sense of a FIFO like buffer. The oldest entries are deleted until
        /// the recording timespan of one day or one week respectively is completely filled up.
        /// </summary>
        /// <remarks>
        /// Shall be called before initializing scheduler.
        /// </remarks>
        private void RecordingFilesReOrganize()
        {
            // The oldest recording file sorted first sets the time window [latest − span, latest].
            // Each file is then walked from its newest entry backwards, counting in-window entries
            // per weekday, until the first out-of-window entry; that entry and everything before
            // it are deleted. The entries in a file are assumed to be in chronological order.
            try
            {
                // THREAD SAFE -- START
                lock (m_clRecordingFilesLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".RecordingFilesReOrganize()", LogCategory.Debug);

                    String[] astrRecordingFilesPaths = Directory.GetFiles(m_strDirectoryBase, m_cstrSearchPatternRecordingFilesOnly);
                    // The file order comes from ComparerSwitchTimeLatestFirst; the window is fixed
                    // by the first file in this order that has entries.
                    Array.Sort(astrRecordingFilesPaths, new ComparerSwitchTimeLatestFirst());

                    List<Statistic> clRecordingFilesStatistics = new List<Statistic>();

                    DateTime stRecordingTimeSpanLatest = DateTime.MinValue;   // End of recording timespan
                    DateTime stRecordingTimeSpanEarliest = DateTime.MinValue; // Start of recording timespan
                    // This placeholder is always replaced by the switch below or the method
                    // throws.
                    TimeSpan stRecordingTimeSpan = TimeSpan.MinValue;         // Recording timespan
                    switch (m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan)
                    {
                        case RecordingTimeSpan.OneDay:
                            stRecordingTimeSpan = m_cstRecordingTimeSpanOneDay;
                            break;
                        case RecordingTimeSpan.OneWeek:
                            stRecordingTimeSpan = m_cstRecordingTimeSpanOneWeek;
                            break;
                        default:
                            throw new PresenceSimulatorException("Not supported recording time span: " + m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan);
                    }

                    foreach (String strRecordingFilesPath in astrRecordingFilesPaths)
                    {
                        XmlNodeList clRecordingFileEntries = clGetRecordingFileEntries(strRecordingFilesPath);
                        // Counts down from Count to 1, so index sdwEntryCount − 1 visits entries
                        // from newest to oldest.
                        for (Int32 sdwEntryCount = clRecordingFileEntries.Count; sdwEntryCount > 0; sdwEntryCount--)
                        {
                            // True only until the first entry is seen; the window is fixed once
                            // and then used for every file.
                            if (stRecordingTimeSpanEarliest == DateTime.MinValue || stRecordingTimeSpanLatest == DateTime.MinValue)
                            {
                                // Uses the last entry of the current file as the window end. For
                                // example, with a latest time of Monday 10:00:00 and OneDay, the
                                // earliest time becomes Sunday 10:00:01.
                                stRecordingTimeSpanLatest = stExtractTimeStamp(clRecordingFileEntries[clRecordingFileEntries.Count - 1]);
                                stRecordingTimeSpanEarliest = stRecordingTimeSpanLatest - stRecordingTimeSpan;
                            }

                            // The entry at index sdwEntryCount − 1; each entry is parsed from its
                            // TimeStamp child.
                            DateTime stSwitchTimeDateTime = stExtractTimeStamp(clRecordingFileEntries[sdwEntryCount - 1]);
                            // The weekday statistic is created even for out-of-window entries;
                            // those keep a count of zero and are removed afterwards.
                            Statistic clStatistic = clGetStatistic(clRecordingFilesStatistics, stSwitchTimeDateTime.DayOfWeek);

                            // Both bounds are inclusive, so an entry exactly at the earliest or
                            // latest time is kept.
                            if (stSwitchTimeDateTime >= stRecordingTimeSpanEarliest && stSwitchTimeDateTime <= stRecordingTimeSpanLatest)
                            {
                                #region Update statistics

                                // The default value forces the first in-window entry to be taken;
                                // after that only later times replace the latest switch time.
                                if (clStatistic.stLatestSwitchTime == clStatistic.cstDefaultSwitchTime ||
                                    clStatistic.stLatestSwitchTime < stSwitchTimeDateTime)
                                {
                                    clStatistic.stLatestSwitchTime = stSwitchTimeDateTime;
                                }

                                // Mirrors the latest-time rule: the default value or an earlier
                                // time replaces the earliest switch time.
                                if (clStatistic.stEarliestSwitchTime == clStatistic.cstDefaultSwitchTime ||
                                    clStatistic.stEarliestSwitchTime > stSwitchTimeDateTime)
                                {
                                    clStatistic.stEarliestSwitchTime = stSwitchTimeDateTime;
                                }

                                clStatistic.dwNumberOfSwitchTimes++;

                                #endregion
                            }
                            else
                            {
                                // Removes the first sdwEntryCount children of the root, which are
                                // this entry and every older one. For example, if the second of
                                // five entries is outside the window, the count is 2 and the first
                                // two entries go.
                                DeleteRecordingFileEntries(strRecordingFilesPath, sdwEntryCount);
                                // Entries older than this one were just deleted, so nothing is
                                // left in this file to count.
                                break; // go to next recording file
                            }
                        }

                        // Drops weekday statistics that collected no in-window switch times, such
                        // as those created for deleted entries.
                        for (Int32 sdwPosition = 0; sdwPosition < clRecordingFilesStatistics.Count; sdwPosition++)
                        {
                            if (clRecordingFilesStatistics[sdwPosition].dwNumberOfSwitchTimes == 0)
                            {
                                clRecordingFilesStatistics.RemoveAt(sdwPosition);
                            }
                        }
                    }

                    // The statistics are replaced only at the end, so a failure part-way leaves
                    // the previous statistics in place.
                    m_clRecordingFilesStatistics = clRecordingFilesStatistics;
                }
                // THREAD SAFE -- END
            }
            catch (Exception clException)
            {
                String strException = "Reorganizing recording files failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Clears all recording files.
        /// </summary>
        public void RecordingFilesClear()
        {
            // Takes the mode lock before the recording files lock, the same order in which
            // RuntimeModeChangeInternally reaches them through SchedulerInitialize; both locks are
            // re-entrant for this thread.
            try
            {
                // THREAD SAFE -- START
                lock (m_clRuntimeModeChangeInternallyLock)
                lock (m_clRecordingFilesLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".RecordingFilesClear()", LogCategory.Debug);

                    Mode enModeOfPresenceSimulation = m_clPresenceSimulationInternal.enMode;

                    switch (enModeOfPresenceSimulation)
                    {
                        case Mode.Stopped:
                            break;
                        case Mode.Playing:
                            // Playing stops through the public path, which notifies the BCU and
                            // queues the internal change on a timer.
                            RuntimeModeChange(Mode.Stopped);
                            break;
                        case Mode.Recording:
                            // Recording stops internally at once, without a BCU indication, and is
                            // restored after the files are deleted.
                            RuntimeModeChangeInternally(Mode.Stopped);
                            break;
                        default:
                            throw new PresenceSimulatorException("Not supported runtime mode: " + enModeOfPresenceSimulation);
                    }

                    String[] astrRecordingFilesPaths = Directory.GetFiles(m_strDirectoryBase, m_cstrSearchPatternRecordingFilesOnly);
                    foreach (String strRecordingFilesPath in astrRecordingFilesPaths)
                    {
                        // Deletes every file that matches the recording pattern, including files
                        // of channels that are no longer configured.
                        File.Delete(strRecordingFilesPath);
                    }

                    // Statistics are cleared too
                    m_clRecordingFilesStatistics.Clear();

                    if (enModeOfPresenceSimulation == Mode.Recording)
                    {
                        // Restarting recording goes through SchedulerInitialize, which arms a new
                        // auto-stop window starting now.
                        RuntimeModeChangeInternally(Mode.Recording);
                    }
                }
                // THREAD SAFE -- END
            }
            catch (Exception clException)
            {
                String strException = "Clearing recording files failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        #endregion

        #region RuntimeModeChangeInternally()/RuntimeModeChange()/SchedulerInitialize()

        /// <summary>
        /// Changes runtime mode internally.
        /// Do not call this method at runtime out of this class (except in Init()), because
        /// runtime mode indication will be sent to BCU and inconsistency may occur.
        /// </summary>
        /// <param name="enMode">Mode.</param>
        private void RuntimeModeChangeInternally(Mode enMode)
        {
            // Does nothing when the mode is unchanged; otherwise it stores the mode, persists it
            // so a restart resumes in it, and then reinitializes the scheduler for it.
            try
            {
                // THREAD SAFE -- START
                lock (m_clRuntimeModeChangeInternallyLock)
                {
                    if (m_clPresenceSimulationInternal.enMode != enMode)
                    {
                        m_clPresenceSimulationInternal.enMode = enMode;
                        // Persisting before the scheduler restart means a failure during
                        // initialization still leaves the new mode on disk.
                        PersistenceWrite();
                        SchedulerInitialize();
                    }
                }
                // THREAD SAFE -- END
            }
            catch (Exception clException)
            {
                String strException = "Changing runtime mode (internally) failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Changes runtime mode.
        /// As result of this method a runtime mode indication is sent to BCU.
        /// </summary>
        /// <param name="enMode">Mode.</param>
        public void RuntimeModeChange(Mode enMode)
        {
            // Maps the mode to a BCU object and value: Playing writes 0 and Recording writes 1 to
            // the play/record object, and Stopped writes 0 to the stop object. It then queues the
            // internal mode change on a timer.
            try
            {
                UInt16 wObjectNumberExternal = UInt16.MaxValue;
                Byte[] abObjectValue = new Byte[1] { 0 };
                switch (enMode)
                {
                    case Mode.Playing:
                        wObjectNumberExternal = m_wObjectNumberPlayRecord;
                        abObjectValue[0] = (Byte)ObjectPlayRecordState.Playing;
                        break;
                    case Mode.Recording:
                        wObjectNumberExternal = m_wObjectNumberPlayRecord;
                        abObjectValue[0] = (Byte)ObjectPlayRecordState.Recording;
                        break;
                    case Mode.Stopped:
                        wObjectNumberExternal = m_wObjectNumberStop;
                        abObjectValue[0] = 0;
                        break;
                    default:
                        throw new PresenceSimulatorException("Not supported runtime mode: " + enMode);
                }

                // Unassigned objects (UInt16.MaxValue) are not written, but the internal mode
                // change below still happens.
                if (wObjectNumberExternal != UInt16.MaxValue)
                {
                    // The cast keeps only the low byte of the object number; for example 300 would
                    // become 44.
                    m_clBcuInterface.WriteObjectValue((Byte)wObjectNumberExternal, abObjectValue);
                }

                // Do not call RuntimeModeChangeInternally here, because SchedulerInitialize will take place!
                RuntimeModeChangeInternallyTrigger(enMode);
            }
            catch (Exception clException)
            {
                String strException = "Changing runtime mode failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Initializes scheduler with channels (or empty channel array).
        /// Shall be called:
        /// - Initializing/Re-initializing presence simulator (Init()).
        /// - Changing runtime mode of presence simulator (RuntimeModeChange()).
        /// </summary>
        /// <remarks>
        /// Is called by:
        /// - RuntimeModeChangeInternally()
        /// - Init()
        /// Must not be called in:
        /// - RuntimeModeChange()
        /// - RecordingAutoStop()
        /// - RecordingFilesReOrganize()
        /// </remarks>
        private void SchedulerInitialize()
        {
            // Works out which channels the scheduler gets and after what delay: Playing
            // reorganizes, loads every channel's switch times and uses the configured start delay,
            // while Recording and Stopped pass an empty array at once. The scheduler start is
            // queued on a timer, and the mode is indicated right after.
            try
            {
                PresenceSimulationInternal.Channel[] aclChannels = new PresenceSimulationInternal.Channel[0];
                TimeSpan stDelay = TimeSpan.Zero;

                // Every mode change cancels a pending auto stop; only the Recording branch below
                // arms a new one.
                RecordingAutoStopTriggerDispose();

                Mode enMode = m_clPresenceSimulationInternal.enMode;
                switch (enMode)
                {
                    case Mode.Playing:
                        // Trimming first means playback only loads entries inside the recording
                        // window.
                        RecordingFilesReOrganize();
                        foreach (PresenceSimulationInternal.Channel clChannel in m_clPresenceSimulationInternal.aclChannels)
                        {
                            // Channels without a recording file keep their previous switch times,
                            // because SwitchTimesRead does nothing when the file is missing (an
                            // empty path counts as missing).
                            SwitchTimesRead(clChannel);
                        }
                        // The scheduler receives the same channel objects whose switch times were
                        // just loaded.
                        aclChannels = m_clPresenceSimulationInternal.aclChannels;
                        switch (m_clPresenceSimulationInternal.clPresenceSimulation.enPlayingStartDelay)
                        {
                            case PlayingStartDelay.None:
                                stDelay = TimeSpan.Zero;
                                break;
                            case PlayingStartDelay.TenSeconds:
                                // The configured start delays are 0, 10, 30, 60 or 120 seconds
                                // before the scheduler is initialized.
                                stDelay = new TimeSpan(0, 0, 10);
                                break;
                            case PlayingStartDelay.ThirtySeconds:
                                stDelay = new TimeSpan(0, 0, 30);
                                break;
                            case PlayingStartDelay.OneMinute:
                                stDelay = new TimeSpan(0, 1, 0);
                                break;
                            case PlayingStartDelay.TwoMinutes:
                                stDelay = new TimeSpan(0, 2, 0);
                                break;
                            default:
                                throw new PresenceSimulatorException("Not supported start delay: " + m_clPresenceSimulationInternal.clPresenceSimulation.enPlayingStartDelay);
                        }
                        break;
                    case Mode.Recording:
                        // Recording schedules nothing; it only arms the timer that ends or rolls
                        // over the recording span.
                        RecordingAutoStopTrigger();
                        aclChannels = new PresenceSimulationInternal.Channel[0];
                        stDelay = TimeSpan.Zero;
                        break;
                    case Mode.Stopped:
                        aclChannels = new PresenceSimulationInternal.Channel[0];
                        stDelay = TimeSpan.Zero;
                        break;
                    default:
                        throw new PresenceSimulatorException("Not supported runtime mode: " + m_clPresenceSimulationInternal.enMode);
                }
                // The initialization runs later on a timer, and only the latest request survives,
                // because SchedulerInitializeTrigger disposes an earlier pending one.
                SchedulerInitializeTrigger(aclChannels, stDelay);

                // The indication is raised right away, even when a playing start delay postpones
                // the scheduler initialization.
                RuntimeModeIndication(m_clPresenceSimulationInternal.enMode);
            }
            catch (Exception clException)
            {
                String strException = "Changing scheduler mode failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }
        #endregion

        #region bGetDataTypeLength()/strGetRecordingFile()/MaskObjectValue()

        /// <summary>
        /// Gets the value length according to the object type (in byte).
        /// </summary>
        /// <param name="clChannelInternal">Channel</param>
        /// <returns>Data type length.</returns>
        private Byte bGetDataTypeLength(PresenceSimulationInternal.Channel clChannelInternal)
        {
            // The 1-bit, 2-bit and 4-bit types share one byte with the one-byte type, so the
            // lengths are 1, 1, 1, 1, 2, 4 and 14 bytes; unknown types throw.
            try
            {
                switch (clChannelInternal.clChannel.enDataType)
                {
                    case DataTypePresSimu.OneBit:
                    case DataTypePresSimu.TwoBit:
                    case DataTypePresSimu.FourBit:
                    case DataTypePresSimu.OneByte:
                        return 1;
                    case DataTypePresSimu.TwoBytes:
                        return 2;
                    case DataTypePresSimu.FourBytes:
                        return 4;
                    case DataTypePresSimu.FourteenBytes:
                        return 14;
                    default:
                        throw new PresenceSimulatorException("Not supported channel datapoint type: " + clChannelInternal.clChannel.enDataType);
                }
            }
            catch (Exception clException)
            {
                String strException = "Getting data type length failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Gets the path to the recording file.
        /// </summary>
        /// <param name="clChannelInternal">Channel.</param>
        /// <returns>File path to recording file.</returns>
        private String strGetRecordingFile(PresenceSimulationInternal.Channel clChannelInternal)
        {
            try
            {
                // Channels without an external reference get an empty path, which the callers
                // treat as "no file".
                if (clChannelInternal.clChannel.wObjectReferenceExternal != UInt16.MaxValue)
                {
                    // The "D3" format pads to three digits, so 7 gives "007" and 42 gives "042";
                    // values above 999 keep all their digits, for example 1234 gives "1234".
                    String strObjectReferenceExternal = clChannelInternal.clChannel.wObjectReferenceExternal.ToString("D" + m_cwPrefixObjectReferenceExternalLength);
                    // The name ends in RecordingFile.xml, so the cleanup, reorganize and clear
                    // methods find it with their search pattern.
                    String strRecordingFileName = strObjectReferenceExternal + "_" + "RecordingFile.xml";
                    String strReordingFileWithPath = Path.Combine(m_strDirectoryBase, strRecordingFileName);
                    return strReordingFileWithPath;
                }
                else
                {
                    // An empty string here makes File.Exists false in SwitchTimesRead.
                    return "";
                }
            }
            catch (Exception clException)
            {
                String strException = "Getting recording file failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Masks the value of an external object due to the real defined datapoint type.
        /// </summary>
        /// <param name="clChannelInternal">Channel.</param>
        /// <param name="abObjectValue">Object value to be masked.</param>
        private void MaskObjectValue(PresenceSimulationInternal.Channel clChannelInternal, Byte[] abObjectValue)
        {
            // Changes the caller's array in place. Only the first byte of the sub-byte types is
            // masked, and longer types pass unchanged.
            try
            {
                switch (clChannelInternal.clChannel.enDataType)
                {
                    case DataTypePresSimu.OneBit:
                        // 2^1 − 1 = 1 keeps bit 0, so 0xFF becomes 0x01.
                        abObjectValue[0] &= (Byte)(Math.Pow(2, 1) - 1);
                        goto case DataTypePresSimu.OneByte;
                    case DataTypePresSimu.TwoBit:
                        // 2^2 − 1 = 3 keeps two bits, so 0xFF becomes 0x03.
                        abObjectValue[0] &= (Byte)(Math.Pow(2, 2) - 1);
                        goto case DataTypePresSimu.OneByte;
                    case DataTypePresSimu.FourBit:
                        // 2^4 − 1 = 15 keeps four bits, so 0xFF becomes 0x0F.
                        abObjectValue[0] &= (Byte)(Math.Pow(2, 4) - 1);
                        goto case DataTypePresSimu.OneByte;
                    case DataTypePresSimu.OneByte:
                    case DataTypePresSimu.TwoBytes:
                    case DataTypePresSimu.FourBytes:
                    case DataTypePresSimu.FourteenBytes:
                        break;
                    default:
                        throw new PresenceSimulatorException("Not supported channel datapoint type: " + clChannelInternal.clChannel.enDataType);
                }
            }
            catch (Exception clException)
            {
                String strException = "Masking object value failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }
        #endregion

        #region stExtractTimeStamp()/bExtractValue()

        /// <summary>
        /// Extracts timestamp.
        /// </summary>
        /// <param name="clRecordingFileEntry">Recording file entry.</param>
        /// <returns>Timestamp.</returns>
        internal static DateTime stExtractTimeStamp(XmlNode clRecordingFileEntry)
        {
            // An entry must have exactly two child nodes, the first named TimeStamp; its text is
            // parsed with DateTime.Parse under the current culture.
            try
            {
                if (clRecordingFileEntry.ChildNodes.Count == 2)
                {

                    if (clRecordingFileEntry.ChildNodes[0].Name != "TimeStamp")
                    {
                        throw new PresenceSimulatorException("Element not found: TimeStamp");
                    }
                    // An empty TimeStamp element has no FirstChild, and the resulting error is
                    // wrapped by the outer catch.
                    String strSwitchTimeDateTime = clRecordingFileEntry.ChildNodes[0].FirstChild.Value;
                    DateTime stSwitchTime;
                    try
                    {
                        stSwitchTime = DateTime.Parse(strSwitchTimeDateTime);
                    }
                    catch (FormatException clException)
                    {
                        String strException = "Value can not be converted: " + strSwitchTimeDateTime;
                        throw new PresenceSimulatorException(strException, clException);
                    }
                    return stSwitchTime;
                }
                else
                {
                    throw new PresenceSimulatorException("Wrong sub entry count for recording file entry: " + clRecordingFileEntry.ChildNodes.Count);
                }
            }
            catch (Exception clException)
            {
                String strException = "Extracting time stamp failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Extracts BCU object value.
        /// </summary>
        /// <param name="clRecordingFileEntry">Recording file entry.</param>
        /// <param name="clChannelInternal">Channel.</param>
        /// <returns>Object value.</returns>
        private Byte[] bExtractValue(XmlNode clRecordingFileEntry, PresenceSimulationInternal.Channel clChannelInternal)
        {
            // The second child must be Data, holding two hex characters per byte; its length must
            // be exactly twice the channel's data type length. For TwoBytes, "01FF" gives {0x01,
            // 0xFF}, while "1FF" raises the data type exception.
            try
            {
                if (clRecordingFileEntry.ChildNodes.Count == 2)
                {
                    if (clRecordingFileEntry.ChildNodes[1].Name != "Data")
                    {
                        throw new PresenceSimulatorException("Element not found: Data");
                    }
                    String strValue = clRecordingFileEntry.ChildNodes[1].FirstChild.Value;

                    // Check consistency and fill in new object value
                    Byte bDatatypeLength = bGetDataTypeLength(clChannelInternal);
                    Byte[] abObjectValue = new Byte[bDatatypeLength];

                    // A mismatch is raised as PresenceSimulatorDataTypeException, the one error
                    // for which SwitchTimesRead deletes the file instead of failing.
                    if (strValue.Length == 2 * bDatatypeLength)
                    {
                        // A byte counter is enough here, because the longest value is 14 bytes,
                        // which is 28 characters.
                        for (Byte bOctetPosition = 0; bOctetPosition < strValue.Length; bOctetPosition += 2)
                        {
                            String strOctet = strValue.Substring(bOctetPosition, 2);
                            try
                            {
                                // Each pair of characters is parsed as a hexadecimal number, so
                                // "0A" gives 10.
                                abObjectValue[bOctetPosition / 2] = Byte.Parse(strOctet, NumberStyles.HexNumber);
                            }
                            catch (FormatException clException)
                            {
                                String strException = "Value can not be converted: " + strOctet;
                                throw new PresenceSimulatorException(strException, clException);
                            }
                        }
                    }
                    else
                    {
                        // The outer catch wraps this exception again; SwitchTimesRead finds it by
                        // searching the inner exceptions.
                        throw new PresenceSimulatorDataTypeException("Datapoint type length: " + bDatatypeLength + " [byte]" + " of channel does not correspond to the length of value: " + strValue);
                    }

                    return abObjectValue;
                }
                else
                {
                    throw new PresenceSimulatorException("Wrong sub entry count for recording file entry: " + clRecordingFileEntry.ChildNodes.Count);
                }
            }
            catch (Exception clException)
            {
                String strException = "Extracting value failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }
        #endregion

        #region clGetRecordingFileEntries()/DeleteRecordingFileEntries()

        /// <summary>
        /// Gets recording file entries.
        /// </summary>
        /// <param name="strFileRecording">XML recording file path.</param>
        /// <returns>Recording file entries.</returns>
        internal static XmlNodeList clGetRecordingFileEntries(String strFileRecording)
        {
            // Loads a recording file, checks that the root is named after the FileLoggerXml class
            // and has version "1.0", and returns its Entry elements. A missing file throws.
            try
            {
                if (File.Exists(strFileRecording))
                {
                    #region Load and parse logging file [recording file] XML

                    // Read recording file
                    XmlDocument clDocument = new XmlDocument();
                    // Without a resolver, no external resources referenced by the XML are fetched
                    // while loading.
                    clDocument.XmlResolver = null;
                    try
                    {
                        clDocument.Load(strFileRecording);
                    }
                    catch (XmlException clException)
                    {
                        String strException = "XML is not well formed.";
                        throw new PresenceSimulatorException(strException, clException);
                    }

                    // Get the root element
                    XmlElement clRootElement = clDocument.DocumentElement;

                    // Inspect root element
                    if (clRootElement == null)
                    {
                        throw new PresenceSimulatorException("Root element does not exist.");
                    }
                    // The root name must equal the class name string "FileLoggerXml".
                    if (clRootElement.Name != typeof(FileLoggerXml).Name)
                    {
                        throw new PresenceSimulatorException("Element not found: " + typeof(FileLoggerXml).Name);
                    }

                    // Check version
                    if (clRootElement.HasAttribute(m_cstrXmlFormatVersionAttributeName))
                    {
                        String strXmlFormatVersionAttributeValue = clRootElement.GetAttribute(m_cstrXmlFormatVersionAttributeName);
                        // Recording files are checked against the same "1.0" constant that the
                        // persistence file uses.
                        if (strXmlFormatVersionAttributeValue != m_cstrXmlFormatVersionAttributeValuePersistence)
                        {
                            throw new PresenceSimulatorException("Incompatible data format version: " + strXmlFormatVersionAttributeValue);
                        }
                    }
                    else
                    {
                        throw new PresenceSimulatorException("Attribute not found: version");
                    }

                    // Fetch recording file entries
                    XmlNodeList clRecordingFileEntries = clRootElement.GetElementsByTagName("Entry");
                    // GetElementsByTagName returns Entry elements at any depth under the root, in
                    // document order.
                    return clRecordingFileEntries;

                    #endregion
                }
                else
                {
                    throw new PresenceSimulatorException("File does not exist: " + strFileRecording);
                }
            }
            catch (Exception clException)
            {
                String strException = "Getting recording file entries failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Deletes the specified number of entries in the specified recording file.
        /// </summary>
        /// <param name="strFileRecording">Name of recording file (incl. path).</param>
        /// <param name="sdwNumberOfEntries">Number of entries to be deleted.</param>
        private void DeleteRecordingFileEntries(String strFileRecording, Int32 sdwNumberOfEntries)
        {
            // Loads the file again on its own, removes the first sdwNumberOfEntries child nodes of
            // the root whatever their names, and saves the file back in place.
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".DeleteRecordingFileEntries(); number: " + sdwNumberOfEntries + "; file: " + strFileRecording, LogCategory.Debug);

                if (File.Exists(strFileRecording))
                {
                    #region Load and parse logging file [recording file] XML

                    // Read recording file
                    XmlDocument clDocument = new XmlDocument();
                    // Again no resolver, so external resources referenced by the XML are not
                    // loaded.
                    clDocument.XmlResolver = null;
                    try
                    {
                        clDocument.Load(strFileRecording);
                    }
                    catch (XmlException clException)
                    {
                        String strException = "XML is not well formed.";
                        throw new PresenceSimulatorException(strException, clException);
                    }

                    // Get the root element
                    XmlElement clRootElement = clDocument.DocumentElement;

                    // Inspect root element
                    if (clRootElement == null)
                    {
                        throw new PresenceSimulatorException("Root element does not exist.");
                    }
                    if (clRootElement.Name != typeof(FileLoggerXml).Name)
                    {
                        throw new PresenceSimulatorException("Element not found: " + typeof(FileLoggerXml).Name);
                    }

                    // Check version
                    if (clRootElement.HasAttribute(m_cstrXmlFormatVersionAttributeName))
                    {
                        String strXmlFormatVersionAttributeValue = clRootElement.GetAttribute(m_cstrXmlFormatVersionAttributeName);
                        if (strXmlFormatVersionAttributeValue != m_cstrXmlFormatVersionAttributeValuePersistence)
                        {
                            throw new PresenceSimulatorException("Incompatible data format version: " + strXmlFormatVersionAttributeValue);
                        }
                    }
                    else
                    {
                        throw new PresenceSimulatorException("Attribute not found: version");
                    }

                    #endregion

                    // The first children are the oldest entries, assuming chronological order.
                    // Asking for more entries than exist fails and is reported wrapped.
                    for (Int32 sdwCount = 0; sdwCount < sdwNumberOfEntries; sdwCount++)
                    {
                        clRootElement.RemoveChild(clRootElement.FirstChild);
                    }


                    try
                    {
                        // Overwrites the original file with the trimmed document.
                        clDocument.Save(strFileRecording);
                    }
                    catch (XmlException clException)
                    {
                        String strException = "XML is not well formed.";
                        throw new PresenceSimulatorException(strException, clException);
                    }

                }
                else
                {
                    throw new PresenceSimulatorException("File does not exist: " + strFileRecording);
                }
            }
            catch (Exception clException)
            {
                String strException = "Deleting recording file entries failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }
        #endregion

        #region SwitchTimesExtract()/SwitchTimesRead()/SwitchTimeWrite()

        /// <summary>
        /// Extracts switch times.
        /// </summary>
        /// <param name="clChannelInternal">Channel.</param>
        /// <param name="clRecordingFileEntries">Recording file entries.</param>
        private void SwitchTimesExtract(PresenceSimulationInternal.Channel clChannelInternal, XmlNodeList clRecordingFileEntries)
        {
            // Turns every entry into a scheduler switch time with a caption, a timestamp and a
            // value. With OneDay each entry is marked for all seven weekdays, and with OneWeek
            // only for the weekday it was recorded on. An error part-way leaves the channel's
            // previous switch times.
            try
            {
                List<TimerModule.SwitchTime> clSwitchTimes = new List<TimerModule.SwitchTime>();

                #region Read switch times

                foreach (XmlNode clRecordingFileEntry in clRecordingFileEntries)
                {
                    DateTime stSwitchTimeDateTime = stExtractTimeStamp(clRecordingFileEntry);
                    Byte[] abValue = bExtractValue(clRecordingFileEntry, clChannelInternal);

                    TimerModule.SwitchTime clSwitchTime = new TimerModule.SwitchTime();
                    // The caption embeds the timestamp in its default, culture-dependent text
                    // form.
                    clSwitchTime.strCaption = "recorded: " + stSwitchTimeDateTime;
                    clSwitchTime.stSwitchTime = stSwitchTimeDateTime;
                    clSwitchTime.abValue = abValue;

                    switch (m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan)
                    {
                        case RecordingTimeSpan.OneDay:
                            // With the one-day span, each recorded time is set for every day of
                            // the week.
                            clSwitchTime.clWeekDay.Set(DayOfWeek.Monday);
                            clSwitchTime.clWeekDay.Set(DayOfWeek.Tuesday);
                            clSwitchTime.clWeekDay.Set(DayOfWeek.Wednesday);
                            clSwitchTime.clWeekDay.Set(DayOfWeek.Thursday);
                            clSwitchTime.clWeekDay.Set(DayOfWeek.Friday);
                            clSwitchTime.clWeekDay.Set(DayOfWeek.Saturday);
                            clSwitchTime.clWeekDay.Set(DayOfWeek.Sunday);
                            break;
                        case RecordingTimeSpan.OneWeek:
                            // With the one-week span, each recorded time keeps only the weekday of
                            // its own timestamp.
                            clSwitchTime.clWeekDay.Set(stSwitchTimeDateTime.DayOfWeek);
                            break;
                        default:
                            throw new PresenceSimulatorException("Not supported recording time span: " + m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan);
                    }

                    clSwitchTimes.Add(clSwitchTime);
                }

                #endregion

                // The channel's switch times are replaced only once every entry has been parsed.
                clChannelInternal.aclSwitchTimes = clSwitchTimes.ToArray();
            }
            catch (Exception clException)
            {
                String strException = "Extracting switch times failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Reads switch times for a certain channel from recording file.
        /// </summary>
        /// <param name="clChannelInternal">Channel.</param>
        private void SwitchTimesRead(PresenceSimulationInternal.Channel clChannelInternal)
        {
            // Runs under the recording files lock so that it cannot interleave with cleanup,
            // reorganization or writes. A missing file leaves the channel unchanged.
            try
            {
                // THREAD SAFE -- START
                lock (m_clRecordingFilesLock)
                {
                    String strRecordingFile = strGetRecordingFile(clChannelInternal);
                    if (File.Exists(strRecordingFile))
                    {
                        XmlNodeList clRecordingFileEntries = clGetRecordingFileEntries(strRecordingFile);
                        try
                        {
                            SwitchTimesExtract(clChannelInternal, clRecordingFileEntries);
                        }
                        catch (Exception clException)
                        {
                            Exception clExceptionInner;
                            // Only a data length mismatch is handled locally: it is logged, the
                            // file is deleted and the channel gets no switch times. Other errors
                            // are rethrown.
                            if(UserException.boTryGetInnerException(clException, typeof(PresenceSimulatorDataTypeException), out clExceptionInner))
                            {
                                m_clLogFile.WriteLine("Inconsistency detected in recording file: " + clExceptionInner.Message, LogCategory.Error);
                                m_clLogFile.WriteLine("Recording file deleted: " + strRecordingFile, LogCategory.Error);
                                File.Delete(strRecordingFile);
                                // An empty array means this channel plays nothing until new
                                // recordings exist.
                                clChannelInternal.aclSwitchTimes = new TimerModule.SwitchTime[0];
                            }
                            else
                            {
                                throw clException;
                            }
                        }
                    }
                }
                // THREAD SAFE -- END
            }
            catch (Exception clException)
            {
                String strException = "Reading switch times failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        /// <summary>
        /// Writes switch time for a certain channel to recording file.
        /// </summary>
        /// <param name="clChannelInternal">Channel.</param>
        /// <param name="abObjectValue">Object value.</param>
        private void SwitchTimeWrite(PresenceSimulationInternal.Channel clChannelInternal, Byte[] abObjectValue)
        {
            // Holds the write lock and then the recording files lock, so writes do not overlap and
            // do not interleave with reorganization or clearing.
            try
            {
                // THREAD SAFE -- START
                lock (m_clSwitchTimeWriteLock)
                {
                    // THREAD SAFE -- START
                    lock (m_clRecordingFilesLock)
                    {
                        // Masking happens in place on the array that was queued by
                        // SwitchTimeWriteTrigger.
                        MaskObjectValue(clChannelInternal, abObjectValue);

                        String strValue = "";
                        for (Byte bOctetPosition = 0; bOctetPosition < abObjectValue.Length; bOctetPosition++)
                        {
                            // Two uppercase hex digits per byte, so {0x01, 0xFF} becomes "01FF",
                            // the format that bExtractValue parses back.
                            strValue += abObjectValue[bOctetPosition].ToString("X2");
                        }
                        // Only channels in the lookup dictionary get here, and Init opened a
                        // recording file for each of them.
                        clChannelInternal.clRecordingFile.WriteLine(strValue);
                    }
                    // THREAD SAFE -- END
                }
                // THREAD SAFE -- END
            }
            catch (Exception clException)
            {
                String strException = "Writing switch time failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        #endregion

        #region PersistenceRead()/PersistenceWrite()

        /// <summary>
        /// Reads persisted data from file.
        /// </summary>
        private void PersistenceRead()
        {
            // Restores the runtime mode from the persistence file. The root must be named after
            // the runtime type and carry version "1.0", and exactly one mode element must exist.
            // When the file is missing, the mode is reset to Stopped and the file is created.
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".PersistenceRead()", LogCategory.Debug);

                #region Parameters

                if (File.Exists(m_strFilePersistence))
                {
                    #region Load and parse persistence file XML

                    // Read recording file
                    XmlDocument clDocument = new XmlDocument();
                    // No external resources are resolved while loading the persistence file.
                    clDocument.XmlResolver = null;
                    try
                    {
                        clDocument.Load(m_strFilePersistence);
                    }
                    catch (XmlException clException)
                    {
                        String strException = "XML is not well formed.";
                        throw new PresenceSimulatorException(strException, clException);
                    }

                    // Get the root element
                    XmlElement clRootElement = clDocument.DocumentElement;

                    // Inspect root element
                    if (clRootElement == null)
                    {
                        throw new PresenceSimulatorException("Root element does not exist.");
                    }
                    // The root name is compared with the runtime type name, which is the name
                    // PersistenceWrite uses for the root element.
                    if (clRootElement.Name != this.GetType().Name)
                    {
                        throw new PresenceSimulatorException("Element not found: " + this.GetType().Name);
                    }

                    // Check format version
                    if (clRootElement.HasAttribute(m_cstrXmlFormatVersionAttributeName))
                    {
                        String strXmlFormatVersionAttributeValue = clRootElement.GetAttribute(m_cstrXmlFormatVersionAttributeName);
                        if (strXmlFormatVersionAttributeValue != m_cstrXmlFormatVersionAttributeValuePersistence)
                        {
                            throw new PresenceSimulatorException("Incompatible data format version: " + strXmlFormatVersionAttributeValue);
                        }
                    }
                    else
                    {
                        throw new PresenceSimulatorException("Attribute not found: version");
                    }

                    // Fetch persistence data
                    // enMode
                    XmlNodeList clEntries = clRootElement.GetElementsByTagName("m_clPresenceSimulationInternal.enMode");
                    try
                    {
                        // Zero mode elements and more than one mode element both raise an
                        // exception; only a single element is accepted.
                        if (clEntries.Count == 1)
                        {
                            try
                            {
                                // Parsing ignores case and also accepts numeric text, so
                                // "recording" and "2" both give Mode.Recording.
                                m_clPresenceSimulationInternal.enMode = (Mode)Enum.Parse(typeof(Mode), clEntries[0].FirstChild.Value, true);
                            }
                            catch (ArgumentException clException)
                            {
                                String strException = "Value can not be converted: " + clEntries[0].FirstChild.Value;
                                throw new PresenceSimulatorException(strException, clException);
                            }
                        }
                        else if (clEntries.Count > 1)
                        {
                            throw new PresenceSimulatorException("To many entries for element: " + clEntries.Count);
                        }
                        else
                        {
                            throw new PresenceSimulatorException("Element not found.");
                        }
                    }
                    catch (Exception clException)
                    {
                        String strException = "Can not deserialize field: m_clPresenceSimulationInternal.enMode";
                        throw new PresenceSimulatorException(strException, clException);
                    }

                    #endregion

                    #endregion
                }
                else
                {
                    // Persisted settings do not exist, persisted settings need to be initialized
                    m_clPresenceSimulationInternal.enMode = Mode.Stopped;

                    // Creates the file so that later starts find a persisted mode.
                    PersistenceWrite();
                }
            }
            catch (Exception clException)
            {
                String strException = "Reading persistence failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }
        /// <summary>
        /// Writes persisted data to file.
        /// </summary>
        /// <remarks>
        /// This method is called each time the presence simulation setting is changed.
        /// </remarks>
        private void PersistenceWrite()
        {
            // Rewrites the whole file on every call. The root is named after the runtime type in
            // its namespace and carries the version attribute, and a declaration and two comments
            // come before it; the single child element holds the mode name.
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".PersistenceWrite()", LogCategory.Debug);

                // Opening the writer creates or overwrites the file; this UTF8Encoding writes no
                // byte order mark.
                using (XmlTextWriter clXmlTextWriter = new XmlTextWriter(m_strFilePersistence, new UTF8Encoding()))
                {
                    XmlDocument clDocument = new XmlDocument();

                    // Create the element
                    String strNamespace = this.GetType().Namespace;
                    // The namespace becomes a default namespace declaration on the root;
                    // PersistenceRead compares only the element name.
                    XmlElement clRootElement = clDocument.CreateElement(this.GetType().Name, strNamespace);
                    clDocument.AppendChild(clRootElement);
                    clRootElement.SetAttribute(m_cstrXmlFormatVersionAttributeName, m_cstrXmlFormatVersionAttributeValuePersistence);

                    // Create the XML declaration
                    XmlDeclaration clXmlDeclaration = clDocument.CreateXmlDeclaration(m_cstrXmlDeclarationVersionAttributeValue, null, null);
                    clDocument.InsertBefore(clXmlDeclaration, clRootElement);

                    // Create a comment element.
                    XmlComment clComment = clDocument.CreateComment("User object serialization.");
                    clDocument.InsertBefore(clComment, clRootElement);

                    // Create a comment element.
                    clComment = clDocument.CreateComment("File generated: " + DateTime.Now);
                    clDocument.InsertBefore(clComment, clRootElement);

                    // enMode
                    XmlElement clEntry = clDocument.CreateElement("m_clPresenceSimulationInternal.enMode", strNamespace);
                    // The enum name, for example "Playing", is what PersistenceRead parses back.
                    XmlText clEntryValue = clDocument.CreateTextNode(m_clPresenceSimulationInternal.enMode.ToString());
                    clEntry.AppendChild(clEntryValue);
                    clRootElement.AppendChild(clEntry);


                    // Save user object
                    try
                    {
                        // Indented output only affects layout; the content is unchanged.
                        clXmlTextWriter.Formatting = Formatting.Indented;
                        clDocument.Save(clXmlTextWriter);
                    }
                    catch (XmlException clException)
                    {
                        String strException = "XML is not well formed.";
                        throw new PresenceSimulatorException(strException, clException);
                    }
                }
            }
            catch (Exception clException)
            {
                String strException = "Writing persistence failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }
        #endregion

        #region Process()

        /// <summary>
        /// Processes timer event.
        /// </summary>
        /// <param name="clTimerEvent">Timer event.</param>
        private void Process(Scheduler.TimerEvent clTimerEvent)
        {
            // Runs scheduler events one at a time under the process lock. The value is masked to
            // the channel's data type and then written to the channel's external object, if one is
            // set.
            try
            {
                // THREAD SAFE -- START
                lock (m_clProcessLock)
                {
                    // An exact type check; the indication handler has already filtered on the same
                    // type.
                    if (clTimerEvent.clChannel.GetType() == typeof(PresenceSimulationInternal.Channel))
                    {
                        PresenceSimulationInternal.Channel clChannel = (PresenceSimulationInternal.Channel)clTimerEvent.clChannel;

                        m_clLogFile.WriteLine(this.ToString() + ".Process(); " + clChannel.clChannel.strCaption + 
                                                                            "; " + clTimerEvent.clSwitchTime.strCaption, LogCategory.Debug);

                        // Masks the array held by the switch time itself, so the stored value
                        // stays masked afterwards.
                        MaskObjectValue(clChannel, clTimerEvent.clSwitchTime.abValue);

                        // Channels without an external reference are logged but not sent.
                        if (clChannel.clChannel.wObjectReferenceExternal != UInt16.MaxValue)
                        {
                            // The cast sends only the low byte of the object reference.
                            m_clBcuInterface.WriteObjectValue((Byte)clChannel.clChannel.wObjectReferenceExternal, clTimerEvent.clSwitchTime.abValue);
                        }
                    }
                }
                // THREAD SAFE -- END
            }
            catch (Exception clException)
            {
                String strException = "Processing failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }
        #endregion

        /// <summary>
        /// Initializes presence simulator.
        /// </summary>
        public void Init()
        {
            // Builds the runtime state from the configuration. The order matters: the channel
            // dictionary must exist before cleanup, the internal object must exist before reading
            // the persisted mode, and the mode decides whether to reorganize before the scheduler
            // starts.
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".Init()", LogCategory.Debug);

                // Unsigned subtraction of the tick counts gives the right elapsed time even across
                // a wrap, for example a start of 4294967000 and a stop of 200 give 496 ms.
                UInt32 dwStart = (UInt32)Environment.TickCount;

                // The dictionary is rebuilt on every Init, so a re-init reflects the current
                // configuration.
                m_clPresenceSimulationChannelsByExternalObjects.Clear();

                #region Get presence simulation instance

                PresenceSimulation clPresenceSimulation = null;
                // Every page and unit is scanned; if several PresenceSimulation units exist, the
                // last one found is used.
                foreach (Configuration.Page clPage in m_clConfiguration.clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        // Only an exact PresenceSimulation type is matched, not derived types.
                        if (clInteractionUnit.GetType() == typeof(PresenceSimulation))
                        {
                            clPresenceSimulation = (PresenceSimulation)clInteractionUnit;
                        }
                    }
                }

                #endregion

                // Without a PresenceSimulation unit nothing further is set up, and only the timing
                // is logged.
                if (clPresenceSimulation != null)
                {
                    // A fresh internal object starts in Stopped mode with new channel wrappers
                    // that have no open files.
                    m_clPresenceSimulationInternal = new PresenceSimulationInternal(clPresenceSimulation);

                    #region Initialize objects

                    // The play/record object is the configured reference and the stop object is
                    // the next number, so 20 gives 20 and 21.
                    if (m_clPresenceSimulationInternal.clPresenceSimulation.wObjectReferenceExternal != UInt16.MaxValue)
                    {
                        m_wObjectNumberPlayRecord = m_clPresenceSimulationInternal.clPresenceSimulation.wObjectReferenceExternal;
                        m_wObjectNumberStop = (UInt16)(m_clPresenceSimulationInternal.clPresenceSimulation.wObjectReferenceExternal + 1);
                    }

                    #endregion

                    #region Init external channels

                    foreach (PresenceSimulationInternal.Channel clChannelInternal in m_clPresenceSimulationInternal.aclChannels)
                    {
                        try
                        {
                            if (clChannelInternal.clChannel.wObjectReferenceExternal != UInt16.MaxValue)
                            {
                                // Dictionary.Add throws ArgumentException for a duplicate
                                // reference, which the catch below reports with the duplicate
                                // object number.
                                m_clPresenceSimulationChannelsByExternalObjects.Add(clChannelInternal.clChannel.wObjectReferenceExternal, clChannelInternal);

                                String strRecordingFile = strGetRecordingFile(clChannelInternal);
                                // Each registered channel gets its own XML logger on its
                                // NNN_RecordingFile.xml path.
                                clChannelInternal.clRecordingFile = new FileLoggerXml(strRecordingFile, true, 10000);
                            }
                        }
                        catch (ArgumentException clException)
                        {
                            String strException = "Communication object: " + clChannelInternal.clChannel.wObjectReferenceExternal + " already exists in the dictionary: m_clPresenceSimulationChannelsByExternalObjects.";
                            throw new PresenceSimulatorException(strException, clException);
                        }
                    }

                    #endregion

                    #region Init scheduler

                    // Take care about the behaviour in case that recording files of de-selected channels are not cleaned up,
                    // because next time that a certain channel is selected (without recording file cleanup)  the recording files
                    // will represent also recordings of the channel!!!

                    // If channels shall not longer be recorded, the associated recording files need to be deleted
                    RecordingFilesCleanUp();

                    // Read persisted settings
                    PersistenceRead();

                    // If re-start shall be in another mode the recording files need to be re-organized!
                    if (m_clPresenceSimulationInternal.enMode != PresenceSimulator.Mode.Playing)
                    {
                        // Playing is skipped because SchedulerInitialize reorganizes the files
                        // itself in Playing mode.
                        RecordingFilesReOrganize();
                    }

                    // Start scheduler
                    SchedulerInitialize();

                    #endregion
                }


                #region Time measure

                UInt32 dwStop = (UInt32)Environment.TickCount;
                UInt32 dwDeltaTicks = dwStop - dwStart;

                // Milliseconds times 10000 gives 100-nanosecond ticks, so 496 ms becomes 4,960,000
                // ticks.
                TimeSpan clTimeSpan = new TimeSpan((Int64)(dwDeltaTicks * 10000));
                m_clLogFile.WriteLine("Initialization done in: " + clTimeSpan.Minutes + " minute(s) " +
                                                                    clTimeSpan.Seconds + " second(s) " +
                                                                    clTimeSpan.Milliseconds + " millisecond(s)", LogCategory.Debug);

                #endregion
            }
            catch (Exception clException)
            {
                String strException = "Initializing presence simulator failed.";
                throw new PresenceSimulatorException(strException, clException);
            }
        }

        #endregion

        #region Event handler methods

        /// <summary>
        /// Callback method to process internal exceptions of scheduler.
        /// </summary>
        /// <param name="clException">Exception instance.</param>
        private void m_clScheduler_OnExceptionOccured(Exception clException)
        {
            // Scheduler errors are wrapped once and passed on through this class's
            // OnExceptionOccured event.
            String strException = "Forwarded exception.";
            this.ExceptionOccured(new PresenceSimulatorException(strException, clException));
        }

        /// <summary>
        /// Callback method of trigger.
        /// </summary>
        /// <param name="clTimerEvent">Timer event.</param>
        private void m_clScheduler_OnProcessIndication(Scheduler.TimerEvent clTimerEvent)
        {
            // Passes only internal presence simulation channels to Process; anything else, and any
            // error in Process, is reported through the event.
            try
            {
                if (clTimerEvent.clChannel.GetType() == typeof(PresenceSimulationInternal.Channel))
                {
                    Process(clTimerEvent);
                }
                else
                {
                    throw new PresenceSimulatorException("Not supported channel type: " + clTimerEvent.clChannel.GetType());
                }
            }
            catch (Exception clException)
            {
                String strException = "Process indication failed.";
                this.ExceptionOccured(new PresenceSimulatorException(strException, clException));
            }
        }

        /// <summary>
        /// Callback method to process incoming communication objects.
        /// </summary>
        /// <param name="bObjectNumber">Object number.</param>
        /// <param name="abObjectValue">Object value.</param>
        private void m_clBcuInterface_OnObjectUpdated(Byte bObjectNumber, Byte[] abObjectValue)
        {
            // The play/record object switches to Playing (value 0) or Recording (value 1), and the
            // stop object switches to Stopped with any one-byte value. Any other number is treated
            // as a channel and is recorded only while in Recording mode. Mode changes are queued
            // on timers.
            try
            {
                // The byte is widened for the comparison, so an unassigned UInt16.MaxValue can
                // never match.
                if (bObjectNumber == m_wObjectNumberPlayRecord)
                {
                    if (abObjectValue.Length != 1)
                    {
                        throw new PresenceSimulatorException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                    }
                    // Values other than 0 and 1 raise an error; for example 2 is reported as "02".
                    switch ((ObjectPlayRecordState)abObjectValue[0])
                    {
                        case ObjectPlayRecordState.Playing:
                            RuntimeModeChangeInternallyTrigger(Mode.Playing);
                            break;
                        case ObjectPlayRecordState.Recording:
                            RuntimeModeChangeInternallyTrigger(Mode.Recording);
                            break;
                        default:
                            throw new PresenceSimulatorException("Not supported object state: " + abObjectValue[0].ToString("X2"));
                    }
                }
                else if (bObjectNumber == m_wObjectNumberStop)
                {
                    if (abObjectValue.Length != 1)
                    {
                        throw new PresenceSimulatorException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                    }
                    // The value itself is not checked; any single byte on the stop object means
                    // Stopped.
                    RuntimeModeChangeInternallyTrigger(Mode.Stopped);
                }
                else
                {
                    PresenceSimulationInternal.Channel clChannelInternal;
                    // Numbers with no registered channel are ignored silently; references above
                    // 255 can never be found, because the incoming number is a byte.
                    if (m_clPresenceSimulationChannelsByExternalObjects.TryGetValue(bObjectNumber, out clChannelInternal))
                    {
                        Mode enMode = m_clPresenceSimulationInternal.enMode;
                        switch (enMode)
                        {
                            case PresenceSimulator.Mode.Stopped:
                                // Nothing to do
                                break;
                            case PresenceSimulator.Mode.Playing:
                                // Nothing to do
                                break;
                            case PresenceSimulator.Mode.Recording:
                                // The value length must match the channel's data type exactly, for
                                // example 2 bytes for TwoBytes; otherwise an error is reported and
                                // nothing is recorded.
                                Byte bDatatypeLength = bGetDataTypeLength(clChannelInternal);
                                if (abObjectValue.Length != bDatatypeLength)
                                {
                                    throw new PresenceSimulatorException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                                }
                                // Writing is deferred to a timer, so this handler returns without
                                // touching the file.
                                SwitchTimeWriteTrigger(clChannelInternal, abObjectValue);
                                break;
                            default:
                                throw new PresenceSimulatorException("Not supported runtime mode: " + m_clPresenceSimulationInternal.enMode);
                        }
                    }
                }
            }
            catch (Exception clException)
            {
                // No caller waits on this handler, so failures are reported only through
                // OnExceptionOccured.
                String strException = "Processing of updated external object failed.";
                this.ExceptionOccured(new PresenceSimulatorException(strException, clException));
            }
        }
        #endregion
    }
}

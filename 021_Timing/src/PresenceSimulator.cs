/*
 * Records values written to bus objects into per-channel XML recording files and replays them
 * later as timed writes to the same objects, switching between Stopped, Playing and Recording
 * modes. Init takes the PresenceSimulation unit from the configuration, maps channels by external
 * object number, opens the recording files, deletes files of unknown channels, reads the persisted
 * mode, trims old entries and starts the Scheduler. Mode changes come from bus object updates or
 * from public calls and run on one-shot thread-pool timers; each change rewrites Persistence.xml
 * and re-initializes the Scheduler, which in Playing mode receives the switch times read back from
 * the recording files. Separate lock objects guard recording files, persistence, mode changes and
 * the timer slot list. Mode, recording-mode and statistics calls dereference
 * m_clPresenceSimulationInternal, which stays null until an Init finds a PresenceSimulation unit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.IO;
using System.Xml;
using UserExceptions;
using Configuration;
using AsynchronousSupporting;
using BcuInterfacing;
using FileHandling.Logging;

namespace Timing
{
    /// <summary>
    /// time based device, simulates presence based on recorded sessions
    /// </summary>
    public class PresenceSimulator : AsynchronousSupport
    {
        #region constants

        /// <summary>
        /// Name of the file in the base directory that holds only the persisted runtime mode;
        /// PersistenceRead and PersistenceWrite are its only readers and writers.
        /// </summary>
        private const string m_cstrFileNamePersistence = "Persistence.xml";

        /// <summary>
        /// Name of the text log in the base directory, shared with the Scheduler.
        /// </summary>
        private const string m_cstrFileNameLogFile = "LogFile.txt";

        /// <summary>
        /// Common suffix of every recording file; strGetRecordingFile puts the zero-padded external
        /// object number and an underscore in front of it.
        /// </summary>
        private const string m_cstrFileNameRecording = "RecordingFile.xml";

        /// <summary>
        /// Glob "*" plus the suffix, used by cleanup, reorganize and clear so that they touch only
        /// recording files in the base directory.
        /// </summary>
        private const string m_cstrSearchPatternRecordingFilesOnly = "*" + m_cstrFileNameRecording;

        /// <summary>
        /// One second short of a full day. It is both the trimming window in
        /// RecordingFilesReOrganize and the auto-stop delay for OneDay; as a timer delay it is
        /// 86,399,000 ms.
        /// </summary>
        private readonly TimeSpan m_cstRecordingTimeSpanOneDay = new TimeSpan(23, 59, 59);

        /// <summary>
        /// Six days, 23:59:59, which is 604,799 seconds, so 604,799,000 ms still fits the int that
        /// the Timer constructor takes.
        /// </summary>
        private readonly TimeSpan m_cstRecordingTimeSpanOneWeek = new TimeSpan(6, 23, 59, 59);

        /// <summary>
        /// "1.0" serves both as the XML declaration version written to persistence and as the
        /// version attribute that recording files must carry.
        /// </summary>
        private const string m_cstrXmlDeclarationVersionAttributeValue = "1.0";

        /// <summary>
        /// Attribute on the root element that both the persistence file and the recording files
        /// must have; its absence makes the read throw.
        /// </summary>
        private const string m_cstrXmlFormatVersionAttributeName = "version";

        /// <summary>
        /// Format version written to the persistence root and required when it is read back.
        /// </summary>
        private const string m_cstrXmlFormatVersionAttributeValuePersistence = "1.0";

        /// <summary>
        /// length (number of characters) for prefix of object reference
        /// </summary>
        private const ushort m_cwPrefixObjectReferenceExternalLength = 3;

        #endregion constants

        #region fields
        
        /// <summary>
        /// Required configuration; the constructor throws if it is null. Its Write() is called to
        /// persist a changed recording mode.
        /// </summary>
        private Config m_clConfiguration;
        
        /// <summary>
        /// Required bus interface: its OnObjectUpdated events drive mode changes and recording, and
        /// WriteObjectValue sends playback values and mode feedback.
        /// </summary>
        private BcuInterface m_clBcuInterface;

        /// <summary>
        /// Per-weekday statistics from the last RecordingFilesReOrganize run; the list is replaced
        /// as a whole, not edited, when a new run completes.
        /// </summary>
        private List<Statistic> m_clRecordingFilesStatistics;

        /// <summary>
        /// Scheduler that fires OnProcessIndication for due switch times; it is re-initialized with
        /// a new channel set on every mode change.
        /// </summary>
        private Scheduler m_clScheduler;

        /// <summary>
        /// Object number whose value selects playing (0) or recording (1); UInt16.MaxValue means
        /// none is configured. Init sets it from the configuration.
        /// </summary>
        private ushort m_wObjectNumberPlayRecord;

        /// <summary>
        /// Object number that stops the simulator; Init sets it to the play/record number plus one,
        /// or leaves UInt16.MaxValue.
        /// </summary>
        private ushort m_wObjectNumberStop;
        
        /// <summary>
        /// Channels keyed by their external object number. Only channels with a number other than
        /// UInt16.MaxValue are entered; the keys also decide which recording files survive
        /// RecordingFilesCleanUp and which bus updates get recorded.
        /// </summary>
        private Dictionary<ushort, PresenceSimulationInternal.Channel> m_clPresenceSimulationChannelsByExternalObjects;

        /// <summary>
        /// Runtime state: configuration, current mode and channels. It is null until Init finds a
        /// PresenceSimulation unit.
        /// </summary>
        private PresenceSimulationInternal m_clPresenceSimulationInternal;
        
        /// <summary>
        /// Each timer callback delegate is created once in the constructor and reused for every
        /// Timer that is built later.
        /// </summary>
        private TimerCallback m_clRuntimeModeChangeInternallyTriggerCallback;

        /// <summary>
        /// Serializes mode changes. RecordingFilesClear holds it around its whole run; because
        /// Monitor locks are re-entrant, it can still call RuntimeModeChangeInternally on the same
        /// thread.
        /// </summary>
        private object m_clRuntimeModeChangeInternallyLock;
        
        /// <summary>
        /// Callback for one-shot timers that append a received value to a channel's recording file.
        /// </summary>
        private TimerCallback m_clSwitchTimeWriteTriggerCallback;

        /// <summary>
        /// Outer lock of SwitchTimeWrite, so that appends to recording files happen one at a time.
        /// </summary>
        private object m_clSwitchTimeWriteLock;

        /// <summary>
        /// Slots holding the one-shot mode-change and switch-time-write timers, which keeps each
        /// Timer referenced until it fires. A null entry is a free slot, and the slot index travels
        /// in the TimerTrigger so the callback can dispose its own timer. The list itself is the
        /// lock for these slots.
        /// </summary>
        private List<Timer> m_clTimerReferences;

        /// <summary>
        /// Callback that hands a channel array to Scheduler.Init after a delay.
        /// </summary>
        private TimerCallback m_clSchedulerInitializeTriggerCallback;

        /// <summary>
        /// The single pending scheduler-initialize timer; a new request disposes it before creating
        /// another one.
        /// </summary>
        private Timer m_clSchedulerInitializeTriggerTimer;

        /// <summary>
        /// Callback that ends or restarts a recording period when the recording time span has
        /// elapsed.
        /// </summary>
        private TimerCallback m_clRecordingAutoStopTriggerCallback;

        /// <summary>
        /// The single pending auto-stop timer; it is null when none is armed. SchedulerInitialize
        /// disposes it on every mode change.
        /// </summary>
        private Timer m_clRecordingAutoStopTriggerTimer;

        /// <summary>
        /// Makes scheduler-driven Process calls run one at a time.
        /// </summary>
        private object m_clProcessLock;

        /// <summary>
        /// Guards the persistence file. It is initialized here, unlike the other locks, which are
        /// created in the constructor.
        /// </summary>
        private object m_clPersistenceLock = new object();

        /// <summary>
        /// Guards the recording files as a group: listing, deleting, trimming, reading and
        /// appending.
        /// </summary>
        private object m_clRecordingFilesLock;

        /// <summary>
        /// Directory holding the log, persistence and recording files; the constructor creates it
        /// if it is missing.
        /// </summary>
        private string m_strDirectoryBase;

        /// <summary>
        /// Full path of the persistence file inside the base directory.
        /// </summary>
        private string m_strFilePersistence;

        /// <summary>
        /// Text log shared with the Scheduler; every method writes its entry and mode changes to
        /// it.
        /// </summary>
        private FileLoggerTxt m_clLogFile;

        #endregion fields

        #region constructors
		
		/// <summary>
        /// constructor
        /// </summary>
        public PresenceSimulator
            (Config clConfiguration, BcuInterface clBcuInterface, string strDirectoryBase, LogLevel enLogLevel)
        {
            // Any failure, including the null-argument checks below, leaves the constructor as a
            // PresenceSimulatorException with the message "Creating presence simulator failed."
            // and the specific cause as its inner exception.
            try
            {
                #region Store references to objects that were passed to the constructor

                if (clConfiguration != null)
                {
                    m_clConfiguration = clConfiguration;
                }
                else
                {
                    throw new Exceptions.PresenceSimulatorException("There is not provided a valid configuration.");
                }

                if (clBcuInterface != null)
                {
                    m_clBcuInterface = clBcuInterface;
                }
                else
                {
                    throw new Exceptions.PresenceSimulatorException("There is not provided a valid MSP interface.");
                }

                #endregion Store references to objects that were passed to the constructor

                #region compose file names

                // The directory must exist before the log file is opened and before any
                // persistence or recording file is written.
                if (!Directory.Exists(strDirectoryBase))
                {
                    Directory.CreateDirectory(strDirectoryBase);
                }
                m_strDirectoryBase = strDirectoryBase;

                m_strFilePersistence = Path.Combine(strDirectoryBase, m_cstrFileNamePersistence);

                #endregion compose file names

                #region initialize class fields

                // UInt16.MaxValue marks "no object configured"; Init replaces both values only
                // when the configuration supplies a play/record object.
                m_wObjectNumberPlayRecord = UInt16.MaxValue;
                m_wObjectNumberStop = UInt16.MaxValue;

                m_clPresenceSimulationChannelsByExternalObjects = new Dictionary<ushort, PresenceSimulationInternal.Channel>();

                m_clPresenceSimulationInternal = null;

                m_clProcessLock = new object();

                m_clRecordingFilesLock = new object();

                m_clRecordingFilesStatistics = new List<Statistic>();

                m_clSchedulerInitializeTriggerCallback =
                    new TimerCallback(OnSchedulerInitializeTrigger);

                m_clSchedulerInitializeTriggerTimer = null;

                m_clRecordingAutoStopTriggerCallback =
                    new TimerCallback(OnRecordingAutoStopTrigger);

                m_clRecordingAutoStopTriggerTimer = null;

                m_clRuntimeModeChangeInternallyTriggerCallback =
                    new TimerCallback(OnRuntimeModeChangeInternallyTrigger);

                m_clRuntimeModeChangeInternallyLock = new object();

                m_clSwitchTimeWriteTriggerCallback =
                    new TimerCallback(OnSwitchTimeWriteTrigger);

                m_clSwitchTimeWriteLock = new object();

                m_clTimerReferences = new List<Timer>();

                #endregion initialize class fields

                #region create file instances

                // The log opens in the base directory with the given level; the dashed line
                // separates the output of successive instances.
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);

                m_clLogFile.WriteLine("-------------------------------------------------", LogCategory.Information);

                #endregion create file instances

                #region create instances

                // The Scheduler shares the simulator's log, so its entries and the simulator's
                // appear interleaved in one file.
                m_clScheduler = new Scheduler(m_clLogFile);

                #endregion create instances

                #region subscribe to events

                // Due switch times come back through this event and lead to Process, which writes
                // them to the bus.
                m_clScheduler.OnProcessIndication +=
                    new Scheduler.ProcessIndicationEventHandler(m_clScheduler_OnProcessIndication);
                m_clScheduler.OnExceptionOccured += 
                    new Scheduler.ExceptionOccuredEventHandler(m_clScheduler_OnExceptionOccured);

                // Subscribed before Init runs. Until then the incoming byte object number can
                // never equal the UInt16.MaxValue control numbers (65535), and the channel map is
                // empty, so an early update produces only a log line.
                m_clBcuInterface.OnObjectUpdated += 
                    new BcuInterface.ObjectUpdatedEventHandler(m_clBcuInterface_OnObjectUpdated);

                #endregion subscribe to events
            }
            catch (Exception clException) 
            {
                string strMessage = "Creating presence simulator failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        #endregion constructors

        #region events

        /// <summary>
        /// OnExceptionOccured
        /// </summary>
        public event ExceptionOccuredEventHandler OnExceptionOccured;

        /// <summary>
        /// Timer callbacks and event handlers have no caller that could catch an exception, so they
        /// wrap it and report it here; if nobody subscribes, it is dropped.
        /// </summary>
        private void ExceptionOccured(Exception clException)
        {
            if (OnExceptionOccured != null)
            {
                OnExceptionOccured(clException);
            }
        }

        /// <summary>
        /// OnRuntimeModeIndication
        /// </summary>
        public event RuntimeModeIndicationEventHandler OnRuntimeModeIndication;

        /// <summary>
        /// Called at the end of SchedulerInitialize, so subscribers hear about each mode that took
        /// effect, after persistence and the scheduler request.
        /// </summary>
        private void RuntimeModeIndication(Mode enMode)
        {
            m_clLogFile.WriteLine(ToString() + ".RuntimeModeIndication(); mode: " + enMode, LogCategory.Information);

            if (OnRuntimeModeIndication != null)
            {
                OnRuntimeModeIndication(enMode);
            }
        }

        #endregion events

        #region methods

        /// <summary>
        /// Cleans up recording files
        /// 
        /// All recording files of persistence simulation channels that are not part of the configuration will be deleted
        /// from the recording files directory.
        /// </summary>
        private void RecordingFilesCleanUp()
        {
            // Keeps a recording file only if its first three characters parse as a number that is
            // a key of the channel map. For example, "005_RecordingFile.xml" survives while object
            // 5 is configured. Shorter names and names whose prefix is not numeric are deleted.
            // Init calls this after filling the map; with an empty map every recording file is
            // removed.
            try
            {
                lock (m_clRecordingFilesLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".RecordingFilesCleanUp()", LogCategory.Information);

                    string[] astrRecordingFiles = Directory.GetFiles(m_strDirectoryBase, m_cstrSearchPatternRecordingFilesOnly);

                    foreach(string strRecordingFile in astrRecordingFiles)
                    {
                        string strRecordingFileName = Path.GetFileName(strRecordingFile);
                        try
                        {
                            // A name with fewer than three characters cannot carry a prefix, so
                            // the file is deleted outright.
                            if (strRecordingFileName.Length >= m_cwPrefixObjectReferenceExternalLength)
                            {
                                string strPrefixObjectReferenceExternal = 
                                    strRecordingFileName.Substring(0, m_cwPrefixObjectReferenceExternalLength);

                                // Example: the prefix "012" parses to 12, and the file stays only
                                // if channel 12 is in the map.
                                ushort wPrefixObjectReferenceExternal = UInt16.Parse(strPrefixObjectReferenceExternal);

                                if (!m_clPresenceSimulationChannelsByExternalObjects.ContainsKey(wPrefixObjectReferenceExternal))
                                {
                                    File.Delete(strRecordingFile);
                                }
                            }
                            else
                            {
                                File.Delete(strRecordingFile);
                            }
                        }
                        catch (FormatException)
                        {
                            // A prefix such as "Rec" (a file named just with the suffix) fails to
                            // parse and is deleted.
                            File.Delete(strRecordingFile);
                        }
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Cleaning up recording files failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Reorganizes recording files
        /// </summary>
        private void RecordingFilesReOrganize()
        {
            // Trims old recording entries and rebuilds per-weekday statistics. The first entry
            // examined (the last entry of the first sorted file that has entries) fixes a window:
            // stEarliestSwitchTime holds its time as the upper bound, and stLatestSwitchTime holds
            // that time minus the detection period as the lower bound. Each file is walked from
            // its last entry backwards. Entries inside the window are counted; at the first entry
            // outside it, that entry and all entries before it are deleted, and the walk moves to
            // the next file.
            try
            {
                lock (m_clRecordingFilesLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".RecordingFilesReOrganize()", LogCategory.Information);

                    string[] astrRecordingFiles = Directory.GetFiles(m_strDirectoryBase, m_cstrSearchPatternRecordingFilesOnly);
                    // The files are ordered with ComparerSwitchTimeLatestFirst before scanning,
                    // because the first entry examined sets the window for all files.
                    Array.Sort(astrRecordingFiles, new ComparerSwitchTimeLatestFirst());

                    List<Statistic> clStatistics = new List<Statistic>();

                    DateTime stLatestSwitchTime = DateTime.MinValue;
                    DateTime stEarliestSwitchTime = DateTime.MinValue;
                    TimeSpan stDetectionPeriod = TimeSpan.MinValue;
                    // Uses the same 23:59:59 or 6d 23:59:59 spans as the auto-stop timer, so
                    // trimming keeps roughly one recording period.
                    switch (m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan)
                    {
                        case RecordingTimeSpan.OneDay:
                        {
                            stDetectionPeriod = m_cstRecordingTimeSpanOneDay;
                            break;
                        }
                        case RecordingTimeSpan.OneWeek:
                        {
                            stDetectionPeriod = m_cstRecordingTimeSpanOneWeek;
                            break;
                        }
                        default:
                        {
                            throw new Exceptions.PresenceSimulatorException(
                                "Not supported recording time span: " + m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan);
                        }
                    }

                    foreach (string strRecordingFile in astrRecordingFiles)
                    {
                        XmlNodeList clRecordingFileEntries = clGetRecordingFileEntries(strRecordingFile);

                        // The counter runs from Count down to 1, so entry counter-1 is examined,
                        // and DeleteRecordingFileEntries(file, counter) removes exactly that entry
                        // and all earlier ones.
                        for (int sdwEntryCounter = clRecordingFileEntries.Count; sdwEntryCounter > 0; sdwEntryCounter--)
                        {
                            // Both bounds still hold the MinValue sentinel only until the first
                            // entry is seen, so the window is set once per call.
                            if (stLatestSwitchTime == DateTime.MinValue || stEarliestSwitchTime == DateTime.MinValue)
                            {
                                stEarliestSwitchTime = stExtractTimeStamp(clRecordingFileEntries[clRecordingFileEntries.Count - 1]);
                                // Example for OneDay: if the upper bound is Tue 20:00:00, the
                                // lower bound is Mon 20:00:01, and only entries between them are
                                // kept.
                                stLatestSwitchTime = stEarliestSwitchTime - stDetectionPeriod;
                            }

                            DateTime stSwitchTime = stExtractTimeStamp(clRecordingFileEntries[sdwEntryCounter - 1]);

                            // The statistic is fetched before the range check, so an out-of-window
                            // entry can leave a statistic with a zero count; the loop after the
                            // walk removes those.
                            Statistic clStatistic = clGetStatistic(clStatistics, stSwitchTime.DayOfWeek);
                            if (stSwitchTime >= stLatestSwitchTime && stSwitchTime <= stEarliestSwitchTime)
                            {
                                // A DateTime.MinValue field means "not yet set", so the first
                                // switch time that counts sets both the latest and the earliest
                                // time.
                                if (clStatistic.stLatestSwitchTime == clStatistic.cstDefaultSwitchTime ||
                                    clStatistic.stLatestSwitchTime < stSwitchTime)
                                {
                                    clStatistic.stLatestSwitchTime = stSwitchTime;
                                }

                                if (clStatistic.stEarliestSwitchTime == clStatistic.cstDefaultSwitchTime ||
                                    clStatistic.stEarliestSwitchTime > stSwitchTime)
                                {
                                    clStatistic.stEarliestSwitchTime = stSwitchTime;
                                }

                                clStatistic.dwNumberOfSwitchTimes++;
                            }
                            else
                            {
                                // Removes the first sdwEntryCounter child nodes of the file's root
                                // and saves the file; the break skips the remaining older entries
                                // of this file.
                                DeleteRecordingFileEntries(strRecordingFile, sdwEntryCounter);
                                break;
                            }
                        }

                        // Drops weekday statistics that received no switch time, so only weekdays
                        // with data are reported.
                        for (int sdwStatisticCounter = 0; sdwStatisticCounter < clStatistics.Count; sdwStatisticCounter++)
                        {
                            if (clStatistics[sdwStatisticCounter].dwNumberOfSwitchTimes == 0)
                            {
                                clStatistics.RemoveAt(sdwStatisticCounter);
                            }
                        }
                    }

                    // Published only after every file has been processed; if an exception occurs,
                    // the previous statistics remain.
                    m_clRecordingFilesStatistics = clStatistics;
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Reorganizing recording files failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }
        
        /// <summary>
        /// Asynchronous entry point that matches the AsynchronousSupport pattern: the result goes
        /// into the inherited m_aclReturnData instead of being returned.
        /// </summary>
        public void aclGetStatistics(object[] clInputData)
        {
            m_aclReturnData = aclGetStatistics();
        }

        /// <summary>
        /// Linear search over at most seven entries. A missing weekday is created and appended, so
        /// the list holds at most one statistic per weekday. The returned object is the list
        /// element itself, so callers update it in place.
        /// </summary>
        private Statistic clGetStatistic(List<Statistic> clStatistics, DayOfWeek enWeekDay)
        {
            try
            {
                foreach(Statistic clStatistic in clStatistics)
                {
                    if (clStatistic.enWeekDay == enWeekDay)
                    {
                        return clStatistic;
                    }
                }

                Statistic clNewStatistic = new Statistic();
                clNewStatistic.enWeekDay = enWeekDay;

                clStatistics.Add(clNewStatistic);

                return clNewStatistic;
            }
            catch (Exception clException)
            {
                string strMessage = "Getting statistic failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Gets statistics of switch times of presence simulation
        /// 
        /// Statistic of switch times are generated out of recording files on demand. Due to organization of recording files
        /// old switch times that are older than the configured detection period will be removed. There is a statistic for
        /// each day of week. Each statistics indicates the number of available switch times, the time of the earliest
        /// switch time and the time of the latest switch time. This is supposed to allow an interpretation regarding
        /// amount and quality of data and consequently to asever the ability to simulate presences.
        /// </summary>
        private Statistic[] aclGetStatistics()
        {
            // Files are trimmed and statistics recomputed only while Stopped; in Playing or
            // Recording, the statistics cached by the last reorganize are returned.
            try
            {
                m_clLogFile.WriteLine(ToString() + ".aclGetStatistics()", LogCategory.Information);

                if (m_clPresenceSimulationInternal.enMode == Mode.Stopped)
                {
                    RecordingFilesReOrganize();
                }

                // An empty result gives null instead of an empty array.
                if (m_clRecordingFilesStatistics.Count > 0)
                {
                    Statistic[] aclStatistics = m_clRecordingFilesStatistics.ToArray();
                    // The copy is sorted with ComparerStatisticLatestFirst, and the cached list
                    // keeps its own order.
                    Array.Sort(aclStatistics, new ComparerStatisticLatestFirst());

                    return aclStatistics;
                }

                return null;
            }
            catch (Exception clException)
            {
                string strMessage = "Gettings Statistics failed.";
                Exceptions.PresenceSimulatorException clPresenceSimulatorException =
                    new Exceptions.PresenceSimulatorException(strMessage, clException);

                // Errors are not thrown; they go to the inherited m_clAsynchronousException
                // handler, if one is set, and the method returns null.
                if (m_clAsynchronousException != null)
                {
                    m_clAsynchronousException(clPresenceSimulatorException);
                }
            }

            return null;
        }

        /// <summary>
        /// Clears all information of historically switch times
        /// 
        /// 1. Set presence simulator to stopped mode
        /// 2. Clear all recording files
        /// 3. Set presence simulator back to recording mode if it operated initially in recording mode.
        /// </summary>
        public void RecordingFilesClear()
        {
            // The mode lock is taken first and the file lock second, so no internal mode change
            // can run while files are being deleted. In Playing, RuntimeModeChange only queues the
            // stop on a timer thread; that thread waits for the mode lock held here, so the switch
            // to Stopped completes after the files are gone. In Recording, the stop and the later
            // restart run synchronously on this thread.
            try
            {
                lock (m_clRuntimeModeChangeInternallyLock)
                lock (m_clRecordingFilesLock)
                {
                    m_clLogFile.WriteLine(ToString() + ".RecordingFilesClear()", LogCategory.Information);

                    // The starting mode is captured before any change, so only a simulator that
                    // was recording is put back into Recording afterwards.
                    Mode enMode = m_clPresenceSimulationInternal.enMode;
                    switch (enMode)
                    {
                        case Mode.Playing:
                        {
                            RuntimeModeChange(Mode.Stopped);
                            goto case Mode.Stopped;
                        }
                        case Mode.Recording:
                        {
                            RuntimeModeChangeInternally(Mode.Stopped);
                            goto case Mode.Stopped;
                        }
                        case Mode.Stopped:
                        {
                            string[] astrRecordingFiles = Directory.GetFiles(m_strDirectoryBase,
                                m_cstrSearchPatternRecordingFilesOnly);
                            foreach (string strRecordingFile in astrRecordingFiles)
                            {
                                File.Delete(strRecordingFile);
                            }

                            // The cached statistics are emptied along with the files, so
                            // aclGetStatistics returns null until new data is reorganized.
                            m_clRecordingFilesStatistics.Clear();

                            if (enMode == Mode.Recording)
                            {
                                RuntimeModeChangeInternally(Mode.Recording);
                            }

                            break;
                        }
                        default:
                        {
                            throw new Exceptions.PresenceSimulatorException(
                                "Not supported runtime mode: " + enMode);
                        }
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Clearing recording files failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }
        
        /// <summary>
        /// Execute timing action, changes runtime mode
        /// </summary>
        /// <param name="clTimerEvent"></param>
        private void Process(Scheduler.TimerEvent clTimerEvent)
        {
            // Runs on the Scheduler's thread for each due switch time. The value is masked in
            // place, so the stored switch time keeps the masked value, and it is then written to
            // the channel's external object. Channels without an external object (UInt16.MaxValue)
            // are skipped, and the interface takes the object number as a byte.
            try
            {
                lock (m_clProcessLock)
                {
                    // An exact type match is required; a timer event whose channel is of any other
                    // type is ignored here.
                    if (clTimerEvent.clChannel.GetType() == typeof(PresenceSimulationInternal.Channel))
                    {
                        PresenceSimulationInternal.Channel clChannel = (PresenceSimulationInternal.Channel)clTimerEvent.clChannel;

                        m_clLogFile.WriteLine(ToString() + ".Process(); " +
                            clChannel.clChannel.strCaption + "; " + clTimerEvent.clSwitchTime.strCaption,
                            LogCategory.Information);

                        #region write object

                        MaskObjectValue(clChannel, clTimerEvent.clSwitchTime.abValue);

                        if (clChannel.clChannel.wObjectReferenceExternal != UInt16.MaxValue)
                        {
                            m_clBcuInterface.WriteObjectValue
                                ((byte)clChannel.clChannel.wObjectReferenceExternal, clTimerEvent.clSwitchTime.abValue);
                        }

                        #endregion write object
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Processing failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Initializes presence simulator instance
        /// </summary>
        public void Init()
        {
            // Must run before the mode, recording-mode or statistics calls. The elapsed time comes
            // from Environment.TickCount in milliseconds: for example, 1,250 ms times 10,000 gives
            // 12,500,000 ticks, which logs as 0 minutes, 1 second, 250 ms. The unsigned
            // subtraction still gives the right difference across one wrap of the tick count.
            try
            {
                m_clLogFile.WriteLine(ToString() + ".Init()", LogCategory.Information);

                uint dwStopWatchStart = (uint)System.Environment.TickCount;

                // Clearing the map lets Init run again without duplicate-key failures from a
                // previous run.
                m_clPresenceSimulationChannelsByExternalObjects.Clear();

                PresenceSimulation clPresenceSimulation = null;
                foreach (Page clPage in m_clConfiguration.clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        // An exact type match is required; if several pages contain a
                        // PresenceSimulation, the last one found wins.
                        if (clInteractionUnit.GetType() == typeof(PresenceSimulation))
                        {
                            clPresenceSimulation = (PresenceSimulation)clInteractionUnit;
                        }
                    }
                }

                // Without a PresenceSimulation unit nothing else is set up, and
                // m_clPresenceSimulationInternal keeps its previous value (null on the first
                // call).
                if (clPresenceSimulation != null)
                {
                    m_clPresenceSimulationInternal = new PresenceSimulationInternal(clPresenceSimulation);

                    #region create presence simulation channels out of configuration

                    if (m_clPresenceSimulationInternal.clPresenceSimulation.wObjectReferenceExternal != UInt16.MaxValue)
                    {
                        m_wObjectNumberPlayRecord = m_clPresenceSimulationInternal.clPresenceSimulation.wObjectReferenceExternal;
                        // Example: a configured object 10 makes 10 the play/record object and 11
                        // the stop object.
                        m_wObjectNumberStop = (ushort)(m_clPresenceSimulationInternal.clPresenceSimulation.wObjectReferenceExternal + 1);
                    }

                    foreach (PresenceSimulationInternal.Channel clChannel in m_clPresenceSimulationInternal.aclChannels)
                    {
                        try
                        {
                            #region assign one scheduling channel per channel

                            // Channels without an external object get neither a map entry nor a
                            // recording file, so they are neither recorded nor written during
                            // playback.
                            if (clChannel.clChannel.wObjectReferenceExternal != UInt16.MaxValue)
                            {
                                // Dictionary.Add throws ArgumentException for a repeated object
                                // number; the catch below turns that into a message naming the
                                // duplicate.
                                m_clPresenceSimulationChannelsByExternalObjects.Add((ushort)clChannel.clChannel.wObjectReferenceExternal, clChannel);

                                string strRecordingFile = strGetRecordingFile(clChannel);

                                clChannel.clRecordingFile = new FileLoggerXml(strRecordingFile, true, 10000);
                            }

                            #endregion assign one scheduling channel per channel
                        }
                        catch (ArgumentException clException)
                        {
                            string strMessage = "Communication object: " + clChannel.clChannel.wObjectReferenceExternal +
                                " already exists in the dictionary: " + "m_clPresenceSimulationChannelsByExternalObjects.";

                            throw new Exceptions.PresenceSimulatorException(strMessage, clException);
                        }
                    }

                    #endregion create presence simulation channels out of configuration

                    #region initialize scheduler

                    // The order matters. Cleanup needs the finished map. PersistenceRead sets the
                    // mode that the later steps depend on. Reorganizing is skipped when Playing
                    // because SchedulerInitialize reorganizes in that mode itself.
                    // SchedulerInitialize then starts the mode that was read.
                    RecordingFilesCleanUp();
                    PersistenceRead();
                    if (m_clPresenceSimulationInternal.enMode != Mode.Playing)
                    {
                        RecordingFilesReOrganize();
                    }
                    SchedulerInitialize();

                    #endregion initialize scheduler
                }

                uint dwStopWatchEnd = (uint)System.Environment.TickCount;

                TimeSpan stStopWatchDuration = new TimeSpan((long)((dwStopWatchEnd - dwStopWatchStart) * 10000));

                m_clLogFile.WriteLine("Initialization done in: " +
                    stStopWatchDuration.Minutes + " minute(s) " +
                    stStopWatchDuration.Seconds + " second(s) " +
                    stStopWatchDuration.Milliseconds + " millisecond(s)", LogCategory.Information);
            }
            catch (Exception clException)
            {
                string strMessage = "Initializing presence simulator failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Triggers indication that changes runtime mode internally
        /// </summary>
        /// <param name="enMode"></param>
        private void RuntimeModeChangeInternallyTrigger(Mode enMode)
        {
            // Puts a mode change onto a thread-pool thread. The first null slot is reused,
            // otherwise a slot is appended; for example, slots [T, null, T] give position 1 and
            // [T, T] give position 2. The Timer has due time 0 and period Infinite, so it fires
            // once, right away.
            try
            {
                lock (m_clTimerReferences)
                {
                    bool boFreeSlotInTimerReferencesFound = false;
                    int sdwTimerTriggerPosition;
                    for (sdwTimerTriggerPosition = 0; sdwTimerTriggerPosition < m_clTimerReferences.Count; sdwTimerTriggerPosition++)
                    {
                        if (m_clTimerReferences[sdwTimerTriggerPosition] == null)
                        {
                            boFreeSlotInTimerReferencesFound = true;
                            break;
                        }
                    }

                    if (!boFreeSlotInTimerReferencesFound)
                    {
                        // When no free slot exists, the loop ends with the position equal to
                        // Count, so inserting there appends.
                        m_clTimerReferences.Insert(sdwTimerTriggerPosition, null);
                    }

                    TimerTrigger clTimerTrigger = new TimerTrigger();
                    clTimerTrigger.sdwTimerReferencePosition = sdwTimerTriggerPosition;
                    clTimerTrigger.enMode = enMode;

                    Timer clTimer = new Timer(m_clRuntimeModeChangeInternallyTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);

                    // The slot is filled under the list lock, which the callback also takes, so
                    // the callback always finds this reference in its slot.
                    m_clTimerReferences[sdwTimerTriggerPosition] = clTimer;
                }
            }
            catch (Exception clException)
            {
                string strMessage = "RuntimeModeChangeInternallyTrigger() failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Timer callback: it frees its own slot first so the slot can be reused, then performs the
        /// mode change. Failures are reported through OnExceptionOccured because no caller is
        /// waiting.
        /// </summary>
        private void OnRuntimeModeChangeInternallyTrigger(Object clTimerTriggerAsObject)
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".OnRuntimeModeChangeInternallyTrigger()", LogCategory.Information);

                // The state object is always a TimerTrigger when it comes from
                // RuntimeModeChangeInternallyTrigger; any other type is reported as an error.
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

                    // free the reference within the list to the timer that called this method
                    lock (m_clTimerReferences)
                    {
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }

                    RuntimeModeChangeInternally(clTimerTrigger.enMode);
                }
                else
                {
                    throw new Exceptions.PresenceSimulatorException("Unknown timer trigger type: " +
                        clTimerTriggerAsObject.GetType());
                }
            }
            catch (Exception clException)
            {
                string strMessage = "OnRuntimeModeChangeInternallyTrigger() failed.";
                ExceptionOccured(new Exceptions.PresenceSimulatorException(strMessage, clException));
            }
        }

        /// <summary>
        /// Same slot scheme as RuntimeModeChangeInternallyTrigger, so the file append runs on a
        /// thread-pool thread instead of the bus event thread. The value array is stored by
        /// reference and later masked in place by SwitchTimeWrite.
        /// </summary>
        private void SwitchTimeWriteTrigger(PresenceSimulationInternal.Channel clChannelInternal, byte[] abObjectValue)
        {
            try
            {
                lock (m_clTimerReferences)
                {
                    bool boFreeSlotInTimerReferencesFound = false;
                    int sdwTimerTriggerPosition;
                    for (sdwTimerTriggerPosition = 0; sdwTimerTriggerPosition < m_clTimerReferences.Count; sdwTimerTriggerPosition++)
                    {
                        if (m_clTimerReferences[sdwTimerTriggerPosition] == null)
                        {
                            boFreeSlotInTimerReferencesFound = true;
                            break;
                        }
                    }

                    if (!boFreeSlotInTimerReferencesFound)
                    {
                        m_clTimerReferences.Insert(sdwTimerTriggerPosition, null);
                    }

                    TimerTrigger clTimerTrigger = new TimerTrigger();
                    clTimerTrigger.sdwTimerReferencePosition = sdwTimerTriggerPosition;
                    clTimerTrigger.clChannelInternal = clChannelInternal;
                    clTimerTrigger.abObjectValue = abObjectValue;

                    Timer clTimer = new Timer(m_clSwitchTimeWriteTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);

                    m_clTimerReferences[sdwTimerTriggerPosition] = clTimer;
                }
            }
            catch (Exception clException)
            {
                string strMessage = "SwitchTimeWriteTrigger() failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Timer callback for a recorded value: it releases its slot, then appends the value to the
        /// channel's recording file; failures go to OnExceptionOccured.
        /// </summary>
        private void OnSwitchTimeWriteTrigger(Object clTimerTriggerAsObject)
        {
            try
            {
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;
                    
                    // free the reference within the list to the timer that called this method
                    lock (m_clTimerReferences)
                    {
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }

                    SwitchTimeWrite(clTimerTrigger.clChannelInternal, clTimerTrigger.abObjectValue);
                }
                else
                {
                    throw new Exceptions.PresenceSimulatorException("Unknown timer trigger type: " +
                        clTimerTriggerAsObject.GetType());
                }
            }
            catch (Exception clException)
            {
                string strMessage = "OnSwitchTimeWriteTrigger() failed.";
                ExceptionOccured(new Exceptions.PresenceSimulatorException(strMessage, clException));
            }
        }

        /// <summary>
        /// Disposes the pending scheduler-initialize timer, if any, and clears the field, so that
        /// at most one such timer exists.
        /// </summary>
        private void SchedulerInitializeTriggerDispose()
        {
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
                string strMessage = "SchedulerInitializeTriggerDispose() failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Replaces any pending request, so only the most recent channel set reaches the Scheduler.
        /// The delay is converted to whole milliseconds: TwoMinutes becomes 120,000 ms, and None
        /// fires at once.
        /// </summary>
        private void SchedulerInitializeTrigger(PresenceSimulationInternal.Channel[] aclChannels, TimeSpan stDelay)
        {
            try
            {
                SchedulerInitializeTriggerDispose();

                m_clSchedulerInitializeTriggerTimer = new Timer(m_clSchedulerInitializeTriggerCallback,
                    aclChannels, (int)stDelay.TotalMilliseconds, Timeout.Infinite);
            }
            catch (Exception clException)
            {
                string strMessage = "SchedulerInitializeTrigger() failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Runs once when the delay expires. It drops its own timer reference and passes the
        /// channels to Scheduler.Init; in Stopped and Recording this is an empty array.
        /// </summary>
        private void OnSchedulerInitializeTrigger(Object clChannelsAsObject)
        {
            try
            {
                if (clChannelsAsObject.GetType() == typeof(PresenceSimulationInternal.Channel[]))
                {
                    PresenceSimulationInternal.Channel[] clChannels = (PresenceSimulationInternal.Channel[])clChannelsAsObject;

                    SchedulerInitializeTriggerDispose();

                    m_clScheduler.Init(clChannels);
                }
                else
                {
                    throw new Exceptions.SchedulerException("Unknown type: " +
                        clChannelsAsObject.GetType());
                }
            }
            catch (Exception clException)
            {
                string strMessage = "OnSchedulerInitializeTrigger() failed.";
                ExceptionOccured(new Exceptions.PresenceSimulatorException(strMessage, clException));
            }
        }

        private void RecordingAutoStopTriggerDispose()
        {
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
                string strMessage = "RecordingAutoStopTriggerDispose() failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Arms a single auto-stop timer one recording span ahead: 86,399,000 ms for OneDay or
        /// 604,799,000 ms for OneWeek. A timer already pending is disposed first.
        /// </summary>
        private void RecordingAutoStopTrigger()
        {
            try
            {
                RecordingAutoStopTriggerDispose();
                TimeSpan stDelay;

                switch(m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan)
                {
                    case RecordingTimeSpan.OneDay:
                    {
                        stDelay = m_cstRecordingTimeSpanOneDay;
                        break;
                    }
                    case RecordingTimeSpan.OneWeek:
                    {
                        stDelay = m_cstRecordingTimeSpanOneWeek;
                        break;
                    }
                    default:
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Not supported recording time span: " + m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan);
                    }
                }

                m_clRecordingAutoStopTriggerTimer = new Timer(m_clRecordingAutoStopTriggerCallback,
                    null, (int)stDelay.TotalMilliseconds, Timeout.Infinite);
            }
            catch (Exception clException)
            {
                string strMessage = "RecordingAutoStopTrigger() failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Fires once after the recording span. It clears its timer reference before
        /// RecordingAutoStop, which may arm a new one.
        /// </summary>
        private void OnRecordingAutoStopTrigger(Object clDummyObject)
        {
            try
            {
                RecordingAutoStopTriggerDispose();

                RecordingAutoStop();
            }
            catch (Exception clException)
            {
                string strMessage = "OnRecordingAutoStopTrigger() failed.";
                ExceptionOccured(new Exceptions.PresenceSimulatorException(strMessage, clException));
            }
        }

        /// <summary>
        /// Valid only while Recording. AutoStop writes the stop object and queues the stop, then
        /// trims the files. Continuing stops synchronously, trims, and restarts recording; because
        /// restarting runs SchedulerInitialize, which already arms the auto-stop timer, the
        /// explicit RecordingAutoStopTrigger call replaces that timer, and exactly one remains.
        /// </summary>
        private void RecordingAutoStop()
        {
            try
            {
                if (m_clPresenceSimulationInternal.enMode != Mode.Recording)
                {
                    throw new Exceptions.PresenceSimulatorException(
                        "Invalid runtime mode of presence simulation: " + m_clPresenceSimulationInternal.enMode);
                }

                switch (m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingMode)
                {
                    case RecordingMode.AutoStop:
                    {
                        RuntimeModeChange(Mode.Stopped);
                        RecordingFilesReOrganize();
                        break;
                    }
                    case RecordingMode.Continuing:
                    {
                        RuntimeModeChangeInternally(Mode.Stopped);
                        RecordingFilesReOrganize();
                        RuntimeModeChangeInternally(Mode.Recording);
                        RecordingAutoStopTrigger();
                        break;
                    }
                    default:
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Not supported recording mode: " + m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingMode);
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Auto stop recording failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }
        
        /// <summary>
        /// The recording mode is changed only outside Recording. A running recording is stopped
        /// first, the new mode is stored in the configuration, which is written out, and recording
        /// restarts. In Stopped or Playing, only the stored value changes.
        /// </summary>
        public void SetRecordingMode(RecordingMode enRecordingMode)
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".SetRecordingMode(); mode: " + enRecordingMode, LogCategory.Information);

                Mode enMode = m_clPresenceSimulationInternal.enMode;

                switch (enMode)
                {
                    case Mode.Recording:
                    {
                        RuntimeModeChangeInternally(Mode.Stopped);
                        goto case Mode.Stopped;
                    }
                    case Mode.Stopped:
                    case Mode.Playing:
                    {
                        #region store new mode

                        m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingMode = enRecordingMode;
                        m_clConfiguration.Write();

                        #endregion store new mode

                        #region start recording

                        if (enMode == Mode.Recording)
                        {
                            RuntimeModeChangeInternally(Mode.Recording);
                        }

                        #endregion start recording

                        break;
                    }
                    default:
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Not supported runtime mode: " + enMode);
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Setting recording mode failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Returns the recording mode held in the configuration object, which SetRecordingMode
        /// updates.
        /// </summary>
        public Configuration.RecordingMode enGetRecordingMode()
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".enGetRecordingMode()", LogCategory.Information);

                return m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingMode;
            }
            catch (Exception clException)
            {
                string strMessage = "Getting recording mode failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Changes runtime mode internally
        /// </summary>
        /// <param name="enMode"></param>
        private void RuntimeModeChangeInternally(Mode enMode)
        {
            // Does nothing when the requested mode is already active, so repeated triggers neither
            // rewrite persistence nor restart the Scheduler. The mode is set before
            // PersistenceWrite and SchedulerInitialize because both read it from
            // m_clPresenceSimulationInternal.
            try
            {
                string sName = System.Threading.Thread.CurrentThread.Name;
                m_clLogFile.WriteLine(ToString() + ".RuntimeModeChangeInternally() Thread: " + sName, LogCategory.Information);
                
                lock (m_clRuntimeModeChangeInternallyLock)
                {
                    if (m_clPresenceSimulationInternal.enMode != enMode)
                    {
                        m_clPresenceSimulationInternal.enMode = enMode;
                        PersistenceWrite();
                        SchedulerInitialize();
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Changing runtime mode (internally) failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Public mode change. It first writes the mode to the bus control objects and then queues
        /// the internal change on a timer thread, so the new mode may not yet be active when this
        /// returns.
        /// </summary>
        public void RuntimeModeChange(Mode enMode)
        {
            try
            {
                string sName = System.Threading.Thread.CurrentThread.Name;
                m_clLogFile.WriteLine(ToString() + "RuntimeModeChange.() Thread: " + sName, LogCategory.Information);

                ushort wObjectNumber = UInt16.MaxValue;
                byte[] abObjectValue = new Byte[1];

                // The bytes follow ObjectPlayRecordState, not the Mode values: 0 on the
                // play/record object means playing, 1 means recording, and 0 on the stop object
                // means stop.
                switch (enMode)
                {
                    case Mode.Playing:
                    {
                        wObjectNumber = m_wObjectNumberPlayRecord;
                        abObjectValue[0] = 0;
                        break;
                    }
                    case Mode.Recording:
                    {
                        wObjectNumber = m_wObjectNumberPlayRecord;
                        abObjectValue[0] = 1;
                        break;
                    }
                    case Mode.Stopped:
                    {
                        wObjectNumber = m_wObjectNumberStop;
                        abObjectValue[0] = 0;
                        break;
                    }
                    default:
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Not supported runtime mode: " + enMode);
                    }
                }

                // Without a configured play/record object both numbers are UInt16.MaxValue, so no
                // bus write happens and only the internal change is queued.
                if (wObjectNumber != UInt16.MaxValue)
                {
                    m_clBcuInterface.WriteObjectValue((byte)wObjectNumber, abObjectValue);
                }

                RuntimeModeChangeInternallyTrigger(enMode);
            }
            catch (Exception clException)
            {
                string strMessage = "Changing runtime mode failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Prepares the Scheduler for the current mode. The auto-stop timer is disposed first, so
        /// leaving Recording cancels it. Playing trims the files, loads each channel's switch times
        /// and passes all channels with the configured start delay. Recording arms the auto-stop
        /// timer and passes no channels, as does Stopped. The hand-over always goes through the
        /// delayed trigger, and the mode indication is raised afterwards.
        /// </summary>
        private void SchedulerInitialize()
        {
            try
            {
                PresenceSimulationInternal.Channel[] clChannels = new PresenceSimulationInternal.Channel[0];
                TimeSpan clDelay = TimeSpan.Zero;

                RecordingAutoStopTriggerDispose();

                switch (m_clPresenceSimulationInternal.enMode)
                {
                    case Mode.Playing:
                    {
                        RecordingFilesReOrganize();

                        #region read switch times

                        // Channels without an external object get an empty file path; File.Exists
                        // is false for it, so their switch times stay as they were.
                        foreach (PresenceSimulationInternal.Channel clChannelInternal in m_clPresenceSimulationInternal.aclChannels)
                        {
                            SwitchTimesRead(clChannelInternal);
                        }

                        #endregion read switch times

                        #region set scheduler channels

                        clChannels = m_clPresenceSimulationInternal.aclChannels;

                        #endregion set scheduler channels

                        #region set scheduler delay

                        switch (m_clPresenceSimulationInternal.clPresenceSimulation.enPlayingStartDelay)
                        {
                            case PlayingStartDelay.None:
                            {
                                clDelay = TimeSpan.Zero;
                                break;
                            }
                            case PlayingStartDelay.TenSeconds:
                            {
                                clDelay = new TimeSpan(0, 0, 10);
                                break;
                            }
                            case PlayingStartDelay.ThirtySeconds:
                            {
                                clDelay = new TimeSpan(0, 0, 30);
                                break;
                            }
                            case PlayingStartDelay.OneMinute:
                            {
                                clDelay = new TimeSpan(0, 1, 0);
                                break;
                            }
                            case PlayingStartDelay.TwoMinutes:
                            {
                                clDelay = new TimeSpan(0, 2, 0);
                                break;
                            }
                            default:
                            {
                                throw new Exceptions.PresenceSimulatorException(
                                "Not supported start delay: " + m_clPresenceSimulationInternal.clPresenceSimulation.enPlayingStartDelay);
                            }
                        }

                        #endregion set scheduler delay

                        break;
                    }
                    case Mode.Recording:
                    {
                        #region trigger recording auto stop if configured

                        // Armed in Recording for both recording modes; RecordingAutoStop decides
                        // whether the period ends recording or restarts it.
                        RecordingAutoStopTrigger();

                        #endregion trigger recording auto stop if configured
                        
                        #region set scheduler channels

                        clChannels = new PresenceSimulationInternal.Channel[0];

                        #endregion set scheduler channels

                        #region set scheduler delay

                        clDelay = TimeSpan.Zero;

                        #endregion set scheduler delay

                        break;
                    }
                    case Mode.Stopped:
                    {
                        #region set scheduler channels

                        clChannels = new PresenceSimulationInternal.Channel[0];

                        #endregion set scheduler channels

                        #region set scheduler delay

                        clDelay = TimeSpan.Zero;

                        #endregion set scheduler delay

                        break;
                    }
                    default:
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Not supported runtime mode: " + m_clPresenceSimulationInternal.enMode);
                    }
                }

                SchedulerInitializeTrigger(clChannels, clDelay);
                
                RuntimeModeIndication(m_clPresenceSimulationInternal.enMode);
            }
            catch (Exception clException)
            {
                string strMessage = "Changing scheduler mode failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Returns the value width in bytes that a recorded hex string must have. A channel of type
        /// FourteenBytes is given a width of 14 bytes.
        /// </summary>
        private byte bGetDataTypeLength(PresenceSimulationInternal.Channel clChannelInternal)
        {
            try
            {
                switch (clChannelInternal.clChannel.enDataType)
                {
                    // The bit-sized types travel in a single byte; MaskObjectValue clears the bits
                    // above their width.
                    case DataTypePresSimu.OneBit:
                    case DataTypePresSimu.TwoBit:
                    case DataTypePresSimu.FourBit:
                    case DataTypePresSimu.OneByte:
                    {
                        return 1;
                    }
                    case DataTypePresSimu.TwoBytes:
                    {
                        return 2;
                    }
                    case DataTypePresSimu.FourBytes:
                    {
                        return 4;
                    }
                    case DataTypePresSimu.FourteenBytes:
                    {
                        return 14;
                    }
                    default:
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Not supported channel datapoint type: " + clChannelInternal.clChannel.enDataType);
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Getting data type length failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Example: object 7 gives "007_RecordingFile.xml" in the base directory, whose three-digit
        /// prefix is what RecordingFilesCleanUp parses. A channel without an external object gets
        /// an empty string.
        /// </summary>
        private string strGetRecordingFile(PresenceSimulationInternal.Channel clChannelInternal)
        {
            try
            {
                if (clChannelInternal.clChannel.wObjectReferenceExternal != UInt16.MaxValue)
                {
                    string strFilenameWithPrefix = clChannelInternal.clChannel.wObjectReferenceExternal.ToString("D" + m_cwPrefixObjectReferenceExternalLength) +
                        "_" + m_cstrFileNameRecording;

                    string strRecordingFile = Path.Combine(m_strDirectoryBase, strFilenameWithPrefix);

                    return strRecordingFile;
                }
                return "";
            }
            catch (Exception clException)
            {
                string strMessage = "Getting recording file failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Changes only the first byte, in the caller's array. OneBit applies mask 1 and TwoBit
        /// mask 3, then both fall through to the FourBit mask 15, which no longer changes anything.
        /// For example, 0xFF on a OneBit channel becomes 0x01, and 0x07 on a TwoBit channel becomes
        /// 0x03. Byte-sized and larger types pass through unchanged.
        /// </summary>
        private void MaskObjectValue(PresenceSimulationInternal.Channel clChannelInternal, byte[] abObjectValue)
        {
            try
            {
                switch (clChannelInternal.clChannel.enDataType)
                {
                    case DataTypePresSimu.OneBit:
                    {
                        abObjectValue[0] &= 1;
                        goto case DataTypePresSimu.FourBit;
                    }
                    case DataTypePresSimu.TwoBit:
                    {
                        abObjectValue[0] &= 3;
                        goto case DataTypePresSimu.FourBit;
                    }
                    case DataTypePresSimu.FourBit:
                    {
                        abObjectValue[0] &= 15;
                        break;
                    }
                    case DataTypePresSimu.OneByte:
                    case DataTypePresSimu.TwoBytes:
                    case DataTypePresSimu.FourBytes:
                    case DataTypePresSimu.FourteenBytes:
                    {
                        break;
                    }
                    default:
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Not supported channel datapoint type: " + clChannelInternal.clChannel.enDataType);
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Masking object value failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// An entry must have exactly two child nodes, the first named TimeStamp; its text is
        /// parsed with DateTime.Parse under the current culture. Any failure surfaces wrapped as
        /// "Extracting time stamp failed."
        /// </summary>
        internal static DateTime stExtractTimeStamp(XmlNode clRecordingFileEntry)
        {
            try
            {
                if (clRecordingFileEntry.ChildNodes.Count == 2)
                {
                    if (clRecordingFileEntry.ChildNodes[0].Name != "TimeStamp")
                    {
                        throw new Exceptions.PresenceSimulatorException("Element not found: TimeStamp");
                    }

                    string strTimeStamp = clRecordingFileEntry.ChildNodes[0].FirstChild.Value;
                    DateTime stTimeStamp;
                    try
                    {
                        stTimeStamp = DateTime.Parse(strTimeStamp);
                    }
                    catch (FormatException clException)
                    {
                        string strMessage = "Value can not be converted: " + strTimeStamp;
                        throw new Exceptions.PresenceSimulatorException(strMessage, clException);
                    }

                    return stTimeStamp;
                }

                throw new Exceptions.PresenceSimulatorException(
                    "Wrong sub entry count for recording file entry: " + clRecordingFileEntry.ChildNodes.Count);
            }
            catch (Exception clException)
            {
                string strMessage = "Extracting time stamp failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Reads the second child node, Data, as a hex string that must be exactly two characters
        /// per byte of the channel's data type. For example, a FourBytes channel accepts "0A0B0C0D"
        /// as {0x0A, 0x0B, 0x0C, 0x0D}, while "0A0B" raises PresenceSimulatorDataTypeException,
        /// which SwitchTimesRead treats as a reason to delete the file.
        /// </summary>
        private byte[] bExtractValue(XmlNode clRecordingFileEntry, PresenceSimulationInternal.Channel clChannelInternal)
        {
            try
            {
                if (clRecordingFileEntry.ChildNodes.Count == 2)
                {
                    if (clRecordingFileEntry.ChildNodes[1].Name != "Data")
                    {
                        throw new Exceptions.PresenceSimulatorException("Element not found: Data");
                    }

                    string strValue = clRecordingFileEntry.ChildNodes[1].FirstChild.Value;

                    byte bValueWidth = bGetDataTypeLength(clChannelInternal);

                    byte[] abValue = new byte[bValueWidth];
                    if (strValue.Length == bValueWidth * 2)
                    {
                        for (byte wCounter = 0; wCounter < strValue.Length; wCounter += 2)
                        {
                            string strByte = strValue.Substring(wCounter, 2);
                            try
                            {
                                abValue[wCounter / 2] = Byte.Parse(strByte, System.Globalization.NumberStyles.HexNumber);
                            }
                            catch (FormatException clException)
                            {
                                string strMessage = "Value can not be converted: " + strByte;
                                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
                            }
                        }
                    }
                    else
                    {
                        throw new Exceptions.PresenceSimulatorDataTypeException("Datapoint type length: " +
                            bValueWidth + " [byte] of channel does not correspond to the length of value: " + strValue);
                    }

                    return abValue;
                }

                throw new Exceptions.PresenceSimulatorException(
                    "Wrong sub entry count for recording file entry: " + clRecordingFileEntry.ChildNodes.Count);
            }
            catch (Exception clException)
            {
                string strMessage = "Extracting value failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Loads the file with no XmlResolver, so no external resources are fetched. The root must
        /// be named FileLoggerXml and carry version "1.0". All Entry elements below the root are
        /// returned in document order; a missing file throws.
        /// </summary>
        internal static XmlNodeList clGetRecordingFileEntries(string strFileRecording)
        {
            try
            {
                if (File.Exists(strFileRecording))
                {
                    XmlDocument clXmlDocument = new XmlDocument();
                    clXmlDocument.XmlResolver = null;
                    try
                    {
                        clXmlDocument.Load(strFileRecording);
                    }
                    catch (XmlException clException)
                    {
                        string strMessage = "XML is not well formed.";
                        throw new Exceptions.PresenceSimulatorException(strMessage, clException);
                    }

                    XmlElement clXmlRecordingFileRoot = clXmlDocument.DocumentElement;

                    if (clXmlRecordingFileRoot == null)
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Root element does not exist.");
                    }
                    
                    if (clXmlRecordingFileRoot.Name != typeof(FileLoggerXml).Name)
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Element not found: " + typeof(FileLoggerXml).Name);
                    }

                    if (clXmlRecordingFileRoot.HasAttribute(m_cstrXmlFormatVersionAttributeName))
                    {
                        string strVersion = clXmlRecordingFileRoot.GetAttribute(m_cstrXmlFormatVersionAttributeName);
                        if (strVersion != m_cstrXmlDeclarationVersionAttributeValue)
                        {
                            throw new Exceptions.PresenceSimulatorException(
                                "Incompatible data format version: " + strVersion);
                        }
                    }
                    else
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Attribute not found: " + m_cstrXmlFormatVersionAttributeName);
                    }

                    XmlNodeList clXmlNodeList = clXmlRecordingFileRoot.GetElementsByTagName("Entry");
                    
                    return clXmlNodeList;
                }

                throw new Exceptions.PresenceSimulatorException(
                    "File does not exist: " + strFileRecording);
            }
            catch (Exception clException)
            {
                string strMessage = "Getting recording file entries failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Applies the same root and version checks as clGetRecordingFileEntries, removes the first
        /// sdwNumberOfEntries child nodes of the root in document order and saves over the same
        /// file. For example, 3 removes the three oldest children.
        /// </summary>
        private void DeleteRecordingFileEntries(string strFileRecording, int sdwNumberOfEntries)
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".DeleteRecordingFileEntries(); number: " +
                    sdwNumberOfEntries + "; file: " + strFileRecording, LogCategory.Information);

                if (File.Exists(strFileRecording))
                {
                    XmlDocument clXmlDocument = new XmlDocument();
                    clXmlDocument.XmlResolver = null;
                    try
                    {
                        clXmlDocument.Load(strFileRecording);
                    }
                    catch (XmlException clException)
                    {
                        string strMessage = "XML is not well formed.";
                        throw new Exceptions.PresenceSimulatorException(strMessage, clException);
                    }

                    XmlElement clXmlRecordingFileRoot = clXmlDocument.DocumentElement;

                    if (clXmlRecordingFileRoot == null)
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Root element does not exist.");
                    }

                    if (clXmlRecordingFileRoot.Name != typeof(FileLoggerXml).Name)
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Element not found: " + typeof(FileLoggerXml).Name);
                    }

                    if (clXmlRecordingFileRoot.HasAttribute(m_cstrXmlFormatVersionAttributeName))
                    {
                        string strVersion = clXmlRecordingFileRoot.GetAttribute(m_cstrXmlFormatVersionAttributeName);
                        if (strVersion != m_cstrXmlDeclarationVersionAttributeValue)
                        {
                            throw new Exceptions.PresenceSimulatorException(
                                "Incompatible data format version: " + strVersion);
                        }
                    }
                    else
                    {
                        throw new Exceptions.PresenceSimulatorException(
                            "Attribute not found: " + m_cstrXmlFormatVersionAttributeName);
                    }

                    for (int sdwCounter = 0; sdwCounter < sdwNumberOfEntries; sdwCounter++)
                    {
                        clXmlRecordingFileRoot.RemoveChild(clXmlRecordingFileRoot.FirstChild);
                    }

                    try
                    {
                        clXmlDocument.Save(strFileRecording);
                    }
                    catch (XmlException clException)
                    {
                        string strMessage = "XML is not well formed.";
                        throw new Exceptions.PresenceSimulatorException(strMessage, clException);
                    }
                    return;
                }

                throw new Exceptions.PresenceSimulatorException(
                    "File does not exist: " + strFileRecording);
            }
            catch (Exception clException)
            {
                string strMessage = "Deleting recording file entries failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Builds one SwitchTime per entry with a caption, time and value. With OneDay, every
        /// weekday is set, so one recorded day repeats daily; with OneWeek, only the recorded
        /// weekday is set. The channel's array is assigned only after all entries parsed, so a
        /// failure leaves the previous switch times in place.
        /// </summary>
        private void SwitchTimesExtract(PresenceSimulationInternal.Channel clChannelInternal, XmlNodeList clRecordingFileEntries)
        {
            try
            {
                #region read switch times out of recording file into scheduler

                List<TimerModule.SwitchTime> clSwitchTimes = new List<TimerModule.SwitchTime>();

                foreach (XmlNode clRecordingFileEntry in clRecordingFileEntries)
                {
                    DateTime clSwitchTime = stExtractTimeStamp(clRecordingFileEntry);
                    byte[] abValue = bExtractValue(clRecordingFileEntry, clChannelInternal);

                    TimerModule.SwitchTime clChannelDynamicSwitchTime = new TimerModule.SwitchTime();
                    clChannelDynamicSwitchTime.strCaption = "recorded: " + clSwitchTime;
                    clChannelDynamicSwitchTime.stSwitchTime = clSwitchTime;
                    clChannelDynamicSwitchTime.abValue = abValue;
                    switch (m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan)
                    {
                        case RecordingTimeSpan.OneDay:
                        {
                            clChannelDynamicSwitchTime.clWeekDay.Set(DayOfWeek.Monday);
                            clChannelDynamicSwitchTime.clWeekDay.Set(DayOfWeek.Tuesday);
                            clChannelDynamicSwitchTime.clWeekDay.Set(DayOfWeek.Wednesday);
                            clChannelDynamicSwitchTime.clWeekDay.Set(DayOfWeek.Thursday);
                            clChannelDynamicSwitchTime.clWeekDay.Set(DayOfWeek.Friday);
                            clChannelDynamicSwitchTime.clWeekDay.Set(DayOfWeek.Saturday);
                            clChannelDynamicSwitchTime.clWeekDay.Set(DayOfWeek.Sunday);
                            break;
                        }
                        case RecordingTimeSpan.OneWeek:
                        {
                            clChannelDynamicSwitchTime.clWeekDay.Set(clSwitchTime.DayOfWeek);
                            break;
                        }
                        default:
                        {
                            throw new Exceptions.PresenceSimulatorException(
                                "Not supported recording time span: " + m_clPresenceSimulationInternal.clPresenceSimulation.enRecordingTimeSpan);
                        }
                    }

                    clSwitchTimes.Add(clChannelDynamicSwitchTime);
                }
                clChannelInternal.aclSwitchTimes = clSwitchTimes.ToArray();

                #endregion read switch times out of recording file into scheduler
            }
            catch (Exception clException)
            {
                string strMessage = "Extracting switch times failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// A missing recording file leaves the channel's switch times unchanged. When the failure
        /// contains a PresenceSimulatorDataTypeException, as found by
        /// UserException.boTryGetInnerException, the file is logged, deleted, and the channel gets
        /// no switch times, so playback continues without it. Any other failure propagates.
        /// </summary>
        private void SwitchTimesRead(PresenceSimulationInternal.Channel clChannelInternal)
        {
            try
            {
                lock (m_clRecordingFilesLock)
                {
                    string strRecordingFile = strGetRecordingFile(clChannelInternal);

                    if (File.Exists(strRecordingFile))
                    {
                        XmlNodeList clRecordingFileEntries = clGetRecordingFileEntries(strRecordingFile);

                        try
                        {
                            SwitchTimesExtract(clChannelInternal, clRecordingFileEntries);
                        }
                        catch (Exception clException)
                        {
                            Exception clDataTypeException;
                            if (UserException.boTryGetInnerException(clException, 
                                typeof(Exceptions.PresenceSimulatorDataTypeException), out clDataTypeException))
                            {
                                m_clLogFile.WriteLine("Inconsistency detected in recording file: " +
                                    clDataTypeException.Message, LogCategory.Warning);
                                m_clLogFile.WriteLine("Recording file deleted: " + strRecordingFile,
                                    LogCategory.Warning);
                                File.Delete(strRecordingFile);

                                clChannelInternal.aclSwitchTimes = new TimerModule.SwitchTime[0];
                            }
                            else
                            {
                                throw clException;
                            }
                        }
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Reading switch times failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Masks the value in place and encodes each byte as two upper-case hex digits, for example
        /// {0x01, 0xA0} becomes "01A0", matching what bExtractValue parses back. Only channels from
        /// the map reach this method, and Init gave each of them a recording file.
        /// </summary>
        private void SwitchTimeWrite(PresenceSimulationInternal.Channel clChannelInternal, byte[] abObjectValue)
        {
            try
            {
                lock (m_clSwitchTimeWriteLock)
                {
                    lock (m_clRecordingFilesLock)
                    {
                        MaskObjectValue(clChannelInternal, abObjectValue);

                        string strObjectValue = "";
                        for (byte wCounter = 0; wCounter < abObjectValue.Length; wCounter++)
                        {
                            strObjectValue = strObjectValue + abObjectValue[wCounter].ToString("X2");
                        }

                        clChannelInternal.clRecordingFile.WriteLine(strObjectValue);
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Writing switch time failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Reads presence simulator runtime mode from persistence
        /// </summary>
        private void PersistenceRead()
        {
            // With an existing file, the root must be named after this class with version "1.0"
            // and contain exactly one mode element, parsed case-insensitively. A malformed file
            // throws, which makes Init fail. With no file, the mode becomes Stopped and a new file
            // is written at once.
            try
            {
                m_clLogFile.WriteLine(ToString() + ".PersistenceRead()", LogCategory.Information);

                if (File.Exists(m_strFilePersistence))
                {
                    lock (m_clPersistenceLock)
                    {
                        XmlDocument clXmlDocument = new XmlDocument();
                        clXmlDocument.XmlResolver = null;
                        try
                        {
                            clXmlDocument.Load(m_strFilePersistence);
                        }
                        catch (XmlException clException)
                        {
                            string strMessage = "XML is not well formed.";
                            throw new Exceptions.PresenceSimulatorException(strMessage, clException);
                        }

                        XmlElement clXmlPersistenceRoot = clXmlDocument.DocumentElement;

                        if (clXmlPersistenceRoot == null)
                        {
                            throw new Exceptions.PresenceSimulatorException(
                                "Root element does not exist.");
                        }

                        if (clXmlPersistenceRoot.Name != GetType().Name)
                        {
                            throw new Exceptions.PresenceSimulatorException(
                                "Element not found: " + GetType().Name);
                        }

                        if (clXmlPersistenceRoot.HasAttribute(m_cstrXmlFormatVersionAttributeName))
                        {
                            string strVersion = clXmlPersistenceRoot.GetAttribute(m_cstrXmlFormatVersionAttributeName);
                            if (strVersion != m_cstrXmlFormatVersionAttributeValuePersistence)
                            {
                                throw new Exceptions.PresenceSimulatorException(
                                    "Incompatible data format version: " + strVersion);
                            }
                        }
                        else
                        {
                            throw new Exceptions.PresenceSimulatorException(
                                "Attribute not found: " + m_cstrXmlFormatVersionAttributeName);
                        }

                        XmlNodeList clXmlNodeList = clXmlPersistenceRoot.GetElementsByTagName("m_clPresenceSimulationInternal.enMode");
                        try
                        {
                            if (clXmlNodeList.Count == 1)
                            {
                                try
                                {
                                    m_clPresenceSimulationInternal.enMode =
                                        (Mode)Enum.Parse(typeof(Mode), clXmlNodeList[0].FirstChild.Value, true);
                                }
                                catch (ArgumentException clException)
                                {
                                    string strMessage = "Value can not be converted: " + clXmlNodeList[0].FirstChild.Value;
                                    throw new Exceptions.PresenceSimulatorException(strMessage, clException);
                                }
                            }
                            else
                            {
                                if (clXmlNodeList.Count > 1)
                                {
                                    throw new Exceptions.PresenceSimulatorException(
                                        "To many entries for element: " + clXmlNodeList.Count);
                                }

                                throw new Exceptions.PresenceSimulatorException(
                                    "Element not found.");
                            }
                        }
                        catch (Exception clException)
                        {
                            string strMessage = "Can not deserialize field: " + "m_clPresenceSimulationInternal.enMode";
                            throw new Exceptions.PresenceSimulatorException(strMessage, clException);
                        }
                    }
                }
                else
                {
                    // A first start therefore always begins Stopped, and the file is created so
                    // later reads find it.
                    m_clPresenceSimulationInternal.enMode = Mode.Stopped;

                    // store file
                    m_clLogFile.WriteLine(ToString() + ".PersistenceRead.PersistenceWrite()", LogCategory.Information);
                    PersistenceWrite();
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Reading persistence failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Writes presence simulator runtime mode to persistence
        /// </summary>
        private void PersistenceWrite()
        {
            // Rewrites the whole persistence file on every call: the root element is named after
            // this class in its namespace, with the format version, two comments and one element
            // holding the mode name. The writer is closed in finally, so the file handle is
            // released even if saving fails.
            try
            {
                string sName = System.Threading.Thread.CurrentThread.Name;
                m_clLogFile.WriteLine(ToString() + ".PersistenceWrite() Thread: " + sName, LogCategory.Information);

                lock(m_clPersistenceLock)
                {
                    XmlTextWriter clXmlWriter = new XmlTextWriter(m_strFilePersistence, new UTF8Encoding());
                    try
                    {
                        XmlDocument clXmlDocument = new XmlDocument();

                        // create document root with corresponding class name
                        String strNamespace = GetType().Namespace;
                        XmlElement clXmlRootElement;
                        clXmlRootElement = clXmlDocument.CreateElement(GetType().Name, strNamespace);
                        clXmlDocument.AppendChild(clXmlRootElement);

                        clXmlRootElement.SetAttribute(m_cstrXmlFormatVersionAttributeName, m_cstrXmlFormatVersionAttributeValuePersistence);

                        // create optional standalone attribute xml declaration
                        XmlDeclaration clXmlDeclaration;
                        clXmlDeclaration = clXmlDocument.CreateXmlDeclaration(m_cstrXmlDeclarationVersionAttributeValue, null, null);
                        clXmlDocument.InsertBefore(clXmlDeclaration, clXmlRootElement);

                        // create xml comment describing the content and the time of serialization
                        XmlComment clXmlComment;
                        clXmlComment = clXmlDocument.CreateComment("User object serialization.");
                        clXmlDocument.InsertBefore(clXmlComment, clXmlRootElement);
                        clXmlComment = clXmlDocument.CreateComment("File generated: " + DateTime.Now.ToString());
                        clXmlDocument.InsertBefore(clXmlComment, clXmlRootElement);

                        // write elements of type that can be restored by using ReadXml functions with document root name
                        XmlElement clXmlElement = clXmlDocument.CreateElement("m_clPresenceSimulationInternal.enMode", strNamespace);
                        XmlText clXmlText = clXmlDocument.CreateTextNode(m_clPresenceSimulationInternal.enMode.ToString());
                        clXmlElement.AppendChild(clXmlText);
                        clXmlRootElement.AppendChild(clXmlElement);

                        try
                        {
                            clXmlWriter.Formatting = Formatting.Indented;
                            clXmlDocument.Save(clXmlWriter);
                        }
                        catch (XmlException clException)
                        {
                            string strMessage = "XML is not well formed.";
                            throw new Exceptions.PresenceSimulatorException(strMessage, clException);
                        }
                    }
                    finally
                    {
                        if (clXmlWriter != null)
                        {
                            clXmlWriter.Close();
                        }
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Writing persistence failed.";
                throw new Exceptions.PresenceSimulatorException(strMessage, clException);
            }
        }

        /// <summary>
        /// Runs on the Scheduler's thread; failures are reported through OnExceptionOccured instead
        /// of being thrown back into the Scheduler.
        /// </summary>
        private void m_clScheduler_OnProcessIndication(Scheduler.TimerEvent clTimerEvent)
        {
            try
            {
                if (clTimerEvent.clChannel.GetType() == typeof(PresenceSimulationInternal.Channel))
                {
                    Process(clTimerEvent);
                }
                else
                {
                    throw new Exceptions.PresenceSimulatorException("Not supported channel type: " +
                        clTimerEvent.clChannel.GetType());
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Process indication failed.";
                ExceptionOccured(new Exceptions.PresenceSimulatorException(strMessage, clException));
            }
        }

        /// <summary>
        /// Wraps Scheduler errors in a PresenceSimulatorException and passes them on to this
        /// class's subscribers.
        /// </summary>
        private void m_clScheduler_OnExceptionOccured(Exception clException)
        {
            string strMessage = "Forwarded exception.";
            ExceptionOccured(new Exceptions.PresenceSimulatorException(strMessage, clException));
        }

        /// <summary>
        /// Dispatches bus updates. On the play/record object, a one-byte value 0 queues Playing and
        /// 1 queues Recording; other values are errors. On the stop object, any one-byte value
        /// queues Stopped. For a mapped channel, a value is queued for recording only while
        /// Recording and only if its width matches the data type; in other modes it is ignored.
        /// Updates for unknown objects produce only the log line.
        /// </summary>
        private void m_clBcuInterface_OnObjectUpdated(byte bObjectNumber, byte[] abObjectValue)
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".m_clBcuInterface_OnObjectUpdated()", LogCategory.Information);

                if (bObjectNumber == m_wObjectNumberPlayRecord)
                {
                    m_clLogFile.WriteLine("Object: PlayRecord", LogCategory.Information);

                    if (abObjectValue.Length != 1)
                    {
                        throw new Exceptions.PresenceSimulatorException(
                        "Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                    }

                    switch ((ObjectPlayRecordState)abObjectValue[0])
                    {
                        case ObjectPlayRecordState.Playing:
                        {
                            RuntimeModeChangeInternallyTrigger(Mode.Playing);
                            break;
                        }
                        case ObjectPlayRecordState.Recording:
                        {
                            RuntimeModeChangeInternallyTrigger(Mode.Recording);
                            break;
                        }
                        default:
                        {
                            throw new Exceptions.PresenceSimulatorException(
                                "Not supported object state: " + abObjectValue[0].ToString("X2"));
                        }
                    }
                }
                else
                {
                    if (bObjectNumber == m_wObjectNumberStop)
                    {
                        m_clLogFile.WriteLine("Object: Stop", LogCategory.Information);

                        if (abObjectValue.Length != 1)
                        {
                            throw new Exceptions.PresenceSimulatorException(
                                "Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                        }

                        RuntimeModeChangeInternallyTrigger(Mode.Stopped);
                    }
                    else
                    {
                        PresenceSimulationInternal.Channel clChannel;

                        if (m_clPresenceSimulationChannelsByExternalObjects.TryGetValue(bObjectNumber, out clChannel))
                        {
                            // In Stopped and Playing, channel updates are deliberately dropped, so
                            // only values received while Recording end up in the files.
                            switch ((Mode)m_clPresenceSimulationInternal.enMode)
                            {
                                case Mode.Stopped:
                                {
                                    break;
                                }
                                case Mode.Playing:
                                {
                                    break;
                                }
                                case Mode.Recording:
                                {
                                    byte bDataTypeLength = bGetDataTypeLength(clChannel);
                                    if (abObjectValue.Length != bDataTypeLength)
                                    {
                                        throw new Exceptions.PresenceSimulatorException(
                                            "Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                                    }

                                    SwitchTimeWriteTrigger(clChannel, abObjectValue);
                                    break;
                                }
                                default:
                                {
                                    throw new Exceptions.PresenceSimulatorException(
                                        "Not supported runtime mode: " + m_clPresenceSimulationInternal.enMode);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Processing of updated external object failed.";
                ExceptionOccured(new Exceptions.PresenceSimulatorException(strMessage, clException));
            }
        }

        #endregion methods

        #region Internals

        /// <summary>
        /// Runtime mode; its name is what PersistenceWrite stores and PersistenceRead parses.
        /// </summary>
        public enum Mode : byte
        {
            Stopped = 0x00,
            
            Playing = 0x01,
            
            Recording = 0x02
        }

        /// <summary>
        /// Encoding of the play/record bus object; the values differ from Mode, which is why
        /// RuntimeModeChange writes literal bytes.
        /// </summary>
        internal enum ObjectPlayRecordState : byte
        {
            Playing = 0x00,
            
            Recording = 0x01
        }

        /// <summary>
        /// Per-weekday summary produced by RecordingFilesReOrganize: how many recorded switch times
        /// fell inside the window, plus the earliest and latest of them.
        /// </summary>
        public class Statistic
        {
            public DayOfWeek enWeekDay;

            /// <summary>
            /// Sentinel meaning "no switch time yet"; the reorganize loop compares against it
            /// before updating the earliest and latest times.
            /// </summary>
            public readonly DateTime cstDefaultSwitchTime = DateTime.MinValue;
            
            public uint dwNumberOfSwitchTimes;

            public DateTime stEarliestSwitchTime;
            
            public DateTime stLatestSwitchTime;

            public Statistic()
            {
                enWeekDay = DayOfWeek.Monday;
                dwNumberOfSwitchTimes = 0;
                stEarliestSwitchTime = cstDefaultSwitchTime;
                stLatestSwitchTime = cstDefaultSwitchTime;
            }
        }

        /// <summary>
        /// Runtime wrapper around the configured PresenceSimulation, with one Channel per
        /// configured channel in the same order, plus the current mode, which starts as Stopped.
        /// </summary>
        internal class PresenceSimulationInternal
        {
            public Configuration.PresenceSimulation clPresenceSimulation;

            public Mode enMode;  // read from persistence

            public Channel[] aclChannels;

            public PresenceSimulationInternal(PresenceSimulation clPresenceSimulation)
            {
                this.clPresenceSimulation = clPresenceSimulation;
                enMode = Mode.Stopped;
                aclChannels = new Channel[clPresenceSimulation.aclChannels.Length];
                for (uint dwCounter = 0; dwCounter < aclChannels.Length; dwCounter++)
                {
                    aclChannels[dwCounter] = new Channel(clPresenceSimulation.aclChannels[dwCounter]);
                }
            }

            /// <summary>
            /// Derives from Scheduler.Channel, so the Scheduler can hold these channels and hand
            /// them back in TimerEvent; its switch-time array is filled by SwitchTimesExtract.
            /// </summary>
            public class Channel : Scheduler.Channel
            {
                public Configuration.PresenceSimulation.Channel clChannel;

                /// <summary>
                /// Logger for this channel's recording file; it stays null unless Init finds an
                /// external object number for the channel.
                /// </summary>
                public FileLoggerXml clRecordingFile;

                public Channel(Configuration.PresenceSimulation.Channel clChannel)
                {
                    this.clChannel = clChannel;
                    clRecordingFile = null;
                }
            }
        }

        /// <summary>
        /// State object passed to one-shot timers. Mode triggers use enMode, and write triggers use
        /// the channel and value. The slot position starts at -1 until the creating method assigns
        /// one.
        /// </summary>
        internal class TimerTrigger
        {
            public int sdwTimerReferencePosition;

            public PresenceSimulationInternal.Channel clChannelInternal;
            
            public byte[] abObjectValue;

            public Mode enMode;

            public TimerTrigger()
            {
                sdwTimerReferencePosition = -1;
                clChannelInternal = null;
                abObjectValue = null;
                enMode = Mode.Stopped;
            }
        }

        /// <summary>
        /// Signature of OnExceptionOccured, which receives the wrapped failures of timer callbacks
        /// and event handlers.
        /// </summary>
        public delegate void ExceptionOccuredEventHandler(Exception clException);

        /// <summary>
        /// Signature of OnRuntimeModeIndication, raised after each scheduler re-initialization with
        /// the mode that is now in effect.
        /// </summary>
        public delegate void RuntimeModeIndicationEventHandler(Mode enMode);

        #endregion Internals
    }
}

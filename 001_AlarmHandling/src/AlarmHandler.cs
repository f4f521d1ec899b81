/*
 * Turns updates of external communication objects from the BcuInterface into alarm state changes,
 * history entries, buzzer sound and indications to subscribers. The constructor checks its inputs
 * and opens the text log. Init reads the GeneralSettings and AlarmModule from the configuration
 * and builds two lookups from object number to AlarmMessage: one for the alarm objects and one for
 * their confirmation objects. Each matching update is handed to a one-shot timer, whose callback
 * runs AlarmAppeared, AlarmDisAppeared or AlarmConfirmedExternally under one shared lock. Those
 * methods set the pending state and trigger, write the main and per-alarm XML history files, start
 * or stop the buzzer and raise OnAlarmMessageIndication. Failures on timer threads and in the
 * update handler go to OnExceptionOccured, while the public methods throw AlarmHandlerException.
 */
namespace AlarmHandling
{
    using BcuInterfacing;
    using ConversionCollection;
    using FileHandling.Logging;
    using Configuration;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Xml;

    /// <summary>
    /// Holds no alarm lookups until Init runs, so updates that arrive between construction and Init
    /// find empty dictionaries and are ignored.
    /// </summary>
    public class AlarmHandler
    {
        /// <summary>
        /// Subscribers receive a new AlarmMessage built from the stored one, not the stored
        /// instance that later triggers keep changing.
        /// </summary>
        public delegate void AlarmMessageIndicationEventHandler(AlarmMessage clAlarmMessage);
        /// <summary>
        /// Receives failures raised on timer threads or in the object update handler, where no
        /// caller exists to catch them.
        /// </summary>
        public delegate void ExceptionOccuredEventHandler(Exception clException);

        /// <summary>
        /// Per-alarm history files put a three-digit object prefix and an underscore before this
        /// name, so object 7 gives 007_HistoryFile.xml.
        /// </summary>
        private const string m_cstrFileNameHistory = "HistoryFile.xml";
        /// <summary>
        /// History shared by all alarms, appended by WriteHistoryFiles and read back by
        /// clGetAlarmHistoryMain.
        /// </summary>
        private const string m_cstrFileNameHistoryMain = "HistoryFileMain.xml";
        private const string m_cstrFileNameLogFile = "LogFile.txt";
        /// <summary>
        /// Matches the per-alarm files named in Init; CleanUpHistoryFiles deletes those whose
        /// prefix no longer names a configured alarm object.
        /// </summary>
        private const string m_cstrSearchPatternSpecificHistoryFilesOnly = "*HistoryFile.xml";
        /// <summary>
        /// Used when the AlarmModule does not ask for a user-defined sound.
        /// </summary>
        private const string m_cstrDefaultAlarmSound = "\\windows\\critical.wav";
        /// <summary>
        /// Init requires the configured user sound file to exist in this directory, otherwise it
        /// throws.
        /// </summary>
        private const string m_cstrUserAlarmSoundDirectory = "\\Storage Card\\alarm";
        /// <summary>
        /// Digit count of the object prefix, shared by the file naming in Init and the prefix
        /// parsing in CleanUpHistoryFiles so both agree.
        /// </summary>
        private const ushort m_cwPrefixObjectReferenceExternalLength = 3;
        private BcuInterface m_clBcuInterface = null;
        private Config m_clConfiguration = null;
        private GeneralSettings m_clGeneralSettings = null;
        /// <summary>
        /// Stays null until Init finds an AlarmModule; Update refuses to run while it is null.
        /// </summary>
        private AlarmModule m_clAlarmModule = null;
        private string m_strAlarmSoundFile = null;
        /// <summary>
        /// Keyed by the alarm's external object reference; AlarmConfirmedManually and
        /// CleanUpHistoryFiles also use it to find configured alarms.
        /// </summary>
        private Dictionary<ushort, AlarmMessage> m_clAlarmMessagesByAppearingObjects = null;
        /// <summary>
        /// Keyed by the reference plus 1 or 2 (see Init) and filled only for messages with external
        /// confirmation switched on.
        /// </summary>
        private Dictionary<ushort, AlarmMessage> m_clAlarmMessagesByConfirmationObjects = null;
        private System.Threading.TimerCallback m_clAlarmAppearedTriggerCallback = null;
        /// <summary>
        /// The constructor sets the disappeared and confirmed locks to this same object, so
        /// appearing, disappearing, confirming and the buzzer timeout are all serialized on one
        /// monitor.
        /// </summary>
        private object m_clAlarmAppearedLock = null;
        private System.Threading.TimerCallback m_clAlarmDisAppearedTriggerCallback = null;
        private object m_clAlarmDisAppearedLock = null;
        private System.Threading.TimerCallback m_clAlarmConfirmedExternallyTriggerCallback = null;
        private object m_clAlarmConfirmedLock = null;
        private TimerCallback m_clBuzzerTimeoutCallback = null;
        /// <summary>
        /// Slots for pending one-shot timers. A callback nulls its slot and later triggers reuse
        /// the first null slot, so the list grows only to the largest number of timers alive at
        /// once. Keeping each timer referenced here also stops it from being collected before it
        /// fires.
        /// </summary>
        private List<Timer> m_clTimerReferences = null;
        /// <summary>
        /// At most one buzzer timeout exists at a time; BuzzerStop disposes it before BuzzerStart
        /// makes a new one.
        /// </summary>
        private Timer m_clBuzzerTimeout = null;
        private string m_strDirectoryBase = null;
        private FileLoggerTxt m_clLogFile = null;
        private FileLoggerXml m_clHistoryFileMain = null;

        public event ExceptionOccuredEventHandler OnExceptionOccured = null;
        /// <summary>
        /// With no subscriber the exception is dropped, because callers on timer threads have
        /// nowhere else to send it.
        /// </summary>
        private void ExceptionOccured(Exception clException)
        {
            if (this.OnExceptionOccured != null)
            {
                this.OnExceptionOccured(clException);
            }
        }
        public event AlarmMessageIndicationEventHandler OnAlarmMessageIndication = null;
        /// <summary>
        /// Logs the caption and trigger before subscribers run, so the log shows the indication
        /// even if a subscriber throws.
        /// </summary>
        private void AlarmMessageIndication(AlarmMessage clAlarmMessage)
        {
            m_clLogFile.WriteLine(this.ToString() + ".AlarmMessageIndication(); " + clAlarmMessage.clMessage.strCaption + "; " + clAlarmMessage.enTrigger, LogCategory.Info);

            if (this.OnAlarmMessageIndication != null)
            {
                this.OnAlarmMessageIndication(clAlarmMessage);
            }
        }
        /// <summary>
        /// Stores the configuration and interface, creates the base directory if needed and
        /// prepares empty lookups and lock objects. Alarm data is loaded later by Init. The
        /// OnObjectUpdated subscription is made last, so updates reach the handler only once every
        /// field exists. Any failure here, including the two null checks, is rethrown wrapped in
        /// one more AlarmHandlerException.
        /// </summary>
        public AlarmHandler(Config clConfiguration, BcuInterface clBcuInterface, string strDirectoryBase, LogLevel enLogLevel)
        {
            try
            {
                // Parameters
                if (clConfiguration != null)
                {
                    m_clConfiguration = clConfiguration;
                }
                else
                {
                    throw new Exceptions.AlarmHandlerException("There is not provided a valid configuration.");
                }
                if (clBcuInterface != null)
                {
                    m_clBcuInterface = clBcuInterface;
                }
                else
                {
                    throw new Exceptions.AlarmHandlerException("There is not provided a valid MSP interface.");
                }
                // A null or invalid path makes the directory call throw, which ends construction
                // through the catch below.
                if (!Directory.Exists(strDirectoryBase))
                {
                    Directory.CreateDirectory(strDirectoryBase);
                }
                m_strDirectoryBase = strDirectoryBase;
                // Attributes
                m_clGeneralSettings = null;
                m_clAlarmModule = null;
                m_clAlarmMessagesByAppearingObjects = new Dictionary<ushort, AlarmMessage>();
                m_clAlarmMessagesByConfirmationObjects = new Dictionary<ushort, AlarmMessage>();
                m_clAlarmAppearedTriggerCallback = new TimerCallback(this.OnAlarmAppearedTrigger);
                m_clAlarmAppearedLock = new object();
                m_clAlarmDisAppearedTriggerCallback = new TimerCallback(this.OnAlarmDisAppearedTrigger);
                // With the locks aliased, code that takes any one of the three waits for the other
                // two.
                m_clAlarmDisAppearedLock = m_clAlarmAppearedLock;
                m_clAlarmConfirmedExternallyTriggerCallback = new TimerCallback(this.OnAlarmConfirmedExternallyTrigger);
                m_clAlarmConfirmedLock = m_clAlarmAppearedLock;
                m_clBuzzerTimeoutCallback = new TimerCallback(this.OnBuzzerTimeout);
                m_clTimerReferences = new List<Timer>();
                m_clBuzzerTimeout = null;
                m_clHistoryFileMain = null;
                
                // Files
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
                // The separator marks where the entries of this handler instance begin in the log.
                m_clLogFile.WriteLine("-------------------------------------------------", LogCategory.Info);

                // Events
                m_clBcuInterface.OnObjectUpdated += new BcuInterface.ObjectUpdatedEventHandler(m_clBcuInterface_OnObjectUpdated);
            }
            catch (Exception clException)
            {
                String strMessage = "Creating alarm handler failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Runs on the interface's event thread. A known alarm object becomes an appeared or
        /// disappeared trigger. A known confirmation object becomes a confirmed trigger, but only
        /// when external confirmation is on. Any other object is ignored. The byte object number
        /// widens to the ushort dictionary key. Errors go to OnExceptionOccured rather than back
        /// into the interface.
        /// </summary>
        private void m_clBcuInterface_OnObjectUpdated(byte bObjectNumber, byte[] abObjectValue)
        {
            try
            {
                AlarmMessage clAlarmMessage;
                if (m_clAlarmMessagesByAppearingObjects.TryGetValue(bObjectNumber, out clAlarmMessage) == true)
                {
                    switch (clAlarmMessage.clMessage.enAlarmDataPointType)
                    {
                        case DataPointTypeAlarm.DPT1:
                            if (abObjectValue.Length != 1)
                            {
                                throw new Exceptions.AlarmHandlerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                            }
                            // Only bit 0 counts, and the masking writes into the array the
                            // interface passed. Example: 0x03 becomes 0x01; with trigger Off the
                            // XOR turns it into 0x00, so the alarm disappears, and with trigger On
                            // it appears.
                            abObjectValue[0] &= 0x01;
                            if (clAlarmMessage.clMessage.enAlarmTrigger.Equals(OnOffTelegram.Off) == true)
                            {
                                abObjectValue[0] ^= 0x01;
                            }
                            if (abObjectValue[0] == 0x01)
                            {
                                this.AlarmAppearedTrigger(clAlarmMessage);
                            }
                            else
                            {
                                this.AlarmDisAppearedTrigger(clAlarmMessage);
                            }
                            break;
                        case DataPointTypeAlarm.DPT16:
                            if (abObjectValue.Length != 14)
                            {
                                throw new Exceptions.AlarmHandlerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                            }
                            // A 14-byte text value always counts as appearing. The decoded text is
                            // stored on the message for WriteHistoryFiles, and this type has no
                            // disappearing path.
                            clAlarmMessage.strRuntimeMessage = TypeConversion.strDPT16ToString(abObjectValue);
                            this.AlarmAppearedTrigger(clAlarmMessage);
                            break;
                        default:
                            throw new Exceptions.AlarmHandlerException("Not supported datapoint type: " + clAlarmMessage.clMessage.enAlarmDataPointType);
                    }
                }
                else if ((m_clAlarmMessagesByConfirmationObjects.TryGetValue(bObjectNumber, out clAlarmMessage) == true) && (clAlarmMessage.clMessage.boExternalConfirmation == true))
                {
                    if (abObjectValue.Length != 1)
                    {
                        throw new Exceptions.AlarmHandlerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                    }
                    // Uses the same bit 0 masking and Off inversion as the alarm case, but only a
                    // resulting 1 confirms; a 0 does nothing.
                    abObjectValue[0] &= 0x01;
                    if (clAlarmMessage.clMessage.enExternalConfirmationTrigger.Equals(OnOffTelegram.Off) == true)
                    {
                        abObjectValue[0] ^= 0x01;
                    }
                    if (abObjectValue[0] == 0x01)
                    {
                        this.AlarmConfirmedExternallyTrigger(clAlarmMessage);
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Processing of updated external object failed.";
                this.ExceptionOccured(new Exceptions.AlarmHandlerException(strMessage, clException));
            }
        }
        /// <summary>
        /// Hands the appearance to a one-shot timer with due time 0, so AlarmAppeared runs on a
        /// timer thread instead of the interface's event thread. The timer takes the first free
        /// slot, or a new one at the end, and its TimerTrigger records that slot so the callback
        /// can dispose it. Example: slots [t, null, t] give position 1, and slots [t, t] give
        /// position 2 after appending.
        /// </summary>
        private void AlarmAppearedTrigger(AlarmMessage clAlarmMessage)
        {
            try
            {
                lock (m_clTimerReferences)
                {
                    Boolean boReferenceFound = false;
                    int sdwPosition;
                    for (sdwPosition = 0; sdwPosition < m_clTimerReferences.Count; sdwPosition++)
                    {
                        if (m_clTimerReferences[sdwPosition] == null)
                        {
                            boReferenceFound = true;
                            break;
                        }
                    }
                    if (boReferenceFound == false)
                    {
                        // Reached only when the loop ran past the end, so sdwPosition equals Count
                        // and this appends a slot.
                        m_clTimerReferences.Insert(sdwPosition, null);
                    }

                    TimerTrigger clTimerTrigger = new TimerTrigger();
                    clTimerTrigger.sdwTimerReferencePosition = sdwPosition;
                    clTimerTrigger.clAlarmMessage = clAlarmMessage;

                    // A period of Infinite makes the timer fire exactly once.
                    Timer clTimer = new Timer(m_clAlarmAppearedTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);
                    // The timer is stored under the list lock, so the callback, which takes the same
                    // lock, always finds it in its slot.
                    m_clTimerReferences[sdwPosition] = clTimer;
                }
            }
            catch (Exception clException)
            {
                string strMessage = "AlarmAppearedTrigger() failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Frees the timer slot under the list lock, then calls AlarmAppeared outside that lock, so
        /// new triggers can take slots while the alarm is processed. Exceptions from AlarmAppeared
        /// end up at OnExceptionOccured, because nothing waits on this thread.
        /// </summary>
        private void OnAlarmAppearedTrigger(object clTimerTriggerAsObject)
        {
            try
            {
                // Only an exact TimerTrigger is accepted; any other state object is reported as an
                // error and the slot is left as it is.
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;
                    lock (m_clTimerReferences)
                    {
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }

                    this.AlarmAppeared(clTimerTrigger.clAlarmMessage);
                }
                else
                {
                    throw new Exceptions.AlarmHandlerException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
                }
            }
            catch (Exception clException)
            {
                String strMessage = "OnAlarmAppearedTrigger() failed.";
                this.ExceptionOccured(new Exceptions.AlarmHandlerException(strMessage, clException));
            }
        }
        /// <summary>
        /// Uses the same slot-and-timer scheme as AlarmAppearedTrigger, but with the disappeared
        /// callback.
        /// </summary>
        private void AlarmDisAppearedTrigger(AlarmMessage clAlarmMessage)
        {
            try
            {
                lock (m_clTimerReferences)
                {
                    Boolean boReferenceFound = false;
                    int sdwPosition;
                    for (sdwPosition = 0; sdwPosition < m_clTimerReferences.Count; sdwPosition++)
                    {
                        if (m_clTimerReferences[sdwPosition] == null)
                        {
                            boReferenceFound = true;
                            break;
                        }
                    }
                    if (boReferenceFound == false)
                    {
                        m_clTimerReferences.Insert(sdwPosition, null);
                    }
                    TimerTrigger clTimerTrigger = new TimerTrigger();
                    clTimerTrigger.sdwTimerReferencePosition = sdwPosition;
                    clTimerTrigger.clAlarmMessage = clAlarmMessage;

                    Timer clTimer = new Timer(m_clAlarmDisAppearedTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);
                    m_clTimerReferences[sdwPosition] = clTimer;
                }
            }
            catch (Exception clException)
            {
                string strMessage = "AlarmDisAppearedTrigger() failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Mirrors OnAlarmAppearedTrigger for disappearing alarms: the slot is freed first, then
        /// AlarmDisAppeared runs outside the list lock.
        /// </summary>
        private void OnAlarmDisAppearedTrigger(object clTimerTriggerAsObject)
        {
            try
            {
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;
                    lock (m_clTimerReferences)
                    {
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }

                    this.AlarmDisAppeared(clTimerTrigger.clAlarmMessage);
                }
                else
                {
                    throw new Exceptions.AlarmHandlerException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Triggering AlarmDisAppeared() failed.";
                this.ExceptionOccured(new Exceptions.AlarmHandlerException(strMessage, clException));
            }
        }
        /// <summary>
        /// Uses the same slot-and-timer scheme, for a confirmation that arrived from the bus.
        /// </summary>
        private void AlarmConfirmedExternallyTrigger(AlarmMessage clAlarmMessage)
        {
            try
            {
                lock (m_clTimerReferences)
                {
                    Boolean boReferenceFound = false;
                    int sdwPosition;
                    for (sdwPosition = 0; sdwPosition < m_clTimerReferences.Count; sdwPosition++)
                    {
                        if (m_clTimerReferences[sdwPosition] == null)
                        {
                            boReferenceFound = true;
                            break;
                        }
                    }
                    if (boReferenceFound == false)
                    {
                        m_clTimerReferences.Insert(sdwPosition, null);
                    }

                    TimerTrigger clTimerTrigger = new TimerTrigger();
                    clTimerTrigger.sdwTimerReferencePosition = sdwPosition;
                    clTimerTrigger.clAlarmMessage = clAlarmMessage;

                    Timer clTimer = new Timer(m_clAlarmConfirmedExternallyTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);
                    m_clTimerReferences[sdwPosition] = clTimer;
                }
            }
            catch (Exception clException)
            {
                string strMessage = "AlarmConfirmedExternallyTrigger() failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Frees the slot, then confirms and indicates through AlarmConfirmedExternally.
        /// </summary>
        private void OnAlarmConfirmedExternallyTrigger(object clTimerTriggerAsObject)
        {
            try
            {
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;
                    lock (m_clTimerReferences)
                    {
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }

                    this.AlarmConfirmedExternally(clTimerTrigger.clAlarmMessage);
                }
                else
                {
                    throw new Exceptions.AlarmHandlerException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
                }
            }
            catch (Exception clException)
            {
                string strMessage = "OnAlarmConfirmedExternallyTrigger() failed.";
                this.ExceptionOccured(new Exceptions.AlarmHandlerException(strMessage, clException));
            }
        }
        
        /// <summary>
        /// Restarts the buzzer for this message. Any running sound and timeout are stopped first,
        /// then the module volume is set, the sound starts and a one-shot timeout is armed from the
        /// message's setting. Its only caller, AlarmAppeared, holds the shared alarm lock.
        /// </summary>
        private void BuzzerStart(AlarmMessage clAlarmMessage)
        {
            try
            {
                this.BuzzerStop();

                SoundPlaying.SoundPlayer.VolumeSet(m_clAlarmModule.enVolume);
                SoundPlaying.SoundPlayer.AlarmBuzzerStart(m_strAlarmSoundFile);
                int sdwBuzzerTimeout = -1;
                // Maps the setting to milliseconds; for example, FiveMinutes gives 5 × 60 × 1000 =
                // 300000.
                switch (clAlarmMessage.clMessage.enBuzzerTimeout)
                {
                    case BuzzerTimeout.OneMinute:
                        sdwBuzzerTimeout = (int)new TimeSpan(0, 1, 0).TotalMilliseconds;
                        break;
                    case BuzzerTimeout.TwoMinutes:
                        sdwBuzzerTimeout = (int)new TimeSpan(0, 2, 0).TotalMilliseconds;
                        break;
                    case BuzzerTimeout.FiveMinutes:
                        sdwBuzzerTimeout = (int)new TimeSpan(0, 5, 0).TotalMilliseconds;
                        break;
                    case BuzzerTimeout.TenMinutes:
                        sdwBuzzerTimeout = (int)new TimeSpan(0, 10, 0).TotalMilliseconds;
                        break;
                    case BuzzerTimeout.ThirtyMinutes:
                        sdwBuzzerTimeout = (int)new TimeSpan(0, 30, 0).TotalMilliseconds;
                        break;
                    case BuzzerTimeout.SixtyMinutes:
                        sdwBuzzerTimeout = (int)new TimeSpan(0, 60, 0).TotalMilliseconds;
                        break;
                    case BuzzerTimeout.UnilConfirmation:
                        // An Infinite due time means the timer never fires, so the sound runs
                        // until a confirmation or the next BuzzerStart stops it.
                        sdwBuzzerTimeout = Timeout.Infinite;
                        break;
                    default:
                        throw new Exceptions.AlarmHandlerException("Invalid buzzer timeout: " + clAlarmMessage.clMessage.enBuzzerTimeout);
                }
                // No state is passed, and OnBuzzerTimeout ignores its argument.
                m_clBuzzerTimeout = new Timer(m_clBuzzerTimeoutCallback, null, sdwBuzzerTimeout, Timeout.Infinite);
            }
            catch (Exception clException)
            {
                string strMessage = "Starting buzzer failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Works with no timeout armed: only a non-null timer is disposed, and the sound is stopped
        /// in every case.
        /// </summary>
        private void BuzzerStop()
        {
            try
            {
                if (m_clBuzzerTimeout != null)
                {
                    m_clBuzzerTimeout.Dispose();
                    m_clBuzzerTimeout = null;
                }
                SoundPlaying.SoundPlayer.AlarmBuzzerStop();
            }
            catch (Exception clException)
            {
                string strMessage = "Stopping buzzer failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Takes the shared alarm lock, so BuzzerStop here and BuzzerStart in AlarmAppeared never
        /// change m_clBuzzerTimeout at the same time.
        /// </summary>
        private void OnBuzzerTimeout(object clDummy)
        {
            try
            {
                lock (m_clAlarmAppearedLock)
                {
                    this.BuzzerStop();
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Triggering BuzzerStop() failed.";
                this.ExceptionOccured(new Exceptions.AlarmHandlerException(strMessage, clException));
            }
        }
        
        
        /// <summary>
        /// An alarm that is already pending is marked ReAppeared instead of Appeared, which sets a
        /// repeated appearance apart from a first one. History is written only when both
        /// boHistoryEntry and boAppearEntry are set. The buzzer restarts if configured, and
        /// subscribers receive a new AlarmMessage built from the stored one.
        /// </summary>
        private void AlarmAppeared(AlarmMessage clAlarmMessage)
        {
            try
            {
                lock (m_clAlarmAppearedLock)
                {
                    if (clAlarmMessage.boIsPending == true)
                    {
                        clAlarmMessage.enTrigger = AlarmMessage.Trigger.ReAppeared;
                    }
                    else
                    {
                        clAlarmMessage.enTrigger = AlarmMessage.Trigger.Appeared;
                    }
                    clAlarmMessage.boIsPending = true;

                    if ((clAlarmMessage.clMessage.boHistoryEntry == true) && (clAlarmMessage.clMessage.boAppearEntry == true))
                    {
                        this.WriteHistoryFiles(clAlarmMessage);
                    }
                    if (clAlarmMessage.clMessage.boBuzzer == true)
                    {
                        this.BuzzerStart(clAlarmMessage);
                    }

                    AlarmMessage clAlarmMessageCopy = new AlarmMessage(clAlarmMessage);
                    this.AlarmMessageIndication(clAlarmMessageCopy);
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Indicating appeared alarm message failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Clears the pending state and may write history, but raises no indication and does not
        /// touch the buzzer. The next appearance is then marked Appeared again.
        /// </summary>
        private void AlarmDisAppeared(AlarmMessage clAlarmMessage)
        {
            try
            {
                lock (m_clAlarmDisAppearedLock)
                {
                    clAlarmMessage.enTrigger = AlarmMessage.Trigger.DisAppeared;
                    clAlarmMessage.boIsPending = false;

                    if ((clAlarmMessage.clMessage.boHistoryEntry == true) && (clAlarmMessage.clMessage.boDisAppearEntry == true))
                    {
                        this.WriteHistoryFiles(clAlarmMessage);
                    }
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Indicating disappeared alarm message failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// After confirming, raises an indication with a new AlarmMessage; AlarmConfirmedManually
        /// raises none.
        /// </summary>
        private void AlarmConfirmedExternally(AlarmMessage clAlarmMessage)
        {
            try
            {
                lock (m_clAlarmConfirmedLock)
                {
                    this.AlarmConfirmed(clAlarmMessage);
                    AlarmMessage clAlarmMessageCopy = new AlarmMessage(clAlarmMessage);
                    this.AlarmMessageIndication(clAlarmMessageCopy);
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Indicating externally confirmed alarm message failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Shared by both confirmation paths and takes no lock itself; both callers already hold
        /// m_clAlarmConfirmedLock. It clears pending, writes history if enabled, stops the buzzer
        /// for buzzer alarms and may send a confirmation value to the bus.
        /// </summary>
        private void AlarmConfirmed(AlarmMessage clAlarmMessage)
        {
            try
            {
                clAlarmMessage.enTrigger = AlarmMessage.Trigger.Confirmed;
                clAlarmMessage.boIsPending = false;

                if ((clAlarmMessage.clMessage.boHistoryEntry == true) && (clAlarmMessage.clMessage.boConfirmationEntry == true))
                {
                    this.WriteHistoryFiles(clAlarmMessage);
                }

                if (clAlarmMessage.clMessage.boBuzzer == true)
                {
                    this.BuzzerStop();
                }

                // The value goes to the object right after the alarm object. When external
                // confirmation is also on, Init then listens at the reference plus 2, so sending
                // and listening use different objects.
                if (clAlarmMessage.clMessage.boSendOnConfirmation == true)
                {
                    byte[] abSignalValue = null;

                    switch (clAlarmMessage.clMessage.enAlarmDataPointType)
                    {
                        case DataPointTypeAlarm.DPT1:
                            {
                                abSignalValue = new byte[1];
                                switch (clAlarmMessage.clMessage.enConfirmationValue)
                                {
                                    case OnOffTelegram.Off:
                                        abSignalValue[0] = 0x00;
                                        break;
                                    case OnOffTelegram.On:
                                        abSignalValue[0] = 0x01;
                                        break;
                                    default:
                                        throw new Exceptions.AlarmHandlerException("Not supported confirmation value: " + clAlarmMessage.clMessage.enConfirmationValue);
                                }
                            }
                            break;
                        case DataPointTypeAlarm.DPT16:
                            {
                                // The configured confirmation text is converted with
                                // TypeConversion, the counterpart of strDPT16ToString used on
                                // receipt.
                                abSignalValue = TypeConversion.abStringToDPT16(clAlarmMessage.clMessage.strConfirmationString);
                            }
                            break;
                        default:
                            throw new Exceptions.AlarmHandlerException("Not supported datapoint type: " + clAlarmMessage.clMessage.enAlarmDataPointType);
                    }
                    // Example: an alarm at reference 20 sends its confirmation value to object 21.
                    m_clBcuInterface.WriteObjectValue((byte)(clAlarmMessage.clMessage.wObjectReferenceExternal + 1), abSignalValue);
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Indicating confirmed alarm message failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Confirms on behalf of the user. The argument may be any AlarmMessage carrying the right
        /// reference, such as one received from an indication; the stored message with that
        /// reference is the one changed. No indication is raised, and an unknown reference throws.
        /// </summary>
        public void AlarmConfirmedManually(AlarmMessage clAlarmMessage)
        {
            try
            {
                lock (m_clAlarmConfirmedLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".AlarmConfirmedManually(); " + clAlarmMessage.clMessage.strCaption + "; " + clAlarmMessage.enTrigger, LogCategory.Info);

                    AlarmMessage clResultAlarmMessage;
                    // Looks up by wObjectReferenceExternal because subscribers hold separate
                    // AlarmMessage objects, not the stored ones.
                    if (m_clAlarmMessagesByAppearingObjects.TryGetValue(clAlarmMessage.clMessage.wObjectReferenceExternal, out clResultAlarmMessage) == true)
                    {
                        this.AlarmConfirmed(clResultAlarmMessage);
                    }
                    else
                    {
                        throw new Exceptions.AlarmHandlerException("There can not be found the original trigger source AlarmMessage object according to the received AlarmMessage object");
                    }
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Alarm confirmation by user failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Builds the line from the caption, an optional runtime or confirmation text and a status
        /// caption, then appends it to the main history and to the alarm's own history. Example:
        /// caption Pump with DPT16 text Overheat on appearance gives "Pump; Overheat; " followed by
        /// strCaptionStatusAppear. Needs Init to have set m_clGeneralSettings and the history
        /// loggers.
        /// </summary>
        private void WriteHistoryFiles(AlarmMessage clAlarmMessage)
        {
            try
            {
                String strMessageHistoryEntry = clAlarmMessage.clMessage.strCaption;
                switch (clAlarmMessage.enTrigger)
                {
                    case AlarmMessage.Trigger.Appeared:
                    case AlarmMessage.Trigger.ReAppeared:
                        if (clAlarmMessage.clMessage.enAlarmDataPointType == DataPointTypeAlarm.DPT16)
                        {
                            strMessageHistoryEntry = strMessageHistoryEntry + "; " + clAlarmMessage.strRuntimeMessage;
                        }
                        strMessageHistoryEntry = strMessageHistoryEntry + "; " + m_clGeneralSettings.strCaptionStatusAppear;
                        break;

                    case AlarmMessage.Trigger.DisAppeared:
                        strMessageHistoryEntry = strMessageHistoryEntry + "; " + m_clGeneralSettings.strCaptionStatusDisAppear;
                        break;

                    case AlarmMessage.Trigger.Confirmed:
                        if (clAlarmMessage.clMessage.enAlarmDataPointType == DataPointTypeAlarm.DPT16)
                        {
                            strMessageHistoryEntry = strMessageHistoryEntry + "; " + clAlarmMessage.clMessage.strConfirmationString;
                        }
                        strMessageHistoryEntry = strMessageHistoryEntry + "; " + m_clGeneralSettings.strCaptionStatusConfirmation;
                        break;

                    default:
                        throw new Exceptions.AlarmHandlerException("Invalid message trigger: " + clAlarmMessage.enTrigger);
                }
                // The main file is written first; if that write throws, the per-alarm file gets no
                // entry.
                m_clHistoryFileMain.WriteLine(strMessageHistoryEntry);
                clAlarmMessage.clHistoryFile.WriteLine(strMessageHistoryEntry);
            }
            catch (Exception clException)
            {
                string strMessage = "Writing history files failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Deletes per-alarm history files in the base directory whose first three characters do
        /// not parse to a configured alarm reference. Example: 012_HistoryFile.xml is kept while 12
        /// is a key, while a name starting with letters fails to parse and is deleted.
        /// </summary>
        private void CleanUpHistoryFiles()
        {
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".CleanUpHistoryFiles()", LogCategory.Info);

                string[] astrFiles = Directory.GetFiles(m_strDirectoryBase, m_cstrSearchPatternSpecificHistoryFilesOnly);
                foreach (string strFile in astrFiles)
                {
                    string strFileName = Path.GetFileName(strFile);
                    try
                    {
                        if (strFileName.Length >= m_cwPrefixObjectReferenceExternalLength)
                        {
                            string strPrefixObjectReferenceExternal = strFileName.Substring(0, m_cwPrefixObjectReferenceExternalLength);
                            UInt16 wObjectReferenceExternal = UInt16.Parse(strPrefixObjectReferenceExternal);
                            if (m_clAlarmMessagesByAppearingObjects.ContainsKey(wObjectReferenceExternal) == false)
                            {
                                File.Delete(strFile);
                            }
                        }
                        else
                        {
                            File.Delete(strFile);
                        }
                    }
                    catch (FormatException)
                    {
                        File.Delete(strFile);
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Cleaning up history files failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Reads the main history back from disk, independent of the in-memory loggers. A missing
        /// file gives an empty AlarmHistory. Otherwise the root must be named after FileLoggerXml
        /// with version 1.0, and every Entry element is parsed; one bad entry fails the whole call.
        /// </summary>
        public AlarmHistory clGetAlarmHistoryMain()
        {
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".clGetAlarmHistoryMain()", LogCategory.Info);

                AlarmHistory clAlarmHistory = new AlarmHistory();

                // history file
                string strHistoryFile = Path.Combine(m_strDirectoryBase, m_cstrFileNameHistoryMain);
                
                if (File.Exists(strHistoryFile) == true)
                {
                    XmlDocument clDocument = new XmlDocument();
                    // With no resolver, Load does not fetch external DTDs or entities that the
                    // file references.
                    clDocument.XmlResolver = null;
                    try
                    {
                        clDocument.Load(strHistoryFile);
                    }
                    catch (XmlException clXmlException)
                    {
                        string strMessage = "XML is not well formed.";
                        throw new Exceptions.AlarmHandlerException(strMessage, clXmlException);
                    }

                    XmlElement clRootNode = clDocument.DocumentElement;
                    if (clRootNode == null)
                    {
                        throw new Exceptions.AlarmHandlerException("Root element does not exist.");
                    }
                    
                    if (clRootNode.Name != typeof(FileLoggerXml).Name)
                    {
                        throw new Exceptions.AlarmHandlerException("Element not found: " + typeof(FileLoggerXml).Name);
                    }
                    
                    if (clRootNode.HasAttribute("version") == true)
                    {
                        string strVersion = clRootNode.GetAttribute("version");
                        if (strVersion != "1.0")
                        {
                            throw new Exceptions.AlarmHandlerException("Incompatible data format version: " + strVersion);
                        }
                    }
                    else
                    {
                        throw new Exceptions.AlarmHandlerException("Attribute not found: version");
                    }

                    // GetElementsByTagName searches all descendants, so Entry elements at any
                    // depth below the root are read.
                    XmlNodeList clHistoryEntryNodes = clRootNode.GetElementsByTagName("Entry");
                    foreach (XmlNode clHistoryEntryNode in clHistoryEntryNodes)
                    {
                         this.XmlToHistoryEntry(clHistoryEntryNode, clAlarmHistory);
                    }
                }
                
                return clAlarmHistory;
            }
            catch (Exception clException)
            {
                String strMessage = "Getting main alarm history failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Needs exactly one TimeStamp and one Data descendant, and takes the value of each one's
        /// first child as text. An empty element has no first child, so reading it throws and the
        /// entry is rejected. The entry is added only after both fields parse.
        /// </summary>
        private void XmlToHistoryEntry(XmlNode clHistoryEntryNode, AlarmHistory clAlarmHistory)
        {
            try
            {
                AlarmHistory.HistoryEntry clHistoryEntry = new AlarmHistory.HistoryEntry();
                XmlNodeList clNodes;
                
                // TimeStamp
                clNodes = ((XmlElement)clHistoryEntryNode).GetElementsByTagName("TimeStamp");
                try
                {
                    if (clNodes.Count == 1)
                    {
                        clHistoryEntry.strTimeStamp = clNodes[0].FirstChild.Value;
                    }
                    else
                    {
                        if (clNodes.Count > 1)
                        {
                            throw new Exceptions.AlarmHandlerException("To many entries for element: " + clNodes.Count);
                        }
                        throw new Exceptions.AlarmHandlerException("Element not found.");
                    }
                }
                catch (Exception clException)
                {
                    String strMessage = "Parsing node failed: TimeStamp";
                    throw new Exceptions.AlarmHandlerException(strMessage, clException);
                }

                // Data
                clNodes = ((XmlElement)clHistoryEntryNode).GetElementsByTagName("Data");
                try
                {
                    if (clNodes.Count == 1)
                    {
                        clHistoryEntry.strData = clNodes[0].FirstChild.Value;
                    }
                    else
                    {
                        if (clNodes.Count > 1)
                        {
                            throw new Exceptions.AlarmHandlerException("To many entries for element: " + clNodes.Count);
                        }
                        throw new Exceptions.AlarmHandlerException("Element not found.");
                    }
                }
                catch (Exception clException)
                {
                    String strMessage = "Parsing node failed: Data";
                    throw new Exceptions.AlarmHandlerException(strMessage, clException);
                }

                // add to history
                clAlarmHistory.clHistoryEntries.Add(clHistoryEntry);
            }
            catch (Exception clException)
            {
                String strMessage = "Parsing history entry from XML failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Persists the configuration through Config.Write, and only after Init has found an
        /// AlarmModule.
        /// </summary>
        public void Update()
        {
            try
            {
                m_clLogFile.WriteLine(this.ToString() + ".Update()", LogCategory.Info);

                if (m_clAlarmModule == null)
                {
                    throw new Exceptions.AlarmHandlerException("The alarm handler is not initialized. Init() must be called before.");
                }

                m_clConfiguration.Write();
            }
            catch (Exception clException)
            {
                String strMessage = "Updating alarm handler failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
        /// <summary>
        /// Must run once after construction, before alarms are expected. GeneralSettings is
        /// required; AlarmModule is optional, and without it nothing else is set up, so no updates
        /// are handled. A second call with any configured alarm fails, because the lookups are not
        /// cleared and adding a reference again throws.
        /// </summary>
        public void Init()
        {
            try
            {
                // collect the alarm module and general setting object from configuration
                foreach (Page clPage in m_clConfiguration.clPages)
                {
                    // Matches the exact type only, and the loop does not stop at a match, so the
                    // last GeneralSettings found wins; the AlarmModule search below works the same
                    // way.
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(GeneralSettings))
                        {
                            m_clGeneralSettings = (GeneralSettings)clInteractionUnit;
                        }
                    }
                }
                if (m_clGeneralSettings == null)
                {
                    throw new Exceptions.AlarmHandlerException("GeneralSettings not found.");
                }

                foreach (Page clPage in m_clConfiguration.clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(AlarmModule))
                        {
                            m_clAlarmModule = (AlarmModule)clInteractionUnit;
                        }
                    }
                }
                // Everything below needs an AlarmModule: the sound file, the main history opened
                // with the module's entry limit, the lookups and the per-alarm files.
                if (m_clAlarmModule != null)
                {
                    // gather alarm sound file
                    if (m_clAlarmModule.boAlarmSoundUserDefined)
                    {
                        // The configured file name is joined to the fixed user directory, and a
                        // missing file stops Init.
                        m_strAlarmSoundFile = Path.Combine(m_cstrUserAlarmSoundDirectory, m_clAlarmModule.strAlarmSoundFile);
                        if (File.Exists(m_strAlarmSoundFile) == false)
                        {
                            throw new Exceptions.AlarmHandlerException("No user sound file found in directory: " + m_cstrUserAlarmSoundDirectory + "!");
                        }
                    }
                    else
                    {
                        m_strAlarmSoundFile = m_cstrDefaultAlarmSound;
                    }

                    //files
                    m_clHistoryFileMain = new FileLoggerXml(Path.Combine(m_strDirectoryBase, m_cstrFileNameHistoryMain), true, m_clAlarmModule.wMaxEntryCount);

                    // gather alarm message objects from configuration
                    foreach (AlarmModule.Message clMessage in m_clAlarmModule.aclMessages)
                    {
                        // Messages whose reference equals UInt16.MaxValue are skipped entirely:
                        // they get no lookup entry and no history file.
                        if (clMessage.wObjectReferenceExternal != UInt16.MaxValue)
                        {
                            AlarmMessage clAlarmMessage = new AlarmMessage(clMessage);

                            try
                            {
                                // Each reference may appear only once; a duplicate ends Init with
                                // a message naming that reference.
                                m_clAlarmMessagesByAppearingObjects.Add(clAlarmMessage.clMessage.wObjectReferenceExternal, clAlarmMessage);
                            }
                            catch (ArgumentException clArgumentException)
                            {
                                string strMessage = "Communication object: " + clAlarmMessage.clMessage.wObjectReferenceExternal + " already exists in the dictionary: m_clAlarmMessagesByAppearingObjects.";
                                throw new Exceptions.AlarmHandlerException(strMessage, clArgumentException);
                            }

                            if (clAlarmMessage.clMessage.boExternalConfirmation == true)
                            {
                                byte bExternalConfirmationObjectOffset;
                                if (clAlarmMessage.clMessage.boSendOnConfirmation == true)
                                {
                                    // in this case the both external objects (message confirmed state into BACnet system, confirm message in HMI) are available and differs from each other
                                    bExternalConfirmationObjectOffset = 2;
                                }
                                else
                                {
                                    // in this case only one external object (confirm message in HMI) is available, there is assigned this object two times in the configuration, because the confirmed state is allready in use to affect client alarms and as an alarm confirmation object
                                    bExternalConfirmationObjectOffset = 1;
                                }
                                try
                                {
                                    // Example: reference 10 listens for confirmation on 12 when a
                                    // value is sent on confirmation to 11, and on 11 otherwise.
                                    m_clAlarmMessagesByConfirmationObjects.Add((ushort)(clAlarmMessage.clMessage.wObjectReferenceExternal + bExternalConfirmationObjectOffset), clAlarmMessage);
                                }
                                catch (ArgumentException clArgumentException)
                                {
                                    string strMessage = "Communication object: " + (clAlarmMessage.clMessage.wObjectReferenceExternal + bExternalConfirmationObjectOffset) + " already exists in the dictionary: m_clAlarmMessagesByConfirmationObjects.";
                                    throw new Exceptions.AlarmHandlerException(strMessage, clArgumentException);
                                }
                            }

                            // prefix object reference external, padded with leading zeros to 3 digits
                            String strHistoryFileName = clAlarmMessage.clMessage.wObjectReferenceExternal.ToString("D" + m_cwPrefixObjectReferenceExternalLength) + "_" + m_cstrFileNameHistory;
                            // Opened with the alarm's own entry limit; WriteHistoryFiles writes to
                            // it alongside the main file.
                            clAlarmMessage.clHistoryFile = new FileLoggerXml(Path.Combine(m_strDirectoryBase, strHistoryFileName), true, clAlarmMessage.clMessage.wMaxEntryCount);
                        }
                    }
                    // Runs after the lookup is complete, because the cleanup keeps only files
                    // whose prefix is a key in it.
                    this.CleanUpHistoryFiles();
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Initializing alarm handler failed.";
                throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }
        }
    }
}

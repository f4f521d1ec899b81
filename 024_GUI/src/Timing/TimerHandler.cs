/*
 * Runs the timer module from the configuration: Init finds the general settings and the timer
 * module, wraps each channel, maps lockable channels by internal object and hands the wrappers to
 * the Scheduler, whose due switch times come back through Process. Process checks the module and
 * channel lock flags. It then either writes the switch value to the channel's external object
 * through the BCU interface or, for send-on-unlock channels, stores it for later. Internal-object
 * updates from the table manager are queued to one-shot thread-pool timers whose callbacks set
 * lock flags, apply lock behaviour and resend stored values on unlock. Callback failures are
 * raised through OnExceptionOccured.
 */
using System;
using Timing.Exceptions;
using Configuration;
using BcuInterfacing;
using Timing;


namespace Timing
{
    /// <summary>
    /// Init must run before Process and the lock paths can work, because m_clTimerModuleInternal
    /// and m_clGeneralSettings stay null until Init has scanned the configuration. Update only
    /// re-arms the scheduler with the wrappers that Init built, so it does nothing useful before
    /// Init.
    /// </summary>
    public class TimerHandler
    {
        /// <summary>
        /// Pairs the configured timer module with a module-wide lock flag and one Channel wrapper
        /// per configured channel, kept in the same order as clTimerModule.aclChannels so index i
        /// of both arrays refers to the same channel.
        /// </summary>
        internal class TimerModuleInternal
        {
            /// <summary>
            /// Scheduler-facing wrapper for one configured channel. The scheduler reads switch
            /// times through the base class, while this class adds the per-channel lock flag that
            /// Process checks before any switch action, plus the configured channel for the action
            /// itself.
            /// </summary>
            public class Channel : Scheduler.Channel
            {
                /// <summary>
                /// Configured channel settings consulted on every action: channel function, value
                /// type, external and internal object references, lock behaviour, lockable flag and
                /// send-on-unlock flag.
                /// </summary>
                public TimerModule.Channel clChannel;
                /// <summary>
                /// Set and cleared only by LockChannel while holding m_clLockChannelLock; read by
                /// Process under its own lock.
                /// </summary>
                public bool boIsLocked;

                /// <summary>
                /// A new wrapper always starts unlocked, whatever state the channel had under an
                /// earlier set of wrappers.
                /// </summary>
                public Channel(TimerModule.Channel clChannel)
                {
                    // Gives the Scheduler.Channel base the configured switch times, which the
                    // scheduler uses to plan the events it later reports for this channel.
                    aclSwitchTimes = clChannel.aclSwitchTimes;

                    this.clChannel = clChannel;

                    boIsLocked = false;
                }
            }


            /// <summary>
            /// Source of wObjectReferenceInternal for the module lock object and of the map from
            /// external objects to state machine instances used by old-concept scenes.
            /// </summary>
            public TimerModule clTimerModule;
            /// <summary>
            /// Module-wide lock; while true, Process performs no switch action on any channel,
            /// whatever the channel's own flag says. Written only by LockModule under
            /// m_clLockModuleLock.
            /// </summary>
            public bool boIsLocked;
            /// <summary>
            /// Index i wraps clTimerModule.aclChannels[i]; this array is what Init and Update pass
            /// to Scheduler.Init, so events come back carrying these wrappers.
            /// </summary>
            public Channel[] aclChannels;


            /// <summary>
            /// Builds one unlocked Channel wrapper per configured channel; the module itself also
            /// starts unlocked.
            /// </summary>
            public TimerModuleInternal(TimerModule clTimerModule)
            {
                this.clTimerModule = clTimerModule;

                boIsLocked = false;
                // Sized from the configured channels so each gets exactly one wrapper; an empty
                // channel array gives an empty wrapper array and the loop below does nothing.
                aclChannels = new Channel[clTimerModule.aclChannels.Length];
                for (UInt32 u32Index = 0; u32Index < aclChannels.Length; u32Index++)
                {
                    aclChannels[u32Index] = new Channel(clTimerModule.aclChannels[u32Index]);
                }
            }
        }

        /// <summary>
        /// State handed to a one-shot System.Threading.Timer: the index of its own reference in
        /// m_clTimerReferences, so the callback can dispose it, the channel to lock for channel
        /// triggers, and the one-byte object value to apply.
        /// </summary>
        internal class TimerTrigger
        {
            public Int32 sdwTimerReferencePosition;
            /// <summary>
            /// Left null for module triggers, which only use the value.
            /// </summary>
            public TimerModuleInternal.Channel clChannelInternal;
            public Byte[] abObjectValue;

            public TimerTrigger()
            {
                // -1 marks a trigger that has not yet been given a slot; both Trigger methods
                // overwrite it before starting the timer.
                sdwTimerReferencePosition = -1;
                abObjectValue = null;
            }
        }

        /// <summary>
        /// HVAC mode byte values written to a single Konnex-style thermostat object; the Konnex
        /// thermostat branches map each SetPointMode to one of these five values.
        /// </summary>
        public const Byte cbDPT20HvacModeOff = 0;
        public const Byte cbDPT20HvacModePresent = 1;
        public const Byte cbDPT20HvacModeAbsent = 2;
        public const Byte cbDPT20HvacModeNight = 3;
        public const Byte cbDPT20HvacModeFrostHeatProtection = 4;
        /// <summary>
        /// Offsets from a thermostat channel's external object number to its four single mode
        /// objects. With an external object of 20, present is object 20, night 21, frost/heat
        /// protection 22 and off 23.
        /// </summary>
        public const Byte cbObjectOffsetHvacModePresent = 0;
        public const Byte cbObjectOffsetHvacModeNight = 1;
        public const Byte cbObjectOffsetHvacModeFrostHeatProtection = 2;
        public const Byte cbObjectOffsetHvacModeOff = 3;

        /// <summary>
        /// File name of the log, created under the base directory passed to the constructor.
        /// </summary>
        private const String m_cstrFileNameLogFile = "LogFile.txt";

        /// <summary>
        /// Configuration scanned by Init for the general settings and the timer module, and
        /// persisted by Update.
        /// </summary>
        private Config m_clConfiguration;
        /// <summary>
        /// Target of every object write, store and read-back done for switch actions, lock
        /// behaviour and send-on-unlock.
        /// </summary>
        private BcuInterfacing.BcuInterface m_clBcuInterface;
        private TableManagement.TableManager m_clTableManager;
        /// <summary>
        /// Receives the queued push and release events for old-concept scenes.
        /// </summary>
        private VisualStateInterface.StateMachine m_clStateMachine;
        /// <summary>
        /// Found by Init; only its scene philosophy is read here, by the scene branches of the
        /// three action methods.
        /// </summary>
        private GeneralSettings m_clGeneralSettings;
        /// <summary>
        /// Plans switch times for the channel wrappers and reports due events through
        /// OnProcessIndication.
        /// </summary>
        private Scheduler m_clScheduler;
        /// <summary>
        /// Maps internal object numbers to lockable channel wrappers so an object update can be
        /// routed to LockChannelTrigger; cleared and refilled by each Init.
        /// </summary>
        private System.Collections.Generic.Dictionary<UInt16, TimerModuleInternal.Channel> m_clTimerChannelsByInternalObjects;
        /// <summary>
        /// Null until Init finds a TimerModule; m_clTableManager_OnObjectUpdated skips all routing
        /// while it is null.
        /// </summary>
        private TimerModuleInternal m_clTimerModuleInternal;
        /// <summary>
        /// The callbacks are created once in the constructor and shared by all one-shot timers of
        /// their kind.
        /// </summary>
        private System.Threading.TimerCallback m_clLockModuleTriggerCallback;
        /// <summary>
        /// Serializes LockModule calls that come from different thread-pool timer callbacks.
        /// </summary>
        private Object m_clLockModuleLock;
        private System.Threading.TimerCallback m_clLockChannelTriggerCallback;
        /// <summary>
        /// Serializes LockChannel calls for all channels, which also come from thread-pool timer
        /// callbacks.
        /// </summary>
        private Object m_clLockChannelLock;
        /// <summary>
        /// Holds each pending one-shot timer so it stays referenced until its callback runs. A null
        /// entry is a free slot, and the list itself is used as the lock object for slot handling.
        /// </summary>
        private System.Collections.Generic.List<System.Threading.Timer> m_clTimerReferences;
        private String m_strDirectoryBase;
        private FileHandling.Logging.FileLoggerTxt m_clLogFile;
        /// <summary>
        /// Serializes Process calls so scheduler events are handled one at a time.
        /// </summary>
        private Object m_clProcessLock;

        /// <summary>
        /// Checks each dependency before storing it, so a null dependency fails construction. The
        /// explicit exceptions and any failure from directory, log or scheduler creation reach the
        /// caller wrapped in a TimerHandlerException saying creation failed.
        /// </summary>
        public TimerHandler(Config clConfiguration, BcuInterface clBcuInterface, TableManagement.TableManager clTableManager, VisualStateInterface.StateMachine clStateMachine, String strDirectoryBase, FileHandling.Logging.LogLevel enLogLevel)
        {
            try
            {
                if (clConfiguration != null)
                {
                    m_clConfiguration = clConfiguration;
                }
                else
                {
                    throw new TimerHandlerException("There is not provided a valid configuration.");
                }

                if (clBcuInterface != null)
                {
                    m_clBcuInterface = clBcuInterface;
                }
                else
                {
                    throw new TimerHandlerException("There is not provided a valid MSP interface.");
                }

                if (clTableManager != null)
                {
                    m_clTableManager = clTableManager;
                }
                else
                {
                    throw new TimerHandlerException("There is not provided a valid table manager.");
                }

                if (clStateMachine != null)
                {
                    m_clStateMachine = clStateMachine;
                }
                else
                {
                    throw new TimerHandlerException("There is not provided a valid state machine.");
                }

                // Creates the base directory when it is missing, so the log file below can be
                // opened inside it.
                if (!System.IO.Directory.Exists(strDirectoryBase))
                {
                    System.IO.Directory.CreateDirectory(strDirectoryBase);
                }
                m_strDirectoryBase = strDirectoryBase;

                // General settings are only known after Init scans the configuration; the scene
                // branches read them and therefore need Init to have run.
                m_clGeneralSettings = null;

                m_clTimerChannelsByInternalObjects = new System.Collections.Generic.Dictionary<UInt16, TimerModuleInternal.Channel>();
                m_clTimerModuleInternal = null;

                // Each delegate is built once here and reused for every one-shot timer of that
                // kind.
                m_clLockModuleTriggerCallback = new System.Threading.TimerCallback(OnLockModuleTrigger);
                m_clLockModuleLock = new Object();
                m_clLockChannelTriggerCallback = new System.Threading.TimerCallback(OnLockChannelTrigger);
                m_clLockChannelLock = new Object();
                // Starts empty; slots are appended on demand by the Trigger methods and reused
                // once freed. The list is never shortened.
                m_clTimerReferences = new System.Collections.Generic.List<System.Threading.Timer>();

                m_clProcessLock = new Object();

                // Created before the scheduler, which receives this logger in its constructor.
                m_clLogFile = new FileHandling.Logging.FileLoggerTxt(System.IO.Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);

                // Writes a separator line before any other entry of this handler instance.
                m_clLogFile.WriteLine("-------------------------------------------------", FileHandling.Logging.LogCategory.Communications);

                m_clScheduler = new Scheduler(m_clLogFile);
                // The scheduler reports due switch times and its own failures through these two
                // events.
                m_clScheduler.OnProcessIndication += new Timing.Scheduler.ProcessIndicationEventHandler(m_clScheduler_OnProcessIndication);
                m_clScheduler.OnExceptionOccured += new Timing.Scheduler.ExceptionOccuredEventHandler(m_clScheduler_OnExceptionOccured);

                // Subscribed last, so object updates can only arrive after the lock objects, the
                // timer list and the channel map exist.
                m_clTableManager.OnObjectUpdated += new TableManagement.TableManager.ObjectUpdateEventHandler(m_clTableManager_OnObjectUpdated);
            }
            catch (System.Exception err)
            {
                string strMessage = "Creating timer handler failed.";
                throw new TimerHandlerException(strMessage, err);
            }
        }


        /// <summary>
        /// Signature of the event that receives failures from the scheduler, table manager and
        /// timer callbacks, each wrapped in a TimerHandlerException.
        /// </summary>
        public delegate void ExceptionOccuredEventHandler(System.Exception clException);
        public delegate void LockingIndicationEventHandler(Locking.LockingState enLockingState);


        public event ExceptionOccuredEventHandler OnExceptionOccured;

        /// <summary>
        /// Raised from a thread-pool callback with Locked or Released, only when the module lock
        /// flag actually changes.
        /// </summary>
        public event LockingIndicationEventHandler OnLockingIndication;


        /// <summary>
        /// Raises OnExceptionOccured when a handler is attached; with none attached the exception
        /// is dropped.
        /// </summary>
        private void ExceptionOccured(System.Exception clException)
        {
            if (OnExceptionOccured != null)
            {
                OnExceptionOccured(clException);
            }
        }

        /// <summary>
        /// Raises OnLockingIndication when a handler is attached; LockModule calls it on module
        /// lock transitions only.
        /// </summary>
        private void LockingIndication(Locking.LockingState enLockingState)
        {
            if (OnLockingIndication != null)
            {
                OnLockingIndication(enLockingState);
            }
        }


        /// <summary>
        /// Wraps scheduler exceptions once more so subscribers see a TimerHandlerException with the
        /// scheduler's exception inside.
        /// </summary>
        private void m_clScheduler_OnExceptionOccured(System.Exception clException)
        {
            String strMessage = "Forwarded exception.";
            ExceptionOccured(new TimerHandlerException(strMessage, clException));
        }

        /// <summary>
        /// Scheduler callback for a due switch time. Any failure, including an unsupported channel
        /// type, is reported through OnExceptionOccured instead of being thrown back into the
        /// scheduler.
        /// </summary>
        private void m_clScheduler_OnProcessIndication(Scheduler.TimerEvent clTimerEvent)
        {
            try
            {
                // Exact type comparison: only wrappers built by TimerModuleInternal are accepted,
                // and a subclass would be rejected.
                if (clTimerEvent.clChannel.GetType() == typeof(TimerModuleInternal.Channel))
                {
                    Process(clTimerEvent);
                }
                else
                {
                    String strMessage = "Not supported channel type: " + clTimerEvent.clChannel.GetType();
                    throw new TimerHandlerException(strMessage);
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "Process indication failed.";
                ExceptionOccured(new TimerHandlerException(strMessage, err));
            }
        }

        /// <summary>
        /// Table manager callback for internal object updates. It routes the module lock object to
        /// LockModuleTrigger and a mapped lockable channel object to LockChannelTrigger, and
        /// ignores other objects; errors are reported through OnExceptionOccured.
        /// </summary>
        private void m_clTableManager_OnObjectUpdated(UInt16 wObjectNumber, Byte[] abObjectValue)
        {
            try
            {
                // Internal object numbers start at 256; for example an update for object 255 is
                // rejected with an exception before any routing.
                if (wObjectNumber < 256)
                {
                    String strMessage = "Invalid internal object number: " + wObjectNumber;
                    throw new TimerHandlerException(strMessage);
                }

                // Before Init finds a timer module there is nothing to lock, so otherwise valid
                // updates are dropped.
                if (m_clTimerModuleInternal != null)
                {
                    // The module lock object is checked before the channel map, so if a channel
                    // used the same internal object only the module would be locked.
                    if (wObjectNumber == m_clTimerModuleInternal.clTimerModule.wObjectReferenceInternal)
                    {
                        // Lock objects carry exactly one byte, the locking state; any other width
                        // is rejected before a timer is queued.
                        if (abObjectValue.Length != 1)
                        {
                            String strMessage = "Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + wObjectNumber;
                            throw new TimerHandlerException(strMessage);
                        }
                        LockModuleTrigger(abObjectValue);
                    }
                    else
                    {
                        TimerModuleInternal.Channel clChannel;
                        // Objects not in the map, such as those of non-lockable channels, fall
                        // through without any action.
                        if (m_clTimerChannelsByInternalObjects.TryGetValue(wObjectNumber, out clChannel))
                        {
                            if (abObjectValue.Length != 1)
                            {
                                String strMessage = "Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + wObjectNumber;
                                throw new TimerHandlerException(strMessage);
                            }
                            // Hands the channel wrapper and the value to a queued timer; the flag
                            // change itself happens later on a pool thread.
                            LockChannelTrigger(clChannel, abObjectValue);
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "Processing of updated internal object failed.";
                ExceptionOccured(new TimerHandlerException(strMessage, err));
            }
        }


        /// <summary>
        /// Queues a module lock change onto a one-shot thread-pool timer with due time 0 and no
        /// period, so LockModule runs on a pool thread rather than on the table manager's callback
        /// thread.
        /// </summary>
        private void LockModuleTrigger(Byte[] abObjectValue)
        {
            try
            {
                lock (m_clTimerReferences)
                {
                Boolean boIsReferenceInserted = false;
                Int32 sdwTimerReferencePosition;
                // Finds the first free slot. For a list [timer, null, timer] index 1 is reused;
                // for a list without a null entry the loop ends at Count and a new slot is
                // appended there.
                for (sdwTimerReferencePosition = 0; sdwTimerReferencePosition < m_clTimerReferences.Count; sdwTimerReferencePosition++)
                {
                    if (m_clTimerReferences[sdwTimerReferencePosition] == null)
                    {
                        boIsReferenceInserted = true;
                        break;
                    }
                }
                // Inserting at index Count appends; the new null slot is filled with the timer
                // below.
                if (!boIsReferenceInserted)
                {
                    m_clTimerReferences.Insert(sdwTimerReferencePosition, null);
                }

                // The trigger records its slot index so the callback can dispose and free exactly
                // its own timer.
                TimerTrigger clTimerTrigger = new TimerTrigger();
                clTimerTrigger.sdwTimerReferencePosition = sdwTimerReferencePosition;
                clTimerTrigger.abObjectValue = abObjectValue;

                // The timer is stored under the list lock, which the callback also takes, so the
                // callback always finds it in its slot.
                System.Threading.Timer clTimerReference = new System.Threading.Timer(m_clLockModuleTriggerCallback, clTimerTrigger, 0, System.Threading.Timeout.Infinite);
                m_clTimerReferences[sdwTimerReferencePosition] = clTimerReference;
                }
            }
            catch (System.Exception err)
            {
                // Slot or timer failures are rethrown wrapped, to be reported by
                // m_clTableManager_OnObjectUpdated.
                String strMessage = "LockModuleTrigger() failed.";
                throw new TimerHandlerException(strMessage, err);
            }
        }

        /// <summary>
        /// Timer callback for a module trigger: it frees its slot and then applies the lock value.
        /// It runs on a pool thread, so failures go to OnExceptionOccured instead of being thrown.
        /// </summary>
        private void OnLockModuleTrigger(Object clTimerTriggerAsObject)
        {
            try
            {
                // Exact type test on the state object; anything other than a TimerTrigger is
                // reported as an unknown trigger type.
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

                    // The slot is released under the list lock, after LockModuleTrigger has
                    // stored the timer in it.
                    lock (m_clTimerReferences)
                    {
                        // Only a slot that still holds a timer is disposed and set back to free.
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }

                    // Called after the list lock is released, so a slow LockModule does not keep
                    // other triggers from taking or freeing slots.
                    LockModule(clTimerTrigger.abObjectValue);
                }
                else
                {
                    String strMessage = "Unknown timer trigger type: " + clTimerTriggerAsObject.GetType();
                    throw new TimerHandlerException(strMessage);
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "OnLockModuleTrigger() failed.";
                ExceptionOccured(new TimerHandlerException(strMessage, err));
            }
        }

        /// <summary>
        /// Same slot and one-shot timer handling as LockModuleTrigger, but the trigger also carries
        /// the channel wrapper so the callback knows which channel to lock.
        /// </summary>
        private void LockChannelTrigger(TimerModuleInternal.Channel clChannelInternal, Byte[] abObjectValue)
        {
            try
            {
                lock (m_clTimerReferences)
                {
                Boolean boIsReferenceInserted = false;
                Int32 sdwTimerReferencePosition;
                for (sdwTimerReferencePosition = 0; sdwTimerReferencePosition < m_clTimerReferences.Count; sdwTimerReferencePosition++)
                {
                    if (m_clTimerReferences[sdwTimerReferencePosition] == null)
                    {
                        boIsReferenceInserted = true;
                        break;
                    }
                }
                if (!boIsReferenceInserted)
                {
                    m_clTimerReferences.Insert(sdwTimerReferencePosition, null);
                }

                TimerTrigger clTimerTrigger = new TimerTrigger();
                clTimerTrigger.sdwTimerReferencePosition = sdwTimerReferencePosition;
                clTimerTrigger.clChannelInternal = clChannelInternal;
                clTimerTrigger.abObjectValue = abObjectValue;

                // Fires once with no delay; the channel callback takes the same list lock before
                // it frees this slot.
                System.Threading.Timer clTimerReference = new System.Threading.Timer(m_clLockChannelTriggerCallback, clTimerTrigger, 0, System.Threading.Timeout.Infinite);
                m_clTimerReferences[sdwTimerReferencePosition] = clTimerReference;
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "LockChannelTrigger() failed.";
                throw new TimerHandlerException(strMessage, err);
            }
        }


        /// <summary>
        /// Timer callback for a channel trigger: it frees its slot, then calls LockChannel with the
        /// stored channel and value; failures are reported through OnExceptionOccured.
        /// </summary>
        private void OnLockChannelTrigger(Object clTimerTriggerAsObject)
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

                    // Runs outside the list lock, as in the module callback, so channel lock work
                    // never holds up slot handling.
                    LockChannel(clTimerTrigger.clChannelInternal, clTimerTrigger.abObjectValue);
                }
                else
                {
                    String strMessage = "Unknown timer trigger type: " + clTimerTriggerAsObject.GetType();
                    throw new TimerHandlerException(strMessage);
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "OnLockChannelTrigger() failed.";
                ExceptionOccured(new TimerHandlerException(strMessage, err));
            }
        }


        /// <summary>
        /// Applies a module locking state. The flag always ends true for Locked and false for
        /// Released; OnLockingIndication fires only on a change, so Locked while already locked or
        /// Released while already released raises nothing.
        /// </summary>
        private void LockModule(Byte[] abObjectValue)
        {
            try
            {
                // Module lock changes are serialized, so two queued triggers cannot interleave
                // their read and write of the module flag.
                lock (m_clLockModuleLock)
                {
                    // The first byte of the object value is read as a Locking.LockingState; values
                    // that are neither Locked nor Released reach the default branch and throw.
                    Locking.LockingState enLockingState = (Locking.LockingState)abObjectValue[0];
                    switch (enLockingState)
                    {
                        case Locking.LockingState.Locked:
                        case Locking.LockingState.Released:
                            // Branches on the previous flag to detect transitions: previously
                            // locked plus Released raises Released, and previously unlocked plus
                            // Locked raises Locked.
                            if (m_clTimerModuleInternal.boIsLocked == true)
                            {
                                if (enLockingState == Locking.LockingState.Locked)
                                {
                                    m_clTimerModuleInternal.boIsLocked = true;
                                }
                                else
                                {
                                    m_clTimerModuleInternal.boIsLocked = false;

                                    LockingIndication(enLockingState);
                                }
                            }
                            else
                            {
                                if (enLockingState == Locking.LockingState.Locked)
                                {
                                    m_clTimerModuleInternal.boIsLocked = true;

                                    LockingIndication(enLockingState);
                                }
                                else
                                {
                                    m_clTimerModuleInternal.boIsLocked = false;
                                }
                            }
                            break;

                        // An unknown state throws before the flag is touched; the wrapped
                        // exception reaches OnExceptionOccured through OnLockModuleTrigger.
                        default:
                            String strMessage = "Invalid locking state: " + enLockingState;
                            throw new TimerHandlerException(strMessage);
                    }
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "Locking module generally failed.";
                throw new TimerHandlerException(strMessage, err);
            }
        }

        /// <summary>
        /// Applies a channel locking state under one lock shared by all channels. A lock transition
        /// on a switch channel applies its lock behaviour, an unlock transition on a send-on-unlock
        /// channel resends its values, and repeated states only reassert the flag.
        /// </summary>
        private void LockChannel(TimerModuleInternal.Channel clChannelInternal, Byte[] abObjectValue)
        {
            try
            {
                lock (m_clLockChannelLock)
                {
                    // The first value byte is read as a locking state in the same way as in
                    // LockModule.
                    Locking.LockingState enLockingState = (Locking.LockingState)abObjectValue[0];
                    switch (enLockingState)
                    {
                        case Locking.LockingState.Locked:
                        case Locking.LockingState.Released:
                            // Previously locked: Locked changes nothing, while Released is a
                            // transition that clears the flag and may trigger a resend.
                            if (clChannelInternal.boIsLocked == true)
                            {
                                if (enLockingState == Locking.LockingState.Locked)
                                {
                                    clChannelInternal.boIsLocked = true;
                                }
                                else
                                {
                                    clChannelInternal.boIsLocked = false;

                                    // The resend reads the channel's objects back from the BCU
                                    // interface, which KeepInMindSwitchAction updated while the
                                    // channel was locked.
                                    if (clChannelInternal.clChannel.boSendOnUnlock == true)
                                    {
                                        PerformSendOnUnlockSwitchAction(clChannelInternal);
                                    }
                                }
                            }
                            else
                            {
                                // Previously unlocked: Locked is a transition that may trigger a
                                // lock action, while Released changes nothing.
                                if (enLockingState == Locking.LockingState.Locked)
                                {
                                    clChannelInternal.boIsLocked = true;

                                    // Lock behaviour applies only to switch channels; value, scene
                                    // and thermostat channels simply become locked.
                                    if (clChannelInternal.clChannel.enTimeChannelFunction == TimeChannelFunc.Switch)
                                    {
                                        switch (clChannelInternal.clChannel.enChannelLockBehavior)
                                        {
                                            // Keeps the last switched output and only blocks
                                            // further switch actions.
                                            case LockBehavior.KeepStateAndLock:
                                                break;

                                            // Writes 0 to the external object while the channel
                                            // becomes locked; skipped when the external reference
                                            // is ushort.MaxValue, which the code treats as no
                                            // external object.
                                            case LockBehavior.OffUpThenLock:
                                                {
                                                    Byte[] abValue = new Byte[1] { 0 };
                                                    if (clChannelInternal.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                                    {
                                                        m_clBcuInterface.WriteObjectValue((Byte)clChannelInternal.clChannel.wObjectReferenceExternal, abValue);
                                                    }
                                                }
                                                break;

                                            // Same as OffUpThenLock, but writes 1.
                                            case LockBehavior.OnDownThenLock:
                                                {
                                                    Byte[] abValue = new Byte[1] { 1 };
                                                    if (clChannelInternal.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                                    {
                                                        m_clBcuInterface.WriteObjectValue((Byte)clChannelInternal.clChannel.wObjectReferenceExternal, abValue);
                                                    }
                                                }
                                                break;

                                            default:
                                                {
                                                    String strMessage = "Invalid locking behavior: " + clChannelInternal.clChannel.enChannelLockBehavior;
                                                    throw new TimerHandlerException(strMessage);
                                                }
                                        }
                                    }
                                }
                                else
                                {
                                    clChannelInternal.boIsLocked = false;
                                }
                            }
                            break;

                        default:
                            String strMessage = "Invalid locking state: " + enLockingState;
                            throw new TimerHandlerException(strMessage);
                    }
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "Locking channel failed.";
                throw new TimerHandlerException(strMessage, err);
            }
        }

        /// <summary>
        /// Handles one due switch time under m_clProcessLock. A switch action happens only when
        /// neither the module nor the channel is locked; otherwise the event is logged as locked
        /// and, for send-on-unlock channels, its value is stored for the unlock path.
        /// </summary>
        private void Process(Scheduler.TimerEvent clTimerEvent)
        {
            try
            {
                // Held for the whole action, including bus writes and state machine events, so
                // events for different channels do not overlap.
                lock (m_clProcessLock)
                {
                    if (clTimerEvent.clChannel.GetType() == typeof(TimerModuleInternal.Channel))
                    {
                        TimerModuleInternal.Channel clChannel = (TimerModuleInternal.Channel)clTimerEvent.clChannel;

                        // Both flags must be false; a locked module blocks every channel even when
                        // the channel itself is unlocked.
                        if ((m_clTimerModuleInternal.boIsLocked == false) && (clChannel.boIsLocked == false))
                        {
                            // Logs the channel caption, the switch time caption and its time of
                            // day before acting.
                            m_clLogFile.WriteLine(ToString() + ".Process(); " + clChannel.clChannel.strCaption + "; " + clTimerEvent.clSwitchTime.strCaption + "; " + clTimerEvent.clSwitchTime.stSwitchTime.TimeOfDay, FileHandling.Logging.LogCategory.Communications);

                            PerformSwitchAction(clTimerEvent);
                        }
                        else
                        {
                            m_clLogFile.WriteLine(ToString() + ".Process(); " + clChannel.clChannel.strCaption + "; " + clTimerEvent.clSwitchTime.strCaption + "; " + clTimerEvent.clSwitchTime.stSwitchTime.TimeOfDay + "; no switch action (locked)", FileHandling.Logging.LogCategory.Communications);

                            // Channels without send-on-unlock simply drop the blocked event.
                            if (clChannel.clChannel.boSendOnUnlock == true)
                            {
                                KeepInMindSwitchAction(clTimerEvent);
                            }
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "Processing failed.";
                throw new TimerHandlerException(strMessage, err);
            }
        }

        /// <summary>
        /// Turns a switch time into bus writes according to the channel function. Each write is
        /// skipped when the external reference is ushort.MaxValue, and unsupported functions, value
        /// types, scene concepts or thermostat modes throw.
        /// </summary>
        private void PerformSwitchAction(Scheduler.TimerEvent clTimerEvent)
        {
            try
            {
                if (clTimerEvent.clChannel.GetType() == typeof(TimerModuleInternal.Channel))
                {
                    TimerModuleInternal.Channel clChannel = (TimerModuleInternal.Channel)clTimerEvent.clChannel;

                    switch (clChannel.clChannel.enTimeChannelFunction)
                    {
                        case TimeChannelFunc.Switch:
                            {
                                // Only bit 0 of the first value byte is sent; for example a stored
                                // 0x03 writes 1 and 0x02 writes 0.
                                Byte[] abValue = new Byte[1] { (Byte)(clTimerEvent.clSwitchTime.abValue[0] & 0x01) };
                                if (clChannel.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                {
                                    m_clBcuInterface.WriteObjectValue((Byte)clChannel.clChannel.wObjectReferenceExternal, abValue);
                                }
                            }
                            break;

                        // Value channels send the raw stored bytes, cut to the width of the
                        // channel's value type.
                        case TimeChannelFunc.Value:
                            {
                                Byte[] abValue = null;
                                // The buffer width follows the data point type: one byte for
                                // eight-bit types, two for two-octet types and four for four-octet
                                // types.
                                switch (clChannel.clChannel.enValueType)
                                {
                                    case DataPointTypeValueView.EightBitUnsignedValue:
                                    case DataPointTypeValueView.EightBitSignedValue:
                                    case DataPointTypeValueView.EightBitPercentAngle:
                                        abValue = new Byte[1];
                                        break;

                                    case DataPointTypeValueView.TwoOctetUnsignedValue:
                                    case DataPointTypeValueView.TwoOctetSignedValue:
                                    case DataPointTypeValueView.TwoOctetFloatValue:
                                        abValue = new Byte[2];
                                        break;

                                    case DataPointTypeValueView.FourOctetUnsignedValue:
                                    case DataPointTypeValueView.FourOctetSignedValue:
                                    case DataPointTypeValueView.FourOctetFloatValue:
                                        abValue = new Byte[4];
                                        break;

                                    default:
                                        {
                                            String strMessage = "Not supported value type: " + clChannel.clChannel.enValueType;
                                            throw new TimerHandlerException(strMessage);
                                        }
                                }
                                // Copies the leading bytes of the switch time value; for a
                                // two-octet type with value {0x0C, 0x1A, 0x00, 0x00} the write is
                                // {0x0C, 0x1A}. A source shorter than the width makes Array.Copy
                                // throw.
                                Array.Copy(clTimerEvent.clSwitchTime.abValue, abValue, abValue.Length);

                                if (clChannel.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                {
                                    m_clBcuInterface.WriteObjectValue((Byte)clChannel.clChannel.wObjectReferenceExternal, abValue);
                                }
                            }
                            break;

                        // Scene handling depends on the scene philosophy in the general settings,
                        // so Init must have found them.
                        case TimeChannelFunc.Scene:
                            switch (m_clGeneralSettings.enScenePhilosophy)
                            {
                                // Old concept: the external object is looked up in the timer
                                // module's map to a state machine instance, and a button push
                                // followed by a release is queued for that instance; a missing
                                // mapping throws.
                                case ScenePhilosophy.OldConcept:
                                    {
                                        UInt16 wInstance;
                                        if (m_clTimerModuleInternal.clTimerModule.clStateMachineInstancesByExternalObjects.TryGetValue(clChannel.clChannel.wObjectReferenceExternal, out wInstance) == false)
                                        {
                                            throw new TimerHandlerException("State machine instance number not found for old scene concept.");
                                        }

                                        VisualStateInterface.StateMachineEventInteractionUnit clEvent;

                                        clEvent = new VisualStateInterface.StateMachineEventInteractionUnit();
                                        clEvent.bInstance = (Byte)wInstance;
                                        clEvent.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.E_BUTTON_PUSHED;
                                        m_clStateMachine.AddEvent(clEvent);

                                        clEvent = new VisualStateInterface.StateMachineEventInteractionUnit();
                                        clEvent.bInstance = (Byte)wInstance;
                                        clEvent.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.E_BUTTON_RELEASED;
                                        m_clStateMachine.AddEvent(clEvent);
                                    }
                                    break;

                                case ScenePhilosophy.NewConcept:
                                    {
                                        // New concept sends the scene number from the low six bits
                                        // of the first value byte; for example 0x46 becomes 0x06.
                                        Byte[] abValue = new Byte[1] { (Byte)(clTimerEvent.clSwitchTime.abValue[0] & 0x3f) };
                                        if (clChannel.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                        {
                                            m_clBcuInterface.WriteObjectValue((Byte)clChannel.clChannel.wObjectReferenceExternal, abValue);
                                        }
                                    }
                                    break;

                                default:
                                    {
                                        String strMessage = "Not supported scene philosophy: " + m_clGeneralSettings.enScenePhilosophy;
                                        throw new TimerHandlerException(strMessage);
                                    }
                            }
                            break;

                        // Thermostat channels either write one HVAC mode byte or drive four single
                        // mode objects, as chosen by enThermostatInputObjects.
                        case TimeChannelFunc.Thermostat:
                            switch (clChannel.clChannel.enThermostatInputObjects)
                            {
                                case ThermostatInputObjects.Konnex:
                                    {
                                        Byte[] abValue = new Byte[1];
                                        // Maps the stored set point mode to an HVAC mode byte:
                                        // StandBy to absent, Comfort to present, Night to night,
                                        // BuildingProtection to frost/heat protection and Off to
                                        // off.
                                        switch ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0])
                                        {
                                            case SetPointMode.StandBy:
                                                {
                                                    abValue[0] = cbDPT20HvacModeAbsent;
                                                }
                                                break;

                                            case SetPointMode.Comfort:
                                                {
                                                    abValue[0] = cbDPT20HvacModePresent;
                                                }
                                                break;

                                            case SetPointMode.Night:
                                                {
                                                    abValue[0] = cbDPT20HvacModeNight;
                                                }
                                                break;

                                            case SetPointMode.BuildingProtection:
                                                {
                                                    abValue[0] = cbDPT20HvacModeFrostHeatProtection;
                                                }
                                                break;

                                            case SetPointMode.Off:
                                                {
                                                    abValue[0] = cbDPT20HvacModeOff;
                                                }
                                                break;

                                            default:
                                                {
                                                    String strMessage = "Not supported thermostat mode: " + ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0]);
                                                    throw new TimerHandlerException(strMessage);
                                                }
                                        }

                                        // The mode is mapped before the external reference is
                                        // checked, so an unsupported mode throws even when there
                                        // is no external object.
                                        if (clChannel.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                        {
                                            m_clBcuInterface.WriteObjectValue((Byte)clChannel.clChannel.wObjectReferenceExternal, abValue);
                                        }
                                    }
                                    break;

                                // Single objects are written one by one at the external reference
                                // plus the offsets defined above.
                                case ThermostatInputObjects.SingleObjects:
                                    {
                                        // Here the external reference is checked first, so with no
                                        // external object even an unsupported mode is ignored.
                                        if (clChannel.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                        {
                                            Byte[] abValue = new Byte[1];
                                            switch ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0])
                                            {
                                                // StandBy clears all four objects, in the order off,
                                                // frost/heat protection, present, night.
                                                case SetPointMode.StandBy:
                                                    {
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModePresent);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                    }
                                                    break;

                                                // Comfort clears off and frost/heat protection and
                                                // then sets present; night is not written. With
                                                // external object 20 it writes 0 to 23, 0 to 22 and
                                                // 1 to 20.
                                                case SetPointMode.Comfort:
                                                    {
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModePresent);
                                                            abValue[0] = 1;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                    }
                                                    break;

                                                // Night clears off, frost/heat protection and
                                                // present, then sets night.
                                                case SetPointMode.Night:
                                                    {
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModePresent);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight);
                                                            abValue[0] = 1;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                    }
                                                    break;

                                                // BuildingProtection clears off and sets frost/heat
                                                // protection; present and night are not written.
                                                case SetPointMode.BuildingProtection:
                                                    {
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                            abValue[0] = 1;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                    }
                                                    break;

                                                // Off only sets the off object; the other three
                                                // objects are not written.
                                                case SetPointMode.Off:
                                                    {
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                            abValue[0] = 1;
                                                            m_clBcuInterface.WriteObjectValue(bObject, abValue);
                                                        }
                                                    }
                                                    break;

                                                default:
                                                    {
                                                        String strMessage = "Not supported thermostat mode: " + ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0]);
                                                        throw new TimerHandlerException(strMessage);
                                                    }
                                            }
                                        }
                                    }
                                    break;

                                default:
                                    {
                                        String strMessage = "Not supported thermostat communication object mode: " + clChannel.clChannel.enThermostatInputObjects;
                                        throw new TimerHandlerException(strMessage);
                                    }
                            }
                            break;

                        // A channel function other than the four handled above throws, wrapped
                        // with the switch action message.
                        default:
                            {
                                String strMessage = "Not supported channel function: " + clChannel.clChannel.enTimeChannelFunction;
                                throw new TimerHandlerException(strMessage);
                            }
                    }
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "Performing switch action failed.";
                throw new TimerHandlerException(strMessage, err);
            }
        }

        /// <summary>
        /// Counterpart of PerformSwitchAction for a locked send-on-unlock channel: values are
        /// computed the same way but stored with SetObjectValue instead of written with
        /// WriteObjectValue. PerformSendOnUnlockSwitchAction later reads these objects back and
        /// writes them.
        /// </summary>
        private void KeepInMindSwitchAction(Scheduler.TimerEvent clTimerEvent)
        {
            try
            {
                if (clTimerEvent.clChannel.GetType() == typeof(TimerModuleInternal.Channel))
                {
                    TimerModuleInternal.Channel clChannel = (TimerModuleInternal.Channel)clTimerEvent.clChannel;

                    switch (clChannel.clChannel.enTimeChannelFunction)
                    {
                        case TimeChannelFunc.Switch:
                            {
                                Byte[] abValue = new Byte[1] { (Byte)(clTimerEvent.clSwitchTime.abValue[0] & 0x01) };
                                if (clChannel.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                {
                                    // Stores the masked bit, exactly as PerformSwitchAction would
                                    // have written it.
                                    m_clBcuInterface.SetObjectValue((Byte)clChannel.clChannel.wObjectReferenceExternal, abValue);
                                }
                            }
                            break;

                        case TimeChannelFunc.Value:
                            {
                                Byte[] abValue = null;
                                switch (clChannel.clChannel.enValueType)
                                {
                                    case DataPointTypeValueView.EightBitUnsignedValue:
                                    case DataPointTypeValueView.EightBitSignedValue:
                                    case DataPointTypeValueView.EightBitPercentAngle:
                                        abValue = new Byte[1];
                                        break;

                                    case DataPointTypeValueView.TwoOctetUnsignedValue:
                                    case DataPointTypeValueView.TwoOctetSignedValue:
                                    case DataPointTypeValueView.TwoOctetFloatValue:
                                        abValue = new Byte[2];
                                        break;

                                    case DataPointTypeValueView.FourOctetUnsignedValue:
                                    case DataPointTypeValueView.FourOctetSignedValue:
                                    case DataPointTypeValueView.FourOctetFloatValue:
                                        abValue = new Byte[4];
                                        break;

                                    default:
                                        {
                                            String strMessage = "Not supported value type: " + clChannel.clChannel.enValueType;
                                            throw new TimerHandlerException(strMessage);
                                        }
                                }
                                // Same leading-bytes copy as in PerformSwitchAction, with the same
                                // width rules.
                                Array.Copy(clTimerEvent.clSwitchTime.abValue, abValue, abValue.Length);

                                if (clChannel.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                {
                                    m_clBcuInterface.SetObjectValue((Byte)clChannel.clChannel.wObjectReferenceExternal, abValue);
                                }
                            }
                            break;

                        case TimeChannelFunc.Scene:
                            switch (m_clGeneralSettings.enScenePhilosophy)
                            {
                                // Old-concept scenes store nothing here; on unlock
                                // PerformSendOnUnlockSwitchAction queues a fresh push and release
                                // instead.
                                case ScenePhilosophy.OldConcept:
                                    break;

                                case ScenePhilosophy.NewConcept:
                                    {
                                        Byte[] abValue = new Byte[1] { (Byte)(clTimerEvent.clSwitchTime.abValue[0] & 0x3f) };
                                        if (clChannel.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                        {
                                            m_clBcuInterface.SetObjectValue((Byte)clChannel.clChannel.wObjectReferenceExternal, abValue);
                                        }
                                    }
                                    break;

                                default:
                                    {
                                        String strMessage = "Not supported scene philosophy: " + m_clGeneralSettings.enScenePhilosophy;
                                        throw new TimerHandlerException(strMessage);
                                    }
                            }
                            break;

                        // Thermostat values are mapped exactly as for sending, so the unlock path
                        // can resend them unchanged.
                        case TimeChannelFunc.Thermostat:
                            switch (clChannel.clChannel.enThermostatInputObjects)
                            {
                                case ThermostatInputObjects.Konnex:
                                    {
                                        Byte[] abValue = new Byte[1];
                                        switch ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0])
                                        {
                                            case SetPointMode.StandBy:
                                                {
                                                    abValue[0] = cbDPT20HvacModeAbsent;
                                                }
                                                break;

                                            case SetPointMode.Comfort:
                                                {
                                                    abValue[0] = cbDPT20HvacModePresent;
                                                }
                                                break;

                                            case SetPointMode.Night:
                                                {
                                                    abValue[0] = cbDPT20HvacModeNight;
                                                }
                                                break;

                                            case SetPointMode.BuildingProtection:
                                                {
                                                    abValue[0] = cbDPT20HvacModeFrostHeatProtection;
                                                }
                                                break;

                                            case SetPointMode.Off:
                                                {
                                                    abValue[0] = cbDPT20HvacModeOff;
                                                }
                                                break;

                                            default:
                                                {
                                                    String strMessage = "Not supported thermostat mode: " + ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0]);
                                                    throw new TimerHandlerException(strMessage);
                                                }
                                        }

                                        if (clChannel.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                        {
                                            m_clBcuInterface.SetObjectValue((Byte)clChannel.clChannel.wObjectReferenceExternal, abValue);
                                        }
                                    }
                                    break;

                                // Same object offsets and per-mode writes as in
                                // PerformSwitchAction, with the values stored instead of written.
                                case ThermostatInputObjects.SingleObjects:
                                    {
                                        if (clChannel.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                        {
                                            Byte[] abValue = new Byte[1];
                                            switch ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0])
                                            {
                                                case SetPointMode.StandBy:
                                                    {
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModePresent);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                    }
                                                    break;

                                                case SetPointMode.Comfort:
                                                    {
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModePresent);
                                                            abValue[0] = 1;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                    }
                                                    break;

                                                case SetPointMode.Night:
                                                    {
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModePresent);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight);
                                                            abValue[0] = 1;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                    }
                                                    break;

                                                case SetPointMode.BuildingProtection:
                                                    {
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                            abValue[0] = 0;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                            abValue[0] = 1;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                    }
                                                    break;

                                                case SetPointMode.Off:
                                                    {
                                                        {
                                                            Byte bObject = (Byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                            abValue[0] = 1;
                                                            m_clBcuInterface.SetObjectValue(bObject, abValue);
                                                        }
                                                    }
                                                    break;

                                                default:
                                                    {
                                                        String strMessage = "Not supported thermostat mode: " + ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0]);
                                                        throw new TimerHandlerException(strMessage);
                                                    }
                                            }
                                        }
                                    }
                                    break;

                                default:
                                    {
                                        String strMessage = "Not supported thermostat communication object mode: " + clChannel.clChannel.enThermostatInputObjects;
                                        throw new TimerHandlerException(strMessage);
                                    }
                            }
                            break;

                        default:
                            {
                                String strMessage = "Not supported channel function: " + clChannel.clChannel.enTimeChannelFunction;
                                throw new TimerHandlerException(strMessage);
                            }
                    }
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "Keeping in mind switch action failed.";
                throw new TimerHandlerException(strMessage, err);
            }
        }


        /// <summary>
        /// Called from LockChannel when a send-on-unlock channel is released: for each object the
        /// channel drives, it reads the current value from the BCU interface and writes that value,
        /// so values stored while locked are sent now.
        /// </summary>
        private void PerformSendOnUnlockSwitchAction(TimerModuleInternal.Channel clChannelInternal)
        {
            try
            {
                switch (clChannelInternal.clChannel.enTimeChannelFunction)
                {
                    // Switch and value channels share one path, since the stored object value is
                    // resent without conversion.
                    case TimeChannelFunc.Switch:
                    case TimeChannelFunc.Value:
                        if (clChannelInternal.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                        {
                            // Reads the object's current value back and writes the same bytes;
                            // nothing is recomputed from the schedule.
                            Byte[] abValue = m_clBcuInterface.abGetObjectValue((Byte)clChannelInternal.clChannel.wObjectReferenceExternal);

                            m_clBcuInterface.WriteObjectValue((Byte)clChannelInternal.clChannel.wObjectReferenceExternal, abValue);
                        }
                        break;

                    case TimeChannelFunc.Scene:
                        switch (m_clGeneralSettings.enScenePhilosophy)
                        {
                            // Old-concept scenes have no stored value to resend, so the push and
                            // release pair is queued again for the mapped instance.
                            case ScenePhilosophy.OldConcept:
                                {
                                    UInt16 wInstance;
                                    if (m_clTimerModuleInternal.clTimerModule.clStateMachineInstancesByExternalObjects.TryGetValue(clChannelInternal.clChannel.wObjectReferenceExternal, out wInstance) == false)
                                    {
                                        throw new TimerHandlerException("State machine instance number not found for old scene concept.");
                                    }

                                    VisualStateInterface.StateMachineEventInteractionUnit clEvent;

                                    clEvent = new VisualStateInterface.StateMachineEventInteractionUnit();
                                    clEvent.bInstance = (Byte)wInstance;
                                    clEvent.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.E_BUTTON_PUSHED;
                                    m_clStateMachine.AddEvent(clEvent);

                                    clEvent = new VisualStateInterface.StateMachineEventInteractionUnit();
                                    clEvent.bInstance = (Byte)wInstance;
                                    clEvent.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.E_BUTTON_RELEASED;
                                    m_clStateMachine.AddEvent(clEvent);
                                }
                                break;

                            // New-concept scenes resend the current value of their scene object.
                            case ScenePhilosophy.NewConcept:
                                {
                                    if (clChannelInternal.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                    {
                                        Byte[] abValue = m_clBcuInterface.abGetObjectValue((Byte)clChannelInternal.clChannel.wObjectReferenceExternal);

                                        m_clBcuInterface.WriteObjectValue((Byte)clChannelInternal.clChannel.wObjectReferenceExternal, abValue);
                                    }
                                }
                                break;

                            default:
                                {
                                    String strMessage = "Not supported scene philosophy: " + m_clGeneralSettings.enScenePhilosophy;
                                    throw new TimerHandlerException(strMessage);
                                }
                        }
                        break;

                    case TimeChannelFunc.Thermostat:
                        switch (clChannelInternal.clChannel.enThermostatInputObjects)
                        {
                            // Konnex thermostats resend their single mode object.
                            case ThermostatInputObjects.Konnex:
                                if (clChannelInternal.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                {
                                    Byte[] abValue = m_clBcuInterface.abGetObjectValue((Byte)clChannelInternal.clChannel.wObjectReferenceExternal);

                                    m_clBcuInterface.WriteObjectValue((Byte)clChannelInternal.clChannel.wObjectReferenceExternal, abValue);
                                }
                                break;

                            // All four single mode objects are resent, in the order off,
                            // frost/heat protection, present, night, including those the last mode
                            // did not touch.
                            case ThermostatInputObjects.SingleObjects:
                                if (clChannelInternal.clChannel.wObjectReferenceExternal != ushort.MaxValue)
                                {
                                    Byte[] abValue = m_clBcuInterface.abGetObjectValue((Byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff));
                                    m_clBcuInterface.WriteObjectValue((Byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff), abValue);

                                    abValue = m_clBcuInterface.abGetObjectValue((Byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection));
                                    m_clBcuInterface.WriteObjectValue((Byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection), abValue);

                                    abValue = m_clBcuInterface.abGetObjectValue((Byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModePresent));
                                    m_clBcuInterface.WriteObjectValue((Byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModePresent), abValue);

                                    abValue = m_clBcuInterface.abGetObjectValue((Byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight));
                                    m_clBcuInterface.WriteObjectValue((Byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight), abValue);
                                }
                                break;

                            default:
                                String strMessage = "Not supported thermostat communication object mode: " + clChannelInternal.clChannel.enThermostatInputObjects;
                                throw new TimerHandlerException(strMessage);
                        }
                        break;

                    default:
                        {
                            String strMessage = "Not supported channel function: " + clChannelInternal.clChannel.enTimeChannelFunction;
                            throw new TimerHandlerException(strMessage);
                        }
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "Performing send on unlock switch action failed.";
                throw new TimerHandlerException(strMessage, err);
            }
        }


        /// <summary>
        /// Persists the configuration and restarts the scheduler with the existing channel
        /// wrappers, keeping their lock flags; when Init has not found a timer module it only logs.
        /// </summary>
        public void Update()
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".Update()", FileHandling.Logging.LogCategory.Communications);

                if (m_clTimerModuleInternal != null)
                {
                    m_clConfiguration.Write();

                    // Same wrapper array as built by Init, so events keep arriving on the wrappers
                    // whose lock flags are already set.
                    m_clScheduler.Init(m_clTimerModuleInternal.aclChannels);
                }
            }
            catch (System.Exception err)
            {
                String strMessage = "Updating timer handler failed.";
                throw new TimerHandlerException(strMessage, err);
            }
        }

        /// <summary>
        /// Scans the configuration for the general settings and the timer module, builds fresh
        /// wrappers and the internal object map, and starts the scheduler. A missing general
        /// settings unit throws, while a missing timer module leaves the scheduler uninitialised
        /// here.
        /// </summary>
        public void Init()
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".Init()", FileHandling.Logging.LogCategory.Communications);

                // Environment.TickCount in milliseconds, cast to UInt32 so the unsigned difference
                // below still works when the counter wraps between start and stop.
                UInt32 u32StartTime = (UInt32)System.Environment.TickCount;

                // Cleared first so a repeated Init does not meet duplicate keys left from the
                // previous run.
                m_clTimerChannelsByInternalObjects.Clear();


                // When several GeneralSettings units exist, the last one found in page order is
                // kept.
                foreach (Page clPage in m_clConfiguration.clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(GeneralSettings))
                        {
                            m_clGeneralSettings = (GeneralSettings)clInteractionUnit;
                        }
                    }
                }

                // Checked before the timer module, so after a successful Init the scene branches
                // have settings to read.
                if (m_clGeneralSettings == null)
                {
                    throw new TimerHandlerException("GeneralSettings not found.");
                }

                TimerModule clTimerModule = null;
                // Likewise for timer modules: the last TimerModule in page order is used.
                foreach (Page clPage in m_clConfiguration.clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(TimerModule))
                        {
                            clTimerModule = (TimerModule)clInteractionUnit;
                        }
                    }
                }

                // Without a timer module the map stays empty and the scheduler is not initialised
                // by this call.
                if (clTimerModule != null)
                {
                    // New wrappers start unlocked, so module and channel locks applied before a
                    // repeated Init are dropped.
                    m_clTimerModuleInternal = new TimerModuleInternal(clTimerModule);

                    foreach (TimerModuleInternal.Channel clChannelInternal in m_clTimerModuleInternal.aclChannels)
                    {
                        // Only lockable channels with an internal object other than
                        // ushort.MaxValue are registered; two channels sharing an internal object
                        // make Dictionary.Add throw ArgumentException, which is rethrown with the
                        // object number.
                        if (clChannelInternal.clChannel.boChannelLockable == true)
                        {
                            try
                            {
                                if (clChannelInternal.clChannel.wObjectReferenceInternal != ushort.MaxValue)
                                {
                                    m_clTimerChannelsByInternalObjects.Add(clChannelInternal.clChannel.wObjectReferenceInternal, clChannelInternal);
                                }
                            }
                            catch (System.ArgumentException exc)
                            {
                                String strMessage = "Communication object: " + clChannelInternal.clChannel.wObjectReferenceInternal + " already exists in the dictionary: m_clPresenceSimulationChannelsByExternalObjects.";
                                throw new TimerHandlerException(strMessage, exc);
                            }
                        }
                    }

                    // Starts scheduling the wrappers only after all lockable channels are
                    // registered in the map.
                    m_clScheduler.Init(m_clTimerModuleInternal.aclChannels);
                }

                UInt32 u32StopTime = (UInt32)System.Environment.TickCount;
                // Milliseconds times 10000 gives TimeSpan ticks of 100 ns; for example 1500 ms
                // becomes 15,000,000 ticks, logged as 0 minute(s) 1 second(s) 500 millisecond(s).
                TimeSpan stD = new TimeSpan((Int64)((u32StopTime - u32StartTime) * 10000));
                m_clLogFile.WriteLine("Initialization done in: " + stD.Minutes.ToString() + " minute(s) " + stD.Seconds.ToString() + " second(s) " + stD.Milliseconds.ToString() + " millisecond(s)", FileHandling.Logging.LogCategory.Communications);
            }
            catch (System.Exception err)
            {
                String strMessage = "Initializing timer handler failed.";
                throw new TimerHandlerException(strMessage, err);
            }
        }
    }
}

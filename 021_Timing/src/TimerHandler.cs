/*
 * Turns scheduler events for timer module channels into object writes through the BCU interface,
 * and tracks module and channel locks from internal object updates raised by the table manager.
 * Init comes first: it finds the general settings and the timer module in the configuration,
 * builds the lock map and hands the channels to the scheduler; Reschedule and Update repeat that
 * scheduling step. Process writes a due value only when neither module nor channel is locked, and
 * otherwise may only set it for a resend on unlock. Module lock changes run on one-shot thread
 * pool timers, channel lock changes at once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using FileHandling.Logging;
using TableManagement;
using BcuInterfacing;
using VisualStateInterface;
using VisualStateInterface.Definitions;
using Configuration;
using Timing.Exceptions;

namespace Timing
{
    /// <summary>
    /// Implements a class for the presence simulation.
    /// </summary>
    public partial class TimerHandler
    {
        #region Constants

        //------------------------
        // DPT 20 HVAC Mode
        //------------------------
        public const byte cbDPT20HvacModeOff = 0;
        /// <summary>
        /// These are the byte values sent as the single HVAC mode byte for thermostat channels in
        /// Konnex mode. PerformSwitchAction and KeepInMindSwitchAction map Comfort to 1, StandBy to
        /// 2, Night to 3, BuildingProtection to 4 and Off to cbDPT20HvacModeOff, which is 0. Any
        /// other SetPointMode has no mapping and throws before anything is written or set.
        /// </summary>
        public const byte cbDPT20HvacModePresent = 1;
        public const byte cbDPT20HvacModeAbsent = 2;
        public const byte cbDPT20HvacModeNight = 3;
        public const byte cbDPT20HvacModeFrostHeatProtection = 4;
        /// <summary>
        /// These offsets are added to a thermostat channel's external object number in
        /// SingleObjects mode, giving four consecutive objects. With a base of 40, present is 40,
        /// night 41, frost/heat protection 42 and off 43. The sum is cast to byte, so only its low
        /// byte is used: a base of 254 plus 3 gives 257, which becomes object 1.
        /// </summary>
        public const byte cbObjectOffsetHvacModePresent = 0;
        public const byte cbObjectOffsetHvacModeNight = 1;
        public const byte cbObjectOffsetHvacModeFrostHeatProtection = 2;
        public const byte cbObjectOffsetHvacModeOff = 3;

        //------------------------
        // Logging
        //------------------------
        private const string m_cstrFileNameLogFile = "LogFile.txt";
        #endregion

        #region Variables

        //------------------------
        // Data
        //------------------------
        /// <summary>
        /// Parameter configuration
        /// </summary>
        private Configuration.Config m_clConfiguration;
        /// <summary>
        /// MSP interface
        /// </summary>
        private BcuInterface m_clBcuInterface;
        /// <summary>
        /// Table manager
        /// </summary>
        private TableManager m_clTableManager;
        /// <summary>
        /// State machine
        /// </summary>
        private StateMachine m_clStateMachine;
        /// <summary>
        /// General settings
        /// </summary>
        private Configuration.GeneralSettings m_clGeneralSettings;
        /// <summary>
        /// Scheduler
        /// </summary>
        private Scheduler m_clScheduler;
        /// <summary>
        /// Time channels by internal objects
        /// </summary>
        private Dictionary<ushort, TimerModuleInternal.Channel> m_clTimerChannelsByInternalObjects;
        /// <summary>
        /// Timer module (internal structure)
        /// </summary>
        private TimerModuleInternal m_clTimerModuleInternal;
        /// <summary>
        /// Callback lock module trigger
        /// </summary>
        private TimerCallback m_clLockModuleTriggerCallback;
        /// <summary>
        /// Locking lock
        /// </summary>
        private object m_clLockModuleLock;
        /// <summary>
        /// Callback lock channel trigger
        /// </summary>
        private TimerCallback m_clLockChannelTriggerCallback;
        /// <summary>
        /// Locking lock
        /// </summary>
        private object m_clLockChannelLock;
        /// <summary>
        /// Timer references
        /// </summary>
        private List<Timer> m_clTimerReferences;
        /// <summary>
        /// Process lock
        /// </summary>
        private object m_clProcessLock;
        /// <summary>
        /// Base directory
        /// </summary>
        private string m_strDirectoryBase;
        /// <summary>
        /// Log file
        /// </summary>
        private FileLoggerTxt m_clLogFile;




        // Delegate for exception indication
        public delegate void ExceptionOccuredEventHandler(Exception clException);

        // Delegate for locking indication
        public delegate void LockingIndicationEventHandler(Locking.LockingState enLockingState);
        #endregion


        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public TimerHandler(Configuration.Config clConfiguration, BcuInterface clBcuInterface, TableManager clTableManager, StateMachine clStateMachine, string strDirectoryBase, LogLevel enLogLevel)
        {
            // Every failure in the constructor lands in the catch at the end and is wrapped once
            // more, including the TimerHandlerException thrown by the null checks below. Callers
            // therefore see the general creation message, with the specific reason as the inner
            // exception. A failure part way leaves the remaining fields unset and the table
            // manager event unregistered.
            try
            {
                //--------------------------------------------
                // Check and save configuration
                //--------------------------------------------
                if (clConfiguration != null)
                {
                    // Init walks the pages of this configuration to find the general settings and
                    // the timer module. Update calls its Write method before rescheduling, so the
                    // same instance is both read and persisted by this handler.
                    m_clConfiguration = clConfiguration;
                }
                else
                {
                    // The exception is thrown inside the try, so it reaches the caller as the
                    // inner exception of the wrapping TimerHandlerException. Nothing after this
                    // point runs, so no log file is opened and no events are registered.
                    throw new TimerHandlerException("There is not provided a valid configuration.");
                }

                //--------------------------------------------
                // Check and save MSP interface
                //--------------------------------------------
                if (clBcuInterface != null)
                {
                    // All bus access in this class goes through this interface: WriteObjectValue
                    // for immediate writes, SetObjectValue while a channel or the module is
                    // locked, and abGetObjectValue to read values back for a resend when a channel
                    // is unlocked.
                    m_clBcuInterface = clBcuInterface;
                }
                else
                {
                    throw new TimerHandlerException("There is not provided a valid MSP interface.");
                }

                //--------------------------------------------
                // Check and save table manager
                //--------------------------------------------
                if (clTableManager != null)
                {
                    // The table manager's OnObjectUpdated event, registered at the end of the
                    // constructor, is where module and channel lock values come into this handler.
                    m_clTableManager = clTableManager;
                }
                else
                {
                    throw new TimerHandlerException("There is not provided a valid table manager.");
                }

                //--------------------------------------------
                // Check and save state machine
                //--------------------------------------------
                if (clStateMachine != null)
                {
                    // The state machine receives events for scene channels under the old scene
                    // concept, from PerformSwitchAction and PerformSendOnUnlockSwitchAction; no
                    // other path in this class uses it.
                    m_clStateMachine = clStateMachine;
                }
                else
                {
                    throw new TimerHandlerException("There is not provided a valid state machine.");
                }

                //--------------------------------------------
                // Check and save base directory
                //--------------------------------------------
                if (!Directory.Exists(strDirectoryBase))
                {
                    // The directory must exist before the log file is opened, because the log path
                    // is built from it. Directory.Exists returns false for a null path, so a null
                    // base directory makes CreateDirectory throw, and that failure is wrapped like
                    // the others.
                    Directory.CreateDirectory(strDirectoryBase);
                }
                m_strDirectoryBase = strDirectoryBase;

                //------------------------
                // Data
                //------------------------
                m_clGeneralSettings = null;
                // Init fills this map with lockable channels keyed by their internal object
                // number, and m_clTableManager_OnObjectUpdated uses it to route a one-byte lock
                // value to its channel. It starts empty, so no channel can be locked before Init.
                m_clTimerChannelsByInternalObjects = new Dictionary<ushort, TimerModuleInternal.Channel>();
                // The module stays null until Init finds a TimerModule. While it is null, object
                // updates are ignored, and Reschedule and Update do nothing but log.
                m_clTimerModuleInternal = null;
                // The delegate is created once here and shared by every one-shot timer that
                // LockModuleTrigger starts, so each timer calls OnLockModuleTrigger with its own
                // TimerTrigger as state.
                m_clLockModuleTriggerCallback = OnLockModuleTrigger;
                // Module and channel locking use separate lock objects. A module lock change and a
                // channel lock change can therefore run at the same time, while two changes of the
                // same kind are serialized.
                m_clLockModuleLock = new object();
                m_clLockChannelLock = new object();
                // This list holds the pending one-shot module lock timers. A null entry is a free
                // slot that LockModuleTrigger reuses, and a timer clears its own slot when it
                // fires, so the list only grows to the largest number of timers pending at once.
                m_clTimerReferences = new List<Timer>();
                // The process lock serializes Process, so two scheduler events do not interleave
                // their reads of the lock flags and their object writes.
                m_clProcessLock = new object();

                //------------------------
                // Logging
                //------------------------
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
                // The separator line marks the start of a new handler instance among the entries
                // written to this log file.
                m_clLogFile.WriteLine("-------------------------------------------------", LogCategory.Info);

                //------------------------
                // Generate scheduler
                //------------------------
                m_clScheduler = new Scheduler(m_clLogFile);
                // Each due switch time arrives here as a TimerEvent and is routed to Process.
                // Errors raised inside the scheduler come back through the second handler and are
                // re-raised through OnExceptionOccured.
                m_clScheduler.OnProcessIndication += m_clScheduler_OnProcessIndication;
                m_clScheduler.OnExceptionOccured += m_clScheduler_OnExceptionOccured;

                //------------------------
                // Register table 
                // manager event
                //------------------------
                m_clTableManager.OnObjectUpdated += m_clTableManager_OnObjectUpdated;
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "Creating timer handler failed.";
                // The inner exception keeps the specific cause, such as a missing argument, a
                // failed directory creation or a log file that could not be opened.
                throw new TimerHandlerException(strException, clException);
            }
        }
        #endregion


        #region I/O events methods

        /// <summary>
        /// Event for exception indication
        /// </summary>
        public event ExceptionOccuredEventHandler OnExceptionOccured;

        /// <summary>
        /// Method for exception indication
        /// </summary>
        private void ExceptionOccured(Exception clException)
        {
            // Multi cast event
            if (OnExceptionOccured != null)
            {
                // Subscribers run synchronously on whichever thread reported the error, for
                // example the thread pool thread of a module lock timer or the thread that raised
                // a table manager update. With no subscriber, the exception is dropped.
                OnExceptionOccured(clException);
            }
        }


        /// <summary>
        /// Event for locking indication
        /// </summary>
        public event LockingIndicationEventHandler OnLockingIndication;

        /// <summary>
        /// Method for locking indication
        /// </summary>
        private void LockingIndication(Locking.LockingState enLockingState)
        {
            // Multi cast event
            if (OnLockingIndication != null)
            {
                // LockModule raises this while it holds m_clLockModuleLock, so a subscriber runs
                // inside that lock. A subscriber that blocks delays every other module lock change
                // until it returns.
                OnLockingIndication(enLockingState);
            }
        }
        #endregion


        #region Local methods (Scheduling)

        /// <summary>
        /// Method for scheduler exception event
        /// </summary>
        private void m_clScheduler_OnExceptionOccured(Exception clException)
        {
            // Create exception string
            string strException = "Forwarded exception.";
            // Scheduler errors are wrapped under a common message, so every exception raised
            // through OnExceptionOccured by this class is a TimerHandlerException with the
            // original cause inside.
            ExceptionOccured(new TimerHandlerException(strException, clException));
        }


        /// <summary>
        /// Method for scheduler process indication
        /// </summary>
        private void m_clScheduler_OnProcessIndication(Scheduler.TimerEvent clTimerEvent)
        {
            // Errors from Process are reported through the event instead of being thrown back into
            // the scheduler's calling code. A failing switch time is reported and the call returns
            // normally.
            try
            {
                //------------------------
                // E.g. Presence 
                // simulation channel
                //------------------------
                if (clTimerEvent.clChannel.GetType() == typeof(TimerModuleInternal.Channel))
                {
                    // Process
                    Process(clTimerEvent);
                }

                //------------------------
                // Other channels
                //------------------------
                else
                {
                    // The check compares exact types, so any other Scheduler.Channel is rejected
                    // here and reported as an error, even a subclass of
                    // TimerModuleInternal.Channel.
                    throw new TimerHandlerException("Not supported channel type: " +
                        clTimerEvent.clChannel.GetType());
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "Process indication failed.";
                // The wrapped exception contains the chain built by Process and the switch action
                // methods, so the innermost exception names the actual cause, such as an
                // unsupported value type.
                ExceptionOccured(new TimerHandlerException(strException, clException));
            }
        }
        #endregion


        #region Local methods (Update routines)

        /// <summary>
        /// Method for table manager updated event
        /// </summary>
        private void m_clTableManager_OnObjectUpdated(ushort wObjectNumber, byte[] abObjectValue)
        {
            // Lock values arrive here as internal object updates from the table manager. Errors
            // are reported through OnExceptionOccured, because nothing would receive an exception
            // thrown back into the table manager's event.
            try
            {
                //------------------------
                // Check parameter
                //------------------------
                if (wObjectNumber < 256)
                {
                    // Object numbers 0 to 255 are rejected and reported even before the module is
                    // checked. For example, an update for object 255 raises an error, while 256
                    // passes on to the lookups below.
                    throw new TimerHandlerException("Invalid internal object number: " + wObjectNumber);
                }

                //------------------------
                // When object value 
                // type has changed
                //------------------------
                if (m_clTimerModuleInternal != null)
                {
                    //------------------------
                    // Get internal object 
                    // number of module lock
                    //------------------------
                    if (wObjectNumber == m_clTimerModuleInternal.clTimerModule.wObjectReferenceInternal)
                    {
                        //------------------------
                        // Check parameter
                        //------------------------
                        if (abObjectValue.Length != 1)
                        {
                            // A lock value must be exactly one byte, so a two-byte value or an
                            // empty array is rejected. A null array fails on Length and is
                            // reported through the catch below like any other error.
                            throw new TimerHandlerException("Invalid object value width [byte]: " + abObjectValue.Length +
                                "; object number: " + wObjectNumber);
                        }

                        // Perform lock module trigger
                        LockModuleTrigger(abObjectValue);
                    }

                    //------------------------
                    // Get internal object 
                    // number of channel lock
                    //------------------------
                    else if (m_clTimerChannelsByInternalObjects.TryGetValue(wObjectNumber, out TimerModuleInternal.Channel clChannelInternal))
                    {
                        //------------------------
                        // Check parameter
                        //------------------------
                        if (abObjectValue.Length != 1)
                        {
                            // This branch is reached only when the number is not the module's own
                            // lock object. If a channel's internal object equals the module's
                            // number, the module lock takes precedence. Numbers that match neither
                            // are ignored without an error.
                            throw new TimerHandlerException("Invalid object value width [byte]: " + abObjectValue.Length +
                                "; object number: " + wObjectNumber);
                        }

                        // Perform lock channel trigger
                        LockChannelTrigger(clChannelInternal, abObjectValue);
                    }
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "Processing of updated internal object failed.";
                // Failures from LockModuleTrigger and LockChannelTrigger arrive here already
                // wrapped, so the chain reads from this general message down to the specific
                // cause.
                ExceptionOccured(new TimerHandlerException(strException, clException));
            }
        }
        #endregion


        #region Local methods (Lock routines)

        /// <summary>
        /// Method for locking the module
        /// </summary>
        private void LockModuleTrigger(byte[] abObjectValue)
        {
            // The module lock is applied by a one-shot timer on a thread pool thread rather than
            // on the caller's thread. m_clTableManager_OnObjectUpdated therefore returns before
            // LockModule runs and before any locking indication is raised.
            try
            {
                //------------------------
                // Search for timer 
                // reference position
                //------------------------
                lock (m_clTimerReferences)
                {
                    // The loop searches for the first free slot. If none is free, it ends with the
                    // index equal to Count, which is where the new slot is added below.
                    bool boFound = false;
                    int sdwTimerReferencePosition;
                    for (sdwTimerReferencePosition = 0; sdwTimerReferencePosition < m_clTimerReferences.Count; sdwTimerReferencePosition++)
                    {
                        if (m_clTimerReferences[sdwTimerReferencePosition] == null)
                        {
                            boFound = true;
                            break;
                        }
                    }

                    //------------------------
                    // If no position found, 
                    // create one
                    //------------------------
                    if (boFound == false)
                    {
                        // Inserting at Count appends to the list. With slots [timer, null, timer],
                        // position 1 is reused; with [timer, timer], a new slot is added at
                        // position 2.
                        m_clTimerReferences.Insert(sdwTimerReferencePosition, null);
                    }

                    //------------------------
                    // Generate timer data
                    //------------------------
                    TimerTrigger clTimerTrigger = new TimerTrigger();
                    // The callback uses this position to dispose its own timer and free the slot
                    // again once it fires.
                    clTimerTrigger.sdwTimerReferencePosition = sdwTimerReferencePosition;
                    // The array is stored, not copied; LockModule reads its first byte when the
                    // timer fires. The timer is created with a due time of 0 and an infinite
                    // period, so it fires once, as soon as a thread pool thread picks it up.
                    clTimerTrigger.abObjectValue = abObjectValue;

                    //------------------------
                    // Set timer 
                    //------------------------
                    Timer clTimer = new Timer(m_clLockModuleTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);
                    // The reference is stored under the list lock, which the callback also takes
                    // before it clears this slot, so the callback always finds it.
                    m_clTimerReferences[sdwTimerReferencePosition] = clTimer;
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "LockModuleTrigger() failed.";
                // The wrapped exception goes back to m_clTableManager_OnObjectUpdated, which
                // reports it through OnExceptionOccured.
                throw new TimerHandlerException(strException, clException);
            }
        }


        /// <summary>
        /// OnTrigger - routine for locking the module
        /// </summary>
        private void OnLockModuleTrigger(object clTimerTriggerAsObject)
        {
            // The callback runs on a thread pool thread, so every failure, including one from
            // LockModule, is reported through OnExceptionOccured; there is no caller to throw to.
            try
            {
                //------------------------
                // Check parameter
                //------------------------
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    // The cast gives access to the slot position and to the lock value captured
                    // when the update arrived.
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

                    //------------------------
                    // Stop timer
                    //------------------------
                    lock (m_clTimerReferences)
                    {
                        // The slot is cleared under the same list lock that LockModuleTrigger
                        // holds while it stores the timer. The entry is therefore present here
                        // unless it has already been cleared.
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            // Dispose releases the timer. With an infinite period it would not
                            // fire again anyway, so this only frees its resources.
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            // The slot is freed before LockModule runs, so a lock update that
                            // arrives while LockModule is busy can reuse it at once.
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }

                    //------------------------
                    // Lock module
                    //------------------------
                    LockModule(clTimerTrigger.abObjectValue);
                }

                // Timer wrong
                else
                {
                    // Only a TimerTrigger is accepted as state. A null state object fails on
                    // GetType and is reported in the same way as this case.
                    throw new TimerHandlerException("Unknown timer trigger type: " +
                        clTimerTriggerAsObject.GetType());
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "OnLockModuleTrigger() failed.";
                // Because several timers can be pending, module lock values are applied in the
                // order their callbacks take m_clLockModuleLock, not necessarily in the order the
                // updates arrived.
                ExceptionOccured(new TimerHandlerException(strException, clException));
            }
        }


        /// <summary>
        /// Method for locking the channel
        /// </summary>
        private void LockChannelTrigger(TimerModuleInternal.Channel clChannelInternal, byte[] abObjectValue)
        {
            // Unlike the module lock, a channel lock is applied synchronously on the thread that
            // raised the object update, so any bus writes it causes happen before
            // m_clTableManager_OnObjectUpdated returns.
            try
            {
                //------------------------
                // Lock channel
                //------------------------
                LockChannel(clChannelInternal, abObjectValue);
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "LockChannelTrigger() failed.";
                // The wrapped exception reaches m_clTableManager_OnObjectUpdated, which reports
                // it; a flag change made before the failure stays in place.
                throw new TimerHandlerException(strException, clException);
            }
        }


        /// <summary>
        /// Routine for locking the module
        /// </summary>
        private void LockModule(byte[] abObjectValue)
        {
            // This method applies a one-byte lock value to the module flag that Process checks
            // before every switch action. While that flag is set, no channel of the module writes
            // to the bus on a scheduled switch time.
            try
            {
                //------------------------
                // Need exclusive access
                //------------------------
                lock (m_clLockModuleLock)
                {
                    //------------------------
                    // Check parameter 
                    // locking state
                    //------------------------
                    Locking.LockingState enLockingState = (Locking.LockingState)abObjectValue[0];
                    // Any byte is cast to the enum. Only Released and Locked are handled below;
                    // every other value throws without touching the flag.
                    switch (enLockingState)
                    {
                        //--------------
                        // Inactive
                        // or
                        // Active
                        //--------------
                        case Locking.LockingState.Released:
                        // The indication is raised only on a change. Locked plus Locked stays
                        // locked silently; locked plus Released unlocks and raises Released;
                        // unlocked plus Locked locks and raises Locked; unlocked plus Released
                        // stays unlocked silently. Unlike a channel, the module resends nothing on
                        // unlock.
                        case Locking.LockingState.Locked:

                            //--------------
                            // If system 
                            // is locked
                            //--------------
                            if (m_clTimerModuleInternal.boIsLocked)
                            {
                                //--------------
                                // If the system
                                // becomes locked
                                //--------------
                                if (enLockingState == Locking.LockingState.Locked)
                                {
                                    // Save it permanently
                                    m_clTimerModuleInternal.boIsLocked = true;
                                }

                                //--------------
                                // If the system
                                // becomes unlocked
                                //--------------
                                else
                                {
                                    // Save it permanently
                                    m_clTimerModuleInternal.boIsLocked = false;

                                    // Perform indication
                                    LockingIndication(enLockingState);
                                }
                            }

                            //--------------
                            // If system 
                            // is unlocked
                            //--------------
                            else
                            {
                                //--------------
                                // If the system
                                // becomes locked
                                //--------------
                                if (enLockingState == Locking.LockingState.Locked)
                                {
                                    // Save it permanently
                                    m_clTimerModuleInternal.boIsLocked = true;

                                    // Perform indication
                                    LockingIndication(enLockingState);
                                }

                                //--------------
                                // If the system
                                // stays unlocked
                                //--------------
                                else
                                {
                                    // Save it permanently
                                    m_clTimerModuleInternal.boIsLocked = false;
                                }
                            }
                            // Both accepted states end here after setting the flag, so the module
                            // flag always matches the last accepted value.
                            break;
                        default:
                            // An unknown state is wrapped below and reported through
                            // OnLockModuleTrigger's catch, and the module keeps its previous lock
                            // state.
                            throw new TimerHandlerException("Invalid locking state: " + enLockingState);
                    }
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "Locking module generally failed.";
                // This exception reaches OnLockModuleTrigger, which is the only caller in this
                // class and reports it through the event.
                throw new TimerHandlerException(strException, clException);
            }
        }


        /// <summary>
        /// Routine for locking the channel
        /// </summary>
        private void LockChannel(TimerModuleInternal.Channel clChannelInternal, byte[] abObjectValue)
        {
            // This method applies a one-byte lock value to one channel. The lock object is shared
            // by all channels, so lock changes for different channels are serialized too, and a
            // transition may write to the bus.
            try
            {
                //------------------------
                // Need exclusive access
                //------------------------
                lock (m_clLockChannelLock)
                {
                    //------------------------
                    // Check parameter 
                    // locking state
                    //------------------------
                    Locking.LockingState enLockingState = (Locking.LockingState)abObjectValue[0];
                    // As for the module, only Released and Locked are accepted; any other byte
                    // throws below and leaves the channel flag unchanged.
                    switch (enLockingState)
                    {
                        //--------------
                        // Inactive
                        // or
                        // Active
                        //--------------
                        case Locking.LockingState.Released:
                        // The transition table is the same as in LockModule, but no indication is
                        // raised. A change to unlocked resends the channel's current values when
                        // boSendOnUnlock is set. A change to locked applies the channel lock
                        // behavior for switch channels. Repeating the current state does nothing.
                        case Locking.LockingState.Locked:

                            //--------------
                            // If channel 
                            // is locked
                            //--------------
                            if (clChannelInternal.boIsLocked)
                            {
                                //--------------
                                // If the channel
                                // becomes locked
                                //--------------
                                if (enLockingState == Locking.LockingState.Locked)
                                {
                                    // Save it permanently
                                    clChannelInternal.boIsLocked = true;
                                }

                                //--------------
                                // If the channel
                                // becomes unlocked
                                //--------------
                                else
                                {
                                    // Save it permanently
                                    clChannelInternal.boIsLocked = false;

                                    //------------------------
                                    // Send something on
                                    // unlock
                                    //------------------------
                                    if (clChannelInternal.clChannel.boSendOnUnlock)
                                    {
                                        // Perform send on unlock switch action
                                        PerformSendOnUnlockSwitchAction(clChannelInternal);
                                    }
                                }
                            }

                            //--------------
                            // If channel 
                            // is unlocked
                            //--------------
                            else
                            {
                                //--------------
                                // If the channel
                                // becomes locked
                                //--------------
                                if (enLockingState == Locking.LockingState.Locked)
                                {
                                    // Save it permanently
                                    clChannelInternal.boIsLocked = true;

                                    // Check channel function type
                                    switch (clChannelInternal.clChannel.enTimeChannelFunction)
                                    {
                                        //------------------------
                                        // On / off
                                        //------------------------
                                        case TimeChannelFunc.Switch:
                                            //------------------------
                                            // Perform lock behavior
                                            //------------------------
                                            switch (clChannelInternal.clChannel.enChannelLockBehavior)
                                            {
                                                //------------------------
                                                // No action
                                                //------------------------
                                                case LockBehavior.KeepStateAndLock:
                                                    // With this behavior the external object keeps
                                                    // whatever value it has; only the flag changes.
                                                    break;

                                                //------------------------
                                                // On
                                                //------------------------
                                                case LockBehavior.OnDownThenLock:
                                                    // Generate channel value
                                                    byte[] abValueLockOn = new byte[1];
                                                    // Locking with this behavior forces the switch
                                                    // object to 1 before further scheduled switch times
                                                    // are held back, unless the external object is
                                                    // 0xFFFF.
                                                    abValueLockOn[0] = 1;

                                                    // Perform switch action
                                                    if (clChannelInternal.clChannel.wObjectReferenceExternal != 0xFFFF)
                                                    {
                                                        //------------------------
                                                        // Perform switch action
                                                        //------------------------
                                                        m_clBcuInterface.WriteObjectValue((byte)clChannelInternal.clChannel.wObjectReferenceExternal,
                                                            abValueLockOn);
                                                    }
                                                    // The flag was already set before the behavior ran,
                                                    // so a failing write still leaves the channel
                                                    // locked.
                                                    break;

                                                //------------------------
                                                // Off
                                                //------------------------
                                                case LockBehavior.OffUpThenLock:
                                                    // Generate channel value
                                                    byte[] abValueLockOff = new byte[1];
                                                    // Locking with this behavior forces the switch
                                                    // object to 0 before further scheduled switch times
                                                    // are held back, unless the external object is
                                                    // 0xFFFF.
                                                    abValueLockOff[0] = 0;

                                                    // Perform switch action
                                                    if (clChannelInternal.clChannel.wObjectReferenceExternal != 0xFFFF)
                                                    {
                                                        //------------------------
                                                        // Perform switch action
                                                        //------------------------
                                                        m_clBcuInterface.WriteObjectValue((byte)clChannelInternal.clChannel.wObjectReferenceExternal,
                                                            abValueLockOff);
                                                    }
                                                    // As with the forced on value, the object number is
                                                    // passed as the low byte of
                                                    // wObjectReferenceExternal.
                                                    break;

                                                //------------------------
                                                // Invalid
                                                //------------------------
                                                default:
                                                    // Create exception string
                                                    throw new TimerHandlerException("Invalid locking behavior: " + clChannelInternal.clChannel.enChannelLockBehavior);
                                            }
                                            // Only switch channels have a lock behavior. Locking a
                                            // value, scene or thermostat channel sets the flag and
                                            // writes nothing, since this switch has no other case
                                            // and no default.
                                            break;
                                    }
                                }

                                //--------------
                                // If the channel
                                // stays unlocked
                                //--------------
                                else
                                {
                                    // Save it permanently
                                    clChannelInternal.boIsLocked = false;
                                }
                            }
                            // Both accepted states end here, with the channel flag matching the
                            // last accepted value.
                            break;
                        default:
                            // An unknown state is wrapped below and reported by
                            // m_clTableManager_OnObjectUpdated; the channel keeps its previous
                            // lock state.
                            throw new TimerHandlerException("Invalid locking state: " + enLockingState);
                    }
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "Locking channel failed.";
                // Failures from PerformSendOnUnlockSwitchAction also land here, after the channel
                // flag has already been cleared.
                throw new TimerHandlerException(strException, clException);
            }
        }
        #endregion


        #region Local methods (Process routines)

        /// <summary>
        /// Method for processing an event generated
        /// within the scheduler
        /// </summary>
        private void Process(Scheduler.TimerEvent clTimerEvent)
        {
            // Process is called from m_clScheduler_OnProcessIndication for each due switch time.
            // m_clProcessLock keeps two events from running their checks and writes at the same
            // time.
            try
            {
                //------------------------
                // Need exclusive access
                //------------------------
                lock (m_clProcessLock)
                {
                    //------------------------
                    // Check presence 
                    // simulation object
                    //------------------------
                    if (clTimerEvent.clChannel.GetType() == typeof(TimerModuleInternal.Channel))
                    {
                        //------------------------
                        // Check if channel 
                        // is unlocked
                        //------------------------
                        var clChannel = (TimerModuleInternal.Channel)clTimerEvent.clChannel;
                        // A switch action needs both the module and the channel to be unlocked.
                        // For example, an unlocked module with a locked channel only logs the
                        // event and, when boSendOnUnlock is set, sets the value for a later
                        // resend.
                        if ((m_clTimerModuleInternal.boIsLocked == false) && (clChannel.boIsLocked == false))
                        {
                            //------------------------
                            // Logging
                            //------------------------
                            m_clLogFile.WriteLine(ToString() + ".Process(); " + clChannel.clChannel.strCaption + "; " +
                                clTimerEvent.clSwitchTime.strCaption + "; " + 
                                clTimerEvent.clSwitchTime.stSwitchTime.TimeOfDay, LogCategory.Info);

                            // Perform switch action
                            PerformSwitchAction(clTimerEvent);
                        }

                        //------------------------
                        // Channel locked
                        //------------------------
                        else
                        {
                            //------------------------
                            // Logging
                            //------------------------
                            m_clLogFile.WriteLine(ToString() + ".Process(); " + clChannel.clChannel.strCaption + "; " +
                                clTimerEvent.clSwitchTime.strCaption + "; " +
                                clTimerEvent.clSwitchTime.stSwitchTime.TimeOfDay +
                                "; no switch action (locked)", LogCategory.Info);

                            //------------------------
                            // Send something on 
                            // unlock
                            //------------------------
                            if (clChannel.clChannel.boSendOnUnlock)
                            {
                                // Keep in mind switch action
                                KeepInMindSwitchAction(clTimerEvent);
                            }
                        }
                    }
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "Processing failed.";
                // The wrapped exception goes back to m_clScheduler_OnProcessIndication, which
                // reports it through OnExceptionOccured.
                throw new TimerHandlerException(strException, clException);
            }
        }


        /// <summary>
        /// Method for performing a switching behavior
        /// </summary>
        private void PerformSwitchAction(Scheduler.TimerEvent clTimerEvent)
        {
            // This method builds the value for the channel function from the switch time's abValue
            // and writes it with WriteObjectValue. An external object of 0xFFFF skips the write,
            // and object numbers are passed as their low byte.
            try
            {
                //------------------------
                // Check presence 
                // simulation channel
                //------------------------
                if (clTimerEvent.clChannel.GetType() == typeof(TimerModuleInternal.Channel))
                {
                    // The cast is safe after the exact type check above; the channel's
                    // configuration decides the function, value type and target object.
                    var clChannel = (TimerModuleInternal.Channel)clTimerEvent.clChannel;
                    switch (clChannel.clChannel.enTimeChannelFunction)
                    {
                        //------------------------
                        // On / off
                        //------------------------
                        case TimeChannelFunc.Switch:
                            // Generate channel value
                            byte[] abValueOnOff = new byte[1];
                            // Only bit 0 of the first byte is sent. For example, 0x03 becomes 1
                            // and 0x02 becomes 0.
                            abValueOnOff[0] = (byte)(clTimerEvent.clSwitchTime.abValue[0] & 0x01);

                            //------------------------
                            // Perform switch action
                            //------------------------
                            if (clChannel.clChannel.wObjectReferenceExternal != 0xFFFF)
                            {
                                //------------------------
                                // Perform switch action
                                //------------------------
                                m_clBcuInterface.WriteObjectValue((byte)clChannel.clChannel.wObjectReferenceExternal,
                                    abValueOnOff);
                            }
                            break;

                        //------------------------
                        // Value
                        //------------------------
                        case TimeChannelFunc.Value:
                            // Generate channel value
                            byte[] abValueValue = null;
                            // The value type fixes the byte count: one byte for the eight-bit
                            // types, two for the two-octet types and four for the four-octet
                            // types. Any other type throws before anything is written.
                            switch (clChannel.clChannel.enValueType)
                            {
                                case DataPointTypeValueView.EightBitSignedValue:
                                case DataPointTypeValueView.EightBitPercentAngle:
                                case DataPointTypeValueView.EightBitUnsignedValue:
                                    abValueValue = new byte[1];
                                    break;
                                case DataPointTypeValueView.TwoOctetSignedValue:
                                case DataPointTypeValueView.TwoOctetFloatValue:
                                case DataPointTypeValueView.TwoOctetUnsignedValue:
                                    abValueValue = new byte[2];
                                    break;
                                case DataPointTypeValueView.FourOctetFloatValue:
                                case DataPointTypeValueView.FourOctetSignedValue:
                                case DataPointTypeValueView.FourOctetUnsignedValue:
                                    abValueValue = new byte[4];
                                    break;
                                default:
                                    throw new TimerHandlerException("Not supported value type: " + clChannel.clChannel.enValueType);
                            }
                            // The first bytes of abValue are copied in their stored order. A
                            // four-octet channel with abValue {0x12, 0x34, 0x56, 0x78, 0x00} sends
                            // {0x12, 0x34, 0x56, 0x78}, while an abValue shorter than the count
                            // makes Array.Copy throw.
                            Array.Copy(clTimerEvent.clSwitchTime.abValue, abValueValue, abValueValue.Length);

                            //------------------------
                            // Perform switch action
                            //------------------------
                            if (clChannel.clChannel.wObjectReferenceExternal != 0xFFFF)
                            {
                                //------------------------
                                // Perform switch action
                                //------------------------
                                m_clBcuInterface.WriteObjectValue((byte)clChannel.clChannel.wObjectReferenceExternal,
                                    abValueValue);
                            }
                            // Value channels are sent without masking; the byte count alone
                            // decides how much of abValue reaches the bus.
                            break;

                        //------------------------
                        // Scenes
                        //------------------------
                        case TimeChannelFunc.Scene:
                            // Scene handling depends on the global setting found by Init. If Init
                            // has not run, m_clGeneralSettings is null, so this access throws and
                            // the failure is wrapped below.
                            switch (m_clGeneralSettings.enScenePhilosophy)
                            {
                                //------------------------
                                // New scene concept
                                //------------------------
                                case ScenePhilosophy.NewConcept:

                                    //------------------------
                                    // Generate channel value
                                    //------------------------
                                    byte[] abValueScenesOnOff = new byte[1];
                                    // Only the low six bits of the first byte are sent. For
                                    // example, 0x85 becomes 0x05, and 0x3F, the largest value,
                                    // passes through unchanged.
                                    abValueScenesOnOff[0] = (byte)(clTimerEvent.clSwitchTime.abValue[0] & 0x3F);

                                    //------------------------
                                    // Perform switch action
                                    //------------------------
                                    if (clChannel.clChannel.wObjectReferenceExternal != 0xFFFF)
                                    {
                                        //------------------------
                                        // Perform switch action
                                        //------------------------
                                        m_clBcuInterface.WriteObjectValue((byte)clChannel.clChannel.wObjectReferenceExternal,
                                            abValueScenesOnOff);
                                    }
                                    // New concept scenes follow the same 0xFFFF rule as the other
                                    // functions: without an external object nothing is written.
                                    break;

                                //------------------------
                                // Old scene concept
                                // (state machine)
                                //------------------------
                                case ScenePhilosophy.OldConcept:

                                    //------------------------
                                    // Get related instance
                                    //------------------------
                                    if (m_clTimerModuleInternal.clTimerModule.clStateMachineInstancesByExternalObjects.TryGetValue(clChannel.clChannel.wObjectReferenceExternal,
                                        out var wInstance) == false)
                                    {
                                        // The lookup uses the full external object number as key.
                                        // Without a configured instance the scene cannot be
                                        // triggered, and the error travels up through Process to
                                        // the event.
                                        throw new TimerHandlerException("State machine instance number not found for old scene concept.");
                                    }

                                    //------------------------
                                    // Save state machine event
                                    //------------------------
                                    var clStateMachineEvent = new StateMachineEventInteractionUnit();
                                    // The instance number is passed as its low byte.
                                    clStateMachineEvent.bInstance = (byte)wInstance;
                                    clStateMachineEvent.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.MinValue;
                                    // MinValue is added before Timer for the same instance, and
                                    // they are added in that order. Old concept scenes write
                                    // nothing to the bus from here; the state machine acts on
                                    // these events.
                                    m_clStateMachine.AddEvent(clStateMachineEvent);

                                    //------------------------
                                    // Save state machine event
                                    //------------------------
                                    var clStateMachineEvent2 = new StateMachineEventInteractionUnit();
                                    clStateMachineEvent2.bInstance = (byte)wInstance;
                                    clStateMachineEvent2.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.Timer;
                                    // This second event completes the pair for the instance;
                                    // PerformSendOnUnlockSwitchAction adds the same pair when such
                                    // a channel is unlocked.
                                    m_clStateMachine.AddEvent(clStateMachineEvent2);
                                    break;

                                //------------------------
                                // Invalid
                                //------------------------
                                default:
                                    // Any other scene philosophy throws, so a new philosophy needs
                                    // a case here, in KeepInMindSwitchAction and in
                                    // PerformSendOnUnlockSwitchAction.
                                    throw new TimerHandlerException("Not supported scene philosophy: " + m_clGeneralSettings.enScenePhilosophy);
                            }
                            break;

                        //------------------------
                        // Thermostat
                        //------------------------
                        case TimeChannelFunc.Thermostat:
                            // Thermostat channels either send one HVAC mode byte (Konnex) or set
                            // four separate objects to 0 or 1 (SingleObjects), depending on the
                            // channel's configuration.
                            switch (clChannel.clChannel.enThermostatInputObjects)
                            {
                                //------------------------
                                // Single object
                                //------------------------
                                case ThermostatInputObjects.Konnex:

                                    //------------------------
                                    // Generate channel value
                                    //------------------------
                                    byte[] abValueThermostat = new byte[1];
                                    // The first byte of abValue is read as a SetPointMode and
                                    // mapped to the DPT 20 constants. Here the mode is checked
                                    // before the 0xFFFF test, so an unknown mode throws even when
                                    // no object is configured.
                                    switch ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0])
                                    {
                                        //------------------------
                                        // Comfort
                                        //------------------------
                                        case SetPointMode.Comfort:
                                            abValueThermostat[0] = cbDPT20HvacModePresent;
                                            break;
                                        //------------------------
                                        // Standby
                                        //------------------------
                                        case SetPointMode.StandBy:
                                            abValueThermostat[0] = cbDPT20HvacModeAbsent;
                                            break;
                                        //------------------------
                                        // Economy
                                        //------------------------
                                        case SetPointMode.Night:
                                            abValueThermostat[0] = cbDPT20HvacModeNight;
                                            break;
                                        //------------------------
                                        // Day
                                        //------------------------
                                        case SetPointMode.BuildingProtection:
                                            abValueThermostat[0] = cbDPT20HvacModeFrostHeatProtection;
                                            break;
                                        //------------------------
                                        // Off
                                        //------------------------
                                        case SetPointMode.Off:
                                            abValueThermostat[0] = cbDPT20HvacModeOff;
                                            break;
                                        //------------------------
                                        // Invalid
                                        //------------------------
                                        default:
                                            // An unmapped mode throws, so nothing is written for
                                            // it.
                                            throw new TimerHandlerException("Not supported thermostat mode: " + (SetPointMode)clTimerEvent.clSwitchTime.abValue[0]);
                                    }

                                    //------------------------
                                    // Perform switch action
                                    //------------------------
                                    if (clChannel.clChannel.wObjectReferenceExternal != 0xFFFF)
                                    {
                                        //------------------------
                                        // Perform switch action
                                        //------------------------
                                        m_clBcuInterface.WriteObjectValue((byte)clChannel.clChannel.wObjectReferenceExternal,
                                            abValueThermostat);
                                    }
                                    // The mapped byte is written to the single external object; no
                                    // offsets are used in Konnex mode.
                                    break;

                                //------------------------
                                // Single objects
                                //------------------------
                                case ThermostatInputObjects.SingleObjects:

                                    //------------------------
                                    // Perform switch action
                                    //------------------------
                                    if (clChannel.clChannel.wObjectReferenceExternal != 0xFFFF)
                                    {
                                        //------------------------
                                        // Generate channel value
                                        //------------------------
                                        switch ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0])
                                        {
                                            // Standby
                                            case SetPointMode.StandBy:
                                                //------------------------
                                                // HVAC mode 2
                                                //------------------------
                                                byte bInstanceHvacModeCO2 = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                // StandBy clears all four objects in the order off,
                                                // frost/heat protection, present, night. With a base
                                                // object of 40, that writes 0 to objects 43, 42, 40
                                                // and 41.
                                                byte[] abValueHvacModeCO2 = new byte[1];
                                                abValueHvacModeCO2[0] = 0;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModeCO2, abValueHvacModeCO2);

                                                //------------------------
                                                // HVAC mode 1
                                                //------------------------
                                                byte bInstanceHvacModeFrostHeatProtection = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                byte[] abValueHvacModeFrostHeatProtection = new byte[1];
                                                abValueHvacModeFrostHeatProtection[0] = 0;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModeFrostHeatProtection,
                                                    abValueHvacModeFrostHeatProtection);

                                                //------------------------
                                                // HVAC mode 0
                                                //------------------------
                                                byte bInstanceHvacModePresent = (byte)clChannel.clChannel.wObjectReferenceExternal;
                                                byte[] abValueHvacModePresent = new byte[1];
                                                abValueHvacModePresent[0] = 0;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModePresent, abValueHvacModePresent);

                                                //------------------------
                                                // HVAC mode 0
                                                //------------------------
                                                byte bInstanceHvacModeNight = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight);
                                                byte[] abValueHvacModeNight = new byte[1];
                                                abValueHvacModeNight[0] = 0;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModeNight, abValueHvacModeNight);
                                                // After StandBy, all four objects of the channel
                                                // read 0.
                                                break;

                                            // Comfort
                                            case SetPointMode.Comfort:
                                                //------------------------
                                                // HVAC mode 2
                                                //------------------------
                                                byte bInstanceHvacModeCO2comfort = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                // Comfort clears off and frost/heat protection and
                                                // sets present to 1. The night object is not written
                                                // and keeps its previous value. With base 40 that is
                                                // 43=0, 42=0, 40=1.
                                                byte[] abValueHvacModeCO2comfort = new byte[1];
                                                abValueHvacModeCO2comfort[0] = 0;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModeCO2comfort, abValueHvacModeCO2comfort);

                                                //------------------------
                                                // HVAC mode 1
                                                //------------------------
                                                byte bInstanceHvacModeFrostHeatProtectionComfort = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                byte[] abValueHvacModeFrostHeatProtectionComfort = new byte[1];
                                                abValueHvacModeFrostHeatProtectionComfort[0] = 0;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModeFrostHeatProtectionComfort,
                                                    abValueHvacModeFrostHeatProtectionComfort);

                                                //------------------------
                                                // HVAC mode 0
                                                //------------------------
                                                byte bInstanceHvacModePresentComfort = (byte)clChannel.clChannel.wObjectReferenceExternal;
                                                byte[] abValueHvacModePresentComfort = new byte[1];
                                                abValueHvacModePresentComfort[0] = 1;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModePresentComfort, abValueHvacModePresentComfort);
                                                break;

                                            // Economy
                                            case SetPointMode.Night:
                                                //------------------------
                                                // HVAC mode 2
                                                //------------------------
                                                byte bInstanceHvacModeCO2economy = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                // Night clears off, frost/heat protection and
                                                // present, then sets the night object to 1. With
                                                // base 40 that is 43=0, 42=0, 40=0, 41=1.
                                                byte[] abValueHvacModeCO2economy = new byte[1];
                                                abValueHvacModeCO2economy[0] = 0;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModeCO2economy, abValueHvacModeCO2economy);

                                                //------------------------
                                                // HVAC mode 1
                                                //------------------------
                                                byte bInstanceHvacModeFrostHeatProtectionEconomy = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                byte[] abValueHvacModeFrostHeatProtectionEconomy = new byte[1];
                                                abValueHvacModeFrostHeatProtectionEconomy[0] = 0;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModeFrostHeatProtectionEconomy,
                                                    abValueHvacModeFrostHeatProtectionEconomy);

                                                //------------------------
                                                // HVAC mode 0
                                                //------------------------
                                                byte bInstanceHvacModePresentEconomy = (byte)clChannel.clChannel.wObjectReferenceExternal;
                                                byte[] abValueHvacModePresentEconomy = new byte[1];
                                                abValueHvacModePresentEconomy[0] = 0;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModePresentEconomy, abValueHvacModePresentEconomy);

                                                //------------------------
                                                // HVAC mode 0
                                                //------------------------
                                                byte bInstanceHvacModeNightEconomy = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight);
                                                byte[] abValueHvacModeNightEconomy = new byte[1];
                                                abValueHvacModeNightEconomy[0] = 1;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModeNightEconomy, abValueHvacModeNightEconomy);
                                                break;

                                            // Day 
                                            case SetPointMode.BuildingProtection:
                                                //------------------------
                                                // HVAC mode 2
                                                //------------------------
                                                byte bInstanceHvacModeCO2day = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                // BuildingProtection clears off and sets frost/heat
                                                // protection to 1; present and night are not
                                                // written. With base 40 that is 43=0 and 42=1.
                                                byte[] abValueHvacModeCO2day = new byte[1];
                                                abValueHvacModeCO2day[0] = 0;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModeCO2day, abValueHvacModeCO2day);

                                                //------------------------
                                                // HVAC mode 1
                                                //------------------------
                                                byte bInstanceHvacModeFrostHeatProtectionDay = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                byte[] abValueHvacModeFrostHeatProtectionDay = new byte[1];
                                                abValueHvacModeFrostHeatProtectionDay[0] = 1;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModeFrostHeatProtectionDay,
                                                    abValueHvacModeFrostHeatProtectionDay);
                                                break;

                                            // Off
                                            case SetPointMode.Off:
                                                //------------------------
                                                // HVAC mode 2
                                                //------------------------
                                                byte bInstanceHvacModeCO2off = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                byte[] abValueHvacModeCO2off = new byte[1];
                                                // Off sets only the off object to 1, which is object
                                                // 43 with base 40; the other three objects are left
                                                // as they are.
                                                abValueHvacModeCO2off[0] = 1;
                                                m_clBcuInterface.WriteObjectValue(bInstanceHvacModeCO2off, abValueHvacModeCO2off);
                                                break;

                                            // Invalid
                                            default:
                                                // This switch sits inside the 0xFFFF test, so in
                                                // SingleObjects mode an unknown mode is only
                                                // reported when an external object is configured.
                                                throw new TimerHandlerException("Not supported thermostat mode: " + (SetPointMode)clTimerEvent.clSwitchTime.abValue[0]);
                                        }
                                    }
                                    break;

                                //------------------------
                                // Invalid
                                //------------------------
                                default:
                                    // Any other input object mode throws, so a new mode needs a
                                    // case here and in the two sibling methods.
                                    throw new TimerHandlerException("Not supported thermostat communication object mode: " + clChannel.clChannel.enThermostatInputObjects);
                            }
                            break;

                        //------------------------
                        // Invalid
                        //------------------------
                        default:
                            // Create exception string
                            throw new TimerHandlerException("Not supported channel function: " + clChannel.clChannel.enTimeChannelFunction);
                    }
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "Performing switch action failed.";
                // The chain from this method reaches Process, which wraps it once more before it
                // is reported.
                throw new TimerHandlerException(strException, clException);
            }
        }


        /// <summary>
        /// Method for keeping in mind a switching behavior
        /// </summary>
        private void KeepInMindSwitchAction(Scheduler.TimerEvent clTimerEvent)
        {
            // This method mirrors PerformSwitchAction for a locked channel with boSendOnUnlock
            // set. It uses the same sizes, masks and mode tables, but each value goes to
            // SetObjectValue instead of WriteObjectValue. On unlock,
            // PerformSendOnUnlockSwitchAction reads the objects with abGetObjectValue and writes
            // what it reads, so a change to the value rules of one method belongs in the other as
            // well.
            try
            {
                //------------------------
                // Check presence 
                // simulation channel
                //------------------------
                if (clTimerEvent.clChannel.GetType() == typeof(TimerModuleInternal.Channel))
                {
                    // The cast follows the same exact type check as in PerformSwitchAction.
                    var clChannel = (TimerModuleInternal.Channel)clTimerEvent.clChannel;
                    switch (clChannel.clChannel.enTimeChannelFunction)
                    {
                        //------------------------
                        // On / off
                        //------------------------
                        case TimeChannelFunc.Switch:
                            // Generate channel value
                            byte[] abValueOnOff = new byte[1];
                            // The mask is the same as in PerformSwitchAction: 0x03 gives 1 and
                            // 0x02 gives 0.
                            abValueOnOff[0] = (byte)(clTimerEvent.clSwitchTime.abValue[0] & 0x01);

                            //------------------------
                            // Perform switch action
                            //------------------------
                            if (clChannel.clChannel.wObjectReferenceExternal != 0xFFFF)
                            {
                                //------------------------
                                // Perform switch action
                                //------------------------
                                m_clBcuInterface.SetObjectValue((byte)clChannel.clChannel.wObjectReferenceExternal,
                                    abValueOnOff);
                            }
                            break;

                        //------------------------
                        // Value
                        //------------------------
                        case TimeChannelFunc.Value:
                            // Generate channel value
                            byte[] abValueValue = null;
                            // The byte counts are the same as in PerformSwitchAction; an unknown
                            // type throws and nothing is set.
                            switch (clChannel.clChannel.enValueType)
                            {
                                case DataPointTypeValueView.EightBitSignedValue:
                                case DataPointTypeValueView.EightBitPercentAngle:
                                case DataPointTypeValueView.EightBitUnsignedValue:
                                    abValueValue = new byte[1];
                                    break;
                                case DataPointTypeValueView.TwoOctetSignedValue:
                                case DataPointTypeValueView.TwoOctetFloatValue:
                                case DataPointTypeValueView.TwoOctetUnsignedValue:
                                    abValueValue = new byte[2];
                                    break;
                                case DataPointTypeValueView.FourOctetFloatValue:
                                case DataPointTypeValueView.FourOctetSignedValue:
                                case DataPointTypeValueView.FourOctetUnsignedValue:
                                    abValueValue = new byte[4];
                                    break;
                                default:
                                    throw new TimerHandlerException("Not supported value type: " + clChannel.clChannel.enValueType);
                            }
                            // As before, an abValue shorter than the byte count makes Array.Copy
                            // throw.
                            Array.Copy(clTimerEvent.clSwitchTime.abValue, abValueValue, abValueValue.Length);

                            //------------------------
                            // Perform switch action
                            //------------------------
                            if (clChannel.clChannel.wObjectReferenceExternal != 0xFFFF)
                            {
                                //------------------------
                                // Perform switch action
                                //------------------------
                                m_clBcuInterface.SetObjectValue((byte)clChannel.clChannel.wObjectReferenceExternal,
                                    abValueValue);
                            }
                            break;

                        //------------------------
                        // Scenes
                        //------------------------
                        case TimeChannelFunc.Scene:
                            // For the old concept nothing is set while locked. On unlock,
                            // PerformSendOnUnlockSwitchAction adds the MinValue and Timer events
                            // again instead.
                            switch (m_clGeneralSettings.enScenePhilosophy)
                            {
                                //------------------------
                                // Old scene concept
                                // (state machine)
                                //------------------------
                                case ScenePhilosophy.OldConcept:
                                    //------------------------
                                    // Nothing to do
                                    //------------------------
                                    break;

                                //------------------------
                                // New scene concept
                                //------------------------
                                case ScenePhilosophy.NewConcept:
                                    //------------------------
                                    // Generate channel value
                                    //------------------------
                                    byte[] abValueScenesOnOff = new byte[1];
                                    // The same six-bit mask as for a direct write: 0x85 gives
                                    // 0x05.
                                    abValueScenesOnOff[0] = (byte)(clTimerEvent.clSwitchTime.abValue[0] & 0x3F);

                                    //------------------------
                                    // Perform switch action
                                    //------------------------
                                    if (clChannel.clChannel.wObjectReferenceExternal != 0xFFFF)
                                    {
                                        //------------------------
                                        // Perform switch action
                                        //------------------------
                                        m_clBcuInterface.SetObjectValue((byte)clChannel.clChannel.wObjectReferenceExternal,
                                            abValueScenesOnOff);
                                    }
                                    break;

                                //------------------------
                                // Invalid
                                //------------------------
                                default:
                                    // Any other philosophy throws here, matching
                                    // PerformSwitchAction.
                                    throw new TimerHandlerException("Not supported scene philosophy: " + m_clGeneralSettings.enScenePhilosophy);
                            }
                            break;

                        //------------------------
                        // Thermostat
                        //------------------------
                        case TimeChannelFunc.Thermostat:
                            switch (clChannel.clChannel.enThermostatInputObjects)
                            {
                                //------------------------
                                // Single object
                                //------------------------
                                case ThermostatInputObjects.Konnex:

                                    //------------------------
                                    // Generate channel value
                                    //------------------------
                                    byte[] abValueThermostat = new byte[1];
                                    // The same mapping as the Konnex case in PerformSwitchAction,
                                    // checked before the 0xFFFF test.
                                    switch ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0])
                                    {
                                        //------------------------
                                        // Comfort
                                        //------------------------
                                        case SetPointMode.Comfort:
                                            abValueThermostat[0] = cbDPT20HvacModePresent;
                                            break;
                                        //------------------------
                                        // Standby
                                        //------------------------
                                        case SetPointMode.StandBy:
                                            abValueThermostat[0] = cbDPT20HvacModeAbsent;
                                            break;
                                        //------------------------
                                        // Economy
                                        //------------------------
                                        case SetPointMode.Night:
                                            abValueThermostat[0] = cbDPT20HvacModeNight;
                                            break;
                                        //------------------------
                                        // Day
                                        //------------------------
                                        case SetPointMode.BuildingProtection:
                                            abValueThermostat[0] = cbDPT20HvacModeFrostHeatProtection;
                                            break;
                                        //------------------------
                                        // Off
                                        //------------------------
                                        case SetPointMode.Off:
                                            abValueThermostat[0] = cbDPT20HvacModeOff;
                                            break;
                                        //------------------------
                                        // Invalid
                                        //------------------------
                                        default:
                                            throw new TimerHandlerException("Not supported thermostat mode: " + (SetPointMode)clTimerEvent.clSwitchTime.abValue[0]);
                                    }

                                    //------------------------
                                    // Perform switch action
                                    //------------------------
                                    if (clChannel.clChannel.wObjectReferenceExternal != 0xFFFF)
                                    {
                                        //------------------------
                                        // Perform switch action
                                        //------------------------
                                        m_clBcuInterface.SetObjectValue((byte)clChannel.clChannel.wObjectReferenceExternal,
                                            abValueThermostat);
                                    }
                                    // Only the single mapped byte is set; offsets are used only in
                                    // SingleObjects mode.
                                    break;

                                //------------------------
                                // Single objects
                                //------------------------
                                case ThermostatInputObjects.SingleObjects:

                                    //------------------------
                                    // Perform switch action
                                    //------------------------
                                    if (clChannel.clChannel.wObjectReferenceExternal != 0xFFFF)
                                    {
                                        //------------------------
                                        // Generate channel value
                                        //------------------------
                                        switch ((SetPointMode)clTimerEvent.clSwitchTime.abValue[0])
                                        {
                                            // Standby
                                            case SetPointMode.StandBy:
                                                //------------------------
                                                // HVAC mode 2
                                                //------------------------
                                                byte bInstanceHvacModeCO2 = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                // The StandBy table matches PerformSwitchAction: all
                                                // four objects are set to 0, starting with the off
                                                // object.
                                                byte[] abValueHvacModeCO2 = new byte[1];
                                                abValueHvacModeCO2[0] = 0;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModeCO2, abValueHvacModeCO2);

                                                //------------------------
                                                // HVAC mode 1
                                                //------------------------
                                                byte bInstanceHvacModeFrostHeatProtection = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                byte[] abValueHvacModeFrostHeatProtection = new byte[1];
                                                abValueHvacModeFrostHeatProtection[0] = 0;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModeFrostHeatProtection,
                                                    abValueHvacModeFrostHeatProtection);

                                                //------------------------
                                                // HVAC mode 0
                                                //------------------------
                                                byte bInstanceHvacModePresent = (byte)clChannel.clChannel.wObjectReferenceExternal;
                                                byte[] abValueHvacModePresent = new byte[1];
                                                abValueHvacModePresent[0] = 0;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModePresent, abValueHvacModePresent);

                                                //------------------------
                                                // HVAC mode 0
                                                //------------------------
                                                byte bInstanceHvacModeNight = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight);
                                                byte[] abValueHvacModeNight = new byte[1];
                                                abValueHvacModeNight[0] = 0;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModeNight, abValueHvacModeNight);
                                                break;

                                            // Comfort
                                            case SetPointMode.Comfort:
                                                //------------------------
                                                // HVAC mode 2
                                                //------------------------
                                                byte bInstanceHvacModeCO2comfort = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                // The Comfort table matches PerformSwitchAction: off
                                                // and frost/heat protection 0, present 1, night
                                                // untouched.
                                                byte[] abValueHvacModeCO2comfort = new byte[1];
                                                abValueHvacModeCO2comfort[0] = 0;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModeCO2comfort, abValueHvacModeCO2comfort);

                                                //------------------------
                                                // HVAC mode 1
                                                //------------------------
                                                byte bInstanceHvacModeFrostHeatProtectionComfort = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                byte[] abValueHvacModeFrostHeatProtectionComfort = new byte[1];
                                                abValueHvacModeFrostHeatProtectionComfort[0] = 0;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModeFrostHeatProtectionComfort,
                                                    abValueHvacModeFrostHeatProtectionComfort);

                                                //------------------------
                                                // HVAC mode 0
                                                //------------------------
                                                byte bInstanceHvacModePresentComfort = (byte)clChannel.clChannel.wObjectReferenceExternal;
                                                byte[] abValueHvacModePresentComfort = new byte[1];
                                                abValueHvacModePresentComfort[0] = 1;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModePresentComfort, abValueHvacModePresentComfort);
                                                break;

                                            // Economy
                                            case SetPointMode.Night:
                                                //------------------------
                                                // HVAC mode 2
                                                //------------------------
                                                byte bInstanceHvacModeCO2economy = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                // The Night table matches PerformSwitchAction: off,
                                                // frost/heat protection and present 0, night 1.
                                                byte[] abValueHvacModeCO2economy = new byte[1];
                                                abValueHvacModeCO2economy[0] = 0;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModeCO2economy, abValueHvacModeCO2economy);

                                                //------------------------
                                                // HVAC mode 1
                                                //------------------------
                                                byte bInstanceHvacModeFrostHeatProtectionEconomy = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                byte[] abValueHvacModeFrostHeatProtectionEconomy = new byte[1];
                                                abValueHvacModeFrostHeatProtectionEconomy[0] = 0;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModeFrostHeatProtectionEconomy,
                                                    abValueHvacModeFrostHeatProtectionEconomy);

                                                //------------------------
                                                // HVAC mode 0
                                                //------------------------
                                                byte bInstanceHvacModePresentEconomy = (byte)clChannel.clChannel.wObjectReferenceExternal;
                                                byte[] abValueHvacModePresentEconomy = new byte[1];
                                                abValueHvacModePresentEconomy[0] = 0;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModePresentEconomy, abValueHvacModePresentEconomy);

                                                //------------------------
                                                // HVAC mode 0
                                                //------------------------
                                                byte bInstanceHvacModeNightEconomy = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight);
                                                byte[] abValueHvacModeNightEconomy = new byte[1];
                                                abValueHvacModeNightEconomy[0] = 1;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModeNightEconomy, abValueHvacModeNightEconomy);
                                                break;

                                            // Day 
                                            case SetPointMode.BuildingProtection:
                                                //------------------------
                                                // HVAC mode 2
                                                //------------------------
                                                byte bInstanceHvacModeCO2day = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                // The BuildingProtection table matches
                                                // PerformSwitchAction: off 0, frost/heat protection
                                                // 1, present and night untouched.
                                                byte[] abValueHvacModeCO2day = new byte[1];
                                                abValueHvacModeCO2day[0] = 0;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModeCO2day, abValueHvacModeCO2day);

                                                //------------------------
                                                // HVAC mode 1
                                                //------------------------
                                                byte bInstanceHvacModeFrostHeatProtectionDay = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection);
                                                byte[] abValueHvacModeFrostHeatProtectionDay = new byte[1];
                                                abValueHvacModeFrostHeatProtectionDay[0] = 1;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModeFrostHeatProtectionDay,
                                                    abValueHvacModeFrostHeatProtectionDay);
                                                break;

                                            // Off
                                            case SetPointMode.Off:
                                                //------------------------
                                                // HVAC mode 2
                                                //------------------------
                                                byte bInstanceHvacModeCO2off = (byte)(clChannel.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff);
                                                // The Off table matches PerformSwitchAction: only
                                                // the off object, base plus 3, is set to 1.
                                                byte[] abValueHvacModeCO2off = new byte[1];
                                                abValueHvacModeCO2off[0] = 1;
                                                m_clBcuInterface.SetObjectValue(bInstanceHvacModeCO2off, abValueHvacModeCO2off);
                                                break;

                                            // Invalid
                                            default:
                                                // As in PerformSwitchAction, an unknown mode is only
                                                // detected when an external object is configured.
                                                throw new TimerHandlerException("Not supported thermostat mode: " + (SetPointMode)clTimerEvent.clSwitchTime.abValue[0]);
                                        }
                                    }
                                    break;

                                //------------------------
                                // Invalid
                                //------------------------
                                default:
                                    throw new TimerHandlerException("Not supported thermostat communication object mode: " + clChannel.clChannel.enThermostatInputObjects);
                            }
                            break;

                        //------------------------
                        // Invalid
                        //------------------------
                        default:
                            // Create exception string
                            throw new TimerHandlerException("Not supported channel function: " + clChannel.clChannel.enTimeChannelFunction);
                    }
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "Keeping in mind switch action failed.";
                // The chain reaches Process, which wraps it again; the locked event has then been
                // logged but nothing was set.
                throw new TimerHandlerException(strException, clException);
            }
        }


        /// <summary>
        /// Method for performing a send on unlock switching behavior
        /// </summary>
        private void PerformSendOnUnlockSwitchAction(TimerModuleInternal.Channel clChannelInternal)
        {
            // LockChannel calls this method when a channel with boSendOnUnlock becomes unlocked.
            // It does not rebuild values from a switch time; it reads each external object with
            // abGetObjectValue and writes back what it got, so the current value of each object is
            // written out.
            try
            {
                //------------------------
                // Check channel function 
                // type
                //------------------------
                switch (clChannelInternal.clChannel.enTimeChannelFunction)
                {
                    //------------------------
                    // On / off
                    // or
                    // Value
                    //------------------------
                    case TimeChannelFunc.Switch:
                    // Switch and value channels share one path: the value is written back with
                    // whatever length abGetObjectValue returns, without masking or size checks.
                    case TimeChannelFunc.Value:

                        //------------------------
                        // Perform switch action
                        //------------------------
                        if (clChannelInternal.clChannel.wObjectReferenceExternal != 0xFFFF)
                        {
                            //------------------------
                            // Perform switch action
                            //------------------------
                            byte[] abValue = m_clBcuInterface.abGetObjectValue((byte)clChannelInternal.clChannel.wObjectReferenceExternal);
                            m_clBcuInterface.WriteObjectValue((byte)clChannelInternal.clChannel.wObjectReferenceExternal,
                                abValue);
                        }
                        break;

                    //------------------------
                    // Scenes
                    //------------------------
                    case TimeChannelFunc.Scene:
                        //------------------------
                        // Check scene philosophy
                        //------------------------
                        switch (m_clGeneralSettings.enScenePhilosophy)
                        {
                            //------------------------
                            // New scene concept
                            //------------------------
                            case ScenePhilosophy.NewConcept:
                                //------------------------
                                // Perform switch action
                                //------------------------
                                if (clChannelInternal.clChannel.wObjectReferenceExternal != 0xFFFF)
                                {
                                    //------------------------
                                    // Perform switch action
                                    //------------------------
                                    byte[] abValue = m_clBcuInterface.abGetObjectValue((byte)clChannelInternal.clChannel.wObjectReferenceExternal);
                                    // The value read is written unchanged; the 0x3F mask is not
                                    // applied again on this path.
                                    m_clBcuInterface.WriteObjectValue((byte)clChannelInternal.clChannel.wObjectReferenceExternal,
                                        abValue);
                                }
                                break;

                            //------------------------
                            // Old scene concept
                            // (state machine)
                            //------------------------
                            case ScenePhilosophy.OldConcept:

                                //------------------------
                                // Get related instance
                                //------------------------
                                if (m_clTimerModuleInternal.clTimerModule.clStateMachineInstancesByExternalObjects.TryGetValue(clChannelInternal.clChannel.wObjectReferenceExternal,
                                    out var wInstance) == false)
                                {
                                    // An old concept scene needs a configured state machine
                                    // instance. Without one the resend fails, and LockChannel
                                    // wraps the error after the flag is already cleared.
                                    throw new TimerHandlerException("State machine instance number not found for old scene concept.");
                                }

                                //------------------------
                                // Save state machine event
                                //------------------------
                                var clStateMachineEvent = new StateMachineEventInteractionUnit();
                                clStateMachineEvent.bInstance = (byte)wInstance;
                                clStateMachineEvent.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.MinValue;
                                // The same MinValue and Timer pair as in a switch action is added
                                // here.
                                m_clStateMachine.AddEvent(clStateMachineEvent);

                                //------------------------
                                // Save state machine event
                                //------------------------
                                var clStateMachineEvent2 = new StateMachineEventInteractionUnit();
                                clStateMachineEvent2.bInstance = (byte)wInstance;
                                clStateMachineEvent2.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.Timer;
                                // An unlocked old concept scene is therefore triggered again
                                // rather than restored from a value.
                                m_clStateMachine.AddEvent(clStateMachineEvent2);
                                break;

                            //------------------------
                            // Invalid
                            //------------------------
                            default:
                                throw new TimerHandlerException("Not supported scene philosophy: " + m_clGeneralSettings.enScenePhilosophy);
                        }
                        break;

                    //------------------------
                    // Thermostat
                    //------------------------
                    case TimeChannelFunc.Thermostat:
                        //------------------------
                        // Check thermostat input objects
                        //------------------------
                        switch (clChannelInternal.clChannel.enThermostatInputObjects)
                        {
                            //------------------------
                            // Single object
                            //------------------------
                            case ThermostatInputObjects.Konnex:

                                //------------------------
                                // Perform switch action
                                //------------------------
                                if (clChannelInternal.clChannel.wObjectReferenceExternal != 0xFFFF)
                                {
                                    //------------------------
                                    // Perform switch action
                                    //------------------------
                                    byte[] abValue = m_clBcuInterface.abGetObjectValue((byte)clChannelInternal.clChannel.wObjectReferenceExternal);
                                    // The single HVAC mode object is read and written back as it
                                    // is.
                                    m_clBcuInterface.WriteObjectValue((byte)clChannelInternal.clChannel.wObjectReferenceExternal,
                                        abValue);
                                }
                                break;

                            //------------------------
                            // Single objects
                            //------------------------
                            case ThermostatInputObjects.SingleObjects:

                                //------------------------
                                // Perform switch action
                                //------------------------
                                if (clChannelInternal.clChannel.wObjectReferenceExternal != 0xFFFF)
                                {
                                    //------------------------
                                    // Generate channel value
                                    //------------------------
                                    byte[] abValue = m_clBcuInterface.abGetObjectValue((byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff));
                                    // All four objects are resent whatever the last mode was, in
                                    // the order off, frost/heat protection, present, night. With
                                    // base 40 that is objects 43, 42, 40 and 41, each written with
                                    // the value just read from it.
                                    m_clBcuInterface.WriteObjectValue((byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeOff),
                                        abValue);
                                    abValue = m_clBcuInterface.abGetObjectValue((byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection));
                                    m_clBcuInterface.WriteObjectValue((byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeFrostHeatProtection),
                                        abValue);
                                    abValue = m_clBcuInterface.abGetObjectValue((byte)clChannelInternal.clChannel.wObjectReferenceExternal);
                                    m_clBcuInterface.WriteObjectValue((byte)clChannelInternal.clChannel.wObjectReferenceExternal,
                                        abValue);
                                    abValue = m_clBcuInterface.abGetObjectValue((byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight));
                                    m_clBcuInterface.WriteObjectValue((byte)(clChannelInternal.clChannel.wObjectReferenceExternal + cbObjectOffsetHvacModeNight),
                                        abValue);
                                }
                                break;

                            //------------------------
                            // Invalid
                            //------------------------
                            default:
                                // Any other input object mode throws, and the channel stays
                                // unlocked because its flag was cleared first.
                                throw new TimerHandlerException("Not supported thermostat communication object mode: " + clChannelInternal.clChannel.enThermostatInputObjects);
                        }
                        break;

                    //------------------------
                    // Invalid
                    //------------------------
                    default:
                        // Create exception string
                        throw new TimerHandlerException("Not supported channel function: " + clChannelInternal.clChannel.enTimeChannelFunction);
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "Performing send on unlock switch action failed.";
                // The wrapped exception goes to LockChannel, which wraps it again before it is
                // reported.
                throw new TimerHandlerException(strException, clException);
            }
        }
        #endregion


        #region Public methods

        /// <summary>
        /// Method for rescheduling
        /// </summary>
        public void Reschedule()
        {
            // Reschedule hands the current channel array to the scheduler again without rereading
            // the configuration. It does nothing before Init has built a module.
            try
            {
                //------------------------
                // When there is a 
                // module present
                //------------------------
                if (m_clTimerModuleInternal != null)
                {
                    // Reschedule the channels
                    m_clScheduler.Init(m_clTimerModuleInternal.aclChannels);
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "TimerHandler.Reschedule: Rescheduling failed.";
                // Errors are thrown to the caller here, not raised through OnExceptionOccured.
                throw new TimerHandlerException(strException, clException);
            }
        }


        /// <summary>
        /// Method for updating
        /// </summary>
        public void Update()
        {
            // Update persists the configuration with Write and then reschedules the current
            // channel array. Like Reschedule, it rebuilds no channels, so lock flags and the lock
            // map stay as they are. Without a module only the log line is written.
            try
            {
                //------------------------
                // Logging
                //------------------------
                m_clLogFile.WriteLine(ToString() + ".Update()", LogCategory.Info);

                //------------------------
                // When there is a 
                // module present
                //------------------------
                if (m_clTimerModuleInternal != null)
                {
                    // Update the configuration
                    m_clConfiguration.Write();

                    // Reschedule the channels
                    m_clScheduler.Init(m_clTimerModuleInternal.aclChannels);
                }
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "Updating timer handler failed.";
                // If Write fails, the scheduler is not reinitialized, since the failure skips the
                // Init call.
                throw new TimerHandlerException(strException, clException);
            }
        }


        /// <summary>
        /// Method for initializing
        /// </summary>
        public void Init()
        {
            // Init builds the runtime state from the configuration and starts scheduling. When a
            // timer module is found, calling it again creates a new module and new channels, so
            // all lock flags start unlocked and the lock map is rebuilt.
            try
            {
                //------------------------
                // Logging
                //------------------------
                m_clLogFile.WriteLine(ToString() + ".Init()", LogCategory.Info);

                //------------------------
                // Stopwatch
                //------------------------
                uint ulStartTick = (uint)Environment.TickCount;

                //------------------------
                // Reset presence 
                // simulation channels
                //------------------------
                m_clTimerChannelsByInternalObjects.Clear();

                //------------------------
                // Get the general
                // settings
                //------------------------
                foreach (Configuration.Page clPage in m_clConfiguration.clPages)
                {
                    // Pages and their interaction units are scanned to the end without stopping,
                    // so if several GeneralSettings exist the last one wins. The exact type
                    // comparison ignores subclasses.
                    foreach (Configuration.InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(Configuration.GeneralSettings))
                        {
                            m_clGeneralSettings = (Configuration.GeneralSettings)clInteractionUnit;
                        }
                    }
                }
                // m_clGeneralSettings is not reset at the start, so on a repeated Init an earlier
                // value remains when none is found now. Without any value, Init stops here, after
                // the lock map has already been cleared.
                if (m_clGeneralSettings == null)
                {
                    throw new TimerHandlerException("GeneralSettings not found.");
                }

                //------------------------
                // Get the related 
                // timer module
                //------------------------
                Configuration.TimerModule clTimerModule = null;
                // The timer module is found by the same full scan, so the last TimerModule found
                // is used.
                foreach (Configuration.Page clPage in m_clConfiguration.clPages)
                {
                    foreach (Configuration.InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(Configuration.TimerModule))
                        {
                            clTimerModule = (Configuration.TimerModule)clInteractionUnit;
                        }
                    }
                }
                // Without a timer module nothing is scheduled, any previous module is kept, and
                // the lock map stays empty.
                if (clTimerModule != null)
                {
                    //------------------------
                    // Generate timer module
                    //------------------------
                    m_clTimerModuleInternal = new TimerModuleInternal(clTimerModule);

                    //------------------------
                    // For each presence 
                    // simulation object
                    // save the related
                    // channel
                    //------------------------
                    foreach (TimerModuleInternal.Channel clChannel in m_clTimerModuleInternal.aclChannels)
                    {
                        //------------------------
                        // Save channel when it
                        // is lockable and if
                        // there is an internal
                        // object present
                        //------------------------
                        if (clChannel.clChannel.boChannelLockable)
                        {
                            // Only lockable channels whose internal object is not 0xFFFF get an
                            // entry; all other channels cannot be locked through object updates.
                            try
                            {
                                if (clChannel.clChannel.wObjectReferenceInternal != 0xFFFF)
                                {
                                    // Dictionary.Add throws ArgumentException on a duplicate key,
                                    // so two lockable channels with the same internal object make
                                    // Init fail. Channels added before the duplicate stay in the
                                    // map, and the scheduler is not started.
                                    m_clTimerChannelsByInternalObjects.Add(clChannel.clChannel.wObjectReferenceInternal, clChannel);
                                }
                            }
                            catch (ArgumentException clExecption)
                            {
                                string strException = "Communication object: " + clChannel.clChannel.wObjectReferenceInternal +
                                    " already exists in the dictionary: m_clPresenceSimulationChannelsByExternalObjects.";
                                // The wrapped ArgumentException is caught by the outer catch and
                                // wrapped once more under the initialization message.
                                throw new TimerHandlerException(strException, clExecption);
                            }
                        }
                    }

                    //------------------------
                    // Call for scheduling
                    //------------------------
                    m_clScheduler.Init(m_clTimerModuleInternal.aclChannels);
                }

                //------------------------
                // Stopwatch
                //------------------------
                uint ulStopTick = (uint)Environment.TickCount;
                // TickCount is cast to uint so the subtraction still gives the elapsed
                // milliseconds after the counter wraps: a start of 4294967290 and a stop of 10
                // give 16 ms. Multiplying by 10000 turns milliseconds into TimeSpan ticks of 100
                // ns, so 1250 ms becomes 12,500,000 ticks, logged as 0 minute(s) 1 second(s) 250
                // millisecond(s).
                TimeSpan tsDuration = new TimeSpan((long)((ulStopTick - ulStartTick) * 10000));

                //------------------------
                // Logging
                //------------------------
                m_clLogFile.WriteLine("Initialization done in: " + tsDuration.Minutes + " minute(s) " +
                    tsDuration.Seconds + " second(s) " + tsDuration.Milliseconds + " millisecond(s)",
                    LogCategory.Info);
            }
            catch (Exception clException)
            {
                // Create exception string
                string strException = "Initializing timer handler failed.";
                // A failure part way leaves whatever was built before it in place, such as a
                // cleared or partly filled lock map.
                throw new TimerHandlerException(strException, clException);
            }
        }
        #endregion
    }
}

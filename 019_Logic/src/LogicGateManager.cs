/*
 * Evaluates configured AND/OR logic gates whose inputs are bus or table objects and writes results
 * back to an output object. Init walks the configuration, builds one runtime record per gate and
 * indexes it by input and locking object numbers. The two update handlers look up the gate, store
 * the byte and queue work on one-shot thread-pool timers. Timer callbacks free their slot in a
 * shared timer list, then run Process, Lock or SendOutput, which share per-gate state guarded by
 * three lock objects. Errors from handlers and callbacks are wrapped and raised through an event
 * rather than thrown.
 */
namespace Logic
{
    using BcuInterfacing;
    using Configuration;
    using FileHandling.Logging;
    using Locking;
    using Logic.Exceptions;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using TableManagement;

    /// <summary>
    /// Owns every runtime gate record and the timers that drive them. The constructor wires
    /// dependencies, the log file and subscriptions, and Init must run before any update can reach
    /// a gate.
    /// </summary>
    public class LogicGateManager
    {
        #region constants, variables, properties

        /// <summary>
        /// Log file name, joined to the base directory in the constructor.
        /// </summary>
        private const string m_cstrFileNameLogFile = "LogFile.txt";
        /// <summary>
        /// Marks an object reference as unassigned: Init skips such inputs and lock objects, and
        /// SendOutput writes nothing to an output that carries it.
        /// </summary>
        private const ushort m_cwInvalidCommunicationObjectNumber = 0xFFFF;


        /// <summary>
        /// Signature of OnExceptionOccured; receives the wrapped exception from an update handler
        /// or timer callback.
        /// </summary>
        public delegate void ExceptionOccuredEventHandler(System.Exception clException);

        /// <summary>
        /// Both sources of object updates and both destinations of outputs; SendOutput picks one by
        /// the output's object type.
        /// </summary>
        private BcuInterface m_clBcuInterface;
        private TableManager m_clTableManager;
        /// <summary>
        /// Walked by Init to find the gates.
        /// </summary>
        private Config m_clConfiguration;
        /// <summary>
        /// Maps a bus object number, widened to ushort, to the one gate that reads it; Init rejects
        /// a number used by two inputs.
        /// </summary>
        private Dictionary<ushort, LogicGateInternal> m_clLogicGatesByInputExternalObjects;
        /// <summary>
        /// Same for table-manager object numbers, which the update handler accepts only from 256
        /// upward.
        /// </summary>
        private Dictionary<ushort, LogicGateInternal> m_clLogicGatesByInputInternalObjects;
        /// <summary>
        /// Maps a lockable gate's own internal object number to that gate; a byte written there
        /// locks or releases it.
        /// </summary>
        private Dictionary<ushort, LogicGateInternal> m_clLogicGatesByLockingInternalObjects;

        private TimerCallback m_clProcessTriggerCallback;
        /// <summary>
        /// Serializes Process across all gates, so two callbacks never evaluate at once, even for
        /// different gates.
        /// </summary>
        private object m_clProcessLock;

        private TimerCallback m_clLockTriggerCallback;
        /// <summary>
        /// Serializes Lock. Lock may call Process and SendOutput while holding it, so locks are
        /// taken in the order m_clLockLock, m_clProcessLock, m_clSendOutputLock.
        /// </summary>
        private object m_clLockLock;

        private TimerCallback m_clSendOutputTriggerCallback;
        /// <summary>
        /// Serializes SendOutput, which also runs boCheckSendingIsRequired, so bOutputValueLast and
        /// the forced-send flag change under this lock.
        /// </summary>
        private object m_clSendOutputLock;

        /// <summary>
        /// Slots for pending one-shot timers, null meaning free. Holding the reference keeps a
        /// timer from being collected before it fires. The list object is also the lock for its
        /// slots; slots are reused, but the list never shrinks.
        /// </summary>
        private List<Timer> m_clTimerReferences;

        private string m_strDirectoryBase;
        private FileLoggerTxt m_clLogFile;

        /// <summary>
        /// Raised with a LogicGateManagerException wrapping the failure; handlers run on whichever
        /// thread hit the error, often a timer thread.
        /// </summary>
        public event ExceptionOccuredEventHandler OnExceptionOccured;

        #endregion

        #region methods

        /// <summary>
        /// Validates and stores the dependencies, prepares the base directory and log file, and
        /// subscribes to both update events. Any failure, including its own argument checks,
        /// surfaces as one LogicGateManagerException whose inner exception holds the cause. Gates
        /// are loaded later by Init.
        /// </summary>
        public LogicGateManager(Config clConfiguration, BcuInterface clBcuInterface, TableManager clTableManager, string strDirectoryBase, LogLevel enLogLevel)
        {
            try
            {
                // write configuration to internal data store
                if (clConfiguration != null)
                {
                    m_clConfiguration = clConfiguration;
                }
                else
                {
                    // Thrown here but caught below, so the caller sees it as the inner exception
                    // of the generic construction failure.
                    throw new LogicGateManagerException("There is not provided a valid configuration.");
                }

                LogicGate clLogicGateForDocumentationOnly = new LogicGate();

                // store MSP interface
                if (clBcuInterface != null)
                {
                    m_clBcuInterface = clBcuInterface;
                }
                else
                {
                    throw new LogicGateManagerException("There is not provided a valid MSP interface.");
                }

                // store table manager
                if (clTableManager != null)
                {
                    m_clTableManager = clTableManager;
                }
                else
                {
                    throw new LogicGateManagerException("There is not provided a valid table manager.");
                }

                // create and store directory info
                if (!Directory.Exists(strDirectoryBase))
                {
                    // Creates the directory so that the log file path built below points into an
                    // existing directory.
                    Directory.CreateDirectory(strDirectoryBase);
                }
                m_strDirectoryBase = strDirectoryBase;

                // init member
                m_clLogicGatesByInputExternalObjects = new Dictionary<ushort, LogicGateInternal>();
                m_clLogicGatesByInputInternalObjects = new Dictionary<ushort, LogicGateInternal>();
                m_clLogicGatesByLockingInternalObjects = new Dictionary<ushort, LogicGateInternal>();
                // Each callback delegate is built once and shared by every timer of its kind; the
                // TimerTrigger state passed to each timer tells them apart.
                m_clProcessTriggerCallback = new TimerCallback(OnProcessTrigger);
                m_clProcessLock = new object();
                m_clLockTriggerCallback = new TimerCallback(OnLockTrigger);
                m_clLockLock = new object();
                m_clSendOutputTriggerCallback = new TimerCallback(OnSendOutputTrigger);
                m_clSendOutputLock = new object();
                m_clTimerReferences = new List<Timer>();

                // create log file
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
                m_clLogFile.WriteLine(@"-------------------------------------------------", LogCategory.Debug);

                // register event handler
                m_clBcuInterface.OnObjectUpdated += new BcuInterface.ObjectUpdatedEventHandler(m_clBcuInterface_OnObjectUpdated);
                // Subscribing last means no handler runs on a half-built object. Until Init fills
                // the dictionaries, lookups find no gate, so updates change nothing.
                m_clTableManager.OnObjectUpdated += new TableManager.ObjectUpdateEventHandler(m_clTableManager_OnObjectUpdated);
            }
            catch (System.Exception clException)
            {
                string strMessage = "Creating logic gate manager failed.";
                
                throw new LogicGateManagerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Forwards an exception to subscribers of OnExceptionOccured; with no subscriber, it is
        /// dropped silently.
        /// </summary>
        private void ExceptionOccured(System.Exception clException)
        {
            if (OnExceptionOccured != null)
            {
                OnExceptionOccured(clException);
            }
        }

        /// <summary>
        /// Bus update path: looks the object number up among external inputs, stores the byte in
        /// the matching input slot and, unless the gate is locked, queues a Process run on a timer
        /// thread. While a gate is locked, its inputs still update, so a later unlock evaluates the
        /// newest values. Numbers with no gate are ignored; errors are reported through the event
        /// rather than thrown back to the bus interface.
        /// </summary>
        private void m_clBcuInterface_OnObjectUpdated(byte bObjectNumber, byte[] abObjectValue)
        {
            LogicGateInternal clLogicGateInternal;
            
            try
            {
                // try to get logic gates by external object number 
                if (m_clLogicGatesByInputExternalObjects.TryGetValue(bObjectNumber, out clLogicGateInternal))
                {
                    // check value width
                    if (abObjectValue.Length != 1)
                    {
                        // Gate inputs are single bits carried in one byte; any other width is
                        // rejected before the input is touched.
                        throw new LogicGateManagerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                    }

                    // convert object number and update input values
                    SetInputValue(clLogicGateInternal, (ushort)bObjectNumber, abObjectValue);

                    // process only of logic gate isn't locked
                    if (clLogicGateInternal.boIsLocked == false)
                    {
                        // trigger processing
                        ProcessTrigger(clLogicGateInternal);
                    }
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "Processing of updated external object failed.";
                
                // Reported, not thrown, because this runs inside the bus interface's event.
                ExceptionOccured(new LogicGateManagerException(strMessage, clException));
            }
        }

        /// <summary>
        /// Table update path: a number found among gate inputs is handled like a bus input;
        /// otherwise, a number found among lock objects queues a lock change. Because of the
        /// else-if, a number present in both dictionaries only feeds the input and never changes
        /// the lock.
        /// </summary>
        private void m_clTableManager_OnObjectUpdated(ushort wObjectNumber, byte[] abObjectValue)
        {
            LogicGateInternal clLogicGateInternal;

            try
            {
                // check object number
                if (wObjectNumber < 256)
                {
                    // Internal object numbers must be 256 or above, beyond the byte-sized bus
                    // object numbers; for example, 42 is reported as invalid even if no gate uses
                    // it.
                    throw new LogicGateManagerException("Invalid internal object number: " + wObjectNumber);
                }

                // try to get logic gates by internal object number 
                if (m_clLogicGatesByInputInternalObjects.TryGetValue(wObjectNumber, out clLogicGateInternal))
                {
                    // check value width
                    if (abObjectValue.Length != 1)
                    {
                        // Same one-byte rule as on the bus path.
                        throw new LogicGateManagerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + wObjectNumber);
                    }

                    // convert object number and update input values
                    SetInputValue(clLogicGateInternal, wObjectNumber, abObjectValue);

                    // process only of logic gate isn't locked
                    if (clLogicGateInternal.boIsLocked == false)
                    {
                        // trigger processing
                        ProcessTrigger(clLogicGateInternal);
                    }
                }

                // try to get logic gates by locking object number 
                else if (m_clLogicGatesByLockingInternalObjects.TryGetValue(wObjectNumber, out clLogicGateInternal))
                {
                    // check value width
                    if (abObjectValue.Length != 1)
                    {
                        // The lock value must also be exactly one byte; Lock reads only that byte.
                        throw new LogicGateManagerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + wObjectNumber);
                    }

                    // lock the specific logic gate
                    LockTrigger(clLogicGateInternal, abObjectValue);
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "Processing of updated internal object failed.";

                ExceptionOccured(new LogicGateManagerException(strMessage, clException));
            }
        }
        
        /// <summary>
        /// Starts a one-shot timer that fires at once and applies the lock value. The slot search,
        /// list growth and storing the timer run under the list's lock, which the callback takes
        /// before it frees the slot.
        /// </summary>
        private void LockTrigger(LogicGateInternal clLogicGateInternal, byte[] abObjectValue)
        {
            try
            {
                lock (m_clTimerReferences)
                {
                    int sdwTimerReferencePosition;
                    bool boTimerSlotFound = false;

                    // search for a free timer reference
                    for (sdwTimerReferencePosition = 0; sdwTimerReferencePosition < m_clTimerReferences.Count; sdwTimerReferencePosition++)
                    {
                        // is current timer reference free -> break loop
                        if (m_clTimerReferences[sdwTimerReferencePosition] == null)
                        {
                            // Reusing the lowest free slot keeps the list only as long as the peak
                            // number of timers pending at once.
                            boTimerSlotFound = true;
                            break;
                        }
                    }

                    // if there is no free timer reference -> create an empty one
                    if (boTimerSlotFound == false)
                    {
                        // When the loop ends without a free slot, the index equals Count, so this
                        // Insert appends. For example, slots [A, null, B] reuse index 1, while [A,
                        // B] append a new slot at index 2. The callback uses that index to clear
                        // the slot.
                        m_clTimerReferences.Insert(sdwTimerReferencePosition, null);
                    }

                    // create a new timer trigger object containing all necessary information
                    TimerTrigger clTimerTrigger = new TimerTrigger();
                
                    // store timer reference position in the trigger object (used o free the object)
                    clTimerTrigger.sdwTimerReferencePosition = sdwTimerReferencePosition;

                    // store logic gate internal object
                    clTimerTrigger.clLogicGateInternal = clLogicGateInternal;

                    // store object value
                    clTimerTrigger.abObjectValue = abObjectValue;

                    // create a new timer which triggers it callback
                    Timer clTimerInstance = new Timer(m_clLockTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);

                    // store this timer object in the timer reference collection
                    m_clTimerReferences[sdwTimerReferencePosition] = clTimerInstance;
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "LockTrigger() failed.";
                // Rethrown wrapped, so the calling update handler reports it through
                // OnExceptionOccured.
                throw new LogicGateManagerException(strMessage, clException);
            }
        }
        
        /// <summary>
        /// Timer callback for lock changes: disposes and clears its slot, then applies the stored
        /// lock value with Lock. It runs on a thread-pool thread and reports any failure through
        /// the event, since an exception escaping a timer callback would end the process.
        /// </summary>
        private void OnLockTrigger(object clTimerTriggerAsObject)
        {
            try
            {
                // Exact type match: a subclass of TimerTrigger would be rejected.
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

                    // release used timer by the timer trigger object
                    lock (m_clTimerReferences)
                    {
                        // Freeing the slot before the gate work lets a new timer reuse it while
                        // Lock still runs.
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }

                    // go ahead with locking
                    Lock(clTimerTrigger.clLogicGateInternal, clTimerTrigger.abObjectValue);
                }
                else
                {
                    // Reached only if some other state object is passed to this callback; reported
                    // like any other failure.
                    throw new LogicGateManagerException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "OnLockTrigger() failed.";

                ExceptionOccured(new LogicGateManagerException(strMessage, clException));
            }
        }
        
        /// <summary>
        /// Like LockTrigger, but fires after the gate's configured output delay. The TimeSpan is
        /// cast to whole milliseconds, so 1.5 s becomes 1500 and 0.4 ms becomes 0. It holds the
        /// list lock until the timer is stored, so the callback cannot free the slot early.
        /// </summary>
        private void SendOutputTrigger(LogicGateInternal clLogicGateInternal, TimeSpan stOutputDelay)
        {
            try
            {
                lock (m_clTimerReferences)
                {
                    int sdwTimerReferencePosition;
                    bool boTimerSlotFound = false;

                    // search for a free timer reference
                    for (sdwTimerReferencePosition = 0; sdwTimerReferencePosition < m_clTimerReferences.Count; sdwTimerReferencePosition++)
                    {
                        // is current timer reference free -> break loop
                        if (m_clTimerReferences[sdwTimerReferencePosition] == null)
                        {
                            boTimerSlotFound = true;
                            break;
                        }
                    }

                    // if there is no free timer reference -> create an empty one
                    if (boTimerSlotFound == false)
                    {
                        // Appends when no free slot was found, as in LockTrigger.
                        m_clTimerReferences.Insert(sdwTimerReferencePosition, null);
                    }

                    // create a new timer trigger object containing all necessary information
                    TimerTrigger clTimerTrigger = new TimerTrigger();

                    // store timer reference position in the trigger object (used o free the object)
                    clTimerTrigger.sdwTimerReferencePosition = sdwTimerReferencePosition;

                    // store logic gate internal object
                    clTimerTrigger.clLogicGateInternal = clLogicGateInternal;

                    // create a new timer which triggers its callback after the specified time
                    Timer clTimerInstance = new Timer(m_clSendOutputTriggerCallback, clTimerTrigger, (int)stOutputDelay.TotalMilliseconds, Timeout.Infinite);

                    // store this timer object in the timer reference collection
                    m_clTimerReferences[sdwTimerReferencePosition] = clTimerInstance;
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "SendOutputTrigger() failed.";
                throw new LogicGateManagerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Delayed-output callback: frees its slot, then calls SendOutput. SendOutput reads
        /// bOutputValueCurrent when the timer fires, so with several pending delays, each send uses
        /// the latest computed value, not the one at scheduling time. SendOutput does not check the
        /// lock flag, so a delay started before a lock still sends.
        /// </summary>
        private void OnSendOutputTrigger(object clTimerTriggerAsObject)
        {
            try
            {
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

                    // release used timer by the timer trigger object
                    lock (m_clTimerReferences)
                    {
                        // Freed before sending, so the slot can serve a new timer while SendOutput
                        // waits for its lock.
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }
                                        
                    // go ahead with output calculation
                    SendOutput(clTimerTrigger.clLogicGateInternal);
                }
                else
                {
                    throw new LogicGateManagerException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "OnSendOutputTrigger() failed.";

                ExceptionOccured(new LogicGateManagerException(strMessage, clException));
            }
        }

        /// <summary>
        /// Queues a Process run on a timer with zero due time, so evaluation happens on a
        /// thread-pool thread and the update handler returns at once. Slot handling matches
        /// LockTrigger.
        /// </summary>
        private void ProcessTrigger(LogicGateInternal clLogicGateInternal)
        {
            try
            {
                lock (m_clTimerReferences)
                {
                    int sdwTimerReferencePosition;
                    bool boTimerSlotFound = false;

                    // search for a free timer reference
                    for (sdwTimerReferencePosition = 0; sdwTimerReferencePosition < m_clTimerReferences.Count; sdwTimerReferencePosition++)
                    {
                        // is current timer reference free -> break loop
                        if (m_clTimerReferences[sdwTimerReferencePosition] == null)
                        {
                            boTimerSlotFound = true;
                            break;
                        }
                    }

                    // if there is no free timer reference -> create an empty one
                    if (boTimerSlotFound == false)
                    {
                        m_clTimerReferences.Insert(sdwTimerReferencePosition, null);
                    }

                    // create a new timer trigger object containing all necessary information
                    TimerTrigger clTimerTrigger = new TimerTrigger();

                    // store timer reference position in the trigger object (used o free the object)
                    clTimerTrigger.sdwTimerReferencePosition = sdwTimerReferencePosition;

                    // store logic gate internal object
                    clTimerTrigger.clLogicGateInternal = clLogicGateInternal;

                    // create a new timer which triggers it callback
                    Timer clTimerInstance = new Timer(m_clProcessTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);

                    // store this timer object in the timer reference collection
                    m_clTimerReferences[sdwTimerReferencePosition] = clTimerInstance;
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "ProcessTrigger() failed.";
                throw new LogicGateManagerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Process callback: frees the slot, then evaluates the gate under m_clProcessLock. The
        /// lock flag was checked when the timer was queued, not here, so a gate locked in the
        /// meantime is still evaluated once.
        /// </summary>
        private void OnProcessTrigger(object clTimerTriggerAsObject)
        {
            try
            {
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

                    // release used timer by the timer trigger object
                    lock (m_clTimerReferences)
                    {
                        // Freed before evaluating; Process may itself schedule a delayed send that
                        // reuses this very slot.
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }

                    // go ahead with process calculation
                    Process(clTimerTrigger.clLogicGateInternal);
                }
                else
                {
                    throw new LogicGateManagerException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "OnProcessTrigger() failed.";

                ExceptionOccured(new LogicGateManagerException(strMessage, clException));
            }
        }

        /// <summary>
        /// Applies a lock value to a gate. Released on a locked gate unlocks it and, if
        /// boSendOnUnlock is set, re-evaluates with a forced send. Locked on an unlocked gate locks
        /// it and applies the lock behavior. Repeating the current state changes nothing. Runs
        /// under m_clLockLock and may take the process and send locks inside it.
        /// </summary>
        private void Lock(LogicGateInternal clLogicGateInternal, byte[] abObjectValue)
        {
            LockingState enLockingState;

            try
            {
                lock (m_clLockLock)
                {
                    // Only the first byte is read; any value that is not Released or Locked is rejected
                    // below.
                    enLockingState = (LockingState)abObjectValue[0];

                    switch (enLockingState)
                    {
                        case LockingState.Released:
                        case LockingState.Locked:
                            // gate is currently locked
                            if (clLogicGateInternal.boIsLocked == true)
                            {
                                // keep the lock if gate is locked again
                                if (enLockingState == LockingState.Locked)
                                {
                                    // Already locked and locked again: the flag stays set and no
                                    // output is sent.
                                    clLogicGateInternal.boIsLocked = true;
                                }
                                else
                                {
                                    // Unlocks first, so updates arriving after this point are
                                    // evaluated normally.
                                    clLogicGateInternal.boIsLocked = false;
                                    
                                    if (clLogicGateInternal.clLogicGate.boSendOnUnlock == true)
                                    {
                                        // The forced flag makes boCheckSendingIsRequired pass this
                                        // one send, even if the filter or change check would block
                                        // it. Process recomputes from the inputs stored while
                                        // locked.
                                        clLogicGateInternal.boSendOutputAllways = true;
                                        Process(clLogicGateInternal);
                                    }
                                }
                            }
                            else
                            {
                                // select according to locking behavior
                                if (enLockingState == LockingState.Locked)
                                {
                                    // Set before any output is written, so new input updates stop
                                    // queueing Process from here on.
                                    clLogicGateInternal.boIsLocked = true;

                                    // Lock behavior decides what the output does at the moment of
                                    // locking.
                                    switch (clLogicGateInternal.clLogicGate.enGateLockBehavior)
                                    {
                                        // KeepStateAndLock leaves the last output on the object.
                                        case LockBehavior.KeepStateAndLock:
                                            {
                                                break;
                                            }
                                        case LockBehavior.OffUpThenLock:
                                            {
                                                // Forces a 0 result and sends it at once, bypassing
                                                // any output delay; with inverted output logic, the
                                                // object receives 1.
                                                clLogicGateInternal.bOutputValueCurrent = 0;
                                                clLogicGateInternal.boSendOutputAllways = true;
                                                SendOutput(clLogicGateInternal);
                                                break;
                                            }
                                        case LockBehavior.OnDownThenLock:
                                            {
                                                // Forces a 1 result and sends it at once; with
                                                // inverted output logic, the object receives 0.
                                                clLogicGateInternal.bOutputValueCurrent = 1;
                                                clLogicGateInternal.boSendOutputAllways = true;
                                                SendOutput(clLogicGateInternal);
                                                break;
                                            }
                                        default:
                                            {
                                                // An unknown behavior value fails after the lock
                                                // flag is already set.
                                                throw new LogicGateManagerException("Invalid locking behavior: " + clLogicGateInternal.clLogicGate.enGateLockBehavior);
                                            }
                                    }
                                }
                                // keep the unlocked gate unlocked
                                else
                                {
                                    clLogicGateInternal.boIsLocked = false;
                                }
                            }
                            break;

                        default:
                            {
                                // Values other than Released and Locked end up here and leave the
                                // gate unchanged.
                                throw new LogicGateManagerException("Invalid locking state: " + enLockingState);
                            }
                    }
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "Locking failed.";
                throw new LogicGateManagerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Stores the value byte in the input whose external or internal reference equals the
        /// object number. The first match by index wins. No match is an error, since the dictionary
        /// said this gate uses that number. The whole byte is stored; Process later keeps only bit
        /// 0.
        /// </summary>
        private void SetInputValue(LogicGateInternal clLogicGateInternal, ushort wObjectNumber, byte[] abObjectValue)
        {
            try
            {
                // find the correct input with the communication object number
                for (uint input = 0; input < clLogicGateInternal.clLogicGate.aclInputs.Length; input++)
                {
                    // Both references are compared, whatever the input's object type.
                    if (clLogicGateInternal.clLogicGate.aclInputs[input].wObjectReferenceExternal == wObjectNumber
                    ||  clLogicGateInternal.clLogicGate.aclInputs[input].wObjectReferenceInternal == wObjectNumber)
                    {
                        // copy the object value
                        clLogicGateInternal.abInputValues[input] = abObjectValue[0];
                        return;
                    }
                }
                
                throw new LogicGateManagerException("Input of logic gate not found.");
            }
            catch (System.Exception clException)
            {
                string strMessage = "Setting input value failed.";
                throw new LogicGateManagerException(strMessage, clException);
            }
        }
        
        /// <summary>
        /// Decides whether SendOutput may write, and updates state while doing so. A pending forced
        /// send is consumed and passes; otherwise the filter, then the change trigger, can block.
        /// Example with OutputChanged: the first result, 1, is not sent and last becomes 0; the
        /// next result, 1, differs from 0 and is sent.
        /// </summary>
        private bool boCheckSendingIsRequired(LogicGateInternal clLogicGateInternal)
        {
            try
            {
                // check if output has to be send allways
                if (clLogicGateInternal.boSendOutputAllways == true)
                {
                    // Clearing the flag makes the forced send one-shot; it bypasses the filter and
                    // change checks below.
                    clLogicGateInternal.boSendOutputAllways = false;
                    return true;
                }

                // check if filter is activated
                if (clLogicGateInternal.clLogicGate.boFilterEnable == true)
                {
                    // check if filter is set to allow passage only for a high/true value
                    if (clLogicGateInternal.clLogicGate.enFilterType == FilterType.SendOnlyOn 
                    && clLogicGateInternal.bOutputValueCurrent != 1)
                    {
                        // SendOnlyOn blocks every result other than 1. bOutputValueLast is left as
                        // it was, so a later 1 is compared with the last value actually sent.
                        return false;
                    }

                    // check if filter is set to allow passage only for a low/false value
                    if (clLogicGateInternal.clLogicGate.enFilterType == FilterType.SendOnlyOff
                    && clLogicGateInternal.bOutputValueCurrent != 0)
                    {
                        // SendOnlyOff blocks every result other than 0.
                        return false;
                    }
                }

                // check if only changed values need to be send
                if (clLogicGateInternal.clLogicGate.enOutputTrigger == OutputTrigger.OutputChanged)
                {
                    // test for first value -> the first calculated value is not sent
                    if (clLogicGateInternal.bOutputValueLast == LogicGateInternal.cbInvalidValue)
                    {
                        // preset the last send value to low/false
                        clLogicGateInternal.bOutputValueLast = 0;
                        // The first result after start is swallowed; presetting 0 means a later 1
                        // counts as a change and a later 0 does not.
                        return false;
                    }

                    // check if current value and last send value are different
                    if (clLogicGateInternal.bOutputValueCurrent == clLogicGateInternal.bOutputValueLast)
                    {
                        // value is not different from last transmitted value -> stop sending process
                        return false;
                    }
                }
                
                // Any trigger other than OutputChanged sends every result that passes the filter.
                return true;
            }
            catch (System.Exception clException)
            {
                string strMessage = "Checking sending requirement failed.";
                throw new LogicGateManagerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Writes the gate's current result to its output object, applying output inversion,
        /// through the bus interface or the table manager according to object type. Nothing is
        /// written when the gate has no output, when the reference is unassigned, or when
        /// boCheckSendingIsRequired says no. After a write, bOutputValueLast takes the un-inverted
        /// result.
        /// </summary>
        private void SendOutput(LogicGateInternal clLogicGateInternal)
        {
            byte[] abObjectValue;

            try
            {
                lock (m_clSendOutputLock)
                {
                    // check for output structure existence
                    if (clLogicGateInternal.clLogicGate.clOutput != null)
                    {
                        // create an byte array used for object writting, by definition this should later be used by all types
                        abObjectValue = new byte[1] { 0x00 };

                        // select according to inversion logic
                        switch (clLogicGateInternal.clLogicGate.clOutput.enOutputLogic)
                        {
                            // Only bit 0 counts: ~ flips every bit and the mask keeps the lowest,
                            // so current 1 gives 0 and current 0 gives 1.
                            case InputOutputLogic.Inverted: abObjectValue[0] = (byte)(~clLogicGateInternal.bOutputValueCurrent & 0x01); break;
                            case InputOutputLogic.Normal: abObjectValue[0] = (byte)(clLogicGateInternal.bOutputValueCurrent & 0x01); break;
                            default:
                                {
                                    throw new LogicGateManagerException("Invalid output logic: " + clLogicGateInternal.clLogicGate.clOutput.enOutputLogic);
                                }
                        }

                        // select according to object type
                        switch (clLogicGateInternal.clLogicGate.clOutput.enObjectType)
                        {
                            case ObjectType.External:
                                {
                                    // writing of communication object can only be performed if a valid object number is assigned
                                    if (clLogicGateInternal.clLogicGate.clOutput.wObjectReferenceExternal != m_cwInvalidCommunicationObjectNumber 
                                    &&  boCheckSendingIsRequired(clLogicGateInternal))
                                    {
                                        // write to communication object
                                        m_clBcuInterface.WriteObjectValue((byte)clLogicGateInternal.clLogicGate.clOutput.wObjectReferenceExternal, abObjectValue);
                                        // Stores the value before inversion, so the change check
                                        // compares computed results, not written bytes. The object
                                        // number above is narrowed to a byte for the bus
                                        // interface.
                                        clLogicGateInternal.bOutputValueLast = clLogicGateInternal.bOutputValueCurrent;

                                        m_clLogFile.WriteLine(ToString() + ".SendOutput(); " + clLogicGateInternal.clLogicGate.strCaption + "; value : " + abObjectValue[0], LogCategory.Debug);
                                    }

                                    break;
                                }
                            case ObjectType.Internal:
                                {
                                    // writing of internal object can only be performed if a valid object number is assigned
                                    if (clLogicGateInternal.clLogicGate.clOutput.wObjectReferenceInternal != m_cwInvalidCommunicationObjectNumber
                                    &&  boCheckSendingIsRequired(clLogicGateInternal))
                                    {                                        
                                        // The table manager takes the full ushort object number.
                                        m_clTableManager.WriteObjectValue(clLogicGateInternal.clLogicGate.clOutput.wObjectReferenceInternal, abObjectValue);
                                        clLogicGateInternal.bOutputValueLast = clLogicGateInternal.bOutputValueCurrent;

                                        m_clLogFile.WriteLine(ToString() + ".SendOutput(); " + clLogicGateInternal.clLogicGate.strCaption + "; value : " + abObjectValue[0], LogCategory.Debug);
                                    }

                                    break;
                                }
                            default:
                                {
                                    throw new LogicGateManagerException("Invalid communication object type: " + clLogicGateInternal.clLogicGate.clOutput.enObjectType);
                                }
                        }
                    }
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "Sending output failed.";
                throw new LogicGateManagerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Recomputes the gate result from the stored inputs, then sends it now or after the
        /// configured delay. AND starts at 1 and ANDs each input's bit 0; OR starts at 0 and ORs
        /// it; per-input inversion is applied first. A gate with no input array is skipped; an
        /// empty array leaves the previous result and still sends it.
        /// </summary>
        private void Process(LogicGateInternal clLogicGateInternal)
        {
            try
            {
                lock (m_clProcessLock)
                {
                    // check for input structure existence
                    if (clLogicGateInternal.clLogicGate.aclInputs != null)
                    {
                        // iterate to all inputs
                        for (uint input = 0; input < clLogicGateInternal.abInputValues.Length; input++)
                        {
                            // change output value depending on gate logic and on the actual value
                            switch (clLogicGateInternal.clLogicGate.enGateType)
                            {
                                // AND gate selected
                                case GateType.AND:
                                    {
                                        // if it's the first input -> set current value
                                        if (input == 0)
                                        {
                                            // Seeded on the first input, so earlier results never
                                            // leak in.
                                            clLogicGateInternal.bOutputValueCurrent = 1;
                                        }

                                        // select according to input inversion logic
                                        switch (clLogicGateInternal.clLogicGate.aclInputs[input].enInputLogic)
                                        {
                                            // Example: inputs [1, 0] with input 1 inverted give 1
                                            // & 1 & (~0 & 1) = 1.
                                            case InputOutputLogic.Inverted: clLogicGateInternal.bOutputValueCurrent &= (byte)(~clLogicGateInternal.abInputValues[input] & 0x01); break;
                                            case InputOutputLogic.Normal: clLogicGateInternal.bOutputValueCurrent &= (byte)(clLogicGateInternal.abInputValues[input] & 0x01); break;
                                            default:
                                                {
                                                    throw new LogicGateManagerException("Invalid input logic: " + clLogicGateInternal.clLogicGate.aclInputs[input].enInputLogic);
                                                }
                                        }

                                        break;
                                    }

                                // OR gate selected
                                case GateType.OR:
                                    {
                                        // if it's the first input -> set current value
                                        if (input == 0)
                                        {
                                            // OR identity seed, reset on every evaluation.
                                            clLogicGateInternal.bOutputValueCurrent = 0;
                                        }

                                        // select according to input inversion logic
                                        switch (clLogicGateInternal.clLogicGate.aclInputs[input].enInputLogic)
                                        {
                                            // Example: inputs [0, 1] with input 1 inverted give 0
                                            // | 0 | (~1 & 1) = 0.
                                            case InputOutputLogic.Inverted:  clLogicGateInternal.bOutputValueCurrent |= (byte)(~clLogicGateInternal.abInputValues[input] & 0x01); break;
                                            case InputOutputLogic.Normal: clLogicGateInternal.bOutputValueCurrent |= (byte)(clLogicGateInternal.abInputValues[input] & 0x01); break;
                                            default:
                                                {
                                                    throw new LogicGateManagerException("Invalid input logic: " + clLogicGateInternal.clLogicGate.aclInputs[input].enInputLogic);
                                                }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Thrown inside the loop, so a gate with no inputs never
                                        // reaches this check.
                                        throw new LogicGateManagerException("Invalid logic gate type: " + clLogicGateInternal.clLogicGate.enGateType);
                                    }
                            }
                        }

                        // check if gate has an output delay 
                        if (clLogicGateInternal.clLogicGate.boDelayEnable == true)
                        {
                            // delayed output
                            SendOutputTrigger(clLogicGateInternal, clLogicGateInternal.clLogicGate.stOutputDelay);
                        }
                        else
                        {
                            // without delay
                            SendOutput(clLogicGateInternal);
                        }
                    }
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "Processing failed.";
                throw new LogicGateManagerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Builds the runtime gate records from the configuration. Every interaction unit whose
        /// exact type is LogicGate gets one record, its inputs and lock object are indexed, and
        /// Process runs once, so the initial result is computed and sent or delayed under the usual
        /// send rules. The dictionaries are not cleared first, so a second call meets the same keys
        /// and fails; a failure midway leaves earlier gates registered.
        /// </summary>
        public void Init()
        {
            LogicGateInternal clLogicGateInternal;

            try
            {
                // iterate through all database to find all logic gate objects
                foreach (Page clPage in m_clConfiguration.clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        // check if found is a logic gate
                        if (clInteractionUnit.GetType() == typeof(Configuration.LogicGate))
                        {
                            // create internal object which stores additional logic gate data
                            clLogicGateInternal = new LogicGateInternal((LogicGate)clInteractionUnit);

                            // iterate through gates input to add their communication object numbers in the dictionary
                            if (clLogicGateInternal.clLogicGate.aclInputs != null)
                            {
                                // Each input is indexed under the reference matching its object
                                // type; the other reference is ignored here.
                                foreach (LogicGate.Input clInput in clLogicGateInternal.clLogicGate.aclInputs)
                                {
                                    // check object type
                                    switch (clInput.enObjectType)
                                    {
                                        // external object
                                        case ObjectType.External:
                                            {
                                                try
                                                {
                                                    // don't add object number if it's an invalid number - multiple gates within an configuration can use this logic
                                                    if (clInput.wObjectReferenceExternal != m_cwInvalidCommunicationObjectNumber)
                                                    {
                                                        // Dictionary.Add throws ArgumentException on a
                                                        // repeated key, caught below to name the object;
                                                        // thus one bus object drives at most one gate input.
                                                        m_clLogicGatesByInputExternalObjects.Add(clInput.wObjectReferenceExternal, clLogicGateInternal);
                                                    }
                                                }
                                                catch (ArgumentException clException)
                                                {
                                                    string strMessage = "Communication object: " + clInput.wObjectReferenceExternal + " already exists in the dictionary: m_clLogicGatesByInputExternalObjects.";
                                                    throw new LogicGateManagerException(strMessage, clException);
                                                }
                                                break;
                                            }
                                        // internal object
                                        case ObjectType.Internal:
                                            {
                                                try
                                                {
                                                    // don't add object number if it's an invalid number - multiple gates within an configuration can use this logic
                                                    if (clInput.wObjectReferenceInternal != m_cwInvalidCommunicationObjectNumber)
                                                    {
                                                        // Same rule for table objects.
                                                        m_clLogicGatesByInputInternalObjects.Add(clInput.wObjectReferenceInternal, clLogicGateInternal);
                                                    }
                                                }
                                                catch (ArgumentException clException)
                                                {
                                                    string strMessage = "Communication object: " + clInput.wObjectReferenceInternal + " already exists in the dictionary: m_clLogicGatesByInputInternalObjects.";
                                                    throw new LogicGateManagerException(strMessage, clException);
                                                }
                                                break;
                                            }
                                        default:
                                            {
                                                throw new LogicGateManagerException("Invalid communication object type: " + clInput.enObjectType);
                                            }
                                    }
                                }
                            }

                            // store lockable gate in separate dictionary as well
                            if (clLogicGateInternal.clLogicGate.boGateLockable == true)
                            {
                                try
                                {
                                    // don't add object number if it's an invalid number - multiple gates within an configuration can use this logic
                                    if (clLogicGateInternal.clLogicGate.wObjectReferenceInternal != m_cwInvalidCommunicationObjectNumber)
                                    {
                                        // Indexed by the gate's own internal object number; only
                                        // lockable gates with an assigned number can be locked.
                                        m_clLogicGatesByLockingInternalObjects.Add(clLogicGateInternal.clLogicGate.wObjectReferenceInternal, clLogicGateInternal);
                                    }
                                }
                                catch (ArgumentException clException)
                                {
                                    string strMessage = "Communication object: " + clLogicGateInternal.clLogicGate.wObjectReferenceInternal + " already exists in the dictionary: m_clLogicGatesByLockingInternalObjects.";
                                    throw new LogicGateManagerException(strMessage, clException);
                                }
                            }

                            // call process for gate initialization
                            Process(clLogicGateInternal);
                        }
                    }
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "Initializing logic gate manager failed.";
                throw new LogicGateManagerException(strMessage, clException);
            }
        }

        #endregion
    }

    /// <summary>
    /// Runtime state of one configured gate: the input bits last received, the last computed and
    /// last sent results, and the lock and forced-send flags. Shared by reference between the
    /// dictionaries and every timer trigger for that gate.
    /// </summary>
    internal class LogicGateInternal
    {
        /// <summary>
        /// Sentinel for no value: in bOutputValueLast it means nothing sent yet; in
        /// bOutputValueCurrent it means the gate has no output.
        /// </summary>
        public const byte cbInvalidValue = 255;
                
        public LogicGate clLogicGate;
        /// <summary>
        /// One byte per configured input, in the same order as aclInputs; SetInputValue fills it
        /// and Process reads bit 0.
        /// </summary>
        public byte [] abInputValues;
        public byte bOutputValueCurrent;
        /// <summary>
        /// Result as of the last write, before output inversion; compared by the OutputChanged
        /// check.
        /// </summary>
        public byte bOutputValueLast;
        /// <summary>
        /// When set, input updates are stored but do not queue Process.
        /// </summary>
        public bool boIsLocked;
        /// <summary>
        /// One-shot forced send, set by Lock and consumed by boCheckSendingIsRequired.
        /// </summary>
        public bool boSendOutputAllways;

        /// <summary>
        /// Copies the configuration reference and presets inputs and outputs. A gate without inputs
        /// gets an empty array, so reading its Length stays safe.
        /// </summary>
        public LogicGateInternal(LogicGate clLogicGate)
        {
            try
            {
                this.clLogicGate = clLogicGate;

                // initialize input values
                if (clLogicGate.aclInputs != null)
                {
                    // internal buffer for all values (all input values are set to low/false)
                    abInputValues = new byte[clLogicGate.aclInputs.Length];

                    // preset inputs regarding 'button reset state' setting
                    for (uint input = 0; input < abInputValues.Length; input++)
                    {
                        // Inputs start at their configured after-reset state, so the first Process
                        // in Init sees them.
                        if (clLogicGate.aclInputs[input].boStateAfterReset == true)
                        {
                            abInputValues[input] = 1;
                        }
                        else
                        {
                            abInputValues[input] = 0;
                        }
                    }
                }
                else
                {
                    abInputValues = new byte[0];
                }

                // initialize ouput values
                if (clLogicGate.clOutput != null)
                {
                    // Output starts at 0 with nothing sent, which arms the first-value rule of the
                    // change check.
                    bOutputValueCurrent = 0;
                    bOutputValueLast = cbInvalidValue;
                }
                else
                {
                    bOutputValueCurrent = cbInvalidValue;
                    bOutputValueLast = cbInvalidValue;
                }

                // set locking state
                boIsLocked = false;

                // set resend flag
                boSendOutputAllways = false;
            }
            catch (System.Exception clException)
            {
                string strMessage = "Creating internal logic gate failed.";
                throw new LogicGateManagerException(strMessage, clException);
            }
        }
    }

    /// <summary>
    /// State handed to a one-shot timer: the slot to free, the gate to work on and, for lock
    /// changes only, the value byte.
    /// </summary>
    internal class TimerTrigger
    {
        /// <summary>
        /// Index into m_clTimerReferences that the callback clears.
        /// </summary>
        public int sdwTimerReferencePosition;
        public LogicGateInternal clLogicGateInternal;
        /// <summary>
        /// Read only by OnLockTrigger; null for process and send triggers.
        /// </summary>
        public byte[] abObjectValue;

        /// <summary>
        /// -1 and nulls mark an unfilled trigger; each scheduling method sets the slot and gate
        /// before starting the timer.
        /// </summary>
        public TimerTrigger()
        {
            // initialize public values 
            sdwTimerReferencePosition   =   -1;
            clLogicGateInternal         =   null;
            abObjectValue               =   null;
        }
    }
}

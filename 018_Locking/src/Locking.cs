/*
 * Turns one-byte bus object updates into lock states written to internal table objects, one
 * LockModule per external object. The constructor checks its dependencies, opens a log file under
 * the base directory and subscribes to the bus interface's object updates. Init then maps each
 * configured LockModule by its external object number and writes a first indication from the
 * current bus value. Each later update for a mapped object is queued and handed to a one-shot
 * thread-pool timer, so the bus handler returns without waiting for the table write. Timer
 * callbacks send queued values one at a time, in arrival order, and errors on these background
 * paths are raised through OnExceptionOccured instead of being thrown.
 */
using System.IO;
using System.Collections.Generic;
using System.Threading;
using UserExceptions;
using BcuInterfacing;
using TableManagement;
using Configuration;
using FileHandling.Logging;
using Locking.Exceptions;

namespace Locking
{
    public class LockModuleManager
    {
        private const string m_cstrFileNameLogFile = "LogFile.txt";
        private BcuInterface m_clBcuInterface;
        private TableManager m_clTableManager;
        private Config m_clConfiguration;
        /// <summary>
        /// Filled by Init and keyed by a module's external object number; modules without one
        /// (ushort.MaxValue) are left out.
        /// </summary>
        private Dictionary<ushort, LockModule> m_clLockModulesByExternalObjects;
        private TimerCallback m_clSendLockIndicationTriggerCallback;
        /// <summary>
        /// Guards m_clTimerReferences and m_clPendingTimerTriggers, which are touched both by the
        /// bus handler and by timer callbacks.
        /// </summary>
        private object m_clSendLockIndicationLock;
        /// <summary>
        /// Keeps each pending one-shot timer referenced until its callback runs; a null entry is a
        /// free slot that the next trigger reuses.
        /// </summary>
        private List<Timer> m_clTimerReferences;
        /// <summary>
        /// Triggers in arrival order; each timer callback sends the oldest one, so sends keep bus
        /// order.
        /// </summary>
        private Queue<TimerTrigger> m_clPendingTimerTriggers;
        /// <summary>
        /// Held for the whole of each send from a timer callback, so those callbacks write table
        /// objects one at a time.
        /// </summary>
        private object m_clSendOrderLock;
        private string m_strDirectoryBase;
        private FileLoggerTxt m_clLogFile;
        public delegate void ExceptionOccuredEventHandler(System.Exception clException);
        /// <summary>
        /// Receives errors from the bus handler and the timer callbacks, which have no caller to
        /// throw to.
        /// </summary>
        public event ExceptionOccuredEventHandler OnExceptionOccured;

        public LockModuleManager(Config clConfiguration, BcuInterface clBcuInterface, TableManager clTableManager, string strDirectoryBase, LogLevel enLogLevel)
        {
            try
            {
                if (clConfiguration != null)
                {
                    m_clConfiguration = clConfiguration;
                }
                else {
                    throw new LockModuleManagerException("There is not provided a valid configuration.");
                }
                if (clBcuInterface != null) 
                {
                    m_clBcuInterface = clBcuInterface;
                }
                else
                {
                    throw new LockModuleManagerException("There is not provided a valid MSP interface.");
                }
                if (clTableManager != null)
                {
                    m_clTableManager = clTableManager;
                }
                else
                {
                    throw new LockModuleManagerException("There is not provided a valid table manager.");
                }
                // The directory must exist before the log file is opened inside it below.
                if (!Directory.Exists(strDirectoryBase)) 
                {
                    Directory.CreateDirectory(strDirectoryBase); 
                }
                m_strDirectoryBase = strDirectoryBase;
                m_clLockModulesByExternalObjects = new Dictionary<ushort, LockModule>();
                m_clSendLockIndicationTriggerCallback = new TimerCallback(OnSendLockIndicationTrigger);
                m_clSendLockIndicationLock = new object();
                m_clTimerReferences = new List<Timer>();
                m_clPendingTimerTriggers = new Queue<TimerTrigger>();
                m_clSendOrderLock = new object();
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
                m_clLogFile.WriteLine("-------------------------------------------------", LogCategory.Information);
                // Subscribed before Init fills the module map, so updates arriving earlier find no
                // module and are ignored.
                m_clBcuInterface.OnObjectUpdated += new BcuInterface.ObjectUpdatedEventHandler(m_clBcuInterface_OnObjectUpdated);
            }
            catch (System.Exception clException)
            {
                // Every failure above, including this constructor's own null-argument exceptions,
                // is rethrown wrapped in a further LockModuleManagerException.
                string strMessage = "Creating lock module manager failed.";
                throw new LockModuleManagerException(strMessage, clException);
            }
        }

        /// <summary>
        /// With no subscriber attached, the exception is dropped without any trace.
        /// </summary>
        private void ExceptionOccured(System.Exception clException)
        {
            if (OnExceptionOccured != null)
            {
                OnExceptionOccured(clException);
            }
        }

        private void m_clBcuInterface_OnObjectUpdated(byte bObjectNumber, byte[] abObjectValue)
        {
            LockModule clLockModule;
            try
            {
                // The byte object number is widened to match the ushort keys; objects with no
                // mapped module are ignored.
                if (m_clLockModulesByExternalObjects.TryGetValue((ushort)bObjectNumber, out clLockModule))
                {
                    // Only a single-byte value can carry a lock state, so a two-byte value, for
                    // example, is rejected before anything is queued.
                    if (abObjectValue.Length != 1)
                    {
                        throw new LockModuleManagerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                    }
                    SendLockIndicationTrigger(clLockModule, abObjectValue);
                }
            }
            catch (System.Exception clException)
            {
                // Reported through the event rather than thrown back into the bus interface's
                // event call.
                string strMessage = "Processing of updated external object failed.";
                ExceptionOccured(new LockModuleManagerException(strMessage, clException));
            }
        }

        private void SendLockIndicationTrigger(LockModule clLockModule, byte[] abObjectValue)
        {
            try
            {
                lock (m_clSendLockIndicationLock)
                {
                    // Finds the first free slot: with slots [T0, null, T2] it reuses 1, and with
                    // [T0, T1] it reaches Count and appends at 2.
                    bool boFoundUnusedTimerReference = false;
                    int sdwTimerReferencePosition = 0;
                    while (sdwTimerReferencePosition < m_clTimerReferences.Count)
                    {
                        if (m_clTimerReferences[sdwTimerReferencePosition] == null)
                        {
                            boFoundUnusedTimerReference = true;
                            break;
                        }
                        sdwTimerReferencePosition++;
                    }
                    if (!boFoundUnusedTimerReference)
                    {
                        m_clTimerReferences.Insert(sdwTimerReferencePosition, null);
                    }
                    TimerTrigger clTimerTrigger = new TimerTrigger();
                    clTimerTrigger.sdwTimerReferencePosition = sdwTimerReferencePosition;
                    clTimerTrigger.clLockModule = clLockModule;
                    clTimerTrigger.abObjectValue = abObjectValue;
                    // Due time 0 with period Infinite gives a timer that fires once, at once, on
                    // the thread pool; its callback first takes this same lock, so it waits until
                    // the timer is stored and the trigger queued below.
                    Timer clTimerReference = new Timer(m_clSendLockIndicationTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);
                    m_clTimerReferences[sdwTimerReferencePosition] = clTimerReference;
                    m_clPendingTimerTriggers.Enqueue(clTimerTrigger);
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "SendLockIndicationTrigger() failed.";
                throw new LockModuleManagerException(strMessage, clException);
            }
        }

        private void OnSendLockIndicationTrigger(object clTimerTriggerAsObject)
        {
            try
            {
                // Only an exact TimerTrigger is accepted; any other state object is reported as an
                // error.
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;
                    // Frees the slot before sending, so a slow or failing send does not hold the
                    // slot. Sends are made one at a time, in the order the triggers were queued.
                    lock (m_clSendLockIndicationLock)
                    {
                        if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                        {
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                            m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                        }
                    }
                    lock (m_clSendOrderLock)
                    {
                        TimerTrigger clNextTimerTrigger;
                        lock (m_clSendLockIndicationLock)
                        {
                            // The dequeued trigger can differ from the one passed in, since
                            // callbacks may start out of order; each trigger is enqueued before
                            // its own timer's callback can get here, so the queue is never empty
                            // at this point.
                            clNextTimerTrigger = m_clPendingTimerTriggers.Dequeue();
                        }
                        SendLockIndication(clNextTimerTrigger.clLockModule, clNextTimerTrigger.abObjectValue);
                    }
                }
                else
                {
                    throw new LockModuleManagerException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "OnSendLockIndicationTrigger() failed.";
                // The trigger has already been dequeued, so a value whose send failed is not
                // retried.
                ExceptionOccured(new LockModuleManagerException(strMessage, clException));
            }
        }

        private void SendFirstLockIndication(LockModule clLockModule)
        {
            try
            {
                // A unit without an external object (ushort.MaxValue) starts from a zero byte,
                // which becomes Released for LockOnReleaseOff and Locked for LockOffReleaseOn.
                byte[] abObjectValue = new byte[1];
                if (clLockModule.wObjectReferenceExternal != ushort.MaxValue)
                {
                    // The cast keeps the low byte of the ushort reference, matching the byte
                    // object numbers the bus handler receives.
                    byte bObjectNumber = (byte)clLockModule.wObjectReferenceExternal;
                    abObjectValue = m_clBcuInterface.abGetObjectValue(bObjectNumber);
                    if (abObjectValue.Length != 1)
                    {
                        throw new LockModuleManagerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                    }
                }
                SendLockIndication(clLockModule, abObjectValue);
            }
            catch (System.Exception clException)
            {
                string strMessage = "Sending first lock indication failed.";
                throw new LockModuleManagerException(strMessage, clException);
            }
        }

        private void SendLockIndication(LockModule clLockModule, byte[] abObjectValue)
        {
            try
            {
                // Only bit 0 counts, and the result is written back into the passed array itself:
                // with LockOffReleaseOn, 0x01 becomes 0 (Released) and 0x00 becomes 1 (Locked);
                // with LockOnReleaseOff, 0x03 becomes 1 (Locked).
                switch (clLockModule.enLockTrigger) 
                {
                    case LockTrigger.LockOffReleaseOn:
                        abObjectValue[0] = (byte)(((abObjectValue[0] & 1) ^ 1));
                        break;
                    case LockTrigger.LockOnReleaseOff:
                        abObjectValue[0] = (byte)(((abObjectValue[0] & 1)));
                        break;
                    default:
                        throw new LockModuleManagerException("Invalid lock trigger mode: " + clLockModule.enLockTrigger);
                }
                switch ((LockingState)abObjectValue[0])
                {
                    case LockingState.Released:
                    case LockingState.Locked:
                        break;
                    default:
                        throw new LockModuleManagerException("Invalid locking state: " + abObjectValue[0]);
                }

                // A module without an internal object (ushort.MaxValue) is neither logged nor
                // written, though its value is still checked above.
                if (clLockModule.wObjectReferenceInternal != ushort.MaxValue)
                {
                    m_clLogFile.WriteLine(ToString() + ".SendLockIndication(); " + clLockModule.strCaption + "; " + (LockingState)abObjectValue[0], LogCategory.Information);
                    m_clTableManager.WriteObjectValue(clLockModule.wObjectReferenceInternal, abObjectValue);
                }
            }
            catch (System.Exception clException)
            {
                string strMessage = "Sending lock indication failed.";
                throw new LockModuleManagerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Must run after construction to fill the module map and write each module's first state;
        /// a second call fails on the first module with an external object, as its key already
        /// exists.
        /// </summary>
        public void Init()
        {
            m_clLogFile.WriteLine(ToString() + ".Init()", LogCategory.Information);
            try
            {
                foreach (Page clPage in m_clConfiguration.clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        // Exact type match, so classes derived from LockModule are skipped.
                        if (clInteractionUnit.GetType() == typeof(LockModule))
                        {
                            LockModule clLockModule = (LockModule)clInteractionUnit;
                            try
                            {
                                if (clLockModule.wObjectReferenceExternal != ushort.MaxValue)
                                {
                                    m_clLockModulesByExternalObjects.Add(clLockModule.wObjectReferenceExternal, clLockModule);
                                }
                            }
                            catch (System.ArgumentException clException)
                            {
                                // Two modules sharing one external object number make Add throw,
                                // and this names the duplicated number.
                                string strMessage = "Communication object: " + clLockModule.wObjectReferenceExternal + " already exists in the dictionary: m_clLockModulesByExternalObjects.";
                                throw new LockModuleManagerException(strMessage, clException);
                            }
                            // Every LockModule gets a first indication, including those without an
                            // external object.
                            SendFirstLockIndication(clLockModule);
                        }
                    }
                }
            }
            catch (System.Exception clException)
            {
                // The first failure stops Init; modules handled before it stay mapped and already
                // written.
                string strMessage = "Initializing lock module manager failed.";
                throw new LockModuleManagerException(strMessage, clException);
            }
        }
    }

    /// <summary>
    /// Carries one update from SendLockIndicationTrigger to a timer callback; -1 marks a slot not
    /// yet assigned.
    /// </summary>
    internal class TimerTrigger
    {
        public int sdwTimerReferencePosition;
        public LockModule clLockModule;
        public byte[] abObjectValue;
        public TimerTrigger()
        {
            sdwTimerReferencePosition = -1;
            clLockModule = null;
            abObjectValue = null;
        }
    }
}

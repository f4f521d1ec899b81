/*
 * Mirrors one-byte lock objects received over the bus interface into internal table objects, one
 * for each lock module found in the configuration. The constructor stores its collaborators, opens
 * the log file and subscribes to object updates. Init then indexes the lock modules by external
 * object number and writes each module's starting state. Each later update for an indexed object
 * is queued and handed to a one-shot thread-pool timer; the timer callbacks send queued values
 * oldest first, so the update handler returns without doing the write itself and updates keep
 * their arrival order. Before a value is logged and written to the table manager, it is mapped by
 * the module's trigger mode. Failures on the asynchronous path are reported through
 * OnExceptionOccured instead of being thrown.
 */
using System;
using System.Collections.Generic;
using FileHandling.Logging;
using System.IO;
using Locking.Exceptions;
using Configuration;
using System.Threading;
using TableManagement;
using BcuInterfacing;

namespace Locking
{
    public class LockModuleManager
    {
        #region Constants

        /// <summary>
        /// Name of the text log, which is created inside the base directory passed to the
        /// constructor.
        /// </summary>
        private const string m_cstrFileNameLogFile = "LogFile.txt";

        #endregion Constants

        #region Fields

        private BcuInterface m_clBcuInterface;
        private TableManager m_clTableManager;
        private Config m_clConfiguration;

        /// <summary>
        /// Lock modules keyed by external object number. Init fills it and the update handler reads
        /// it, so updates that arrive before Init are ignored. Keys are 16-bit but bus object
        /// numbers arrive as bytes, so only references up to 255 can ever match.
        /// </summary>
        private Dictionary<UInt16, LockModule> m_clLockModulesByExternalObjects;

        /// <summary>
        /// One callback shared by every one-shot send timer, created once in the constructor.
        /// </summary>
        private TimerCallback m_clSendLockIndicationTriggerCallback;
        /// <summary>
        /// Guards m_clTimerReferences and m_clPendingTimerTriggers, which the update handler and
        /// the timer callbacks on pool threads both touch.
        /// </summary>
        private Object m_clSendLockIndicationLock;
        /// <summary>
        /// Live one-shot timers indexed by slot, where a null entry marks a free slot for reuse.
        /// Holding the reference here keeps the timer alive until its own callback disposes it.
        /// </summary>
        private List<Timer> m_clTimerReferences;
        /// <summary>
        /// Triggers in arrival order. Each callback dequeues the oldest one, which is not
        /// necessarily the trigger it was started with.
        /// </summary>
        private Queue<TimerTrigger> m_clPendingTimerTriggers;
        /// <summary>
        /// Serializes the actual sends, so two callbacks running in parallel on the pool still
        /// write in queue order.
        /// </summary>
        private Object m_clSendOrderLock;

        private String m_strDirectoryBase;
        private FileLoggerTxt m_clLogFile;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Any failure is rethrown wrapped in one "Creating lock module manager failed" exception,
        /// including the null checks below and directory or log creation, so the specific reason is
        /// only in the inner exception. The update handler is subscribed last, after every field it
        /// uses has been created.
        /// </summary>
        public LockModuleManager(Config clConfiguration, BcuInterface clBcuInterface, TableManager clTableManager, String strDirectoryBase, LogLevel enLogLevel)
        {
            try
            {
                // Get access to configuration
                if (clConfiguration != null)
				{
					m_clConfiguration = clConfiguration;
				}
				else
				{
					throw new LockModuleManagerException("There is not provided a valid configuration.");
				}

                // Get access to MSP
                if (clBcuInterface != null)
				{
					m_clBcuInterface = clBcuInterface;
				}
				else
				{
					throw new LockModuleManagerException("There is not provided a valid MSP interface.");
				}

                // Get access to table manager
                if (clTableManager != null)
				{
					m_clTableManager = clTableManager;
				}
				else
				{
					throw new LockModuleManagerException("There is not provided a valid table manager.");
				}

                // Create configuration directory
                if (Directory.Exists(strDirectoryBase) == false)
				{
					// The directory must exist because the log file is opened inside it below.
					Directory.CreateDirectory(strDirectoryBase);
				}
                m_strDirectoryBase = strDirectoryBase;

                // Create reference tables
                m_clLockModulesByExternalObjects = new Dictionary<UInt16,LockModule>();

                // Create timer callback methods
                m_clSendLockIndicationTriggerCallback = new TimerCallback(OnSendLockIndicationTrigger);

                // Create synchronization locks
                m_clSendLockIndicationLock = new Object();

                // Create timer reference table
                m_clTimerReferences = new List<Timer>();
                m_clPendingTimerTriggers = new Queue<TimerTrigger>();
                m_clSendOrderLock = new Object();

                // Open log file
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
                m_clLogFile.WriteLine("-------------------------------------------------", LogCategory.Info);

                // Register event handlers
                m_clBcuInterface.OnObjectUpdated += new BcuInterface.ObjectUpdatedEventHandler(m_clBcuInterface_OnObjectUpdated);
            }
            catch (Exception clException)
            {
                String strException = "Creating lock module manager failed.";
                throw new LockModuleManagerException(strException, clException);
            }
        }

        #endregion Constructor

        #region Methods

        #region Events

        public delegate void ExceptionOccuredEventHandler(Exception clException);
        public event ExceptionOccuredEventHandler OnExceptionOccured;
        /// <summary>
        /// Raises OnExceptionOccured; if nothing is subscribed, the exception is dropped.
        /// </summary>
        private void ExceptionOccured(Exception clException)
        {
            if (OnExceptionOccured != null)
			{
				OnExceptionOccured(clException);
			}
        }

        #endregion Events

        #region Events Listener

        /// <summary>
        /// Object numbers with no registered lock module are ignored. A registered object must
        /// carry exactly one byte, and its value is then scheduled rather than sent here. Errors go
        /// out through the exception event instead of back to the bus interface.
        /// </summary>
        private void m_clBcuInterface_OnObjectUpdated(Byte bObjectNumber, Byte[] abObjectValue)
        {
            try
            {
                LockModule clLockModule;
                
                if (m_clLockModulesByExternalObjects.TryGetValue((UInt16)bObjectNumber, out clLockModule) == true)
                {
                    if (abObjectValue.Length != 1)
					{
						// All lock objects must be one byte big ...
						String strException = "Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber;
						throw new LockModuleManagerException(strException);
					}

					SendLockIndicationTrigger(clLockModule, abObjectValue);
                }
            }
            catch (Exception clException)
            {
                String strException = "Processing of updated external object failed.";
                ExceptionOccured(new LockModuleManagerException(strException, clException));
            }
        }

        #endregion Events Listener

        #region Subroutines

        /// <summary>
        /// Reuses the first free timer slot or appends a new one, starts a timer that fires once
        /// right away (due time 0, no period) and queues the trigger. For example, with slots
        /// [timer, null, timer] the new timer takes slot 1.
        /// </summary>
        private void SendLockIndicationTrigger(LockModule clLockModule, Byte[] abObjectValue)
        {
            try
            {
                lock (m_clSendLockIndicationLock)
                {
                Boolean bFreeTimerReferenceFound = false;
                int sdwTimerReferencePosition;
                for (sdwTimerReferencePosition = 0; sdwTimerReferencePosition < m_clTimerReferences.Count; sdwTimerReferencePosition++)
                {
                    if (m_clTimerReferences[sdwTimerReferencePosition] == null)
                    {
                        bFreeTimerReferenceFound = true;
                        break;
                    }
                }
                if (bFreeTimerReferenceFound == false)
                {
                    // The loop ran up to Count, so this Insert appends one slot at the end; with
                    // three full slots it inserts at index 3.
                    m_clTimerReferences.Insert(sdwTimerReferencePosition, null);
                }

                TimerTrigger clTimerTrigger = new TimerTrigger();
                clTimerTrigger.sdwTimerReferencePosition = sdwTimerReferencePosition;
                clTimerTrigger.clLockModule = clLockModule;
                clTimerTrigger.abObjectValue = abObjectValue;

                // The timer may fire before the next lines run. Its callback first waits on
                // m_clSendLockIndicationLock, which is held here until the slot is filled and the
                // trigger is queued, so the callback always finds both.
                Timer clTimerReference = new Timer(m_clSendLockIndicationTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);
                
                m_clTimerReferences[sdwTimerReferencePosition] = clTimerReference;
                m_clPendingTimerTriggers.Enqueue(clTimerTrigger);
                }
            }
            catch (Exception clException)
            {
                String strException = "SendLockIndicationTrigger() failed.";
                throw new LockModuleManagerException(strException, clException);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread: it frees its own timer slot, then sends whichever trigger
        /// is oldest in the queue. Exactly one trigger is queued per timer and each timer fires
        /// once, so dequeues match queued triggers one for one.
        /// </summary>
        private void OnSendLockIndicationTrigger(Object clTimerTriggerAsObject)
        {
            try
            {
                if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
                {
                    TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

                    lock (m_clSendLockIndicationLock)
                    {
                    if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
					{
						// Disposing and nulling the slot lets a later update reuse this position.
						m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
						m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
					}
                    }

                    // Each callback sends the oldest queued trigger, one at a time, so sends keep
                    // bus order.
                    lock (m_clSendOrderLock)
                    {
                        TimerTrigger clNextTimerTrigger;
                        // The queue lock is taken only around the dequeue, so new updates can
                        // still be queued while a send is in progress.
                        lock (m_clSendLockIndicationLock)
                        {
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
            catch (Exception clException)
            {
                String strException = "OnSendLockIndicationTrigger() failed.";
                ExceptionOccured(new LockModuleManagerException(strException, clException));
            }
        }

        /// <summary>
        /// Sends the state a module starts with. That is the current value of its external object,
        /// read from the bus interface, or a zero byte when the module has no external object
        /// (0xFFFF). The zero byte still goes through the trigger mapping, so a LockOffReleaseOn
        /// module starts from 1 and a LockOnReleaseOff module from 0.
        /// </summary>
        private void SendFirstLockIndication(LockModule clLockModule)
        {
            try
            {
                Byte[] abObjectValue = new Byte[] { 0x00 };

                if (clLockModule.wObjectReferenceExternal != 0xFFFF)
				{
					Byte bObjectReferenceExternal = (Byte)clLockModule.wObjectReferenceExternal;
					
					abObjectValue = m_clBcuInterface.abGetObjectValue(bObjectReferenceExternal);

					if (abObjectValue.Length != 1)
					{
						// All lock objects must be one byte big ...
						String strException = "Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectReferenceExternal;
						throw new LockModuleManagerException(strException);
					}
				}

                SendLockIndication(clLockModule, abObjectValue);
            }
            catch (Exception clException)
            {
                String strException = "Sending first lock indication failed.";
                throw new LockModuleManagerException(strException, clException);
            }
        }

        /// <summary>
        /// Maps the raw value to a locking state by the module's trigger mode, checks the result,
        /// then logs it and writes it to the module's internal table object. The array is changed
        /// in place, so the caller's buffer holds the mapped value afterwards.
        /// </summary>
        private void SendLockIndication(LockModule clLockModule, Byte[] abObjectValue)
        {
            try
            {
                switch (clLockModule.enLockTrigger)
                {
                    case LockTrigger.LockOffReleaseOn:
                        // Keeps only bit 0 and inverts it: raw 0x01 or 0x03 gives 0, and raw 0x00
                        // or 0x02 gives 1.
                        abObjectValue[0] = (Byte)((abObjectValue[0] & 0x01) ^ 0x01);
                        break;
                    case LockTrigger.LockOnReleaseOff:
                        // Keeps bit 0 unchanged, since XOR with 0 does nothing: raw 0x03 gives 1
                        // and raw 0x02 gives 0.
                        abObjectValue[0] = (Byte)((abObjectValue[0] & 0x01) ^ 0x00);
                        break;
                    default:
                        throw new LockModuleManagerException("Invalid lock trigger mode: " + clLockModule.enLockTrigger);
                }

                // After masking the value is 0 or 1, but it must still name Released or Locked,
                // otherwise the send fails.
                switch ((LockingState)abObjectValue[0])
				{
					case LockingState.Released :
					case LockingState.Locked :
						break;
					default :
						throw new LockModuleManagerException("Invalid locking state: " + abObjectValue[0]);
				}

                // Modules without an internal object (0xFFFF) are still checked, but nothing is
                // logged or written for them.
                if (clLockModule.wObjectReferenceInternal != 0xFFFF)
                {
                    m_clLogFile.WriteLine(ToString() + ".SendLockIndication(); " + clLockModule.strCaption + "; " + (LockingState)abObjectValue[0], LogCategory.Info);
                    m_clTableManager.WriteObjectValue(clLockModule.wObjectReferenceInternal, abObjectValue);
                }
            }
            catch (Exception clException)
            {
                String strException = "Sending lock indication failed.";
                throw new LockModuleManagerException(strException, clException);
            }
        }

        /// <summary>
        /// Must run after construction and only once, because a second run finds the same external
        /// numbers already in the dictionary and throws. Only units whose exact type is LockModule
        /// are taken, so derived types are skipped. Every module gets its starting indication at
        /// once, with or without an external object.
        /// </summary>
        public void Init()
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".Init()", LogCategory.Info);
                
                // Search for all lock modules in configuration
                foreach (Page clPage in m_clConfiguration.clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(LockModule))
                        {
                            LockModule clLockModule = (LockModule)clInteractionUnit;
                            
                            // Register external object update events
                            if (clLockModule.wObjectReferenceExternal != 0xFFFF)
                            {
                                try
                                {
                                    m_clLockModulesByExternalObjects.Add(clLockModule.wObjectReferenceExternal, clLockModule);
                                }
                                catch (ArgumentException clException)
                                {
                                    // A duplicate external number stops Init. Modules handled
                                    // before it stay registered and have already received their
                                    // starting indication.
                                    String strException = "Communication object: " + clLockModule.wObjectReferenceExternal + " already exists in the dictionary: m_clLockModulesByExternalObjects.";
                                    throw new LockModuleManagerException(strException, clException);
                                }
                            }

                            SendFirstLockIndication(clLockModule);
                        }
                    }
                }
            }
            catch (Exception clException)
            {
                String strException = "Initializing lock module manager failed.";
                throw new LockModuleManagerException(strException, clException);
            }
        }

        #endregion Subroutines

        #endregion Methods
    }
}

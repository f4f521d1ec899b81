/*
 * Turns bus object updates into events for the interaction-unit state machine and drives its
 * processing. Updates from the BCU interface and the table manager are looked up in dictionaries
 * built from the configuration. Button updates are handed to one-shot timers, so preprocessing
 * runs on a pool thread, and then queued as events on a thread-safe queue. Process drains the
 * queue in batches under a lock and marks the current instance in shared instance memory, so
 * callbacks know which button they serve. Init must follow construction: it rebuilds the
 * dictionaries, initialises the state machine, queues a reset for each instance, processes those
 * resets and arms the self-rearming auto trigger.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using GenericCollection;

namespace VisualStateInterface
{
	public partial class StateMachine
	{
		#region Sub Types

		public delegate void ExceptionOccuredEventHandler(Exception clException);

		/// <summary>
		/// Raised for scene buttons from the LED callbacks, with the instance and whether storing
		/// starts, ends or is idle.
		/// </summary>
		public delegate void StoringSceneIndicationEventHandler(byte bInstance, SceneInformation enSceneInformation);
		public delegate void LockingIndicationEventHandler(byte bInstance, Locking.LockingState enLockingState);

		#endregion
		#region Variables

		/// <summary>
		/// Milliseconds per state machine tick: ButtonActionTimer multiplies tick counts by it and
		/// GetStaticConfiguration divides the scene delay by it.
		/// </summary>
		private const uint m_cdwTickTimeSpan = 5;
		/// <summary>
		/// Allowed range in milliseconds for the auto trigger interval; any requested value outside
		/// 20 to 1000, such as 10 or 2000, is replaced by the 50 ms default.
		/// </summary>
		private const uint m_cdwProcessAutoTriggerTimeSpanMin = 20;
		private const uint m_cdwProcessAutoTriggerTimeSpanMax = 1000;
		private const uint m_cdwProcessAutoTriggerTimeSpanDefault = 50;
		/// <summary>
		/// Created under the base directory given to the constructor and opened with the caller's
		/// log level.
		/// </summary>
		private const string m_cstrFileNameLogFile = "LogFile.txt";

		/// <summary>
		/// Only its processing flag is used: Process sets it around thermostat events and refuses
		/// to start while it is set.
		/// </summary>
		private InstanceMemory m_clInstanceMemoryThermostat;
		private CWrapperSMInteractionUnitLib.StateMachineInteractionUnitClass m_clStateMachineInteractionUnit;
		/// <summary>
		/// Buttons keyed by state machine instance. Two-button pairs occupy two consecutive
		/// instances, and the callbacks read the button of the current instance from here.
		/// </summary>
		private Dictionary<ushort, Configuration.InteractionUnit> m_clInteractionUnitsByInstances;
		/// <summary>
		/// Keyed by external BCU object number; holds scene value objects, static buttons and, for
		/// BeamIT shutter buttons, a copy registered at the next object number.
		/// </summary>
		private Dictionary<ushort, Configuration.InteractionUnit> m_clInteractionUnitsByExternalObjects;
		/// <summary>
		/// Keyed by internal table manager object number; holds the lock copies of buttons, whose
		/// updates become E_OBJECT_24_LOCK events.
		/// </summary>
		private Dictionary<ushort, Configuration.InteractionUnit> m_clInteractionUnitsByInternalObjects;
		/// <summary>
		/// Holds the instance being processed and a flag set only while Process hands that instance
		/// to the state machine; callbacks take the instance from here and refuse to run when the
		/// flag is clear.
		/// </summary>
		private InstanceMemory m_clInstanceMemoryInteractionUnit;
		private TimerCallback m_clCallbackButtonActionTimer;
		/// <summary>
		/// Scratch buffer with one byte per scene value object, used to stage stored scene values
		/// or freshly read bus values before they are merged into the scene buffer.
		/// </summary>
		private byte[] m_abTempBuffer;
		/// <summary>
		/// One byte per scene value object: either a real value or one of the markers Locked (no
		/// interaction), Deleted (pending) or Undeleted (requested).
		/// </summary>
		private byte[] m_abSceneBuffer;
		/// <summary>
		/// Cursor into the scene value objects for the request-next and write-next callbacks; the
		/// load, reload and selective-read callbacks reset it to 0 so each walk starts at the first
		/// object.
		/// </summary>
		private byte m_bCurrentSceneValue;
		/// <summary>
		/// Bit i is set when scene value object i receives a bus update, for indexes 0 to 15 only;
		/// ResetSceneUpdateFlags clears all bits.
		/// </summary>
		private ushort m_wSceneObjectUpdateFlags;
		/// <summary>
		/// Last locking state per instance, written by PreProcessLock and returned when the state
		/// machine reads the LOCK object.
		/// </summary>
		private byte[] m_abLockObjectValues;

		public event StoringSceneIndicationEventHandler OnStoringSceneIndication;
		private void StoringSceneIndication(byte bInstance, SceneInformation enSceneInformation)
		{
			// Raised from SetLedOn and SetLedOff for scene buttons; without a subscriber the
			// indication is dropped.
			if (this.OnStoringSceneIndication != null) this.OnStoringSceneIndication(bInstance, enSceneInformation);
		}

		public event LockingIndicationEventHandler OnLockingIndication;
		private void LockingIndication(byte bInstance, Locking.LockingState enLockingState)
		{
			// Raised from SetLedOn and SetLedOff for lockable buttons; without a subscriber
			// nothing happens.
			if (this.OnLockingIndication != null) this.OnLockingIndication(bInstance, enLockingState);
		}

		/// <summary>
		/// Raised on every auto trigger run with the milliseconds since the previous run.
		/// </summary>
		public event HeartBeatDelegate HeartBeat;

		/// <summary>
		/// Environment.TickCount of the previous run; it starts at 0, so the first heartbeat
		/// reports the raw tick count.
		/// </summary>
		private int m_sdwLastHeartBeat;

		private BcuInterfacing.BcuInterface m_clBcuInterface;
		private TableManagement.TableManager m_clTableManager;
		private Configuration.Config m_clConfiguration;

		private Configuration.GeneralSettings m_clGeneralSettings;
		private Configuration.SceneConfiguration m_clSceneConfiguration;
		/// <summary>
		/// Filled from BCU handlers, timer callbacks and state machine callbacks on different
		/// threads, and drained only by Process.
		/// </summary>
		private QueueThreadSafe<StateMachineEvent> m_clEventQueue;
		private TimerCallback m_clPreProcessGeneralTriggerCallback;
		/// <summary>
		/// Serialises PreProcessGeneral, so the event of one press and the event for its pair
		/// instance are queued with no other press's events between them.
		/// </summary>
		private object m_clPreProcessGeneralLock;
		private TimerCallback m_clPreProcessLockTriggerCallback;
		/// <summary>
		/// Same role for PreProcessLock, which also updates the lock values of both pair instances.
		/// </summary>
		private object m_clPreProcessLockLock;
		/// <summary>
		/// Holds each one-shot preprocessing timer until it has fired. A null entry is a free slot
		/// that the next trigger reuses, so the list only grows when every slot is busy. Keeping
		/// the reference also stops the timer from being collected before it fires.
		/// </summary>
		private List<Timer> m_clTimerReferences;
		/// <summary>
		/// One-shot timer created disarmed; Init arms it and each run rearms it at its end.
		/// </summary>
		private Timer m_clProcessAutoTrigger;
		private TimerCallback m_clCallbackProcessAutoTrigger;
		/// <summary>
		/// Lets only one Process run happen at a time, whether it is called from Init or from the
		/// auto trigger.
		/// </summary>
		private object m_clProcessLock;
		private uint m_dwProcessAutoTriggerTimeSpan;
		/// <summary>
		/// At most one pending action timer per instance; a new request for the same instance
		/// disposes the old timer first.
		/// </summary>
		private Dictionary<byte, ActionTimerTrigger> m_clRunningActionTimerTriggers;

		private string m_strDirectoryBase;
		private FileHandling.Logging.FileLoggerTxt m_clLogFile;

		public event ExceptionOccuredEventHandler OnExceptionOccured;
		private void ExceptionOccured(Exception clException)
		{
			// Reports failures from event handlers, timers and callbacks that have no caller to
			// throw to; without a subscriber they are dropped.
			if (this.OnExceptionOccured != null) this.OnExceptionOccured(clException);
		}

		#endregion
		#region Constructor

		/// <summary>
		/// Uses the 50 ms default auto trigger interval.
		/// </summary>
		public StateMachine(Configuration.Config clConfiguration, BcuInterfacing.BcuInterface clBcuInterface, TableManagement.TableManager clTableManager, string strDirectoryBase, FileHandling.Logging.LogLevel enLogLevel)
		{
			uint dwProcessAutoTriggerTimeSpan;

			dwProcessAutoTriggerTimeSpan = m_cdwProcessAutoTriggerTimeSpanDefault;

			clStateMachineConstructorCommon(clConfiguration, clBcuInterface, clTableManager, dwProcessAutoTriggerTimeSpan, strDirectoryBase, enLogLevel);
		}

		/// <summary>
		/// Takes the auto trigger interval in milliseconds; values outside 20 to 1000 fall back to
		/// 50.
		/// </summary>
		public StateMachine(Configuration.Config clConfiguration, BcuInterfacing.BcuInterface clBcuInterface, TableManagement.TableManager clTableManager, uint dwProcessAutoTriggerTimeSpan, string strDirectoryBase, FileHandling.Logging.LogLevel enLogLevel)
		{
			clStateMachineConstructorCommon(clConfiguration, clBcuInterface, clTableManager, dwProcessAutoTriggerTimeSpan, strDirectoryBase, enLogLevel);
		}

		/// <summary>
		/// Checks the three required collaborators, ensures the base directory exists, creates the
		/// queue, locks and timers, and opens the log. It then subscribes to both update events and
		/// builds the per-type instance memories. Any failure, including a null argument, surfaces
		/// as a VisualStateInterfaceException wrapping the cause.
		/// </summary>
		private void clStateMachineConstructorCommon(Configuration.Config clConfiguration, BcuInterfacing.BcuInterface clBcuInterface, TableManagement.TableManager clTableManager, uint dwProcessAutoTriggerTimeSpan, string strDirectoryBase, FileHandling.Logging.LogLevel enLogLevel)
		{
			string strErrorMessage;


			try
			{
				#region Input checks

				// configuration
				if (clConfiguration != null) this.m_clConfiguration = clConfiguration;
				else throw new Exceptions.VisualStateInterfaceException("There is not provided a valid configuration.");

				// msp interface
				if (clBcuInterface != null) this.m_clBcuInterface = clBcuInterface;
				else throw new Exceptions.VisualStateInterfaceException("There is not provided a valid MSP interface.");

				// table manager
				if (clTableManager != null) this.m_clTableManager = clTableManager;
				else throw new Exceptions.VisualStateInterfaceException("There is not provided a valid table manager.");

				// base directory
				if (System.IO.Directory.Exists(strDirectoryBase) == false) System.IO.Directory.CreateDirectory(strDirectoryBase);
				// The directory is created before the log file is opened inside it.
				this.m_strDirectoryBase = strDirectoryBase;

				// trigger time span
				if (dwProcessAutoTriggerTimeSpan >= m_cdwProcessAutoTriggerTimeSpanMin && dwProcessAutoTriggerTimeSpan <= m_cdwProcessAutoTriggerTimeSpanMax) this.m_dwProcessAutoTriggerTimeSpan = dwProcessAutoTriggerTimeSpan;
				else this.m_dwProcessAutoTriggerTimeSpan = m_cdwProcessAutoTriggerTimeSpanDefault;

				#endregion

				// Settings stay null until Init reads the configuration; the scene callbacks need
				// Init to have run.
				this.m_clGeneralSettings = null;
				this.m_clSceneConfiguration = null;

				this.m_clEventQueue = new QueueThreadSafe<StateMachineEvent>();

				// Each callback is created once and shared by every preprocessing timer.
				this.m_clPreProcessGeneralTriggerCallback = new TimerCallback(this.OnPreProcessGeneralTrigger);
				this.m_clPreProcessGeneralLock = new object();

				this.m_clPreProcessLockTriggerCallback = new TimerCallback(this.OnPreProcessLockTrigger);
				this.m_clPreProcessLockLock = new object();

				this.m_clTimerReferences = new List<Timer>();

				this.m_clCallbackProcessAutoTrigger = new TimerCallback(this.OnProcessAutoTrigger);
				// The infinite due time keeps the timer idle until Init calls Change.
				this.m_clProcessAutoTrigger = new Timer(this.m_clCallbackProcessAutoTrigger, null, Timeout.Infinite, Timeout.Infinite);
				this.m_clProcessLock = new object();

				this.m_clRunningActionTimerTriggers = new Dictionary<byte, ActionTimerTrigger>();

				this.m_clLogFile = new FileHandling.Logging.FileLoggerTxt(System.IO.Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
				// The separator line marks the start of each run in the log.
				this.m_clLogFile.WriteLine("-------------------------------------------------", FileHandling.Logging.LogCategory.Debug);

				// Both handlers only look up the object and then schedule or flag work, so the
				// thread raising the event does not run the state machine.
				this.m_clBcuInterface.OnObjectUpdated += new BcuInterfacing.BcuInterface.ObjectUpdatedEventHandler(this.m_clBcuInterface_OnObjectUpdated);
				this.m_clTableManager.OnObjectUpdated += new TableManagement.TableManager.ObjectUpdateEventHandler(this.m_clTableManager_OnObjectUpdated);

				clStateMachineConstructorInteractionUnit();
				clStateMachineConstructorThermostat();
			}
			catch (Exception clException)
			{
				strErrorMessage = "Creating state machine failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		#endregion

		#region BCU Events

		/// <summary>
		/// Handles an update of an external BCU object; objects not in the external dictionary are
		/// ignored. A button schedules an event through PreProcessGeneralTrigger without passing
		/// the value, which the state machine reads later through bReadObjectValue. A scene value
		/// object only sets its update flag. Errors are reported through ExceptionOccured rather
		/// than thrown back into the interface.
		/// </summary>
		private void m_clBcuInterface_OnObjectUpdated(byte bObjectNumber, byte[] abObjectValue)
		{
			Configuration.InteractionUnit clInteractionUnit;
			StateMachineButton clButton;
			Configuration.SceneConfiguration.SceneValueObject clSceneValueObject;
			string strErrorMessage;


			try
			{
				if (this.m_clInteractionUnitsByExternalObjects.TryGetValue((ushort)bObjectNumber, out clInteractionUnit) == true)
				{
					// Only one-byte values are accepted; a two-byte value for a registered object
					// is reported as an error and no event is queued.
					if (abObjectValue.Length != 1) throw new Exceptions.VisualStateInterfaceException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);

					// check interaction unit type
					if (clInteractionUnit.GetType() == typeof(StateMachineButton))
					{
						#region Button

						// Reached only when the runtime type is exactly StateMachineButton; a
						// subclass would take the unsupported branch.
						clButton = (StateMachineButton)clInteractionUnit;

						this.PreProcessGeneralTrigger(clButton);

						#endregion
					}
					else if (clInteractionUnit.GetType() == typeof(Configuration.SceneConfiguration.SceneValueObject))
					{
						clSceneValueObject = (Configuration.SceneConfiguration.SceneValueObject)clInteractionUnit;

						// Marks the scene object as updated. Nothing is queued; the scene read
						// callbacks check the flag later.
						PreProcessScene(clSceneValueObject);
					}
					else
					{
						// for additional unit interactions
						throw new Exceptions.VisualStateInterfaceException("Type not supported: " + clInteractionUnit.GetType());
					}
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "Processing of updated external object failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Handles an update of an internal object from the table manager. Numbers below 0x100 are
		/// rejected: 0x00FF is reported as invalid, while 0x0100 is looked up. Only registered lock
		/// copies of buttons lead to a lock event.
		/// </summary>
		private void m_clTableManager_OnObjectUpdated(ushort wObjectNumber, byte[] abObjectValue)
		{
			Configuration.InteractionUnit clInteractionUnit;
			StateMachineButton clButton;
			string strErrorMessage;


			try
			{
				if (wObjectNumber < 0x100) throw new Exceptions.VisualStateInterfaceException("Invalid internal object number: " + wObjectNumber);

				if (this.m_clInteractionUnitsByInternalObjects.TryGetValue(wObjectNumber, out clInteractionUnit) == true)
				{
					// The single byte carries the locking state that PreProcessLock checks.
					if (abObjectValue.Length != 1) throw new Exceptions.VisualStateInterfaceException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + wObjectNumber);

					// check interaction unit type
					if (clInteractionUnit.GetType() == typeof(StateMachineButton))
					{
						#region Button

						clButton = (StateMachineButton)clInteractionUnit;

						PreProcessLockTrigger(clButton, abObjectValue);

						#endregion
					}
					else
					{
						// for additional unit interactions
						throw new Exceptions.VisualStateInterfaceException("Type not supported: " + clInteractionUnit.GetType());
					}
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "Processing of updated internal object failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
		#region Trigger

		/// <summary>
		/// Claims a slot in the timer list and starts a one-shot timer that runs PreProcessGeneral
		/// on a pool thread, so the BCU handler returns at once. Claiming the slot and storing the
		/// timer happen under one list lock, so concurrent triggers never share a slot.
		/// </summary>
		private void PreProcessGeneralTrigger(StateMachineButton clButton)
		{
			bool boTimerReferenceListHasEmptySlot;
			int sdwI;
			TimerTrigger clTimerTrigger;
			Timer clTimer;
			string strErrorMessage;


			try
			{
				#region remember timers

				// search for empty slots in the timer reference list
				boTimerReferenceListHasEmptySlot = false;

				lock (this.m_clTimerReferences)
				{
				// Finds the first free slot; if none is free, the loop ends with sdwI equal to
				// Count.
				for (sdwI = 0; sdwI < m_clTimerReferences.Count; sdwI++)
				{
					if (m_clTimerReferences[sdwI] == null)
					{
						boTimerReferenceListHasEmptySlot = true;
						break;
					}
				}

				if (boTimerReferenceListHasEmptySlot == false)
				{
					// Inserting at Count appends: with three busy slots, the new timer goes to
					// index 3.
					this.m_clTimerReferences.Insert(sdwI, null);
				}

				#endregion

				clTimerTrigger = new TimerTrigger();
				clTimerTrigger.sdwTimerReferencePosition = sdwI;
				clTimerTrigger.clButton = clButton;

				// A due time of 0 fires at once and an infinite period fires only once; the
				// callback waits on the list lock until the next line has stored the timer.
				clTimer = new Timer(this.m_clPreProcessGeneralTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);
				this.m_clTimerReferences[sdwI] = clTimer;
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "PreProcessGeneralTrigger() failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		/// <summary>
		/// Timer callback: it frees the slot by disposing the timer, then preprocesses the button
		/// outside the list lock so other triggers are not held up.
		/// </summary>
		private void OnPreProcessGeneralTrigger(object clTimerTriggerAsObject)
		{
			TimerTrigger clTimerTrigger;
			string strErrorMessage;


			try
			{
				if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
				{
					#region dispose timer

					clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

					// The callback can run before the assignment into the slot has happened; the
					// list lock makes it wait until the slot is filled.
					lock (this.m_clTimerReferences)
					if (this.m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
					{
						// The slot is cleared so the next trigger can reuse it.
						this.m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
						this.m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
					}

					#endregion

					// Failures from here on are reported, since a pool thread has no caller.
					PreProcessGeneral(clTimerTrigger.clButton);
				}
				else throw new Exceptions.VisualStateInterfaceException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
			}
			catch (Exception clException)
			{
				strErrorMessage = "OnPreProcessGeneralTrigger() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Same slot and timer scheme as PreProcessGeneralTrigger, but the trigger also carries the
		/// object value that holds the lock state.
		/// </summary>
		private void PreProcessLockTrigger(StateMachineButton clButton, byte[] abObjectValue)
		{
			bool boTimerReferenceListHasEmptySlot;
			int sdwI;
			TimerTrigger clTimerTrigger;
			Timer clTimer;
			string strErrorMessage;


			try
			{
				#region remember timers

				// search for empty slots in the timer reference list
				boTimerReferenceListHasEmptySlot = false;

				lock (this.m_clTimerReferences)
				{
				for (sdwI = 0; sdwI < m_clTimerReferences.Count; sdwI++)
				{
					if (m_clTimerReferences[sdwI] == null)
					{
						boTimerReferenceListHasEmptySlot = true;
						break;
					}
				}

				if (boTimerReferenceListHasEmptySlot == false)
				{
					this.m_clTimerReferences.Insert(sdwI, null);
				}

				#endregion

				clTimerTrigger = new TimerTrigger();
				clTimerTrigger.sdwTimerReferencePosition = sdwI;
				clTimerTrigger.clButton = clButton;
				clTimerTrigger.abObjectValue = abObjectValue;

				// Fires once, immediately, on a pool thread; the timer is stored before the lock
				// is released so the callback finds it.
				clTimer = new Timer(this.m_clPreProcessLockTriggerCallback, clTimerTrigger, 0, Timeout.Infinite);
				this.m_clTimerReferences[sdwI] = clTimer;
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "PreProcessLockTrigger() failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		/// <summary>
		/// Timer callback for lock updates: it frees its slot, then hands the button and value to
		/// PreProcessLock.
		/// </summary>
		private void OnPreProcessLockTrigger(object clTimerTriggerAsObject)
		{
			TimerTrigger clTimerTrigger;
			string strErrorMessage;


			try
			{
				if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
				{
					#region dispose timer

					clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

					lock (this.m_clTimerReferences)
					if (this.m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
					{
						this.m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
						this.m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
					}

					#endregion

					// Errors from PreProcessLock, such as an invalid locking state, end up in
					// ExceptionOccured.
					PreProcessLock(clTimerTrigger.clButton, clTimerTrigger.abObjectValue);
				}
				else throw new Exceptions.VisualStateInterfaceException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
			}
			catch (Exception clException)
			{
				strErrorMessage = "OnPreProcessLockTrigger() failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		#endregion
		#region Preprocess

		/// <summary>
		/// Queues the button's event for its instance. For a two-button BeamIT shutter it also
		/// queues the same event for the neighbouring instance that shares the button's external
		/// object, so both halves of the pair see the press.
		/// </summary>
		private void PreProcessGeneral(StateMachineButton clButton)
		{
			StateMachineEventInteractionUnit clEvent, clEventShutter;
			Configuration.InteractionUnit clInteractionUnitPlus, clInteractionUnitMinus;
			string strErrorMessage;


			try
			{
				lock (m_clPreProcessGeneralLock)
				{
					clEvent = new StateMachineEventInteractionUnit();
					// Instances are stored as ushort but the state machine takes a byte; values
					// above 255 are truncated.
					clEvent.bInstance = (byte)clButton.wStateMachineInstance;
					clEvent.enEvent = clButton.enEventObject;
					this.AddEvent(clEvent);

					#region Shutter FAIR

					if ((clButton.enFunction == Configuration.ButtonFunction.ShutterUpBeamIT || clButton.enFunction == Configuration.ButtonFunction.ShutterDownBeamIT) && clButton.enControlPhilosophy == Configuration.ButtonControlPhilosophy.TwoButton)
					{
						clEventShutter = new StateMachineEventInteractionUnit();
						clEventShutter.enEvent = clEvent.enEvent;

						// The byte casts wrap: instance 255 looks for 0 as its upper neighbour,
						// and instance 0 looks for 255 as its lower one.
						this.m_clInteractionUnitsByInstances.TryGetValue((ushort)((byte)(clEvent.bInstance + 1)), out clInteractionUnitPlus);
						this.m_clInteractionUnitsByInstances.TryGetValue((ushort)((byte)(clEvent.bInstance - 1)), out clInteractionUnitMinus);

						try
						{
							// The upper neighbour is checked first. Both halves of a pair come
							// from one configured button and so share the external reference. If
							// neither neighbour matches, the press is reported as an error,
							// although the first event is already queued.
							if (clInteractionUnitPlus != null && clInteractionUnitPlus.wObjectReferenceExternal == this.m_clInteractionUnitsByInstances[clEvent.bInstance].wObjectReferenceExternal)
							{
								clEventShutter.bInstance = (byte)(clEvent.bInstance + 1);
								AddEvent(clEventShutter);
							}
							else if (clInteractionUnitMinus != null && clInteractionUnitMinus.wObjectReferenceExternal == this.m_clInteractionUnitsByInstances[clEvent.bInstance].wObjectReferenceExternal)
							{
								clEventShutter.bInstance = (byte)(clEvent.bInstance - 1);
								AddEvent(clEventShutter);
							}
							else throw new Exceptions.VisualStateInterfaceException("No valid shutter FAIR instance pair found.");
						}
						catch (KeyNotFoundException clException)
						{
							throw new Exceptions.VisualStateInterfaceException("Instance: " + clEvent.bInstance + " not found in dictionary: m_clInteractionUnitsByInstances", clException);
						}
					}

					#endregion
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "Preprocessing general failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		/// <summary>
		/// Records that a scene value object changed by setting the bit of its index in
		/// m_wSceneObjectUpdateFlags. Only the first object with the matching external reference is
		/// marked.
		/// </summary>
		private void PreProcessScene(Configuration.SceneConfiguration.SceneValueObject clSceneValueObject)
		{
			byte bI;
			string strErrorMessage;


			try
			{
				for (bI = 0; bI < this.m_clSceneConfiguration.aclSceneValueObjects.Length; bI++)
				{
					if (this.m_clSceneConfiguration.aclSceneValueObjects[bI].wObjectReferenceExternal == clSceneValueObject.wObjectReferenceExternal)
					{
						// A match at index 3 sets 0x0008; indexes above 15 shift past the 16 bits
						// of the ushort and leave the flags unchanged.
						this.m_wSceneObjectUpdateFlags |= (ushort)(1 << bI);
						break;
					}
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "Preprocessing scene failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		/// <summary>
		/// Checks the locking state in the first byte, records it for the instance and queues the
		/// button's lock event. For a two-button pair, the neighbouring instance that shares the
		/// internal object gets the same state and event.
		/// </summary>
		private void PreProcessLock(StateMachineButton clButton, byte[] abObjectValue)
		{
			Locking.LockingState enLockingState;
			StateMachineEventInteractionUnit clEvent, clEventLock;
			Configuration.InteractionUnit clInteractionUnitPlus, clInteractionUnitMinus;
			string strErrorMessage;


			try
			{
				lock (m_clPreProcessLockLock)
				{
					// Only the first byte is read; the handler has already required a width of
					// one.
					enLockingState = (Locking.LockingState)abObjectValue[0];

					switch (enLockingState)
					{
						case Locking.LockingState.Released:
						case Locking.LockingState.Locked:
							break;
						default:
							throw new Exceptions.VisualStateInterfaceException("Invalid locking state: " + enLockingState);
					}

					// Stored before the event is queued, so when the state machine reads the LOCK
					// object it sees the new state.
					this.m_abLockObjectValues[clButton.wStateMachineInstance] = (byte)enLockingState;

					clEvent = new StateMachineEventInteractionUnit();
					clEvent.bInstance = (byte)clButton.wStateMachineInstance;
					clEvent.enEvent = clButton.enEventObject;
					this.AddEvent(clEvent);

					#region Two-button philosophy

					// Unlike PreProcessGeneral, the pair check here uses the internal reference,
					// because lock updates arrive on internal objects. Any two-button button
					// qualifies, not only shutters.
					if (clButton.enControlPhilosophy == Configuration.ButtonControlPhilosophy.TwoButton)
					{
						clEventLock = new StateMachineEventInteractionUnit();
						clEventLock.enEvent = clEvent.enEvent;

						// The byte casts wrap around at 0 and 255, as in PreProcessGeneral.
						this.m_clInteractionUnitsByInstances.TryGetValue((ushort)((byte)(clEvent.bInstance + 1)), out clInteractionUnitPlus);
						this.m_clInteractionUnitsByInstances.TryGetValue((ushort)((byte)(clEvent.bInstance - 1)), out clInteractionUnitMinus);

						try
						{
							if (clInteractionUnitPlus != null && clInteractionUnitPlus.wObjectReferenceInternal == this.m_clInteractionUnitsByInstances[clEvent.bInstance].wObjectReferenceInternal)
							{
								this.m_abLockObjectValues[clEvent.bInstance + 1] = (byte)enLockingState;

								clEventLock.bInstance = (byte)(clEvent.bInstance + 1);
								AddEvent(clEventLock);
							}
							else if (clInteractionUnitMinus != null && clInteractionUnitMinus.wObjectReferenceInternal == this.m_clInteractionUnitsByInstances[clEvent.bInstance].wObjectReferenceInternal)
							{
								this.m_abLockObjectValues[clEvent.bInstance - 1] = (byte)enLockingState;
								
								clEventLock.bInstance = (byte)(clEvent.bInstance - 1);
								AddEvent(clEventLock);
							}
							else throw new Exceptions.VisualStateInterfaceException("No valid 2-button philosophy instance pair found.");
						}
						catch (KeyNotFoundException clException)
						{
							throw new Exceptions.VisualStateInterfaceException("Instance: " + clEvent.bInstance + " not found in dictionary: m_clInteractionUnitsByInstances", clException);
						}
					}

					#endregion
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "Preprocessing locking failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		#endregion
		#region Read configuration

		/// <summary>
		/// General settings are read first because ReadConfigurationInteractionUnits uses them to
		/// assign two-button functions. Scene value objects are registered before buttons, so a
		/// button that reuses a scene object number is reported as a duplicate.
		/// </summary>
		private void ReadConfiguration()
		{
			string strErrorMessage;


			try
			{
				ReadConfigurationGeneralSettings();
				ReadConfigurationSceneConfiguration();
				ReadConfigurationInteractionUnits();
			}
			catch (Exception clException)
			{
				strErrorMessage = "Reading configuration failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		/// <summary>
		/// Scans the top-level units of every page; if several GeneralSettings blocks exist the
		/// last one wins, and having none is an error.
		/// </summary>
		private void ReadConfigurationGeneralSettings()
		{
			string strErrorMessage;


			try
			{
				this.m_clGeneralSettings = null;
				foreach (Configuration.Page clPage in m_clConfiguration.clPages)
				{
					foreach (Configuration.InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
					{
						// GeneralSettings
						if (clInteractionUnit.GetType() == typeof(Configuration.GeneralSettings))
						{
							m_clGeneralSettings = (Configuration.GeneralSettings)clInteractionUnit;
						}
					}
				}


				if (this.m_clGeneralSettings == null) throw new Exceptions.VisualStateInterfaceException("Configuration does not contain block: GeneralSettings.");
			}
			catch (Exception clException)
			{
				strErrorMessage = "Reading general settings failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		/// <summary>
		/// Finds the scene configuration (the last one wins), registers its scene value objects by
		/// external object number and sizes the scene and temp buffers to its object count. Without
		/// a scene block, an empty default configuration is used.
		/// </summary>
		private void ReadConfigurationSceneConfiguration()
		{
			string strErrorMessage;


			try
			{
				this.m_clSceneConfiguration = null;
				foreach (Configuration.Page clPage in m_clConfiguration.clPages)
				{
					foreach (Configuration.InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
					{
						// SceneConfiguration
						if (clInteractionUnit.GetType() == typeof(Configuration.SceneConfiguration))
						{
							m_clSceneConfiguration = (Configuration.SceneConfiguration)clInteractionUnit;
						}
					}
				}

				if (this.m_clSceneConfiguration != null)
				{
					foreach (Configuration.SceneConfiguration.SceneValueObject clSceneValueObject in m_clSceneConfiguration.aclSceneValueObjects)
					{
						try
						{
							// Objects with the invalid reference are skipped; a duplicate number
							// raises ArgumentException, which is turned into a readable error.
							if (clSceneValueObject.wObjectReferenceExternal != Configuration.InteractionUnit.cwInvalidReference) this.m_clInteractionUnitsByExternalObjects.Add(clSceneValueObject.wObjectReferenceExternal, clSceneValueObject);
						}
						catch (ArgumentException clException)
						{
							throw new Exceptions.VisualStateInterfaceException("Communication object: " + clSceneValueObject.wObjectReferenceExternal + " already exists in the dictionary: m_clInteractionUnitsByExternalObjects", clException);
						}
					}
				}
				else this.m_clSceneConfiguration = new Configuration.SceneConfiguration();

				// Both buffers have one byte per scene value object, and the scene callbacks index
				// them in step with aclSceneValueObjects.
				this.m_abSceneBuffer = new byte[m_clSceneConfiguration.aclSceneValueObjects.Length];
				this.m_abTempBuffer = new byte[m_clSceneConfiguration.aclSceneValueObjects.Length];
			}
			catch (Exception clException)
			{
				strErrorMessage = "Reading scene settings failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		/// <summary>
		/// Collects buttons from pages and from containers one level down, then registers state
		/// machine buttons in the instance, external and internal dictionaries. Each two-button
		/// button becomes two instances with opposite functions. One-button buttons are registered
		/// only for functions the state machine handles. Any duplicate object or instance number
		/// aborts the read.
		/// </summary>
		private void ReadConfigurationInteractionUnits()
		{
			List<Configuration.TButton> clButtons;
			StateMachineButton clButtonStatic, clButtonAdditional;
			StateMachineButton clButtonAllocated;
			bool boIrBuiltIn;
			string strErrorMessage;


			try
			{
				clButtons = new List<Configuration.TButton>();

				// find buttons
				foreach (Configuration.Page clPage in m_clConfiguration.clPages)
				{
					foreach (Configuration.InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
					{
						if (clInteractionUnit.GetType() == typeof(Configuration.TButton))
						{
							// TButton
							clButtons.Add((Configuration.TButton)clInteractionUnit);
						}
						else if (clInteractionUnit.GetType() == typeof(Configuration.TContainer))
						{
							// TContainer
							foreach (Configuration.InteractionUnit clInteractionUnitSub in clInteractionUnit.clInteractionUnits)
							{
								// Only direct children of a container are searched; deeper nesting
								// is not visited.
								if (clInteractionUnitSub.GetType() == typeof(Configuration.TButton))
								{
									clButtons.Add((Configuration.TButton)clInteractionUnitSub);
								}
							}
						}
					}
				}

				// process buttons
				foreach (Configuration.TButton clButton in clButtons)
				{
					if (clButton.enControlPhilosophy == Configuration.ButtonControlPhilosophy.TwoButton)
					{
						#region Two-button philosophy

						// allocate static button object of two object button
						clButtonStatic = new StateMachineButton(clButton);
						clButtonAdditional = new StateMachineButton(clButton);
						// The second half takes the next instance: static instance 4 gets
						// additional instance 5.
						clButtonAdditional.wStateMachineInstance++;

						// customize additional button
						clButtonAdditional.enLockBehavior = Configuration.LockBehavior.KeepStateAndLock;
						// The additional half keeps its state when locked and does not send on
						// unlock.
						clButtonAdditional.boSendOnUnlock = false;

						switch (clButton.enFunction)
						{
							case Configuration.ButtonFunction.SwitchTwoButton:

								// With the left function set to On, the static half switches on
								// and the additional half off; otherwise the roles swap.
								if (this.m_clGeneralSettings.enButtonFunctionLeft == Configuration.ButtonFunctionLeft.On)
								{
									// buttons are in forwards/backwards mode

									clButtonStatic.enFunction = Configuration.ButtonFunction.SwitchOn;
									clButtonAdditional.enFunction = Configuration.ButtonFunction.SwitchOff;
								}
								else
								{
									// buttons are in backwards/forwards mode

									clButtonStatic.enFunction = Configuration.ButtonFunction.SwitchOff;
									clButtonAdditional.enFunction = Configuration.ButtonFunction.SwitchOn;
								}

								break;

							case Configuration.ButtonFunction.ShutterTwoButton:

								if (this.m_clGeneralSettings.enButtonFunctionLeft == Configuration.ButtonFunctionLeft.On)
								{
									// buttons are in forwards/backwards mode

									if (this.m_clGeneralSettings.enShutterPhilosophy == Configuration.ShutterPhilosophy.EIB)
									{
										// The shutter philosophy picks between the EIB and BeamIT
										// function codes; the left function decides which half
										// moves up.
										clButtonStatic.enFunction = Configuration.ButtonFunction.ShutterUpEIB;
										clButtonAdditional.enFunction = Configuration.ButtonFunction.ShutterDownEIB;
									}
									else
									{
										clButtonStatic.enFunction = Configuration.ButtonFunction.ShutterUpBeamIT;
										clButtonAdditional.enFunction = Configuration.ButtonFunction.ShutterDownBeamIT;
									}
								}
								else
								{
									// buttons are in backwards/forwards mode

									if (this.m_clGeneralSettings.enShutterPhilosophy == Configuration.ShutterPhilosophy.EIB)
									{
										clButtonStatic.enFunction = Configuration.ButtonFunction.ShutterDownEIB;
										clButtonAdditional.enFunction = Configuration.ButtonFunction.ShutterUpEIB;
									}
									else
									{
										clButtonStatic.enFunction = Configuration.ButtonFunction.ShutterDownBeamIT;
										clButtonAdditional.enFunction = Configuration.ButtonFunction.ShutterUpBeamIT;
									}
								}

								break;

							default:

								// Only the two two-button functions are valid for this control
								// philosophy.
								throw new Exceptions.VisualStateInterfaceException("Unknown function for 2-button philosophy: " + clButton.enFunction);
						}

						#region Remember configuration

						try
						{
							// Only the static half is registered on the external object, so bus
							// updates always arrive as the static half; PreProcessGeneral forwards
							// them to the other half only for BeamIT shutters.
							if (clButtonStatic.wObjectReferenceExternal != Configuration.InteractionUnit.cwInvalidReference) this.m_clInteractionUnitsByExternalObjects.Add(clButtonStatic.wObjectReferenceExternal, clButtonStatic);
						}
						catch (ArgumentException clException)
						{
							throw new Exceptions.VisualStateInterfaceException("Communication object: " + clButtonStatic.wObjectReferenceExternal + " already exists in the dictionary: m_clInteractionUnitsByExternalObjects", clException);
						}

						clButtonAllocated = null;
						try
						{
							if (clButtonStatic.enFunction == Configuration.ButtonFunction.ShutterUpBeamIT || clButtonStatic.enFunction == Configuration.ButtonFunction.ShutterDownBeamIT)
							{
								// BeamIT shutters use a second external object: a copy of the
								// static button is registered at the next object number and raises
								// E_OBJECT_01_SHUTTER.
								clButtonAllocated = new StateMachineButton(clButtonStatic);

								// set internal button type
								clButtonAllocated.enEventObject = VisualStateInterface.Definitions.InteractionUnit.Events.E_OBJECT_01_SHUTTER;

								// A button on external object 0x20 gets a shutter copy on 0x21.
								if (clButtonAllocated.wObjectReferenceExternal != Configuration.InteractionUnit.cwInvalidReference)
								{
									// increment rolling shutter object number for shutter FAIR objects
									clButtonAllocated.wObjectReferenceExternal++;

									// add to configuration
									this.m_clInteractionUnitsByExternalObjects.Add(clButtonAllocated.wObjectReferenceExternal, clButtonAllocated);
								}
							}
						}
						catch (ArgumentException clException)
						{
							throw new Exceptions.VisualStateInterfaceException("Communication object: " + clButtonAllocated.wObjectReferenceExternal + " already exists in the dictionary: m_clInteractionUnitsByExternalObjects", clException);
						}

						clButtonAllocated = null;
						try
						{
							if (clButtonStatic.wObjectReferenceInternal != Configuration.InteractionUnit.cwInvalidReference)
							{
								// A copy on the internal object turns table manager updates into
								// E_OBJECT_24_LOCK events for this instance.
								clButtonAllocated = new StateMachineButton(clButtonStatic);

								// set internal button type
								clButtonAllocated.enEventObject = VisualStateInterface.Definitions.InteractionUnit.Events.E_OBJECT_24_LOCK;

								// add to configuration
								this.m_clInteractionUnitsByInternalObjects.Add(clButtonAllocated.wObjectReferenceInternal, clButtonAllocated);
							}
						}
						catch (ArgumentException clException)
						{
							throw new Exceptions.VisualStateInterfaceException("Communication object: " + clButtonAllocated.wObjectReferenceInternal + " already exists in the dictionary: m_clInteractionUnitsByInternalObjects", clException);
						}

						try
						{
							// Both halves go into the instance dictionary, which Init uses to send
							// a reset to each instance.
							this.m_clInteractionUnitsByInstances.Add(clButtonStatic.wStateMachineInstance, clButtonStatic);
						}
						catch (ArgumentException clException)
						{
							throw new Exceptions.VisualStateInterfaceException("Instance: " + clButtonStatic.wStateMachineInstance + " already exists in the dictionary: m_clInteractionUnitsByInstances", clException);
						}

						try
						{
							this.m_clInteractionUnitsByInstances.Add(clButtonAdditional.wStateMachineInstance, clButtonAdditional);
						}
						catch (ArgumentException clException)
						{
							throw new Exceptions.VisualStateInterfaceException("Instance: " + clButtonAdditional.wStateMachineInstance + " already exists in the dictionary: m_clInteractionUnitsByInstances", clException);
						}

						#endregion

						#endregion
					}
					else
					{
						#region One-button philosophy

						// One-button buttons keep their configured function and are registered
						// only for functions marked as built in.
						clButtonStatic = new StateMachineButton(clButton);

						boIrBuiltIn = false;
						switch (clButton.enFunction)
						{
							case Configuration.ButtonFunction.SwitchToggle:
							case Configuration.ButtonFunction.SwitchOn:
							case Configuration.ButtonFunction.SwitchOff:
							case Configuration.ButtonFunction.SendValue8bit:
							case Configuration.ButtonFunction.PushOnReleaseOff:
							case Configuration.ButtonFunction.PushOffReleaseOn:
							case Configuration.ButtonFunction.DimOnBrighter:
							case Configuration.ButtonFunction.ShutterUpEIB:
							case Configuration.ButtonFunction.ShutterDownEIB:
							case Configuration.ButtonFunction.ShutterUpBeamIT:
							case Configuration.ButtonFunction.ShutterDownBeamIT:
							case Configuration.ButtonFunction.Scene1:
							case Configuration.ButtonFunction.Scene2:
							case Configuration.ButtonFunction.Scene3:
							case Configuration.ButtonFunction.Scene4:
							case Configuration.ButtonFunction.Scene5:
							case Configuration.ButtonFunction.Scene6:
							case Configuration.ButtonFunction.Scene7:
							case Configuration.ButtonFunction.Scene8:
							case Configuration.ButtonFunction.SceneRecall:
							case Configuration.ButtonFunction.SceneRecallSave:
							case Configuration.ButtonFunction.DimOffDarker:

								// Functions marked here are registered. Functions without a state machine
								// rule are accepted but not registered, and any other value is an error.
								boIrBuiltIn = true;
								break;

							case Configuration.ButtonFunction.Navigation:
							case Configuration.ButtonFunction.Browser:
							case Configuration.ButtonFunction.ValueSet:
							case Configuration.ButtonFunction.SwitchControl:
							case Configuration.ButtonFunction.ThermostatControl:
							case Configuration.ButtonFunction.Generic:

								// These functions are accepted but get no state machine instance.
								boIrBuiltIn = false;
								break;

							default:

								throw new Exceptions.VisualStateInterfaceException("Unknown function for 1 button philosophy: " + clButton.enFunction);
						}

						// Registration mirrors the two-button case for a single instance,
						// including the BeamIT shutter copy and the lock copy.
						if (boIrBuiltIn == true)
						{
							try
							{
								if (clButtonStatic.wObjectReferenceExternal != Configuration.InteractionUnit.cwInvalidReference) this.m_clInteractionUnitsByExternalObjects.Add(clButtonStatic.wObjectReferenceExternal, clButtonStatic);
							}
							catch (ArgumentException clException)
							{
								throw new Exceptions.VisualStateInterfaceException("Communication object: " + clButtonStatic.wObjectReferenceExternal + " already exists in the dictionary: m_clInteractionUnitsByExternalObjects", clException);
							}

							clButtonAllocated = null;
							try
							{
								if (clButtonStatic.enFunction == Configuration.ButtonFunction.ShutterUpBeamIT || clButtonStatic.enFunction == Configuration.ButtonFunction.ShutterDownBeamIT)
								{
									clButtonAllocated = new StateMachineButton(clButtonStatic);

									// set internal button type
									clButtonAllocated.enEventObject = VisualStateInterface.Definitions.InteractionUnit.Events.E_OBJECT_01_SHUTTER;

									if (clButtonAllocated.wObjectReferenceExternal != Configuration.InteractionUnit.cwInvalidReference)
									{
										// increment rolling shutter object number for shutter FAIR objects
										clButtonAllocated.wObjectReferenceExternal++;

										// add to configuration
										this.m_clInteractionUnitsByExternalObjects.Add(clButtonAllocated.wObjectReferenceExternal, clButtonAllocated);
									}
								}
							}
							catch (ArgumentException clException)
							{
								throw new Exceptions.VisualStateInterfaceException("Communication object: " + clButtonAllocated.wObjectReferenceExternal + " already exists in the dictionary: m_clInteractionUnitsByExternalObjects", clException);
							}

							clButtonAllocated = null;
							try
							{
								if (clButtonStatic.wObjectReferenceInternal != Configuration.InteractionUnit.cwInvalidReference)
								{
									clButtonAllocated = new StateMachineButton(clButtonStatic);

									// set internal button type
									clButtonAllocated.enEventObject = VisualStateInterface.Definitions.InteractionUnit.Events.E_OBJECT_24_LOCK;

									// add to configuration
									this.m_clInteractionUnitsByInternalObjects.Add(clButtonAllocated.wObjectReferenceInternal, clButtonAllocated);
								}
							}
							catch (ArgumentException clException)
							{
								throw new Exceptions.VisualStateInterfaceException("Communication object: " + clButtonAllocated.wObjectReferenceInternal + " already exists in the dictionary: m_clInteractionUnitsByInternalObjects", clException);
							}

							try
							{
								this.m_clInteractionUnitsByInstances.Add(clButtonStatic.wStateMachineInstance, clButtonStatic);
							}
							catch (ArgumentException clException)
							{
								throw new Exceptions.VisualStateInterfaceException("Instance: " + clButtonStatic.wStateMachineInstance + " already exists in the dictionary: m_clInteractionUnitsByInstances", clException);
							}
						}

						#endregion
					}
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "Reading interaction units failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		#endregion
		#region Process

		/// <summary>
		/// Auto trigger callback: it reports the heartbeat, processes queued events if there are
		/// any and rearms the one-shot timer.
		/// </summary>
		private void OnProcessAutoTrigger(object clDummyObject)
		{
			int sdwTickCount;
			int sdwTicksSinceLastHeartBeat;


			sdwTickCount = Environment.TickCount;
			// Integer subtraction stays correct when TickCount wraps: going from int.MaxValue to
			// int.MinValue gives 1.
			sdwTicksSinceLastHeartBeat = sdwTickCount - m_sdwLastHeartBeat;

			if (this.HeartBeat != null) HeartBeat(sdwTicksSinceLastHeartBeat);

			m_sdwLastHeartBeat = sdwTickCount;

			if (this.sdwGetCountOfPendingEvents() > 0)
			{
				Process();
			}

			// Rearming at the end means runs never overlap through this timer, and the interval
			// counts from the end of each run.
			this.m_clProcessAutoTrigger.Change(m_dwProcessAutoTriggerTimeSpan, Timeout.Infinite);
		}

		/// <summary>
		/// Drains the queued events under m_clProcessLock. Each interaction-unit event is handed to
		/// the state machine with its instance set in shared instance memory. Failures are
		/// reported, not thrown.
		/// </summary>
		private void Process()
		{
			byte bErrorCode;
			StateMachineEvent clEvent;
			int sdwCountOfPendingEvents;
			byte bVsInteractionUnitEvent;
			string strErrorMessage;


			try
			{
				lock (m_clProcessLock)
				{
					// safety net
					if (m_clInstanceMemoryInteractionUnit.boIsProcessing == true || m_clInstanceMemoryThermostat.boIsProcessing == true) throw new Exceptions.VisualStateInterfaceException("State machine was processed more than one time simultaneously.");

					// The count is taken once, so events that callbacks queue during this run wait
					// for the next run.
					sdwCountOfPendingEvents = this.sdwGetCountOfPendingEvents();

					while (sdwCountOfPendingEvents > 0)
					{
						clEvent = this.m_clEventQueue.Dequeue();
						sdwCountOfPendingEvents--;

						// check event type
						if (clEvent.GetType() == typeof(StateMachineEventInteractionUnit))
						{
							#region Interaction Unit

							try
							{
								// assign memory
								m_clInstanceMemoryInteractionUnit.boIsProcessing = true;
								// Set before the state machine runs so its callbacks can find the
								// current instance; it is cleared in finally, even on error.
								m_clInstanceMemoryInteractionUnit.bInstance = clEvent.bInstance;

								#region Log event

								// Since the instance is a byte, only 255 is rejected.
								if (clEvent.bInstance > 254) throw new Exceptions.VisualStateInterfaceException("Invalid instance number: " + clEvent.bInstance.ToString("D"));

								this.m_clLogFile.WriteLine(this.ToString() + ".Process(); event: " + ((StateMachineEventInteractionUnit)clEvent).enEvent + "; instance: " + clEvent.bInstance, FileHandling.Logging.LogCategory.Debug);

								#endregion
								#region Safety code

								// guard visual state inputs
								bVsInteractionUnitEvent = (byte)((StateMachineEventInteractionUnit)clEvent).enEvent;

								#endregion

								// processing visual state
								this.m_clStateMachineInteractionUnit.Process(ref clEvent.bInstance, ref bVsInteractionUnitEvent, out bErrorCode);

								// Any status other than Success aborts the run. The failed event
								// has already been dequeued and is not retried; events after it
								// stay queued for the next run.
								if (bErrorCode != (byte)VisualStateInterface.Definitions.Common.StatusCodes.Success) throw new Exceptions.VisualStateInterfaceException("Visual state error code: " + (VisualStateInterface.Definitions.Common.StatusCodes)bErrorCode);
							}
							catch (Exception clException)
							{
								strErrorMessage = "Processing event failed: " + ((StateMachineEventInteractionUnit)clEvent);
								throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
							}
							finally
							{
								// de-assign memory
								m_clInstanceMemoryInteractionUnit.boIsProcessing = false;
							}

							#endregion
						}
						else if (clEvent.GetType() == typeof(StateMachineEventThermostat))
						{
							#region Thermostat

							try
							{
								// assign memory
								m_clInstanceMemoryThermostat.boIsProcessing = true;
								m_clInstanceMemoryThermostat.bInstance = clEvent.bInstance;

								#region Log event

								if (clEvent.bInstance > 8) throw new Exceptions.VisualStateInterfaceException("Invalid instance number: " + clEvent.bInstance.ToString("D"));

								#endregion
							}
							catch (Exception clException)
							{
								strErrorMessage = "Processing event failed: " + ((StateMachineEventThermostat)clEvent);
								throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
							}
							finally
							{
								// de-assign memory
								m_clInstanceMemoryThermostat.boIsProcessing = false;
							}

							#endregion
						}
						else throw new Exceptions.VisualStateInterfaceException("Unknown event type: " + clEvent);
					}
				}
			}
			catch (Exception clException)
			{
				strErrorMessage = "Processing state machine failed.";
				ExceptionOccured(new Exceptions.VisualStateInterfaceException(strErrorMessage, clException));
			}
		}

		/// <summary>
		/// Public entry for queueing events from any thread; the next Process run handles them.
		/// </summary>
		public void AddEvent(StateMachineEvent clEvent)
		{
			string strErrorMessage;


			try
			{
				this.m_clEventQueue.Enqueue(clEvent);
			}
			catch (Exception clException)
			{
				strErrorMessage = "Adding event failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		/// <summary>
		/// Number of queued events; the auto trigger skips Process when it is 0.
		/// </summary>
		public int sdwGetCountOfPendingEvents()
		{
			string strErrorMessage;


			try
			{
				return this.m_clEventQueue.Count;
			}
			catch (Exception clException)
			{
				strErrorMessage = "Getting count of pending events failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		/// <summary>
		/// Rebuilds everything from the configuration and starts processing. It can be called
		/// again: the dictionaries and the queue are cleared first, so stale registrations and
		/// events do not survive.
		/// </summary>
		public void Init()
		{
			byte bErrorCode;
			StateMachineEventInteractionUnit clEvent;
			string strErrorMessage;


			try
			{
				// clear configuration
				this.m_clInteractionUnitsByExternalObjects.Clear();
				this.m_clInteractionUnitsByInternalObjects.Clear();
				this.m_clInteractionUnitsByInstances.Clear();

				// clear events
				this.m_clEventQueue.Clear();

				// read configuration
				this.ReadConfiguration();

				// initialize state machine
				this.m_clStateMachineInteractionUnit.Init(out bErrorCode);
				// A non-success status from the state machine's own initialisation aborts Init
				// before any reset is queued.
				if (bErrorCode != (byte)VisualStateInterface.Definitions.Common.StatusCodes.Success) throw new Exceptions.VisualStateInterfaceException("Visual state error code: " + (VisualStateInterface.Definitions.Common.StatusCodes)bErrorCode);

				// add reset events
				foreach (ushort wInstance in this.m_clInteractionUnitsByInstances.Keys)
				{
					// One SE_RESET per registered instance, including both halves of two-button
					// pairs; the Process call that follows handles them synchronously, before the
					// auto trigger is armed.
					clEvent = new StateMachineEventInteractionUnit();
					clEvent.bInstance = (byte)wInstance;
					clEvent.enEvent = VisualStateInterface.Definitions.InteractionUnit.Events.SE_RESET;

					AddEvent(clEvent);
				}

				// process events
				Process();

				// start auto processing
				this.m_clProcessAutoTrigger.Change(m_dwProcessAutoTriggerTimeSpan, Timeout.Infinite);
			}
			catch (Exception clException)
			{
				strErrorMessage = "Initialization of state machine failed.";
				throw new Exceptions.VisualStateInterfaceException(strErrorMessage, clException);
			}
		}

		#endregion
	}
}

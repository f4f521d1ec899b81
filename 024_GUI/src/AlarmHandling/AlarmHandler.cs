/*
 * Turns object updates from the BcuInterface into alarm states, history entries, buzzer control
 * and indications for subscribers. The constructor subscribes to the interface's update event.
 * Init must run next: it reads the general settings and alarm module from the configuration and
 * registers each message in two dictionaries keyed by object number. Each matching update is
 * handed to a one-shot thread-pool timer, whose callback takes one shared lock and runs the
 * appear, disappear or confirm step. Those steps write the main and per-message XML history files,
 * start or stop the buzzer and raise OnAlarmMessageIndication. Failures on callback threads go to
 * OnExceptionOccured.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;

namespace AlarmHandling
{
   public class AlarmHandler
   {
      /// <summary>
      /// Per-message history files are named by a three-digit object number, an underscore and this
      /// name, e.g. object 7 gives "007_HistoryFile.xml".
      /// </summary>
      private const String m_cstrFileNameHistory = "HistoryFile.xml";
      /// <summary>
      /// Main history collecting the entries of every message; its name does not end with
      /// m_cstrFileNameHistory, so the cleanup search pattern does not match it.
      /// </summary>
      private const String m_cstrFileNameHistoryMain = "HistoryFileMain.xml";
      private const String m_cstrFileNameLogFile = "LogFile.txt";
      /// <summary>
      /// Selects the per-message history files that CleanUpHistoryFiles inspects.
      /// </summary>
      private const String m_cstrSearchPatternSpecificHistoryFilesOnly = "*" + m_cstrFileNameHistory;
      private const String m_cstrDefaultAlarmSound = "\\windows\\critical.wav";
      /// <summary>
      /// Init combines this directory with the configured file name when a user-defined sound is
      /// selected, and fails if that file is missing.
      /// </summary>
      private const String m_cstrUserAlarmSoundDirectory = "\\Storage Card\\alarm";
      /// <summary>
      /// Digit count of the file name prefix, used both when building names with format "D3" and
      /// when parsing them back during cleanup.
      /// </summary>
      private const UInt16 m_cwPrefixObjectReferenceExternalLength = 3;

      private BcuInterfacing.BcuInterface m_clBcuInterface;
      private Configuration.Config m_clConfiguration;
      private Configuration.GeneralSettings m_clGeneralSettings;
      private Configuration.AlarmModule m_clAlarmModule;
      private String m_strAlarmSoundFile;
      /// <summary>
      /// Keyed by each message's wObjectReferenceExternal; filled by Init and read on every object
      /// update and by manual confirmation.
      /// </summary>
      private Dictionary<UInt16, AlarmMessage> m_clAlarmMessagesByAppearingObjects;
      /// <summary>
      /// Keyed by the object number on which an external confirmation arrives, which is one or two
      /// above the message's own number (see Init).
      /// </summary>
      private Dictionary<UInt16, AlarmMessage> m_clAlarmMessagesByConfirmationObjects;
      private TimerCallback m_clAlarmAppearedTriggerCallback;
      private Object m_clAlarmAppearedLock;
      private TimerCallback m_clAlarmDisAppearedTriggerCallback;
      private Object m_clAlarmDisAppearedLock;
      private TimerCallback m_clAlarmConfirmedExternallyTriggerCallback;
      private Object m_clAlarmConfirmedLock;
      private TimerCallback m_clBuzzerTimeoutCallback;
      /// <summary>
      /// Slot list of pending one-shot timers, where a null entry is a free slot. Holding the
      /// reference keeps each timer alive until its callback has run and cleared its slot. The list
      /// itself is the lock for all slot changes.
      /// </summary>
      private List<Timer> m_clTimerReferences;
      /// <summary>
      /// Current buzzer timeout timer; null while no timeout is pending.
      /// </summary>
      private Timer m_clBuzzerTimeout;
      private String m_strDirectoryBase;
      private FileHandling.Logging.FileLoggerTxt m_clLogFile;
      /// <summary>
      /// Created by Init only when an alarm module exists; WriteHistoryFiles writes to it.
      /// </summary>
      private FileHandling.Logging.FileLoggerXml m_clHistoryFileMain;

      public event ExceptionOccuredEventHandler OnExceptionOccured;
      public event AlarmMessageIndicationEventHandler OnAlarmMessageIndication;

      public delegate void ExceptionOccuredEventHandler(Exception clException);
      public delegate void AlarmMessageIndicationEventHandler(AlarmMessage clAlarmMessage);

      /// <summary>
      /// Validates and stores the configuration and interface, creates the base directory if needed
      /// and opens the text log there. No alarm messages are known until Init runs. Any failure,
      /// including the explicit null checks, surfaces wrapped in a single "Creating alarm handler
      /// failed." exception.
      /// </summary>
      public AlarmHandler(Configuration.Config clConfiguration, BcuInterfacing.BcuInterface clBcuInterface, String strDirectoryBase, FileHandling.Logging.LogLevel enLogLevel)
      {
         try
         {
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

            // The base directory holds the log and all history files, so it must exist before the
            // log is opened.
            if (!Directory.Exists(strDirectoryBase))
            {
               Directory.CreateDirectory(strDirectoryBase);
            }

            m_strDirectoryBase = strDirectoryBase;
            // General settings and alarm module stay null until Init fills them, so every step
            // that reads them depends on Init having run.
            m_clGeneralSettings = null;
            m_clAlarmModule = null;
            m_clAlarmMessagesByAppearingObjects = new Dictionary<UInt16, AlarmMessage>();
            m_clAlarmMessagesByConfirmationObjects = new Dictionary<UInt16, AlarmMessage>();
            m_clAlarmAppearedTriggerCallback = new TimerCallback(OnAlarmAppearedTrigger);
            m_clAlarmAppearedLock = new Object();
            m_clAlarmDisAppearedTriggerCallback = new TimerCallback(OnAlarmDisAppearedTrigger);
            // The disappear and confirm lock fields alias the appear lock instead of owning
            // separate objects; OnBuzzerTimeout locks the same object too.
            m_clAlarmDisAppearedLock = m_clAlarmAppearedLock;
            m_clAlarmConfirmedExternallyTriggerCallback = new TimerCallback(OnAlarmConfirmedExternallyTrigger);
            m_clAlarmConfirmedLock = m_clAlarmAppearedLock;
            m_clBuzzerTimeoutCallback = new TimerCallback(OnBuzzerTimeout);
            m_clTimerReferences = new List<Timer>();
            m_clBuzzerTimeout = null;
            m_clHistoryFileMain = null;
            // Every later step writes to this log, so it is opened before the event subscription
            // below.
            m_clLogFile = new FileHandling.Logging.FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
            m_clLogFile.WriteLine("-------------------------------------------------", FileHandling.Logging.LogCategory.Information);

            // Subscribing last means no update reaches the handler before the fields above are
            // set. Updates arriving before Init find empty dictionaries and are ignored.
            m_clBcuInterface.OnObjectUpdated += new BcuInterfacing.BcuInterface.ObjectUpdatedEventHandler(m_clBcuInterface_OnObjectUpdated);
         }
         catch (Exception clException)
         {
            String strMessage = "Creating alarm handler failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Raises OnExceptionOccured, and with no subscriber the exception is dropped. Used where no
      /// caller exists to rethrow to, namely the event handler and the timer callbacks.
      /// </summary>
      private void ExceptionOccured(Exception clException)
      {
         if (OnExceptionOccured != null)
         {
            OnExceptionOccured(clException);
         }
      }

      /// <summary>
      /// Logs caption and trigger, then passes the message to OnAlarmMessageIndication subscribers,
      /// if any.
      /// </summary>
      private void AlarmMessageIndication(AlarmMessage clAlarmMessage)
      {
         m_clLogFile.WriteLine(this.ToString() + ".AlarmMessageIndication(); " + clAlarmMessage.clMessage.strCaption + "; " + clAlarmMessage.enTrigger, FileHandling.Logging.LogCategory.Information);
         if (OnAlarmMessageIndication != null)
         {
            OnAlarmMessageIndication(clAlarmMessage);
         }
      }

      /// <summary>
      /// Handles each updated object from the BcuInterface. The number is looked up first among
      /// appearing objects, then among confirmation objects. A number found in neither dictionary
      /// is ignored, and one found in both is treated only as an appearing object. Errors are
      /// reported through OnExceptionOccured rather than thrown back into the interface.
      /// </summary>
      private void m_clBcuInterface_OnObjectUpdated(Byte bObjectNumber, Byte[] abObjectValue)
      {
         try
         {
            AlarmMessage clAlarmMessage;

            if (m_clAlarmMessagesByAppearingObjects.TryGetValue((UInt16)bObjectNumber, out clAlarmMessage))
            {
               switch (clAlarmMessage.clMessage.enAlarmDataPointType)
               {
                  case Configuration.DataPointTypeAlarm.DPT1:
                     if (abObjectValue.Length != 1)
                     {
                        throw new Exceptions.AlarmHandlerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                     }

                     // Only bit 0 counts, and the received array is changed in place. When the
                     // alarm triggers on Off, the bit is inverted. With trigger Off, a received 0
                     // becomes 1 and raises the alarm, while a received 1 becomes 0 and clears it.
                     abObjectValue[0] &= 1;
                     if (clAlarmMessage.clMessage.enAlarmTrigger == Configuration.OnOffTelegram.Off)
                     {
                        abObjectValue[0] ^= 1;
                     }

                     if (abObjectValue[0] == 1)
                     {
                        AlarmAppearedTrigger(clAlarmMessage);
                     }
                     else
                     {
                        AlarmDisAppearedTrigger(clAlarmMessage);
                     }
                     break;

                  // A DPT16 object carries a 14-byte text. Every update counts as an appearance,
                  // with that text as the runtime message, and this type never produces a
                  // disappearance.
                  case Configuration.DataPointTypeAlarm.DPT16:
                     if (abObjectValue.Length != 14)
                     {
                        throw new Exceptions.AlarmHandlerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                     }

                     clAlarmMessage.strRuntimeMessage = ConversionCollection.TypeConversion.strDPT16ToString(abObjectValue);
                     AlarmAppearedTrigger(clAlarmMessage);
                     break;

                  default:
                     throw new Exceptions.AlarmHandlerException("Not supported datapoint type: " + clAlarmMessage.clMessage.enAlarmDataPointType);
               }
            }
            else if (m_clAlarmMessagesByConfirmationObjects.TryGetValue((UInt16)bObjectNumber, out clAlarmMessage))
            {
               // Confirmation objects are acted on only for messages with external confirmation
               // enabled. The same bit normalization as above applies; only a resulting 1
               // confirms, and 0 is ignored.
               if (clAlarmMessage.clMessage.boExternalConfirmation)
               {
                  if (abObjectValue.Length != 1)
                  {
                     throw new Exceptions.AlarmHandlerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + bObjectNumber);
                  }

                  abObjectValue[0] &= 1;
                  if (clAlarmMessage.clMessage.enExternalConfirmationTrigger == Configuration.OnOffTelegram.Off)
                  {
                     abObjectValue[0] ^= 1;
                  }

                  if (abObjectValue[0] == 1)
                  {
                     AlarmConfirmedExternallyTrigger(clAlarmMessage);
                  }
               }
            }
         }
         catch (Exception clException)
         {
            String strMessage = "Processing of updated external object failed.";
            ExceptionOccured(new Exceptions.AlarmHandlerException(strMessage, clException));
         }
      }

      /// <summary>
      /// Schedules AlarmAppeared on a thread-pool thread through a one-shot timer, so the update
      /// handler returns without waiting for history writes or the buzzer. The disappear and
      /// external-confirmation variants below work the same way with their own callbacks.
      /// </summary>
      private void AlarmAppearedTrigger(AlarmMessage clAlarmMessage)
      {
         try
         {
            lock (m_clTimerReferences)
            {
               Boolean boTimerSlotFound = false;
               int iRow;

               // Reuses the first free slot or adds one. With slots [T, null, T], iRow ends at 1.
               // With [T, T], no slot is free, the loop leaves iRow at 2, and Insert at index
               // Count appends.
               for (iRow = 0; iRow < m_clTimerReferences.Count; iRow++)
               {
                  if (m_clTimerReferences[iRow] == null)
                  {
                     boTimerSlotFound = true;
                     break;
                  }
               }

               if (!boTimerSlotFound)
               {
                  m_clTimerReferences.Insert(iRow, null);
               }

               TimerTrigger clTimerTrigger = new TimerTrigger();
               Timer clTimerReference;

               clTimerTrigger.sdwTimerReferencePosition = iRow;
               clTimerTrigger.clAlarmMessage = clAlarmMessage;
               // Due time 0 and period -1 make the timer fire once, immediately. Its callback also
               // locks m_clTimerReferences, so it waits until the reference is stored in the slot
               // below and then finds it there.
               clTimerReference = new Timer(m_clAlarmAppearedTriggerCallback, clTimerTrigger, 0, -1);
               m_clTimerReferences[iRow] = clTimerReference;
            }
         }
         catch (Exception clException)
         {
            String strMessage = "AlarmAppearedTrigger() failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Timer callback that frees the slot this trigger occupied and disposes its timer. It then
      /// runs AlarmAppeared outside the slot lock, so new triggers can be scheduled meanwhile. Only
      /// state of exactly type TimerTrigger is accepted, and failures go to OnExceptionOccured.
      /// </summary>
      private void OnAlarmAppearedTrigger(Object clTimerTriggerAsObject)
      {
         try
         {
            if (clTimerTriggerAsObject.GetType() == typeof(TimerTrigger))
            {
               TimerTrigger clTimerTrigger = (TimerTrigger)clTimerTriggerAsObject;

               lock (m_clTimerReferences)
               {
                  // The slot index stays valid because slots are only ever set to null, never
                  // removed from the list.
                  if (m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] != null)
                  {
                     m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition].Dispose();
                     m_clTimerReferences[clTimerTrigger.sdwTimerReferencePosition] = null;
                  }
               }

               AlarmAppeared(clTimerTrigger.clAlarmMessage);
            }
            else
            {
               throw new Exceptions.AlarmHandlerException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
            }
         }
         catch (Exception clException)
         {
            String strMessage = "OnAlarmAppearedTrigger() failed.";
            ExceptionOccured(new Exceptions.AlarmHandlerException(strMessage, clException));
         }
      }

      /// <summary>
      /// Same slot scheme as AlarmAppearedTrigger, scheduling AlarmDisAppeared instead.
      /// </summary>
      private void AlarmDisAppearedTrigger(AlarmMessage clAlarmMessage)
      {
         try
         {
            lock (m_clTimerReferences)
            {
               Boolean boTimerSlotFound = false;
               int iRow;

               for (iRow = 0; iRow < m_clTimerReferences.Count; iRow++)
               {
                  if (m_clTimerReferences[iRow] == null)
                  {
                     boTimerSlotFound = true;
                     break;
                  }
               }

               if (!boTimerSlotFound)
               {
                  m_clTimerReferences.Insert(iRow, null);
               }

               TimerTrigger clTimerTrigger = new TimerTrigger();
               Timer clTimerReference;

               clTimerTrigger.sdwTimerReferencePosition = iRow;
               clTimerTrigger.clAlarmMessage = clAlarmMessage;
               clTimerReference = new Timer(m_clAlarmDisAppearedTriggerCallback, clTimerTrigger, 0, -1);
               m_clTimerReferences[iRow] = clTimerReference;
            }
         }
         catch (Exception clException)
         {
            String strMessage = "AlarmDisAppearedTrigger() failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Same slot release as OnAlarmAppearedTrigger, followed by AlarmDisAppeared.
      /// </summary>
      private void OnAlarmDisAppearedTrigger(Object clTimerTriggerAsObject)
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

               AlarmDisAppeared(clTimerTrigger.clAlarmMessage);
            }
            else
            {
               throw new Exceptions.AlarmHandlerException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
            }
         }
         catch (Exception clException)
         {
            String strMessage = "Triggering AlarmDisAppeared() failed.";
            ExceptionOccured(new Exceptions.AlarmHandlerException(strMessage, clException));
         }
      }

      /// <summary>
      /// Same slot scheme as AlarmAppearedTrigger, scheduling AlarmConfirmedExternally instead.
      /// </summary>
      private void AlarmConfirmedExternallyTrigger(AlarmMessage clAlarmMessage)
      {
         try
         {
            lock (m_clTimerReferences)
            {
               Boolean boTimerSlotFound = false;
               int iRow;

               for (iRow = 0; iRow < m_clTimerReferences.Count; iRow++)
               {
                  if (m_clTimerReferences[iRow] == null)
                  {
                     boTimerSlotFound = true;
                     break;
                  }
               }

               if (!boTimerSlotFound)
               {
                  m_clTimerReferences.Insert(iRow, null);
               }

               TimerTrigger clTimerTrigger = new TimerTrigger();
               Timer clTimerReference;

               clTimerTrigger.sdwTimerReferencePosition = iRow;
               clTimerTrigger.clAlarmMessage = clAlarmMessage;
               clTimerReference = new Timer(m_clAlarmConfirmedExternallyTriggerCallback, clTimerTrigger, 0, -1);
               m_clTimerReferences[iRow] = clTimerReference;
            }
         }
         catch (Exception clException)
         {
            String strMessage = "AlarmConfirmedExternallyTrigger() failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Same slot release as OnAlarmAppearedTrigger, followed by AlarmConfirmedExternally.
      /// </summary>
      private void OnAlarmConfirmedExternallyTrigger(Object clTimerTriggerAsObject)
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

               AlarmConfirmedExternally(clTimerTrigger.clAlarmMessage);
            }
            else
            {
               throw new Exceptions.AlarmHandlerException("Unknown timer trigger type: " + clTimerTriggerAsObject.GetType());
            }
         }
         catch (Exception clException)
         {
            String strMessage = "OnAlarmConfirmedExternallyTrigger() failed.";
            ExceptionOccured(new Exceptions.AlarmHandlerException(strMessage, clException));
         }
      }

      /// <summary>
      /// Restarts the single shared buzzer for this message. Any running buzzer and its timeout are
      /// stopped first, then volume and sound file are taken from the alarm module set up by Init.
      /// Its only caller, AlarmAppeared, holds the shared alarm lock.
      /// </summary>
      private void BuzzerStart(AlarmMessage clAlarmMessage)
      {
         try
         {
            BuzzerStop();
            SoundPlaying.SoundPlayer.VolumeSet(m_clAlarmModule.enVolume);
            SoundPlaying.SoundPlayer.AlarmBuzzerStart(m_strAlarmSoundFile);

            // The configured timeout becomes milliseconds, e.g. FiveMinutes gives 5 × 60 000 = 300
            // 000 ms. The value -1 for UnilConfirmation is an infinite due time, so that timer
            // never fires and the sound runs until a BuzzerStop call.
            Int32 sdwTimeoutMs = -1;

            switch (clAlarmMessage.clMessage.enBuzzerTimeout)
            {
               case Configuration.BuzzerTimeout.OneMinute:
                  sdwTimeoutMs = (int)new TimeSpan(0, 1, 0).TotalMilliseconds;
                  break;

               case Configuration.BuzzerTimeout.TwoMinutes:
                  sdwTimeoutMs = (int)new TimeSpan(0, 2, 0).TotalMilliseconds;
                  break;

               case Configuration.BuzzerTimeout.FiveMinutes:
                  sdwTimeoutMs = (int)new TimeSpan(0, 5, 0).TotalMilliseconds;
                  break;

               case Configuration.BuzzerTimeout.TenMinutes:
                  sdwTimeoutMs = (int)new TimeSpan(0, 10, 0).TotalMilliseconds;
                  break;

               case Configuration.BuzzerTimeout.ThirtyMinutes:
                  sdwTimeoutMs = (int)new TimeSpan(0, 30, 0).TotalMilliseconds;
                  break;

               case Configuration.BuzzerTimeout.SixtyMinutes:
                  sdwTimeoutMs = (int)new TimeSpan(0, 60, 0).TotalMilliseconds;
                  break;

               case Configuration.BuzzerTimeout.UnilConfirmation:
                  sdwTimeoutMs = -1;
                  break;

               default:
                  throw new Exceptions.AlarmHandlerException("Invalid buzzer timeout: " + clAlarmMessage.clMessage.enBuzzerTimeout);
            }

            // One-shot timer whose expiry calls OnBuzzerTimeout, which stops the buzzer.
            m_clBuzzerTimeout = new Timer(m_clBuzzerTimeoutCallback, null, sdwTimeoutMs, -1);
         }
         catch (Exception clException)
         {
            String strMessage = "Starting buzzer failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// The timeout timer is disposed and cleared only if one exists, and then the sound is
      /// stopped.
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
            String strMessage = "Stopping buzzer failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Runs on a timer thread and takes the shared alarm lock, so it cannot interleave with a
      /// start or a confirmation that changes m_clBuzzerTimeout.
      /// </summary>
      private void OnBuzzerTimeout(Object clDummy)
      {
         try
         {
            lock (m_clAlarmAppearedLock)
            {
               BuzzerStop();
            }
         }
         catch (Exception clException)
         {
            String strMessage = "Triggering BuzzerStop() failed.";
            ExceptionOccured(new Exceptions.AlarmHandlerException(strMessage, clException));
         }
      }

      /// <summary>
      /// Marks the message pending and sets its trigger: a message already pending becomes
      /// ReAppeared, otherwise Appeared. History is written only if both history and appear entries
      /// are enabled, and the buzzer starts only for messages with a buzzer. Subscribers receive a
      /// new AlarmMessage built from the internal one, not the dictionary's own instance.
      /// </summary>
      private void AlarmAppeared(AlarmMessage clAlarmMessage)
      {
         try
         {
            // All kinds of trigger share one lock, so appear, disappear and confirmation calls
            // wait for each other.
            lock (m_clAlarmAppearedLock)
            {
               if (clAlarmMessage.boIsPending)
               {
                  clAlarmMessage.enTrigger = AlarmMessage.Trigger.ReAppeared;
               }
               else
               {
                  clAlarmMessage.enTrigger = AlarmMessage.Trigger.Appeared;
               }

               clAlarmMessage.boIsPending = true;
               if (clAlarmMessage.clMessage.boHistoryEntry && clAlarmMessage.clMessage.boAppearEntry)
               {
                  WriteHistoryFiles(clAlarmMessage);
               }

               if (clAlarmMessage.clMessage.boBuzzer)
               {
                  BuzzerStart(clAlarmMessage);
               }

               AlarmMessage clClone = new AlarmMessage(clAlarmMessage);
               AlarmMessageIndication(clClone);
            }
         }
         catch (Exception clException)
         {
            String strMessage = "Indicating appeared alarm message failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Clears the pending flag and writes history when enabled. Unlike the appear and confirm
      /// paths, it neither stops the buzzer nor raises an indication.
      /// </summary>
      private void AlarmDisAppeared(AlarmMessage clAlarmMessage)
      {
         try
         {
            lock (m_clAlarmDisAppearedLock)
            {
               clAlarmMessage.enTrigger = AlarmMessage.Trigger.DisAppeared;
               clAlarmMessage.boIsPending = false;
               if (clAlarmMessage.clMessage.boHistoryEntry && clAlarmMessage.clMessage.boDisAppearEntry)
               {
                  WriteHistoryFiles(clAlarmMessage);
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
      /// Applies the confirmation under the shared lock, then indicates it using a new AlarmMessage
      /// built from the internal one.
      /// </summary>
      private void AlarmConfirmedExternally(AlarmMessage clAlarmMessage)
      {
         try
         {
            lock (m_clAlarmConfirmedLock)
            {
               AlarmConfirmed(clAlarmMessage);
               AlarmMessage clClone = new AlarmMessage(clAlarmMessage);
               AlarmMessageIndication(clClone);
            }
         }
         catch (Exception clException)
         {
            String strMessage = "Indicating externally confirmed alarm message failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Holds no lock itself; both callers take the shared alarm lock first. Marks the message
      /// confirmed and no longer pending, and writes history when enabled. If this message uses a
      /// buzzer, it stops the shared buzzer, whichever message started it.
      /// </summary>
      private void AlarmConfirmed(AlarmMessage clAlarmMessage)
      {
         try
         {
            clAlarmMessage.enTrigger = AlarmMessage.Trigger.Confirmed;
            clAlarmMessage.boIsPending = false;
            if (clAlarmMessage.clMessage.boHistoryEntry && clAlarmMessage.clMessage.boConfirmationEntry)
            {
               WriteHistoryFiles(clAlarmMessage);
            }

            if (clAlarmMessage.clMessage.boBuzzer)
            {
               BuzzerStop();
            }

            // The confirmation value is written to the object one above the message's own number,
            // e.g. object 10 sends on 11. This is why Init moves the external confirmation input
            // to +2 when sending is enabled. DPT1 sends one byte, 0 or 1, and DPT16 sends the
            // configured confirmation string converted by abStringToDPT16.
            if (clAlarmMessage.clMessage.boSendOnConfirmation)
            {
               Byte[] abObjectValue = null;
               switch (clAlarmMessage.clMessage.enAlarmDataPointType)
               {
                  case Configuration.DataPointTypeAlarm.DPT1:
                     abObjectValue = new Byte[1];
                     switch (clAlarmMessage.clMessage.enConfirmationValue)
                     {
                        case Configuration.OnOffTelegram.Off:
                           abObjectValue[0] = 0;
                           break;
                        case Configuration.OnOffTelegram.On:
                           abObjectValue[0] = 1;
                           break;
                        default:
                           throw new Exceptions.AlarmHandlerException("Not supported confirmation value: " + clAlarmMessage.clMessage.enConfirmationValue);
                     }
                     break;

                  case Configuration.DataPointTypeAlarm.DPT16:
                     abObjectValue = ConversionCollection.TypeConversion.abStringToDPT16(clAlarmMessage.clMessage.strConfirmationString);
                     break;

                  default:
                     throw new Exceptions.AlarmHandlerException("Not supported datapoint type: " + clAlarmMessage.clMessage.enAlarmDataPointType);
               }

               m_clBcuInterface.WriteObjectValue((Byte)(clAlarmMessage.clMessage.wObjectReferenceExternal + 1), abObjectValue);
            }
         }
         catch (Exception clException)
         {
            String strMessage = "Indicating confirmed alarm message failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Public confirmation path. The passed message supplies only its object number, which is
      /// used to find and confirm the internal instance. An unregistered number raises an
      /// exception. Unlike external confirmation, no indication is raised here.
      /// </summary>
      public void AlarmConfirmedManually(AlarmMessage clAlarmMessage)
      {
         try
         {
            lock (m_clAlarmConfirmedLock)
            {
               m_clLogFile.WriteLine(this.ToString() + ".AlarmConfirmedManually(); " + clAlarmMessage.clMessage.strCaption + "; " + clAlarmMessage.enTrigger, FileHandling.Logging.LogCategory.Information);
               AlarmMessage clAlarmMessageInternal;

               if (m_clAlarmMessagesByAppearingObjects.TryGetValue(clAlarmMessage.clMessage.wObjectReferenceExternal, out clAlarmMessageInternal))
               {
                  AlarmConfirmed(clAlarmMessageInternal);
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
      /// Builds one line from the caption, an optional runtime or confirmation text, and the status
      /// caption from the general settings. It appends that line first to the main history, then to
      /// the message's own history, and Init creates both loggers. E.g. an appearing DPT16 message
      /// captioned "Pump" with runtime text "Fault" gives "Pump; Fault; " followed by
      /// strCaptionStatusAppear.
      /// </summary>
      private void WriteHistoryFiles(AlarmMessage clAlarmMessage)
      {
         try
         {
            String strMessage = clAlarmMessage.clMessage.strCaption;

            switch (clAlarmMessage.enTrigger)
            {
               case AlarmMessage.Trigger.Appeared:
               case AlarmMessage.Trigger.ReAppeared:
                  if (clAlarmMessage.clMessage.enAlarmDataPointType == Configuration.DataPointTypeAlarm.DPT16)
                  {
                     strMessage += "; " + clAlarmMessage.strRuntimeMessage;
                  }
                  strMessage += "; " + m_clGeneralSettings.strCaptionStatusAppear;
                  break;

               case AlarmMessage.Trigger.DisAppeared:
                  strMessage += "; " + m_clGeneralSettings.strCaptionStatusDisAppear;
                  break;

               case AlarmMessage.Trigger.Confirmed:
                  if (clAlarmMessage.clMessage.enAlarmDataPointType == Configuration.DataPointTypeAlarm.DPT16)
                  {
                     strMessage += "; " + clAlarmMessage.clMessage.strConfirmationString;
                  }
                  strMessage += "; " + m_clGeneralSettings.strCaptionStatusConfirmation;
                  break;

               default:
                  throw new Exceptions.AlarmHandlerException("Invalid message trigger: " + clAlarmMessage.enTrigger);
            }

            m_clHistoryFileMain.WriteLine(strMessage);
            clAlarmMessage.clHistoryFile.WriteLine(strMessage);
         }
         catch (Exception clException)
         {
            String strMessage = "Writing history files failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Deletes per-message history files that no configured message owns. The first three
      /// characters of each file name are parsed as the object number. "007_HistoryFile.xml" gives
      /// 7 and is kept only if 7 is a registered appearing object. A prefix that is not a number,
      /// such as "His" in "HistoryFile.xml", throws FormatException, and that file is deleted.
      /// </summary>
      private void CleanUpHistoryFiles()
      {
         try
         {
            m_clLogFile.WriteLine(this.ToString() + ".CleanUpHistoryFiles()", FileHandling.Logging.LogCategory.Information);
            String[] astrFileNames = Directory.GetFiles(m_strDirectoryBase, m_cstrSearchPatternSpecificHistoryFilesOnly);

            foreach (String strFileName in astrFileNames)
            {
               String strFileNameWoPath = Path.GetFileName(strFileName);
               // The inner try catches only FormatException; any other error, e.g. from
               // File.Delete, ends the loop and is rethrown wrapped.
               try
               {
                  if (strFileNameWoPath.Length >= m_cwPrefixObjectReferenceExternalLength)
                  {
                     String strExternalObjectReferencePrefix = strFileNameWoPath.Substring(0, m_cwPrefixObjectReferenceExternalLength);
                     UInt16 wExternalObjectReferencePrefix = UInt16.Parse(strExternalObjectReferencePrefix);

                     if (!m_clAlarmMessagesByAppearingObjects.ContainsKey(wExternalObjectReferencePrefix))
                     {
                        File.Delete(strFileName);
                     }
                  }
                  else
                  {
                     File.Delete(strFileName);
                  }
               }
               catch (FormatException)
               {
                  File.Delete(strFileName);
               }
            }
         }
         catch (Exception clException)
         {
            String strMessage = "Cleaning up history files failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Reads the main history file back into an AlarmHistory. A missing file gives an empty
      /// history. Otherwise the root element must be named like the FileLoggerXml type and carry
      /// version "1.0", or an exception is thrown.
      /// </summary>
      public AlarmHistory clGetAlarmHistoryMain()
      {
         try
         {
            m_clLogFile.WriteLine(this.ToString() + ".clGetAlarmHistoryMain()", FileHandling.Logging.LogCategory.Information);
            AlarmHistory clAlarmHistoryMain = new AlarmHistory();
            String strFileNameHistory = Path.Combine(m_strDirectoryBase, m_cstrFileNameHistoryMain);

            if (File.Exists(strFileNameHistory))
            {
               XmlDocument clXmlDocument = new XmlDocument();
               try
               {
                  clXmlDocument.Load(strFileNameHistory);
               }
               catch (XmlException clXmlException)
               {
                  String strMessage = "XML is not well formed.";
                  throw new Exceptions.AlarmHandlerException(strMessage, clXmlException);
               }

               XmlElement clXmlDocumentElement = clXmlDocument.DocumentElement;
               if (clXmlDocumentElement == null)
               {
                  throw new Exceptions.AlarmHandlerException("Root element does not exist.");
               }

               if (clXmlDocumentElement.Name != typeof(FileHandling.Logging.FileLoggerXml).Name)
               {
                  throw new Exceptions.AlarmHandlerException("Element not found: " + typeof(FileHandling.Logging.FileLoggerXml).Name);
               }

               if (clXmlDocumentElement.HasAttribute("version"))
               {
                  String strVersion = clXmlDocumentElement.GetAttribute("version");
                  if (strVersion != "1.0")
                  {
                     throw new Exceptions.AlarmHandlerException("Incompatible data format version: " + strVersion);
                  }
               }
               else
               {
                  throw new Exceptions.AlarmHandlerException("Attribute not found: version");
               }

               // GetElementsByTagName searches all descendants, so Entry elements are collected at
               // any depth below the root, in document order.
               XmlNodeList clHistoryEntriesList = clXmlDocumentElement.GetElementsByTagName("Entry");
               foreach (XmlNode clHistoryEntryNode in clHistoryEntriesList)
               {
                  XmlToHistoryEntry(clHistoryEntryNode, clAlarmHistoryMain);
               }
            }

            return clAlarmHistoryMain;
         }
         catch (Exception clException)
         {
            String strMessage = "Getting main alarm history failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Each entry must contain exactly one TimeStamp and exactly one Data element among its
      /// descendants; zero or several throw. Each value is the text of the element's first child,
      /// so an empty element has no child and fails as a parse error for that field.
      /// </summary>
      private void XmlToHistoryEntry(XmlNode clHistoryEntryNode, AlarmHistory clAlarmHistory)
      {
         try
         {
            AlarmHistory.HistoryEntry clHistoryEntry = new AlarmHistory.HistoryEntry();
            XmlNodeList clXmlNodeList = ((XmlElement)clHistoryEntryNode).GetElementsByTagName("TimeStamp");

            try
            {
               if (clXmlNodeList.Count == 1)
               {
                  clHistoryEntry.strTimeStamp = clXmlNodeList[0].FirstChild.Value;
               }
               else if (clXmlNodeList.Count > 1)
               {
                  throw new Exceptions.AlarmHandlerException("To many entries for element: " + clXmlNodeList.Count);
               }
               else
               {
                  throw new Exceptions.AlarmHandlerException("Element not found.");
               }
            }
            catch (Exception clException)
            {
               String strMessage = "Parsing node failed: TimeStamp";
               throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }

            clXmlNodeList = ((XmlElement)clHistoryEntryNode).GetElementsByTagName("Data");

            try
            {
               if (clXmlNodeList.Count == 1)
               {
                  clHistoryEntry.strData = clXmlNodeList[0].FirstChild.Value;
               }
               else if (clXmlNodeList.Count > 1)
               {
                  throw new Exceptions.AlarmHandlerException("To many entries for element: " + clXmlNodeList.Count);
               }
               else
               {
                  throw new Exceptions.AlarmHandlerException("Element not found.");
               }
            }
            catch (Exception clException)
            {
               String strMessage = "Parsing node failed: Data";
               throw new Exceptions.AlarmHandlerException(strMessage, clException);
            }

            // Entries are appended in the order the caller passes them, which for
            // clGetAlarmHistoryMain is document order.
            clAlarmHistory.clHistoryEntries.Add(clHistoryEntry);
         }
         catch (Exception clException)
         {
            String strMessage = "Parsing history entry from XML failed.";
            throw new Exceptions.AlarmHandlerException(strMessage, clException);
         }
      }

      /// <summary>
      /// Requires that Init has found an alarm module, then writes the configuration back through
      /// Config.Write.
      /// </summary>
      public void Update()
      {
         try
         {
            m_clLogFile.WriteLine(this.ToString() + ".Update()", FileHandling.Logging.LogCategory.Information);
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
      /// Runs after construction. It scans all pages twice: the last GeneralSettings found is kept
      /// and is required, while the last AlarmModule found is kept and is optional. Without an
      /// alarm module, the dictionaries stay empty, no history files are opened and later Update
      /// calls throw.
      /// </summary>
      public void Init()
      {
         try
         {
            foreach (Configuration.Page clPage in m_clConfiguration.clPages)
            {
               foreach (Configuration.InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
               {
                  if (clInteractionUnit.GetType() == typeof(Configuration.GeneralSettings))
                  {
                     m_clGeneralSettings = (Configuration.GeneralSettings)clInteractionUnit;
                  }
               }
            }

            if (m_clGeneralSettings == null)
            {
               throw new Exceptions.AlarmHandlerException("GeneralSettings not found.");
            }

            foreach (Configuration.Page clPage in m_clConfiguration.clPages)
            {
               foreach (Configuration.InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
               {
                  if (clInteractionUnit.GetType() == typeof(Configuration.AlarmModule))
                  {
                     m_clAlarmModule = (Configuration.AlarmModule)clInteractionUnit;
                  }
               }
            }

            if (m_clAlarmModule != null)
            {
               if (m_clAlarmModule.boAlarmSoundUserDefined)
               {
                  m_strAlarmSoundFile = Path.Combine(m_cstrUserAlarmSoundDirectory, m_clAlarmModule.strAlarmSoundFile);
                  if (!File.Exists(m_strAlarmSoundFile))
                  {
                     throw new Exceptions.AlarmHandlerException("No user sound file found in directory: \\Storage Card\\alarm!");
                  }
               }
               else
               {
                  m_strAlarmSoundFile = m_cstrDefaultAlarmSound;
               }

               m_clHistoryFileMain = new FileHandling.Logging.FileLoggerXml(Path.Combine(m_strDirectoryBase, m_cstrFileNameHistoryMain), true, (UInt32)m_clAlarmModule.wMaxEntryCount);

               foreach (Configuration.AlarmModule.Message clMessage in m_clAlarmModule.aclMessages)
               {
                  // Messages whose object number is UInt16.MaxValue are skipped entirely, getting
                  // no dictionary entry and no history file.
                  if (clMessage.wObjectReferenceExternal != UInt16.MaxValue)
                  {
                     AlarmMessage clAlarmMessage = new AlarmMessage(clMessage);
                     try
                     {
                        // Dictionary.Add rejects a duplicate object number with ArgumentException,
                        // which is rethrown with that number and aborts Init.
                        m_clAlarmMessagesByAppearingObjects.Add(clAlarmMessage.clMessage.wObjectReferenceExternal, clAlarmMessage);
                     }
                     catch (ArgumentException clArgumentException)
                     {
                        String strMessage = "Communication object: " + clAlarmMessage.clMessage.wObjectReferenceExternal + " already exists in the dictionary: m_clAlarmMessagesByAppearingObjects.";
                        throw new Exceptions.AlarmHandlerException(strMessage, clArgumentException);
                     }

                     // The external confirmation input sits after the message's output objects.
                     // For object 10, it is 11 when nothing is sent on confirmation, and 12 when
                     // object 11 is used for sending.
                     if (clAlarmMessage.clMessage.boExternalConfirmation)
                     {
                        Byte bObjectOffset;
                        if (clAlarmMessage.clMessage.boSendOnConfirmation)
                        {
                           bObjectOffset = 2;
                        }
                        else
                        {
                           bObjectOffset = 1;
                        }

                        try
                        {
                           m_clAlarmMessagesByConfirmationObjects.Add((UInt16)(clAlarmMessage.clMessage.wObjectReferenceExternal + bObjectOffset), clAlarmMessage);
                        }
                        catch (ArgumentException clArgumentException)
                        {
                           String strMessage = "Communication object: " + (clAlarmMessage.clMessage.wObjectReferenceExternal + bObjectOffset) + " already exists in the dictionary: m_clAlarmMessagesByConfirmationObjects.";
                           throw new Exceptions.AlarmHandlerException(strMessage, clArgumentException);
                        }
                     }

                     // Format "D3" pads to three digits, e.g. 7 becomes "007", matching the prefix
                     // length that CleanUpHistoryFiles parses.
                     String strFileNamePrefix = clAlarmMessage.clMessage.wObjectReferenceExternal.ToString("D" + m_cwPrefixObjectReferenceExternalLength);
                     String strFileName = strFileNamePrefix + "_" + m_cstrFileNameHistory;

                     clAlarmMessage.clHistoryFile = new FileHandling.Logging.FileLoggerXml(Path.Combine(m_strDirectoryBase, strFileName), true, (UInt32)clAlarmMessage.clMessage.wMaxEntryCount);
                  }
               }

               // Runs after every message is registered, so the files of configured messages are
               // found in the dictionary and kept.
               CleanUpHistoryFiles();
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

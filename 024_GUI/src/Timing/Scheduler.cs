/*
 * Runs a daily timetable of switch times. Init collects the switch times of all channels that pass
 * the weekday check for the current day, sorts them by time of day and appends an internal trigger
 * at 23:59:59. It then arms a one-shot System.Threading.Timer for the first entry still ahead of
 * the clock. Each firing runs OnProcessTrigger, which raises OnProcessIndication and arms the
 * timer for the next list entry, so at most one timer is pending at a time. When the 23:59:59
 * entry fires, the scheduler waits for midnight, rebuilds the list for the new day and starts
 * again at index 0. Failures in the timer callback go to OnExceptionOccured instead of being
 * thrown; nothing is scheduled until Init is called.
 */
namespace Timing
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;

    using Configuration.TimerModule;
    using FileHandling.Logging;
    using Timing.Exceptions;

    #endregion


    /// <summary>
    /// Klasse für die TouchPanel-Timer-Funktionalität.
    /// </summary>
    internal class Scheduler
    {
        #region Channel

        /// <summary>
        /// Groups the switch times of one output channel; ScheduleTimerEvents turns each of them
        /// that matches today's weekday into a TimerEvent.
        /// </summary>
        internal class Channel
        {
            #region Public Fields

            /// <summary>
            /// Starts as an empty array so that enumerating a fresh channel yields no events
            /// instead of failing.
            /// </summary>
            public SwitchTime[] aclSwitchTimes;

            #endregion


            #region ÃÃ¶ffentliche Methoden

            // --------------------------------------------------------
            // Construktor der Schaltkanal-Klasse.
            // --------------------------------------------------------
            public Channel()
            {
                this.aclSwitchTimes = new SwitchTime[0];
            }

            #endregion
        }

        #endregion


        #region TimerEvent

        /// <summary>
        /// Pairs a switch time with the channel it belongs to; this is what subscribers of
        /// OnProcessIndication receive and what the timer carries as its state object.
        /// </summary>
        internal class TimerEvent
        {
            #region Public Fields

            /// <summary>
            /// Null only for the internal rescheduling trigger built in the constructor.
            /// </summary>
            public Channel      clChannel;
            public SwitchTime   clSwitchTime;

            #endregion


            #region Public Methods

            // --------------------------------------------------------
            // Construktor der Timer-Event-Klasse.
            // --------------------------------------------------------
            public TimerEvent(Channel clChannel, SwitchTime clSwitchTime)
            {
                this.clChannel      = clChannel;
                this.clSwitchTime   = clSwitchTime;
            }

            #endregion
        }

        #endregion


        #region ComparerTimerEventEarliestFirst

        /// <summary>
        /// Orders events by time of day alone, so switch times stored with different dates still
        /// sort within one day.
        /// </summary>
        internal class ComparerTimerEventEarliestFirst : IComparer<TimerEvent>
        {
            #region Public Methods

            // --------------------------------------------------------
            // Vergleich zweier Ereignisse.
            // --------------------------------------------------------
            public Int32 Compare(TimerEvent clTimerEventX, TimerEvent clTimerEventY)
            {
                Int32                               sdwReturn;
                DateTime                            stTimeStampX;
                DateTime                            stTimeStampY;
                ComparerCollection.ComparerTimeStampEarliestFirst  clComparerTimeStampEarliestFirst;


                // Moving the time of day onto DateTime.MinValue drops the date part; for example
                // 08:30 on any date becomes 0001-01-01 08:30.
                stTimeStampX                    = DateTime.MinValue + clTimerEventX.clSwitchTime.stSwitchTime.TimeOfDay;
                stTimeStampY                    = DateTime.MinValue + clTimerEventY.clSwitchTime.stSwitchTime.TimeOfDay;

                // The actual comparison of the two normalised time stamps is delegated to this
                // comparer from ComparerCollection.
                clComparerTimeStampEarliestFirst = new ComparerCollection.ComparerTimeStampEarliestFirst();
                sdwReturn                       = clComparerTimeStampEarliestFirst.Compare(stTimeStampX, stTimeStampY);


                return sdwReturn;
            }

            #endregion
        }

        #endregion


        #region Delegates

        /// <summary>
        /// Signature for reporting errors that occur on the timer thread, where they cannot be
        /// thrown back to a caller.
        /// </summary>
        public delegate void ExceptionOccuredEventHandler(Exception clException);

        /// <summary>
        /// Signature for announcing that a regular switch time has been reached.
        /// </summary>
        public delegate void ProcessIndicationEventHandler(TimerEvent clTimerEvent);

        #endregion


        #region Fields

        /// <summary>
        /// Channels of the current configuration; Init replaces a null argument with an empty
        /// array, so this is never null after construction or Init.
        /// </summary>
        private Channel[]                   m_aclChannels;

        /// <summary>
        /// Start of the window in which rescheduling is allowed, 23:50; only the time of day is
        /// used.
        /// </summary>
        private readonly DateTime           m_cstReSchedulingTriggerEarliest    = new DateTime(1, 1, 1, 23, 50, 0);
        private readonly DateTime           m_cstReSchedulingTriggerLatest      = new DateTime(1, 1, 1, 0, 10, 0);
        /// <summary>
        /// Time of day at which the internal rescheduling event fires, one second before midnight.
        /// </summary>
        private readonly DateTime           m_cstReSchedulingTrigger            = new DateTime(1, 1, 1, 23, 59, 59);

        /// <summary>
        /// Today's events sorted by time of day, always ending with m_clReSchedulingTrigger as the
        /// last entry.
        /// </summary>
        List<TimerEvent>                    m_clTimerEventsBySwitchTimes;

        /// <summary>
        /// Index into m_clTimerEventsBySwitchTimes of the event the pending timer is armed for;
        /// reset to 0 on every rebuild.
        /// </summary>
        Int32                               m_sdwNextTimerEventIndex;
        /// <summary>
        /// A single instance whose reference identity OnProcessTrigger uses to tell the
        /// rescheduling event apart from regular ones.
        /// </summary>
        TimerEvent                          m_clReSchedulingTrigger;
        TimerCallback                       m_clProcessTriggerCallback;
        /// <summary>
        /// The one pending one-shot timer, or null when none is armed.
        /// </summary>
        Timer                               m_clProcessTriggerTimer;

        FileLoggerTxt                       m_clLogFile;

        #endregion


        #region Events

        /// <summary>
        /// Raised from the timer thread when handling a timer firing fails.
        /// </summary>
        public event ExceptionOccuredEventHandler   OnExceptionOccured;

        /// <summary>
        /// Raised once per reached switch time; it is not raised for the internal rescheduling
        /// event.
        /// </summary>
        public event ProcessIndicationEventHandler  OnProcessIndication;

        #endregion


        #region Private Methods

        // --------------------------------------------------------
        // Feuert ein Exception-Ereignis aus.
        // --------------------------------------------------------
        private void ExceptionOccured(Exception clException)
        {
            // The event is raised only when at least one handler is attached; otherwise the
            // exception is dropped.
            if (this.OnExceptionOccured != null)
            {
                this.OnExceptionOccured(clException);
            }
        }



        // --------------------------------------------------------
        // Startet das Ereignis "Prozess neu anstossen".
        // --------------------------------------------------------
        private void ProcessIndication(TimerEvent clTimerEvent)
        {
            if (this.OnProcessIndication != null)
            {
                this.OnProcessIndication(clTimerEvent);
            }
        }



        // --------------------------------------------------------
        // Disposed das "Prozess anstossen"-Ereignis.
        // --------------------------------------------------------
        private void ProcessTriggerDispose()
        {
            try
            {
                // Disposing first and then setting null makes repeated calls harmless and lets
                // ProcessTrigger always call this before arming a new timer.
                if (m_clProcessTriggerTimer != null)
                {
                    m_clProcessTriggerTimer.Dispose();
                    m_clProcessTriggerTimer = null;
                }
            }
            catch (Exception clException)
            {
                String      strMsg;


                strMsg  = "ProcessTriggerDispose() failed.";

                throw new SchedulerException(strMsg, clException);
            }
        }



        // --------------------------------------------------------
        // Startet das Ereignis "Prozess anstossen".
        // --------------------------------------------------------
        private void ProcessTrigger(TimerEvent clTimerEvent, TimeSpan stDelay)
        {
            try
            {
                // Drops any earlier timer so that at most one event is pending at a time.
                this.ProcessTriggerDispose();

                // A period of Timeout.Infinite makes the timer fire once; for example a delay of
                // 30 minutes becomes 1,800,000 ms.
                m_clProcessTriggerTimer = new Timer(m_clProcessTriggerCallback, clTimerEvent, (Int32) stDelay.TotalMilliseconds, Timeout.Infinite);
            }
            catch (Exception clException)
            {
                String          strMsg;


                strMsg  = "ProcessTrigger() failed.";

                throw new SchedulerException(strMsg, clException);
            }
        }



        // --------------------------------------------------------
        // Wird das Prozess-Ereignis angestossen, wird dafür diese
        // Methode aufgerufen.
        // --------------------------------------------------------
        private void OnProcessTrigger(Object clTimerEventAsObject)
        {
            try
            {
                // The state object is whatever ProcessTrigger passed; only an exact TimerEvent is
                // accepted, and other types are reported as an error.
                if (clTimerEventAsObject.GetType() == typeof(TimerEvent))
                {
                    TimerEvent      clTimerEvent;


                    clTimerEvent    = (TimerEvent)clTimerEventAsObject;


                    // The timer that just fired is released before the next one is armed.
                    ProcessTriggerDispose();

                    // TimerEvent does not override Equals here, so this is a reference check
                    // against the instance created in the constructor.
                    if (clTimerEvent.Equals(m_clReSchedulingTrigger))
                    {
                        ReScheduleTimerEvents();
                        // ScheduleTimerEvents has reset the index to 0, so this arms the timer for
                        // the first event of the new day.
                        TriggerTimerEvent();
                    }
                    else
                    {
                        // The finally block keeps the schedule running even when a subscriber
                        // throws; that exception is still reported through the outer catch
                        // afterwards.
                        try
                        {
                            ProcessIndication(clTimerEvent);
                        }
                        finally
                        {
                            // Moves to the following list entry; after the last regular event this
                            // is the rescheduling trigger, so the index stays within the list.
                            TriggerNextTimerEvent();
                        }
                    }
                }
                else
                {
                    throw new SchedulerException("Unknown type: " + clTimerEventAsObject.GetType());
                }
            }
            catch (Exception clException)
            {
                String      strMsg;


                strMsg  = "OnProcessTrigger() failed.";

                // Exceptions are not rethrown here because this runs on a thread-pool thread,
                // where an unhandled exception would end the process.
                ExceptionOccured(new SchedulerException(strMsg, clException));
            }
        }



        // --------------------------------------------------------
        // Erstes Ereignis wird getriggert.
        // --------------------------------------------------------
        private void TriggerFirstTimerEvent()
        {
            try
            {
                DateTime    stDateAndTime;


                // rescheduling
                ScheduleTimerEvents();

                // bestimmt die nächst gültige Schaltzeit...
                stDateAndTime          = DateTime.Now;

                // Skips events whose time of day is not strictly later than now; for example at
                // 12:00, events at 08:00 and 12:00 are skipped and the index stops at 14:00.
                while (m_sdwNextTimerEventIndex < m_clTimerEventsBySwitchTimes.Count)
                {
                    if (m_clTimerEventsBySwitchTimes[m_sdwNextTimerEventIndex].clSwitchTime.stSwitchTime.TimeOfDay > stDateAndTime.TimeOfDay)
                    {
                        break;
                    }
                    // The appended 23:59:59 trigger normally stops this loop before the index runs
                    // past the list.
                    ++m_sdwNextTimerEventIndex;
                }

                // timer setzen
                TriggerTimerEvent();
            }
            catch (Exception clException)
            {
                String          strMsg;


                strMsg  = "Triggering first timer event failed.";

                throw new SchedulerException(strMsg, clException);
            }
        }



        // --------------------------------------------------------
        // Nächstes Ereignis wird getriggert.
        // --------------------------------------------------------
        private void TriggerNextTimerEvent()
        {
            try
            {
                ++m_sdwNextTimerEventIndex;

                this.TriggerTimerEvent();
            }
            catch (Exception clException)
            {
                String      strMsg;


                strMsg  = "Triggering next timer event failed.";

                throw new SchedulerException(strMsg, clException);
            }
        }



        // --------------------------------------------------------
        // Nächstes Ereignis wird getriggert.
        // Zeitangabe kann nur einmal pro Tag ausgewertet werden.
        // --------------------------------------------------------
        private void TriggerTimerEvent()
        {
            try
            {
                TimeSpan    stProcessDelay;


                // The rescheduling trigger is always the last entry, so this is reached only if
                // the index has moved past it.
                if (m_sdwNextTimerEventIndex >= m_clTimerEventsBySwitchTimes.Count)
                {
                    throw new SchedulerException("The next timer event does not exists. Array index overflow.");
                }

                // Zeit bestimmen, nach deren Verstreichen der Triggerprozess ausgeführt wird...
                if (m_clTimerEventsBySwitchTimes[m_sdwNextTimerEventIndex].clSwitchTime.stSwitchTime.TimeOfDay > DateTime.Now.TimeOfDay)
                {
                    // For example, a switch time of 14:00 at 13:15:20 gives a delay of 44 minutes
                    // 40 seconds.
                    stProcessDelay  = m_clTimerEventsBySwitchTimes[m_sdwNextTimerEventIndex].clSwitchTime.stSwitchTime.TimeOfDay - DateTime.Now.TimeOfDay;
                }
                else
                {
                    // Ereignis kann zur  Zeit nicht mehr getriggert werden. Der Triggerprozess wird nur noch
                    // neu angestossen.
                    stProcessDelay  = TimeSpan.Zero;
                }

                // Validierung...
                if (stProcessDelay.Ticks > 864000000000)        // == 1.Tag
                {
                    // The limit is 864,000,000,000 ticks, which is 86,400 seconds times 10,000,000
                    // ticks per second, or one day.
                    throw new SchedulerException("Trigger delay overflow. Max. allowed delay: 1 day.");
                }

                // nächstes Ereignis wird anhand der ermittelten Ausführungszeit angestossen...
                this.ProcessTrigger(m_clTimerEventsBySwitchTimes[m_sdwNextTimerEventIndex], stProcessDelay);
            }
            catch (Exception clException)
            {
                string  strMsg;


                strMsg  = "Triggering timer event failed.";

                throw new SchedulerException(strMsg, clException);
            }
        }



        // --------------------------------------------------------
        // Sequenz der zeitabhä€ngigen Ereignisse bestimmen.
        // --------------------------------------------------------
        private void ScheduleTimerEvents()
        {
            try
            {
                DateTime        stDateAndTime;
                TimerEvent      clTimerEvent;


                // Rebuilds the day's list from scratch; the weekday used is the one current at the
                // time of this call.
                m_clLogFile.WriteLine(this.ToString() + ".ScheduleTimerEvents()", LogCategory.Debug_2);

                stDateAndTime       = DateTime.Now;

                // After the loop, List.Sort arranges the events by time of day and the
                // rescheduling trigger is appended at the end. List.Sort is not stable, so events
                // that share a time of day can come out in any order among themselves.
                m_clTimerEventsBySwitchTimes.Clear();
                // The index must restart because the list contents have been replaced.
                m_sdwNextTimerEventIndex        = 0;

                // Every switch time of every channel is checked, so one channel can contribute
                // several events to the same day.
                foreach (Channel clChannel in m_aclChannels)
                {
                    // Prozedur verarbeitet ALLE g&uuml;ltigen Schaltpunkten...
                    #region Prozedur verarbeitet ALLE g&uuml;ltigen Schaltpunkten...

                    foreach (SwitchTime clSwitchTime2 in clChannel.aclSwitchTimes)
                    {
                        // Der Schaltpunkt wird nur ber&uuml&uuml;ckichtigt wenn der aktuelle Tag
                        // ausgel&ouml;st werden soll...
                        if (clSwitchTime2.clWeekDay.boCheckIsExcecuted(stDateAndTime.DayOfWeek))
                        {
                            // The event keeps a reference to its channel so that subscribers know
                            // which output to switch.
                            clTimerEvent = new TimerEvent(clChannel, clSwitchTime2);
                            // Event wird in die Liste der m&ouml;glichen Ereignisse aufgenommen...
                            m_clTimerEventsBySwitchTimes.Add(clTimerEvent);
                        }
                    }

                    #endregion
                }


                // Sortieren...
                m_clTimerEventsBySwitchTimes.Sort(new ComparerTimerEventEarliestFirst());

                // Rescheduling-Event anfügen...
                m_clTimerEventsBySwitchTimes.Add(m_clReSchedulingTrigger);
            }
            catch (Exception clException)
            {
                String          strMsg;


                strMsg  = "Scheduling timer events failed.";

                throw new SchedulerException(strMsg, clException);
            }
        }


        // --------------------------------------------------------
        // Sequenz der zeitabhä€ngigen Ereignisse neu bestimmen.
        // --------------------------------------------------------
        private void ReScheduleTimerEvents()
        {
            try
            {
                // warten...
                DateTime        stDateAndTime;


                // rescheduling nur zulä€ssig, wenn für das Ä¦berschreiben ausreichend Zeit ist...
                stDateAndTime = DateTime.Now;

                // The window wraps midnight, so it is an OR of two conditions: after 23:50 or
                // before 00:10. A call at 23:59:59 passes, while one at 12:00 throws.
                if (!(stDateAndTime.TimeOfDay > this.m_cstReSchedulingTriggerEarliest.TimeOfDay
                    ||
                    stDateAndTime.TimeOfDay < this.m_cstReSchedulingTriggerLatest.TimeOfDay))
                {
                    throw new SchedulerException("The current time is not within the valid range for rescheduling: " + stDateAndTime.TimeOfDay);
                }

                // Wartezeit bis letztmöglichem ReScheduleTrigger...
                while (DateTime.Now.TimeOfDay > this.m_cstReSchedulingTriggerEarliest.TimeOfDay)
                {
                    // Busy-waits, yielding the rest of each time slice, until the time of day
                    // wraps past midnight and drops below 23:50. A call at 23:59:59 therefore
                    // waits about one second, while a call at 00:05 skips the loop.
                    Thread.Sleep(0);
                }

                // Runs after midnight, so the weekday check in ScheduleTimerEvents uses the new
                // day.
                ScheduleTimerEvents();
            }
            catch (Exception clException)
            {
                String          strMsg;


                strMsg = "Rescheduling timer events failed.";

                throw new SchedulerException(strMsg, clException);
            }
        }

        #endregion


        #region Public Methods

        // --------------------------------------------------------
        // Scheduler initialisieren.
        // --------------------------------------------------------
        public void Init(Channel[] aclChannels)
        {
            try
            {
                UInt32      udwTickCounterStart;
                UInt32      udwTickCounterStopp;
                TimeSpan    stDuration;


                m_clLogFile.WriteLine(this.ToString() + ".Init()", LogCategory.Debug_2);

                // Debug...
                udwTickCounterStart = (UInt32)Environment.TickCount;


                // Eventuell noch aktiven ReScheduling-Trigger stoppen...
                ProcessTriggerDispose();

                // eventuell alten Array freigeben...
                if (aclChannels != null)
                {
                    // The caller's array is used directly; it is not copied.
                    m_aclChannels = aclChannels;
                }
                // ansonsten leeren Array anlegen...
                else
                {
                    // An empty channel list still produces a schedule that holds only the
                    // rescheduling trigger, so the daily rebuild keeps running.
                    m_aclChannels = new Channel[0];
                }

                // Ereignis triggern...
                TriggerFirstTimerEvent();



                // Debug...
                udwTickCounterStopp     = (UInt32)Environment.TickCount;
                // Unsigned subtraction stays correct when Environment.TickCount wraps; for example
                // a start of 4294967290 and a stop of 10 give 16 ms.
                stDuration              = new TimeSpan((udwTickCounterStopp - udwTickCounterStart) * TimeSpan.TicksPerMillisecond);
                m_clLogFile.WriteLine("Initialization done in: " + stDuration.Minutes + " minute(s) " + stDuration.Seconds + " second(s) " + stDuration.Milliseconds + " millisecond(s)", LogCategory.Debug_2);
            }
            catch (Exception clException)
            {
                String          strMsg;


                strMsg  = "Initializing scheduler failed.";

                throw new SchedulerException(strMsg, clException);
            }
        }


        // --------------------------------------------------------
        // Construktor der Scheduler-Klasse.
        // --------------------------------------------------------
        public Scheduler(FileLoggerTxt clLogFile)
        {
            // The constructor prepares empty state and the rescheduling event; the timer is not
            // armed until Init.
            try
            {
                // das Fehlerlog-File ist Pflicht...
                if (clLogFile != null)
                {
                    m_clLogFile = clLogFile;
                }
                else
                {
                    throw new SchedulerException("There is not provided a valid log file.");
                }

                m_aclChannels                   = new Channel[0];

                m_clTimerEventsBySwitchTimes    = new List<TimerEvent>();
                m_sdwNextTimerEventIndex        = 0;


                // One callback delegate is created and reused for every timer that ProcessTrigger
                // creates.
                m_clProcessTriggerCallback      = new TimerCallback(this.OnProcessTrigger);
                m_clProcessTriggerTimer         = null;

                // ReScheduling-Ereignis erzeugen...
                SwitchTime  clSwitchTime        = new SwitchTime();
                clSwitchTime.strCaption         = "reschedule trigger";
                clSwitchTime.stSwitchTime       = m_cstReSchedulingTrigger;
                // Carries no channel; OnProcessTrigger recognises it by reference and never passes
                // it to OnProcessIndication.
                m_clReSchedulingTrigger         = new TimerEvent(null, clSwitchTime);
            }
            catch (Exception clException)
            {
                String      strMsg;


                strMsg  = "Creating scheduler failed.";

                throw new SchedulerException(strMsg, clException);
            }
        }

        #endregion
    }
}

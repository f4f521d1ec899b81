/*
 * Runs a daily timetable on a one-shot System.Threading.Timer. Init stores the channels and builds
 * today's list of TimerEvents from every switch time whose weekday check passes. The list is
 * sorted by time of day, and a fixed 23:59:59 rescheduling event is appended at its end. An index
 * into the list marks the next event, and only one timer is pending at a time, armed with the
 * delay until that event's time of day. When the timer fires on a thread-pool thread, the callback
 * either raises OnProcessIndication and arms the next entry, or waits for midnight, rebuilds the
 * list for the new weekday and arms its first entry.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using static Configuration.TimerModule;
using Timing.Exceptions;
using ComparerCollection;
using FileHandling.Logging;

namespace Timing
{
    internal class Scheduler
    {
        #region declarations
        #region custom delegates
        #region ExceptionOccuredEventHandler
        /// <summary>
        /// Signature of OnExceptionOccured; it receives the SchedulerException built when a timer
        /// callback fails.
        /// </summary>
        public delegate void ExceptionOccuredEventHandler(Exception clException);
        #endregion //ExceptionOccuredEventHandler
        #region ProcessIndicationEventHandler
        /// <summary>
        /// Signature of OnProcessIndication; it receives the TimerEvent whose switch time has been
        /// reached.
        /// </summary>
        public delegate void ProcessIndicationEventHandler(TimerEvent clTimerEvent);
        #endregion //ProcessIndicationEventHandler
        #endregion //custom delegates
        #region custom classes
        #region Channel
        /// <summary>
        /// Groups the switch times of one output; ScheduleTimerEvents reads every channel's array
        /// each time it builds a day's list.
        /// </summary>
        internal class Channel
        {
            #region declaration
            public SwitchTime[] aclSwitchTimes;//array of configured switch times storing all switching timing informations
            #endregion //declaration
            #region method
            public Channel()
            {
                // Starts empty rather than null, so the foreach in ScheduleTimerEvents can run
                // over a channel that has no switch times.
                aclSwitchTimes = new SwitchTime[0];
            }
            #endregion //method
        }
        #endregion //channel
        #region TimerEvent
        /// <summary>
        /// Pairs a switch time with its owning channel. The rescheduling event is built with a null
        /// channel and is never passed to OnProcessIndication.
        /// </summary>
        internal class TimerEvent
        {
            #region declaration
            public Channel clChannel;
            public SwitchTime clSwitchTime;
            #endregion //declaration
            #region method
            public TimerEvent(Channel clChannel, SwitchTime clSwitchTime)
            {
                this.clChannel = clChannel;
                this.clSwitchTime = clSwitchTime;
            }
            #endregion //method
        }
        #endregion //TimerEvent
        #region ComparerTimerEventEarliestFirst
        internal class ComparerTimerEventEarliestFirst : IComparer<TimerEvent>
        {
            // Compares by Timer Event, earliest first
            public int Compare(TimerEvent clTimerEventX, TimerEvent clTimerEventY)
            {
                // Adding only TimeOfDay to DateTime.MinValue drops the date part of the stored
                // switch time. Two entries at 07:30 on different dates therefore compare equal.
                DateTime sttTimeStampX = DateTime.MinValue + clTimerEventX.clSwitchTime.stSwitchTime.TimeOfDay;
                DateTime sttTimeStampY = DateTime.MinValue + clTimerEventY.clSwitchTime.stSwitchTime.TimeOfDay;

                ComparerTimeStampEarliestFirst clComparerTimeStampEarliestFirst = new ComparerTimeStampEarliestFirst();
                return clComparerTimeStampEarliestFirst.Compare(sttTimeStampX, sttTimeStampY);
            }

        }
        #endregion //ComparerTimerEventEarliestFirst
        #endregion //custom classes
        #endregion //declarations
        #region declaration
        #region fields
        /// <summary>
        /// Start of the accepted rescheduling window; only the time of day is used, and the year-1
        /// date is ignored.
        /// </summary>
        private readonly System.DateTime m_cstReSchedulingTriggerEarliest = new System.DateTime(1, 1, 1, 23, 50, 0);//always update scheduling only between these times
        /// <summary>
        /// End of the window; since it is earlier in the day than the start, the window wraps
        /// midnight (23:50 to 00:10).
        /// </summary>
        private readonly System.DateTime m_cstReSchedulingTriggerLatest = new System.DateTime(1, 1, 1, 0, 10, 0);//always update scheduling only between these times
        /// <summary>
        /// Time of day of the rescheduling event that is appended as the last entry of every day's
        /// list.
        /// </summary>
        private readonly System.DateTime m_cstReSchedulingTrigger = new System.DateTime(1, 1, 1, 23, 59, 59);//always update scheduling at this time
        private Channel[] m_aclChannels; //array of registered channels
        private List<TimerEvent> m_clTimerEventsBySwitchTimes; //array of configured switch times storing all switching timing informations
        /// <summary>
        /// Position in m_clTimerEventsBySwitchTimes of the entry that is armed next. It is reset to
        /// 0 by ScheduleTimerEvents and advanced by TriggerFirstTimerEvent and
        /// TriggerNextTimerEvent.
        /// </summary>
        private Int32 m_sdwNextTimerEventIndex;
        /// <summary>
        /// One instance is kept for the scheduler's lifetime so OnProcessTrigger can recognise it
        /// by reference; TimerEvent does not override Equals.
        /// </summary>
        private TimerEvent m_clReSchedulingTrigger;
        /// <summary>
        /// Created once in the constructor and reused for every new Timer that ProcessTrigger
        /// creates.
        /// </summary>
        private TimerCallback m_clProcessTriggerCallback;//contains the callback method
        private Timer m_clProcessTriggerTimer;//contains the thread
        private FileLoggerTxt m_clLogFile;
        #endregion //fields
        #region events
        #region OnExceptionOccured

        public event ExceptionOccuredEventHandler OnExceptionOccured;
        #endregion //OnExceptionOccured
        #region OnProcessIndication
        public event ProcessIndicationEventHandler OnProcessIndication;

        #endregion //OnProcessIndication
        #endregion //events
        #endregion //declaration
        #region methods
        #region constructor
        public Scheduler(FileLoggerTxt clLogFile)
        {
            try
            {
                #region set parameter
                if (clLogFile != null)
                {
                    m_clLogFile = clLogFile;
                }
                else
                {
                    // This exception is caught below and wrapped again, so callers see "Creating
                    // scheduler failed." with this message as the inner exception.
                    throw new SchedulerException("There is not provided a valid log file.");
                }
                #endregion //set parameter
                #region initialize fields
                m_aclChannels = new Channel[0];
                m_clTimerEventsBySwitchTimes = new List<TimerEvent>();
                m_sdwNextTimerEventIndex = 0;
                m_clProcessTriggerCallback = new TimerCallback(OnProcessTrigger);
                m_clProcessTriggerTimer = null;//no thread object initially
                SwitchTime clSwitchTimeReSchedulingTrigger = new SwitchTime();
                clSwitchTimeReSchedulingTrigger.strCaption = "reschedule trigger";
                clSwitchTimeReSchedulingTrigger.stSwitchTime = this.m_cstReSchedulingTrigger;
                // The null channel marks this event as the internal midnight trigger rather than a
                // switching action.
                m_clReSchedulingTrigger = new TimerEvent(null, clSwitchTimeReSchedulingTrigger);
                #endregion //initialize fields
            }
            catch (Exception clException)
            {
                string strMessage = "Creating scheduler failed.";
                throw new SchedulerException(strMessage, clException);
            }
        }
        #endregion //constructor
        #region event handling
        #region OnExceptionOccured
        private void ExceptionOccured(Exception clException)
        {
            // With no subscribers, failures inside timer callbacks are swallowed silently.
            if (OnExceptionOccured != null)
            {
                OnExceptionOccured(clException);//raise event
            }
        }
        #endregion //OnExceptionOccured
        #region OnProcessIndication
        private void ProcessIndication(TimerEvent clTimerEvent)
        {
            if (OnProcessIndication != null)
            {
                OnProcessIndication(clTimerEvent);//raise event
            }
        }
        #endregion //OnProcessIndication
        #endregion //event handling
        #region timestamp check
        #region ProcessTriggerDisopse
        /// <summary>
        /// Frees the pending timer and clears the field. Every path that arms or replaces a timer
        /// calls this first, so at most one timer exists.
        /// </summary>
        private void ProcessTriggerDispose()
        {
            try
            {
                if (m_clProcessTriggerTimer != null)
                {
                    m_clProcessTriggerTimer.Dispose();
                    m_clProcessTriggerTimer = null;
                }
            }
            catch (Exception clException)
            {
                string strMessage = "ProcessTriggerDispose() failed.";
                throw new SchedulerException(strMessage, clException);
            }
        }
        #endregion //ProcessTriggerDispose
        #region ProcessTrigger
        private void ProcessTrigger(TimerEvent clTimerEvent, TimeSpan stDelay)
        {
            try
            {
                ProcessTriggerDispose();
                // Fractional milliseconds are truncated by the Int32 cast, and Timeout.Infinite as
                // the period makes the timer fire once. The TimerEvent is passed as state so the
                // callback knows which entry fired.
                m_clProcessTriggerTimer = new Timer(m_clProcessTriggerCallback, clTimerEvent, (Int32)stDelay.TotalMilliseconds, System.Threading.Timeout.Infinite);
            }
            catch (Exception clException)
            {
                string strMessage = "ProcessTrigger() failed.";
                throw new SchedulerException(strMessage, clException);
            }
        }
        #endregion //ProcessTrigger
        #region OnProcessTrigger
        private void OnProcessTrigger(Object clTimerEventAsObject)
        {
            try
            {
                // Exact type check; ProcessTrigger always passes a TimerEvent as state.
                if (clTimerEventAsObject.GetType() == typeof(TimerEvent))
                {
                    TimerEvent clTimerEvent = (TimerEvent)clTimerEventAsObject;

                    // The firing timer is released here, so if a step below throws, no timer
                    // remains and the schedule stops until Init is called again.
                    ProcessTriggerDispose();

                    // A reference comparison, because TimerEvent does not override Equals; only
                    // the instance built in the constructor matches.
                    if (clTimerEvent.Equals(m_clReSchedulingTrigger))
                    {
                        ReScheduleTimerEvents();
                        // After rescheduling the index is 0, so this arms the first event of the
                        // new day.
                        TriggerTimerEvent();
                    }
                    else
                    {
                        try
                        {
                            ProcessIndication(clTimerEvent);
                        }
                        finally
                        {
                            // The finally keeps the schedule running even when a subscriber
                            // throws. The subscriber's exception still reaches the catch below,
                            // unless this call throws and replaces it.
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
                string strMessage = "OnProcessTrigger() failed.";
                // Reported through the event rather than rethrown, because an exception escaping a
                // thread-pool timer callback would end the process.
                ExceptionOccured(new SchedulerException(strMessage, clException));
            }
        }
        #endregion //OnProcessTrigger
        #region TriggerFirstTimerEvent
        private void TriggerFirstTimerEvent()
        {
            DateTime sttDateTimeNow;// contains the current date and time

            try
            {
                ScheduleTimerEvents();

                sttDateTimeNow = DateTime.Now;

                // Skips every entry whose time of day is not strictly later than now. For example,
                // with entries 06:00, 12:00, 18:00 and 23:59:59 at 13:30, the index stops at 2
                // (18:00). An entry at exactly the current time is skipped.
                while (m_sdwNextTimerEventIndex < m_clTimerEventsBySwitchTimes.Count)
                {
                    if (m_clTimerEventsBySwitchTimes[m_sdwNextTimerEventIndex].clSwitchTime.stSwitchTime.TimeOfDay > sttDateTimeNow.TimeOfDay)
                    {
                        break;//index found
                    }
                    else
                    {
                        m_sdwNextTimerEventIndex++;
                    }
                }

                // If now is after 23:59:59, the loop passes the rescheduling entry too, the index
                // equals Count, and TriggerTimerEvent throws.
                TriggerTimerEvent();
            }
            catch (Exception clException)
            {
                string strMessage = "Triggering first timer event failed.";
                throw new SchedulerException(strMessage, clException);
            }
        }
        #endregion //TriggerFirstTimerEvent
        #region TriggerNextTimerEvent
        private void TriggerNextTimerEvent()
        {
            try
            {
                // Moves past the entry that just fired; after the last switch time this lands on
                // the rescheduling entry.
                m_sdwNextTimerEventIndex++;
                TriggerTimerEvent();
            }
            catch (Exception clException)
            {
                string strMessage = "Triggering next timer event failed.";
                throw new SchedulerException(strMessage, clException);
            }
        }
        #endregion //TriggerNextTimerEvent
        #region TriggerTimerEvent
        private void TriggerTimerEvent()
        {
            TimeSpan sttDelay;

            try
            {
                if (m_sdwNextTimerEventIndex < m_clTimerEventsBySwitchTimes.Count)
                {
                    //calculate trigger delay
                    if (m_clTimerEventsBySwitchTimes[m_sdwNextTimerEventIndex].clSwitchTime.stSwitchTime.TimeOfDay > DateTime.Now.TimeOfDay)
                    {
                        // For example, an entry at 18:00 armed at 13:30 gives 04:30:00, which
                        // ProcessTrigger passes as 16,200,000 ms.
                        sttDelay = m_clTimerEventsBySwitchTimes[m_sdwNextTimerEventIndex].clSwitchTime.stSwitchTime.TimeOfDay - DateTime.Now.TimeOfDay;
                    }
                    else
                    {
                        // An entry already in the past, such as one skipped over by a slow
                        // subscriber, is fired at once instead of being dropped.
                        sttDelay = new TimeSpan(0);
                    }

                    // 864,000,000,000 ticks of 100 ns equals 24 hours.
                    if (sttDelay.Ticks <= 864000000000)//1 day
                    {
                        ProcessTrigger(m_clTimerEventsBySwitchTimes[m_sdwNextTimerEventIndex], sttDelay);
                    }
                    else
                    {
                        throw new SchedulerException("Trigger delay overflow. Max. allowed delay: 1 day.");
                    }
                }
                else//all timer events are executed
                {
                    // Reached when the index has moved past the last entry, which normally is the
                    // rescheduling event.
                    throw new SchedulerException("The next timer event does not exists. Array index overflow.");
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Triggering timer event failed.";
                throw new SchedulerException(strMessage, clException);
            }
        }
        #endregion //TriggerTimerEvent
        #endregion //timestamp check
        #region ScheduleTimerEvents
        private void ScheduleTimerEvents()
        {
            DateTime sttDateTimeNow;// contains the current date and time

            try
            {
                // ToString is not overridden here, so the log line starts with the type name.
                m_clLogFile.WriteLine(ToString() + ".ScheduleTimerEvents()", LogCategory.DEBUG);

                sttDateTimeNow = DateTime.Now;

                #region reset
                // Rebuilds from scratch, so channels or switch times changed since the last build
                // take effect on the next call.
                m_clTimerEventsBySwitchTimes.Clear();
                m_sdwNextTimerEventIndex = 0;
                #endregion //reset
                #region link all switch times by executing weekday per channel
                foreach (Channel clChannel in m_aclChannels)
                {
                    foreach (SwitchTime clSwitchTime in clChannel.aclSwitchTimes)
                    {
                        // Uses today's weekday, which is why rescheduling waits for midnight
                        // before calling this method.
                        if (clSwitchTime.clWeekDay.boCheckIsExcecuted(sttDateTimeNow.DayOfWeek))
                        {
                            TimerEvent clTimerEvent = new TimerEvent(clChannel, clSwitchTime);
                            // A switch time is added once per channel that holds it; the same
                            // SwitchTime object in two channels gives two entries.
                            m_clTimerEventsBySwitchTimes.Add(clTimerEvent);
                        }
                    }
                }

                //sort by switch times, earliest first
                m_clTimerEventsBySwitchTimes.Sort(new ComparerTimerEventEarliestFirst());

                // Added after sorting so it stays the last entry whatever the switch times are.
                // Firing it is what starts the next day's cycle.
                m_clTimerEventsBySwitchTimes.Add(m_clReSchedulingTrigger);
                #endregion //link all switch times per channel
            }
            catch (Exception clException)
            {
                string strMessage = "Scheduling timer events failed.";
                throw new SchedulerException(strMessage, clException);
            }
        }
        #endregion //ScheduleTimerEvents
        #region ReScheduleTimerEvents
        private void ReScheduleTimerEvents()
        {
            DateTime sttDateTimeNow;

            try
            {
                sttDateTimeNow = DateTime.Now;

                //check time frame to protect active timer events
                if ((sttDateTimeNow.TimeOfDay > m_cstReSchedulingTriggerEarliest.TimeOfDay) || (sttDateTimeNow.TimeOfDay < m_cstReSchedulingTriggerLatest.TimeOfDay))
                {
                    //inside range, OK
                }
                else
                {
                    // Protects against rebuilding the list during the day, which would reset the
                    // index and re-fire entries already processed.
                    throw new SchedulerException("The current time is not within the valid range for rescheduling: " + sttDateTimeNow.TimeOfDay);
                }

                // Spins until midnight rolls TimeOfDay back past 23:50. Fired at 23:59:59, this
                // waits about one second; entered after midnight, it does not loop at all.
                // Thread.Sleep(0) only yields the processor, so the thread stays busy for the
                // whole wait.
                while (DateTime.Now.TimeOfDay > m_cstReSchedulingTriggerEarliest.TimeOfDay)
                {
                    //wait until the next day has started
                    Thread.Sleep(0);
                }

                //update date and time first
                ScheduleTimerEvents();
            }
            catch (Exception clException)
            {
                string strMessage = "Rescheduling timer events failed.";
                throw new SchedulerException(strMessage, clException);
            }
        }
        #endregion //ReScheduleTimerEvents
        #region Init
        public void Init(Channel[] aclChannels)
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".Init()", LogCategory.DEBUG);

                UInt32 udwInitTick_ms = (UInt32)Environment.TickCount;

                #region init
                // Stops any timer armed by an earlier Init before the channel list is replaced, so
                // it cannot fire against the rebuilt list.
                ProcessTriggerDispose();

                //copy references
                if (aclChannels != null)
                {
                    // The caller's array is kept, not copied. Later changes to it are seen the
                    // next time the list is rebuilt.
                    m_aclChannels = aclChannels;
                }
                else
                {
                    // With no channels, only the rescheduling event is scheduled, so the scheduler
                    // still rebuilds each midnight.
                    m_aclChannels = new Channel[0];
                }
                #endregion //init
                #region trigger first timer event
                TriggerFirstTimerEvent();//process switch times and trigger first timer event
                #endregion

                // Unsigned subtraction keeps the elapsed milliseconds correct even if TickCount
                // wraps between the two reads.
                UInt32 udwDelta_ms = (UInt32)Environment.TickCount - udwInitTick_ms;
                // 10,000 ticks per millisecond; uint times int is computed as long, so the product
                // cannot overflow. For example, 1,500 ms gives 15,000,000 ticks, logged as 0
                // minute(s) 1 second(s) 500 millisecond(s).
                TimeSpan sttDelay_ms = new TimeSpan(udwDelta_ms * 10000);
                // Minutes is only the minutes component, so an hour or more would not appear in
                // this log line.
                m_clLogFile.WriteLine("Initialization done in: " + sttDelay_ms.Minutes.ToString() + " minute(s) " + sttDelay_ms.Seconds.ToString() + " second(s) " + sttDelay_ms.Milliseconds.ToString() + " millisecond(s)", LogCategory.DEBUG);
            }
            catch (Exception clException)
            {
                string strMessage = "Initializing scheduler failed.";
                throw new SchedulerException(strMessage, clException);
            }
        }
        #endregion //Init
        #endregion //methods
    }
}

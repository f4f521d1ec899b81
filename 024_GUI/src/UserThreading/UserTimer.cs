using FileHandling.Logging;
using System;
using System.Diagnostics;
using System.Threading;
using UserThreading.Exceptions;

namespace UserThreading
{
    /// <summary>
    /// Extended user timer.
    /// </summary>
    public sealed class UserTimer : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Maximum value of timeout supported by the associated native implementation.
        /// </summary>
        static private UInt32 dwMAX_SUPPORTED_TIMEOUT = UInt32.MaxValue - 1;

        /// <summary>
        /// Native callback of the detached timer, kept reachable until the native timer fires.
        /// </summary>
        static private NativeUserTimer.CallbackDelegate m_clDetachNativeCallback;

        /// <summary>
        /// Client callback.
        /// </summary>
        private TimerCallback m_clCallback;

        /// <summary>
        /// Idle state flag.
        /// </summary>
        private Boolean m_boIdle;

        /// <summary>
        /// Native callback.
        /// </summary>
        private NativeUserTimer.CallbackDelegate m_clNativeCallback;

        /// <summary>
        /// Handler of native timer.
        /// </summary>
        private Int32 m_sdwNativeTimerHandle;

        /// <summary>
        /// Timeout for either a restart or disposing the timer.
        /// </summary>
        private UInt32 m_dwPeriod;

        /// <summary>
        /// Client state delivered in each callback.
        /// </summary>
        private object m_clState;

        /// <summary>
        /// Initializes, but does not start, a new instance of the Timer class.
        /// </summary>
        /// <remarks>
        /// At 1 ms timer period the callback thread ALWAYS reached 99% CPU usage, thus
        /// no response of UI was available.
        /// </remarks>
        /// <param name="clCallback">A TimerCallback delegate representing a method to be executed.</param>
        /// <param name="clState">An object containing information to be used by the callback method, or a null reference (Nothing in Visual Basic).</param>
        /// <param name="sdwDueTime">The amount of time to delay before callback is invoked, in milliseconds one. Specify Timeout.dwInfinity to prevent the timer from starting, or 0 to start the timer immediately.</param>
        /// <param name="sdwPeriod">The time interval between invocations of callback, in milliseconds one. Specify Timeout.dwInfinity to disable periodic signaling.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The dueTime or period parameter is negative, and is not equal to System.Threading.Timeout.Infinite.</para>
        /// <para>-or-</para>
        /// <para>The dueTime or period parameter is greater than 0xfffffffe.</para>
        /// </exception>
        /// <exception cref="System.ArgumentNullException">The callback parameter is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="UserThreading.Exceptions.UserTimerException">Failed ot initialize user timer.</exception>
        public UserTimer(TimerCallback clCallback, Object clState, Int32 sdwDueTime, Int32 sdwPeriod)
        {
            // Any failure, including the range checks below, comes out wrapped in a
            // UserTimerException. Callers never see the bare ArgumentOutOfRangeException.
            try
            {
                //Parameter check.
                if (sdwDueTime < -1)
                {
                    throw new ArgumentOutOfRangeException();
                }

                //Parameter check.
                if (sdwPeriod < -1)
                {
                    throw new ArgumentOutOfRangeException();
                }

                //Convert to unsigned.
                UInt32
                    dwDueTime = (UInt32)sdwDueTime,
                    dwPeriod = (UInt32)sdwPeriod;
                // Minus one converts to 0xFFFFFFFF, the value StartTimer and Ring treat as
                // "never". Every other non-negative Int32 converts unchanged.
                Init(clCallback, clState, dwDueTime, dwPeriod);
            }
            catch (Exception clException)
            {
                String strMessage = "Creating user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Initializes, but does not start, a new instance of the Timer class.
        /// </summary>
        /// <remarks>
        /// At 1 ms timer period the callback thread ALWAYS reached 99% CPU usage, thus
        /// no response of UI was available.
        /// </remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The dueTime or period parameter is negative, and is not equal to System.Threading.Timeout.Infinite.</para>
        /// <para>-or-</para>
        /// <para>The dueTime or period parameter is greater than 4294967294.</para>
        /// </exception>
        /// <exception cref="System.ArgumentNullException">The callback parameter is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="System.NotSupportedException">Long timeout values are not supported.</exception>
        /// <exception cref="UserThreading.Exceptions.UserTimerException">Failed to initialize timer.</exception >
        /// <param name="clCallback">A TimerCallback delegate representing a method to be executed.</param>
        /// <param name="clState">An object containing information to be used by the callback method, or a null reference (Nothing in Visual Basic).</param>
        /// <param name="sqwDueTime">The amount of time to delay before callback is invoked, in milliseconds one. Specify Timeout.dwInfinity to prevent the timer from starting, or 0 to start the timer immediately.</param>
        /// <param name="sqwPeriod">The time interval between invocations of callback, in milliseconds one. Specify Timeout.dwInfinity to disable periodic signaling.</param>
        public UserTimer(TimerCallback clCallback, Object clState, Int64 sqwDueTime, Int64 sqwPeriod)
        {
            // A value of -1 passes both checks and becomes 0xFFFFFFFF, the infinite value. Values
            // from 0 up to 0xFFFFFFFE are accepted.
            try
            {
                //Parameter check.
                if (sqwDueTime < -1)
                {
                    throw new ArgumentOutOfRangeException();
                }

                //Parameter check.
                if (sqwPeriod < -1)
                {
                    throw new ArgumentOutOfRangeException();
                }

                //Parameter check.
                if (sqwDueTime > dwMAX_SUPPORTED_TIMEOUT)
                {
                    // A due time above 0xFFFFFFFE could not be told apart from the infinite marker
                    // after the conversion to unsigned.
                    throw new NotSupportedException();
                }

                //Parameter check.
                if (sqwPeriod > dwMAX_SUPPORTED_TIMEOUT)
                {
                    throw new NotSupportedException();
                }

                //Convert to unsigned.
                UInt32
                    dwDueTime = (UInt32)sqwDueTime,
                    dwPeriod = (UInt32)sqwPeriod;
                Init(clCallback, clState, dwDueTime, dwPeriod);
            }
            catch (Exception clException)
            {
                String strMessage = "Creating user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Initializes, but does not start, a new instance of the Timer class.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The dueTime or period parameter is negative, and is not equal to System.Threading.Timeout.Infinite.</para>
        /// <para>-or-</para>
        /// <para>The dueTime or period parameter is greater than 4294967294.</para>
        /// </exception>
        /// <exception cref="System.ArgumentNullException">The callback parameter is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="System.NotSupportedException">Long timeout values are not supported.</exception>
        /// <exception cref="UserThreading.Exceptions.UserTimerException">Failed to initialize timer.</exception >
        /// <param name="clCallback">A TimerCallback delegate representing a method to be executed.</param>
        /// <param name="clState">An object containing information to be used by the callback method, or a null reference (Nothing in Visual Basic).</param>
        /// <param name="stDueTime">The amount of time to delay before callback is invoked, in milliseconds one. Specify Timeout.dwInfinity to prevent the timer from starting, or 0 to start the timer immediately.</param>
        /// <param name="stPeriod">The time interval between invocations of callback, in milliseconds one. Specify Timeout.dwInfinity to disable periodic signaling.</param>
        public UserTimer(TimerCallback clCallback, Object clState, TimeSpan stDueTime, TimeSpan stPeriod)
        {
            try
            {
                //Convert to millisecond.
                Int64 sqwDueTime = (Int64)stDueTime.TotalMilliseconds;
                //Parameter check.
                if (sqwDueTime < -1)
                {
                    throw new ArgumentOutOfRangeException();
                }
                else if (sqwDueTime > 2147483647)
                {
                    throw new ArgumentOutOfRangeException();
                }
                //Convert to millisecond.
                Int64 sqwPeriod = (Int64)stPeriod.TotalMilliseconds;
                //Parameter check.
                if ((sqwPeriod < -1) || (sqwPeriod > 2147483647))
                {
                    throw new ArgumentOutOfRangeException();
                }
                if ((sqwPeriod < -1) || (sqwPeriod > 2147483647))
                {
                    throw new ArgumentOutOfRangeException();
                }
                //Convert to unsigned.
                UInt32
                    dwDueTime = (UInt32)sqwDueTime,
                    dwPeriod = (UInt32)sqwPeriod;
                // TimeSpan values go through the same unsigned path, with -1 ms becoming
                // 0xFFFFFFFF.
                Init(clCallback, clState, dwDueTime, dwPeriod);
            }
            catch (Exception clException)
            {
                String strMessage = "Creating user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Initializes, but does not start, a new instance of the Timer class.
        /// </summary>
        /// <remarks>
        /// At 1 ms timer period the callback thread ALWAYS reached 99% CPU usage, thus
        /// no response of UI was available.
        /// </remarks>
        /// <param name="clCallback">A TimerCallback delegate representing a method to be executed.</param>
        /// <param name="clState">An object containing information to be used by the callback method, or a null reference (Nothing in Visual Basic).</param>
        /// <param name="dwDueTime">The amount of time to delay before callback is invoked, in milliseconds one. Specify Timeout.dwInfinity to prevent the timer from starting, or 0 to start the timer immediately.</param>
        /// <param name="dwPeriod">The time interval between invocations of callback, in milliseconds one. Specify Timeout.dwInfinity to disable periodic signaling.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The dueTime or period parameter is negative, and is not equal to System.Threading.Timeout.Infinite.</para>
        /// <para>-or-</para>
        /// <para>The dueTime or period parameter is greater than 0xfffffffe.</para>
        /// </exception>
        /// <exception cref="System.ArgumentNullException">The callback parameter is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="UserThreading.Exceptions.UserTimerException">Failed ot initialize user timer.</exception>
        public UserTimer(TimerCallback clCallback, Object clState, UInt32 dwDueTime, UInt32 dwPeriod)
        {
            try
            {
                // The UInt32 overload performs no range check, so 0xFFFFFFFF passed here also
                // means infinite.
                Init(clCallback, clState, dwDueTime, dwPeriod);
            }
            catch (Exception clException)
            {
                String strMessage = "Creating user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~UserTimer()
        {
            // The finalizer runs on the finalizer thread and takes the same lock as the timer
            // callback.
            CleanUp();
        }

        /// <summary>
        /// Changes the start time and the interval between method invocations for a timer, using Int32 values to measure time intervals.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The dueTime or period parameter is negative and not equal to Infinite.</para>
        /// <para>-or-</para>
        /// <para>The dueTime or period parameter is greater than 4294967294.</para>
        /// </exception>
        /// <exception cref="System.ObjectDisposedException">The current instance has already been disposed.</exception>
        /// <exception cref="UserThreading.Exceptions.UserTimerException">Failed to change the timer.</exception>
        /// <param name="sdwDueTime">The amount of time to delay before the invoking the callback method specified when the TimerService instance was constructed, in milliseconds one. Specify Timeout.dwInfinity to prevent the TimerService from restarting. Specify 0 to restart the TimerService immediately.</param>
        /// <param name="sdwPeriod">The time interval between invocations of the callback method specified when the TimerService instance was constructed, in milliseconds one. Specify Timeout.dwInfinity to disable periodic signaling.</param>
        /// <returns>true if the TimerService was successfully updated; otherwise, false.</returns>
        public Boolean boChange(Int32 sdwDueTime, Int32 sdwPeriod)
        {
            try
            {
                //Parameter check.
                if (sdwDueTime < -1)
                {
                    throw new ArgumentOutOfRangeException();
                }

                //Parameter check.
                if (sdwPeriod < -1)
                {
                    throw new ArgumentOutOfRangeException();
                }

                //Convert to unsigned.
                UInt32
                    dwDueTime = (UInt32)sdwDueTime,
                    dwPeriod = (UInt32)sdwPeriod;
                // This calls the UInt32 overload, so the result always comes from that path. It
                // only returns true; every failure throws instead.
                return boChange(dwDueTime, dwPeriod);
            }
            catch (Exception clException)
            {
                String strMessage = "Changing user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Changes the start time and the interval between method invocations for a timer, using Int64 values to measure time intervals.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>One of the parameters is negative, and is not equal to System.Threading.Timeout.Infinite.</para>
        /// <para>-or-</para>
        /// <para>One of the parameters is greater than 0xfffffffe.</para>
        /// </exception>
        /// <exception cref="System.NotSupportedException">Long timeout values are not supported.</exception>
        /// <exception cref="System.ObjectDisposedException">The current instance has already been disposed.</exception>
        /// <exception cref="UserThreading.Exceptions.UserTimerException">Failed to change the timer.</exception>
        /// <param name="sqwDueTime">The amount of time to delay before the invoking the callback method specified when the TimerService instance was constructed, in milliseconds one. Specify Timeout.dwInfinity to prevent the TimerService from restarting. Specify 0 to restart the TimerService immediately.</param>
        /// <param name="sqwPeriod">The time interval between invocations of the callback method specified when the TimerService instance was constructed, in milliseconds one. Specify Timeout.dwInfinity to disable periodic signaling.</param>
        /// <returns>true if the TimerService was successfully updated; otherwise, false.</returns>
        public Boolean boChange(Int64 sqwDueTime, Int64 sqwPeriod)
        {
            try
            {
                //Parameter check.
                if (sqwDueTime < -1)
                {
                    throw new ArgumentOutOfRangeException();
                }

                //Parameter check.
                if (sqwPeriod < -1)
                {
                    throw new ArgumentOutOfRangeException();
                }

                //Parameter check.
                if (sqwDueTime > dwMAX_SUPPORTED_TIMEOUT)
                {
                    throw new NotSupportedException();
                }

                //Parameter check.
                if (sqwPeriod > dwMAX_SUPPORTED_TIMEOUT)
                {
                    throw new NotSupportedException();
                }

                //Convert to unsigned.
                UInt32
                    dwDueTime = (UInt32)sqwDueTime,
                    dwPeriod = (UInt32)sqwPeriod;
                return boChange(dwDueTime, dwPeriod);
            }
            catch (Exception clException)
            {
                String strMessage = "Changing user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Changes the start time and the interval between method invocations for a timer, using TimeSpan values to measure time intervals.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The dueTime or period parameter is negative, and is not equal to System.Threading.Timeout.Infinite.</para>
        /// <para>-or-</para>
        /// <para>The dueTime or period parameter is greater than 0xfffffffe.</para>
        /// </exception>
        /// <exception cref="System.ObjectDisposedException">The current instance has already been disposed.</exception>
        /// <exception cref="System.NotSupportedException">Long timeout values are not supported.</exception>
        /// <exception cref="UserThreading.Exceptions.UserTimerException">Failed to change the timer.</exception>
        /// <param name="stDueTime">The amount of time to delay before the invoking the callback method specified when the TimerService instance was constructed, in milliseconds one. Specify Timeout.dwInfinity to prevent the TimerService from restarting. Specify 0 to restart the TimerService immediately.</param>
        /// <param name="stPeriod">The time interval between invocations of the callback method specified when the TimerService instance was constructed, in milliseconds one. Specify Timeout.dwInfinity to disable periodic signaling.</param>
        /// <returns>true if the TimerService was successfully updated; otherwise, false.</returns>
        public Boolean boChange(TimeSpan stDueTime, TimeSpan stPeriod)
        {
            try
            {
                //Convert to millisecond.
                return boChange((Int64)stDueTime.TotalMilliseconds, (Int64)stPeriod.TotalMilliseconds);

            }
            catch (Exception clException)
            {
                String strMessage = "Changing user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Changes the start time and the interval between method invocations for a timer, using UInt32 values to measure time intervals.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The dueTime or period parameter is negative, and is not equal to System.Threading.Timeout.Infinite.</para>
        /// <para>-or-</para>
        /// <para>The dueTime or period parameter is greater than 0xfffffffe.</para>
        /// </exception>
        /// <exception cref="System.ObjectDisposedException">The current instance has already been disposed.</exception>
        /// <exception cref="UserThreading.Exceptions.UserTimerException">Failed to change the timer.</exception>
        /// <param name="dwDueTime">The amount of time to delay before the invoking the callback method specified when the TimerService instance was constructed, in milliseconds one. Specify Timeout.dwInfinity to prevent the TimerService from restarting. Specify 0 to restart the TimerService immediately.</param>
        /// <param name="dwPeriod">The time interval between invocations of the callback method specified when the TimerService instance was constructed, in milliseconds one. Specify Timeout.dwInfinity to disable periodic signaling.</param>
        /// <returns>true if the TimerService was successfully updated; otherwise, false.</returns>
        public Boolean boChange(UInt32 dwDueTime, UInt32 dwPeriod)
        {
            try
            {
                // The lock keeps a change from overlapping a tick: Ring reads the period and
                // restarts the timer under the same lock.
                lock (this)
                {
                    //Parameter check.
                    ThrowIfDisposed();

                    //Store timeout for either a restart (normal timer) or disposal (one-shot timer).
                    m_dwPeriod = dwPeriod;

                    //No activity?
                    if (m_boIdle || boCancelTimer())
                    {
                        //Start/restart timer without activity.
                        StartTimer(dwDueTime);
                    }
                }
                // The return value is always true; failure is reported only through exceptions.
                return true;
            }
            catch (Exception clException)
            {
                String strMessage = "Changing user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Releases resources allocated for the timer.
        /// </summary>
        public static void Detach()
        {
            // Creates a one-shot native timer whose only task is to run DetachCallback. No handle
            // is kept, so the timer cannot be killed from managed code afterwards.
            try
            {
                //We will not actually use this function in this context; why, you will see later
                UInt32 dwIntervalMS = 1;
                //Here we register our callback. Note that it must be static, so unfortunately we
                //can't use any references to class members without their being contained within a 
                //new temporary instance. Yet, those members should be static inside the class that
                //is about to be unloaded, so it can work.
                m_clDetachNativeCallback = new NativeUserTimer.CallbackDelegate(DetachCallback);
                //Get handle of a newly created native timer.
                Int32 sdwNativeTimerHandle = (Int32)NativeUserTimer.dwTimeSetEvent(dwIntervalMS, 0, m_clDetachNativeCallback, 0, 0);
                //Check for errors
                if (sdwNativeTimerHandle == (Int32)NativeUserTimer.Error.NoError)
                {
                    throw new UserTimerException("Native timer event could not be created.");
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Detaching user timer resources failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Callback function for the detached timer.
        /// </summary>
        /// <param name="dwTimerId"></param>
        /// <param name="dwMsg"></param>
        /// <param name="dwUser"></param>
        /// <param name="dwParam1"></param>
        /// <param name="dwParam2"></param>
        static private void DetachCallback(UInt32 dwTimerId, UInt32 dwMsg, UInt32 dwUser, UInt32 dwParam1, UInt32 dwParam2)
        {
            // Runs on a native timer thread, so it must not touch instance state. Only static
            // members are usable here.
            Debug.WriteLine("UserTimer.DetachCallback(); Thread ID: 0x" + Thread.CurrentThread.ManagedThreadId.ToString("X8") +
                "; Timer ID: 0x" + dwTimerId.ToString("X8") + "; Msg: " + dwMsg + "; User: " + dwUser + "; Param1: " + dwParam1 + "; Param2: " + dwParam2, LogCategory.Info.ToString());
            //Our native implementation provides a special interface to terminate the corresponding thread in case that
            //this timer control itself has not terminated yet, which can actually happen.
            //As of now, we actually do not know what thread is the one that had initially created the timer; moreover,
            //we do not know the timer's identifier to kill the timer properly through an official timer API; so, just
            //terminate the dedicated thread and assume the dll is unloaded at this point.
            NativeUserTimer.TerminateHostThread(0);
        }

        /// <summary>
        /// Releases all resources used by the current instance of Timer.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Cleanup runs before the finalizer is suppressed, so if cleanup throws the
                // finalizer still gets another chance.
                CleanUp();
                GC.SuppressFinalize(this);
            }
            catch (Exception clException)
            {
                String strMessage = "Disposing user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Releases resources allocated for the timer.
        /// </summary>
        private void CleanUp()
        {
            // Idempotent: a second call finds handle -1 and does nothing, so Dispose followed by
            // the finalizer is harmless.
            try
            {
                //This method can be used to allow the UserTimer class to be used in a client/server scenario without leaking timers.
                lock (this)
                {
                    //Check if the timer has already been terminated by a previous call.
                    if (m_sdwNativeTimerHandle != -1)
                    {
                        //Is the timer still active?
                        if (!m_boIdle)
                        {
                            //Kill the timer.
                            boCancelTimer();
                        }

                        //Mark the timer as terminated.
                        m_sdwNativeTimerHandle = -1;
                    }
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Cleaning up user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Checks disposal status and throws exception if already disposed.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">The current instance has already been disposed.</exception>
        private void ThrowIfDisposed()
        {
            if (m_sdwNativeTimerHandle == -1)
            {
                throw new ObjectDisposedException(null);
            }
        }

        /// <summary>
        /// Interface receiving event information from 16-bit multimedia API timer callback function.
        /// </summary>
        /// <param name="dwTimerId"></param>
        /// <param name="dwMsg"></param>
        /// <param name="dwUser"></param>
        /// <param name="dwParam1"></param>
        /// <param name="dwParam2"></param>
        private void Ring(UInt32 dwTimerId, UInt32 dwMsg, UInt32 dwUser, UInt32 dwParam1, UInt32 dwParam2)
        {
            // Runs on the native timer thread. The lock orders it against boChange and CleanUp.
            lock (this)
            {
                //Valid native timer handle?
                if (m_sdwNativeTimerHandle == -1)
                {
                    // A tick can still arrive just after disposal; it is dropped quietly.
                    Debug.WriteLine(this + ".Ring(); Native timer handler is not initialized.", LogCategory.Error.ToString());
                    return;//Client's timer instance is already dead.
                }
                else if (m_sdwNativeTimerHandle != dwTimerId)
                {
                    Debug.WriteLine(this + ".Ring(); Native timer handler does not match.", LogCategory.Error.ToString());
                    return;//Woops, different timer???
                }
                //Mark this timer as not ticking anymore.
                m_boIdle = true;
                //Check if the timer is a oneshot event.
                if ((m_dwPeriod != 0xFFFFFFFF) && (m_dwPeriod != 0))
                {
                    //Start normal timer without activity.
                    StartTimer(m_dwPeriod);
                }
            }
            //Notify client by calling back on its callback function.
            if (m_clCallback != null)
            {
                m_clCallback(m_clState);
            }
        }

        /// <summary>
        /// Cancels native timer.
        /// </summary>
        /// <exception cref="UserThreading.Exceptions.UserTimerException">Canceling user timer failed.</exception>
        /// <returns>True if timer was still active.</returns>
        private Boolean boCancelTimer()
        {
            try
            {
                //Set native timer to inactive.
                UInt32 dwResult = NativeUserTimer.dwTimeKillEvent((UInt32)m_sdwNativeTimerHandle);
                switch (dwResult)
                {
                    // Only success reaches the line below that marks the timer idle. Any error
                    // code throws and leaves the idle flag unchanged.
                    case (UInt32)NativeUserTimer.Error.NoError:
                        //Nothing to do.
                        break;
                    case (UInt32)NativeUserTimer.Error.InvalidTimerId:
                        throw new UserTimerException("Invalid timer ID: 0x" + m_sdwNativeTimerHandle.ToString("X"));
                    default:
                        throw new UserTimerException("Unknown error code returned by dwTimeKillEvent(): 0x" + dwResult.ToString("X"));
                }
                //Validate timer pseudo state to match native.
                m_boIdle = true;
                //Return internal state.
                return m_boIdle;
            }
            catch (Exception clException)
            {
                String strMessage = "Canceling user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Starts native timer.
        /// </summary>
        /// <param name="dwDueTime">Timeout in milli seconds.</param>
        /// <exception cref="UserThreading.Exceptions.UserTimerException">Native timer event could not be created.</exception>
        private void StartTimer(UInt32 dwDueTime)
        {
            try
            {
                //Timeout 0xFFFFFFFF (-1) turns timer off.
                if (dwDueTime != 0xFFFFFFFF)
                {
                    //Protect native timer state.
                    lock (this)
                    {
                        //Get handle of a newly created native timer.
                        m_sdwNativeTimerHandle = (Int32)NativeUserTimer.dwTimeSetEvent(dwDueTime, 0, m_clNativeCallback, 0, 0);
                        //Check for errors
                        if (m_sdwNativeTimerHandle == (Int32)NativeUserTimer.Error.NoError)
                        {
                            // The handle stays 0 after a failed creation, so the object does not
                            // count as disposed.
                            throw new UserTimerException("Native timer event could not be created.");
                        }
                        //Validate timer pseudo state to match native.
                        m_boIdle = false;
                    }
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Starting user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Initializes, but does not start, a new instance of the Timer class.
        /// </summary>
        /// <param name="clCallback">A TimerCallback delegate representing a method to be executed.</param>
        /// <param name="clState">An object containing information to be used by the callback method, or a null reference (Nothing in Visual Basic).</param>
        /// <param name="dwDueTime">The amount of time to delay before callback is invoked, in milliseconds one. Specify Timeout.dwInfinity to prevent the timer from starting, or 0 to start the timer immediately.</param>
        /// <param name="dwPeriod">The time interval between invocations of callback, in milliseconds one. Specify Timeout.dwInfinity to disable periodic signaling.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>The dueTime or period parameter is negative, and is not equal to System.Threading.Timeout.Infinite.</para>
        /// <para>-or-</para>
        /// <para>The dueTime or period parameter is greater than 0xfffffffe.</para>
        /// </exception>
        /// <exception cref="System.ArgumentNullException">The callback parameter is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="UserThreading.Exceptions.UserTimerException">Initializing user timer failed.</exception>
        private void Init(TimerCallback clCallback, Object clState, UInt32 dwDueTime, UInt32 dwPeriod)
        {
            // The fields are set before StartTimer, because a due time of 0 can call Ring on
            // another thread at once.
            try
            {
                m_clCallback = clCallback;
                m_clState = clState;
                m_dwPeriod = dwPeriod;
                //Get native callback.
                m_clNativeCallback = new NativeUserTimer.CallbackDelegate(Ring);
                //Mark this timer as not ticking.
                m_boIdle = true;
                //Mark timer as not created in operating system.
                m_sdwNativeTimerHandle = 0;
                StartTimer(dwDueTime);
            }
            catch (Exception clException)
            {
                String strMessage = "Initializing user timer failed.";
                throw new UserTimerException(strMessage, clException);
            }
        }
    }
}

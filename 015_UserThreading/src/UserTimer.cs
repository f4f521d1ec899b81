using System;
using System.Threading;
using System.Diagnostics;
using UserThreading;
using UserThreading.Exceptions;

namespace UserThreading
{
  /// <summary>
  /// User timer: Mimics System.Threading.Timer .NET CF v2 class.
  /// </summary>
  public sealed class UserTimer: MarshalByRefObject, IDisposable
  {
    #region Private Constants.

    /// <summary>
    /// Native Timer is capable to handle 32-bit value timeouts. Unfortunately Microsoft decided to reserve "no timeout" value, 
    /// that is equal to 0xFFFFFFFF, for they own infinite wait cases. This is the main reason why maximum timeout value, which 
    /// can actually be used with native timer, is one below the theoretical maximum (0xFFFFFFFF - 1).
    /// </summary>
    private static uint dwMAX_SUPPORTED_TIMEOUT = 0xFFFFFFFE;
    
    #endregion

    #region Private Members.
    /// <summary>
    /// A TimerCallback delegate representing a method to be executed.
    /// </summary>
    private TimerCallback m_clCallback;

    /// <summary>
    /// A flag indicating whether the timer is idle or not.
    /// </summary>
    private bool m_boIdle;

    /// <summary>
    /// An instance of the native callback delegate.
    /// </summary>
    private NativeUserTimer.CallbackDelegate m_clNativeCallback;

    /// <summary>
    /// Native callback of the detached timer, kept reachable until the native timer fires.
    /// </summary>
    private static NativeUserTimer.CallbackDelegate m_clDetachNativeCallback;

    /// <summary>
    /// In fact native timer handler is just unambiguous number identifying a 
    /// native timer event. It is assigned by the operating system and shall 
    /// not be confused with kernel handler of conventional native timers, 
    /// known to developers of Win32 applications.
    /// </summary>
    private int m_sdwNativeTimerHandle;

    /// <summary>
    /// Positive value indicates the periodic restart timeout assigned to the timer.
    /// 
    /// If m_dwPeriod is uint.MaxValue: periodic restart is disabled.
    /// If m_dwPeriod is zero: the event expires once and then kills itself (one-shot).
    /// </summary>
    private uint m_dwPeriod;

    /// <summary>
    /// A state object to be passed to the callback.
    /// </summary>
    private object m_clState;

    #endregion

    #region Constructors and Destructor.

    /// <summary>
    /// Initializes a new instance of the Timer class, using 32-bit ints to measure time intervals.
    /// </summary>
    /// <param name="clCallback">A TimerCallback delegate representing a method to be executed.</param>
    /// <param name="clState">An object to be passed to the callback or null.</param>
    /// <param name="sdwDueTime">
    /// The amount of time to delay before calling the callback method:
    /// For an infinite (none timeout) value, specify Timeout.Infinite for sdwDueTime.
    /// For immediate execution, specify 0 for sdwDueTime. 
    /// </param>
    /// <param name="sdwPeriod">
    /// The time interval between each call specified by calling the Change Method.
    /// To disable periodic signaling, specify Timeout.Infinite for sdwPeriod.
    /// 
    /// When dwPeriod value is 0 - the event expires once and then kills itself (one-shot)...
    /// </param>
    public UserTimer(TimerCallback clCallback, Object clState, Int32 sdwDueTime, Int32 sdwPeriod)
    {
      // The try around the argument checks makes every failure, including a bad argument, reach
      // the caller as a UserTimerException, with the real cause kept as the inner exception.
      try
      {
        // -1 is Timeout.Infinite. The cast below turns it into uint.MaxValue (0xFFFFFFFF), which
        // StartTimer reads as "do not start" and Ring reads as "no periodic restart".
        if (sdwDueTime < -1)
          throw new ArgumentOutOfRangeException();
        if (sdwPeriod < -1)
          throw new ArgumentOutOfRangeException();

        // Non-negative values keep their value through the cast. For example, -1 becomes
        // 4294967295 and 500 stays 500.
        Init(clCallback, clState, (uint)sdwDueTime, (uint)sdwPeriod);
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Creating user timer failed.", clException);
      }
    }

    /// <summary>
    /// Initializes a new instance of the Timer class, using 64-bit ints to measure time intervals.
    /// Note: Use nearest possible int-equivalent values (up to 32-bits) for the long-type values when
    /// possible to avoid any unexpected runtime behaviors.
    /// </summary>
    /// <param name="clCallback">A TimerCallback delegate representing a method to be executed.</param>
    /// <param name="clState">An object to be passed to the callback or null.</param>
    /// <param name="sqwDueTime">See UserTimer(TimerCallback, System.Object, Int32, Int32) for the description.</param>
    /// <param name="sqwPeriod">See UserTimer(TimerCallback, System.Object, Int32, Int32) for the description.</param>
    public UserTimer(TimerCallback clCallback, Object clState, Int64 sqwDueTime, Int64 sqwPeriod)
    {
      try
      {
        // -1 maps to uint.MaxValue through the cast below, just as it does in the 32-bit overload.
        if (sqwDueTime < -1)
          throw new ArgumentOutOfRangeException();
        if (sqwPeriod < -1)
          throw new ArgumentOutOfRangeException();

        // The long value 4294967295 is rejected here, so a positive 64-bit value can never become
        // uint.MaxValue and be mistaken for infinite.
        if (sqwDueTime > (long)UserTimer.dwMAX_SUPPORTED_TIMEOUT)
          throw new NotSupportedException();
        if (sqwPeriod > (long)UserTimer.dwMAX_SUPPORTED_TIMEOUT)
          throw new NotSupportedException();

        Init(clCallback, clState, (uint)sqwDueTime, (uint)sqwPeriod);
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Creating user timer failed.", clException);
      }
    }

    /// <summary>
    /// Initializes a new instance of the Timer class, using TimeSpan values to measure time intervals.
    /// </summary>
    /// <param name="clCallback">A TimerCallback delegate representing a method to be executed.</param>
    /// <param name="clState">An object to be passed to the callback or null.</param>
    /// <param name="stDueTime">See UserTimer(TimerCallback, System.Object, Int32, Int32) for the description.</param>
    /// <param name="stPeriod">See UserTimer(TimerCallback, System.Object, Int32, Int32) for the description.</param>
    public UserTimer(TimerCallback clCallback, Object clState, TimeSpan stDueTime, TimeSpan stPeriod)
    {
      try
      {
        // The cast truncates the fractional milliseconds toward zero, so 1.9 ms becomes 1. This
        // overload also caps both values at Int32.MaxValue, which is lower than
        // dwMAX_SUPPORTED_TIMEOUT.
        Int64 sqwTotalMillisecondsDueTime = (Int64)stDueTime.TotalMilliseconds;
        if (sqwTotalMillisecondsDueTime < -1)
          throw new ArgumentOutOfRangeException();
        if (sqwTotalMillisecondsDueTime > Int32.MaxValue)
          throw new ArgumentOutOfRangeException();

        Int64 sqwTotalMillisecondsPeriod = (Int64)stPeriod.TotalMilliseconds;
        // The period has the same bounds as the due time, and -1 again means infinite.
        if ((sqwTotalMillisecondsPeriod < -1) || (sqwTotalMillisecondsPeriod > Int32.MaxValue))
          throw new ArgumentOutOfRangeException();
        if ((sqwTotalMillisecondsPeriod < -1) || (sqwTotalMillisecondsPeriod > Int32.MaxValue))
          throw new ArgumentOutOfRangeException();

        Init(clCallback, clState, (uint)sqwTotalMillisecondsDueTime, (uint)sqwTotalMillisecondsPeriod);
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Creating user timer failed.", clException);
      }
    }

    /// <summary>
    /// Initializes a new instance of the Timer class, using 32-bit unsigned ints to measure time intervals.
    /// </summary>
    /// <param name="clCallback">A TimerCallback delegate representing a method to be executed.</param>
    /// <param name="clState">An object to be passed to the callback or null.</param>
    /// <param name="dwDueTime">See UserTimer(TimerCallback, System.Object, Int32, Int32) for the description.</param>
    /// <param name="dwPeriod">See UserTimer(TimerCallback, System.Object, Int32, Int32) for the description.</param>
    public UserTimer(TimerCallback clCallback, Object clState, uint dwDueTime, uint dwPeriod)
    {
      try
      {
        // This overload has no range check. uint.MaxValue is taken as infinite, and every other
        // value is passed to the native timer as it stands.
        Init(clCallback, clState, dwDueTime, dwPeriod);
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Creating user timer failed.", clException);
      }
    }

    /// <summary>
    /// Timer instance destructor.
    /// </summary>
    ~UserTimer()
    {
      // The finalizer runs CleanUp, which may throw UserTimerException on the finalizer thread if
      // cancelling the native event fails.
      CleanUp();
    }
    #endregion

    #region Public Methods.

    /// <summary>
    /// Changes the start time and the interval between method invocations for a timer, using 
    /// 32-bit ints to measure time intervals.
    /// </summary>
    /// <param name="sdwDueTime">
    /// The amount of time to delay before calling the callback method:
    /// For an infinite (none timeout) value, specify Timeout.Infinite for sdwDueTime.
    /// </param>
    /// <param name="sdwPeriod">
    /// The time interval between each call specified by calling the Change Method.
    /// To disable periodic signaling, specify Timeout.Infinite for sdwPeriod.
    /// </param>
    public bool boChange(Int32 sdwDueTime, Int32 sdwPeriod)
    {
      try
      {
        if (sdwDueTime < -1)
          throw new ArgumentOutOfRangeException();
        if (sdwPeriod < -1)
          throw new ArgumentOutOfRangeException();

        // After the range checks, -1 arrives at the uint overload as uint.MaxValue, which means
        // infinite.
        return boChange((uint)sdwDueTime, (uint)sdwPeriod);
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Changing user timer failed.", clException);
      }
    }

    /// <summary>
    /// Changes the start time and the interval between method invocations for a timer, 
    /// using 64-bit ints to measure time intervals. 
    /// </summary>
    /// <param name="sqwDueTime">See boChange(Int32, Int32) for the description.</param>
    /// <param name="sqwPeriod">See boChange(Int32, Int32) for the description.</param>
    public bool boChange(Int64 sqwDueTime, Int64 sqwPeriod)
    {
      try
      {
        if (sqwDueTime < -1)
          throw new ArgumentOutOfRangeException();
        if (sqwPeriod < -1)
          throw new ArgumentOutOfRangeException();

        if (sqwDueTime > (long)UserTimer.dwMAX_SUPPORTED_TIMEOUT)
          throw new NotSupportedException();
        if (sqwPeriod > (long)UserTimer.dwMAX_SUPPORTED_TIMEOUT)
          throw new NotSupportedException();

        return boChange((uint)sqwDueTime, (uint)sqwPeriod);
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Changing user timer failed.", clException);
      }
    }

    /// <summary>
    /// Changes the start time and the interval between method invocations for a timer, 
    /// using TimeSpan values to measure time intervals. 
    /// </summary>
    /// <param name="stDueTime">See boChange(Int32, Int32) for the description.</param>
    /// <param name="stPeriod">See boChange(Int32, Int32) for the description.</param>
    public bool boChange(TimeSpan stDueTime, TimeSpan stPeriod)
    {
      try
      {
        // TimeSpan values go through the 64-bit overload, so the upper bound here is
        // dwMAX_SUPPORTED_TIMEOUT and not the Int32.MaxValue used by the TimeSpan constructor. A
        // failure ends up wrapped in more than one UserTimerException.
        return boChange((Int64)stDueTime.TotalMilliseconds, (Int64)stPeriod.TotalMilliseconds);
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Changing user timer failed.", clException);
      }
    }

    /// <summary>
    /// Changes the start time and the interval between method invocations for a timer, 
    /// using 32-bit unsigned ints to measure time intervals. 
    /// </summary>
    /// <param name="dwDueTime">See boChange(Int32, Int32) for the description.</param>
    /// <param name="dwPeriod">See boChange(Int32, Int32) for the description.</param>
    public bool boChange(uint dwDueTime, uint dwPeriod)
    {
      //  Attention: THROWS EXCEPTIONS...
      try
      {
        // This locks on the same object as Ring and CleanUp. Monitor locks are re-entrant, so the
        // nested lock inside StartTimer does not deadlock.
        lock (this)
        {
          ThrowIfDisposed();

          // The period is stored before the restart, so the next Ring uses the new value.
          m_dwPeriod = dwPeriod;

          // When idle there is no event to kill. Otherwise boCancelTimer either returns true or
          // throws, so StartTimer runs on every path that does not throw. A due time of
          // uint.MaxValue leaves the timer idle.
          if (m_boIdle || boCancelTimer())
            StartTimer(dwDueTime);
        }

        return true;
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Changing user timer failed.", clException);
      }
    }

    /// <summary>
    /// Detaches the native timer resources: a one-shot native event whose callback terminates its host thread.
    /// </summary>
    public static void Detach()
    {
      //  Attention: THROWS EXCEPTIONS...
      try
      {
        // No handle is kept, so this event cannot be killed from managed code afterwards.
        m_clDetachNativeCallback = new NativeUserTimer.CallbackDelegate(DetachCallback);
        int sdwNativeTimerHandle = (int)NativeUserTimer.dwTimeSetEvent(1, 0, m_clDetachNativeCallback, 0,
          NativeUserTimer.cdwTIME_ONESHOT | NativeUserTimer.cdwTIME_CALLBACK_FUNCTION);

        if (sdwNativeTimerHandle == (int)NativeUserTimer.cdwINVALID_TIMER_ID)
          throw new UserTimerException("Native timer event could not be created.");
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Detaching user timer resources failed.", clException);
      }
    }

    /// <summary>
    /// Native callback that logs the event and terminates its host thread.
    /// </summary>
    private static void DetachCallback(uint dwTimerId, uint dwMsg, uint dwUser, uint dwParam1, uint dwParam2)
    {
      // This method is static and matches the CallbackDelegate signature. Once it has logged, the
      // call below ends the calling native thread.
      Debug.WriteLine("UserTimer.DetachCallback(); Thread ID: 0x" + Thread.CurrentThread.ManagedThreadId.ToString("X8") +
        "; Timer ID: 0x" + dwTimerId.ToString("X8") + "; Msg: " + dwMsg + "; User: " + dwUser + "; Param1: " + dwParam1 +
        "; Param2: " + dwParam2, FileHandling.Logging.LogCategory.Warning.ToString());

      // Close host thread.
      NativeUserTimer.TerminateHostThread(0);
    }

    /// <summary>
    /// Releases all resources used by the current instance of the UserTimer class.
    /// </summary>
    public void Dispose()
    {
      try
      {
        CleanUp();

        // Finalization is suppressed only after CleanUp succeeds. If CleanUp throws, the finalizer
        // will still run later.
        GC.SuppressFinalize(this);
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Disposing user timer failed.", clException);
      }
    }
    #endregion

    #region Private Methods.

    private void CleanUp()
    {
      //  Attention: THROWS EXCEPTIONS...
      try
      {
        lock (this)
        {
          // -1 marks the instance as disposed, so a second Dispose, or Dispose followed by the
          // finalizer, does nothing.
          if (m_sdwNativeTimerHandle != -1)
          {
            // A native event exists to kill only while the timer is not idle.
            if(!m_boIdle)
              boCancelTimer();

            // From here on, ThrowIfDisposed makes boChange fail with ObjectDisposedException.
            m_sdwNativeTimerHandle = -1;
          }
        }
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Cleaning up user timer failed.", clException);
      }
    }

    private void ThrowIfDisposed()
    {
      if (m_sdwNativeTimerHandle == -1)
        throw new ObjectDisposedException(null);
    }

    /// <summary>
    /// Native Callback function on event (uses <code>CallbackDelegate</code> delegate).
    /// </summary>
    /// <param name="dwTimerId">Native event identifier.</param>
    /// <param name="dwMsg">Reserved; = 0.</param>
    /// <param name="dwUser">Custom data; not used.</param>
    /// <param name="dwParam1">Reserved; = 0.</param>
    /// <param name="dwParam2">Reserved; = 0.</param>
    private void Ring(uint dwTimerId, uint dwMsg, uint dwUser, uint dwParam1, uint dwParam2)
    {
      // Only the state update and the restart happen under the lock. The user callback runs after
      // the lock is released, so a slow callback does not block boChange or Dispose. With a short
      // period, the callback can overlap the next tick.
      lock (this)
      {
        // A native event can still fire after disposal. It is ignored here.
        if (m_sdwNativeTimerHandle == -1)
        {
          Debug.WriteLine(this.ToString() + ".Ring(); Native timer handler is not initialized.", FileHandling.Logging.LogCategory.Error.ToString());
          return;
        }
        // An event from an identifier that has since been cancelled or replaced does not match the
        // stored handle and is ignored.
        if (m_sdwNativeTimerHandle != (long)dwTimerId)
        {
          Debug.WriteLine(this.ToString() + ".Ring(); Native timer handler does not match.", FileHandling.Logging.LogCategory.Error.ToString());
          return;
        }

        // Set idle state of the timers...
        m_boIdle = true;

        /*
        If m_dwPeriod is uint.MaxValue: Periodic restart have been disabled.
        If m_dwPeriod is zero: Timer expires once and then kills itself (one-shot).*/
        if (m_dwPeriod != uint.MaxValue && m_dwPeriod != 0x0)
          StartTimer(m_dwPeriod);
      }

      // Notify callback client...
      if (m_clCallback != null)
        m_clCallback.Invoke(m_clState);
    }

    /// <summary>
    /// Safely cancels native timer event.
    /// </summary>
    private bool boCancelTimer()
    {
      //  Attention: THROWS EXCEPTIONS...
      try
      {
        // The handle is kept as an int. The cast back to uint preserves the bits the native call
        // returned.
        uint dwResult = NativeUserTimer.dwTimeKillEvent((uint)m_sdwNativeTimerHandle);
        switch (dwResult)
        {
          case NativeUserTimer.cdwTIMERR_NOERROR:
            break;

          // An unknown identifier is reported as an error, not treated as "already gone".
          case NativeUserTimer.cdwMMSYSERR_INVALPARAM:
            throw new UserTimerException("Invalid timer ID: 0x" + m_sdwNativeTimerHandle.ToString("X"));

          default:
            throw new UserTimerException("Unknown error code returned by dwTimeKillEvent(): 0x" + dwResult.ToString("X"));
        }

        // This is reached only when timeKillEvent succeeded, so the method returns true or throws.
        m_boIdle = true;

        return m_boIdle;
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Canceling user timer failed.", clException);
      }
    }

    /// <summary>
    /// Starts native system timer.
    /// </summary>
    /// <param name="dwDueTime">Duration in ms.</param>
    private void StartTimer(uint dwDueTime)
    {
      //  Attention: THROWS EXCEPTIONS...
      try
      {
        // uint.MaxValue means "do not start". In that case the timer stays idle and the handle is
        // left unchanged.
        if (dwDueTime != uint.MaxValue)
        {
          lock (this)
          {
            // Every start creates a new one-shot native event and replaces the stored identifier.
            // Periodic firing is produced by Ring starting the next event.
            m_sdwNativeTimerHandle = (int)NativeUserTimer.dwTimeSetEvent(
              dwDueTime,                                // delay before the event fires; periodic restart is handled in Ring().
              0,                                        // make the event as accureate as possible (the actual resolution is system dependent).
              m_clNativeCallback,                       // callback function (CallbackDelegate delegate).
              0,                                        // no data to pass but we don't need this anyway.
              NativeUserTimer.cdwTIME_ONESHOT | NativeUserTimer.cdwTIME_CALLBACK_FUNCTION); // native event flag (one-shot; call the function).

            // On failure the native call returns 0. Because the exception is thrown before the
            // line below, m_boIdle keeps its previous value.
            if (m_sdwNativeTimerHandle == (int)NativeUserTimer.cdwINVALID_TIMER_ID)
              throw new UserTimerException("Native timer event could not be created.");

            m_boIdle = false;
          }
        }
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Starting user timer failed.", clException);
      }
    }

    /// <summary>
    /// Init is shared by all constructors. The members are set before StartTimer, because the
    /// native callback reads them as soon as it fires.
    /// </summary>
    private void Init(TimerCallback clCallback, Object clState, uint dwDueTime, uint dwPeriod)
    {
      //  Attention: THROWS EXCEPTIONS...
      try
      {
        // Set members.
        m_clCallback = clCallback;
        m_clState = clState;
        // A period of 0 or uint.MaxValue means Ring will not restart the timer.
        m_dwPeriod = dwPeriod;

        //  Create native callback.
        m_clNativeCallback = new NativeUserTimer.CallbackDelegate(Ring);

        // Set idle state of the timers...
        m_boIdle = true;

        // Set initial invalid native event identifier.
        m_sdwNativeTimerHandle = (int)NativeUserTimer.cdwINVALID_TIMER_ID;

        //  Configure and start native timer...
        StartTimer(dwDueTime);
      }
      catch (Exception clException)
      {
        throw new UserTimerException("Initializing user timer failed.", clException);
      }
    }
    #endregion
  }
}

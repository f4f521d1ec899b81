using System.Runtime.InteropServices;

namespace UserThreading
{
  /// <summary>
  /// Native user timer mapper.
  /// </summary>
  internal static class NativeUserTimer
  {
    #region Public Constants...

    /*
    See definitions:
    http://msdn.microsoft.com/en-us/library/dd757634(VS.85).aspx for the constants and conditions.
    http://msdn.microsoft.com/en-us/library/dd743635(VS.85).aspx for the function 
    signatures and additional information...
    */
    public const uint cdwINVALID_TIMER_ID = 0x0;
    /// <summary>
    /// These flags are zero, so combining them with OR gives 0, which selects a one-shot event that
    /// calls a function.
    /// </summary>
    public const uint cdwTIME_ONESHOT = 0x0000;
    /// <summary>
    /// Because this value is 0, OR-ing it into the flags changes nothing. The event type is fully
    /// set by the other flag.
    /// </summary>
    public const uint cdwTIME_CALLBACK_FUNCTION = 0x0000;
    /// <summary>
    /// timeKillEvent returns 0 on success. boCancelTimer compares against this value.
    /// </summary>
    public const uint cdwTIMERR_NOERROR = 0x00;
    /// <summary>
    /// boCancelTimer reports this code as an invalid timer identifier. Any other non-zero code is
    /// reported as unknown.
    /// </summary>
    public const uint cdwMMSYSERR_INVALPARAM = 11;

    #endregion

    #region Functions...

    /// <summary>
    /// Signature of native Windows API function timeSetEvent().
    /// </summary>
    /// <param name="dwDelay">The delay, in milliseconds. If this value is not in the range of the minimum and maximum event timer resolutions 
    /// supported by the event timer, the function returns an error.</param>
    /// <param name="dwResolution">The resolution of the timer event, in milliseconds. A lower value specifies a greater resolution (more accurate timing).</param>
    /// <param name="clCallback">A pointer to the event callback function.</param>
    /// <param name="dwUser">User instance data passed to the event callback.</param>
    /// <param name="dwEvent">One of the following flags.</param>
    [DllImport("mmTimer.dll", EntryPoint = "timeSetEvent")]
    public static extern uint dwTimeSetEvent(uint dwDelay, uint dwResolution, CallbackDelegate clCallback, uint dwUser, uint dwEvent);

    /// <summary>
    /// Signature of native Windows API function timeKillEvent().
    /// </summary>
    /// <param name="dwTimerId">Event identifier.</param>
    /// <returns>Error code; cdwTIMERR_NOERROR on success.</returns>
    [DllImport("mmTimer.dll", EntryPoint = "timeKillEvent")]
    public static extern uint dwTimeKillEvent(uint dwTimerId);

    /// <summary>
    /// Signature of native Windows API function ExitThread.
    /// </summary>
    /// <param name="dwExitCode">Exit code of the thread.</param>
    [DllImport("CoreDll.dll", EntryPoint = "ExitThread")]
    public static extern void TerminateHostThread(uint dwExitCode);
    #endregion

    #region Delegates...

    /// <summary>
    /// Defines an application-defined callback function that handles timer events.
    /// </summary>
    /// <param name="dwTimerId">Event identifier.</param>
    /// <param name="dwMsg">Reserved; Not used.</param>
    /// <param name="dwUser">User instance data supplied with the <code>dwTimeSetEvent</code> function.</param>
    /// <param name="dwParam1">Reserved; Not used.</param>
    /// <param name="dwParam2">Reserved; Not used.</param>
    public delegate void CallbackDelegate(uint dwTimerId, uint dwMsg, uint dwUser, uint dwParam1, uint dwParam2);
    #endregion
  }
}

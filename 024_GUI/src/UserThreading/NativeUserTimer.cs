/*
 * Binds the multimedia timer functions in mmTimer.dll and ExitThread in coredll.dll. A caller
 * starts a timer with dwTimeSetEvent and a CallbackDelegate, treats a returned cdwINVALID_TIMER_ID
 * as failure, and cancels other ids with dwTimeKillEvent.
 */
using System;
using System.Runtime.InteropServices;

namespace UserThreading
{
    internal static class NativeUserTimer
    {
        public const UInt32 cdwINVALID_TIMER_ID = 0;

        [DllImport("mmTimer.dll", EntryPoint = "timeSetEvent")]
        public static extern UInt32 dwTimeSetEvent(UInt32 dwDelay, UInt32 dwResolution, CallbackDelegate clCallback, UInt32 dwUser, UInt32 dwEvent);

        [DllImport("mmTimer.dll", EntryPoint = "timeKillEvent")]
        public static extern UInt32 dwTimeKillEvent(UInt32 dwTimerId);

        /// <summary>
        /// Ends the calling thread with the given exit code.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "ExitThread")]
        public static extern void TerminateHostThread(UInt32 dwExitCode);

        /// <summary>
        /// An instance passed to dwTimeSetEvent must stay referenced until the timer fires or is
        /// killed, or the garbage collector may reclaim it.
        /// </summary>
        public delegate void CallbackDelegate(UInt32 dwTimerId, UInt32 dwMsg, UInt32 dwUser, UInt32 dwParam1, UInt32 dwParam2);

        /// <summary>
        /// Both flags are zero, so OR-ing them adds no bits.
        /// </summary>
        public const UInt32 cdwTIME_ONESHOT = 0;
        public const UInt32 cdwTIME_CALLBACK_FUNCTION = 0;

        public const UInt32 cdwTIMERR_NOERROR = 0;
        public const UInt32 cdwMMSYSERR_INVALPARAM = 11;
    }
}

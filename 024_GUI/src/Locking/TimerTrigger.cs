/*
 * Holds one scheduled lock update for the timer callback: the timer slot index, the target module
 * and the raw value, which stay at -1 and null until they are filled.
 */
using System;
using Configuration;

namespace Locking
{
    internal class TimerTrigger
    {
        #region Fields

        public int sdwTimerReferencePosition;
        public LockModule clLockModule;
        public Byte[] abObjectValue;

        #endregion Fields

        #region Constructor

        public TimerTrigger()
        {
            sdwTimerReferencePosition = -1;
            clLockModule = null;
            abObjectValue = null;
        }

        #endregion Constructor
    }
}

/*
 * Links an alarm message to a timer reference position; a new instance starts with -1 and null for
 * these.
 */
#region Using Directives

using AlarmHandling;

#endregion

namespace AlarmHandling
{
    internal class TimerTrigger
    {
        public int sdwTimerReferencePosition;
        public AlarmMessage clAlarmMessage;

        #region Public Methods

        public TimerTrigger()
        {
            this.sdwTimerReferencePosition = -1;
            this.clAlarmMessage = null;
        }
        #endregion
    }
}

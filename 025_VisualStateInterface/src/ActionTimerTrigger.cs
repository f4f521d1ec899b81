using System.Threading;

namespace VisualStateInterface
{
    /// <summary>
    /// Defines an event and a timer to trigger this event.
    /// </summary>
    class ActionTimerTrigger
    {
        /// <summary>
        /// Both references start null; the event and the timer must be assigned before the timer
        /// can raise the event.
        /// </summary>
        public StateMachineEvent clEvent;
        public Timer clTimer;

        public ActionTimerTrigger()
        {
            clEvent = null;
            clTimer = null;
        }
    }
}

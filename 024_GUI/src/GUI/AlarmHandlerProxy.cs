using AlarmHandling;

namespace GUI
{
    /// <summary>
    /// Proxy class for retrieving alarm related queries and events.
    /// </summary>
    public class AlarmHandlerProxy
    {
        /// <summary>
        /// This event is never raised here; the incoming-alarm handler below is empty.
        /// </summary>
        public event AlarmHandler.AlarmMessageIndicationEventHandler AlarmMessageIndication;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="clConfigPage"></param>
        public AlarmHandlerProxy(Configuration.Page clConfigPage)
        {
        }

        /// <summary>
        /// Alarm triggered event.
        /// </summary>
        /// <param name="clAlarmMessage"></param>
        private void m_clAlarmHandler_OnAlarmMessageIndication(AlarmMessage clAlarmMessage)
        {
        }

        /// <summary>
        /// Retrieve alarm logs
        /// </summary>
        /// <returns></returns>
        public AlarmHistory clGetAlarmHistoryMain()
        {
            // Returns a new empty history on every call, so nothing persists between calls.
            return new AlarmHistory();

        }

        /// <summary>
        /// Query to alarm handler (alarm confirmed).
        /// </summary>
        /// <param name="clAlarmMessage"></param>
        public void AlarmConfirmedManually(AlarmMessage clAlarmMessage)
        {
        }

    }
}

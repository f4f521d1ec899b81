/*
 * Gives the GUI one object for alarm work. The constructor takes the alarm module from a
 * configuration page and attaches to the program-wide alarm handler. Alarm messages from that
 * handler are then re-raised as this class's own event, while history reads and manual
 * confirmations are passed straight through to it.
 */
using Configuration;
using AlarmHandling;

namespace GUI
    {
    /// <summary>
    /// This class encapsulate Alarm Handler
    /// </summary>
    public class AlarmHandlerProxy
        {
        #region ------------------ Public fields ------------------
        /// <summary>
        /// Taken from the first interaction unit of the page passed to the constructor.
        /// </summary>
        public AlarmModule clAlarmModule;
        #endregion ------------------ Public fields ------------------

        #region ------------------ Public events ------------------
        public event AlarmHandler.AlarmMessageIndicationEventHandler AlarmMessageIndication;
        #endregion ------------------ Public events ------------------

        #region ------------------ Private fields ------------------
        private AlarmHandler m_clAlarmHandler;
        #endregion ------------------ Private fields ------------------

        #region ------------------ Constructor ------------------
        public AlarmHandlerProxy(Page clConfigPage)
            {
            //Get info from configuration
            clAlarmModule = (AlarmModule)(object) clConfigPage.clInteractionUnits[0];

            m_clAlarmHandler = Program.clAlarmHandler;

            m_clAlarmHandler.OnAlarmMessageIndication += new AlarmHandler.AlarmMessageIndicationEventHandler(m_clAlarmHandler_OnAlarmMessageIndication);
            }

        /// <summary>
        /// Forwards each message from the shared handler unchanged; when nobody has subscribed to
        /// AlarmMessageIndication, the message is dropped.
        /// </summary>
        void m_clAlarmHandler_OnAlarmMessageIndication(AlarmMessage clAlarmMessage)
            {
            //Raise event
            if (AlarmMessageIndication != null)
                AlarmMessageIndication(clAlarmMessage);
            }



        #endregion ------------------ Constructor ------------------

        #region ------------------ Public methods ------------------

        public AlarmHistory clGetAlarmHistoryMain()
            {
            return m_clAlarmHandler.clGetAlarmHistoryMain();
            }


        public void AlarmConfirmedManually(AlarmMessage clAlarmMessage)
            {
            m_clAlarmHandler.AlarmConfirmedManually(clAlarmMessage);
            }

        #endregion ------------------ Public methods ------------------
        }
    }

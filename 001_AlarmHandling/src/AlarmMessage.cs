/*
 * Holds one configured alarm message together with its runtime state: whether it is pending, the
 * last trigger, a runtime text and an optional XML history logger. The second constructor copies
 * every field from another instance.
 */
#region Using Directives


using FileHandling.Logging;

#endregion

namespace AlarmHandling
{
    public class AlarmMessage
    {
        public enum Trigger : byte
        {
            Appeared,
            ReAppeared,
            DisAppeared,
            Confirmed
        }

        // state variables
        public Configuration.AlarmModule.Message clMessage;
        public bool boIsPending;
        public Trigger enTrigger;

        // runtime variables
        public string strRuntimeMessage;

        // history variables
        public FileLoggerXml clHistoryFile;

        #region Public Methods

        public AlarmMessage(Configuration.AlarmModule.Message clMessage)
        {
            this.clMessage = clMessage;
            this.boIsPending = false;
            // A new message starts as not pending, with Confirmed as its trigger.
            this.enTrigger = Trigger.Confirmed;
            this.strRuntimeMessage = "";
            // This stays null until a logger is assigned, so code that writes history must check
            // it first.
            this.clHistoryFile = null;
        }

        public AlarmMessage(AlarmMessage clAlarmMessage)
        {
            this.clMessage = clAlarmMessage.clMessage;
            this.boIsPending = clAlarmMessage.boIsPending;
            this.enTrigger = clAlarmMessage.enTrigger;
            this.strRuntimeMessage = clAlarmMessage.strRuntimeMessage;
            this.clHistoryFile = clAlarmMessage.clHistoryFile;
        }

        #endregion
    }
}

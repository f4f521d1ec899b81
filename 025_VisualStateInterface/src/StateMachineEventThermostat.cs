namespace VisualStateInterface
{
    /// <summary>
    /// State machine events always contain the object number of the state machine instance they are intended for.
    /// </summary>
    public class StateMachineEventThermostat : StateMachineEvent
    {
        public Definitions.Thermostat.Events enEvent;
        public byte bParameter;

        public StateMachineEventThermostat()
        {
            bInstance = 0;
            enEvent = Definitions.Thermostat.Events.SE_RESET;
            bParameter = 0;
        }

        /// <summary>
        /// Leaves bParameter at 0 for events that carry no argument, so it matches the
        /// three-argument form called with 0.
        /// </summary>
        public StateMachineEventThermostat(byte bInstance, Definitions.Thermostat.Events enEvent)
        {
            this.bInstance = bInstance;
            this.enEvent = enEvent;
            this.bParameter = 0;
        }

        /// <summary>
        /// bParameter is one byte, so any argument an event carries must fit in 0 to 255.
        /// </summary>
        public StateMachineEventThermostat(byte bInstance, Definitions.Thermostat.Events enEvent, byte bParameter)
        {
            this.bInstance = bInstance;
            this.enEvent = enEvent;
            this.bParameter = bParameter;
        }
    }
}

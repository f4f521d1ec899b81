namespace VisualStateInterface
{
    /// <summary>
    /// State machine events always contain the object number of the state machine instance they are intended for.
    /// </summary>
    public class StateMachineEventInteractionUnit : StateMachineEvent
    {
        public Definitions.InteractionUnit.Events enEvent;

        /// <summary>
        /// Defaults to instance 0 with SE_RESET, the value 0 of the event enumeration.
        /// </summary>
        public StateMachineEventInteractionUnit()
        {
            bInstance = 0;
            enEvent = Definitions.InteractionUnit.Events.SE_RESET;
        }

        public StateMachineEventInteractionUnit(byte bInstance, Definitions.InteractionUnit.Events enEvent)
        {
            this.bInstance = bInstance;
            this.enEvent = enEvent;
        }
    }
}

namespace VisualStateInterface
{
    /// <summary>
    /// Defines event and corresponding timer information for a scene storing event.
    /// </summary>
    class TimerTrigger
    {
        /// <summary>
        /// Info whether the event and timer are active
        /// </summary>
        public int sdwTimerReferencePosition;
        public StateMachineButton clButton;
        public byte[] abObjectValue;

        public TimerTrigger()
        {
            // A value of -1 marks that no timer is referenced; a valid position is 0 or greater.
            sdwTimerReferencePosition = -1;
            clButton = null;
            abObjectValue = null;
        }
    }
}

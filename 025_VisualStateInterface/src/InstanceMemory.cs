namespace VisualStateInterface
{
    /// <summary>
    /// Captures the internal definitions and configuration of a state machine instance that is not passed to the state machine at creation.
    /// </summary>
    class InstanceMemory
    {
        /// <summary>
        /// Tracks whether this instance is busy handling an event; a new instance starts idle with
        /// instance number 0.
        /// </summary>
        public bool boIsProcessing;
        public byte bInstance;

        public InstanceMemory()
        {
            boIsProcessing = false;
            bInstance = 0x00;
        }
    }
}

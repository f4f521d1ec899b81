namespace BslProg
{
    internal class SerialNumberData
    {
        public MemoryBlock clSerialNumberProperty;		// Serial number stored in a property directory
        public MemoryBlock clSerialNumberMasterReset;	// Serial number stored in the master reset

        /// <summary>
        /// Both blocks start empty at address zero and are never null.
        /// </summary>
        public SerialNumberData()
        {
            clSerialNumberProperty = new MemoryBlock();
            clSerialNumberMasterReset = new MemoryBlock();
        }
    }
}

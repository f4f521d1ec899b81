/*
 * Groups six memory blocks, one per table or data area, and the constructor creates each one, so
 * no field starts out null.
 */
namespace BslProg
{
    internal class EtsData
    {
        public MemoryBlock clAddressTable;					// Address table
        public MemoryBlock clAssociationTable;				// Association table
        public MemoryBlock clInterfaceObjectTable;			// Interface objects
        public MemoryBlock clCommunicationObjectTable;		// Communication objects
        public MemoryBlock clParameters;					// Parameters
        public MemoryBlock clMemoryControlBlocks;			// Memory control blocks

        public EtsData()
        {
            // Each block starts at address 0 with a zero-length array, so callers can read its
            // length before filling it.
            clAddressTable = new MemoryBlock();
            clAssociationTable = new MemoryBlock();
            clInterfaceObjectTable = new MemoryBlock();
            clCommunicationObjectTable = new MemoryBlock();
            clParameters = new MemoryBlock();
            clMemoryControlBlocks = new MemoryBlock();
        }
    }
}

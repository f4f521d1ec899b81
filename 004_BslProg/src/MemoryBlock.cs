/*
 * Pairs a start address with its bytes; a new block starts at address 0 with no data.
 */
namespace BslProg
{
    internal class MemoryBlock
    {
        public ushort wAddress;
        public byte	[] abData;

        public MemoryBlock()
        {
            wAddress = 0;
            abData = new byte[0];
        }
    }
}

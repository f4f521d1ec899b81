namespace BslProg
{
    internal class AddressBlock
    {
        /// <summary>
        /// Nothing here keeps the start at or below the end.
        /// </summary>
        public ushort wAddressStart; // Address start
        public ushort wAddressEnd;   // Address end
    }
}

namespace BslProg
{
    namespace TargetMsp
    {
        // Configuration of the Flash memory segmentation
        public enum FlashSegmentation : ushort
        {
            // Specifies the size of main memory segments
            SizeMainMemory = 512,
            // Specifies the size of main memory segments with special erase/write pattern
            SizeMainMemorySpecial = 256,
            // Specifies the size of info memory segments
            SizeInfoMemory = 128        
        }
    }
}

namespace BslProg
{
    namespace TargetMsp
    {
        public enum DeviceAddress : ushort
        {
            RamStart                 = 0x0200,  // RAM start address            
            /// <summary>
            /// F133 RAM runs 0x0200 to 0x02ff, which is 256 bytes.
            /// </summary>
            RamEndMsp430F133         = 0x02ff,  // RAM end address for F133
            RamEndMsp430F135         = 0x03ff,  // RAM end address for F135
            RamEndMsp430F147         = 0x05ff,  // RAM end address for F147
            RamEndMsp430F148         = 0x09ff,  // RAM end address for F148
            /// <summary>
            /// F148 and F149 share the same RAM end, so a lookup by this value cannot tell them
            /// apart.
            /// </summary>
            RamEndMsp430F149         = 0x09ff,  // RAM end address for F149   
            
            DeviceInfoStart          = 0x0ff0,  // Device Information start address
            DeviceInfoEnd            = 0x0fff,  // Device Information end address        
            FlashInfoStart           = 0x1000,  // Flash Information memory start address
            FlashInfoEnd             = 0x10ff,  // Flash Information memory end address        

            FlashMainStartMsp430F133 = 0xe000,  // Start address of main Flash memory for F133
            FlashMainStartMsp430F135 = 0xc000,  // Start address of main Flash memory for F135
            FlashMainStartMsp430F147 = 0x8000,  // Start address of main Flash memory for F147
            FlashMainStartMsp430F148 = 0x4000,  // Start address of main Flash memory for F148
            /// <summary>
            /// F149 main Flash begins right after info memory, at 0x1100.
            /// </summary>
            FlashMainStartMsp430F149 = 0x1100,  // Start address of main Flash memory for F149
            FlashMainEnd             = 0xffff,  // End address of main Flash memory

            /// <summary>
            /// FlashStart equals FlashInfoStart. Main Flash starts after the info area, ending at
            /// 0x10ff.
            /// </summary>
            FlashStart               = 0x1000,  // Flash start address
            FlashEnd                 = 0xffff,  // Flash end address

            UserSwInfoStart          = 0xff50,  // User software information start address
            /// <summary>
            /// User software information ends one byte below the interrupt vectors.
            /// </summary>
            UserSwInfoEnd            = 0xffdf,  // User software information end address

            InterruptVectorsStart    = 0xffe0,  // Interrupt vectors start address
            /// <summary>
            /// FlashMainEnd, FlashEnd and InterruptVectorsEnd all equal 0xffff. The vectors take 32
            /// bytes, 0xffe0 to 0xffff.
            /// </summary>
            InterruptVectorsEnd      = 0xffff,  // Interrupt vectors end address
        }
    }
}

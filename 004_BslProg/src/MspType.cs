/*
 * Supported target chip types, each coded as its model name in hex digits, with btInvalid set to
 * zero.
 */
namespace BslProg
{
    namespace TargetMsp
    {
        public enum MspType : ushort
        {
            btInvalid  = 0x0000,
            Msp430F133 = 0xf133,
            Msp430F135 = 0xf135,
            Msp430F147 = 0xf147,
            Msp430F148 = 0xf148,
            Msp430F149 = 0xf149,        
            /// <summary>
            /// Alias with the same value as Msp430F149.
            /// </summary>
            MSP430F149 = Msp430F149,
        }
    }
}

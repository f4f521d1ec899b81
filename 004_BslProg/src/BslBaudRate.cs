/*
 * Serial baud rates for the link; each member's value equals its rate in baud, for example 9600.
 */
namespace BslProg
{
    namespace ProtocolHandler
    {
        public enum BslBaudRate : ushort
        {
            Baud9600  = 9600,   // 9600 baud
            Baud19200 = 19200,  // 19200 baud
            Baud38400 = 38400,  // 38400 baud
        }
    }
}

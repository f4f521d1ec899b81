/*
 * Drives the target's reset and TCK lines through GpioInterface to reset the device or enter its
 * bootloader. Every pin pulled in a sequence is released in a finally block, and each sequence
 * ends with a 250 ms settle delay.
 */
using System.Threading;
using XScale;

namespace BslProg.TargetMsp
{
    class TargetMsp
    {
        public void ResetDevice()
        {
            try
            {
                GpioInterface.RstPinClear();
                Thread.Sleep(50);
            }
            finally
            {
                GpioInterface.RstPinRelease();
            }

            Thread.Sleep(250);
        }

        public void StartBsl()
        {
           try
            {
		        GpioInterface.RstPinClear(); Thread.Sleep(10);
		        GpioInterface.TckPinSet(); Thread.Sleep(10);
		        GpioInterface.TckPinClear(); Thread.Sleep(10);
		        GpioInterface.TckPinSet(); Thread.Sleep(10);
		        GpioInterface.TckPinClear(); Thread.Sleep(10);
		    }
		    finally
		    {
			    // RST is released while TCK is still cleared, and TCK is released only 10 ms
			    // later.
			    GpioInterface.RstPinRelease();
			    Thread.Sleep(10);
			    GpioInterface.TckPinRelease();
		    }

            Thread.Sleep(250);
        }
    }
}

/*
 * Holds a target's type, process and bootloader version, whether a RAM patch is needed, and the
 * inclusive start and end addresses of its RAM, info flash and main flash. A new instance starts
 * as btInvalid with all numbers zero. The copy constructor copies every field. The size methods
 * compute end minus start plus one in 16-bit arithmetic; for example RAM from 0x0200 to 0x09FF
 * gives 0x0800, or 2048 bytes.
 */
namespace BslProg.TargetMsp
{
    class DeviceInformation
    {


#region Constructor, MemberVariables

        public DeviceInformation()
        {
            enDeviceType = MspType.btInvalid;
            wDeviceProcess = 0;
            wBslVersion = 0;
            boRamBslPatchNeeded = false;

            wAddressRamStart = 0;
            wAddressRamEnd = 0;
            wAddressFlashInfoStart = 0;
            wAddressFlashInfoEnd = 0;
            wAddressFlashMainStart = 0;
            wAddressFlashMainEnd = 0;
        }

        public DeviceInformation(DeviceInformation clDeviceInfo)
        {
            enDeviceType = clDeviceInfo.enDeviceType;
            wDeviceProcess = clDeviceInfo.wDeviceProcess;
            wBslVersion = clDeviceInfo.wBslVersion;
            boRamBslPatchNeeded = clDeviceInfo.boRamBslPatchNeeded;

            wAddressRamStart = clDeviceInfo.wAddressRamStart; 
            wAddressRamEnd = clDeviceInfo.wAddressRamEnd;
            wAddressFlashInfoStart = clDeviceInfo.wAddressFlashInfoStart; 
            wAddressFlashInfoEnd = clDeviceInfo.wAddressFlashInfoEnd;
            wAddressFlashMainStart = clDeviceInfo.wAddressFlashMainStart; 
            wAddressFlashMainEnd = clDeviceInfo.wAddressFlashMainEnd;
        }

        public ushort wGetSizeRam()
        {
            // The result is cut to 16 bits, so a range spanning all 65536 addresses yields 0. The
            // same holds for the sum in wGetSizeFlash.
            return (ushort)(wAddressRamEnd - wAddressRamStart + 1);
        }
        
        public ushort wGetSizeFlashInfo()
        {
            return (ushort)(wAddressFlashInfoEnd - wAddressFlashInfoStart + 1);
        }
        
        public ushort wGetSizeFlashMain()
        {
            return (ushort)(wAddressFlashMainEnd - wAddressFlashMainStart + 1);
        }

        public ushort wGetSizeFlash()
        {
            return (ushort)(wGetSizeFlashInfo() + wGetSizeFlashMain());
        }

        public MspType enDeviceType;
        public ushort wDeviceProcess;
        public ushort wBslVersion;
        public bool boRamBslPatchNeeded;

        public ushort wAddressRamStart; 
        public ushort wAddressRamEnd;
        public ushort wAddressFlashInfoStart; 
        public ushort wAddressFlashInfoEnd;
        public ushort wAddressFlashMainStart; 
        public ushort wAddressFlashMainEnd;

#endregion

    }

}

/*
 * Reads one temperature value from a device driver through the coredll.dll file and I/O-control
 * calls. GetTemparature opens the device "TPM1:" for reading and writing, builds an I/O control
 * code with CTL_CODE, and has the driver write a four-byte float straight into a local Single. If
 * the handle can't be opened or the control call reports failure, the method returns the float
 * form of 0xffffffff as an error reading. Any exception is rethrown wrapped in a new Exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace ExternalGetTemparatureValue
{
    class ExternalTemparatureSensor
    {
        /// <summary>
        /// Handles and pointers are declared as 32-bit uint, so the callers pass 0 wherever a null
        /// pointer or handle is meant.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint="CreateFileW")]
        public static extern uint CreateFileW(
            string lpFileName,
            uint dwDesiredAccess,
            uint dwShareMode,
            uint lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            uint hTemplateFile);

        [DllImport("coredll.dll", EntryPoint="CloseHandle")]
        public static extern bool CloseHandle(uint hObject);

        /// <summary>
        /// The output buffer is a ref Single, so the driver writes into the caller's float;
        /// nOutBufSize must stay 4, the size of a Single.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint="DeviceIoControl")]
        public static extern bool DeviceIoControl(
            uint hDevice,
            uint dwIoControlCode,
            ref Object lpInBuf,
            uint nInBufSize,
            ref Single lpOutBuf,
            uint nOutBufSize,
            ref uint lpBytesReturned,
            uint lpOverlapped);
   
        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint FILE_SHARE_READ = 0x00000001;
        const uint FILE_SHARE_WRITE = 0x00000002;
        const uint NULL = 0;
        const uint OPEN_EXISTING = 3;
        const uint FILE_DEVICE_EVNEZO_OFFSET = 32768 ;
        const uint FILE_DEVICE_TEMPMAN = 32781 ;
        const uint METHOD_NEITHER = 3;
        const uint FILE_ANY_ACCESS = 0;

        /// <summary>
        /// Compared against the CreateFileW result, and also reused as the error reading; as a
        /// Single, 4294967295 rounds to 4294967296.
        /// </summary>
        public uint INVALID_HANDLE_VALUE = 0xffffffff;
      
        /// <summary>
        /// Packs the fields into one code: device type from bit 16 up, access in bits 14–15,
        /// function in bits 2–13, method in bits 0–1.
        /// </summary>
        private uint CTL_CODE(uint DeviceType, uint Function, uint Method, uint Access)
        {
            return ( ( ( DeviceType ) << 16 ) | ( ( Access ) << 14 ) | ( ( Function ) << 2 ) | (Method) );
        }
        
        /// <summary>
        /// Passed by ref as the input buffer together with an input size of 0, so the driver is
        /// handed no input bytes.
        /// </summary>
        private Object missing = Missing.Value;

        public ExternalTemparatureSensor()
        {
        }

        public Single GetTemparature()
        {
            Single flTemperatureValue = 0;
            uint hFile = ExternalTemparatureSensor.CreateFileW("TPM1:", GENERIC_READ | GENERIC_WRITE, 
                FILE_SHARE_READ | FILE_SHARE_WRITE, 
                NULL, OPEN_EXISTING, NULL, NULL) ;
            try
            {
                if (hFile != INVALID_HANDLE_VALUE)
                { 
                    // Worked value: 32781 (0x800D) << 16 = 0x800D0000, access 0, function 2050 <<
                    // 2 = 0x2008, method 3, giving 0x800D200B.
                    uint lIOCtlCode = CTL_CODE(ExternalTemparatureSensor.FILE_DEVICE_TEMPMAN, (2048+2), METHOD_NEITHER, FILE_ANY_ACCESS);

                    uint   cbRet = 0;
                    bool boSuccess = DeviceIoControl(hFile, lIOCtlCode, ref missing, 0,  ref   flTemperatureValue, 4, ref cbRet, 0);

                    if (!boSuccess)
                    {
                        // The control call failed, so the value the driver may have left is
                        // replaced by the error reading.
                        flTemperatureValue = INVALID_HANDLE_VALUE;
                    }

                    ExternalTemparatureSensor.CloseHandle(hFile);
                }
                else
                {
                    // The device could not be opened, so no control call is made.
                    flTemperatureValue = INVALID_HANDLE_VALUE;
                }
            }
            catch(Exception e)
            {
                // Whatever was thrown is kept as the inner exception.
                throw new Exception("Error", e);
            }

            return flTemperatureValue;
        }
    }
}

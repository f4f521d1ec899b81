/*
 * Reads and writes EEPROM bytes through a Windows CE stream driver, using P/Invoke calls into
 * coredll. The static constructor opens the driver once and keeps the handle for all later calls.
 * Each public method first compares that handle with INVALID_HANDLE_VALUE and throws
 * NotSupportedException if the open failed. An access fills a tStEeprom request with an address, a
 * length and a pointer to a buffer on the caller's stack, then passes it to DeviceIoControl with a
 * read or write code, and the driver reads or fills that buffer. Failures raised inside the try
 * blocks are rewrapped with the method's name.
 */
using System;
using System.Runtime.InteropServices;


namespace DeviceSettings
{
    internal static class Eeprom
    {
        #region Events
        #endregion

        #region Public data type
        /// <summary>
        /// Request block given to the driver as the DeviceIoControl input buffer; it is passed by
        /// raw pointer without marshaling, so its field layout must match what the driver expects.
        /// </summary>
        public struct tStEeprom
        {
            /// <summary>
            /// EEPROM address at which the access starts.
            /// </summary>
            public ushort wAddress;

            /// <summary>
            /// Number of bytes the driver moves to or from lpBuf; abReadBlock keeps it at or below
            /// m_cbMaxNrOfBytes and the byte methods set it to 1.
            /// </summary>
            public ushort wBufLen;

            /// <summary>
            /// Always points at memory on the calling method's stack, so it is only valid during
            /// that method's DeviceIoControl call.
            /// </summary>
            public unsafe byte* lpBuf;
        }
        #endregion

        #region Private data type
        //---------------------------------------------------------------------------------------
        // RTC data type
        //---------------------------------------------------------------------------------------
        // RTC data buffer
        private unsafe struct tStData
        {
            /// <summary>
            /// Fixed inline buffer, so the read data sits in a stack struct whose address can be
            /// taken without pinning.
            /// </summary>
            public unsafe fixed byte abData[m_cbMaxNrOfBytes];
        }

        #endregion

        #region Constants
        /// <summary>
        /// Upper bound on bNrOfBytes in abReadBlock and the size of tStData; a request for 5 bytes
        /// throws ArgumentException.
        /// </summary>
        private const byte m_cbMaxNrOfBytes = 4;

        /// <summary>
        /// Control codes passed as dwIoControlCode; each method picks the code matching its kind of
        /// access.
        /// </summary>
        private const uint RTCEER_IOCTL_READ_BYTE  = 2;
        private const uint RTCEER_IOCTL_WRITE_BYTE = 3;
        private const uint RTCEER_IOCTL_READ_BLK   = 4;
        private const uint RTCEER_IOCTL_WRITE_BLK  = 5;

        /// <summary>
        /// Standard CreateFile access, share and disposition flags; NULL serves as zero share mode,
        /// no security attributes and no template handle.
        /// </summary>
        private const UInt32 GENERIC_READ = 0x80000000;
        private const UInt32 GENERIC_WRITE = 0x40000000;
        private const UInt32 FILE_SHARE_READ = 0x00000001;
        private const UInt32 FILE_SHARE_WRITE = 0x00000002;
        private const UInt32 NULL = 0;
        private const UInt32 OPEN_EXISTING = 3;
        private const UInt32 FILE_ATTRIBUTE_NORMAL = 0x00000080;

        #endregion

        #region DllImports
        // Create file
        [DllImport("coredll.dll")]
        public static extern UInt32 CreateFileW(
          string lpFileName, // file name
          UInt32 dwDesiredAccess, // access mode
          UInt32 dwShareMode, // share mode
          UInt32 lpSecurityAttributes, // SD
          UInt32 dwCreationDisposition, // how to create
          UInt32 dwFlagsAndAttributes, // file attributes
          UInt32 hTemplateFile // handle to template file
        );

        // CloseHandle
        [DllImport("coredll.dll")]
        public static extern bool CloseHandle(UInt32 hObject);

        // DeviceIoControl
        [DllImport("coredll.dll")]
        public unsafe static extern bool DeviceIoControl(
            UInt32 dwHandle,
            UInt32 dwIoControlCode,
            tStEeprom* lpInBuf,
            UInt32 dwInBufSize,
            UInt32 lpOutBuf,
            UInt32 OutBufSize,
            UInt32* lpBytesReturned,
            IntPtr lpOverlapped
        );

        /// <summary>
        /// Called right after DeviceIoControl returns false, before any other API call, so the code
        /// belongs to that failure.
        /// </summary>
        [DllImport("coredll.dll")]
        static extern UInt32 GetLastError();
        #endregion

        #region Static data
        /// <summary>
        /// Driver handle opened in the static constructor and shared by every method; it equals
        /// INVALID_HANDLE_VALUE when the open failed.
        /// </summary>
        static UInt32 m_dwEepromHandle;
        /// <summary>
        /// Value CreateFileW returns on failure; it is set in the static constructor before the
        /// open, so the checks in the methods compare against it.
        /// </summary>
        public static UInt32 INVALID_HANDLE_VALUE;
        static object missing;
        #endregion

        #region Classconstructor
        /// <summary>
        /// Runs before the first use of the class; a missing driver does not throw here but is
        /// recorded in m_dwEepromHandle and reported by each access method.
        /// </summary>
        static Eeprom()
        {
            INVALID_HANDLE_VALUE = 0xffffffff;
            missing = System.Reflection.Missing.Value;

            // Share mode zero opens the device exclusively, so other opens of it cannot share
            // access while this handle is held.
            m_dwEepromHandle = CreateFileW(
                "EER1:",
                GENERIC_READ | GENERIC_WRITE,
                NULL,
                NULL,
                OPEN_EXISTING,
                FILE_ATTRIBUTE_NORMAL,
                NULL
                );
        }
        #endregion

        #region Public Interface
        /// <summary>
        /// Reads bNrOfBytes consecutive bytes starting at wAddress into a new array; with 0 the
        /// driver is still called and an empty array is returned.
        /// </summary>
        public static unsafe byte[] abReadBlock(UInt16 wAddress, byte bNrOfBytes)
        {
            tStEeprom  stEeprom;
            tStData    stData;

            // Variable initialisation
            byte* p = (byte*)IntPtr.Zero;
            stEeprom.lpBuf = p;
            UInt32 dwReturnedBytes = 0;
            bool boResult = false;

            // Check if the eeprom is available
            if (m_dwEepromHandle == INVALID_HANDLE_VALUE)
            {
                // Thrown before the try block, so the caller receives the NotSupportedException
                // itself rather than a wrapped exception.
                throw new System.NotSupportedException("Eeprom access is not supported by this Image");
            }

            // Check input parameter
            if (bNrOfBytes > m_cbMaxNrOfBytes)
            {
                // Also outside the try block, so this ArgumentException reaches the caller
                // unwrapped.
                throw new System.ArgumentException("To many bytes to read! The maximum nr of bytes is: " + m_cbMaxNrOfBytes);
            }

            try
            {
                // Read eeprom
                byte* pchData =  (byte*)&stData;
                // pchData points at the local stData, so the driver writes the read bytes straight
                // into this method's stack.
                stEeprom.wAddress = wAddress;
                stEeprom.wBufLen = bNrOfBytes;
                stEeprom.lpBuf = pchData;
                // Size of the request block, not of the data; the data length travels in wBufLen.
                int iSize = Marshal.SizeOf(stEeprom);
                // Output buffer and size are zero because the driver returns the data through
                // lpBuf, not through the output buffer.
                boResult = DeviceIoControl(
                    m_dwEepromHandle, 
                    RTCEER_IOCTL_READ_BLK, 
                    &stEeprom, 
                    (uint)iSize, 
                    0, 
                    0, 
                    &dwReturnedBytes, 
                    IntPtr.Zero);
 
                // Check result
                if (boResult == false)
                {
                    UInt32 dwLastError = GetLastError();
                    throw new System.Exception("WindowsCE API function DevicIoControl failed! Error Code: " + dwLastError);
                }

                // It is not supported to return stData as array from this DLL function
                // (at least i didn't find a way to perform this);
                byte[] abData = new byte[bNrOfBytes];
                // Copies only the requested count from the fixed buffer; with bNrOfBytes 3, the
                // fourth byte of stData is not copied.
                for (uint i = 0; i < bNrOfBytes; i++)
                {
                    abData[i] = stData.abData[i];
                }

                return abData;
            }
            catch (System.Exception exp)
            {
                // Every failure inside the try, including the DeviceIoControl error thrown above,
                // ends here, so callers receive a plain Exception whose message holds the inner
                // exception's ToString.
                throw new System.Exception("Eeprom.abReadBlock failed! Exception: " + exp.ToString());
            }
        }

        /// <summary>
        /// Reads the single byte at wAddress with the read-byte code, using a local byte as the
        /// one-byte buffer.
        /// </summary>
        public unsafe static byte bReadByte(UInt16 wAddress)
        {
            tStEeprom stEeprom;

            // Variable initialisation
            byte* p = (byte*)IntPtr.Zero;
            stEeprom.lpBuf = p;
            UInt32 dwReturnedBytes = 0;
            bool boResult = false;

            // Check if the eeprom is available
            if (m_dwEepromHandle == INVALID_HANDLE_VALUE)
            {
                throw new System.NotSupportedException("Eeprom access is not supported by this Image");
            }

            try
            {
                byte stData;
                byte* pchData = &stData;
                stEeprom.wAddress = wAddress;
                stEeprom.wBufLen = 1;
                stEeprom.lpBuf = pchData;
                int iSize = Marshal.SizeOf(stEeprom);
                boResult = DeviceIoControl(
                    m_dwEepromHandle,
                    RTCEER_IOCTL_READ_BYTE,
                    &stEeprom,
                    (uint)iSize,
                    0,
                    0,
                    &dwReturnedBytes,
                    IntPtr.Zero);

                if (boResult == false)
                {
                    UInt32 dwLastError = GetLastError();
                    throw new System.Exception("WindowsCE API function DevicIoControl failed! Error Code: " + dwLastError);
                }

                // lpBuf still points at the local stData, so this dereference returns the byte the
                // driver wrote there.
                return *stEeprom.lpBuf;
            }
            catch (System.Exception exp)
            {
                throw new System.Exception("Eeprom.bReadByte failed! Exception: " + exp.ToString());
            }
        }

        /// <summary>
        /// Writes bData at wAddress; the value is copied into a local so its address can go to the
        /// driver in lpBuf with wBufLen 1.
        /// </summary>
        public unsafe static void WriteByte(UInt16 wAddress, byte bData)
        {
            IntPtr p = IntPtr.Zero;

            tStEeprom stEeprom;
            p = IntPtr.Zero;
            stEeprom.lpBuf = (byte*)p;

            UInt32 dwReturnedBytes = 0;
            bool boResult = false;

            // Check if the eeprom is available
            if (m_dwEepromHandle == INVALID_HANDLE_VALUE)
            {
                throw new System.NotSupportedException("Eeprom access is not supported by this Image");
            }

            try
            {
                byte stData = bData;
                byte* pchData = &stData;
                stEeprom.wAddress = wAddress;
                stEeprom.wBufLen = 1;
                stEeprom.lpBuf = pchData;
                int iSize = Marshal.SizeOf(stEeprom);
                boResult = DeviceIoControl(
                    m_dwEepromHandle,
                    RTCEER_IOCTL_WRITE_BYTE,
                    &stEeprom,
                    (uint)iSize,
                    0,
                    0,
                    &dwReturnedBytes,
                    IntPtr.Zero);

                if (boResult == false)
                {
                    UInt32 dwLastError = GetLastError();
                    throw new System.Exception("WindowsCE API function DevicIoControl failed! Error Code: " + dwLastError);
                }
            }
            catch (System.Exception exp)
            {
                // Failures inside the try, including the DeviceIoControl error, are rewrapped here
                // with the inner exception text.
                throw new System.Exception("EePWriteByte failed! Exception: " + exp.ToString());
            }
        }
        #endregion
    }
}

using System;
using System.Runtime.InteropServices;

namespace DeviceSettings
{
    /// <summary>
    /// Gives access to the eeprom of the device
    /// </summary>
    internal static class Eeprom
    {
        //----------------------------------------------------------
        // constant
        //----------------------------------------------------------
        const byte m_cbMaxNrOfBytes = 4;                             // maximum nr of bytes


        /// <summary>
        /// Sequential layout is needed because the driver reads this struct directly: address,
        /// length, then buffer pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct tStEeprom
        {
            public UInt16 wAddress;                                 /* start address */
            public UInt16 wBufLen;                                  /* data-count */
            public unsafe byte* lpBuf;                              /* pointer to data-buffer */
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct tStData
        {
            /// <summary>
            /// Fixed inline buffer of 4 bytes, so abReadBlock reads at most 4 bytes per call.
            /// </summary>
            public unsafe fixed byte abData[m_cbMaxNrOfBytes];      /* data-buffer */
        }

        //----------------------------------------------------------
        // external methods
        //----------------------------------------------------------

        /// <summary>
        /// static constructor of the Eeprom class that opens 
        /// the eeprom driver  
        /// </summary>
        static Eeprom()
        {
            // The handle is opened once per process and never closed; if the driver is missing,
            // every access method throws NotSupportedException.
            m_dwEepromHandle = CreateFileW("EER1:", GENERIC_READ | GENERIC_WRITE, 0, 0, OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL, 0);
        }

        /// <summary>
        /// Reads a byte out of the eeprom at the requested adresses
        /// </summary>
        /// <param name="wAddress">address where to read from</param>
        /// <returns>Byte array</returns>
        unsafe public static byte[] abReadBlock(ushort wAddress, byte bNrOfBytes)
        {
            tStEeprom stEeprom;                 /* ioctl parameter structure data */
            tStData stData;                     /* ioctl parameter ptr */
            byte* abBuf;                        /* pointer to data buffer */
            uint dwBytesReturned = 0;           /* no of returned bytes */
            int iSize;                          /* size of ioctl parameter structure */
            bool boReturn = false;              /* return value, true if successfull */

            // initialize the check byte read array
            if (m_dwEepromHandle == INVALID_HANDLE_VALUE)
            {
                throw new NotSupportedException("Eeprom access is not supported by this Image");
            }

            // Larger counts would let the driver write past the 4-byte stack buffer.
            if (bNrOfBytes > m_cbMaxNrOfBytes)
            {
                throw new ArgumentException("To many bytes to read! The maximum nr of bytes is: " + m_cbMaxNrOfBytes.ToString());
            }

            try
            {
                // Fill buffer with read data
                abBuf = (byte*)&stData;

                // get data from message    
                stEeprom.wAddress = wAddress;       // eeprom address
                stEeprom.wBufLen = bNrOfBytes;		// data length
                stEeprom.lpBuf = abBuf;				// pointer to data 

                iSize = Marshal.SizeOf(stEeprom);     // size of parameter structure
                // The buffer pointer travels inside the input struct; the driver fills stData
                // through it, so no output buffer is passed.
                boReturn = DeviceIoControl((uint)m_dwEepromHandle, RTCEER_IOCTL_READ_BLK,
                           (tStEeprom*)&stEeprom, (uint)iSize,                 // input ptr and size
                           (uint)0, (uint)0,              // output ptr and size
                           &dwBytesReturned, (IntPtr)0);       // returned bytes and overlap

                if (!boReturn)
                {
                    UInt32 lastError = GetLastError();
                    throw new Exception("WindowsCE API function DevicIoControl failed! Error Code: " + lastError.ToString());
                }

                // Copy out of the stack buffer before returning, since the buffer is gone after
                // return.
                byte[] btTemp = new byte[bNrOfBytes];
                for (UInt32 i = 0; i < bNrOfBytes; i++)
                {
                    btTemp[i] = stData.abData[i];
                }

                return (btTemp);

            }
            catch (Exception e)
            {
                // Every failure, including the check above, is wrapped in a plain Exception whose
                // text holds the inner one.
                throw new Exception("Eeprom.abReadBlock failed! Exception: " + e.ToString());
            }

        }


        /// <summary>
        /// Reads a byte out of the eeprom at the requested adresse
        /// </summary>
        /// <param name="wAddress">address where to read form</param>
        /// <returns>Byte</returns>
        unsafe public static byte bReadByte(ushort wAddress)
        {
            tStEeprom stEeprom;             /* ioctl parameter structure data */
            byte bData;                     /* ioctl parameter ptr */
            byte* abBuf = &bData;           /* pointer to data buffer */
            uint dwBytesReturned = 0;       /* no of returned bytes */
            int iSize;                      /* size of ioctl parameter structure */
            bool boReturn = false;          /* return value, true if successfull */


            // initialize the check byte read array
            if (m_dwEepromHandle == INVALID_HANDLE_VALUE)
            {
                throw new NotSupportedException("Eeprom access is not supported by this Image");
            }

            try
            {
                // get data from message    
                stEeprom.wAddress = wAddress;       // eeprom address
                stEeprom.wBufLen = 1;				// data length
                stEeprom.lpBuf = abBuf;				// pointer to data 

                iSize = Marshal.SizeOf(stEeprom);   // size of parameter structure        
                boReturn = DeviceIoControl((uint)m_dwEepromHandle, RTCEER_IOCTL_READ_BYTE,
                           (tStEeprom*)&stEeprom, (uint)iSize,            // input ptr and size
                           (uint)0, (uint)0,                   // output ptr and size
                           &dwBytesReturned, (IntPtr)0);       // returned bytes and overlap

                if (!boReturn)
                {
                    UInt32 lastError = GetLastError();
                    throw new Exception("WindowsCE API function DevicIoControl failed! Error Code: " + lastError.ToString());
                }

                // Reads back the local bData the driver wrote through the pointer.
                return (*stEeprom.lpBuf);

            }
            catch (Exception e)
            {
                throw new Exception("Eeprom.bReadByte failed! Exception: " + e.ToString());
            }

        }

        /// <summary>
        /// Writes a byte into the eeprom at the requested address
        /// </summary>
        /// <param name="wAddress">address where to write the data</param>
        /// <param name="bData">data to write in Eeprom</param>
        unsafe public static void WriteByte(ushort wAddress, byte bData)
        {
            IntPtr wHandle = IntPtr.Zero;	            /* handle of file to write */
            tStEeprom stEeprom;                         /* ioctl parameter structure data */
            // Points at the parameter copy of bData; the driver reads the byte to write from it.
            byte* abBuf = &bData;                       /* pointer to data buffer */
            uint dwBytesReturned = 0;                   /* no of returned bytes */
            int iSize;                                  /* size of ioctl parameter structure */
            bool boReturn = false;                      /* return value, true if successfull */

            // initialize the check byte read array
            if (m_dwEepromHandle == INVALID_HANDLE_VALUE)
            {
                throw new NotSupportedException("Eeprom access is not supported by this Image");
            }

            try
            {
                // get data from message    
                stEeprom.wAddress = wAddress;       // eeprom address
                stEeprom.wBufLen = 1;               // data length
                stEeprom.lpBuf = abBuf;             // pointer to data 

                // set write-operation
                iSize = Marshal.SizeOf(stEeprom);   // size of parameter structure
                boReturn = DeviceIoControl((uint)m_dwEepromHandle, RTCEER_IOCTL_WRITE_BYTE,
                           (tStEeprom*)&stEeprom, (uint)iSize,                 // input ptr and size
                           (uint)0, (uint)0,              // output ptr and size
                           &dwBytesReturned, (IntPtr)0);           // returned bytes and overlap 

                if (!boReturn)
                {
                    UInt32 lastError = GetLastError();
                    throw new Exception("WindowsCE API function DevicIoControl failed! Error Code: " + lastError.ToString());
                }

            }
            catch (Exception e)
            {
                throw new Exception("EePWriteByte failed! Exception: " + e.ToString());
            }

        }

        //----------------------------------------------------------
        // external fields
        //----------------------------------------------------------
        const uint RTCEER_IOCTL_READ_BYTE = 2;              // Read eeprom ioctl code
        const uint RTCEER_IOCTL_WRITE_BYTE = 3;             // Write eeprom ioctl code
        const uint RTCEER_IOCTL_READ_BLK = 4;				// Read Block of bytes eeprom ioctl code
        const uint RTCEER_IOCTL_WRITE_BLK = 5;              // Write Block of bytes eeprom ioctl code

        private const UInt32 GENERIC_READ = 0x80000000;
        private const UInt32 GENERIC_WRITE = 0x40000000;
        private const UInt32 FILE_SHARE_READ = 0x00000001;
        private const UInt32 FILE_SHARE_WRITE = 0x00000002;
        const UInt32 NULL = 0x00000000;
        const UInt32 OPEN_EXISTING = 3;
        const UInt32 FILE_ATTRIBUTE_NORMAL = 128; //0x00000080;
        //----------------------------------------------------------
        // internal fields
        //----------------------------------------------------------

        private static UInt32 m_dwEepromHandle;
        /// <summary>
        /// CreateFileW returns all-ones on failure, which is compared here.
        /// </summary>
        public static UInt32 INVALID_HANDLE_VALUE = UInt32.MaxValue;

        private static Object missing = System.Reflection.Missing.Value;

        //----------------------------------------------------------
        // Methods
        //----------------------------------------------------------
        /// <summary>
        /// Opens a file or device
        /// </summary>
        /// <param name="lpFileName">name of the file or device</param>
        /// <param name="dwDesiredAccess">access mode</param>
        /// <param name="dwShareMode">share mode</param>
        /// <param name="lpSecurityAttributes">security attributes</param>
        /// <param name="dwCreationDisposition">creation disposition</param>
        /// <param name="dwFlagsAndAttributes">flags and attributes</param>
        /// <param name="hTemplateFile">template file</param>
        /// <returns>handle of the opened file or device</returns>
        [DllImport("coredll.dll")]
        public static extern UInt32 CreateFileW(string lpFileName, UInt32 dwDesiredAccess, UInt32 dwShareMode,
                                            UInt32 lpSecurityAttributes, UInt32 dwCreationDisposition,
                                            UInt32 dwFlagsAndAttributes, UInt32 hTemplateFile);


        /// <summary>
        /// Closes an open object handle
        /// </summary>
        /// <param name="hObject">handle to close</param>
        /// <returns>true if successfull</returns>
        [DllImport("coredll.dll")]
        public static extern bool CloseHandle(UInt32 hObject);

        /// <summary>
        /// Ioctl function
        /// </summary>
        /// <param name="dwHandle">The device or file handle the driver is to pass to Windows CE.</param>
        /// <param name="dwIoControlCode">The code to pass to the driver</param>
        /// <param name="lpInBuf">A pointer to a buffer that contains the data that the driver needs to perform the operation</param>
        /// <param name="dwInBufSize">The size, in bytes, of the buffer pointed to by lpInBuf</param>
        /// <param name="lpOutBuf">A pointer to a buffer that receives the data that the operation returns.</param>
        /// <param name="OutBufSize">The size, in bytes, of the buffer pointed to by lpOutBuf.</param>
        /// <param name="lpBytesReturned">A pointer to a variable that receives the size, in bytes, of the data stored into the buffer pointed to by lpOutBuf.</param>
        /// <param name="lpOverlapped">
        /// A pointer to an OVERLAPPED structure. The use of overlapped I/O depends on whether the device or file handle is overlapped.
        /// If the handle can be used for overlapped I/O, when the I/O operation is complete, the event associated with this handle will be set to the signalled state.
        /// Therefore, if this is a NULL pointer, the device or file driver cannot indicate that the operation is completed. <br></br>
        /// If the handle cannot be used for overlapped I/O, when the I/O operation completes, the event associated with this handle is not set to the signalled state. Also, the Overlapped parameter is ignored.  
        /// </param>
        /// <returns>true if successfull</returns>
        [DllImport("coredll.dll")]
        unsafe public static extern bool DeviceIoControl	(uint dwHandle, uint dwIoControlCode,
                                                            tStEeprom* lpInBuf, uint dwInBufSize,
                                                            uint lpOutBuf, uint OutBufSize,
                                                            uint * lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("coredll.dll")]
        private static extern uint GetLastError();
    }
    internal static class SoftKeyboard
    {
       
        private const uint SIPF_OFF = 0;
        private const uint SIPF_ON = 0x1;
        
        [DllImport("coredll.dll")]
        private static extern uint GetLastError();
        
        [DllImport("coredll.dll")]

        private static extern bool SipShowIM(uint dwOnOff);

        public static void Show()
        {
            
            // SipShowIM returns false on failure; GetLastError then gives the reason.
            bool success = SipShowIM(SIPF_ON);
            if(!success)
            {
                // throw exception
                uint lastError = GetLastError();
                throw new DeviceSettingsException("Error showing the soft keyboard! WinAPI Error Code: " + lastError.ToString());
            }
            return;
        }
        public static void Hide()
        {
            
            bool success = SipShowIM(SIPF_OFF);
            if(!success)
            {
                // throw exception
                uint lastError = GetLastError();
                throw new DeviceSettingsException("Error hiding the soft keyboard! WinAPI Error Code: " + lastError.ToString());
            }
            return;
        }
    }
}

/*
 * Reads one floating-point temperature from the device driver opened as "TPM1:" with a single
 * DeviceIoControl call. GetTemparature opens the device with CreateFileW, builds the control code
 * with CTL_CODE, lets the driver write four bytes straight into a float, and closes the handle.
 * When the open or the control call fails, the method returns INVALID_HANDLE_VALUE converted to
 * float instead of a reading.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace ExternalGetTemparatureValue
{
	class ExternalTemparatureSensor
	{

		public uint INVALID_HANDLE_VALUE = 0xffffffff;

		const uint GENERIC_READ = 0x80000000;
		const uint GENERIC_WRITE = 0x40000000;
		const uint FILE_SHARE_READ = 0x00000001;
		const uint FILE_SHARE_WRITE = 0x00000002;
		const uint NULL = 0x00000000;
		const uint OPEN_EXISTING = 3;

		const uint FILE_DEVICE_EVNEZO_OFFSET = 0x8000;

		const uint FILE_DEVICE_TEMPMAN = 32781;
		const uint METHOD_NEITHER = 3;
		const uint FILE_ANY_ACCESS = 0;

		object missing = Missing.Value;

		[DllImport("coredll.dll")]
		public static extern uint CreateFileW(
			string lpFileName, uint dwDesiredAccess, uint dwShareMode,
			uint lpSecurityAttributes, uint dwCreationDisposition,
			uint dwFlagsAndAttributes, uint hTemplateFile);
		[DllImport("coredll.dll")]
		public static extern bool CloseHandle(uint hObject);
		[DllImport("coredll.dll")]
		public static extern bool DeviceIoControl(
			uint hDevice,					// handle to a device
			uint dwIoControlCode,			// operation to perform
			ref System.Object lpInBuf,	// input data buffer
			uint nInBufSize,				// size of input data buffer
			ref float lpOutBuf,				// output data buffer
			uint nOutBufSize,				// size of output data buffer
			ref uint lpBytesReturned,		// byte count
			uint lpOverlapped				// overlapped information
			);

		/// <summary>
		/// Packs a device I/O control code: device type from bit 16 up, access in bits 14-15,
		/// function in bits 2-13, method in bits 0-1. For the call below, (32781 &lt;&lt; 16) | (0
		/// &lt;&lt; 14) | (2050 &lt;&lt; 2) | 3 = 0x800D0000 | 0x2008 | 3 = 0x800D200B.
		/// </summary>
		private uint CTL_CODE(uint DeviceType, uint Function,
								uint Method, uint Access)
		{
			return ((DeviceType << 16) | (Access << 14) |
			(Function << 2) | Method);
		}

		public float GetTemparature()
		{
			float temp = 0;

			uint readInputFile = CreateFileW(
									@"TPM1:",
									(GENERIC_READ | GENERIC_WRITE),
									FILE_SHARE_READ | FILE_SHARE_WRITE,
									0,
									OPEN_EXISTING,
									0,
									0);

			try
			{

				if (readInputFile != INVALID_HANDLE_VALUE)
				{
					uint IoCode = CTL_CODE(FILE_DEVICE_TEMPMAN, 2050, METHOD_NEITHER, FILE_ANY_ACCESS);

					uint lpBytesReturned = new uint();

					// No input is sent (size 0, with Missing.Value as placeholder). The driver
					// writes up to 4 bytes directly into temp, and lpBytesReturned is not read
					// afterwards.
					bool result = DeviceIoControl(
												readInputFile,
												IoCode,
												ref missing,
												0,
												ref temp,
												4,
												ref lpBytesReturned,
												0);
					if (result == false)
					{
						// The failure marker is the uint 0xffffffff converted to float, about
						// 4.29e9, so callers tell it apart from a reading by its value.
						temp = INVALID_HANDLE_VALUE;
					}
					CloseHandle(readInputFile);
				}
				else
				{
					temp = INVALID_HANDLE_VALUE;
				}

			}
			catch (Exception ex)
			{
				// Any exception, for example from the P/Invoke calls, reaches the caller wrapped
				// in a plain Exception with the original as inner exception.
				throw new Exception("Error", ex);
			}
			return temp;
		}


	}
}

#region Usings

using System;
using FileHandling.Coding.Exceptions;

#endregion


namespace FileHandling.Coding
{
	/// <summary>
	/// EIB serial number (6 byte).
	/// </summary>
	public class SerialNumber
	{
		#region Constants

		/// <summary>
		/// Length of raw serial number in bytes.
		/// </summary>
		public const byte cbRawSerialNumberLength = 6;

		/// <summary>
		/// Return value to indicate an invalid plain serial number.
		/// </summary>
		public const uint cdwInvalidPlainSerialNumber = 0;

		#endregion

		#region Attributes

		/// <summary>
		/// Raw EIB serial number data.
		/// </summary>
		private byte[] m_abRawSerialNumber;

		/// <summary>
		/// Manufacturer.
		/// </summary>
		private Manufacturer m_enManufacturer;

		/// <summary>
		/// Device type.
		/// </summary>
		private DeviceType m_enDeviceType;

		/// <summary>
		/// Plain serial number.
		/// </summary>
		private uint m_dwPlainSerialNumber;

		#endregion

		#region Public_enumerator

		/// <summary>
		/// Manufacturer.
		/// </summary>
		public enum Manufacturer : ushort
		{
			/// <summary>
			/// Values are the big-endian code from raw bytes 0 and 1; bytes 0x00 0x1E give 30.
			/// SetRawSerialNumber rejects codes not listed here and also 0, so adding a value
			/// widens what is accepted.
			/// </summary>
			InvalidManufacturer = 0,
			Ixlavik = 30,
		}

		/// <summary>
		/// Device types.
		/// </summary>
		public enum DeviceType : byte
		{
			// Invalid serial number devices.
			InvalidDeviceType = 0,

			// Touch panel devices.
			TouchPanel2 = 14,

			// Invalid serial number devices.
			Reserved = 255,
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public SerialNumber()
		{
			// Init fields.
			this.m_abRawSerialNumber = null;
			// These defaults are the invalid values. The getters throw until SetRawSerialNumber
			// has stored an array.
			this.m_enManufacturer = Manufacturer.InvalidManufacturer;
			this.m_enDeviceType = DeviceType.InvalidDeviceType;
			this.m_dwPlainSerialNumber = 0;
		}

		#endregion

		#region Functions

		/// <summary>
		/// Get manufacturer from serial number.
		/// </summary>
		/// <returns>Return manufacturer.</returns>
		public Manufacturer enGetManufacturer()
		{
			// Try to handle exceptions.
			try
			{
				// Only the presence of the raw array is checked. The decoded fields were validated
				// when it was set.
				if (this.m_abRawSerialNumber == null)
				{
					FileCoderException clNewException = new FileCoderException("Serial number is not initialized. " +
																			     "Use FileCoder.ParseSerialNumberData().");
					throw clNewException;
				}

				return this.m_enManufacturer;
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Getting manufacturer out of EIB serial number failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// Get type of device from serial number.
		/// </summary>
		/// <returns>Return device type.</returns>
		public DeviceType enGetDeviceType()
		{
			// Try to handle exceptions.
			try
			{
				if (this.m_abRawSerialNumber == null)
				{
					FileCoderException clNewException = new FileCoderException("Serial number is not initialized. " +
																			     "Use FileCoder.ParseSerialNumberData().");
					throw clNewException;
				}

				return this.m_enDeviceType;
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Getting device type out of EIB serial number failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// Get plain serial number from serial number.
		/// </summary>
		/// <returns>Return value (0 is an invalid serial number, use cdwInvalidPlainSerialNumber to check).</returns>
		public uint dwGetPlainSerialNumber()
		{
			// Try to handle exceptions.
			try
			{
				if (this.m_abRawSerialNumber == null)
				{
					FileCoderException clNewException = new FileCoderException("Serial number is not initialized. " +
																			     "Use FileCoder.ParseSerialNumberData().");
					throw clNewException;
				}

				return this.m_dwPlainSerialNumber;
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Getting plain serial number out of EIB serial number failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// Get raw EIB serial number.
		/// </summary>
		/// <returns>Raw EIB serial number.</returns>
		public byte[] abGetRawSerialNumber()
		{
			// Try to handle exceptions.
			try
			{
				if (this.m_abRawSerialNumber == null)
				{
					FileCoderException clNewException = new FileCoderException("Serial number is not initialized. " +
																			     "Use FileCoder.ParseSerialNumberData().");
					throw clNewException;
				}

				// The stored array itself is returned. Changes by the caller alter the raw bytes
				// but not the fields already decoded from them.
				return this.m_abRawSerialNumber;
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Getting raw EIB serial number failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// Set raw EIB serial number data.
		/// Do not use this function. Use FileCoder.ParseSerialNumberData() instead and pass the serial number
		/// instance.
		/// </summary>
		/// <param name="abSerialNumber">Raw EIB serial number.</param>
		internal void SetRawSerialNumber(byte[] abSerialNumber)
		{
			// Try to handle exceptions.
			try
			{
				// The array is stored before the checks below, so it stays set even when one of
				// them throws.
				this.m_abRawSerialNumber = abSerialNumber;

				// null reference.
				if (this.m_abRawSerialNumber == null)
				{
					FileCoderException clNewException = new FileCoderException("Serial number is not initialized.");
					throw clNewException;
				}
				// Length problem.
				if (this.m_abRawSerialNumber.Length != cbRawSerialNumberLength)
				{
					// Exactly 6 bytes are needed: 2 for the manufacturer, 1 for the device type, 3
					// for the plain number.
					FileCoderException clNewException = new FileCoderException("Invalid length of serial number: " + 
																			     this.m_abRawSerialNumber.Length);
					throw clNewException;
				}

				// Fetch manufacturer, device type and plain serial number.
				this.m_enManufacturer = (Manufacturer)((ushort)(this.m_abRawSerialNumber[0] << 8) | 
																this.m_abRawSerialNumber[1]);
				// The enum cast accepts any byte, so validity is checked below.
				this.m_enDeviceType = (DeviceType)this.m_abRawSerialNumber[2];
				// Bytes 3 to 5 are big-endian, so 0x01 0x02 0x03 give 0x010203 = 66051. The
				// maximum is 0xFFFFFF.
				this.m_dwPlainSerialNumber = (((uint)this.m_abRawSerialNumber[3]) << 16) | 
											 (((uint)this.m_abRawSerialNumber[4]) << 8) | 
											 ((uint)this.m_abRawSerialNumber[5]);

				// Check for valid manufacturer.
				if ((!Enum.IsDefined(typeof(Manufacturer), this.m_enManufacturer)) ||
					((ushort)this.m_enManufacturer == (ushort)Manufacturer.InvalidManufacturer))
				{
					// 0 is a defined name, so IsDefined alone would let it through.
					FileCoderException clNewException = new FileCoderException("Invalid manufacturer: " + this.m_enManufacturer);
					throw clNewException;
				}

				// Check valid device type.
				if ((!Enum.IsDefined(typeof(DeviceType), this.m_enDeviceType)) ||
					((byte)this.m_enDeviceType == (byte)DeviceType.InvalidDeviceType) ||
					(this.m_enDeviceType == DeviceType.Reserved))
				{
					// The device type must be listed and be neither 0 nor 255, although both have
					// names.
					FileCoderException clNewException = new FileCoderException("Invalid device type: " + this.m_enDeviceType);
					throw clNewException;
				}

				// Check valid plain serial number.
				if (this.m_dwPlainSerialNumber == cdwInvalidPlainSerialNumber)
				{
					// The plain number must not be 0, whatever the other bytes hold.
					FileCoderException clNewException = new FileCoderException("Invalid plain serial number: " + 
																			     this.m_dwPlainSerialNumber);
					throw clNewException;
				}
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Setting raw EIB serial number failed.";
				FileCoderException clNewException = new FileCoderException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		#endregion
	}
}

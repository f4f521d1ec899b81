#region Usings


#endregion


namespace FileHandling.Coding
{
	/// <summary>
	/// Provide hex file handling.
	/// </summary>
	public class FileRecordHex
	{
		#region Fields

		/// <summary>
		/// Length of data.
		/// </summary>
		public byte bDataLength;

		/// <summary>
		/// Address to store data into.
		/// </summary>
		public ushort wAddress;

		/// <summary>
		/// Hex record type.
		/// </summary>
		public HexRecordType enRecordType;

		/// <summary>
		/// Data to store.
		/// </summary>
		public byte[] abData;

		/// <summary>
		/// Check sum of data line.
		/// </summary>
		public byte bCheckSum;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public FileRecordHex()
		{
			this.bDataLength = 0;
			this.wAddress = 0;
			this.enRecordType = HexRecordType.Data;
			// 16 bytes matches the 43-character line limit in FileCoder.ParseHexFileData. Writing
			// a record with a larger bDataLength throws.
			this.abData = new byte[16];
			this.bCheckSum = 0;
		}

		#endregion
	}
}

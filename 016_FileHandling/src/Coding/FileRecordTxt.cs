#region Usings


#endregion


namespace FileHandling.Coding
{
	/// <summary>
	/// Provide txt file handling.
	/// </summary>
	public class FileRecordTxt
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
		/// Indiates that end of file is reached (act as termination element in record list).
		/// </summary>
		public bool boEndOfFile;

		/// <summary>
		/// Data to store.
		/// </summary>
		public byte[] abData;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public FileRecordTxt()
		{
			this.bDataLength = 0;
			// Address 0 makes FileCoder.WriteTxtFileData skip the record.
			this.wAddress = 0;
			this.boEndOfFile = false;
			// 16 bytes matches the 32-character data line limit in FileCoder.ParseTxtFileData.
			this.abData = new byte[16];
		}

		#endregion
	}
}

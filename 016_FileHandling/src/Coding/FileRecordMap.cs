#region Usings


#endregion


namespace FileHandling.Coding
{
	/// <summary>
	/// Provide map file handling.
	/// </summary>
	public class FileRecordMap
	{
		#region Fields

		/// <summary>
		/// Label of data.
		/// </summary>
		public string strLabel;

		/// <summary>
		/// Address to store data into.
		/// </summary>
		public ushort wAddress;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public FileRecordMap()
		{
			// With an empty label, FileCoder.ParseMapFileData skips the record and wAddress stays
			// 0.
			this.strLabel = "";
			this.wAddress = 0;
		}

		#endregion
	}
}

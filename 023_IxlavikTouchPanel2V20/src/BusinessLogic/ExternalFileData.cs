/*
 * Holds the raw bytes of an external file as a serializable object. LoadFromFile reads the whole
 * file into a new instance, sizing the buffer from the stream length. SaveToFile creates or
 * truncates the target and writes the bytes, leaving an empty file when Data is null.
 */
using System;
using System.IO;
using System.Windows.Forms.Design;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region class ExternalFileData
	[Serializable]
	public class ExternalFileData
	{
		private byte[] m_abData;
		public ExternalFileData()
		{
		}
		public byte[] Data
		{
			get { return m_abData; }
			set { m_abData = value; }
		}
		public static ExternalFileData LoadFromFile(string strPath)
		{
			ExternalFileData clExtFileData = new ExternalFileData();
			using (FileStream clFile = new FileStream(strPath, FileMode.Open, FileAccess.Read))
			{
				byte[] abData = new byte[clFile.Length];
				clFile.Read(abData, 0, abData.Length);
				clExtFileData.Data = abData;
			}
			return clExtFileData;
		}
		public void SaveToFile(string strPath)
		{
			using (FileStream clFile = new FileStream(strPath, FileMode.Create, FileAccess.Write))
			{
				if (this.Data != null)
				{
					clFile.Write(this.Data, 0, this.Data.Length);
				}
			}
		}
	}
	#endregion
}

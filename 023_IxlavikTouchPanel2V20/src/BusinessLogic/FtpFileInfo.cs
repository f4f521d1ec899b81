/*
 * Holds one file's name, attributes, last write time and length. The values are set once through
 * the internal constructor, so only code in the same assembly can create an instance, and the
 * read-only properties return them unchanged. The constructor stores the values as given, without
 * any checks.
 */
using System;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Summary description for FtpFileInfo.
	/// </summary>
	/// 
	public class FtpFileInfo
	{
		private string m_strName;
		private System.IO.FileAttributes m_enAttributes;
		private System.DateTime m_stLastWriteTime;
		private long m_lLength;

		internal FtpFileInfo(string strName, System.IO.FileAttributes enAtttributes, System.DateTime stLastWriteTime, long lLength)
		{
			m_strName = strName;
			m_enAttributes = enAtttributes;
			m_stLastWriteTime = stLastWriteTime;
			m_lLength = lLength;
		}

		#region Class Properties

		public string Name
		{
			get
			{
				return(m_strName);
			}
		}

		public System.IO.FileAttributes Attributes
		{
			get
			{
				return(m_enAttributes);
			}
		}

		public System.DateTime LastWriteTime
		{
			get
			{
				return(m_stLastWriteTime);
			}
		}

		public long Length
		{
			get
			{
				return(m_lLength);
			}
		}

		#endregion
	}
}

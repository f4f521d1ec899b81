namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Ftp server access data
	/// </summary>
	public class FtpServer
	{
		/// <summary>
		/// Public fields with no validation; User and Password stay null unless the four-argument
		/// constructor is used.
		/// </summary>
		public string Host;
		public ushort Port;
		public string User;
		public string Password;
		public bool Passive;

		/// <summary>
		/// create a FtpServer with several informations
		/// </summary>
		/// <param name="strHost">Name or IP address of the host</param>
		public FtpServer(string strHost)
		{
			Host = strHost;
			// Standard FTP control port.
			Port = 21;
			// All constructors default to passive mode.
			Passive = true;
		}
		/// <summary>
		/// create a FtpServer with several informations
		/// </summary>
		/// <param name="strHost">Name or IP address of the host</param>
		/// <param name="wPort">port number</param>
		public FtpServer(string strHost, ushort wPort)
		{
			Host = strHost;
			Port = wPort;
			Passive = true;
		}

		/// <summary>
		/// create a FtpServer with several informations
		/// </summary>
		/// <param name="strHost">Name or IP address of the host</param>
		/// <param name="wPort">port number</param>
		/// <param name="strUser">user name</param>
		/// <param name="strPassword">password</param>
		public FtpServer(string strHost, ushort wPort, string strUser, string strPassword)
		{
			Host = strHost;
			Port = wPort;
			User = strUser;
			Password = strPassword;
			Passive = true;
		}
	}
}

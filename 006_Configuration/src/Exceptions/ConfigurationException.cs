using System;
using UserExceptions;

namespace Configuration.Exceptions
{
	/// <summary>
	/// Exception class for the configuration module.
	/// </summary>
	public class ConfigurationException : UserException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ConfigurationException()
			: base()
		{
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="strMessage">The exception message to display to the user.</param>
		public ConfigurationException( string strMessage )
			: base( strMessage )
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="strMessage">The exception message to display to the user.</param>
		/// <param name="clInnerException">The underlying exception which was thrown.</param>
		public ConfigurationException( string strMessage, Exception clInnerException )
			: base( strMessage, clInnerException )
		{
		}
	}
}

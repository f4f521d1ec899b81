#region Usings

using System;
using UserExceptions;

#endregion


namespace FileHandling.Coding.Exceptions
{
	/// <summary>
	/// MD5hash code handler exception class.
	/// </summary>
	public class MD5HashCodeHandlerException : UserException
	{
		#region Constructors

		/// <summary>
		/// Default constructor. Uses protected constructor in baseclass to set default information.
		/// </summary>
		public MD5HashCodeHandlerException() : base()
		{
		}

		/// <summary>
		/// Uses protected constructor in baseclass to set custom information.
		/// </summary>
		/// <param name="strMessage">Custom information message.</param>
		public MD5HashCodeHandlerException(string strMessage) : base(strMessage)
		{
		}
		
		/// <summary>
		/// Uses protected constructor in baseclass to set custom information.
		/// </summary>
		/// <param name="strMessage">Custom information message.</param>
		/// <param name="clInnerException">Inner exception.</param>
		public MD5HashCodeHandlerException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException)
		{		
		}

		#endregion
	}
}

/*
 * Exception type that DiaShowControl throws and wraps its failures in; each constructor passes its
 * optional message and inner exception straight to UserException.
 */
using System;

using UserExceptions;

namespace DiaShow.Exceptions
{
	public class DiaShowException : UserException
	{
		public DiaShowException()
			: base()
		{ }
		// DiaShowException()

		public DiaShowException( string strMessage )
			: base( strMessage )
		{ }
		// DiaShowException()

		public DiaShowException( string strMessage, Exception clInnerException )
			: base( strMessage, clInnerException )
		{ }
		// DiaShowException()
	}
	// class DiaShowException
}
// namespace DiaShow.Exceptions

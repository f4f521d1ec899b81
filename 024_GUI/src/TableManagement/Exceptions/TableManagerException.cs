/*
 * Defines an exception type deriving from UserException, with constructors that pass the message
 * and inner exception on to the base.
 */
namespace TableManagement.Exceptions
{
	using System;
	using UserExceptions;



	public class TableManagerException : UserException
	{
		public TableManagerException() { }

		public TableManagerException(string strMessage) : base(strMessage) { }

		public TableManagerException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }
	}
}

/*
 * Defines an exception type deriving from UserException; each constructor only forwards its
 * arguments to the matching base constructor.
 */
namespace Timing.Exceptions
{
	using System;
	using UserExceptions;



	public class TimerHandlerException : UserException
	{
		public TimerHandlerException() { }

		public TimerHandlerException(string strMessage) : base(strMessage) { }

		public TimerHandlerException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }
	}
}

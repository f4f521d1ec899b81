/*
 * Defines an exception type deriving from UserException; handlers for this type also catch its
 * subclass PresenceSimulatorDataTypeException.
 */
namespace Timing.Exceptions
{
	using System;
	using UserExceptions;



	public class PresenceSimulatorException : UserException
	{
		public PresenceSimulatorException() { }

		public PresenceSimulatorException(string strMessage) : base(strMessage) { }

		public PresenceSimulatorException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }
	}
}

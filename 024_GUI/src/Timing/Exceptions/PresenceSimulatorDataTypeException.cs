/*
 * Defines a narrower exception deriving from PresenceSimulatorException, so any handler catching
 * that base type also catches this one.
 */
namespace Timing.Exceptions
{
	using System;
	using UserExceptions;



	public class PresenceSimulatorDataTypeException : PresenceSimulatorException
	{
		public PresenceSimulatorDataTypeException() { }

		public PresenceSimulatorDataTypeException(string strMessage) : base(strMessage) { }

		public PresenceSimulatorDataTypeException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }
	}
}

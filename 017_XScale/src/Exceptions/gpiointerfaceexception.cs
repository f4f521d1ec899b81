/*
 * Defines the exception raised when GPIO create, activate, set or close fails, optionally carrying
 * the underlying cause as its inner exception.
 */
namespace XScale.Exceptions
{
	using System;

	using UserExceptions;

	/// <summary>
	/// Adds no members of its own; its three constructors only forward to UserException.
	/// </summary>
	public class
	GpioInterfaceExeption : UserException
	{
		public
		GpioInterfaceExeption ()
		{
		}

        public
        GpioInterfaceExeption ( string strMessage )
            : base(strMessage)
        {
        }

        public
        GpioInterfaceExeption ( string strMessage, Exception clInnerException )
            : base(strMessage, clInnerException)
        {
        }

	}	// class GpioInterfaceExeption

}	// namespace XScale.Exceptions

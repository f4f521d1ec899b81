/*
 * Defines the exception raised by the business logic layer; each constructor hands its message and
 * optional inner exception unchanged to the UserException base.
 */
using System;

using UserExceptions;

namespace BusinessLogic
{
    public class BusinessLogicException : UserException
    {
        /************************************************************************/
        /*                   Klassen-Konstruktor                                */
        /************************************************************************/

        public BusinessLogicException()
            : base()
        { }

        public BusinessLogicException(string message)
            : base(message)
        { }

        /// <summary>
        /// Used when the business logic catches a failure and rethrows it, keeping the original
        /// exception attached as the inner exception.
        /// </summary>
        public BusinessLogicException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}

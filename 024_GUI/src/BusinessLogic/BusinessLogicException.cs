using System;
using UserExceptions;

namespace BusinessLogic
{
    /// <summary>
    /// Derived exception class for the business logic.
    /// </summary>
    public class BusinessLogicException : UserException
    {
        /// <summary>
        /// Default contructor for the exception.
        /// </summary>
        public BusinessLogicException()
        {}

        /// <summary>
        /// Contructor for the exception with a set error message.
        /// </summary>
        /// <param name="message">Message describing the error that has occurred</param>
        public BusinessLogicException(string message) : base(message)
        {}
        
        /// <summary>
        /// Contructor for the exception with a set error message and a inner exception that was originally thrown.
        /// </summary>
        /// <param name="message">Message describing the error that has occurred</param>
        /// <param name="innerException">Exception that was thrown in the background and should be rethrown as this exception</param>
        public BusinessLogicException(string message, System.Exception innerException) : 
            base(message, innerException)
        {}
    }
}

using System;

namespace VisualStateInterface.Exceptions
{
    /// <summary>
    /// Captures exceptions specifc to visual state interface.
    /// </summary>
    public class VisualStateInterfaceException : UserExceptions.UserException
    {
        /// <summary>
        /// Parameterless form for callers that have no message to give.
        /// </summary>
        public VisualStateInterfaceException()
        {

        }
        /// <summary>
        /// Defines a new instance of the class specifying a message capturing the cause of the exception.
        /// </summary>
        /// <param name="strMessage"></param>
        public VisualStateInterfaceException(string strMessage)
            : base(strMessage)
        {

        }
        /// <summary>
        /// Defines a new instance of the class specifying a message capturing the cause of the exception and a reference to the exception that is the root cause of this exception.
        /// </summary>
        /// <param name="strMessage"></param>
        /// <param name="clInnerException"></param>
        public VisualStateInterfaceException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {

        }
    }
    /// <summary>
    /// Derives from UserException directly, not from VisualStateInterfaceException, so a catch of
    /// VisualStateInterfaceException does not catch it.
    /// </summary>
    public class InvalidObjectNumberException : UserExceptions.UserException
    {
        public InvalidObjectNumberException()
        {

        }
        /// <summary>
        /// Defines a new instance of the class specifying a message capturing the cause of the exception.
        /// </summary>
        /// <param name="strMessage"></param>
        public InvalidObjectNumberException(string strMessage)
            : base(strMessage)
        {

        }
        /// <summary>
        /// Defines a new instance of the class specifying a message capturing the cause of the exception and a reference to the exception that is the root cause of this exception.
        /// </summary>
        /// <param name="strMessage"></param>
        /// <param name="clInnerException"></param>
        public InvalidObjectNumberException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {

        }
    }
}

using System;

namespace BslProg.Exceptions
{
    /// <summary>
    /// Exception thrown when Boot Loader rejects an unsuccessful password.
    /// </summary>
    public class BslProgExceptionPasswordDenied : BslProgException
    {
        
        /// <summary>
        /// Constructor - No message is given, so the implicit call to the BslProgException
        /// parameterless constructor decides what Message holds.
        /// </summary>
        public BslProgExceptionPasswordDenied()
        {
        }

        /// <summary>
        /// Constructor - Passes the message on to BslProgException unchanged, with no inner
        /// exception.
        /// </summary>
        public BslProgExceptionPasswordDenied(string strMessage): base(strMessage)
        {
        }

        /// <summary>
        /// Constructor - Initializes the BslProgExceptionPasswordDenied object to throw. Uses another exception object to generate more details.
        /// </summary>
        /// <param name="strMessage">User friendly detailed message about the error.</param>
        /// <param name="clInnerException">The inner exception object, causing current exception to occurr</param>
        public BslProgExceptionPasswordDenied(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }
    }
}

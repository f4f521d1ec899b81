using System;

namespace BslProg.Exceptions
{
    /// <summary>
    /// This Exception is throwing upon detecting error on Boot Loader while messaging. This failure occurrs when there is an error on reception, a wrong command type or an invalid address, for example.
    /// </summary>
    public class BslProgExceptionNackReceived : BslProgException 
    {
        /// <summary>
        /// Constructor - Without arguments, the message is left to the BslProgException
        /// parameterless constructor, reached through an implicit base call.
        /// </summary>
        public BslProgExceptionNackReceived()
        {
        }

        /// <summary>
        /// Constructor - Hands the message to BslProgException as given; InnerException stays
        /// unset.
        /// </summary>
        public BslProgExceptionNackReceived(string strMessage): base(strMessage)
        {
        }

        /// <summary>
        /// Constructor - Initializes the object to throw an exception. Uses another exception object to generate more details.
        /// </summary>
        /// <param name="strMessage">User friendly detailed message about the error.</param>
        /// <param name="clInnerException">The inner exception object, causing current exception to occurr</param>
        public BslProgExceptionNackReceived(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }
    }
}

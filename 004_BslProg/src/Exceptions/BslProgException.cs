/*
 * Exception type for this programmer, derived from UserExceptions.UserException; ProtocolHandler
 * wraps every lower failure in it with a message and inner exception.
 */
using System;

namespace BslProg.Exceptions
{
    public class BslProgException : UserExceptions.UserException
    {
        public BslProgException() : base()
        {
        }

        public BslProgException(string strMessage) : base(strMessage)
        {
        }

        public BslProgException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException)
        {       
        }
    }
}

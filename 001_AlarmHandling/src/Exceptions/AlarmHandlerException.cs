/*
 * Exception type for alarm handling, derived from UserException; each of its constructors passes
 * whatever message and inner exception it receives straight to the base constructor.
 */
using System;
using UserExceptions;

namespace AlarmHandling.Exceptions
{
    public class AlarmHandlerException : UserException
    {
        public AlarmHandlerException()
        {
        }

        public AlarmHandlerException(string strMessage)
            : base(strMessage)
        {
        }

        public AlarmHandlerException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }
    }
}

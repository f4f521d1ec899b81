/*
 * Defines an exception type for scheduler errors, derived from UserException, whose three
 * constructors forward nothing, a message, or a message with an inner exception unchanged to the
 * base constructor.
 */
using System;
using UserExceptions;


namespace Timing.Exceptions
{
    internal class SchedulerException : UserExceptions.UserException
    {
        #region Constructor & Destructor
        public SchedulerException() 
            : base()
        {
        }

        public SchedulerException(string strMessage)
            :base(strMessage)
        {
        }

        public SchedulerException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }
        #endregion
    }
}

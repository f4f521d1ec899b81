using System;

namespace Timing.Exceptions
{
    /// <summary>
    /// A base exception for all exceptions realting to <see cref="Schedulers.Scheduler"/> classes.
    /// </summary>
    class SchedulerException : UserExceptions.UserException
    {
        /// <summary>
        /// Constructs a <see cref="SchedulerException"/>.
        /// </summary>
        public SchedulerException()
        { }

        /// <summary>
        /// Constructs a <see cref="SchedulerException"/> with a given message.
        /// </summary>
        /// <param name="strMessage">A string specifying a message to be shown with this exception.</param>
        public SchedulerException(string strMessage)
            : base(strMessage)
        { }

        /// <summary>
        /// Constructs a <see cref="SchedulerException"/>.
        /// </summary>
        /// <param name="strMessage">A string specifying a message to be shown with this exception.</param>
        /// <param name="clInnerException">An exception which caused this exception.</param>
        public SchedulerException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        { }
    }
}

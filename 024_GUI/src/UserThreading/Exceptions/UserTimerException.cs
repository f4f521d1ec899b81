using System;

namespace UserThreading.Exceptions
{
    /// <summary>
    /// A base exception for all exceptions realting to <see cref="UserTimer"/> class.
    /// </summary>
    public class UserTimerException : UserExceptions.UserException
    {
        /// <summary>
        /// Constructs a <see cref="UserTimerException"/>.
        /// </summary>
        public UserTimerException()
        { }

        /// <summary>
        /// Constructs a <see cref="UserTimerException"/> with a given message.
        /// </summary>
        /// <param name="strMessage">A string specifying a message to be shown with this exception.</param>
        public UserTimerException(string strMessage)
            : base(strMessage)
        { }

        /// <summary>
        /// Constructs a <see cref="UserTimerException"/>.
        /// </summary>
        /// <param name="strMessage">A string specifying a message to be shown with this exception.</param>
        /// <param name="clInnerException">An exception which caused this exception.</param>
        public UserTimerException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        { }
    }
}

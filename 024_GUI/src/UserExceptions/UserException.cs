using System;

namespace UserExceptions
{
    /// <summary>
    /// A base exception for all user defined exceptions in the project.
    /// </summary>
    public class UserException : ApplicationException
    {
        /// <summary>
        /// Constructs a <see cref="UserException"/>.
        /// </summary>
        public UserException()
        { }

        /// <summary>
        /// Constructs a <see cref="UserException"/> with a given message.
        /// </summary>
        /// <param name="strMessage">A string specifying a message to be shown with this class.</param>
        public UserException(string strMessage)
            : base(strMessage)
        { }

        /// <summary>
        /// Constructs a <see cref="UserException"/> with a given message and inner exception.
        /// </summary>
        /// <param name="strMessage">A string specifying a message to be shown with this class.</param>
        /// <param name="clInnerException">The exception which is causing this exception.</param>
        public UserException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        { }

        /// <summary>
        /// Tryes to get the inner exception of the given type specified by <paramref name="clRootException"/> exception.
        /// </summary>
        /// <param name="clRootException">The root exception from which the search is started.</param>
        /// <param name="clSearchedType">The wanted inner exception type.</param>
        /// <param name="clInnerException">The found exception if any.</param>
        /// <returns>True if the given exception type is found as inner exception, false otherwise.</returns>
        public static bool boTryGetInnerException(Exception clRootException, Type clSearchedType, out Exception clInnerException)
        {
            Exception clAvailableRootException = clRootException;

            // The out parameter must be assigned before any return, and it stays null when nothing
            // matches.
            clInnerException = null;

            // The root itself is tested first and may be the exception returned. A null root ends
            // the search at once with false.
            while (clAvailableRootException != null)
            {
                // The types must match exactly, so a derived type does not match: searching for
                // UserException skips a SchedulerException in the chain. A null searched type
                // never matches, so the method returns false.
                if (clAvailableRootException.GetType() == clSearchedType)
                {
                    clInnerException = clAvailableRootException;

                    return true;
                }

                // The chain ends when InnerException is null.
                clAvailableRootException = clAvailableRootException.InnerException;
            }

            return false;
        }
    }
}

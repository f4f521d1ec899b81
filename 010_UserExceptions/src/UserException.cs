namespace UserExceptions
{
    using System;

    /// <summary>
    /// Provides exception objects for the Archimedes errors
    /// </summary>
    public class UserException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the UserException class.
        /// </summary>
        public UserException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UserException class.
        /// </summary>
        /// <param name="strMessage">
        /// >Message in the exception.
        /// </param>
        public UserException(string strMessage)
            : base(strMessage)
        {
        }

        /// <summary>
        /// Initializes a new instance of the UserException class.
        /// </summary>
        /// <param name="strMessage">
        /// Message in the exception.
        /// </param>
        /// <param name="clInnerException">
        /// The inner exception for this exception.
        /// </param>
        public UserException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }

        /// <summary>
        /// Returns the inner exception with the designated type.
        /// </summary>
        /// <param name="clRootException">
        /// The root exception to search from.
        /// </param>
        /// <param name="clSearchedType">
        /// The type to search for.
        /// </param>
        /// <param name="clInnerException">
        /// >The inner exception consistent with the searched type.
        /// </param>
        /// <returns>True if the inner exception was found. Otherwise, false.</returns>
        public static bool boTryGetInnerException(Exception clRootException, Type clSearchedType, out Exception clInnerException)
        {
            // The root itself is tested first, so the outermost match in the chain is the one
            // returned.
            Exception clTestedException = clRootException;

            // The out value must be set on every path. It stays null when nothing matches,
            // including when the root is null.
            clInnerException = null;
            while (clTestedException != null)
            {
                // Exact type match only, so an exception derived from the searched type is not
                // returned. A null searched type never matches.
                if (clTestedException.GetType().Equals(clSearchedType))
                {
                    clInnerException = clTestedException;
                    return (true);
                }

                // Only the single InnerException link is followed at each step.
                clTestedException = clTestedException.InnerException;
            }

            return (false);
        }
    }
}

namespace FileHandling.Coding.Exceptions {
    using System;

    /// <summary>
    /// This class is used to threw exception from MD5HashCodeHandler class.
    /// </summary>
    public class MD5HashCodeHandlerException : UserExceptions.UserException {
        #region  Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public MD5HashCodeHandlerException() {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strMessage">Exception message</param>

        public MD5HashCodeHandlerException(string strMessage)
            : base(strMessage) {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strMessage">Exception message</param>
        /// <param name="clInnerException">
        /// <see cref="Exception"/> object that caused current excpetion.
        /// </param>
        public MD5HashCodeHandlerException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException) {
        }
        #endregion  Construction
    }
}

using System;
namespace PictureSignature {
    ///<summary>
    /// File signature exception.
    ///</summary>
    public class FileSignatureException : UserExceptions.UserException {
        ///<summary>
        /// Initializes a new instance of the FileSignatureException class.
        ///</summary>
        public FileSignatureException() {
        }
        ///<summary>
        /// Initializes a new instance of the FileSignatureException class with a specified error
        /// message.
        ///</summary>
        ///<param name="strMessage">The message that describes the error.</param>
        public FileSignatureException(string strMessage) : base(strMessage) {
        }
        ///<summary>
        /// Initializes a new instance of the FileSignatureException class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        ///</summary>
        ///<param name="strMessage">The error message that explains the reason for the exception.
        /// </param>
        ///<param name="clInnerException">The exception that is the cause of the current exception.
        /// </param>
        public FileSignatureException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) {
        }
    }
}

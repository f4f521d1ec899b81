using System;
namespace PictureSignature {
    ///<summary>
    /// File header exception.
    ///</summary>
    public class PngFileHeaderException : UserExceptions.UserException {
        ///<summary>
        /// Initializes a new instance of the PngFileHeaderException class.
        ///</summary>
        public PngFileHeaderException() {
        }
        ///<summary>
        /// Initializes a new instance of the PngFileHeaderException class with a specified error
        /// message.
        ///</summary>
        ///<param name="strMessage">The message that describes the error.</param>
        public PngFileHeaderException(string strMessage) : base(strMessage) {
        }
        ///<summary>
        /// Initializes a new instance of the PngFileHeaderException class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        ///</summary>
        ///<param name="strMessage">The error message that explains the reason for the exception.
        /// </param>
        ///<param name="clInnerException">The exception that is the cause of the current exception.
        /// </param>
        public PngFileHeaderException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) {
        }
    }
}

using UserExceptions;

namespace ConversionCollection.Exceptions
{
    /// <summary>
    /// User  exception  class which  is used  if a  conversion collection  related error
    /// occurs.
    /// </summary>
    public class ConversionCollectionException : UserException
    {
        #region "public"
        /// <summary>
        /// Default constructor for instances of this class.
        /// </summary>
        public ConversionCollectionException() : base()
        {
        }

        /// <summary>
        /// Constructor for instances of this class.
        /// </summary>
        /// <param name="strMessage">
        /// Message for the user exception to be instantiated.
        /// </param>
        public ConversionCollectionException(string strMessage) : base(strMessage)
        {
        }

        /// <summary>
        /// Constructor for instances of this class.
        /// </summary>
        /// <param name="strMessage">
        /// Message for the user exception to be instantiated.
        /// </param>
        /// <param name="clInnerException">
        /// Inner Exception for the user exception to be instantiated.
        /// </param>
        public ConversionCollectionException(string strMessage, System.Exception clInnerException) 
            : base(strMessage, clInnerException)
        {
        }
        #endregion
    }
}

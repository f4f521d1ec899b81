using System;


namespace FontFileHandling
{
    /// <summary>
    /// 
    /// The exception class of the FontFile class
    /// 
    /// </summary>
    public class FontFileException : System.Exception
    {


        /// <summary>
        /// 
        /// The default constructor of the exception, and the constructor that
        /// allows to define a custom message, and the constructor which
        /// adds an inner exception too.
        /// 
        /// </summary>
        #region public FontFileException()
        public FontFileException()
            : base()
        {
            // Do nothing since the base class is doing everything.
        }


        /// <summary>
        /// Leaves InnerException null. When rethrowing a caught error, use the overload that takes
        /// the cause instead.
        /// </summary>
        public FontFileException(string strMessage)
            : base(strMessage)
        {
            // Do nothing since the base class is doing everything.
        }


        /// <summary>
        /// Wraps a caught error so its type and stack trace stay reachable through InnerException.
        /// </summary>
        public FontFileException(
               string strMessage,
               Exception clInnerException
           )
            : base(strMessage, clInnerException)
        {
            // Do nothing since the base class is doing everything.
        }
        #endregion
    }


}

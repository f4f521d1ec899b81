/*
 * Declares its own exception type derived from UserException, adding no state; each constructor
 * passes its arguments unchanged to the matching base constructor.
 */
using System;
using UserExceptions;

namespace FileHandling.Coding.Exceptions
{
    public class FileCoderException : UserException
    {
        #region Constructor

        public FileCoderException() { }

        public FileCoderException(string strMessage) : base(strMessage) { }

        public FileCoderException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }

        #endregion
    }
}

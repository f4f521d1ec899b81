/*
 * Declares a separate UserException subtype so that catch blocks can tell its failures apart; all
 * three constructors simply forward to the base.
 */
using System;
using UserExceptions;

namespace FileHandling.Logging.Exceptions
{
    public class FileLoggerTxtException : UserException
    {
        #region Constructor

        public FileLoggerTxtException() { }

        public FileLoggerTxtException(string strMessage) : base(strMessage) { }

        public FileLoggerTxtException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }

        #endregion
    }
}

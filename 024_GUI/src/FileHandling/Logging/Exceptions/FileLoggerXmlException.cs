/*
 * Declares a further UserException subtype with no members of its own, distinct from the Txt
 * variant, and forwards every constructor argument to the base.
 */
using System;
using UserExceptions;

namespace FileHandling.Logging.Exceptions
{
    public class FileLoggerXmlException : UserException
    {
        #region Constructor

        public FileLoggerXmlException() { }

        public FileLoggerXmlException(string strMessage) : base(strMessage) { }

        public FileLoggerXmlException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }

        #endregion
    }
}

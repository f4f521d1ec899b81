/*
 * Declares another UserException subtype carrying no extra fields; its parameterless, message and
 * message-plus-inner-exception constructors each delegate directly to the matching base
 * constructor.
 */
using System;
using UserExceptions;

namespace FileHandling.Logging.Exceptions
{
    public class LogLevelManagerException : UserException
    {

        #region Constructor

        public LogLevelManagerException() { }

        public LogLevelManagerException(string strMessage) : base(strMessage) { }

        public LogLevelManagerException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }

        #endregion
    }
}

/*
 * Exception type for log level settings errors; its constructors forward an optional message and
 * inner exception to UserException unchanged.
 */
using System;

using UserExceptions;

namespace FileHandling.Logging.Exceptions
{
  public class LogLevelManagerException : UserException
  {
    public LogLevelManagerException()
                 : base()
    {
    }


    public LogLevelManagerException(string strMessage)
      : base(strMessage)
    {
    }


    public LogLevelManagerException(string strMessage, Exception clInnerException)
      : base(strMessage, clInnerException)
    {
    }
  }
}

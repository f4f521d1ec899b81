/*
 * Exception type whose three constructors forward an optional message and inner exception
 * unchanged to the UserException base.
 */
using System;

using UserExceptions;

namespace FileHandling.Logging.Exceptions
{
  public class FileLoggerTxtException : UserException
  {
    public FileLoggerTxtException()
                 : base()
    {
    }


    public FileLoggerTxtException(string strMessage)
      : base(strMessage)
    {
    }


    public FileLoggerTxtException(string strMessage, Exception clInnerException)
      : base(strMessage, clInnerException)
    {
    }
  }
}

/*
 * Exception raised by FileLoggerXml, which wraps each of its failures in it; constructors forward
 * message and inner exception to UserException.
 */
using System;

using UserExceptions;

namespace FileHandling.Logging.Exceptions
{
  public class FileLoggerXmlException : UserException
  {
    public FileLoggerXmlException()
                 : base()
    {
    }


    public FileLoggerXmlException(string strMessage)
      : base(strMessage)
    {
    }


    public FileLoggerXmlException(string strMessage, Exception clInnerException)
      : base(strMessage, clInnerException)
    {
    }
  }
}

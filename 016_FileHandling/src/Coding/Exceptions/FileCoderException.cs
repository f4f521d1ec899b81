/*
 * Exception type for file coding errors; each constructor passes its optional message and inner
 * exception unchanged to the UserException base.
 */
using System;

using UserExceptions;

namespace FileHandling.Coding.Exceptions
{
  public class FileCoderException : UserException
  {
    public FileCoderException()
                 : base()
    {
    }


    public FileCoderException(string strMessage)
      : base(strMessage)
    {
    }


    public FileCoderException(string strMessage, Exception clInnerException)
      : base(strMessage, clInnerException)
    {
    }
  }
}

/*
 * Every BrowserInterface method that fails throws this type: each one catches any exception and
 * rethrows it here with a message naming the failed step.
 */
using System;
using UserExceptions;

namespace BrowserInterfacing.Exceptions
{
    public class BrowserInterfaceException : UserException
    {
        public BrowserInterfaceException() : base()
        {
        }

        public BrowserInterfaceException(string strMessage)
            : base(strMessage)
        {
        }

        public BrowserInterfaceException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }
    }
}

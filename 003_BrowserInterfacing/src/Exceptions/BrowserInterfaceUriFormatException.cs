/*
 * Navigate throws this when new Uri rejects the URL; Navigate's outer catch then wraps it in a
 * BrowserInterfaceException, so callers find it as InnerException.
 */
using System;

namespace BrowserInterfacing.Exceptions
{
    public class BrowserInterfaceUriFormatException : BrowserInterfaceException
    {
        public BrowserInterfaceUriFormatException()
            : base()
        {
        }

        public BrowserInterfaceUriFormatException(string strMessage)
            : base(strMessage)
        {
        }

        public BrowserInterfaceUriFormatException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }
    }
}

/*
 * Defines the exception type that the conversion helpers raise. Its three constructors only
 * forward to UserException, so it gives callers a distinct type to catch and adds nothing else.
 */
using System;
using UserExceptions;

namespace ConversionCollection.Exceptions
{
    public class ConversionCollectionException : UserException
    {
        public ConversionCollectionException()
            : base()
        {
        }

        public ConversionCollectionException(string strMessage)
            : base(strMessage)
        {
        }

        public ConversionCollectionException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }
    }
}

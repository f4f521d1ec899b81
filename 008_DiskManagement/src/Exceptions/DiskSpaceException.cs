/*
 * Exception thrown for every DiskSpace failure. Its constructors forward message and inner
 * exception unchanged to UserException, so wrapped failures form inner-exception chains.
 */
using System;
using UserExceptions;

namespace DiskManagement.Exceptions
{
    public class DiskSpaceException : UserException
    {

        #region Constructors

        public DiskSpaceException() : base()
        { }

        public DiskSpaceException(string strMessage) : base(strMessage)
        { }

        public DiskSpaceException(string strMessage,
            Exception clInnerException) :
            base(strMessage, clInnerException)
        { }

        #endregion Constructors

    } // class
} // namespace

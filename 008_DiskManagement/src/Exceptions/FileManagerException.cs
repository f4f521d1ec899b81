/*
 * Exception deriving from UserException whose three constructors forward nothing, a message, or a
 * message with an inner exception unchanged to the base.
 */
using System;
using UserExceptions;

namespace DiskManagement.Exceptions
{
    public class FileManagerException : UserException
    {

        #region Constructors

        public FileManagerException() : base()
        { }

        public FileManagerException(string strMessage) : base(strMessage)
        { }

        public FileManagerException(string strMessage,
            Exception clInnerException) :
            base(strMessage, clInnerException)
        { }

        #endregion Constructors

    } // class
} // namespace

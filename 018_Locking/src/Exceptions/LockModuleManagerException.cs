/*
 * Exception type the lock module manager throws or reports, carrying a message and optionally the
 * inner exception it wraps.
 */
using UserExceptions;
using System;

namespace Locking.Exceptions
{
    public class LockModuleManagerException : UserException
    {
        public LockModuleManagerException() { }
        public LockModuleManagerException(string strMessage) : base(strMessage) { }
        public LockModuleManagerException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }
    }
}

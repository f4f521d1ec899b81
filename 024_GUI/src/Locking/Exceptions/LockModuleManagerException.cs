/*
 * Defines an exception for lock module manager failures, derived from UserException; its
 * constructors pass their arguments straight to the matching base constructors.
 */
using System;

using UserExceptions;

namespace Locking.Exceptions
{
    ///////////////////////////////////////
    //
    //
    //      Classe Locking Module Manager Exception
    //
    //
    ///////////////////////////////////////


    public class LockModuleManagerException : UserException
    {
        #region Constructors
        /// <summary>
        /// With no explicit base call, the parameterless UserException constructor runs implicitly.
        /// </summary>
        public LockModuleManagerException()

        {

        }

        public LockModuleManagerException(String strMessage) : base(strMessage)
        {

        }

        public LockModuleManagerException(String strMessage, Exception clInnerException) : base(strMessage, clInnerException)
        {

        }
        #endregion
    }
}

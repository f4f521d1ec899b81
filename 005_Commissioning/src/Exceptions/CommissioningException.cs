/*
 * Defines the exception type for the commissioning code. It derives from UserException, and each
 * constructor passes its arguments unchanged to the matching base constructor.
 */
#region Using directives

using System;

using UserExceptions;

#endregion

namespace Commissioning.Exceptions
{
    public class CommissioningException : UserException
    {
        public CommissioningException()
            : base()
        {
        }

        public CommissioningException(string strMessage)
            : base(strMessage)
        {
        }

        /// <summary>
        /// Keeps the causing exception as the inner exception, so a lower-level failure can be
        /// wrapped without losing it.
        /// </summary>
        public CommissioningException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }
    }
}

/*
 * Defines a hierarchy of exception types for the BCU interface, all rooted in
 * BcuInterfaceException, which derives from UserException. Two branches extend the root: a timeout
 * type and an error-report type, and the error-report type has three more specific subtypes. No
 * class adds state or behavior; each constructor only passes its message and inner exception on to
 * its base, so catching a parent type also catches every type beneath it.
 */
using System;

using UserExceptions;


namespace BcuInterfacing.Exceptions
{
    /// <summary>
    /// Root of the hierarchy: a catch for this type also catches all five other types below.
    /// </summary>
    public class BcuInterfaceException : UserException
    {
        #region Constructors and destructors

        public BcuInterfaceException()
        {
        }

        public BcuInterfaceException(string strMessage)
            : base(strMessage)
        {
        }

        /// <summary>
        /// Passes the inner exception up the chain so the underlying cause stays attached.
        /// </summary>
        public BcuInterfaceException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }

        #endregion
    }

    /// <summary>
    /// Sibling of BcuInterfaceErrorReportException, so a catch for the error-report branch does not
    /// catch this type.
    /// </summary>
    public class BcuInterfaceTimeoutProtocolEntityException : BcuInterfaceException
    {
        #region Constructors and destructors

        public BcuInterfaceTimeoutProtocolEntityException()
        {
        }

        public BcuInterfaceTimeoutProtocolEntityException(string strMessage)
            : base(strMessage)
        {
        }

        public BcuInterfaceTimeoutProtocolEntityException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }

        #endregion
    }

    /// <summary>
    /// Parent of the three specific error-report types. In a catch sequence, those subtypes must be
    /// listed before this one, because C# rejects a catch placed after one for its base type.
    /// </summary>
    public class BcuInterfaceErrorReportException : BcuInterfaceException
    {
        #region Constructors and destructors

        public BcuInterfaceErrorReportException()
        {
        }

        public BcuInterfaceErrorReportException(string strMessage)
            : base(strMessage)
        {
        }

        public BcuInterfaceErrorReportException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }

        #endregion
    }

    /// <summary>
    /// Leaf of the error-report branch; catching it does not catch the other two error-report
    /// types.
    /// </summary>
    public class BcuInterfaceErrorReportApplicationIdInvalidException : BcuInterfaceErrorReportException
    {
        #region Constructors and destructors

        public BcuInterfaceErrorReportApplicationIdInvalidException()
        {
        }

        public BcuInterfaceErrorReportApplicationIdInvalidException(string strMessage)
            : base(strMessage)
        {
        }

        public BcuInterfaceErrorReportApplicationIdInvalidException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }

        #endregion
    }


    public class BcuInterfaceErrorReportBusPowerFailureException : BcuInterfaceErrorReportException
    {
        #region Constructors and destructors

        public BcuInterfaceErrorReportBusPowerFailureException()
        {
        }

        public BcuInterfaceErrorReportBusPowerFailureException(string strMessage)
            : base(strMessage)
        {
        }

        public BcuInterfaceErrorReportBusPowerFailureException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }

        #endregion
    }


    /// <summary>
    /// Another leaf of the error-report branch; like its siblings, it only forwards to the base
    /// constructors.
    /// </summary>
    public class BcuInterfaceErrorReportApplicationNotRunningException : BcuInterfaceErrorReportException
    {
        #region Constructors and destructors

        public BcuInterfaceErrorReportApplicationNotRunningException()
        {
        }

        public BcuInterfaceErrorReportApplicationNotRunningException(string strMessage)
            : base(strMessage)
        {
        }

        public BcuInterfaceErrorReportApplicationNotRunningException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }

        #endregion
    }
}

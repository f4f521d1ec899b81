using System;

namespace VisualStateInterface.Definitions.Common
{
    #region Status Definitions

    /// <summary>
    /// Enumeration for status codes used by Get-Signal related methods.
    /// </summary>
    public enum StatusCodes : byte
    {
        /// <summary>
        /// Everything is OK
        /// </summary>
        SES_OKAY = 0,

        /// <summary>
        /// Component with requested id found.
        /// </summary>
        SES_FOUND,

        /// <summary>
        /// Component is active and needs to be updated.
        /// </summary>
        SES_ACTIVE,

        /// <summary>
        /// Component did not run-through every option (contradiction)
        /// </summary>
        SES_CONTRADICTION,

        /// <summary>
        /// Provided value by a component is not in allowable range. (Set)
        /// </summary>
        SES_RANGE_ERR,

        /// <summary>
        /// Provided string is too long. (Set)
        /// </summary>
        SES_TEXT_TOO_LONG,

        /// <summary>
        /// Type conversion error. (Set)
        /// </summary>
        SES_TYPE_ERR,

        /// <summary>
        /// Object is empty, text configuration missing. (Get text)
        /// </summary>
        SES_EMPTY,

        /// <summary>
        /// Provided scope string is to long. (Set scope)
        /// </summary>
        SES_BUFFER_OVERFLOW,

        /// <summary>
        /// The input signal queue for this component is full. Try to use less signals per cycle.
        /// </summary>
        SES_SIGNAL_QUEUE_FULL
    }

    #endregion
}

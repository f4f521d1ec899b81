using System;

namespace DeviceSettings
{
    /// <summary>
    /// Generic exception class for the device settings component
    /// It inherits from the <see cref="UserExceptions.UserException"/> exception class that is used by other components
    /// </summary>
    public class DeviceSettingsException : UserExceptions.UserException
    {
        /// <summary>
        /// Constructors only forward to UserException so callers can catch both types the same way.
        /// </summary>
        public DeviceSettingsException() : base()
        {
        }
        public DeviceSettingsException(string message) : base(message)
        {
        }
        public DeviceSettingsException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

/*
 * Exception type for device settings, derived from UserExceptions.UserException; every constructor
 * passes its arguments unchanged to the matching base constructor.
 */
using System;

namespace DeviceSettings
{
    public class DeviceSettingsException : UserExceptions.UserException
    {
        // Konstruktoren
        public DeviceSettingsException()
        { }

        public DeviceSettingsException(string message)
            : base(message)
        { }

        public DeviceSettingsException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}

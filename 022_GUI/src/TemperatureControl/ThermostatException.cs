using System;

using UserExceptions;

namespace TemperatureControl
{
    /// <summary>
    /// Error type of the thermostat; causes are kept as inner exceptions.
    /// </summary>
    public class ThermostatException : UserException
    {
        public ThermostatException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }
    }

    /// <summary>
    /// Error type of ThermostatSettings, which reads and writes the thermostat settings file.
    /// </summary>
    public class ThermostatSettingsException : UserException
    {
        public ThermostatSettingsException(string strMessage)
            : base(strMessage)
        {
        }

        public ThermostatSettingsException(string strMessage, Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }
    }
}

/*
 * Holds twelve fixed ushort constants for the Thermostat definitions in a class with no state or
 * methods, so callers only read them by name.
 */
namespace VisualStateInterface.Definitions.Thermostat
{
    /// <summary>
    /// Statistics class for Thermostat
    /// </summary>
    public class Statistics
    {
        /// <summary>
        /// Each const value is compiled into the referencing assemblies, so changing a value also
        /// requires rebuilding those assemblies.
        /// </summary>
        public const ushort cwVS_NOF_EVENTS = 54;
        public const ushort cwVS_NOF_EVENT_GROUPS = 0;
        public const ushort cwVS_NOF_SIGNALS = 29;
        public const ushort cwVS_NOF_STATES = 93;
        public const ushort cwVS_NOF_STATE_MACHINES = 10;
        public const ushort cwVS_NOF_ACTION_FUNCTIONS = 41;
        public const ushort cwVS_NOF_ACTION_EXPRESSIONS = 146;
        public const ushort cwVS_NOF_GUARD_EXPRESSIONS = 202;
        public const ushort cwVS_NOF_INSTANCES = 8;
        /// <summary>
        /// Values are unsigned 16-bit, from 0 to 65535, and zero is allowed.
        /// </summary>
        public const ushort cwVS_NOF_INTERNAL_VARIABLES = 0;
        public const ushort cwVS_NOF_EXTERNAL_VARIABLES = 39;
        public const ushort cwVS_NOF_SYSTEMS = 1;
    }
}

/*
 * Fixed counts that describe the interaction unit state machine model, stored as ushort constants.
 */
namespace VisualStateInterface.Definitions.InteractionUnit
{
    public class Statistics
    {
        public const ushort cwVS_NOF_ACTION_EXPRESSIONS = 152;
        public const ushort cwVS_NOF_ACTION_FUNCTIONS = 16;
        public const ushort cwVS_NOF_EVENT_GROUPS = 0;
        /// <summary>
        /// Matches the 28 distinct values, 0 to 27, of the interaction unit Events enum; the alias
        /// names share values and so add nothing.
        /// </summary>
        public const ushort cwVS_NOF_EVENTS = 28;
        public const ushort cwVS_NOF_EXTERNAL_VARIABLES = 31;
        public const ushort cwVS_NOF_GUARD_EXPRESSIONS = 216;
        public const ushort cwVS_NOF_INSTANCES = 254;
        public const ushort cwVS_NOF_INTERNAL_VARIABLES = 0;
        public const ushort cwVS_NOF_SIGNALS = 22;
        public const ushort cwVS_NOF_STATE_MACHINES = 7;
        public const ushort cwVS_NOF_STATES = 89;
    }
}

/*
 * Records the size of the state machine model as ushort counts of its states, events, signals,
 * machines, expressions and variables.
 */
namespace VisualStateInterface.Definitions.Thermostat
{
  /// <summary>
  /// Some key statistics of the VisualState project
  /// </summary>
  public class Statistics
  {
	/// <summary>
	/// Each count is a const, so reading code gets the value at compile time.
	/// </summary>
	public const ushort cwVS_NOF_EVENTS               = 54;
	public const ushort cwVS_NOF_EVENT_GROUPS         = 0;
	public const ushort cwVS_NOF_SIGNALS              = 29;
	public const ushort cwVS_NOF_STATES               = 93;
	public const ushort cwVS_NOF_STATE_MACHINES       = 10;
	public const ushort cwVS_NOF_ACTION_FUNCTIONS     = 41;
	public const ushort cwVS_NOF_ACTION_EXPRESSIONS   = 146;
	public const ushort cwVS_NOF_GUARD_EXPRESSIONS    = 202;
	public const ushort cwVS_NOF_INSTANCES            = 8;
	public const ushort cwVS_NOF_INTERNAL_VARIABLES   = 0;
	public const ushort cwVS_NOF_EXTERNAL_VARIABLES   = 39;
	public const ushort cwVS_NOF_SYSTEMS              = 1;
  };
}

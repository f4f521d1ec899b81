/*
 * Queue items for Process, which picks the handler by each item's exact runtime type; all carry a
 * target instance.
 */
namespace VisualStateInterface
{
	public partial class StateMachine
	{
		#region Sub types

		public abstract class StateMachineEvent
		{
			#region Variables

			/// <summary>
			/// Instance number handed to the state machine.
			/// </summary>
			public byte bInstance;

			#endregion
		}

		public class StateMachineEventInteractionUnit : StateMachineEvent
		{
			#region Variables

			public VisualStateInterface.Definitions.InteractionUnit.Events enEvent;

			#endregion
		}

		public class StateMachineEventThermostat : StateMachineEvent
		{
		}

		#endregion
	}
}

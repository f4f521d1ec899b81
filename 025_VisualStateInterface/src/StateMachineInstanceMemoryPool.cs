/*
 * Shared record of the instance being processed and its busy flag.
 */
namespace VisualStateInterface
{
	public partial class StateMachine
	{
		#region Sub types

		private class InstanceMemory
		{
			#region Variables

			public bool boIsProcessing;
			public byte bInstance;

			#endregion
		}

		#endregion
	}
}

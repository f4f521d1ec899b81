/*
 * Payloads for one-shot timers: a preprocessing trigger with its list slot, and an action timer
 * with its event.
 */
using System.Threading;

namespace VisualStateInterface
{
	public partial class StateMachine
	{
		#region Sub Types

		private class TimerTrigger
		{
			public int sdwTimerReferencePosition;
			public StateMachineButton clButton;
			public byte[] abObjectValue;
		}

		private class ActionTimerTrigger
		{
			public StateMachineEvent clEvent;
			public Timer clTimer;
		}

		#endregion
	}
}

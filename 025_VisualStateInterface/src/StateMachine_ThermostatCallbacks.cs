/*
 * Creates the thermostat instance memory whose processing flag Process checks.
 */
namespace VisualStateInterface
{
	public partial class StateMachine
	{
		#region Constructor

		private void clStateMachineConstructorThermostat()
		{
			this.m_clInstanceMemoryThermostat = new InstanceMemory();
		}

		#endregion
	}
}

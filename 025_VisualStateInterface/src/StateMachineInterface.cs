/*
 * LED brightness values: 0x00 for off, 0xFF for full on.
 */
namespace VisualStateInterface
{
	public partial class StateMachine
	{
		public enum LedBrightness : byte
		{
			Off = 0x00,
			On	= 0xFF
		}
	}
}

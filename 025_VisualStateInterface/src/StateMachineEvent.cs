/*
 * Abstract event base whose byte field holds the addressed instance number.
 */
namespace VisualStateInterface
{
    public abstract class StateMachineEvent
    {
        public byte bInstance;

        protected StateMachineEvent()
        {

        }
    }
}

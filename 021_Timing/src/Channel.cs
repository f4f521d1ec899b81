using VisualStateInterface;
using VisualStateInterface.Definitions;
using BcuInterfacing;
using Configuration;
using Timing.Exceptions;

namespace Timing
{
    public partial class TimerHandler
    {
        /// <summary>
        /// Class for internal presence simulation 
        /// module information
        /// </summary>
        internal partial class TimerModuleInternal
        {
            /// <summary>
            /// Class for channel
            /// </summary>
            public class Channel : Scheduler.Channel
            {
                /// <summary>
                /// Channel configuration
                /// </summary>
                public TimerModule.Channel clChannel;


                /// <summary>
                /// Is the channel locked
                /// </summary>
                public bool boIsLocked;


                /// <summary>
                /// Constructor
                /// </summary>
                public Channel(TimerModule.Channel clChannel)
                {
                    // Save configuration
                    aclSwitchTimes = clChannel.aclSwitchTimes;
                    // The switch times come from the configured channel's own array, so the
                    // scheduler and the configuration refer to the same switch times.
                    this.clChannel = clChannel;

                    // Default lock state
                    boIsLocked = false;
                }
            }
        }
    }
}

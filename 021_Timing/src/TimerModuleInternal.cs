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
        /// Class for internal presence simulation module information
        /// </summary>
        internal partial class TimerModuleInternal
        {
            /// <summary>
            /// Time module configuration
            /// </summary>
            public TimerModule clTimerModule;


            /// <summary>
            /// Is the time module locked
            /// </summary>
            public bool boIsLocked;

            /// <summary>
            /// Time module channel structure
            /// </summary>
            public Channel[] aclChannels;


            /// <summary>
            /// Constructor
            /// </summary>
            public TimerModuleInternal(TimerModule clTimerModule)
            {
                // Save configuration
                this.clTimerModule = clTimerModule;

                // Default lock state
                boIsLocked = false;

                //------------------------
                // Assign time channel 
                // structures
                //------------------------
                aclChannels = new Channel[clTimerModule.aclChannels.Length];
                // One runtime channel wraps each configured channel, at the same index.
                for (uint dwIndex = 0; dwIndex < aclChannels.Length; dwIndex++)
                {
                    // Every channel starts unlocked.
                    aclChannels[dwIndex] = new Channel(clTimerModule.aclChannels[dwIndex]);
                }
            }
        }
    }
}

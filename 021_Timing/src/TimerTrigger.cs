using System;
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
        /// Timer class
        /// </summary>
        internal class TimerTrigger
        {
            /// <summary>
            /// Timer reference position
            /// </summary>
            public int sdwTimerReferencePosition;


            /// <summary>
            /// Timer channel
            /// </summary>
            public TimerModuleInternal.Channel clChannelInternal;


            /// <summary>
            /// Object value
            /// </summary>
            public byte[] abObjectValue;

            /// <summary>
            /// Constructor
            /// </summary>
            public TimerTrigger()
            {
                // -1 means no slot has been assigned yet; LockModuleTrigger sets the real index
                // before the timer starts.
                sdwTimerReferencePosition = -1;
                // The value is set by LockModuleTrigger and read once when the timer fires.
                abObjectValue = null;
            }
        }
    }
}

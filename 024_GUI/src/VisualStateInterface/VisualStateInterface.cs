using System;

namespace VisualStateInterface
{
    #region Enums and Delegates

    /// <summary>
    /// Enumeration for various information purposes.
    /// </summary>
    public enum SceneInformation : byte
    {
        /// <summary>
        /// The byte values are fixed explicitly, so renumbering would change what callers already
        /// pass.
        /// </summary>
        StoringStart = 0,
        StoringEnd = 1,
        Idle = 2
    }

    #endregion

    /// <summary>
    /// HearBeat delegate for the TFT module update loop.
    /// </summary>
    public delegate void HeartBeatDelegate(Int32 sdwPeriod);
} // namespace VisualStateInterface

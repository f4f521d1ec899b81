namespace VisualStateInterface.Definitions.InteractionUnit
{
    /// <summary>
    /// Relative object numbers the state machine reads that are kept by the host and not on the bus.
    /// </summary>
    public enum SpecialVisualStateObjects : byte
    {
        LOCK = Constants.cbOBJECT_LOCK
    };
}

namespace VisualStateInterface.Definitions.InteractionUnit
{
    /// <summary>
    /// Lock mode bits 0 to 1 (cbLOCK_MODE_MASK1) of the button lock parameter; the freeze behaviour follows in bits 2 to 3.
    /// </summary>
    public enum LockMode : byte
    {
        LEARN_MODE = 0x01
    };
}

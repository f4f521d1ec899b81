namespace VisualStateInterface.Definitions.Common
{
    /// <summary>
    /// SES_OKAY is 0 and the others are errors or states that follow in order; reordering changes
    /// their numeric values.
    /// </summary>
    public enum StatusCodes : byte
    {
        SES_OKAY,
        SES_FOUND,
        SES_ACTIVE,
        SES_CONTRADICTION,
        SES_RANGE_ERR,
        SES_TEXT_TOO_LONG,
        SES_TYPE_ERR,
        SES_EMPTY,
        SES_BUFFER_OVERFLOW,
        SES_SIGNAL_QUEUE_FULL,
        Success = SES_OKAY,
        // Answer to the scene iteration callbacks that no scene value is left; apart from the indexes 0..14 (cbSCENE_IDLE).
        Busy = 0xFF
    };
}

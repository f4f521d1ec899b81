namespace VisualStateInterface
{
    /// <summary>
    /// Definition to transmit the state of activity with respect to scene handling to the application.
    /// </summary>
    public enum SceneInformation : byte
    {
        StoringStart = 0,
        StoringEnd = 1,
        Idle = 2
    }
}

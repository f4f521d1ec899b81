/*
 * Byte command codes that each command line carries, as decimal text, in its second
 * semicolon-separated field.
 */
namespace BrowserInterfacing
{
    internal enum CommandId : byte
    {
        Show = 1,
        Hide,
        MoveWindow,
        NavigateTo,
        Back,
        Forward,
        GoHome,
        Refresh,
        Close,
        /// <summary>
        /// Close is 9 and no member is 10, so SendCommand's Enum.IsDefined check rejects 10.
        /// </summary>
        ExecuteProcess = 11,
        NextWindow,
        PreviousWindow,
        Shutdown,
        Create
    }
}

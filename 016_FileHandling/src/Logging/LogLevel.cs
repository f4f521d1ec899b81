namespace FileHandling.Logging
{
  public enum LogLevel : byte
  {
    /// <summary>
    /// Ordered so a higher value means more output; comparisons such as level &gt;= Warning depend
    /// on this order.
    /// </summary>
    Off = 0,  // Sequence of increasing log consumption.
    Error,
    Warning,
    Info,
    Verbose,
    Information = Info, INFORMATION = Info, DataTelegrams = Verbose
  }
}

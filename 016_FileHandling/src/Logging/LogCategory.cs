namespace FileHandling.Logging
{
  /// <summary>
  /// Values start at 1, so 0 is not a valid category.
  /// </summary>
  public enum LogCategory : byte
  {
    Error = 1,
    Warning,
    Info
  }
}

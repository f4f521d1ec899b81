namespace BcuInterfacing
{
  /// <summary>
  /// Encapsulates a method to be called when an update heart beat was received.
  /// </summary>
  /// <param name="sdwPeriod">Heart beat period.</param>
  public delegate void HeartBeatDelegate(int sdwPeriod);
}

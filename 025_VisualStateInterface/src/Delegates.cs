namespace VisualStateInterface
{
      /// <summary>
      /// Delegate to be called once the heart beat of a state machine is noticed the first time after a documented other time.
      /// </summary>
      /// <param name="sdwPeriod">Info about the time of heartbeat loss in ms. This info is -1, if initial heartbeat is noticed.</param>
    public delegate void HeartBeatDelegate(int sdwPeriod);
}

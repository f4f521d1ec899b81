namespace BcuInterfacing
{
  /// <summary>
  /// Define telegram states.
  /// </summary>
  internal enum StatusTelegram: byte
  {
    // Telegram object is idle.
    Idle = 0x00,

    // Telegram object is busy, processing.
    Processing = 0x01,

    // Telegram data is ready for access.
    Ready = 0x02,
  }
}

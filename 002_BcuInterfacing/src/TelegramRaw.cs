namespace BcuInterfacing
{
  /// <summary>
  /// Management of raw communication frames.
  /// </summary>
  internal class TelegramRaw
  {
    // Constants.
    public const byte cbFrameSizeMin = 2;
    /// <summary>
    /// The frame buffer is allocated at this size; frame lengths above it cannot be held.
    /// </summary>
    public const byte cbFrameSizeMax = 32;

    /// <summary>
    /// Frame length.
    /// </summary>
    public byte bFrameLength;
    
    /// <summary>
    /// Frame.
    /// </summary>
    public byte[] abFrame;
    
    /// <summary>
    /// Telegram status.
    /// </summary>
    public StatusTelegram enStatus;

      
    /// <summary>
    /// Initializes a TelegramRaw object.
    /// </summary>
    public TelegramRaw()
    {
      // Frame length.
      this.bFrameLength = 0;

      // Frame.
      this.abFrame = new byte[cbFrameSizeMax];

      // Telegram status.
      this.enStatus = StatusTelegram.Idle;
    }
  }
}

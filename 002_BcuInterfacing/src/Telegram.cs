namespace BcuInterfacing
{
  /// <summary>
  /// Management of communication telegrams.
  /// </summary>
  internal class Telegram
  {
    // Constants.
    public const byte cbDataSizeMax = 30;

    /// <summary>
    /// Data length.
    /// </summary>
    public byte bDataLength;

    /// <summary>
    /// Data.
    /// </summary>
    public byte[] abData;
    
    /// <summary>
    /// Service.
    /// </summary>
    public Service enService;
    
    /// <summary>
    /// Telegram status.
    /// </summary>
    public StatusTelegram enStatus;

      
    /// <summary>
    /// Initializes a Telegram object.
    /// </summary>
    public Telegram()
    {
      // Data length.
      this.bDataLength = 0;
      
      // Service.
      this.enService = Service.Undefined;

      // Data.
      this.abData = new byte[cbDataSizeMax];

      // Telegram status.
      this.enStatus = StatusTelegram.Idle;
    }
  }
}

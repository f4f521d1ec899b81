namespace BcuInterfacing
{
  /// <summary>
  /// Management of protocol services.
  /// </summary>
  internal class ProtocolEntity
  {
    /// <summary>
    /// Request service.
    /// </summary>
    public Service enServiceRequest;
    
    /// <summary>
    /// Confirmation service.
    /// </summary>
    public Service enServiceConfirmation;
    
    /// <summary>
    /// Confirmation data.
    /// </summary>
    public byte[] abConfirmationData;
    
    /// <summary>
    /// Protocol entity status;
    /// </summary>
    public StatusProtocolEntity enStatus;

      
    /// <summary>
    /// Initializes a ProtocolEntity object.
    /// </summary>
    public ProtocolEntity()
    {
      // Request service.
      this.enServiceRequest = Service.Undefined;
      
      // Confirmation service.
      this.enServiceConfirmation = Service.Undefined;

      // Confirmation data.
      this.abConfirmationData = new byte[0];

      // Protocol entity status;
      this.enStatus = StatusProtocolEntity.Idle;
    }
  }
}

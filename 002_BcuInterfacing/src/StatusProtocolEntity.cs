namespace BcuInterfacing
{
  /// <summary>
  /// Defined protocol entity states.
  /// </summary>
  internal enum StatusProtocolEntity: byte
  {
    // Protocol entity is idle.
    Idle = 0xe0,
    
    // Protocol entity is processing requests.
    Processing = 0xe1, 
    
    // Confirmation received and valid.
    ConfirmationValid = 0xe2, 
    
    // Confirmation invalid.
    ConfirmationInvalid = 0xe3,
    
    // No confirmation received.
    Timeout = 0xe4,
  }
}

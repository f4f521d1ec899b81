namespace BcuInterfacing
{
  /// <summary>
  /// Defined services.
  /// </summary>
  internal enum Service: byte
  {
    // Read memory.
    ReadMemoryRequest = 0x10,
    /// <summary>
    /// Each confirmation code is its request code plus one, e.g. 0x10 and 0x11; indications start
    /// at 0x80 and stand alone. Keep this pairing when adding services.
    /// </summary>
    ReadMemoryConfirmation = 0x11,

    // Get object.
    GetObjectValueRequest = 0x20,
    GetObjectValueConfirmation = 0x21,
    
    // Read object.
    ReadObjectValueRequest = 0x22,
    ReadObjectValueConfirmation = 0x23,
    
    // Set object.
    SetObjectValueRequest = 0x24,
    SetObjectValueConfirmation = 0x25,
    
    // Write object.
    WriteObjectValueRequest = 0x26,
    WriteObjectValueConfirmation = 0x27,

    // Get table reference.
    GetTableReferenceRequest = 0x28,
    GetTableReferenceConfirmation = 0x29,

    // Toggle learn mode.
    ToggleLearnModeRequest = 0x2a,
    ToggleLearnModeConfirmation = 0x2b,

    // Object value update indication.
    ObjectValueUpdateIndication = 0x80,
    
     // Learn mode change indication.
    LearnModeChangeIndication = 0x81,

    // Error report indication.
    ErrorReportIndication = 0x82,
    
    // Undefined.
    Undefined = 0xf0,
  }
}

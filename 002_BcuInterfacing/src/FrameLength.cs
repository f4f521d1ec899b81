namespace BcuInterfacing
{
  /// <summary>
  /// Defined frame lengths.
  /// </summary>
  internal enum FrameLength: byte
  {
    // Read memory.
    ReadMemoryRequest = 4,
    /// <summary>
    /// Each confirmation length sits right after its request length; when adding a service, add
    /// both and keep them paired with the matching Service values.
    /// </summary>
    ReadMemoryConfirmation = 1,

    // Get object.
    GetObjectValueRequest = 2,
    GetObjectValueConfirmation = 1,
    
    // Read object.
    ReadObjectValueRequest = 2,
    ReadObjectValueConfirmation = 1,
    
    // Set object.
    SetObjectValueRequest = 2,
    SetObjectValueConfirmation = 1,
    
    // Write object.
    WriteObjectValueRequest = 2,
    WriteObjectValueConfirmation = 1,

    // Get table reference.
    GetTableReferenceRequest = 2,
    GetTableReferenceConfirmation = 3,

    // Toggle learn mode.
    ToggleLearnModeRequest = 1,
    ToggleLearnModeConfirmation = 1,
    
    // Object value update indication.  
    ObjectValueUpdateIndication = 2,

     // Learn mode change indication. 
    LearnModeChangeIndication = 2,

    // Error report indication.
    ErrorReportIndication = 2,
    
    // Reset.
    ResetRequest = 0,
    ResetIndication = 0,
    
    // Undefined.
    Undefined = 0xf0,
  }
}

namespace BcuInterfacing
{
  /// <summary>
  /// Define header of communication frames.
  /// </summary>
  internal enum FrameHeader: byte
  {
    // Length information 5 bits wide.
    LengthMask = 0x1f,
    
    // Frame tag.
    Tag = 0x20,
    /// <summary>
    /// Tag bits are checked under this mask; a header is tagged when the masked value equals Tag,
    /// e.g. 0x25 &amp; 0x60 gives 0x20.
    /// </summary>
    TagMask = 0x60,
    
    // Even parity bit over frame excluding parity bit.
    ParityMask = 0x80, 
    
    // Reset.
    ResetPattern = 0xa0,
  }
}

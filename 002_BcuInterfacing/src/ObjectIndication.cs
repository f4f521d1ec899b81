using System;

namespace BcuInterfacing
{
  /// <summary>
  /// Queue for service indications.
  /// </summary>
  internal class ObjectIndication
  {
    /// <summary>
    /// Object number.
    /// </summary>
    public byte bObjectNumber;
    
    /// <summary>
    /// Object value.
    /// </summary>
    public byte[] abObjectValue;


    /// <summary>
    /// Initializes a ObjectIndication object.
    /// </summary>
    /// <param name="bObjectNumber">Object number.</param>
    /// <param name="abObjectValue">Object value.</param>
    public ObjectIndication(byte bObjectNumber, byte[] abObjectValue)
	{
      // The array is stored as given, not copied, so later changes by the caller show through
      // here.
      this.bObjectNumber = bObjectNumber;
      this.abObjectValue = abObjectValue;
	}
  }
}

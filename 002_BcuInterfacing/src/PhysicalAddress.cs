using System;

namespace BcuInterfacing
{
  /// <summary>
  /// Management of physical KNX bus device address.
  /// </summary>
  public class PhysicalAddress
  {
    // Constants.
    public const byte cbAreaValueMax = 15;
    /// <summary>
    /// Area and line are limited to 15 each, while the device part may use the full byte range up
    /// to 255.
    /// </summary>
    public const byte cbLineValueMax = 15;
    public const byte cbDeviceValueMax = 255;
    
    /// <summary>
    /// Physical device address, area.
    /// </summary>
    public byte bArea;
    
    /// <summary>
    /// Physical device address, device line.
    /// </summary>
    public byte bLine;
    
    /// <summary>
    /// Physical device address, device.
    /// </summary>
    public byte bDevice;
    
      
    /// <summary>
    /// Initializes a PhysicalAddress object.
    /// </summary>
    public PhysicalAddress()
    {
      // Physical device address, area.
      this.bArea = cbAreaValueMax;

      // Physical device address, device line.
      this.bLine = cbLineValueMax;

      // Physical device address, device.
      this.bDevice = cbDeviceValueMax;
    }


    /// <summary>
    /// Serializes the current PhysicalAddress object into a string.
    /// </summary>
    /// <returns>The serialized address.</returns>
    public override String ToString()
    {
      // Produces the dotted area.line.device form, e.g. a new object gives "15.15.255". Values are
      // printed as stored, with no range check.
      return bArea + "." + bLine + "." + bDevice;
    }
  }
}

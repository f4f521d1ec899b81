namespace BcuInterfacing
{
  /// <summary>
  /// Types of user application memory partitions.
  /// </summary>
  internal enum TableType: byte
  {
    // Address table.
    Address = 0x01,
    
    // Association table.
    Association = 0x02,

    // Communication object table.
    CommunicationObject = 0x03,
    
    // Parameter table.
    Parameter = 0x04, 
  }
}

namespace BslProg
{
  /// <summary>
  /// Stand-in for System.IO.Ports.SerialPort as 004_BslProg uses it (the MSP430 bootstrap loader's port):
  /// the name SerialPort in the namespace BslProg comes before the one of its `using System.IO.Ports;`
  /// once 004 references stubs/SerialPort.
  /// </summary>
  public class SerialPort : SerialPortStandIn.PtySerialPort
  {
  }
}

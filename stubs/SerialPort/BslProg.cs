namespace BslProg
{
  /// <summary>
  /// Stand-in for System.IO.Ports.SerialPort as 004_BslProg uses it: the name SerialPort in the namespace
  /// BslProg comes before the one of its `using System.IO.Ports;`, so the programmer opens the loader's port
  /// (COM1, a pty link) through PtySerialPort.
  /// </summary>
  public class SerialPort : SerialPortStandIn.PtySerialPort
  {
  }
}

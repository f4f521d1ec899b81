namespace BcuInterfacing
{
  /// <summary>
  /// Stand-in for System.IO.Ports.SerialPort as 002_BcuInterfacing uses it: the name SerialPort in the
  /// namespace BcuInterfacing comes before the one of its `using System.IO.Ports;`, so BcuInterface opens
  /// the BCU's port (COM3, a pty link) through PtySerialPort.
  /// </summary>
  public class SerialPort : SerialPortStandIn.PtySerialPort
  {
    public SerialPort(string strPortName, int sdwBaudRate, System.IO.Ports.Parity enParity, int sdwDataBits, System.IO.Ports.StopBits enStopBits)
      : base(strPortName, sdwBaudRate, enParity, sdwDataBits, enStopBits)
    {
    }
  }
}

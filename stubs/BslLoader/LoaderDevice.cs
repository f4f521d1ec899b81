using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using SerialPortStandIn;

namespace BslLoader
{
    /// <summary>
    /// Stands in for the MSP430F149's bootstrap loader (ROM loader 1.10, which a RAM driver started by Load PC
    /// turns into 1.60) on the device end of a serial line. It keeps the 64 KiB memory image (RAM, device
    /// information at 0x0FF0, info and main flash) and answers the frames ProtocolHandler sends:
    /// sync 0x80 -> ACK; HDR CMD L1 L2 AL AH LL LH data CKL CKH with the XOR checksum -> ACK 0x90 / NAK 0xA0 /
    /// data frame. Flash bits are only cleared by writing; erase sets them; the driver writes the failing
    /// address (+1 erase check, +3 write) to the error buffer at 0x0200.
    /// </summary>
    public sealed class LoaderDevice : IDisposable
    {
        public const byte cbAck = 0x90;
        public const byte cbNak = 0xA0;
        public const ushort cwVersionRom = 0x0110;
        public const ushort cwVersionDriver = 0x0160;

        public readonly byte[] abMemory = new byte[0x10000];
        public readonly List<string> clCommands = new List<string>();
        /// <summary>Where each command frame is also written as it comes ("CMD ADDR LEN"), e.g. the console; null: nowhere.</summary>
        public TextWriter clRecord;
        public int iBaudRate = 9600;
        public ushort wBslVersion = cwVersionRom;
        public bool boLocked = true;
        /// <summary>A flash cell whose bits stay 0 (0 = none): writes there are refused after verification.</summary>
        public ushort wStuckAddress;

        private readonly PtySerialPort m_clPort;
        private readonly Thread m_clThread;
        private volatile bool m_boRunning = true;

        public LoaderDevice(string strPortName)
        {
            for (int i = 0; i < 0x0200; i++) abMemory[i] = 0x00;
            for (int i = 0x0200; i < abMemory.Length; i++) abMemory[i] = 0xFF;
            // device information: chip F149, loader version at offset 10
            byte[] abInfo = { 0xF1, 0x49, 0x00, 0x01, 0, 0, 0, 0, 0, 0, 0x01, 0x10, 0, 0, 0, 0 };
            Array.Copy(abInfo, 0, abMemory, 0x0FF0, abInfo.Length);

            m_clPort = new PtySerialPort(strPortName, 9600, Parity.Even, 8, StopBits.One);
            m_clPort.ReadTimeout = 100;
            m_clPort.Open();
            m_clThread = new Thread(Run);
            m_clThread.IsBackground = true;
            m_clThread.Start();
        }

        /// <summary>Loads an Intel-hex file into the memory image (as if flashed before).</summary>
        public void LoadHex(string strFile)
        {
            foreach (string strLine in File.ReadAllLines(strFile))
            {
                string strRecord = strLine.Trim();
                if (strRecord.Length < 11 || strRecord.Substring(7, 2) != "00") continue;
                int iLength = Convert.ToInt32(strRecord.Substring(1, 2), 16);
                int iAddress = Convert.ToInt32(strRecord.Substring(3, 4), 16);
                for (int i = 0; i < iLength; i++)
                    abMemory[iAddress + i] = Convert.ToByte(strRecord.Substring(9 + 2 * i, 2), 16);
            }
        }

        private int iRead()
        {
            while (m_boRunning)
            {
                try
                {
                    return m_clPort.ReadByte();
                }
                catch (TimeoutException)
                {
                }
            }
            throw new ObjectDisposedException("LoaderDevice");
        }

        private void Run()
        {
            try
            {
                bool boSynchronized = false;
                while (m_boRunning)
                {
                    int iHeader = iRead();
                    if (iHeader != 0x80)
                    {
                        boSynchronized = false;
                        continue;
                    }
                    if (!boSynchronized)
                    {
                        boSynchronized = true;
                        Send(new byte[] { cbAck });
                        continue;
                    }
                    boSynchronized = false;
                    byte[] abFrame = new byte[4];
                    abFrame[0] = 0x80;
                    for (int i = 1; i < 4; i++) abFrame[i] = (byte)iRead();
                    Array.Resize(ref abFrame, 4 + abFrame[2] + 2);
                    for (int i = 4; i < abFrame.Length; i++) abFrame[i] = (byte)iRead();
                    Send(abAnswer(abFrame));
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (IOException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void Send(byte[] abData)
        {
            m_clPort.Write(abData, 0, abData.Length);
        }

        private static ushort wChecksum(byte[] abFrame, int iLength)
        {
            ushort wSum = 0;
            for (int i = 0; i < iLength; i += 2) wSum ^= (ushort)(abFrame[i] | (abFrame[i + 1] << 8));
            return (ushort)(wSum ^ 0xFFFF);
        }

        private static bool boIsFlash(int iAddress) { return iAddress >= 0x1000; }

        private void SetErrorBuffer(int iValue)
        {
            abMemory[0x0200] = (byte)iValue;
            abMemory[0x0201] = (byte)(iValue >> 8);
        }

        private byte[] abAnswer(byte[] abFrame)
        {
            int iLength1 = abFrame[2];
            if (iLength1 != abFrame[3] || iLength1 % 2 != 0 || iLength1 < 4
                || wChecksum(abFrame, abFrame.Length - 2) != (abFrame[abFrame.Length - 2] | (abFrame[abFrame.Length - 1] << 8)))
            {
                return new byte[] { cbNak };
            }
            byte bCommand = abFrame[1];
            int iAddress = abFrame[4] | (abFrame[5] << 8);
            int iLength = abFrame[6] | (abFrame[7] << 8);
            byte[] abData = new byte[iLength1 - 4];
            Array.Copy(abFrame, 8, abData, 0, abData.Length);
            lock (clCommands)
            {
                clCommands.Add(bCommand.ToString("X2") + " " + iAddress.ToString("X4") + " " + iLength.ToString("X4"));
                if (clRecord != null) clRecord.WriteLine(clCommands[clCommands.Count - 1]);
            }

            switch (bCommand)
            {
                case 0x10: // receive password: the interrupt vectors 0xFFE0..0xFFFF
                    for (int i = 0; i < 32; i++)
                    {
                        if (abData.Length != 32 || abData[i] != abMemory[0xFFE0 + i]) return new byte[] { cbNak };
                    }
                    boLocked = false;
                    return new byte[] { cbAck };
                case 0x18: // mass erase: all flash
                    for (int i = 0x1000; i < 0x10000; i++) abMemory[i] = 0xFF;
                    return new byte[] { cbAck };
            }
            if (boLocked)
            {
                return new byte[] { cbNak };
            }
            switch (bCommand)
            {
                case 0x12: // receive data block: RAM is written, flash bits can only be cleared
                    for (int i = 0; i < abData.Length; i++)
                    {
                        int iCell = iAddress + i;
                        byte bValue = boIsFlash(iCell) ? (byte)(abMemory[iCell] & abData[i]) : abData[i];
                        if (iCell == wStuckAddress && wStuckAddress != 0) bValue = 0;
                        abMemory[iCell] = bValue;
                        if (bValue != abData[i] && wBslVersion >= cwVersionDriver)
                        {
                            SetErrorBuffer(iCell + 3);
                            return new byte[] { cbNak };
                        }
                    }
                    return new byte[] { cbAck };
                case 0x14: // transmit data block
                case 0x1E: // transmit loader version: the device information
                    if (bCommand == 0x1E) { iAddress = 0x0FF0; iLength = 16; }
                    byte[] abReply = new byte[4 + iLength + 2];
                    abReply[0] = 0x80;
                    abReply[2] = abReply[3] = (byte)iLength;
                    Array.Copy(abMemory, iAddress, abReply, 4, iLength);
                    ushort wSum = wChecksum(abReply, abReply.Length - 2);
                    abReply[abReply.Length - 2] = (byte)wSum;
                    abReply[abReply.Length - 1] = (byte)(wSum >> 8);
                    return abReply;
                case 0x16: // erase segment: 128 bytes info, 256 at 0x1100, else 512
                    int iSize = iAddress < 0x1100 ? 0x80 : iAddress < 0x1200 ? 0x100 : 0x200;
                    int iStart = iAddress / iSize * iSize;
                    for (int i = iStart; i < iStart + iSize && i < 0x10000; i++) abMemory[i] = 0xFF;
                    return new byte[] { cbAck };
                case 0x1C: // erase check (driver 1.60)
                    if (wBslVersion < cwVersionDriver) return new byte[] { cbNak };
                    for (int i = iAddress; i < iAddress + iLength; i++)
                    {
                        if (abMemory[i] != 0xFF)
                        {
                            SetErrorBuffer(i + 1);
                            return new byte[] { cbNak };
                        }
                    }
                    return new byte[] { cbAck };
                case 0x1A: // load PC: 0x0C22 restarts the ROM loader, RAM starts the driver written there
                    if (iAddress == 0x0C22)
                    {
                        wBslVersion = cwVersionRom;
                        boLocked = true;
                    }
                    else if (iAddress >= 0x0200 && iAddress < 0x0A00 && abMemory[iAddress] != 0xFF)
                    {
                        wBslVersion = cwVersionDriver;
                    }
                    return new byte[] { cbAck };
                case 0x20: // change baud rate (driver 1.60): D1 D2 = AL AH, D3 = LL
                    if (wBslVersion < cwVersionDriver) return new byte[] { cbNak };
                    iBaudRate = (abFrame[6] == 0x02) ? 38400 : (abFrame[6] == 0x01) ? 19200 : 9600;
                    return new byte[] { cbAck };
                default:
                    return new byte[] { cbNak };
            }
        }

        public void Dispose()
        {
            m_boRunning = false;
            m_clThread.Join(2000);
            m_clPort.Close();
        }

        /// <summary>Runs the stand-in on a port (e.g. the device side of a socat pair) until Enter is pressed.</summary>
        public static void Main(string[] astrArguments)
        {
            if (astrArguments.Length < 1)
            {
                Console.WriteLine("usage: BslLoader.exe <port> [flash.hex]");
                return;
            }
            using (LoaderDevice clDevice = new LoaderDevice(astrArguments[0]))
            {
                if (astrArguments.Length > 1) clDevice.LoadHex(astrArguments[1]);
                clDevice.clRecord = Console.Out;
                Console.WriteLine("BSL loader stand-in on " + astrArguments[0] + "; Enter ends it.");
                Console.ReadLine();
            }
        }
    }
}

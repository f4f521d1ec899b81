/*
 * Sends bootloader (BSL) command frames over the shared serial port Programmer.clSerialPort and
 * collects the replies. Each public TransmitBslFrame overload fills in empty buffers and calls the
 * private one. That one checks and pads the request, builds the frame and its checksum, sends a
 * one-byte synchronization frame, then sends the request and unpacks the reply. The sender and the
 * DataReceived handler share m_abReceiveDataRaw: the sender sets its first byte to Idle and spins
 * until the handler swaps in a new array or the 400 ms timer clears the running flag. Only one
 * exchange may run at a time, since all calls share the port, buffer and flags.
 */
using System;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using UserThreading;

using BslProg.Exceptions;



namespace BslProg.ProtocolHandler
{
    class ProtocolHandler
    {


#region Constructor

        /// <summary>
        /// Class constructor
        /// </summary> 
        public ProtocolHandler()
        {
            // Both timers are created stopped (Timeout.Infinite) and are only armed around a send.
            // The send-lock flag starts true, so the first frame is not held back. Any failure
            // here, for example Programmer.clSerialPort not yet referring to a port, is rethrown
            // wrapped in BslProgException.
            try
            {
                // Initialize Member Variables
                m_abReceiveDataRaw = new byte[1];
                // Index 0 must exist before the first reply arrives, because
                // SendDataAndWaitForResponse writes and polls it. Idle (0xFF) means that nothing
                // has been received yet.
                m_abReceiveDataRaw[0] = (byte)Data.Idle;

                // Initialize BSL frame timer objects
                m_clTimeoutBslFrameCallback = new TimerCallback(this.OnTimeoutBslFrameOccured);
                m_clTimeoutBslFrame = new Timer(m_clTimeoutBslFrameCallback, null, Timeout.Infinite, Timeout.Infinite);
                m_boTimeoutBslFrameIsRunning = false;

                // Initialize telegram limitation timer objects
                m_clTelegramLimitationCallback = new TimerCallback(this.OnTelegramLimitationExpired);
                m_clTelegramLimitation = new UserTimer(m_clTelegramLimitationCallback, null, Timeout.Infinite, Timeout.Infinite);
                m_boTelegramLimitationReadyToSend = true;

                // Add event handlers to receive notifications
                Programmer.clSerialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(clSerialPort_DataReceived);
            }
            catch(Exception e)
            {
                string strMessage = "Creating protocol handler failed.";
                throw new BslProgException(strMessage, e);
            }
        }

#endregion


#region Event related functions and variables

        /// <summary>
        /// The delegate "ExceptionOccuredEventHandler" defines a method that must be provided
        /// for processing events (informing the caller that an exception has occured).
        /// Used to notify the client of a serial communication exception.
        /// </summary>        
        public delegate void ExceptionOccuredEventHandler(Exception clException);

        /// <summary>
        /// Generate synchronization event (synchronized)
        /// </summary>
        public event ExceptionOccuredEventHandler OnExceptionOccured;

        /// <summary>
        /// Generates a synchronized event that clients may respond to by providing a response function to the event.
        /// </summary>
        /// <param name="clException">Exception that is passed to the caller.</param>
        private void ExceptionOccured(Exception clException)
        {
            // Handlers run on whichever thread raises this, which is the serial port's event
            // thread or a timer callback thread, where a throw would not reach the sender. With no
            // subscriber the exception is dropped.
            if (this.OnExceptionOccured != null)
            {
                this.OnExceptionOccured(clException);
            }
        }

#endregion


#region External interface - Data transmit

        /// <summary>
        /// This function sends an BSL frame to the target and stores the received data.
        /// Timeout occurence causes thrown exception.
        /// </summary>
        /// <param name="enCommand">BSL frame command which should be executed on the target.</param>
        /// <param name="wAddress">Address which is used within the transmitted frame.</param>
        /// <param name="wLength">Length which is used within the transmitted frame.</param>
        public void TransmitBslFrame(BslCommand enCommand, ushort wAddress, ushort wLength)
        {
            // Empty transmit data suits commands without payload. Any reply data lands in the
            // local receive array and is not returned.
            byte[] abTransmitData = new byte[0];
            byte[] abReceiveData = new byte[0];
            this.TransmitBslFrame(enCommand, wAddress, wLength, abTransmitData, ref abReceiveData);
        }


        /// <summary>
        /// This function sends an BSL frame to the target and stores the received data.
        /// Timeout occurence causes thrown exception.
        /// </summary>
        /// <param name="enCommand">BSL frame command which should be executed on the target.</param>		
        /// <param name="wAddress">Address which is used within the transmitted frame.</param>
        /// <param name="wLength">Length which is used within the transmitted frame.</param>
        /// <param name="abTransmitData">Additional BSL frame transmit data, e.g.: Password or write data</param>		
        public void TransmitBslFrame(BslCommand enCommand, ushort wAddress, ushort wLength, byte[] abTransmitData)
        {
            // Used for write and password commands. VerifyProtocolComplianceTransmit rejects these
            // if abTransmitData is empty or shorter than wLength.
            byte[] abReceiveData = new byte[0];
            this.TransmitBslFrame(enCommand, wAddress, wLength, abTransmitData, ref abReceiveData);
        }


        /// <summary>
        /// This function sends a BSL frame to the target and stores the received data.
        /// Timeout occurence causes thrown exception.
        /// </summary>
        /// <param name="enCommand">BSL frame command which should be executed on the target.</param>		
        /// <param name="wAddress">Address which is used within the transmitted frame.</param>
        /// <param name="wLength">Length which is used within the transmitted frame.</param>
        /// <param name="abReceiveData">Pointer to the data buffer which should be used to store the received data.</param>		
        public void TransmitBslFrame(BslCommand enCommand, ushort wAddress, ushort wLength, ref byte[] abReceiveData)
        {
            // The caller's array is filled in place if it is at least as long as the expected
            // data. Otherwise EvaluateResponse replaces it through the ref parameter.
            byte[] abTransmitData = new byte[0];
            abReceiveData.Initialize();
            this.TransmitBslFrame(enCommand, wAddress, wLength, abTransmitData, ref abReceiveData);
        }

#endregion


#region Serial port event handling

        /// <summary>
        /// Runs on the serial port's event thread once ReceivedBytesThreshold bytes are buffered.
        /// All bytes present are read into a new array, and the shared reference is swapped in one
        /// assignment; that swap is what ends the wait loop in SendDataAndWaitForResponse. Events
        /// other than Chars are ignored.
        /// </summary>
        private void clSerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                switch (e.EventType)
                {
                    case SerialData.Chars:
                        // Add received data to receive buffer
                        byte[] abReceiveData = new byte[Programmer.clSerialPort.BytesToRead];
                        Programmer.clSerialPort.Read(abReceiveData, 0, abReceiveData.Length);
                        // An empty read keeps the old array, so its Idle marker stays in place and
                        // the sender keeps waiting.
                        if (abReceiveData.Length > 0)
                        {
                            m_abReceiveDataRaw = abReceiveData;
                        }
                        break; 
                }
            }
            catch(Exception e1)
            {
                // A throw here would be lost on the event thread, so the exception is reported
                // through OnExceptionOccured instead.
                string strMessage = "Receiving data from serial port failed.";
                this.ExceptionOccured(new BslProgException(strMessage, e1));
            }
        }

#endregion


#region Internal helper functions

        /// <summary>
        /// Performs one full exchange in this order: validate and pad, build the request,
        /// synchronize, send, then unpack the reply into abReceiveData. Bytes are written by
        /// EnIndex as header, command, L1, L2, address low/high, length low/high, payload, then
        /// checksum low/high. The skip count for odd-address reads is taken from the address before
        /// VerifyProtocolComplianceTransmit rounds it down.
        /// </summary>
        private void TransmitBslFrame(BslCommand enCommand, ushort wAddress, ushort wLength, byte[] abTransmitData, ref byte[] abReceiveData)
        {
            try
            {
                byte[] abRequestFrame = new byte[0];
                byte bRequestFramePayloadLength = 0;
                byte bRequestFramePayloadLengthRepeat = 0;
                ushort wRequestFrameLength = 0;
                ushort wRequestFrameChecksumCalculated = 0;
                byte[] abResponseFrame = new byte[0];
                byte bResponseDataExpectedLength = 0;
                ushort wResponseFrameExpectedLength = 0;
                // A read from an odd address starts one byte lower; that byte is not returned.
                byte bResponseDataSkip = (byte)((enCommand == BslCommand.CmdReceiveData) ? (wAddress % 2) : 0);

                // Verify protocol compliance of transmit data (and correct address and length setup)
                VerifyProtocolComplianceTransmit(enCommand, ref wAddress, ref wLength, ref abTransmitData, abReceiveData);

                // Prepare values like length, etc.
                if (enCommand == BslCommand.CmdTransmitData || enCommand == BslCommand.CmdTransmitPassword)
                {
                    // Only write and password frames carry a payload, which is the possibly padded
                    // wLength bytes returned by VerifyProtocolComplianceTransmit. Reads send just
                    // the address and length, and wLength tells the target how many bytes to
                    // return.
                    bRequestFramePayloadLength = (byte)(wLength);
                }
                else
                {
                    bRequestFramePayloadLength = 0;
                }

                // L1 and L2 count the address/length and data bytes (AL to Dn). For example, 4 data
                // bytes give 4 + 4.
                bRequestFramePayloadLengthRepeat = (byte)(BslFrame.LengthAddressAndLength + bRequestFramePayloadLength);
                // The frame is LengthMetaData bytes ahead of the part counted by L1/L2, then the
                // counted part, then the checksum.
                wRequestFrameLength = (ushort)(BslFrame.LengthMetaData + bRequestFramePayloadLengthRepeat + BslFrame.LengthChecksum);


                // Generate request frame
                abRequestFrame = new byte[wRequestFrameLength];
                // Address and length are sent low byte first, so address 0x1000 goes out as 0x00
                // then 0x10.
                abRequestFrame[(byte)BslFrame.EnIndex.Header] = (byte)BslFrame.Header.Data;
                abRequestFrame[(byte)BslFrame.EnIndex.Command] = (byte)enCommand;
                abRequestFrame[(byte)BslFrame.EnIndex.Length1] = bRequestFramePayloadLengthRepeat;
                abRequestFrame[(byte)BslFrame.EnIndex.Length2] = bRequestFramePayloadLengthRepeat;
                abRequestFrame[(byte)BslFrame.EnIndex.AddressLow] = (byte)(wAddress & 0x00FF);
                abRequestFrame[(byte)BslFrame.EnIndex.AddressHigh] = (byte)((wAddress & 0xFF00) >> 8);
                abRequestFrame[(byte)BslFrame.EnIndex.DataLengthLow] = (byte)(wLength & 0x00FF);
                abRequestFrame[(byte)BslFrame.EnIndex.DataLengthHigh] = (byte)((wLength & 0xFF00) >> 8);

                // Only bRequestFramePayloadLength bytes are copied, so extra elements in
                // abTransmitData are ignored. Commands without payload copy nothing.
                if (abTransmitData.Length > 0)
                {
                    Array.Copy(abTransmitData, 0, abRequestFrame, (int)BslFrame.EnIndex.Data, bRequestFramePayloadLength);
                }

                // The checksum covers every byte before it, header included, and is stored low
                // byte first right after the payload.
                wRequestFrameChecksumCalculated = wCalculateChecksum(abRequestFrame, (ushort)(wRequestFrameLength - (ushort)BslFrame.LengthChecksum));
                abRequestFrame[(int)BslFrame.EnIndex.Data + bRequestFramePayloadLength] = (byte)(wRequestFrameChecksumCalculated & 0x00FF);
                abRequestFrame[(int)BslFrame.EnIndex.Data + bRequestFramePayloadLength + 1] = (byte)((wRequestFrameChecksumCalculated & 0xFF00) >> 8);


                // Calculate expected response frame length
                if (enCommand == BslCommand.CmdReceiveData)
                {
                    // wLength here is already rounded to even. For example, a read of 3 bytes at
                    // 0x1001 asks for 4 bytes at 0x1000 with skip 1, and EvaluateResponse returns
                    // the 3 bytes starting at 0x1001.
                    bResponseDataExpectedLength = (byte)(wLength);
                    wResponseFrameExpectedLength = (ushort)(BslFrame.LengthMetaData + bResponseDataExpectedLength + BslFrame.LengthChecksum);
                }
                else
                    if (enCommand == BslCommand.CmdReceiveBslVersion)
                    {
                        bResponseDataExpectedLength = (byte)(BslFrame.LengthBslVersion);
                        wResponseFrameExpectedLength = (ushort)(BslFrame.LengthMetaData + bResponseDataExpectedLength + BslFrame.LengthChecksum);
                    }
                    else
                    {
                        // All other commands expect a single ACK/NAK byte.
                        // bResponseDataExpectedLength stays 0 and the response frame stays empty,
                        // so EvaluateResponse does nothing.
                        wResponseFrameExpectedLength = (ushort)(BslFrame.LengthAckNackByte);
                    }


                // Every request is preceded by an acknowledged one-byte synchronization exchange.
                // If that fails, the request is never sent.
                Synchronize();

                // Send request frame and verify proper response frame
                this.SendDataAndWaitForResponse(abRequestFrame, wRequestFrameLength, ref abResponseFrame, wResponseFrameExpectedLength);
                
                // Evaluate received response frame
                this.EvaluateResponse(abResponseFrame, ref abReceiveData, bResponseDataExpectedLength, bResponseDataSkip);
            }
            catch(Exception e)
            {
                // Every failure, including a NAK, reaches the caller wrapped once more here. The
                // original cause is found by following InnerException.
                string strMessage = "Transmitting BSL frame failed.";
                throw new BslProgException(strMessage, e);
            }
        }


        /// <summary>
        /// Sends the header byte alone and expects exactly one ACK byte back. A NAK, any other byte
        /// or a timeout throws.
        /// </summary>
        private void Synchronize()
        {
            try
            {
                // Initialize synchronization request frame
                byte[] abSynchronizationFrame = new byte[] { (byte)BslFrame.Header.Data };

                // Send request frame and verify proper response frame
                this.SendDataAndWaitForResponse(abSynchronizationFrame, (ushort)abSynchronizationFrame.Length, (ushort)(BslFrame.LengthAckNackByte));
            }
            catch(Exception e)
            {
                string strMessage = "BSL synchronization failed.";
                throw new BslProgException(strMessage, e);
            }
        }


        /// <summary>
        /// Variant for exchanges that only expect an ACK. The response array is discarded.
        /// </summary>
        private void SendDataAndWaitForResponse(byte[] abRequestFrame, ushort wRequestLength, ushort wResponseLength)
        {
            byte[] abResponseFrame = new byte[0];
            this.SendDataAndWaitForResponse(abRequestFrame, wRequestLength, ref abResponseFrame, wResponseLength);
        }


        /// <summary>
        /// The threshold is set before the send, so DataReceived fires only once the whole reply
        /// (one ACK byte or the full frame) is buffered. Discarding both buffers drops stale bytes,
        /// and resetting index 0 to Idle arms the wait loop. The timeout is started before the
        /// send-lock wait, so time spent waiting for the lock counts against the 400 ms.
        /// </summary>
        private void SendDataAndWaitForResponse(byte[] abRequestFrame, ushort wRequestLength, ref byte[] abResponseFrame, ushort wResponseLength)
        {
            try
            {
                try
                {
                    string strMessage;

                    // Clear receive/transmit buffers and set amount of received bytes when sending function returns 
                    Programmer.clSerialPort.ReceivedBytesThreshold = wResponseLength;
                    Programmer.clSerialPort.DiscardInBuffer();
                    Programmer.clSerialPort.DiscardOutBuffer();
                    m_abReceiveDataRaw[0] = (byte)Data.Idle;

                    // Enable low level timeout observation
                    this.TimeoutBslFrameStart();

                    // Wait until requests may be sent
                    while(this.boTelegramLimitationReadyToSend() == false)
                    {
                        // Busy wait, where Sleep(0) only yields the time slice.
                        // TelegramLimitationStart cleared the flag after the previous write, and
                        // the lock timer callback sets it again.
                        Thread.Sleep(0);
                    }

                    // Send BSL frame
                    Programmer.clSerialPort.Write(abRequestFrame, 0, wRequestLength);

                    // Enable to send another BSL frame
                    this.TelegramLimitationStart();

                    // Wait until last receive operation returns or until timeout occurs
                    while(((m_abReceiveDataRaw[0] == (byte)Data.Idle) && (this.boTimeoutBslFrameIsRunning() == true)))
                    {
                        // Delay next evaluation until the lowest possible delay time has expired
                        Thread.Sleep(0);
                    }


                    // Evaluate received ACK/NAK byte or received data packet
                    if (this.boTimeoutBslFrameIsRunning() == true)
                    {
                        // How the wait ended is decided by the running flag, not by the buffer. If
                        // the timer fires after data arrived but before this check, the exchange
                        // counts as a timeout. A reply exactly one byte long is read as a status
                        // byte, and anything longer is taken as a data frame for EvaluateResponse
                        // to check.
                        if (m_abReceiveDataRaw.Length == (BslFrame.LengthAckNackByte))
                        {
                            // Verify received ACK byte
                            switch (m_abReceiveDataRaw[0])
                            {
                                case (byte)BslFrame.ReceiveMessage.Ack:
                                    break;

                                case (byte)BslFrame.ReceiveMessage.Nak:
                                    strMessage = "NACK received.";
                                    // Only a plain NAK gets its own exception type. After
                                    // unwrapping the outer BslProgException layers, callers can
                                    // tell it apart from format NAKs and unknown bytes.
                                    throw new BslProgExceptionNackReceived(strMessage);

                                case (byte)BslFrame.ReceiveMessage.NakFormat:
                                    strMessage = "NACK received. Frame OK, but command is not supported.";
                                    throw new BslProgException(strMessage);

                                default:
                                    strMessage = "No ACK received. Unkonwn received value = 0x" + m_abReceiveDataRaw[0].ToString("X2");
                                    throw new BslProgException(strMessage);
                            }
                        }
                        else // Store received response frame
                        {
                            // Both callers pass an empty array, so a new array of exactly the
                            // received length is made. VerifyProtocolComplianceReceive relies on
                            // that length matching the frame.
                            if (abResponseFrame.Length < m_abReceiveDataRaw.Length)
                            {
                                abResponseFrame = new byte[m_abReceiveDataRaw.Length];
                            }

                            Array.Copy(m_abReceiveDataRaw, abResponseFrame, m_abReceiveDataRaw.Length);
                        }
                    }
                    else // Low level timeout!
                    {
                        // The timer callback cleared the running flag before any reply was swapped
                        // in.
                        strMessage = "No ACK or response frame received. Timeout occured.";
                        throw new BslProgException(strMessage);
                    }
                }
                catch (Exception e1)
                {
                    // Every failure above, the NAK types included, is wrapped here. The finally
                    // block then stops the timeout timer, so it cannot fire during the next
                    // exchange.
                    string strMessage = "Sending data and waiting for response failed.";
                    throw new BslProgException(strMessage, e1);
                }
            }
            finally
            {
                // Disable low level timeout observation
                this.TimeoutBslFrameStop();
            }
        }


        /// <summary>
        /// An empty response means an ACK-only exchange and leaves abReceiveData unchanged.
        /// Otherwise the frame is checked and its data bytes, which follow the metadata, are copied
        /// out, less the first bSkip of them.
        /// </summary>
        private void EvaluateResponse(byte[] abResponseFrame, ref byte[] abReceiveData, byte bLengthResponseData, byte bSkip)
        {
            try
            {
                if (abResponseFrame.Length > 0)
                {
                    VerifyProtocolComplianceReceive(abResponseFrame, bLengthResponseData);


                    // bLengthResponseData counts the skipped byte too, so a new array has room for
                    // it although only bLengthResponseData - bSkip bytes are written. A larger
                    // caller array keeps its extra elements untouched.
                    if (abReceiveData.Length < bLengthResponseData)
                    {
                        abReceiveData = new byte[bLengthResponseData];
                    }

                    Array.Copy(abResponseFrame, (int)BslFrame.LengthMetaData + bSkip, abReceiveData, 0, bLengthResponseData - bSkip);
                }
            }
            catch(Exception e)
            {
                string strMessage = "Evaluating response failed.";
                throw new BslProgException(strMessage, e);
            }

        }


        /// <summary>
        /// Rejects unknown commands and bad sizes. For the two data commands it aligns address and
        /// length to even values, and the ref parameters hand the adjusted address, length and data
        /// back to TransmitBslFrame.
        /// </summary>
        private static void VerifyProtocolComplianceTransmit(BslCommand enCommand, ref ushort wAddress, ref ushort wLength, ref byte[] abTransmitData, byte[] abReceiveData)
        {
            try
            {
                string strMessage;

                switch (enCommand)
                {
                    case BslCommand.CmdTransmitData:
                    case BslCommand.CmdTransmitPassword:
                    case BslCommand.CmdReceiveData:
                    case BslCommand.CmdEraseSegment:
                    case BslCommand.CmdMassErase:
                    case BslCommand.CmdLoadProgramCounter:
                    case BslCommand.CmdEraseCheck:
                    case BslCommand.CmdReceiveBslVersion:
                    case BslCommand.CmdChangeBaudRate:
                    case BslCommand.CmdSetMemoryOffset:
                        break;

                    default:
                        strMessage = "Transmit data is not BSL protocol compliant.\nInvalid BSL command = 0x" + ((int)enCommand).ToString("X2");
                        throw new BslProgException(strMessage);
                }


                // Write and password frames need data at least wLength long. Longer arrays pass,
                // and only wLength bytes are used later.
                if (enCommand == BslCommand.CmdTransmitData || enCommand == BslCommand.CmdTransmitPassword)
                {
                    if (abTransmitData.Length > 0)
                    {
                        if (abTransmitData.Length < wLength)
                        {
                            strMessage = "Transmit data is not BSL protocol compliant.\nTransmit data buffer has less elements than specified in length.";
                            throw new BslProgException(strMessage);
                        }
                    }
                    else
                    {
                        strMessage = "Transmit data is not BSL protocol compliant.\nMissing transmit data buffer for BSL command = 0x" + ((int)enCommand).ToString("X2");
                        throw new BslProgException(strMessage);
                    }
                }


                if (enCommand == BslCommand.CmdTransmitPassword)
                {
                    // A password must be exactly LengthPassword bytes, and its address is not
                    // aligned.
                    if (wLength != (ushort)BslFrame.LengthPassword)
                    {
                        strMessage = "Transmit data is not BSL protocol compliant.\nInvalid password length = " + wLength.ToString("D") + "\nOnly valid password length = " + ((ushort)BslFrame.LengthPassword).ToString("D");
                        throw new BslProgException(strMessage);
                    }
                }


                // An odd start address moves down one byte with an UnusedData byte prepended, and
                // then an odd length gets an UnusedData byte appended. For example, 3 bytes at
                // 0x1001 become 4 bytes at 0x1000, sent as [UnusedData, d0, d1, d2]. 3 bytes at
                // 0x1000 become [d0, d1, d2, UnusedData]. Reads only change address and length.
                if (enCommand == BslCommand.CmdTransmitData || enCommand == BslCommand.CmdReceiveData)
                {
                    // Check if address is not even and adapt address and if necessary length (and data)
                    if ((wAddress % 2) != 0)
                    {
                        wAddress -= 1;
                        wLength += 1;

                        if (enCommand == BslCommand.CmdTransmitData)
                        {
                            byte[] abRearrangedData = new byte[wLength];
                            abRearrangedData[0] = (byte)BslFrame.UnusedData;
                            Array.Copy(abTransmitData, 0, abRearrangedData, 1, wLength - 1);
                            abTransmitData = abRearrangedData;
                        }
                    }

                    // Check if length is not even and adapt length and data
                    if ((wLength % 2) != 0)
                    {
                        wLength += 1;

                        if (enCommand == BslCommand.CmdTransmitData)
                        {
                            byte[] abRearrangedData = new byte[wLength];
                            Array.Copy(abTransmitData, 0, abRearrangedData, 0, wLength - 1);
                            abRearrangedData[abRearrangedData.Length - 1] = (byte)BslFrame.UnusedData;
                            abTransmitData = abRearrangedData;
                        }
                    }

                    // Check if length is more than allowed
                    if (wLength > (ushort)BslFrame.LengthDataMax)
                    {
                        strMessage = "Transmit data is not BSL protocol compliant.\nNumber of allowed pure data bytes exceeded.\nMax. allowed number = " + ((ushort)BslFrame.LengthDataMax).ToString("D") + "\nCurrent number = " + wLength.ToString("D");
                        throw new BslProgException(strMessage);
                    }
                }



                if (enCommand == BslCommand.CmdReceiveData || enCommand == BslCommand.CmdReceiveBslVersion)
                {
                    // Only null is rejected here. An empty array passes and is replaced in
                    // EvaluateResponse.
                    if (abReceiveData == null)
                    {
                        strMessage = "Transmit data is not BSL protocol compliant.\nMissing receive data buffer for BSL command = 0x" + ((int)enCommand).ToString("X2");
                        throw new BslProgException(strMessage);
                    }
                }
            }
            catch(Exception e)
            {
                string strMessage = "Verifying transmit protocol compliance failed.";
                throw new BslProgException(strMessage, e);
            }
        }


        /// <summary>
        /// Checks the reply in this order: minimum size, header, L1 equal to L2, L1 below
        /// LengthRepeatMax and even, L1 equal to the expected data length, total size, checksum.
        /// The first failure throws. Unlike a request, a reply's L1 is compared directly with the
        /// data byte count and has no address/length part.
        /// </summary>
        private static void VerifyProtocolComplianceReceive(byte[] abResponseFrame, byte bLengthDataExpected)
        {
            try
            {
                byte bDataLength = 0;
                ushort wFrameLength = 0;
                ushort wChecksumCalculated = 0;

                // Check minimum length of received bytes
                if (abResponseFrame.Length < BslFrame.MinTelegramLength)
                {
                    string strMessage = "Received data is not BSL protocol compliant.\nMin. frame length underflow.";
                    throw new BslProgException(strMessage);
                }

                // Check received header
                if ((abResponseFrame[(int)BslFrame.EnIndex.Header] & 0xF0) != (byte)BslFrame.Header.Data)
                {
                    string strMessage = "Received data is not BSL protocol compliant.\nInvalid header.";
                    throw new BslProgException(strMessage);
                }

                // Check L encoding
                if (abResponseFrame[(int)BslFrame.EnIndex.Length1] != abResponseFrame[(int)BslFrame.EnIndex.Length2])
                {
                    string strMessage = "Received data is not BSL protocol compliant.\nL1 and L2 are not equal.";
                    throw new BslProgException(strMessage);
                }

                // Check if length is valid
                if (abResponseFrame[(int)BslFrame.EnIndex.Length1] >= (byte)BslFrame.LengthRepeatMax)
                {
                    string strMessage = "Received data is not BSL protocol compliant.\nL1 overflow.";
                    throw new BslProgException(strMessage);
                }

                if ((abResponseFrame[(int)BslFrame.EnIndex.Length1] % 2) != 0)
                {
                    string strMessage = "Received data is not BSL protocol compliant.\nL1 not even.";
                    throw new BslProgException(strMessage);
                }

                // Verify length of received data and expected length
                bDataLength = abResponseFrame[(int)BslFrame.EnIndex.Length1];
                if (bLengthDataExpected != bDataLength)
                {
                    string strMessage = "Received data is not BSL protocol compliant.\nNumber of received data bytes doesn't match to expected data length.";
                    throw new BslProgException(strMessage);
                }

                // Verify length of received bytes and expected frame length
                wFrameLength = (ushort)(BslFrame.LengthMetaData + bDataLength + BslFrame.LengthChecksum);
                if (wFrameLength != abResponseFrame.Length)
                {
                    string strMessage = "Received data is not BSL protocol compliant.\nNumber of received bytes doesn't match to expected frame length.";
                    throw new BslProgException(strMessage);
                }

                // Verify checksum
                wChecksumCalculated = wCalculateChecksum(abResponseFrame, (ushort)(wFrameLength - (ushort)BslFrame.LengthChecksum));
                // The received checksum is the last two bytes, low byte first, the same order used
                // when requests are built.
                if (wChecksumCalculated != (((ushort)((ushort)abResponseFrame[wFrameLength - 1] << 8)) | abResponseFrame[wFrameLength - 2]))
                {
                    string strMessage = "Received data is not BSL protocol compliant.\nChecksum failure.";
                    throw new BslProgException(strMessage);
                }
            }
            catch (Exception e)
            {
                string strMessage = "Verifying receive protocol compliance failed.";
                throw new BslProgException(strMessage, e);
            }
        }


        /// <summary>
        /// XORs the frame as 16-bit little-endian words, where the byte at the even index is the
        /// low byte, then inverts all bits. For example, bytes 0x12 0x34 0x56 0x78 give words
        /// 0x3412 and 0x7856; their XOR is 0x4C44, inverted to 0xB3BB. wLength is walked two bytes
        /// at a time, and both callers pass the frame length minus the checksum.
        /// </summary>
        private static ushort wCalculateChecksum(byte[] abFrame, ushort wLength)
        {
            ushort wChecksum;

            try
            {
                wChecksum = 0;
                for (int iIndex = 0; iIndex < wLength; iIndex += 2)
                {
                    wChecksum ^= (ushort)(abFrame[iIndex] | (abFrame[iIndex + 1] << 8));
                }

                    wChecksum ^= 0xFFFF;
            }
            catch(Exception e)
            {
                string strMessage = "Calculating checksum failed.";
                throw new BslProgException(strMessage, e);
            }

            return wChecksum;
        }

#endregion


#region Low level timeout monitoring

        private Timer m_clTimeoutBslFrame;
        private TimerCallback m_clTimeoutBslFrameCallback;
        /// <summary>
        /// ResponseTimeout is given in milliseconds to Timer.Change. SendingLockTime is passed to
        /// the UserTimer that spaces out writes.
        /// </summary>
        private enum LowLevelTimer : ushort
        {
            ResponseTimeout = 400,
            SendingLockTime = 2,
        }

        /// <summary>
        /// Written by the sending thread and by the timer callback. SendDataAndWaitForResponse
        /// polls it to detect a timeout.
        /// </summary>
        private bool m_boTimeoutBslFrameIsRunning;

        private void TimeoutBslFrameStart()
        {
            try
            {
                m_boTimeoutBslFrameIsRunning = true;
                // One-shot, because the period is Infinite. The callback fires once after 400 ms
                // unless TimeoutBslFrameStop runs first.
                m_clTimeoutBslFrame.Change((ushort)LowLevelTimer.ResponseTimeout, Timeout.Infinite);
            }
            catch(Exception e)
            {
                string strMessage = "Starting BSL frame timeout failed.";
                throw new BslProgException(strMessage, e);
            }
        }


        private void TimeoutBslFrameStop()
        {
            try
            {
                m_clTimeoutBslFrame.Change(Timeout.Infinite, Timeout.Infinite);
                m_boTimeoutBslFrameIsRunning = false;
            }
            catch(Exception e)
            {
                string strMessage = "Stopping BSL frame timeout failed.";
                throw new BslProgException(strMessage, e);
            }
        }


        /// <summary>
        /// Runs on a thread-pool thread. Clearing the running flag is what ends the wait loop as a
        /// timeout.
        /// </summary>
        private void OnTimeoutBslFrameOccured(Object clDummyObject)
        {
            try
            {
                this.TimeoutBslFrameStop();
            }
            catch(Exception e)
            {
                string strMessage = "OnTimeoutBslFrameOccured() failed.";
                this.ExceptionOccured(new BslProgException(strMessage, e));
            }
        }


        private bool boTimeoutBslFrameIsRunning()
        {
            return m_boTimeoutBslFrameIsRunning;
        }

#endregion


#region Telegram limitation monitoring

        private UserTimer m_clTelegramLimitation;
        private TimerCallback m_clTelegramLimitationCallback;

        private bool m_boTelegramLimitationReadyToSend;

        /// <summary>
        /// Marks sending as blocked and arms the one-shot lock timer, whose callback unblocks it.
        /// </summary>
        private void TelegramLimitationStart()
        {
            try
            {
                // Ensure that telegram limitation is stopped (otherwise restarting doesn't work)
                this.TelegramLimitationStop();

                // Enable telegram limitation and start observation
                m_boTelegramLimitationReadyToSend = false;
                m_clTelegramLimitation.boChange((ushort)LowLevelTimer.SendingLockTime, Timeout.Infinite);
            }
            catch(Exception e)
            {
                string strMessage = "Starting telegram limitation failed.";
                throw new BslProgException(strMessage, e);
            }
        }


        private void TelegramLimitationStop()
        {
            try
            {
                // Disable telegram limitation and timer
                m_clTelegramLimitation.boChange(Timeout.Infinite, Timeout.Infinite);
                m_boTelegramLimitationReadyToSend = true;
            }
            catch(Exception e)
            {
                string strMessage = "Stopping telegram limitation failed.";
                throw new BslProgException(strMessage, e);
            }
        }


        /// <summary>
        /// Failures go to OnExceptionOccured, because no caller is waiting on this timer thread.
        /// </summary>
        private void OnTelegramLimitationExpired(Object clDummyObject)
        {
            try
            {
                this.TelegramLimitationStop();
            }
            catch(Exception e)
            {
                string strMessage = "OnTelegramLimitationExpired() failed.";
                this.ExceptionOccured(new BslProgException(strMessage, e));
            }
        }


        private bool boTelegramLimitationReadyToSend()
        {
            try
            {
                return m_boTelegramLimitationReadyToSend;
            }
            catch(Exception e)
            {
                string strMessage = "Evaluating telegram limitation clearance failed.";
                throw new BslProgException(strMessage, e);
            }
        }

#endregion


#region Member Variables

        /// <summary>
        /// Shared between the DataReceived thread, which replaces the whole array, and the sending
        /// thread, which sets and polls element 0. It always has at least one element, since the
        /// constructor creates one and the handler only stores non-empty reads.
        /// </summary>
        private byte[] m_abReceiveDataRaw;

        /// <summary>
        /// Idle (0xFF) at index 0 marks that no reply has arrived yet.
        /// </summary>
        private enum Data : byte
        {
            Idle = 0xFF,
        }

#endregion
    }

}

using System;
using System.Text;
using System.Net.Sockets;
using BrowserInterfacing.Exceptions;

namespace BrowserInterfacing
{
    /// <summary>
    /// Holds one TCP connection to the display application. Commands go out as single text lines,
    /// and responses are read separately, only when strReceiveResponse is called. Every public
    /// method wraps any failure in a BrowserInterfaceException, so the original cause sits several
    /// InnerException levels down.
    /// </summary>
    public class BrowserInterface : IDisposable
    {
        /// <summary>
        /// The first window ID (zero-based).
        /// </summary>
        public const byte cbWindowIdFirst = 0;

        /// <summary>
        /// The last window ID (zero-based).
        /// </summary>
        public const byte cbWindowIdLast = 19;

        /// <summary>
        /// The receive response buffer size.
        /// </summary>
        public const ushort cwReceiveResponseBufferSize = 512;

        /// <summary>
        /// The default host name.
        /// </summary>
        public const string cstrHostNameDefault = "localhost";

        /// <summary>
        /// The default port number.
        /// </summary>
        public const int csdwPortNumberDefault = 100;

        /// <summary>
        /// The receive response buffer.
        /// </summary>
        private byte[] m_abReceiveResponseBuffer;

        /// <summary>
        /// The host name.
        /// </summary>
        private string m_strHostName;

        /// <summary>
        /// The port number.
        /// </summary>
        private int m_sdwPortNumber;

        /// <summary>
        /// The TCP client (used for the connnection).
        /// </summary>
        private TcpClient m_clTcpClient;

        /// <summary>
        /// The TCP network stream (used for the communication).
        /// </summary>
        private NetworkStream m_clTcpNetworkStream;

        /// <summary>
        /// The TCP network stream read timeout as timespan.
        /// </summary>
        public readonly TimeSpan cstTcpNetworkStreamTimeoutRead = new TimeSpan(0, 0, 0, 0, 500);

        /// <summary>
        /// The TCP network stream write timeout as timespan.
        /// </summary>
        public readonly TimeSpan cstTcpNetworkStreamTimeoutWrite = new TimeSpan(0, 0, 0, 0, 500);

        /// <summary>
        /// Instantiates a new browser interface instance with default settings. Use open method to open the
        /// connection afterwards.
        /// </summary>
        public BrowserInterface()
        {
            // Nothing is connected or validated here; a bad host name or port only fails in Open.
            try
            {
                // Set the host name and the port number to the default values.
                m_strHostName = cstrHostNameDefault;
                m_sdwPortNumber = csdwPortNumberDefault;
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Creating browser interface failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Instantiates a new browser interface instance with custom settings. Use open method to open the
        /// connection afterwards.
        /// </summary>
        /// <param name="strHostName">The host name of the server</param>
        /// <param name="sdwPortNumber">The port number of the server port to connect</param>
        public BrowserInterface(string strHostName, int sdwPortNumber)
        {
            // Host name and port are stored as given; a null or unknown host only fails in Open,
            // where Connect reports it.
            try
            {
                // Set the host name and the port number.
                m_strHostName = strHostName;
                m_sdwPortNumber = sdwPortNumber;
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Creating browser interface failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Opens the browser interface. This establishes the actual connection.
        /// </summary>
        public void Open()
        {
            // The stream, its timeouts and the receive buffer are set up only after Connect
            // succeeds. strReceiveResponse relies on the buffer existing whenever the stream is
            // set, so keep the buffer allocation inside this method.
            try
            {
                // Try to create and open the TCP client.
                try
                {
                    m_clTcpClient = new TcpClient();
                    // Only a SocketException gets the native error code in its message. An
                    // ArgumentNullException for a null host name, or an
                    // ArgumentOutOfRangeException for a bad port, falls through to the outer
                    // handler. If Connect fails, m_clTcpClient still refers to the unconnected
                    // client, and Close disposes it.
                    m_clTcpClient.Connect(m_strHostName, m_sdwPortNumber);
                }
                catch (SocketException clException)
                {
                    // Something went wrong.
                    string strErrorMessage = "Connecting to TCP server failed. Native error code: 0x" + clException.NativeErrorCode.ToString("X");

                    // The code is shown in hex, e.g. a native code of 10061 appears as 0x274D.
                    throw new BrowserInterfaceException(strErrorMessage, clException);
                }

                // Get the TCP network stream.
                m_clTcpNetworkStream = m_clTcpClient.GetStream();

                // Both timeouts use TimeSpan.Milliseconds, which is only the millisecond component
                // (0 to 999), not the total length. For the 500 ms spans this is 500, but a span
                // of 1.5 s would also yield 500.
                if (m_clTcpNetworkStream != null)
                {
                    // Check whether the network stream can time out.
                    if (m_clTcpNetworkStream.CanTimeout == true)
                    {
                        // Set the network stream timeouts.
                        m_clTcpNetworkStream.ReadTimeout = this.cstTcpNetworkStreamTimeoutRead.Milliseconds;
                        m_clTcpNetworkStream.WriteTimeout = this.cstTcpNetworkStreamTimeoutWrite.Milliseconds;
                    }
                }
                else
                {
                    // The network stream object could not be created.
                    throw new BrowserInterfaceException("TCP network stream could not be created.");
                }

                // Create the receive response buffer.
                m_abReceiveResponseBuffer = new Byte[cwReceiveResponseBufferSize];
            }
            catch (Exception clException)
            {
                // The connect failure and every later step end up here, so callers see "Opening
                // browser interface failed." with the specific cause as InnerException.
                const string cstrErrorMessage = "Opening browser interface failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Closes the browser interface. This closes the connection.
        /// </summary>
        public void Close()
        {
            // Close and Dispose do the same work; Close only adds one more exception layer on
            // failure.
            try
            {
                // Destroy this instance.
                this.Dispose();
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Closing browser interface failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Destroys the instance. Do not use this method. Call close instead.
        /// </summary>
        public void Dispose()
        {
            // The stream is closed before the client that owns its socket. Both fields are set to
            // null, so repeated calls do nothing after the first, and Open can be called again
            // afterwards. Until then, SendCommand and strReceiveResponse throw "not open".
            try
            {
                // Check whether the network stream object has been created.
                if (m_clTcpNetworkStream != null)
                {
                    // Close the network stream.
                    m_clTcpNetworkStream.Close();

                    // Free the network stream.
                    m_clTcpNetworkStream = null;
                }

                // Check whether the TCP client has been created.
                if (m_clTcpClient != null)
                {
                    // Close the connection.
                    m_clTcpClient.Close();

                    // Free the TCP client.
                    m_clTcpClient = null;
                }
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Disposing browser interface failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Sends the specified command, including command ID and parameters, to the IELite application.
        /// </summary>
        /// <param name="bWindowId">The ID of the window to which a command is sent</param>
        /// <param name="enCommandId">The command ID which describes the specific command</param>
        /// <param name="strParameter">The parameter(s) that might be assigned to the command</param>
        private void SendCommand(byte bWindowId, CommandId enCommandId, string strParameter)
        {
            // Check the received parameters.
            try
            {
                // Check the specified window ID.
                if (bWindowId > cbWindowIdLast)
                {
                    // Window IDs run from 0 to cbWindowIdLast (19). A byte cannot be negative, so
                    // only the upper bound needs checking.
                    throw new BrowserInterfaceException("Invalid window ID: " + bWindowId.ToString("D"));
                }

                // Check the specified command ID.
                if (!Enum.IsDefined(typeof(CommandId), enCommandId))
                {
                    // A cast value with no CommandId member, such as 10, is rejected here. The
                    // message shows it in hex, e.g. 0x0A.
                    throw new BrowserInterfaceException("Invalid command ID: 0x" + enCommandId.ToString("X"));
                }

                // Check the specified parameter.
                if (strParameter == null)
                {
                    // Null is rejected because concatenation would silently send it as an empty
                    // field. An empty string is allowed, and is what the parameterless commands
                    // pass.
                    throw new BrowserInterfaceException("Invalid parameter: null reference.");
                }

                // Build a string that contains the parameter string, command ID and
                // window ID, seperated by semi-colons.
                string strCommand = bWindowId.ToString("D") + ";" + ((byte)enCommandId).ToString("D") + ";" + strParameter + "\r\n";

                // Convert the string to a byte buffer, using UTF8.
                byte[] abSendBuffer = System.Text.Encoding.UTF8.GetBytes(strCommand);

                // Check whether the TCP network stream has been created.
                if (m_clTcpNetworkStream != null)
                {
                    // Check whether it is possible to write to the network stream.
                    if (m_clTcpNetworkStream.CanWrite == true)
                    {
                        // Write the byte array to the network stream. Since this might fail due to a timeout
                        // an exception must be handled, which throws a user exception.
                        try
                        {
                            m_clTcpNetworkStream.Write(abSendBuffer, 0, abSendBuffer.Length);
                        }
                        catch (System.IO.IOException clException)
                        {
                            // A write timeout surfaces as IOException, but any other IOException,
                            // such as a reset connection, gets this same message.
                            const string cstrErrorMessage = "Timeout may be occured while writing.";

                            throw new BrowserInterfaceException(cstrErrorMessage, clException);
                        }
                    }
                    else
                    {
                        // It is not possible to write to the network stream.
                        throw new BrowserInterfaceException("Can not write to TCP network stream.");
                    }
                }
                else
                {
                    // The TCP network stream has not been created.
                    throw new BrowserInterfaceException("TCP connection to browser is not open.");
                }
            }
            catch (Exception clException)
            {
                // Every failure, including the specific ones thrown above, is wrapped once more
                // here. A write timeout during Navigate therefore nests four deep: "Navigating
                // failed.", then "Sending command failed.", then the timeout message, then the
                // IOException.
                const string cstrErrorMessage = "Sending command failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Receives the response from IELite and returns it as string. The response buffer size is defined by
        /// cwReceiveResponseBufferSize which is 512 as default.
        /// </summary>
        /// <returns>The response as string or an empty string if no data is available</returns>
        public string strReceiveResponse()
        {
            // This is a poll, not a wait. If DataAvailable is false it returns an empty string at
            // once, so the response to a command just sent may not have arrived yet. At most
            // cwReceiveResponseBufferSize (512) bytes are read per call, and a longer response
            // needs further calls. A multi-byte UTF-8 character split across two reads decodes to
            // replacement characters. Calling this before Open throws "not open".
            try
            {
                // Declare a variable that holds the actual response.
                string strResponse = String.Empty;

                // Check whether the network stream has been created.
                if (m_clTcpNetworkStream != null)
                {
                    // Check whether the network stream can be read.
                    if (m_clTcpNetworkStream.CanRead == true)
                    {
                        // Read the data that is available on the network stream. Since this might fail due to a
                        // timeout an exception must be handled, which throws a user exception.
                        try
                        {
                            // Check whether data is available.
                            if (m_clTcpNetworkStream.DataAvailable == true)
                            {
                                // Read the available data from the network stream.
                                int sdwReadBytes = m_clTcpNetworkStream.Read(m_abReceiveResponseBuffer, 0, m_abReceiveResponseBuffer.Length);

                                // Create a string from the read byte buffer. Use UTF8 as encoding.
                                strResponse = Encoding.UTF8.GetString(m_abReceiveResponseBuffer, 0, sdwReadBytes);
                            }
                        }
                        catch (System.IO.IOException clException)
                        {
                            // As with writing, a read timeout and any other stream IOException
                            // both get this message.
                            const string cstrErrorMessage = "Timeout may be occured while reading.";

                            throw new BrowserInterfaceException(cstrErrorMessage, clException);
                        }
                    }
                    else
                    {
                        // It is not possible to ready from the network stream.
                        throw new BrowserInterfaceException("Can not read from TCP network stream.");
                    }
                }
                else
                {
                    // The TCP network stream has not been created.
                    throw new BrowserInterfaceException("TCP connection to browser is not open.");
                }

                // An empty string means nothing was waiting, not that an error occurred.
                return strResponse;
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Receiving response failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Shows the window with the specified ID.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        public void WindowShow(byte bWindowId)
        {
            try
            {
                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.Show, String.Empty);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Showing window failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Hides the window with the specified ID.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        public void WindowHide(byte bWindowId)
        {
            try
            {
                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.Hide, String.Empty);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Hiding window failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Moves the window with the specified ID to the specified position.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        /// <param name="dwTop">Top window position (y-coordinate)</param>
        /// <param name="dwLeft">Left window position (x-coordinate)</param>
        /// <param name="dwBottom">Bottom window position (y-coordinate)</param>
        /// <param name="dwRight">Right window position (x-coordinate)</param>
        public void WindowMove(byte bWindowId, uint dwTop, uint dwLeft, uint dwBottom, uint dwRight)
        {
            // Wire order is top;left;bottom;right, so y comes before x. Top 10, left 20, bottom
            // 300, right 400 sends "10;20;300;400". The uint parameters keep every coordinate
            // non-negative.
            try
            {
                // Build the parameters string.
                string strParameter = dwTop.ToString("D") + ";" + dwLeft.ToString("D") + ";" + dwBottom.ToString("D") + ";" + dwRight.ToString("D");

                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.MoveWindow, strParameter);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Moving window failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Navigates the window with the specified ID to the specified URL.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        /// <param name="strUrl">The URL to which to navigate</param>
        public void Navigate(byte bWindowId, string strUrl)
        {
            // Uri is used only for the check; the text sent is strUrl exactly as given, not Uri's
            // normalized form.
            try
            {
                // Try to create a URI to verify the URL.
                try
                {
                    // Uri(string) requires an absolute URI, so a relative path like "page.html" is
                    // rejected. A null strUrl throws ArgumentNullException instead, which skips
                    // the handler below and gets only the generic wrapping.
                    Uri clUri = new Uri(strUrl);
                }
                catch (UriFormatException clException)
                {
                    string strErrorMessage = "Invalid Url: " + strUrl;

                    // The outer handler wraps this again, so callers find it as the InnerException
                    // of "Navigating failed.".
                    throw new BrowserInterfaceUriFormatException(strErrorMessage, clException);
                }

                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.NavigateTo, strUrl);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Navigating failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Navigates back to the page preceding the page currently viewed for the window with the specified ID.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        public void Back(byte bWindowId)
        {
            try
            {
                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.Back, String.Empty);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Going back failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Navigates forward to the page subsequent to the page currently viewed for the window with the specified ID.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        public void Forward(byte bWindowId)
        {
            try
            {
                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.Forward, String.Empty);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Going forward failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Navigates to the defined home page for the window with the specified ID.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        public void Home(byte bWindowId)
        {
            try
            {
                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.GoHome, String.Empty);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Going home failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Refreshes (reloads) the page currently viewed for the window with the specified ID.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        public void Refresh(byte bWindowId)
        {
            try
            {
                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.Refresh, String.Empty);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Refreshing failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Closes the window with the specified ID.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        public void WindowClose(byte bWindowId)
        {
            try
            {
                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.Close, String.Empty);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Closing window failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Executes an application that resides on the local system, using the specified command line.
        /// </summary>
        /// <param name="strCommandLine">The command line to execute</param>
        public void ExecuteProcess(string strCommandLine)
        {
            // The command carries no window of its own; 0 fills the window field and passes the
            // range check. A null command line is rejected in SendCommand, and the text is sent
            // unescaped.
            try
            {
                // Send the command to IELite.
                SendCommand(0, CommandId.ExecuteProcess, strCommandLine);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Excecuting process failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Changes to the next (ascending) window ID (wraps around).
        /// </summary>
        public void WindowNext()
        {
            // Window 0 only fills the field; the command names no window of its own.
            try
            {
                // Send the command to IELite.
                SendCommand(0, CommandId.NextWindow, String.Empty);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Chaning to next window failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Changes to the previous (descending) window ID (wraps around).
        /// </summary>
        public void WindowPrevious()
        {
            // Window 0 only fills the field; the command names no window of its own.
            try
            {
                // Send the command to IELite.
                SendCommand(0, CommandId.PreviousWindow, String.Empty);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Chaning to previous failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Shutdown the application.
        /// </summary>
        public void Shutdown()
        {
            // Window 0 only fills the field. This only sends the request; the connection stays
            // open until Close.
            try
            {
                // Send the command to IELite.
                SendCommand(0, CommandId.Shutdown, String.Empty);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Shutting down failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Creates a window with the specified ID. This uses the default settings.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        public void WindowCreate(byte bWindowId)
        {
            // Sends an empty parameter, unlike the other overloads, which send style;menus;top
            // fields.
            try
            {
                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.Create, String.Empty);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Creating window failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Creates a window with the specified ID. This uses the specified settings.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        /// <param name="enStyle">The window style</param>
        /// <param name="enMenus">The shown menu parts</param>
        /// <param name="boAlwaysOnTop">Whether the window shows always on top (true) or not (false)</param>
        public void WindowCreate(byte bWindowId, Style enStyle, Menus enMenus, bool boAlwaysOnTop)
        {
            // The parameter is style;menus;alwaysOnTop in decimal. Caption | Visible (0x10C00000)
            // with ToolBar | StatusBar (3) and always on top gives "281018368;3;1".
            try
            {
                // Build the parameters string.
                string strParameter = ((uint)enStyle).ToString("D") + ";" + ((byte)enMenus).ToString("D");

                // The flag goes out as 1 or 0, not as "True" or "False".
                if (boAlwaysOnTop == true)
                {
                    strParameter += ";1";
                }
                else
                {
                    strParameter += ";0";
                }

                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.Create, strParameter);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Creating window failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }

        /// <summary>
        /// Creates a window with the specified ID. This uses the specified settings and has a hide button.
        /// </summary>
        /// <param name="bWindowId">ID of the window</param>
        /// <param name="enStyle">The window style</param>
        /// <param name="enMenus">The shown menu parts</param>
        /// <param name="boAlwaysOnTop">Whether the window shows always on top (true) or not (false)</param>
        /// <param name="dwHideButtonTop">The hide button top position (y-coordinate)</param>
        /// <param name="dwHideButtonLeft">The hide button left position (x-coordinate)</param>
        /// <param name="strHideButtonPictureUp">The hide button up (unpushed) picture path</param>
        /// <param name="strHideButtonPictureDown">The hide button down (pushed) picture path</param>
        public void WindowCreate(byte bWindowId, Style enStyle, Menus enMenus, bool boAlwaysOnTop, uint dwHideButtonTop, uint dwHideButtonLeft,
            string strHideButtonPictureUp, string strHideButtonPictureDown)
        {
            try
            {
                // Check whether the specified picture paths are valid.
                if ((strHideButtonPictureUp == null) || (strHideButtonPictureDown == null))
                {
                    // Checked here because concatenating null would quietly send empty path
                    // fields.
                    throw new BrowserInterfaceException("Invalid hide button pictures: null reference.");
                }

                // Build the parameters string.
                string strParameter = ((uint)enStyle).ToString("D") + ";" + ((byte)enMenus).ToString("D");

                if (boAlwaysOnTop == true)
                {
                    strParameter += ";1";
                }
                else
                {
                    strParameter += ";0";
                }

                // These four fields follow the three base fields, e.g.
                // "281018368;7;0;5;10;up.bmp;down.bmp". Paths are not escaped, so a semicolon
                // inside a path adds a field. Menus.HideButton is not added automatically; it is
                // sent only if enMenus already contains it.
                strParameter += ";" + dwHideButtonTop.ToString("D") + ";" + dwHideButtonLeft.ToString("D") + ";" + strHideButtonPictureUp + ";" + strHideButtonPictureDown;

                // Send the command to IELite.
                SendCommand(bWindowId, CommandId.Create, strParameter);
            }
            catch (Exception clException)
            {
                const string cstrErrorMessage = "Creating window failed.";

                throw new BrowserInterfaceException(cstrErrorMessage, clException);
            }
        }
    }
}

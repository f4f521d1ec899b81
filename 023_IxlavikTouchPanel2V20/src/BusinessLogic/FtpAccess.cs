/*
 * Exchanges configuration archives with a touch panel device over FTP through the Windows WinINet
 * API, and watches the device's progress through marker files. A session handle is opened on
 * demand and a connection handle on top of it. Each public file operation connects lazily and
 * drops the connection on most failures, so the next call reconnects. ReadConfiguration and
 * WriteConfiguration place trigger files on the device, then poll through WaitForPanelProcessing
 * for a "NN%.prg" progress file or an error.log. WinINet error codes are turned into exceptions
 * with localized or server-supplied text by EvaluateError.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Resources;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Klasse für Verbindung auf Geräte über FTP
	/// </summary>
	public class FtpAccess : IDisposable
	{
		#region Constants

		/// <summary>
		/// Connect timeout in milliseconds, set on the session before each InternetConnect.
		/// </summary>
		private const int    sdwConnectTimeout              = 30* 1000; // 30 seconds
		/// <summary>
		/// Longest time WaitForPanelProcessing waits for the first readable progress file before it
		/// fails in the ProcessInit phase.
		/// </summary>
		private const int    sdwProcessInitTimeout          = 30* 1000; // 30 seconds
		/// <summary>
		/// Longest time WaitForPanelProcessing allows between two changes of the progress value
		/// before it fails in the ProcessProgress phase.
		/// </summary>
		private const int    sdwProcessProgressTimeout      = 60* 1000; // 60 seconds

		// INTERNET_OPEN_TYPE_PRECONFIG: Use registry settings.

		private const uint INTERNET_OPEN_TYPE_PRECONFIG              = 0;            
		// INTERNET_OPEN_TYPE_DIRECT: Resolves all host names locally.
		private const uint INTERNET_OPEN_TYPE_DIRECT                 = 1; 
		private const uint INTERNET_OPEN_TYPE_GATEWAY                = 2; 
		// INTERNET_OPEN_TYPE_PROXY: Passes requests to the proxy unless a proxy bypass list is supplied and the name being resolved bypasses the proxy.
		private const uint INTERNET_OPEN_TYPE_PROXY                  = 3;

		private const uint INVALID_PORT_NUMBER                       =  0;//  Uses the protocol's default reporting port.
		private const uint DEFAULT_FTP_PORT                          = 21; //   Default FTP port.
		private const uint DEFAULT_GOPHER_PORT                       = 70; // Default Gopher port.
		private const uint DEFAULT_HTTP_PORT                         = 80; // Default HTTP port.
		private const uint DEFAULT_HTTPS_PORT                        = 443; //    Default HTTPS port.
		private const uint DEFAULT_SOCKS_PORT                        = 1080; // Default SOCKS port.

		// InternetConnect Service Types
		private const uint SERVICE_FTP                               = 1;
		private const uint SERVICE_GOPHER                            = 2;
		private const uint SERVICE_HTTP                              = 3;

		// InternetGetConnectedState Return Values
		private const uint CONNECTION_MODEM                          = 1;
		private const uint CONNECTION_LAN                            = 2;
		private const uint CONNECTION_PROXY                          = 4;
		private const uint CONNECTION_MODEM_BUSY                     = 8;
	
		// FTP Transfer Types
		private const uint FTP_TRANSFER_TYPE_ASCII                   = 0x00000001;
		private const uint FTP_TRANSFER_TYPE_BINARY                  = 0x00000002;

		// Options for InternetSetOption
		private const uint INTERNET_OPTION_CONNECT_TIMEOUT           = 2;
		private const uint INTERNET_OPTION_CONTROL_SEND_TIMEOUT      = 5;
		private const uint INTERNET_OPTION_RECEIVE_TIMEOUT           = 6;
		private const uint INTERNET_OPTION_DATA_SEND_TIMEOUT         = 7;
		private const uint INTERNET_OPTION_DATA_RECEIVE_TIMEOUT      = 8;
		private const uint INTERNET_OPTION_PROXY_USERNAME            = 43;
		private const uint INTERNET_OPTION_PROXY_PASSWORD            = 44;

		//General constants for Open and OpenUrl

		private const uint INTERNET_FLAG_PASSIVE                     = 0x08000000; // Used for FTP connections.
		//    * Causes the proxy data to be reloaded from the proxy.
		private const uint INTERNET_FLAG_RELOAD                      = 0x80000000;
		// Does not add the returned entity to the Internet cache. If you set this flag and a cached copy exists it will still be returned. 
		private const uint INTERNET_FLAG_DONT_CACHE                  = 0x04000000;
		private const uint INTERNET_FLAG_KEEP_CONNECTION             = 0x00400000;
		private const uint INTERNET_FLAG_RAW_DATA                    = 0x40000000;

		// Attributes for FindFirstFile

		private const uint FILE_ATTRIBUTE_DIRECTORY                  = 0x00000010;  
		private const uint FILE_ATTRIBUTE_NORMAL                     = 0x00000080;  

		// generic access rights

		private const uint GENERIC_READ                              = 0x80000000; // Read access
		private const uint GENERIC_WRITE                             = 0x40000000; // Write access

		// FormatMessage constants

		private const uint FORMAT_MESSAGE_ALLOCATE_BUFFER            = 0x00000100;
		private const uint FORMAT_MESSAGE_IGNORE_INSERTS             = 0x00000200;
		private const uint FORMAT_MESSAGE_FROM_HMODULE               = 0x00000800;
		private const uint FORMAT_MESSAGE_FROM_SYSTEM                = 0x00001000;

		#endregion

		#region Member variables

		/// <summary>
		/// Target device address and credentials used by Connect; m_clProxy is null when the
		/// session should connect directly.
		/// </summary>
		FtpServer m_clServer;
		FtpServer m_clProxy;

		#endregion

		#region wininet.h P/Invoke

		// Routines for the Internet

		/// <summary>
		/// Indicates if there is a functional internet connection
		/// </summary>
		[DllImport("wininet.dll", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool InternetGetConnectedState(
			ref uint                ulFlags, 
			uint                    ulReserved);
		[DllImport("wininet.dll", EntryPoint="InternetGetLastResponseInfo", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool InternetGetLastResponseInfo(
			ref uint                ulError, 
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)] String strBuffer, 
			ref uint                ulBufferLength);
		[DllImport("wininet.dll", EntryPoint="InternetOpen", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern IntPtr InternetOpen(
			String                  strAppName, 
			uint                    ulAccessType,
			String                  strProxy,
			String                  strProxyBypass,
			uint                    ulFlags);
		[DllImport("wininet.dll", EntryPoint="InternetOpenUrl", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern IntPtr InternetOpenUrl(
			IntPtr                   ulSession, 
			String                  strUrl, 
			String                  strHeaders,
			int                     dwHeadersLength,
			uint                    ulFlags,
			IntPtr                  ulContext);
		[DllImport("wininet.dll", EntryPoint="InternetReadFile", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool InternetReadFile(
			IntPtr                  ulSession, 
			IntPtr                  buffer, 
			uint                    numBytesToRead, 
			out uint                lpNumberOfBytesRead);
		[DllImport("wininet.dll", EntryPoint="InternetWriteFile", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool InternetWriteFile (
			IntPtr                  ulSession, 
			IntPtr                  buffer, 
			uint                    numBytesToWrite, 
			out uint                lpNumberOfBytesWritten);
		[DllImport("wininet.dll", EntryPoint="InternetConnect", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern IntPtr InternetConnect(
			IntPtr                  ulSession, 
			String                  strServer,
			ushort                   ulPort,
			String                  strUser, 
			String                  strPassword, 
			uint                    ulService, 
			uint                    ulFlags, 
			IntPtr                  ulContext);

		#region FTP functions

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		private struct WIN32_FIND_FILETIME {
			public uint                 dwLowDateTime;
			public uint                 dwHighDateTime;
		};

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		private struct WIN32_FIND_DATA {
			public uint                 dwFileAttributes;
			public WIN32_FIND_FILETIME  ftCreationTime;
			public WIN32_FIND_FILETIME  ftLastAccessTime;
			public WIN32_FIND_FILETIME  ftLastWriteTime;
			public uint                 nFileSizeHigh;
			public uint                 nFileSizeLow;
			public uint                 dwReserved0;
			public uint                 dwReserved1;
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=260)]
			public String               cFileName;
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=14)]
			public String               cAlternateFileName;
		};

		[DllImport("wininet.dll", EntryPoint="FtpSetCurrentDirectory", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool FtpSetCurrentDirectory (
			IntPtr                  ulSession,
			String                  strPath);
		[DllImport("wininet.dll", EntryPoint="FtpFindFirstFile", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern IntPtr FtpFindFirstFile (
			IntPtr                  ulSession,
			String                  strPath,
			ref WIN32_FIND_DATA     dirData,
			uint                    ulFlags,
			IntPtr                  ulContext);
		[DllImport("wininet.dll", EntryPoint="InternetFindNextFile", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool InternetFindNextFile(
			IntPtr                  hFind,
			ref WIN32_FIND_DATA     dirData);
		[DllImport("wininet.dll", EntryPoint="FtpGetFile", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool FtpGetFile (
			IntPtr                  ulSession,
			String                  strRemoteFile,
			String                  strLocalFile,
			bool                    bolFailIfExist,
			uint                    ulFlagsAndAttributes,
			uint                    ulFlags,
			IntPtr                  ulContext);
		[DllImport("wininet.dll", EntryPoint="FtpPutFile", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool FtpPutFile (
			IntPtr                  ulSession,
			String                  strLocalFile,
			String                  strRemoteFile,
			uint                    ulFlags,
			IntPtr                  ulContext);
		[DllImport("wininet.dll", EntryPoint="FtpOpenFile", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern IntPtr FtpOpenFile (
			IntPtr                  ulSession,
			String                  strRemoteFile,
			uint                    ulAccess,
			uint                    ulFlags,
			IntPtr                  ulContext);
		[DllImport("wininet.dll", EntryPoint="FtpDeleteFile", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool FtpDeleteFile (
			IntPtr                  ulSession,
			String                  strFileName);

		#endregion

		[DllImport("wininet.dll", EntryPoint="InternetCloseHandle", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool InternetCloseHandle (
			IntPtr                  ulSession);

		// Routines for the specific Internet object
		[DllImport("wininet.dll", EntryPoint="InternetSetOption", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool InternetSetOption (
			IntPtr                  hInternet, 
			uint                    dwOption, 
			String                  lpBuffer,
			int                     dwBufferLength);
		[DllImport("wininet.dll", EntryPoint="InternetSetOption", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern bool InternetSetOption (
			IntPtr                  hInternet, 
			uint                    dwOption, 
			ref int                 lpBuffer,
			int                     dwBufferLength);

		private enum InternetStatus
		{
			ResolvingName                  = 10,
			NameResolved                   = 11,
			ConnectingToServer             = 20,
			ConnectedToServer              = 21,
			SendingRequest                 = 30,
			RequestSent                    = 31,
			ReceivingResponse              = 40,
			ResponseReceived               = 41,
			CtlResponseReceived            = 42,
			Prefetch                       = 43,
			ClosingConnection              = 50,
			ConnectionClosed               = 51,
			HandleCreated                  = 60,
			HandleClosing                  = 70,
			DetectingProxy                 = 80,
			RequestComplete                = 100,
			Redirect                       = 110,
			IntermediateResponse           = 120,
			UserInputRequired              = 140,
			StateChange                    = 200,
			CookieSent                     = 320,
			CookieReceived                 = 321,
			PrivacyImpacted                = 324,
			P3PHeader                      = 325,
			P3PPolicyref                   = 326,
			CookieHistory                  = 327
		}

		private delegate void 
			INTERNET_STATUS_CALLBACK(IntPtr hInternet, 
			IntPtr dwContext, 
			InternetStatus dwInternetStatus, 
			IntPtr lpvStatusInformation, 
			int nStatusInformationLength);

		[DllImport("wininet.dll", EntryPoint="InternetSetStatusCallback", ExactSpelling=false, SetLastError=true,CharSet=CharSet.Auto)]
		private static extern INTERNET_STATUS_CALLBACK 
			InternetSetStatusCallback(IntPtr hInternet,
			INTERNET_STATUS_CALLBACK lpfnInternetCallback);

		[DllImport("Kernel32.dll",EntryPoint="FormatMessage", SetLastError=true,CharSet=CharSet.Auto)]
		private static extern uint FormatMessage(
			uint dwFlags,
			IntPtr lpSource,
			uint dwMessageId, 
			uint dwLanguageId, 
			ref IntPtr lpBuffer,
			uint nSize,
			IntPtr pArguments);

		[DllImport("kernel32.dll", SetLastError=true)]
		private static extern IntPtr LocalFree(IntPtr hMem);

		[DllImport("kernel32.dll",CharSet=CharSet.Auto)]
		private static extern IntPtr GetModuleHandle(String lpModuleName);
		

		#endregion

		#region Member variables

		/// <summary>
		/// WinINet session handle; zero means no session is open. OpenSession creates it and
		/// CloseSession clears it.
		/// </summary>
		IntPtr m_hSession = IntPtr.Zero;
		/// <summary>
		/// FTP connection handle made from m_hSession; zero means not connected, and each file
		/// operation then calls Connect first.
		/// </summary>
		IntPtr m_hConnection = IntPtr.Zero;
		IProgressNotify m_clProgressCurrentOperation = null;

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Only stores the settings; no network activity happens until the first operation or an
		/// explicit OpenSession or Connect call.
		/// </summary>
		public FtpAccess(FtpServer clServer, FtpServer clProxy)
		{
			m_clServer = clServer;
			m_clProxy = clProxy;
		}

		#region IDisposable Members

		/// <summary>
		/// Releases the connection and then the session through CloseSession, so a later call on
		/// this object would open both again.
		/// </summary>
		public void Dispose()
		{
			CloseSession();
		}

		#endregion

		/// <summary>
		/// Polls the device root until the progress file reports 100, or until an error.log
		/// appears. The progress file is named like "37%.prg", and each new value goes to
		/// clProgress. Between polls the UI is pumped and a user cancel is checked. Timeouts and
		/// error.log contents surface as exceptions.
		/// </summary>
		public void WaitForPanelProcessing(IProgressNotify clProgress)
		{
			// Last progress value reported to clProgress; -1 until the first progress file has
			// been parsed. The loop ends only once this reaches 100.
			int           sdwProgressValue = -1;
			// Time of the last progress change, or the start time; both timeouts are measured from
			// here.
			DateTime      time             = DateTime.Now;

			// Set only when error.log has been read; it is thrown after the loop ends.
			string        strErrorLog = null;

			// Each pass runs two checks: parse the progress file, then look for error.log.
			do 
			{
				#region 1. "???%.prg" check

				// Stays -1 when no progress file exists, or when listing or parsing fails; the
				// empty catch below swallows such errors. A failed GetFiles has already
				// disconnected, so the next pass reconnects.
				int                 sdwProcessValue = -1;
				try 
				{
					FtpFileInfo[]       arrProcesses;

					// Only the first match is used. With "42%.prg" the text before '%' is "42",
					// which gives 42.
					arrProcesses = GetFiles("/*%.prg");

					if (arrProcesses.Length >= 1)
					{
						string strProcessValue = arrProcesses[0].Name.Substring(0, arrProcesses[0].Name.IndexOf('%'));
						sdwProcessValue = Convert.ToInt32(strProcessValue);
					}
				}
				catch (Exception)
				{
				}

				// No new value counts as no progress. The timeout depends on whether any value was
				// seen yet. With none seen, the limit is 30 s from the start. After, for example,
				// 42, it is 60 s from when 42 first appeared, even if the file later goes missing.
				if (sdwProcessValue == -1 || sdwProcessValue == sdwProgressValue)
				{
					if ((DateTime.Now - time).TotalMilliseconds > (sdwProgressValue == -1 ? sdwProcessInitTimeout : sdwProcessProgressTimeout))
					{ 
						throw new FtpTimeoutException(sdwProgressValue == -1 ? FtpTimeoutException.ProcessingPhase.ProcessInit : FtpTimeoutException.ProcessingPhase.ProcessProgress);
					}
				}
				else
				{
					// A changed value resets the timer and is reported as a fraction of 100.
					sdwProgressValue = sdwProcessValue;
					clProgress.SetProgress(sdwProgressValue, 100);
					time = DateTime.Now;
				}

				#endregion

				#region 2. "error.log" check

				try 
				{
					FtpFileInfo[] arrErrorLog;
					Stream        s;

					// Looked up by exact name; an empty result means the device has reported no
					// error so far.
					arrErrorLog = GetFiles("/error.log");

					if (arrErrorLog.Length >= 1)
					{
						// Opened for reading and disposed by the using block. Closing the stream
						// releases the WinINet file handle before the next poll uses the
						// connection.
						s = this.OpenRemoteFile("/error.log", false);
						using (s)
						using (StreamReader rd = new StreamReader(s,Encoding.UTF8))
						{
							strErrorLog = rd.ReadToEnd();
						}
						// Leaves the loop at once, even when the progress is below 100, so the
						// error is thrown right after.
						break;
					}
				}
				catch (Exception)
				{
				}

				#endregion

				// Pumps pending UI messages before and after the sleep, so the progress display
				// stays live and a cancel is noticed within about half a second.
				Application.DoEvents();
				if (clProgress.HasUserCancelled)
				{
					throw new OperationAbortedException();
				}

				Thread.Sleep(500);

				Application.DoEvents();
				if (clProgress.HasUserCancelled)
				{
					throw new OperationAbortedException();
				}

			}
			while (sdwProgressValue != 100);

			// The text read from the device becomes the exception message; errors while reading it
			// were swallowed, leaving this null.
			if (strErrorLog != null)
			{
				throw new Exception(strErrorLog);
			}
		}

		/// <summary>
		/// Asks the device to export its configuration, waits for it, and then downloads Config.zip
		/// into strDirectory and extracts it there. The device is driven only by files: Upload.txt
		/// starts the export, the progress and error files report state, and Update.txt marks the
		/// archive as ready.
		/// </summary>
		public void ReadConfiguration(string strDirectory, IProgressNotify clProgress)
		{
			ResourceManager clResources = Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager;

			// Markers left by an earlier run are removed first. Otherwise an old "100%.prg" or
			// error.log would end the wait at once. DeleteFile treats missing files as success.
			DeleteFile("/100%.prg");
			DeleteFile("/error.log");
			DeleteFile("/Upload/Update.txt");
			DeleteFile("/Upload/Config.zip");

			// Writing a zero-length Upload.txt is the request that starts the export on the
			// device.
			this.CreateEmptyFile("/Upload/Upload.txt");

			clProgress.SetText(clResources.GetString("Progress_FtpProcessingOnDevice"));
			try
			{
				try
				{
					// The generic timeout is rethrown with a message specific to reading the
					// configuration, chosen by the phase in which it occurred.
					this.WaitForPanelProcessing(clProgress);
				}
				catch(FtpTimeoutException ex)
				{
					throw new FtpTimeoutException(clResources.GetString(ex.Phase == FtpTimeoutException.ProcessingPhase.ProcessInit ? "Message_Timeout_ReadConfiguration_ProcessInit" : "Message_Timeout_ReadConfiguration_ProcessProgress"), ex);
				}

				// Waits until Update.txt appears after processing ends; this wait has no timeout
				// and ends only on success or user cancel.
				while (GetFiles("/Upload/Update.txt").Length == 0)
				{
					Thread.Sleep(500);

					Application.DoEvents();
					if (clProgress.HasUserCancelled)
					{
						throw new OperationAbortedException();
					}
				}

				clProgress.SetText(clResources.GetString("Progress_FtpTransfer"));
				// Overwrites any Config.zip already in strDirectory, because failIfExists is
				// false.
				this.DownloadFile("/Upload/Config.zip", Path.Combine(strDirectory, "Config.zip"), false, clProgress);
			}
			catch (Exception)
			{
				// On any failure, the request and result files are removed on the device so the
				// next attempt starts clean. Cleanup errors are ignored so the original exception
				// is rethrown unchanged.
				try { DeleteFile("/Upload/Upload.txt"); DeleteFile("/Upload/Update.txt"); DeleteFile("/Upload/Config.zip"); } catch {}
				throw;
			}

			// do unzipping
			string strFileName = Path.Combine(strDirectory, "Config.zip");
			// Runs only after a successful download, outside the try, so an unzip failure leaves
			// the device files in place.
			Ixlavik.TouchPanel2V20.BusinessLogic.Device.UnzipToDirectory(strFileName, strDirectory);

			clProgress.SetText(clResources.GetString("Progress_Finished"));
		}
		
		/// <summary>
		/// Zips strDirectory, uploads the archive to /Download/Config.zip, and creates Update.txt
		/// to make the device apply it. It then waits for processing like ReadConfiguration. The
		/// finally block removes the remote and local temporary files whether or not the update
		/// succeeded.
		/// </summary>
		public void WriteConfiguration(string strDirectory, IProgressNotify clProgress)
		{
			ResourceManager clResources = Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager;

			// The listing is checked first, so a DeleteFile error is only possible when the file
			// really exists.
			if (GetFiles("/Download/Config.zip").Length != 0)
				DeleteFile("/Download/Config.zip");

			// A new folder under the temp path, named by a GUID in "N" format (32 hex digits
			// without dashes), so runs in parallel or left over do not collide.
			string strTempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string strFileName = Path.Combine(strTempPath, "Config.zip");
			try
			{
				clProgress.SetText(clResources.GetString("Progress_FtpTransfer"));

				// create temporary zip file
				Directory.CreateDirectory(strTempPath);
				// The archive is built in the temp folder and never inside strDirectory, so it is
				// not zipped into itself.
				Device.ZipDirectory(strDirectory, strFileName);

				// upload to device
				this.DeleteFile("/100%.prg");
				this.DeleteFile("/error.log");
				// Stale progress and error markers are cleared before the upload. Update.txt is
				// created only after the archive is fully on the device, so the device never
				// starts on a partial file.
				this.UploadFile(strFileName, "/Download/Config.zip", clProgress);

				// start update on device
				this.CreateEmptyFile("/Download/Update.txt");

				clProgress.SetText(clResources.GetString("Progress_FtpProcessingOnDevice"));

				try
				{
					// As in ReadConfiguration, the timeout is rethrown with a write-specific
					// message for its phase.
					this.WaitForPanelProcessing(clProgress);
				}
				catch(FtpTimeoutException ex)
				{
					throw new FtpTimeoutException(clResources.GetString(ex.Phase == FtpTimeoutException.ProcessingPhase.ProcessInit ? "Message_Timeout_WriteConfiguration_ProcessInit" : "Message_Timeout_WriteConfiguration_ProcessProgress"), ex);
				}

				clProgress.SetProgress(100, 100);
				clProgress.SetText(clResources.GetString("Progress_Finished"));
			}
			finally
			{
				// Cleanup runs after both success and failure. Any error here is swallowed so that
				// it cannot replace an exception from the try block.
				try
				{
					DeleteFile("/Download/Update.txt");
					DeleteFile("/Download/Config.zip");

					// The file is deleted before the folder because Directory.Delete without the
					// recursive flag fails on a non-empty folder.
					if (File.Exists(strFileName))
						File.Delete(strFileName);
					if (Directory.Exists(strTempPath))
						Directory.Delete(strTempPath);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Opening a remote file for writing and closing it at once leaves an empty file; the
		/// device reacts to the file being present.
		/// </summary>
		private void CreateEmptyFile(string strRemoteFile)
		{
			Stream s;
			s = this.OpenRemoteFile(strRemoteFile, true);
			s.Close();
		}

		#endregion

		#region Public interface

		#region Open/Close Session

		public void OpenSession()
		{
			try
			{
				if (m_hSession == IntPtr.Zero)
				{
					if (m_clProxy != null)
					{
						string strProxy = String.Format("ftp://{0}:{1}", m_clProxy.Host, m_clProxy.Port);
						m_hSession = InternetOpen("TouchPanel2", INTERNET_OPEN_TYPE_PROXY, strProxy, "<local>", 0);
					}
					else
					{
						m_hSession = InternetOpen("TouchPanel2", INTERNET_OPEN_TYPE_DIRECT, null, null, 0);
					}
					// The error is read right after the failed call, before anything else can
					// overwrite the thread's last Win32 error.
					if (m_hSession == IntPtr.Zero)
					{
						throw EvaluateError(Marshal.GetLastWin32Error());
					}

					// The status callback is registered only when a non-zero context is used,
					// since WinINet sends status notifications only for calls that carry a context
					// value.
					if (MyContext != IntPtr.Zero)
					{
						InternetSetStatusCallback(m_hSession, new INTERNET_STATUS_CALLBACK(this.InternetStatusCallback));
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(String.Format("W#InternetOpen failed: {0}", ex.Message));
				throw;
			}
		}

		/// <summary>
		/// The connection is closed before the session because it was created from it. Both handles
		/// are zeroed, so a second call does nothing.
		/// </summary>
		public void CloseSession()
		{
			Disconnect();

			if (m_hSession != IntPtr.Zero)
			{
				// The callback is detached before the handle is closed, so no notification reaches
				// this object during or after the close.
				InternetSetStatusCallback(m_hSession, null);
				InternetCloseHandle(m_hSession);
				m_hSession = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Context value passed to every WinINet call that accepts one, and the switch that decides
		/// whether OpenSession registers the status callback.
		/// </summary>
		private IntPtr MyContext
		{
			get
			{
				return IntPtr.Zero;
			}
		}

		private void InternetStatusCallback(IntPtr hInternet, IntPtr dwContext, InternetStatus dwInternetStatus, IntPtr lpvStatusInformation, int nStatusInformationLength)
		{
			Trace.WriteLine(String.Format("2#InternetStatusCallback {0}", dwInternetStatus));
		}

		#endregion

		#region Connect/Disconnect

		/// <summary>
		/// Ensures a session and an FTP connection exist, creating each only when its handle is
		/// zero. A connection that already exists is reused without checking that it is still
		/// alive; failing operations clear it through Disconnect.
		/// </summary>
		public void Connect()
		{
			try
			{
				if (m_hSession == IntPtr.Zero)
				{
					OpenSession();
				}
				
				if (m_hConnection == IntPtr.Zero)
				{
					// A local copy is needed because the option is passed by reference. The length
					// 4 is the size of the int in bytes.
					int sdwConnectTimeoutLocal = sdwConnectTimeout;
					InternetSetOption(m_hSession, INTERNET_OPTION_CONNECT_TIMEOUT, ref sdwConnectTimeoutLocal, 4);

					// Passive mode is used only when the server settings ask for it.
					m_hConnection = InternetConnect(m_hSession, m_clServer.Host, (ushort)m_clServer.Port, m_clServer.User, m_clServer.Password, SERVICE_FTP, (m_clServer.Passive?INTERNET_FLAG_PASSIVE:0), MyContext);
					if (m_hConnection == IntPtr.Zero)
					{
						int sdwLastError = Marshal.GetLastWin32Error();
						// This error code is reported as a connect timeout with its own localized
						// message; all other codes go through EvaluateError.
						if (sdwLastError == 12002)
						{
							throw new FtpTimeoutException(Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_Timeout_Connect"), FtpTimeoutException.ProcessingPhase.Connect);
						}
						throw EvaluateError(sdwLastError);
					}

					// Proxy credentials are set on the new connection only when they are
					// non-empty.
					if (m_clProxy != null)
					{
						if (m_clProxy.User != null && m_clProxy.User != "")
							InternetSetOption(m_hConnection, INTERNET_OPTION_PROXY_USERNAME, m_clProxy.User, m_clProxy.User.Length);
						if (m_clProxy.Password != null && m_clProxy.Password != "")
							InternetSetOption(m_hConnection, INTERNET_OPTION_PROXY_PASSWORD, m_clProxy.Password, m_clProxy.Password.Length);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(String.Format("W#InternetOpen failed: {0}", ex.Message));
				throw;
			}
		}

		/// <summary>
		/// After this, the next file operation reconnects through Connect.
		/// </summary>
		public void Disconnect()
		{
			if (m_hConnection != IntPtr.Zero)
			{
				InternetCloseHandle(m_hConnection);
				m_hConnection = IntPtr.Zero;
			}
		}

		#endregion

		#region File Transfer

		public FtpFileInfo[] GetFiles(string strSearch)
		{
			ArrayList alFiles = new ArrayList();
			try
			{
				if (m_hConnection == IntPtr.Zero) 
				{
					Connect();
				}

				WIN32_FIND_DATA data = new WIN32_FIND_DATA();
				data.cAlternateFileName = "";
				data.cFileName = "";
				// Reload and don't-cache make each call query the server, which the polling loops
				// depend on to see files appear and disappear.
				IntPtr hDir = FtpFindFirstFile(m_hConnection, strSearch, ref data, INTERNET_FLAG_RELOAD | INTERNET_FLAG_DONT_CACHE, MyContext);
				if (hDir == IntPtr.Zero)
				{
					int sdwErrorCode = Marshal.GetLastWin32Error();
					// No match is a normal result; the connection is kept and no exception is
					// thrown.
					if (sdwErrorCode == 18) // ERROR_NO_MORE_FILES
					{
						return new FtpFileInfo[] {};
					}
					Disconnect();
					throw EvaluateError(sdwErrorCode);
				}
				
				do
				{
					if ((data.dwFileAttributes & FILE_ATTRIBUTE_DIRECTORY) == 0)
					{
						// FILETIME is split into two 32-bit halves that are joined into one 64-bit
						// value. For example, high 1 and low 0 gives 2^32 ticks of 100 ns,
						// converted to local time.
						DateTime dtmLastWriteTime = DateTime.FromFileTime(((long)data.ftLastWriteTime.dwHighDateTime << 32) | data.ftLastWriteTime.dwLowDateTime);

						// The raw attribute bits are cast to FileAttributes unchanged.
						FtpFileInfo fileinfo = new FtpFileInfo(data.cFileName, (FileAttributes)data.dwFileAttributes, dtmLastWriteTime, data.nFileSizeHigh | data.nFileSizeLow);
						alFiles.Add(fileinfo);
					}
				}
				while (InternetFindNextFile(hDir, ref data));

				InternetCloseHandle(hDir);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(String.Format("W#FtpFindFirstFile failed: {0}", ex.Message));
				throw;
			}

			// Returns a typed array built from the ArrayList; it is empty when every match was a
			// directory.
			return (FtpFileInfo[])alFiles.ToArray(typeof(FtpFileInfo));
		}

		/// <summary>
		/// Same as the four-argument overload, but without progress reporting.
		/// </summary>
		public void DownloadFile(string strRemotePath, string strLocalPath, bool boFailIfExists)
		{
			DownloadFile(strRemotePath, strLocalPath, boFailIfExists, null);
		}

		/// <summary>
		/// Downloads one remote file to a local path in a single WinINet call. clProgress is not
		/// used by this overload's body.
		/// </summary>
		public void DownloadFile(string strRemotePath, string strLocalPath, bool boFailIfExists, IProgressNotify clProgress)
		{
			try
			{
				if (m_hConnection == IntPtr.Zero) 
				{
					Connect();
				}

				// Reload and don't-cache make sure the device's current file is fetched and not a
				// cached copy.
				if (!FtpGetFile(m_hConnection, strRemotePath, strLocalPath, boFailIfExists, FILE_ATTRIBUTE_NORMAL, INTERNET_FLAG_RELOAD | INTERNET_FLAG_DONT_CACHE, MyContext))
				{
					// The error code is saved before Disconnect, because closing the handle could
					// change the last Win32 error.
					int sdwLastError = Marshal.GetLastWin32Error();
					Disconnect();
					if (sdwLastError == 12002)
					{
						throw new FtpTimeoutException(Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_Timeout_Transfer"), FtpTimeoutException.ProcessingPhase.Connect);
					}
					throw EvaluateError(sdwLastError);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(String.Format("W#FtpGetFile failed: {0}", ex.Message));
				throw;
			}
		}

		/// <summary>
		/// Opens a remote file as a forward-only Stream for reading or writing. The returned stream
		/// owns the WinINet file handle and must be closed or disposed to release it.
		/// </summary>
		public Stream OpenRemoteFile(string strRemoteFile, bool boWrite)
		{
			try
			{
				if (m_hConnection == IntPtr.Zero) 
				{
					Connect();
				}

				// Only one direction is possible per handle: GENERIC_WRITE when boWrite is set,
				// otherwise GENERIC_READ.
				IntPtr hFile = FtpOpenFile(m_hConnection, strRemoteFile, (boWrite?GENERIC_WRITE:GENERIC_READ), INTERNET_FLAG_RELOAD, MyContext);
				if (hFile == IntPtr.Zero)
				{
					int sdwLastError = Marshal.GetLastWin32Error();
					Disconnect();
					if (sdwLastError == 12002)
					{
						throw new FtpTimeoutException(Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_Timeout_Transfer"), FtpTimeoutException.ProcessingPhase.Connect);
					}
					throw EvaluateError(sdwLastError);
				}

				// The stream's CanRead and CanWrite follow boWrite.
				return new FtpFileStream(hFile, boWrite);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(String.Format("W#FtpOpenFile failed: {0}", ex.Message));
				throw;
			}

		}

		/// <summary>
		/// Wraps a WinINet FTP file handle as a non-seekable Stream; Read and Write copy through
		/// unmanaged buffers.
		/// </summary>
		private class FtpFileStream : Stream
		{
			private bool m_boWrite;
			private IntPtr m_hFile;

			public FtpFileStream(IntPtr hFile, bool boWrite)
			{
				m_hFile = hFile;
				m_boWrite = boWrite;
			}

			#region Stream Overrides

			/// <summary>
			/// Stream.Dispose calls Close, so a using block releases the handle. The zero check
			/// makes repeated closes do nothing, including after a failed Read or Write.
			/// </summary>
			public override void Close()
			{
				if (m_hFile != IntPtr.Zero)
				{
					InternetCloseHandle(m_hFile);
					m_hFile = IntPtr.Zero;
				}
			}

			/// <summary>
			/// Reads at most count bytes and returns how many arrived; 0 marks the end of the
			/// remote file, which ends StreamReader.ReadToEnd.
			/// </summary>
			public override int Read(byte[] buffer, int offset, int count)
			{
				// A temporary native buffer of count bytes receives the data and is freed in the
				// finally block, even when the read throws.
				IntPtr hBuffer = Marshal.AllocHGlobal(count);
				uint sdwBytesRead = 0;
				try
				{
					if (!InternetReadFile(m_hFile, (IntPtr)hBuffer, (uint)count, out sdwBytesRead))
					{
						int sdwError = Marshal.GetLastWin32Error();
						this.Close();
						if (sdwError == 12002)
						{
							throw new FtpTimeoutException(Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_Timeout_Transfer"), FtpTimeoutException.ProcessingPhase.Connect);
						}
						throw EvaluateError(sdwError);
					}

					// Only the bytes actually read are copied, placed into buffer starting at
					// offset.
					Marshal.Copy(hBuffer, buffer, offset, (int)sdwBytesRead);
				}
				finally
				{
					Marshal.FreeHGlobal(hBuffer);
				}
				// Returns the WinINet byte count; a value below count is allowed by the Stream
				// contract.
				return (int)sdwBytesRead;
			}

			/// <summary>
			/// Sends count bytes from buffer starting at offset through a temporary native copy; on
			/// failure the handle is closed before the exception is thrown.
			/// </summary>
			public override void Write(byte[] buffer, int offset, int count)
			{
				IntPtr hBuffer = Marshal.AllocHGlobal(count);
				try
				{
					// Data is staged in native memory because InternetWriteFile takes a raw
					// pointer.
					Marshal.Copy(buffer, offset, hBuffer, count);
					uint sdwWritten = 0;
					if (!(InternetWriteFile(m_hFile, (IntPtr)hBuffer, (uint)count, out sdwWritten)))
					{
						int sdwError = Marshal.GetLastWin32Error();
						this.Close();
						if (sdwError == 12002)
						{
							throw new FtpTimeoutException(Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_Timeout_Transfer"), FtpTimeoutException.ProcessingPhase.Connect);
						}
						throw EvaluateError(sdwError);
					}
				}
				finally
				{
					Marshal.FreeHGlobal(hBuffer);
				}
			}

			public override void Flush()
			{
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotImplementedException();
			}

			public override void SetLength(long value)
			{
				throw new NotImplementedException();
			}

			public override bool CanRead
			{
				get { return !m_boWrite; }
			}

			public override bool CanWrite
			{
				get { return m_boWrite; }
			}

			public override bool CanSeek
			{
				get { return false; }
			}

			public override long Length
			{
				get { throw new NotImplementedException(); }
			}

			public override long Position
			{
				get { throw new NotImplementedException(); }
				set { throw new NotImplementedException(); }
			}
			#endregion
		}

		/// <summary>
		/// Same as the three-argument overload, but without a progress target.
		/// </summary>
		public void UploadFile(string strLocalFile, string strRemoteFile)
		{
			UploadFile(strLocalFile, strRemoteFile, null);
		}

		/// <summary>
		/// Uploads a local file to the given remote path in one WinINet call, connecting first when
		/// needed. On failure it disconnects and throws a timeout or an EvaluateError exception.
		/// </summary>
		public void UploadFile(string strLocalFile, string strRemoteFile, IProgressNotify clProgress)
		{
			try
			{
				if (m_hConnection == IntPtr.Zero) 
				{
					Connect();
				}

				// The progress target is held in a field only for the length of the blocking
				// FtpPutFile call, and cleared right after it.
				m_clProgressCurrentOperation = clProgress;
				bool boResult = FtpPutFile(m_hConnection, strLocalFile, strRemoteFile, 0, MyContext);
				// The error is read right after the call and before the field reset, so the saved
				// code belongs to FtpPutFile.
				int sdwLastError = Marshal.GetLastWin32Error();
				m_clProgressCurrentOperation = null;

				if (!boResult)
				{
					Disconnect();
					if (sdwLastError == 12002)
					{
						throw new FtpTimeoutException(Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_Timeout_Transfer"), FtpTimeoutException.ProcessingPhase.Connect);
					}
					throw EvaluateError(sdwLastError);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(String.Format("W#FtpPutFile failed: {0}", ex.Message));
				throw;
			}
		}

		/// <summary>
		/// Deletes a remote file and treats a missing file as success. Callers use this to clear
		/// markers that may not exist.
		/// </summary>
		public void DeleteFile(string strRemoteFile)
		{
			try
			{
				if (m_hConnection == IntPtr.Zero) 
				{
					Connect();
				}

				if (!FtpDeleteFile(m_hConnection, strRemoteFile))
				{
					int sdwLastError = Marshal.GetLastWin32Error();
					// A missing file is reported either as error 2 or, in EvaluateError's
					// server-response path, as text starting with "550 ". Both are ignored, and
					// the connection is kept in both cases.
					if (sdwLastError != 2) // 2 := file not found
					{
						Exception ex2 = EvaluateError(sdwLastError);
						// ignore error if answer is "550 ..."
						if (!ex2.Message.StartsWith("550 "))
						{
							Disconnect();
							throw ex2;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(String.Format("W#FtpDeleteFile failed: {0}", ex.Message));
				throw;
			}
		}

		#endregion

		// helper
		private static Exception EvaluateError(int errorCode)
		{
			// Stays null when no specific text is found, so the generic system message is tried
			// afterwards.
			string message = null;

			// For this code the FTP server's own reply is fetched. The reply can then be matched
			// by its status text, as DeleteFile does with "550 ".
			if (errorCode == 12003)
			{
				#region Get FTP response message

				// Get ErrorCode and Text from FTP response
				try
				{
					// The first call passes a zero length so that WinINet reports the needed size
					// in ulTextLength.
					uint ulError = 0;
					string strText = "";
					uint ulTextLength = 0;
					// First call just to get actual length of string.
					InternetGetLastResponseInfo(ref ulError, strText, ref ulTextLength);
					if (ulTextLength > 0)
					{
						// Add length so API does not write past the end of buffer.
						strText = strText.PadRight((int)ulTextLength);
						// The second call fills the buffer, which was padded to the size reported
						// by the first call.
						InternetGetLastResponseInfo(ref ulError, strText, ref ulTextLength);
						if (ulTextLength > 0)
						{
							// A reply containing "530 " is shown as the localized invalid user or
							// password message; any other reply is passed on as it is.
							if (strText.IndexOf("530 ") >= 0)
								message = Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_FtpInvalidUserPassword");
							else
								message = strText;
						}
					}
				}
				catch (Exception)
				{
				}
				#endregion
			}
			else if (errorCode == 12007)
			{
				// These codes map to fixed localized messages: name not resolved, cannot connect,
				// invalid user or password, and connection lost.
				message = Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_FtpNameNotResolved");
			}
			else if (errorCode == 12029)
			{
				message = Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_FtpCannotConnect");
			}
			else if (errorCode == 12013 || errorCode == 12014)
			{
				message = Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_FtpInvalidUserPassword");
			}
			else if (errorCode == 12031)
			{
				message = Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_FtpConnectionLost");
			}

			// Any other code, or a server reply that could not be read, falls back to the message
			// text that wininet.dll holds for the code.
			if (message == null)
			{
				#region Generic error handling

				// Get the message text from the wininet.dll module
				IntPtr systemBuffer = IntPtr.Zero;
				// With ALLOCATE_BUFFER, FormatMessage allocates the text buffer itself and returns
				// its address in systemBuffer. A zero return means no text exists for this code.
				if (FormatMessage(FORMAT_MESSAGE_ALLOCATE_BUFFER | FORMAT_MESSAGE_IGNORE_INSERTS | FORMAT_MESSAGE_FROM_HMODULE, 
					GetModuleHandle("wininet.dll"), 
					(uint) errorCode, 
					0, 
					ref systemBuffer, 
					0, 
					IntPtr.Zero) != 0)
				{
					try
					{
						message = Marshal.PtrToStringAuto(systemBuffer);
					}
					finally
					{
						// The buffer allocated by FormatMessage is freed with LocalFree, even when
						// the string conversion fails.
						LocalFree(systemBuffer);
					}
				}
				#endregion
			}

			// The exception is returned rather than thrown, so each caller decides whether to
			// throw it; DeleteFile inspects its message first.
			if (message != null)
				return new Win32Exception(errorCode, message);
			else
				return new Win32Exception(errorCode);
		}

		#endregion
	}
}

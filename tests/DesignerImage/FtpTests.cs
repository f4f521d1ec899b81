/*
 * Starts a pyftpdlib server on a free loopback port serving a temporary folder, and a timer that
 * acts as the panel on that folder, then drives the designer's FTP write and read menu commands
 * against them. PlayPanel keeps what the designer writes in m_abReceived and offers it back when a
 * read is requested, marking each finished step with a 100%.prg file. The first test needs the
 * write to finish before the read, with that file removed in between. Dispose stops the timer and
 * the server and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Tests.Designer;
using Xunit;
using Timer = System.Threading.Timer;

namespace Tests.DesignerImage
{
	/// <summary>
	/// Write to and read from the panel over FTP against Debian's pyftpdlib on 127.0.0.1 (a free
	/// port, a temporary folder). The test plays the panel's part in that folder: it takes an
	/// uploaded configuration on Download/Update.txt and offers one on Upload/Upload.txt.
	/// </summary>
	public class FtpTests : IDisposable
	{
		readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "DesignerFtp" + Guid.NewGuid().ToString("N"));
		readonly int m_sdwPort;
		readonly Process m_clServer;
		readonly Timer m_clPanel;
		byte[] m_abReceived;

		/// <summary>
		/// Port 0 lets the system pick a free port, which is read back and released before it is
		/// returned; the second test uses a fresh one as an address where no server listens.
		/// </summary>
		static int FreePort()
		{
			TcpListener clListener = new TcpListener(IPAddress.Loopback, 0);
			clListener.Start();
			int sdwPort = ((IPEndPoint)clListener.LocalEndpoint).Port;
			clListener.Stop();
			return sdwPort;
		}

		public FtpTests()
		{
			Directory.CreateDirectory(Path.Combine(m_strRoot, "Download"));
			Directory.CreateDirectory(Path.Combine(m_strRoot, "Upload"));
			m_sdwPort = FreePort();
			m_clServer = Process.Start(new ProcessStartInfo("/usr/bin/python3",
				string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -w -d {1} -u panel -P secret", m_sdwPort, m_strRoot))
				{ UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
			m_clServer.ErrorDataReceived += delegate { };
			// Standard error is read asynchronously and each line is dropped by the empty handler.
			m_clServer.BeginErrorReadLine();
			// Tries to connect up to 100 times, 100 ms apart, and leaves the loop at the first
			// connection that succeeds.
			for (int i = 0; i < 100; i++)
			{
				try { using (new TcpClient("127.0.0.1", m_sdwPort)) break; }
				catch (SocketException) { Thread.Sleep(100); }
			}
			// The callback runs on a thread-pool thread every 200 ms, the first time 200 ms after
			// construction.
			m_clPanel = new Timer(delegate { PlayPanel(); }, null, 200, 200);
		}

		/// <summary>What the panel does with the trigger files: a finished process leaves "100%.prg".</summary>
		void PlayPanel()
		{
			string strUpdate = Path.Combine(m_strRoot, "Download", "Update.txt");
			string strUpload = Path.Combine(m_strRoot, "Upload", "Upload.txt");
			string strDone = Path.Combine(m_strRoot, "100%.prg");
			// A configuration is taken only while no done file exists, so one Update.txt is
			// handled once until 100%.prg is removed.
			if (File.Exists(strUpdate) && !File.Exists(strDone))
			{
				m_abReceived = File.ReadAllBytes(Path.Combine(m_strRoot, "Download", "Config.zip"));
				File.WriteAllText(strDone, "");
			}
			// A read is served only after something was received and after the write's done file
			// is gone; Upload.txt is deleted first so the request is handled once, then the
			// received bytes, the done file and Upload/Update.txt are written in that order.
			if (File.Exists(strUpload) && m_abReceived != null && !File.Exists(strDone))
			{
				File.Delete(strUpload);
				File.WriteAllBytes(Path.Combine(m_strRoot, "Upload", "Config.zip"), m_abReceived);
				File.WriteAllText(strDone, "");
				File.WriteAllText(Path.Combine(m_strRoot, "Upload", "Update.txt"), "");
			}
		}

		public void Dispose()
		{
			m_clPanel.Dispose();
			if (!m_clServer.HasExited)
				m_clServer.Kill();
			m_clServer.WaitForExit();
			m_clServer.Dispose();
			Directory.Delete(m_strRoot, true);
		}

		/// <summary>The general settings point the designer at the server.</summary>
		static void SetServer(DesignerSession s, int sdwPort)
		{
			GeneralSettings clSettings = s.Device.Root.GeneralSettings;
			TextResourceManager clTexts = s.Device.TextResourceManager;
			clSettings.EnableFTPTransfer = true;
			clSettings.FTPHost = clTexts.FindOrAddTextResource("127.0.0.1");
			clSettings.FTPPort = clTexts.FindOrAddTextResource(sdwPort.ToString());
			clSettings.FTPUser = clTexts.FindOrAddTextResource("panel");
			// The port, user and password are stored as text resources, like the host; the user
			// and password match those the server was started with.
			clSettings.FTPPassword = clTexts.FindOrAddTextResource("secret");
		}

		[Fact]
		public void ImageWrittenToThePanelIsReadBack()
		{
			using (DesignerSession s = new DesignerSession())
			{
				ImageTests.Design(s);
				SetServer(s, m_sdwPort);
				Assert.Empty(ImageTests.ClickWithFolder(s, "m_clDeviceWriteFtpMenuItem", null).Messages);
				Assert.NotNull(m_abReceived);
				// The write leaves no Config.zip in Download, and PlayPanel never deletes it.
				Assert.False(File.Exists(Path.Combine(m_strRoot, "Download", "Config.zip")));
			}
			// Removing the done file between the sessions lets PlayPanel answer the read request.
			File.Delete(Path.Combine(m_strRoot, "100%.prg"));
			using (DesignerSession s = new DesignerSession())
			{
				SetServer(s, m_sdwPort);
				Assert.Equal(new[] { "Import root." }, ImageTests.ClickWithFolder(s, "m_clDeviceReadFtpMenuItem", null).Messages);
				FunctionPage clPage = DesignerSession.All(s.Device.Root).OfType<FunctionPage>().Single();
				Assert.Equal("Living room", s.Device.TextResourceManager.GetText(clPage.Caption));
			}
		}

		[Fact]
		public void UnreachableServerOrWrongPasswordIsReported()
		{
			using (DesignerSession s = new DesignerSession())
			{
				ImageTests.Design(s);
				// A fresh free port has no server behind it, so the write cannot connect.
				SetServer(s, FreePort());
				Assert.Equal(new[] { "Ftp cannot connect." }, ImageTests.ClickWithFolder(s, "m_clDeviceWriteFtpMenuItem", null).Messages);

				SetServer(s, m_sdwPort);
				s.Device.Root.GeneralSettings.FTPPassword = s.Device.TextResourceManager.FindOrAddTextResource("wrong");
				Assert.Equal(new[] { "Ftp invalid user password." }, ImageTests.ClickWithFolder(s, "m_clDeviceWriteFtpMenuItem", null).Messages);
				// Neither failed write delivered a configuration, so PlayPanel never set the
				// received bytes.
				Assert.Null(m_abReceived);
			}
		}
	}
}

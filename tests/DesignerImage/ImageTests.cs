/*
 * Tests the Device menu commands that write, read, unload and check the image in a folder, each
 * run in a designer session on a temporary folder of its own. Design builds a small design, a page
 * and a button with captions, and ClickWithFolder runs a menu command while a Dialogs timer
 * answers every dialog and collects the message box texts that the tests compare with expected
 * lists. Written images are checked either by reading them with the panel-side Config reader or by
 * importing them into a second session.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Tests.Designer;
using Xunit;
using Configuration;
using FileHandling.Logging;
using DataPointTypeValueView = Ixlavik.TouchPanel2V20.BusinessLogic.DataPointTypeValueView;
using TimeChannelFunc = Ixlavik.TouchPanel2V20.BusinessLogic.TimeChannelFunc;
using Timer = Ixlavik.TouchPanel2V20.BusinessLogic.Timer;
using ValueSet = Ixlavik.TouchPanel2V20.BusinessLogic.ValueSet;

namespace Tests.DesignerImage
{
	/// <summary>The designer's image on a memory medium: write, read back by the panel's configuration, read and import.</summary>
	public class ImageTests : IDisposable
	{
		readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "DesignerImage" + Guid.NewGuid().ToString("N"));

		public ImageTests()
		{
			Directory.CreateDirectory(m_strDirectory);
		}

		public void Dispose()
		{
			// Checked first so that Dispose does not throw when the folder is no longer there.
			if (Directory.Exists(m_strDirectory))
				Directory.Delete(m_strDirectory, true);
		}

		/// <summary>A function page "Living room" with a button "Light".</summary>
		internal static FunctionPage Design(DesignerSession s)
		{
			// The page goes under the root and the button under the page; captions are found or
			// added as text resources of the device, so an equal string reuses one resource.
			FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);
			FunctionButton clButton = s.Add<FunctionButton>(clPage);
			clPage.Caption = s.Device.TextResourceManager.FindOrAddTextResource("Living room");
			clButton.Caption = s.Device.TextResourceManager.FindOrAddTextResource("Light");
			return clPage;
		}

		/// <summary>Clicks a Device menu item that asks for a folder; picks the folder and answers Yes/OK to all else.</summary>
		internal static Dialogs ClickWithFolder(DesignerSession s, string strMenuItem, string strFolder)
		{
			// The folder dialog opens on the folder last used.
			if (strFolder != null)
				GlobalUserSettings.Set("DeviceImageFolder", strFolder);
			Dialogs clDialogs = new Dialogs(s.Window, (f, t) =>
			{
				// The & mnemonic markers are stripped so that Yes also matches &Yes; Yes is
				// preferred over Abort, and OK is the fallback for every other dialog.
				string[] astrButtons = Dialogs.All(f).OfType<System.Windows.Forms.Button>().Select(b => b.Text.Replace("&", "")).ToArray();
				return astrButtons.Contains("Yes") ? "Yes" : astrButtons.Contains("Abort") ? "Abort" : "OK";
			});
			// The session leaves the message boxes to these answers.
			s.MessageBoxAnswer = DialogResult.None;
			s.Click(strMenuItem);
			// The timer is stopped before the answer goes back to OK, so no later dialog is
			// answered by this Dialogs.
			clDialogs.Dispose();
			s.MessageBoxAnswer = DialogResult.OK;
			return clDialogs;
		}

		[Fact]
		public void WrittenImageIsReadByTheConfiguration()
		{
			using (DesignerSession s = new DesignerSession())
			{
				Design(s);
				Assert.Empty(ClickWithFolder(s, "m_clDeviceWriteMenuItem", m_strDirectory).Messages);

				// The reader gets the image folder and a Base folder inside it, and the function
				// page is picked out of all pages by its ParamDesc.
				Config clConfig = new Config(m_strDirectory, Path.Combine(m_strDirectory, "Base"), LogLevel.Verbose);
				clConfig.Read();
				global::Configuration.Page clRead = clConfig.clPages.Single(p => p.enParamDesc == global::Configuration.ParamDesc.PageFunction);
				Assert.Equal("Living room", clRead.strCaption);
				Assert.Equal("Light", Assert.IsType<TButton>(Assert.Single(clRead.clInteractionUnits)).strCaption);
				// Besides the pages, the write must also leave these table and system files in the
				// folder.
				Assert.True(File.Exists(Path.Combine(m_strDirectory, "tables_e.hex")));
				Assert.True(File.Exists(Path.Combine(m_strDirectory, "system", "General", "ColorBackground.txt")));
			}
		}

		[Fact]
		public void ImageReadFromFolderIsImported()
		{
			using (DesignerSession s = new DesignerSession())
			{
				Design(s);
				// CreateImage writes the image without the menu, so only the read goes through
				// dialogs.
				s.Device.CreateImage(m_strDirectory, false, true);
			}
			using (DesignerSession s = new DesignerSession())
			{
				Dialogs clDialogs = ClickWithFolder(s, "m_clDeviceReadMenuItem", m_strDirectory);
				FunctionPage clPage = DesignerSession.All(s.Device.Root).OfType<FunctionPage>().Single();
				Assert.Equal("Living room", s.Device.TextResourceManager.GetText(clPage.Caption));
				Assert.Single(clPage.Children.Cast<Element>().OfType<FunctionButton>());
			}
		}

		[Fact]
		public void ValuesAtTheEdgesOfTheirDatapointTypesAreImported()
		{
			using (DesignerSession s = new DesignerSession())
			{
				// a value set of DPT 12.001 up to its maximum, 4294967295 (a float of 4294967296 in the image),
				// and a switch time of -1 on a DPT 9 timer channel (a negative mantissa in the image)
				s.Add<ValueSet>(Design(s)).DatapointType = DataPointTypeValueView.DPT_12_001;
				TimerChannel clChannel = s.Add<TimerChannel>(s.Add<Timer>(s.Device.Root));
				clChannel.Function = TimeChannelFunc.Value;
				clChannel.ValueType = DataPointTypeValueView.DPT_9_xxx;
				s.Add<TimerSwitchTime>(clChannel).ValueFloat = -1.0f;
				s.Device.CreateImage(m_strDirectory, false, true);
			}
			using (DesignerSession s = new DesignerSession())
			{
				Assert.Equal(new[] { "Import root." }, ClickWithFolder(s, "m_clDeviceReadMenuItem", m_strDirectory).Messages);
				Assert.Empty(s.Errors);
				// Both values are compared exactly, with no tolerance.
				Assert.Equal(4294967295.0, DesignerSession.All(s.Device.Root).OfType<ValueSet>().Single().UpperLimit);
				Assert.Equal(-1.0f, DesignerSession.All(s.Device.Root).OfType<TimerSwitchTime>().Single().ValueFloat);
			}
		}

		[Fact]
		public void FolderWithoutImageOrOfAnotherApplicationIsRefused()
		{
			using (DesignerSession s = new DesignerSession())
			{
				Design(s);
				s.Device.CreateImage(m_strDirectory, false, true);
			}
			using (DesignerSession s = new DesignerSession())
			{
				// A subfolder of the image is offered instead of the image folder itself, and the
				// read reports that no device data was found.
				Dialogs clDialogs = ClickWithFolder(s, "m_clDeviceReadMenuItem", Path.Combine(m_strDirectory, "txt"));
				Assert.Contains("No device data found.", clDialogs.Messages);

				// Raising the application program number by one makes the image from the first
				// session belong to another application, so the import fails after Import root and
				// the design keeps no page.
				s.Device.ApplicationProgramNumber = (ushort)(s.Device.ApplicationProgramNumber + 1);
				clDialogs = ClickWithFolder(s, "m_clDeviceReadMenuItem", m_strDirectory);
				Assert.Equal(new[] { "Import root.", "Load image exception generic." }, clDialogs.Messages);
				Assert.Empty(DesignerSession.All(s.Device.Root).OfType<FunctionPage>());
			}
		}
	
		/// <summary>
		/// Reads an image folder with the panel-side Config reader and keeps only its function
		/// pages.
		/// </summary>
		static global::Configuration.Page[] FunctionPages(string strDirectory)
		{
			Config clConfig = new Config(strDirectory, Path.Combine(strDirectory, "Base"), LogLevel.Verbose);
			clConfig.Read();
			return clConfig.clPages.Where(p => p.enParamDesc == global::Configuration.ParamDesc.PageFunction).ToArray();
		}

		[Fact]
		public void UnloadWritesAnImageWithoutTheDesign()
		{
			using (DesignerSession s = new DesignerSession())
			{
				Design(s);
				File.WriteAllText(Path.Combine(m_strDirectory, "old.txt"), "");
				// The unload asks once about deleting the target folder, named in the message;
				// answering Yes removes the old file, and the image written holds no function
				// pages while the session's design still has its page.
				Assert.Equal(new[] { "Delete target directory. " + m_strDirectory }, ClickWithFolder(s, "m_clDeviceUnloadMenuItem", m_strDirectory).Messages);
				Assert.False(File.Exists(Path.Combine(m_strDirectory, "old.txt")));
				Assert.Empty(FunctionPages(m_strDirectory));
				Assert.Single(DesignerSession.All(s.Device.Root).OfType<FunctionPage>());
			}
		}

		[Fact]
		public void FirmwareUpdateGoesIntoTheNextWriteOnly()
		{
			using (DesignerSession s = new DesignerSession())
			{
				Design(s);
				s.Click("m_clDeviceFirmwareUpdateMenuItem");
				Assert.True(s.Device.IncludeFirmwareUpdate);
				// The firmware flag puts the msp folder with the firmware file into one write and
				// is cleared by that write.
				Assert.Equal(new[] { "Include firmware update." }, ClickWithFolder(s, "m_clDeviceWriteMenuItem", m_strDirectory).Messages);
				Assert.True(File.Exists(Path.Combine(m_strDirectory, "msp", "TOUCH2.HEX")));
				Assert.False(s.Device.IncludeFirmwareUpdate);

				// A second write, without the flag, removes the msp folder written before and
				// still writes the page.
				ClickWithFolder(s, "m_clDeviceWriteMenuItem", m_strDirectory);
				Assert.False(Directory.Exists(Path.Combine(m_strDirectory, "msp")));
				Assert.Single(FunctionPages(m_strDirectory));
			}
		}

		[Fact]
		public void SystemStatusIsReadFromAFolder()
		{
			using (DesignerSession s = new DesignerSession())
			{
				// With no info.xml in the folder, the read reports that no status was found.
				Assert.Equal(new[] { "No device system status found." }, ClickWithFolder(s, "m_clDeviceReadSystemStatusMenuItem", m_strDirectory).Messages);
				// The file gives free space and cluster size for hard disk and flash card; one
				// value from each is checked below.
				File.WriteAllText(Path.Combine(m_strDirectory, "info.xml"), "<info><hw><diskspace>" +
					"<harddisk><freeforets>123456</freeforets><clustersize>1024</clustersize></harddisk>" +
					"<flashcard><freeforets>654321</freeforets><clustersize>4096</clustersize></flashcard></diskspace></hw></info>");
				Assert.Empty(ClickWithFolder(s, "m_clDeviceReadSystemStatusMenuItem", m_strDirectory).Messages);
				Assert.Equal(123456u, s.Device.SystemStatus.FreeHardDisk);
				Assert.Equal(4096u, s.Device.SystemStatus.ClusterSizeFlashCard);
			}
		}
}
}

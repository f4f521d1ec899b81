/*
 * Exports a function page from one designer session to a file through the File menu and imports it
 * into a fresh session, checking its caption and button and that no message box or error came up.
 * A second test links the button to a group address, gives that address another length in the
 * importing session, and checks that the import error dialog lists the mismatch while the page
 * still arrives unlinked. Each test instance works in its own temporary folder, made in the
 * constructor and deleted with its contents in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Tests.Designer;
using Xunit;

namespace Tests.DesignerImage
{
	/// <summary>An element subtree exported to a file is imported into another device.</summary>
	public class ExportImportTests : IDisposable
	{
		/// <summary>
		/// The GUID in the name gives each test instance its own folder, so tests never share
		/// exported files.
		/// </summary>
		readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "DesignerExport" + Guid.NewGuid().ToString("N"));

		public ExportImportTests()
		{
			Directory.CreateDirectory(m_strDirectory);
			// The file dialogs open here (no pictures: Mono's file dialog can hang on thumbnails).
			GlobalUserSettings.Set("ExportImportFolder", m_strDirectory);
		}

		public void Dispose()
		{
			Directory.Delete(m_strDirectory, true);
		}

		/// <summary>Clicks a File menu item with an element selected; gives the file dialog the file and answers OK to the rest.</summary>
		static Dialogs Click(DesignerSession s, string strMenuItem, Element clSelect, string strFile)
		{
			Dialogs clDialogs = new Dialogs(s.Window, (f, t) =>
			{
				string[] astrButtons = Dialogs.All(f).OfType<System.Windows.Forms.Button>().Select(b => b.Text).ToArray();
				// A file dialog is told apart from other dialogs by its Save or Open button; the
				// file name is typed in before that button is clicked. Any other dialog gets Yes
				// when it offers it, else OK.
				if (astrButtons.Contains("Save") || astrButtons.Contains("Open"))
				{
					Dialogs.SetFileName(f, strFile);
					return astrButtons.Contains("Save") ? "Save" : "Open";
				}
				return astrButtons.Contains("Yes") ? "Yes" : "OK";
			}, true);
			s.MessageBoxAnswer = DialogResult.None;
			s.Click(strMenuItem, clSelect);
			// The timer is stopped before the session's answer goes back to OK, so no dialog that
			// opens later is answered by this Dialogs.
			clDialogs.Dispose();
			s.MessageBoxAnswer = DialogResult.OK;
			// The returned Dialogs is already stopped; callers use only the message texts it
			// collected.
			return clDialogs;
		}

		[Fact]
		public void ExportedPageIsImported()
		{
			string strFile = Path.Combine(m_strDirectory, "page.tpf");
			using (DesignerSession s = new DesignerSession())
			{
				FunctionPage clPage = ImageTests.Design(s);
				Assert.Empty(Click(s, "m_clFileExportMenuItem", clPage, strFile).Messages);
				Assert.True(File.Exists(strFile));
			}
			using (DesignerSession s = new DesignerSession())
			{
				Assert.Empty(Click(s, "m_clFileImportMenuItem", s.Device.Root, strFile).Messages);
				FunctionPage clPage = DesignerSession.All(s.Device.Root).OfType<FunctionPage>().Single();
				Assert.Equal("Living room", s.Device.TextResourceManager.GetText(clPage.Caption));
				Assert.Single(clPage.Children.Cast<Element>().OfType<FunctionButton>());
				Assert.Empty(s.Errors);
			}
		}

		[Fact]
		public void ImportedButtonOnAGroupAddressOfAnotherLengthIsListedInTheErrorDialog()
		{
			string strFile = Path.Combine(m_strDirectory, "page.tpf");
			// (1 << 11) | 1 gives 2049; the same raw address is looked up in both sessions, so the
			// exported link points at an address the importing device knows too.
			const ushort cwHall = (1 << 11) | 1;
			using (DesignerSession s = new DesignerSession())
			{
				FunctionPage clPage = ImageTests.Design(s);
				// Linking the button's first communication object to the address is what makes the
				// address length matter on import.
				clPage.Children.Cast<Element>().OfType<FunctionButton>().Single().CommunicationObjects[0].AddGroupAddress(s.Device.FindExternalGroupAddress(cwHall));
				Assert.Empty(Click(s, "m_clFileExportMenuItem", clPage, strFile).Messages);
			}
			using (DesignerSession s = new DesignerSession())
			{
				// In this project the group address carries one byte.
				s.Device.FindExternalGroupAddress(cwHall).InternalSetLength(CommunicationObjectLength.Byte1);
				string[] astrErrors = null;
				Dialogs clDialogs = new Dialogs(s.Window, (f, t) =>
				{
					if (f is Ixlavik.TouchPanel2V20.UIControls.ImportErrorDialog)
						astrErrors = Dialogs.All(f).OfType<ListBox>().Single().Items.Cast<string>().ToArray();
					string[] astrButtons = Dialogs.All(f).OfType<System.Windows.Forms.Button>().Select(b => b.Text).ToArray();
					if (astrButtons.Contains("Open"))
					{
						Dialogs.SetFileName(f, strFile);
						return "Open";
					}
					return astrButtons.Contains("Yes") ? "Yes" : "OK";
				}, true);
				s.MessageBoxAnswer = DialogResult.None;
				s.Click("m_clFileImportMenuItem", s.Device.Root);
				clDialogs.Dispose();
				// One line is expected, for the one link that could not be made.
				Assert.Equal(new[] { "Cannot link group address of length. Size1Byte, Size1Bit" }, astrErrors);
				// The page comes in all the same; its button is not linked.
				FunctionPage clPage = DesignerSession.All(s.Device.Root).OfType<FunctionPage>().Single();
				Assert.Empty(clPage.Children.Cast<Element>().OfType<FunctionButton>().Single().CommunicationObjects[0].GroupAddresses);
			}
		}
	}
}

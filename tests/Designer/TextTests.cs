using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.UIControls;
using Xunit;
using Button = System.Windows.Forms.Button;

namespace Tests.Designer
{
	public class TextTests
	{
		static T Get<T>(object clForm, string strField)
		{
			return (T)clForm.GetType().GetField(strField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(clForm);
		}

		/// <summary>Picks a language in the open language dialog and confirms it.</summary>
		static void PickLanguage(AddLanguageDialog d, string strCode)
		{
			ListBox clList = Get<ListBox>(d, "m_clLanguages");
			clList.SelectedItem = clList.Items.Cast<object>().First(i => (string)i.GetType().GetProperty("LanguageCode").GetValue(i) == strCode);
			Get<Button>(d, "m_clOK").PerformClick();
		}

		/// <summary>Names a file in Mono's file dialog (its form holds the dialog as owner) and confirms it.</summary>
		static void ChooseFile(Form clForm, string strPath)
		{
			FileDialog clDialog = (FileDialog)clForm.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(clForm);
			BindingFlags enFlags = BindingFlags.NonPublic | BindingFlags.Instance;
			((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", enFlags).GetValue(clDialog)).Text = strPath;
			((Button)typeof(FileDialog).GetField("openSaveButton", enFlags).GetValue(clDialog)).PerformClick();
		}

		/// <summary>Opens the text editor (Configuration, Texts), clicks one of its buttons and closes it with OK.</summary>
		static void InTextEditor(DesignerSession s, string strButton)
		{
			DesignerSession.WhenOpen<TextResourceEditor>(ed =>
			{
				Get<Button>(ed, strButton).PerformClick();
				Get<Button>(ed, "m_clOK").PerformClick();
			});
			s.Click("m_clConfigurationTextsMenuItem");
		}

		[Fact]
		public void LanguagesAddedAndDeletedAndTextsExportedAndImported()
		{
			using (DesignerSession s = new DesignerSession())
			{
				TextResourceManager clTexts = s.Device.TextResourceManager;
				FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);

				DesignerSession.WhenOpen<AddLanguageDialog>(d => PickLanguage(d, "de"));
				InTextEditor(s, "m_clAddLanguage");
				Assert.Equal(2, clTexts.LanguageCount);
				Assert.Equal("de", clTexts.GetLanguageCode(1));

				clTexts.SetText(clPage.Caption, 1, "Küche");
				string strCsv = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
				// The dialog opens on the designer's export folder; without one Mono takes the folder it used last (kept
				// in its settings), and where that is gone (an earlier test's), the desktop, which has no folder here:
				// there it refuses the file in a message and stays open.
				GlobalUserSettings.Set("TextExportImportFolder", Path.GetTempPath());
				try
				{
					DesignerSession.WhenOpen<Form>(d => ChooseFile(d, strCsv), d => d.GetType().Name == "DialogForm");
					InTextEditor(s, "m_clExport");
					Assert.True(File.Exists(strCsv));

					DesignerSession.WhenOpen<AddLanguageDialog>(d => PickLanguage(d, "de"));
					InTextEditor(s, "m_clDeleteLanguage");
					Assert.Equal(1, clTexts.LanguageCount);

					// Import offers the file's languages; German is taken back in with its text.
					DesignerSession.WhenOpen<Form>(d => ChooseFile(d, strCsv), d => d.GetType().Name == "DialogForm");
					DesignerSession.WhenOpen<ImportTextOptionsDialog>(d =>
					{
						CheckedListBox clLanguages = Get<CheckedListBox>(d, "m_clLanguages");
						for (int i = 0; i < clLanguages.Items.Count; i++)
							clLanguages.SetItemChecked(i, clLanguages.Items[i].ToString().Contains("de"));
						Get<Button>(d, "m_clOK").PerformClick();
					});
					InTextEditor(s, "m_clImport");
					Assert.Equal("de", clTexts.GetLanguageCode(1));
					Assert.Equal("Küche", clTexts.GetText(clPage.Caption, 1));
				}
				finally
				{
					File.Delete(strCsv);
				}
				Assert.True(s.Errors.Count + s.Messages.Count == 0, string.Join("\n", s.Errors.Concat(s.Messages)));
			}
		}
	}
}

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
				try
				{
					clTexts.ExportAsCsv(strCsv, TextResourceManager.Filter.AllTexts);

					DesignerSession.WhenOpen<AddLanguageDialog>(d => PickLanguage(d, "de"));
					InTextEditor(s, "m_clDeleteLanguage");
					Assert.Equal(1, clTexts.LanguageCount);

					string[] astrLanguages = clTexts.GetImportLanguages(strCsv);
					Assert.Contains(astrLanguages, l => TextResourceManager.GetLanguageCodeFromText(l) == "de");
					clTexts.AddLanguage("de", "Deutsch");
					clTexts.ImportFromCsv(strCsv, new[] { "de" });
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

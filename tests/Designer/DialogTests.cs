/*
 * Each test opens a DesignerSession, adds elements through the tree's add command, and then works
 * one dialog from the designer's menus. The handler is registered with WhenOpen before Click,
 * because a modal dialog blocks the click until it closes and the timer is what acts on it.
 * Private fields of the dialogs are read by reflection through Get. NoErrors fails if the session
 * noted any exception dialog or message box, and it lists their texts in the failure message.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.MainUI;
using Ixlavik.TouchPanel2V20.UIControls;
using Xunit;
using Button = System.Windows.Forms.Button;

namespace Tests.Designer
{
	public class DialogTests
	{
		static T Get<T>(object clObject, string strField)
		{
			return (T)clObject.GetType().GetField(strField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(clObject);
		}

		static void NoErrors(DesignerSession s)
		{
			Assert.True(s.Errors.Count + s.Messages.Count == 0, string.Join("\n", s.Errors.Concat(s.Messages)));
		}

		[Fact]
		public void PasswordMatrixGivesAPageItsUser()
		{
			using (DesignerSession s = new DesignerSession())
			{
				FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);
				User clUser = s.Add<User>(s.Device.Root.NonVisualFunctionsPage);
				DesignerSession.WhenOpen<PasswordProtectionMatrix>(d =>
				{
					DataTable clTable = Get<DataTable>(d, "m_clDataTable");
					// Columns without a UserRef property yield null through ?. and do not match;
					// with no match FindIndex gives -1, and every user cell is then set false.
					int sdwColumn = clTable.Columns.Cast<DataColumn>().ToList().FindIndex(c => (UserRef)c.GetType().GetProperty("UserRef") ?.GetValue(c) == clUser.UserID);
					// Column 0 holds the page caption in language 0, which identifies the row.
					DataRow clRow = clTable.Rows.Cast<DataRow>().First(r => (string)r[0] == s.Device.TextResourceManager.GetText(clPage.Caption, 0));
					// Column 0 is skipped, and only the new user's cell in the page row is set
					// true.
					for (int i = 1; i < clTable.Columns.Count; i++)
						clRow[i] = i == sdwColumn;
					Get<Button>(d, "m_clOK").PerformClick();
				});
				s.Click("m_clConfigurationPasswordMenuItem");
				NoErrors(s);
				Assert.Equal(clUser.UserID, clPage.PasswordUser);
			}
		}

		[Fact]
		public void ResourceMonitorShowsTheMemoryUse()
		{
			using (DesignerSession s = new DesignerSession())
			{
				s.Add<FunctionButton>(s.Add<FunctionPage>(s.Device.Root));
				s.Device.Modified = true;
				Application.RaiseIdle(System.EventArgs.Empty);
				s.Click("m_clViewResourceMonitorMenuItem");
				NoErrors(s);
				ResourceMonitor clMonitor = s.Field<ResourceMonitor>("m_clResourceMonitor");
				Assert.True(clMonitor.Visible);
				MemoryUsage stUsage = s.Device.GetMemoryUsage(true);
				ListView clList = Get<ListView>(clMonitor, "m_clResources");
				// Row 2 of the list shows external communication objects as "used/max", and it
				// must match GetMemoryUsage(true).
				Assert.Equal(string.Format("{0}/{1}", stUsage.UsedExternalCommunicationObjects, stUsage.MaxExternalCommunicationObjects), clList.Items[2].SubItems[1].Text);
				// A second click on the same menu item hides the monitor again.
				s.Click("m_clViewResourceMonitorMenuItem");
				Assert.False(clMonitor.Visible);
			}
		}

		[Fact]
		public void OptionsChangeTheDisplayLanguage()
		{
			using (DesignerSession s = new DesignerSession())
			{
				string strBefore = OptionsDialog.CurrentDisplayLanguage;
				try
				{
					DesignerSession.WhenOpen<OptionsDialog>(d =>
					{
						ComboBox clLanguage = Get<ComboBox>(d, "m_clDisplayLanguage");
						// Index 0 is chosen when the current language is "de" and index 1
						// otherwise, so the test expects a different language afterwards.
						clLanguage.SelectedIndex = strBefore == "de" ? 0 : 1;
						Get<Button>(d, "m_clOk").PerformClick();
					});
					s.Click("m_clViewOptionsMenuItem");
					NoErrors(s);
					Assert.NotEqual(strBefore, OptionsDialog.CurrentDisplayLanguage);
				}
				finally
				{
					// The stored UI language setting and the thread's UI culture are reset even
					// when the test fails, so later tests start from the default.
					GlobalUserSettings.Set("UILanguage", "");
					System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;
				}
			}
		}

		[Fact]
		public void AboutBoxOpensAndHelpNeedsItsFile()
		{
			using (DesignerSession s = new DesignerSession())
			{
				bool boAboutShown = false;
				DesignerSession.WhenOpen<AboutBox>(d => { boAboutShown = true; d.Close(); });
				s.Click("m_clHelpAboutMenuItem");
				NoErrors(s);
				// The flag is set only by the timer handler, so it proves the About box actually
				// opened before the click returned.
				Assert.True(boAboutShown);
				// No help file ships for this culture, so Help > Contents stays disabled.
				Assert.False(s.IsEnabled("m_clHelpContentsMenuItem"));
			}
		}
	}
}

using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.UIControls;
using Tests.Designer;
using Xunit;

namespace Tests.DesignerImage
{
	/// <summary>Check configuration and the print preview: the report shows in the preview's browser and prints.</summary>
	public class CheckPrintTests
	{
		/// <summary>Clicks a menu item; on the print preview it opens, takes the text shown, clicks Print and then Close.</summary>
		static string Preview(DesignerSession s, string strMenuItem, out int sdwPrinted, out Dialogs clDialogs)
		{
			string strShown = null;
			int sdwCount = -1;
			clDialogs = new Dialogs(s.Window, (f, t) =>
			{
				if (!(f is Ixlavik.TouchPanel2V20.UIControls.PrintPreviewDialog))
					return "OK";
				WebBrowserControl clBrowser = (WebBrowserControl)typeof(Ixlavik.TouchPanel2V20.UIControls.PrintPreviewDialog)
					.GetField("m_clWebBrowser", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
				strShown = clBrowser.DocumentText;
				Dialogs.All(f).OfType<System.Windows.Forms.Button>().First(b => b.Text == "Print").PerformClick();
				sdwCount = clBrowser.PrintCount;
				return "Close";
			});
			// The session leaves the message boxes to these answers.
			s.MessageBoxAnswer = DialogResult.None;
			s.Click(strMenuItem);
			clDialogs.Dispose();
			s.MessageBoxAnswer = DialogResult.OK;
			sdwPrinted = sdwCount;
			return strShown;
		}

		[Fact]
		public void CheckListsErrorsAndWarningsInThePreview()
		{
			using (DesignerSession s = new DesignerSession())
			{
				int sdwPrinted;
				Dialogs clDialogs;
				s.Click("m_clCheckConfigurationMenuItem");
				Assert.Equal(new[] { Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_CheckNoErors") }, s.Messages);

				// Past 255 external communication objects (two a button) the check reports an error.
				FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);
				Device.CheckResultsCountOnly clCount = new Device.CheckResultsCountOnly();
				for (int i = 0; i < 200 && clCount.Errors + clCount.Warnings == 0; i++)
				{
					s.Add<FunctionButton>(clPage);
					s.Device.Check(clCount, Device.CheckOptions.Default);
				}
				string strShown = Preview(s, "m_clCheckConfigurationMenuItem", out sdwPrinted, out clDialogs);
				Assert.Equal(1u, clCount.Errors);
				Assert.Contains("Error", strShown);
				Assert.Contains(Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Check_RessourceOverflow"), strShown);
				Assert.Equal(1, sdwPrinted);
			}
		}

		[Fact]
		public void PrintPreviewShowsTheConfiguration()
		{
			using (DesignerSession s = new DesignerSession())
			{
				ImageTests.Design(s);
				int sdwPrinted;
				Dialogs clDialogs;
				string strShown = Preview(s, "m_clFilePrintPreviewMenuItem", out sdwPrinted, out clDialogs);
				Assert.Contains("Living room", strShown);
				Assert.Contains("Light", strShown);
				Assert.Equal(1, sdwPrinted);
			}
		}
	}
}

using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Tests.Designer;
using Xunit;
using Configuration;
using FileHandling.Logging;
using Timer = System.Windows.Forms.Timer;

namespace Tests.DesignerImage
{
	public class ImageTests : IDisposable
	{
		readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "DesignerImage" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			if (Directory.Exists(m_strDirectory))
				Directory.Delete(m_strDirectory, true);
		}

		/// <summary>Acts on the next open form that a condition picks.</summary>
		internal static Timer WhenOpen(Func<Form, bool> fnPick, Action<Form> clAction)
		{
			Timer clTimer = new Timer();
			clTimer.Interval = 100;
			clTimer.Tick += delegate
			{
				foreach (Form clForm in Application.OpenForms)
				{
					if (clForm.Visible && fnPick(clForm))
					{
						clTimer.Stop();
						clAction(clForm);
						return;
					}
				}
			};
			clTimer.Start();
			return clTimer;
		}

		/// <summary>Clicks Device/Write to a memory medium and picks the folder in the folder dialog.</summary>
		static void WriteToFolder(DesignerSession s, string strFolder)
		{
			GlobalUserSettings.Set("DeviceImageFolder", strFolder);
			Timer clPick = WhenOpen(f => f != s.Window, f =>
			{
				// The folder dialog opens on the folder last used.
				f.Controls.OfType<System.Windows.Forms.Button>().First(b => b.Text == "OK").PerformClick();
			});
			s.Click("m_clDeviceWriteMenuItem");
			clPick.Dispose();
		}

		[Fact]
		public void WrittenImageIsReadByTheConfiguration()
		{
			using (DesignerSession s = new DesignerSession())
			{
				FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);
				FunctionButton clButton = s.Add<FunctionButton>(clPage);
				clPage.Caption = s.Device.TextResourceManager.FindOrAddTextResource("Living room");
				clButton.Caption = s.Device.TextResourceManager.FindOrAddTextResource("Light");
				WriteToFolder(s, m_strDirectory);

				Config clConfig = new Config(m_strDirectory, Path.Combine(m_strDirectory, "Base"), LogLevel.Verbose);
				clConfig.Read();
				global::Configuration.Page clRead = clConfig.clPages.Single(p => p.enParamDesc == global::Configuration.ParamDesc.PageFunction);
				Assert.Equal("Living room", clRead.strCaption);
				Assert.Equal("Light", Assert.IsType<TButton>(Assert.Single(clRead.clInteractionUnits)).strCaption);
				Assert.True(File.Exists(Path.Combine(m_strDirectory, "tables_e.hex")));
				Assert.True(File.Exists(Path.Combine(m_strDirectory, "system", "General", "ColorBackground.txt")));
			}
		}
	}
}

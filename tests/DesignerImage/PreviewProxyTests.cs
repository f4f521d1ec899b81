using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.MainUI;
using Tests.Designer;
using Xunit;

namespace Tests.DesignerImage
{
	/// <summary>
	/// View/Preview starts the preview program (024) in its own process on the designer's image; it follows the
	/// page selected in the tree, and a click on a button in it selects the button in the tree.
	/// </summary>
	public class PreviewProxyTests
	{
		static object Field(object clObject, string strName)
		{
			return clObject.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(clObject);
		}

		/// <summary>Lets the designer run until the condition holds, at most the given seconds.</summary>
		static bool Until(Func<bool> fnCondition, double dSeconds = 60)
		{
			Stopwatch clWatch = Stopwatch.StartNew();
			while (!fnCondition() && clWatch.Elapsed.TotalSeconds < dSeconds)
			{
				Application.DoEvents();
				// The designer hands the preview the tree's selection when idle.
				Application.RaiseIdle(EventArgs.Empty);
				Thread.Sleep(50);
			}
			return fnCondition();
		}

		/// <summary>Clicks with the mouse where the first button of a page stands in the preview window.</summary>
		static void ClickFirstButton(IntPtr hWndPreview)
		{
			using (Process clXdotool = Process.Start("xdotool", "mousemove --window " + hWndPreview + " 78 281 click 1"))
				clXdotool.WaitForExit();
		}

		[Fact]
		public void PreviewFollowsTheTreeAndAClickInItSelectsTheElement()
		{
			using (DesignerSession s = new DesignerSession())
			{
				FunctionPage clPage1 = ImageTests.Design(s);
				FunctionPage clPage2 = s.Add<FunctionPage>(s.Device.Root);
				s.Add<FunctionButton>(clPage2);
				s.Click("m_clViewPreviewMenuItem", s.Device.Root);
				PreviewProxy clProxy = s.Field<PreviewProxy>("m_clPreviewProxy");
				Assert.True(Until(() => (IntPtr)Field(clProxy, "m_hWndPreview") != IntPtr.Zero));
				IntPtr hWndPreview = (IntPtr)Field(clProxy, "m_hWndPreview");

				// Once it has drawn its start page, a click selects that page's button.
				Assert.True(Until(() =>
				{
					ClickFirstButton(hWndPreview);
					return Until(() => s.Tree.SelectedElement is FunctionButton, 5);
				}));
				// Clicks made while the page was not drawn yet are answered before the next step.
				Until(() => false, 3);

				// The other page selected in the tree is shown in the preview: the click hits its button.
				FunctionPage clOther = s.Tree.SelectedElement.Parent == clPage1 ? clPage2 : clPage1;
				s.Tree.SelectedElement = clOther;
				Until(() => false, 3);
				ClickFirstButton(hWndPreview);
				Assert.True(Until(() => s.Tree.SelectedElement is FunctionButton && s.Tree.SelectedElement.Parent == clOther, 10));

				// View/Preview again closes it.
				s.Click("m_clViewPreviewMenuItem");
				Process clPreview = (Process)Field(clProxy, "m_clProcess");
				Assert.True(clPreview.WaitForExit(30000));
				Assert.False(clProxy.Visible);
			}
		}
	}
}

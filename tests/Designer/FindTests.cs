/*
 * Exercises the designer's find commands through its menus. A test adds pages and buttons, opens
 * the text find dialog or the object find dialog, and fills it in through private fields or
 * properties. It then checks which element or tree node ends up selected, and a cancelled search
 * must leave the selection unchanged.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.UIControls;
using Xunit;
using Button = System.Windows.Forms.Button;

namespace Tests.Designer
{
	public class FindTests
	{
		static T Get<T>(object clForm, string strField)
		{
			return (T)clForm.GetType().GetField(strField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(clForm);
		}

		[Fact]
		public void FindTextSelectsTheElementWithIt()
		{
			using (DesignerSession s = new DesignerSession())
			{
				FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);
				// The caption is set in language 0, and a second page is added after it, so the
				// search must tell the two pages apart.
				s.Device.TextResourceManager.SetText(clPage.Caption, 0, "Kitchen lights");
				s.Add<FunctionPage>(s.Device.Root);

				s.Click("m_clEditFindMenuItem", s.Device.Root);
				FindDialog clFind = s.Field<FindDialog>("m_clFindDialog");
				// The lower-case search text still finds "Kitchen lights", so the search ignores
				// case.
				Get<TextBox>(clFind, "m_clFindText").Text = "kitchen";
				Get<Button>(clFind, "m_clFindNext").PerformClick();
				Application.DoEvents();
				Assert.Same(clPage, s.Tree.SelectedElement);
			}
		}

		[Fact]
		public void FindCommunicationObjectSelectsIt()
		{
			using (DesignerSession s = new DesignerSession())
			{
				FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);
				s.Add<FunctionButton>(clPage);
				// The second button is searched for, so its object is not simply the first one in
				// the page.
				FunctionButton clButton = s.Add<FunctionButton>(clPage);
				s.Device.LightweightImageUpdate();
				// The first object of the button that is not internal is the one the dialog then
				// searches for with Internal set to false.
				CommunicationObject clObject = clButton.VisibleCommunicationObjects.First(o => !o.Internal);

				DesignerSession.WhenOpen<FindCommunicationObject>(d =>
				{
					d.Internal = false;
					d.ObjectIndex = (ushort)clObject.ObjectIndex;
					Get<Button>(d, "m_clFind").PerformClick();
				});
				s.Click("m_clEditFindObjectMenuItem", s.Device.Root);
				Assert.True(s.Errors.Count == 0, string.Join("\n", s.Errors));
				// The tree's selected node carries the communication object in its Tag.
				Assert.Same(clObject, s.Tree.SelectedNode.Tag);
			}
		}

		[Fact]
		public void CancelledFindObjectChangesNothing()
		{
			using (DesignerSession s = new DesignerSession())
			{
				FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);
				DesignerSession.WhenOpen<FindCommunicationObject>(d => Get<Button>(d, "m_clCancel").PerformClick());
				s.Click("m_clEditFindObjectMenuItem", clPage);
				// Cancelling the dialog leaves the page that Click selected as the selected
				// element.
				Assert.Same(clPage, s.Tree.SelectedElement);
				Assert.True(s.Errors.Count == 0, string.Join("\n", s.Errors));
			}
		}
	}
}

/*
 * Saves through the File menu of a DesignerSession and checks the result in two ways. It looks up
 * the group addresses directly in the ETS project, and it loads a fresh Device from the same ETS
 * device with EtsPersistence to read back captions, buttons and priorities. The group address
 * tests work the group address tree's context menu. NodeOf finds a node by reference to its Tag,
 * searching depth first and expanding each node it passes.
 */
using System.Linq;
using System.Windows.Forms;
using EIBA.Interop.EtecDOM;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.EtsPlugin;
using Ixlavik.TouchPanel2V20.UIControls;
using Xunit;
using GroupAddress = Ixlavik.TouchPanel2V20.BusinessLogic.GroupAddress;

namespace Tests.Designer
{
	public class SaveTests
	{
		[Fact]
		public void SaveWritesExtensionDataAndGroupAddressesThatOpenAgain()
		{
			using (DesignerSession s = new DesignerSession())
			{
				FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);
				// The caption text is stored for language 0, which the session has set up as "en".
				s.Device.TextResourceManager.SetText(clPage.Caption, 0, "Living room");
				s.Add<FunctionButton>(clPage);
				ExternalMiddleGroup clLights = s.Device.ExternalMainGroups.FindByAddress(1).MiddleGroups.FindByAddress(0);
				// A new address 2 under main group 1, middle group 0, named so that it can be
				// found on the ETS side after saving.
				GroupAddress clNew = new GroupAddress(2, false);
				clNew.Name = "Ceiling";
				clLights.GroupAddresses.Add(clNew);

				s.Click("m_clFileSaveMenuItem");
				Assert.True(s.Errors.Count + s.Messages.Count == 0, string.Join("\n", s.Errors.Concat(s.Messages)));
				// A save without errors or messages is expected to clear the Modified flag.
				Assert.False(s.Device.Modified);

				// The ETS collections are indexed with "$(Address)=n" strings.
				IGroupAddress clEts = s.EtsDevice.Project.MainGroups["$(Address)=1"].MiddleGroups["$(Address)=0"].GroupAddresses["$(Address)=2"];
				Assert.Equal("Ceiling", clEts.Name);

				// A fresh load shows what the save actually wrote, independent of the session's
				// Device.
				Device clAgain = new EtsPersistence(s.EtsDevice).LoadDeviceData();
				FunctionPage clPageAgain = DesignerSession.All(clAgain.Root).OfType<FunctionPage>().Single();
				Assert.Equal("Living room", clAgain.TextResourceManager.GetText(clPageAgain.Caption, 0));
				Assert.Single(DesignerSession.All(clPageAgain).OfType<FunctionButton>());
			}
		}

		[Fact]
		public void InternalObjectKeepsItsTransmissionPriorityThroughSave()
		{
			using (DesignerSession s = new DesignerSession())
			{
				FunctionButton clButton = s.Add<FunctionButton>(s.Add<FunctionPage>(s.Device.Root));
				// Single fails unless the button has exactly one internal communication object.
				clButton.CommunicationObjects.Single(o => o.Internal).TransmissionPriority = (TransmissionPriority)1;
				s.Click("m_clFileSaveMenuItem");

				Device clAgain = new EtsPersistence(s.EtsDevice).LoadDeviceData();
				FunctionButton clAgainButton = DesignerSession.All(clAgain.Root).OfType<FunctionButton>().Single();
				Assert.Equal((TransmissionPriority)1, clAgainButton.CommunicationObjects.Single(o => o.Internal).TransmissionPriority);
			}
		}
	}

	public class GroupAddressTests
	{
		[Fact]
		public void InternalAddressAddedFromTheTreeAndDeleted()
		{
			using (DesignerSession s = new DesignerSession())
			{
				GroupAddressTreeControl clTree = s.Field<GroupAddressTreeControl>("m_clGroupAddressTree");
				// The test takes the single top-level node with no Tag and ImageIndex 1 as the
				// node for internal addresses.
				clTree.SelectedNode = clTree.Nodes.Cast<TreeNode>().Single(n => n.Tag == null && n.ImageIndex == 1);
				Application.DoEvents();
				clTree.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == "Add internal address").PerformClick();
				Application.DoEvents();
				Assert.Equal(1, s.Device.InternalGroupAddresses.Count);

				// Click sets the active control only when it is given an element, so the address
				// tree is made active here before Delete is clicked.
				s.Window.ActiveControl = clTree;
				clTree.SelectedNode = clTree.Nodes.Cast<TreeNode>().Single(n => n.Tag == null && n.ImageIndex == 1).Nodes[0];
				s.Click("m_clEditDeleteMenuItem");
				Assert.Equal(0, s.Device.InternalGroupAddresses.Count);
				Assert.True(s.Errors.Count + s.Messages.Count == 0, string.Join("\n", s.Errors.Concat(s.Messages)));
			}
		}

		/// <summary>The node of a group address object in the group address tree (its parents expanded).</summary>
		static TreeNode NodeOf(TreeNodeCollection clNodes, object clTag)
		{
			foreach (TreeNode clNode in clNodes)
			{
				// Tags are compared by reference, so only the very object passed in matches.
				if (clNode.Tag == clTag)
					return clNode;
				// Each node is expanded before its children are searched, which also leaves the
				// parents of the found node expanded.
				clNode.Expand();
				TreeNode clFound = NodeOf(clNode.Nodes, clTag);
				if (clFound != null)
					return clFound;
			}
			// Returns null when no node carries the tag, and selecting null then leaves the tree
			// with no node selected.
			return null;
		}

		[Fact]
		public void ExternalAddressAddedInTheTreeReachesEtsOnSave()
		{
			using (DesignerSession s = new DesignerSession())
			{
				GroupAddressTreeControl clTree = s.Field<GroupAddressTreeControl>("m_clGroupAddressTree");
				ExternalMiddleGroup clLights = s.Device.ExternalMainGroups.FindByAddress(1).MiddleGroups.FindByAddress(0);
				clTree.SelectedNode = NodeOf(clTree.Nodes, clLights);
				Application.DoEvents();
				clTree.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == "Add group address").PerformClick();
				Application.DoEvents();
				// After the add, the middle group is expected to hold two addresses.
				Assert.Equal(2, clLights.GroupAddresses.Count);

				s.Click("m_clFileSaveMenuItem");
				Assert.True(s.Errors.Count + s.Messages.Count == 0, string.Join("\n", s.Errors.Concat(s.Messages)));
				// The same count must be found in the ETS project once the save has run.
				Assert.Equal(2, s.EtsDevice.Project.MainGroups["$(Address)=1"].MiddleGroups["$(Address)=0"].GroupAddresses.Count);
			}
		}
	}
}

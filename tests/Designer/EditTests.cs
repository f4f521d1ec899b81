/*
 * Drives the designer's Insert and Edit menus through a DesignerSession and checks the element
 * tree, the property grid, undo and redo, and the clipboard. Insert chooses a parent for each row
 * of s_aInsertMenu and selects it. It answers the element-number dialog with OK from a timer,
 * clicks the menu item and checks that one more element of the row's type exists. Rows run in
 * order, so a child type finds a parent added by an earlier row. The property tests set values
 * through the element's ICustomTypeDescriptor, and the clipboard tests count the buttons on one
 * page.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.UIControls;
using Xunit;
using Timer = System.Windows.Forms.Timer;
using Container = Ixlavik.TouchPanel2V20.BusinessLogic.Container;

namespace Tests.Designer
{
	public class EditTests
	{
		// The Insert menu, parents before their children.
		static readonly object[,] s_aInsertMenu =
		{
			{ "m_clInsertFunctionPageMenuItem", typeof(FunctionPage) },
			{ "m_clInsertContainerMenuItem", typeof(Container) },
			{ "m_clInsertFunctionButtonMenuItem", typeof(FunctionButton) },
			{ "m_clInsertBoolStateMenuItem", typeof(BoolState) },
			{ "m_clInsertValueStateMenuItem", typeof(ValueState) },
			{ "m_clInsertValueViewMenuItem", typeof(ValueView) },
			{ "m_clInsertValueSetMenuItem", typeof(ValueSet) },
			{ "m_clInsertThermostatControlMenuItem", typeof(ThermostatControl) },
			{ "m_clInsertSwitchControlMenuItem", typeof(SwitchControl) },
			{ "m_clInsertPictureBoxMenuItem", typeof(Ixlavik.TouchPanel2V20.BusinessLogic.PictureBox) },
			{ "m_clInsertNavigationPageMenuItem", typeof(NavigationPage) },
			{ "m_clInsertNavigationButtonMenuItem", typeof(NavigationButton) },
			{ "m_clInsertThermostatMenuItem", typeof(Thermostat) },
			{ "m_clInsertTimerMenuItem", typeof(Ixlavik.TouchPanel2V20.BusinessLogic.Timer) },
			{ "m_clInsertTimerChannelMenuItem", typeof(TimerChannel) },
			{ "m_clInsertTimerSwitchTimeMenuItem", typeof(TimerSwitchTime) },
			{ "m_clInsertAlarmModuleMenuItem", typeof(AlarmModule) },
			{ "m_clInsertAlarmMessageMenuItem", typeof(AlarmMessage) },
			{ "m_clInsertPresenceSimulationMenuItem", typeof(PresenceSimulation) },
			{ "m_clInsertPresenceSimulationChannelMenuItem", typeof(PresenceSimulationChannel) },
			{ "m_clInsertLogicGateMenuItem", typeof(LogicGate) },
			{ "m_clInsertLogicInputMenuItem", typeof(LogicInput) },
			{ "m_clInsertLogicOutputMenuItem", typeof(LogicOutput) },
			{ "m_clInsertSceneModuleMenuItem", typeof(SceneModule) },
			{ "m_clInsertSceneChannelMenuItem", typeof(SceneChannel) },
			{ "m_clInsertSceneMenuItem", typeof(Scene) },
			{ "m_clInsertLockModuleMenuItem", typeof(LockModule) },
			{ "m_clInsertUserMenuItem", typeof(User) },
		};

		/// <summary>Selects an element that takes the type as a child and clicks its Insert menu item.</summary>
		static Element Insert(DesignerSession s, string strMenuItem, Type clType)
		{
			// A parent the tree shows; else the root, which hands non-visual functions on to its page.
			Element clParent = DesignerSession.All(s.Device.Root).FirstOrDefault(e => !(e is Root) && e.CanAddChildren(clType) != 0
				&& (s.Tree.SelectedElement = e) == s.Tree.SelectedElement && s.Tree.SelectedElement == e) ?? s.Device.Root;
			// Counts by exact GetType rather than "is", so elements of derived types do not change
			// the count.
			int sdwBefore = DesignerSession.All(s.Device.Root).Count(e => e.GetType() == clType);
			// Click blocks while a modal dialog is open, so the timer that answers the number
			// dialog must be running before the click.
			Timer clNumber = DesignerSession.WhenOpen<ElementNumberDialog>(d => d.DialogResult = DialogResult.OK);
			s.Click(strMenuItem, clParent);
			// If no number dialog opened, the timer would keep running; disposing it keeps it from
			// answering a dialog that opens later.
			clNumber.Dispose();
			// The type name as the message tells which table row failed.
			Assert.True(sdwBefore < DesignerSession.All(s.Device.Root).Count(e => e.GetType() == clType), clType.Name);
			// The new element is taken as the last one of its type in the parents-first walk that
			// All returns.
			return DesignerSession.All(s.Device.Root).Last(e => e.GetType() == clType);
		}

		[Fact]
		public void InsertMenuAddsEachKindOfElement()
		{
			using (DesignerSession s = new DesignerSession())
			{
				// Scene modules belong to the old scene concept.
				s.Device.Root.GeneralSettings.ScenePhilosophy = ScenePhilosophy.OldConcept;
				// Later rows depend on the parents earlier rows inserted, so the table order must
				// be kept.
				for (int i = 0; i < s_aInsertMenu.GetLength(0); i++)
				{
					Element clNew = Insert(s, (string)s_aInsertMenu[i, 0], (Type)s_aInsertMenu[i, 1]);
					// Inserting is expected to leave the new element selected in the tree.
					Assert.Same(clNew, s.Tree.SelectedElement);
					// The property grid shows the new element.
					Application.DoEvents();
					Assert.Same(clNew, s.Field<PropertyViewControl>("m_clPropertyGrid").SelectedObject);
				}
				// Every exception dialog or message box that the session's timer caught fails the
				// test, and their texts are listed in the message.
				Assert.True(s.Errors.Count + s.Messages.Count == 0, string.Join("\n", s.Errors.Concat(s.Messages)));
			}
		}
	}
}

namespace Tests.Designer
{
	public class PropertyAndClipboardTests
	{
		static System.ComponentModel.PropertyDescriptor Property(Element clElement, string strName)
		{
			// The descriptor collection returns null for an unknown name, so a misspelt property
			// fails at SetValue.
			return ((System.ComponentModel.ICustomTypeDescriptor)clElement).GetProperties()[strName];
		}

		[Fact]
		public void PropertyEditIsUndoneAndRedone()
		{
			using (DesignerSession s = new DesignerSession())
			{
				LogicGate clGate = s.Add<LogicGate>(s.Device.Root.NonVisualFunctionsPage);
				// The edit goes through the property descriptor, not the OutputDelay property
				// itself.
				Property(clGate, "OutputDelay").SetValue(clGate, new OutputDelay(50));
				Assert.Equal(50, clGate.OutputDelay.Value);

				// Undo is expected to restore 10, the value a new gate starts with, as asserted
				// again at 400.
				s.Click("m_clEditUndoMenuItem", clGate);
				Assert.Equal(10, clGate.OutputDelay.Value);
				s.Click("m_clEditRedoMenuItem", clGate);
				Assert.Equal(50, clGate.OutputDelay.Value);
			}
		}

		[Fact]
		public void OutOfRangeValueIsRefused()
		{
			using (DesignerSession s = new DesignerSession())
			{
				LogicGate clGate = s.Add<LogicGate>(s.Device.Root.NonVisualFunctionsPage);
				// 40000 is above the limit of 35999 that the message must name, and the failed set
				// leaves the old value of 10.
				ArgumentOutOfRangeException e = Assert.Throws<ArgumentOutOfRangeException>(() => clGate.OutputDelay = new OutputDelay(40000));
				Assert.Contains("35999", e.Message);
				Assert.Equal(10, clGate.OutputDelay.Value);
			}
		}

		[Fact]
		public void NumberFormatWithoutLeadingZerosReadsBackFromItsText()
		{
			NumberFormat stFormat = new NumberFormat(false, 2, 4);
			System.ComponentModel.TypeConverter clConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(NumberFormat));
			// The converter's text form of the format must parse back to a value equal to the
			// original.
			Assert.Equal(stFormat, clConverter.ConvertFrom(clConverter.ConvertToString(stFormat)));
		}

		[Fact]
		public void CopyPasteCutDelete()
		{
			using (DesignerSession s = new DesignerSession())
			{
				FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);
				FunctionButton clButton = s.Add<FunctionButton>(clPage);
				Func<int> fnButtons = () => clPage.Children.Cast<Element>().Count(e => e is FunctionButton);

				s.Click("m_clEditCopyMenuItem", clButton);
				// Pasting the copied button onto the same page gives a second button.
				s.Click("m_clEditPasteMenuItem", clPage);
				Assert.Equal(2, fnButtons());

				Element clCopy = clPage.Children.Cast<Element>().Last(e => e is FunctionButton);
				s.Click("m_clEditCutMenuItem", clCopy);
				s.Click("m_clEditPasteMenuItem", clPage);
				// Cutting the copy and pasting it back leaves the count at 2.
				Assert.Equal(2, fnButtons());

				s.Click("m_clEditDeleteMenuItem", clPage.Children.Cast<Element>().Last(e => e is FunctionButton));
				Assert.Equal(1, fnButtons());
			}
		}

		[Fact]
		public void PasteIsRefusedWhereTheElementMayNotGo()
		{
			using (DesignerSession s = new DesignerSession())
			{
				FunctionPage clPage = s.Add<FunctionPage>(s.Device.Root);
				FunctionButton clButton = s.Add<FunctionButton>(clPage);
				s.Click("m_clEditCopyMenuItem", clButton);
				s.Tree.SelectedElement = clPage;
				// IsEnabled refreshes the menu state as opening the menu would, so the result
				// follows the current selection: Paste is enabled with the page selected and
				// disabled with the root selected.
				Assert.True(s.IsEnabled("m_clEditPasteMenuItem"));
				s.Tree.SelectedElement = s.Device.Root;
				Assert.False(s.IsEnabled("m_clEditPasteMenuItem"));
			}
		}
	}
}

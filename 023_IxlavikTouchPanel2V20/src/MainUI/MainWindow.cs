/*
 * Builds the main editor window around one Device: it hands the device to the element tree, group
 * address tree and property grid, finds a localized help file, and binds every menu item, toolbar
 * button and status bar panel to a command object held by a UICommandManager. Setup order matters,
 * because everything after InitializeComponent uses the controls it creates, and the selection
 * handlers are hooked up only after the controls have their device. Dispose releases the
 * designer's component container before the base form is torn down.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.IO;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.MainUI
{
	/// <summary>
	/// Main frame window
	/// </summary>
	public partial class MainWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// The device must not be null: its StdText and GetType are read without a null check, so a
		/// null argument throws a NullReferenceException.
		/// </summary>
		public MainWindow(Device clDevice)
		{
			// Called with "yes" before the controls are built; the returned value is kept so it
			// can be handed back once InitializeComponent has run.
			object colorSchemeSettings = SetIEPrintBackground("yes");

			// Runs before InitializeComponent so the color names are reset before any
			// designer-created control uses them.
			ColorSchemeTypeConverter.ResetColorNames();

			m_clDevice = clDevice;

			InitializeComponent();

			// Only a non-null value from the first call is passed back, so InitializeComponent is
			// the only step that runs with the "yes" value in place.
			if (colorSchemeSettings != null)
			{
				SetIEPrintBackground(colorSchemeSettings);
			}

			m_boEmergencyExit = false;
			// The unboxing cast needs the stored setting to be a boxed bool; when the key is
			// absent the default false leaves the Test menu out.
			bool boIncludeTestUI = (bool) GlobalUserSettings.Get("IncludeTestUI", false);
			if (boIncludeTestUI)
			{
				// The Test menu is not registered with the command manager, so its single item
				// runs OnCopyPropertyGridToClipboard directly through its click handler.
				m_clTestCopyPropertyGridToClipboardMenuItem = new MenuItem("Copy PropertyGrid To Clipboard", new System.EventHandler(this.OnCopyPropertyGridToClipboard));
				m_clTestMenu = new MenuItem("Test", new MenuItem[] { m_clTestCopyPropertyGridToClipboardMenuItem });
				// Added after InitializeComponent, so the Test menu comes after all the
				// designer-built menus.
				this.m_clMainMenu.MenuItems.Add(m_clTestMenu);
			}
			// The two trees and the property grid get the same Device instance, so they all show
			// and edit one shared model.
			m_clElementTree.Device = m_clDevice;
			m_clGroupAddressTree.Device = m_clDevice;

			m_clPropertyGrid.Device = m_clDevice;

			m_strHelpFile = Assembly.GetExecutingAssembly().CodeBase;
			if (m_strHelpFile.StartsWith("file:///"))
			{
				m_strHelpFile = m_strHelpFile.Substring(8);
			}
			m_strHelpFile = Path.GetDirectoryName(m_strHelpFile);
			// With a UI culture such as de-DE the two-letter name is "de", so C:\App\de is used if
			// that folder exists.
			if (Directory.Exists(Path.Combine(m_strHelpFile, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)))
			{
				m_strHelpFile = Path.Combine(m_strHelpFile, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
			}
			else
			{
				// The "en" folder is not checked here; the File.Exists test below covers a missing
				// English folder as well.
				m_strHelpFile = Path.Combine(m_strHelpFile, "en");
			}					
			m_strHelpFile = Path.Combine(m_strHelpFile, "TouchPanel2.chm");
			if (File.Exists(m_strHelpFile))
			{
				m_clContextHelpView.HelpFilePath = m_strHelpFile;
			} 
			else
			{
				// A null path records that no help file was found, and the help view is left
				// without a path.
				m_strHelpFile = null;
			}
			// The help view starts disabled whether or not a help file was found.
			m_clContextHelpView.Enabled = false;
			m_clElementTree.SelectionChanged += new ElementTreeControl.SelectionChangedEventHandler(this.ElementTreeSelectionChanged);
			m_clGroupAddressTree.SelectionChanged += new GroupAddressTreeControl.SelectionChangedEventHandler(this.GroupAddressTreeSelectionChanged);
			// The title is replaced only when StdText is non-empty; otherwise the designer's
			// caption stays.
			if ((m_clDevice.StdText != null) && (m_clDevice.StdText != ""))
			{
				this.Text = m_clDevice.StdText;
			}

			//
			// UI Commands Stuff
			//
			m_clUICommandManager = new UICommandManager(m_clDevice != null ? m_clDevice.UndoManager : null);
			// Each menu's popup is registered before the items inside it.
			m_clUICommandManager.RegisterPopup(m_clFileMenu);
			m_clUICommandManager.RegisterCommand(m_clFileImportMenuItem, new FileImportCommand(this));
			m_clUICommandManager.RegisterCommand(m_clFileExportMenuItem, new FileExportCommand(this));
			m_clUICommandManager.RegisterCommand(m_clFileSaveMenuItem, new FileSaveCommand(this));
			// One command class serves both print items: true selects preview, false prints
			// directly.
			m_clUICommandManager.RegisterCommand(m_clFilePrintPreviewMenuItem, new FilePrintCommand(this, true));
			m_clUICommandManager.RegisterCommand(m_clFilePrintMenuItem, new FilePrintCommand(this, false));
			// true makes this the save-and-exit variant; false exits without that flag.
			m_clUICommandManager.RegisterCommand(m_clFileSaveExitMenuItem, new FileExitCommand(this, true));
			m_clUICommandManager.RegisterCommand(m_clFileExitMenuItem, new FileExitCommand(this, false));

			m_clUICommandManager.RegisterPopup(m_clEditMenu);
			// The bool picks the direction (false undo, true redo); for EditCutCopyCommand below,
			// true means cut and false means copy.
			m_clUICommandManager.RegisterCommand(m_clEditUndoMenuItem, new EditUndoRedoCommand(this, false));
			m_clUICommandManager.RegisterCommand(m_clEditRedoMenuItem, new EditUndoRedoCommand(this, true));
			m_clUICommandManager.RegisterCommand(m_clEditCopyMenuItem, new EditCutCopyCommand(this, false));
			m_clUICommandManager.RegisterCommand(m_clEditCutMenuItem, new EditCutCopyCommand(this, true));
			m_clUICommandManager.RegisterCommand(m_clEditPasteMenuItem, new EditPasteCommand(this));
			m_clUICommandManager.RegisterCommand(m_clEditDeleteMenuItem, new EditDeleteCommand(this));
			m_clUICommandManager.RegisterCommand(m_clEditFindMenuItem, new EditFindCommand(this));
			m_clUICommandManager.RegisterCommand(m_clEditFindObjectMenuItem, new EditFindObjectCommand(this));
			
			m_clUICommandManager.RegisterPopup(m_clInsertMenu);
			// Each insert item creates an object of the given business type. Container, PictureBox
			// and Timer are fully qualified because System.ComponentModel, System.Windows.Forms
			// and System.Threading, all imported here, have types with the same names.
			m_clUICommandManager.RegisterCommand(m_clInsertFunctionPageMenuItem, new AddNewCommand(this, typeof(FunctionPage)));
			m_clUICommandManager.RegisterCommand(m_clInsertContainerMenuItem, new AddNewCommand(this, typeof(Ixlavik.TouchPanel2V20.BusinessLogic.Container)));
			m_clUICommandManager.RegisterCommand(m_clInsertFunctionButtonMenuItem, new AddNewCommand(this, typeof(FunctionButton)));
			m_clUICommandManager.RegisterCommand(m_clInsertBoolStateMenuItem, new AddNewCommand(this, typeof(BoolState)));
			m_clUICommandManager.RegisterCommand(m_clInsertValueStateMenuItem, new AddNewCommand(this, typeof(ValueState)));
			m_clUICommandManager.RegisterCommand(m_clInsertValueViewMenuItem, new AddNewCommand(this, typeof(ValueView)));
			m_clUICommandManager.RegisterCommand(m_clInsertValueSetMenuItem, new AddNewCommand(this, typeof(ValueSet)));
			m_clUICommandManager.RegisterCommand(m_clInsertThermostatControlMenuItem, new AddNewCommand(this, typeof(ThermostatControl)));
			m_clUICommandManager.RegisterCommand(m_clInsertSwitchControlMenuItem, new AddNewCommand(this, typeof(SwitchControl)));
			m_clUICommandManager.RegisterCommand(m_clInsertPictureBoxMenuItem, new AddNewCommand(this, typeof(Ixlavik.TouchPanel2V20.BusinessLogic.PictureBox)));
			m_clUICommandManager.RegisterCommand(m_clInsertNavigationPageMenuItem, new AddNewCommand(this, typeof(NavigationPage)));
			m_clUICommandManager.RegisterCommand(m_clInsertNavigationButtonMenuItem, new AddNewCommand(this, typeof(NavigationButton)));
			m_clUICommandManager.RegisterCommand(m_clInsertThermostatMenuItem, new AddNewCommand(this, typeof(Thermostat)));
			m_clUICommandManager.RegisterCommand(m_clInsertTimerMenuItem, new AddNewCommand(this, typeof(Ixlavik.TouchPanel2V20.BusinessLogic.Timer)));
			m_clUICommandManager.RegisterCommand(m_clInsertTimerChannelMenuItem, new AddNewCommand(this, typeof(TimerChannel)));
			m_clUICommandManager.RegisterCommand(m_clInsertTimerSwitchTimeMenuItem, new AddNewCommand(this, typeof(TimerSwitchTime)));
			m_clUICommandManager.RegisterCommand(m_clInsertAlarmModuleMenuItem, new AddNewCommand(this, typeof(AlarmModule)));
			m_clUICommandManager.RegisterCommand(m_clInsertAlarmMessageMenuItem, new AddNewCommand(this, typeof(Ixlavik.TouchPanel2V20.BusinessLogic.AlarmMessage)));
			m_clUICommandManager.RegisterCommand(m_clInsertPresenceSimulationMenuItem, new AddNewCommand(this, typeof(Ixlavik.TouchPanel2V20.BusinessLogic.PresenceSimulation)));
			m_clUICommandManager.RegisterCommand(m_clInsertPresenceSimulationChannelMenuItem, new AddNewCommand(this, typeof(Ixlavik.TouchPanel2V20.BusinessLogic.PresenceSimulationChannel)));
			m_clUICommandManager.RegisterCommand(m_clInsertLogicGateMenuItem, new AddNewCommand(this, typeof(LogicGate)));
			m_clUICommandManager.RegisterCommand(m_clInsertLogicInputMenuItem, new AddNewCommand(this, typeof(LogicInput)));
			m_clUICommandManager.RegisterCommand(m_clInsertLogicOutputMenuItem, new AddNewCommand(this, typeof(LogicOutput)));
			m_clUICommandManager.RegisterCommand(m_clInsertSceneModuleMenuItem, new AddNewCommand(this, typeof(SceneModule)));
			m_clUICommandManager.RegisterCommand(m_clInsertSceneChannelMenuItem, new AddNewCommand(this, typeof(SceneChannel)));
			m_clUICommandManager.RegisterCommand(m_clInsertSceneMenuItem, new AddNewCommand(this, typeof(Scene)));
			m_clUICommandManager.RegisterCommand(m_clInsertLockModuleMenuItem, new AddNewCommand(this, typeof(LockModule)));
			m_clUICommandManager.RegisterCommand(m_clInsertUserMenuItem, new AddNewCommand(this, typeof(User)));

			m_clUICommandManager.RegisterPopup(m_clConfigurationMenu);
			m_clUICommandManager.RegisterCommand(m_clConfigurationTextsMenuItem, new ConfigurationTextResourceEditorCommand(this));
			// The resource property is looked up by name through reflection; if the Device type
			// has no such property, GetProperty returns null and that null is passed to the
			// command.
			m_clUICommandManager.RegisterCommand(this.m_clConfigurationPicturesMenuItem, new ConfigurationImageResourceEditorCommand(this, this.m_clDevice, this.m_clDevice.GetType().GetProperty("PageImgResourceManager")));
			m_clUICommandManager.RegisterCommand(this.m_clConfigurationSlideshowMenuItem, new ConfigurationImageResourceEditorCommand(this, this.m_clDevice, this.m_clDevice.GetType().GetProperty("SlideshowImgResourceManager")));
			m_clUICommandManager.RegisterCommand(this.m_clConfigurationPasswordMenuItem, new ConfigurationPasswordCommand(this));
			m_clUICommandManager.RegisterCommand(this.m_clCheckConfigurationMenuItem, new ConfigurationCheckCommand(this));
			m_clUICommandManager.RegisterPopup(this.m_clDeviceMenu);
			// The bool picks the FTP variant of the write and read commands.
			m_clUICommandManager.RegisterCommand(m_clDeviceWriteMenuItem, new DeviceWriteCommand(this, false));
			m_clUICommandManager.RegisterCommand(m_clDeviceWriteFtpMenuItem, new DeviceWriteCommand(this, true));
			m_clUICommandManager.RegisterCommand(m_clDeviceReadMenuItem, new DeviceReadCommand(this, false));
			m_clUICommandManager.RegisterCommand(m_clDeviceReadFtpMenuItem, new DeviceReadCommand(this, true));
			m_clUICommandManager.RegisterCommand(m_clDeviceUnloadMenuItem, new DeviceUnloadCommand(this));
			m_clUICommandManager.RegisterCommand(m_clDeviceFirmwareUpdateMenuItem, new DeviceFirmwareUpdateCommand(this));
			m_clUICommandManager.RegisterCommand(m_clDeviceReadSystemStatusMenuItem, new DeviceReadSystemStatusCommand(this));
			m_clUICommandManager.RegisterPopup(m_clViewMenu);
			m_clUICommandManager.RegisterCommand(m_clViewPreviewMenuItem, new ViewPreviewCommand(this));
			// The menu item toggles the resource monitor, while the status bar panel below uses
			// Show.
			m_clUICommandManager.RegisterCommand(m_clViewResourceMonitorMenuItem, new ViewResourceMonitorCommand(this, ViewResourceMonitorCommand.Method.Toggle));
			m_clUICommandManager.RegisterCommand(m_clViewOptionsMenuItem, new ViewOptionsCommand(this));
			m_clUICommandManager.RegisterPopup(m_clHelpMenu);
			m_clUICommandManager.RegisterCommand(m_clHelpContentsMenuItem, new HelpContentsCommand(this));
			m_clUICommandManager.RegisterCommand(m_clHelpAboutMenuItem, new HelpAboutCommand(this));

			// Toolbar buttons get their own command instances instead of sharing the menu items'
			// objects; the print button uses preview mode.
			m_clUICommandManager.RegisterCommand(m_clSaveToolBarButton, new FileSaveCommand(this));
			m_clUICommandManager.RegisterCommand(m_clPrintToolBarButton, new FilePrintCommand(this, true));
			m_clUICommandManager.RegisterCommand(m_clCopyToolBarButton, new EditCutCopyCommand(this, false));
			m_clUICommandManager.RegisterCommand(m_clCutToolBarButton, new EditCutCopyCommand(this, true));
			m_clUICommandManager.RegisterCommand(m_clPasteToolBarButton, new EditPasteCommand(this));
			m_clUICommandManager.RegisterCommand(m_clEditDeleteToolBarButton, new EditDeleteCommand(this));
			m_clUICommandManager.RegisterCommand(m_clEditUndoToolBarButton, new EditUndoRedoCommand(this, false));
			m_clUICommandManager.RegisterCommand(m_clEditRedoToolBarButton, new EditUndoRedoCommand(this, true));
			m_clUICommandManager.RegisterCommand(m_clFindToolBarButton, new EditFindCommand(this));
			m_clUICommandManager.RegisterCommand(m_clNewFunctionPageToolBarButton, new AddNewCommand(this, typeof(FunctionPage)));
			m_clUICommandManager.RegisterCommand(m_clNewContainerToolBarButton, new AddNewCommand(this, typeof(Ixlavik.TouchPanel2V20.BusinessLogic.Container)));
			m_clUICommandManager.RegisterCommand(m_clNewFunctionButtonToolBarButton, new AddNewCommand(this, typeof(FunctionButton)));
			m_clUICommandManager.RegisterCommand(m_clNewBoolStateToolBarButton, new AddNewCommand(this, typeof(BoolState)));
			m_clUICommandManager.RegisterCommand(m_clNewValueStateToolBarButton, new AddNewCommand(this, typeof(ValueState)));
			m_clUICommandManager.RegisterCommand(m_clNewValueViewToolBarButton, new AddNewCommand(this, typeof(ValueView)));
			m_clUICommandManager.RegisterCommand(m_clNewValueSetToolBarButton, new AddNewCommand(this, typeof(ValueSet)));
			m_clUICommandManager.RegisterCommand(m_clNewPictureBoxToolBarButton, new AddNewCommand(this, typeof(Ixlavik.TouchPanel2V20.BusinessLogic.PictureBox)));
			m_clUICommandManager.RegisterCommand(m_clOptionsToolBarButton, new ViewOptionsCommand(this));
			m_clUICommandManager.RegisterCommand(m_clHelpToolBarButton, new HelpContentsCommand(this));

			// Status bar panels are registered like menu items and buttons, so clicking them runs
			// a command too.
			m_clUICommandManager.RegisterCommand(m_clCurrentLanguagePanel, new StatusBarCurrentLanguageCommand(this));
			m_clUICommandManager.RegisterCommand(m_clResMonSummaryPanel, new ViewResourceMonitorCommand(this, ViewResourceMonitorCommand.Method.Show));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true only on an explicit Dispose call; on the finalizer path the
			// designer components are left alone.
			if( disposing )
			{
				// The designer container can be null when the form has no components that need
				// disposal.
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base form is disposed in both cases, after this form's own components.
			base.Dispose( disposing );
		}
	}
}

namespace Ixlavik.TouchPanel2V20.MainUI
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainWindow));
            this.m_clMainMenu = new System.Windows.Forms.MainMenu();
            this.m_clFileMenu = new System.Windows.Forms.MenuItem();
            this.m_clFileExportMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clFileImportMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clFileMenuSeparator1 = new System.Windows.Forms.MenuItem();
            this.m_clFileSaveMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clFileMenuSeparator2 = new System.Windows.Forms.MenuItem();
            this.m_clFilePrintPreviewMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clFilePrintMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clFileMenuSeparator3 = new System.Windows.Forms.MenuItem();
            this.m_clFileSaveExitMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clFileExitMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clEditMenu = new System.Windows.Forms.MenuItem();
            this.m_clEditUndoMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clEditRedoMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clEditMenuSeparator1 = new System.Windows.Forms.MenuItem();
            this.m_clEditCutMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clEditCopyMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clEditPasteMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clEditDeleteMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clEditMenuSeparator2 = new System.Windows.Forms.MenuItem();
            this.m_clEditFindMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clEditFindObjectMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertMenu = new System.Windows.Forms.MenuItem();
            this.m_clConfigurationMenu = new System.Windows.Forms.MenuItem();
            this.m_clConfigurationTextsMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clConfigurationPicturesMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clConfigurationSlideshowMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clConfigurationMenuSeparator1 = new System.Windows.Forms.MenuItem();
            this.m_clConfigurationPasswordMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clConfigurationMenuSeparator2 = new System.Windows.Forms.MenuItem();
            this.m_clCheckConfigurationMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clDeviceMenu = new System.Windows.Forms.MenuItem();
            this.m_clDeviceWriteMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clDeviceFirmwareUpdateMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clDeviceMenuSeparator1 = new System.Windows.Forms.MenuItem();
            this.m_clDeviceUnloadMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clDeviceMenuSeparator2 = new System.Windows.Forms.MenuItem();
            this.m_clDeviceReadMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clDeviceReadSystemStatusMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clViewMenu = new System.Windows.Forms.MenuItem();
            this.m_clViewPreviewMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clViewResourceMonitorMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clViewMenuSeparator1 = new System.Windows.Forms.MenuItem();
            this.m_clViewOptionsMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clHelpMenu = new System.Windows.Forms.MenuItem();
            this.m_clHelpContentsMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clHelpAboutMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertFunctionPageMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertContainerMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertFunctionButtonMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertBoolStateMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertValueStateMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertValueViewMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertValueSetMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertThermostatControlMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertSwitchControlMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertPictureBoxMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.m_clInsertNavigationPageMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertNavigationButtonMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.m_clInsertThermostatMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertTimerMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertTimerChannelMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertTimerSwitchTimeMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertAlarmModuleMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertAlarmMessageMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertPresenceSimulationMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertPresenceSimulationChannelMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertLogicGateMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertLogicInputMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertLogicOutputMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertSceneModuleMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertSceneChannelMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertSceneMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertLockModuleMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clInsertUserMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clStatusBar = new System.Windows.Forms.StatusBar();
            this.m_clDefaultPanel = new System.Windows.Forms.StatusBarPanel();
            this.m_clCurrentLanguagePanel = new System.Windows.Forms.StatusBarPanel();
            this.m_clResMonSummaryPanel = new System.Windows.Forms.StatusBarPanel();
            this.m_clToolBar = new System.Windows.Forms.ToolBar();
            this.m_clSaveToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clPrintToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clToolBarSeparator1 = new System.Windows.Forms.ToolBarButton();
            this.m_clCopyToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clCutToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clPasteToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clEditDeleteToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clEditUndoToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clEditRedoToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clFindToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clToolBarSeparator2 = new System.Windows.Forms.ToolBarButton();
            this.m_clNewFunctionPageToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clNewContainerToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clNewFunctionButtonToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clNewBoolStateToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clNewValueStateToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clNewValueViewToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clNewValueSetToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clNewPictureBoxToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clToolBarSeparator3 = new System.Windows.Forms.ToolBarButton();
            this.m_clOptionsToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clHelpToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_clToolbarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_clPanelLeft = new System.Windows.Forms.Panel();
            this.m_clGroupAddressTree = new Ixlavik.TouchPanel2V20.UIControls.GroupAddressTreeControl();
            this.m_clSplitterHorizontalLeft = new System.Windows.Forms.Splitter();
            this.m_clElementTree = new Ixlavik.TouchPanel2V20.UIControls.ElementTreeControl();
            this.m_clSplitterVertical = new System.Windows.Forms.Splitter();
            this.m_clPanelRight = new System.Windows.Forms.Panel();
            this.m_clPropertyGrid = new Ixlavik.TouchPanel2V20.UIControls.PropertyViewControl();
            this.m_clSplitterHorizontalRight = new System.Windows.Forms.Splitter();
            this.m_clContextHelpView = new Ixlavik.TouchPanel2V20.UIControls.ContextHelpControl();
            this.m_clDeviceWriteFtpMenuItem = new System.Windows.Forms.MenuItem();
            this.m_clDeviceReadFtpMenuItem = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_clDefaultPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_clCurrentLanguagePanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_clResMonSummaryPanel)).BeginInit();
            this.m_clPanelLeft.SuspendLayout();
            this.m_clPanelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_clMainMenu
            // 
            this.m_clMainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_clFileMenu,
            this.m_clEditMenu,
            this.m_clInsertMenu,
            this.m_clConfigurationMenu,
            this.m_clDeviceMenu,
            this.m_clViewMenu,
            this.m_clHelpMenu});
            this.m_clMainMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clMainMenu.RightToLeft")));
            // 
            // m_clFileMenu
            // 
            this.m_clFileMenu.Enabled = ((bool)(resources.GetObject("m_clFileMenu.Enabled")));
            this.m_clFileMenu.Index = 0;
            this.m_clFileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_clFileExportMenuItem,
            this.m_clFileImportMenuItem,
            this.m_clFileMenuSeparator1,
            this.m_clFileSaveMenuItem,
            this.m_clFileMenuSeparator2,
            this.m_clFilePrintPreviewMenuItem,
            this.m_clFilePrintMenuItem,
            this.m_clFileMenuSeparator3,
            this.m_clFileSaveExitMenuItem,
            this.m_clFileExitMenuItem});
            this.m_clFileMenu.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clFileMenu.Shortcut")));
            this.m_clFileMenu.ShowShortcut = ((bool)(resources.GetObject("m_clFileMenu.ShowShortcut")));
            this.m_clFileMenu.Text = resources.GetString("m_clFileMenu.Text");
            this.m_clFileMenu.Visible = ((bool)(resources.GetObject("m_clFileMenu.Visible")));
            // 
            // m_clFileExportMenuItem
            // 
            this.m_clFileExportMenuItem.Enabled = ((bool)(resources.GetObject("m_clFileExportMenuItem.Enabled")));
            this.m_clFileExportMenuItem.Index = 0;
            this.m_clFileExportMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clFileExportMenuItem.Shortcut")));
            this.m_clFileExportMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clFileExportMenuItem.ShowShortcut")));
            this.m_clFileExportMenuItem.Text = resources.GetString("m_clFileExportMenuItem.Text");
            this.m_clFileExportMenuItem.Visible = ((bool)(resources.GetObject("m_clFileExportMenuItem.Visible")));
            // 
            // m_clFileImportMenuItem
            // 
            this.m_clFileImportMenuItem.Enabled = ((bool)(resources.GetObject("m_clFileImportMenuItem.Enabled")));
            this.m_clFileImportMenuItem.Index = 1;
            this.m_clFileImportMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clFileImportMenuItem.Shortcut")));
            this.m_clFileImportMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clFileImportMenuItem.ShowShortcut")));
            this.m_clFileImportMenuItem.Text = resources.GetString("m_clFileImportMenuItem.Text");
            this.m_clFileImportMenuItem.Visible = ((bool)(resources.GetObject("m_clFileImportMenuItem.Visible")));
            // 
            // m_clFileMenuSeparator1
            // 
            this.m_clFileMenuSeparator1.Enabled = ((bool)(resources.GetObject("m_clFileMenuSeparator1.Enabled")));
            this.m_clFileMenuSeparator1.Index = 2;
            this.m_clFileMenuSeparator1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clFileMenuSeparator1.Shortcut")));
            this.m_clFileMenuSeparator1.ShowShortcut = ((bool)(resources.GetObject("m_clFileMenuSeparator1.ShowShortcut")));
            this.m_clFileMenuSeparator1.Text = resources.GetString("m_clFileMenuSeparator1.Text");
            this.m_clFileMenuSeparator1.Visible = ((bool)(resources.GetObject("m_clFileMenuSeparator1.Visible")));
            // 
            // m_clFileSaveMenuItem
            // 
            this.m_clFileSaveMenuItem.Enabled = ((bool)(resources.GetObject("m_clFileSaveMenuItem.Enabled")));
            this.m_clFileSaveMenuItem.Index = 3;
            this.m_clFileSaveMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clFileSaveMenuItem.Shortcut")));
            this.m_clFileSaveMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clFileSaveMenuItem.ShowShortcut")));
            this.m_clFileSaveMenuItem.Text = resources.GetString("m_clFileSaveMenuItem.Text");
            this.m_clFileSaveMenuItem.Visible = ((bool)(resources.GetObject("m_clFileSaveMenuItem.Visible")));
            // 
            // m_clFileMenuSeparator2
            // 
            this.m_clFileMenuSeparator2.Enabled = ((bool)(resources.GetObject("m_clFileMenuSeparator2.Enabled")));
            this.m_clFileMenuSeparator2.Index = 4;
            this.m_clFileMenuSeparator2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clFileMenuSeparator2.Shortcut")));
            this.m_clFileMenuSeparator2.ShowShortcut = ((bool)(resources.GetObject("m_clFileMenuSeparator2.ShowShortcut")));
            this.m_clFileMenuSeparator2.Text = resources.GetString("m_clFileMenuSeparator2.Text");
            this.m_clFileMenuSeparator2.Visible = ((bool)(resources.GetObject("m_clFileMenuSeparator2.Visible")));
            // 
            // m_clFilePrintPreviewMenuItem
            // 
            this.m_clFilePrintPreviewMenuItem.Enabled = ((bool)(resources.GetObject("m_clFilePrintPreviewMenuItem.Enabled")));
            this.m_clFilePrintPreviewMenuItem.Index = 5;
            this.m_clFilePrintPreviewMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clFilePrintPreviewMenuItem.Shortcut")));
            this.m_clFilePrintPreviewMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clFilePrintPreviewMenuItem.ShowShortcut")));
            this.m_clFilePrintPreviewMenuItem.Text = resources.GetString("m_clFilePrintPreviewMenuItem.Text");
            this.m_clFilePrintPreviewMenuItem.Visible = ((bool)(resources.GetObject("m_clFilePrintPreviewMenuItem.Visible")));
            // 
            // m_clFilePrintMenuItem
            // 
            this.m_clFilePrintMenuItem.Enabled = ((bool)(resources.GetObject("m_clFilePrintMenuItem.Enabled")));
            this.m_clFilePrintMenuItem.Index = 6;
            this.m_clFilePrintMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clFilePrintMenuItem.Shortcut")));
            this.m_clFilePrintMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clFilePrintMenuItem.ShowShortcut")));
            this.m_clFilePrintMenuItem.Text = resources.GetString("m_clFilePrintMenuItem.Text");
            this.m_clFilePrintMenuItem.Visible = ((bool)(resources.GetObject("m_clFilePrintMenuItem.Visible")));
            // 
            // m_clFileMenuSeparator3
            // 
            this.m_clFileMenuSeparator3.Enabled = ((bool)(resources.GetObject("m_clFileMenuSeparator3.Enabled")));
            this.m_clFileMenuSeparator3.Index = 7;
            this.m_clFileMenuSeparator3.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clFileMenuSeparator3.Shortcut")));
            this.m_clFileMenuSeparator3.ShowShortcut = ((bool)(resources.GetObject("m_clFileMenuSeparator3.ShowShortcut")));
            this.m_clFileMenuSeparator3.Text = resources.GetString("m_clFileMenuSeparator3.Text");
            this.m_clFileMenuSeparator3.Visible = ((bool)(resources.GetObject("m_clFileMenuSeparator3.Visible")));
            // 
            // m_clFileSaveExitMenuItem
            // 
            this.m_clFileSaveExitMenuItem.Enabled = ((bool)(resources.GetObject("m_clFileSaveExitMenuItem.Enabled")));
            this.m_clFileSaveExitMenuItem.Index = 8;
            this.m_clFileSaveExitMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clFileSaveExitMenuItem.Shortcut")));
            this.m_clFileSaveExitMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clFileSaveExitMenuItem.ShowShortcut")));
            this.m_clFileSaveExitMenuItem.Text = resources.GetString("m_clFileSaveExitMenuItem.Text");
            this.m_clFileSaveExitMenuItem.Visible = ((bool)(resources.GetObject("m_clFileSaveExitMenuItem.Visible")));
            // 
            // m_clFileExitMenuItem
            // 
            this.m_clFileExitMenuItem.Enabled = ((bool)(resources.GetObject("m_clFileExitMenuItem.Enabled")));
            this.m_clFileExitMenuItem.Index = 9;
            this.m_clFileExitMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clFileExitMenuItem.Shortcut")));
            this.m_clFileExitMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clFileExitMenuItem.ShowShortcut")));
            this.m_clFileExitMenuItem.Text = resources.GetString("m_clFileExitMenuItem.Text");
            this.m_clFileExitMenuItem.Visible = ((bool)(resources.GetObject("m_clFileExitMenuItem.Visible")));
            // 
            // m_clEditMenu
            // 
            this.m_clEditMenu.Enabled = ((bool)(resources.GetObject("m_clEditMenu.Enabled")));
            this.m_clEditMenu.Index = 1;
            this.m_clEditMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_clEditUndoMenuItem,
            this.m_clEditRedoMenuItem,
            this.m_clEditMenuSeparator1,
            this.m_clEditCutMenuItem,
            this.m_clEditCopyMenuItem,
            this.m_clEditPasteMenuItem,
            this.m_clEditDeleteMenuItem,
            this.m_clEditMenuSeparator2,
            this.m_clEditFindMenuItem,
            this.m_clEditFindObjectMenuItem});
            this.m_clEditMenu.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clEditMenu.Shortcut")));
            this.m_clEditMenu.ShowShortcut = ((bool)(resources.GetObject("m_clEditMenu.ShowShortcut")));
            this.m_clEditMenu.Text = resources.GetString("m_clEditMenu.Text");
            this.m_clEditMenu.Visible = ((bool)(resources.GetObject("m_clEditMenu.Visible")));
            // 
            // m_clEditUndoMenuItem
            // 
            this.m_clEditUndoMenuItem.Enabled = ((bool)(resources.GetObject("m_clEditUndoMenuItem.Enabled")));
            this.m_clEditUndoMenuItem.Index = 0;
            this.m_clEditUndoMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clEditUndoMenuItem.Shortcut")));
            this.m_clEditUndoMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clEditUndoMenuItem.ShowShortcut")));
            this.m_clEditUndoMenuItem.Text = resources.GetString("m_clEditUndoMenuItem.Text");
            this.m_clEditUndoMenuItem.Visible = ((bool)(resources.GetObject("m_clEditUndoMenuItem.Visible")));
            // 
            // m_clEditRedoMenuItem
            // 
            this.m_clEditRedoMenuItem.Enabled = ((bool)(resources.GetObject("m_clEditRedoMenuItem.Enabled")));
            this.m_clEditRedoMenuItem.Index = 1;
            this.m_clEditRedoMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clEditRedoMenuItem.Shortcut")));
            this.m_clEditRedoMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clEditRedoMenuItem.ShowShortcut")));
            this.m_clEditRedoMenuItem.Text = resources.GetString("m_clEditRedoMenuItem.Text");
            this.m_clEditRedoMenuItem.Visible = ((bool)(resources.GetObject("m_clEditRedoMenuItem.Visible")));
            // 
            // m_clEditMenuSeparator1
            // 
            this.m_clEditMenuSeparator1.Enabled = ((bool)(resources.GetObject("m_clEditMenuSeparator1.Enabled")));
            this.m_clEditMenuSeparator1.Index = 2;
            this.m_clEditMenuSeparator1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clEditMenuSeparator1.Shortcut")));
            this.m_clEditMenuSeparator1.ShowShortcut = ((bool)(resources.GetObject("m_clEditMenuSeparator1.ShowShortcut")));
            this.m_clEditMenuSeparator1.Text = resources.GetString("m_clEditMenuSeparator1.Text");
            this.m_clEditMenuSeparator1.Visible = ((bool)(resources.GetObject("m_clEditMenuSeparator1.Visible")));
            // 
            // m_clEditCutMenuItem
            // 
            this.m_clEditCutMenuItem.Enabled = ((bool)(resources.GetObject("m_clEditCutMenuItem.Enabled")));
            this.m_clEditCutMenuItem.Index = 3;
            this.m_clEditCutMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clEditCutMenuItem.Shortcut")));
            this.m_clEditCutMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clEditCutMenuItem.ShowShortcut")));
            this.m_clEditCutMenuItem.Text = resources.GetString("m_clEditCutMenuItem.Text");
            this.m_clEditCutMenuItem.Visible = ((bool)(resources.GetObject("m_clEditCutMenuItem.Visible")));
            // 
            // m_clEditCopyMenuItem
            // 
            this.m_clEditCopyMenuItem.Enabled = ((bool)(resources.GetObject("m_clEditCopyMenuItem.Enabled")));
            this.m_clEditCopyMenuItem.Index = 4;
            this.m_clEditCopyMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clEditCopyMenuItem.Shortcut")));
            this.m_clEditCopyMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clEditCopyMenuItem.ShowShortcut")));
            this.m_clEditCopyMenuItem.Text = resources.GetString("m_clEditCopyMenuItem.Text");
            this.m_clEditCopyMenuItem.Visible = ((bool)(resources.GetObject("m_clEditCopyMenuItem.Visible")));
            // 
            // m_clEditPasteMenuItem
            // 
            this.m_clEditPasteMenuItem.Enabled = ((bool)(resources.GetObject("m_clEditPasteMenuItem.Enabled")));
            this.m_clEditPasteMenuItem.Index = 5;
            this.m_clEditPasteMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clEditPasteMenuItem.Shortcut")));
            this.m_clEditPasteMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clEditPasteMenuItem.ShowShortcut")));
            this.m_clEditPasteMenuItem.Text = resources.GetString("m_clEditPasteMenuItem.Text");
            this.m_clEditPasteMenuItem.Visible = ((bool)(resources.GetObject("m_clEditPasteMenuItem.Visible")));
            // 
            // m_clEditDeleteMenuItem
            // 
            this.m_clEditDeleteMenuItem.Enabled = ((bool)(resources.GetObject("m_clEditDeleteMenuItem.Enabled")));
            this.m_clEditDeleteMenuItem.Index = 6;
            this.m_clEditDeleteMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clEditDeleteMenuItem.Shortcut")));
            this.m_clEditDeleteMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clEditDeleteMenuItem.ShowShortcut")));
            this.m_clEditDeleteMenuItem.Text = resources.GetString("m_clEditDeleteMenuItem.Text");
            this.m_clEditDeleteMenuItem.Visible = ((bool)(resources.GetObject("m_clEditDeleteMenuItem.Visible")));
            // 
            // m_clEditMenuSeparator2
            // 
            this.m_clEditMenuSeparator2.Enabled = ((bool)(resources.GetObject("m_clEditMenuSeparator2.Enabled")));
            this.m_clEditMenuSeparator2.Index = 7;
            this.m_clEditMenuSeparator2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clEditMenuSeparator2.Shortcut")));
            this.m_clEditMenuSeparator2.ShowShortcut = ((bool)(resources.GetObject("m_clEditMenuSeparator2.ShowShortcut")));
            this.m_clEditMenuSeparator2.Text = resources.GetString("m_clEditMenuSeparator2.Text");
            this.m_clEditMenuSeparator2.Visible = ((bool)(resources.GetObject("m_clEditMenuSeparator2.Visible")));
            // 
            // m_clEditFindMenuItem
            // 
            this.m_clEditFindMenuItem.Enabled = ((bool)(resources.GetObject("m_clEditFindMenuItem.Enabled")));
            this.m_clEditFindMenuItem.Index = 8;
            this.m_clEditFindMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clEditFindMenuItem.Shortcut")));
            this.m_clEditFindMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clEditFindMenuItem.ShowShortcut")));
            this.m_clEditFindMenuItem.Text = resources.GetString("m_clEditFindMenuItem.Text");
            this.m_clEditFindMenuItem.Visible = ((bool)(resources.GetObject("m_clEditFindMenuItem.Visible")));
            // 
            // m_clEditFindObjectMenuItem
            // 
            this.m_clEditFindObjectMenuItem.Enabled = ((bool)(resources.GetObject("m_clEditFindObjectMenuItem.Enabled")));
            this.m_clEditFindObjectMenuItem.Index = 9;
            this.m_clEditFindObjectMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clEditFindObjectMenuItem.Shortcut")));
            this.m_clEditFindObjectMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clEditFindObjectMenuItem.ShowShortcut")));
            this.m_clEditFindObjectMenuItem.Text = resources.GetString("m_clEditFindObjectMenuItem.Text");
            this.m_clEditFindObjectMenuItem.Visible = ((bool)(resources.GetObject("m_clEditFindObjectMenuItem.Visible")));
            // 
            // m_clInsertMenu
            // 
            this.m_clInsertMenu.Enabled = ((bool)(resources.GetObject("m_clInsertMenu.Enabled")));
            this.m_clInsertMenu.Index = 2;
            this.m_clInsertMenu.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertMenu.Shortcut")));
            this.m_clInsertMenu.ShowShortcut = ((bool)(resources.GetObject("m_clInsertMenu.ShowShortcut")));
            this.m_clInsertMenu.Text = resources.GetString("m_clInsertMenu.Text");
            this.m_clInsertMenu.Visible = ((bool)(resources.GetObject("m_clInsertMenu.Visible")));
            this.m_clInsertMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_clInsertFunctionPageMenuItem,
            this.m_clInsertContainerMenuItem,
            this.m_clInsertFunctionButtonMenuItem,
            this.m_clInsertBoolStateMenuItem,
            this.m_clInsertValueStateMenuItem,
            this.m_clInsertValueViewMenuItem,
            this.m_clInsertValueSetMenuItem,
            this.m_clInsertThermostatControlMenuItem,
            this.m_clInsertSwitchControlMenuItem,
            this.m_clInsertPictureBoxMenuItem,
            this.menuItem9,
            this.m_clInsertNavigationPageMenuItem,
            this.m_clInsertNavigationButtonMenuItem,
            this.menuItem12,
            this.m_clInsertThermostatMenuItem,
            this.m_clInsertTimerMenuItem,
            this.m_clInsertTimerChannelMenuItem,
            this.m_clInsertTimerSwitchTimeMenuItem,
            this.m_clInsertAlarmModuleMenuItem,
            this.m_clInsertAlarmMessageMenuItem,
            this.m_clInsertPresenceSimulationMenuItem,
            this.m_clInsertPresenceSimulationChannelMenuItem,
            this.m_clInsertLogicGateMenuItem,
            this.m_clInsertLogicInputMenuItem,
            this.m_clInsertLogicOutputMenuItem,
            this.m_clInsertSceneModuleMenuItem,
            this.m_clInsertSceneChannelMenuItem,
            this.m_clInsertSceneMenuItem,
            this.m_clInsertLockModuleMenuItem,
            this.m_clInsertUserMenuItem});
            // 
            // m_clConfigurationMenu
            // 
            this.m_clConfigurationMenu.Enabled = ((bool)(resources.GetObject("m_clConfigurationMenu.Enabled")));
            this.m_clConfigurationMenu.Index = 3;
            this.m_clConfigurationMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_clConfigurationTextsMenuItem,
            this.m_clConfigurationPicturesMenuItem,
            this.m_clConfigurationSlideshowMenuItem,
            this.m_clConfigurationMenuSeparator1,
            this.m_clConfigurationPasswordMenuItem,
            this.m_clConfigurationMenuSeparator2,
            this.m_clCheckConfigurationMenuItem});
            this.m_clConfigurationMenu.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clConfigurationMenu.Shortcut")));
            this.m_clConfigurationMenu.ShowShortcut = ((bool)(resources.GetObject("m_clConfigurationMenu.ShowShortcut")));
            this.m_clConfigurationMenu.Text = resources.GetString("m_clConfigurationMenu.Text");
            this.m_clConfigurationMenu.Visible = ((bool)(resources.GetObject("m_clConfigurationMenu.Visible")));
            // 
            // m_clConfigurationTextsMenuItem
            // 
            this.m_clConfigurationTextsMenuItem.Enabled = ((bool)(resources.GetObject("m_clConfigurationTextsMenuItem.Enabled")));
            this.m_clConfigurationTextsMenuItem.Index = 0;
            this.m_clConfigurationTextsMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clConfigurationTextsMenuItem.Shortcut")));
            this.m_clConfigurationTextsMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clConfigurationTextsMenuItem.ShowShortcut")));
            this.m_clConfigurationTextsMenuItem.Text = resources.GetString("m_clConfigurationTextsMenuItem.Text");
            this.m_clConfigurationTextsMenuItem.Visible = ((bool)(resources.GetObject("m_clConfigurationTextsMenuItem.Visible")));
            // 
            // m_clConfigurationPicturesMenuItem
            // 
            this.m_clConfigurationPicturesMenuItem.Enabled = ((bool)(resources.GetObject("m_clConfigurationPicturesMenuItem.Enabled")));
            this.m_clConfigurationPicturesMenuItem.Index = 1;
            this.m_clConfigurationPicturesMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clConfigurationPicturesMenuItem.Shortcut")));
            this.m_clConfigurationPicturesMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clConfigurationPicturesMenuItem.ShowShortcut")));
            this.m_clConfigurationPicturesMenuItem.Text = resources.GetString("m_clConfigurationPicturesMenuItem.Text");
            this.m_clConfigurationPicturesMenuItem.Visible = ((bool)(resources.GetObject("m_clConfigurationPicturesMenuItem.Visible")));
            // 
            // m_clConfigurationSlideshowMenuItem
            // 
            this.m_clConfigurationSlideshowMenuItem.Enabled = ((bool)(resources.GetObject("m_clConfigurationSlideshowMenuItem.Enabled")));
            this.m_clConfigurationSlideshowMenuItem.Index = 2;
            this.m_clConfigurationSlideshowMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clConfigurationSlideshowMenuItem.Shortcut")));
            this.m_clConfigurationSlideshowMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clConfigurationSlideshowMenuItem.ShowShortcut")));
            this.m_clConfigurationSlideshowMenuItem.Text = resources.GetString("m_clConfigurationSlideshowMenuItem.Text");
            this.m_clConfigurationSlideshowMenuItem.Visible = ((bool)(resources.GetObject("m_clConfigurationSlideshowMenuItem.Visible")));
            // 
            // m_clConfigurationMenuSeparator1
            // 
            this.m_clConfigurationMenuSeparator1.Enabled = ((bool)(resources.GetObject("m_clConfigurationMenuSeparator1.Enabled")));
            this.m_clConfigurationMenuSeparator1.Index = 3;
            this.m_clConfigurationMenuSeparator1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clConfigurationMenuSeparator1.Shortcut")));
            this.m_clConfigurationMenuSeparator1.ShowShortcut = ((bool)(resources.GetObject("m_clConfigurationMenuSeparator1.ShowShortcut")));
            this.m_clConfigurationMenuSeparator1.Text = resources.GetString("m_clConfigurationMenuSeparator1.Text");
            this.m_clConfigurationMenuSeparator1.Visible = ((bool)(resources.GetObject("m_clConfigurationMenuSeparator1.Visible")));
            // 
            // m_clConfigurationPasswordMenuItem
            // 
            this.m_clConfigurationPasswordMenuItem.Enabled = ((bool)(resources.GetObject("m_clConfigurationPasswordMenuItem.Enabled")));
            this.m_clConfigurationPasswordMenuItem.Index = 4;
            this.m_clConfigurationPasswordMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clConfigurationPasswordMenuItem.Shortcut")));
            this.m_clConfigurationPasswordMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clConfigurationPasswordMenuItem.ShowShortcut")));
            this.m_clConfigurationPasswordMenuItem.Text = resources.GetString("m_clConfigurationPasswordMenuItem.Text");
            this.m_clConfigurationPasswordMenuItem.Visible = ((bool)(resources.GetObject("m_clConfigurationPasswordMenuItem.Visible")));
            // 
            // m_clConfigurationMenuSeparator2
            // 
            this.m_clConfigurationMenuSeparator2.Enabled = ((bool)(resources.GetObject("m_clConfigurationMenuSeparator2.Enabled")));
            this.m_clConfigurationMenuSeparator2.Index = 5;
            this.m_clConfigurationMenuSeparator2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clConfigurationMenuSeparator2.Shortcut")));
            this.m_clConfigurationMenuSeparator2.ShowShortcut = ((bool)(resources.GetObject("m_clConfigurationMenuSeparator2.ShowShortcut")));
            this.m_clConfigurationMenuSeparator2.Text = resources.GetString("m_clConfigurationMenuSeparator2.Text");
            this.m_clConfigurationMenuSeparator2.Visible = ((bool)(resources.GetObject("m_clConfigurationMenuSeparator2.Visible")));
            // 
            // m_clCheckConfigurationMenuItem
            // 
            this.m_clCheckConfigurationMenuItem.Enabled = ((bool)(resources.GetObject("m_clCheckConfigurationMenuItem.Enabled")));
            this.m_clCheckConfigurationMenuItem.Index = 6;
            this.m_clCheckConfigurationMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clCheckConfigurationMenuItem.Shortcut")));
            this.m_clCheckConfigurationMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clCheckConfigurationMenuItem.ShowShortcut")));
            this.m_clCheckConfigurationMenuItem.Text = resources.GetString("m_clCheckConfigurationMenuItem.Text");
            this.m_clCheckConfigurationMenuItem.Visible = ((bool)(resources.GetObject("m_clCheckConfigurationMenuItem.Visible")));
            // 
            // m_clDeviceMenu
            // 
            this.m_clDeviceMenu.Enabled = ((bool)(resources.GetObject("m_clDeviceMenu.Enabled")));
            this.m_clDeviceMenu.Index = 4;
            this.m_clDeviceMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_clDeviceWriteMenuItem,
            this.m_clDeviceWriteFtpMenuItem,
            this.m_clDeviceFirmwareUpdateMenuItem,
            this.m_clDeviceMenuSeparator1,
            this.m_clDeviceUnloadMenuItem,
            this.m_clDeviceMenuSeparator2,
            this.m_clDeviceReadMenuItem,
            this.m_clDeviceReadSystemStatusMenuItem,
            this.m_clDeviceReadFtpMenuItem});
            this.m_clDeviceMenu.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clDeviceMenu.Shortcut")));
            this.m_clDeviceMenu.ShowShortcut = ((bool)(resources.GetObject("m_clDeviceMenu.ShowShortcut")));
            this.m_clDeviceMenu.Text = resources.GetString("m_clDeviceMenu.Text");
            this.m_clDeviceMenu.Visible = ((bool)(resources.GetObject("m_clDeviceMenu.Visible")));
            // 
            // m_clDeviceWriteMenuItem
            // 
            this.m_clDeviceWriteMenuItem.Enabled = ((bool)(resources.GetObject("m_clDeviceWriteMenuItem.Enabled")));
            this.m_clDeviceWriteMenuItem.Index = 0;
            this.m_clDeviceWriteMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clDeviceWriteMenuItem.Shortcut")));
            this.m_clDeviceWriteMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clDeviceWriteMenuItem.ShowShortcut")));
            this.m_clDeviceWriteMenuItem.Text = resources.GetString("m_clDeviceWriteMenuItem.Text");
            this.m_clDeviceWriteMenuItem.Visible = ((bool)(resources.GetObject("m_clDeviceWriteMenuItem.Visible")));
            // 
            // m_clDeviceFirmwareUpdateMenuItem
            // 
            this.m_clDeviceFirmwareUpdateMenuItem.Enabled = ((bool)(resources.GetObject("m_clDeviceFirmwareUpdateMenuItem.Enabled")));
            this.m_clDeviceFirmwareUpdateMenuItem.Index = 2;
            this.m_clDeviceFirmwareUpdateMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clDeviceFirmwareUpdateMenuItem.Shortcut")));
            this.m_clDeviceFirmwareUpdateMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clDeviceFirmwareUpdateMenuItem.ShowShortcut")));
            this.m_clDeviceFirmwareUpdateMenuItem.Text = resources.GetString("m_clDeviceFirmwareUpdateMenuItem.Text");
            this.m_clDeviceFirmwareUpdateMenuItem.Visible = ((bool)(resources.GetObject("m_clDeviceFirmwareUpdateMenuItem.Visible")));
            // 
            // m_clDeviceMenuSeparator1
            // 
            this.m_clDeviceMenuSeparator1.Enabled = ((bool)(resources.GetObject("m_clDeviceMenuSeparator1.Enabled")));
            this.m_clDeviceMenuSeparator1.Index = 3;
            this.m_clDeviceMenuSeparator1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clDeviceMenuSeparator1.Shortcut")));
            this.m_clDeviceMenuSeparator1.ShowShortcut = ((bool)(resources.GetObject("m_clDeviceMenuSeparator1.ShowShortcut")));
            this.m_clDeviceMenuSeparator1.Text = resources.GetString("m_clDeviceMenuSeparator1.Text");
            this.m_clDeviceMenuSeparator1.Visible = ((bool)(resources.GetObject("m_clDeviceMenuSeparator1.Visible")));
            // 
            // m_clDeviceUnloadMenuItem
            // 
            this.m_clDeviceUnloadMenuItem.Enabled = ((bool)(resources.GetObject("m_clDeviceUnloadMenuItem.Enabled")));
            this.m_clDeviceUnloadMenuItem.Index = 4;
            this.m_clDeviceUnloadMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clDeviceUnloadMenuItem.Shortcut")));
            this.m_clDeviceUnloadMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clDeviceUnloadMenuItem.ShowShortcut")));
            this.m_clDeviceUnloadMenuItem.Text = resources.GetString("m_clDeviceUnloadMenuItem.Text");
            this.m_clDeviceUnloadMenuItem.Visible = ((bool)(resources.GetObject("m_clDeviceUnloadMenuItem.Visible")));
            // 
            // m_clDeviceMenuSeparator2
            // 
            this.m_clDeviceMenuSeparator2.Enabled = ((bool)(resources.GetObject("m_clDeviceMenuSeparator2.Enabled")));
            this.m_clDeviceMenuSeparator2.Index = 5;
            this.m_clDeviceMenuSeparator2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clDeviceMenuSeparator2.Shortcut")));
            this.m_clDeviceMenuSeparator2.ShowShortcut = ((bool)(resources.GetObject("m_clDeviceMenuSeparator2.ShowShortcut")));
            this.m_clDeviceMenuSeparator2.Text = resources.GetString("m_clDeviceMenuSeparator2.Text");
            this.m_clDeviceMenuSeparator2.Visible = ((bool)(resources.GetObject("m_clDeviceMenuSeparator2.Visible")));
            // 
            // m_clDeviceReadMenuItem
            // 
            this.m_clDeviceReadMenuItem.Enabled = ((bool)(resources.GetObject("m_clDeviceReadMenuItem.Enabled")));
            this.m_clDeviceReadMenuItem.Index = 6;
            this.m_clDeviceReadMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clDeviceReadMenuItem.Shortcut")));
            this.m_clDeviceReadMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clDeviceReadMenuItem.ShowShortcut")));
            this.m_clDeviceReadMenuItem.Text = resources.GetString("m_clDeviceReadMenuItem.Text");
            this.m_clDeviceReadMenuItem.Visible = ((bool)(resources.GetObject("m_clDeviceReadMenuItem.Visible")));
            // 
            // m_clDeviceReadSystemStatusMenuItem
            // 
            this.m_clDeviceReadSystemStatusMenuItem.Enabled = ((bool)(resources.GetObject("m_clDeviceReadSystemStatusMenuItem.Enabled")));
            this.m_clDeviceReadSystemStatusMenuItem.Index = 7;
            this.m_clDeviceReadSystemStatusMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clDeviceReadSystemStatusMenuItem.Shortcut")));
            this.m_clDeviceReadSystemStatusMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clDeviceReadSystemStatusMenuItem.ShowShortcut")));
            this.m_clDeviceReadSystemStatusMenuItem.Text = resources.GetString("m_clDeviceReadSystemStatusMenuItem.Text");
            this.m_clDeviceReadSystemStatusMenuItem.Visible = ((bool)(resources.GetObject("m_clDeviceReadSystemStatusMenuItem.Visible")));
            // 
            // m_clViewMenu
            // 
            this.m_clViewMenu.Enabled = ((bool)(resources.GetObject("m_clViewMenu.Enabled")));
            this.m_clViewMenu.Index = 5;
            this.m_clViewMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_clViewPreviewMenuItem,
            this.m_clViewResourceMonitorMenuItem,
            this.m_clViewMenuSeparator1,
            this.m_clViewOptionsMenuItem});
            this.m_clViewMenu.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clViewMenu.Shortcut")));
            this.m_clViewMenu.ShowShortcut = ((bool)(resources.GetObject("m_clViewMenu.ShowShortcut")));
            this.m_clViewMenu.Text = resources.GetString("m_clViewMenu.Text");
            this.m_clViewMenu.Visible = ((bool)(resources.GetObject("m_clViewMenu.Visible")));
            // 
            // m_clViewPreviewMenuItem
            // 
            this.m_clViewPreviewMenuItem.Enabled = ((bool)(resources.GetObject("m_clViewPreviewMenuItem.Enabled")));
            this.m_clViewPreviewMenuItem.Index = 0;
            this.m_clViewPreviewMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clViewPreviewMenuItem.Shortcut")));
            this.m_clViewPreviewMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clViewPreviewMenuItem.ShowShortcut")));
            this.m_clViewPreviewMenuItem.Text = resources.GetString("m_clViewPreviewMenuItem.Text");
            this.m_clViewPreviewMenuItem.Visible = ((bool)(resources.GetObject("m_clViewPreviewMenuItem.Visible")));
            // 
            // m_clViewResourceMonitorMenuItem
            // 
            this.m_clViewResourceMonitorMenuItem.Enabled = ((bool)(resources.GetObject("m_clViewResourceMonitorMenuItem.Enabled")));
            this.m_clViewResourceMonitorMenuItem.Index = 1;
            this.m_clViewResourceMonitorMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clViewResourceMonitorMenuItem.Shortcut")));
            this.m_clViewResourceMonitorMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clViewResourceMonitorMenuItem.ShowShortcut")));
            this.m_clViewResourceMonitorMenuItem.Text = resources.GetString("m_clViewResourceMonitorMenuItem.Text");
            this.m_clViewResourceMonitorMenuItem.Visible = ((bool)(resources.GetObject("m_clViewResourceMonitorMenuItem.Visible")));
            // 
            // m_clViewMenuSeparator1
            // 
            this.m_clViewMenuSeparator1.Enabled = ((bool)(resources.GetObject("m_clViewMenuSeparator1.Enabled")));
            this.m_clViewMenuSeparator1.Index = 2;
            this.m_clViewMenuSeparator1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clViewMenuSeparator1.Shortcut")));
            this.m_clViewMenuSeparator1.ShowShortcut = ((bool)(resources.GetObject("m_clViewMenuSeparator1.ShowShortcut")));
            this.m_clViewMenuSeparator1.Text = resources.GetString("m_clViewMenuSeparator1.Text");
            this.m_clViewMenuSeparator1.Visible = ((bool)(resources.GetObject("m_clViewMenuSeparator1.Visible")));
            // 
            // m_clViewOptionsMenuItem
            // 
            this.m_clViewOptionsMenuItem.Enabled = ((bool)(resources.GetObject("m_clViewOptionsMenuItem.Enabled")));
            this.m_clViewOptionsMenuItem.Index = 3;
            this.m_clViewOptionsMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clViewOptionsMenuItem.Shortcut")));
            this.m_clViewOptionsMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clViewOptionsMenuItem.ShowShortcut")));
            this.m_clViewOptionsMenuItem.Text = resources.GetString("m_clViewOptionsMenuItem.Text");
            this.m_clViewOptionsMenuItem.Visible = ((bool)(resources.GetObject("m_clViewOptionsMenuItem.Visible")));
            // 
            // m_clHelpMenu
            // 
            this.m_clHelpMenu.Enabled = ((bool)(resources.GetObject("m_clHelpMenu.Enabled")));
            this.m_clHelpMenu.Index = 6;
            this.m_clHelpMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_clHelpContentsMenuItem,
            this.m_clHelpAboutMenuItem});
            this.m_clHelpMenu.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clHelpMenu.Shortcut")));
            this.m_clHelpMenu.ShowShortcut = ((bool)(resources.GetObject("m_clHelpMenu.ShowShortcut")));
            this.m_clHelpMenu.Text = resources.GetString("m_clHelpMenu.Text");
            this.m_clHelpMenu.Visible = ((bool)(resources.GetObject("m_clHelpMenu.Visible")));
            // 
            // m_clHelpContentsMenuItem
            // 
            this.m_clHelpContentsMenuItem.Enabled = ((bool)(resources.GetObject("m_clHelpContentsMenuItem.Enabled")));
            this.m_clHelpContentsMenuItem.Index = 0;
            this.m_clHelpContentsMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clHelpContentsMenuItem.Shortcut")));
            this.m_clHelpContentsMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clHelpContentsMenuItem.ShowShortcut")));
            this.m_clHelpContentsMenuItem.Text = resources.GetString("m_clHelpContentsMenuItem.Text");
            this.m_clHelpContentsMenuItem.Visible = ((bool)(resources.GetObject("m_clHelpContentsMenuItem.Visible")));
            // 
            // m_clHelpAboutMenuItem
            // 
            this.m_clHelpAboutMenuItem.Enabled = ((bool)(resources.GetObject("m_clHelpAboutMenuItem.Enabled")));
            this.m_clHelpAboutMenuItem.Index = 1;
            this.m_clHelpAboutMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clHelpAboutMenuItem.Shortcut")));
            this.m_clHelpAboutMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clHelpAboutMenuItem.ShowShortcut")));
            this.m_clHelpAboutMenuItem.Text = resources.GetString("m_clHelpAboutMenuItem.Text");
            this.m_clHelpAboutMenuItem.Visible = ((bool)(resources.GetObject("m_clHelpAboutMenuItem.Visible")));
            // 
            // m_clInsertFunctionPageMenuItem
            // 
            this.m_clInsertFunctionPageMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertFunctionPageMenuItem.Enabled")));
            this.m_clInsertFunctionPageMenuItem.Index = 0;
            this.m_clInsertFunctionPageMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertFunctionPageMenuItem.Shortcut")));
            this.m_clInsertFunctionPageMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertFunctionPageMenuItem.ShowShortcut")));
            this.m_clInsertFunctionPageMenuItem.Text = resources.GetString("m_clInsertFunctionPageMenuItem.Text");
            this.m_clInsertFunctionPageMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertFunctionPageMenuItem.Visible")));
            // 
            // m_clInsertContainerMenuItem
            // 
            this.m_clInsertContainerMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertContainerMenuItem.Enabled")));
            this.m_clInsertContainerMenuItem.Index = 1;
            this.m_clInsertContainerMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertContainerMenuItem.Shortcut")));
            this.m_clInsertContainerMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertContainerMenuItem.ShowShortcut")));
            this.m_clInsertContainerMenuItem.Text = resources.GetString("m_clInsertContainerMenuItem.Text");
            this.m_clInsertContainerMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertContainerMenuItem.Visible")));
            // 
            // m_clInsertFunctionButtonMenuItem
            // 
            this.m_clInsertFunctionButtonMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertFunctionButtonMenuItem.Enabled")));
            this.m_clInsertFunctionButtonMenuItem.Index = 2;
            this.m_clInsertFunctionButtonMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertFunctionButtonMenuItem.Shortcut")));
            this.m_clInsertFunctionButtonMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertFunctionButtonMenuItem.ShowShortcut")));
            this.m_clInsertFunctionButtonMenuItem.Text = resources.GetString("m_clInsertFunctionButtonMenuItem.Text");
            this.m_clInsertFunctionButtonMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertFunctionButtonMenuItem.Visible")));
            // 
            // m_clInsertBoolStateMenuItem
            // 
            this.m_clInsertBoolStateMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertBoolStateMenuItem.Enabled")));
            this.m_clInsertBoolStateMenuItem.Index = 3;
            this.m_clInsertBoolStateMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertBoolStateMenuItem.Shortcut")));
            this.m_clInsertBoolStateMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertBoolStateMenuItem.ShowShortcut")));
            this.m_clInsertBoolStateMenuItem.Text = resources.GetString("m_clInsertBoolStateMenuItem.Text");
            this.m_clInsertBoolStateMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertBoolStateMenuItem.Visible")));
            // 
            // m_clInsertValueStateMenuItem
            // 
            this.m_clInsertValueStateMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertValueStateMenuItem.Enabled")));
            this.m_clInsertValueStateMenuItem.Index = 4;
            this.m_clInsertValueStateMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertValueStateMenuItem.Shortcut")));
            this.m_clInsertValueStateMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertValueStateMenuItem.ShowShortcut")));
            this.m_clInsertValueStateMenuItem.Text = resources.GetString("m_clInsertValueStateMenuItem.Text");
            this.m_clInsertValueStateMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertValueStateMenuItem.Visible")));
            // 
            // m_clInsertValueViewMenuItem
            // 
            this.m_clInsertValueViewMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertValueViewMenuItem.Enabled")));
            this.m_clInsertValueViewMenuItem.Index = 5;
            this.m_clInsertValueViewMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertValueViewMenuItem.Shortcut")));
            this.m_clInsertValueViewMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertValueViewMenuItem.ShowShortcut")));
            this.m_clInsertValueViewMenuItem.Text = resources.GetString("m_clInsertValueViewMenuItem.Text");
            this.m_clInsertValueViewMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertValueViewMenuItem.Visible")));
            // 
            // m_clInsertValueSetMenuItem
            // 
            this.m_clInsertValueSetMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertValueSetMenuItem.Enabled")));
            this.m_clInsertValueSetMenuItem.Index = 6;
            this.m_clInsertValueSetMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertValueSetMenuItem.Shortcut")));
            this.m_clInsertValueSetMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertValueSetMenuItem.ShowShortcut")));
            this.m_clInsertValueSetMenuItem.Text = resources.GetString("m_clInsertValueSetMenuItem.Text");
            this.m_clInsertValueSetMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertValueSetMenuItem.Visible")));
            // 
            // m_clInsertThermostatControlMenuItem
            // 
            this.m_clInsertThermostatControlMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertThermostatControlMenuItem.Enabled")));
            this.m_clInsertThermostatControlMenuItem.Index = 7;
            this.m_clInsertThermostatControlMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertThermostatControlMenuItem.Shortcut")));
            this.m_clInsertThermostatControlMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertThermostatControlMenuItem.ShowShortcut")));
            this.m_clInsertThermostatControlMenuItem.Text = resources.GetString("m_clInsertThermostatControlMenuItem.Text");
            this.m_clInsertThermostatControlMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertThermostatControlMenuItem.Visible")));
            // 
            // m_clInsertSwitchControlMenuItem
            // 
            this.m_clInsertSwitchControlMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertSwitchControlMenuItem.Enabled")));
            this.m_clInsertSwitchControlMenuItem.Index = 8;
            this.m_clInsertSwitchControlMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertSwitchControlMenuItem.Shortcut")));
            this.m_clInsertSwitchControlMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertSwitchControlMenuItem.ShowShortcut")));
            this.m_clInsertSwitchControlMenuItem.Text = resources.GetString("m_clInsertSwitchControlMenuItem.Text");
            this.m_clInsertSwitchControlMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertSwitchControlMenuItem.Visible")));
            // 
            // m_clInsertPictureBoxMenuItem
            // 
            this.m_clInsertPictureBoxMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertPictureBoxMenuItem.Enabled")));
            this.m_clInsertPictureBoxMenuItem.Index = 9;
            this.m_clInsertPictureBoxMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertPictureBoxMenuItem.Shortcut")));
            this.m_clInsertPictureBoxMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertPictureBoxMenuItem.ShowShortcut")));
            this.m_clInsertPictureBoxMenuItem.Text = resources.GetString("m_clInsertPictureBoxMenuItem.Text");
            this.m_clInsertPictureBoxMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertPictureBoxMenuItem.Visible")));
            // 
            // menuItem9
            // 
            this.menuItem9.Enabled = ((bool)(resources.GetObject("menuItem9.Enabled")));
            this.menuItem9.Index = 10;
            this.menuItem9.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem9.Shortcut")));
            this.menuItem9.ShowShortcut = ((bool)(resources.GetObject("menuItem9.ShowShortcut")));
            this.menuItem9.Text = resources.GetString("menuItem9.Text");
            this.menuItem9.Visible = ((bool)(resources.GetObject("menuItem9.Visible")));
            // 
            // m_clInsertNavigationPageMenuItem
            // 
            this.m_clInsertNavigationPageMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertNavigationPageMenuItem.Enabled")));
            this.m_clInsertNavigationPageMenuItem.Index = 11;
            this.m_clInsertNavigationPageMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertNavigationPageMenuItem.Shortcut")));
            this.m_clInsertNavigationPageMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertNavigationPageMenuItem.ShowShortcut")));
            this.m_clInsertNavigationPageMenuItem.Text = resources.GetString("m_clInsertNavigationPageMenuItem.Text");
            this.m_clInsertNavigationPageMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertNavigationPageMenuItem.Visible")));
            // 
            // m_clInsertNavigationButtonMenuItem
            // 
            this.m_clInsertNavigationButtonMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertNavigationButtonMenuItem.Enabled")));
            this.m_clInsertNavigationButtonMenuItem.Index = 12;
            this.m_clInsertNavigationButtonMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertNavigationButtonMenuItem.Shortcut")));
            this.m_clInsertNavigationButtonMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertNavigationButtonMenuItem.ShowShortcut")));
            this.m_clInsertNavigationButtonMenuItem.Text = resources.GetString("m_clInsertNavigationButtonMenuItem.Text");
            this.m_clInsertNavigationButtonMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertNavigationButtonMenuItem.Visible")));
            // 
            // menuItem12
            // 
            this.menuItem12.Enabled = ((bool)(resources.GetObject("menuItem12.Enabled")));
            this.menuItem12.Index = 13;
            this.menuItem12.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem12.Shortcut")));
            this.menuItem12.ShowShortcut = ((bool)(resources.GetObject("menuItem12.ShowShortcut")));
            this.menuItem12.Text = resources.GetString("menuItem12.Text");
            this.menuItem12.Visible = ((bool)(resources.GetObject("menuItem12.Visible")));
            // 
            // m_clInsertThermostatMenuItem
            // 
            this.m_clInsertThermostatMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertThermostatMenuItem.Enabled")));
            this.m_clInsertThermostatMenuItem.Index = 14;
            this.m_clInsertThermostatMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertThermostatMenuItem.Shortcut")));
            this.m_clInsertThermostatMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertThermostatMenuItem.ShowShortcut")));
            this.m_clInsertThermostatMenuItem.Text = resources.GetString("m_clInsertThermostatMenuItem.Text");
            this.m_clInsertThermostatMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertThermostatMenuItem.Visible")));
            // 
            // m_clInsertTimerMenuItem
            // 
            this.m_clInsertTimerMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertTimerMenuItem.Enabled")));
            this.m_clInsertTimerMenuItem.Index = 15;
            this.m_clInsertTimerMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertTimerMenuItem.Shortcut")));
            this.m_clInsertTimerMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertTimerMenuItem.ShowShortcut")));
            this.m_clInsertTimerMenuItem.Text = resources.GetString("m_clInsertTimerMenuItem.Text");
            this.m_clInsertTimerMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertTimerMenuItem.Visible")));
            // 
            // m_clInsertTimerChannelMenuItem
            // 
            this.m_clInsertTimerChannelMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertTimerChannelMenuItem.Enabled")));
            this.m_clInsertTimerChannelMenuItem.Index = 16;
            this.m_clInsertTimerChannelMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertTimerChannelMenuItem.Shortcut")));
            this.m_clInsertTimerChannelMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertTimerChannelMenuItem.ShowShortcut")));
            this.m_clInsertTimerChannelMenuItem.Text = resources.GetString("m_clInsertTimerChannelMenuItem.Text");
            this.m_clInsertTimerChannelMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertTimerChannelMenuItem.Visible")));
            // 
            // m_clInsertTimerSwitchTimeMenuItem
            // 
            this.m_clInsertTimerSwitchTimeMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertTimerSwitchTimeMenuItem.Enabled")));
            this.m_clInsertTimerSwitchTimeMenuItem.Index = 17;
            this.m_clInsertTimerSwitchTimeMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertTimerSwitchTimeMenuItem.Shortcut")));
            this.m_clInsertTimerSwitchTimeMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertTimerSwitchTimeMenuItem.ShowShortcut")));
            this.m_clInsertTimerSwitchTimeMenuItem.Text = resources.GetString("m_clInsertTimerSwitchTimeMenuItem.Text");
            this.m_clInsertTimerSwitchTimeMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertTimerSwitchTimeMenuItem.Visible")));
            // 
            // m_clInsertAlarmModuleMenuItem
            // 
            this.m_clInsertAlarmModuleMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertAlarmModuleMenuItem.Enabled")));
            this.m_clInsertAlarmModuleMenuItem.Index = 18;
            this.m_clInsertAlarmModuleMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertAlarmModuleMenuItem.Shortcut")));
            this.m_clInsertAlarmModuleMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertAlarmModuleMenuItem.ShowShortcut")));
            this.m_clInsertAlarmModuleMenuItem.Text = resources.GetString("m_clInsertAlarmModuleMenuItem.Text");
            this.m_clInsertAlarmModuleMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertAlarmModuleMenuItem.Visible")));
            // 
            // m_clInsertAlarmMessageMenuItem
            // 
            this.m_clInsertAlarmMessageMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertAlarmMessageMenuItem.Enabled")));
            this.m_clInsertAlarmMessageMenuItem.Index = 19;
            this.m_clInsertAlarmMessageMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertAlarmMessageMenuItem.Shortcut")));
            this.m_clInsertAlarmMessageMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertAlarmMessageMenuItem.ShowShortcut")));
            this.m_clInsertAlarmMessageMenuItem.Text = resources.GetString("m_clInsertAlarmMessageMenuItem.Text");
            this.m_clInsertAlarmMessageMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertAlarmMessageMenuItem.Visible")));
            // 
            // m_clInsertPresenceSimulationMenuItem
            // 
            this.m_clInsertPresenceSimulationMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertPresenceSimulationMenuItem.Enabled")));
            this.m_clInsertPresenceSimulationMenuItem.Index = 20;
            this.m_clInsertPresenceSimulationMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertPresenceSimulationMenuItem.Shortcut")));
            this.m_clInsertPresenceSimulationMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertPresenceSimulationMenuItem.ShowShortcut")));
            this.m_clInsertPresenceSimulationMenuItem.Text = resources.GetString("m_clInsertPresenceSimulationMenuItem.Text");
            this.m_clInsertPresenceSimulationMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertPresenceSimulationMenuItem.Visible")));
            // 
            // m_clInsertPresenceSimulationChannelMenuItem
            // 
            this.m_clInsertPresenceSimulationChannelMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertPresenceSimulationChannelMenuItem.Enabled")));
            this.m_clInsertPresenceSimulationChannelMenuItem.Index = 21;
            this.m_clInsertPresenceSimulationChannelMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertPresenceSimulationChannelMenuItem.Shortcut")));
            this.m_clInsertPresenceSimulationChannelMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertPresenceSimulationChannelMenuItem.ShowShortcut")));
            this.m_clInsertPresenceSimulationChannelMenuItem.Text = resources.GetString("m_clInsertPresenceSimulationChannelMenuItem.Text");
            this.m_clInsertPresenceSimulationChannelMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertPresenceSimulationChannelMenuItem.Visible")));
            // 
            // m_clInsertLogicGateMenuItem
            // 
            this.m_clInsertLogicGateMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertLogicGateMenuItem.Enabled")));
            this.m_clInsertLogicGateMenuItem.Index = 22;
            this.m_clInsertLogicGateMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertLogicGateMenuItem.Shortcut")));
            this.m_clInsertLogicGateMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertLogicGateMenuItem.ShowShortcut")));
            this.m_clInsertLogicGateMenuItem.Text = resources.GetString("m_clInsertLogicGateMenuItem.Text");
            this.m_clInsertLogicGateMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertLogicGateMenuItem.Visible")));
            // 
            // m_clInsertLogicInputMenuItem
            // 
            this.m_clInsertLogicInputMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertLogicInputMenuItem.Enabled")));
            this.m_clInsertLogicInputMenuItem.Index = 23;
            this.m_clInsertLogicInputMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertLogicInputMenuItem.Shortcut")));
            this.m_clInsertLogicInputMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertLogicInputMenuItem.ShowShortcut")));
            this.m_clInsertLogicInputMenuItem.Text = resources.GetString("m_clInsertLogicInputMenuItem.Text");
            this.m_clInsertLogicInputMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertLogicInputMenuItem.Visible")));
            // 
            // m_clInsertLogicOutputMenuItem
            // 
            this.m_clInsertLogicOutputMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertLogicOutputMenuItem.Enabled")));
            this.m_clInsertLogicOutputMenuItem.Index = 24;
            this.m_clInsertLogicOutputMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertLogicOutputMenuItem.Shortcut")));
            this.m_clInsertLogicOutputMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertLogicOutputMenuItem.ShowShortcut")));
            this.m_clInsertLogicOutputMenuItem.Text = resources.GetString("m_clInsertLogicOutputMenuItem.Text");
            this.m_clInsertLogicOutputMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertLogicOutputMenuItem.Visible")));
            // 
            // m_clInsertSceneModuleMenuItem
            // 
            this.m_clInsertSceneModuleMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertSceneModuleMenuItem.Enabled")));
            this.m_clInsertSceneModuleMenuItem.Index = 25;
            this.m_clInsertSceneModuleMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertSceneModuleMenuItem.Shortcut")));
            this.m_clInsertSceneModuleMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertSceneModuleMenuItem.ShowShortcut")));
            this.m_clInsertSceneModuleMenuItem.Text = resources.GetString("m_clInsertSceneModuleMenuItem.Text");
            this.m_clInsertSceneModuleMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertSceneModuleMenuItem.Visible")));
            // 
            // m_clInsertSceneChannelMenuItem
            // 
            this.m_clInsertSceneChannelMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertSceneChannelMenuItem.Enabled")));
            this.m_clInsertSceneChannelMenuItem.Index = 26;
            this.m_clInsertSceneChannelMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertSceneChannelMenuItem.Shortcut")));
            this.m_clInsertSceneChannelMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertSceneChannelMenuItem.ShowShortcut")));
            this.m_clInsertSceneChannelMenuItem.Text = resources.GetString("m_clInsertSceneChannelMenuItem.Text");
            this.m_clInsertSceneChannelMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertSceneChannelMenuItem.Visible")));
            // 
            // m_clInsertSceneMenuItem
            // 
            this.m_clInsertSceneMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertSceneMenuItem.Enabled")));
            this.m_clInsertSceneMenuItem.Index = 27;
            this.m_clInsertSceneMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertSceneMenuItem.Shortcut")));
            this.m_clInsertSceneMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertSceneMenuItem.ShowShortcut")));
            this.m_clInsertSceneMenuItem.Text = resources.GetString("m_clInsertSceneMenuItem.Text");
            this.m_clInsertSceneMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertSceneMenuItem.Visible")));
            // 
            // m_clInsertLockModuleMenuItem
            // 
            this.m_clInsertLockModuleMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertLockModuleMenuItem.Enabled")));
            this.m_clInsertLockModuleMenuItem.Index = 28;
            this.m_clInsertLockModuleMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertLockModuleMenuItem.Shortcut")));
            this.m_clInsertLockModuleMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertLockModuleMenuItem.ShowShortcut")));
            this.m_clInsertLockModuleMenuItem.Text = resources.GetString("m_clInsertLockModuleMenuItem.Text");
            this.m_clInsertLockModuleMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertLockModuleMenuItem.Visible")));
            // 
            // m_clInsertUserMenuItem
            // 
            this.m_clInsertUserMenuItem.Enabled = ((bool)(resources.GetObject("m_clInsertUserMenuItem.Enabled")));
            this.m_clInsertUserMenuItem.Index = 29;
            this.m_clInsertUserMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clInsertUserMenuItem.Shortcut")));
            this.m_clInsertUserMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clInsertUserMenuItem.ShowShortcut")));
            this.m_clInsertUserMenuItem.Text = resources.GetString("m_clInsertUserMenuItem.Text");
            this.m_clInsertUserMenuItem.Visible = ((bool)(resources.GetObject("m_clInsertUserMenuItem.Visible")));
            // 
            // m_clStatusBar
            // 
            this.m_clStatusBar.AccessibleDescription = resources.GetString("m_clStatusBar.AccessibleDescription");
            this.m_clStatusBar.AccessibleName = resources.GetString("m_clStatusBar.AccessibleName");
            this.m_clStatusBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clStatusBar.Anchor")));
            this.m_clStatusBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clStatusBar.BackgroundImage")));
            this.m_clStatusBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clStatusBar.Dock")));
            this.m_clStatusBar.Enabled = ((bool)(resources.GetObject("m_clStatusBar.Enabled")));
            this.m_clStatusBar.Font = ((System.Drawing.Font)(resources.GetObject("m_clStatusBar.Font")));
            this.m_clStatusBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clStatusBar.ImeMode")));
            this.m_clStatusBar.Location = ((System.Drawing.Point)(resources.GetObject("m_clStatusBar.Location")));
            this.m_clStatusBar.Name = "m_clStatusBar";
            this.m_clStatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.m_clDefaultPanel,
            this.m_clCurrentLanguagePanel,
            this.m_clResMonSummaryPanel});
            this.m_clStatusBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clStatusBar.RightToLeft")));
            this.m_clStatusBar.ShowPanels = true;
            this.m_clStatusBar.Size = ((System.Drawing.Size)(resources.GetObject("m_clStatusBar.Size")));
            this.m_clStatusBar.TabIndex = ((int)(resources.GetObject("m_clStatusBar.TabIndex")));
            this.m_clStatusBar.Text = resources.GetString("m_clStatusBar.Text");
            this.m_clStatusBar.Visible = ((bool)(resources.GetObject("m_clStatusBar.Visible")));
            this.m_clStatusBar.Resize += new System.EventHandler(FormResize);
            this.m_clStatusBar.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(OnStatusBarDrawItem);
            // 
            // m_clDefaultPanel
            // 
            this.m_clDefaultPanel.Alignment = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_clDefaultPanel.Alignment")));
            this.m_clDefaultPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.m_clDefaultPanel.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
            this.m_clDefaultPanel.Icon = ((System.Drawing.Icon)(resources.GetObject("m_clDefaultPanel.Icon")));
            this.m_clDefaultPanel.MinWidth = ((int)(resources.GetObject("m_clDefaultPanel.MinWidth")));
            this.m_clDefaultPanel.Text = resources.GetString("m_clDefaultPanel.Text");
            this.m_clDefaultPanel.ToolTipText = resources.GetString("m_clDefaultPanel.ToolTipText");
            this.m_clDefaultPanel.Width = ((int)(resources.GetObject("m_clDefaultPanel.Width")));
            // 
            // m_clCurrentLanguagePanel
            // 
            this.m_clCurrentLanguagePanel.Alignment = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_clCurrentLanguagePanel.Alignment")));
            this.m_clCurrentLanguagePanel.Icon = ((System.Drawing.Icon)(resources.GetObject("m_clCurrentLanguagePanel.Icon")));
            this.m_clCurrentLanguagePanel.MinWidth = ((int)(resources.GetObject("m_clCurrentLanguagePanel.MinWidth")));
            this.m_clCurrentLanguagePanel.Text = resources.GetString("m_clCurrentLanguagePanel.Text");
            this.m_clCurrentLanguagePanel.ToolTipText = resources.GetString("m_clCurrentLanguagePanel.ToolTipText");
            this.m_clCurrentLanguagePanel.Width = ((int)(resources.GetObject("m_clCurrentLanguagePanel.Width")));
            // 
            // m_clResMonSummaryPanel
            // 
            this.m_clResMonSummaryPanel.Alignment = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_clResMonSummaryPanel.Alignment")));
            this.m_clResMonSummaryPanel.Icon = ((System.Drawing.Icon)(resources.GetObject("m_clResMonSummaryPanel.Icon")));
            this.m_clResMonSummaryPanel.MinWidth = ((int)(resources.GetObject("m_clResMonSummaryPanel.MinWidth")));
            this.m_clResMonSummaryPanel.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
            this.m_clResMonSummaryPanel.Text = resources.GetString("m_clResMonSummaryPanel.Text");
            this.m_clResMonSummaryPanel.ToolTipText = resources.GetString("m_clResMonSummaryPanel.ToolTipText");
            this.m_clResMonSummaryPanel.Width = ((int)(resources.GetObject("m_clResMonSummaryPanel.Width")));
            // 
            // m_clToolBar
            // 
            this.m_clToolBar.AccessibleDescription = resources.GetString("m_clToolBar.AccessibleDescription");
            this.m_clToolBar.AccessibleName = resources.GetString("m_clToolBar.AccessibleName");
            this.m_clToolBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clToolBar.Anchor")));
            this.m_clToolBar.Appearance = ((System.Windows.Forms.ToolBarAppearance)(resources.GetObject("m_clToolBar.Appearance")));
            this.m_clToolBar.AutoSize = ((bool)(resources.GetObject("m_clToolBar.AutoSize")));
            this.m_clToolBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clToolBar.BackgroundImage")));
            this.m_clToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_clSaveToolBarButton,
            this.m_clPrintToolBarButton,
            this.m_clToolBarSeparator1,
            this.m_clCopyToolBarButton,
            this.m_clCutToolBarButton,
            this.m_clPasteToolBarButton,
            this.m_clEditDeleteToolBarButton,
            this.m_clEditUndoToolBarButton,
            this.m_clEditRedoToolBarButton,
            this.m_clFindToolBarButton,
            this.m_clToolBarSeparator2,
            this.m_clNewFunctionPageToolBarButton,
            this.m_clNewContainerToolBarButton,
            this.m_clNewFunctionButtonToolBarButton,
            this.m_clNewBoolStateToolBarButton,
            this.m_clNewValueStateToolBarButton,
            this.m_clNewValueViewToolBarButton,
            this.m_clNewValueSetToolBarButton,
            this.m_clNewPictureBoxToolBarButton,
            this.m_clToolBarSeparator3,
            this.m_clOptionsToolBarButton,
            this.m_clHelpToolBarButton});
            this.m_clToolBar.ButtonSize = ((System.Drawing.Size)(resources.GetObject("m_clToolBar.ButtonSize")));
            this.m_clToolBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clToolBar.Dock")));
            this.m_clToolBar.DropDownArrows = ((bool)(resources.GetObject("m_clToolBar.DropDownArrows")));
            this.m_clToolBar.Enabled = ((bool)(resources.GetObject("m_clToolBar.Enabled")));
            this.m_clToolBar.Font = ((System.Drawing.Font)(resources.GetObject("m_clToolBar.Font")));
            this.m_clToolBar.ImageList = this.m_clToolbarImageList;
            this.m_clToolBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clToolBar.ImeMode")));
            this.m_clToolBar.Location = ((System.Drawing.Point)(resources.GetObject("m_clToolBar.Location")));
            this.m_clToolBar.Name = "m_clToolBar";
            this.m_clToolBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clToolBar.RightToLeft")));
            this.m_clToolBar.ShowToolTips = ((bool)(resources.GetObject("m_clToolBar.ShowToolTips")));
            this.m_clToolBar.Size = ((System.Drawing.Size)(resources.GetObject("m_clToolBar.Size")));
            this.m_clToolBar.TabIndex = ((int)(resources.GetObject("m_clToolBar.TabIndex")));
            this.m_clToolBar.TextAlign = ((System.Windows.Forms.ToolBarTextAlign)(resources.GetObject("m_clToolBar.TextAlign")));
            this.m_clToolBar.Visible = ((bool)(resources.GetObject("m_clToolBar.Visible")));
            this.m_clToolBar.Wrappable = ((bool)(resources.GetObject("m_clToolBar.Wrappable")));
            // 
            // m_clSaveToolBarButton
            // 
            this.m_clSaveToolBarButton.Enabled = ((bool)(resources.GetObject("m_clSaveToolBarButton.Enabled")));
            this.m_clSaveToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clSaveToolBarButton.ImageIndex")));
            this.m_clSaveToolBarButton.Text = resources.GetString("m_clSaveToolBarButton.Text");
            this.m_clSaveToolBarButton.ToolTipText = resources.GetString("m_clSaveToolBarButton.ToolTipText");
            this.m_clSaveToolBarButton.Visible = ((bool)(resources.GetObject("m_clSaveToolBarButton.Visible")));
            // 
            // m_clPrintToolBarButton
            // 
            this.m_clPrintToolBarButton.Enabled = ((bool)(resources.GetObject("m_clPrintToolBarButton.Enabled")));
            this.m_clPrintToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clPrintToolBarButton.ImageIndex")));
            this.m_clPrintToolBarButton.Text = resources.GetString("m_clPrintToolBarButton.Text");
            this.m_clPrintToolBarButton.ToolTipText = resources.GetString("m_clPrintToolBarButton.ToolTipText");
            this.m_clPrintToolBarButton.Visible = ((bool)(resources.GetObject("m_clPrintToolBarButton.Visible")));
            // 
            // m_clToolBarSeparator1
            // 
            this.m_clToolBarSeparator1.Enabled = ((bool)(resources.GetObject("m_clToolBarSeparator1.Enabled")));
            this.m_clToolBarSeparator1.ImageIndex = ((int)(resources.GetObject("m_clToolBarSeparator1.ImageIndex")));
            this.m_clToolBarSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.m_clToolBarSeparator1.Text = resources.GetString("m_clToolBarSeparator1.Text");
            this.m_clToolBarSeparator1.ToolTipText = resources.GetString("m_clToolBarSeparator1.ToolTipText");
            this.m_clToolBarSeparator1.Visible = ((bool)(resources.GetObject("m_clToolBarSeparator1.Visible")));
            // 
            // m_clCopyToolBarButton
            // 
            this.m_clCopyToolBarButton.Enabled = ((bool)(resources.GetObject("m_clCopyToolBarButton.Enabled")));
            this.m_clCopyToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clCopyToolBarButton.ImageIndex")));
            this.m_clCopyToolBarButton.Text = resources.GetString("m_clCopyToolBarButton.Text");
            this.m_clCopyToolBarButton.ToolTipText = resources.GetString("m_clCopyToolBarButton.ToolTipText");
            this.m_clCopyToolBarButton.Visible = ((bool)(resources.GetObject("m_clCopyToolBarButton.Visible")));
            // 
            // m_clCutToolBarButton
            // 
            this.m_clCutToolBarButton.Enabled = ((bool)(resources.GetObject("m_clCutToolBarButton.Enabled")));
            this.m_clCutToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clCutToolBarButton.ImageIndex")));
            this.m_clCutToolBarButton.Text = resources.GetString("m_clCutToolBarButton.Text");
            this.m_clCutToolBarButton.ToolTipText = resources.GetString("m_clCutToolBarButton.ToolTipText");
            this.m_clCutToolBarButton.Visible = ((bool)(resources.GetObject("m_clCutToolBarButton.Visible")));
            // 
            // m_clPasteToolBarButton
            // 
            this.m_clPasteToolBarButton.Enabled = ((bool)(resources.GetObject("m_clPasteToolBarButton.Enabled")));
            this.m_clPasteToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clPasteToolBarButton.ImageIndex")));
            this.m_clPasteToolBarButton.Text = resources.GetString("m_clPasteToolBarButton.Text");
            this.m_clPasteToolBarButton.ToolTipText = resources.GetString("m_clPasteToolBarButton.ToolTipText");
            this.m_clPasteToolBarButton.Visible = ((bool)(resources.GetObject("m_clPasteToolBarButton.Visible")));
            // 
            // m_clEditDeleteToolBarButton
            // 
            this.m_clEditDeleteToolBarButton.Enabled = ((bool)(resources.GetObject("m_clEditDeleteToolBarButton.Enabled")));
            this.m_clEditDeleteToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clEditDeleteToolBarButton.ImageIndex")));
            this.m_clEditDeleteToolBarButton.Text = resources.GetString("m_clEditDeleteToolBarButton.Text");
            this.m_clEditDeleteToolBarButton.ToolTipText = resources.GetString("m_clEditDeleteToolBarButton.ToolTipText");
            this.m_clEditDeleteToolBarButton.Visible = ((bool)(resources.GetObject("m_clEditDeleteToolBarButton.Visible")));
            // 
            // m_clEditUndoToolBarButton
            // 
            this.m_clEditUndoToolBarButton.Enabled = ((bool)(resources.GetObject("m_clEditUndoToolBarButton.Enabled")));
            this.m_clEditUndoToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clEditUndoToolBarButton.ImageIndex")));
            this.m_clEditUndoToolBarButton.Text = resources.GetString("m_clEditUndoToolBarButton.Text");
            this.m_clEditUndoToolBarButton.ToolTipText = resources.GetString("m_clEditUndoToolBarButton.ToolTipText");
            this.m_clEditUndoToolBarButton.Visible = ((bool)(resources.GetObject("m_clEditUndoToolBarButton.Visible")));
            // 
            // m_clEditRedoToolBarButton
            // 
            this.m_clEditRedoToolBarButton.Enabled = ((bool)(resources.GetObject("m_clEditRedoToolBarButton.Enabled")));
            this.m_clEditRedoToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clEditRedoToolBarButton.ImageIndex")));
            this.m_clEditRedoToolBarButton.Text = resources.GetString("m_clEditRedoToolBarButton.Text");
            this.m_clEditRedoToolBarButton.ToolTipText = resources.GetString("m_clEditRedoToolBarButton.ToolTipText");
            this.m_clEditRedoToolBarButton.Visible = ((bool)(resources.GetObject("m_clEditRedoToolBarButton.Visible")));
            // 
            // m_clFindToolBarButton
            // 
            this.m_clFindToolBarButton.Enabled = ((bool)(resources.GetObject("m_clFindToolBarButton.Enabled")));
            this.m_clFindToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clFindToolBarButton.ImageIndex")));
            this.m_clFindToolBarButton.Text = resources.GetString("m_clFindToolBarButton.Text");
            this.m_clFindToolBarButton.ToolTipText = resources.GetString("m_clFindToolBarButton.ToolTipText");
            this.m_clFindToolBarButton.Visible = ((bool)(resources.GetObject("m_clFindToolBarButton.Visible")));
            // 
            // m_clToolBarSeparator2
            // 
            this.m_clToolBarSeparator2.Enabled = ((bool)(resources.GetObject("m_clToolBarSeparator2.Enabled")));
            this.m_clToolBarSeparator2.ImageIndex = ((int)(resources.GetObject("m_clToolBarSeparator2.ImageIndex")));
            this.m_clToolBarSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.m_clToolBarSeparator2.Text = resources.GetString("m_clToolBarSeparator2.Text");
            this.m_clToolBarSeparator2.ToolTipText = resources.GetString("m_clToolBarSeparator2.ToolTipText");
            this.m_clToolBarSeparator2.Visible = ((bool)(resources.GetObject("m_clToolBarSeparator2.Visible")));
            // 
            // m_clNewFunctionPageToolBarButton
            // 
            this.m_clNewFunctionPageToolBarButton.Enabled = ((bool)(resources.GetObject("m_clNewFunctionPageToolBarButton.Enabled")));
            this.m_clNewFunctionPageToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clNewFunctionPageToolBarButton.ImageIndex")));
            this.m_clNewFunctionPageToolBarButton.Text = resources.GetString("m_clNewFunctionPageToolBarButton.Text");
            this.m_clNewFunctionPageToolBarButton.ToolTipText = resources.GetString("m_clNewFunctionPageToolBarButton.ToolTipText");
            this.m_clNewFunctionPageToolBarButton.Visible = ((bool)(resources.GetObject("m_clNewFunctionPageToolBarButton.Visible")));
            // 
            // m_clNewContainerToolBarButton
            // 
            this.m_clNewContainerToolBarButton.Enabled = ((bool)(resources.GetObject("m_clNewContainerToolBarButton.Enabled")));
            this.m_clNewContainerToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clNewContainerToolBarButton.ImageIndex")));
            this.m_clNewContainerToolBarButton.Text = resources.GetString("m_clNewContainerToolBarButton.Text");
            this.m_clNewContainerToolBarButton.ToolTipText = resources.GetString("m_clNewContainerToolBarButton.ToolTipText");
            this.m_clNewContainerToolBarButton.Visible = ((bool)(resources.GetObject("m_clNewContainerToolBarButton.Visible")));
            // 
            // m_clNewFunctionButtonToolBarButton
            // 
            this.m_clNewFunctionButtonToolBarButton.Enabled = ((bool)(resources.GetObject("m_clNewFunctionButtonToolBarButton.Enabled")));
            this.m_clNewFunctionButtonToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clNewFunctionButtonToolBarButton.ImageIndex")));
            this.m_clNewFunctionButtonToolBarButton.Text = resources.GetString("m_clNewFunctionButtonToolBarButton.Text");
            this.m_clNewFunctionButtonToolBarButton.ToolTipText = resources.GetString("m_clNewFunctionButtonToolBarButton.ToolTipText");
            this.m_clNewFunctionButtonToolBarButton.Visible = ((bool)(resources.GetObject("m_clNewFunctionButtonToolBarButton.Visible")));
            // 
            // m_clNewBoolStateToolBarButton
            // 
            this.m_clNewBoolStateToolBarButton.Enabled = ((bool)(resources.GetObject("m_clNewBoolStateToolBarButton.Enabled")));
            this.m_clNewBoolStateToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clNewBoolStateToolBarButton.ImageIndex")));
            this.m_clNewBoolStateToolBarButton.Text = resources.GetString("m_clNewBoolStateToolBarButton.Text");
            this.m_clNewBoolStateToolBarButton.ToolTipText = resources.GetString("m_clNewBoolStateToolBarButton.ToolTipText");
            this.m_clNewBoolStateToolBarButton.Visible = ((bool)(resources.GetObject("m_clNewBoolStateToolBarButton.Visible")));
            // 
            // m_clNewValueStateToolBarButton
            // 
            this.m_clNewValueStateToolBarButton.Enabled = ((bool)(resources.GetObject("m_clNewValueStateToolBarButton.Enabled")));
            this.m_clNewValueStateToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clNewValueStateToolBarButton.ImageIndex")));
            this.m_clNewValueStateToolBarButton.Text = resources.GetString("m_clNewValueStateToolBarButton.Text");
            this.m_clNewValueStateToolBarButton.ToolTipText = resources.GetString("m_clNewValueStateToolBarButton.ToolTipText");
            this.m_clNewValueStateToolBarButton.Visible = ((bool)(resources.GetObject("m_clNewValueStateToolBarButton.Visible")));
            // 
            // m_clNewValueViewToolBarButton
            // 
            this.m_clNewValueViewToolBarButton.Enabled = ((bool)(resources.GetObject("m_clNewValueViewToolBarButton.Enabled")));
            this.m_clNewValueViewToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clNewValueViewToolBarButton.ImageIndex")));
            this.m_clNewValueViewToolBarButton.Text = resources.GetString("m_clNewValueViewToolBarButton.Text");
            this.m_clNewValueViewToolBarButton.ToolTipText = resources.GetString("m_clNewValueViewToolBarButton.ToolTipText");
            this.m_clNewValueViewToolBarButton.Visible = ((bool)(resources.GetObject("m_clNewValueViewToolBarButton.Visible")));
            // 
            // m_clNewValueSetToolBarButton
            // 
            this.m_clNewValueSetToolBarButton.Enabled = ((bool)(resources.GetObject("m_clNewValueSetToolBarButton.Enabled")));
            this.m_clNewValueSetToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clNewValueSetToolBarButton.ImageIndex")));
            this.m_clNewValueSetToolBarButton.Text = resources.GetString("m_clNewValueSetToolBarButton.Text");
            this.m_clNewValueSetToolBarButton.ToolTipText = resources.GetString("m_clNewValueSetToolBarButton.ToolTipText");
            this.m_clNewValueSetToolBarButton.Visible = ((bool)(resources.GetObject("m_clNewValueSetToolBarButton.Visible")));
            // 
            // m_clNewPictureBoxToolBarButton
            // 
            this.m_clNewPictureBoxToolBarButton.Enabled = ((bool)(resources.GetObject("m_clNewPictureBoxToolBarButton.Enabled")));
            this.m_clNewPictureBoxToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clNewPictureBoxToolBarButton.ImageIndex")));
            this.m_clNewPictureBoxToolBarButton.Text = resources.GetString("m_clNewPictureBoxToolBarButton.Text");
            this.m_clNewPictureBoxToolBarButton.ToolTipText = resources.GetString("m_clNewPictureBoxToolBarButton.ToolTipText");
            this.m_clNewPictureBoxToolBarButton.Visible = ((bool)(resources.GetObject("m_clNewPictureBoxToolBarButton.Visible")));
            // 
            // m_clToolBarSeparator3
            // 
            this.m_clToolBarSeparator3.Enabled = ((bool)(resources.GetObject("m_clToolBarSeparator3.Enabled")));
            this.m_clToolBarSeparator3.ImageIndex = ((int)(resources.GetObject("m_clToolBarSeparator3.ImageIndex")));
            this.m_clToolBarSeparator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.m_clToolBarSeparator3.Text = resources.GetString("m_clToolBarSeparator3.Text");
            this.m_clToolBarSeparator3.ToolTipText = resources.GetString("m_clToolBarSeparator3.ToolTipText");
            this.m_clToolBarSeparator3.Visible = ((bool)(resources.GetObject("m_clToolBarSeparator3.Visible")));
            // 
            // m_clOptionsToolBarButton
            // 
            this.m_clOptionsToolBarButton.Enabled = ((bool)(resources.GetObject("m_clOptionsToolBarButton.Enabled")));
            this.m_clOptionsToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clOptionsToolBarButton.ImageIndex")));
            this.m_clOptionsToolBarButton.Text = resources.GetString("m_clOptionsToolBarButton.Text");
            this.m_clOptionsToolBarButton.ToolTipText = resources.GetString("m_clOptionsToolBarButton.ToolTipText");
            this.m_clOptionsToolBarButton.Visible = ((bool)(resources.GetObject("m_clOptionsToolBarButton.Visible")));
            // 
            // m_clHelpToolBarButton
            // 
            this.m_clHelpToolBarButton.Enabled = ((bool)(resources.GetObject("m_clHelpToolBarButton.Enabled")));
            this.m_clHelpToolBarButton.ImageIndex = ((int)(resources.GetObject("m_clHelpToolBarButton.ImageIndex")));
            this.m_clHelpToolBarButton.Text = resources.GetString("m_clHelpToolBarButton.Text");
            this.m_clHelpToolBarButton.ToolTipText = resources.GetString("m_clHelpToolBarButton.ToolTipText");
            this.m_clHelpToolBarButton.Visible = ((bool)(resources.GetObject("m_clHelpToolBarButton.Visible")));
            // 
            // m_clToolbarImageList
            // 
            this.m_clToolbarImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.m_clToolbarImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("m_clToolbarImageList.ImageSize")));
            this.m_clToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_clToolbarImageList.ImageStream")));
            this.m_clToolbarImageList.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // m_clPanelLeft
            // 
            this.m_clPanelLeft.AccessibleDescription = resources.GetString("m_clPanelLeft.AccessibleDescription");
            this.m_clPanelLeft.AccessibleName = resources.GetString("m_clPanelLeft.AccessibleName");
            this.m_clPanelLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clPanelLeft.Anchor")));
            this.m_clPanelLeft.AutoScroll = ((bool)(resources.GetObject("m_clPanelLeft.AutoScroll")));
            this.m_clPanelLeft.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_clPanelLeft.AutoScrollMargin")));
            this.m_clPanelLeft.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_clPanelLeft.AutoScrollMinSize")));
            this.m_clPanelLeft.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clPanelLeft.BackgroundImage")));
            this.m_clPanelLeft.Controls.Add(this.m_clGroupAddressTree);
            this.m_clPanelLeft.Controls.Add(this.m_clSplitterHorizontalLeft);
            this.m_clPanelLeft.Controls.Add(this.m_clElementTree);
            this.m_clPanelLeft.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clPanelLeft.Dock")));
            this.m_clPanelLeft.Enabled = ((bool)(resources.GetObject("m_clPanelLeft.Enabled")));
            this.m_clPanelLeft.Font = ((System.Drawing.Font)(resources.GetObject("m_clPanelLeft.Font")));
            this.m_clPanelLeft.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clPanelLeft.ImeMode")));
            this.m_clPanelLeft.Location = ((System.Drawing.Point)(resources.GetObject("m_clPanelLeft.Location")));
            this.m_clPanelLeft.Name = "m_clPanelLeft";
            this.m_clPanelLeft.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clPanelLeft.RightToLeft")));
            this.m_clPanelLeft.Size = ((System.Drawing.Size)(resources.GetObject("m_clPanelLeft.Size")));
            this.m_clPanelLeft.TabIndex = ((int)(resources.GetObject("m_clPanelLeft.TabIndex")));
            this.m_clPanelLeft.Text = resources.GetString("m_clPanelLeft.Text");
            this.m_clPanelLeft.Visible = ((bool)(resources.GetObject("m_clPanelLeft.Visible")));
            // 
            // m_clGroupAddressTree
            // 
            this.m_clGroupAddressTree.AccessibleDescription = resources.GetString("m_clGroupAddressTree.AccessibleDescription");
            this.m_clGroupAddressTree.AccessibleName = resources.GetString("m_clGroupAddressTree.AccessibleName");
            this.m_clGroupAddressTree.AllowDrop = true;
            this.m_clGroupAddressTree.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clGroupAddressTree.Anchor")));
            this.m_clGroupAddressTree.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clGroupAddressTree.BackgroundImage")));
            this.m_clGroupAddressTree.Device = null;
            this.m_clGroupAddressTree.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clGroupAddressTree.Dock")));
            this.m_clGroupAddressTree.DropInsertBefore = null;
            this.m_clGroupAddressTree.DropTarget = null;
            this.m_clGroupAddressTree.Enabled = ((bool)(resources.GetObject("m_clGroupAddressTree.Enabled")));
            this.m_clGroupAddressTree.Font = ((System.Drawing.Font)(resources.GetObject("m_clGroupAddressTree.Font")));
            this.m_clGroupAddressTree.HideSelection = false;
            this.m_clGroupAddressTree.ImageIndex = ((int)(resources.GetObject("m_clGroupAddressTree.ImageIndex")));
            this.m_clGroupAddressTree.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clGroupAddressTree.ImeMode")));
            this.m_clGroupAddressTree.Indent = ((int)(resources.GetObject("m_clGroupAddressTree.Indent")));
            this.m_clGroupAddressTree.ItemHeight = ((int)(resources.GetObject("m_clGroupAddressTree.ItemHeight")));
            this.m_clGroupAddressTree.Location = ((System.Drawing.Point)(resources.GetObject("m_clGroupAddressTree.Location")));
            this.m_clGroupAddressTree.Name = "m_clGroupAddressTree";
            this.m_clGroupAddressTree.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clGroupAddressTree.RightToLeft")));
            this.m_clGroupAddressTree.SelectedImageIndex = ((int)(resources.GetObject("m_clGroupAddressTree.SelectedImageIndex")));
            this.m_clGroupAddressTree.Size = ((System.Drawing.Size)(resources.GetObject("m_clGroupAddressTree.Size")));
            this.m_clGroupAddressTree.TabIndex = ((int)(resources.GetObject("m_clGroupAddressTree.TabIndex")));
            this.m_clGroupAddressTree.Text = resources.GetString("m_clGroupAddressTree.Text");
            this.m_clGroupAddressTree.Visible = ((bool)(resources.GetObject("m_clGroupAddressTree.Visible")));
            // 
            // m_clSplitterHorizontalLeft
            // 
            this.m_clSplitterHorizontalLeft.AccessibleDescription = resources.GetString("m_clSplitterHorizontalLeft.AccessibleDescription");
            this.m_clSplitterHorizontalLeft.AccessibleName = resources.GetString("m_clSplitterHorizontalLeft.AccessibleName");
            this.m_clSplitterHorizontalLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clSplitterHorizontalLeft.Anchor")));
            this.m_clSplitterHorizontalLeft.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clSplitterHorizontalLeft.BackgroundImage")));
            this.m_clSplitterHorizontalLeft.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clSplitterHorizontalLeft.Dock")));
            this.m_clSplitterHorizontalLeft.Enabled = ((bool)(resources.GetObject("m_clSplitterHorizontalLeft.Enabled")));
            this.m_clSplitterHorizontalLeft.Font = ((System.Drawing.Font)(resources.GetObject("m_clSplitterHorizontalLeft.Font")));
            this.m_clSplitterHorizontalLeft.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clSplitterHorizontalLeft.ImeMode")));
            this.m_clSplitterHorizontalLeft.Location = ((System.Drawing.Point)(resources.GetObject("m_clSplitterHorizontalLeft.Location")));
            this.m_clSplitterHorizontalLeft.MinExtra = ((int)(resources.GetObject("m_clSplitterHorizontalLeft.MinExtra")));
            this.m_clSplitterHorizontalLeft.MinSize = ((int)(resources.GetObject("m_clSplitterHorizontalLeft.MinSize")));
            this.m_clSplitterHorizontalLeft.Name = "m_clSplitterHorizontalLeft";
            this.m_clSplitterHorizontalLeft.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clSplitterHorizontalLeft.RightToLeft")));
            this.m_clSplitterHorizontalLeft.Size = ((System.Drawing.Size)(resources.GetObject("m_clSplitterHorizontalLeft.Size")));
            this.m_clSplitterHorizontalLeft.TabIndex = ((int)(resources.GetObject("m_clSplitterHorizontalLeft.TabIndex")));
            this.m_clSplitterHorizontalLeft.TabStop = false;
            this.m_clSplitterHorizontalLeft.Visible = ((bool)(resources.GetObject("m_clSplitterHorizontalLeft.Visible")));
            this.m_clSplitterHorizontalLeft.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitterHorizontalLeftMoved);
            // 
            // m_clElementTree
            // 
            this.m_clElementTree.AccessibleDescription = resources.GetString("m_clElementTree.AccessibleDescription");
            this.m_clElementTree.AccessibleName = resources.GetString("m_clElementTree.AccessibleName");
            this.m_clElementTree.AllowDrop = true;
            this.m_clElementTree.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clElementTree.Anchor")));
            this.m_clElementTree.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clElementTree.BackgroundImage")));
            this.m_clElementTree.Device = null;
            this.m_clElementTree.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clElementTree.Dock")));
            this.m_clElementTree.DropInsertBefore = null;
            this.m_clElementTree.DropTarget = null;
            this.m_clElementTree.Enabled = ((bool)(resources.GetObject("m_clElementTree.Enabled")));
            this.m_clElementTree.Font = ((System.Drawing.Font)(resources.GetObject("m_clElementTree.Font")));
            this.m_clElementTree.HideSelection = false;
            this.m_clElementTree.ImageIndex = ((int)(resources.GetObject("m_clElementTree.ImageIndex")));
            this.m_clElementTree.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clElementTree.ImeMode")));
            this.m_clElementTree.Indent = ((int)(resources.GetObject("m_clElementTree.Indent")));
            this.m_clElementTree.ItemHeight = ((int)(resources.GetObject("m_clElementTree.ItemHeight")));
            this.m_clElementTree.Location = ((System.Drawing.Point)(resources.GetObject("m_clElementTree.Location")));
            this.m_clElementTree.Name = "m_clElementTree";
            this.m_clElementTree.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clElementTree.RightToLeft")));
            this.m_clElementTree.SelectedElement = null;
            this.m_clElementTree.SelectedImageIndex = ((int)(resources.GetObject("m_clElementTree.SelectedImageIndex")));
            this.m_clElementTree.Size = ((System.Drawing.Size)(resources.GetObject("m_clElementTree.Size")));
            this.m_clElementTree.TabIndex = ((int)(resources.GetObject("m_clElementTree.TabIndex")));
            this.m_clElementTree.Text = resources.GetString("m_clElementTree.Text");
            this.m_clElementTree.Visible = ((bool)(resources.GetObject("m_clElementTree.Visible")));
            // 
            // m_clSplitterVertical
            // 
            this.m_clSplitterVertical.AccessibleDescription = resources.GetString("m_clSplitterVertical.AccessibleDescription");
            this.m_clSplitterVertical.AccessibleName = resources.GetString("m_clSplitterVertical.AccessibleName");
            this.m_clSplitterVertical.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clSplitterVertical.Anchor")));
            this.m_clSplitterVertical.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clSplitterVertical.BackgroundImage")));
            this.m_clSplitterVertical.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clSplitterVertical.Dock")));
            this.m_clSplitterVertical.Enabled = ((bool)(resources.GetObject("m_clSplitterVertical.Enabled")));
            this.m_clSplitterVertical.Font = ((System.Drawing.Font)(resources.GetObject("m_clSplitterVertical.Font")));
            this.m_clSplitterVertical.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clSplitterVertical.ImeMode")));
            this.m_clSplitterVertical.Location = ((System.Drawing.Point)(resources.GetObject("m_clSplitterVertical.Location")));
            this.m_clSplitterVertical.MinExtra = ((int)(resources.GetObject("m_clSplitterVertical.MinExtra")));
            this.m_clSplitterVertical.MinSize = ((int)(resources.GetObject("m_clSplitterVertical.MinSize")));
            this.m_clSplitterVertical.Name = "m_clSplitterVertical";
            this.m_clSplitterVertical.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clSplitterVertical.RightToLeft")));
            this.m_clSplitterVertical.Size = ((System.Drawing.Size)(resources.GetObject("m_clSplitterVertical.Size")));
            this.m_clSplitterVertical.TabIndex = ((int)(resources.GetObject("m_clSplitterVertical.TabIndex")));
            this.m_clSplitterVertical.TabStop = false;
            this.m_clSplitterVertical.Visible = ((bool)(resources.GetObject("m_clSplitterVertical.Visible")));
            this.m_clSplitterVertical.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitterVerticalMoved);
            // 
            // m_clPanelRight
            // 
            this.m_clPanelRight.AccessibleDescription = resources.GetString("m_clPanelRight.AccessibleDescription");
            this.m_clPanelRight.AccessibleName = resources.GetString("m_clPanelRight.AccessibleName");
            this.m_clPanelRight.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clPanelRight.Anchor")));
            this.m_clPanelRight.AutoScroll = ((bool)(resources.GetObject("m_clPanelRight.AutoScroll")));
            this.m_clPanelRight.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_clPanelRight.AutoScrollMargin")));
            this.m_clPanelRight.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_clPanelRight.AutoScrollMinSize")));
            this.m_clPanelRight.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clPanelRight.BackgroundImage")));
            this.m_clPanelRight.Controls.Add(this.m_clPropertyGrid);
            this.m_clPanelRight.Controls.Add(this.m_clSplitterHorizontalRight);
            this.m_clPanelRight.Controls.Add(this.m_clContextHelpView);
            this.m_clPanelRight.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clPanelRight.Dock")));
            this.m_clPanelRight.Enabled = ((bool)(resources.GetObject("m_clPanelRight.Enabled")));
            this.m_clPanelRight.Font = ((System.Drawing.Font)(resources.GetObject("m_clPanelRight.Font")));
            this.m_clPanelRight.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clPanelRight.ImeMode")));
            this.m_clPanelRight.Location = ((System.Drawing.Point)(resources.GetObject("m_clPanelRight.Location")));
            this.m_clPanelRight.Name = "m_clPanelRight";
            this.m_clPanelRight.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clPanelRight.RightToLeft")));
            this.m_clPanelRight.Size = ((System.Drawing.Size)(resources.GetObject("m_clPanelRight.Size")));
            this.m_clPanelRight.TabIndex = ((int)(resources.GetObject("m_clPanelRight.TabIndex")));
            this.m_clPanelRight.Text = resources.GetString("m_clPanelRight.Text");
            this.m_clPanelRight.Visible = ((bool)(resources.GetObject("m_clPanelRight.Visible")));
            // 
            // m_clPropertyGrid
            // 
            this.m_clPropertyGrid.AccessibleDescription = resources.GetString("m_clPropertyGrid.AccessibleDescription");
            this.m_clPropertyGrid.AccessibleName = resources.GetString("m_clPropertyGrid.AccessibleName");
            this.m_clPropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clPropertyGrid.Anchor")));
            this.m_clPropertyGrid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clPropertyGrid.BackgroundImage")));
            this.m_clPropertyGrid.CommandsVisibleIfAvailable = true;
            this.m_clPropertyGrid.Device = null;
            this.m_clPropertyGrid.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clPropertyGrid.Dock")));
            this.m_clPropertyGrid.Enabled = ((bool)(resources.GetObject("m_clPropertyGrid.Enabled")));
            this.m_clPropertyGrid.Font = ((System.Drawing.Font)(resources.GetObject("m_clPropertyGrid.Font")));
            this.m_clPropertyGrid.HelpVisible = ((bool)(resources.GetObject("m_clPropertyGrid.HelpVisible")));
            this.m_clPropertyGrid.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clPropertyGrid.ImeMode")));
            this.m_clPropertyGrid.LargeButtons = false;
            this.m_clPropertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.m_clPropertyGrid.Location = ((System.Drawing.Point)(resources.GetObject("m_clPropertyGrid.Location")));
            this.m_clPropertyGrid.Name = "m_clPropertyGrid";
            this.m_clPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.m_clPropertyGrid.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clPropertyGrid.RightToLeft")));
            this.m_clPropertyGrid.Size = ((System.Drawing.Size)(resources.GetObject("m_clPropertyGrid.Size")));
            this.m_clPropertyGrid.TabIndex = ((int)(resources.GetObject("m_clPropertyGrid.TabIndex")));
            this.m_clPropertyGrid.Text = resources.GetString("m_clPropertyGrid.Text");
            this.m_clPropertyGrid.ToolbarVisible = false;
            this.m_clPropertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            this.m_clPropertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            this.m_clPropertyGrid.Visible = ((bool)(resources.GetObject("m_clPropertyGrid.Visible")));
            // 
            // m_clSplitterHorizontalRight
            // 
            this.m_clSplitterHorizontalRight.AccessibleDescription = resources.GetString("m_clSplitterHorizontalRight.AccessibleDescription");
            this.m_clSplitterHorizontalRight.AccessibleName = resources.GetString("m_clSplitterHorizontalRight.AccessibleName");
            this.m_clSplitterHorizontalRight.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clSplitterHorizontalRight.Anchor")));
            this.m_clSplitterHorizontalRight.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clSplitterHorizontalRight.BackgroundImage")));
            this.m_clSplitterHorizontalRight.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clSplitterHorizontalRight.Dock")));
            this.m_clSplitterHorizontalRight.Enabled = ((bool)(resources.GetObject("m_clSplitterHorizontalRight.Enabled")));
            this.m_clSplitterHorizontalRight.Font = ((System.Drawing.Font)(resources.GetObject("m_clSplitterHorizontalRight.Font")));
            this.m_clSplitterHorizontalRight.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clSplitterHorizontalRight.ImeMode")));
            this.m_clSplitterHorizontalRight.Location = ((System.Drawing.Point)(resources.GetObject("m_clSplitterHorizontalRight.Location")));
            this.m_clSplitterHorizontalRight.MinExtra = ((int)(resources.GetObject("m_clSplitterHorizontalRight.MinExtra")));
            this.m_clSplitterHorizontalRight.MinSize = ((int)(resources.GetObject("m_clSplitterHorizontalRight.MinSize")));
            this.m_clSplitterHorizontalRight.Name = "m_clSplitterHorizontalRight";
            this.m_clSplitterHorizontalRight.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clSplitterHorizontalRight.RightToLeft")));
            this.m_clSplitterHorizontalRight.Size = ((System.Drawing.Size)(resources.GetObject("m_clSplitterHorizontalRight.Size")));
            this.m_clSplitterHorizontalRight.TabIndex = ((int)(resources.GetObject("m_clSplitterHorizontalRight.TabIndex")));
            this.m_clSplitterHorizontalRight.TabStop = false;
            this.m_clSplitterHorizontalRight.Visible = ((bool)(resources.GetObject("m_clSplitterHorizontalRight.Visible")));
            // 
            // m_clContextHelpView
            // 
            this.m_clContextHelpView.AccessibleDescription = resources.GetString("m_clContextHelpView.AccessibleDescription");
            this.m_clContextHelpView.AccessibleName = resources.GetString("m_clContextHelpView.AccessibleName");
            this.m_clContextHelpView.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_clContextHelpView.Anchor")));
            this.m_clContextHelpView.AutoScroll = ((bool)(resources.GetObject("m_clContextHelpView.AutoScroll")));
            this.m_clContextHelpView.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_clContextHelpView.AutoScrollMargin")));
            this.m_clContextHelpView.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_clContextHelpView.AutoScrollMinSize")));
            this.m_clContextHelpView.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_clContextHelpView.BackgroundImage")));
            this.m_clContextHelpView.DefaultTopic = "Default";
            this.m_clContextHelpView.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_clContextHelpView.Dock")));
            this.m_clContextHelpView.Enabled = ((bool)(resources.GetObject("m_clContextHelpView.Enabled")));
            this.m_clContextHelpView.Font = ((System.Drawing.Font)(resources.GetObject("m_clContextHelpView.Font")));
            this.m_clContextHelpView.HelpFilePath = null;
            this.m_clContextHelpView.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_clContextHelpView.ImeMode")));
            this.m_clContextHelpView.Location = ((System.Drawing.Point)(resources.GetObject("m_clContextHelpView.Location")));
            this.m_clContextHelpView.Name = "m_clContextHelpView";
            this.m_clContextHelpView.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_clContextHelpView.RightToLeft")));
            this.m_clContextHelpView.Size = ((System.Drawing.Size)(resources.GetObject("m_clContextHelpView.Size")));
            this.m_clContextHelpView.TabIndex = ((int)(resources.GetObject("m_clContextHelpView.TabIndex")));
            this.m_clContextHelpView.Visible = ((bool)(resources.GetObject("m_clContextHelpView.Visible")));
            // 
            // m_clDeviceWriteFtpMenuItem
            // 
            this.m_clDeviceWriteFtpMenuItem.Enabled = ((bool)(resources.GetObject("m_clDeviceWriteFtpMenuItem.Enabled")));
            this.m_clDeviceWriteFtpMenuItem.Index = 1;
            this.m_clDeviceWriteFtpMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clDeviceWriteFtpMenuItem.Shortcut")));
            this.m_clDeviceWriteFtpMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clDeviceWriteFtpMenuItem.ShowShortcut")));
            this.m_clDeviceWriteFtpMenuItem.Text = resources.GetString("m_clDeviceWriteFtpMenuItem.Text");
            this.m_clDeviceWriteFtpMenuItem.Visible = ((bool)(resources.GetObject("m_clDeviceWriteFtpMenuItem.Visible")));
            // 
            // m_clDeviceReadFtpMenuItem
            // 
            this.m_clDeviceReadFtpMenuItem.Enabled = ((bool)(resources.GetObject("m_clDeviceReadFtpMenuItem.Enabled")));
            this.m_clDeviceReadFtpMenuItem.Index = 8;
            this.m_clDeviceReadFtpMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_clDeviceReadFtpMenuItem.Shortcut")));
            this.m_clDeviceReadFtpMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_clDeviceReadFtpMenuItem.ShowShortcut")));
            this.m_clDeviceReadFtpMenuItem.Text = resources.GetString("m_clDeviceReadFtpMenuItem.Text");
            this.m_clDeviceReadFtpMenuItem.Visible = ((bool)(resources.GetObject("m_clDeviceReadFtpMenuItem.Visible")));
            // 
            // MainWindow
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.m_clPanelRight);
            this.Controls.Add(this.m_clSplitterVertical);
            this.Controls.Add(this.m_clPanelLeft);
            this.Controls.Add(this.m_clToolBar);
            this.Controls.Add(this.m_clStatusBar);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.Menu = this.m_clMainMenu;
            this.MinimizeBox = false;
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "MainWindow";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
            this.Load += new System.EventHandler(this.OnLoad);
            this.Closed += new System.EventHandler(this.OnClosed);
            this.Activated += new System.EventHandler(this.OnActivated);
            ((System.ComponentModel.ISupportInitialize)(this.m_clDefaultPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_clCurrentLanguagePanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_clResMonSummaryPanel)).EndInit();
            this.m_clPanelLeft.ResumeLayout(false);
            this.m_clPanelRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

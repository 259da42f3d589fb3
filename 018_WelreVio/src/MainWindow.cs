/*
 * Defines the fields of the main form, which hold the docking windows, menus, toolbars, execution
 * state and status texts. Wires the data previews panel and the toolbox to the form.
 * PrepareDataViews subscribes three handlers to the previews panel. The first handler recomputes
 * which layout commands are enabled and which preview-mode items are checked each time the panel's
 * preview set changes. The second passes show-source-port requests to ShowPort, and the third
 * gives floating preview windows the form's key handling. PrepareDataViews and InitializeToolbox
 * need the controls they touch to exist already.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using TD.SandDock;
using Common;
using TallaRo.Controls;
using TallaRo.MRI;
using TallaRo.MRI.Generator;
using TallaRo.ProgramEditor.Drawing;
using TallaRo.Results;
using WelreVio.CodeGeneration;
using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Data;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Properties;
using WelreVio.SandDockDPIAware;
using WelreVio.SearchEngine;
using WelreVio.Source.MainWindow;
using ZENLEVIO.Common;
namespace WelreVio {
    public partial class MainWindow
        : Form, IHMIServiceProvider, ITranslatableControl,
            IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider {
        #region fields

        /// <summary>
        /// Starts false, so the form begins in the state where the edition information has not been
        /// shown yet.
        /// </summary>
        bool editionInfoShown = false;        

        /// <summary>
        /// The form starts in the NoProgram status before any program is loaded or created.
        /// </summary>
        ApplicationStatus appStatus = ApplicationStatus.NoProgram;

        /// <summary>
        /// An integer counter that starts at zero.
        /// </summary>
        int waitCursorsSemaphore = 0;

        /// <summary>
        /// Maps each DockControl to one context menu strip of the WelreVio control type, so each
        /// docked window has a single menu that can be looked up by its control.
        /// </summary>
        System.Collections.Generic.Dictionary<DockControl, WelreVio.Controls.ContextMenuStrip> menuItems;

        /// <summary>
        /// Starts null and is a separate window from macrofiltersNavigatorWindow, which is declared
        /// with the other dockable windows.
        /// </summary>
        TD.SandDock.DockableWindow macrofiltersNavigatorUndockedListWindow = null;        

        /// <summary>
        /// Both flags start false.
        /// </summary>
        bool resetRequested = false;
        bool closingAborted = false;        

        LocalUserFiltersManager localUserFiltersManager;

        /// <summary>
        /// The readonly services can be assigned only in a constructor or a field initializer, and
        /// none are assigned in the declarations here.
        /// </summary>
        readonly IProgramSelectionService selectionService;
        readonly IProgramHighlightService highlightService;
        readonly DataSourceColorProvider dataSourceColorProvider;
        /// <summary>
        /// Holds a ModelElementHost reference with no initializer, so it is null until assigned.
        /// </summary>
        WelreVio.Program.ModelElementHost selectionRepresentative;
        PortRowFactory resultRowFactory;
        ObserverCollection selectionPortObservers;

        /// <summary>
        /// Starts false when the form is created.
        /// </summary>
        bool isProgramChanged = false;

        SkinSoft.VisualStyler.VisualStyler visualStyler;
        /// <summary>
        /// Starts false. It tracks the visualStyler field declared just above.
        /// </summary>
        bool isVisualStylerInitialized = false;

        /// <summary>
        /// Stays null until a dialog instance is created and assigned.
        /// </summary>
        ZENLEVIO.Forms.DongleRemovedForm missingLicenseIssueDialog = null;

        /// <summary>
        /// Holds a DockableWindow reference with no initializer, so it is null until assigned.
        /// </summary>
        DockableWindow controlToBringToFrontAfterSendingPropertiesControlToBack;

        /// <summary>
        /// Standard Windows Forms container for components, paired with the generated control
        /// fields below it.
        /// </summary>
        System.ComponentModel.IContainer components;
        System.Windows.Forms.SaveFileDialog saveFileDialog;
        System.Windows.Forms.OpenFileDialog openFileDialog;
        /// <summary>
        /// The dock manager of the DPI-aware type, which goes with the three DockContainer_DPIAware
        /// fields that follow the previews panel.
        /// </summary>
        WelreVio.SandDockDPIAware.SandDockManager_DPIAware sandDockManager;
        TD.SandDock.DockableWindow macrofiltersNavigatorWindow;
        TD.SandDock.DockableWindow toolboxAndCatalogWindow;
        /// <summary>
        /// The properties control window, which sits alongside the other dockable windows used by
        /// the form.
        /// </summary>
        TD.SandDock.DockableWindow propertiesControlWindow;
        TD.SandDock.DockableWindow projectExplorerWindow;
        /// <summary>
        /// Opened by dataPreviewsPanel_CurrentPreviewSetChanged when the HMI document is active and
        /// the preview mode is HMI.
        /// </summary>
        TD.SandDock.DockableWindow hmiControlsWindow;
        ZENLEVIO.Controls.ConsoleDockableWindow consoleWindow;
        TD.SandDock.DockableWindow resultsWindow;
        TD.SandDock.DockableWindow hintsWindow;
        TD.SandDock.DockableWindow searchResultsWindow;
        TD.SandDock.DockableWindow filmstripWindow;
        WelreVio.SearchEngine.SearchControl searchResultsControl;
        HintBox hintBox;
        WelreVio.Controls.FilmstripControl filmstripControl;
        ToolboxAndFilterCatalog toolboxAndCatalog;
        /// <summary>
        /// The navigator's UndockMacrofilterEnabled property is tied to the preview layout lock in
        /// dataPreviewsPanel_CurrentPreviewSetChanged.
        /// </summary>
        WelreVio.Controls.ProgramEditor.MacrofiltersNavigator macrofiltersNavigator;
        ProjectExplorer projectExplorer;
        System.Windows.Forms.ToolStrip propertiesToolStrip;
        System.Windows.Forms.ToolStripButton propertiesToolStripButton;
        System.Windows.Forms.ToolStripButton eventsToolStripButton;
        System.Windows.Forms.ToolStripButton propertiesAzToolStripButton;
        System.Windows.Forms.ToolStripButton propertiesCategorizedToolStripButton;
        ZENLEVIO.Controls.PropertiesControl propertiesControl;
        /// <summary>
        /// Raises the three events that PrepareDataViews subscribes to: CurrentPreviewSetChanged,
        /// ShowSourcePortRequested and DocumentUndocked. Its CurrentPreviewSet and IsLayoutLocked
        /// properties drive the menu and toolbar state.
        /// </summary>
        DataPreviewsPanel dataPreviewsPanel;
        /// <summary>
        /// The middle, left and right dock containers use the DPI-aware container type, which
        /// matches the DPI-aware dock manager.
        /// </summary>
        WelreVio.SandDockDPIAware.DockContainer_DPIAware middleDockContainer;
        WelreVio.SandDockDPIAware.DockContainer_DPIAware leftDockContainer;
        WelreVio.SandDockDPIAware.DockContainer_DPIAware rightDockContainer;
        WelreVio.Controls.ContextMenuStrip contextMenuProperties;
        WelreVio.Controls.ContextMenuStrip contextMenuCatalog;
        System.Windows.Forms.ContextMenuStrip contextMenuProgram;
        WelreVio.Controls.ContextMenuStrip contextMenuDocument;
        WelreVio.Controls.ContextMenuStrip contextMenuExplorer;
        WelreVio.Controls.ContextMenuStrip contextMenuHints;
        WelreVio.Controls.ContextMenuStrip contextMenuSearch;
        WelreVio.Controls.ContextMenuStrip contextMenuResults;
        WelreVio.Controls.ContextMenuStrip contextMenuMacrofilterNavigator;
        WelreVio.Controls.ContextMenuStrip contextHmiControls;
        System.Windows.Forms.ToolStripMenuItem tsMenuAutoClosing;
        System.Windows.Forms.ToolStripSeparator tsMenuCatalogHelpSeparator;
        System.Windows.Forms.ToolStripMenuItem tsMenuFilterGrouping;
        System.Windows.Forms.ToolStripMenuItem tsMenuShowSectionSuggestions;
        System.Windows.Forms.ToolStripMenuItem tsMenuShowFilterSearch;
        System.Windows.Forms.ToolStripMenuItem tsMenuShowHMISearch;
        System.Windows.Forms.ToolStripMenuItem tsmShowBottomHelp;
        System.Windows.Forms.ToolStripMenuItem tsMenuPropertiesHelp;
        System.Windows.Forms.ToolStripSeparator tsMenuPropertiesHelpSeparator;
        System.Windows.Forms.ToolStripMenuItem tsMenuShowMacrofilterUsage;
        System.Windows.Forms.ToolStripMenuItem tsMenuExplorerHelp;
        System.Windows.Forms.ToolStripSeparator tsMenuExplorerHelpSeparator;
        System.Windows.Forms.ToolStripMenuItem tsMenuToolboxSmallIcons;
        System.Windows.Forms.ToolStripMenuItem tsMenuToolboxHelp;
        System.Windows.Forms.ToolStripSeparator tsMenuToolboxHelpSeparator;
        System.Windows.Forms.ToolStripMenuItem tsMenuHmiControlsHelp;
        System.Windows.Forms.ToolStripMenuItem tsMenuResultsShowOnlyVisible;
        System.Windows.Forms.ToolStripMenuItem tsMenuResultsShowOnlyChecked;
        System.Windows.Forms.ToolStripMenuItem tsMenuResultsShowOnlyTextual;
        System.Windows.Forms.ToolStripMenuItem tsMenuResultsShowOnlyLabeled;
        System.Windows.Forms.ToolStripMenuItem tsMenuResultsUseLabels;
        System.Windows.Forms.ToolStripMenuItem tsMenuResultsShowStatistics;
        System.Windows.Forms.ToolStripMenuItem tsMenuResultsSelectionMode;
        System.Windows.Forms.ToolStripMenuItem tsMenuResultsCurrentMacrofilterMode;
        /// <summary>
        /// Undock, the three close items, both split items and new tab are enabled only while the
        /// preview layout is unlocked. Remove preview, show preview source and edit comment are not
        /// changed by the preview-set handler.
        /// </summary>
        System.Windows.Forms.ToolStripMenuItem undockToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDocumentClose;
        System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDocumentCloseAllButThis;
        System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDocumentCloseAll;
        System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRemovePreview;
        System.Windows.Forms.ToolStripMenuItem toolStripMenuItemShowPreviewSource;
        System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDocumentSplitHorizontally;
        System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDocumentSplitVertically;
        System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDocumentNewTab;
        System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDocumentEditComment;
        System.Windows.Forms.ToolStripSeparator toolDocumentMenuSeparator1;
        System.Windows.Forms.ToolStripSeparator toolDocumentMenuSeparator2;
        System.Windows.Forms.ToolStripSeparator toolDocumentMenuSeparator3;
        System.Windows.Forms.ToolStripSeparator toolDocumentMenuSeparator4;
        System.Windows.Forms.ToolStripSeparator toolDocumentMenuSeparator5;
        WelreVio.Controls.MenuStrip topMenuStrip;
        WelreVio.Controls.ToolStripMenuItem fileToolStripMenuItem;
        WelreVio.Controls.ToolStripMenuItem openRecentToolStripMenuItem;
        WelreVio.Controls.ToolStripMenuItem editToolStripMenuItem;
        WelreVio.Controls.ToolStripMenuItem programToolStripMenuItem;
        WelreVio.Controls.ToolStripMenuItem viewToolStripMenuItem;
        WelreVio.Controls.ToolStripMenuItem toolsToolStripMenuItem;
        WelreVio.Controls.ToolStripMenuItem helpToolStripMenuItem;
        /// <summary>
        /// The indicator item is followed by one item for each of the three user levels: basic,
        /// advanced and expert.
        /// </summary>
        System.Windows.Forms.ToolStripMenuItem userLeverIndicatorMenuItem;
        System.Windows.Forms.ToolStripMenuItem userLevelBasicMenuItem;
        System.Windows.Forms.ToolStripMenuItem userLevelAdvancedMenuItem;
        System.Windows.Forms.ToolStripMenuItem userLevelExpertMenuItem;
        System.Windows.Forms.ToolStripMenuItem languageIndicatorMenuItem;
        System.Windows.Forms.ToolStripLabel editionWarningsLabel;
        System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem openExampleToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem openDeepLearningExampleToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem openTutorialToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem deployToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem runWithTallaRoExecutorMenuItem;
        System.Windows.Forms.ToolStripMenuItem exportToExecutorBinaryToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem generateCppCodeToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        System.Windows.Forms.ToolStripSeparator separatorBetweenRunningAndVisualization;
        System.Windows.Forms.ToolStripMenuItem diagnosticModeToolStripMenuItem;
        /// <summary>
        /// The update-mode parent item holds the three update choices below it. The quality parent
        /// item holds the fast, balanced and high choices.
        /// </summary>
        System.Windows.Forms.ToolStripMenuItem previewsUpdateModeToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem updateAfterEachFilterToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem updateOnceAnIterationToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem disableVisualizationToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem previewsQualityToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem previewFastQualityToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem previewBalancedQualityToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem previewHighQualityToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        /// <summary>
        /// The run menu items have matching toolbar buttons declared further down, from
        /// iterateBackToolStripButton to stepOutToolStripButton.
        /// </summary>
        System.Windows.Forms.ToolStripMenuItem iterateBackToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem runToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem iterateToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem pauseToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        System.Windows.Forms.ToolStripMenuItem iterateMacroToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem stepOverToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem stepIntoToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem stepOutToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        System.Windows.Forms.ToolStripMenuItem executionSettingsToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem redoToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem renameCurrentMacroMenuItem;
        System.Windows.Forms.ToolStripMenuItem addFormulaMenuItem;
        System.Windows.Forms.ToolStripMenuItem addCommentMenuItem;
        System.Windows.Forms.ToolStripMenuItem addStepMenuItem;
        System.Windows.Forms.ToolStripMenuItem addVariantStepMenuItem;
        System.Windows.Forms.ToolStripMenuItem addTaskMenuItem;
        System.Windows.Forms.ToolStripMenuItem qfiMenuItem;
        System.Windows.Forms.ToolStripSeparator editToolStripSeparator;
        System.Windows.Forms.ToolStripSeparator editToolStripSeparator1;
        System.Windows.Forms.ToolStripSeparator editToolStripSeparator2;
        ExecutionStatusBar executionStatusBar;
        WelreVio.Controls.ToolStrip topToolStrip;
        WelreVio.Controls.ToolStrip previewsToolStrip;
        System.Windows.Forms.ToolStripButton iterateBackToolStripButton;
        System.Windows.Forms.ToolStripButton runToolStripButton;
        System.Windows.Forms.ToolStripButton iterateToolStripButton;
        System.Windows.Forms.ToolStripButton pauseToolStripButton;
        System.Windows.Forms.ToolStripButton stopToolStripButton;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        System.Windows.Forms.ToolStripButton iterateMacroToolStripButton;
        System.Windows.Forms.ToolStripButton stepOverToolStripButton;
        System.Windows.Forms.ToolStripButton stepIntoToolStripButton;
        System.Windows.Forms.ToolStripButton stepOutToolStripButton;
        System.Windows.Forms.ToolStripContainer toolStripContainer1;
        System.Windows.Forms.ToolStripButton newToolStripButton;
        /// <summary>
        /// The open and save toolbar buttons are split buttons, and their drop-down items repeat
        /// the matching File menu items, which carry the suffix 1.
        /// </summary>
        System.Windows.Forms.ToolStripSplitButton openToolStripButton;
        System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem1;
        System.Windows.Forms.ToolStripMenuItem openExampleToolStripMenuItem1;
        System.Windows.Forms.ToolStripMenuItem openDeepLearningExampleToolStripMenuItem1;
        System.Windows.Forms.ToolStripMenuItem openTutorialToolStripMenuItem1;
        System.Windows.Forms.ToolStripSplitButton saveToolStripButton;
        System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem1;
        System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem1;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        System.Windows.Forms.ToolStripButton statsToolStripButton;
        System.Windows.Forms.ToolStripMenuItem statsToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem newUserFilterToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem existingUserFilterToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem openStudioUserFiltersDirectory;
        System.Windows.Forms.ToolStripMenuItem openRuntimeUserFiltersDirectory;
        System.Windows.Forms.ToolStripSeparator addToolStripSeparator;
        System.Windows.Forms.ToolStripButton hmiDesginerToolStripButton;
        System.Windows.Forms.ToolStripButton undoToolStripButton;
        System.Windows.Forms.ToolStripButton redoToolStripButton;
        System.Windows.Forms.ToolStripSeparator undoToolStripSeparator;
        System.Windows.Forms.ToolStripMenuItem macroRunnerLibGenToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem macrofiltersPreviewGeneratorToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem hmiUsersEditorToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem programEditorToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem dockWindowsToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem filtersCatalogToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem consoleToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem resultsToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem newFilterPropertiesToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem projectExplorerToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem hmiControlsToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem hintsToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem searchToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem filmstripToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem macroNavigatorToolStripMenuItem;
        /// <summary>
        /// Single, 2x2, horizontal and vertical previews, plus the auto preview windows parent
        /// item, are enabled only while the preview layout is unlocked.
        /// </summary>
        System.Windows.Forms.ToolStripMenuItem singlePreviewToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem previews2x2ToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem9;
        System.Windows.Forms.ToolStripMenuItem horizontalPreviewsToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem verticalPreviewsToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem autoPreviewWindowsToolStripMenuItem;
        /// <summary>
        /// These items and the matching toolbar buttons are checked from the current preview mode:
        /// Auto, Macro, HMI, Custom1, Custom2 and Custom3.
        /// </summary>
        System.Windows.Forms.ToolStripMenuItem autoPreviewsBySelectionToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem autoPreviewsByMacrofilterToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem hmiPreviewModeToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem custom1PreviewModeToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem custom2PreviewModeToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem custom3PreviewModeToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator viewSeparator;
        System.Windows.Forms.ToolStripSeparator viewSeparator1;
        System.Windows.Forms.ToolStripSeparator viewSeparator2;
        System.Windows.Forms.ToolStripSeparator viewSeparator3;
        System.Windows.Forms.ToolStripSeparator viewSeparator4;
        System.Windows.Forms.ToolStripSeparator viewSeparator5;
        System.Windows.Forms.ToolStripButton viewHelpToolStripButton;
        System.Windows.Forms.ToolStripMenuItem viewHelpToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem openTutorialToolStripMenuItem2;
        System.Windows.Forms.ToolStripMenuItem showDataDirectoryToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem openPrintableTutorialToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem viewTutorialToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem11;
        System.Windows.Forms.ToolStripMenuItem messageToSupportToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem downloadRemoteSupportClientToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem10;
        System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        System.Windows.Forms.ToolStripButton messageToSupportToolStripButton;
        System.Windows.Forms.ToolStripMenuItem manageGenICamDevicesToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem manageGigEVisionDevicesToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem runDeepLearningEditorToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem checkProjectToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem12;
        System.Windows.Forms.ToolStripMenuItem licencesManagerToolStripMenuItem;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem13;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem14;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem15;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem17;
        System.Windows.Forms.ToolStripSeparator toolStripMenuItem18;
        System.Windows.Forms.ToolStripButton diagnosticModeToolStripButton;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        /// <summary>
        /// The combo box uses the custom WelreVio ToolStripComboBox type. The
        /// startupMacroComboBoxUpdating flag is declared with the execution state further down.
        /// </summary>
        WelreVio.Controls.ToolStripComboBox startupMacroToolStripComboBox;
        /// <summary>
        /// The run mode drop-down offers two items, run one and run all. It sits next to the
        /// runOneWorkerMode flag in the execution state.
        /// </summary>
        System.Windows.Forms.ToolStripDropDownButton runModeDropDownButton;
        System.Windows.Forms.ToolStripMenuItem runOneModeMenuItem;
        System.Windows.Forms.ToolStripMenuItem runAllModeMenuItem;
        System.Windows.Forms.ToolStripSeparator runModeSeparator;
        System.Windows.Forms.ToolTip toolBarToolTip;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        /// <summary>
        /// The layout buttons are enabled from the same unlocked value as their View menu items.
        /// The mode buttons are checked with the same value as their menu items.
        /// </summary>
        System.Windows.Forms.ToolStripButton singlePreviewToolStripButton;
        System.Windows.Forms.ToolStripButton previews2x2ToolStripButton;
        System.Windows.Forms.ToolStripButton horizontalPreviewsToolStripButton;
        System.Windows.Forms.ToolStripButton verticalPreviewsToolStripButton;
        System.Windows.Forms.ToolStripButton autoPreviewsBySelectionToolStripButton;
        System.Windows.Forms.ToolStripButton autoPreviewsByMacrofilterToolStripButton;
        System.Windows.Forms.ToolStripButton hmiPreviewModeToolStripButton;
        System.Windows.Forms.ToolStripButton userDefinedPreviews1ToolStripButton;
        System.Windows.Forms.ToolStripButton userDefinedPreviews2ToolStripButton;
        System.Windows.Forms.ToolStripButton userDefinedPreviews3ToolStripButton;
        System.Windows.Forms.ToolStripMenuItem tsShowProjectExplorerSearch;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        System.Windows.Forms.ToolStripSeparator toolStripSeparatorBetweenUserLevelAndLanguage;
        System.Windows.Forms.ToolStripMenuItem removeHMIToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem hmiDesginerToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem displayHmiInStandaloneWindowToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem minimalDisplayModeToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem compactDisplayModeToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem fullDisplayModeToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem tsMinimalDisplayModeToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem tsCompactDisplayModeToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem tsFullDisplayModeToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        /// <summary>
        /// The results grid uses the TallaRo Controls Grid type.
        /// </summary>
        TallaRo.Controls.Grid resultsGrid;

        /// <summary>
        /// The executor and its thread notifications object make up the execution state. Neither
        /// field has an initializer, so both are null until assigned.
        /// </summary>
        WelreVio.Execution.ProgramExecutorThreadNotifications programNotifications;
        WelreVio.Execution.ProgramExecutor programExecutor;
        bool runOneWorkerMode;
        bool isFirstIterationCompleted;
        /// <summary>
        /// A DateTime field that holds DateTime.MinValue until it is assigned.
        /// </summary>
        DateTime programStartTime;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so its handler can update controls
        /// directly.
        /// </summary>
        System.Windows.Forms.Timer executionInfoTimer;
        /// <summary>
        /// One display string for each application status, from no program through rerunning. None
        /// is initialized here.
        /// </summary>
        string statusNoProgram;
        string statusLoading;
        string statusNotStarted;
        string statusOpening;
        string statusPaused;
        string statusPausing;
        string statusRunning;
        string statusIterating;
        string statusSteppingInto;
        string statusSteppingOver;
        string statusSteppingOut;
        string statusStopping;
        string statusRerunning;
        ApplicationStatus previousStatus;
        bool supressGlobalParameterChanges;
        /// <summary>
        /// May be null. dataPreviewsPanel_CurrentPreviewSetChanged checks it before calling
        /// UpdateActiveState or reading IsActive.
        /// </summary>
        HMIPreviewDocument hmiDocument;
        HMIPanel hmiPanel;
        /// <summary>
        /// FileSystemWatcher raises its events on a thread-pool thread unless SynchronizingObject
        /// is set. Handlers that touch controls must therefore move back to the UI thread, for
        /// example through uiContext.
        /// </summary>
        FileSystemWatcher internalFiltersRepoWatcher;
        WelreVio.Source.MainWindow.ProjectFileManager projectFileManager;
        System.Windows.Forms.Timer reloadTimer;
        /// <summary>
        /// Post and Send on a SynchronizationContext run the delegate on the thread that owns the
        /// context, which lets code on other threads reach the form.
        /// </summary>
        SynchronizationContext uiContext;
        bool startupMacroComboBoxUpdating;
        bool executionMode;
        bool allowExecutionSensitiveSettingsChange;
        string currentProgramFileName;
        /// <summary>
        /// Marked volatile so that a write on one thread is seen by reads on another thread without
        /// stale cached values.
        /// </summary>
        volatile bool supressInputDataChanged;
        WelreVio.Program.ProgramModel programModel;
        WelreVio.CodeGeneration.CodeGenSettings codeGeneratorSettings;
        TallaRo.MRI.Generator.LibraryGenerationSettings libraryGenerationSettings;
        WelreVio.Program.RuntimeExecutableSettings runtimeExecutableSettings;
        bool pendingIterationStateCheck;
        bool pendingProgramModuleLockChanged;
        /// <summary>
        /// Readonly, so the theme is fixed once the form is constructed.
        /// </summary>
        readonly ColorTheme initialTheme;
        SplashScreenForm splashWindow;

        #endregion

        #region conversion methods

        /// <summary>
        /// Called once during setup, after dataPreviewsPanel and previewsToolStrip exist, otherwise
        /// the calls on them throw NullReferenceException. A second call would add each handler
        /// again, so every event would run its handler twice.
        /// </summary>
        void PrepareDataViews()
        {
            // Passes the previews tool strip to PreviewToolStripManager before the panel events
            // are wired.
            PreviewToolStripManager.RegisterToolStrip(previewsToolStrip);
            // Once this runs, every change of preview set, every request to show a port and every
            // undocked document reaches the form's handlers.
            dataPreviewsPanel.CurrentPreviewSetChanged += new EventHandler(dataPreviewsPanel_CurrentPreviewSetChanged);
            dataPreviewsPanel.ShowSourcePortRequested += new EventHandler<PortShowRequestedEventArgs>(dataPreviewsPanel_ShowSourcePortRequested);
            dataPreviewsPanel.DocumentUndocked += new EventHandler<BasePreviewDocumentEventArgs>(dataPreviewsPanel_DocumentUndocked);
        }

        /// <summary>
        /// Rebuilds the whole state from the panel each time, rather than applying a change, so
        /// menus and buttons match the panel whatever caused the change. Layout commands follow the
        /// layout lock, and mode items follow the current preview set.
        /// </summary>
        void dataPreviewsPanel_CurrentPreviewSetChanged(object sender, EventArgs e)
        {
            // Reads the mode once so that all six checked pairs below are compared against the
            // same value.
            DataPreviewMode mode = dataPreviewsPanel.CurrentPreviewSet;
            // When the panel layout is locked, every command below that would change the layout is
            // disabled. Unlocking enables them all again.
            bool unlocked = !dataPreviewsPanel.IsLayoutLocked;
            horizontalPreviewsToolStripMenuItem.Enabled = unlocked;
            horizontalPreviewsToolStripButton.Enabled = unlocked;
            verticalPreviewsToolStripMenuItem.Enabled = unlocked;
            verticalPreviewsToolStripButton.Enabled = unlocked;
            singlePreviewToolStripButton.Enabled = unlocked;
            singlePreviewToolStripMenuItem.Enabled = unlocked;
            previews2x2ToolStripButton.Enabled = unlocked;
            previews2x2ToolStripMenuItem.Enabled = unlocked;
            autoPreviewWindowsToolStripMenuItem.Enabled = unlocked;
            // Undocking a macrofilter from the navigator is gated by the same lock as the preview
            // layout commands.
            macrofiltersNavigator.UndockMacrofilterEnabled = unlocked;
            // The document context menu follows the lock too, so a locked layout cannot be changed
            // by closing, undocking, splitting or opening new tabs.
            toolStripMenuItemDocumentCloseAllButThis.Enabled = unlocked;
            toolStripMenuItemDocumentCloseAll.Enabled = unlocked;
            toolStripMenuItemDocumentClose.Enabled = unlocked;
            undockToolStripMenuItem.Enabled = unlocked;
            toolStripMenuItemDocumentSplitHorizontally.Enabled = unlocked;
            toolStripMenuItemDocumentSplitVertically.Enabled = unlocked;
            toolStripMenuItemDocumentNewTab.Enabled = unlocked;
            // The HMI designer's enabled state is refreshed with the other lock-dependent
            // controls.
            UpdateHMIDesignerEnableState();

            // In the chained assignment the comparison goes to the button first, and that value
            // then goes to the menu item, so each pair always matches. With mode Macro, only the
            // two macrofilter items are true. If mode is none of the six values, all six pairs are
            // cleared.
            autoPreviewsBySelectionToolStripMenuItem.Checked = autoPreviewsBySelectionToolStripButton.Checked
                    = (mode == DataPreviewMode.Auto);
            autoPreviewsByMacrofilterToolStripMenuItem.Checked = autoPreviewsByMacrofilterToolStripButton.Checked
                    = (mode == DataPreviewMode.Macro);
            hmiPreviewModeToolStripMenuItem.Checked = hmiPreviewModeToolStripButton.Checked
                    = (mode == DataPreviewMode.HMI);

            custom1PreviewModeToolStripMenuItem.Checked = userDefinedPreviews1ToolStripButton.Checked
                    = (mode == DataPreviewMode.Custom1);
            custom2PreviewModeToolStripMenuItem.Checked = userDefinedPreviews2ToolStripButton.Checked
                    = (mode == DataPreviewMode.Custom2);
            custom3PreviewModeToolStripMenuItem.Checked = userDefinedPreviews3ToolStripButton.Checked
                    = (mode == DataPreviewMode.Custom3);

            // Skipped when there is no HMI document.
            if (hmiDocument != null) {
                // Refreshes the document's active state before IsActive is read on the next line,
                // so the check uses the current state.
                hmiDocument.UpdateActiveState();
                // Opens the HMI controls window with OnScreenActivate only when the HMI document
                // is active and the mode is HMI. If either condition is false, the window is left
                // as it is.
                if (hmiDocument.IsActive && mode == DataPreviewMode.HMI)
                    hmiControlsWindow.Open(WindowOpenMethod.OnScreenActivate);
            }
        }

        /// <summary>
        /// Passes the preview port's OriginalPort and its ParentInstance to ShowPort, which shows
        /// the port where the previewed data comes from.
        /// </summary>
        private void dataPreviewsPanel_ShowSourcePortRequested(object sender, PortShowRequestedEventArgs e)
        {
            ShowPort(e.Port.OriginalPort, e.Port.ParentInstance);
        }

        /// <summary>
        /// After a preview document is undocked, FindForm returns the form that now contains it.
        /// The as-cast gives null unless that form is a DocumentFloatingWindow, so only floating
        /// windows get the key handler.
        /// </summary>
        private void dataPreviewsPanel_DocumentUndocked(object sender, BasePreviewDocumentEventArgs e)
        {
            DocumentFloatingWindow window = e.Document.FindForm() as DocumentFloatingWindow;
            if (window != null)
            {
                // Each undock subscribes once on that floating window, so its key presses reach
                // the same DockableWindow_KeyDown handler the form uses for dockable windows.
                window.KeyDown += new KeyEventHandler(DockableWindow_KeyDown);
            }
        }

        /// <summary>
        /// Connects the toolbox to the form. It must run after toolboxAndCatalog exists, and
        /// calling it twice would make ToolboxItemActivated run twice for each activation.
        /// </summary>
        void InitializeToolbox()
        {
            toolboxAndCatalog.ToolboxElementActivated += ToolboxItemActivated;
        }
        #endregion
    }
}

using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TallaRo;
using ZENLEVIO.Common;
using System.Threading;
using System.Drawing;
using System.Text.RegularExpressions;
using WelreVio.Controls.ProgramEditor;
using System.ComponentModel.Design;
using WelreVio.SearchEngine;
using WelreVio.SandDockDPIAware;
using WelreVio.Controls;
using TD.SandDock;
using WelreVio.Data;
using WelreVio.Properties;
using Timer = System.Windows.Forms.Timer;
using System.Security.Principal;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;

namespace WelreVio
{
    partial class MainWindow
    {
			/// <summary>
			/// Designer-style setup: controls are created first, layout is suspended while
			/// properties, docking and handlers are set, then resumed at the end. Several
			/// constructors take selectionService and highlightService, so those fields must exist
			/// before this runs.
			/// </summary>
			private void InitializeComponent()
			{
				this.components = new System.ComponentModel.Container();
                TD.SandDock.DockingRules dockingrules1 = new TD.SandDock.DockingRules();
                TD.SandDock.DockingRules dockingrules2 = new TD.SandDock.DockingRules();
                TD.SandDock.DockingRules dockingrules3 = new TD.SandDock.DockingRules();
                TD.SandDock.DockingRules dockingrules4 = new TD.SandDock.DockingRules();
                System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
                this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
                this.sandDockManager = new WelreVio.SandDockDPIAware.SandDockManager_DPIAware();
                this.toolStripContainer1 = new ToolStripContainer();
                this.executionStatusBar = new ExecutionStatusBar();
                this.rightDockContainer = new DockContainer_DPIAware();
                this.hintsWindow = new TD.SandDock.DockableWindow();
                this.hintBox = new HintBox();
                this.searchResultsWindow = new TD.SandDock.DockableWindow();
                this.searchResultsControl = new WelreVio.SearchEngine.SearchControl();
                this.filmstripWindow = new TD.SandDock.DockableWindow();
                this.filmstripControl = new WelreVio.Controls.FilmstripControl();
                this.consoleWindow = new ZENLEVIO.Controls.ConsoleDockableWindow();
                this.resultsWindow = new TD.SandDock.DockableWindow();
                this.middleDockContainer = new DockContainer_DPIAware();
                this.macrofiltersNavigatorWindow = new TD.SandDock.DockableWindow();
                this.macrofiltersNavigator = new MacrofiltersNavigator(this.selectionService, this.highlightService, this, this.dataSourceColorProvider);
                this.leftDockContainer = new DockContainer_DPIAware();
                this.toolboxAndCatalogWindow = new TD.SandDock.DockableWindow();
                this.toolboxAndCatalog = new WelreVio.ToolboxAndFilterCatalog();
                this.hmiControlsWindow = new TD.SandDock.DockableWindow();
                this.projectExplorerWindow = new TD.SandDock.DockableWindow();
                this.projectExplorer = new WelreVio.ProjectExplorer(this.selectionService);
                this.propertiesControlWindow = new TD.SandDock.DockableWindow();
                this.propertiesToolStrip = new System.Windows.Forms.ToolStrip();
                this.propertiesToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.eventsToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.propertiesAzToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.propertiesCategorizedToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.propertiesControl = new ZENLEVIO.Controls.PropertiesControl();
                this.previewsToolStrip = new WelreVio.Controls.ToolStrip();
                this.topMenuStrip = new WelreVio.Controls.MenuStrip();
                this.fileToolStripMenuItem = new WelreVio.Controls.ToolStripMenuItem();
                this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.openExampleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.openDeepLearningExampleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.openTutorialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
                this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.newUserFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.existingUserFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.openStudioUserFiltersDirectory = new System.Windows.Forms.ToolStripMenuItem();
                this.openRuntimeUserFiltersDirectory = new System.Windows.Forms.ToolStripMenuItem();
                this.addToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
                this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
                this.deployToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.exportToExecutorBinaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.generateCppCodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.macroRunnerLibGenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
                this.openRecentToolStripMenuItem = new WelreVio.Controls.ToolStripMenuItem();
                this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
                this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.editToolStripMenuItem = new WelreVio.Controls.ToolStripMenuItem();
                this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.renameCurrentMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.addFormulaMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.addCommentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.addStepMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.addVariantStepMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.addTaskMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.qfiMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.editToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
                this.editToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
                this.editToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
                this.removeHMIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.programToolStripMenuItem = new WelreVio.Controls.ToolStripMenuItem();
                this.iterateBackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.runToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.iterateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.pauseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
                this.iterateMacroToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.stepOverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.stepIntoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.stepOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
                this.toolStripSeparatorBetweenUserLevelAndLanguage = new System.Windows.Forms.ToolStripSeparator();
                this.runWithTallaRoExecutorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.diagnosticModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.previewsUpdateModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.updateAfterEachFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.updateOnceAnIterationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.disableVisualizationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.previewsQualityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.previewFastQualityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.previewBalancedQualityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.previewHighQualityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.separatorBetweenRunningAndVisualization = new System.Windows.Forms.ToolStripSeparator();
                this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
                this.statsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
                this.executionSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.viewToolStripMenuItem = new WelreVio.Controls.ToolStripMenuItem();
                this.programEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.filtersCatalogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.consoleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.resultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.newFilterPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.projectExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.hmiControlsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.hmiDesginerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.dockWindowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.hintsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.filmstripToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.macroNavigatorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.viewSeparator = new System.Windows.Forms.ToolStripSeparator();
                this.viewSeparator1 = new System.Windows.Forms.ToolStripSeparator();
                this.viewSeparator2 = new System.Windows.Forms.ToolStripSeparator();
                this.viewSeparator3 = new System.Windows.Forms.ToolStripSeparator();
                this.viewSeparator4 = new System.Windows.Forms.ToolStripSeparator();
                this.viewSeparator5 = new System.Windows.Forms.ToolStripSeparator();
                this.displayHmiInStandaloneWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.compactDisplayModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.minimalDisplayModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.fullDisplayModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.tsCompactDisplayModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMinimalDisplayModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.tsFullDisplayModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
                this.singlePreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.previews2x2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.horizontalPreviewsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.verticalPreviewsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.autoPreviewWindowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.autoPreviewsBySelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.autoPreviewsByMacrofilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.hmiPreviewModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.custom1PreviewModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.custom2PreviewModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.custom3PreviewModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolsToolStripMenuItem = new WelreVio.Controls.ToolStripMenuItem();
                this.manageGenICamDevicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.manageGigEVisionDevicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.runDeepLearningEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.checkProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItem13 = new System.Windows.Forms.ToolStripSeparator();
                this.macrofiltersPreviewGeneratorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripSeparator();
                this.hmiUsersEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripSeparator();
                this.toolStripMenuItem17 = new System.Windows.Forms.ToolStripSeparator();
                this.toolStripMenuItem18 = new System.Windows.Forms.ToolStripSeparator();
                this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.helpToolStripMenuItem = new WelreVio.Controls.ToolStripMenuItem();
                this.viewHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.openTutorialToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
                this.showDataDirectoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.openPrintableTutorialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.viewTutorialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripSeparator();
                this.messageToSupportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.downloadRemoteSupportClientToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
                this.licencesManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripSeparator();
                this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.userLeverIndicatorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.userLevelBasicMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.userLevelAdvancedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.userLevelExpertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.languageIndicatorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.editionWarningsLabel = new System.Windows.Forms.ToolStripLabel();
                this.topToolStrip = new WelreVio.Controls.ToolStrip();
                this.newToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.openToolStripButton = new System.Windows.Forms.ToolStripSplitButton();
                this.openToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
                this.openExampleToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
                this.openDeepLearningExampleToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
                this.openTutorialToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
                this.saveToolStripButton = new System.Windows.Forms.ToolStripSplitButton();
                this.saveToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
                this.saveAsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
                this.undoToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.redoToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.undoToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
                this.startupMacroToolStripComboBox = new WelreVio.Controls.ToolStripComboBox();
                this.runModeDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
                this.runOneModeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.runAllModeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.runModeSeparator = new System.Windows.Forms.ToolStripSeparator();
                this.iterateBackToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.runToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.iterateToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.pauseToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.stopToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
                this.iterateMacroToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.stepOverToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.stepIntoToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.stepOutToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
                this.hmiDesginerToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
                this.diagnosticModeToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.statsToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
                this.singlePreviewToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.previews2x2ToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.horizontalPreviewsToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.verticalPreviewsToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.autoPreviewsBySelectionToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.autoPreviewsByMacrofilterToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.hmiPreviewModeToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.userDefinedPreviews1ToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.userDefinedPreviews2ToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.userDefinedPreviews3ToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
                this.messageToSupportToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.viewHelpToolStripButton = new System.Windows.Forms.ToolStripButton();
                this.contextMenuProperties = new WelreVio.Controls.ContextMenuStrip(this.components);
                this.tsmShowBottomHelp = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuPropertiesHelpSeparator = new System.Windows.Forms.ToolStripSeparator();
                this.tsMenuPropertiesHelp = new System.Windows.Forms.ToolStripMenuItem();
                this.contextMenuCatalog = new WelreVio.Controls.ContextMenuStrip(this.components);
                this.tsMenuAutoClosing = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuShowFilterSearch = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuShowHMISearch = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuFilterGrouping = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuShowSectionSuggestions = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuCatalogHelpSeparator = new System.Windows.Forms.ToolStripSeparator();
                this.contextMenuExplorer = new WelreVio.Controls.ContextMenuStrip(this.components);
                this.tsMenuShowMacrofilterUsage = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuExplorerHelpSeparator = new System.Windows.Forms.ToolStripSeparator();
                this.tsMenuExplorerHelp = new System.Windows.Forms.ToolStripMenuItem();
                this.contextMenuHints = new WelreVio.Controls.ContextMenuStrip(this.components);
                this.contextMenuSearch = new WelreVio.Controls.ContextMenuStrip(this.components);
                this.contextMenuResults = new WelreVio.Controls.ContextMenuStrip(this.components);
                this.contextMenuMacrofilterNavigator = new WelreVio.Controls.ContextMenuStrip(this.components);
                this.contextHmiControls = new WelreVio.Controls.ContextMenuStrip(this.components);
                this.tsMenuHmiControlsHelp = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuResultsShowOnlyVisible = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuResultsShowOnlyChecked = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuResultsShowOnlyTextual = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuResultsShowOnlyLabeled = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuResultsUseLabels = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuResultsShowStatistics = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuResultsCurrentMacrofilterMode = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuResultsSelectionMode = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuToolboxSmallIcons = new System.Windows.Forms.ToolStripMenuItem();
                this.tsMenuToolboxHelpSeparator = new System.Windows.Forms.ToolStripSeparator();
                this.tsMenuToolboxHelp = new System.Windows.Forms.ToolStripMenuItem();
                this.contextMenuProgram = new System.Windows.Forms.ContextMenuStrip(this.components);
                this.contextMenuDocument = new WelreVio.Controls.ContextMenuStrip(this.components);
                this.toolStripMenuItemDocumentClose = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItemDocumentCloseAllButThis = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItemDocumentCloseAll = new System.Windows.Forms.ToolStripMenuItem();
                this.toolDocumentMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
                this.undockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolDocumentMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
                this.toolStripMenuItemRemovePreview = new System.Windows.Forms.ToolStripMenuItem();
                this.toolDocumentMenuSeparator3 = new System.Windows.Forms.ToolStripSeparator();
                this.toolStripMenuItemShowPreviewSource = new System.Windows.Forms.ToolStripMenuItem();
                this.toolDocumentMenuSeparator4 = new System.Windows.Forms.ToolStripSeparator();
                this.toolStripMenuItemDocumentEditComment = new System.Windows.Forms.ToolStripMenuItem();
                this.toolDocumentMenuSeparator5 = new System.Windows.Forms.ToolStripSeparator();
                this.toolStripMenuItemDocumentSplitHorizontally = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItemDocumentSplitVertically = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripMenuItemDocumentNewTab = new System.Windows.Forms.ToolStripMenuItem();
                this.toolBarToolTip = new System.Windows.Forms.ToolTip(this.components);
                this.dataPreviewsPanel = new DataPreviewsPanel(this.components);
                this.tsShowProjectExplorerSearch = new System.Windows.Forms.ToolStripMenuItem();
                this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.resultsGrid = new TallaRo.Controls.Grid();
                toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
                this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
                this.toolStripContainer1.ContentPanel.SuspendLayout();
                this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
                this.toolStripContainer1.SuspendLayout();
                this.rightDockContainer.SuspendLayout();
                this.hintsWindow.SuspendLayout();
                this.resultsWindow.SuspendLayout();
                this.middleDockContainer.SuspendLayout();
                this.macrofiltersNavigatorWindow.SuspendLayout();
                this.leftDockContainer.SuspendLayout();
                this.toolboxAndCatalogWindow.SuspendLayout();
                this.projectExplorerWindow.SuspendLayout();
                this.propertiesToolStrip.SuspendLayout();
                this.macrofiltersNavigator.SuspendLayout();
                this.propertiesControlWindow.SuspendLayout();
                this.topMenuStrip.SuspendLayout();
                this.topToolStrip.SuspendLayout();
                this.contextMenuProperties.SuspendLayout();
                this.contextMenuCatalog.SuspendLayout();
                this.contextMenuExplorer.SuspendLayout();
                this.contextMenuDocument.SuspendLayout();
                this.contextMenuHints.SuspendLayout();
                this.contextMenuSearch.SuspendLayout();
                this.contextMenuResults.SuspendLayout();
                this.SuspendLayout();
                // 
                // sandDockManager
                // 
                this.sandDockManager.DockSystemContainer = this.toolStripContainer1.ContentPanel;
                this.sandDockManager.MaximumDockContainerSize = 3840;
                this.sandDockManager.OwnerForm = this;
                this.sandDockManager.EnableEmptyEnvironment = true;
                this.sandDockManager.ShowControlContextMenu += new TD.SandDock.ShowControlContextMenuEventHandler(sandDockManager_ContextMenuShow);
                // 
                // toolStripContainer1
                // 
                // 
                // toolStripContainer1.BottomToolStripPanel
                // 
                this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.executionStatusBar);
                // 
                // toolStripContainer1.ContentPanel
                // 
                this.toolStripContainer1.ContentPanel.AutoScroll = true;
                this.toolStripContainer1.ContentPanel.BackColor = System.Drawing.SystemColors.AppWorkspace;
                this.toolStripContainer1.ContentPanel.Controls.Add(this.rightDockContainer);
                this.toolStripContainer1.ContentPanel.Controls.Add(this.middleDockContainer);
                this.toolStripContainer1.ContentPanel.Controls.Add(this.leftDockContainer);
                this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(932, 495);
                this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
                this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
                this.toolStripContainer1.Name = "toolStripContainer1";
                this.toolStripContainer1.Size = new System.Drawing.Size(932, 573);
                this.toolStripContainer1.TabIndex = 24;
                this.toolStripContainer1.Text = "toolStripContainer1";
                // 
                // toolStripContainer1.TopToolStripPanel
                // 
                this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.previewsToolStrip);
                this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.topMenuStrip);
                this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.topToolStrip);
                // 
                // executionStatusBar
                // 
                this.executionStatusBar.Dock = System.Windows.Forms.DockStyle.None;
                this.executionStatusBar.Font = new System.Drawing.Font("Lucida Sans Unicode", 8F, System.Drawing.FontStyle.Bold);
                this.executionStatusBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
                this.executionStatusBar.Location = new System.Drawing.Point(0, 0);
                this.executionStatusBar.Name = "executionStatusBar";
                this.executionStatusBar.Padding = new System.Windows.Forms.Padding(3);
                this.executionStatusBar.ShowProgress = false;
                this.executionStatusBar.Size = new System.Drawing.Size(932, 25);
                this.executionStatusBar.Stretch = true;
                this.executionStatusBar.TabIndex = 0;
                this.executionStatusBar.NavigationRequested += new System.EventHandler<CallStackNavigationRequestEventArgs>(this.executionStatusBar_NavigationRequested);
                // 
                // rightDockContainer
                // 
                this.rightDockContainer.Controls.Add(this.hintsWindow);
                this.rightDockContainer.Controls.Add(this.consoleWindow);
                this.rightDockContainer.Controls.Add(this.searchResultsWindow);
                this.rightDockContainer.Dock = System.Windows.Forms.DockStyle.Bottom;
                this.rightDockContainer.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(250F, 400F), System.Windows.Forms.Orientation.Vertical, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(250F, 400F), new TD.SandDock.DockControl[] {
                            this.hintsWindow, this.consoleWindow, this.resultsWindow, this.searchResultsWindow}, this.resultsWindow)});
                this.rightDockContainer.Location = new System.Drawing.Point(770, 321);
                this.rightDockContainer.Manager = this.sandDockManager;
                this.rightDockContainer.Name = "rightDockContainer";
                this.rightDockContainer.Size = new System.Drawing.Size(162, 200);
                this.rightDockContainer.TabIndex = 20;
                // 
                // hintsWindow
                // 
                dockingrules4.AllowDockBottom = true;
                dockingrules4.AllowDockLeft = true;
                dockingrules4.AllowDockRight = true;
                dockingrules4.AllowDockTop = true;
                dockingrules4.AllowFloat = false;
                dockingrules4.AllowTab = true;
                this.hintsWindow.Controls.Add(this.hintBox);
                this.hintsWindow.BackColor = System.Drawing.SystemColors.Window;
                this.hintsWindow.Guid = new System.Guid("08a23605-2cd1-498b-ffff-6e1e0a14ae36");
                this.hintsWindow.Location = new System.Drawing.Point(0, 22);
                this.hintsWindow.Name = "hintsWindow";
                this.hintsWindow.Size = new System.Drawing.Size(162, 103);
                this.hintsWindow.TabImage = global::WelreVio.Properties.Resources.help_main_22px;
                this.hintsWindow.TabIndex = 0;
                this.hintsWindow.Text = "Help";
                this.hintsWindow.DockSituationChanged += new System.EventHandler(this.DockableWindowDockSituationChanged);
                this.hintsWindow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DockableWindow_KeyDown);
                this.hintsWindow.AllowCollapse = false;
                this.hintsWindow.DockingRules = dockingrules4;
                // 
                // hintBox
                // 
                this.hintBox.Dock = System.Windows.Forms.DockStyle.Fill;
                this.hintBox.Font = new System.Drawing.Font("Tahoma", 8F);
                this.hintBox.Location = new System.Drawing.Point(0, 0);
                this.hintBox.Margin = new System.Windows.Forms.Padding(4);
                this.hintBox.Name = "hintBox";
                this.hintBox.Size = new System.Drawing.Size(300, 204);
                this.hintBox.TabIndex = 1;
                this.hintBox.ReadOnly = true;
                this.hintBox.BackColor = System.Drawing.SystemColors.Window;
                this.hintBox.OnHyperlinkClicked += new LinkClickedHandler(this.HyperlinkClicked);
                // 
                // searchResultsWindow
                // 
                this.searchResultsControl.Dock = System.Windows.Forms.DockStyle.Fill;
                this.searchResultsControl.SelectionChanged += new System.Action(this.SearchResultsOnSelectionChanged);
                this.searchResultsControl.NewSearchResults += new System.Action<bool>(this.SearchResultsNewSearchResults);
                this.searchResultsWindow.Text = ZENLEVIO.Common.Translator.Tr("Search results");
                this.searchResultsWindow.Controls.Add(this.searchResultsControl);
                this.searchResultsWindow.BackColor = System.Drawing.SystemColors.Window;
                this.searchResultsWindow.Guid = new System.Guid("67656782-0dcd-4348-a854-3f9f43b6bc09");
                this.searchResultsWindow.Location = new System.Drawing.Point(0, 22);
                this.searchResultsWindow.Name = "searchResultsWindow";
                this.searchResultsWindow.Size = new System.Drawing.Size(300, 250);
                this.searchResultsWindow.TabImage = global::WelreVio.Resources.MacrofiltersNavigator.find_instance;
                this.searchResultsWindow.Text = "Search results";
                this.searchResultsWindow.DockingRules.AllowFloat = true;
                this.searchResultsWindow.DockSituationChanged += new System.EventHandler(this.DockableWindowDockSituationChanged);
                this.searchResultsWindow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DockableWindow_KeyDown);
                this.searchResultsWindow.AllowCollapse = false;
                this.searchResultsWindow.DockingRules = dockingrules4;
                // 
                // filmstripWindow
                // 
                this.filmstripWindow.Controls.Add(this.filmstripControl);
                this.filmstripWindow.BackColor = System.Drawing.SystemColors.Window;
                this.filmstripWindow.Guid = new System.Guid("1555A005-A833-49F0-9544-236C4C99AEDA");
                this.filmstripWindow.Location = new System.Drawing.Point(0, 22);
                this.filmstripWindow.Name = "filmstripWindow";
                this.filmstripWindow.Size = new System.Drawing.Size(300, 250);
                this.filmstripWindow.TabImage = global::WelreVio.Resources.MacrofiltersNavigator.find_instance;
                this.filmstripWindow.Text = "Images";
                this.filmstripWindow.DockSituationChanged += new System.EventHandler(this.DockableWindowDockSituationChanged);
                this.filmstripWindow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DockableWindow_KeyDown);
                this.filmstripWindow.AllowCollapse = false;
                this.filmstripWindow.DockingRules = dockingrules4;
                // 
                // filmstripControl
                // 
                this.filmstripControl.Dock = System.Windows.Forms.DockStyle.Fill;
                // 
                // consoleWindow
                // 
                this.consoleWindow.BorderStyle = TD.SandDock.Rendering.BorderStyle.Flat;
                this.consoleWindow.DateColumnWidth = 100;
                this.consoleWindow.Guid = new System.Guid("7d21a5ae-95af-478f-94d1-57b9836b3e95");
                this.consoleWindow.LastConsoleDir = null;
                this.consoleWindow.LevelColumnWidth = 70;
                this.consoleWindow.Location = new System.Drawing.Point(0, 22);
                this.consoleWindow.LogLevel = TallaRo.LogLevel.Info;
                this.consoleWindow.Name = "consoleWindow";
                this.consoleWindow.ShowDate = true;
                this.consoleWindow.ShowLevel = true;
                this.consoleWindow.ShowTime = true;
                this.consoleWindow.Size = new System.Drawing.Size(294, 103);
                this.consoleWindow.TabImage = global::WelreVio.Properties.Resources.console;
                this.consoleWindow.TabIndex = 0;
                this.consoleWindow.Text = "Console";
                this.consoleWindow.TimeColumnWidth = 85;
                this.consoleWindow.WrapMessage = true;
                this.consoleWindow.AllowCollapse = false;
                this.consoleWindow.LastConsoleDirChanged += new System.EventHandler(this.consoleWindow_LastConsoleDirChanged);
                this.consoleWindow.LogItemSelected += new ZENLEVIO.Controls.LogItemDoubleClick(this.consoleWindow_LogItemSelected);
                this.consoleWindow.LogLevelChanged += new System.EventHandler<ZENLEVIO.Common.LogLevelEventArgs>(this.consoleWindow_LogLevelChanged);
                this.consoleWindow.DockSituationChanged += new System.EventHandler(this.DockableWindowDockSituationChanged);
                this.consoleWindow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DockableWindow_KeyDown);
                this.consoleWindow.DockingRules = dockingrules4;
                // 
                // resultsWindow
                // 
                this.resultsWindow.Controls.Add(this.resultsGrid);
                this.resultsWindow.BackColor = System.Drawing.SystemColors.Window;
                this.resultsWindow.Location = new System.Drawing.Point(0, 22);
                this.resultsWindow.Guid = new System.Guid("b0182ddd-0bfb-4853-a4f7-d64bdbe4d693");
                this.resultsWindow.Name = "resultsWindow";
                this.resultsWindow.Size = new System.Drawing.Size(162, 103);
                this.resultsWindow.TabImage = global::WelreVio.Properties.Resources.results_16;
                this.resultsWindow.TabIndex = 0;
                this.resultsWindow.Text = "Results";
                this.resultsWindow.DockSituationChanged += new System.EventHandler(this.DockableWindowDockSituationChanged);
                this.resultsWindow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DockableWindow_KeyDown);
                this.resultsWindow.AllowCollapse = false;
                this.resultsWindow.DockingRules = dockingrules4;
                // 
                // middleDockContainer
                // 
                this.middleDockContainer.Controls.Add(this.macrofiltersNavigatorWindow);
                this.middleDockContainer.Dock = System.Windows.Forms.DockStyle.Left;
                this.middleDockContainer.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(250F, 400F), System.Windows.Forms.Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(250F, 400F), new TD.SandDock.DockControl[] {
                            this.macrofiltersNavigatorWindow}, this.macrofiltersNavigatorWindow)});
                this.middleDockContainer.Location = new System.Drawing.Point(300, 0);
                this.middleDockContainer.Manager = this.sandDockManager;
                this.middleDockContainer.Name = "middleDockContainer";
                this.middleDockContainer.Size = new System.Drawing.Size(550, 495);
                this.middleDockContainer.TabIndex = 21;
                // 
                // macrofiltersNavigatorWindow
                // 
                dockingrules1.AllowDockBottom = false;
                dockingrules1.AllowDockLeft = true;
                dockingrules1.AllowDockRight = true;
                dockingrules1.AllowDockTop = false;
                dockingrules1.AllowFloat = false;
                dockingrules1.AllowTab = false;
                this.macrofiltersNavigatorWindow.Controls.Add(this.macrofiltersNavigator);
                this.macrofiltersNavigatorWindow.DockingRules = dockingrules1;
                this.macrofiltersNavigatorWindow.Guid = new System.Guid("962a07bc-7f66-445b-a1d2-1d303b1af75a");
                this.macrofiltersNavigatorWindow.Location = new System.Drawing.Point(0, 18);
                this.macrofiltersNavigatorWindow.Name = "macrofiltersNavigatorWindow";
                this.macrofiltersNavigatorWindow.Size = new System.Drawing.Size(334, 453);
                this.macrofiltersNavigatorWindow.TabImage = global::WelreVio.Properties.Resources.program_structure;
                this.macrofiltersNavigatorWindow.TabIndex = 2;
                this.macrofiltersNavigatorWindow.Text = "Program Editor";
                this.macrofiltersNavigatorWindow.DockSituationChanged += new System.EventHandler(this.DockableWindowDockSituationChanged);
                // 
                // macrofiltersNavigator
                // 
                this.macrofiltersNavigator.AllowDrop = true;
                this.macrofiltersNavigator.AutoScroll = true;
                this.macrofiltersNavigator.BackColor = System.Drawing.Color.Transparent;
                this.macrofiltersNavigator.Dock = System.Windows.Forms.DockStyle.Fill;
                this.macrofiltersNavigator.Location = new System.Drawing.Point(0, 0);
                this.macrofiltersNavigator.Name = "macrofiltersNavigator";
                this.macrofiltersNavigator.Padding = new System.Windows.Forms.Padding(2);
                this.macrofiltersNavigator.Size = new System.Drawing.Size(334, 453);
                this.macrofiltersNavigator.TabIndex = 1;
                this.macrofiltersNavigator.BlockPortModified += new System.EventHandler(this.OnBlockPortModified);
                this.macrofiltersNavigator.ProgramStopRequested += new WelreVio.Controls.ProgramEditor.ProgramStopRequestEventHandler(this.macrofiltersNavigator_ProgramStopRequested);
                this.macrofiltersNavigator.PortShowInNewViewReuqested += new System.EventHandler<PortViewEventArgs>(this.macrofiltersNavigator_ShowPortInNewViewReuqested);
                this.macrofiltersNavigator.PortShowInCurrentViewReuqested += new WelreVio.Controls.ProgramEditor.PortEventHandler(this.macrofiltersNavigator_ShowPortInCurrentViewReuqested);
                this.macrofiltersNavigator.MacroSelectionChanged += new System.Action(this.macrofiltersNavigator_MacroSelectionChanged);
                this.macrofiltersNavigator.UndockEditorPanelRequest += new WelreVio.Controls.ProgramEditor.UndockEditorPanelRequestEventHandler(this.macrofiltersNavigator_UndockEditorPanelRequest);
                this.macrofiltersNavigator.CloseUndockedEditorPanelRequest += new WelreVio.Controls.ProgramEditor.UndockEditorPanelRequestEventHandler(this.macrofiltersNavigator_CloseUndockedEditorPanelRequest);
                this.macrofiltersNavigator.UndockMacrosDropDownListRequest += new WelreVio.Controls.ProgramEditor.UndockMacrosDropDownListRequestEventHandler(this.macrofiltersNavigator_UndockMacrosDropDownListRequest);
                this.macrofiltersNavigator.MacrofilterVariantChanged += new Action<ProgramCanvas>(this.UpdateInspectedMacrofilter);
                this.macrofiltersNavigator.UndockedEditorClosed += this.macrofiltersNavigator_UndockedEditorClosed;
                this.macrofiltersNavigator.EditorPanels.First().ViewChanged += EditorPanel_ViewChanged;
                this.macrofiltersNavigator.CanEditFilterRequested += MacrofiltersNavigator_CanEditFilterRequested;
                this.macrofiltersNavigator.FilterEditRequested += MacrofiltersNavigator_FilterEditRequested;
                this.macrofiltersNavigator.CanEditFilterInputRequested += MacrofiltersNavigator_CanEditFilterInputRequested;
                this.macrofiltersNavigator.FilterInputEditRequested += MacrofiltersNavigator_FilterInputEditRequested;
                // 
                // leftDockContainer
                // 
                this.leftDockContainer.Controls.Add(this.toolboxAndCatalogWindow);
                this.leftDockContainer.Controls.Add(this.hmiControlsWindow);
                this.leftDockContainer.Controls.Add(this.projectExplorerWindow);
                this.leftDockContainer.Controls.Add(this.propertiesControlWindow);
                this.leftDockContainer.Dock = System.Windows.Forms.DockStyle.Left;
                this.leftDockContainer.LayoutSystem = new TD.SandDock.SplitLayoutSystem(new System.Drawing.SizeF(300F, 400F), System.Windows.Forms.Orientation.Horizontal, new TD.SandDock.LayoutSystemBase[] {
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(300F, 400F), new TD.SandDock.DockControl[] {
                            this.toolboxAndCatalogWindow, this.hmiControlsWindow, this.projectExplorerWindow}, this.projectExplorerWindow),
            new TD.SandDock.ControlLayoutSystem(new System.Drawing.SizeF(300F, 400F), new TD.SandDock.DockControl[] {
                            this.propertiesControlWindow}, this.propertiesControlWindow)});
                this.leftDockContainer.Location = new System.Drawing.Point(0, 0);
                this.leftDockContainer.Manager = this.sandDockManager;
                this.leftDockContainer.Name = "leftDockContainer";
                this.leftDockContainer.Size = new System.Drawing.Size(309, 495);
                this.leftDockContainer.TabIndex = 22;
                // 
                // toolboxAndCatalogWindow
                // 
                dockingrules2.AllowDockBottom = false;
                dockingrules2.AllowDockLeft = true;
                dockingrules2.AllowDockRight = true;
                dockingrules2.AllowDockTop = false;
                dockingrules2.AllowFloat = false;
                dockingrules2.AllowTab = false;
                this.toolboxAndCatalogWindow.Controls.Add(this.toolboxAndCatalog);
                this.toolboxAndCatalogWindow.DockingRules = dockingrules2;
                this.toolboxAndCatalogWindow.Guid = new System.Guid("f7691856-139a-4ee6-bb92-a22ec33bc500");
                this.toolboxAndCatalogWindow.Location = new System.Drawing.Point(0, 0);
                this.toolboxAndCatalogWindow.Name = "filtersCatalogWindow";
                this.toolboxAndCatalogWindow.Size = new System.Drawing.Size(300, 204);
                this.toolboxAndCatalogWindow.TabImage = global::WelreVio.Properties.Resources.toolbox_icon;
                this.toolboxAndCatalogWindow.TabIndex = 0;
                this.toolboxAndCatalogWindow.Text = "Filter Catalog";
                this.toolboxAndCatalogWindow.DockSituationChanged += new System.EventHandler(this.DockableWindowDockSituationChanged);
                this.toolboxAndCatalogWindow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DockableWindow_KeyDown);
                this.toolboxAndCatalogWindow.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.filtersCatalogWindow_HelpRequested);
                // 
                // toolboxAndCatalog
                // 
                this.toolboxAndCatalog.Dock = System.Windows.Forms.DockStyle.Fill;
                this.toolboxAndCatalog.GroupFilters = false;
                this.toolboxAndCatalog.Location = new System.Drawing.Point(0, 0);
                this.toolboxAndCatalog.Name = "toolboxAndCatalog";
                this.toolboxAndCatalog.SearchBoxVisible = false;
                this.toolboxAndCatalog.Size = new System.Drawing.Size(300, 204);
                this.toolboxAndCatalog.TabIndex = 0;
                this.toolboxAndCatalog.DragStart += new System.EventHandler<System.Windows.Forms.IDataObject>(this.toolboxAndCatalogWindow_DragStart);
                this.toolboxAndCatalog.DragEnd += ToolboxAndCatalog_DragEnd;
                // 
                // hmiControlsWindow
                // 
                this.hmiControlsWindow.BackColor = System.Drawing.SystemColors.Window;
                this.hmiControlsWindow.DockingRules = this.toolboxAndCatalogWindow.DockingRules;
                this.hmiControlsWindow.Guid = new System.Guid("08a23605-2cd1-498b-88bb-6e1e0a14af34");
                this.hmiControlsWindow.Location = new System.Drawing.Point(0, 0);
                this.hmiControlsWindow.Name = "hmiControlsWindow";
                this.hmiControlsWindow.Size = new System.Drawing.Size(300, 206);
                this.hmiControlsWindow.TabIndex = 0;
                this.hmiControlsWindow.Text = "HMI Controls";
                this.hmiControlsWindow.Visible = false;
                this.hmiControlsWindow.DockSituationChanged += new System.EventHandler(this.DockableWindowDockSituationChanged);
                this.hmiControlsWindow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DockableWindow_KeyDown);
                // 
                // projectExplorerWindow
                // 
                this.projectExplorerWindow.BackColor = System.Drawing.SystemColors.Window;
                this.projectExplorerWindow.Controls.Add(this.projectExplorer);
                this.projectExplorerWindow.DockingRules = this.toolboxAndCatalogWindow.DockingRules;
                this.projectExplorerWindow.Guid = new System.Guid("08a23605-2cd1-498b-88bb-6e1e0a14af36");
                this.projectExplorerWindow.Location = new System.Drawing.Point(0, 18);
                this.projectExplorerWindow.Name = "projectExplorerWindow";
                this.projectExplorerWindow.Size = new System.Drawing.Size(296, 204);
                this.projectExplorerWindow.TabImage = global::WelreVio.Properties.Resources.project_explorer;
                this.projectExplorerWindow.TabIndex = 0;
                this.projectExplorerWindow.Text = "Project Explorer";
                this.projectExplorerWindow.Visible = false;
                this.projectExplorerWindow.DockSituationChanged += new System.EventHandler(this.DockableWindowDockSituationChanged);
                this.projectExplorerWindow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DockableWindow_KeyDown);
                this.projectExplorerWindow.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.projectExplorerWindow_HelpRequested);
                // 
                // projectExplorer
                // 
                this.projectExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
                this.projectExplorer.Location = new System.Drawing.Point(0, 0);
                this.projectExplorer.Name = "projectExplorer";
                this.projectExplorer.Size = new System.Drawing.Size(296, 204);
                this.projectExplorer.TabIndex = 0;
                this.projectExplorer.DragEnd += ToolboxAndCatalog_DragEnd;
                // 
                // propertiesControlWindow
                // 
                dockingrules3.AllowDockBottom = true;
                dockingrules3.AllowDockLeft = true;
                dockingrules3.AllowDockRight = true;
                dockingrules3.AllowDockTop = true;
                dockingrules3.AllowFloat = false;
                dockingrules3.AllowTab = true;
                this.propertiesControlWindow.DockingRules = dockingrules3;
                this.propertiesControlWindow.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.propertiesControl,
            this.propertiesToolStrip});
                this.propertiesControlWindow.Guid = new System.Guid("ec832507-04b5-4cb7-83a6-b5dc6c5191d9");
                this.propertiesControlWindow.Location = new System.Drawing.Point(0, 268);
                this.propertiesControlWindow.Name = "propertiesControlWindow";
                this.propertiesControlWindow.Size = new System.Drawing.Size(296, 203);
                this.propertiesControlWindow.TabImage = global::WelreVio.Properties.Resources.filter_parameters;
                this.propertiesControlWindow.TabIndex = 1;
                this.propertiesControlWindow.Text = "Properties";
                this.propertiesControlWindow.DockSituationChanged += new System.EventHandler(this.DockableWindowDockSituationChanged);
                this.propertiesControlWindow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DockableWindow_KeyDown);
                this.propertiesControlWindow.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.propertiesControlWindow_HelpRequested);
                // 
                // propertiesControl
                // 
                this.propertiesControl.AllowDrop = true;
                this.propertiesControl.HelpButtonVisible = true;
                this.propertiesControl.BackColor = System.Drawing.SystemColors.Window;
                this.propertiesControl.ContextMenuDisabled = false;
                this.propertiesControl.Dock = DockStyle.Fill;
                this.propertiesControl.DetailedTypeInfoInHelp = false;
                this.propertiesControl.Font = new System.Drawing.Font("Tahoma", 8F);
                this.propertiesControl.HidingDisabled = false;
                this.propertiesControl.ImageProvider = null;
                this.propertiesControl.Location = new System.Drawing.Point(0, 0);
                this.propertiesControl.Margin = new System.Windows.Forms.Padding(4);
                this.propertiesControl.Name = "propertiesControl";
                this.propertiesControl.Size = new System.Drawing.Size(296, 203);
                this.propertiesControl.TabIndex = 1;
                this.propertiesControl.PropertyChanged += new ZENLEVIO.Controls.PropertyChangedHandler(this.OnPropertyChanged);
                this.propertiesControl.OnStartDrag += new ZENLEVIO.Controls.StartDragPropertyEventHandler(OnStartDragFromProperties);
                this.propertiesControl.RestoreFromNil += new ZENLEVIO.Controls.RestoreFromNilEventHandler(this.PropertyRestoreFromNil);
                this.propertiesControl.BeforeHide += new ZENLEVIO.Controls.BeforeHideEventHandler(this.OnHideProperty);
                this.propertiesControl.PluginOpened += new ZENLEVIO.Controls.PluginStateChangedEventHandler(this.OnPropertyPluginOpened);
                this.propertiesControl.PluginClosed += new ZENLEVIO.Controls.PluginStateChangedEventHandler(this.OnPropertyPluginClosed);
                this.propertiesControl.EditorOpened += new ZENLEVIO.Controls.EditorStateChangedEventHandler(OnPropertyEditorOpened);
                this.propertiesControl.EditorClosed += new ZENLEVIO.Controls.EditorStateChangedEventHandler(OnPropertyEditorClosed);
                this.propertiesControl.RequestProgramStop += new ZENLEVIO.Controls.RequestProgramStopEventHandler(this.propertiesControl_RequestProgramStop);
                this.propertiesControl.SettingsChanged += new EventHandler(this.propertiesControl_SettingsChanged);
                this.propertiesControl.SelectedPropertyChanged += new System.EventHandler(this.propertiesControl_SelectedPropertyChanged);
                this.propertiesControl.RequestHelpPage += new ZENLEVIO.Controls.RequestHelpPageEventHandler(this.propertiesControl_RequestHelpPage);
                this.propertiesControl.RequestIoOperation += new ZENLEVIO.Controls.RequestIoOperationEventHandler(this.PropertiesControlRequestIoOperation);
                this.propertiesControl.RequestProgramStatus += new ZENLEVIO.Controls.PropertyType.RequestProgramStatus(this.GetProgramStatus);
                this.propertiesControl.RequestConnectionList += new ZENLEVIO.Controls.RequestConnectionsEventHandler(this.RequestConnectionList);
                this.propertiesControl.RequestConnect += new ZENLEVIO.Controls.RequestConnectEventHandler(this.RequestConnect);
                this.propertiesControl.RequestDisconnect += new System.EventHandler<ZENLEVIO.Controls.PortActionArgs>(RequestDisconnect);
                this.propertiesControl.RequestPortInstatiation += new System.EventHandler<ZENLEVIO.Controls.PortActionArgs>(RequestPortInstatiation);
                this.propertiesControl.RequestResources += new ZENLEVIO.Controls.RequestResourcesEventHandler(this.RequestPortResources);
                this.propertiesControl.RequestRedo += new EventHandler(this.RequestRedo);
                this.propertiesControl.RequestUndo += new EventHandler(this.RequestUndo);
                this.propertiesControl.RequestPortExpansionState += new ZENLEVIO.Controls.RequestPortExpansionStateEventHandler(this.PropertiesControl_RequestPortExpansionState);
                this.propertiesControl.RequestPortExpansionStateChange += new ZENLEVIO.Controls.RequestPortExpansionStateChangeEventHandler(this.PropertiesControl_RequestPortExpansionStateChange);
                this.propertiesControl.RequestContextMenuElements += PropertiesControl_RequestContextMenuElements;
                // 
                // propertiesToolStrip
                // 
                this.propertiesToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
                this.propertiesToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.propertiesToolStripButton,
            this.eventsToolStripButton,
            toolStripSeparator5,
            this.propertiesAzToolStripButton,
            this.propertiesCategorizedToolStripButton});
                this.propertiesToolStrip.Name = "propertiesToolStrip";
            this.propertiesToolStrip.TabIndex = 0;
            this.propertiesToolStrip.Visible = false;
                // 
                // propertiesToolStripButton
                // 
                this.propertiesToolStripButton.BackColor = System.Drawing.SystemColors.Control;
                this.propertiesToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.propertiesToolStripButton.Image = global::WelreVio.Properties.Resources.properties_button;
                this.propertiesToolStripButton.Name = "propertiesToolStripButton";
                this.propertiesToolStripButton.Checked = true;
                this.propertiesToolStripButton.Text = "Edit Properties";
                this.propertiesToolStripButton.Click += new System.EventHandler(this.PropertiesToolStripButton_Click);
                // 
                // eventsToolStripButton
                // 
                this.eventsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.eventsToolStripButton.Image = global::WelreVio.Properties.Resources.events_button;
                this.eventsToolStripButton.Name = "eventsToolStripButton";
                this.eventsToolStripButton.Text = "Edit Events";
                this.eventsToolStripButton.Click += new System.EventHandler(this.EventsToolStripButton_Click);
                // 
                // propertiesAzToolStripButton
                // 
                this.propertiesAzToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.propertiesAzToolStripButton.Image = global::WelreVio.Properties.Resources.az_button;
                this.propertiesAzToolStripButton.Name = "propertiesAzToolStripButton";
                this.propertiesAzToolStripButton.Text = "Alphabetical View";
                this.propertiesAzToolStripButton.Click += new System.EventHandler(this.PropertiesAzToolStripButton_Click);
                // 
                // propertiesCategorizedToolStripButton
                // 
                this.propertiesCategorizedToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.propertiesCategorizedToolStripButton.Image = global::WelreVio.Properties.Resources.categorized_button;
                this.propertiesCategorizedToolStripButton.Name = "propertiesCategorizedToolStripButton";
                this.propertiesCategorizedToolStripButton.Text = "Categorized View";
                this.propertiesCategorizedToolStripButton.Click += new System.EventHandler(this.PropertiesCategorizedToolStripButton_Click);
                // 
                // previewsToolStrip
                // 
                this.previewsToolStrip.AutoSize = true;
                this.previewsToolStrip.Dock = DockStyle.None;
                this.previewsToolStrip.ImageScalingSize = new System.Drawing.Size(22, 22);
                this.previewsToolStrip.Location = new System.Drawing.Point(921, 24);
                this.previewsToolStrip.Name = "previewsToolStrip";
                this.previewsToolStrip.Size = new System.Drawing.Size(111, 25);
                this.previewsToolStrip.TabIndex = 2;
			    this.previewsToolStrip.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PreviewsToolStrip_HelpRequested);
				// 
				// topMenuStrip
				// 
				this.topMenuStrip.AutoSize = true;
				this.topMenuStrip.CanOverflow = true;
				this.topMenuStrip.Dock = DockStyle.None;
				this.topMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																							   this.fileToolStripMenuItem,
																							   this.editToolStripMenuItem,
																							   this.programToolStripMenuItem,
																							   this.viewToolStripMenuItem,
																							   this.toolsToolStripMenuItem,
																							   this.helpToolStripMenuItem,
																							   this.languageIndicatorMenuItem,
                                                                                               this.toolStripSeparatorBetweenUserLevelAndLanguage,
                                                                                               this.userLeverIndicatorMenuItem,
                                                                                               this.editionWarningsLabel});
				this.topMenuStrip.Location = new System.Drawing.Point(0, 0);
				this.topMenuStrip.Name = "topMenuStrip";
				this.topMenuStrip.ShowItemToolTips = true;
				this.topMenuStrip.Size = new System.Drawing.Size(932, 24);
				this.topMenuStrip.TabIndex = 0;
				this.topMenuStrip.Text = "menuStrip1";
				// 
				// fileToolStripMenuItem
				// 
				this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																										this.newToolStripMenuItem,
																										this.openToolStripMenuItem,
                                                                                                        this.openExampleToolStripMenuItem,
                                                                                                        this.openDeepLearningExampleToolStripMenuItem,
                                                                                                        this.openTutorialToolStripMenuItem,
                                                                                                        this.toolStripMenuItem1,
                                                                                                        this.addToolStripMenuItem,
                                                                                                        this.addToolStripSeparator,
                                                                                                        this.saveToolStripMenuItem,
                                                                                                        this.saveAsToolStripMenuItem,
                                                                                                        this.toolStripMenuItem2,
                                                                                                        this.deployToolStripMenuItem, 
                                                                                                        this.exportToExecutorBinaryToolStripMenuItem,
                                                                                                        this.generateCppCodeToolStripMenuItem,
                                                                                                        this.macroRunnerLibGenToolStripMenuItem,
                                                                                                        this.toolStripMenuItem5,
                                                                                                        this.openRecentToolStripMenuItem,
                                                                                                        this.toolStripMenuItem6,
                                                                                                        this.exitToolStripMenuItem});
				this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
				this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
				this.fileToolStripMenuItem.Text = "&File";
				// 
				// newToolStripMenuItem
				// 
				this.newToolStripMenuItem.Image = global::WelreVio.Properties.Resources.file_new_16px;
				this.newToolStripMenuItem.Name = "newToolStripMenuItem";
				this.newToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+N";
				this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control)));
				this.newToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.newToolStripMenuItem.Text = "New";
				this.newToolStripMenuItem.Click += new System.EventHandler(this.new_Click);
				// 
				// openToolStripMenuItem
				// 
				this.openToolStripMenuItem.Image = global::WelreVio.Properties.Resources.file_open_16px;
				this.openToolStripMenuItem.Name = "openToolStripMenuItem";
				this.openToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+O";
                this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control)));
				this.openToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.openToolStripMenuItem.Text = "Open";
				this.openToolStripMenuItem.Click += new System.EventHandler(this.open_Click);
				// 
				// openExampleToolStripMenuItem
				// 
				this.openExampleToolStripMenuItem.Image = global::WelreVio.Properties.Resources.example_open_16px;
				this.openExampleToolStripMenuItem.Name = "openExampleToolStripMenuItem";
				this.openExampleToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.openExampleToolStripMenuItem.Text = "Open Example...";
				this.openExampleToolStripMenuItem.Click += new System.EventHandler(this.openExample_Click);
				// 
				// openDeepLearningExampleToolStripMenuItem
				// 
                this.openDeepLearningExampleToolStripMenuItem.Image = global::WelreVio.Properties.Resources.example_open_16px;
                this.openDeepLearningExampleToolStripMenuItem.Name = "openDeepLearningExampleToolStripMenuItem";
                this.openDeepLearningExampleToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
                this.openDeepLearningExampleToolStripMenuItem.Text = "Open Deep Learning Example...";
                this.openDeepLearningExampleToolStripMenuItem.Click += new System.EventHandler(this.openDeepLearningExample_Click);
                this.openDeepLearningExampleToolStripMenuItem.Visible = false;

                // 
				// openTutorialToolStripMenuItem
				// 
				this.openTutorialToolStripMenuItem.Image = global::WelreVio.Properties.Resources.tutorial_open_16px;
                this.openTutorialToolStripMenuItem.Name = "openTutorialToolStripMenuItem";
				this.openTutorialToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.openTutorialToolStripMenuItem.Text = "Open Tutorial...";
				this.openTutorialToolStripMenuItem.Click += new System.EventHandler(this.openTutorial_Click);
				// 
				// toolStripMenuItem1
				// 
				this.toolStripMenuItem1.Name = "toolStripMenuItem1";
				this.toolStripMenuItem1.Size = new System.Drawing.Size(268, 6);
				// 
				// addToolStripMenuItem
				// 
				this.addToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																												this.newUserFilterToolStripMenuItem,
																												this.existingUserFilterToolStripMenuItem,
                                                                                                                this.openStudioUserFiltersDirectory,
                                                                                                                this.openRuntimeUserFiltersDirectory});
				this.addToolStripMenuItem.Name = "addToolStripMenuItem";
				this.addToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.addToolStripMenuItem.Text = "Add/Modify User Filters";
				// 
				// newUserFilterToolStripMenuItem
				// 
				this.newUserFilterToolStripMenuItem.Image = global::WelreVio.Properties.Resources.add_userfilters;
				this.newUserFilterToolStripMenuItem.Name = "newUserFilterToolStripMenuItem";
				this.newUserFilterToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
				this.newUserFilterToolStripMenuItem.Text = "New User Filter Library...";
				this.newUserFilterToolStripMenuItem.Click += new System.EventHandler(this.AddNewUserFilter_Click);
                // 
                // existingUserFilterToolStripMenuItem
				// 
				this.existingUserFilterToolStripMenuItem.Image = global::WelreVio.Properties.Resources.add_existinguserfilters;
				this.existingUserFilterToolStripMenuItem.Name = "existingUserFilterToolStripMenuItem";
				this.existingUserFilterToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
				this.existingUserFilterToolStripMenuItem.Text = "Existing User Filter...";
				this.existingUserFilterToolStripMenuItem.Click += new System.EventHandler(this.AddExistingUserFilter_Click);
				//
				// openStudioUserFiltersDirectory
				//
                this.openStudioUserFiltersDirectory.Image = global::WelreVio.Properties.Resources.file_open_22px;
				this.openStudioUserFiltersDirectory.Name = "studioUserFiltersDirectory";
				this.openStudioUserFiltersDirectory.Size = new System.Drawing.Size(201, 22);
				this.openStudioUserFiltersDirectory.Text = "Open Studio User Filters Directory...";
				this.openStudioUserFiltersDirectory.Click += new System.EventHandler(this.OpenStudioUserFiltersDirectory_Click);
				//
				// openRuntimeUserFiltersDirectory
				//
                this.openRuntimeUserFiltersDirectory.Image = global::WelreVio.Properties.Resources.file_open_22px;
				this.openRuntimeUserFiltersDirectory.Name = "runtimeUserFiltersDirectory";
				this.openRuntimeUserFiltersDirectory.Size = new System.Drawing.Size(201, 22);
				this.openRuntimeUserFiltersDirectory.Text = "Open Runtime User Filters Directory...";
				this.openRuntimeUserFiltersDirectory.Click += new System.EventHandler(this.OpenRuntimeUserFiltersDirectory_Click);
				// 
				// addToolStripSeparator
				// 
				this.addToolStripSeparator.Name = "addToolStripSeparator";
				this.addToolStripSeparator.Size = new System.Drawing.Size(268, 6);
				// 
				// saveToolStripMenuItem
				// 
				this.saveToolStripMenuItem.Image = global::WelreVio.Properties.Resources.file_save_16px;
				this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
				this.saveToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.saveToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+S";
				this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control)));
				this.saveToolStripMenuItem.Text = "Save";
				this.saveToolStripMenuItem.Click += new System.EventHandler(this.save_Click);
				// 
				// saveAsToolStripMenuItem
				// 
				this.saveAsToolStripMenuItem.Image = global::WelreVio.Properties.Resources.file_save_as_16px;
				this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
				this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.saveAsToolStripMenuItem.Text = "Save As...";
				this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAs_Click);
				// 
				// toolStripMenuItem2
				// 
				this.toolStripMenuItem2.Name = "toolStripMenuItem2";
				this.toolStripMenuItem2.Size = new System.Drawing.Size(268, 6);
				// 
                // deployToolStripMenuItem
                // 
                this.deployToolStripMenuItem.Image = global::WelreVio.Properties.Resources.communication_with_executor;
				this.deployToolStripMenuItem.Name = "deployToolStripMenuItem";
				this.deployToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.deployToolStripMenuItem.Text = "&Connect to Remote Executor...";
                this.deployToolStripMenuItem.Click += new System.EventHandler(this.deployMenuItem_Click);
                //
                // exportToExecutorBinaryToolStripMenuItem
                //
				this.exportToExecutorBinaryToolStripMenuItem.Image = global::WelreVio.Properties.Resources.file_export;
                this.exportToExecutorBinaryToolStripMenuItem.Name = "exportToExecutorBinaryToolStripMenuItem";
                this.exportToExecutorBinaryToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
                this.exportToExecutorBinaryToolStripMenuItem.Text = "Export to Runtime Executable...";
                this.exportToExecutorBinaryToolStripMenuItem.Click += new System.EventHandler(this.exportToExecutorBinary_Click);
				//
				// generateCppCodeToolStripMenuItem
				//
				this.generateCppCodeToolStripMenuItem.Image = global::WelreVio.Properties.Resources.cpp;
				this.generateCppCodeToolStripMenuItem.Name = "generateCppCodeToolStripMenuItem";
				this.generateCppCodeToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.generateCppCodeToolStripMenuItem.Text = "&Generate C++ Code...";
				this.generateCppCodeToolStripMenuItem.Click += new System.EventHandler(this.generateCppCodeToolStripMenuItem_Click);
				//
				// macroRunnerLibGenToolStripMenuItem
				//
				this.macroRunnerLibGenToolStripMenuItem.Image = global::WelreVio.Properties.Resources.create_macrofilterinterface;
				this.macroRunnerLibGenToolStripMenuItem.Name = "macroRunnerLibGenToolStripMenuItem";
				this.macroRunnerLibGenToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.macroRunnerLibGenToolStripMenuItem.Text = "Generate Macrofilter Runner Library...";
				this.macroRunnerLibGenToolStripMenuItem.Click += new System.EventHandler(this.macroRunnerLibGenToolStripMenuItem_Click);

				// 
				// toolStripMenuItem5
				// 
				this.toolStripMenuItem5.Name = "toolStripMenuItem5";
				this.toolStripMenuItem5.Size = new System.Drawing.Size(268, 6);
				// 
				// openRecentToolStripMenuItem
				// 
				this.openRecentToolStripMenuItem.Name = "openRecentToolStripMenuItem";
				this.openRecentToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.openRecentToolStripMenuItem.Text = "Recent Projects";
				// 
				// toolStripMenuItem6
				// 
				this.toolStripMenuItem6.Name = "toolStripMenuItem6";
				this.toolStripMenuItem6.Size = new System.Drawing.Size(268, 6);
				// 
				// exitToolStripMenuItem
				// 
				this.exitToolStripMenuItem.Image = global::WelreVio.Properties.Resources.file_exit;
				this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
				this.exitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
				this.exitToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
				this.exitToolStripMenuItem.Text = "Exit";
				this.exitToolStripMenuItem.Click += new System.EventHandler(this.exit_Click);
				// 
				// editToolStripMenuItem
				// 
				this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																										  this.undoToolStripMenuItem,
																										  this.redoToolStripMenuItem,
																										  this.editToolStripSeparator,
																										  this.renameCurrentMacroMenuItem, this.removeHMIToolStripMenuItem,
																										  this.editToolStripSeparator1,
																										  this.addFormulaMenuItem,
																										  this.addCommentMenuItem,
																										  this.addStepMenuItem,
																										  this.addVariantStepMenuItem,
																										  this.addTaskMenuItem,
																										  this.editToolStripSeparator2,
																										  this.qfiMenuItem});
				this.editToolStripMenuItem.Name = "editToolStripMenuItem";
				this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
				this.editToolStripMenuItem.Text = "&Edit";
				this.editToolStripMenuItem.DropDownOpening += new System.EventHandler(this.editToolStripMenuItem_DropDownOpening);
				// 
                // addFormulaMenuItem
                // 
                this.addFormulaMenuItem.Name = "addFormulaMenuItem";
                this.addFormulaMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.E | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.Control)));
                this.addFormulaMenuItem.Size = new System.Drawing.Size(144, 22);
                this.addFormulaMenuItem.Image = global::WelreVio.Properties.Resources.create_formula;
                this.addFormulaMenuItem.Text = "Add Formula";
                this.addFormulaMenuItem.Click += new System.EventHandler(this.addFormulaMenuItem_Click);
                //
                // addCommentMenuItem
                //
                this.addCommentMenuItem.Name = "addCommentMenuItem";
                this.addCommentMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.K | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.Control)));
                this.addCommentMenuItem.Size = new System.Drawing.Size(144, 22);
                this.addCommentMenuItem.Image = global::WelreVio.Properties.Resources.add_comment;
                this.addCommentMenuItem.Text = "Add Comment";
                this.addCommentMenuItem.Click += new System.EventHandler(this.addCommentMenuItem_Click);
                // 
                // addStepMenuItem
                // 
                this.addStepMenuItem.Name = "addStepMenuItem";
                this.addStepMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.Control)));
                this.addStepMenuItem.Size = new System.Drawing.Size(144, 22);
                this.addStepMenuItem.Image = global::WelreVio.Properties.Resources.macro_step_16px;
                this.addStepMenuItem.Text = "Add New Step...";
                this.addStepMenuItem.Click += new System.EventHandler(this.addStepMenuItem_Click);
                // 
                // addVariantStepMenuItem
                // 
                this.addVariantStepMenuItem.Name = "addVariantStepMenuItem";
                this.addVariantStepMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.Control)));
                this.addVariantStepMenuItem.Size = new System.Drawing.Size(144, 22);
                this.addVariantStepMenuItem.Image = global::WelreVio.Properties.Resources.macro_variant_16px;
                this.addVariantStepMenuItem.Text = "Add New Variant Step...";
                this.addVariantStepMenuItem.Click += new System.EventHandler(this.addVariantStepMenuItem_Click);
                // 
                // addTaskMenuItem
                // 
                this.addTaskMenuItem.Name = "addTaskMenuItem";
                this.addTaskMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.T | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.Control)));
                this.addTaskMenuItem.Size = new System.Drawing.Size(144, 22);
                this.addTaskMenuItem.Image = global::WelreVio.Properties.Resources.macro_task_16px;
                this.addTaskMenuItem.Text = "Add New Task...";
                this.addTaskMenuItem.Click += new System.EventHandler(this.addTaskMenuItem_Click);
                // 
				// qfiMenuItem
				// 
				this.qfiMenuItem.Name = "qfiMenuItem";
                this.qfiMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Control)));
				this.qfiMenuItem.Size = new System.Drawing.Size(144, 22);
				this.qfiMenuItem.Text = "Insert Filter...";
				this.qfiMenuItem.Click += new System.EventHandler(this.qfiMenuItem_Click);
				// 
                // renameCurrentMacroMenuItem
                // 
                this.renameCurrentMacroMenuItem.Name = "renameCurrentMacroMenuItem";
                this.renameCurrentMacroMenuItem.ShortcutKeyDisplayString = "F2";
                this.renameCurrentMacroMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F2;
                this.renameCurrentMacroMenuItem.Size = new System.Drawing.Size(144, 22);
                this.renameCurrentMacroMenuItem.Text = "Rename Current Macrofilter...";
                this.renameCurrentMacroMenuItem.Click += new System.EventHandler(this.renameMacro_Click);
                // 
				// undoToolStripMenuItem
				// 
				this.undoToolStripMenuItem.Enabled = false;
				this.undoToolStripMenuItem.Image = global::WelreVio.Properties.Resources.undo_16px;
				this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
				this.undoToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+Z";
				this.undoToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
				this.undoToolStripMenuItem.Text = "Undo";
				this.undoToolStripMenuItem.Click += new System.EventHandler(this.undo_Click);
				// 
				// redoToolStripMenuItem
				// 
				this.redoToolStripMenuItem.Enabled = false;
				this.redoToolStripMenuItem.Image = global::WelreVio.Properties.Resources.redo_16px;
				this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
				this.redoToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+Y";
				this.redoToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
				this.redoToolStripMenuItem.Text = "Redo";
				this.redoToolStripMenuItem.Click += new System.EventHandler(this.redo_Click);
				// 
				// editToolStripSeparator
				// 
				this.editToolStripSeparator.Name = "editToolStripSeparator";
				this.editToolStripSeparator.Size = new System.Drawing.Size(144, 22);
				// 
				// editToolStripSeparator1
				// 
				this.editToolStripSeparator1.Name = "toolStripSeparator1";
				this.editToolStripSeparator1.Size = new System.Drawing.Size(141, 6);
				// 
				// editToolStripSeparator2
				// 
				this.editToolStripSeparator2.Name = "toolStripSeparator2";
				this.editToolStripSeparator2.Size = new System.Drawing.Size(141, 6);
				// 
				// removeHMIToolStripMenuItem
				//
				this.removeHMIToolStripMenuItem.Name = "removeHMIToolStripMenuItem";
				this.removeHMIToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
				this.removeHMIToolStripMenuItem.Text = "Remove HMI";
				this.removeHMIToolStripMenuItem.Click += new System.EventHandler(this.menuItemDeleteHMI_Activate);
				// 
				// programToolStripMenuItem
				// 
				this.programToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																										 this.runToolStripMenuItem,
																										 this.iterateToolStripMenuItem,
																										 this.pauseToolStripMenuItem,
																										 this.stopToolStripMenuItem,
                                                                                                         this.iterateBackToolStripMenuItem,
																										 this.toolStripMenuItem3, //-------------------
																										 this.iterateMacroToolStripMenuItem,
                                                                                                         this.stepOverToolStripMenuItem,
                                                                                                         this.stepIntoToolStripMenuItem,
                                                                                                         this.stepOutToolStripMenuItem,
                                                                                                         this.toolStripSeparator7, //-------------------
                                                                                                         this.runWithTallaRoExecutorMenuItem,
                                                                                                         this.separatorBetweenRunningAndVisualization, //----------------------
                                                                                                         this.diagnosticModeToolStripMenuItem,
                                                                                                         this.previewsUpdateModeToolStripMenuItem,
                                                                                                         this.previewsQualityToolStripMenuItem,
                                                                                                         this.displayHmiInStandaloneWindowToolStripMenuItem,
																										 this.toolStripMenuItem4, //------------------
																										 this.statsToolStripMenuItem,
																										 this.toolStripSeparator4, //------------------
                                                                                                         this.executionSettingsToolStripMenuItem});
				this.programToolStripMenuItem.Name = "programToolStripMenuItem";
				this.programToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
				this.programToolStripMenuItem.Text = "&Program";
				// 
				// iterateBackToolStripMenuItem
				// 
				this.iterateBackToolStripMenuItem.Image = global::WelreVio.Properties.Resources.program_iterateProgramBack_16px;
				this.iterateBackToolStripMenuItem.Name = "iterateBackToolStripMenuItem";
				this.iterateBackToolStripMenuItem.ShortcutKeyDisplayString = "Shift+F6";
				this.iterateBackToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F6 | System.Windows.Forms.Keys.Shift;
				this.iterateBackToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
				this.iterateBackToolStripMenuItem.Text = "Iterate Back";
				this.iterateBackToolStripMenuItem.Click += new EventHandler(this.IterateProgramBack);
				// 
				// runToolStripMenuItem
				// 
				this.runToolStripMenuItem.Image = global::WelreVio.Properties.Resources.program_run_16px;
				this.runToolStripMenuItem.Name = "runToolStripMenuItem";
				this.runToolStripMenuItem.ShortcutKeyDisplayString = "F5";
				this.runToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
				this.runToolStripMenuItem.Text = "Run";
				this.runToolStripMenuItem.Click += new EventHandler(this.Run);
				// 
				// iterateToolStripMenuItem
				// 
				this.iterateToolStripMenuItem.Image = global::WelreVio.Properties.Resources.program_iterateProgram_16px;
				this.iterateToolStripMenuItem.Name = "iterateToolStripMenuItem";
				this.iterateToolStripMenuItem.ShortcutKeyDisplayString = "F6";
				this.iterateToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F6;
				this.iterateToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
				this.iterateToolStripMenuItem.Text = "Iterate";
				this.iterateToolStripMenuItem.Click += new EventHandler(this.IterateProgramForward);
				// 
				// pauseToolStripMenuItem
				// 
				this.pauseToolStripMenuItem.Image = global::WelreVio.Properties.Resources.program_pause_16px;
				this.pauseToolStripMenuItem.Name = "pauseToolStripMenuItem";
				this.pauseToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+Alt+Pause";
				this.pauseToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt));
				this.pauseToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
				this.pauseToolStripMenuItem.Text = "Pause";
				this.pauseToolStripMenuItem.Click += new EventHandler(this.Pause);
				// 
				// stopToolStripMenuItem
				// 
				this.stopToolStripMenuItem.Image = global::WelreVio.Properties.Resources.program_stop_16px;
				this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
				this.stopToolStripMenuItem.ShortcutKeyDisplayString = "Shift+F5";
				this.stopToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5 | System.Windows.Forms.Keys.Shift;
				this.stopToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
				this.stopToolStripMenuItem.Text = "Stop";
				this.stopToolStripMenuItem.Click += new EventHandler(this.Stop);
				// 
				// toolStripMenuItem3
				// 
				this.toolStripMenuItem3.Name = "toolStripMenuItem3";
				this.toolStripMenuItem3.Size = new System.Drawing.Size(297, 6);
				// 
				// iterateMacroToolStripMenuItem
				// 
				this.iterateMacroToolStripMenuItem.Image = global::WelreVio.Properties.Resources.program_iterateCurrentMacro_16px;
				this.iterateMacroToolStripMenuItem.Name = "iterateMacroToolStripMenuItem";
				this.iterateMacroToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+F10";
				this.iterateMacroToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F10 | System.Windows.Forms.Keys.Control;
				this.iterateMacroToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
				this.iterateMacroToolStripMenuItem.Text = "Iterate Current Macrofilter";
				this.iterateMacroToolStripMenuItem.Click += new EventHandler(this.IterateCurrentMacro);
				// 
                // stepOverToolStripMenuItem
                // 
                this.stepOverToolStripMenuItem.Image = global::WelreVio.Properties.Resources.program_stepOver_16px;
                this.stepOverToolStripMenuItem.Name = "stepOverToolStripMenuItem";
                this.stepOverToolStripMenuItem.ShortcutKeyDisplayString = "F10";
                this.stepOverToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F10;
                this.stepOverToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
                this.stepOverToolStripMenuItem.Text = "Step Over";
                this.stepOverToolStripMenuItem.Click += new System.EventHandler(this.Step);
                // 
                // stepIntoToolStripMenuItem
                // 
                this.stepIntoToolStripMenuItem.Image = global::WelreVio.Properties.Resources.program_stepInto_16px;
                this.stepIntoToolStripMenuItem.Name = "stepIntoToolStripMenuItem";
                this.stepIntoToolStripMenuItem.ShortcutKeyDisplayString = "F11";
                this.stepIntoToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F11;
                this.stepIntoToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
                this.stepIntoToolStripMenuItem.Text = "Step Into";
                this.stepIntoToolStripMenuItem.Click += new System.EventHandler(this.Step);
                // 
                // stepOutToolStripMenuItem
                // 
                this.stepOutToolStripMenuItem.Image = global::WelreVio.Properties.Resources.program_stepOut_16px;
                this.stepOutToolStripMenuItem.Name = "stepOutToolStripMenuItem";
                this.stepOutToolStripMenuItem.ShortcutKeyDisplayString = "Shift+F11";
                this.stepOutToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F11 | System.Windows.Forms.Keys.Shift;
                this.stepOutToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
                this.stepOutToolStripMenuItem.Text = "Step Out";
                this.stepOutToolStripMenuItem.Click += new System.EventHandler(this.Step);
                // 
                // toolStripSeparator7
                // 
                this.toolStripSeparator7.Name = "toolStripSeparator7";
                this.toolStripSeparator7.Size = new System.Drawing.Size(297, 6);
                // 
				// runWithTallaRoExecutorMenuItem
				// 
				this.runWithTallaRoExecutorMenuItem.Image = global::WelreVio.Properties.Resources.program_run_with_16px;
				this.runWithTallaRoExecutorMenuItem.Name = "runWithTallaRoExecutorMenuItem";
				this.runWithTallaRoExecutorMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((Keys.F5 | Keys.Control)));
				this.runWithTallaRoExecutorMenuItem.Size = new System.Drawing.Size(300, 22);
				this.runWithTallaRoExecutorMenuItem.Text = "Run with TallaRo Executor...";
				this.runWithTallaRoExecutorMenuItem.Click += new System.EventHandler(this.runWithTallaRoExecutorMenuItem_Click);
				// 
				// toolStripMenuItem4
				// 
				this.toolStripMenuItem4.Name = "toolStripMenuItem4";
				this.toolStripMenuItem4.Size = new System.Drawing.Size(297, 6);
				// 
                // separatorBetweenRunningAndVisualization
                // 
                this.separatorBetweenRunningAndVisualization.Name = "separatorBetweenRunningAndVisualization";
                this.separatorBetweenRunningAndVisualization.Size = new System.Drawing.Size(297, 6);
                //
                // diagnosticModeToolStripMenuItem
                //
                this.diagnosticModeToolStripMenuItem.Name = "diagnosticModeToolStripButton";
                this.diagnosticModeToolStripMenuItem.Image = global::WelreVio.Properties.Resources.mode_diagnostics_16px;
                this.diagnosticModeToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
                this.diagnosticModeToolStripMenuItem.Text = "Diagnostic Mode";
                this.diagnosticModeToolStripMenuItem.CheckOnClick = false;
                this.diagnosticModeToolStripMenuItem.Click += new System.EventHandler(this.diagnosticModeToolStripButton_Click);
                //
                //updateAfterEachFilterToolStripMenuItem
                //
                this.updateAfterEachFilterToolStripMenuItem.Name = "updateAfterEachFilterToolStripMenuItem";
                this.updateAfterEachFilterToolStripMenuItem.Size = new System.Drawing.Size(300, 12);
                this.updateAfterEachFilterToolStripMenuItem.Text = "Update After Each Filter";
                this.updateAfterEachFilterToolStripMenuItem.CheckOnClick = false;
                this.updateAfterEachFilterToolStripMenuItem.Click += new System.EventHandler(this.UpdateAfterEachFilterToolStripMenuItem_Click);
                //
                //updateOnceAnIterationToolStripMenuItem
                //
                this.updateOnceAnIterationToolStripMenuItem.Name = "updateOnceAnIterationToolStripMenuItem";
                this.updateOnceAnIterationToolStripMenuItem.Size = new System.Drawing.Size(300, 12);
                this.updateOnceAnIterationToolStripMenuItem.Text = "Update Once an Iteration";
                this.updateOnceAnIterationToolStripMenuItem.CheckOnClick = false;
                this.updateOnceAnIterationToolStripMenuItem.Click += new System.EventHandler(this.UpdateOnceAnIterationToolStripMenuItem_Click);
                //
                //disableVisualizationToolStripMenuItem
                //
                this.disableVisualizationToolStripMenuItem.Name = "disableVisualizationToolStripMenuItem";
                this.disableVisualizationToolStripMenuItem.Size = new System.Drawing.Size(300, 12);
                this.disableVisualizationToolStripMenuItem.Text = "Disable Visualization";
                this.disableVisualizationToolStripMenuItem.CheckOnClick = false;
                this.disableVisualizationToolStripMenuItem.Click += new System.EventHandler(this.DisableVisualizationToolStripMenuItem_Click);
                // previewsQualityToolStripMenuItem
                this.previewsQualityToolStripMenuItem.Name = "previewsQualityToolStripMenuItem";
                this.previewsQualityToolStripMenuItem.Size = new System.Drawing.Size(300, 12);
                this.previewsQualityToolStripMenuItem.Text = "Preview Quality";
                this.previewsQualityToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                    this.previewFastQualityToolStripMenuItem,
                    this.previewBalancedQualityToolStripMenuItem,
                    this.previewHighQualityToolStripMenuItem});
                // 
                // previewFastQualityToolStripMenuItem
                // 
                this.previewFastQualityToolStripMenuItem.Name = "previewFastQualityToolStripMenuItem";
                this.previewFastQualityToolStripMenuItem.Size = new System.Drawing.Size(300, 12);
                this.previewFastQualityToolStripMenuItem.Text = "Fast";
                this.previewFastQualityToolStripMenuItem.Click += new System.EventHandler(this.PreviewFastQualityToolStripMenuItem_Click);
                // 
                // previewBalancedQualityToolStripMenuItem
                // 
                this.previewBalancedQualityToolStripMenuItem.Name = "previewBalancedQualityToolStripMenuItem";
                this.previewBalancedQualityToolStripMenuItem.Size = new System.Drawing.Size(300, 12);
                this.previewBalancedQualityToolStripMenuItem.Text = "Balanced";
                this.previewBalancedQualityToolStripMenuItem.Click += new System.EventHandler(this.PreviewBalancedQualityToolStripMenuItem_Click);
                // 
                // previewHighQualityToolStripMenuItem
                // 
                this.previewHighQualityToolStripMenuItem.Name = "previewHighQualityToolStripMenuItem";
                this.previewHighQualityToolStripMenuItem.Size = new System.Drawing.Size(300, 12);
                this.previewHighQualityToolStripMenuItem.Text = "High Quality";
                this.previewHighQualityToolStripMenuItem.Click += new System.EventHandler(this.PreviewHighQualityToolStripMenuItem_Click);
                // previewsUpdateModeToolStripMenuItem
                this.previewsUpdateModeToolStripMenuItem.Name = "previewsUpdateModeToolStripMenuItem";
                this.previewsUpdateModeToolStripMenuItem.Text = "Previews Update Mode";
                this.previewsUpdateModeToolStripMenuItem.Size = new System.Drawing.Size(300, 12);
                this.previewsUpdateModeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                    this.updateAfterEachFilterToolStripMenuItem,
                    this.updateOnceAnIterationToolStripMenuItem,
                    this.disableVisualizationToolStripMenuItem});
                // 
				// statsToolStripMenuItem
				// 
                this.statsToolStripMenuItem.Image = global::WelreVio.Properties.Resources.statistics_16px;
				this.statsToolStripMenuItem.Name = "statsToolStripMenuItem";
                this.statsToolStripMenuItem.ShortcutKeyDisplayString = "F8";
                this.statsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F8;
				this.statsToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
				this.statsToolStripMenuItem.Text = "Program Statistics...";
				this.statsToolStripMenuItem.Click += new EventHandler(this.OpenExecutionStats);
				// 
				// toolStripSeparator4
				// 
				this.toolStripSeparator4.Name = "toolStripSeparator4";
				this.toolStripSeparator4.Size = new System.Drawing.Size(297, 6);
				// 
				// executionSettingsToolStripMenuItem
				// 
				this.executionSettingsToolStripMenuItem.Name = "executionSettingsToolStripMenuItem";
				this.executionSettingsToolStripMenuItem.Size = new System.Drawing.Size(300, 22);
				this.executionSettingsToolStripMenuItem.Text = "Execution Settings...";
				this.executionSettingsToolStripMenuItem.Click += new System.EventHandler(this.executionSettingsToolStripMenuItem_Click);
				// 
				// viewToolStripMenuItem
				// 
                this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																										this.programEditorToolStripMenuItem,
																                                        this.macroNavigatorToolStripMenuItem,
																                                        this.viewSeparator,
																										this.filtersCatalogToolStripMenuItem,
                                                                                                        this.projectExplorerToolStripMenuItem,
                                                                                                        this.hmiControlsToolStripMenuItem,
                                                                                                        this.hmiDesginerToolStripMenuItem,
                                                                                                        this.viewSeparator1, // --------------------------------------
                                                                                                        this.newFilterPropertiesToolStripMenuItem,
                                                                                                        this.viewSeparator2, // --------------------------------------
                                                                                                        this.searchToolStripMenuItem,
                                                                                                        this.hintsToolStripMenuItem,
                                                                                                        this.consoleToolStripMenuItem,
                                                                                                        this.resultsToolStripMenuItem,                                                                                                        
																										this.viewSeparator3, // --------------------------------------
																										this.dockWindowsToolStripMenuItem,
																										this.viewSeparator4, // --------------------------------------
                                                                                                        this.minimalDisplayModeToolStripMenuItem,
                                                                                                        this.compactDisplayModeToolStripMenuItem,
                                                                                                        this.fullDisplayModeToolStripMenuItem,
                                                                                                        this.toolStripMenuItem9, // --------------------------------------
                                                                                                        this.singlePreviewToolStripMenuItem,
                                                                                                        this.previews2x2ToolStripMenuItem,
                                                                                                        this.horizontalPreviewsToolStripMenuItem,
                                                                                                        this.verticalPreviewsToolStripMenuItem,
                                                                                                        this.autoPreviewWindowsToolStripMenuItem,
                                                                                                        this.viewSeparator5, // -------------------------------------
                                                                                                        this.custom1PreviewModeToolStripMenuItem,
                                                                                                        this.custom2PreviewModeToolStripMenuItem,
                                                                                                        this.custom3PreviewModeToolStripMenuItem,
                                                                                                        this.autoPreviewsBySelectionToolStripMenuItem,
                                                                                                        this.autoPreviewsByMacrofilterToolStripMenuItem,
                                                                                                        this.hmiPreviewModeToolStripMenuItem});
				this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
				this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
				this.viewToolStripMenuItem.Text = "&View";
				this.viewToolStripMenuItem.DropDownOpening += new EventHandler(viewToolStripMenuItem_DropDownOpening);
				// 
                // programEditorToolStripMenuItem
                // 
                this.programEditorToolStripMenuItem.Checked = true;
                this.programEditorToolStripMenuItem.CheckOnClick = true;
                this.programEditorToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
                this.programEditorToolStripMenuItem.Image = global::WelreVio.Properties.Resources.program_structure;
                this.programEditorToolStripMenuItem.Name = "programEditorToolStripMenuItem";
                this.programEditorToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.programEditorToolStripMenuItem.Text = "Program Editor";
                this.programEditorToolStripMenuItem.Click += new System.EventHandler(this.programEditorToolStripMenuItem_Click);
                // 
				// filtersCatalogToolStripMenuItem
				//
				this.filtersCatalogToolStripMenuItem.Checked = true;
				this.filtersCatalogToolStripMenuItem.CheckOnClick = true;
				this.filtersCatalogToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
                this.filtersCatalogToolStripMenuItem.Image = global::WelreVio.Properties.Resources.toolbox_icon;
				this.filtersCatalogToolStripMenuItem.Name = "filtersCatalogToolStripMenuItem";
				this.filtersCatalogToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
				this.filtersCatalogToolStripMenuItem.Text = "Filter Catalog";
				this.filtersCatalogToolStripMenuItem.Click += new System.EventHandler(this.filtersCatalogToolStripMenuItem_Click);
				// 
                // consoleToolStripMenuItem
                // 
                this.consoleToolStripMenuItem.Checked = true;
                this.consoleToolStripMenuItem.CheckOnClick = true;
                this.consoleToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
                this.consoleToolStripMenuItem.Image = global::WelreVio.Properties.Resources.console;
                this.consoleToolStripMenuItem.Name = "consoleToolStripMenuItem";
                this.consoleToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.consoleToolStripMenuItem.Text = "Console";
                this.consoleToolStripMenuItem.Click += new System.EventHandler(this.consoleToolStripMenuItem_Click);
                // 
                // resultsToolStripMenuItem
                // 
                this.resultsToolStripMenuItem.Checked = true;
                this.resultsToolStripMenuItem.CheckOnClick = true;
                this.resultsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
                this.resultsToolStripMenuItem.Image = global::WelreVio.Properties.Resources.results_16;
                this.resultsToolStripMenuItem.Name = "resultsToolStripMenuItem";
                this.resultsToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.resultsToolStripMenuItem.Text = "Results";
                this.resultsToolStripMenuItem.Click += new System.EventHandler(this.resultsToolStripMenuItem_Click);
                // 
			    // newFilterPropertiesToolStripMenuItem
			    // 
				this.newFilterPropertiesToolStripMenuItem.CheckOnClick = true;
                this.newFilterPropertiesToolStripMenuItem.Image = global::WelreVio.Properties.Resources.filter_parameters;
				this.newFilterPropertiesToolStripMenuItem.Name = "newFilterPropertiesToolStripMenuItem";
				this.newFilterPropertiesToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
				this.newFilterPropertiesToolStripMenuItem.Text = "Filter Properties";
				this.newFilterPropertiesToolStripMenuItem.Click += new System.EventHandler(this.newFilterPropertiesToolStripMenuItem_Click);
				// 
				// projectExplorerToolStripMenuItem
				//
				this.projectExplorerToolStripMenuItem.Checked = true;
				this.projectExplorerToolStripMenuItem.CheckOnClick = true;
				this.projectExplorerToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
				this.projectExplorerToolStripMenuItem.Image = global::WelreVio.Properties.Resources.project_explorer;
				this.projectExplorerToolStripMenuItem.Name = "projectExplorerToolStripMenuItem";
				this.projectExplorerToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
				this.projectExplorerToolStripMenuItem.Text = "Project Explorer";
				this.projectExplorerToolStripMenuItem.Click += new System.EventHandler(this.projectExplorerToolStripMenuItem_Click);
				// 
                // hmiControlsToolStripMenuItem
                //
                this.hmiControlsToolStripMenuItem.Enabled = false;
                this.hmiControlsToolStripMenuItem.Image = global::WelreVio.Properties.Resources.View_HMI_16px;
                this.hmiControlsToolStripMenuItem.Name = "hmiControlsToolStripMenuItem";
                this.hmiControlsToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.hmiControlsToolStripMenuItem.Text = "HMI Controls";
                this.hmiControlsToolStripMenuItem.Click += new System.EventHandler(this.hmiControlsStripMenuItem_Click);
                // 
                // hmiDesginerToolStripMenuItem
                //
                this.hmiDesginerToolStripMenuItem.Image = global::WelreVio.Properties.Resources.View_HMI_16px;
                this.hmiDesginerToolStripMenuItem.Name = "hmiDesginerToolStripMenuItem";
                this.hmiDesginerToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.hmiDesginerToolStripMenuItem.Text = "HMI Designer";
                this.hmiDesginerToolStripMenuItem.Click += new System.EventHandler(this.buttonHMI_Click);
                // 
                // hintsToolStripMenuItem
                // 
                this.hintsToolStripMenuItem.CheckOnClick = true;
                this.hintsToolStripMenuItem.Image = global::WelreVio.Properties.Resources.help_main_22px;
                this.hintsToolStripMenuItem.Name = "hintsToolStripMenuItem";
                this.hintsToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.hintsToolStripMenuItem.Text = "hints";
                this.hintsToolStripMenuItem.Click += new System.EventHandler(this.hintsToolStripMenuItem_Click);
                // 
                // searchToolStripMenuItem
                // 
                this.searchToolStripMenuItem.CheckOnClick = true;
                this.searchToolStripMenuItem.Image = global::WelreVio.Resources.MacrofiltersNavigator.find_instance;
                this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
                this.searchToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.searchToolStripMenuItem.Text = "search";
                this.searchToolStripMenuItem.Click += new System.EventHandler(this.searchToolStripMenuItem_Click);
                // 
                // filmstripToolStripMenuItem
                // 
                this.filmstripToolStripMenuItem.CheckOnClick = true;
                this.filmstripToolStripMenuItem.Image = global::WelreVio.Resources.MacrofiltersNavigator.find_instance;
                this.filmstripToolStripMenuItem.Name = "filmstripToolStripMenuItem";
                this.filmstripToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.filmstripToolStripMenuItem.Text = "images";
                this.filmstripToolStripMenuItem.Click += new System.EventHandler(this.filmstripToolStripMenuItem_Click);
                // 
                // macroNavigatorToolStripMenuItem
                // 
                this.macroNavigatorToolStripMenuItem.CheckOnClick = true;
				this.macroNavigatorToolStripMenuItem.Image = global::WelreVio.Properties.Resources.macro_task_16px;
                this.macroNavigatorToolStripMenuItem.Name = "macroNavigatorToolStripMenuItem";
                this.macroNavigatorToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.macroNavigatorToolStripMenuItem.Text = "Macrofilter Navigator";
                this.macroNavigatorToolStripMenuItem.Click += new System.EventHandler(this.macroNavigatorToolStripMenuItem_Click);
                // 
                // viewSeparator1
                // 
				this.viewSeparator1.Name = "viewSeparator1";
				this.viewSeparator1.Size = new System.Drawing.Size(213, 6);
				// 
				this.viewSeparator1.Name = "viewSeparator2";
				this.viewSeparator1.Size = new System.Drawing.Size(213, 6);
				// 
				this.viewSeparator1.Name = "viewSeparator3";
				this.viewSeparator1.Size = new System.Drawing.Size(213, 6);
				// 
				this.viewSeparator4.Name = "viewSeparator4";
				this.viewSeparator4.Size = new System.Drawing.Size(213, 6);
				// 
				// dockWindowsToolStripMenuItem
				// 
				this.dockWindowsToolStripMenuItem.Name = "dockWindowsToolStripMenuItem";
				this.dockWindowsToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
				this.dockWindowsToolStripMenuItem.Text = "Dock Opened Windows";
				this.dockWindowsToolStripMenuItem.Click += new System.EventHandler(this.dockWindowsToolStripMenuItem_Click);
				// 
                // viewSeparator
                // 
                this.viewSeparator.Name = "viewSeparator";
                this.viewSeparator.Size = new System.Drawing.Size(213, 6);
				// 
				// displayHmiInStandaloneWindowToolStripMenuItem
				// 
                this.displayHmiInStandaloneWindowToolStripMenuItem.Name = "displayHmiInStandaloneWindowToolStripMenuItem";
				this.displayHmiInStandaloneWindowToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.displayHmiInStandaloneWindowToolStripMenuItem.Text = "Display HMI in Standalone Window";
                this.displayHmiInStandaloneWindowToolStripMenuItem.Click += new System.EventHandler(this.simulateExecutorHMIMenuItem_Click);
                // 
                // minimalDisplayModeToolStripMenuItem
                // 
                this.minimalDisplayModeToolStripMenuItem.CheckOnClick = true;
                this.minimalDisplayModeToolStripMenuItem.Name = "minimalDisplayModeToolStripMenuItem";
                this.minimalDisplayModeToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.minimalDisplayModeToolStripMenuItem.Text = "Minimal";
                this.minimalDisplayModeToolStripMenuItem.Click += new System.EventHandler(this.minimalDisplayModeToolStripMenuItem_Click);
				// 
				// compactDisplayModeToolStripMenuItem
				// 
                this.compactDisplayModeToolStripMenuItem.CheckOnClick = true;
				this.compactDisplayModeToolStripMenuItem.Name = "compactDisplayModeToolStripMenuItem";
				this.compactDisplayModeToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.compactDisplayModeToolStripMenuItem.Text = "Compact";
				this.compactDisplayModeToolStripMenuItem.Click += new System.EventHandler(this.compactDisplayModeToolStripMenuItem_Click);
				// 
				// fullDisplayModeToolStripMenuItem
				// 
                this.fullDisplayModeToolStripMenuItem.CheckOnClick = true;
				this.fullDisplayModeToolStripMenuItem.Name = "fullDisplayModeToolStripMenuItem";
				this.fullDisplayModeToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.fullDisplayModeToolStripMenuItem.Text = "Full";
				this.fullDisplayModeToolStripMenuItem.Click += new System.EventHandler(this.fullDisplayModeToolStripMenuItem_Click);
                //
				// minimalDisplayModeToolStripMenuItem for toolstrip
				//
                this.tsMinimalDisplayModeToolStripMenuItem.CheckOnClick = true;
				this.tsMinimalDisplayModeToolStripMenuItem.Name = "tsminimalDisplayModeToolStripMenuItem";
				this.tsMinimalDisplayModeToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
				this.tsMinimalDisplayModeToolStripMenuItem.Text = "Minimal";
				this.tsMinimalDisplayModeToolStripMenuItem.Click += new System.EventHandler(this.minimalDisplayModeToolStripMenuItem_Click);
				//
				// compactDisplayModeToolStripMenuItem for toolstrip
				//
                this.tsCompactDisplayModeToolStripMenuItem.CheckOnClick = true;
				this.tsCompactDisplayModeToolStripMenuItem.Name = "tscompactDisplayModeToolStripMenuItem";
				this.tsCompactDisplayModeToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.tsCompactDisplayModeToolStripMenuItem.Text = "Compact";
				this.tsCompactDisplayModeToolStripMenuItem.Click += new System.EventHandler(this.compactDisplayModeToolStripMenuItem_Click);
				//
				// fullDisplayModeToolStripMenuItem for toolstrip
				//
                this.tsFullDisplayModeToolStripMenuItem.CheckOnClick = true;
				this.tsFullDisplayModeToolStripMenuItem.Name = "tsfullDisplayModeToolStripMenuItem";
				this.tsFullDisplayModeToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.tsFullDisplayModeToolStripMenuItem.Text = "Full";
				this.tsFullDisplayModeToolStripMenuItem.Click += new System.EventHandler(this.fullDisplayModeToolStripMenuItem_Click);
				// 
				// toolStripMenuItem9
				// 
				this.toolStripMenuItem9.Name = "toolStripMenuItem9";
				this.toolStripMenuItem9.Size = new System.Drawing.Size(213, 6);
				// 
				// singlePreviewToolStripMenuItem
				// 
				this.singlePreviewToolStripMenuItem.Image = global::WelreVio.Properties.Resources.View_Normal_16px;
				this.singlePreviewToolStripMenuItem.Name = "singlePreviewToolStripMenuItem";
				this.singlePreviewToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.singlePreviewToolStripMenuItem.Text = "Single";
				this.singlePreviewToolStripMenuItem.Click += new System.EventHandler(this.preview_Click);
				// 
				// previews2x2ToolStripMenuItem
				// 
				this.previews2x2ToolStripMenuItem.Image = global::WelreVio.Properties.Resources.View_2x2_16px;
				this.previews2x2ToolStripMenuItem.Name = "previews2x2ToolStripMenuItem";
				this.previews2x2ToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.previews2x2ToolStripMenuItem.Text = "2x2";
				this.previews2x2ToolStripMenuItem.Click += new System.EventHandler(this.preview_Click);
				// 
				// horizontalPreviewsToolStripMenuItem
				// 
				this.horizontalPreviewsToolStripMenuItem.Image = global::WelreVio.Properties.Resources.View_Horiz_16px;
				this.horizontalPreviewsToolStripMenuItem.Name = "horizontalPreviewsToolStripMenuItem";
				this.horizontalPreviewsToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
				this.horizontalPreviewsToolStripMenuItem.Text = "Arrange Horizontal";
				this.horizontalPreviewsToolStripMenuItem.Click += new System.EventHandler(this.preview_Click);
				// 
				// verticalPreviewsToolStripMenuItem
				// 
				this.verticalPreviewsToolStripMenuItem.Image = global::WelreVio.Properties.Resources.View_Vert_16px;
				this.verticalPreviewsToolStripMenuItem.Name = "verticalPreviewsToolStripMenuItem";
				this.verticalPreviewsToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
				this.verticalPreviewsToolStripMenuItem.Text = "Arrange Vertical";
				this.verticalPreviewsToolStripMenuItem.Click += new System.EventHandler(this.preview_Click);
				// 
                // autoPreviewWindowsToolStripMenuItem
                // 
                this.autoPreviewWindowsToolStripMenuItem.Name = "autoPreviewWindowsToolStripMenuItem";
                this.autoPreviewWindowsToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.autoPreviewWindowsToolStripMenuItem.Text = "Open Auto View";
                // 
                // autoPreviewsBySelectionToolStripMenuItem
                //
                this.autoPreviewsBySelectionToolStripMenuItem.Image = global::WelreVio.Properties.Resources.ViewMode_Selection_16px;
                this.autoPreviewsBySelectionToolStripMenuItem.Name = "autoPreviewsBySelectionToolStripMenuItem";
                this.autoPreviewsBySelectionToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.autoPreviewsBySelectionToolStripMenuItem.Text = "Auto Previews By Selection";
                this.autoPreviewsBySelectionToolStripMenuItem.Click += new System.EventHandler(viewSet_Click);
                // 
                // autoPreviewsByMacrofilterToolStripMenuItem
                // 
                this.autoPreviewsByMacrofilterToolStripMenuItem.Image = global::WelreVio.Properties.Resources.ViewMode_Macro_16px;
                this.autoPreviewsByMacrofilterToolStripMenuItem.Name = "autoPreviewsByMacrofilterToolStripMenuItem";
                this.autoPreviewsByMacrofilterToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.autoPreviewsByMacrofilterToolStripMenuItem.Text = "Auto Previews By Macrofilter";
                this.autoPreviewsByMacrofilterToolStripMenuItem.Click += new System.EventHandler(this.viewSet_Click);
                // 
                // hmiPreviewModeToolStripMenuItem
                // 
                this.hmiPreviewModeToolStripMenuItem.Image = global::WelreVio.Properties.Resources.ViewMode_HMI_16px;
                this.hmiPreviewModeToolStripMenuItem.Name = "hmiPreviewModeToolStripMenuiItem";
                this.hmiPreviewModeToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.hmiPreviewModeToolStripMenuItem.Text = "HMI Design Layout";
                this.hmiPreviewModeToolStripMenuItem.Click += new System.EventHandler(this.viewSet_Click);
                //
                // custom1PreviewModeToolStripMenuItem
                //
                this.custom1PreviewModeToolStripMenuItem.Image = global::WelreVio.Properties.Resources.ViewMode_Custom1_16px;
                this.custom1PreviewModeToolStripMenuItem.Name = "user1PreviewModeToolStripMenuiItem";
                this.custom1PreviewModeToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.custom1PreviewModeToolStripMenuItem.Text = "User-defined Preview Layout 1";
                this.custom1PreviewModeToolStripMenuItem.Click += new System.EventHandler(this.viewSet_Click);
                //
                // custom2PreviewModeToolStripMenuItem
                //
                this.custom2PreviewModeToolStripMenuItem.Image = global::WelreVio.Properties.Resources.ViewMode_Custom2_16px;
                this.custom2PreviewModeToolStripMenuItem.Name = "user2PreviewModeToolStripMenuiItem";
                this.custom2PreviewModeToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.custom2PreviewModeToolStripMenuItem.Text = "User-defined Preview Layout 2";
                this.custom2PreviewModeToolStripMenuItem.Click += new System.EventHandler(this.viewSet_Click);
                //
                // custom3PreviewModeToolStripMenuItem
                //
                this.custom3PreviewModeToolStripMenuItem.Image = global::WelreVio.Properties.Resources.ViewMode_Custom3_16px;
                this.custom3PreviewModeToolStripMenuItem.Name = "user3PreviewModeToolStripMenuiItem";
                this.custom3PreviewModeToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
                this.custom3PreviewModeToolStripMenuItem.Text = "User-defined Preview Layout 3";
                this.custom3PreviewModeToolStripMenuItem.Click += new System.EventHandler(this.viewSet_Click);
                // 
				// toolsToolStripMenuItem
				// 
				this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																											this.checkProjectToolStripMenuItem,
                                                                                                            this.toolStripMenuItem17,
                                                                                                            this.manageGenICamDevicesToolStripMenuItem,
																											this.manageGigEVisionDevicesToolStripMenuItem,
                                                                                                            this.toolStripMenuItem18,
                                                                                                            this.runDeepLearningEditorToolStripMenuItem,
                                                                                                            this.toolStripMenuItem13,
                                                                                                            this.macrofiltersPreviewGeneratorToolStripMenuItem,
																											this.toolStripMenuItem14,
                                                                                                            this.hmiUsersEditorToolStripMenuItem,
																											this.toolStripMenuItem15, //-----------------------
									 										this.settingsToolStripMenuItem});
				this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
				this.toolsToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
				this.toolsToolStripMenuItem.Text = "&Tools";
				// 
				// checkProjectToolStripMenuItem
				// 
				this.checkProjectToolStripMenuItem.Image = global::WelreVio.Resources.ProgramEditor.issues;
				this.checkProjectToolStripMenuItem.Name = "checkProjectToolStripMenuItem";
				this.checkProjectToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
				this.checkProjectToolStripMenuItem.Text = "Check Project for Issues...";
                this.checkProjectToolStripMenuItem.Click += new System.EventHandler(this.checkProjectToolStripMenuItem_Click);
                // 
                // manageGenICamDevicesToolStripMenuItem
                // 
                this.manageGenICamDevicesToolStripMenuItem.Image = global::WelreVio.Properties.Resources.SetupGenicamCamera_16;
                this.manageGenICamDevicesToolStripMenuItem.Name = "manageGenICamDevicesToolStripMenuItem";
                this.manageGenICamDevicesToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
                this.manageGenICamDevicesToolStripMenuItem.Text = "Manage GenICam Devices...";
                this.manageGenICamDevicesToolStripMenuItem.Click += new System.EventHandler(this.manageGenICamDevicesToolStripMenuItem_Click);
                // 
                // manageGigEVisionDevicesToolStripMenuItem
                // 
                this.manageGigEVisionDevicesToolStripMenuItem.Image = global::WelreVio.Properties.Resources.SetupGigeCamera_16;
                this.manageGigEVisionDevicesToolStripMenuItem.Name = "manageGigEVisionDevicesToolStripMenuItem";
                this.manageGigEVisionDevicesToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
                this.manageGigEVisionDevicesToolStripMenuItem.Text = "Manage GigE Vision Devices...";
                this.manageGigEVisionDevicesToolStripMenuItem.Click += new System.EventHandler(this.manageGigEVisionDevicesToolStripMenuItem_Click);
                // 
                // toolStripMenuItem18
                // 
                this.toolStripMenuItem18.Name = "toolStripMenuItem18";
                this.toolStripMenuItem18.Size = new System.Drawing.Size(237, 6);
                // 
                // runDeepLearningEditorToolStripMenuItem
                //
                this.runDeepLearningEditorToolStripMenuItem.Image = global::WelreVio.Properties.Resources.DeepLearningIcon;
                this.runDeepLearningEditorToolStripMenuItem.Name = "runDeepLearningEditorToolStripMenuItem";
                this.runDeepLearningEditorToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
                this.runDeepLearningEditorToolStripMenuItem.Text = "Run Deep Learning Editor...";
                this.runDeepLearningEditorToolStripMenuItem.Click += new System.EventHandler(this.runDeepLearningEditorToolStripMenuItem_Click);
                // 
                // toolStripMenuItem13
                // 
				this.toolStripMenuItem13.Name = "toolStripMenuItem13";
				this.toolStripMenuItem13.Size = new System.Drawing.Size(237, 6);
				// 
				// macrofiltersPreviewGeneratorToolStripMenuItem
				// 
				this.macrofiltersPreviewGeneratorToolStripMenuItem.Name = "macrofiltersPreviewGeneratorToolStripMenuItem";
				this.macrofiltersPreviewGeneratorToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
				this.macrofiltersPreviewGeneratorToolStripMenuItem.Text = "Macrofilter Preview Generator...";
				this.macrofiltersPreviewGeneratorToolStripMenuItem.Click += new System.EventHandler(this.macrofiltersPreviewGeneratorToolStripMenuItem_Click);
                // 
				// toolStripMenuItem14
				// 
				this.toolStripMenuItem14.Name = "toolStripMenuItem14";
				this.toolStripMenuItem14.Size = new System.Drawing.Size(237, 6);
				// 
                // hmiUsersEditorToolStripMenuItem
                // 
                this.hmiUsersEditorToolStripMenuItem.Name = "hmiUsersEditorToolStripMenuItem";
                this.hmiUsersEditorToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
                this.hmiUsersEditorToolStripMenuItem.Click += new System.EventHandler(this.hmiUsersEditorToolStripMenuItem_Click);
                // 
                // toolStripMenuItem15
				// 
				this.toolStripMenuItem15.Name = "toolStripMenuItem15";
				this.toolStripMenuItem15.Size = new System.Drawing.Size(237, 6);
                // 
                // toolStripMenuItem17
                // 
                this.toolStripMenuItem17.Name = "toolStripMenuItem15";
                this.toolStripMenuItem17.Size = new System.Drawing.Size(237, 6);
                // 
				// settingsToolStripMenuItem
				// 
				this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
				this.settingsToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
				this.settingsToolStripMenuItem.Text = "Settings...";
				this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
				// 
				// helpToolStripMenuItem
				// 
                this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                            this.viewHelpToolStripMenuItem,
                                                                                                            this.viewTutorialToolStripMenuItem,
                                                                                                            this.toolStripMenuItem11,
                                                                                                            this.messageToSupportToolStripMenuItem,
                                                                                                            this.downloadRemoteSupportClientToolStripMenuItem,
                                                                                                            this.toolStripMenuItem10,
                                                                                                            this.licencesManagerToolStripMenuItem,
                                                                                                            this.toolStripMenuItem12,
                                                                                                            this.checkForUpdatesToolStripMenuItem,
                                                                                                            this.aboutToolStripMenuItem });

				this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
				this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
				this.helpToolStripMenuItem.Text = "&Help";
				// 
				// viewHelpToolStripMenuItem
				// 
				this.viewHelpToolStripMenuItem.Image = global::WelreVio.Properties.Resources.help_main_16px;
				this.viewHelpToolStripMenuItem.Name = "viewHelpToolStripMenuItem";
				this.viewHelpToolStripMenuItem.ShortcutKeyDisplayString = "F1";
				this.viewHelpToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
				this.viewHelpToolStripMenuItem.Text = "View Help...";
				this.viewHelpToolStripMenuItem.Click += new System.EventHandler(this.viewHelp_Click);
                // 
                // openTutorialToolStripMenuItem2
                // 
                this.openTutorialToolStripMenuItem2.Name = "openTutorialToolStripMenuItem2";
                this.openTutorialToolStripMenuItem2.Size = new System.Drawing.Size(165, 28);
                this.openTutorialToolStripMenuItem2.Text = "Open Tutorial...";
                this.openTutorialToolStripMenuItem2.Click += new System.EventHandler(this.openTutorial_Click);
                // 
                // showDataDirectoryToolStripMenuItem
                // 
                this.showDataDirectoryToolStripMenuItem.Name = "showDataDirectoryToolStripMenuItem";
                this.showDataDirectoryToolStripMenuItem.Size = new System.Drawing.Size(300, 12);
                this.showDataDirectoryToolStripMenuItem.Text = "Show directory with tutorial images...";
                this.showDataDirectoryToolStripMenuItem.Click += new System.EventHandler(this.showDataDirectory_Click);
                // 
                // openPrintableTutorialToolStripMenuItem
                // 
                this.openPrintableTutorialToolStripMenuItem.Name = "openPrintableTutorialToolStripMenuItem";
                this.openPrintableTutorialToolStripMenuItem.Size = new System.Drawing.Size(300, 12);
                this.openPrintableTutorialToolStripMenuItem.Text = "Open Printable Version...";
                this.openPrintableTutorialToolStripMenuItem.Click += new System.EventHandler(this.openPrintableTutorial_Click);

                // 
				// viewTutorialToolStripMenuItem
				// 
				this.viewTutorialToolStripMenuItem.Name = "viewTutorialToolStripMenuItem";
				this.viewTutorialToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
				this.viewTutorialToolStripMenuItem.Text = "Tutorial";
				this.viewTutorialToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                    this.openTutorialToolStripMenuItem2,
                    this.showDataDirectoryToolStripMenuItem,
                    this.openPrintableTutorialToolStripMenuItem });

				//
				// toolStripMenuItem11
				//
				this.toolStripMenuItem11.Name = "toolStripMenuItem11";
				this.toolStripMenuItem11.Size = new System.Drawing.Size(235, 6);
				// 
				// messageToSupportToolStripMenuItem
				// 
				this.messageToSupportToolStripMenuItem.Image = global::WelreVio.Properties.Resources.send_message_16px;
				this.messageToSupportToolStripMenuItem.Name = "messageToSupportToolStripMenuItem";
				this.messageToSupportToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
				this.messageToSupportToolStripMenuItem.Text = "Message to Support";
				this.messageToSupportToolStripMenuItem.Click += new System.EventHandler(this.sendMessage_Click);
                //
                // downloadRemoteSupportClientToolStripMenuItem
                //
                this.downloadRemoteSupportClientToolStripMenuItem.Name = "downloadRemoteSupportClientToolStripMenuItem";
                this.downloadRemoteSupportClientToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
                this.downloadRemoteSupportClientToolStripMenuItem.Text = "Download Remote Support Client...";
                this.downloadRemoteSupportClientToolStripMenuItem.Click += new System.EventHandler(this.downloadRemoteSupportClient_Click);
				// 
				// toolStripMenuItem10
				// 
				this.toolStripMenuItem10.Name = "toolStripMenuItem10";
				this.toolStripMenuItem10.Size = new System.Drawing.Size(235, 6);
				// 
				// licencesManagerToolStripMenuItem
				// 
				this.licencesManagerToolStripMenuItem.Image = global::WelreVio.Properties.Resources.pass;
				this.licencesManagerToolStripMenuItem.Name = "licencesManagerToolStripMenuItem";
				this.licencesManagerToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
				this.licencesManagerToolStripMenuItem.Text = "License Manager...";
				this.licencesManagerToolStripMenuItem.Click += new System.EventHandler(this.licencesManager_Click);
				// 
				// toolStripMenuItem12
				// 
				this.toolStripMenuItem12.Name = "toolStripMenuItem12";
				this.toolStripMenuItem12.Size = new System.Drawing.Size(235, 6);

				// 
				// aboutToolStripMenuItem
				// 
				this.aboutToolStripMenuItem.Image = global::WelreVio.Properties.Resources.help_16px;
				this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
				this.aboutToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
				this.aboutToolStripMenuItem.Text = "About WelreVio...";
				this.aboutToolStripMenuItem.Click += new System.EventHandler(this.about_Click);
				// 
				// userLeverIndicatorMenuItem
				// 
                this.userLeverIndicatorMenuItem.Alignment = ToolStripItemAlignment.Right;
                this.userLeverIndicatorMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                                this.userLevelBasicMenuItem,
                                                                                                                this.userLevelAdvancedMenuItem,
                                                                                                                this.userLevelExpertMenuItem });

                this.userLeverIndicatorMenuItem.Image = global::WelreVio.Properties.Resources.user;
                this.userLeverIndicatorMenuItem.Name = "userLeverIndicatorMenuItem";
                this.userLeverIndicatorMenuItem.Size = new System.Drawing.Size(67, 20);
                this.userLeverIndicatorMenuItem.Text = "Expert";
                this.userLeverIndicatorMenuItem.ToolTipText = "Complexity Level";

                //
                // userLevelBasicMenuItem
                // 
                this.userLevelBasicMenuItem.Name = "userLevelBasicMenuItem";
                this.userLevelBasicMenuItem.Size = new System.Drawing.Size(127, 22);
                this.userLevelBasicMenuItem.Text = "&Basic";
            this.userLevelBasicMenuItem.Click += new System.EventHandler(this.userLevelBasicMenuItem_Click);
                //
                // userLevelAdvancedMenuItem
                // 
                this.userLevelAdvancedMenuItem.Name = "userLevelAdvancedMenuItem";
                this.userLevelAdvancedMenuItem.Size = new System.Drawing.Size(127, 22);
                this.userLevelAdvancedMenuItem.Text = "&Advanced";
                this.userLevelAdvancedMenuItem.Click += new System.EventHandler(this.userLevelAdvancedMenuItem_Click);
                //
                // userLevelExpertMenuItem
                // 
                this.userLevelExpertMenuItem.Name = "userLevelExpertMenuItem";
                this.userLevelExpertMenuItem.Size = new System.Drawing.Size(127, 22);
                this.userLevelExpertMenuItem.Text = "&Expert";
                this.userLevelExpertMenuItem.Click += new System.EventHandler(this.userLevelExpertMenuItem_Click);

                // editionWarningsLabel
                // 
                this.editionWarningsLabel.AutoSize = true;
                this.editionWarningsLabel.Alignment = ToolStripItemAlignment.Right;
                this.editionWarningsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
                this.editionWarningsLabel.ForeColor = System.Drawing.Color.Red;
                this.editionWarningsLabel.Name = "editionWarningsLabel";
                this.editionWarningsLabel.Text = "";


                //
                // toolStripSeparatorBetweenUserLevelAndLanguage
                //
                this.toolStripSeparatorBetweenUserLevelAndLanguage.Name = "toolStripSeparatorBetweenUserLevelAndLanguage";
                this.toolStripSeparatorBetweenUserLevelAndLanguage.Size = new System.Drawing.Size(5, 20);
                this.toolStripSeparatorBetweenUserLevelAndLanguage.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;

                //
                // languageIndicatorMenuItem
                //
                this.languageIndicatorMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
                this.languageIndicatorMenuItem.Margin = new Padding(0, 0, 3, 0);
                this.languageIndicatorMenuItem.Name = "languageIndicatorMenuItem";
                this.languageIndicatorMenuItem.Size = new Size(20, 20);
                this.languageIndicatorMenuItem.ToolTipText = "Language";
                this.languageIndicatorMenuItem.DropDownOpening += LanguageIndicatorMenuItemOnDropDownOpening;
                this.languageIndicatorMenuItem.Image = global::WelreVio.Properties.Resources.world_16x16;
                //
                // topToolStrip
                // 
                this.topToolStrip.AutoSize = true;
                this.topToolStrip.Dock = DockStyle.None;
                this.topToolStrip.ImageScalingSize = new System.Drawing.Size(22, 22);
                this.topToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                    this.newToolStripButton,
                    this.openToolStripButton,
                    this.saveToolStripButton,
                    this.toolStripSeparator2,
                    this.undoToolStripButton,
                    this.redoToolStripButton,
                    this.undoToolStripSeparator,
                    this.startupMacroToolStripComboBox,
                    this.runModeDropDownButton,
                    this.runModeSeparator,
                    this.runToolStripButton,
                    this.iterateToolStripButton,
                    this.pauseToolStripButton,
                    this.stopToolStripButton,
                    this.iterateBackToolStripButton,
                    this.toolStripSeparator1,
                    this.iterateMacroToolStripButton,
                    this.stepOverToolStripButton,
                    this.stepIntoToolStripButton,
                    this.stepOutToolStripButton,
                    this.toolStripSeparator3,
                    this.diagnosticModeToolStripButton,
                    this.statsToolStripButton,
                    this.toolStripSeparator6,
                    this.userDefinedPreviews1ToolStripButton,
                    this.userDefinedPreviews2ToolStripButton,
                    this.userDefinedPreviews3ToolStripButton,
                    this.autoPreviewsBySelectionToolStripButton,
                    this.autoPreviewsByMacrofilterToolStripButton,
                    this.hmiPreviewModeToolStripButton,
								this.toolStripSeparator8,
                    this.singlePreviewToolStripButton,
                    this.previews2x2ToolStripButton,
                    this.horizontalPreviewsToolStripButton,
                    this.verticalPreviewsToolStripButton,
                    this.hmiDesginerToolStripButton,
                    this.toolStripSeparator9,
                    this.messageToSupportToolStripButton,
                    this.viewHelpToolStripButton});
				this.topToolStrip.Location = new System.Drawing.Point(3, 24);
                this.topToolStrip.Name = "topToolStrip";
                this.topToolStrip.Size = new System.Drawing.Size(918, 29);
            this.topToolStrip.TabIndex = 1;
				// 
				// newToolStripButton
				// 
                this.newToolStripButton.AutoToolTip = false;
                this.newToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.newToolStripButton.Image = global::WelreVio.Properties.Resources.file_new_22px;
                this.newToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.newToolStripButton.Name = "newToolStripButton";
                this.newToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
                this.newToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.newToolStripButton.Text = "New";
				this.newToolStripButton.ToolTipText = "New";
				this.newToolStripButton.Click += new EventHandler(this.new_Click);
				// 
				// openToolStripButton
				// 
				this.openToolStripButton.AutoToolTip = false;
				this.openToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.openToolStripButton.DropDownItems.AddRange(new ToolStripItem[] {
                                                                                        this.openToolStripMenuItem1,
                                                                                        this.openExampleToolStripMenuItem1,
                                                                                        this.openDeepLearningExampleToolStripMenuItem1,
                                                                                        this.openTutorialToolStripMenuItem1});

                this.openToolStripButton.Image = global::WelreVio.Properties.Resources.file_open_22px;
				this.openToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.openToolStripButton.Name = "openToolStripButton";
                this.openToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.openToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.openToolStripButton.Text = "Open";
				this.openToolStripButton.ButtonClick += new EventHandler(this.open_Click);
				//
				// openToolStripMenuItem1
				//
                this.openToolStripMenuItem1.Image = global::WelreVio.Properties.Resources.file_open_22px;
				this.openToolStripMenuItem1.Name = "openToolStripMenuItem1";
				this.openToolStripMenuItem1.Size = new System.Drawing.Size(165, 28);
				this.openToolStripMenuItem1.Text = "Open...";
				this.openToolStripMenuItem1.Click += new System.EventHandler(this.open_Click);
				//
				// openExampleToolStripMenuItem1
				//
				this.openExampleToolStripMenuItem1.Image = global::WelreVio.Properties.Resources.example_open_22px;
				this.openExampleToolStripMenuItem1.Name = "openExampleToolStripMenuItem1";
				this.openExampleToolStripMenuItem1.Size = new System.Drawing.Size(165, 28);
				this.openExampleToolStripMenuItem1.Text = "Open Example...";
				this.openExampleToolStripMenuItem1.Click += new System.EventHandler(this.openExample_Click);
				// 
				// openDeepLearningExampleToolStripMenuItem1
				//
                this.openDeepLearningExampleToolStripMenuItem1.Image = global::WelreVio.Properties.Resources.example_open_22px;
                this.openDeepLearningExampleToolStripMenuItem1.Name = "openDeepLearningExampleToolStripMenuItem1";
                this.openDeepLearningExampleToolStripMenuItem1.Size = new System.Drawing.Size(165, 28);
                this.openDeepLearningExampleToolStripMenuItem1.Text = "Open Deep Learning Example...";
                this.openDeepLearningExampleToolStripMenuItem1.Click += new System.EventHandler(this.openDeepLearningExample_Click);
                this.openDeepLearningExampleToolStripMenuItem1.Visible = false;

                // 
				// openTutorialToolStripMenuItem1
				// 
				this.openTutorialToolStripMenuItem1.Image = global::WelreVio.Properties.Resources.tutorial_open_22px;
                this.openTutorialToolStripMenuItem1.Name = "openTutorialToolStripMenuItem1";
				this.openTutorialToolStripMenuItem1.Size = new System.Drawing.Size(165, 28);
				this.openTutorialToolStripMenuItem1.Text = "Open Tutorial...";
				this.openTutorialToolStripMenuItem1.Click += new System.EventHandler(this.openTutorial_Click);
				// 
				// saveToolStripButton
				// 
				this.saveToolStripButton.AutoToolTip = false;
				this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.saveToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																											   this.saveToolStripMenuItem1,
																											   this.saveAsToolStripMenuItem1});
                this.saveToolStripButton.Image = global::WelreVio.Properties.Resources.file_save_22px;
				this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.saveToolStripButton.Name = "saveToolStripButton";
                this.saveToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.saveToolStripButton.Size = new System.Drawing.Size(37, 26);
				this.saveToolStripButton.Text = "Save";
				this.saveToolStripButton.ButtonClick += new EventHandler(this.save_Click);
                
                // 
				// saveToolStripMenuItem1
				// 
                this.saveToolStripMenuItem1.Image = global::WelreVio.Properties.Resources.file_save_22px;
                this.saveToolStripMenuItem1.Name = "saveToolStripMenuItem1";
                this.saveToolStripMenuItem1.Size = new System.Drawing.Size(158, 28);
                this.saveToolStripMenuItem1.Text = "Save";
                this.saveToolStripMenuItem1.Click += new System.EventHandler(this.save_Click);
				// 
				// saveAsToolStripMenuItem1
				// 
                this.saveAsToolStripMenuItem1.Image = global::WelreVio.Properties.Resources.file_save_as_22px;
                this.saveAsToolStripMenuItem1.Name = "saveAsToolStripMenuItem1";
                this.saveAsToolStripMenuItem1.Size = new System.Drawing.Size(158, 28);
                this.saveAsToolStripMenuItem1.Text = "Save As...";
                this.saveAsToolStripMenuItem1.Click += new System.EventHandler(this.saveAs_Click);
				// 
				// toolStripSeparator2
				// 
				this.toolStripSeparator2.Name = "toolStripSeparator2";
                this.toolStripSeparator2.Size = new System.Drawing.Size(6, 29);
				// 
				// undoToolStripButton
				// 
				this.undoToolStripButton.AutoToolTip = false;
				this.undoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.undoToolStripButton.Enabled = false;
                this.undoToolStripButton.Image = global::WelreVio.Properties.Resources.undo_22px;
				this.undoToolStripButton.Name = "undoToolStripButton";
                this.undoToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.undoToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.undoToolStripButton.Text = "Undo";
				this.undoToolStripButton.Click += new EventHandler(this.undo_Click);
				// 
				// redoToolStripButton
				// 
				this.redoToolStripButton.AutoToolTip = false;
				this.redoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.redoToolStripButton.Enabled = false;
                this.redoToolStripButton.Image = global::WelreVio.Properties.Resources.redo_22px;
				this.redoToolStripButton.Name = "redoToolStripButton";
                this.redoToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.redoToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.redoToolStripButton.Text = "Redo";
				this.redoToolStripButton.Click += new EventHandler(this.redo_Click);
				// 				
				// undoToolStripSeparator
				// 
				this.undoToolStripSeparator.Name = "undoToolStripSeparator";
                this.undoToolStripSeparator.Size = new System.Drawing.Size(6, 29);
                //
				// startupMacroToolStripComboBox
				//

                this.startupMacroToolStripComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				this.startupMacroToolStripComboBox.DropDownWidth = 170;
				this.startupMacroToolStripComboBox.IntegralHeight = false;
                this.startupMacroToolStripComboBox.MaxDropDownItems = 16;
				this.startupMacroToolStripComboBox.Name = "startupMacroToolStripComboBox";
                this.startupMacroToolStripComboBox.Padding = new Padding(0, 0, 2, 0);
                this.startupMacroToolStripComboBox.Size = new System.Drawing.Size(128, 29);
                this.startupMacroToolStripComboBox.ToolTipText = "Primary Worker Task";
                this.startupMacroToolStripComboBox.DropDown += new System.EventHandler(this.startupMacroToolStripComboBox_DropDown);
                this.startupMacroToolStripComboBox.SelectedIndexChanged += new System.EventHandler(this.startupMacroToolStripComboBox_SelectedIndexChanged);
                //
                // runModeDropDownButton
                //
                this.runModeDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
                this.runModeDropDownButton.DropDownItems.AddRange(new ToolStripItem[] {
                    this.runAllModeMenuItem,
                    this.runOneModeMenuItem
                });
                this.runModeDropDownButton.Image = global::WelreVio.Properties.Resources.program_run_many_22px;
                this.runModeDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.runModeDropDownButton.Name = "runModeDropDownButton";
                this.runModeDropDownButton.Size = new System.Drawing.Size(34, 28);
                this.runModeDropDownButton.Visible = false;
                this.runOneModeMenuItem.Name = "runOneModeMenuItem";
                this.runOneModeMenuItem.Image = global::WelreVio.Properties.Resources.program_run_one_22px;
                this.runOneModeMenuItem.Size = new System.Drawing.Size(224, 26);
                this.runOneModeMenuItem.Text = "Run One Worker";
                this.runOneModeMenuItem.Click += new System.EventHandler(this.ProgramRunModeButton_Click);
                this.runAllModeMenuItem.Name = "runAllModeMenuItem";
                this.runAllModeMenuItem.Image = global::WelreVio.Properties.Resources.program_run_many_22px;
                this.runAllModeMenuItem.Size = new System.Drawing.Size(224, 26);
                this.runAllModeMenuItem.Text = "Run All Workers";
                this.runAllModeMenuItem.Click += new System.EventHandler(this.ProgramRunModeButton_Click);
                //
                // runModeSeparator
                //
                this.runModeSeparator.Name = "runModeSeparator";
                this.runModeSeparator.Size = new Size(6, 31);
                this.runModeSeparator.Visible = false;
				// 
				// iterateBackToolStripButton
				// 
				this.iterateBackToolStripButton.AutoToolTip = false;
				this.iterateBackToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.iterateBackToolStripButton.Image = global::WelreVio.Properties.Resources.program_iterateProgramBack_22px;
				this.iterateBackToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.iterateBackToolStripButton.Name = "iterateBackToolStripButton";
                this.iterateBackToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.iterateBackToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.iterateBackToolStripButton.Text = "Run current loop, reversing direction of enumeration";
				this.iterateBackToolStripButton.Click += new EventHandler(this.IterateProgramBack);
				// 
				// runToolStripButton
				// 
				this.runToolStripButton.AutoToolTip = false;
				this.runToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.runToolStripButton.Image = global::WelreVio.Properties.Resources.program_run_22px;
				this.runToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.runToolStripButton.Name = "runToolStripButton";
                this.runToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.runToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.runToolStripButton.Text = "Run";
				this.runToolStripButton.Click += new EventHandler(this.Run);
				// 
				// iterateToolStripButton
				// 
				this.iterateToolStripButton.AutoToolTip = false;
				this.iterateToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.iterateToolStripButton.Image = global::WelreVio.Properties.Resources.program_iterateProgram_22px;
				this.iterateToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.iterateToolStripButton.Name = "iterateToolStripButton";
                this.iterateToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.iterateToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.iterateToolStripButton.Text = "Run current loop";
				this.iterateToolStripButton.Click += new EventHandler(this.IterateProgramForward);
				// 
				// pauseToolStripButton
				// 
				this.pauseToolStripButton.AutoToolTip = false;
				this.pauseToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.pauseToolStripButton.Image = global::WelreVio.Properties.Resources.program_pause_22px;
				this.pauseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.pauseToolStripButton.Name = "pauseToolStripButton";
                this.pauseToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.pauseToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.pauseToolStripButton.Text = "Pause";
				this.pauseToolStripButton.Click += new EventHandler(this.Pause);
				// 
				// stopToolStripButton
				// 
				this.stopToolStripButton.AutoToolTip = false;
				this.stopToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.stopToolStripButton.Image = global::WelreVio.Properties.Resources.program_stop_22px;
				this.stopToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.stopToolStripButton.Name = "stopToolStripButton";
                this.stopToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.stopToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.stopToolStripButton.Text = "Stop";
				this.stopToolStripButton.Click += new EventHandler(this.Stop);
				// 
				// toolStripSeparator1
				// 
				this.toolStripSeparator1.Name = "toolStripSeparator1";
                this.toolStripSeparator1.Size = new System.Drawing.Size(6, 29);
				// 
				// iterateMacroToolStripButton
				// 
				this.iterateMacroToolStripButton.AutoToolTip = false;
				this.iterateMacroToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.iterateMacroToolStripButton.Image = global::WelreVio.Properties.Resources.program_iterateCurrentMacro_22px;
				this.iterateMacroToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.iterateMacroToolStripButton.Name = "iterateMacroToolStripButton";
                this.iterateMacroToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.iterateMacroToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.iterateMacroToolStripButton.Text = "Run current macro";
				this.iterateMacroToolStripButton.Click += new EventHandler(this.IterateCurrentMacro);
				// 
                // stepOverToolStripButton
                // 
                this.stepOverToolStripButton.AutoToolTip = false;
                this.stepOverToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.stepOverToolStripButton.Image = global::WelreVio.Properties.Resources.program_stepOver_22px;
                this.stepOverToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.stepOverToolStripButton.Name = "stepOverToolStripButton";
                this.stepOverToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
                this.stepOverToolStripButton.Size = new System.Drawing.Size(28, 26);
                this.stepOverToolStripButton.Text = "Step Over";
                this.stepOverToolStripButton.Click += new EventHandler(this.Step);
                // 
                // stepIntoToolStripButton
                // 
                this.stepIntoToolStripButton.AutoToolTip = false;
                this.stepIntoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.stepIntoToolStripButton.Image = global::WelreVio.Properties.Resources.program_stepInto_22px;
                this.stepIntoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.stepIntoToolStripButton.Name = "stepIntoToolStripButton";
                this.stepIntoToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
                this.stepIntoToolStripButton.Size = new System.Drawing.Size(28, 26);
                this.stepIntoToolStripButton.Text = "Step Into";
                this.stepIntoToolStripButton.Click += new EventHandler(this.Step);
                // 
                // stepOutToolStripButton
                // 
                this.stepOutToolStripButton.AutoToolTip = false;
                this.stepOutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.stepOutToolStripButton.Image = global::WelreVio.Properties.Resources.program_stepOut_22px;
                this.stepOutToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.stepOutToolStripButton.Name = "stepOutToolStripButton";
                this.stepOutToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
                this.stepOutToolStripButton.Size = new System.Drawing.Size(28, 26);
                this.stepOutToolStripButton.Text = "Step Out";
                this.stepOutToolStripButton.Click += new EventHandler(this.Step);
                // 
                // toolStripSeparator8
                // 
                this.toolStripSeparator8.Name = "toolStripSeparator8";
                this.toolStripSeparator8.Size = new System.Drawing.Size(6, 29);

				// 
				// hmiDesginerToolStripButton
				// 
				this.hmiDesginerToolStripButton.AutoToolTip = false;
				this.hmiDesginerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.hmiDesginerToolStripButton.Image = global::WelreVio.Properties.Resources.View_HMI_22px;
				this.hmiDesginerToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.hmiDesginerToolStripButton.Name = "hmiDesginerToolStripButton";
                this.hmiDesginerToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.hmiDesginerToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.hmiDesginerToolStripButton.Text = "HMI";
				this.hmiDesginerToolStripButton.Click += new System.EventHandler(this.buttonHMI_Click);
				// 
				// toolStripSeparator3
				// 
				this.toolStripSeparator3.Name = "toolStripSeparator3";
                this.toolStripSeparator3.Size = new System.Drawing.Size(6, 29);
				//
				//diagnosticModeToolStripButton
				//
				this.diagnosticModeToolStripButton.AutoToolTip = false;
				this.diagnosticModeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.diagnosticModeToolStripButton.Image = global::WelreVio.Properties.Resources.mode_diagnostics_22px;
				this.diagnosticModeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.diagnosticModeToolStripButton.Name = "diagnosticModeToolStripButton";
                this.diagnosticModeToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.diagnosticModeToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.diagnosticModeToolStripButton.Text = "Diagnostic Mode";
                this.diagnosticModeToolStripButton.Click += new System.EventHandler(this.diagnosticModeToolStripButton_Click);
				// 
				// statsToolStripButton
				// 
				this.statsToolStripButton.AutoToolTip = false;
				this.statsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.statsToolStripButton.Image = global::WelreVio.Properties.Resources.statistics_22px;
				this.statsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.statsToolStripButton.Name = "statsToolStripButton";
                this.statsToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.statsToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.statsToolStripButton.Text = "Execution Statistics";
				this.statsToolStripButton.Click += new EventHandler(this.OpenExecutionStats);
				// 
				// toolStripSeparator6
				// 
				this.toolStripSeparator6.Name = "toolStripSeparator6";
                this.toolStripSeparator6.Size = new System.Drawing.Size(6, 29);
				// 
				// singlePreviewToolStripButton
				// 
				this.singlePreviewToolStripButton.AutoToolTip = false;
				this.singlePreviewToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.singlePreviewToolStripButton.Image = global::WelreVio.Properties.Resources.View_Normal_22px;
				this.singlePreviewToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.singlePreviewToolStripButton.Name = "singlePreviewToolStripButton";
                this.singlePreviewToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.singlePreviewToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.singlePreviewToolStripButton.Text = "Single Preview";
				this.singlePreviewToolStripButton.Click += new System.EventHandler(this.preview_Click);
				// 
				// previews2x2ToolStripButton
				// 
				this.previews2x2ToolStripButton.AutoToolTip = false;
				this.previews2x2ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.previews2x2ToolStripButton.Image = global::WelreVio.Properties.Resources.View_2x2_22px;
				this.previews2x2ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.previews2x2ToolStripButton.Name = "previews2x2ToolStripButton";
                this.previews2x2ToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.previews2x2ToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.previews2x2ToolStripButton.Text = "Previews 2x2";
				this.previews2x2ToolStripButton.Click += new System.EventHandler(this.preview_Click);
				// 
				// horizontalPreviewsToolStripButton
				// 
				this.horizontalPreviewsToolStripButton.AutoToolTip = false;
				this.horizontalPreviewsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.horizontalPreviewsToolStripButton.Image = global::WelreVio.Properties.Resources.View_Horiz_22px;
				this.horizontalPreviewsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.horizontalPreviewsToolStripButton.Name = "horizontalPreviewsToolStripButton";
                this.horizontalPreviewsToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.horizontalPreviewsToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.horizontalPreviewsToolStripButton.Text = "Previews Splited Horizontaly";
				this.horizontalPreviewsToolStripButton.Click += new System.EventHandler(this.preview_Click);
				// 
				// verticalPreviewsToolStripButton
				// 
				this.verticalPreviewsToolStripButton.AutoToolTip = false;
				this.verticalPreviewsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.verticalPreviewsToolStripButton.Image = global::WelreVio.Properties.Resources.View_Vert_22px;
				this.verticalPreviewsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.verticalPreviewsToolStripButton.Name = "verticalPreviewsToolStripButton";
                this.verticalPreviewsToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.verticalPreviewsToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.verticalPreviewsToolStripButton.Text = "Previews Splited Verticaly";
				this.verticalPreviewsToolStripButton.Click += new System.EventHandler(this.preview_Click);
				// 
				// autoPreviewsBySelectionToolStripButton
				// 
				this.autoPreviewsBySelectionToolStripButton.AutoToolTip = false;
				this.autoPreviewsBySelectionToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.autoPreviewsBySelectionToolStripButton.Image = global::WelreVio.Properties.Resources.ViewMode_Selection_22px;
				this.autoPreviewsBySelectionToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.autoPreviewsBySelectionToolStripButton.Name = "autoPreviewsBySelectionToolStripButton";
                this.autoPreviewsBySelectionToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.autoPreviewsBySelectionToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.autoPreviewsBySelectionToolStripButton.Text = "Auto Previews by Selection";
				this.autoPreviewsBySelectionToolStripButton.Click += new System.EventHandler(this.viewSet_Click);
                // 
                // autoPreviewsByMacrofilterToolStripButton
                // 
                this.autoPreviewsByMacrofilterToolStripButton.AutoToolTip = false;
                this.autoPreviewsByMacrofilterToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.autoPreviewsByMacrofilterToolStripButton.Image = global::WelreVio.Properties.Resources.ViewMode_Macro_22px;
                this.autoPreviewsByMacrofilterToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.autoPreviewsByMacrofilterToolStripButton.Name = "autoPreviewsByMacrofilterToolStripButton";
                this.autoPreviewsByMacrofilterToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
                this.autoPreviewsByMacrofilterToolStripButton.Size = new System.Drawing.Size(28, 26);
                this.autoPreviewsByMacrofilterToolStripButton.Text = "Auto Previews By Macrofilter";
                this.autoPreviewsByMacrofilterToolStripButton.Click += new System.EventHandler(this.viewSet_Click);
                // 
                // hmiPreviewModeToolStripButton
                // 
                this.hmiPreviewModeToolStripButton.AutoToolTip = false;
                this.hmiPreviewModeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.hmiPreviewModeToolStripButton.Image = global::WelreVio.Properties.Resources.ViewMode_HMI_22px;
                this.hmiPreviewModeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.hmiPreviewModeToolStripButton.Name = "hmiPreviewModeToolStripButton";
                this.hmiPreviewModeToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
                this.hmiPreviewModeToolStripButton.Size = new System.Drawing.Size(28, 26);
                this.hmiPreviewModeToolStripButton.Text = "HMI Design Layout";
                this.hmiPreviewModeToolStripButton.Click += new System.EventHandler(this.viewSet_Click);
                //
                // userDefinedPreviews1ToolStripButton
                //
                this.userDefinedPreviews1ToolStripButton.AutoToolTip = false;
                this.userDefinedPreviews1ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.userDefinedPreviews1ToolStripButton.Image = global::WelreVio.Properties.Resources.ViewMode_Custom1_22px;
                this.userDefinedPreviews1ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.userDefinedPreviews1ToolStripButton.Name = "userDefinedPreviews1ToolStripButton";
                this.userDefinedPreviews1ToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
                this.userDefinedPreviews1ToolStripButton.Size = new System.Drawing.Size(28, 26);
                this.userDefinedPreviews1ToolStripButton.Text = "User-defined Previews 1";
                this.userDefinedPreviews1ToolStripButton.Click += new System.EventHandler(this.viewSet_Click);
                //
                // userDefinedPreviews2ToolStripButton
                //
                this.userDefinedPreviews2ToolStripButton.AutoToolTip = false;
                this.userDefinedPreviews2ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.userDefinedPreviews2ToolStripButton.Image = global::WelreVio.Properties.Resources.ViewMode_Custom2_22px;
                this.userDefinedPreviews2ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.userDefinedPreviews2ToolStripButton.Name = "userDefinedPreviews2ToolStripButton";
                this.userDefinedPreviews2ToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
                this.userDefinedPreviews2ToolStripButton.Size = new System.Drawing.Size(28, 26);
                this.userDefinedPreviews2ToolStripButton.Text = "User-defined Previews 2";
                this.userDefinedPreviews2ToolStripButton.Click += new System.EventHandler(this.viewSet_Click);
                //
                // userDefinedPreviews3ToolStripButton
                //
                this.userDefinedPreviews3ToolStripButton.AutoToolTip = false;
                this.userDefinedPreviews3ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.userDefinedPreviews3ToolStripButton.Image = global::WelreVio.Properties.Resources.ViewMode_Custom3_22px;
                this.userDefinedPreviews3ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.userDefinedPreviews3ToolStripButton.Name = "userDefinedPreviews3ToolStripButton";
                this.userDefinedPreviews3ToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
                this.userDefinedPreviews3ToolStripButton.Size = new System.Drawing.Size(28, 26);
                this.userDefinedPreviews3ToolStripButton.Text = "User-defined Previews 3";
                this.userDefinedPreviews3ToolStripButton.Click += new System.EventHandler(this.viewSet_Click);
                //
                // toolStripSeparator9
                //
                this.toolStripSeparator9.Name = "toolStripSeparator9";
                this.toolStripSeparator9.Size = new System.Drawing.Size(6, 29);
                // 
				// messageToSupportToolStripButton
				// 
				this.messageToSupportToolStripButton.AutoToolTip = false;
				this.messageToSupportToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.messageToSupportToolStripButton.Image = global::WelreVio.Properties.Resources.send_message_22px;
				this.messageToSupportToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.messageToSupportToolStripButton.Name = "messageToSupportToolStripButton";
                this.messageToSupportToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.messageToSupportToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.messageToSupportToolStripButton.Text = "Message to Support";
				this.messageToSupportToolStripButton.Click += new System.EventHandler(this.sendMessage_Click);
				// 
				// viewHelpToolStripButton
				// 
				this.viewHelpToolStripButton.AutoToolTip = false;
				this.viewHelpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.viewHelpToolStripButton.Image = global::WelreVio.Properties.Resources.help_main_22px;
				this.viewHelpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.viewHelpToolStripButton.Name = "viewHelpToolStripButton";
                this.viewHelpToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
				this.viewHelpToolStripButton.Size = new System.Drawing.Size(28, 26);
				this.viewHelpToolStripButton.Text = "Help";
				this.viewHelpToolStripButton.Click += new System.EventHandler(this.viewHelp_Click);
				// 
				// contextMenuProperties
				// 
				this.contextMenuProperties.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																									tsmShowBottomHelp,
																									tsMenuPropertiesHelpSeparator,
																									this.tsMenuPropertiesHelp});
				this.contextMenuProperties.Name = "contextMenuStrip1";
				this.contextMenuProperties.Size = new System.Drawing.Size(217, 54);
				this.contextMenuProperties.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuProperties_Opening);
                //
                // tsmShowBottomHelp
                //
				this.tsmShowBottomHelp.Name = "tsmShowBottomHelp";
                this.tsmShowBottomHelp.Size = new System.Drawing.Size(216, 22);
                this.tsmShowBottomHelp.Text = "Show context help";
                this.tsmShowBottomHelp.Click += new System.EventHandler(this.ShowBottomHelpClick);
			    // 
			    // tsMenuPropertiesHelpSeparator
			    // 
				this.tsMenuPropertiesHelpSeparator.Name = "tsMenuPropertiesHelpSeparator";
			    this.tsMenuPropertiesHelpSeparator.Size = new System.Drawing.Size(213, 6);
			    // 
			    // tsMenuPropertiesHelp
			    // 
			    this.tsMenuPropertiesHelp.Name = "tsMenuPropertiesHelp";
			    this.tsMenuPropertiesHelp.Size = new System.Drawing.Size(216, 22);
			    this.tsMenuPropertiesHelp.Text = "Show Filter Properties Help";
			    this.tsMenuPropertiesHelp.Click += new System.EventHandler(this.tsMenuPropertiesHelp_Click);
				//
				// contextMenuCatalog
				//
				this.contextMenuCatalog.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			        this.tsMenuAutoClosing,
                    this.tsMenuShowFilterSearch,
                    this.tsMenuFilterGrouping,
                    this.tsMenuShowSectionSuggestions,
			        this.tsMenuCatalogHelpSeparator,
					tsMenuToolboxSmallIcons,
					tsMenuToolboxHelpSeparator,
					this.tsMenuToolboxHelp});
				this.contextMenuCatalog.Name = "contextMenuCatalog";
				this.contextMenuCatalog.Size = new System.Drawing.Size(222, 120);
				this.contextMenuCatalog.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuCatalog_Opening);
				// 
				// tsMenuAutoClosing
				// 
				 this.tsMenuAutoClosing.CheckOnClick = true;
                 this.tsMenuAutoClosing.Name = "tsMenuAutoClosing";
                 this.tsMenuAutoClosing.Size = new System.Drawing.Size(221, 22);
                 this.tsMenuAutoClosing.Text = "Closing open groups";
                 this.tsMenuAutoClosing.Click += new System.EventHandler(this.tsMenuAutoClosing_Click);
                // 
                // tsMenuShowFilterSearch
                // 
                 this.tsMenuShowFilterSearch.CheckOnClick = true;
                 this.tsMenuShowFilterSearch.Name = "tsMenuShowFilterSearch";
                 this.tsMenuShowFilterSearch.Size = new System.Drawing.Size(221, 22);
                 this.tsMenuShowFilterSearch.Text = "Show search bar";
                 this.tsMenuShowFilterSearch.Click += new System.EventHandler(this.tsMenuShowFilterSearch_Click);
				//
				// tsMenuShowHMISearch
				//
				this.tsMenuShowHMISearch.CheckOnClick = true;
				this.tsMenuShowHMISearch.Name = "tsMenuShowHMISearch";
				this.tsMenuShowHMISearch.Size = new System.Drawing.Size(221, 22);
				this.tsMenuShowHMISearch.Text = "Show search bar";
				this.tsMenuShowHMISearch.Click += new System.EventHandler(this.tsMenuShowHMISearch_Click);
				// 
				// tsMenuShowSectionSuggestions
				// 
				this.tsMenuShowSectionSuggestions.CheckOnClick = true;
				this.tsMenuShowSectionSuggestions.Name = "tsMenuShowSectionSuggestions";
				this.tsMenuShowSectionSuggestions.Size = new System.Drawing.Size(221, 22);
				this.tsMenuShowSectionSuggestions.Text = "Show Section Suggestions";
				this.tsMenuShowSectionSuggestions.Click += new EventHandler(this.tsMenuShowSectionSuggestions_Click);
				// 
				// tsMenuFilterGrouping
				// 
				this.tsMenuFilterGrouping.CheckOnClick = true;
				this.tsMenuFilterGrouping.Name = "tsMenuFilterGrouping";
				this.tsMenuFilterGrouping.Size = new System.Drawing.Size(221, 22);
				this.tsMenuFilterGrouping.Text = "Merge Filters by Group";
				this.tsMenuFilterGrouping.Click += new System.EventHandler(this.tsMenuFilterGrouping_Click);
				//
			    // tsMenuCatalogHelpSeparator
			    //
				this.tsMenuCatalogHelpSeparator.Name = "tsMenuCatalogHelpSeparator";
				this.tsMenuCatalogHelpSeparator.Size = new System.Drawing.Size(218, 6);
				//
				// contextMenuExplorer
				//
                this.contextMenuExplorer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				    tsMenuShowMacrofilterUsage,
					this.tsMenuExplorerHelpSeparator,
					this.tsMenuExplorerHelp});
				this.contextMenuExplorer.Name = "contextMenuExplorer";
				this.contextMenuExplorer.Size = new System.Drawing.Size(217, 54);
				this.contextMenuExplorer.Opening += new System.ComponentModel.CancelEventHandler(this.contextExplorer_Opening);
				// 
				// tsMenuShowMacrofilterUsage
				// 
				 this.tsMenuShowMacrofilterUsage.CheckOnClick = true;
                 this.tsMenuShowMacrofilterUsage.Name = "tsMenuShowMacrofilterUsage";
                 this.tsMenuShowMacrofilterUsage.Size = new System.Drawing.Size(216, 22);
                 this.tsMenuShowMacrofilterUsage.Text = "Show Macrofilter Usage";
                 this.tsMenuShowMacrofilterUsage.Click += new System.EventHandler(this.tsMenuShowMacrofilterUsage_Click);
				// 
			    // tsMenuExplorerHelpSeparator
			    //
				this.tsMenuExplorerHelpSeparator.Name = "tsMenuExplorerHelpSeparator";
				this.tsMenuExplorerHelpSeparator.Size = new System.Drawing.Size(213, 6);
			    // 
			    // tsMenuExplorerHelp
			    // 
			    this.tsMenuExplorerHelp.Name = "tsMenuExplorerHelp";
			    this.tsMenuExplorerHelp.Size = new System.Drawing.Size(216, 22);
			    this.tsMenuExplorerHelp.Text = "Show Project Explorer Help";
			    this.tsMenuExplorerHelp.Click += new System.EventHandler(this.tsMenuExplorerHelp_Click);
				// 
				// contextMenuHints
				// 
				this.contextMenuHints.Name = "contextMenuHints";
				this.contextMenuHints.Size = new System.Drawing.Size(178, 54);
                //
                // contextMenuSearch
                // 
                this.contextMenuSearch.Name = "contextMenuSearch";
                this.contextMenuSearch.Size = new System.Drawing.Size(178, 54);
                // 
                // tsMenuResultsSelectionMode
                // 
                this.tsMenuResultsSelectionMode.Name = "tsMenuResultsSelectionMode";
                this.tsMenuResultsSelectionMode.Size = new System.Drawing.Size(177, 22);
                this.tsMenuResultsSelectionMode.Text = "Show hidden";
                this.tsMenuResultsSelectionMode.CheckOnClick = true;
                this.tsMenuResultsSelectionMode.Click += new System.EventHandler(this.tsMenuResultsMode_Click);
                // 
                // tsMenuResultsCurrentMacrofilterMode
                // 
                this.tsMenuResultsCurrentMacrofilterMode.Name = "tsMenuResultsSelectionMode";
                this.tsMenuResultsCurrentMacrofilterMode.Size = new System.Drawing.Size(177, 22);
                this.tsMenuResultsCurrentMacrofilterMode.Text = "Show hidden";
                this.tsMenuResultsCurrentMacrofilterMode.CheckOnClick = true;
                this.tsMenuResultsCurrentMacrofilterMode.Click += new System.EventHandler(this.tsMenuResultsMode_Click);
                // 
                // contextMenuResults
                // 
                this.contextMenuResults.Name = "contextMenuResults";
                this.contextMenuResults.Size = new System.Drawing.Size(178, 54);
                this.contextMenuResults.Items.Add(this.tsMenuResultsSelectionMode);
                this.contextMenuResults.Items.Add(this.tsMenuResultsCurrentMacrofilterMode);
                this.contextMenuResults.Items.Add("-");
                this.contextMenuResults.Items.Add(this.tsMenuResultsShowOnlyVisible);
                this.contextMenuResults.Items.Add(this.tsMenuResultsShowOnlyTextual);
                this.contextMenuResults.Items.Add(this.tsMenuResultsShowOnlyChecked);
                this.contextMenuResults.Items.Add(this.tsMenuResultsShowOnlyLabeled);
                this.contextMenuResults.Items.Add("-");
                this.contextMenuResults.Items.Add(this.tsMenuResultsUseLabels);
                this.contextMenuResults.Items.Add(this.tsMenuResultsShowStatistics);
				this.contextMenuResults.Opening += ContextMenuResults_Opening;
                this.contextMenuResults.Closing += ContextMenuResults_Closing;
                // 
                // tsMenuResultsShowOnlyVisible
                // 
                this.tsMenuResultsShowOnlyVisible.Name = "tsMenuResultsShowHidden";
                this.tsMenuResultsShowOnlyVisible.Size = new System.Drawing.Size(177, 22);
                this.tsMenuResultsShowOnlyVisible.Text = "Show only visible";
                this.tsMenuResultsShowOnlyVisible.CheckOnClick = true;
                this.tsMenuResultsShowOnlyVisible.Click += new System.EventHandler(this.tsMenuResultsFilterChange_Click);
                // 
                // tsMenuResultsShowOnlyChecked
                // 
                this.tsMenuResultsShowOnlyChecked.Name = "tsMenuResultsShowOnlyChecked";
                this.tsMenuResultsShowOnlyChecked.Size = new System.Drawing.Size(177, 22);
                this.tsMenuResultsShowOnlyChecked.Text = "Show only checked";
                this.tsMenuResultsShowOnlyChecked.CheckOnClick = true;
                this.tsMenuResultsShowOnlyChecked.Click += new System.EventHandler(this.tsMenuResultsFilterChange_Click);
                // 
                // tsMenuResultsShowOnlyTextual
                // 
                this.tsMenuResultsShowOnlyTextual.Name = "tsMenuResultsShowOnlyTextual";
                this.tsMenuResultsShowOnlyTextual.Size = new System.Drawing.Size(177, 22);
                this.tsMenuResultsShowOnlyTextual.Text = "Show only textual";
                this.tsMenuResultsShowOnlyTextual.CheckOnClick = true;
                this.tsMenuResultsShowOnlyTextual.Click += new System.EventHandler(this.tsMenuResultsFilterChange_Click);
                // 
                // tsMenuResultsShowOnlyLabeled
                // 
                this.tsMenuResultsShowOnlyLabeled.Name = "tsMenuResultsShowOnlyLabeled";
                this.tsMenuResultsShowOnlyLabeled.Size = new System.Drawing.Size(177, 22);
                this.tsMenuResultsShowOnlyLabeled.Text = "Show only labeled";
                this.tsMenuResultsShowOnlyLabeled.CheckOnClick = true;
                this.tsMenuResultsShowOnlyLabeled.Click += new System.EventHandler(this.tsMenuResultsFilterChange_Click);
                // 
                // tsMenuResultsUseLabels
                // 
                this.tsMenuResultsUseLabels.Name = "tsMenuResultsUseLabels";
                this.tsMenuResultsUseLabels.Size = new System.Drawing.Size(177, 22);
                this.tsMenuResultsUseLabels.Text = "Use labels";
                this.tsMenuResultsUseLabels.CheckOnClick = true;
                this.tsMenuResultsUseLabels.Click += new System.EventHandler(this.tsMenuResultsUseLabels_Click);
                // 
                // tsMenuResultsShowStatistics
                // 
				this.tsMenuResultsShowStatistics.Name = "tsMenuResultsShowStatistics";
                this.tsMenuResultsShowStatistics.Size = new System.Drawing.Size(177, 22);
                this.tsMenuResultsShowStatistics.Text = "Show Statistics";
                this.tsMenuResultsShowStatistics.CheckOnClick = true;
                this.tsMenuResultsShowStatistics.Click += new System.EventHandler(this.tsMenuResultsShowStatistics_Click);
				//
                // contextMenuMacrofilterNavigator
				//
				this.contextMenuMacrofilterNavigator.Name = "contextMenuMacrofilterNavigator";
				this.contextMenuMacrofilterNavigator.Size = new System.Drawing.Size(178, 54);
                this.contextMenuMacrofilterNavigator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			        this.tsMinimalDisplayModeToolStripMenuItem,
					tsCompactDisplayModeToolStripMenuItem,
					this.tsFullDisplayModeToolStripMenuItem});
				this.contextMenuMacrofilterNavigator.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuMacrofilterNavigator_Opening);
				//
				// contextHmiControls
				//
				this.contextHmiControls.Name = "contextHmiControls";
				this.contextHmiControls.Size = new System.Drawing.Size(178, 54);
				this.contextHmiControls.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
					this.tsMenuShowHMISearch,
					this.tsMenuHmiControlsHelp});
				this.contextHmiControls.HelpRequested += new HelpEventHandler(this.contextHmiControls_HelpRequested);
				this.contextHmiControls.Opening += contextHmiControls_Opening;
				// 
				// tsMenuHmiControlsHelp
				// 
				this.tsMenuHmiControlsHelp.Name = "tsMenuHmiControlsHelp";
				this.tsMenuHmiControlsHelp.Size = new System.Drawing.Size(177, 22);
				this.tsMenuHmiControlsHelp.Text = "Show HMI Controls Help";
				this.tsMenuHmiControlsHelp.Click += new System.EventHandler(this.tsMenuHmiControlsHelp_Click);
				//
				// tsMenuToolboxSmallIcons
				//
				this.tsMenuToolboxSmallIcons.CheckOnClick = true;
				this.tsMenuToolboxSmallIcons.Name = "tsMenuToolboxSmallIcons";
				this.tsMenuToolboxSmallIcons.Size = new System.Drawing.Size(177, 22);
				this.tsMenuToolboxSmallIcons.Text = "Small Icons";
				this.tsMenuToolboxSmallIcons.Click += new System.EventHandler(this.tsMenuToolboxSmallIcons_Click);
				// 
			    // tsMenuToolboxHelpSeparator
			    //
				this.tsMenuToolboxHelpSeparator.Name = "tsMenuToolboxHelpSeparator";
				this.tsMenuToolboxHelpSeparator.Size = new System.Drawing.Size(174, 6);
			    // 
			    // tsMenuToolboxHelp
			    // 
			    this.tsMenuToolboxHelp.Name = "tsMenuToolboxHelp";
			    this.tsMenuToolboxHelp.Size = new System.Drawing.Size(177, 22);
			    this.tsMenuToolboxHelp.Text = "Show Toolbox Help";
			    this.tsMenuToolboxHelp.Click += new System.EventHandler(this.tsMenuToolboxHelp_Click);
			    // 
				// contextMenuProgram
				// 
			    this.contextMenuProgram.Name = "contextMenuProgram";
			    this.contextMenuProgram.Size = new System.Drawing.Size(61, 4);
				// 
				// contextMenuDocument
				// 
                this.contextMenuDocument.Closed += new ToolStripDropDownClosedEventHandler(this.contextMenuDocument_Closed);
				this.contextMenuDocument.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {  
					this.toolStripMenuItemDocumentNewTab,
                    this.toolStripMenuItemDocumentSplitHorizontally,
                    this.toolStripMenuItemDocumentSplitVertically,
					this.undockToolStripMenuItem,
                    this.toolDocumentMenuSeparator1,
					this.toolStripMenuItemDocumentEditComment,
                    this.toolDocumentMenuSeparator2, 
					this.toolStripMenuItemRemovePreview,
                    this.toolStripMenuItemShowPreviewSource,
                    this.toolDocumentMenuSeparator3,
					this.toolStripMenuItemDocumentClose,
                    this.toolStripMenuItemDocumentCloseAllButThis,
					this.toolStripMenuItemDocumentCloseAll});
				this.contextMenuDocument.Name = "contextMenuStrip1";
				this.contextMenuDocument.Size = new System.Drawing.Size(190, 204);
				//
				// toolStripMenuItemDocumentNewTab
				//
				this.toolStripMenuItemDocumentNewTab.Image = global::WelreVio.Properties.Resources.AddNewTab;
				this.toolStripMenuItemDocumentNewTab.Name = "toolStripMenuItemDocumentNewTab";
				this.toolStripMenuItemDocumentNewTab.Size = new System.Drawing.Size(189, 22);
				this.toolStripMenuItemDocumentNewTab.Text = "Create New Tab";
                this.toolStripMenuItemDocumentNewTab.Click += new System.EventHandler(this.createNewTabToolStripMenuItem_Click);
                // 
				// toolStripMenuItemDocumentSplitHorizontally
				//
				this.toolStripMenuItemDocumentSplitHorizontally.Image = global::WelreVio.Properties.Resources.Horizontal_Windows;
				this.toolStripMenuItemDocumentSplitHorizontally.Name = "toolStripMenuItemDocumentSplitHorizontally";
				this.toolStripMenuItemDocumentSplitHorizontally.Size = new System.Drawing.Size(189, 22);
				this.toolStripMenuItemDocumentSplitHorizontally.Text = "Split view horizontally";
                this.toolStripMenuItemDocumentSplitHorizontally.Click += new System.EventHandler(this.splitDocumentToolStripMenuItem_Click);
                // 
                // toolStripMenuItemDocumentSplitVertically
				//
				this.toolStripMenuItemDocumentSplitVertically.Image = global::WelreVio.Properties.Resources.Vertical_Windows;
				this.toolStripMenuItemDocumentSplitVertically.Name = "toolStripMenuItemDocumentSplitVertically";
				this.toolStripMenuItemDocumentSplitVertically.Size = new System.Drawing.Size(189, 22);
				this.toolStripMenuItemDocumentSplitVertically.Text = "Split view vertically";
                this.toolStripMenuItemDocumentSplitVertically.Click += new System.EventHandler(this.splitDocumentToolStripMenuItem_Click);
                // 
				// undockToolStripMenuItem
				// 
				this.undockToolStripMenuItem.Name = "undockToolStripMenuItem";
				this.undockToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
				this.undockToolStripMenuItem.Text = "Undock";
				this.undockToolStripMenuItem.Click += new System.EventHandler(this.undockToolStripMenuItem_Click);
				// 
				// toolDocumentMenuSeparator1
				//
				this.toolDocumentMenuSeparator1.Name = "toolDocumentMenuSeparator1";
				this.toolDocumentMenuSeparator1.Size = new System.Drawing.Size(186, 6);
				// 
				// toolStripMenuItemDocumentEditComment
				//
				this.toolStripMenuItemDocumentEditComment.Image = global::WelreVio.Properties.Resources.add_comment;
				this.toolStripMenuItemDocumentEditComment.Name = "toolStripMenuItemDocumentEditComment";
				this.toolStripMenuItemDocumentEditComment.Size = new System.Drawing.Size(189, 22);
				this.toolStripMenuItemDocumentEditComment.Text = "Edit Comment";
				this.toolStripMenuItemDocumentEditComment.Click += new System.EventHandler(this.editCommentToolStripMenuItem_Click);
				// 
				// toolDocumentMenuSeparator2
				//
				this.toolDocumentMenuSeparator2.Name = "toolDocumentMenuSeparator2";
				this.toolDocumentMenuSeparator2.Size = new System.Drawing.Size(186, 6);
				// 
				// toolStripMenuItemRemovePreview
				//
				this.toolStripMenuItemRemovePreview.Name = "toolStripMenuItemRemovePreview";
				this.toolStripMenuItemRemovePreview.Size = new System.Drawing.Size(189, 22);
				this.toolStripMenuItemRemovePreview.Text = "Remove Preview";
				// 
				// toolStripMenuItemShowPreviewSource
				//
				this.toolStripMenuItemShowPreviewSource.Name = "toolStripMenuItemShowPreviewSource";
				this.toolStripMenuItemShowPreviewSource.Size = new System.Drawing.Size(189, 22);
				this.toolStripMenuItemShowPreviewSource.Text = "Show Preview Source";
				// 
				// toolDocumentMenuSeparator3
				//
				this.toolDocumentMenuSeparator3.Name = "toolDocumentMenuSeparator3";
				this.toolDocumentMenuSeparator3.Size = new System.Drawing.Size(186, 6);
				// 
				// toolStripMenuItemDocumentClose
				//
				this.toolStripMenuItemDocumentClose.Name = "toolStripMenuItemDocumentClose";
				this.toolStripMenuItemDocumentClose.Size = new System.Drawing.Size(189, 22);
				this.toolStripMenuItemDocumentClose.Text = "Close";
				this.toolStripMenuItemDocumentClose.Click += new System.EventHandler(this.toolStripMenuItemDocumentClose_Click);
				//
				// toolStripMenuItemDocumentCloseAllButThis
				//
				this.toolStripMenuItemDocumentCloseAllButThis.Name = "toolStripMenuItemDocumentCloseAllButThis";
				this.toolStripMenuItemDocumentCloseAllButThis.Size = new System.Drawing.Size(189, 22);
				this.toolStripMenuItemDocumentCloseAllButThis.Text = "Close All But This";
                this.toolStripMenuItemDocumentCloseAllButThis.Click += new System.EventHandler(this.toolStripMenuItemDocumentCloseNotAll_Click);
				// 
				// toolStripMenuItemDocumentCloseAll
				//
				this.toolStripMenuItemDocumentCloseAll.Name = "toolStripMenuItemDocumentCloseAll";
				this.toolStripMenuItemDocumentCloseAll.Size = new System.Drawing.Size(189, 22);
				this.toolStripMenuItemDocumentCloseAll.Text = "Close All";
                this.toolStripMenuItemDocumentCloseAll.Click += new System.EventHandler(this.toolStripMenuItemDocumentCloseAll_Click);
				// 
				toolBarToolTip.AutoPopDelay = 30000;
				toolBarToolTip.InitialDelay = 500;
				toolBarToolTip.OwnerDraw = true;
				toolBarToolTip.ReshowDelay = 100;
				toolBarToolTip.ShowAlways = true;
				// 
				// dataPreviewsPanel
				//
				this.dataPreviewsPanel.PortPreviewAdded += new PortEventHandler(dataPreviewsPanel_PortPreviewAdded);
				this.dataPreviewsPanel.PortPreviewRemoved += new PortEventHandler(dataPreviewsPanel_PortPreviewRemoved);
				this.dataPreviewsPanel.CurrentDocumentViewChanged += new System.EventHandler(this.dataPreviewsPanel_CurrentDocumentViewChanged);
                //
                // tsShowProjectExplorerSearch
                //
                this.tsShowProjectExplorerSearch.Name = "tsShowProjectExplorerSearch";
                this.tsShowProjectExplorerSearch.Size = new System.Drawing.Size(32, 19);
                //
                // checkForUpdatesToolStripMenuItem
                //
                this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
                this.checkForUpdatesToolStripMenuItem.Size = new System.Drawing.Size(238, 22);
                this.checkForUpdatesToolStripMenuItem.Text = "Check for Updates...";
                this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
                // 
                // resultsGrid
                // 
                this.resultsGrid.BackColor = System.Drawing.SystemColors.Window;
                this.resultsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
                this.resultsGrid.HeadersFont = new System.Drawing.Font("Segoe UI", 9F);
                this.resultsGrid.Location = new System.Drawing.Point(3, 3);
                this.resultsGrid.Name = "grid2";
                this.resultsGrid.RowPadding = new System.Windows.Forms.Padding(3);
                this.resultsGrid.Size = new System.Drawing.Size(855, 667);
                this.resultsGrid.TabIndex = 0;
                this.resultsGrid.CellTipDraw += new System.EventHandler<TallaRo.Controls.GridCellTipDrawEventArgs>(this.ResultsGrid_CellTipDraw);
                this.resultsGrid.CellTipPopup += new System.EventHandler<TallaRo.Controls.GridCellTipPopupEventArgs>(this.ResultsGrid_CellTipPopup);
                this.resultsGrid.CellTipSupportRequested += new System.EventHandler<TallaRo.Controls.GridCellTipSupportRequestedEventArgs>(this.ResultsGrid_CellTipSupportRequested);
                this.resultsGrid.CellTipText += new System.EventHandler<TallaRo.Controls.GridCellTipTextEventArgs>(this.ResultsGrid_CellTipText);
                this.resultsGrid.Columns.ColumnAdded += new System.EventHandler<TallaRo.Controls.GridColumnEventArgs>(this.Columns_ColumnAdded);
                this.resultsGrid.Columns.ColumnRemoving += new System.EventHandler<TallaRo.Controls.GridColumnEventArgs>(this.Columns_ColumnRemoving);
                this.resultsGrid.ContextMenuItemsRequested += new System.EventHandler<TallaRo.Controls.GridRowContextMenuItemsRequestedEventArgs>(this.ResultsGrid_ContextMenuItemsRequested);
                this.resultsGrid.SelectedObjectsChanged += new System.EventHandler(this.ResultsGrid_SelectedObjectsChanged);
                // 
                // MainWindow
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.ClientSize = new System.Drawing.Size(932, 573);
				this.Controls.Add(this.toolStripContainer1);
				this.Icon = Properties.Resources.avs_icon;
				this.MainMenuStrip = this.topMenuStrip;
				this.MinimumSize = new System.Drawing.Size(800, 600);
				this.Name = "MainWindow";
				this.Tag = "IC";
				this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
				this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
				this.toolStripContainer1.ContentPanel.ResumeLayout(false);
				this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
				this.toolStripContainer1.ResumeLayout(false);
				this.toolStripContainer1.PerformLayout();
				this.rightDockContainer.ResumeLayout(false);
				this.middleDockContainer.ResumeLayout(false);
				this.macrofiltersNavigator.ResumeLayout(false);
				this.macrofiltersNavigatorWindow.ResumeLayout(false);
				this.leftDockContainer.ResumeLayout(false);
				this.toolboxAndCatalogWindow.ResumeLayout(false);
				this.projectExplorerWindow.ResumeLayout(false);
				this.propertiesToolStrip.ResumeLayout(false);
				this.propertiesControlWindow.ResumeLayout(false);
				this.topMenuStrip.ResumeLayout(false);
				this.topMenuStrip.PerformLayout();
				this.topToolStrip.ResumeLayout(false);
				this.topToolStrip.PerformLayout();
				this.contextMenuProperties.ResumeLayout(false);
				this.contextMenuCatalog.ResumeLayout(false);
				this.contextMenuExplorer.ResumeLayout(false);
				this.contextMenuDocument.ResumeLayout(false);
				this.hintsWindow.ResumeLayout(false);
                this.resultsWindow.ResumeLayout(false);
                this.contextMenuResults.ResumeLayout(false);
				this.contextMenuHints.ResumeLayout(false);
                this.contextMenuSearch.ResumeLayout(false);
				this.ResumeLayout(false);

			}
	}
}

/*
 * Reassigns the visible captions, tooltips and stored status strings of the main window to the
 * language currently selected in Translator, and is meant to be called again whenever that
 * language changes. Menu items are translated first from English source keys. Toolbar buttons and
 * duplicate drop-down items then copy their text from those menu items, so the order of the
 * assignments matters. Status strings are kept in fields for later use. The method ends by
 * updating GUI state, refreshing each preview document, reloading each macrofilter editor panel
 * and updating the hint box and the properties and help views, so content that was already drawn
 * picks up the new texts.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using TallaRo.ProgramEditor.Drawing;
using System.Runtime.InteropServices.ComTypes;
using System.Net.Sockets;
using System.Xml.XPath;
using System.Xml.Serialization;
using WelreVio.Execution;
using HMI;
using HMI.Design;
using System.Threading.Tasks;
using WelreVio.Dialogs;
using ZENLEVIO.Common;

using RegistrationForm = ZENLEVIO.Forms.RegistrationForm;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using System.Resources;

namespace WelreVio
{
	/// <summary>
	/// Main form application.
	/// </summary>
	public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
	{

		#region Retranslation
		/// <summary>
		/// Retranslates all control on the panel.
		/// This method is invoked when the user selects a new language.
		/// </summary>
		public void Retranslate()
		{
			// The SandDock language strings are static properties of the docking library, so these
			// assignments change the built-in button and menu captions for every dock container in
			// the process, not just for this window.
			TD.SandDock.SandDockLanguage.AutoHideText = Translator.Tr("Auto Hide");
			TD.SandDock.SandDockLanguage.CloseText = Translator.Tr("Close");
			TD.SandDock.SandDockLanguage.ScrollLeftText = Translator.Tr("Scroll Left");
			TD.SandDock.SandDockLanguage.ScrollRightText = Translator.Tr("Scroll Right");
			TD.SandDock.SandDockLanguage.WindowPositionText = Translator.Tr("Other Options");
			TD.SandDock.SandDockLanguage.ActiveFilesText = Translator.Tr("Active Files");

			// Docking window captions come next: the titles shown on the tabs and title bars of
			// the tool windows.
			hmiControlsWindow.Text = Translator.Tr("HMI Controls");
			propertiesControlWindow.Text = Translator.Tr("Filter Properties");
			consoleWindow.Text = Translator.Tr("Console");
			macrofiltersNavigatorWindow.Text = Translator.Tr("Program Editor");
			projectExplorerWindow.Text = Translator.Tr("Project Explorer");
			toolboxAndCatalogWindow.Text = Translator.Tr("Toolbox");
			hintsWindow.Text = Translator.Tr("Hints");
			resultsWindow.Text = Translator.Tr("Results");
			// The search window title depends on the last search. With a non-empty FirstMatchedKey
			// such as "Threshold", the title becomes the translated prefix followed by 'Threshold'
			// in single quotes. A null control, a null key or an empty key falls back to the
			// translated "Search results". Only the prefix goes through the translator; the key is
			// shown unchanged.
			searchResultsWindow.Text = !string.IsNullOrEmpty(searchResultsControl?.FirstMatchedKey) ? 
				$"{Translator.Tr("Find results for:")} '{searchResultsControl?.FirstMatchedKey}'" : Translator.Tr("Search results");
			filmstripWindow.Text = Translator.Tr("Images");
			// The ampersand in each key marks the Windows Forms mnemonic, so "&File" shows as File
			// with the F underlined and opens on Alt+F. Because the whole string is translated,
			// each translation chooses its own mnemonic letter.
			fileToolStripMenuItem.Text = Translator.Tr("&File");
			newToolStripMenuItem.Text = Translator.Tr("&New");
			openToolStripMenuItem.Text = Translator.Tr("&Open...");
			openExampleToolStripMenuItem.Text = Translator.Tr("Open Exa&mple...");
            openDeepLearningExampleToolStripMenuItem.Text = Translator.Tr("Open Deep Learning Example...");
			openTutorialToolStripMenuItem.Text = Translator.Tr("Open &Tutorial...");

			// Entries of the global user filter submenu, including the two commands that open the
			// Studio and Runtime filter directories.
			addToolStripMenuItem.Text = Translator.Tr("Add/Modify Global User Filters");
			newUserFilterToolStripMenuItem.Text = Translator.Tr("New Global User Filter Library...");
			existingUserFilterToolStripMenuItem.Text = Translator.Tr("Existing Global User Filter Library...");
			openStudioUserFiltersDirectory.Text = Translator.Tr("Open Studio Global User Filters Directory...");
			openRuntimeUserFiltersDirectory.Text = Translator.Tr("Open Runtime Global User Filters Directory...");

			// Save and export entries of the File menu. For these, the trailing "..." is part of
			// the translation key itself.
			saveToolStripMenuItem.Text = Translator.Tr("&Save");
			saveAsToolStripMenuItem.Text = Translator.Tr("Save &As...");
			deployToolStripMenuItem.Text = Translator.Tr("Connect to &Remote Executor...");
			exportToExecutorBinaryToolStripMenuItem.Text = Translator.Tr("&Export to Runtime Executable...");
			generateCppCodeToolStripMenuItem.Text = Translator.Tr("&Generate C++ Code...");
			macroRunnerLibGenToolStripMenuItem.Text = Translator.Tr("Generate .NET Macrofilter &Interface...");
			openRecentToolStripMenuItem.Text = Translator.Tr("Re&cent Projects");
			exitToolStripMenuItem.Text = Translator.Tr("E&xit WelreVio");

			editToolStripMenuItem.Text = Translator.Tr("&Edit");
			undoToolStripMenuItem.Text = Translator.Tr("&Undo");
			redoToolStripMenuItem.Text = Translator.Tr("&Redo");
			// Here the ellipsis is appended after translation. The key that is looked up is
			// "Rename Current Macrofilter" without dots, so a translation never has to carry them.
			renameCurrentMacroMenuItem.Text = Translator.Tr("Rename Current Macrofilter") + "...";
			addFormulaMenuItem.Text = Translator.Tr("Add Formula");
			addCommentMenuItem.Text = Translator.Tr("Add Comment");

			// The step, variant step, task and filter insertion commands follow the same pattern:
			// the bare name is translated and "..." is added afterwards.
			addStepMenuItem.Text = Translator.Tr("Add New Step") + "...";
			addVariantStepMenuItem.Text = Translator.Tr("Add New Variant Step") + "...";
			addTaskMenuItem.Text = Translator.Tr("Add New Task") + "...";
			qfiMenuItem.Text = Translator.Tr("Insert Filter") + "...";

			// Execution commands of the Program menu. The toolbar buttons further down copy these
			// texts, so these must be set first.
			programToolStripMenuItem.Text = Translator.Tr("&Program");
			iterateBackToolStripMenuItem.Text = Translator.Tr("Iterate Back");
			runToolStripMenuItem.Text = Translator.Tr("Run");
			iterateToolStripMenuItem.Text = Translator.Tr("Iterate");
			pauseToolStripMenuItem.Text = Translator.Tr("Pause");
			stopToolStripMenuItem.Text = Translator.Tr("Stop");
			iterateMacroToolStripMenuItem.Text = Translator.Tr("Iterate Current Macro");
			stepOverToolStripMenuItem.Text = Translator.Tr("Step Over");
			stepIntoToolStripMenuItem.Text = Translator.Tr("Step Into");
			stepOutToolStripMenuItem.Text = Translator.Tr("Step Out");
			runWithTallaRoExecutorMenuItem.Text = Translator.Tr("&Run with TallaRo Executor...");
			diagnosticModeToolStripMenuItem.Text = Translator.Tr("Diagnostic Mode");
			previewsUpdateModeToolStripMenuItem.Text = Translator.Tr("Previews Update Mode");
			// The visualization mode entries take their text from ProgramVisualizationMode values
			// through ToTranslatedString, so their wording comes from that extension rather than
			// from a key written here.
			updateAfterEachFilterToolStripMenuItem.Text = ProgramVisualizationMode.UpdateAfterEachFilter.ToTranslatedString();
			updateOnceAnIterationToolStripMenuItem.Text = ProgramVisualizationMode.UpdateOnceAnIteration.ToTranslatedString();
			disableVisualizationToolStripMenuItem.Text = ProgramVisualizationMode.DisableVisualization.ToTranslatedString();
			previewsQualityToolStripMenuItem.Text = Translator.Tr("Preview Quality");
			previewFastQualityToolStripMenuItem.Text = Translator.Tr("Fast");
			previewBalancedQualityToolStripMenuItem.Text = Translator.Tr("Balanced");
			previewHighQualityToolStripMenuItem.Text = Translator.Tr("High Quality");
			displayHmiInStandaloneWindowToolStripMenuItem.Text = Translator.Tr("Display HMI in Standalone Window");
			statsToolStripMenuItem.Text = Translator.Tr("Program Statistics...");
			executionSettingsToolStripMenuItem.Text = Translator.Tr("Execution Settings...");
			removeHMIToolStripMenuItem.Text = Translator.Tr("Remove HMI");

			// View menu entries for reopening each tool window. Several use the same keys as the
			// window captions above, such as "Console" and "Toolbox".
			viewToolStripMenuItem.Text = Translator.Tr("&View");
			programEditorToolStripMenuItem.Text = Translator.Tr("Program Editor");
			filtersCatalogToolStripMenuItem.Text = Translator.Tr("Toolbox");
			consoleToolStripMenuItem.Text = Translator.Tr("Console");
			newFilterPropertiesToolStripMenuItem.Text = Translator.Tr("Filter Properties");
			projectExplorerToolStripMenuItem.Text = Translator.Tr("Project Explorer");
			hmiControlsToolStripMenuItem.Text = Translator.Tr("HMI Controls");
			hmiDesginerToolStripMenuItem.Text = Translator.Tr("HMI Designer");
			hintsToolStripMenuItem.Text = Translator.Tr("Hints");
			searchToolStripMenuItem.Text = Translator.Tr("Search Results");
			filmstripToolStripMenuItem.Text = Translator.Tr("Images");
			macroNavigatorToolStripMenuItem.Text = Translator.Tr("Macrofilter Navigator");
			dockWindowsToolStripMenuItem.Text = Translator.Tr("Dock Open Windows");

			// Display mode choices of the menu. The ts-prefixed items below receive the same three
			// keys separately, because each menu item holds its own Text.
			minimalDisplayModeToolStripMenuItem.Text = Translator.Tr("Minimal");
			compactDisplayModeToolStripMenuItem.Text = Translator.Tr("Compact");
			fullDisplayModeToolStripMenuItem.Text = Translator.Tr("Full");

			tsMinimalDisplayModeToolStripMenuItem.Text = Translator.Tr("Minimal");
			tsCompactDisplayModeToolStripMenuItem.Text = Translator.Tr("Compact");
			tsFullDisplayModeToolStripMenuItem.Text = Translator.Tr("Full");

			// Layout labels such as "1x1" and "2x2" also pass through the translator, so a
			// language file can replace them.
			singlePreviewToolStripMenuItem.Text = Translator.Tr("1x1");
			previews2x2ToolStripMenuItem.Text = Translator.Tr("2x2");
			horizontalPreviewsToolStripMenuItem.Text = Translator.Tr("Arrange Horizontally");
			verticalPreviewsToolStripMenuItem.Text = Translator.Tr("Arrange Vertically");
			autoPreviewWindowsToolStripMenuItem.Text = Translator.Tr("Open Auto View");
			autoPreviewsBySelectionToolStripMenuItem.Text = Translator.Tr("Auto Previews by Selection");
			autoPreviewsByMacrofilterToolStripMenuItem.Text = Translator.Tr("Auto Previews by Macrofilter");
			hmiPreviewModeToolStripMenuItem.Text = Translator.Tr("HMI Design Layout");
			custom1PreviewModeToolStripMenuItem.Text = Translator.Tr("User-defined Previews 1");
			custom2PreviewModeToolStripMenuItem.Text = Translator.Tr("User-defined Previews 2");
			custom3PreviewModeToolStripMenuItem.Text = Translator.Tr("User-defined Previews 3");

			// Tools menu entries for project checking, device management, licensing and settings.
			toolsToolStripMenuItem.Text = Translator.Tr("&Tools");
			checkProjectToolStripMenuItem.Text = Translator.Tr("Check Project for Issues...");
			manageGenICamDevicesToolStripMenuItem.Text = Translator.Tr("Manage GenICam Devices...");
			manageGigEVisionDevicesToolStripMenuItem.Text = Translator.Tr("Manage GigE Vision Devices...");
			runDeepLearningEditorToolStripMenuItem.Text = Translator.Tr("Run Deep Learning Editor...");
			licencesManagerToolStripMenuItem.Text = Translator.Tr("License Manager...");
			settingsToolStripMenuItem.Text = Translator.Tr("Settings...");
			macrofiltersPreviewGeneratorToolStripMenuItem.Text = Translator.Tr("Macrofilter Preview Generator...");
			hmiUsersEditorToolStripMenuItem.Text = Translator.Tr("Edit HMI User Credentials File...");

			// Help menu entries.
			helpToolStripMenuItem.Text = Translator.Tr("&Help");
			viewHelpToolStripMenuItem.Text = Translator.Tr("View Help...");
			showDataDirectoryToolStripMenuItem.Text = Translator.Tr("Show Data Directory...");
			openPrintableTutorialToolStripMenuItem.Text = Translator.Tr("Open Printable Version...");
			viewTutorialToolStripMenuItem.Text = Translator.Tr("Tutorial");
			messageToSupportToolStripMenuItem.Text = Translator.Tr("Message to Support...");
			downloadRemoteSupportClientToolStripMenuItem.Text = Translator.Tr("Download Remote Support Client...");
			// The product name is inside this key, and inside the Exit key, so each translation
			// carries its own copy of it.
			aboutToolStripMenuItem.Text = Translator.Tr("About WelreVio...");
			checkForUpdatesToolStripMenuItem.Text = Translator.Tr("Check for Updates...");

			// This copies the already translated text of openTutorialToolStripMenuItem, so it must
			// stay after that item is set. Its tooltip is reset to an empty string.
			openTutorialToolStripMenuItem2.Text = openTutorialToolStripMenuItem.Text;
			openTutorialToolStripMenuItem2.ToolTipText = string.Empty;

			var warnings = new List<string>();
			editionWarningsLabel.Text = string.Join(" / ", warnings);

			// The complexity level indicator shows the level currently stored in the settings
			// instance, which is read once here. The three choices get full names, and their
			// tooltips are descriptions requested with wrapping on.
			userLeverIndicatorMenuItem.ToolTipText = Translator.Tr("Complexity Level");
			userLeverIndicatorMenuItem.Text = AVSSettings.Instance.UserLevel.ToTranslatedString();
			userLevelBasicMenuItem.Text = UserLevel.Basic.ToTranslatedStringFull();
			userLevelAdvancedMenuItem.Text = UserLevel.Advanced.ToTranslatedStringFull();
			userLevelExpertMenuItem.Text = UserLevel.Expert.ToTranslatedStringFull();
			userLevelBasicMenuItem.ToolTipText = UserLevel.Basic.GetTranslatedDescription(wrapTheDescription: true);
			userLevelAdvancedMenuItem.ToolTipText = UserLevel.Advanced.GetTranslatedDescription(wrapTheDescription: true);
			userLevelExpertMenuItem.ToolTipText = UserLevel.Expert.GetTranslatedDescription(wrapTheDescription: true);
			languageIndicatorMenuItem.ToolTipText = Translator.Tr("Language");
			// The language indicator shows Translator.CurrentLanguageName title-cased under the
			// current thread culture, so a name such as "english" appears as "English".
			// TextInfo.ToTitleCase leaves words that are entirely upper case unchanged.
			languageIndicatorMenuItem.Text = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(Translator.CurrentLanguageName);

			// Toolbar buttons take their text from the matching menu item with every ampersand
			// removed, so "&New" becomes "New". That stripped text becomes the first argument to
			// CombineToolTip, followed by the menu item's shortcut display string and a translated
			// description.
			newToolStripButton.Text = newToolStripMenuItem.Text.Replace("&", "");
			newToolStripButton.ToolTipText = CombineToolTip(newToolStripButton.Text, newToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Opens a new project."));
			openToolStripButton.Text = openToolStripMenuItem.Text.Replace("&", "");
			openToolStripButton.ToolTipText = CombineToolTip(openToolStripButton.Text, openToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Opens an existing project."));
			saveToolStripButton.Text = saveToolStripMenuItem.Text.Replace("&", "");
			saveToolStripButton.ToolTipText = CombineToolTip(saveToolStripButton.Text, saveToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Saves current project in a specified location."));
			// The drop-down items whose names end in 1 copy the menu texts unchanged, ampersands
			// included, and their tooltips are set to empty strings.
			openExampleToolStripMenuItem1.Text = openExampleToolStripMenuItem.Text;
			openExampleToolStripMenuItem1.ToolTipText = string.Empty;
            openDeepLearningExampleToolStripMenuItem1.Text = openDeepLearningExampleToolStripMenuItem.Text;
            openDeepLearningExampleToolStripMenuItem1.ToolTipText = string.Empty;
            // This item copies from openToolStripButton rather than from the menu item. It
            // therefore gets the ampersand-free text and depends on that button having been set
            // above.
            openToolStripMenuItem1.Text = openToolStripButton.Text;
			openToolStripMenuItem1.ToolTipText = string.Empty;
			openTutorialToolStripMenuItem1.Text = openTutorialToolStripMenuItem.Text;
			openTutorialToolStripMenuItem1.ToolTipText = string.Empty;
			saveToolStripMenuItem1.Text = saveToolStripMenuItem.Text;
			saveToolStripMenuItem1.ToolTipText = string.Empty;
			saveAsToolStripMenuItem1.Text = saveAsToolStripMenuItem.Text;
			saveAsToolStripMenuItem1.ToolTipText = string.Empty;
			// Undo and Redo pass an empty description, so their tooltips are built from the name
			// and shortcut only.
			undoToolStripButton.Text = undoToolStripMenuItem.Text.Replace("&", "");
			undoToolStripButton.ToolTipText = CombineToolTip(undoToolStripButton.Text, undoToolStripMenuItem.ShortcutKeyDisplayString, string.Empty);
			redoToolStripButton.Text = redoToolStripMenuItem.Text.Replace("&", "");
			redoToolStripButton.ToolTipText = CombineToolTip(redoToolStripButton.Text, redoToolStripMenuItem.ShortcutKeyDisplayString, string.Empty);
			// The worker task combo box has no menu counterpart. Only its tooltip is built, from a
			// translated title, an empty shortcut string and a description.
			startupMacroToolStripComboBox.ToolTipText = CombineToolTip(Translator.Tr("Primary Worker Task"), string.Empty, Translator.Tr("Sets the worker that execution steps are tracked."));
			// The run mode drop-down offers two choices: run every active worker task, or only the
			// selected primary worker.
			runModeDropDownButton.ToolTipText = Translator.Tr("Program Run Mode");
			runAllModeMenuItem.Text = Translator.Tr("Run All Workers");
			runAllModeMenuItem.ToolTipText = Translator.Tr("Run all active worker tasks when program starts.");
			runOneModeMenuItem.Text = Translator.Tr("Run Single Worker");
			runOneModeMenuItem.ToolTipText = Translator.Tr("Run only the selected primary worker task when program starts.");
			// From here the execution buttons copy their menu texts without stripping ampersands;
			// the English keys for these commands contain none. The descriptions use "\n" to break
			// the tooltip over several lines.
			iterateBackToolStripButton.Text = iterateBackToolStripMenuItem.Text;
			iterateBackToolStripButton.ToolTipText = CombineToolTip(iterateBackToolStripButton.Text, iterateBackToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Executes the program to the end of a single iteration, reversing direction of enumeration"));
			runToolStripButton.Text = runToolStripMenuItem.Text;
			runToolStripButton.ToolTipText = CombineToolTip(runToolStripButton.Text, runToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Executes the program until all iterations of the primary worker are finished\nor until the user presses Pause or Stop buttons.\nIn case of multiple Working Threads license with Parallel Add-on is required."));
			iterateToolStripButton.Text = iterateToolStripMenuItem.Text;
			iterateToolStripButton.ToolTipText = CombineToolTip(iterateToolStripButton.Text, iterateToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Executes the program to the end of a single iteration."));
			pauseToolStripButton.Text = pauseToolStripMenuItem.Text;
			pauseToolStripButton.ToolTipText = CombineToolTip(pauseToolStripButton.Text, pauseToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Suspends the current program execution immediately\nafter the last invoked filter is finished."));
			stopToolStripButton.Text = stopToolStripMenuItem.Text;
			stopToolStripButton.ToolTipText = CombineToolTip(stopToolStripButton.Text, stopToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Stops the program immediately after the last invoked filter is finished."));
			iterateMacroToolStripButton.Text = iterateMacroToolStripMenuItem.Text;
			iterateMacroToolStripButton.ToolTipText = CombineToolTip(iterateMacroToolStripButton.Text, iterateMacroToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Executes the current program to the end of iteration of the currently\nselected macrofilter (which acts like a breakpoint location)."));
			stepOverToolStripButton.Text = stepOverToolStripMenuItem.Text;
			stepOverToolStripButton.ToolTipText = CombineToolTip(stepOverToolStripButton.Text, stepOverToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Executes next single instance of a filter or a macrofilter,\nwithout entering into the macrofilter."));
			stepIntoToolStripButton.Text = stepIntoToolStripMenuItem.Text;
			stepIntoToolStripButton.ToolTipText = CombineToolTip(stepIntoToolStripButton.Text, stepIntoToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Executes next single filter instance.\nIf it is an instance of a macrofilter, it enters into the macrofilter."));
			stepOutToolStripButton.Text = stepOutToolStripMenuItem.Text;
			stepOutToolStripButton.ToolTipText = CombineToolTip(stepOutToolStripButton.Text, stepOutToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Executes all filters until the current macrofilter is finished\nand exits back to the parent macrofilter."));
			hmiDesginerToolStripButton.Text = hmiDesginerToolStripMenuItem.Text;
			// The HMI designer button passes the menu item's ShortcutKeys value rather than its
			// display string, using the CombineToolTip form that takes a Keys value.
			hmiDesginerToolStripButton.ToolTipText = CombineToolTip(hmiDesginerToolStripButton.Text, hmiDesginerToolStripMenuItem.ShortcutKeys, Translator.Tr("Activates the Human Machine Interface designer (graphical interface designer)\nfor currently opened program."));
			statsToolStripButton.Text = statsToolStripMenuItem.Text;
			statsToolStripButton.ToolTipText = CombineToolTip(statsToolStripButton.Text, statsToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Shows information about the execution times of each filter of the selected macrofilter."));
			// Diagnostic mode has no menu shortcut to reuse, so Keys.None is passed, and both the
			// button text and the tooltip title are translated directly.
			diagnosticModeToolStripButton.Text = Translator.Tr("Diagnostic Mode");
			diagnosticModeToolStripButton.ToolTipText = CombineToolTip(Translator.Tr("Diagnostic Mode"), Keys.None, Translator.Tr("Turns on or off the Diagnostic Mode, which controls, whether filters compute additional informations\nhelpful for program debugging, but resulting in slower program execution."));
			viewHelpToolStripButton.Text = viewHelpToolStripMenuItem.Text;
			viewHelpToolStripButton.ToolTipText = CombineToolTip(viewHelpToolStripButton.Text, viewHelpToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Opens up the documentation of WelreVio."));
			messageToSupportToolStripButton.Text = messageToSupportToolStripMenuItem.Text;
			messageToSupportToolStripButton.ToolTipText = CombineToolTip(messageToSupportToolStripButton.Text, messageToSupportToolStripMenuItem.ShortcutKeyDisplayString, Translator.Tr("Sends an e-mail to support with attached WelreVio screenshot,\nlog and optional user supplied message."));

			// The preview layout buttons also use the ShortcutKeys form of CombineToolTip, each
			// reading the shortcut of its matching View menu item.
			singlePreviewToolStripButton.Text = singlePreviewToolStripMenuItem.Text;
			singlePreviewToolStripButton.ToolTipText = CombineToolTip(singlePreviewToolStripButton.Text, singlePreviewToolStripMenuItem.ShortcutKeys, Translator.Tr("Arranges previews in a single window."));
			previews2x2ToolStripButton.Text = previews2x2ToolStripMenuItem.Text;
			previews2x2ToolStripButton.ToolTipText = CombineToolTip(previews2x2ToolStripButton.Text, previews2x2ToolStripMenuItem.ShortcutKeys, Translator.Tr("Arranges previews in 2x2 mode."));
			horizontalPreviewsToolStripButton.Text = horizontalPreviewsToolStripMenuItem.Text;
			horizontalPreviewsToolStripButton.ToolTipText = CombineToolTip(horizontalPreviewsToolStripButton.Text, horizontalPreviewsToolStripMenuItem.ShortcutKeys, Translator.Tr("Arranges previews horizontally."));
			verticalPreviewsToolStripButton.Text = verticalPreviewsToolStripMenuItem.Text;
			verticalPreviewsToolStripButton.ToolTipText = CombineToolTip(verticalPreviewsToolStripButton.Text, verticalPreviewsToolStripMenuItem.ShortcutKeys, Translator.Tr("Arranges previews vertically."));
			autoPreviewsBySelectionToolStripButton.Text = autoPreviewsBySelectionToolStripMenuItem.Text;
			// The menu item's tooltip is set before the button's because the button's tooltip
			// reads it back as its description. Swapping these two lines would give the button the
			// description from the previous language.
			autoPreviewsBySelectionToolStripMenuItem.ToolTipText = Translator.Tr("Displays data from currently selected filters.");
			autoPreviewsBySelectionToolStripButton.ToolTipText = CombineToolTip(autoPreviewsBySelectionToolStripButton.Text, autoPreviewsBySelectionToolStripMenuItem.ShortcutKeys, autoPreviewsBySelectionToolStripMenuItem.ToolTipText);
			autoPreviewsByMacrofilterToolStripButton.Text = autoPreviewsByMacrofilterToolStripMenuItem.Text;
			// The same ordering rule applies to the macrofilter-based auto previews: the menu
			// item's tooltip first, then the button that reuses it.
			autoPreviewsByMacrofilterToolStripMenuItem.ToolTipText = Translator.Tr("Displays data from all filters in the current macrofilter.");
			autoPreviewsByMacrofilterToolStripButton.ToolTipText = CombineToolTip(autoPreviewsByMacrofilterToolStripButton.Text, autoPreviewsByMacrofilterToolStripMenuItem.ShortcutKeys, autoPreviewsByMacrofilterToolStripMenuItem.ToolTipText);
			hmiPreviewModeToolStripButton.Text = hmiPreviewModeToolStripMenuItem.Text;
			hmiPreviewModeToolStripButton.ToolTipText = CombineToolTip(hmiPreviewModeToolStripButton.Text, hmiPreviewModeToolStripMenuItem.ShortcutKeys, Translator.Tr("Activates a preview layout containing only the HMI window."));
			// The user-defined layout buttons take their text and shortcut from the custom1,
			// custom2 and custom3 menu items respectively, even though the names differ.
			userDefinedPreviews1ToolStripButton.Text = custom1PreviewModeToolStripMenuItem.Text;
			userDefinedPreviews1ToolStripButton.ToolTipText = CombineToolTip(userDefinedPreviews1ToolStripButton.Text, custom1PreviewModeToolStripMenuItem.ShortcutKeys, Translator.Tr("Activates the first preview layout defined by the user."));
			userDefinedPreviews2ToolStripButton.Text = custom2PreviewModeToolStripMenuItem.Text;
			userDefinedPreviews2ToolStripButton.ToolTipText = CombineToolTip(userDefinedPreviews2ToolStripButton.Text, custom2PreviewModeToolStripMenuItem.ShortcutKeys, Translator.Tr("Activates the second preview layout defined by the user."));
			userDefinedPreviews3ToolStripButton.Text = custom3PreviewModeToolStripMenuItem.Text;
			userDefinedPreviews3ToolStripButton.ToolTipText = CombineToolTip(userDefinedPreviews3ToolStripButton.Text, custom3PreviewModeToolStripMenuItem.ShortcutKeys, Translator.Tr("Activates the third preview layout defined by the user."));

			// Options of the tool window context menus. The key "Show Search Bar" is used for two
			// separate items, one for filter search and one for HMI search.
			tsmShowBottomHelp.Text = Translator.Tr("Show Context Help");
			tsMenuPropertiesHelp.Text = Translator.Tr("Show Filter Properties Help");
			tsMenuAutoClosing.Text = Translator.Tr("Close Open Groups");
			tsMenuFilterGrouping.Text = Translator.Tr("Merge Filters by Group");
			tsMenuShowSectionSuggestions.Text = Translator.Tr("Show Section Suggestions");
			tsMenuShowFilterSearch.Text = Translator.Tr("Show Search Bar");
			tsMenuToolboxSmallIcons.Text = Translator.Tr("Small Icons");
			tsMenuToolboxHelp.Text = Translator.Tr("Show Toolbox Help");
			tsMenuShowMacrofilterUsage.Text = Translator.Tr("Show Macrofilter Usage");
			tsMenuExplorerHelp.Text = Translator.Tr("Show Project Explorer Help");
			tsMenuShowHMISearch.Text = Translator.Tr("Show Search Bar");
			tsMenuHmiControlsHelp.Text = Translator.Tr("Show HMI Controls Help");

			// Context menu entries for documents in the preview area: closing, undocking,
			// splitting, new tabs and comments.
			toolStripMenuItemDocumentClose.Text = Translator.Tr("Close");
			toolStripMenuItemDocumentCloseAllButThis.Text = Translator.Tr("Close All But This");
			toolStripMenuItemDocumentCloseAll.Text = Translator.Tr("Close All");
			undockToolStripMenuItem.Text = Translator.Tr("Undock");
			toolStripMenuItemRemovePreview.Text = Translator.Tr("Remove Preview");
			toolStripMenuItemShowPreviewSource.Text = Translator.Tr("Show Preview Source");
			toolStripMenuItemDocumentSplitHorizontally.Text = Translator.Tr("Split View Horizontally");
			toolStripMenuItemDocumentSplitVertically.Text = Translator.Tr("Split View Vertically");
			toolStripMenuItemDocumentNewTab.Text = Translator.Tr("Create New Tab");
			toolStripMenuItemDocumentEditComment.Text = Translator.Tr("Edit Comment");

			// Buttons of the properties panel toolbar. They switch between property and event
			// editing, and between alphabetical and categorized ordering.
			propertiesToolStripButton.Text = Translator.Tr("Edit Properties");
			eventsToolStripButton.Text = Translator.Tr("Edit Events");
			propertiesAzToolStripButton.Text = Translator.Tr("Alphabetical View");
			propertiesCategorizedToolStripButton.Text = Translator.Tr("Categorized View");

			// Filter and grouping options of the results window, plus the two modes that choose
			// between whole-macrofilter and selection results.
			tsMenuResultsShowOnlyVisible.Text = Translator.Tr("Show Only Visible");
			tsMenuResultsShowOnlyTextual.Text = Translator.Tr("Show Only Textual");
			tsMenuResultsShowOnlyChecked.Text = Translator.Tr("Show Only Checked");
			tsMenuResultsShowOnlyLabeled.Text = Translator.Tr("Show Only Labeled");
			tsMenuResultsUseLabels.Text = Translator.Tr("Use Labels");
			tsMenuResultsShowStatistics.Text = Translator.Tr("Show Statistics");
			tsMenuResultsCurrentMacrofilterMode.Text = Translator.Tr("Show Results for Entire Macrofilter");
			tsMenuResultsSelectionMode.Text = Translator.Tr("Show Results for Selection");

			// Status texts are stored in fields rather than assigned to a control, so they only
			// take effect when the status display next reads them.
			statusNoProgram = Translator.Tr("No program loaded");
			statusLoading = Translator.Tr("Loading...");
			statusNotStarted = Translator.Tr("Not started");
			statusOpening = Translator.Tr("Opening...");
			statusPaused = Translator.Tr("Paused");
			statusPausing = Translator.Tr("Pausing...");
			statusRunning = Translator.Tr("Running...");
			statusIterating = Translator.Tr("Iterating...");
			statusSteppingInto = Translator.Tr("Stepping into...");
			statusSteppingOver = Translator.Tr("Stepping over...");
			statusSteppingOut = Translator.Tr("Stepping out...");
			statusStopping = Translator.Tr("Stopping...");
			// This key contains a {0} composite-format placeholder, so its translated text must
			// keep its own {0} as well.
			statusRerunning = Translator.Tr("Re-executing {0} filter...");

			// UpdateGUIState runs after all status fields have been reassigned, so any state text
			// it takes from them is already in the new language.
			UpdateGUIState();
			// Refresh is requested on each open preview document, so content drawn while the old
			// language was active can be redrawn.
			foreach (var panel in dataPreviewsPanel.Documents)
			{
				panel.Refresh();
			}

			// Each editor panel in the macrofilter navigator has its view reloaded, and this
			// happens only after all captions above are in place.
			foreach (var macro in macrofiltersNavigator.EditorPanels)
			{
				macro.ReloadView();
			}

			// The hint box is given the language symbol, not the title-cased name shown in the
			// language indicator above.
			hintBox.SetLanguage(Translator.CurrentLanguageSymbol);
			// Properties and help content are refreshed last, after every caption and status
			// string has been updated.
			RefreshPropertiesAndHelp();
		}

        #endregion
    }
}

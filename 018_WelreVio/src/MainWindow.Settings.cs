/*
 * Restores and saves the main window's settings, and keeps the window's controls in step with
 * later changes to the settings singleton. ApplySettings loads the stored docking layout through
 * PrepareLayoutXmlToLoad and the results grid columns, then attaches one handler per settings
 * event. SaveProgramSettings goes the other way: PrepareLayoutSettings stores the current layout,
 * stamped with the relative DPI by PrepareLayoutXmlToSave, so a later load can rescale pixel
 * values. Also here are theme switching, settings reset with optional restart, the per-user
 * project file association, the splash window's lifetime, and reloading or unloading a user filter
 * library around a program restore point.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using TD.SandDock;

using ZENLEVIO.Forms;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using Garmetra;
using String = System.String;
using TallaRo;
using TallaRo.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Repository;
using WelreVio.Execution;
using WelreVio.SandDockDPIAware;

using SkinSoft.VisualStyler;
using TallaRo.ProgramEditor.Drawing;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio
{
    public partial class MainWindow : Form,
    IHMIServiceProvider, ITranslatableControl,
    IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor,
    ICurrentProgramFilePathProvider
    {
        /// <summary>
        /// Moves the navigator's macro drop-down panel into a new dockable window. The handlers
        /// keep the menu item's check state in step, and on close they hand the panel back and
        /// clear the field, so a later call builds a fresh window.
        /// </summary>
        private void InitMacrofiltersNavigatorFloatingWindow()
        {
            macrofiltersNavigatorUndockedListWindow = new TD.SandDock.DockableWindow(sandDockManager, macrofiltersNavigator.MacrosComboBoxDropDownPanel, macrofiltersNavigator.MacrosComboBoxDropDownPanel.Text);
            // The Guid is a constant, so every window created here carries the same identity in
            // the dock manager.
            macrofiltersNavigatorUndockedListWindow.Guid = new Guid("1DE3FFF8-0938-4092-9FDF-B9F963C6CF58");
            macrofiltersNavigatorUndockedListWindow.Load += (object sender, EventArgs args) =>
            {
                this.macroNavigatorToolStripMenuItem.Checked = true;
            };
            // Both Layout and LostFocus ask the navigator to record the panel's current bounds, so
            // the last undocked position is kept up to date.
            macrofiltersNavigatorUndockedListWindow.Layout += (a, b) =>
            {
                macrofiltersNavigator.RefreshDropDownListPanelFormLastUndockedBounds();
            };
            macrofiltersNavigatorUndockedListWindow.LostFocus += (a, b) =>
            {
                macrofiltersNavigator.RefreshDropDownListPanelFormLastUndockedBounds();
            };
            macrofiltersNavigatorUndockedListWindow.Closing += (a, b) =>
            {
                macrofiltersNavigator.OnClosingFormContainingDropDownList();
            };
            macrofiltersNavigatorUndockedListWindow.Closed += (a, b) =>
            {
                // The panel is removed before Dispose because disposing a WinForms control also
                // disposes its child controls. The navigator keeps the panel and expands it again
                // below.
                macrofiltersNavigatorUndockedListWindow.Controls.Remove(macrofiltersNavigator.MacrosComboBoxDropDownPanel);
                macrofiltersNavigatorUndockedListWindow.Dispose();
                macrofiltersNavigatorUndockedListWindow = null;
                macrofiltersNavigator.ExpandDropDown();
                macroNavigatorToolStripMenuItem.Checked = false;
            };
        }

        private void macrofiltersNavigator_ProgramStopRequested(object sender, ProgramStopRequestEventArgs e)
        {
            // RequestProgramStop returning false means the stop did not happen, so the navigator's
            // request is cancelled.
            e.Cancel = !RequestProgramStop();
        }

        /// <summary>
        /// Rescales pixel values in a saved docking layout by current relative DPI divided by the
        /// DPI stored with it. For example, a layout saved at 1.0 and loaded at 1.5 gives factor
        /// 1.5, so "100, 200" becomes "150, 300". Without a RelativeDPI node, or when it fails to
        /// parse, the factor stays 1.0 and values pass through unchanged.
        /// </summary>
        private String PrepareLayoutXmlToLoad(String input)
        {
            System.Xml.XmlDocument layout = new XmlDocument();
            layout.LoadXml(input);
            float dpiFactor = 1.0f;

            XmlNode dpiNode = layout.SelectSingleNode("/Layout/RelativeDPI");
            if (dpiNode != null)
            {
                try
                {
                    // Invariant culture matches the format PrepareLayoutXmlToSave writes, so a
                    // decimal point parses the same under any UI culture.
                    float relativeDpi = float.Parse(dpiNode.InnerXml, CultureInfo.InvariantCulture);
                    dpiFactor = TallaRo.Controls.HighDPIHelper.RelativeDPI / relativeDpi;
                }
                catch (Exception)
                {
                }
            }

            // Collects every size, location and bounds attribute from the five layout paths into
            // one sequence, so they are all scaled the same way.
            foreach (XmlAttribute attribute in
                from XmlAttribute x in layout.SelectNodes("/Layout/Window/@DockedSize")
                    .Cast<XmlAttribute>()
                        .Concat
                        (layout.SelectNodes("/Layout/Container/@ContentSize").Cast<XmlAttribute>())
                        .Concat
                        (layout.SelectNodes("/Layout/Window/@FloatingLocation").Cast<XmlAttribute>())
                        .Concat
                        (layout.SelectNodes("/Layout/Window/@FloatingSize").Cast<XmlAttribute>())
                        .Concat
                       (layout.SelectNodes("/Layout/FloatingContainer/@Bounds").Cast<XmlAttribute>())
                select x)
            {
                List<String> values = new List<String>();
                // int.Parse accepts surrounding whitespace by default, so parts such as " 200"
                // left by the ", " separator still parse. The cast truncates: 101 * 1.5 = 151.5
                // gives 151.
                foreach (String number in attribute.InnerXml.Split(','))
                {
                    try
                    {
                        values.Add(
                            ((int)(int.Parse(number, CultureInfo.InvariantCulture) * dpiFactor))
                            .ToString(CultureInfo.InvariantCulture));
                    }
                    catch (Exception)
                    {
                        // A part that is not an integer is kept as it was rather than dropping the
                        // attribute.
                        values.Add(number); // copy number
                    }
                }
                // Parts are rejoined with ", ", so the count and order of values stay the same as
                // in the input.
                attribute.InnerXml = String.Join(", ", values);
            }

            return layout.OuterXml;
        }

        /// <summary>
        /// Appends a RelativeDPI element holding the current relative DPI to the layout XML before
        /// it is stored. The input must have a Layout root element, because the result of
        /// SelectSingleNode is used without a null check.
        /// </summary>
        private String PrepareLayoutXmlToSave(String input)
        {
            System.Xml.XmlDocument layout = new XmlDocument();
            layout.LoadXml(input);

            XmlElement dpi = layout.CreateElement("RelativeDPI");
            dpi.InnerXml = TallaRo.Controls.HighDPIHelper.RelativeDPI.ToString(CultureInfo.InvariantCulture);
            layout.SelectSingleNode("/Layout").AppendChild(dpi);

            return layout.OuterXml;
        }

        /// <summary>
        /// Applies the stored layout and current settings values, then subscribes the window to
        /// every settings change event. Each call adds all the handlers again, so it is meant to
        /// run once per window. Options.Refresh is called last, after every handler is attached.
        /// </summary>
        private void ApplySettings()
        {
            AVSSettings settings = AVSSettings.Instance;

            // An empty stored layout leaves the dock manager's default arrangement in place.
            if (!settings.Layout.IsEmpty)
                sandDockManager.SetLayout(PrepareLayoutXmlToLoad(settings.Layout.Code));

            if (!settings.ResultsControl.IsEmpty)
                this.resultsGrid.Columns.LoadLayout(GridColumnsLayout.FromXml(settings.ResultsControl.Code));

            updateRecentProjectsSubMenu();

            this.consoleWindow.LastConsoleDir = settings.RecentDirectories.Console;

            // A language change switches the translator and the thread UI culture first, so the
            // refreshed indicators, properties and previews pick up the new language.
            settings.LanguageChanged += (s, e) =>
            {
                Translator.SetLanguageBySymbol(settings.Language);
                Translator.SetCurrentThreadUICulture();
                RefreshLanguageIndicator();
                RefreshLanguageCheckStates();

                RefreshPropertiesControl();
                dataPreviewsPanel.UpdateAllViews();
            };

            settings.RecentFilesChanged += delegate(object s, EventArgs e)
            {
                updateRecentProjectsSubMenu();
            };

            settings.ThemeChanged += this.settings_ThemeChanged;
            // Invoked directly once so the current theme is applied at startup, not only after the
            // next change.
            this.settings_ThemeChanged(this, EventArgs.Empty); // apply theme

            settings.UserLevelChanged += (s, e) =>
            {
                RefreshUserLevelIndicator();
                RefreshMenuItemsVisibility();
                RefreshUserLevelCheckStates();
                toolboxAndCatalog.ReloadRepository();
                RefreshPropertiesControl();
                UpdateStartupMacrofiltersState();
            };

            // The watcher is switched only when its directory exists, which avoids enabling events
            // on a missing path.
            settings.Options.AutoReloadFiltersChanged += new EventHandler((s, e) =>
            {
                if (Directory.Exists(internalFiltersRepoWatcher.Path))
                    internalFiltersRepoWatcher.EnableRaisingEvents = settings.Options.AutoReloadFilters;
            });

            // Sets the current value now and subscribes for later changes. A second handler on the
            // same event further down updates the toolbar button and menu item.
            executionStatusBar.DiagnosticModeState = settings.Options.ExecutionInDiagnosticsMode;
            settings.Options.ExecutionInDiagnosticsModeChanged += new EventHandler((s, e) =>
            {
                executionStatusBar.DiagnosticModeState = settings.Options.ExecutionInDiagnosticsMode;
            });

            settings.Options.FilterCatalogSettings.AutoClosingFilterGroupsChanged += new EventHandler((s, e) =>
            {
                toolboxAndCatalog.AutoClosingGroups = settings.Options.FilterCatalogSettings.AutoClosingFilterGroups;
            });

            settings.Options.FilterCatalogSettings.FilterSearchBarChanged += new EventHandler((s, e) =>
            {
                toolboxAndCatalog.SearchBoxVisible = settings.Options.FilterCatalogSettings.FilterSearchBar;
            });

            settings.Options.FilterCatalogSettings.GroupFiltersByLibraryChanged += (s, e) =>
            {
                toolboxAndCatalog.GroupFiltersByLibrary = settings.Options.FilterCatalogSettings.GroupFiltersByLibrary;
            };

            // FilterGroupingEnabledChanged has two handlers, this one and the next. Both run on
            // each change: one regroups the catalog, the other refreshes the properties control.
            settings.Options.FilterCatalogSettings.FilterGroupingEnabledChanged += (s, e) =>
            {
                toolboxAndCatalog.GroupFilters = settings.Options.FilterCatalogSettings.FilterGroupingEnabled;
            };

            settings.Options.FilterCatalogSettings.FilterGroupingEnabledChanged += (s, e) =>
            {
                RefreshPropertiesControl();
            };

            settings.Options.ToolboxSettings.SmallIconsChanged += new EventHandler((s, e) =>
            {
                toolboxAndCatalog.ReloadRepository();
            });

            // The chained assignment gives the menu check mark and the properties help panel the
            // same new value.
            settings.Options.FilterPropertiesSettings.IsBottomHelpVisibleChanged += (s, e) =>
                tsmShowBottomHelp.Checked = propertiesControl.ContextHelpVisible = settings.Options.FilterPropertiesSettings.IsBottomHelpVisible;

            // Run once for the current editor view type, then subscribed so later view changes
            // update the column too.
            this.UpdatePropertiesColumnVisibility(this, EventArgs.Empty);
            settings.Options.ProgramEditorSettings.EditorViewTypeChanged += this.UpdatePropertiesColumnVisibility;

            settings.Options.ConsoleSettings.ShowDateChanged += new EventHandler((s, e) =>
            {
                consoleWindow.ShowDate = settings.Options.ConsoleSettings.ShowDate;
            });

            settings.Options.ConsoleSettings.ShowTimeChanged += new EventHandler((s, e) =>
            {
                consoleWindow.ShowTime = settings.Options.ConsoleSettings.ShowTime;
            });

            settings.Options.ConsoleSettings.ShowLevelChanged += new EventHandler((s, e) =>
            {
                consoleWindow.ShowLevel = settings.Options.ConsoleSettings.ShowLevel;
            });

            settings.Options.ConsoleSettings.DebugModeChanged += new EventHandler((s, e) =>
            {
                // The console's debug mode is set before UpdateLogLevel, so the log level is
                // recomputed with the new mode.
                consoleWindow.Console.DebugMode = settings.Options.ConsoleSettings.DebugMode;

                consoleWindow.UpdateLogLevel();
            });

            settings.Options.ExecutionInDiagnosticsModeChanged += new EventHandler((s, e) =>
            {
                diagnosticModeToolStripButton.Checked = settings.Options.ExecutionInDiagnosticsMode;
                diagnosticModeToolStripMenuItem.Checked = settings.Options.ExecutionInDiagnosticsMode;
                // Program editors are invalidated so they repaint with the new diagnostics mode
                // state.
                macrofiltersNavigator.InvalidateAllProgramEditors();
                UpdateSelectedPortObservers();
            });

            settings.Options.ShortNamesChanged += (s, e) => UpdateWindowTitle();

            // Assigned with "=" rather than "+=", so this replaces any earlier delegate. The
            // sender is used as the settings form's button and disabled while the reload runs.
            // Nothing happens when RequestProgramStop refuses to stop the program.
            settings.Options.FiltersReloadRequested = (s, e) =>
            {
                if (RequestProgramStop())
                {
                    (s as System.Windows.Forms.Button).Enabled = false;

                    // The wait dialog runs on its own thread with its own modal loop, while
                    // ReloadGlobalRepo runs on the calling thread.
                    WaitForm waitForm = new WaitForm("WelreVio",
                        Translator.Tr("Reloading filter library..."), "", null);
                    waitForm.SetPreferredScreen(Screen.FromControl(this));

                    Thread waitFormThread = new Thread(() =>
                    {
                        waitForm.ShowDialog();
                    });

                    waitFormThread.Start();

                    bool wereErrorsFound = this.ReloadGlobalRepo();

                    // Waiting until the dialog is shown before closing it means a fast reload
                    // cannot call Close before ShowDialog has started. Join then ensures the
                    // dialog thread has ended.
                    waitForm.WaitForDialogShow();
                    waitForm.Close();
                    waitFormThread.Join();

                    (s as System.Windows.Forms.Button).Enabled = true;

                    // The information box appears only when ReloadGlobalRepo reports errors, and
                    // it points the user to the console.
                    if (wereErrorsFound)
                        MessageBox.Show(Translator.Tr("Filter library has been reloaded"), Translator.Tr("See console entries for details."),
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            };

            // Also a plain assignment. An explicit check shows the "already default" message when
            // the association is current.
            settings.Options.ProgramAssociationCheckRequested = (s, e) =>
                this.CheckFileAssociation(showMessageIfCurrent: true);

            settings.Options.FloatingPointPrecisionChanged += (sender, args) =>
            {
                // The global formatter, the port observers, the grids and the previews all take
                // the new precision. Each observer is then updated and the views are invalidated,
                // so values are redrawn with it.
                Formatter.ChangeFloatingFormat(settings.Options.FloatingPointPrecision);
                selectionPortObservers.FloatsPrecision = settings.Options.FloatingPointPrecision;
                foreach (var observer in selectionPortObservers.OfType<PortObserver>())
                    observer.Update();
                resultsGrid.Invalidate();
                this.dataPreviewsPanel.UpdateAllViews();
                this.propertiesControl.Invalidate();
                this.Invalidate();
            };

            // Showing or wrapping comments and formulas changes editor geometry, so these three
            // handlers reset the editors' layout rather than only repainting.
            settings.Options.ProgramEditorSettings.ShowCommentsChanged += (s, e) =>
                macrofiltersNavigator.ResetProgramEditorsLayout();

            settings.Options.ProgramEditorSettings.WrapCommentsChanged += (s, e) =>
                macrofiltersNavigator.ResetProgramEditorsLayout();

            settings.Options.ProgramEditorSettings.WrapFormulasChanged += (s, e) =>
                macrofiltersNavigator.ResetProgramEditorsLayout();

            // Quick command access needs only a repaint, so editors are invalidated without a
            // layout reset.
            settings.Options.ProgramEditorSettings.QuickCommandAccessChanged += (s, e) =>
                macrofiltersNavigator.InvalidateAllProgramEditors();

            settings.Options.ResultsSettings.FlatListChanged += () => UpdateSelectedPortObservers();
            settings.Options.ResultsSettings.ResultsContentFilterChanged += () => UpdateSelectedPortObservers();
            settings.Options.ResultsSettings.ResultsContentModeChanged += () => UpdateSelectedPortObservers();
            // UseLabelsChanged is bound directly to Invalidate, so the grid only repaints.
            settings.Options.ResultsSettings.UseLabelsChanged += this.resultsGrid.Invalidate;
            settings.Options.ResultsSettings.ShowStatisticsChanged +=
                () => this.resultsGrid.Columns.ShowStatisticsColumns = settings.Options.ResultsSettings.ShowStatistics;

            settings.Options.Refresh(null);
        }

        /// <summary>
        /// Has an event handler signature so that ApplySettings can call it directly and also
        /// subscribe it to EditorViewTypeChanged.
        /// </summary>
        private void UpdatePropertiesColumnVisibility(object sender, EventArgs e)
        {
            // The data type column is hidden only in the minimal editor view and shown in all
            // others.
            if (AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType == EditorViewType.Minimal)
                this.propertiesControl.HideColumn(ColumnName.Type);
            else
                this.propertiesControl.ShowColumn(ColumnName.Type);
        }

        /// <summary>
        /// Copies the current docking layout, stamped with relative DPI, and the results column
        /// layout into the settings object. Nothing is written to disk here.
        /// </summary>
        protected void PrepareLayoutSettings()
        {
            AVSSettings.Instance.Layout.Code = PrepareLayoutXmlToSave(sandDockManager.GetLayout());
            AVSSettings.Instance.ResultsControl.Code = resultsGrid.Columns.SaveLayout().ToXml();
        }

        /// <summary>
        /// Creates the settings directory first when it is missing, then captures the layout before
        /// AVSSettings.Save so the saved file holds the current window arrangement.
        /// </summary>
        protected void SaveProgramSettings()
        {
            if (!Directory.Exists(AVSSettings.SettingsDirectory))
                Directory.CreateDirectory(AVSSettings.SettingsDirectory);

            PrepareLayoutSettings();
            AVSSettings.Save();
        }

        /// <summary>
        /// Applies the selected color theme to the skinning library and the docking renderer. The
        /// visual styler's EndInit runs only on the first call, tracked by
        /// isVisualStylerInitialized.
        /// </summary>
        private void settings_ThemeChanged(object sender, EventArgs e)
        {
            if (!isVisualStylerInitialized)
            {
                visualStyler.EndInit();
                isVisualStylerInitialized = true;
            }

            // Select system theme
            if (AVSSettings.Instance.Theme == ColorTheme.None)
            {
                // The None theme removes the application skin and goes back to the plain renderer,
                // with no restart needed.
                SkinSoft.VisualStyler.VisualStyler.RemoveApplicationSkin();
                sandDockManager.Renderer = new WhidbeyRenderer_DPIAware();
                GlobalVisualThemesHelper.ChangeTheme(null, null);
            }
            else
            {
                // When the application started without a theme, switching to a themed look only
                // shows a restart notice and returns. That early return also skips the image size
                // rescale at the end.
                if (initialTheme == ColorTheme.None)
                {
                    MessageBox.Show(Translator.Tr("Themes will be enabled after Studio restart"),
                                    Translator.Tr("Restart WelreVio manually to see changes in selected theme."),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Common dialogs are skinned for every theme except Silver.
                VisualStyler.SkinCommonDialogs = AVSSettings.Instance.Theme != ColorTheme.Silver;

                SkinSoft.VisualStyler.VisualStyler.RestoreApplicationSkin();

                // The resource name is built from the enum name, so Blue gives
                // "WelreVio.Skins.Office2007 (Blue).vssf". The resource stream is opened
                // separately for each of the two consumers.
                string resourceName = "WelreVio.Skins.Office2007 (" + AVSSettings.Instance.Theme + ").vssf";
                VisualStyler.LoadVisualStyle(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));
                GlobalVisualThemesHelper.ChangeTheme(
                    AVSSettings.Instance.Theme.ToString(),
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));

                // Select themed renderer
                switch (AVSSettings.Instance.Theme)
                {
                    case ColorTheme.Blue:
                        sandDockManager.Renderer
                            = new Office2007Renderer_DPIAware(
                                TD.SandDock.Rendering.Office2007ColorScheme.Blue);

                        break;

                    case ColorTheme.Silver:
                        sandDockManager.Renderer
                            = new Office2007Renderer_DPIAware(
                                TD.SandDock.Rendering.Office2007ColorScheme.Silver);
                        break;

                    case ColorTheme.Black:
                        sandDockManager.Renderer
                            = new Office2007Renderer_DPIAware(
                                    TD.SandDock.Rendering.Office2007ColorScheme.Black);
                        break;

                    // Islander reuses the Black docking colour scheme.
                    case ColorTheme.Islander:
                        sandDockManager.Renderer = new
                            Office2007Renderer_DPIAware(
                                TD.SandDock.Rendering.Office2007ColorScheme.Black);
                        break;
                }
            }

            // Runs after either branch has set a renderer, scaling the 16x16 icon size to the
            // current DPI.
            sandDockManager.Renderer.ImageSize = TallaRo.Controls.HighDPIHelper.Rescale(new Size(16, 16));
        }

        protected override void OnSystemColorsChanged(EventArgs e)
        {
            // Predefined colors are refreshed before the base class raises SystemColorsChanged, so
            // handlers see the updated values.
            ZENLEVIO.Common.GlobalVisualThemesHelper.UpdatePredefinedColors();
            base.OnSystemColorsChanged(e);
        }

        /// <summary>
        /// Resets settings by deleting the settings file. A restart then applies the defaults,
        /// either now or left to the user later.
        /// </summary>
        private void settingsForm_resetRequested(object sender, EventArgs e)
        {
            bool fileSaveAborted;
            // Stops the reset when the user cancels the unsaved data prompt.
            this.CheckForUnsavedData(out fileSaveAborted);

            if (fileSaveAborted)
                return;

            DialogResult choice = MessageBox.ShowCustom(new MessageBoxParameters()
            {
                Owner = sender as Form,
                Header = Translator.Tr("Do you want to restart Studio now?"),
                Message = Translator.Tr("Restart of WelreVio is required to complete the settings reset."),
                CustomYesText = Translator.Tr("&Restart now"),
                CustomNoText = Translator.Tr("Restart &later"),
                Buttons = MessageBoxButtons.YesNoCancel,
                Icon = MessageBoxIcon.Question
            });

            // Cancel, or closing the box, returns before anything is deleted. Only Yes or No go
            // on.
            if (choice != DialogResult.Yes && choice != DialogResult.No)
                return;

            try
            {
                // resetRequested is set before the file is deleted.
                this.resetRequested = true;
                AVSSettings.Instance.DeleteSettingsFile();

                if (choice == DialogResult.Yes)
                {
                    // closingAborted is cleared before Close, so the check afterwards reflects
                    // only this close attempt. Marking the program unchanged keeps Close from
                    // treating it as changed.
                    this.closingAborted = false;
                    this.IsProgramChanged = false;
                    this.Close();
                    if (!closingAborted)
                    {
                        // The new process starts only after the application exit is requested and
                        // the lock is released.
                        Application.Exit();
                        AppProgram.ReleaseLock();
                        System.Diagnostics.Process.Start(System.Windows.Forms.Application.ExecutablePath);
                    }
                }

                // The settings form is closed for both Yes and No. On No, the reset takes effect
                // at the next manual start.
                Form settingsForm = sender as Form;
                if (settingsForm != null)
                    settingsForm.Close();
            }
            catch (Exception ex)
            {
                // The error box is owned by the settings form when the sender is one.
                MessageBox.Show(sender as Form, "",
                                Translator.Tr("Could not reset settings"),
                                ex.Message,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Checks whether .avproj files open in this executable and offers to register it. The
        /// check reads HKEY_CLASSES_ROOT, which merges per-user and machine-wide classes.
        /// Registration writes only under HKEY_CURRENT_USER\Software\Classes.
        /// </summary>
        private void CheckFileAssociation(bool showMessageIfCurrent)
        {
            string progId = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title;
            string progPath = Assembly.GetExecutingAssembly().Location;
            string assocId = Registry.GetValue("HKEY_CLASSES_ROOT\\." + "avproj", "", null) as string;
            string cmdLine = Registry.GetValue("HKEY_CLASSES_ROOT\\" + progId + "\\shell\\open\\command", "", null) as string;
            // The current state requires both that .avproj maps to this assembly's title and that
            // the open command contains this assembly's path. A matching ProgID that points at
            // another install still counts as not current.
            if (assocId != null && assocId == progId && cmdLine != null && cmdLine.Contains(progPath))
            {
                if (showMessageIfCurrent)
                    MessageBox.Show(Translator.Tr("Current program is already default"),
                                Translator.Tr("The currently running WelreVio will be used to open project files (*.avproj)."),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (MessageBox.Show(Translator.Tr("Do you want to set current program as default?"),
                                Translator.Tr("Currently running WelreVio is not set as default for project files (*.avproj)."),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    Registry.SetValue("HKEY_CURRENT_USER\\Software\\Classes\\" + ".avproj", "", progId);
                    Registry.SetValue("HKEY_CURRENT_USER\\Software\\Classes\\" + progId, "",
                                    Translator.Tr("WelreVio project"));
                    Registry.SetValue("HKEY_CURRENT_USER\\Software\\Classes\\" + progId + "\\DefaultIcon", "",
                                    progPath + ",0");
                    // The open command quotes both the executable path and "%1", so paths with
                    // spaces reach the program as one argument.
                    Registry.SetValue("HKEY_CURRENT_USER\\Software\\Classes\\" + progId + "\\shell\\open\\command", "",
                                    "\"" + progPath + "\" \"%1\"");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Translator.Tr("Could not set default program"),
                                    ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // On a registry write failure, the success message is skipped.
                    return;
                }

                MessageBox.Show(Translator.Tr("Current program has been set as default"),
                                Translator.Tr("The currently running WelreVio will be used to open project files (*.avproj)."),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void InitializeSplash()
        {
            // The splash is shown without an owner, before the main window is ready.
            this.splashWindow = new SplashScreenForm();
            this.splashWindow.ProgressText = Translator.Tr("Starting WelreVio...");
            this.splashWindow.Show();
        }

        /// <summary>
        /// Only sends the splash behind other windows. The form stays alive until
        /// DeinitializeSplash disposes it.
        /// </summary>
        public void HideSplash()
        {
            if (this.splashWindow != null)
                this.splashWindow.SendToBack();
        }

        public void DeinitializeSplash()
        {
            if (this.splashWindow != null)
            {
                this.splashWindow.Dispose();
                this.splashWindow = null;
            }
        }

        /// <summary>
        /// Ignored once the splash has been disposed and the field cleared.
        /// </summary>
        private void SetSplashText(string text)
        {
            if (this.splashWindow != null)
                this.splashWindow.ProgressText = text;
        }

        private static void CreateTextFile(string fileName, string text)
        {
            System.IO.File.WriteAllText(fileName, text);
        }

        /// <summary>
        /// Reads an embedded resource of this assembly as text, or returns an empty string when no
        /// resource has that name.
        /// </summary>
        public static string ReadTextFromStream(string resName)
        {
            string result;
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resName))
            {
                if (stream == null)
                    return string.Empty;

                using (System.IO.StreamReader rdr = new System.IO.StreamReader(stream))
                {
                    result = rdr.ReadToEnd();
                    rdr.Close();
                }
                stream.Close();
            }
            return result;
        }

        /// <summary>
        /// Shows a warning box and also logs the same text as a warning. The message box puts the
        /// prompt on a new line, while the log entry joins the two strings directly.
        /// </summary>
        private void ShowWarningAboutDisabledUserFiltersInSomeEdition(string edition)
        {
            string message = string.Format(Translator.Tr("User Filters are not supported in {0} edition."), edition);
            string prompt = Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio.");

            MessageBox.Show(this, "",
                Translator.Tr("Not supported in {0} edition", edition),
                message + "\n" + prompt,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(LogLevel.Warning, message + prompt);
        }

        /// <summary>
        /// All three user filter entry points show the same unsupported-edition warning with
        /// "OpenCV" as the edition name.
        /// </summary>
        private void AddNewUserFilter_Click(object sender, EventArgs e)
        {
            this.ShowWarningAboutDisabledUserFiltersInSomeEdition("OpenCV");
        }

        private void CreateNewGlobalUserFiltersLibrary()
        {
            this.ShowWarningAboutDisabledUserFiltersInSomeEdition("OpenCV");
        }

        private void AddExistingUserFilter_Click(object sender, EventArgs e)
        {
            this.ShowWarningAboutDisabledUserFiltersInSomeEdition("OpenCV");
        }

        /// <summary>
        /// Creates the directory when missing, then opens it through the shell. A failure in either
        /// step is reported with the directory path rather than thrown.
        /// </summary>
        private void NavigateToDirectory(string directory)
        {
            try
            {
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                Process.Start(directory);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "",
                    Translator.Tr("Could not open global user filters directory"),
                    directory + "\n" + ex.Message,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OpenStudioUserFiltersDirectory_Click(object sender, EventArgs e)
        {
            this.NavigateToDirectory(AVSSettings.GlobalUserFiltersDirectory);
        }

        private void OpenRuntimeUserFiltersDirectory_Click(object sender, EventArgs e)
        {
            // The last folder depends on pointer size: a 32-bit process, where IntPtr.Size is 4,
            // opens Win32, and a 64-bit process opens x64.
            string directory = Path.Combine(AVSSettings.PersonalFolder,
                "WelreVio 5.1 Runtime", "Filters",
                IntPtr.Size == 4 ? "Win32" : "x64");

            this.NavigateToDirectory(directory);
        }

        /// <summary>
        /// Reloads one filter library DLL behind a wait dialog. When the library defines user
        /// types, a program restore point is taken first, and the program is restored after the
        /// reload.
        /// </summary>
        private void ReloadGlobalUserFiltersLibrary(string dllFullPath)
        {
            bool programRestored = false;
            if (UserTypeRepository.HasLibraryUserTypes(dllFullPath))
            {
                programRestored = true;
                // If the restore point cannot be created, the method returns before the program is
                // released or the library is touched.
                if (!CreateProgramRestorePoint())
                    return;
            }

            WaitForm waitForm = new WaitForm("WelreVio",
                Translator.Tr("Reloading filter library..."), "", null);
            waitForm.SetPreferredScreen(Screen.FromControl(this));

            Thread waitFormThread = new Thread(() =>
            {
                waitForm.ShowDialog();
            });

            waitFormThread.Start();

            // The executor's program is released before the library is unloaded.
            Executor.ReleaseProgram();

            try
            {
                FiltersLibraryLoader.UnloadLibraryFrom(dllFullPath);
                FiltersLibraryLoader.LoadLibraryFrom(dllFullPath, true, false, true, UserFiltersLibraryDescription.Empty, false);
            }
            catch (Exception ex)
            {
                string message = string.Format(Translator.Tr("Unable to load filter library \"{0}\". {1}"), dllFullPath, ex.Message);
                Log.Instance.WriteMessage(LogLevel.Error, message);
            }
            finally
            {
                // The wait dialog is closed and its thread joined in every case, before the
                // repository change is announced and the program restored.
                waitForm.WaitForDialogShow();
                waitForm.Close();
                waitFormThread.Join();

                OnRepositoryModified();

                if (programRestored)
                    RestoreLastProgram();
            }
        }

        /// <summary>
        /// Unloads a filter library with the same restore point handling as ReloadGlobalRepo's
        /// per-library counterpart above, but without a wait dialog. There is no catch, so an
        /// unload failure still notifies repository modification and restores the program, then
        /// propagates.
        /// </summary>
        private void UnloadGlobalUserFiltersLibrary(string dllFullPath)
        {
            bool programRestored = false;
            if (UserTypeRepository.HasLibraryUserTypes(dllFullPath))
            {
                programRestored = true;
                if (!CreateProgramRestorePoint())
                    return;
            }

            Executor.ReleaseProgram();

            try
            {
                FiltersLibraryLoader.UnloadLibraryFrom(dllFullPath);
            }
            finally
            {
                OnRepositoryModified();

                if (programRestored)
                    RestoreLastProgram();
            }
        }

        /// <summary>
        /// A relative help page path with an anchor for the Toolbox section.
        /// </summary>
        internal static string ToolboxUrl = @"user_interface/FindingFilters.html#Toolbox";

        void AddRepoItemToCurrentMacro(object s, RepoItemEventArgs repoArgs) => macrofiltersNavigator.AddFilterInstanceToCurrentMacro(repoArgs.RepoItem);

        void ShowElementInProjectExplorer(Program.ModelElementHost element)
        {
            // The tree is collapsed first, so only the path to the selected element ends up
            // expanded once it is selected in the opened window.
            projectExplorer.projectExplorerTree.ColapseAll();
            projectExplorerWindow.Open(WindowOpenMethod.OnScreenActivate);
            projectExplorer.SelectItems(new[] { element.Object });
        }
    }
}

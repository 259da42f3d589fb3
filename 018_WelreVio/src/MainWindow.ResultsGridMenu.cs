/*
 * Wires the main window's results grid to the program editor and to the context-menu builder, and
 * handles language, user-level, start-up and settings work. When grid rows are selected, the
 * matching ports in the current program are selected through selectionService. A right-click on a
 * row turns that row's observer and property path into a concrete port, and the menu items are
 * built for that port. Activation events suspend and resume projectFileManager. The language and
 * user-level menus are rebuilt from Translator and AVSSettings. OnShown loads the program and then
 * runs the first-run dialogs, and LoadHints fills native filter hints from Documentation.zip.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TallaRo;
using TallaRo.Controls;
using TallaRo.Results;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Dialogs;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Resources;
using ZENLEVIO.Common;
using ZENLEVIO.Common.Languages;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using TD.SandDock;
using SysaLor;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio
{
    public partial class MainWindow
    {
        /// <summary>
        /// Occurs when the selection in the results grid has changed. 
        /// It is used to update the highlights of the related ports in the program editor.
        /// </summary>
        private void ResultsGrid_SelectedObjectsChanged(object sender, EventArgs e)
        {
            // The grid's selection replaces the editor's selection: every deselect and select
            // below runs within one ServiceTransaction scope, which is disposed when the using
            // block ends.
            using (new ServiceTransaction(selectionService))
            {
                // Deselect all currently selected elements.
                foreach (var item in selectionService.SelectedElements.Where(rh => rh != null).ToList())
                    selectionService.Deselect(item);

                // Only PortObserver rows are used. A row whose port cannot be wrapped in a
                // ModelElementHost, or whose host is not in the current program, maps to null and
                // is filtered out before Select.
                foreach (var host in resultsGrid.SelectedObjects.OfType<PortObserver>().Select(o => ModelElementHost.TryCreateFromPort(o.Port, o.ParentMacroInstance, out ModelElementHost portHost) && portHost.IsInCurrentProgram ? (ModelElementHost?)portHost : null).Where(h => h != null))
                    selectionService.Select(host.Value);
            }
        }

        /// <summary>
        /// Occured when right mouse click occured in the Results Grid.
        /// </summary>
        private void ResultsGrid_ContextMenuItemsRequested(object sender, GridRowContextMenuItemsRequestedEventArgs e)
        {
            // Rows with an empty description get no menu, and e.Items is left as the caller
            // supplied it.
            if (e.Row.RowDescription.IsEmpty)
                return;

            if (e.Row.RowDescription.Observer is PortObserver observer)
            {
                // Array index elements are skipped, and the remaining property names are joined
                // with PortPropertyName's + operator, so rows under different array indices give
                // the same property path.
                var property = e.Row.RowDescription.Path.Elements
                    .Where(el => !el.IsArrayElement)
                    .Aggregate(PortPropertyName.Empty, (p1, p2) => p1 + p2.PropertyName);

                // rowOutput stays null when no existing port matches the row. That null later
                // chooses the "Add … Property Output" item instead of the port options.
                var rowOutput = default(Port);
                // An empty path or a path equal to the port's ShortLocationDescription means the
                // row is the observed port itself. In the second case the property is cleared so
                // it is not treated as a sub-property.
                if (property.IsEmpty)
                    rowOutput = observer.Port;
                else if (property.Equals(observer.Port.ShortLocationDescription))
                {
                    rowOutput = observer.Port;
                    property = PortPropertyName.Empty;
                }
                else if (property.StartsWith(observer.Port.ShortLocationDescription))
                {
                    // The port's own Property is put in front of the remainder. For filter outputs
                    // that full path is looked up as an existing output named
                    // "{PropertyBaseName}.{property}".
                    property = observer.Port.Property + property.TrimStart(observer.Port.ShortLocationDescription);
                    if (observer is FilterInstanceOutputObserver output)
                        rowOutput = output.Output.ParentFilter.FindOutput(string.Format("{0}.{1}", output.Output.PropertyBaseName, property));
                }
                else if (observer is VariantStartPortObserver obs)
                {
                    var basePort = obs.StartPort;
                    // A variant start port property is replaced by its BasePort so that the match
                    // below compares against the underlying start port and not the property port.
                    if (basePort is MacrofilterVariantStartPortProperty variantProperty)
                    {
                        basePort = variantProperty.BasePort;
                    }
                    // Finds a start port property of the parent macro whose Property equals
                    // property.TrimStart(2) and whose base port is this port. FirstOrDefault with
                    // ?. leaves rowOutput null when there is none.
                    rowOutput = obs.StartPort.ParentMacro.StartPortProperties.Where(p => p.Property.Equals(property.TrimStart(2)) && p.BasePort.Port == basePort).FirstOrDefault()?.Port;
                }

                // A fresh list replaces any incoming items, so a port row whose rowOutput is null
                // and whose path fails the test below ends up with an empty menu.
                e.Items = new List<ToolStripItem>();

                // This local function captures observer, rowOutput and e. It is only called when
                // rowOutput is non-null, which is why it dereferences rowOutput without checks.
                void PreparePortOptionsInResultsGridTable()
                {
                    var parentInstance = observer.ParentMacroInstance;
                    if (observer.IsValid)
                    {
                        // Label options need a valid observer. A port that already has a label
                        // gets rename and remove, and any other port gets the option to label it
                        // as a data source.
                        if (DataSourceHelper.HasLabel(rowOutput, out ILabelablePort label))
                        {
                            e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.RenameLabel(label, false));
                            e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.RemoveLabel(label));
                        }
                        else
                            e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.LabelDataSource(rowOutput));
                    }

                    if (!observer.IsValid)
                    {
                        // For an invalid observer the only structural action is removing the port,
                        // and only when it is a filter instance port.
                        if (rowOutput is IFilterInstancePort destPort)
                            e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.RemoveInvalidPort(destPort));
                    }
                    else
                    {
                        // Ports with a non-empty Property are property outputs and can be removed.
                        // For a variant start port property the removal targets its Parent. Plain
                        // ports instead get a show or hide toggle chosen by IsHidden.
                        if (!rowOutput.Property.IsEmpty)
                        {
                            if (rowOutput is FilterInstanceOutput output)
                                e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.RemoveProperty(output));
                            else if (rowOutput is MacrofilterVariantStartPortProperty startPortProperty)
                                e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.RemoveProperty(startPortProperty.Parent));
                        }
                        else
                        {
                            if (rowOutput is IHideablePort hideablePort)
                            {
                                if (hideablePort.IsHidden)
                                {
                                    e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.ShowPort(hideablePort));
                                }
                                else
                                {
                                    e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.HidePort(hideablePort));
                                }
                            }
                        }
                    }

                    if (rowOutput is FilterInstanceOutput instanceOutput)
                    {
                        e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.PropertyOutputs(instanceOutput));

                        if (instanceOutput.HasLimit || instanceOutput.HasElementLimit)
                        {
                            e.Items.Add(new ToolStripMenuItem(Translator.Tr("Remove Limit"), WelreVio.Resources.MacrofiltersNavigator.remove, (s,a) =>
                            {
                                // Clearing limits first asks for the program to stop and does
                                // nothing if that is refused. After Limit and ElementLimit are
                                // nulled, the observer's limits are refreshed and the grid rows
                                // are reset and repainted so the change shows.
                                if (!RequestProgramStop())
                                    return;
                                instanceOutput.Limit = null;
                                instanceOutput.ElementLimit = null;
                                (observer as FilterInstanceOutputObserver)?.RefreshLimits();
                                resultsGrid.ResetRows();
                                resultsGrid.Invalidate();
                            }) { Tag = ToolStripItemGroup.Execution });
                        }

                        if (rowOutput.IsValid)
                            e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.CheckResults(instanceOutput));

                        // Offered only for outputs whose basic type is String and whose Limit is
                        // not already the same literal that the click handler assigns.
                        if (rowOutput.DataType.GetBasicType().Equals(new PinDataType("String")) && !"<\"\">".Equals(instanceOutput.Limit))
                        {
                            e.Items.Add(new ToolStripMenuItem(Translator.Tr("Set Empty String Limit"), null, (s, a) =>
                            {
                                instanceOutput.Limit = "<\"\">";
                                (observer as FilterInstanceOutputObserver)?.RefreshLimits();
                                resultsGrid.ResetRows();
                                resultsGrid.Invalidate();
                            }) { Tag = ToolStripItemGroup.Execution });
                        }
                    }
                    else if (rowOutput is VariantStartPort startPort)
                    {
                        e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.PropertyOutputs(startPort));
                    }

                    // Copy, export and extract all act on observer.OutputInstance, so they are
                    // added only while the observer is valid.
                    if (observer.IsValid)
                    {
                        e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.CopyValue(observer.OutputInstance));
                        e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.ExportToAvdata(observer.OutputInstance));
                        e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.ExtractGlobalParameter(observer.OutputInstance));
                    }

                    // Navigation is always offered, valid or not. The label depends on whether the
                    // port is a filter output, and the click uses the parent macro instance
                    // captured when the menu was built.
                    e.Items.Add(new ToolStripMenuItem((rowOutput is FilterInstanceOutput) ? Translator.Tr("Navigate to Filter Output") : Translator.Tr("Navigate to Port"), null, (s, a) =>
                    {
                        ShowPort(rowOutput, parentInstance);
                    }) { Tag = ToolStripItemGroup.View });

                    if (observer.IsValid)
                    {
                        e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.ShowInCurrentView(observer.OutputInstance));
                        e.Items.Add(macrofiltersNavigator.CurrentEditor.MenuBuilder.ShowInNewView(observer.OutputInstance));
                    }
                }

                // With no matching port, a new property output is offered for non-array paths, or
                // for array paths that end in a property element and cross fewer than two array
                // elements. For example, a path with one index then a field counts 1 and
                // qualifies, while one with two indices counts 2 and does not.
                if (rowOutput != null)
                {
                    PreparePortOptionsInResultsGridTable();
                }
                else if (!e.Row.RowDescription.Path.IsArrayPath ||
                    (e.Row.RowDescription.Path.CurrentElement.IsPropertyElement &&
                     e.Row.RowDescription.Path.Elements.Count(el => el.IsArrayElement) < 2))
                {
                    // The item text uses the last element of the property path. The click handler
                    // creates the port that the lookup above failed to find: a virtual output
                    // named by PropertyBaseName and property, or a start port property added with
                    // the same TrimStart(2) form used in the lookup.
                    e.Items.Add(new ToolStripMenuItem(string.Format(Translator.Tr("Add {0} Property Output"), property.Last()), WelreVio.Resources.ProgramEditor.port_out, (s, a) =>
                    {
                        if (observer is FilterInstanceOutputObserver portObserver)
                            portObserver.Output.ParentFilter.AddVirtualOutput(portObserver.Output.PropertyBaseName, property);
                        else if (observer is VariantStartPortObserver startPortObserver)
                        {
                            var basePort = startPortObserver.StartPort;
                            if (basePort is MacrofilterVariantStartPortProperty variantProperty)
                            {
                                basePort = variantProperty.BasePort;
                            }
                            startPortObserver.StartPort.ParentMacro.AddStartPortProperty(basePort.Parent, property.TrimStart(2));
                        }

                    }) { Tag = ToolStripItemGroup.Port });
                }
            }
            else if (e.Row.RowDescription.Observer is FilterInstanceObserver)
            {
                var instance = (e.Row.RowDescription.Observer as FilterInstanceObserver).FilterInstance;
                // Filter rows get a menu tree for hiding and showing the instance's output ports,
                // and it replaces any incoming items.
                e.Items = macrofiltersNavigator.CurrentEditor.MenuBuilder.GetHideablePortMenuItemTree(instance.Ports.OfType<OutputPort>()).ToList();
            }
        }
        
        private void MainWindow_Deactivate(object sender, EventArgs e)
        {
            // projectFileManager is suspended while the window is inactive and resumed in
            // MainWindow_Activated.
            projectFileManager.Suspended = true;
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            projectFileManager.Suspended = false;
        }

        private void languageStripItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem control = (ToolStripMenuItem)sender;
            // The first space-separated word of the clicked item's text is matched, ignoring case,
            // against the loaded language names and converted to that language's symbol.
            var symbol = Translator.LoadedLanguages
                .Where(x => x.LanguageName.Equals(control.Text.Split(' ').FirstOrDefault(),
                    StringComparison.InvariantCultureIgnoreCase)).Select(x => Translator.GetSymbolByName(x.LanguageName))
                .FirstOrDefault();
            // When no language matches, the setting falls back to "en". Only the clicked item is
            // checked here, while RefreshLanguageCheckStates sets the check state of every item.
            AVSSettings.Instance.Language = symbol ?? "en";
            control.Checked = true;
        }
        
        private void LanguageIndicatorMenuItemOnDropDownOpening(object sender, EventArgs eventArgs)
        {
            var languageMenuItem = sender as ToolStripMenuItem;
            if (languageMenuItem == null)
                return;

            var strip = languageMenuItem.GetCurrentParent();
            var mouseXPosition = Cursor.Position.X;
            var stripRightBound = Screen.FromControl(strip).Bounds.Right;

            // The drop-down opens to the left when the cursor's X is left of the right edge of the
            // screen holding the strip. For example, a right bound of 1920 and a cursor at 1800
            // gives BelowLeft, and any X at or past the edge gives BelowRight.
            languageMenuItem.DropDownDirection = (stripRightBound > mouseXPosition)
                ? ToolStripDropDownDirection.BelowLeft
                : ToolStripDropDownDirection.BelowRight;
        }

        private void RefreshLanguageCheckStates()
        {
            foreach (ToolStripMenuItem item in languageIndicatorMenuItem.DropDownItems)
            {
                // This comparison ignores case and works because RefreshLanguageIndicator builds
                // each item's text with the same GetLanguageFormat call. An item built any other
                // way would never be checked.
                if (item.Text.Equals(Translator.GetLanguageFormat(Translator.CurrentLanguageSymbol),
                    StringComparison.InvariantCultureIgnoreCase))
                    item.Checked = true;
                else
                    item.Checked = false;
            }
        }

        private void RefreshLanguageIndicator()
        {
            // The drop-down is cleared and rebuilt on each call, so click handlers are attached
            // only to the new items.
            languageIndicatorMenuItem.DropDownItems.Clear();

            var languages = Translator.LoadedLanguages.Select(x => x.LanguageName);
            foreach (var language in languages)
            {

                ToolStripMenuItem item = new ToolStripMenuItem
                {
                    Text = Translator.GetLanguageFormat(Translator.GetSymbolByName(language)),
                    Name = "languageToolStripMenuItemForSymbol" + language,
                    AutoSize = true,
                    ToolTipText = Translator.GetLanguageFormat(Translator.GetSymbolByName(language))
                };
                item.Click += languageStripItemClick;
                languageIndicatorMenuItem.DropDownItems.Add(item);

                // Symbols are compared in upper case, so settings stored in either case match. If
                // no loaded language matches, the indicator text keeps its previous value.
                if (Translator.GetSymbolByName(language).ToUpperInvariant().Equals(AVSSettings.Instance.Language.ToUpperInvariant()))
                {
                    languageIndicatorMenuItem.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(language);
                }
            }
        }

        private void RefreshUserLevelIndicator()
        {
            // The indicator is hidden for UserLevel.None. Its text and icon follow the level, and
            // any level outside the four handled cases throws ApplicationException.
            userLeverIndicatorMenuItem.Visible = AVSSettings.Instance.UserLevel != UserLevel.None;
            userLeverIndicatorMenuItem.Text = AVSSettings.Instance.UserLevel.ToTranslatedString();

            switch (AVSSettings.Instance.UserLevel)
            {
                case UserLevel.None:
                    {
                        userLeverIndicatorMenuItem.Image = null;
                        break;
                    }
                case UserLevel.Basic:
                    {
                        userLeverIndicatorMenuItem.Image = WelreVio.Properties.Resources.user_green;
                        break;
                    }
                case UserLevel.Advanced:
                    {
                        userLeverIndicatorMenuItem.Image = WelreVio.Properties.Resources.user_blue;
                        break;
                    }
                case UserLevel.Expert:
                    {
                        userLeverIndicatorMenuItem.Image = WelreVio.Properties.Resources.user;
                        break;
                    }
                default:
                    throw new ApplicationException("User level not supported.");
            }
        }

        private void RefreshMenuItemsVisibility()
        {
            // Shows the Add menu and its separator only for levels ordered above Basic, which
            // relies on the UserLevel enum order. The licence manager item and toolStripMenuItem12
            // are hidden at every level.
            addToolStripMenuItem.Visible = AVSSettings.Instance.UserLevel > UserLevel.Basic;
            addToolStripSeparator.Visible = AVSSettings.Instance.UserLevel > UserLevel.Basic;
            licencesManagerToolStripMenuItem.Visible = false;
            toolStripMenuItem12.Visible = false;
        }

        private void RefreshUserLevelCheckStates()
        {
            // At most one level item is checked, and none is checked when the level is None.
            userLevelBasicMenuItem.Checked = AVSSettings.Instance.UserLevel == UserLevel.Basic;
            userLevelAdvancedMenuItem.Checked = AVSSettings.Instance.UserLevel == UserLevel.Advanced;
            userLevelExpertMenuItem.Checked = AVSSettings.Instance.UserLevel == UserLevel.Expert;
        }

        private void ShowFirstRunWizardDialog()
        {
            using (var dlg = new FirstRunWizardDlg())
            {
                // The dialog's result is not checked, so the level the dialog reports is stored
                // however it was closed.
                dlg.ShowDialog(this);
                AVSSettings.Instance.UserLevel = dlg.UserLevel;

                if (dlg.IsTabletOption)
                {
                    // The tablet option raises editor zoom to 150, always shows quick commands and
                    // uses the larger snap size.
                    AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorZoom = 150;
                    AVSSettings.Instance.Options.ProgramEditorSettings.QuickCommandAccess = QuickCommandAccess.ShowAlways;
                    AVSSettings.Instance.Options.ProgramEditorSettings.LargerEditorPointSnapSize = true;
                }
            }
        }

        private void ShowThemesAtHighResolutionInfo()
        {
            var screen = Screen.FromControl(this);
            float dpi = HighDPIHelper.RelativeDPI;
            // High resolution means a working area at least 2160 tall or 4096 wide, or a relative
            // DPI of 2.0 or more. The warning appears only if a colour theme is active.
            if (screen.WorkingArea.Height >= 2160 || screen.WorkingArea.Width >= 4096 || dpi >= 2.0f)
            {
                if (AVSSettings.Instance.Theme != ColorTheme.None)
                {
                    var parameters = new MessageBoxParameters
                    {
                        Header = Translator.Tr("Themes are not recommended"),
                        Message = Translator.Tr("It is not recommended to use themes at high resolutions and DPI in " +
                            "WelreVio."),
                        CheckboxText = Translator.Tr("Do not show this warning again"),
                        Icon = MessageBoxIcon.Exclamation
                    };
                    MessageBox.ShowCustom(parameters);
                    // Ticking the checkbox clears NotifyAboutThemesAtHighResolutions, and OnShown
                    // tests that flag before calling this method again.
                    if (parameters.CheckboxChecked)
                        AVSSettings.Instance.Options.DisabledDialogsSettings.NotifyAboutThemesAtHighResolutions = false;
                }
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // The initial program from the command line is loaded first. After that come the
            // first-run wizard, shown only while the user level is still None, then the theme
            // warning and finally the edition info.
            LoadInitialProgram(this.CommandLineArguments);

            if (AVSSettings.Instance.UserLevel == UserLevel.None)
            {
                ShowFirstRunWizardDialog();
            }

            if (AVSSettings.Instance.Options.DisabledDialogsSettings.NotifyAboutThemesAtHighResolutions)
            {
                ShowThemesAtHighResolutionInfo();
            }
            
            ShowEditionInfo();
        }

        private void PrepareMainWindow()
        {
            SetSplashText(Translator.Tr("Applying settings..."));
            // The filter repository watcher is only enabled or disabled when its directory exists,
            // and its state follows the AutoReloadFilters option.
            if (Directory.Exists(internalFiltersRepoWatcher.Path))
                internalFiltersRepoWatcher.EnableRaisingEvents = AVSSettings.Instance.Options.AutoReloadFilters;

            hmiControlsWindow.Close();
            searchResultsWindow.Close();
            macrofiltersNavigator.PrepareToShow();
            consoleWindow.CreateControl();

            // The status is set to NotStarted before UpdateGUIState so that the GUI state is
            // computed for a program that is not running.
            ApplicationStatus = ApplicationStatus.NotStarted;

            UpdateGUIState();

            SetViewTags();
            
            SetSplashText(Translator.Tr("Application initialized."));
        }

        private void LoadHints()
        {
            try
            {
                ZipFile zipFile = new ZipFile();
                // Documentation.zip is expected next to the executable. A missing file is logged
                // as an error and leaves every hint unchanged.
                String zipFileName = Path.Combine(Application.StartupPath, @"Documentation.zip");
                if (!File.Exists(zipFileName))
                {
                    Log.Instance.WriteMessage(LogLevel.Error,
                        Translator.Tr("File Documentation.zip does not exist. Please reinstall application"), null);
                    return;
                }
                zipFile.Open(zipFileName);
                for (int i = 0; i < zipFile.FilesCount; i++)
                {
                    String filename = zipFile.GetFileName(i);
                    // Entries whose names begin with the backslash "hints\" prefix are used. The
                    // file name without extension must name a native filter repository item, and
                    // entries with no such item are skipped.
                    if (filename.StartsWith(@"hints\"))
                    {
                        var repoName = Path.GetFileNameWithoutExtension(filename);
                        var item = NativeFiltersRepository.Instance.FindItem(repoName) as NativeFilterRepoItem; 
                        if (item != null)
                        {
                            byte[] hintBuffer = zipFile.LoadFile(i);
                            // The entry's bytes are decoded as UTF-8 and become that item's Hints
                            // text.
                            item.Hints = Encoding.UTF8.GetString(hintBuffer);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening or reading the archive is logged with its message and
                // not rethrown, so hints loaded before the failure remain set.
                Log.Instance.WriteMessage(LogLevel.Error,
                    Translator.Tr("Unable to open Documentation.zip file: ") + ex.Message, null);       
            }
        }
    }
}

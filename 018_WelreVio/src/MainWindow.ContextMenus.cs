/*
 * Connects the main window's docked tool windows and data preview documents to their context
 * menus, and handles toolbox activation, drag events and navigation to ports. PrepareContextMenus
 * builds the window-to-menu map that sandDockManager_ContextMenuShow uses later, and it adds a
 * dock/undock toggle to the top of each menu. The Opening handlers copy the current settings into
 * the menu check marks, and the Click handlers write the check marks back to
 * AVSSettings.Instance.Options. Document menu commands find their target preview through
 * GetContextMenuSenderDocument. ShowPort and SelectPortProperty move the editor selection and the
 * property grid selection to a given port.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Results;
using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Toolbox;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using static ZENLEVIO.Controls.FiltersTree;
using ZENLEVIO.Forms;
using SkinSoft.VisualStyler;
using TD.SandDock;
using ToolStripMenuItem = WelreVio.Controls.ToolStripMenuItem;

namespace WelreVio
{
	public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
	{
        /// <summary>
        /// Runs command elements through the navigator. For filter elements, it counts the enabled
        /// elements across every item set of the element. When exactly one is enabled, it is added
        /// to the current macro directly. Otherwise the user picks in a dialog. For example, sets
        /// with 1 and 0 enabled elements give a count of 1 and a direct add, while sets with 2 and
        /// 1 give a count of 3 and the dialog.
        /// </summary>
        public void ToolboxItemActivated(object sender, ListViewElementBase selectedObject, bool doubleClick)
        {
            var command = selectedObject as CommandListViewElement;
            if (command != null)
            {
                macrofiltersNavigator.ExecuteCommand(command.Command);
                return;
            }

            var fil = selectedObject as FilterListViewElement;
            if (fil == null)
                return;

            IRepoItem selectedFilter = null;
            int filterCount = 0;
            // selectedFilter keeps the first enabled element of the first set that has any, so it
            // is only used when that element is the single enabled one overall.
            foreach (var itemSet in fil.ItemSet.Items)
            {
                var count = itemSet.Elements.Count(x => x.IsEnabled());
                filterCount += count;
                if (selectedFilter == null && count > 0)
                    selectedFilter = itemSet.Elements.FirstOrDefault(x => x.IsEnabled());
            }
            // A count of zero also goes to the dialog, because only a count of exactly 1 adds
            // without asking.
            if (filterCount == 1 && selectedFilter != null)
                macrofiltersNavigator.AddFilterInstanceToCurrentMacro(selectedFilter);
            else
            {
                var optionSelection = new FilterOptionSelectionDialog(fil.ItemSet);
                // The dialog is shown modelessly with Show, and each FilterAddRequested it raises
                // adds one more instance to whichever macro is current at that moment.
                optionSelection.FilterAddRequested += (o, args) => macrofiltersNavigator.AddFilterInstanceToCurrentMacro(args.RepoItem);
                optionSelection.Show();
            }
        }

        /// <summary>
        /// Clears drop highlights and returns every editor panel's view controller to idle, telling
        /// it whether the drag was canceled.
        /// </summary>
        private void ToolboxAndCatalog_DragEnd(object sender, DragEndEventArgs e)
        {
            highlightService.Clear();
            foreach (ProgramCanvas editor in macrofiltersNavigator.EditorPanels)
                editor.ViewController.SetIdle(e.EndType == DragEndType.Canceled);
        }

        private void ToolboxAndCatalog_GiveDragFeedback(object sender, GiveFeedbackEventArgs e)
        {            
            // Highlights are cleared on every feedback event while the drag is in progress.
            highlightService.Clear();      
        }

        private void toolboxAndCatalogWindow_DragStart(object sender, IDataObject dataObject)
        {      
            // Only the current editor's view controller is prepared to handle the dragged data.
            macrofiltersNavigator.CurrentEditor.View.ViewController.BeginDragHandling(dataObject);
        }

        /// <summary>
        /// Shows the edition notice with a link. editionInfoShown is set before ShowCustom is
        /// called, so a nested call made while ShowCustom is still running returns at once.
        /// </summary>
        private void ShowEditionInfo()
        {
            if (this.editionInfoShown) return;
            this.editionInfoShown = true;
            try
            {
                ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters()
                {
                    Owner = this,
                    Header = Translator.Tr("This is free OpenCV edition"), 
                    Message = Translator.Tr("WelreVio for OpenCV is a special free edition that lets you use most of the capabilities of WelreVio together with tools from the OpenCV library.") + " " +
                        Translator.Tr("If you are involved in commercial projects that require also ready-made tools for industrial quality inspection or robot guidance, check the full edition, WelreVio Professional."),
                    Links = new List<ZENLEVIO.Forms.MessageBox.Link>() 
                    { 
                        new ZENLEVIO.Forms.MessageBox.Link() 
                        {
                            Text = Translator.Tr("More information about editions"),
                            Handler = (s, e) => Process.Start("https://www.vendor.example/en/software/studio/#editions")
                        } 
                    },
                    Icon = MessageBoxIcon.Asterisk
                });
            }
            finally
            {
                // Resetting in finally lets a later call show the notice again, even if ShowCustom
                // throws.
                this.editionInfoShown = false;
            }
        }

        /// <summary>
        /// Maps each dockable tool window to its context menu, for use by
        /// sandDockManager_ContextMenuShow. Each menu then gets a dock toggle at index 0 and, if it
        /// already had items, a separator after the toggle.
        /// </summary>
        private void PrepareContextMenus()
        {
            this.menuItems = new Dictionary<DockControl, WelreVio.Controls.ContextMenuStrip>
            {
                { this.toolboxAndCatalogWindow, this.contextMenuCatalog },
                { this.propertiesControlWindow, this.contextMenuProperties },                 
                { this.consoleWindow, this.consoleWindow.ContextMenuConsole },
                { this.projectExplorerWindow, this.contextMenuExplorer },                
                { this.hintsWindow, this.contextMenuHints },                
                { this.searchResultsWindow, this.contextMenuSearch },
                { this.resultsWindow, this.contextMenuResults },
                { this.macrofiltersNavigatorWindow, this.contextMenuMacrofilterNavigator },
                { this.hmiControlsWindow, this.contextHmiControls }
            };
           
            foreach (var item in this.menuItems)
            {
                // The "Hide" text is a placeholder; the Opening handler below replaces it with a
                // translated "Dock" or "Undock" before the menu is shown.
                ToolStripMenuItem itemExpand = new ToolStripMenuItem("Hide");
                
                // The lambdas capture these per-iteration locals, so each handler acts on its own
                // window and menu.
                var menu = item.Value;
                var window = item.Key;
             
                // Layout is suspended while items are inserted and resumed after the insertions.
                item.Value.SuspendLayout();
                item.Value.Opening += (sender, args) => 
                {
                    // Items[0] is assumed to be the toggle inserted below, so its text follows the
                    // window's current dock state.
                    if (menu.Items.Count == 0)
                        return;
                    if (window.DockSituation == DockSituation.Docked)
                        menu.Items[0].Text = ZENLEVIO.Common.Translator.Tr("Undock");
                    else 
                        menu.Items[0].Text = ZENLEVIO.Common.Translator.Tr("Dock");                  
                };

                itemExpand.Click += (sender, args) => 
                {
                    if (window.DockSituation == DockSituation.Docked)
                    {
                        // A floating window is at least 400 by 250; for example, a docked window
                        // of 300 by 600 floats at 400 by 600.
                        window.FloatingSize = new Size(Math.Max(400, window.Width), Math.Max(250, window.Height));
                        window.OpenFloating();
                        // AllowFloat is enabled only while the window floats and disabled again
                        // after redocking, so the toggle is the way to float it from docked.
                        window.DockingRules.AllowFloat = true;
                    }
                    else
                    {
                        window.OpenDocked();
                        window.DockingRules.AllowFloat = false;
                    } 
         
                }; 

                item.Value.Items.Insert(0, itemExpand);
                // After the insert the count is above 1 only if the menu had its own items, so an
                // otherwise empty menu gets no separator.
                if (menu.Items.Count > 1)
                    item.Value.Items.Insert(1, new ToolStripSeparator());
                
                item.Value.ResumeLayout();
            }
        }

        /// <summary>
        ///     Select port in the program editor
        /// </summary>
        /// <param name="port">The port to select</param>
        /// <param name="macroInstance">Parent macro instance of the port</param>
        private void ShowPort(Port port, MacrofilterInstance macroInstance)
        {
            // Ports without a parent macro, or in a locked module, are ignored.
            if (port == null || port.ParentMacro == null || port.ParentMacro.ParentModule.IsLocked)
                return;

            // When no instance is given, it is looked up from the port's macro.
            if (macroInstance == null)
                macroInstance = MacrofilterHelper.GetMacrofilterInstance(port.ParentMacro);

            // Picks the variant to show. A filter port uses its section's parent variant when the
            // section has one. A filter port without one, or a variant start port, uses the
            // variant already shown if the port's macro is the one displayed, else the macro's
            // first variant. A variant end port uses its own variant, and any other port gets
            // null.
            MacrofilterVariant variant =
                port is IFilterInstancePort
                    ? ((IFilterInstancePort) port).ParentFilter.ParentSection.HasParentVariant
                        ? ((IFilterInstancePort) port).ParentFilter.ParentSection.ParentVariant
                        : port.ParentMacro == this.macrofiltersNavigator.SelectedContainer.Macrofilter
                            ? this.macrofiltersNavigator.SelectedContainer.MacrofilterVariant
                            : port.ParentMacro.Variants.FirstOrDefault()
                    : port is VariantStartPort
                        ? port.ParentMacro == this.macrofiltersNavigator.SelectedContainer.Macrofilter
                            ? this.macrofiltersNavigator.SelectedContainer.MacrofilterVariant
                            : port.ParentMacro.Variants.FirstOrDefault()
                        : port is VariantEndPort ? ((VariantEndPort) port).ParentMacroVariant : null;

            if (variant != null)
            {
                // The editor container is replaced only when it is empty or shows a different
                // instance or variant. A null variant leaves the editor as it is.
                if (this.macrofiltersNavigator.SelectedContainer.IsEmpty ||
                    this.macrofiltersNavigator.SelectedContainer.MacrofilterInstance != macroInstance ||
                    this.macrofiltersNavigator.SelectedContainer.MacrofilterVariant != variant)
                {
                    this.macrofiltersNavigator.SelectedContainer = new FilterContainer(variant, macroInstance);
                }
            }

            // The clear and the selects are grouped in one selection transaction.
            using (this.selectionService.BeginTransaction())
            {
                this.selectionService.Clear();

                // Both the port's own host and the host of the element that owns it are selected,
                // each only if it can be created.
                ModelElementHost portHost;
                if (ModelElementHost.TryCreatePortHost(port, macroInstance, variant, out portHost))
                    this.selectionService.Select(portHost);

                ModelElementHost host;
                if (ModelElementHost.TryCreateFromPort(port, macroInstance, out host))
                    this.selectionService.Select(host);
            }

            // CurrentEditor is read after any container change, so it shows the chosen variant.
            ProgramCanvas editor = this.macrofiltersNavigator.CurrentEditor;
            editor.ScrollToSelection(false);
            editor.Focus();
          
        }

        /// <summary>
        /// Acts only when the port belongs to the currently selected inputs container and is a
        /// GarmetraTypedInput whose parent is that container. Pending edits in the grid are
        /// finished before the selection moves to the port's property.
        /// </summary>
        private void SelectPortProperty(Port port)
        {
            if (this.SelectedInputsContainer?.Inputs.Contains(port) == true)
            {
                GarmetraTypedInput input = port as GarmetraTypedInput;
                if (input?.ParentContainer == this.SelectedInputsContainer)
                {
                    BaseProperty property = this.FindPropertyGridPortItem(input);
                    if (property != null)
                    {
                        this.propertiesControl.FinishChanges();
                        this.propertiesControl.SelectItem(property);
                    }
                }
            }
        }

        /// <summary>
        /// Tool windows in the map open their own menu. Tabbed documents open the shared document
        /// menu only when the click is above the client area, on the tab strip. Clicks elsewhere
        /// get no menu.
        /// </summary>
        private void sandDockManager_ContextMenuShow(object sender, ShowControlContextMenuEventArgs e)
        {
            if (this.menuItems.ContainsKey(e.DockControl))
            {
                this.menuItems[e.DockControl].Show(e.DockControl, e.Position);
            }
            else if (e.DockControl is TabbedDocument && e.Position.Y < 0) // mouse is over tab strip
            {
                TabbedDocument t = (TabbedDocument) e.DockControl;
                if (t.DockSituation == DockSituation.Floating)
                    this.undockToolStripMenuItem.Text = ZENLEVIO.Common.Translator.Tr("Dock");
                else
                    this.undockToolStripMenuItem.Text = ZENLEVIO.Common.Translator.Tr("Undock");

                var previewDoc = t as ManualDataPreviewDocument;
                // Preview commands are enabled only for a ManualDataPreviewDocument that is not
                // empty.
                bool hasPreview = previewDoc != null && !previewDoc.IsEmpty;
                this.toolStripMenuItemRemovePreview.Enabled = hasPreview;
                this.toolStripMenuItemShowPreviewSource.Enabled = hasPreview;
                this.toolStripMenuItemDocumentEditComment.Enabled = hasPreview;
                // A non-empty comment gives "Edit Comment". For any other document, the
                // null-conditional gives null, null > 0 is false, and the text is "Add Comment".
                this.toolStripMenuItemDocumentEditComment.Text = previewDoc?.GetComment().Length > 0 ? ZENLEVIO.Common.Translator.Tr("Edit Comment") : ZENLEVIO.Common.Translator.Tr("Add Comment");
                // The preview submenus are cleared and then rebuilt for the clicked document, and
                // they are cleared again when the menu closes.
                this.toolStripMenuItemRemovePreview.DropDownItems.Clear();
                this.toolStripMenuItemShowPreviewSource.DropDownItems.Clear();
                if (hasPreview)
                {
                    previewDoc.InitRemovePreviewMenu(toolStripMenuItemRemovePreview);
                    previewDoc.InitNavigatePreviewMenu(toolStripMenuItemShowPreviewSource);
                }
                this.contextMenuDocument.Show(e.DockControl, e.Position);
                
            }
        }

        private void contextMenuDocument_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            this.toolStripMenuItemRemovePreview.DropDownItems.Clear();
            this.toolStripMenuItemShowPreviewSource.DropDownItems.Clear();
        }
            
        private void contextMenuProperties_Opening(object sender, CancelEventArgs e)
        {
            // The menu check mark is synced from settings each time the menu opens.
            this.tsmShowBottomHelp.Checked = AVSSettings.Instance.Options.FilterPropertiesSettings.IsBottomHelpVisible;
        }

        private void contextExplorer_Opening(object sender, CancelEventArgs e)
        {
            this.tsMenuShowMacrofilterUsage.Checked = AVSSettings.Instance.Options.ProjectExplorerSettings.ShowMacrofilterUsage;
        }

        private void ShowBottomHelpClick(object sender, EventArgs e)
        {
            // Stores the opposite of the item's current check state.
            AVSSettings.Instance.Options.FilterPropertiesSettings.IsBottomHelpVisible = !this.tsmShowBottomHelp.Checked;
        }

        private void tsMenuPropertiesHelp_Click(object sender, EventArgs e)
        {
            TallaRoHelp.Show(this.filterPropertiesUrl);
        }

        /// <summary>
        /// This and the similar handlers below copy the item's Checked state into the matching
        /// setting, and the Opening handlers resync it the next time a menu opens.
        /// </summary>
        private void tsMenuAutoClosing_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.FilterCatalogSettings.AutoClosingFilterGroups = this.tsMenuAutoClosing.Checked;
        }

        private void tsMenuShowSectionSuggestions_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.ProgramEditorSettings.ShowSectionSuggestions = this.tsMenuShowSectionSuggestions.Checked;
        }

        private void tsMenuFilterGrouping_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.FilterCatalogSettings.FilterGroupingEnabled = this.tsMenuFilterGrouping.Checked;
        }

        private void tsMenuShowFilterSearch_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.FilterCatalogSettings.FilterSearchBar = this.tsMenuShowFilterSearch.Checked;
        }

        private void tsMenuShowHMISearch_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.HMISettings.ControlSearchBar = this.tsMenuShowHMISearch.Checked;            
        }

        private void tsMenuToolboxSmallIcons_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.ToolboxSettings.SmallIcons = this.tsMenuToolboxSmallIcons.Checked;
        }

        private void tsMenuToolboxHelp_Click(object sender, EventArgs e)
        {
            TallaRoHelp.Show(ToolboxUrl);
        }
               
        private void contextMenuCatalog_Opening(object sender, CancelEventArgs e)
        {
            // All five catalog items are refreshed from settings on each opening, so changes made
            // elsewhere show up.
            this.tsMenuShowSectionSuggestions.Checked = AVSSettings.Instance.Options.ProgramEditorSettings.ShowSectionSuggestions;
            this.tsMenuAutoClosing.Checked = AVSSettings.Instance.Options.FilterCatalogSettings.AutoClosingFilterGroups;
            this.tsMenuShowFilterSearch.Checked = AVSSettings.Instance.Options.FilterCatalogSettings.FilterSearchBar;
            this.tsMenuFilterGrouping.Checked = AVSSettings.Instance.Options.FilterCatalogSettings.FilterGroupingEnabled;
            this.tsMenuToolboxSmallIcons.Checked = AVSSettings.Instance.Options.ToolboxSettings.SmallIcons;
        }

        private void contextHmiControls_Opening(object sender, CancelEventArgs e)
        {
            this.tsMenuShowHMISearch.Checked = AVSSettings.Instance.Options.HMISettings.ControlSearchBar;
        }

        private void filtersCatalogWindow_HelpRequested(object sender, HelpEventArgs e)
        {
            // Shows toolbox help unless another handler already did. The event is then marked
            // handled before it is passed to the form's own help handling.
            if (!e.Handled)               
                this.tsMenuToolboxHelp_Click(this, EventArgs.Empty);  
            e.Handled = true;
            base.OnHelpRequested(e);
        }

        private void tsMenuHmiControlsHelp_Click(object sender, EventArgs e)
        {
            TallaRoHelp.Show(this.hmiControlUrl);
        }

        private void tsMenuExplorerHelp_Click(object sender, EventArgs e)
        {
            TallaRoHelp.Show(this.projectExplorerUrl);
        }

        private void tsMenuShowMacrofilterUsage_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.ProjectExplorerSettings.ShowMacrofilterUsage = this.tsMenuShowMacrofilterUsage.Checked;
        }

        private void projectExplorerWindow_HelpRequested(object sender, HelpEventArgs e)
        {
            if (!e.Handled)
                this.tsMenuExplorerHelp_Click(this, EventArgs.Empty);
            e.Handled = true;
            base.OnHelpRequested(e);
        }

        /// <summary>
        /// Finds the preview document a menu command was invoked on, by going from the clicked item
        /// to its owning context menu and then to that menu's SourceControl. Returns null if the
        /// sender is not this project's ToolStripMenuItem, its owner is not this project's
        /// ContextMenuStrip, or the source is not a preview document.
        /// </summary>
        private BasePreviewDocument GetContextMenuSenderDocument(object sender)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            if (tsmi == null)
                return null;

            WelreVio.Controls.ContextMenuStrip contextMenu = tsmi.Owner as WelreVio.Controls.ContextMenuStrip;
            if (contextMenu == null)
                return null;

            return contextMenu.SourceControl as BasePreviewDocument;
        }

        private void toolStripMenuItemDocumentClose_Click(object sender, EventArgs e)
        {
            BasePreviewDocument clickedDocument = this.GetContextMenuSenderDocument(sender);
            if (clickedDocument == null)
                return;

            // The predicate closes only the clicked document.
            this.dataPreviewsPanel.CloseAllDocuments(doc => doc == clickedDocument);            
        }

        private void toolStripMenuItemDocumentCloseNotAll_Click(object sender, EventArgs e)
        {
            BasePreviewDocument clickedDocument = this.GetContextMenuSenderDocument(sender);
            if (clickedDocument == null)
                return;

            // The inverted predicate closes every document except the clicked one.
            this.dataPreviewsPanel.CloseAllDocuments(doc => doc != clickedDocument);
        }
        
        private void undockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BasePreviewDocument clickedDocument = this.GetContextMenuSenderDocument(sender);
            if (clickedDocument == null)
                return;

            // While the panel layout is locked, undocking is skipped.
            if (!this.dataPreviewsPanel.IsLayoutLocked)
                this.dataPreviewsPanel.UndockDocument(clickedDocument);
        }

        private void splitDocumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BasePreviewDocument clickedDocument = this.GetContextMenuSenderDocument(sender);
            if (clickedDocument == null)
                return;

            // The horizontal item splits horizontally; any other sender, including the vertical
            // item, splits vertically.
            var orientation = sender == this.toolStripMenuItemDocumentSplitHorizontally ? Orientation.Horizontal : Orientation.Vertical;
            this.dataPreviewsPanel.CaptureDocumentInSplitSystem(clickedDocument, orientation);
        }

        private void toolStripMenuItemDocumentCloseAll_Click(object sender, EventArgs e)
        {
            this.dataPreviewsPanel.CloseAllDocuments();
        }

        private void createNewTabToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BasePreviewDocument clickedDocument = this.GetContextMenuSenderDocument(sender);
            if (clickedDocument == null)
                return;

            this.dataPreviewsPanel.AppendEmptyTab(clickedDocument);
        }

        private void editCommentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BasePreviewDocument clickedDocument = this.GetContextMenuSenderDocument(sender);
            if (clickedDocument == null)
                return;

            // Only DataPreviewDocument supports comments, so other preview types ignore the
            // command.
            if (clickedDocument is DataPreviewDocument dataPreviewDocument)
                dataPreviewDocument.EditComment();
        }

        private void ContextMenuResults_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // The results menu stays open after an item is clicked, so several toggles can be
            // changed in one visit, but it still closes for other reasons.
            e.Cancel = e.CloseReason == ToolStripDropDownCloseReason.ItemClicked;
        }

        private void ContextMenuResults_Opening(object sender, CancelEventArgs e)
        {
            // The two mode items act as a radio pair that mirrors the single Mode setting.
            tsMenuResultsCurrentMacrofilterMode.Checked = AVSSettings.Instance.Options.ResultsSettings.Mode == ResultsContentMode.CurrentMacrofilter;
            tsMenuResultsSelectionMode.Checked = AVSSettings.Instance.Options.ResultsSettings.Mode == ResultsContentMode.Selection;

            tsMenuResultsShowOnlyVisible.Checked = AVSSettings.Instance.Options.ResultsSettings.ShowOnlyVisible;
            tsMenuResultsShowOnlyTextual.Checked = AVSSettings.Instance.Options.ResultsSettings.ShowOnlyTextual;
            tsMenuResultsShowOnlyChecked.Checked = AVSSettings.Instance.Options.ResultsSettings.ShowOnlyChecked;
            tsMenuResultsShowOnlyLabeled.Checked = AVSSettings.Instance.Options.ResultsSettings.ShowOnlyLabeled;
            tsMenuResultsUseLabels.Checked = AVSSettings.Instance.Options.ResultsSettings.UseLabels;
            tsMenuResultsShowStatistics.Checked = AVSSettings.Instance.Options.ResultsSettings.ShowStatistics;
        }

        private void tsMenuResultsMode_Click(object sender, EventArgs e)
        {
            // Whichever mode item was clicked, the other one is set to its opposite, so exactly
            // one stays checked. Mode is then read from the current-macrofilter item.
            if (sender == tsMenuResultsCurrentMacrofilterMode)
                tsMenuResultsSelectionMode.Checked = !tsMenuResultsCurrentMacrofilterMode.Checked;
            else
                tsMenuResultsCurrentMacrofilterMode.Checked = !tsMenuResultsSelectionMode.Checked;

            AVSSettings.Instance.Options.ResultsSettings.Mode = tsMenuResultsCurrentMacrofilterMode.Checked ? 
                ResultsContentMode.CurrentMacrofilter : ResultsContentMode.Selection;
        }

        private void tsMenuResultsFilterChange_Click(object sender, EventArgs e)
        {
            // One handler serves the four filter items and dispatches by sender; any other sender
            // changes nothing.
            if (sender == this.tsMenuResultsShowOnlyVisible)
                AVSSettings.Instance.Options.ResultsSettings.ShowOnlyVisible = tsMenuResultsShowOnlyVisible.Checked;
            else if (sender == this.tsMenuResultsShowOnlyTextual)
                AVSSettings.Instance.Options.ResultsSettings.ShowOnlyTextual = tsMenuResultsShowOnlyTextual.Checked;
            else if (sender == this.tsMenuResultsShowOnlyChecked)
                AVSSettings.Instance.Options.ResultsSettings.ShowOnlyChecked = tsMenuResultsShowOnlyChecked.Checked;
            else if (sender == this.tsMenuResultsShowOnlyLabeled)
                AVSSettings.Instance.Options.ResultsSettings.ShowOnlyLabeled = tsMenuResultsShowOnlyLabeled.Checked;
        }

        private void tsMenuResultsUseLabels_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.ResultsSettings.UseLabels = tsMenuResultsUseLabels.Checked;
        }

        private void tsMenuResultsShowStatistics_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.ResultsSettings.ShowStatistics = tsMenuResultsShowStatistics.Checked;
        }
        

	    /// <summary>
	    /// Only the entries of selectionPortObservers that are PortObserver instances are returned.
	    /// </summary>
	    private IEnumerable<PortObserver> ActivePortObservers => this.selectionPortObservers.OfType<PortObserver>();

        private bool LicenseErrorVisible
	    {
	        // True while the missing license dialog exists and has not been disposed.
	        get { return this.missingLicenseIssueDialog != null && !this.missingLicenseIssueDialog.IsDisposed; }
	    }

        public ZENLEVIO.Common.ApplicationStatus ApplicationStatus
        {
            get { return this.appStatus; }
            private set
            {
                // The GUI is refreshed only when the status actually changes.
                if (value != this.appStatus)
                {
                    this.appStatus = value;
                    this.UpdateGUIState();
                }
            }
        }

        public bool IsProgramChanged
        {
            get { return this.isProgramChanged; }
            set
            {
                // The window title is updated only on a real change of the flag.
                if (this.isProgramChanged != value)
                {
                    this.isProgramChanged = value;
                    this.UpdateWindowTitle();
                }
            }
        }
        
        private SkinSoft.VisualStyler.VisualStyler VisualStyler
        {
            get
            {
                // Created on first access by VisualStylerInit; if that call leaves the field null,
                // null is returned.
                if (visualStyler == null)
                    VisualStylerInit();

                return visualStyler;
            }
        }

        public string[] CommandLineArguments { get; set; }
	}        
}

/*
 * Extends the main window with cursor, title and docking helpers, and wires the search results
 * panel to the program editor. Wait cursors are counted through waitCursorsSemaphore, so nested
 * SetWaitCursor and SetDefaultCursor pairs restore the arrow only at the outermost release.
 * BringPropertiesControlToFront remembers which sibling tab was open, and
 * SendPropertiesControlToBack can then reopen it, so the two are used as a pair. Search actions
 * hand the current program model and this form to searchResultsControl before running. When the
 * selected result changes, the highlight and selection are cleared, the macrofilter editor and
 * project explorer move to the hit, and the hit is reselected and scrolled into view.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.SearchEngine;
using ZENLEVIO.Common;
using Microsoft.Win32;
using Settings;
using HMI;
using HMI.Design;

namespace WelreVio
{
    public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Creates the skinning component inside the form's components container, so Dispose
        /// releases it with the other components. Its license object is read from the form's
        /// resources, and it is applied to every control hosted by this form.
        /// </summary>
        private void VisualStylerInit()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.visualStyler = new SkinSoft.VisualStyler.VisualStyler(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.visualStyler)).BeginInit();
            // 
            // visualStyler
            // 
            this.visualStyler.License = ((SkinSoft.VisualStyler.Licensing.VisualStylerLicense)(resources.GetObject("visualStyler.License")));
            this.visualStyler.HostForm = this;
            this.visualStyler.TargetControls = SkinSoft.VisualStyler.TargetControls.All;
            // Hooks system colors, visual styles and drawing, so standard controls are painted by
            // the skin. Flat-style controls, common dialogs and Aero optimizations are left
            // unskinned.
            this.visualStyler.CustomBackgroundPaint = true;
            this.visualStyler.HookSystemColors = true;
            this.visualStyler.HookVisualStyles = true;
            this.visualStyler.HookSystemDrawing = true;
            this.visualStyler.SkinFlatStyles = false;
            this.visualStyler.SkinCommonDialogs = false;
            this.visualStyler.EnableAeroOptimizations = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets default ("standard arrow") cursor.
        /// </summary>
        /// <param name="forceDefaultCursor">If true then the method sets default 
        /// cursor ignoring waitCursorsSemaphore</param>
        private void SetDefaultCursor(bool forceDefaultCursor = false)
        {
            // A counter of 1 or below means this is the last outstanding wait. Resetting to 0
            // rather than decrementing also keeps the counter from going negative on an unbalanced
            // call. Example: two SetWaitCursor calls give 2; the first release makes it 1 and the
            // wait cursor stays, and the second makes it 0 and restores the arrow.
            if (forceDefaultCursor || waitCursorsSemaphore <= 1)
            {
                waitCursorsSemaphore = 0;
            }
            else
            {
                waitCursorsSemaphore--;
            }

            // A forced call always reaches here with 0. A normal call reaches it only after the
            // last outstanding wait is released.
            if (waitCursorsSemaphore == 0)
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Sets wait cursor.
        /// </summary>
        private void SetWaitCursor()
        {
            // Each call raises the counter by one, so each needs one matching SetDefaultCursor
            // call (or a forced one) before the arrow returns.
            Cursor = Cursors.WaitCursor;
            waitCursorsSemaphore++;
        }

        /// <summary>
        /// Updates main window title.
        /// </summary>
        public void UpdateWindowTitle()
        {
            // Nothing is written when no file name is set, so the previous title stays.
            string programPath = currentProgramFileName;
            if (programPath != null)
            {
                // Paths shorter than three characters are shown as the default program name; for
                // example, an empty string maps to DefaultProgramName.
                if (programPath.Length < 3)
                {
                    programPath = DefaultProgramName;
                }
                else if (AVSSettings.Instance.Options.ShortNames && programPath.Contains(@"\"))
                {
                    // With the short-names option, only paths containing a backslash are trimmed;
                    // for example, C:\dir\main.prog becomes main.prog.
                    programPath = Path.GetFileName(programPath);
                }

                string parallelIndicator = string.Empty;
                // With the parallel add-on, a missing thread limit shows the unlimited marker, and
                // a set limit shows its count; for example, a limit of 4 gives (4 PT).
                if (CLILicenser.IsParallelAddon)
                {
                    if (!CLILicenser.ThreadLimit.HasValue)
                    {
                        parallelIndicator = "+ Parallel Add-on";
                    }
                    else
                    {
                        parallelIndicator = String.Format("({0} PT)", CLILicenser.ThreadLimit);
                    }
                }

                // The title is built from the product name, the indicator, the path, and an
                // asterisk while IsProgramChanged is true. Without the add-on the indicator is
                // empty, so the name and the dash are separated by two spaces.
                Text = String.Format("{0} {1} - {2}{3}", FullProductNameText, parallelIndicator, programPath, (IsProgramChanged ? "*" : ""));
            }
        }

        /// <summary>
        /// Sends PropertiesControl to back (stops bringing it to front every time
        /// a dock control is switched).
        /// </summary>
        private void SendPropertiesControlToBack()
        {
            // Acts only when a sibling was recorded and the properties window is still the open
            // tab. In every other case it just clears the record.
            if (controlToBringToFrontAfterSendingPropertiesControlToBack != null 
                && propertiesControlWindow.IsOpen)
            {
                // The recorded window is reopened only if it is still found among the controls of
                // the properties window's layout. A window no longer in that layout is not
                // reopened.
                bool isControlCorrect = false;
                if (propertiesControlWindow.LayoutSystem != null)
                {
                    foreach (object control in propertiesControlWindow.LayoutSystem.Controls)
                    {
                        if (control == controlToBringToFrontAfterSendingPropertiesControlToBack)
                        {
                            isControlCorrect = true;
                            break;
                        }
                    }
                }
                // A collapsed window is left alone even when it is still in the layout.
                if (isControlCorrect && !controlToBringToFrontAfterSendingPropertiesControlToBack.Collapsed)
                {
                    controlToBringToFrontAfterSendingPropertiesControlToBack.Open();
                }
            }
            // Cleared in every case, so a later call cannot reopen an old window.
            controlToBringToFrontAfterSendingPropertiesControlToBack = null;
        }

        /// <summary>
        /// Brings PropertiesControl to front and sets <c>controlToBringToFrontAfterSendingPropertiesControlToBack</c>
        /// variable.
        /// </summary>
        private void BringPropertiesControlToFront()
        {
            //if PropertiesControl is already opened and not sticking to any border of screen
            //we bring it to front
            if (propertiesControlWindow.LayoutSystem != null 
                && propertiesControlWindow.LayoutSystem.Controls.Count > 1 
                && !propertiesControlWindow.Collapsed 
                && !propertiesControlWindow.IsOpen)
            {
                // A count above 1 means the properties window shares a tabbed layout. The first
                // other open window found is remembered for SendPropertiesControlToBack. If none
                // is open, the record stays null and nothing is reopened later.
                controlToBringToFrontAfterSendingPropertiesControlToBack = null;
                foreach (object control in propertiesControlWindow.LayoutSystem.Controls)
                {
                    TD.SandDock.DockableWindow window = control as TD.SandDock.DockableWindow;
                    if (window != null && window != propertiesControlWindow && window.IsOpen)
                    {
                        controlToBringToFrontAfterSendingPropertiesControlToBack = window;
                        break;
                    }
                }
                propertiesControlWindow.Open();
            }
        }

        /// <summary>
        /// Uses the same layout test as the properties window but does not record which tab it
        /// covered, and it opens the window even when it is already open.
        /// </summary>
        private void BringFiltersCatalogToFront()
        {
            if (toolboxAndCatalogWindow.LayoutSystem != null 
                && toolboxAndCatalogWindow.LayoutSystem.Controls.Count > 1 
                && !toolboxAndCatalogWindow.Collapsed)
            {
                toolboxAndCatalogWindow.Open();
            }
        }
        /// <summary>
        /// Opens the project explorer when it shares a tabbed layout and is not collapsed; nothing
        /// is recorded for reopening another tab.
        /// </summary>
        private void BringProjectExplorerToFront()
        {
            if (projectExplorerWindow.LayoutSystem != null
                && projectExplorerWindow.LayoutSystem.Controls.Count > 1
                && !projectExplorerWindow.Collapsed)
            {
                projectExplorerWindow.Open();
            }
        }

        #endregion

        #region Event handlers and general events

        /// <summary>
        /// Starts the shell on an update page address built from the running ProductVersion and a
        /// fixed product parameter.
        /// </summary>
        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var productParam = "&product=avstudio_opencv";
            System.Diagnostics.Process.Start($"http://www.product-updates.example/user_area/check_updates/?ver={ProductVersion}{productParam}");
        }
        #endregion

        #region Search Results handling
        /// <summary>
        /// Opens search results dialog 
        /// </summary>
        public void OpenSearch()
        {
            // Works as a toggle: if the search form is already open, it is closed and nothing else
            // happens.
            searchResultsWindow.Text = Translator.Tr("Search results");

            if (searchResultsControl.IsSearchControlOpened)
            {
                searchResultsControl.CloseSearchForm();
                return;
            }

            // The model and parent form are set on every open, so the search uses the programModel
            // held at that moment.
            searchResultsControl.SetProgramModel(programModel);
            searchResultsControl.SetParentForm(this);
            searchResultsControl.OpenSearchForm();
        }

        /// <summary>
        /// Finds usages of element identified by text (name).
        /// </summary>
        /// <param name="text">Text (name) of element to find occurrences of. MUST be unique.</param>
        public void FindItemUsages(string text)
        {
            // Runs a usage search for the given name straight away and then closes the search
            // form. The results panel is used without the form staying open.
            searchResultsWindow.Text = Translator.Tr("Search results");

            searchResultsControl.SetProgramModel(programModel);
            searchResultsControl.SetParentForm(this);
            searchResultsControl.FindUsages(text);

            searchResultsControl.CloseSearchForm();
        }

        private void SearchResultsNewSearchResults(bool openWindow)
        {
            // When there is a first matched key, it goes into the title; for example, key Foo
            // gives Find results for: 'Foo'. Otherwise the generic title is used.
            searchResultsWindow.Text = String.IsNullOrEmpty(searchResultsControl?.FirstMatchedKey) ? Translator.Tr("Search results") : $"{Translator.Tr("Find results for:")} '{searchResultsControl?.FirstMatchedKey}'";
            // The window is opened only when the caller asks for it and it is not already open.
            if (openWindow && !searchResultsWindow.IsOpen)
            {
                searchResultsWindow.Open(TD.SandDock.WindowOpenMethod.OnScreenActivate);
            }
        }

        private void SearchResultsOnSelectionChanged()
        {
            ModelElementHost value;

            var element = searchResultsControl.SelectedItem;
            // Removed elements are ignored, so a result that points at deleted program content
            // changes nothing.
            if (element.IsRemoved()) return;

            // Clearing and reselecting are grouped in transactions on both services that close
            // when the using blocks end.
            using (highlightService.BeginTransaction())
            using (selectionService.BeginTransaction())
            {
                highlightService.Clear();
                selectionService.Clear();

                // Macrofilter-level items also reveal their project explorer entry, while filter
                // instances only move the editor.
                switch (element.Type)
                {
                    case ProgramElementType.FilterInstance:
                        {
                            TryNavigate(new FilterContainer(element.FilterInstance, MacrofilterHelper.GetMacrofilterInstance(element.FilterInstance.ParentMacro)));
                            break;
                        }
                    case ProgramElementType.Macrofilter:
                        {
                            ShowProjectExplorerItem(element);
                            TryNavigate(new FilterContainer(MacrofilterHelper.GetMacrofilterInstance(element.Macrofilter)));
                            break;
                        }
                    case ProgramElementType.MacrofilterVariant:
                        {
                            ShowProjectExplorerItem(element);
                            TryNavigate(new FilterContainer(element.MacrofilterVariant, MacrofilterHelper.GetMacrofilterInstance(element.MacrofilterVariant.ParentMacro)));
                            break;
                        }
                    // User types are only revealed in the project explorer. No
                    // editor navigation is done for them.
                    case ProgramElementType.UserType:
                        {
                            ShowProjectExplorerItem(element);
                            break;
                        }
                    case ProgramElementType.MacrofilterRegister:
                        {
                            ShowProjectExplorerItem(element);
                            TryNavigate(new FilterContainer(MacrofilterHelper.GetMacrofilterInstance(element.ParentMacrofilter)));

                            break;
                        }
                    case ProgramElementType.ConnectionLabel:
                        {
                            GlobalParameterBase globalParameter;
                            // Only connection labels fed by a global parameter are handled. The
                            // editor goes to the destination's own variant when its section has
                            // one, and otherwise to the macrofilter's first variant.
                            if ((globalParameter = element.Connection.SourcePort as GlobalParameterBase) != null)
                            {
                                ShowProjectExplorerItem(globalParameter.ToElementHost()); // jump to project explorer
                                TryNavigate(new FilterContainer((element.Connection.DestinationPort.ParentMacroSection?.HasParentVariant ?? false) ? element.Connection.DestinationPort.ParentMacroSection.ParentVariant
                                    : element.Connection.DestinationPort.ParentMacro.Variants.FirstOrDefault(),
                                    MacrofilterHelper.GetMacrofilterInstance(element.Connection.DestinationPort.ParentMacro))); // jump to the first field
                                selectionService.Select(globalParameter.ToElementHost()); // and select global parameter that corresponds to the search result
                            }

                            break;
                        }
                    default:
                        {
                            // Non-port elements of other types get no navigation here, only the
                            // highlight and selection below.
                            if (element.IsPort)
                            {
                                IFilterInstancePort instancePort;
                                // A filter instance port navigates to and selects its owning
                                // filter. Any other port navigates to its macrofilter and selects
                                // a port host built for the first variant, if that host can be
                                // created.
                                if ((instancePort = element.Port as IFilterInstancePort) != null)
                                {
                                    MacrofilterInstance macrofilterInstance = MacrofilterHelper.GetMacrofilterInstance(instancePort.ParentFilter.ParentMacro);
                                    TryNavigate(new FilterContainer(instancePort.ParentFilter, macrofilterInstance));
                                    selectionService.Select(instancePort.ParentFilter.ToElementHost(macrofilterInstance));
                                }
                                else
                                {
                                    MacrofilterInstance macrofilterInstance = MacrofilterHelper.GetMacrofilterInstance(element.Port.ParentMacro);

                                    // Jump to correct parent variant if Port is in this variant
                                    // Otherwise jump to the first variant available
                                    TryNavigate(new FilterContainer((element.Port.ParentMacroSection?.HasParentVariant ?? false) ? element.Port.ParentMacroSection.ParentVariant
                                        : element.Port.ParentMacro.Variants.FirstOrDefault(), macrofilterInstance));

                                    if (ModelElementHost.TryCreatePortHost(element.Port, macrofilterInstance, macrofilterInstance.Macrofilter.Variants.FirstOrDefault(), out value))
                                    {
                                        selectionService.Select(value);
                                    }
                                }
                            }

                            break;
                        }
                }
                // Block-kind elements are selected but not highlighted as found.
                if (!element.IsBlockKind)
                    highlightService.Highlight(element, HighlightType.Found);

                selectionService.Select(element);
                // showFull forces scrolling even when the selection may already be considered
                // visible.
                macrofiltersNavigator.CurrentEditor.ScrollToSelection(true);
            }
            return;

            // Collapses the whole explorer tree, opens its window, then selects the element's
            // underlying object.
            void ShowProjectExplorerItem(ModelElementHost element)
            {
                projectExplorer.projectExplorerTree.ColapseAll();
                projectExplorerWindow.Open(TD.SandDock.WindowOpenMethod.OnScreenActivate);
                projectExplorer.SelectItems(new object[] { element.Object });
            }

            // Macrofilters that are not browsable or have no variants leave the editor where it
            // is.
            void TryNavigate(FilterContainer container)
            {
                if (container.Macrofilter.IsBrowsable && container.Macrofilter.Variants.Any())
                    macrofiltersNavigator.SelectedContainer = container;
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing the components container also disposes the skinning component created in
            // VisualStylerInit, before base form disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * Rebuilds the property grid (propertiesControl) whenever the program-editor selection changes,
 * and keeps the window title, columns, data previews and results-grid selection in step with it.
 * selectionService_Changed calls PopulatePropertiesControl, which picks one representative element
 * and hands it to the overload for macrofilters, filter instances, variant end ports or global
 * parameters, or to the HMI panel. The chosen element is stored in selectionRepresentative, which
 * the later title, column and help updates all read, so they must run after population. The helper
 * methods build grouped virtual-input rows, fork rows that list variant labels, and a variant
 * selector for grouped filters.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TallaRo;
using WelreVio.Program;
using TD.SandDock;
using WelreVio.Controls.ProgramEditor;
using System.Management;
using ZENLEVIO.Common;
using System.Xml.Serialization;
using System.Collections;
using System.ComponentModel;
using ZENLEVIO.Controls;
using TallaRo.Controls;
using HMI;
using HMI.Data;
using PropertyType = ZENLEVIO.Controls.PropertyType;
using System.Security;
using WelreVio.Execution;
using SelectionType = WelreVio.Controls.ProgramEditor.SelectionType;

namespace WelreVio
{
    public partial class MainWindow : System.Windows.Forms.Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        /// <summary>
        /// Puts a virtual input under a group named by its PropertyBaseName. The caller's
        /// filterGroups dictionary caches the groups, so all inputs that share a base name end up
        /// under a single group that is created only once.
        /// </summary>
        private BaseProperty CreatePropertyForVirtualInput(Dictionary<string, PropertyType.Group> filterGroups, GarmetraTypedInput instanceInput, FilterInstanceInput filterInstanceInput)
        {
            PropertyType.Group group;

            if (filterGroups.ContainsKey(filterInstanceInput.PropertyBaseName))
                group = filterGroups[filterInstanceInput.PropertyBaseName];
            else
            {
                // The group's hidden flag comes from the parent filter's input with the base name.
                // If there is no such input, the group stays visible.
                var hiddenFilterParent = filterInstanceInput.ParentFilter.FindInput(filterInstanceInput.PropertyBaseName);
                var isHidden = false;
                if (hiddenFilterParent != null)
                    isHidden = hiddenFilterParent.IsHidden;

                group = new PropertyType.Group(propertiesControl, filterInstanceInput.PropertyBaseName, true, isHidden);

                // The group is cached before it is added, so the following inputs with this base
                // name take the lookup branch above.
                filterGroups[filterInstanceInput.PropertyBaseName] = group;
                propertiesControl.AddProperty(group);
            }

            var state = GetPortState(instanceInput);

            // When the port state is invalid, the type argument is null, not the input's converted
            // data type.
            BaseProperty childProp = PropertiesFactory.Produce(propertiesControl, instanceInput.Name, !state.IsValid ? null : instanceInput.DataType.ToGarmetraType(), getInputValue(instanceInput), getDefaultData(instanceInput), state, instanceInput.Tip, group);
            var rowPresenter = childProp as PropertyType.RowPresenter;
            // The alternative name is the text after the first dot. For example, "A.B.C" gives
            // "B.C". Names without a dot, and products that are not a RowPresenter, keep their
            // plain name.
            if (instanceInput.Name.Contains(".") && rowPresenter != null)
                rowPresenter.AlternativeName = instanceInput.Name.Substring(instanceInput.Name.IndexOf(".")+1);

            // Virtual rows are marked and added to their group. Only the group itself is added to
            // the control.
            childProp.SetState(BaseProperty.ItemState.IsVirtual, true);
            group.AddChild(childProp);

            return childProp;
        }
        /// <summary>
        /// Builds a row for a fork port whose choices are the labels of the parent macrofilter's
        /// variants. The row is added straight to the control rather than to a group.
        /// </summary>
        private BaseProperty CreateForkProperty(IForkablePort selectedInstanceFork, GarmetraTypedInput instanceInput)
        {
            var macrofilterIntance = selectedInstanceFork.ParentMacro;
            var state = GetPortState(instanceInput);

            var variantNames = new List<string>();
            foreach (var item in macrofilterIntance.Variants)
            {
                // Skips variants with a default label, a nil label or an invalid label. The
                // remaining labels keep the order of Variants.
                if (!item.Label.IsDefault)
                {
                    if (!item.Label.IsNil && item.HasValidLabel)
                        variantNames.Add(item.Label.Value);
                }
            }

            BaseProperty childProp = PropertiesFactory.ProduceFork(propertiesControl, instanceInput.Name, variantNames, !state.IsValid ? null : instanceInput.DataType.ToGarmetraType(), getInputValue(instanceInput), getDefaultData(instanceInput), state, instanceInput.Tip);

            propertiesControl.AddProperty(childProp);

            return childProp;
        }

        private void CreateFilterVariantSelector(FilterInstance instance)
        {
            // Nothing is added when there is no instance or its filter type has no assigned group.
            if (instance == null || !instance.FilterType.Group.Assigned)
                return;

            var variants = new List<string>();
            // This stays empty when no repository item in the group is marked default. If several
            // items are marked default, the last one wins.
            var defaultValiant = "";
            var gr = instance.FilterType.Group.Name;

            // Repository items in an assigned group with the same group name make up the list.
            foreach (var item in programModel.Repository.Items.Where(p => p.Group.Assigned).Where(p => p.Group.Name == gr))
            {
                if (item.Group.IsDefault)
                    defaultValiant = item.Group.Option;

                // Options are added in repository order and are not de-duplicated.
                variants.Add(item.Group.Option);
            }

            // The selector starts at the instance's own group option, and its change event goes to
            // FilterVariantChanged before the selector is shown.
            var variant = new ZENLEVIO.Controls.PropertyType.VariantSelector(propertiesControl, variants, defaultValiant, instance.FilterType.Group.Option);
            variant.FilterVariantChanged += FilterVariantChanged;
            propertiesControl.AddProperty(variant);
        }

        /// <summary>
        /// Refreshes content of a property control to fit selection. Selection should typically contain a repesentative singe element.
        /// Only the first "proeprty relevant" selection item is taken into account, others are ignored.
        /// "Property relevant" means that creation of a property page for given element type is implemented in this method.
        /// For unsupported element type a placeholder or an empty page is displayed.
        /// </summary>
        /// <param name="elements">Selected program elements</param>
        private void PopulatePropertiesControl(IEnumerable<ModelElementHost> elements)
        {
            // Runs before the session is ended and the rows are cleared, so it still acts on the
            // old page. Redrawing stays suspended until the finally block, even if population
            // throws.
            propertiesControl.FinishChanges();
            propertiesControl.SuspendRedrawing();
            try
            {
                propertiesControl.EndSession();
                propertiesControl.ClearHelp();
                propertiesControl.ClearProperties(true);

                // Reset so that an unmatched selection leaves the title at plain "Properties" and
                // the columns at the default case.
                selectionRepresentative = ModelElementHost.Empty;
                var resourceService = propertiesControl.ImageProvider as EditorResourceService;
                if (resourceService != null && resourceService.SelectedPort != null)
                    resourceService.SelectedPort = null;

                // Holds the first filter instance or macrofilter variant chosen. After that, later
                // items only matter as block ports among its inputs, which then get their rows
                // selected.
                IGarmetraInputsContainer representativeInput = null;
                foreach (var item in elements)
                {
                    // Macrofilter, MacrofilterRegister, GlobalParameter and HMIDesigner items end
                    // the loop. FilterInstance, MacrofilterOutputs and RegisterVariantEndPort
                    // items let it continue, so that ports selected alongside them can be
                    // highlighted.
                    if (representativeInput == null && item.Type == ProgramElementType.Macrofilter)
                    {
                        PopulatePropertiesControl(item.ParentMacrofilter);
                        selectionRepresentative = item;
                        break;
                    }
                    if (representativeInput == null && item.Type == ProgramElementType.FilterInstance)
                    {
                        representativeInput = item.FilterInstance;
                        PopulatePropertiesControl(representativeInput, null);
                        selectionRepresentative = item;
                    }
                    else if (representativeInput == null && item.Type == ProgramElementType.MacrofilterOutputs)
                    {
                        representativeInput = item.ParentMacrofilterVariant;
                        // The predicate limits the page to variant outputs and to end-port
                        // properties that wrap an output.
                        PopulatePropertiesControl(
                            representativeInput,
                            p => p is MacrofilterVariantOutput || (p is MacrofilterVariantEndPortProperty && ((MacrofilterVariantEndPortProperty)p).BaseVariantPort is MacrofilterVariantOutput));
                        selectionRepresentative = item;
                    }
                    else
                    {
                        // Also reached when nothing is chosen yet and the item matches no earlier
                        // case. In that case the test fails and nothing happens.
                        if (representativeInput != null && item.IsBlockPort && representativeInput.Inputs.Contains(item.Port))
                            SelectPortProperty(item.Port);
                    }
                    // Not guarded by representativeInput == null, so a global parameter later in
                    // the selection is populated and overwrites selectionRepresentative.
                    if (item.Type == ProgramElementType.GlobalParameter && item.GlobalParameter is GlobalParameterPort)
                    {
                        PopulatePropertiesControl(item.GlobalParameter as GlobalParameterPort);
                        selectionRepresentative = item;
                        break;
                    }
                    // HMI mode syncs the two toolstrip buttons with the panel's events mode and
                    // hides the selector and connection columns. It then lets the HMI panel fill
                    // the control itself.
                    if (representativeInput == null && item.Type == ProgramElementType.HMIDesigner && hmiPanel != null)
                    {
                        propertiesToolStripButton.Checked = !hmiPanel.EventsEditMode;
                        eventsToolStripButton.Checked = hmiPanel.EventsEditMode;

                        propertiesControl.HideColumn(ColumnName.OptionalSelector);
                        propertiesControl.HideColumn(ColumnName.Connected);
                        propertiesControl.Owner = this;
                        propertiesControl.DetailedTypeInfoInHelp = false;
                        hmiPanel.PopulatePropertiesControl();
                        selectionRepresentative = item;
                        break;
                    }
                    if (representativeInput == null && item.Type == ProgramElementType.MacrofilterRegister)
                    {
                        PopulatePropertiesControl(item.ParentMacrofilter);
                        selectionRepresentative = item;
                        break;
                    }
                    if (representativeInput == null && item.Type == ProgramElementType.RegisterVariantEndPort)
                    {
                        representativeInput = item.ParentMacrofilterVariant;
                        // Same as the outputs case, but the predicate keeps register end ports and
                        // the end-port properties that wrap them.
                        PopulatePropertiesControl(
                            representativeInput,
                            p => p is RegisterVariantEndPort || (p is MacrofilterVariantEndPortProperty && ((MacrofilterVariantEndPortProperty)p).BaseVariantPort is RegisterVariantEndPort));
                        selectionRepresentative = item;
                    }
                }
                if (!selectionRepresentative.IsEmpty)
                    BringPropertiesControlToFront();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the grid may be left partly filled while the
                // title and columns still update.
                Log.Instance.WriteMessage(TallaRo.LogLevel.Error, "Unable to refresh property for entry: " + ex.Message, null);
            }
            finally
            {
                propertiesControl.ResumeRedrawing();
            }

            // The properties toolstrip is shown only for the HMI designer, and the grid header
            // only outside it.
            var isHmiMode = this.selectionRepresentative.Type == ProgramElementType.HMIDesigner;
            this.propertiesToolStrip.Visible = isHmiMode;
            this.propertiesControl.HeaderVisible = !isHmiMode;

            UpdatePropertiesControlTitle();
            UpdatePropertiesControlColumns();
        }

        /// <summary>
        /// Adjusts connection and option selectors visibility to currect representative selection.
        /// </summary>
        private void UpdatePropertiesControlColumns()
        {
            // A column is shown or hidden only when the control's matching automatic-hide flag is
            // set. Otherwise its visibility is left as it is.
            Action<ColumnName, bool> updateColumn = (column, show) =>
            {
                if (column == ColumnName.Connected && propertiesControl.AutomaticHideConnectionSelector || column == ColumnName.OptionalSelector && propertiesControl.AutomaticHideOptionalSelector)
                {
                    if (show)
                        propertiesControl.ShowColumn(column);
                    else
                        propertiesControl.HideColumn(column);
                }
            };

            switch (this.selectionRepresentative.Type)
            {
                case ProgramElementType.FilterInstance:
                case ProgramElementType.Macrofilter:
                case ProgramElementType.MacrofilterOutputs:
                    updateColumn(ColumnName.Connected, true);
                    // The optional selector is hidden only in the Compact editor view.
                    updateColumn(ColumnName.OptionalSelector, AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType != EditorViewType.Compact);
                    break;
                case ProgramElementType.GlobalParameter:
                    updateColumn(ColumnName.Connected, true);
                    updateColumn(ColumnName.OptionalSelector, false);
                    break;
                case ProgramElementType.HMIDesigner:
                    updateColumn(ColumnName.Connected, false);
                    updateColumn(ColumnName.OptionalSelector, false);
                    break;
                // Unlisted types, including Empty, get the same columns as filter instances.
                default:
                    updateColumn(ColumnName.Connected, true);
                    updateColumn(ColumnName.OptionalSelector, AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType != EditorViewType.Compact);
                    break;
            }
        }

        /// <summary>
        /// Creates title for the Properties Window using current selection.
        /// </summary>
        private void UpdatePropertiesControlTitle()
        {
            // Null means no specific title, and the final line then falls back to the translated
            // "Properties". For example, a global parameter that is not a GlobalParameterPort gets
            // just that.
            string textTitle = null;
            switch (this.selectionRepresentative.Type)
            {
                case ProgramElementType.Macrofilter:
                case ProgramElementType.MacrofilterOutputs:
                    textTitle = string.Format("{0} - {1}", Translator.Tr("Properties"), this.selectionRepresentative.ParentMacrofilter.Name);
                    break;
                case ProgramElementType.FilterInstance:
                    // For example, a filter instance gives the translated "Properties", " - ",
                    // then its ShortLocationDescription.
                    textTitle = string.Format("{0} - {1}", Translator.Tr("Properties"), this.selectionRepresentative.FilterInstance.ShortLocationDescription);
                    break;
                case ProgramElementType.GlobalParameter:
                    if (this.selectionRepresentative.GlobalParameter is GlobalParameterPort)
                        textTitle = string.Format("{0} - {1}", Translator.Tr("Properties"), ((GlobalParameterPort)this.selectionRepresentative.GlobalParameter).Name);
                    break;
                case ProgramElementType.HMIDesigner:
                    if (this.hmiPanel != null)
                    {
                        // Starts from the translated "Events" or "Properties" depending on the
                        // panel mode, and appends the designer component's name when it is not
                        // empty.
                        textTitle = this.hmiPanel.EventsEditMode ? Translator.Tr("Events") : Translator.Tr("Properties");
                        string componentName = this.hmiPanel.Designer.PropertyEditor.GetComponentName();
                        if (!string.IsNullOrEmpty(componentName))
                            textTitle = string.Format("{0} - {1}", textTitle, componentName);
                    }
                    break;
            }

            this.propertiesControlWindow.Text = textTitle ?? Translator.Tr("Properties");
        }

        private void RefreshPropertiesControl()
        {
            // Rebuilds the page from the current selection without the help and results updates
            // that selectionService_Changed does.
            PopulatePropertiesControl(selectionService.SelectedElements);
        }

        void selectionService_Changed(object sender, CollectionServiceChangeEventArgs<ModelElementHost> e)
        {
            // Population must come first because ShowRepoItemHelp reads the
            // selectionRepresentative it sets.
            PopulatePropertiesControl(selectionService.SelectedElements);
            ShowRepoItemHelp(selectionRepresentative);

            SelectionType types = selectionService.GetSelectionType();

            IEnumerable<ModelElementHost> currentPortSelection = selectionService.SelectedElements;
            // Data previews change only when the selection includes blocks and a macrofilter
            // editor is open.
            if ((types & SelectionType.Blocks) != SelectionType.None && macrofiltersNavigator.CurrentEditor != null)
                dataPreviewsPanel.SetSelectedBlocks(macrofiltersNavigator.CurrentEditor.MacrofilterVariant, macrofiltersNavigator.CurrentEditor.MacrofilterInstance, currentPortSelection);

            // The observers are refreshed and the grid selection is cleared, then the observers
            // whose port is selected are reselected.
            UpdateSelectedPortObservers(ResultsContentMode.Selection);
            resultsGrid.ClearSelection();

            foreach (var item in selectionPortObservers.OfType<PortObserver>())
            {
                ModelElementHost portHost = default;
                // Observers whose port cannot be wrapped as a host, or whose host is not selected,
                // stay unselected.
                if (ModelElementHost.TryCreateFromPort(item.Port, item.ParentMacroInstance, out portHost)
                    && selectionService.IsSelected(portHost))
                {
                    resultsGrid.SelectObject(item);
                }
            }
        }
    }
}

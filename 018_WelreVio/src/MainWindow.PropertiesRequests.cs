/*
 * Serves the main window's properties grid and HMI designer by answering their requests against
 * the current selection and program model. RequestConnectionList and RequestConnect both look up
 * the named input in SelectedInputsContainer, ask it for candidate source ports, and then either
 * describe those ports as DataSource entries or connect one of them. Other handlers read
 * selectionRepresentative to build editor resources, port expansion states and context-menu items,
 * and they change the program through programModel and ProgramModifier. The HMI part creates
 * hmiPanel, hmiDocument and the controls catalog on demand in initHmiPanel, and ShowHmiPanel and
 * the toolbar handlers rely on that method having run.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using TallaRo;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Controls.ProgramEditor.Dialogs;
using WelreVio.Data;
using WelreVio.Execution;
using MacrofilterEventArgs = WelreVio.Program.MacrofilterEventArgs;
using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.ProgramAnalysis;
using WelreVio.Repository;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Controls.PropertyType;
using ZENLEVIO.Forms;
using HMI;
using HMI.Design;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TD.SandDock;
using System.IO;
using System.Diagnostics;

namespace WelreVio
{
    public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        #region macrofilters

        /// <summary>
        /// Returns null when the input is not found or is neither a FilterInstanceInput nor a
        /// VariantEndPort, and an empty array when it has no candidate sources. Each candidate gets
        /// a type, a label and a display name. The type checks run in sequence, so a later check
        /// can overwrite what an earlier one set.
        /// </summary>
        private DataSource[] RequestConnectionList(object sender, string name)
        {
            List<OutputPort> outputs = null;
            // If SelectedInputsContainer is null, input is null, neither branch below matches, and
            // the method returns null.
            var input = SelectedInputsContainer?.FindInput(name);
            if (input is FilterInstanceInput)
            {
                outputs = (input as FilterInstanceInput).GetDataSourcesForInstancePort().ToList();
            }
            else if (input is VariantEndPort)
            {
                outputs = (input as VariantEndPort).GetDataSourcesForEndPort().ToList();
            }

            if (outputs == null)
            {
                return null;
            }

            List<DataSource> dataSources = new List<DataSource>();
            if (outputs.Count == 0)
            {
                return dataSources.ToArray();
            }

            foreach (var output in outputs)
            {
                // Defaults used when no branch below applies: type Other, the port's own name as
                // the label, and an empty display name.
                DataSource.Type dsType = DataSource.Type.Other;
                string dsLabel = output.Name;
                string displayName = "";
                // Global parameters are labelled by full location. A link parameter shows only the
                // file name of its path. A location such as "HMI.Button1" loses its prefix and
                // becomes "Button1" with type HMI.
                if (output is GlobalParameterBase)
                {
                    dsLabel = output.FullLocationDescription;

                    if (output is LinkParameterPort linkParameter)
                    {
                        dsType = DataSource.Type.External;
                        dsLabel = Path.GetFileName(linkParameter.Path);
                    }
                    else if (dsLabel.StartsWith("HMI."))
                    {
                        dsLabel = dsLabel.Substring("HMI.".Length);
                        dsType = DataSource.Type.HMI;
                    }
                    else
                    {
                        dsType = DataSource.Type.GlobalParameter;
                    }
                }

                // Instance outputs override any global-parameter result. An unlabelled output of
                // the instance at index 3 named "Area" gets the label "(3).Area". A labelled
                // output takes its label and type Label, which also replaces FormulaOutput.
                if (output is FilterInstanceOutput dsFilterInstanceOutput)
                {
                    dsType = DataSource.Type.InstanceOutput;
                    FilterInstance dsFilter = dsFilterInstanceOutput.ParentFilter;

                    if (dsFilter.FilterType is ExpressionRepoItem)
                    {
                        dsType = DataSource.Type.FormulaOutput;
                    }

                    if (!dsFilterInstanceOutput.HasLabel)
                    {
                        dsLabel = $"({dsFilter.FindInstanceIndex()}).{output.Name}";

                        if (dsFilterInstanceOutput.IsVirtual)
                        {
                            // Virtual outputs keep the port name in dsLabel but show the base
                            // property name, still prefixed with the instance index.
                            displayName = $"({dsFilter.FindInstanceIndex()}).{dsFilterInstanceOutput.PropertyBaseName}";
                        }
                    }
                    else
                    {
                        dsLabel = dsFilterInstanceOutput.DataSourceLabel;
                        dsType = DataSource.Type.Label;
                    }
                }

                if (output is MacrofilterVariantInput vi)
                {
                    if (!vi.Parent.HasLabel)
                    {
                        dsType = DataSource.Type.MacrofilterInput;
                    }
                    else
                    {
                        DataSource ds = new DataSource(DataSource.Type.MacrofilterInput, output.Name, dsLabel, output.FullLocationDescription, displayName, IsConnectedTo(input, vi));
                        ds.Enabled = false;
                        dsLabel = vi.Parent.DataSourceLabel;
                        dsType = DataSource.Type.Label;
                        dataSources.Add(ds);
                    }
                }

                // Works like the variant-input case. In addition, an unlabelled start-port
                // property shows the name of its base port.
                if (output is MacrofilterVariantStartPortProperty vs)
                {
                    if (!vs.Parent.HasLabel)
                    {
                        dsType = DataSource.Type.MacrofilterInput;
                        displayName = vs.BasePort.Name;
                    }
                    else
                    {
                        DataSource ds = new DataSource(DataSource.Type.MacrofilterInput, vs.Name, dsLabel, vs.FullLocationDescription, displayName, IsConnectedTo(input, vs));
                        ds.Enabled = false;
                        dsLabel = vs.Parent.DataSourceLabel;
                        dsType = DataSource.Type.Label;
                        dataSources.Add(ds);
                    }
                }

                // Works like the variant-input case, but the label comes from the owning register.
                if (output is RegisterVariantStartPort rs)
                {
                    if (!rs.Register.HasLabel)
                    {
                        dsType = DataSource.Type.MacrofilterInput;
                    }
                    else
                    {
                        DataSource ds = new DataSource(DataSource.Type.MacrofilterInput, rs.Name, dsLabel, rs.FullLocationDescription, displayName, IsConnectedTo(input, rs));
                        ds.Enabled = false;
                        dsLabel = rs.Register.DataSourceLabel;
                        dsType = DataSource.Type.Label;
                        dataSources.Add(ds);
                    }
                }

                // The main entry is added after any disabled companion entry, so the companion
                // comes first in the list.
                bool isConnected = IsConnectedTo(input, output);
                DataSource dataSource = new DataSource(dsType, output.Name, dsLabel, output.FullLocationDescription, displayName, isConnected);
                // Only Label entries are coloured. The colour comes from the port that actually
                // carries the label, which DataSourceHelper resolves.
                if (dsType == DataSource.Type.Label)
                {
                    ILabelablePort purpose = DataSourceHelper.GetLabelSource(output);
                    dataSource.Color = dataSourceColorProvider.GetLabelColor(purpose);
                }
                dataSources.Add(dataSource);
            }

            // Maps each distinct group to the index where it first appears. Every entry whose
            // group matches the group of entry 0 is then ungrouped. For groups [A, B, A], the map
            // is {A:0, B:1}, and entries 0 and 2 get "".
            var groups = dataSources.Select(ds => ds.Group).ToList();
            var groupsDict = groups.Distinct().ToDictionary(ds => ds, ds => groups.IndexOf(ds));
            foreach (var ds in dataSources.Where(ds => groupsDict[ds.Group] == 0).ToList())
            {
                ds.Group = "";
            }

            // This filter runs after the grouping step, so MacrofilterInput entries still decide
            // which group counts as the first one.
            dataSources = dataSources.Where(ds => ds.SourceType != DataSource.Type.MacrofilterInput).ToList();
            return dataSources.ToArray();
        }

        /// <summary>
        /// True only when the input has a connection whose source port is this exact output. A
        /// disconnected input is never treated as connected.
        /// </summary>
        private static bool IsConnectedTo(GarmetraTypedInput input, OutputPort outputPort)
        {
            if (!input.IsConnected)
            {
                return false;
            }

            return input.Connection.SourcePort == outputPort;
        }

        /// <summary>
        /// Uses the same candidate lookup as RequestConnectionList and picks the first candidate
        /// whose full location matches outputDescription. Returns true only when a new connection
        /// was made. It returns false for a missing input or output, for a connection that already
        /// exists, and when ConnectPorts throws.
        /// </summary>
        private bool RequestConnect(object sender, string inputName, string outputDescription)
        {
            List<OutputPort> outputs = null;
            var input = SelectedInputsContainer?.FindInput(inputName);
            if (input is FilterInstanceInput)
            {
                outputs = (input as FilterInstanceInput).GetDataSourcesForInstancePort().ToList();
            }
            else if (input is VariantEndPort)
            {
                outputs = (input as VariantEndPort).GetDataSourcesForEndPort().ToList();
            }

            if (outputs == null)
            {
                return false;
            }

            var output = outputs.FirstOrDefault(o => o.FullLocationDescription == outputDescription);

            if (output == null || input == null)
            {
                return false;
            }

            // Reconnecting to the current source returns false before any transaction is opened.
            if (input.IsConnected && input.Connection.SourcePort == output)
            {
                return false;
            }

            // The connection change runs inside a change-service transaction. EndTransaction is in
            // finally, so the transaction is closed both after success and after the swallowed
            // exception.
            try
            {
                programModel.ChangeService.BeginTransaction();

                if (input != null)
                {
                    programModel.ConnectPorts(output, input);
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                programModel.ChangeService.EndTransaction();
            }

            return true;
        }

        /// <summary>
        /// Reports the outcome through args.Handled. It is false when the input is missing,
        /// unconnected, or when Remove throws. The grid is refreshed only after a successful
        /// removal.
        /// </summary>
        private void RequestDisconnect(object sender, PortActionArgs args)
        {
            var input = SelectedInputsContainer?.FindInput(args.PortName);
            if (input == null)
            {
                args.Handled = false;
                return;
            }

            if (!input.IsConnected)
            {
                args.Handled = false;
                return;
            }

            try
            {
                input.Connection.Remove();
            }
            catch (Exception)
            {
                args.Handled = false;
                return;
            }

            RefreshPropertiesControl();
            args.Handled = true;
        }

        /// <summary>
        /// Acts only on a selected filter instance whose named input has a generic data type. The
        /// dialog starts with the instance's current type parameter. If the dialog is cancelled,
        /// the type parameter is left unchanged.
        /// </summary>
        private void RequestPortInstatiation(object sender, PortActionArgs args)
        {
            if (selectionRepresentative.Type != ProgramElementType.FilterInstance)
                return;

            FilterInstanceInput input = selectionRepresentative.FilterInstance.FindInput(args.PortName);
            if (input == null)
            {
                return;
            }

            if (!input.DataType.IsGeneric)
            {
                return;
            }

            using (TypeSelectionDialog dlg = new TypeSelectionDialog(selectionRepresentative.FilterInstance.FilterType, selectionRepresentative.FilterInstance.ParentProgram, false))
            {
                dlg.DataType = selectionRepresentative.FilterInstance.TypeParam;
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                selectionRepresentative.FilterInstance.ChangeFilterTypeParam(dlg.DataType);
            }
        }

        /// <summary>
        /// Needs a filter-instance selection, a port named by config.Details, and a selected
        /// instance in the navigator that is not a ghost. If any of these is missing, nothing is
        /// added.
        /// </summary>
        private void AddDisplayDataResource(List<IDataResource> resources, PluginConfiguration config)
        {
            if (selectionRepresentative.Type != ProgramElementType.FilterInstance)
            {
                return;
            }

            Port property = selectionRepresentative.FilterInstance.FindPort(config.Details);
            if (property == null)
            {
                return;
            }

            var singleInstance = macrofiltersNavigator.SelectedInstance;
            if (singleInstance == null || singleInstance.IsGhostInstance)
            {
                return;
            }

            // The stream reference is released when the using block ends, on every path. The data
            // is taken with CloneDepth while the reference is still held. A null or empty
            // reference adds nothing.
            using (ZENLEVIO.Common.PortStreamRef streamRef = singleInstance.GetInstancePort(property).LockDataStream(50))
            {
                if (streamRef == null || streamRef.IsEmpty)
                {
                    return;
                }

                resources.Add(new DisplayDataResource(property, streamRef.GarmetraData.CloneDepth()));
            }
        }

        private void AddClosedPathResource(List<IDataResource> resources)
        {
            resources.Add(new ClosedPathResource(true));
        }

        private void AddFileFiltersResource(List<WelreVio.Data.IDataResource> resources, PluginConfiguration config)
        {
            resources.Add(new FileFiltersResource(config.Details));
        }

        /// <summary>
        /// Both out parameters are assigned first, from the image provider, so early returns below
        /// are valid. Complexity level and snap size are then always added, and the project
        /// location only after the project has been saved.
        /// </summary>
        private void RequestPortResources(object sender, string inputName, out List<IDataResource> resources, out IEditorState state)
        {
            state = propertiesControl.ImageProvider.GetEditorState(inputName);

            resources = propertiesControl.ImageProvider.GetResources(inputName);

            ComplexityLevelResource complexityLevelResource = new ComplexityLevelResource((int)AVSSettings.Instance.UserLevel, true);
            resources.Add(complexityLevelResource);

            LargerEditorPointSnapSizeResource largerEditorPointSnapSizeResource = new LargerEditorPointSnapSizeResource(AVSSettings.Instance.Options.ProgramEditorSettings.LargerEditorPointSnapSize);
            resources.Add(largerEditorPointSnapSizeResource);

            if (HasCurrentProjectEverBeenSaved)
            {
                ProjectLocationResource projectLocationResource = new ProjectLocationResource(currentProgramFileName);
                resources.Add(projectLocationResource);
            }

            // Only selected filter instances whose type is a native filter get plugin-defined
            // resources. Other selections keep just the common resources added above.
            switch (selectionRepresentative.Type)
            {
                case ProgramElementType.FilterInstance:
                    FilterInstance filter = selectionRepresentative.FilterInstance;
                    if (!(filter.FilterType is NativeFilterRepoItem nativeFilterRepoItem))
                    {
                        return;
                    }

                    // Only configurations marked with the Resource attribute are considered. Their
                    // type picks the helper, and unknown types are skipped.
                    var configs = nativeFilterRepoItem.PluginConfigurations.Where(c => c.Attributes.Contains(PluginConfiguration.ConfigurationAttributes.Resource)).ToList();
                    foreach (var v in configs)
                    {
                        switch (v.Type)
                        {
                            case PluginConfiguration.ConfigurationType.DisplayData:
                                AddDisplayDataResource(resources, v);
                                break;
                            case PluginConfiguration.ConfigurationType.ClosedPath:
                                AddClosedPathResource(resources);
                                break;
                            case PluginConfiguration.ConfigurationType.FileFilters:
                                AddFileFiltersResource(resources, v);
                                break;
                            default:
                                break; // ignore
                        }
                    }

                    break;
                default:
                    break;
            }
        }


        void OnBlockPortModified(object sender, EventArgs e)
        {
            RefreshPropertiesAndHelp();
        }

        private void propertiesControl_SelectedPropertyChanged(object sender, EventArgs e)
        {
            macrofiltersNavigator.ClearBlockPortSelection();
        }

        /// <summary>
        /// Undo and redo go through the toolbar buttons, so the grid uses the same path as a click.
        /// </summary>
        private void RequestRedo(object sender, EventArgs e)
        {
            redoToolStripButton.PerformClick();
        }

        private void RequestUndo(object sender, EventArgs e)
        {
            undoToolStripButton.PerformClick();
        }

        /// <summary>
        /// The grid is refreshed only when the HMI panel owns it. The two toolbar buttons are
        /// always set to opposite checked states that mirror the setting.
        /// </summary>
        void GroupPropertiesInCategoriesChanged(object sender, EventArgs e)
        {
            if (hmiPanel != null && hmiPanel.IsOwningPropertyGrid)
                RefreshPropertiesControl();
            bool gpic = AVSSettings.Instance.Options.HMISettings.GroupPropertiesInCategories;
            propertiesAzToolStripButton.Checked = !gpic;
            propertiesCategorizedToolStripButton.Checked = gpic;
        }

        /// <summary>
        /// Does nothing without a panel or when the mode is unchanged. The grid is refreshed only
        /// when the HMI currently owns the properties window.
        /// </summary>
        void SetHMIEventEditMode(bool value)
        {
            if (hmiPanel == null || hmiPanel.EventsEditMode == value)
            {
                return;
            }

            hmiPanel.EventsEditMode = value;
            if (CurrentPropertiesOwner == PropertiesWindowOwner.Hmi)
            {
                RefreshPropertiesControl();
            }
        }

        private void PropertiesToolStripButton_Click(object sender, EventArgs e)
        {
            SetHMIEventEditMode(false);
        }

        private void EventsToolStripButton_Click(object sender, EventArgs e)
        {
            SetHMIEventEditMode(true);
        }

        /// <summary>
        /// Only the setting is written here. The button check states are updated in
        /// GroupPropertiesInCategoriesChanged.
        /// </summary>
        private void PropertiesAzToolStripButton_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.HMISettings.GroupPropertiesInCategories = false;
        }

        private void PropertiesCategorizedToolStripButton_Click(object sender, EventArgs e)
        {
            AVSSettings.Instance.Options.HMISettings.GroupPropertiesInCategories = true;
        }

        /// <summary>
        /// Gives NotApplicable for non-instance selections and unknown inputs. Virtual or already
        /// expanded inputs give PropertiesVisible, and inputs that StructInputAnalyzer reports as
        /// creatable give PropertiesHidden. In any other case the caller's value is left unchanged.
        /// </summary>
        private void PropertiesControl_RequestPortExpansionState(object sender, string inputName, ref ExpansionState state)
        {
            if (selectionRepresentative.Type != ProgramElementType.FilterInstance)
            {
                state = ExpansionState.NotApplicable;
                return;
            }

            FilterInstanceInput input = selectionRepresentative.FilterInstance.FindInput(inputName);
            if (input == null)
            {
                state = ExpansionState.NotApplicable;
                return;
            }

            if (input.IsVirtual || input.IsExpanded)
            {
                state = ExpansionState.PropertiesVisible;
            }
            else if (StructInputAnalyzer.IsPortCreatable(input))
            {
                state = ExpansionState.PropertiesHidden;
            }
        }

        private void PropertiesControl_RequestPortExpansionStateChange(object sender, string inputName, ExpansionState newState)
        {
            if (selectionRepresentative.Type != ProgramElementType.FilterInstance)
            {
                return;
            }

            FilterInstanceInput inputField = selectionRepresentative.FilterInstance.FindInput(inputName);

            if (inputField == null)
            {
                return;
            }

            // A name that differs from the input's PropertyBaseName refers to a field input. The
            // request is redirected to the base input, because expand and unexpand act on it.
            if (inputField.PropertyBaseName != inputName)
            {
                inputField = inputField.ParentFilter.FindInput(inputField.PropertyBaseName);
            }

            // The program must stop first. If RequestProgramStop returns false, nothing is
            // changed.
            if (!RequestProgramStop())
            {
                return;
            }

            ProgramModifier modifier = new ProgramModifier(null, null, selectionService, null);
            // Only the Hidden and Visible states change anything. NotApplicable is ignored.
            if (newState == ExpansionState.PropertiesHidden)
            {
                modifier.UnexpandFieldInput(inputField);
            }
            else if (newState == ExpansionState.PropertiesVisible)
            {
                modifier.ExpandInputFields(inputField);
            }
        }

        /// <summary>
        /// Adds items only when the filter view owns the grid and a filter instance is selected.
        /// Expression filters get "Remove Input" for properties that match one of the expression's
        /// inputs.
        /// </summary>
        private void PropertiesControl_RequestContextMenuElements(object sender, RowPresenter property, ref List<ToolStripMenuItem> items)
        {
            string propertyName = property?.Name;
            if (CurrentPropertiesOwner != PropertiesWindowOwner.Filter)
            {
                return;
            }

            if (!selectionRepresentative.IsAnyOf(ProgramElementType.FilterInstance))
            {
                return;
            }

            if (selectionRepresentative.FilterInstance.FilterType is ExpressionRepoItem expression)
            {
                var inputToRemove = expression.FindInput(propertyName);
                if (inputToRemove != null)
                {
                    items.Add(new ToolStripMenuItem(Translator.Tr("Remove Input"), Properties.Resources.delete, (o, e) => { inputToRemove.Remove(); }));
                }
            }

            if (property is RValue rval)
            {
                PinDataType propertyType = new PinDataType(rval.FullTypeRef.Name);
                string propertyBasicName = propertyType.GetBasicTypeName();
                // Nil values get no path items.
                if (rval.GetValue().IsNil || rval.IsValueNil())
                {
                    return;
                }

                // Path items apply to File and Directory types and to any basic type name ending
                // in "ModelDirectory".
                if (propertyBasicName == "File" || propertyBasicName == "Directory" || propertyBasicName.EndsWith("ModelDirectory"))
                {
                    Garmetra.Data data = rval.GetValueAsUnwrappedData();
                    string path = data.asString().Value;
                    string oldPath = path;

                    // A relative path is resolved against the program's folder. For example, a
                    // program at C:\proj\app.prog and the value data\a.png give
                    // C:\proj\data\a.png. If the program has no file name, the path stays
                    // relative.
                    if (!System.IO.Path.IsPathRooted(path) && !string.IsNullOrEmpty(currentProgramFileName))
                    {
                        string currentProgramDirectory = System.IO.Path.GetDirectoryName(currentProgramFileName);
                        path = System.IO.Path.Combine(currentProgramDirectory, path);
                    }

                    // The lambdas capture the resolved path, not the stored value.
                    var goToFileInExplorerItem = new ToolStripMenuItem(Translator.Tr("Show in explorer"), Properties.Resources.file_open_22px, (o, e) =>
                    {
                        ExplorerHelper.NavigateTo(path);
                    });

                    items.Add(goToFileInExplorerItem);

                    var goToFileInEditorItem = new ToolStripMenuItem(Translator.Tr("Open in default editor"), Properties.Resources.file_open_22px, (o, e) =>
                    {
                        Process.Start(new ProcessStartInfo(path));
                    });

                    // The editor item is added only if the file exists when the menu is built.
                    if (System.IO.File.Exists(path))
                    {
                        items.Add(goToFileInEditorItem);
                    }

                    // The stored value decides which conversion is offered. Both conversion items
                    // are disabled until the program has a file name. Each writes a new value of
                    // the same data type through the grid.
                    if (!System.IO.Path.IsPathRooted(oldPath))
                    {
                        items.Add(new ToolStripMenuItem(Translator.Tr("Convert to absolute path"), Properties.Resources.link_avdataToFile, (o, e) =>
                        {
                            // GetFullPath normalises the already combined path, for example by
                            // removing ".." segments.
                            string newPath = System.IO.Path.GetFullPath(path);

                            Garmetra.Data newData = data.Type.NewData();
                            newData.asString().Value = newPath;
                            propertiesControl.SetPropertyData(rval, newData);
                        }) { Enabled = !string.IsNullOrEmpty(currentProgramFileName) });
                    }
                    else
                    {
                        items.Add(new ToolStripMenuItem(Translator.Tr("Convert to relative path"), Properties.Resources.link_avdataToFile, (o, e) =>
                        {
                            string programDirectory = System.IO.Path.GetDirectoryName(currentProgramFileName);
                            // The relative form is computed by PathUtility against the folder of
                            // the current program file.
                            string newPath = ZENLEVIO.Common.PathUtility.ToRelative(path, programDirectory);

                            Garmetra.Data newData = data.Type.NewData();
                            newData.asString().Value = newPath;
                            propertiesControl.SetPropertyData(rval, newData);
                        }) { Enabled = !string.IsNullOrEmpty(currentProgramFileName) });
                    }
                }
            }
        }

        protected bool IsHMIOwningPropertyGrid
        {
            get { return hmiPanel != null && hmiPanel.IsOwningPropertyGrid; }
        }
        #endregion

        #region HMI
        /// <summary>
        /// Does nothing while the preview layout is locked. The undo engine is suspended across
        /// initialisation and docking and resumed in finally, even if an exception occurs. The
        /// null-conditional calls allow this before a program model exists.
        /// </summary>
        private void ShowHmiPanel()
        {
            if (dataPreviewsPanel.IsLayoutLocked)
            {
                return;
            }

            programModel?.ChangeService?.UndoEngine?.Suspend();
            try
            {
                initHmiPanel();

                // An undocked HMI window only has its form activated. A document-docked one is
                // opened in place. Otherwise Dock is reset and the document is placed as described
                // in the branches below.
                if (hmiDocument.IsUndocked)
                {
                    hmiDocument.ParentForm.Activate();
                }
                else
                {
                    if (hmiDocument.DockSituation == DockSituation.Document)
                    {
                        hmiDocument.Open(WindowOpenMethod.OnScreenActivate);
                    }
                    else
                    {
                        hmiDocument.Dock = DockStyle.None;
                        if (hmiDocument.HWUndocked)
                        {
                            // A document flagged HWUndocked is undocked by the previews panel.
                            dataPreviewsPanel.UndockDocument(hmiDocument);
                        }
                        else if (dataPreviewsPanel.IsLayoutEmpty)
                        {
                            // In an empty layout the document opens on its own and is moved to
                            // child index 0 of its layout system.
                            hmiDocument.OpenDocument(WindowOpenMethod.OnScreenActivate);
                            hmiDocument.LayoutSystem.Controls.SetChildIndex(hmiDocument, 0);
                        }
                        else
                        {
                            // In a non-empty layout the document is added in a horizontal split
                            // and then activated.
                            dataPreviewsPanel.OpenDocumentInGlobalSplit(hmiDocument, Orientation.Horizontal);
                            hmiDocument.Activate();
                        }
                    }
                }

                hmiDocument.IsActive = true;
            }
            finally
            {
                programModel?.ChangeService?.UndoEngine?.Resume();
            }
        }

        /// <summary>
        /// Shows help only if the event was not already handled. A selected catalog item overrides
        /// the default URL after its spaces are replaced: "Push Button" gives
        /// "hmi/HmiControlsList.html#Push_Button". The event is always marked handled before the
        /// base handler runs.
        /// </summary>
        private void hmiControl_HelpRequested(object sender, HelpEventArgs e)
        {
            if (!e.Handled)
            {
                string url = hmiControlUrl;
                if (sender is ControlsCatalog cat)
                {
                    string selectedControlName = cat.SelectedItem?.Text.Replace(' ', '_');
                    if (!string.IsNullOrEmpty(selectedControlName))
                    {
                        url = "hmi/HmiControlsList.html#" + selectedControlName;
                    }
                }

                TallaRoHelp.Show(url);
            }
            e.Handled = true;
            base.OnHelpRequested(e);
        }

        /// <summary>
        /// The HMI panel is not created while the program is running. When the panel already
        /// exists, the button toggles the HMI document: it closes the document if active, and
        /// otherwise shows it and opens the controls window.
        /// </summary>
        private void buttonHMI_Click(object sender, EventArgs e)
        {
            if (hmiPanel == null)
            {
                if (programExecutor.Active)
                {
                    return;
                }
            }

            if (hmiDocument != null && hmiDocument.IsActive)
            {
                hmiDocument.CloseDocument();
            }
            else
            {
                ShowHmiPanel();
                hmiControlsWindow.Open(WindowOpenMethod.OnScreenSelect);
            }
        }

        private void menuItemDeleteHMI_Activate(object sender, EventArgs e)
        {
            if (hmiPanel == null)
            {
                return;
            }

            // Removal happens only if the user confirms with the OK button, which is labelled
            // "Remove".
            if (ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters
            {
                Owner = this,
                Header = Translator.Tr("Do you want to remove HMI?"),
                Message = Translator.Tr("This will remove all HMI controls and settings."),
                Buttons = MessageBoxButtons.OKCancel,
                Icon = MessageBoxIcon.Exclamation,
                CustomOKText = Translator.Tr("&Remove")
            }) != DialogResult.OK)
            {
                return;
            }

            hmiPanel?.Designer.RemoveAll();
        }

        /// <summary>
        /// Creates each of three parts once and independently: the panel with its event
        /// subscriptions, the preview document, and the catalog control (when the controls window
        /// is empty). The panel is created first because the document and the catalog are both
        /// built from it. The logger is set before the panel is constructed.
        /// </summary>
        private void initHmiPanel()
        {
            if (hmiPanel == null)
            {
                HMILogger.SetLogProvider(new AVSHMILogProvider());
                hmiPanel = new HMIPanel(propertiesControl, programModel, selectionService, programExecutor);
                UserControlsLoader.Load();
                hmiPanel.TestModeChanged += HmiPanel_TestModeChanged;
                hmiPanel.EventHandlerAdded += HmiPanel_EventHandlerAdded;
                hmiPanel.MacrofilterNavigationRequested += HmiPanel_MacrofilterNavigationRequested;
                hmiPanel.NavigateToConnectionRequested += HmiPanel_NavigateToConnectionRequested;
                hmiPanel.Designer.DesignModifiedChanged += HMIDesigner_DesignModifiedChanged;
                // The panel's start, iterate and stop requests are routed to the window's own run
                // methods, and the executor's HMI synchronisation points are handled by this
                // window.
                hmiPanel.StartProgram += Run;
                hmiPanel.IterateProgram += IterateProgramForward;
                hmiPanel.StopProgram += Stop;
                programExecutor.HMIOutputsSynchronizationPointReached += programExecutor_HMIOutputsSynchronization;
                programExecutor.HMIInputsSynchronizationPointReached += programExecutor_HMIInputsSynchronization;

                projectExplorer.projectExplorerTree.HMIControlsService = hmiPanel.Designer.ControlsService;
            }

            if (hmiDocument == null)
            {
                hmiDocument = new HMIPreviewDocument(hmiPanel);
                dataPreviewsPanel.AddDocument(hmiDocument);
                hmiDocument.IsActiveChanged += hmiDocument_IsActiveChanged;
            }

            if (hmiControlsWindow.Controls.Count == 0)
            {
                Control hmiControl = hmiPanel.Designer.CreateControlsCatalog();
                hmiControl.Dock = DockStyle.Fill;
                hmiControl.HelpRequested += hmiControl_HelpRequested;
                hmiControlsWindow.Controls.Add(hmiControl);
            }
        }

        private void HmiPanel_TestModeChanged(object sender, EventArgs e)
        {
            if (hmiDocument == null)
            {
                return;
            }

            // The document toolstrip is refreshed only while the HMI document is visible, meaning
            // it is undocked or it is the current preview document.
            if (hmiDocument.IsUndocked || dataPreviewsPanel.CurrentDocument == hmiDocument)
            {
                ToolStrip stripForPage = PreviewToolStripManager.FindStrip(hmiDocument.FindForm());
                if (stripForPage != null)
                {
                    hmiDocument.UpdateDocumentToolStrip(stripForPage);
                }
            }
        }

        /// <summary>
        /// After an event handler is added, the navigator selects the macrofilter's starting
        /// instance. Navigation requests do the same.
        /// </summary>
        private void HmiPanel_EventHandlerAdded(object sender, MacrofilterEventArgs e)
        {
            macrofiltersNavigator.Select(e.Macrofilter.StartingInstance);
        }

        private void HmiPanel_MacrofilterNavigationRequested(object sender, MacrofilterEventArgs e)
        {
            macrofiltersNavigator.Select(e.Macrofilter.StartingInstance);
        }
        #endregion
    }

}

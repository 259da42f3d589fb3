/*
 * Editor actions for a program model: adding and removing filter instances, creating and editing
 * queues, managing module user types, and hiding or exposing connections through data-source
 * labels. Most public entry points first check that the target module is editable, then wrap their
 * changes in a change-service or undo-engine transaction that a finally block always closes.
 * Adding a filter runs from the public overloads through AddFilterAtIndex, which filters out
 * disallowed macrofilters and may ask for a type, and then through TryAddFilterInstance to
 * section.AddInstanceAt. Queue and user-type actions loop or gate on modal dialogs and report
 * failures in message boxes instead of throwing. Hiding a connection gives its source a label and
 * switches it to label mode, and unhiding removes the label and highlights the connection.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
namespace WelreVio.Controls.ProgramEditor
{
    using WelreVio.Controls.ProgramEditor.Dialogs;
    using WelreVio.Dialogs;
    using WelreVio.Program;
    using WelreVio.Repository;
    using WelreVio.UndoEngine;
    using ZENLEVIO.Common;
    using ZENLEVIO.Forms;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    public partial class ProgramModifier
    {
        /// <summary>
        /// Removes a batch inside one change-service transaction, so the batch is a single change.
        /// Instances are ordered by descending FindInstanceIndex, so with instances at 1 and 3 the
        /// one at 3 is removed first, and ToList fixes that order before any Remove call runs.
        /// </summary>
        public void RemoveFilterInstances(IEnumerable<WelreVio.Program.FilterInstance> instances)
        {
            if (instances == null || instances.Any(fi => fi == null))
            {
                throw new ArgumentNullException("instances");
            }

            // Only the first instance's module is checked, and if it is not editable nothing in
            // the batch is removed.
            if (!IsEditable(instances.First().ParentModule))
            {
                return;
            }

            // The change service comes from the first instance's parent program, and if it is null
            // the method returns without removing anything.
            var changeService = instances.Any(fi => fi != null) ? instances.FirstOrDefault(fi => fi != null).ParentProgram.ChangeService : null;

            if (changeService == null)
            {
                return;
            }
            
            changeService.BeginTransaction();
            try
            {
                foreach (var instance in instances.Where(_instance => _instance != null).OrderByDescending(i => i.FindInstanceIndex()).ToList())
                {
                    this.RemoveFilterInstance(instance);
                }
            }
            finally
            { 
                // Runs even when a removal throws, so the transaction opened above is always
                // closed.
                changeService.EndTransaction();
            }
        }

        /// <summary>
        /// Each call clears the highlight and selection services after removing, so a batch removal
        /// clears them once per instance.
        /// </summary>
        public void RemoveFilterInstance(WelreVio.Program.FilterInstance filterInstance)
        {
            if (!IsEditable(filterInstance.ParentModule))
            {
                return;
            }

            filterInstance.Remove();
            highlightService.Clear();
            selectionService.Clear();
        }

        public WelreVio.Program.FilterInstance AddFilterInstance(IRepoItem repoItem, MacrofilterVariantSection section)
        {
            // Appends at the end of the section: with 4 instances the index is 4. No type is
            // passed, so a template may open the type-selection dialog.
            return this.AddFilterAtIndex(repoItem, section.Instances.Count(), section, null);
        }

        /// <summary>
        /// Inserts at a caller-given index with a given generic type, without the CanAddInstance
        /// and macro-loop checks that the overload below runs.
        /// </summary>
        public WelreVio.Program.FilterInstance AddFilterInstance(IRepoItem repoItem, PinDataType genericType, MacrofilterVariantSection section, int index)
        {
            return this.AddFilterAtIndex(repoItem, index, section, genericType);
        }

        /// <summary>
        /// Runs two checks before adding: CanAddInstance, which supplies the reason text shown in
        /// an error box, and CheckInstanceMacroLoop, which shows a warning. If either fails the
        /// method returns null. Otherwise it adds with no type.
        /// </summary>
        public FilterInstance AddFilterInstance(IRepoItem repoItem, MacrofilterVariantSection section, int index)
        {
            string unableToUseAsInstanceReason;
            if (!section.CanAddInstance(repoItem, out unableToUseAsInstanceReason))
            {
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Cannot add instance"),
                    Translator.Tr("Unable to add new instance of filter \"{0}\" to macro \"{1}\". {2}.", repoItem.Name,
                        section.ParentMacro.Name, unableToUseAsInstanceReason), MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else if (section.ParentMacro.CheckInstanceMacroLoop(repoItem))
            {
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Cannot add macrofilter to itself"),
                    Translator.Tr("Unable to add new instance of filter \"{0}\" to macro \"{1}\". Recursive macro loop detected.",
                        repoItem.Name, section.ParentMacro.Name), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                return AddFilterAtIndex(repoItem, index, section);
            }

            return null;
        }

        /// <summary>
        /// Returns true only when AddInstanceAt succeeds, and instance stays null on every failure
        /// path. Type validation is skipped only when all three hold: the item is a template,
        /// paramType is generic, and allowUninstantiated is set. A template with a generic type and
        /// allowUninstantiated false is still checked by IsValidTypeParam.
        /// </summary>
        private bool TryAddFilterInstance(IRepoItem repoItem, PinDataType paramType, int index,
            MacrofilterVariantSection section, out FilterInstance instance, bool allowUninstantiated = false)
        {
            string invalidTypeMessage;
            instance = null;
            if (!(repoItem.IsTemplate && paramType.IsGeneric && allowUninstantiated) &&
                !repoItem.IsValidTypeParam(paramType, out invalidTypeMessage))
            {
                ZENLEVIO.Forms.MessageBox.Show(
                    Translator.Tr("Cannot instantiate filter {0} with data type {1}", repoItem.Name, paramType.GetTypeName()),
                    invalidTypeMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            ProgramModel program = section.ParentMacro.ParentProgram;
            try
            {
                // The undo transaction wraps the insertion and is ended in finally. An
                // ApplicationException is shown to the user and turned into false, and any other
                // exception propagates after the transaction ends.
                program.ChangeService.UndoEngine.BeginTransaction();

                // New instances use Compact ports in the PreviewedCompact editor view and Minimal
                // ports otherwise. The same rule is repeated for the uninstantiated path below.
                var visibilityLevel = ProgramView.Canvas.Settings.EditorViewType == EditorViewType.PreviewedCompact
                        ? PortVisibilityLevel.Compact
                        : PortVisibilityLevel.Minimal;
                // Default-expanded ports are expanded on the new instance, as when a filter is
                // dropped on the program.
                instance = section.AddInstanceAt(repoItem, paramType, index, true,
                        visibilityLevel);
                return true;
            }
            catch (System.ApplicationException e)
            {
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not add filter instance"), e.Message, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                program.ChangeService.UndoEngine.EndTransaction();
            }

            return false;
        }

        /// <summary>
        /// Central add path behind the public overloads. It returns null when the module is not
        /// editable, when a macrofilter may not be placed here, when the type dialog is cancelled,
        /// or when insertion fails. After the macrofilter checks, every path returns focus to
        /// parentControl.
        /// </summary>
        private WelreVio.Program.FilterInstance AddFilterAtIndex(WelreVio.Repository.IRepoItem repoItem, int index, MacrofilterVariantSection section, PinDataType paramType = null)
        {
            if (!IsEditable(section.ParentModule))
            {
                return null;
            }

            // Among macrofilters, a Main Normal macrofilter and all EventHandler and WorkerTask
            // macrofilters are rejected with a warning. Other Normal macrofilters, other use types
            // and items that are not macrofilters go on to be added.
            var macrofilter = repoItem as Macrofilter;
            if (macrofilter != null)
            {
                switch (macrofilter.UseType)
                {
                    case MacroUseType.Normal:
                        if (macrofilter.IsMain)
                        {
                            ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Cannot add another Main macrofilter"),
                                Translator.Tr("The project must contain only a single instance of macrofilter Main."), MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                            return null;
                        }
                        break;
                    case MacroUseType.EventHandler:
                        ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Cannot add an Event handling macrofilter"),
                            Translator.Tr(
                                "Event handling macrofilters can exist only at the top level of the macrofilter call hierarchy."),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return null;
                    case MacroUseType.WorkerTask:
                        ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Cannot add a Worker Task macrofilter"),
                            Translator.Tr(
                                "Worker Task macrofilters can exist only at the top level of the macrofilter call hierarchy."),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return null;
                }
            }

            FilterInstance newFilterInstance = null;

            // This branch runs only when the setting is off, so the allowUninstantiated value
            // passed below is false here and the chosen type is always validated. A missing or
            // generic type makes the user pick one in a dialog. A concrete type is used directly.
            if (repoItem.IsTemplate && !ProgramView.Canvas.Settings.AddGenericsAsUninstantiated)
            {
                if(paramType == null || paramType.IsGeneric)
                {
                    using (TypeSelectionDialog dlg = new TypeSelectionDialog(repoItem, section.ParentProgram, true))
                    {
                        // Keeps reopening the dialog until an instance is added or the user
                        // leaves. If OK is pressed with a type that fails validation, the error
                        // box is shown and the dialog appears again.
                        while (true)
                        {
                            var res = dlg.ShowDialog();

                            if (res == DialogResult.OK)
                            {
                                if (TryAddFilterInstance(repoItem, dlg.DataType, index, section, out newFilterInstance, ProgramView.Canvas.Settings.AddGenericsAsUninstantiated))
                                {
                                    break;
                                }
                            }
                            else if (res == DialogResult.Ignore)
                            {
                                // Ignore adds the instance as PinDataType.Uninstantiated without
                                // type validation. On an ApplicationException the error is shown
                                // and the dialog reopens.
                                try
                                {
                                    var visibilityLevel = ProgramView.Canvas.Settings.EditorViewType == EditorViewType.PreviewedCompact
                                            ? PortVisibilityLevel.Compact
                                            : PortVisibilityLevel.Minimal;
                                    newFilterInstance = section.AddInstanceAt(repoItem,
                                        PinDataType.Uninstantiated, index,
                                        true, visibilityLevel);
                                    break;
                                }
                                catch (System.ApplicationException e)
                                {
                                    ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not add filter instance"), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                            else
                            {
                                // Any other result, such as Cancel, ends the loop with
                                // newFilterInstance still null.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A concrete, non-generic type was supplied, so no dialog is shown, and a
                    // failed validation leaves the result null.
                    TryAddFilterInstance(repoItem, paramType, index, section, out newFilterInstance, ProgramView.Canvas.Settings.AddGenericsAsUninstantiated);
                }

            }
            else
            {
                try
                {
                    // Reached for non-template items or when uninstantiated generics are allowed.
                    // A template given no type is added as Uninstantiated.
                    if (repoItem.IsTemplate && paramType == null)
                    {
                        paramType = PinDataType.Uninstantiated;
                    }

                    TryAddFilterInstance(repoItem, paramType, index, section, out newFilterInstance, ProgramView.Canvas.Settings.AddGenericsAsUninstantiated);
                }
                catch (Exception ex)
                {
                    // ApplicationException is already handled inside TryAddFilterInstance, so this
                    // catch gets other exceptions: it logs them as warnings and shows them.
                    Log.Instance.WriteMessage(TallaRo.LogLevel.Warning, Translator.Tr("Error during creating filter instance.") + ex.Message);
                    ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not add filter instance"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Returns keyboard focus to the editor after any dialogs, whatever the outcome.
            this.parentControl.Focus();
            return newFilterInstance;
        }

        /// <summary>
        /// Shows the queue dialog until a valid edit is applied or the user stops pressing OK. The
        /// identifier is validated only when the name changed, so keeping the current name does not
        /// clash with the queue itself. Validation failures are thrown, shown by the catch below,
        /// and the dialog reopens.
        /// </summary>
        public void EditQueue(WelreVio.Program.QueuePort queue)
        {
            string invalidIdentifierMessage;

            using (var dlg = new GlobalParameterDefinitionDlg(queue.ParentProgram, queue.ParentModule, queue, queue,
                this.ImageProvider, queue.MaxQueueSize, EditMode.Queue))
            {
                while (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        if (dlg.GlobalParameterName != queue.Name &&
                            !queue.ParentProgram.IsValidGlobalIdentifier(dlg.GlobalParameterName,
                                out invalidIdentifierMessage))
                        {
                            throw new Exception(invalidIdentifierMessage);
                        }

                        // A change of data type first goes through UserActionValidator. It
                        // receives a callback that applies the new type, default data and size to
                        // each affected queue, and warnings about invalidated connections and,
                        // when that setting is on, array synchronisation. If it returns false,
                        // continue reopens the dialog and nothing is applied.
                        if (queue.DataType != dlg.CurrentDataType)
                        {
                            if (!UserActionValidator.ValidateAction<OutputPort>(ProblemVisualiser, parentControl, queue,
                                sibling =>
                                {
                                    var q = (QueuePort) sibling;
                                    q.SetProperties(q.Name, q.ParentModule,
                                        q.Access, dlg.CurrentDataType, dlg.DefaultData, dlg.MaxQueueSize);
                                },
                                Translator.Tr("Changing type of the queue will cause the invalidation of the connections listed below."),
                                AVSSettings.Instance.Options.ProgramEditorSettings
                                    .CheckArraySyncProblemsDuringEdition,
                                Translator.Tr(
                                    "After changing type of the queue, array elements on the inputs listed below may not correspond to each other, while corresponding elements are required."),
                                false))
                            {
                                continue;
                            }
                        }
                        // The name, module, access, type, default data and size are set first,
                        // then the dialog's attributes are applied, and break ends the loop.
                        queue.SetProperties(dlg.GlobalParameterName, dlg.Module,
                            dlg.Access, dlg.CurrentDataType, dlg.DefaultData, dlg.MaxQueueSize);
                        dlg.ApplyAttributes(queue);
                        break;
                    }
                    catch (System.Exception exception)
                    {
                        ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Invalid queue definition"), exception.Message,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
    
        /// <summary>
        /// The dialog starts with a maximum queue size of 10 and an optional preset type. Cancel
        /// returns null. An invalid name or an invalid type shows a warning, and a failed
        /// construction or AddQueue shows an error; in all three cases the dialog reopens. Unlike
        /// EditQueue, the name is always validated here.
        /// </summary>
        public WelreVio.Program.QueuePort CreateQueue(ProgramModule programModule, PinDataType type = null)
        {
            string invalidIdentifierMessage;
            using (var dlg = new GlobalParameterDefinitionDlg(programModule.ParentProgram, programModule, null, null, this.ImageProvider, maxQueueSize: 10, mode: EditMode.Queue, type: type))
            {
                while (true)
                {
                    GC.Collect();
                    if (dlg.ShowDialog() != DialogResult.OK)
                    {
                        break;
                    }

                    if (!programModule.ParentProgram.IsValidGlobalIdentifier(dlg.GlobalParameterName,
                        out invalidIdentifierMessage))
                    {
                        ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Invalid queue name"), invalidIdentifierMessage,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else if (!dlg.CurrentDataType.IsValid)
                    {
                        ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Invalid parameter type"),
                            Translator.Tr("Please select valid type."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        try
                        {
                            var queue = new WelreVio.Program.QueuePort(dlg.Module, dlg.GlobalParameterName,
                                dlg.MaxQueueSize,
                                dlg.CurrentDataType, dlg.DefaultData, dlg.Access);
                            // The queue is added to the program before the dialog's attributes are
                            // applied to it, and only then is it returned.
                            programModule.ParentProgram.AddQueue(queue);
                            dlg.ApplyAttributes(queue);
                            return queue;
                        }
                        catch (System.Exception exception)
                        {
                            ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Invalid queue definition"), exception.Message,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// If the undo engine holds any undo or redo actions, the user must confirm the loss
        /// warning first, and Cancel aborts before the dialog opens. The model is changed only when
        /// the dialog ends with OK and reports that the type changed.
        /// </summary>
        internal void EditModuleUserType(ModuleUserType moduleUserType)
        {
            var programModel = moduleUserType.ParentModel;
            var undoEngine = programModel.ChangeService.UndoEngine;

            if (undoEngine != null && (undoEngine.HasUndoActions || undoEngine.HasRedoActions))
            {
                if (UserTypeForm.ShowUndoLossMessageBox() == DialogResult.Cancel)
                {
                    return;
                }
            }

            using (var dialog = new UserTypeForm(programModel, moduleUserType))
            {
                if (dialog.ShowDialog() == DialogResult.OK && dialog.IsTypeChanged)
                {
                    programModel.ChangeModuleUserType(moduleUserType, dialog.GetUserType());
                }
            }
        }

        /// <summary>
        /// Removal passes three gates in order: no user type in the repository may contain this
        /// type, no multi-variant macrofilter may fork on it, and the user must accept the
        /// undo-loss warning. The first two show the blocking names and return, so the confirmation
        /// appears only when removal can proceed.
        /// </summary>
        public void RemoveModuleUserType(ModuleUserType moduleUserType)
        {
            var programModel = moduleUserType.ParentModel;
            var undoEngine = programModel.ChangeService.UndoEngine;

            var usingUserTypes = UserTypeRepository
                .GetUserTypes()
                .Where(type => type.Contains(moduleUserType, false))
                .ToList();

            if (usingUserTypes.Any())
            {
                var builder = new StringBuilder();
                // The message is the translated header, a blank line, one "- Name" line per
                // containing type, a blank line and the instruction.
                builder.AppendFormat(
                    Translator.Tr("Unable to remove user type '{0}' as it is contained within the following types."),
                    moduleUserType.Name);
                builder.AppendLine();
                builder.AppendLine();
                
                foreach (var usingUserType in usingUserTypes)
                {
                    builder.AppendFormat("- {0}", usingUserType.Name);
                    builder.AppendLine();
                }

                builder.AppendLine();
                builder.Append(Translator.Tr("Please remove the listed types or their fields using the type first."));
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not remove user type"), builder.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var basicType = moduleUserType.Name;
            // The fork check compares names: a multi-variant macrofilter matches when the basic
            // type name of its fork's data type equals this user type's name.
            var macrosUsingAsFork = programModel.Macrofilters
                .Where(m => m.IsMultiVariant && m.Fork != null)
                .Where(m => m.Fork.DataType.GetBasicTypeName() == basicType)
                .ToArray();

            if (macrosUsingAsFork.Any())
            {
                var builder = new StringBuilder();
                builder.AppendFormat(
                    Translator.Tr(
                        "Unable to remove user type '{0}' because it is used as a fork in the following macrofilters."),
                    moduleUserType.Name);
                builder.AppendLine();
                builder.AppendLine();

                foreach (var macro in macrosUsingAsFork)
                {
                    builder.AppendFormat("- {0}", macro.Name);
                    builder.AppendLine();
                }

                builder.AppendLine();
                builder.Append(Translator.Tr("Please remove the listed macrofilters first."));
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not remove user type"), builder.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (undoEngine != null && (undoEngine.HasUndoActions || undoEngine.HasRedoActions))
            {
                if (UserTypeForm.ShowUndoLossMessageBox() == DialogResult.Cancel)
                {
                    return;
                }
            }

            programModel.RemoveModuleUserType(moduleUserType);
        }

        public void CreateModuleUserType(ProgramModel programModel, ProgramModule programModule)
        {
            // Uses the same undo-loss confirmation as editing and removing. Cancelling the dialog
            // does nothing, and a failure in AddModuleUserType is shown as an error rather than
            // thrown.
            if (programModel.ChangeService.UndoEngine != null && (programModel.ChangeService.UndoEngine.HasUndoActions || programModel.ChangeService.UndoEngine.HasRedoActions))
            {
                if (UserTypeForm.ShowUndoLossMessageBox() == DialogResult.Cancel)
                {
                    return;
                }
            }

            using (var dialog = new UserTypeForm(programModel, programModule))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        programModel.AddModuleUserType(dialog.GetUserType());
                    }
                    catch (Exception e)
                    {
                        ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Could not create user type"), e.Message,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// One label name, computed from the first connection, is used for every connection in the
        /// set, and connections already using a label are skipped. All changes fall in one
        /// change-service transaction.
        /// </summary>
        public void HideConnections(IEnumerable<Connection> connections, Macrofilter macrofilter)
        {
            if (!IsEditable(macrofilter.ParentModule))
            {
                return;
            }

            macrofilter.ParentProgram.ChangeService.BeginTransaction();
            try
            {
                var label = this.GetConnectionLabelName(connections.First(), true);

                foreach (var connection in connections.Where(c => !c.IsUsingLabel))
                {
                    this.HideConnection(connection, label);
                }
            }
            finally
            {
                macrofilter.ParentProgram.ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// A connection that already uses a label is left unchanged. Otherwise it gets a fresh
        /// label name from GetConnectionLabelName.
        /// </summary>
        public void HideConnection(Connection connection, Macrofilter macrofilter)
        {
            if (!IsEditable(macrofilter.ParentModule))
            {
                return;
            }

            if (connection.IsUsingLabel)
            {
                return;
            }

            this.HideConnection(connection, this.GetConnectionLabelName(connection, true));
        }

        /// <summary>
        /// A null or empty label leaves the connection untouched. Inside the transaction, the label
        /// is first written to the source port's label source, when there is one, and then the
        /// connection switches to label mode.
        /// </summary>
        private void HideConnection(Connection connection, string label)
        {
            if (string.IsNullOrEmpty(label))
            {
                return;
            }

            try
            {
                connection.ParentProgram.ChangeService.BeginTransaction();
                var labelSource = connection.SourcePort.GetLabelSource();
                if (labelSource != null)
                {
                    labelSource.DataSourceLabel = label;
                }
                connection.UseLabel();
            }
            finally
            {
                connection.ParentProgram.ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// For a labelled port, returns every connection on its connected outputs, whether or not
        /// each one uses the label. An unlabelled port gives an empty array and a null port throws.
        /// </summary>
        private Connection[] GetHiddenConnections(ILabelablePort port)
        {
            if (port == null)
            {
                throw new System.ArgumentNullException("port");
            }

            if (!port.HasLabel)
            {
                return new Connection[0];
            }

            return
                port.GetOutputs().Where(output => output.IsConnected)
                    .SelectMany(output => output.Connections).ToArray();
        }

        /// <summary>
        /// The input may be the lazy query from the overload below, which filters on IsUsingLabel.
        /// ToList fixes the set before RemoveLabel changes that flag, and an empty set opens no
        /// transaction. The change service is taken from the first connection.
        /// </summary>
        internal void UnhideConnections(IEnumerable<Connection> connections)
        {
            if (connections.Any())
            {
                var changeService = connections.First().ParentProgram.ChangeService;
                try
                {
                    changeService.BeginTransaction();
                    foreach (var connection in connections.ToList())
                    {
                        this.UnhideConnection(connection);
                    }
                }
                finally
                {
                    changeService.EndTransaction();
                }
            }
        }

        internal void UnhideConnections(ILabelablePort port, MacrofilterVariant macrofilterVariant)
        {
            if (port == null)
            {
                throw new System.ArgumentNullException("port");
            }

            // A null variant keeps the labelled connections into every variant. Otherwise only
            // those whose destination lies in the given variant are kept.
            var hiddenConnections = port.GetOutputs()
                .Where(output => output.IsConnected)
                .SelectMany(output => output.Connections)
                .Where(c => macrofilterVariant == null || c.DestinationPort.ParentMacroVariant == macrofilterVariant)
                .Where(c => c.IsUsingLabel);

            this.UnhideConnections(hiddenConnections);
        }

        internal void UnhideConnection(Connection connection)
        {
            // After the label is removed, the connection is highlighted with the Expose type in
            // the current macrofilter instance view.
            connection.RemoveLabel();
            this.highlightService.Highlight(connection, ProgramView.MacrofilterInstance, HighlightType.Expose);
        }

        public void SetDataSourceLabel(WelreVio.Program.ILabelablePort port)
        {
            // Passes on the port's first output, so the port needs at least one output.
            this.SetDataSourceLabel(port.GetOutputs().First());
        }

        public void SetDataSourceLabel(ILabelablePort port, string label)
        {
            // A null or empty label throws, so this method cannot clear a label. Assigning a label
            // equal to the current one is skipped.
            if (string.IsNullOrEmpty(label))
            {
                throw new ArgumentNullException("label");
            }

            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            if (port.HasLabel && string.Equals(port.DataSourceLabel, label))
            {
                return;
            }

            port.DataSourceLabel = label;
        }

        public void RemoveDataSource(ILabelablePort port)
        {
            if (port == null)
            {
                throw new System.ArgumentNullException("port");
            }

            // The change service comes from the port's first output. Both a change-service and an
            // undo-engine transaction are opened and then closed in reverse order.
            var changeService = port.GetOutputs().First().ParentProgram.ChangeService;
            try
            {
                changeService.BeginTransaction();
                changeService.UndoEngine?.BeginTransaction();
                // Every labelled connection, across all variants, is exposed in its own nested
                // transaction before the label is cleared to an empty string.
                this.UnhideConnections(port, null);
                port.DataSourceLabel = string.Empty;
            }
            finally
            {
                changeService.UndoEngine?.EndTransaction();
                changeService.EndTransaction();
            }
        }
    }
}

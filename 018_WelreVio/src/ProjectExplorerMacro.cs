/*
 * Represents one macrofilter as a node in the project explorer tree. It builds the node's tooltip
 * from the macrofilter's usage counts or worker state, and builds a context menu whose entries are
 * enabled from read-only mode, module locking, structure and use type. Menu clicks and editing
 * calls are forwarded to the macrofilter model, to InfoProvider callbacks or to dialogs. Model
 * changes made directly here go through the change service: BeginTransaction before the change and
 * EndTransaction in a finally block. The worker-state, tracking, usage and license properties
 * redraw the node only when their value actually changes.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using WelreVio.Controls.ProgramEditor;
using System.Diagnostics;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio {
    [DebuggerDisplay("ProjectExplorerMacro {item.Name}")]
    class ProjectExplorerMacro : ProjectExplorerItem, IMenuItems, IEditable, ISorter {
        /// <summary>
        /// The wrapped macrofilter; readonly, so a node never switches to another macrofilter, and
        /// the copy constructor shares the same instance.
        /// </summary>
        private readonly Macrofilter item;
        /// <summary>
        /// Supplies the module list for "Move to...", the main-module check for Remove and
        /// EditProperties, start-macrofilter selection and the change service used by
        /// EditProperties.
        /// </summary>
        private readonly ProgramModel programModel;
        /// <summary>
        /// Externally supplied display strings; setting them redraws the node and the copy
        /// constructor carries them over.
        /// </summary>
        private string usageCounter;
        private string licenseUsage;

        /// <summary>
        /// Runtime state of a worker task; feeds the worker tooltip addon and the enabling of
        /// "Track This Worker".
        /// </summary>
        private Execution.WorkerExecutionState workerState;
        private bool isWorkerTracked;

        /// <summary>
        /// The second base argument is true when the macrofilter is a variant step or has at least
        /// one register.
        /// </summary>
        public ProjectExplorerMacro(Macrofilter macro, ProgramModel programModel, ProjectExplorerTree parent)
            : base(macro.Name, macro.Structure == MacroStructure.VariantStep || macro.Registers.Any(), parent) {
            this.item = macro;
            this.programModel = programModel;
            // Icon16 is reached through the IRepoItem interface, hence the explicit cast.
            Image = ((IRepoItem)macro).Icon16;
        }

        /// <summary>
        /// Copy constructor: passes false as the second base argument and reuses the source node's
        /// InfoProvider; WorkerState and IsWorkerTracked are not copied and start at their
        /// defaults.
        /// </summary>
        public ProjectExplorerMacro(ProjectExplorerMacro pemacro)
            : base(pemacro.Item.Name, false, pemacro.InfoProvider) {
            item = pemacro.Item;
            programModel = pemacro.programModel;
            Image = ((IRepoItem)pemacro.Item).Icon16;
            // Goes through the setters, so each copied value that differs from the initial null
            // triggers InvalidateGraphics.
            UsageCounter = pemacro.UsageCounter;
            LicenseUsage = pemacro.LicenseUsage;
        }

        public Macrofilter Item {
            get { return item; }
        }

        /// <summary>
        /// Description tip followed by the addon, which is empty for start or root macrofilters and
        /// for worker tasks outside read-only mode.
        /// </summary>
        public override string Tip {
            get {
                return item.GenerateDescriptionTip() + GenerateUsageTipAddon();
            }
        }

        public override bool ExpandOnMouseDown {
            get {
                return false;
            }
        }

        /// <summary>
        /// Compares before assigning so repeated updates with the same state cause no redraw.
        /// </summary>
        public Execution.WorkerExecutionState WorkerState {
            get { return workerState; }
            set {
                if (workerState != value) {
                    workerState = value;
                    InvalidateGraphics();
                }
            }
        }

        public bool IsWorkerTracked {
            get { return isWorkerTracked; }
            set {
                if (isWorkerTracked != value) {
                    isWorkerTracked = value;
                    InvalidateGraphics();
                }
            }
        }

        public string UsageCounter {
            get { return usageCounter; }
            set {
                // String equality is by value, so assigning equal text, or null over null, returns
                // without a redraw.
                if (usageCounter == value)
                    return;
                usageCounter = value;
                InvalidateGraphics();
            }
        }

        public string LicenseUsage {
            get { return licenseUsage; }
            set {
                if (licenseUsage == value)
                    return;
                licenseUsage = value;
                InvalidateGraphics();
            }
        }

        /// <summary>
        /// Any state other than Running, Paused or Stopped, including the default value, is shown
        /// as "Not Running".
        /// </summary>
        private string GetWorkerStateString() {
            switch(WorkerState) {
                case Execution.WorkerExecutionState.Running:
                    return Translator.Tr("Running");
                case Execution.WorkerExecutionState.Paused:
                    return Translator.Tr("Paused");
                case Execution.WorkerExecutionState.Stopped:
                    return Translator.Tr("Stopped");
                default:
                    return Translator.Tr("Not Running");
            }
        }

        /// <summary>
        /// Chooses one of three cases. Worker tasks get a state tag only when InfoProvider is
        /// read-only, e.g. a paused, tracked worker yields two line breaks then "[Paused]
        /// [Tracked]" with translated words. Other macrofilters that are neither start nor root get
        /// current-program and whole-project usage counts. Anything else gets an empty string.
        /// </summary>
        private string GenerateUsageTipAddon() {
            if (item.UseType == MacroUseType.WorkerTask) {
                if (!InfoProvider.Readonly)
                    return string.Empty;

                string s = string.Format("\r\n\r\n[{0}]", GetWorkerStateString());
                if (isWorkerTracked) {
                    s += string.Format(" [{0}]", Translator.Tr("Tracked"));
                }
                return s;
            } else if (!item.IsStart && !item.IsRoot) {
                StringBuilder tip = new StringBuilder();

                // Two blank lines separate the addon from the description text.
                tip.AppendLine().AppendLine();
                tip.Append(Translator.Tr("Used that many times")).AppendLine(": ");

                tip.Append("- ").Append(Translator.Tr("current program"));
                tip.AppendFormat(": {0}", MacrofilterHelper.GetMacrofilterActiveUsageCount(item)).AppendLine();

                // Kept in a local because it is both displayed and used to decide whether the
                // "Used in" list is appended.
                int allProgramsUsageCount = MacrofilterHelper.GetMacrofilterAllUsageCount(item);
                tip.Append("- ").Append(Translator.Tr("entire project"));
                tip.AppendFormat(": {0}", allProgramsUsageCount).AppendLine();

                // With zero usages in the whole project the "Used in" section is left out
                // entirely.
                if (allProgramsUsageCount != 0) {
                    tip.AppendLine();
                    tip.AppendLine(Translator.Tr("Used in: "));
                    tip.Append(MacrofilterHelper.GetMacrofilterUsageText(item)).Append('.');
                }
                return tip.ToString();
            }
            return string.Empty;
        }

        #region IMenuItems Members

        /// <summary>
        /// Builds a new list on every call; all Enabled and Checked values are evaluated at build
        /// time from the current read-only, lock and structure state.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ToolStripItem> GetMenuItems() {
            bool isLocked = item.ParentModule.IsLocked;
            bool canEdit = CanEdit();
            // Paste is possible only when the parent node is a module item that reports it can
            // paste.
            bool canPaste = (ParentItem is ProjectExplorerModuleItem) && ((ProjectExplorerModuleItem)ParentItem).CanPaste();

            List<ToolStripItem> items = new List<ToolStripItem>();

            // Root macrofilters cannot be placed as an instance, so the entry is omitted rather
            // than disabled.
            if (!item.IsRoot)
                items.Add(new ToolStripMenuItem(Translator.Tr("Add to Program"), Properties.Resources.add_to_program, MenuItemAddToProgramClick));

            // Variant steps get no "Open" entry; double-click still reaches EditContent through
            // OnItemDoubleClick.
            if (item.Structure != MacroStructure.VariantStep)
                items.Add(new Controls.DefaultToolStripMenuItem(
                    Translator.Tr("Open"),
                    null,
                    MenuItemEditContentClick)
                { Enabled = !isLocked });

            items.Add(new ToolStripMenuItem(Translator.Tr("Rename / Edit Properties..."), Properties.Resources.rename, MenuItemEditPropertiesClick) { Enabled = canEdit });
            items.Add(new ToolStripMenuItem(Translator.Tr("Add Macrofilter Register..."), Properties.Resources.register_16, MenuItemAddRegisterClick) { Enabled = !InfoProvider.Readonly && !isLocked });

            // Main and event-handler macrofilters get neither "Find Instances" nor "Move to".
            if (!item.IsMain && !item.IsEventHandler) {
                items.Add(new ToolStripMenuItem(Translator.Tr("Find Instances..."), Resources.MacrofiltersNavigator.find_instance, MenuItemFindInstancesClick));
                ToolStripMenuItem moveToItems = new ToolStripMenuItem(Translator.Tr("Move to..."), null);
                // Candidate targets are every unlocked module other than the current one; each
                // submenu entry's text is the module name, which MenuItemMoveTo uses to find the
                // target.
                foreach (ProgramModule module in programModel.ModulesWithMain) {
                    if (module != item.ParentModule && !module.IsLocked) {
                        moveToItems.DropDownItems.Add(module.Name, null, MenuItemMoveTo);
                    }
                }
                // The submenu is disabled when no target module exists or the macrofilter cannot
                // be edited.
                moveToItems.Enabled = moveToItems.DropDownItems.Count > 0 && CanEdit() && !item.IsMain;
                items.Add(moveToItems);
            }

            if (item.UseType == MacroUseType.WorkerTask) {
                items.Add(new ToolStripSeparator());

                items.Add(new ToolStripMenuItem(Translator.Tr("Enable Work in Background"), Properties.Resources.macro_background_task_16px, MenuItemEnableWorker) { 
                    Enabled = !InfoProvider.Readonly && !isLocked,
                    Checked = !item.WorkerTaskDisabled,
                });

                // The run, primary-worker and track entries appear only for startable workers.
                if (item.IsStartable) {
                    items.Add(new ToolStripMenuItem(Translator.Tr("Run This Worker Only"), Properties.Resources.program_run_16px, MenuItemRun) { Enabled = !InfoProvider.Readonly });
                    items.Add(new ToolStripMenuItem(Translator.Tr("Set as Primary Worker"), Properties.Resources.set_as_startup, MenuItemStartupClick) { Enabled = !InfoProvider.Readonly && !item.IsStart });
                    // Tracking requires the whole program paused, this worker paused, not already
                    // tracked and not disabled; SwitchToWorkerClick checks the pause conditions
                    // again when clicked.
                    items.Add(new ToolStripMenuItem(Translator.Tr("Track This Worker"), null, SwitchToWorkerClick) { Enabled = InfoProvider.ProgramPaused && !IsWorkerTracked && !item.WorkerTaskDisabled && WorkerState == Execution.WorkerExecutionState.Paused });
                }
            }

            if (item.Structure == MacroStructure.VariantStep) {
                items.Add(new ToolStripSeparator());

                items.Add(new ToolStripMenuItem(Translator.Tr("Add New Variant..."), Properties.Resources.variant_add, MenuItemAddVariant) { Enabled = !InfoProvider.Readonly && item.CanAddVariant() && !isLocked });
                // The lambda adds the empty default variant directly, without a dialog or an
                // explicit transaction here.
                items.Add(new ToolStripMenuItem(Translator.Tr("Add Default Variant"), Properties.Resources.default_variant_add, (s, e)=>item.AddEmptyDefaultVariant()) { Enabled = !InfoProvider.Readonly && item.CanAddVariant() && !item.HasDefaultVariant && !isLocked });
            }
            else if (item.Structure == MacroStructure.Step) {
                items.Add(new ToolStripSeparator());
                items.Add(new ToolStripMenuItem(Translator.Tr("Add New Error Handler..."), Properties.Resources.error_handler_add, MenuItemAddErrorHandler) { Enabled = !InfoProvider.Readonly && !isLocked });
            }
            items.Add(new ToolStripSeparator());
            items.Add(new ToolStripMenuItem(Translator.Tr("Cut"), Properties.Resources.cut, MenuItemCutClick) { Enabled = canEdit });
            items.Add(new ToolStripMenuItem(Translator.Tr("Copy"), Properties.Resources.copy, MenuItemCopyClick) { Enabled = !InfoProvider.Readonly && !isLocked });
            items.Add(new ToolStripMenuItem(Translator.Tr("Paste"), Properties.Resources.paste, MenuItemPasteClick) { Enabled = !InfoProvider.Readonly && canPaste && !isLocked });

            items.Add(new ToolStripSeparator());
            // Conversion entries; the item count is remembered so the trailing separator is added
            // only if at least one conversion entry was added.
            if (item.Structure != MacroStructure.VariantStep && !item.IsMain) {
                int count = items.Count;
                if (item.UseType == MacroUseType.Normal && !item.IsRoot) {
                        // Task conversions are shown only when the user level setting is above
                        // zero.
                        if ((int)global::WelreVio.DRAMEVANSettings.Instance.UserLevel > 0 && item.Structure != MacroStructure.Task)
                            items.Add(new ToolStripMenuItem(Translator.Tr("Convert to Task Macrofilter"), Properties.Resources.macro_task_16px, (s, e) => ConvertMacro(MacroStructure.Task)) { Enabled = canEdit });
                        if (item.Structure != MacroStructure.Step)
                            items.Add(new ToolStripMenuItem(Translator.Tr("Convert to Step Macrofilter"), Properties.Resources.macro_step_16px, (s, e) => ConvertMacro(MacroStructure.Step)) { Enabled = canEdit && !item.IsStart });
                        items.Add(new ToolStripMenuItem(Translator.Tr("Convert to Variant Macrofilter..."), Properties.Resources.macro_variant_16px, (s, e) => ConvertMacro(MacroStructure.VariantStep)) { Enabled = canEdit && !item.IsStart });
                        if ((int)global::WelreVio.DRAMEVANSettings.Instance.UserLevel > 0 && item.Structure == MacroStructure.Task)
                            items.Add(new ToolStripMenuItem(Translator.Tr("Convert to Worker Task"), Properties.Resources.macro_background_task_16px, (s, e) => ConvertMacroUseType(MacroUseType.WorkerTask)) { Enabled = canEdit });
                } else if (item.Structure == MacroStructure.Task && item.UseType == MacroUseType.WorkerTask) {
                    items.Add(new ToolStripMenuItem(Translator.Tr("Convert to Regular Task Macrofilter"), Properties.Resources.macro_task_16px, (s, e) => ConvertMacroUseType(MacroUseType.Normal)) { Enabled = canEdit && !item.IsStart });
                }
                if (items.Count > count)
                    items.Add(new ToolStripSeparator());
            }
            items.Add(new ToolStripMenuItem(Translator.Tr("Remove"), Properties.Resources.delete, MenuItemRemoveClick) { Enabled = canEdit });

            return items;
        }

        /// <summary>
        /// Re-checks editability, use type and structure, since the menu may have been built under
        /// different conditions. A macrofilter with more than one variant, e.g. a step with an
        /// error handler, asks for confirmation because conversion removes error handlers.
        /// </summary>
        private void ConvertMacro(MacroStructure macroStructure) {
            if (!CanEdit())
                return;
            if (item.UseType != MacroUseType.Normal)
                return;
            if (item.Structure == MacroStructure.VariantStep)
                return;

            if (item.Variants.Count > 1) {
                if (MessageBox.ShowCustom(new MessageBoxParameters {
                    Header = Translator.Tr("Are you sure to convert macrofilter?"),
                    Message = Translator.Tr("All error handlers will be removed."),
                    Buttons = MessageBoxButtons.OKCancel,
                    Icon = MessageBoxIcon.Exclamation,
                    CustomOKText = Translator.Tr("C&onvert")
                }) != DialogResult.OK)
                    return;
            }

            // Only InvalidOperationException from the conversion is caught and shown; other
            // exceptions propagate.
            if (macroStructure == MacroStructure.Task) {
                try {
                    item.ConvertToTask();
                } catch (InvalidOperationException ex) {
                    MessageBox.Show(Translator.Tr("Could not convert macrofilter"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            } else if (macroStructure == MacroStructure.Step) {
                try {
                    item.ConvertToStep();
                } catch (InvalidOperationException ex) {
                    MessageBox.Show(Translator.Tr("Could not convert macrofilter"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            } else if (macroStructure == MacroStructure.VariantStep) {
                try {
                    // Used as a precondition check that throws on failure; its return value is not
                    // used, and a failure returns before any dialog opens.
                    item.CanBeConvertedToVariantStep();
                } catch (InvalidOperationException ex) {
                    MessageBox.Show(Translator.Tr("Could not convert macrofilter"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Remember the previous choice so that, after a failed port creation, the reopened
                // dialog is prefilled with the new-port settings.
                ForkSelectionForm.ForkPortUsage? variantPortUsage = null;
                ForkSelectionForm.PortType? variantPortType = null;
                string variantPortName = null;
                PinDataType variantPortDataType = null;
                // The loop repeats only when creating the new fork port throws; cancelling or
                // finishing an attempt leaves it.
                while (true) {
                    using (ForkSelectionForm dlg = new ForkSelectionForm(item)) {
                        dlg.Text = Translator.Tr("Extracting Variant Step Macrofilter");
                        if (variantPortUsage != null && variantPortUsage == ForkSelectionForm.ForkPortUsage.New) {
                            dlg.PortUsage = variantPortUsage.Value;
                            dlg.NewPortType = variantPortType.Value;
                            dlg.NewPortName = variantPortName;
                            dlg.NewPortDataType = variantPortDataType;
                        }
                        if (dlg.ShowDialog() != DialogResult.OK)
                            break; // Cancel

                        variantPortUsage = dlg.PortUsage;
                        variantPortType = dlg.NewPortType;
                        variantPortName = dlg.NewPortName;
                        variantPortDataType = dlg.NewPortDataType;

                        // One transaction per attempt; the finally block ends it on every exit,
                        // including the continue after a failed port creation.
                        item.ParentProgram.ChangeService.BeginTransaction("Convert Macrofilter to Variant Step");
                        try {
                            IForkablePort forkPort = null;
                            if (dlg.PortUsage == ForkSelectionForm.ForkPortUsage.New) {
                                try {
                                    // A port type other than Input or Register leaves forkPort
                                    // null, so no conversion happens.
                                    switch (dlg.NewPortType) {
                                        case ForkSelectionForm.PortType.Input:
                                            forkPort = item.AddInput(dlg.NewPortName, dlg.NewPortDataType, string.Empty, null);
                                            break;
                                        case ForkSelectionForm.PortType.Register:
                                            forkPort = item.AddRegister(dlg.NewPortName, dlg.NewPortDataType, string.Empty, null, null);
                                            break;
                                    }
                                } catch (Exception ex) {
                                    MessageBox.Show(Translator.Tr("Could not define fork port"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    // Continue runs the finally and disposes the dialog, then the
                                    // loop opens a fresh dialog with the remembered values.
                                    continue;
                                }
                            } else
                                forkPort = dlg.ExistingForkPort;
                            // A null fork port skips the conversion but still ends the loop.
                            if (forkPort != null) {
                                item.ConvertToVariantStep(forkPort);
                            }
                            break;
                        } finally {
                            item.ParentProgram.ChangeService.EndTransaction();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes a task between normal and worker use inside one transaction; errors from
        /// SetUseType are shown and the transaction is still ended.
        /// </summary>
        private void ConvertMacroUseType(MacroUseType newType) {
            if (!CanEdit()) {
                return;
            }

            // Main, start, event and non-task macros never change use type here.
            if (item.IsMain || item.IsStart || item.Structure != MacroStructure.Task || item.UseType == MacroUseType.EventHandler) {
                return;
            }

            if (item.UseType == newType) {
                return;
            }

            // A worker must have no inputs or outputs and no real instances; starting and ghost
            // instances do not block the conversion.
            if (newType == MacroUseType.WorkerTask) {
                if (item.Inputs.Count > 0 || item.Outputs.Count > 0) {
                    MessageBox.Show(
                        Translator.Tr("Unable to convert to a Worker Task"),
                        Translator.Tr("This Task contains inputs and/or outputs. You need to remove all ports from this macrofilter before converting to a worker."),
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Warning);
                    return;
                }
                if (item.Instances.Any(i => !i.IsStartingInstance && !i.IsGhostInstance)) {
                    MessageBox.Show(
                        Translator.Tr("Unable to convert to a Worker Task"),
                        Translator.Tr("This Task is used in the program. You need to remove all of its instances before converting to a worker."),
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Warning);
                    return;
                }
            }

            item.ParentProgram.ChangeService.BeginTransaction();
            try {
                item.SetUseType(newType);
            } catch (Exception ex) {
                MessageBox.Show(Translator.Tr("Unable to convert to worker macrofilter"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            } finally {
                item.ParentProgram.ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Re-checks IsRoot, matching the condition under which the entry is added to the menu.
        /// </summary>
        private void MenuItemAddToProgramClick(object sender, EventArgs e) {
            if (!item.IsRoot)
                InfoProvider.OnAddFilterInstance(item);
        }

        private void MenuItemEditContentClick(object sender, EventArgs e) {
            EditContent();
        }

        private void MenuItemEditPropertiesClick(object sender, EventArgs e) {
            EditProperties();
        }

        private void MenuItemAddRegisterClick(object sender, EventArgs e) {
            AddRegister();
        }

        private void MenuItemFindInstancesClick(object sender, EventArgs e) {
            // Searches by name, so other items with the same name also show up in the results.
            InfoProvider.OnFindItemUsages(Item.Name);
        }

        /// <summary>
        /// After changing the start macrofilter the layout is invalidated and the editor is
        /// switched to the new starting instance.
        /// </summary>
        private void MenuItemStartupClick(object sender, EventArgs e) {
            if (!item.IsStartable)
                return;
            programModel.SetStartMacrofilter(item);
            InvalidateLayout();
            InfoProvider.OnSelectMacrofilter(item, item.StartingInstance);
        }

        /// <summary>
        /// Conditions are re-checked because execution state can change between building the menu
        /// and clicking.
        /// </summary>
        private void SwitchToWorkerClick(object sender, EventArgs e) {
            if (!InfoProvider.ProgramPaused || WorkerState != Execution.WorkerExecutionState.Paused || !item.IsStartable)
                return;

            InfoProvider.OnSwitchTrackedWorker(item.Name);
        }

        private void MenuItemRun(object sender, EventArgs e) {
            if (item == null || !item.IsStartable)
                return;
            InfoProvider.OnStartMacrofilter(item);
        }

        private void MenuItemRemoveClick(object sender, EventArgs e) {
            Remove();
        }

        private void MenuItemCopyClick(object sender, EventArgs e) {
            Copy();
        }

        private void MenuItemCutClick(object sender, EventArgs e) {
            Cut();
        }

        public void MenuItemPasteClick(object sender, EventArgs e) {
            Paste();
        }

        public void MenuItemAddVariant(object sender, EventArgs e) {
            // Without a top-level parent the dialog is opened with a null owner form.
            Tools.CommonDialogs.AddMacrofilterVariant(GetTopLevelParent() != null ? GetTopLevelParent().FindForm() : null, item);
        }

        public void MenuItemAddErrorHandler(object sender, EventArgs e) {
            Tools.CommonDialogs.AddNewErrorHandler(item);
        }

        /// <summary>
        /// Toggles the disabled flag, so the checked menu entry flips its state on each click.
        /// </summary>
        public void MenuItemEnableWorker(object sender, EventArgs e) {
            if (item != null && !InfoProvider.Readonly && !item.ParentModule.IsLocked) {
                item.SetWorkerTaskDisabled(!item.WorkerTaskDisabled);
            }
        }

        /// <summary>
        /// ToolStripItem.ToString returns the item's text, which is the module name; if no module
        /// has that name, null is passed to SetModule.
        /// </summary>
        private void MenuItemMoveTo(object sender, EventArgs e) {
            if (item != null && !InfoProvider.Readonly && !item.ParentModule.IsLocked) {
                Item.SetModule(programModel.ModulesWithMain.FirstOrDefault(m => m.Name == sender.ToString()));
            }
        }

        #endregion

        #region IEditable Members

        /// <summary>
        /// Always true for macrofilter nodes.
        /// </summary>
        public bool CanAddProgramElements() {
            return true;
        }

        /// <summary>
        /// Editing requires write mode, a non-main macrofilter and an unlocked parent module.
        /// </summary>
        public bool CanEdit() {
            return !InfoProvider.Readonly && item != null && !item.IsMain && !item.ParentModule.IsLocked;
        }

        public bool CanRemove() {
            return CanEdit();
        }

        /// <summary>
        /// Serializes the macrofilter through CopyHelper; copy: true asks the clipboard to keep the
        /// data after the application exits, and clipboard exceptions are reported instead of
        /// propagating.
        /// </summary>
        public void Copy() {
            if (InfoProvider.Readonly)
                return;

            object copyData = CopyHelper.CopyPEItems(new List<object> { item });
            try {
                Clipboard.SetDataObject(copyData, copy: true);
            } catch (Exception ex) {
                MessageBox.Show(Translator.Tr("Clipboard operation failed"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Pasting is delegated to the parent module node; when the parent is not a module item
        /// nothing happens.
        /// </summary>
        public void Paste() {
            (ParentItem as ProjectExplorerModuleItem)?.Paste();
        }

        /// <summary>
        /// Only marks the node as cut after calling ResetCutState; nothing moves until a later
        /// paste.
        /// </summary>
        public void Cut() {
            if (InfoProvider.Readonly)
                return;

            ResetCutState();
            IsCut = true;
            InvalidateLayout();
        }

        public void Remove() {
            if (InfoProvider.Readonly)
                return;

            if (item == null || item.IsMain)
                return;
            // Only macrofilters in the main module are removed; others return silently.
            if (item.ParentModule != programModel.MainModule)
                return;
            item.Remove();
        }

        /// <summary>
        /// Only main-module macrofilters that pass CanEdit are edited. The dialog's values are
        /// applied in one transaction; if a setter throws, the error is shown and the setters that
        /// already ran are not undone here.
        /// </summary>
        public void EditProperties() {
            if (!CanEdit())
                return;
            if (item.ParentModule != programModel.MainModule)
                return;
            using (MacrofilterDlg dlg = new MacrofilterDlg(item, InfoProvider.ProblemVisualizer)) {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;

                programModel.ChangeService.BeginTransaction();
                try {
                    item.SetName(dlg.MacroName);
                    item.SetIcon(dlg.MacroIcon);
                    item.Help = dlg.MacroTip;
                    // Event handlers keep their module and access regardless of the dialog.
                    if (item.UseType != MacroUseType.EventHandler) {
                        // The order of SetModule and SetAccess depends on the chosen access:
                        // public sets the module first, otherwise access is set first.
                        if (dlg.MacroAccess == Repository.MacroAccess.Public) {
                            item.SetModule(dlg.ProgramModule);
                            item.SetAccess(dlg.MacroAccess);
                        } else {
                            item.SetAccess(dlg.MacroAccess);
                            item.SetModule(dlg.ProgramModule);
                        }
                    }
                    // The fork port applies only to variant steps and release-memory only to plain
                    // steps.
                    if (item.Structure == MacroStructure.VariantStep)
                        item.SetFork(dlg.ForkPort);
                    if (item.Structure == MacroStructure.Step)
                        item.SetReleaseMemory(dlg.ReleaseMemory);
                } catch (Exception ex) {
                    MessageBox.Show(Translator.Tr("Invalid macrofilter definition"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                } finally {
                    programModel.ChangeService.EndTransaction();
                }
            }
        }

        /// <summary>
        /// Picks the instance to open: the starting instance for start or non-normal macrofilters,
        /// otherwise one found by MacrofilterHelper, falling back to the ghost instance. A variant
        /// step without variants first offers to add one, and nothing opens if the user declines or
        /// no variant is created.
        /// </summary>
        public void EditContent() {
            if (item == null)
                return;
            if (item.ParentModule.IsLocked)
                return;

            MacrofilterInstance mi = null;
            if (item.IsStart || item.UseType != MacroUseType.Normal) {
                mi = item.StartingInstance;
            } else {
                mi = MacrofilterHelper.GetMacrofilterInstance(item);
            }
            if (mi == null)
                mi = item.GhostInstance;

            if (item.Structure == MacroStructure.VariantStep && !item.Variants.Any()) {
                MacrofilterVariant newVariant = null;
                if (Tools.CommonDialogs.AskForVariantDialog(GetTopLevelParent(), item))
                    newVariant = Tools.CommonDialogs.AddMacrofilterVariant(GetTopLevelParent(), item);
                if (newVariant == null)
                    return;
            }

            InfoProvider.OnSelectMacrofilter(item, mi);
        }

        /// <summary>
        /// Adds a register with a default name derived from the "reg" and "Name" hints through the
        /// program modifier.
        /// </summary>
        private void AddRegister() {
            if (InfoProvider.Readonly || item == null || item.ParentModule.IsLocked)
                return;
            InfoProvider.ProgramModifier.AddMacrofilterRegister(item, ProgramModifier.GetDefaultPortName(item, "reg", "Name"), null);
        }

        #endregion

        #region ISorter Members

        /// <summary>
        /// Ranks main as 1000, workers 1001, normal 1002 and event handlers 1003; IsMain is checked
        /// first, so a main macrofilter always gets 1000 whatever its use type.
        /// </summary>
        public int SortValue {
            get {
                if (item.IsMain) return 1000;
                else if (item.UseType == MacroUseType.WorkerTask) return 1001;
                else if (item.UseType == MacroUseType.EventHandler) return 1003;
                else return 1002;
            }
        }

        #endregion

        /// <summary>
        /// Double-click opens the content like "Open", including for variant steps, which have no
        /// "Open" menu entry.
        /// </summary>
        public override void OnItemDoubleClick() {
            EditContent();
        }
    }
}

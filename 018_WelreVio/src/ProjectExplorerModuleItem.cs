/*
 * Project-explorer tree nodes for a program module, for the attachments group and for a trailing
 * separator; each supplies a context menu, edit and remove behavior, and a sort key. The module
 * node turns menu clicks into dialogs. These create macrofilters, global parameters and queues
 * inside its ProgramModule, paste cut or copied items into it, change its file path, and lock,
 * unlock or drop its password. Most actions first check InfoProvider.Readonly and the module's
 * loaded, locked and main state, the same checks that enable the menu items. The attachments node
 * runs a retrying dialog loop that validates file or URL attachments and adds them to the
 * ProgramModel. It can also clear all attachments and then notify its owner through a callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TallaRo;
using WelreVio.Dialogs;
using WelreVio.Program;
using WelreVio.Properties;
using WelreVio.Source;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio
{
    /// <summary>
    /// Tree node for one ProgramModule. It implements IMenuItems for its context menu, IEditable
    /// for editing and removal, and ISorter so the main module gets a lower sort key than the other
    /// modules.
    /// </summary>
    [DebuggerDisplay("ProjectExplorerModuleItem {ProgramModule.Name}")]
    internal class ProjectExplorerModuleItem : ProjectExplorerItem, IMenuItems, IEditable, ISorter
    {
        /// <summary>
        /// The module this node stands for. It is fixed at construction and is the target of every
        /// create, paste, lock and path edit below.
        /// </summary>
        protected readonly ProgramModule programModule;
        /// <summary>
        /// The owning program model, used to add macrofilters and to compare other modules when the
        /// path changes.
        /// </summary>
        protected readonly ProgramModel programModel;

        /// <summary>
        /// The node text starts as the module's name; the module and model are kept for the menu
        /// actions.
        /// </summary>
        public ProjectExplorerModuleItem(ProgramModel programModel, ProgramModule module, ProjectExplorerTree parent)
            : base(module.Name, true, parent)
        {
            programModule = module;
            this.programModel = programModel;
        }

        public ProgramModule ProgramModule
        {
            get { return programModule; }
        }

        /// <summary>
        /// The tooltip shows the module's path as stored, without resolving it through
        /// Path.GetFullPath.
        /// </summary>
        public override string Tip
        {
            get { return programModule.Path; }
        }

        /// <summary>
        /// Passes through to the module. Together with IsLocked it decides which lock entries
        /// GetMenuItems offers.
        /// </summary>
        public bool IsEncrypted
        {
            get { return ProgramModule.IsEncrypted; }
        }

        public bool IsLocked
        {
            get { return ProgramModule.IsLocked; }
        }

        /// <summary>
        /// Shows the add-macrofilter dialog and creates an empty macrofilter of the chosen type in
        /// the chosen module. It returns without action when CanAddProgramElements is false.
        /// </summary>
        public void CreateNewMacro()
        {
            if (!CanAddProgramElements()) return;

            // The advanced view is on for every module except the program's main module. The same
            // form instance is shown again on each retry.
            var form = new AddMacrofilterForm(programModel) { Module = ProgramModule, AdvancedView = ProgramModule != programModel.MainModule };

            // The outer loop shows the dialog again only when creating the macrofilter throws. A
            // cancelled dialog or a successful creation reaches the final break.
            while (true)
            {
                try
                {
                    if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        Macrofilter macrofilter = null;
                        // Each type maps to its own ProgramModel call. Step passes no
                        // ReleaseMemory, and WorkerTask passes no access level.
                        switch (form.SelectedMacroType)
                        {
                            case ProgramMacrofilterType.Step:
                                macrofilter = programModel.AddEmptyStepMacrofilter(form.MacroName, form.Module, form.MacroAccess, form.Tip);
                                break;
                            case ProgramMacrofilterType.Task:
                                macrofilter = programModel.AddEmptyTaskMacrofilter(form.MacroName, form.Module, form.MacroAccess, form.ReleaseMemory, form.Tip);
                                break;
                            case ProgramMacrofilterType.WorkerTask:
                                macrofilter = programModel.AddEmptyWorkerTaskMacrofilter(form.MacroName, form.Module, form.ReleaseMemory, form.Tip);
                                // Only worker tasks are selected right after creation, at their
                                // starting instance. The null check covers a model call that
                                // returns nothing.
                                if (macrofilter != null) InfoProvider.OnSelectMacrofilter(macrofilter, macrofilter.StartingInstance);
                                break;
                            case ProgramMacrofilterType.VariantStep:
                                // A variant step also needs a fork port, chosen in a second
                                // dialog. This inner loop shows that dialog again after an error,
                                // and cancelling it leaves macrofilter null, so nothing is
                                // created.
                                while (true)
                                {
                                    try
                                    {
                                        using (var forkSelectionForm = new ForkSelectionForm(programModel))
                                        {
                                            forkSelectionForm.Text = Translator.Tr("Creating a Variant Macrofilter");

                                            if (forkSelectionForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                            {
                                                // The chosen port data type also supplies the
                                                // default variants through
                                                // DataHelper.GetDefaultVariants.
                                                macrofilter = programModel.AddEmptyVariantMacrofilter(form.MacroName, form.Module, forkSelectionForm.NewPortName, forkSelectionForm.NewPortDataType, form.MacroAccess, DataHelper.GetDefaultVariants(forkSelectionForm.NewPortDataType), form.Tip);
                                            }
                                        }

                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Errors while creating the variant are shown with a Hand
                                        // icon, and the fork dialog opens again.
                                        MessageBox.Show(Translator.Tr("Invalid macrofilter definition"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Translator.Tr("Invalid macrofilter definition"), ex.Message, MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);
                    // Shows the error and jumps back to the top of the loop, so the macrofilter
                    // dialog opens again.
                    continue;
                }

                break;
            }
        }

        /// <summary>
        /// Returns without action when CanAddProgramElements is false, which derived node types may
        /// override. Otherwise it hands this module to the program modifier.
        /// </summary>
        public void CreateGlobalParameter()
        {
            if (!CanAddProgramElements()) return;

            InfoProvider.ProgramModifier.CreateGlobalParameter(programModule, null, null, null, null);
        }

        /// <summary>
        /// Follows the same gate as CreateGlobalParameter and passes this module to the program
        /// modifier's queue creation.
        /// </summary>
        public void CreateQueue()
        {
            if (!CanAddProgramElements()) return;

            InfoProvider.ProgramModifier.CreateQueue(programModule, null);
        }

        /// <summary>
        /// Never creates a type. It shows that user types are disabled in this edition and writes
        /// the same wording to the log at Info level.
        /// </summary>
        public void CreateNewUserType()
        {
            var editionLabel = "OpenCV";
            MessageBox.Show(Translator.Tr("Not supported in {0} edition", editionLabel),
                            Translator.Tr("User types are disabled in {0} edition", editionLabel) + ".\n" +
                            Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."),
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            Log.Instance.WriteMessage(LogLevel.Info,
                                      Translator.Tr("User types are disabled in {0} edition", editionLabel) + ". " +
                                      Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."));
        }

        /// <summary>
        /// Built separately so the menu can reuse it. It is enabled only when something can be
        /// pasted, the program is writable, and the module is loaded and not locked.
        /// </summary>
        public ToolStripMenuItem PasteItem()
        {
            return new ToolStripMenuItem(Translator.Tr("Paste"), Properties.Resources.paste, MenuItemPasteClick)
            {
                Enabled = CanPaste() && !InfoProvider.Readonly && ProgramModule.IsLoaded && !IsLocked
            };
        }

        /// <summary>
        /// Builds the context menu fresh on each call, so enabled and checked states reflect the
        /// current program and module flags.
        /// </summary>
        public IEnumerable<ToolStripItem> GetMenuItems()
        {
            bool canEdit = CanEdit();
            bool isLoaded = ProgramModule.IsLoaded;

            var list = new List<ToolStripItem>();
            list.AddRange(new ToolStripItem[]
                {
                    new ToolStripMenuItem(Translator.Tr("Create New Macrofilter..."), Properties.Resources.add_macrofilter,
                                          MenuItemCreateMacroClick)
                    {
                        // The four create entries share one rule: writable program, loaded module,
                        // and module not locked. "Embed in Runtime Executable" is checked when the
                        // module is not excluded. Edit needs CanEdit plus not locked, and Remove
                        // needs CanRemove.
                        Enabled = !InfoProvider.Readonly & isLoaded && !IsLocked
                    },
                    new ToolStripMenuItem(Translator.Tr("Create New Global Parameter..."),
                                          Properties.Resources.add_globalparameter, MenuItemCreateGlobalParameterClick)
                    {
                        Enabled = !InfoProvider.Readonly & isLoaded && !IsLocked
                    },
                    new ToolStripMenuItem(Translator.Tr("Create New Queue..."), Properties.Resources.queue_add_16px,
                                          MenuItemCreateQueueClick)
                    {
                        Enabled = !InfoProvider.Readonly & isLoaded && !IsLocked
                    },
                    new ToolStripMenuItem(Translator.Tr("Create New User Type..."), Properties.Resources.add_user_type,
                                          MenuItemCreateUserTypeClick)
                    {
                        Enabled = !InfoProvider.Readonly & isLoaded && !IsLocked
                    },
                    new ToolStripSeparator(),
                    PasteItem(),
                    new ToolStripMenuItem(
                        Translator.Tr("Embed in Runtime Executable"), null,
                        MenuItemExcludeFromExecutableClick)
                    {
                        Enabled = isLoaded && !InfoProvider.Readonly,
                        Checked = !programModule.ExcludeFromExecutable,
                        CheckOnClick = true
                    },
                    new ToolStripMenuItem(Translator.Tr("Edit..."), Properties.Resources.rename, MenuItemRenameClick)
                    {
                        Enabled = canEdit & isLoaded && !IsLocked
                    },
                    new ToolStripMenuItem(Translator.Tr("Remove from Project"), Properties.Resources.delete,
                                          MenuItemRemoveClick)
                    {
                        Enabled = CanRemove()
                    },
                    new ToolStripMenuItem(Translator.Tr("Show in Windows Explorer"), Properties.Resources.file_open_22px,
                                          (sender, eventArgs) => OpenDirectoryOf(ProgramModule))
                });

            // The lock entries come after a separator and depend on two module flags. Encrypted
            // and locked shows Unlock Module. Encrypted and unlocked shows Remove Module Lock and
            // Lock Module. Not encrypted shows only Lock Module. All of them are enabled by
            // CanEdit.
            list.Add(new ToolStripSeparator());

            if (IsEncrypted)
            {
                if (IsLocked)
                {
                    var items = new ToolStripMenuItem(
                        Translator.Tr("Unlock Module"),
                        WelreVio.Resources.MacrofiltersNavigator.unlocked_module, UnlockModule);
                    items.Enabled = canEdit;
                    list.Add(items);
                }
                else
                {
                    var items = new ToolStripMenuItem(Translator.Tr("Remove Module Lock"),
                                                      WelreVio.Resources.MacrofiltersNavigator.
                                                          remove_module_lock, RemoveModuleLock);
                    items.Enabled = canEdit;
                    list.Add(items);

                    items = new ToolStripMenuItem(Translator.Tr("Lock Module"),
                        WelreVio.Resources.MacrofiltersNavigator.locked_module, LockModule);
                    items.Enabled = canEdit;
                    list.Add(items);
                }
            }
            else
            {
                var items = new ToolStripMenuItem(Translator.Tr("Lock Module"),
                    WelreVio.Resources.MacrofiltersNavigator.locked_module, LockModule);
                items.Enabled = canEdit;
                list.Add(items);
            }

            return list;
        }

        /// <summary>
        /// Opens Windows Explorer at the module's location, selecting the file when it exists.
        /// </summary>
        private void OpenDirectoryOf(ProgramModule module)
        {
            try
            {
                string path;
                // A blank or whitespace path falls back to the process working directory.
                if (string.IsNullOrEmpty(module.Path) || string.IsNullOrWhiteSpace(module.Path))
                {
                    path = Directory.GetCurrentDirectory();
                }
                else
                {
                    path = Path.GetFullPath(module.Path);
                }

                string arguments;
                ProcessStartInfo processStartInfo;
                // An existing file is selected in its folder with Explorer's /select switch, and
                // an existing directory is opened directly.
                if (File.Exists(path))
                {
                    arguments = $"/select,\"{path}\"";
                    processStartInfo = new ProcessStartInfo("Explorer.exe", arguments);
                }
                else if (Directory.Exists(path))
                {
                    arguments = path;
                    processStartInfo = new ProcessStartInfo("Explorer.exe", arguments);
                }
                else
                {
                    // For a path that is neither, start from its parent and climb while that
                    // parent is itself a file. For example, a missing C:\proj\lib\a.avlib opens
                    // C:\proj\lib.
                    arguments = Path.GetDirectoryName(path);
                    while (File.Exists(arguments))
                    {
                        arguments = Path.GetDirectoryName(arguments);
                    }
                    arguments = $"\"{arguments}\"";
                    processStartInfo = new ProcessStartInfo("Explorer.exe", arguments);
                }

                if (processStartInfo != null)
                    Process.Start(processStartInfo);
            }
            catch (Exception)
            {
                // Any failure while resolving the path or starting Explorer is logged as an error
                // rather than shown to the user.
                Log.Instance.WriteMessage(LogLevel.Error, Translator.Tr("Invalid module file path: {0}", module.Path));
            }
        }

        /// <summary>
        /// Asks PasswordManager to authenticate the module; the returned value is not used here.
        /// </summary>
        private void UnlockModule(object sender, EventArgs e)
        {
            if (!CanEdit()) return;

            PasswordManager.AuthenticateModule(programModule);
        }

        /// <summary>
        /// Locks the module. An encrypted module is only marked locked; any other module must pass
        /// CanLock and then receive a new password.
        /// </summary>
        private void LockModule(object sender, EventArgs e)
        {
            if (!CanEdit()) return;

            try
            {
                // An encrypted module needs no new password, so locking it only sets IsLocked.
                if (programModule.IsEncrypted)
                {
                    programModule.IsLocked = true;
                }
                else
                {
                    string errorMessage;
                    // CanLock reports why the module cannot be locked. That text becomes the
                    // message of the exception, which is shown by the catch below.
                    if (!programModule.CanLock(out errorMessage))
                    {
                        throw new Exception(errorMessage);
                    }

                    // Keeps asking until the user cancels or enters a non-empty password. An empty
                    // entry shows a warning and asks again.
                    while (true)
                    {
                        bool isCancelled;
                        var newPassword = PasswordManager.AskForNewPassword(out isCancelled);

                        if (isCancelled) break;

                        if (string.IsNullOrEmpty(newPassword))
                            MessageBox.Show(Translator.Tr("Invalid password"),
                                            Translator.Tr("Please provide a valid password and try again."),
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        else
                        {
                            programModule.SetPassword(newPassword);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Translator.Tr("Unable to lock Macrofilter"), ex.Message, MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// The password must be authenticated before it is cleared. A failed authentication leaves
        /// the module unchanged.
        /// </summary>
        private void RemoveModuleLock(object sender, EventArgs e)
        {
            if (!CanEdit()) return;

            if (!PasswordManager.AuthenticateModule(programModule)) return;

            programModule.ClearPassword();
        }

        /// <summary>
        /// The handler flips the model flag while CheckOnClick flips the menu check. This keeps the
        /// check equal to the negation of ExcludeFromExecutable.
        /// </summary>
        private void MenuItemExcludeFromExecutableClick(object sender, EventArgs e)
        {
            programModule.ExcludeFromExecutable = !programModule.ExcludeFromExecutable;
        }

        private void MenuItemPasteClick(object sender, EventArgs e)
        {
            Paste();
        }

        private void MenuItemRenameClick(object sender, EventArgs e)
        {
            EditProperties();
        }

        protected void MenuItemRemoveClick(object sender, EventArgs e)
        {
            Remove();
        }

        private void MenuItemCreateMacroClick(object sender, EventArgs e)
        {
            CreateNewMacro();
        }

        private void MenuItemCreateGlobalParameterClick(object sender, EventArgs e)
        {
            CreateGlobalParameter();
        }

        private void MenuItemCreateQueueClick(object sender, EventArgs e)
        {
            CreateQueue();
        }

        private void MenuItemCreateUserTypeClick(object sender, EventArgs e)
        {
            CreateNewUserType();
        }

        /// <summary>
        /// Always true here. The create commands consult it, and derived node types may override
        /// it.
        /// </summary>
        public virtual bool CanAddProgramElements()
        {
            return true;
        }

        /// <summary>
        /// Reports whether Paste has anything to insert: pending cut elements, or clipboard data in
        /// the copy format.
        /// </summary>
        public virtual bool CanPaste()
        {
            var canPaste = false;
            if (InfoProvider.HasCutElements)
                canPaste = true;

            IDataObject clipboardData;
            try
            {
                // If reading the clipboard throws, the result is false even when cut elements are
                // pending.
                clipboardData = Clipboard.GetDataObject();
            }
            catch
            {
                return false; // there is a timeout if clipboard contains something huge, e.g. an image
            }
            // Uses the same clipboard format string that Paste checks before inserting.
            if (clipboardData != null && clipboardData.GetDataPresent("AVS_PE_ITEMS_GARMETRA_COPY"))
                canPaste = true;

            return canPaste;
        }

        #region IEditable Members

        /// <summary>
        /// Editing needs a writable program, a non-null module other than the main one, and a
        /// loaded module. CanRemove drops the loaded requirement.
        /// </summary>
        public bool CanEdit()
        {
            return !InfoProvider.Readonly && programModule != null && !programModule.IsMain && programModule.IsLoaded;
        }

        public bool CanRemove()
        {
            return !InfoProvider.Readonly && programModule != null && !programModule.IsMain;
        }

        /// <summary>
        /// Lets the user pick a new file path for the module, checks it against the other modules,
        /// and saves the program with the new path.
        /// </summary>
        public void EditProperties()
        {
            if (!CanEdit()) return;
            if (programModule == null || programModule.IsMain) return;

            // currentPath seeds the file dialog and carries the last accepted choice into later
            // passes.
            var currentPath = programModule.Path;
            // Each pass shows the file dialog, asks to save, validates the path and applies it.
            // Any rejected step starts a new pass with continue, and only a cancelled file dialog
            // or a successful save ends the loop.
            while (true)
            {
                using (var form = new SelectingFileForm(SelectingFileForm.OpenFileStrategy.SelectOrCreateNew,
                                                        string.Format(
                                                            Translator.Tr("AVLIB Files ({0})|{0}|All Files ({1})|{1}"),
                                                            "*.avlib", "*.*"), currentPath))
                {
                    form.Text = Translator.Tr("Edit Module Path");
                    form.AllowRelativePathWhenNotSaved = true;

                    if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        break;
                    }

                    var caption = "Do you want to save the program?";
                    var description = "In order to change module name program needs to be saved.";
                    if (
                        MessageBox.ShowCustom(new MessageBoxParameters
                        {
                            Header = Translator.Tr(caption),
                            Message = Translator.Tr(description),
                            Buttons = MessageBoxButtons.OKCancel,
                            Icon = MessageBoxIcon.Warning,
                            CustomOKText = Translator.Tr("&Save")
                        }) != System.Windows.Forms.DialogResult.OK)
                    {
                        // Declining the save reopens the file dialog. currentPath is only replaced
                        // after this confirmation, so the previous value is shown again.
                        continue;
                    }

                    // Surrounding whitespace is trimmed before the checks below.
                    currentPath = form.FileName.Trim();
                }

                // Rejects a path whose file-name part is blank, such as lib\ or "  .avlib".
                if (string.IsNullOrWhiteSpace(currentPath) ||
                    string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(currentPath)))
                {
                    MessageBox.Show(Translator.Tr("Module name cannot be empty"), "", MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    continue;
                }

                try
                {
                    var moduleFullPath = Path.GetFullPath(currentPath);
                    var moduleName = Path.GetFileNameWithoutExtension(moduleFullPath);
                    // Another module conflicts when, ignoring case, its stored path equals the new
                    // path, its name equals the new file name or the raw path, or both full paths
                    // match. For example, lib\Tools.avlib clashes with an existing module named
                    // tools.
                    if (programModel.Modules.Any(m => m != programModule && (string.Compare(m.Path, currentPath, true) == 0 ||
                        string.Compare(m.Name, moduleName, true) == 0 || string.Compare(m.Name, currentPath, true) == 0 ||
                        string.Compare(Path.GetFullPath(m.Path), moduleFullPath, true) == 0)))
                    {
                        MessageBox.Show(Translator.Tr("Module with selected file path already exists"), "",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                        continue;
                    }

                    // The overwrite prompt appears only when the target differs from the module's
                    // current full path and a file already exists there.
                    if (Path.GetFullPath(programModule.Path) != moduleFullPath)
                    {
                        if (File.Exists(moduleFullPath))
                        {
                            var caption = "Do you want to overwrite existing module file?";
                            var description = "Module file with the same name already exists in selected path.";
                            if (
                                MessageBox.ShowCustom(new MessageBoxParameters
                                    {
                                        Header = Translator.Tr(caption),
                                        Message = Translator.Tr(description),
                                        Buttons = MessageBoxButtons.OKCancel,
                                        Icon = MessageBoxIcon.Warning,
                                        CustomOKText = Translator.Tr("&Overwrite")
                                    }) != System.Windows.Forms.DialogResult.OK)
                            {
                                continue;
                            }
                        }
                    }

                    // The stored path keeps the form the user entered, while LastFullPath records
                    // its resolved form. The program is then saved, as the earlier prompt
                    // announced.
                    programModule.SetPath(currentPath);
                    programModule.LastFullPath = Path.GetFullPath(currentPath);
                    InfoProvider.SaveProgram();
                }
                catch (Exception ex)
                {
                    // Errors from resolving the path, updating it or saving are shown, and the
                    // loop starts another pass.
                    MessageBox.Show(Translator.Tr("Unable to edit module"), ex.Message, MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    continue;
                }

                break;
            }
        }

        /// <summary>
        /// Does nothing on a read-only program and refuses the main module with a warning.
        /// </summary>
        public void Remove()
        {
            if (InfoProvider.Readonly) return;
            if (programModule.IsMain)
            {
                MessageBox.Show(Translator.Tr("Main module cannot be removed"), "", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // Modules without user types are removed directly, and a failure is shown in a message
            // box. Otherwise the module path goes to InfoProvider.OnReloadProject with a null
            // second argument instead.
            if (!programModule.ContainsUserTypes)
            {
                try
                {
                    programModule.Remove();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Translator.Tr("Could not remove program module"), ex.Message,
                                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            else
            {
                InfoProvider.OnReloadProject(new string[] { programModule.Path }, null);
            }
        }

        /// <summary>
        /// Moves pending cut elements into this module, or inserts copied items from the clipboard.
        /// It needs a writable program and a loaded module.
        /// </summary>
        public void Paste()
        {
            if (InfoProvider.Readonly || programModule == null || !programModule.IsLoaded) return;

            // Pending cut elements take precedence over the clipboard; the two sources are never
            // combined in one paste.
            if (InfoProvider.HasCutElements)
            {
                try
                {
                    // The moves are grouped in one change transaction. The finally block always
                    // ends it, even when the top-level parent is missing and the method returns
                    // early.
                    programModule.ParentProgram.ChangeService.BeginTransaction("Paste Program Elements");

                    var topLevelParent = GetTopLevelParent();
                    if (topLevelParent == null)
                    {
                        return;
                    }

                    List<FiltersTreeItem> modulesToMove = new List<FiltersTreeItem>();

                    // Cut nodes are gathered from three levels: groups, their items, and those
                    // items' sub-items. Within a group, sub-items come before their parent item,
                    // and the group comes after all its items.
                    foreach (FiltersTreeItem group in topLevelParent.Items)
                    {
                        foreach (FiltersTreeItem item in group.Items)
                        {
                            modulesToMove.AddRange(
                                item.Items.Where(subItem => subItem.IsCut)
                                );

                            if (item.IsCut)
                                modulesToMove.Add(item);
                        }

                        if (group.IsCut)
                            modulesToMove.Add(group);
                    }

                    // Only macrofilter, external and queue nodes are moved, by setting their
                    // module to this one. Other cut nodes are skipped.
                    foreach (FiltersTreeItem itemToMove in modulesToMove)
                    {
                        ProjectExplorerMacro macroItem = itemToMove as ProjectExplorerMacro;
                        if (macroItem != null)
                        {
                            macroItem.Item.SetModule(ProgramModule);
                            continue;
                        }

                        ProjectExplorerExternal externalItem = itemToMove as ProjectExplorerExternal;
                        if (externalItem != null)
                        {
                            externalItem.Item.SetModule(ProgramModule);
                            continue;
                        }

                        ProjectExplorerQueue queueItem = itemToMove as ProjectExplorerQueue;
                        if (queueItem != null)
                        {
                            queueItem.Item.SetModule(ProgramModule);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Translator.Tr("Could not paste value"), ex.Message, MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
                finally
                {
                    // Clearing the cut state, ending the transaction and invalidating the layout
                    // run whether or not the moves succeeded.
                    ResetCutState();
                    programModule.ParentProgram.ChangeService.EndTransaction();
                    InvalidateLayout();
                }
            }
            else
            {
                try
                {
                    // Without cut elements, only data in the copy format is inserted into this
                    // module, through CopyHelper; other clipboard contents are ignored.
                    var clipboardData = Clipboard.GetDataObject();
                    if (clipboardData == null) return;

                    if (clipboardData.GetDataPresent("AVS_PE_ITEMS_GARMETRA_COPY"))
                        CopyHelper.InsertCopiedPEItems(clipboardData, programModule);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Translator.Tr("Could not paste value"), ex.Message, MessageBoxButtons.OK,
                                                MessageBoxIcon.Hand);
                }
            }
        }

        #endregion

        #region Implementation of ISorter

        /// <summary>
        /// The main module reports 0 and every other module reports 1, so the main module has the
        /// lowest key among module nodes. The separator uses int.MaxValue and the attachments node
        /// uses 3.
        /// </summary>
        public int SortValue
        {
            get
            {
                if (programModule.IsMain) return 0;
                return 1;
            }
        }

        #endregion
    }

    /// <summary>
    /// Unlabelled separator node that reports itself as the last-item separator and has the largest
    /// possible sort key.
    /// </summary>
    class ProjectExplorerSeparator : FiltersTreeSeparatorItem, ISorter
    {
        public ProjectExplorerSeparator()
            : base("")
        {
        }

        public override bool IsLastItemSeparator
        {
            get { return true; }
        }

        #region Implementation of ISorter

        public int SortValue
        {
            get { return int.MaxValue; }
        }

        #endregion Implementation of ISorter
    }

    /// <summary>
    /// Tree node for the program's attachments. It offers adding an attachment and removing all of
    /// them, and it has no editable properties.
    /// </summary>
    internal class ProjectExplorerAttachmentsModuleItem : ProjectExplorerItem, IMenuItems, IEditable, ISorter
    {
        /// <summary>
        /// Callback run after all attachments are removed; it receives this node and may be null.
        /// </summary>
        private readonly Action<ProjectExplorerAttachmentsModuleItem> _removeAttachments;
        private readonly ProgramModel _programModel;

        public ProjectExplorerAttachmentsModuleItem(ProgramModel programModel, Action<ProjectExplorerAttachmentsModuleItem> removeAttachments, ProjectExplorerTree parent)
            : base("", true, parent)
        {
            _programModel = programModel;
            _removeAttachments = removeAttachments;
            // The base receives an empty label, and Retranslate then sets the translated text.
            Retranslate();
        }

        #region IEditable Members

        /// <summary>
        /// There is nothing to edit, so EditProperties is empty and CanAddProgramElements returns
        /// false.
        /// </summary>
        public bool CanEdit()
        {
            return false;
        }

        /// <summary>
        /// Removal only needs a writable program.
        /// </summary>
        public bool CanRemove()
        {
            return !InfoProvider.Readonly;
        }

        public void EditProperties()
        {
        }

        #endregion

        public bool CanAddProgramElements()
        {
            return false;
        }

        /// <summary>
        /// Clears the model's attachments first, then notifies the owner through the callback if
        /// one was given.
        /// </summary>
        public void Remove()
        {
            _programModel.RemoveAllAttachments();

            _removeAttachments?.Invoke(this);
        }

        #region Implementation of IMenuItems

        public IEnumerable<ToolStripItem> GetMenuItems()
        {
            var list = new List<ToolStripItem>();
            list.AddRange(new ToolStripItem[]
                {
                    new ToolStripMenuItem(Translator.Tr("Add Attachment..."), Properties.Resources.create_new_attachment,
                                          MenuItemImportExistingAttachmentClick) {Enabled = !InfoProvider.Readonly},
                    new ToolStripSeparator(),
                    new ToolStripMenuItem(Translator.Tr("Remove from Project"), Properties.Resources.delete,
                                          MenuItemRemoveClick) {Enabled = !InfoProvider.Readonly}
                });
            return list;
        }

        protected void MenuItemRemoveClick(object sender, EventArgs e)
        {
            // The confirmation is owned by the tree's top-level control, and only OK leads to
            // Remove.
            if (MessageBox.ShowCustom(new MessageBoxParameters
            {
                Owner = GetTopLevelParent().TopLevelControl,
                Header = Translator.Tr("Do you want to remove all attachments?"),
                Buttons = MessageBoxButtons.OKCancel,
                Icon = MessageBoxIcon.Warning,
                CustomOKText = Translator.Tr("&Remove")
            }) == System.Windows.Forms.DialogResult.OK)
            {
                Remove();
            }
        }

        #endregion

        private void MenuItemImportExistingAttachmentClick(object sender, EventArgs e)
        {
            AddAttachment();
        }

        #region Implementation of ISorter

        public int SortValue
        {
            get { return 3; }
        }

        #endregion Implementation of ISorter

        /// <summary>
        /// Shows the add-attachment dialog until a new file or URL attachment is added or the user
        /// cancels. It returns false on cancel and true once an attachment is added.
        /// </summary>
        public bool AddAttachment()
        {
            var selectedPath = "";
            string attachmentName = null;
            AttachmentType type = AttachmentType.File;
            var showOnStartup = false;
            var editFileName = false;

            // Recomputed on each pass and passed to the form: whether any attached file is already
            // marked to show on startup.
            bool lsoom;
            // The locals above carry the user's last input between passes, so the dialog reopens
            // filled with the previous values.
            while (true)
            {
                lsoom = _programModel.Attachments.Files.Any(a => a.ShowOnStartup);

                var form = new AddAttachmentForm(attachmentName,
                    SelectingFileForm.OpenFileStrategy.SelectExisting, showOnStartup, type, selectedPath, lsoom);

                // Set when the user declined to create a missing file. The next form starts in
                // file-name editing, and the flag is cleared.
                if (editFileName)
                {
                    form.StartEditingFileame();
                    editFileName = false;
                }

                if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return false;

                try
                {
                    selectedPath = form.SelectedPath;
                    type = form.Type;
                    attachmentName = form.AttachmentName;
                    showOnStartup = form.ShowOnStartup;

                    var fullPath = "";
                    // For files, the name part of the full path must not be empty. For example,
                    // C:\data\ yields an empty name, and the dialog is shown again.
                    if (type == AttachmentType.File)
                    {
                        fullPath = Path.GetFullPath(selectedPath);
                        if (Path.GetFileName(fullPath) == string.Empty)
                        {
                            MessageBox.Show(Translator.Tr("File name is empty"), "", MessageBoxButtons.OK,
                                            MessageBoxIcon.Warning);
                            continue;
                        }
                    }
                    // Only URL attachments go through the character check below.
                    if (form.Type == AttachmentType.Url)
                    {
                        // The URL may contain only unreserved and reserved URI characters and the
                        // percent sign, so spaces and non-ASCII characters have to be
                        // percent-encoded. The first offending character is shown to the user.
                        if (form.SelectedPath.Any(c => !"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-._~:/?#[]@!$&'()*+,;=%".Contains(c)))
                        {
                            var caption = "Invalid URL";
                            var text = "Provided URL contains prohibited character: ";
                            var th = form.SelectedPath.First(c => !"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-._~:/?#[]@!$&'()*+,;=%".Contains(c));

                            MessageBox.Show(Translator.Tr(caption), Translator.Tr(text) + th.ToString(),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            continue;
                        }
                    }

                    // The duplicate check is made against the current program file path. An
                    // existing attachment falls through to the warning below, and the loop
                    // repeats.
                    if (!_programModel.AttachmentExists(InfoProvider.ProgramFilePathProvider.CurrentProgramFilePath, form.SelectedPath))
                    {
                        // A missing file leads to a question. Yes creates the parent folder if
                        // needed and an empty file; No reopens the dialog with the file name in
                        // edit mode.
                        if (type == AttachmentType.File && !Directory.Exists(fullPath) && !File.Exists(fullPath))
                        {
                            if (
                                MessageBox.Show(Translator.Tr("Do you want to create empty file?"),
                                                Translator.Tr("Selected file does not exist."), MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                                System.Windows.Forms.DialogResult.Yes)
                            {
                                try
                                {
                                    var fi = new FileInfo(form.SelectedPath);
                                    if (fi.Directory != null && fi.DirectoryName != null && !fi.Directory.Exists)
                                        Directory.CreateDirectory(fi.DirectoryName);

                                    // create new empty file
                                    File.Create(form.SelectedPath).Dispose();
                                }
                                catch (Exception ex)
                                {
                                    // A creation failure is reported, and execution then continues
                                    // to adding the attachment.
                                    MessageBox.Show(Translator.Tr("Cannot create a new file"), ex.Message,
                                                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }
                            }
                            else
                            {
                                editFileName = true;
                                continue;
                            }
                        }

                        // create new attachment
                        _programModel.AddAttachment(new Attachment(form.SelectedPath, form.AttachmentName, form.Type,
                                                                   form.ShowOnStartup, "", false));
                        // Leaving the loop here is the only way to reach the return of true.
                        break;
                    }

                    MessageBox.Show(Translator.Tr("Attachment already exists"),
                            Translator.Tr("Selected file is already added to the project"), MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                }
                catch (Exception ex)
                {
                    // Exceptions, for example from Path.GetFullPath on an invalid path, are shown,
                    // and the dialog is offered again.
                    MessageBox.Show(Translator.Tr("Invalid attachment file"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }

            return true;
        }

        /// <summary>
        /// Base retranslation runs first, then the label is set to the translated word Attachments.
        /// </summary>
        public override void Retranslate()
        {
            base.Retranslate();
            Text = Translator.Tr("Attachments");
        }
    }
}

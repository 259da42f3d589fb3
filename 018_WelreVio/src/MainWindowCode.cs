/*
 * Handles the main window's HMI designer events and the loading of programs. The HMI handlers keep
 * the designer's toolbar and menu items, the controls window and the program's changed flag in
 * step with the designer document, and they create the panel and document lazily when asked for
 * them. Loading a new, initial, recent or chosen program goes through guards for a running
 * program, read-only mode and unsaved data. Loading a file clears the current program and checks
 * the project's version, asking the user where needed. It may update the project before loading
 * it, then records the file as recent, saves settings and may offer one startup attachment.
 */
namespace WelreVio
{
    using TallaRo;
    using TallaRo.ProgramEditor.Drawing;
    using WelreVio.BackwardCompatibility;
    using WelreVio.Controls.HMI;
    using WelreVio.Controls.ProgramEditor;
    using WelreVio.Execution;
    using WelreVio.Program;
    using WelreVio.Source.MainWindow;
    using ZENLEVIO.Common;
    using ZENLEVIO.Forms;
    using HMI.Design;
    using SearchEngine;
    using SkinSoft.VisualStyler;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using TD.SandDock;
    using MessageBox = ZENLEVIO.Forms.MessageBox;
    using AVSSettings = WelreVio.DRAMEVANSettings;
    using ConnectionEventArgs = WelreVio.Program.ConnectionEventArgs;

    public partial class MainWindow
{
    /// <summary>
    /// The port whose parent macro is set gets shown, with the source end checked first. If neither
    /// end lies inside a macro, nothing is shown or highlighted.
    /// </summary>
    private void HmiPanel_NavigateToConnectionRequested(object sender, ConnectionEventArgs e)
    {
        if (e.Connection.SourcePort.ParentMacro != null)
        {
            this.ShowPort(e.Connection.SourcePort, null);
            this.macrofiltersNavigator.HighlightConnection(e.Connection);
        }
        else if (e.Connection.DestinationPort.ParentMacro != null)
        {
            this.ShowPort(e.Connection.DestinationPort, null);
            this.macrofiltersNavigator.HighlightConnection(e.Connection);
        }
    }

    /// <summary>
    /// Only a change to the modified state marks the program as changed. A change back to
    /// unmodified leaves the program's changed flag as it is.
    /// </summary>
    private void HMIDesigner_DesignModifiedChanged(object sender, EventArgs e)
    {
        if (this.hmiPanel.Designer.IsDesignModified)
        {
            this.MarkProgramAsChanged();
        }
    }

    /// <summary>
    /// Event triggered after changing current IsActive state of <see cref="HMIPreviewDocument"/> object.
    /// </summary>
    private void hmiDocument_IsActiveChanged(object sender, EventArgs e)
    {
        bool isActive = this.hmiDocument.IsActive;
        // Comparing against the menu item's Checked state skips the updates when they already
        // match the document. For example, a second activation while the item is checked does not
        // reopen the controls window.
        if (isActive != this.hmiDesginerToolStripMenuItem.Checked)
        {
            this.hmiControlsToolStripMenuItem.Enabled = isActive;
            this.hmiDesginerToolStripButton.Checked = isActive;
            this.hmiDesginerToolStripMenuItem.Checked = isActive;
            if (isActive)
            {
                // Keeps the HMI controls window open exactly while the designer document is
                // active.
                this.hmiControlsWindow.Open(WindowOpenMethod.OnScreenSelect);
            }
            else
            {
                this.hmiControlsWindow.Close();
            }
        }
    }

    /// <summary>
    /// Enables or disables buttons that switch to HMI Designer, preview HMI mode preview etc.
    /// </summary>
    private void UpdateHMIDesignerEnableState()
    {
        bool enableHmiButtons;
        // When the program has not started, the buttons are enabled. In every execution state they
        // are enabled only if the HMI panel already exists. Any other status disables them.
        switch (this.ApplicationStatus)
        {
            case ApplicationStatus.NotStarted:
                enableHmiButtons = true;
                break;

            case ApplicationStatus.Iterating:
            case ApplicationStatus.SteppingInto:
            case ApplicationStatus.Running:
            case ApplicationStatus.RerunningFilter:
            case ApplicationStatus.Pausing:
            case ApplicationStatus.Paused:
            case ApplicationStatus.SteppingOver:
            case ApplicationStatus.SteppingOut:
                enableHmiButtons = this.hmiPanel != null;
                break;

            default:
                enableHmiButtons = false;
                break;
        }

        // Only the designer toggles also need an unlocked data previews layout. For example, with
        // status Running, an existing panel and a locked layout, the designer button and menu item
        // are disabled while both preview mode items stay enabled.
        bool enableDesigningForm = !this.dataPreviewsPanel.IsLayoutLocked;

        this.hmiDesginerToolStripButton.Enabled = enableHmiButtons && enableDesigningForm;
        this.hmiDesginerToolStripMenuItem.Enabled = enableHmiButtons && enableDesigningForm;
        this.hmiPreviewModeToolStripMenuItem.Enabled = enableHmiButtons;
        this.hmiPreviewModeToolStripButton.Enabled = enableHmiButtons;
    }

    HMIPanel IHMIServiceProvider.GetPanel()
    {
        // The panel is created on first request, so callers never have to initialise it
        // themselves.
        if (this.hmiPanel == null)
        {
            this.initHmiPanel();
        }

        return this.hmiPanel;
    }

    HMIPreviewDocument IHMIServiceProvider.GetDocument()
    {
        // Initialisation also runs when the panel exists but the document does not, so a missing
        // document is rebuilt as well.
        if (this.hmiPanel == null || this.hmiDocument == null)
        {
            this.initHmiPanel();
        }

        return this.hmiDocument;
    }

    private void NewProgram()
    {
        // Each guard returns silently, in this order: the running program must stop, the navigator
        // must not be read-only, and unsaved data must be resolved.
        if (!this.RequestProgramStop())
        {
            return;
        }

        if (this.macrofiltersNavigator.Readonly)
        {
            return;
        }

        bool requestFailed;
        this.CheckForUnsavedData(out requestFailed);
        if (requestFailed)
        {
            return;
        }

        // A non-empty header is the only sign that changing the directory failed. An empty header
        // means loading can go on.
        string externalExceptionErrortMessageHeader = string.Empty;
        string externalExceptionMessage = string.Empty;
        try
        {
            // If the examples directory does not exist, the current directory stays unchanged and
            // a new program is still loaded.
            if (Directory.Exists(AVSSettings.ExamplesDirectory))
            {
                Directory.SetCurrentDirectory(AVSSettings.ExamplesDirectory);
            }
        }
        catch (UnauthorizedAccessException ex)
        {
            // Access errors get a header naming the directory. Any other exception gets a generic
            // header. Either way the message is kept for the log and the dialog.
            externalExceptionErrortMessageHeader = Translator.Tr("Check access to {0}", AVSSettings.ExamplesDirectory);
            externalExceptionMessage = ex.Message;
        }
        catch (Exception ex)
        {
            externalExceptionErrortMessageHeader = Translator.Tr("Check Environment Variables and try to restart WelreVio environment.");
            externalExceptionMessage = ex.Message;
        }

        if (!string.IsNullOrEmpty(externalExceptionErrortMessageHeader))
        {
            // The log gets the header and the message joined with no separator, while the dialog
            // puts them on separate lines.
            Log.Instance.WriteMessage(TallaRo.LogLevel.Error, externalExceptionErrortMessageHeader + externalExceptionMessage, null);
            MessageBox.Show(
                Translator.Tr("Cannot create new project"),
                externalExceptionErrortMessageHeader + Environment.NewLine + externalExceptionMessage,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            return;
        }

        this.LoadNewProgram();
    }

    public void PrepareToLoadInitialProgram()
    {
        // Loads an empty program directly, skipping NewProgram's stop, read-only and unsaved-data
        // checks as well as its directory change.
        this.LoadNewProgram();
    }

    /// <summary>
    /// Loading program from file passed as command line argument, if any is passed. If no argument is passed file recently saved is loaded.
    /// If none of recently saved files exists, FiltersCatalog window is brought front.
    /// </summary>
    public void LoadInitialProgram(string[] args)
    {
        // Only the first argument is used, and any further arguments are ignored. A first argument
        // naming a file that does not exist falls through to the auto-load or catalog branches.
        if (args.Length != 0 && File.Exists(args[0]))
        {
            FileInfo fileInfo = new FileInfo(args[0]);
            this.LoadProgramsFromFile(fileInfo.FullName);
            // The resolved full path is recorded as the last directory, not the raw argument.
            this.SetLastDir(fileInfo.FullName, RecentDirType.Program);
            Log.Instance.WriteMessage(TallaRo.LogLevel.Info, "Opened ZenvaTec with file: " + args[0] + " [" + fileInfo.FullName + "]", null);
        }
        else if (AVSSettings.Instance.Options.AutoLoad && AVSSettings.Instance.HasRecentFiles)
        {
            // The most recent file goes through LoadRecentlySaved, so its read-only and
            // unsaved-data checks still apply.
            this.LoadRecentlySaved(AVSSettings.Instance.GetVeryRecentFile());
        }
        else
        {
            this.BringFiltersCatalogToFront();
        }
    }

    private void LoadRecentlySaved(string fileName)
    {
        if (this.macrofiltersNavigator.Readonly)
        {
            return;
        }

        bool requestFailed;
        this.CheckForUnsavedData(out requestFailed);
        if (requestFailed == false)
        {
            if (File.Exists(fileName))
            {
                this.LoadProgramsFromFile(fileName);
            }
            else
            {
                // A missing file is removed from the recent list before the error is shown, so it
                // is not offered again.
                AVSSettings.Instance.RemoveRecentFile(fileName);
                MessageBox.Show(
                    this,
                    string.Empty,
                    Translator.Tr("Cannot load program"),
                    Translator.Tr("Given file does not exist: {0}", fileName),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    /// Updates loading progress bar.
    /// </summary>
    private void SetLoadProgress(int percentage, string info)
    {
        this.executionStatusBar.SetProgress(percentage, info);
    }

    private void TryToCollectSomeMemory()
    {
        // Performs a forced, blocking, compacting collection of all generations.
        // WaitForFullGCComplete is skipped when the Mono.Runtime type can be found. Waiting for
        // finalizers and then collecting again reclaims the objects released by those finalizers.
        GC.Collect(2, GCCollectionMode.Forced, true, true);
        if (Type.GetType("Mono.Runtime") == null) GC.WaitForFullGCComplete();
        GC.WaitForPendingFinalizers();
        GC.Collect();
    }

    /// <summary>
    /// Loads program from file, it also performs program update if needed.
    /// </summary>
    private void LoadProgramsFromFile(string fileName)
    {
        // When called off the UI thread, the call is sent synchronously to the UI context, which
        // blocks until the load finishes, and this invocation ends there.
        if (this.InvokeRequired)
        {
            this.uiContext.Send(fn => this.LoadProgramsFromFile((string)fn), fileName);
            return;
        }

        this.SetLoadProgress(0, string.Empty);
        this.executionStatusBar.ShowProgress = true;
        this.SetWaitCursor();
        this.SetLoadProgress(0, Translator.Tr("Loading..."));
        // Forces a repaint so that the progress bar and the wait cursor show before the long load
        // blocks the UI thread.
        this.Update();
        try
        {
            if (this.programModel != null)
            {
                this.programModel.ResetExecutionState();
            }

            // The current program is replaced by an empty one before the file is read. The project
            // file manager stays disabled until the finally block re-enables it.
            this.LoadNewProgram();
            this.projectFileManager.Enabled = false;

            this.InternalUpdateAndLoadProgramsFromFile(fileName);
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, string.Empty, Translator.Tr("Cannot load program"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);

            // Only failures other than LoadingProgramException and InvalidEditionException lead to
            // a second empty program. The UI reset in the finally block runs in every case.
            bool needToLoadEmptyProgram = !(ex is LoadingProgramException) &&
                                          !(ex is InvalidEditionException);

            if (needToLoadEmptyProgram)
            {
                this.LoadNewProgram();
            }

            return;
        }
        finally
        {
            this.projectFileManager.Enabled = true;
            this.executionStatusBar.ShowProgress = false;
            this.SetDefaultCursor(false);

            // Runs after success, failure or a cancelled prompt alike, so the status always ends
            // as NotStarted.
            this.ApplicationStatus = ApplicationStatus.NotStarted;
        }

        // A failed load returns from the catch block, so the settings save, the collection and the
        // attachment prompt follow only when no exception escaped. A cancelled version prompt
        // counts as such a case.
        AVSSettings.Save();
        this.TryToCollectSomeMemory();
        if (this.programModel.HasAttachmentsModule && AVSSettings.Instance.Options.DisabledDialogsSettings.NotifyAboutExampleDescription)
        {
            // Only URL attachments marked to show on startup qualify. The break at the end of the
            // loop means at most the first one is offered.
            IEnumerable<Attachment> attachments = this.programModel.Attachments.Files.Where(
                    attachment => attachment.ShowOnStartup && attachment.Type == AttachmentType.Url);
            foreach (Attachment attachment in attachments)
            {
                string message;
                if (!string.IsNullOrEmpty(attachment.Message))
                {
                    // Each '#' in a custom message becomes a line break. The default text appends
                    // the {URL} placeholder after translation, so translation never touches it.
                    message = attachment.Message.Replace("#", Environment.NewLine);
                }
                else
                {
                    message = Translator.Tr("Project is trying to open a website: \n\n") + "{URL}";
                }
                message = message.Replace("{URL}", attachment.GetUrlToLocalhost());
                message = message.Replace("{ExampleText}", Translator.Tr("This project has detailed documentation which can help you understand basic concepts of WelreVio."));
                MessageBoxParameters messageBoxWindow = new MessageBoxParameters
                {
                    Owner = this,
                    Header = Translator.Tr("Do you want to open an attachment?"),
                    Message = message,
                    CheckboxText = Translator.Tr("Do not show this window again."),
                    Buttons = MessageBoxButtons.YesNo,
                    Icon = MessageBoxIcon.Question
                };

                var result = MessageBox.ShowCustom(messageBoxWindow);
                if (result == DialogResult.Yes)
                {
                    TallaRoAttachmentRunner.Run(attachment);
                }

                // Ticking the checkbox turns off later prompts whether the user answered Yes or
                // No.
                if (messageBoxWindow.CheckboxChecked)
                {
                    AVSSettings.Instance.Options.DisabledDialogsSettings.NotifyAboutExampleDescription = false;
                }

                break;
            }
        }
    }

    /// <summary>
    /// This method will check whether project is saved with AVS version lower than current version and if so, user will be
    /// asked for permission to update project. If user agrees to update, project is updated and loaded.
    /// If user wants to load old project without updating, such project is loaded.
    /// </summary>
    private void InternalUpdateAndLoadProgramsFromFile(string fileName)
    {
        // Stays null unless version testing throws an UpgradeException. It feeds the Details of
        // the Unknown dialog.
        string analyzeErrorDetails = null;

        this.SetLoadProgress(0, Translator.Tr("Retrieving project version..."));

        ProjectCondition projectCondition;
        // InvalidEditionException is rethrown, so LoadProgramsFromFile shows it and skips
        // reloading an empty program. An UpgradeException keeps its message as details. Any other
        // failure becomes Unknown with no details.
        try
        {
            projectCondition = ProgramUpdater.TestProjectVersion(fileName);
            Log.Instance.DiscardRecentMessages();
        }
        catch (InvalidEditionException)
        {
            throw;
        }
        catch (UpgradeException ex)
        {
            projectCondition = ProjectCondition.Unknown;
            analyzeErrorDetails = ex.Message;
        }
        catch
        {
            projectCondition = ProjectCondition.Unknown;
        }

        bool updateProject;
        // Only a Cancel in the Unknown case clears this flag. The other Cancels return at once,
        // which skips AddRecentFile, while a cancelled Unknown still reaches it.
        bool tryToLoadAnyway = true;

        switch (projectCondition)
        {
            case ProjectCondition.UpToDate:
                updateProject = false;
                break;

            case ProjectCondition.OutdatedDataFiles:
                // For outdated data files, incompatible projects and projects from a newer
                // version, OK loads the file as it is. Cancel returns before anything is loaded or
                // recorded.
                if (MessageBox.ShowCustom(new MessageBoxParameters
                {
                    Header = Translator.Tr("Do you want to open incompatible project?"),
                    Message = Translator.Tr("Project is saved with an older WelreVio version and " +
                                            "references incompatible data files that cannot be updated. " +
                                            "Some of the external data may have been discarded in the loaded project."),
                    Buttons = MessageBoxButtons.OKCancel,
                    Icon = MessageBoxIcon.Warning,
                    CustomOKText = Translator.Tr("&Open")
                }) == DialogResult.Cancel)
                {
                    return;
                }

                updateProject = false;
                break;

            case ProjectCondition.Incompatible:
                if (MessageBox.ShowCustom(new MessageBoxParameters
                {
                    Header = Translator.Tr("Do you want to open incompatible project?"),
                    Message = Translator.Tr("Project is saved with an older WelreVio version and some of its parts may be incompatible in current version."),
                    Buttons = MessageBoxButtons.OKCancel,
                    Icon = MessageBoxIcon.Warning,
                    CustomOKText = Translator.Tr("&Open")
                }) == DialogResult.Cancel)
                {
                    return;
                }

                updateProject = false;
                break;

            case ProjectCondition.Updatable:
                DialogResult dialogResult = MessageBox.ShowCustom(new MessageBoxParameters
                {
                    Owner = this,
                    Header = Translator.Tr("Do you want to open incompatible project?"),
                    Message = Translator.Tr("Project is saved with an older WelreVio version and some of its parts may need to be updated."),
                    CustomYesText = Translator.Tr("&Update"),
                    CustomNoText = Translator.Tr("&Skip updating"),
                    Buttons = MessageBoxButtons.YesNoCancel,
                    Icon = MessageBoxIcon.Warning
                });

                // Yes updates the project, No loads it unchanged, and Cancel or any other result
                // returns without loading.
                switch (dialogResult)
                {
                    case DialogResult.Yes:
                        updateProject = true;
                        break;

                    case DialogResult.No:
                        updateProject = false;
                        break;

                    case DialogResult.Cancel:
                    default:
                        return;
                }
                break;

            case ProjectCondition.FromFuture:
                if (MessageBox.ShowCustom(new MessageBoxParameters
                {
                    Header = Translator.Tr("Do you want to open incompatible project?"),
                    Message = Translator.Tr("Project is saved with a newer WelreVio version and some of its parts may be incompatible in current version."),
                    Buttons = MessageBoxButtons.OKCancel,
                    Icon = MessageBoxIcon.Warning,
                    CustomOKText = Translator.Tr("&Open")
                }) == DialogResult.Cancel)
                {
                    return;
                }

                updateProject = false;
                break;

            case ProjectCondition.Unknown:
            default:
                {
                    // Here OK loads the project unchanged. Cancel skips loading but falls through
                    // to the end, so the file is still added to recent files.
                    DialogResult broernProjectDialogResult = MessageBox.ShowCustom(new MessageBoxParameters
                    {
                        Header = Translator.Tr("Do you want to open incompatible project?"),
                        Message = Translator.Tr("An error occurred during analyzing the project."),
                        Details = analyzeErrorDetails,
                        Buttons = MessageBoxButtons.OKCancel,
                        Icon = MessageBoxIcon.Error,
                        CustomOKText = Translator.Tr("&Open")
                    });
                    updateProject = false;
                    if (broernProjectDialogResult == DialogResult.Cancel)
                    {
                        tryToLoadAnyway = false;
                    }

                    break;
                }
        }

        if (updateProject)
        {
            this.SetLoadProgress(5, Translator.Tr("Updating the project..."));
            // The update runs in a modal form. Only an OK result loads the updated file; anything
            // else returns without loading or adding a recent file.
            using (UpdateForm updateForm = new UpdateForm())
            {
                updateForm.BeginUpdateProject(fileName);
                if (updateForm.ShowDialog(this) == DialogResult.OK)
                {
                    this.InternalLoadProgramsFromFile(updateForm.UpdatedProjectFileName);

                    // When the updater wrote a different file, that file is loaded. The original
                    // name still becomes the current program name and the current directory's
                    // file, and the program is marked changed. The updated file's directory is
                    // kept in lastUpdatedProjectDir.
                    if (updateForm.UpdatedProjectFileName != fileName)
                    {
                        this.SetLastDir(fileName, RecentDirType.Program);
                        this.currentProgramFileName = fileName;
                        Directory.SetCurrentDirectory(Path.GetDirectoryName(fileName));
                        this.MarkProgramAsChanged();
                        this.lastUpdatedProjectDir = Path.GetDirectoryName(updateForm.UpdatedProjectFileName);
                        if (this.programModel != null)
                        {
                            // Searches for the first filter instance whose type name contains
                            // "LoadObject" and that has at least one connected input. The flag
                            // stops the outer loop too, so the warning appears at most once.
                            bool loadingInstanceFound = false;
                            foreach (var macrofilter in this.programModel.AllMacrofilters)
                            {
                                if (true == loadingInstanceFound)
                                {
                                    break;
                                }

                                foreach (var instance in MacrofilterHelper.EnumerateInstances(macrofilter, false))
                                {
                                    if (instance.FilterType.Name.Contains("LoadObject"))
                                    {
                                        if (instance.Inputs.Any(input => input.IsConnected == true))
                                        {
                                            loadingInstanceFound = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (loadingInstanceFound == true)
                            {
                                MessageBox.Show(Translator.Tr("Incompatible external data"), Translator.Tr("Project has been updated successfully but there may still exist some incompatible external files loaded in the LoadObject filter instances. Please revise loaded data in the project."), 
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                    else
                    {
                        // When the update kept the same file name, no separate updated directory
                        // is remembered.
                        this.lastUpdatedProjectDir = string.Empty;
                    }
                }
                else
                {
                    return;
                }
            }
        }
        else if (tryToLoadAnyway)
        {
            // Loading without an update also clears any directory remembered from an earlier
            // update.
            this.InternalLoadProgramsFromFile(fileName);
            this.lastUpdatedProjectDir = string.Empty;
        }

        // Always records the original file name, even when the loaded program came from a
        // different updated file.
        AVSSettings.Instance.AddRecentFile(fileName);
    }
}
}

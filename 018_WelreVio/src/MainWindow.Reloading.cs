/*
 * Builds project XML for a program, reloads the current program and filter libraries when files
 * change on disk, asks about unsaved work, and exports the whole program as one encrypted binary.
 * Watcher events on the Filters folder queue DLL paths into a shared list under fileChangesLocker
 * and restart a 2.5 second timer. The timer tick drains that list and asks about each file before
 * reloading or unloading it. Reloads that must drop the program first call
 * CreateProgramRestorePoint, which saves it and records its file name, and then RestoreLastProgram
 * loads it back and clears that state. Handlers that can run off the UI thread marshal onto it
 * with Invoke or BeginInvoke before touching the form.
 */
namespace WelreVio
{
    using WelreVio.Source.MainWindow;
    using SkinSoft.VisualStyler;
    using System;
    using String = System.String;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using Garmetra;
    using WelreVio.CodeGeneration;
    using WelreVio.Controls.ProgramEditor;
    using WelreVio.Execution;
    using WelreVio.Program;
    using WelreVio.Properties;
    using WelreVio.Repository;
    using WelreVio.Toolbox;
    using ZENLEVIO.Common;
    using ZENLEVIO.Controls;
    using ZENLEVIO.Forms;
    using Garmetra = global::Garmetra;
    using Microsoft.Win32;
    using System.Globalization;
    using System.Text;
    using MessageBox = ZENLEVIO.Forms.MessageBox;
    using Timer = System.Windows.Forms.Timer;

    public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        /// <summary>
        /// Builds the project document in memory and does not save it. The Name attribute is the
        /// file name without its extension, so "C:\p\Foo.avproj" gives "Foo", and the Files entries
        /// reuse that name. With includeDesignElements false, only runtime data is written (code
        /// generator and library settings, Program, View, HMI, Attachments and
        /// ExcludeFromGeneratedCode are left out), which is the form ExportWholeProgram embeds. Its
        /// only side effect is creating missing module folders in design mode.
        /// </summary>
        private XmlDocument CreateProjectFile(string projectFilePath, ProgramModel programModel, bool includeDesignElements)
        {
            XmlDocument document = new XmlDocument();
            XmlNode xnProject = document.CreateElement("TallaRoProject");
            document.AppendChild(xnProject);

            XmlAttribute xAttrName = document.CreateAttribute("Name");
            string programName = Path.GetFileNameWithoutExtension(projectFilePath);
            xAttrName.Value = programName;
            xnProject.Attributes.Append(xAttrName);

            XmlAttribute xAttrVersion;
            {
                xAttrVersion = document.CreateAttribute("Version");
                xAttrVersion.Value = ProgramModel.CreateGarmetraProgramVersion();
                xnProject.Attributes.Append(xAttrVersion);
            }

            {
                XmlAttribute xAttrRevision = document.CreateAttribute("Revision");
                // Revision is the fourth part of Application.ProductVersion, so "5.3.1.1234" gives
                // "1234". The Version constructor throws if the product version does not parse.
                xAttrRevision.Value = new Version(Application.ProductVersion).Revision.ToString();
                xnProject.Attributes.Append(xAttrRevision);
            }


            XmlAttribute productAttr = document.CreateAttribute("Product");
            productAttr.Value = "OpenCV";
            xnProject.Attributes.Append(productAttr);

            {
                //Add program entry point name to the project file.
                XmlAttribute xAttrFirstPro = document.CreateAttribute("StartUpProgramName");
                // Requires programModel.StartMacrofilter to be non-null, since its Name is read
                // directly.
                xAttrFirstPro.Value = programModel.StartMacrofilter.Name;
                xnProject.Attributes.Append(xAttrFirstPro);
            }

            if (includeDesignElements && codeGeneratorSettings != null)
            {
                XmlElement elCodeGeneratorSettings = document.CreateElement("CodeGeneratorSettings");
                codeGeneratorSettings.SaveTo(elCodeGeneratorSettings);
                // The element is attached only if it has child nodes after SaveTo, so settings
                // with nothing to save leave no element in the file.
                if (!elCodeGeneratorSettings.IsEmpty)
                {
                    xnProject.AppendChild(elCodeGeneratorSettings);
                }
            }
            // The settings are serialized to a string and then parsed again with ReadNode, so the
            // result is a node owned by this document and can be appended to it.
            if (includeDesignElements && !libraryGenerationSettings.IsDefault)
            {
                using (var stringWriter = new StringWriter())
                {
                    // The XML declaration is left out so that the string holds only the settings
                    // element for ReadNode to read.
                    using (var writer = System.Xml.XmlWriter.Create(stringWriter, new System.Xml.XmlWriterSettings()
                    {
                        OmitXmlDeclaration = true,
                    }))
                    {
                        var xm = new System.Xml.Serialization.XmlSerializerNamespaces();
                        // Mapping the empty prefix to the empty namespace stops XmlSerializer from
                        // adding its default xsi and xsd namespace declarations to the element.
                        xm.Add(String.Empty, String.Empty);
                        new System.Xml.Serialization.XmlSerializer(typeof(TallaRo.MRI.Generator.LibraryGenerationSettings)).
                            Serialize(writer, libraryGenerationSettings, xm);
                    }
                    using (System.IO.StringReader xmlText = new System.IO.StringReader(stringWriter.ToString()))
                    {
                        using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(xmlText))
                        {
                            xnProject.AppendChild(document.ReadNode(reader));
                        }
                    }
                }
            }
            // Unlike the two settings blocks above, this is written whether or not design elements
            // are included, so exported binaries carry it too.
            if (runtimeExecutableSettings != null)
            {
                XmlElement elRuntimeExecutableSettings = document.CreateElement("RuntimeExecutableSettings");
                runtimeExecutableSettings.SaveTo(elRuntimeExecutableSettings);
                if (!elRuntimeExecutableSettings.IsEmpty)
                {
                    xnProject.AppendChild(elRuntimeExecutableSettings);
                }
            }

            XmlElement xnFiles = document.CreateElement("Files");
            {
                if (includeDesignElements)
                {
                    {
                        XmlElement xnProgram = document.CreateElement("Program");
                        // The comparison is ordinal and case-sensitive: "Foo.avlite" gives
                        // "Foo.avbin", but "Foo.AVLITE" and any other extension give "Foo.avcode".
                        string pathExt = Path.GetExtension(projectFilePath).Equals(".avlite") ? ".avbin" : ".avcode";
                        xnProgram.SetAttribute("Path", programName + pathExt);
                        // These flag attributes are written only when true, so a missing attribute
                        // means false.
                        if (programModel.MainModule.ExcludeFromGeneratedCode)
                            xnProgram.SetAttribute("ExcludeFromGeneratedCode", programModel.MainModule.ExcludeFromGeneratedCode.ToString(CultureInfo.InvariantCulture));
                        xnFiles.AppendChild(xnProgram);
                    }

                    {
                        XmlElement xnView = document.CreateElement("View");
                        xnView.SetAttribute("Path", programName + ".avview");
                        xnFiles.AppendChild(xnView);
                    }
                    // The HMI entry is written only when a panel exists and its designer has
                    // content.
                    if (hmiPanel != null && !hmiPanel.Designer.IsEmpty)
                    {
                        XmlElement xnHmi = document.CreateElement("HMI");
                        xnHmi.SetAttribute("Path", programName + ".avhmi");
                        xnFiles.AppendChild(xnHmi);
                    }

                    // Creates any missing folder for each module path; relative paths resolve
                    // against the current directory. A failure is logged rather than thrown, so
                    // the document is still built.
                    foreach (ProgramModule macrofilterModule in programModel.Modules)
                    {
                        var dirName = Path.GetDirectoryName(Path.GetFullPath(macrofilterModule.Path));
                        if (dirName != null && !Directory.Exists(dirName))
                        {
                            try
                            {
                                Directory.CreateDirectory(dirName);
                            }
                            catch (Exception)
                            {
                                Log.Instance.WriteMessage(TallaRo.LogLevel.Error, Translator.Tr("Cannot create folder: {0}", dirName),
                                    null);
                            }
                        }
                    }
                    // The Attachments element goes directly under the project root, not under
                    // Files. Any type other than File is written as "url", and Deploy and Message
                    // appear only when set.
                    if (programModel.HasAttachmentsModule)
                    {
                        XmlElement attachmentsEl = document.CreateElement("Attachments");
                        foreach (var file in programModel.Attachments.Files)
                        {
                            XmlElement el = document.CreateElement("File");
                            el.SetAttribute("Path", file.FileName);
                            el.SetAttribute("ShowOnStartup", file.ShowOnStartup.ToString().ToLower());
                            el.SetAttribute("Type", file.Type == AttachmentType.File ? "file" : "url");
                            el.SetAttribute("Name", file.Name);
                            if (file.Deploy)
                            {
                                el.SetAttribute("Deploy", "true");
                            }
                            if (!string.IsNullOrEmpty(file.Message))
                            {
                                el.SetAttribute("Message", file.Message);
                            }
                            attachmentsEl.AppendChild(el);
                        }
                        xnProject.AppendChild(attachmentsEl);
                    }
                }

                // Lib entries are written in both modes, with each module path stored exactly as
                // held by the module.
                foreach (ProgramModule macrofilterModule in programModel.Modules)
                {
                    XmlElement xnLib = document.CreateElement("Lib");
                    xnLib.SetAttribute("Path", macrofilterModule.Path);
                    if (macrofilterModule.ExcludeFromExecutable)
                        xnLib.SetAttribute("ExcludeFromExecutable", macrofilterModule.ExcludeFromExecutable.ToString(CultureInfo.InvariantCulture));
                    if (includeDesignElements &&
                        macrofilterModule.ExcludeFromGeneratedCode)
                        xnLib.SetAttribute("ExcludeFromGeneratedCode", macrofilterModule.ExcludeFromGeneratedCode.ToString(CultureInfo.InvariantCulture));
                    xnFiles.AppendChild(xnLib);
                }

                // Local user filter library entries are built relative to the folder that holds
                // the project file.
                if (localUserFiltersManager.LocalUserFiltersLibraries.Count > 0)
                {
                    string path = Path.GetDirectoryName(projectFilePath);
                    foreach (var userFiltersLibraryDescription in localUserFiltersManager.GetLocalUserFiltersLibrariesInfosForAvproj(path, includeDesignElements))
                    {
                        xnFiles.AppendChild(userFiltersLibraryDescription.ToXmlElement(document, includeDesignElements));
                    }
                }
            }

            // Files is omitted when it got no children, for example an export with no modules and
            // no local user filter libraries.
            if (!xnFiles.IsEmpty)
            {
                xnProject.AppendChild(xnFiles);
            }

            return document;
        }

        #region Reloading time control

        /// <summary>
        /// Returns true when the caller may go on to reload. _programToRestore is cleared first, so
        /// any early return leaves RestoreLastProgram with nothing to do. Stopping the program and
        /// then confirming the save prompt are both required to continue.
        /// </summary>
        private bool CreateProgramRestorePoint()
        {
            _programToRestore = string.Empty;
            if (!RequestProgramStop())
            {
                return false;
            }

            MessageBoxParameters messageParamsProjectFilesChanged = new MessageBoxParameters()
            {
                Owner = this,
                Header = Translator.Tr("Do you want to save the program?"),
                Message = Translator.Tr("Library contains user defined types. To perform this operation we need to reload current program."),
                CustomOKText = Translator.Tr("&Save"),
                Buttons = MessageBoxButtons.OKCancel,
                Icon = MessageBoxIcon.Warning
            };
            if (MessageBox.ShowCustom(messageParamsProjectFilesChanged) != DialogResult.OK)
            {
                return false;
            }

            // An unchanged program still under the default name counts as success without saving
            // or unloading, and _programToRestore stays empty, so no reload follows.
            if (!IsProgramChanged
                && !string.IsNullOrEmpty(currentProgramFileName)
                && (currentProgramFileName == DefaultProgramName))
            {
                return true;
            }

            // A non-zero result from SaveProgram means the save did not complete, and the reload
            // is abandoned.
            if (SaveProgram() != 0)
            {
                return false;
            }

            // Without a file name after saving, there is no file to load the program back from.
            if (string.IsNullOrEmpty(currentProgramFileName))
            {
                return false;
            }
            // The name is recorded before LoadNewProgram replaces the current program, so
            // RestoreLastProgram can reopen it later.
            _programToRestore = currentProgramFileName;
            LoadNewProgram();
            return true;
        }

        /// <summary>
        /// Loads the file recorded by CreateProgramRestorePoint. If modules were listed to ignore,
        /// the program is marked changed afterwards. The finally block clears the ignore list and
        /// the recorded name even if loading throws, so a later call cannot reload a stale file.
        /// </summary>
        private void RestoreLastProgram()
        {
            if (string.IsNullOrEmpty(_programToRestore))
            {
                return;
            }

            try
            {
                LoadProgramsFromFile(_programToRestore);

                if (_modulesToIgnoreDuringReload.Count > 0)
                {
                    MarkProgramAsChanged();
                }
            }
            finally
            {
                _modulesToIgnoreDuringReload.Clear();
                _programToRestore = string.Empty;
            }
        }

        /// <summary>
        /// Returns false, with nothing reloaded, when the restore point is declined or fails. The
        /// ignore list is replaced only when modulesToIgnore is non-null, while the libraries to
        /// skip are passed on even when null. Both are set before RestoreLastProgram, which uses
        /// them while loading.
        /// </summary>
        private bool ReloadCurrentProgram(IEnumerable<string> modulesToIgnore = null, IEnumerable<string> userFitlerLibrariesToSkip = null)
        {
            if (CreateProgramRestorePoint())
            {
                if (modulesToIgnore != null)
                {
                    _modulesToIgnoreDuringReload.Clear();
                    _modulesToIgnoreDuringReload.AddRange(modulesToIgnore);
                }

                localUserFiltersManager.SetLibrariesToSkipDuringLoad(userFitlerLibrariesToSkip);

                RestoreLastProgram();
                return true;
            }

            return false;
        }

        #endregion
        #region User libraries watchers

        /// <summary>
        /// Creates the stopped debounce timer whose Tick runs ReloadLibraryDelayed, and a watcher
        /// for the Filters folder beside the executable.
        /// </summary>
        private void PrepareWatchers()
        {
            reloadTimer = new Timer();
            reloadTimer.Stop();
            reloadTimer.Tick += ReloadLibraryDelayed;

            // A watcher for a folder that does not exist is returned with no path and no handlers.
            // For a folder that exists, it watches only *.dll files, handles Changed, Created and
            // Deleted but not renames, and starts with events disabled.
            Func<string, FileSystemWatcher> prepareWatcher = directory =>
            {
                FileSystemWatcher watcher = new FileSystemWatcher();
                if (System.IO.Directory.Exists(directory))
                {
                    watcher.Path = directory;
                    watcher.EnableRaisingEvents = false;
                    watcher.Filter = "*.dll";
                    watcher.Changed += FiltersRepoWatcher_Changed;
                    watcher.Created += FiltersRepoWatcher_Changed;
                    watcher.Deleted += FiltersRepoWatcher_Changed;
                }
                return watcher;
            };

            internalFiltersRepoWatcher = prepareWatcher(Path.Combine(Application.StartupPath, "Filters"));
        }

        /// <summary>
        /// File modification gives weird results, so we delay it a bit and we restart the process
        /// if there is any new modification.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReloadLibraryDelayed(object sender, EventArgs e)
        {
            // The timer is stopped so that one tick handles the whole queued batch. Each loop pass
            // peeks at the first change under the lock and shows its prompt with the lock
            // released. It then takes the lock again to remove the change and act on it.
            reloadTimer.Stop();

            while (true)
            {
                Tuple<FileSystemWatcher, string> change;
                lock (fileChangesLocker)
                {
                    if (fileChanges.Count == 0)
                    {
                        break;
                    }

                    change = fileChanges[0];
                }

                var prompt = PromptForLibraryReload(change.Item2);

                lock (fileChangesLocker)
                {
                    if (change.Item1 != null)
                    {
                        try
                        {
                            // Events are suppressed while the file is briefly opened, and any
                            // error from opening it, such as a missing or locked file, is ignored.
                            // The finally block turns events on whatever their earlier state,
                            // including a watcher that PrepareWatchers left disabled.
                            change.Item1.EnableRaisingEvents = false;
                            using (new FileStream(change.Item2, FileMode.Open))
                            {
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            change.Item1.EnableRaisingEvents = true;
                        }
                    }

                    // If the change is no longer in the list, the loop ends instead of repeating
                    // the same entry.
                    if (!fileChanges.Remove(change))
                    {
                        break;
                    }

                    if (prompt)
                    {
                        // If the program refuses to stop, the loop ends and the remaining changes
                        // stay queued until the timer runs again.
                        if (!RequestProgramStop())
                        {
                            break;
                        }

                        // The same queue entry is reloaded if the file still exists and unloaded
                        // if it was deleted.
                        if (File.Exists(change.Item2))
                        {
                            ReloadGlobalUserFiltersLibrary(change.Item2);
                        }
                        else
                        {
                            UnloadGlobalUserFiltersLibrary(change.Item2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marshals onto the UI thread synchronously. Only a library whose LoadedDllFullPath equals
        /// the reported path is reloaded; an unmatched path does nothing after the prompt.
        /// </summary>
        private void userFiltersManager_UserFiltersLibraryChanged(object sender, UserFiltersLibraryEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<object, UserFiltersLibraryEventArgs>(userFiltersManager_UserFiltersLibraryChanged), sender, e);
                return;
            }

            if (PromptForLibraryReload(e.LibraryFullPath))
            {
                if (!RequestProgramStop())
                {
                    return;
                }

                UserFiltersLibraryInfo userFiltersLibInfo =
                    localUserFiltersManager.LocalUserFiltersLibraries.FirstOrDefault(l => l.LoadedDllFullPath == e.LibraryFullPath);

                if (userFiltersLibInfo != null)
                {
                    WaitForm wForm = new WaitForm("WelreVio", Translator.Tr("Reloading filter library..."));

                    wForm.SetPreferredScreen(Screen.FromControl(this));

                    // The wait dialog runs on its own thread because the UI thread is busy with
                    // the reload.
                    Thread formThread = new Thread(() => { wForm.ShowDialog(); });
                    formThread.Start();
                    localUserFiltersManager.ReloadUserFiltersLibrary(userFiltersLibInfo);
                    // Waiting until the dialog is shown before calling Close keeps the close from
                    // arriving before the dialog exists, which would leave the thread and Join
                    // blocked.
                    wForm.WaitForDialogShow();
                    wForm.Close();

                    formThread.Join();
                }
            }
        }

        /// <summary>
        /// A changed library path only marks the program as unsaved; nothing is reloaded.
        /// </summary>
        private void userFiltersManager_UserFiltersLibraryPathChanged(object sender, EventArgs e)
        {
            MarkProgramAsChanged();
        }

        private void localUserFiltersManager_LocalUserFiltersRepositoryModified(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<object, EventArgs>(localUserFiltersManager_LocalUserFiltersRepositoryModified), sender, e);
                return;
            }

            OnRepositoryModified();
        }

        /// <summary>
        /// Runs on the UI thread, using a synchronous Invoke when needed so the bool can be
        /// returned. If the file is missing and no library with that file name is loaded, it
        /// returns false without asking. An existing file gets a reload question and a missing one
        /// an unload question; only Yes returns true.
        /// </summary>
        private bool PromptForLibraryReload(string path)
        {
            if (InvokeRequired)
            {
                return (bool)Invoke(new Func<string, bool>(PromptForLibraryReload), path);
            }

            string libraryName = Path.GetFileName(path);

            bool doExist = File.Exists(path);
            if (!doExist && !FiltersLibraryLoader.IsLibaryLoaded(libraryName))
                return false;

            if (doExist)
            {
                MessageBoxParameters messageParamsLibRemoved = new MessageBoxParameters()
                {
                    Owner = this,
                    Header = Translator.Tr("Do you want to reload filter library?"),
                    Message = Translator.Tr("Filter library {0} has changed.", libraryName),
                    Buttons = MessageBoxButtons.YesNo,
                    Icon = MessageBoxIcon.Question,
                    CustomYesText = Translator.Tr("&Reload"),
                    CustomNoText = Translator.Tr("&Ignore")
                };

                return MessageBox.ShowCustom(messageParamsLibRemoved) == DialogResult.Yes;
            }
            else
            {
                MessageBoxParameters messageParamsLibRemoved = new MessageBoxParameters()
                {
                    Owner = this,
                    Header = Translator.Tr("Do you want to unload filter library?"),
                    Message = Translator.Tr("Filter library {0} has been removed from disk.", libraryName),
                    Buttons = MessageBoxButtons.YesNo,
                    Icon = MessageBoxIcon.Question,
                    CustomYesText = Translator.Tr("&Unload"),
                    CustomNoText = Translator.Tr("&Ignore")
                };

                return MessageBox.ShowCustom(messageParamsLibRemoved) == DialogResult.Yes;
            }
        }

        private void FiltersRepoWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Watcher events usually arrive on a worker thread, so they are moved to the UI thread
            // before the shared list and the timer are touched.
            if (e.ChangeType == WatcherChangeTypes.Created ||
                    e.ChangeType == WatcherChangeTypes.Changed ||
                    e.ChangeType == WatcherChangeTypes.Deleted)
            {
                if (InvokeRequired)
                {
                    Invoke(new FileSystemEventHandler(FiltersRepoWatcher_Changed), sender, e);
                    return;
                }

                string path = e.FullPath;
                lock (fileChangesLocker)
                {
                    // Paths are de-duplicated. A repeat event for a path already queued neither
                    // adds an entry nor restarts the timer, while each new path restarts the 2500
                    // ms wait. For example, a.dll at 0 s and b.dll at 1 s give one tick at about
                    // 3.5 s that handles both.
                    if (!fileChanges.Any(p => p.Item2 == path))
                    {
                        fileChanges.Add(new Tuple<FileSystemWatcher, string>(sender as FileSystemWatcher, path));
                        reloadTimer.Stop();
                        reloadTimer.Tag = sender;
                        reloadTimer.Interval = 2500;
                        reloadTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// The local library list is copied before UnloadAll so it can be loaded again afterwards.
        /// When user types exist, the program must first be saved and unloaded through a restore
        /// point, and declining that returns false with nothing unloaded. In that case the local
        /// libraries are not re-added one by one, and the program is reloaded from its file.
        /// </summary>
        private bool ReloadGlobalRepo()
        {
            Executor.ReleaseProgram();

            string repository = Path.Combine(Application.StartupPath, "Filters");

            List<UserFiltersLibraryInfo> libraries = new List<UserFiltersLibraryInfo>(localUserFiltersManager.LocalUserFiltersLibraries);

            bool doRevertReload = false;

            if (UserTypeRepository.HasUserTypes())
            {
                doRevertReload = true;
                if (!CreateProgramRestorePoint())
                {
                    return false;
                }
            }

            try
            {
                FiltersLibraryLoader.UnloadAll();
                FiltersLibraryLoader.LoadLibrariesFromDirectory(repository, false, true);
                if (!doRevertReload && libraries.Count > 0)
                {
                    foreach (UserFiltersLibraryInfo info in libraries)
                    {
                        localUserFiltersManager.TryToLoadNewLocalUserFiltersLibrary(info.InfoFromAvproj);
                    }
                }
            }
            finally
            {
                // The finally block refreshes the repository views and restores the program even
                // if loading the libraries throws.
                OnRepositoryModified();
                if (doRevertReload)
                {
                    RestoreLastProgram();
                }
            }

            return true;
        }

        /// <summary>
        /// Program state and the panels are refreshed only when a program exists. The toolbox is
        /// always rebuilt from a new hub over the native and custom repositories, using toolbox.xml
        /// in the application base folder.
        /// </summary>
        private void OnRepositoryModified()
        {
            if (programModel != null)
            {
                programModel.ResetExecutionState();
                programModel.SyncToRepositoryModification();

                dataPreviewsPanel.UpdateAllViews();
                LoadHints();
                RefreshPropertiesAndHelp();
            }

            RepositoriesHub repository =
                new RepositoriesHub(NativeFiltersRepository.Instance, CustomFiltersRepo.Instance);
            string toolboxPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "toolbox.xml");
            toolboxAndCatalog.LoadRepository(repository);
            toolboxAndCatalog.ReloadToolbox(repository, toolboxPath);
        }
        #endregion
        #region Project file

        private void ProjectFileChanged(object sender, ProjectFileManager.ProjectFileChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the dialog without blocking the calling thread until the user
                // answers.
                this.BeginInvoke(new MethodInvoker(
                    () => ProjectFileChangedImpl(sender, e)));
                return;
            }

            ProjectFileChangedImpl(sender, e);
        }

        private void ProjectFileNameRenamed(object sender, ProjectFileManager.ProjectFileRenamedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(
                    () => ProjectFileRenamedImpl(sender, e)));
                return;
            }

            ProjectFileRenamedImpl(sender, e);
        }

        /// <summary>
        /// Shows the renames described by the event as information only; nothing is reloaded.
        /// </summary>
        private void ProjectFileRenamedImpl(object sender, ProjectFileManager.ProjectFileRenamedEventArgs e)
        {
            MessageBox.Show(this, "",
                Translator.Tr("The following changes in file names occurred due to external actions"),
                e.GetDescription(),
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Yes stops the program and reloads it from its current file. No marks the program changed
        /// only when files were deleted. Any other result leaves everything as it is.
        /// </summary>
        private void ProjectFileChangedImpl(object sender, ProjectFileManager.ProjectFileChangedEventArgs e)
        {
            DialogResult result = ReloadChangedProjectFileDlg.DoShowDialog(this, projectFileManager, e);
            if (result == DialogResult.Yes)
            {
                if (!RequestProgramStop())
                {
                    return;
                }
                LoadProgramsFromFile(currentProgramFileName);
            }
            else if (result == DialogResult.No)
            {
                if (e.DeletedFiles.Any())
                {
                    MarkProgramAsChanged();
                }
            }
        }
        #endregion
        #region Saving data if needed

        /// <summary>
        /// Prompt for saving program and set cancelled to true if cancelled
        /// </summary>
        private void CheckForUnsavedData(out bool cancelled, IWin32Window parent = null)
        {
            // Inline edits are ended as abandoned first, and if they cannot end, the caller is
            // told to cancel. An unchanged program needs no prompt. Save sets cancelled only if
            // SaveProgram returns non-zero, Don't save continues without saving, and Cancel
            // cancels. The parent parameter only changes the owner of the dialog.
            if (!EndInlineEditSessions(InlineEditorCloseReason.Abandoned, EventArgs.Empty))
            {
                cancelled = true;
                return;
            }

            cancelled = false;

            if (IsProgramChanged)
            {
                if (!RequestProgramStop())
                {
                    cancelled = true;
                    return;
                }

                MessageBoxParameters messageParams = new MessageBoxParameters
                {
                    Owner = parent ?? this,
                    Header = Translator.Tr("Do you want to save the program?"),
                    Message = Translator.Tr("The current program has unsaved modifications."),
                    CustomYesText = Translator.Tr("&Save"),
                    CustomNoText = Translator.Tr("Do&n't save"),
                    Buttons = MessageBoxButtons.YesNoCancel,
                    Icon = MessageBoxIcon.Exclamation
                };

                DialogResult shouldSave = MessageBox.ShowCustom(messageParams);
                if (shouldSave == DialogResult.Yes)
                {
                    cancelled = SaveProgram() != 0;
                }
                else if (shouldSave == DialogResult.Cancel)
                {
                    cancelled = true;
                }
            }
        }
        #endregion
        #region Export program

        /// <summary>
        /// Writes a block made of an int length followed by the XML bytes, and a null document
        /// becomes a length of 0 with no data. The four length bytes are skipped first, the
        /// document is saved, and the writer then seeks back to fill in the length before returning
        /// to the end. For example, beginning 10 and end 114 give 114 - 10 - 4 = 100. Any exception
        /// turns into false.
        /// </summary>
        private bool IncludeFileToBinary(XmlDocument document, BinaryWriter writer)
        {
            try
            {
                //skip null files
                if (document == null)
                {
                    writer.Write(0);
                    return true;
                }
                long beginning = writer.BaseStream.Position;
                writer.Seek(sizeof(int), SeekOrigin.Current);
                document.Save(writer.BaseStream);
                long lengthOfWrittenData = writer.BaseStream.Position - beginning - sizeof(int);
                writer.Seek((int)beginning, SeekOrigin.Begin);
                writer.Write((int)lengthOfWrittenData);
                writer.Seek(0, SeekOrigin.End);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// "C:\a\b.exe" gives "C:\a\b". When GetDirectoryName returns null, as for a root path, the
        /// text from the last dot onwards is cut off, and a path with no dot is returned unchanged.
        /// </summary>
        private string GetFullPathWithoutExtenstion(string path)
        {
            string dirname = Path.GetDirectoryName(path);
            string filenameWithoutExt = Path.GetFileNameWithoutExtension(path);
            if (dirname != null && filenameWithoutExt != null)
            {
                return Path.Combine(dirname, filenameWithoutExt);
            }
            //then path can be wrong, contain no extension
            int lastDot = path.LastIndexOf(".", StringComparison.Ordinal);
            string retVal = path;
            if (lastDot >= 0)
                retVal = path.Remove(lastDot);
            return retVal;
        }

        /// <summary>
        /// The export has three parts. It builds a runtime-only project document, an HMI document
        /// (null when there is no panel, which gives an empty block) and the serialized program
        /// data. It packs them in memory in that order, writes the encrypted result after a header,
        /// and then copies the deployable files next to the output.
        /// </summary>
        private bool ExportWholeProgram(string fileName)
        {
            XmlDocument pe = CreateProjectFile(GetFullPathWithoutExtenstion(fileName), programModel, false);
            XmlDocument hmi = null;
            if (hmiPanel != null)
            {
                hmi = hmiPanel.Designer.SaveToXml();
            }

            byte[] garmetraData = DataHelper.SerializeGarmetra(programModel.SaveToGarmetra(Path.GetFileNameWithoutExtension(fileName), true));

            bool saved = true;
            using (var memory = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(memory))
                {
                    // A failed block write throws InvalidOperationException instead of making the
                    // method return false.
                    saved &= IncludeFileToBinary(pe, writer);

                    if (!saved)
                    {
                        throw new InvalidOperationException();
                    }

                    // The program bytes are written straight to the memory stream after their int
                    // length, between the project block and the HMI block.
                    writer.Write(garmetraData.Length);
                    memory.Write(garmetraData, 0, garmetraData.Length);

                    saved &= IncludeFileToBinary(hmi, writer);

                    if (!saved)
                    {
                        throw new InvalidOperationException();
                    }

                    byte[] encrypted = TallaRo.AVExeEncryptor.Encrypt(memory.GetBuffer());
                    using (FileStream fs = new FileStream(fileName, FileMode.Create))
                    {
                        // The file starts with the ASCII marker "AVEXE" and a four-byte format
                        // number of 2, followed by the encrypted payload.
                        byte[] avexe = System.Text.Encoding.ASCII.GetBytes("AVEXE");
                        fs.Write(avexe, 0, avexe.Length);
                        fs.Write(BitConverter.GetBytes(2) /*version*/, 0, 4);

                        fs.Write(encrypted, 0, encrypted.Length);
                    }
                }
            }

            string path = Path.GetDirectoryName(fileName);

            // Each local user filter library not marked PreventDeploy has its 32-bit and 64-bit
            // DLLs copied, when set and present on disk, into the output folder, overwriting files
            // there.
            foreach (UserFiltersLibraryInfo filter in
                        localUserFiltersManager.LocalUserFiltersLibraries
                        .Where(l => !l.PreventDeploy))
            {
                if (!string.IsNullOrEmpty(filter.LibraryFullPath32) && File.Exists(filter.LibraryFullPath32))
                {
                    string filterPath = Path.Combine(path, Path.GetFileName(filter.LibraryFullPath32));
                    // The copy is skipped when the DLL is already in the output folder, because a
                    // file cannot be copied onto itself.
                    if (filterPath != filter.LibraryFullPath32)
                        File.Copy(filter.LibraryFullPath32, filterPath, true);
                }
                if (!string.IsNullOrEmpty(filter.LibraryFullPath64) && File.Exists(filter.LibraryFullPath64))
                {
                    string filterPath = Path.Combine(path, Path.GetFileName(filter.LibraryFullPath64));
                    if (filterPath != filter.LibraryFullPath64)
                        File.Copy(filter.LibraryFullPath64, filterPath, true);
                }
            }
            // Without an attachments module, the method returns before copying attachments.
            if (programModel.Attachments == null)
                return saved;
            // Only attachments that are not server pages, are marked Deploy and exist on disk are
            // copied, overwriting files of the same name.
            foreach (var file in programModel.Attachments.Files.Where(f => !f.IsServerPage && f.Deploy && File.Exists(f.FileName)))
            {
                File.Copy(file.FileName, Path.Combine(path, Path.GetFileName(file.FileName)), true);
            }
            return saved;
        }
        #endregion

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled only when DEBUG
        /// is defined, and its body is empty.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void MaybeSaveUntranslated()
        {
        }
    }
}

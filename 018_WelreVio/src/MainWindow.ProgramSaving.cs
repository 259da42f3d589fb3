/*
 * Loads and saves the program currently open in the main window. LoadProgram picks a project file
 * through the open dialog, LoadNewProgram clears every editor and starts an empty model, and
 * LoadAttachments and LoadExistingModule add parts to programModel. Saving goes from SaveProgram
 * or SaveProgramAs through CheckModuleFilesOverride into SaveWholeProgram. SaveWholeProgram writes
 * the project XML, the .avview layout, the optional .avhmi design and the serialized binary, and
 * registers each file with projectFileManager. SaveProjectTemporarily reuses SaveWholeProgram on a
 * deep copy written into a fresh temporary folder, and leaves the current file name and change
 * flag alone.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Execution;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using Regex = System.Text.RegularExpressions.Regex;
using Matrix = System.Drawing.Drawing2D.Matrix;
using TD.SandDock;
using ScintillaNET;
using WelreVio.Program;
using WelreVio.Source.MainWindow;
using WelreVio.Source;
using WelreVio.Source.MainWindow.Deploy;
using WelreVio.CodeGeneration;
using WelreVio.Repository;
using WelreVio.SearchEngine;
using TallaRo;
using Garmetra;
using HMI;
using System.Reflection.Emit;
using Type = Garmetra.Type;
using String = System.String;
using Environment = System.Environment;

namespace WelreVio
{
    public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        #region Constructors & other stuffs

        /// <summary>
        /// Rebuilds the model's attachment list from the File child elements of attachmentNode, and
        /// skips elements that have no Path attribute.
        /// </summary>
        private void LoadAttachments(XmlNode attachmentNode, string programPath, ProgramModel model)
        {
            // The list is replaced before reading, so loading again starts from an empty set
            // rather than appending to the previous attachments.
            model.SetAttachments(new ProgramAttachments());
            XmlNodeList nodeList = attachmentNode.SelectNodes("File");
            if (nodeList == null)
                return;

            for (int i = 0; i < nodeList.Count; i++)
            {
                // The cast yields null for non-element nodes, and the null check skips them.
                XmlElement n = nodeList[i] as XmlElement;
                if (n != null && n.HasAttribute("Path"))
                {

                    string path = n.Attributes["Path"].Value;
                    bool showOnStartup = false;
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0". A missing
                    // ShowOnStartup attribute or any other value raises an exception that is
                    // swallowed here, so the flag stays false.
                    try { showOnStartup = XmlConvert.ToBoolean(n.Attributes["ShowOnStartup"].Value); } catch { }
                    string type = "file";
                    string message = "";
                    if (n.HasAttribute("Type"))
                    {
                        type = n.Attributes["Type"].Value;
                    }

                    // Only a Type of "file", in any letter case, gives File. A missing Type also
                    // gives File through the default above, and every other value, such as "link",
                    // becomes Url.
                    AttachmentType realType = type.Equals("file", StringComparison.OrdinalIgnoreCase) ? AttachmentType.File : AttachmentType.Url;

                    if (n.HasAttribute("Message"))
                    {
                        message = n.Attributes["Message"].Value;

                    }

                    string name = n.Attributes["Name"].Value;

                    bool deploy = false;

                    // bool.TryParse leaves deploy false when the text is not "true" or "false", so
                    // a bad Deploy value disables deployment instead of failing the load.
                    if(n.HasAttribute("Deploy"))
                        bool.TryParse(n.Attributes["Deploy"].Value, out deploy);

                    model.AddAttachment(new Attachment(path, name, realType, showOnStartup, message, deploy));
                }
            }
        }

        /// <summary>
        /// Loads a program selected by user or specified with command line argument.
        /// </summary>
        private void LoadProgram(string initialDirectory, bool useInitialDirectoryInRecentDirs)
        {
            // Nothing is loaded while the program is still running. If the stop request is
            // declined, the method leaves before it touches the UI state.
            if (!RequestProgramStop())
            {
                return;
            }
            try
            {
                SetWaitCursor();
                OpenEnabled = false;
                AddEnabled = false;
                // These returns happen inside the try, so the finally block still re-enables
                // Open/Add and restores the cursor.
                if (macrofiltersNavigator.Readonly) return;
                bool askForSaving;
                // When CheckForUnsavedData reports askForSaving, loading is abandoned and the
                // current project stays open.
                CheckForUnsavedData(out askForSaving, null);
                if (askForSaving) return;
                openFileDialog.Reset();
                openFileDialog.Title = Translator.Tr("Open AVStudio Project");
                openFileDialog.InitialDirectory = Path.GetFullPath(initialDirectory);
                openFileDialog.RestoreDirectory = true;
                openFileDialog.Filter = Translator.Tr("AVStudio projects|*.avproj;*.avlite|AVStudio Lite projects(*.avlite)|*.avlite|AVStudio Professional projects(*.avproj)|*.avproj");
                if (useInitialDirectoryInRecentDirs)
                {
                    // The file name is preselected only when the recent entry ends with one of the
                    // two project extensions, compared in lower case. Directory-only entries leave
                    // the dialog's file name empty.
                    if (!string.IsNullOrEmpty(AVSSettings.Instance.RecentDirectories.Program))
                        if (AVSSettings.Instance.RecentDirectories.Program.ToLower().EndsWith(".avlite") || AVSSettings.Instance.RecentDirectories.Program.ToLower().EndsWith(".avproj"))
                            openFileDialog.FileName = Path.GetFileName(AVSSettings.Instance.RecentDirectories.Program);
                }

                Application.AddMessageFilter(new FileDialogMouseHandler());
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (useInitialDirectoryInRecentDirs)
                        SetLastDir(openFileDialog.FileName, RecentDirType.Program);
                    // Any exception from the dialog or from LoadProgramsFromFile lands in the
                    // catch below and is reported as an invalid program file.
                    LoadProgramsFromFile(openFileDialog.FileName);
                }
            }
            catch (Exception e)
            {
                // The error goes both to the log and to a dialog that shows the exception text as
                // details.
                string message = Translator.Tr("Selected file is not a valid program file.");
                Log.Instance.WriteMessage(LogLevel.Error, message + "\n" + e.Message, null);
                ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Could not load program"), message, e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                OpenEnabled = true;
                AddEnabled = true;
                SetDefaultCursor(true);
                // The program settings are saved on every exit path, including cancel and failure.
                SaveProgramSettings();
            }
        }

        /// <summary>
        /// Loads a new empty program.
        /// </summary>
        private void LoadNewProgram()
        {
            // Replaces the open program with an empty one. Running execution is stopped first, and
            // a declined stop leaves everything unchanged.
            if (!RequestProgramStop())
            {
                return;
            }
            selectionService.Clear();

            // File watching is dropped before anything is cleared, so the changes made while
            // resetting are not picked up as external edits.
            projectFileManager.UnwatchAll();
            // Undo recording is suspended on the old model before its filters and views are torn
            // down, so the clearing steps are not recorded as user actions.
            if (programModel != null)
            {
                if (programModel.ChangeService.UndoEngine != null)
                    programModel.ChangeService.UndoEngine.Suspend();
                programModel.SuspendModeAutomation(); // disable the steering of the program mode to avoid deadlocks when filters are removed from custom filters toolbox when switching external changes on
            }
            // HMI design, navigator, search results, previews and console objects are all cleared,
            // so nothing from the old program stays visible.
            if (hmiPanel != null) hmiPanel.Designer.Clear();
            macrofiltersNavigator.ClearControl();
            searchResultsControl.CloseSearchForm();
            searchResultsControl.ClearItems();
            searchResultsWindow.Close();
            dataPreviewsPanel.ResetPreviewLayouts();
            if (hmiDocument != null) hmiDocument.ResetUndockedState();

            lastUpdatedProjectDir = string.Empty;
            _deploySettings = new DeploySettings();

            // User filter libraries and module user types belong to the old project and are
            // unloaded before the new model is created.
            localUserFiltersManager.UnloadLocalUserFiltersLibraries(true);
            UserTypeRepository.RemoveModuleUserTypes();

            consoleWindow.ClearLogObjects();
            CallStack.Clear();

            // The new model is built on the shared native filter repository and installed through
            // SetNewProgramModel before the navigator history is restored for it.
            ProgramModel newProgramModel = new ProgramModel(NativeFiltersRepository.Instance);
            SetNewProgramModel(newProgramModel);

            macrofiltersNavigator.RestoreHistory(newProgramModel);
            codeGeneratorSettings = new CodeGenSettings();
            libraryGenerationSettings = TallaRo.MRI.Generator.LibraryGenerationSettings.DefaultSettings;
            runtimeExecutableSettings = new RuntimeExecutableSettings();
            // All generator and deployment settings go back to defaults, and the file name goes
            // back to DefaultProgramName. SaveProgramAs treats that name as a project that was
            // never saved.
            currentProgramFileName = DefaultProgramName;

            // The fresh program counts as unmodified, so closing it right away does not prompt for
            // saving.
            IsProgramChanged = false;

            UpdateWindowTitle();
            ResetPropertiesWindowState();
            TryToCollectSomeMemory();
        }

        /// <summary>
        /// Loads a module file into the running executor and adds it to programModel. Returns null
        /// on failure. The executor first gets the current program's serialized data, so the module
        /// is loaded against the program as it is now.
        /// </summary>
        public ProgramModule LoadExistingModule(string fileName)
        {
            // Fewer than 4 bytes of serialized data is treated as invalid, and the method logs an
            // error and returns before the executor is touched.
            byte[] pData = GetSerializedProgramData();
            if (pData == null || pData.Length < 4)
            {
                Log.Instance.WriteMessage(LogLevel.Error, "Setting program failed. Program length is too small.", null);
                return null;
            }
            // Execution state is reset before the program data is replaced in the executor.
            programModel.ResetExecutionState();
            
            if (!Executor.SetProgramData(pData))
            {
                Log.Instance.WriteMessage(LogLevel.Error, "Setting program failed.", null);
                return null;
            }
            // The executor returns a native address of the loaded module description. IntPtr.Zero
            // means the load failed, and the details go to the console.
            IntPtr addr = Executor.LoadProgramModule(fileName);
            if (addr != IntPtr.Zero)
            {
                // The native data is read as a value of the environment's "Module" type and
                // converted into a ProgramModule by AddModule.
                Struct moduleGarmetraStruct = (Struct)DataHelper.DeserializeGarmetra(Type.Env.GetType("Module"), addr);
                ProgramModule newProgramModule = programModel.AddModule(moduleGarmetraStruct);
                if (newProgramModule != null)
                {
                    // LastFullPath records where the module was loaded from.
                    // CheckModuleFilesOverride uses it later so that saving over the module's own
                    // file is not flagged.
                    newProgramModule.LastFullPath = Path.GetFullPath(fileName);
                    programModel.LoadAdditionalAttributesData(newProgramModule);
                }
                return newProgramModule;
            }
            ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Error while loading module"), Translator.Tr("Open console for details"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return null;
        }

        /// <summary>
        /// Returns false when the user refuses to overwrite existing module files under newBaseDir,
        /// and true otherwise. A file counts as a conflict only when it exists and is not the
        /// module's own last saved location.
        /// </summary>
        private bool CheckModuleFilesOverride(string newBaseDir)
        {
            // don't check for override when user choose to edit module
            // because in this method we check only when user is about to save project
            // or save project as...

            List<ProgramModule> modulesToOverride = new List<ProgramModule>();
            foreach (ProgramModule m in programModel.Modules)
            {
                // Example: newBaseDir "C:\Proj" and m.Path "Sub\M" resolve to "C:\Proj\Sub\M". A
                // module whose LastFullPath is exactly that string is skipped.
                string fullPath = Path.GetFullPath(Path.Combine(newBaseDir, m.Path));

                // The comparison is an exact string match. A module that was never saved, with an
                // empty LastFullPath, is always checked for an existing file.
                if (string.IsNullOrEmpty(m.LastFullPath) || fullPath != m.LastFullPath)
                {
                    if (File.Exists(fullPath))
                        modulesToOverride.Add(m);
                }
            }
            if (modulesToOverride.Count > 0)
            {
                StringBuilder message = new StringBuilder();

                message.AppendLine(Translator.Tr("Some module files already exist in selected path:")).AppendLine();
                foreach (ProgramModule m in modulesToOverride)
                {
                    message.AppendLine("• " + m.Name);
                }
                message.AppendLine();
                message.AppendLine(Translator.Tr("If you choose 'Cancel' the project will not be saved."));

                // Any answer other than the custom "Overwrite" button (OK) cancels the whole save.
                if (ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters()
                {
                    Header = Translator.Tr("Do you want to overwrite module files?"),
                    Message = message.ToString(),
                    Buttons = MessageBoxButtons.OKCancel,
                    Icon = MessageBoxIcon.Exclamation,
                    CustomOKText = Translator.Tr("&Overwrite")
                }) != DialogResult.OK)
                {
                    return false;
                }
            }
            return true;
        }

        #region SAVING OF PROGRAM

        /// <summary>
        /// Saves to the current project file, or falls back to Save As when the project has no file
        /// yet. The Save command stays disabled for the duration.
        /// </summary>
        private ProgramSaveResult SaveProgram()
        {
            if (!RequestProgramStop())
            {
                return ProgramSaveResult.Canceled;
            }
            SaveEnabled = false;
            try
            {
                // A project that was never saved has no folder to save into, so the user is asked
                // for one.
                if (!HasCurrentProjectEverBeenSaved)
                    return SaveProgramAs();
                // An existing project is saved relative to the folder of the current project file.
                if (!CheckModuleFilesOverride(Path.GetDirectoryName(currentProgramFileName)))
                    return ProgramSaveResult.Canceled;
                return SaveWholeProgram(currentProgramFileName, false);
            }
            catch (UnauthorizedAccessException e)
            {
                // An access error rethrown by SaveWholeProgram is shown here, and then the user is
                // offered Save As to choose a writable location.
                ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Error while saving data"),
                    Translator.Tr("Cannot create the file. ") + Translator.Tr("Make sure that the path and the filename are correct."), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // if cannot save, try to save project as... user should choose different place for 
                // his project
                return SaveProgramAs();
            }
            finally
            {
                SaveEnabled = true;
            }
        }

        /// <summary>
        /// Asks for a target file name and then saves the whole program there. Returns Canceled
        /// when the program cannot be stopped, the navigator is read-only, an inline editor refuses
        /// to close, the dialog is dismissed or module overwrite is declined.
        /// </summary>
        private ProgramSaveResult SaveProgramAs()
        {
            if (!RequestProgramStop())
            {
                return ProgramSaveResult.Canceled;
            }
            if (macrofiltersNavigator.Readonly) return ProgramSaveResult.Canceled;

            // Open inline edits are abandoned before the dialog opens, so the saved model does not
            // include half-edited values.
            if (!EndInlineEditSessions(InlineEditorCloseReason.Abandoned, EventArgs.Empty))
                return ProgramSaveResult.Canceled;

            try
            {
                saveFileDialog.Filter = Translator.Tr("AVStudio projects(.avproj)|*.avproj|AVStudio Lite projects(*.avlite)|*.avlite");
                saveFileDialog.Title = Translator.Tr("Save As");
                if (currentProgramFileName != null && currentProgramFileName != DefaultProgramName)
                {
                    saveFileDialog.InitialDirectory = Path.GetDirectoryName(currentProgramFileName);

                    // An extension starting with ".~" marks a temporary save. The dialog is
                    // offered the bare name with a leading "~" removed, so "~Demo.~x" proposes
                    // "Demo". A name without the "~", such as "Demo.~x", also proposes "Demo" but
                    // opens in AVSSettings.LocalDirectory.
                    if (Path.GetExtension(currentProgramFileName).StartsWith(".~"))
                    {
                        saveFileDialog.FileName = Path.GetFileNameWithoutExtension(currentProgramFileName); // the name without file extension; file names are in the form ~<filename>.<extension>
                        if (saveFileDialog.FileName.StartsWith("~"))
                            saveFileDialog.FileName = saveFileDialog.FileName.Substring(1);
                        else
                            saveFileDialog.InitialDirectory = AVSSettings.LocalDirectory;
                    }
                    else
                        saveFileDialog.FileName = Path.GetFileName(currentProgramFileName);
                }
                else
                {
                    saveFileDialog.FileName = DefaultProgramName;
                    saveFileDialog.InitialDirectory = AVSSettings.Instance.RecentDirectories.Program;
                }

                // FilterIndex 1 preselects the first filter entry, the .avproj projects.
                saveFileDialog.FilterIndex = 1;
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return ProgramSaveResult.Canceled;
                }
                string fileName = saveFileDialog.FileName;

                // The module conflict check is done against the folder the user picked, before
                // anything is written.
                if (!CheckModuleFilesOverride(Path.GetDirectoryName(fileName)))
                    return ProgramSaveResult.Canceled;

                SetLastDir(fileName, RecentDirType.Program);

                return SaveWholeProgram(fileName, false);
            }
            catch (UnauthorizedAccessException e)
            {
                // don't have permission to save
                Log.Instance.WriteMessage(LogLevel.Error, "SaveProgramAs(): " + e.Message, null);
                // Access errors are handled here, and Failed is returned instead of asking again.
                ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Error while saving project"), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ProgramSaveResult.Failed;
            }
        }

        /// <summary>
        /// Writes the folder of fileName into each recent-directory slot whose flag is set in
        /// dirType. A combined value such as Program|Filter updates both slots.
        /// </summary>
        private void SetLastDir(string fileName, RecentDirType dirType)
        {
            RecentDirs newDirs = AVSSettings.Instance.RecentDirectories;
            string directory = Path.GetDirectoryName(fileName);
            if ((dirType & RecentDirType.Program) == RecentDirType.Program)
                newDirs.Program = directory;
            if ((dirType & RecentDirType.Console) == RecentDirType.Console)
                newDirs.Console = directory;
            if ((dirType & RecentDirType.Filter) == RecentDirType.Filter)
                newDirs.Filter = directory;
            if ((dirType & RecentDirType.Plugin) == RecentDirType.Plugin)
                newDirs.Plugin = directory;
            // The changed copy is assigned back through the RecentDirectories property so that the
            // settings object receives the update.
            AVSSettings.Instance.RecentDirectories = newDirs;
        }

        /// <summary>
        /// Asks each inline editor panel to end its session with the given reason. Because All
        /// stops at the first false, editors after a refusing one are not asked. With no panels the
        /// result is true.
        /// </summary>
        private bool EndInlineEditSessions(InlineEditorCloseReason reason, EventArgs requestArgs)
        {
            return macrofiltersNavigator.EditorPanels
                .Select(editor => editor.EndEditSession(reason, requestArgs))
                .DefaultIfEmpty(true)
                .All(result => result);
        }

        /// <summary>
        /// True when at least one editor panel has an active inline session.
        /// </summary>
        private bool IsInInlineEditSession()
        {
            return macrofiltersNavigator.EditorPanels
                .Where(editor => editor.CurrentSession != null)
                .Any();
        }

        /// <summary>
        /// User chooses whole project saving but there are also modules loaded and
        /// every module saving is specified.
        /// </summary>
        private ProgramSaveResult SaveWholeProgram(string fileName, bool temporarySave)
        {
            try
            {
                
                // Checks every instance in every variant of every macrofilter for the
                // UnknownFilter kind. Only Cancel aborts, and closing the box any other way
                // proceeds with the save.
                if (programModel.AllMacrofilters.Any(m => m.Variants.Any(v => v.Instances.Any(instance => instance.FilterType.FilterKind == FilterKind.UnknownFilter))))
                {
                    if (ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters()
                        {
                            Header = Translator.Tr("Do you want to save the project with unknown filters?"),
                            Message = Translator.Tr("There are some unknown filters in project which might be unlicensed user macrofilters. Saving project in this state will result in dropping those macrofilters."),
                            Buttons = MessageBoxButtons.OKCancel,
                            Icon = MessageBoxIcon.Warning,
                            CustomOKText = Translator.Tr("&Save")
                        }) == DialogResult.Cancel)
                        return ProgramSaveResult.Canceled;
                }

                // Open inline edits are abandoned so that the saved model matches what is
                // committed.
                if (!EndInlineEditSessions(InlineEditorCloseReason.Abandoned, EventArgs.Empty))
                    return ProgramSaveResult.Canceled;

                // The file watcher is disabled and cleared before writing, so the files this save
                // writes are not reported as external changes. It is re-enabled in finally and
                // re-armed file by file below.
                projectFileManager.Enabled = false;
                projectFileManager.UnwatchAll();
                SetWaitCursor();

                // A temporary save works on a deep copy, so the module path rewriting and
                // main-module path change below do not alter the live model.
                ProgramModel projectModel = programModel;
                if (temporarySave)
                {

                    projectModel = programModel.CreateModelDeepCopy();
                    foreach(ProgramModule mod in projectModel.Modules)
                    {
                        if (!String.IsNullOrEmpty(mod.Path))
                        {
                            // Module paths in the copy are reduced to bare file names, so the
                            // temporary project refers to them relative to its own folder.
                            mod.SetPath(Path.GetFileName(mod.Path));
                        }
                    }
                }
                // Instance ids are renumbered before the model is serialized to XML and binary, so
                // both files carry the same ids.
                projectModel.UpdateMacrofilterInstancesId();

                string oldWorkingDirectory = Environment.CurrentDirectory;
                // The working directory is switched to the project folder. Module paths and watch
                // checks below are resolved against it. It is put back only for temporary saves;
                // after a normal save, it stays as the project folder.
                Environment.CurrentDirectory = Path.GetDirectoryName(fileName);

                // All companion files share this base path. For "C:\P\Demo.avlite" the base is the
                // path without extension that this helper returns, and layout, HMI and binary
                // become Demo.avview, Demo.avhmi and Demo.avbin.
                string selectedProgramFilePath = GetFullPathWithoutExtenstion(fileName);

                XmlDocument projectDocument = CreateProjectFile(fileName, projectModel, true);
                using (XmlWriter xmlWriter = XmlWriter.Create(fileName, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
                {
                    projectDocument.Save(xmlWriter);
                    xmlWriter.Flush();
                }
                // Each written file is re-added to the watcher only if it is not watched already,
                // checked against the project folder that is now current.
                if (!projectFileManager.IsFileWatched(fileName, Environment.CurrentDirectory))
                {
                    projectFileManager.WatchFile(fileName);
                }
                // Temporary saves stay out of the recent-files list.
                if (!temporarySave) AVSSettings.Instance.AddRecentFile(fileName);

                XmlDocument layoutDocument = dataPreviewsPanel.SaveLayoutToXml();
                string layoutFilePath = selectedProgramFilePath + ".avview";
                using (XmlWriter xmlWriter = XmlWriter.Create(layoutFilePath, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
                {
                    layoutDocument.Save(xmlWriter);
                    xmlWriter.Flush();
                }

                if (!projectFileManager.IsFileWatched(layoutFilePath, Environment.CurrentDirectory))
                {
                    projectFileManager.WatchFile(layoutFilePath);
                }

                // The HMI file is written only when a design exists and is not empty. A stale
                // .avhmi from an earlier save is left as it is.
                if (hmiPanel != null && !hmiPanel.Designer.IsEmpty)
                {
                    XmlDocument hmiDocument = hmiPanel.Designer.SaveToXml();

                    string hmiFilePath = selectedProgramFilePath + ".avhmi";

                    using (XmlWriter xmlWriter = XmlWriter.Create(hmiFilePath, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
                    {
                        hmiDocument.Save(xmlWriter);
                        xmlWriter.Flush();
                    }

                    if (!projectFileManager.IsFileWatched(hmiFilePath, Environment.CurrentDirectory))
                    {
                        projectFileManager.WatchFile(hmiFilePath);
                    }
                }

                // The comparison is ordinal and case-sensitive, so only an exact ".avlite"
                // extension gives ".avbin" and every other extension gives ".avcode".
                string extension = Path.GetExtension(fileName).Equals(".avlite") ? ".avbin" : ".avcode";
                string binaryFileName = selectedProgramFilePath + extension;

                // The main module's path is set to the binary's bare file name before
                // serialization, so the stored model names the binary next to the project file.
                projectModel.MainModule.SetPath(Path.GetFileName(binaryFileName));
                projectModel.SaveAttributesBeforeSave();
                // Output identifiers not shown on any data preview are dropped before saving.
                projectModel.CleanUnusedOutputIdentifiers(output => dataPreviewsPanel.IsPortOnPreview(output));
                byte[] pData = DataHelper.SerializeGarmetra(projectModel.SaveToGarmetra(selectedProgramFilePath, false));

                // The time is taken before the executor call, so GetLastError(dt) returns only an
                // error logged by this save. Without one, a generic message is thrown and reported
                // by the general catch below.
                DateTime dt = DateTime.Now;
                int compressionLevel = (int)AVSSettings.Instance.Options.ProjectBinaryFilesSettings.BinaryFilesCompressionLevel;
                if (!Executor.SaveProgram(binaryFileName, pData, compressionLevel))
                {
                    string error = Log.Instance.GetLastError(dt);
                    if (String.IsNullOrEmpty(error)) error = Translator.Tr("Unable to save program text.");
                    throw new ApplicationException(error);
                }

                if (!projectFileManager.IsFileWatched(binaryFileName, Environment.CurrentDirectory))
                {
                    projectFileManager.WatchFile(binaryFileName);
                }
                // Module paths are relative and are watched through the current directory, which
                // at this point is the project folder.
                foreach (ProgramModule module in projectModel.Modules)
                {
                    if (!projectFileManager.IsFileWatched(module.Path, Environment.CurrentDirectory))
                    {
                        projectFileManager.WatchFile(Environment.CurrentDirectory, module.Path);
                    }
                }

                // Only a real save adopts the new file name, clears the modified flags and records
                // each module's resolved location for the next CheckModuleFilesOverride.
                if (!temporarySave)
                {
                    currentProgramFileName = fileName;
                    if (hmiPanel != null) hmiPanel.Designer.IsDesignModified = false;
                    IsProgramChanged = false;
                    UpdateWindowTitle();
                    foreach (ProgramModule module in projectModel.Modules)
                    {
                        module.LastFullPath = Path.GetFullPath(module.Path);
                    }
                }

                SaveProgramSettings();

                //if the project is updated using avupdate then check if some new files are added which are referenced by links.lst file and update them
                //if there is a project update new folder added we will save the project as so we have to check if this are the save directory
                if (!string.IsNullOrWhiteSpace(lastUpdatedProjectDir) && Directory.Exists(lastUpdatedProjectDir))
                {
                    // After a project update, every path listed in links.lst under the update
                    // folder is copied into the project folder by file name alone, overwriting
                    // files that exist there. Listed files that are missing are skipped.
                    string currentProjectPath = Path.GetDirectoryName(fileName);

                    string linksFilePath = Path.Combine(lastUpdatedProjectDir, "links.lst");

                    if (File.Exists(linksFilePath))
                    {
                        using (StreamReader fileReader = new StreamReader(linksFilePath))
                        {
                            string projectFile;

                            while ((projectFile = fileReader.ReadLine()) != null)
                            {

                                string sourceFile = Path.Combine(lastUpdatedProjectDir, projectFile);
                                string destinationFile = Path.Combine(currentProjectPath, Path.GetFileName(sourceFile));

                                if (File.Exists(sourceFile))
                                {

                                    File.Copy(sourceFile, destinationFile, true);
                                }
                            }
                        }
                    }
                }

                // Restore working directory
                if (temporarySave)
                {
                    // A temporary save puts the previous working directory back, while a real save
                    // keeps the project folder current.
                    Environment.CurrentDirectory = oldWorkingDirectory;
                }
                else
                {
                    // A real save consumes the update folder, so its links.lst is not processed
                    // again on later saves.
                    lastUpdatedProjectDir = string.Empty;
                }

                return ProgramSaveResult.Ok;
            }
            catch (UnauthorizedAccessException)
            {
                // The access error goes up to the caller, which shows one message and decides
                // whether to offer Save As.
                throw; // don't form a history containing "Acces to the path is denied" before "Error while saving data" etc.; it reduces the disruption (exception everywhere in the history, various dialog windows...)
            }
            catch (OutOfMemoryException e)
            {
                Log.Instance.WriteMessage(LogLevel.Error, "SaveProgram(): " + e.Message, null);
                ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Error saving data"), Translator.Tr("Could not save project due to out of memory exception.") + Environment.NewLine + e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ProgramSaveResult.Failed;
            }
            catch (Exception e)
            {
                Log.Instance.WriteMessage(LogLevel.Error, "SaveProgram(): " + e.Message, null);
                ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Error saving data"), string.Format("{0}:\n\n{1}", Translator.Tr("Could not save project due to an unexpected error"), e.Message), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ProgramSaveResult.Failed;
            }
            finally
            {
                // The watcher is re-enabled whatever the outcome, including the rethrown access
                // error.
                projectFileManager.Enabled = true;
                SetDefaultCursor(false);
            }
        }

        /// <summary>
        /// Saves a deep copy of the program into a new folder under the temporary directory as an
        /// .avlite project. It returns that path, the current file name and the change flag; the
        /// temporary branch of SaveWholeProgram does not modify the last two.
        /// </summary>
        private void SaveProjectTemporarily(out string tempProjectPath, out string previousProjectName, out bool wasProjectChanged)
        {
            previousProjectName = currentProgramFileName;

            string tempProjectDirectory = AVSSettings.TemporaryDirectory;
            int runIndex = 1;
            // The first unused numbered folder is taken. With r_1 and r_2 present, the project
            // goes to r_3.
            while (Directory.Exists(Path.Combine(tempProjectDirectory, string.Format("r_{0}", runIndex))))
                runIndex++;
            // Inside r_N a folder named after the project is used, for example r_3\Demo for
            // "Demo.avproj".
            tempProjectDirectory = Path.Combine(tempProjectDirectory, string.Format("r_{0}", runIndex), Path.GetFileNameWithoutExtension(currentProgramFileName));

            if (!Directory.Exists(tempProjectDirectory))
                Directory.CreateDirectory(tempProjectDirectory);
            string extension = "avlite";

            // The .avlite extension makes SaveWholeProgram write the binary as .avbin. For
            // "Demo.avproj" the result is r_3\Demo\Demo.avlite.
            tempProjectPath = Path.ChangeExtension(Path.Combine(tempProjectDirectory, Path.GetFileNameWithoutExtension(currentProgramFileName)), extension);

            wasProjectChanged = IsProgramChanged;

            SaveWholeProgram(tempProjectPath, true);
        }

        #endregion

        #endregion
    }
}

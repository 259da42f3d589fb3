/*
 * Opens a project descriptor and replaces the window's current program with the one it names. The
 * first phase only reads and checks: it parses the XML, resolves the program, view and HMI paths
 * against the project directory, and reads the three settings blocks into locals. It rejects user
 * filter libraries and modules, and loads the HMI document. The second phase hands the program
 * file list to the Executor, builds a ProgramModel from what it returns, applies per-module flags,
 * the startup macrofilter, attachments and HMI, then installs the model and commits the settings.
 * Afterwards it loads previews, runs checks, collects log entries written since the load began
 * into a problems dialog, and applies version-specific upgrades.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using TallaRo;
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.IO;
using TallaRo.MRI.Generator;
using WelreVio.CodeGeneration;
using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.ProgramAnalysis;
using WelreVio.Properties;
using WelreVio.Repository;
using BravaRex.Garmetra;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using WelreVio.Program.Problems;

using AVGarmetra = Garmetra;
using MessageBox = ZENLEVIO.Forms.MessageBox;
using SelectionType = WelreVio.Controls.ProgramEditor.SelectionType;

namespace WelreVio
{
    /// <summary>
    /// Class provides user interface.
    /// </summary>
    public partial class MainWindow 
    {
        #region Loading program from file

        /// <summary>
        /// The first phase reports failures as LoadingProgramException. A failure in the second
        /// phase unwatches all project files and is rethrown as ApplicationException carrying the
        /// original as inner exception. Preview failures become LoadingProgramException again.
        /// </summary>
        private void InternalLoadProgramsFromFile(string fileName)
        {
            // Taken before anything is logged, because GetFirstError and GetProgramLoadingProblems
            // only look at log entries newer than this moment.
            var loadStartTime = DateTime.Now;
            
            XmlDocument viewDoc = null;
            XmlDocument uiDoc = null;

            //default values:
            CodeGenSettings tmpCodeGeneratorSettings = new CodeGenSettings();
            // These defaults are replaced by the nodes found in the file, and they reach the
            // window's fields only after the new model is set. A load that fails earlier leaves
            // the previous settings in place.
            LibraryGenerationSettings tmpLibraryGenerationSettings = LibraryGenerationSettings.DefaultSettings;
            RuntimeExecutableSettings tmpRuntimeExecutableSettings = new RuntimeExecutableSettings();

            // Filled from UserFilters entries and passed to the local user filter manager in the
            // second phase.
            List<UserFiltersLibraryDescription> userFilterDescriptions = new List<UserFiltersLibraryDescription>();

            // Matched later against each module's Path by exact string equality, so the flags
            // apply only when the paths are spelled the same way.
            var moduleAttributesList = new List<ModuleAVProjAttributes>();

            // Every path collected here must exist at the end of the second phase, or the whole
            // load fails. Each existing one is registered with the project file manager.
            List<string> includedFilePaths = new List<string>();

            // Both flags end up in IsProgramChanged, so a project upgraded or refreshed while
            // loading is marked as modified.
            bool isProgramUpdated, isLibUpdated;

            // A "FileList" struct whose "Files" list holds the absolute program path; it is
            // serialized and given to the Executor.
            AVGarmetra.Struct filesGarmetra;
            String startUpProgramName = String.Empty;
            String versionString;
            String programRevision;
            string viewFilePath = null;
            XmlElement attachmentsNode = null;

            // Apart from changing the current directory, clearing console log objects and
            // resetting execution state, this phase only fills locals.
            try
            {
                XmlDocument doc = new XmlDocument();
                using (StreamReader streamReader = new StreamReader(fileName))
                    doc.Load(streamReader);

                
                // The XmlElement indexer yields null for a missing child instead of throwing,
                // hence the explicit checks that follow.
                XmlElement rootElement = doc["TallaRoProject"];

                if (rootElement == null)
                    throw new ApplicationException("Required element \"TallaRoProject\" not present.");

                XmlElement filesElement = rootElement["Files"];
                if (filesElement == null)
                    throw new ApplicationException("Required element \"TallaRoProject/Files\" not present.");
                
                // Required, because it is passed to the Executor and later parsed with
                // Version.Parse in PerformProgramUpdate.
                versionString = rootElement.Attributes["Version"]?.Value;
                if (versionString == null)
                    throw new ApplicationException("Required element \"TallaRoProject/Version\" is not present.");

                // Optional; an empty revision is treated by PerformProgramUpdate the same way as
                // an old one.
                programRevision = rootElement.Attributes["Revision"]?.Value ?? string.Empty;
                if (rootElement.HasAttribute("StartUpProgramName"))
                {
                    startUpProgramName = rootElement.Attributes["StartUpProgramName"].Value;
                }

                // May be absent; a null node skips attachment loading.
                attachmentsNode = rootElement["Attachments"];

                var codeGenSettingsNode = rootElement["CodeGeneratorSettings"];
                var macroRunnerLibSettingsNode = rootElement["MacroRunnerLibSettings"];
                var runtimeExecutableSettingsNode = rootElement["RuntimeExecutableSettings"];

                var programFileNode = filesElement["Program"];
                var viewFileNode = filesElement["View"];
                var uiFileNode = filesElement["HMI"];

                var usrLibFileNodeList = filesElement.SelectNodes("UserFilters");
                var libFileNodeList = filesElement.SelectNodes("Lib");

                // Any UserFilters entry throws InvalidEditionException before the loop adds
                // anything. The general catch below rewraps it as LoadingProgramException with its
                // message.
                if (usrLibFileNodeList != null)
                {
                    string proName = "OpenCV";
                    if (usrLibFileNodeList.Count > 0)
                        throw new InvalidEditionException(string.Format("Programs containing User Filter Libraries cannot be loaded in {0} edition.", proName));
                    foreach (XmlNode usrLibFileNode in usrLibFileNodeList)
                    {
                        userFilterDescriptions.Add(UserFiltersLibraryDescription.FromXmlNode(usrLibFileNode, SystemPath.Parse(fileName).GetParentPath()));
                    }
                }

                // The program path is the one mandatory file entry; view and HMI paths may be
                // missing or empty.
                string programFilePath = programFileNode?.Attributes["Path"]?.Value;
                if (String.IsNullOrEmpty(programFilePath))
                    throw new LoadingProgramException(Translator.Tr("No program file path were provided in avproj"));
                string programFileExtension = Path.GetExtension(programFilePath).ToLower();

                viewFilePath = viewFileNode?.Attributes["Path"]?.Value;
                string uiFilePath = uiFileNode?.Attributes["Path"]?.Value;

                if (programFileNode == null || String.IsNullOrEmpty(programFilePath))
                    throw new ApplicationException("Required attribute \"TallaRoProject/Files/Program\" not present.");

                // Relative paths are relative to project directory.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(fileName));
                // The current directory is now the project directory, so File.Exists resolves a
                // relative path against it. The Combine fallback gives the same location for a
                // relative path and returns a rooted path unchanged.
                if (!File.Exists(programFilePath))
                    programFilePath = Path.Combine(Path.GetDirectoryName(fileName), programFilePath);

                // Compared without regard to case. For example, a program path such as
                // "..\code\p.avcode" gives a different directory, which only logs a warning and
                // does not stop the load.
                string programDir = Path.GetDirectoryName(Path.GetFullPath(programFilePath));
                string avprojDir = Path.GetDirectoryName(Path.GetFullPath(fileName));
                if (!avprojDir.Equals(programDir, StringComparison.OrdinalIgnoreCase))
                    Log.Instance.WriteMessage(LogLevel.Warning, Translator.Tr("The AVCODE file is not located in the project directory. All relative paths are set to the project directory. After saving the project, the AVCODE file will be saved in the project directory."));


                // View and HMI paths are resolved like the program path, but only when present.
                if (!String.IsNullOrEmpty(viewFilePath) && !File.Exists(viewFilePath))
                    viewFilePath = Path.Combine(Path.GetDirectoryName(fileName), viewFilePath);

                if (!String.IsNullOrEmpty(uiFilePath) && !File.Exists(uiFilePath))
                    uiFilePath = Path.Combine(Path.GetDirectoryName(fileName), uiFilePath);

                // A missing settings node keeps the defaults created above.
                if (codeGenSettingsNode != null)
                    tmpCodeGeneratorSettings.LoadFrom(codeGenSettingsNode);

                if (macroRunnerLibSettingsNode != null)
                {
                    // The element is deserialized on its own by reading its OuterXml, so its
                    // element name must match what the serializer expects for
                    // LibraryGenerationSettings.
                    using (StringReader stringReader = new StringReader(macroRunnerLibSettingsNode.OuterXml))
                    using (XmlReader xmlReader = XmlReader.Create(stringReader))
                    {
                        tmpLibraryGenerationSettings =
                            (LibraryGenerationSettings)new XmlSerializer(typeof(LibraryGenerationSettings)).Deserialize(xmlReader);

                        // The compiler entry is adjusted in a local and assigned back to the
                        // settings after all three lookups.
                        var loadedCompiler = tmpLibraryGenerationSettings.Compiler;

                        
                        // An installed toolchain with the same version replaces the one stored in
                        // the file. When the lookup result reports IsEmpty, the stored entry
                        // stays. The SDK and build tool lookups below follow the same rule.
                        VisualStudioDetails loadedStudio =
                            VisualStudioDetails.InstalledVisualStudios.FirstOrDefault(
                                vs => vs.Version.Equals(loadedCompiler.VisualStudio.Version));
                        if (!loadedStudio.IsEmpty)
                            loadedCompiler.VisualStudio = loadedStudio;

                        WindowsSdk loadedSdk =
                            WindowsSdk.AvailableSdks.FirstOrDefault(s => s.WindowsVersion.Equals(loadedCompiler.Sdk.WindowsVersion));
                        if (!loadedSdk.IsEmpty)
                            loadedCompiler.Sdk = loadedSdk;

                        MsBuildDetails loadedMsBuild =
                            MsBuildDetails.InstalledMSBuilds.FirstOrDefault(msb => msb.Version.Equals(loadedCompiler.MsBuild.Version));
                        if (!loadedMsBuild.IsEmpty)
                            loadedCompiler.MsBuild = loadedMsBuild;

                        tmpLibraryGenerationSettings.Compiler = loadedCompiler;
                    }
                }
                if (runtimeExecutableSettingsNode != null)
                    tmpRuntimeExecutableSettings.LoadFrom(runtimeExecutableSettingsNode);

                // The executor receives the absolute program path, so the result no longer depends
                // on the current directory.
                filesGarmetra = AVGarmetra.Type.Env.NewData("FileList").asStruct();
                filesGarmetra["Files"].asList().Add(new AVGarmetra.String(Path.GetFullPath(programFilePath)));
                // Recorded so that the main module's ExcludeFromGeneratedCode flag can be applied
                // after the model is built.
                moduleAttributesList.Add(ModuleAVProjAttributes.FromLibNode(programFilePath, programFileNode));

                if (!String.IsNullOrEmpty(programFilePath))
                    includedFilePaths.Add(Path.GetFullPath(programFilePath));
                // HMI and view paths are joined with the project directory; Path.Combine leaves an
                // already rooted path unchanged. The project file itself is watched as well.
                if (!String.IsNullOrEmpty(uiFilePath))
                    includedFilePaths.Add(Path.Combine(avprojDir, uiFilePath));
                if (!String.IsNullOrEmpty(viewFilePath))
                    includedFilePaths.Add(Path.Combine(avprojDir, viewFilePath));
                if (!String.IsNullOrEmpty(fileName))
                    includedFilePaths.Add(fileName);

                // Any Lib entry means a program with modules. It is logged as a warning and
                // refused, and the general catch rewraps it as a loading error.
                if (libFileNodeList != null)
                {
                    string proName = "OpenCV";
                    if (libFileNodeList.Count > 0)
                    {
                        Log.Instance.WriteMessage(LogLevel.Warning, Translator.Tr("Using programs with modules is disabled in {0} edition", proName) + ". " + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."));
                        throw new InvalidEditionException(Translator.Tr("Using programs with modules is disabled in {0} edition", proName) + ".\n" + Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."));
                    }
                }

                consoleWindow.ClearLogObjects();

                // Null-conditional because no program may be loaded yet.
                programModel?.ResetExecutionState();

                // An HMI file that is not valid XML throws XmlException here. It is reported
                // through the branch below with the invalid project format message.
                if (!String.IsNullOrEmpty(uiFilePath))
                {
                    uiDoc = new XmlDocument();
                    using (StreamReader streamReader = new StreamReader(uiFilePath))
                        uiDoc.Load(streamReader);
                }
            }
            catch (XmlException ex)
            {
                throw new LoadingProgramException($"{Translator.Tr("Couldn't load the program due to invalid AVPROJ file format.")}\r\n\r\n{ex.Message}");
            }
            catch (Exception e)
            {
                // For example, the message "X" plus a first logged error "Y" since the load began
                // produces "X", a blank line, then "Y".
                string errorMsg = e.Message;
                string hal9000Msg = Log.Instance.GetFirstError(loadStartTime);
                if (!string.IsNullOrEmpty(hal9000Msg))
                {
                    errorMsg = $"{errorMsg}\r\n\r\n{hal9000Msg}";
                }

                throw new LoadingProgramException(errorMsg);
            }

            
            // Second phase: builds the new model and installs it; any exception here unwatches
            // every file.
            try
            {
                SetLoadProgress(20,
                                Translator.Tr("Loading user filter libraries..."));

                // Suspends undo recording on the model currently shown, if any, while the new one
                // is built and set.
                if (programModel != null && programModel.ChangeService.UndoEngine != null)
                    programModel.ChangeService.UndoEngine.Suspend();


                this.currentProgramFileName = fileName;

                // Library paths in the descriptions are resolved against the current directory,
                // which is the project directory. The result says whether any library was updated.
                isLibUpdated = localUserFiltersManager.LoadLocalUserFilterLibraries(Directory.GetCurrentDirectory(), userFilterDescriptions);

                SetLoadProgress(40, 
                                Translator.Tr("Loading program..."));
                
                // The executor is given the program file list serialized as GARMETRA plus the project
                // version string; a false result aborts the load before any editor state is
                // replaced.
                if (!Executor.LoadProgramFromFiles(DataHelper.SerializeGarmetra(filesGarmetra), versionString))
                    throw new LoadingProgramException(Translator.Tr("Executor failed to load program."));

                // The executor returns the program serialized, and it is read back as an
                // "AvsProgram" struct.
                AVGarmetra.Struct avsProgramData = (AVGarmetra.Struct)DataHelper.DeserializeGarmetra(AVGarmetra.Type.Env.GetType("AvsProgram"), Executor.GetProgram());

                // True when the executor upgraded a program made by an older version; the info
                // entry it logs is later listed among loading problems.
                isProgramUpdated = Executor.AnythingUpdatedInLastLoadedProgram();
                if (isProgramUpdated)
                    Log.Instance.WriteMessage(LogLevel.Info,
                                              Translator.Tr("Loaded program has been automatically updated because it had been created in an older version of WelreVio."));

                ProgramModel newProgram = ProgramModel.FromGarmetra(avsProgramData, NativeFiltersRepository.Instance);

                // A project without a main module is rejected before any window state changes.
                if (newProgram.MainModule == null)
                    throw new ApplicationException(Translator.Tr("Main module not found in project."));

                SetLoadProgress(60,
                                Translator.Tr("Checking program state..."));

                // Only ExcludeFromGeneratedCode is applied here. The loop below sets both flags on
                // each module in Modules that has a matching entry.
                var attrs = moduleAttributesList.Find(item => item.Path == newProgram.MainModule.Path);
                if (attrs != null)
                {
                    newProgram.MainModule.ExcludeFromGeneratedCode = attrs.ExcludeFromGeneratedCode;
                }

                foreach (var module in newProgram.Modules)
                {
                    // Resolved against the current directory, which is the project directory.
                    module.LastFullPath = Path.GetFullPath(module.Path);

                    attrs = moduleAttributesList.Find(item => item.Path == module.Path);
                    if (attrs != null)
                    {
                        module.ExcludeFromExecutable = attrs.ExcludeFromExecutable;
                        module.ExcludeFromGeneratedCode = attrs.ExcludeFromGeneratedCode;
                    }
                }

                if (!String.IsNullOrEmpty(startUpProgramName))
                {
                    Macrofilter program = newProgram.FindMacrofilter(startUpProgramName);
                    if (program != null)
                    {
                        try
                        {
                            // Only a normal task with no inputs or outputs in an unlocked module
                            // is turned into a worker task, and it is disabled unless it is Main.
                            // Any other macrofilter is passed to SetStartMacrofilter unchanged.
                            if (program.UseType == MacroUseType.Normal &&
                                program.Structure == MacroStructure.Task && program.Inputs.Count == 0 &&
                                program.Outputs.Count == 0 && !program.ParentModule.IsLocked)
                            {
                                program.SetUseType(MacroUseType.WorkerTask);

                                if (!program.IsMain)
                                    program.SetWorkerTaskDisabled(true);
                            }
                            newProgram.SetStartMacrofilter(program);
                        }
                        catch (ArgumentException e)
                        {
                            Log.Instance.WriteMessage(LogLevel.Warning, string.Format(Translator.Tr("Unable to use macrofilter \"{0}\" as startup program."), startUpProgramName) + " " + e.Message);
                        }
                    }
                    else
                    {
                        Log.Instance.WriteMessage(LogLevel.Warning, string.Format(Translator.Tr("Defined program start macrofilter \"{0}\" not found."), startUpProgramName));
                    }
                }

                // Main always ends up as a worker task. It is disabled when it is not the start
                // macrofilter, for example when the startup name selected another task.
                if (newProgram.Main.UseType != MacroUseType.WorkerTask)
                {
                    newProgram.Main.SetUseType(MacroUseType.WorkerTask);
                    if (!newProgram.Main.IsStart)
                        newProgram.Main.SetWorkerTaskDisabled(true);
                }
                    
                // An optional check set in the options. Each problem is logged as a warning that
                // selects the filter, or failing that its macrofilter variant, so it reaches the
                // problems dialog.
                if (AVSSettings.Instance.Options.ProgramEditorSettings.CheckArraySyncDuringLoading)
                {
                    SetLoadProgress(70,
                        Translator.Tr("Checking array synchronization..."));

                    foreach (var inputsArraySynchronization in ProgramMetadataAnalysis.GetArraySyncProblems(newProgram, true, false, false))
                    {
                        Log.Instance.WriteMessage(LogLevel.Warning,
                            inputsArraySynchronization.ProblemDescription,
                            new ConsoleSelectionObject(inputsArraySynchronization.Filter ?? (object)inputsArraySynchronization.ParentMacrofilterVariant, ZENLEVIO.Common.SelectionType.Normal, true));
                    }
                }

                

                // A view file that cannot be read is only a warning; viewDoc stays null and
                // previews are skipped.
                if (!String.IsNullOrEmpty(viewFilePath))
                {
                    try
                    {
                        viewDoc = new XmlDocument();
                        using (StreamReader streamReader = new StreamReader(viewFilePath))
                            viewDoc.Load(streamReader);
                    }
                    catch (Exception e)
                    {
                        viewDoc = null;
                        Log.Instance.WriteMessage(LogLevel.Warning, Translator.Tr("Failed to open view file: ") + viewFilePath + ". " + e.Message);
                    }
                }

                string projectDir = Path.GetDirectoryName(fileName);

                if (attachmentsNode != null)
                {
                    SetLoadProgress(80, Translator.Tr("Loading attachments..."));

                    // Attachment paths are resolved against the project directory.
                    LoadAttachments(attachmentsNode, projectDir, newProgram);
                }

                if (uiDoc != null)
                {
                    SetLoadProgress(90, Translator.Tr("Loading HMI..."));

                    // The HMI panel is initialised before the designer loads the document against
                    // the new model.
                    initHmiPanel();
                    hmiPanel.Designer.LoadFromXml(newProgram, uiDoc);
                }

                SetLoadProgress(95, Translator.Tr("Loading program..."));

                // From here on the method works through the programModel field rather than
                // newProgram.
                SetNewProgramModel(newProgram);

                macrofiltersNavigator.RestoreHistory(newProgram);

                ResetPropertiesWindowState();


                // Settings are committed only once the new model is in place.
                codeGeneratorSettings = tmpCodeGeneratorSettings;
                libraryGenerationSettings = tmpLibraryGenerationSettings;
                runtimeExecutableSettings = tmpRuntimeExecutableSettings;

                // A missing file fails the whole load with ArgumentException, which is rewrapped
                // below and undoes any watches already added.
                foreach (String path in includedFilePaths)
                {
                    if (!File.Exists(path))
                    {
                        throw new ArgumentException(string.Format(Translator.Tr("Cannot open project's file \"{0}\". The file does not exist."), path));
                    }
                    projectFileManager.WatchFile(path);
                }
            }
            catch (Exception ex)
            {
                // Unwatching here keeps watches from a failed load from lingering; the translated
                // header comes before the cause's message.
                string fullExceptionString = String.Format("{0}\r\n\r\n{1}", Translator.Tr("There was a problem while loading the program."), ex.Message);
                projectFileManager.UnwatchAll();
                throw new ApplicationException(fullExceptionString, ex);
            }

            // Previews are loaded against the installed model. Undo is suspended for the layout
            // and resumed in finally, even when loading throws.
            if (viewDoc != null)
            {
                SetLoadProgress(95, Translator.Tr("Loading previews..."));

                programModel.ChangeService.UndoEngine?.Suspend();
                try
                {
                    dataPreviewsPanel.LoadLayoutFromXml(viewDoc);
                    if (hmiDocument != null)
                        hmiDocument.UpdateActiveState();
                }
                catch (Exception ex)
                {
                    throw new LoadingProgramException(string.Format("{0}\r\n\r\n{1}", Translator.Tr("There was a problem while loading previews."), ex.Message), ex);
                }
                finally
                {
                    programModel.ChangeService.UndoEngine?.Resume();
                }
            }

            SetLoadProgress(99, Translator.Tr("Checking program..."));

            programModel.CheckAllMacrofilterInstancesConsistency();

            // Example: an executor upgrade with unchanged libraries still marks the project as
            // changed.
            IsProgramChanged = (isProgramUpdated || isLibUpdated);

            UpdateWindowTitle();
            // Restores the project directory as current, since the loading steps above may have
            // changed it.
            Environment.CurrentDirectory = Path.GetDirectoryName(fileName);

            programModel.LoadAdditionalAttributesData(null);

            // Runs before problems are collected, so invalid formula warnings appear in the
            // dialog.
            VerifyAllFormulas();

            BringProjectExplorerToFront();

            // Info-level entries alone do not open the dialog. Only errors, warnings or
            // questions do.
            IProgramProblem[] problems = GetProgramLoadingProblems(loadStartTime).ToArray();
            if (problems.Any(problem => problem.Level == ProgramProblemLevel.Error || problem.Level == ProgramProblemLevel.Warning || problem.Level == ProgramProblemLevel.Question))
            {
                // The dialog is disposed when closed; selecting an entry navigates to where the
                // problem was found.
                using (ProgramProblemsDlg progProblemDlg = new ProgramProblemsDlg())
                {
                    progProblemDlg.HelpButton = false;
                    progProblemDlg.HeaderText = Translator.Tr("This Program Has Issues");
                    progProblemDlg.InformationText = Translator.Tr("The following issues appeared during program loading:");
                    progProblemDlg.ButtonsVisible = ProgramProblemsDlg.Buttons.Close;
                    progProblemDlg.SetProblems(problems);

                    //Navigate to macrofilter/program/filter where problem was detected
                    progProblemDlg.ProgramProblemSelected += (sender, args) => MarkProgramProblem(args.Problem);

                    progProblemDlg.ShowDialog(this);
                }
            }

            // Deprecation warnings are issued after problem collection, so they do not appear in
            // the dialog.
            foreach (var inst in programModel.AllInstances)
            {
                inst.MaybeWarnAboutDeprecation();
            }

            // Version-specific upgrades run last, on the fully installed model.
            PerformProgramUpdate(versionString, programRevision);
        }

        /// <summary>
        /// Version.Parse throws on a non-empty string that is not a version. Examples: "5.1" with
        /// an empty revision updates explicit expressions; "5.1" with revision "90000" does
        /// nothing; "4.3" offers the sections upgrade.
        /// </summary>
        private void PerformProgramUpdate(string programVersion, string programRevision)
        {
            if (string.IsNullOrEmpty(programVersion))
                return;

            Version v = Version.Parse(programVersion);
            if (v.Major == 5 && v.Minor < 2)
            {
                // before 5.2
                int rev;
                // Short-circuit order: an empty, non-numeric or low revision all count as old.
                if (string.IsNullOrEmpty(programRevision) || !int.TryParse(programRevision, out rev) || rev < 85970)
                {
                    // Editors are reloaded only when the update changed something.
                    if (ProgramHelpers.UpdateExplicitExpression(programModel))
                    {
                        macrofiltersNavigator.ReloadEditors();
                    }
                }
            }

            if (v.Major < 5)
            {
                MaybeAskForSectionRefactoring();
                return;
            }
        }

        /// <summary>
        /// Asks only when the dialog is still enabled and an upgrade is needed. Yes upgrades to
        /// sections, No hides all sections, and Cancel leaves the program unchanged.
        /// </summary>
        private void MaybeAskForSectionRefactoring()
        {
            if (!AVSSettings.Instance.Options.DisabledDialogsSettings.AskForSectionsRefactoring)
                return;

            if (!ProgramHelpers.CheckIfUpgradeToSectionsIsNecessary(programModel))
                return;

            MessageBoxParameters parameters = new MessageBoxParameters()
                                              {
                                                  Owner = this,
                                                  Header = Translator.Tr("Do you want to update your project to use sections?"),
                                                  Message = Translator.Tr("You project was saved in an older version of WelreVio and sections are new in 5.0.\n\nNote: Changes can be reverted using CTRL+Z"),
                                                  Buttons = MessageBoxButtons.YesNoCancel,
                                                  Icon = MessageBoxIcon.Question,
                                                  CustomYesText = Translator.Tr("Upgrade"),
                                                  CustomNoText = Translator.Tr("Don't use sections"),
                                                  CustomCancelText = Translator.Tr("Continue, without changes"),
                                                  CheckboxText = Translator.Tr("Do not show this window again.")
                                              };

            DialogResult pressedButton = MessageBox.ShowCustom(parameters);
            // The checkbox is saved whatever button is pressed, so even Cancel can turn the
            // question off.
            if (parameters.CheckboxChecked)
                AVSSettings.Instance.Options.DisabledDialogsSettings.AskForSectionsRefactoring = false;
            

            if (pressedButton == DialogResult.Yes)
            {
                ProgramHelpers.UpgradeProgramToSections(programModel, true);
            }
            else if (pressedButton == DialogResult.No)
            {
                ProgramHelpers.HideAllSections(programModel);
            }
        }

        /// <summary>
        /// Logs one warning for each expression filter instance that has at least one invalid
        /// output, and leaves valid ones silent.
        /// </summary>
        private void VerifyAllFormulas()
        {
            // The matching instances are materialized with ToList before the loop.
            var instances = programModel.AllInstances.Where(i => i.FilterType is ExpressionRepoItem).ToList();
            foreach (FilterInstance instance in instances)
            {
                if (!instance.Outputs.Any(o => !o.IsValid))
                    continue;

                string errorMessages = "";
                // Validity is checked on the instance's outputs, while the messages come from the
                // filter type's outputs. Example: output "A" with error "e" adds "\n A: e".
                var failedOutputs = ((ExpressionRepoItem)instance.FilterType).Outputs.Where(o => !o.IsValid);
                foreach (var output in failedOutputs)
                {
                    foreach (var error in output.VerificationResults.Errors)
                        errorMessages += "\n " + output.Name + ": " + error.Message;
                }

                // The warning carries the instance's index and section location, and selects the
                // instance when clicked.
                Log.Instance.WriteMessage(LogLevel.Warning, Translator.Tr("Invalid formula #{0} in {1}. Details: {2}", instance.FindInstanceIndex(), instance.ParentSection.ShortLocationDescription, errorMessages), new ConsoleSelectionObject(instance, ZENLEVIO.Common.SelectionType.Normal, true));
            }
        }

        /// <summary>
        /// A lazy iterator; the caller's ToArray runs it once. Entries logged strictly after
        /// loadStartTime are deduplicated by message, keeping the first. They are returned as
        /// errors (including fatal), then warnings, then infos other than "Loaded program.",
        /// followed by the model's pre-execution issues.
        /// </summary>
        private IEnumerable<IProgramProblem> GetProgramLoadingProblems(DateTime loadStartTime)
        {
            List<LogItem> logItems = Log.Instance.LogItems.Where(item => item.DateTime > loadStartTime)
                                                          .GroupBy(p => p.Message)
                                                          .Select(p => p.First())
                                                          .ToList();

            var errors = logItems.Where(item => item.Level == LogLevel.Error || item.Level == LogLevel.Fatal).ToList();
            var warnings = logItems.Where(item => item.Level == LogLevel.Warning).ToList();
            var infos = logItems.Where(item => item.Level == LogLevel.Info).ToList();

            foreach (var error in errors)
            {
                if (error.LogObject != null)
                    yield return new DescribedProgramProblem(error.Message, ProgramProblemLevel.Error, error.LogObject);
                else
                    yield return new DescribedProgramProblem(error.Message, ProgramProblemLevel.Error);
            }
            foreach (var warning in warnings)
            {
                if (warning.LogObject != null)
                    yield return new DescribedProgramProblem(warning.Message, ProgramProblemLevel.Warning, warning.LogObject);
                else
                    yield return new DescribedProgramProblem(warning.Message, ProgramProblemLevel.Warning);
            }
            foreach (var info in infos)
            {
                if (info.Message == "Loaded program.")
                    continue;

                if (info.LogObject != null)
                    yield return new DescribedProgramProblem(info.Message, ProgramProblemLevel.Info, info.LogObject);
                else
                    yield return new DescribedProgramProblem(info.Message, ProgramProblemLevel.Info);
            }

            foreach (var problem in programModel.GetIssuesBeforeProgramExecution(false))
            {
                yield return problem;
            }
        }

        /// <summary>
        /// Lists at most five error or fatal messages after loadStartTime, each followed by a blank
        /// line, with no deduplication. Example: seven errors give five messages plus "and 2 more";
        /// none give an empty string.
        /// </summary>
        private string GetLoadMessages(DateTime loadStartTime)
        {
            List<LogItem> errors = Log.Instance
                                     .LogItems
                                     .Where(item => item.DateTime > loadStartTime && (item.Level == LogLevel.Error || item.Level == LogLevel.Fatal))
                                     .ToList();

            if (errors.Count > 0)
            {
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < Math.Min(5, errors.Count); ++i)
                {
                    stringBuilder.AppendLine(errors[i].Message);
                    stringBuilder.AppendLine();
                }
                if (errors.Count > 5)
                    stringBuilder.AppendFormat(Translator.Tr("and {0} more. Check console for complete message list."), errors.Count - 5);
                return stringBuilder.ToString();
            }
            else
                return string.Empty;
        }

        #endregion
    }
}

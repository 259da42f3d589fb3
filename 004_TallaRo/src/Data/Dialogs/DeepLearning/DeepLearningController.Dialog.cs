/*
 * Opens the deep-learning training editor and keeps its thumbnails and filters up to date. Run
 * loops on the UI side: it picks and checks a configuration directory, loads or creates a
 * TrainingConfig, and calls ShowDialog. If the dialog was closed through ChangeModelPath, Run
 * disposes the controller and repeats the loop with a new one. ShowDialog prepares the model
 * files, wires view and model events, starts thumbnail loading and selects the first class and
 * element before showing the view. Thumbnails come either from the existing cache or from a
 * background loader, whose callback adds the file under a shared lock and then refreshes every
 * element with that path.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BravaRex.Garmetra;
using BravaRex;
using ZENLEVIO.Common;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using ThumbnailManager;
using System.Threading;
using Path = System.IO.Path;


namespace TallaRo.Data.Dialogs.DeepLearning
{
    public partial class DeepLearningController : IDisposable
    {
        /// <summary>
        /// Steps run in a fixed order and ShowDialog returns the view's result. Events are wired
        /// before default data is created, so model events such as ClassAdded raised from that
        /// point on reach the controller. Thumbnails are started before the first element is
        /// selected. Run calls this once per controller instance.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            CheckServiceInstalled();
            ownerWindow = owner;
            view.SetConfig(model);
            if (model.PrepareToOpen(false))
                ProgramChanged();

            // A version carried over from ChangeModelPath through Run replaces the model directory
            // name before the file checks below use it.
            if (!string.IsNullOrEmpty(VersionToLoadOnStartup))
            {
                this.WriteModelName(VersionToLoadOnStartup, true);
                model.ModelDirectoryName = VersionToLoadOnStartup;
            }

            // The base model file is re-linked from the versioned directory in two cases: when
            // both files exist but their hashes differ, or when only the versioned file exists.
            // Either way the base directory then holds the selected version's model.
            if (!string.IsNullOrEmpty(model.ModelDirectoryName))
            {
                if (File.Exists(model.VersionedModelFile) && File.Exists(model.ModelFile) && !FileHelpers.CompareFilesUsingHash(model.VersionedModelFile, model.ModelFile))
                    model.LinkModelFromVersionedDirectoryToBaseDirectory();
                if (File.Exists(model.VersionedModelFile) && !File.Exists(model.ModelFile))
                    model.LinkModelFromVersionedDirectoryToBaseDirectory();
            }

            // The thumbnails file is backed up before RecreateThumbnails below starts adding to
            // the thumbnail cache.
            if (File.Exists(model.ThumbnailsFile))
                model.CreateBackupCopy(model.ThumbnailsFile);

            // Run assigns this state just before deserializing an existing configuration, so
            // DeserializeConfig can record upgrade results for this point.
            if (postDeserializationState != null)
            {
                foreach (var notification in postDeserializationState.PostUpgradeNotifications)
                    ShowMessageBox(Translator.Tr("Configuration was upgraded"), notification, MessageBoxButtons.OK, MessageBoxIcon.Information);
                if (postDeserializationState.CreateFirstModelVersion)
                {
                    CreateInitialModelVersion();
                    // The flag is cleared so the initial version is created only once for this
                    // deserialization state.
                    postDeserializationState.CreateFirstModelVersion = false;
                }
            }

            InitEvents();

            // For a new configuration, the source image folder is created only when images are
            // meant to be copied into the configuration directory.
            if (model.IsNewlyCreated())
            {
                if (model.CopyImagesToConfigDir)
                    Directory.CreateDirectory(model.SourceImagesDir);

                model.CreateDefaultData();
            }

            // This needs CreateThumbnailLoader to have run already, as Run does, because elements
            // without a cached thumbnail are queued on thumbnailsLoader.
            RecreateThumbnails();

            view.FillPlugin();

            view.ShowMissingImagesNotification(model.Elements.Any(e => !e.Valid));

            view.UpdateModelsList(model.GetModelsList(false));

            model.Setup();
            UpdateAlgorithmSpecificSettings();

            // The first class and first element, if there are any, become current so the view does
            // not open with nothing selected.
            if (model.Classes.Any())
                model.ChangeClass(model.Classes.First().Name);

            if (model.Elements.Any())
                selectionManager.CurrentElement = model.Elements.First();

            view.ShowGeneralStatistics(model.GetGeneralStatistics());

            InitServerListener();

            view.OnElementChanged();

            // In TestMode the call blocks until every loadable element has a thumbnail, so the
            // dialog opens with a complete set.
            if (TestMode)
                WaitForAllThumbnails();

            InitFilters();

            // If the modal loop throws, the listener set up by InitServerListener is stopped
            // before the exception is rethrown to Run's caller.
            try
            {
                return view.ShowDialog(owner);
            }
            catch (Exception)
            {
                ServerListener.Stop();
                throw;
            }
        }

        /// <summary>
        /// Connects every view request and three model notifications to their handlers. Handlers
        /// are only ever added here. ShowDialog calls this once per controller, so each handler is
        /// attached only once.
        /// </summary>
        private void InitEvents()
        {
            view.RemoveElementsRequested += ViewOnRemoveElementsRequested;
            view.WindowClosed += ViewOnWindowClosed;
            view.BeforeWindowClosed += ViewOnBeforeWindowClosed;
            view.MarkedRegionChangeRequested += ViewOnMarkedRegionChangeRequested;
            view.NextElementSelectionRequested += ViewNextElementSelectionRequested;
            view.PreviousElementSelectionRequested += ViewPreviousElementSelectionRequested;
            // Both solve requests copy the element collection into a list when the event fires, so
            // later changes to the collection do not affect the batch being solved.
            view.SolveAllElementsRequested += () => ViewOnSolveElementsRequested(model.Elements.ToList());
            view.SolveSelectedElementsRequested += () => ViewOnSolveElementsRequested(SelectedElements.ToList());
            // Start and continue share PerformTraining; the flag passed in tells it whether to
            // continue the existing training.
            view.TrainingStartRequested += () => PerformTraining(false);
            view.TrainingContinueRequested += () => PerformTraining(true);
            view.ModelDetailsRequested += () => ViewOnModelDetailsRequested();
            view.ConfigPropertyChanged += ViewConfigPropertyChanged;
            view.AlgorithmSettingsUpdateRequested += ViewOnAlgorithmSettingsUpdateRequested;
            view.AddNewObjectRequested += ViewOnAddNewObjectRequested;
            view.SelectedObjectChanged += ViewOnSelectedObjectChanged;
            view.ObjectUpdateRequested += ViewObjectUpdateRequested;
            view.RemoveSelectedObjectRequested += ViewOnRemoveSelectedObjectRequested;
            view.SetCurrentObjectClassRequested += ViewOnSetCurrentObjectClassRequested;
            view.SelectElementRequested += ViewOnSelectElementRequested;
            view.SelectMultipleElementsRequested += ViewOnSelectMultipleElementsRequested;
            view.ElementClassChangeRequested += ViewOnElementClassChangeRequested;
            view.ElementTypeOfSetChangeRequested += ViewOnElementTypeOfSetChangeRequested;
            view.RoiChangeRequested += ViewOnRoiChangeRequested;
            view.RoiSetToAllRequested += ViewOnRoiSetToAllRequested;
            view.ImportMaskRequested += ViewOnImportMaskRequested;
            view.ExportMaskRequested += ViewOnExportMaskRequested;
            view.ExportPointsRequested += ViewOnExportPointsRequested;
            view.ImportDataFromFilesRequested += ViewImportDataFromFilesRequested;
            view.RegionViewModeChanged += ViewOnRegionViewModeChanged;
            view.OpenAddImageDialogRequested += ViewOnOpenAddImageDialogRequested;
            view.OpenAddImagesAndMasksDialogRequested += ViewOnOpenAddImagesAndMasksDialogRequested;
            view.ExportImagesAndMasksRequested += ViewOnExportImagesAndMasksRequested;
            view.AddImagesDragAndDropRequested += ViewOnAddImagesDragAndDropRequested;
            view.CurrentElementImportPointsRequested += ViewOnCurrentElementCurrentElementImportPointsRequested;
            view.ChangeFilterRequested += ViewOnChangeFilterRequested;
            view.AdditionalFilterRequested += View_AdditionalFilterRequested;
            view.AdditionalFilterChanged += View_AdditionalFilterChanged;
            view.RedrawingThumbnailsRequested += ViewOnRedrawingThumbnailsRequested;
            view.FirstVisibleElementChanged += ViewOnFirstVisibleElementChanged;
            view.NewInstanceCreated += ViewOnNewInstanceCreated;
            view.DefaultThresholdRequested += ViewOnDefaultThresholdRequested;
            view.CurrentInstanceSplitRequested += ViewCurrentInstanceSplitRequested;
            view.HeatmapChangeRequested += ViewHeatmapChangeRequested;
            view.AddNewRoiRequested += ViewAddNewRoiRequested;
            view.AssociatedRoiSelected += ViewAssociatedRoiSelected;
            view.RemoveCurrentElementRequested += View_RemoveCurrentElementRequested;
            view.ChangePathRequested += ViewOnChangePathRequested;
            view.TransformPathsRequested += ViewOnTransformPathsRequested;
            view.ChangeModelPathRequested += ViewOnChangeModelPathRequested;
            view.ChangeMultipleImagesPathsRequested += ViewOnChangeMultipleImagesPathsRequested;
            view.TemplateEdgesRequested += ViewOnTemplateEdgesRequested;
            view.SaveTrainingReportRequested += () => { return SaveReport(); };
            view.DebugRequested += () => { return; };
            // The raw heatmap for the current element and class is disposed as soon as
            // SetRawHeatmap returns.
            view.RawHeatmapRequested += () =>
            {
                using (var image = model.GetRawHeatmap(CurrentElement, model.CurrentClassIndex))
                    view.SetRawHeatmap(image);
            };
            view.AutoMarkingRequested += (useSetup) => AutoMark(useSetup);
            view.ImportDataFromZillinRequested += (path) => ImportDataFromZillin(path);
            view.ExportDataToZillinRequested += () => ExportDataToZillin();
            view.OpenVersionDetailsRequested += ViewOnOpenVersionDetailsRequested;
            // These model events are subscribed here rather than in the constructor, so they refer
            // to the model assigned before ShowDialog.
            model.ElementsRemoved += ModelOnElementsRemoved;
            model.SelectedClassChanged += ModelOnSelectedClassChanged;
            model.ClassAdded += ModelOnClassAdded;
        }

        /// <summary>
        /// Replaces the configuration and points the selection manager at it, so selection and
        /// filtering work on the new configuration's elements.
        /// </summary>
        public void AssignExistingModel(TrainingConfig newModel)
        {
            model = newModel;
            selectionManager.SetElementsProvider(newModel);
        }

        /// <summary>
        /// Returns Cancel when the location selector is cancelled. Otherwise it returns the
        /// dialog's result and, on OK, writes the model's LocationDir back to modelDirectory. A
        /// non-empty modelDirectory on entry skips the selector for the first pass. For example,
        /// "Models\\A" is opened directly, and the selector appears only if that directory is
        /// rejected or the user asks for another location.
        /// </summary>
        internal static DialogResult Run(Control owner, IDeepLearningPluginCreator creator, string workingDirectory, ref string modelDirectory, TrainingMode startingMode,
            byte[] legacyPluginData, List<CustomAttribute> additionalConfiguration)
        {
            IDeepLearningPluginView view = null;
            DeepLearningController controller = null;
            bool skipSelection = !string.IsNullOrEmpty(modelDirectory);
            // The CreateOnly attribute requires the chosen directory to be empty, so this call can
            // only create a new configuration.
            bool createOnly = additionalConfiguration.Any(i => i.Name == "CreateOnly" && ((bool)i.Value));

            string configDirectory = null;
            string requestedVersion = null;
            while (true)
            {
                // A new view and controller are made only on the first pass or after a location
                // change disposed the old ones. Validation failures that continue the loop reuse
                // the same pair.
                if (controller == null)
                {
                    view = creator.CreateView();
                    var serverCommunication = creator.CreateServerCommunication();
                    var serviceHelper = creator.CreateServiceHelper();
                    controller = creator.CreateController(view, serverCommunication, serviceHelper);
                    view.SelectionManager = controller.SelectionManager;
                }
                if (skipSelection)
                {
                    configDirectory = modelDirectory;
                    skipSelection = false;
                }
                else
                {
                    // Legacy bytes are cleared whenever the selector is shown, so a directory
                    // picked there never falls back to them.
                    legacyPluginData = null;
                    // The selector opens with the previously tried directory, so after a rejection
                    // the user starts from the path that failed.
                    using (var selector = view.CreateLocationSelector(startingMode, workingDirectory, configDirectory))
                    {
                        if (selector.ShowDialog() != DialogResult.OK)
                        {
                            controller.Dispose();
                            return DialogResult.Cancel;
                        }

                        configDirectory = selector.ModelPath;
                    }
                }

                // A relative configDirectory is resolved against workingDirectory, or against the
                // process's current directory when workingDirectory is null. An absolute one is
                // used as it is. For example, "C:\\Work" with "Models\\A" gives
                // "C:\\Work\\Models\\A".
                var fullConfigDirectoryPath = Path.GetFullPath(Path.Combine(workingDirectory ?? "", configDirectory));

                // A true result means the user declined to create the directory or creation
                // failed. Because skipSelection is already false at this point, the loop goes back
                // to the selector.
                if (CreateModelDirectoryIfNeeded(fullConfigDirectoryPath, controller))
                    continue;

                bool directoryNotEmpty;
                try
                {
                    // Only the directory's top level is checked. An entry of any kind, file or
                    // subdirectory, counts as not empty.
                    directoryNotEmpty = Directory.EnumerateFileSystemEntries(fullConfigDirectoryPath).Any();
                }
                catch (Exception ex)
                {
                    controller.ShowMessageBox(Translator.Tr("Cannot open directory"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }

                DirectoryInfo dInfo = new DirectoryInfo(fullConfigDirectoryPath);

                // The directory's own read-only attribute is checked here; the files inside it are
                // checked below.
                if ((dInfo.Attributes & FileAttributes.ReadOnly) != 0)
                {
                    controller.ShowMessageBox(Translator.Tr("Cannot use read-only directory"), Translator.Tr("Deep Learning model or editor configuration cannot be saved to read-only directory."), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }

                if (directoryNotEmpty && createOnly)
                {
                    controller.ShowMessageBox(Translator.Tr("Directory is not empty"), Translator.Tr("Select empty directory for new training configuration."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    continue;
                }

                if (directoryNotEmpty)
                {
                    // Only top-level entries are checked. The first read-only entry found produces
                    // one message and sends the user back to the selector.
                    bool foundReadOnlyFile = false;
                    foreach (string filePath in Directory.EnumerateFileSystemEntries(fullConfigDirectoryPath))
                    {
                        FileInfo fInfo = new FileInfo(filePath);
                        if ((fInfo.Attributes & FileAttributes.ReadOnly) != 0)
                        {
                            controller.ShowMessageBox(Translator.Tr("Directory contains read-only files"), Translator.Tr("Selected directory contains read-only files which may lead to some problems. \nSelect a different directory or remove the read-only attributes."), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            foundReadOnlyFile = true;
                            break;
                        }
                    }
                    if (foundReadOnlyFile)
                        continue;
                }

                TrainingConfig newModel;
                if (directoryNotEmpty)
                {
                    // pluginconfig.xml is used when present. Without it, legacy bytes are used if
                    // any were passed in and survived the selector; otherwise the directory is
                    // rejected.
                    var configFile = Path.Combine(fullConfigDirectoryPath, "pluginconfig.xml");
                    byte[] data;
                    if (!File.Exists(configFile))
                    {
                        if (legacyPluginData == null || legacyPluginData.Length == 0)
                        {
                            controller.ShowMessageBox(Translator.Tr("Configuration not found"), Translator.Tr("Selected directory does not contain {0} file, which is needed to edit training configuration.", "pluginconfig.xml"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }

                        data = legacyPluginData;
                    }
                    else
                    {
                        data = File.ReadAllBytes(configFile);
                    }
                    try
                    {
                        // A fresh results object is set before each deserialization attempt, so
                        // ShowDialog sees only this load's upgrade notifications.
                        controller.postDeserializationState = new DeserializationResults();
                        newModel = TrainingConfig.DeserializeConfig(data, startingMode, controller);
                    }
                    catch (Exception ex)
                    {
                        controller.ShowMessageBox(Translator.Tr("Cannot load configuration"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }
                }
                else
                {
                    // An empty directory gets an empty configuration for the starting mode,
                    // flagged as newly created.
                    newModel = ConfigurationFactory.CreateEmptyObject(startingMode);
                    newModel.newlyCreated = true;
                }

                // The path is recorded as recent, in absolute form, only after the configuration
                // has loaded or been created.
                DLSettings.Instance.AddRecentModelPath(ZENLEVIO.Common.PathUtility.ToAbsolute(configDirectory, workingDirectory), startingMode);
                DLSettings.Save();

                newModel.Initialize(controller, workingDirectory, configDirectory, startingMode);

                // A version requested before the last location change is handed to this controller
                // once and then forgotten.
                if (!string.IsNullOrEmpty(requestedVersion))
                {
                    controller.VersionToLoadOnStartup = requestedVersion;
                    requestedVersion = null;
                }

                view.InitCustomOptions(additionalConfiguration);
                controller.CreateThumbnailLoader();
                var result = controller.ShowDialog(owner);
                // Anything other than a location request ends Run and disposes the controller.
                // Note that Cancel leaves modelDirectory unchanged.
                if (!controller.ChangeLocationRequested)
                {
                    if (result == DialogResult.OK)
                        modelDirectory = controller.model.LocationDir;
                    controller.Dispose();
                    return result;
                }

                // When SkipSelection is set, the next pass opens the new location directly, and
                // modelDirectory already points there even if that pass is later cancelled.
                configDirectory = controller.RequestedNewModelLocation;
                if (controller.SkipSelection)
                {
                    modelDirectory = configDirectory;
                    skipSelection = true;
                }
                if (!string.IsNullOrEmpty(controller.RequestedVersionLoad))
                {
                    requestedVersion = controller.RequestedVersionLoad;
                }
                controller.Dispose();
                // Clearing the controller makes the next pass build a fresh view and controller
                // for the new location.
                controller = null;
            }
        }

        /// <summary>
        /// Refreshes the thumbnails of all elements whose FullPath is in fullPaths and notifies the
        /// view once if any changed. The lookup is built under elementDeletionLock as a snapshot.
        /// Paths with no matching element are skipped, and two elements sharing "a.png" are both
        /// refreshed.
        /// </summary>
        private void UpdateThumbnailsByPaths(IEnumerable<string> fullPaths)
        {
            //create dictionary with full path as a key, supports elements with the same path
            Dictionary<string, List<TrainingElement>> elementsDictionary;
            lock (elementDeletionLock)
                elementsDictionary = model.Elements.GroupBy(k => k.FullPath).ToDictionary(k => k.Key, v => v.ToList());

            bool updateElementView = false;
            foreach (var path in fullPaths)
            {
                //if element is not found on the list, it was already removed - we can ignore it
                List<TrainingElement> foundElements;
                if (elementsDictionary.TryGetValue(path, out foundElements))
                {
                    foreach (var item in foundElements)
                    {
                        item.LoadThumbnail();
                        model.UpdateThumbnail(item);
                        updateElementView = true;
                    }
                }
            }
            // Batch refreshes pass false to the view; UpdateCurrentThumbnail passes true for the
            // current element only.
            if (updateElementView)
                view.ThumbnailUpdated(false);
        }

        private void UpdateCurrentThumbnail()
        {
            if (CurrentElement == null)
                return;
            model.UpdateThumbnail(CurrentElement);
            view.ThumbnailUpdated(true);
        }

        /// <summary>
        /// Polls every 50 ms until every element has a ThumbnailImageBase. Elements with an
        /// external image that is not valid are skipped, because their thumbnails are not waited
        /// for. loadAreAllThumbnails is set when a thumbnail is still missing.
        /// </summary>
        internal void WaitForAllThumbnails()
        {
            while (true)
            {
                bool loadAreAllThumbnails = false;
                foreach (var element in model.Elements)
                {
                    if ((element.HasExternalImage && !element.Valid))
                        continue;

                    if (element.ThumbnailImageBase == null)
                    {
                        loadAreAllThumbnails = true;
                        break;
                    }
                }
                if (!loadAreAllThumbnails)
                    break;
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Clears the disabled flag and subscribes a new loader. ReleaseThumbnailLoader undoes
        /// both, and LoadThumbnail needs this to have run first.
        /// </summary>
        public void CreateThumbnailLoader()
        {
            thumbnailLoaderDisabled = false;
            thumbnailsLoader = new BackgroundThumbnailLoader();
            thumbnailsLoader.LoadThumbnail += ThumbnailsLoader_LoadThumbnail;
        }

        /// <summary>
        /// Runs when the background loader finishes a path. It ignores the call after release or
        /// when the file is gone, adds the thumbnail under DirectoryBasedConfig.FileLocker at the
        /// model's thumbnail size, and then refreshes the matching elements.
        /// </summary>
        private void ThumbnailsLoader_LoadThumbnail(string path)
        {
            if (thumbnailLoaderDisabled)
                return;
            if (!File.Exists(path))
                return;
            lock (DirectoryBasedConfig.FileLocker)
            {
                model.ThumbsManager.AddThumbnail(path, model.ThumbnailSize.Width, model.ThumbnailSize.Height);
            }
            UpdateThumbnailsByPaths(new[] { path });
        }

        /// <summary>
        /// The flag is set first so a callback still arriving is ignored. Calling this again is
        /// harmless, because thumbnailsLoader is then null.
        /// </summary>
        private void ReleaseThumbnailLoader()
        {
            thumbnailLoaderDisabled = true;
            if (thumbnailsLoader == null)
                return;
            thumbnailsLoader.LoadThumbnail -= ThumbnailsLoader_LoadThumbnail;
            thumbnailsLoader.Cancel();
            thumbnailsLoader = null;
        }

        /// <summary>
        /// A cached thumbnail is applied right away. Otherwise the path is queued and
        /// ThumbnailsLoader_LoadThumbnail completes the element later.
        /// </summary>
        internal void LoadThumbnail(TrainingElement element)
        {
            if (model.ThumbsManager.ThumbnailExists(element.FullPath))
            {
                element.LoadThumbnail();
                model.UpdateThumbnail(element);
                return;
            }
            thumbnailsLoader.LoadThumbnailAsync(element.FullPath);
        }

        private void RecreateThumbnails()
        {
            if (!model.Elements.Any())
                return;
            foreach (var element in model.Elements)
                LoadThumbnail(element);
        }

        /// <summary>
        /// Returns false when the directory exists or was created. Returns true when Run should go
        /// back to selection, either because the user answered No or because creation threw.
        /// </summary>
        private static bool CreateModelDirectoryIfNeeded(string configDirectoryPath, DeepLearningController controller)
        {
            if (Directory.Exists(configDirectoryPath))
                return false;
            if (controller.ShowMessageBox(Translator.Tr("Do you want to create new directory?"), Translator.Tr("Selected directory does not exist."), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return true;
            try
            {
                Directory.CreateDirectory(configDirectoryPath);
            }
            catch (Exception ex)
            {
                controller.ShowMessageBox(Translator.Tr("Unable to create directory"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Records the requested location and closes the view. Run reads these properties once
        /// ShowDialog returns. For example, ChangeModelPath("B", true, "v2") reopens B without the
        /// selector, with VersionToLoadOnStartup set to "v2".
        /// </summary>
        public void ChangeModelPath(string path, bool skipSelection, string version = null)
        {
            RequestedNewModelLocation = path;
            ChangeLocationRequested = true;
            RequestedVersionLoad = version;
            SkipSelection = skipSelection;
            view.Close();
        }

        public void UpdateFilteredElements()
        {
            selectionManager.UpdateFilteredElements(true);
        }

        /// <summary>
        /// Builds the filter list for the current mode. Index 0 filters actual values and index 1
        /// predicted ones, which UpdateFilters relies on. Other modes get no filters.
        /// </summary>
        private void InitFilters()
        {
            filters.Clear();
            if (model.Mode == TrainingMode.Classification)
            {
                filters.Add(new ActualNameFilter());
                filters.Add(new PredictedNameFilter());
            }
            if (model.Mode == TrainingMode.Supervised)
            {
                filters.Add(new ActualFeaturesFilter());
                filters.Add(new PredictedFeaturesFilter(model));
            }
            UpdateFilters();
        }

        /// <summary>
        /// Refills the options of the two filters from the model. Actual options are the class
        /// names plus None; predicted options are the trained class names plus a translated
        /// no-result entry. For example, classes A and B give A, B, None. Without both filters
        /// nothing is changed.
        /// </summary>
        private void UpdateFilters()
        {
            if (model.Mode == TrainingMode.Classification)
            {
                if (filters.Count < 2) return;
                var actual = model.Classes.Select(c => c.Name).ToList();
                actual.Add(TrainingClass.None.Name);
                filters[0].Options = actual.ToArray();

                var predicted = model.TrainedClasses.Select(c => c.Name).ToList();
                predicted.Add(Translator.Tr("Not classified"));
                filters[1].Options = predicted.ToArray();
            }

            if (model.Mode == TrainingMode.Supervised)
            {
                if (filters.Count < 2) return;
                var actual = model.Classes.Select(c => c.Name).ToList();
                actual.Add(TrainingClass.None.Name);
                filters[0].Options = actual.ToArray();

                var predicted = model.TrainedClasses.Select(c => c.Name).ToList();
                predicted.Add(Translator.Tr("No results"));
                filters[1].Options = predicted.ToArray();
            }
        }

        /// <summary>
        /// Builds the heatmap of the current element for the given id and disposes it once
        /// ShowHeatmap returns.
        /// </summary>
        public void RefreshHeatmap(int id)
        {
            using (var image = model.GetHeatmap(CurrentElement, id))
                ShowHeatmap(image);
        }

        private void ViewHeatmapChangeRequested(int id)
        {
            RefreshHeatmap(id);
        }

        /// <summary>
        /// Does nothing without a selected object. The cast requires the model to be an
        /// InstanceSegmentationTrainingConfig; for any other type it throws InvalidCastException.
        /// On a successful split, the new part becomes the current object, shown in the editor and
        /// selected in the view.
        /// </summary>
        private void ViewCurrentInstanceSplitRequested()
        {
            if (currentObject == null)
                return;

            var modelAsInstance = (InstanceSegmentationTrainingConfig)model;
            if (modelAsInstance.SplitObject(currentObject, CurrentElement, out var newObject))
            {
                currentObject = newObject;
                UpdateViewState();
                modelAsInstance.ShowObjectInEditor(CurrentElement, newObject);
                view.SelectObject(newObject);
            }
        }

        /// <summary>
        /// On cancel it returns false and path stays null; on OK it returns the chosen file.
        /// </summary>
        private bool SelectCSVFile(out string path)
        {
            path = null;
            using (var openDialog = view.CreateOpenFileDialog())
            {
                openDialog.Filter = Translator.Tr("CSV File") + @"|*.csv";
                if (openDialog.ShowDialog() != DialogResult.OK)
                    return false;
                path = openDialog.FileName;
                return true;
            }
        }

        private bool SelectCSVOrIndexFile(out string path)
        {
            path = null;
            using (var openDialog = view.CreateOpenFileDialog())
            {
                // The index filter comes first, so *.index.xml is the dialog's default file type.
                openDialog.Filter = Translator.Tr("*.index.xml File") + @"|*.index.xml|" + Translator.Tr("CSV File") + @"|*.csv";
                if (openDialog.ShowDialog() != DialogResult.OK)
                    return false;
                path = openDialog.FileName;
                return true;
            }
        }
    }
}

/*
 * Connects the editor view, the training model and a listener for the deep learning service. View
 * event handlers change the model, then usually call ProgramChanged, UpdateViewState and a
 * thumbnail refresh so the view matches the data. Any work that needs the service first goes
 * through CheckServiceOnline. Solving runs on a BackgroundWorker that sends one solution request
 * per element and waits for each, while a modal progress dialog polls the shared progress value.
 * The eventsSuppressed flag is set by CloseCommunication and FatalErrorOccurred; it blocks the
 * status and disconnect callbacks, and it turns later FatalErrorOccurred calls into no-ops.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;
using TallaRo.Data.Dialogs.DeepLearning;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Windows;
using ZENLEVIO.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public partial class DeepLearningController : IDisposable
    {
        #region Model construction
        /// <summary>
        /// Always relinks the chosen model into the base directory and writes its name. Heatmaps
        /// are preserved, statistics reset and views refreshed only when the name differs from the
        /// previous ModelDirectoryName. Selecting the same model again therefore keeps the existing
        /// statistics.
        /// </summary>
        private void StoreSelectedModel([NotNull]string selectedModelName)
        {
            var oldPath = model.ModelDirectoryName;
            model.ModelDirectoryName = selectedModelName;
            model.LinkModelFromVersionedDirectoryToBaseDirectory();
            WriteModelName(model.ModelDirectoryName, false);
            if (selectedModelName != oldPath)
            {
                PreserveHeatmaps();
                model.ResetAllStatistics();
                UpdateViewState();
                UpdateCurrentView();
                UpdateAlgorithmSpecificSettings();
            }
        }
        #endregion

        #region Communication
        /// <summary>
        /// Passes the extra post-training XML from the listener straight to the model for parsing.
        /// </summary>
        private void ServerListenerOnAdditionalPostTrainingDataReceived(System.Xml.XmlNode node)
        {
            model.ParseAdditionalPostTrainingData(node);
        }

        /// <summary>
        /// eventsSuppressed is set first, so the disconnect caused by the quit message does not
        /// reach the progress form or automatic-training handling in ServerListenerOnDisconnected.
        /// SuppressConnecting stops the listener from reconnecting before the quit, the timed wait
        /// and the final Stop.
        /// </summary>
        private void CloseCommunication()
        {
            eventsSuppressed = true;
            ServerListener.SuppressConnecting = true;
            ServerListener.SendQuitMessage();
            ServerListener.WaitForDisconnect(1000);
            ServerListener.Stop();
        }

        /// <summary>
        /// Progress handling runs only while events are not suppressed and a live progress form
        /// exists. During automatic training the form is finished as failed, closed and reported,
        /// and training is cancelled. Otherwise the form is only told about the disconnect. The
        /// welcome message is cleared with null in every case, including while events are
        /// suppressed.
        /// </summary>
        private void ServerListenerOnDisconnected()
        {
            if (!eventsSuppressed && progressForm != null && !progressForm.IsDisposed)
            {
                if (automaticTraining.Enabled)
                {
                    progressForm.FinishWork(false);
                    progressForm.Close();
                    ReportAutomaticTrainingProblem(Translator.Tr("Service disconnected"));
                    CancelAutomaticTraining(false);
                }
                else
                {
                    progressForm?.Disconnect();
                }
                view.UpdateFormAfterTraining();
            }
            view.ParseWelcomeMessage(null);
        }

        /// <summary>
        /// Status changes reach the view only while events are not suppressed, so shutdown does not
        /// repaint the status.
        /// </summary>
        private void ServerListenerOnServerStatusChanged(StatusChangedEventArgs args)
        {
            if (!eventsSuppressed)
            {
                view.UpdateServiceStatus(args);
            }
        }

        /// <summary>
        /// Reads the listener's current status without triggering any prompt, unlike
        /// CheckServiceOnline.
        /// </summary>
        public ServerStatus GetServiceStatus()
        {
            return ServerListener.Status;
        }

        /// <summary>
        /// Picks one of two texts. A non-empty service branch that differs case-insensitively from
        /// the editor's hard-coded branch gives a branch-mismatch message. Otherwise the protocol
        /// numbers are compared to suggest which side to update.
        /// </summary>
        private void ShowInvalidProtocolVersionMessage()
        {
            string message;
            if (!string.IsNullOrEmpty(ServerListener.ServiceBranch) && !ServerListener.ServiceBranch.Equals("5.1", StringComparison.OrdinalIgnoreCase))
            {
                message = Translator.Tr("Deep Learning Service version ({0}) is incompatible with current Deep Learning Editor version ({1}).", ServerListener.ServiceBranch, "5.1".ToLower());
            }
            else
            {
                string updateText;
                // Example: service protocol 3 and editor protocol 4 advise updating the service.
                // Service protocol 5 against editor 4, or equal numbers, fall through to advising
                // an update of the editor-side installation.
                if (ServerListener.ServiceProtocolVersion < ServerCommunication.EditorProtocolVersion)
                {
                    updateText = Translator.Tr("Install newer version of Deep Learning Service.");
                }
                else
                {
                    updateText = Translator.Tr("Install newer version of TallaRo Studio or Runtime.");
                }
                message = Translator.Tr("Deep Learning Service protocol version ({0}) is incompatible with current Deep Learning Editor protocol version ({1}).", ServerListener.ServiceProtocolVersion, ServerCommunication.EditorProtocolVersion)
                    + "\n" + updateText;
                    
            }
            ShowMessageBox(Translator.Tr("Incompatible version"), message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        /// <summary>
        /// Returns true only for Online. Offline, InvalidProtocolVersion and any other status all
        /// return false, so callers must abort the current operation.
        /// </summary>
        [MustUseReturnValue("If service is not online method return false")]
        private bool CheckServiceOnline()
        {
            if (ServerListener.Status == ServerStatus.Online)
            {
                return true;
            }

            if (ServerListener.Status == ServerStatus.Offline)
            {
                // If the service is not installed, CheckServiceInstalled has already shown its own
                // error, so no start prompt follows.
                if (CheckServiceInstalled())
                {
                    var startServiceMessage = new MessageBoxParameters
                    {
                        Header = Translator.Tr("Start Deep Learning Service?"),
                        Message = Translator.Tr("Deep Learning Service needs to be running to be able to perform this operation."),
                        Icon = System.Windows.Forms.MessageBoxIcon.Question,
                        Buttons = System.Windows.Forms.MessageBoxButtons.OKCancel,
                        CustomOKText = Translator.Tr("&Start service")
                    };

                    if (ShowMessageBox(startServiceMessage) == System.Windows.Forms.DialogResult.OK)
                    {
                        // Starting the service still yields false below, so the user has to repeat
                        // the operation once the service comes online.
                        StartService();
                    }
                }
                return false;
            }
            if (ServerListener.Status == ServerStatus.InvalidProtocolVersion)
            {
                ShowInvalidProtocolVersionMessage();
                return false;
            }

            // Any other status, such as a connection still in progress, fails silently with no
            // message.
            return false;
        }

        /// <summary>
        /// Returns true at once when the service is installed. Otherwise it shows an error with a
        /// link that opens the installation help page for the product version, then returns false.
        /// </summary>
        private bool CheckServiceInstalled()
        {
            if (serviceHelper.IsServiceInstalled)
            {
                return true;
            }
            
            // This version string only forms part of the help-page path opened by the link
            // handler.
            var productVersion = "5.1";
            var errorMessage = new MessageBoxParameters
            {
                Header = Translator.Tr("Deep Learning Service not found"),
                Message = Translator.Tr("You need to download and install a separate Deep Learning Service application to be able to train models."),
                Icon = System.Windows.Forms.MessageBoxIcon.Error,
                Links = new List<ZENLEVIO.Forms.MessageBox.Link>{
                    new ZENLEVIO.Forms.MessageBox.Link{ Text = Translator.Tr("More information"), Handler = (s, e) => System.Diagnostics.Process.Start("https://docs.tallaro.com/" + productVersion + "/studio/appendices/DeepLearningInstallation.html") }
                }
            };
            ShowMessageBox(errorMessage);
            return false;
        }

        /// <summary>
        /// The eventsSuppressed guard makes only the first fatal error act; later calls, and the
        /// listener's status and disconnect callbacks, are ignored from then on.
        /// </summary>
        public void FatalErrorOccurred(string errorMessage)
        {
            if (eventsSuppressed)
            {
                return;
            }
            eventsSuppressed = true;
            System.Windows.Forms.DialogResult answer;

            // With no unsaved changes the user is only informed, and the editor closes with
            // Cancel.
            if (!projectModified)
            {
                ShowMessageBox(Translator.Tr("Error occurred"), errorMessage + Environment.NewLine + Translator.Tr("Deep Learning Editor will be closed."), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                answer = System.Windows.Forms.DialogResult.Cancel;
            }
            else
            {
                System.Windows.Forms.DialogResult dialogResult = ShowMessageBox(
                    new MessageBoxParameters
                        {
                            Header = Translator.Tr("Error occurred. Do you want to save changes?"),
                            Message = errorMessage + Environment.NewLine + Translator.Tr("Deep Learning Editor will be closed."),
                            Buttons = System.Windows.Forms.MessageBoxButtons.YesNo,
                            Icon = System.Windows.Forms.MessageBoxIcon.Error,
                            CustomYesText = Translator.Tr("&Save"),
                            CustomNoText = Translator.Tr("Do&n't save")
                        });
                // The modified flag is cleared whatever the user answers. The save decision
                // travels only through the DialogResult given to view.Close: Yes maps to OK and No
                // maps to Cancel.
                ClearProjectModifiedFlag();
                answer = dialogResult == System.Windows.Forms.DialogResult.Yes ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
            }
            view.Close(answer);
        }

        /// <summary>
        /// The model turns the element into solution data; the listener is handed to the request
        /// along with that data.
        /// </summary>
        private SolutionRequest CreateInspectionRequest(TrainingElement element)
        {
            var data = model.GenerateSolutionData(element);
            return new SolutionRequest(ServerListener, data);
        }

        /// <summary>
        /// Per request, keep-alive is switched off, the solution event is reset, and then the
        /// request is queued. The solving worker turns keep-alive back on in its finally block
        /// after the whole loop.
        /// </summary>
        private void EnqueueInspectionRequest(SolutionRequest request)
        {
            ServerListener.AddRequest(new SetKeepAliveRequest(false));
            ServerListener.ResetSolutionEvent();
            ServerListener.AddRequest(request);
        }
        #endregion

        #region View events

        /// <summary>
        /// Valid only when the model is a RectangleLocalizationTrainingConfig; any other config
        /// throws InvalidCastException on this cast.
        /// </summary>
        private void ViewOnTemplateEdgesRequested(PathsSizePair pathsPair)
        {
            ((RectangleLocalizationTrainingConfig)model).GetTemplateEdges(CurrentElement, pathsPair);
        }

        /// <summary>
        /// Forwards to ChangeModelPath with false and null for its extra arguments.
        /// </summary>
        private void ViewOnChangeModelPathRequested(string newPath)
        {
            ChangeModelPath(newPath, false, null);
        }

        /// <summary>
        /// The controller's handlers are attached only while the modal selector is open and are
        /// detached before the window is disposed, so the window does not call back after it
        /// closes.
        /// </summary>
        private void ViewOnOpenVersionDetailsRequested()
        {
            using (IModelSelectorWindow window = view.CreateModelVersionSelector())
            {
                window.ModelChangeRequested += ViewModelSwitchRequested;
                window.ModelRemoveRequested += ViewModelsRemoveRequested;
                window.SetModels(model.GetModelsList(false));
                
                window.ShowDialog(view.Form);

                window.ModelChangeRequested -= ViewModelSwitchRequested;
                window.ModelRemoveRequested -= ViewModelsRemoveRequested;
            }
        }

        /// <summary>
        /// Only unsupervised configs have a default threshold; for any other model type the request
        /// is ignored.
        /// </summary>
        private void ViewOnDefaultThresholdRequested()
        {
            var configWithThreshold = model as UnsupervisedTrainingConfig;
            if (configWithThreshold != null)
            {
                configWithThreshold.RestoreDefaultThreshold();
                UpdateAlgorithmSpecificSettings();
            }
        }

        /// <summary>
        /// If the user cancels the CSV selection, nothing happens. If the import throws, its
        /// message is shown in an error box. The view state and thumbnail are refreshed only after
        /// a successful import.
        /// </summary>
        private void ViewOnCurrentElementCurrentElementImportPointsRequested()
        {
            var config = model as PointLocalizationTrainingConfig;
            if (!SelectCSVFile(out var filename))
            {
                return;
            }
            try
            {
                config.ImportElementPointsFromCSVFile(CurrentElement, filename);
                UpdateViewState();
                UpdateCurrentThumbnail();
            }
            catch (Exception ex)
            {
                var messageBox = new MessageBoxParameters
                {
                    Title = Translator.Tr("Deep Learning Editor"),
                    Header = Translator.Tr("Could not import points"),
                    Message = ex.Message,
                    Icon = System.Windows.Forms.MessageBoxIcon.Error,
                    Buttons = System.Windows.Forms.MessageBoxButtons.OK
                };
                view.ShowMessageBox(messageBox);
            }
        }

        private void ViewOnExportPointsRequested(ExportSelectionType selection)
        {
            var config = model as PointLocalizationTrainingConfig;
            using (ISaveFileDialog fileDialog = view.CreateSaveFileDialog())
            {
                fileDialog.Filter = Translator.Tr("CSV File") + "|*.csv";

                // Example: element "img01.png", current class "Scratch" and SelectedOnly give the
                // suggested name "img01_Scratch.csv"; with All the name is "img01_all.csv".
                var classNamePart = "_" + (selection == ExportSelectionType.SelectedOnly ? model.CurrentClass.Name : "all");
                fileDialog.FileName = Path.GetFileNameWithoutExtension(CurrentElement.FileName) + classNamePart + ".csv";
                if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                // Whether filenames are unique is worked out before writing and passed to the
                // export along with it.
                var preserveFilenames = config.AreFilenamesUnique();
                try
                {
                    // The class filter accepts every class when All is chosen, otherwise only the
                    // current class.
                    config.ExportElementPointsToCSVFile(CurrentElement, fileDialog.FileName,
                        c => c == model.CurrentClass || selection == ExportSelectionType.All, preserveFilenames);
                }
                catch (Exception ex)
                {
                    var messageBox = new MessageBoxParameters
                    {
                        Title = Translator.Tr("Deep Learning Editor"),
                        Header = Translator.Tr("Could not export points"),
                        Message = ex.Message,
                        Icon = System.Windows.Forms.MessageBoxIcon.Error,
                        Buttons = System.Windows.Forms.MessageBoxButtons.OK
                    };
                    view.ShowMessageBox(messageBox);
                }
            }
        }

        /// <summary>
        /// Copies only the region into a new ObjectMaskData, so the incoming data must be mask data
        /// or the cast throws.
        /// </summary>
        private void ViewOnNewInstanceCreated(TrainingObjectData trainingObject)
        {
            ObjectMaskData obj = new ObjectMaskData(((ObjectMaskData)trainingObject).Region);
            CreateNewObject(obj, model.CurrentClass);
            model.UpdateThumbnail(CurrentElement);
        }

        private void ViewOnSetCurrentObjectClassRequested(TrainingClass selectedClass)
        {
            // The class is matched by name, so the object receives the model's own TrainingClass
            // instance; this is null when no name matches.
            var targetClass = model.Classes.FirstOrDefault(i => i.Name == selectedClass.Name);
            if (currentObject == null || !model.Classes.Any() || CurrentElement == null)
            {
                return;
            }
            // Reassigning the same class returns early, so the project is not marked as changed.
            if (currentObject.Class == targetClass)
            {
                return;
            }
            currentObject.Class = targetClass;
            UpdateViewState();
            ((TrainingConfigWithObjects)model).ShowObjectInEditor(CurrentElement, currentObject);
            ProgramChanged();
            UpdateCurrentThumbnail();
        }

        private void ViewObjectUpdateRequested(TrainingObjectData newData, TrainingObject selectedElement)
        {
            // An explicitly passed object takes precedence over the current selection.
            var objectToModify = selectedElement ?? currentObject;
            if (objectToModify == null || CurrentElement == null)
            {
                return;
            }
            ProgramChanged();
            ((model as TrainingConfigWithObjects)).UpdateObject(CurrentElement, objectToModify, newData);
            UpdateCurrentThumbnail();
        }

        private void ViewOnAddNewObjectRequested(TrainingObjectData trainingObject)
        {
            // CreateNewObject is called even for null data, but the thumbnail refresh happens only
            // for real data.
            CreateNewObject(trainingObject, model.CurrentClass);
            if (trainingObject != null)
            {
                UpdateCurrentThumbnail();
            }
        }

        private void ViewOnSelectedObjectChanged(TrainingObject obj)
        {
            // Reselecting the same object is ignored, which avoids redundant view and editor
            // refreshes.
            if (currentObject == obj)
            {
                return;
            }
            currentObject = obj;
            UpdateViewState();
            ((model as TrainingConfigWithObjects)).ShowObjectInEditor(CurrentElement, obj);

            view.SelectObject(obj);
        }

        private void ViewOnRemoveSelectedObjectRequested(TrainingObject trainingObject)
        {
            var modelWithObjects = (TrainingConfigWithObjects)model;
            var obj = trainingObject ?? currentObject;
            // The object's index is recorded before removal so the selection can move to a
            // neighbouring object. This relies on RemoveObject shrinking this same Objects list.
            var actualObject = modelWithObjects.ActualObjects[CurrentElementIndex];
            var objectIndex = actualObject.Objects.IndexOf(obj);
            modelWithObjects.RemoveObject(CurrentElement, obj);
            // Example: with [A,B,C], removing C (index 2) leaves two objects, so min(2,1)=1
            // selects B; removing A (index 0) selects the new index 0, which is B. An emptied list
            // clears the selection, and an object not found (index -1) leaves currentObject as it
            // was.
            if (!actualObject.Objects.Any())
            {
                currentObject = null;
            } 
            else if (objectIndex != -1)
            {
                var objToSelect = Math.Min(objectIndex, actualObject.Objects.Count - 1);
                currentObject = actualObject.Objects[objToSelect];
            }
            view.SelectObject(currentObject);
            UpdateViewState();
            modelWithObjects.ShowObjectInEditor(CurrentElement, currentObject);
            model.UpdateThumbnail(CurrentElement);
            view.ThumbnailUpdated(true);
            ProgramChanged();
        }

        private void ViewOnOpenAddImageDialogRequested(TrainingClass defaultClass)
        {
            try
            {
                using (IOpenFileDialog openFileDialog = view.CreateOpenFileDialog())
                {
                    openFileDialog.Multiselect = true;
                    // Extensions include the leading dot, as the drag-and-drop check against
                    // Path.GetExtension shows. For example ".png" and ".bmp" give the pattern
                    // "*.png;*.bmp".
                    openFileDialog.Filter = Translator.Tr("Image files") + "|*" + string.Join(";*", AllowedImageFileTypes);
                    openFileDialog.CheckFileExists = true;

                    if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }

                    List<IImageWithElementData> data = new List<IImageWithElementData>();
                    foreach (string filename in openFileDialog.FileNames)
                    {
                        var imageData = new ImageWithClassAndRoi(filename);
                        // Each image is tagged with the default class. AddImages receives true
                        // when no default class is given.
                        imageData.Class = defaultClass;
                        data.Add(imageData);
                    }
                    var elements = AddImages(data, defaultClass == null);
                    model.InitManualyAddedElements(elements);
                    view.OnNewElementsAdded(elements);
                }
            }
            catch (Exception ex)
            {
                // Any failure while creating or adding the images is reported as a single error,
                // and no further elements are initialised.
                ShowMessageBox(Translator.Tr("Could not load images"), ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Files whose extension is not allowed are dropped silently, compared case-insensitively,
        /// so "A.PNG" matches ".png".
        /// </summary>
        private void ViewOnAddImagesDragAndDropRequested(List<string> fileNames)
        {
            try
            {
                List<ImageWithMaskPaths> data = new List<ImageWithMaskPaths>();
                foreach (string filename in fileNames)
                {
                    if (AllowedImageFileTypes.Contains(Path.GetExtension(filename), StringComparer.OrdinalIgnoreCase))
                    {
                        data.Add(new ImageWithMaskPaths(filename));
                    }
                }
                var elements = AddImages(data, true);
                model.InitManualyAddedElements(elements);
            }
            catch (Exception ex)
            {
                ShowMessageBox(Translator.Tr("Could not load images"), ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void ViewOnOpenAddImagesAndMasksDialogRequested()
        {
            using (IImagesWithMasksSelectorDialog imagesWithMasksDialog = view.CreateImagesWithMasksSelectorDialog())
            {
                imagesWithMasksDialog.Classes = model.Classes.Select(i => i.Name).ToList();
                imagesWithMasksDialog.AllowedImageFiles = AllowedImageFileTypes;
                imagesWithMasksDialog.SelectedDirectories = DLSettings.Instance.ImagesAndMasksRecentDirectories;

                System.Windows.Forms.DialogResult dialogResult = imagesWithMasksDialog.ShowDialog();
                // The recent directories are stored and saved whether the dialog was confirmed or
                // cancelled; images are added only on OK.
                DLSettings.Instance.ImagesAndMasksRecentDirectories = imagesWithMasksDialog.SelectedDirectories;
                DLSettings.Save();

                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    AddImages(imagesWithMasksDialog.Paths, false);
                }
            }
        }

        /// <summary>
        /// Keeps re-prompting for a folder until a usable one is chosen. A missing directory, a
        /// refused export into a non-empty directory, or an exception while checking all show a
        /// message and loop again. Cancelling the folder dialog leaves without exporting.
        /// </summary>
        private void ViewOnExportImagesAndMasksRequested(List<TrainingElement> elements)
        {
            IFolderBrowserDialog folderDialog = view.CreateFolderBrowserDialog();
            folderDialog.Title = Translator.Tr("Select directory for exported images");
            bool rerun;
            do
            {
                rerun = false;
                if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                try
                {
                    if (!Directory.Exists(folderDialog.SelectedPath))
                    {
                        ShowMessageBox(Translator.Tr("Directory does not exist"), "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        rerun = true;
                    }
                    else if (Directory.EnumerateFileSystemEntries(folderDialog.SelectedPath).Any())
                    {
                        var result = ShowMessageBox(
                            new MessageBoxParameters
                            {
                                Header = Translator.Tr("Are you sure to export to non-empty directory?"),
                                Message = Translator.Tr("Exported images may become mixed with existing files."),
                                Buttons = System.Windows.Forms.MessageBoxButtons.OKCancel,
                                Icon = System.Windows.Forms.MessageBoxIcon.Warning,
                                CustomOKText = Translator.Tr("&Export")
                            });
                        if (result != System.Windows.Forms.DialogResult.OK)
                        {
                            rerun = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ShowMessageBox(Translator.Tr("Could not export images"), ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    rerun = true;
                }
            } while (rerun);

            // The model is notified before ExportImages, with the same folder and
            // filename-uniqueness flag.
            var preserveFilenames = model.AreFilenamesUnique();
            model.OnBeforeImagesExported(elements, folderDialog.SelectedPath, preserveFilenames);
            ExportImages(elements, folderDialog.SelectedPath, preserveFilenames);
        }

        /// <summary>
        /// success stays false unless the whole removal completes, so declining the confirmation
        /// reports failure to the selector window through the ref parameter.
        /// </summary>
        private void ViewModelsRemoveRequested(List<string> models, ref bool success)
        {
            success = false;
            MessageBoxParameters parameters = new MessageBoxParameters();
            parameters.Header = Translator.Tr("Models will be removed. Do you want to continue?");
            parameters.Buttons = System.Windows.Forms.MessageBoxButtons.YesNo;
            parameters.Icon = System.Windows.Forms.MessageBoxIcon.Warning;

            if (view.ShowMessageBox(parameters) != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }
            ProgramChanged();
            foreach (string name in models)
            {
                string versionPath = Path.Combine(model.ModelsDir, name);
                if (Directory.Exists(versionPath))
                {
                    // Every file except existing ".bak" files in each version directory is passed
                    // to PreservePreviousFile; missing directories are skipped.
                    foreach (var filepath in Directory.EnumerateFiles(versionPath))
                    {
                        if (!filepath.EndsWith(".bak"))
                        {
                            model.PreservePreviousFile(filepath);
                        }
                    }
                }
            }
            List<ModelDescription> updatedModels = model.GetModelsList(false);
            // If the active model was removed, the first remaining model becomes active. When none
            // remain but a model file still exists, that file is preserved as well.
            if (models.Contains(model.ModelDirectoryName))
            {
                if (updatedModels.Any())
                {
                    ViewModelSwitchRequested(updatedModels[0].Name);
                }
                else if (model.IsModelFound())
                {
                    model.PreservePreviousFile(model.ModelFile);
                }
            }
            view.UpdateModelsList(updatedModels);
            success = true;
        }

        void ViewOnRoiSetToAllRequested(RoiShape roi)
        {
            foreach (TrainingElement element in model.Elements)
            {
                // Each element receives its own clone, so later edits to one element's ROI cannot
                // change the others.
                model.SetRoi(element, (RoiShape)roi.Clone());
            }
            view.SetAssociatedRois(model.GetAssociatedRois(CurrentElement));
            model.UpdateAllThumbnails();
            ProgramChanged();
        }

        void ViewOnRoiChangeRequested(RoiShape roi)
        {
            if (CurrentElement == null)
            {
                return;
            }
            model.SetRoi(CurrentElement, (RoiShape)roi.Clone());
            // In both unsupervised modes a ROI change refreshes every thumbnail; in other modes
            // only the current element's thumbnail is refreshed.
            if (model.Mode == TrainingMode.Unsupervised || model.Mode == TrainingMode.Unsupervised2)
            {
                model.UpdateAllThumbnails();
            }
            else
            {
                model.UpdateThumbnail(CurrentElement);
            }
            ProgramChanged();
        }

        private void ViewOnSelectElementRequested(IElement element, bool selected)
        {
            selectionManager.SelectElement(element, selected);
        }

        private void ViewOnSelectMultipleElementsRequested(HashSet<IElement> toSelect)
        {
            selectionManager.SelectMultipleElements(toSelect);
        }

        private void ViewOnElementClassChangeRequested(List<TrainingElement> elements, TrainingClass newClass)
        {
            // A null list means the current selection, limited to TrainingElement instances.
            var elementsToProccess = elements ?? selectionManager.SelectedElements.OfType<TrainingElement>().ToList();

            foreach (TrainingElement element in elementsToProccess)
            {
                element.ActualClass = newClass;
            }
            ProgramChanged();
            UpdateViewState();
            // The detailed view is redrawn only when the current element, matched by UniqueName,
            // is among those changed.
            if (CurrentElement != null && elementsToProccess.Any(e => e.UniqueName == CurrentElement.UniqueName))
            {
                UpdateCurrentView();
            }
        }

        private void ViewOnElementTypeOfSetChangeRequested(List<TrainingElement> elements, TypeOfSet newSet)
        {
            // Same null-means-selection rule as for class changes; the current view is not redrawn
            // here.
            var elementsToProccess = elements ?? selectionManager.SelectedElements.OfType<TrainingElement>().ToList();
            foreach (var element in elementsToProccess)
            {
                element.TypeOfSet = newSet;
            }
            ProgramChanged();
            UpdateViewState();
        }

        private void ViewOnAlgorithmSettingsUpdateRequested(AlgorithmSpecificSettings obj)
        {
            model.UpdateAlgorithmSettings(obj);
            ProgramChanged();
            UpdateViewState();
        }

        private void ViewConfigPropertyChanged(string name, object value)
        {
            ProgramChanged();
            model.PropertyChanged(name, value);
        }

        /// <summary>
        /// The checks run in a fixed order: invalid images, the service, an empty list, model
        /// preconditions, then ROI intersections. Only the service failure restores the UI, because
        /// each later check returns before UpdateUiBeforeSolving has changed it.
        /// </summary>
        private void ViewOnSolveElementsRequested(List<TrainingElement> elements)
        {
            if (CheckForInvalidImages(null))
            {
                return;
            }
            
            if (!CheckServiceOnline())
            {
                UpdateUiAfterSolving();
                return;
            }
            if (!elements.Any())
            {
                return;
            }

            TrainingElement failedElement = null;
            if (!model.CheckSolvingPreconditions(ref failedElement))
            {
                return;
            }
            if (elements.Any(e => e.HasNoIntersectionsWithRoi()))
            {
                ShowMessageBox(Translator.Tr("One of the images has invalid ROI"), "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            view.UpdateUiBeforeSolving();

            // Any earlier saver is disposed. The new one is held both in the field and by the
            // using statement, and the field is cleared before the using block disposes it.
            imageSaverService?.Dispose();
            using (var asyncImageSaver = imageSaverService = new AsyncImageSaver())
            {
                // Solving the whole set resets all statistics; a subset resets only the chosen
                // elements.
                if (elements.Count == model.Elements.Count)
                {
                    model.ResetAllStatistics();
                }
                else
                {
                    foreach (var element in elements)
                    {
                        model.ResetElementStatistics(element);
                    }
                }
                UpdateViewState();

                var progressDialog = view.CreateProgressBarWindow(Translator.Tr("Deep Learning Editor"), Translator.Tr("Performing classification"), 
                    Translator.Tr("Canceling..."), elements.Count == 1);

                var worker = new BackgroundWorker();
                try
                {
                    var cancelEvent = new System.Threading.ManualResetEventSlim(false);
                    // percentDone is shared by the worker, which writes it through Interlocked,
                    // and the dialog's Progress callback, which reads it every Interval tick.
                    // Example: 4 elements with 3 done give 3*100/4=75; 3 elements with 1 done give
                    // 33 by integer division.
                    var percentDone = 0;
                    var errorMessage = "";
                    progressDialog.Interval = 100;
                    progressDialog.Progress += (sender) => percentDone;
                    // The dialog counts as finished, or its cancel as complete, only once the
                    // worker is no longer busy. Cancelling just sets the event and lets the
                    // current request finish.
                    progressDialog.Finished += (sender, args) => args.Finished = !worker.IsBusy;
                    progressDialog.TryCancel += (sender, args) =>
                    {
                        cancelEvent.Set();
                        args.Canceled = !worker.IsBusy;
                    };

                    worker.DoWork += (sender, args) =>
                    {
                        try
                        {
                            // Requests are strictly sequential: each one is queued and awaited
                            // through its Reset event. An error message stops the loop and is kept
                            // for display, and cancellation is checked after each completed
                            // request.
                            for (var i = 0; i < elements.Count; i++)
                            {
                                var request = CreateInspectionRequest(elements[i]);
                                EnqueueInspectionRequest(request);
                                request.Reset.Wait();

                                if (request.ErrorMessage != null)
                                {
                                    errorMessage = request.ErrorMessage;
                                    break;
                                }

                                if (cancelEvent.IsSet)
                                {
                                    break;
                                }

                                System.Threading.Interlocked.Exchange(ref percentDone, (i + 1) * 100 / elements.Count);
                            }
                        }
                        finally
                        {
                            // Keep-alive is re-enabled even after a break or an exception inside
                            // the loop.
                            ServerListener.AddRequest(new SetKeepAliveRequest(true));
                        }
                    };

                    worker.RunWorkerAsync();
                    // ShowDialog blocks until the Finished or TryCancel callbacks report that the
                    // worker has stopped.
                    progressDialog.ShowDialog();

                    progressDialog.Dispose();
                    cancelEvent.Dispose();

                    // SolutionFinished receives the full list even when solving stopped early
                    // through an error or cancellation.
                    model.SolutionFinished(elements);
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        ShowMessageBox(Translator.Tr("An error occurred during classification"), errorMessage, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
                finally
                {
                    worker.Dispose();
                }
                imageSaverService = null;
            }
            // Runs after the saver's using block has ended, restoring the UI that
            // UpdateUiBeforeSolving changed.
            UpdateUiAfterSolving();
        }
        #endregion
    }
}

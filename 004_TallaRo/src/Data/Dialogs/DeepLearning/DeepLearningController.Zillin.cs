/*
 * Part of the deep learning editor's controller that imports and exports annotation projects in
 * the Zillin JSON format and releases the controller's resources. Before importing,
 * ZillinValidateInput checks the dialog paths and loads the project through the importer. It then
 * fills the dialog's data set list and, in update mode, checks that the file matches the current
 * model. ZillinComputeValidClassesAndImages then walks the selected data sets and collects the
 * images and shapes that can be imported, writing HTML list items that report each skip. Export
 * goes the other way: model classes become tools and elements become images, the JSON is written,
 * and the image files can then be copied beside it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using TallaRo.Colors;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Importers;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;
using TallaRo.Data.Dialogs.DeepLearning.Windows;
using BravaRex;
using BetterMessageBoxParameters = ZENLEVIO.Forms.MessageBoxParameters;
using Newtonsoft.Json;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public partial class DeepLearningController : IDisposable
    {
        private readonly object elementDeletionLock = new object();
        private readonly List<AdditionalFilter> filters = new List<AdditionalFilter>();
        private readonly ImagesManager manager = new ImagesManager();
        /// <summary>
        /// Created unsignaled, so any wait on it blocks until some other code calls Set.
        /// </summary>
        private readonly ManualResetEventSlim modelDetailsEvent = new ManualResetEventSlim();
        private AutomaticTrainingState automaticTraining = new AutomaticTrainingState();

        /// <summary>
        /// The optional server lets callers supply their own IServerCommunication; when it is null
        /// a new ServerCommunication is created.
        /// </summary>
        internal DeepLearningController(IDeepLearningPluginView view, IServerCommunication server = null)
        {
            this.view = view;
            // Links the view back to this controller, so the view can call into it once
            // construction finishes.
            this.view.Controller = this;
            serviceHelper = new ServiceHelper();
            // The selection manager is built over the model, and its element changes are forwarded
            // to OnCurrentElementChanged.
            selectionManager = new SelectionManager(model);
            selectionManager.CurrentElementChanged += e => OnCurrentElementChanged(e);
            ServerListener = server ?? new ServerCommunication();
        }

        /// <summary>
        /// Gets or sets value indicating that user requested application restart
        /// in order to open model in different path.
        /// </summary>
        public bool ChangeLocationRequested { get; set; }

        /// <summary>
        /// Gets or sets value indicating that user requested opening
        /// specific version of the model on next start.
        /// </summary>
        public string RequestedVersionLoad { get; set; }

        /// <summary>
        /// Gets or sets new path that contains new model ot the application.
        /// </summary>
        public string RequestedNewModelLocation { get; set; }

        /// <summary>
        /// Gets or sets name of the version that will be opened on next load.
        /// </summary>
        public string VersionToLoadOnStartup { get; set; }

        internal bool ProjectModified
        {
            get { return projectModified; }
        }

        public ISelectionManagerReadOnly SelectionManager
        {
            get { return selectionManager; }
        }

        public TrainingElement CurrentElement
        {
            get { return selectionManager.CurrentElement as TrainingElement; }
        }

        public IEnumerable<TrainingElement> SelectedElements
        {
            get { return selectionManager.SelectedElements.OfType<TrainingElement>(); }
        }

        public IEnumerable<TrainingElement> FilteredElements
        {
            get { return selectionManager.FilteredElements.OfType<TrainingElement>(); }
        }

        /// <summary>
        /// When no element is current, CurrentElement is null, so IndexOf of the null entry decides
        /// the result.
        /// </summary>
        public int CurrentElementIndex
        {
            get { return model.Elements.IndexOf(CurrentElement); }
        }

        /// <summary>
        /// Gets currently used status of training model.
        /// This is read only.
        /// </summary>
        internal TrainingStatus CurrentTrainingStatus
        {
            get { return currentTrainingStatus; }
        }

        /// <summary>
        /// Returns -1 when no object is selected; otherwise the object's position within its
        /// parent's Objects list.
        /// </summary>
        public int CurrentObjectIndex
        {
            get { return currentObject == null ? -1 : currentObject.Parent.Objects.IndexOf(currentObject); }
        }
        public bool IsAutomaticTrainingEnabled
        {
            get { return automaticTraining.Enabled; }
        }

        /// <summary>
        /// Gets a value indicating, whether there are changes that have been made after the last save.
        /// </summary>
        public bool IsProjectChanged
        {
            get { return projectModified; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether automatic selecting changed element (new with existing annotations or model was already trained) should be disabled.
        /// </summary>
        public bool SkipSelection { get; set; }

        internal bool TestMode { get; set; }
        internal IServerCommunication ServerListener { get; private set; }

        /// <summary>
        /// Splits the Zillin project into the classes and shapes that can be imported and the
        /// images to copy, and reports each rejection as an HTML list item. In update mode
        /// (UseExistingSettings), images are found through the ZillinFileId of existing model
        /// elements. In a new import, image paths are built from the directory the dialog gives for
        /// each selected data set. The three lists are filled in place, and the out values carry
        /// the reports and whether any image passed.
        /// </summary>
        private void ZillinComputeValidClassesAndImages(IZillinImportDialog dialog, bool filterQuestions, IProject project,
            List<string> validClasses, List<ClassNameShapePair> validShapes, List<ImagePathPair> imagesToImport, out StringBuilder classesBuilder, out StringBuilder imagesBuilder, out bool anyImagesValid)
        {
            var importedShapes = new List<ClassNameShapePair>();
            // The dialog's directory entries are consumed in the order the selected data sets
            // appear in project.DataSets, one entry per selected data set.
            var currentDirectoryClassPair = dialog.Directories;
            var currentDirectoryClassPairIndex = 0;
            var rootImagesPath = dialog.ImagesPath;

            foreach (var dataSet in project.DataSets)
            {
                if (dialog.SelectedDataSets.Contains(dataSet.Name))
                {
                    foreach (var img in dataSet.Images.OfType<ZillinImage>())
                    {
                        string fullImagePath;
                        if (dialog.UseExistingSettings)
                        {
                            // In update mode, only images that already exist in the model, matched
                            // by Zillin image ID, contribute shapes; the others are skipped.
                            var modelElement = model.Elements.FirstOrDefault(e => e.ZillinFileId == img.ImageId);
                            if (modelElement == null)
                            {
                                continue;
                            }
                            fullImagePath = modelElement.FullPath;
                        }
                        else
                        {
                            // The path is the selected data set's directory joined with the image
                            // name and made absolute. This path becomes the key that later links
                            // shapes to their image file.
                            fullImagePath =
                                Path.GetFullPath(Path.Combine(currentDirectoryClassPair[currentDirectoryClassPairIndex].Path,
                                    img.Name));
                            imagesToImport.Add(new ImagePathPair(fullImagePath, img));
                        }
                        foreach (var anno in img.Annotations)
                        {
                            foreach (var set in anno.ImportedShapesSets)
                            {
                                // Every shape set of every annotation is kept here, without
                                // filtering, together with its image path. Filtering happens per
                                // class below.
                                importedShapes.Add(new ClassNameShapePair(fullImagePath, set));
                            }
                        }
                    }

                    // Advances only for selected data sets, so the first selected set uses entry
                    // 0, the second entry 1, and so on, whatever their positions in the file.
                    currentDirectoryClassPairIndex++;
                }
            }

            classesBuilder = new StringBuilder();
            // Shapes are grouped by class name, giving one report line per class. Checks run in
            // this order: an unknown class in update mode (only without a question selector), then
            // tool compatibility, then the question filter.
            foreach (var @class in importedShapes.GroupBy(shape => shape.Shapes.ClassName))
            {
                var message = "";
                if (dialog.UseExistingSettings && !dialog.HasQuestionSelector &&
                    !model.Classes.Any(c => c.Name == @class.Key))
                {
                    message = " <span class='red'>(" + Translator.Tr("Skipped - class is not defined.") + ")</span>";
                }
                else if (!AllShapesAreCompatible(@class.Select(c => c.Shapes)))
                {
                    message = " <span class='red'>(" + Translator.Tr("Skipped - tool is not compatible with current editor.") + ")</span>";
                }
                else
                {
                    // The message only marks the report. Whether the class is kept depends on the
                    // next condition alone.
                    if (dialog.HasQuestionSelector && dialog.SelectedQuestion != @class.Key)
                    {
                        message = " <span class='red'>(" + Translator.Tr("Skipped - question not selected.") + ")</span>";
                    }
                    // A class is kept when question filtering is off, no question is chosen, the
                    // dialog has no selector, or this class is the chosen question. For example,
                    // with filterQuestions false and question "A" chosen, class "B" is still added
                    // even though its line says it was skipped.
                    if (!filterQuestions || string.IsNullOrEmpty(dialog.SelectedQuestion) || !dialog.HasQuestionSelector ||
                        (dialog.HasQuestionSelector && dialog.SelectedQuestion == @class.Key))
                    {
                        validClasses.Add(@class.Key);
                        validShapes.AddRange(@class.ToArray());
                    }
                }
                classesBuilder.AppendLine("<li>" + @class.Key + message + "</li>");
            }

            // Checks each image in imagesToImport. In update mode this method adds nothing to that
            // list, so only entries already passed in by the caller are seen.
            imagesBuilder = new StringBuilder();
            anyImagesValid = false;
            foreach (var image in imagesToImport)
            {
                var message = "";
                var path = image.FullPath;
                // Paths are shown relative to the images root chosen in the dialog, which keeps
                // the report lines short.
                var displayPath = ZENLEVIO.Common.SystemTools.GetRelativePath(rootImagesPath, path);
                if (!dialog.UseExistingSettings && !File.Exists(path))
                {
                    message = " <span class='red'>(" + Translator.Tr("Skipped - file not found") + ")</span>";
                    // A missing file drops all shapes collected for that image path, so no
                    // annotations are imported without their image.
                    validShapes.RemoveAll(vs => vs.Name == path);
                }
                else
                {
                    var debug = true;
                    if (!dialog.UseExistingSettings)
                    {
                        try
                        {
                            // Only the image header is read to learn its pixel type. Anything
                            // other than 8-bit unsigned data is rejected, and so are its shapes.
                            var format = ImageHelpers.LoadImageSize(path);
                            if (format.Type != PlainType.UInt8)
                            {
                                message =
                                    " <span class='red'>(" + Translator.Tr("Skipped - unsupported image format") + $" {format.Type})</span>";
                                validShapes.RemoveAll(vs => vs.Name == path);
                            }
                        }
                        catch
                        {
                            // Any exception while reading the header marks the image as corrupted
                            // and drops its shapes, the same way as a missing file.
                            message = " <span class='red'>(" + Translator.Tr("Skipped - image is corrupted") + ")</span>";
                            validShapes.RemoveAll(vs => vs.Name == path);
                        }
                    }
                    // anyImagesValid becomes true once an image passes the file-exists check
                    // and its format is not rejected.
                    if (debug && message == "")
                    {
                        anyImagesValid = true;
                    }
                }
                // No image lines are written in update mode, because those images are already part
                // of the model.
                if (!dialog.UseExistingSettings)
                {
                    imagesBuilder.AppendLine("<li>" + displayPath + message + "</li>");
                }
            }
        }

        /// <summary>
        /// True only when every shape in every set is accepted by the model's current mode; an
        /// empty sequence counts as compatible.
        /// </summary>
        private bool AllShapesAreCompatible(IEnumerable<IShapesSet> classes)
        {
            return classes.All(shapesSet => shapesSet.Shapes.All(s => model.IsShapeCompatible(s)));
        }
        /// <summary>
        /// Checks run in a fixed order, and the first failure shows an error and returns false. The
        /// order is: the JSON file exists, the images folder exists (new import only), the file
        /// loads, it has data sets, and every tool name is a valid class name. Update mode adds
        /// further checks. On success, project holds the loaded project and the dialog's data set
        /// list is filled.
        /// </summary>
        private bool ZillinValidateInput(IZillinImportDialog dialog, IImporter importer, ref ZillinProject project)
        {
            if (!File.Exists(dialog.JsonPath))
            {
                ShowError(Translator.Tr("Invalid path to JSON file."),
                    Translator.Tr("Select valid JSON file path and try again."));
                return false;
            }
            if (!dialog.UseExistingSettings && !Directory.Exists(dialog.ImagesPath))
            {
                ShowError(Translator.Tr("Invalid path to images directory."),
                    Translator.Tr("Select valid images source path and try again."));
                return false;
            }

            // The importer result is cast directly, so it must be a ZillinProject or null.
            project = (ZillinProject)importer.ImportProject(dialog.JsonPath);
            if (project == null)
            {
                ShowError(Translator.Tr("Unable to import selected JSON file."),
                    Translator.Tr("Application was unable to load exported project from selected file. Select valid project file and try again."));
                return false;
            }
            // A null DataSets list is treated like an empty one, and both are rejected.
            if ((project.DataSets?.Any() ?? false) == false)
            {
                ShowError(Translator.Tr("Unable to import selected JSON file."),
                    Translator.Tr("Provided JSON file contains no information about datasets. Select valid JSON file and try again."));
                return false;
            }
            var incorrectNames = project.Tools.Select(t => t.Name).Where(n => !TrainingClass.IsClassNameValid(n)).ToList();
            if (incorrectNames.Any())
            {
                ShowError(Translator.Tr("Some tool names contains prohibited characters."),
                    Translator.Tr("Tool names must contain only alpha-numeric characters. Following tool names must be changed before importing:") + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, incorrectNames));
                return false;
            }
            if (dialog.UseExistingSettings)
            {
                // One entry per model element, used below to test which data sets are already
                // fully present in the model.
                var images = model.Elements.Select(i => i.ZillinFileId).ToList();
                if (!images.Any())
                {
                    ShowError(Translator.Tr("Unable to update current project."),
                        Translator.Tr("Cannot import data to existing project if data was not imported from Zillin."));
                    return false;
                }
                // Keeps only data sets whose every image ID is already in the model. For example,
                // a set with IDs {1,2} matches a model holding {1,2,3}, while a set with {1,4}
                // does not.
                var dataSets = project.DataSets.OfType<ZillinDataSet>()
                    .Select(
                        ds => new { ds, images = ds.ZillinImages.Select(zi => zi.ImageId).ToList() })
                    .Where(ds => !ds.images.Except(images).Any()).ToList();
                if (!dataSets.Any())
                {
                    ShowError(Translator.Tr("Unable to update current project."),
                        Translator.Tr("No matching data sets were found."));
                    return false;
                }
                dialog.DataSets = dataSets.Select(pair => pair.ds.Name);
                // In update mode the user cannot change which data sets are used; they are fixed
                // to the matching ones.
                dialog.DataSetsReadonly = true;

                // Both name lists are sorted before comparing, so order does not matter, but the
                // names and their counts must match exactly.
                var dialogClasses = project.Tools.Select(t => t.Name)
                    .OrderBy(t => t).ToArray();
                var actualClasses = model.Classes.Select(c => c.Name)
                    .OrderBy(t => t).ToArray();
                // Unsupervised modes skip the tool/class comparison, since their export writes a
                // question instead of tools.
                if (!dialogClasses.SequenceEqual(actualClasses) && (model.Mode != TrainingMode.Unsupervised && model.Mode != TrainingMode.Unsupervised2))
                {
                    ShowError(Translator.Tr("Unable to update current project."),
                        Translator.Tr("Tools defined in JSON file differ from the classes defined in this project.") +
                        Environment.NewLine + Environment.NewLine + Translator.Tr("Expected classes:") + Environment.NewLine +
                        string.Join(Environment.NewLine, dialogClasses) + Environment.NewLine +
                        Environment.NewLine + Translator.Tr("Found classes:") + Environment.NewLine +
                        string.Join(Environment.NewLine, actualClasses));
                    return false;
                }
            }
            // In a new import the list holds every data set in the file; update mode keeps the
            // matching-only list set above.
            if (!dialog.UseExistingSettings)
            {
                dialog.DataSets = project.DataSets.Select(ds => ds.Name);
            }
            return true;
        }

        /// <summary>
        /// Shows a modal error box with the editor's translated title, using the caller's header
        /// and detail text.
        /// </summary>
        private void ShowError(string header, string message)
        {
            BetterMessageBoxParameters mboxPar = new BetterMessageBoxParameters();
            mboxPar.Title = Translator.Tr("Deep Learning Editor");
            mboxPar.Header = header;
            mboxPar.Message = message;
            mboxPar.Icon = System.Windows.Forms.MessageBoxIcon.Error;
            this.view.ShowMessageBox(mboxPar);
        }

        /// <summary>
        /// Asks user for export parameters (folder etc.) and tries to export data in Zillin format
        /// </summary>
        private void ExportDataToZillin()
        {
            // The dialog is disposed after use, and nothing is exported unless the user confirms
            // with OK.
            using (var dialog = view.CreateZillinExportDialog())
            {
                if (dialog.ShowDialog(view.Form) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                // The file is opened in the view only when the export succeeded and the user asked
                // for it.
                if (ExportDataToZillin_Internal(dialog.FileName, dialog.DatasetName, dialog.ExportImages, dialog.AnnotatorName) && dialog.NavigateToFile)
                {
                    view.NavigateToFile(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Exports data in Zillin format to given location
        /// </summary>
        /// <param name="path">loaction to save JSON file</param>
        /// <param name="datasetName">dataset name</param>
        /// <param name="exportImages">true if images should be copied</param>
        /// <param name="annotatorName">annotation author</param>
        public bool ExportDataToZillin_Internal(string path, string datasetName, bool exportImages, string annotatorName)
        {
            var exporterService = new ZillinExporter();
            var project = new ZillinProject();
            project.ProjectName = datasetName;
            project.ExportDate = DateTime.Now;

            var dataSet = new ZillinDataSet();
            dataSet.Name = datasetName;
            // Supervised-style modes export each class as a tool. The two unsupervised modes
            // instead export one required image-scoped Pass/Fail status question.
            if (model.Mode != TrainingMode.Unsupervised && model.Mode != TrainingMode.Unsupervised2)
            {
                foreach (var @class in model.Classes)
                {
                    var tool = new ZillinToolDefinition();
                    tool.Color = RGBColor.AsHTMLColor(@class.AsColor);
                    tool.Name = @class.Name;
                    tool.IsUsed = true;

                    // Each training mode maps to a Zillin tool type; modes not listed here leave
                    // Type unassigned.
                    switch (model.Mode)
                    {
                        case TrainingMode.PointLocalization:
                            tool.Type = "Point";
                            break;
                        case TrainingMode.Classification:
                        case TrainingMode.RectangleLocalization:
                            tool.Type = "RotatedRectangle";
                            break;
                        case TrainingMode.Supervised:
                        case TrainingMode.InstanceSegmentation:
                            tool.Type = "Brush";
                            break;
                    }

                    project.Tools.Add(tool);
                }
            }
            else
            {
                var question = new ZillinQuestionDefinition();
                question.AnswerType = "StatusPassFail";
                question.Text = "Status";
                question.PossibleAnswers = new List<string>() { "Pass", "Fail" };
                question.IsRequired = true;
                question.IsUsed = true;
                question.Scopes = new List<string>() { "Image" };

                project.Questions.Add(question);
            }

            var uniqueNames = new Dictionary<TrainingElement, string>();

            // An element keeps its friendly file name only if that name occurs exactly once,
            // compared case-insensitively. For example, "a.png" and "A.PNG" count as two uses, so
            // both elements fall back to UniqueName. The chosen name is also used as the copied
            // file's name.
            var friendlyNames = model.Elements.Select(e => e.FriendlyFileName).ToList();
            // determine whether element will use friendly name or unique name
            foreach (var element in model.Elements)
            {
                var timesFriendlyNameUsed = friendlyNames.Count(e =>
                    e.Equals(element.FriendlyFileName, StringComparison.InvariantCultureIgnoreCase));
                var uniqueName = element.FriendlyFileName;
                if (timesFriendlyNameUsed != 1)
                {
                    uniqueName = element.UniqueName;
                }
                uniqueNames[element] = uniqueName;
            }

            foreach (var element in model.Elements)
            {
                var zillinImage = new ZillinImage();
                zillinImage.Name = uniqueNames[element];
                dataSet.ZillinImages.Add(zillinImage);

                var annotations = new List<IAnnotation>();
                // The model converts the element's annotations, and only the Zillin-typed ones are
                // kept for the image.
                model.ExportAnnotations(element, annotations);

                var zillinAnnotations = annotations.OfType<ZillinAnnotation>();

                zillinImage.ZillinAnnotations.AddRange(zillinAnnotations);

                zillinImage.Set = MapTypeOfSet(element.TypeOfSet);
                // Every exported annotation gets the current time, the given author and a
                // "ToReview" status, whatever values it had before.
                foreach (var zillinAnnotation in zillinAnnotations)
                {
                    zillinAnnotation.AnnotationDate = DateTime.Now;
                    zillinAnnotation.AnnotationsAuthor = annotatorName;
                    zillinAnnotation.ReviewStatus = "ToReview";
                }
            }
            project.ZillinDataSets.Add(dataSet);
            // Fixed scheme version and data filter values, written into every export.
            project.ExportFileSchemeVersion = "1.3";
            project.DataFilterType = "all";
            try
            {
                // StreamWriter replaces an existing file at the path. A write error is reported,
                // and the image copy step is never reached.
                using (var writer = new StreamWriter(path))
                {
                    exporterService.ExportProject(writer, project);
                }
            }
            catch (Exception ex)
            {
                BetterMessageBoxParameters mboxPar = new BetterMessageBoxParameters();
                mboxPar.Icon = System.Windows.Forms.MessageBoxIcon.Error;
                mboxPar.Header = Translator.Tr("Unable to export data due to error");
                mboxPar.Message = ex.Message;
                this.view.ShowMessageBox(mboxPar);
                return false;
            }

            if (!exportImages)
            {
                return true;
            }

            // Images go into a "datasets" folder next to the JSON file, with one subfolder per
            // data set.
            var imagesDir = Path.Combine(Path.GetDirectoryName(path), "datasets");
            Directory.CreateDirectory(imagesDir);

            foreach (var element in model.Elements)
            {
                // Elements that came from a Zillin data set keep that set's name; the others use
                // the export's data set name.
                var dataSetName = element.ZillinDataSetName ?? datasetName;
                var subDir = Path.Combine(imagesDir, dataSetName);
                if (!Directory.Exists(subDir))
                {
                    Directory.CreateDirectory(subDir);
                }
                try
                {
                    var fileName = Path.Combine(subDir, uniqueNames[element]);
                    // File.Copy does not overwrite, so an existing target file raises an error.
                    // That stops the export and leaves the files already copied in place.
                    File.Copy(element.FullPath, fileName);

                }
                catch (Exception ex)
                {
                    BetterMessageBoxParameters mboxPar = new BetterMessageBoxParameters();
                    mboxPar.Icon = System.Windows.Forms.MessageBoxIcon.Error;
                    mboxPar.Header = Translator.Tr("Unable to export data due to error");
                    mboxPar.Message = ex.Message;
                    this.view.ShowMessageBox(mboxPar);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Server and thumbnail loading are released before the manager, view and server listener
        /// are disposed. The listener is then set to null, and the model, progress form and image
        /// saver are disposed only when present.
        /// </summary>
        public void Dispose()
        {
            ReleaseServer();
            ReleaseThumbnailLoader();

            manager.Dispose();
            view.Dispose();
            ServerListener.Dispose();
            model?.Dispose();
            progressForm?.Dispose();
            ServerListener = null;
            imageSaverService?.Dispose();
        }
    }
}

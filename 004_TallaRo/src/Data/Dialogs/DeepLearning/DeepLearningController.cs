/*
 * Runs the Zillin JSON import wizard for the current training model and applies its result.
 * ImportDataFromZillin wires dialog events whose lambdas share the locals project, isOk,
 * validClasses, validShapes and imagesToImport, so each step sees what earlier steps produced.
 * Step 1 loads the project, later steps check datasets, directories and the question, and the
 * summary step fills the shared lists and builds an HTML report. After the dialog returns OK,
 * ZillinImport rebuilds or reuses classes, attaches Zillin metadata to each imported element and
 * adds the elements to the model.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Importers;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;
using TallaRo.Data.Dialogs.DeepLearning.Windows;
using ZENLEVIO.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

#endregion

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public partial class DeepLearningController : IDisposable
    {
        private Func<IElement, bool> currentFilter;

        private bool thumbnailLoaderDisabled;
        /// <summary>
        /// Training configuration that the import reads and changes; whether it is an
        /// UnsupervisedTrainingConfig decides if the wizard shows a question step and where the
        /// chosen question is stored.
        /// </summary>
        protected TrainingConfig model;
        /// <summary>
        /// Creates the import dialog and shows every error box in this code; its Form is the owner
        /// of the wizard.
        /// </summary>
        private readonly IDeepLearningPluginView view;

        private SynchronizationContext context;
        private TrainingStatus currentTrainingStatus = null;

        private DeserializationResults postDeserializationState = null;

        private IServiceHelper serviceHelper;
        private readonly SelectionManager selectionManager;


        private ThumbnailManager.BackgroundThumbnailLoader thumbnailsLoader;
        private bool eventsSuppressed;
        private bool stopRequested;
        private ITrainingProgressForm progressForm;
        private bool resumeTrainingRequested;
        private bool projectModified;
        private TrainingObject currentObject;
        private ErrorLevel errorLevel = ErrorLevel.None;
        private StopReason cancelReason = StopReason.None;
        private IWin32Window ownerWindow;
        private AsyncImageSaver imageSaverService;
        private XmlDocument modelDetailsFromService;
        private WelcomeMessage welcomeMessage;

        /// <summary>
        /// Create set of Zillin images that can be imported into current project.
        /// </summary>
        private void ImportDataFromZillin(string jsonPath)
        {
            // The try covers creating, showing and handling the wizard, so any exception that
            // escapes a step or the final import ends in one error box instead of propagating to
            // the caller.
            try
            {
                // Disposing the dialog after ShowDialog returns also ends the use of the event
                // lambdas that close over the shared locals below.
                using (var dialog = view.CreateZillinImportDialog())
                {
                    var importer = ImporterFactory.Create(ImporterType.Zillin);

                    // A null or empty path leaves the dialog's own default JSON path in place.
                    if (!string.IsNullOrEmpty(jsonPath))
                    {
                        dialog.JsonPath = jsonPath;
                    }

                    // Stays null until step 1 validation assigns it through the ref argument; the
                    // directory, question and summary handlers read it, so they depend on step 1
                    // having passed.
                    ZillinProject project = null;

                    // Set by the summary step's report; it goes to ZillinImport inverted as
                    // hasErrors, so a false value makes the user confirm an import with errors.
                    bool isOk = false;
                    // Classes which do not exist in training model, will be created. 
                    // If model already has such class, existing class will be used.
                    var validClasses = new List<string>();

                    // Pair ("Generated model class name", "Shape description")
                    var validShapes = new List<ClassNameShapePair>();

                    // Image files found for the selected datasets; the summary step fills it, and
                    // CanFinish needs it to be non-empty unless existing settings are used.
                    var imagesToImport = new List<ImagePathPair>();

                    // Only unsupervised models get the question selector, because only
                    // UnsupervisedTrainingConfig has a place to store the chosen question.
                    dialog.HasQuestionSelector = model is UnsupervisedTrainingConfig;

                    // Passing the captured local by ref lets the validator replace the project
                    // that every other handler reads.
                    dialog.ValidateStep1_Paths += arg => { arg.Value = ZillinValidateInput(dialog, importer, ref project); };
                    dialog.ValidateStep2_Datasets += arg => { arg.Value = ZillinValidateDataSets(dialog); };
                    // Suggests one image directory per selected dataset under ImagesPath. With
                    // existing settings it leaves the directory list unchanged. Example: a dataset
                    // named "a:b" becomes ImagesPath\a_b, and GetFullPath makes the path absolute.
                    dialog.InitStep3_Directories += () =>
                    {
                        if (dialog.UseExistingSettings)
                        {
                            return;
                        }
                        var dirtyDirectories = new List<DirectoryClassPair>();
                        foreach (var dataset in dialog.SelectedDataSets)
                        {
                            var sanitizedDatasetName = SanitizeDatasetName(dataset);
                            var directory = new DirectoryClassPair(
                                Path.GetFullPath(Path.Combine(dialog.ImagesPath, sanitizedDatasetName)),
                                dataset);

                            dirtyDirectories.Add(directory);
                        }
                        dialog.Directories = dirtyDirectories;
                    };

                    // Reports a status per directory: "Missing" when it does not exist, "Found
                    // m/n" when only some of the dataset's images are on disk (8 of 10 gives
                    // "Found 8/10"), otherwise "OK". A dataset with no images gives 0 == 0 and so
                    // "OK".
                    dialog.ValidateStep3_DirectorySelected += (path, dataSetName) =>
                    {
                        if (!Directory.Exists(path))
                        {
                            return "Missing";
                        }

                        // Dataset names are compared exactly, and images of every dataset sharing
                        // that name are counted together.
                        var images = project.DataSets.Where(ds => ds.Name == dataSetName).SelectMany(i => i.Images).ToList();
                        var matching = images.Count(i =>
                        {
                            // An exception from combining or checking the path counts that image
                            // as not found instead of stopping the count.
                            try
                            {
                                return File.Exists(Path.Combine(path, i.Name));
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        });

                        if (matching != images.Count)
                        {
                            return Translator.Tr("Found {0}/{1}", matching, images.Count);
                        }

                        return "OK";
                    };

                    // When the question step exists, step 3 can only pass if at least one usable
                    // question is found, so the user learns early that the datasets cannot be
                    // used.
                    dialog.ValidateStep3_Directories += arg =>
                    {
                        if (dialog.HasQuestionSelector)
                        {
                            arg.Value = ZillinFillQuestionsCombo(dialog, project);
                        }
                        else
                        {
                            arg.Value = true;
                        }
                    };

                    // Rebuilds the question list on entering step 4; the boolean result is ignored
                    // here because step 3 already checked it.
                    dialog.InitStep4_QuestionSelector += () =>
                    {
                        ZillinFillQuestionsCombo(dialog, project);
                    };
                    dialog.ValidateStep4_QuestionSelector += arg =>
                    {
                        if (!dialog.HasQuestionSelector)
                        {
                            arg.Value = true;
                            return;
                        }

                        arg.Value = ZillinValidateQuestion(dialog, project);
                    };
                    // The report rebuilds the shared lists each time the summary is entered. If it
                    // throws, the wizard is closed, isOk is reset and the same error box as the
                    // outer handler is shown.
                    dialog.InitSummary += () =>
                    {
                        try
                        {
                            ZillinGenerateReport(dialog, project, ref isOk, validClasses, validShapes, imagesToImport);
                        }
                        catch (Exception ex)
                        {
                            dialog.Close();
                            isOk = false;
                            view.ShowMessageBox(new MessageBoxParameters
                            {
                                Header = Translator.Tr("Unable to import from JSON file"),
                                Message = Translator.Tr("Please check if provided file format is valid."),
                                Icon = MessageBoxIcon.Error,
                                Details = ex.Message
                            });
                        }
                    };
                    // Finishing needs at least one collected image, unless existing settings are
                    // reused, where only annotations are imported.
                    dialog.CanFinish += arg => { arg.Value = dialog.UseExistingSettings || imagesToImport.Any(); };

                    if (dialog.ShowDialog(view.Form) == DialogResult.OK)
                    {
                        // The user's settings travel only through the shared lists and the
                        // dialog's properties, so this call sees exactly what the last summary
                        // computed.
                        ZillinImport(project, validClasses, validShapes, imagesToImport, dialog.UseExistingSettings, !isOk, dialog.SelectedQuestion);
                    }
                }
            }
            catch (Exception ex)
            {
                view.ShowMessageBox(new MessageBoxParameters
                {
                    Header = Translator.Tr("Unable to import from JSON file"),
                    Message = Translator.Tr("Please check if provided file format is valid."),
                    Icon = MessageBoxIcon.Error,
                    Details = ex.Message
                });
            }
        }

        /// <summary>
        /// Replaces each character that is invalid in file names with '_' and keeps the length.
        /// Different dataset names can therefore map to the same directory.
        /// </summary>
        private string SanitizeDatasetName(string name)
        {
            var invalidChars = new HashSet<char>(Path.GetInvalidFileNameChars());
            return new string(name.Select(ch => invalidChars.Contains(ch) ? '_' : ch).ToArray());
        }

        /// <summary>
        /// Fills the question list and returns whether the step may continue. Without a selector it
        /// returns true at once. With existing settings on an unsupervised model, the only choice
        /// offered is the question stored by an earlier import.
        /// </summary>
        private bool ZillinFillQuestionsCombo(IZillinImportDialog dialog, IProject project)
        {
            if (!dialog.HasQuestionSelector)
            {
                return true;
            }

            if (dialog.UseExistingSettings)
            {
                if (model is UnsupervisedTrainingConfig unsupervisedTrainingConfig)
                {
                    dialog.AvailableQuestions = new List<string> { unsupervisedTrainingConfig.ZillinImportedQuestion };
                    return true;
                }
            }

            var validClasses = new List<string>();
            var imagesToImport = new List<ImagePathPair>();
            var validShapes = new List<ClassNameShapePair>();

            // Computes shapes on local lists only, so the summary's shared lists are left
            // untouched; the outputs that are not needed are discarded.
            ZillinComputeValidClassesAndImages(dialog, false, project, validClasses, validShapes, imagesToImport, out _, out _, out _);

            // Each class keeps its first bool-compatible ZillinBoolQuestion, and classes without
            // one are dropped. The names are then sorted by descending priority and duplicates
            // removed. Example: Scratch at priority 2 and Dent at priority 5 give [Dent, Scratch].
            var boolQuestions = validShapes
                .Select(s => new
                {
                    name = s.Shapes.ClassName,
                    shape = s.Shapes.Shapes.OfType<ZillinBoolQuestion>().FirstOrDefault(shape => shape.IsBoolCompatible())
                })
                .Where(s => s.shape != null)
                .OrderByDescending(s => s.shape.Priority)
                .Select(q => q.name)
                .Distinct()
                .ToList();

            // An empty list blocks the step and tells the user to choose other datasets or another
            // file.
            if (!boolQuestions.Any())
            {
                view.ShowMessageBox(new MessageBoxParameters
                {
                    Title = Translator.Tr("Deep Learning Editor"),
                    Header = Translator.Tr("Unable to find questions in datasets."),
                    Message = Translator.Tr("Selected data sets does not contain any question which can be used to determine images with defects. Select a different data sets or other JSON file."),
                    Icon = MessageBoxIcon.Error
                });
                return false;
            }

            dialog.AvailableQuestions = boolQuestions;

            return true;
        }

        /// <summary>
        /// Blocks step 2 until at least one dataset is selected.
        /// </summary>
        private bool ZillinValidateDataSets(IZillinImportDialog dialog)
        {
            if (!dialog.SelectedDataSets.Any())
            {
                view.ShowMessageBox(new MessageBoxParameters
                {
                    Title = Translator.Tr("Deep Learning Editor"),
                    Header = Translator.Tr("No data sets selected."),
                    Message = Translator.Tr("Select at least one data set to continue."),
                    Icon = MessageBoxIcon.Error
                });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes as soon as any non-empty question is selected; the project is not consulted.
        /// </summary>
        private bool ZillinValidateQuestion(IZillinImportDialog dialog, IProject project)
        {
            if (string.IsNullOrEmpty(dialog.SelectedQuestion))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the wizard's result. It returns false only when the user declines to import data
        /// with errors, and true otherwise.
        /// </summary>
        private bool ZillinImport(IProject project,
           List<string> validClasses,
           List<ClassNameShapePair> validShapes,
           List<ImagePathPair> allImages,
           bool useExisting,
           bool hasErrors = false,
           string selectedQuestion = null)
        {
            if (hasErrors)
            {
                var result = ShowMessageBox(new MessageBoxParameters
                {
                    Header = Translator.Tr("Do you want to import project with errors?"),
                    Message = Translator.Tr("Project which you re trying to import contains errors or not all data can be loaded. Do you want to try to load all compatible data?"),
                    Buttons = MessageBoxButtons.YesNo,
                    Icon = MessageBoxIcon.Warning
                });
                // Any answer but Yes, including closing the box, cancels before the model is
                // changed.
                if (result != DialogResult.Yes)
                {
                    return false;
                }
            }

            // Create classes, if not exists.
            if (!useExisting)
            {
                // Existing classes and elements are cleared only when there is at least one class
                // to create. With no valid classes the model keeps its current contents and the
                // loop below does nothing.
                if (validClasses.Any())
                {
                    foreach (var cl in model.Classes.ToList())
                    {
                        model.RemoveClass(cl);
                    }

                    // Called once, after all classes are gone, rather than once per removed class.
                    ModelOnClassRemoved();

                    model.RemoveElements(model.Elements.ToList());

                    // The same class can be reported by several datasets, and Distinct stops it
                    // from being created twice.
                    validClasses = validClasses.Distinct().ToList();
                }
                for (var i = 0; i < validClasses.Count; i++)
                {
                    var className = validClasses[i];
                    var shapeClass = project.Schema.FirstOrDefault(sc => sc.Name == className);
                    // The default color is taken from SuggestedColors by index modulo its length,
                    // so colors repeat once the classes outnumber the palette. A color set in the
                    // project schema overrides it.
                    Color classColor = TrainingClass.SuggestedColors[i % TrainingClass.SuggestedColors.Length];

                    if (shapeClass != null)
                    {
                        if (shapeClass.Color.HasValue)
                        {
                            classColor = shapeClass.Color.Value;
                        }
                    }
                    var trainingClass = new TrainingClass(className, classColor, false);
                    AddClassRequested(trainingClass);
                    ModelOnClassAdded(trainingClass);
                }
            }

            // Collect shapes by image file name.
            var groupped = validShapes.GroupBy(vs => vs.Name).ToList();
            var imagesWithAnnotations = new List<IImageWithElementData>();
            var allImagesNoAnnotations = allImages.ToList();
            foreach (var group in groupped)
            {
                var fileName = group.Key;
                var shapes = group.Select(pair => pair.Shapes).ToList();
                // Produces the model elements for this file's shapes; the same group key is then
                // used to drop the image from the list of images without annotations.
                var annotations = model.ImportAnnotations(shapes, fileName);

                // Only an exact match with FullPath removes the image, so a key in any other path
                // form leaves the image to be added again below.
                allImagesNoAnnotations.RemoveAll(ip => ip.FullPath == fileName);

                if (shapes.Any())
                {
                    // All shapes in the group are taken to share one parent image, so the metadata
                    // from the first shape is applied to every CommonElementData the file
                    // produced.
                    var image = ((ZillinShapesSet) shapes[0]).ParentAnnotation.ParentImage;

                    foreach (var trainingPattern in annotations.OfType<CommonElementData>())
                    {
                        AssignZillinMetadata(trainingPattern, image);
                    }
                }

                imagesWithAnnotations.AddRange(annotations);
            }

            // Prepare images which does not have shapes.
            foreach (var imagePath in allImagesNoAnnotations)
            {
                if (File.Exists(imagePath.FullPath))
                {
                    var imageWithClassAndRoi = new ImageWithClassAndRoi(imagePath.FullPath);
                    var zillinImage = (ZillinImage)imagePath.Image;
                    AssignZillinMetadata(imageWithClassAndRoi, zillinImage);

                    imagesWithAnnotations.Add(imageWithClassAndRoi);
                }
            }

            // New classes path: all elements are added as images, and selecting the first class
            // refreshes the element list and class view, which the update needs.
            if (!useExisting)
            {
                // Add images to model datas.
                AddImages(imagesWithAnnotations, false);

                // Cause the update of elements list.
                if (validClasses.Any())
                {
                    model.ChangeClass(model.Classes.First().Name);
                    view.UpdateClasses(0);
                }
            }
            else
            {
                // Existing settings path: the current view is refreshed before the annotations are
                // merged into the elements already in the model.
                if (model.Elements.Any())
                {
                    UpdateCurrentElementStatistics();
                    UpdateCurrentView();
                }

                ImportAnnotations(imagesWithAnnotations);
            }

            // The chosen question is kept on unsupervised configurations so a later import with
            // existing settings can offer it again.
            if (!string.IsNullOrEmpty(selectedQuestion))
            {
                if (model is UnsupervisedTrainingConfig unsupervisedTrainingConfig)
                {
                    unsupervisedTrainingConfig.ZillinImportedQuestion = selectedQuestion;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the set, dataset name, file name and image id from the Zillin image onto the
        /// element.
        /// </summary>
        private static void AssignZillinMetadata(CommonElementData data, ZillinImage image)
        {
            data.TypeOfSet = MapTypeOfSet(image.Set);
            data.ZillinDataSetName = image.ParentDataSet.Name;
            data.ZillinFileName = image.Name;
            data.ZillinImageId = image.ImageId;
        }

        /// <summary>
        /// Compares without regard to case, so "TRAIN" gives Training. Null, empty or unrecognized
        /// strings give NotSet.
        /// </summary>
        private static TypeOfSet? MapTypeOfSet(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return TypeOfSet.NotSet;
            }

            if (type.Equals("train", StringComparison.InvariantCultureIgnoreCase))
            {
                return TypeOfSet.Training;
            }

            if (type.Equals("test", StringComparison.InvariantCultureIgnoreCase))
            {
                return TypeOfSet.Test;
            }

            if (type.Equals("notset", StringComparison.InvariantCultureIgnoreCase))
            {
                return TypeOfSet.Training;
            }

            return TypeOfSet.NotSet;
        }

        /// <summary>
        /// Overload keyed by the enum; null and any value not listed give "NotSet".
        /// </summary>
        private static string MapTypeOfSet(TypeOfSet? typeOfSet)
        {
            switch (typeOfSet)
            {
                case TypeOfSet.Training: return "Train";
                case TypeOfSet.Validation: return "Validation";
                case TypeOfSet.Test: return "Test";
                default: return "NotSet";
            }
        }

        /// <summary>
        /// Clears the shared lists first so that entering the summary again does not add to the
        /// results of an earlier visit. With no dataset selected it returns false and leaves
        /// canFinish as it was.
        /// </summary>
        private bool ZillinGenerateReport(IZillinImportDialog dialog, IProject project, ref bool canFinish, List<string> validClasses, List<ClassNameShapePair> validShapes, List<ImagePathPair> allImages)
        {
            validClasses.Clear();
            validShapes.Clear();
            allImages.Clear();

            if (!dialog.SelectedDataSets.Any())
            {
                return false;
            }
            // Starts optimistic; only the check for missing classes, images or shapes when not
            // reusing settings turns it back to false.
            canFinish = true;

            // Compute sets and write some statistics.
            ZillinComputeValidClassesAndImages(dialog, true, project, validClasses, validShapes, allImages, out var validClassesInfo, out var allImagesInfo, out var hasAllImages);

            var info = new StringBuilder();
            info.AppendLine("<body>");
            info.AppendLine("<h1>" + Translator.Tr("Summary") + "</h1>");
            info.AppendLine();

            if (!validClasses.Any())
            {
                info.AppendLine("<p><span class='red'>" +
                                Translator.Tr("Unable to import data because JSON file contains no compatible classes.") +
                                " </span></p>");
            }

            if (!hasAllImages && !dialog.UseExistingSettings)
            {
                info.AppendLine("<p><span class='red'>" +
                                Translator.Tr("Unable to import data because no images were found in selected directory.") +
                                " </span></p>");
            }
            
            if (!validShapes.Any())
            {
                info.AppendLine("<p><span class='red'>" +
                                Translator.Tr("Unable to import data because contains no valid shapes to import.</span></p> ") ??
                                "");
            }
            
            // When existing settings are reused, missing classes, images or shapes only appear as
            // messages in the report and do not clear canFinish.
            if (!dialog.UseExistingSettings)
            {
                if (!validClasses.Any() || !hasAllImages || !validShapes.Any())
                {
                    info.AppendLine("<br />");
                    canFinish = false;
                }
            }

            if (!dialog.UseExistingSettings)
            {
                info.AppendLine("<h2>" + Translator.Tr("Classes to create") + ":</h2>");
            }
            else
            {
                info.AppendLine("<h2>" + Translator.Tr("Classes to import") + ":</h2>");
            }
            info.AppendLine("<ul>");

            // The per-class text from the compute step is inserted as-is inside the list.
            info.Append(validClassesInfo);

            info.AppendLine("</ul>");

            // The images section is only written when the compute step produced image lines.
            if (allImagesInfo.Length > 0)
            {
                info.AppendLine();
                info.AppendLine("<h2>" + Translator.Tr("Images to load") + ":</h2>");
                info.AppendLine("<ul>");

                info.Append(allImagesInfo);

                info.AppendLine("</ul>");
            }

            info.AppendLine("</body>");

            // Every single quote becomes a double quote, which turns class='red' into class="red"
            // and also changes any apostrophe in the translated text.
            dialog.Summary = info.ToString().Replace("'", "\"");

            return true;
        }
    }
}

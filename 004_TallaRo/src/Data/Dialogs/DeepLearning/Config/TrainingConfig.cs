/*
 * Defines the abstract base for a deep learning training configuration. It holds the element
 * dataset, the classes, the preprocessing, augmentation and stopping settings, and the directory
 * layout of a model folder. Loading goes through DeserializeConfig, which first upgrades stored
 * XML step by step to VERSION in ApplyBackwardCompatibilityTool; the controller then calls
 * Initialize to bind directories and parent references. Images enter through ImportImage or
 * CreatePhonyElement. Training starts with CheckTrainingPreconditions and Deploy, which writes
 * each training element in parallel through the abstract DeployElement and returns the XML request
 * built by SerializeTrainingRequest. Saving converts references back to keys and serializes the
 * concrete type chosen by Mode, and derived classes supply the mode-specific heatmaps, statistics,
 * result parsing and scores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Importers;
using BravaRex;
using BravaRexKit;
using Common;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using ThumbnailManager;
using Image = BravaRex.Image;
using Region = BravaRex.Region;
using Path = System.IO.Path;
using Size = System.Drawing.Size;
using IOException = System.IO.IOException;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    /// <summary>
    /// The root name "Configuration" is the root of every XPath in ApplyBackwardCompatibilityTool,
    /// so stored files must keep it for both upgrading and loading to find their nodes.
    /// </summary>
    [XmlRoot("Configuration")]
    public abstract class TrainingConfig : DirectoryBasedConfig, IElementsProvider, IDisposable
    {
        /// <summary>
        /// Fixed pixel size for element thumbnails; XmlIgnore keeps it out of the saved
        /// configuration.
        /// </summary>
        [XmlIgnore] public readonly Size ThumbnailSize = new Size(140, 120);
        /// <summary>
        /// Public field so XmlSerializer writes the dataset. List order is kept, and
        /// CreatePhonyElement relies on it to place a phony element directly after its source
        /// element.
        /// </summary>
        public List<TrainingElement> Elements = new List<TrainingElement>();
        /// <summary>
        /// Virtual so a mode can supply its own class list. AddClass, RemoveClass, FindClassByName
        /// and CurrentClassIndex all read it through this property.
        /// </summary>
        public virtual List<TrainingClass> Classes { get; } = new List<TrainingClass>();
        /// <summary>
        /// Snapshot filled by StoreTrainedClasses with new objects that copy only name and color,
        /// so later renames or recolors in Classes do not reach it.
        /// </summary>
        public List<TrainingClass> TrainedClasses { get; } = new List<TrainingClass>();
        public AutoMarkingOptions DefaultAutoMarkingOptions;

        /// <summary>
        /// Created here so a new configuration has usable defaults; XmlSerializer assigns a new
        /// object when the stored XML contains the node.
        /// </summary>
        public StoppingConditions StoppingConditions = new StoppingConditions();
        /// <summary>
        /// Created in the constructor rather than inline because PreprocessingParameters takes this
        /// configuration as its argument.
        /// </summary>
        public PreprocessingParameters Preprocessing;

        public AugmentationParameters Augmentations = new AugmentationParameters();
        public PostprocessingParameters PostProcessing = new PostprocessingParameters();
        public string AutomaticTrainingConfig;
        private TrainingMode mode;

        /// <summary>
        /// File name of the configuration copy kept inside each versioned model directory.
        /// WhitelistedFiles, GetModelsList and VersionedConfigFile all use it.
        /// </summary>
        public const string VersionedPluginConfigurationFileName = "trained_config.xml";
        /// <summary>
        /// Read only through IsNewlyCreated; nothing in this class assigns it.
        /// </summary>
        internal bool newlyCreated;

        /// <summary>
        /// Backing field for CurrentClass. It is private and not serialized, so the selected class
        /// is not restored on load.
        /// </summary>
        private TrainingClass currentClass;

        /// <summary>
        /// Filled by InitFilters during construction. Each entry pairs a display label, a short
        /// stub text used by GetFilterStubs, and a predicate over an element.
        /// </summary>
        protected List<ElementFilter> elementFilters = new List<ElementFilter>();

        /// <summary>
        /// XmlSerializer also runs this constructor before filling members, so a stored Version
        /// value replaces the VERSION assigned here.
        /// </summary>
        protected TrainingConfig()
        {
            Preprocessing = new PreprocessingParameters(this);
            Version = VERSION;
            UpdateModificationTimeWhenRestoring = true;
            // A virtual call from the base constructor. An override runs after the derived class's
            // field initializers but before its constructor body.
            InitFilters();
        }

        /// <summary>
        /// Current stored-format number. ApplyBackwardCompatibilityTool rewrites older files to it
        /// and rejects higher ones. Each upgrade step runs for every number up to its limit, so a
        /// file saved at 14 runs both the &lt;= 14 step and the &lt;= 15 step.
        /// </summary>
        protected static readonly int VERSION = 16;

        /// <summary>
        /// Width and height are both copied from the first element by AssignImageSize just before
        /// Deploy.
        /// </summary>
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public event Action<List<TrainingElement>> ElementsRemoved;
        public event Action<TrainingClass> SelectedClassChanged;
        public event Action<TrainingClass> ClassAdded;

        [XmlIgnore]
        internal DeepLearningController Controller { get; set; }

        /// <summary>
        ///     DL Editor solution version that was necessary to make given data
        /// </summary>
        public int? Version { get; set; }

        public int? HeatmapVersion { get; set; }
        
        /// <summary>
        /// Prefers TrainedTypeOfSet, the set recorded by StoreTrainedClasses, over the current
        /// TypeOfSet. For example, an element that was Training at the last training and has since
        /// been switched to Test is not counted here.
        /// </summary>
        [XmlIgnore]
        internal IEnumerable<TrainingElement> TestElements 
            => Elements.Where(e => (e.TrainedTypeOfSet ?? e.TypeOfSet) == TypeOfSet.Test);

        /// <summary>
        /// Builds a new list on every call, so callers may modify it without touching Elements.
        /// </summary>
        public List<IElement> GetElements()
        {
            return Elements.OfType<IElement>().ToList();
        }

        /// <summary>
        /// Created in Initialize from FullLocationDir, saved in PrepareToClose and disposed in
        /// Dispose.
        /// </summary>
        [XmlIgnore]
        public ThumbnailManager.ThumbsManager ThumbsManager { get; set; }

        /// <summary>
        /// Upgrade step &lt;= 13 sets this to true for every older file.
        /// </summary>
        public bool CopyImagesToConfigDir { get; set; }

        public GlobalConfigStatistics Statistics { get; set; }

        [XmlIgnore]
        internal List<ElementFilter> Filters
        {
            get { return elementFilters; }
        }

        /// <summary>
        /// With DefaultValue(""), XmlSerializer omits the node when the value is empty and keeps
        /// this initializer when the node is absent. Deploy sends the value as Base64 of its UTF-8
        /// bytes.
        /// </summary>
        [DefaultValue("")]
        public string CustomParameters { get; set; } = "";    // do not change it to null! We don't like nulls

        /// <summary>
        /// Runs after deserialization. Mode is assigned first and the controller is told about this
        /// model before directories are set. Every current element is then marked
        /// WasStoredInConfig, which makes RemoveElements preserve rather than delete its file.
        /// </summary>
        internal void Initialize(DeepLearningController controller, string workingDirectory, string modelDirectory, TrainingMode mode)
        {
            Mode = mode;
            controller.AssignExistingModel(this);
            Controller = controller;
            LocationDir = modelDirectory;
            WorkingDir = workingDirectory;
            foreach (TrainingElement element in Elements)
                element.WasStoredInConfig = true;

            // Restores the Parent links that are not serialized, for each element and for
            // Preprocessing. Overrides can resolve further keys.
            ConvertKeysToReferences();
            // Created last, from FullLocationDir, after LocationDir and WorkingDir have been
            // assigned above.
            ThumbsManager = new ThumbnailManager.ThumbsManager(FullLocationDir);
        }

        /// <summary>
        /// The base version computes no statistics and returns null; modes that have them override
        /// this and GetElementStatistics.
        /// </summary>
        public virtual GeneralStatistics GetGeneralStatistics()
        {
            return null;
        }

        public virtual ElementStatistics GetElementStatistics(TrainingElement element)
        {
            return null;
        }

        /// <summary>
        /// GetAssociatedRois, UpdateThumbnail, ComputeHeatmapStatistics, GenerateSolutionData and
        /// ColorizeHeatmapIfGrayscale read ROIs through this method. An override, for example one
        /// returning a shared ROI, therefore changes all of them.
        /// </summary>
        public virtual RoiShape GetRoi(TrainingElement element)
        {
            return element.Roi;
        }

        /// <summary>
        /// Disposes the previous ROI before storing the new one. The element then owns roi, so a
        /// caller must not dispose it afterwards.
        /// </summary>
        public virtual void SetRoi(TrainingElement element, RoiShape roi)
        {
            element.Roi?.Dispose();
            element.Roi = roi;
        }

        public virtual bool UsesHeatmaps => true;

        /// <summary>
        /// One heatmap per class by default. ShowElementInEditor passes a class index or a
        /// controller-chosen index as classIndex.
        /// </summary>
        public virtual int HeatmapsCount => Classes.Count;

        /// <summary>
        /// The base version has no heatmaps: HasHeatmap is false and both getters return null.
        /// Callers such as ShowElementInEditor therefore get a null image unless a mode overrides
        /// these.
        /// </summary>
        public virtual bool HasHeatmap(TrainingElement element, int classIndex)
        {
            return false;
        }

        public virtual Image GetHeatmap(TrainingElement element, int classIndex)
        {
            return null;
        }

        public virtual Image GetRawHeatmap(TrainingElement element, int classIndex)
        {
            return null;
        }

        public virtual bool CropImageToRoiOnSolution => true;

        public virtual bool ClearImageOutsideRoi => true;

        /// <summary>
        /// Passed unchanged to ImageHelpers.MakeHeatmapForImage by ColorizeHeatmap; overrides can
        /// tune them per mode.
        /// </summary>
        protected virtual int HeatmapMinThreshold => 64;
        protected virtual int? HeatmapMaxThreshold => null;

        /// <summary>
        /// Only single-channel images are colorized; a null image or a multi-channel image returns
        /// untouched. On success the caller's reference is replaced by the colored image and the
        /// grayscale one is disposed.
        /// </summary>
        protected void ColorizeHeatmapIfGrayscale(ref Image image, TrainingElement element)
        {
            if (image?.Depth != 1)
                return;

            using (var original = Controller.LoadImage(element.FullPath))
            using (var roi = new Region())
            {
                // If the original image cannot be loaded, the heatmap stays grayscale and is not
                // disposed.
                if (original == null)
                    return;

                // The ROI is rendered at the heatmap's size, not the original image's size, so the
                // region lines up with the heatmap pixels.
                GetRoi(element).Render(image.Width, image.Height, roi);
                var colored = ColorizeHeatmap(image, original, roi);
                image.Dispose();
                image = colored;
            }
        }

        protected virtual Image ColorizeHeatmap(Image heatmap, Image original, Region roi)
        {
            return ImageHelpers.MakeHeatmapForImage(heatmap, original, HeatmapMinThreshold, HeatmapMaxThreshold, roi, HeatmapVersion);
        }

        public virtual void CreateDefaultData()
        {
        }

        public virtual bool IsResumable => true;

        /// <summary>
        /// Checked by CheckIfImageFormatIsValid; while false, every imported image must match the
        /// size of the existing elements.
        /// </summary>
        public virtual bool DifferentImageSizesAllowed => false;

        /// <summary>
        /// Drives HigherScoreIsBetter and both score conversions. With the default None, converting
        /// any non-null score throws InvalidOperationException.
        /// </summary>
        public virtual ScoreType ScoreType { get; } = ScoreType.None;

        public virtual bool DuplicatedImagesAllowed => false;

        public virtual bool UsesAdvancedAutoMarkOptions => false;

        public virtual bool CanAddNewClass => true;

        public virtual string AutomaticTrainingScore { get; } = null;

        public virtual string AutomaticTrainingScoreDescription { get; } = null;

        /// <summary>
        /// When true, StoreTrainedClasses does not copy each element's ROI into TrainedRoi.
        /// </summary>
        public virtual bool UsesCommonRoi { get; }

        /// <summary>
        /// Runs the checks in order and stops at the first failure: missing image files, elements
        /// with no set type, no Training element, and an ROI that does not intersect the image.
        /// problematicElement is set for every failure except the no-training case, which has no
        /// single element to point at.
        /// </summary>
        public virtual bool CheckTrainingPreconditions(ref TrainingElement problematicElement)
        {
            TrainingElement problem = Elements.FirstOrDefault(e => !e.Valid);
            if (problem != null)
            {
                problematicElement = problem;
                Controller.ReportPreconditionProblem(
                    Translator.Tr("Missing image files"),
                    Translator.Tr("At least one training image is missing. Validate all images paths."));
                return false;
            }

            TrainingElement notTypedImage = Elements.FirstOrDefault(e => e.TypeOfSet == TypeOfSet.NotSet);
            if (notTypedImage != null)
            {
                problematicElement = notTypedImage;
                Controller.ReportPreconditionProblem(
                    Translator.Tr("Select type of set for all images"),
                    Translator.Tr("One or more images do not have type of set selected."));
                return false;
            }

            if (!Elements.Any(i => i.TypeOfSet == TypeOfSet.Training))
            {
                Controller.ReportPreconditionProblem(
                    Translator.Tr("No training images"),
                    Translator.Tr("At least one training image is needed."));
                return false;
            }

            // This failure is shown as a warning message box, unlike the earlier checks, which go
            // through ReportPreconditionProblem.
            TrainingElement invalidRoi = Elements.FirstOrDefault(e => e.HasNoIntersectionsWithRoi());
            if (invalidRoi != null)
            {
                problematicElement = invalidRoi;
                Controller.ShowMessageBox(
                    Translator.Tr("Invalid ROI"),
                    Translator.Tr("One of images has invalid ROI."),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The base version imposes no conditions on solving.
        /// </summary>
        public virtual bool CheckSolvingPreconditions(ref TrainingElement problematicElement)
        {
            return true;
        }

        /// <summary>
        /// Returns null when the model directory could not be cleaned. Otherwise it deploys all
        /// Training elements in parallel behind a modal progress dialog, rethrows the first element
        /// error, and returns the request XML with CustomParameters appended. Elements must be
        /// non-empty because AssignImageSize reads the first element.
        /// </summary>
        public XmlDocument Deploy()
        {
            // CleanBeforeDeploy returns true when it failed, not when it succeeded.
            if (CleanBeforeDeploy())
            {
                Controller.ShowMessageBox(
                    Translator.Tr("Could not deploy training"),
                    Translator.Tr("Deep Learning Editor was unable to prepare training environment.")
                    + "\n\n" + Translator.Tr("This problem could be caused by one of the following reasons:")
                    + "\n" + Translator.Tr("- Another application is using files in Deep Learning Model directory.")
                    + "\n" + Translator.Tr("- Insufficient user privileges to make changes in Deep Learning Model directory."),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return null;
            }

            // The ROI and preprocessed-image directories were deleted by CleanBeforeDeploy and are
            // recreated empty before any DeployElement call writes into them.
            Directory.CreateDirectory(RoisDir);

            Directory.CreateDirectory(PreprocessedImagesDir);
            AssignImageSize();
            // Runs once before the parallel loop, so per-request setup made by an override is in
            // place before DeployElement runs.
            PrepareDeploy();

            Task deployTask;
            using (var dialog = Controller.RequestProgressForm(Translator.Tr("Deep Learning Editor"), Translator.Tr("Deploying training"), "", false))
            {
                // Cancel is disabled because the loop has no cancellation path tied to the dialog.
                dialog.CancelDisabled = true;
                int percentDone = 0;
                // The dialog polls progress through this handler, which returns the value written
                // by the worker thread.
                dialog.Progress += sender => percentDone;

                Exception deployError = null;
                // Set in the worker's finally block and read by the dialog's Finished handler, so
                // the dialog closes whether deployment succeeded or failed.
                var reset = new System.Threading.ManualResetEventSlim();

                deployTask = Task.Run(() =>
                {
                    try
                    {
                        int done = 0;
                        object locker = new object();
                        // Only elements whose current TypeOfSet is Training are deployed; the list
                        // is copied so indexes stay stable during Parallel.For.
                        var elements = Elements.Where(i => i.TypeOfSet == TypeOfSet.Training).ToList();
                        var cts = new System.Threading.CancellationTokenSource();
                        var options = new ParallelOptions
                        {
                            CancellationToken = cts.Token
                        };

                        // DeployElement may run on several threads at once for different elements,
                        // so overrides must not share unsynchronized state between elements.
                        System.Threading.Tasks.Parallel.For(
                            0,
                            elements.Count,
                            options,
                            i =>
                            {
                                try
                                {
                                    DeployElement(elements[i]);
                                }
                                catch (Exception e)
                                {
                                    deployError = e;
                                    cts.Cancel();
                                }

                                // The counter and percentage are updated under the lock. For
                                // example, the 3rd of 8 finished elements gives 100 * 3 / 8 = 37
                                // with integer division.
                                lock (locker)
                                {
                                    percentDone = 100 * (++done) / elements.Count;
                                }
                            });
                        
                        // Rethrowing inside the task makes it end faulted; the finally block still
                        // signals the dialog.
                        if (deployError != null)
                        {
                            throw deployError;
                        }
                    }
                    finally
                    {
                        reset.Set();
                        GC.Collect();
                    }
                });
                // The dialog asks whether work is done, and the answer is true once the worker's
                // finally block has run.
                dialog.Finished += (sender, args) =>
                {
                    args.Finished = reset.IsSet;
                };

                dialog.ShowDialog();

                // The error is rethrown on the calling thread after the dialog has closed, so the
                // user sees the form end before the exception propagates.
                if (deployError != null)
                {
                    throw deployError;
                }
            }

            // Built only after every element has been deployed, so the request reflects all
            // per-element output.
            XmlDocument doc = SerializeTrainingRequest();
            // Blocks until the background task has fully ended, including its GC.Collect call.
            deployTask.Wait();
            var root = doc.FirstChild as XmlElement;
            // Base64 keeps arbitrary text intact inside the XML node; for example "a=1" becomes
            // "YT0x". A null value is sent as an empty string.
            var paramsb = System.Text.Encoding.UTF8.GetBytes(CustomParameters ?? "");
            root.AddNode("CustomParameters", Convert.ToBase64String(paramsb));
            return doc;
        }
        
        /// <summary>
        /// Hook between training and solving; by default it only calls SaveTrainingData, which does
        /// nothing in the base class.
        /// </summary>
        public virtual void BeforeSolutionAfterTraining()
        {
            SaveTrainingData();
        }

        public virtual void SaveTrainingData()
        {
        }

        public virtual void UpdateAfterTraining()
        {
        }

        public virtual void UpdateAfterSolving(List<TrainingElement> trainingElements)
        {
        }

        public virtual void Setup()
        {
        }

        public abstract void ClearAnnotations(TrainingElement image);

        public virtual void UpdateHeatmapValues()
        {
        }

        /// <summary>
        /// Throws unless overridden. PrepareHeatmaps calls it for every heatmap image, so any mode
        /// that produces heatmaps must override it.
        /// </summary>
        public virtual string HeatmapLocation(TrainingElement element, int imageIndex)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Builds "&lt;image name&gt;_&lt;suffix&gt;&lt;hash&gt;.png" in HeatmapsDir; skipUnderline
        /// drops the underscore. For an element "img01.png" with suffix "0", the result is
        /// "img01_0.png". An external image also gets the first five hash bytes in hex without zero
        /// padding, so bytes 1F 02 add "1F2".
        /// </summary>
        protected string BuildHeatmapPath(TrainingElement element, string suffix, bool skipUnderline = false)
        {
            var name = Path.GetFileNameWithoutExtension(element.FullPath);
            string realsuffix = suffix;
            if (!skipUnderline)
                realsuffix = "_" + realsuffix;

            var prefix = "";
            if (element.HasExternalImage)
                prefix = String.Concat(element.FileHash.Take(5).Select(c => c.ToString("X")));

            var filename = name + realsuffix + prefix + ".png";
            return Path.Combine(HeatmapsDir, filename);
        }

        /// <summary>
        /// Yields nothing in the base version, so CleanHeatmaps, ResetElementStatistics and
        /// ExportProject touch no heatmap files unless a mode overrides this.
        /// </summary>
        protected virtual IEnumerable<string> EnumerateHeatmapLocations(TrainingElement element)
        {
            yield break;
        }


        /// <summary>
        /// Creates a second element for the same image file. It shares FileName, FileHash, size,
        /// depth, set type and original path with currentElement, and it may get its own
        /// rectangular ROI. The new element is inserted right after its source and returned.
        /// </summary>
        internal TrainingElement CreatePhonyElement(TrainingElement currentElement, Rectangle2D? roi)
        {
            var newPhonyElement = new TrainingElement();
            InitTrainingElement(newPhonyElement);

            // If currentElement is not in the list, IndexOf gives -1, and the phony element is
            // inserted at position 0.
            int index = Elements.IndexOf(currentElement) + 1;
            // The first eight characters of a new GUID's string form, which are hex digits, give
            // the phony element its own identifier beside the shared file name.
            newPhonyElement.PhonyId = Guid.NewGuid().ToString().Substring(0, 8);
            newPhonyElement.Parent = this;
            newPhonyElement.FileName = currentElement.FileName;
            newPhonyElement.FileHash = currentElement.FileHash;
            newPhonyElement.ImageSize = currentElement.ImageSize;
            newPhonyElement.ImageDepth = currentElement.ImageDepth;
            newPhonyElement.TypeOfSet = currentElement.TypeOfSet;
            newPhonyElement.OriginalImagePath = currentElement.OriginalImagePath;
            if (roi.HasValue)
            {
                newPhonyElement.Roi = new RoiShape();
                newPhonyElement.Roi.Set(roi.Value);
            }
            // Thumbnail loading happens under FileLocker, so it does not run alongside other work
            // guarded by the same lock.
            lock (FileLocker)
            {
                newPhonyElement.LoadThumbnail();
            }
            // Redraws the thumbnail so the new ROI shows on it before the element appears in the
            // list.
            UpdateThumbnail(newPhonyElement);
            Elements.Insert(index, newPhonyElement);
            return newPhonyElement;
        }

        public virtual void ResetAllStatistics()
        {
            foreach (TrainingElement element in Elements)
            {
                ResetElementStatistics(element);
            }
        }

        /// <summary>
        /// Clears score, entropy, prediction and confidence, then passes this element's heatmap
        /// files to PreservePreviousFile through CleanHeatmaps.
        /// </summary>
        public void ResetElementStatistics(TrainingElement element)
        {
            element.Score = null;
            element.Entropy = null;
            element.Predicted = null;
            element.IsConfident = null;
            CleanHeatmaps(element);
        }

        public virtual string GetElementTipDetails(TrainingElement trainingElement)
        {
            return String.Empty;
        }

        /// <summary>
        /// Both overloads route the base class's message boxes through the controller, so
        /// Controller must be set, which Initialize does.
        /// </summary>
        protected override DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Controller.ShowMessageBox(header, message, buttons, icon);
        }

        protected override DialogResult ShowMessageBox(MessageBoxParameters parameters)
        {
            return Controller.ShowMessageBox(parameters);
        }

        /// <summary>
        /// After the base preparation, a backup copy of threshold.xml is made when that file
        /// exists; the base result is returned unchanged.
        /// </summary>
        public override bool PrepareToOpen(bool reopening)
        {
            bool result = base.PrepareToOpen(reopening);
            if (File.Exists(ThresholdFileXml)) CreateBackupCopy(ThresholdFileXml);
            return result;
        }

        /// <summary>
        /// Warns, without changing the result, when any valid external image no longer matches its
        /// stored identity as checked by IsThisSameImage.
        /// </summary>
        protected override bool ValidateElementsBeforeOpen()
        {
            var result = base.ValidateElementsBeforeOpen();
            if (
                Elements.Where(e => e.HasExternalImage && e.Valid)
                    .Where(e => !e.IsThisSameImage(e.FullPath))
                    .ToList()
                    .Any())
            {
                var parameters = new MessageBoxParameters
                {
                    Header = Translator.Tr("Some images has been changed"),
                    Message = Translator.Tr("Some images were modified since the editor was last opened. Please verify the dataset."),
                    Buttons = MessageBoxButtons.OK
                };

                Controller.ShowMessageBox(parameters);
            }

            return result;
        }


        /// <summary>
        /// Lists the paths that belong to the configuration: the model, threshold and plugin
        /// configuration files, thumbs.data, files in ModelsDir whose name appears in allowedFiles,
        /// each element's image and thumbnail path, and every file under the heatmaps directory. It
        /// is lazy, so the directories are read only as the caller enumerates.
        /// </summary>
        protected override IEnumerable<string> WhitelistedFiles()
        {
            yield return ModelFile;
            yield return ThresholdFileXml;
            yield return PluginConfigurationFile;
            yield return Path.Combine(FullLocationDir, "thumbs.data");

            var allowedFiles = new HashSet<string>(new[]
                {"model", VersionedPluginConfigurationFileName, "results.xml", "current_model", "modeldata.xml", "index.xml"});
            if (Directory.Exists(ModelsDir))
            {
                var directoryInfo = new DirectoryInfo(ModelsDir);
                foreach (var file in directoryInfo.EnumerateFiles("*", SearchOption.AllDirectories))
                {
                    var name = file.Name;
                    // Names are matched exactly, with HashSet's default string comparer, which is
                    // case-sensitive.
                    if (allowedFiles.Contains(name))
                        yield return file.FullName;
                }

                foreach (var file in Directory.EnumerateFiles(ModelsDir, "model", SearchOption.AllDirectories)) yield return file;
            }

            foreach (TrainingElement element in Elements)
            {
                yield return element.FullPath;
                yield return GenerateThumbnailLocation(element);
            }

            if (Directory.Exists(BaseHeatmapsDir))
                foreach (
                    string filename in Directory.EnumerateFiles(BaseHeatmapsDir, "*.*", SearchOption.AllDirectories))
                    yield return filename;
        }

        /// <summary>
        /// Invalid elements are removed, with their data, only when at least one element uses an
        /// image inside the configuration directory. When every element is external, the user is
        /// only warned and the dataset is left as it is.
        /// </summary>
        protected override bool CleanMissingFiles()
        {
            var cleaned = base.CleanMissingFiles();
            var toDelete = Elements.Where(e => !e.Valid).ToList();
            if (toDelete.Count > 0)
            {
                if (Elements.Any(e => !e.HasExternalImage))
                {
                    RemoveElements(toDelete);
                    ShowMessageBox(Translator.Tr("Inconsistent data removed"), Translator.Tr("Some images were not found. All data associated with these images were removed."), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    cleaned = true;
                }
                else
                {
                    ShowMessageBox(Translator.Tr("Images are missing"), Translator.Tr("Some images were not found. Please review the dataset."), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return cleaned;
        }

        /// <summary>
        /// Deletes the working directories that Deploy recreates, saves thumbnails, and then runs
        /// the base closing logic.
        /// </summary>
        internal override void PrepareToClose(DialogResult result)
        {
            DeleteDirectoryIfExists(RoisDir, true);
            DeleteDirectoryIfExists(PreprocessedImagesDir, true);
            DeleteDirectoryIfExists(LabelsDir, true);

            if (ThumbsManager != null) ThumbsManager.SaveThumbnails();
            base.PrepareToClose(result);
        }

        /// <summary>
        /// Compares fileHash with every element's hash. A missing element hash is computed from
        /// SourceImagesDir plus FileName and cached on the element, so the first call can read many
        /// files.
        /// </summary>
        private bool IsImageUnique(byte[] fileHash)
        {
            foreach (TrainingElement element in Elements)
            {
                if (element.FileHash == null)
                {
                    var fileInfo = new FileInfo(Path.Combine(SourceImagesDir, element.FileName));
                    element.FileHash = FileHelpers.ComputeFileHash(fileInfo.FullName);
                }

                if (FileHelpers.CompareHashes(fileHash, element.FileHash))
                {
                    return false;
                }
            }

            return true;
        }

        internal virtual void InitManualyAddedElements(List<TrainingElement> elements)
        {
        }

        /// <summary>
        /// Rejects a missing file and returns the existing element with elementAlreadyAdded set
        /// when an image with the same content hash is already present. Otherwise it validates the
        /// format, optionally copies the file, builds and registers a new element, and loads its
        /// thumbnail. imgTargetDir is the full target file path, and its file name becomes the
        /// element's FileName even when the image is not copied.
        /// </summary>
        public void ImportImage(string filePath, bool copyImage, string imgTargetDir, out TrainingElement element, out bool elementAlreadyAdded)
        {
            element = null;

            if (!File.Exists(filePath))
            {
                throw new ArgumentException(Translator.Tr("Selected file was not found."));
            }

            byte[] hash;
            if (CheckIfImageIsLoaded(filePath, ref element, out elementAlreadyAdded, out hash))
            {
                return;
            }

            // Only the header is needed here, and validation happens before any copy, so a
            // rejected image never lands in the target directory.
            ImageFormat format = ImageHelpers.LoadImageSize(filePath);
            CheckIfImageFormatIsValid(format);

            var item = new TrainingElement();
            if (copyImage)
            {
                // overwrite is false, so an existing file at the target path makes File.Copy throw
                // and no element is added.
                File.Copy(filePath, imgTargetDir, false);
                var newFileInfo = new FileInfo(imgTargetDir);
                // A read-only source keeps that attribute when copied, and File.Delete in
                // RemoveElements would then fail on it.
                newFileInfo.IsReadOnly = false;
            }
            else
            {
                // Without copying, the element remembers where the image lives outside the
                // configuration directory.
                item.OriginalImagePath = filePath;
            }

            InitTrainingElement(item);
            item.Parent = this;
            string fileName = Path.GetFileName(imgTargetDir);
            item.FileName = fileName;
            item.FileHash = hash;
            var fileInfo2 = new FileInfo(filePath);
            // Modification time and size come from the source file, not the copy.
            item.ModificationTime = fileInfo2.LastWriteTime;
            item.FileSize = fileInfo2.Length;
            item.ImageSize = new Size(format.Width, format.Height);
            item.ImageDepth = format.Depth;
            // AddElement is virtual, so a mode can react to or redirect the addition.
            AddElement(item);

            Controller.LoadThumbnail(item);
            element = item;
        }

        /// <summary>
        /// Returns true and the matching element when the hash already exists. The computed hash is
        /// returned either way, so ImportImage does not hash the file twice.
        /// </summary>
        private bool CheckIfImageIsLoaded(string filePath, ref TrainingElement element, out bool elementAlreadyAdded,
            out byte[] hash)
        {
            byte[] newHash = FileHelpers.ComputeFileHash(filePath);
            hash = newHash;
            if (!IsImageUnique(hash))
            {
                elementAlreadyAdded = true;
                element = Elements.First(i => newHash.SequenceEqual(i.FileHash));
                return true;
            }

            elementAlreadyAdded = false;
            return false;
        }

        /// <summary>
        /// Throws ArgumentException with a translated message on the first broken rule. A different
        /// size is rejected unless DifferentImageSizesAllowed; for example, a 800x600 image into a
        /// 640x480 set fails. Only 8-bit images with 1 or 3 channels are accepted.
        /// </summary>
        private void CheckIfImageFormatIsValid(ImageFormat format)
        {
            var size = new Size(format.Width, format.Height);
            if (!DifferentImageSizesAllowed && Elements.Count != 0 &&
                Elements.Any(el => el.ImageSize != size))
            {
                throw new ArgumentException(Translator.Tr(
                    "Image size ({0}x{1}) is different from the rest of the image set ({2}x{3})",
                    format.Width,
                    format.Height,
                    Elements.First().ImageSize.Width,
                    Elements.First().ImageSize.Height));
            }

            if (format.Type != PlainType.UInt8 || (format.Depth != 1 && format.Depth != 3))
            {
                throw new ArgumentException(Translator.Tr("Unsupported pixel format, only 8-bit images are supported"));
            }

            // The depth rule is skipped when any element has depth 0, and on an empty set, where
            // All is true but Any is false.
            if (Elements.All(el => el.ImageDepth != 0) && Elements.Any(el => el.ImageDepth != format.Depth))
            {
                throw new ArgumentException(Translator.Tr("Image depth: {0} is different from the rest of the image set: {1}",
                        format.Depth, Elements.First().ImageDepth));
            }
        }

        public virtual void ExportElement(string destinationDirectory, TrainingElement element, bool removeHash)
        {
        }


        /// <summary>
        /// Compares FriendlyFileName values; two elements with the same friendly name, such as a
        /// phony element and its source, make this false.
        /// </summary>
        public bool AreFilenamesUnique()
        {
            var names = Elements.Select(e => e.FriendlyFileName).ToList();
            var set = new HashSet<string>(names);
            return (set.Count == names.Count);
        }


        /// <summary>
        /// Places the thumbnail beside the image; for example "source/a.png" becomes
        /// "source/a.thumbnail.png".
        /// </summary>
        public string GenerateThumbnailLocation(TrainingElement element)
        {
            string path = element.FullPath;
            string directoryName = Path.GetDirectoryName(path);
            string fileName = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            var thumbnailFileName = $"{fileName}.thumbnail{extension}";
            return Path.Combine(directoryName, thumbnailFileName);
        }

        internal virtual void BeforeElementChanged(TrainingElement element)
        {
        }

        /// <summary>
        /// Uses UniqueName without its extension, so "a.png" maps to "roi/a_roi.bmp"; elements with
        /// the same UniqueName share one file name.
        /// </summary>
        public string GenerateRoiFileName(TrainingElement element)
        {
            string filename = Path.GetFileNameWithoutExtension(element.UniqueName);
            return Path.Combine(RoisDir, filename + "_roi.bmp");
        }

        /// <summary>
        /// One ROI file for the whole dataset, named "roi.bmp" in RoisDir.
        /// </summary>
        protected string GenerateUnsupervisedRoiFileName()
        {
            return Path.Combine(RoisDir, "roi.bmp");
        }


        /// <summary>
        /// Repeats the delete while the directory exists. After each failure the user chooses
        /// Retry, which loops, or Cancel, which leaves the directory in place without throwing.
        /// </summary>
        public void DeleteDirectoryIfExists(string path, bool recursive)
        {
            while (Directory.Exists(path))
            {
                try
                {
                    Directory.Delete(path, recursive);
                }
                catch (Exception ex)
                {
                    if (ShowMessageBox(Translator.Tr("Cannot remove '{0}' directory", Path.GetFileName(path)), ex.Message,
                            MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                        break;
                }
            }
        }


        /// <summary>
        /// Raised by RemoveElements with the list it was given, after files and heatmaps have been
        /// handled.
        /// </summary>
        private void OnElementsRemoved(List<TrainingElement> elementsRemoved)
        {
            if (ElementsRemoved != null) ElementsRemoved(elementsRemoved);
        }


        #region Directories & file locations

        /// <summary>
        /// All locations below are derived from FullLocationDir and are not serialized, so moving
        /// the configuration moves every derived path with it.
        /// </summary>
        [XmlIgnore]
        public string SourceImagesDir
        {
            get { return Path.Combine(FullLocationDir, "source"); }
        }

        [XmlIgnore]
        public string PreprocessedImagesDir
        {
            get { return Path.Combine(FullLocationDir, "images"); }
        }

        [XmlIgnore]
        protected string LabelsDir
        {
            get { return Path.Combine(FullLocationDir, "labels"); }
        }

        [XmlIgnore]
        public string RoisDir
        {
            get { return Path.Combine(FullLocationDir, "roi"); }
        }

        [XmlIgnore]
        protected string BaseHeatmapsDir
        {
            get { return Path.Combine(FullLocationDir, "heatmaps"); }
        }

        [XmlIgnore]
        internal string HeatmapsDir
        {
            get { return BaseHeatmapsDir; }
        }

        public string ModelDirectoryName { get; set; }

        [XmlIgnore]
        public string ModelsDir
        {
            get { return Path.Combine(FullLocationDir, "models"); }
        }

        [XmlIgnore]
        public string ModelFile
        {
            get { return Path.Combine(ModelsDir, "model"); }
        }

        [XmlIgnore]
        public string ModelFileBackup
        {
            get { return Path.Combine(ModelsDir, "model.bak");}
        }

        [XmlIgnore]
        public string ModelFileCopy
        {
            get { return Path.Combine(ModelsDir, "model.tmp"); }
        }

        public string ModelsSelectorFile
        {
            get { return Path.Combine(ModelsDir, "current_model"); }
        }

        public string ModelsSelectorFileBackup
        {
            get { return Path.Combine(ModelsDir, "current_model.bak"); }
        }

        /// <summary>
        /// Depends on ModelDirectoryName, which SetModelDirectory assigns; while it is null,
        /// Path.Combine throws ArgumentNullException for this and every Versioned path below.
        /// </summary>
        public string VersionedModelDirectory
        {
            get { return Path.Combine(ModelsDir, ModelDirectoryName); }
        }

        public string VersionedIndexFile
        {
            get { return Path.Combine(VersionedModelDirectory, "index.xml"); }
        }

        public string VersionedModelFile
        {
            get { return Path.Combine(VersionedModelDirectory, "model"); }
        }

        public string VersionedResultsFile
        {
            get { return Path.Combine(VersionedModelDirectory, "results.xml"); }
        }

        public string VersionedConfigFile
        {
            get { return Path.Combine(VersionedModelDirectory, VersionedPluginConfigurationFileName); }
        }

        public string VersionedModelDataFile
        {
            get { return Path.Combine(VersionedModelDirectory, "modeldata.xml"); }
        }

        [XmlIgnore]
        public string ThresholdFileXml
        {
            get { return Path.Combine(FullLocationDir, "threshold.xml"); }
        }
        
        public string ThumbnailsFile
        {
            get { return Path.Combine(FullLocationDir, "thumbs.data"); }
        }
        
        #endregion


        /// <summary>
        /// Draws the ROI outline and the class regions onto a copy of the thumbnail and returns a
        /// new bitmap, which the caller must dispose. The input thumbnail is not changed.
        /// </summary>
        public static System.Drawing.Image DrawThumbnailRegions(System.Drawing.Image thumbnail, Region roi, List<MarkedRegion> classes)
        {
            bool contourFound = false;
            if (classes != null)
            {
                foreach (var @class in classes)
                {
                    if (!@class.Region.Empty)
                    {
                        contourFound = true;
                        break;
                    }
                }
            }

            // With no non-empty class region and an empty ROI, a clone is returned, so the caller
            // always owns a separate image.
            if (!contourFound && roi.Empty)
            {
                return (System.Drawing.Image) thumbnail.Clone();
            }

            using (var image = new Image((Bitmap) thumbnail))
            {
                if (roi.Size != 0)
                {
                    using (var regionMask = new Region())
                    {
                        // Regions are stored at full image scale and are resized to the
                        // thumbnail's pixel size before drawing; the ROI is drawn with 0.25 and
                        // class regions with 0.4.
                        AVL.ResizeRegion(roi, thumbnail.Width, thumbnail.Height, regionMask);
                        AVL.DrawRegion(image, regionMask, Pixel.Black, 0.25f);
                        using (var contourList = new SafeList<BravaRex.Path>())
                        {
                            AVL.RegionContours(regionMask, RegionContourMode.PixelCenters, RegionConnectivity.EightDirections,
                                contourList);
                            foreach (BravaRex.Path path in contourList)
                            {
                                // Each contour is drawn twice, two pixels wide in black and then
                                // one pixel wide in white on top, so it shows on both light and
                                // dark images.
                                AVL.DrawPath(image, path, Pixel.Black, new DrawingStyle {Filled = false, Thickness = 2});
                                AVL.DrawPath(image, path, Pixel.White, new DrawingStyle {Filled = false, Thickness = 1});
                            }
                        }
                    }
                }

                if (classes != null && classes.Any())
                {
                    foreach (var @class in classes)
                    {
                        using (var regionMask = new Region())
                        {
                            AVL.ResizeRegion(@class.Region, thumbnail.Width, thumbnail.Height, regionMask);
                            // Regions that are empty or have no class are skipped, after the
                            // resize call.
                            if (@class.Region.Size == 0 || @class.Class == null)
                                continue;

                            AVL.DrawRegion(image, regionMask, @class.Class.Color, 0.4f);
                        }
                    }
                }

                return image.CreateBitmap();
            }
        }
    
        /// <summary>
        /// Copies ROI, set type and the dataset and file identifiers from CommonElementData into
        /// the element. Any other data type, or a null element, is ignored. The base version never
        /// reports a size mismatch, so it always returns false.
        /// </summary>
        public virtual bool ImportElementData(TrainingElement element, IImageWithElementData associatedData,
            bool alreadyLoaded, ref List<string> errors, ref List<string> warnings, ref bool anyElementChanged)
        {
            // returns true if Roi data was not loaded because of mismatching size

            if (element == null)
                return false;

            var data = associatedData as CommonElementData;
            if (data == null)
                return false;

            if (data.Roi != null)
            {
                element.Roi?.Dispose();
                // The ROI is cloned so the element does not share an object with the imported
                // data; the previous ROI is disposed first and the thumbnail is redrawn.
                element.Roi = (RoiShape) data.Roi.Clone();
                UpdateThumbnail(element);
            }

            if (data.TypeOfSet != null)
                element.TypeOfSet = data.TypeOfSet.Value;

            element.ZillinDataSetName = data.ZillinDataSetName;
            element.ZillinFileId = data.ZillinImageId;
            element.ZillinFileName = data.ZillinFileName;
            
            return false;
        }

        public virtual void OnBeforeImagesExported(List<TrainingElement> elements, string path, bool areImageNamesUnique)
        {
        }


        #region IDisposable Members

        /// <summary>
        /// Disposes every element, then the thumbnail manager if one was created.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (var element in Elements)
                element.Dispose();

            ThumbsManager?.Dispose();
        }

        #endregion

        
        /// <summary>
        /// An unknown name sets CurrentClass to null, which raises SelectedClassChanged if a class
        /// was selected.
        /// </summary>
        public void ChangeClass(string newClassName)
        {
            CurrentClass = Classes.FirstOrDefault(c => c.Name == newClassName);
        }

        [XmlIgnore]
        public TrainingClass CurrentClass
        {
            get { return currentClass; }
            // The event fires only when the value changes, so setting the same class twice raises
            // it once.
            set
            {
                if (currentClass != value)
                {
                    currentClass = value;
                    if (SelectedClassChanged != null) SelectedClassChanged(value);
                }
            }
        }

        /// <summary>
        /// -1 when no class is selected or the selected class is not in Classes.
        /// </summary>
        public int CurrentClassIndex
        {
            get { return Classes.IndexOf(currentClass); }
        }

        /// <summary>
        /// Collects the ROIs of other elements that share this element's UniqueName, such as phony
        /// copies. The editable ROIs come first, flagged true, followed by their trained ROIs,
        /// flagged false, for those that have one.
        /// </summary>
        internal virtual List<AssociatedRoi> GetAssociatedRois(TrainingElement element)
        {
            string key = element.UniqueName;
            var elementsWithTheSameImage = Elements.Where(e => e.UniqueName == key && e != element);
            var assocRois = elementsWithTheSameImage.Select(e => new AssociatedRoi(e, GetRoi(e), true))
                .ToList();

            var trainedAssocRois = elementsWithTheSameImage.Where(e => e.TrainedRoi != null)
                .Select(e => new AssociatedRoi(e, e.TrainedRoi, false))
                .ToList();

            return assocRois.Concat(trainedAssocRois).ToList();
        }

        /// <summary>
        /// Iterates over a copy, so passing Elements itself is allowed. An image file is handled
        /// only when no remaining element shares its UniqueName, and only for images inside the
        /// configuration. A file already saved in the configuration goes to PreservePreviousFile;
        /// otherwise it is deleted.
        /// </summary>
        public virtual void RemoveElements(List<TrainingElement> elements)
        {
            foreach (var element in elements.ToList())
            {
                Elements.Remove(element);
                string uniqueName = element.UniqueName;
                if (Elements.Where(e => e.UniqueName == uniqueName).Any() == false)
                {
                    if (!element.HasExternalImage)
                    {
                        if (element.WasStoredInConfig)
                        {
                            PreservePreviousFile(element.FullPath);
                        }
                        else if (File.Exists(element.FullPath))
                        {
                            File.Delete(element.FullPath);
                        }
                    }
                }

                // Heatmaps are cleaned for every removed element, even when the image file stays
                // because another element still uses it.
                CleanHeatmaps(element);
            }

            OnElementsRemoved(elements);
        }

        public TrainingMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        protected virtual void AddElement(TrainingElement newElement)
        {
            Elements.Add(newElement);
        }

        /// <summary>
        /// Appends the class and then raises ClassAdded with it.
        /// </summary>
        public virtual void AddClass(TrainingClass _class)
        {
            Classes.Add(_class);
            if (ClassAdded != null) ClassAdded(_class);
        }

        /// <summary>
        /// Removes the class and erases its traces from each element: regions of that class are
        /// dropped, ActualClass becomes TrainingClass.None and a matching prediction becomes null.
        /// TrainedClasses is not touched.
        /// </summary>
        public virtual void RemoveClass(TrainingClass _class)
        {
            Classes.Remove(_class);
            foreach (var element in Elements)
            {
                element.Regions.RemoveAll(e => e.Class == _class);
                if (element.ActualClass == _class)
                {
                    element.ActualClass = TrainingClass.None;
                }

                if (element.Predicted == _class)
                {
                    element.Predicted = null;
                }
            }
        }

        /// <summary>
        /// Passes each heatmap path from EnumerateHeatmapLocations to PreservePreviousFile, so with
        /// the base enumeration nothing happens.
        /// </summary>
        public void CleanHeatmaps(TrainingElement trainingElement)
        {
            foreach (var heatmapLocation in EnumerateHeatmapLocations(trainingElement))
                PreservePreviousFile(heatmapLocation);
        }

        public virtual void RenameClass(TrainingClass @class, string newName)
        {
            @class.Name = newName;
        }

        public virtual void ChangeClassColor(TrainingClass trainingClass, Pixel pixel)
        {
            trainingClass.Color = pixel;
        }

        /// <summary>
        /// Takes the size of the first element and throws InvalidOperationException on an empty
        /// dataset; with DifferentImageSizesAllowed, other elements may differ from this size.
        /// </summary>
        public void AssignImageSize()
        {
            Size imageSize = Elements.First().ImageSize;
            ImageWidth = imageSize.Width;
            ImageHeight = imageSize.Height;
        }

        /// <summary>
        /// Returns true on failure. Heatmaps other than ".bak" files are passed to
        /// PreservePreviousFile, and the labels, ROI and preprocessed-image directories are
        /// deleted. Only IOException and UnauthorizedAccessException are turned into true; any
        /// other exception propagates.
        /// </summary>
        internal bool CleanBeforeDeploy()
        {
            try
            {
                if (Directory.Exists(HeatmapsDir))
                    foreach (var file in Directory.EnumerateFiles(HeatmapsDir, "*").Where(i => !Path.GetExtension(i).Equals(".bak", StringComparison.OrdinalIgnoreCase)))
                        PreservePreviousFile(file);

                DeleteDirectoryIfExists(LabelsDir, true);
                DeleteDirectoryIfExists(RoisDir, true);
                DeleteDirectoryIfExists(PreprocessedImagesDir, true);
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing when stats is null. The ROI is rendered at the element's full image size,
        /// so averagedHeatmap must already be at that size. Min, average, max, blob area and a
        /// histogram are recorded together with the element and heatmap index.
        /// </summary>
        internal void ComputeHeatmapStatistics(TrainingElement element, int index, Image averagedHeatmap,
            List<HeatmapStatistics> stats)
        {
            if (stats == null)
                return;

            using (var regionROI = new Region())
            {
                GetRoi(element).Render(element.ImageSize.Width, element.ImageSize.Height, regionROI);

                var stat = new HeatmapStatistics();
                float min, avg, max;
                int blobsArea;
                AVL.DL_ObtainHeatmapStats_Internal(averagedHeatmap, regionROI, out min, out avg, out max, out blobsArea,
                    stat.Histogram);
                stat.MaxValue = max;
                stat.MinValue = min;
                stat.Avg = avg;
                stat.BlobsArea = blobsArea;
                stat.Element = element;
                stat.Index = index;

                stats.Add(stat);
            }
        }

        /// <summary>
        /// For each heatmap image, the previous file is preserved, the image's channels are
        /// averaged, statistics are computed when stats is not null, and the averaged image is
        /// queued to imageSaver. The averaged image is not disposed here, and each input image in
        /// images is disposed once it has been copied.
        /// </summary>
        internal void PrepareHeatmaps(TrainingElement element, List<Image> images, List<HeatmapStatistics> stats, AsyncImageSaver imageSaver)
        {
            Directory.CreateDirectory(HeatmapsDir);

            for (int i = 0; i < images.Count; ++i)
            {
                string heatLocation = HeatmapLocation(element, i);
                PreservePreviousFile(heatLocation);
                using (var image = new Image(images[i]))
                {
                    var averagedImage = new Image();
                    AVL.AverageChannels(image, averagedImage);

                    ComputeHeatmapStatistics(element, i, averagedImage, stats);

                    imageSaver.EnqueImage(averagedImage, heatLocation);

                    images[i].Dispose();
                }
            }
        }

        internal virtual Dictionary<string, string> GetPostTrainingData()
        {
            return null;
        }

        /// <summary>
        /// Returns the newlyCreated flag.
        /// </summary>
        public bool IsNewlyCreated()
        {
            return newlyCreated;
        }

        /// <summary>
        /// The base rendering shows only the ROI; modes with class regions pass them to
        /// DrawThumbnailRegions in an override.
        /// </summary>
        public virtual System.Drawing.Image RenderThumbnail(TrainingElement element, Region roi)
        {
            return DrawThumbnailRegions(element.ThumbnailImageBase, roi, null);
        }

        /// <summary>
        /// Skipped until a base thumbnail exists. The new image is rendered first and the old one
        /// disposed after, and lock(this) keeps the parallel calls from UpdateAllThumbnails from
        /// swapping thumbnails at the same time.
        /// </summary>
        public void UpdateThumbnail(TrainingElement element)
        {
            if (element.ThumbnailImageBase == null)
                return;

            lock (this)
            {
                using (var roi = ImageHelpers.RenderThumbnailRoi(GetRoi(element), element.ImageSize))
                {
                    var newThumbnail = RenderThumbnail(element, roi);
                    element.ThumbnailImage?.Dispose();
                    element.ThumbnailImage = newThumbnail;
                }
            }
        }

        /// <summary>
        /// Counterpart of ConvertReferencesToKeys, run in Initialize after deserialization.
        /// </summary>
        internal virtual void ConvertKeysToReferences()
        {
            foreach (var e in Elements)
                e.Parent = this;

            Preprocessing.Parent = this;
        }

        /// <summary>
        /// The raw bytes are upgraded and mode-checked before XmlSerializer sees them, and the
        /// concrete type comes from the requested mode, not from the file. Upgrade notices and the
        /// original version are handed to the controller only when one is given.
        /// </summary>
        internal static TrainingConfig DeserializeConfig(byte[] data, TrainingMode mode, DeepLearningController controller)
        {
            var results = new DeserializationResults();
            var postUpgradeNotifications = new List<string>();
            data = ApplyBackwardCompatibilityTool(data, mode, postUpgradeNotifications, controller, results);

            using (var sourceData = new MemoryStream(data, false))
            {
                var serializer = new XmlSerializer(ConfigurationFactory.GetConfigType(mode), new XmlAttributeOverrides());
                var config = (TrainingConfig)serializer.Deserialize(sourceData);

                results.PostUpgradeNotifications = postUpgradeNotifications;
                if (controller != null)
                    controller.AssignDeserializationState(results);

                return config;
            }
        }

        protected override void SaveXmlConfiguration()
        {
            InternalSaveXmlConfiguration(PluginConfigurationFile);
        }

        /// <summary>
        /// Every element is marked as stored, which changes how RemoveElements later treats its
        /// image file. Keys are produced from references before serializing, and the bytes are
        /// written in one call after serialization completes, so a serializer exception leaves the
        /// file untouched.
        /// </summary>
        private void InternalSaveXmlConfiguration(string path)
        {
            foreach (var element in Elements)
                element.WasStoredInConfig = true;

            ConvertReferencesToKeys();
            using (var output = new MemoryStream())
            {
                var serializer = new XmlSerializer(ConfigurationFactory.GetConfigType(Mode), new XmlAttributeOverrides());
                serializer.Serialize(output, this);
                File.WriteAllBytes(path, output.ToArray());
            }
        }

        /// <summary>
        /// Hook for overrides that replace object references with serializable keys before saving.
        /// </summary>
        protected virtual void ConvertReferencesToKeys()
        {
        }

        /// <summary>
        /// True only when the base model file exists on disk.
        /// </summary>
        public bool IsModelFound()
        {
            if (ModelFile == null)
                return false;

            return File.Exists(ModelFile);
        }

        /// <summary>
        /// The Backward Compatibility Tool gets configuration XML as an input and outputs XML in the most recent format possible.
        /// Using .XSLT was discarded, as it was rather hard to debug and it's mainly useful if you need to push through XML to XML stuff, but here major changes are to the structure of the XML itself.
        /// Let's keep in mind that old DL configurations will need to be supported for a really long time and keep them working without issues is important.
        /// BCT can introduce new data and remove old if it's no longer used by solver, but it can't use it in the current application flow.
        /// </summary>
        internal static byte[] ApplyBackwardCompatibilityTool(byte[] data, TrainingMode expectedMode,
            List<string> postUpgradeNotifications, DeepLearningController controller, DeserializationResults deserializationResults)
        {
            // Any XML parse failure is reported as an ApplicationException with a translated
            // message, and the parser's own exception is dropped.
            var doc = new XmlDocument();
            using (var input = new MemoryStream(data))
            {
                try
                {
                    doc.Load(input);
                }
                catch
                {
                    throw new ApplicationException(Translator.Tr("Configuration is invalid"));
                }
            }

            // The mode is checked before any upgrade step; on an accepted mismatch, the
            // mode-specific nodes are stripped and the mode is rewritten before the steps below
            // run.
            ValidateConfigMode(controller, expectedMode, doc);
            bool edited = false;

            // The value stays -1 only when the Version node is missing. Int32.TryParse writes 0
            // for unparsable text, so such a file runs every step from <= 1 on but not the -1 ROI
            // conversion.
            int originalVersion = -1;
            var versionNode = doc.SelectSingleNode("/Configuration/Version/text()");
            if (versionNode != null)
            {
                Int32.TryParse(versionNode.Value, out originalVersion);

                if (originalVersion != VERSION)
                {
                    versionNode.Value = VERSION.ToString();
                    edited = true;
                }
            }
            else
            {
                doc.DocumentElement.AddNode("Version", VERSION);
                edited = true;
            }

            // Checked after the node may already have been rewritten, but the throw discards the
            // document, so nothing is saved.
            if (originalVersion > VERSION)
                throw new ApplicationException(Translator.Tr("Configuration was saved with newer version of Deep Learning Editor."));

            deserializationResults.OriginalVersion = originalVersion;
            // Files with no Version node store ROIs as plain rectangle fields. Each complete
            // rectangle gets a RoiShape serialized into a Shape node plus Current = Rectangle,
            // while the old fields stay in place.
            if (originalVersion == -1)
            {
                XmlNodeList rois = doc.SelectNodes("//Roi");
                if (rois != null)
                {
                    foreach (var roiXMLElement in rois.OfType<XmlElement>())
                    {
                        float width, height, angle, x, y;
                        // Uses the non-short-circuit &, so every lookup runs; the conversion
                        // happens only when all five values were read.
                        if (roiXMLElement.GetNodeValue("./Width", out width)
                            & roiXMLElement.GetNodeValue("./Height", out height)
                            & roiXMLElement.GetNodeValue("./Angle", out angle)
                            & roiXMLElement.GetNodeValue("./Origin/X", out x)
                            & roiXMLElement.GetNodeValue("./Origin/Y", out y))
                        {
                            var rec = new Rectangle2D(x, y, angle, width, height);
                            var roi = new RoiShape();
                            roi.Set(rec);
                            
                            var shapeNode = doc.CreateElement("Shape");
                            shapeNode.AppendChild(doc.CreateTextNode(roi.Shape));
                            var currentNode = doc.CreateElement("Current");
                            currentNode.AppendChild(doc.CreateTextNode(nameof(RoiShape.Type.Rectangle)));
                            roiXMLElement.AppendChild(shapeNode);
                            roiXMLElement.AppendChild(currentNode);
                            edited = true;
                        }
                    }
                }
            }

            // Version 1 and older: a Texture network type becomes Local with High density, the
            // mode section's children are moved up into Configuration, and ClassesParameters
            // becomes Augmentations with rescaled values.
            if (originalVersion <= 1)
            {
                var textureType = doc.SelectSingleNode("/Configuration/UnsupervisedTraining/NetworkType/text()");
                if (textureType != null && textureType.Value == "Texture")
                {
                    textureType.Value = "Local";
                    var densityNode = doc.CreateElement("Density");
                    densityNode.AppendChild(doc.CreateTextNode("High"));
                    doc.SelectSingleNode("/Configuration/UnsupervisedTraining").AppendChild(densityNode);
                    edited = true;
                }

                string fileMode;
                bool has = doc.GetNodeValue("/Configuration/Mode", out fileMode);

                // Takes the second top-level node as the Configuration element, which holds when
                // the stored XML starts with a declaration.
                var configNode = doc.ChildNodes[1];
                if (has)
                {
                    string nodeName = "";
                    switch (fileMode)
                    {
                        case "Unsupervised":
                            nodeName = "UnsupervisedTraining";
                            break;
                        case "Supervised":
                            nodeName = "SupervisedTraining";
                            break;
                        case "Classification":
                            nodeName = "ClassificationTraining";
                            break;
                    }

                    // moving Unsupervised/Supervised/ClassificationTraining node into Configuration
                    var node = doc.GetElementsByTagName(nodeName);
                    if (node.Count > 0)
                    {
                        var oldNode = node[0];
                        foreach (var child in oldNode.ChildNodes.OfType<XmlNode>().ToList())
                        {
                            oldNode.RemoveChild(child);
                            configNode.AppendChild(child);
                        }

                        edited = true;
                    }

                    // The children are moved rather than copied, so the emptied ClassesParameters
                    // node remains.
                    var classNode = configNode["ClassesParameters"];
                    if (classNode != null)
                    {
                        var aug = doc.CreateElement("Augmentations");
                        configNode.AppendChild(aug);
                        foreach (var child in classNode.ChildNodes.OfType<XmlNode>().ToList())
                        {
                            classNode.RemoveChild(child);
                            aug.AppendChild(child);
                        }

                        // convert from % and 50% scale to absolute values
                        var l = aug["Luminance"];
                        // For example, a stored value of 0.4 becomes (int)(0.4 * 50) = 20; the
                        // cast truncates toward zero.
                        if (l != null)
                        {
                            var percentVal = float.Parse(l.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                            l.InnerText = ((int) (percentVal*50.0f)).ToString();
                        }

                        var n = aug["Noise"];
                        if (n != null)
                        {
                            var percentVal = float.Parse(n.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                            n.InnerText = ((int) (percentVal*50.0f)).ToString();
                        }
                        edited = true;
                    }
                }
            }

            // Version 2 and older: the single Scale value becomes MinScale and MaxScale. A missing
            // or "0" scale gives 100 for both. Scale 125 gives MinScale 10000 / 125 = 80 and
            // MaxScale 125, and the old Scale text is then removed.
            if (originalVersion <= 2)
            {
                var scale = doc.SelectSingleNode("/Configuration/Augmentations/Scale/text()");
                if (scale == null || scale.Value == "0")
                {
                    var minScale = doc.CreateElement("MinScale");
                    minScale.AppendChild(doc.CreateTextNode("100"));
                    doc.SelectSingleNode("/Configuration/Augmentations").AppendChild(minScale);
                    var maxScale = doc.CreateElement("MaxScale");
                    maxScale.AppendChild(doc.CreateTextNode("100"));
                    doc.SelectSingleNode("/Configuration/Augmentations").AppendChild(maxScale);
                }
                else
                {
                    // convert from % to absolute
                    int minVal = 10000 / int.Parse(scale.Value);
                    var minScale = doc.CreateElement("MinScale");
                    minScale.AppendChild(doc.CreateTextNode(minVal.ToString()));
                    doc.SelectSingleNode("/Configuration/Augmentations").AppendChild(minScale);

                    var maxScale = doc.CreateElement("MaxScale");
                    maxScale.AppendChild(doc.CreateTextNode(scale.Value));
                    doc.SelectSingleNode("/Configuration/Augmentations").AppendChild(maxScale);
                }

                if (scale != null)
                {
                    scale.ParentNode.RemoveChild(scale);
                }

                edited = true;
            }

            // Version 3 and older: the boolean State node is removed from every element. For both
            // unsupervised modes it becomes SelectedClassName, with true mapped to "Good" and
            // false to "Bad"; other modes simply lose it.
            if (originalVersion <= 3)
            {
                string fileMode;
                doc.GetNodeValue("/Configuration/Mode", out fileMode);
                bool unsupervised = (fileMode == "Unsupervised" || fileMode == "Unsupervised2");

                foreach (var trainingElement in doc.SelectNodes("/Configuration/Elements/TrainingElement").OfType<XmlElement>())
                {
                    var tagName = trainingElement["State"];
                    if (tagName != null)
                    {
                        bool state = tagName.InnerText.Equals("true", StringComparison.OrdinalIgnoreCase);
                        trainingElement.RemoveChild(tagName);

                        if (unsupervised)
                        {
                            var selectedClassName = trainingElement["SelectedClassName"];

                            if (selectedClassName == null)
                            {
                                selectedClassName = trainingElement.AddNode("SelectedClassName");
                            }

                            selectedClassName.InnerText = state ? "Good" : "Bad";
                        }

                        edited = true;
                    }
                }
            }

            // Version 4 and older: result masks are parsed through MarkedRegion and rewritten as a
            // RoiShape with Current = Region. The old container and item nodes are then renamed by
            // building new nodes with the same inner XML.
            if (originalVersion <= 4)
            {
                foreach (var node in doc.SelectNodes("/Configuration/Results/TrainingElementResults/Objects/ResultMask/Mask").OfType<XmlElement>().ToList())
                {
                    var mt = new MarkedRegion();
                    mt.Value = node.InnerText;
                    var shape = new RoiShape();
                    shape.Set(mt.Region);
                    node.InnerXml = "";
                    node.AppendChild(doc.CreateElement("Shape")).InnerXml = shape.Shape;
                    node.AppendChild(doc.CreateElement("Current")).InnerXml = "Region";
                }

                // The node lists are materialized before editing because nodes are removed while
                // the loop runs; each renamed node is appended, so it ends up last under its
                // parent.
                foreach (var node in doc.SelectNodes("/Configuration/Masks/TrainingElementMasks").OfType<XmlElement>()
                    .Union(doc.SelectNodes("/Configuration/Results/TrainingElementResults").OfType<XmlElement>()).ToList())
                {
                    var rename = doc.CreateElement("TrainingElementObjects");
                    rename.InnerXml = node.InnerXml;

                    var parent = node.ParentNode;
                    parent.RemoveChild(node);
                    parent.AppendChild(rename);
                }

                foreach (var node in doc.SelectNodes("/Configuration/Masks/TrainingElementObjects/Objects/ObjectMask").OfType<XmlElement>()
                    .Union(doc.SelectNodes("/Configuration/Results/TrainingElementObjects/Objects/ResultMask").OfType<XmlElement>()).ToList())
                {
                    var rename = doc.CreateElement("TrainingObject");
                    // The xsi:type attribute tells XmlSerializer to create the ObjectMask derived
                    // type for the renamed TrainingObject node.
                    rename.SetAttribute("type", "http://www.w3.org/2001/XMLSchema-instance", "ObjectMask");
                    rename.InnerXml = node.InnerXml;

                    var parent = node.ParentNode;
                    parent.RemoveChild(node);
                    parent.AppendChild(rename);
                }

                edited = true;
            }

            // Version 5 and older: Masks becomes ActualObjects and Results becomes
            // PredictedObjects, keeping their content.
            if (originalVersion <= 5)
            {
                foreach (var node in doc.SelectNodes("/Configuration/Masks").OfType<XmlElement>().ToList())
                {
                    var rename = doc.CreateElement("ActualObjects");
                    rename.InnerXml = node.InnerXml;

                    var parent = node.ParentNode;
                    parent.RemoveChild(node);
                    parent.AppendChild(rename);
                }

                foreach (var node in doc.SelectNodes("/Configuration/Results").OfType<XmlElement>().ToList())
                {
                    var rename = doc.CreateElement("PredictedObjects");
                    rename.InnerXml = node.InnerXml;

                    var parent = node.ParentNode;
                    parent.RemoveChild(node);
                    parent.AppendChild(rename);
                }

                edited = true;
            }

            // Version 6 and older: the Epochs value moves into
            // StoppingConditions/MaximumIterationCount. Unsupervised files also get
            // NetworkApproach = Denoising.
            if (originalVersion <= 6)
            {
                var epochsNode = doc.SelectNodes("/Configuration/Epochs").OfType<XmlElement>();
                if (epochsNode.Any())
                {
                    var oldNode = epochsNode.First();
                    string text = oldNode.InnerText;
                    var newNode = doc.CreateElement("StoppingConditions");
                    var parent = oldNode.ParentNode;
                    parent.RemoveChild(oldNode);
                    parent.AppendChild(newNode);

                    var maxEpochs = doc.CreateElement("MaximumIterationCount");
                    maxEpochs.InnerText = text;
                    newNode.AppendChild(maxEpochs);
                }

                object modeObj;
                doc.SelectSingleNode("/Configuration/Mode").DeserializeNode("/Configuration/Mode", typeof(TrainingMode), out modeObj);
                if ((TrainingMode)modeObj == TrainingMode.Unsupervised)
                {
                    var node = doc.CreateElement("NetworkApproach");
                    node.InnerText = "Denoising";
                    doc.SelectSingleNode("/Configuration").AppendChild(node);
                }
                edited = true;
            }

            // Version 8 and older: TrainedClasses is filled with a serialized copy of Classes,
            // each element's SelectedClassName is copied to TrainedClassName, and predicted-object
            // entries get an ElementKey.
            if (originalVersion <= 8)
            {
                object elementsObj;
                if (doc.DeserializeNode("/Configuration/Classes", typeof(List<TrainingClass>), out elementsObj))
                {
                    var internalNode = doc.CreateElement("TrainedClasses");
                    doc.SelectSingleNode("/Configuration").AppendChild(internalNode);
                    doc.SerializeTo("/Configuration/TrainedClasses", typeof(List<TrainingClass>), elementsObj);
                }

                foreach (var elementNode in doc.SelectNodes("/Configuration/Elements/TrainingElement").OfType<XmlElement>())
                {
                    var classNameNode = elementNode["SelectedClassName"];
                    if (classNameNode != null)
                    {
                        var trainedClassNameNode = doc.CreateElement("TrainedClassName");
                        trainedClassNameNode.InnerText = classNameNode.InnerText;
                        elementNode.AppendChild(trainedClassNameNode);
                    }
                }

                {
                    var predictedNodes = doc.SelectNodes("/Configuration/PredictedObjects/TrainingElementObjects");
                    // ElementKey is matched by position, the i-th predicted entry to the i-th
                    // element's FileName, and only when both counts are equal; otherwise no keys
                    // are added.
                    if (predictedNodes.Count > 0)
                    {
                        var elements = doc.SelectNodes("/Configuration/Elements/TrainingElement/FileName");
                        if (elements.Count == predictedNodes.Count)
                        {
                            for (int i = 0; i < predictedNodes.Count; ++i)
                            {
                                var newNode = doc.CreateElement("ElementKey");
                                newNode.InnerText = elements[i].InnerText;
                                predictedNodes[i].AppendChild(newNode);
                            }
                        }
                    }

                    edited = true;
                }
            }

            // Version 9 and older: each element's Roi is copied into TrainedRoi, so older files
            // behave as if trained with their current ROIs.
            if (originalVersion <= 9)
            {
                foreach (var elementNode in doc.SelectNodes("/Configuration/Elements/TrainingElement").OfType<XmlElement>())
                {
                    var roiNode = elementNode["Roi"];
                    if (roiNode != null)
                    {
                        var trainedROINode = doc.CreateElement("TrainedRoi");
                        trainedROINode.InnerXml = roiNode.InnerXml;
                        elementNode.AppendChild(trainedROINode);
                    }
                }
                edited = true;
            }

            // Version 10 and older: PatchSize is raised for Unsupervised2 files through
            // ChangeDA2PatchTo32.
            if (originalVersion <= 10)
            {
                ChangeDA2PatchTo32(doc, postUpgradeNotifications);
                edited = true;
            }

            // Version 11 and older, Unsupervised only. Local Denoising gets a user notice, and
            // Local Denoising2 is renamed to Denoising; any other combination is left alone.
            if (originalVersion <= 11)
            {
                object modeObj;
                doc.SelectSingleNode("/Configuration/Mode").DeserializeNode("/Configuration/Mode", typeof(TrainingMode), out modeObj);
                if ((TrainingMode) modeObj == TrainingMode.Unsupervised)
                {
                    // 5.0 Denoising has completely new architecture that needs to be trained from scratch
                    var typeNode = doc.SelectSingleNode("/Configuration/NetworkType");
                    var approachNode = doc.SelectSingleNode("/Configuration/NetworkApproach");

                    if (approachNode != null && typeNode != null)
                    {
                        if (approachNode.InnerText == "Denoising" && typeNode.InnerText == "Local")
                        {
                            postUpgradeNotifications.Add(Translator.Tr("In version 5.0 'Denoising' approach was redesigned. " +
                                "Performing training will use improved algorithm."));
                            edited = true;
                        }
                        else if (approachNode.InnerText == "Denoising2" && typeNode.InnerText == "Local")
                        {
                            approachNode.InnerText = "Denoising";
                            edited = true;  // no need for special message, Denoising2 didn't exist at all
                        }
                    }
                }
            }

            // Version 12 and older: each element's Score is wrapped in a new Statistics node whose
            // xsi:type is chosen by mode. The old Score node stays in place, and a mode outside
            // the switch gets a Statistics node with no type attribute.
            if (originalVersion <= 12)
            {
                // moved score to a separate node with appropriate xsi:type

                var mode = ReadModeFromXml(doc);

                foreach (var statisticNode in doc.SelectNodes("/Configuration/Elements/TrainingElement").OfType<XmlElement>())
                {
                    var scoreNode = statisticNode["Score"];
                    if (scoreNode != null)
                    {
                        string xsiType = "";
                        switch (mode)
                        {
                            case TrainingMode.Supervised:
                                xsiType = nameof(SupervisedElementConfigStatistics);
                                break;
                            case TrainingMode.Classification:
                                xsiType = nameof(ClassificationElementConfigStatistics);
                                break;
                            case TrainingMode.Unsupervised:
                                xsiType = nameof(UnsupervisedElementConfigStatistics);
                                break;
                            case TrainingMode.Unsupervised2:
                                xsiType = nameof(Unsupervised2ElementConfigStatistics);
                                break;
                            case TrainingMode.InstanceSegmentation:
                                xsiType = nameof(InstanceSegmentationConfigStatistics);
                                break;
                            case TrainingMode.PointLocalization:
                                xsiType = nameof(PointLocalizationElementConfigStatistics);
                                break;
                        }
                        var newNode = doc.CreateElement("Statistics");
                        if (!string.IsNullOrEmpty(xsiType))
                        {
                            var xsiTypeAttr = doc.CreateAttribute("xsi:type", "http://www.w3.org/2001/XMLSchema-instance");
                            xsiTypeAttr.Value = xsiType;
                            newNode.Attributes.Append(xsiTypeAttr);
                        }
                        if (!string.IsNullOrEmpty(scoreNode.InnerText))
                        {
                            var csNode = doc.CreateElement("Score");
                            csNode.InnerText = scoreNode.InnerText;
                            newNode.AppendChild(csNode);
                        }
                        scoreNode.ParentNode.AppendChild(newNode);
                        edited = true;
                    }
                }
            }

            // The flag is added unconditionally, so every file at version 13 or earlier loads with
            // copying enabled.
            if (originalVersion <= 13)
            {
                // All images are copied to config directory now instead of keeping path to original image and copying it during export
                var copyImagesToConfigDir = doc.CreateElement("CopyImagesToConfigDir");
                copyImagesToConfigDir.InnerText = "true";
                doc.SelectSingleNode("/Configuration").AppendChild(copyImagesToConfigDir);
                edited = true;
            }

            // No XML change; this only tells the controller through the results object to create
            // the first model version.
            if (originalVersion <= 14)
            {
                deserializationResults.CreateFirstModelVersion = true;
                edited = true;
            }

            // For Unsupervised2, NetworkType2 values "DA2" and "DA7" are renamed to enum names.
            // Any other value is kept, and edited is set even when nothing changed.
            if (originalVersion <= 15)
            {
                // Unsupervised2 has options expanded
                object modeObj;
                doc.SelectSingleNode("/Configuration/Mode").DeserializeNode("/Configuration/Mode", typeof(TrainingMode), out modeObj);
                if ((TrainingMode)modeObj == TrainingMode.Unsupervised2)
                {
                    var node = doc.SelectSingleNode("/Configuration/NetworkType2");
                    string nodeValue = node?.InnerText;
                    if (nodeValue == "DA2")
                    {
                        node.InnerText = nameof(Unsupervised2NetworkType.SingleClass);
                    }
                    else if (nodeValue == "DA7")
                    {
                        node.InnerText = nameof(Unsupervised2NetworkType.GoldenTemplate);
                    }

                    edited = true;
                }
            }

            // When no step applied, the original bytes are returned, so an up-to-date file is not
            // re-encoded.
            if (!edited)
            {
                return data;
            }

            using (MemoryStream output = new MemoryStream())
            {
                doc.Save(output);
                return output.ToArray();
            }
        }

        /// <summary>
        /// Throws when the mode node is missing or unparsable. On a mismatch, only an Unsupervised
        /// and Unsupervised2 pair with a controller present asks the user; every other mismatch, or
        /// a No answer, throws with both editor names. A Yes answer keeps only data that fits both
        /// modes.
        /// </summary>
        private static void ValidateConfigMode(DeepLearningController controller, TrainingMode expectedMode, XmlDocument document)
        {
            TrainingMode mode;
            try
            {
                string modeString;
                document.GetNodeValue("/Configuration/Mode/text()", out modeString);
                mode = (TrainingMode)Enum.Parse(typeof(TrainingMode), modeString);
            }
            catch
            {
                throw new ApplicationException(Translator.Tr("Configuration has wrong or no type specified"));
            }
            if (mode != expectedMode)
            {
                string storedEditorName = ConfigurationFactory.CreateEmptyObject(mode).EditorName;
                string expectedEditorName = ConfigurationFactory.CreateEmptyObject(expectedMode).EditorName;

                DialogResult result = DialogResult.No;
                if (controller != null)
                {
                    if ((mode == TrainingMode.Unsupervised && expectedMode == TrainingMode.Unsupervised2)
                        || (mode == TrainingMode.Unsupervised2 && expectedMode == TrainingMode.Unsupervised))
                    {
                        var parameters = new MessageBoxParameters
                        {
                            Header = Translator.Tr("Do you want to load configuration anyway?"),
                            Message = Translator.Tr("Selected configuration contains incompatible configuration file. Application will try to recover some data but most of them will be lost."),
                            Buttons = MessageBoxButtons.YesNo
                        };
                        result = controller.ShowMessageBox(parameters);
                    }
                }

                if (result == DialogResult.No)
                    throw new ApplicationException(Translator.Tr("Configuration has wrong type: {0} instead of {1}", storedEditorName, expectedEditorName));

                // try to recover some information (names of classes, training images paths, etc.)
                TryRecoverInformation(document, expectedMode);
            }
        }

        /// <summary>
        /// Rewrites the mode text and removes the settings and per-element annotation and score
        /// nodes listed below, keeping the element list, class names and image paths.
        /// </summary>
        private static void TryRecoverInformation(XmlDocument document, TrainingMode expectedMode)
        {
            document.SelectSingleNode("/Configuration/Mode").InnerText = expectedMode.ToString();
            // remove elements from the configuration that are not compatible
            var configNode = document.SelectSingleNode("/Configuration");
            configNode.RemoveChildIfExists("StoppingConditions");
            configNode.RemoveChildIfExists("Preprocessing");
            configNode.RemoveChildIfExists("PostProcessing");
            configNode.RemoveChildIfExists("TrainedClasses");
            configNode.RemoveChildIfExists("NetworkType");
            configNode.RemoveChildIfExists("NetworkApproach");
            configNode.RemoveChildIfExists("Density");
            configNode.RemoveChildIfExists("NetworkDepth");
            configNode.RemoveChildIfExists("PatchSize");
            configNode.RemoveChildIfExists("T1");
            configNode.RemoveChildIfExists("DefaultT1");
            configNode.RemoveChildIfExists("DefaultT2");
            configNode.RemoveChildIfExists("Roi");
            configNode.RemoveChildIfExists("HeatmapTrainingThreshold");
            configNode.RemoveChildIfExists("HeatmapTrainingThresholdSigma");
            configNode.RemoveChildIfExists("HeatmapMaxValue");
            configNode.RemoveChildIfExists("HeatmapMinValue");
            // remove elements from dataset that are not compatible
            foreach (var elementNode in document.SelectSingleNode("/Configuration/Elements").ChildNodes.OfType<XmlNode>())
            {
                elementNode.RemoveChildIfExists("TrainedRegions");
                elementNode.RemoveChildIfExists("Regions");
                elementNode.RemoveChildIfExists("Roi");
                elementNode.RemoveChildIfExists("TrainedRoi");
                elementNode.RemoveChildIfExists("Confidences");
                elementNode.RemoveChildIfExists("Entropy");
                elementNode.RemoveChildIfExists("Score");
            }
        }

        /// <summary>
        /// Throws if the Mode node is missing, since SelectSingleNode then returns null.
        /// </summary>
        internal static TrainingMode ReadModeFromXml(XmlDocument document)
        {
            object obj;
            document.SelectSingleNode("/Configuration/Mode").DeserializeNode("/Configuration/Mode", typeof(TrainingMode), out obj);
            return (TrainingMode)obj;
        }

        /// <summary>
        /// Applies only to Unsupervised2 files. A parseable PatchSize below 32 is set to 32 and a
        /// notice naming the old value is queued; for example 16 becomes 32. Unparsable or larger
        /// values are left unchanged.
        /// </summary>
        private static void ChangeDA2PatchTo32(XmlDocument document, List<string> postUpgradeNotifications)
        {
            if (ReadModeFromXml(document) != TrainingMode.Unsupervised2)
                return;

            var patchNodes = document.SelectNodes("/Configuration/PatchSize").OfType<XmlElement>();
            if (patchNodes.Any())
            {
                var patchNode = patchNodes.First();
                string text = patchNode.InnerText;
                int val;
                if (int.TryParse(text, out val) && val < 32)
                {
                    patchNode.InnerText = "32";
                    postUpgradeNotifications.Add(Translator.Tr("In version 5.0 minimal value of Feature Size was changed to 32." +
                                                               "\n\nYour value was {0} and it was changed to 32.", text));
                }
            }
        }

        public virtual void ParseAdditionalPostTrainingData(XmlNode node)
        {
        }

        /// <summary>
        /// True when any model version's model path, read as metadata only, is missing from
        /// OriginalFileList.
        /// </summary>
        public bool IsAnyModelVersionUnsaved
        {
            get
            {
                foreach (var modelVersion in GetModelsList(true))
                {
                    if (!OriginalFileList.Contains(modelVersion.ModelPath))
                        return true;
                }
                return false;
            }
        }

        internal virtual IImageWithElementData[] ImportAnnotations(List<IShapesSet> shapesSets, string fileName)
        {
            return null;
        }

        internal virtual bool IsShapeCompatible(IImportedShape s)
        {
            return false;
        }

        internal virtual void ExportAnnotations(TrainingElement element, List<IAnnotation> zillinAnnotations)
        {
        }

        internal virtual float? GetElementTrainingScore(TrainingElement trainingElement)
        {
            return null;
        }

        /// <summary>
        /// Single.Epsilon is the smallest positive float, so this is true for any scale other than
        /// exactly 1.0.
        /// </summary>
        internal bool HasPatchRescale => Math.Abs(ImagePatchScale - 1.0f) >= Single.Epsilon;

        internal virtual float ImagePatchScale => 1.0f;

        internal virtual bool IsParameterApplicable(string name)
        {
            return true;
        }


        protected virtual TrainingResultsBase CreateTrainingResult()
        {
            return new TrainingResultsBase();
        }

        protected virtual ElementResultsBase CreateElementResults()
        {
            return new ElementResultsBase();
        }

        /// <summary>
        /// Records the current time plus each element's hash and set type, in Elements order;
        /// derived modes extend the entries through the two factory methods.
        /// </summary>
        public virtual TrainingResultsBase ExportResults()
        {
            var result = CreateTrainingResult();
            result.SaveTime = DateTime.Now;
            Elements.ForEach(el =>
            {
                var resultElement = CreateElementResults();
                resultElement.BinaryHash = el.FileHash;
                resultElement.TypeOfSet = el.TypeOfSet;
                result.Elements.Add(resultElement);
            });

            return result;
        }

        public virtual void OnElementsAdded(List<TrainingElement> addedElements)
        {
        }

        /// <summary>
        /// Throws unless a mode overrides it.
        /// </summary>
        public virtual int ComputePatchSize()
        {
            throw new NotSupportedException();
        }

        public virtual void AppendSolutionRequest(XmlElement root)
        {
        }

        public void SetModelDirectory(string currentTrainingDirectory)
        {
            ModelDirectoryName = currentTrainingDirectory;
        }

        /// <summary>
        /// Returns an empty list when ModelsDir is missing. Each subdirectory with an index.xml
        /// becomes one entry named after the directory, with size summed over its top-level files
        /// and flags for its model, config and model data files. The entry is current when its name
        /// equals the trimmed text of current_model, and the heavy XML files are read only when
        /// metaDataOnly is false.
        /// </summary>
        public List<ModelDescription> GetModelsList(bool metaDataOnly)
        {
            List<ModelDescription> modelList = new List<ModelDescription>();
            DirectoryInfo modelDir = new DirectoryInfo(ModelsDir);
            if (!modelDir.Exists)
            {
                return modelList;
            }

            string currentModelName = "";
            if (File.Exists(ModelsSelectorFile))
                currentModelName = File.ReadAllText(ModelsSelectorFile).Trim();

            foreach (var variantDirectory in modelDir.EnumerateDirectories())
            {
                string indexFile = Path.Combine(variantDirectory.FullName, "index.xml");
                if (!File.Exists(indexFile))
                {
                    continue;
                }

                ModelDescription md = ModelDescription.DeserializeFromFile(indexFile);
                md.Name = variantDirectory.Name;
                modelList.Add(md);

                var files = variantDirectory.GetFiles();
                if (files.Any())
                {
                    long size = files.Sum(f => f.Length);
                    md.Size = size;
                    string resultsFile = Path.Combine(variantDirectory.FullName, "results.xml");
                    string answerFile = Path.Combine(variantDirectory.FullName, "modeldata.xml");
                    string configFile = Path.Combine(variantDirectory.FullName, VersionedPluginConfigurationFileName);
                    string modelFile = Path.Combine(variantDirectory.FullName, "model");
                    md.IsCurrent = (md.Name == currentModelName);
                    md.ModelExists = File.Exists(modelFile);
                    md.ModelPath = modelFile;
                    md.ConfigExists = File.Exists(configFile);
                    md.AnswerExists = File.Exists(answerFile);
                    // Loading these files double or triple the already slow loading of main Deep Learning file
                    if (!metaDataOnly)
                    {
                        if (File.Exists(resultsFile))
                        {
                            string xml = File.ReadAllText(resultsFile);
                            md.Results = TrainingResultsBase.DeserializeFromString(xml);
                        }

                        if (md.AnswerExists)
                        {
                            string xml = File.ReadAllText(answerFile);
                            md.TrainingParameters = xml;
                        }

                        if (md.ConfigExists)
                        {
                            string xml = File.ReadAllText(configFile);
                            md.PluginConfig = xml;
                        }
                    }
                }
            }

            return modelList;
        }

        /// <summary>
        /// Copies model.tmp back over the base model only when the temporary copy exists; otherwise
        /// nothing changes.
        /// </summary>
        public void RestoreTrainedModelFromTemporaryCopy()
        {
            if (File.Exists(ModelFileCopy))
                File.Copy(ModelFileCopy, ModelFile, true);
        }

        /// <summary>
        /// Overwrites any earlier temporary copy and throws if the base model file is missing.
        /// </summary>
        public void MakeTrainedModelTemporaryCopy()
        {
            File.Copy(ModelFile, ModelFileCopy, true);
        }

        /// <summary>
        /// A missing source path is ignored; an existing one overwrites the base model file.
        /// </summary>
        public void ImportModel(string modelFilePath)
        {
            if (File.Exists(modelFilePath))
            {
                File.Copy(modelFilePath, ModelFile, true);
            }
        }

        /// <summary>
        /// Moves the base model into the versioned directory, replacing any file already there, and
        /// then copies it back. Both locations hold the model afterwards. Nothing happens when the
        /// base model is missing.
        /// </summary>
        public void MoveModelToVersionedDirectory()
        {
            if (File.Exists(ModelFile))
            {
                if (File.Exists(VersionedModelFile))
                {
                    File.Delete(VersionedModelFile);
                }

                File.Move(ModelFile, VersionedModelFile);
                LinkModelFromVersionedDirectoryToBaseDirectory();
            }
        }

        public void LinkModelFromVersionedDirectoryToBaseDirectory()
        {
            File.Copy(VersionedModelFile, ModelFile, true);
        }

        public virtual AlgorithmSpecificSettings GetAlgorithmSpecificSettings()
        {
            return null;
        }

        public virtual void UpdateAlgorithmSettings(AlgorithmSpecificSettings settings)
        {
        }

        /// <summary>
        /// Invalid elements are skipped. The heatmap index comes from the controller when it has
        /// one, otherwise from the selected class. The image is disposed after ShowHeatmap returns.
        /// </summary>
        public virtual void ShowElementInEditor(TrainingElement element)
        {
            if (!element.Valid)
                return;

            int index = Controller.GetHeatmapIndex() ?? CurrentClassIndex;
            using (var image = GetHeatmap(element, index))
                Controller.ShowHeatmap(image);
        }

        /// <summary>
        /// Only Accuracy counts higher as better; None counts lower as better, and an unknown value
        /// throws InvalidOperationException.
        /// </summary>
        public bool HigherScoreIsBetter
        {
            get { switch (this.ScoreType)
            {
                case ScoreType.None:
                case ScoreType.Error:
                case ScoreType.LogError: return false;
                case ScoreType.Accuracy: return true;
                default:
                    throw new InvalidOperationException();
            } }
        }

        /// <summary>
        /// Positive when first is better. For example, with Error, 0.2 against 0.5 gives 0.3, and
        /// with Accuracy, 0.9 against 0.8 gives 0.1.
        /// </summary>
        public float CompareScores(float first, float second)
        {
            if (HigherScoreIsBetter)
                return first - second;
            else
                return second - first;
        }

        /// <summary>
        /// Translates internal representation of score (from solver) to the user friendly one that shows
        /// how well training performed. Some possible examples of differences:
        /// - solver sees error to be minimized (i.e. lower scores are better), user sees accuracy. It will reverse the sign
        /// - solver sees error without normalization to number of images. It will divide by TrainingElementCount
        /// - solver uses squared error of output vs expected output. User sees classification accuracy. Use vec[index]/vec.Sum() instead
        ///     (with some remiders, see DeepLearninyController.cs code)
        /// </summary>
        /// <param name="internalScore"></param>
        /// <returns>User friendly representation of internalScore</returns>
        /// See <see cref="UserFriendlyScoreToInternalScore"/>
        public float? InternalScoreToUserFriendlyScore(float? internalScore)
        {
            // For example, Accuracy 0.85 becomes 85, Error passes through unchanged, and LogError
            // 1.718 becomes ln(2.718), which is about 1.0. None throws for any non-null value.
            if (internalScore == null)
                return null;

            switch (this.ScoreType)
            {
                case ScoreType.Accuracy:
                    return internalScore*100.0f;
                case ScoreType.Error:
                    return internalScore;
                case ScoreType.LogError:
                    return (float) Math.Log(internalScore.Value + 1);
                default:
                    throw new InvalidOperationException();
            }
        }


        /// <summary>
        /// <see cref="InternalScoreToUserFriendlyScore"/>
        /// </summary>
        /// <param name="userFriendlyScore"></param>
        /// <returns></returns>
        public float? UserFriendlyScoreToInternalScore(float? userFriendlyScore)
        {
            // Exact inverse of InternalScoreToUserFriendlyScore: Accuracy 85 becomes 0.85, and
            // LogError 1.0 becomes e - 1, about 1.718.
            if (userFriendlyScore == null)
            {
                return null;
            }

            switch (this.ScoreType)
            {
                case ScoreType.Accuracy:
                    return userFriendlyScore.Value/100.0f;
                case ScoreType.Error:
                    return userFriendlyScore;
                case ScoreType.LogError:
                    return (float)Math.Exp(userFriendlyScore.Value) - 1;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Thumbnails are redrawn on several threads at once; UpdateThumbnail's lock serializes the
        /// swap of each image.
        /// </summary>
        public void UpdateAllThumbnails()
        {
            Parallel.ForEach(Elements, UpdateThumbnail);
        }

        /// <summary>
        /// Adds the Training and Test filters, with stubs "training" and "test". Overrides can add
        /// mode-specific filters and may call this for the two common ones.
        /// </summary>
        public virtual void InitFilters()
        {
            elementFilters.Add(new ElementFilter(Translator.Tr("Training images"), "training", (element) => element.TypeOfSet == TypeOfSet.Training));
            elementFilters.Add(new ElementFilter(Translator.TrContext("Test images", "filter only images from test set"), "test", (element) => element.TypeOfSet == TypeOfSet.Test));
        }

        /// <summary>
        /// Exact, case-sensitive name match; returns null when no class matches.
        /// </summary>
        protected TrainingClass FindClassByName(string name)
        {
            return Classes.FirstOrDefault(c => c.Name == name);
        }

        protected TrainingClass FindTrainedClassByName(string name)
        {
            return TrainedClasses.FirstOrDefault(c => c.Name == name);
        }

        public virtual void ElementSolutionFinished(ElementSolvedEventArgs args, AsyncImageSaver imageSaver)
        {
        }

        public virtual void PostTrainingSolutionFinished()
        {
        }

        public virtual void SolutionFinished(List<TrainingElement> elements)
        {
        }

        /// <summary>
        /// Builds a preview on a copy of image: custom parameters are applied, then grayscale and
        /// downsampling run through ImageHelpers.PreprocessImage. The result is resized back to the
        /// input's size with nearest-neighbour, so pixels line up with the original view.
        /// </summary>
        public Image CreatePreprocessedPreview(Image image)
        {
            using (var workImage = new Image(image)) // operates on a copy due to modification
            {
                ImageHelpers.CustomParameters_Preprocess(workImage, CustomParameters);
                var p = new SerializationPreprocessingParameters();
                if (Preprocessing.ToGrayscale)
                    p.ToGrayscale = (SerializingBool)Preprocessing.ToGrayscale;

                // Each Downsample step halves the size; with Downsample 2, a 1000x600 image
                // becomes 250x150. Both sides are clamped to at least 1.
                double w = workImage.Width / Math.Pow(2, Preprocessing.Downsample);
                double h = workImage.Height / Math.Pow(2, Preprocessing.Downsample);
                p.Size = new Size(Math.Max(1, (int)w), Math.Max(1, (int)h));
                string preprocessricipe = p.Serialize();
                var resultImage = ImageHelpers.PreprocessImage(workImage, null, preprocessricipe, new ModelVersion(3,0));
                ImageHelpers.ResizeImageIfNeeded(resultImage, workImage.Width, workImage.Height, ResizeMethod.NearestNeighbour);
                return resultImage;
            }
        }

        /// <summary>
        /// Only properties that change the preprocessed preview refresh the current view.
        /// </summary>
        public virtual void PropertyChanged(string name, object value)
        {
            if (name == "ToGrayscale" || name == "Downsample" || name == "CustomParameters")
                Controller.UpdateCurrentView();
        }

        public virtual Image CreateSolutionPreprocessedImage(Image image, Region roi, string script, TrainingElement element, ModelVersion answerModelVersion)
        {
            return ImageHelpers.PreprocessImage(image, roi, script, answerModelVersion);
        }

        /// <summary>
        /// Builds the solution input from the element's image path and the ROI chosen by GetRoi.
        /// </summary>
        public virtual SolutionData GenerateSolutionData(TrainingElement element)
        {
            var elementRoi = GetRoi(element);
            return new SolutionData(this, element, element.FullPath, elementRoi);
        }
        
        /// <summary>
        /// Works on a copy, so the received heatmap stays unchanged. ClearImageOutsideRoi decides
        /// whether pixels outside the ROI are cleared.
        /// </summary>
        public virtual Image PreprocessHeatMap(Image heatmap, Image original, Region roi, CommonRoi commonRoi, TrainingElement element)
        {
            var finalHeatmap = new Image(heatmap);
            if (ClearImageOutsideRoi)
            {
                ClearReceivedImageOutsideRoi(finalHeatmap, original, roi, commonRoi);
            }
            return finalHeatmap;
        }

        /// <summary>
        /// Without a ROI, the heatmap is only scaled to the original image size. With one, it is
        /// scaled to the common ROI box and placed back into a full-size image at the box position
        /// when sizes still differ. Pixels outside the region are then set to a default Pixel.
        /// </summary>
        private void ClearReceivedImageOutsideRoi(Image input, Image original, Region roi, CommonRoi commonRoi)
        {
            if (roi == null)
            {
                ImageHelpers.ResizeImageIfNeeded(input, original.Width, original.Height, ResizeMethod.Bilinear);
            }
            else
            {
                ImageHelpers.ResizeImageIfNeeded(input, commonRoi.Box.Width, commonRoi.Box.Height, ResizeMethod.Bilinear);

                if (ImageHelpers.ImageNeedsResize(input, original.Width, original.Height))
                {
                    using (var resizedImage = new Image())
                    {
                        AVL.UncropImage(input, commonRoi.Box, original.Width, original.Height, resizedImage);
                        input.Reset(resizedImage);
                    }
                }

                AVL.DL_ClearImageOutsideRoi_Internal(input, roi, new Pixel(), input);
            }
        }

        /// <summary>
        /// Writes the configuration under a chosen folder and name through the same path as a
        /// normal save, so elements are also marked as stored.
        /// </summary>
        internal void ExportConfiguration(string path, string name)
        {
            string newFilename = Path.Combine(path, name);
            InternalSaveXmlConfiguration(newFilename);
        }

        /// <summary>
        /// Copies the configuration, each internal image, each heatmap path listed by
        /// EnumerateHeatmapLocations, the versioned model, model data and results files, the base
        /// model and the model selector into newRoot, keeping their paths relative to the current
        /// location. External images are not copied.
        /// </summary>
        internal virtual void ExportProject(string newRoot)
        {
            ExportConfiguration(newRoot, PluginConfigurationFileName);
            var oldRoot = FullLocationDir;
            foreach (var element in Elements)
            {
                if (!element.HasExternalImage)
                {
                    CopyFileToNewDestination(newRoot, oldRoot, element.FullPath);
                }
            }

            foreach (var element in Elements)
            {
                foreach (var heatmap in EnumerateHeatmapLocations(element))
                {
                    CopyIfExists(newRoot, oldRoot, heatmap);
                }
            }
            CopyIfExists(newRoot,oldRoot, VersionedModelDataFile);
            CopyIfExists(newRoot,oldRoot, VersionedModelFile);
            CopyIfExists(newRoot,oldRoot, VersionedResultsFile);
            CopyIfExists(newRoot,oldRoot, ModelFile);
            CopyIfExists(newRoot,oldRoot, ModelsSelectorFile);
        }

        private static void CopyIfExists(string newRoot, string oldRoot, string oldFileName)
        {
            if (File.Exists(oldFileName))
                CopyFileToNewDestination(newRoot, oldRoot, oldFileName);
        }

        /// <summary>
        /// Keeps the path relative to oldRoot, so "&lt;old&gt;/source/a.png" goes to
        /// "&lt;new&gt;/source/a.png". Missing directories are created, and an existing target file
        /// is never overwritten.
        /// </summary>
        protected static void CopyFileToNewDestination(string newRoot, string oldRoot, string oldFilename)
        {
            var name = PathUtility.ToRelative(oldFilename, oldRoot);
            var newFilename = Path.Combine(newRoot, name);
            var newDir = Path.GetDirectoryName(newFilename);
            if (Directory.Exists(newDir) == false)
                Directory.CreateDirectory(newDir);

            if (!File.Exists(newFilename) && File.Exists(oldFilename))
                File.Copy(oldFilename, newFilename);
        }

        /// <summary>
        /// Joins the stubs of all matching filters with spaces; for example, a Training element
        /// gives "training" with the base filters.
        /// </summary>
        internal virtual string GetFilterStubs(TrainingElement element)
        {
            var filters = elementFilters.Where(f => f.Filter.Invoke(element)).Select(f => f.Stub);
            return string.Join(" ", filters);
        }

        /// <summary>
        /// Records the state at training time: each element's set type, its ROI when the mode does
        /// not use a common ROI, and a name-and-color copy of every class. The ROI clone requires
        /// every element to have a ROI.
        /// </summary>
        protected void StoreTrainedClasses()
        {
            TrainedClasses.Clear();
            foreach (var element in Elements)
            {
                if (!UsesCommonRoi)
                {
                    element.TrainedRoi = (RoiShape)element.Roi.Clone();
                }

                element.TrainedTypeOfSet = element.TypeOfSet;
            }

            foreach (var cls in Classes)
            {
                var trainingClass = new TrainingClass();
                trainingClass.Name = cls.Name;
                trainingClass.Color = cls.Color;
                TrainedClasses.Add(trainingClass);
            }
        }

        internal virtual void AutoMarkElement(TrainingElement selectedElement, AutoMarkingOptions options)
        {
        }

        /// <summary>
        /// Initializes and serializes the request to be sent to the solver.
        /// </summary>
        protected abstract void PrepareDeploy();
        /// <summary>
        /// Serializes the given TrainingElement configuration node to be sent to the solver.
        /// </summary>
        /// <param name="element"></param>
        protected abstract void DeployElement(TrainingElement element);
        /// <summary>
        /// Called by ImportImage and CreatePhonyElement on a fresh element before its file fields
        /// are filled, so an override must not rely on FileName or ImageSize.
        /// </summary>
        protected abstract void InitTrainingElement(TrainingElement element);
        /// <summary>
        /// Serializes the TrainingConfiguration to be sent to the solver.
        /// </summary>
        /// <returns></returns>
        protected abstract XmlDocument SerializeTrainingRequest();
        /// <summary>
        /// Parses the Training Results returned from the solver.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="requestAnswer"></param>
        /// <param name="solutionResult"></param>
        internal abstract void ParseSolvingResults(TrainingElement element, SolutionRequestAnswer requestAnswer, SolutionResultData solutionResult);
        /// <summary>
        /// Returns the properties facade object for the PropertyGrid.
        /// </summary>
        /// <returns></returns>
        public abstract PropertyFacade GetPropertiesFacade();
        /// <summary>
        /// Computes the score of the elements matching the given filter.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public abstract float? ComputeScore(Func<TrainingElement, bool> filter);

        /// <summary>
        /// Returns the code and the name of the development module currently used.
        /// </summary>
        public abstract string EditorName { get; }

    }
}

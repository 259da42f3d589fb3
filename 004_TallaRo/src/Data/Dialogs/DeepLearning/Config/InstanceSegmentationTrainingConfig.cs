/*
 * Instance-segmentation training config: each training element carries a list of ObjectMask
 * objects, and ActualObjects and PredictedObjects are indexed in step with Elements, while
 * LastTrainedObjects is searched by element. Before training, CheckTrainingPreconditions validates
 * classes and masks; PrepareDeploy creates label folders and gives each mask its file name, which
 * DeployElement and SerializeTrainingRequest then use to write files and reference them in the
 * request XML. After solving, ParseSolvingResults turns returned instances into predicted masks,
 * which the mean-average-precision methods compare with the last trained ground truth. The
 * remaining overrides drive the editor display of marked regions, thumbnails, and annotation
 * import and export.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using TallaRo.Data.Dialogs.DeepLearning.Importers;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using BravaRex;
using BravaRexKit;
using Common;
using Image = BravaRex.Image;
using ImageFormat = BravaRex.ImageFormat;
using Path = System.IO.Path;
using Region = BravaRex.Region;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    [XmlRoot("Configuration")]
    public class InstanceSegmentationTrainingConfig : TrainingConfigWithObjects
    {
        public override string EditorName
        {
            get
            {
                return Translator.Tr("Instance Segmentation");
            }
        }

        public override bool CropImageToRoiOnSolution
        {
            get
            {
                return false;
            }
        }

        public override ScoreType ScoreType
        {
            get
            {
                return ScoreType.LogError;
            }
        }

        public override bool UsesHeatmaps
        {
            get
            {
                return false;
            }
        }

        public override bool IsResumable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the base checks first and stops if they fail. Then every class must appear on at
        /// least two training-set images; images are counted, not instances, so a class with five
        /// masks on one image fails. Last, any mask with an empty region fails and its element
        /// becomes problematicElement; the class failure leaves problematicElement unchanged.
        /// </summary>
        public override bool CheckTrainingPreconditions(ref TrainingElement problematicElement)
        {
            if (!base.CheckTrainingPreconditions(ref problematicElement))
            {
                return false;
            }

            foreach (TrainingClass clazz in Classes)
            {
                if (ActualObjects.Where(i => i.Element.TypeOfSet == TypeOfSet.Training).Where(m => m.Objects.Any(o => o.Class == clazz)).Count() < 2)
                {
                    this.Controller.ReportPreconditionProblem(Translator.Tr("Not enough instances of class"), Translator.Tr("Class '{0}' must be defined on at least two training images.", clazz.Name));
                    return false;
                }
            }

            // Searches every element's masks, not only training ones, and reports only the first
            // empty mask found.
            ObjectMask m3 = ActualObjects.SelectMany(m => m.Objects).OfType<ObjectMask>().FirstOrDefault(o => o.Mask.Region.Size == 0);
            if (m3 != null)
            {
                problematicElement = m3.Parent.Element;
                Controller.ReportPreconditionProblem(
                    Translator.Tr("Empty instance"), Translator.Tr("Object instance of class '{0}' on '{1}' image is defined but not marked.", m3.Class.Name, m3.Parent.Element.FriendlyFileName));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the request from ImageWidth, ImageHeight, NetworkDepth and the class list, then
        /// one Sample per training-set element, whose Labels reference each mask by
        /// ObjectMask.FileName. FileName is set only in AssignFileNamesToMasks, reached from
        /// PrepareDeploy, so without PrepareDeploy the label paths are unset.
        /// </summary>
        protected override XmlDocument SerializeTrainingRequest()
        {
            var xml = new XmlDocument();
            var root = xml.CreateElement("Configuration");
            var augmentationsElem = xml.CreateElement("Augmentations");
            var preprocessingElem = xml.CreateElement("Preprocessing");
            var samplesElem = xml.CreateElement("Samples");

            xml.AppendChild(root);
            root.AppendChild(preprocessingElem);
            root.AppendChild(augmentationsElem);
            root.AppendChild(samplesElem);

            root.AddNode("NetworkType", "SegmentInstances");
            root.AddNode("NetworkDepth", NetworkDepth);
            // A null MaximumIterationCount is replaced by
            // StoppingConditions.LARGE_NUMBER_OF_ITERATIONS, so Epochs always gets a number.
            root.AddNode("Epochs", StoppingConditions.MaximumIterationCount ?? StoppingConditions.LARGE_NUMBER_OF_ITERATIONS);
            root.AddNode("ImageWidth", ImageWidth);
            root.AddNode("ImageHeight", ImageHeight);

            var classesElem = root.AddNode("Classes");
            foreach (var @class in Classes)
            {
                var classElem = classesElem.AddNode("Class");
                classElem.AddNode("Name", @class.Name);
            }

            // Only training-set elements become samples, so each TypeOfSet node written below
            // holds the Training value.
            foreach (var tElem in ActualObjects.Where(i => i.Element.TypeOfSet == TypeOfSet.Training))
            {
                var elem = samplesElem.AddNode("Sample");
                elem.AddNode("TypeOfSet", tElem.Element.TypeOfSet.ToString());
                elem.AddNode("Image", tElem.Element.PreprocessedPath);
                // The ROI path comes from GenerateRoiFileName, the same name DeployElement saves
                // the ROI under, so the two stay matched.
                elem.AddNode("Roi", GenerateRoiFileName(tElem.Element));

                //Dodajemy labele
                var labelsElem = elem.AddNode("Labels");

                foreach (var mask in tElem.Objects.OfType<ObjectMask>())
                {
                    var labelElem = labelsElem.AddNode("Label");
                    labelElem.AddNode("Image", mask.FileName);
                    labelElem.AddNode("ClassName", mask.Class.Name);
                }
            }

            Preprocessing.Serialize(preprocessingElem);
            Augmentations.Serialize(augmentationsElem);

            return xml;
        }

        /// <summary>
        /// Creates LabelsDir, RoisDir and one subfolder per element index, zero-padded to four
        /// digits (index 7 gives 0007), then assigns mask file names inside those folders;
        /// DeployElement saves masks into them, so the folders must exist first.
        /// </summary>
        protected override void PrepareDeploy()
        {
            Directory.CreateDirectory(LabelsDir);
            Directory.CreateDirectory(RoisDir);

            for (var i = 0; i < Elements.Count; i++)
            {
                Directory.CreateDirectory(Path.Combine(LabelsDir, string.Format("{0:D4}", i)));
            }

            AssignFileNamesToMasks();
        }

        protected override void DeployElement(TrainingElement element)
        {
            // Saves the element's ROI and preprocessed image, then each of its masks to the
            // FileName assigned in PrepareDeploy. First throws if ActualObjects has no entry for
            // the element.
            ImageHelpers.SaveSelectedRoi(element.Roi, element.ImageSize, Preprocessing.Downsample, 1f, 1, GenerateRoiFileName(element));
            ImageHelpers.SavePreprocessedImage(element, Preprocessing, CustomParameters, 1.0f);

            //Labele
            foreach (var mask in ActualObjects.First(i => i.Element == element).Objects.OfType<ObjectMask>())
            {
                ImageHelpers.SaveSelectedRoi(mask.Mask, element.ImageSize, Preprocessing.Downsample, 1f, 3, mask.FileName);
            }
        }

        /// <summary>
        /// Exports the original image file under images and each mask as a PNG under
        /// class_&lt;name&gt;. The i suffix is the mask's position among all of the element's
        /// masks, not within its class: masks of classes A, B, A produce base_i00000 and
        /// base_i00002 in class_A and base_i00001 in class_B.
        /// </summary>
        public override void ExportElement(string destinationDirectory, TrainingElement element, bool removeHash)
        {
            base.ExportElement(destinationDirectory, element, removeHash);
            var imagesDirectory = Path.Combine(destinationDirectory, "images");
            Directory.CreateDirectory(imagesDirectory);
            File.Copy(element.FullPath, Path.Combine(imagesDirectory, element.GetExportedName(removeHash))); // Copy image

            var masks = ActualObjects.First(m => m.Element == element).Objects.OfType<ObjectMask>().ToList();
            for (var i = 0; i < masks.Count; i++)
            {
                var mask = masks[i];
                var maskDirectory = Path.Combine(destinationDirectory, "class_" + mask.Class.Name);
                Directory.CreateDirectory(maskDirectory); // Create directory for class masks

                var imageBaseName = element.GetImageBaseFileName(removeHash); // Create mask filename
                var maskImageFileName = string.Format("{0}_i{1:D5}.png", imageBaseName, i);
                var maskFilePath = Path.Combine(maskDirectory, maskImageFileName);
                ImageHelpers.SaveSelectedRoi(mask.Mask, element.ImageSize, 0, 1.0f, 1, maskFilePath); // Save mask
            }
        }

        /// <summary>
        /// Pairs Elements and ActualObjects by index, so element 3's second mask gets
        /// LabelsDir/0003/00001.png. Every object must be an ObjectMask, since the as-cast result
        /// is used directly.
        /// </summary>
        private void AssignFileNamesToMasks()
        {
            for (var elementIndex = 0; elementIndex < Elements.Count; elementIndex++)
            {
                var elementObjects = ActualObjects[elementIndex];
                for (var objectIndex = 0; objectIndex < elementObjects.Objects.Count; objectIndex++)
                {
                    var fileName = Path.Combine(LabelsDir, string.Format("{0:D4}", elementIndex), string.Format("{0:D5}.png", objectIndex));
                    (elementObjects.Objects[objectIndex] as ObjectMask).FileName = fileName;
                }
            }
        }

        public override PropertyFacade GetPropertiesFacade()
        {
            return new InstanceSegmentationConfigFacade(this);
        }

        /// <summary>
        /// Returns null for a null element and an empty statistics object for an element not in
        /// Elements. Otherwise it fills masks and predictions by the element's index, and adds
        /// contours and per-element precision only when the element was part of the last training.
        /// </summary>
        public override ElementStatistics GetElementStatistics(TrainingElement element)
        {
            if (element == null)
            {
                return null;
            }

            var result = new ObjectDetectionElementStatistics();
            var index = Elements.IndexOf(element);
            if (index == -1)
            {
                return result;
            }

            result.Masks = ActualObjects[index].Objects.ToList();

            var currentMask = Controller.GetCurrentObject();
            // When the element has no masks the current mask is reported as null, whatever the
            // controller holds.
            if (!result.Masks.Any())
            {
                currentMask = null;
            }

            result.CurrentMask = currentMask;

            result.Results = PredictedObjects[index].Objects.ToList();

            result.OverallAveragePrecisionResults = AveragePrecision;

            result.Contours = new SafeList<BravaRex.Path>();

            var trainingElement = LastTrainedObjects.FirstOrDefault(to => to.Element == element);
            if (trainingElement != null)
            {
                result.AveragePrecisionResults = trainingElement.MeanAveragePrecision;

                foreach (var region in trainingElement.Objects.OfType<ObjectMask>().Select(o => o.Mask.Region))
                {
                    var contours = new List<BravaRex.Path>();
                    // Contours follow pixel centers with eight-direction connectivity; the
                    // contours of all regions go into one flat list.
                    AVL.RegionContours(region, RegionContourMode.PixelCenters, RegionConnectivity.EightDirections, contours);
                    result.Contours.AddRange(contours);
                }
            }

            result.Classes = TrainedClasses;

            return result;
        }

        /// <summary>
        /// Splits a mask into its eight-connected blobs. Returns false, leaving everything
        /// unchanged, for an empty region or a single blob. Otherwise it removes the original and
        /// adds one new object of the same class per blob; a mask with three blobs yields three
        /// objects, and newCurrent is the first one added.
        /// </summary>
        internal bool SplitObject(TrainingObject currentObject, TrainingElement currentElement, out TrainingObject newCurrent)
        {
            var currentMask = (ObjectMask)currentObject;
            var inputRegion = currentMask.Mask.Region;

            newCurrent = null;

            if (inputRegion.Empty)
            {
                return false;
            }

            using (var regions = new SafeList<Region>())
            {
                AVL.SplitRegionIntoBlobs(inputRegion, RegionConnectivity.EightDirections, 0, false, regions);

                if (regions.Count == 1)
                {
                    return false;
                }

                var currentClass = currentObject.Class;

                RemoveObject(currentElement, currentObject);

                foreach (var newRegion in regions)
                {
                    // maskData and its Region are disposed once AddNewObject returns, so the new
                    // object must hold its own copy; ObjectMask.InitFromTrainingObjectData copies
                    // the region it is given.
                    using (var maskData = new ObjectMaskData())
                    {
                        maskData.Region = new Region(newRegion);
                        var newObject = AddNewObject(currentElement, currentClass, maskData);
                        if (newCurrent == null)
                        {
                            newCurrent = newObject;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Replaces the mask's region with the one in newData; a non-mask object is left alone, and
        /// non-mask data passes null to Mask.Set.
        /// </summary>
        public override void UpdateObject(TrainingElement element, TrainingObject @object, TrainingObjectData newData)
        {
            var region = (newData as ObjectMaskData)?.Region;

            (@object as ObjectMask)?.Mask.Set(region);
        }

        protected override TrainingObject CreateNewObject()
        {
            return new ObjectMask();
        }

        /// <summary>
        /// Only the empty cases are handled here: a null element or one with no objects clears the
        /// displayed regions, and otherwise this method shows nothing.
        /// </summary>
        public override void ShowObjectInEditor(TrainingElement element, TrainingObject currentObject)
        {
            if (element == null)
            {
                Controller.ShowMarkedRegions(new List<MarkedRegion>(), null);
                return;
            }

            if (ActualObjects[Elements.IndexOf(element)].Objects.Count == 0)
            {
                Controller.ShowMarkedRegions(new List<MarkedRegion>(), null);
            }
        }

        /// <summary>
        /// Returns the current object's region separately and, for every class in Classes, one
        /// MarkedRegion holding the union of that class's other masks on the element. Every class
        /// gets an entry, even one with no masks; a mask whose class is missing from Classes throws
        /// on the dictionary lookup.
        /// </summary>
        internal void CreateMarkedRegionsFromObjects(TrainingElement element, ObjectMask currentObject, out MarkedRegion current, out List<MarkedRegion> regions)
        {
            // Creates list of marked regions based on list of current MarkedRegion

            var elementObjects = ActualObjects[Elements.IndexOf(element)];

            current = new MarkedRegion();
            current.Class = currentObject.Class;
            // If copying the current mask's region throws, the mask is replaced by a new
            // region-type RoiShape, its region is used instead and the program is marked changed.
            try
            {
                current.Region = new Region(currentObject.Mask.Region);
            }
            catch (Exception)
            {
                currentObject.Mask?.Dispose();
                currentObject.Mask = new RoiShape(RoiShape.Type.Region);
                current.Region = currentObject.Mask.Region;
                Controller.ProgramChanged();
            }

            var classRegions = new Dictionary<TrainingClass, MarkedRegion>();
            foreach (var @class in Classes)
            {
                classRegions[@class] = new MarkedRegion { Region = new Region(element.ImageSize.Width, element.ImageSize.Height), Class = @class };
            }

            foreach (var trainingObject in elementObjects.Objects.OfType<ObjectMask>())
            {
                if (trainingObject != currentObject)
                {
                    // Each union goes into a fresh Region, and the previously accumulated one is
                    // disposed and replaced, so only one region per class stays alive.
                    var m = classRegions[trainingObject.Class];
                    var u = new Region();
                    AVL.RegionUnion(trainingObject.Mask.Region, m.Region, u);
                    m.Region?.Dispose();
                    m.Region = u;
                }
            }

            regions = classRegions.Values.ToList();
        }

        /// <summary>
        /// Clears the display for a null element or one without objects; otherwise it selects the
        /// element's first object.
        /// </summary>
        public override void ShowElementInEditor(TrainingElement element)
        {
            var elementObjects = element == null ? null : ActualObjects[Elements.IndexOf(element)];

            if (element == null || elementObjects.Objects.Count == 0)
            {
                Controller.ShowMarkedRegions(new List<MarkedRegion>(), null);
                return;
            }

            // Mark all regions as mark region element and currentObject as first object

            var currentObject = elementObjects.Objects[0] as ObjectMask;
            ShowObjectInEditor(element, currentObject);

            Controller.SelectObject(currentObject, true);
        }

        /// <summary>
        /// After base setup, selects the first object of the controller's current element if it has
        /// any; with no current element it stops after base setup.
        /// </summary>
        public override void Setup()
        {
            base.Setup();

            // Mark only first object as current

            if (Controller.CurrentElement == null)
            {
                return;
            }

            var elementObjects = ActualObjects[Controller.CurrentElementIndex];

            if (elementObjects.Objects.Count > 0)
            {
                Controller.SelectObject(elementObjects.Objects[0] as ObjectMask, true);
            }
        }

        /// <summary>
        /// Rebuilds the element's predicted masks from the solver answer. Each instance's bounding
        /// box is scaled from the sent image size to ImageWidth and ImageHeight: with ImageWidth
        /// 1024 and a sent width of 512, X 10 becomes 20. Its heatmap is thresholded into a region,
        /// cut to the element's ROI, and kept only if pixels remain.
        /// </summary>
        internal override void ParseSolvingResults(TrainingElement element, SolutionRequestAnswer requestAnswer, SolutionResultData solutionResult)
        {
            using (var roi = new Region())
            {
                GetRoi(element).Render(element.ImageSize.Width, element.ImageSize.Height, roi);
                var index = Elements.IndexOf(element);
                PredictedObjects[index].Objects.Clear();

                for (int j = 0, k = 0; j < solutionResult.Answer.Instances.Count; j++)
                {
                    var instance = solutionResult.Answer.Instances[j];
                    var mapScaleX = ImageWidth / (float)solutionResult.SentImage.Width;
                    var mapScaleY = ImageHeight / (float)solutionResult.SentImage.Height;
                    var newObject = new ObjectMask();
                    // Skips an instance whose ClassId is not the position of its ClassName in
                    // TrainedClasses; an unknown name gives -1 and never matches a valid id.
                    if (TrainedClasses.FindIndex(c => c.Name == instance.ClassName) != instance.ClassId)
                    {
                        continue;
                    }

                    newObject.Class = TrainedClasses[instance.ClassId];
                    var rect = new Rectangle2D(
                        instance.BoundingBox.X * mapScaleX,
                        instance.BoundingBox.Y * mapScaleY,
                        0,
                        instance.BoundingBox.Width * mapScaleX,
                        instance.BoundingBox.Height * mapScaleY);

                    // k advances only for instances that pass the class check, so the k-th heatmap
                    // goes to the k-th accepted instance.
                    using (var image = new Image(solutionResult.HeatMaps[k++]))
                    using (var region = new Region())
                    {
                        AVL.ThresholdToRegion(image, null, 1.0f, null, 0f, region);
                        if (roi != null)
                        {
                            using (var newRoi = new Region())
                            {
                                AVL.RegionIntersection(region, roi, newRoi);
                                region.Reset(newRoi);
                            }
                        }

                        if (region.Size > 0)
                        {
                            newObject.BoundingRectangle = rect;
                            newObject.Mask = new RoiShape();
                            newObject.Mask.Set(region);
                            newObject.Score = instance.Score;
                            PredictedObjects[index].Objects.Add(newObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the element's thumbnail with its masks, taking the first mask as the current one,
        /// and disposes every MarkedRegion in finally whether drawing succeeds or not. An element
        /// not in Elements or without masks is drawn with a null region list.
        /// </summary>
        public override System.Drawing.Image RenderThumbnail(TrainingElement element, BravaRex.Region roi)
        {
            List<MarkedRegion> regions = null;
            try
            {
                var index = Elements.IndexOf(element);
                if (index != -1 && ActualObjects.Count > 0)
                {
                    var masks = ActualObjects[index];
                    if (masks.Objects.Any())
                    {
                        MarkedRegion currentRegion;
                        CreateMarkedRegionsFromObjects(element, masks.Objects[0] as ObjectMask, out currentRegion, out regions);
                        regions.Add(currentRegion);
                    }
                }

                return TrainingConfig.DrawThumbnailRegions(element.ThumbnailImageBase, roi, regions);
            }
            finally
            {
                if (regions != null)
                {
                    foreach (var region in regions)
                    {
                        region.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Builds one ground-truth and prediction pair for each given element that was part of the
        /// last training; elements never trained are skipped. Class names come from TrainedClasses,
        /// not Classes.
        /// </summary>
        protected override AveragePrecisionResults ComputeOverallMeanAveragePrecision(IEnumerable<TrainingElement> elements)
        {
            var utils = new InstanceSegmentationStatsUtils(TrainedClasses.Select(c => c.Name).ToList());
            var images =
                elements.Select(el => LastTrainedObjects.FindIndex(o => o.Element == el))
                    .Where(index => index > -1)
                    .Select(
                        index =>
                            {
                                // Predictions follow Elements, so they are found by the
                                // element's position there.
                                var gt = LastTrainedObjects[index].Objects.Cast<ObjectMask>().ToList();
                                var predicted = PredictedObjects[Elements.IndexOf(LastTrainedObjects[index].Element)].Objects.Cast<ObjectMask>().ToList();
                                return new ObjectDetectionStatsUtils<ObjectMask>.ImageObjects { GroundTruthObjects = gt, PredictedObjects = predicted };
                            })
                    .ToList();
            return utils.ComputeMeanAveragePrecision(images);
        }

        /// <summary>
        /// Computes precision for one element and stores it on its LastTrainedObjects entry, where
        /// GetElementStatistics reads it. Returns without change for a null element, one not in
        /// Elements, or one not in the last training.
        /// </summary>
        protected override void ComputeMeanAveragePrecision(TrainingElement element)
        {
            if (element == null)
            {
                return;
            }

            var index = Elements.IndexOf(element);
            if (index == -1)
            {
                return;
            }

            var lastTrained = LastTrainedObjects.FirstOrDefault(o => o.Element == element);
            if (lastTrained == null)
            {
                return;
            }

            var groundTruth = lastTrained.Objects.Cast<ObjectMask>().ToList();

            var predicted = PredictedObjects[index].Objects.Cast<ObjectMask>().ToList();

            var utils = new InstanceSegmentationStatsUtils(TrainedClasses.Select(c => c.Name).ToList());
            var images = new List<ObjectDetectionStatsUtils<ObjectMask>.ImageObjects>
            {
                new ObjectDetectionStatsUtils<ObjectMask>.ImageObjects { GroundTruthObjects = groundTruth, PredictedObjects = predicted }
            };
            lastTrained.MeanAveragePrecision = utils.ComputeMeanAveragePrecision(images);
        }

        /// <summary>
        /// Clears the stored precision results before the class list changes.
        /// </summary>
        public override void AddClass(TrainingClass _class)
        {
            CleanMeanAveragePrecision();
            base.AddClass(_class);
        }

        /// <summary>
        /// After the base handling, clears the display for a null or empty element; otherwise it
        /// selects the first object, passing false where ShowElementInEditor passes true.
        /// </summary>
        internal override void BeforeElementChanged(TrainingElement element)
        {
            // Mark only first object as current

            base.BeforeElementChanged(element);
            var elementObjects = element == null ? null : ActualObjects[Elements.IndexOf(element)];

            if (element == null || elementObjects.Objects.Count == 0)
            {
                Controller.ShowMarkedRegions(new List<MarkedRegion>(), null);
                return;
            }

            var currentObject = elementObjects.Objects[0] as ObjectMask;

            Controller.SelectObject(currentObject, false);
        }

        /// <summary>
        /// MaximalObjectsCountOnSingleImage stays null when there are no entries, because Max
        /// throws on an empty sequence.
        /// </summary>
        public override GeneralStatistics GetGeneralStatistics()
        {
            var result = new InstanceSegmentationGeneralConfig();
            if (ActualObjects.Any())
            {
                result.MaximalObjectsCountOnSingleImage = ActualObjects.Max(ao => ao.Objects.Count);
            }

            return result;
        }

        /// <summary>
        /// The base result is ignored, and false is returned on both paths. Regions and Classes are
        /// parallel lists, so entry i becomes one object of the class named by Classes[i] with
        /// region Regions[i].
        /// </summary>
        public override bool ImportElementData(TrainingElement element, IImageWithElementData associatedData, bool alreadyLoaded, ref List<string> errors, ref List<string> warnings, ref bool anyElementChanged)
        {
            base.ImportElementData(element, associatedData, alreadyLoaded, ref errors, ref warnings, ref anyElementChanged);

            var imageWithRegions = associatedData as ImageWithRegions;
            if (imageWithRegions == null)
            {
                return false;
            }

            for (var idx = 0; idx < imageWithRegions.Classes.Count; idx++)
            {
                var maskData = new ObjectMaskData { Region = imageWithRegions.Regions[idx] };
                var trainingClass = FindClassByName(imageWithRegions.Classes[idx]);
                AddNewObject(element, trainingClass, maskData);
            }

            return false;
        }

        /// <summary>
        /// Reads the image size from the file and renders every shape of every set at that size;
        /// each region is added together with its set's class name, which keeps Regions and Classes
        /// in step for ImportElementData. Returns a single-item array.
        /// </summary>
        internal override IImageWithElementData[] ImportAnnotations(List<IShapesSet> shapesSets, string fileName)
        {
            var result = new ImageWithRegions(fileName);
            var size = ImageHelpers.LoadImageSize(fileName);

            foreach (var set in shapesSets)
            {
                foreach (var shape in set.Shapes)
                {
                    var region = shape.GetRegion(size.Width, size.Height);
                    result.Regions.Add(region);
                    result.Classes.Add(set.ClassName);
                }
            }

            return new IImageWithElementData[] { result };
        }

        internal override bool IsShapeCompatible(IImportedShape s)
        {
            // Accepts a shape only if its compatibility flags include Raster.
            return (s.ShapeCompatibility & ShapeCompatibility.Raster) != 0;
        }

        /// <summary>
        /// Each added element gets one object of CurrentClass with an image-sized region; the view
        /// is refreshed once, after the loop.
        /// </summary>
        internal override void InitManualyAddedElements(List<TrainingElement> elements)
        {
            foreach (var element in elements)
            {
                AddNewObject(element, CurrentClass, new ObjectMaskData { Region = new Region(element.ImageSize.Width, element.ImageSize.Height) });
            }

            Controller.UpdateCurrentView();
        }

        /// <summary>
        /// Replaces the list's contents with one annotation that holds a segmentation per mask.
        /// Masks are grouped by class in order of first appearance; each is rendered at the
        /// element's image size and serialized to a string.
        /// </summary>
        internal override void ExportAnnotations(TrainingElement element, List<IAnnotation> zillinAnnotations)
        {
            zillinAnnotations.Clear();
            var zillinAnnotation = new ZillinAnnotation();
            var masksPerClass = ActualObjects.First(m => m.Element == element).Objects.OfType<ObjectMask>().ToList().GroupBy(o => o.Class);
            foreach (var classGroup in masksPerClass)
            {
                // There may be multiple objects of same class
                // but each of them must be a valid shape in Zillin format
                foreach (var mask in classGroup)
                {
                    var segmentation = new ZillinSegmentation();
                    segmentation.ClassName = classGroup.Key.Name;
                    using (var r = new Region())
                    {
                        mask.Mask.Render(element.ImageSize.Width, element.ImageSize.Height, r);
                        segmentation.Selection = ShapesFactory.SerializeToString(r);
                    }

                    zillinAnnotation.Segmentation.Add(segmentation);
                }
            }

            zillinAnnotations.Add(zillinAnnotation);
        }

        protected override void InitTrainingElement(TrainingElement element)
        {
            element.Statistics = new InstanceSegmentationConfigStatistics();
        }

        /// <summary>
        /// The default of 3 matches DefaultValue on the facade's NetworkDepth;
        /// SerializeTrainingRequest sends it as NetworkDepth.
        /// </summary>
        public int NetworkDepth { get; set; } = 3;

        /// <summary>
        /// Adds nothing beyond the base request.
        /// </summary>
        public override void AppendSolutionRequest(XmlElement root)
        {
            base.AppendSolutionRequest(root);
        }
    }
}

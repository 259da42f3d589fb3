/*
 * Configures training for locating class-labelled points in images. Deployment writes a
 * downsampled ROI file and a preprocessed image for each element. The XML training request lists
 * each training sample's points, divided into downsampled coordinates. Points returned by solving
 * are mapped back into image coordinates. Ground-truth points live in ActualObjects and
 * predictions in PredictedObjects, and most methods index both by the element's position in
 * Elements, so the three lists must stay aligned. Precision statistics compare LastTrainedObjects
 * against predictions using a distance threshold built from FeatureSize and the downsample level.
 * Points also enter and leave through a semicolon-separated CSV format (CSVEntry) and through
 * shape-set annotations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Importers;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;
using BravaRex;
using Common;
using ZENLEVIO.Forms;
using ScoreType = TallaRo.Data.Dialogs.DeepLearning.ScoreType;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    /// <summary>
    /// The XML root name matches the root element that SerializeTrainingRequest builds by hand.
    /// </summary>
    [XmlRoot("Configuration")]
    public class PointLocalizationTrainingConfig : TrainingConfigWithObjects
    {
        /// <summary>
        /// Goes into the training request. It is also multiplied by 2^Downsample to give the
        /// matching distance threshold for precision statistics, and values above 64 trigger a
        /// confirmation before training.
        /// </summary>
        public int FeatureSize { get; set; } = 16;
        /// <summary>
        /// Only written into the training request; nothing else in this class reads it.
        /// </summary>
        public int NetworkDepth { get; set; } = 3;
        
        public PointLocalizationTrainingConfig() 
        {
            // Downsample is used as an exponent everywhere else, so the value 2 means images and
            // point coordinates are scaled by 2^2 = 4.
            Preprocessing.Downsample = 2;
        }

        public override string EditorName => Translator.Tr("Point Location");

        public override ScoreType ScoreType => ScoreType.Error;

        public override bool UsesHeatmaps => false;

        public override bool DifferentImageSizesAllowed => true;

        protected override void PrepareDeploy()
        {
            // Created up front so the per-element ROI saves in DeployElement have a directory to
            // write into. Directory.CreateDirectory does nothing if it already exists.
            Directory.CreateDirectory(RoisDir);
        }

        protected override void DeployElement(TrainingElement element)
        {
            var boundaryRoi = element.Roi;
            
            // The ROI is saved with the same Downsample as the preprocessed image so the two line
            // up. The file name matches the Roi node written for the sample in
            // SerializeTrainingRequest.
            ImageHelpers.SaveSelectedRoi(boundaryRoi, element.ImageSize, Preprocessing.Downsample, 1.0f, 1, GenerateRoiFileName(element));
            ImageHelpers.SavePreprocessedImage(element, Preprocessing, CustomParameters, 1.0f);
        }

        protected override XmlDocument SerializeTrainingRequest()
        {
            var document = new XmlDocument();
            var confiElem = document.CreateElement("Configuration");
            var augsElem = document.CreateElement("Augmentations");
            var prepElem = document.CreateElement("Preprocessing");
            var samplesElem = document.CreateElement("Samples");

            document.AppendChild(confiElem);
            confiElem.AppendChild(prepElem);
            confiElem.AppendChild(augsElem);
            confiElem.AppendChild(samplesElem);
            
            confiElem.AddNode("NetworkType", "LocatePoints");
            // When no maximum iteration count is set, a large fixed count is sent, so training
            // then relies on being stopped some other way.
            confiElem.AddNode("Epochs", StoppingConditions.MaximumIterationCount ?? StoppingConditions.LARGE_NUMBER_OF_ITERATIONS);
            
            confiElem.AddNode("ImageWidth", ImageWidth);
            confiElem.AddNode("ImageHeight", ImageHeight);
            confiElem.AddNode("FeatureSize", FeatureSize);
            confiElem.AddNode("NetworkDepth", NetworkDepth);

            // The order of Class nodes defines the class codes used in the P entries below.
            var classesElem = confiElem.AddNode("Classes");
            foreach (var cls in Classes)
            {
                var classElem = classesElem.AddNode("Class");
                classElem.AddNode("Name", cls.Name);
            }

            // Maps each class object to its position in Classes. For example, with Classes [A, B],
            // a point of class B gets code 1.
            var classIndex = Classes
                .Select(c => new { @class = c, id = Classes.IndexOf(c) })
                .ToDictionary(k => k.@class, v => v.id);
            
            // Only elements in the training set become samples; other sets are left out of the
            // request.
            foreach (var obj in ActualObjects.Where(i => i.Element.TypeOfSet == TypeOfSet.Training))
            {
                var sampleElem = samplesElem.AddNode("Sample");
                sampleElem.AddNode("TypeOfSet", obj.Element.TypeOfSet.ToString());
                sampleElem.AddNode("Image", obj.Element.PreprocessedPath);
                sampleElem.AddNode("Roi", GenerateRoiFileName(obj.Element));
                
                // With Downsample 2 the scale is 4.
                var scale = (int) Math.Pow(2, Preprocessing.Downsample);

                var pointsElem = sampleElem.AddNode("Points");
                foreach (var locationObject in obj.Objects.OfType<LocationObject>())
                {
                    var loc = locationObject.Point;
                    // Throws KeyNotFoundException if a point's class is not one of the current
                    // Classes.
                    var @class = classIndex[locationObject.Class];
                    // Coordinates use integer division. For example, point (101, 50) of class 1 at
                    // scale 4 becomes "25;12;1".
                    pointsElem.AddNode("P", $"{loc.X / scale};{loc.Y / scale};{@class}");
                }
            }
            
            // Filled after the structure is built, into the Preprocessing and Augmentations
            // elements already attached under Configuration.
            Preprocessing.Serialize(prepElem);
            Augmentations.Serialize(augsElem);

            return document;
        }

        internal override void ParseSolvingResults(TrainingElement element, SolutionRequestAnswer requestAnswer, SolutionResultData solutionResult)
        {
            var index = Elements.IndexOf(element);
            // Cleared first so a repeated solve replaces the earlier predictions for this element
            // instead of appending to them.
            PredictedObjects[index].Objects.Clear();

            // Returned points are relative to the ROI bounding box and in downsampled pixels. For
            // example, with start X 100, Downsample 2 and point X 10, the image X is 100 + 10 * 4
            // = 140.
            var startX = requestAnswer.RoiBoundingBox.X;
            var startY = requestAnswer.RoiBoundingBox.Y;
            var multiplier = (int) Math.Pow(2, Preprocessing.Downsample);

            var roi = element.Roi;
            using (var region = new Region())
            {
                // Renders the ROI at full image size so the region test works in the same image
                // coordinates computed below.
                roi.Render(element.ImageSize.Width, element.ImageSize.Height, region);

                foreach (var point in solutionResult.Answer.Points)
                {
                    var x = startX + point.X * multiplier;
                    var y = startY + point.Y * multiplier;

                    BravaRexKit.AVL.TestPointInRegion(new Point2D(x, y), region, out var inRegion);
                    // Predictions that fall inside the bounding box but outside the actual ROI
                    // shape are dropped.
                    if (!inRegion)
                        continue;

                    var obj = new LocationObject
                    {
                        Point = new Location(x, y),
                        Score = point.Score,
                        Class = TrainedClasses.FirstOrDefault(tc => tc.Name == point.ClassName)
                    };

                    if(obj.Class != null)
                        PredictedObjects[index].Objects.Add(obj);
                }
            }
        }

        public override PropertyFacade GetPropertiesFacade()
        {
            return new PointLocalizationConfigFacade(this);
        }

        protected override void ComputeMeanAveragePrecision(TrainingElement element)
        {
            // Nothing can be scored without the ground truth of the last training, nor for an
            // element that was not part of it.
            if (!LastTrainedObjects.Any())
                return;

            var index = LastTrainedObjects.FindIndex(o => o.Element == element);
            if (index == -1)
                return;

            // PredictedObjects follows Elements, so it is read at the element's position there.
            var groundTruth = LastTrainedObjects[index].Objects.Cast<LocationObject>().ToList();
            var predicted = PredictedObjects[Elements.IndexOf(element)].Objects.Cast<LocationObject>().ToList();

            var classNames = Classes.Select(c => c.Name).ToList();
            // The match distance grows with downsampling. For example, FeatureSize 16 with
            // Downsample 2 gives 16 * 4 = 64.
            var threshold = FeatureSize * Math.Pow(2, Preprocessing.Downsample);

            var av = new PointLocationStatsUtils(classNames, threshold, Preprocessing.Downsample);

            // A single-image list, so the result is this element's own precision. It is stored on
            // its LastTrainedObjects entry and later shown by GetElementStatistics.
            var allImages = new List<ObjectDetectionStatsUtils<LocationObject>.ImageObjects>
            {
                new ObjectDetectionStatsUtils<LocationObject>.ImageObjects
                {
                    GroundTruthObjects = groundTruth,
                    PredictedObjects = predicted
                }
            };

            LastTrainedObjects[index].MeanAveragePrecision = av.ComputeMeanAveragePrecision(allImages);
        }

        protected override AveragePrecisionResults ComputeOverallMeanAveragePrecision(IEnumerable<TrainingElement> elements)
        {
            var classNames = Classes.Select(c => c.Name).ToList();
            var threshold = FeatureSize * Math.Pow(2, Preprocessing.Downsample);

            var av = new PointLocationStatsUtils(classNames, threshold, Preprocessing.Downsample);

            // Elements absent from LastTrainedObjects are skipped, so the overall figure covers
            // only images from the last training.
            var allImages = elements
                .Select(el => LastTrainedObjects.FindIndex(o => o.Element == el))
                .Where(index => index > -1)
                .Select(index =>
                {
                    var groundTruth = LastTrainedObjects[index].Objects.Cast<LocationObject>().ToList();
                    var predicted = PredictedObjects[Elements.IndexOf(LastTrainedObjects[index].Element)].Objects.Cast<LocationObject>().ToList();
                    return new ObjectDetectionStatsUtils<LocationObject>.ImageObjects
                    {
                        GroundTruthObjects = groundTruth,
                        PredictedObjects = predicted
                    };
                }).ToList();

            return av.ComputeMeanAveragePrecision(allImages);
        }

        public override ElementStatistics GetElementStatistics(TrainingElement element)
        {
            var elementStats = new ObjectDetectionElementStatistics();

            // Returns empty statistics for an element that has no ground-truth entry.
            var index = ActualObjects.FindIndex(o => o.Element == element);
            if (index == -1)
                return elementStats;

            elementStats.Masks = ActualObjects[index].Objects;
            // Uses the ActualObjects position to pick predictions, so this relies on
            // PredictedObjects and ActualObjects sharing order.
            elementStats.Results = PredictedObjects[index].Objects;

            var lastTrainedInfo = LastTrainedObjects.FirstOrDefault(to => to.Element == element);
            // Per-image precision exists only once ComputeMeanAveragePrecision has run for an
            // element from the last training.
            if (lastTrainedInfo != null)
                elementStats.AveragePrecisionResults =
                    lastTrainedInfo.MeanAveragePrecision;
            elementStats.OverallAveragePrecisionResults = AveragePrecision;
            elementStats.Classes = TrainedClasses;
            return elementStats;
        }

        public override void ShowObjectInEditor(TrainingElement element, TrainingObject currentObject)
        {
        }

        public override void UpdateObject(TrainingElement element, TrainingObject @object, TrainingObjectData newData)
        {
            // Other data types are ignored. The cast assumes that the object passed along with
            // location data is a LocationObject.
            if (newData is LocationObjectData locData)
            {
                ((LocationObject)@object).Point = locData.Location;
            }
        }

        protected override TrainingObject CreateNewObject()
        {
            return new LocationObject();
        }

        public override AlgorithmSpecificSettings GetAlgorithmSpecificSettings()
        {
            return new PointLocalizationSpecificSettings
                { FeatureSize = FeatureSize, Downsample = Preprocessing.Downsample };
        }

        public override System.Drawing.Image RenderThumbnail(TrainingElement element, Region roi)
        {
            var result = base.RenderThumbnail(element, roi);
            // Scales from image to thumbnail. For example, a 1000-pixel-wide image with a
            // 100-pixel thumbnail gives 0.1, so a point at X 500 is drawn at X 50.
            var locationRatioX = (float)result.Width / element.ImageSize.Width;
            var locationRatioY = (float)result.Height / element.ImageSize.Height;

            using (var graphics = System.Drawing.Graphics.FromImage(result))
            {
                var index = Elements.IndexOf(element);
                foreach (var locationObject in ActualObjects[index].Objects.OfType<LocationObject>())
                {
                    using (var brush = new System.Drawing.SolidBrush(locationObject.Class.AsColor))
                    {
                        var x = locationObject.Point.X * locationRatioX;
                        var y = locationObject.Point.Y * locationRatioY;
                        // Offsetting by 2 centres the 4 by 4 dot on the point.
                        graphics.FillEllipse(brush, x - 2, y - 2, 4, 4);
                    }
                }
            }

            return result;
        }
        
        public override bool CheckTrainingPreconditions(ref TrainingElement problematicElement)
        {
            // The base checks run first; any failure there stops before the point checks.
            if (!base.CheckTrainingPreconditions(ref problematicElement))
                return false;

            foreach (var actualObject in ActualObjects)
            {
                TrainingElement trainingElement = actualObject.Element;
                // Each point is paired with its source object; the same order feeds both the ROI
                // test and the neighbour graph.
                var points = actualObject.Objects.OfType<LocationObject>().Select(i => new { point = new Point2D(i.Point.X, i.Point.Y), i }).ToList();

                using (var region = new Region())
                {
                    trainingElement.Roi.Render(trainingElement.ImageSize.Width, trainingElement.ImageSize.Height, region);
                    foreach (var p in points)
                    {
                        BravaRexKit.AVL.TestPointInRegion(p.point, region, out var inRegion);
                        // The first point outside the ROI stops training. That element is handed
                        // back through problematicElement.
                        if (!inRegion)
                        {
                            problematicElement = trainingElement;
                            Controller.ReportPreconditionProblem(
                                Translator.Tr("Points outside ROI"),
                                Translator.Tr("Some points on image {0} are located outside the ROI. Training cannot be started.",
                                    trainingElement.FriendlyFileName));
                            return false;
                        }
                    }

                    var neighbourIndices = new List<List<int>>();
                    var neighbourDistances = new List<List<float>>();
                    // The graph gives each point a list of neighbour indices and distances, which
                    // the loop below reads point by point.
                    BravaRexKit.AVL.CreatePointGraph(points.Select(p => p.point).ToList(), 1, 0, neighbourIndices, neighbourDistances);
                    
                    for (var i = 0; i < neighbourDistances.Count; i++)
                    {
                        // The Any check covers points without neighbours, such as the only point
                        // on an image. Any neighbour closer than 2 pixels counts as a duplicate;
                        // for example, (10,10) and (11,10) are 1 apart and stop training.
                        if (neighbourDistances[i].Any() && neighbourDistances[i].Min() < 2)
                        {
                            Controller.ReportPreconditionProblem(
                                Translator.Tr("Duplicated points"), Translator.Tr("Some points on image {0} are duplicated. Training cannot be started.",
                                    trainingElement.FriendlyFileName));
                            return false;
                        }
                    }
                }
            }

            if (FeatureSize > 64)
            {
                // The confirmation is skipped in automatic training. Choosing Cancel aborts
                // training; OK continues.
                if(!Controller.IsAutomaticTrainingEnabled && Controller.ShowMessageBox(Translator.Tr("Are you sure to use large Feature Size?"),
                           Translator.Tr("It will result in very long training and long inference."),
                               MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    return false;
            }
            return true;
        }

        public override void ExportElement(string destinationDirectory, TrainingElement element, bool removeHash)
        {
            // Copies the original image, not the preprocessed one. File.Copy without overwrite
            // throws if the target name already exists.
            File.Copy(element.FullPath, Path.Combine(destinationDirectory, element.GetExportedName(removeHash)));
        }

        internal void ExportElementPointsToCSVFile(TrainingElement element, string path, Func<TrainingClass, bool> classSelector, bool areImageNamesUnique)
        {
            var content = ExportPointsToCSVString(element, classSelector, areImageNamesUnique);
            File.WriteAllText(path, content);
        }

        private string ExportPointsToCSVString(TrainingElement element, Func<TrainingClass, bool> classSelector, bool areImageNamesUnique)
        {
            var content = new StringBuilder();

            var index = Elements.IndexOf(element);
            // Exports ground-truth points, reading ActualObjects at the element's position in
            // Elements.
            foreach (var locationObject in ActualObjects[index].Objects.OfType<LocationObject>())
            {
                // The selector lets callers export only some classes. OnBeforeImagesExported
                // passes one that accepts every class.
                if (classSelector(locationObject.Class))
                {
                    var csvEntry = new CSVEntry(element.GetExportedName(areImageNamesUnique), 
                        locationObject.Class.Name, locationObject.Point.X, locationObject.Point.Y);
                    content.AppendLine(csvEntry.Serialize());
                }
            }

            return content.ToString();
        }

        public void ImportImagesAndPoints(string path)
        {
            // Every line is parsed before anything is checked, so one malformed line throws from
            // Deserialize and nothing is imported.
            var csvLines = File.ReadAllLines(path);
            
            var entries = new List<CSVEntry>();
            int i = 0;
            foreach (var line in csvLines)
            {
                CSVEntry csvEntry = CSVEntry.Deserialize(line.Trim(), i);
                entries.Add(csvEntry);
                i++;
            }

            var classNames = Classes.Select(n => n.Name);
            // Any class name in the file that is not defined aborts the whole import after listing
            // the unknown names.
            var undefinedClasses = entries.Select(l => l.ClassName).Distinct().Except(classNames).ToList();
            if (undefinedClasses.Any())
            {
                var parameters = new MessageBoxParameters()
                {
                    Header = Translator.Tr("Could not import data"),
                    Message = Translator.Tr("The following classes do not exist:") + Environment.NewLine + string.Join(Environment.NewLine, undefinedClasses), 
                    Icon = MessageBoxIcon.Hand,
                    Buttons = MessageBoxButtons.OK
                };
                Controller.ShowMessageBox(parameters);
                return;
            }

            var basePath = Path.GetDirectoryName(path);
            // Image names are resolved against the CSV file's directory. Distinct ensures each
            // image is checked and imported once, however many points it has.
            var pathExistence = entries.Select(l => Path.Combine(basePath, l.FileName)).Distinct().Select(k => new { fullPath = k, exists = File.Exists(k) }).ToList();
            var anyImageIsMissing = pathExistence.Any(e => !e.exists);
            if (anyImageIsMissing)
            {
                var parameters = new MessageBoxParameters()
                {
                    Header = Translator.Tr("Do you want to continue without missing images?"),
                    Message = Translator.Tr("The following images were not found:") + Environment.NewLine + string.Join(Environment.NewLine, pathExistence.Where(e => !e.exists).Select(e => Path.GetFileName(e.fullPath))), 
                    Icon = MessageBoxIcon.Warning,
                    Buttons = MessageBoxButtons.OKCancel,
                    CustomOKText = Translator.Tr("C&ontinue")
                };
                
                // Cancel aborts; Continue imports only the images that exist.
                if (Controller.ShowMessageBox(parameters) == DialogResult.Cancel)
                    return;
            }

            var elementsWithPoints = new List<ImageWithPoints>();
            foreach (var pe in pathExistence.Where(f => f.exists))
            {
                var imageWithPoints = new ImageWithPoints(pe.fullPath);
                var fileName = Path.GetFileName(pe.fullPath);
                // Points are gathered by comparing the entry's file name with the image's file
                // name.
                foreach (var entry in entries.Where(l => l.FileName == fileName))
                {
                    imageWithPoints.PointsList.Add(
                        new ImageWithPoints.ClassPointPair(FindClassByName(entry.ClassName), new LocationObjectData(entry.X, entry.Y))
                    );
                }
                elementsWithPoints.Add(imageWithPoints);
            }
            
            // Images and their points go through the controller, which can end up in
            // ImportElementData. Thumbnails are refreshed afterwards so the new points appear on
            // them.
            Controller.AddImages(elementsWithPoints.Cast<IImageWithElementData>().ToList(), false);
            UpdateAllThumbnails();
        }

        internal void ImportElementPointsFromCSVFile(TrainingElement element, string path)
        {
            // All lines are validated before any point is added, so an unknown class or a bad line
            // leaves the element unchanged.
            var csvLines = File.ReadAllLines(path);
            var entries = new List<CSVEntry>();
            int i = 0;
            foreach (var line in csvLines)
            {
                var trimmedLine = line.Trim();
                CSVEntry csvEntry = CSVEntry.Deserialize(trimmedLine, i);
                if (Classes.All(c => c.Name != csvEntry.ClassName))
                {
                    // The exception is thrown before i is incremented, but the line number has
                    // already been passed to Deserialize.
                    throw new Exception(Translator.Tr("Unknown points class '{0}'.", csvEntry.ClassName));
                }
                
                entries.Add(csvEntry);
                i++;
            }

            var index = Elements.IndexOf(element);
            var actualObjects = ActualObjects[index];

            foreach (var csvEntry in entries)
            {
                var newLocation = new Location(csvEntry.X, csvEntry.Y);
                // Only a point at exactly the same location is treated as already present; nearby
                // points are still added.
                var isPointAlreadyPresent = actualObjects.Objects.OfType<LocationObject>().Any(p => p.Point == newLocation);
                if (!isPointAlreadyPresent)
                {
                    var locationObject = new LocationObject()
                    {
                        Point = newLocation,
                        Class = FindClassByName(csvEntry.ClassName)
                    };
                    actualObjects.Objects.Add(locationObject);
                }
            }
        }
        
        public override bool ImportElementData(TrainingElement element, IImageWithElementData associatedData,
            bool alreadyLoaded, ref List<string> errors, ref List<string> warnings, ref bool anyElementChanged)
        {
            // The base import runs first, even for data that is not ImageWithPoints.
            base.ImportElementData(element,associatedData, alreadyLoaded, ref errors, ref warnings, ref anyElementChanged);
            if(!(associatedData is ImageWithPoints elementWithPoints))
                return false;
            bool aNewPointWasTooNear = false;
            bool pointsUpdated = false;
            foreach (var tuple in elementWithPoints.PointsList)
            {
                var index = Elements.IndexOf(element);
                // Unlike the CSV import, this rejects any point too near an existing one, not only
                // exact matches. The rejected points are reported once, as a warning.
                if (ActualObjects[index].Objects.OfType<LocationObject>().Any(p => p.IsTooNear(tuple.Data.Location)))
                {
                    aNewPointWasTooNear = true;
                }
                else
                {
                    AddNewObject(element, tuple.Class, tuple.Data);
                    pointsUpdated = true;
                }
            }

            if (aNewPointWasTooNear)
            {
                warnings.Add(element.FriendlyFileName + ": " + Translator.Tr("Some points were skipped because were located too near to already added points."));
            }

            if (pointsUpdated)
            {
                UpdateThumbnail(element);
            }
            // Returns true only if at least one point was added; the thumbnail is redrawn only in
            // that case.
            return pointsUpdated;
        }
        
        public override void OnBeforeImagesExported(List<TrainingElement> elements, string path, bool areImageNamesUnique)
        {
            var content = new StringBuilder();
            foreach (var element in elements)
            {
                content.Append(ExportPointsToCSVString(element, t=>true, areImageNamesUnique));
            }
            
            // The points of all exported elements go into one points.csv beside the images,
            // replacing any existing file.
            File.WriteAllText(Path.Combine(path, "points.csv"), content.ToString());
        }


        /// <summary>
        /// One point per CSV line, in the form "file";"class";X;Y with integer pixel coordinates.
        /// </summary>
        internal class CSVEntry
        {
            public string FileName { get; set; }

            public string ClassName { get; private set; }

            public int X { get; private set; }

            public int Y { get; private set; }

            public CSVEntry()
            {
            }

            public CSVEntry(string fileName, string className, int x, int y)
            {
                FileName = fileName;
                ClassName = className;
                X = x;
                Y = y;
            }

            public string Serialize()
            {
                // For example, file a.png, class Pin, X 10 and Y 20 gives "a.png";"Pin";10;20.
                return $"\"{FileName}\";\"{ClassName}\";{X};{Y}";
            }

            private static string UnescapeString(string s)
            {
                // Strips at most one leading and one trailing quote. For example, "\"a.png\""
                // becomes a.png, and an unquoted name is returned unchanged apart from trimming.
                var result = s.Trim();

                if (result.StartsWith("\""))
                    result = result.Substring(1);
                if (result.EndsWith("\""))
                    result = result.Substring(0, result.Length - 1);

                return result;
            }

            public static CSVEntry Deserialize(string line, int lineNo)
            {
                var result = new CSVEntry();
                // Splitting is plain, so a name containing a semicolon yields more than four parts
                // and the line is rejected. An empty line yields one part and is also rejected.
                var parts = line.Trim().Split(';');
                if (parts.Length != 4)
                    throw new Exception(Translator.Tr($"Unable to parse line: {lineNo}"));

                // Coordinates must be integers; a value such as 10.5 fails TryParse and throws
                // with the line number.
                if (!int.TryParse(parts[2].Trim(), out var x))
                    throw new Exception(Translator.Tr("Invalid X value. Line: {0}", lineNo));
                if (!int.TryParse(parts[3].Trim(), out var y))
                    throw new Exception(Translator.Tr("Invalid Y value. Line: {0}", lineNo));

                result.FileName = UnescapeString(parts[0]);
                result.ClassName = UnescapeString(parts[1]);
                result.X = x;
                result.Y = y;

                return result;
            }
        }

        internal override IImageWithElementData[] ImportAnnotations(List<IShapesSet> shapesSets, string fileName)
        {
            // All shape sets for one image are collected into a single ImageWithPoints.
            var i = new ImageWithPoints(fileName);
            foreach (var shapesSet in shapesSets)
            {
                var c = FindClassByName(shapesSet.ClassName);
                foreach (var zillinSegmentation in shapesSet.Shapes)
                {
                    var pp = zillinSegmentation.GetPoint();
                    // The casts truncate toward zero. For example, 12.7 becomes 12.
                    var o = new LocationObjectData((int)pp.X, (int)pp.Y);
                    var cp = new ImageWithPoints.ClassPointPair(c, o);
                    i.PointsList.Add(cp);
                }
            }
            return new ImageWithPoints[]{i};
        }

        internal override bool IsShapeCompatible(IImportedShape s)
        {
            // Only shapes whose compatibility flags include Point are accepted.
            return s.ShapeCompatibility.HasFlag(ShapeCompatibility.Point);
        }

        internal override void ExportAnnotations(TrainingElement element, List<IAnnotation> zillinAnnotations)
        {
            // Cleared first so the caller's list holds at most this element's single annotation.
            // It stays empty when the element has no ground-truth entry.
            zillinAnnotations.Clear();
            var index = ActualObjects.FindIndex(o => o.Element == element);
            if (index == -1)
                return;

            var zillinAnnotation = new ZillinAnnotation();

            // Points are grouped in Classes order. A point whose class name matches no current
            // class is not exported.
            foreach (var classIt in Classes)
            {
                var currentClass = classIt;
                var objects = ActualObjects[index].Objects.OfType<LocationObject>().Where(l => l.Class.Name == currentClass.Name).ToList();

                var locations = objects.Select(l => l.Point).ToList();
                foreach (var location in locations)
                {
                    var zillinSegmentation = new ZillinSegmentation();
                    zillinSegmentation.ClassName = currentClass.Name;
                    zillinSegmentation.Selection = TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes.ShapesFactory.SerializeToString(location);
                    zillinAnnotation.Segmentation.Add(zillinSegmentation);
                }
            }

            zillinAnnotations.Add(zillinAnnotation);
        }

        public override void AppendSolutionRequest(XmlElement root)
        {
            base.AppendSolutionRequest(root);
            // Added after the base request content, for every solve request.
            root.AddNode("Overlap", "true");
            root.AddNode("MinDetectionScore", "0.5");
        }

        protected override void InitTrainingElement(TrainingElement element)
        {
            // Gives each new element statistics specific to point localization.
            element.Statistics = new PointLocalizationElementConfigStatistics();
        }
    }
}

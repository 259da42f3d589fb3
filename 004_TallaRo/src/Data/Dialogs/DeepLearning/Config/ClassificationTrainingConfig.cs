/*
 * Implements the object-classification variant of a training configuration, where each element
 * carries one actual class, one predicted class and one class it was trained with. Export writes
 * one folder per class containing the copied images and a rois.csv, plus an export.index.xml at
 * the root that lists them, and the CSV and index importers read that same layout back.
 * OnBeforeImagesExported writes the CSV and index files before ExportElement copies the images.
 * For persistence, ConvertReferencesToKeys turns class objects into names before saving, and
 * ConvertKeysToReferences rebuilds the objects after loading. Solver answers become per-class
 * confidences and a prediction, which then feed the confusion-matrix, accuracy and entropy
 * statistics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using TallaRo.Data.Dialogs.DeepLearning.Importers;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;
using BravaRex;
using BravaRexKit;
using Common;
using ZENLEVIO.Forms;
using Newtonsoft.Json;
using Size = BravaRex.Size;
using Image = BravaRex.Image;
using Region = BravaRex.Region;
using Path = System.IO.Path;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using ThumbnailManager;
using TallaRo.Data.Dialogs.DeepLearning.Config.Classification;
using Box = BravaRex.Box;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    /// <summary>
    /// The root element name is used when the configuration is serialized with XmlSerializer.
    /// </summary>
    [XmlRoot("Configuration")]
    public class ClassificationTrainingConfig : TrainingConfig
    {
        /// <summary>
        /// Sent with every solution request by AppendSolutionRequest; bool.ToString writes it as
        /// "True".
        /// </summary>
        const bool CreateRelevanceHeatmap = true;

        public override string EditorName => Translator.Tr("Object Classification");
        /// <summary>
        /// Written unchanged into the NetworkDepth node of the training request.
        /// </summary>
        public int NetworkDepth { get; set; } = 3;
        public int DetailLevel { get; set; } = 1;

        /// <summary>
        /// Runs after the base constructor, so StoppingConditions already exists and only its
        /// target validation score is overridden here.
        /// </summary>
        public ClassificationTrainingConfig() : base()
        {
            StoppingConditions.TargetValidationScore = 0.999f;
        }

        protected override void PrepareDeploy() { }

        /// <summary>
        /// Each deployed element gets a cropped and preprocessed image produced from the current
        /// Preprocessing and CustomParameters.
        /// </summary>
        protected override void DeployElement(TrainingElement element)
        {
            ImageHelpers.SaveCroppedPreprocessedImage(element, Preprocessing, CustomParameters);
        }

        /// <summary>
        /// Images are copied into a subfolder named after the element's actual class, which matches
        /// the folder layout that OnBeforeImagesExported indexes.
        /// </summary>
        public override void ExportElement(string destinationDirectory, TrainingElement element, bool removeHash)
        {
            base.ExportElement(destinationDirectory, element, removeHash);

            //for classification, images are put in their calss folders
            var targetDirectory = Path.Combine(destinationDirectory, element.ActualClass.Name);
            // Directory.CreateDirectory does nothing when the folder already exists, so repeated
            // exports into the same tree are fine.
            Directory.CreateDirectory(targetDirectory); // create directory if it does not exist

            var targetPath = Path.Combine(targetDirectory, element.GetExportedName(removeHash));

            // File.Copy without an overwrite flag throws if the target exists. An element with a
            // non-empty PhonyId whose file was already copied is therefore skipped instead of
            // copied again.
            if (File.Exists(targetPath) && !String.IsNullOrEmpty(element.PhonyId))
                return;

            File.Copy(element.FullPath, targetPath);
        }

        /// <summary>
        /// Runs once before any image is copied. For each class it creates the class folder, writes
        /// a rois.csv with one line per element of that class, and records the class in
        /// export.index.xml.
        /// </summary>
        public override void OnBeforeImagesExported(List<TrainingElement> elements, string path, bool areImageNamesUnique)
        {
            //This is done before exporting all images.
            //We need to write rois file finally - that's why this strategy is used.

            var classesToConsider = new List<TrainingClass>();
            classesToConsider.AddRange(Classes);
            // The None pseudo-class gets its own folder only when at least one element is
            // unlabeled, so a normal export has no empty folder for it.
            if (elements.Any(e => e.ActualClass == TrainingClass.None))
                classesToConsider.Add(TrainingClass.None);

            var xmlDocument = new XmlDocument();
            var exportNode = xmlDocument.CreateNode(XmlNodeType.Element, "Export",  "");
            xmlDocument.AppendChild(exportNode);

            foreach (var c in classesToConsider)
            {
                var directory = Path.Combine(path, c.Name);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                var extractPath = Path.Combine(directory, "rois.csv");

                var stringBuilder = new StringBuilder();

                foreach (var e in elements.Where(e => e.ActualClass == c))
                {
                    Rectangle2D roiRectangle;
                    // Any ROI that is not a rectangle is exported as the whole image, e.g. a
                    // 640x480 image becomes X=0, Y=0, Angle=0, Width=640, Height=480.
                    if (e.Roi.CurrentType != RoiShape.Type.Rectangle)
                        roiRectangle = new Rectangle2D(0, 0, 0, e.ImageSize.Width, e.ImageSize.Height);
                    else
                        roiRectangle = e.Roi.Rectangle;

                    // Produces lines like "a.png", 10, 20, 0, 100, 50. Format uses the invariant
                    // culture so decimals use '.', which keeps them apart from the comma separator
                    // that ImportFromCsv splits on. The spaces after commas are accepted because
                    // NumberStyles.Float allows surrounding whitespace.
                    stringBuilder.AppendLine("\"" + e.GetExportedName(areImageNamesUnique) + "\", " + Format(roiRectangle.X) + ", " + Format(roiRectangle.Y) + ", " + Format(roiRectangle.Angle) + ", " + Format(roiRectangle.Width) + ", " + Format(roiRectangle.Height));
                }

                var classNode = xmlDocument.CreateNode(XmlNodeType.Element, "Class", "");
                var classAttribute = xmlDocument.CreateAttribute("name");
                classAttribute.Value = c.Name;
                classNode.Attributes.Append(classAttribute);

                var indexAttribute = xmlDocument.CreateAttribute("index");
                // The index path is relative (class name plus rois.csv), and ImportFromIndexFile
                // resolves it against the directory of the index file itself.
                indexAttribute.Value = Path.Combine(c.Name, "rois.csv");
                classNode.Attributes.Append(indexAttribute);

                exportNode.AppendChild(classNode);

                // A class with no elements still gets a rois.csv, which is empty.
                File.WriteAllText(extractPath, stringBuilder.ToString());
            }

            // The index is saved only after every class node has been added.
            xmlDocument.Save(Path.Combine(path, "export.index.xml"));
        }

        public override PropertyFacade GetPropertiesFacade()
        {
            return new ClassificationTrainingConfigFacade(this);
        }

        /// <summary>
        /// Builds the XML that describes a training run: network settings, augmentation and
        /// preprocessing sections, the class names, and the training samples.
        /// </summary>
        protected override XmlDocument SerializeTrainingRequest()
        {
            var document = new XmlDocument();
            var configuration = document.CreateElement("Configuration");
            var augmentationsNode = document.CreateElement("Augmentations");
            var preprocessingNode = document.CreateElement("Preprocessing");

            document.AppendChild(configuration);
            configuration.AppendChild(augmentationsNode);
            configuration.AppendChild(preprocessingNode);

            configuration.AddNode("NetworkDepth", NetworkDepth);
            configuration.AddNode("DetailLevel", DetailLevel);
            // When no maximum iteration count is set, the large sentinel from StoppingConditions
            // is sent so that the epoch value is never empty.
            configuration.AddNode("Epochs", StoppingConditions.MaximumIterationCount ?? StoppingConditions.LARGE_NUMBER_OF_ITERATIONS);
            configuration.AddNode("NetworkType", "ClassifyObject");
            configuration.AddNode("ImageWidth", ImageWidth);
            configuration.AddNode("ImageHeight", ImageHeight);

            Augmentations.Serialize(augmentationsNode);
            Preprocessing.Serialize(preprocessingNode);

            // Classes are listed by name only, in the order of the Classes collection.
            var classesNode = configuration.AddNode("Classes");
            foreach(var cls in Classes)
            {
                var classNode = classesNode.AddNode("Class");
                classNode.AddNode("Name", cls.Name);
            }
            configuration.AppendChild(classesNode);

            var samplesNode = configuration.AddNode("Samples");
            // Only elements in the Training set become samples. Each sample refers to its class by
            // name and to the image at PreprocessedPath rather than the original file.
            foreach (var element in Elements.Where(i => i.TypeOfSet == TypeOfSet.Training))
            {
                var sampleNode = samplesNode.AddNode("Sample");
                sampleNode.AddNode("TypeOfSet", element.TypeOfSet.ToString());
                sampleNode.AddNode("Class", element.ActualClass.Name);
                sampleNode.AddNode("Image", element.PreprocessedPath);
            }

            // The heatmap range values are fixed constants and do not depend on any configuration
            // property.
            var defaultDataNode = document.CreateElement("DefaultData");
            configuration.AppendChild(defaultDataNode);

            defaultDataNode.AddNode("HeatMapMinimum", 150);
            defaultDataNode.AddNode("HeatMapMiddle", 202);
            defaultDataNode.AddNode("HeatMapMaximum", 255);
            
            return document;
        }

        /// <summary>
        /// Two classes are created because CheckTrainingPreconditions rejects configurations with
        /// fewer than two.
        /// </summary>
        public override void CreateDefaultData()
        {
            TrainingClass class1 = new TrainingClass
            {
                Name = "Class1",
                Color = new Pixel(TrainingClass.SuggestedColors[0])
            };
            TrainingClass class2 = new TrainingClass
            {
                Name = "Class2",
                Color = new Pixel(TrainingClass.SuggestedColors[1])
            };
            Classes.Add(class1);
            Classes.Add(class2);
        }

        /// <summary>
        /// Runs after loading and turns the stored class names back into class objects. If any of
        /// an element's confidences names a class that is missing from TrainedClasses, all of that
        /// element's confidences are discarded.
        /// </summary>
        internal override void ConvertKeysToReferences()
        {
            base.ConvertKeysToReferences();
            foreach (var element in Elements)
            {
                foreach (var confidence in element.Confidences)
                {
                    confidence.Class = TrainedClasses.FirstOrDefault(_ => _.Name == confidence.ClassName);
                    if (confidence.Class == null)
                    {
                        // Breaking right after Clear ends the loop before the emptied collection
                        // is enumerated again.
                        element.Confidences.Clear();
                        break;
                    }
                }

                // Actual class may be changed by user - this means that this class may not actually exist.
                element.ActualClass = FindClassByName(element.ActualClassName);
                // A label naming a class that no longer exists becomes None with an empty name, so
                // the element counts as unlabeled.
                if (element.ActualClass == null)
                {
                    element.ActualClass = TrainingClass.None;
                    element.ActualClassName = "";
                }

                // Predicted and trained classes are looked up among TrainedClasses, the snapshot
                // taken at training time, rather than among the current Classes.
                element.Predicted = FindTrainedClassByName(element.PredictedClassName);
                if (element.Predicted == null)
                {
                    element.Predicted = TrainingClass.None;
                    element.PredictedClassName = "";
                }

                element.TrainedClass = FindTrainedClassByName(element.TrainedClassName);
                if (element.TrainedClass == null)
                {
                    element.TrainedClass = TrainingClass.None;
                    element.TrainedClassName = "";
                }
            }
        }

        /// <summary>
        /// Runs before saving. The actual class is stored by its Key, while the predicted and
        /// trained classes are stored by Name, with an empty string when the reference is null.
        /// </summary>
        protected override void ConvertReferencesToKeys()
        {
            base.ConvertReferencesToKeys();
            foreach (var element in Elements)
            {
                foreach (var confidence in element.Confidences)
                    confidence.ClassName = confidence.Class.Name;
                element.ActualClassName = element.ActualClass.Key;
                element.PredictedClassName = element.Predicted?.Name ?? "";
                element.TrainedClassName = element.TrainedClass?.Name ?? "";
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: base checks, at least two classes, at
        /// least two training samples per class, and no unlabeled training element. For example,
        /// with classes A and B having 3 and 1 training samples, the check fails on B.
        /// </summary>
        public override bool CheckTrainingPreconditions(ref TrainingElement problematicElement)
        {
            if (!base.CheckTrainingPreconditions(ref problematicElement))
                return false;

            if (Classes.Count < 2)
            {
                Controller.ReportPreconditionProblem(Translator.Tr("Not enough training classes"), Translator.Tr("At least two classes are needed to perform training."));
                return false;
            }

            foreach (var configClass in Classes)
            {
                // Only Training-set elements count, so test or validation samples do not satisfy
                // the two-sample minimum.
                if (Elements.Where(i => i.TypeOfSet == TypeOfSet.Training).Count(c => c.ActualClass == configClass) < 2)
                {
                    Controller.ReportPreconditionProblem(Translator.Tr("Missing class samples"), Translator.Tr("To perform training, class '{0}' must have at least 2 training samples.", configClass.Name));
                    return false;
                }
            }

            // Only this check assigns problematicElement, so the caller can point at the first
            // unlabeled training image.
            problematicElement = Elements.Where(i => i.TypeOfSet == TypeOfSet.Training).FirstOrDefault(c => ReferenceEquals(c.ActualClass, TrainingClass.None));
            if (problematicElement != null)
            {
                Controller.ReportPreconditionProblem(Translator.Tr("Missing class labeling"), Translator.Tr("Some training images do not have any class set."));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The per-element view shares the element's Confidences list instead of copying it.
        /// </summary>
        public override ElementStatistics GetElementStatistics(TrainingElement element)
        {
            return new ClassificationElementStatistics()
            {
                Classes = TrainedClasses.ToList(),
                Element = element,
                Entropy = element.Entropy,
                Confidences = element.Confidences
            };
        }

        public override GeneralStatistics GetGeneralStatistics()
        {
            return ComputeStatistics(Controller.FilteredElements);
        }

        /// <summary>
        /// Turns the probability and colour grids from ComputeProbabilities into confusion-matrix
        /// cells. Rows are predicted classes and columns are trained classes, both in
        /// TrainedClasses order.
        /// </summary>
        ClassificationGeneralStatistics ComputeStatistics(IEnumerable<TrainingElement> elements)
        {
            List<List<float>> lists;
            List<List<float>> colors;
            float? accuracy;
            float? averageEntropy;

            ComputeProbabilities(elements, out lists, out colors, out accuracy, out averageEntropy);

            List<List<ConfusionMatrixControl.Cell>> cells = new List<List<ConfusionMatrixControl.Cell>>();
            for (var row = 0; row < lists.Count; ++row)
            {
                var rowCells = new List<ConfusionMatrixControl.Cell>();
                for(var column = 0; column < lists[row].Count; ++column)
                {
                    var cell = new ConfusionMatrixControl.Cell(lists[row][column], colors[row][column]);
                    rowCells.Add(cell);
                }
                cells.Add(rowCells);
            }

            return new ClassificationGeneralStatistics
            {
                Classes = TrainedClasses.Select(c => c.Name).ToList(),
                Cells = cells,
                Accuracy = accuracy,
                AverageEntropy = averageEntropy
            };
        }

        /// <summary>
        /// Builds an N×N count grid, where N is the number of trained classes, and a matching
        /// colour grid, then computes accuracy and average entropy. Accuracy is null when no
        /// element has both a prediction and a trained class. Average entropy is null when no
        /// element has an entropy value.
        /// </summary>
        internal void ComputeProbabilities(IEnumerable<TrainingElement> elements, out List<List<float>> lists, out List<List<float>> colors, out float? accuracy, out float? averageEntropy)
        {
            lists = new List<List<float>>();
            colors = new List<List<float>>();
            accuracy = null;
            averageEntropy = null;
            foreach(var t1 in TrainedClasses)
            {
                // Every row starts as N zeros, so both grids are square before any element is
                // counted.
                var countRow = TrainedClasses.Select(t2 => 0f).ToList();
                var colorRow = TrainedClasses.Select(t2 => 0f).ToList();
                lists.Add(countRow);
                colors.Add(colorRow);
            }

            var elementsForCell = new int[TrainedClasses.Count];
            var goodClassifications = 0;
            var badClassifications = 0;

            foreach (var element in elements)
            {
                // Elements without a prediction or without a trained class are left out of the
                // matrix and the accuracy, but they can still contribute to the average entropy
                // below.
                if (ReferenceEquals(element.Predicted, TrainingClass.None) || element.Predicted == null || ReferenceEquals(element.TrainedClass, TrainingClass.None) || element.TrainedClass == null)
                    continue;
                var trainedIndex = TrainedClasses.IndexOf(element.TrainedClass);
                var predictedIndex = TrainedClasses.IndexOf(element.Predicted);

                // The grid is indexed [predicted][trained], and elementsForCell keeps the total
                // for each predicted row.
                lists[predictedIndex][trainedIndex] += 1;
                elementsForCell[predictedIndex]++;

                // A classification is correct only when the predicted and trained class are the
                // same object, not merely when their names match.
                if (ReferenceEquals(element.TrainedClass, element.Predicted))
                    goodClassifications++;
                else
                    badClassifications++;
            }

            for (var classIndex = 0; classIndex < TrainedClasses.Count; classIndex++)
            {
                if (elementsForCell[classIndex] > 0)
                {
                    for (var otherClassIndex = 0; otherClassIndex < lists[classIndex].Count; otherClassIndex++)
                    {
                        float probability = lists[classIndex][otherClassIndex];
                        // A non-zero cell is mapped to the range 0.5–1 according to its share of
                        // the row, and zero cells stay 0. For example, 3 of 4 predictions in a row
                        // gives 3*0.5/4+0.5 = 0.875.
                        colors[classIndex][otherClassIndex] = probability > 0 ? probability * .5f / elementsForCell[classIndex] + 0.5f : 0f;
                    }
                }
            }

            if (goodClassifications + badClassifications > 0)
                accuracy = (float)goodClassifications / (goodClassifications + badClassifications);

            // The entropy average is taken over every passed element that has an entropy, whether
            // or not it was counted in the matrix.
            var allEntropies = elements.Where(i => i.Entropy != null).Select(j => j.Entropy.Value).ToList();
            if (allEntropies.Any())
                averageEntropy = allEntropies.Average();
        }

        /// <summary>
        /// Chooses the importer by file extension, case-insensitively. Elements from a single CSV
        /// come in as unlabeled (None), while an index XML assigns the class of each listed CSV.
        /// Parser errors are rethrown with a prefix that names the format.
        /// </summary>
        internal void ImportFromFiles(string path)
        {
            string fileExtension = Path.GetExtension(path).ToLowerInvariant();

            if (!File.Exists(path))
                throw new Exception("File does not exist.");

            if (fileExtension == ".csv")
            {
                try
                {
                    var importedElements = ImportFromCsv(path, TrainingClass.None);
                    Controller.AddImages(importedElements, false);
                }
                catch (Exception ex)
                {
                    throw new Exception("Unable to parse CSV file: " + ex.Message);
                }
            }
            else if (fileExtension == ".xml")
            {
                try
                {
                    ImportFromIndexFile(path);
                }
                catch (Exception ex)
                {
                    throw new Exception("Unable to parse index XML: " + ex.Message);
                }
            }
            else
                throw new Exception("Invalid file format");
        }

        /// <summary>
        /// Every Class node is validated before any CSV is read. The first empty name, missing CSV
        /// or unknown class shows a message box and returns, so an invalid entry prevents all
        /// images in the index from being added.
        /// </summary>
        void ImportFromIndexFile(string path)
        {
            var document = new XmlDocument();
            document.Load(path);
            // The "//Class" XPath matches Class elements at any depth of the index document.
            var nodes = document.SelectNodes("//Class");
            var directory = Path.GetDirectoryName(path);

            var list = new List<Tuple<string, TrainingClass>>();

            foreach (XmlNode node in nodes)
            {
                var className = node.Attributes["name"].Value;
                if (String.IsNullOrEmpty(className))
                {
                    MessageBoxParameters parameters = new MessageBoxParameters();
                    parameters.Icon = MessageBoxIcon.Error;
                    parameters.Header = Translator.Tr("Class name cannot be empty");
                    Controller.ShowMessageBox(parameters);
                    return;
                }

                var filePath = node.Attributes["index"].Value;
                var combinedPath = Path.Combine(directory, filePath);

                if (!File.Exists(combinedPath))
                {
                    MessageBoxParameters parameters = new MessageBoxParameters();
                    parameters.Icon = MessageBoxIcon.Error;
                    parameters.Header = Translator.Tr("CSV file does not exist");
                    parameters.Message = Translator.Tr("Please correct path for file '" + filePath + "' in " + path + ".");
                    Controller.ShowMessageBox(parameters);
                    return;
                }

                var allClasses = Classes.ToList();
                // None is included so that the folder written for unlabeled elements by
                // OnBeforeImagesExported can be matched on import.
                allClasses.Add(TrainingClass.None);
                var trainingClass = allClasses.FirstOrDefault(c => c.Name == className);

                if (trainingClass == null)
                {
                    MessageBoxParameters parameters = new MessageBoxParameters();
                    parameters.Icon = MessageBoxIcon.Error;
                    parameters.Header = Translator.Tr("Cannot import data for not existing class");
                    parameters.Message = Translator.Tr("Create class '" + className + "' before importing the data.");
                    Controller.ShowMessageBox(parameters);
                    return;
                }

                list.Add(Tuple.Create(combinedPath, trainingClass));
            }

            var importedElements = new List<IImageWithElementData>();

            foreach (var tuple in list)
            {
                var newElements = ImportFromCsv(tuple.Item1, tuple.Item2);
                importedElements.AddRange(newElements);
            }

            // All classes' images are added in a single call after every CSV has parsed.
            Controller.AddImages(importedElements, false);
        }

        /// <summary>
        /// Parses every line first, so any syntax error throws before an element is created, and
        /// then builds one element per line with the given class and a rectangle ROI. Each line
        /// needs exactly six comma-separated fields, so even a blank line throws.
        /// </summary>
        List<IImageWithElementData> ImportFromCsv(string path, TrainingClass elementClass)
        {
            string filePath = path;

            var lines = File.ReadAllLines(filePath);
            int lineNo = 0;

            var list = new List<Tuple<string, Rectangle2D>>();

            foreach (string line in lines)
            {
                ++lineNo;
                string[] parts = line.Split(',');

                if (parts.Length != 6)
                    throw new Exception($"Invalid syntax in file {filePath} on line {lineNo}");

                string filename = parts[0];
                // Surrounding quotes are removed only when both are present, which matches the
                // quoted names that the exporter writes.
                if (filename.StartsWith("\"") && filename.EndsWith("\""))
                    filename = filename.Substring(1, filename.Length - 2);

                float x;
                float y;
                float angle;
                float sizeX;
                float sizeY;

                ParseFloat(1, out x);
                ParseFloat(2, out y);
                ParseFloat(3, out angle);
                ParseFloat(4, out sizeX);
                ParseFloat(5, out sizeY);

                list.Add(Tuple.Create(filename, new Rectangle2D(x, y, angle, sizeX, sizeY)));

                // The local function reads the current line's parts and lineNo, so error messages
                // report the field index and line. Parsing uses the invariant culture to match
                // Format.
                void ParseFloat(int index, out float result)
                {
                    if (!float.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                        throw new Exception($"Invalid parameter {index} in file {filePath} on line {lineNo}");
                }
            }

            var importedElements = new List<IImageWithElementData>();

            foreach (var tuple in list)
            {
                // Image names are resolved relative to the CSV's folder; Path.Combine returns the
                // second path unchanged when it is rooted.
                var importedData = new ImageWithClassAndRoi(Path.Combine(Path.GetDirectoryName(filePath), tuple.Item1));
                var roi = new RoiShape(tuple.Item2);
                importedData.Roi = roi;
                importedData.Class = elementClass;
                importedElements.Add(importedData);
            }

            return importedElements;
        }

        /// <summary>
        /// Returns null when the element's Statistics is not the classification type.
        /// </summary>
        ClassificationElementConfigStatistics GetStats(TrainingElement e)
        {
            return e.Statistics as ClassificationElementConfigStatistics;
        }

        /// <summary>
        /// Picks the confidence with the highest value as the prediction and stores that value as
        /// the score. Because the comparison is strict, the first class wins a tie: A 0.2, B 0.7, C
        /// 0.7 gives B. With no confidences, the prediction and score are left as they were.
        /// </summary>
        void UpdateElementClasses(TrainingElement element)
        {
            float? max = null;
            TrainingClass maxClass = null;

            var stats = GetStats(element);

            foreach (var confidence in element.Confidences)
            {
                float value = confidence.Value;
                if (max == null || max.Value < value)
                {
                    max = value;
                    maxClass = confidence.Class;
                }
            }

            if (maxClass == null)
            {
                return;
            }

            element.Predicted = maxClass;
            stats.Score = max.Value;
        }

        /// <summary>
        /// Each solved element's prediction is derived from the confidences that
        /// ParseSolvingResults has already stored.
        /// </summary>
        public override void UpdateAfterSolving(List<TrainingElement> trainingElements)
        {
            foreach (var element in trainingElements)
                UpdateElementClasses(element);
        }

        /// <summary>
        /// Builds a tooltip with score, entropy, actual class and result. It starts with an empty
        /// line, and any missing value is shown as "Not classified yet."
        /// </summary>
        public override string GetElementTipDetails(TrainingElement element)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();
            var stats = GetStats(element);
            if (stats != null)
            {
                if (stats.Score != null)
                    sb.AppendLine(Translator.Tr("Score: {0:F3}", stats.Score.Value));
                else
                    sb.AppendLine(Translator.Tr("Score: Not classified yet."));
            }
            else
                sb.AppendLine(Translator.Tr("Score: Not classified yet."));

            if(element.Entropy != null)
                sb.AppendLine(Translator.Tr("Entropy: {0:F3}", element.Entropy.Value));
            else
                sb.AppendLine(Translator.Tr("Entropy: Not classified yet."));

            sb.AppendLine(Translator.Tr("Class: ") + element.ActualClass.Name);
            if (element.Predicted != null)
                sb.AppendLine(Translator.Tr("Result: ") + element.Predicted.Name);
            else
                sb.AppendLine(Translator.Tr("Result: Not classified yet."));

            return sb.ToString();
        }

        /// <summary>
        /// Resets the confidences, prediction, score and entropy of every element, since those
        /// results were computed for the previous class set.
        /// </summary>
        void CleanProbabilities()
        {
            foreach (var element in Elements)
            {
                var stats = GetStats(element);
                element.Confidences.Clear();
                element.Predicted = null;
                stats.Score = null;
                element.Entropy = null;
            }
        }

        public override void ChangeClassColor(TrainingClass trainingClass, Pixel pixel)
        {
            base.ChangeClassColor(trainingClass, pixel);
            Controller.UpdateCurrentView();
        }

        public override void RenameClass(TrainingClass @class, string newName)
        {
            base.RenameClass(@class, newName);
            Controller.UpdateCurrentView();
        }

        /// <summary>
        /// Results are cleared before the class is removed, and then the view is refreshed.
        /// </summary>
        public override void RemoveClass(TrainingClass _class)
        {
            CleanProbabilities();
            base.RemoveClass(_class);
            Controller.UpdateCurrentView();
        }

        public override void AddClass(TrainingClass _class)
        {
            CleanProbabilities();
            base.AddClass(_class);
        }

        /// <summary>
        /// Keeps only confidences whose class name matches a trained class and drops the others. An
        /// answer with no confidences leaves the element's previous results and entropy untouched.
        /// </summary>
        internal override void ParseSolvingResults(TrainingElement element, SolutionRequestAnswer requestAnswer, SolutionResultData solutionResult)
        {
            if (!solutionResult.Answer.Confidences.Any())
                return;

            var confidences = new List<Confidence>();

            foreach (var confidence in solutionResult.Answer.Confidences)
            {
                var trainingClass = TrainedClasses.FirstOrDefault(c => c.Name == confidence.Class);
                if (trainingClass == null)
                    continue;

                confidences.Add(new Confidence(trainingClass, confidence.Value));
            }

            element.Confidences = confidences;
            element.Entropy = solutionResult.Answer.Entropy;
        }

        public override ScoreType ScoreType => ScoreType.Accuracy;

        public override bool DifferentImageSizesAllowed => true;

        public override bool DuplicatedImagesAllowed => true;

        /// <summary>
        /// The percent unit matches ComputeScore, which returns a value in the range 0–100.
        /// </summary>
        public override string AutomaticTrainingScore => Translator.Tr("Accuracy") + " [%]";

        public override string AutomaticTrainingScoreDescription => Translator.Tr("Ratio of correct classification to all cases.");
        
        /// <summary>
        /// Adds three filters to the base filters. An incorrect classification compares class
        /// names, not objects, and ignores unlabeled elements.
        /// </summary>
        public override void InitFilters()
        {
            base.InitFilters();
            elementFilters.Add(new ElementFilter(Translator.Tr("Incorrect classification"), "incorrect", element => element.Predicted != null && !ReferenceEquals(element.ActualClass, TrainingClass.None) && element.ActualClass.Name != element.Predicted.Name));
            // Score is nullable, and a lifted comparison with null is false, so unclassified
            // elements never match the confidence filters.
            elementFilters.Add(new ElementFilter(Translator.Tr("Confidence less than 90%"), "less90", element => GetStats(element).Score < 0.90f));
            elementFilters.Add(new ElementFilter(Translator.Tr("Confidence less than 70%"), "less70", element => GetStats(element).Score < 0.70f));
        }

        /// <summary>
        /// Each element has exactly one heatmap. Its path is built from the element and its
        /// PhonyId, and the image or class index is ignored.
        /// </summary>
        public override int HeatmapsCount => 1;

        protected override int HeatmapMinThreshold => 150;

        protected override IEnumerable<string> EnumerateHeatmapLocations(TrainingElement element)
        {
            yield return HeatmapLocation(element, 0);
        }

        public override string HeatmapLocation(TrainingElement element, int imageIndex)
        {
            return BuildHeatmapPath(element, element.PhonyId, true);
        }

        /// <summary>
        /// Checks only whether the heatmap file exists on disk.
        /// </summary>
        public override bool HasHeatmap(TrainingElement element, int classIndex)
        {
            if(element == null)
                return false;
            return File.Exists(HeatmapLocation(element, classIndex));
        }

        /// <summary>
        /// Unlike GetRawHeatmap, this method colorizes the loaded image when it is grayscale.
        /// </summary>
        public override Image GetHeatmap(TrainingElement element, int classIndex)
        {
            if(element == null)
                return null;
            string path = HeatmapLocation(element, classIndex);
            Image image = Controller.LoadImage(path);
            ColorizeHeatmapIfGrayscale(ref image, element);
            return image;
        }

        public override Image GetRawHeatmap(TrainingElement element, int classIndex)
        {
            string path = HeatmapLocation(element, classIndex);
            return Controller.LoadImage(path);
        }

        /// <summary>
        /// Colorizing uses this configuration's minimum threshold of 150 and the inherited maximum
        /// threshold.
        /// </summary>
        protected override Image ColorizeHeatmap(Image heatmap, Image original, Region roi)
        {
            return ImageHelpers.MakeHeatmapForImage_Version1(heatmap, original, roi, HeatmapMinThreshold, HeatmapMaxThreshold);
        }

        /// <summary>
        /// Heatmaps from each solved element are handed to PrepareHeatmaps, which saves them
        /// through the shared asynchronous saver.
        /// </summary>
        public override void ElementSolutionFinished(ElementSolvedEventArgs args, AsyncImageSaver imageSaver)
        {
            PrepareHeatmaps(args.Element, args.Heatmaps, null, imageSaver);
        }

        /// <summary>
        /// The base import always runs. A class is copied from the imported data only on first
        /// load, and only when both the element and the imported class are present. Every path
        /// returns false.
        /// </summary>
        public override bool ImportElementData(TrainingElement element, IImageWithElementData associatedData, bool isAlreadyLoaded, ref List<string> errors, ref List<string> warnings, ref bool anyElementChanged)
        {
            base.ImportElementData(element, associatedData, isAlreadyLoaded, ref errors, ref warnings, ref anyElementChanged);

            if(!(associatedData is ImageWithClassAndRoi cnInfo))
                return false;
            if (isAlreadyLoaded)
                return false;
            if (element != null && cnInfo.Class != null)
            {
                element.ActualClass = cnInfo.Class;
            }
            return false;
        }

        /// <summary>
        /// Configurations with a null Version, treated as -1 here, or with a Version below 8 are
        /// upgraded on first open but not when reopening. After an upgrade the method returns true
        /// whatever the base returned.
        /// </summary>
        public override bool PrepareToOpen(bool reopening)
        {
            var retVal = base.PrepareToOpen(reopening);
            if((Version?? -1) >= 8 || reopening)
                return retVal;

            HandlePreVersion8Compatibility();

            return true;
        }

        /// <summary>
        /// Every element's ROI is reset to none and its heatmaps are removed, then all results are
        /// cleared and the user is warned. Setting Version to 8 means the upgrade will not run
        /// again after the configuration is saved.
        /// </summary>
        void HandlePreVersion8Compatibility()
        {
            MessageBoxParameters parameters = new MessageBoxParameters();
            parameters.Header = Translator.Tr("Older configuration needs to be updated");
            parameters.Message = Translator.Tr("The following settings will be reset:");
            parameters.Message += Environment.NewLine + Translator.Tr("- User set ROI");
            parameters.Message += Environment.NewLine + Translator.Tr("- Previous training results");
            parameters.Icon = MessageBoxIcon.Warning;
            foreach (var element in Elements)
            {
                // The old ROI is disposed before it is replaced.
                element.Roi?.Dispose();
                element.Roi = new RoiShape(RoiShape.Type.None);
                CleanHeatmaps(element);
            }

            CleanProbabilities();
            Controller.ShowMessageBox(parameters);

            Version = 8;
        }

        /// <summary>
        /// Only a rectangle ROI is passed to the solver; any other ROI type becomes a default
        /// RoiShape, so the whole image is used.
        /// </summary>
        public override SolutionData GenerateSolutionData(TrainingElement element)
        {
            if (element.Roi.CurrentType == RoiShape.Type.Rectangle)
                return new SolutionData(this, element, element.FullPath, element.Roi.Rectangle);
            return new SolutionData(this, element, element.FullPath, new RoiShape());
        }

        /// <summary>
        /// Maps a heatmap back into the coordinates of the full image. With a rectangle ROI, a copy
        /// is resized to the original image's size and passed with the element's image size and ROI
        /// rectangle to the uncrop routine, which writes into result. Otherwise a copy is resized
        /// to the element's image size.
        /// </summary>
        public override Image PreprocessHeatMap(Image heatmap, Image original, Region roi, CommonRoi commonRoi, TrainingElement element)
        {
            if (element.Roi.CurrentType == RoiShape.Type.Rectangle)
            {
                var result = new Image();
                // The using block disposes the temporary copy, and the caller's heatmap itself is
                // never changed.
                using (var impl = new Image(heatmap))
                {
                    ImageHelpers.ResizeImageIfNeeded(impl, original.Width, original.Height, ResizeMethod.Bilinear);
                    AVL.DL_Preprocessing_UncropImageToRectangle(impl, element.ImageSize.Width, element.ImageSize.Height, element.Roi.Rectangle, result);
                }
                return result;
            }
            else
            {
                var result = new Image(heatmap);
                ImageHelpers.ResizeImageIfNeeded(result, element.ImageSize.Width, element.ImageSize.Height, ResizeMethod.Bilinear);
                return result;
            }
        }

        /// <summary>
        /// Returns the percentage of filtered elements whose prediction is the same object as their
        /// trained class, for example 45 of 50 gives 90. It returns null when the filter matches
        /// nothing.
        /// </summary>
        public override float? ComputeScore(Func<TrainingElement, bool> filter)
        {
            var elementsCount = Elements.Count(filter);
            if (elementsCount == 0)
                return null;

            var correctclassified = 0;
            foreach (var element in Elements.Where(filter))
                if (ReferenceEquals(element.Predicted, element.TrainedClass))
                    ++correctclassified;

            return ((float) correctclassified) / elementsCount * 100.0f;
        }

        /// <summary>
        /// Snapshots the current classes as trained classes and then links each labeled element to
        /// the trained class with the same name. First throws if no trained class has that name.
        /// </summary>
        public override void SaveTrainingData()
        {
            StoreTrainedClasses();
            foreach (var element in Elements)
                if (ReferenceEquals(element.ActualClass, TrainingClass.None))
                    element.TrainedClass = TrainingClass.None;
                else
                    element.TrainedClass = TrainedClasses.First(tc => tc.Name == element.ActualClass.Name);
        }

        /// <summary>
        /// Raster and rectangle shapes are accepted; raster shapes are later reduced to bounding
        /// boxes by ImportAnnotations.
        /// </summary>
        internal override bool IsShapeCompatible(IImportedShape s)
        {
            return
                s.ShapeCompatibility.HasFlag(ShapeCompatibility.Raster) ||
                s.ShapeCompatibility.HasFlag(ShapeCompatibility.Rectangle);
        }

        /// <summary>
        /// Copies the prediction into the label and leaves the element unchanged when there is no
        /// prediction.
        /// </summary>
        internal override void AutoMarkElement(TrainingElement selectedElement, AutoMarkingOptions options)
        {
            var className = selectedElement.Predicted;
            if (className != null)
                selectedElement.ActualClass = className;
        }

        /// <summary>
        /// Produces at most one annotation for an image. It contains one segmentation for every
        /// element that shares this element's file path, since duplicated images are allowed.
        /// Elements with a PhonyId produce nothing.
        /// </summary>
        internal override void ExportAnnotations(TrainingElement element, List<IAnnotation> zillinAnnotations)
        {
            zillinAnnotations.Clear();

            if (!String.IsNullOrEmpty(element.PhonyId))
                return;

            var zillinAnnotation = new ZillinAnnotation();
            var trainingElements = Elements.Where(fp => fp.FullPath == element.FullPath).ToList();
            foreach (var els in trainingElements)
            {
                var zillinShape = new ZillinSegmentation();
                zillinShape.ClassName = els.ActualClass.Name;

                // A default ROI is exported as a rectangle covering the whole image, with angle 0.
                if (els.Roi.Default)
                    zillinShape.Selection = ShapesFactory.SerializeToString(new Rectangle2D(0.0f, 0.0f, 0.0f, element.ImageSize.Width, element.ImageSize.Height));
                else
                    zillinShape.Selection = ShapesFactory.SerializeToString(els.Roi.Rectangle);

                zillinAnnotation.Segmentation.Add(zillinShape);
            }

            zillinAnnotations.Add(zillinAnnotation);
        }
        
        /// <summary>
        /// Creates one element per shape in every shape set. A class name that FindClassByName
        /// cannot resolve leaves Class null, and ImportElementData then keeps the element's
        /// existing label.
        /// </summary>
        internal override IImageWithElementData[] ImportAnnotations(List<IShapesSet> shapesSets, string fileName)
        {
            var newElementData = new List<ImageWithClassAndRoi>();

            foreach (var imageData in shapesSets)
            {
                var trainingClass = FindClassByName(imageData.ClassName);

                foreach (var region in imageData.Shapes)
                {
                    var elementData = new ImageWithClassAndRoi(fileName);
                    elementData.Class = trainingClass;

                    Rectangle2D rect;

                    if (region.IsCompatible(ShapeCompatibility.Rectangle))
                        rect = region.GetRectangle();
                    else
                    {
                        // Shapes that are not rectangles become their axis-aligned bounding box
                        // with angle 0. The path is disposed once the box is read.
                        using (var regionPath = region.GetPath())
                        {
                            Box bbox = new Box();
                            AVL.PathBoundingBox(regionPath, ref bbox);
                            rect = new Rectangle2D(bbox.X, bbox.Y, 0, bbox.Width, bbox.Height);
                        }
                    }

                    var roiShape = new RoiShape(rect);
                    elementData.Roi = roiShape;
                    newElementData.Add(elementData);
                }
            }

            return newElementData.ToArray();
        }

        /// <summary>
        /// Every element gets classification statistics, which GetStats later reads back.
        /// </summary>
        protected override void InitTrainingElement(TrainingElement element)
        {
            element.Statistics = new ClassificationElementConfigStatistics();
        }

        protected override TrainingResultsBase CreateTrainingResult()
        {
            return new ClassificationResults();
        }

        /// <summary>
        /// Accuracy is scaled to a percentage, and null stays null. Test statistics use the set an
        /// element had at training time when one is recorded, and otherwise its current set.
        /// </summary>
        public override TrainingResultsBase ExportResults()
        {
            var trainingResult = (ClassificationResults)base.ExportResults();
            var trainStats = ComputeStatistics(Elements);
            trainingResult.Accuracy = trainStats.Accuracy * 100;
            trainingResult.Entropy = trainStats.AverageEntropy;

            var testStats = ComputeStatistics(Elements.Where(e =>
            {
                var set = e.TrainedTypeOfSet ?? e.TypeOfSet;
                return set == TypeOfSet.Test;
            }));
            trainingResult.TestAccuracy = testStats.Accuracy * 100;
            trainingResult.TestEntropy = testStats.AverageEntropy;
            return trainingResult;
        }

        /// <summary>
        /// The base request is built first, then the relevance-heatmap flag is added to it.
        /// </summary>
        public override void AppendSolutionRequest(XmlElement root)
        {
            base.AppendSolutionRequest(root);
            root.AddNode("CreateRelevanceHeatmap", CreateRelevanceHeatmap.ToString());
        }

        /// <summary>
        /// All three class references are set to None rather than null, so later None checks treat
        /// the image as unlabeled and unpredicted.
        /// </summary>
        public override void ClearAnnotations(TrainingElement image)
        {
            image.ActualClass = TrainingClass.None;
            image.TrainedClass = TrainingClass.None;
            image.Predicted = TrainingClass.None;
        }

        /// <summary>
        /// Invariant formatting always writes '.' as the decimal separator, which ImportFromCsv
        /// relies on when it parses with the invariant culture.
        /// </summary>
        internal static string Format(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}

/*
 * Keeps the object annotations for object-detection training: for each training element it holds
 * the objects the user marked, the objects the model predicted, and a snapshot taken at the last
 * training. These lists are kept in step as elements and classes are added, renamed or removed.
 * Before saving, class and element references are turned into name keys, and
 * ConvertKeysToReferences turns them back after loading. When a solution finishes, mean average
 * precision is recomputed through abstract hooks that subclasses implement. The small types at the
 * end carry the precision values, which are exported as percentages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BravaRex;
using ZENLEVIO.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    #region Base class

    /// <summary>
    /// When user opens the configuration tool window, new instance of this class is deserialized.
    /// </summary>
    /// <remarks>
    /// Do not mix serialization of this and other configurations!
    /// </remarks>
    [System.Xml.Serialization.XmlRoot("Configuration")]
    public abstract class TrainingConfigWithObjects : TrainingConfig
    {
        #region Properties
        /// <summary>
        /// User-marked objects, one entry per element and in the same order as Elements; both key
        /// conversion methods rely on this match by position.
        /// </summary>
        public List<TrainingElementObjects> ActualObjects { get; set; } = new List<TrainingElementObjects>();

        /// <summary>
        /// Objects predicted for each element. After loading they are matched to elements by
        /// ElementKey, and the whole list is rebuilt as fresh entries when its count differs from
        /// Elements.
        /// </summary>
        public List<TrainingElementObjects> PredictedObjects { get; set; } = new List<TrainingElementObjects>();

        /// <summary>
        /// Copy of ActualObjects made by CopyTrainedElementData, with each class pointing to a
        /// TrainedClasses entry, used to compare against the last results.
        /// </summary>
        public List<TrainingElementObjects> LastTrainedObjects { get; set; } = new List<TrainingElementObjects>();

        /// <summary>
        /// Precision over all Elements, set by UpdateMeanAveragePrecision and reset to an empty
        /// instance by CleanMeanAveragePrecision.
        /// </summary>
        public AveragePrecisionResults AveragePrecision { get; set; }

        public AveragePrecisionResults TestAveragePrecision { get; set; }

        #endregion

        /// <summary>
        /// Label for the value returned by ComputeScore, which is the mean precision multiplied by
        /// 100.
        /// </summary>
        public override string AutomaticTrainingScore => Translator.Tr("Mean Average Precision") + " [%]";

        public override string AutomaticTrainingScoreDescription =>
            Translator.Tr("Average precision of objects detection comparing to objects marked by user.");
        #region Public Methods
        /// <summary>
        /// Any stored precision results are cleared after the rename, and the controller is asked
        /// to refresh the current element's statistics.
        /// </summary>
        public override void RenameClass(TrainingClass @class, string newName)
        {
            base.RenameClass(@class, newName);
            CleanMeanAveragePrecision();
            Controller.UpdateCurrentElementStatistics();
        }

        /// <summary>
        /// After the base removes the class, every object of that class is removed from the actual
        /// and predicted lists by reference, and precision is cleared; LastTrainedObjects is not
        /// changed.
        /// </summary>
        public override void RemoveClass(TrainingClass _class)
        {
            base.RemoveClass(_class);

            foreach (var elementObjects in this.ActualObjects)
            {
                elementObjects.Objects.RemoveAll(m => m.Class == _class);
            }

            foreach (var predictedElements in this.PredictedObjects)
            {
                predictedElements.Objects.RemoveAll(m => m.Class == _class);
            }

            CleanMeanAveragePrecision();
        }

        /// <summary>
        /// Each new element gets one empty actual entry and one empty predicted entry appended,
        /// which keeps both lists aligned with Elements by index; its LastTrainedObjects entry only
        /// appears at the next CopyTrainedElementData.
        /// </summary>
        protected override void AddElement(TrainingElement newElement)
        {
            base.AddElement(newElement);

            var actual = new TrainingElementObjects();
            actual.Element = newElement;
            this.ActualObjects.Add(actual);

            var predicted = new TrainingElementObjects();
            predicted.Element = newElement;
            this.PredictedObjects.Add(predicted);
        }

        /// <summary>
        /// Entries are removed from all three lists, matched by element reference, before the base
        /// removes the elements themselves.
        /// </summary>
        public override void RemoveElements(List<TrainingElement> elements)
        {
            //remove objects
            this.ActualObjects.RemoveAll(m => elements.Contains(m.Element));
            this.PredictedObjects.RemoveAll(m => elements.Contains(m.Element));
            this.LastTrainedObjects.RemoveAll(m => elements.Contains(m.Element));

            base.RemoveElements(elements);
        }

        /// <summary>
        /// After deserialization, the objects cannot store object classes (would create serialization loops). We need to convert keys (names) back into references.
        /// </summary>
        internal override void ConvertKeysToReferences()
        {
            base.ConvertKeysToReferences();

            // If the stored predictions do not match the element count, for example 5 elements but
            // 3 predictions, every prediction is dropped and 5 fresh entries are created in their
            // place.
            if (this.PredictedObjects.Count != this.Elements.Count)
            {
                this.PredictedObjects.Clear();
                for (int i = 0; i < this.Elements.Count; i++)
                {
                    this.PredictedObjects.Add(new TrainingElementObjects());
                }
            }

            // Actual objects are matched to elements purely by position; if fewer actual entries
            // were stored than there are elements, the loop stops at the last stored entry.
            // Classes are looked up by name in Classes, and TrainingClass.None is used when no
            // name matches.
            for (int i = 0; i < this.Elements.Count; i++)
            {
                if (i >= this.ActualObjects.Count)
                    break;

                this.ActualObjects[i].Element = this.Elements[i];
                foreach (var o in this.ActualObjects[i].Objects)
                {
                    o.Class = Classes.FirstOrDefault(f => f.Name == o.ClassNameKey) ?? TrainingClass.None;
                    o.Parent = this.ActualObjects[i];
                }
            }

            foreach (var predictedObject in this.PredictedObjects)
            {
                // The element is looked up by UniqueName first, and the FileName lookup handles
                // older saved data; if neither matches, Element stays null.
                TrainingElement element = this.Elements.FirstOrDefault(e => e.UniqueName == predictedObject.ElementKey);
                if (element == null)
                {
                    // support for deprecated mapping (FileName was used as the key)
                    element = this.Elements.FirstOrDefault(e => e.FileName == predictedObject.ElementKey);
                }
                predictedObject.Element = element;

                foreach (var o in predictedObject.Objects)
                {
                    // Predicted classes are looked up by name in TrainedClasses, not in Classes,
                    // and TrainingClass.None is used when no name matches.
                    o.Class = TrainedClasses.FirstOrDefault(f => f.Name == o.ClassNameKey) ?? TrainingClass.None;
                    o.Parent = predictedObject;
                }
            }

            foreach (var lastTrained in this.LastTrainedObjects)
            {
                TrainingElement element = this.Elements.FirstOrDefault(e => e.UniqueName == lastTrained.ElementKey);
                if (element == null)
                {
                    // support for deprecated mapping (FileName was used as the key)
                    element = this.Elements.FirstOrDefault(e => e.FileName == lastTrained.ElementKey);
                }

                lastTrained.Element = element;

                foreach (var obj in lastTrained.Objects)
                {
                    obj.Class = TrainedClasses.FirstOrDefault(f => f.Name == obj.ClassNameKey);
                    obj.Parent = lastTrained;
                }
            }
        }
        /// <summary>
        /// Before serialization we need to convert references to keys values (names).
        /// This method prepares internal structure for saving.
        /// </summary>
        protected override void ConvertReferencesToKeys()
        {
            base.ConvertReferencesToKeys();

            // Requires ActualObjects and PredictedObjects to hold an entry at every index of
            // Elements; the element's UniqueName becomes the key used when reloading.
            for (int i = 0; i < this.Elements.Count; i++)
            {
                PredictedObjects[i].ElementKey = Elements[i].UniqueName;
                ActualObjects[i].ElementKey = Elements[i].UniqueName;

                foreach (var o in ActualObjects[i].Objects)
                {
                    o.ClassNameKey = o.Class.Name;
                }

                foreach (var o in PredictedObjects[i].Objects)
                {
                    o.ClassNameKey = o.Class.Name;
                }
            }

            // This list may differ in length from Elements, so each entry takes its key from its
            // own Element reference.
            foreach (var o in this.LastTrainedObjects)
            {
                o.ElementKey = o.Element.UniqueName;
                foreach (var t in o.Objects)
                {
                    t.ClassNameKey = t.Class.Name;
                }
            }
        }

        public override bool CheckTrainingPreconditions(ref TrainingElement problematicElement)
        {
            if (!base.CheckTrainingPreconditions(ref problematicElement))
                return false;

            // The checks stop at the first failure: at least one class must exist, then each class
            // needs two training-set objects, and finally the user confirms if any training image
            // has no objects.
            if (!this.Classes.Any())
            {
                this.Controller.ReportPreconditionProblem(Translator.Tr("No classes defined"),
                    Translator.Tr("At least one class is needed."));
                return false;
            }

            // Groups the objects on training-set images by class reference. For example, with
            // classes A and B and objects A, A, B, the loop below fails on B, which has one
            // instance. Objects on images of other set types are not counted.
            var classToObjects = ActualObjects.Where(i => i.Element.TypeOfSet == TypeOfSet.Training).SelectMany(m => m.Objects)
                .GroupBy(g => g.Class).ToDictionary(g => g.Key);
            foreach (var c in this.Classes)
            {
                if (classToObjects.TryGetValue(c, out var group) == false || group.Count() < 2)
                {
                    Controller.ReportPreconditionProblem(Translator.Tr("Not enough instances of class"), Translator.Tr("Class '{0}' needs at least two instances defined on the training images.", c.Name));
                    return false;
                }
            }

            // Only the first training image with no objects is found. The user is asked to confirm
            // unless automatic training is enabled, in which case the method returns true with
            // problematicElement still set.
            problematicElement = ActualObjects.Where(i => i.Element.TypeOfSet == TypeOfSet.Training).FirstOrDefault(m => !m.Objects.Any())?.Element;
            if (problematicElement != null && Controller.IsAutomaticTrainingEnabled == false)
            {
                MessageBoxParameters param = new MessageBoxParameters();
                param.Header = Translator.Tr("Are you sure to continue with unmarked image?");
                param.Message = Translator.Tr("No objects were specified on image {0}.", problematicElement.FriendlyFileName);
                param.Buttons = MessageBoxButtons.OKCancel;
                param.Icon = MessageBoxIcon.Exclamation;
                param.CustomOKText = Translator.Tr("C&ontinue");
                return Controller.ShowMessageBox(param) == DialogResult.OK;
            }
            return true;
        }

        public void RemoveObject(TrainingElement element, TrainingObject @object)
        {
            if (element == null || @object == null)
            {
                return;
            }

            // The element's position in Elements selects its entry in ActualObjects, so the
            // element must belong to this configuration.
            var index = Elements.IndexOf(element);
            this.ActualObjects[index].Objects.Remove(@object);
        }

        public override void CreateDefaultData()
        {
            // The default data is a single class using the first suggested color.
            var newClass = new TrainingClass("ObjectClass1", TrainingClass.SuggestedColors[0], false);
            this.Classes.Add(newClass);
        }

        public override void ResetAllStatistics()
        {
            base.ResetAllStatistics();

            CleanMeanAveragePrecision();

            // Predicted objects are disposed and cleared, but the entries themselves stay, so each
            // element keeps its predicted slot.
            foreach (var predictedObject in PredictedObjects)
            {
                predictedObject.Objects.ForEach(m => m.Dispose());
                predictedObject.Objects.Clear();
            }
        }

        /// <summary>
        /// After a solution is finished, the actual objects become trained -> we need to copy them for comparison of the last results.
        /// </summary>
        protected void CopyTrainedElementData()
        {
            // The old snapshot objects are disposed and the list is emptied before a fresh deep
            // copy of every actual entry is built.
            foreach (var obj in LastTrainedObjects)
            {
                obj.Objects.ForEach(m => m.Dispose());
            }
            LastTrainedObjects.Clear();

            foreach (var sourceSet in ActualObjects)
            {
                var newSet = new TrainingElementObjects();
                newSet.Element = sourceSet.Element;
                foreach (var actualObject in sourceSet.Objects)
                {
                    var clone = actualObject.Clone();
                    clone.Parent = newSet;
                    // Each clone's class is switched to the TrainedClasses entry with the same
                    // name. First throws if no trained class has that name, so StoreTrainedClasses
                    // must run before this method, as SaveTrainingData does.
                    clone.Class = this.TrainedClasses.First(c => c.Name == actualObject.Class.Name);
                    newSet.Objects.Add(clone);
                }
                LastTrainedObjects.Add(newSet);
            }
        }

        protected void CleanMeanAveragePrecision()
        {
            // Results are replaced with empty instances rather than null; their
            // MeanAveragePrecision is null, so ComputeScore returns null until the next update.
            this.AveragePrecision = new AveragePrecisionResults();
            this.TestAveragePrecision = new AveragePrecisionResults();
            foreach (var elementObjects in ActualObjects)
            {
                elementObjects.MeanAveragePrecision = new AveragePrecisionResults();
            }
            foreach (var lastTrainedObject in LastTrainedObjects)
            {
                lastTrainedObject.MeanAveragePrecision = new AveragePrecisionResults();
            }
        }

        internal override void AutoMarkElement(TrainingElement selectedElement, AutoMarkingOptions options)
        {
            // Auto-marking replaces the user's objects on this element with clones of the
            // element's predictions.
            SetPredictedObjectsAsActualObjects(selectedElement);
        }

        protected void SetPredictedObjectsAsActualObjects(TrainingElement selectedElement)
        {
            var actual =
                this.ActualObjects.FirstOrDefault(ao => ao.Element == selectedElement);
            if (actual == null)
                return;

            var predicted =
                this.PredictedObjects.FirstOrDefault(p => p.Element == selectedElement);
            if (predicted == null)
                return;

            // The existing actual objects are disposed and removed before copying, so the result
            // replaces them rather than merging with them.
            actual.Objects.ForEach(m => m.Dispose());
            actual.Objects.Clear();
            foreach (var obj in predicted.Objects)
            {
                var clone = obj.Clone();
                // Predictions refer to trained classes, so each clone is matched by name to a
                // class in the current Classes. A prediction whose class no longer exists, for
                // example after that class was removed, is dropped.
                var @class = Classes.FirstOrDefault(c => c.Name == obj.Class.Name);
                if (@class != null)
                {
                    clone.Class = @class;
                    actual.Objects.Add(clone);
                }
            }
        }

        protected override TrainingResultsBase CreateTrainingResult()
        {
            return new TrainingConfigWithObjectsResults();
        }

        public override TrainingResultsBase ExportResults()
        {
            var results = (TrainingConfigWithObjectsResults)base.ExportResults();
            // Precision is stored as a fraction and exported as a percentage, so 0.734 becomes
            // 73.4; a missing result stays null.
            results.MeanAveragePrecision = AveragePrecision?.MeanAveragePrecision * 100;
            results.TestMeanAveragePrecision = TestAveragePrecision?.MeanAveragePrecision * 100;
            return results;
        }

        public override void ClearAnnotations(TrainingElement image)
        {
            // Clears the image's objects in all three lists, disposing each object first; the
            // entries themselves remain.
            foreach (var elementObjects in this.ActualObjects.Where(e => e.Element == image))
            {
                elementObjects.Objects.ForEach(m => m.Dispose());
                elementObjects.Objects.Clear();
            }

            foreach (var elementObjects in this.LastTrainedObjects.Where(e => e.Element == image))
            {
                elementObjects.Objects.ForEach(m => m.Dispose());
                elementObjects.Objects.Clear();
            }

            foreach (var elementObjects in this.PredictedObjects.Where(e => e.Element == image))
            {
                elementObjects.Objects.ForEach(m => m.Dispose());
                elementObjects.Objects.Clear();
            }
        }

        public TrainingObject AddNewObject(TrainingElement element, TrainingClass @class,
            TrainingObjectData data)
        {
            // Returns null without any change when the element or class is null.
            if (element == null || @class == null)
            {
                return null;
            }

            var index = Elements.IndexOf(element);
            var newTrainingObject = this.CreateNewObject();
            newTrainingObject.Class = @class;
            // The parent is set before InitFromTrainingObjectData runs, and the object is added to
            // the element's entry only after it has been initialized.
            newTrainingObject.Parent = this.ActualObjects[index];
            newTrainingObject.InitFromTrainingObjectData(data);
            this.ActualObjects[index].Objects.Add(newTrainingObject);
            return newTrainingObject;
        }

        #endregion

        #region Configuration Serialization

        public override float? ComputeScore(Func<TrainingElement, bool> filter)
        {
            // Returns the overall precision as a percentage, for example a mean of 0.5 gives 50,
            // or null when no mean has been computed.
            if (AveragePrecision?.MeanAveragePrecision == null)
            {
                return null;
            }

            return (float)AveragePrecision.MeanAveragePrecision.Value * 100.0f;
        }

        protected virtual void UpdateMeanAveragePrecision()
        {
            // The overall values for all elements and for the test elements are computed first.
            // Precision for each element then runs in parallel, so ComputeMeanAveragePrecision can
            // be called at the same time for different elements.
            AveragePrecision = ComputeOverallMeanAveragePrecision(Elements);
            TestAveragePrecision = ComputeOverallMeanAveragePrecision(TestElements);

            System.Threading.Tasks.Parallel.ForEach(Elements, ComputeMeanAveragePrecision);
        }

        public override void PostTrainingSolutionFinished()
        {
            UpdateMeanAveragePrecision();
        }

        public override void SolutionFinished(List<TrainingElement> elements)
        {
            UpdateMeanAveragePrecision();
        }

        public override void SaveTrainingData()
        {
            // Trained classes must be stored before the snapshot is taken, because
            // CopyTrainedElementData looks up each object's class in TrainedClasses.
            this.StoreTrainedClasses();
            this.CopyTrainedElementData();
        }

        public abstract void ShowObjectInEditor(TrainingElement element, TrainingObject currentObject);
        public abstract void UpdateObject(TrainingElement element, TrainingObject @object, TrainingObjectData newData);

        /// <summary>
        /// Subclasses supply the concrete object type and the precision calculations used by
        /// UpdateMeanAveragePrecision.
        /// </summary>
        protected abstract TrainingObject CreateNewObject();

        protected abstract AveragePrecisionResults ComputeOverallMeanAveragePrecision(
            IEnumerable<TrainingElement> elements);

        protected abstract void ComputeMeanAveragePrecision(TrainingElement element);

        #endregion
    }

    #endregion

    /// <summary>
    /// Computational statistics of this element gathered after all training and validation sets are processed.
    /// <para>You can set after solution is finished.</para>
    /// </summary>
    public class TrainingConfigWithObjectsResults : TrainingResultsBase
    {
        [System.ComponentModel.Category("All Images")]
        [System.ComponentModel.Description("Mean Average Precision")]
        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        public double? MeanAveragePrecision { get; set; }

        [ComparisionMethod(ComparisionMethod.LargestIsBetter)]
        [System.ComponentModel.Category("Test Images")]
        [System.ComponentModel.Description("Mean Average Precision")]
        public double? TestMeanAveragePrecision { get; set; }

        /// <summary>
        /// This is already a percentage, as set by ExportResults; null when no precision was
        /// computed.
        /// </summary>
        public override double? GetAllImagesScore()
        {
            return MeanAveragePrecision;
        }

        public override double? GetTestSetScore()
        {
            return TestMeanAveragePrecision;
        }
    }

    /// <summary>
    /// Class used for storing of computed statistics for single element.
    /// </summary>
    public class ObjectDetectionElementStatistics : ElementStatistics
    {
        public List<TrainingClass> Classes { get; set; }
        public List<TrainingObject> Masks { get; set; }
        public TrainingObject CurrentMask { get; set; }
        public List<TrainingObject> Results { get; set; }
        public AveragePrecisionResults AveragePrecisionResults { get; set; }
        public AveragePrecisionResults OverallAveragePrecisionResults { get; set; }
        public SafeList<Path> Contours { get; internal set; }
    }

    /// <summary>
    /// Class used for storing of overall computed statistics
    /// </summary>
    public class ObjectDetectionGeneralStatistic : GeneralStatistics
    {
        public AveragePrecisionResults AveragePrecisionResults { get; set; }
    }

    [System.Diagnostics.DebuggerDisplay("Class: {Class} Score: {Value}")]
    public class ClassValuePair
    {
        public string Class { get; set; }
        public double Value { get; set; }

        public ClassValuePair() { }

        public ClassValuePair(string @class, double value)
        {
            this.Class = @class;
            this.Value = value;
        }
    }

    [System.Diagnostics.DebuggerDisplay("Count: {PerClassAveragePrecision.Count} Score: {MeanAveragePrecision}")]
    public class AveragePrecisionResults
    {
        /// <summary>
        /// One entry per class name; GetClassValue returns the first entry with a matching name and
        /// throws when no entry matches.
        /// </summary>
        public List<ClassValuePair> PerClassAveragePrecision { get; set; }

        /// <summary>
        /// A fraction here; ExportResults and ComputeScore multiply it by 100.
        /// </summary>
        public double? MeanAveragePrecision { get; set; }

        public double GetClassValue(string name)
        {
            return PerClassAveragePrecision.First(p => p.Class == name).Value;
        }
    }

}

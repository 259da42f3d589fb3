namespace TallaRo.Data.Dialogs.DeepLearning
{
    using TallaRo.Data.Dialogs.DeepLearning.Config;
    using TallaRo.Data.Dialogs.DeepLearning.Importers;
    using ZENLEVIO.Forms;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using TallaRo.Data.Dialogs.DeepLearning.Communication;


    public partial class DeepLearningController : IDisposable
    {

        /// <summary>
        /// Entries are lowercase and keep the leading dot, so a plain List.Contains check matches
        /// ".png" but not ".PNG" unless the caller lowercases the extension first.
        /// </summary>
        public static readonly List<string> AllowedImageFileTypes = new List<string>()
        {
            ".jpg",
            ".bmp",
            ".png",
            ".tiff",
            ".tif",
            ".jpeg",
        };

        /// <summary>
        /// None is the first member and so has the value 0, which makes it the default for any
        /// unset ErrorLevel field.
        /// </summary>
        public enum ErrorLevel
        {
            None,
            Fatal,
            NonFatal,
            TrainingError
        }

        /// <summary> 
        /// Zapisywanie raportu z treningu do pliku
        /// </summary>
        internal void ExportResultsToFile()
        {
            var res = this.model.ExportResults();
            // A null result from ExportResults means nothing is written, and any existing results
            // file is left untouched.
            if(res == null)
                return;

            res.SerializeToFile(this.model.VersionedResultsFile);
        }
        /// <summary>
        /// Tworzenie nowej nazwy dla istniejącego modelu 
        /// </summary>
        internal string CreateNewModelName()
        {
            // This is the last path segment. If FullLocationDir ends with a separator, it is
            // empty, and the method returns just an underscore plus the stamp.
            var fileModelDir = Path.GetFileName(this.model.FullLocationDir);
            const string datePattern = "yyyyMMddHHmmss";
            // IsMatch is anchored, so this is true only when the last 15 characters are an
            // underscore followed by 14 digits. For a name ending in "_" plus 14 digits, that suffix
            // is cut off before the new stamp is added. Repeated renames therefore replace the
            // stamp instead of stacking a new one on top.
            if (fileModelDir.Length > datePattern.Length + 1 && Regex.IsMatch(fileModelDir.Substring(fileModelDir.Length - datePattern.Length - 1), @"^_[0-9]{14}$"))
                fileModelDir = fileModelDir.Substring(0, fileModelDir.Length - datePattern.Length - 1);
            // The stamp uses local time at one-second resolution, so two calls within the same
            // second give the same name.
            return fileModelDir + "_" + DateTime.Now.ToString(datePattern);
        }

        public void CreateInitialModelVersion()
        {
            // The version is created only once: after ModelDirectoryName is set, later calls
            // return at once.
            if (!string.IsNullOrEmpty(this.model.ModelDirectoryName))
                return;

            if (!this.model.IsModelFound())
                return;

            // The version name comes from the model file's local last-write time, with hundredths
            // of a second, giving 16 digits. That is two more than the 14-digit stamp used by
            // CreateNewModelName.
            var stateCreationTime = File.GetLastWriteTime(this.model.ModelFile);
            this.model.ModelDirectoryName = stateCreationTime.ToString("yyyyMMddHHmmssff");

            var state = new TrainingStatus();
            // Name and StartTime are filled in before StoreModelAfterTraining so the stored state
            // matches the new directory name and file time.
            state.Name = this.model.ModelDirectoryName;
            state.GUID = Guid.Empty;
            state.StartTime = stateCreationTime;
            StoreModelAfterTraining(state);
        }

        #region Import/Export

        public void AssignDeserializationState(DeserializationResults state)
        {
            this.postDeserializationState = state;
        }

        /// <summary>
        /// Dla przekazanej listy obiektów klasy IImageWithElementData następuje ładowanie oraz usunięcie wszystkich adnotacji występujących dla elementów w modelu, które dotyczą ściezek plików zawartych na liście
        /// </summary>
        private void ImportAnnotations(List<IImageWithElementData> imageList)
        {
            // The view and the current object are cleared before any element is reloaded.
            view.ClearAnnotations();
            this.currentObject = null;


            foreach (var imageWithElementData in imageList)
            {
                // The match is an exact, case-sensitive string comparison on the full path, and
                // FirstOrDefault yields null when no element has that path.
                TrainingElement targetElement = model.Elements.FirstOrDefault(e => e.FullPath == imageWithElementData.ImagePath);
                this.model.ClearAnnotations(targetElement);
                // The warnings, problems and result flag are new for each image, so nothing from
                // one image carries over to the next.
                List<string> warnings = new List<string>();
                List<string> loadingProblems = new List<string>();
                bool result = false;
                this.model.ImportElementData(targetElement, imageWithElementData, false, ref warnings, ref loadingProblems, ref result);
            }
            // The view is refreshed once, after all images are imported, rather than once per
            // image.
            UpdateViewState();

            if (this.model is TrainingConfigWithObjects cfg)
            {
                // CurrentElementIndex selects the element shown now. The first object of that
                // element is selected, if it has one, so the view starts with a selection.
                var obj = cfg.ActualObjects[this.CurrentElementIndex];
                if (obj.Objects.Any())
                {
                    this.ViewOnSelectedObjectChanged(obj.Objects[0]);
                }
            }

            // Thumbnails for all elements are rebuilt in one pass after the import, and the view
            // is then told they changed.
            model.UpdateAllThumbnails();
            view.ThumbnailUpdated(true);
        }

        private class ImagePathPair
        {
            public IImage Image { get; }
            public string FullPath { get; }

            public ImagePathPair(string fullImagePath, IImage img)
            {
                this.FullPath = fullImagePath;
                this.Image = img;
            }
        }

        private class ClassNameShapePair
        {
            public string Name { get; }
            public IShapesSet Shapes { get; }
            public ClassNameShapePair(string name, IShapesSet shapes)
            {
                this.Name = name;
                this.Shapes = shapes;
            }
        }

        #endregion

        /// <summary>
        /// This wraps GenerateSolutionData so the result comes back through an out parameter.
        /// </summary>
        private void GetSolutionData(TrainingElement element, out SolutionData data)
        {
            data = model.GenerateSolutionData(element);
        }
    }

    /// <summary>
    /// This immutable record pairs a name and a stub with a predicate. Filter returns true for each
    /// TrainingElement that passes.
    /// </summary>
    public class ElementFilter
    {
        public string Name { get; }
        public string Stub { get; }
        public Func<TrainingElement, bool> Filter { get; }

        public ElementFilter(string name, string stub, Func<TrainingElement, bool> filter)
        {
            this.Name = name;
            this.Stub = stub;
            this.Filter = filter;
        }
    }
}

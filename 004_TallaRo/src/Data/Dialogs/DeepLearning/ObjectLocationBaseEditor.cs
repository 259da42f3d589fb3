/*
 * Base editor for marking object locations on training samples. Derived editors report user
 * actions (choosing a class, adding, updating or removing an object, import, export, opening the
 * classes editor) by calling the protected On... methods, and those methods raise the matching
 * public events. The classesItems list, filled by AddClasses, drives the "Change Class" menu,
 * whose entries raise SetCurrentObjectClassRequested. PathsSizePair groups a path list with a size
 * and a rectangle object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using BravaRex;
using TallaRo.GridSearch;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    internal abstract class ObjectLocationBaseEditor : SampleEditorBase
    {
        #region Events

        /// <summary>
        /// Each event is raised only through its matching On... method, which uses ?.Invoke, so
        /// raising an event with no subscribers does nothing.
        /// </summary>
        public event Action<string> SelectedClassChanged;
        public event Action<TrainingObjectData> AddNewObjectRequested;
        public event Action<TrainingObject> SelectedObjectChanged;
        public event EventHandler ClassesEditorButtonPressed;
        public event Action<TrainingClass> SetCurrentObjectClassRequested;
        public event Action<TrainingObject> RemoveSelectedObjectRequested;
        public event Action<TrainingObjectData, TrainingObject> ObjectUpdateRequested;
        public event Action ImportButtonClicked;
        public event Action<ExportSelectionType> ExportButtonClicked;

        protected void OnClassesEditorButtonPressed(object sender, EventArgs args)
        {
            ClassesEditorButtonPressed?.Invoke(sender, args);
        }

        protected void OnObjectUpdateRequested(TrainingObjectData trainingData, TrainingObject trainingObject)
        {
            ObjectUpdateRequested?.Invoke( trainingData, trainingObject);
        }

        protected void OnRemoveSelectedObjectRequested(TrainingObject trainingObject)
        {
            RemoveSelectedObjectRequested?.Invoke(trainingObject);
        }

        protected void OnImportButtonClicked()
        {
            ImportButtonClicked?.Invoke();
        }

        protected void OnExportButtonClicked(ExportSelectionType selectionType)
        {
            ExportButtonClicked?.Invoke(selectionType);
        }

        protected void OnSetCurrentObjectClassRequested(TrainingClass trainingClass)
        {
            SetCurrentObjectClassRequested?.Invoke(trainingClass);
        }

        protected void OnSelectedClassChanged(string className)
        {
            SelectedClassChanged?.Invoke(className);
        }

        protected void OnAddNewObjectRequested(TrainingObjectData trainingObjectData)
        {
            AddNewObjectRequested?.Invoke(trainingObjectData);
        }

        protected void OnSelectedObjectChanged(TrainingObject trainingObject)
        {
            SelectedObjectChanged?.Invoke(trainingObject);
        }

        #endregion
        /// <summary>
        /// Holds the name and color of each class in the order AddClasses received them, and is the
        /// only source for the entries built by CreateChangeClassToolStripMenuItem.
        /// </summary>
        protected readonly List<ClassComboBoxItem> classesItems = new List<ClassComboBoxItem>();

        /// <summary>
        /// Only the local list is emptied, not classSelector. When invalidate is true, the tools
        /// panel refresh runs before the list is cleared.
        /// </summary>
        public void ClearClasses(bool invalidate)
        {
            if (invalidate)
            {
                UpdateToolsPanelState();
            }
            
            classesItems.Clear();
        }
        
        public void AddClasses(IEnumerable<TrainingClass> classes)
        {
            // The list is replaced, not appended to, so passing the same classes twice leaves no
            // duplicates. The sequence is enumerated twice, once here and once by classSelector,
            // so it must support being enumerated again.
            classesItems.Clear();
            foreach (var c in classes)
            {
                classesItems.Add(new ClassComboBoxItem(c.Name, c.AsColor));
            }
            classSelector.AddClasses(classes);
        }

        /// <summary>
        /// Unlike TrySelectClass, this also enables the canvas and refreshes the tools panel after
        /// the selection.
        /// </summary>
        public void SelectClass(int no)
        {
            classSelector.SelectClassByIndex(no);
            canvas.Enabled = true;
            UpdateToolsPanelState();
        }

        public void TrySelectClass(int index)
        {
            classSelector.SelectClassByIndex(index);
        }

        protected ToolStripMenuItem CreateChangeClassToolStripMenuItem()
        {
            var setCurrentClassItem = new ToolStripMenuItem(Translator.Tr("Change Class"));
            // The menu is built from a snapshot of classesItems taken now, so classes added later
            // appear only in a menu created after that.
            var trainingClasses = classesItems
                .Select(i => new TrainingClass(
                    name: i.Name,
                    c: i.Color))
                .ToList();
            foreach (var item in setCurrentClassItem.DropDownItems)
            {
                ((ToolStripMenuItem)item).Dispose();
            }
            setCurrentClassItem.DropDownItems.Clear();
            // Each entry is a ClassStripMenuItem built from a class rebuilt from the stored name
            // and color, not from the original TrainingClass instance.
            foreach (var trainingClass in trainingClasses)
            {
                var item = new ClassStripMenuItem(trainingClass);
                // The lambda captures the foreach variable, which is new on each pass, so every
                // menu entry reports its own class and not the last one.
                item.Click += (s, a) =>
                {
                    OnSetCurrentObjectClassRequested(trainingClass);
                };
                setCurrentClassItem.DropDownItems.Add(item);
            }
            return setCurrentClassItem;
        }
    }

    /// <summary>
    /// Plain data holder with settable properties and no checks, so any property may be null until
    /// it is assigned.
    /// </summary>
    public class PathsSizePair
    {
        public SafeList<Path> Paths { get; set; }
        public SizeF Size { get; set; }
        public RectangleObject RectangleObject { get; set; }
    }
}

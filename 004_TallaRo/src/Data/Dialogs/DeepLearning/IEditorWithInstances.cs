/*
 * Editor contract for object instances: it raises add, select, update, remove and class-change
 * requests, and SelectObject highlights one instance. Three events are redeclared with new, which
 * hides the inherited members of the same names.
 */
using System;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    interface IEditorWithInstances:IEditorWithClassSelection, IClassManager
    {
        event Action<TrainingObjectData> AddNewObjectRequested;
        event Action<TrainingObject> SelectedObjectChanged;
        event Action<TrainingClass> SetCurrentObjectClassRequested;
        event Action<TrainingObject> RemoveSelectedObjectRequested;
        void SelectObject(TrainingObject mask);
        event Action<TrainingObjectData, TrainingObject> ObjectUpdateRequested;
        new event EventHandler ClassesEditorButtonPressed;
        new event Action ImportButtonClicked;
        new event Action<ExportSelectionType> ExportButtonClicked;
    }
}

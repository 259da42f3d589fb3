using System;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    /// <summary>
    /// The point editor as the form wires it: point updates and the import/export buttons.
    /// </summary>
    interface IPointLocalizationEditor : ISamplesEditor
    {
        event Action<TrainingObjectData, TrainingObject> ObjectUpdateRequested;
        event Action ImportButtonClicked;
        event Action<ExportSelectionType> ExportButtonClicked;
    }
}

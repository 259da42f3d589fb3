/*
 * Instance editor that also reports newly created instances and requests to split the current
 * instance.
 */
using System;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    interface IInstanceSegmentationEditor: IEditorWithInstances, IEditorWithClassSelection, IClassManager
    {
        event Action<TrainingObjectData> NewInstanceCreated;
        event Action CurrentInstanceSplitRequested;
    }
}

/*
 * Rectangle localization editor that also requests template edges for a PathsSizePair.
 */
using System;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    interface IRectangleLocalizationEditor:ISamplesEditor, IEditorWithInstances, IEditorWithClassSelection, IClassManager
    {
        event Action<PathsSizePair> TemplateEdgesRequested;
    }
}

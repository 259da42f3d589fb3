/*
 * Combines the samples, class-selection and class-managing editor contracts with patch size,
 * threshold and tolerance settings. Members marked new hide same-named inherited members, so
 * access through this interface reaches these declarations.
 */
using System;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    interface IDetectFeaturesEditor : IEditorWithClassSelection, ISamplesEditor, IClassManager
    {
        int PatchSize { get; set; }
        bool PatchSizeIndicatorVisible { get; set; }
        int Threshold { get; set; }
        int Tolerance { get; set; }
        event Action AlgorihmParametersChanged;
        event Action ToolChangeCommitted;
        event EventHandler DisplayModeChanged;
        new event Action ImportButtonClicked;
        new event Action<ExportSelectionType> ExportButtonClicked;
        event Action<int> HeatmapChangeRequested;
        BravaRex.Region GetCurrentLayer();
        new event EventHandler ClassesEditorButtonPressed;
    }
}

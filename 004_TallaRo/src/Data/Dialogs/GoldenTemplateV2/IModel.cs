/*
 * Model side of a golden-template training editor, combining the serializable base model with
 * element access. It adds image import, parameter get/set, restoring after deserialization and a
 * training run.
 */
using TallaRo.Data.Dialogs.TrainingEditorBase;
using BravaRex;
using System.Threading;


namespace TallaRo.Data.Dialogs.GoldenTemplateV2
{

    internal interface IModel : ITrainingEditorBaseModel, IElementsProvider
    {
        ThumbnailManager.ThumbsManager ThumbsManager { get; set; }

        string WorkingDirectory { get; }

        ParametersSet GetParameters();

        void RemoveElements(System.Collections.Generic.List<IElement> elements);

        void SetParameters(ParametersSet set);

        bool ImportElements(string[] paths, out string errorMessage);

        bool RestoreDataAfterDeserialization();

        /// <summary>
        /// The event lets another thread signal cancellation while training runs.
        /// </summary>
        bool PerformTraining(ManualResetEventSlim cancelEvent);
    }

    
}

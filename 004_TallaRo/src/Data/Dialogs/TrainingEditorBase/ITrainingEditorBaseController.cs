using System;

namespace TallaRo.Data.Dialogs.TrainingEditorBase
{
    /// <summary>
    /// Controller of a training editor, created and disposed by the editor with its view and model.
    /// </summary>
    public interface ITrainingEditorBaseController : IDisposable
    {
    }
}

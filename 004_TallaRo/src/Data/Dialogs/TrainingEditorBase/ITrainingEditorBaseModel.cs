/*
 * Disposable editor model that can be saved as a byte array.
 */
using System;

namespace TallaRo.Data.Dialogs.TrainingEditorBase
{
    interface ITrainingEditorBaseModel : IDisposable
    {
        byte[] Serialize();
    }
}

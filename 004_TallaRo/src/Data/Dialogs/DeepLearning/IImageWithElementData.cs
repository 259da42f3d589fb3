/*
 * Disposable holder that exposes the path of its image.
 */
using System;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IImageWithElementData:IDisposable
    {
        string ImagePath { get; }
    }
}

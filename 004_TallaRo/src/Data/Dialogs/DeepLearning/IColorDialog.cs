/*
 * Disposable color picker dialog abstraction exposing the chosen Color.
 */
using TallaRo.Data.Dialogs.DeepLearning;
using System;
using System.Drawing;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IColorDialog : IDialog, IDisposable
    {
        Color Color { get; set; }
    }
}

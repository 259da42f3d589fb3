/*
 * Contract for the modal class editor dialog. It reports each class added, removed, renamed or
 * recolored through events, and exposes the selected index and whether thumbnails need repainting.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IClassesEditor : IDisposable
    {
        bool NeedsThumbnailRepaint { get; }
        int SelectedClassIndex { get; }

        event Action<TrainingClass> ClassRemoved;
        event Action<TrainingClass, string> ClassRenamed;
        event Action<TrainingClass> ClassAdded;
        event Action<TrainingClass, Color> ClassModified;

        DialogResult ShowDialog(IWin32Window parent);
    }
}

/*
 * Modal model picker. SetModels fills its list, and the window raises requests to remove a model
 * or to switch to one named by a string.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Communication;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
    public interface IModelSelectorWindow : IDisposable
    {
        DialogResult ShowDialog(IWin32Window parent);
        void SetModels(List<ModelDescription> newModels);
        event ModelRemoveRequestDelegate ModelRemoveRequested;
        event Action<string> ModelChangeRequested;
    }
}

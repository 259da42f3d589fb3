/*
 * Abstracts a modal form that lists model descriptions. Models and SelectorMode are write-only and
 * are set before ShowDialog; SelectedModel returns the chosen model as a string.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Communication;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    public interface IModelsComparerForm : IDisposable
    {
        IList<ModelDescription> Models { set; }
        bool SelectorMode { set; }
        string SelectedModel { get; }

        DialogResult ShowDialog(IWin32Window window);
    }
}

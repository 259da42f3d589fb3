/*
 * Set Directories to the directory and file groups before showing the window; Paths returns the
 * chosen paths afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
    public interface IMultiplePathSelectorWindow : IDisposable
    {
        DialogResult ShowDialog(IWin32Window parent);
        List<MultiplePathSelectorWindow.FilenameListPair> Directories { set; }
        List<string> Paths { get; } 
    }
}

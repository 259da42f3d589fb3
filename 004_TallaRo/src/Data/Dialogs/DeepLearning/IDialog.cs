/*
 * Minimal contract for a modal dialog: show it, read the result, then dispose it.
 */
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IDialog : IDisposable
    {
        DialogResult ShowDialog();
    }
}

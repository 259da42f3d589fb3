/*
 * Modal prompt with a label, window text and an editable text value, which is read after
 * ShowDialog.
 */
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IInputTextMessageBox:IDisposable
    {
        string Label { get; set; }
        string EditedText { get; set; }
        string Text { get; set; }
        DialogResult ShowDialog();
    }
}

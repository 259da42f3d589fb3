/*
 * Holds the Form and the ModelDetailsData it displays, refreshes its controls through SetData, and
 * shows modal dialogs and message boxes over an owner.
 */
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IModelDetailsView
    {
        Form Form { get; set; }
        ModelDetailsData Model { get; set; }
        void SetData();
        DialogResult ShowDialog(IWin32Window owner);
        DialogResult ShowMessageBox(IWin32Window owner, string title, string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}

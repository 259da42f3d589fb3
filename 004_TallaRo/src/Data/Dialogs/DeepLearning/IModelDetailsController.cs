/*
 * Shows model details modally over the given owner window.
 */
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IModelDetailsController
    {
        DialogResult ShowDialog(IWin32Window owner);
    }
}

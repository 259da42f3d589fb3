/*
 * Contract for a modal wait dialog: showing it, progress bar style and value, closing and
 * disposal.
 */
using System.Windows.Forms;

namespace ZENLEVIO.Forms
{
    public interface IWaitForm : System.IDisposable
    {
        void SetStyle(ProgressBarStyle newStyle);
        DialogResult ShowDialog();
        bool IsHandleCreated { get; }
        void SetProgressBarValue(int progress);
        void Close();
    }
}

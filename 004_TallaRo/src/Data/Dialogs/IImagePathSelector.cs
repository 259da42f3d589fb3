/*
 * Disposable dialog for picking an image path; AcceptedFormat is nullable, and WorkingDirectory
 * can only be written.
 */
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs
{
    public interface IImagePathSelector : IDisposable
    {
        BravaRex.ImageFormat? AcceptedFormat { get; set; }
        string Path { get; set; }
        string WorkingDirectory { set; }

        DialogResult ShowDialog(IWin32Window window);
    }
}

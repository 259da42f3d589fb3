/*
 * Progress dialog contract: Progress handlers return an int, Interval and CancelDisabled tune the
 * dialog, and Finished and TryCancel report completion and cancel attempts.
 */
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs
{
    public interface IProgressbarDialog : IDisposable
    {
        Control Parent { get; set; }
        bool CancelDisabled { get; set; }
        int Interval { get; set; }

        event ProgressEventHandler Progress;

        void Finish();
        DialogResult ShowDialog();

        event EventHandler<FinishedEventHandlerArgs> Finished;
        event EventHandler<CancelEventHandlerArgs> TryCancel;
    }
}

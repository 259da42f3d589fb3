/*
 * Window that shows training progress. Start and SetProgress feed it updates, ParsePreviousResults
 * loads earlier scores, and FinishWork ends a run gracefully or not. It raises
 * CheckStoppingConditions for the limit tests and StopRequested with a StopReason.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Communication;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface ITrainingProgressForm : IDisposable
    {
        event Action<CheckStoppingEventArgs> CheckStoppingConditions;
        event Action<StopReason> StopRequested;
        event EventHandler Closed;

        void Clear();
        void Start();
        void Show(IWin32Window window);
        void ParsePreviousResults(List<float> answer);
        void Disconnect();
        bool IsDisposed { get; }
        void SetProgress(ProgressInfo progressInfo);
        void SetMarque(bool value);
        void FinishWork(bool gracefulClosing);
        void ShowError(string message);
        void Close();
    }
}

using ZENLEVIO.Forms;
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Thread status dialog
    /// </summary>
    internal class ProgressbarDialog : IProgressbarDialog
    {
        /// <summary>
        /// Time in which dialog will be open if minimum time is greather to zero
        /// </summary>
        public int MinimalTime { get; set; } = 1;

        /// <summary>
        /// Progress event
        /// </summary>
        public event ProgressEventHandler Progress;

        /// <summary>
        /// Cancel event
        /// </summary>
        public event EventHandler<CancelEventHandlerArgs> TryCancel;

        /// <summary>
        /// Finish event
        /// </summary>
        public event EventHandler<FinishedEventHandlerArgs> Finished;

        /// <summary>
        /// Start time
        /// </summary>
        DateTime startTime;

        /// <summary>
        /// Check if we are in cancel mode
        /// </summary>
        bool cancelMode = false;

        /// <summary>
        /// If set progress bar status will be progressed automaticly.
        /// </summary>
        readonly bool automatic;

        /// <summary>
        /// Text to be displayed fater cancel button is clicked until progressive operation finishes.
        /// </summary>
        readonly string cancelText;

        /// <summary>
        /// Timer to controll dialog
        /// </summary>
        private readonly Timer timer = new Timer();

        /// <summary>
        /// Timer between finish event and close
        /// </summary>
        private readonly Timer endTimer = new Timer();

        /// <summary>
        /// UI which is instance of <see cref="WaitFormUI"/>
        /// </summary>
        WaitFormUI UI;

        /// <summary>
        /// First time try cancel
        /// </summary>
        bool isFirstCancel = true;

        /// <summary>
        /// The interval between every event in milliseconds.
        /// </summary>
        public int Interval
        {
            // Tick interval in milliseconds; the constructor sets 100.
            get { return timer.Interval; }
            set { timer.Interval = value; }
        }

        private Control parent;
        /// <summary>
        /// Parent <see cref="Control"/> for this dialog. It is neccessary to set to make Light and Dark theme dependent.
        /// </summary>
        public Control Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                // UI is created in the constructor, so the setter never sees a null UI.
                UI.Parent = parent;
            }
        }

        public bool CancelDisabled
        {
            get
            {
                // Reflects the button state, which UI_CancelClicked also disables.
                return !UI.Cancel.Enabled;
            }
            set
            {
                UI.Cancel.Enabled = !value;
            }
        }

        /// <summary>
        /// Initializes progress dialog.
        /// </summary>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="text">Header.</param>
        /// <param name="cancelingText">Text which will be dislayed after the cancel button is clicked</param>
        /// <param name="marque">Set true if progressbar will be automatic.</param>
        /// <param name="description">Optional description of operation. It will be displayed below progress bar.</param>
        public ProgressbarDialog(string title, string text, string cancelingText, bool marque, string description = "")
        {
            UI = new WaitFormUI();
            UI.Title = title;
            UI.Header = text;
            // Marquee mode means no progress values are applied by the timer.
            UI.ProgressBar.Style = marque ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
            UI.Message = description;
            UI.Cancel.Click += UI_CancelClicked;
            automatic = marque;
            cancelText = cancelingText;
            // The timer runs from construction, before the window is shown.
            timer.Start();
            timer.Tick += timer_Tick;
            timer.Interval = 100;

            // The end timer only runs after Finish when the minimal time has not passed.
            endTimer.Enabled = false;
            endTimer.Tick += endTimer_Tick;

            // Used by Finish to measure how long the dialog has been open.
            startTime = DateTime.Now;
        }

        /// <summary>
        /// Each tick updates progress, polls for completion, then polls for cancellation, in that
        /// order.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            //if progress is not automatic
            if (!automatic)
            {
                //All main system events are handled here
                if (Progress != null)
                    UI.ProgressBar.Value = Progress.Invoke(this);
                else if (UI.ProgressBar.Style != ProgressBarStyle.Marquee) //If progressbar is not in marquee mode and no custom progress is defined, we need to step it.
                    UI.ProgressBar.PerformStep();
            }
            //Check whether operation is finished
            if (Finished != null)
            {
                var finishedArg = new FinishedEventHandlerArgs();
                // The timer is stopped while the handler runs so a slow handler does not get
                // re-entered by further ticks.
                timer.Stop();

                Finished(this, finishedArg);

                if (finishedArg.Finished)
                    Finish();
                else
                    // Restarted only while the operation is not finished, so polling goes on
                    // until the window closes.
                    timer.Start();
            }

            if (cancelMode && TryCancel != null)
            {
                // Stopped so TryCancel handlers are not re-entered while they run.
                timer.Stop();

                var cancelArg = new CancelEventHandlerArgs();
                // IsFirst is true only on the first TryCancel call after the cancel button is
                // pressed.
                cancelArg.IsFirst = isFirstCancel;
                isFirstCancel = false;

                TryCancel(this, cancelArg);
                if (cancelArg.Canceled == true)
                {
                    cancelMode = false;
                    UI.DialogResult = DialogResult.Cancel;
                    // Returns without restarting the timer, since the window closes with Cancel.
                    return;
                }
                timer.Start();
            }
        }

        void endTimer_Tick(object sender, EventArgs e)
        {
            endTimer.Stop();
            endTimer.Enabled = false;
            UI.DialogResult = DialogResult.OK;
            UI.Close();
        }

        void UI_CancelClicked(object sender, EventArgs e)
        {
            if (TryCancel != null)
            {
                // Disabled so the user cannot request cancellation twice.
                UI.Cancel.Enabled = false;
                cancelMode = true;
                UI.Header = cancelText;
                UI.ProgressBar.Style = ProgressBarStyle.Marquee;

                // Restarts polling in automatic mode so the TryCancel handler is invoked on later
                // ticks.
                if (automatic)
                    timer.Start();
            }
            else
            {
                // With no TryCancel handler the window closes at once.
                UI.DialogResult = DialogResult.Cancel;
                UI.Close();
            }
        }

        /// <summary>
        /// Marks operation as finished
        /// </summary>
        public void Finish()
        {
            // Cancel polling ends once the operation is finished.
            cancelMode = false;
            timer.Stop();
            var deltaTime = DateTime.Now.Subtract(startTime);
            // MinimalTime is in milliseconds; with the default of 1 the window nearly always
            // closes at once.
            if (deltaTime.TotalMilliseconds > MinimalTime)
            {
                // A finished operation closes with OK here, as through the end timer path.
                UI.DialogResult = DialogResult.OK;
                UI.Close();
            }
            else
            {
                UI.ProgressBar.Value = 100;
                // At least 1 ms, because a timer interval must be positive.
                endTimer.Interval = Math.Max(1, MinimalTime);
                endTimer.Start();
            }
        }

        public DialogResult ShowDialog()
        {
            return UI.ShowDialog();
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return UI.ShowDialog(owner);
        }

        public void Dispose()
        {
            UI?.Dispose();
            timer?.Dispose();
            endTimer?.Dispose();
        }
    }


}

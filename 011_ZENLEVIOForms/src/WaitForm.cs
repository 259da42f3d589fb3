/*
 * Wraps the wait dialog form behind IWaitForm, hooking its Cancel click, closing and shown events
 * and forwarding display, progress and position calls to it. A close through the Cancel button
 * raises Cancelled once, while Close() clears allowCancelEvent first so that close stays silent. A
 * ManualResetEvent set on Shown lets another thread wait until the dialog is up before driving it.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ZENLEVIO.Forms
{
    public class WaitForm : IWaitForm
    {
        /// <summary>
        /// True means the next form closing reports a cancel; it is cleared after Cancelled fires,
        /// and by Close() before it closes the form.
        /// </summary>
        private bool allowCancelEvent;
        private ManualResetEvent dialogShownEvent;
        private WaitFormUI UI;

        public event EventHandler Cancelled;
        public event EventHandler Shown = delegate { };

        /// <summary>
        /// The Cancel button shows only when cancelHandler is given; without one, Cancelled stays
        /// null and OnCancelled raises nothing.
        /// </summary>
        public WaitForm(string title, string header, string message = "", EventHandler cancelHandler = null)
        {
            UI = new WaitFormUI();

            UI.Title = title;
            UI.Header = header;
            UI.Message = message;
            UI.Cancel.Visible = (cancelHandler != null);

            UI.Cancel.Click += UI_CancelClicked;
            UI.FormClosing += UI_FormClosing;
            UI.Shown += UI_Shown;

            Cancelled += cancelHandler;
            allowCancelEvent = true;

            dialogShownEvent = new ManualResetEvent(false);
        }

        private void UI_FormClosing(object sender, FormClosingEventArgs e)
        {
            OnCancelled();
        }

        /// <summary>
        /// Signals before forwarding Shown; the event is manual-reset, so every later
        /// WaitForDialogShow call returns at once.
        /// </summary>
        private void UI_Shown(object sender, EventArgs e)
        {
            dialogShownEvent.Set();
            Shown(sender, e);
        }

        /// <summary>
        /// Re-arms the flag so the FormClosing that follows raises Cancelled, and makes ShowDialog
        /// return DialogResult.Cancel.
        /// </summary>
        private void UI_CancelClicked(object sender, EventArgs e)
        {
            allowCancelEvent = true;
            UI.DialogResult = DialogResult.Cancel;
            UI.Close();
        }

        private void OnCancelled()
        {
            if (allowCancelEvent && Cancelled != null)
            {
                Cancelled(this, EventArgs.Empty);
                allowCancelEvent = false;
            }
        }

        /// <summary>
        /// Called from a worker thread, the method re-enters itself on the UI thread via Invoke;
        /// there the flag is cleared so this closing is not reported as a cancel.
        /// </summary>
        public void Close()
        {
            if (UI.InvokeRequired)
            {
                UI.Invoke(new Action(Close));
                return;
            }
            allowCancelEvent = false;
            UI.Close();
        }

        public void SetStyle(ProgressBarStyle newStyle)
        {
            UI.ProgressBar.Style = newStyle;
        }

        /// <summary>
        /// Marshalled like Close; the value must lie in the bar's 0..100 range, which the designer
        /// leaves at its default, or the ProgressBar setter throws.
        /// </summary>
        public void SetProgressBarValue(int value)
        {
            if (UI.InvokeRequired)
            {
                UI.Invoke(new MethodInvoker(() =>
                {
                    SetProgressBarValue(value);
                }));
                return;
            }
            UI.ProgressBar.Value = value;
        }

        public void SetPreferredScreen(Screen screen)
        {
            UI.SetPreferredScreen(screen);
        }

        public void WaitForDialogShow()
        {
            dialogShownEvent.WaitOne();
        }

        public void SetMessage(string message)
        {
            UI.Message = message;
        }

        public void Dispose()
        {
            UI?.Dispose();
        }

        public DialogResult ShowDialog()
        {
            return UI.ShowDialog();
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return UI.ShowDialog(owner);
        }

        public void Show(IWin32Window owner)
        {
            UI.Show(owner);
        }

        public void Show()
        {
            UI.Show();
        }

        public bool IsHandleCreated
        {
            get
            {
                return UI.IsHandleCreated;
            }
        }

        public DialogResult DialogResult
        {
            get
            {
                return UI.DialogResult;
            }
            set
            {
                UI.DialogResult = value;
            }
        }

        public bool CenterOnLoad
        {
            get
            {
                return UI.CenterOnLoad;
            }
            set
            {
                UI.CenterOnLoad = value;
            }
        }
    }

    public partial class WaitFormUI : Form
    {
        #region Properties
        public string Title
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }
        public string Header
        {
            get
            {
                return headerLabel.Text;
            }
            set
            {
                headerLabel.Text = value;
                PerformLayout();
            }
        }
        public string Message
        {
            get
            {
                return messageLabel.Text;
            }
            set
            {
                messageLabel.Text = value;
                // A null or empty message hides the label so it takes no space above the progress
                // bar.
                messageLabel.Visible = !string.IsNullOrEmpty(value);
                PerformLayout();
            }
        }
        public bool CenterOnLoad { get; set; }
        public Button Cancel { get { return cancelButton; } }
        public ProgressBar ProgressBar { get { return progressBar; } }

        /// <summary>
        /// Centers on the full screen bounds, taskbar area included: for bounds (1920, 0, 1920,
        /// 1080) and a 420x256 form, Location becomes (1920 + 960 - 210, 0 + 540 - 128) = (2670,
        /// 412).
        /// </summary>
        public void SetPreferredScreen(Screen screen)
        {
            Rectangle workingArea = screen.Bounds;
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(workingArea.X + (workingArea.Width / 2) - (this.Width / 2),
                                      workingArea.Y + (workingArea.Height / 2) - (this.Height / 2));
        }
        #endregion
        
        public WaitFormUI()
        {
            InitializeComponent();

            this.Load += new EventHandler(WaitForm_Load);

            cancelButton.Text = Common.Translator.Tr("&Cancel");
        }

        /// <summary>
        /// Vertically centers the header and message table inside centeringPanel on each layout
        /// pass; with its 131-pixel minimum height and a 71-pixel table, y = 65 - 35 = 30 by
        /// integer division.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            // center
            mainMessageTableLayoutPanel.Location = new Point(0,
                centeringPanel.Height / 2 - mainMessageTableLayoutPanel.Height / 2);
        }

        /// <summary>
        /// Runs before the form first appears, so CenterToParent replaces any position set earlier
        /// by SetPreferredScreen.
        /// </summary>
        private void WaitForm_Load(object sender, EventArgs e)
        {
            if (CenterOnLoad)
            {
                CenterToParent();
            }
        }
    }
}

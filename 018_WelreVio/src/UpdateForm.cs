using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WelreVio.BackwardCompatibility;
using WelreVio.Repository;
using ZENLEVIO.Common;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio
{
    /// <summary>
    /// The project updater window: updates the project with the project updater into a folder of
    /// its own under the temporary directory (as the command-line updater does with -o), showing
    /// its progress. It closes with OK and the updated project file, or shows the error and closes
    /// with Cancel.
    /// </summary>
    internal class UpdateForm : Form
    {
        private readonly Label statusLabel = new Label { Dock = DockStyle.Fill };
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom };
        private readonly BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
        private string projectFileName;

        public UpdateForm()
        {
            Text = Translator.Tr("Updating the project...");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 80);
            Padding = new Padding(10);
            Controls.Add(statusLabel);
            Controls.Add(progressBar);

            worker.DoWork += WorkerDoWork;
            worker.ProgressChanged += WorkerProgressChanged;
            worker.RunWorkerCompleted += WorkerCompleted;
        }

        public string UpdatedProjectFileName { get; private set; }

        public void BeginUpdateProject(string fileName)
        {
            projectFileName = fileName;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            worker.RunWorkerAsync(Path.Combine(DRAMEVANSettings.TemporaryDirectory, Guid.NewGuid().ToString()));
        }

        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            string outputDirectory = (string)e.Argument;
            var updater = new ProgramUpdater(projectFileName, NativeFiltersRepository.Instance, outputDirectory);
            updater.UpdateProgressChanged += (s, args) => worker.ReportProgress(args.ProgressPercentage, args.UserState);
            if (updater.Update(false))
            {
                e.Result = Path.Combine(outputDirectory, Path.GetFileName(projectFileName));
            }
        }

        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
            statusLabel.Text = (string)e.UserState;
        }

        /// <summary>
        /// A failed update reports its error as the last progress message; a project that cannot
        /// be updated at all throws.
        /// </summary>
        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            UpdatedProjectFileName = e.Error == null ? (string)e.Result : null;
            if (UpdatedProjectFileName == null)
            {
                MessageBox.Show(this, Text, Translator.Tr("Update failed."), e.Error?.Message ?? statusLabel.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            DialogResult = UpdatedProjectFileName != null ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}

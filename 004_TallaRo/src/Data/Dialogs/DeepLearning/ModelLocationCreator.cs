/*
 * A modal dialog that lets the user pick a directory for a deep-learning model and returns it in
 * ModelPath. The constructor pre-fills the selector in this order: an explicit location, then a
 * timestamped folder under the directory named by the AVS_DL_DEFAULTDIR environment variable, then
 * the first free model_NNN name under the working directory. Recent paths from DLSettings are
 * filtered by training mode. On OK the path is validated, and only a valid one is stored and
 * closes the dialog with an OK result.
 */
using ZENLEVIO.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    partial class ModelLocationCreator : Form, ILocationCreator
    {
        public ModelLocationCreator(TrainingMode trainingMode, string workingDirectory, string modelLocation = null)
        {
            InitializeComponent();
            Retranslate();
            // Equal minimum and maximum heights fix the height at the rescaled 300, so only the
            // width can change.
            this.MinimumSize = HighDPIHelper.Rescale(new Size(506, 300));
            this.MaximumSize = HighDPIHelper.Rescale(new Size(2000, 300));

            if (modelLocation==null)
            {
                string defaultDir = System.Environment.GetEnvironmentVariable("AVS_DL_DEFAULTDIR");

                if (!String.IsNullOrEmpty(defaultDir))
                {
                    if (!Directory.Exists(defaultDir))
                    {
                        // A failure to create the default directory is ignored. The Exists check
                        // below then leaves modelLocation null, and the later fallbacks apply.
                        try
                        {
                            Directory.CreateDirectory(defaultDir);
                        }
                        catch
                        {
                        }
                    }
                    if (Directory.Exists(defaultDir)) modelLocation = Path.Combine(defaultDir, DateTime.Now.ToString("yyMMddhhmmss"));
                }
            }
            // The selector is overwritten only when a location was found. Otherwise it keeps the
            // designer's empty file name.
            if (modelLocation != null) directorySelector.FileName = modelLocation;

            if (!String.IsNullOrEmpty(workingDirectory))
            {
                directorySelector.RootDirectory = workingDirectory;
                // The model_NNN search runs only when neither the caller nor the default directory
                // supplied a location and the root exists. The chosen name is relative to the
                // root.
                if(modelLocation==null && Directory.Exists(directorySelector.RootDirectory))
                {
                    // Tries model_000 through model_999 in order and takes the first name with no
                    // existing directory. For example, with model_000 and model_001 present it
                    // picks model_002. If all 1000 exist, the file name is left as it was.
                    for (int i = 0; i < 1000; ++i)
                    {
                        var name = "model_" + i.ToString("D3");
                        if (!Directory.Exists(Path.Combine(directorySelector.RootDirectory, name)))
                        {
                            directorySelector.FileName = name;
                            break;
                        }
                    }
                }
            }

            var paths = DLSettings.Instance.RecentModelPaths
                .AsEnumerable();

            // TrainingMode.NotSet means no filter: recent paths of every mode are offered.
            if (trainingMode != TrainingMode.NotSet)
                paths = paths.Where(i => i.Mode == trainingMode);

            directorySelector.RecentFiles = paths.Select(i => i.Path).ToList();

            if (DLSettings.Instance.UseCustomIcon)
                this.Icon = DLSettings.Instance.CustomIcon;
        }

        private void Retranslate()
        {
            title.Text = Translator.Tr("Select model location on disk");
            okButton.Text = Translator.Tr("OK");
            cancelButton.Text = Translator.Tr("Cancel");
            noticeLabel.Text = Translator.Tr("Please select either an empty directory where a new model configuration will be stored or " +
                        "an existing model configuration that you want to re-use.") + "\r\n\r\n" +
                       Translator.Tr("You may need up to a few hundreds of megabytes of free space there.");
            Text = Translator.Tr("Deep Learning Configuration");
        }

        public string ModelPath { get; private set; }

        private DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ZENLEVIO.Forms.MessageBox.Show(this, Translator.Tr("Deep Learning Editor"), header, message, buttons, icon);
        }

        /// <summary>
        /// Shows a warning and returns false at the first rule that fails: an empty path, one of
        /// the listed reserved characters, a path that resolves to a drive root such as C:\, or a
        /// relative path when there is no root directory. Any exception from resolving the path,
        /// such as one caused by a malformed path, is shown as an error and also gives false.
        /// </summary>
        private bool CheckSelectedPathValid()
        {
            try
            {
                if (String.IsNullOrEmpty(directorySelector.FileName))
                {
                    ShowMessageBox(Translator.Tr("Empty directory path"), Translator.Tr("Please provide valid path."), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }

                char[] invalidChars = { '$', '<', '>', '|', '?', '"', '*' };
                if (directorySelector.FileName.Any(c => invalidChars.Contains(c)))
                {
                    ShowMessageBox(Translator.Tr("Invalid characters in path"), Translator.Tr("Directory path cannot contain these characters: {0}",
                        String.Join(" ", invalidChars)), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                string fullPath = Path.GetFullPath(directorySelector.FileName);
                if (Directory.GetLogicalDrives().Any(ld => ld.Equals(fullPath, StringComparison.CurrentCultureIgnoreCase)))
                {
                    ShowMessageBox(Translator.Tr("Invalid directory path"), Translator.Tr("Please provide valid path."), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }
                if (String.IsNullOrEmpty(directorySelector.RootDirectory) && !Path.IsPathRooted(directorySelector.FileName))
                {
                    ShowMessageBox(Translator.Tr("Cannot use relative path"), Translator.Tr("Relative path cannot be used before saving the project."),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox(Translator.Tr("Invalid directory path"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // When validation fails nothing is set, so the dialog stays open and ModelPath keeps
            // its previous value, which is null on first use.
            if (CheckSelectedPathValid())
            {
                ModelPath = directorySelector.FileName;
                // Setting DialogResult on a modal form closes it and makes ShowDialog return OK.
                DialogResult = DialogResult.OK;
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.None;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Explicit interface implementation that shows the dialog modally with no owner window.
        /// </summary>
        System.Windows.Forms.DialogResult ILocationCreator.ShowDialog()
        {
            return this.ShowDialog();
        }
    }
}

/*
 * Lets the user pick one directory of images and then one mask directory for each class, and pairs
 * each image with the masks that share its file name without the extension. Setting Classes
 * rebuilds the rows of pickers, with the images row first and then one row per class, and then
 * recomputes the pairing. Any later change of directory recomputes the pairing again and refreshes
 * the count labels. When the dialog is closed with OK, the pairing is rebuilt and validated, and
 * the dialog stays open if validation fails or the user declines a warning. The result is read
 * from Paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class ImagesWithMasksSelector : Form, IImagesWithMasksSelectorDialog
    {
        public ImagesWithMasksSelector()
        {
            InitializeComponent();

            helpIcon.Cursor = TallaRo.Studio.Cursors.Hand;

            Text = Translator.Tr("Add images and masks");

            okButton.Text = Translator.Tr("OK");
            cancelButton.Text = Translator.Tr("Cancel");

            infoLabel.Text = Translator.Tr(
@"First, select directory where images are stored. Then, select directories where masks for each class are stored. Each mask should have same name as the corresponding image.");

            if (DLSettings.Instance.UseCustomIcon)
            {
                this.Icon = DLSettings.Instance.CustomIcon;
            }
        }

        /// <summary>
        /// Gets and sets list of classes
        /// </summary>
        public List<string> Classes
        {
            get => classes;
            set
            {
                classes = value;
                // UpdateControls must run before UpdatePaths, because UpdatePaths expects
                // classesControls to hold exactly classes.Count + 1 rows, with the images row at
                // index 0.
                UpdateControls();
                UpdatePaths();
            }
        }

        /// <summary>
        /// Gets and sets list of selected directories. First position is for images, subsequent are for classes.
        /// </summary>
        public List<string> SelectedDirectories
        {
            get => classesControls
                .Select(i => i.Item2.FileName)
                .ToList();
            set
            {
                // Assigns values by row position. Rows past the end of value get an empty string,
                // and extra entries in value are ignored.
                for (int j = 0; j < classesControls.Count; j++)
                {
                    classesControls[j].Item2.FileName = j < value.Count
                        ? value[j]
                        : "";
                }
            }
        }
        /// <summary>
        /// Generated paths to pairs of images and corresponding masks. Paths are empty if images and masks were not found in selected directories.
        /// </summary>
        public List<ImageWithMaskPaths> Paths => paths;

        /// <summary>
        /// Gets or sets extensions of allowed image files.
        /// </summary>
        public List<string> AllowedImageFiles { get; set; } = new List<string>();


        private List<string> classes = new List<string>();
        private List<ImageWithMaskPaths> paths = new List<ImageWithMaskPaths>();
        /// <summary>
        /// Each entry holds a caption label, a directory picker and a count label. Index 0 is the
        /// images row, and index i + 1 is the row for classes[i].
        /// </summary>
        private List<Tuple<Label, LoadFile, Label>> classesControls = new List<Tuple<Label, LoadFile, Label>>();

        /// <summary>
        /// Same layout as classesControls: index 0 counts the images found, and index i + 1 counts
        /// the images with an unambiguous mask for classes[i].
        /// </summary>
        private List<int> imageCounts = new List<int>();
        private List<string> duplicatedMasks = new List<string>();

        /// <summary>
        /// Appends one row. Its vertical position is derived from the number of rows that already
        /// exist, so the tuple must be added to classesControls only after the position is
        /// computed. For example, the third row (two existing rows) is placed at y = 2 *
        /// Rescale(50).
        /// </summary>
        private void AddClassControls(string labelText, string labelNumberText, string initialDirectory)
        {

            int margin = HighDPIHelper.Rescale(8);
            // Subtracts the panel's border and a margin on both sides so the row fits inside
            // classesPanel without horizontal scrolling.
            int width = classesPanel.Width - SystemInformation.BorderSize.Width * 4 - margin * 2;
            int height = HighDPIHelper.Rescale(50);

            var panel = new Panel();
            panel.Size = new Size(width, height);
            panel.Location = new Point(margin, height * classesControls.Count);
            panel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            var panelLabel = new Label();
            panelLabel.Text = labelText;
            panelLabel.Location = Point.Empty;
            panelLabel.Size = new Size(width / 2, HighDPIHelper.Rescale(20));
            panelLabel.TextAlign = ContentAlignment.MiddleLeft;

            var loadFile = new LoadFile();
            loadFile.LoaderMode = LoadFile.Mode.DirectoryMode;
            loadFile.FileName = initialDirectory;
            loadFile.BackColor = Color.Transparent;
            // Every edit of a directory triggers a full recomputation of the pairing.
            loadFile.FileNameChanged += SelectedPathChanged;
            loadFile.Location = new Point(0, HighDPIHelper.Rescale(20));
            loadFile.Size = new Size(width, HighDPIHelper.Rescale(25));
            loadFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            var labelNumber = new Label();
            labelNumber.Text = labelNumberText;
            labelNumber.Size = new Size(width / 2, HighDPIHelper.Rescale(20));
            labelNumber.Location = new Point(width / 2, 0);
            labelNumber.TextAlign = ContentAlignment.MiddleRight;
            labelNumber.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            panel.Controls.Add(panelLabel);
            panel.Controls.Add(loadFile);
            panel.Controls.Add(labelNumber);
            classesPanel.Controls.Add(panel);

            classesControls.Add(new Tuple<Label, LoadFile, Label>(panelLabel, loadFile, labelNumber));
        }

        /// <summary>
        /// Rebuilds all rows while keeping the previously chosen directories by position, not by
        /// class name. ElementAtOrDefault yields null for new rows; for example, growing from one
        /// class to three leaves rows 2 and 3 without a directory. The count labels start at 0
        /// until UpdatePaths runs.
        /// </summary>
        private void UpdateControls()
        {
            var oldPaths = new List<string>();
            foreach (var pair in classesControls)
            {
                oldPaths.Add(pair.Item2.FileName);
            }
            classesPanel.Controls.Clear();
            classesControls.Clear();
            AddClassControls(Translator.Tr("Images path:"), Translator.Tr("Images found: {0}", 0), oldPaths.ElementAtOrDefault(0));
            for (int j = 0; j < classes.Count; j++)
            {
                AddClassControls(Translator.Tr("Masks for '{0}' path:", classes[j]), Translator.Tr("Matching images: {0}", 0), oldPaths.ElementAtOrDefault(j + 1));
            }
        }

        /// <summary>
        /// Works in two passes. The first pass gives each image, in sorted order, the first mask
        /// per class whose name matches and removes that mask from the candidates. The second pass
        /// looks for further candidates with the same name; any image that has them loses that
        /// mask, and the conflict is recorded in duplicatedMasks.
        /// </summary>
        private void UpdatePaths()
        {
            paths = new List<ImageWithMaskPaths>();

            imageCounts = new List<int>();
            duplicatedMasks = new List<string>();

            // Images

            var images = GetImagesInDirectory(classesControls[0].Item2.FileName);
            imageCounts.Add(images.Count);
            classesControls[0].Item3.Text = Translator.Tr("Images found: {0}", images.Count);

            // Classes

            imageCounts.AddRange(Enumerable.Repeat(0, classes.Count));
            var possibleMasks = new List<List<string>>();
            // Skips the images row; the remaining lists line up with classes by index.
            foreach (var pair in classesControls.GetRange(1, classesControls.Count - 1))
            {
                possibleMasks.Add(GetImagesInDirectory(pair.Item2.FileName));
            }

            // Select matched images and masks

            for (int j = 0; j < images.Count; j++)
            {
                // Every image gets an entry even when no mask matches. MaskPaths has one slot per
                // class, and FirstOrDefault leaves null in a slot with no match.
                var pairPath = new ImageWithMaskPaths(images[j])
                {
                    MaskPaths = new List<string>()
                };

                string imageName = Path.GetFileNameWithoutExtension(images[j]);

                for (int i = 0; i < classes.Count; i++)
                {
                    // The comparison is ordinal and case-sensitive, and it ignores extensions. For
                    // example, masks "a.png" and "a.tif" both match image "a.jpg".
                    string matchedMask = possibleMasks[i].FirstOrDefault(k => Path.GetFileNameWithoutExtension(k).Equals(imageName));
                    pairPath.MaskPaths.Add(matchedMask);

                    if (!string.IsNullOrEmpty(matchedMask))
                    {
                        imageCounts[i + 1]++;
                        // After this removal, possibleMasks holds only the masks not yet taken,
                        // which is what lets the second pass detect ambiguity.
                        possibleMasks[i].Remove(matchedMask);
                    }
                }

                paths.Add(pairPath);
            }

            // Search for ambiguous masks

            for (int j = 0; j < images.Count; j++)
            {
                var pair = paths[j];
                string imageName = Path.GetFileNameWithoutExtension(images[j]);

                for (int i = 0; i < classes.Count; i++)
                {
                    if (!string.IsNullOrEmpty(pair.MaskPaths[i]))
                    {
                        var allMatchedMasks = new List<string>() { pair.MaskPaths[i] };
                        // Example: for image "a.jpg", the first pass took "a.png" (it sorts
                        // first), and "a.tif" is still a candidate. That makes two matches, so the
                        // slot is cleared and the class count drops by one.
                        allMatchedMasks.AddRange(possibleMasks[i].Where(k => Path.GetFileNameWithoutExtension(k).Equals(imageName)));
                        if (allMatchedMasks.Count > 1)
                        {
                            duplicatedMasks.Add("'" + classes[i] + "': " + string.Join(", ", allMatchedMasks.Select(k => Path.GetFileName(k))));
                            // An empty string and null are both treated as "no mask" by the
                            // IsNullOrEmpty checks.
                            pair.MaskPaths[i] = "";
                            imageCounts[i + 1]--;
                        }
                    }
                }
            }

            for (int i = 0; i < classes.Count; i++)
            {
                classesControls[i + 1].Item3.Text = Translator.Tr("Matching images: {0}", imageCounts[i + 1]);
            }
        }
        /// <summary>
        /// Returns an empty list when the path is null, empty or does not exist. Extensions are
        /// compared case-insensitively against AllowedImageFiles, which therefore needs entries
        /// with a leading dot as returned by Path.GetExtension. Sorting by full path makes the
        /// choice of the first match in UpdatePaths repeatable.
        /// </summary>
        private List<string> GetImagesInDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                return new List<string>();
            }

            return new DirectoryInfo(path)
                .EnumerateFiles()
                .Select(i => i.FullName)
                .Where(i => AllowedImageFiles.Contains(Path.GetExtension(i), StringComparer.OrdinalIgnoreCase))
                .OrderBy(i => i)
                .ToList();
        }

        /// <summary>
        /// Reads the state left by the latest UpdatePaths. Having no images blocks closing
        /// outright, while ambiguous masks and classes with no matches only warn and let the user
        /// continue or cancel.
        /// </summary>
        private bool ValidateImages()
        {
            if (imageCounts[0] == 0)
            {
                ShowMessageBox(Translator.Tr("No images found"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (duplicatedMasks.Any())
            {
                if (ShowMessageBox(new MessageBoxParameters()
                {
                    Header = Translator.Tr("Do you want to continue with ambiguous masks skipped?"),
                    Message = Translator.Tr("Some images have more than one matching mask. Ambiguous masks will be skipped."),
                    Details = Translator.Tr("Ambiguous masks: ") + Environment.NewLine + string.Join(Environment.NewLine, duplicatedMasks),
                    Buttons = MessageBoxButtons.OKCancel,
                    Icon = MessageBoxIcon.Warning
                }) == DialogResult.Cancel)
                {
                    return false;
                }
            }

            // Index 0 is already known to be non-zero here, so this effectively checks for classes
            // with no matched mask.
            if (imageCounts.Any(i => i == 0))
            {
                if (ShowMessageBox(Translator.Tr("Do you want to continue without some masks?"), Translator.Tr("Some classes do not have any masks selected."), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }

        private DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ZENLEVIO.Forms.MessageBox.Show(this, Translator.Tr("Deep Learning Editor"), header, message, buttons, icon);
        }
        /// <summary>
        /// Overwrites any owner and title already set in parameters so every message from this
        /// dialog looks the same.
        /// </summary>
        private DialogResult ShowMessageBox(MessageBoxParameters parameters)
        {
            parameters.Owner = this;
            parameters.Title = Translator.Tr("Deep Learning Editor");
            return ZENLEVIO.Forms.MessageBox.ShowCustom(parameters);
        }

        private void SelectedPathChanged(object sender, EventArgs e)
        {
            UpdatePaths();
        }

        /// <summary>
        /// Runs only for OK. Recomputing first makes validation see the directories as they are
        /// now, and setting e.Cancel keeps the dialog open so the user can fix the selection.
        /// </summary>
        private void ImagesWithMasksSelector_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                UpdatePaths();
                if (!ValidateImages())
                {
                    e.Cancel = true;
                }
            }
        }

        private void HelpIcon_Click(object sender, EventArgs e)
        {
            TallaRoHelp.Show("user_interface/DeepLearningTraining.html#imageswithmasks");
        }

        #region Form designer

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImagesWithMasksSelector));
            this.SuspendLayout();
            //
            // helpIcon
            //
            helpIcon = new PictureBox();
            //
            // infoPanel
            //
            infoPanel = new System.Windows.Forms.Panel();
            infoPanel.SuspendLayout();
            //
            // infoIcon
            //
            infoIcon = new System.Windows.Forms.PictureBox();
            //
            // infoLabel
            //
            infoLabel = new System.Windows.Forms.Label();
            //
            // classesPanel
            //
            classesPanel = new System.Windows.Forms.Panel();
            classesPanel.SuspendLayout();

            //
            // bottomPanel
            //
            bottomPanel = new System.Windows.Forms.Panel();
            bottomPanel.SuspendLayout();
            //
            // okButton
            //
            okButton = new System.Windows.Forms.Button();
            //
            // cancelButton
            //
            cancelButton = new System.Windows.Forms.Button();
            //
            // infoPanel
            //
            this.infoPanel.Name = "infoPanel";
            this.infoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoPanel.Location = new System.Drawing.Point(0, 0);
            this.infoPanel.Size = new System.Drawing.Size(650, 50);
            this.infoPanel.Controls.Add(this.infoIcon);
            this.infoPanel.Controls.Add(this.infoLabel);
            //
            // infoIcon
            //
            this.infoIcon.BackgroundImage = global::TallaRo.Data.Dialogs.Properties.Resources.info_48px;
            this.infoIcon.Location = new System.Drawing.Point(13, 13);
            this.infoIcon.Name = "infoIcon";
            this.infoIcon.Size = new System.Drawing.Size(24, 24);
            this.infoIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            //
            // infoLabel
            //
            this.infoLabel.Location = new System.Drawing.Point(50, 0);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(550, 50);
            this.infoLabel.Text = "(info text)";
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // classesPanel
            //
            this.classesPanel.Name = "classesPanel";
            this.classesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.classesPanel.AutoScroll = true;
            this.classesPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.classesPanel.Size = new System.Drawing.Size(650, 50);
            //
            // helpIcon
            //
            this.helpIcon.BackgroundImage = global::TallaRo.Data.Dialogs.Properties.Resources.help_16px;
            this.helpIcon.Location = new System.Drawing.Point(13, 13);
            this.helpIcon.Name = "helpIcon";
            this.helpIcon.Size = new System.Drawing.Size(16, 16);
            this.helpIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.helpIcon.Click += HelpIcon_Click;
            //
            // okButton
            //
            this.okButton.Name = "okButton";
            this.okButton.Location = new System.Drawing.Point(320, 15);
            this.okButton.Size = new System.Drawing.Size(80, 20);
            this.okButton.Text = "OK";
            this.okButton.Anchor = AnchorStyles.Right;
            this.okButton.AutoSize = true;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            //
            // cancelButton
            //
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Location = new System.Drawing.Point(410, 15);
            this.cancelButton.Size = new System.Drawing.Size(80, 20);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Anchor = AnchorStyles.Right;
            this.cancelButton.AutoSize = true;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            //
            // bottomPanel
            //
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 0);
            this.bottomPanel.Size = new System.Drawing.Size(500, 50);
            this.bottomPanel.Controls.Add(this.helpIcon);
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Controls.Add(this.cancelButton);
            //
            // ImagesWithMasksSelector
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(100, 100);
            this.MinimumSize = new System.Drawing.Size(650, 500);
            this.Size = new System.Drawing.Size(650, 500);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Controls.Add(classesPanel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.infoPanel);
            this.Name = "ImagesWithMasksSelector";
            this.Text = "Add images and masks";
            this.FormClosing += ImagesWithMasksSelector_FormClosing;
            this.CancelButton = this.cancelButton;
            this.AcceptButton = this.okButton;
            bottomPanel.ResumeLayout(false);
            classesPanel.ResumeLayout(false);
            infoPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Panel infoPanel;
        private PictureBox helpIcon;
        private PictureBox infoIcon;
        private Label infoLabel;
        private Panel classesPanel;
        private Panel bottomPanel;
        private Button okButton;
        private Button cancelButton;
        #endregion

        /// <summary>
        /// Explicit interface implementation that routes IDialog.ShowDialog to the modal
        /// Form.ShowDialog.
        /// </summary>
        DialogResult IDialog.ShowDialog() => ShowDialog();
    }
}

using System;
using System.IO;
using System.Windows.Forms;
using WelreVio;
using ZENLEVIO.Common;

namespace ZENLEVIO.Forms
{
    /// <summary>
    /// Form choosing a file for the program. Its path helpers are shared by the dialogs that hold
    /// a path with "make relative" / "make absolute" buttons; relative paths are relative to the
    /// program's directory, so they need a saved program.
    /// </summary>
    public class SelectingFileForm : Form
    {
        public enum OpenFileStrategy
        {
            Edit,
            SelectExisting,
            SelectOrCreateNew
        }

        public static ICurrentProgramFilePathProvider CurrentProgramPathProvider { get; set; }

        private readonly OpenFileStrategy strategy;
        private readonly string filter;
        private readonly TextBox pathTextBox = new TextBox { Left = 12, Top = 12, Width = 360, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
        private readonly Button browseButton = new Button { Left = 378, Top = 10, Width = 30, Text = "...", Anchor = AnchorStyles.Top | AnchorStyles.Right };
        private readonly Button makeRelativeButton = new Button { Left = 12, Top = 40, Width = 110 };
        private readonly Button makeAbsoluteButton = new Button { Left = 128, Top = 40, Width = 110 };

        /// <summary>
        /// A dialog holding one path, with a browse button and the relative/absolute buttons;
        /// the strategy decides whether browsing must find an existing file.
        /// </summary>
        public SelectingFileForm(OpenFileStrategy strategy, string filter, string path)
        {
            this.strategy = strategy;
            this.filter = filter;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(420, 104);
            makeRelativeButton.Text = Translator.Tr("Make Relative");
            makeAbsoluteButton.Text = Translator.Tr("Make Absolute");
            Button okButton = new Button { Left = 252, Top = 72, Width = 75, Text = Translator.Tr("OK"), DialogResult = DialogResult.OK };
            Button cancelButton = new Button { Left = 333, Top = 72, Width = 75, Text = Translator.Tr("Cancel"), DialogResult = DialogResult.Cancel };
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { pathTextBox, browseButton, makeRelativeButton, makeAbsoluteButton, okButton, cancelButton });

            pathTextBox.Text = path ?? string.Empty;
            pathTextBox.TextChanged += (s, e) => UpdateButtons();
            browseButton.Click += (s, e) => Browse();
            makeRelativeButton.Click += (s, e) => pathTextBox.Text = CreateRelativePath(pathTextBox.Text, ProgramSaved || AllowRelativePathWhenNotSaved, ProjectDirectory);
            makeAbsoluteButton.Click += (s, e) => pathTextBox.Text = CreateAbsolutePath(pathTextBox.Text, ProjectDirectory);
            UpdateButtons();
        }

        /// <summary>
        /// Lets a path be made relative while the program has no file yet (relative to the
        /// working directory then).
        /// </summary>
        public bool AllowRelativePathWhenNotSaved { get; set; }

        public string FileName
        {
            get { return pathTextBox.Text; }
        }

        private static bool ProgramSaved
        {
            get { return !string.IsNullOrEmpty(CurrentProgramPathProvider?.CurrentProgramFilePath); }
        }

        private static string ProjectDirectory
        {
            get { return ProgramSaved ? Path.GetDirectoryName(CurrentProgramPathProvider.CurrentProgramFilePath) : Directory.GetCurrentDirectory(); }
        }

        private void UpdateButtons()
        {
            UpdateButtonsState(pathTextBox.Text, makeRelativeButton, makeAbsoluteButton, ProgramSaved || AllowRelativePathWhenNotSaved ? ProjectDirectory : null);
        }

        private void Browse()
        {
            FileDialog dialog = strategy == OpenFileStrategy.SelectOrCreateNew
                ? new SaveFileDialog { OverwritePrompt = false }
                : new OpenFileDialog { CheckFileExists = strategy == OpenFileStrategy.SelectExisting };
            using (dialog)
            {
                dialog.Filter = filter;
                dialog.FileName = CreateAbsolutePath(pathTextBox.Text, ProjectDirectory);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    pathTextBox.Text = dialog.FileName;
            }
        }

        public static string ButtonsDisabledTip
        {
            get { return Translator.Tr("Save the program to make paths relative to its directory."); }
        }

        /// <summary>
        /// Only the button that changes the path is enabled: "relative" for a rooted path,
        /// "absolute" for a relative one; neither without a path or a program directory.
        /// </summary>
        public static void UpdateButtonsState(string path, Button makeRelative, Button makeAbsolute, string projectDirectory)
        {
            bool active = !string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(projectDirectory);
            bool rooted = active && Path.IsPathRooted(path);
            makeRelative.Enabled = rooted;
            makeAbsolute.Enabled = active && !rooted;
        }

        public static string CreateAbsolutePath(string path, string projectDirectory)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(projectDirectory) || Path.IsPathRooted(path))
                return path;
            return Path.GetFullPath(Path.Combine(projectDirectory, path));
        }

        public static string CreateRelativePath(string path, bool programSaved, string projectDirectory)
        {
            if (!programSaved || string.IsNullOrEmpty(path) || !Path.IsPathRooted(path))
                return path;
            return SystemTools.GetRelativePath(projectDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar, path);
        }
    }
}

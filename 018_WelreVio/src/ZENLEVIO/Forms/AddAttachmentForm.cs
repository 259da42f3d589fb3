/*
 * Dialog that edits one attachment: a named local file path or a website URL, plus a "show on
 * startup" flag that applies only to URLs. The constructor sets up controls according to the
 * OpenFileStrategy, reads the current program path from a static provider, and loads initial
 * values. Setting those values fires the same TextChanged and CheckedChanged handlers the user
 * triggers, and those handlers keep OK and the path buttons enabled or disabled. Paths are made
 * relative or absolute against the program's directory, so these buttons work only once the
 * program has a saved path. Callers read SelectedPath, Type, ShowOnStartup and AttachmentName
 * after an OK result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using TallaRo.Controls;
using ZENLEVIO.Common;
using WelreVio;
using WelreVio.Program;
using WelreVio.Properties;

namespace ZENLEVIO.Forms
{
    [SuppressMessage("ReSharper", "MergeConditionalExpression")]
    public partial class AddAttachmentForm : Form, ITranslatableControl
    {
        /// <summary>
        /// Holds the help tooltip for infoBox1. It is reused, so InitTip can retranslate it in
        /// place.
        /// </summary>
        private readonly ToolTip tip = new ToolTip();
        /// <summary>
        /// This is an OpenFileDialog or SaveFileDialog, depending on the strategy passed to the
        /// constructor.
        /// </summary>
        private readonly FileDialog fileDialog;

        private string FileName { get { return fileLocationTextBox.Text; } }

        private string Url { get { return urlSelection.Text; } }

        private readonly string pathToProgram;
        /// <summary>
        /// False before the program has been saved. It hides path conversion and shows the info
        /// icon.
        /// </summary>
        private bool ProgramSaved { get { return !string.IsNullOrEmpty(pathToProgram); } }

        private readonly string projectDirectory;
        /// <summary>
        /// Set when the startup checkbox must stay locked off. ShowOptions checks it so that
        /// switching type cannot re-enable the box.
        /// </summary>
        private bool startupDisabled = false;

        /// <summary>
        /// Returns the file box text for File type and the URL box text otherwise. The text is not
        /// trimmed, so it may be relative, absolute or empty.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                if (Type == AttachmentType.File)
                {
                    return FileName;
                }
                return Url;    
            }
        }

        public AttachmentType Type
        {
            // The type is Url only when the website radio is checked. In every other case,
            // including when neither radio is checked, it is File.
            get {
                if (!websiteSelected.Checked)
                {
                    return AttachmentType.File;
                }

                return AttachmentType.Url; 
            }
        }
        public bool ShowOnStartup
        {
            // A checked box counts only for URLs, so a file attachment always reports false.
            get { return showOnStartup.Checked && Type == AttachmentType.Url; }
        }

        private static ICurrentProgramFilePathProvider currentProgramPathProvider;
        /// <summary>
        /// This must be assigned before any instance is constructed, because the constructor reads
        /// CurrentProgramFilePath from it.
        /// </summary>
        public static ICurrentProgramFilePathProvider CurrentProgramPathProvider
        {
            set { currentProgramPathProvider = value; }
        }

        private SelectingFileForm.OpenFileStrategy strategy = SelectingFileForm.OpenFileStrategy.Edit;

        public string AttachmentName
        {
            get { return attachmentName.Text; }
        }

        /// <summary>
        /// The fileName argument holds either a path or a URL, depending on type. The constructor's
        /// steps run in order: controls, strategy, translation, program directory, and finally the
        /// initial values, whose change events settle the OK button.
        /// </summary>
        public AddAttachmentForm(string name, SelectingFileForm.OpenFileStrategy strategy, bool showOnStartup, AttachmentType type, string fileName = null, bool startupAttachementExists = false)
        {
            InitializeComponent();

            // When a startup attachment already exists and this one is not it, the checkbox is
            // disabled and stays off.
            if (startupAttachementExists && !showOnStartup)
            {
                this.showOnStartup.Enabled = false;
                startupDisabled = true;
            }

            this.strategy = strategy;
            switch (strategy)
            {
                // Edit and SelectExisting both browse existing files. OK starts disabled only when
                // no value was supplied.
                case SelectingFileForm.OpenFileStrategy.Edit:
                    fileDialog = new OpenFileDialog();
                    if (fileName == null)
                    {
                        btnOK.Enabled = false;
                    }
                    break;

                case SelectingFileForm.OpenFileStrategy.SelectExisting:
                    fileDialog = new OpenFileDialog();
                    if (fileName == null)
                    {
                        btnOK.Enabled = false;
                    }
                    break;

                case SelectingFileForm.OpenFileStrategy.SelectOrCreateNew:
                    // Turning OverwritePrompt off lets the user pick an existing file without a
                    // confirmation. This strategy also forces file type and disables every URL and
                    // startup control.
                    fileDialog = new SaveFileDialog { OverwritePrompt = false };
                    btnOK.Enabled = false;
                    websiteSelected.Enabled = false;
                    urlSelection.Enabled = false;
                    lbUrl.Enabled = false;
                    this.showOnStartup.Enabled = false;
                    this.showOnStartup.Checked = false;
                    fileSelected.Checked = true;
                    break;
                // Any other strategy gets a plain save dialog, and OK starts disabled.
                default:
                    fileDialog = new SaveFileDialog();
                    btnOK.Enabled = false;
                    break;
                }

            ShowOptions();

            Retranslate();

            fileDialog.Filter = Translator.Tr("All files") + "(*.*)|*.*";
            // The incoming startup flag is applied only to URL attachments and only if the
            // checkbox is not locked.
            if (type == AttachmentType.Url)
                this.showOnStartup.Checked = showOnStartup && !startupDisabled;

            pathToProgram = currentProgramPathProvider.CurrentProgramFilePath;
            projectDirectory = "";

            // Without a saved program there is no base directory, so both conversion buttons are
            // disabled. projectDirectory stays "".
            if (string.IsNullOrEmpty(pathToProgram))
            {
                buttonMakePathRelative.Enabled = false;
                buttonMakePathAbsolute.Enabled = false;
            }
            else
            {
                // For example, a program at C:\work\main gives "C:\work" as the base for relative
                // paths.
                projectDirectory = System.IO.Path.GetDirectoryName(pathToProgram);
            }

            fileLocationTextBox.Select();
            // Setting Text fires textChanged. The file and URL boxes are still empty at this
            // point, so OK is disabled.
            attachmentName.Text = name;
            // Focus ends on the name box.
            attachmentName.Select();

            SelectingFileForm.UpdateButtonsState(fileLocationTextBox.Text, buttonMakePathRelative, buttonMakePathAbsolute, projectDirectory);

            InitTip();
            Translator.RegisterTranslation(this);
            // With no initial value, the dialog opens blank with OK disabled.
            if (string.IsNullOrEmpty(fileName))
            {
                btnOK.Enabled = false;
                return;
            }

            // Checking the radio fires typeChanged, and setting the text fires textChanged. These
            // handlers enable OK when both the name and the value are non-empty.
            if (type == AttachmentType.File)
            {
                fileSelected.Checked = true;
                fileLocationTextBox.Text = fileName;
            }
            else
            {
                websiteSelected.Checked = true;
                urlSelection.Text = fileName;
            }
        }

        /// <summary>
        /// This runs from the constructor and again when the language changes, since the form
        /// registers itself with Translator. The title depends on whether the strategy is Edit.
        /// </summary>
        public void Retranslate()
        {
            if (strategy != SelectingFileForm.OpenFileStrategy.Edit)
                this.Text = Translator.Tr("Adding Attachment");
            else
                this.Text = Translator.Tr("Editing Attachment");

            btnCancel.Text = Translator.Tr("Cancel");
            btnOK.Text = Translator.Tr("OK");
            lbAvDataLocation.Text = Translator.Tr("File location") + ":";
            showOnStartup.Text = Translator.Tr("Show on startup");
            attachmentType.Text = Translator.Tr("Type");
            label1.Text = Translator.Tr("Name") + ":";

            fileDialog.Filter = Translator.Tr("All files") + "(*.*)|*.*";
            fileSelected.Text = Translator.Tr("From file") + ":";
            websiteSelected.Text = Translator.Tr("Link to website") + ":";
            buttonMakePathAbsolute.Text = Translator.Tr("Make Path Absolute");
            buttonMakePathRelative.Text = Translator.Tr("Make Path Relative");

            // The tooltip text is refreshed so it follows the current language.
            InitTip();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // this is needed because path regexp does not include '/' sign, but it cannot be one of a file path characters
            if (SelectedPath.Contains("/") || SelectedPath.Contains("?") || SelectedPath.Contains("*") || SelectedPath.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
            {
                if (Type == AttachmentType.File)
                {
                    MessageBox.Show(Translator.Tr("Attachment path contains invalid characters."), Translator.Tr("Path cannot contain the following characters:") + @" / | < > ? * """, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            // An empty name leaves the dialog open without any message.
            if (AttachmentName == string.Empty)
            {
                return;
            }
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void openFileBtn_Click(object sender, EventArgs e)
        {           
            // The dialog is prefilled with the current file name only when that file exists.
            if (!string.IsNullOrEmpty(FileName) && System.IO.File.Exists(FileName))
            {
                fileDialog.FileName = System.IO.Path.GetFileName(FileName);
            }
            else
            {
                fileDialog.FileName = string.Empty;
            }

            try
            {
                // GetFullPath resolves a relative path against the process's current directory. A
                // malformed path makes it throw, and the catch below then falls back to an empty
                // start directory.
                if (!string.IsNullOrEmpty(FileName) && System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FileName))))
                {
                    fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FileName));
                }
                else
                {
                    fileDialog.InitialDirectory = string.Empty;
                }
            }
            catch (Exception)
            {
                fileDialog.InitialDirectory = string.Empty;
            }
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen path is written as an absolute path. This fires textChanged, which
                // refreshes OK and the path buttons.
                fileLocationTextBox.Text = fileDialog.FileName;
            }
        }

        private void textChanged(object sender, EventArgs e)
        {
            // OK needs a name and a non-empty value for the current type. For example, name
            // "Manual", type File and file "" gives a disabled button.
            btnOK.Enabled = (AttachmentName != string.Empty) && ((FileName != string.Empty && Type == AttachmentType.File) || (Url != string.Empty && Type == AttachmentType.Url));

            // Only edits to the file box can change which path conversion applies.
            if (sender == fileLocationTextBox)
            {
                SelectingFileForm.UpdateButtonsState(fileLocationTextBox.Text, buttonMakePathRelative, buttonMakePathAbsolute, projectDirectory);
            }
        }

        private void buttonMakeDllPathAbsolute_Click(object sender, EventArgs e)
        {
            // The path is resolved against the program directory. The button is disabled when no
            // program directory exists.
            fileLocationTextBox.Text = SelectingFileForm.CreateAbsolutePath(FileName, projectDirectory);
            fileLocationTextBox.Focus();
        }

        private void buttonMakePathRelative_Click(object sender, EventArgs e)
        {
            // ProgramSaved is passed along with the base directory.
            fileLocationTextBox.Text = SelectingFileForm.CreateRelativePath(FileName, ProgramSaved, projectDirectory);
            fileLocationTextBox.Focus();
        }

        private void urlSelection_Enter(object sender, EventArgs e)
        {
            // Focusing a box selects its radio, and this fires typeChanged.
            websiteSelected.Checked = true;
        }

        private void fileLocationTextBox_Enter(object sender, EventArgs e)
        {
            fileSelected.Checked = true;
        }

        /// <summary>
        /// This runs for both radios on each switch, once for the one unchecked and once for the
        /// one checked, so the state is computed twice.
        /// </summary>
        private void typeChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = (AttachmentName != string.Empty) && ((FileName != string.Empty && Type == AttachmentType.File) || (Url != string.Empty && Type == AttachmentType.Url));
            if (fileSelected.Checked)
            {
                SelectingFileForm.UpdateButtonsState(fileLocationTextBox.Text, buttonMakePathRelative, buttonMakePathAbsolute, projectDirectory);
            }
            ShowOptions();
        }

        private void ShowOptions()
        {
            lbUrl.Enabled = websiteSelected.Checked;
            urlSelection.Enabled = websiteSelected.Checked;
            showOnStartup.Enabled = websiteSelected.Checked && !startupDisabled;

            lbAvDataLocation.Enabled = fileSelected.Checked;

            // The path buttons are only ever disabled here. Enabling them is left to
            // UpdateButtonsState, which knows whether the current path can be converted.
            if (!fileSelected.Checked)
            {
                buttonMakePathAbsolute.Enabled = fileSelected.Checked;
                buttonMakePathRelative.Enabled = fileSelected.Checked;
            }

            infoBox1.Enabled = fileSelected.Checked;
            fileLocationTextBox.Enabled = fileSelected.Checked;
            openFileBtn.Enabled = fileSelected.Checked;
        }

        internal void StartEditingFileame()
        {
            fileLocationTextBox.Select();
        }

        private void InitTip()
        {
            // The info icon is visible only while the program is unsaved. Its tooltip explains the
            // disabled path buttons.
            infoBox1.Visible = !ProgramSaved;
            tip.SetToolTip(infoBox1, SelectingFileForm.ButtonsDisabledTip);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The image that InitializeComponent gets from HighDPIHelper.ScaleImage is disposed
            // together with the form.
            openFileBtn?.Image.Dispose();

            base.Dispose(disposing);
        }
    }
}

/*
 * Collects the settings for a new filter library: its name, whether it is local or global, a
 * solution folder, a Visual Studio year and two checkbox options. The constructor checks one radio
 * button, and the CheckedChanged handlers set the folder loader's root directory and the path hint
 * label. On Load the combo box is filled with years and the highest detected one is selected, and
 * each selection change shows or hides the warning icon. The OK handler runs its checks in a fixed
 * order and sets DialogResult to OK only when all pass, after which the caller reads the results
 * through the properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelreVio;
using WelreVio.CodeGeneration;
using ZENLEVIO.Common;

namespace ZENLEVIO.Forms
{
    /// <summary>
    /// Form used for asking about details for new filter library
    /// </summary>
    public partial class AddingFilterForm : Form, ITranslatableControl
    {
        /// <summary>
        /// Root for relative solution folders of global libraries; it is also shown in the path
        /// hint label.
        /// </summary>
        private string globalUserFilterRootDirectory;
        /// <summary>
        /// May be null; every use goes through the ?. operator, so a missing provider behaves like
        /// an unsaved program.
        /// </summary>
        private ICurrentProgramFilePathProvider currentProgramPathProvider;
        /// <summary>
        /// Supplied by the caller and invoked as the last OK check; true means the name is free.
        /// </summary>
        private Predicate<string> canLibraryNameBeUsed;

        public AddingFilterForm(
            LibraryKind defaultKind,
            string solutionDirectoryPath,
            string globalUserFilterRootDirectory,
            ICurrentProgramFilePathProvider currentProgramPathProvider,
            Predicate<string> canLibraryNameBeUsed)
        {
            this.globalUserFilterRootDirectory = globalUserFilterRootDirectory;
            this.currentProgramPathProvider = currentProgramPathProvider;
            this.canLibraryNameBeUsed = canLibraryNameBeUsed;

            InitializeComponent();

            Translator.RegisterTranslation(this);
            // Both radio buttons start unchecked, so setting Checked here raises CheckedChanged,
            // whose handler reads the fields assigned above.
            if (defaultKind == LibraryKind.Local)
            {
                rbLocalLibrary.Checked = true;
            }
            else
            {
                rbGlobalLibrary.Checked = true;
            }

            lfSolutionDirectory.FileName = solutionDirectoryPath;
            // Relative paths in the loader resolve against the program's folder for a local
            // library (null when there is no provider or no saved program path), else against the
            // user filter root.
            lfSolutionDirectory.RootDirectory = rbLocalLibrary.Checked ? Path.GetDirectoryName(currentProgramPathProvider?.CurrentProgramFilePath) : globalUserFilterRootDirectory;
        }

        /// <summary>
        /// Kind of filter library
        /// </summary>
        public enum LibraryKind
        {
            /// <summary>
            /// The values start at 1, so default(LibraryKind) is neither member; the constructor
            /// treats any value other than Local as Global.
            /// </summary>
            Local = 1,
            Global = 2,
        }

        /// <summary>
        /// Gets name of new filter library.
        /// </summary>
        public string LibraryName 
        {
            get 
            {
                // Returned untrimmed; spaces are replaced with underscores only when the OK
                // handler builds file paths.
                return tbFilterName.Text;
            }
        }

        /// <summary>
        /// Gets path where new library should be created.
        /// </summary>
        public string SolutionDirectory
        {
            get
            {
                // May be relative; the OK handler resolves it against the loader's RootDirectory.
                return lfSolutionDirectory.FileName;
            }
        }

        /// <summary>
        /// Gets kind of library to create.
        /// </summary>
        public LibraryKind LibKind
        {
            get 
            {
                return rbLocalLibrary.Checked ? 
                    LibraryKind.Local : 
                    LibraryKind.Global;
            }
        }

        /// <summary>
        /// Gets whether or not add source code of example filters to solution
        /// </summary>
        public bool AddExampleFiltersToSolution
        {
            get 
            {
                return chbAddExampleFilters.Checked;
            }
        }


        /// <summary>
        /// Gets whether or not open solution in Visual Studio right after creating it
        /// </summary>
        public bool AutoStartVS
        {
            get
            {
                return chbAutoVS.Checked;
            }
        }

        /// <summary>
        /// Gets the Visual Studio version
        /// </summary>
        public VisualStudioDetails VisualStudio
        {
            get
            {
                // Matches on year alone and takes the first installed entry, Build Tools included;
                // with no match FirstOrDefault gives the type's default value.
                return VisualStudioDetails.InstalledVisualStudios
                    .FirstOrDefault(vs => vs.Year == VisualStudioVersion);
            }
        }

        /// <summary>
        /// Gets the Visual Studio version
        /// </summary>
        public VisualStudioDetails GetVisualStudio(bool allowBuildTools)
        {
            // Build Tools entries are dropped unless allowBuildTools is true; with true the result
            // equals the VisualStudio property.
            return VisualStudioDetails.InstalledVisualStudios
                .Where(vs => allowBuildTools || vs.Product != Microsoft.VisualStudio.Product.BuildTools)
                .FirstOrDefault(vs => vs.Year == VisualStudioVersion);
        }

        public int VisualStudioVersion
        {
            get
            {
                // Unboxes the selected year; the items are only the ints added in Load, and with
                // no selection this returns 0.
                return (int)(solutionComboBox.SelectedItem ?? 0);
            }
        }

        #region ITranslatableControl Members

        /// <summary>
        /// Retranslates localized GUI strings
        /// </summary>
        public void Retranslate()
        {
            // labelPathInfo is not set here because RefreshPathInfoLabel writes its text whenever
            // the library kind changes.
            lbFilterName.Text = Translator.Tr("Library name:");
            chbAutoVS.Text = Translator.Tr("Automatically open solution of new filter library in Visual Studio");
            this.Text = Translator.Tr("Creating New Filter Library");
            lbVsVersion.Text = Translator.Tr("Solution version:");
            btnCancel.Text = Translator.Tr("Cancel");
            lbLibraryKind.Text = Translator.Tr("Library type:");
            lbSolutionLocation.Text = Translator.Tr("Solution location:");
            rbLocalLibrary.Text = Translator.Tr("Local library (for this project only)");
            rbGlobalLibrary.Text = Translator.Tr("Global library (for all projects)");
            chbAddExampleFilters.Text = Translator.Tr("Add source code of example filters to solution");                      
            lfSolutionDirectory.BrowseDialogDescription = Translator.Tr("Select the folder for solution");
            vsTooltip.SetToolTip(this.chbAutoVS, Translator.Tr("An appropriate Visual Studio was found."));            
        }

        #endregion

        private void rbLocalLibrary_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both checking and unchecking, so this runs on every switch
            // of the library kind.
            lfSolutionDirectory.RootDirectory = Path.GetDirectoryName(currentProgramPathProvider?.CurrentProgramFilePath);
            RefreshPathInfoLabel();
        }

        private void rbGlobalLibrary_CheckedChanged(object sender, EventArgs e)
        {
            lfSolutionDirectory.RootDirectory = globalUserFilterRootDirectory;
            RefreshPathInfoLabel();
        }

        /// <summary>
        /// Keeps the hint text matched to whichever root the loader resolves against.
        /// </summary>
        private void RefreshPathInfoLabel()
        {
            if (rbLocalLibrary.Checked) 
            {
                labelPathInfo.Text = Translator.Tr("(Relative to project location)");
            }
            else 
            {
                labelPathInfo.Text = 
                    string.Format(
                        Translator.Tr("(Relative to '{0}')"),
                        globalUserFilterRootDirectory);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The name must be non-blank and contain no invalid file-name characters; for example,
            // "My:Filter" is rejected.
            bool libNameValid = !string.IsNullOrWhiteSpace(LibraryName) &&
                LibraryName.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
            bool dirNameValid = true;
            try
            {
                // Only the exception matters: a malformed path throws, and the result is
                // discarded.
                Path.GetFullPath(SolutionDirectory);
            }
            catch 
            {
                dirNameValid = false;
            }
            if (!libNameValid || !dirNameValid)
            {
                // If the name passed, the directory must have failed, which picks the title.
                MessageBox.Show(
                    this,
                    "",
                    libNameValid ? Translator.Tr("Invalid solution directory name") : Translator.Tr("Invalid library name"),
                    "",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            // A local library with a relative folder has nothing to resolve against while the
            // program has no saved path, so such a path is refused.
            if (rbLocalLibrary.Checked && 
                string.IsNullOrEmpty(currentProgramPathProvider?.CurrentProgramFilePath) && 
                !Path.IsPathRooted(SolutionDirectory))
            {
                MessageBox.Show(
                    this,
                    "",
                    Translator.Tr("Cannot use relative path"),
                    Translator.Tr("Relative path is not allowed for project that has not been saved."),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // Path.Combine drops earlier parts when a later part is rooted, so an absolute
            // SolutionDirectory ignores the root. Example: root "C:\Filters", folder "Lib" and
            // name "My Filter" give "C:\Filters\Lib\My_Filter".
            string basePath = Path.Combine(lfSolutionDirectory.RootDirectory ?? string.Empty, SolutionDirectory, LibraryName.Replace(" ", "_"));
            List<string> potentialFilesToBeOverwritten = new List<string>();
            // These four files would be written for the library; the first one that already exists
            // stops the dialog and its full path is shown.
            potentialFilesToBeOverwritten.Add(basePath + ".sln");
            potentialFilesToBeOverwritten.Add(basePath + ".vcxproj");
            potentialFilesToBeOverwritten.Add(basePath + ".cpp");
            potentialFilesToBeOverwritten.Add(basePath + ".h");

            foreach (string fileFullPath in potentialFilesToBeOverwritten) 
            {
                if (File.Exists(fileFullPath))
                {
                    MessageBox.Show(
                        Translator.Tr("File already exists"),
                        string.Format(
                            Translator.Tr("File '{0}' already exists. Please use a different name."), 
                            fileFullPath),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }
            }

            // The predicate receives the name as typed, with spaces, not the underscored file
            // name.
            if (!canLibraryNameBeUsed.Invoke(LibraryName))
            {
                MessageBox.Show(
                    Translator.Tr("Library name already in use"),
                    Translator.Tr("A filter library with given name is already loaded or added to the project as the local user filters library. Please use a different name."),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
            // Setting DialogResult closes the modal dialog; each early return above leaves it open
            // for correction.
            DialogResult = DialogResult.OK;
        }

        private void AddingFilterForm_HelpRequested(object sender, EventArgs hlpevent)
        {
            // Wired to both HelpButtonClicked and HelpRequested, so the title-bar help button and
            // F1 open the same page.
            TallaRoHelp.Show("extensibility/CreatingUserFilters.html");
        }

        private void AddingFilterForm_Load(object sender, EventArgs e)
        {
            // Stored as boxed ints, which VisualStudioVersion unboxes; SolutionComboBox_Format
            // supplies the display text.
            solutionComboBox.Items.AddRange(new object[] { 2015, 2017, 2019 });
            // Falls back to the last item, 2019, when the highest detected year is absent or not
            // in the list.
            if (VisualStudioDetails.HighestVisualStudio.Year is int highest && solutionComboBox.Items.Contains(highest))
            {
                solutionComboBox.SelectedItem = highest;
            } 
            else
            {
                solutionComboBox.SelectedItem = solutionComboBox.Items[solutionComboBox.Items.Count - 1];
            }
        }

        private void SolutionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The icon appears when no installation with the selected year exists; the tooltip
            // text is only set when not even Build Tools matches.
            solutionWarningPicture.Visible = VisualStudio.IsEmpty;
            if (GetVisualStudio(allowBuildTools: true).IsEmpty)
            {
                vsTooltip.SetToolTip(
                    solutionWarningPicture,
                    Translator.Tr("Visual Studio {0} is either not installed or couldn't be detected.", VisualStudioVersion));
            }
        }

        private void SolutionComboBox_Format(object sender, ListControlConvertEventArgs e)
        {
            // Only the display text changes, for example 2017 becomes "Visual Studio 2017", so the
            // item stays an int.
            e.Value = $"Visual Studio {e.ListItem}";
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZENLEVIO.Common;

namespace ZENLEVIO.Controls
{
    /// <summary>
    ///     User control for loading file, with options to convert the file path into an absolute or a relative path.
    /// </summary>
    public partial class AdvancedLoadFile : Control

    {
        #region Private fields

        /// <summary>
        ///     Root directory for relative path.
        /// </summary>
        private string _rootDirectory;

        #endregion

        #region Properties

        /// <summary>
        ///     Flag that indicates whether the <see cref="AdvancedLoadFile" /> control is read-only.
        /// </summary>
        public bool ReadOnly
        {
            get { return loadFileControl.ReadOnly; }
            set
            {
                loadFileControl.ReadOnly = value;
                // Read-only hides the conversion buttons even when a root directory is set.
                PathButtonsEnabled = !value && !string.IsNullOrWhiteSpace(RootDirectory);
            }
        }

        /// <summary>
        ///     Gets or sets operation mode - either single file or multiple files mode.
        /// </summary>
        public LoadFile.Mode LoaderMode
        {
            get { return loadFileControl.LoaderMode; }
            set { loadFileControl.LoaderMode = value; }
        }

        /// <summary>
        ///     Gets or sets the file filter string
        /// </summary>
        /// <remarks>
        ///     Delegates to <see cref="LoadFile" /> property.
        /// </remarks>
        [System.ComponentModel.DefaultValue("")]
        public string Filter
        {
            get { return loadFileControl.Filter; }
            set { loadFileControl.Filter = value; }
        }

        /// <summary>
        ///     Gets or sets the selected file name.
        /// </summary>
        /// <remarks>
        ///     Delegates to the <see cref="LoadFile" /> property.
        /// </remarks>
        [System.ComponentModel.DefaultValue("")]
        public string FileName
        {
            get { return loadFileControl.FileName; }
            set { loadFileControl.FileName = value; }
        }

        /// <summary>
        ///     Initial Directory to open the browse window in
        /// </summary>
        public string InitialDirectory
        {
            get { return loadFileControl.InitialDirectory; }
            set { loadFileControl.InitialDirectory = value; }
        }

        /// <summary>
        ///     A list of recently opened files
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.DefaultValue(null)]
        public List<string> RecentFiles
        {
            get { return loadFileControl.RecentFiles; }
            set { loadFileControl.RecentFiles = value; }
        }

        /// <summary>
        ///     Short description of a file to be displayed in the just opened Open file dialog (hidden beneath the actual browsing
        ///     dialog).
        /// </summary>
        public string BrowseDialogDescription
        {
            get { return loadFileControl.BrowseDialogDescription; }
            set { loadFileControl.BrowseDialogDescription = value; }
        }

        /// <summary>
        ///     Browse button enabled flag
        /// </summary>
        public bool BrowseButtonEnabled
        {
            get { return loadFileControl.Enabled; }
            set { loadFileControl.Enabled = value; }
        }

        /// <summary>
        ///     Path buttons enabled flag.
        /// </summary>
        public bool PathButtonsEnabled
        {
            get { return absolutizeButton.Enabled; }
            set
            {
                // Whatever the caller asks for, the buttons stay disabled while RootDirectory is
                // null, empty or whitespace, because both conversions need it.
                bool enabled = value && !string.IsNullOrWhiteSpace(RootDirectory);
                absolutizeButton.Enabled = enabled;
                relativizeButton.Enabled = enabled;
            }
        }

        #endregion

        #region Events

        /// <summary>
        ///     Occurs when the file name is changed.
        /// </summary>
        public event EventHandler FileNameChanged
        {
            // Forwards subscriptions straight to the inner control's TextChanged. Any text change
            // raises it, including the conversions done by the path buttons.
            add { loadFileControl.TextChanged += value; }
            remove { loadFileControl.TextChanged -= value; }
        }

        /// <summary>
        ///     Gets or sets the root directory for relative paths. The path buttons are enabled only when it is set.
        /// </summary>
        public string RootDirectory
        {
            get { return _rootDirectory; }

            set
            {
                _rootDirectory = value;

                // Setting the root overwrites any earlier PathButtonsEnabled value. A non-blank
                // root enables the buttons unless ReadOnly is true.
                PathButtonsEnabled = !ReadOnly && !string.IsNullOrWhiteSpace(_rootDirectory);
            }
        }

        #endregion

        /// <summary>
        ///     Initializes a new instance of the <see cref="AdvancedLoadFile" /> control.
        /// </summary>
        public AdvancedLoadFile()
        {
            InitializeComponent();

            // Both buttons start disabled because no root directory exists yet.
            absolutizeButton.Enabled = false;
            relativizeButton.Enabled = false;
            absolutizeButton.Text = Translator.Tr("Absolute");
            relativizeButton.Text = Translator.Tr("Relative");
            pathLabel.Text = Translator.Tr("Convert path to:");
        }

        #region Private methods

        /// <summary>
        ///     Converts the specified path into an absolute path.
        /// </summary>
        private void absolutizeButton_Click(object sender, EventArgs e)
        {
            // The handler can still run with no root, for example if it is called directly, so it
            // returns without changing anything.
            if (string.IsNullOrWhiteSpace(RootDirectory))
            {
                return;
            }

            string pathText = loadFileControl.FileName;

            // An empty file name is left as it is rather than turned into the bare root.
            if (string.IsNullOrWhiteSpace(pathText))
            {
                return;
            }

            loadFileControl.FileName = PathUtility.ToAbsolute(pathText, RootDirectory);

            // Focus returns to the file box so the user can keep editing the converted path.
            loadFileControl.Focus();
        }

        /// <summary>
        ///     Converts the specified path into a relative path.
        /// </summary>
        private void relativizeButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(RootDirectory))
            {
                return;
            }

            string pathText = loadFileControl.FileName;

            if (string.IsNullOrWhiteSpace(pathText))
            {
                return;
            }

            // When the path's root differs from RootDirectory's root, the text is first joined
            // onto RootDirectory before it is made relative.
            if (System.IO.Path.GetPathRoot(pathText) != System.IO.Path.GetPathRoot(RootDirectory))
            {
                pathText = System.IO.Path.Combine(RootDirectory, pathText);
            }

            loadFileControl.FileName = PathUtility.ToRelative(pathText, RootDirectory);

            // Focus returns to the file box so the user can keep editing the converted path.
            loadFileControl.Focus();
        }

        #endregion
    }
}

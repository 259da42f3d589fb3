using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using ZENLEVIO.Controls.Properties;
using TallaRo.Controls;

namespace ZENLEVIO.Controls
{
    /// <summary>
    /// A control for selecting a file or a directory from a disc.
    /// </summary>
    public class LoadFile : Panel
    {
        private ComboBox nameComboBox;
        private OpenFileDialog openFileDialog;
        private TallaRo.FolderBrowserDialog folderBrowserDialog;
        private Button openButton;
        public enum Mode 
        {
            FileMode,
            DirectoryMode
        };

        /// <summary>
        /// A control for selecting a file or a directory from a disc.
        /// </summary>
        public LoadFile()
        {
            LoaderMode = Mode.FileMode;
            DoubleBuffered = true;
            // Assigned before InitializeComponent adds the children, so every layout pass uses
            // this engine. The get-only property can only be assigned in the constructor.
            LayoutEngine = new LoadFileLayoutEngine();
            InitializeComponent();
            // Raised for typing, for picking a recent entry and for dialog results alike, since
            // all of them change Text.
            nameComboBox.TextChanged += (s,o) => { FileNameChanged?.Invoke(this, EventArgs.Empty); };
        }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        public Mode LoaderMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [read only]; otherwise, <c>false</c>.
        /// </value>
        public bool ReadOnly
        {
            get { return !nameComboBox.Enabled; }

            set
            {
                // Also disables the browse button, but BrowseButtonEnabled can turn it back on on
                // its own.
                nameComboBox.Enabled = !value;
                BrowseButtonEnabled = !value;
            }
        }

        /// <summary>
        /// Gets or sets the filter, which is used in the OpenFileDialog.
        /// </summary>
        public string Filter
        {
            get { return openFileDialog.Filter; }

            set { openFileDialog.Filter = value; }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        public string FileName
        {
            get { return nameComboBox.Text; }
            set { nameComboBox.Text = value; }
        }

        /// <summary>
        /// Gets or sets the recent files.
        /// </summary>
        public List<string> RecentFiles
        {
            get
            {
                // Returns a new list on each read; editing it does not change the combo until it
                // is assigned back.
                List<string> list = new List<string>();

                foreach (object file in nameComboBox.Items)
                {
                    list.Add(file.ToString());
                }

                return list;
            }

            set
            {
                nameComboBox.Items.Clear();

                // A null value leaves the list empty.
                if (value == null)
                {
                    return;
                }

                foreach (string item in value)
                {
                    nameComboBox.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Sets the initial directory. This can't save download drive information.
        /// </summary>
        /// <value>
        /// The initial directory.
        /// </value>
        public string InitialDirectory { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the browse dialog description.
        /// </summary>
        /// <value>
        /// The browse dialog description.
        /// </value>
        public string BrowseDialogDescription
        {
            get { return folderBrowserDialog.Title; }
            set { folderBrowserDialog.Title = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the browse button enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the browse button is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool BrowseButtonEnabled
        {
            get { return openButton.Enabled; }

            set { openButton.Enabled = value; }
        }

        public override LayoutEngine LayoutEngine { get; }

        private class LoadFileLayoutEngine : LayoutEngine
        {
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                LoadFile loadFile = container as LoadFile;

                if (loadFile != null)
                {
                    Button button = loadFile.Controls.OfType<Button>().FirstOrDefault();
                    ComboBox comboBox = loadFile.Controls.OfType<ComboBox>().FirstOrDefault();

                    if (button == null || comboBox == null)
                    {
                        // Without both children there is nothing to arrange.
                        return false;
                    }

                    comboBox.Location = new Point(loadFile.Padding.Left + comboBox.Margin.Left, loadFile.Padding.Top + comboBox.Margin.Top);
                    // Example: width 432, no padding, combo margin 0, button 32 wide with a 2 px
                    // left margin gives a combo 398 wide and the button at x 400.
                    comboBox.Width = loadFile.Width - loadFile.Padding.Horizontal - comboBox.Margin.Horizontal - button.Width - button.Margin.Horizontal;

                    // The button is 2 px taller and 1 px higher than the combo.
                    button.Height = comboBox.Height + 2;
                    button.Top = comboBox.Top - 1;
                    button.Left = comboBox.Right + button.Margin.Left + comboBox.Margin.Right;
                }

                // No question of layout size changes, so we return false
                return false;
            }
        }

        /// <summary>
        /// Called when the file name changes.
        /// </summary>
        public event EventHandler FileNameChanged;

        private void InitializeComponent()
        {
            this.folderBrowserDialog = new TallaRo.FolderBrowserDialog();
            this.nameComboBox = new ComboBox();
            this.openButton = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.SuspendLayout();

            // 
            // nameComboBox
            // 
            
            this.nameComboBox.Location = new Point(0, 0);
            this.nameComboBox.Margin = new Padding(0);
            this.nameComboBox.Name = "nameComboBox";
            this.nameComboBox.Size = new Size(400, 21);
            this.nameComboBox.Margin = Padding.Empty;
            this.nameComboBox.TabIndex = 0;

            // 
            // openButton
            // 
            openButton.BackColor = Color.Transparent;
            openButton.Image = HighDPIHelper.ScaleImage(Resources.load);
            openButton.Location = new Point(400, 0);
            openButton.Margin = new Padding(2, 0, 0, 0);
            openButton.Name = "openButton";
            openButton.Size = new Size(32, 21);
            openButton.TabIndex = 1;
            this.openButton.Click += new EventHandler(this.LoadButton_Click);

            // 
            // LoadFile
            // 
            this.Controls.Add(this.nameComboBox);
            this.Controls.Add(this.openButton);
            this.Margin = new Padding(0);
            MinimumSize = new Size(200, 21);
            this.Name = "LoadFile";
            this.Size = new System.Drawing.Size(432, 21);
           
            this.ResumeLayout(false);
        }

        private void LoadButton_Click(object sender, EventArgs e)
        {
            if (LoaderMode == Mode.FileMode)
            {
                this.openFileDialog.InitialDirectory = !string.IsNullOrWhiteSpace(FileName) ? System.IO.Path.GetDirectoryName(FileName) : this.InitialDirectory;
                this.openFileDialog.FileName = this.FileName;

                if (this.openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    this.nameComboBox.Text = this.openFileDialog.FileName;
                }
            }
            else if (LoaderMode == Mode.DirectoryMode)
            {
                // FileName holds a directory in this mode, so the browser opens at its parent. For
                // example, C:\a\b opens at C:\a.
                this.folderBrowserDialog.SelectedPath = !string.IsNullOrWhiteSpace(FileName) ? System.IO.Path.GetDirectoryName(FileName) : this.InitialDirectory;

                // selecting a proper directory
                if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    this.nameComboBox.Text = this.folderBrowserDialog.SelectedPath;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The image came from HighDPIHelper.ScaleImage in InitializeComponent and is released
            // here.
            openButton?.Image.Dispose();
            base.Dispose(disposing);
        }
    }
}

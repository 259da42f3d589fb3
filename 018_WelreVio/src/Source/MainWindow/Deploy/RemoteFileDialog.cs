/*
 * Shows a remote directory listing that a data provider supplies, and lets the user pick a program
 * file from it. Each navigation step hands a path to the provider through Populate. The reply
 * arrives through the FileListReceived event, possibly on another thread, and only then are
 * CurrentDirectory, the path box and the list rebuilt. Choosing a disk, folder or parent entry
 * requests a new path built from CurrentDirectory. Choosing a file sets FileName and closes the
 * dialog with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Common.Source;
using ZENLEVIO.Forms;
using Translator = ZENLEVIO.Common.Translator;

namespace WelreVio.Source.MainWindow.Deploy
{
    public class RemoteFileDialog : Form
    {
        private readonly DataProviderBase _dataProvider;
        /// <summary>
        /// Set from the directory the provider reports back, not from the requested path. An empty
        /// string stands for the level above the drive roots, shown as "Computer".
        /// </summary>
        public string CurrentDirectory = "{Executor}";

        /// <summary>
        /// Filled only by CloseWindowSuccess just before the dialog closes with OK, so it stays
        /// empty after Cancel.
        /// </summary>
        public string FileName = string.Empty;

        public RemoteFileDialog(DataProviderBase dataProvider)
        {
            InitializeComponent();

            _dataProvider = dataProvider;
            // Removed again in Dispose, so the provider does not keep calling into a disposed
            // form.
            _dataProvider.FileListReceived += DataProviderOnFileListReceived;

            comboBoxFileType.SelectedIndex = 0;

            comboBoxRecentDirectories.Items.Clear();
            comboBoxRecentDirectories.Items.AddRange(new object[] { new ComboBoxItem("{Computer}", "Computer"), new ComboBoxItem("{Desktop}", "Desktop"), new ComboBoxItem("{Executor}", "AvExecutor Directory") });
            // Index 2 is the "{Executor}" entry, which matches the initial CurrentDirectory.
            comboBoxRecentDirectories.SelectedIndex = 2;

            // Only sends the request; the list stays empty until DataProviderOnFileListReceived
            // handles the reply.
            Populate(CurrentDirectory);

            // Runs after InitializeComponent so the translated texts replace the designer
            // defaults.
            Translate();
        }

        private void Translate()
        {
            labelRemoteDir.Text = Translator.Tr("Remote Path") + ":";
            labelFileName.Text = Translator.Tr("File Name") + ":";

            columnName.Text = Translator.Tr("Name");
            columnType.Text = Translator.Tr("Type");
            columnModified.Text = Translator.Tr("Data modified");
            columnSize.Text = Translator.Tr("Size");
        }

        private void UpdateCurrentDirectoryText()
        {
            var text = CurrentDirectory;
            // Other values, such as a placeholder like "{Executor}" or a real path, are shown
            // unchanged.
            if (string.IsNullOrEmpty(CurrentDirectory) || CurrentDirectory == "{Computer}")
            {
                text = "Computer";
            }
            comboBoxRecentDirectories.Text = text;
        }

        /// <summary>
        /// Calls from a non-UI thread re-run this handler on the UI thread through the blocking
        /// Invoke, and are dropped once the form is disposed.
        /// </summary>
        private void DataProviderOnFileListReceived(DirectoryFileList directoryData)
        {
            if (InvokeRequired)
            {
                if (!IsDisposed)
                {
                    Invoke(new MethodInvoker(() => this.DataProviderOnFileListReceived(directoryData)));
                }
                return;
            }

            if (!string.IsNullOrEmpty(directoryData.ErrorMessage))
            {
                // An error reply keeps the previous listing and CurrentDirectory, so the user
                // stays where they were.
                ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Could not read remote file list"), directoryData.ErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // Later relative navigation in PerformSelection is combined with this reported
            // directory.
            CurrentDirectory = directoryData.Directory;
            UpdateCurrentDirectoryText();
            // Clears a selection that belonged to the previous listing.
            textBoxSelectedFile.Text = string.Empty;

            // Redraw is suspended while the list is rebuilt; the finally block always resumes it,
            // even when a swallowed exception leaves the list partly filled.
            FileListView.BeginUpdate();
            try
            {
                FileListView.Items.Clear();

                foreach (MyFileInfo fileInfo in directoryData.Files)
                {
                    string key = ProcessFileType(fileInfo);
                    string sizeString = string.Empty;
                    if (fileInfo.FileType == FileType.File)
                    {
                        // The size is printed with group separators and no unit conversion, so
                        // 12345 becomes "12,345 KB" in an English culture.
                        sizeString = string.Format("{0:n0} KB", fileInfo.Size);
                    }
                    string access = string.Empty;
                    // A default DateTime means no time was supplied, so the column stays blank.
                    // Otherwise it is formatted like "2020-01-31 14:05".
                    if (fileInfo.LastAccessTime != default(DateTime))
                    {
                        access = fileInfo.LastAccessTime.ToString("yyyy-MM-dd HH:mm");
                    }
                    // Sub-items follow the column order Name, Type, Modified, Size. The Tag keeps
                    // the MyFileInfo that the selection handlers read back.
                    var item = new ListViewItem(new string[] { fileInfo.FileName, fileInfo.FileType.ToString(), access, sizeString }, key) { Tag = fileInfo };
                    FileListView.Items.Add(item);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                FileListView.EndUpdate();
            }
        }

        /// <summary>
        /// Files share an image key by extension, for example "a.avexe" gives ".avexe". Extensions
        /// start with a dot, so the "~" keys for disks, folders, parents and extensionless files
        /// cannot clash with them.
        /// </summary>
        private string FileImageKeyName(MyFileInfo fileInfo)
        {
            var key = Path.GetExtension(fileInfo.FileName);
            if (fileInfo.FileType == FileType.Directory)
            {
                key = "~dir";
            }
            else if (fileInfo.FileType == FileType.Disk)
            {
                key = "~disk";
            }
            else if (fileInfo.FileType == FileType.Parent)
            {
                key = "~parent";
            }
            else if (string.IsNullOrEmpty(key))
            {
                key = "~empty";
            }
            return key;
        }

        /// <summary>
        /// Adds an icon to imageList under the item's key and returns that key. Parent entries get
        /// no icon, and icon failures are ignored so the item is still listed.
        /// </summary>
        private string ProcessFileType(MyFileInfo fileInfo)
        {
            string key = this.FileImageKeyName(fileInfo);

            try
            {
                Bitmap icon = null;
                if (fileInfo.FileType == FileType.Directory)
                {
                    icon = IconManager.FindIconForDirectory(false);
                }
                else if (fileInfo.FileType == FileType.File)
                {
                    icon = IconManager.FindIconForFilename(fileInfo.FileName, false);
                }
                else if (fileInfo.FileType == FileType.Disk)
                {
                    icon = IconManager.FindIconForDrive(false);
                }

                if (icon != null)
                {
                    this.imageList.Images.Add(key, icon);
                    icon.Dispose();
                }
            }
            catch (Exception)
            {

            }
            return key;
        }

        private void Populate(string destination)
        {
            // Only entries matching these masks are requested, which matches the single file-type
            // choice.
            string[] mask = new string[] { "*.avexe", "*.avproj" };
            _dataProvider.RequestFileList(destination, mask, false);
        }

        private void PerformSelection(MyFileInfo fileInfo)
        {
            // At the top level there is nothing above, so Backspace or a parent entry is ignored.
            if (string.IsNullOrEmpty(CurrentDirectory) && fileInfo.FileType == FileType.Parent)
            {
                // Invalid, can not go there
                return;
            }
            string destination;
            // Going up from a root such as "C:\" (its own path root) leads to the empty top-level
            // listing.
            if (!string.IsNullOrEmpty(CurrentDirectory) && fileInfo.FileType == FileType.Parent && Path.GetPathRoot(CurrentDirectory) == CurrentDirectory)
            {
                destination = string.Empty;
            }
            else
            {
                // GetFullPath resolves ".." here, so "C:\Data" with ".." becomes "C:\". At the top
                // level, "" combined with "D:\" gives "D:\".
                destination = Path.GetFullPath(Path.Combine(CurrentDirectory, fileInfo.FileName));
            }
            this.Populate(destination);
        }

        private void PerformSelectionOnCurrentItem()
        {
            if (this.FileListView.SelectedItems.Count != 1) return;
            MyFileInfo fileInfo = this.FileListView.SelectedItems[0].Tag as MyFileInfo;
            if (fileInfo == null) return;

            // The two checks exclude each other: non-files navigate, files close the dialog.
            if (fileInfo.FileType != FileType.File)
            {
                this.PerformSelection(fileInfo);
            }

            if (fileInfo.FileType == FileType.File)
            {
                CloseWindowSuccess();
            }
        }

        private void CloseWindowSuccess()
        {
            // These checks are repeated because the Open button calls this directly, so Open with
            // a folder or nothing selected does nothing.
            if (this.FileListView.SelectedItems.Count != 1) return;
            MyFileInfo fileInfo = this.FileListView.SelectedItems[0].Tag as MyFileInfo;
            if (fileInfo == null) return;

            if (fileInfo.FileType != FileType.File) return;

            // Uses Path.Combine without normalisation, joining the reported directory and the file
            // name.
            this.FileName = System.IO.Path.Combine(CurrentDirectory, fileInfo.FileName);
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void FileListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.PerformSelectionOnCurrentItem();
            }
            if (e.KeyCode == Keys.Back)
            {
                // Backspace goes up through a made-up ".." entry whatever is selected.
                this.PerformSelection(new MyFileInfo() { FileName = "..", FileType = FileType.Parent });
            }
        }

        private void FileListView_DoubleClick(object sender, EventArgs e)
        {
            if (this.FileListView.SelectedItems.Count == 1)
            {
                PerformSelectionOnCurrentItem();
            }
        }

        private void FileListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.FileListView.SelectedItems.Count != 1) return;
            MyFileInfo fileInfo = this.FileListView.SelectedItems[0].Tag as MyFileInfo;
            if (fileInfo == null) return;

            if (fileInfo.FileType == FileType.File)
            {
                this.textBoxSelectedFile.Text = fileInfo.FileName;
            }
        }

        private void comboBoxRecentDirectories_SelectedValueChanged(object sender, EventArgs e)
        {
            var item = comboBoxRecentDirectories.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                // A preset entry requests its placeholder path, so "Desktop" requests "{Desktop}".
                Populate(item.Path);
            }
        }

        private void comboBoxRecentDirectories_KeyDown(object sender, KeyEventArgs e)
        {
            // Typed text that matches a preset's display name requests that preset's path; any
            // other text is sent as a path.
            if (e.KeyCode == Keys.Return)
            {
                foreach (var item in comboBoxRecentDirectories.Items.OfType<ComboBoxItem>())
                {
                    if (item.DisplayableName == comboBoxRecentDirectories.Text)
                    {
                        Populate(item.Path);
                        return;
                    }
                }
                Populate(comboBoxRecentDirectories.Text);
            }
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            this.CloseWindowSuccess();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.components.Dispose();
                // The event is removed only on the disposing path. That path is taken because
                // InitializeComponent always creates components.
                _dataProvider.FileListReceived -= DataProviderOnFileListReceived;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources =
                new ComponentResourceManager(typeof (RemoteFileDialog));
            this.imageList = new ImageList(this.components);
            this.panel2 = new Panel();
            this.comboBoxFileType = new ComboBox();
            this.textBoxSelectedFile = new TextBox();
            this.labelFileName = new Label();
            this.buttonOpen = new Button();
            this.btnCancel = new Button();
            this.labelRemoteDir = new Label();
            this.panel1 = new Panel();
            this.comboBoxRecentDirectories = new ComboBox();
            this.FileListView = new CustomFileListView();
            this.columnName = new ColumnHeader();
            this.columnType = new ColumnHeader();
            this.columnModified = new ColumnHeader();
            this.columnSize = new ColumnHeader();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new Size(16, 16);
            this.imageList.TransparentColor = Color.Transparent;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.comboBoxFileType);
            this.panel2.Controls.Add(this.textBoxSelectedFile);
            this.panel2.Controls.Add(this.labelFileName);
            this.panel2.Controls.Add(this.buttonOpen);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 406);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(543, 68);
            this.panel2.TabIndex = 5;
            // 
            // comboBoxFileType
            // 
            this.comboBoxFileType.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
            this.comboBoxFileType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFileType.FormattingEnabled = true;
            this.comboBoxFileType.Items.AddRange(new object[]
                                                     {
                                                         "Executor Files (*.avproj; *.avexe)"
                                                     });
            this.comboBoxFileType.Location = new Point(352, 10);
            this.comboBoxFileType.Name = "comboBoxFileType";
            this.comboBoxFileType.Size = new Size(179, 21);
            this.comboBoxFileType.TabIndex = 5;
            // 
            // textBoxSelectedFile
            // 
            this.textBoxSelectedFile.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.textBoxSelectedFile.Location = new Point(73, 10);
            this.textBoxSelectedFile.Name = "textBoxSelectedFile";
            this.textBoxSelectedFile.ReadOnly = true;
            this.textBoxSelectedFile.Size = new Size(273, 20);
            this.textBoxSelectedFile.TabIndex = 4;
            // 
            // labelFileName
            // 
            this.labelFileName.AutoSize = true;
            this.labelFileName.Location = new Point(12, 13);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new Size(55, 13);
            this.labelFileName.TabIndex = 3;
            this.labelFileName.Text = "File name:";
            // 
            // buttonOpen
            // 
            this.buttonOpen.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOpen.Location = new Point(375, 42);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new Size(75, 23);
            this.buttonOpen.TabIndex = 2;
            this.buttonOpen.Text = "&Open";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new EventHandler(this.buttonOpen_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(456, 42);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // labelRemoteDir
            // 
            this.labelRemoteDir.AutoSize = true;
            this.labelRemoteDir.Location = new Point(3, 9);
            this.labelRemoteDir.Name = "labelRemoteDir";
            this.labelRemoteDir.Size = new Size(72, 13);
            this.labelRemoteDir.TabIndex = 1;
            this.labelRemoteDir.Text = "Remote Path:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.comboBoxRecentDirectories);
            this.panel1.Controls.Add(this.labelRemoteDir);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(543, 31);
            this.panel1.TabIndex = 4;
            // 
            // comboBoxRecentDirectories
            // 
            this.comboBoxRecentDirectories.Anchor =
                ((AnchorStyles)
                 ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.comboBoxRecentDirectories.FormattingEnabled = true;
            this.comboBoxRecentDirectories.Location = new Point(81, 4);
            this.comboBoxRecentDirectories.Name = "comboBoxRecentDirectories";
            this.comboBoxRecentDirectories.Size = new Size(450, 21);
            this.comboBoxRecentDirectories.TabIndex = 2;
            this.comboBoxRecentDirectories.Text = "Computer";
            this.comboBoxRecentDirectories.SelectedValueChanged += new EventHandler(this.comboBoxRecentDirectories_SelectedValueChanged);
            this.comboBoxRecentDirectories.KeyDown += new KeyEventHandler(this.comboBoxRecentDirectories_KeyDown);
            // 
            // FileListView
            // 
            this.FileListView.Columns.AddRange(new ColumnHeader[]
                                                   {
                                                       this.columnName,
                                                       this.columnType,
                                                       this.columnModified,
                                                       this.columnSize
                                                   });
            this.FileListView.Dock = DockStyle.Fill;
            this.FileListView.FullRowSelect = true;
            this.FileListView.HideSelection = false;
            this.FileListView.Location = new Point(0, 31);
            this.FileListView.MultiSelect = false;
            this.FileListView.Name = "FileListView";
            this.FileListView.Size = new Size(543, 375);
            this.FileListView.SmallImageList = this.imageList;
            this.FileListView.TabIndex = 3;
            this.FileListView.UseCompatibleStateImageBehavior = false;
            this.FileListView.View = View.Details;
            this.FileListView.SelectedIndexChanged += new EventHandler(this.FileListView_SelectedIndexChanged);
            this.FileListView.DoubleClick += new EventHandler(this.FileListView_DoubleClick);
            this.FileListView.KeyDown += new KeyEventHandler(this.FileListView_KeyDown);
            // 
            // columnName
            // 
            this.columnName.Text = "Name";
            this.columnName.Width = 207;
            // 
            // columnType
            // 
            this.columnType.Text = "Type";
            this.columnType.Width = 90;
            // 
            // columnModified
            // 
            this.columnModified.Text = "Date modified";
            this.columnModified.Width = 121;
            // 
            // columnSize
            // 
            this.columnSize.Text = "Size";
            this.columnSize.TextAlign = HorizontalAlignment.Right;
            this.columnSize.Width = 93;
            // 
            // RemoteFileDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(543, 474);
            this.Controls.Add(this.FileListView);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(460, 400);
            this.Name = "RemoteFileDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Open Remote Program";
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private IContainer components;
        private ImageList imageList;
        private Panel panel2;
        private ComboBox comboBoxFileType;
        private TextBox textBoxSelectedFile;
        private Label labelFileName;
        private Button buttonOpen;
        private Button btnCancel;
        private Label labelRemoteDir;
        private ColumnHeader columnName;
        private ColumnHeader columnType;
        private ColumnHeader columnModified;
        private ColumnHeader columnSize;
        private Panel panel1;
        private CustomFileListView FileListView;
        private ComboBox comboBoxRecentDirectories;
    }

    /// <summary>
    /// ToString returns DisplayableName, which is what the combo box shows and what the Enter
    /// handler compares with its Text.
    /// </summary>
    class ComboBoxItem
    {
        public string Path;
        public string DisplayableName;

        public ComboBoxItem()
        {

        }

        public ComboBoxItem(string path, string displayableName)
        {
            Path = path;
            DisplayableName = displayableName;
        }

        public override string ToString()
        {
            return DisplayableName;
        }
    }

    class CustomFileListView : ListView
    {
        public CustomFileListView()
        {
            // Double buffering and painting everything in WM_PAINT are enabled to cut flicker
            // while the list is rebuilt.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Needed so that OnNotifyMessage is called for incoming window messages.
            SetStyle(ControlStyles.EnableNotifyMessage, true);
        }

        protected override void OnNotifyMessage(Message m)
        {
            const int wmEraseBkGnd = 20;
            if (m.Msg != wmEraseBkGnd)
            {
                base.OnNotifyMessage(m);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Properties;
using ZENLEVIO.Common;
using ZENLEVIO.Common.Source;
using ZENLEVIO.Forms;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio.Source.MainWindow.Deploy
{
    public class FileManager : Form
    {
        #region fields

        private const string ComputerDirectory = "{Computer}";
        private const string parentDirectorySymbol = "..";

        private readonly DataProviderBase _localFileDataProvider;
        private readonly DataProviderBase _remoteFileDataProvider;
        private string _currentDirectoryLocal = ComputerDirectory;
        private string _currentDirectoryRemote = "{Executor}";
        private FileUploader _fileUploader;
        private DirectoryFileList _remoteDirectoryData = new DirectoryFileList();

        private IContainer components;
        private SplitContainer splitContainer1;
        private Panel panelLocal;
        private Panel panelRemote;
        private ComboBox comboBoxLocalPath;
        private Label labelLocalDir;
        private ComboBox comboBoxRemotePath;
        private Label labelRemote;
        private Label labelAddressLocal;
        private Label labelAddRemote;
        private CustomFileListView fileListViewLocal;
        private ColumnHeader columnName;
        private ColumnHeader columnType;
        private ColumnHeader columnModified;
        private ColumnHeader columnSize;
        private CustomFileListView fileListViewRemote;
        private ColumnHeader columnNameRemote;
        private ColumnHeader columnTypeRemote;
        private ColumnHeader columnModifiedRemote;
        private ColumnHeader columnSizeRemote;
        private Button btnClose;
        private Label lblStatusLocal;
        private Label lblStatusRemote;
        private ImageList imageList;
        private ToolStrip toolStripRemote;
        private ToolStripButton btnRefreshRemote2;
        private ToolStripButton btnRemoveRemote;
        private ToolStrip toolStripLocal;
        private ToolStripButton btnSendLocalToRemote;
        private ToolStripButton toolStripButton2;
        private ContextMenuStrip contextMenuRemote;
        private ToolStripMenuItem ToolStripMenuItemRemove;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private ContextMenuStrip contextMenuLocal;
        private ToolStripMenuItem toolStripMenuItemSend;

        #endregion fields

        #region constructors

        public FileManager(DataProviderBase localFileDataProvider, DataProviderBase remoteFileDataProvider)
        {
            InitializeComponent();
            _localFileDataProvider = localFileDataProvider;
            _localFileDataProvider.FileListReceived += DataProviderOnLocalFileListReceived;
            _remoteFileDataProvider = remoteFileDataProvider;
            _remoteFileDataProvider.FileListReceived += DataProviderOnRemoteFileListReceived;
            _remoteFileDataProvider.FilesRemoved += DataProviderOnRemoteFilesRemoved;

            comboBoxRemotePath.Items.Clear();
            comboBoxRemotePath.Items.AddRange(new object[]
            {
                new ComboBoxItem(ComputerDirectory, "Computer"), 
                new ComboBoxItem("{Desktop}", "Desktop"),
                new ComboBoxItem("{Executor}", "AvExecutor Directory"),
            });
            // The remote side starts in "{Executor}", so its box shows that entry's display name.
            comboBoxRemotePath.Text = "AvExecutor Directory";

            comboBoxLocalPath.Items.Clear();
            comboBoxLocalPath.Items.AddRange(new object[]
            {
                new ComboBoxItem(ComputerDirectory, "Computer"),
                new ComboBoxItem("{Desktop}", "Desktop"),
            });
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so no listing
            // is requested here.
            comboBoxLocalPath.SelectedIndex = 0;
            Translate();
        }
    


    #endregion constructors

    private void DataProviderOnLocalFileListReceived(DirectoryFileList directoryData)
    {
        if (!IsDisposed)
        {
            // Provider events can arrive off the UI thread, so the update is posted to the form's
            // thread. The IsDisposed check only covers the moment of posting.
            BeginInvoke((MethodInvoker)(() => LocalFileListReceived(directoryData)));
        }
    }

    private void LocalFileListReceived(DirectoryFileList directoryData)
    {
        // The form can be disposed between posting and running, so this is checked again on the UI
        // thread.
        if (IsDisposed)
        {
            return;
        }
        // On a failed listing the previous directory and items stay as they were, so the view
        // keeps showing the last good listing.
        if(!string.IsNullOrEmpty(directoryData.ErrorMessage))
        {
            MessageBox.Show(this, "", Translator.Tr("Could not read local file list"), directoryData.ErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        // The current directory is taken from the reply rather than the request, so a path typed
        // into the combo box only counts once the provider has accepted it.
        _currentDirectoryLocal = directoryData.Directory;
        UpdateCurrentLocalDirectoryText();
        UpdateCurrentLocalSelectionText();

        fileListViewLocal.BeginUpdate();
        try
        {
            fileListViewLocal.Items.Clear();

            foreach (MyFileInfo fileInfo in directoryData.Files)
            {
                string imageKey = ProcessFileType(fileInfo);

                // Only plain files get a size. Size is printed as given with group separators,
                // e.g. 12345 becomes "12,345 KB" under an English culture.
                var sizeStr = String.Empty;
                if (fileInfo.FileType == FileType.File)
                {
                    sizeStr = String.Format("{0:n0} KB", fileInfo.Size);
                }

                var modifiedTimeStr = String.Empty;
                // A default timestamp means no time is known, and the cell stays blank instead of
                // showing year 0001.
                if (fileInfo.LastAccessTime != default(DateTime))
                {
                    modifiedTimeStr = fileInfo.LastAccessTime.ToString("yyyy-MM-dd HH:mm");
                }

                var item = new ListViewItem(new[] { fileInfo.FileName, fileInfo.FileType.ToString(), modifiedTimeStr, sizeStr }, imageKey) { Tag = fileInfo };
                fileListViewLocal.Items.Add(item);
            }
        }
        catch (Exception) { }
        finally
        {
            fileListViewLocal.EndUpdate();
        }

        // After Items.Clear nothing is selected, so no selection event fires. The handler is
        // called directly to refresh the status label and the send button.
        fileListViewLocal.SelectedIndices.Clear();
        fileListViewLocal_SelectedIndexChanged(fileListViewLocal, EventArgs.Empty);
    }

    private void UpdateCurrentLocalSelectionText()
    {

    }

    private void UpdateCurrentLocalDirectoryText()
    {
        string directoryName = _currentDirectoryLocal;
        if (string.IsNullOrEmpty(directoryName) || directoryName == ComputerDirectory)
        {
            directoryName = "Computer";
        }
        comboBoxLocalPath.Text = directoryName;
    }

    #region Local File Browser

    /// <summary>
    /// All requests ask for every file. With queue false the request is made right away; with queue
    /// true it is queued behind earlier work, as after an upload.
    /// </summary>
    private void PopulateLocal(string destination, bool queue)
    {
        _localFileDataProvider.RequestFileList(destination, new[] {"*.*"}, queue);
    }

    private void comboBoxLocalPath_SelectedValueChanged(object sender, EventArgs e)
    {
        if(comboBoxLocalPath.SelectedItem is ComboBoxItem item)
        {
            PopulateLocal(item.Path, false);
        }
    }

    /// <summary>
    /// Typed text is first matched against the display names of the preset entries, so "Desktop"
    /// maps to its token. Anything else is sent as a raw path.
    /// </summary>
    private void comboBoxLocalPath_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            foreach (var item in comboBoxLocalPath.Items.OfType<ComboBoxItem>())
            {
                if (item.DisplayableName == comboBoxLocalPath.Text)
                {
                    PopulateLocal(item.Path, false);
                    return;
                }
            }

            PopulateLocal(comboBoxLocalPath.Text, false);
        }
    }

    private void FileListViewLocal_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            PerformSelectionOnCurrentItemLocal();
        }
        if (e.KeyCode == Keys.Back)
        {
            // Backspace builds a parent entry by hand, so going up works even when no ".." row is
            // selected.
            PerformSelectionLocal(new MyFileInfo() { FileName = parentDirectorySymbol, FileType = FileType.Parent });
            return;
        }

        if (e.KeyCode == Keys.F5)
        {
            SendLocalFilesToRemote();
            return;
        }
    }

    private void FileListView_DoubleClick(object sender, EventArgs e)
    {
        if (fileListViewLocal.SelectedItems.Count == 1)
        {
            PerformSelectionOnCurrentItemLocal();
        }
    }

    private void fileListViewLocal_SelectedIndexChanged(object sender, EventArgs e)
    {
        lblStatusLocal.Text = String.Format(Translator.Tr("{0} object(s) selected"), fileListViewLocal.SelectedItems.Count);
        // Sending needs at least one real file or folder selected and a known remote directory.
        // Drives and ".." rows never count.
        btnSendLocalToRemote.Enabled = GetFilesToUpload().Any() && !String.IsNullOrEmpty(_currentDirectoryRemote);
    }

    private void fileListViewLocal_ItemDrag(object sender, ItemDragEventArgs e)
    {
        List<MyFileInfo> filesToUpload = GetFilesToUpload();
        if (filesToUpload.Any() && !string.IsNullOrEmpty(_currentDirectoryRemote))
        {
            // The payload is the List<MyFileInfo> itself. The remote list accepts only that type,
            // so drops from outside this dialog are refused.
            DoDragDrop(filesToUpload, DragDropEffects.Copy);
        }
    }

    private void fileListViewLocal_MouseClick(object sender, MouseEventArgs e)
    {
        var list = sender as ListView;
        // The menu only opens on a right click with a selection, so the send entry never acts on
        // an empty list.
        if (list != null && (e.Button == MouseButtons.Right && list.SelectedItems.Count > 0))
        {
            toolStripMenuItemSend.Enabled = GetFilesToUpload().Any() && !String.IsNullOrEmpty(_currentDirectoryRemote);
            contextMenuLocal.Show(list, e.Location);
        }
    }

    private void btnRefreshLocal_Click(object sender, EventArgs e)
    {
        PopulateLocal(_currentDirectoryLocal, false);
    }

    private void PerformSelectionOnCurrentItemLocal()
    {
        if (fileListViewLocal.SelectedItems.Count != 1)
        {
            return;
        }
        var fileInfo = fileListViewLocal.SelectedItems[0].Tag as MyFileInfo;
        if (fileInfo == null)
        {
            return;
        }
        if (fileInfo.FileType != FileType.File)
        {
            PerformSelectionLocal(fileInfo);
        }
    }

    /// <summary>
    /// Does nothing when already at the top level and asked to go up.
    /// </summary>
    private void PerformSelectionLocal(MyFileInfo fileInfo)
    {
        if (String.IsNullOrEmpty(_currentDirectoryLocal) && fileInfo.FileType == FileType.Parent)
        {
            return;
        }

        string directory;
        // At a drive root, going up leads to the empty directory, the top level. For example "C:\"
        // is its own path root, so ".." from there gives String.Empty.
        if (!String.IsNullOrEmpty(_currentDirectoryLocal) &&
            fileInfo.FileType == FileType.Parent &&
            Path.GetPathRoot(_currentDirectoryLocal) == _currentDirectoryLocal)
        {
            directory = String.Empty;
        }
        else
        {
            // GetFullPath collapses "..", so "C:\Data" with ".." becomes "C:\", and "C:\Data" with
            // "Images" becomes "C:\Data\Images".
            directory = Path.GetFullPath(Path.Combine(_currentDirectoryLocal, fileInfo.FileName));
        }
        PopulateLocal(directory, false);
    }

    private void btnSendLocalToRemote_Click(object sender, EventArgs e)
    {
        SendLocalFilesToRemote();
    }

    #endregion

    #region Local to Remote

    private List<MyFileInfo> GetFilesToUpload()
    {
        // Only entries whose Tag is a MyFileInfo count. Drives and ".." rows are dropped, so
        // neither can be uploaded or deleted.
        return fileListViewLocal.SelectedItems.OfType<ListViewItem>()
            .Select(item => item.Tag)
            .OfType<MyFileInfo>()
            .Where(fileInfo => fileInfo.FileType != FileType.Parent &&
                                             fileInfo.FileType != FileType.Disk).ToList();
    }

    /// <summary>
    /// Conflicts are checked before anything is sent. Cancelling the overwrite prompt sends
    /// nothing.
    /// </summary>
    private void SendLocalFilesToRemote()
    {
        List<MyFileInfo> filesToUpload = GetFilesToUpload();
        if (filesToUpload.Any() && !string.IsNullOrEmpty(_currentDirectoryRemote))
        {
            if (!ContinueIfConflict(filesToUpload)) return;
            // The directories are copied before the modal dialog runs, so the upload keeps its
            // source and target even if listings arrive meanwhile.
            string localDirectory = _currentDirectoryLocal;
            string remoteDirectory = _currentDirectoryRemote;
            // The uploader is kept in a field while it is shown, so FormClosing can close it. The
            // field is cleared after disposal, so a later close never touches a disposed dialog.
            using (_fileUploader = new FileUploader(_remoteFileDataProvider, filesToUpload, localDirectory, remoteDirectory))
            {
                _fileUploader.ShowDialog(this);
            }
            _fileUploader = null;

            // Both sides are reloaded through the queue after the transfer, so sizes and conflict
            // data match the new state.
            PopulateRemote(_currentDirectoryRemote, true);
            PopulateLocal(_currentDirectoryLocal, true);
        }
    }

    #endregion

    #region Remote File Browser

    private void DataProviderOnRemoteFileListReceived(DirectoryFileList directoryData)
    {
        if (!IsDisposed)
        {
            BeginInvoke((MethodInvoker)(() => RemoteFileListReceived(directoryData)));
        }
    }

    private void DataProviderOnRemoteFilesRemoved(string message)
    {
        if (!IsDisposed)
        {
            BeginInvoke((MethodInvoker)(() => RemoteFilesRemoved(message)));
        }
    }

    private void RemoteFileListReceived(DirectoryFileList directoryData)
    {
        if (IsDisposed)
        {
            return;
        }
        if (!string.IsNullOrEmpty(directoryData.ErrorMessage))
        {
            MessageBox.Show(this, "", Translator.Tr("Could not read remote file list"), directoryData.ErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        // Kept for ContinueIfConflict. Conflicts are judged against this last good listing, not a
        // fresh one.
        _remoteDirectoryData = directoryData;
        _currentDirectoryRemote = directoryData.Directory;
        UpdateCurrentRemoteDirectoryText();

        fileListViewRemote.BeginUpdate();
        try
        {
            fileListViewRemote.Items.Clear();

            foreach (MyFileInfo fileInfo in directoryData.Files)
            {
                string imageKey = ProcessFileType(fileInfo);

                var sizeStr = String.Empty;
                if (fileInfo.FileType == FileType.File)
                {
                    sizeStr = String.Format("{0:n0} KB", fileInfo.Size);
                }

                var modifiedTimeStr = String.Empty;
                if (fileInfo.LastAccessTime != default(DateTime))
                {
                    modifiedTimeStr = fileInfo.LastAccessTime.ToString("yyyy-MM-dd HH:mm");
                }

                var item = new ListViewItem(new[] { fileInfo.FileName, fileInfo.FileType.ToString(), modifiedTimeStr, sizeStr }, imageKey) { Tag = fileInfo };
                fileListViewRemote.Items.Add(item);
            }
        }
        catch (Exception) { }
        finally
        {
            fileListViewRemote.EndUpdate();
        }

        // Same reason as the local list: clearing items raises no selection event, so the handler
        // is called directly.
        fileListViewRemote.SelectedItems.Clear();
        fileListViewRemote_SelectedIndexChanged(fileListViewRemote, EventArgs.Empty);
    }

    /// <summary>
    /// Runs after every removal, failed or not. An empty message means success and shows no dialog.
    /// Both sides are reloaded either way.
    /// </summary>
    private void RemoteFilesRemoved(string message)
    {
        if (!String.IsNullOrEmpty(message))
        {
            MessageBox.Show(this, "", Translator.Tr("Could not remove remote files"), message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        PopulateRemote(_currentDirectoryRemote, true);
        PopulateLocal(_currentDirectoryLocal, true);
    }

    private void UpdateCurrentRemoteDirectoryText()
    {
        var directoryName = _currentDirectoryRemote;
        // An empty path or the "{Computer}" token both show as "Computer" in the address box.
        if (String.IsNullOrEmpty(directoryName) || directoryName == ComputerDirectory)
        {
            directoryName = "Computer";
        }
        comboBoxRemotePath.Text = directoryName;
    }

    private void PopulateRemote(string destination, bool queue)
    {
        _remoteFileDataProvider.RequestFileList(destination, new[] { "*.*" }, queue);
    }

    private void comboBoxRemotePath_SelectedValueChanged(object sender, EventArgs e)
    {
        if (comboBoxRemotePath.SelectedItem is ComboBoxItem item)
        {
            PopulateRemote(item.Path, false);
        }
    }

    private void comboBoxRemotePath_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            foreach (var item in comboBoxRemotePath.Items.OfType<ComboBoxItem>())
            {
                if (item.DisplayableName == comboBoxRemotePath.Text)
                {
                    PopulateRemote(item.Path, false);
                    return;
                }
            }

            PopulateRemote(comboBoxRemotePath.Text, false);
        }
    }

    private void FileListViewRemote_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            PerformSelectionOnCurrentItemRemote();
            return;
        }

        if (e.KeyCode == Keys.Back)
        {
            PerformSelectionRemote(new MyFileInfo() { FileName = parentDirectorySymbol, FileType = FileType.Parent });
            return;
        }

        if (e.KeyCode == Keys.Delete)
        {
            RemoveSelectedItemsRemote();
        }
    }

    private void FileListViewRemote_DoubleClick(object sender, EventArgs e)
    {
        if (fileListViewRemote.SelectedItems.Count == 1)
        {
            PerformSelectionOnCurrentItemRemote();
        }
    }

    private void fileListViewRemote_SelectedIndexChanged(object sender, EventArgs e)
    {
        lblStatusRemote.Text = String.Format(Translator.Tr("{0} object(s) selected"), fileListViewRemote.SelectedItems.Count);
        btnRemoveRemote.Enabled = GetItemsToRemove().Any();
    }

    private void fileListViewRemote_DragEnter(object sender, DragEventArgs e)
    {
        var filesToDownload = e.Data.GetData(typeof(List<MyFileInfo>)) as List<MyFileInfo>;
        // Only data of type List<MyFileInfo> is accepted, which only the local list's ItemDrag
        // produces.
        e.Effect = filesToDownload == null ? DragDropEffects.None : e.AllowedEffect;
    }

    private void fileListViewRemote_DragDrop(object sender, DragEventArgs e)
    {
        var filesToUpload = e.Data.GetData(typeof(List<MyFileInfo>)) as List<MyFileInfo>;
        if (filesToUpload == null)
        {
            return;
        }
        // Same rule as SendLocalFilesToRemote: directories are fixed before the uploader runs. An
        // empty list ends the drop without prompting.
        string localDirectory = _currentDirectoryLocal;
        string remoteDirectory = _currentDirectoryRemote;

        if (filesToUpload.Any())
        {
            if (!ContinueIfConflict(filesToUpload))
            {
                return;
            }
            using (var fileUploader = new FileUploader(_remoteFileDataProvider, filesToUpload, localDirectory, remoteDirectory))
            {
                fileUploader.ShowDialog(this);
            }
            PopulateRemote(_currentDirectoryRemote, true);
            PopulateLocal(_currentDirectoryLocal, true);
        }
    }

    private void PerformSelectionOnCurrentItemRemote()
    {
        if (fileListViewRemote.SelectedItems.Count != 1)
        {
            return;
        }
        var fileInfo = fileListViewRemote.SelectedItems[0].Tag as MyFileInfo;
        if (fileInfo == null)
        {
            return;
        }
        if (fileInfo.FileType != FileType.File)
        {
            PerformSelectionRemote(fileInfo);
        }
    }

    private void PerformSelectionRemote(MyFileInfo fileInfo)
    {
        if (String.IsNullOrEmpty(_currentDirectoryRemote) && fileInfo.FileType == FileType.Parent)
        {
            return;
        }

        string directory;
        if (!String.IsNullOrEmpty(_currentDirectoryRemote) &&
        fileInfo.FileType == FileType.Parent &&
        Path.GetPathRoot(_currentDirectoryRemote) == _currentDirectoryRemote)
        {
            directory = String.Empty;
        }
        else
        {
            directory = Path.GetFullPath(Path.Combine(_currentDirectoryRemote, fileInfo.FileName));
        }
        PopulateRemote(directory, false);
    }

    private void btnRefreshRemote_Click(object sender, EventArgs e)
    {
        PopulateRemote(_currentDirectoryRemote, false);
    }

    private void btnRemoveRemote_Click(object sender, EventArgs e)
    {
        RemoveSelectedItemsRemote();
    }

    private void fileListViewRemote_MouseClick(object sender, MouseEventArgs e)
    {
        var list = sender as ListView;
        if (list != null && (e.Button == MouseButtons.Right && list.SelectedItems.Count > 0))
        {
            // Enabling the whole menu strip also disables its single remove entry when only ".."
            // or drives are selected.
            contextMenuRemote.Enabled = GetItemsToRemove().Any();
            contextMenuRemote.Show(list, e.Location);
        }
    }
    #endregion

    #region Remove

    private void removeToolStripMenuItem_Click(object sender, EventArgs e)
    {
        RemoveSelectedItemsRemote();
    }

    private List<MyFileInfo> GetItemsToRemove()
    {
        return fileListViewRemote.SelectedItems.OfType<ListViewItem>()
            .Select(item => item.Tag)
            .OfType<MyFileInfo>().Where(fileInfo => fileInfo.FileType != FileType.Parent &&
                                                    fileInfo.FileType != FileType.Disk)
            .ToList();
    }

    /// <summary>
    /// Only names are sent, and they are read relative to the current remote directory. The outcome
    /// comes back through FilesRemoved, not here.
    /// </summary>
    private void RemoveSelectedItemsRemote()
    {
        List<MyFileInfo> itemsToRemove = GetItemsToRemove();
        if (itemsToRemove.Count == 0)
        {
            return;
        }
        var filesToDelete = itemsToRemove.Select(item => item.FileName).ToList();
        _remoteFileDataProvider.RemoveFileList(_currentDirectoryRemote, filesToDelete, false);
    }

    #endregion Remove

    #region Helper Methods

    /// <summary>
    /// Names are matched with exact, case-sensitive string equality. Each matching remote entry
    /// adds to the count, so "a.txt" against two remote "a.txt" entries counts 2.
    /// </summary>
    private bool ContinueIfConflict(List<MyFileInfo> filesToUpload)
    {
        var filesConflicted = new List<MyFileInfo>();
        foreach (MyFileInfo fileInfo in filesToUpload)
        {
            filesConflicted.AddRange(_remoteDirectoryData.Files.Where(remoteFileInfo => remoteFileInfo.FileName == fileInfo.FileName));
        }

        // The singular and plural texts are separate translation keys, so each language can word
        // them on its own.
        if (filesConflicted.Any())
        {
            string msg;
            if (filesConflicted.Count == 1)
            {
                msg = Translator.Tr("{0} element already exists.", filesConflicted.Count);
            }
            else
            {
                msg = Translator.Tr("{0} elements already exist.", filesConflicted.Count);
            }

            var parameters = new MessageBoxParameters
            {
                Owner = this,
                Header = Translator.Tr("Do you want to overwrite existing elements?"),
                Message = msg,
                Buttons = MessageBoxButtons.OKCancel,
                Icon = MessageBoxIcon.Exclamation,
                CustomOKText = Translator.Tr("&Overwrite"),
                Details = string.Join("\r\n", filesConflicted.Select(i => i.FileName)),
            };
            if (MessageBox.ShowCustom(parameters) != DialogResult.OK)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Folders, drives and parent rows get keys starting with "~". Extensions from GetExtension
    /// start with ".", so the two never clash. For example "x.bmp" gives ".bmp", and a file with no
    /// extension gives "~empty".
    /// </summary>
    private string FileImageKeyName(MyFileInfo fileInfo)
    {
        string keyName = Path.GetExtension(fileInfo.FileName);

        if (fileInfo.FileType == FileType.Directory)
        {
            keyName = "~dir";
        }
        else if (fileInfo.FileType == FileType.Disk)
        {
            keyName = "~disk";
        }
        else if (fileInfo.FileType == FileType.Parent)
        {
            keyName = "~parent";
        }
        else if (string.IsNullOrEmpty(keyName))
        {
            keyName = "~empty";
        }
        return keyName;
    }

    /// <summary>
    /// The returned key is used for the row even when no icon could be loaded, so a failed lookup
    /// still leaves a row, just without a picture.
    /// </summary>
    private string ProcessFileType(MyFileInfo fileInfo)
    {
        string keyName = FileImageKeyName(fileInfo);

        try
        {
            Bitmap bitmap = null;
            if (fileInfo.FileType == FileType.Directory)
            {
                bitmap = IconManager.FindIconForDirectory(false);
            }
            else if (fileInfo.FileType == FileType.File)
            {
                bitmap = IconManager.FindIconForFilename(fileInfo.FileName, false);
            }
            else if (fileInfo.FileType == FileType.Disk)
            {
                bitmap = IconManager.FindIconForDrive(false);
            }

            // Parent rows get no bitmap here, so "~parent" only shows an image if the list already
            // holds one under that key.
            if (bitmap != null)
            {
                imageList.Images.Add(keyName, bitmap);
                bitmap.Dispose();
            }
        }
        catch (Exception)
        {
        }
        return keyName;
    }

        /// <summary>
        /// The first listings are requested here rather than in the constructor, since replies are
        /// posted with BeginInvoke, which needs the window handle.
        /// </summary>
        private void FileManager_Shown(object sender, EventArgs e)
        {
            PopulateLocal(_currentDirectoryLocal, true);
            PopulateRemote(_currentDirectoryRemote, true);
        }
        #endregion Helper Methods

        #region Visuals

        private void Translate()
        {
            labelLocalDir.Text = Translator.Tr("Local Computer");
            labelAddressLocal.Text = Translator.Tr("Address");

            labelRemote.Text = Translator.Tr("Remote Computer");
            labelAddRemote.Text = Translator.Tr("Address");

            btnClose.Text = Translator.Tr("&Close");

            columnName.Text = columnNameRemote.Text = Translator.Tr("Name");
            columnType.Text = columnTypeRemote.Text = Translator.Tr("Type");
            columnModified.Text = columnModifiedRemote.Text = Translator.Tr("Data modified");
            columnSize.Text = columnSizeRemote.Text = Translator.Tr("Size");
        }

        private void FileManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A running uploader is closed with the main dialog, so it does not outlive its owner.
            if(_fileUploader != null && _fileUploader.Visible)
            {
                _fileUploader.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The providers outlive this dialog, so the handlers are detached. Otherwise the
                // providers would keep calling into a disposed form.
                _localFileDataProvider.FileListReceived -= DataProviderOnLocalFileListReceived;
                _remoteFileDataProvider.FileListReceived -= DataProviderOnRemoteFileListReceived;
            }
            base.Dispose(disposing);
        }
        #endregion Visuals

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FileManager));
            this.splitContainer1 = new SplitContainer();
            this.panelLocal = new Panel();
            this.pictureBox1 = new PictureBox();
            this.toolStripLocal = new ToolStrip();
            this.btnSendLocalToRemote = new ToolStripButton();
            this.toolStripButton2 = new ToolStripButton();
            this.lblStatusLocal = new Label();
            this.fileListViewLocal = new CustomFileListView();
            this.columnName = new ColumnHeader();
            this.columnType = new ColumnHeader();
            this.columnModified = new ColumnHeader();
            this.columnSize = new ColumnHeader();
            this.imageList = new ImageList(this.components);
            this.labelAddressLocal = new Label();
            this.comboBoxLocalPath = new ComboBox();
            this.labelLocalDir = new Label();
            this.panelRemote = new Panel();
            this.pictureBox2 = new PictureBox();
            this.toolStripRemote = new ToolStrip();
            this.btnRefreshRemote2 = new ToolStripButton();
            this.btnRemoveRemote = new ToolStripButton();
            this.lblStatusRemote = new Label();
            this.fileListViewRemote = new CustomFileListView();
            this.columnNameRemote = new ColumnHeader();
            this.columnTypeRemote = new ColumnHeader();
            this.columnModifiedRemote = new ColumnHeader();
            this.columnSizeRemote = new ColumnHeader();
            this.labelAddRemote = new Label();
            this.comboBoxRemotePath = new ComboBox();
            this.labelRemote = new Label();
            this.contextMenuRemote = new ContextMenuStrip(this.components);
            this.ToolStripMenuItemRemove = new ToolStripMenuItem();
            this.btnClose = new Button();
            this.contextMenuLocal = new ContextMenuStrip(this.components);
            this.toolStripMenuItemSend = new ToolStripMenuItem();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panelLocal.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.toolStripLocal.SuspendLayout();
            this.panelRemote.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.toolStripRemote.SuspendLayout();
            this.contextMenuRemote.SuspendLayout();
            this.contextMenuLocal.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new Point(12, 12);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.panelLocal);
            this.splitContainer1.Panel2.Controls.Add(this.panelRemote);
            this.splitContainer1.Size = new Size(966, 562);
            this.splitContainer1.SplitterDistance = 479;
            this.splitContainer1.TabIndex = 0;
            // 
            // panelLocal
            // 
            this.panelLocal.Controls.Add(this.pictureBox1);
            this.panelLocal.Controls.Add(this.toolStripLocal);
            this.panelLocal.Controls.Add(this.lblStatusLocal);
            this.panelLocal.Controls.Add(this.fileListViewLocal);
            this.panelLocal.Controls.Add(this.labelAddressLocal);
            this.panelLocal.Controls.Add(this.comboBoxLocalPath);
            this.panelLocal.Controls.Add(this.labelLocalDir);
            this.panelLocal.Dock = DockStyle.Fill;
            this.panelLocal.Location = new Point(0, 0);
            this.panelLocal.Name = "panelLocal";
            this.panelLocal.Size = new Size(479, 562);
            this.panelLocal.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(5, 7);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(16, 16);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            // 
            // toolStripLocal
            // 
            this.toolStripLocal.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.toolStripLocal.AutoSize = false;
            this.toolStripLocal.Dock = DockStyle.None;
            this.toolStripLocal.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripLocal.Items.AddRange(new ToolStripItem[] {
            this.btnSendLocalToRemote,
            this.toolStripButton2});
            this.toolStripLocal.Location = new Point(3, 55);
            this.toolStripLocal.Name = "toolStripLocal";
            this.toolStripLocal.RenderMode = ToolStripRenderMode.System;
            this.toolStripLocal.Size = new Size(473, 25);
            this.toolStripLocal.TabIndex = 13;
            this.toolStripLocal.Text = "toolStrip2";
            // 
            // btnSendLocalToRemote
            // 
            this.btnSendLocalToRemote.Alignment = ToolStripItemAlignment.Right;
            this.btnSendLocalToRemote.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnSendLocalToRemote.Enabled = false;
            this.btnSendLocalToRemote.Image = Properties.Resources.next;
            this.btnSendLocalToRemote.ImageTransparentColor = Color.Magenta;
            this.btnSendLocalToRemote.Name = "btnSendLocalToRemote";
            this.btnSendLocalToRemote.Size = new Size(23, 22);
            this.btnSendLocalToRemote.Text = "Send";
            this.btnSendLocalToRemote.Click += new EventHandler(this.btnSendLocalToRemote_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Image = ((Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new Size(23, 22);
            this.toolStripButton2.Text = "Refresh";
            this.toolStripButton2.Click += new EventHandler(this.btnRefreshLocal_Click);
            // 
            // lblStatusLocal
            // 
            this.lblStatusLocal.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblStatusLocal.AutoSize = true;
            this.lblStatusLocal.Location = new Point(3, 539);
            this.lblStatusLocal.Name = "lblStatusLocal";
            this.lblStatusLocal.Size = new Size(99, 13);
            this.lblStatusLocal.TabIndex = 7;
            this.lblStatusLocal.Text = "0 object(s) selected";
            // 
            // fileListViewLocal
            // 
            this.fileListViewLocal.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.fileListViewLocal.Columns.AddRange(new ColumnHeader[] {
            this.columnName,
            this.columnType,
            this.columnModified,
            this.columnSize});
            this.fileListViewLocal.FullRowSelect = true;
            this.fileListViewLocal.HideSelection = false;
            this.fileListViewLocal.Location = new Point(3, 86);
            this.fileListViewLocal.Name = "fileListViewLocal";
            this.fileListViewLocal.Size = new Size(473, 450);
            this.fileListViewLocal.SmallImageList = this.imageList;
            this.fileListViewLocal.TabIndex = 1;
            this.fileListViewLocal.UseCompatibleStateImageBehavior = false;
            this.fileListViewLocal.View = View.Details;
            this.fileListViewLocal.ItemDrag += new ItemDragEventHandler(this.fileListViewLocal_ItemDrag);
            this.fileListViewLocal.SelectedIndexChanged += new EventHandler(this.fileListViewLocal_SelectedIndexChanged);
            this.fileListViewLocal.DoubleClick += new EventHandler(this.FileListView_DoubleClick);
            this.fileListViewLocal.KeyDown += new KeyEventHandler(this.FileListViewLocal_KeyDown);
            this.fileListViewLocal.MouseClick += new MouseEventHandler(this.fileListViewLocal_MouseClick);
            // 
            // columnName
            // 
            this.columnName.Text = "Name";
            this.columnName.Width = 170;
            // 
            // columnType
            // 
            this.columnType.Text = "Type";
            this.columnType.Width = 77;
            // 
            // columnModified
            // 
            this.columnModified.Text = "Date modified";
            this.columnModified.Width = 96;
            // 
            // columnSize
            // 
            this.columnSize.Text = "Size";
            this.columnSize.TextAlign = HorizontalAlignment.Right;
            this.columnSize.Width = 56;
            // 
            // imageList
            // 
            this.imageList.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new Size(16, 16);
            this.imageList.TransparentColor = Color.Transparent;
            // 
            // labelAddressLocal
            // 
            this.labelAddressLocal.AutoSize = true;
            this.labelAddressLocal.Location = new Point(3, 30);
            this.labelAddressLocal.Name = "labelAddressLocal";
            this.labelAddressLocal.Size = new Size(45, 13);
            this.labelAddressLocal.TabIndex = 5;
            this.labelAddressLocal.Text = "Address";
            // 
            // comboBoxLocalPath
            // 
            this.comboBoxLocalPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxLocalPath.FormattingEnabled = true;
            this.comboBoxLocalPath.Location = new Point(96, 27);
            this.comboBoxLocalPath.Name = "comboBoxLocalPath";
            this.comboBoxLocalPath.Size = new Size(380, 21);
            this.comboBoxLocalPath.TabIndex = 0;
            this.comboBoxLocalPath.Text = "Computer";
            this.comboBoxLocalPath.SelectionChangeCommitted += new EventHandler(this.comboBoxLocalPath_SelectedValueChanged);
            this.comboBoxLocalPath.KeyDown += new KeyEventHandler(this.comboBoxLocalPath_KeyDown);
            // 
            // labelLocalDir
            // 
            this.labelLocalDir.AutoSize = true;
            this.labelLocalDir.Location = new Point(21, 8);
            this.labelLocalDir.Name = "labelLocalDir";
            this.labelLocalDir.Size = new Size(81, 13);
            this.labelLocalDir.TabIndex = 3;
            this.labelLocalDir.Text = "Local Computer";
            // 
            // panelRemote
            // 
            this.panelRemote.Controls.Add(this.pictureBox2);
            this.panelRemote.Controls.Add(this.toolStripRemote);
            this.panelRemote.Controls.Add(this.lblStatusRemote);
            this.panelRemote.Controls.Add(this.fileListViewRemote);
            this.panelRemote.Controls.Add(this.labelAddRemote);
            this.panelRemote.Controls.Add(this.comboBoxRemotePath);
            this.panelRemote.Controls.Add(this.labelRemote);
            this.panelRemote.Dock = DockStyle.Fill;
            this.panelRemote.Location = new Point(0, 0);
            this.panelRemote.Name = "panelRemote";
            this.panelRemote.Size = new Size(483, 562);
            this.panelRemote.TabIndex = 0;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new Point(5, 7);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(16, 16);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 15;
            this.pictureBox2.TabStop = false;
            // 
            // toolStripRemote
            // 
            this.toolStripRemote.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.toolStripRemote.AutoSize = false;
            this.toolStripRemote.Dock = DockStyle.None;
            this.toolStripRemote.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripRemote.Items.AddRange(new ToolStripItem[] {
            this.btnRefreshRemote2,
            this.btnRemoveRemote});
            this.toolStripRemote.Location = new Point(3, 55);
            this.toolStripRemote.Name = "toolStripRemote";
            this.toolStripRemote.RenderMode = ToolStripRenderMode.System;
            this.toolStripRemote.Size = new Size(477, 25);
            this.toolStripRemote.TabIndex = 12;
            this.toolStripRemote.Text = "toolStrip1";
            // 
            // btnRefreshRemote2
            // 
            this.btnRefreshRemote2.Alignment = ToolStripItemAlignment.Right;
            this.btnRefreshRemote2.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnRefreshRemote2.Image = ((Image)(resources.GetObject("btnRefreshRemote2.Image")));
            this.btnRefreshRemote2.ImageTransparentColor = Color.Magenta;
            this.btnRefreshRemote2.Name = "btnRefreshRemote2";
            this.btnRefreshRemote2.Size = new Size(23, 22);
            this.btnRefreshRemote2.Text = "Refresh";
            this.btnRefreshRemote2.Click += new EventHandler(this.btnRefreshRemote_Click);
            // 
            // btnRemoveRemote
            // 
            this.btnRemoveRemote.Alignment = ToolStripItemAlignment.Right;
            this.btnRemoveRemote.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnRemoveRemote.Enabled = false;
            this.btnRemoveRemote.Image = Properties.Resources.delete;
            this.btnRemoveRemote.ImageTransparentColor = Color.Magenta;
            this.btnRemoveRemote.Name = "btnRemoveRemote";
            this.btnRemoveRemote.Size = new Size(23, 22);
            this.btnRemoveRemote.Text = "Delete selected files";
            this.btnRemoveRemote.Click += new EventHandler(this.btnRemoveRemote_Click);
            // 
            // lblStatusRemote
            // 
            this.lblStatusRemote.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblStatusRemote.AutoSize = true;
            this.lblStatusRemote.Location = new Point(3, 539);
            this.lblStatusRemote.Name = "lblStatusRemote";
            this.lblStatusRemote.Size = new Size(99, 13);
            this.lblStatusRemote.TabIndex = 9;
            this.lblStatusRemote.Text = "0 object(s) selected";
            // 
            // fileListViewRemote
            // 
            this.fileListViewRemote.AllowDrop = true;
            this.fileListViewRemote.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.fileListViewRemote.Columns.AddRange(new ColumnHeader[] {
            this.columnNameRemote,
            this.columnTypeRemote,
            this.columnModifiedRemote,
            this.columnSizeRemote});
            this.fileListViewRemote.FullRowSelect = true;
            this.fileListViewRemote.HideSelection = false;
            this.fileListViewRemote.Location = new Point(3, 86);
            this.fileListViewRemote.Name = "fileListViewRemote";
            this.fileListViewRemote.Size = new Size(477, 450);
            this.fileListViewRemote.SmallImageList = this.imageList;
            this.fileListViewRemote.TabIndex = 1;
            this.fileListViewRemote.UseCompatibleStateImageBehavior = false;
            this.fileListViewRemote.View = View.Details;
            this.fileListViewRemote.SelectedIndexChanged += new EventHandler(this.fileListViewRemote_SelectedIndexChanged);
            this.fileListViewRemote.DragDrop += new DragEventHandler(this.fileListViewRemote_DragDrop);
            this.fileListViewRemote.DragEnter += new DragEventHandler(this.fileListViewRemote_DragEnter);
            this.fileListViewRemote.DoubleClick += new EventHandler(this.FileListViewRemote_DoubleClick);
            this.fileListViewRemote.KeyDown += new KeyEventHandler(this.FileListViewRemote_KeyDown);
            this.fileListViewRemote.MouseClick += new MouseEventHandler(this.fileListViewRemote_MouseClick);
            // 
            // columnNameRemote
            // 
            this.columnNameRemote.Text = "Name";
            this.columnNameRemote.Width = 170;
            // 
            // columnTypeRemote
            // 
            this.columnTypeRemote.Text = "Type";
            this.columnTypeRemote.Width = 77;
            // 
            // columnModifiedRemote
            // 
            this.columnModifiedRemote.Text = "Date modified";
            this.columnModifiedRemote.Width = 96;
            // 
            // columnSizeRemote
            // 
            this.columnSizeRemote.Text = "Size";
            this.columnSizeRemote.TextAlign = HorizontalAlignment.Right;
            this.columnSizeRemote.Width = 56;
            // 
            // labelAddRemote
            // 
            this.labelAddRemote.AutoSize = true;
            this.labelAddRemote.Location = new Point(3, 30);
            this.labelAddRemote.Name = "labelAddRemote";
            this.labelAddRemote.Size = new Size(45, 13);
            this.labelAddRemote.TabIndex = 7;
            this.labelAddRemote.Text = "Address";
            // 
            // comboBoxRemotePath
            // 
            this.comboBoxRemotePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxRemotePath.FormattingEnabled = true;
            this.comboBoxRemotePath.Location = new Point(96, 27);
            this.comboBoxRemotePath.Name = "comboBoxRemotePath";
            this.comboBoxRemotePath.Size = new Size(384, 21);
            this.comboBoxRemotePath.TabIndex = 0;
            this.comboBoxRemotePath.Text = "Computer";
            this.comboBoxRemotePath.SelectionChangeCommitted += new EventHandler(this.comboBoxRemotePath_SelectedValueChanged);
            this.comboBoxRemotePath.KeyDown += new KeyEventHandler(this.comboBoxRemotePath_KeyDown);
            // 
            // labelRemote
            // 
            this.labelRemote.AutoSize = true;
            this.labelRemote.Location = new Point(21, 8);
            this.labelRemote.Name = "labelRemote";
            this.labelRemote.Size = new Size(92, 13);
            this.labelRemote.TabIndex = 5;
            this.labelRemote.Text = "Remote Computer";
            // 
            // contextMenuRemote
            // 
            this.contextMenuRemote.Items.AddRange(new ToolStripItem[] {
            this.ToolStripMenuItemRemove});
            this.contextMenuRemote.Name = "contextMenuRemote";
            this.contextMenuRemote.Size = new Size(118, 26);
            // 
            // ToolStripMenuItemRemove
            // 
            this.ToolStripMenuItemRemove.Image = Properties.Resources.delete;
            this.ToolStripMenuItemRemove.Name = "ToolStripMenuItemRemove";
            this.ToolStripMenuItemRemove.Size = new Size(117, 22);
            this.ToolStripMenuItemRemove.Text = "Remove";
            this.ToolStripMenuItemRemove.Click += new EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(903, 585);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // contextMenuLocal
            // 
            this.contextMenuLocal.Items.AddRange(new ToolStripItem[] {
            this.toolStripMenuItemSend});
            this.contextMenuLocal.Name = "contextMenuRemote";
            this.contextMenuLocal.Size = new Size(101, 26);
            // 
            // toolStripMenuItemSend
            // 
            this.toolStripMenuItemSend.Image = Properties.Resources.next;
            this.toolStripMenuItemSend.Name = "toolStripMenuItemSend";
            this.toolStripMenuItemSend.Size = new Size(100, 22);
            this.toolStripMenuItemSend.Text = "Send";
            this.toolStripMenuItemSend.Click += new EventHandler(this.btnSendLocalToRemote_Click);
            // 
            // FileManager
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(990, 620);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new Size(580, 460);
            this.Name = "FileManager";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Remote File Manager";
            this.FormClosing += new FormClosingEventHandler(this.FileManager_FormClosing);
            this.Shown += new EventHandler(this.FileManager_Shown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panelLocal.ResumeLayout(false);
            this.panelLocal.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.toolStripLocal.ResumeLayout(false);
            this.toolStripLocal.PerformLayout();
            this.panelRemote.ResumeLayout(false);
            this.panelRemote.PerformLayout();
            ((ISupportInitialize)(this.pictureBox2)).EndInit();
            this.toolStripRemote.ResumeLayout(false);
            this.toolStripRemote.PerformLayout();
            this.contextMenuRemote.ResumeLayout(false);
            this.contextMenuLocal.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}

/*
 * Uploads a chosen set of local files and folders to a remote location through a DataProviderBase,
 * while a modal wait dialog shows progress. Once the dialog is shown, a background worker expands
 * each selected folder into a flat list of relative paths. It then posts the first Upload call to
 * the UI thread. After that, each FileUpdated event from the provider posts the next Upload call,
 * carrying the previous file's error if there was one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Common;
using ZENLEVIO.Common.Source;
using ZENLEVIO.Forms;

namespace WelreVio.Source.MainWindow.Deploy
{
    public class FileUploader : IDisposable
    {
        private readonly BackgroundWorker _worker = new BackgroundWorker();
        private WaitFormUI UI;
        private List<MyFileInfo> _filesToUpload;
        private readonly string _baseDirectoryLocal;
        private readonly string _baseDirectoryRemote;
        private readonly DataProviderBase _dataProvider;
        private bool _uploading;
        private int _currentIndex;

        public FileUploader(DataProviderBase dataProvider, List<MyFileInfo> filesToUpload, string baseDirectoryLocal, string baseDirectoryRemote)
        {
            UI = new WaitFormUI();
            UI.Title = Translator.Tr("Uploading to Remote Executor");
            UI.Header = Translator.Tr("Preparing to upload...");
            UI.Message = "";
            UI.ProgressBar.Style = ProgressBarStyle.Continuous;

            UI.Shown += UI_Shown;
            UI.Cancel.Click += UI_CancelClicked;
            UI.FormClosing += UI_FormClosing;

            _currentIndex = 0;
            _dataProvider = dataProvider;
            _filesToUpload = filesToUpload;
            // The trailing separator makes the base read as a directory when GetAllFiles builds
            // relative URIs; a base of C:\proj with C:\proj\sub\a.txt would otherwise give
            // proj/sub/a.txt, not sub/a.txt.
            _baseDirectoryLocal = baseDirectoryLocal + Path.DirectorySeparatorChar;
            _baseDirectoryRemote = baseDirectoryRemote + Path.DirectorySeparatorChar;
            // The handler drives every upload after the first.
            _dataProvider.FileUpdated += DataProviderOnFileUpdated;
        }

        /// <summary>
        /// Lists a folder's files before its subfolders, placing each subfolder entry just before
        /// its own contents. A cancellation or a swallowed file-system exception returns only what
        /// was gathered so far.
        /// </summary>
        private List<MyFileInfo> GetAllFiles(MyFileInfo file, DoWorkEventArgs e)
        {
            List<MyFileInfo> result = new List<MyFileInfo>();

            if (file.FileType != FileType.Directory) return result;
            if (_worker.CancellationPending) return result;

            try
            {
                var uri = new Uri(_baseDirectoryLocal);
                foreach (string f in Directory.GetFiles(Path.Combine(_baseDirectoryLocal, file.FileName)))
                {
                    // MakeRelativeUri gives escaped text, so a space arrives as %20 and is
                    // unescaped back.
                    string relativePath = Uri.UnescapeDataString(uri.MakeRelativeUri(new Uri(f)).ToString());
                    result.Add(new MyFileInfo {FileName = relativePath, FileType = FileType.File});
                    if (_worker.CancellationPending) return result;
                }

                foreach (string f in Directory.GetDirectories(Path.Combine(_baseDirectoryLocal, file.FileName)))
                {
                    string relativePath = Uri.UnescapeDataString(uri.MakeRelativeUri(new Uri(f)).ToString());
                    var myFile = new MyFileInfo {FileName = relativePath, FileType = FileType.Directory};
                    result.Add(myFile);
                    if (_worker.CancellationPending) return result;
                    result.AddRange(GetAllFiles(myFile, e));
                }
            }
            catch (Exception)
            {
                // ignored
            }
            return result;
        }

        private void InitializeUploading(DoWorkEventArgs e)
        {
            // Loose files come first, then each selected folder followed by its contents, so
            // [dirA, f1] becomes [f1, dirA, dirA/x, ...].
            var filesOnly = _filesToUpload.Where(v => v.FileType == FileType.File).ToList();
            foreach (MyFileInfo fileInfo in _filesToUpload.Where(v => v.FileType == FileType.Directory))
            {
                filesOnly.Add(fileInfo);
                filesOnly.AddRange(GetAllFiles(fileInfo, e));
            }
            _filesToUpload = filesOnly;

            _currentIndex = 0;
        }

        private void DisplayError(string msg)
        {
            ZENLEVIO.Forms.MessageBox.Show(UI.Owner, 
                "",
                Translator.Tr("Could not upload file"), msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Runs on the worker thread. The first Upload is posted with BeginInvoke because Upload
        /// touches the dialog's controls.
        /// </summary>
        private void StartUploading(object o, DoWorkEventArgs e)
        {
            if (_filesToUpload == null || string.IsNullOrEmpty(_baseDirectoryLocal) || string.IsNullOrEmpty(_baseDirectoryRemote))
                return;

            if (_uploading) return;

            InitializeUploading(e);
            _uploading = true;
            if (!e.Cancel && !_worker.CancellationPending && !UI.Disposing)
                UI.BeginInvoke((MethodInvoker) delegate { if (!_worker.CancellationPending) Upload(string.Empty); });
        }

        /// <summary>
        /// Sends at most one entry per call. A non-empty lastError ends the chain by reporting the
        /// error and closing the dialog.
        /// </summary>
        private void Upload(string lastError)
        {
            if (_filesToUpload == null || string.IsNullOrEmpty(_baseDirectoryLocal) || string.IsNullOrEmpty(_baseDirectoryRemote))
                return;

            if (!_uploading) return;

            // Initializing
            if (_currentIndex == 0)
            {
                UI.ProgressBar.Minimum = 0;
                UI.ProgressBar.Maximum = _filesToUpload.Count;
            }

            // Error on previous file
            if (!string.IsNullOrEmpty(lastError))
            {
                DisplayError(lastError);
                UI.Close();
                return;
            }

            if (_currentIndex < _filesToUpload.Count)
            {
                try
                {
                    var fileInfo = _filesToUpload[_currentIndex];
                    UI.Message = new FileInfo(fileInfo.FileName).Name;
                    UI.Header = Translator.Tr("Uploading file {0} out of {1}", _currentIndex + 1,
                        _filesToUpload.Count);
                    // Shows how many entries have already finished: while file 3 of 5 is being
                    // sent, the bar stands at 2.
                    UI.ProgressBar.Value = _currentIndex;

                    // Directory entries are sent with empty data.
                    var data = fileInfo.FileType == FileType.File
                        ? File.ReadAllBytes(Path.Combine(_baseDirectoryLocal, fileInfo.FileName))
                        : new byte[0];

                    _dataProvider.UploadFile(_baseDirectoryRemote, fileInfo, data, false);
                    // The index advances only if UploadFile returns normally; if it throws, the
                    // error is shown and the dialog closes.
                    _currentIndex++;
                    
                }
                catch (Exception ex)
                {
                    DisplayError(ex.Message);
                    UI.Close();
                }
            }
            else
            {
                UI.Close();
            }
        }

        /// <summary>
        /// Marshals the call to the UI thread; an empty error lets Upload send the next entry.
        /// </summary>
        private void DataProviderOnFileUpdated(string error)
        {
            if (!UI.Disposing)
                UI.BeginInvoke((MethodInvoker) delegate { Upload(error); });
        }

        private void UI_Shown(object sender, EventArgs e)
        {
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += StartUploading;
            _worker.RunWorkerAsync();
        }

        private void UI_CancelClicked(object sender, EventArgs e)
        {
            if (_worker.WorkerSupportsCancellation)
                _worker.CancelAsync();

            UI.Close();
        }

        /// <summary>
        /// Runs on every close, including after an error or on completion, so the worker stops
        /// collecting files.
        /// </summary>
        private void UI_FormClosing(object sender, CancelEventArgs e)
        {
            if (_worker.WorkerSupportsCancellation)
                _worker.CancelAsync();
        }

        public void Dispose()
        {
            UI?.Dispose();
            // Unsubscribing stops later FileUpdated events from calling Upload on a disposed
            // dialog.
            _dataProvider.FileUpdated -= DataProviderOnFileUpdated;
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return UI.ShowDialog(owner);
        }

        public bool Visible => UI.Visible;

        public void Close()
        {
            UI.Close();
        }
    }
}

/*
 * Runs a modal window that talks to a remote executor through an ExecutorManager. Commands go out
 * as serialized lists headed by an integer id, and replies come back through DataReceived, are
 * moved onto the UI thread and dispatched on their leading response id. When the window is shown
 * it requests connection data, checks the remote version, may prompt for a password and then logs
 * in; the button panel stays disabled until login succeeds. A request that expects a reply calls
 * WaitForMessage, which disables the panel until the reply with that id arrives. Screenshot,
 * stream, log and file windows open as nested modal dialogs, and a transport error closes them and
 * this form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using ZENLEVIO.Common;
using ZENLEVIO.Common.Source;
using ZENLEVIO.Forms;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio.Source.MainWindow.Deploy
{
    public sealed partial class ExecutorControl : Form
    {
        /// <summary>
        /// Backing field for ApplicationStatus; writing it directly would skip the button and label
        /// refresh.
        /// </summary>
        private ApplicationStatus _appStatus;
        /// <summary>
        /// Every assignment, including one with the same value, reruns ProgramStatusChanged so the
        /// label and the run, stop, iterate and open buttons follow the remote state.
        /// </summary>
        private ApplicationStatus ApplicationStatus
        {
            get { return _appStatus; }
            set
            {
                _appStatus = value;
                ProgramStatusChanged();
            }
        }
        /// <summary>
        /// Captured from the thread that constructs the form; the TCP handlers post themselves back
        /// to it when they are raised off the UI thread.
        /// </summary>
        private readonly SynchronizationContext _uiContext = SynchronizationContext.Current;
        /// <summary>
        /// Event source for replies and errors and the sink for outgoing data; subscribed in the
        /// public constructor.
        /// </summary>
        private readonly ExecutorManager _tcpManager;        
        /// <summary>
        /// Starts as a fresh instance and is replaced only when the constructor receives non-null
        /// settings.
        /// </summary>
        private readonly DeploySettings _settings = new DeploySettings();
        
        /// <summary>
        /// Response id the panel is waiting for; 0 means none. Only one id is tracked, so a later
        /// WaitForMessage overwrites an earlier one.
        /// </summary>
        private int _waitingMessageId;
        /// <summary>
        /// Set by a reply handler that has already sent a follow-up request, so the completed reply
        /// does not re-enable the panel.
        /// </summary>
        private bool _keepDisabled;
        /// <summary>
        /// True only after the login reply accepts the password; the panel is never re-enabled
        /// while it is false.
        /// </summary>
        private bool _logged;
        /// <summary>
        /// Kept as a field, but ProgramStatusChanged assigns it in every case before using it.
        /// </summary>
        private bool _openEnabled;
        /// <summary>
        /// True while screen frames are requested continuously; each received frame then
        /// immediately requests the next one.
        /// </summary>
        private bool _getScreenInLoop;        
        /// <summary>
        /// Set when the stream window closes so frames that were already requested are dropped
        /// instead of opening a new window.
        /// </summary>
        private bool _streamingCancelled;

        /// <summary>
        /// Child dialogs are kept in fields only while they are open, so TcpManagerOnError can
        /// close them; each is reset to null afterwards.
        /// </summary>
        private RemoteFileDialog _remoteFileDialog;
        private Form _imageStreamForm;
        private Form _logWindow;
        private FileManager _fileManager;

        /// <summary>
        /// Created with this form and shared by the remote file dialog and the file manager;
        /// directory, removal and upload replies are forwarded to it.
        /// </summary>
        private readonly RemoteFilesDataProvider _remoteFilesDataProvider;
        
        /// <summary>
        /// Builds and translates the controls; the public constructor chains here before it wires
        /// the manager.
        /// </summary>
        private ExecutorControl()
        {
            InitializeComponent();
            Translate();
        }

        /// <summary>
        /// compName is shown as the remote address. The form subscribes to the manager for its
        /// whole lifetime and sends nothing until Shown.
        /// </summary>
        internal ExecutorControl(string compName, ExecutorManager manager, DeploySettings settings) : this()
        {
            labelIP.Text = compName;
            _tcpManager = manager;
            _tcpManager.DataReceived += TcpManagerOnDataReceived;
            _tcpManager.Error += TcpManagerOnError;
            // With null settings the default instance from the field initializer stays in use.
            if (settings != null)
            {
                _settings = settings;
                LoadSettings();
            }
            _remoteFilesDataProvider = new RemoteFilesDataProvider(this);
            
            Translate();
        }

        private void Translate()
        {
            lblRemoteIP.Text = Translator.Tr("Remote IP") + ":";
            lblProgramStatus.Text = Translator.Tr("Program status") + ":";
            lblCurrProgram.Text = Translator.Tr("Current program") + ":";
            btnFilesManager.Text = Translator.Tr("&Upload Files");
            btnScreenshot.Text = Translator.Tr("Get &Screenshot");
            btnStream.Text = Translator.Tr("Get St&ream");
            btnLog.Text = Translator.Tr("Get &Log");
            btnClose.Text = Translator.Tr("&Close");
        }

        private void LoadSettings()
        {            
        }

        #region Data Respond
        /// <summary>
        /// The reply carries the status byte first and the program path second, so the reads must
        /// stay in this order.
        /// </summary>
        private void RefreshProgramInfo(Deserializer reader)
        {
            ApplicationStatus = (ApplicationStatus) reader.ReadByte();
            labelPath.Text = reader.ReadString();
        }

        /// <summary>
        /// With shell execution the file opens in whatever program the system associates with its
        /// extension.
        /// </summary>
        private void ExecuteFile(string fileName)
        {
            var process = new Process { StartInfo = { FileName = fileName, UseShellExecute = true } };
            process.Start();
        }
        /// <summary>
        /// Lets the user pick a target file, saves the image there and then opens the saved file;
        /// nothing happens on Cancel.
        /// </summary>
        private void SaveImage(Image imageData)
        {            
                using (var sfd = new SaveFileDialog())
                {
                    sfd.Filter = Translator.Tr("PNG File(*.PNG)|*.PNG");

                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        imageData.Save(sfd.FileName);
                        ExecuteFile(sfd.FileName);
                    }                    
                }
        }
        /// <summary>
        /// Reply 18 holds a success flag followed by either the image bytes or an error text. The
        /// first frame opens a modal viewer, and frames that arrive while that viewer is open only
        /// swap its picture.
        /// </summary>
        private void ScreenCaptured(Deserializer reader)
        {           
            bool success = reader.ReadBool();            
            if (success)
            {                
                var imageByte = reader.ReadRawData();
                // The stream window has already closed, so a frame that was still in flight is
                // read and discarded; its arrival still completes the pending request and
                // re-enables the panel.
                if (_streamingCancelled)
                {                    
                    return;
                }
                // Decodes only the segment of the shared buffer that holds this frame.
                Image img = Image.FromStream(new System.IO.MemoryStream(imageByte.Array, imageByte.Offset, imageByte.Count));
                // In stream mode the next frame is requested before this one is shown. Because
                // ShowDialog below keeps pumping messages, those replies are handled while the
                // viewer is open and go to the else branch.
                if (_getScreenInLoop)
                {
                    _keepDisabled = true;
                    WaitForMessage(18);
                    SendCommand(17);                    
                }
                // No viewer is open, so this is a single screenshot or the first frame of a
                // stream.
                if (_imageStreamForm == null)
                {
                    _imageStreamForm = new Form();                    
                    ComponentResourceManager resources = new ComponentResourceManager(typeof(ExecutorControl));
                    // KeyValue 27 is Escape, which closes the viewer; the picture box registers
                    // the same handler because it may hold focus.
                    _imageStreamForm.KeyDown += (sender, e) => { if (e.KeyValue == 27)  _imageStreamForm.Close(); };
                    _imageStreamForm.Text = _getScreenInLoop ? Translator.Tr("Screen Stream") : Translator.Tr("Screenshot");                                
                    _imageStreamForm.Icon = (Icon)(resources.GetObject("$this.Icon"));
                    _imageStreamForm.Size = new Size(600, 400);
                    _imageStreamForm.StartPosition = FormStartPosition.CenterParent;
                    _imageStreamForm.MinimizeBox = false;
                    PictureBox pictureBox = new PictureBox() { Dock=DockStyle.Fill, Image = img, SizeMode = PictureBoxSizeMode.Zoom, Name = "Image" };
                    pictureBox.KeyDown += (sender, e) => { if (e.KeyValue == 27) _imageStreamForm.Close(); };
                   
                    ContextMenuStrip menuStrip = new ContextMenuStrip() { ShowImageMargin = false };
                    var toolStripItem = new ToolStripMenuItem(Translator.Tr("Save As..."));
                    // A clone is saved so that a frame swap during the save cannot dispose the
                    // image being written; the clone is disposed afterwards.
                    toolStripItem.Click += (sender, e) => { using (var image = (Image)pictureBox.Image.Clone()) SaveImage(image); };                    
                    menuStrip.Items.Add(toolStripItem);
                    pictureBox.ContextMenuStrip = menuStrip;

                    _imageStreamForm.Controls.Add(pictureBox);
                                                                      
                    // Blocks until the viewer closes; further frames are handled by nested message
                    // processing while it is open.
                    _imageStreamForm.ShowDialog(this);
                    _imageStreamForm.Dispose();
                    _imageStreamForm = null;
                    // Ends the loop and marks later frames as cancelled. For example, if frame 5
                    // is still pending when the user closes the viewer, its reply is dropped at
                    // the check above and only then is the panel re-enabled.
                    _getScreenInLoop = false;
                    _streamingCancelled = true;                    
                }
                else
                {
                    // Finds the picture box by the name given when the viewer was built.
                    var pb = _imageStreamForm.Controls.Find("Image", true).FirstOrDefault() as PictureBox;
                    if (pb != null)
                    {
                        var oldImage = pb.Image;
                        pb.Image = img;
                        // The replaced frame is disposed only after the new one is assigned, so
                        // the control never shows a disposed image.
                        if (oldImage != null)
                            oldImage.Dispose();
                    }
                }               
            }
            else
            {
                // On failure, any open viewer is closed, which ends its ShowDialog and stops the
                // stream.
                var errMsg = reader.ReadString();                
                MessageBox.Show(this, "", Translator.Tr("Could not capture screen"), errMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if(_imageStreamForm!=null)
                    _imageStreamForm.Close();
            }
        }
        /// <summary>
        /// Reply 20 carries the whole log as one string, shown read-only in a modal window that
        /// Escape closes.
        /// </summary>
        private void LogReceived(Deserializer reader)
        {           
            string log = reader.ReadString();
           // The field points at the window only while it is shown, so an error handler can close
           // it; it is disposed by the using block and then cleared.
           using (_logWindow = new Form())
            {                
                ComponentResourceManager resources = new ComponentResourceManager(typeof(ExecutorControl));
                _logWindow.KeyDown += (sender, e) => { if (e.KeyValue == 27) _logWindow.Close(); };
                _logWindow.Text = Translator.Tr("Console log");                
                _logWindow.Icon = (Icon)(resources.GetObject("$this.Icon"));
                _logWindow.Size = new Size(600, 400);
                _logWindow.StartPosition = FormStartPosition.CenterParent;
                _logWindow.MinimizeBox = false;                
                RichTextBox textBox = new RichTextBox() { Multiline = true, Dock = DockStyle.Fill, Text = log, ReadOnly = true, ScrollBars = RichTextBoxScrollBars.Both };
                textBox.KeyDown += (sender, e) => { if (e.KeyValue == 27) _logWindow.Close(); };
                _logWindow.Controls.Add(textBox);           
                _logWindow.ShowDialog(this);
            }
            _logWindow = null;
        }

        /// <summary>
        /// Reply 24 holds a password-required flag and the executor version. On success it sends
        /// the login request {21, password} and waits for reply 22.
        /// </summary>
        private void ConnectionDataReceived(Deserializer reader)
        {            
            bool requestPass = reader.ReadBool();
            Version version = reader.ReadVersion();
            Version currVersion = new Version(Application.ProductVersion);
            // Only major and minor must match: 2.3.1 against 2.3.7 passes, while 2.4.0 against
            // 2.3.7 closes the window.
            if (version.Major != currVersion.Major || version.Minor != currVersion.Minor)
            {
                MessageBox.Show(this, "", Translator.Tr("Incompatible version"), String.Format(Translator.Tr("TallaRo Executor version {0} is different from version of WelreVio {1}."), version, currVersion), MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // Without a password request the login is sent with an empty string.
            string pass = String.Empty;
            if (requestPass)
            {
                using (PasswordDialog dialog = new PasswordDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        pass = dialog.Password;
                    else
                    {
                        Close();
                        return;
                    }
                }
            }
            // Set before sending, so the login reply is recognised as the awaited one.
            WaitForMessage(22);
            SendData(Serializer.Serialize(new List<object> { 21, pass }));
        }
       
        /// <summary>
        /// A rejected password closes the window; an accepted one enables the panel and makes later
        /// completed requests re-enable it.
        /// </summary>
        private void LoginDataReceived(Deserializer reader)
        {            
            _logged = reader.ReadBool();
            if (!_logged)
            {
                MessageBox.Show(this, "", Translator.Tr("Incorrect password"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Close();
            }
            else
                mainPanel.Enabled = true;
        }

        private void DirectoryDataReceived(Deserializer reader)
        {
            _remoteFilesDataProvider.DirectoryDataReceived(reader);
        }

        private void FilesRemovedRespond(Deserializer reader)
        {
            _remoteFilesDataProvider.FilesRemoveRespond(reader);            
        }

        private void UploadFileRespond(Deserializer reader)
        {          
            _remoteFilesDataProvider.FileUpdatedRespond(reader);
        }
        #endregion

        #region Events
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            SendCommand(3);
        }

        private void btnIterate_Click(object sender, EventArgs e)
        {
            SendCommand(4);
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            SendCommand(5);
        }

        /// <summary>
        /// Sends a request that consists of the command id alone, such as 3, 4 or 5 for the run,
        /// iterate and stop buttons.
        /// </summary>
        private void SendCommand(int commandId)
        {
            var data = Serializer.Serialize(new List<object> { commandId });
            SendData(data);
        }

        /// <summary>
        /// Public, unlike the other senders. Any exception from the manager is reported and closes
        /// the form.
        /// </summary>
        public void SendData(byte[] data)
        {
            try
            {
                _tcpManager.AddDataToSend(data);
            }
            catch(Exception exc)
            {
                MessageBox.Show(this, "", Translator.Tr("Could not send data"), exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
            
        }
        /// <summary>
        /// Disables all panel buttons until the reply with this id arrives; replies with other ids
        /// are still dispatched but do not re-enable anything.
        /// </summary>
        private void WaitForMessage(int waitingMessageId)
        {
            mainPanel.Enabled = false;            
            _waitingMessageId = waitingMessageId;
        }
        /// <summary>
        /// Every reply starts with an Int32 response id that selects its handler.
        /// </summary>
        private void TcpManagerOnDataReceived(object sender, TcpDataReceivedEventArgs tcpDataReceivedEventArgs)
        {            
            // Re-posts itself on the captured context and returns, so the handlers below always
            // run on the UI thread.
            if (InvokeRequired)
            {
                _uiContext.Post(o => TcpManagerOnDataReceived(sender, tcpDataReceivedEventArgs), null);
                return;
            }
            Deserializer reader = new Deserializer(tcpDataReceivedEventArgs.Data, 0);            
            int responseId = reader.ReadInt32();            
            // Completion is decided before dispatch because a handler may start a new wait; the
            // waiting id is cleared first so that such a handler can replace it.
            bool requestComplete = _waitingMessageId == responseId;            
            if (requestComplete)
            {
                _keepDisabled = false;
                _waitingMessageId = 0;
            }

            switch (responseId)// id is from comm data
            {
                case 24: // connection data
                    ConnectionDataReceived(reader);
                    break;
                case 22: // login data
                    LoginDataReceived(reader);
                    break;
                case 7: // program info
                    RefreshProgramInfo(reader);
                    break;
                case 18: // screenshot
                    ScreenCaptured(reader);
                    break;
                case 20: // log
                    LogReceived(reader);
                    break;
                case 32: // directory
                    DirectoryDataReceived(reader);
                    break;
                case 34: // files removed
                    FilesRemovedRespond(reader);
                    break;
                case 36: // file uploaded
                    UploadFileRespond(reader);
                    break;
            }
            // A reply that was not awaited leaves the panel as it is.
            if (requestComplete)
            {
                // For example, after the connection reply the login request is pending and _logged
                // is false, so the panel stays disabled; a stream frame sets _keepDisabled and
                // also keeps it disabled.
                mainPanel.Enabled = _logged && !_keepDisabled;
            }
        }

        /// <summary>
        /// Runs on the UI thread like the data handler. Before login the form closes without a
        /// message; after login the error is shown and every open child window is closed first.
        /// </summary>
        private void TcpManagerOnError(object sender, System.IO.ErrorEventArgs args)
        {
            if (InvokeRequired)
            {
                _uiContext.Post(o => TcpManagerOnError(sender, args), null);
                return;
            }
            if (_logged)
            {
                MessageBox.Show(this, "", Translator.Tr("Remote Executor error"), args.GetException().Message, MessageBoxButtons.OK, MessageBoxIcon.Error);

                if (_imageStreamForm != null && _imageStreamForm.Visible)
                    _imageStreamForm.Close();
                if (_logWindow != null && _logWindow.Visible)
                    _logWindow.Close();
                if (_remoteFileDialog != null && _remoteFileDialog.Visible)
                    _remoteFileDialog.Close();
                if (_fileManager != null && _fileManager.Visible)
                    _fileManager.Close();
            }
            // The form closes on every error, whether or not the user was logged in.
            Close();
            
        }        
        
        /// <summary>
        /// Single capture: both flags are reset so the reply opens a plain screenshot viewer that
        /// requests no further frames.
        /// </summary>
        private void btnScreenshot_Click(object sender, EventArgs e)
        {
            _streamingCancelled = false;
            _getScreenInLoop = false;            
            WaitForMessage(18);
            SendCommand(17);                    
        }

        /// <summary>
        /// Same request as a screenshot, but with the loop flag set so each frame requests the next
        /// until the viewer closes.
        /// </summary>
        private void btnGetStream_Click(object sender, EventArgs e)
        {
            _streamingCancelled = false;
            _getScreenInLoop = true;             
            WaitForMessage(18);
            SendCommand(17);            
        }

        /// <summary>
        /// Command 19 is answered by reply 20, which LogReceived shows.
        /// </summary>
        private void btnLog_Click(object sender, EventArgs e)
        {                       
            WaitForMessage(20);
            SendCommand(19);                    
        }

        /// <summary>
        /// Sends {16, path} to open a program remotely. No reply is awaited here, so the panel
        /// stays enabled.
        /// </summary>
        private void OpenProgram(string filePath)
        {
            // A path made only of whitespace is rejected locally with a warning instead of being
            // sent.
            if (string.IsNullOrEmpty(filePath.Trim()))
            {
                MessageBox.Show(Translator.Tr("Empty program path"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            var data = Serializer.Serialize(new List<object> { 16, filePath });
            SendData(data);

        }
        /// <summary>
        /// Starts the handshake once the window is visible, so the password prompt and message
        /// boxes have an owner on screen.
        /// </summary>
        private void ExecutorControl_Shown(object sender, EventArgs e)
        {            
            // A reply raised off the UI thread is posted and runs after this handler returns, so
            // it already sees the waiting id set on the next line.
            SendCommand(23);
            WaitForMessage(24);            
        }

        /// <summary>
        /// Maps the current status to the label text and to which of run, stop, iterate and open
        /// are enabled.
        /// </summary>
        private void ProgramStatusChanged()
        {           
            // All three default to off, so a case that does not name a button disables it.
            bool iterateEnabled = false,
                stopEnabled = false,
                runEnabled = false;

            switch (ApplicationStatus)
            {
                // NoProgram sets only the open button; run, stop and step stay off because there is no
                // program to act on.
                case ApplicationStatus.NoProgram:
                    labelStatus.Text = Translator.Tr("No program loaded");
                    _openEnabled = true;                    
                    break;
                case ApplicationStatus.NotStarted:
                    labelStatus.Text = Translator.Tr("Idle");
                    _openEnabled = true;
                    iterateEnabled = true;
                    stopEnabled = false;
                    runEnabled = true;
                    break;
                case ApplicationStatus.Loading:
                    labelStatus.Text = Translator.Tr("Loading filters");
                    _openEnabled = false;                    
                    break;                                   
                case ApplicationStatus.Opening:
                    labelStatus.Text = Translator.Tr("Opening program");
                    _openEnabled = false;
                    break;
                case ApplicationStatus.Running:
                    labelStatus.Text = Translator.Tr("Running program");
                    _openEnabled = false;
                    iterateEnabled = true;
                    stopEnabled = true;
                    runEnabled = false;
                    break;
                // The three run-once states (iterating and stepping) share one label and allow only stop.
                case ApplicationStatus.Iterating:
                case ApplicationStatus.SteppingInto:
                case ApplicationStatus.SteppingOver:
                    labelStatus.Text = Translator.Tr("Running once program");
                    _openEnabled = false;
                    stopEnabled = true;
                    break;
                case ApplicationStatus.Stopping:
                    labelStatus.Text = Translator.Tr("Stopping program");
                    _openEnabled = false;
                    break;
                case ApplicationStatus.Paused:
                    labelStatus.Text = Translator.Tr("Program paused");
                    _openEnabled = false;
                    iterateEnabled = true;
                    stopEnabled = true;
                    runEnabled = true;
                    break;
                case ApplicationStatus.Pausing:
                    labelStatus.Text = Translator.Tr("Program pausing");
                    _openEnabled = false;
                    stopEnabled = true;
                    break;
                // An unrecognised status keeps the previous label text and enables only the open
                // button.
                default:                    
                    _openEnabled = true;
                    break;                
            }
            btnRun.Enabled = runEnabled;
            btnStop.Enabled = stopEnabled;
            btnIterate.Enabled = iterateEnabled;
            // The open button is the only one whose flag is stored in a field.
            btnSelectProgram.Enabled = _openEnabled;
        }

        /// <summary>
        /// Opens a remote file browser fed by the shared provider and, if a file is chosen, asks
        /// the executor to open it.
        /// </summary>
        private void btnSelectProgram_Click(object sender, EventArgs e)
        {        
            string fileToOpen = string.Empty;
            // The field holds the dialog only while it is shown so the error handler can close it.
            using (_remoteFileDialog = new RemoteFileDialog(_remoteFilesDataProvider))
                if (_remoteFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    fileToOpen = _remoteFileDialog.FileName;                    
                }
            // A cancelled dialog leaves fileToOpen empty, and nothing is sent.
            _remoteFileDialog = null;
            if (!string.IsNullOrEmpty(fileToOpen))
                OpenProgram(fileToOpen);
            
        }
        #endregion

        /// <summary>
        /// Shows a local-to-remote file manager that uses the same remote provider as the open
        /// dialog; the field is set only while it is shown.
        /// </summary>
        private void btnFilesManager_Click(object sender, EventArgs e)
        {
            using (_fileManager = new FileManager(new LocalComputerDataProvider(), _remoteFilesDataProvider))
            {
                _fileManager.ShowDialog(this);                
            }
            
            _fileManager = null;
        }

        private void ExecutorControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            TallaRoHelp.Show("user_interface/RemoteExecutor.html");
        }

        private void ExecutorControl_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // Cancelling the event stops the form from switching to the question-mark help cursor
            // and opens the help page directly.
            e.Cancel = true;
            TallaRoHelp.Show("user_interface/RemoteExecutor.html");
        }
    }
}

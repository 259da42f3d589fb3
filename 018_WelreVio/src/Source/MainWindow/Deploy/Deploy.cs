using ZENLEVIO.Common;
using ZENLEVIO.Common.Deploy;
using ZENLEVIO.Forms;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace WelreVio.Source.MainWindow.Deploy
{
    public partial class Deploy : System.Windows.Forms.Form
    {
        readonly private ClientsManager _clientsManager = new ClientsManager();
        private DeploySettings _settings = new DeploySettings();

        public Deploy()
        {
            InitializeComponent();

            _clientsManager.ClientListChanged += ClientsListChanged;

            Translate();
        }

        public DeploySettings Settings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                SettingsChanged();
            }
        }

        public ICurrentProgramFilePathProvider FilePathProvider { get; set; }

        private void Translate()
        {
            labelInfo1.Text = Translator.Tr("Available TallaRo Executors");
            labelIP.Text = Translator.Tr("IP Address") + ":";
            DeviceName.HeaderText = Translator.Tr("Device Name");
            IP.HeaderText = Translator.Tr("IP Address");
            Version.HeaderText = Translator.Tr("Version");
            AppStatus.HeaderText = Translator.Tr("Application Status");
            Connected.HeaderText = Translator.Tr("Connected");
            groupBoxConnection.Text = Translator.Tr("Connect");
            btnConnect.Text = Translator.Tr("Connect");
            btnClose.Text = Translator.Tr("Close");
            btnRefresh.Text = Translator.Tr("Refresh");
            Text = Translator.Tr("Connect to Remote Executor");
        }

        private void SettingsChanged()
        {
            textBoxIP.Text = Settings.IpAddress;
        }

        private void RefreshDevicesList()
        {
            _clientsManager.Refresh();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshDevicesList();
        }

        /// <summary>
        /// Raised off the UI thread; marshal with Invoke and re-enter. Skipped once the form is
        /// disposed to avoid invoking on a dead handle.
        /// </summary>
        private void ClientsListChanged(object sender, ClientEventArgs e)
        {
            if (InvokeRequired)
            {
                if (!IsDisposed)
                {
                    Invoke((MethodInvoker)(() =>
                    {
                        ClientsListChanged(sender, e);
                    }));
                }
                return;
            }
            dataGridViewExecutors.Rows.Clear();
            foreach (Client client in e.Clients)
            {
                int newId = dataGridViewExecutors.Rows.Add();
                DataGridViewRow row = dataGridViewExecutors.Rows[newId];
                row.Cells[0].Value = client.DeviceName;
                row.Cells[1].Value = client.IpAddress;
                row.Cells[2].Value = client.Version.ToString();
                row.Cells[3].Value = client.ApplicationStatus;
                // Shows the connected client's name instead of the flag when one is reported.
                row.Cells[4].Value = client.Connected.ToString();
                if (!string.IsNullOrEmpty(client.ConnectedClient))
                {
                    row.Cells[4].Value = client.ConnectedClient;
                }
                row.Tag = client;
            }
            // Clearing the current cell keeps a rebuilt list from auto-selecting row 0, which
            // would overwrite the typed IP through SelectionChanged.
            dataGridViewExecutors.CurrentCell = null;
        }

        private void dataGridViewExecutors_MouseUp(object sender, MouseEventArgs e)
        {
            // Clicking empty grid space drops the selection so the typed IP stays untouched.
            if (e.Button == MouseButtons.Left && dataGridViewExecutors.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.None)
            {
                dataGridViewExecutors.ClearSelection();
                dataGridViewExecutors.CurrentCell = null;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Deploy_Load(object sender, EventArgs e)
        {
            RefreshDevicesList();
        }

        /// <summary>
        /// Unsubscribing stops late list updates from reaching a closing form.
        /// </summary>
        private void Deploy_FormClosing(object sender, FormClosingEventArgs e)
        {
            _clientsManager.StopRefresh();
            _clientsManager.ClientListChanged -= ClientsListChanged;
        }

        private void textBoxIP_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == ',' || e.KeyChar == ';' || e.KeyChar == '/')
                e.KeyChar = '.';
            // Only digits, dots and control keys (backspace, paste shortcuts) pass; text pasted
            // another way is not filtered.
            if (!Char.IsDigit(e.KeyChar) && e.KeyChar != '.' && !Char.IsControl(e.KeyChar))
                e.Handled = true;
        }

        private void dataGridViewExecutors_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridViewExecutors.SelectedRows.Count > 0)
            {
                object tag = dataGridViewExecutors.SelectedRows[0].Tag;
                if (tag is Client)
                {
                    textBoxIP.Text = (tag as Client).IpAddress.ToString();
                }
            }
        }

        private void dataGridViewExecutors_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            Connect();
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            Connect();
        }

        private void dataGridViewExecutors_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                Connect();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Stores the typed IP and fills destination paths only if still blank, so values set
        /// earlier are kept.
        /// </summary>
        private void UpdateSettigns()
        {
            string ipAddress = textBoxIP.Text;
            Settings.IpAddress = ipAddress;
            
            // Defaults relative to the device's working folder when no program path is known.
            string destinationDirectory = @".\";
            string destinationFilePath = @".\Program.avproj";

            if(FilePathProvider != null && !string.IsNullOrWhiteSpace(FilePathProvider.CurrentProgramFilePath))
            {
                var programName = Path.GetFileNameWithoutExtension(FilePathProvider.CurrentProgramFilePath);
                // For "C:\work\Line.avproj" the directory becomes ".\Line\" and the file
                // ".\Line\Line.avproj".
                destinationDirectory += programName + @"\";
                destinationFilePath = destinationDirectory + Path.GetFileName(FilePathProvider.CurrentProgramFilePath);
            }

            if (string.IsNullOrWhiteSpace(Settings.DestinationFilePath))
            {
                Settings.DestinationFilePath = destinationDirectory;
            }
            if (string.IsNullOrWhiteSpace(Settings.ProgramToOpenPath))
            {
                Settings.ProgramToOpenPath = destinationFilePath;
            }
        }

        private void Connect()
        {
            try
            {
                UpdateSettigns();
                // Both objects are disposed once the remote dialog closes, so each Connect opens a
                // fresh session.
                using (var executorManager = new ExecutorManager(Settings.IpAddress))
                {
                    using (var executorControl = new ExecutorControl(Settings.IpAddress, executorManager, Settings))
                    {
                        executorControl.ShowDialog(this);
                    }
                }
            }
            catch (Exception ex)
            {
                ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Could not connect to Remote Executor"), ex.Message,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void Deploy_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            TallaRoHelp.Show("user_interface/RemoteExecutor.html");
        }

        private void Deploy_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // Cancelled so the title-bar help button does not switch to the context-help cursor
            // and opens the page directly.
            e.Cancel = true;
            TallaRoHelp.Show("user_interface/RemoteExecutor.html");
        }
    }

    public class DeploySettings
    {
        public string IpAddress { get; set; }
        public string[] FileNames { get; set; }
        public string[] SafeFileNames { get; set; }
        public string DestinationFilePath { get; set; }
        public string ProgramToOpenPath { get; set; }
        public DeploySettings() { }
    }
}

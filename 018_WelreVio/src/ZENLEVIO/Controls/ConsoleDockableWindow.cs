/*
 * Hosts the log console in a dockable window, forwards the console's display settings, and offers
 * a context menu to copy, clear or save the output and to pick a log level. The constructor
 * subscribes to the global log's ItemAdded event, and an item at or above the show threshold opens
 * the window if it is closed. When the event arrives off the UI thread, the open is posted to the
 * synchronization context captured in the constructor, so the window is expected to be constructed
 * on the UI thread. Choosing a level in the combo box raises LogLevelChanged, and UpdateLogLevel
 * rebuilds that list when debug mode changes.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using WelreVio.Controls;
using ZENLEVIO.Common;
using TD.SandDock;

namespace ZENLEVIO.Controls
{
    public partial class ConsoleDockableWindow : UserDockableWindow, ITranslatableControl, IThemeChangeListener
    {
        /// <summary>
        /// Compared with the integer value of each incoming item's level; items at this value or
        /// higher can open the console window.
        /// </summary>
        private const int ShowConsoleMinLevel = 6;
        /// <summary>
        /// Returned by the LogLevel getter when the selection cannot be cast, for example when
        /// nothing is selected and unboxing null throws.
        /// </summary>
        private const int FallbackLogLevel = 7;

        private string lastConsoleDir = "";
        /// <summary>
        /// Set on the logging thread before a post and cleared on the UI thread in
        /// ShowConsoleWindow, so a burst of log items queues at most one open request.
        /// </summary>
        private volatile bool pendingShowCommand;
        private readonly System.Threading.SynchronizationContext uiContext;

        public event EventHandler LastConsoleDirChanged;

        public ConsoleDockableWindow()
            : base()
        {
            this.InitializeComponent();
            // The designer fixes the combo width at 121 pixels; rescaling keeps it proportional on
            // high-DPI screens.
            this.tscSecurityLevel.ComboBox.Width = TallaRo.Controls.HighDPIHelper.Rescale(121);
            this.uiContext = System.Threading.SynchronizationContext.Current;
            Translator.RegisterTranslation(this);
            // No handler can be attached to LogLevelChanged yet, so this initial selection raises
            // nothing outside the window.
            this.LogLevel = TallaRo.LogLevel.Warning;
            GlobalVisualThemesHelper.RegisterThemeChangeListener(this);
            Log.Instance.ItemAdded += new EventHandler<LogItemEventArgs>(log_ItemAdded);
        }

        /// <summary>
        /// The setter only swaps the field; the forwarding properties below then act on whatever
        /// object was assigned.
        /// </summary>
        public Console Console
        {
            get { return this.console; }
            set { this.console = value; }
        }

        public bool ShowDate
        {
            get { return this.console.ShowDate; }
            set { this.console.ShowDate = value; }
        }
        public bool ShowTime
        {
            get { return this.console.ShowTime; }
            set { this.console.ShowTime = value; }
        }
        public bool ShowLevel
        {
            get { return this.console.ShowLevel; }
            set { this.console.ShowLevel = value; }
        }
        public int DateColumnWidth
        {
            get { return this.console.DateColumnWidth; }
            set { this.console.DateColumnWidth = value; }
        }
        public int TimeColumnWidth
        {
            get { return this.console.TimeColumnWidth; }
            set { this.console.TimeColumnWidth = value; }
        }
        public int LevelColumnWidth
        {
            get { return this.console.LevelColumnWidth; }
            set { this.console.LevelColumnWidth = value; }
        }
        public bool WrapMessage
        {
            get { return this.console.WrapMessage; }
            set { this.console.WrapMessage = value; }
        }


        public string LastConsoleDir
        {
            get { return this.lastConsoleDir; }
            set
            {
                // The event fires only on a real change. SaveConsoleOutput writes the field
                // directly, so saving does not raise it.
                if (lastConsoleDir != value)
                {
                    this.lastConsoleDir = value;
                    if (this.LastConsoleDirChanged != null)
                        this.LastConsoleDirChanged(this, EventArgs.Empty);
                }
            }
        }

        public WelreVio.Controls.ContextMenuStrip ContextMenuConsole
        {
            get { return this.contextMenuConsole; }
            set { this.contextMenuConsole = value; }
        }

        public TallaRo.LogLevel LogLevel
        {
            get
            {
                try
                {
                    // Throws when the selection is null, which sends the getter to the fallback
                    // value.
                    return (TallaRo.LogLevel)tscSecurityLevel.SelectedItem;
                }
                catch (Exception)
                {
                    return (TallaRo.LogLevel)FallbackLogLevel;
                }
            }
            set
            {
                try
                {
                    if (tscSecurityLevel != null)
                    {
                        // A level missing from the list, such as Fatal while debug mode is off, is
                        // appended so that any level can be selected.
                        if (!tscSecurityLevel.Items.Contains(value))
                            tscSecurityLevel.Items.Add(value);
                        tscSecurityLevel.SelectedItem = value;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public string GetConsoleText()
        {
            return this.console.GetLogText();
        }

        public void ShowConsoleWindow()
        {
            // Cleared first so that later log items can schedule another open even if this call
            // does not open the window.
            pendingShowCommand = false;
            // Opens only when the window belongs to a layout with more than one control and is not
            // collapsed.
            if (this.LayoutSystem != null && this.LayoutSystem.Controls.Count > 1 && !this.Collapsed)
            { 
                this.Open();
            }
        }

        public void SetLogItemObjectDelegate(GetObjectForLogItem item)
        {
            this.console.GetLogObjectDelegate = item;
        }
        public void RemoveLogObject(object element)
        {
            console.RemoveLogObject(element);
        }
        public void ClearLogObjects()
        {
            console.ClearLogObjects();
        }

        private void log_ItemAdded(object sender, LogItemEventArgs e)
        {
            if (WelreVio.DRAMEVANSettings.Instance.Options.ProgramVisualization == WelreVio.ProgramVisualizationMode.DisableVisualization)
                return;
            // Skips items below the threshold, a show already queued, a window outside any layout,
            // or a window that is already open.
            if ((int)e.LogItem.Level >= ShowConsoleMinLevel && !this.pendingShowCommand && this.LayoutSystem != null && !this.IsOpen)
            {
                if (this.InvokeRequired)
                {
                    this.pendingShowCommand = true;
                    // Post returns at once; ShowConsoleWindow runs later on the UI thread and
                    // resets the pending flag there.
                    this.uiContext.Post(_ =>
                    {
                        ShowConsoleWindow();
                    }, null);
                }
                else
                {
                    this.ShowConsoleWindow();
                }
            }
        }

        private void ClearConsoleOutput(object sender, EventArgs e)
        {
            this.console.Clear();
        }

        private void CopySelectedCellText(object sender, EventArgs e)
        {
            this.console.CopySelectedCellText();
        }

        private void SaveConsoleOutput(object sender, EventArgs e)
        {
            try
            {
                using (System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog())
                {
                    sfd.InitialDirectory = this.lastConsoleDir;
                    // The filter string goes through the translator, so its description part can
                    // be localized while keeping the pattern.
                    sfd.Filter = Translator.Tr("Text files (*.txt)|*.txt");
                    if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        using (System.IO.StreamWriter outputFile = System.IO.File.CreateText(sfd.FileName))
                        {
                            string consoleText = this.console.GetLogText();
                            // WriteLine adds one line break after the whole log text.
                            outputFile.WriteLine(consoleText);
                        }
                        // Remembered only after a successful write, and used as the next dialog's
                        // starting directory.
                        lastConsoleDir = System.IO.Path.GetDirectoryName(sfd.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Cannot save console output"), ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        public event LogItemDoubleClick LogItemSelected
        {
            add
            {
                // Handlers are attached to the current console object itself, not to this window.
                this.console.LogItemSelected += value;
            }
            remove
            {
                this.console.LogItemSelected -= value;
            }
        }

        public event EventHandler<LogLevelEventArgs> LogLevelChanged;

        private void tscSecurityLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Nothing is raised when the selection becomes null, for example when UpdateLogLevel
            // cannot restore the previous item.
            if (tscSecurityLevel.SelectedItem == null)
                return;
            TallaRo.LogLevel logLevel = (TallaRo.LogLevel)tscSecurityLevel.SelectedItem;
            if (this.LogLevelChanged != null)
            {
                // The sender passed on is the combo box, not this window.
                this.LogLevelChanged(sender, new LogLevelEventArgs() { LogLevel = logLevel });
            }
        }

        private void textBox_DebugModeChanged(object sender, EventArgs e)
        {
            // Stores the console's new debug mode in the shared options so the setting is kept.
            WelreVio.DRAMEVANSettings.Instance.Options.ConsoleSettings.DebugMode = this.Console.DebugMode;
        }

        public void UpdateLogLevel()
        {
            // Clearing the items drops the selection, so the previous item is saved first and
            // reassigned after the list is rebuilt.
            object value = tscSecurityLevel.SelectedItem;
            tscSecurityLevel.Items.Clear();
            // In debug mode, Fatal and Error head the list; otherwise it holds the same three
            // levels the designer adds.
            if (console.DebugMode)
            {
                tscSecurityLevel.Items.Add(TallaRo.LogLevel.Fatal);
                tscSecurityLevel.Items.Add(TallaRo.LogLevel.Error);
            }
            tscSecurityLevel.Items.AddRange(new object[] {
            TallaRo.LogLevel.Warning,
            TallaRo.LogLevel.Info,
            TallaRo.LogLevel.Debug});
            tscSecurityLevel.SelectedItem = value;
        }

        /// <summary>
        /// Only the menu item texts are translated; the combo entries are enum values and are shown
        /// unchanged.
        /// </summary>
        public void Retranslate()
        {
            tsmClearAll.Text = Translator.Tr("Clear All");
            tsmCopy.Text = Translator.Tr("Copy");
            tsmSaveOutput.Text = Translator.Tr("Save Output To File...");
        }

        public void ThemeChanged()
        {
            // Passes the theme change on to the hosted console, which does its own redraw.
            this.Console.ThemeChanged();
        }
    }

}

/*
 * Manages a grid of training parameter sets, one row per run, and runs them one after another
 * while the real training happens in handlers of its events. StartTraining or ContinueTraining
 * queues row indexes in trainingCases, starts workerThread and signals reset. Worker waits on that
 * signal and posts PerformTraining back to the GUI context, which dequeues the next row and raises
 * IterationStarted through Train. The handler writes results through ApplyParameters, SetScore,
 * SetReportFile and the other setters, which all target the row at index, and then signals the
 * next step through ReportFinish. Init needs ElementType and DefaultParameter set beforehand,
 * because it builds the bound list and the columns from them. Rows can also come from a generated
 * grid, a CSV file or the XML written by SerializeToString.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using TallaRo.Controls;
using TallaRo.Data.Dialogs;
using WelreVio.GridSearch;
using WelreVio.GridSearch.Properties;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using MessageBox = ZENLEVIO.Forms.MessageBox;
using Translator = TallaRo.Data.Dialogs.Translator;

namespace TallaRo.GridSearch
{
    /// <summary>
    ///     Generic algorithm training window
    /// </summary>
    public partial class GridSearchForm : Form
    {
        /// <summary>
        /// Win32 redraw-toggle message id. AssignResult sends it with false before a bulk add and
        /// with true afterwards, so the grid does not repaint once for every row it receives.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;

        /// <summary>
        ///     Training thread.
        /// </summary>
        private Thread workerThread;

        /// <summary>
        ///     Gui thread synchronization context. Using to communication with training worker.
        /// </summary>
        private SynchronizationContext context;

        /// <summary>
        ///     Cancellation source and token. Able to stop training.
        /// </summary>
        private CancellationTokenSource cancellationSource;
        /// <summary>
        /// Taken from cancellationSource at each start. Worker passes it to reset.Wait, so
        /// cancelling the source from FinishTraining, ReportCancel or Dispose makes that wait throw
        /// and the worker thread end.
        /// </summary>
        private CancellationToken token;
        
        /// <summary>
        ///     List of all results.
        /// </summary>
        private IBindingList list;

        /// <summary>
        ///     Index of training.
        /// </summary>
        private int index = -1;

        /// <summary>
        ///     Source of data.
        /// </summary>
        private BindingSource source = new BindingSource();

        /// <summary>
        ///     Flag indicates that stop button was pressed.
        /// </summary>
        private bool stop = false;
        
        /// <summary>
        /// Handshake between the GUI and the worker. StartTraining, ContinueTraining and
        /// ReportFinish set it to ask for the next step, and Worker waits on it and then resets it.
        /// It starts unsignaled, so a new worker blocks until the first Set.
        /// </summary>
        private readonly ManualResetEventSlim reset = new ManualResetEventSlim(false);
        
        /// <summary>
        /// Row indexes still waiting to be trained, taken from the front by PerformTraining. Its
        /// shrinking Count, compared with trainingCasesCount, drives the progress bar and its
        /// label.
        /// </summary>
        private List<int> trainingCases = new List<int>();

        /// <summary>
        ///     Copy of trainCases count. Needed to show progress.
        /// </summary>
        private int trainingCasesCount = 0;
        
        /// <summary>
        /// A 1x1 transparent bitmap, assigned as the status-column value of the new-row placeholder
        /// in CellFormatting so that row shows no status icon.
        /// </summary>
        private readonly Bitmap emptyImage;
        /// <summary>
        /// Italic font used by CellPainting to draw inherited default values in empty cells.
        /// </summary>
        private readonly Font italicFont;
        /// <summary>
        /// Bold font that UpdateBestResults puts on the Time and score cells of the best rows.
        /// </summary>
        private Font boldFont;

        /// <summary>
        ///     Indicate if form contains end conditions.
        /// </summary>
        private bool hasEndConditions = true;

        /// <summary>
        ///     Default training parameters.
        /// </summary>
        private BaseParameter defaultParameter;

        /// <summary>
        /// String form of each non-null public property of DefaultParameter, keyed by property
        /// name. UpdateDefaultValueDictionary rebuilds it, and CellPainting shows these values as
        /// gray italic hints in empty cells.
        /// </summary>
        private Dictionary<string, string> defaultValues = new Dictionary<string, string>();

        /// <summary>
        /// While true, the ListChanged handler installed by Init skips UpdateProgress and
        /// ShowRowNumber. Bulk loads set it so that adding many rows does not renumber the headers
        /// every time, and they call ShowRowNumber once at the end.
        /// </summary>
        private bool disableUpdatingIndexes = false;

        /// <summary>
        /// Result columns. The element type must expose properties with these names, because
        /// SetDefaultVisibility and UpdateBestResults look the columns up by name. They stay gray
        /// in ValidateRow, SetColumnsVisibility never hides them, and the column picker leaves them
        /// out.
        /// </summary>
        private string[] SpecialColumns = new string[] {"Time", "ModelName", "OverallScore", "TestSetScore"};

        /// <summary>
        /// Holds the last argument passed to UpdateButtonsState, which is false while a run is in
        /// progress. PrepareContextMenu reads it to disable the row menu entries that change the
        /// grid.
        /// </summary>
        private bool IsEditable = true;

        /// <summary>
        /// Number of parameter sets in the bound list. ValidateParameters refuses to start a run
        /// when it is zero.
        /// </summary>
        private int ParametersCount
        {
            get { return list.Count; }
        }

        /// <summary>
        /// Casts the list item at i to BaseParameter. Callers pass grid row indexes, so this relies
        /// on grid rows and list items being in the same order. An index outside the list throws.
        /// </summary>
        private BaseParameter this[int i]
        {
            get { return (BaseParameter) list[i]; }
        }

        /// <summary>
        ///     Specify default visibility for columns. Override this method to define default visibility.
        /// </summary>
        protected virtual string[] ColumnsVisibleByDefault
        {
            // The default is empty, so SetDefaultVisibility hides every ordinary parameter column
            // and keeps only the result columns and columns whose names start with "_". Subclasses
            // return the names of the columns to keep visible.
            get { return new string[] {}; }
        }

        /// <summary>
        ///     Type of generic parameter.
        /// </summary>
        public Type ElementType { get; set; }

        /// <summary>
        /// Read once in the constructor to fill modelsLocation. Because this is a virtual call from
        /// the base constructor, an override runs before the subclass constructor body and cannot
        /// depend on fields set there.
        /// </summary>
        protected virtual string DefaultSaveDirectory
        {
            get { return ""; }
        }

        /// <summary>
        /// Field descriptions keyed by column name, set by InitTooltips. They are passed to IsValid
        /// during ValidateParameters and to GenerateGridForm, and they decide which columns the
        /// column picker offers.
        /// </summary>
        private Dictionary<string, FieldDescription> columnTooltips;
        /// <summary>
        /// Moment the current case started. UpdateTime subtracts the time elapsed since then from
        /// the remaining-time estimate.
        /// </summary>
        private DateTime iterationStart;
        
        /// <summary>
        ///     Indicate if form contains end conditions.
        /// </summary>
        public bool HasEndConditions
        {
            get { return hasEndConditions; }
            set
            {
                // Returning early on an unchanged value keeps the Top shift below from being
                // applied twice.
                if (hasEndConditions == value) return;
                hasEndConditions = value;
                endConditionGroupBox.Visible = value;

                // The options group moves by the end-condition group's height so that it closes or
                // reopens the gap. The designer height of that group is 130, so hiding moves the
                // options up by 130 and showing again moves them back down.
                if (value) optionsGroupBox.Top += endConditionGroupBox.Height;
                else optionsGroupBox.Top -= endConditionGroupBox.Height;
            }
        }

        /// <summary>
        ///     Event called when iteration is started.
        /// </summary>
        public event Action IterationStarted;

        /// <summary>
        ///     Event called when iteration is finished.
        /// </summary>
        public event Action IterationFinished;

        /// <summary>
        ///     Event called when training is started.
        /// </summary>
        public event Action TrainingStarted;

        /// <summary>
        ///     Parameter used to set default values.
        /// </summary>
        public BaseParameter DefaultParameter
        {
            get { return defaultParameter; }
            set
            {
                // Only this setter refreshes defaultValues. Changing the assigned object in place,
                // as DeserializeFromString does, shows up in the painted hints only after the
                // property is set again.
                defaultParameter = value;    
                UpdateDefaultValueDictionary();
            }
        }

        /// <summary>
        ///     Event requests for import data to list.
        /// </summary>
        public event Action<object> ImportDataRequested;

        /// <summary>
        ///     The directory models will be saved.
        /// </summary>
        public string Directory
        {
            // Maps to the path text of modelsLocation, which the constructor switches to directory
            // mode.
            get { return modelsLocation.FileName; }
            set { modelsLocation.FileName = value; }
        }

        /// <summary>
        ///     Indicate if reports after training should be saved.
        /// </summary>
        public bool StoreReports
        {
            get { return saveReportsCheck.Checked; }
        }

        /// <summary>
        ///     Indicate if models after training should be saved.
        /// </summary>
        public bool StoreModels
        {
            get { return saveModelsCheck.Checked; }
        }

        /// <summary>
        ///     Event requested before training is started.
        /// </summary>
        public event Func<bool> BeforeTrainingStarted;
        
        /// <summary>
        ///     Event requested to show a report.
        /// </summary>
        public event Action<string> OpenReportRequested;

        /// <summary>
        ///     Event requested to open model in editor.
        /// </summary>
        public event Action<string> OpenModelRequested;

        /// <summary>
        ///     Create grid form.
        /// </summary>
        public GridSearchForm()
        {
            // Must run first, because every line below uses controls that InitializeComponent
            // creates.
            InitializeComponent();
            modelsLocation.FileName = DefaultSaveDirectory;
            // The designer sets file mode. Directory mode makes the picker choose a folder for the
            // saved models.
            modelsLocation.LoaderMode = ZENLEVIO.Controls.LoadFile.Mode.DirectoryMode;
            // The bitmap is cleared to transparent once here and reused for every placeholder
            // status cell.
            emptyImage = new Bitmap(1, 1);
            using (Graphics g = Graphics.FromImage(emptyImage))
            {
                g.Clear(Color.Transparent);
            }

            // With EditOnF2, typing or a plain click does not start editing.
            // ParametersGrid_MouseUp starts editing on a left click instead, so that clicks which
            // only select cells still behave predictably.
            parametersGrid.EditMode = DataGridViewEditMode.EditOnF2;
            // The header height is scaled from the 96-dpi value of 23 by HighDPIHelper.
            parametersGrid.ColumnHeadersHeight = HighDPIHelper.Rescale(23);
            parametersGrid.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            parametersGrid.RowHeadersDefaultCellStyle.Padding = new Padding(0);
            // These handlers carry all grid behaviour not set in the designer: validation after
            // edits, error dialogs, link states, the context menu, custom painting of hints and
            // icons, and the status column.
            parametersGrid.CellEndEdit += ParametersGrid_CellEndEdit;
            parametersGrid.CellValidated += ParametersGrid_CellValidated;
            parametersGrid.DataError += ParametersGrid_DataError;
            parametersGrid.SelectionChanged += parametersGrid_SelectionChanged;
            parametersGrid.MouseUp += ParametersGrid_MouseUp;
            parametersGrid.CellPainting += ParametersGrid_CellPainting;
            parametersGrid.Paint += ParametersGrid_Paint;
            parametersGrid.CellFormatting += ParametersGrid_CellFormatting;
            italicFont = new Font(Font, FontStyle.Italic);
            boldFont = new Font(Font, FontStyle.Bold);
            // Replaces the English designer texts with translated ones, so it must run after
            // InitializeComponent.
            Retranslate();
        }

        /// <summary>
        /// Sets each caption and tooltip from Translator.Tr. Punctuation such as "..." or ":" is
        /// added after the lookup, so the translation keys stay free of it.
        /// </summary>
        private void Retranslate()
        {
            removeRowButton.Text = Translator.Tr("Remove");
            clearButton.Text = Translator.Tr("Clear");
            parametersLink.Text = Translator.Tr("Show columns") + "...";
            endConditionGroupBox.Text = Translator.Tr("Stopping conditions of a single training");
            parametersGroupBox.Text = Translator.Tr("Training parameters");
            showReportLinkLabel.Text = Translator.Tr("Show report") + "...";
            generateGridLinkLabel.Text = Translator.Tr("Generate new grid") + "...";
            additionalOptions.Text = Translator.Tr("Additional options") + "...";
            label1.Text = Translator.Tr("Specify training parameters for each automatic training") +":";
            optionsGroupBox.Text = Translator.Tr("Options");
            locationLabel.Text = Translator.Tr("Saved models location") +":";
            saveReportsCheck.Text = Translator.Tr("Save reports");
            saveModelsCheck.Text = Translator.Tr("Save models");
            exportGridToCSVFileToolStripMenuItem.Text = Translator.Tr("Export grid to CSV file");
            importGridFromCSVFileToolStripMenuItem.Text = Translator.Tr("Import grid from CSV File");
            startButton.Text = Translator.Tr("Start");
            stopButton.Text = Translator.Tr("Stop");
            duplicateLink.Text = Translator.Tr("Duplicate row");
            duplicateToolStripMenuItem.Text = Translator.Tr("Duplicate row");
                
            noIterWithProgressCheck.Text = Translator.Tr("Iterations Without Improvement") +":";
            validationScoreCheck.Text = Translator.Tr("Validation Accuracy") +":";
            maxIterationsSelectorCheck.Text = Translator.Tr("Iteration Count") +":";
            maxTimerSelectorCheck.Text = Translator.Tr("Time [min]") +":";
            continueButton.Text = Translator.Tr("Continue");
            loadModelToolStripMenuItem.Text = Translator.Tr("Open model in editor") + "...";
            openModelDirectoryToolStripMenuItem.Text = Translator.Tr("Navigate to model directory") + "...";
            removeToolStripMenuItem.Text = Translator.Tr("Remove row");

            closeButton.Text = Translator.Tr("Close");
            showReportToolStripMenuItem.Text = Translator.Tr("Show report") + "...";
            progressLabel.Text = Translator.Tr("Progress") + ":";
            
            toolTip1.SetToolTip(
                maxIterationsSelectorCheck, Translator.Tr("Number of iterations if no iterations count was specified in parameters grid.")
            );
            toolTip1.SetToolTip(
                modelsLocation, Translator.Tr("Select directory where ready models should be saved.")
            );
            toolTip1.SetToolTip(
                parametersLink, Translator.Tr("Show/hide additional parameters for automatic training.")
            );
            toolTip1.SetToolTip(
                showReportLinkLabel, Translator.Tr("Show training report for selected row.")
            );
            toolTip1.SetToolTip(
                generateGridLinkLabel, Translator.Tr("Create a new grid by permuting user parameters.")
            );
            toolTip1.SetToolTip(clearButton, Translator.Tr("Remove all rows from the grid."));
            toolTip1.SetToolTip(saveReportsCheck, Translator.Tr("Turn on/off saving reports after training."));
            toolTip1.SetToolTip(saveModelsCheck, Translator.Tr("Turn on/off saving models on hard drive."));
            toolTip1.SetToolTip(duplicateLink, Translator.Tr("Create new rows based on selected rows."));
            toolTip1.SetToolTip(
                startButton, Translator.Tr("Perform an automatic training for all defined parameters sets.")
            );
            toolTip1.SetToolTip(
                continueButton, Translator.Tr("Perform automatic training for parameters sets which was not trained before.")
            );
            toolTip1.SetToolTip(
                locationLabel, Translator.Tr("The directory where all models and reports will be saved after training.")
            );

            importLink.Text = Translator.Tr("Import from editor");
            toolTip1.SetToolTip(importLink, Translator.Tr("Create a new row from settings defined in editor."));
        }

        /// <summary>
        /// When the grid is disabled, fills its whole area with the control color at alpha 200 of
        /// 255 on top of the normal painting, so the contents look dimmed but still show through.
        /// </summary>
        private void ParametersGrid_Paint(object sender, PaintEventArgs args)
        {
            if (!parametersGrid.Enabled)
            {
                using (SolidBrush b = new SolidBrush(Color.FromArgb(200, SystemColors.Control)))
                {
                    args.Graphics.FillRectangle(b, new Rectangle(0, 0, parametersGrid.Width, parametersGrid.Height));
                }
            }
        }

        /// <summary>
        /// The new-row placeholder is skipped. For any other row the whole row is revalidated,
        /// because a change in one cell can make the set valid or invalid as a whole.
        /// </summary>
        private void ParametersGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == parametersGrid.NewRowIndex) return;

            ValidateRow(e.RowIndex);
        }

        /// <summary>
        /// Has two jobs. In the status column it adds a small error icon when the row is invalid.
        /// In other columns, when a cell is empty, it paints the cell normally and then draws the
        /// value the row would inherit in gray italics.
        /// </summary>
        private void ParametersGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells use -1 for their column or row index and keep the grid's default
            // painting.
            if(e.ColumnIndex == -1 || e.RowIndex == -1) return;
            if (e.RowIndex == parametersGrid.NewRowIndex) return;
            var parameter = this[e.RowIndex];
            var cell = parametersGrid[e.ColumnIndex, e.RowIndex];

            if (parametersGrid.Columns[e.ColumnIndex].Name == "_status")
            {
                string message = "";
                // Passing null descriptions means only the validity flag matters here. The message
                // goes into the tooltip in CellFormatting instead.
                if (!parameter.IsValid(ref message, defaultParameter, null))
                {
                    // The cell is painted completely first, the icon is drawn over it, and Handled
                    // stops the grid from painting over the icon.
                    e.Paint(e.ClipBounds, DataGridViewPaintParts.All);

                    // The icon is an 8x8 square with its bottom-right corner at the cell's
                    // bottom-right corner.
                    int size = 8;
                    Point p = new Point(e.CellBounds.Right - size, e.CellBounds.Bottom - size);
                    Rectangle r = new Rectangle(p, new Size(size, size));
                    e.Graphics.DrawImage(Resources.del_16, r);

                    e.Handled = true;
                }
            }
            else
            {
                string text = cell.Value?.ToString();
                // Cells that hold a value fall through to the grid's default painting. Only empty
                // cells get a hint.
                if (!string.IsNullOrEmpty(text)) return;
                Rectangle cellBounds = e.CellBounds;

                bool isCombo = false;
                var combo = cell as DataGridViewComboBoxCell;
                if (combo != null)
                {
                    isCombo = true;
                    // Combo cells are narrowed by 20 pixels so the hint text does not run under
                    // the drop-down button.
                    cellBounds = new Rectangle(cellBounds.X, cellBounds.Y, cellBounds.Width - 20, cellBounds.Height);
                }

                // Background and content are painted before the text so the hint lies on top.
                // Handled stops a second default paint from erasing it.
                e.PaintBackground(e.ClipBounds, true);
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                e.Handled = true;

                using (StringFormat format = new StringFormat(StringFormat.GenericDefault))
                {
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.Character;
                    format.FormatFlags = StringFormatFlags.LineLimit;

                    // Dim gray is the normal hint color. Selected text cells use light gray so the
                    // hint stays readable on the selection background.
                    Brush brush = Brushes.DimGray;
                    if (cell.Selected && !isCombo)
                        brush = Brushes.LightGray;
                    
                    
                    string columnName = parametersGrid.Columns[e.ColumnIndex].Name;
                    // A per-row custom default takes precedence over the form-wide defaultValues
                    // entry. For example, if the row defines its own default for a column, that
                    // value is shown even when DefaultParameter holds a different one.
                    bool hasCustomValue = parameter.HasCustomDefaultValue(columnName);
                    string value;
                    if (hasCustomValue)
                        value = parameter.GetDefaultValue(columnName)?.ToString();
                    else
                        defaultValues.TryGetValue(parametersGrid.Columns[e.ColumnIndex].Name, out value);

                    // When neither source has a value, nothing is drawn and the cell stays blank.
                    if (!string.IsNullOrEmpty(value))
                        e.Graphics.DrawString(value, italicFont, brush, cellBounds, format);
                }
            }
        }

        /// <summary>
        /// A right click on a cell ends editing, selects only that cell, sets up the row menu and
        /// opens it at the pointer. A left click on a cell starts editing at once and opens combo
        /// lists. A left click elsewhere commits the current edit.
        /// </summary>
        private void ParametersGrid_MouseUp(object sender, MouseEventArgs e)
        {
            var hit = parametersGrid.HitTest(e.X, e.Y);
            if (e.Button == MouseButtons.Right && hit.Type == DataGridViewHitTestType.Cell)
            {
                parametersGrid.EndEdit();
                parametersGrid.ClearSelection();
                parametersGrid[hit.ColumnIndex, hit.RowIndex].Selected = true;
                PrepareContextMenu(hit.RowIndex);
                rowContextMenu.Show(parametersGrid, e.Location);
            }else if (e.Button == MouseButtons.Left)
            {
                if (hit.Type == DataGridViewHitTestType.Cell)
                {
                    // Any exception from selecting or starting the edit is caught and ignored, so
                    // the click has no further effect.
                    try
                    {
                        var cell = parametersGrid[hit.ColumnIndex, hit.RowIndex];
                        cell.Selected = true;

                        parametersGrid.BeginEdit(true);
                        if (parametersGrid[hit.ColumnIndex, hit.RowIndex].EditType ==
                            typeof(DataGridViewComboBoxEditingControl))
                        {
                            // BeginEdit does not enter edit mode on read-only rows, for example
                            // rows that finished successfully, so nothing more is done for them.
                            if (!cell.IsInEditMode) return;
                            var comboBox = ActiveControl as DataGridViewComboBoxEditingControl;
                            // F4 toggles the combo list, so it is sent only when the list is
                            // closed, to avoid closing it again.
                            if (!comboBox.DroppedDown)
                                SendKeys.Send("{F4}");
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else parametersGrid.EndEdit();
            }
        }

        /// <summary>
        /// Handles only the status column. It turns the row's Status into an icon, locks or unlocks
        /// the row, and builds the status tooltip. Other columns and grids without a "_status"
        /// column return at once.
        /// </summary>
        private void ParametersGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var statusColumn = parametersGrid.Columns["_status"];
            if (statusColumn == null || e.ColumnIndex != statusColumn.Index) return;

            var statusCell = parametersGrid[statusColumn.Index, e.RowIndex];
            if (e.RowIndex == parametersGrid.NewRowIndex)
            {
                // The placeholder has no list item, so it gets the transparent image instead of a
                // status icon.
                e.Value = emptyImage;
            }
            else
            {
                var status = this[e.RowIndex].Status;
                bool readOnly = parametersGrid.Rows[statusCell.RowIndex].ReadOnly;
                // The gray background is applied again on each formatting pass, because
                // ValidateRow also writes the background of this cell.
                statusCell.Style.BackColor = Color.LightGray;
                // Maximum line length of the wrapped failure text in the tooltip.
                const int width = 120;
                
                string message;
                switch (status)
                {
                    case Status.Fail:
                        e.Value = Resources.status_fail;

                        string text = Translator.Tr("Error occurred during training.") + Environment.NewLine +
                                      Environment.NewLine + this[e.RowIndex].Message;

                        // Wraps by words. A word is added to the buffer first, and the line is
                        // emitted once it exceeds 120 characters, so a line can run one word past
                        // the limit. For example, a buffer of 118 characters plus " word" gives a
                        // 123-character line. Empty lines from the message become blank lines.
                        StringBuilder temp = new StringBuilder();
                        var lines = text.Split(new[] {Environment.NewLine}, StringSplitOptions.None);
                        foreach (var line in lines)
                        {
                            if (string.IsNullOrEmpty(line))
                            {
                                temp.AppendLine();
                                continue;
                            }

                            var words = line.Split(' ');
                            string buffer = "";
                            foreach (var word in words)
                            {
                                if (buffer == "")
                                    buffer = word;
                                else
                                    buffer = buffer + " " + word;
                                if (buffer.Length > width)
                                {
                                    temp.AppendLine(buffer);
                                    buffer = "";
                                }
                            }

                            if (!string.IsNullOrEmpty(buffer))
                                temp.AppendLine(buffer);
                        }

                        message = temp.ToString();
                        // Failed rows become editable so their values can be changed before the
                        // next run.
                        if (readOnly) parametersGrid.Rows[statusCell.RowIndex].ReadOnly = false;
                        break;
                    case Status.None:
                        e.Value = Resources.status_unknown;

                        message = Translator.Tr("Not started.");
                        if (readOnly) parametersGrid.Rows[statusCell.RowIndex].ReadOnly = false;
                        break;
                    case Status.Ok:
                        e.Value = Resources.status_ok;

                        message = Translator.Tr("Success");
                        // Successful rows are locked so their results stay tied to the parameters
                        // that produced them. Every other status unlocks the row.
                        if (!readOnly) parametersGrid.Rows[statusCell.RowIndex].ReadOnly = true;
                        break;
                    default:
                        // Any Status value not handled above throws.
                        throw new ArgumentOutOfRangeException();
                }


                string errorMessage = "";
                bool valid = this[e.RowIndex].IsValid(ref errorMessage, defaultParameter, null);

                // For an invalid row, the validation message follows the status text after a blank
                // line.
                if (valid)
                    statusCell.ToolTipText = message;
                else
                    statusCell.ToolTipText = message + Environment.NewLine + Environment.NewLine + errorMessage;
            }
        }

        /// <summary>
        /// Fires whenever a cell loses focus, even without an edit, so the row coloring stays
        /// current as the user moves around the grid.
        /// </summary>
        private void ParametersGrid_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            var index = e.RowIndex;
            ValidateRow(index);
        }

        /// <summary>
        /// Cancel keeps the bad value in the editor, so the user has to correct it or press Esc, as
        /// the dialog text says.
        /// </summary>
        private void ParametersGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = true;
            MessageBox.Show(
                e.Exception.Message, Translator.Tr("Enter correct value or cancel edition with [ESC] key."),
                MessageBoxButtons.OK, MessageBoxIcon.Error
            );
        }

        /// <summary>
        /// Looks only at the row of the first selected cell. The duplicate link is turned off for
        /// the placeholder, and the report link is enabled only when the row's report file exists.
        /// </summary>
        private void parametersGrid_SelectionChanged(object sender, EventArgs e)
        {
            var row = parametersGrid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow).Distinct()
                .FirstOrDefault();

            if (row != null)
            {
                duplicateLink.Enabled = row.Index != parametersGrid.NewRowIndex;
                if (row.Index == parametersGrid.NewRowIndex) return;

                var p = this[row.Index];
                try
                {
                    // Any exception from the file check is ignored, and the link keeps its
                    // previous state.
                    showReportLinkLabel.Enabled = File.Exists(p.ReportFile);
                }
                catch
                {
                    //ignore
                }
            }
        }

        /// <summary>
        /// Runs on workerThread and only sets the pace. Each signal of reset becomes one posted
        /// PerformTraining call on the GUI thread, so the training itself and every grid update run
        /// on the GUI thread. Cancelling the token while it waits throws
        /// OperationCanceledException, and the loop ends.
        /// </summary>
        public void Worker()
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    reset.Wait(token);
                }
                catch (OperationCanceledException)
                {
                    return;
                }

                // Resetting before posting means a Set from ReportFinish that comes after the
                // posted step cannot be cleared by mistake, so the next case is not lost.
                reset.Reset();
                // Post does not wait for the call to run, so the worker goes straight back to
                // waiting for the next signal.
                context.Post(d => PerformTraining(), null);
            }
        }

        /// <summary>
        /// The caller owns the actual training. This only marks the row as current, clears any
        /// previous failure, stamps its start time, clears any old end time and raises
        /// IterationStarted. The handler is expected
        /// to end with ReportFinish or ReportCancel.
        /// </summary>
        private void Train(int id)
        {
            // Every Set*, ApplyParameters and Report* call writes to the row at this index until
            // the next Train.
            index = id;
            this[index].Status = Status.None;
            this[index].Message = null;
            this[index].StartTime = DateTime.Now;
            this[index].EndTime = null;
            // Starting time of this case, used by UpdateTime to shorten the remaining estimate.
            iterationStart = DateTime.Now;
            // The subscriber performs the training for the row at index.
            IterationStarted?.Invoke();
        }

        /// <summary>
        ///     Called when iteration training is finished.
        /// </summary>
        public void ReportFinish()
        {
            // A status of Fail set earlier by ReportProblem is kept. Only None becomes Ok.
            this[index].EndTime = DateTime.Now;
            if(this[index].Status == Status.None) this[index].Status = Status.Ok;
            // Passing true also refreshes the binding metadata, so the new result values appear in
            // the grid.
            source.ResetBindings(true);
            UpdateProgress();
            UpdateBestResults();
            // Train sets index again from the next queued id, so this increment does not choose
            // the next row.
            index++;
            // Wakes the worker, which posts PerformTraining. That call trains the next queued row,
            // or finishes the run when the queue is empty or Stop was pressed.
            reset.Set();
        }

        /// <summary>
        /// First, one pass over the Ok rows finds the highest RawTestSetScore, the highest Score
        /// and the shortest time. On equal scores the later row wins, because the comparison is
        /// strict greater-than. On equal times the earlier row stays. Then every row's three result
        /// cells are cleared of bold, and the cells of the winners are set bold.
        /// </summary>
        private void UpdateBestResults()
        {
            BaseParameter bestRawTestScore = null;
            BaseParameter bestScore = null;
            BaseParameter bestTime = null;
            foreach (var parameter in list.OfType<BaseParameter>())
            {
                if(parameter.Status != Status.Ok) continue;
                
                if (parameter.RawTestSetScore != null)
                {
                    if (bestRawTestScore == null) bestRawTestScore = parameter;
                    else bestRawTestScore = bestRawTestScore.RawTestSetScore > parameter.RawTestSetScore
                        ? bestRawTestScore
                        : parameter;
                }
                
                if (parameter.Score != null)
                {
                    if (bestScore == null) bestScore = parameter;
                    else bestScore = bestScore.Score > parameter.Score ? bestScore : parameter;
                }

                {
                    var value = parameter.GetTimeInSeconds();
                    if (value != null)
                    {
                        if (bestTime == null)
                        {
                            bestTime = parameter;
                            // The time check is the last step of the loop body, so this continue
                            // skips nothing else.
                            continue;
                        }

                        if (bestTime.GetTimeInSeconds() > parameter.GetTimeInSeconds())
                            bestTime = parameter;
                    }
                }
            }

            // The second loop assumes list item i is grid row i, and it needs columns named Time,
            // OverallScore and TestSetScore.
            int i = 0;
            foreach (var param in list.OfType<BaseParameter>())
            {
                var tCell = parametersGrid["Time", i];
                var scoreCell = parametersGrid["OverallScore", i];
                var testCell = parametersGrid["TestSetScore", i];

                
                // Old bold marks are cleared first, so a row that lost first place goes back to
                // normal.
                ResetBold(tCell);
                ResetBold(scoreCell);
                ResetBold(testCell);

                ApplyBold(param, bestTime, tCell);
                ApplyBold(param, bestScore, scoreCell);
                ApplyBold(param, bestRawTestScore, testCell);
                
                i++;
            }
            
            UpdateStatistics();
        }

        /// <summary>
        /// Averages Score and RawTestSetScore over Ok rows that have a value. For example, scores
        /// 0.8 and 0.9 give "0.85". Total time adds GetTimeInSeconds for every row, whatever its
        /// status, and counts null as 0. For example, 3725 seconds shows as 01:02:05.
        /// </summary>
        private void UpdateStatistics()
        {
            float avgScore = 0;
            int avgScoreCount = 0;
            float avgRawTestSetScore = 0;
            int avgRawTestSetScoreCount = 0;
            float totalTime = 0;
                    
            foreach (var p in list.OfType<BaseParameter>().Where(bp => bp.Status == Status.Ok))
            {
                if (p.RawTestSetScore != null)
                {
                    avgRawTestSetScore += p.RawTestSetScore.Value;
                    avgRawTestSetScoreCount++;
                }

                if (p.Score != null)
                {
                    avgScore += p.Score.Value;
                    avgScoreCount++;
                }
            }

            foreach (var p in list.OfType<BaseParameter>())
                totalTime += p.GetTimeInSeconds() ?? 0;

            // When no row has a value, the average is null and shown as "-".
            var avgScoreTemp = avgScoreCount > 0 ? avgScore / avgScoreCount : (float?) null;
            var avgRawTestSetScoreTemp = avgRawTestSetScoreCount > 0 ? avgRawTestSetScore / avgRawTestSetScoreCount : (float?) null;
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(Translator.Tr("Avg. Score: {0}", avgScoreTemp.HasValue ? avgScoreTemp.Value.ToString("F2") : "-"));
            builder.AppendLine(Translator.Tr("Avg. Test Score: {0}", avgRawTestSetScoreTemp.HasValue ? avgRawTestSetScoreTemp.Value.ToString("F2") : "-"));
            var tt = TimeSpan.FromSeconds(totalTime);
            var format = tt.ToString(@"hh\:mm\:ss");
            builder.AppendLine(
                Translator.Tr("Total time: {0}", format)
            );
            statisticsLabel.Text = builder.ToString();
        }

        /// <summary>
        /// Compares references. The cell becomes bold only when this row is the exact instance
        /// chosen as the best, so a null best bolds nothing.
        /// </summary>
        private void ApplyBold(BaseParameter p, BaseParameter bestTime, DataGridViewCell timeCell)
        {
            if (p != bestTime) return;
            timeCell.Style.Font = boldFont;
        }

        /// <summary>
        /// Clears only bold fonts, so any other font set on the cell is kept.
        /// </summary>
        private void ResetBold(DataGridViewCell timeCell)
        {
            if (timeCell.Style.Font != null &&
                timeCell.Style.Font.Bold)
                timeCell.Style.Font = null;
        }

        /// <summary>
        ///     Called when training is cancelled.
        /// </summary>
        /// <param name="userCancelled">Flag indicate if cancel was caused by user.</param>
        public void ReportCancel(bool userCancelled)
        {
            // Marks the current row as failed. It then restores the editable UI, hides progress,
            // cancels the token so that Worker's wait throws and the thread ends, and refreshes
            // the grid. Unlike FinishTraining, it does not join the worker or raise
            // IterationFinished. Queued cases stay in trainingCases until the next start clears
            // them.
            this[index].EndTime = DateTime.Now;
            this[index].Status = Status.Fail;

            // A message already set by ReportProblem is kept in place of the generic cancel text.
            if (userCancelled && string.IsNullOrEmpty(this[index].Message))
                this[index].Message = Translator.Tr("User canceled.");

            UpdateButtonsState(true);
            statusBar.Value = 0;
            UpdateStatus(false);
            cancellationSource.Cancel(false);
            parametersGrid.Invalidate();
            source.ResetBindings(false);
            parametersGrid.Refresh();
            timeUpdater.Enabled = false;
        }

        /// <summary>
        ///     Called when problem appears.
        /// </summary>
        /// <param name="problem">Problem information.</param>
        public void ReportProblem(string problem)
        {
            // Appends problems separated by a blank line, so several problems in one case all
            // appear in the tooltip. Setting Fail makes ReportFinish keep the row failed.
            if (string.IsNullOrEmpty(this[index].Message))
                this[index].Message = problem;
            else
                this[index].Message += Environment.NewLine + Environment.NewLine + problem;
            this[index].Status = Status.Fail;
        }

        /// <summary>
        /// Runs on the GUI thread through the context posted by Worker. The stop flag is checked
        /// only here, so Stop lets the current case finish and ends the run before the next one.
        /// For example, with a queue of [2, 5], the first call trains row 2 and leaves [5].
        /// </summary>
        internal void PerformTraining()
        {
            if (trainingCases.Any() && !stop)
            {
                var id = trainingCases[0];
                trainingCases.RemoveAt(0);
                Train(id);
            }
            else
                FinishTraining();
        }

        /// <summary>
        /// Shows or hides the four progress items on the status strip together.
        /// </summary>
        private void UpdateStatus(bool state)
        {
            progressLabel.Visible = state;
            progressValueLabel.Visible = state;
            statusBar.Visible = state;
            estimatedLabel.Visible = state;
        }

        /// <summary>
        /// Cancelling the token makes the worker's wait throw, so Join returns once the thread has
        /// ended. Join is reached from a posted callback after the worker has already gone back to
        /// waiting. IterationFinished is raised once, at the end of the whole run.
        /// </summary>
        private void FinishTraining()
        {
            statusBar.Value = 0;
            UpdateStatus(false);
            cancellationSource.Cancel(false);
            workerThread.Join();
            UpdateButtonsState(true);
            IterationFinished?.Invoke();
            UpdateProgress();
            parametersGrid.Invalidate();
            source.ResetBindings(false);
            parametersGrid.Refresh();
            timeUpdater.Enabled = false;
            UpdateBestResults();
        }
        
        /// <summary>
        /// The number of finished cases is the total minus the remaining count, and the label shows
        /// the case in progress, one higher. For example, with 5 cases and 3 remaining, the bar
        /// shows 2 of 5 and the label "3/5".
        /// </summary>
        private void UpdateProgress()
        {
            int value = Math.Min(trainingCasesCount, trainingCasesCount - trainingCases.Count);
            statusBar.Maximum = trainingCasesCount;
            statusBar.Value = Math.Max(0, value);
            progressValueLabel.Text = string.Format(@"{0}/{1}", value + 1, trainingCasesCount);
            UpdateTime();
        }
        
        /// <summary>
        /// Estimates the remaining time as the average whole-second duration of Ok rows times the
        /// number of rows still at None, minus the time already spent on the current case. For
        /// example, two rows of 50.7 s and 70.2 s add to 120, giving an average of 60. Three rows
        /// at None, counting the current one, give 180. After 20 s on the current case this shows
        /// 00:02:40.
        /// </summary>
        private void UpdateTime()
        {
            string timeStr = "-";

            int doneCount = 0;
            int doneTimeSum = 0;

            int leftCount = 0;
            foreach (var param in list.OfType<BaseParameter>())
            {
                if (param.Status == Status.None)
                {
                    leftCount++;
                }
                
                if (param.Status != Status.Ok) continue;
                var dt = param.EndTime - param.StartTime;
                if (dt == null) continue;
                doneCount++;
                doneTimeSum += (int)dt.Value.TotalSeconds;
            }
            // The estimate needs at least one finished row with a nonzero duration and at least
            // one row left. Otherwise it stays "-".
            if (doneCount > 0 && leftCount > 0 && doneTimeSum > 0)
            {
                float averageTime = doneTimeSum / (float)doneCount;
                var leftTime = (int)(leftCount * averageTime);
                
                var currentTime = DateTime.Now - iterationStart;
                // When the current case has already run past the whole estimate, "-" is shown
                // instead of a negative time.
                if (currentTime.TotalSeconds < leftTime)
                {
                    timeStr = TimeSpan.FromSeconds(leftTime - currentTime.TotalSeconds).ToString(@"hh\:mm\:ss");
                }
            }
            
            estimatedLabel.Text = Translator.Tr("Estimated time: {0}", timeStr);
        }

        /// <summary>
        /// Switches between the editing state (true) and the running state (false). It locks the
        /// grid, option groups and links, and enables Stop only while running.
        /// </summary>
        private void UpdateButtonsState(bool isEditable)
        {
            parametersGrid.ReadOnly = !isEditable;
            stopButton.Enabled = !isEditable;
            startButton.Enabled = isEditable;
            continueButton.Enabled = isEditable;
            showReportLinkLabel.Enabled = isEditable;
            generateGridLinkLabel.Enabled = isEditable;
            optionsGroupBox.Enabled = isEditable;
            endConditionGroupBox.Enabled = isEditable;
            removeRowButton.Enabled = isEditable;
            clearButton.Enabled = isEditable;
            parametersLink.Enabled = isEditable;
            duplicateLink.Enabled = isEditable;
            additionalOptions.Enabled = isEditable;
            flowLayoutPanel1.Enabled = isEditable;
            // Stored for PrepareContextMenu, which runs later, when the menu opens.
            this.IsEditable = isEditable;
        }


        /// <summary>
        ///     Sets base score. Used to order results.
        /// </summary>
        public void SetScore(float? score)
        {
            // Writes to the row at index, which is the case started by the last Train.
            this[index].Score = score;
        }

        /// <summary>
        ///     Sets base score for test set. Used to order results.
        /// </summary>
        public void SetScoreForTestSet(float? testSetScore)
        {
            this[index].RawTestSetScore = testSetScore;
        }

        /// <summary>
        ///     Set training parameters.
        /// </summary>
        public void ApplyParameters(object data)
        {
            // Unchecked end conditions are passed as null. Assign receives them together with the
            // form's default parameter.
            GetEndConditions(out int? maxIter, out int? maxTime, out int? noImprovement, out float? validation);
            this[index].Assign(data, defaultParameter, maxIter, maxTime, noImprovement, validation);
        }

        /// <summary>
        /// Each value is read only when its checkbox is checked. For example, a checked iteration
        /// count of 50 gives 50, and an unchecked one gives null. The validation score decimal is
        /// cast to float, so 60.0 becomes 60f.
        /// </summary>
        private void GetEndConditions(out int? maxIter, out int? maxTime, out int? noImprovement, out float? validation)
        {
            maxIter = null;
            if (maxIterationsSelectorCheck.Checked) maxIter = (int)maxIterationsSelector.Value;

            maxTime = null;
            if (maxTimerSelectorCheck.Checked) maxTime = (int)maxTimerSelector.Value;

            noImprovement = null;
            if (noIterWithProgressCheck.Checked) noImprovement = (int) noIterWithProgressSelector.Value;

            validation = null;
            if (validationScoreCheck.Checked) validation = (float) validationScoreSelector.Value;
        }

        /// <summary>
        ///     Produce a list of generic type.
        /// </summary>
        /// <param name="type">Type of list element.</param>
        /// <returns>New object of list of element type provided in parameter.</returns>
        internal static IBindingList ProduceList(Type type)
        {
            // Builds a BindingList<T> for a type known only at run time. For example, passing a
            // parameter type X creates an empty BindingList<X>.
            Type listType = typeof(BindingList<>);
            Type[] typeArgs = { type };
            Type itemType = listType.MakeGenericType(typeArgs);
            return (IBindingList)Activator.CreateInstance(itemType);
        }
        /// <summary>
        ///     Initialize the grid.
        /// </summary>
        public virtual void Init(SynchronizationContext context)
        {
            // The context is stored for Worker, which posts every training step through it, so
            // Init must be called on the GUI thread.
            this.context = context;
            
            parametersGrid.Columns.Clear();
            source.AddNew();
            list = ProduceList(ElementType);
            // Binding the typed list makes the grid create one column for each public property of
            // ElementType. The lookups by name below depend on those columns.
            source.DataSource = list;
            parametersGrid.DataSource = source;

            // Needs the Time, OverallScore, TestSetScore and ModelName columns that the binding
            // just created.
            SetDefaultVisibility();
            
            var temp = new List<string>();
            var properties = defaultParameter.GetType().GetProperties();
            foreach (var property in properties)
            {
                var attr = property.GetCustomAttribute<IsParameter>();
                if (attr != null)
                    temp.Add(property.Name);
            }

            foreach (DataGridViewColumn column in parametersGrid.Columns)
            {
                column.Width = HighDPIHelper.Rescale(75);
            }

            // The status column is added after binding, so it is unbound and gets its images from
            // CellFormatting. It is frozen at display index 0 and stays 24 pixels wide.
            var status = new DataGridViewImageColumn(false);
            status.Name = "_status";
            status.HeaderText = "";
            status.ToolTipText = Translator.Tr("Training status");
            status.CellTemplate.Style.BackColor = Color.LightGray;
            parametersGrid.Columns.Add(status);
            status.DisplayIndex = 0;
            status.Width = 24;
            status.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            status.Frozen = true;
            status.ImageLayout = DataGridViewImageCellLayout.Zoom;

            // Each list change refreshes progress and row numbers unless a bulk load has set
            // disableUpdatingIndexes.
            source.ListChanged += (o, a) =>
            {
                if(disableUpdatingIndexes) return;
                UpdateProgress();
                ShowRowNumber();
            };
            
            UpdateProgress();
        }

        /// <summary>
        /// Writes 1-based numbers into the row headers and sizes the header column for the widest
        /// number. The sizes array holds the default-font width of i nines, measured once. For
        /// example, 150 rows give 3 digits, so the width is the scaled 40 plus the width of "999".
        /// </summary>
        private void ShowRowNumber()
        {
            foreach (DataGridViewRow row in parametersGrid.Rows)
            {
                if (row.IsNewRow) continue;
                
                row.HeaderCell.Value = (row.Index + 1).ToString();
            }

            if (sizes == null)
            {
                using (Graphics g = CreateGraphics())
                {
                    sizes = new int[12];
                    for (int i = 1; i < 12; i++)
                    {
                        SizeF size = g.MeasureString(new string('9', i), Control.DefaultFont);
                        sizes[i] = (int) size.Width;
                    }
                }
            }

            // The digit count is clamped to 1..11 so that it always indexes a measured width. An
            // empty list counts as one digit.
            var len = Math.Max(1, Math.Min(11, list.Count.ToString().Length));
            parametersGrid.RowHeadersWidth = HighDPIHelper.Rescale(40) + sizes[len];
                                
        }
        
        /// <summary>
        /// Replaces all rows. Clear runs before the flag is set, so its change is still handled.
        /// The additions run with ListChanged side effects off and grid redraw off. After that the
        /// headers are renumbered once, drawing resumes, and every row is validated.
        /// </summary>
        private void AssignResult(IEnumerable<object> objects)
        {
            list.Clear();
            disableUpdatingIndexes = true;
            Win32Wrappers.SendMessage(parametersGrid.Handle, WM_SETREDRAW, false, 0);
            foreach (var element in objects)
            {
                list.Add(element);
            }
            ShowRowNumber();
            Win32Wrappers.SendMessage(parametersGrid.Handle, WM_SETREDRAW, true, 0);
            disableUpdatingIndexes = false;

            parametersGrid.Refresh();
            source.ResetBindings(true);
            foreach (DataGridViewRow row in parametersGrid.Rows)
            {
                if (row.IsNewRow) continue;
                ValidateRow(row.Index);
            }

            UpdateProgress();
        }
        
        /// <summary>
        /// Validates first. It then resets statistics for all rows and creates a fresh cancellation
        /// source, because a cancelled one cannot be reused. TrainingStarted is raised before the
        /// UI is locked. Every row index, 0 to n-1, is queued, and finally the worker is started
        /// and signalled. The event stays set until the worker resets it, so a Set that lands
        /// before the worker starts waiting is not lost.
        /// </summary>
        private void StartTraining()
        {
            if (!ValidateParameters()) return;

            foreach(var x in list)
                (x as BaseParameter).ResetStatistics();
            
            source.ResetBindings(false);
            
            stop = false;
            
            // The previous source is disposed here. FinishTraining has already joined the worker
            // that used it.
            cancellationSource?.Dispose();
            cancellationSource = new CancellationTokenSource();
            token = cancellationSource.Token;
            
            TrainingStarted?.Invoke();
            UpdateButtonsState(false);
            UpdateStatus(true);

            trainingCases.Clear();
            for (int i = 0; i < list.Count; i++)
                trainingCases.Add(i);
            trainingCasesCount = trainingCases.Count;
            
            UpdateBestResults();
            UpdateProgress();
            timeUpdater.Enabled = true;
            workerThread = new Thread(Worker);
            workerThread.Start();
            reset.Set();
        }
        
        /// <summary>
        /// Requires at least one row with status None. It queues every row that is not Ok, so
        /// failed rows run again as well. For example, statuses Ok, Fail, None queue [1, 2] with a
        /// count of 2. Unlike StartTraining, it keeps existing statistics and does not recompute
        /// the best results first.
        /// </summary>
        private void ContinueTraining()
        {
            if (!list.OfType<BaseParameter>().Any(b => b.Status == Status.None))
            {
                MessageBox.Show(
                    Translator.Tr("No trainings to continue"),
                    Translator.Tr("Unable to continue training. No parameters can be trained."),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning
                );
                return;
            }

            if (!ValidateParameters()) return;

            statusBar.Value = 0;

            stop = false;
            
            cancellationSource?.Dispose();
            cancellationSource = new CancellationTokenSource();
            token = cancellationSource.Token;
            
            TrainingStarted?.Invoke();
            UpdateButtonsState(false);
            UpdateStatus(true);

            trainingCases.Clear();
            for (int i = 0; i < list.Count; i++)
                if ((list[i] as BaseParameter).Status != Status.Ok) trainingCases.Add(i);
            trainingCasesCount = trainingCases.Count;
            
            UpdateProgress();
            timeUpdater.Enabled = true;
            workerThread = new Thread(Worker);
            workerThread.Start();
            reset.Set();
        }

        /// <summary>
        /// Commits any pending cell edit before checking the rows. The first invalid row stops the
        /// check with a generic warning.
        /// </summary>
        private bool ValidateParameters()
        {
            parametersGrid.EndEdit();
            if (ParametersCount <= 0)
            {
                MessageBox.Show(
                    Translator.Tr("Unable to perform training. No parameters specified."),
                    Translator.Tr("Please specify at least one training parameters set."), MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return false;
            }

            string message = "";
            foreach (var element in list)
            {
                if (!((BaseParameter) element).IsValid(ref message, defaultParameter, columnTooltips))
                {
                    MessageBox.Show(
                        Translator.Tr("Training parameters sets contains invalid values."),
                        Translator.Tr("Unable to perform training. Some entries are invalid, correct them."),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }
            }

            // When nothing subscribes, the result is null and counts as a refusal. With several
            // subscribers, a multicast Func returns the value of the last handler.
            var ret = BeforeTrainingStarted?.Invoke();
            if (ret != true) return false;
            return true;
        }
        
        /// <summary>
        ///     Stop training.
        /// </summary>
        private void StopTraining()
        {
            // Only sets the flag. The current case runs until its handler reports back, and the
            // next PerformTraining then finishes the run.
            stop = true;
        }

        /// <summary>
        /// The dialog receives the element type, the names of the visible columns and the
        /// descriptions. Only OK replaces the grid with the generated objects. Binding is resumed
        /// and reset in the finally block even when AssignResult throws.
        /// </summary>
        private void Generate()
        {
            using (var dialog = new GenerateGridForm())
            {
                var availableFields = parametersGrid.Columns.OfType<DataGridViewColumn>().Where(c => c.Visible)
                    .Select(c => c.Name);
                dialog.InitControls(ElementType, availableFields.ToList(), columnTooltips);
                var result = dialog.ShowDialog();
                if (result != DialogResult.OK) return;
                try
                {
                    source.SuspendBinding();
                    
                    var objects = dialog.Objects;
                    AssignResult(objects);
                }
                finally
                {
                    source.ResumeBinding();
                    source.ResetBindings(false);
                }

            }
        }
        
        /// <summary>
        /// Static, so the digit widths are measured once with Control.DefaultFont and shared by
        /// every form instance.
        /// </summary>
        private static int[] sizes = null;
        
        /// <summary>
        /// Out-of-range indexes, such as the new-row placeholder, are ignored. The status column
        /// keeps its own tooltip set in CellFormatting. The result columns always stay
        /// gray, while the other cells turn pink when the row is invalid.
        /// </summary>
        private void ValidateRow(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= list.Count)
                return;
            string message = "";
            // The validation message becomes the tooltip of each cell except the status cell.
            var valid = this[rowIndex].IsValid(ref message, defaultParameter, null);
            var cells = parametersGrid.Rows[rowIndex].Cells;
            var columns = parametersGrid.Columns;
            for (int i = 0; i < cells.Count; i++)
            {
                var columnName = columns[i].Name;

                if (columnName != "_status")
                    cells[i].ToolTipText = message;

                // Result columns keep a gray background whatever the row's validity. Other cells
                // become light pink on an invalid row and white on a valid one.
                if (SpecialColumns.Contains(columnName))
                {
                    cells[i].Style.BackColor = Color.LightGray;
                }
                else if (!valid)
                    cells[i].Style.BackColor = Color.FromArgb(255, 220, 220);
                else
                    cells[i].Style.BackColor = Color.White;
            }
        }

        private void ShowReport_Click(object sender, EventArgs e)
        {
            ShowReport();
        }

        /// <summary>
        /// RowCount &gt; 1 allows for the placeholder row. The index check keeps the placeholder
        /// from being read as a list item. Opening the report is left to the OpenReportRequested
        /// handler.
        /// </summary>
        private void ShowReport()
        {
            if (parametersGrid.RowCount > 1 && parametersGrid.SelectedCells.Count > 0 &&
                parametersGrid.SelectedCells[0].RowIndex < list.Count)
            {
                var p = this[parametersGrid.SelectedCells[0].RowIndex];
                OpenReportRequested?.Invoke(p.ReportFile);
            }
        }
        
        /// <summary>
        /// Passes the selected row's ModelPath to OpenModelRequested, whose handler opens the
        /// model.
        /// </summary>
        private void SelectModel()
        {
            if (parametersGrid.RowCount > 1 && parametersGrid.SelectedCells.Count > 0)
            {
                var p = this[parametersGrid.SelectedCells[0].RowIndex];
                OpenModelRequested?.Invoke(p.ModelPath);
            }
        }

        /// <summary>
        ///     Sets path to report file. Report has the best score.
        /// </summary>
        /// <param name="reportFile">Path to best report.</param>
        public void SetReportFile(string reportFile)
        {
            // Writes to the row of the case currently in progress, at index.
            this[index].ReportFile = reportFile;
        }
        
        /// <summary>
        ///     Sets path to model. Model has the best score.
        /// </summary>
        /// <param name="modelPath">Path to best model.</param>
        public void SetModelPath(string modelPath)
        {
            this[index].ModelPath = modelPath;
        }

        /// <summary>
        ///     Set default visibility of additional fields.
        /// </summary>
        protected void SetDefaultVisibility()
        {
            // Hides every ordinary column except the default ones. It then grays every column
            // whose name contains Time, Score or ModelName, which as a substring match also takes
            // in parameter columns with those words. The four result columns become read-only with
            // translated headers and widths. A lookup by name returns null when a column is
            // absent.
            SetColumnsVisibility(ColumnsVisibleByDefault);
            
            foreach(DataGridViewColumn column in parametersGrid.Columns)
            {
                var name = column.Name;
                if (name.Contains("Time") || name.Contains("Score") || name.Contains("ModelName"))
                {
                    column.DefaultCellStyle.BackColor = Color.LightGray;
                }
            }

            var tc = parametersGrid.Columns["Time"];
            tc.Width = HighDPIHelper.Rescale(70);
            tc.HeaderText = Translator.Tr("Time") + " [s]";
            tc.ReadOnly = true;
            tc.ToolTipText = tc.HeaderText + Environment.NewLine + Environment.NewLine + Translator.Tr("Training time in seconds");

            tc = parametersGrid.Columns["OverallScore"];
            tc.HeaderText = Translator.Tr("Score (All)");
            tc.ToolTipText = tc.HeaderText + Environment.NewLine + Environment.NewLine + Translator.Tr("Training score for training set.");
            tc.Width = HighDPIHelper.Rescale(70);
            tc.ReadOnly = true;

            tc = parametersGrid.Columns["TestSetScore"];
            tc.HeaderText = Translator.Tr("Score (Test)");
            tc.ToolTipText = tc.HeaderText + Environment.NewLine + Environment.NewLine + Translator.Tr("Training score for test set.");
            tc.Width = HighDPIHelper.Rescale(70);
            tc.ReadOnly = true;

            tc = parametersGrid.Columns["ModelName"];
            tc.HeaderText = Translator.Tr("Model");
            tc.ToolTipText = tc.HeaderText + Environment.NewLine + Environment.NewLine + Translator.Tr("Saved model location.");
            tc.Width = HighDPIHelper.Rescale(60);
            tc.ReadOnly = true;

        }

        /// <summary>
        /// Result columns and columns whose names start with "_" are left alone. Every other column
        /// is hidden, and then each listed name that matches a column is shown. For example, ["A",
        /// "Z"] with only column A present shows A and ignores Z.
        /// </summary>
        private void SetColumnsVisibility(IEnumerable<string> visibleColumns)
        {
            var cols = parametersGrid.Columns.OfType<DataGridViewColumn>().ToList();

            foreach (var col in cols)
            {
                if (SpecialColumns.Contains(col.Name)) continue;
                if (col.Name.StartsWith("_"))
                {
                    continue;
                }
                col.Visible = false;
            }

            foreach (var visible in visibleColumns)
            {
                foreach (var column in cols)
                {
                    if (column.Name == visible)
                    {
                        column.Visible = true;
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes semicolon-separated text. The header holds the public property names of the first
        /// item, leaving out properties marked with IgnoreExporting, and each row holds the
        /// matching values, with null written as "-". An empty list gives an empty file.
        /// ImportFromCsv maps columns back by these names.
        /// </summary>
        private void ExportToCsv()
        {
            using (var sfd = new SaveFileDialog())
            {
                sfd.Filter = Translator.Tr("CSV files") + "|*.csv";
                var dialogResult = sfd.ShowDialog();
                if (dialogResult != DialogResult.OK) return;

                StringBuilder builder = new StringBuilder();
                bool first = true;
                foreach (object o in list)
                {
                    if (first)
                    {
                        first = false;
                        List<string> temp = new List<string>();
                        foreach (PropertyInfo property in o.GetType().GetProperties())
                        {
                            if (property.GetCustomAttributes(true).Any(a => a.GetType() == typeof (IgnoreExporting)))
                                continue;
                            temp.Add(property.Name);
                        }

                        builder.AppendLine(string.Join(";", temp));
                    }

                    List<string> elements = new List<string>();
                    foreach (PropertyInfo property in o.GetType().GetProperties())
                    {
                        if (property.GetCustomAttributes(true).Any(a => a.GetType() == typeof (IgnoreExporting)))
                            continue;
                        var v = property.GetValue(o, null);
                        // Values are written with ToString, so number formats follow the current
                        // culture.
                        elements.Add((v ?? "-").ToString());
                    }

                    builder.AppendLine(string.Join(";", elements));
                }

                File.WriteAllText(sfd.FileName, builder.ToString());
            }
        }

        /// <summary>
        /// Maps header names to ElementType properties by name. Each later line becomes a new
        /// instance, and "-" leaves that property at its default. Nullable types go through their
        /// TypeConverter, and other types through Convert.ChangeType. Any error shows one message
        /// and keeps the rows read so far.
        /// </summary>
        private void ImportFromCsv()
        {
            try
            {
                source.SuspendBinding();
                disableUpdatingIndexes = true;
                using (var ofd = new OpenFileDialog())
                {
                    ofd.CheckFileExists = true;
                    ofd.Filter = Translator.Tr("CSV files") + "|*.csv";
                    var dialogResult = ofd.ShowDialog();
                    // Cancelling, like every other return inside the try, still runs the finally
                    // block, which restores binding and refreshes the grid.
                    if (dialogResult != DialogResult.OK) return;

                    // The list is cleared only after a file is chosen, so cancelling the dialog
                    // keeps the current rows.
                    list.Clear();
                    var lines = File.ReadAllLines(ofd.FileName);
                    if (lines.Length == 0) return;
                    var type = ElementType;

                    var labels = lines[0].Split(';');
                    var columns = new List<PropertyInfo>();
                    foreach (var label in labels)
                    {
                        // A header without a matching property adds null here. The first value
                        // read for that column then throws, and the catch below reports it.
                        columns.Add(type.GetProperty(label));
                    }

                    for (int i = 1; i < lines.Count(); i++)
                    {
                        var element = Activator.CreateInstance(type);
                        var items = lines[i].Split(';');
                        int val = 0;
                        foreach (var item in items)
                        {
                            if (item == "-")
                            {
                                val++;
                                continue;
                            }
                            
                            var col = columns[val];
                            object value;
                            if (Nullable.GetUnderlyingType(col.PropertyType) != null)
                            {
                                var converter = TypeDescriptor.GetConverter(col.PropertyType);
                                value = converter.ConvertFrom(item);
                            }
                            else
                            {
                                value = Convert.ChangeType(item, col.PropertyType);
                            }

                            col.SetValue(element, value, null);
                            val++;
                        }

                        list.Add(element);
                    }
                }
            }
            catch (Exception )
            {
                MessageBox.Show(
                    Translator.Tr("Unable to import settings from CSV file"),
                    Translator.Tr("Check if file is truncated or malformed."), 
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success, cancel or failure. It restores binding, renumbers the rows,
                // revalidates them and shows any column that holds values.
                source.ResumeBinding();
                source.ResetBindings(false);
                disableUpdatingIndexes = false;
                ShowRowNumber();
                ValidateAllRows();
                AssureAllFieldsAreVisible();
            }
        }

        

        private void ValidateAllRows()
        {
            for (int i = 0; i < list.Count; i++)
                ValidateRow(i);
        }

        private void removeRowButton_Click(object sender, EventArgs e)
        {
            RemoveRows();
        }

        /// <summary>
        /// Collects the distinct rows of the selected cells and asks for confirmation, worded for
        /// one row or several. Removing the grid rows also removes their bound items. The
        /// placeholder is skipped, any exception is ignored, and the best marks are recomputed
        /// afterwards.
        /// </summary>
        private void RemoveRows()
        {
            var rows = parametersGrid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow).Distinct().ToList();
            if (!rows.Any()) return;

            MessageBoxParameters p = new MessageBoxParameters();
            p.Header = rows.Count > 1
                ? Translator.Tr("Do you want to remove selected rows?")
                : Translator.Tr("Do you want to remove selected row?");
            p.Buttons = MessageBoxButtons.YesNo;
            p.Icon = MessageBoxIcon.Question;
            if (MessageBox.ShowCustom(p) != DialogResult.Yes) return;

            try
            {
                // Cancelling the edit first keeps an open editor from writing into a row that is
                // being removed.
                parametersGrid.CancelEdit();
                source.SuspendBinding();
                try
                {
                    foreach (var row in rows.Where(r => !r.IsNewRow))
                    {
                        parametersGrid.Rows.Remove(row);
                    }
                }
                finally
                {
                    source.ResumeBinding();
                }
            }
            catch
            {
            }

            UpdateBestResults();
        }

        private void clearButton_Click(object sender, EventArgs e)
        {
            RemoveAllRows();
        }

        /// <summary>
        /// Asks once, then empties the list and refreshes both the bindings and the best-result
        /// marks.
        /// </summary>
        private void RemoveAllRows()
        {
            MessageBoxParameters p = new MessageBoxParameters();
            p.Header = Translator.Tr("Do you want to remove all rows?");
            p.Buttons = MessageBoxButtons.YesNo;
            p.Icon = MessageBoxIcon.Question;
            if (MessageBox.ShowCustom(p) != DialogResult.Yes) return;
            list.Clear();
            source.ResetBindings(true);
            UpdateBestResults();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowHideColumns();
        }

        /// <summary>
        /// Offers only columns that have a description, leaving out result columns and names
        /// starting with "#" or "_". Each column's check state comes from its current visibility.
        /// On OK, each returned entry sets the visibility of the column with that name.
        /// </summary>
        private void ShowHideColumns()
        {
            using (var form = new ColumnsVisibilityForm())
            {
                List<ColumnsVisibilityForm.Column> columns = new List<ColumnsVisibilityForm.Column>();
                foreach (DataGridViewColumn column in parametersGrid.Columns)
                {
                    var name = column.Name;
                    
                    if (SpecialColumns.Contains(name))
                        continue;
                    if (name.StartsWith("#"))
                    {
                        continue;
                    }

                    if (name.StartsWith("_"))
                    {
                        continue;
                    }

                    if (!columnTooltips.ContainsKey(name)) continue;
                    var description = columnTooltips[name];
                    columns.Add(new ColumnsVisibilityForm.Column(name, description.NameWithShort, column.Visible, description.Tooltip));
                }

                var assembly = Assembly.GetExecutingAssembly().GetName();
                // Builds numbered below 1000 do not offer the CustomParameters column.
                if (assembly.Version.Build < 1000)
                {
                    columns.RemoveAll(i => i.Name == "CustomParameters");
                }
                
                form.Columns = columns;
                var result = form.ShowDialog(this);
                if (result != DialogResult.OK) return;
                foreach (var newState in form.Columns)
                {
                    parametersGrid.Columns[newState.Name].Visible = newState.Checked;
                }
            }
        }

        /// <summary>
        /// The location controls follow the save-models checkbox, since the path matters only when
        /// models are saved.
        /// </summary>
        private void saveModelsCheck_CheckedChanged(object sender, EventArgs e)
        {
            locationLabel.Enabled = saveModelsCheck.Checked;
            modelsLocation.Enabled = saveModelsCheck.Checked;
        }

        private void additionalOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the CSV export and import menu at the link's Location.
            contextMenuStrip1.Show(this, additionalOptions.Location);
        }

        private void exportGridToCSVFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportToCsv();
        }

        private void importGridFromCSVFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ImportFromCsv();
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            StartTraining();
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            StopTraining();
        }

        private void generateGridLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Generate();
        }

        private void showReportLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowReport();
        }

        /// <summary>
        /// Each public property of DefaultParameter with a non-null value is stored by name as its
        /// ToString text. Properties that are null get no entry, so their empty cells show no hint.
        /// </summary>
        private void UpdateDefaultValueDictionary()
        {
            defaultValues.Clear();
            var properties = defaultParameter.GetType().GetProperties();
            foreach (var property in properties)
            {
                object value = property.GetValue(defaultParameter);
                if (value != null)
                {
                    defaultValues[property.Name] = value.ToString();
                }
            }
        }

        private void duplicateLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DuplicateRow();
        }

        /// <summary>
        /// Clones each selected row other than the placeholder, clears the clone's statistics,
        /// appends it at the end of the list and validates the new last row. Any exception is
        /// ignored.
        /// </summary>
        private void DuplicateRow()
        {
            try
            {
                parametersGrid.CancelEdit();
                var selectedRows =
                    parametersGrid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow).Distinct().ToList();
                try
                {
                    source.SuspendBinding();
                    foreach (var row in selectedRows.Where(r => !r.IsNewRow))
                    {
                        // This local index hides the training index field, which stays unchanged.
                        int index = row.Index;
                        var parameters = this[index].Clone();
                        parameters.ResetStatistics();
                        list.Add(parameters);
                        ValidateRow(list.Count - 1);
                    }
                }
                finally
                {
                    source.ResumeBinding();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Packs the default parameter, the end conditions (null when unchecked), both save
        /// options, the visible column names and one string per row into Serialization, and writes
        /// it as XML. Any failure returns null.
        /// </summary>
        public string SerializeToString()
        {
            try
            {
                var s = new Serialization();
                
                s.DefaultParameter = DefaultParameter.SerializeToString();
                GetEndConditions(out int? maxIter, out int? maxTime, out int? noImprovement, out float? validation);
                s.MaxTrainingIterations = maxIter;
                s.MaxTrainingTime = maxTime;
                s.NoImprovementLimit = noImprovement;
                s.ValidationScore = validation;
                s.SaveModels = saveModelsCheck.Checked;
                s.SaveReports = saveReportsCheck.Checked;
                s.Columns = parametersGrid.Columns.OfType<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name).ToList();

                var parameters = new List<string>();
                for (int row = 0; row < list.Count; row++)
                {
                    // The loop stops at the placeholder's index, so a row being added is not
                    // saved.
                    if (row == parametersGrid.NewRowIndex) break;
                    parameters.Add((list[row] as BaseParameter).SerializeToString());
                }

                s.Parameters = parameters;

                using (StringWriter writer = new StringWriter())
                {
                    Serialization.Serializer.Serialize(writer, s);
                    return writer.ToString();
                }
            }
            catch
            {
                // ignore any errors
            }

            return null;
        }

        /// <summary>
        /// Ignores null or empty input. It rebuilds the rows from their strings, then restores the
        /// default parameter, end conditions, column visibility and save options, in that order. An
        /// exception stops the remaining steps and is ignored, so rows may already be replaced
        /// while the later settings keep their old values. The finally block runs either way.
        /// </summary>
        public void DeserializeFromString(string data)
        {
            if (string.IsNullOrEmpty(data)) return;

            try
            {
                try
                {
                    source.SuspendBinding();
                    disableUpdatingIndexes = true;

                    using (StringReader reader = new StringReader(data))
                    {
                        var s = (Serialization) Serialization.Serializer.Deserialize(reader);

                        list.Clear();
                        foreach (var p in s.Parameters)
                        {
                            var x = (BaseParameter) Activator.CreateInstance(ElementType);
                            x.DeserializeFromString(p);
                            list.Add(x);
                        }
                        
                        // Rows are validated here, before the default parameter below is restored.
                        ValidateAllRows();
                        
                        if(s.DefaultParameter != null) DefaultParameter.DeserializeFromString(s.DefaultParameter);

                        // A null value unchecks the condition and leaves the selector at its old
                        // number. Any other value checks it and sets the selector. A value outside
                        // the selector range, such as 20000 iterations against a maximum of 10000,
                        // throws and ends the restore.
                        if (s.MaxTrainingIterations == null)
                        {
                            maxIterationsSelectorCheck.Checked = false;
                        }
                        else
                        {
                            maxIterationsSelectorCheck.Checked = true;
                            maxIterationsSelector.Value = s.MaxTrainingIterations.Value;
                        }

                        if (s.MaxTrainingTime == null)
                        {
                            maxTimerSelectorCheck.Checked = false; 
                        }
                        else
                        {
                            maxTimerSelectorCheck.Checked = true;
                            maxTimerSelector.Value = s.MaxTrainingTime.Value;
                        }

                        if (s.NoImprovementLimit == null)
                        {
                            noIterWithProgressCheck.Checked = false;
                        }
                        else
                        {
                            noIterWithProgressCheck.Checked = true;
                            noIterWithProgressSelector.Value = s.NoImprovementLimit.Value;
                        }

                        if (s.ValidationScore == null)
                        {
                            validationScoreCheck.Checked = false;
                        }
                        else
                        {
                            validationScoreCheck.Checked = true;
                            validationScoreSelector.Value = (decimal)s.ValidationScore.Value;
                        }

                        // Restores the saved visibility first. AssureAllFieldsAreVisible in the
                        // finally block then also shows any column that holds a value in some row.
                        SetColumnsVisibility(s.Columns);

                        saveModelsCheck.Checked = s.SaveModels;
                        saveReportsCheck.Checked = s.SaveReports;
                    }
                }
                catch
                {
                    // ignore any problems
                }
            }
            finally
            {
                source.ResumeBinding();
                source.ResetBindings(false);
                disableUpdatingIndexes = false;
                ShowRowNumber();
                AssureAllFieldsAreVisible();
                UpdateBestResults();
            }
        }

        /// <summary>
        /// XML shape written by SerializeToString. When an element is missing, its initializer
        /// supplies the default: 50 iterations, 50 minutes, and both save options on. The
        /// serializer is built once and shared.
        /// </summary>
        public class Serialization
        {
            public string DefaultParameter
            {
                get;
                set;
            }

            public List<string> Parameters { get; set; } = new List<string>();

            public int? MaxTrainingIterations { get; set; } = 50;

            public int? MaxTrainingTime { get; set; } = 50;

            public int? NoImprovementLimit { get; set; } = null;

            public float? ValidationScore { get; set; } = null;

            public bool SaveModels { get; set; } = true;

            public bool SaveReports { get; set; } = true;
            public List<string> Columns { get; set; } = new List<string>();

            public static XmlSerializer Serializer = new XmlSerializer(typeof(Serialization));
        }

        /// <summary>
        /// For the placeholder, every entry is disabled. For a real row, Show report depends on the
        /// report file existing, and both model entries depend on ModelPath being an existing
        /// directory. Opening in the editor, duplicating and removing also require the editable
        /// state. Opening the folder stays available during a run.
        /// </summary>
        private void PrepareContextMenu(int index)
        {
            if (index == parametersGrid.NewRowIndex)
            {
                showReportToolStripMenuItem.Enabled = false;
                duplicateToolStripMenuItem.Enabled = false;
                removeToolStripMenuItem.Enabled = false;
                openModelDirectoryToolStripMenuItem.Enabled = false;
                loadModelToolStripMenuItem.Enabled = false;
            }
            else
            {
                var param = this[index];
                
                if (!string.IsNullOrEmpty(param.ReportFile))
                {
                    try
                    {
                        // If the existence check throws, the item keeps its previous state.
                        showReportToolStripMenuItem.Enabled = File.Exists(param.ReportFile);
                    }
                    catch
                    {
                    }
                }
                else showReportToolStripMenuItem.Enabled = false;

                bool hasModel = false;
                if (!string.IsNullOrEmpty(param.ModelPath))
                {
                    try
                    {
                        hasModel = System.IO.Directory.Exists(param.ModelPath);
                    }
                    catch
                    {
                    }
                }

                openModelDirectoryToolStripMenuItem.Enabled = hasModel;
                loadModelToolStripMenuItem.Enabled = hasModel && IsEditable;
                duplicateToolStripMenuItem.Enabled = IsEditable;
                removeToolStripMenuItem.Enabled = IsEditable;
            }
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RemoveRows();
        }

        private void duplicateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DuplicateRow();
        }

        private void showReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowReport();
        }

        private void openModelDirectoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenModelDirectory();
        }

        /// <summary>
        /// Starts Explorer with /select,"path", which opens the parent folder with the model
        /// directory highlighted. Nothing happens when the directory is missing.
        /// </summary>
        private void OpenModelDirectory()
        {
            if (parametersGrid.RowCount > 1 && parametersGrid.SelectedCells.Count > 0)
            {
                var p = this[parametersGrid.SelectedCells[0].RowIndex];
                if (System.IO.Directory.Exists(p.ModelPath))
                {
                    var argument = "/select,\"" + p.ModelPath + "\"";
                    var info = new ProcessStartInfo("Explorer.exe", argument);
                    Process.Start(info);
                }
            }
        }

        private void loadModelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectModel();
        }

        /// <summary>
        /// Each checkbox enables its own selector, so an unchecked condition can't be edited.
        /// GetEndConditions treats it as null.
        /// </summary>
        private void maxIterationsSelectorCheck_CheckedChanged(object sender, EventArgs e)
        {
            maxIterationsSelector.Enabled = maxIterationsSelectorCheck.Checked;
        }

        private void maxTimerSelectorCheck_CheckedChanged(object sender, EventArgs e)
        {
            maxTimerSelector.Enabled = maxTimerSelectorCheck.Checked;
        }

        private void noIterWithProgressCheck_CheckedChanged(object sender, EventArgs e)
        {
            noIterWithProgressSelector.Enabled = noIterWithProgressCheck.Checked;
        }

        private void validationScoreCheck_CheckedChanged(object sender, EventArgs e)
        {
            validationScoreSelector.Enabled = validationScoreCheck.Checked;
        }

        private void continueButton_Click(object sender, EventArgs e)
        {
            ContinueTraining();
        }
        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closing is refused while the worker thread is alive, from a start until FinishTraining
        /// joins it or a cancel ends its loop.
        /// </summary>
        private void GridSearchForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (workerThread?.IsAlive ?? false)
            {
                MessageBox.Show(
                    Translator.Tr("Training must be stopped"),
                    Translator.Tr("Stop training before closing this window."), 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Warning
                );
                e.Cancel = true;
            }
        }

        /// <summary>
        ///     Specify detailed descriptions for parameters.
        /// </summary>
        /// <param name="tooltips">Tooltips. Key is parameter name.</param>
        protected void InitTooltips(Dictionary<string, FieldDescription> tooltips)
        {
            // Column headers are set only for columns that exist at call time, so header text
            // takes effect when this runs after Init. The dictionary is stored in any case.
            columnTooltips = tooltips;
            foreach (var col in parametersGrid.Columns.OfType<DataGridViewColumn>())
            {
                if (tooltips.TryGetValue(col.Name, out FieldDescription tooltip))
                {
                    col.ToolTipText = tooltip.Tooltip;
                    // The short name is used as the header when present, and the full name
                    // otherwise.
                    col.HeaderText = tooltip.ShortName ?? tooltip.Name;
                }
            }
        }

        /// <summary>
        /// Validation and bold marks are applied again once the form is shown, after rows loaded
        /// earlier.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ValidateAllRows();
            UpdateBestResults();
        }

        /// <summary>
        /// Fires every 500 ms while a run is active, so the remaining-time estimate counts down
        /// between cases.
        /// </summary>
        private void timeUpdater_Tick(object sender, EventArgs e)
        {
            UpdateTime();
        }

        /// <summary>
        /// Makes a column visible when any row holds a non-null value for the property of the same
        /// name. It only shows columns and never hides one, so imported or restored values are not
        /// left in hidden columns.
        /// </summary>
        private void AssureAllFieldsAreVisible()
        {
            HashSet<string> nonEmptyColumns = new HashSet<string>();
            foreach (var item in list)
            {
                var p = (BaseParameter)item;
                var type = p.GetType();
                var properties = type.GetProperties();
                foreach (var property in properties)
                {
                    object value = property.GetValue(p);
                    if (value != null)
                    {
                        nonEmptyColumns.Add(property.Name);
                    }
                }
            }

            foreach (var col in parametersGrid.Columns.OfType<DataGridViewColumn>())
            {
                if (nonEmptyColumns.Contains(col.Name))
                    col.Visible = true;
            }
        }

        private void importLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // AddNew appends a new element of the list type. The handler fills it from the editor,
            // and then the new last row is validated and its filled columns shown.
            var item = list.AddNew();
            ImportDataRequested?.Invoke(item);
            ValidateRow(list.Count - 1);
            AssureAllFieldsAreVisible();
        }

        /// <summary>
        /// Designer components are disposed first. The token is cancelled and the worker joined
        /// before the source is disposed, so the thread has ended before the
        /// CancellationTokenSource it waits on goes away. The fonts and the bitmap made in the
        /// constructor are released as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                source?.Dispose();
                cancellationSource?.Cancel();
                workerThread?.Join();
                cancellationSource?.Dispose();
                italicFont?.Dispose();
                emptyImage?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

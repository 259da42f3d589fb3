/*
 * Shows the entries of the shared Log.Instance in a virtual-mode grid that keeps no row data of
 * its own: a 500 ms timer copies the log's item count into RowCount, and CellValueNeeded and
 * CellFormatting read each row's text, font and color straight from LogItems by index. When rows
 * are added, the grid scrolls to the newest one; if no row is visible yet, that scroll waits in
 * pendingAutoScroll until the next resize. A log item may carry a ConsoleSelectionObject, set by
 * GetLogObjectDelegate when the item arrives; its Message cell is then underlined and clicking its
 * text raises LogItemSelected. Clicking all four corners within seven seconds toggles DebugMode.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Diagnostics;
using System.Linq;
using TallaRo;
using TallaRo.Controls;
using ZENLEVIO.Common;

namespace ZENLEVIO.Controls
{
    /// <summary>
    /// Represents an Event Log in AV Studio.
    /// </summary>
    public partial class Console : UserControl, ITranslatableControl
    {
        /// <summary>
        /// Used by Log_ItemAdded to fill LogObject for items that arrive without one; items logged
        /// before it is assigned keep a null LogObject.
        /// </summary>
        public GetObjectForLogItem GetLogObjectDelegate = null;

        public event EventHandler<EventArgs> DebugModeChanged;

        public event LogItemDoubleClick LogItemSelected;

        private Font underlinedFont;

        private Font boldFont;

        /// <summary>
        /// Drives the only path by which new log items become grid rows: each tick sets RowCount
        /// from the log's count.
        /// </summary>
        private System.Windows.Forms.Timer delayedRowsAdderTimer;

        /// <summary>
        /// Set when rows were added while no row was displayed, so DataGridViewOnResize can do the
        /// scroll to the last row later.
        /// </summary>
        private bool pendingAutoScroll;
        
        private bool debugMode = false;
        public bool DebugMode
        {
            get { return debugMode; }
            // Raises DebugModeChanged only on a real change, so setting the same value twice fires
            // nothing.
            set
            {
                if (debugMode != value)
                {
                    debugMode = value;
                    DebugModeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Last click time for each corner, indexed 0 top-left, 1 bottom-left, 2 top-right, 3
        /// bottom-right; unclicked corners hold DateTime.MinValue, which can never fall within
        /// minimalTimeSpan.
        /// </summary>
        private DateTime[] debugModeTimeStamp = new DateTime[4];

        /// <summary>
        /// Seven seconds: the widest allowed gap between the newest corner click and each of the
        /// other three.
        /// </summary>
        private TimeSpan minimalTimeSpan = new TimeSpan(0,0,7);

        /// <summary>
        /// Initialize Console
        /// </summary>
        public Console()
        {
            InitializeComponent();
            // The width setters scale by HighDPIHelper.RelativeDPI, so these are unscaled widths.
            TimeColumnWidth = 70;
            DateColumnWidth = 100;
            LevelColumnWidth = 70;

            DoubleBuffered = true;

            Translator.RegisterTranslation(this);

            ThemeChanged();

            // Subscribes to the shared log; Dispose removes both handlers again.
            Log.Instance.Cleared += Log_Cleared;
            Log.Instance.ItemAdded += Log_ItemAdded;

            //add timer, so as not to overwhelm the Log callbacks with too many logs added (e.g. 100 in one short moment).
            delayedRowsAdderTimer = new System.Windows.Forms.Timer();
            delayedRowsAdderTimer.Tick += delayedRowsAdderTimer_Tick;
            delayedRowsAdderTimer.Start(); //do not delete!
            delayedRowsAdderTimer.Interval = 500;
        }

        /// <summary>
        /// Reloads texts on the current language.
        /// </summary>
        public void Retranslate()
        {
            // Header texts come from Translator; column Names stay unchanged, since lookups by
            // name such as Columns["Date"] depend on them.
            Time.HeaderText = Translator.Tr("Time");
            Date.HeaderText = Translator.Tr("Date");
            Level.HeaderText = Translator.Tr("Level");
            Message.HeaderText = Translator.Tr("Message");
        }

        /// <summary>
        /// Gets the color of the message for specific level.
        /// </summary>
        /// <param name="ll">The log level.</param>
        private Color GetLogLevelColor(LogLevel ll)
        {
            // Only the foreground color depends on the level; weight and underline are chosen in
            // dataGridView_CellFormatting.
            switch (ll)
            {
                case LogLevel.Debug:
                    return Color.Blue;
                case LogLevel.Warning:
                    return Color.FromArgb(255, 77, 39);
                case LogLevel.Error:
                    return Color.Red;
                case LogLevel.Info:
                    return Color.Gray;
                default:
                    // Pink marks any level not listed above. (The Console, Success and Processor
                    // levels this listed are not levels of TallaRo.LogLevel.)
                    return Color.Pink; //we forgot some level
            }
        }

        /// <summary>
        /// Created on first use from the control's Font and cached until Dispose.
        /// </summary>
        private Font UnderlinedFont
        {
            get
            {
                if (underlinedFont == null)
                {
                    underlinedFont = new Font(this.Font, FontStyle.Bold | FontStyle.Underline);
                }
                return underlinedFont;
            }
        }

        private Font BoldFont
        {
            get
            {
                if (boldFont == null)
                {
                    boldFont = new Font(this.Font, FontStyle.Bold);
                }
                return boldFont;
            }
        }

        /// <summary>
        /// The three Show properties only hide or show a column; CellValueNeeded still supplies
        /// values for hidden columns by name.
        /// </summary>
        public bool ShowDate
        {
            get { return dataGridView.Columns["Date"].Visible; }
            set { dataGridView.Columns["Date"].Visible = value; }
        }
        public bool ShowTime
        {
            get { return dataGridView.Columns["Time"].Visible; }
            set { dataGridView.Columns["Time"].Visible = value; }
        }
        public bool ShowLevel
        {
            get { return dataGridView.Columns["Level"].Visible;}
            set { dataGridView.Columns["Level"].Visible = value;}
        }
        public int DateColumnWidth
        {
            // Returns the scaled pixel width, not the value that was set: setting 70 with
            // RelativeDPI 1.5 stores (int)105.0, so reading gives 105.
            get { return dataGridView.Columns["Date"].Width; }
            set
            {
                // Zero or negative widths are ignored and the column keeps its width.
                if (value > 0)
                {
                    dataGridView.Columns["Date"].Width = (int)(value * HighDPIHelper.RelativeDPI);
                }
            }
        }
        public int TimeColumnWidth
        {
            get { return dataGridView.Columns["Time"].Width; }
            set
            {
                if (value > 0)
                {
                    dataGridView.Columns["Time"].Width = (int)(value * HighDPIHelper.RelativeDPI);
                }
            }
        }
        public int LevelColumnWidth
        {
            get { return dataGridView.Columns["Level"].Width; }
            set
            {
                if (value > 0)
                {
                    dataGridView.Columns["Level"].Width = (int)(value * HighDPIHelper.RelativeDPI);
                }
            }
        }

        [DefaultValue(true)]
        public bool WrapMessage
        {
            // Only the Message column wraps; with AutoSizeRowsMode DisplayedCells, wrapped
            // messages make rows taller.
            get { return Message.DefaultCellStyle.WrapMode == DataGridViewTriState.True; }
            set { Message.DefaultCellStyle.WrapMode = value ? DataGridViewTriState.True : DataGridViewTriState.False; }
        }

        /// <summary>
        /// Changes the color of the table if the theme changes.
        /// </summary>
        public void ThemeChanged()
        {
            // Copies the current red, green and blue of the window color into a fixed color, so
            // calling this again after a theme change picks up the new values.
            this.dataGridView.BackgroundColor = Color.FromArgb(SystemColors.Window.R, SystemColors.Window.G, SystemColors.Window.B);
        }

        /// <summary>
        /// Suspends the adding of new rows to the Window.
        /// </summary>
        public void SuspendUpdate()
        {
            // While the timer is off, the log keeps collecting items but RowCount stays fixed, so
            // no new rows appear and no auto-scroll happens.
            delayedRowsAdderTimer.Enabled = false;
        }

        /// <summary>
        /// Resumes the rows adding to the Window.
        /// </summary>
        public void ResumeUpdate()
        {
            if (!delayedRowsAdderTimer.Enabled)
            {
                delayedRowsAdderTimer.Enabled = true;
            }
        }

        public void ClearLogObjects()
        {
            // Unlinks every item, so no message stays underlined or clickable; Invalidate repaints
            // so the underline disappears at once.
            foreach (var log in Log.Instance.LogItems)
            {
                log.LogObject = null;
            }

            dataGridView.Invalidate();
        }

        public void RemoveLogObject(object o)
        {
            // Matches by reference, since both operands are typed object; only items linked to
            // that exact object are unlinked.
            foreach (var log in Log.Instance.LogItems.Where(log => log.LogObject != null && log.LogObject.SelectionObject == o))
            {
                log.LogObject = null;
            }
           
            dataGridView.Invalidate();
        }

        /// <summary>
        /// Clears the logs.
        /// </summary>
        public void Clear()
        {
            // Clears the shared log itself; the grid is emptied through Log_Cleared when the log
            // raises Cleared.
            Log.Instance.Clear();
        }

        public void CopySelectedCellText()
        {
            StringBuilder strbldRet = new StringBuilder();
            int currentRowIndex = 0;
            // Nothing selected means nothing is copied and the clipboard is left as it was.
            if (dataGridView.SelectedCells.Count == 0)
            {
                return;
            }

            var selected = dataGridView.SelectedCells.Cast<DataGridViewCell>().ToList();
            // SelectedCells comes in no fixed order, so cells are sorted by row, then column, to
            // rebuild the visible layout.
            selected.Sort((x, y) =>
            {
                if (x.RowIndex != y.RowIndex)
                {
                    return x.RowIndex.CompareTo(y.RowIndex);
                }
                return x.ColumnIndex.CompareTo(y.ColumnIndex);
            });

            currentRowIndex = selected.First().RowIndex;
            foreach (DataGridViewCell c in selected)
            {
                // A line break starts each new row and every cell is followed by a space: cells
                // (1,Time), (1,Message), (4,Message) give "t m \r\nm ", with a trailing space on
                // each line.
                if (c.RowIndex != currentRowIndex)
                {
                    strbldRet.Append("\r\n");
                    currentRowIndex = c.RowIndex;
                }

                strbldRet.Append(c.Value.ToString());
                strbldRet.Append(" ");
            }

            // Clipboard access can throw, for example when another process holds the clipboard;
            // the error is shown instead of propagating.
            try
            {
                Clipboard.SetText(strbldRet.ToString());
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, Translator.Tr("Clipboard operation failed"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private ConsoleSelectionObject GetRowObject(int index)
        {
            // Out-of-range indexes give null, which callers treat as a row with no linked object.
            if (index >= 0 && index < Log.Instance.LogItems.Count)
            {
                return Log.Instance.LogItems[index].LogObject;
            }

            return null;
        }

        private void delayedRowsAdderTimer_Tick(object sender, EventArgs e)
        {
            // In virtual mode, raising RowCount adds empty rows whose cells are filled on demand,
            // and raises RowsAdded, which triggers auto-scroll; setting the same count again has
            // no effect.
            dataGridView.RowCount = Log.Instance.LogItems.Count;
        }

        private void Log_ItemAdded(object sender, LogItemEventArgs e)
        {
            // Only items without a LogObject are asked for one, and the result, possibly null, is
            // stored on the item so formatting and clicks can read it later.
            var consoleSelectionObject = e.LogItem.LogObject;
            if (consoleSelectionObject == null)
            {
                if (this.GetLogObjectDelegate != null)
                {
                    consoleSelectionObject = GetLogObjectDelegate(e.LogItem);
                    e.LogItem.LogObject = consoleSelectionObject;
                }
            }
        }

        private void Log_Cleared(object sender, EventArgs e)
        {
            // Empties the grid at once; the next timer tick sets RowCount to whatever the log
            // holds by then.
            dataGridView.Rows.Clear();
        }

        /// <summary>
        /// Get the log content as a string 
        /// </summary>
        /// <returns>The log content</returns>
        public string GetLogText()
        {
            StringBuilder sb = new StringBuilder();

            // Exports all items regardless of visible columns: invariant "G" date and time, then
            // level and message, one CRLF-terminated line per item.
            foreach (LogItem logItem in Log.Instance.LogItems)
            {
                sb.AppendFormat("{0} - {1}: {2}\r\n",
                    logItem.DateTime.ToString("G", System.Globalization.DateTimeFormatInfo.InvariantInfo),
                    logItem.Level, logItem.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Fires on CellValueNeed
        /// </summary>
        private void dataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The grid may ask for a row the log no longer has after a clear; such cells get no
            // value.
            if (e.RowIndex >= 0 && e.RowIndex < Log.Instance.LogItems.Count)
            {
                switch (dataGridView.Columns[e.ColumnIndex].Name)
                {
                    case "Date":
                        // Date and time use the current culture's short date ("d") and long time
                        // ("T") patterns, while GetLogText uses the invariant culture.
                        e.Value = Log.Instance.LogItems[e.RowIndex].DateTime.ToString("d", System.Globalization.DateTimeFormatInfo.CurrentInfo);;
                        break;
                    case "Time":
                        e.Value = Log.Instance.LogItems[e.RowIndex].DateTime.ToString("T", System.Globalization.DateTimeFormatInfo.CurrentInfo);;
                        break;
                    case "Level":
                        e.Value = Log.Instance.LogItems[e.RowIndex].Level.ToString();
                        break;
                    case "Message":
                        e.Value = Log.Instance.LogItems[e.RowIndex].Message;
                        break;
                }
            }
        }

        /// <summary>
        /// Fires on data rows added
        /// </summary>
        private void dataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // With at least one fully displayed row the grid scrolls now; with none, for example
            // at zero height, scrolling can't be applied, so it is deferred to the next resize.
            if (dataGridView.RowCount > 0)
            {
                if (dataGridView.DisplayedRowCount(true) > 0)
                {
                    dataGridView.FirstDisplayedScrollingRowIndex = dataGridView.RowCount - 1;
                    // hack: AV prefers sometimes to display the .Value cells instead of .Count cells. Setting CurrentCell to .Message instead of another solves the problem.
                    dataGridView.CurrentCell = dataGridView.Rows[dataGridView.RowCount - 1].Cells["Message"];
                    // Moving CurrentCell selects that cell, so the selection is cleared to leave
                    // the auto-scroll without a visible selection.
                    dataGridView.ClearSelection();
                    pendingAutoScroll = false;
                }
                else
                {
                    pendingAutoScroll = true;
                }
            }
        }

        /// <summary>
        /// Fires on CellFormatting
        /// </summary>
        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < Log.Instance.LogItems.Count)
            {
                // Warning and Error rows are bold in every column.
                if (Log.Instance.LogItems[e.RowIndex].Level == LogLevel.Warning ||
                    Log.Instance.LogItems[e.RowIndex].Level == LogLevel.Error)
                {
                    e.CellStyle.Font = BoldFont;
                }

                // A linked row's Message cell gets bold plus underline, replacing the plain bold
                // chosen above.
                if (GetRowObject(e.RowIndex) != null && dataGridView.Columns[e.ColumnIndex].Name == "Message")
                {
                    e.CellStyle.Font = UnderlinedFont;
                }

                e.CellStyle.ForeColor = GetLogLevelColor(Log.Instance.LogItems[e.RowIndex].Level);
            }
        }

        /// <summary>
        /// Fires on MouseDown evend
        /// </summary>
        private void dataGridView_MouseDown(object sender, MouseEventArgs e)
        {
            // Right-clicking normally moves CurrentCell, which resets the selection; the selection
            // is saved and restored only when the clicked cell was already part of it.
            if (e.Button == MouseButtons.Right)
            {
                DataGridView.HitTestInfo hitTest = this.dataGridView.HitTest(e.X, e.Y);
                if (hitTest.ColumnIndex != -1 &&
                    hitTest.RowIndex != -1)
                {
                    // Preserve multiselect on right-click
                    // This is a workaround for a bug (feature?) in DataGridView:
                    // http://forums.microsoft.com/MSDN/ShowPost.aspx?PostID=2966453&SiteID=1
                    // http://forums.microsoft.com/MSDN/ShowPost.aspx?PostID=328183&SiteID=1
                    // At least part of the issue is overcome by setting the DefaultClipboardCopyMode to AsDisplayedWithoutHeaderText instead of AsDisplayedText
                    List<DataGridViewCell> oldSelectedCells = null;

                    var currentCell = this.dataGridView.Rows[hitTest.RowIndex].Cells[hitTest.ColumnIndex];
                    bool currentCellSelected = currentCell.Selected;

                    if (currentCellSelected)
                    {
                        oldSelectedCells = this.dataGridView.SelectedCells.Cast<DataGridViewCell>().ToList();
                    }

                    this.dataGridView.CurrentCell = currentCell;

                    if (currentCellSelected)
                    {
                        // Restore the old selections
                        foreach (DataGridViewCell cell in oldSelectedCells)
                        {
                            cell.Selected = true;
                        }
                    }
                }
            }

            // Clicking all four corners within a short time toggles debug mode
            int rectCorner = -1; // no corner
            // Each corner is a 40 by 40 pixel square; in a control under 80 pixels the squares
            // overlap and the later test wins.
            if ((e.X < 40) && (e.Y < 40))
                rectCorner = 0;
            if ((e.X < 40) && (e.Y > (this.Height - 40)))
                rectCorner = 1;
            if ((e.X > (this.Width - 40)) && (e.Y < 40))
                rectCorner = 2;
            if ((e.X > (this.Width - 40)) && (e.Y > (this.Height - 40)))
                rectCorner = 3;
            if (rectCorner < 0)
                return;
            // Example: corners clicked at 0 s, 2 s, 4 s and 6 s toggle on the last click; if the
            // first was at 0 s and the last at 8 s, the 8 s gap exceeds seven seconds and nothing
            // happens.
            debugModeTimeStamp[rectCorner] = DateTime.Now;
            foreach (var timeStamp in debugModeTimeStamp)
            {
                if (debugModeTimeStamp[rectCorner] - timeStamp > minimalTimeSpan)
                {
                    return;
                }
            }
            // The stamps are not reset, so another corner click within seven seconds of the other
            // three toggles again.
            this.DebugMode = !this.DebugMode;
        }

        private void DataGridViewOnCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Double-clicks on header cells have negative indexes and are ignored.
            if ((e.RowIndex < 0) || (e.ColumnIndex < 0))
            {
                return;
            }

            if (dataGridView.CurrentCell != null)
            {
                foreach (DataGridViewCell iCell in dataGridView.Rows[e.RowIndex].Cells)
                {
                    // Select all row cells (l.e., emulate click on row header)
                    iCell.Selected = true;
                }
            }
        }

        private ConsoleSelectionObject GetCellObject(DataGridViewCellMouseEventArgs e)
        {
            var messageColumn = dataGridView.Columns["Message"];

            // Only the Message column can hold a clickable link, and only for rows whose item has
            // a LogObject.
            if (messageColumn != null && e.RowIndex >= 0 && e.RowIndex < dataGridView.RowCount && messageColumn.Index == e.ColumnIndex)
            {
                var consoleObject = GetRowObject(e.RowIndex);
                if (consoleObject != null)
                {
                    // With Size.Empty the text is measured on one line; only a hit left of that
                    // width counts, so blank space right of a short message does not.
                    var msgWidth = TextRenderer.MeasureText(dataGridView[e.ColumnIndex, e.RowIndex].Value.ToString(),
                        dataGridView[e.ColumnIndex, e.RowIndex].Style.Font, Size.Empty, TextFormatFlags.NoPrefix).Width;
                    if (e.X < msgWidth)
                    {
                        return consoleObject;
                    }
                }
            }
            return null;
        }

        private void DataGridViewOnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var cellObject = GetCellObject(e);

            // Clicks on linked text do nothing unless someone handles LogItemSelected.
            if (cellObject != null && LogItemSelected != null)
            {
                LogItemSelected(this ,new LogObjectRequestEventArgs(cellObject));
            }
        }

        private void DataGridViewOnCellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Shows the hand cursor under the same condition as a click that raises
            // LogItemSelected.
            if (GetCellObject(e) != null && LogItemSelected != null)
            {
                this.Cursor = TallaRo.Studio.Cursors.Hand;
            }
            else
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void DataGridViewOnResize(object sender, EventArgs e)
        {
            try
            {
                // Finishes a scroll that dataGridView_RowsAdded couldn't do because no row was
                // displayed then.
                if (pendingAutoScroll)
                {
                    if (dataGridView.DisplayedRowCount(true) > 0)
                    {
                        if (dataGridView.RowCount > 0)
                        {
                            dataGridView.FirstDisplayedScrollingRowIndex = dataGridView.RowCount - 1;
                            // hack: AV prefers sometimes to display the .Value cells instead of .Count cells. Setting CurrentCell to .Message instead of another solves the problem.
                            dataGridView.CurrentCell = dataGridView.Rows[dataGridView.RowCount - 1].Cells["Message"];
                        }
                        dataGridView.ClearSelection();
                        pendingAutoScroll = false;
                    }
                }
                // Keeps the current row at the top after a resize and re-measures row heights,
                // since wrapped messages change height when the Message column width changes.
                if (dataGridView.CurrentRow != null)
                {
                    if (dataGridView.DisplayedRowCount(true) > 0)
                        dataGridView.FirstDisplayedScrollingRowIndex = dataGridView.CurrentRow.Index;

                    int height = dataGridView.Height;
                    int row = dataGridView.CurrentRow.Index;
                    // Resizes rows from the current row downward, then upward, until their heights
                    // use up the grid height. Example: height 200 and 20 px rows resize the
                    // current row and ten below it, ending at -20, so the upward loop does not
                    // run.
                    while (height >= 0 && row < dataGridView.Rows.Count)
                    {
                        dataGridView.AutoResizeRow(row);
                        height -= dataGridView.Rows[row].Height;
                        ++row;
                    }
                    row = dataGridView.CurrentRow.Index - 1;
                    while (height >= 0 && row >= 0)
                    {
                        dataGridView.AutoResizeRow(row);
                        height -= dataGridView.Rows[row].Height;
                        --row;
                    }
                }
            }
            catch
            { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Log.Instance outlives this control, so the handlers are removed to stop it from
                // calling into a disposed control or keeping it alive; the timer is stopped so no
                // tick touches the disposed grid.
                Log.Instance.Cleared -= Log_Cleared;
                Log.Instance.ItemAdded -= Log_ItemAdded;
                delayedRowsAdderTimer.Stop();
                delayedRowsAdderTimer.Dispose();
            }

            // The cached fonts were created by this control, so it disposes them and clears the
            // fields.
            if (disposing && (underlinedFont != null))
            {
                underlinedFont.Dispose();
                underlinedFont = null;
            }

            if (disposing && (boldFont != null))
            {
                boldFont.Dispose();
                boldFont = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

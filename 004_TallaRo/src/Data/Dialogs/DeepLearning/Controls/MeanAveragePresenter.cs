/*
 * Shows mean average precision per class in a docked grid, with one column for the selected image
 * and one for the whole set. ShowStatistics rebuilds every row from an
 * ObjectDetectionElementStatistics: a bold Average row first, then one row per given class name,
 * with fractions turned into percentages. The class column is hand-painted as a tinted label on a
 * light background, and a translucent overlay marks the control as disabled. Column widths scale
 * with the control width, and a narrow trailing column reserves room for the vertical scroll bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Colors;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    internal class MeanAveragePresenter : Control
    {
        /// <summary>
        /// Holds one class's two percentages; null means no result, which is shown as a dash.
        /// </summary>
        public class Score
        {
            public double? OverallValue { get; set; }
            public double? PerImageValue { get; set; }
        }
        private readonly DataGridView grid = new DataGridView();
        private readonly DataGridViewTextBoxColumn averageColumn;
        private readonly DataGridViewTextBoxColumn classColumn;
        private readonly DataGridViewTextBoxColumn currentColumn;
        private readonly DataGridViewTextBoxColumn lastColumn;

        private readonly Font boldFont;
        private Pen gridLinePen;

        public MeanAveragePresenter()
        {
            // Layout stays suspended while the grid and its columns are built and resumes at the
            // end of the constructor.
            SuspendLayout();

            ((System.ComponentModel.ISupportInitialize)(grid)).BeginInit();

            classColumn = new DataGridViewTextBoxColumn();
            currentColumn = new DataGridViewTextBoxColumn();
            averageColumn = new DataGridViewTextBoxColumn();
            lastColumn = new DataGridViewTextBoxColumn();

            this.classColumn.Frozen = true;
            this.classColumn.HeaderText = Translator.Tr("Class");
            this.classColumn.Name = "Class";
            this.classColumn.ReadOnly = true;
            this.classColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // These widths are base values that UpdateColumnsSize later scales by the control
            // width divided by 200.
            this.classColumn.Width = 80;
            this.currentColumn.HeaderText = Translator.Tr("Curr.") + " [%]";
            this.currentColumn.Name = "Image";
            this.currentColumn.ReadOnly = true;
            this.currentColumn.Width = 60;
            this.currentColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.currentColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.currentColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.currentColumn.ToolTipText = Translator.Tr("Value of mean average precision for selected image.");
            this.averageColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.averageColumn.HeaderText = Translator.Tr("All") + " [%]";
            this.averageColumn.Name = "WholeSet";
            this.averageColumn.ReadOnly = true;
            this.averageColumn.Width = 60;
            this.averageColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.averageColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.averageColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.averageColumn.ToolTipText = Translator.Tr("Average value of mean average precision for all images in this class.");
            // The trailing column starts at zero width and is only shown when UpdateColumnsSize
            // decides a vertical scroll bar may appear.
            this.lastColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.lastColumn.HeaderText = "";
            this.lastColumn.Name = "WholeSet";
            this.lastColumn.ReadOnly = true;
            this.lastColumn.Width = 0;
            this.lastColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.lastColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.grid.Columns.AddRange(
                this.classColumn,
                this.currentColumn,
                this.averageColumn,
                this.lastColumn);
            this.grid.MultiSelect = false;
            this.grid.ReadOnly = true;
            this.grid.RowHeadersVisible = false;
            this.grid.ScrollBars = ScrollBars.Vertical;
            this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Size = new System.Drawing.Size(95, 100);
            // Selection colors match the normal colors, so selecting a row does not change how it
            // looks.
            this.grid.DefaultCellStyle.SelectionBackColor = this.grid.DefaultCellStyle.BackColor;
            this.grid.DefaultCellStyle.SelectionForeColor = this.grid.DefaultCellStyle.ForeColor;
            this.grid.Dock = DockStyle.Fill;
            this.Controls.Add(this.grid);

            this.grid.ColumnHeadersHeight = HighDPIHelper.Rescale(this.grid.ColumnHeadersHeight);
            ((System.ComponentModel.ISupportInitialize)(grid)).EndInit();

            this.grid.Paint += GridOnPaint;
            this.grid.CellPainting += GridOnCellPainting;

            boldFont = new Font(DefaultFont, FontStyle.Bold);
            // The pen copies the grid line color so the hand-painted class cells get the same
            // borders as standard cells.
            gridLinePen = new Pen(this.grid.GridColor);
            Width = 100;
            Height = 100;
            ResumeLayout();
            PerformLayout();

        }

        /// <summary>
        /// Paints only the class-name cells of data rows, while header cells and other columns keep
        /// default painting. The cell is cleared to the light background, its right and bottom grid
        /// lines are redrawn, and the name is drawn over a rectangle filled with the cell's back
        /// color blended with white (factor 0.3). That back color is the class color set in
        /// ShowStatistics.
        /// </summary>
        private void GridOnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if(e.ColumnIndex != 0 || e.RowIndex < 0)
                return;

            using (SolidBrush brush = new SolidBrush(RGBColor.Blend(e.CellStyle.BackColor, Color.White, 0.3f)))
            {
                e.Graphics.FillRectangle(SystemBrushes.ControlLightLight, e.CellBounds);
                e.Graphics.DrawLine(gridLinePen,
                    e.CellBounds.Left, e.CellBounds.Bottom - 1,
                    e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                e.Graphics.DrawLine(gridLinePen,
                    e.CellBounds.Right - 1, e.CellBounds.Top,
                    e.CellBounds.Right - 1, e.CellBounds.Bottom);

                if (e.Value != null)
                {
                    string text = (string)e.Value;
                    SizeF size = e.Graphics.MeasureString(text, e.CellStyle.Font);
                    // Centers the measured text vertically: a 20-pixel cell with 13-pixel text
                    // gives (int)7.0 = 7, then 7 / 2 = 3 by integer division.
                    int y = (int)(e.CellBounds.Height - size.Height) / 2;
                    RectangleF rect = new RectangleF(3 + e.CellBounds.X, y + e.CellBounds.Y, size.Width, size.Height);

                    e.Graphics.FillRectangle(brush, rect);
                    e.Graphics.DrawString(text, e.CellStyle.Font, Brushes.Black, rect);
                }

                // Marking the event handled stops the grid from painting its default content over
                // this cell.
                e.Handled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            boldFont?.Dispose();
            gridLinePen?.Dispose();
        }


        /// <summary>
        /// The grid fills the whole control, so the disabled look is drawn over it as a
        /// semi-transparent layer of the control color (alpha 140 of 255).
        /// </summary>
        private void GridOnPaint(object sender, PaintEventArgs e)
        {
            if (!Enabled)
            {
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(140, SystemColors.Control)))
                {
                    e.Graphics.FillRectangle(brush, grid.Bounds);
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid from scratch, and only names in classes get rows, so results for any
        /// other class are ignored. Values are fractions scaled to percent with one decimal, so
        /// 0.8734 shows as 87.3, and a missing value shows as a dash.
        /// </summary>
        public void ShowStatistics(ObjectDetectionElementStatistics stat, List<string> classes)
        {
            Dictionary<string, Score> scores = new Dictionary<string, Score>();
            grid.Rows.Clear();
            // The summary row is added first so it stays at the top, with dashes until a mean
            // value is found.
            var average = grid.Rows[grid.Rows.Add()];
            average.Cells[0].Value = Translator.Tr("Average");
            average.Cells[0].ToolTipText = Translator.Tr("Average");
            average.Cells[1].Value = "-";
            average.Cells[2].Value = "-";
            average.Cells[0].Style.Font = boldFont;
            average.Cells[1].Style.Font = boldFont;
            average.Cells[2].Style.Font = boldFont;
            var overallResult = stat.OverallAveragePrecisionResults;
            var perImageResults = stat.AveragePrecisionResults;
            foreach (var className in classes)
            {
                // A duplicate class name reuses the same entry, so it yields a single row.
                scores[className] = new Score();
            }

            // Overall results fill the All column, index 2.
            if (overallResult?.PerClassAveragePrecision != null)
            {
                foreach (var pair in overallResult.PerClassAveragePrecision)
                {
                    if (scores.ContainsKey(pair.Class))
                        scores[pair.Class].OverallValue = pair.Value * 100.0;
                }

                if (!overallResult.MeanAveragePrecision.HasValue)
                {
                    average.Cells[2].Value = "-";
                }
                else
                    average.Cells[2].Value = (overallResult.MeanAveragePrecision.Value * 100.0).ToString("F1");
            }

            // Per-image results fill the Curr. column, index 1.
            if (perImageResults?.PerClassAveragePrecision != null)
            {
                foreach (var pair in perImageResults.PerClassAveragePrecision)
                {
                    if (scores.ContainsKey(pair.Class))
                        scores[pair.Class].PerImageValue = pair.Value * 100.0;
                }

                if (perImageResults.MeanAveragePrecision.HasValue)
                    average.Cells[1].Value = ((perImageResults.MeanAveragePrecision * 100).Value).ToString("F1");
                else
                {
                    average.Cells[1].Value = "-";
                }
            }

            foreach (var className in scores.Keys)
            {
                DataGridViewRow row = grid.Rows[grid.Rows.Add()];
                var score = scores[className];
                row.Cells[0].Value = className;
                row.Cells[0].ToolTipText = className;
                // A matching training class supplies the back color that GridOnCellPainting blends
                // into the name label; without one, the default back color is used.
                TrainingClass trainingClass = stat.Classes.FirstOrDefault(c => c.Name == className);
                if (trainingClass != null)
                {
                    row.Cells[0].Style.BackColor = trainingClass.AsColor;
                }
                row.Cells[1].Value = score.PerImageValue?.ToString("F1") ?? "-";
                row.Cells[2].Value = score.OverallValue?.ToString("F1") ?? "-";
            }

            UpdateColumnsSize();
        }

        public void Clear()
        {
            grid.Rows.Clear();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateColumnsSize();
        }

        /// <summary>
        /// Scales the base widths 80, 60 and 60 by the width left after the scroll bar allowance,
        /// divided by 200. The allowance is applied when a visible vertical scroll bar is found or
        /// when the rows may not fit, using rowsDisplayed as the number of rows that fit in the
        /// height plus one. Example: width 216 with a rescaled allowance of 16 gives a ratio of
        /// 1.0, so the columns are 80, 60, 60 and a 16-pixel last column.
        /// </summary>
        private void UpdateColumnsSize()
        {
            int widthOffset = 0;
            int rowsDisplayed = Height / grid.RowTemplate.Height + 1;
            var firstOrDefault = grid.Controls.OfType<VScrollBar>()?.FirstOrDefault();
            if (firstOrDefault?.Visible == true || rowsDisplayed <= grid.RowCount)
            {
                widthOffset = HighDPIHelper.Rescale(16);
                lastColumn.Visible = true;
            }
            else
            {
                lastColumn.Visible = false;
            }

            float ratio = (Width - widthOffset) / 200.0f;
            classColumn.Width = (int) (80f * ratio);
            currentColumn.Width = (int) (60f * ratio);
            averageColumn.Width = (int) (60f * ratio);
            lastColumn.Width = widthOffset;
        }
    }
}

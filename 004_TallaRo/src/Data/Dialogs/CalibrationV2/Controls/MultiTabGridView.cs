using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BravaRex;
using Size = System.Drawing.Size;

namespace TallaRo.Data.Dialogs.CalibrationV2.Controls
{
    /// <summary>
    /// Point tables of the world transform page, one tab a grid. Each row is a calibration point:
    /// image X, image Y, world X, world Y and its reprojection error. The grids keep the points;
    /// the tables show them and take the user's edits.
    /// </summary>
    public class MultiTabGridView : UserControl
    {
        private const int ImageXColumn = 0, ImageYColumn = 1, WorldXColumn = 2, WorldYColumn = 3, ErrorColumn = 4;

        /// <summary>
        /// One calibration point; a world point or source that is not known is null.
        /// </summary>
        public class GridPoint
        {
            public Point2D ImagePoint { get; set; }
            public Point2D? WorldPoint { get; set; }
            public EditSource? Source { get; set; }
        }

        /// <summary>
        /// A point as the page draws it: labeled ones have a world point, selected ones are
        /// selected in the table.
        /// </summary>
        public class DrawingPoint
        {
            public PointF Point { get; set; }
            public bool Labeled { get; set; }
            public bool Selected { get; set; }
        }

        /// <summary>
        /// One grid: its points, their errors and the table showing them.
        /// </summary>
        public class GridHandler : IComparable, IDisposable
        {
            private readonly List<GridPoint> points = new List<GridPoint>();
            private readonly List<float?> errors = new List<float?>();
            private string text = string.Empty;
            internal MultiTabGridView Owner;
            internal readonly TabPage Page = new TabPage();
            internal readonly DataGridView Table = new DataGridView();

            public GridHandler()
            {
                Table.Dock = DockStyle.Fill;
                Table.AllowUserToDeleteRows = false;
                Table.AllowUserToResizeRows = false;
                Table.RowHeadersVisible = false;
                Table.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                Table.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                foreach (var header in new[] { "Image X", "Image Y", "World X", "World Y", "Error" })
                    Table.Columns.Add(header.Replace(" ", ""), Translator.Tr(header));
                Table.Columns[ErrorColumn].ReadOnly = true;
                Table.CellEndEdit += Table_CellEndEdit;
                Table.SelectionChanged += (sender, args) => Owner?.OnGridRowSelectionChanged();
                Page.Controls.Add(Table);
            }

            public string Text
            {
                get { return text; }
                set
                {
                    text = value;
                    Page.Text = value;
                }
            }

            public virtual bool CanBeRemoved => true;

            public int PointsCount => points.Count;
            public bool IsEmpty => points.Count == 0;

            /// <summary>
            /// Appends the point and returns its row index.
            /// </summary>
            public virtual int AddNewPoint(GridPoint point)
            {
                points.Add(point);
                errors.Add(null);
                Table.Rows.Add(RowValues(points.Count - 1));
                return points.Count - 1;
            }

            /// <summary>
            /// The points in row order; with onlyComplete, the rows that have no world point are
            /// left out.
            /// </summary>
            public List<GridPoint> GetGridPoints(bool onlyComplete)
            {
                return points.Where(p => !onlyComplete || p.WorldPoint.HasValue).ToList();
            }

            public List<DrawingPoint> GetDrawingPoints(bool labeledMode)
            {
                var selected = new HashSet<int>(Table.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index));
                return points.Select((p, i) => new DrawingPoint
                {
                    Point = new PointF(p.ImagePoint.X, p.ImagePoint.Y),
                    Labeled = labeledMode && p.WorldPoint.HasValue,
                    Selected = selected.Contains(i)
                }).ToList();
            }

            /// <summary>
            /// Whether a point lies within half a pixel of the given image point.
            /// </summary>
            public bool ContainsPoint(PointF imagePoint)
            {
                return points.Any(p => Math.Abs(p.ImagePoint.X - imagePoint.X) < 0.5f && Math.Abs(p.ImagePoint.Y - imagePoint.Y) < 0.5f);
            }

            public void UpdateImagePoint(int index, Point2D imagePoint)
            {
                points[index].ImagePoint = imagePoint;
                SetRow(index);
            }

            public void StartEditing(int row, int column)
            {
                if (row < 0 || row >= Table.Rows.Count)
                    return;
                Table.CurrentCell = Table.Rows[row].Cells[column];
                Table.BeginEdit(true);
            }

            public void SelectGridRows(List<bool> selection)
            {
                Table.ClearSelection();
                for (int i = 0; i < selection.Count && i < Table.Rows.Count; i++)
                    Table.Rows[i].Selected = selection[i];
            }

            /// <summary>
            /// Removes the selected rows; the owner hears their indexes from the last to the first,
            /// or that all rows went.
            /// </summary>
            public void DeleteSelectedRows()
            {
                var indexes = Table.SelectedRows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Index).OrderByDescending(i => i).ToList();
                if (indexes.Count == 0)
                    return;
                if (indexes.Count == points.Count)
                {
                    Clear();
                    return;
                }
                RemoveRows(indexes);
                Owner?.OnRowsDeleted(this, indexes);
            }

            internal void RemoveRows(IEnumerable<int> descendingIndexes)
            {
                foreach (int i in descendingIndexes)
                {
                    points.RemoveAt(i);
                    errors.RemoveAt(i);
                    Table.Rows.RemoveAt(i);
                }
            }

            public void Clear()
            {
                points.Clear();
                errors.Clear();
                Table.Rows.Clear();
                Owner?.OnAllRowsDeleted(this);
            }

            public void Show()
            {
                Owner?.ShowGrid(this);
            }

            /// <summary>
            /// The error of each row is the length of its reprojection error segment.
            /// </summary>
            public void UpdateErrorColumn(List<Segment2D> segments)
            {
                for (int i = 0; i < errors.Count; i++)
                {
                    errors[i] = i < segments.Count
                        ? (float?)Math.Sqrt(Math.Pow(segments[i].Point2.X - segments[i].Point1.X, 2) + Math.Pow(segments[i].Point2.Y - segments[i].Point1.Y, 2))
                        : null;
                    SetRow(i);
                }
            }

            public void ResetErrorColumn()
            {
                for (int i = 0; i < errors.Count; i++)
                {
                    errors[i] = null;
                    SetRow(i);
                }
            }

            /// <summary>
            /// Whether a row of the table holds a value that is not a number, or only one of the
            /// two coordinates of a point.
            /// </summary>
            internal bool ContainsInvalidEntries()
            {
                foreach (DataGridViewRow row in Table.Rows)
                {
                    if (row.IsNewRow)
                        continue;
                    if (!TryReadRow(row, out _))
                        return true;
                }
                return false;
            }

            public virtual int CompareTo(object obj)
            {
                return 0;
            }

            public virtual void Dispose()
            {
                Table.Dispose();
                Page.Dispose();
            }

            private object[] RowValues(int index)
            {
                var p = points[index];
                return new object[]
                {
                    Format(p.ImagePoint.X), Format(p.ImagePoint.Y),
                    p.WorldPoint.HasValue ? Format(p.WorldPoint.Value.X) : "",
                    p.WorldPoint.HasValue ? Format(p.WorldPoint.Value.Y) : "",
                    errors[index].HasValue ? Format(errors[index].Value) : ""
                };
            }

            private void SetRow(int index)
            {
                if (index < Table.Rows.Count && !Table.Rows[index].IsNewRow)
                    Table.Rows[index].SetValues(RowValues(index));
            }

            private static string Format(float value)
            {
                return value.ToString("0.###", CultureInfo.InvariantCulture);
            }

            private static bool TryParse(object cell, out float? value)
            {
                value = null;
                string s = Convert.ToString(cell, CultureInfo.InvariantCulture)?.Trim();
                if (string.IsNullOrEmpty(s))
                    return true;
                if (float.TryParse(s.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
                {
                    value = v;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// A row reads as a point when its image coordinates are numbers and its world
            /// coordinates are both numbers or both empty.
            /// </summary>
            private static bool TryReadRow(DataGridViewRow row, out GridPoint point)
            {
                point = null;
                if (!TryParse(row.Cells[ImageXColumn].Value, out var ix) || !TryParse(row.Cells[ImageYColumn].Value, out var iy) ||
                    !TryParse(row.Cells[WorldXColumn].Value, out var wx) || !TryParse(row.Cells[WorldYColumn].Value, out var wy))
                    return false;
                if (!ix.HasValue || !iy.HasValue || wx.HasValue != wy.HasValue)
                    return false;
                point = new GridPoint
                {
                    ImagePoint = new Point2D(ix.Value, iy.Value),
                    WorldPoint = wx.HasValue ? new Point2D(wx.Value, wy.Value) : null
                };
                return true;
            }

            /// <summary>
            /// A valid edit updates the point, marking it the user's; a typed new row becomes a new
            /// point.
            /// </summary>
            private void Table_CellEndEdit(object sender, DataGridViewCellEventArgs e)
            {
                var row = Table.Rows[e.RowIndex];
                if (!TryReadRow(row, out var point))
                    return;
                point.Source = EditSource.User;
                if (e.RowIndex < points.Count)
                {
                    points[e.RowIndex] = point;
                    Owner?.OnCellEndEdit(this);
                }
                else
                {
                    points.Add(point);
                    errors.Add(null);
                    Owner?.OnRowsAdded(this);
                }
            }
        }

        private readonly TabControl tabs = new TabControl();
        private readonly Button addTabButton = new Button();
        private readonly Button removeTabButton = new Button();
        private readonly List<GridHandler> grids = new List<GridHandler>();
        private int drawingSuspended;
        private bool allowUserToAddRows;
        private bool isReadonly;

        public event Action GridRowSelectionChanged;
        public event Action<GridHandler> TabSelectedIndexChanged;
        public event Action<GridHandler, IEnumerable<int>> RowsDeleted;
        public event Action<GridHandler> AllRowsDeleted;
        public event Action TabAdded;
        public event Action<GridHandler> TabDeleted;
        public event Action<GridHandler> GridOnCellEndEdit;
        public event Action<GridHandler> GridOnRowsAdded;

        public MultiTabGridView()
        {
            tabs.Dock = DockStyle.Fill;
            tabs.SelectedIndexChanged += (sender, args) =>
            {
                if (SelectedGrid != null)
                    TabSelectedIndexChanged?.Invoke(SelectedGrid);
            };
            addTabButton.Text = "+";
            addTabButton.Size = new Size(22, 22);
            addTabButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            addTabButton.Click += (sender, args) => TabAdded?.Invoke();
            removeTabButton.Text = "-";
            removeTabButton.Size = new Size(22, 22);
            removeTabButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            removeTabButton.Click += (sender, args) => RemoveSelectedGrid();
            Controls.Add(addTabButton);
            Controls.Add(removeTabButton);
            Controls.Add(tabs);
            IsCreatingTabsAllowed = false;
            UpdateLayout();
        }

        public List<GridHandler> Grids => grids;

        public GridHandler SelectedGrid
        {
            get
            {
                int index = tabs.SelectedIndex;
                return index >= 0 && index < grids.Count ? grids[index] : null;
            }
        }

        public int SelectedTabIndex
        {
            get { return tabs.SelectedIndex; }
            set
            {
                if (value >= 0 && value < tabs.TabPages.Count)
                    tabs.SelectedIndex = value;
            }
        }

        public bool AllowUserToAddRows
        {
            get { return allowUserToAddRows; }
            set
            {
                allowUserToAddRows = value;
                foreach (var grid in grids)
                    grid.Table.AllowUserToAddRows = value && !isReadonly;
            }
        }

        public bool IsReadonly
        {
            get { return isReadonly; }
            set
            {
                isReadonly = value;
                foreach (var grid in grids)
                {
                    grid.Table.ReadOnly = value;
                    grid.Table.AllowUserToAddRows = allowUserToAddRows && !value;
                }
            }
        }

        /// <summary>
        /// Only the world coordinates can be edited.
        /// </summary>
        public bool IsOnlyPartiallyEditable { get; set; }

        public bool IsCreatingTabsAllowed
        {
            get { return addTabButton.Visible; }
            set
            {
                addTabButton.Visible = value;
                removeTabButton.Visible = value;
            }
        }

        /// <summary>
        /// Adds the grid as the last tab.
        /// </summary>
        public void CreateGrid(GridHandler grid)
        {
            grid.Owner = this;
            grid.Table.ReadOnly = isReadonly;
            grid.Table.AllowUserToAddRows = allowUserToAddRows && !isReadonly;
            grid.Table.Columns[ImageXColumn].ReadOnly = IsOnlyPartiallyEditable;
            grid.Table.Columns[ImageYColumn].ReadOnly = IsOnlyPartiallyEditable;
            grids.Add(grid);
            tabs.TabPages.Add(grid.Page);
        }

        public void DeleteGrid(GridHandler grid)
        {
            int index = grids.IndexOf(grid);
            if (index < 0)
                return;
            grids.RemoveAt(index);
            tabs.TabPages.Remove(grid.Page);
            grid.Dispose();
        }

        public void ClearGrids()
        {
            foreach (var grid in grids.ToList())
                DeleteGrid(grid);
        }

        public void ShowGrid(GridHandler grid)
        {
            int index = grids.IndexOf(grid);
            if (index >= 0)
                tabs.SelectedIndex = index;
        }

        /// <summary>
        /// Orders the tabs by the grids' own order, keeping the selected grid selected.
        /// </summary>
        public void SortPages()
        {
            var selected = SelectedGrid;
            var sorted = grids.OrderBy(g => g, Comparer<GridHandler>.Create((a, b) => a.CompareTo(b))).ToList();
            grids.Clear();
            grids.AddRange(sorted);
            tabs.TabPages.Clear();
            foreach (var grid in grids)
                tabs.TabPages.Add(grid.Page);
            if (selected != null)
                ShowGrid(selected);
        }

        public bool ContainsInvalidEntries()
        {
            return grids.Any(g => g.ContainsInvalidEntries());
        }

        public void UpdateLayout()
        {
            removeTabButton.Location = new Point(Width - removeTabButton.Width - 2, 0);
            addTabButton.Location = new Point(removeTabButton.Left - addTabButton.Width - 2, 0);
            addTabButton.BringToFront();
            removeTabButton.BringToFront();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateLayout();
        }

        public void SuspendDrawing()
        {
            if (drawingSuspended++ == 0)
                SuspendLayout();
        }

        public void ResumeDrawing()
        {
            if (drawingSuspended > 0 && --drawingSuspended == 0)
                ResumeLayout();
        }

        public void ResumeDrawingAndInvalidate()
        {
            ResumeDrawing();
            Invalidate(true);
        }

        private void RemoveSelectedGrid()
        {
            var grid = SelectedGrid;
            if (grid == null || !grid.CanBeRemoved)
                return;
            DeleteGrid(grid);
            TabDeleted?.Invoke(grid);
        }

        internal void OnGridRowSelectionChanged()
        {
            GridRowSelectionChanged?.Invoke();
        }

        internal void OnRowsDeleted(GridHandler grid, IEnumerable<int> indexes)
        {
            RowsDeleted?.Invoke(grid, indexes);
        }

        internal void OnAllRowsDeleted(GridHandler grid)
        {
            AllRowsDeleted?.Invoke(grid);
        }

        internal void OnCellEndEdit(GridHandler grid)
        {
            GridOnCellEndEdit?.Invoke(grid);
        }

        internal void OnRowsAdded(GridHandler grid)
        {
            GridOnRowsAdded?.Invoke(grid);
        }
    }
}

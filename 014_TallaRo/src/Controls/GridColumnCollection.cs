using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TallaRo.Controls
{
    /// <summary>
    /// Columns of a <see cref="Grid"/> in display order.
    /// </summary>
    public class GridColumnCollection : System.Windows.Forms.BaseCollection, IList<IGridColumn>
    {
        private readonly List<IGridColumn> columns = new List<IGridColumn>();

        /// <summary>
        /// Statistics columns that ShowStatisticsColumns = false hid, shown again when it turns
        /// true; columns the user hid stay hidden.
        /// </summary>
        private readonly HashSet<IGridColumn> hiddenStatisticsColumns = new HashSet<IGridColumn>();
        private bool showStatisticsColumns = true;

        public event EventHandler Changed;
        public event EventHandler<GridColumnEventArgs> ColumnAdded;
        public event EventHandler<GridColumnEventArgs> ColumnRemoving;

        public IGridColumn this[int index]
        {
            get { return columns[index]; }
            set
            {
                if (columns[index] != value)
                {
                    OnColumnRemoving(columns[index]);
                    columns[index] = value;
                    OnColumnAdded(value);
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Whether columns with <see cref="ColumnContentType.Statistics"/> content are shown.
        /// </summary>
        public bool ShowStatisticsColumns
        {
            get { return showStatisticsColumns; }
            set
            {
                if (showStatisticsColumns != value)
                {
                    showStatisticsColumns = value;
                    if (value)
                    {
                        foreach (IGridColumn column in hiddenStatisticsColumns)
                            column.Visible = true;
                        hiddenStatisticsColumns.Clear();
                    }
                    else
                    {
                        foreach (IGridColumn column in columns)
                            HideStatisticsColumn(column);
                    }
                    OnChanged();
                }
            }
        }

        private void HideStatisticsColumn(IGridColumn column)
        {
            if ((column.ContentType & ColumnContentType.Statistics) != 0 && column.Visible)
            {
                column.Visible = false;
                hiddenStatisticsColumns.Add(column);
            }
        }

        public override int Count => columns.Count;

        protected override ArrayList List => new ArrayList(columns);

        bool ICollection<IGridColumn>.IsReadOnly => IsReadOnly;

        public int IndexOf(IGridColumn item) => columns.IndexOf(item);

        public bool Contains(IGridColumn item) => columns.Contains(item);

        public void CopyTo(IGridColumn[] array, int arrayIndex) => columns.CopyTo(array, arrayIndex);

        public void Add(IGridColumn item)
        {
            columns.Add(item);
            OnColumnAdded(item);
            OnChanged();
        }

        public void AddRange(params IGridColumn[] items)
        {
            columns.AddRange(items);
            foreach (IGridColumn item in items)
                OnColumnAdded(item);
            OnChanged();
        }

        public void Insert(int index, IGridColumn item)
        {
            columns.Insert(index, item);
            OnColumnAdded(item);
            OnChanged();
        }

        public bool Remove(IGridColumn item)
        {
            if (!columns.Contains(item))
                return false;
            OnColumnRemoving(item);
            columns.Remove(item);
            OnChanged();
            return true;
        }

        public void RemoveAt(int index)
        {
            OnColumnRemoving(columns[index]);
            columns.RemoveAt(index);
            OnChanged();
        }

        public void Clear()
        {
            if (columns.Count == 0)
                return;
            foreach (IGridColumn column in columns.ToList())
                OnColumnRemoving(column);
            columns.Clear();
            OnChanged();
        }

        /// <summary>
        /// Applies a saved layout: the named columns take its order, visibility and width; columns
        /// it does not name keep their state and follow them.
        /// </summary>
        public void LoadLayout(GridColumnsLayout layout)
        {
            if (layout.Columns == null)
                return;
            int position = 0;
            foreach (GridColumnLayout columnLayout in layout.Columns)
            {
                IGridColumn column = columns.FirstOrDefault(c => c.Name == columnLayout.Name);
                if (column == null)
                    continue;
                column.Visible = columnLayout.Visible;
                column.Width = columnLayout.Width;
                columns.Remove(column);
                columns.Insert(position++, column);
            }
            OnChanged();
        }

        public GridColumnsLayout SaveLayout()
        {
            return new GridColumnsLayout
            {
                Columns = columns.Select(c => new GridColumnLayout { Name = c.Name, Visible = c.Visible, Width = c.Width }).ToList()
            };
        }

        IEnumerator<IGridColumn> IEnumerable<IGridColumn>.GetEnumerator() => columns.GetEnumerator();

        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        private void OnColumnAdded(IGridColumn column)
        {
            if (!showStatisticsColumns)
                HideStatisticsColumn(column);
            ColumnAdded?.Invoke(this, new GridColumnEventArgs(column));
        }

        private void OnColumnRemoving(IGridColumn column)
        {
            hiddenStatisticsColumns.Remove(column);
            ColumnRemoving?.Invoke(this, new GridColumnEventArgs(column));
        }
    }
}

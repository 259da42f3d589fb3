/*
 * Keeps the grid's rows in a list and reports each change through events. RowAdded fires for each
 * inserted row, RowRemoving fires before a row leaves, and Changed fires once after the operation.
 * Subscribers therefore still find a removed row in the list, and AddRange raises only one Changed
 * for the whole batch. The BaseCollection side is served from a fresh copy of the list, so changes
 * made through it do not reach the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Controls
{
	public class GridRowEventArgs : EventArgs
	{
		public IGridRow Row { get; private set; }

		internal GridRowEventArgs(IGridRow row)
		{
			Row = row;
		}
	}

	/// <summary>
	/// Contains collection of rows of grid.
	/// One row is of <see cref="IGridRow"/> type.
	/// </summary>
	public class GridRowCollection : System.Windows.Forms.BaseCollection, IList<IGridRow>
	{
		List<IGridRow> rows;

		public IGridRow this[int index]
		{
			get { return rows[index]; }
			set
			{
				// Assigning the same reference does nothing. A replacement fires Changed but
				// neither RowAdded nor RowRemoving.
				if (rows[index] != value)
				{
					rows[index] = value;
					OnChanged();
				}
			}
		}

		public int IndexOf(IGridRow item)
		{
			return rows.IndexOf(item);
		}

		public void Insert(int index, IGridRow item)
		{
			rows.Insert(index, item);
			OnRowAdded(item);
			OnChanged();
		}

		public void RemoveAt(int index)
		{
			OnRowRemoving(rows[index]);
			rows.RemoveAt(index);
			OnChanged();
		}

		public event EventHandler Changed;
		public event EventHandler<GridRowEventArgs> RowAdded;
		public event EventHandler<GridRowEventArgs> RowRemoving;

		public void Add(IGridRow item)
		{
			rows.Add(item);
			OnRowAdded(item);
			OnChanged();
		}

		public void AddRange(IGridRow[] items)
		{
			rows.AddRange(items);
			foreach (var item in items)
				OnRowAdded(item);
			OnChanged();
		}

		public void Clear()
		{
			// The early return means Clear raises Changed only when something was actually
			// removed.
			if (rows.Count == 0)
				return;
			foreach (var row in rows)
				OnRowRemoving(row);
			rows.Clear();
			OnChanged();
		}

		public bool Contains(IGridRow item)
		{
			return rows.Contains(item);
		}

		public void CopyTo(IGridRow[] array, int arrayIndex)
		{
			rows.CopyTo(array, arrayIndex);
		}

		public bool Remove(IGridRow item)
		{
			// RowRemoving is raised before the lookup, so it fires for an absent item too. Changed
			// and a true result follow only on an actual removal.
			OnRowRemoving(item);
			if (rows.Remove(item))
			{
				OnChanged();
				return true;
			}
			else
				return false;
		}

		IEnumerator<IGridRow> IEnumerable<IGridRow>.GetEnumerator()
		{
			return rows.GetEnumerator();
		}

		public override int Count
		{
			get { return rows.Count; }
		}

		protected override ArrayList List
		{
			get
			{
				return new ArrayList(rows);
			}
		}

		void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		void OnRowAdded(IGridRow row)
		{
			RowAdded?.Invoke(this, new GridRowEventArgs(row));
		}

		void OnRowRemoving(IGridRow row)
		{
			RowRemoving?.Invoke(this, new GridRowEventArgs(row));
		}

		public GridRowCollection()
		{
			rows = new List<IGridRow>();
		}

		#region IList<IGridRow> members

		bool ICollection<IGridRow>.IsReadOnly
		{
			get
			{
				return IsReadOnly;
			}
		}
		#endregion
	}
}

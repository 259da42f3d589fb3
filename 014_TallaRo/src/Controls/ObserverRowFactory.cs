/*
 * Turns observers into grid rows through an enumerator supplied by subclasses, filtered by the
 * collapse state kept here. collapseChangedRows holds only rows whose expanded state differs from
 * their default, and CollapseRow and ExpandRow add or remove entries to keep it that way.
 * GetRowCount and CreateRows each wrap a fresh enumerator in a CollapsableRowEnumerator that
 * shares this set, so the count and the created rows follow the same rule. CreateRows streams rows
 * from a start index and rebuilds parent links with a stack.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using TallaRo.Results;

namespace TallaRo.Controls
{
    public abstract class ObserverRowFactory
    {
        private bool freezeArrayItems;

        public event EventHandler Changed;
        public event EventHandler FreezeArrayItemsChanged;

        /// <summary>
        /// Raises FreezeArrayItemsChanged only on an actual change; later CreateRows calls use the
        /// flag to mark array-element rows as dirty.
        /// </summary>
        public bool FreezeArrayItems
        {
            get => freezeArrayItems;
            set
            {
                if (freezeArrayItems != value)
                {
                    freezeArrayItems = value;
                    OnFreezeArrayItemsChanged();
                }
            }
        }

        public abstract IRowEntryEnumerator GetRowEntryEnumerator(IEnumerable<IObserver> observables);

        private void OnFreezeArrayItemsChanged() => FreezeArrayItemsChanged?.Invoke(this, EventArgs.Empty);

        public void RemoveCollapsedEntries(Predicate<RowEntry> predicate)
        {
            collapseChangedRows.RemoveWhere(predicate);
        }

        public void CollapseRow(IGridRow row)
        {
            CollapseRow(row.RowDescription);
        }

        /// <summary>
        /// Empty entries are ignored. For a row collapsed by default, collapsing removes its
        /// override; for a row expanded by default, collapsing records it.
        /// </summary>
        public void CollapseRow(RowEntry rowEntry)
        {
            if (!rowEntry.IsEmpty)
            {
                if (rowEntry.CollapsedByDefault)
                    collapseChangedRows.Remove(rowEntry);
                else
                    collapseChangedRows.Add(rowEntry);
            }
        }

        public void ExpandRow(IGridRow row)
        {
            ExpandRow(row.RowDescription);
        }

        /// <summary>
        /// The reverse of CollapseRow: the set holds the row only when the requested state differs
        /// from its default.
        /// </summary>
        public void ExpandRow(RowEntry rowEntry)
        {
            if (!rowEntry.IsEmpty)
            {
                if (rowEntry.CollapsedByDefault)
                    collapseChangedRows.Add(rowEntry);
                else
                    collapseChangedRows.Remove(rowEntry);
            }
        }

        /// <summary>
        /// Returns 0 without asking the subclass for an enumerator when there are no observers;
        /// otherwise counts the visible rows.
        /// </summary>
        public int GetRowCount(IEnumerable<IObserver> observables)
        {
            if (!observables.Any())
                return 0;

            using (var enumerator = new CollapsableRowEnumerator(GetRowEntryEnumerator(observables), this.collapseChangedRows))
                return enumerator.SkipAll();
        }

        public IEnumerable<IGridRow> CreateRows(IEnumerable<IObserver> observables, int startIndex, int count)
        {
            if (!observables.Any())
                yield break;

            // Holds the chain of ancestors of the current row, deepest on top.
            var parentRows = new Stack<IExpandableGridRow>();
            int index = 0;
            using (var enumerator = new CollapsableRowEnumerator(GetRowEntryEnumerator(observables), collapseChangedRows))
            {
                // Rows before startIndex are passed over without building row objects, so the
                // stack starts empty and the first rows returned get no ParentRow from it.
                enumerator.Skip(startIndex);
                while (enumerator.MoveNext())
                {
                    // Pops every ancestor whose level is not below the current row's level, so the
                    // top of the stack ends up as the nearest shallower row. For example, going
                    // from a level-2 row to a level-1 row pops the level-2 row and the previous
                    // level-1 row, leaving the level-0 parent.
                    while (parentRows.Count > 0)
                    {
                        if (enumerator.CurrentLevel == 0 && parentRows.Peek() is GridCategoryRow)
                            parentRows.Pop();
                        else if ((parentRows.Peek() as GridObjectRow).Level < enumerator.CurrentLevel)
                            break;
                        else
                            parentRows.Pop();
                    }

                    GridObjectRow row;
                    // A top-level entry that has a name but no observer becomes a category header.
                    if (enumerator.Current.Observer == null && enumerator.CurrentLevel == 0 && !string.IsNullOrEmpty(enumerator.Current.Name))
                    {
                        row = new GridCategoryRow(enumerator.Current.Name) { RowDescription = enumerator.Current };
                    }
                    else
                    {
                        row = new GridObjectRow(enumerator.Current, enumerator.CurrentDataTypeName);

                        // Sólo se permite desbordamiento en el caso de que el registro no sea un valor, un producto o una matriz
                        if (enumerator.CurrentLevel == 0)
                            row.CanOverflowRequested += column => true;
                    }

                    row.Level = enumerator.CurrentLevel;
                    if (parentRows.Count > 0)
                    {
                        row.ParentRow = parentRows.Peek();
                        // A parent with a child being listed is shown as expanded.
                        if (row.ParentRow is IExpandableGridRow expandableParentRow)
                            expandableParentRow.Expanded = true;
                    }
                    row.CanExpand = enumerator.CanMoveDescendant;
                    // Array-element rows are marked dirty only while FreezeArrayItems is set.
                    row.IsDirty = FreezeArrayItems && enumerator.Current.IsArrayElement;

                    if (enumerator.Current.Observer != null)
                    {
                        // Invalid observers are shown in red, which takes precedence over gray for
                        // hidden ones.
                        if (!enumerator.Current.Observer.IsValid)
                            row.ForeColor = Color.Red;
                        else if (enumerator.Current.Observer.IsHidden)
                            row.ForeColor = Color.Gray;
                    }

                    parentRows.Push(row);
                    yield return row;

                    if (++index > count)
                        yield break;
                }
            }
        }

        protected virtual void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        readonly HashSet<RowEntry> collapseChangedRows = new HashSet<RowEntry>();
    }
}

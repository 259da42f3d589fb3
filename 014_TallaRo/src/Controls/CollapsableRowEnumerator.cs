/*
 * Wraps a row enumerator so that rows hidden under collapsed nodes are skipped, while level, type
 * name and sibling moves pass straight through. A row counts as collapsed when its membership in
 * the shared collapseStates set flips its CollapsedByDefault flag, so the set only needs to hold
 * rows whose state differs from their default. MoveNext and Skip both start the inner enumerator
 * on their first call. After that they jump over collapsed subtrees and over runs of array
 * elements instead of visiting each row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TallaRo.Controls
{
    [DebuggerDisplay("{Current}")]
    class CollapsableRowEnumerator : IRowEntryEnumerator
    {
        private readonly IRowEntryEnumerator mainEnumerator;
        private readonly ISet<RowEntry> collapseStates;

        /// <summary>
        /// Cuando <see langword="true"/>, el enumerador principal ya ha sido inicializado con una llamada a 
        /// <see cref="MoveNext()"/>.
        /// </summary>
        private bool isMoved;

        public CollapsableRowEnumerator(IRowEntryEnumerator mainEnumerator, ISet<RowEntry> collapseStates)
        {
            this.mainEnumerator = mainEnumerator;
            this.collapseStates = collapseStates;
            this.isMoved = false;
        }

        public RowEntry Current => this.mainEnumerator.Current;

        private bool IsRowCollapsed(RowEntry rowEntry)
        {
            var expanded = collapseStates.Contains(rowEntry);
            // Cases: collapsed by default and absent from the set is collapsed; collapsed by
            // default and present is expanded; expanded by default and present is collapsed;
            // expanded by default and absent is expanded.
            return ((rowEntry.CollapsedByDefault && !expanded) || (!rowEntry.CollapsedByDefault & expanded));
        }

        public bool IsCollapsed => IsRowCollapsed(Current);

        object System.Collections.IEnumerator.Current => Current;

        public int CurrentLevel => mainEnumerator.CurrentLevel;

        public bool CanMoveDescendant => mainEnumerator.CanMoveDescendant;

        public string CurrentDataTypeName => mainEnumerator.CurrentDataTypeName;

        public void Dispose() => mainEnumerator.Dispose();

        public bool MoveNextAncestor() => mainEnumerator.MoveNextAncestor();


        /// <summary>
        /// The first call only positions the inner enumerator on its first row. Later calls pass
        /// over the children of a collapsed row that has descendants by moving to its next sibling.
        /// </summary>
        public bool MoveNext()
        {
            if (!isMoved)
            {
                isMoved = true;
                return mainEnumerator.MoveNext();
            }
            if (mainEnumerator.CanMoveDescendant && IsRowCollapsed(mainEnumerator.Current))
                return mainEnumerator.MoveNextSibling();
            return mainEnumerator.MoveNext();
        }

        public void Reset() => mainEnumerator.Reset();

        /// <summary>
        /// Skips in batches of 10000 until a batch comes back short, which means the enumeration
        /// has ended; the sum is the number of visible rows.
        /// </summary>
        public int SkipAll()
        {
            int n, result = 0;
            do
            {
                n = Skip(10000);
                result += n;
            } while (n == 10000);
            return result;
        }

        /// <summary>
        /// Returns how many visible rows were passed, at most count; when the enumerator was not
        /// yet started, the first MoveNext counts as one row.
        /// </summary>
        public int Skip(int count)
        {
            if (count <= 0)
                return 0;

            int result = 0;
            if (!isMoved)
            {
                if (!MoveNext())
                    return 0;
                ++result;
            }

            for (; result < count; )
            {
                // Array elements are advanced in bulk through MoveToSibling, which reports how
                // many rows it moved; a step of 0 means no bulk move applied, so the loop falls
                // back to a single MoveNext.
                int step;

                // Is a multiple element not collapsed
                if (!CanMoveDescendant && Current.IsArrayElement
                    && Current.Path.CurrentElement.IsArrayElement
                    && !(CurrentDataTypeName?.Contains("Array") == true))
                {
                    step = mainEnumerator.MoveToSibling(count - result);
                }
                // Is a multiple element collapsed
                else if (Current.IsArrayElement && (!CanMoveDescendant || IsRowCollapsed(Current)) &&
                         Current.Path.CurrentElement.IsArrayElement)
                {
                    // Finds the nearest later element of the same array whose collapse state was
                    // changed, so the bulk move stops there instead of jumping past a row that
                    // must be shown differently. For example, at index 3 with a changed entry at
                    // index 7 and 20 rows left, the move is min(20, 7 - 3) = 4.
                    var sibling = collapseStates
                        .Where(cs => cs.IsArrayElement)
                        .Where(cs => cs.Path.Size == Current.Path.Size && cs.Path.GetParentPath().Equals(Current.Path.GetParentPath()))
                        .OrderBy(cs => cs.Path.CurrentElement.ArrayIndex.Value)
                        .SkipWhile(re => re.Path.CurrentElement.ArrayIndex.Value <= Current.Path.CurrentElement.ArrayIndex.Value)
                        .FirstOrDefault();

                    // When the search finds no such element, the move covers all the rows still
                    // requested.
                    step = mainEnumerator.MoveToSibling(sibling.IsEmpty ? count - result : 
                        Math.Min(count - result, sibling.Path.CurrentElement.ArrayIndex.Value - Current.Path.CurrentElement.ArrayIndex.Value));
                }
                // Collapsed nodes
                else if (CanMoveDescendant && IsRowCollapsed(Current) && mainEnumerator.MoveNextSibling())
                {
                    step = 1;
                }
                else
                {
                    step = 0;
                }

                if (step > 0)
                {
                    result += step;
                }
                else
                {
                    if (!MoveNext())
                        return result;
                    ++result;
                }
            }
            return result;
        }

        public bool MoveNextSibling() => mainEnumerator.MoveNextSibling();

        public int MoveToSibling(int offset) => mainEnumerator.MoveToSibling(offset);
    }
}

/*
 * Performs index-based selection operations over an ISelectionFacade: clear, select, deselect,
 * toggle, range selection and select-all. It keeps no selection state of its own; every query and
 * change reads or writes the facade's boolean per index. Range selection normalises its two ends,
 * so callers may pass the anchor and the current index in either order.
 */
using System;
using System.Linq;

namespace WelreVio.Controls.ProgramEditor
{
    internal class CombinedSelectionResolver
    {
        private struct Range
        {
            private int start;
            private int stop;

            public int Start
            {
                get
                {
                    return this.start;
                }
            }

            public int Stop
            {
                get
                {
                    return this.stop;
                }
            }

            /// <summary>
            /// Orders the two ends so Start never exceeds Stop; for example, Range(5, 2) gives
            /// Start 2 and Stop 5.
            /// </summary>
            public Range(int value1, int value2)
            {
                this.start = Math.Min(value1, value2);
                this.stop = Math.Max(value1, value2);
            }
        }

        private ISelectionFacade selectables;

        public bool IsSelected
        {
            get { return this.selectables.Any(s => s); }
        }

        public int ObjectCount
        {
            get { return this.selectables.Count(); }
        }

        public int SelectionSize
        {
            get { return this.selectables.Count(s => s); }
        }

        public CombinedSelectionResolver(ISelectionFacade selectionProvider)
        {
            this.selectables = selectionProvider;
        }

        public void Clear()
        {
            // Returns early when nothing is selected, so no deselect calls reach the facade.
            if (!this.IsSelected)
            {
                return;
            }

            for (int i = 0; i < this.selectables.Count; ++i)
            {
                this.selectables[i] = false;
            }
        }

        public void Select(int index)
        {
            this.selectables[index] = true;
        }

        public void Deselect(int index)
        {
            this.selectables[index] = false;
        }

        public void Switch(int index)
        {
            this.selectables[index] = !this.selectables[index];
        }

        /// <summary>
        /// True only when the selected indexes are exactly those from Start to Stop inclusive; any
        /// selected index outside that span, or unselected index inside it, makes it false.
        /// </summary>
        private bool IsSelectionEqualToRange(Range range)
        {
            for (int index = 0; index < this.selectables.Count(); ++index)
            {
                var shouldBeSelected = index >= range.Start && index <= range.Stop;

                if (this.selectables[index] != shouldBeSelected)
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsSelectionContainsRange(Range range)
        {
            for (int i = range.Start; i <= range.Stop; ++i)
            {
                if (this.selectables[i])
                {
                    return false;
                }
            }

            return true;
        }

        public void SelectRange(int index1, int index2, bool clear)
        {
            var range = new Range(index1, index2);

            // If the selection already matches the range exactly, nothing is written, whether or
            // not clear was requested.
            if (this.IsSelectionEqualToRange(range))
            {
                return;
            }

            if (clear)
            {
                this.Clear();
            }

            // Elements are selected walking from index1 toward index2; for example, (2, 5) selects
            // 2, 3, 4, 5 and (5, 2) selects 5, 4, 3, 2.
            if (index1 < index2)
            {
                for (int i = index1; i <= index2; ++i)
                {
                    this.Select(i);
                }

                return;
            }

            // Also handles index1 equal to index2, which selects that single index.
            for (int i = index1; i >= index2; --i)
            {
                this.Select(i);
            }
        }

        public void SelectAll()
        {
            // Skips the writes when every element is already selected; this also applies to an
            // empty facade.
            if (this.selectables.All(s => s))
            {
                return;
            }

            for (int i = 0; i < this.selectables.Count(); ++i)
            {
                this.selectables[i] = true;
            }
        }

        public bool IsElementSelected(int index)
        {
            return this.selectables[index];
        }
    }
}

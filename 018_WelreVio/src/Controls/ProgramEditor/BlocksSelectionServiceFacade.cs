/*
 * Exposes the view's blocks as an indexed list of booleans, one per block, saying whether that
 * block is selected. Each index maps to a block in a snapshot of the view's blocks. Reads and
 * writes are turned into the block's program element and sent to the selection service. The
 * snapshot is rebuilt whenever the view reports a content change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio.Controls.ProgramEditor
{
    internal class BlocksSelectionServiceFacade : ISelectionFacade
    {
        private IProgramSelectionService selectionService;
        private IProgramView view;
        /// <summary>
        /// Snapshot of the view's blocks whose order defines the indexes; an index is only
        /// meaningful until the next content change rebuilds it.
        /// </summary>
        private List<IBlock> elements;

        public BlocksSelectionServiceFacade(IProgramSelectionService selectionService, IProgramView view)
        {
            this.selectionService = selectionService;
            this.view = view;
            this.BuildElements();
            // Rebuilding on every content change keeps Count and the indexes in step with the
            // blocks currently shown.
            this.view.ContentChanged += this.View_ContentChanged;
        }

        private void View_ContentChanged(object sender, System.EventArgs e)
        {
            this.BuildElements();
        }

        private void BuildElements()
        {
            this.elements = this.view.Blocks.ToList();
        }

        public bool this[int index]
        {
            get { return this.selectionService.IsSelected(this.view.GetProgramElement(elements[index])); }

            // Setting true selects the block's program element and false deselects it, so the
            // service remains the single owner of the selection state.
            set
            {
                if (value)
                {
                    this.selectionService.Select(this.view.GetProgramElement(elements[index]));
                }
                else
                {
                    this.selectionService.Deselect(this.view.GetProgramElement(elements[index]));
                }
            }
        }

        public int Count
        {
            get { return this.elements.Count; }
        }

        public IEnumerator<bool> GetEnumerator()
        {
            return this.elements.Select(element => this.selectionService.IsSelected(this.view.GetProgramElement(element))).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}

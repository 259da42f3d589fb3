using System.Drawing;
using TD.SandDock;

namespace WelreVio
{
    /// <summary>
    /// Hands out the panes of a documents layout one at a time, in the order LayoutFactory places
    /// them: each pane is a document layout system holding the next sampled document.
    /// </summary>
    abstract class LayoutDocumentsSampler
    {
        private int nextIndex;

        /// <summary>
        /// Gets a number of document samples that can be given.
        /// </summary>
        public abstract int Count { get; }

        /// <summary>
        /// Gets a sampled document.
        /// </summary>
        protected abstract TabbedDocument GetDocument(int index);

        /// <summary>
        /// Starts a layout of the given number of panes; the next pane gets the first document.
        /// </summary>
        public void BeginSampling(int paneCount)
        {
            nextIndex = 0;
        }

        /// <summary>
        /// The next pane, with no working size of its own.
        /// </summary>
        public DocumentLayoutSystem NextLayout()
        {
            DocumentLayoutSystem layout = new SandDockDPIAware.DocumentLayoutSystem_DPIAware();
            layout.Controls.Add(GetDocument(nextIndex++));
            return layout;
        }

        /// <summary>
        /// The next pane, with the given share of the layout's width and height.
        /// </summary>
        public DocumentLayoutSystem NextLayout(float width, float height)
        {
            DocumentLayoutSystem layout = NextLayout();
            layout.WorkingSize = new SizeF(width, height);
            return layout;
        }
    }
}

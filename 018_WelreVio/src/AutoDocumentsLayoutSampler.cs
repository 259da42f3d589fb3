using System;

namespace WelreVio
{
    /// <summary>
    /// A sampler for automatic data preview documents.
    /// </summary>
    class AutoDocumentsLayoutSampler : LayoutDocumentsSampler
    {
        private DataPreviewsPanel parent;
        private bool macroMode;

        /// <summary>
        /// Constructs a new auto documents sampler.
        /// </summary>
        /// <param name="parent">A datat previews panel to construct windows for. Thius shall not be null.</param>
        public AutoDocumentsLayoutSampler(DataPreviewsPanel parent, bool macroMode)
        {
            if (parent == null)
                throw new ArgumentNullException();

            this.parent = parent;
            this.macroMode = macroMode;
        }

        /// <summary>
        /// Gets a number of document samples that can be given.
        /// </summary>
        public override int Count
        {
            // Reports no ready-made samples, so every document a layout asks for is created on
            // demand through GetDocument.
            get { return 0; }
        }

        /// <summary>
        /// Gets a sampled document.
        /// </summary>
        /// <param name="index">The index of a document to retrieve.</param>
        /// <returns>A sampled document.</returns>
        protected override TD.SandDock.TabbedDocument GetDocument(int index)
        {
            // The index is passed through as the auto view index, together with the macro mode
            // given at construction.
            return parent.CreateAutoDataPreviewDocument(index, macroMode);
        }
    }
}

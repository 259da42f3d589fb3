using System;
using System.Collections.Generic;

namespace WelreVio
{
    /// <summary>
    /// A sampler for manual data preview documents.
    /// </summary>
    class ManualDocumentsLayoutSampler : LayoutDocumentsSampler
    {
        private DataPreviewsPanel parent;
        private List<BasePreviewDocument> documents;

        /// <summary>
        /// Constructs a new manual documents sammpler.
        /// </summary>
        /// <param name="parent">A datat previews panel to construct windows for. Thius shall not be null.</param>
        /// <param name="source">The source collection of already existing data preview documents. This shall not be null.</param>
        public ManualDocumentsLayoutSampler(DataPreviewsPanel parent, List<BasePreviewDocument> source)
        {
            if (parent == null || source == null)
                throw new ArgumentNullException();

            this.parent = parent;
            // The list is kept by reference, not copied, so Count and GetDocument follow later
            // changes made to it by its owner.
            this.documents = source;
        }

        /// <summary>
        /// Gets a number of document samples that can be given.
        /// </summary>
        public override int Count
        {
            get { return documents.Count; }
        }

        /// <summary>
        /// Gets a sampled document.
        /// </summary>
        /// <param name="index">The index of a document to retrieve.</param>
        /// <returns>A sampled document.</returns>
        protected override TD.SandDock.TabbedDocument GetDocument(int index)
        {
            // Indexes below Count reuse existing documents in order; any higher index gets a
            // freshly created manual document, so a layout needing more windows than exist is
            // still filled.
            if (index < documents.Count)
                return documents[index];

            return parent.CreateManualDataPreviewDocument();
        }
    }
}

using System.Collections.Generic;
using WelreVio.Repository;
using ZENLEVIO.Common;


namespace WelreVio.Program
{
    /// <summary>
    /// Queue flush.
    /// </summary>
    public class QueueFlushRepoItem : QueueAccessRepoItem
    {
        /// <summary>
        /// Creates and returns instance of <see cref="QueueFlushRepoItem"/> class.
        /// </summary>
        public QueueFlushRepoItem(QueuePort port)
          : base(port)
        {
        }

        /// <summary>
        /// Flush has no queue-typed ports, so a queue port change leaves nothing to rebuild.
        /// </summary>
        protected override void SyncToQueuePortChange()
        {
        }

        /// <summary>
        /// Retrieves filter access kind for queue filters.
        /// </summary>
        public override QueueAccessKind AccessKind
        {
            // This kind marks the block as removing every element. The block declares no ports of
            // its own.
            get { return QueueAccessKind.Flush; }
        }

        /// <summary>
        /// Clones the repository item for use in new filter instance.
        /// </summary>
        /// <param name="newInstance">New filter instance.</param>
        /// <returns>Cloned instance of <see cref="RepoItem"/> class.</returns>
        /// <exception cref="ArgumentNullException">Thrown when newFilter argument is null.</exception>
        public override CustomFilterType Clone(FilterInstance newInstance)
        {
            // Null is rejected up front, so the queue lookup only sees valid instances.
            if (newInstance == null)
                throw new System.ArgumentNullException("newInstance");

            // The clone is bound to the matching queue in the new instance rather than to this
            // item's port.
            return new QueueFlushRepoItem(this.FindSiblingQueue(newInstance)) { instance = newInstance };
        }

        /// <summary>
        /// Returns filter name.
        /// </summary>
        public override string Name
        {
            // This is a fixed name key and is never translated.
            get { return "Queue_Flush"; }
        }

        /// <summary>
        /// Returns filter tip text.
        /// </summary>
        public override string Tip
        {
            // Only the tip goes through the translator.
            get { return Translator.Tr("Removes all elements from a queue."); }
        }
    }
}

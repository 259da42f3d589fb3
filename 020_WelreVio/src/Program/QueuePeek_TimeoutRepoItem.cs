using ZENLEVIO.Common;

namespace WelreVio.Program
{
    /// <summary>
    ///Queue peek (with timeout).
    /// </summary>
    public class QueuePeek_TimeoutRepoItem : QueueRead_TimeoutRepoItem
    {

        /// <summary>
        /// Creates and returns instance of <see cref="QueuePeek_TimeoutRepoItem"/> class.
        /// </summary>
        public QueuePeek_TimeoutRepoItem(QueuePort port)
          : base(port)
        {
        }

        /// <summary>
        /// Retrieves filter access kind for queue filters.
        /// </summary>
        public override QueueAccessKind AccessKind
        {
            // This kind marks a non-removing read. Everything else, including the timeout and
            // success ports, comes from the shared base.
            get { return QueueAccessKind.Peek_Timeout; }
        }

        /// <summary>
        /// Clones the repository item for use in new filter instance.
        /// </summary>
        /// <param name="newInstance">New filter instance.</param>
        /// <returns>Cloned instance of <see cref="RepoItem"/> class.</returns>
        /// <exception cref="ArgumentNullException">Thrown when newFilter argument is null.</exception>
        public override CustomFilterType Clone(FilterInstance newInstance)
        {
            // Throw before resolving the sibling queue, so a null instance never reaches
            // FindSiblingQueue.
            if (newInstance == null)
                throw new System.ArgumentNullException("newInstance");

            // The new item is built against the queue found in the new instance, so the copy does
            // not keep a reference to the original queue.
            return new QueuePeek_TimeoutRepoItem(this.FindSiblingQueue(newInstance)) { instance = newInstance };
        }

        /// <summary>
        /// Returns filter name.
        /// </summary>
        public override string Name
        {
            // This is an untranslated fixed key. Translating it would break lookups by name.
            get { return "Queue_Peek_Timeout"; }
        }

        /// <summary>
        /// Returns filter tip text.
        /// </summary>
        public override string Tip
        {
            // Same empty-queue rule as pop: after the timeout the result is Nil and the queue is
            // left unchanged.
            get { return Translator.Tr("Returns element from queue without removing it; returns Nil if queue is empty for specified amount of time."); }
        }
    }
}

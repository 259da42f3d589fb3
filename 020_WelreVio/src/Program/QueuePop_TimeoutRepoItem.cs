using ZENLEVIO.Common;

namespace WelreVio.Program
{
    /// <summary>
    ///Queue pop (with timeout).
    /// </summary>
    public class QueuePop_TimeoutRepoItem : QueueRead_TimeoutRepoItem
    {
        /// <summary>
        /// Creates and returns instance of <see cref="QueuePop_TimeoutRepoItem"/> class.
        /// </summary>
        public QueuePop_TimeoutRepoItem(QueuePort port)
          : base(port)
        {
        }

        /// <summary>
        /// Retrieves filter access kind for queue filters.
        /// </summary>
        public override QueueAccessKind AccessKind
        {
            // This kind marks the block as a removing read. Peek uses the same base class and
            // differs only here, in Name and in Tip.
            get { return QueueAccessKind.Pop_Timeout; }
        }

        /// <summary>
        /// Clones the repository item for use in new filter instance.
        /// </summary>
        /// <param name="newInstance">New filter instance.</param>
        /// <returns>Cloned instance of <see cref="RepoItem"/> class.</returns>
        /// <exception cref="ArgumentNullException">Thrown when newFilter argument is null.</exception>
        public override CustomFilterType Clone(FilterInstance newInstance)
        {
            // The check runs before FindSiblingQueue, so a null instance fails with an argument
            // error rather than deeper inside the lookup.
            if (newInstance == null)
                throw new System.ArgumentNullException("newInstance");

            // The clone is bound to the matching queue in the new instance, not to this item's
            // port, so copies never share a queue across instances.
            return new QueuePop_TimeoutRepoItem(this.FindSiblingQueue(newInstance)) { instance = newInstance };
        }

        /// <summary>
        /// Returns filter name.
        /// </summary>
        public override string Name
        {
            // This name identifies the block kind and is a fixed key, so it is not passed through
            // the translator.
            get { return "Queue_Pop_Timeout"; }
        }

        /// <summary>
        /// Returns filter tip text.
        /// </summary>
        public override string Tip
        {
            // Only the tip is translated. The Nil result for an empty queue matches the outSuccess
            // flag being false.
            get { return Translator.Tr("Removes and returns an element from the front of a queue, effectively reducing its size by one; returns Nil if queue is empty for specified amount of time."); }
        }
    }
}

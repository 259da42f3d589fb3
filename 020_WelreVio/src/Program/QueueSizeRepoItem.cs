using System.Collections.Generic;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    /// <summary>
    /// Returns queue size.
    /// </summary>
    public class QueueSizeRepoItem : QueueAccessRepoItem
    {
        /// <summary>
        /// Size port.
        /// </summary>
        private readonly QueueRepoOutput sizePort;
        
        /// <summary>
        /// Creates and returns instance of <see cref="QueueSizeRepoItem"/> class.
        /// </summary>
        public QueueSizeRepoItem(QueuePort port)
          : base(port)
        {
            // The size is reported as an integer with no range limit. This block has no inputs
            // besides its queue binding.
            this.sizePort = new QueueRepoOutput("outSize", "Queue size port", new PinDataType("Integer"));
        }

        /// <summary>
        /// Nothing here depends on the queue port, so a port change needs no rebuild. The size
        /// output exists whether or not a queue is attached.
        /// </summary>
        protected override void SyncToQueuePortChange()
        {
        }

        /// <summary>
        /// Retrieves filter access kind for queue filters.
        /// </summary>
        public override QueueAccessKind AccessKind
        {
            // This kind makes the runtime report the element count without changing the queue.
            get { return QueueAccessKind.Size; }
        }

        /// <summary>
        /// Clones the repository item for use in new filter instance.
        /// </summary>
        /// <param name="newInstance">New filter instance.</param>
        /// <returns>Cloned instance of <see cref="RepoItem"/> class.</returns>
        /// <exception cref="ArgumentNullException">Thrown when newFilter argument is null.</exception>
        public override CustomFilterType Clone(FilterInstance newInstance)
        {
            // A null instance is rejected before the sibling-queue lookup.
            if (newInstance == null)
                throw new System.ArgumentNullException("newInstance");

            // The clone is rebound to the same-named queue inside the new instance.
            return new QueueSizeRepoItem(this.FindSiblingQueue(newInstance)) { instance = newInstance };
        }

        /// <summary>
        /// Returns collection of filter outputs.
        /// </summary>
        /// <returns>Collection of filter outputs.</returns>
        protected override IList<IRepoOutput> InternalGetOutputs()
        {
            // This is the only output. Inputs come from the base class defaults.
            return new List<IRepoOutput>()
            {
                this.sizePort
            };
        }

        /// <summary>
        /// Returns filter name.
        /// </summary>
        public override string Name
        {
            // This is a fixed identifier and is deliberately not translated.
            get { return "Queue_Size"; }
        }

        /// <summary>
        /// Returns filter tip text.
        /// </summary>
        public override string Tip
        {
            // The tip is translated for display only.
            get { return Translator.Tr("Returns current queue size."); }
        }
    }
}

using System.Collections.Generic;
using Garmetra;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    /// <summary>
    ///Queue push.
    /// </summary>
    public class QueuePushRepoItem : QueueAccessRepoItem
    {
        /// <summary>
        /// Input port.
        /// </summary>
        private QueueAccessInput inputPort;

        /// <summary>
        /// Input queue overflow control.
        /// </summary>
        private readonly QueueRepoInput inputOverflowControl;

        /// <summary>
        /// Returns if queue was full.
        /// </summary>
        private readonly QueueRepoOutput outSuccessPort;

        /// <summary>
        /// Creates and returns instance of <see cref="QueuePushRepoItem"/> class.
        /// </summary>
        public QueuePushRepoItem(QueuePort port)
          : base(port)
        {
            // Called first so the typed input port reflects the queue. It only touches inputPort,
            // so the fields created below are not needed yet.
            this.SyncToQueuePortChange();
            // The overflow control defaults to Null and starts hidden. The tip states that an
            // unset control means blocking until space is free.
            this.inputOverflowControl = new QueueRepoInput("inOverflowControl", "Queue overflow control.", new PinDataType("QueueOverflowControl*"), new Garmetra.Null()) { DefaultHiddenState = PortDefaultHiddenState.Hidden };
            // The output name "outOverflow" is the key for counterpart lookup. The field name does
            // not matter to that lookup.
            this.outSuccessPort = new QueueRepoOutput("outOverflow", "True if queue was full and overflow action was performed.", new PinDataType("Bool"));
        }

        /// <summary>
        /// Rebuilds the value input for the current queue. When no queue is attached, the block
        /// exposes only the overflow control.
        /// </summary>
        protected override void SyncToQueuePortChange()
        {
            // Decides from the Queue property whether a typed value input is needed.
            if (this.Queue != null)
                this.inputPort = new QueueAccessInput(this);
            else
                this.inputPort = null;
        }

        /// <summary>
        /// Retrieves filter access kind for queue filters.
        /// </summary>
        public override QueueAccessKind AccessKind
        {
            // This kind marks the block as a push, which adds an element subject to the overflow
            // rule.
            get { return QueueAccessKind.Push; }
        }

        /// <summary>
        /// Clones the repository item for use in new filter instance.
        /// </summary>
        /// <param name="newInstance">New filter instance.</param>
        /// <returns>Cloned instance of <see cref="RepoItem"/> class.</returns>
        /// <exception cref="ArgumentNullException">Thrown when newFilter argument is null.</exception>
        public override CustomFilterType Clone(FilterInstance newInstance)
        {
            // A null instance fails here instead of inside FindSiblingQueue.
            if (newInstance == null)
                throw new System.ArgumentNullException("newInstance");

            // The clone is wired to the new instance's queue of the same identity, not to this
            // item's queue.
            return new QueuePushRepoItem(this.FindSiblingQueue(newInstance)) { instance = newInstance };
        }
        
        /// <summary>
        /// Returns collection of filter inputs.
        /// </summary>
        /// <returns>Collection of filter inputs.</returns>
        protected override IList<IRepoInput> InternalGetInputs()
        {
            // The overflow control always comes first and the value input second, when present.
            // Lookup goes by name, not by position.
            if (this.inputPort != null)
                return new List<IRepoInput>()
                {
                    this.inputOverflowControl,
                    this.inputPort
                };

            // With no queue attached, only the overflow control remains as an input.
            return new List<IRepoInput>()
            {
                this.inputOverflowControl
            };
        }

        /// <summary>
        /// Returns collection of filter outputs.
        /// </summary>
        /// <returns>Collection of filter outputs.</returns>
        protected override IList<IRepoOutput> InternalGetOutputs()
        {
            // The overflow flag is the only output and is present whether or not a queue is
            // attached.
            return new List<IRepoOutput>()
            {
                this.outSuccessPort
            };
        }

        /// <summary>
        /// Returns filter name.
        /// </summary>
        public override string Name
        {
            // This is a fixed key and is not translated.
            get { return "Queue_Push"; }
        }

        /// <summary>
        /// Returns filter tip text.
        /// </summary>
        public override string Tip
        {
            // The tip states the default blocking behaviour that a Null overflow control produces.
            get { return Translator.Tr("Adds an element to a queue. If queue is full the function works accordingly to inOverflowControl settings. By default blocks and waits for space."); }
        }
    }
}

using System.Collections.Generic;
using Garmetra;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    /// <summary>
    ///Common base class for queue read operations with timeout.
    /// </summary>
    public abstract class QueueRead_TimeoutRepoItem : QueueAccessRepoItem
    {
        /// <summary>
        /// Timeout input port.
        /// </summary>
        private readonly QueueRepoInput inputTimeout;

        /// <summary>
        /// Returns if queue read was successful.
        /// </summary>
        private readonly QueueRepoOutput outSuccessPort;

        /// <summary>
        /// Queue read port.
        /// </summary>
        private QueueAccessOutput outputPort;

        /// <summary>
        /// Creates and returns instance of <see cref="QueueRead_TimeoutRepoItem"/> class.
        /// </summary>
        public QueueRead_TimeoutRepoItem(QueuePort port)
          : base(port)
        {
            // The timeout defaults to 500 ms and accepts only non-negative integers. The port
            // starts hidden on the block, so the default applies unless the user reveals and wires
            // it.
            this.inputTimeout = new QueueRepoInput("inTimeout", "Maximum wait time in ms", new PinDataType("Integer<0, INF>"), new Int(500)) { DefaultHiddenState = PortDefaultHiddenState.Hidden };
            this.outSuccessPort = new QueueRepoOutput("outSuccess", "True if value was read successfully", new PinDataType("Bool"));
            // This runs after both ports exist, so the queue-typed output is built once the
            // timeout and success ports are set.
            SyncToQueuePortChange();
        }

        /// <summary>
        /// Rebuilds the typed read output whenever the queue port changes. With no queue attached
        /// there is no read output, and only the success flag remains.
        /// </summary>
        protected override void SyncToQueuePortChange()
        {
            if (this.port != null)
                this.outputPort = new QueueAccessOutput_Timeout(this);
            else
                this.outputPort = null;
        }

        /// <summary>
        /// Returns collection of filter inputs.
        /// </summary>
        /// <returns>Collection of filter inputs.</returns>
        protected override IList<IRepoInput> InternalGetInputs()
        {
            // Only the timeout is an input. The queue being read is given by the port passed to
            // the constructor, not by a pin.
            return new List<IRepoInput>()
            {
                this.inputTimeout
            };
        }

        /// <summary>
        /// Returns collection of filter outputs.
        /// </summary>
        /// <returns>Collection of filter outputs.</returns>
        protected override IList<IRepoOutput> InternalGetOutputs()
        {
            // The read value comes first and the success flag second. Counterpart lookup goes by
            // port name, so changing this order does not break it.
            if (this.outputPort != null)
                return new List<IRepoOutput>()
                {
                    this.outputPort,
                    this.outSuccessPort
                };

            // This case covers a missing queue port: the block still exposes the success flag so
            // it stays connectable.
            return new List<IRepoOutput>()
            {
                this.outSuccessPort
            };
        }
    }
}

using System;
using Garmetra;
using ZENLEVIO.Common;
using WelreVio.Program.Problems;
using TR = ZENLEVIO.Common.Translator;

namespace WelreVio.Program
{
    using Data = Garmetra.Data;
    /// <summary>
    /// Proxy for queue port replacing missing queue port after import
    /// </summary>
    public class ZombieQueuePort : QueuePort
    {
        /// <summary>
        /// Creates a new queue for the specified <paramref name="parentModule"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="parentModule" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentException"><paramref name="identifier" /> is not a valid identifier.</exception>
        /// <param name="parentModule">Parent module this queue belongs to.</param>
        /// <param name="identifier">Identifier of the queue. Must 
        /// be a valid C/C++ identifier, e.g. a-z, A-Z, 0-9 and _ characters are allowed. However, it cannot start with a number.
        /// Identifier must be unique within entire program.</param>
        internal ZombieQueuePort(ProgramModule parentModule, string identifier, int maxSize, PinDataType dataType, Data defaultData, GlobalParameterAccess access)
            : base(parentModule, identifier, maxSize, dataType, defaultData, access)
        {
        }

        /// <summary>
        /// Creates default invalid port
        /// </summary>
        internal ZombieQueuePort(ProgramModule parentModule, string identifier)
            : base(parentModule, identifier, 1, PinDataType.UnknownType, new Null(), GlobalParameterAccess.Public)
        {
        }

        /// <summary>
        /// Copy constructor for CloneDeep; it keeps the clone a zombie instead of a plain
        /// QueuePort.
        /// </summary>
        internal ZombieQueuePort(ZombieQueuePort stencil, ProgramModule parentModule)
            : base(stencil, parentModule)
        {
        }

        #region Validity

        /// <summary>
        /// Zombies are not valid.
        /// </summary>
        public override bool IsValid
        {
            // Always false, so anything checking IsValid sees a missing queue;
            // GetProblemDescription relies on this.
            get { return false; }
        }

        #endregion

        #region Port presentation interface

        /// <summary>
        /// Returns simple presentation description of port, used e.g. as header of the tooltip.
        /// </summary>
        /// <remarks>The owner of the tooltip control is responsible for translation.</remarks>
        public override string TooltipTitle
        {
            get { return TR.Tr("Invalid Queue"); }
        }

        #endregion

        #region Serialization and/or deep clone

        public override GlobalParameterBase CloneDeep(ProgramModule clonedParentModule)
        {
            if (clonedParentModule == null)
                throw new NullReferenceException("Parent module can't be null");

            return new ZombieQueuePort(this, clonedParentModule);
        }


        /// <param name="clonedModel">The model being the source of the cloned port.</param>
        public override Port FindSibling(ProgramModel clonedModel)
        {
            // The sibling is the zombie clone that already exists in the other model, found the
            // same way as for a valid queue port; a zombie the program does not hold (a block's
            // missing queue) gets a fresh clone in the module with the same path.
            return base.FindSibling(clonedModel) ?? CloneDeep(clonedModel.FindModuleByPath(parentModule.Path));
        }

        #endregion
        #region Management

        /// <summary>
        /// Replaces this port with a valid queue port of the same properties.
        /// </summary>
        public void ConvertToValidQueuePort()
        {
            // Builds the valid queue from this zombie's current properties and swaps it in within
            // one transaction, so the swap undoes as a single step. The QueuePort constructor
            // throws if the type is not an array.
            ChangeService.BeginTransaction("Convert To Valid Queue Port");
            try
            {
                QueuePort port = new QueuePort(ParentModule, Identifier, MaxQueueSize, DataType, DefaultData, Access);
                ReplaceWith(port);
            }
            finally
            {
                ChangeService.EndTransaction();
            }
        }

        #endregion

        #region Problems

        /// <summary>
        /// Returns problem description of zombie
        /// </summary>
        public override IProgramProblem GetProblemDescription()
        {
            if (IsValid)
            {
                throw new ApplicationException("Valid object can't return the problem description.");
            }

            return new InvalidPortDescription(this);
        }

        #endregion

        #region Synchronization

        public override void ReplaceWith(GlobalParameterBase port)
        {
            ChangeService.BeginTransaction();
            try
            {
                base.ReplaceWith(port);
                // Tells listeners the queue changed after the swap, so blocks bound to the zombie
                // resync against the new port.
                ChangeService.OnQueueChanged(port as QueuePort);
            }
            finally
            {
                ChangeService.EndTransaction();
            }

        }

        #endregion
    }
}

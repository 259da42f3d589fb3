using System;
using System.Linq;
using WelreVio.Repository;
using Garmetra;

namespace WelreVio.Program
{
    /// <summary>Value input for setting a global parameter (standalone method instance).</summary>
    [System.Diagnostics.DebuggerDisplay("{Name} {GetType()}")]
    public class GlobalParameterWriteInput : IRepoInput, IRepoPort, ISiblingFinder<GlobalParameterWriteInput>, IMoveableItem
    {
        /// <summary>
        /// Both references are set once in the constructor and are never null.
        /// </summary>
        private GlobalParameterAccessRepoItem parent;
        private GlobalParameterPort globalParameter;

        private string name;

        internal GlobalParameterWriteInput(GlobalParameterAccessRepoItem parent, GlobalParameterPort globalParameter)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            if (globalParameter == null)
                throw new ArgumentNullException("globalParameter");

            this.parent = parent;
            this.globalParameter = globalParameter;

            // The name is cached. UpdateName must be called after the parameter is renamed, or
            // Name and FindSibling will use the old name.
            this.name = CreateName(globalParameter);
        }

        private static string CreateName(GlobalParameterBase port)
        {
            // The "in" prefix sets write inputs apart from the "out"-prefixed read outputs of the
            // same parameter.
            return "in" + port.Name;
        }

        internal void UpdateName()
        {
            name = CreateName(globalParameter);
        }


        // PUBLIC, INTERNAL API

        /// <summary>Gets the parent program macro (with IsStandaloneMethod code type).</summary>
        public GlobalParameterAccessRepoItem Parent { get { return parent; } }

        /// <summary>Gets the change service related with this filter (shortcut to <c>parent.ChangeService</c>).</summary>
        public ProgramChangeService ChangeService { get { return parent.ChangeService; } }

        /// <summary>Gets the name of this port.</summary>
        public string Name { get { return name; } }

        /// <summary>Gets the global parameter which is wrapped in this write input.</summary>
        public GlobalParameterPort Parameter { get { return globalParameter; } }

        /// <summary>Gets the global parameter data type.</summary>
        public PinDataType Type { get { return globalParameter.DataType; } }

        /// <summary>Removes this input from the model if it contains any. 
        /// Disconnects all connections attached to this input before remove. Calls ProgramUpdater with <see cref="ProgramChangeSet.RemovalWarning"/>.</summary>
        /// <returns>True if this input was removed, false if this input is not contained in the Inputs list.</returns>
        public bool Remove()
        {
            // The transaction groups the disconnect, the removal and the write-state update into
            // one change. The finally block closes it on every path, including the early false
            // return.
            if (ChangeService != null)
                ChangeService.BeginTransaction();

            try
            {
                // every write param should be connected with sth, since it must be computed somehow
                var connection = this.parent.Instance.FindInput(this);
                // The input is disconnected before removal so that no connection is left pointing
                // at a removed port.
                if (connection != null)
                    connection.Disconnect();
                
                // If the input is not in the list, the method returns false, but any connection
                // found above has already been disconnected.
                if (!parent.InternalRemoveInput(this))
                    return false;

                // The write state of the parameter is refreshed only after a successful removal,
                // because this input no longer writes it.
                parent.ParentProgram.UpdateGlobalParameterWriteState(globalParameter);

                return true;
            }
            finally
            {
                if (ChangeService != null)
                    ChangeService.EndTransaction();
            }
        }

        /// <summary>Moves this input in the Inputs list of the parent. Calls ProgramUpdater with <see cref="ProgramChangeSet.Move"/>.</summary>
        /// <param name="delta">The move delta.</param>
        /// <returns>True if move is possible, false if <paramref name="delta"/> is equal to 0 or this input is not contained in the Inputs list.</returns>
        public bool Move(int delta)
        {
            // A zero move returns false before any transaction is opened.
            if (delta == 0)
                return false;

            if (ChangeService != null)
                ChangeService.BeginTransaction();
            try
            {
                return parent.MoveInput(this, delta);
            }
            finally
            {
                if (ChangeService != null)
                    ChangeService.EndTransaction();
            }
        }

        /// <summary>Gets value indicating whether the port type is valid.</summary>
        public bool IsValid { get { return globalParameter.IsValid; } }

        // IRepoPort

        /// <summary>Gets the input in the specified repo item with the same name as this input. The search is done in Inputs list of the specified repo item.</summary>
        /// <returns>An input with the same name.</returns>
        public IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
        {
            // First throws InvalidOperationException when the other item has no input with this
            // name.
            return repoItem.Inputs.First(inp => inp.Name == this.Name);
        }

        /// <summary>Gets an GARMETRA representation of this port input. This method is only used for auto repository.</summary>
        internal Garmetra.String ToGarmetra() { return new Garmetra.String(globalParameter.Identifier); }

        // ISiblingFinder<GlobalParameterWriteInput>
        /// <summary>Gets a object in the specified cloned program that has the same name and the same place in child list of the specified cloned model as this model has in this model.
        /// Expected type of newModel is the same as this model but this method is checking the correctness.</summary>
        /// <param name="clonedModel">The new model containing this model.</param>
        /// <returns>
        /// Instance from cloned model.
        /// </returns>
        public GlobalParameterWriteInput FindSibling(ProgramModel clonedModel) { return parent.FindSibling(clonedModel).FindInput(name); }

        /// <summary>Gets the program which contains this port.</summary>
        public ProgramModel ParentProgram { get { return parent.ParentProgram; } }

        // IRepoInput

        PortPropertyName IRepoPort.Property { get { return PortPropertyName.Empty; } }

        string IRepoPort.Tip { get { return string.Empty; } }

        Garmetra.Data IRepoInput.DefaultData
        {
            get { return globalParameter.DefaultData; }
        }

        bool IRepoInput.IsMandatory { get { return false; } }

        PortDefaultHiddenState IRepoPort.DefaultHiddenState { get { return PortDefaultHiddenState.Visible; } }

        bool IRepoInput.IsExpandedByDefault { get { return false; } }

        /// <summary>
        /// The setter has no effect, so this value is always false.
        /// </summary>
        bool IRepoInput.AllowedSingleton { get { return false; } set { } }

        /// <summary>
        /// The setter has no effect, so this value is always false.
        /// </summary>
        bool IRepoInput.RequiresConditionalData { get { return false; } set { } }
    }
}

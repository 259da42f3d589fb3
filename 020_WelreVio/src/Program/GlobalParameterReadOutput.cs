using System;
using System.Linq;
using WelreVio.Repository;

namespace WelreVio.Program
{
    /// <summary>Value output for getting global parameter value (standalone method instance).</summary>
    [System.Diagnostics.DebuggerDisplay("{Name} {GetType()}")]
    public class GlobalParameterReadOutput : IRepoOutput, IRepoPort, ISiblingFinder<GlobalParameterReadOutput>, IMoveableItem
    {
        /// <summary>
        /// Both references are set once in the constructor and are never null.
        /// </summary>
        private GlobalParameterAccessRepoItem parent;
        private GlobalParameterPort globalParameter;

        private string name;


        internal GlobalParameterReadOutput(GlobalParameterAccessRepoItem parent, GlobalParameterPort globalParameter)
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
            // The "out" prefix sets read outputs apart from the "in"-prefixed write inputs of the
            // same parameter.
            return "out" + port.Name;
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

        /// <summary>Gets the global parameter data type.</summary>
        public PinDataType Type { get { return globalParameter.DataType; } }

        /// <summary>Gets the global parameter which is wrapped in this read output.</summary>
        public GlobalParameterPort Parameter { get { return globalParameter; } }


        /// <summary>Removes this output from the model if it contains any. 
        /// Disconnects all connections attached to this output before remove. Calls ProgramUpdater with <see cref="ProgramChangeSet.RemovalWarning"/>.</summary>
        /// <returns>True if this output was removed, false if this output is not contained in the Outputs list.</returns>
        public bool Remove()
        {
            // The transaction groups the disconnect and the removal into one change, and the
            // finally block closes it on every path.
            if (ChangeService != null)
                ChangeService.BeginTransaction();

            try
            {
                var currentOutput = this.Parent.Instance.FindOutput(this);
                // An output can feed several inputs, so all of its connections are dropped before
                // it is removed.
                if (currentOutput != null)
                    currentOutput.DisconnectAll();

                // Unlike the write input, no global parameter write state is updated here, because
                // reading does not change it.
                return parent.RemoveOutput(this);
            }
            finally
            {
                if (ChangeService != null)
                    ChangeService.EndTransaction();
            }
        }

        /// <summary>Moves this output in the Outputs list of the parent. Calls ProgramUpdater with <see cref="ProgramChangeSet.Move"/>.</summary>
        /// <param name="delta">The move delta.</param>
        /// <returns>True if move is possible, false if <paramref name="delta"/> is equal to 0 or this output is not contained in the Outputs list.</returns>
        public bool Move(int delta)
        {
            // A zero move returns false before any transaction is opened.
            if (delta == 0)
                return false;

            if (ChangeService != null)
                ChangeService.BeginTransaction();
            try
            {
                return parent.MoveOutput(this, delta);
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

        /// <summary>Gets the output in the specified repo item with the same name as this output. The search is done in Outputs list of the specified repo item.</summary>
        /// <returns>An output with the same name.</returns>
        public IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
        {
            // First throws InvalidOperationException when the other item has no output with this
            // name.
            return repoItem.Outputs.First(outp => outp.Name == this.Name);
        }

        /// <summary>Gets an GARMETRA representation of this port output. This method is only used by auto repository.</summary>
        internal Garmetra.String ToGarmetra() { return new Garmetra.String(globalParameter.Identifier); }

        // ISiblingFinder<GlobalParameterReadOutput>
        /// <summary>Gets a object in the specified cloned program that has the same name and the same place in child list of the specified cloned model as this model has in this model.
        /// Expected type of newModel is the same as this model but this method is checking the correctness.</summary>
        /// <param name="clonedModel">The new model containing this model.</param>
        /// <returns>
        /// Instance from cloned model.
        /// </returns>
        public GlobalParameterReadOutput FindSibling(ProgramModel clonedModel) { return parent.FindSibling(clonedModel).FindOutput(name); }

        /// <summary>Gets the program which contains this port.</summary>
        public ProgramModel ParentProgram { get { return parent.ParentProgram; } }


        // IRepoOutput members

        PortPropertyName IRepoPort.Property { get { return PortPropertyName.Empty; } }

        string IRepoPort.Tip { get { return String.Empty; } }

        PortDefaultHiddenState IRepoPort.DefaultHiddenState { get { return PortDefaultHiddenState.Visible; } }

        bool IRepoOutput.IsDiagnostic { get { return false; } }

        /// <summary>
        /// A new empty array is returned on every call.
        /// </summary>
        string[] IRepoOutput.PortsExpandedByDefault { get { return new string[0]; } }
    }
}

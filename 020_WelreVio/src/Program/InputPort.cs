using System;
using WelreVio.Program.Problems;

namespace WelreVio.Program
{
    // IMPORTANT! Port classes cannot contain any meaningful public fields, properties or methods.
    // Instead, public and protected members should be declared in one or several derived classes
    // Not abstract classes but generic classes with 1 to 1 type parameter (T is T and not T2)
    // can declare public members, because there is no chance for users to create
    // more derived classes from generic classes (e.g. MacroVariantOutput<string> is this kind of
    // class and it can declare public members).

    /// <summary>
    /// Input port abstract class.
    /// </summary>
    public abstract class InputPort : Port, ISiblingFinder<InputPort>
    {
        /// <summary>
        /// Gets the port connection mode specification.
        /// </summary>
        protected internal abstract ConnectionMode ConnectionMode { get; }

        #region CONSTRUCTORS

        protected InputPort()
        {
        }

        protected InputPort(InputPort stencil)
            : base(stencil)
        {
        }
        #endregion

        #region ABSTRACT METHODS
        /// <summary>
        /// Both data types are passed explicitly so overrides can check against types other than
        /// the current ones.
        /// </summary>
        protected abstract bool CheckConnectionWith(OutputPort output, PinDataType outputDataType, PinDataType inputDataType, out string errorMessage);
        #endregion


        #region PROTECTED METHODS
        protected virtual void OnConnectionAdded(Connection con) { }
        protected virtual void OnConnectionRemoved(Connection con) { }
        protected virtual void OnConnectedSourceChanged() { }

        protected virtual void OnConnectedSourceDiagnosticModeChanged()
        {
        }

        protected virtual void OnConnectedSourceDisablingModeChanged()
        {
        }

        protected virtual void OnConnectedSourceLabelChanged()
        {
        }
        #endregion


        #region INTERNAL METHODS
        /// <summary>
        /// Compares the output's current data type with this input's current data type.
        /// </summary>
        internal bool CanConnectWith(OutputPort output, out string errorMessage)
        {
            return CheckConnectionWith(output, output.DataType, this.DataType, out errorMessage);
        }
        #endregion

        #region PUBLIC MEMBERS

        /// <summary>
        /// An input accepts at most one incoming connection; null means unconnected.
        /// </summary>
        public  Connection Connection { get; private set; }

        public override bool IsConnected => this.Connection != null;
        #endregion

        #region INTERNAL MEMBERS
        /// <summary>
        /// Removal goes through the connection so both ends are updated; this calls back into
        /// RemoveConnection.
        /// </summary>
        public void Disconnect()
        {
            if (this.Connection != null)
                this.Connection.Remove();
        }

        internal void ConnectedSourceTypeChanged()
        {
            this.OnConnectedSourceChanged();
        }

        internal void ConnectedSourceDiagnosticModeChanged()
        {
            OnConnectedSourceDiagnosticModeChanged();
        }

        internal void ConnectedSourceDisabledModeChanged()
        {
            OnConnectedSourceDisablingModeChanged();
        }

        internal void ConnectedSourceLabelChanged()
        {
            OnConnectedSourceLabelChanged();
        }

        /// <summary>
        /// A second connection is refused; the existing one must be removed first.
        /// </summary>
        internal void SetConnection(Connection con)
        {
            if (this.Connection != null)
                throw new InvalidOperationException("Setting connection for already connected input port.");

            this.Connection = con;
            this.OnConnectionAdded(con);
        }

        /// <summary>
        /// Ignores connections other than the current one, so stale callbacks cannot clear a newer
        /// connection.
        /// </summary>
        internal void RemoveConnection(Connection con)
        {
            if (ReferenceEquals(this.Connection, con))
            {
                this.Connection = null;
                this.OnConnectionRemoved(con);
            }
        }
        #endregion

        /// <summary>
        /// Drops the incoming connection before the base cleanup so removing the port leaves no
        /// dangling connection.
        /// </summary>
        protected override void OnBeforePortRemoved()
        {
            this.Disconnect();
            base.OnBeforePortRemoved();
        }

        public override bool IsDiagnostic => false;

        #region ISiblingFinder<InputPort> Members

        /// <summary>
        /// Assumes FindSibling returns an InputPort for an input; any other type makes the cast
        /// throw.
        /// </summary>
        InputPort ISiblingFinder<InputPort>.FindSibling(ProgramModel clonedModel)
        {
            return (InputPort) this.FindSibling(clonedModel);
        }
        #endregion
    }
}

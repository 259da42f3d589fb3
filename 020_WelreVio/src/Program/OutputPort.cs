using System.Collections.Generic;
using System;

namespace WelreVio.Program
{
    // IMPORTANT! Port classes cannot contain any meaningful public fields, properties or methods.
    // Instead, public members should be declared in one or several derived classes
    // Not abstract classes but generic classes with 1 to 1 type parameter (T is T and not T2)
    // can declare public members, because there is no chance for users to create
    // more derived classes from generic classes (e.g. MacroVariantOutput<string> is this kind of
    // class and it can declare public members).

    /// <summary>
    /// Output port abstract class.
    /// </summary>
    public abstract class OutputPort : Port, ISiblingFinder<OutputPort>
    {
        /// <summary>
        /// Gets the unique port identifier string.
        /// </summary>
        public abstract string Identifier { get; }

        /// <summary>
        /// Port-specific compatibility check; errorMessage explains a refusal.
        /// </summary>
        protected abstract bool CheckConnectionWith(InputPort input, out string errorMessage);

        /// <summary>
        /// Outgoing connections; at most one per destination port, enforced by AddConnection.
        /// </summary>
        List<Connection> connections = new List<Connection>();

        #region CONSTRUCTORS
        protected OutputPort()
        {
        }

        protected OutputPort(OutputPort stencil)
            : base(stencil)
        {
        }
        #endregion

        protected virtual void OnConnectionAdded(Connection con)
        {
        }

        protected virtual void OnConnectionRemoved(Connection con)
        {
        }

        /// <summary>
        /// Invalid means this output imposes no connection mode on its destinations.
        /// </summary>
        protected internal virtual ConnectionMode ImposedConnectionMode
        {
            get { return ConnectionMode.Invalid; }
        }

        #region Diagnostic members
        public override bool IsDiagnostic => false;

        /// <summary>
        /// Indicates if the macrofilter that has this output is in a diagnostic mode.
        /// </summary>
        public virtual bool IsParentInDiagnosticMode => false;

        /// <summary>
        /// Indicates if the macrofilter is disabled.
        /// </summary>
        public virtual bool IsParentDisabled => false;
        #endregion

        #region Connections methods

        internal bool CanConnectWith(InputPort input, out string errorMessage)
        {
            return CheckConnectionWith(input, out errorMessage);
        }

        public System.Collections.Generic.IList<Connection> Connections => connections.AsReadOnly();

        public override bool IsConnected => connections.Count > 0;


        /// <summary>
        /// Iterates backwards because Connection.Remove calls back into RemoveConnection and
        /// shrinks this list during the loop.
        /// </summary>
        public void DisconnectAll()
        {
            // All removals form one transaction so they can be undone as a unit; EndTransaction
            // runs even if a removal throws.
            ChangeService.BeginTransaction();
            try
            {
                for (int i = connections.Count - 1; i >= 0; i--)
                    connections[i].Remove();
            }
            finally
            {
                ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name, so the loop walks the caller's list, not
        /// this port's list.
        /// </summary>
        public void DisconnectConnections(List<Connection> connections)
        {
            ChangeService.BeginTransaction();
            try
            {
                foreach (var connection in connections)
                    connection.Remove();
            }
            finally
            {
                ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Iterates over a copy because a destination's handler may add or remove connections on
        /// this port.
        /// </summary>
        public void NotifyTypeChange()
        {
            // Notify all destination filters that their connection types could have changed.
            foreach (var con in connections.ToArray())
            {
                con.DestinationPort.ConnectedSourceTypeChanged();
            }
        }

        public void NotifyDiagnosticModeChange()
        {
            // Notify all destination filters that the diagnostic mode of their source could have changed.
            foreach (var con in connections.ToArray())
            {
                con.DestinationPort.ConnectedSourceDiagnosticModeChanged();
            }
        }

        public void NotifyDisabledModeChanged()
        {
            // Notify all destination filters that the disabled mode of their source could have changed.
            foreach (var con in connections.ToArray())
            {
                con.DestinationPort.ConnectedSourceDisabledModeChanged();
            }
        }

        /// <summary>
        /// Connections not yet part of the program are skipped, so their destinations get no label
        /// notice.
        /// </summary>
        internal void NotifyLabelChanged()
        {
            foreach (var con in connections.ToArray())
            {
                if (con.IsPartOfProgram)
                    con.DestinationPort.ConnectedSourceLabelChanged();
            }
        }

        /// <summary>
        /// Rejects both the same connection twice and a second connection to an input this output
        /// already feeds.
        /// </summary>
        internal void AddConnection(Connection con)
        {
            if (connections.Exists(existingCon => ReferenceEquals(existingCon, con) || ReferenceEquals(existingCon.DestinationPort, con.DestinationPort)))
                throw new InvalidOperationException("Connection added to port already exists.");

            connections.Add(con);
            OnConnectionAdded(con);
        }

        /// <summary>
        /// Removing a connection that is not present is a silent no-op and raises no callback.
        /// </summary>
        internal void RemoveConnection(Connection con)
        {
            if (connections.Remove(con))
                OnConnectionRemoved(con);
        }
        #endregion

        /// <summary>
        /// Connections are dropped before the base cleanup, inside a change transaction, so
        /// removing the port leaves no dangling connections.
        /// </summary>
        protected override void OnBeforePortRemoved()
        {
            this.DisconnectAll();
            base.OnBeforePortRemoved();
        }

        OutputPort ISiblingFinder<OutputPort>.FindSibling(ProgramModel clonedModel)
        {
            return (OutputPort) FindSibling(clonedModel);
        }
    }
}

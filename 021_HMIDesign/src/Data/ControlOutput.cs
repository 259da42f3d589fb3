using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using WelreVio;
using WelreVio.Program;

namespace HMI.Design.Data
{
    /// <summary>
    /// Represents HMI control output - type safe collection of connections.
    /// Corresponds to output property or event of a control.
    /// </summary>
    internal class ControlOutput : IControlPort
    {
        /// <summary>
        /// Owning control; its Component is read for property values and its ParentService supplies
        /// the change service and undo engine.
        /// </summary>
        HMIControl parent;
        MemberDescriptor property;
        HMI.Data.IGarmetraConverter converter;
        List<ControlGlobalParameter> ports;
        PinDataType suggestedType;
        HMIPortPropertyAttribute portAttribute;
        string userName;
        bool isHidden;
        bool isUserPort;
        HMIOutputConnector connector;

        /// <summary>
        /// Only property and event members are accepted; anything else throws ArgumentException. A
        /// property needs a converter for its own type, an event always uses the bool converter.
        /// </summary>
        internal ControlOutput(HMIControl parent, MemberDescriptor member, bool userPort)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            if (member == null)
                throw new ArgumentNullException("member");
            if (member is PropertyDescriptor)
            {
                PropertyDescriptor propertyDescriptor = (PropertyDescriptor)member;
                converter = HMI.Data.GarmetraConverterFactory.GetConverter(propertyDescriptor.PropertyType);
                if (converter == null)
                    throw new InvalidOperationException(String.Format("Cannot create HMI control output for property \"{0}\" - no appropriate converter found.", propertyDescriptor.Name));
                suggestedType = PortTypeInfo.GetPortType(propertyDescriptor);
            }
            else if (member is EventDescriptor)
            {
                converter = HMI.Data.GarmetraConverterFactory.GetConverter(typeof(bool));
                if (converter == null)
                    throw new InvalidOperationException(String.Format("Cannot create HMI control output for event \"{0}\" - no appropriate converter found for type bool.", member.Name));
                // Events carry no value, so the port is typed as Bool and GetData reports false
                // for them.
                suggestedType = new PinDataType("Bool");
            }
            else
            {
                throw new ArgumentException("Control member description for HMI output port is not a property or event.");
            }
            this.parent = parent;
            property = member;
            ports = new List<ControlGlobalParameter>();
            // Null when the member has no HMIPortPropertyAttribute; the output comparer then sorts
            // this output last.
            portAttribute = member.Attributes[typeof(HMIPortPropertyAttribute)] as HMIPortPropertyAttribute;
            userName = null;
            isHidden = false;
            isUserPort = userPort;
        }

        /// <summary>
        /// Gets control output name. This is output property name extended with "out" prefix.
        /// </summary>
        public string Name { get { return "out" + property.Name; } }

        /// <summary>
        /// Gets control output property or event descriptor.
        /// </summary>
        public MemberDescriptor ControlProperty { get { return property; } }

        /// <summary>
        /// Gets name defined by the user.
        /// </summary>
        public string UserName { get { return userName; } }

        /// <summary>
        /// Gets the help tip from control output property or event.
        /// </summary>
        public string Tip { get { return property.Description; } }

        /// <summary>
        /// Gets parent control.
        /// </summary>
        public HMIControl ParentControl { get { return parent; } }

        /// <summary>
        /// Gets the AML data converter from control member to numeric AML types.
        /// </summary>
        public HMI.Data.IGarmetraConverter Converter { get { return converter; } }

        /// <summary>
        /// Gets connector for control output port.
        /// </summary>
        public HMIOutputConnector Connector { get { if (connector == null) connector = new HMIOutputConnector(this); return connector; } }

        /// <summary>
        /// Gets list of associated avs output ports.
        /// Each port is connected to typeof(numericamr) and type of the port connection created in AVS program.
        /// </summary>
        public IList<ControlGlobalParameter> Ports { get { return ports.AsReadOnly(); } }

        /// <summary>
        /// Gets the attribute applied to component member, if any. Can be null reference.
        /// </summary>
        public HMIPortPropertyAttribute PortAttribute { get { return portAttribute; } }

        /// <summary>
        /// Finds associated output port that is connected to given typeof(numericamr).
        /// </summary>
        /// <returns>Null reference if not found.</returns>
        public ControlGlobalParameter FindPort(PinDataType type)
        {
            // At most one port per data type is kept, because GetPort and CreatePort both reuse a
            // port found here before adding a new one.
            return ports.Find(port => port.DataType == type);
        }

        /// <summary>
        /// Gets if any of the ports is connected.
        /// </summary>
        public bool IsConnected { get { return ports.Exists(port => port.IsConnected); } }

        /// <summary>
        /// Lists all connections (edges) of the node in the program graph.
        /// </summary>
        public IEnumerable<Connection> Connections
        {
            get
            {
                // Lazy iterator; adding or removing ports while it is being enumerated makes the
                // List enumerator throw.
                foreach (ControlGlobalParameter port in ports)
                    foreach (Connection connection in port.Connections)
                        yield return connection;
            }
        }

        /// <summary>
        /// Gets auto suggested numeric garmetra type for the port.
        /// </summary>
        public PinDataType DataType { get { return suggestedType; } }

        /// <summary>
        /// Gets current output value of the control.
        /// </summary>
        public object GetData()
        {
            MemberDescriptor md = property;
            PropertyDescriptor prop = md as PropertyDescriptor;
            if (prop != null)
                return prop.GetValue(parent.Component);
            if (md is EventDescriptor)
                return false;
            // The "%s" placeholder is not expanded by String.Format, so the property name does not
            // appear in this message.
            throw new InvalidOperationException(String.Format("Unable to determine data of control output property \"%s\".", property.Name));
        }

        /// <summary>
        /// Gets or sets if the port is hidden (port is not visible in HMI control container).
        /// If <see cref="IsHidden"/> is set while the port is connected, it is set to <b>false</b>.
        /// </summary>
        public bool IsHidden { get { return isHidden; } set { if (IsConnected) isHidden = false; else isHidden = value; } }

        /// <summary>
        /// Determines whether this port was created by user. If this is false, this is a default static port defined in <see cref="HMIControl.Outputs"/>.
        /// </summary>
        public bool IsUserPort { get { return isUserPort; } }

        #region IControlPort Members

        /// <summary>
        /// Gets or creates the associated avs output port connected to given typeof(numericamr).
        /// </summary>
        /// <param name="type">Output port type</param>
        public ControlGlobalParameter GetPort(PinDataType type)
        {
            // Reuses an existing port of the same type, so repeated calls for one type never add a
            // second port.
            var port = FindPort(type);
            if (port == null)
            {
                port = new ControlGlobalParameter(this, type);
                ports.Add(port);
            }
            return port;
        }

        #endregion

        /// <summary>
        /// Creates the associated avs output port connected to given typeof(numericamr) using specific placeholder to create the new port.
        /// This is used to create a new port at the exact output port where the link for the new port is to be created.
        /// </summary>
        /// <param name="type">Output port type</param>
        public ControlGlobalParameter CreatePort(PinDataType type, GlobalParameterBase placeholder)
        {
            var port = FindPort(type);
            if (port == null)
            {
                // Unlike GetPort, the new port is built from the given placeholder so it takes the
                // placeholder's place in the program graph.
                port = new ControlGlobalParameter(placeholder, this, type);
                ports.Add(port);
            }
            return port;
        }

        /// <summary>
        /// Removes specific global port if any it disconnects all links attached to the port.
        /// </summary>
        /// <returns><b>True</b> if port was found and removed; otherwise <b>false</b>.</returns>
        internal bool RemovePort(ControlGlobalParameter port)
        {
            // Removal from the list happens before port.Remove(), so the port is already detached
            // from this output when its links are dropped.
            if (!ports.Contains(port))
                return false;
            ports.Remove(port);
            port.Remove();
            return true;
        }

        /// <summary>
        /// Removes all global parameters and disconnects all links attached to the ports.
        /// </summary>
        internal void RemoveAllPorts()
        {
            // Returning early avoids opening an empty transaction when there is nothing to remove.
            if (ports.Count == 0)
                return;
            parent.ParentService.ProgramModel.ChangeService.BeginTransaction();
            try
            {
                // Iterates over a copy because BeforePortRemoved may change the ports list while
                // it runs.
                foreach (ControlGlobalParameter port in ports.ToArray())
                    port.BeforePortRemoved();
                ports.Clear();
            }
            finally
            {
                // The transaction is closed in finally so a failing port removal cannot leave it
                // open.
                parent.ParentService.ProgramModel.ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Called when the control is removed.
        /// </summary>
        internal void BeforeOutputRemoved()
        {
            RemoveAllPorts();
            // Only a non-empty user name is recorded for undo, so the name can be restored if the
            // removal is undone.
            if (!String.IsNullOrEmpty(UserName))
            {
                HMIUndoToDramevanProxy undoProxy = ParentControl.ParentService.GetService(typeof(UndoEngine)) as HMIUndoToDramevanProxy;
                if (undoProxy != null && undoProxy.IsActive)
                    undoProxy.AddUndoAction(new HMIControlPortUserNameLostUndoAction(this));
            }
        }

        /// <summary>
        /// Connection label is "HMI", or "&lt;user name&gt; (HMI)", e.g. "Speed (HMI)" for the user
        /// name "Speed".
        /// </summary>
        internal void SetConnectionName(Connection con)
        {
            if (String.IsNullOrEmpty(userName))
                con.Name = "HMI";
            else
                con.Name = String.Format("{0} (HMI)", userName); 
        }

        /// <summary>
        /// Sets the new port name. Names ending whitespaces are trimmed. If array of names is empty or null reference, the default port name is set.
        /// </summary>
        public void SetUserName(string name)
        {
            // Null, empty or whitespace-only input all become null, which selects the default
            // name; "  Speed " is stored as "Speed".
            if (name != null)
                name = name.Trim();
            if (name == String.Empty)
                name = null;
            // Returning here means an unchanged name records no undo action and opens no
            // transaction.
            if (name == userName)
                return;
            ProgramChangeService pcs = parent.ParentService.ProgramModel.ChangeService;
            pcs.BeginTransaction();
            try
            {
                // The undo action is added before userName changes so it can hold the previous
                // name.
                HMIUndoToDramevanProxy undoProxy = parent.ParentService.GetService(typeof(UndoEngine)) as HMIUndoToDramevanProxy;
                if (undoProxy != null && undoProxy.IsActive)
                    undoProxy.AddUndoAction(new HMIControlPortUserNameChangeUndoAction(this));
                userName = name;
                // Every connection is renamed and reported inside one transaction, so listeners
                // see one batched change.
                foreach (Connection con in Connections)
                {
                    SetConnectionName(con);
                    pcs.OnConnectionChanged(con);
                }
            }
            finally
            {
                pcs.EndTransaction();
            }
        }

        internal void ResetExecutionState()
        {
            foreach (ControlGlobalParameter gp in ports)
                gp.ResetExecutionState();
        }
    }
}

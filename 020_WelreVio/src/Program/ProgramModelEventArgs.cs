/*
 * Event argument classes that carry the item a program model event is about. Most settable
 * properties have internal setters, so only this assembly fills them, while the others receive
 * their values once through constructors. GlobalParameterEventArgs and QueueEventArgs work out
 * ProgramModel from their port instead of storing it.
 */
using System;

namespace WelreVio.Program
{
    public class MacrofilterEventArgs : EventArgs
    {
        /// <summary>
        /// Fixed at construction and read-only afterwards.
        /// </summary>
        public Macrofilter Macrofilter { get; }

        public MacrofilterEventArgs(Macrofilter macro)
        {
            Macrofilter = macro;
        }
    }

    /// <summary>
    /// Adds a flag given at construction which, unlike the inherited macrofilter, stays publicly
    /// settable.
    /// </summary>
    public class StartingMacrofilterEventArgs : MacrofilterEventArgs
    {
        public bool IsTemporary { get; set; }

        public StartingMacrofilterEventArgs(Macrofilter macro, bool isTemporary)
            : base(macro)
        {
            this.IsTemporary = isTemporary;
        }
    }

    public class MacrofilterVariantEventArgs : EventArgs
    {
        public MacrofilterVariant Variant { get;  internal set; }
    }

    public class ProgramModuleEventArgs : EventArgs
    {
        /// <summary>
        /// Program module.
        /// </summary>
        public ProgramModule ProgramModule { get; internal set; }
    }

    public class FilterInstanceEventArgs : EventArgs
    {
        public FilterInstance Instance { get;  internal set; }
    }

    public class VariantEndPortEventArgs : EventArgs
    {
        public VariantEndPort VariantEndPort { get;  internal set; }
    }

    public class PortEventArgs : EventArgs
    {
        /// <summary>
        /// Related port.
        /// </summary>
        public Port Port { get; internal set; }
    }

    public class HideablePortEventArgs : EventArgs
    {
        /// <summary>
        /// Related port.
        /// </summary>
        public IHideablePort Port { get; internal set; }
    }

    /// <summary>
    /// Base for events that name a model; the property is virtual, and the global parameter and
    /// queue arguments override it.
    /// </summary>
    public class ProgramModelEventArgs : EventArgs
    {
        public virtual ProgramModel ProgramModel { get; internal set; }
    }

    public class AttributeEventArgs : EventArgs
    {
        public AttributeType AttributeType { get; internal set; }
        public IFilterInstancePort Port { get; internal set; }
    }

    public class InstanceInputEventArgs : EventArgs
    {
        /// <summary>
        /// Related port.
        /// </summary>
        public FilterInstanceInput InputPort { get;  internal set; }

        /// <summary>
        /// Read from the input port on every access, so it follows that port's current parent
        /// program and throws when InputPort is unset.
        /// </summary>
        public ProgramModel ProgramModel => InputPort.ParentProgram;
    }

    public class InstanceOutputEventArgs : EventArgs
    {
        /// <summary>
        /// Filter instance output port.
        /// </summary>
        public FilterInstanceOutput OutputPort { get; }

        /// <summary>
        /// Internal constructor, so only this assembly can create these arguments.
        /// </summary>
        internal InstanceOutputEventArgs(FilterInstanceOutput output)
        {
            OutputPort = output;
        }
    }

    public class ConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// Related connection.
        /// </summary>
        public Connection Connection { get; }

        public ConnectionEventArgs(Connection con)
        {
            Connection = con;
        }
    }

    /// <summary>
    /// Carries the two former endpoints instead of the connection object.
    /// </summary>
    public class RemovedConnectionEventArgs : EventArgs
    {
        public Port SourcePort { get; private set; }
        public Port DestinationPort { get; private set; }

        public RemovedConnectionEventArgs(Port sourcePort, Port destinationPort)
        {
            this.SourcePort = sourcePort;
            this.DestinationPort = destinationPort;
        }
    }

    public class GlobalParameterEventArgs : ProgramModelEventArgs
    {
        public GlobalParameterPort GlobalParameter { get; internal set; }

        /// <summary>
        /// Always the global parameter's current parent program; setting the value through the base
        /// property throws NotSupportedException.
        /// </summary>
        public override ProgramModel ProgramModel
        {
            get { return GlobalParameter.ParentProgram; }
            internal set { throw new NotSupportedException(); }
        }
    }

    public class QueueEventArgs : ProgramModelEventArgs
    {
        public QueuePort QueuePort { get; internal set; }

        /// <summary>
        /// Derived from the queue port in the same way, and setting it throws as well.
        /// </summary>
        public override ProgramModel ProgramModel
        {
            get { return this.QueuePort.ParentProgram; }
            internal set { throw new NotSupportedException(); }
        }
    }

    public class ModuleUserTypeEventArgs : ProgramModelEventArgs
    {
        /// <summary>
        /// The module type
        /// </summary>
        public ModuleUserType UserType { get; internal set; }
    }

    public class AttachmentEventArgs : EventArgs
    {
        /// <summary>
        /// Related attachment.
        /// </summary>
        public Attachment Attachment { get; internal set; }
    }

    /// <summary>
    /// Carries the old and new names, fixed by a constructor that only this assembly can call.
    /// </summary>
    public class MacrofilterRenamedEventArgs : EventArgs
    {
        public string PreviousName { get; }
        public string NewName { get; }

        internal MacrofilterRenamedEventArgs(string prevName, string newName)
        {
            this.PreviousName = prevName;
            this.NewName = newName;
        }
    }

    /// <summary>
    /// Breakpoint location before and after the change for the given element.
    /// </summary>
    public class BreakPointEventArgs : EventArgs
    {
        public ModelElementHost Element { get; }
        public ExecutionBreakPointLocation PrevValue { get; }
        public ExecutionBreakPointLocation NewValue { get; }

        internal BreakPointEventArgs(ModelElementHost element, ExecutionBreakPointLocation prevValue, ExecutionBreakPointLocation newValue)
        {
            this.Element = element;
            this.PrevValue = prevValue;
            this.NewValue = newValue;
        }
    }

    /// <summary>
    /// Label change on a port, with both the old and the new text.
    /// </summary>
    public class DataSourceLabelChangedEventArgs : EventArgs
    {
        public ILabelablePort Port { get; }
        public string PreviousLabel { get; }
        public string NewLabel { get; }

        internal DataSourceLabelChangedEventArgs(ILabelablePort port, string previousLabel, string newLabel)
        {
            this.Port = port;
            this.PreviousLabel = previousLabel;
            this.NewLabel = newLabel;
        }
    }
}

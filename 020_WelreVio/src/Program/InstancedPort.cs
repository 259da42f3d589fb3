using WelreVio.Data;
using ZENLEVIO.Common;
using System;
using System.Diagnostics;

namespace WelreVio.Program
{
    /// <summary>
    /// Represents a combination of Port and a MacrofilterInstance. This
    /// represents a reference to a port instance which has actual value.
    /// </summary>
    [DebuggerDisplay("InstancedPort: {FullLocationDescription}")]
    public sealed class InstancedPort : IEquatable<InstancedPort>
    {
        private Port originalPort;
        private MacrofilterInstance parentInstance;

        /// <summary>
        /// Instantiates a new instance of InstancedPort class.
        /// </summary>
        /// <param name="originalPort">The original port.</param>
        /// <param name="parentInstance">The parent instance.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Argument is null
        /// or
        /// Argument is null
        /// </exception>
        /// <exception cref="ArgumentNullException">Argument is null</exception>
        /// <exception cref="ArgumentNullException">Argument is null</exception>
        /// <exception cref="ArgumentException">
        /// Port doesn't belong to the selected macro, so it can't be
        /// instanced in this macro.
        /// </exception>
        public InstancedPort(Port originalPort, MacrofilterInstance parentInstance)
        {
            if (originalPort == null)
                throw new ArgumentNullException("originalPort");

            if (parentInstance == null)
                throw new ArgumentNullException("parentInstance");

            // A port can only be paired with an instance of the macro that defines it.
            if (parentInstance.MacrofilterClass != originalPort.ParentMacro)
                throw new ArgumentException("Port doesn't belong to the selected macro, so it can't be instanced in this macro.");

            this.originalPort = originalPort;
            this.parentInstance = parentInstance;
        }

        /// <summary>
        /// Used only by MakeNonInstanced; the parent instance is left null.
        /// </summary>
        private InstancedPort(Port originalPort)
        {
            if (originalPort == null)
                throw new ArgumentNullException("originalPort");

            this.originalPort = originalPort;
            this.parentInstance = null;
        }

        /// <summary>
        /// Gets the original port.
        /// </summary>
        /// <value>The original port.</value>
        public Port OriginalPort
        {
            get
            {
                return originalPort;
            }
        }

        /// <summary>
        /// Gets the parent instance.
        /// </summary>
        /// <value>The parent instance.</value>
        public MacrofilterInstance ParentInstance
        {
            get
            {
                return parentInstance;
            }
            internal set
            {
                // Once an instance is set it cannot be cleared back to null; a port made without
                // an instance may still receive one.
                if (value == null && parentInstance != null)
                    throw new ArgumentNullException("value");

                parentInstance = value;
            }
        }

        /// <summary>
        /// Gets the executor identifier.
        /// </summary>
        /// <value>The executor identifier.</value>
        public int ExecutorId
        {
            get
            {
                // A port without an instance reports executor -1, which is passed on to
                // LockDataStream.
                if (parentInstance == null)
                    return -1;
                return parentInstance.ExecutorId;
            }
        }

        private String InstanceIdentifier()
        {
            return String.Empty;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public String Name
        {
            get { return this.InstanceIdentifier() + this.originalPort.Name; }
        }

        /// <summary>
        /// Gets the full location description.
        /// </summary>
        /// <value>The full location description.</value>
        public String FullLocationDescription
        {
            get { return this.InstanceIdentifier() + this.originalPort.FullLocationDescription; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has static value.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has static value; otherwise, <c>false</c>.
        /// </value>
        public bool HasStaticValue
        {
            get { return originalPort.HasStaticValue; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            get { return originalPort.IsValid; }
        }

        /// <summary>
        /// The macrofilter pin the original port is: a register start, another variant start
        /// (an input), or a variant end (an output or register end).
        /// </summary>
        public InstancedPortType Type
        {
            get
            {
                if (originalPort is RegisterVariantStartPort)
                    return InstancedPortType.MacroPinRegister;
                if (originalPort is VariantStartPort)
                    return InstancedPortType.MacroPinInput;
                if (originalPort is VariantEndPort)
                    return InstancedPortType.MacroPinEnd;
                return InstancedPortType.Other;
            }
        }

        /// <summary>
        /// False when the port can be hidden and is hidden.
        /// </summary>
        public bool IsVisible
        {
            get { return !(originalPort is IHideablePort hideablePort && hideablePort.IsHidden); }
        }

        /// <summary>
        /// Locks a port value so it's safe to use it. Has to be released to let the values propagate.
        /// </summary>
        /// <param name="timeout">Maximum time in miliseconds that should be spent on waiting for port value. Negative value means infinity timeout.</param>
        public PortStreamRef LockDataStream(int timeout)
        {
            return originalPort.LockDataStream(ExecutorId, timeout);
        }

        /// <summary>
        /// Gets the parent macrofilter variant.
        /// </summary>
        /// <value>The parent macrofilter variant.</value>
        public MacrofilterVariant ParentMacroVariant
        {
            get { return originalPort.ParentMacroVariant; }
        }

        /// <summary>
        /// Gets the parent macrofilter.
        /// </summary>
        /// <value>The parent macrofilter.</value>
        public Macrofilter ParentMacro
        {
            get { return originalPort.ParentMacro; }
        }

        /// <summary>
        /// Gets the parent module.
        /// </summary>
        /// <value>The parent module.</value>
        public ProgramModule ParentModule
        {
            get { return originalPort.ParentModule; }
        }

        /// <summary>
        /// Gets the parent program.
        /// </summary>
        /// <value>The parent program.</value>
        public ProgramModel ParentProgram
        {
            get { return originalPort.ParentProgram; }
        }

        /// <summary>
        /// Gets the type of the port data.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Port has no data type.
        /// </exception>
        /// <value>The type of the data.</value>
        public PinDataType DataType
        {
            get
            {
                return this.originalPort.DataType;
            }
        }

        #region IEquatable members

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public bool Equals(InstancedPort other)
        {
            if (object.ReferenceEquals(other, this))
                return true;

            var port = other;
            if (port == null)
                return false;

            // Two wrappers are equal when they share both the instance and the port by reference,
            // so two non-instanced wrappers of one port are equal.
            return (this.parentInstance == port.parentInstance &&
                this.originalPort == port.originalPort);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as InstancedPort);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // int.MinValue stands in for a null instance so non-instanced ports still hash
            // consistently with Equals.
            return ((this.parentInstance != null ? (this.parentInstance.GetHashCode() * 17) : int.MinValue) ^ this.originalPort.GetHashCode());
        }
        #endregion

        /// <summary>
        /// Wraps given port into InstancedPort wrapper, but does not instantiate the port.
        /// </summary>
        /// <param name="port">Port to be wrapped.</param>
        public static InstancedPort MakeNonInstanced(Port port)
        {
            return new InstancedPort(port);
        }
    }
}

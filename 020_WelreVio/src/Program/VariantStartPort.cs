/*
 * Models the start port inside a macrofilter that passes on data from the shared
 * VariantableStartPort parent. Name, identifier, tip, validity and problem descriptions all come
 * from the parent, and LockDataStream forwards to it. Unlike the end port, it belongs to the macro
 * rather than to a variant, and ParentMacroVariant throws NotSupportedException.
 * UndoVariantStartPortLocator finds the port again from the macro and the port name.
 */
using System;
using ZENLEVIO.Common;

namespace WelreVio.Program
{    
    /// <summary>
    /// Represents a port that is a part of a macrofilter variant and is fed
    /// with data from the parent macrofilter's input port.
    /// </summary>
    public abstract class VariantStartPort : OutputPort
    {
        private VariantableStartPort parent;
        private Macrofilter parentMacro;

        /// <summary>
        /// Determines whether the port is visible outside the macrofilter
        /// (on its external interface).
        /// </summary>
        public abstract bool IsVisibleOutsideMacro
        {
            get;
        }

        public override Macrofilter ParentMacro
        {
            get
            {
                return parentMacro;
            }
        }

        public VariantableStartPort Parent
        {
            get
            {
                return parent;
            }
        }

        public override ProgramModel ParentProgram
        {
            get
            {
                return parentMacro.ParentProgram;
            }
        }
        
        public override MacrofilterVariant ParentMacroVariant
        {
            get
            {
                // Start ports have no variant. Callers that may be given a start port must test
                // its type before reading this, as VariantEndPort.CheckConnectionWith does.
                throw new NotSupportedException();
            }
        }

        public override MacrofilterVariantSection ParentMacroSection
        {
            get
            {
                return null;
            }
        }
        
        public override ProgramModule ParentModule
        {
            get
            {
                return ParentMacro.ParentModule;
            }
        }

        public override bool IsValid
        {
            get
            {
                return parent.IsValid;
            }
        }

        public override IProgramProblem GetProblemDescription()
        {
            return parent.GetProblemDescription();
        }

        public override string Identifier
        {
            get
            {
                return parent.Identifier;
            }
        }

        public override string Name
        {
            get
            {
                return parent.Name;
            }
        }

        public override PortPropertyName Property
        {
            get
            {
                return PortPropertyName.Empty;
            }
        }

        public override IDescribedItem ParentDescription
        {
            get
            {
                return parent.ParentDescription;
            }
        }

        public override string Tip
        {
            get
            {
                return parent.Tip;
            }
        }

        public override string ShortLocationDescription
        {
            get
            {
                return Parent.ShortLocationDescription;
            }
        }

        public override string FullLocationDescription
        {
            get
            {              
                if (ParentMacro.Structure != MacroStructure.VariantStep)
                {
                    return Parent.FullLocationDescription;
                }
                else
                {
                    // The result is the parent's full description for every macro structure; no
                    // variant label is added.
                    return string.Format("{0}", Parent.FullLocationDescription);
                }
            }
        }

        public override string ItemType
        {
            get
            {
                return Translator.Tr("Macrofilter variant start port");
            }
        }

        internal VariantStartPort(VariantableStartPort parent,
            Macrofilter parentMacro)
        {
            // A null parent or macro throws ArgumentException.
            if (parent == null)
                throw new ArgumentException("Parent port must not be null.");
            if (parentMacro == null)
                throw new ArgumentException(
                    "VariantMacrofilterInput's Parent Variant cannot be null.");
            this.parent = parent;
            this.parentMacro = parentMacro;
        }

        /// <summary>
        /// Clone constructor. The stencil's macro and the new parent's macro must have the same
        /// Name, and the copy is bound to the parent's macro.
        /// </summary>
        protected VariantStartPort(VariantStartPort stencil,
            VariantableStartPort parent)
        {
            this.parent = parent;
            if (stencil.ParentMacro.Name != parent.ParentMacro.Name)
            {
                throw new ArgumentException("Invalid macro for clone deep!");
            }

            this.parentMacro = parent.ParentMacro;
        }

        protected override bool CheckConnectionWith(InputPort input, out string errorMessage)
        {
            // Inputs without a macro pass. Any other input must be in this port's macro, and no
            // variant is checked.
            if (input.ParentMacro != null)
                if (input.ParentMacro != ParentMacro)
                {
                    errorMessage = Translator.Tr("Invalid cross macro connection");
                    return false;
                }

            errorMessage = String.Empty;
            return true;
        }

        public override PortStreamRef LockDataStream(int instanceId, int timeout)
        {
            // Holds no data of its own and returns the parent's stream for the same instance and
            // timeout.
            return parent.LockDataStream(instanceId, timeout);
        }

        public override IUndoPortLocator CreatePortLocator()
        {
            return new UndoVariantStartPortLocator(this);
        }
    }

    internal class UndoVariantStartPortLocator : UndoMacroLocator, IUndoPortLocator
    {
        private string portName;

        public UndoVariantStartPortLocator(VariantStartPort port) : base(port.ParentMacro)
        {
            portName = port.Name;
        }

        public Port GetVariantStartPort()
        {
            Macrofilter macro = GetMacro();

            // Only one out of these can be logically true at any given moment
            // so it's okay to try to find a port in every one of these
            // collections and do a nonempty merge on them.
            VariantStartPort port = macro.FindInput(portName)?.Port ??
                                    macro.FindRegisterByPrevPort(portName)?.StartPort?.Port ??
                                    macro.FindStartPortProperty(portName)?.Port;
            
            // Thrown only when all three lookups fail to find the name.
            if (port == null)
                throw new InvalidOperationException(string.Format(
                    "Unable to locate start port \"{0}\" of macrofilter \"{1}\".",
                    portName, macro.FullLocationDescription));

            return port;
        }

        public Port GetPort()
        {
            return GetVariantStartPort();
        }

        protected bool Equals(UndoVariantStartPortLocator other)
        {
            // Two locators are equal when the base macro locators are equal and the port names
            // match.
            return base.Equals(other) && portName == other.portName;
        }

        public override int GetHashCode()
        {
            // Combines the base hash with the name hash, consistent with Equals.
            return base.GetHashCode() ^ portName.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UndoVariantStartPortLocator);
        }
    }
}

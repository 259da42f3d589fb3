/*
 * The start port of a register across all variants. It wraps one RegisterVariantStartPort in Port
 * and, optionally, a PortWithDroppedNullability. Its name uses the "prev" prefix, and its tip and
 * data type come from the register. Its executor block pointer is the macro's register inputs
 * block. Port is created by InitPort or, for clones, by cloning the stencil's port.
 */
using System;
using WelreVio.ProgramAnalysis;
using TallaRo;
using Garmetra;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    public class RegisterVariantableStartPort : VariantableStartPort
    {
        private MacrofilterRegister parentRegister;

        /// <summary>
        /// The port is a fork when the macro's Fork is this port's register.
        /// </summary>
        public override bool IsFork => ParentMacro.Fork == Parent;

        /// <summary>
        /// The port counts as connected if either the main port or the port with dropped
        /// nullability is connected.
        /// </summary>
        public override bool IsConnected => Port.IsConnected || (PortWithDroppedNullability != null && PortWithDroppedNullability.IsConnected);

        public override string Tip => parentRegister.Tip;

        public override string Identifier => Name;

        /// <summary>
        /// For example, CoreName "Count" gives "prevCount".
        /// </summary>
        public override string Name => string.Format("prev{0}", parentRegister.CoreName);

        public override PortPropertyName Property => PortPropertyName.Empty;

        public override string ShortLocationDescription => Translator.Tr("Macrofilter register start port ({0})", Name);

        public override string FullLocationDescription => Translator.Tr("Macrofilter {1} register start port ({0})", Name, ParentDescription.FullLocationDescription);

        public MacrofilterRegister Parent => parentRegister;

        public override string ItemType => Translator.Tr("Register start port");

        public override PinDataType DataType => parentRegister.DataType;

        public override IntPtr ExecutorBlockPtr => ParentMacro.ExecutorRegisterInputsBlockPtr;

        internal RegisterVariantableStartPort(MacrofilterRegister parent)
            : base(parent.ParentMacro)
        {
            // base(parent.ParentMacro) runs first, so a null parent throws there, while generic
            // types are rejected here.
            if (parent == null || parent.DataType == null || parent.DataType.IsGeneric)
                throw new ArgumentException();
            parentRegister = parent;
        }

        RegisterVariantableStartPort(RegisterVariantableStartPort stencil, MacrofilterRegister parentRegister)
            : base(stencil, parentRegister.ParentMacro)
        {
            this.parentRegister = parentRegister;
            // The stencil's Port must be a RegisterVariantStartPort, or the cast throws. Both
            // ports are cloned with this object as their parent.
            Port = ((RegisterVariantStartPort)stencil.Port).CloneDeep(this);
            PortWithDroppedNullability = stencil.PortWithDroppedNullability?.CloneDeep(this);
        }

        /// <summary>
        /// Creates only the main port; PortWithDroppedNullability is not set here.
        /// </summary>
        internal override void InitPort(Macrofilter parentMacro)
        {
            Port = new RegisterVariantStartPort(this, parentMacro);
        }

        public override bool Move(int delta)
        {
            return parentRegister.Move(delta);
        }

        public RegisterVariantableStartPort CloneDeep(MacrofilterRegister clonedParentRegister)
        {
            if (clonedParentRegister == null)
                throw new NullReferenceException("Parent register can't be null");
            return new RegisterVariantableStartPort(this, clonedParentRegister);
        }

        public override VariantableStartPort FindSibling(ProgramModel clonedModel)
        {
            return ParentMacro.FindSibling(clonedModel).FindRegister(parentRegister.Name).StartPort;
        }
    }
}

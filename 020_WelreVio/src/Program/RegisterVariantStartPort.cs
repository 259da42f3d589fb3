/*
 * The start port of a macrofilter register, owned by a RegisterVariantableStartPort. Its data type
 * comes from the register, and it is never visible outside the macro. Cloning rebinds it to a new
 * parent, and FindSibling finds its counterpart in a cloned model.
 */
using System.Linq;
using WelreVio.UndoEngine;
using TallaRo;
using Garmetra;

namespace WelreVio.Program
{
    public class RegisterVariantStartPort : VariantStartPort
    {
        public new RegisterVariantableStartPort Parent => (RegisterVariantableStartPort)base.Parent;


        public MacrofilterRegister Register => Parent.Parent;

        /// <summary>
        /// Null when the register has no default source input.
        /// </summary>
        public VariantStartPort DefaultSourceInputVariant => Register.DefaultSourceInput?.Port;

        public override PinDataType DataType => Register.DataType;

        public override bool IsVisibleOutsideMacro => false;

        internal RegisterVariantStartPort(RegisterVariantableStartPort parent, Macrofilter macrofilter)
            : base(parent, macrofilter)
        {
        }

        RegisterVariantStartPort(RegisterVariantStartPort stencil, RegisterVariantableStartPort parentStartPort)
            : base(stencil, parentStartPort)
        {
        }

        public RegisterVariantStartPort CloneDeep(RegisterVariantableStartPort clonedParentStartPort)
        {
            // A null parent throws explicitly instead of producing a port with no owner.
            if (clonedParentStartPort == null)
                throw new System.NullReferenceException("Parent start port can't be null");
            return new RegisterVariantStartPort(this, clonedParentStartPort);
        }

        public override Port FindSibling(ProgramModel clonedModel)
        {
            // Finds the register whose start port has this name and takes that start port's Port.
            // First throws if no register matches, and the as-cast gives null if the Port is of
            // another class.
            RegisterVariantStartPort port = ParentMacro.FindSibling(clonedModel).Registers.First(p => p.StartPort.Name == Name).StartPort.Port as RegisterVariantStartPort;
            return port;
        }
    }
}

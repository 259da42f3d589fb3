/*
 * The end port of a register across all variants. It holds one RegisterVariantEndPort for each
 * variant that can assign outputs, adding and removing them as variants are added and removed.
 * Tip, data type and name come from the register, and moves are delegated to it. A deep clone
 * clones each variant port with the new owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRo;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    public class RegisterVariantableEndPort : VariantableEndPort
    {
        MacrofilterRegister parentRegister;
        readonly List<RegisterVariantEndPort> variantEndPorts = new List<RegisterVariantEndPort>();

        /// <summary>
        /// Exposes the list as a read-only view, so ports are added only by AddVariant or by
        /// cloning.
        /// </summary>
        public override System.Collections.Generic.IList<VariantEndPort> Variants => ListExtension<VariantEndPort>.CastAsReadOnly<RegisterVariantEndPort>(variantEndPorts);

        /// <summary>
        /// The port counts as connected if any of its variant ports is.
        /// </summary>
        public override bool IsConnected => variantEndPorts.Any(p => p.IsConnected);

        public override string Tip => parentRegister.Tip;

        /// <summary>
        /// For example, a register with CoreName "Count" gives "nextCount".
        /// </summary>
        public override string Name => "next" + parentRegister.CoreName;

        public override PortPropertyName Property => PortPropertyName.Empty;

        public override string ShortLocationDescription => Translator.Tr("Macrofilter {1} register end port ({0})", Name, Parent.Name);

        public override string FullLocationDescription => Translator.Tr("Macrofilter {1} register end port ({0})", Name, ParentDescription.FullLocationDescription);

        public MacrofilterRegister Parent => parentRegister;

        public override string ItemType => Translator.Tr("Register end port");

        public override PinDataType DataType => parentRegister.DataType;

        /// <summary>
        /// A new Garmetra.Null is created on every read.
        /// </summary>
        public override Garmetra.Data DefaultData => new Garmetra.Null();

        public override bool IsExpandable => StructInputAnalyzer.IsPortCreatable(DataType, DataType);

        internal RegisterVariantableEndPort(MacrofilterRegister parent)
            : base(parent.ParentMacro)
        {
            // base(parent.ParentMacro) runs first, so a null parent throws NullReferenceException
            // there before this check. Generic data types are rejected with ArgumentException.
            if (parent == null || parent.DataType == null || parent.DataType.IsGeneric)
                throw new ArgumentException();
            parentRegister = parent;
        }

        RegisterVariantableEndPort(RegisterVariantableEndPort stencil, MacrofilterRegister parentRegister)
            : base(stencil, parentRegister.ParentMacro)
        {
            this.parentRegister = parentRegister;
            // Each stencil port is cloned with this object as its new owner.
            foreach (RegisterVariantEndPort endPort in stencil.variantEndPorts)
                variantEndPorts.Add(endPort.CloneDeep(this));
        }

        /// <summary>
        /// Removes every port that belongs to the given variant.
        /// </summary>
        internal override void RemoveVariant(MacrofilterVariant variant)
        {
            variantEndPorts.RemoveAll(vep => vep.ParentMacroVariant == variant);
        }

        internal override void AddVariant(MacrofilterVariant variant)
        {
            // Variants that cannot assign outputs get no end port.
            if (variant.CanAssignOutputs)
                variantEndPorts.Add(new RegisterVariantEndPort(this, variant));
        }

        public override bool Move(int delta)
        {
            return parentRegister.Move(delta);
        }

        public new RegisterVariantEndPort GetVariantPort(MacrofilterVariant variant)
        {
            return (RegisterVariantEndPort)base.GetVariantPort(variant);
        }

        public RegisterVariantableEndPort CloneDeep(MacrofilterRegister clonedParentRegister)
        {
            if (clonedParentRegister == null)
                throw new NullReferenceException("Parent register can't be null");
            return new RegisterVariantableEndPort(this, clonedParentRegister);
        }

        /// <summary>
        /// Finds the register by name in the cloned macro and returns its end port.
        /// </summary>
        public override VariantableEndPort FindSibling(ProgramModel clonedModel)
        {
            return ParentMacro.FindSibling(clonedModel).FindRegister(parentRegister.Name).EndPort;
        }
    }
}

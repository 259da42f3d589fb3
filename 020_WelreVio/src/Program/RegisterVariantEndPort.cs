/*
 * The per-variant end port of a macrofilter register. It is owned by a RegisterVariantableEndPort
 * and reaches its MacrofilterRegister through that owner. The port can be hidden, which
 * disconnects it and refuses new connections. Visibility changes are reported to ChangeService
 * inside one transaction. Deep cloning copies the hidden state and the port attributes under a new
 * parent, and FindSibling finds the matching port in a cloned model.
 */
using System;
using System.Linq;
using WelreVio.UndoEngine;
using TallaRo;
using Garmetra;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    public class RegisterVariantEndPort : VariantEndPort, IHideablePort
    {
        private bool isHidden;

        public new RegisterVariantableEndPort Parent => (RegisterVariantableEndPort)base.Parent;

        public MacrofilterRegister Register => Parent.Parent;

        public override bool IsHiddable => true;

        public override bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                // Setting the current value again does nothing: no transaction is opened and no
                // notifications are sent.
                if (value == isHidden)
                    return;

                // The transaction groups the disconnect and all notifications, and finally makes
                // sure EndTransaction runs even if a step throws.
                ChangeService.BeginTransaction();
                try
                {
                    // Hiding disconnects the port before the before-change notification. Showing
                    // it again does not restore the connections.
                    if (value)
                        Disconnect();
                    ChangeService.OnBeforePortVisibilityChanged(this);
                    isHidden = value;
                    ChangeService.OnPortVisibilityChanged(this);
                    ChangeService.OnMacrofilterChanged(ParentMacro);
                }
                finally
                {
                    ChangeService.EndTransaction();
                }
            }
        }

        internal RegisterVariantEndPort(RegisterVariantableEndPort parent, MacrofilterVariant parentMacroVariant)
            : base(parent, parentMacroVariant)
        {
            // Starts from the register's default data and marks it as defined.
            InternalSetDefaultData(parent.Parent.DefaultData);
            DefaultDataUndefined = false;
        }

        RegisterVariantEndPort(RegisterVariantEndPort stencil, RegisterVariantableEndPort parentEndPort)
            : base(stencil, parentEndPort)
        {
            isHidden = stencil.isHidden;

            // The children list must exist before CopyAttributesFrom clears and refills it.
            InitAttributes();
            CopyAttributesFrom(stencil);
        }

        protected override bool CheckConnectionWith(OutputPort output, PinDataType outputDataType, PinDataType inputDataType, out string errorMessage)
        {
            // Expanded and hidden ports are rejected with translated messages before the base
            // checks run.
            if (IsExpanded)
            {
                errorMessage = Translator.Tr("Cannot create connection to expanded port.");
                return false;
            }

            if (isHidden)
            {
                errorMessage = Translator.Tr("Cannot create connection to disabled variant register.");
                return false;
            }

            return base.CheckConnectionWith(output, outputDataType, inputDataType, out errorMessage);
        }

        protected override void OnBeforePortRemoved()
        {
            base.OnBeforePortRemoved();
            // When a hidden port is removed with the undo engine active, a
            // PortVisibilityLostUndoAction is recorded after the base handling.
            if (IsHidden && ChangeService.IsUndoEngineActive)
                ChangeService.UndoEngine.AddUndoAction(new PortVisibilityLostUndoAction(this));
        }

        public RegisterVariantEndPort CloneDeep(RegisterVariantableEndPort clonedParentEndPort)
        {
            if (clonedParentEndPort == null)
                throw new NullReferenceException("Parent end port can't be null");
            return new RegisterVariantEndPort(this, clonedParentEndPort);
        }

        public override Port FindSibling(ProgramModel clonedModel)
        {
            // Matches by Name among the cloned variant's register end ports. First throws if there
            // is no match.
            RegisterVariantEndPort port = ParentMacroVariant.FindSibling(clonedModel).RegisterEndPorts.First(p => p.Name == Name);
            return port;
        }
    }
}

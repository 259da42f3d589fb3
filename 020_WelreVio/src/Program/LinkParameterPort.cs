/*
 * Represents a global parameter whose value is linked from a file: it holds a file path and a
 * concrete data type, checked both in the constructor and in SetProperties. Connections from it
 * may only go to Garmetra-typed inputs, and the port removes itself once its last connection is
 * removed. ToGarmetra writes it as a GlobalParameter struct whose default value is a LinkedData
 * literal holding the file name. LockDataStream looks up the runtime stream by identifier.
 * SetProperties and port removal record undo actions through ChangeService when its undo engine is
 * active.
 */
using System;
using ZENLEVIO.Common;
using WelreVio.Repository;

namespace WelreVio.Program
{
    /// <summary>
    /// Port representing link file into runtime program.
    /// </summary>
    public class LinkParameterPort : GlobalParameterBase, ISiblingFinder<LinkParameterPort>
    {
        /// <summary>
        /// Always valid and non-generic, because both the constructor and SetProperties reject any
        /// other type before assigning it.
        /// </summary>
        private PinDataType dataType;

        public LinkParameterPort(ProgramModule parentModule, string identifier, PinDataType dataType, string path)
            : base(parentModule, identifier)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("Invalid file name for link parameter.");
            // Null, invalid and generic types are rejected; SetProperties repeats these same
            // checks together with the path check.
            if (dataType == null || !dataType.IsValid || dataType.IsGeneric)
                throw new ArgumentException("Invalid data type for link parameter.");

            this.dataType = dataType;
            this.path = path;
        }

        /// <summary>
        /// Copy used by CloneDeep; it takes the path and the data type from the stencil and
        /// attaches the copy to the given module.
        /// </summary>
        private LinkParameterPort(LinkParameterPort stencil, ProgramModule parentModule)
            : base(stencil, parentModule)
        {
            this.dataType = stencil.dataType;
            this.path = stencil.path;
        }

        #region ProgramNode Members

        protected override bool CheckConnectionWith(InputPort input, out string errorMessage)
        {
            // Any destination that is not a GarmetraTypedInput fails; on success errorMessage is
            // set to an empty string.
            if (!(input is GarmetraTypedInput))
            {
                errorMessage = "Bad connection. Only inputs can be linked to a files.";
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Every connection is labelled "FILE" and marked broken, not rejected, when its
        /// destination is not an GARMETRA-typed input.
        /// </summary>
        protected override void OnConnectionAdded(Connection con)
        {
            con.Name = "FILE";
            string buggerMsg;
            if (!CheckConnectionWith(con.DestinationPort, out buggerMsg))
                con.SetBroken(true, buggerMsg);
        }

        protected override void OnConnectionRemoved(Connection con)
        {
            // The base handler runs first, so IsConnected already reflects the removal; dropping
            // the last connection removes the whole port.
            base.OnConnectionRemoved(con);
            if (!IsConnected)
                Remove();
        }

        #endregion

        #region IDescribedItem Members

        public override string TooltipTitle
        {
            get
            {
                return Translator.Tr("Link from File");
            }
        }

        public override string Name
        {
            get { return Identifier; }
        }

        /// <summary>
        /// Location, that describes item only in the context of containing program.
        /// </summary>
        public override string ShortLocationDescription
        {
            get { return string.Format(Name); }
        }

        /// <summary>
        /// Location, that describes item both in the context of containing program and macros.
        /// </summary>
        public override string FullLocationDescription
        {
            get { return ShortLocationDescription; }
        }

        /// <summary>
        /// Item that can be used as reference, when building full location description.
        /// </summary>
        public override IDescribedItem ParentDescription
        {
            get { return ParentProgram; }
        }

        public override string ItemType
        {
            get { return Translator.Tr("Link from file"); }
        }

        #endregion

        #region GlobalParameterPort Members

        public override PortStreamRef LockDataStream(int instanceId, int timeout)
        {
            // Only Identifier is used for the lookup, so instanceId and timeout have no effect; a
            // zero pointer yields PortStreamRef.Empty instead of an exception.
            IntPtr streamPtr = ZENLEVIO.Common.Executor.GetGlobalParameterStream(Identifier);
            if (streamPtr == IntPtr.Zero)
                return PortStreamRef.Empty;
            return PortStreamRef.FromStream(dataType.ToGarmetraType(), streamPtr);
        }

        #endregion

        public override string Tip { get { return string.Empty; } }

        public override PinDataType DataType { get { return dataType; } }

        public override Garmetra.Data DefaultData { get { return null; } }

        /// <summary>
        /// Always private, and ToGarmetra writes it in lower case as "private".
        /// </summary>
        public override GlobalParameterAccess Access { get { return GlobalParameterAccess.Private; } }

        internal override Garmetra.Struct ToGarmetra()
        {
            // Builds the struct from the GlobalParameter type, then fills Port.Name with
            // Identifier, Port.Type with the type expression, Port.Default with an RValue, and
            // Access.
            Garmetra.Struct s = new Garmetra.Struct(Garmetra.Type.Env.GetType("GlobalParameter"));
            Garmetra.Struct portValue = s["Port"].asStruct();
            portValue["Name"].asString().Value = Identifier;
            portValue["Type"].asString().Value = DataType.GetFullTypeExpression();

            Garmetra.Struct def = Garmetra.Type.Env.NewData("RValue").asStruct();
            Garmetra.Struct args = Garmetra.Type.Env.NewData("LinkedData").asStruct();
            args["FileName"].asString().Value = path;
            // The RValue Literal union is set to its LinkedData case, whose FileName is the path;
            // Type repeats the port's type expression.
            def["Literal"].asUnion().Set("LinkedData", args);
            def["Type"].asString().Value = dataType.GetFullTypeExpression();

            portValue["Default"] = def;
            s["Access"].asString().Value = Access.ToString().ToLower();

            return s;
        }

        protected override void OnBeforePortRemoved()
        {
            base.OnBeforePortRemoved();
            // The undo action is added after the base handler has run and only while the undo
            // engine is active.
            if (ChangeService.IsUndoEngineActive)
                ChangeService.UndoEngine.AddUndoAction(new LinkGlobalParameterRemoveUndoAction(this));
        }

        #region memembers

        /// <summary>
        /// Path to linked file
        /// </summary>
        private string path;

        public string Path { get { return path; } }

        public void SetProperties(string path, PinDataType dataType)
        {
            // When both values equal the current ones, the method returns before any validation,
            // transaction or undo action.
            if (this.path == path && this.dataType == dataType)
                return;

            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("Invalid file name for link parameter.");
            if (dataType == null || !dataType.IsValid || dataType.IsGeneric)
                throw new ArgumentException("Invalid data type for link parameter.");

            // The undo action is added inside the transaction before path or type is assigned;
            // EndTransaction runs in finally even if a step throws.
            ChangeService.BeginTransaction();
            try
            {
                if (ChangeService.IsUndoEngineActive)
                    ChangeService.UndoEngine.AddUndoAction(new LinkGlobalParameterChangeUndoAction(this));

                this.path = path;

                // A change of path alone sends no notification; only a type change notifies
                // listeners and ChangeService.
                if (this.dataType != dataType)
                {
                    this.dataType = dataType;
                    NotifyTypeChange();
                    ChangeService.OnPortTypeChanged(this);

                    // Each connection whose destination port has a parent macro registers that
                    // macro as affected; destinations with no macro are skipped.
                    foreach (var con in Connections)
                    {
                        if (con.DestinationPort.ParentMacro != null)
                            ChangeService.AddAffectedMacro(con.DestinationPort.ParentMacro);
                    }
                }
            }
            finally
            {
                ChangeService.EndTransaction();
            }
        }

        internal void SetModule(ProgramModule newParentModule)
        {
            // The new module must be non-null and belong to the same program as the port,
            // otherwise ArgumentException is thrown.
            if (newParentModule == null || newParentModule.ParentProgram != ParentProgram)
                throw new ArgumentException();
            parentModule = newParentModule;
        }

        #endregion

        public override IUndoPortLocator CreatePortLocator()
        {
            return new UndoGlobalPortLocator(this);
        }

        public override GlobalParameterBase CloneDeep(ProgramModule clonedParentModule)
        {
            // A null module is rejected before the copy constructor can run.
            if (clonedParentModule == null)
                throw new NullReferenceException(@"Parent module can't be null");
            return new LinkParameterPort(this, clonedParentModule);
        }

        public LinkParameterPort FindSibling(ProgramModel clonedModel)
        {
            // The result from the base class is cast, so a sibling of any other type throws
            // InvalidCastException.
            return (LinkParameterPort)base.FindSibling(clonedModel);
        }
    }
}

/*
 * Describes a program block that reads from and writes to global parameters, with one write input
 * and one read output for each parameter it uses. FromGarmetra and ToGarmetra convert the block to
 * and from a Garmetra struct with Kind, Inputs and Outputs fields. AddInput and AddOutput check a
 * parameter with CanAddGlobalParameter, then insert the port through InternalAddInput or
 * InternalAddOutput inside a change transaction and record an undo action. Removals and moves
 * record their own undo actions in the same way. Every change to the port lists ends with
 * ResyncInstance, and the kind selects the block's name, tip, tags and icons.
 */
using Garmetra;
using WelreVio.Repository;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;

namespace WelreVio.Program
{
    /// <summary>
    /// Represents any global parameter related block.
    /// </summary>
    public class GlobalParameterAccessRepoItem : CustomFilterType, ISiblingFinder<GlobalParameterAccessRepoItem>
    {
        #region Structure
        /// <summary>
        /// Type name passed to Garmetra.Type.Env.NewData when the block is saved.
        /// </summary>
        internal const string GarmetraTypeName = "GlobalParameterAccess";

        /// <summary>
        /// Rebuilds a block from saved data: Kind picks the block kind, and each name in Inputs and
        /// Outputs is looked up among the parent program's global parameters. Names that no longer
        /// resolve are dropped, and so are private parameters of another module, so a loaded block
        /// can have fewer ports than were saved. The lists are filled directly rather than through
        /// InternalAddInput or InternalAddOutput, so neither ResyncInstance nor HasWrites runs
        /// here.
        /// </summary>
        internal static GlobalParameterAccessRepoItem FromGarmetra(ProgramModule parentModule, Struct desc)
        {
            var inputNames = desc["Inputs"].asList();
            var outputNames = desc["Outputs"].asList();

            GlobalParameterAccessBlockKind kind;

            // Any ident other than Read or Write becomes ReadWrite, and that includes the Both
            // written by ToGarmetra.
            switch (desc["Kind"].asEnum().SelectedIdent)
            {
                case "Read": kind = GlobalParameterAccessBlockKind.Read; break;
                case "Write": kind = GlobalParameterAccessBlockKind.Write; break;
                default: kind = GlobalParameterAccessBlockKind.ReadWrite; break;
            }

            var result = new GlobalParameterAccessRepoItem(kind);

            for (int inputIndex = 0; inputIndex < inputNames.Count; inputIndex++)
            {
                var parameter = parentModule.ParentProgram.FindGlobalParameter(inputNames[inputIndex].asString().Value);
                if (parameter != null)
                {
                    // Same rule as the last check in CanAddGlobalParameter: a private parameter is
                    // kept only inside its own module.
                    if (parameter.Access != GlobalParameterAccess.Private || parameter.ParentModule == parentModule)
                        result.inputs.Add(new GlobalParameterWriteInput(result, parameter));
                }
            }

            for (int outputIndex = 0; outputIndex < outputNames.Count; outputIndex++)
            {
                var parameter = parentModule.ParentProgram.FindGlobalParameter(outputNames[outputIndex].asString().Value);
                if (parameter != null)
                {
                    if (parameter.Access != GlobalParameterAccess.Private || parameter.ParentModule == parentModule)
                        result.outputs.Add(new GlobalParameterReadOutput(result, parameter));
                }
            }

            return result;
        }

        public override Struct ToGarmetra()
        {
            // Kind, Inputs and Outputs must keep the same field names and identifiers that FromGarmetra
            // reads, or saved programs will not load back.
            var result = Garmetra.Type.Env.NewData(GarmetraTypeName).asStruct();

            switch (kind)
            {
                case GlobalParameterAccessBlockKind.Read: result["Kind"].asEnum().SelectedIdent = "Read"; break;
                case GlobalParameterAccessBlockKind.Write: result["Kind"].asEnum().SelectedIdent = "Write"; break;
                // ReadWrite is written as "Both", which FromGarmetra maps back to ReadWrite through its
                // default branch.
                default: result["Kind"].asEnum().SelectedIdent = "Both"; break;
            }

            var inputNames = result["Inputs"].asList();
            var outputNames = result["Outputs"].asList();

            // Each port writes its own entry in list order, so the port order survives a save and
            // load.
            foreach (var input in this.inputs)
                inputNames.Add(input.ToGarmetra());

            foreach (var output in this.outputs)
                outputNames.Add(output.ToGarmetra());

            return result;
        }
        #endregion

        /// <summary>
        /// Set once in the constructor, tested bitwise by IsReadBlock and IsWriteBlock, and copied
        /// by Clone.
        /// </summary>
        private GlobalParameterAccessBlockKind kind;
        /// <summary>
        /// Write inputs and read outputs in display order. Positions matter: InternalAddInput and
        /// InternalAddOutput insert at an index, the Move methods reorder, and the undo actions
        /// store an index. Inputs and Outputs expose read-only views of these same lists.
        /// </summary>
        private List<GlobalParameterWriteInput> inputs = new List<GlobalParameterWriteInput>();
        private List<GlobalParameterReadOutput> outputs = new List<GlobalParameterReadOutput>();

        /// <summary>
        /// The icons are static and shared by all blocks. Only the 16 and 48 pixel images are
        /// loaded up front; the 24 and 32 pixel ones stay null until Icon24 or Icon32 first resizes
        /// them from the 48 pixel image.
        /// </summary>
        private static Image readIcon16;
        private static Image readIcon24;
        private static Image readIcon32;
        private static Image readIcon48;
        private static Image writeIcon16;
        private static Image writeIcon24;
        private static Image writeIcon32;
        private static Image writeIcon48;

        static GlobalParameterAccessRepoItem()
        {
            readIcon16 = LoadFilterIcon("ReadParameter_16.png");
            readIcon48 = LoadFilterIcon("ReadParameter_48.png");
            writeIcon16 = LoadFilterIcon("WriteParameter_16.png");
            writeIcon48 = LoadFilterIcon("WriteParameter_48.png");
        }

        public GlobalParameterAccessRepoItem(GlobalParameterAccessBlockKind kind)
        {
            this.kind = kind;
        }

        /// <summary>
        /// Checks if global parameter with given name exists in the parent program.
        /// </summary>
        public bool IsGlobalParameterInUse(string name)
        {
            // Looks the name up across the whole program, not only among this block's ports, and
            // returns false while the block has no instance.
            return instance?.ParentProgram.FindGlobalParameter(name) != null;
        }

        #region Manipulating ports

        /// <summary>
        /// List of filter's global parameters write inputs.
        /// </summary>
        public IList<GlobalParameterWriteInput> Inputs
        {
            get
            {
                // A read-only view over the live list, so later adds, removes and moves show
                // through it.
                return inputs.AsReadOnly();
            }
        }

        /// <summary>
        /// List of filter's global parameters read outputs.
        /// </summary>
        public IList<GlobalParameterReadOutput> Outputs
        {
            get
            {
                return outputs.AsReadOnly();
            }
        }

        /// <summary>
        /// Checks if filter is read parameter block.
        /// </summary>
        public bool IsReadBlock
        {
            get
            {
                // Bitwise test, so any kind that includes the Read bit counts as a read block, not
                // only Read itself.
                return (kind & GlobalParameterAccessBlockKind.Read) != 0;
            }
        }

        /// <summary>
        /// Checks if filter is write parameter block.
        /// </summary>
        public bool IsWriteBlock
        {
            get
            {
                return (kind & GlobalParameterAccessBlockKind.Write) != 0;
            }
        }

        /// <summary>
        /// Allows to check if it's possible to add specified parameter as input/output.
        /// </summary>
        public bool CanAddGlobalParameter(GlobalParameterPort globalParameter, out string error)
        {
            // On success error stays an empty string. Each failure sets a translated message, and
            // the first failing check wins.
            error = "";

            if (instance == null) // introduce the undefined state...
            {
                return true; // it will be possible to evaluate maybe later..
            }

            // The checks run in this order: locked module, then an encrypted module using another
            // module's parameter, then a private parameter from another module. A locked module
            // therefore rejects even its own public parameter.
            if (instance.ParentModule.IsLocked)
            {
                error = Translator.Tr("Unable to use selected Global Parameter in locked module.");
                return false;
            }

            if (instance.ParentModule.IsEncrypted && instance.ParentModule != globalParameter.ParentModule)
            {
                error = Translator.Tr("Filters in encrypted modules cannot use Global Parameters from other modules.");
                return false;
            }

            if (globalParameter.Access == GlobalParameterAccess.Private && instance.ParentModule != globalParameter.ParentModule)
            {
                error = Translator.Tr("Unable to use private Global Parameter outside it's module.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds global parameter write input.
        /// </summary>
        public GlobalParameterWriteInput AddInput(GlobalParameterPort globalParameter)
        {
            if (globalParameter == null)
                throw new ArgumentNullException("globalParameter");

            string error;
            if (!CanAddGlobalParameter(globalParameter, out error))
                throw new InvalidOperationException(error);


            // A parameter that is already present is not added twice. Its existing input is
            // returned, and if the instance shows that input hidden, it is made visible again,
            // with no transaction or undo entry.
            var val = inputs.Find((inp) => inp.Parameter == globalParameter);;
            if (val != null)
            {
                if (instance != null)
                {
                    var inst = instance.FindInput(val);
                    if (inst != null && inst.IsHidden)
                        inst.IsHidden = false;
                }
                return val;
            }

            // The insertion and its undo entry share one transaction, and the finally block closes
            // it even if adding throws.
            if (ChangeService != null)
                ChangeService.BeginTransaction();

            try
            {
                var input = new GlobalParameterWriteInput(this, globalParameter);

                InternalAddInput(input);

                // Recorded after InternalAddInput because the undo action reads the input's index
                // from Inputs when it is constructed.
                if (ChangeService != null && ChangeService.IsUndoEngineActive)
                    ChangeService.UndoEngine.AddUndoAction(new GlobalParameterAccessInputCreateUndoAction(input));

                return input;
            }
            finally
            {
                if (ChangeService != null)
                    ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Appends when index is negative or past the end, otherwise inserts before that position.
        /// With 3 inputs, index 1 makes the new input second, while index 7 or -1 appends it. Undo
        /// actions pass the index they saved; other callers leave the default to append. After
        /// resyncing, the parameter is marked as written to.
        /// </summary>
        internal void InternalAddInput(GlobalParameterWriteInput input, int index = -1)
        {
            if (index < 0 || index >= inputs.Count)
                inputs.Add(input);
            else
                inputs.Insert(index, input);

            ResyncInstance();

            input.Parameter.HasWrites = true;
        }

        /// <summary>
        /// Adds global parameter read output.
        /// </summary>
        public GlobalParameterReadOutput AddOutput(GlobalParameterPort globalParameter)
        {
            if (globalParameter == null)
                throw new ArgumentNullException("globalParameter");

            string error;
            if (!CanAddGlobalParameter(globalParameter, out error))
                throw new InvalidOperationException(error);


            // Same reuse rule as in AddInput: an existing output is returned and unhidden rather
            // than duplicated.
            var val = outputs.Find((output) => output.Parameter == globalParameter);

            if (val != null)
            {
                if (instance != null)
                {
                    var inst = instance.FindOutput(val);
                    if (inst != null && inst.IsHidden)
                        inst.IsHidden = false;
                }
                
                return val;
            }

            if (ChangeService != null)
                ChangeService.BeginTransaction();

            try
            {
                var output = new GlobalParameterReadOutput(this, globalParameter);

                InternalAddOutput(output);

                // Created after the insertion for the same reason as in AddInput: the undo action
                // reads the output's index when it is built.
                if (ChangeService != null && ChangeService.IsUndoEngineActive)
                    ChangeService.UndoEngine.AddUndoAction(new GlobalParameterAccessOutputCreateUndoAction(output));

                return output;
            }
            finally
            {
                if (ChangeService != null)
                    ChangeService.EndTransaction();
            }
        }

        /// <summary>
        /// Same index rule as InternalAddInput. Outputs only read the parameter, so HasWrites is
        /// not touched.
        /// </summary>
        internal void InternalAddOutput(GlobalParameterReadOutput output, int index = -1)
        {
            if (index < 0 || index >= outputs.Count)
                outputs.Add(output);
            else
                outputs.Insert(index, output);

            ResyncInstance();
        }

        /// <summary>
        /// Removes global parameter write input.
        /// </summary>
        internal bool InternalRemoveInput(GlobalParameterWriteInput input)
        {
            // An input that is not on this block gives false and changes nothing.
            if (!inputs.Contains(input))
                return false;

            GlobalParameterAccessInputRemoveUndoAction undoAction = null;

            // Built before the removal because its constructor records the input's current index,
            // which would be -1 once the input is gone.
            if (ChangeService != null && ChangeService.IsUndoEngineActive)
                undoAction = new GlobalParameterAccessInputRemoveUndoAction(input);

            inputs.Remove(input);
            ResyncInstance();

            if (undoAction != null && ChangeService.IsUndoEngineActive)
                ChangeService.UndoEngine.AddUndoAction(undoAction);

            return true;
        }

        /// <summary>
        /// Removes global parameter read output.
        /// </summary>
        internal bool RemoveOutput(GlobalParameterReadOutput output)
        {
            if (!outputs.Contains(output))
                return false;

            // Mirrors InternalRemoveInput: the undo action is built before the removal so that it
            // captures the old index.
            GlobalParameterAccessOutputRemoveUndoAction undoAction = null;

            if (ChangeService != null && ChangeService.IsUndoEngineActive)
                undoAction = new GlobalParameterAccessOutputRemoveUndoAction(output);

            outputs.Remove(output);
            ResyncInstance();

            if (undoAction != null && ChangeService != null && ChangeService.IsUndoEngineActive)
                ChangeService.UndoEngine.AddUndoAction(undoAction);

            return true;
        }

        /// <summary>
        /// Moves the write input.
        /// </summary>
        internal bool MoveInput(GlobalParameterWriteInput input, int delta)
        {
            var index = inputs.IndexOf(input);
            if (index < 0)
                return false;

            // Clamps the target into the list. With 4 inputs, the input at index 1 goes to 0 with
            // delta -3 and to 3 with delta +5. A move that clamps back onto its own index returns
            // false and records nothing.
            int newIndex = index + delta;
            if (newIndex < 0)
                newIndex = 0;
            else if (newIndex >= inputs.Count)
                newIndex = inputs.Count - 1;

            if (index == newIndex)
                return false;

            GlobalParameterAccessInputMoveUndoAction undoAction = null;

            // Built before the move so it stores the old index, which its Swap later moves the
            // input back to.
            if (ChangeService != null && ChangeService.IsUndoEngineActive)
                undoAction = new GlobalParameterAccessInputMoveUndoAction(input);

            // After RemoveAt the list is one shorter, so inserting at the clamped newIndex, which
            // is at most the old Count-1, always stays in range.
            inputs.RemoveAt(index);
            inputs.Insert(newIndex, input);
            ResyncInstance();

            if (undoAction != null && ChangeService != null && ChangeService.IsUndoEngineActive)
                ChangeService.UndoEngine.AddUndoAction(undoAction);

            return true;
        }

        /// <summary>
        /// Moves the read output.
        /// </summary>
        internal bool MoveOutput(GlobalParameterReadOutput output, int delta)
        {
            // Same clamping, early return and undo order as in MoveInput.
            var index = outputs.IndexOf(output);
            if (index < 0)
                return false;

            int newIndex = index + delta;
            if (newIndex < 0)
                newIndex = 0;
            else if (newIndex >= outputs.Count)
                newIndex = outputs.Count - 1;

            if (index == newIndex)
                return false;

            GlobalParameterAccessOutputMoveUndoAction undoAction = null;

            if (ChangeService != null && ChangeService.IsUndoEngineActive)
                undoAction = new GlobalParameterAccessOutputMoveUndoAction(output);

            outputs.RemoveAt(index);
            outputs.Insert(newIndex, output);
            ResyncInstance();

            if (undoAction != null && ChangeService != null && ChangeService.IsUndoEngineActive)
                ChangeService.UndoEngine.AddUndoAction(undoAction);

            return true;
        }

        /// <summary>
        /// Finds input with given parameter name.
        /// </summary>
        public GlobalParameterWriteInput FindInput(string name)
        {
            // Compares port names and returns the first match, or null.
            return inputs.Find((i) => i.Name == name);
        }

        /// <summary>
        /// Finds input with given parameter instance.
        /// </summary>
        public GlobalParameterWriteInput FindInput(GlobalParameterBase parameter)
        {
            // Compares the parameter reference, not its name.
            return inputs.Find((i) => i.Parameter == parameter);
        }

        /// <summary>
        /// Finds output with given parameter name.
        /// </summary>
        public GlobalParameterReadOutput FindOutput(string name)
        {
            return outputs.Find((i) => i.Name == name);
        }

        /// <summary>
        /// Finds output with given parameter instance.
        /// </summary>
        public GlobalParameterReadOutput FindOutput(GlobalParameterBase parameter)
        {
            return outputs.Find((i) => i.Parameter == parameter);
        }

        /// <summary>
        /// Checks if parameter is on the list of global parameters.
        /// </summary>
        public bool HasParameter(GlobalParameterBase parameter)
        {
            return FindInput(parameter) != null || FindOutput(parameter) != null;
        }

        /// <summary>
        /// Calculates a list of parameters that wouldn't be available after change module instance.
        /// </summary>
        public IEnumerable<GlobalParameterPort> FindMissingParametersOnModuleChange(ProgramModule newModule)
        {
            // Lazy iterator: the checks run only when the caller enumerates. It yields private
            // parameters whose module differs from newModule, inputs first and then outputs. A
            // private parameter used both ways is yielded twice, and public parameters are never
            // reported.
            foreach (var input in this.inputs)
            {
                if (input.Parameter != null &&
                    input.Parameter.Access == GlobalParameterAccess.Private &&
                    input.Parameter.ParentModule != newModule)
                {
                    yield return input.Parameter;
                }
            }

            foreach (var output in this.outputs)
            {
                if (output.Parameter != null &&
                    output.Parameter.Access == GlobalParameterAccess.Private &&
                    output.Parameter.ParentModule != newModule)
                {
                    yield return output.Parameter;
                }
            }
        }

        /// <summary>
        /// Runs for any changed parameter. A block that uses it refreshes the affected port names
        /// and resyncs; a block that does not use it does nothing.
        /// </summary>
        internal void OnGlobalParameterModified(GlobalParameterBase parameter)
        {
            var input = FindInput(parameter);
            var output = FindOutput(parameter);
            if (input != null || output != null)
            {
                input?.UpdateName();
                output?.UpdateName();
                ResyncInstance();
            }
        }

        /// <summary>
        /// Removes both ports through the undo-recording paths, so when the undo engine is active,
        /// these removals are recorded as undo actions.
        /// </summary>
        internal void OnBeforeGlobalParameterRemoved(GlobalParameterBase parameter)
        {
            var input = FindInput(parameter);

            if (input != null)
                InternalRemoveInput(input);

            var output = FindOutput(parameter);

            if (output != null)
                RemoveOutput(output);
        }
        #endregion

        #region Cloning
        /// <summary>
        /// Copies the kind and rebinds every port to the matching parameter in newInstance's
        /// program, found through FindSibling, so the clone's ports never refer to the source
        /// program's parameters. The lists are filled directly, without ResyncInstance. Parameters
        /// written by the clone are marked HasWrites unless its macro is temporary.
        /// </summary>
        public override CustomFilterType Clone(FilterInstance newInstance)
        {
            if (newInstance == null)
                throw new ArgumentNullException("newInstance");

            var clone = new GlobalParameterAccessRepoItem(kind);
            clone.instance = newInstance;
            clone.inputs.AddRange(inputs.Select((input) => new GlobalParameterWriteInput(clone, (GlobalParameterPort)input.Parameter.FindSibling(newInstance.ParentProgram))));
            clone.outputs.AddRange(outputs.Select((output) => new GlobalParameterReadOutput(clone, (GlobalParameterPort)output.Parameter.FindSibling(newInstance.ParentProgram))));

            if (!newInstance.ParentMacro.IsTemporary)
            {
                foreach (var input in clone.inputs)
                    input.Parameter.HasWrites = true;
            }

            return clone;
        }
        #endregion

        protected internal override void ChangeUserType(PinDataType oldType, PinDataType newType)
        {

        }

        public override string Name
        {
            get
            {
                // Only the plain Read and Write kinds get their own name; every other kind,
                // ReadWrite included, falls back to AccessParameters. Tip and Tags follow the same
                // rule.
                switch (kind)
                {
                    case GlobalParameterAccessBlockKind.Read: return "ReadParameter";
                    case GlobalParameterAccessBlockKind.Write: return "WriteParameter";
                }

                return "AccessParameters";
            }
        }

        public override string Category
        {
            get
            {
                return "Basic::Global Parameters";
            }
        }

        public override string LibraryCategoryName
        {
            get
            {
                return "Standard Library";
            }
        }

        public override string Tip
        {
            get
            {
                switch (kind)
                {
                    case GlobalParameterAccessBlockKind.Read: return Translator.Tr("Allows to read from global parameters of the application.");
                    case GlobalParameterAccessBlockKind.Write: return Translator.Tr("Allows to write to global parameters of the application.");
                }

                return Translator.Tr("Allows to read or write from or to global parameters of the application.");
            }
        }

        public override string Tags
        {
            get
            {
                switch (kind)
                {
                    case GlobalParameterAccessBlockKind.Read: return "ReadGlobalParameter; ReadGlobalRegister; ReadGlobalVariable";
                    case GlobalParameterAccessBlockKind.Write: return "WriteGlobalParameter; SetGlobalParameter; WriteGlobalRegister; SetGlobalRegister; WriteGlobalVariable; SetGlobalVariable";
                }

                return "ReadGlobalParameter; WriteGlobalParameter; SetGlobalParameter; AccessGlobalRegister; ReadGlobalRegister; WriteGlobalRegister; SetGlobalRegister";
            }
        }

        public override Image Icon16
        {
            get
            {
                // Any kind with the Write bit shows the write icon, and every other kind shows the
                // read icon.
                return IsWriteBlock ? writeIcon16 : readIcon16;
            }
        }

        public override Image Icon24
        {
            get
            {
                if (IsWriteBlock)
                {
                    // Resized once from the 48 pixel image and cached in the shared static field.
                    // If the 48 pixel image is null, this returns null every time.
                    if (writeIcon24 == null && writeIcon48 != null)
                        writeIcon24 = BitmapResizer.ResizeBitmap(writeIcon48, 24, 24);
                    return writeIcon24;
                }

                if (readIcon24 == null && readIcon48 != null)
                    readIcon24 = BitmapResizer.ResizeBitmap(readIcon48, 24, 24);
                return readIcon24;
            }
        }

        public override Image Icon32
        {
            get
            {
                // Same lazy resize and cache as Icon24, at 32 pixels.
                if (IsWriteBlock)
                {
                    if (writeIcon32 == null && writeIcon48 != null)
                        writeIcon32 = BitmapResizer.ResizeBitmap(writeIcon48, 32, 32);
                    return writeIcon32;
                }

                if (readIcon32 == null && readIcon48 != null)
                    readIcon32 = BitmapResizer.ResizeBitmap(readIcon48, 32, 32);
                return readIcon32;
            }
        }

        public override Image Icon48
        {
            get
            {
                return IsWriteBlock ? writeIcon48 : readIcon48;
            }
        }

        public override FilterKind FilterKind
        {
            get
            {
                return FilterKind.ParameterAccessBlock;
            }
        }

        protected override IList<IRepoInput> InternalGetInputs()
        {
            // Read-only views over the same lists, typed as the base port interfaces.
            return ListExtension<IRepoInput>.CastAsReadOnly<GlobalParameterWriteInput>(inputs);
        }

        protected override IList<IRepoOutput> InternalGetOutputs()
        {
            return ListExtension<IRepoOutput>.CastAsReadOnly<GlobalParameterReadOutput>(outputs);
        }


        public GlobalParameterAccessRepoItem FindSibling(ProgramModel clonedModel)
        {
            // Resolves through the instance: it finds the instance's sibling in clonedModel and
            // returns that instance's filter type, which the cast requires to be this class.
            if (instance == null)
                throw new InvalidOperationException("Unable to find model sibling of not instanced global parameter access block definition.");

            return (GlobalParameterAccessRepoItem)instance.FindSibling(clonedModel).FilterType;
        }

        public ProgramModel ParentProgram
        {
            get
            {
                // Null while the block has no instance.
                return instance?.ParentProgram;
            }
        }
    }
}

/*
 * Undo and redo actions for instance pins, port values, labels, visibility, alignment and
 * macrofilters. Each constructor records a locator rather than a live reference, plus a snapshot
 * of the state to restore, and every Undo or Redo resolves its target again through that locator.
 * Most actions use a private Swap that writes the stored value into the target and keeps the value
 * it replaced, so Undo and Redo are the same call and the field alternates between the two states.
 * Create/remove pairs share an abstract base that serializes a Garmetra description at
 * construction and rebuilds or deletes the object on demand. The methods return the affected
 * object, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garmetra;
using WelreVio.Repository;
using WelreVio.UndoEngine;
using Environment = System.Environment;
using String = System.String;

namespace WelreVio.Program
{
    using Data = Garmetra.Data;
    /// <summary>
    /// Restores an input from a saved description, as an invalid pin: Undo either resyncs an
    /// existing invalid input or adds a new invalid one.
    /// </summary>
    internal class InstanceInputDezombiedUndoAction : UndoAction
    {
        /// <summary>
        /// The name argument is the key Undo uses to look the input up, and it may differ from
        /// input.Name; the one-argument overload passes input.Name. The parent filter is kept as a
        /// locator so it can be resolved again later.
        /// </summary>
        public InstanceInputDezombiedUndoAction(FilterInstanceInput input, string name)
        {
            instance = new UndoInstanceLocator(input.ParentFilter);
            prevName = name;
            // The filter passed to ToGarmetra rejects every connection, so only the pin description is
            // saved and its links are not.
            descData = DataHelper.SerializeGarmetra(input.ToGarmetra((con) => { return false; }));
        }

        public InstanceInputDezombiedUndoAction(FilterInstanceInput input) : this(input, input.Name)
        {
        }

        public override string Name { get { return "Input Dezombied"; } }

        /// <summary>
        /// The saved bytes are read back under the root name "InputArg" and turned into a zombie
        /// input description before the instance is searched.
        /// </summary>
        public override object Undo()
        {
            FilterInstance inst = instance.GetInstance();
            FilterRepoZombieInput desc = FilterRepoZombieInput.FromGarmetra(DataHelper.DeserializeGarmetra("InputArg", descData).asStruct());

            // The lookup uses prevName, not the saved description's name. A valid input under that
            // name blocks the undo with an exception, while an invalid one is resynced in place
            // and the change service is notified.
            FilterInstanceInput input = inst.FindInput(prevName);
            if (input != null)
            {
                if (input.IsValid)
                    throw new InvalidOperationException(String.Format("Input \"{0}\" already exists in instance \"{1}\" and is valid.", prevName, inst.FullLocationDescription));
                else
                {
                    input.ResyncPinType(desc, inst.TypeParam);
                    inst.ChangeService.OnInstanceChanged(inst);
                }
            }
            else
            {
                // When nothing exists under prevName, the description's own name must also be
                // free, because AddInvalidInput would otherwise create a second pin with that
                // name.
                if (inst.FindInput(desc.Name) != null)
                    throw new InvalidOperationException(String.Format("Input \"{0}\" already exists in instance \"{1}\".", desc.Name, inst.FullLocationDescription));

                inst.AddInvalidInput(desc);
            }

            return null;
        }

        public override object Redo()
        {
            return null;
        }

        private UndoInstanceLocator instance;
        private string prevName;
        /// <summary>
        /// Serialized Garmetra bytes of the input as it was when this action was built.
        /// </summary>
        private byte[] descData;
    }

    /// <summary>
    /// Handles a virtual output being turned into a zombie pin by hand: Redo replaces its pin type
    /// with a bare zombie description, and Undo rebuilds it as a virtual output of its base output.
    /// Only non-null virtual outputs are accepted.
    /// </summary>
    internal class InstanceVirtualOutputManuallyZombifiedUndoAction : UndoAction
    {
        public InstanceVirtualOutputManuallyZombifiedUndoAction(FilterInstanceOutput output)
        {
            if (output == null)
                throw new ArgumentNullException("output");
            if (!output.IsVirtual)
                throw new ArgumentException("Cannot manually zombify non-virtual outputs");

            instanceLocator = new UndoInstanceLocator(output.ParentFilter);
            // The output is stored as base name plus property and is found later under the
            // composed OutputName, so the action never holds the output object itself.
            baseOutputName = output.PropertyBaseName;
            property = output.Property;
        }

        public override string Name { get { return "Output zombified"; } }

        /// <summary>
        /// Redo needs the base output to exist and the virtual output to be present and valid. It
        /// swaps in a description with only type and name, since FromOutput leaves all limits null,
        /// then refreshes the port type and notifies the change service.
        /// </summary>
        public override object Redo()
        {
            FilterInstance inst = instanceLocator.GetInstance();
            FilterInstanceOutput output = inst.FindOutput(OutputName);

            if (inst.FindOutput(baseOutputName) == null)
                throw new InvalidOperationException("Output \"" + baseOutputName + "\" does not exist in the instance \"" + inst.FullLocationDescription + "\".");

            if (output != null)
            {
                if (!output.IsValid)
                    throw new InvalidOperationException("Output \"" + OutputName + "\" already exists in instance \"" + inst.FullLocationDescription + "\" and is not valid.");
                else
                {
                    FilterRepoZombieOutput desc = FilterRepoZombieOutput.FromOutput(output.OutputType, output.Name);
                    output.ResyncPinType(desc);
                    output.RefreshPortType();
                    inst.ChangeService.OnInstanceChanged(inst);
                }
            }
            else
                throw new InvalidOperationException("Output \"" + OutputName + "\" does not exist in instance \"" + inst.FullLocationDescription + "\" and it could not be revalidated.");

            return null;
        }

        /// <summary>
        /// Joins the base output name and the property's string form with a dot, which is the name
        /// the virtual output is searched under in both Undo and Redo.
        /// </summary>
        private string OutputName
        {
            get
            {
                return String.Format("{0}.{1}", baseOutputName, property);
            }
        }

        /// <summary>
        /// Undo needs the base output and an invalid virtual output. The description is rebuilt
        /// from the base output's current type, the stored property and the instance's type
        /// parameter, so the restored type follows the base output as it is now, not as it was.
        /// </summary>
        public override object Undo()
        {
            FilterInstance inst = instanceLocator.GetInstance();
            FilterInstanceOutput output = inst.FindOutput(OutputName);
            FilterInstanceOutput suppOutput = inst.FindOutput(baseOutputName);

            if (suppOutput == null)
                throw new InvalidOperationException("Output \"" + baseOutputName + "\" does not exist in the instance \"" + inst.FullLocationDescription + "\".");

            if (output != null)
            {
                if (output.IsValid)
                    throw new InvalidOperationException("Output \"" + OutputName + "\" already exists in instance \"" + inst.FullLocationDescription + "\" and is valid.");
                else
                {
                    FilterInstanceVirtualRepoOutput desc = new FilterInstanceVirtualRepoOutput(suppOutput.OutputType, property, inst.TypeParam);
                    output.ResyncPinType(desc);
                    output.RefreshPortType();
                    inst.ChangeService.OnInstanceChanged(inst);
                }
            }
            else
                throw new InvalidOperationException("Output \"" + OutputName + "\" does not exist in instance \"" + inst.FullLocationDescription + "\" and it could not be revalidated.");

            return null;
        }

        private readonly UndoInstanceLocator instanceLocator;
        private readonly string baseOutputName;
        private readonly PortPropertyName property;
    }

    /// <summary>
    /// Puts an output back to the zombie description it had before being dezombied. The
    /// forceRezombification flag relaxes the checks in Undo and makes Redo rebuild a virtual
    /// output.
    /// </summary>
    internal class InstanceOutputDezombiedUndoAction : UndoAction
    {
        public InstanceOutputDezombiedUndoAction(FilterInstanceOutput output, string name, bool forceRezombification)
        {
            instanceLocator = new UndoInstanceLocator(output.ParentFilter);
            prevName = name;
            // The type is kept as a full type expression and rebuilt in Undo, which is why the
            // stored description is read with the FromGarmetra overload that takes a type.
            typeName = output.OutputType.Type.GetFullTypeExpression();
            descData = DataHelper.SerializeGarmetra(output.ToGarmetra());
            this.forceRezombification = forceRezombification;
        }

        public InstanceOutputDezombiedUndoAction(FilterInstanceOutput output, string name)
            : this(output, name, false)
        {
        }

        public InstanceOutputDezombiedUndoAction(FilterInstanceOutput output) : this(output, output.Name, false)
        {
        }

        public override string Name { get { return "Output Dezombied"; } }

        public override object Undo()
        {
            FilterInstance inst = instanceLocator.GetInstance();
            // The serialized description is read back under the root name "OutputArg".
            Struct garmetra = DataHelper.DeserializeGarmetra("OutputArg", descData).asStruct();
            PinDataType type = new PinDataType(typeName);
            FilterRepoZombieOutput desc = FilterRepoZombieOutput.FromGarmetra(garmetra, type);

            FilterInstanceOutput output = inst.FindOutput(prevName);
            if (output != null)
            {
                // Without force, a valid output blocks the undo unless it is virtual and its
                // current name differs from the saved description's name; such an output is
                // resynced anyway. With force, any output found is resynced regardless of
                // validity.
                if (!forceRezombification && output.IsValid)
                {
                    if (!output.IsVirtual || output.Name == desc.Name)
                        throw new InvalidOperationException(String.Format("Output \"{0}\" already exists in instance \"{1}\" and is valid.", prevName, inst.FullLocationDescription));
                }

                output.ResyncPinType(desc);
                output.RefreshPortType();
                inst.ChangeService.OnInstanceChanged(inst);
            }
            else
            {
                // Without force, an existing output under the saved name throws. With force, an
                // existing one is left as it is and nothing is added; only a missing one is added
                // as an invalid output.
                if (!forceRezombification && inst.FindOutput(desc.Name) != null)
                    throw new InvalidOperationException(String.Format("Output \"{0}\" already exists in instance \"{1}\".", desc.Name,
                                                                      inst.FullLocationDescription));

                if (inst.FindOutput(desc.Name) == null)
                    inst.AddInvalidOutput(desc);
            }

            return null;
        }

        /// <summary>
        /// Only forced actions change anything on Redo. The output under prevName, if present, gets
        /// a virtual description rebuilt from its base output (found by PropertyBaseName), the
        /// stored property and the instance type parameter. A missing output is ignored, but a
        /// missing base output throws.
        /// </summary>
        public override object Redo()
        {
            if (forceRezombification)
            {
                FilterInstance inst = instanceLocator.GetInstance();
                FilterInstanceOutput output = inst.FindOutput(prevName);

                if (output != null)
                {
                    FilterInstanceOutput suppOutput = inst.FindOutput(output.PropertyBaseName);

                    if (suppOutput == null)
                        throw new InvalidOperationException("Output \"" + output.PropertyBaseName + "\" does not exist in the instance \"" + inst.FullLocationDescription + "\".");

                    FilterInstanceVirtualRepoOutput desc = new FilterInstanceVirtualRepoOutput(suppOutput.OutputType,
                                                                                               output.Property, inst.TypeParam);
                    output.ResyncPinType(desc);
                    output.RefreshPortType();
                    inst.ChangeService.OnInstanceChanged(inst);
                }
            }
            return null;
        }

        private UndoInstanceLocator instanceLocator;
        private string prevName;
        private string typeName;
        private byte[] descData;
        private bool forceRezombification;
    }

    /// <summary>
    /// Records an input's previous default value together with a millisecond tick stamp, which lets
    /// quick successive edits of the same port merge into one undo step.
    /// </summary>
    internal class InputConstValueChangedUndoAction : UndoAction
    {
        public InputConstValueChangedUndoAction(GarmetraTypedInput input)
        {
            portLocation = input.CreatePortLocator();
            prevData = input.DefaultData;
            // Environment.TickCount is an int of milliseconds; only differences between two stamps
            // are used.
            modTime = Environment.TickCount;
        }

        /// <summary>
        /// The stored value and the port's current value are exchanged, so after Undo the field
        /// holds the value Redo needs, and the other way round.
        /// </summary>
        private object SwapValue()
        {
            GarmetraTypedInput input = (GarmetraTypedInput)portLocation.GetPort();
            Data d = input.DefaultData;
            input.DefaultData = prevData;
            prevData = d;
            return input;
        }

        /// <summary>
        /// A later change of the same port merges into this action when it came no more than
        /// MaxCollapseTimeSpan after the last merged change. The transaction flag is ignored. Only
        /// modTime is updated, so prevData stays the value from before the first edit. For example,
        /// edits at ticks 1000, 3000 and 5000 give gaps of 2000 and 2000, so all three collapse
        /// into one action and undo restores the value from before tick 1000.
        /// </summary>
        public override bool TryCollapseWith(UndoAction nextAction, bool inSameTransaction)
        {
            InputConstValueChangedUndoAction action = nextAction as InputConstValueChangedUndoAction;
            if (action == null) return false;

            if (!portLocation.Equals(action.portLocation))
                return false;

            int diff = action.modTime - modTime;
            // A negative gap, where the next stamp is earlier, refuses the merge just like a gap
            // over the limit.
            if (diff < 0 || diff > MaxCollapseTimeSpan) return false;

            modTime = action.modTime;
            return true;
        }

        public override string Name { get { return "Change Input Value"; } }
        public override object Undo() { return SwapValue(); }
        public override object Redo() { return SwapValue(); }

        private IUndoPortLocator portLocation;
        private Data prevData;
        private int modTime;
        /// <summary>
        /// Measured in the same milliseconds as Environment.TickCount.
        /// </summary>
        public const int MaxCollapseTimeSpan = 2500;
    }

    /// <summary>
    /// Swaps one of two string limits on an instance output; elementLimit chooses ElementLimit over
    /// Limit, and that choice is fixed when the action is built.
    /// </summary>
    internal class LimitChangedUndoAction : UndoAction
    {
        public override string Name { get { return "Limit Change"; } }

        public LimitChangedUndoAction(FilterInstanceOutput output, bool elementLimit)
        {
            this.outputLocator = output.CreatePortLocator();
            this.elementLimit = elementLimit;
            this.limitDescription = elementLimit ? output.ElementLimit : output.Limit;
        }

        /// <summary>
        /// The current string is read before the stored one is written, then kept for the next
        /// call.
        /// </summary>
        private object Swap()
        {
            var output = outputLocator.GetPort() as FilterInstanceOutput;
            string curLimit = elementLimit ? output.ElementLimit : output.Limit;
            if (elementLimit)
            {
                output.ElementLimit = limitDescription;
            }
            else
            {
                output.Limit = limitDescription;
            }
            limitDescription = curLimit;
            return output;
        }

        public override object Undo() { return Swap(); }
        public override object Redo() { return Swap(); }

        private IUndoPortLocator outputLocator;
        private string limitDescription;
        private bool elementLimit;
    }

    /// <summary>
    /// Keeps the default value an input had before it was removed. Undo writes that value back;
    /// Redo leaves the value as it is and only returns the port.
    /// </summary>
    internal class InputConstValueLostUndoAction : UndoAction
    {
        public InputConstValueLostUndoAction(GarmetraTypedInput input)
        {
            portLocation = input.CreatePortLocator();
            data = input.DefaultData;
        }

        public override string Name { get { return "Input Const Value Removed"; } }
        public override object Undo()
        {
            ((GarmetraTypedInput)portLocation.GetPort()).DefaultData = data;
            return null;
        }

        public override object Redo()
        {
            return portLocation.GetPort();
        }

        private IUndoPortLocator portLocation;
        private Data data;
    }

    /// <summary>
    /// Toggles a port's hidden flag. The port must be a Port as well as an IHideablePort, because
    /// the constructor casts it to Port to build the locator.
    /// </summary>
    internal class PortVisibilityChangeUndoAction : UndoAction
    {
        public PortVisibilityChangeUndoAction(IHideablePort port)
        {
            this.port = ((Port)port).CreatePortLocator();
            isHidden = port.IsHidden;
        }

        /// <summary>
        /// After the swap, a port that is now hidden returns its parent filter instead of itself
        /// when it is an instance input or output, and any other case returns the port.
        /// </summary>
        private object Swap()
        {
            var port = this.port.GetPort() as IHideablePort;
            bool oldIsHidden = port.IsHidden;
            port.IsHidden = isHidden;
            isHidden = oldIsHidden;
            if (port.IsHidden)
            {
                if (port is FilterInstanceInput)
                    return ((FilterInstanceInput)port).ParentFilter;
                else if (port is FilterInstanceOutput)
                    return ((FilterInstanceOutput)port).ParentFilter;
            }
            return port;
        }

        public override string Name { get { return "Change Port Visibility"; } }
        public override object Undo() { return Swap(); }
        public override object Redo() { return Swap(); }

        IUndoPortLocator port;
        bool isHidden;
    }

    /// <summary>
    /// Keeps the hidden flag a port had before that setting was removed; only Undo writes it back.
    /// </summary>
    internal class PortVisibilityLostUndoAction : UndoAction
    {
        public PortVisibilityLostUndoAction(IHideablePort port)
        {
            this.port = ((Port)port).CreatePortLocator();
            isHidden = port.IsHidden;
        }

        public override string Name { get { return "Port Visibility Removed"; } }
        public override object Undo()
        {
            ((IHideablePort)port.GetPort()).IsHidden = isHidden;
            return null;
        }

        public override object Redo()
        {
            return null;
        }

        private IUndoPortLocator port;
        private bool isHidden;
    }

    /// <summary>
    /// Swaps the data source label of a port. Only a FilterInstanceOutput is relabelled; for any
    /// other port type nothing changes, including the stored label. The locator is returned, not
    /// the port.
    /// </summary>
    internal class PortLabelChangeUndoAction : UndoAction
    {
        public PortLabelChangeUndoAction(Port port, string previousLabel)
        {
            this.port = port.CreatePortLocator();
            label = previousLabel;
        }

        private object Swap()
        {
            var port = this.port.GetPort() as FilterInstanceOutput;
            if (port != null)
            {
                string oldLabel = port.DataSourceLabel;
                port.DataSourceLabel = label;
                label = oldLabel;
            }
            return this.port;
        }

        public override string Name { get { return "Change Port Label"; } }
        public override object Undo() { return Swap(); }
        public override object Redo() { return Swap(); }

        readonly IUndoPortLocator port;
        string label;
    }

    /// <summary>
    /// Swaps a macrofilter register's data source label, resolving the register through its locator
    /// on each call.
    /// </summary>
    internal class RegisterLabelChangeUndoAction : UndoAction
    {
        public RegisterLabelChangeUndoAction(MacrofilterRegister register, string previousLabel)
        {
            locator = new UndoMacrofilterRegisterLocator(register);
            label = previousLabel;
        }

        private object Swap()
        {
            MacrofilterRegister port = locator.GetMacroRegister();
            string oldLabel = port.DataSourceLabel;
            port.DataSourceLabel = label;
            label = oldLabel;
            return port;
        }

        public override string Name { get { return "Change Register Label"; } }
        public override object Undo() { return Swap(); }
        public override object Redo() { return Swap(); }

        readonly UndoMacrofilterRegisterLocator locator;
        string label;
    }

    /// <summary>
    /// Swaps a macrofilter input's data source label in the same way as the register version.
    /// </summary>
    internal class MacrofilterInputLabelChangeUndoAction : UndoAction
    {
        public MacrofilterInputLabelChangeUndoAction(MacrofilterInput input, string previousLabel)
        {
            locator = new UndoMacrofilterInputLocator(input);
            label = previousLabel;
        }

        private object Swap()
        {
            MacrofilterInput port = locator.GetMacroInput();
            string oldLabel = port.DataSourceLabel;
            port.DataSourceLabel = label;
            label = oldLabel;
            return port;
        }

        public override string Name { get { return "Change Macrofilter Input Label"; } }
        public override object Undo() { return Swap(); }
        public override object Redo() { return Swap(); }

        readonly UndoMacrofilterInputLocator locator;
        string label;
    }

    /// <summary>
    /// Swaps the data source label of a macrofilter start port property through its locator.
    /// </summary>
    internal class MacrofilterStartPortPropertLabelChangeUndoAction : UndoAction
    {
        public MacrofilterStartPortPropertLabelChangeUndoAction(MacrofilterStartPortProperty property, string previousLabel)
        {
            locator = new UndoMacrofilterStartPortPropertyLocator(property);
            label = previousLabel;
        }

        private object Swap()
        {
            MacrofilterStartPortProperty port = locator.GetMacroStartPortProperty();
            string oldLabel = port.DataSourceLabel;
            port.DataSourceLabel = label;
            label = oldLabel;
            return port;
        }

        public override string Name => "Change Macrofilter Property Label";
        public override object Undo() => Swap();
        public override object Redo() => Swap();


        readonly UndoMacrofilterStartPortPropertyLocator locator;
        string label;
    }

    /// <summary>
    /// Restores the alignment state of a filter instance. The constructor throws unless some input
    /// is an alignment provider, then records that input's data and the Alignment of every aligned
    /// input, keyed by input name.
    /// </summary>
    internal class InstanceAlignmentChangedUndoAction : UndoAction
    {
        public InstanceAlignmentChangedUndoAction(FilterInstance alignedInstance)
        {
            if (alignedInstance == null)
                throw new ArgumentNullException("alignedInstance");

            // Only the first input marked as alignment provider is tracked.
            var alignedInput = alignedInstance.Inputs.FirstOrDefault(input => input.IsAlignmentProvider);

            if (alignedInput == null)
                throw new InvalidOperationException("Cannot add InstanceAlignmentChangedUndoAction for filter instance that is not aligned.");

            alignedInputLocator = new UndoInstanceInputLocator(alignedInput);
            alignment = GetAlignmentData(alignedInput);

            inputAligments = new Dictionary<string, Data>();
            foreach (var instInput in alignedInstance.Inputs)
                if (instInput.IsAligned)
                    inputAligments[instInput.Name] = instInput.Alignment;
        }

        /// <summary>
        /// Alignment data is the input's default value only when the input exists, is valid, is not
        /// connected and is not expanded; every other case yields a Garmetra Null, so a missing
        /// value is never a C# null.
        /// </summary>
        private static Data GetAlignmentData(FilterInstanceInput input)
        {
            if (input == null || !input.IsValid || input.IsConnected || input.IsExpanded)
                return new Garmetra.Null();

            return input.DefaultData;
        }

        public override string Name { get { return "Change Filter Instance Alignment"; } }
        public override object Redo() { return null; }

        /// <summary>
        /// Undo hands the input's current alignment data, the saved data and the saved per-input
        /// alignments to CheckAlignedInputsData. Redo makes no change.
        /// </summary>
        public override object Undo()
        {
            FilterInstanceInput input = alignedInputLocator.GetInstanceInput();
            input.CheckAlignedInputsData(GetAlignmentData(input), alignment, inputAligments);
            return input;
        }

        private Data alignment;
        private Dictionary<string, Data> inputAligments;
        private UndoInstanceInputLocator alignedInputLocator;
    }

    /// <summary>
    /// Shared base for creating and removing a whole macrofilter. The macro is serialized at
    /// construction, and only connections whose source and destination ports both belong to this
    /// macro are kept, so links to other macros are not restored.
    /// </summary>
    internal abstract class MacrofilterCreateRemoveUndoAction : UndoAction
    {
        public MacrofilterCreateRemoveUndoAction(Macrofilter macro)
        {
            module = new UndoProgramModuleLocator(macro.ParentModule);
            macroName = macro.Name;
            descData = DataHelper.SerializeGarmetra(macro.ToGarmetra((con) =>
                con.SourcePort.ParentMacro == macro && con.DestinationPort.ParentMacro == macro, true));
        }

        /// <summary>
        /// Looks the macro up by its recorded name across the program and throws when it is not
        /// found.
        /// </summary>
        protected object Remove()
        {
            Macrofilter mf = module.GetProgram().FindMacrofilter(macroName);

            if (mf == null)
                throw new InvalidOperationException(String.Format("Unable to locate macrofilter \"{0}\".", macroName));

            mf.Remove();

            return null;
        }

        /// <summary>
        /// Rebuilds the macro from the saved description while the program's change service is
        /// suspended. The order is: build the class, load instances with mode automation suspended,
        /// refresh instance modes, resume automation, refresh the filter type, create its instance,
        /// and for Task structures also create the starting instance.
        /// </summary>
        protected object Create()
        {
            ProgramModel prog = module.GetProgram();
            ProgramModule mod = module.GetModule();

            Struct garmetra = DataHelper.DeserializeGarmetra("Macrofilter", descData).asStruct();

            prog.ChangeService.Suspend();

            Macrofilter newMacro;
            try
            {
                newMacro = Macrofilter.CreateMacroClassFromGarmetra(garmetra, prog, mod, true);
                newMacro.SuspendModeAutomation();
                newMacro.LoadInstancesFromGarmetra(garmetra);
                newMacro.RefreshInstanceModes();
                newMacro.ResumeModeAutomation();
                newMacro.RefreshFilterType();
                newMacro.CreateInstance(null, true, false);
                if (newMacro.Structure == MacroStructure.Task)
                    newMacro.CreateStartingInstance();
            }
            finally
            {
                // Resume runs in finally so the change service is re-enabled even when a step
                // throws; in that case AddMacrofilter is never reached and the macro is not
                // registered.
                prog.ChangeService.Resume();
            }

            prog.AddMacrofilter(newMacro);

            return newMacro;
        }

        private UndoProgramModuleLocator module;
        private string macroName;
        private byte[] descData;
    }

    /// <summary>
    /// Undo of a creation removes the macro; Redo rebuilds it from the snapshot taken when the
    /// action was built.
    /// </summary>
    internal class MacrofilterCreateUndoAction : MacrofilterCreateRemoveUndoAction
    {
        public MacrofilterCreateUndoAction(Macrofilter macro) : base(macro)
        {

        }

        public override string Name { get { return "Create Macrofilter"; } }

        public override object Undo()
        {
            return Remove();
        }

        public override object Redo()
        {
            return Create();
        }
    }

    /// <summary>
    /// Undo of a removal rebuilds the macro from the snapshot; Redo removes it again by name.
    /// </summary>
    internal class MacrofilterRemoveUndoAction : MacrofilterCreateRemoveUndoAction
    {
        public MacrofilterRemoveUndoAction(Macrofilter macro) : base(macro)
        {

        }

        public override string Name { get { return "Remove Macrofilter"; } }

        public override object Undo()
        {
            return Create();
        }

        public override object Redo()
        {
            return Remove();
        }
    }

    /// <summary>
    /// Captures a macrofilter's name, module, access, release-memory flag, icon, fork port name and
    /// worker-task flag. newName is the name the macro has when Swap is about to run. The
    /// one-argument constructor uses the current name for both names, for changes that keep the
    /// name.
    /// </summary>
    internal class MacrofilterPropertiesChangeUndoAction : UndoAction
    {
        public MacrofilterPropertiesChangeUndoAction(Macrofilter macro, string newName)
        {
            this.prevName = macro.Name;
            this.newName = newName;
            this.parentModule = new UndoProgramModuleLocator(macro.ParentModule);
            this.access = macro.Access;
            this.releaseMemory = macro.ReleaseMemory;
            this.iconPath = macro.IconPath;
            this.forkName = macro.Fork == null ? null : macro.Fork.Name;
            this.workerDisabled = macro.WorkerTaskDisabled;
        }

        public MacrofilterPropertiesChangeUndoAction(Macrofilter macro) : this(macro, macro.Name)
        {

        }

        /// <summary>
        /// Swap finds the macro under newName, snapshots its current properties, applies the stored
        /// ones, and then stores the snapshot, exchanging the two names. For example, after a
        /// rename from "A" to "B": Undo finds "B" and renames it to "A", then sets prevName to "B"
        /// and newName to "A", so Redo finds "A" and renames it back to "B".
        /// </summary>
        private object Swap()
        {
            Macrofilter macro = parentModule.GetProgram().FindMacrofilter(newName);

            if (macro == null)
                throw new InvalidOperationException(String.Format("Unable to locate macrofilter \"{0}\".", newName));

            IForkablePort fork = null;

            if (forkName != null)
            {
                // The fork is resolved by name, first among the macro's inputs and then among its
                // registers; a stored name that matches neither throws before any property is
                // changed.
                var newFork = (IForkablePort)macro.FindInput(forkName) ?? macro.FindRegister(forkName);
                if (newFork == null)
                    throw new InvalidOperationException(String.Format("Unable to locate fork port \"{0}\" " +
                                                                      "of macrofilter \"{1}\".", forkName,
                                                                      macro.FullLocationDescription));
                fork = newFork;
            }

            UndoProgramModuleLocator module = new UndoProgramModuleLocator(macro.ParentModule);
            MacroAccess access = macro.Access;
            bool release = macro.ReleaseMemory;
            string icon = macro.IconPath;
            string fork1 = macro.Fork == null ? null : macro.Fork.Name;
            bool workerDisabled = macro.WorkerTaskDisabled;

            macro.SetName(prevName);
            macro.SetIcon(iconPath);
            // SetModule and SetAccess are called in an order that depends on the target access:
            // module first when it becomes Private, access first otherwise. Keep this order when
            // changing the method.
            if (this.access == MacroAccess.Private)
            {
                macro.SetModule(parentModule.GetModule());
                macro.SetAccess(this.access);
            }
            else
            {
                macro.SetAccess(this.access);
                macro.SetModule(parentModule.GetModule());
            }
            // The release-memory setting is applied only to Task-structured macros, but the
            // current value is still captured for the next swap.
            if (macro.Structure == MacroStructure.Task)
                macro.SetReleaseMemory(releaseMemory);
            macro.SetFork(fork);
            macro.SetWorkerTaskDisabled(this.workerDisabled);
            prevName = newName;
            newName = macro.Name;
            parentModule = module;
            this.access = access;
            this.releaseMemory = release;
            iconPath = icon;
            forkName = fork1;
            this.workerDisabled = workerDisabled;

            return macro;
        }

        /// <summary>
        /// Merges only within one transaction, and only when the next change starts from the name
        /// this one ends at. For example, A→B followed by B→C becomes a single action from A to C
        /// that keeps the property snapshot taken before the first change.
        /// </summary>
        public override bool TryCollapseWith(UndoAction nextAction, bool inSameTransaction)
        {
            if (!inSameTransaction) return false;

            MacrofilterPropertiesChangeUndoAction action = nextAction as MacrofilterPropertiesChangeUndoAction;
            if (action == null || newName != action.prevName) return false;

            newName = action.newName;

            return true;
        }

        public override string Name { get { return "Change Macrofilter Properties"; } }
        public override object Undo() { return Swap(); }
        public override object Redo() { return Swap(); }

        private string prevName;
        private string newName;
        private UndoProgramModuleLocator parentModule;
        private MacroAccess access;
        private bool releaseMemory;
        private string iconPath;
        private string forkName;
        private bool workerDisabled;
    }

    /// <summary>
    /// Swaps the module that owns a macrofilter through InternalSetModule and notifies the change
    /// service. The macro is found by its recorded name, which is expected not to change in
    /// between.
    /// </summary>
    internal class MacrofilterInternalModuleChangeUndoAction : UndoAction
    {
        public MacrofilterInternalModuleChangeUndoAction(Macrofilter macro)
        {
            module = new UndoProgramModuleLocator(macro.ParentModule);
            macroName = macro.Name;
        }

        private object Swap()
        {
            Macrofilter macro = module.GetProgram().FindMacrofilter(macroName);
            UndoProgramModuleLocator oldModule = new UndoProgramModuleLocator(macro.ParentModule);
            macro.InternalSetModule(module.GetModule());
            module = oldModule;
            macro.ChangeService.OnMacrofilterChanged(macro);
            return macro;
        }

        public override string Name { get { return "Change Macrofilter Parent Module"; } }
        public override object Undo() { return Swap(); }
        public override object Redo() { return Swap(); }

        private UndoProgramModuleLocator module;
        private readonly string macroName;
    }

    /// <summary>
    /// Swaps a macrofilter's structure value, exchanging the stored value with the current one on
    /// each call.
    /// </summary>
    internal class MacrofilterStructureChangeUndoAction : UndoAction
    {
        public MacrofilterStructureChangeUndoAction(Macrofilter macro)
        {
            this.macro = new UndoMacroLocator(macro);
            this.structure = macro.Structure;
        }

        private object Swap()
        {
            Macrofilter m = macro.GetMacro();
            MacroStructure prev = m.Structure;
            m.SetStructure(structure);
            structure = prev;
            return m;
        }

        public override string Name { get { return "Change Macrofilter Structure"; } }
        public override object Undo() { return Swap(); }
        public override object Redo() { return Swap(); }

        private UndoMacroLocator macro;
        private MacroStructure structure;
    }

    /// <summary>
    /// Swaps the use type together with the worker-task-disabled flag, so both values are restored
    /// as a pair.
    /// </summary>
    internal class MacrofilterUseTypeChangeUndoAction : UndoAction
    {
        public MacrofilterUseTypeChangeUndoAction(Macrofilter macro)
        {
            this.macro = new UndoMacroLocator(macro);
            this.useType = macro.UseType;
            this.workerDisabled = macro.WorkerTaskDisabled;
        }

        private object Swap()
        {
            Macrofilter m = macro.GetMacro();
            MacroUseType prev = m.UseType;
            bool workerDisabled = m.WorkerTaskDisabled;
            m.SetUseType(this.useType);
            m.SetWorkerTaskDisabled(this.workerDisabled);
            useType = prev;
            this.workerDisabled = workerDisabled;
            return m;
        }

        public override string Name { get { return "Change Macrofilter Use Type"; } }
        public override object Undo() { return Swap(); }
        public override object Redo() { return Swap(); }

        private UndoMacroLocator macro;
        private MacroUseType useType;
        private bool workerDisabled;
    }

    /// <summary>
    /// Shared base for creating and removing a macrofilter input. It keeps a serialized port
    /// description and the index passed on to InsertInput. Create actions pass -1, while remove
    /// actions pass the position supplied by the caller.
    /// </summary>
    internal abstract class MacrofilterInputCreateRemoveUndoAction : UndoAction
    {
        public MacrofilterInputCreateRemoveUndoAction(MacrofilterInput input, int index)
        {
            this.input = new UndoMacrofilterInputLocator(input);
            descData = DataHelper.SerializeGarmetra(input.ToGarmetra());
            this.index = index;
        }

        /// <summary>
        /// The input is rebuilt from the description read back under the root name "Port" and
        /// inserted at the stored index; the new input is returned.
        /// </summary>
        protected object Create()
        {
            Macrofilter macro = input.GetMacro();

            Struct garmetraData = DataHelper.DeserializeGarmetra("Port", descData).asStruct();
            MacrofilterInput newInput = MacrofilterInput.FromGarmetra(macro, garmetraData, true);

            macro.InsertInput(newInput, index);

            return newInput;
        }

        /// <summary>
        /// The input is resolved again through its locator and removed.
        /// </summary>
        protected object Remove()
        {
            input.GetMacroInput().Remove();
            return null;
        }

        private UndoMacrofilterInputLocator input;
        private byte[] descData;
        private int index;
    }

    internal class MacrofilterInputCreateUndoAction : MacrofilterInputCreateRemoveUndoAction
    {
        public MacrofilterInputCreateUndoAction(MacrofilterInput input)
            : base(input, -1)
        {
        }

        public override string Name { get { return "Create Macrofilter Input"; } }

        public override object Undo()
        {
            return Remove();
        }

        public override object Redo()
        {
            return Create();
        }
    }

    internal class MacrofilterInputRemoveUndoAction : MacrofilterInputCreateRemoveUndoAction
    {
        public MacrofilterInputRemoveUndoAction(MacrofilterInput input, int index)
            : base(input, index)
        {
        }

        public override string Name { get { return "Remove Macrofilter Input"; } }

        public override object Undo()
        {
            return Create();
        }

        public override object Redo()
        {
            return Remove();
        }
    }

    /// <summary>
    /// Same create/remove pattern as for inputs, applied to macrofilter outputs and InsertOutput.
    /// </summary>
    internal abstract class MacrofilterOutputCreateRemoveUndoAction : UndoAction
    {
        public MacrofilterOutputCreateRemoveUndoAction(MacrofilterOutput output, int index)
        {
            this.output = new UndoMacrofilterOutputLocator(output);
            descData = DataHelper.SerializeGarmetra(output.ToGarmetra());
            this.index = index;
        }

        protected object Create()
        {
            Macrofilter macro = output.GetMacro();

            Struct garmetraData = DataHelper.DeserializeGarmetra("Port", descData).asStruct();
            MacrofilterOutput newOutput = MacrofilterOutput.FromGarmetra(macro, garmetraData, true);

            macro.InsertOutput(newOutput, index);

            return newOutput;
        }

        protected object Remove()
        {
            output.GetMacroOutput().Remove();
            return null;
        }

        private UndoMacrofilterOutputLocator output;
        private byte[] descData;
        private int index;
    }

    internal class MacrofilterOutputCreateUndoAction : MacrofilterOutputCreateRemoveUndoAction
    {
        public MacrofilterOutputCreateUndoAction(MacrofilterOutput output)
            : base(output, -1)
        {
        }

        public override string Name { get { return "Create Macrofilter Output"; } }

        public override object Undo()
        {
            return Remove();
        }

        public override object Redo()
        {
            return Create();
        }
    }

    internal class MacrofilterOutputRemoveUndoAction : MacrofilterOutputCreateRemoveUndoAction
    {
        public MacrofilterOutputRemoveUndoAction(MacrofilterOutput output, int index)
            : base(output, index)
        {
        }

        public override string Name { get { return "Remove Macrofilter Output"; } }

        public override object Undo()
        {
            return Create();
        }

        public override object Redo()
        {
            return Remove();
        }
    }

    /// <summary>
    /// Same create/remove pattern applied to macrofilter registers and InsertRegister.
    /// </summary>
    internal abstract class MacrofilterRegisterCreateRemoveUndoAction : UndoAction
    {
        public MacrofilterRegisterCreateRemoveUndoAction(MacrofilterRegister register, int index)
        {
            this.register = new UndoMacrofilterRegisterLocator(register);
            descData = DataHelper.SerializeGarmetra(register.ToGarmetra());
            this.index = index;
        }

        protected object Create()
        {
            Macrofilter macro = register.GetMacro();

            Struct garmetraData = DataHelper.DeserializeGarmetra("Port", descData).asStruct();
            MacrofilterRegister newRegister = MacrofilterRegister.FromGarmetra(macro, garmetraData, true);

            macro.InsertRegister(newRegister, index);

            return newRegister;
        }

        protected object Remove()
        {
            register.GetMacroRegister().Remove();
            return null;
        }

        private UndoMacrofilterRegisterLocator register;
        private byte[] descData;
        private int index;
    }

    internal class MacrofilterRegisterCreateUndoAction : MacrofilterRegisterCreateRemoveUndoAction
    {
        public MacrofilterRegisterCreateUndoAction(MacrofilterRegister register)
            : base(register, -1)
        {
        }

        public override string Name { get { return "Create Macrofilter Register"; } }

        public override object Undo()
        {
            return Remove();
        }

        public override object Redo()
        {
            return Create();
        }
    }

    internal class MacrofilterRegisterRemoveUndoAction : MacrofilterRegisterCreateRemoveUndoAction
    {
        public MacrofilterRegisterRemoveUndoAction(MacrofilterRegister register, int index)
            : base(register, index)
        {
        }

        public override string Name { get { return "Remove Macrofilter Register"; } }

        public override object Undo()
        {
            return Create();
        }

        public override object Redo()
        {
            return Remove();
        }
    }
}

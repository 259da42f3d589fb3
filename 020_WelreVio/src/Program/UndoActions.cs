/*
 * Holds the undo/redo actions for program edits: connections, variant section layout, filter
 * instances, port expansion, property outputs, array-synchronization marks and invalid (zombie)
 * ports. Each action keeps locator objects rather than live references and resolves the port,
 * section, instance or variant again on every Undo and Redo. Paired add/remove actions share
 * Create and Remove in an abstract base, and each subclass only maps Undo and Redo to opposite
 * calls. Swap-style actions keep the value from the other side of the edit and exchange it with
 * the current one, so Undo and Redo run the same code and depend on being called in alternation.
 * "Lost" actions restore a state on Undo and do nothing on Redo.
 */
using System;
using System.Linq;
using WelreVio.Repository;
using WelreVio.UndoEngine;

namespace WelreVio.Program
{
    #region CONNECTINOS

    #region CONNECTION CREATION & REMOVING

    /// <summary>
    /// Shared base for connection add/remove. It stores locators for both ends plus the label name,
    /// which is enough to rebuild the connection later.
    /// </summary>
    abstract class ConnectionCreateRemoveUndoAction : UndoAction
    {
        private IUndoPortLocator source;
        private IUndoPortLocator destination;
        private string hideName;

        protected ConnectionCreateRemoveUndoAction(Connection con)
        {
            this.source = con.SourcePort.CreatePortLocator();
            this.destination = con.DestinationPort.CreatePortLocator();

            // Null when the connection did not use a label. An empty label name is also treated as
            // "no label" by Create.
            this.hideName = con.IsUsingLabel ? con.Name : null;
        }

        /// <summary>
        /// The source locator must resolve to an OutputPort and the destination locator to an
        /// InputPort; otherwise the casts throw. After connecting, the label state is restored when
        /// a name was recorded.
        /// </summary>
        protected object Create()
        {
            var sourcePort = (OutputPort)source.GetPort();
            var destPort = (InputPort)destination.GetPort();

            var connection = Connection.InternalConnectPorts(sourcePort, destPort, sourcePort.ParentProgram);
            if (!string.IsNullOrEmpty(hideName))
            {
                connection.UseLabel();
            }

            return connection;
        }

        /// <summary>
        /// Finds the connection through its destination input, because an InputPort exposes one
        /// Connection. If the input is already unconnected, nothing is removed, and the port is
        /// still returned.
        /// </summary>
        protected object Remove()
        {
            var destPort = (InputPort)destination.GetPort();
            if (destPort.IsConnected)
            {
                destPort.Connection.Remove();
            }

            return destPort;
        }
    }

    class ConnectionRemovedUndoAction : ConnectionCreateRemoveUndoAction
    {
        public ConnectionRemovedUndoAction(Connection con)
            : base(con)
        { }

        public override string Name
        {
            get { return "Remove connection"; }
        }

        public override object Undo()
        {
            return Create();
        }

        public override object Redo()
        {
            return Remove();
        }
    }

    class ConnectionAddedUndoAction : ConnectionCreateRemoveUndoAction
    {
        public ConnectionAddedUndoAction(Connection con)
            : base(con)
        { }

        public override string Name
        {
            get { return "Create connection"; }
        }

        public override object Undo()
        {
            return Remove();
        }

        public override object Redo()
        {
            return Create();
        }
    }

    #endregion CONNECTION CREATION & REMOVING

    /// <summary>
    /// Only the destination is stored, because Swap toggles whatever connection currently ends at
    /// that input. Each Undo or Redo flips the label state once.
    /// </summary>
    class ConnectionHideStateChangeUndoAction : UndoAction
    {
        readonly IUndoPortLocator destPort;

        public ConnectionHideStateChangeUndoAction(Connection con)
        {
            this.destPort = con.DestinationPort.CreatePortLocator();
        }

        private object Swap()
        {
            var port = (InputPort)destPort.GetPort();
            if (!port.IsConnected)
            {
                // Throws when the destination input has no connection by the time the action runs.
                throw new InvalidOperationException(string.Format("Input port \"{0}\" is not connected.", port.FullLocationDescription));
            }

            var connection = port.Connection;
            if (port.Connection.IsUsingLabel)
            {
                connection.RemoveLabel();
            }
            else
            {
                connection.UseLabel();
            }

            return connection;
        }

        public override string Name
        {
            get { return "Change Connection Hide State"; }
        }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }

    #endregion CONNECTIONS

    #region VARIANTS

    /// <summary>
    /// layoutMap has one row per section: row 0 for the macro's initialization section, then one
    /// row for each variant section. Each entry indexes the variant's InstancesWithInitialization
    /// list as it stood before the swap. Each SwapLayout applies the map and replaces it with the
    /// map that leads back.
    /// </summary>
    class VariantLayoutUndoAction : UndoAction
    {
        UndoVariantLocator variantLocation;
        int[][] layoutMap;

        public VariantLayoutUndoAction(MacrofilterVariant variant, int[][] layoutMap)
        {
            this.variantLocation = new UndoVariantLocator(variant);
            this.layoutMap = layoutMap;
        }


        /// <summary>
        /// Row order used by every matrix in this class: the initialization section first, then the
        /// variant's sections in order.
        /// </summary>
        static System.Collections.Generic.List<MacrofilterVariantSection> GetAllSections(MacrofilterVariant variant)
        {
            var list = new System.Collections.Generic.List<MacrofilterVariantSection>() { variant.ParentMacro.SectionInitialization };
            list.AddRange(variant.Sections);
            return list;
        }

        /// <summary>
        /// Suppose the flat list is [a,b,c], the sections are [[a],[b,c],[],[]] and the layoutMap
        /// is [[2],[0,1],[],[]]. The new layout is then [[c],[a,b],[],[]], and indexesMap becomes
        /// [2,0,1], the old position of each instance in its new flat order.
        /// </summary>
        private object SwapLayout()
        {
            var variant = variantLocation.GetVariant();

            var oldInstances = variant.InstancesWithInitialization.ToList();
            // The four-row size is fixed, so layoutMap needs at least four rows. All of its
            // entries together may not outnumber the instances, or indexesMap overflows.
            var layoutList = new FilterInstance[4][];
            var indexesMap = new int[oldInstances.Count];
            int j = 0;

            for (int i = 0; i < 4; i++)
            {
                int[] idxList = layoutMap[i];

                layoutList[i] = new FilterInstance[idxList.Count()];
                for (int z = 0; z < idxList.Length; z++)
                {
                    int old_i = idxList[z];
                    layoutList[i][z] = oldInstances[old_i];
                    indexesMap[j++] = old_i;
                }
            }
            
            // This must run before ChangeSectionLayout, because it reads the old sections. In the
            // example it yields [[1],[2,0],[],[]], which, applied to the new flat list [c,a,b],
            // gives back [[a],[b,c],[],[]].
            var layoutMapResult = VariantLayoutUndoAction.SectionOrderToTransformMatrix(variant, indexesMap);
            variant.ChangeSectionLayout(VariantLayoutUndoAction.TransformMatrixToDictionary(variant, layoutList));
            this.layoutMap = layoutMapResult;
            return variant;
        }

        /// <summary>
        /// Pairs matrix rows with sections by position, so the matrix needs a row for every
        /// section, and each section's list becomes a copy of its row.
        /// </summary>
        internal static SectionsMapping TransformMatrixToDictionary(MacrofilterVariant variant, FilterInstance[][] matrix)
        {
            SectionsMapping result = new SectionsMapping();

            System.Collections.Generic.List<MacrofilterVariantSection> list = GetAllSections(variant);

            for (int i = 0; i < list.Count; i++)
            {
                MacrofilterVariantSection vs = list[i];

                result[vs] = new System.Collections.Generic.List<FilterInstance>();
                result[vs].AddRange(matrix[i]);
            }

            return result;
        }

        /// <summary>
        /// Expresses the current layout as indexes into the given list. An instance missing from
        /// that list yields -1. The result has four rows, so more than four sections including
        /// initialization would not fit, and rows beyond the section count stay null.
        /// </summary>
        internal static int[][] SectionsLayoutToTransformMatrix(MacrofilterVariant variant, System.Collections.Generic.List<FilterInstance> instances)
        {
            int[][] result = new int[4][];

            System.Collections.Generic.List<MacrofilterVariantSection> list = GetAllSections(variant);

            for (int i = 0; i < list.Count; i++)
            {
                MacrofilterVariantSection vs = list[i];

                result[i] = new int[vs.Instances.Count];
                for (int j = 0; j < vs.Instances.Count; j++)
                {
                    FilterInstance fi = vs.Instances[j];
                    result[i][j] = instances.IndexOf(fi);
                }
            }

            return result;
        }

        /// <summary>
        /// order[i] is the position, in the current flattened sections, of the instance that sits
        /// at i in the new order. The result gives, for each current section slot, that instance's
        /// index in the new order. order needs at least as many entries as there are instances.
        /// </summary>
        internal static int[][] SectionOrderToTransformMatrix(MacrofilterVariant variant, int[] order)
        {
            int[][] result = new int[4][];
            var orderedInstances = new System.Collections.Generic.List<FilterInstance>();

            System.Collections.Generic.List<MacrofilterVariantSection> list = GetAllSections(variant);

            System.Collections.Generic.List<FilterInstance> allInstances = list.SelectMany(s => s.Instances).ToList();
            for (int i = 0; i < allInstances.Count; i++)
            {
                orderedInstances.Add(allInstances[order[i]]);
            }

            for (int i = 0; i < list.Count; i++)
            {
                MacrofilterVariantSection vs = list[i];

                result[i] = new int[vs.Instances.Count()];
                for (int j = 0; j < vs.Instances.Count; j++)
                {
                    result[i][j] = orderedInstances.IndexOf(vs[j]);
                }
            }

            return result;
        }

        public override string Name
        {
            get { return "Move Instances"; }
        }

        public override object Undo()
        {
            return this.SwapLayout();
        }

        public override object Redo()
        {
            return this.SwapLayout();
        }
    }

    #endregion VARIANTS

    #region FILTER INSTANCES

    #region INSTANCE CREATION & REMOVING

    /// <summary>
    /// Records the containing section, the instance's position in it, and a serialized Garmetra
    /// description, which Create uses to rebuild the instance. The callback passed to ToGarmetra
    /// returns false for each Connection it receives.
    /// </summary>
    abstract class InstanceCreateRemoveUndoAction : UndoAction
    {
        private UndoSectionLocator sectionLocator;
        private int instanceIndex;
        private byte[] descData;

        protected InstanceCreateRemoveUndoAction(FilterInstance instance)
        {
            this.sectionLocator = new UndoSectionLocator(instance.ParentSection);
            this.instanceIndex = instance.ParentSection.FindInstanceIndex(instance);
            this.descData = DataHelper.SerializeGarmetra(instance.ToGarmetra(delegate(Connection c) { return false; }, true));
        }

        /// <summary>
        /// Rebuilds in a fixed order: the instance from the description, then its ports, then the
        /// port attributes, and only then inserts it at the recorded index of the section.
        /// </summary>
        protected object Create()
        {
            var section = this.sectionLocator.GetSection();
            var garmetraData = DataHelper.DeserializeGarmetra("Instance", this.descData).asStruct();

            var instance = FilterInstance.FromGarmetra(garmetraData, section, -1);

            instance.InitPortsFromGarmetra(garmetraData, null, false);
            instance.ApplyAttributesForPorts(garmetraData);

            section.InternalAddInstance(instance, instanceIndex, null);

            return instance;
        }

        /// <summary>
        /// Removes whatever instance sits at the recorded index. This relies on the section having
        /// the same layout as when the action was recorded.
        /// </summary>
        protected object Remove()
        {
            var section = this.sectionLocator.GetSection();
            var instance = section.Instances[instanceIndex];
            instance.Remove();

            return instance;
        }
    }

    class InstanceAddedUndoAction : InstanceCreateRemoveUndoAction
    {
        public InstanceAddedUndoAction(FilterInstance instance)
            : base(instance)
        { }

        public override string Name
        {
            get { return "Add filter"; }
        }

        public override object Undo()
        {
            return Remove();
        }

        public override object Redo()
        {
            return Create();
        }
    }

    class InstanceRemovedUndoAction : InstanceCreateRemoveUndoAction
    {
        public InstanceRemovedUndoAction(FilterInstance instance)
            : base(instance)
        { }

        public override string Name
        {
            get { return "Remove filter"; }
        }

        public override object Undo()
        {
            return Create();
        }

        public override object Redo()
        {
            return Remove();
        }
    }

    #endregion INSTANCE CREATION & REMOVING

    /// <summary>
    /// Stores the previous repository item name and type parameter expression. Swap switches to
    /// them and keeps the values it replaced, so the next call switches back.
    /// </summary>
    class FilterClassTypeChangeUndoAction : UndoAction
    {
        UndoInstanceLocator instance;
        string previousClassName;
        string previousTypeParam;
        bool tryMatchTypes;

        public FilterClassTypeChangeUndoAction(FilterInstance instance, bool tryMatchTypes)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.instance = new UndoInstanceLocator(instance);
            this.previousClassName = instance.FilterType.Name;
            this.previousTypeParam = instance.TypeParam != null ? instance.TypeParam.GetFullTypeExpression() : null;
            this.tryMatchTypes = tryMatchTypes;
        }

        private object Swap()
        {
            var inst = this.instance.GetInstance();
            var newRepo = inst.ParentProgram.Repository.FindItem(this.previousClassName);
            // An empty or null stored expression means no type parameter.
            var newTypeParam = string.IsNullOrEmpty(this.previousTypeParam) ? null : new PinDataType(this.previousTypeParam);

            if (newRepo == null)
            {
                // The missing-item check comes before any change, so a failed lookup leaves the
                // instance untouched.
                throw new InvalidOperationException(string.Format("Unable to locate repository item \"{0}\".", this.previousClassName));
            }

            string currentType = inst.FilterType.Name;
            string currentTypeParam = inst.TypeParam != null ? inst.TypeParam.GetFullTypeExpression() : null;

            inst.ResyncInstanceToRepoType(newRepo, newTypeParam, true, this.tryMatchTypes);
            // After the resync, every macrofilter instance in the program is checked for
            // consistency, not just this one.
            inst.ParentProgram.CheckAllMacrofilterInstancesConsistency();

            this.previousClassName = currentType;
            this.previousTypeParam = currentTypeParam;

            return inst;
        }

        public override string Name
        {
            get { return "Change Instance Type"; }
        }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }

    /// <summary>
    /// Swaps comment, manual-disable flag and diagnostic mark as one unit.
    /// </summary>
    class FilterInstancePropertiesChangeUndoAction : UndoAction
    {
        UndoInstanceLocator instance;

        string comment;
        bool isManuallyDisabled;
        bool isMarkedAsDiagnostic;

        public FilterInstancePropertiesChangeUndoAction(FilterInstance instance)
        {
            this.instance = new UndoInstanceLocator(instance);

            this.comment = instance.Comment;
            this.isManuallyDisabled = instance.IsManuallyDisabled;
            this.isMarkedAsDiagnostic = instance.IsMarkedAsDiagnostic;
        }

        private object Swap()
        {
            var inst = this.instance.GetInstance();

            var comm = inst.Comment;
            var man = inst.IsManuallyDisabled;
            var isMarkedAsDiagnostic = inst.IsMarkedAsDiagnostic;

            inst.Comment = this.comment;
            inst.IsManuallyDisabled = this.isManuallyDisabled;
            inst.IsMarkedAsDiagnostic = this.isMarkedAsDiagnostic;

            this.comment = comm;
            this.isManuallyDisabled = man;
            this.isMarkedAsDiagnostic = isMarkedAsDiagnostic;

            // man holds the value from before the swap. The change service is notified only when
            // the disabled flag actually changed, and the other two properties trigger no
            // notification here.
            if (man != inst.IsManuallyDisabled)
            {
                inst.ParentMacro.ChangeService.OnFilterInstanceIsManuallyDisabledChanged(inst);
            }

            return inst;
        }

        public override string Name
        {
            get { return "Edit Filter Instance"; }
        }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }

    #region PORT EXPANSIONS

    #region EXPANDING & COLLAPSING

    class InstancePortExpandUndoAction : UndoAction
    {
        UndoInstanceInputLocator baseInput;

        public InstancePortExpandUndoAction(FilterInstanceInput baseInput)
        {
            this.baseInput = new UndoInstanceInputLocator(baseInput);
        }

        public override string Name
        {
            get { return "Expand Input Port"; }
        }

        /// <summary>
        /// Undo collapses through InternalCollapsePort and then raises OnInstanceChanged itself.
        /// Redo goes through Expand.
        /// </summary>
        public override object Undo()
        {
            var input = baseInput.GetInstanceInput();

            input.ParentFilter.InternalCollapsePort(input);
            input.ParentFilter.ChangeService.OnInstanceChanged(input.ParentFilter);
            return input;
        }

        public override object Redo()
        {
            var input = baseInput.GetInstanceInput();

            input.ParentFilter.Expand(input);
            return input;
        }
    }

    class InstancePortCollapseUndoAction : UndoAction
    {
        UndoInstanceInputLocator baseInput;

        public InstancePortCollapseUndoAction(FilterInstanceInput baseInput)
        {
            this.baseInput = new UndoInstanceInputLocator(baseInput);
        }

        public override string Name
        {
            get { return "Collapse Input Port"; }
        }

        public override object Undo()
        {
            var input = baseInput.GetInstanceInput();

            input.ParentFilter.Expand(input);
            return input;
        }

        public override object Redo()
        {
            var input = baseInput.GetInstanceInput();

            input.ParentFilter.Collapse(input);
            return input;
        }
    }

    #endregion EXPANDING & COLLAPSING

    /// <summary>
    /// Stands for an expansion that was dropped. Undo expands the input again; Redo does nothing.
    /// Both return null.
    /// </summary>
    class InstancePortExpandLostUndoAction : UndoAction
    {
        UndoInstanceInputLocator baseInput;

        public InstancePortExpandLostUndoAction(FilterInstance instance, string inputName)
        {
            baseInput = new UndoInstanceInputLocator(instance, inputName);
        }

        public override string Name
        {
            get { return "Expanded Input Lost"; }
        }

        public override object Undo()
        {
            var input = baseInput.GetInstanceInput();

            input.ParentFilter.Expand(input);
            return null;
        }

        public override object Redo()
        {
            return null;
        }
    }

    #endregion PORT EXPANSIONS

    #region INSTANCE PROPERTIES

    #region PROPERTY SET

    /// <summary>
    /// The input may be a base output plus a property name, a virtual property output (resolved to
    /// its base output and property), or an instance plus a base output name.
    /// </summary>
    abstract class InstancePropertyCreateRemoveUndoAction : UndoAction
    {
        UndoInstanceOutputLocator baseOutput;
        readonly PortPropertyName propertyName;

        public InstancePropertyCreateRemoveUndoAction(FilterInstanceOutput baseOutput, PortPropertyName propertyName)
        {
            this.baseOutput = new UndoInstanceOutputLocator(baseOutput);
            this.propertyName = propertyName;
        }

        protected InstancePropertyCreateRemoveUndoAction(FilterInstanceOutput virtualOutput)
        {
            var property = virtualOutput.OutputType as FilterInstanceVirtualRepoOutput;
            if (property == null)
            {
                // Only outputs typed FilterInstanceVirtualRepoOutput are accepted by this
                // constructor.
                throw new InvalidOperationException("Non virtual property output passed as virtual port.");
            }

            var port = virtualOutput.ParentFilter.FindOutput(property.BaseRepo);
            this.baseOutput = new UndoInstanceOutputLocator(port);
            this.propertyName = property.Property;
        }

        protected InstancePropertyCreateRemoveUndoAction(FilterInstance instance, string baseOutputName, PortPropertyName propertyName)
        {
            this.baseOutput = new UndoInstanceOutputLocator(instance, baseOutputName);
            this.propertyName = propertyName;
        }

        protected object Create()
        {
            var bOutput = this.baseOutput.GetInstanceOutput();
            // The virtual output is named from the base output's PropertyBaseName, and automatic
            // hiding runs at PortVisibilityLevel.Any.
            var o = bOutput.ParentFilter.AddVirtualOutput(bOutput.PropertyBaseName, this.propertyName);
            o.PerformAutomaticHide(PortVisibilityLevel.Any);

            return o;
        }

        /// <summary>
        /// Finds the sibling output whose virtual type points at the base output's OutputType and
        /// carries the same property. It throws when there is no match.
        /// </summary>
        private FilterInstanceOutput FindPropertOutput()
        {
            var bOutput = this.baseOutput.GetInstanceOutput();
            foreach (var outp in bOutput.ParentFilter.Outputs)
            {
                if (outp != bOutput)
                {
                    var virt = outp.OutputType as FilterInstanceVirtualRepoOutput;
                    if (virt != null && virt.BaseRepo == bOutput.OutputType && virt.Property == propertyName)
                    {
                        return outp;
                    }
                }
            }

            throw new InvalidOperationException(string.Format("Unable to find virtual output of property \"{0}\" for output \"{1}\".", propertyName, bOutput.FullLocationDescription));
        }

        protected object Remove()
        {
            var virtOutp = FindPropertOutput();

            var filter = virtOutp.ParentFilter;
            filter.RemoveOutput(virtOutp);

            // Returns the parent filter, because the removed output is gone.
            return filter;
        }
    }

    class InstancePropertyCreateUndoAction : InstancePropertyCreateRemoveUndoAction
    {
        public InstancePropertyCreateUndoAction(FilterInstanceOutput baseOutput, PortPropertyName propertyName)
            : base(baseOutput, propertyName)
        { }

        public InstancePropertyCreateUndoAction(FilterInstanceOutput virtualOutput)
            : base(virtualOutput)
        { }

        public override string Name
        {
            get { return "Create Property Output"; }
        }

        public override object Undo()
        {
            return Remove();
        }

        public override object Redo()
        {
            return Create();
        }
    }

    class InstancePropertyRemoveUndoAction : InstancePropertyCreateRemoveUndoAction
    {
        public InstancePropertyRemoveUndoAction(FilterInstanceOutput baseOutput, PortPropertyName propertyName)
            : base(baseOutput, propertyName)
        { }

        public InstancePropertyRemoveUndoAction(FilterInstanceOutput virtualOutput)
            : base(virtualOutput)
        { }

        public override string Name
        {
            get { return "Remove Property Output"; }
        }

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
    /// Restores a property output that was dropped. Undo recreates it but returns null, and Redo
    /// does nothing.
    /// </summary>
    class InstancePropertyLostUndoAction : InstancePropertyCreateRemoveUndoAction
    {
        public InstancePropertyLostUndoAction(FilterInstance instance, string baseOutputName, PortPropertyName propertyName)
            : base(instance, baseOutputName, propertyName)
        { }

        public override string Name
        {
            get { return "Property Output Lost"; }
        }

        public override object Undo()
        {
            this.Create();
            return null;
        }

        public override object Redo()
        {
            return null;
        }
    }

    #endregion PROPERTY SET

    #region ARRAY MARKS

    class InstanceInputArrayMarkChangeUndoAction : UndoAction
    {
        UndoInstanceInputLocator input;
        bool value;

        public InstanceInputArrayMarkChangeUndoAction(FilterInstanceInput input)
        {
            this.input = new UndoInstanceInputLocator(input);
            this.value = input.ArraysSynchronizedMarkedManually;
        }

        /// <summary>
        /// Exchanges the stored flag with the input's current one, so alternating calls move
        /// between the two values.
        /// </summary>
        private object Swap()
        {
            var inp = this.input.GetInstanceInput();
            var oldValue = inp.ArraysSynchronizedMarkedManually;
            inp.ArraysSynchronizedMarkedManually = this.value;
            this.value = oldValue;
            return inp;
        }

        public override string Name
        {
            get { return "Change Manual Array Synchronization"; }
        }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }

    class InstanceInputArrayMarkLostUndoAction : UndoAction
    {
        UndoInstanceInputLocator input;

        public InstanceInputArrayMarkLostUndoAction(FilterInstanceInput input)
        {
            this.input = new UndoInstanceInputLocator(input);
        }

        public override string Name
        {
            get { return "Manual Array Synchronization Lost"; }
        }

        /// <summary>
        /// The lost mark is always restored as true, because only a set mark can have been lost.
        /// </summary>
        public override object Undo()
        {
            var inp = this.input.GetInstanceInput();
            inp.ArraysSynchronizedMarkedManually = true;
            return null;
        }

        public override object Redo()
        {
            return null;
        }
    }

    #endregion ARRAY MARKS

    #endregion INSTANCE PROPERTIES

    #region INVALID INSTANCE IO

    /// <summary>
    /// Keeps the serialized output, its full type expression, its name and its
    /// drop-when-disconnected flag, so Undo can rebuild the invalid output.
    /// </summary>
    class InstanceZombieOutputRemovedUndoAction : UndoAction
    {
        private UndoInstanceLocator instance;

        private byte[] descData;
        private string type;
        private string name;
        private bool dropWhenDisconnected;

        public InstanceZombieOutputRemovedUndoAction(FilterInstanceOutput output, bool dropWhenDisconnected)
        {
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            this.instance = new UndoInstanceLocator(output.ParentFilter);
            this.descData = DataHelper.SerializeGarmetra(output.ToGarmetra());
            this.type = output.OutputType.Type.GetFullTypeExpression();
            this.name = output.Name;
            this.dropWhenDisconnected = dropWhenDisconnected;
        }

        public override string Name
        {
            get { return "Remove Invalid Output"; }
        }

        public override object Undo()
        {
            // The output is rebuilt from the "OutputArg" struct and the saved type. The drop flag
            // is set on the re-added port afterwards.
            var zombieOutp = FilterRepoZombieOutput.FromGarmetra(DataHelper.DeserializeGarmetra("OutputArg", this.descData).asStruct(), new PinDataType(this.type));
            var output = this.instance.GetInstance().AddInvalidOutput(zombieOutp);
            output.DropWhenDisconnected = this.dropWhenDisconnected;
            return output;
        }

        public override object Redo()
        {
            var instance = this.instance.GetInstance();
            // Looked up by name. When the output is already gone, Redo returns null and changes
            // nothing.
            var output = instance.FindOutput(this.name);
            if (output == null)
            {
                return null;
            }

            instance.RemoveOutput(output);
            return instance;
        }
    }

    class InstanceZombieInputRemovedUndoAction : UndoAction
    {
        private UndoInstanceLocator instance;

        private byte[] descData;
        private string name;
        private bool dropWhenDisconnected;
        private bool arraysConsistencyMarkedManually;

        public InstanceZombieInputRemovedUndoAction(FilterInstanceInput input, bool dropWhenDisconnected)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            this.instance = new UndoInstanceLocator(input.ParentFilter);
            // The callback passed to ToGarmetra returns false for each Connection. The
            // array-synchronization mark is saved apart from the description and restored in Undo.
            this.descData = DataHelper.SerializeGarmetra(input.ToGarmetra(delegate(Connection c) { return false; }));
            this.name = input.Name;
            this.dropWhenDisconnected = dropWhenDisconnected;
            this.arraysConsistencyMarkedManually = input.ArraysSynchronizedMarkedManually;
        }

        public override string Name
        {
            get { return "Remove Invalid Input"; }
        }

        public override object Undo()
        {
            var zombieInp = FilterRepoZombieInput.FromGarmetra(DataHelper.DeserializeGarmetra("InputArg", this.descData).asStruct());

            var input = this.instance.GetInstance().AddInvalidInput(zombieInp);
            input.DropWhenDisconnected = this.dropWhenDisconnected;
            input.ArraysSynchronizedMarkedManually = this.arraysConsistencyMarkedManually;
            return input;
        }

        public override object Redo()
        {
            var instance = this.instance.GetInstance();
            var input = instance.FindInput(this.name);
            if (input == null)
            {
                return null;
            }

            // Inputs go through RemoveInvalidInput, while the output action above uses
            // RemoveOutput.
            instance.RemoveInvalidInput(input);
            return instance;
        }
    }

    #endregion INVALID INSTANCE IO

    #region REPO INPUT/OUTPU DETERIORATION (I.E. ZOMBIE TYPE)

    /// <summary>
    /// prevName is the base name before the rename and newName the name the port has now. Swap
    /// renames the port back and exchanges the two fields.
    /// </summary>
    class InstanceZombieInputRenamedUndoAction : UndoAction
    {
        private readonly UndoInstanceLocator instance;
        private string prevName;
        private string newName;
        private readonly PortPropertyName propertyName;

        public InstanceZombieInputRenamedUndoAction(FilterInstance instance, FilterRepoZombieInput zombieInput, string newName)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            if (zombieInput == null)
            {
                throw new ArgumentNullException("zombieInput");
            }

            this.instance = new UndoInstanceLocator(instance);
            this.prevName = zombieInput.GetPropertyBasePortName();
            this.newName = newName;
            this.propertyName = zombieInput.Property;
        }

        private object Swap()
        {
            var instance = this.instance.GetInstance();
            // A port with a property is named "base.property". With prevName "A", newName "B" and
            // property "X", Swap looks for "B.X", renames it to "A", and then holds prev "B" and
            // new "A", so the next call finds "A.X".
            var portName = this.propertyName.IsEmpty ? this.newName : string.Format("{0}.{1}", this.newName, this.propertyName);

            var instancePort = instance.Inputs.FirstOrDefault(i => i.Name == portName && i.InputType is FilterRepoZombieInput);
            if (instancePort == null)
            {
                throw new InvalidOperationException(string.Format("Unable to locate invalid input \"{0}\" of filter \"{1}\".", this.newName, instance.FullLocationDescription));
            }

            var zombieInput = (FilterRepoZombieInput)instancePort.InputType;
            zombieInput.SetName(this.prevName);

            // The pin type is resynced against the instance's TypeParam after the rename, and
            // change notifications follow only after the fields are exchanged.
            instancePort.ResyncPinType(zombieInput, instance.TypeParam);

            var newName = this.prevName;
            this.prevName = this.newName;
            this.newName = newName;

            instance.ParentProgram.ChangeService.OnPortNameChanged(instancePort);
            instance.ParentProgram.ChangeService.OnInstanceChanged(instance);
            return instancePort;
        }

        public override string Name
        {
            get { return "Invalid Input Name Change"; }
        }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }

    class InstanceZombieOutputRenamedUndoAction : UndoAction
    {
        private readonly UndoInstanceLocator instance;
        private string prevName;
        private string newName;
        private readonly PortPropertyName propertyName;

        public InstanceZombieOutputRenamedUndoAction(FilterInstance instance, FilterRepoZombieOutput zombieOutput, string newName)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            if (zombieOutput == null)
            {
                throw new ArgumentNullException("zombieOutput");
            }

            this.instance = new UndoInstanceLocator(instance);
            this.prevName = zombieOutput.GetPropertyBasePortName();
            this.newName = newName;
            this.propertyName = zombieOutput.Property;
        }

        private object Swap()
        {
            var instance = this.instance.GetInstance();
            var portName = this.propertyName.IsEmpty ? this.newName : string.Format("{0}.{1}", this.newName, this.propertyName);

            var instancePort = instance.Outputs.FirstOrDefault(o => o.Name == portName && o.OutputType is FilterRepoZombieOutput);
            if (instancePort == null)
            {
                throw new InvalidOperationException(string.Format("Unable to locate invalid output \"{0}\" of filter \"{1}\".", this.newName, instance.FullLocationDescription));
            }

            var zombieOutput = (FilterRepoZombieOutput)instancePort.OutputType;
            zombieOutput.SetName(this.prevName);

            // Unlike the input version, the resync here takes no type parameter and is followed by
            // RefreshPortType(false).
            instancePort.ResyncPinType(zombieOutput);
            instancePort.RefreshPortType(false);

            var newName = this.prevName;
            this.prevName = this.newName;
            this.newName = newName;

            instance.ParentProgram.ChangeService.OnPortNameChanged(instancePort);
            instance.ParentProgram.ChangeService.OnInstanceChanged(instance);
            return instancePort;
        }

        public override string Name
        {
            get { return "Invalid Output Name Change"; }
        }

        public override object Undo()
        {
            return Swap();
        }

        public override object Redo()
        {
            return Swap();
        }
    }

    #endregion REPO INPUT/OUTPU DETERIORATION (I.E. ZOMBIE TYPE)

    #endregion FILTER INSTANCES
}

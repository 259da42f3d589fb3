using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using TallaRo;
using WelreVio.Program.Problems;
using WelreVio.ProgramAnalysis;
using WelreVio.Repository;
using ZENLEVIO.Common;
using GarmetraStruct = Garmetra.Struct;
using GarmetraList = Garmetra.List;
using GarmetraNull = Garmetra.Null;
using GarmetraString = Garmetra.String;

namespace WelreVio.Program
{
	/// <summary>
	/// A macrofilter of the program: its ports (inputs, outputs, registers and start port properties),
	/// its initialize section and variants, and the instances created wherever it is used.
	/// As an IRepoItem it is the filter type of the FilterInstances that call it.
	/// </summary>
	[DebuggerDisplay("{FullLocationDescription} ({GetType().Name, nq})")]
	public class Macrofilter : IRepoItem, IDescribedItem, ISiblingFinder<Macrofilter>
	{
		public const string GarmetraTypeName = "Macrofilter";

		/// <summary>Label type of error handler variants.</summary>
		public static readonly PinDataType ErrorHandlerDataType = new PinDataType("ErrorType");

		private string name;
		private ProgramModule parentModule;
		private MacroStructure structure;
		private MacroAccess access;
		private MacroUseType useType;
		private bool releaseMemory;
		private bool workerTaskDisabled;
		private string help = string.Empty;
		private string iconPath = string.Empty;
		private SectionsVisibility sectionsVisibility = SectionsVisibility.Hidden;
		private IForkablePort fork;
		private FilterType filterType = FilterType.PureFunction;
		private int modeAutomationSuspendCount;

		private readonly List<MacrofilterInput> inputs = new List<MacrofilterInput>();
		private readonly List<MacrofilterOutput> outputs = new List<MacrofilterOutput>();
		private readonly List<MacrofilterRegister> registers = new List<MacrofilterRegister>();
		private readonly List<MacrofilterStartPortProperty> startPortProperties = new List<MacrofilterStartPortProperty>();
		private readonly List<MacrofilterVariant> variants = new List<MacrofilterVariant>();
		private MacrofilterInitializeSection sectionInitialization;

		private readonly List<MacrofilterInstance> instances = new List<MacrofilterInstance>();
		private MacrofilterInstance ghostInstance;
		private MacrofilterInstance startingInstance;

		internal Macrofilter(string name, ProgramModule module, MacroStructure structure, MacroAccess access, MacroUseType useType, bool releaseMemory)
		{
			this.name = name ?? throw new ArgumentNullException(nameof(name));
			parentModule = module ?? throw new ArgumentNullException(nameof(module));
			this.structure = structure;
			this.access = access;
			this.useType = useType;
			this.releaseMemory = releaseMemory;
			sectionInitialization = new MacrofilterInitializeSection(this);

			// A variant step gets its variants from its labels; the others have one default variant.
			if (structure != MacroStructure.VariantStep)
				variants.Add(new MacrofilterVariant(this, VariantLabel.Default, VariantStructure.Basic));
		}

		/// <summary>
		/// Clone constructor: ports are cloned first (registers and outputs find their default source
		/// inputs by name), then the sections; connections are cloned by <see cref="CloneConnections"/>.
		/// </summary>
		private Macrofilter(Macrofilter stencil, ProgramModule clonedModule)
		{
			name = stencil.name;
			parentModule = clonedModule;
			structure = stencil.structure;
			access = stencil.access;
			useType = stencil.useType;
			releaseMemory = stencil.releaseMemory;
			workerTaskDisabled = stencil.workerTaskDisabled;
			help = stencil.help;
			iconPath = stencil.iconPath;
			sectionsVisibility = stencil.sectionsVisibility;
			filterType = stencil.filterType;

			IsCloning = true;
			try
			{
				// The variants come before the end ports, which are cloned per variant.
				foreach (var input in stencil.inputs)
					inputs.Add(input.CloneDeep(this));
				sectionInitialization = new MacrofilterInitializeSection(stencil.sectionInitialization, this);
				foreach (var variant in stencil.variants)
					variants.Add(variant.CloneDeepWithoutConnections(this));
				foreach (var register in stencil.registers)
					registers.Add(register.CloneDeep(this));
				foreach (var property in stencil.startPortProperties)
					startPortProperties.Add(property.CloneDeep(this));
				foreach (var output in stencil.outputs)
					outputs.Add(output.CloneDeep(this));

				if (stencil.fork != null)
					fork = (IForkablePort)FindInput(stencil.fork.Name) ?? FindRegister(stencil.fork.Name);
			}
			finally
			{
				IsCloning = false;
			}
		}

		#region IRepoItem

		public string Name => name;

		public string Category => string.Empty;

		public RepoGroupDescription Group => RepoGroupDescription.Empty;

		public MacroAccess Access => access;

		public string Tip => help;

		string IRepoItem.UsageTip => string.Empty;

		string IRepoItem.Hints => string.Empty;

		string IRepoItem.Tags => string.Empty;

		string IRepoItem.LibraryCategoryName => string.Empty;

		bool IRepoItem.CanRerun => true;

		bool IRepoItem.IsTemplate => false;

		public FilterType FilterType => filterType;

		public FilterKind FilterKind => FilterKind.MacroFilter;

		UserLevel IRepoItem.UserLevel => UserLevel.Basic;

		MacrofilterVariantSectionType? IRepoItem.DefaultSection => null;

		bool IRepoItem.IsGrabImage => false;

		bool IRepoItem.IsReversible => false;

		bool IRepoItem.IsArrayExecutionAllowed => true;

		public Image Icon16 => LoadIcon(16);

		public Image Icon24 => LoadIcon(24);

		public Image Icon32 => LoadIcon(32);

		public Image Icon48 => LoadIcon(48);

		IList<IRepoInput> IRepoItem.Inputs => inputs.Cast<IRepoInput>().ToList();

		IList<IRepoOutput> IRepoItem.Outputs => outputs.Cast<IRepoOutput>().ToList();

		/// <summary>A macrofilter is valid when it has no error-level issue.</summary>
		public bool IsValid => !GetIssues(ProgramProblemLevelCollection.AtLeast(ProgramProblemLevel.Error)).Any();

		/// <summary>The custom icon, scaled to the given size; null when none is set or it cannot be read.</summary>
		private Image LoadIcon(int size)
		{
			if (string.IsNullOrEmpty(iconPath))
				return null;
			try
			{
				using (var image = Image.FromFile(iconPath))
					return new Bitmap(image, size, size);
			}
			catch
			{
				return null;
			}
		}

		#endregion

		#region Properties

		public ProgramModule ParentModule => parentModule;

		public ProgramModel ParentProgram => parentModule.ParentProgram;

		public ProgramChangeService ChangeService => ParentProgram?.ChangeService;

		public MacroStructure Structure => structure;

		public MacroUseType UseType => useType;

		public bool ReleaseMemory => releaseMemory;

		public bool WorkerTaskDisabled => workerTaskDisabled;

		public string IconPath => iconPath;

		/// <summary>Help text of the macrofilter, shown as its tip.</summary>
		public string Help
		{
			get { return help; }
			set
			{
				if (help == (value ?? string.Empty))
					return;
				ChangeService.BeginTransaction();
				try
				{
					if (ChangeService.IsUndoEngineActive)
						ChangeService.UndoEngine.AddUndoAction(new MacrofilterPropertiesChangeUndoAction(this));
					help = value ?? string.Empty;
					ChangeService.OnMacrofilterChanged(this);
				}
				finally
				{
					ChangeService.EndTransaction();
				}
			}
		}

		public SectionsVisibility SectionsVisibility
		{
			get { return sectionsVisibility; }
			set
			{
				if (sectionsVisibility == value)
					return;
				ChangeService.BeginTransaction();
				try
				{
					// The undo action stores the value before the change.
					ChangeService.OnMacrofilterSectionInitializeVisibleChanged(this);
					InternalSetSectionVisibility(value);
				}
				finally
				{
					ChangeService.EndTransaction();
				}
			}
		}

		public IList<MacrofilterInput> Inputs => inputs.AsReadOnly();

		public IList<MacrofilterOutput> Outputs => outputs.AsReadOnly();

		public IList<MacrofilterRegister> Registers => registers.AsReadOnly();

		public IList<MacrofilterStartPortProperty> StartPortProperties => startPortProperties.AsReadOnly();

		public IList<MacrofilterVariant> Variants => variants.AsReadOnly();

		public MacrofilterInitializeSection SectionInitialization => sectionInitialization;

		/// <summary>Inputs (and their properties) which registers and outputs may take their default value from.</summary>
		public IEnumerable<VariantableStartPort> DefaultSourceInputs =>
			inputs.Cast<VariantableStartPort>().Concat(startPortProperties.Where(p => p.BasePort is MacrofilterInput));

		public IForkablePort Fork => fork;

		public PinDataType ForkDataType => fork?.DataType;

		/// <summary>The start port the fork value enters the variants by: the input itself or the register's start port.</summary>
		public VariantableStartPort ForkVariantableStartPort
		{
			get
			{
				if (fork is MacrofilterInput input)
					return input;
				if (fork is MacrofilterRegister register)
					return register.StartPort;
				return null;
			}
		}

		public DroppedNullabilityInputPort ForkWithDroppedNullability => ForkVariantableStartPort?.PortWithDroppedNullability;

		public MacrofilterVariant DefaultVariant => variants.FirstOrDefault(v => v.Label.IsDefault);

		public bool HasDefaultVariant => variants.Any(v => v.Label.IsDefault);

		public bool HasNilVariant => variants.Any(v => v.Label.IsNil);

		public bool IsMultiVariant => structure == MacroStructure.VariantStep;

		public bool IsMain => ParentProgram != null && ParentProgram.Main == this;

		public bool IsStart => ParentProgram != null && ParentProgram.StartMacrofilter == this;

		public bool IsWorkerTask => useType == MacroUseType.WorkerTask;

		public bool IsEventHandler => useType == MacroUseType.EventHandler;

		/// <summary>Macrofilters which run on their own rather than being called: Main, worker tasks and event handlers.</summary>
		public bool IsRoot => IsMain || useType != MacroUseType.Normal;

		/// <summary>A point where execution starts: the start macrofilter, a worker task or an event handler.</summary>
		public bool IsEntryPoint => IsStart || useType != MacroUseType.Normal;

		/// <summary>Only a task without inputs and outputs can be started.</summary>
		public bool IsStartable => structure == MacroStructure.Task && inputs.Count == 0 && outputs.Count == 0;

		/// <summary>Contents of a locked module cannot be browsed.</summary>
		public bool IsBrowsable => !parentModule.IsLocked;

		public virtual bool IsTemporary => false;

		/// <summary>Set while a deep copy of this macrofilter is being built.</summary>
		public bool IsCloning { get; private set; }

		public bool IsModeAutomationSuspended => modeAutomationSuspendCount > 0;

		public IList<MacrofilterInstance> Instances => instances.AsReadOnly();

		public MacrofilterInstance GhostInstance => ghostInstance;

		public bool HasGhostInstance => ghostInstance != null;

		public MacrofilterInstance StartingInstance => startingInstance;

		public bool HasStartingInstance => startingInstance != null;

		public int InstanceIdCounter { get; internal set; }

		public int InstanceExecutorIdCounter { get; internal set; }

		public IntPtr ExecutorInputsBlockPtr { get; private set; }

		public IntPtr ExecutorRegisterInputsBlockPtr { get; private set; }

		/// <summary>Connections of all variants.</summary>
		public IEnumerable<Connection> AllConnections => variants.SelectMany(v => v.AllConnections).Distinct();

		/// <summary>Connections coming into the macrofilter from outside of it (e.g. from global parameters).</summary>
		public IEnumerable<Connection> ForeignConnections => variants.SelectMany(v => v.ForeignConnections).Distinct();

		/// <summary>Enabled filter instances of a macrofilter that no instance of a running program reaches.</summary>
		public IEnumerable<FilterInstance> UninstantiatedEnabledFilterInstances
		{
			get
			{
				if (IsRoot || instances.Any(i => !i.IsGhostInstance))
					return Enumerable.Empty<FilterInstance>();
				return EnumerateInstances().Where(i => !i.IsEffectivelyDisabled);
			}
		}

		#endregion

		#region IDescribedItem

		public string ShortLocationDescription => name;

		public string FullLocationDescription => parentModule.IsMain || string.IsNullOrEmpty(parentModule.Name) ? name : parentModule.Name + "." + name;

		public IDescribedItem ParentDescription => null;

		public string ItemType => Translator.Tr("Macrofilter");

		public override string ToString()
		{
			return name;
		}

		#endregion

		#region Finding ports and variants

		public MacrofilterInput FindInput(string portName) => inputs.FirstOrDefault(i => i.Name == portName);

		public MacrofilterOutput FindOutput(string portName) => outputs.FirstOrDefault(o => o.Name == portName);

		/// <summary>Finds a register by its name ("regX") or its core name ("X").</summary>
		public MacrofilterRegister FindRegister(string registerName) =>
			registers.FirstOrDefault(r => r.Name == registerName || r.CoreName == registerName);

		/// <summary>Finds a register by the name of its start port ("prevX").</summary>
		public MacrofilterRegister FindRegisterByPrevPort(string portName) =>
			registers.FirstOrDefault(r => r.StartPort.Name == portName);

		/// <summary>Finds a start port property by its full name, e.g. "inPoint.X".</summary>
		public MacrofilterStartPortProperty FindStartPortProperty(string propertyName) =>
			startPortProperties.FirstOrDefault(p => p.Name == propertyName);

		/// <summary>Finds the variant start port of an input, a register or a start port property.</summary>
		public VariantStartPort FindStartPort(string portName) =>
			FindInput(portName)?.Port ?? FindRegisterByPrevPort(portName)?.StartPort.Port ?? FindStartPortProperty(portName)?.Port;

		/// <summary>Finds the end port of an output, a register or an output property in the variant of the given index.</summary>
		public VariantEndPort FindEndPort(string portName, int variantIndex)
		{
			if (variantIndex < 0 || variantIndex >= variants.Count)
				return null;
			var variant = variants[variantIndex];
			return variant.VariantEndPorts.FirstOrDefault(p => p.Name == portName);
		}

		/// <summary>Finds the output port bearing the given identifier (a filter output, an input, a register or a property).</summary>
		public OutputPort FindIdentifierSourcePort(string identifier)
		{
			OutputPort port;
			return PrepareConnectionIdentifiersDictionary(true).TryGetValue(identifier, out port) ? port : null;
		}

		public MacrofilterVariant FindVariant(VariantLabel label) => variants.FirstOrDefault(v => v.Label == label);

		public MacrofilterVariant FindVariant(int index) => index >= 0 && index < variants.Count ? variants[index] : null;

		public MacrofilterVariant FindVariant(string label) => variants.FirstOrDefault(v => v.Label == label);

		public bool HasVariant(VariantLabel label) => variants.Any(v => v.Label == label);

		/// <summary>The variant the last execution went through, or null.</summary>
		public MacrofilterVariant FindActiveVariant()
		{
			var instance = GetMacrofilterInstance();
			if (instance == null)
				return null;
			return variants.FirstOrDefault(v => instance.OutputsBlockExecutionResults.TryGetValue(v.Label, out var result) && result.Executed);
		}

		public MacrofilterVariantSection GetSection(MacrofilterVariantSectionType sectionType, MacrofilterVariant variant)
		{
			if (sectionType == MacrofilterVariantSectionType.Initialize)
				return sectionInitialization;
			return variant?.FindSection(sectionType);
		}

		/// <summary>The fork port the given section reads: without nullability, except in the Nil variant.</summary>
		public OutputPort GetForkForSection(MacrofilterVariantSection section)
		{
			if (section != null && section.HasParentVariant && !section.ParentVariant.Label.IsNil && ForkWithDroppedNullability != null)
				return ForkWithDroppedNullability;
			return ForkVariantableStartPort?.Port;
		}

		public bool IsSectionVisible(MacrofilterVariantSectionType sectionType)
		{
			// The processing section is always shown; the others only when sections are visible.
			return sectionType == MacrofilterVariantSectionType.Process || sectionsVisibility == SectionsVisibility.Visible;
		}

		/// <summary>Sections can be hidden when nothing is placed outside of the processing sections.</summary>
		public bool CanHideSections()
		{
			if (sectionInitialization.Instances.Count > 0)
				return false;
			return variants.All(v => v.SectionAcquisition.Instances.Count == 0 && v.SectionFinalization.Instances.Count == 0);
		}

		public IEnumerable<FilterInstance> EnumerateInstances(bool deep = false)
		{
			return MacrofilterHelper.EnumerateInstances(this, deep);
		}

		public bool HasInstanceOf(Macrofilter macro) => EnumerateInstances().Any(i => i.FilterType == macro);

		public bool HasIoInstances() => EnumerateInstances().Any(i => i.IsIOFunction);

		/// <summary>True when any port of the macrofilter feeds an HMI control.</summary>
		public bool HasExternalPorts()
		{
			var ports = EnumerateInstances().SelectMany(i => i.Outputs).Cast<OutputPort>()
				.Concat(inputs.Select(i => (OutputPort)i.Port))
				.Concat(registers.Select(r => (OutputPort)r.StartPort.Port));
			return ports.Any(p => p.Connections.Any(c => c.DestinationPort is ExternalInputPort));
		}

		public bool IsMacroPortNameInUse(string portName)
		{
			return inputs.Any(i => i.Name == portName) || outputs.Any(o => o.Name == portName) ||
				   registers.Any(r => r.Name == portName || r.StartPort.Name == portName) ||
				   startPortProperties.Any(p => p.Name == portName);
		}

		/// <summary>True when an identifier names a port of the macrofilter or an output of one of its instances.</summary>
		public bool IsIdentifierInUse(string identifier)
		{
			return IsMacroPortNameInUse(identifier) ||
				   EnumerateInstances().SelectMany(i => i.Outputs).Any(o => o.Identifier == identifier);
		}

		/// <summary>
		/// Identifiers which instances may connect to: the macrofilter's start ports and the identified
		/// outputs of the initialize section (and of all variants, when <paramref name="allVariants"/>).
		/// </summary>
		internal Dictionary<string, OutputPort> PrepareConnectionIdentifiersDictionary(bool allVariants = false)
		{
			var identifiers = new Dictionary<string, OutputPort>();
			foreach (var input in inputs)
				identifiers[input.Name] = input.Port;
			foreach (var register in registers)
				identifiers[register.StartPort.Name] = register.StartPort.Port;
			foreach (var property in startPortProperties)
				identifiers[property.Name] = property.Port;

			var scope = allVariants ? EnumerateInstances() : sectionInitialization.Instances;
			foreach (var output in scope.SelectMany(i => i.Outputs))
			{
				if (!string.IsNullOrEmpty(output.Identifier))
					identifiers[output.Identifier] = output;
			}
			return identifiers;
		}

		public IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
		{
			foreach (var input in inputs)
				foreach (var issue in input.GetIssues(levels))
					yield return issue;
			foreach (var output in outputs)
				foreach (var issue in output.GetIssues(levels))
					yield return issue;
			foreach (var instance in sectionInitialization.Instances)
				foreach (var issue in instance.GetIssues(levels))
					yield return issue;
			foreach (var variant in variants)
				foreach (var issue in variant.GetIssues(levels))
					yield return issue;
		}

		public MacrofilterInstance GetMacrofilterInstance() => MacrofilterHelper.GetMacrofilterInstance(this);

		public MacrofilterInstance FirstInstance() => instances.FirstOrDefault(i => !i.IsGhostInstance) ?? ghostInstance;

		public MacrofilterInstance LastInstance() => instances.LastOrDefault(i => !i.IsGhostInstance) ?? ghostInstance;

		/// <summary>Data sources the given filter instance can take labelled data from.</summary>
		public IEnumerable<ILabelablePort> GetAvailableDataSources(FilterInstance instance)
		{
			foreach (var input in inputs)
				yield return input;
			foreach (var property in startPortProperties)
				yield return property;
			foreach (var register in registers)
				yield return register;

			foreach (var source in sectionInitialization.Instances.TakeWhile(i => i != instance).SelectMany(i => i.Outputs).OfType<ILabelablePort>())
				yield return source;

			var variant = instance?.ParentVariant;
			if (variant != null && instance.ParentSection != null && !instance.ParentSection.IsInitialize)
			{
				foreach (var source in variant.Instances.TakeWhile(i => i != instance).SelectMany(i => i.Outputs).OfType<ILabelablePort>())
					yield return source;
			}
		}

		#endregion

		#region Modifying properties

		public void SetName(string newName)
		{
			if (newName == name)
				return;
			this.ValidateMacrofilterName(newName);

			ChangeService.BeginTransaction();
			try
			{
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new MacrofilterPropertiesChangeUndoAction(this, newName));
				var previousName = name;
				name = newName;
				ChangeService.OnMacrofilterRenamed(this, previousName);
				ChangeService.OnMacrofilterChanged(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		public void SetIcon(string newIconPath)
		{
			newIconPath = newIconPath ?? string.Empty;
			if (newIconPath == iconPath)
				return;
			ChangeProperty(() => iconPath = newIconPath);
		}

		public void SetAccess(MacroAccess newAccess)
		{
			if (newAccess == access)
				return;
			ValidateModuleAccessChange(parentModule, newAccess);
			ChangeProperty(() => access = newAccess);
		}

		/// <summary>Moves the macrofilter to another module; fails when this would break its uses.</summary>
		public void SetModule(ProgramModule newModule)
		{
			if (newModule == null)
				throw new ArgumentNullException(nameof(newModule));
			if (newModule == parentModule)
				return;
			ValidateModuleAccessChange(newModule, access);
			ChangeProperty(() => parentModule = newModule);
		}

		internal void InternalSetModule(ProgramModule newModule)
		{
			parentModule = newModule;
		}

		public void SetReleaseMemory(bool newReleaseMemory)
		{
			if (newReleaseMemory == releaseMemory)
				return;
			ChangeProperty(() => releaseMemory = newReleaseMemory);
		}

		public void SetWorkerTaskDisabled(bool disabled)
		{
			if (disabled == workerTaskDisabled)
				return;
			ChangeProperty(() => workerTaskDisabled = disabled);
		}

		/// <summary>Sets the fork of a variant step: one of its inputs or registers (null clears it).</summary>
		public void SetFork(IForkablePort newFork)
		{
			if (newFork == fork)
				return;
			if (newFork != null)
			{
				if (newFork.ParentMacro != this)
					throw new ArgumentException("Fork port must belong to the macrofilter.");
				if (!DataHelper.IsForkDataTypeValid(newFork.DataType, this))
					throw new ArgumentException(Translator.Tr("Invalid data type for fork port."));
			}
			ChangeService.BeginTransaction();
			try
			{
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new MacrofilterPropertiesChangeUndoAction(this));
				var previous = fork;
				fork = newFork;
				previous?.NotifyForkChange();
				newFork?.NotifyForkChange();
				RevalidateForkTypes();
				ChangeService.OnMacrofilterChanged(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		public void SetUseType(MacroUseType newUseType)
		{
			if (newUseType == useType)
				return;
			if (newUseType != MacroUseType.Normal && instances.Any(i => i.IsBasicInstance))
				throw new InvalidOperationException(Translator.Tr("Macrofilter {0} is used as an instance and cannot become a worker task or an event handler.", name));

			ChangeService.BeginTransaction();
			try
			{
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new MacrofilterUseTypeChangeUndoAction(this));
				useType = newUseType;
				if (useType != MacroUseType.Normal && structure == MacroStructure.Task && !HasStartingInstance)
					CreateStartingInstance();
				ChangeService.OnMacrofilterChanged(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal void SetStructure(MacroStructure newStructure)
		{
			if (newStructure == structure)
				return;
			ChangeService.BeginTransaction();
			try
			{
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new MacrofilterStructureChangeUndoAction(this));
				structure = newStructure;
				if (structure == MacroStructure.Task && !HasStartingInstance)
					CreateStartingInstance();
				RefreshFilterType();
				ParentProgram.SyncToMacroModification(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal void InternalSetSectionVisibility(SectionsVisibility visibility)
		{
			sectionsVisibility = visibility;
			ChangeService?.OnMacrofilterChanged(this);
		}

		/// <summary>Records the properties for undo, applies the change and reports it.</summary>
		private void ChangeProperty(Action change)
		{
			ChangeService.BeginTransaction();
			try
			{
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new MacrofilterPropertiesChangeUndoAction(this));
				change();
				ChangeService.OnMacrofilterChanged(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		private void ValidateModuleAccessChange(ProgramModule newModule, MacroAccess newAccess)
		{
			var message = MessageHelper.GetMacrofilterChangeModuleAccessMessage(this, newModule, newAccess);
			if (message != null)
				throw new InvalidOperationException(message);
		}

		/// <summary>
		/// Lists what would be broken if the macrofilter were moved to <paramref name="newParentModule"/> with <paramref name="newAccess"/>:
		/// macrofilters of other modules using it, and private macrofilters, global parameters and queues of other modules it uses.
		/// </summary>
		public void GetDependentsAfterModuleAccessChange(ProgramModule newParentModule, MacroAccess newAccess,
			out List<Macrofilter> dependingMacros, out List<Macrofilter> usedPrivateMacros,
			out List<GlobalParameterBase> usedPrivateGlobals, out List<QueuePort> usedPrivateQueues)
		{
			dependingMacros = new List<Macrofilter>();
			usedPrivateMacros = new List<Macrofilter>();
			usedPrivateGlobals = new List<GlobalParameterBase>();
			usedPrivateQueues = new List<QueuePort>();

			if (newAccess == MacroAccess.Private)
			{
				foreach (var macro in ParentProgram.AllMacrofilters)
				{
					if (macro != this && macro.ParentModule != newParentModule && macro.HasInstanceOf(this))
						dependingMacros.Add(macro);
				}
			}

			foreach (var instance in EnumerateInstances())
			{
				if (instance.FilterType is Macrofilter used && used != this && used.Access == MacroAccess.Private &&
					used.ParentModule != newParentModule && !usedPrivateMacros.Contains(used))
					usedPrivateMacros.Add(used);
				if (instance.FilterType is QueueAccessRepoItem queueAccess && queueAccess.Queue.Access == GlobalParameterAccess.Private &&
					queueAccess.Queue.ParentModule != newParentModule && !usedPrivateQueues.Contains(queueAccess.Queue))
					usedPrivateQueues.Add(queueAccess.Queue);
				foreach (var input in instance.Inputs.Where(i => i.IsConnected))
				{
					if (input.Connection.SourcePort is GlobalParameterBase global && global.Access == GlobalParameterAccess.Private &&
						global.ParentModule != newParentModule && !usedPrivateGlobals.Contains(global))
						usedPrivateGlobals.Add(global);
				}
			}
		}

		/// <summary>Throws when the given filter type is a private macrofilter of another module.</summary>
		internal void ValidateMacroAccess(IRepoItem type)
		{
			if (type is Macrofilter macro && macro.Access == MacroAccess.Private && macro.ParentModule != parentModule)
				throw new InvalidOperationException(Translator.Tr("Macrofilter {0} is private in module {1} and cannot be used in module {2}.",
					macro.Name, macro.ParentModule.Name, parentModule.Name));
		}

		/// <summary>True when an instance of the given type inside this macrofilter would make it call itself.</summary>
		public bool CheckInstanceMacroLoop(IRepoItem type)
		{
			var macro = type as Macrofilter;
			if (macro == null)
				return false;
			return macro == this || MacrofilterHelper.IsMacrofilterUsedInTree(this, macro);
		}

		#endregion

		#region Ports

		/// <summary>
		/// Ports cannot be added to the startup macrofilter, to a root macrofilter (main or
		/// special use) or to a macrofilter of a locked module; the reason tells which.
		/// </summary>
		public bool CanAddPorts(out string reason)
		{
			reason = IsStart ? Translator.Tr("Cannot add port to startup macrofilter")
				: IsRoot ? Translator.Tr("Cannot add port to this macrofilter")
				: parentModule.IsLocked ? Translator.Tr("Cannot add port to a macrofilter of a locked module")
				: null;
			return reason == null;
		}

		public MacrofilterInput AddInput(string portName, PinDataType type, string tip = "", Garmetra.Data defaultData = null)
		{
			if (IsMacroPortNameInUse(portName))
				throw new InvalidPortOperationException(Translator.Tr("Unable to create macrofilter port. Specified identifier is already in use."), portName, type?.GetTypeName());
			var input = new MacrofilterInput(this, portName, type, tip ?? string.Empty, defaultData ?? new GarmetraNull());
			InsertInput(input, -1);
			return input;
		}

		public MacrofilterOutput AddOutput(string portName, PinDataType type, string tip = "", Garmetra.Data defaultData = null, VariantableStartPort defaultSourceInput = null)
		{
			if (IsMacroPortNameInUse(portName))
				throw new InvalidPortOperationException(Translator.Tr("Unable to create macrofilter port. Specified identifier is already in use."), portName, type?.GetTypeName());
			var output = new MacrofilterOutput(this, portName, type, tip ?? string.Empty, defaultData ?? new GarmetraNull(), defaultSourceInput);
			InsertOutput(output, -1);
			return output;
		}

		public MacrofilterRegister AddRegister(string registerName, PinDataType type, string tip, Garmetra.Data defaultData, VariantableStartPort defaultSourceInput, IList<MacrofilterVariant> usedVariants = null)
		{
			var register = new MacrofilterRegister(this, registerName, type, tip ?? string.Empty, defaultData ?? new GarmetraNull(), defaultSourceInput);
			InsertRegister(register, -1);
			// Only the given variants write the register; the others get their end port hidden.
			if (usedVariants != null)
				register.VariantsModifingRegister = usedVariants;
			return register;
		}

		public MacrofilterStartPortProperty AddStartPortProperty(VariantableStartPort basePort, PortPropertyName property)
		{
			if (basePort == null)
				throw new ArgumentNullException(nameof(basePort));
			var type = StructOutputAnalyzer.GetPortType(basePort, property.ToString());
			if (type == null)
				throw new ArgumentException(string.Format("Can not create property '{0}' of port '{1}'", property, basePort.Name));
			var startPortProperty = new MacrofilterStartPortProperty(basePort, type, property);
			InsertStartPortProperty(startPortProperty, -1);
			return startPortProperty;
		}

		/// <summary>Inserts a port at the index (-1 or out of range: at the end) and records it for undo.</summary>
		internal void InsertInput(MacrofilterInput input, int index)
		{
			InsertPort(inputs, input, index, () => new MacrofilterInputCreateUndoAction(input));
		}

		internal void InsertOutput(MacrofilterOutput output, int index)
		{
			InsertPort(outputs, output, index, () => new MacrofilterOutputCreateUndoAction(output));
		}

		internal void InsertRegister(MacrofilterRegister register, int index)
		{
			InsertPort(registers, register, index, () => new MacrofilterRegisterCreateUndoAction(register));
		}

		internal void InsertStartPortProperty(MacrofilterStartPortProperty property, int index)
		{
			InsertPort(startPortProperties, property, index, () => new MacrofilterStartPortPropertyCreateUndoAction(property));
		}

		private void InsertPort<T>(List<T> list, T port, int index, Func<UndoEngine.UndoAction> undoAction)
		{
			ChangeService.BeginTransaction();
			try
			{
				if (index < 0 || index > list.Count)
					list.Add(port);
				else
					list.Insert(index, port);
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(undoAction());
				ParentProgram.SyncToMacroModification(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal void RemoveInput(MacrofilterInput input)
		{
			int index = inputs.IndexOf(input);
			if (index < 0)
				throw new ArgumentException("Input does not belong to the macrofilter.");
			if (fork == input)
				throw new InvalidPortOperationException(Translator.Tr("Unable to remove fork port of macrofilter."), input.Name, input.DataType.GetTypeName());

			ChangeService.BeginTransaction();
			try
			{
				// Properties of the input go first, so their removal can be undone after the input's.
				foreach (var property in startPortProperties.Where(p => p.BasePort == input).ToList())
					RemoveStartPortProperty(property);
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new MacrofilterInputRemoveUndoAction(input, index));
				input.BeforeRemoved();
				inputs.Remove(input);
				// Registers and outputs that took their default from the input lose it.
				ReValidateSourcePorts();
				ParentProgram.SyncToMacroModification(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal void RemoveOutput(MacrofilterOutput output)
		{
			int index = outputs.IndexOf(output);
			if (index < 0)
				throw new ArgumentException("Output does not belong to the macrofilter.");

			ChangeService.BeginTransaction();
			try
			{
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new MacrofilterOutputRemoveUndoAction(output, index));
				output.BeforeRemoved();
				outputs.Remove(output);
				ParentProgram.SyncToMacroModification(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal bool RemoveRegister(MacrofilterRegister register)
		{
			int index = registers.IndexOf(register);
			if (index < 0)
				return false;
			if (fork == register)
				throw new InvalidPortOperationException(Translator.Tr("Unable to remove fork port of macrofilter."), register.Name, register.DataType.GetTypeName());

			ChangeService.BeginTransaction();
			try
			{
				foreach (var property in startPortProperties.Where(p => p.BasePort == register.StartPort).ToList())
					RemoveStartPortProperty(property);
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new MacrofilterRegisterRemoveUndoAction(register, index));
				register.BeforeRegisterRemoved();
				registers.Remove(register);
				ParentProgram.SyncToMacroModification(this);
				return true;
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal void RemoveStartPortProperty(MacrofilterStartPortProperty property)
		{
			int index = startPortProperties.IndexOf(property);
			if (index < 0)
				throw new ArgumentException("Start port property does not belong to the macrofilter.");

			ChangeService.BeginTransaction();
			try
			{
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new MacrofilterStartPortPropertyRemoveUndoAction(property, index));
				property.BeforeRemoved();
				startPortProperties.Remove(property);
				ParentProgram.SyncToMacroModification(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal bool MoveInput(MacrofilterInput input, int delta) =>
			MovePort(inputs, input, delta, () => new MacrofilterInputMoveUndoAction(input));

		internal bool MoveOutput(MacrofilterOutput output, int delta) =>
			MovePort(outputs, output, delta, () => new MacrofilterOutputMoveUndoAction(output));

		internal bool MoveRegister(MacrofilterRegister register, int delta) =>
			MovePort(registers, register, delta, () => new MacrofilterRegisterMoveUndoAction(register));

		internal bool MoveStartPortProperty(MacrofilterStartPortProperty property, int delta) =>
			MovePort(startPortProperties, property, delta, () => new MacrofilterStartPortPropertyMoveUndoAction(property));

		/// <summary>Moves a port by delta positions; false when it would leave the list.</summary>
		private bool MovePort<T>(List<T> list, T port, int delta, Func<UndoEngine.UndoAction> undoAction)
		{
			int index = list.IndexOf(port);
			int newIndex = index + delta;
			if (index < 0 || newIndex < 0 || newIndex >= list.Count)
				return false;
			if (delta == 0)
				return true;

			ChangeService.BeginTransaction();
			try
			{
				// The undo action stores the index before the move.
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(undoAction());
				list.RemoveAt(index);
				list.Insert(newIndex, port);
				ParentProgram.SyncToMacroModification(this);
				return true;
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		/// <summary>Called when an input changed or went: registers and outputs defaulting to it are checked again.</summary>
		internal void ReValidateSourcePorts()
		{
			foreach (var register in registers)
				register.ReValidateSourcePorts();
			foreach (var output in outputs)
				output.ReValidateSourcePorts();
		}

		internal void SyncToForkTypeChange(PinDataType type)
		{
			foreach (var variant in variants)
				variant.SyncToForkTypeChange(type);
			RevalidateForkTypes();
		}

		/// <summary>Refreshes the ports whose type depends on the fork (its nullable and non-nullable form).</summary>
		internal void RevalidateForkTypes()
		{
			fork?.NotifyForkChange();
			foreach (var property in startPortProperties.Where(p => p.BasePort == ForkVariantableStartPort))
				property.ResyncToBasePortTypeChange();
		}

		#endregion

		#region Variants

		public bool CanAddVariant() => structure == MacroStructure.VariantStep && fork != null;

		public MacrofilterVariant AddEmptyVariant(VariantLabel label, VariantStructure variantStructure)
		{
			if (variantStructure != VariantStructure.ErrorHandler && !CanAddVariant())
				throw new InvalidOperationException(Translator.Tr("Unable to add a variant to macrofilter {0}.", name));
			if (HasVariant(label))
				throw new ArgumentException(string.Format(Translator.Tr("Macrofilter {0} already contains variant \"{1}\"."), name, label));
			if (variantStructure != VariantStructure.ErrorHandler && !label.IsDefault && !label.IsNil && !label.IsValidForType(ForkDataType))
				throw new ArgumentException(string.Format(Translator.Tr("Variant label \"{0}\" does not match type of the fork."), label));

			var variant = new MacrofilterVariant(this, label, variantStructure);
			ChangeService.BeginTransaction();
			try
			{
				InternalAddVariant(variant);
				InitVariantMacroInstances(variant);
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new MacrofilterVariantCreateUndoAction(variant));
				ChangeService.OnMacrofilterVariantAdded(variant);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
			return variant;
		}

		public MacrofilterVariant AddEmptyDefaultVariant() => AddEmptyVariant(VariantLabel.Default, VariantStructure.Basic);

		/// <summary>Adds a variant with its end ports, without undo and notifications.</summary>
		internal void InternalAddVariant(MacrofilterVariant variant)
		{
			variants.Add(variant);
			foreach (var output in outputs)
				output.AddVariant(variant);
			foreach (var register in registers)
				register.AddVariant(variant);
			SortVariants();
		}

		/// <summary>Creates the item lists of a new variant in every instance of the macrofilter.</summary>
		internal void InitVariantMacroInstances(MacrofilterVariant variant)
		{
			foreach (var instance in instances)
			{
				instance.Variants[variant.Label] = new List<StaticRepoItem>();
				FillVariantItems(instance, variant);
			}
		}

		internal bool RemoveVariant(MacrofilterVariant variant)
		{
			if (!variants.Contains(variant))
				return false;

			ChangeService.BeginTransaction();
			try
			{
				variant.BeforeRemoved();
				foreach (var output in outputs)
					output.RemoveVariant(variant);
				foreach (var register in registers)
					register.RemoveVariant(variant);
				foreach (var instance in instances)
				{
					if (instance.Variants.ContainsKey(variant.Label))
						instance.RemoveVariant(variant.Label);
				}
				variants.Remove(variant);
				ChangeService.OnMacrofilterVariantRemoved();
				ChangeService.OnMacrofilterChanged(this);
				return true;
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		/// <summary>Keeps the variants in label order: the default variant first, then Nil, then the labels; error handlers last.</summary>
		internal void SortVariants()
		{
			var sorted = variants
				.OrderBy(v => v.IsErrorHandler ? 1 : 0)
				.ThenBy(v => v.Label.IsDefault ? 0 : v.Label.IsNil ? 1 : 2)
				.ThenBy(v => v.Label.Value, StringComparer.Ordinal)
				.ToList();
			variants.Clear();
			variants.AddRange(sorted);
		}

		public bool CanBeConvertedToVariantStep() => variants.All(v => v.CanBeConvertedToVariantStep(MacroStructure.VariantStep));

		public void ConvertToTask() => SetStructure(MacroStructure.Task);

		public void ConvertToStep() => SetStructure(MacroStructure.Step);

		/// <summary>Turns the macrofilter into a variant step whose existing variant becomes the default one of the given fork.</summary>
		public void ConvertToVariantStep(IForkablePort forkPort)
		{
			if (!CanBeConvertedToVariantStep())
				throw new InvalidOperationException(Translator.Tr("Macrofilter {0} cannot be converted to a variant step.", name));
			ChangeService.BeginTransaction();
			try
			{
				SetStructure(MacroStructure.VariantStep);
				SetFork(forkPort);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		#endregion

		#region Instances

		/// <summary>
		/// Creates an instance of the macrofilter for the filter instance that calls it (null for the ghost
		/// and the starting instance), with items for every filter of its sections.
		/// </summary>
		internal MacrofilterInstance CreateInstance(FilterInstance instance, bool isGhostInstance = false, bool isStartingInstance = false)
		{
			var macroInstance = new MacrofilterInstance(this, instance, isGhostInstance, isStartingInstance);
			if (isStartingInstance)
				macroInstance.StartingMacrofilter = this;

			for (int i = 0; i < sectionInitialization.Instances.Count; i++)
				macroInstance.AddInstanceToInitializeSection(i, CreateItem(macroInstance, sectionInitialization.Instances[i]));
			foreach (var variant in variants)
			{
				macroInstance.Variants[variant.Label] = new List<StaticRepoItem>();
				FillVariantItems(macroInstance, variant);
			}

			instances.Add(macroInstance);
			if (isGhostInstance)
				ghostInstance = macroInstance;
			else if (isStartingInstance)
				startingInstance = macroInstance;
			return macroInstance;
		}

		/// <summary>Creates the starting instance, from which a task is run; an existing one is kept.</summary>
		internal MacrofilterInstance CreateStartingInstance()
		{
			if (startingInstance != null)
				return startingInstance;
			return CreateInstance(null, false, true);
		}

		private void FillVariantItems(MacrofilterInstance macroInstance, MacrofilterVariant variant)
		{
			int index = 0;
			foreach (var section in variant.Sections)
				foreach (var filter in section.Instances)
					macroInstance.AddFilterInstance(variant.Label, index++, CreateItem(macroInstance, filter));
		}

		/// <summary>The item of one filter in a macrofilter instance; a macrofilter filter gets a nested instance.</summary>
		private static StaticRepoItem CreateItem(MacrofilterInstance parent, FilterInstance filter)
		{
			StaticRepoItem item;
			if (filter.FilterType is Macrofilter macro)
			{
				if (parent.IsGhostInstance)
				{
					// Ghost instances share the ghost instance of each nested macrofilter.
					if (!macro.HasGhostInstance)
						macro.CreateInstance(null, true);
					return macro.GhostInstance;
				}
				item = macro.CreateInstance(filter);
			}
			else
				item = new StaticRepoItem(filter);

			if (!parent.IsGhostInstance)
				item.ParentInstance = parent;
			return item;
		}

		/// <summary>Adds an instance built elsewhere (e.g. moved from another macrofilter).</summary>
		internal void AddInstance(MacrofilterInstance macroInstance)
		{
			if (macroInstance.Macrofilter != this)
				throw new ArgumentException("Instance of another macrofilter.");
			if (!instances.Contains(macroInstance))
				instances.Add(macroInstance);
		}

		/// <summary>Removes an instance together with the instances nested in it.</summary>
		internal void RemoveInstance(MacrofilterInstance macroInstance)
		{
			if (!instances.Contains(macroInstance))
				return;
			ChangeService?.OnBeforeMacrofilterInstanceRemove(macroInstance);
			macroInstance.ReleaseInstances();
			instances.Remove(macroInstance);
			if (macroInstance == ghostInstance)
				ghostInstance = null;
			if (macroInstance == startingInstance)
				startingInstance = null;
			ChangeService?.OnMacrofilterInstanceRemoved(macroInstance);
		}

		/// <summary>Removes every instance of the macrofilter, the ghost and the starting one included.</summary>
		internal void RemoveAllMacrofilterInstances()
		{
			foreach (var macroInstance in instances.ToList())
				RemoveInstance(macroInstance);
		}

		/// <summary>Removes the filter instances matching the predicate from all sections.</summary>
		internal void RemoveAllInstances(Func<FilterInstance, bool> predicate)
		{
			foreach (var filter in sectionInitialization.Instances.Where(predicate).ToList())
				sectionInitialization.RemoveInstance(filter);
			foreach (var variant in variants)
				foreach (var section in variant.Sections)
					foreach (var filter in section.Instances.Where(predicate).ToList())
						section.RemoveInstance(filter);
		}

		internal void UpdateInstancesOrder(VariantLabel label, int[] layoutMapping, int initializationCount)
		{
			foreach (var macroInstance in instances)
				macroInstance.ReorderInstances(label, layoutMapping, initializationCount);
		}

		/// <summary>
		/// Rebuilds the instances whose items no longer match the filters of the sections,
		/// e.g. after an operation that changed the sections without updating the instances.
		/// </summary>
		internal void CheckMacrofilterInstancesConsistency()
		{
			foreach (var macroInstance in instances.ToList())
			{
				if (IsInstanceConsistent(macroInstance))
					continue;

				foreach (var item in macroInstance.InitializeSectionInstances.OfType<MacrofilterInstance>().ToList())
					item.MacrofilterClass.RemoveInstance(item);
				foreach (var item in macroInstance.Variants.Values.SelectMany(l => l).OfType<MacrofilterInstance>().ToList())
					item.MacrofilterClass.RemoveInstance(item);
				macroInstance.InitializeSectionInstances.Clear();
				macroInstance.Variants.Clear();

				for (int i = 0; i < sectionInitialization.Instances.Count; i++)
					macroInstance.AddInstanceToInitializeSection(i, CreateItem(macroInstance, sectionInitialization.Instances[i]));
				foreach (var variant in variants)
				{
					macroInstance.Variants[variant.Label] = new List<StaticRepoItem>();
					FillVariantItems(macroInstance, variant);
				}
			}
		}

		private bool IsInstanceConsistent(MacrofilterInstance macroInstance)
		{
			if (!macroInstance.InitializeSectionInstances.Select(i => i.FilterInstance).SequenceEqual(sectionInitialization.Instances))
				return false;
			if (macroInstance.Variants.Count != variants.Count)
				return false;
			foreach (var variant in variants)
			{
				List<StaticRepoItem> items;
				if (!macroInstance.Variants.TryGetValue(variant.Label, out items))
					return false;
				if (!items.Select(i => i.FilterInstance).SequenceEqual(variant.Sections.SelectMany(s => s.Instances)))
					return false;
			}
			return true;
		}

		internal void ResetInstancesId()
		{
			InstanceIdCounter = 0;
			foreach (var macroInstance in instances)
				macroInstance.SetInstanceId(MacrofilterInstance.InstanceIdNotAssignedFlag);
		}

		internal void ResetInstancesExecutorId()
		{
			InstanceExecutorIdCounter = 0;
			foreach (var macroInstance in instances)
				macroInstance.ResetExecutorId();
		}

		#endregion

		#region Mode automation

		/// <summary>Stops the automatic change of instance modes until the matching <see cref="ResumeModeAutomation"/>.</summary>
		public void SuspendModeAutomation()
		{
			modeAutomationSuspendCount++;
		}

		public void ResumeModeAutomation()
		{
			if (modeAutomationSuspendCount > 0)
				modeAutomationSuspendCount--;
		}

		/// <summary>Recomputes the modes (single or array) of the filter instances.</summary>
		public void RefreshInstanceModes()
		{
			if (IsModeAutomationSuspended)
				return;
			foreach (var variant in variants)
				variant.RefreshInstanceModes();
		}

		/// <summary>
		/// Recomputes the filter type from the filters inside (a loop generator or accumulator inside a step makes the
		/// step one too, an I/O filter makes it an I/O function); a change resyncs the macrofilters calling it.
		/// </summary>
		internal void RefreshFilterType()
		{
			var types = EnumerateInstances().Where(i => !i.IsEffectivelyDisabled).Select(i => i.FilterType.FilterType).ToList();
			FilterType newType;
			if (structure != MacroStructure.Task && types.Any(t => t == FilterType.LoopGenerator || t == FilterType.IOLoopGenerator))
				newType = FilterType.LoopGenerator;
			else if (structure != MacroStructure.Task && types.Contains(FilterType.LoopAccumulator))
				newType = FilterType.LoopAccumulator;
			else if (types.Contains(FilterType.IOFunction) || types.Contains(FilterType.IOLoopGenerator))
				newType = FilterType.IOFunction;
			else
				newType = FilterType.PureFunction;

			if (newType == filterType)
				return;
			filterType = newType;
			ParentProgram?.NotifyChangeOfMacroInstances(this);
		}

		/// <summary>Resyncs the filter instances calling <paramref name="macro"/> to its ports; true if any was changed.</summary>
		internal bool SyncToMacroModification(Macrofilter macro)
		{
			bool changed = false;
			foreach (var instance in EnumerateInstances().Where(i => i.FilterType == macro).ToList())
			{
				instance.ResyncInstanceToRepoType(macro, instance.TypeParam, false, false);
				changed = true;
			}
			return changed;
		}

		/// <summary>Resyncs the filter instances to the items of a reloaded repository; true if any was changed.</summary>
		internal bool SyncToRepositoryModification(IRepository repository)
		{
			bool changed = false;
			foreach (var instance in EnumerateInstances().Where(i => i.FilterType is NativeFilterRepoItem || i.FilterType is UnknownRepoItem).ToList())
			{
				var newType = repository.FindItem(instance.FilterType.Name);
				if (newType == null || newType == instance.FilterType)
					continue;
				instance.ResyncInstanceToRepoType(newType, instance.TypeParam, true, true);
				changed = true;
			}
			return changed;
		}

		#endregion

		#region Execution

		internal void PrepareForExecution()
		{
			ExecutorInputsBlockPtr = Executor.GetItemPointer(name, 0, ExecutorMapping.GetMacrofilterInputsIndex(this));
			ExecutorRegisterInputsBlockPtr = registers.Count > 0
				? Executor.GetItemPointer(name, 0, ExecutorMapping.GetRegisterInputsIndex(this))
				: IntPtr.Zero;

			for (int i = 0; i < inputs.Count; i++)
				inputs[i].PrepareForExecution(i);
			for (int i = 0; i < registers.Count; i++)
				registers[i].StartPort.PrepareForExecution(i);
			foreach (var filter in sectionInitialization.Instances)
				filter.PrepareForExecution(0);
			for (int i = 0; i < variants.Count; i++)
				variants[i].PrepareForExecution(i);
			foreach (var macroInstance in instances)
				macroInstance.PrepareForExecution();
		}

		internal void ResetExecutionState()
		{
			ExecutorInputsBlockPtr = IntPtr.Zero;
			ExecutorRegisterInputsBlockPtr = IntPtr.Zero;
			foreach (var input in inputs)
				input.ResetExecutionState();
			foreach (var register in registers)
				register.StartPort.ResetExecutionState();
			foreach (var filter in sectionInitialization.Instances)
				filter.ResetExecutionState();
			foreach (var variant in variants)
				variant.ResetExecutionState();
			foreach (var macroInstance in instances)
			{
				macroInstance.ResetExecutorId();
				macroInstance.ResetPortsExecutionState();
			}
		}

		/// <summary>Reads the execution results of the instances run from this macrofilter; true when something changed.</summary>
		public bool SyncExecutionResults()
		{
			bool changed = false;
			foreach (var macroInstance in instances.Where(i => i.IsStartingInstance))
				changed |= macroInstance.SyncExecutionResults();
			return changed;
		}

		/// <summary>Marks the blocks of the running instances as desynchronized, so the executor runs them again.</summary>
		public void DesynchronizeMacroState()
		{
			foreach (var macroInstance in instances.Where(i => i.InitializedInExecutor))
			{
				macroInstance.DesynchronizeInputs(macroInstance.ExecutorId);
				macroInstance.DesynchronizeOutputs(macroInstance.ExecutorId);
			}
		}

		#endregion

		#region Removal

		/// <summary>Removes the macrofilter from its program; Main cannot be removed.</summary>
		public bool Remove()
		{
			if (IsMain)
				throw new InvalidOperationException(Translator.Tr("Unable to remove main macrofilter."));

			var program = ParentProgram;
			program.ChangeService.BeginTransaction();
			try
			{
				program.ChangeService.OnBeforeMacrofilterRemoved(this);
				if (program.ChangeService.IsUndoEngineActive)
					program.ChangeService.UndoEngine.AddUndoAction(new MacrofilterRemoveUndoAction(this));
				program.ChangeService.UndoEngine?.Suspend();
				try
				{
					return program.RemoveMacrofilter(this);
				}
				finally
				{
					program.ChangeService.UndoEngine?.Resume();
				}
			}
			finally
			{
				program.ChangeService.EndTransaction();
			}
		}

		/// <summary>Called by the program before removal: the ports and variants drop their connections.</summary>
		internal void BeforeRemoved()
		{
			foreach (var variant in variants)
				variant.RemoveForeignConnections();
			foreach (var input in inputs)
				input.BeforeRemoved();
			foreach (var output in outputs)
				output.BeforeRemoved();
			foreach (var register in registers)
				register.BeforeRegisterRemoved();
		}

		#endregion

		#region Identifiers, hashes and attributes

		/// <summary>Gives every connected output of the instances an identifier, so the connection can be saved.</summary>
		internal void EnsureIdentifiersPresent()
		{
			foreach (var output in EnumerateInstances().SelectMany(i => i.Outputs).Where(o => o.IsConnected))
				output.EnsureHasIdentifier();
		}

		/// <summary>Adds the hashes of externally stored values of the macrofilter to the list.</summary>
		internal void CollectHashes(List<string> usedHashes)
		{
			foreach (var hash in HashedValues().Select(h => h.Get()).Where(h => !string.IsNullOrEmpty(h)))
				if (!usedHashes.Contains(hash))
					usedHashes.Add(hash);
		}

		/// <summary>Gives each value that has no hash yet a new unique hash based on the file name.</summary>
		internal void GenerateHashes(List<string> usedHashes, string fileName)
		{
			foreach (var value in HashedValues())
			{
				if (!string.IsNullOrEmpty(value.Get()))
					continue;
				var hash = DataHelper.GenerateHash(usedHashes, fileName, value.Type);
				value.Set(hash);
				usedHashes.Add(hash);
			}
		}

		private class HashedValue
		{
			public PinDataType Type;
			public Func<string> Get;
			public Action<string> Set;
		}

		/// <summary>The default values of the ports that are stored outside the program file.</summary>
		private IEnumerable<HashedValue> HashedValues()
		{
			foreach (var input in inputs.Where(i => IsStoredExternally(i.DefaultData)))
				yield return new HashedValue { Type = input.DataType, Get = () => input.ExternalValue, Set = h => input.ExternalValue = h };
			foreach (var register in registers.Where(r => IsStoredExternally(r.DefaultData)))
				yield return new HashedValue { Type = register.DataType, Get = () => register.ExternalValue, Set = h => register.ExternalValue = h };
			foreach (var variant in variants)
				foreach (var endPort in variant.VariantEndPorts.Where(p => !p.IsConnected && IsStoredExternally(p.DefaultData)))
					yield return new HashedValue { Type = endPort.DataType, Get = () => endPort.ExternalValue, Set = h => endPort.ExternalValue = h };
			foreach (var input in EnumerateInstances().SelectMany(i => i.Inputs).Where(i => !i.IsConnected && IsStoredExternally(i.DefaultData)))
				yield return new HashedValue { Type = input.DataType, Get = () => input.ExternalValue, Set = h => input.ExternalValue = h };
		}

		/// <summary>Values holding blobs are written to files of their own, named by a hash.</summary>
		private static bool IsStoredExternally(Garmetra.Data data) => data != null && Garmetra.Type.CheckForBlobs(data);

		internal void SaveAttributes(string directory)
		{
			foreach (var container in PortAttributesContainer.ContainersOfMacro(this))
				PortAttributesContainer.SaveAttributeData(container, directory, parentModule.Name);
		}

		internal void LoadAttributesData(string directory)
		{
			foreach (var container in PortAttributesContainer.ContainersOfMacro(this))
				PortAttributesContainer.LoadAttributeData(container, directory);
		}

		#endregion

		#region Cloning

		public Macrofilter FindSibling(ProgramModel clonedModel)
		{
			return clonedModel.AllMacrofilters.FirstOrDefault(m => m.Name == name);
		}

		/// <summary>Deep copy for a cloned program; connections and instances are copied too.</summary>
		internal Macrofilter CloneDeep(ProgramModule clonedModule)
		{
			var clone = new Macrofilter(this, clonedModule);
			clone.sectionInitialization.CloneConnections(sectionInitialization);
			for (int i = 0; i < variants.Count; i++)
				clone.variants[i].CloneConnections(variants[i]);
			foreach (var macroInstance in instances)
			{
				if (macroInstance.IsGhostInstance)
					clone.CreateInstance(null, true);
				else if (macroInstance.IsStartingInstance)
					clone.CreateStartingInstance();
			}
			return clone;
		}

		#endregion

		#region GARMETRA

		internal GarmetraStruct ToGarmetra(Predicate<Connection> connectionMatch = null, bool storeAttributes = true)
		{
			var macro = Garmetra.Type.Env.NewData(GarmetraTypeName).asStruct();
			macro["Name"].asString().Value = name;
			macro["Access"].asString().Value = access.ToString().ToLower();
			switch (structure)
			{
				case MacroStructure.Task:
					macro["Structure"].asUnion().Set("TaskStructure", new GarmetraNull());
					break;
				case MacroStructure.Step:
					macro["Structure"].asUnion().Set("StepStructure", new GarmetraNull());
					break;
				case MacroStructure.VariantStep:
					macro["Structure"].asUnion().Set("VariantStepStructure", new GarmetraString(fork?.Name ?? string.Empty));
					break;
			}

			foreach (var input in inputs)
				macro["Inputs"].asList().Add(input.ToGarmetra());
			foreach (var output in outputs)
				macro["Outputs"].asList().Add(output.ToGarmetra());
			foreach (var register in registers)
				macro["Registers"].asList().Add(register.ToGarmetra());
			foreach (var property in startPortProperties)
				macro["InputProperties"].asList().Add(property.ToGarmetra());

			macro["InitializeSection"] = sectionInitialization.ToGarmetra(connectionMatch, storeAttributes);
			foreach (var variant in variants)
				macro["Variants"].asList().Add(variant.ToGarmetra(connectionMatch, storeAttributes));

			GarmetraList attributes = macro["Attributes"].asList();
			attributes.Add(Attribute.MakeStruct(AttributeType.MacroUseType, workerTaskDisabled ? "DISABLED" : "", useType.ToString().ToUpper()));
			if (releaseMemory)
				attributes.Add(Attribute.MakeStruct(AttributeType.ReleaseMemory, "", "TRUE"));
			if (!string.IsNullOrEmpty(iconPath))
				attributes.Add(Attribute.MakeStruct(AttributeType.Icon, "", iconPath));
			if (!string.IsNullOrEmpty(help))
				attributes.Add(Attribute.MakeStruct(AttributeType.MacroHelp, "", help));
			if (sectionsVisibility != SectionsVisibility.Hidden)
				attributes.Add(Attribute.MakeStruct(AttributeType.SectionsVisible, "", sectionsVisibility.ToString().ToUpper()));
			if (storeAttributes)
			{
				foreach (var container in inputs.Cast<IPortAttributesContainer>().Concat(outputs).Concat(registers))
					container.WriteAttributes(attributes);
			}
			return macro;
		}

		/// <summary>
		/// Creates the macrofilter with its ports and empty variants from its description; the instances are loaded by
		/// <see cref="LoadInstancesFromGarmetra"/> once every macrofilter of the program exists.
		/// </summary>
		internal static Macrofilter CreateMacroClassFromGarmetra(GarmetraStruct desc, ProgramModel program, ProgramModule module, bool loadHashes)
		{
			if (module.ParentProgram != program)
				throw new ArgumentException("Module of another program.");

			string macroName = desc["Name"].asString().Value;
			var access = desc["Access"].asString().Value == "private" ? MacroAccess.Private : MacroAccess.Public;
			var structureUnion = desc["Structure"].asUnion();
			MacroStructure structure;
			switch (structureUnion.TypeName)
			{
				case "TaskStructure":
					structure = MacroStructure.Task;
					break;
				case "StepStructure":
					structure = MacroStructure.Step;
					break;
				case "VariantStepStructure":
					structure = MacroStructure.VariantStep;
					break;
				default:
					throw new ApplicationException("Unknown macrofilter structure.");
			}

			var useType = MacroUseType.Normal;
			bool workerDisabled = false, release = false;
			string icon = string.Empty, tip = string.Empty;
			var visibility = SectionsVisibility.Hidden;
			GarmetraList attributes = desc["Attributes"].asList();
			for (int i = 0; i < attributes.Count; i++)
			{
				var attribute = Attribute.FromStruct(attributes[i].asStruct());
				if (attribute.Type == AttributeType.MacroUseType)
				{
					Enum.TryParse(attribute.Value, true, out useType);
					workerDisabled = attribute.Parameter == "DISABLED";
				}
				else if (attribute.Type == AttributeType.ReleaseMemory)
					release = attribute.Value == "TRUE";
				else if (attribute.Type == AttributeType.Icon)
					icon = attribute.Value;
				else if (attribute.Type == AttributeType.MacroHelp)
					tip = attribute.Value;
				else if (attribute.Type == AttributeType.SectionsVisible)
					Enum.TryParse(attribute.Value, true, out visibility);
			}

			var macro = new Macrofilter(macroName, module, structure, access, useType, release)
			{
				workerTaskDisabled = workerDisabled,
				iconPath = icon,
				help = tip,
				sectionsVisibility = visibility
			};

			GarmetraList list = desc["Inputs"].asList();
			for (int i = 0; i < list.Count; i++)
				macro.inputs.Add(MacrofilterInput.FromGarmetra(macro, list[i].asStruct(), loadHashes));
			list = desc["Registers"].asList();
			for (int i = 0; i < list.Count; i++)
				macro.registers.Add(MacrofilterRegister.FromGarmetra(macro, list[i].asStruct(), loadHashes));
			list = desc["InputProperties"].asList();
			for (int i = 0; i < list.Count; i++)
				macro.startPortProperties.Add(MacrofilterStartPortProperty.FromGarmetra(macro, list[i].asStruct()));
			list = desc["Outputs"].asList();
			for (int i = 0; i < list.Count; i++)
				macro.outputs.Add(MacrofilterOutput.FromGarmetra(macro, list[i].asStruct(), loadHashes));

			if (structure == MacroStructure.VariantStep)
			{
				var forkName = structureUnion.Value.asString().Value;
				macro.fork = (IForkablePort)macro.FindInput(forkName) ?? macro.FindRegister(forkName);
			}

			// The variant of a new task or step is replaced by the stored ones.
			macro.variants.Clear();
			list = desc["Variants"].asList();
			for (int i = 0; i < list.Count; i++)
				macro.InternalAddVariant(MacrofilterVariant.CreateEmptyVariantFromGarmetra(list[i].asStruct(), macro));

			if (attributes.Count > 0)
			{
				foreach (var container in macro.inputs.Cast<IPortAttributesContainer>().Concat(macro.outputs).Concat(macro.registers))
					container.ReadAttributes(attributes);
			}
			return macro;
		}

		/// <summary>Loads the filter instances of the initialize section and of the variants.</summary>
		internal void LoadInstancesFromGarmetra(GarmetraStruct desc)
		{
			var identifiers = PrepareConnectionIdentifiersDictionary();
			sectionInitialization.LoadSectionInstances(desc["InitializeSection"].asStruct(), identifiers);

			GarmetraList list = desc["Variants"].asList();
			for (int i = 0; i < list.Count; i++)
			{
				var variantDesc = list[i].asStruct();
				var described = MacrofilterVariant.CreateEmptyVariantFromGarmetra(variantDesc, this);
				var variant = variants.FirstOrDefault(v => v.Label == described.Label && v.Structure == described.Structure);
				if (variant == null)
					continue;
				// Each variant sees the identifiers of the initialize section but not those of other variants.
				variant.LoadInstancesFromGarmetra(variantDesc, new Dictionary<string, OutputPort>(identifiers));
			}
		}

		/// <summary>Repairs descriptions of older versions after loading: connected outputs get identifiers and labels are checked.</summary>
		internal void DoBackwardCompatibilityCorrections()
		{
			EnsureIdentifiersPresent();
			if (structure == MacroStructure.VariantStep && fork == null)
				Log.Instance.WriteMessage(LogLevel.Warning, string.Format(Translator.Tr("Variant macrofilter \"{0}\" has no fork."), name));
		}

		/// <summary>Creates a pasted macrofilter in the module, renamed when its name is taken.</summary>
		public static Macrofilter DeserializeFromClipboard(GarmetraStruct desc, ProgramModule module)
		{
			var program = module.ParentProgram;
			var oldName = desc["Name"].asString().Value;
			if (!program.IsMacroNameUnique(oldName) || oldName == ProgramModel.MainMacrofilterName)
				desc["Name"].asString().Value = DataHelper.MakeUniqueIdentifier(oldName, n => !program.IsMacroNameUnique(n) || n == ProgramModel.MainMacrofilterName);

			program.ChangeService.Suspend();
			Macrofilter macro;
			try
			{
				macro = CreateMacroClassFromGarmetra(desc, program, module, false);
				macro.SuspendModeAutomation();
				macro.LoadInstancesFromGarmetra(desc);
				macro.ResumeModeAutomation();
				macro.RefreshInstanceModes();
				macro.RefreshFilterType();
				macro.CreateInstance(null, true, false);
				if (macro.Structure == MacroStructure.Task)
					macro.CreateStartingInstance();
			}
			finally
			{
				program.ChangeService.Resume();
			}
			program.AddMacrofilter(macro);
			return macro;
		}

		#endregion
	}
}

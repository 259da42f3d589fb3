using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using Garmetra;
using TallaRo;
using WelreVio.Repository;
using ZENLEVIO.Common;

#pragma warning disable 1591

namespace WelreVio.Program
{
  /// <summary>
  /// Represents a section of a variant containing the filter instances to be run when the variant is executed.
  /// </summary>
  [DebuggerDisplay("MacrofilterVariantSection {FullLocationDescription}")]
  public class MacrofilterVariantSection : IDescribedItem, ISiblingFinder<MacrofilterVariantSection>
  {
    readonly MacrofilterVariant variant;
    readonly Macrofilter macrofilter;
    readonly List<FilterInstance> instances = new List<FilterInstance>();

    public FilterInstance this[int key] => Instances[key];

    /// <summary>
    /// Gets the name of the section.
    /// </summary>
    public string Name
    {
      get
      {
        switch (SectionType)
        {
          case MacrofilterVariantSectionType.Initialize:
            return Translator.Tr("Initialize");
          case MacrofilterVariantSectionType.Acquire:
            return Translator.Tr("Acquire");
          case MacrofilterVariantSectionType.Process:
            return Translator.Tr("Process");
          case MacrofilterVariantSectionType.Finalize:
            return Translator.Tr("Finalize");
          default:
            throw new NotImplementedException();
        }
      }
    }

    /// <summary>
    /// Gets the filter instances that are part of variant section and define how an execution occurs.
    /// </summary>
    public List<FilterInstance> Instances => instances;

    /// <summary>
    /// Gets type of the variant section.
    /// </summary>
    public MacrofilterVariantSectionType SectionType { get; }

    /// <summary>
    /// Gets if the section is initialize type.
    /// </summary>
    [Browsable(false)]
    public bool IsInitialize => SectionType == MacrofilterVariantSectionType.Initialize;

    /// <summary>
    /// Gets if the section is execute (process) type.
    /// </summary>
    [Browsable(false)]
    public bool IsExecute => SectionType == MacrofilterVariantSectionType.Process;

    /// <summary>
    /// Gets if the section is finalize type.
    /// </summary>
    [Browsable(false)]
    public bool IsFinalize => SectionType == MacrofilterVariantSectionType.Finalize;

    /// <summary>
    /// Gets if the section is acquire type.
    /// </summary>
    [Browsable(false)]
    public bool IsAcquire => SectionType == MacrofilterVariantSectionType.Acquire;

    /// <summary>
    /// Gets a bool value indicating whether the section has a parent variant.
    /// </summary>
    /// <returns>True if a parent variant is exists.</returns>
    public bool HasParentVariant => variant != null;

    /// <summary>
    /// Gets a macro filter variant section owning the section.
    /// </summary>
    [Browsable(false)]
    public virtual MacrofilterVariant ParentVariant => variant ?? throw new InvalidOperationException(
                                                         $"Cannot get parent Macrofilter Variant from {SectionType} section");

    /// <summary>
    /// Gets a macro owning the section.
    /// </summary>
    [Browsable(false)]
    public Macrofilter ParentMacro => macrofilter;

    /// <summary>
    /// Gets a program owning the section.
    /// </summary>
    [Browsable(false)]
    public ProgramModel ParentProgram => macrofilter.ParentProgram;

    /// <summary>
    /// Gets a module owning this section.
    /// </summary>
    [Browsable(false)]
    public ProgramModule ParentModule => macrofilter.ParentModule;

    /// <summary>
    /// Gets object that is responsible for informing about model changes.
    /// </summary>
    [Browsable(false)]
    public ProgramChangeService ChangeService => macrofilter.ChangeService;


    /// <summary>
    /// Gets the short location of the section told by the path to the section in the parent object.
    /// </summary>
    public virtual string ShortLocationDescription
    {
      get { return variant.ShortLocationDescription + "::" + SectionType.ToString().ToUpperInvariant(); }
    }

    /// <summary>
    /// Gets the full location of the section told by the path to the section in the parent object.
    /// </summary>
    public virtual string FullLocationDescription
    {
      get { return variant.FullLocationDescription + "::" + SectionType.ToString().ToUpperInvariant(); }
    }

    /// <summary>
    /// Gets the description of the section told by the path to the section in the parent object.
    /// </summary>
    public virtual IDescribedItem ParentDescription => variant;

    public string ItemType => throw new NotImplementedException();

    /// <summary>
    /// Gets each of the connections for a sub variant section.
    /// </summary>
    public IEnumerable<Connection> Connections
    {
      get
      {
        foreach (var instance in Instances)
        {
          foreach (var port in instance.Inputs)
          {
            if (!port.IsConnected)
              continue;

            var connection = port.Connection;
            // Input connections are listed only when their source is outside the variant; internal
            // ones will be listed through the source's outputs, so each appears once.
            if (!MacrofilterVariant.IsSourceOutsideVariant(ParentVariant, connection))
              continue;

            yield return connection;
          }

          foreach (var port in instance.Outputs)
          {
            foreach (var connection in port.Connections)
              yield return connection;
          }
        }
      }
    }

    /// <summary>
    /// Gets a bool value indicating whether section is visible on the editor.
    /// </summary>
    public bool Visible => ParentMacro.IsSectionVisible(SectionType);

    /// <summary>
    /// Initializes a new instance of the <see cref="MacrofilterVariantSection"/> class.
    /// </summary>
    /// <param name="parentVariant">The parent variant that owns this section</param>
    /// <param name="parentMacro">The parent macro that owns variant which contains this section</param>
    /// <param name="type">Section type to initialize</param>
    public MacrofilterVariantSection(MacrofilterVariant parentVariant, Macrofilter parentMacro,
                                     MacrofilterVariantSectionType type)
    {
      variant = parentVariant;
      macrofilter = parentMacro;
      SectionType = type;
    }

    public MacrofilterVariantSection(MacrofilterVariantSection stencil, MacrofilterVariant parentVariant,
                                     Macrofilter parentMacro)
    {
      variant = parentVariant;
      macrofilter = parentMacro;
      SectionType = stencil.SectionType;

      // The stencil's instances are deep-cloned and appended directly, without macro-call or
      // breakpoint bookkeeping; the caller finishes that work.
      foreach (var instance in stencil.Instances)
        AddInstance(instance.CloneDeep(this));
    }

    /// <summary>
    /// Finds a zero based index of instance in the section.
    /// </summary>
    /// <param name="instance">Instance to find.</param>
    /// <returns>Zero based index or -1 if an instance does not exist in the section.</returns>
    public int FindInstanceIndex(FilterInstance instance)
    {
      return Instances.IndexOf(instance);
    }

    /// <summary>
    /// Checks whether a single instance can be added to the section.
    /// </summary>
    /// <param name="type">Type of the instance to add.</param>
    /// <param name="error"> Output error if any.</param>
    public bool CanAddInstance(IRepoItem type, out string error)
    {
      error = "";

      // Only encrypted modules restrict which macros may be added; for any other item type, adding
      // is always allowed.
      if (ParentModule.IsEncrypted && type is Macrofilter macrofilter)
        if (!ParentModule.CanAddMacro(macrofilter, out error))
          return false;

      return true;
    }

    internal void InternalAddInstance(FilterInstance instance, int index,
                                      IDictionary<MacrofilterInstance, MacrofilterInstance> existingMacroInstances =
                                        null)
    {
      // All steps of the add run inside one change transaction, so listeners are notified once the
      // filter type, ids and consistency check have been updated. EndTransaction runs even when a
      // step throws.
      ChangeService.BeginTransaction();
      try
      {
        InternalInsertInstance(instance, index, existingMacroInstances);
        ParentMacro.RefreshFilterType();
        ChangeService.OnInstanceAdded(instance);
        ParentMacro.ParentProgram.UpdateMacrofilterInstancesId();
        ParentMacro.CheckMacrofilterInstancesConsistency();
      }
      finally
      {
        ChangeService.EndTransaction();
      }
    }

    /// <summary>
    /// Adds new instance of a filter defined by the <paramref name="type"/> to the module.
    /// </summary>
    /// <param name="type">An IRepoItem object describing a filter, which will be instantiated to perform the instance object.</param>
    /// <param name="typeParameter">A data type of a parameter.</param>
    /// <param name="index">Index of the filter in the variant section that it will be added to.</param>
    /// <param name="expandDefaultExpandedPorts">When set to true a port expansion does not depend on the port visiblity level.</param>
    /// <param name="visibilityLevel">A level of port visiblity.</param>
    /// <returns>An instance of added filter.</returns>
    public FilterInstance AddInstanceAt(IRepoItem type, PinDataType typeParameter, int index,
                                        bool expandDefaultExpandedPorts = false,
                                        PortVisibilityLevel visibilityLevel = PortVisibilityLevel.Full)
    {
      if (type == null)
        throw new ArgumentException("Invalid IRepoItem type were provided.");

      if (!CanAddInstance(type, out string error))
        throw new InvalidOperationException(error);

      if (type.FilterKind == FilterKind.MacroFilter)
      {
        var macro = type as Macrofilter;
        if (macro == null)
          throw new ArgumentException("Invalid macrofilter type");

        // Special-use macros, such as worker tasks, cannot be called as instances.
        if (macro.UseType != MacroUseType.Normal)
          throw new InvalidOperationException("Cannot add special type macrofilter as an instance.");

        ParentMacro.ValidateMacroAccess(macro);
      }

      var instance = new FilterInstance(type, typeParameter, this);
      instance.AutomaticExpandHidePorts(visibilityLevel, expandDefaultExpandedPorts);
      InternalAddInstance(instance, index);
      return instance;
    }

    /// <summary>
    /// Adds new instance of a filter defined by the <paramref name="type"/> to the end of the section.
    /// </summary>
    /// <param name="type">An IRepoItem object describing a filter, which will be instantiated to perform the instance object.</param>
    /// <param name="typeParameter">A data type of a parameter.</param>
    /// <param name="expandDefaultExpandedPorts">When set to true a port expansion does not depend on the port visiblity level.</param>
    /// <param name="visibilityLevel">A level of port visiblity.</param>
    /// <returns>An instance of added filter.</returns>
    public FilterInstance AddInstance(IRepoItem type, PinDataType typeParameter, bool expandDefaultExpandedPorts = true,
                                      PortVisibilityLevel visibilityLevel = PortVisibilityLevel.Full)
    {
      return AddInstanceAt(type, typeParameter, instances.Count, expandDefaultExpandedPorts, visibilityLevel);
    }

    internal void InternalInsertInstance(FilterInstance instance, int index,
                                         IDictionary<MacrofilterInstance, MacrofilterInstance> existingMacroInstances =
                                           null)
    {
      // The loop check must run before the instance is inserted; once it is in the list, a
      // recursive macro would already be reachable from this section.
      if (ParentMacro.CheckInstanceMacroLoop(instance.FilterType))
        throw new InvalidOperationException(
          $"Unable to add new instance of filter \"{instance.Name}\" to macro \"{Name}\". Recursive macro loop detected.");

      ParentMacro.ValidateMacroAccess(instance.FilterType);

      // An out-of-range index is clamped rather than rejected: a negative index inserts at the
      // front and one past the end appends. For a section of 4 instances, index 9 becomes 4.
      if (index < 0)
        index = 0;
      else if (index > instances.Count)
        index = instances.Count;

      instances.Insert(index, instance);
      instance.ParentSection = this;

      // sum already existing instances in other macrofilter sections
      var variantInstanceIndex = index;
      if (!IsInitialize)
      {
        // Instance numbering in a macro call runs across all non-initialize sections of the
        // variant, so the offset is the sum of the counts of sections ordered before this one.
        // Example: if ACQUIRE holds 3 instances and this PROCESS section gets an insert at index
        // 2, the call-level index is 5. The initialize section is numbered on its own, so no
        // offset is added there.
        foreach (var section in variant.Sections)
        {
          if (section == this)
            break; // end of the current section

          variantInstanceIndex += section.instances.Count;
        }
      }

      // Every existing call instance of the parent macro must get a matching wrapper at the same
      // position, or the call instances go out of step with the section's instance list.
      foreach (var macroInstance in ParentMacro.Instances)
      {
        StaticRepoItem instanceWrapper;
        if (instance.FilterType is Macrofilter macro)
        {
          // reuse existing instance of a macrofilter if any
          if (existingMacroInstances != null && existingMacroInstances.ContainsKey(macroInstance))
          {
            var existingMacroInstance = existingMacroInstances[macroInstance];
            existingMacroInstance.SetFilterInstance(instance);
            instanceWrapper = existingMacroInstance;
          }
          else if (macroInstance.IsGhostInstance)
          {
            // A ghost call shares one ghost instance per macro, created on first use and reused
            // for every later ghost.
            if (!macro.HasGhostInstance)
              macro.CreateInstance(null, true);

            instanceWrapper = macro.GhostInstance;
          }
          else
            instanceWrapper = macro.CreateInstance(instance);

          ChangeService.OnMacrofilterInstanceAdded(instanceWrapper as MacrofilterInstance);
        }
        else
          instanceWrapper = new StaticRepoItem(instance);

        // Ghost instances get no parent call instance; only real calls form a parent chain.
        if (!macroInstance.IsGhostInstance)
          instanceWrapper.ParentInstance = macroInstance;

        if (IsInitialize)
          macroInstance.AddInstanceToInitializeSection(variantInstanceIndex, instanceWrapper);
        else
          macroInstance.AddFilterInstance(variant.Label, variantInstanceIndex, instanceWrapper);
      }

      // Inserting can change which instance is last, so the After breakpoint flags are recomputed.
      InvalidateBreakpoints();
    }

    internal void AddInstance(FilterInstance filterInstance)
    {
      instances.Add(filterInstance);
      filterInstance.ParentSection = this;
    }

    internal void Clear()
    {
      instances.Clear();
    }

    internal void AddRangeFilters(IEnumerable<FilterInstance> newLayout)
    {
      instances.AddRange(newLayout);
      foreach (var instance in newLayout)
        instance.ParentSection = this;
      InvalidateBreakpoints();
    }

    internal bool RemoveInstance(FilterInstance instance)
    {
      // The index is read before removal because call instances are told about the removed
      // position, which no longer exists afterwards.
      var index = instance.FindInstanceIndex();
      if (index < 0)
        return false;
      instance.BeforeInstanceRemove();

      // Identifiers defined by the removed instance's outputs are removed from every attribute
      // container in the program, so nothing refers to an output that is gone.
      foreach (var identifiedOutput in instance.Outputs.Where(o => !string.IsNullOrEmpty(o.Identifier)))
      {
        foreach (var container in PortAttributesContainer.AllContainers(ParentProgram))
        {
          if (container.ContainsIdentifier(identifiedOutput.Identifier))
            PortAttributesContainer.RemoveIdentifier(container, identifiedOutput.Identifier);
        }
      }

      // Call instances are notified both before and after the section list changes; this order is
      // relied on by the per-call bookkeeping keyed on the variant label and the index.
      foreach (var macroFilterInstance in ParentMacro.Instances)
        macroFilterInstance.BeforeInstanceRemove(variant?.Label, index);

      InternalRemoveInstance(instance);
      foreach (var macroCallInstance in ParentMacro.Instances)
        macroCallInstance.RemoveFromVariant(variant?.Label, index);

      // update GlobalParameter WriteState in case deleted bloc is parameter access readBlock
      if (instance.FilterType.FilterKind == FilterKind.ParameterAccessBlock)
        ParentProgram.UpdateAllGlobalParametersWriteState();

      ChangeService.OnInstanceRemoved(instance);
      return true;
    }

    internal bool InternalRemoveInstance(FilterInstance instance)
    {
      var result = Instances.Remove(instance);
      // Only removing from the finalize section triggers a variant-wide recheck, since the last
      // visible instance of the variant may then lie in another section.
      if (IsFinalize)
        ParentVariant.InvalidateBreakpoints();
      return result;
    }

    /// <summary>
    /// Clears the <see cref="ExecutionBreakPointLocation.AfterStepExecution"/> breakpoint location flag from all instances of the section but the last one,
    /// and from the last one too when the section is the last visible section of its variant.
    /// </summary>
    internal void InvalidateBreakpoints()
    {
      // Every instance but the last loses the After flag, because a break after an instance only
      // applies at a section end. An empty section leaves the loop without work.
      var lastInstanceInVariant = Instances.LastOrDefault();
      foreach (var i in Instances)
      {
        if (i != lastInstanceInVariant)
          i.ExecutionBreakPointLocation &= ~ExecutionBreakPointLocation.AfterStepExecution;
      }

      // Worker-task macros, sections without a variant and empty sections keep the After flag on
      // their last instance.
      if (ParentMacro.UseType == MacroUseType.WorkerTask || !HasParentVariant || Instances.Count <= 0)
        return;

      var visibleSections = ParentVariant.AvailableSections.Where(s => s.Visible);
      // The last instance of the last visible section also loses the After flag, since nothing
      // follows it in the variant. This assumes at least one visible section exists; Last throws
      // on an empty sequence.
      if (visibleSections.Last() != this)
        return;

      Instances.Last().ExecutionBreakPointLocation &= ~ExecutionBreakPointLocation.AfterStepExecution;
    }

    internal static bool CanConnectSections(MacrofilterVariantSection s1, MacrofilterVariantSection s2)
    {
      if (s1 == s2)
        return true;

      var sectionType1 = s1.SectionType;
      var sectionType2 = s2.SectionType;
      const MacrofilterVariantSectionType final = MacrofilterVariantSectionType.Finalize;
      const MacrofilterVariantSectionType init = MacrofilterVariantSectionType.Initialize;

      // Any two sections may be connected unless one of them is finalize. The only other pair
      // allowed is an initialize source feeding a finalize destination; everything else involving
      // finalize is refused.
      if (sectionType1 != final && sectionType2 != final)
        return true;

      return sectionType1 == init && sectionType2 == final;
    }

    internal Struct ToGarmetra(Predicate<Connection> connectionMatch = null, bool storeAtributes = true)
    {
      var sectionInstances = Garmetra.Type.Env.NewData("MacrofilterSectionBody").asStruct();
      var instanceList = sectionInstances["Body"].asList();
      foreach (var instance in Instances)
        instanceList.Add(instance.ToGarmetra(connectionMatch, storeAtributes));

      return sectionInstances;
    }

    internal void LoadSectionInstances(Struct sectionDescription, Dictionary<string, OutputPort> identifiers)
    {
      var bodyInstancesList = sectionDescription["Body"].asList();
      for (var instanceIndex = 0; instanceIndex < bodyInstancesList.Count; instanceIndex++)
      {
        var instanceDescription = bodyInstancesList[instanceIndex].asStruct();
        FilterInstance instance = null;

        try
        {
          // Index -1 is passed because the instance is not yet in the list; AddInstance appends it
          // afterwards.
          instance = FilterInstance.FromGarmetra(instanceDescription, this, -1);

          if (ParentMacro.CheckInstanceMacroLoop(instance.FilterType))
            throw new InvalidOperationException("Recursive macro loop detected.");

          ParentMacro.ValidateMacroAccess(instance.FilterType);

          // The instance must be in the section before its ports are initialized, since the port
          // setup may resolve its location through the parent section.
          AddInstance(instance);
          instance.InitPortsFromGarmetra(instanceDescription, identifiers, true);
          instance.ApplyAttributesForPorts(instanceDescription);
        }
        catch (Exception ex)
        {
          // A failing instance is logged and dropped so the rest of the section still loads. Later
          // instances shift down by one compared with the stored body list.
          if (instance != null)
            Instances.Remove(instance);
          var message =
            $"Failed to load filter instance #{instanceIndex} in macro \"{Name}\". {ex.Message} Instance removed.";
          Log.Instance.WriteMessage(LogLevel.Error, message);
          continue;
        }

        foreach (var output in instance.Outputs)
        {
          // Outputs without an identifier are skipped. The shared dictionary spans all loaded
          // sections, so the first definition of an identifier wins and any later duplicate is
          // cleared and logged.
          if (output.Identifier == string.Empty)
            continue;

          if (identifiers.ContainsKey(output.Identifier))
          {
            output.SetIdentifier(string.Empty);
            Log.Instance.WriteMessage(LogLevel.Error,
                                      string.Format(
                                        Translator.Tr("Identifier of filter output {0} redefined (first definition at: {1}). Second definition ignored."),
                                        output.FullLocationDescription,
                                        identifiers[output.Identifier].FullLocationDescription));
          }
          else
            identifiers.Add(output.Identifier, output);
        }
      }
    }

    public bool CanMoveInstancesBlock(IEnumerable<FilterInstance> block, MacrofilterVariant activeVariant,
                                      int sectionIndex, out string message)
    {
      if (!block.Any())
      {
        message = Translator.Tr("Cannot move an empty block");
        return false;
      }

      // Only initialize instances may come from another variant, since the initialize section is
      // shared by all variants.
      if (block.Where(b => !b.ParentSection.IsInitialize && b.ParentVariant != activeVariant).Any())
      {
        message = Translator.Tr("Unable to move instances between variants");
        return false;
      }

      // check data connections from initialization instances to other variants
      foreach (var instance in block.Where(b => b.ParentSection.IsInitialize).ToList())
      {
        foreach (var output in instance.Outputs)
          foreach (var connection in output.Connections)
          {
            var inputConnection = connection.DestinationPort;
            if (inputConnection is FilterInstanceInput && inputConnection.ParentMacroSection.IsInitialize)
              continue;

            if (connection.DestinationPort.ParentMacroVariant != null &&
                connection.DestinationPort.ParentMacroVariant != activeVariant)
            {
              message = Translator.Tr("Unable to move instances from initialization variants when it has connections to different variants.");
              return false;
            }
          }
      }

      // The candidate layout is built over the initialize section followed by the active variant's
      // sections, in execution order, so the flattened order reflects run order.
      var sections = new List<MacrofilterVariantSection>();
      sections.Add(ParentMacro.SectionInitialization);
      foreach (var sect in activeVariant.Sections)
        sections.Add(sect);

      var movedLayouts = MacroConverter.MoveMacroInstancesInSections(sections, block, sectionIndex, this);

      if (movedLayouts == null)
      {
        message = Translator.Tr("Unable to rearrange filters for the movement");
        return false;
      }

      var flatLayout =
        movedLayouts.SelectMany(pair => pair.Value).ToArray();

      // check connect direction
      foreach (var instance in flatLayout)
      {
        // IndexOf makes this check quadratic in the layout size; the index serves as the
        // instance's run position.
        var fromIndex = Array.IndexOf(flatLayout, instance);
        if (instance.ValidateConnectionDirections(fromIndex,
                                                  instanceInLayout =>
                                                    Array.IndexOf(flatLayout, instanceInLayout)))
        {
          continue;
        }

        message = Translator.Tr("Unable to move instances due to data dependencies");
        return false;
      }

      message = string.Empty;
      return true;
    }

    public virtual MacrofilterVariantSection FindSibling(ProgramModel clonedModel)
    {
      return ParentVariant.FindSibling(clonedModel).FindSection(SectionType);
    }

    internal MacrofilterVariantSection FindSibling(MacrofilterVariant variant,
                                                   MacrofilterVariantSection clonedSection)
    {
      if (clonedSection.IsInitialize)
        return variant.ParentMacro.SectionInitialization;

      return variant.FindSection(clonedSection.SectionType);
    }

    internal IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
    {
      foreach (var filterInstance in Instances)
      foreach (var instanceProblem in filterInstance.GetIssues(levels))
        yield return instanceProblem;
    }

    internal virtual bool ContainedByVariant(MacrofilterVariant macrofilterVariant)
    {
      return ParentVariant == macrofilterVariant;
    }

    internal void RefreshInstanceModes()
    {
      // Mode automation is suspended so refreshing one instance does not trigger re-evaluation of
      // the rest mid-pass; resume runs even on failure.
      macrofilter.SuspendModeAutomation();
      try
      {
        foreach (FilterInstance instance in Instances)
        {
          instance.RefreshInputModes();
          instance.RefreshInstanceMode();
          instance.RefreshOutputTypes(false);
        }
      }
      finally
      {
        macrofilter.ResumeModeAutomation();
      }
    }

    public string GetUsageHint()
    {
      switch (SectionType)
      {
        case MacrofilterVariantSectionType.Initialize:
          return ParentMacro.Structure == MacroStructure.Task
                   ? Translator.Tr("Drop filters into the INITIALIZE section to be executed once, before the loop")
                   : Translator.Tr("Drop filters into the INITIALIZE section to be executed once, before the first invocation of this step");
        case MacrofilterVariantSectionType.Acquire:
          return Translator.Tr("Drop filters into the ACQUIRE section to generate a stream of data");
        case MacrofilterVariantSectionType.Process:
          return ParentMacro.Structure == MacroStructure.Task
                   ? Translator.Tr("Drop filters into the PROCESS section to perform one iteration of data processing")
                   : Translator.Tr("Drop filters into the PROCESS section to be executed in each invocation of this step");
        case MacrofilterVariantSectionType.Finalize:
          return Translator.Tr("Drop filters into the FINALIZE section to be executed once, after the loop");
        default:
          return Translator.Tr("Drop filters here");
      }
    }

    public IEnumerable<Connection> ForeignConnections
    {
      get
      {
        // A connection is foreign when it comes from outside the variant or leaves it. Start ports
        // of this same macro count as local even though they belong to no variant.
        foreach (var connection in Connections)
        {
          if (!(connection.SourcePort is VariantStartPort variantStartPort &&
                variantStartPort.ParentMacro == ParentMacro))
          {
            if (connection.SourcePort.ParentMacroVariant != ParentVariant ||
                connection.DestinationPort.ParentMacroVariant != ParentVariant)
            {
              yield return connection;
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Represents a section of a macro filter containing the occurrences of the filters used to initialize a run of the algorithm.
  /// Corresponds to the content of the macro filter marked with an "Initialize" label.
  /// </summary>
  [DebuggerDisplay("MacrofilterInitializeSection {Name}: {ParentMacro.Name}")]
  public class MacrofilterInitializeSection : MacrofilterVariantSection
  {
    /// <summary>
    /// The initialize section belongs to the macro, not to a variant, so the parent variant is null
    /// rather than the base class exception.
    /// </summary>
    public override MacrofilterVariant ParentVariant
    {
      get { return null; }
    }

    public override string ShortLocationDescription
    {
      get { return ParentMacro.ShortLocationDescription + "::Initialize"; }
    }

    public override string FullLocationDescription
    {
      get { return ParentMacro.FullLocationDescription + "::Initialize"; }
    }

    public override IDescribedItem ParentDescription
    {
      get { return ParentMacro; }
    }

    public MacrofilterInitializeSection(Macrofilter parentMacro)
      : base(null, parentMacro, MacrofilterVariantSectionType.Initialize)
    {
    }

    public MacrofilterInitializeSection(MacrofilterVariantSection stencil, Macrofilter parentMacro)
      : base(stencil, null, parentMacro)
    {
    }

    InputPort FindSiblingInput(InputPort portInAnotherModel)
    {
      switch (portInAnotherModel)
      {
        case FilterInstanceInput anotherModelInstanceInput:
          if (anotherModelInstanceInput.ParentSection.IsInitialize)
          {
            // Initialize ports are matched by their position in the initialize section and by port
            // name; this relies on the clone keeping the same instance order.
            var instanceIndex = anotherModelInstanceInput.ParentFilter.FindSectionScopeIndex();
            return ParentMacro.SectionInitialization.Instances[instanceIndex].Inputs.First(inp =>
              inp.Name == anotherModelInstanceInput.Name);
          }

          var index = anotherModelInstanceInput.ParentFilter.FindSectionScopeIndex();
          return ParentMacro.FindVariant(anotherModelInstanceInput.ParentMacroVariant.Label).FindSection(
              anotherModelInstanceInput.ParentSection.SectionType).Instances[index].Inputs
            .First(inp => inp.Name == anotherModelInstanceInput.Name);

        case ExternalInputPort external:
          return external.CloneDeep(ParentProgram);

        case MacrofilterVariantOutput variantOutput:
          var variant = ParentMacro.FindVariant(variantOutput.ParentMacroVariant.Label);
          return ParentMacro.FindOutput(variantOutput.Name).GetVariantPort(variant);

        case RegisterVariantEndPort registerVariantOutput:
          var registerVariant = ParentMacro.FindVariant(registerVariantOutput.ParentMacroVariant.Label);
          return ParentMacro.FindRegister(registerVariantOutput.Register.Name).EndPort.GetVariantPort(registerVariant);

        case MacrofilterVariantEndPortProperty macrofilterVariantEndPortProperty:
          var hostVariant =
            ParentMacro.FindVariant(macrofilterVariantEndPortProperty.ParentMacroVariant.Label);
          return hostVariant.FindEndPortProperty(macrofilterVariantEndPortProperty.Name);
      }

      throw new NotImplementedException();
    }

    OutputPort FindSiblingOutput(OutputPort portInAnotherModel)
    {
      if (portInAnotherModel is FilterInstanceOutput anotherModelInstanceOutput)
      {
        // Only sources in the initialize section are mapped; any other source instance raises
        // ArgumentException.
        var instanceIndex = anotherModelInstanceOutput.ParentFilter.FindInstanceIndex();
        FilterInstance instance;
        if (anotherModelInstanceOutput.ParentFilter.ParentSection.IsInitialize)
          instance = ParentMacro.SectionInitialization.Instances[instanceIndex];
        else
          throw new ArgumentException();

        return instance.Outputs.First(outp => outp.Name == anotherModelInstanceOutput.Name);
      }

      switch (portInAnotherModel)
      {
        case MacrofilterVariantInput macrofilterVariantInput:
          return ParentMacro.FindInput(macrofilterVariantInput.Name).Port;

        case RegisterVariantStartPort registerVariantInput:
          return ParentMacro.FindRegisterByPrevPort(registerVariantInput.Name).StartPort.Port;

        case MacrofilterVariantStartPortProperty macrofilterVariantInputProperty:
          return ParentMacro.FindStartPortProperty(macrofilterVariantInputProperty.Name).Port;

        case DroppedNullabilityInputPort _:
          return ParentMacro.ForkWithDroppedNullability;

        // Global parameters are matched to the cloned program's externals by identifier; when none
        // matches, this falls through to the exception.
        case GlobalParameterBase global:
          foreach (var external in ParentProgram.Externals)
          {
            if (external.Identifier == global.Identifier)
              return external;
          }

          break;
      }

      throw new NotImplementedException();
    }

    /// <inheritdoc />
    public override MacrofilterVariantSection FindSibling(ProgramModel clonedModel)
    {
      return ParentMacro.FindSibling(clonedModel).SectionInitialization;
    }

    internal void CloneConnections(MacrofilterInitializeSection stencil)
    {
      foreach (var instance in stencil.Instances)
      {
        foreach (var input in instance.Inputs.Where(i => i.IsConnected))
        {
          var output = input.Connection.SourcePort;
          // Only incoming links crossing a variant boundary, or from start ports or globals, are
          // cloned here. Links inside the initialize section are copied once from the source side
          // in the output loop below.
          if (output is VariantStartPort || output.ParentMacroVariant != input.ParentMacroVariant ||
              output is GlobalParameterBase)
          {
            var siblingOutput = FindSiblingOutput(output);
            var siblingInput = FindSiblingInput(input);
            if (siblingOutput == null)
              throw new Exception("Port '" + input.Connection.FullLocationDescription +
                                  "' not found in the cloned model");

            if (siblingInput == null)
              throw new Exception("Port '" + input.FullLocationDescription + "' not found in the cloned model");

            Connection.CloneConnection(input.Connection, siblingOutput, siblingInput, ParentProgram);
          }
        }

        foreach (var instanceOutput in instance.Outputs)
        {
          foreach (var connection in instanceOutput.Connections)
          {
            var siblingOutput = FindSiblingOutput(connection.SourcePort);
            var siblingInput = FindSiblingInput(connection.DestinationPort);

            if (siblingOutput == null)
              throw new Exception("Port '" + connection.SourcePort.FullLocationDescription +
                                  "' not found in the cloned model");

            if (siblingInput == null)
              throw new Exception("Port '" + connection.DestinationPort.FullLocationDescription +
                                  "' not found in the cloned model");

            Connection.CloneConnection(connection, siblingOutput, siblingInput, ParentProgram);
          }
        }
      }
    }

    internal override bool ContainedByVariant(MacrofilterVariant macrofilterVariant)
    {
      // The shared initialize section counts as part of every variant of its macro.
      return macrofilterVariant.ParentMacro == ParentMacro;
    }

    internal bool IsValid()
    {
      return !GetIssues(ProgramProblemLevel.Error.Single()).Any();
    }

    internal void RemoveForeignConnections()
    {
      // A copy is taken first because removing connections changes the collections being
      // enumerated.
      foreach (var connection in ForeignConnections.ToList())
        connection.Remove();
    }
  }

  internal class UndoSectionLocator : UndoMacroLocator
  {
    readonly MacrofilterVariantSectionType type;
    readonly VariantLabel? label;

    public UndoSectionLocator(MacrofilterVariantSection section)
      : base(section.ParentMacro)
    {
      this.type = section.SectionType;
      // A null label marks the initialize section, which GetSection resolves without a variant.
      this.label = section.ParentVariant?.Label;
    }

    public MacrofilterVariantSection GetSection()
    {
      var m = GetMacro();

      if (!label.HasValue)
        return m.SectionInitialization;

      return m.Variants.Where(v => v.Label == label).First().Sections.Where(s => s.SectionType == type).First();
    }

    protected bool Equals(UndoSectionLocator other)
    {
      // Equality compares the macro, the section type and the label, so the same section
      // type in two variants gives distinct locators.
      return base.Equals(other) && type == other.type && label.Equals(other.label);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode() ^ type.GetHashCode() ^ label.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as UndoSectionLocator);
    }

  }

  /// <summary>
  /// Describes how to move instance between macro filter variant sections in a macro filter.
  /// </summary>
  public class SectionsMapping : Dictionary<MacrofilterVariantSection, List<FilterInstance>>
  {
  }
}

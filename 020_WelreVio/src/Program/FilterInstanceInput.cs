/*
 * Models one input port of a block instance in a program graph. It keeps the port's name,
 * visibility, expansion and attribute flags, keeps its data type in step with the repository
 * definition, validates incoming connections and classifies them into an execution mode, and
 * supplies data streams to a running executor. Connection events lead to RefreshInputMode, which
 * stores the mode through SetConnectionMode or marks the connection broken with a reason. Inputs
 * that share an alignment base port use outdatedInputDataDetails, set by CheckAlignedInputsData,
 * to record that their stored value may no longer fit the base value, and GetIssues reports this
 * as a warning. The executor port index and type are cached between PrepareForExecution and
 * ResetExecutionState.
 */
namespace WelreVio.Program
{
  using ZENLEVIO.Common;
  using Garmetra;
  using WelreVio.Expressions;
  using WelreVio.ProgramAnalysis;
  using WelreVio.Program.Problems;
  using WelreVio.Repository;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public class FilterInstanceInput : GarmetraTypedInput, IFilterInstancePort, IPortAttributesContainer
  {
    /// <summary>
    /// Hides the base constant. ToGarmetra uses it to look up the struct type written for each
    /// input.
    /// </summary>
    public new const string GarmetraTypeName = "InputArg";

    private FilterInstance parent;
    private string name;
    private bool isHidden;
    private bool isExpanded;
    private bool isArraysSynchronizedMarkedManually;
    /// <summary>
    /// When set, OnConnectionRemoved removes this input from its parent once it has no connection,
    /// and CheckConnectionWith refuses to reconnect it while it is invalid. ResyncPinType clears it
    /// when the new pin type is valid.
    /// </summary>
    private bool dropWhenDisconnected = false;
    /// <summary>
    /// Three states: -2 means execution is not prepared and no lookup happens, -1 means prepared
    /// but the index is not looked up yet, and 0 or more is the cached executor input index.
    /// </summary>
    private int executorPortIndex = -2;
    /// <summary>
    /// Type resolved from the executor on first use after preparation, then reused until the state
    /// is reset.
    /// </summary>
    private Garmetra.Type executorPortType = null;
    /// <summary>
    /// Non-null marks this input's value as possibly outdated against its alignment base. It holds
    /// the alignment that was current when the mark was set, or null when the mark was restored
    /// from an attribute.
    /// </summary>
    OutdatedInputDataDetails outdatedInputDataDetails;

    /// <summary>
    /// The name comes from the repository pin, and the base class gets the parent's type parameter
    /// to resolve generic pin types.
    /// </summary>
    public FilterInstanceInput(FilterInstance parent, IRepoInput pinType) : base(pinType, parent.TypeParam)
    {
      this.parent = parent;
      this.name = pinType.Name;
      this.InitAttributes();
    }

    /// <summary>
    /// Used by CloneDeep. It copies the stencil's flags, then rebinds pinType to the matching pin
    /// of the new parent's FilterType, so the clone refers to that repository item and not to the
    /// stencil's. InitAttributes runs before CopyAttributesFrom so the defaults are overwritten by
    /// the copied values.
    /// </summary>
    private FilterInstanceInput(FilterInstanceInput stencil, FilterInstance parentFilterInstance) : base(stencil)
    {
      this.parent = parentFilterInstance;
      this.name = stencil.name;
      this.isHidden = stencil.isHidden;
      this.IsInternal = stencil.IsInternal;
      this.isArraysSynchronizedMarkedManually = stencil.isArraysSynchronizedMarkedManually;
      this.outdatedInputDataDetails = stencil.outdatedInputDataDetails;
      this.dropWhenDisconnected = stencil.dropWhenDisconnected;
      this.IsExpanded = stencil.IsExpanded;

      var repoItemInOtherRepo = (IRepoInput)stencil.pinType.GetCounterpartInOtherRepoItem(parentFilterInstance.FilterType);

      this.pinType = repoItemInOtherRepo;
      this.InitAttributes();
      this.CopyAttributesFrom(stencil);
    }

    /// <summary>
    /// Returns false and changes nothing when the pin, its resolved data type and its name all
    /// match and the port is visible. A hidden port is always processed and returns true. Default
    /// data is rebuilt only when the data type actually changes.
    /// </summary>
    internal bool ResyncPinType(IRepoInput newPinType, PinDataType newTypeParam)
    {
      var newDataType = FindPinDataType(newPinType, newTypeParam);

      if (newPinType == pinType && newDataType == dataType && newPinType.Name == name && !this.isHidden)
      {
        return false;
      }

      // Computed before dataType is overwritten, because the comparison needs the old type.
      bool typeChanged = (dataType != newDataType);

      pinType = newPinType;
      dataType = newDataType;

      if (typeChanged)
      {
        PortAttributesContainer.AttributeTypeChanged(this);

        if (ChangeService != null && ChangeService.IsUndoEngineActive)
        {
          // Recorded before the default data is replaced, so undo sees the value that is about to
          // be lost.
          ChangeService.UndoEngine.AddUndoAction(new InputConstValueLostUndoAction(this));
        }

        // A concrete type gets a fresh empty value of that type as its fallback. Generic or
        // invalid types use the pin's own default.
        if (dataType.IsValid && !dataType.IsGeneric)
        {
          lastNonNilDefaultData = dataType.ToGarmetraType().NewData();
        }
        else
        {
          lastNonNilDefaultData = pinType.DefaultData;
        }
        // Tries to keep the current value under the new type. If that throws, for example because
        // the old value doesn't fit the new type, the pin's default is used instead.
        try
        {
          this.InternalSetDefaultData(defaultData);
        }
        catch
        {
          this.InternalSetDefaultData(newPinType.DefaultData);
        }

        if (ChangeService != null)
        {
          ChangeService.OnPortTypeChanged(this);
        }

        this.ResetDefaultDataCache();

        // A global parameter source is told about the type change before the connection itself
        // resyncs to the new type.
        if (this.IsConnected)
        {
          if (this.Connection.SourcePort is GlobalParameterBase global)
          {
            global.OnConnectedInputPortDataTypeChanged(this);
          }

          this.Connection.Resync();
        }
      }

      // An expanded port whose type can no longer be split into sub-ports is collapsed and shown
      // again.
      if (this.IsExpanded && !StructInputAnalyzer.IsPortCreatable(this))
      {
        this.isExpanded = false;
        this.isHidden = false;
      }

      if (newPinType.IsValid)
      {
        this.DropWhenDisconnected = false;
      }

      // Updated last, because the early exit above compares against the old name.
      this.name = newPinType.Name;

      return true;
    }

    /// <summary>
    /// Builds an InputArg struct with Name (the property base name), Property and RValue. RValue is
    /// the source identifier when the input is connected and connectionMatch is null or accepts the
    /// connection. Otherwise it is the default data when the input is valid. An invalid, unmatched
    /// input gets no RValue at all.
    /// </summary>
    internal Garmetra.Struct ToGarmetra(Predicate<Connection> connectionMatch)
    {
      Garmetra.Struct garmetra = new Garmetra.Struct(Garmetra.Type.Env.GetType(FilterInstanceInput.GarmetraTypeName));

      garmetra["Name"].asString().Value = this.PropertyBaseName;
      garmetra["Property"].asString().Value = this.Property.ToString();

      if (this.IsConnected && (connectionMatch == null || connectionMatch(this.Connection)))
      {
        string connectedToName = this.Connection.SourcePort.Identifier;

        // Checks whether the identifier collides with an item of the destination enum, either
        // directly or inside a conditional or optional wrapper. If so, it is prefixed with "@" so
        // the written name is distinct from that enum item.
        if (dataType.IsValid && !dataType.IsGeneric)
        {
          Garmetra.Type destinationRootType = dataType.ToGarmetraType().GetRootType();

          if (destinationRootType.Kind == Garmetra.TypeKind.ENUM)
          {
            if (destinationRootType.asEnumType().HasIdent(connectedToName))
            {
              connectedToName = "@" + connectedToName;
            }
          }

          else if (destinationRootType.Kind == Garmetra.TypeKind.CONDITIONAL && destinationRootType.asConditionalType().ItemType.GetRootType().Kind == Garmetra.TypeKind.ENUM)
          {
            if (destinationRootType.asConditionalType().ItemType.GetRootType().asEnumType().HasIdent(connectedToName))
            {
              connectedToName = "@" + connectedToName;
            }
          }
          else if (destinationRootType.Kind == Garmetra.TypeKind.OPTIONAL && destinationRootType.asOptionalType().ItemType.GetRootType().Kind == Garmetra.TypeKind.ENUM)
          {
            if (destinationRootType.asOptionalType().ItemType.GetRootType().asEnumType().HasIdent(connectedToName))
            {
              connectedToName = "@" + connectedToName;
            }
          }
        }

        garmetra["RValue"] = DataHelper.WriteIdentifierToRValue(connectedToName);
      }
      else if (this.IsValid)
      {
        garmetra["RValue"] = Garmetra.Type.WriteDataToRValue(this.DefaultData, this.ExternalValue);
      }

      return garmetra;
    }

    /// <summary>
    /// Acts only inside an active, non-suspended transaction. When this input is the alignment base
    /// of others, their outdated marks are updated from the old and new values before the change is
    /// applied.
    /// </summary>
    protected override void OnBeforeDefaultDataChanged(Garmetra.Data newData)
    {
      if (this.ChangeService.IsSuspended || !this.ChangeService.IsInTransaction)
      {
        return;
      }

      if (this.IsAlignmentProvider)
      {
        this.CheckAlignedInputsData(this.DefaultData, newData);
      }
    }

    /// <summary>
    /// Besides this input, a valid virtual input also reports a change for the base input named by
    /// PropertyBaseName. Any input that is not an alignment provider has its outdated mark cleared,
    /// because setting its own value makes it current again.
    /// </summary>
    public override void OnDefaultDataChanged()
    {
      this.ChangeService.OnInputDefaultDataChanged(this);

      if (this.IsVirtual && this.IsValid)
      {
        this.ChangeService.OnInputDefaultDataChanged(this.ParentFilter.FindInput(this.PropertyBaseName));
      }

      if (!this.IsAlignmentProvider)
      {
        this.outdatedInputDataDetails = null;
      }
    }

    public override string Name
    {
      get
      {
        return this.name;
      }
    }

    public override PortPropertyName Property
    {
      get
      {
        return pinType.Property;
      }
    }

    public string PropertyBaseName
    {
      get
      {
        return pinType.GetPropertyBasePortName();
      }
    }

    public override string ShortLocationDescription
    {
      get
      {
        return string.Format("{0}.{1}", ParentDescription.ShortLocationDescription, this.Name);
      }
    }

    public override string FullLocationDescription
    {
      get
      {
        return string.Format("{0}.{1}", ParentDescription.FullLocationDescription, this.Name);
      }
    }

    public override IDescribedItem ParentDescription
    {
      get { return this.parent; }
    }

    public override string ItemType
    {
      get
      {
        return Translator.Tr("Filter instance input");
      }
    }

    /// <summary>
    /// Returns the short form "in.&lt;Property&gt;" only for a valid, virtual, non-generic input
    /// whose base input type has the ACCESS setting and where no other input conflicts. For
    /// example, Property "Width" becomes "in.Width" unless another input is named "inWidth", has
    /// Property "Width", or is a collapsed creatable struct input that exposes "Width". In all
    /// other cases Name is returned.
    /// </summary>
    public override string GetDisplayableName()
    {
      if (!IsValid || !IsVirtual || DataType.IsGeneric)
      {
        return Name;
      }

      FilterInstanceInput baseInput = ParentFilter.FindInput(PropertyBaseName);

      if (DataType == null || baseInput == null || baseInput.DataType == null)
      {
        return Name;
      }

      if (!baseInput.DataType.ToGarmetraType().GetSetting(TypeSettings.ACCESS))
      {
        return Name;
      }

      foreach (FilterInstanceInput input in ParentFilter.Inputs)
      {
        string proposedName = "in" + (string)Property;

        if (input != this)
        {
          if (input.Name == proposedName || input.Property == Property)
          {
            return Name;
          }
          else if (!input.IsExpanded && StructInputAnalyzer.IsPortCreatable(input) && StructInputAnalyzer.GetPortProperties(input.DataType).Contains((string)Property))
          {
            return Name;
          }
        }
      }

      return "in." + Property.ToString();
    }

    /// <summary>
    /// True when any input of the parent filter names this input as its default alignment port.
    /// </summary>
    internal bool IsAlignmentProvider
    {
      get
      {
        return this.ParentFilter.Inputs.Any((input) => { return this.Name.Equals(input.DefaultAlignmentPortName); });
      }
    }

    /// <summary>
    /// Null when this input is not aligned or its base port can't be found. When the input is
    /// marked outdated, the alignment recorded at that time is returned, which may be null. When
    /// the base is connected or expanded it has no static value, so Garmetra.Null is returned.
    /// Otherwise the base input's default data is returned.
    /// </summary>
    internal Garmetra.Data Alignment
    {
      get
      {
        if (!this.IsAligned)
        {
          return null;
        }

        if (this.outdatedInputDataDetails != null)
        {
          return this.outdatedInputDataDetails.EditorAlignment;
        }

        FilterInstanceInput alignmentInput = this.DefaultAlignmentInput;

        if (alignmentInput == null)
        {
          return null;
        }

        if (alignmentInput.IsConnected || alignmentInput.IsExpanded)
        {
          return new Garmetra.Null();
        }
        else
        {
          return alignmentInput.DefaultData;
        }
      }
    }

    /// <summary>
    /// Requires all of the following: the input is unconnected and unexpanded, CoordinateSystem is
    /// set, the alignment base port exists among the parent's inputs, and the default data differs
    /// from a fresh empty value of its type.
    /// </summary>
    internal bool IsAligned
    {
      get
      {
        if (this.IsConnected || this.IsExpanded || string.IsNullOrEmpty(this.CoordinateSystem))
        {
          return false;
        }

        string alignmentPort = this.DefaultAlignmentPortName;

        return this.ParentFilter.Inputs.Any((input) => { return input.Name == alignmentPort; }) && this.defaultData != null && !this.defaultData.Equals(this.defaultData.Type.NewData());
      }
    }

    public override IGarmetraInputsContainer ParentContainer
    {
      get { return this.ParentFilter; }
    }

    public FilterInstance ParentFilter
    {
      get { return this.parent; }
    }

    public override Macrofilter ParentMacro
    {
      get { return this.parent.ParentMacro; }
    }

    public override ProgramModule ParentModule
    {
      get { return this.parent.ParentModule; }
    }

    public override MacrofilterVariant ParentMacroVariant
    {
      get
      {
        return this.parent.ParentVariant;
      }
    }

    public override MacrofilterVariantSection ParentMacroSection
    {
      get { return this.parent.ParentSection; }
    }

    public override ProgramModel ParentProgram
    {
      get { return this.parent.ParentProgram; }
    }

    public MacrofilterVariantSection ParentSection
    {
      get { return this.parent.ParentSection; }
    }

    /// <summary>
    /// Checks whether the parent's filter type still lists this pin among its inputs.
    /// </summary>
    public bool IsDefinedInRepoItem
    {
      get
      {
        return this.parent.FilterType.Inputs.Contains(pinType);
      }
    }

    /// <summary>
    /// Resolved only for native filter repo items. It takes the first alignment group that lists a
    /// port with this name and returns that group's base port name. Otherwise it returns
    /// string.Empty.
    /// </summary>
    public string DefaultAlignmentPortName
    {
      get
      {
        var repoItem = this.ParentFilter.FilterType as NativeFilterRepoItem;

        if (repoItem != null)
        {

          var alignments = repoItem.Alignments.FirstOrDefault(a => a.Ports.Any(p => p.Name == this.Name));

          if (alignments != null && alignments.BasePort != null)
          {
            return alignments.BasePort.Name;
          }
        }

        return string.Empty;
      }
    }

    internal FilterInstanceInput DefaultAlignmentInput
    {
      get { return this.ParentFilter.FindInput(this.DefaultAlignmentPortName); }
    }

    public override string Tip { get { return this.pinType.Tip; } }

    /// <summary>
    /// Inputs of parameter access blocks cannot be hidden.
    /// </summary>
    public override bool IsHiddable
    {
      get
      {
        return this.parent.FilterType.FilterKind != FilterKind.ParameterAccessBlock;
      }
    }

    public override bool IsHidden
    {
      get
      {
        return this.isHidden;
      }
      // Runs as a single transaction, and finally guarantees EndTransaction even if a step throws.
      // Hiding disconnects the port first. The before and after visibility notifications bracket
      // the field change, and the parent instance is then reported as changed.
      set
      {
        if (value == this.isHidden)
        {
          return;
        }

        this.ChangeService.BeginTransaction();

        try
        {
          if (value)
          {
            this.Disconnect();
          }

          this.ChangeService.OnBeforePortVisibilityChanged(this);

          this.isHidden = value;

          this.ChangeService.OnPortVisibilityChanged(this);
          this.ChangeService.OnInstanceChanged(this.ParentFilter);

          // remove hanging dynamic label
          if (this.isHidden && this.IsConnected && this.Connection.IsUsingLabel)
          {
            this.Connection.RemoveLabel();
          }
        }
        finally
        {
          this.ChangeService.EndTransaction();
        }
      }
    }

    public override bool IsInternal { get; set; }

    internal bool DropWhenDisconnected
    {
      get { return this.dropWhenDisconnected; }
      set { this.dropWhenDisconnected = value; }
    }

    /// <summary>
    /// The internal setter only stores the flag and sends no notifications.
    /// </summary>
    public override bool IsExpanded
    {
      get
      {
        return this.isExpanded;
      }
      internal set
      {
        this.isExpanded = value;
      }
    }

    /// <summary>
    /// Any non-empty Property makes the input virtual, which ties it to the base input named by
    /// PropertyBaseName.
    /// </summary>
    public bool IsVirtual
    {
      get
      {
        return !this.pinType.Property.IsEmpty;
      }
    }

    public override IUndoPortLocator CreatePortLocator()
    {
      return new UndoInstanceInputLocator(this);
    }

    public bool ArraysSynchronizedMarkedManually
    {
      get
      {
        return this.isArraysSynchronizedMarkedManually;
      }
      // Does nothing when the value is unchanged. The undo action is added before the field
      // changes, and the parent instance is reported as changed afterwards.
      set
      {
        if (value == this.isArraysSynchronizedMarkedManually)
        {
          return;
        }

        if (this.ChangeService.IsUndoEngineActive)
        {
          this.ChangeService.UndoEngine.AddUndoAction(new InstanceInputArrayMarkChangeUndoAction(this));
        }

        this.isArraysSynchronizedMarkedManually = value;

        this.ChangeService.OnInstanceChanged(this.ParentFilter);
      }
    }

    /// <summary>
    /// True only when both the input's type and the parent's type parameter are generic.
    /// </summary>
    public bool IsUninstantiated
    {
      get
      {
        return this.InputType.Type.IsGeneric && this.ParentFilter.TypeParam.IsGeneric;
      }
    }

    public override bool HasStaticValue
    {
      get
      {
        return !IsConnected && !IsExpanded;
      }
    }

    /// <summary>
    /// Sets -1 so the next executor stream lock looks up the port index lazily.
    /// </summary>
    public void PrepareForExecution()
    {
      this.executorPortIndex = -1;
      this.executorPortType = null;
    }

    /// <summary>
    /// Sets -2, which makes LockExecutorStreamData return Empty without asking the executor.
    /// </summary>
    public void ResetExecutionState()
    {
      this.executorPortIndex = -2;
      this.executorPortType = null;
    }

    /// <summary>
    /// Returns Empty when the parent has no executor instance. With index -1 it asks the executor
    /// for the index once, by pin name, and a failed lookup resets the state to -2 so later calls
    /// skip the query. The port type is read once from the executor's resulting type string, and an
    /// empty string also resets the state. Example: after PrepareForExecution, the first call
    /// caches an index such as 3 and its type, and later calls reuse both.
    /// </summary>
    private PortStreamRef LockExecutorStreamData(int instanceId, int timeout)
    {
      if (this.parent.ExecutorInstancePtr == IntPtr.Zero)
      {
        return PortStreamRef.Empty;
      }

      if (this.executorPortIndex < 0)
      {
        if (this.executorPortIndex == -1)
        {
          this.executorPortIndex = Executor.GetInstanceInputIndex(this.parent.ExecutorInstancePtr, this.pinType.Name);

          if (this.executorPortIndex < 0)
          {
            this.ResetExecutionState();
          }
        }

        if (this.executorPortIndex < 0)
        {
          return PortStreamRef.Empty;
        }
      }

      if (this.executorPortType == null)
      {
        string typeString = Executor.GetInputResultingType(this.parent.ExecutorInstancePtr, this.executorPortIndex);

        if (string.IsNullOrEmpty(typeString))
        {
          this.ResetExecutionState();
          return PortStreamRef.Empty;
        }

        PinDataType pinDataType = new PinDataType(typeString);
        this.executorPortType = pinDataType.ToGarmetraType();
      }

      return Executor.LockInputStream(this.parent.ExecutorInstancePtr, this.executorPortIndex, instanceId, this.executorPortType, timeout);
    }

    /// <summary>
    /// Checked in this order. An invalid input or a broken connection gives Empty. An unexpanded,
    /// unconnected input streams its default data. A plain connection without conversion and not
    /// from a global parameter delegates to the source port. An expanded input whose sub-ports are
    /// all unconnected streams a base value composed from them, or Empty if composing throws. Every
    /// remaining case, such as conversions, global parameters or partly connected expanded inputs,
    /// reads from the executor.
    /// </summary>
    public override PortStreamRef LockDataStream(int instanceId, int timeout)
    {
      if (!this.IsValid || (this.IsConnected && this.Connection.IsBroken))
      {
        return PortStreamRef.Empty;
      }

      if (!this.IsExpanded)
      {
        if (!this.IsConnected)
        {
          return PortStreamRef.FromGarmetraData(this.DefaultData);
        }
        else if (!this.ConnectionMode.IsConversion && !(this.Connection.SourcePort is GlobalParameterPort))
        {
          return this.Connection.SourcePort.LockDataStream(instanceId, timeout);
        }
      }
      else if (this.ParentFilter.ExpandedPorts(this).All(p => !p.IsConnected))
      {
        try
        {
          return PortStreamRef.FromGarmetraData(StructInputAnalyzer.GenerateBasePortDefaultData(this));
        }
        catch
        {
          return PortStreamRef.Empty;
        }
      }

      return this.LockExecutorStreamData(instanceId, timeout);
    }

    /// <summary>
    /// Does nothing when the mode is unchanged. Otherwise the parent's instance mode is recomputed,
    /// unless the macro has mode automation suspended.
    /// </summary>
    private void SetConnectionMode(ConnectionMode newMode)
    {
      if (this.connectionMode == newMode)
      {
        return;
      }

      this.connectionMode = newMode;

      if (!this.parent.ParentMacro.IsModeAutomationSuspended)
      {
        this.parent.RefreshInstanceMode();
      }
    }

    /// <summary>
    /// Checks a proposed connection without changing any state, and returns false with a translated
    /// message on the first rule it breaks. The checks cover: undefined inputs that are flagged for
    /// dropping, invalid outputs, connections across macro variants outside initialize sections,
    /// self-connections within one filter, type compatibility, the resulting instance mode,
    /// required conditional data, array execution, and conflicts with the filter's outputs.
    /// </summary>
    protected override bool CheckConnectionWith(OutputPort output, PinDataType outputDataType, PinDataType inputDataType, out string errorMessage)
    {
      if (!this.IsValid && this.DropWhenDisconnected)
      {
        errorMessage = Translator.Tr("Cannot reconnect undefined filter instance input.");
        return false;
      }

      if (!output.IsValid)
      {
        errorMessage = Translator.Tr("Cannot connect invalid output.");
        return false;
      }

      if (output is FilterInstanceOutput instanceOutput)
      {
        if (!instanceOutput.ParentMacroSection.IsInitialize && instanceOutput.ParentMacroVariant != null && instanceOutput.ParentMacroVariant != this.ParentMacroVariant)
        {
          errorMessage = Translator.Tr("Invalid cross macro connection.");
          return false;
        }

        if (instanceOutput.ParentFilter == this.ParentFilter)
        {
          errorMessage = Translator.Tr("Cannot connect ports of the same filter.");
          return false;
        }
      }

      var inputMode = this.parent.ParentProgram.ConnectionAnalyser.GetConnectionMode(outputDataType, inputDataType);

      if (!inputMode.IsValid)
      {
        errorMessage = this.parent.ParentProgram.ConnectionAnalyser.GetConnectionErrorMessage(outputDataType, inputDataType);
        return false;
      }

      // suppose we are making this connection and check if all other ports are OK
      ConnectionMode instanceMode = ConnectionMode.Normal;

      // Builds the instance mode as if the new connection already existed. Other connected inputs
      // are folded in one by one, and a combination that turns out invalid is skipped, not
      // reported.
      foreach (var input in this.parent.Inputs)
      {
        if (input != this && input.IsConnected)
        {
          var combined = instanceMode.CombineInputToInstanceMode(input.ConnectionMode);

          if (combined.IsValid)
          {
            instanceMode = combined;
          }
        }
      }

      var mergedInputMode = instanceMode.CombineInputToInstanceMode(inputMode);

      if (!mergedInputMode.IsValid)
      {
        errorMessage = Translator.Tr("Connection would generate an invalid execution mode of destination block.");
        return false;
      }

      if (!output.DataType.ContainsConditionalData && this.InputType.RequiresConditionalData)
      {
        errorMessage = Translator.Tr("This port requires conditional data.");
        return false;
      }

      // When the filter type disallows array execution, a rejection is reported here only for
      // parameter access blocks, loop generators, loop accumulators and I/O functions, each with
      // its own message.
      if (mergedInputMode.IsAnyArray && !this.parent.FilterType.IsArrayExecutionAllowed)
      {
        if (this.parent.FilterType.FilterKind == FilterKind.ParameterAccessBlock)
        {
          errorMessage = Translator.Tr("Register write block can't be executed in array mode.");
          return false;
        }
        else if (this.parent.IsLoopGenerator)
        {
          errorMessage = Translator.Tr("Loop generator can't be executed in array mode.");
          return false;
        }
        else if (this.parent.IsLoopAccumulator)
        {
          errorMessage = Translator.Tr("Loop accumulator can't be executed in array mode.");
          return false;
        }
        else if (this.parent.IsIOFunction)
        {
          errorMessage = Translator.Tr("I/O function can't be executed in array mode.");
          return false;
        }
      }

      // For an array mode the item mode is used, so an array of conditionals still conflicts with
      // optional outputs. Example: a conditional input mode combined with an output whose
      // normal-mode type is optional rejects the connection.
      var connectionArrayItemMode = inputMode.IsAnyArray ? inputMode.GetArrayItemMode() : inputMode;

      foreach (var outputPort in this.parent.Outputs)
      {
        var dataType = outputPort.FindOutputDataType(ConnectionMode.Normal);

        if ((connectionArrayItemMode.IsConditional && dataType.IsOptional) || (connectionArrayItemMode.IsOptional && dataType.IsConditional))
        {
          errorMessage = Translator.Tr("Invalid filter output mode.");
          return false;
        }
      }

      errorMessage = string.Empty;
      return true;
    }

    /// <summary>
    /// Recomputes the connection mode from the current connection and stores it. When a rule fails,
    /// it sets mode Normal, marks the connection broken with the reason and stops. An unconnected
    /// input gets mode Normal. If all rules pass, any earlier broken mark on the connection is
    /// cleared at the end.
    /// </summary>
    internal void RefreshInputMode()
    {
      ConnectionMode mode;

      if (this.IsConnected)
      {
        string reason;
        if (!this.Connection.SourcePort.CanConnectWith(this, out reason))
        {
          this.SetConnectionMode(ConnectionMode.Normal);
          this.Connection.SetBroken(true, reason);
          return;
        }

        mode = this.parent.ParentProgram.ConnectionAnalyser.GetConnectionMode(this.Connection.SourcePort.DataType, this.dataType);
        var sourceSection = this.Connection.SourcePort.ParentMacroSection;

        // Special case: a source in an ordinary section (neither initialize nor finalize) feeding
        // a finalize section. Its data is treated as conditional. An optional mode is therefore
        // rejected, and any other mode is recomputed from the conditional form of the source type
        // and combined with ConditionalBySectionModifier.
        if (sourceSection != null && this.parent.ParentSection.IsFinalize && !sourceSection.IsFinalize && !sourceSection.IsInitialize && mode.IsValid)
        {
          if (mode.IsOptional)
          {
            this.SetConnectionMode(ConnectionMode.Normal);
            this.Connection.SetBroken(true, Translator.Tr("Connection forces filter input to be both optional and conditional."));
            return;
          }

          PinDataType conditionalType = this.Connection.SourcePort.DataType.MakeConditionalType();

          mode = this.parent.ParentProgram.ConnectionAnalyser.GetConnectionMode(conditionalType, this.dataType);
          mode = ConnectionMode.Combine(mode, ConnectionMode.ConditionalBySectionModifier);
        }

        if (!mode.IsValid)
        {
          this.SetConnectionMode(ConnectionMode.Normal);
          this.Connection.SetBroken(true, this.ParentProgram.ConnectionAnalyser.GetConnectionErrorMessage(this.Connection.SourcePort.DataType, this.dataType));
          return;
        }
      }
      else
      {
        mode = ConnectionMode.Normal;
      }

      if (this.Connection != null && !this.Connection.SourcePort.DataType.ContainsConditionalData && this.InputType.RequiresConditionalData)
      {
        this.SetConnectionMode(ConnectionMode.Normal);
        this.Connection.SetBroken(true, Translator.Tr("This port requires conditional data."));
        return;
      }

      // The message is chosen in two steps. Parameter access blocks set it first. The switch then
      // overrides it for loop accumulators, I/O functions and loop generators. In the default case
      // an earlier message is kept, and only if there is none is the generic message used.
      if (mode.IsAnyArray && !this.parent.IsArrayExecutionAllowed)
      {
        this.SetConnectionMode(ConnectionMode.Normal);

        string error = null;

        if (this.parent.FilterType.FilterKind == FilterKind.ParameterAccessBlock)
        {
          error = Translator.Tr("Register write block can't be executed in array mode.");
        }

        switch (this.parent.FilterType.FilterType)
        {
          case FilterType.LoopAccumulator:
            error = Translator.Tr("Loop accumulator can't be executed in array mode.");
            break;

          case FilterType.IOFunction:
            error = Translator.Tr("I/O function can't be executed in array mode.");
            break;

          case FilterType.LoopGenerator:
          case FilterType.IOLoopGenerator:
            error = Translator.Tr("Loop generator can't be executed in array mode.");
            break;

          default:

            if (error == null)
            {
              error = Translator.Tr("This function can't be executed in array mode.");
            }

            break;
        }

        this.Connection.SetBroken(true, error);
        return;
      }

      var connectionArrayItemMode = mode.IsAnyArray ? mode.GetArrayItemMode() : mode;

      foreach (var outputPort in this.parent.Outputs)
      {
        var dataType = outputPort.FindOutputDataType(ConnectionMode.Normal);

        if ((connectionArrayItemMode.IsConditional && dataType.IsOptional) || (connectionArrayItemMode.IsOptional && dataType.IsConditional))
        {
          this.SetConnectionMode(ConnectionMode.Normal);
          this.Connection.SetBroken(true, Translator.Tr("Connection forces filter output to be both optional and conditional."));
          return;
        }
      }

      // Diagnostic and disabled state of the source are copied into the mode as flags after all
      // validity checks have passed.
      if (this.Connection != null)
      {
        if (this.Connection.SourcePort.IsDiagnostic || this.Connection.SourcePort.IsParentInDiagnosticMode)
        {
          mode.SetFlags(ConnectionMode.ModeFlags.Diagnostic);
        }
      }

      if (this.Connection != null && this.Connection.SourcePort.IsParentDisabled)
      {
        mode.SetFlags(ConnectionMode.ModeFlags.Disabled);
      }

      this.SetConnectionMode(mode);

      if (this.IsConnected && this.Connection.IsBroken)
      {
        this.Connection.SetBroken(false, "");
      }
    }

    /// <summary>
    /// A source from a different macro variant throws before the base class runs, unless it is a
    /// variant start port. The same-instance and upward checks run after the base call, where
    /// "upward" means the source instance has a higher instance index than this one. A newly
    /// connected hidden input is made visible through IsHidden, which does not disconnect when
    /// showing.
    /// </summary>
    protected override void OnConnectionAdded(Connection con)
    {
      if (!(con.SourcePort is VariantStartPort) && con.SourcePort.ParentMacroVariant != null && con.SourcePort.ParentMacroVariant != this.ParentMacroVariant && ParentMacroVariant != null)
      {
        throw new System.InvalidOperationException("Invalid connection of filter instance with output from different macrofilter.");
      }

      base.OnConnectionAdded(con);

      if (this.IsHidden)
      {
        this.IsHidden = false;
      }

      if (con.SourcePort is FilterInstanceOutput output)
      {
        if (output.ParentFilter == this.parent)
        {
          throw new InvalidOperationException("Invalid connection between ports of same filter instance.");
        }

        if (output.ParentFilter.FindInstanceIndex() > this.parent.FindInstanceIndex())
        {
          throw new InvalidOperationException("Invalid upward connection.");
        }
      }

      this.RefreshInputMode();
      PortAttributesContainer.AttributeTypeChanged(this);
      this.OnDefaultDataChanged();

      // A connected alignment base has no static value, so its aligned inputs are compared against
      // Garmetra.Null.
      if (this.IsAlignmentProvider)
      {
        this.CheckAlignedInputsData(this.DefaultData, new Garmetra.Null());
      }
      else
      {
        outdatedInputDataDetails = null;
      }
    }

    /// <summary>
    /// Resets the mode to Normal and reports a data change. A custom filter type is resynced to
    /// drop inputs. An input flagged DropWhenDisconnected that has no connection left is removed
    /// from its parent. An alignment base goes from Null back to its default data.
    /// </summary>
    protected override void OnConnectionRemoved(Connection con)
    {
      this.SetConnectionMode(ConnectionMode.Normal);
      this.OnDefaultDataChanged();

      if (this.parent.FilterType is CustomFilterType c)
      {
        c.ResyncInterface(InterfaceChanges.RemoveInputs);
      }

      if (!this.IsConnected && this.DropWhenDisconnected)
      {
        this.parent.RemoveInvalidInput(this);
      }

      if (this.IsAlignmentProvider)
      {
        this.CheckAlignedInputsData(new Garmetra.Null(), this.DefaultData);
      }
      else
      {
        outdatedInputDataDetails = null;
      }
    }

    /// <summary>
    /// Only custom filter types react here, by resyncing their input interface.
    /// </summary>
    protected override void OnConnectedSourceLabelChanged()
    {
      if (this.parent.FilterType is CustomFilterType c)
      {
        c.ResyncInterface(InterfaceChanges.ModifyInputs);
      }
    }

    /// <summary>
    /// Recomputes the mode unless mode automation is suspended, then lets a custom filter type
    /// resync its input interface.
    /// </summary>
    protected override void OnConnectedSourceChanged()
    {
      if (!this.parent.ParentMacro.IsModeAutomationSuspended)
      {
        this.RefreshInputMode();
      }

      if (this.parent.FilterType is CustomFilterType c)
      {
        c.ResyncInterface(InterfaceChanges.ModifyInputs);
      }
    }

    protected override void OnConnectedSourceDiagnosticModeChanged()
    {
      if (!this.parent.ParentMacro.IsModeAutomationSuspended)
      {
        this.RefreshInputMode();
      }
    }

    protected override void OnConnectedSourceDisablingModeChanged()
    {
      if (!this.parent.ParentMacro.IsModeAutomationSuspended)
      {
        this.RefreshInputMode();
      }
    }

    /// <summary>
    /// Skipped outside an active transaction, under suspended mode automation, or when the parent
    /// is missing or disabled. For each aligned input of the parent, the first change marks it
    /// outdated and remembers previousAlignment. A later change back to the remembered value clears
    /// the mark. Example: base A to B marks the input with A, then B to C keeps A, then C to A
    /// clears the mark.
    /// </summary>
    internal void CheckAlignedInputsData(Garmetra.Data previousAlignment, Garmetra.Data newAlignment, Dictionary<string, Garmetra.Data> explicitInputEditorAlignments = null)
    {
      if (this.ChangeService.IsSuspended || !this.ChangeService.IsInTransaction || this.ParentMacro.IsModeAutomationSuspended)
      {
        return;
      }

      var parent = this.ParentFilter;

      if (parent == null || parent.IsEffectivelyDisabled)
      {
        return;
      }

      foreach (var input in parent.Inputs.Where(input => { return input.IsAligned; }))
      {
        // An explicit editor alignment for an input overrides the remembered one. The input
        // becomes current when newAlignment equals it, with both null counted as equal. Otherwise
        // its mark is left as it is.
        if (explicitInputEditorAlignments != null && explicitInputEditorAlignments.ContainsKey(input.name))
        {
          if (newAlignment == null && explicitInputEditorAlignments[input.name] == null || newAlignment != null && newAlignment.Equals(explicitInputEditorAlignments[input.name]))
          {
            input.outdatedInputDataDetails = null;
          }
          continue;
        }

        if (input.outdatedInputDataDetails == null)
        {
          input.outdatedInputDataDetails = new OutdatedInputDataDetails(previousAlignment);
        }
        else if (newAlignment != null && newAlignment.Equals(input.outdatedInputDataDetails.EditorAlignment))
        {
          input.outdatedInputDataDetails = null;
        }
      }
    }

    /// <summary>
    /// Immutable holder for the alignment that was current when an input became outdated.
    /// </summary>
    private class OutdatedInputDataDetails
    {
      public Garmetra.Data EditorAlignment { get; private set; }

      public OutdatedInputDataDetails(Garmetra.Data editorAlignment)
      {
        this.EditorAlignment = editorAlignment;
      }
    }

    /// <summary>
    /// A null parent throws at once, before any copy is attempted.
    /// </summary>
    public FilterInstanceInput CloneDeep(FilterInstance clonedFilterInstance)
    {
      if (clonedFilterInstance == null)
        throw new NullReferenceException("Parent filter instance can't be null");

      return new FilterInstanceInput(this, clonedFilterInstance);
    }

    /// <summary>
    /// Finds the counterpart instance in the cloned model first, then this input in it by name.
    /// </summary>
    public override Port FindSibling(ProgramModel clonedModel)
    {
      return this.parent.FindSibling(clonedModel).FindInput(this.Name);
    }

    public string BackgroundImage { get; set; }
    /// <summary>
    /// A non-empty value is one of the preconditions for IsAligned.
    /// </summary>
    public string CoordinateSystem { get; set; }
    public Program.Attribute PluginConfig { get; set; }
    public List<PortChildrenData> ChildrenAttributes { get; set; }

    public void ReadAttributes(Garmetra.List attributes)
    {
      PortAttributesContainer.ReadAttributes(this, this.Name, attributes);
    }

    /// <summary>
    /// Routes through ParseAttributeAfterPaste, so UseLabel and Hidden attributes skip the label
    /// restoring done in ParseAttribute and go to the shared parser instead.
    /// </summary>
    public void ReadAttributesAfterPaste(Garmetra.List attributes)
    {
      PortAttributesContainer.ReadAttributes(this, Name, attributes, ParseAttributeAfterPaste, null);
    }

    /// <summary>
    /// Values are compared to "TRUE" without regard to case. ArraysConsistent, HiddenPort,
    /// InternalPort and InputOutdated are handled here, and every other type goes to the shared
    /// parser. An InputOutdated value other than TRUE leaves the current mark unchanged, and TRUE
    /// sets a mark with no recorded alignment.
    /// </summary>
    private void InternalParseAttribute(Program.Attribute attribute)
    {
      if (attribute.Type == AttributeType.ArraysConsistent)
      {
        this.isArraysSynchronizedMarkedManually = string.Equals(attribute.Value, "TRUE", StringComparison.InvariantCultureIgnoreCase);
        return;
      }
      if (attribute.Type == AttributeType.HiddenPort)
      {
        // if there was some unrecognized input/output attribute value, treat such port as not hidden
        isHidden = IsValid && string.Equals(attribute.Value, "TRUE", StringComparison.InvariantCultureIgnoreCase);
      }
      else if (attribute.Type == AttributeType.InternalPort)
      {
        // As with the hidden flag, the internal flag stays off for an invalid input whatever the
        // attribute says.
        IsInternal = IsValid && string.Equals(attribute.Value, "TRUE", StringComparison.InvariantCultureIgnoreCase);
      }
      else if (attribute.Type == AttributeType.InputOutdated)
      {
        if (string.Equals(attribute.Value, "TRUE", StringComparison.InvariantCultureIgnoreCase))
        {
          outdatedInputDataDetails = new OutdatedInputDataDetails(null);
        }
      }
      else
      {
        PortAttributesContainer.ParseAttribute(this, attribute);
      }
    }

    /// <summary>
    /// UseLabel and Hidden attributes restore label use on the connection and are ignored without
    /// one. A Hidden value gives its text to the label source when that source has no label yet and
    /// the text is unique in the variant for the source port's name. The connection then switches
    /// to the label whenever the source has one.
    /// </summary>
    public void ParseAttribute(Program.Attribute attribute)
    {
      if (attribute.Type == AttributeType.UseLabel || attribute.Type == AttributeType.Hidden)
      {
        if (this.Connection == null)
        {
          return;
        }

        var sourceWithOldLabel = DataSourceHelper.GetLabelSource(this.Connection.SourcePort);

        if (!IsConnected) return;

        if (attribute.Type == AttributeType.Hidden && !sourceWithOldLabel.HasLabel && !string.IsNullOrEmpty(attribute.Value) && ParentMacroVariant.IsLabelUnique(attribute.Value, this.Connection.SourcePort.Name))
        {
          sourceWithOldLabel.DataSourceLabel = attribute.Value;
        }

        if (sourceWithOldLabel.HasLabel)
        {
          this.Connection.UseLabel();
        }
      }
      else
      {
        this.InternalParseAttribute(attribute);
      }
    }

    public void ParseAttributeAfterPaste(Program.Attribute attribute)
    {
      this.InternalParseAttribute(attribute);
    }

    /// <summary>
    /// Writes the shared attributes first, then the port-specific flags as "TRUE" entries, each
    /// only when set, so flags that are off produce no attribute. UseLabel is written only when the
    /// connection really uses an existing source label.
    /// </summary>
    public void WriteAttributes(Garmetra.List attributes)
    {
      PortAttributesContainer.WriteAttributes(this, Name, attributes);

      if (this.IsConnected)
      {
        var labelSource = DataSourceHelper.GetLabelSource(this.Connection.SourcePort);

        if (labelSource != null && labelSource.HasLabel && this.Connection.IsUsingLabel)
        {
          attributes.Add(Attribute.MakeStruct(AttributeType.UseLabel, this.name, "", null));
        }
      }

      if (isArraysSynchronizedMarkedManually)
      {
        attributes.Add(Attribute.MakeStruct(AttributeType.ArraysConsistent, this.name, "TRUE", null));
      }

      if (this.isHidden)
      {
        attributes.Add(Attribute.MakeStruct(AttributeType.HiddenPort, this.name, "TRUE", null));
      }

      if (this.IsInternal)
      {
        attributes.Add(Attribute.MakeStruct(AttributeType.InternalPort, this.name, "TRUE", null));
      }

      if (this.outdatedInputDataDetails != null)
      {
        attributes.Add(Attribute.MakeStruct(AttributeType.InputOutdated, this.name, "TRUE", null));
      }
    }

    public void CopyAttributesFrom(IPortAttributesContainer container)
    {
      PortAttributesContainer.CopyAttributesFrom(this, container);
    }

    public bool ContainsIdentifier(string identifier)
    {
      return PortAttributesContainer.ContainsIdentifier(this, identifier);
    }

    public void InitAttributes()
    {
      PortAttributesContainer.InitAttributes(this);
    }

    /// <summary>
    /// Mirrors GetIssues level by level, but stops at the first match. Both must check the same
    /// conditions to stay consistent.
    /// </summary>
    public override bool HasIssues(ProgramProblemLevelCollection levels)
    {
      if (levels.Contains(ProgramProblemLevel.Error) && !this.IsValid)
      {
        return true;
      }

      if (levels.Contains(ProgramProblemLevel.Warning) && this.HasAlignedInputDataOutdated())
      {
        return true;
      }

      if (levels.Contains(ProgramProblemLevel.Question) && this.HasMandatoryInputNotSet())
      {
        return true;
      }

      if (levels.Contains(ProgramProblemLevel.Info) && this.IsInputUnused())
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// A lazy iterator that yields at most one problem per requested level: invalid port, outdated
    /// aligned data, unset mandatory input and unused expression input.
    /// </summary>
    public override IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
    {
      if (levels.Contains(ProgramProblemLevel.Error) && !this.IsValid)
      {
        yield return this.GetProblemDescription();
      }

      if (levels.Contains(ProgramProblemLevel.Warning) && this.HasAlignedInputDataOutdated())
      {
        yield return new AlignedInputDataOutdated(this);
      }

      if (levels.Contains(ProgramProblemLevel.Question) && this.HasMandatoryInputNotSet())
      {
        yield return new MandatoryInputNotSet(this);
      }

      if (levels.Contains(ProgramProblemLevel.Info) && this.IsInputUnused())
      {
        yield return new ExpressionInputNotUsed(this);
      }
    }

    /// <summary>
    /// Applies only to expression inputs. Such an input counts as unused when no output of the
    /// expression refers to its alias or name and it has no valid conditional, optional or array
    /// connection. Any other input type is never reported.
    /// </summary>
    private bool IsInputUnused()
    {
      if (this.InputType is ExpressionInput input)
      {
        foreach (var output in input.Parent.Outputs)
        {
          if (output.IsUsingVariable(input.AliasOrName))
          {
            return false;
          }
        }

        if (this.IsConnected && this.ConnectionMode.IsValid && (this.ConnectionMode.IsConditionalOrOptional || this.ConnectionMode.IsAnyArray))
        {
          return false;
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// A disabled parent suppresses the warning but keeps the mark.
    /// </summary>
    private bool HasAlignedInputDataOutdated()
    {
      return this.outdatedInputDataDetails != null && !this.ParentFilter.IsEffectivelyDisabled;
    }

    /// <summary>
    /// True only for an instantiated, unexpanded, unconnected mandatory input for which
    /// ContainsDefaultValue holds, and whose parent exists and is not disabled.
    /// </summary>
    public bool HasMandatoryInputNotSet()
    {
      if (!this.IsUninstantiated && !this.IsExpanded && !this.IsConnected && this.InputType.IsMandatory && this.ContainsDefaultValue && this.ParentFilter != null && !this.ParentFilter.IsEffectivelyDisabled)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Can only hide, never show. It writes the field directly, bypassing the IsHidden setter with
    /// its transaction, disconnect and notifications. The Full level leaves visibility unchanged,
    /// and each other level checks its own bit in the pin's DefaultHiddenState.
    /// </summary>
    internal void PerformAutomaticHide(PortVisibilityLevel level)
    {
      if (level == PortVisibilityLevel.Full)
      {
        return;
      }

      if (level == PortVisibilityLevel.Compact && (this.pinType.DefaultHiddenState & PortDefaultHiddenState.HiddenInCompact) != 0)
      {
        this.isHidden = true;
      }

      if (level == PortVisibilityLevel.Minimal && (this.pinType.DefaultHiddenState & PortDefaultHiddenState.HiddenInMinimal) != 0)
      {
        this.isHidden = true;
      }
    }
  }
}

/*
 * Holds the definition of a formula block: an ordered list of input ports, an ordered list of
 * output ports each carrying a formula, and a lazily computed filter type. Public add methods and
 * the internal remove and move methods edit those lists, record undo actions through the change
 * service, and then invalidate verification and resynchronise the owning instance. Verification
 * builds a context from inputs, visible global parameters, labelled data sources and the outputs
 * in list order. From that context it decides whether any formula reads previous output values.
 * ResyncInterface keeps internal inputs, inferred output types and source connections in step with
 * the formulas and data-source labels. It can be deferred through a nesting suspension counter.
 */
#region Using section

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Garmetra;
using WelreVio.Program;
using WelreVio.Repository;
using String = System.String;

#endregion

namespace WelreVio.Expressions {
  /// <summary>
  /// Output order matters: it sets which outputs a formula may read as current values and the order
  /// of serialization. Null in currentFilterType means verification must run again before
  /// FilterType is answered.
  /// </summary>
  public class ExpressionRepoItem : CustomFilterType, ISiblingFinder<ExpressionRepoItem> {
    // Inner data
    List<ExpressionInput> inputs = new List<ExpressionInput>();
    List<ExpressionOutput> outputs = new List<ExpressionOutput>();
    FilterType? currentFilterType = FilterType.PureFunction;

    #region Properties

    /// <summary>
    /// Read-only view; the lists are changed only through the add, remove and move methods, so each
    /// change also invalidates verification and resyncs the instance.
    /// </summary>
    public IList<ExpressionInput> Inputs {
      get {
        return inputs.AsReadOnly();
      }
    }

    public IList<ExpressionOutput> Outputs {
      get {
        return outputs.AsReadOnly();
      }
    }

    #endregion

    #region Public modification methods

    /// <summary>
    /// Internal inputs are added while the change service is suspended and get no undo action; user
    /// inputs are added inside a transaction and register a create undo action. The finally block
    /// resumes the service or ends the transaction even when construction throws.
    /// </summary>
    public ExpressionInput AddInput(string name, PinDataType type, bool isInternal = false, string alias = null) {
      if (ChangeService != null) {
        if (isInternal) {
          ChangeService.Suspend();
        } else {
          ChangeService.BeginTransaction();
        }
      }
      try {
        ExpressionInput input = new ExpressionInput(this, name, alias, type, isInternal);
        InternalAddInput(input, isInternal: isInternal);

        // Register undo action
        if ((ChangeService != null) && (ChangeService.IsUndoEngineActive) && !isInternal) {
          ChangeService.UndoEngine.AddUndoAction(new ExpressionInputCreateUndoAction(input));
        }
        return input;
      } finally {
        if (ChangeService != null) {
          if (isInternal) {
            ChangeService.Resume();
          } else {
            ChangeService.EndTransaction();
          }
        }
      }
    }

    /// <summary>
    /// An index of -1, or any index outside the list, appends; for example, with 3 inputs an index
    /// of 5 adds the input as the fourth. The instance input is looked up after ResyncInstance, so
    /// the instance already carries the new port when its IsInternal flag is set.
    /// </summary>
    internal void InternalAddInput(ExpressionInput input, bool isInternal = false, int index = -1) {
      // Adds input
      if (index < 0 || index >= inputs.Count) {
        inputs.Add(input);
      } else {
        inputs.Insert(index, input);
      }

      // Invalidate verification
      ResyncInterface(InterfaceChanges.RemoveInputs);
      InvalidateVerification();

      // Resynchronize instance
      ResyncInstance();

      FilterInstanceInput instanceInput = (Instance != null) ? Instance.FindInput(input) : null;
      if (instanceInput != null) {
        instanceInput.IsInternal = isInternal;
      }
    }


    /// <summary>
    /// A null formula is stored as an empty string. The output is added, an undo action is
    /// registered and the change service is told of the new output, all inside one transaction that
    /// is closed in the finally block.
    /// </summary>
    public ExpressionOutput AddOutput(string name, PinDataType type, string formula = null, string alias = null,
      bool isTypeExplicit = false) {
      if (ChangeService != null) {
        ChangeService.BeginTransaction();
      }
      try {
        ExpressionOutput output = new ExpressionOutput(this, name, alias, type, formula ?? string.Empty, isTypeExplicit);
        InternalAddOutput(output);

        // Register undo action
        if ((ChangeService != null) && (ChangeService.IsUndoEngineActive)) {
          ChangeService.UndoEngine.AddUndoAction(new ExpressionOutputCreateUndoAction(output));
        }

        // Notify change service
        if (ChangeService != null) {
          ChangeService.OnOutputCreated(output);
        }
        return output;
      } finally {
        if (ChangeService != null) {
          ChangeService.EndTransaction();
        }
      }
    }

    /// <summary>
    /// Same index rule as InternalAddInput: -1 or an out-of-range index appends.
    /// </summary>
    internal void InternalAddOutput(ExpressionOutput output, int index = -1) {
      // Adds output
      if (index < 0 || index >= outputs.Count) {
        outputs.Add(output);
      } else {
        outputs.Insert(index, output);
      }

      // Invalidate verification
      ResyncInterface(InterfaceChanges.ModifyInputs);
      InvalidateVerification();

      // Resync
      ResyncInstance();
    }

    /// <summary>
    /// Returns false without side effects when the input is not in the list. The undo action is
    /// built before the removal, while the input is still in the list, and is registered only after
    /// the instance has been resynced. Internal inputs never get one.
    /// </summary>
    internal bool RemoveInput(ExpressionInput input) {
      if (!inputs.Contains(input)) {
        return false;
      }

      // Prepare undo action
      ExpressionInputRemoveUndoAction removeAction = null;
      if ((ChangeService != null) && (ChangeService.IsUndoEngineActive) && !input.IsInternal) {
        removeAction = new ExpressionInputRemoveUndoAction(input);
      }

      // Remove input
      inputs.Remove(input);

      // Invalidate verification
      ResyncInterface(InterfaceChanges.ModifyInputs);
      InvalidateVerification();

      // Resync
      ResyncInstance();

      // Register undo action
      if ((removeAction != null) && (ChangeService.IsUndoEngineActive)) {
        ChangeService.UndoEngine.AddUndoAction(removeAction);
      }

      return true;
    }

    /// <summary>
    /// Returns false when the output is not present; otherwise it mirrors RemoveInput, with an undo
    /// action for any output when the undo engine is active.
    /// </summary>
    internal bool RemoveOutput(ExpressionOutput output) {
      if (!outputs.Contains(output)) {
        return false;
      }

      // Prepare undo action
      ExpressionOutputRemoveUndoAction removeAction = null;
      if ((ChangeService != null) && (ChangeService.IsUndoEngineActive)) {
        removeAction = new ExpressionOutputRemoveUndoAction(output);
      }

      // Remove output
      outputs.Remove(output);

      // Invalidate verification
      ResyncInterface(InterfaceChanges.ModifyInputs);
      InvalidateVerification();

      // Resync
      ResyncInstance();

      // Register undo action
      if ((removeAction != null) && (ChangeService != null) && (ChangeService.IsUndoEngineActive)) {
        ChangeService.UndoEngine.AddUndoAction(removeAction);
      }

      return true;
    }

    /// <summary>
    /// The target index is clamped to the list bounds, and a move that ends where it started
    /// returns false. Example: with 3 inputs, index 1 and delta +5 gives 6, which is clamped to 2
    /// and returns true; index 0 and delta -1 clamps to 0 and returns false.
    /// </summary>
    internal bool MoveInput(ExpressionInput input, int delta) {
      int prevIndex = inputs.IndexOf(input);
      if (prevIndex < 0) {
        return false;
      }
      int newIndex = prevIndex + delta;


      // Make sure new position is valid
      if (newIndex < 0) {
        newIndex = 0;
      } else if (newIndex >= inputs.Count) {
        newIndex = inputs.Count - 1;
      }

      // Quit if no change was made
      if (prevIndex == newIndex) {
        return false;
      }

      // Prepare undo action
      ExpressionInputMoveUndoAction moveAction = null;
      if ((ChangeService != null) && (ChangeService.IsUndoEngineActive)) {
        moveAction = new ExpressionInputMoveUndoAction(input);
      }

      // Modify inputs list
      inputs.RemoveAt(prevIndex);
      inputs.Insert(newIndex, input);

      // Resync
      ResyncInstance();

      // Register undo action
      if ((moveAction != null) && (ChangeService != null) && (ChangeService.IsUndoEngineActive)) {
        ChangeService.UndoEngine.AddUndoAction(moveAction);
      }
      return true;
    }

    /// <summary>
    /// Same clamping as MoveInput. Verification is also invalidated here because output order
    /// decides which earlier outputs a formula can read as current identifiers.
    /// </summary>
    internal bool MoveOutput(ExpressionOutput output, int delta) {
      int prevIndex = outputs.IndexOf(output);
      if (prevIndex < 0) {
        return false;
      }
      int newIndex = prevIndex + delta;


      // Make sure new position is valid
      if (newIndex < 0) {
        newIndex = 0;
      } else if (newIndex >= outputs.Count) {
        newIndex = outputs.Count - 1;
      }

      // Quit if no change was made
      if (prevIndex == newIndex) {
        return false;
      }

      // Prepare undo action
      ExpressionOutputMoveUndoAction moveAction = null;
      if ((ChangeService != null) && (ChangeService.IsUndoEngineActive)) {
        moveAction = new ExpressionOutputMoveUndoAction(output);
      }

      // Modify inputs list
      outputs.RemoveAt(prevIndex);
      outputs.Insert(newIndex, output);

      // Resync
      InvalidateVerification();
      ResyncInstance();

      // Register undo action
      if ((moveAction != null) && (ChangeService != null) && (ChangeService.IsUndoEngineActive)) {
        ChangeService.UndoEngine.AddUndoAction(moveAction);
      }
      return true;
    }

    /// <summary>
    /// Type name of the Garmetra structure created by ToGarmetra.
    /// </summary>
    internal const string GarmetraTypeName = "Expression";

    /// <summary>
    /// Filled once in the static constructor and checked by IsPortNameInUse.
    /// </summary>
    private static string[] reservedPortNames;

    /// <summary>
    /// Checks of name is already used for defining port.
    /// </summary>
    public bool IsPortNameInUse(string name) {
      // Compares port names, not aliases, ignoring case, so "Speed" collides with an existing
      // "speed" or with a reserved word such as "PI".
      if (inputs.Any(input => string.Equals(input.Name, name, StringComparison.InvariantCultureIgnoreCase))) {
        return true;
      }
      if (outputs.Any(output => string.Equals(output.Name, name, StringComparison.InvariantCultureIgnoreCase))) {
        return true;
      }
      if (reservedPortNames.Any(reserved => string.Equals(reserved, name, StringComparison.InvariantCultureIgnoreCase))) {
        return true;
      }
      return false;
    }

    #endregion

    #region Property and identifier finding methods

    /// <summary>
    /// Exact, case-sensitive match on Name (aliases are ignored); returns null when nothing
    /// matches.
    /// </summary>
    public ExpressionInput FindInput(string name) {
      return inputs.Find(delegate (ExpressionInput i) { return i.Name == name; });
    }

    public ExpressionOutput FindOutput(string name) {
      return outputs.Find(delegate (ExpressionOutput i) { return i.Name == name; });
    }

    #endregion

    #region Verification

    /// <summary>
    /// Clearing the cached type makes the next FilterType read run VerifyFormulas again.
    /// </summary>
    internal void InvalidateVerification() {
      currentFilterType = null;
      foreach (ExpressionOutput output in outputs) {
        output.InvalidateVerification();
      }
    }

    /// <summary>
    /// Inputs are registered under their alias when one is set. Global parameters are visible when
    /// they are public or belong to the instance's own module, and they are added only when the
    /// block has an instance.
    /// </summary>
    private void InitContextInputIdentifiers(VerificationContext context) {
      foreach (ExpressionInput input in inputs) {
        context.AddInputIdentifier(input.AliasOrName, input.Type.GetTypeName());
      }
      if (instance != null) {
        ProgramModule currentModule = instance.ParentModule;
        foreach (GlobalParameterPort globalParameter in instance.ParentProgram.AllGlobalParameters) {
          if (globalParameter.Access == GlobalParameterAccess.Public || globalParameter.ParentModule == currentModule) {
            context.AddGlobalIdentifier(globalParameter.Name, globalParameter.DataType.GetTypeName());
          }
        }
      }
    }

    /// <summary>
    /// Every output is first declared as a previous-value identifier. Each output is then verified
    /// in list order and added as a current identifier only after its own verification, so a
    /// formula can read any output's previous value but only the current values of outputs above
    /// it. A used previous value makes the block a loop accumulator. Any exception falls back to
    /// PureFunction and cancels every output's verification.
    /// </summary>
    internal void VerifyFormulas() {
      try {
        InvalidateVerification();
        // Verify using context
        using (VerificationContext context = new VerificationContext()) {
          InitContextInputIdentifiers(context);
          // Manage declaring previous outputs
          foreach (ExpressionOutput output in outputs) {
            context.AddOutputPrevIdentifier(output.AliasOrName, output.Type.GetTypeName());
          }
          // Verify
          foreach (ExpressionOutput output in outputs) {
            output.VerifyFormula(context);
            context.AddOutputIdentifier(output.AliasOrName, output.Type.GetTypeName());
          }
          currentFilterType = (context.HasUsedPrevVariables()) ? FilterType.LoopAccumulator : FilterType.PureFunction;
        }
      } catch (Exception) {
        currentFilterType = FilterType.PureFunction;
        foreach (ExpressionOutput output in outputs) {
          output.CancelVerification();
        }
      }
    }

    /// <summary>
    /// Builds a context for editing one output's formula: every other output is a previous-value
    /// identifier and only outputs above it are current identifiers. With null, the loop never
    /// breaks, so all outputs are added both ways. The caller owns and disposes the returned
    /// context; on failure, a partly built context is disposed and an invalid context is returned.
    /// </summary>
    public VerificationContext CreateFormulaVerificationContext(ExpressionOutput output) {
      VerificationContext context = null;
      try {
        context = new VerificationContext();
        InitContextInputIdentifiers(context);
        // Add output prev variable
        foreach (ExpressionOutput supportOutput in outputs) {
          if (!ReferenceEquals(supportOutput, output)) {
            context.AddOutputPrevIdentifier(supportOutput.AliasOrName, supportOutput.Type.GetTypeName());
          }
        }
        // Verify
        foreach (ExpressionOutput supportOutput in outputs) {
          if (ReferenceEquals(supportOutput, output)) break;
          context.AddOutputIdentifier(supportOutput.AliasOrName, supportOutput.Type.GetTypeName());
        }
        // Return new context
        return context;
      } catch (Exception) {
        if (context != null) context.Dispose();
        return VerificationContext.CreateInvalidContext();
      }
    }

    public void PopulateVerificationContext(VerificationContext context, IEnumerable<ILabelablePort> labels) {
      // Only labelled sources whose outputs all have a valid, non-generic type are offered.
      List<ILabelablePort> validNamedPorts = labels.Where(ds => ds.HasLabel && ds.GetOutputs().All(o => !o.DataType.IsGeneric && o.DataType.IsValid)).ToList();
      // Labels already bound through a connected internal input are collected here;
      // InitContextInputIdentifiers has already registered those under their alias.
      List<ILabelablePort> usedPortsWithLabels = inputs.Where(input => input.IsInternal)
        .Select(input => Instance.FindInput(input))
        .Where(input => input != null && input.IsConnected)
        .Select(input => input.Connection.SourcePort.GetLabelSource())
        .Where(label => label.HasLabel)
        .ToList();
      foreach (ILabelablePort validSource in validNamedPorts) {
        // A source label is added as an input identifier only if it is not bound through an
        // internal input and no output alias or name, or user input alias or name, matches it
        // ignoring case.
        if (!usedPortsWithLabels.Contains(validSource) &
          !outputs.Any(i => string.Equals(i.AliasOrName, validSource.DataSourceLabel, StringComparison.OrdinalIgnoreCase)) &
          !inputs.Where(i => !i.IsInternal).Any(i => string.Equals(i.AliasOrName, validSource.DataSourceLabel, StringComparison.OrdinalIgnoreCase))
          ) {
          context.AddInputIdentifier(validSource.DataSourceLabel, validSource.GetPortType().GetTypeName());
        }
      }
    }

    public VerificationContext CreateFormulaVerificationContext() {
      return CreateFormulaVerificationContext(null);
    }
    #endregion

    #region Events handling

    /// <summary>
    /// For each verified output that uses the renamed global, a rename with a new, different name
    /// rewrites the formula unless an undo is in progress. Outputs that are unverified or invalid
    /// and contain "::" also count as changed. Any change invalidates verification and marks the
    /// parent macro as affected.
    /// </summary>
    internal void OnGlobalParameterModified(string prevName, string newName = null) {
      bool hasChanges = false;
      // Scan outputs for globals replacement
      foreach (ExpressionOutput output in outputs) {
        if (output.HasVerification) {
          if (output.VerificationResults.GlobalUsePoints.Any(p => p.Name == prevName)) {
            hasChanges = true;
            if (!string.IsNullOrEmpty(newName) && (prevName != newName)) {
              if (ChangeService == null || ChangeService.UndoEngine == null || !ChangeService.UndoEngine.UndoInProgress) {
                // We need to replace it in formull too, do it
                IList<VariableUsePoint> uses = output.VerificationResults.GlobalUsePoints;
                string text = output.Formula;
                // Use points are replaced from last to first so earlier Start and End offsets stay
                // valid. Example: renaming g to gain in "g + g" (uses 0..1 and 4..5) gives "g +
                // gain", then "gain + gain".
                for (int i = uses.Count - 1; i >= 0; --i) {
                  if (uses[i].Name == prevName) {
                    text = text.Substring(0, uses[i].Start) + newName + text.Substring(uses[i].End);
                  }
                }
                output.Formula = text;
              }
            }
          }
        }
        if (!output.HasVerification || !output.VerificationResults.IsValid) {
          if (output.Formula.Contains("::")) {
            hasChanges = true;
          }
        }
      }

      if (hasChanges) {
        InvalidateVerification();
        if (ChangeService != null) {
          ChangeService.AddAffectedMacro(instance.ParentMacro);
        }
      }
    }
    #endregion

    #region Cloning

    /// <summary>
    /// Inputs and outputs are cloned with the clone as their parent. The cached filter type is
    /// copied so the clone does not re-verify; suspension and diagnostics state start fresh.
    /// </summary>
    public override CustomFilterType Clone(FilterInstance newInstance) {
      ExpressionRepoItem clone = new ExpressionRepoItem();
      clone.instance = newInstance;
      clone.inputs.AddRange(inputs.Select(delegate (ExpressionInput input) { return input.Clone(clone); }));
      clone.outputs.AddRange(outputs.Select(delegate (ExpressionOutput output) { return output.Clone(clone); }));

      // Clone already verified state
      clone.currentFilterType = currentFilterType;
      return clone;
    }

    /// <summary>
    /// The parent instance can be set only once; setting the same instance again is allowed.
    /// </summary>
    internal void SetParentInstance(FilterInstance instance) {
      if (this.instance != null && this.instance != instance) {
        throw new InvalidOperationException("Attempt was made to set the expressions repo item " +
          "parent on an item with parent instance already set.");
      }
      this.instance = instance;
    }

    #endregion

    /// <summary>
    /// Ports are added straight to the lists, bypassing resync and undo. The cached type is cleared
    /// so the first FilterType read verifies the loaded formulas.
    /// </summary>
    internal static ExpressionRepoItem FromGarmetra(Garmetra.Struct desc) {
      List dataInputs = desc["Inputs"].asList();
      List dataOutputs = desc["Outputs"].asList();
      ExpressionRepoItem item = new ExpressionRepoItem();

      item.currentFilterType = null;
      for (int i = 0; i < dataInputs.Count; ++i) {
        item.inputs.Add(ExpressionInput.FromGarmetra(item, dataInputs[i].asStruct()));
      }
      for (int i = 0; i < dataOutputs.Count; ++i) {
        ExpressionOutput output = ExpressionOutput.FromGarmetra(item, dataOutputs[i].asStruct());
        item.outputs.Add(output);
      }
      return item;
    }

    /// <summary>
    /// Ports whose type has the old core type get that core replaced, keeping the rest of their
    /// type.
    /// </summary>
    protected internal override void ChangeUserType(PinDataType oldType, PinDataType newType) {
      InvalidateVerification();
      foreach (ExpressionInput input in inputs) {
        if (oldType.Equals(input.Type, PinDataType.TypeEquality.CoreTypeEquality)) {
          input.Type = input.Type.ReplaceCoreType(newType);
        }
      }
      foreach (ExpressionOutput output in outputs) {
        if (oldType.Equals(output.Type, PinDataType.TypeEquality.CoreTypeEquality)) {
          output.Type = output.Type.ReplaceCoreType(newType);
        }
      }
    }

    /// <summary>
    /// Performs upgrading expression inputs and outputs to labels
    /// </summary>
    public void PerformLabelsUpdate() {
      // Needs an instance because output labels are read from the instance's outputs.
      if (instance == null) {
        throw new InvalidOperationException("Unable to upgrade non-instantiated formula block.");
      }
      Dictionary<string, string> labelUpgrade = null;

      // Inputs without an alias whose name matches InternalInputNameRegex take the regex's "label"
      // group as alias, and their old name is mapped to that label.
      foreach (var input in inputs) {
        if (string.IsNullOrEmpty(input.Alias)) {
          Match match = ExpressionInput.InternalInputNameRegex.Match(input.Name);
          if (match.Success) {
            string label = match.Groups["label"].Value;
            if (labelUpgrade == null) { labelUpgrade = new Dictionary<string, string>(); }
            labelUpgrade.Add(input.Name, label);
            input.Alias = label;
          }
        }
      }
      // Each output's instance label is compared with its alias. An empty label maps the alias
      // back to the name, a missing alias maps the name to the label, and otherwise the alias is
      // mapped to the label; the alias then becomes the label.
      foreach (var output in outputs) {
        string label = instance.FindOutput(output).DataSourceLabel;
        if (!string.IsNullOrEmpty(label) && label != output.Name || label != output.Alias) {
          if (labelUpgrade == null) { labelUpgrade = new Dictionary<string, string>(); }
          if (string.IsNullOrEmpty(label)) {
            if (!string.IsNullOrEmpty(output.Alias)) {
              labelUpgrade.Add(output.Alias, output.Name);
            }
          } else if (string.IsNullOrEmpty(output.Alias)) {
            labelUpgrade.Add(output.Name, label);
          } else {
            labelUpgrade.Add(output.Alias, label);
          }
          output.Alias = label;
        }
      }

      // With no name mappings, formulas are left untouched.
      if (labelUpgrade == null || labelUpgrade.Count == 0) return;

      SuspendInterfaceAutomation();
      try {

        // This context is keyed by port names rather than aliases, matching the identifiers the
        // formulas held before the upgrade.
        using (VerificationContext context = new VerificationContext()) {
          foreach (var input in inputs) {
            context.AddInputIdentifier(input.Name, input.Type.GetTypeName());
          }
          foreach (var output in outputs) {
            context.AddOutputPrevIdentifier(output.Name, output.Type.GetTypeName());
          }
          foreach (var output in outputs) {
            string expression = output.Formula;
            VerificationResults results = context.VerifyFormula(output.Name, expression, output.Type.GetTypeName());
            // A valid formula is rewritten at its reported variable use points, last to first, so
            // earlier offsets stay correct. An invalid formula falls back to the lexical
            // ReplaceVariableName pass for every mapping.
            if (results.IsValid) {
              // We can use context to upgrade formulas
              for (int i = results.VariableUsePoints.Count - 1; i >= 0; --i) {
                VariableUsePoint variableUsePoint = results.VariableUsePoints[i];
                string label;
                if (labelUpgrade.TryGetValue(variableUsePoint.Name, out label)) {
                  expression = expression.Substring(0, variableUsePoint.Start) + label + expression.Substring(variableUsePoint.End);
                }
              }
            } else {
              // Do upgrade handling
              foreach (var labelPair in labelUpgrade) {
                expression = ReplaceVariableName(expression, labelPair.Key, labelPair.Value);
              }
            }
            output.Formula = expression;
            // Added after processing, so later outputs see this one as a current identifier, as in
            // VerifyFormulas.
            context.AddOutputIdentifier(output.Name, output.Type.GetTypeName());
          }
        }
      } catch {
      }

      // Pending resync requests are not replayed; an exception in the rewrite is swallowed but
      // still reaches this line.
      ResumeInterfaceAutomation(consumePendingResyncRequests: false);
    }

    /// <summary>
    /// Scans identifiers (a letter or underscore, then letters, digits or underscores) and replaces
    /// those equal to oldName ignoring case. Quoted text in single or double quotes is skipped,
    /// with a backslash escaping the next character. Example: "a + 'a' + ab" with a to x gives "x +
    /// 'a' + ab".
    /// </summary>
    private static string ReplaceVariableName(string text, string oldName, string newName) {
      for (int i = 0; i < text.Length; ) {
        char c = text[i];
        if (c == '"' || c == '\'') {
          while ((i = i + 1) < text.Length) {
            if (text[i] == '\\') ++i;
            else if (text[i] == c) {
              ++i;
              break;
            }
          }
          continue;
        }
        if (char.IsLetter(c) || c == '_') {
          int start = i++;
          for (; i < text.Length; ++i) {
            if (!char.IsLetterOrDigit(text, i) && text[i] != '_') {
              break;
            }
          }
          if (String.Equals(text.Substring(start, i - start), oldName, StringComparison.InvariantCultureIgnoreCase)) {
            text = text.Substring(0, start) + newName + text.Substring(i);
            // Scanning resumes after the inserted name, so a newName that contains oldName is not
            // replaced again.
            i = start + newName.Length;
          }
        } else {
          ++i;
        }
      }
      return text;
    }

    // Pubilc interface

    public override Struct ToGarmetra() {
      // Mirror of FromGarmetra: inputs and outputs are written in list order into the "Inputs" and
      // "Outputs" lists.
      Struct str = Garmetra.Type.Env.NewData(GarmetraTypeName).asStruct();
      List garmetraInputs = str["Inputs"].asList();
      List garmetraOutputs = str["Outputs"].asList();
      foreach (ExpressionInput input in inputs) {
        garmetraInputs.Add(input.ToGarmetra());
      }
      foreach (ExpressionOutput output in outputs) {
        garmetraOutputs.Add(output.ToGarmetra());
      }
      return str;
    }

    static Image icon16;
    static Image icon48;

    /// <summary>
    /// Sets the reserved port names and loads both icons once for all instances.
    /// </summary>
    static ExpressionRepoItem() {
      reservedPortNames = new string[] {
        "e", "pi", "inf", "true", "false", "nil",
        "integer", "real", "and", "or", "xor", "not", "div", "mod",
        "prev", "if", "then", "else"
      };
      icon16 = LoadFilterIcon("formula_16.png");
      icon48 = LoadFilterIcon("formula_48.png");
    }

    public override string Name {
      get { return "Formula"; }
    }

    public override bool CanRerun {
      get {
        // Reading FilterType may run verification, so this property can trigger VerifyFormulas.
        return FilterType == FilterType.PureFunction;
      }
    }

    public override FilterType FilterType {
      get {
        // Verification runs lazily; if it still leaves no value, PureFunction is reported.
        if (!currentFilterType.HasValue) VerifyFormulas();
        return currentFilterType ?? FilterType.PureFunction;
      }
    }

    public override FilterKind FilterKind {
      get { return FilterKind.ExpressionsFilter; }
    }

    public override Image Icon16 { get { return icon16; } }

    public override Image Icon48 { get { return icon48; } }

    protected override IList<IRepoInput> InternalGetInputs() {
      return ListExtension<IRepoInput>.CastAsReadOnly(inputs);
    }

    protected override IList<IRepoOutput> InternalGetOutputs() {
      return ListExtension<IRepoOutput>.CastAsReadOnly(outputs);
    }

    /// <summary>
    /// Needs an instance; finds the matching instance in the cloned model and returns its
    /// definition.
    /// </summary>
    public ExpressionRepoItem FindSibling(ProgramModel clonedModel) {
      if (Instance == null) {
        throw new InvalidOperationException("Unable to find model sibling of not instances expression block definition.");
      }
      return (ExpressionRepoItem)(Instance.FindSibling(clonedModel)).FilterType;
    }

    public ProgramModel ParentProgram {
      get { return instance?.ParentProgram; }
    }

    /// <summary>
    /// Change flags requested while resync was suspended are ORed here; ResyncInterface resets them
    /// to None when it runs.
    /// </summary>
    InterfaceChanges pendingSyncChanges;

    /// <summary>
    /// Nesting depth of suspensions; automation is suspended while it is above zero.
    /// </summary>
    int interfaceSuspensionCounter;

    public void SuspendInterfaceAutomation() {
      ++interfaceSuspensionCounter;
    }

    /// <summary>
    /// Extra resumes at zero are ignored. When the last suspension ends and
    /// consumePendingResyncRequests is true, the accumulated flags are replayed in one
    /// ResyncInterface call.
    /// </summary>
    public void ResumeInterfaceAutomation(bool consumePendingResyncRequests) {
      if (interfaceSuspensionCounter > 0) {
        --interfaceSuspensionCounter;
        if (interfaceSuspensionCounter == 0 & consumePendingResyncRequests) {
          ResyncInterface(pendingSyncChanges);
        }
      }
    }

    private bool IsInterfaceAutomationSuspended {
      get { return interfaceSuspensionCounter > 0; }
    }

    // Interface synchronization diagnostics

    InterfaceSynchronizationDiagnostics synchronizationDiagnostics;

    public bool IsSynchronizationDiagnosticsRegistered {
      get { return synchronizationDiagnostics != null; }
    }

    public InterfaceSynchronizationDiagnostics SynchronizationDiagnostics {
      get { return synchronizationDiagnostics; }
    }

    /// <summary>
    /// When diagnostics are registered, ResyncInterface adds its duration and counts type-deduction
    /// passes in them.
    /// </summary>
    public void RegisterSynchronizationDiagnostics(InterfaceSynchronizationDiagnostics synchronizationDiagnostics) {
      this.synchronizationDiagnostics = synchronizationDiagnostics;
    }

    public InterfaceSynchronizationDiagnostics RegisterNewSynchronizationDiagnostics() {
      RegisterSynchronizationDiagnostics(new InterfaceSynchronizationDiagnostics());
      return synchronizationDiagnostics;
    }

    public void UnregisterSynchronizationDiagnostics() {
      synchronizationDiagnostics = null;
    }

    /// <summary>
    /// Runs only with an instance. While suspended, or while the parent macro is cloning, the
    /// requested flags are queued instead. Each numbered step runs only when allowedChanges has its
    /// flag; steps 3 and 5 work on the context and data sources set up between steps 2 and 3.
    /// </summary>
    public override void ResyncInterface(InterfaceChanges allowedChanges) {
      if (Instance == null) {
        return;
      }
      if (IsInterfaceAutomationSuspended || Instance.ParentMacro.IsCloning) {
        pendingSyncChanges |= allowedChanges;
        return;

      }
      Stopwatch timer = null;
      if (synchronizationDiagnostics != null) {
        timer = new Stopwatch();
        timer.Start();
      }

      bool hasChanges = false;
      VerificationContext context = null;

      // Snapshot pairing each internal input with its instance input and the labelled source it is
      // connected to; DataSource is null when the input is unconnected or its source has no label.
      var internalInputs = inputs.Where(input => input.IsInternal)
       .Select(input => new { InstanceInput = Instance.FindInput(input), ExpressionInput = input })
       .Select(input => new {
         input.InstanceInput,
         input.ExpressionInput,
         DataSource = (input.InstanceInput != null && input.InstanceInput.IsConnected && input.InstanceInput.Connection.SourcePort.HasLabel(out ILabelablePort label)) ? label : null
       })
       .Where(input => input.ExpressionInput != null)
       .ToList();

      // Nested AddInput and Remove calls would re-enter ResyncInterface. Suspending here queues
      // them, and the flags are not replayed on resume.
      if (ChangeService != null) ChangeService.Suspend();
      SuspendInterfaceAutomation();
      try {
        pendingSyncChanges = InterfaceChanges.None;
        #region 1. Synchronize inputs (check for label upgrades)
        if (allowedChanges.HasFlag(InterfaceChanges.ModifyInputs)) {
          // Take(0) yields an empty list of the same anonymous element type.
          var toRemove = internalInputs.Take(0).ToList();
          foreach (var internalInput in internalInputs.Where(input => input.DataSource != null)) {
            // When the source label differs from the alias, an input already named after the label
            // makes this one redundant, and it is queued for removal. Otherwise verified formulas
            // are rewritten from the old alias to the label, last use point first. Example: alias
            // speed and label velocity turn "speed*2" into "velocity*2", and the input is renamed
            // in__velocity__.
            if (internalInput.ExpressionInput.Alias != internalInput.DataSource.DataSourceLabel && internalInput.DataSource.HasLabel) {
              if (inputs.Any(input => string.Equals(input.Name, internalInput.DataSource.DataSourceLabel))) {
                // Remove old port - we're about to add a new one
                toRemove.Add(internalInput);
                hasChanges = true;
                continue;
              }
              // Handle changing label
              foreach (var output in Outputs) {
                if (output.HasVerification) {
                  string formula = output.Formula;
                  foreach (var use in output.VerificationResults.VariableUsePoints.ToList().Reverse<VariableUsePoint>()) {
                    if (use.Name == internalInput.ExpressionInput.Alias) {
                      formula = formula.Substring(0, use.Start) + internalInput.DataSource.DataSourceLabel + formula.Substring(use.End);
                    }
                  }
                  output.Formula = formula;
                }
              }
              internalInput.ExpressionInput.Alias = internalInput.DataSource.DataSourceLabel;
              internalInput.ExpressionInput.Name = "in__" + internalInput.ExpressionInput.Alias + "__";
            }

            // Step 1 is the only place that sets hasChanges; it is set for every internal input
            // with a labelled source, and the type is copied from the source.
            hasChanges = true;
            PinDataType type = internalInput.DataSource.GetPortType();
            if (type != internalInput.ExpressionInput.Type) {
              internalInput.ExpressionInput.Type = type;
              hasChanges = true;
            }
          }
          // Removal happens after the loop because the loop enumerates internalInputs.
          foreach (var input in toRemove) {
            input.ExpressionInput.Remove();
            internalInputs.Remove(input);
          }
        }
        #endregion

        #region 2. Remove deprecated inputs
        if (allowedChanges.HasFlag(InterfaceChanges.RemoveInputs)) {
          // Internal inputs lose their port when they have no labelled source or when a user
          // input's name matches their label ignoring case.
          foreach (var input in internalInputs.Where(internalInput => internalInput.DataSource == null || inputs.Any(i => !i.IsInternal && string.Equals(i.Name, internalInput.DataSource.DataSourceLabel, StringComparison.OrdinalIgnoreCase))).ToList()) {
            input.ExpressionInput.Remove();
            internalInputs.Remove(input);
          }
        }
        #endregion
        // Initialize verification context
        context = new VerificationContext();
        InitContextInputIdentifiers(context);
        IEnumerable<ILabelablePort> availableDataSources = Instance.ParentMacro.GetAvailableDataSources(Instance);
        PopulateVerificationContext(context, availableDataSources);

        HashSet<ILabelablePort> usedSources = new HashSet<ILabelablePort>();
        #region 3. Resolve formulas
        // Cache array of outputs
        List<ExpressionOutput> resolvedOutputs = Outputs.ToList<ExpressionOutput>();
        bool typeUpdateAllowed = true;
        bool reverseOutputOrder = true;

        // Outputs with a valid type are declared as previous-value identifiers before any formula
        // is checked.
        foreach (ExpressionOutput output in Outputs.Where(o => o.Type.IsValid)) {
          // Add previous output identifier
          context.AddOutputPrevIdentifier(output.AliasOrName, output.Type.GetTypeName());
        }

        // Each pass verifies the outputs still unresolved. An explicit type, or an adopted or
        // rejected inferred type, takes an output out of the next pass. Another pass runs only if
        // this one adopted a changed output type. Example: two untyped outputs are visited [a, b],
        // then the remaining ones in reverse, then forward again.
        while (resolvedOutputs.Any() & typeUpdateAllowed) {
          // Dump solved outputs into new collection
          var resolvingOutputs = new List<ExpressionOutput>(resolvedOutputs);
          typeUpdateAllowed = false;
          // Iterate over resolved formulas
          foreach (ExpressionOutput output in resolvedOutputs) {
            // Verify
            VerificationResults results = context.VerifyFormula(output.Formula);

            bool currentOutputWasValid = false;

            if (output.HasExplicitType) {
              output.HasConsistentType = true;
              resolvingOutputs.Remove(output);
            } else if (!string.IsNullOrEmpty(results.ResultType) && results.ResultType != "Null") {
              PinDataType newType = new PinDataType(results.ResultType);
              output.HasConsistentType = true;
              if (output.Type != newType) {
                if (allowedChanges.HasFlag(InterfaceChanges.UpdateOutputType)) {
                  output.Type = newType;
                  typeUpdateAllowed = true;
                } else {
                  output.HasConsistentType = false;
                }
                resolvingOutputs.Remove(output);
              }
              currentOutputWasValid = true;
            } else if (allowedChanges.HasFlag(InterfaceChanges.DropOutputType)) {
              output.Type = PinDataType.UnknownType;
              output.HasConsistentType = false;
            } else if (output.Type.IsValid) {
              output.HasConsistentType = false;
              resolvingOutputs.Remove(output);
            }

            // Create connected input ports for variables
            foreach (VariableUsePoint usePoint in results.VariableUsePoints) {

              // Skip if input already exists (maybe with another alias)
              bool hasInput = inputs.Where(i => !i.IsInternal)
                .Any(i => string.Equals(i.AliasOrName, usePoint.Name, StringComparison.OrdinalIgnoreCase));
              if (hasInput) continue;
              
              ILabelablePort dataSource = availableDataSources.FirstOrDefault(s => s.DataSourceLabel == usePoint.Name);
              if(dataSource != null) {
                usedSources.Add(dataSource);
              }
            }

            // Form context entries
            if (output.Type.IsValid) {
              if (currentOutputWasValid) {
                context.AddOutputPrevIdentifier(output.AliasOrName, output.Type.GetTypeName());
              }
              context.AddOutputIdentifier(output.AliasOrName, output.Type.GetTypeName());
            }
          }
          // Swap contents of collections
          if (reverseOutputOrder) {
            resolvedOutputs = resolvingOutputs.ToList().AsEnumerable().Reverse<ExpressionOutput>().ToList();
          } else {
            resolvedOutputs = resolvingOutputs;
          }
          reverseOutputOrder = !reverseOutputOrder;

          // Update diagnostics
          if (synchronizationDiagnostics != null) {
            ++synchronizationDiagnostics.DeductionIterationCount;
          }
        }
        #endregion

        #region 4. Make removal of input data sources, that are not used anymore
        if (allowedChanges.HasFlag(InterfaceChanges.RemoveInputs)) {

          // Step 2 runs under the same flag and has already dropped entries without a source, so
          // DataSource is set here. A port whose source outputs are all valid is removed;
          // otherwise it keeps the port but loses its alias.
          foreach (var input in internalInputs.Where(input => !usedSources.Contains(input.DataSource)).ToList()) {
            if (input.DataSource.GetOutputs().All(o => o.IsValid)) {
              input.ExpressionInput.Remove();
            } else {
              // Remove alias, but keep port
              input.ExpressionInput.Alias = null;
            }
          }
        }
        #endregion

        #region 5. Create new data sources
        if (allowedChanges.HasFlag(InterfaceChanges.AddInputs)) {
          // For each used source with no bound internal input, an existing internal input with the
          // matching alias or name "in__label__" is reused, or a new internal input is added. The
          // source's first output, in its variant for this section, is then connected to it.
          var enumAddressableSources = usedSources.Where(s => !internalInputs.Any(input => input.DataSource == s)).ToList();
          foreach (var source in enumAddressableSources) {
            string internalInputName = "in__" + source.DataSourceLabel + "__";
            ExpressionInput expressionInput = internalInputs
              .Where(input => input.ExpressionInput.Alias == source.DataSourceLabel || input.ExpressionInput.Name == internalInputName)
              .Select(input => input.ExpressionInput)
              .FirstOrDefault();
            if (expressionInput == null) {
              // create new input
              expressionInput = AddInput(internalInputName, source.GetPortType(), true, source.DataSourceLabel);
            }
            FilterInstanceInput instanceInput = Instance.FindInput(expressionInput);
            if (instanceInput != null) {
              OutputPort sourcePort = Connection.FindOutputVariant(source.GetOutputs().First(), Instance.ParentSection);
              ParentProgram.ConnectPorts(sourcePort, instanceInput);
            }
          }
        }
        #endregion
      } finally {
        // Cleanup runs even on failure. Queued resync requests are dropped, and hasChanges
        // invalidates verification and marks the parent macro as affected.
        if (context != null) context.Dispose();

        if (ChangeService != null) ChangeService.Resume();
        ResumeInterfaceAutomation(consumePendingResyncRequests: false);
        if (hasChanges) {
          InvalidateVerification();
          if (ChangeService != null) {
            ChangeService.AddAffectedMacro(Instance.ParentMacro);
          }
        }
        if (synchronizationDiagnostics != null) {
          // The timer exists whenever diagnostics are set, since both are checked at the start of
          // the method.
          timer.Stop();
          synchronizationDiagnostics.Duration += timer.Elapsed;
        }
      }
    }
  }
}

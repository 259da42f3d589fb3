/*
 * Models one output port of a filter instance. It ties a repository output definition to the
 * port's current data type, visibility, label, identifier, value limits and attribute collection.
 * The data type comes from the repository type, concretized with the parent's type parameter and
 * expanded by the instance mode; ResyncPinType and RefreshPortType recompute it when those inputs
 * change. State changes run inside change-service transactions and are mirrored into the attribute
 * collection, which is the serialized form. PrepareForExecution binds the port to an executor
 * output index, which LockDataStream then uses to reach the running instance's data.
 */
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program.Problems;
using WelreVio.Repository;

namespace WelreVio.Program {
	public partial class FilterInstanceOutput : OutputPort, IHideablePort, IFilterInstancePort, IPortAttributesContainer, ILabelablePort {
		/// <summary>
		/// Name of the Garmetra struct type that ToGarmetra builds, with the fields Name, LValue
		/// and Property.
		/// </summary>
		public const string GarmetraTypeName = "OutputArg";

		IRepoOutput pinType;
		FilterInstance parent;
		string name;
		PinDataType currentDataType = null;
		bool isHidden;
		bool dropWhenDisconnected = false;
		/// <summary>
		/// Index of this output in the executor instance; -1 means the port is not bound, and
		/// LockDataStream then returns an empty stream.
		/// </summary>
		int executorPortIndex = -1;
		/// <summary>
		/// Executor-side type of the output, resolved lazily by LockDataStream and dropped whenever
		/// execution state is reset or re-prepared.
		/// </summary>
		Garmetra.Type executorPortType;
		string dataSourceLabel;
		/// <summary>
		/// Variable name used for this output in the generated program; empty means it has none.
		/// </summary>
		string identifier;
		AttributeCollection attributes;

		/// <summary>
		/// Both arguments are required; a null parent or repository output throws
		/// ArgumentException. The data type is resolved at once from the parent's current instance
		/// mode.
		/// </summary>
		internal FilterInstanceOutput(FilterInstance parent, IRepoOutput type) {
			if(parent == null || type == null)
				throw new ArgumentException();
			this.parent = parent;
			this.pinType = type;
			this.name = type.Name;
			this.currentDataType = FindOutputDataType(parent.InstanceMode);
			this.identifier = string.Empty;
			InitAttributes();
		}

		/// <summary>
		/// Copy used by CloneDeep. The repository output is swapped for its counterpart in the new
		/// parent's filter type. Executor binding is not copied because it belongs to the stencil's
		/// running instance. Connections are not copied either.
		/// </summary>
		FilterInstanceOutput(FilterInstanceOutput stencil, FilterInstance parentFilterInstance)
			: base(stencil) {
			this.pinType = (IRepoOutput)stencil.pinType.GetCounterpartInOtherRepoItem(parentFilterInstance.FilterType);
			this.parent = parentFilterInstance;
			this.name = stencil.name;
			this.currentDataType = stencil.currentDataType;
			this.isHidden = stencil.isHidden;
			this.dropWhenDisconnected = stencil.dropWhenDisconnected;
			this.identifier = stencil.identifier;
			this.executorPortIndex = -1;
			this.executorPortType = null;
			this.dataSourceLabel = stencil.dataSourceLabel;
			InitAttributes();
		}

		/// <summary>
		/// Returns false and changes nothing when the repository output, the resolved type and the
		/// name are all unchanged. Otherwise it adopts the new definition and returns true.
		/// </summary>
		internal bool ResyncPinType(IRepoOutput newPinType) {
			if(newPinType == pinType && currentDataType == FindOutputDataType(parent.InstanceMode) && name == newPinType.Name)
				return false;

			// Limits are cleared only when the type resolved from the new repository output differs
			// from the current resolved type. The limit text was written for the old type and may
			// not apply to the new one.
			if(currentDataType != FindOutputDataType(newPinType, parent.TypeParam, parent.InstanceMode)) {
				this.Limit = null;
				this.ElementLimit = null;
			}

			pinType = newPinType;
			// Cleared rather than recomputed, so DataType reports UnknownType and IsValid ignores
			// the type until RefreshPortType resolves it again.
			currentDataType = null;
			if(newPinType.IsValid)
				this.DropWhenDisconnected = false;
			this.name = newPinType.Name;
			attributes.OwnerName = name;
			return true;
		}

		internal Garmetra.Struct ToGarmetra() {
			Garmetra.Struct ret = new Garmetra.Struct(Garmetra.Type.Env.GetType(GarmetraTypeName));
			ret["Name"].asString().Value = PropertyBaseName;
			// An empty identifier is written as "Nil", the same value SetIdentifier turns back
			// into an empty identifier when reading.
			ret["LValue"].asString().Value = string.IsNullOrEmpty(identifier) ? "Nil" : identifier;
			ret["Property"].asString().Value = this.Property.ToString();
			return ret;
		}

		public override string Name {
			get { return name; }
		}

		/// <summary>
		/// Designates full port name. Full port name for main output consists only of the base output name.
		/// </summary>
		public override PortPropertyName Property {
			get { return pinType.Property; }
		}

		/// <summary>
		/// Returns a name of the properties group for the output this port refers to. If this port structure consists of multi elements designation, then only the first one is output.
		/// </summary>
		public string PropertyBaseName {
			get { return pinType.GetPropertyBasePortName(); }
		}

		public override string ShortLocationDescription {
			get {
				return string.Format("{0}.{1}", this.ParentDescription.ShortLocationDescription, this.Name);
			}
		}

		public override string FullLocationDescription {
			get {
				return string.Format("{0}.{1}", this.ParentDescription.FullLocationDescription, this.Name);
			}
		}

		public override IDescribedItem ParentDescription {
			get { return this.parent; }
		}

		public override string ItemType {
			get { return Translator.Tr("Filter instance output"); }
		}

		public override bool IsValid {
			get {
				// A port with no resolved type yet is judged only by its repository definition.
				return (currentDataType != null ? currentDataType.IsValid : true) && pinType.IsValid;
			}
		}

		public override IProgramProblem GetProblemDescription() {
			if(this.IsValid)
				throw new ApplicationException("Valid object can't return the problem description.");
			return new InvalidPortDescription(this);
		}

		/// <summary>
		/// Decides whether an output counts as unused for the Info-level issue. Being checked,
		/// monitored or connected always means used. For a non-virtual port, any used virtual
		/// sub-port, or any sub-port whose unused-port issue the user chose to ignore, also means
		/// used. Expression outputs are used if a later expression in the same parent refers to
		/// their alias or name. A plain virtual property port counts as unused only when its base
		/// output does not list it among the ports expanded by default.
		/// </summary>
		bool IsOutputUnused() {
			if(IsChecked || IsMonitored || IsConnected)
				return false;
			if(!IsVirtual) {
				foreach(FilterInstanceOutput virtPort in parent.Outputs.Where(p => p.IsVirtual && p.PropertyBaseName == this.Name)) {
					if(!virtPort.IsOutputUnused()) return false;
					var issues = virtPort.GetIssues(ProgramProblemLevel.Info.Single()).Where(i => i.IsIgnorableUnusedPortProblem()).ToList();
					if(issues.Any() && issues.Where(i => i.IsIgnored).Any()) return false;
				}
			}
			var expressionOutput = this.OutputType as WelreVio.Expressions.ExpressionOutput;
			// Expression can be used inside other expressions as a virtual property
			if(expressionOutput != null) {
				if(parent.Outputs.Where(p => p.IsVirtual && p.PropertyBaseName == Name && (p.IsConnected || p.IsChecked || p.IsMonitored || !p.IsOutputUnused())).Any())
					return false;
				// Only expressions after this one are searched, since SkipWhile stops at this
				// output and Skip(1) drops the output itself. For outputs A, B, C, output B is
				// looked for only in C.
				foreach(WelreVio.Expressions.ExpressionOutput expr in expressionOutput.Parent.Outputs.SkipWhile(o => o != expressionOutput).Skip(1)) {
					if(expr.IsUsingVariable(expressionOutput.AliasOrName))
						return false;
				}
				return true;
			} else if(IsVirtual && !IsStatisticsPort && !IsStatusPort) {
				FilterInstanceOutput parentOutput = ParentFilter.FindOutput(this.PropertyBaseName);
				if(parentOutput != null && parentOutput.OutputType.PortsExpandedByDefault != null)
					return !parentOutput.OutputType.PortsExpandedByDefault.Contains(Property.ToString());
			}
			return false;
		}

		/// <summary>
		/// Cheap yes/no counterpart of GetIssues. The checks must stay in step with it, so that a
		/// port reporting issues also yields at least one problem.
		/// </summary>
		public override bool HasIssues(ProgramProblemLevelCollection levels) {

			if(levels.Contains(ProgramProblemLevel.Error)) {
				if(!IsValid)
					return true;
				string reason;
				// A set label must pass DataSourceHelper.CanLabelPort; the reason text is only
				// used by GetIssues.
				if(HasLabel && !DataSourceHelper.CanLabelPort(this, DataSourceLabel, out reason))
					return true;
				var expressionOutput = this.OutputType as WelreVio.Expressions.ExpressionOutput;
				if(expressionOutput != null) {
					if(expressionOutput.VerificationResults != null) {
						if(!expressionOutput.IsFormulaValid)
							return true;
					}
					// Two outputs of the same expression filter with one name count as an error,
					// as explained in GetIssues.
					if(ParentFilter.Outputs.Where(o=>o != this && o.Name == this.Name).Any())
						return true;
				}
			}
			if(levels.Contains(ProgramProblemLevel.Info))
				if(IsOutputUnused())
					return true;

			return false;
		}

		public override IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels) {
			if(levels.Contains(ProgramProblemLevel.Error)) {
				var expressionOutput = this.OutputType as WelreVio.Expressions.ExpressionOutput;
				if(expressionOutput != null) {
					if(expressionOutput.VerificationResults != null) {
						// Verifier errors, when present, replace the generic invalid-port and
						// invalid-formula problems, so each error message appears once and no
						// vaguer problem is added.
						if(expressionOutput.VerificationResults.Errors.Count > 0) {
							foreach(var err in expressionOutput.VerificationResults.Errors) {
								yield return new InvalidFormulaProblem(this, err.Message);
							}
						} else {
							if(!IsValid) yield return GetProblemDescription();
							if(!expressionOutput.IsFormulaValid)
								yield return new InvalidFormulaProblem(this, Translator.Tr("Invalid formula description."));
						}
					}
					// Returned structure elements are referenced in expressions by their name, so multiple ReturnValue's outputs would be ambiguous and cause problems
					if(ParentFilter.Outputs.Where(o=>o != this && o.Name == this.Name).Any()) {
						yield return new ReusedOutputNameProblem(this);
					}
				} else {
					if(!IsValid)
						yield return GetProblemDescription();
				}
			
				string reason;
				if(HasLabel && !DataSourceHelper.CanLabelPort(this, DataSourceLabel, out reason)) {
					yield return new InvalidDataSourceLabelNameProblem(this, reason);
				}
			}
			if(levels.Contains(ProgramProblemLevel.Info)) {
				// One unused port can yield several problems, one for each of the expression,
				// virtual and label roles it has.
				if(IsOutputUnused()) {
					if(OutputType is WelreVio.Expressions.ExpressionOutput) yield return new ExpressionOutputNotUsed(this);
					if(IsVirtual) yield return new PropertyOutputNotUsed(this);
					if(HasLabel) yield return new DataSourceLabelNotUsed(this);
				}
			}
		}

		/// <summary>
		/// Returns true if this port is valid and described in the source repoItem.
		/// </summary>
		public bool IsDefinedInRepoItem {
			get {
				// False when the repository output is no longer among the filter type's outputs,
				// for example after the filter type was changed.
				return parent.FilterType.Outputs.Contains(pinType);
			}
		}

		public FilterInstance ParentFilter {
			get {
				return parent;
			}
		}

		public override Macrofilter ParentMacro {
			get { return this.ParentMacroSection.ParentMacro; }
		}

		public override ProgramModule ParentModule {
			get { return this.ParentMacro.ParentModule; }
		}

		public override MacrofilterVariant ParentMacroVariant {
			get { return this.ParentMacroSection.ParentVariant; }
		}

		public override MacrofilterVariantSection ParentMacroSection {
			get { return this.parent.ParentSection; }
		}

		public override ProgramModel ParentProgram {
			get { return this.parent.ParentProgram; }
		}

		public IRepoOutput OutputType {
			get { return this.pinType; }
		}

		/// <summary>
		/// Returns the identifier associated with this port. If the value is null or empty string this means that the instance data will be removed when no longer needed.
		/// </summary>
		public override string Identifier {
			get {
				return identifier;
			}
		}

		/// <summary>
		/// Gets the data type for this output or unknown type if no data type is currently available.
		/// It is recalculated when program instance mode is switched.
		/// </summary>
		public override PinDataType DataType {
			get {
				return currentDataType != null ? currentDataType : PinDataType.UnknownType;
			}
		}
		
		/// <summary>
		/// Returns the modifier part of the current type that lies beyond the declared repository
		/// type. The declared type is concretized with the type parameter in the same way as in
		/// FindOutputDataType, and its core modifier pattern is then trimmed from the front of the
		/// current type's pattern.
		/// </summary>
		public DataTypePattern GetEffectiveTypeModifier() {
			PinDataType output = OutputType.Type;

			if(output.IsGeneric && !this.ParentFilter.TypeParam.IsGeneric)
				output = output.Concretize(this.ParentFilter.TypeParam);

			return this.DataType.CoreModifierPattern.TrimStart(output.CoreModifierPattern);
		}

		public override string Tip {
			get { return pinType.Tip; }
		}

		/// <summary>
		/// Gets whether the port is hidden.
		/// </summary>
		public bool IsHidden {
			get { return isHidden; }
			// Setting the same value does nothing; any real change goes through OnIsHiddenChanged
			// with its transaction and notifications.
			set {
				if(isHidden == value)
					return;
				OnIsHiddenChanged(value);
			}
		}

		/// <summary>
		/// Output ports are never internal; writes are ignored.
		/// </summary>
		bool IHideablePort.IsInternal {
			get { return false; }
			set { }
		}

		public string DataSourceLabel {
			get {
				return dataSourceLabel;
			}
			// Assigning the current label again sends no notification.
			set {
				if(value != dataSourceLabel)
					this.InternalSetLabel(value);
			}
		}

		/// <summary>
		/// Hiding first disconnects the port, so a hidden output never keeps connections. When the
		/// repository gives a non-default hidden state, the choice is stored as an explicit hidden
		/// attribute; otherwise the plain hidden flag is set. The transaction groups the
		/// disconnects, the visibility change and the attribute change into one step.
		/// </summary>
		void OnIsHiddenChanged(bool newValue) {
			ChangeService.BeginTransaction();
			try {
				if(newValue)
					DisconnectAll();
				ChangeService.OnBeforePortVisibilityChanged(this);
				isHidden = newValue;
				ChangeService.OnPortVisibilityChanged(this);
				ChangeService.OnInstanceChanged(ParentFilter);

				if(OutputType.DefaultHiddenState != default(PortDefaultHiddenState))
					this.Attributes.SetExplicitHidden(newValue);
				else
					this.Attributes.IsHidden = newValue;
				this.ChangeService.OnFilterInstancePortAttributeChanged(this, AttributeType.HiddenPort);
			} finally {
				ChangeService.EndTransaction();
			}
		}

		/// <summary>
		/// The field and the LabelDataSource attribute are kept equal. Expression filters then
		/// refresh their labels, and listeners get the old label so they can update references to
		/// it.
		/// </summary>
		void InternalSetLabel(string value) {
			ParentProgram.ChangeService.BeginTransaction();
			try {
				var oldLabel = this.dataSourceLabel;
				dataSourceLabel = value;
				Attributes.LabelDataSource = value;
				var expressionsRepoItem = ParentFilter.FilterType as WelreVio.Expressions.ExpressionRepoItem;
				if(expressionsRepoItem != null)
					expressionsRepoItem.PerformLabelsUpdate();
				ParentProgram.ChangeService.OnPortLabelChanged(this, oldLabel);
				this.NotifyLabelChanged();
			} finally {
				ParentProgram.ChangeService.EndTransaction();
			}
		}

		/// <summary>
		/// Allows to check if a label has been assigned to this output.
		/// </summary>
		public bool HasLabel {
			get { return !String.IsNullOrEmpty(DataSourceLabel); }
		}

		/// <summary>
		/// Returns PortStreamRef.Empty if the parent has no executor instance, the port is not
		/// bound by PrepareForExecution, the instance id is negative, or the executor reports no
		/// type. The executor's type string is turned into a Garmetra type once and cached for
		/// later calls.
		/// </summary>
		public override PortStreamRef LockDataStream(int instanceId, int timeout) {
			IntPtr executorInstPtr = this.parent.ExecutorInstancePtr;
			if(executorInstPtr == IntPtr.Zero || executorPortIndex < 0 || instanceId < 0)
				return PortStreamRef.Empty;

			if(executorPortType == null) {
				string garmetraTypeStr = Executor.GetOutputType(this.parent.ExecutorInstancePtr, executorPortIndex);
				if(string.IsNullOrEmpty(garmetraTypeStr))
					return PortStreamRef.Empty;
				executorPortType = new PinDataType(garmetraTypeStr).ToGarmetraType();
			}

			return Executor.LockOutputStream(executorInstPtr, executorPortIndex, instanceId, executorPortType, timeout);
		}

		/// <summary>
		/// Virtual ports expose a property of a base output, such as an element of a returned
		/// structure; plain outputs have an empty property.
		/// </summary>
		public bool IsVirtual {
			get { return !pinType.Property.IsEmpty; }
		}

		public override bool IsDiagnostic {
			get { return pinType.IsDiagnostic; }
		}

		/// <summary>
		/// An invalid instance mode counts as not diagnostic.
		/// </summary>
		public override bool IsParentInDiagnosticMode {
			get {
				if(parent.InstanceMode.IsValid)
					return parent.InstanceMode.IsDiagnostic;
				else
					return false;
			}
		}

		/// <summary>
		/// An invalid instance mode counts as not disabled.
		/// </summary>
		public override bool IsParentDisabled {
			get {
				if(this.parent.InstanceMode.IsValid)
					return parent.InstanceMode.IsDisabled;
				else
					return false;
			}
		}

		/// <summary>
		/// Returns ConnectionMode.Invalid when nothing is imposed. A diagnostic port on a disabled
		/// parent yields the Diagnostic and Disabled flags together.
		/// </summary>
		protected internal override ConnectionMode ImposedConnectionMode {
			get {
				ConnectionMode.ModeFlags flags = ConnectionMode.ModeFlags.Normal;
				if(this.IsDiagnostic || IsParentInDiagnosticMode)
					flags |= ConnectionMode.ModeFlags.Diagnostic;
				if(this.IsParentDisabled)
					flags |= ConnectionMode.ModeFlags.Disabled;
				if(flags == ConnectionMode.ModeFlags.Normal)
					return ConnectionMode.Invalid;
				return new ConnectionMode(flags);
			}
		}

		/// <summary>
		/// When set, OnConnectionRemoved removes the port from its parent once its last connection
		/// is gone.
		/// </summary>
		internal bool DropWhenDisconnected {
			get {
				return dropWhenDisconnected;
			}
			set {
				dropWhenDisconnected = value;
			}
		}

		/// <summary>
		/// Gets the name for output. For outputs that have virtual properties expanded it performs "Out" prefix conversion.
		/// If such a name is not unique it prints full name.
		/// </summary>
		/// <returns>Unique name of output.</returns>
		public override string GetDisplayableName() {
			// Falls back to Name for invalid, non-virtual or generic ports, and when the base
			// output's type is missing, invalid or fails the type-setting check.
			if(!IsValid || !IsVirtual || DataType.IsGeneric) return Name;

			var baseProperty = this.ParentFilter.FindOutput(PropertyBaseName);
			if((DataType == null || (baseProperty == null || baseProperty.DataType == null))) return Name;
			if(!baseProperty.DataType.IsValid) return Name;
			if(!baseProperty.DataType.GetCoreType().ToGarmetraType().GetSetting((Garmetra.TypeSettings)8))
				return Name;
			
			string prefix = "out";
			// Any clash keeps the full Name. A clash is another port whose name without its "out"
			// or "diag" prefix equals this property, a port with the same property, or a visible
			// struct property of the same name on a non-virtual port. With no clash, property
			// "Width" is shown as "out.Width", or as "diag.Width" when the prefix was taken from a
			// diagnostic port.
			foreach(FilterInstanceOutput port in ParentFilter.Outputs) {
				if(port == this || port == baseProperty) continue;
				string outNameWithoutPrefix = port.Name;
				if(port.IsDiagnostic) {
					outNameWithoutPrefix = outNameWithoutPrefix.Substring("diag".Length);
					prefix = "diag";
				} else {
					outNameWithoutPrefix = outNameWithoutPrefix.Substring("out".Length);
					prefix = "out";
				}

				if(outNameWithoutPrefix == this.Property.ToString()) return Name;
				if(port.Property == this.Property) return Name;
				if(!port.IsVirtual) {
					var allProps = WelreVio.ProgramAnalysis.StructOutputAnalyzer.GetAllProperties(port);
					if(allProps.Where(p => !p.IsHidden).Where(p => p.Name.Equals(Property)).Any()) return Name;
				}
			}
			return prefix + "." + Property.ToString();
		}

		public override IUndoPortLocator CreatePortLocator() {
			return new UndoInstanceOutputLocator(this);
		}

		public bool IsUninstantiated {
			// True while both the declared output type and the filter's type parameter are
			// generic, so no concrete type can be derived.
			get { return OutputType.Type.IsGeneric && ParentFilter.TypeParam.IsGeneric; }
		}

		/// <summary>
		/// Null, whitespace and "Nil" all become the empty identifier. A non-empty value that is
		/// already used elsewhere in the macrofilter throws, and the old identifier stays in place.
		/// </summary>
		internal void SetIdentifier(string value) {
			if(value == null) value = string.Empty;
			value = value.Trim();
			if(value == "Nil") value = string.Empty;

			if(identifier != value) {

				if(value != string.Empty && parent.ParentMacro.IsIdentifierInUse(value))
					throw new InvalidOperationException(string.Format("Identifier \"{0}\" set for port \"{1}\" is already in use.", value, this.FullLocationDescription));

				identifier = value;
			}
		}

		public void EnsureHasIdentifier() {
			if(!string.IsNullOrEmpty(identifier))
				return;
			AssignNewUniqueIdentifier();
		}

		/// <summary>
		/// Draws GUIDs until one is free in the macrofilter. The "con_" prefix makes the name start
		/// with a letter even when the GUID starts with a digit, and dashes become underscores, so
		/// "3f2a-..." gives "con_3f2a_...". No uniqueness check is done against SetIdentifier
		/// callers beyond IsIdentifierInUse.
		/// </summary>
		public void AssignNewUniqueIdentifier() {
			string newIdentifier;
			do {
				// Garmetra variable name must match "[a-zA-Z_]+\w*" regexp
				newIdentifier = "con" + "_" + Guid.NewGuid().ToString().Replace('-', '_');
			} while(parent.ParentMacro.IsIdentifierInUse(newIdentifier));
			this.identifier = newIdentifier;
		}

		internal void ClearIdentifier() {
			identifier = string.Empty;
		}

		/// <summary>
		/// Looks the port up in the executor by its repository output name. If there is no executor
		/// instance or the name is unknown, the port is left unbound. The cached type is dropped so
		/// that LockDataStream asks the executor again.
		/// </summary>
		internal void PrepareForExecution() {
			IntPtr executorInstPtr = this.parent.ExecutorInstancePtr;
			if(executorInstPtr == IntPtr.Zero) {
				ResetExecutionState();
				return;
			}

			executorPortIndex = Executor.GetInstanceOutputIndex(executorInstPtr, pinType.Name);
			if(executorPortIndex < 0) {
				ResetExecutionState();
				return;
			}

			executorPortType = null;

		}

		public int ExecutorPortIndex {
			get { return executorPortIndex; }
		}

		internal void ResetExecutionState() {
			executorPortIndex = -1;
			executorPortType = null;
		}

		/// <summary>
		/// Clears the label so its listeners are told. Limits are cleared only when this single
		/// port goes away, not when the whole filter is removed. A port that is hidden by default
		/// is hidden again before removal.
		/// </summary>
		protected override void OnBeforePortRemoved() {
			base.OnBeforePortRemoved();
			DataSourceLabel = null;

			if(!ParentFilter.IsBeingRemoved) {
				this.Limit = null;
				this.ElementLimit = null;
			}

			if(!IsHidden && OutputType.DefaultHiddenState != default(PortDefaultHiddenState))
				IsHidden = true;
		}

		/// <summary>
		/// Concretizes a generic declared type with a non-generic type parameter, then expands it
		/// for the connection mode. Used both for the current type and, in ResyncPinType, for a
		/// candidate repository output.
		/// </summary>
		internal static PinDataType FindOutputDataType(IRepoOutput outputType, PinDataType typeParam, WelreVio.Program.ConnectionMode connectionMode) {
			PinDataType type = outputType.Type;
			if(type.IsGeneric && !typeParam.IsGeneric)
				type = type.Concretize(typeParam);
			return WelreVio.Program.ConnectionMode.ExpandDataType(type, connectionMode);
		}

		internal PinDataType FindOutputDataType(ConnectionMode parentMode) {
			return FilterInstanceOutput.FindOutputDataType(pinType, this.parent.TypeParam, parentMode);
		}

		protected override bool CheckConnectionWith(InputPort input, out string errorMessage) {
			errorMessage = string.Empty;
			return true;
		}

		/// <summary>
		/// Connecting makes the port visible by writing the field directly, without the disconnect
		/// and notifications of the IsHidden setter. It also makes sure the output has a variable
		/// name for the connection.
		/// </summary>
		protected override void OnConnectionAdded(Connection con) {
			base.OnConnectionAdded(con);
			if(IsHidden)
				isHidden = false;
			EnsureHasIdentifier();
		}

		protected override void OnConnectionRemoved(Connection con) {
			base.OnConnectionRemoved(con);

			if(!IsConnected && DropWhenDisconnected) {
				// We must be sure that this output will be re-attached on redo action. But only if undo is in progress or if undo is active but undo engine didn't trigger this action.
				if(ChangeService.IsUndoEngineActive || (ChangeService.UndoEngine != null && !ChangeService.UndoEngine.UndoInProgress)) {
					parent.RemoveOutput(this);
				}
			}
		}

		/// <summary>
		/// Does nothing when the recomputed type is unchanged. Limits are dropped only for an
		/// instance-mode switch and only on unchecked ports; other callers keep them.
		/// </summary>
		internal void RefreshPortType(bool instanceModeChange = false) {
			PinDataType newType = FindOutputDataType(parent.InstanceMode);
			if(newType != currentDataType) {
				currentDataType = newType;
				// We want to avoid removing limitation when Undo is in progress. If limits were removed Undo could break.
				if(instanceModeChange) {
					ChangeService.BeginTransaction();
					try {
						if(!IsChecked) {
							this.Limit = null;
							this.ElementLimit = null;
						}
					} finally {
						ChangeService.EndTransaction();
					}
				}
				NotifyTypeChange();
				ChangeService.OnPortTypeChanged(this);
			}
		}
		

		public AttributeCollection Attributes {
			get { return attributes; }
			// Replacing the collection re-reads hidden state, label, limits and expression data
			// from it through OnAttributesChanged.
			set {
				if(attributes != value) {
					attributes = value;
					this.OnAttributesChanged();
				}
			}
		}

		public string BackgroundImage {
			get { return attributes.BackgroundImage; }
			set { attributes.BackgroundImage = value; }
		}

		public string CoordinateSystem {
			get { return attributes.CoordinateSystem; }
			set { attributes.CoordinateSystem = value; }
		}
		public Attribute PluginConfig { get; set; }
		public List<PortChildrenData> ChildrenAttributes { get; set; }

		/// <summary>
		/// Pulls state from the attributes into the fields. Limits are written to the fields
		/// directly, so loading adds no undo actions and sends no change notifications. Hidden
		/// state is only ever set here, never cleared.
		/// </summary>
		private void OnAttributesChanged() {
			if(IsValid && Attributes.HasValue(AttributeType.HiddenPort) && Attributes.IsHidden) {
				isHidden = true;
			}
			this.dataSourceLabel = Attributes[AttributeType.LabelDataSource]?.Value;

			this.limit = Attributes.Limit?.Value;
			this.elementLimit = Attributes.ElementLimit?.Value;

			if(pinType is WelreVio.Expressions.ExpressionOutput exprOutput)
				exprOutput.SyncPersistentInfo(Attributes);
		}

		public void ReadAttributes(Garmetra.List attributes) {
			Attributes = AttributeCollection.FromGarmetra(attributes, this.Name);
		}

		/// <summary>
		/// Refills the existing collection object instead of replacing it, so the setter does not
		/// run; OnAttributesChanged is therefore called by hand.
		/// </summary>
		public void ReadAttributesAfterPaste(Garmetra.List attributes) {
			Attributes.Clear();

			foreach(Attribute attr in AttributeCollection.FromGarmetra(attributes, this.Name)) {
				Attributes.Add(attr);
			}
			this.OnAttributesChanged();
		}

		public void ParseAttribute(Attribute attribute)
		{

		}

		public void ParseAttributeAfterPaste(Attribute attribute)
		{
		
		}

		public void WriteAttributes(Garmetra.List attributes) {
			Attributes.ToGarmetra(attributes);
		}

		/// <summary>
		/// Only another FilterInstanceOutput is copied from, as a clone; any other container leaves
		/// the attributes unchanged.
		/// </summary>
		public void CopyAttributesFrom(IPortAttributesContainer container) {
			if(container is FilterInstanceOutput)
				Attributes = (container as FilterInstanceOutput).Attributes.Clone();
		}
		public bool ContainsIdentifier(string identifier)
		{
			// Matches attribute type names without regard to case.
			return Attributes.Any(a => String.Equals(a.Type.Name, identifier, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Builds a fresh collection from the current hidden flag and label; expression outputs add
		/// their own attributes. Assigning it through the setter syncs the fields back from it.
		/// </summary>
		public void InitAttributes() {
			this.ChildrenAttributes = new List<PortChildrenData>();
			var attributes = new AttributeCollection(this.Name) {  IsHidden = isHidden, LabelDataSource = this.DataSourceLabel };

			if(this.OutputType is WelreVio.Expressions.ExpressionOutput exprOutput)
				exprOutput.UpdateAttributes(attributes);
			this.Attributes = attributes;
		}

		public FilterInstanceOutput CloneDeep(FilterInstance clonedFilterInstance) {
			// The attributes are cloned again after construction, so label and limits in the copy
			// come from the source's attributes.
			if(clonedFilterInstance == null)
				throw new NullReferenceException("Parent filter instance can't be null");
			// We don't copy connections and constants
			return new FilterInstanceOutput(this, clonedFilterInstance) { Attributes = this.Attributes.Clone() };
		}
		#region FilterInstancePort sibling searching
		public override Port FindSibling(ProgramModel clonedModel) {
			// Finds the same output by name on the matching filter instance in the cloned model.
			return this.parent.FindSibling(clonedModel).FindOutput(this.Name);
		}
		#endregion
	}

	partial class FilterInstanceOutput {
		/// <summary>
		/// Text of the value limit and of the per-element limit; null or empty means no limit.
		/// </summary>
		string limit = null, elementLimit = null;

		public bool HasLimit {
			get { return !string.IsNullOrEmpty(limit); }
		}

		public bool HasElementLimit {
			get { return !string.IsNullOrEmpty(elementLimit); }
		}

		public string Limit {
			get { return limit; }
			// The undo action is recorded before the value changes. The attribute is then removed
			// for an empty value, updated in place if present, or created otherwise, so attributes
			// and field stay equal.
			set {
				if(limit != value) {
					if(ChangeService.IsUndoEngineActive) {
						ChangeService.UndoEngine.AddUndoAction(new LimitChangedUndoAction(this, false));
					}
					this.limit = value;
					if(string.IsNullOrEmpty(value))
						this.Attributes.Limit = null;
					else if(this.Attributes.Limit != null)
						this.Attributes.Limit.Value = value;
					else
						this.Attributes.Limit = new Attribute(AttributeType.LimitedPort, Name, value);

					ChangeService.OnFilterInstancePortAttributeChanged(this, AttributeType.LimitedPort);
				}
			}
		}

		public string ElementLimit {
			get { return elementLimit; }
			// Same undo-then-mirror steps as Limit, for the per-element limit attribute.
			set {
				if(elementLimit != value) {
					if(ChangeService.IsUndoEngineActive) {
						ChangeService.UndoEngine.AddUndoAction(new LimitChangedUndoAction(this, true));
					}
					this.elementLimit = value;
					if(string.IsNullOrEmpty(value))
						this.Attributes.ElementLimit = null;
					else if(this.Attributes.ElementLimit != null)
						this.Attributes.ElementLimit.Value = value;
					else
						this.Attributes.ElementLimit = new Attribute(AttributeType.LimitedPortArrayElement, Name, value);

					ChangeService.OnFilterInstancePortAttributeChanged(this, AttributeType.LimitedPortArrayElement);
				}
			}
		}
		
		/// <summary>
		/// A port counts as monitored when exactly one valid statistics sub-output exists; the
		/// setter asks the parent filter to add or remove it.
		/// </summary>
		public bool IsMonitored {
			get { return FindSingleOutput(WelreVio.ProgramAnalysis.OutputProperty.Statistics, out _) != null; }
			set {
				if(this.IsMonitored != value)
					this.ParentFilter.ModifyOutputMonitored(this, value);
			}
		}

		/// <summary>
		/// Same as IsMonitored, for the status sub-output.
		/// </summary>
		public bool IsChecked {
			get { return FindSingleOutput(WelreVio.ProgramAnalysis.OutputProperty.Status, out _) != null; }
			set {
				if(this.IsChecked != value)
					this.ParentFilter.ModifyOutputChecked(this, value);
			}
		}

		public bool IsMonitorable {
			get { return WelreVio.ProgramAnalysis.StructOutputAnalyzer.HasPortProperty(this, WelreVio.ProgramAnalysis.OutputProperty.Statistics.Name); }
		}

		public bool IsCheckable {
			get { return WelreVio.ProgramAnalysis.StructOutputAnalyzer.HasPortProperty(this, WelreVio.ProgramAnalysis.OutputProperty.Status.Name); }
		}

		public bool IsStatisticsPort {
			get { return WelreVio.ProgramAnalysis.StructOutputAnalyzer.IsStatisticsPort(this); }
		}

		public bool IsStatusPort
		{
			get { return WelreVio.ProgramAnalysis.StructOutputAnalyzer.IsStatusPort(this); }
		}

		/// <summary>
		/// Builds the sub-port name as the base property name, a dot, and then this port's property
		/// with the requested property name appended. Returns a port only if exactly one valid
		/// output has that name; none or duplicates yield null.
		/// </summary>
		FilterInstanceOutput FindSingleOutput(WelreVio.ProgramAnalysis.OutputProperty property, out PortPropertyName fullPropertyName) {
			fullPropertyName = Property + property.Name;
			string fullPortName = string.Format("{0}.{1}", this.PropertyBaseName, fullPropertyName);
			List<FilterInstanceOutput> outputs = this.ParentFilter.Outputs.Where(o => o.Name == fullPortName).ToList();
			if(outputs.Count == 1 && outputs.First().IsValid)
				return outputs.Single();
			return null;
		}

		public FilterInstanceOutput FindStatusStatsOutput() {
			return ParentFilter.FindOutput(Name + "." + WelreVio.ProgramAnalysis.OutputProperty.StatusStats.Name);
		}

		public FilterInstanceOutput FindStatusOutput() {
			return ParentFilter.FindOutput(Name + "." + WelreVio.ProgramAnalysis.OutputProperty.Status.Name);
		}

		public FilterInstanceOutput FindElementStatusesOutput() {
			return ParentFilter.FindOutput(Name + "." + WelreVio.ProgramAnalysis.OutputProperty.ElementStatus.Name);
		}

		public FilterInstanceOutput FindStatisticsOutput() {
			return ParentFilter.FindOutput(Name + "." + WelreVio.ProgramAnalysis.OutputProperty.StatisticsPropertyName);
		}
	}

	partial class FilterInstanceOutput {
		/// <summary>
		/// Only ever hides: a level whose flag is not set leaves the current state alone, and Full
		/// returns at once. The field and attribute are set directly, without the disconnect and
		/// notifications of the IsHidden setter.
		/// </summary>
		internal void PerformAutomaticHide(PortVisibilityLevel level) {
			// Non-automatic port settings will be also overridden by this function.
			bool d = false;
			switch(level) {
				case PortVisibilityLevel.Full:
					// The initial state of all ports is visible, so this function doesn't need to do anything
					return;
				case PortVisibilityLevel.Any:
					d = (this.pinType.DefaultHiddenState & PortDefaultHiddenState.Hidden) != 0;
					break;
				case PortVisibilityLevel.Compact:
					d = (this.pinType.DefaultHiddenState & PortDefaultHiddenState.HiddenInCompact) != 0;
					break;
				case PortVisibilityLevel.Minimal:
					d = (this.pinType.DefaultHiddenState & PortDefaultHiddenState.HiddenInMinimal) != 0;
					break;
			}
			if(d) {
				isHidden = true;
				Attributes.IsHidden = true;
			}
		}
	}
}

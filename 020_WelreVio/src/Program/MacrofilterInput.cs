/*
 * Holds one named input of a macrofilter: its data type, tip, default value, optional data-source
 * label and port attributes, and keeps the graph consistent when any of them change. The input
 * owns a variant port (`Port`) and may also have a port with nullability dropped; its connection
 * state counts both. Edits go through `SetProperties` or the label setter, each inside a
 * `ChangeService` transaction so that renames, type changes and undo records reach the program as
 * one change. `ToGarmetra` and `FromGarmetra` write and read the "Port" struct form, and
 * `ReadAttributes` and `WriteAttributes` carry the label alongside it, keyed by the input's name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using WelreVio.Program.Problems;
using Garmetra;
using WelreVio.Repository;
using ZENLEVIO.Common;
using String = System.String;

namespace WelreVio.Program
{
	[DebuggerDisplay("{FullLocationDescription} ({GetType().Name, nq})")]
	public sealed class MacrofilterInput : VariantableStartPort, IRepoInput, IRepoPort, IForkablePort, ISiblingFinder<IForkablePort>, ISiblingFinder<MacrofilterInput>, IPortAttributesContainer, ILabelablePort
	{
		#region ( Variables & Properties )

		/// <summary>
		/// Macrofilter input port element name in GARMETRA.
		/// </summary>
		public const string GarmetraTypeName = "Port";

		private string name;
		private Garmetra.Data defaultData;
		private string tip;
		private PinDataType dataType;
		private string dataSourceLabel;
		/// <summary>
		/// True only when the parent macrofilter's fork is this very input, compared by reference.
		/// </summary>
		public override bool IsFork { get { return ParentMacro.Fork == this; } }
		/// <summary>
		/// Counts the input as connected if either the main variant port or the optional
		/// dropped-nullability port has a connection.
		/// </summary>
		public override bool IsConnected { get { return Port.IsConnected || (PortWithDroppedNullability?.IsConnected ?? false); } }

		public Garmetra.Data DefaultData { get { return defaultData; } }
		public string ExternalValue { get; set; }

		public override string Tip { get { return tip; } }
		public override string Identifier { get { return name; } }
		public override string Name { get { return name; } }
		public override PortPropertyName Property { get { return PortPropertyName.Empty; } }
		public override string ShortLocationDescription { get { return String.Format(Translator.Tr("Macrofilter input ({0})"), name); } }
		public override string FullLocationDescription { get { return String.Format(Translator.Tr("Macrofilter {0} input ({1})"), ParentDescription.FullLocationDescription, name); } }
		public override string ItemType { get { return Translator.Tr("Macrofilter input"); } }
		public override PinDataType DataType { get { return dataType; } }

		string IRepoPort.Name { get { return name; } }
		string IRepoPort.Tip { get { return tip; } }
		PortDefaultHiddenState IRepoPort.DefaultHiddenState { get { return PortDefaultHiddenState.Visible; } }
		PinDataType IRepoPort.Type { get { return DataType; } }
		Garmetra.Data IRepoInput.DefaultData { get { return defaultData; } }
		bool IRepoInput.IsMandatory { get { return false; } }
		/// <summary>
		/// Assignments are discarded, so the value read back is always false.
		/// </summary>
		bool IRepoInput.AllowedSingleton { get { return false; } set { } }

		/// <summary>
		/// The setter ignores its value, so this always reads false.
		/// </summary>
		public bool RequiresConditionalData { get { return false; } set { } }

		public bool IsExpandedByDefault { get { return false; } }

		string IForkablePort.Name { get { return name; } }
		PinDataType IForkablePort.DataType { get { return DataType; } }

		/// <summary>
		/// Only a nillable type reacts, by passing the change on through `NotifyTypeChange`; other
		/// types ignore the fork change.
		/// </summary>
		void IForkablePort.NotifyForkChange()
		{
			if (dataType.IsNillable)
				NotifyTypeChange();
		}

		/// <summary>
		/// Setting the same label is a no-op. A non-empty label that any input, start-port property
		/// or register of the parent macrofilter already uses is silently ignored, without an
		/// exception. Null or empty always goes through and clears the label.
		/// </summary>
		private void InternalLabelSet(string newName)
		{
			if (newName == dataSourceLabel)
				return;

			if (!String.IsNullOrEmpty(newName))
			{
				// This input cannot match itself here, because the early return above already
				// handled `newName == dataSourceLabel`.
				if (ParentMacro.Inputs.Any(i => i.dataSourceLabel == newName))
					return;

				if (ParentMacro.StartPortProperties.Any(i => i.DataSourceLabel == newName))
					return;

				if (ParentMacro.Registers.Any(i => i.DataSourceLabel == newName))
					return;
			}

			// The label change and its notification share one transaction, and `EndTransaction`
			// runs even if the handler throws.
			ParentProgram.ChangeService.BeginTransaction();
			try
			{
				var oldName = dataSourceLabel;
				dataSourceLabel = newName;
				// The handler receives the previous label so that it can re-map anything that
				// referred to the old name.
				ParentProgram.ChangeService.OnMacrofilterInputLabelChanged(this, oldName);
			}
			finally
			{
				ParentProgram.ChangeService.EndTransaction();
			}
		}

		public string DataSourceLabel { get { return dataSourceLabel; } set { InternalLabelSet(value); } }
		public bool HasLabel => !string.IsNullOrEmpty(DataSourceLabel);

		/// <summary>
		/// For a valid type, a fresh default of the new Garmetra type is created and the old
		/// default copied into it where `TryAssignFrom` allows. Otherwise null is passed on. Name
		/// and tip are kept, so all validation and notification happen in `SetProperties`.
		/// </summary>
		public void SetDataType(PinDataType newDataType)
		{
			Garmetra.Data newDefaultValue = null;
			if (newDataType.IsValid)
			{
				newDefaultValue = (newDataType.ToGarmetraType()).NewData();
				newDefaultValue.TryAssignFrom(defaultData);
			}

			SetProperties(this.Name, newDataType, Tip, newDefaultValue);
		}
		
		// Called when type of input is changed (with same type name).
		internal void RefreshDefaultDataType()
		{
			if (dataType != null && !dataType.IsGeneric && dataType.IsValid)
			{
				var old = defaultData;
				defaultData = dataType.ToGarmetraType().NewData();
				defaultData.TryAssignFrom(old);
			}
		}

		#endregion


		#region ( Initialization )

		internal MacrofilterInput(Macrofilter parent, string name, PinDataType type, string tip, Garmetra.Data defaultData)
			: base(parent)
		{
			// The name is validated first, so a bad name raises `InvalidPortOperationException`
			// before the `ArgumentException` for a null parent, null type or generic type.
			ValidateInputName(name);
			if (parent == null || type == null || type.IsGeneric) throw new ArgumentException();

			this.name = name;
			this.tip = tip;
			this.dataType = type;
			// The default is normalised to nilable data of the port's type, so the stored default
			// always matches `dataType`.
			this.defaultData = defaultData.ToNilableDataOfType(type);

			// The port is created only after the fields are set, because the variant port reads
			// its type and default from this input.
			InitPort(parent);
			InitAttributes();
		}

		/// <summary>
		/// The copy takes a deep clone of the default data and re-parents cloned ports onto this
		/// new input. The dropped-nullability port is cloned only if the stencil has one.
		/// </summary>
		MacrofilterInput(MacrofilterInput stencil, Macrofilter parentMacrofilter)
			: base(stencil, parentMacrofilter)
		{
			this.name = stencil.name;
			this.defaultData = stencil.defaultData?.CloneDepth();
			this.tip = stencil.tip;
			Port = ((MacrofilterVariantInput)stencil.Port).CloneDeep(this);
			PortWithDroppedNullability = stencil.PortWithDroppedNullability?.CloneDeep(this);
			this.dataType = stencil.dataType;
			// This assignment goes through the label setter, so the uniqueness checks and a change
			// transaction apply in the target macrofilter.
			this.DataSourceLabel = stencil.DataSourceLabel;

			InitAttributes();
			CopyAttributesFrom(stencil);
		}

		internal override void InitPort(Macrofilter parentMacro)
		{
			Port = new MacrofilterVariantInput(this, parentMacro);
		}

		#endregion


		#region ( GARMETRA methods )

		/// <summary>
		/// `IsMandatory` is always written as false and `ExpandedByDefault` as empty.
		/// `ExternalValue` is handed to the writer together with the default data.
		/// </summary>
		internal Garmetra.Struct ToGarmetra()
		{
			Garmetra.Struct a = new Garmetra.Struct(Garmetra.Type.Env.GetType(GarmetraTypeName));

			a["Name"].asString().Value = Name;
			a["Type"].asString().Value = DataType.GetFullTypeExpression();
			a["Tip"].asString().Value = Tip;
			a["IsMandatory"].asBool().Value = false;
			a["ExpandedByDefault"].asString().Value = "";
			a["Default"] = Garmetra.Type.WriteDataToRValue(DefaultData, ExternalValue);

			return a;
		}

		internal static MacrofilterInput FromGarmetra(Macrofilter parentMacro, Garmetra.Struct inputDesc, bool loadHashes)
		{
			PinDataType type = new PinDataType(inputDesc["Type"].asString().Value);
			Garmetra.Struct defaultValue = inputDesc["Default"].asStruct();
			var name = inputDesc["Name"].asString().Value;
			// An input named "in" is loaded as "inInput_AutoRenamed", and a warning is logged that
			// names the macrofilter. Connections may therefore need review after loading.
			if (name == "in")
			{
				name = "inInput_AutoRenamed";
				ZENLEVIO.Common.Log.Instance.WriteMessage(TallaRo.LogLevel.Warning, string.Format("Macrofilter input 'in' of macrofilter '{0}' renamed to '{1}'. Please review the connections.", parentMacro.Name, name), null);
			}
			var result = new MacrofilterInput(parentMacro, name, type, inputDesc["Tip"].asString().Value, DataHelper.CreateDefaultFromRValue(type, defaultValue));
			// With `loadHashes`, a struct literal that carries a "Hash" field has that hash kept
			// as `ExternalValue`, which `ToGarmetra` writes back out.
			if (loadHashes)
			{
				Garmetra.Data val = defaultValue["Literal"].asUnion().Value;
				if (val.TypeKind == Garmetra.TypeKind.STRUCT && val.asStruct().HasField("Hash"))
					result.ExternalValue = val.asStruct()["Hash"].ToString();
			}

			return result;
		}

		#endregion


		#region ( Public methods )

		/// <summary>
		/// The label is cleared before removal, inside the same transaction, so the label release
		/// and the removal form one change.
		/// </summary>
		public void Remove()
		{
			this.ChangeService.BeginTransaction();
			try
			{
				DataSourceLabel = null;
				ParentMacro.RemoveInput(this);
			}
			finally
			{
				this.ChangeService.EndTransaction();
			}
		}

		/// <summary>
		/// When nothing differs the method returns before any validation. Every check runs before
		/// the transaction starts, so a rejected call leaves the input unchanged. The undo action
		/// is created before any field is modified, and it is recorded only if the undo engine is
		/// still active at the end.
		/// </summary>
		public void SetProperties(string name, PinDataType type, string tip, Garmetra.Data defaultData)
		{
			if (this.name == name && dataType == type && this.tip == tip && this.defaultData.Equals(defaultData))
			{
				return;
			}

			ValidateInputName(name);
			// The in-use check runs only on an actual rename, so keeping the current name never
			// collides with itself.
			if (this.name != name && this.ParentMacro.IsMacroPortNameInUse(name))
				throw new InvalidPortOperationException(Translator.Tr("Unable to set new name of macrofilter port. Specified identifier is already in use."), name, DataType.GetTypeName());

			if (type == null || type.IsGeneric)
				throw new ArgumentException("Invalid data type for macrofilter input.");

			// An input serving as the macrofilter's fork must also have a type that is valid for a
			// fork.
			if (this.ParentMacro.Fork == this && !DataHelper.IsForkDataTypeValid(type))
				throw new ArgumentException(Translator.Tr("Invalid data type for fork port."));

			var newDefaultValue = defaultData.ToNilableDataOfType(type);

			this.ChangeService.BeginTransaction();
			try
			{
				MacrofilterInputChangeUndoAction undoAction = null;
				if (this.ChangeService.IsUndoEngineActive)
				{
					undoAction = new MacrofilterInputChangeUndoAction(this, name);
				}

				// A rename is reported for the main port and for every start-port property based
				// on this input, then at program level.
				if (this.name != name)
				{
					this.name = name;
					ChangeService.OnPortNameChanged(this.Port);
					foreach(var p in PortProperties)
						ChangeService.OnPortNameChanged(p.Port);
					ParentMacro.ParentProgram.NotifyChangeOfMacroInputName(this);
				}

				if (type != dataType)
				{
					// Execution state is reset before the type is swapped. The port, port
					// properties, source ports, the fork sync (only when this input is the fork)
					// and the attributes then follow the new type in that order.
					this.ResetExecutionState();
					dataType = type;
					Port.NotifyTypeChange();
					ChangeService.OnPortTypeChanged(this.Port);
					ResyncPortPropertiesToTypeChange();
					ParentMacro.ReValidateSourcePorts();
					if (ParentMacro.Fork == this)
						ParentMacro.SyncToForkTypeChange(type);
					PortAttributesContainer.AttributeTypeChanged(this);
				}

				this.defaultData = newDefaultValue;
				this.tip = tip;
				// The program resyncs to the modified macrofilter whether or not the name or type
				// changed, since the tip or default may have changed.
				this.ParentMacro.ParentProgram.SyncToMacroModification(this.ParentMacro);

				if (undoAction != null && this.ChangeService.IsUndoEngineActive)
				{
					this.ChangeService.UndoEngine.AddUndoAction(undoAction);
				}
			}
			finally
			{
				this.ChangeService.EndTransaction();
			}
		}

		public override bool Move(int delta)
		{
			this.ChangeService.BeginTransaction();
			try
			{
				// The result from `MoveInput` is returned unchanged, and the transaction is closed
				// even if the move throws.
				return ParentMacro.MoveInput(this, delta);
			}
			finally
			{
				this.ChangeService.EndTransaction();
			}
		}

		public void ValidateInputName(string name)
		{
			string errorMessage;
			if (!MacrofilterHelper.IsInputNameValid(name, out errorMessage))
				throw new InvalidPortOperationException(errorMessage, name);
		}

		/// <summary>
		/// The query is lazy, so each enumeration re-reads the parent's start-port properties and
		/// yields those whose `BasePort` is this input.
		/// </summary>
		internal IEnumerable<MacrofilterStartPortProperty> PortProperties
		{
			get
			{
				foreach (var property in ParentMacro.StartPortProperties.Where(property => property.BasePort == this))
				{
					yield return property;
				}
			}
		}
		

		#endregion

		/// <summary>
		/// These checks must stay in step with `GetIssues`. An Error is raised when the label fails
		/// `CanLabelPort`, and an Info when a label is set but no port is connected.
		/// </summary>
		public override bool HasIssues(ProgramProblemLevelCollection levels)
		{
			if (base.HasIssues(levels))
				return true;

			if(levels.Contains(ProgramProblemLevel.Error) && HasLabel && !DataSourceHelper.CanLabelPort(this, DataSourceLabel, out _))
				return true;

			if (levels.Contains(ProgramProblemLevel.Info) && HasLabel && !IsConnected)
				return true;

			return false;
		}

		public override IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
		{
			foreach (var issue in base.GetIssues(levels))
				yield return issue;

			if (levels.Contains(ProgramProblemLevel.Error) && HasLabel && !DataSourceHelper.CanLabelPort(this, DataSourceLabel, out string error))
				yield return new InvalidDataSourceLabelNameProblem(this, error);

			if (levels.Contains(ProgramProblemLevel.Info) && HasLabel && !IsConnected)
				yield return new DataSourceLabelNotUsed(this);
		}

		public MacrofilterInput CloneDeep(Macrofilter clonedParentMacrofilter)
		{
			// A null parent raises `NullReferenceException` rather than `ArgumentNullException`.
			if (clonedParentMacrofilter == null)
				throw new NullReferenceException("Parent macrofilter can't be null");
			return new MacrofilterInput(this, clonedParentMacrofilter);
		}
		
		/// <summary>
		/// The sibling is found by first locating the matching macrofilter in the cloned model and
		/// then looking up the input with the same name.
		/// </summary>
		public override VariantableStartPort FindSibling(ProgramModel clonedModel)
		{
			return ParentMacro.FindSibling(clonedModel)
				.FindInput(name);
		}

		IForkablePort ISiblingFinder<IForkablePort>.FindSibling(ProgramModel clonedModel)
		{
			return (IForkablePort)FindSibling(clonedModel);
		}

		MacrofilterInput ISiblingFinder<MacrofilterInput>.FindSibling(ProgramModel clonedModel)
		{
			return (MacrofilterInput)FindSibling(clonedModel);
		}

		#region <Attributes>

		public string BackgroundImage { get; set; }
		public string CoordinateSystem { get; set; }
		public Attribute PluginConfig { get; set; }
		public List<PortChildrenData> ChildrenAttributes { get; set; }

		/// <summary>
		/// After the shared attributes are read, every LabelDataSource attribute whose parameter
		/// equals this input's name is applied through the label setter. If several match, the last
		/// one that the setter accepts wins.
		/// </summary>
		public void ReadAttributes(Garmetra.List attributes)
		{
			PortAttributesContainer.ReadAttributes(this, Name, attributes);

			for (int i = 0; i < attributes.Count; i++)
			{
				Attribute attribute = Attribute.FromStruct(attributes[i].asStruct());
				if (attribute.Type == AttributeType.LabelDataSource && attribute.Parameter == Name)
				{
					DataSourceLabel = attribute.Value;
				}
			}
		}

		public void ParseAttribute(Attribute attribute)
		{
			PortAttributesContainer.ParseAttribute(this, attribute);
		}

		public void WriteAttributes(Garmetra.List attributes)
		{
			PortAttributesContainer.WriteAttributes(this, Name, attributes);
			// A label attribute is written only when the label is non-empty, keyed by `Name`,
			// which is what `ReadAttributes` matches on.
			if (!String.IsNullOrEmpty(DataSourceLabel))
			{
				attributes.Add(Attribute.MakeStruct(AttributeType.LabelDataSource, Name, DataSourceLabel, null));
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

		#endregion <Attributes>
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Garmetra;
using TallaRo;

using GarmetraTypes = Garmetra;
using WelreVio.Program.Problems;
using WelreVio.ProgramAnalysis;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
	using Data = Garmetra.Data;
	/// <summary> Output of macro filter. </summary>
	[DebuggerDisplay("{FullLocationDescription} ({GetType().Name, nq})")]
	public sealed class MacrofilterOutput: VariantableEndPort, IRepoOutput, ISiblingFinder<MacrofilterOutput>, IPortAttributesContainer
	{
		/// <summary>
		/// Type name looked up in the Garmetra environment when a saved output description is built;
		/// must match the saved format.
		/// </summary>
		public const string GarmetraTypeName = "Port";

		#region vairant ports
		private readonly List<MacrofilterVariantOutput> variantOutputs = new List<MacrofilterVariantOutput>();

		/// <summary>
		/// Read-only view over the variant outputs, so callers cannot add or remove variants except
		/// through AddVariant and RemoveVariant.
		/// </summary>
		public override IList<VariantEndPort> Variants => ListExtension<VariantEndPort>.CastAsReadOnly<MacrofilterVariantOutput>(variantOutputs);
		#endregion

		public override bool IsConnected
		{
			// An output counts as connected when any one of its variant outputs is connected; with
			// no variants it is never connected.
			get { return variantOutputs.Any(p => p.IsConnected); }
		}

		private string name;
		private Data defaultData;
		private string tip;
		private VariantableStartPort defaultSourceInput;
		private PinDataType dataType;

		public override string Tip
		{
			get { return tip; }
		}

		public override string Name
		{
			get { return name; }
		}

		public override PortPropertyName Property
		{
			get { return PortPropertyName.Empty; }
		}

		public string[] PortsExpandedByDefault
		{
			// A new empty array on every call; outputs expose no ports expanded by default.
			get { return new string[0]; }
		}

		public override string ShortLocationDescription
		{
			get { return string.Format(Translator.Tr("Macrofilter output ({0})"), name); }
		}

		public override string FullLocationDescription
		{
			get { return string.Format(Translator.Tr("Macrofilter {0} output ({1})"), ParentDescription.FullLocationDescription, name); }
		}

		public override string ItemType
		{
			get { return Translator.Tr("Macrofilter output"); }
		}

		/// <summary>
		/// Text kept from the "Hash" field of a loaded default and written back with the default
		/// data when saving.
		/// </summary>
		public string ExternalValue { get; set; }

		#region Default value/port

		public override Data DefaultData
		{
			get { return defaultData; }
		}

		public VariantableStartPort DefaultSourceInput
		{
			get { return defaultSourceInput; }
		}

		/// <summary>
		/// Linking to a source input drops any literal default: defaultData becomes Null, so
		/// exactly one of the two carries the default.
		/// </summary>
		private void SetDefaultSourceInput(VariantableStartPort input)
		{
			if (input == null)
				throw new ArgumentException("Null reference with default source input for macrofilter output.");
			if (input.ParentMacro != ParentMacro)
				throw new ArgumentException("Default source input port for macro output is from different macro.");
			// Requires full type equality, the same check used in SetProperties.
			if (!input.DataType.Equals(DataType, PinDataType.TypeEquality.FullTypeEquality))
				throw new ArgumentException("Default source input port for macro output got incompatible data type.");

			defaultData = new Null();
			defaultSourceInput = input;
		}

		#endregion

		public override PinDataType DataType
		{
			get { return dataType; }
		}

		#region IRepoPort active pattern implementation
		string IRepoPort.Name { get { return name; } }
		string IRepoPort.Tip { get { return tip; } }
		PinDataType IRepoPort.Type { get { return DataType; } }
		#endregion

		/// <summary>
		///     Check whether output is diagnostic one, based on name
		/// </summary>
		public bool IsDiagnostic
		{
			// Prefix test only, so any name starting with "diag", such as "diagnosis", counts as
			// diagnostic.
			get { return name.StartsWith("diag"); }
		}

		public override bool IsExpandable
		{
			get { return StructInputAnalyzer.IsPortCreatable(DataType, DataType); }
		}

		/// <summary>
		/// Converts the current literal default into the new type where it can; with a source input
		/// or an invalid type, null is passed and SetProperties turns it into Null.
		/// </summary>
		public void SetDataType(PinDataType newDataType)
		{
			Data newDefaultData = null;
			if (defaultSourceInput == null && newDataType.IsValid)
			{
				newDefaultData = newDataType.ToGarmetraType().NewData();
				newDefaultData.TryAssignFrom(defaultData);
			}
			SetProperties(Name, newDataType, Tip, newDefaultData, DefaultSourceInput);
		}

		/// <summary>
		/// Rebuilds the default in the current concrete type while keeping the old value where it
		/// can be assigned; skipped for generic or invalid types and when a source input supplies
		/// the default.
		/// </summary>
		internal void RefreshDefaultDataType()
		{
			if (defaultSourceInput == null && dataType != null && !dataType.IsGeneric && dataType.IsValid)
			{
				Data old = defaultData;
				defaultData = dataType.ToGarmetraType().NewData();
				defaultData.TryAssignFrom(old);
			}
		}

		/// <summary>
		/// Rejects a null parent and a missing or generic type; the name must pass
		/// ValidateOutputName before anything is stored.
		/// </summary>
		internal MacrofilterOutput(Macrofilter parent, string name, PinDataType type, string tip,
			Data defaultData, VariantableStartPort defaultSourceInput)
			: base(parent)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");
			if (type == null || type.IsGeneric)
				throw new ArgumentException("Invalid type for macrofilter output.");

			ValidateOutputName(name);

			this.name = name;
			this.tip = tip;
			this.dataType = type;

			if (defaultSourceInput == null)
			{
				// A literal default is coerced to a nilable value of the output type.
				this.defaultData = DataHelper.ToNilableDataOfType(defaultData, type);
				this.defaultSourceInput = null;
			}
			else
			{
				SetDefaultSourceInput(defaultSourceInput);
			}

			// Creates one variant output for each existing variant of the parent that accepts
			// outputs.
			foreach (var v in parent.Variants)
				AddVariant(v);

			InitAttributes();
		}

		/// <summary>
		/// Cloning constructor: the default source input is looked up by name in the cloned parent,
		/// so the parent's inputs must be cloned before its outputs.
		/// </summary>
		private MacrofilterOutput(MacrofilterOutput stencil, Macrofilter parentMacrofilter)
			: base(stencil, parentMacrofilter)
		{
			name = stencil.name;
			dataType = stencil.dataType;
			// Deep copy so that editing the clone's default does not change the original.
			defaultData = stencil.defaultData != null ? stencil.defaultData.CloneDepth() : null;
			tip = stencil.tip;
			if (stencil.defaultSourceInput != null)
			{
				defaultSourceInput = parentMacrofilter.DefaultSourceInputs.FirstOrDefault(inp => inp.Name == stencil.defaultSourceInput.Name);
				if (defaultSourceInput == null)
					throw new Exception("Default source input not found during cloning " + stencil.FullLocationDescription);
			}

			foreach (var vo in stencil.variantOutputs)
				variantOutputs.Add(vo.CloneDeep(this));

			// Attributes are initialised before copying so the copy starts from a reset state.
			InitAttributes();
			CopyAttributesFrom(stencil);
		}

		internal Struct ToGarmetra()
		{
			var result = new Struct(GarmetraTypes.Type.Env.GetType(GarmetraTypeName));
			result["Name"].asString().Value = Name;
			result["Type"].asString().Value = DataType.GetFullTypeExpression();
			result["Tip"].asString().Value = Tip;
			result["IsMandatory"].asBool().Value = false;
			result["ExpandedByDefault"].asString().Value = "";
			// The default is saved only for flat macrofilters; other structures save no "Default"
			// field.
			if (ParentMacro.Structure == MacroStructure.Task)
			{
				if (defaultSourceInput != null)
					result["Default"] = DataHelper.WriteIdentifierToRValue(defaultSourceInput.Name);
				else
					result["Default"] = GarmetraTypes.Type.WriteDataToRValue(DefaultData, ExternalValue);
			}
			return result;
		}

		internal static MacrofilterOutput FromGarmetra(Macrofilter parentMacro, Struct outputDesc, bool loadHashes)
		{
			var name = outputDesc["Name"].asString().Value;
			var type = new PinDataType(outputDesc["Type"].asString().Value);
			var tip = outputDesc["Tip"].asString().Value;
			var defaultProps = outputDesc["Default"].asStruct();

			var defaultValue = defaultProps["Literal"].asUnion();
			VariantableStartPort defaultInput = null;
			Data defaultData = null;
			// An identifier default refers to an input by name; when the name is not found,
			// defaultInput stays null and the literal path below is used.
			if (defaultValue.TypeName == "Identifier")
			{
				var inputName = defaultValue.Value.asString().Value;
				defaultInput = parentMacro.DefaultSourceInputs.FirstOrDefault(p => p.Name == inputName);
				// A type mismatch is logged and replaced with a Null default rather than failing
				// the whole load.
				if (defaultInput != null && !defaultInput.DataType.Equals(type, PinDataType.TypeEquality.FullTypeEquality))
				{
					Log.Instance.WriteMessage(LogLevel.Error, string.Format("Invalid default source input for output \"{0}\" of macrofilter \"{1}\".", name, parentMacro.Name));
					defaultInput = null;
					defaultData = new Null();
				}
			}

			if (defaultData == null && defaultInput == null)
			{
				try
				{
					// A faulty saved default must not stop loading; it is logged and becomes Null.
					defaultData = DataHelper.CreateDefaultFromRValue(type, defaultProps);
				}
				catch (Exception e) // parametrized with faulty default value
				{
					Log.Instance.WriteMessage(LogLevel.Error, string.Format(
						"Unable to load default data for output \"{0}\" of macrofilter \"{1}\". {2}",
						name, parentMacro.Name, e.Message));

					defaultData = new Null();
				}
			}

			// Outputs named exactly "out" or "diag" are renamed on load, and the log asks the user
			// to check connections, since those links are made by name.
			if (name == "out")
			{
				name = "outOutput_AutoRenamed";
				Log.Instance.WriteMessage(LogLevel.Info, string.Format("Macrofilter output 'out' of macrofilter '{0}' renamed to '{1}'. Please review the connections.", parentMacro.Name, name));
			}
			else if (name == "diag")
			{
				name = "diagOutput_AutoRenamed";
				Log.Instance.WriteMessage(LogLevel.Info, string.Format("Macrofilter output 'diag' of macrofilter '{0}' renamed to '{1}'. Please review the connections.", parentMacro.Name, name));
			}

			var result = new MacrofilterOutput(parentMacro, name, type, tip, defaultData, defaultInput);

			// The hash is only present when the saved default literal is a struct with a "Hash"
			// field.
			if (loadHashes)
			{
				var defaultValueStruct = defaultValue.Value;
				if (defaultValueStruct.TypeKind == TypeKind.STRUCT &&
					defaultValueStruct.asStruct().HasField("Hash"))
				{
					result.ExternalValue = defaultValueStruct.asStruct()["Hash"].ToString();
				}
			}

			return result;
		}

		/// <summary> Removes output of macro filter. </summary>
		/// <remarks> If operation is not allowed then <see cref="InvalidPortOperationException"/> is raised. </remarks>
		public void Remove()
		{
			// The transaction groups every change made by the removal, and finally ensures the
			// transaction always ends, even on an exception.
			ChangeService.BeginTransaction();
			try
			{
				ParentMacro.RemoveOutput(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal override void RemoveVariant(MacrofilterVariant variant)
		{
			variantOutputs.RemoveAll(mvo => mvo.ParentMacroVariant == variant);
		}

		internal override void AddVariant(MacrofilterVariant variant)
		{
			// Variants that cannot assign outputs get no variant output, so variantOutputs may
			// contain fewer entries than the parent's variants.
			if (variant.CanAssignOutputs)
				variantOutputs.Add(new MacrofilterVariantOutput(this, variant));
		}

		/// <summary>
		/// Sets new name and data type, default data and tip for macrofilter output. Tip can be null or empty but name and type cannot.
		/// In a case when operation is not allowed <see cref="InvalidPortOperationException"/> is raised.
		/// </summary>
		/// <param name="name">New name.</param>
		/// <param name="type">New data type.</param>
		/// <param name="tip">New tip. Can be empty or null.</param>
		/// <param name="defaultData">Default data.</param>
		/// <param name="sourceInput">Default source input.</param>
		public void SetProperties(string name, PinDataType type, string tip, Data defaultData, VariantableStartPort sourceInput)
		{
			// Change can produce unnecessary undo actions.
			if (this.name == name &&
				dataType == type &&
				this.tip == tip &&
				((defaultSourceInput == null && sourceInput == null && this.defaultData.Equals(defaultData)) ||
				 (defaultSourceInput != null && defaultSourceInput == sourceInput)))
				return;

			// Reached only when something changed; the checks below run before the transaction so
			// a failing check leaves the output unchanged.
			if (type == null || type.IsGeneric)
				throw new ArgumentException("Invalid data type for macrofilter output.");

			ValidateOutputName(name);

			// Only checked when renaming, since the current name is already in use by this output.
			if (this.name != name && ParentMacro.IsMacroPortNameInUse(name))
				throw new InvalidPortOperationException(Translator.Tr("Unable to set new name of macrofilter port. Specified identifier is already in use."), name, DataType.GetTypeName());

			// Type validation.
			if (sourceInput != null)
			{
				if (sourceInput.ParentMacro != ParentMacro || !sourceInput.DataType.Equals(type, PinDataType.TypeEquality.FullTypeEquality))
					throw new ArgumentException(
						string.Format("Macrofilter input \"{0}\" cannot be used as default source for this output.",
							sourceInput.FullLocationDescription));
			}

			Data processingDefaultData = null;
			// With a source input the literal default stays null; SetDefaultSourceInput sets it to
			// Null later. An invalid type also gives Null.
			if (sourceInput == null)
			{
				if (type.IsValid)
					processingDefaultData = DataHelper.ToNilableDataOfType(defaultData, type);
				else
					processingDefaultData = new Null();
			}

			ChangeService.BeginTransaction();
			try
			{
				MacrofilterOutputChangeUndoAction undoAction = null;
				// The undo action is created before any change, so it captures the state from
				// before the edit.
				if (ChangeService.IsUndoEngineActive)
					undoAction = new MacrofilterOutputChangeUndoAction(this, name);

				if (this.name != name)
				{
					this.name = name;

					// Notify variant outputs about change of name. This is out special notification which doesn't exists in ChangeService.
					foreach (var variantOutput in variantOutputs)
						ChangeService.OnPortNameChanged(variantOutput);

					// Property ports take their names from this output, so their variants are
					// notified too.
					foreach (var prop in PortProperties)
						foreach (VariantEndPort variantPort in prop.Variants)
							ChangeService.OnPortNameChanged(variantPort);

					ParentMacro.ParentProgram.NotifyChangeOfMacroOutputName(this);
				}

				// Set when the type or the default changes; only these trigger
				// SyncPropertiesToPortChange.
				bool syncShouldBePropagated = false;

				// Change data type.
				if (dataType != type)
				{
					dataType = type;
					syncShouldBePropagated = true;

					//noinspection AccessToModifiedClosure
					foreach (var variantOutput in variantOutputs)
						variantOutput.SetType(type);

					PortAttributesContainer.AttributeTypeChanged(this);
				}
				else if (!ParentMacro.IsModeAutomationSuspended)
				{
					//noinspection AccessToModifiedClosure
					foreach (var variantOutput in variantOutputs)
						variantOutput.RefreshConnectionMode();
				}

				// Set tip.
				this.tip = tip;

				// Set new default data / source input.
				if (sourceInput == null)
				{
					// A null current default always counts as a change.
					if (this.defaultData == null || !processingDefaultData.Equals(this.defaultData))
						syncShouldBePropagated = true;

					this.defaultData = processingDefaultData;

					defaultSourceInput = null;
				}
				else
				{
					if (defaultSourceInput == null)
						syncShouldBePropagated = true;

					SetDefaultSourceInput(sourceInput);
				}

				if (syncShouldBePropagated)
					SyncPropertiesToPortChange();
				
				// Runs on every change, including a tip-only edit.
				ParentMacro.ParentProgram.SyncToMacroModification(ParentMacro);

				// The engine state is checked again because it may have changed during the edit.
				if (undoAction != null && ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(undoAction);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		/// <summary>
		///     Check if default source input is still valid and reseted if not.
		/// </summary>
		/// <returns> true if default source input became null, false otherwise </returns>
		/// <remarks> During macro refresh there are some steps in which input ports are gone in first step (refreshing inputs) and
		/// are readded in second step (refreshing register inputs). If we refresh outputs during first step we would have problem with them.
		/// Instead, lets refresh outputs in second step and loose source inputs information in first step. Now, we would have broken default input
		/// if we check ourselves. Let's leave validation to parent macro, after both phases and do it for both inputs and outputs in same time. </remarks>
		internal bool ReValidateSourcePorts()
		{
			if (defaultSourceInput != null)
			{
				// The link is dropped if the input is gone, its type no longer fully matches, or
				// the macrofilter is no longer flat, since only flat macrofilters save the link.
				if (!ParentMacro.DefaultSourceInputs.Contains(defaultSourceInput) || 
					!DataType.Equals(defaultSourceInput.DataType, PinDataType.TypeEquality.FullTypeEquality) || 
					ParentMacro.Structure != MacroStructure.Task)
				{
					// Undo is recorded before clearing so the lost source can be restored.
					if (ParentMacro.ChangeService.IsUndoEngineActive)
						ParentMacro.ChangeService.UndoEngine.AddUndoAction(new MacrofilterOutputDefaultSourceLostUndoActiob(this));

					defaultSourceInput = null;
					defaultData = new Null();
					return true;
				}
			}
			return false;
		}

		/// <summary> Moves macro filter output up or down. </summary>
		/// <param name="delta"> Number of positions to move, if negative then move up. </param>
		/// <returns> true if operation succeed, false otherwise. </returns>
		public override bool Move(int delta)
		{
			ChangeService.BeginTransaction();
			try
			{
				// The transaction ends even when the move fails or throws.
				return ParentMacro.MoveOutput(this, delta);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		/// <summary> Check whether name is valid macrofilter output name. </summary>
		/// <param name="name">Name to be checked.</param>
		/// <exception cref="InvalidPortOperationException">If name is not valid raises an exception with error message.</exception>
		public void ValidateOutputName(string name)
		{
			string message;
			if (!MacrofilterHelper.IsOutputNameValid(name, out message))
				throw new InvalidPortOperationException(message, name);
		}

		// Could be optimized but uses ParentMacro property from Port class to assert proper parent macrofilter.
		public MacrofilterOutput CloneDeep(Macrofilter clonedParentMacrofilter)
		{
			if (clonedParentMacrofilter == null)
				throw new NullReferenceException("Parent macrofilter can't be null");
			return new MacrofilterOutput(this, clonedParentMacrofilter);
		}

		public override VariantableEndPort FindSibling(ProgramModel clonedModel)
		{
			// Looks the sibling up by name, so it depends on the cloned macrofilter keeping the
			// same output names.
			return ParentMacro.FindSibling(clonedModel).FindOutput(name);
		}

		#region ISiblingFinder

		MacrofilterOutput ISiblingFinder<MacrofilterOutput>.FindSibling(ProgramModel clonedModel)
		{
			return (MacrofilterOutput)FindSibling(clonedModel);
		}

		#endregion

#region IPortAttributesContainer implementation

		public string BackgroundImage { get; set; }

		public string CoordinateSystem { get; set; }

		public Attribute PluginConfig { get; set; }

		public List<PortChildrenData> ChildrenAttributes { get; set; }

		public void ReadAttributes(List attributes)
		{
			PortAttributesContainer.ReadAttributes(this, Name, attributes);
		}

		public void ParseAttribute(Attribute attribute)
		{
			PortAttributesContainer.ParseAttribute(this, attribute);
		}

		public void WriteAttributes(List attributes)
		{
			PortAttributesContainer.WriteAttributes(this, Name, attributes);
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
#endregion
	}
}

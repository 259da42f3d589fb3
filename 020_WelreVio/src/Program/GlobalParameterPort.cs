using System;
using System.Collections.Generic;
using System.Linq;
using Garmetra;
using ZENLEVIO.Common;
using GarmetraList = Garmetra.List;
using TR = ZENLEVIO.Common.Translator;

namespace WelreVio.Program
{
	using Data = Garmetra.Data;

	/// <summary>
	/// A global parameter of the program: a named value of one module that instances read through
	/// connections and global parameter access blocks write.
	/// </summary>
	public class GlobalParameterPort : GlobalParameterBase, IPortAttributesContainer, ISiblingFinder<GlobalParameterPort>
	{
		public const string GarmetraTypeNameString = "GlobalParameter";

		private PinDataType dataType;
		private Data defaultData;
		private GlobalParameterAccess access;

		#region Construction

		public GlobalParameterPort(ProgramModule parentModule, string identifier, PinDataType dataType, Data defaultData, GlobalParameterAccess access, GarmetraList attributes = null)
			: base(parentModule, identifier)
		{
			if ((dataType == null) || dataType.IsGeneric)
				throw new ArgumentException(TR.Tr("Invalid type for a global parameter."));

			this.dataType = dataType;
			// An invalid type cannot convert the default, so the default becomes Null instead.
			this.defaultData = dataType.IsValid ? DataHelper.ToNilableDataOfType(defaultData, dataType) : new Null();
			this.access = access;

			InitAttributes();
			if (attributes != null)
				ReadAttributes(attributes);
		}

		protected GlobalParameterPort(GlobalParameterPort stencil, ProgramModule parentModule)
			: base(stencil, parentModule)
		{
			dataType = stencil.dataType;
			defaultData = stencil.defaultData?.CloneDepth();
			access = stencil.access;
			HasWrites = stencil.HasWrites;

			InitAttributes();
			CopyAttributesFrom(stencil);
		}

		#endregion

		#region Port interface

		public override Data DefaultData => defaultData;

		public override GlobalParameterAccess Access => access;

		public override PinDataType DataType => dataType;

		/// <summary>True when a global parameter access block of the program writes this parameter.</summary>
		public bool HasWrites { get; internal set; }

		/// <summary>A parameter nothing writes keeps its default value while the program runs.</summary>
		public override bool HasStaticValue => !HasWrites;

		public List<PortChildrenData> ChildrenAttributes { get; set; }

		public override string TooltipTitle => TR.Tr("Global Parameter");

		public override string Name => Identifier;

		public override string ShortLocationDescription => Name;

		public override string FullLocationDescription => ShortLocationDescription;

		public override IDescribedItem ParentDescription => ParentProgram;

		public override string ItemType => TR.Tr("Global parameter");

		public override string Tip => string.Empty;

		/// <summary>Any typed input can read a global parameter.</summary>
		protected override bool CheckConnectionWith(InputPort input, out string errorMessage)
		{
			if (!(input is GarmetraTypedInput))
			{
				errorMessage = TR.Tr("Global parameter can be connected to filter inputs only.");
				return false;
			}
			errorMessage = string.Empty;
			return true;
		}

		public override PortStreamRef LockDataStream(int instanceId, int timeout)
		{
			IntPtr streamPtr = Executor.GetGlobalParameterStream(Identifier);
			if (streamPtr == IntPtr.Zero)
				return PortStreamRef.Empty;
			return PortStreamRef.FromStream(dataType.ToGarmetraType(), streamPtr);
		}

		public override IUndoPortLocator CreatePortLocator()
		{
			return new UndoGlobalPortLocator(this);
		}

		protected override void OnBeforePortRemoved()
		{
			base.OnBeforePortRemoved();
			ChangeService.OnBeforeGlobalParameterRemoved(this);
		}

		#endregion

		#region Attributes

		public void ReadAttributes(GarmetraList attributes)
		{
			PortAttributesContainer.ReadAttributes(this, Name, attributes);
		}

		public void ParseAttribute(Attribute attribute)
		{
			PortAttributesContainer.ParseAttribute(this, attribute);
		}

		public void WriteAttributes(GarmetraList attributes)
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

		public string BackgroundImage { get; set; }
		public string CoordinateSystem { get; set; }
		public Attribute PluginConfig { get; set; }

		public void InitAttributes()
		{
			PortAttributesContainer.InitAttributes(this);
		}

		#endregion

		#region Serialization and deep clone

		internal override Garmetra.Struct ToGarmetra()
		{
			Garmetra.Struct parameter = base.ToGarmetra();
			WriteAttributes(parameter["Attributes"].asList());
			return parameter;
		}

		public override GlobalParameterBase CloneDeep(ProgramModule clonedParentModule)
		{
			if (clonedParentModule == null)
				throw new NullReferenceException("Parent module can't be null");
			return new GlobalParameterPort(this, clonedParentModule);
		}

		GlobalParameterPort ISiblingFinder<GlobalParameterPort>.FindSibling(ProgramModel clonedModel)
		{
			return clonedModel.FindExternal(Identifier) as GlobalParameterPort;
		}

		/// <summary>
		/// Rebuilds a global parameter from its ToGarmetra description and adds it to the module's program;
		/// on a name clash it gets a new unique name.
		/// </summary>
		public static GlobalParameterPort DeserializeFromClipboard(Garmetra.Struct parameterStruct, ProgramModule module)
		{
			var program = module.ParentProgram;
			Garmetra.Struct port = parameterStruct["Port"].asStruct();
			string typeName = port["Type"].asString().Value;
			string oldName = port["Name"].asString().Value;
			string newName = program.FindExternal(oldName) != null ? program.GetNewUniqueGlobalParameterName(true, oldName) : oldName;
			var access = parameterStruct["Access"].asString().Value == "public" ? GlobalParameterAccess.Public : GlobalParameterAccess.Private;

			GarmetraList attributes = parameterStruct["Attributes"].asList();
			for (int index = 0; index < attributes.Count; index++)
			{
				string attributeName = attributes[index].asStruct()[1].asString().Value;
				attributes[index].asStruct()[1].asString().Value = attributeName.Replace(oldName, newName);
			}

			var parameter = new GlobalParameterPort(module, newName, new PinDataType(typeName),
				Garmetra.Type.CreateDataFromRValue(typeName, port["Default"].asStruct()), access, attributes);
			PortAttributesContainer.RecreateUniqueNames(parameter);
			program.AddGlobalParameter(parameter);
			return parameter;
		}

		#endregion

		#region Modification

		internal void InternalSetModule(ProgramModule newModule)
		{
			parentModule = newModule;
		}

		public void SetModule(ProgramModule module)
		{
			SetProperties(identifier, module, access, dataType, defaultData);
		}

		/// <summary>Sets a new type; the default value keeps what fits the new type.</summary>
		public void SetDataType(PinDataType newDataType)
		{
			Data newDefaultData = null;
			if (newDataType.IsValid)
			{
				newDefaultData = newDataType.ToGarmetraType().NewData();
				newDefaultData.TryAssignFrom(defaultData);
			}
			SetProperties(identifier, parentModule, access, newDataType, newDefaultData);
		}

		internal void RefreshDefaultDataType()
		{
			if ((dataType != null) && !dataType.IsGeneric && dataType.IsValid)
			{
				var data = defaultData;
				defaultData = dataType.ToGarmetraType().NewData();
				defaultData.TryAssignFrom(data);
			}
		}

		/// <summary>Sets the default value undo-ably.</summary>
		public void SetDefaultData(Data newDefaultData)
		{
			Data dataWithType = DataHelper.ToNilableDataOfType(newDefaultData, dataType);
			if (defaultData != null && defaultData.Equals(dataWithType))
				return;

			ChangeService.BeginTransaction();
			try
			{
				ChangeService.OnBeforeGlobalParameterDataChanged(this);
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new GlobalParameterDefaultDataChangeUndoAction(this));
				defaultData = dataWithType;
				ChangeService.OnGlobalParameterDataChanged(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		/// <summary>
		/// Lists the macrofilters that would lose sight of the parameter if it moved to <paramref name="newParentModule"/>
		/// with <paramref name="newAccess"/>: those of other modules reading or writing it while it is private.
		/// </summary>
		public void GetDependentsAfterModuleAccessChange(ProgramModule newParentModule, GlobalParameterAccess newAccess, out List<Macrofilter> dependingMacros)
		{
			dependingMacros = new List<Macrofilter>();
			if ((newAccess == Access && newParentModule == ParentModule) || newAccess == GlobalParameterAccess.Public)
				return;

			foreach (var macro in ParentProgram.AllMacrofilters.Where(m => m.ParentModule != newParentModule))
			{
				bool uses = macro.EnumerateInstances().Any(i =>
					(i.FilterType is GlobalParameterAccessRepoItem accessItem && accessItem.HasParameter(this)) ||
					i.Inputs.Any(input => input.IsConnected && input.Connection.SourcePort == this));
				if (uses)
					dependingMacros.Add(macro);
			}
		}

		/// <summary>Sets the properties of the parameter undo-ably. All parameters must be valid.</summary>
		public void SetProperties(string name, ProgramModule parentModule, GlobalParameterAccess access, PinDataType dataType, Data defaultData)
		{
			if (identifier == name && this.dataType == dataType && this.parentModule == parentModule && this.access == access &&
				this.defaultData != null && this.defaultData.Equals(defaultData))
				return;

			string explanation;
			if (identifier != name && !ParentProgram.IsValidGlobalIdentifier(name, out explanation))
				throw new InvalidOperationException("Unable to set new name for global parameter. " + explanation);
			if ((dataType == null) || dataType.IsGeneric)
				throw new ArgumentException("Invalid data type for global parameter.");
			List<Macrofilter> offenders;
			GetDependentsAfterModuleAccessChange(parentModule, access, out offenders);
			if (offenders.Count > 0)
				throw new InvalidOperationException("Unable to change global parameter access or parent module because it would break existing connections to macrofilters.");

			Data dataWithType = dataType.IsValid ? DataHelper.ToNilableDataOfType(defaultData, dataType) : new Null();
			string prevName = identifier;

			ChangeService.BeginTransaction();
			try
			{
				GlobalParameterChangeUndoAction undoAction = null;
				if (ChangeService.IsUndoEngineActive)
					undoAction = new GlobalParameterChangeUndoAction(this, name);

				if (identifier != name)
				{
					identifier = name;
					foreach (var c in Connections)
						c.Name = name;
					ChangeService.OnPortNameChanged(this);
				}

				if (this.dataType != dataType)
					PortAttributesContainer.AttributeTypeChanged(this);
				bool modesChanged = this.dataType != dataType || this.parentModule != parentModule || this.access != access;
				this.dataType = dataType;
				this.parentModule = parentModule;
				this.access = access;
				this.defaultData = dataWithType;

				if (modesChanged)
				{
					foreach (var m in Connections.Select(c => c.DestinationPort.ParentMacro).Where(m => m != null).Distinct())
					{
						if (!m.IsModeAutomationSuspended)
							m.RefreshInstanceModes();
					}
				}

				ParentProgram.NotifyChangeOfGlobalParameter(this, prevName);

				if (undoAction != null && ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(undoAction);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		#endregion

		#region Execution

		/// <summary>Sends the default value to the running executor.</summary>
		public unsafe void SendDefaultDataToExecutor()
		{
			IntPtr variable = Executor.GetGlobalParameterPointer(Identifier);
			if (variable == IntPtr.Zero)
				return;
			byte[] data = DataHelper.SerializeGarmetra(defaultData);
			fixed (byte* dataPtr = data)
			{
				if (!Executor.SetGlobalParameterStream(variable, new IntPtr(dataPtr)))
					throw new Exception("Failed to set global parameter data to executor.");
			}
		}

		/// <summary>Marks the filter instances reading the parameter as out of date, so the executor runs them again.</summary>
		public void DesynchronizeConnectedObjects()
		{
			foreach (var input in Connections.Select(c => c.DestinationPort).OfType<FilterInstanceInput>())
			{
				var filter = input.ParentFilter;
				foreach (var macroInstance in filter.ParentMacro.Instances.Where(i => i.InitializedInExecutor))
					filter.SetDesynchronizationState(macroInstance.ExecutorId);
			}
		}

		#endregion
	}
}

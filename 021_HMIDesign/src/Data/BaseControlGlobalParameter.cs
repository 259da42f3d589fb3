using System;

using WelreVio;
using WelreVio.Program;

using Garmetra;

using ZENLEVIO.Common;

using HMI.Data;


namespace HMI.Design.Data
{
	using Data = Garmetra.Data;

	//------------------------------------------------------------------------
	// class BaseControlGlobalParameter
	//------------------------------------------------------------------------

	/// <summary>
	/// Represents external filter program output from HMI control.
	/// </summary>
	internal abstract class BaseControlGlobalParameter : GlobalParameterBase
	{
		#region Construction

		/// <summary>
		/// The imposed mode is computed once, at construction, from the converter and the type. It
		/// is not recomputed if the type changes.
		/// </summary>
		internal BaseControlGlobalParameter(ProgramModule parentModule, IGarmetraConverter converter, PinDataType type)
			: base(parentModule)
		{
			this.type = type;
			imposedConnectionMode = FindImposedConnectionMode(converter, type);
		}

		/// <summary>
		/// Takes over the placeholder's module and identifier, so links that refer to that
		/// identifier resolve to this parameter.
		/// </summary>
		internal BaseControlGlobalParameter(GlobalParameterBase placeholder, IGarmetraConverter converter, PinDataType type)
			: base(placeholder.ParentModule, placeholder.Identifier)
		{
			this.type = type;
			imposedConnectionMode = FindImposedConnectionMode(converter, type);
		}

		protected BaseControlGlobalParameter(BaseControlGlobalParameter stencil, ProgramModule parentModule)
			: base(stencil, parentModule)
		{
			type = stencil.type;
			imposedConnectionMode = stencil.imposedConnectionMode;
		}

		#endregion Construction

		#region Private methods

		// Acquires imposed connection mode.
		private static ConnectionMode FindImposedConnectionMode(IGarmetraConverter converter, PinDataType externalType)
		{
			// Only the Conditional flag is carried over from the conversion result. An invalid
			// conversion still yields a mode with no flags.
			GarmetraConversionMode convMode = converter.CheckConversionTo(externalType.ToGarmetraType());
			ConnectionMode.ModeFlags flags = ConnectionMode.ModeFlags.Normal;
			if ((convMode & GarmetraConversionMode.Conditional) != 0)
				flags |= ConnectionMode.ModeFlags.Conditional;
			return new ConnectionMode(flags);
		}

		#endregion Private methods

		#region Global parameters

		/// <summary>
		/// Gets the short type description for this item.
		/// </summary>
		/// <value>The item type description.</value>
		public override string ItemType
		{
			get { return "HMI control output".Tr(); }
		}

		/// <summary>
		/// Gets the string displayed in the tooltip title.
		/// </summary>
		/// <value>String displayed in the tooltip title.</value>
		public override string TooltipTitle
		{
			get { return "HMI"; }
		}

		/// <summary>
		/// Gets the hardwired connection mode of this parameter.
		/// </summary>
		/// <value>The connection mode.</value>
		protected internal override ConnectionMode ImposedConnectionMode
		{
			get { return imposedConnectionMode; }
		}

		/// <summary>
		/// Gets the data type of this parameter.
		/// </summary>
		/// <value>The data type of the parameter.</value>
		public override PinDataType DataType
		{
			get { return type; }
		}

		/// <summary>
		/// Gets neither <see cref="GlobalParameterAccess.Publish"/> nor
		/// <see cref="GlobalParameterAccess.Consume"/> flags, as it's a general property
		/// which applies to all global parameters.
		/// </summary>
		/// <value>Always return <c>GlobalParameterAccess.Private</c>.</value>
		public override GlobalParameterAccess Access
		{
			get { return GlobalParameterAccess.Private; }
		}

		#endregion

		#region Overriden connection related methods

		/// <summary>
		/// Checks whether this instance can be connected with specified input port.
		/// </summary>
		/// <param name="input">The input port.</param>
		/// <param name="errorMessage">The error message.</param>
		/// <returns><c>True</c> if connection is possible; otherwise, <c>false</c>.</returns>
		protected override bool CheckConnectionWith(InputPort input, out string errorMessage)
		{
			// The checks are: the target is a filter input, it is not expanded, and its type is
			// valid, non-generic and exactly equal to this type, including nullability.
			if (!(input is FilterInstanceInput))
			{
				errorMessage = "Connection requires filter input".Tr();
				return false;
			}
			if (((GarmetraTypedInput)input).IsExpanded)
			{
				errorMessage = "Cannot connect with expanded port".Tr();
				return false;
			}
			if (!input.DataType.IsValid ||
				input.DataType.IsGeneric ||
				!type.Equals(input.DataType, PinDataType.TypeEquality.FullTypeEquality))
			{
				errorMessage = "Connection data types mismatch".Tr();
				return false;
			}
			errorMessage = string.Empty;
			return true;
		}

		/// <summary>
		/// Called when connection is added to this port.
		/// </summary>
		/// <param name="con">The connection.</param>
		protected override void OnConnectionAdded(Connection con)
		{
			base.OnConnectionAdded(con);
			string errorMsg;
			// The connection is accepted as it is, and marked broken if the check fails.
			if (!CheckConnectionWith(con.DestinationPort, out errorMsg))
				con.SetBroken(true, errorMsg);
		}

		/// <summary>
		/// Called when data type of the connected input port is changed.
		/// </summary>
		/// <param name="input">The input.</param>
		protected internal override void OnConnectedInputPortDataTypeChanged(InputPort input)
		{
			base.OnConnectedInputPortDataTypeChanged(input);
			FilterInstanceInput instInput = input as FilterInstanceInput;
			// Type changes are handled only for filter inputs in the same program that are
			// currently fed by this parameter and have a concrete type.
			if (instInput == null || instInput.ParentProgram != ParentProgram)
				return;
			if (!input.DataType.IsValid || input.DataType.IsGeneric)
				return;
			if (!input.IsConnected || input.Connection.SourcePort != this)
				return;
			// If the type is still equal under shallow nullable comparison, nothing happens.
			// Otherwise a subclass moves the link to a source of a better-matching type.
			if (DataType.Equals(input.DataType,
				PinDataType.TypeEquality.BasicTypeEquality))
			{
				return;
			}
			HandleInstanceInputTypeChange(instInput);
		}

		protected abstract void HandleInstanceInputTypeChange(FilterInstanceInput input);
		#endregion Overriden connection related methods

		#region Private fields

		// Parameter data type
		private PinDataType type;

		// Connection mode imposed by this port
		private ConnectionMode imposedConnectionMode;

		#endregion Private fields
	}


	internal class ControlGlobalParameter : BaseControlGlobalParameter
	{
		#region Construction

		internal ControlGlobalParameter(ControlOutput parent, PinDataType type)
			: base(parent.ParentControl.ParentService.ProgramModel.MainModule, parent.Converter, type)
		{
			this.parent = parent;
		}

		internal ControlGlobalParameter(GlobalParameterBase placeholder, ControlOutput parent, PinDataType type)
			: base(placeholder, parent.Converter, type)
		{
			this.parent = parent;
		}

		#endregion Construction

		#region Public properties

		/// <summary>
		/// The name comes from the owning control output, so all typed parameters of one output
		/// share it.
		/// </summary>
		public override string Name
		{
			get { return parent.Name; }
		}

		#endregion Public properties

		#region Location description

		/// <summary>
		/// Gets the short language independent location description.
		/// </summary>
		/// <value>The language independent location description.</value>
		public override string ShortLocationDescription
		{
			get { return parent.ParentControl.ShortLocationDescription + "." + Name; }
		}

		/// <summary>
		/// Gets the language dependent location description.
		/// </summary>
		/// <value>The language dependent location description.</value>
		public override string FullLocationDescription
		{
			get { return parent.ParentControl.FullLocationDescription + "." + Name; }
		}

		/// <summary>
		/// Gets the item displayed on the parent tree node.
		/// </summary>
		/// <value>The parent item.</value>
		public override IDescribedItem ParentDescription
		{
			get { return parent.ParentControl; }
		}

		public override PinDataType OriginalDataType
		{
			get { return parent.DataType; }
		}

		#endregion Locations description

		#region Additional public properties

		/// <summary>
		/// Gets the HMI control that owns this parameter.
		/// </summary>
		/// <value>The parent control.</value>
		public ControlOutput ParentOutput
		{
			get { return parent; }
		}

		public override string Tip
		{
			get { return parent.Tip; }
		}

		/// <summary>
		/// Gets the default data that shall be used to initialize this parameter for external flow execution.
		/// </summary>
		/// <value>The default data.</value>
		public override Data DefaultData
		{
			get
			{
				// For Conditional and Optional types, the control value is converted into the item
				// type and then wrapped. If the conversion gives null, the wrapper keeps its fresh
				// default.
				Data data = DataType.ToGarmetraType().NewData();
				if (data.TypeKind == TypeKind.CONDITIONAL)
				{
					Data itemData = data.Type.GetRootType().asConditionalType().ItemType.NewData();
					parent.Converter.ConvertToGarmetra(parent.GetData(), ref itemData);
					if (itemData != null)
						data.AssignFrom(itemData);
				}
				else if (data.TypeKind == TypeKind.OPTIONAL)
				{
					Data itemData = data.Type.GetRootType().asOptionalType().ItemType.NewData();
					parent.Converter.ConvertToGarmetra(parent.GetData(), ref itemData);
					if (itemData != null)
						data.AssignFrom(itemData);
				}
				else
				{
					parent.Converter.ConvertToGarmetra(parent.GetData(), ref data);
					// A plain type whose conversion gives null falls back to a Null value, so this
					// property never returns null.
					if (data == null)
						data = new Null();
				}
				return data;
			}
		}

		/// <summary>
		/// Attempts to lock the output of external parameter for reading.
		/// </summary>
		/// <param name="instanceId">The caller instance identifier.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns>Locked output on success; <seealso cref="PortStreamRef.Empty"/> on failure.</returns>
		public override PortStreamRef LockDataStream(int instanceId, int timeout)
		{
			// Data is available only while execution has stored a value. Otherwise an empty stream
			// is returned.
			if (executionDataState != null)
				return PortStreamRef.FromGarmetraData(executionDataState);
			return PortStreamRef.Empty;
		}

		#endregion Additional public properties

		#region Undo related methods
		public override IUndoPortLocator CreatePortLocator()
		{
			return new UndoControlGlobalParameterLocator(this);
		}
		#endregion Undo related methods

		#region Overriden connection related methods

		/// <summary>
		/// Occurs when connection is added.
		/// </summary>
		/// <param name="con">The connection.</param>
		protected override void OnConnectionAdded(Connection con)
		{
			// The parameter is registered as an external on its first connection. Connections into
			// a temporary macro do not register it.
			if (!ParentProgram.Externals.Contains(this))
			{
				if (con.DestinationPort.ParentMacro == null || !con.DestinationPort.ParentMacro.IsTemporary)
					ParentProgram.AddExternal(this);
			}
			base.OnConnectionAdded(con);
			// The name is set after base processing, so the label comes from the owning output.
			parent.SetConnectionName(con);
		}

		protected override void OnConnectionRemoved(Connection con)
		{
			base.OnConnectionRemoved(con);
			// The last disconnect removes this typed parameter from its output, so unused type
			// variants do not stay behind.
			if (!IsConnected)
				parent.RemovePort(this);
		}

		protected override void HandleInstanceInputTypeChange(FilterInstanceInput input)
		{
			HMIOutputConnector connector = parent.Connector;
			string errorMessage;
			if (!connector.CanConnectWith(input, out errorMessage))
				return;
			// The connector picks the type this output would need for the new input type. The link
			// moves only if that type differs, maps to an existing parameter, and that parameter
			// is not this one.
			PinDataType dataType = connector.GetResultingDataType(input);
			if (dataType == null)
				return;
			ControlGlobalParameter param = parent.GetPort(dataType);
			if (param == null || param == this)
				return;
			SwitchConnectionToNewSource(input, param);
		}

		#endregion Overriden connection related methods

		#region Data state methods

		/// <summary>
		/// Sets the execution data in the component.
		/// </summary>
		internal void SetExecutionData(Data data)
		{
			this.executionDataState = data;
		}

		/// <summary>
		/// Resets the execution state of the component.
		/// </summary>
		internal void ResetExecutionState()
		{
			executionDataState = null;
		}

		#endregion Data state methods

		#region Clonning protocol

		/// <summary>
		/// Creates a deep copy of this object.
		/// </summary>
		public override GlobalParameterBase CloneDeep(ProgramModule clonedParentModule)
		{
			// The dummy copies the default data, so a cloned model keeps the current control value
			// without a live control.
			if (clonedParentModule == null)
				throw new ArgumentNullException("clonedParentModule");
			return new ControlGlobalParameterDummy(clonedParentModule, this);
		}
		#endregion Clonning protocol

		#region Private fields

		// Parent control
		private ControlOutput parent;

		// Data state of the component
		private Data executionDataState;

		#endregion Private fields
	}

	internal class UndoControlGlobalParameterLocator : UndoHMIControlLocator, IUndoPortLocator
	{
		public UndoControlGlobalParameterLocator(ControlGlobalParameter parameter)
			: base(parameter.ParentOutput.ParentControl)
		{
			propertyName = parameter.ParentOutput.ControlProperty.Name;
			providerName = PropertyHelper.GetProvider(parameter.ParentOutput.ControlProperty)?.Site.Name;
			// The full type expression is stored, because one control output can have a separate
			// parameter for each data type.
			parameterType = parameter.DataType.GetFullTypeExpression();
		}
		public ControlGlobalParameter GetParameter()
		{
			HMIControl control = GetControl();
			var provider = providerName == null ? null : GetComponent(providerName);
			ControlOutput output = control.FindOutput(propertyName, provider);
			if (output == null)
				throw new InvalidOperationException(string.Format("Unable to locate control output \"out{0}\" of HMI control \"{1}\".", propertyName, control.FullLocationDescription));
			// The parameter is looked up or created again by the stored type.
			return output.GetPort(new PinDataType(parameterType));
		}

		public Port GetPort()
		{
			return GetParameter();
		}

		protected bool Equals(UndoControlGlobalParameterLocator other)
		{
			return base.Equals(other) && propertyName == other.propertyName && providerName == other.providerName && parameterType == other.parameterType;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ propertyName.GetHashCode() ^ parameterType.GetHashCode() ^ (providerName != null ? providerName.GetHashCode() : 0);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as UndoControlGlobalParameterLocator);
		}

		// Name of the control property
		private string propertyName;

		// Name of the property provider
		private string providerName;

		// Full type expression of the parameter
		private string parameterType;
	}
	//------------------------------------------------------------------------
	// class ControlGlobalParameterDummy
	//------------------------------------------------------------------------

	internal class ControlGlobalParameterDummy : BaseControlGlobalParameter
	{
		#region Construction
		public ControlGlobalParameterDummy(ProgramModule parentModule, ControlGlobalParameter basePort)
			: base(basePort, parentModule)
		{
			name = basePort.Name;
			// A deep copy, so the clone's default does not change when the live value changes
			// later.
			defaultData = basePort.DefaultData.CloneDepth();
			baseControlOutput = basePort.ParentOutput;
		}

		private ControlGlobalParameterDummy(ProgramModule parentModule, ControlGlobalParameterDummy basePort)
			: base(basePort, parentModule)
		{
			name = basePort.name;
			defaultData = basePort.defaultData.CloneDepth();
			baseControlOutput = basePort.baseControlOutput;
		}

		public ControlGlobalParameterDummy(PinDataType type, ControlGlobalParameterDummy basePort)
			: base(basePort.ParentModule, basePort.baseControlOutput.Converter, type)
		{
			name = basePort.Name;
			baseControlOutput = basePort.baseControlOutput;
			// Re-typing starts from a fresh value of the new type. The assignment from the old
			// default is only attempted, so an incompatible value leaves the fresh default.
			defaultData = type.ToGarmetraType().NewData();
			defaultData.TryAssignFrom(basePort.DefaultData);
		}

		#endregion Construction

		#region Public properties
		public override Data DefaultData
		{
			get { return defaultData; }
		}

		public override string Name
		{
			get { return name; }
		}

		#endregion Public properties

		#region Location description
		/// <summary>
		/// Gets the short language independent location description.
		/// </summary>
		/// <value>The language independent location description.</value>
		public override string ShortLocationDescription
		{
			get { return string.Format("{0}.{1}", baseControlOutput.ParentControl.ShortLocationDescription, Name); }
		}

		/// <summary>
		/// Gets the language dependent location description.
		/// </summary>
		/// <value>The language dependent location description.</value>
		public override string FullLocationDescription
		{
			// Unlike the live parameter, this uses the short control description after the fixed
			// "HMI." prefix.
			get { return string.Format("HMI.{0}.{1}", baseControlOutput.ParentControl.ShortLocationDescription, Name); }
		}

		/// <summary>
		/// Gets the item displayed on the parent tree node.
		/// </summary>
		/// <value>The parent item.</value>
		public override IDescribedItem ParentDescription
		{
			get { return null; }
		}

		#endregion Locations description

		#region Additional public properties

		public override PortStreamRef LockDataStream(int instanceId, int timeout)
		{
			return PortStreamRef.Empty;
		}

		public override string Tip
		{
			get { return ""; }
		}

		#endregion Additional public properties

		#region Clonning protocol

		/// <summary>
		/// Creates a deep copy of this object.
		/// </summary>
		public override GlobalParameterBase CloneDeep(ProgramModule clonedParentModule)
		{
			// Cloning places the copy in the module passed in.
			return new ControlGlobalParameterDummy(clonedParentModule, this);
		}
		#endregion Clonning protocol

		#region Unsupported functionality
		public override IUndoPortLocator CreatePortLocator()
		{
			throw new NotSupportedException("Unable to create port locator in cloned HMI control output.");
		}
		#endregion Unsupported functionality

		#region Overriden connection related methods

		protected override void OnConnectionAdded(Connection con)
		{
			base.OnConnectionAdded(con);
			baseControlOutput.SetConnectionName(con);
		}

		protected override void OnConnectionRemoved(Connection con)
		{
			base.OnConnectionRemoved(con);
			// A dummy with no connections removes itself.
			if (!IsConnected)
				Remove();
		}

		protected override void HandleInstanceInputTypeChange(FilterInstanceInput input)
		{
			HMIOutputConnector connector = baseControlOutput.Connector;
			string errorMessage;
			if (!connector.CanConnectWith(input, out errorMessage))
				return;
			PinDataType dataType = connector.GetResultingDataType(input);
			if (dataType == null)
				return;
			// A dummy always creates a new dummy of the resulting type. It does not look up an
			// existing one.
			ControlGlobalParameterDummy param = new ControlGlobalParameterDummy(dataType, this);
			SwitchConnectionToNewSource(input, param);
		}

		#endregion Overriden connection related methods

		#region Private fields

		// Name
		private string name;

		// Default data
		private Data defaultData;

		// Parent control
		private ControlOutput baseControlOutput;
		#endregion Private fields
	}
}

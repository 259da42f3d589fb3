using System;
using System.Collections.Generic;
using System.ComponentModel;

using WelreVio;
using WelreVio.Program;
using WelreVio.UndoEngine;

using ZENLEVIO.Common;

using Garmetra;

using HMI.Data;

using Action = System.Action;
using GarmetraType = Garmetra.Type;


namespace HMI.Design.Data
{
	//------------------------------------------------------------------------
	// Class BaseControlInput
	//------------------------------------------------------------------------

	/// <summary>
	/// Represents an HMI control input port.
	/// </summary>
	internal abstract class BaseControlInput : ExternalInputPort
	{
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseControlInput"/> class.
		/// </summary>
		/// <param name="parentModel">The parent model.</param>
		/// <param name="property">The control property associated with this port.</param>
		internal BaseControlInput(ProgramModel parentModel, PropertyDescriptor property)
		{
			// Both arguments are required, and the converter lookup below needs the property
			// before anything is assigned.
			if (parentModel == null)
				throw new ArgumentNullException("parentModel");
			if (property == null)
				throw new ArgumentNullException("property");
			// The converter for the property's CLR type decides which program data types can feed
			// this port. A property with no converter cannot become an input port at all.
			converter = GarmetraConverterFactory.GetConverter(property.PropertyType);
			if (converter == null)
			{
				throw new InvalidOperationException(
						string.Format("Cannot create HMI control input port for property \"{0}\" - no appropriate converter found.", property.Name));
			}
			this.parentModel = parentModel;
			this.property = property;
			userName = null;
			// The port type is taken from the property's own descriptor. Every compatibility check
			// compares incoming types against this value.
			suggestedDataType = PortTypeInfo.GetPortType(property);
			currentMode = ConnectionMode.Normal;
			isHidden = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseControlInput"/> class.
		/// </summary>
		/// <param name="parentModel">The parent model.</param>
		/// <param name="stencil">The port to copy from.</param>
		protected BaseControlInput(ProgramModel parentModel, BaseControlInput stencil)
		{
			// Copy constructor for clones. It takes no null checks and reuses the stencil's
			// property, converter and current mode, so the clone type-checks exactly like the port
			// it mimics.
			this.parentModel = parentModel;
			property = stencil.property;
			converter = stencil.converter;
			userName = stencil.userName;
			suggestedDataType = stencil.suggestedDataType;
			currentMode = stencil.currentMode;
			isHidden = stencil.isHidden;
		}

		#endregion Construction

		#region Public properties

		/// <summary>
		/// Gets the name of the port.
		/// </summary>
		/// <value>The port name.</value>
		public override string Name
		{
			// The port name is the property name with an "in" prefix. The locator error text and
			// the sibling search depend on this form.
			get { return "in" + property.Name; }
		}

		/// <summary>
		/// Gets the control property associated with port.
		/// </summary>
		/// <value>The control property.</value>
		public MemberDescriptor ControlProperty
		{
			get { return property; }
		}

		/// <summary>
		/// Gets the virtual property of the port.
		/// </summary>
		/// <value>The port property.</value>
		public override PortPropertyName Property
		{
			get { return PortPropertyName.Empty; }
		}

		/// <summary>
		/// Gets the user name of the port.
		/// </summary>
		/// <value>The user name.</value>
		public string UserName
		{
			get { return userName; }
			protected set { userName = value; }
		}

		/// <summary>
		/// Gets the name of parent control.
		/// </summary>
		public abstract string ParentControlName { get; }

		/// <summary>
		/// Gets the short type description for this item.
		/// </summary>
		/// <value>The item type description.</value>
		public override string ItemType
		{
			get { return "HMI control input".Tr(); }
		}

		/// <summary>
		/// Gets the parent program.
		/// </summary>
		/// <value>The parent program.</value>
		public override ProgramModel ParentProgram
		{
			get { return parentModel; }
		}

		/// <summary>
		/// Gets the program change service.
		/// </summary>
		/// <value>The program change service.</value>
		protected override ProgramChangeService ChangeService
		{
			get { return parentModel.ChangeService; }
		}

		/// <summary>
		/// Gets the text for description tooltip.
		/// </summary>
		public override string Tip
		{
			get { return property.Description; }
		}

		/// <summary>
		/// Attempts to lock the output of external port for reading.
		/// </summary>
		/// <param name="instanceId">The calling instance identifier.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns>Locked output on success; <seealso cref="PortStreamRef.Empty"/> on failure.</returns>
		public override PortStreamRef LockDataStream(int instanceId, int timeout)
		{
			// A control input only receives data, so it never offers a readable stream.
			return PortStreamRef.Empty;
		}

		#endregion Public properties

		#region Protected overriden methods

		/// <summary>
		/// Gets the connection mode imposed by this port.
		/// </summary>
		/// <value>The connection mode imposed by this port.</value>
		protected internal override ConnectionMode ConnectionMode
		{
			get { return currentMode; }
		}

		/// <summary>
		/// Gets the data type of the port.
		/// </summary>
		/// <value>The port data type.</value>
		public override PinDataType DataType
		{
			get { return suggestedDataType; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether port appears as hidden on the HMT tree.
		/// </summary>
		/// <value><c>true</c> if this instance is hidden; otherwise, <c>false</c>.</value>
		public bool IsHidden
		{
			get { return isHidden; }
			set
			{
				// A connected port must stay visible on the tree. Asking to hide it while
				// connected clears the flag instead of setting it.
				if (IsConnected)
				{
					isHidden = false;
					return;
				}
				isHidden = value;
			}
		}

		#endregion Protected overriden methods

		#region Private methods

		/// <summary>
		/// Works out how a source of the given type would feed this port. It returns Invalid for a
		/// null or generic type, or when the converter rejects the conversion.
		/// </summary>
		private ConnectionMode FindConnectionModeWith(PinDataType type)
		{
			if (type == null || type.IsGeneric)
				return ConnectionMode.Invalid;
			GarmetraType garmetraType = type.ToGarmetraType();
			// If the port cannot hold nil, an Optional or Conditional wrapper on the source is
			// unwrapped, so the converter checks the item type inside it.
			if (!suggestedDataType.IsNillable)
			{
				if (garmetraType.GetRootType().Kind == TypeKind.OPTIONAL)
					garmetraType = garmetraType.GetRootType().asOptionalType().ItemType;
				else if (garmetraType.GetRootType().Kind == TypeKind.CONDITIONAL)
					garmetraType = garmetraType.GetRootType().asConditionalType().ItemType;
			}
			GarmetraConversionMode convMode = converter.CheckConversionFrom(garmetraType);
			if (convMode == GarmetraConversionMode.InvalidConversion)
				return ConnectionMode.Invalid;

			ConnectionMode.ModeFlags flags = ConnectionMode.ModeFlags.Normal;
			// A nillable source feeding a non-nillable port adds the Conditional flag.
			if (type.IsNillable && !suggestedDataType.IsNillable)
				flags |= ConnectionMode.ModeFlags.Conditional;
			if ((convMode & GarmetraConversionMode.Conditional) != 0)
				flags |= ConnectionMode.ModeFlags.Conditional;
			// A source with a lower array rank than the port adds the Singleton flag. For example, a
			// rank 0 source feeding a rank 1 port gives Singleton.
			if (suggestedDataType.ArrayRank > type.ArrayRank)
				flags |= ConnectionMode.ModeFlags.Singleton;
			return new ConnectionMode(flags);
		}

		#endregion Private methods

		#region Protected methods

		/// <summary>
		/// Sets the name of the connection.
		/// </summary>
		/// <param name="con">The connection.</param>
		protected void SetConnectionName(Connection con)
		{
			// The connection label is "HMI" when there is no user name, and "Name (HMI)" when
			// there is one.
			if (string.IsNullOrEmpty(userName))
				con.Name = "HMI";
			else
				con.Name = string.Format("{0} (HMI)", userName);
		}

		/// <summary>
		/// Checks the connection with specified output.
		/// </summary>
		/// <param name="output">The output.</param>
		/// <param name="outputDataType">The output data type.</param>
		/// <param name="inputDataType">Type of the input data.</param>
		/// <param name="errorMessage">The error message.</param>
		/// <returns><c>True</c> if connection is possible; otherwise, <c>false</c>.</returns>
		protected override bool CheckConnectionWith(OutputPort output, PinDataType outputDataType, PinDataType inputDataType, out string errorMessage)
		{
			// The checks run in order: source kind, then type compatibility, then encryption. The
			// first failure sets the message that is returned.
			if (!(output is FilterInstanceOutput))
			{
				errorMessage = "Connection requires filter instance output as source".Tr();
				return false;
			}
			if (!FindConnectionModeWith(outputDataType).IsValid)
			{
				errorMessage = "Incompatible data types".Tr();
				return false;
			}
			if (output.ParentModule.IsEncrypted)
			{
				errorMessage = "Cannot be connected with filter in encrypted module.".Tr();
				return false;
			}
			errorMessage = string.Empty;
			return true;
		}

		/// <summary>
		/// Called when this port is connected with new connection.
		/// </summary>
		/// <param name="con">The connection.</param>
		protected override void OnConnectionAdded(Connection con)
		{
			base.OnConnectionAdded(con);
			// The name and the visible state are applied before validation, so a connection that
			// ends up broken still gets its label and is shown.
			SetConnectionName(con);
			isHidden = false;
			// A source of the wrong kind is kept but marked broken, and the mode falls back to
			// Normal.
			if (!(con.SourcePort is FilterInstanceOutput))
			{
				con.SetBroken(true, "Connection requires filter instance output as source".Tr());
				currentMode = ConnectionMode.Normal;
				return;
			}
			ConnectionMode mode;
			try
			{
				// The source type can throw here. Any exception is treated as an encrypted source
				// and gives the Encrypted mode, which is later tested for validity.
				mode = FindConnectionModeWith(con.SourcePort.DataType);
			}
			catch
			{
				mode = new ConnectionMode(ConnectionMode.ModeFlags.Invalid);
			}
			if (!mode.IsValid)
			{
				con.SetBroken(true, "Incompatible data types".Tr());
				currentMode = ConnectionMode.Normal;
				return;

			}
			currentMode = mode;
		}

		/// <summary>
		/// Called when changed source is connected to this port.
		/// </summary>
		protected override void OnConnectedSourceChanged()
		{
			base.OnConnectedSourceChanged();
			ConnectionMode mode;
			try
			{
				// The source-changed handler does the same evaluation as the add handler, but it
				// can also clear a broken state once the types match again.
				mode = FindConnectionModeWith(Connection.SourcePort.DataType);
			}
			catch
			{
				mode = new ConnectionMode(ConnectionMode.ModeFlags.Invalid);
			}
			if (!mode.IsValid)
			{
				Connection.SetBroken(true, "Incompatible data types".Tr());
				currentMode = ConnectionMode.Normal;
				return;
			}
			// Only a connection that is still attached and currently broken gets un-broken.
			if (IsConnected && Connection.IsBroken)
				Connection.SetBroken(false, "");
			currentMode = mode;
		}

		/// <summary>
		/// Called when connection is removed from this port.
		/// </summary>
		/// <param name="con">The connection.</param>
		protected override void OnConnectionRemoved(Connection con)
		{
			base.OnConnectionRemoved(con);
			// With no connection, the mode returns to Normal.
			currentMode = ConnectionMode.Normal;
		}

		#endregion Protected methods

		#region Public methods

		/// <summary>
		/// Finds sibling of this port in cloned program model.
		/// </summary>
		/// <param name="clonedModel">The cloned model.</param>
		/// <returns>The port sibling.</returns>
		public override Port FindSibling(ProgramModel clonedModel)
		{
			// First looks for an existing input in the cloned model that is bound to the same
			// control name and property. If none is found, a fresh dummy is made, so repeated
			// lookups reuse the same port.
			foreach (Connection con in clonedModel.AllConnections)
			{
				BaseControlInput input = con.DestinationPort as BaseControlInput;
				// The match uses names rather than references, because clones may hold dummies in
				// place of the real controls.
				if (input != null && input.ParentControlName == ParentControlName && input.ControlProperty.Name == property.Name)
					return input;
			}
			return CloneDeep(clonedModel);
		}

		#endregion Public methods

		#region Private fields

		// Parent model
		private ProgramModel parentModel;

		// Property descriptor
		private PropertyDescriptor property;

		// Converter used to unpack internal data
		private IGarmetraConverter converter;

		// Suggested data type of port
		private PinDataType suggestedDataType;

		// Current connection mode
		private ConnectionMode currentMode;

		// User name
		private string userName;

		// Is this port hidden?
		private bool isHidden;

		#endregion Private fields
	}

	//------------------------------------------------------------------------
	// class ControlInput
	//------------------------------------------------------------------------

	/// <summary>
	/// Represents an HMI control input which input data are reflected to
	/// value of the property of the HMI control.
	/// </summary>
	internal class ControlInput : BaseControlInput, IControlPort
	{
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="ControlInput"/> class.
		/// </summary>
		/// <param name="parentModel">The parent model.</param>
		/// <param name="parent">The HMI control that uses this port.</param>
		/// <param name="property">The property of HMI control.</param>
		/// <param name="userPort">If set to <c>true</c> this port is user port.</param>
		internal ControlInput(ProgramModel parentModel, HMIControl parent, PropertyDescriptor property, bool userPort) : base(parentModel, property)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");
			this.parent = parent;
			// The attribute may be absent, in which case this stays null. The comparer sorts such
			// ports last.
			portAttribute = property.Attributes[typeof(HMIPortPropertyAttribute)] as HMIPortPropertyAttribute;
			isUserPort = userPort;
		}

		#endregion Construction

		#region Public properties

		/// <summary>
		/// Gets the HMI control that uses this port.
		/// </summary>
		/// <value>The parent HMI control.</value>
		public HMIControl ParentControl
		{
			get { return parent; }
		}

		/// <summary>
		/// Gets the HMI port attribute.
		/// </summary>
		/// <value>The HMI port attribute.</value>
		public HMIPortPropertyAttribute PortAttribute
		{
			get { return portAttribute; }
		}

		/// <summary>
		/// Gets the name of parent control.
		/// </summary>
		public override string ParentControlName
		{
			get { return parent.Name; }
		}

		/// <summary>
		/// Gets a value indicating whether this port is user port.
		/// </summary>
		public bool IsUserPort
		{
			get { return isUserPort; }
		}

		#endregion Public properties

		#region Public methods

		/// <summary>
		/// Sets the name of port that will be used by HMI system.
		/// </summary>
		/// <param name="name">The name to set.</param>
		public void SetUserName(string name)
		{
			// The name is trimmed, and an empty or whitespace-only name becomes null, so "clear
			// the name" has a single form.
			if (name != null)
				name = name.Trim();
			if (name == string.Empty)
				name = null;
			// An unchanged name returns early, so no empty undo step or change notification is
			// produced.
			if (name == UserName)
				return;
			// The undo record, the new name and the connection rename all happen in one
			// transaction, so a single undo reverts all of them.
			ChangeService.BeginTransaction();
			try
			{
				// The undo action is added before the name changes, which lets it capture the
				// previous name.
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new HMIControlPortUserNameChangeUndoAction(this));
				UserName = name;
				if (IsConnected)
				{
					SetConnectionName(Connection);
					ChangeService.OnConnectionChanged(Connection);
				}
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		/// <summary>
		/// Undo keeps a locator instead of the port object, so the port can be found again after it
		/// is recreated.
		/// </summary>
		public override IUndoPortLocator CreatePortLocator()
		{
			return new UndoControlInputPortLocator(this);
		}

		#endregion Public methods

		#region Location description

		/// <summary>
		/// Gets the short language independent location description.
		/// </summary>
		/// <value>The language independent location description.</value>
		public override string ShortLocationDescription
		{
			get { return string.Format("{0}.{1}", parent.ShortLocationDescription, Name); }
		}

		/// <summary>
		/// Gets the language dependent location description.
		/// </summary>
		/// <value>The language dependent location description.</value>
		public override string FullLocationDescription
		{
			get { return string.Format("{0}.{1}", parent.FullLocationDescription, Name); }
		}

		/// <summary>
		/// Gets the item displayed on the parent tree node.
		/// </summary>
		/// <value>The parent item.</value>
		public override IDescribedItem ParentDescription
		{
			get { return parent; }
		}

		#endregion Location description

		#region Clonning

		public override ExternalInputPort CloneDeep(ProgramModel parentModel)
		{
			// A clone gets a dummy that holds only the control name, with no reference to the live
			// control.
			return new ControlInputDummy(parentModel, parent.Name, this);
		}

		#endregion Clonning

		#region Overriden methods

		protected override void OnBeforePortRemoved()
		{
			base.OnBeforePortRemoved ();
			// A user name would be lost when the port is removed, so it is recorded for undo. This
			// happens only if a name was set.
			if (!string.IsNullOrEmpty(UserName) && ChangeService.IsUndoEngineActive)
				ChangeService.UndoEngine.AddUndoAction(new HMIControlPortUserNameLostUndoAction(this));
		}

		#endregion Overriden methods

		#region Private fields

		// The parent control
		private HMIControl parent;

		// The port attribute associated with this port
		private HMIPortPropertyAttribute portAttribute;

		// Is this a user defined port?
		private bool isUserPort;

		#endregion Private fields
	}

	//------------------------------------------------------------------------
	// class ControlInputComparer
	//------------------------------------------------------------------------

	/// <summary>
	/// Comparer for two control input ports.
	/// </summary>
	internal class ControlInputComparer : IComparer<ControlInput>
	{
		#region IComparer<ControlInput> Members

		/// <summary>
		/// Performs a comparison of two ControlInput objects and returns a
		/// value indicating whether the first object precedes, follows, or occurs
		/// in the same position in the sort order as the second object.
		/// </summary>
		/// <param name="x">The first receiver field.</param>
		/// <param name="y">The second receiver field.</param>
		/// <returns>
		/// An unsigned integer that indicates the ordering of the two receiver fields.
		/// </returns>
		public int Compare(ControlInput x, ControlInput y)
		{
			// Ports without the attribute sort with int.MaxValue, which places them after all
			// explicitly ordered ports. Ties are broken by display name.
			int sortOrderX = x.PortAttribute != null ? x.PortAttribute.SortingOrder : int.MaxValue;
			int sortOrderY = y.PortAttribute != null ? y.PortAttribute.SortingOrder : int.MaxValue;
			if (sortOrderX < sortOrderY)
				return -1;
			if (sortOrderX > sortOrderY)
				return +1;
			return PortDisplayNameComparison.CompareNames(x.Name, y.Name);
		}
		#endregion
	}

	//------------------------------------------------------------------------
	// class UndoControlInputPortLocator
	//------------------------------------------------------------------------

	/// <summary>
	/// Port locator for HMI control inputs.
	/// </summary>
	internal class UndoControlInputPortLocator : UndoHMIControlLocator, IUndoPortLocator
	{
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoControlInputPortLocator"/> class.
		/// </summary>
		/// <param name="input">The input port to be located.</param>
		public UndoControlInputPortLocator(ControlInput input)
			: base(input.ParentControl)
		{
			propertyName = input.ControlProperty.Name;
			// The provider name stays null when the property has no extender provider. Null and
			// non-null provider names must be told apart when locating and comparing.
			providerName = PropertyHelper.GetProvider(input.ControlProperty)?.Site.Name;
		}

		#endregion Construction

		#region Public methods

		/// <summary>
		/// Gets the control input associated with this locator.
		/// </summary>
		/// <returns>The control input port; throws if could not locate the port.</returns>
		public ControlInput GetControlInput()
		{
			HMIControl control = GetControl();
			IComponent provider = providerName == null ? null : GetComponent(providerName);
			// The port is found again from the control, property name and provider. It throws
			// rather than returning null, because undo cannot continue without the port.
			ControlInput input = control.FindInput(propertyName, provider);
			if (input == null)
				throw new InvalidOperationException(string.Format("Unable to locate HMI control input \"in{0}\" of control \"{1}\".", propertyName, control.FullLocationDescription));
			return input;
		}

		#endregion Public methods

		#region IUndoPortLocator members

		/// <summary>
		/// Gets the port.
		/// </summary>
		/// <returns>The port identified by this locator; throws if could not locate the port.</returns>
		public Port GetPort()
		{
			return GetControlInput();
		}

		#endregion IUndoPortLocator members

		#region Equality comparer and hash code

		protected bool Equals(UndoControlInputPortLocator other)
		{
			return base.Equals(other) && propertyName == other.propertyName && providerName == other.providerName;
		}

		public override int GetHashCode()
		{
			// The hash combines the same fields that Equals compares, with a null provider counted
			// as 0.
			return base.GetHashCode() ^ propertyName.GetHashCode() ^ ((providerName != null) ? providerName.GetHashCode() : 0);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as UndoControlInputPortLocator);
		}
		#endregion

		#region Private fields

		// Name of the control property
		private string propertyName;

		// Name of the property provider
		private string providerName;
		#endregion
	}

	//------------------------------------------------------------------------
	// class ControlInputDummy
	//------------------------------------------------------------------------

	/// <summary>
	/// Dummy of <see cref="ControlInput"/> which is used in cloned models.
	/// It can mimic the original, but no actual data is stored in it.
	/// </summary>
	internal class ControlInputDummy : BaseControlInput
	{
		#region Construction

		// ControlInputDummy.ctor
		public ControlInputDummy(ProgramModel parentModel, string controlName, BaseControlInput baseInput)
			: base(parentModel, baseInput)
		{
			this.controlName = controlName;
		}

		#endregion Construction

		#region Public properties

		/// <summary>
		/// Gets the name of parent control.
		/// </summary>
		public override string ParentControlName
		{
			get { return controlName; }
		}

		/// <summary>
		/// Gets the short language independent location description.
		/// </summary>
		/// <value>The language independent location description.</value>
		public override string ShortLocationDescription
		{
			// Clone descriptions carry a "(clone)" suffix, and the full description uses a fixed
			// "HMI." prefix because no control object is available.
			get { return string.Format("{0}.{1} (clone)", controlName, Name); }
		}

		/// <summary>
		/// Gets the language dependent location description.
		/// </summary>
		/// <value>The language dependent location description.</value>
		public override string FullLocationDescription
		{
			get { return string.Format("HMI.{0}.{1} (clone)", controlName, Name); }
		}

		/// <summary>
		/// Gets the item displayed on the parent tree node.
		/// </summary>
		/// <value>The parent item.</value>
		public override IDescribedItem ParentDescription
		{
			// A dummy has no control to show as its parent node.
			get { return null; }
		}

		public override string ItemType
		{
			get { return "HMI control input".Tr() + " (clone)"; }
		}

		#endregion Public properties

		#region Clonning protocol

		public override ExternalInputPort CloneDeep(ProgramModel parentModel)
		{
			return new ControlInputDummy(parentModel, controlName, this);
		}

		#endregion Clonning protocol

		#region Unsupported functionality

		/// <summary>
		/// NOT SUPPORTED!
		/// </summary>
		public override IUndoPortLocator CreatePortLocator()
		{
			// A dummy cannot be found again through a control, so it cannot take part in undo.
			throw new NotSupportedException("Can not create locator in cloned model control input.");
		}

		#endregion Unsupported functionality

		#region Private fields

		// Name of parent control
		private readonly string controlName;

		#endregion Private fields
	}
}

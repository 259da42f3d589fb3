using Garmetra;
using System;

namespace WelreVio.Program
{
	////////////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>   A global parameter base. </summary>
	////////////////////////////////////////////////////////////////////////////////////////////////////

	public abstract class GlobalParameterBase : OutputPort
	{
		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   The parent module. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		protected ProgramModule parentModule;

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   The identifier. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		protected string identifier;

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets the default data. </summary>
		/// <value> Information describing the default. </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public abstract Garmetra.Data DefaultData { get; }

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets the Tooltip title. </summary>
		/// <value> The Tooltip title. </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public abstract string TooltipTitle { get; }

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets the access. </summary>
		/// <value> The access. </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public abstract GlobalParameterAccess Access { get; }

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Clones this object, cloning it deep. </summary>
		/// <param name="clonedParentModule">   The cloned parent module. </param>
		/// <returns>   A GlobalParameterBase. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public abstract GlobalParameterBase CloneDeep(ProgramModule clonedParentModule);

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets or sets the external value. </summary>
		/// <value> The external value. </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public string ExternalValue { get; set; }

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Initializes a new instance of the WelreVio.Program.GlobalParameterBase
		///             class. </summary>
		/// <exception cref="ArgumentException">    Thrown when one or more arguments have unsupported or
		///                                         illegal values. </exception>
		/// <exception cref="ArgumentNullException">    Thrown when one or more required arguments are
		///                                             null. </exception>
		/// <param name="parentModule"> The parent module. </param>
		/// <param name="identifier">   The identifier. </param>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		protected GlobalParameterBase(ProgramModule parentModule, string identifier)
		{
			string errMsg;
			// The identifier is checked before the parent, so a bad identifier is reported even
			// when the parent is also null.
			if(!DataHelper.IsValidIdentifier(identifier, out errMsg))
				throw new ArgumentException(ZENLEVIO.Common.Translator.Tr("'{0}' is not a valid identifier for a global parameter.", identifier) + "\n" + errMsg);
			this.parentModule = parentModule ?? throw new ArgumentNullException("parentModule");
			this.identifier = identifier;
			ExternalValue = null;
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Initializes a new instance of the WelreVio.Program.GlobalParameterBase
		///             class. </summary>
		/// <exception cref="ArgumentNullException">    Thrown when one or more required arguments are
		///                                             null. </exception>
		/// <param name="parentModule"> The parent module. </param>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		protected GlobalParameterBase(ProgramModule parentModule)
			: this(parentModule, GenerateIdentifier(parentModule.ParentProgram))
		{
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Initializes a new instance of the WelreVio.Program.GlobalParameterBase
		///             class. </summary>
		/// <exception cref="ArgumentException">    Thrown when one or more arguments have unsupported or
		///                                         illegal values. </exception>
		/// <exception cref="ArgumentNullException">    Thrown when one or more required arguments are
		///                                             null. </exception>
		/// <param name="stencil">      The stencil. </param>
		/// <param name="parentModule"> The parent module. </param>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		protected GlobalParameterBase(GlobalParameterBase stencil, ProgramModule parentModule)
		{
			// The stencil's identifier and external value are taken as they are, without the
			// identifier check; keeping identifiers unique in the new program is the caller's job.
			if(parentModule == null)
				throw new ArgumentNullException("parentModule");
			if(parentModule.ParentProgram == null)
				throw new ArgumentException();
			this.parentModule = parentModule;
			identifier = stencil.identifier;
			ExternalValue = stencil.ExternalValue;
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Converts the object to an GARMETRA representation. </summary>
		/// <returns>   The parsed GARMETRA object. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		internal virtual Garmetra.Struct ToGarmetra()
		{
			// The "Access" value is stored in lower case, so it is the lower-cased enum name.
			var pGarmetra = new Garmetra.Struct(Garmetra.Type.Env.GetType("GlobalParameter"));
			var portGarmetra = pGarmetra["Port"].asStruct();
			portGarmetra["Name"].asString().Value = Identifier;
			portGarmetra["Type"].asString().Value = DataType.GetFullTypeExpression();
			// The default value is written together with ExternalValue, so the external value is
			// stored with the default.
			portGarmetra["Default"] = Garmetra.Type.WriteDataToRValue(DefaultData, ExternalValue);
			pGarmetra["Access"].asString().Value = Access.ToString().ToLower();

			return pGarmetra;
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets a string identifying this port. Identifier is unique for all input and output ports of a
		/// filter.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public override string Identifier
		{
			get
			{
				return identifier;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets property of this port. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public override PortPropertyName Property
		{
			get
			{
				return PortPropertyName.Empty;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets the original type of the data. </summary>
		/// <value> The original type of the data. </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public virtual PinDataType OriginalDataType
		{
			get
			{
				return DataType;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets program containing this object. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public override ProgramModel ParentProgram
		{
			get
			{
				return parentModule.ParentProgram;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets current version of the parent macrofilter. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public override Macrofilter ParentMacro
		{
			get
			{
				return null;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets the parent macrofilter variant, if this port is a macrofilter port. Otherwise
		///             returns null. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public override MacrofilterVariant ParentMacroVariant
		{
			get
			{
				return null;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets the parent macrofilter section, if this port is a macrofilter port. Otherwise
		///             returns null. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public override MacrofilterVariantSection ParentMacroSection
		{
			get
			{
				return null;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Gets the change service. </summary>
		/// <value> The change service. </value>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		protected override ProgramChangeService ChangeService
		{
			get
			{
				return parentModule.ParentProgram.ChangeService;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets the module that owns this port. Though module PEs are part of the DRAMEVAN program, they are not
		/// part of program's Macrofilter. Therefore method will return null for them. If global parameter
		/// is unconnected, it will return null.
		/// </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public override ProgramModule ParentModule
		{
			get
			{
				return parentModule;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Removes this object from it's parents. </summary>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public void Remove()
		{
			ChangeService.BeginTransaction();
			try
			{
				// Removal runs inside a transaction so it forms a single undo step.
				ParentProgram.RemoveExternal(this, true);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Replaces with. </summary>
		/// <exception cref="ArgumentNullException">    Thrown when one or more required arguments are
		///                                             null. </exception>
		/// <exception cref="ArgumentException">        Thrown when one or more arguments have unsupported or
		///                                             illegal values. </exception>
		/// <param name="port"> The port. </param>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public virtual void ReplaceWith(GlobalParameterBase port)
		{
			if(port == null)
				throw new ArgumentNullException("port");
			if(port.ParentProgram != ParentProgram)
				throw new ArgumentException("Unable to replace global port with port from different model.");

			// Keys - macrofilters with possibly broken modes, values - list of their connected inputs.
			var macrofiltersWithBrokenModes = new System.Collections.Generic.Dictionary<Macrofilter, System.Collections.Generic.List<InputPort>>();
			// Inputs are grouped by macrofilter before anything is disconnected, because
			// DisconnectAll would lose this list. Inputs with no parent macrofilter are not
			// recorded and so are not reconnected.
			foreach(var c in Connections)
			{
				InputPort input = c.DestinationPort;
				var macro = input.ParentMacro;
				if(macro != null)
				{
					if(!macrofiltersWithBrokenModes.ContainsKey(macro))
						macrofiltersWithBrokenModes.Add(macro, new System.Collections.Generic.List<InputPort>());
					macrofiltersWithBrokenModes[macro].Add(input);
				}
			}

			ChangeService.BeginTransaction();
			try
			{
				// Mode automation is paused while the connections are down, so instance modes are
				// not changed for the moment when inputs are unconnected.
				foreach(var x in macrofiltersWithBrokenModes.Keys)
					x.SuspendModeAutomation(); // Avoid unnecessary filter instance mode translations

				DisconnectAll();

				// The old port is taken out before the new one is added, inside one transaction,
				// so the program never shows both or neither to an undo.
				ParentProgram.RemoveExternal(this, false);
				ParentProgram.AddExternal(port);

				foreach(var kv in macrofiltersWithBrokenModes)
				{
					// Reconnect with new port
					foreach(var input in kv.Value)
						Connection.MakeConnection(port, input, ParentProgram);
					// Restore modes
					kv.Key.ResumeModeAutomation();
					// Modes are refreshed only when this resume ended the pause; if another caller
					// still holds it, the refresh is left for that caller.
					if(!kv.Key.IsModeAutomationSuspended)
						kv.Key.RefreshInstanceModes();
				}
			}
			finally { ChangeService.EndTransaction(); }
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Switches a connection to new source. </summary>
		/// <exception cref="ArgumentNullException">    Thrown when one or more required arguments are
		///                                             null. </exception>
		/// <exception cref="ArgumentException">        Thrown when one or more arguments have unsupported or
		///                                             illegal values. </exception>
		/// <param name="input">        The input. </param>
		/// <param name="newSource">    Source for the new. </param>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		protected void SwitchConnectionToNewSource(InputPort input, GlobalParameterBase newSource)
		{
			if(input == null)
				throw new ArgumentNullException("input");
			if(newSource == null)
				throw new ArgumentNullException("newSource");
			// The input must currently be fed by this port, and the new source must be in the same
			// program.
			if(!input.IsConnected || input.Connection.SourcePort != this || newSource.ParentProgram != ParentProgram)
				throw new ArgumentException();
			// Switching to itself does nothing instead of breaking and remaking the connection.
			if(newSource == this)
				return;

			input.Connection.InternalRemove();
			Connection.MakeConnection(newSource, input, ParentProgram);
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Generates an identifier. </summary>
		/// <param name="program">  The program. </param>
		/// <returns>   The generated identifier. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		protected static string GenerateIdentifier(ProgramModel program)
		{
			string id;
			// A GUID with dashes changed to underscores is used so the result is a valid
			// identifier; the loop retries in the unlikely case of a clash.
			do { id = "ext_con_" + Guid.NewGuid().ToString().Replace('-', '_'); }
			while(program.FindExternal(id) != null);
			return id;
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Called when the connected input port DataType has changed.
		/// </summary>
		/// <param name="input">The input port.</param>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		protected internal virtual void OnConnectedInputPortDataTypeChanged(InputPort input)
		{
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>   Searches for the sibling port in clonedModel. </summary>
		/// <param name="clonedModel">  The cloned model. </param>
		/// <returns>   The sibling port in clonedModel. </returns>
		////////////////////////////////////////////////////////////////////////////////////////////////////

		public override Port FindSibling(ProgramModel clonedModel)
		{
			// Siblings are matched by identifier, so a clone keeps the same identifier.
			return clonedModel.FindExternal(Identifier);
		}
	}
}

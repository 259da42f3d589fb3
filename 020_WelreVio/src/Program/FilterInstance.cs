/*
 * Models one filter placed in a macrofilter section. It holds the repository item it instantiates,
 * an optional type parameter, and ordered lists of input and output ports; these lists can also
 * hold virtual property ports and zombie ports for stored data that no longer fits the type.
 * Loading runs FromGarmetra to resolve the type and build default ports, then
 * InitPortsFromGarmetra to apply stored values, connections and identifiers, then
 * ApplyAttributesForPorts; ToGarmetra writes the same record back. ResyncFilterType rebuilds the
 * port lists when the type, the type parameter or an input's expansion changes, and it keeps
 * matched port objects so their connections stay attached. Public editing methods wrap these steps
 * in ChangeService transactions with undo actions, and the executor pointer set by
 * PrepareForExecution is cleared by ResetExecutionState after any resync that changed something.
 */
namespace WelreVio.Program
{
	using WelreVio.Expressions;
	using WelreVio.Program.Problems;
	using WelreVio.ProgramAnalysis;
	using WelreVio.Repository;
	using WelreVio.UndoEngine;
	using Garmetra;
	using ZENLEVIO.Common;
	using TallaRo;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

    /// <summary>
    /// In the debugger, each instance is shown by its location description followed by its runtime
    /// type name, so derived instance classes can be told apart.
    /// </summary>
    [DebuggerDisplay("{FullLocationDescription} ({GetType().Name, nq})")]
	public class FilterInstance : IGarmetraInputsContainer, IDescribedItem, ISiblingFinder<FilterInstance>, IValidatableItem
	{
		//*******************************************************
		//* GARMETRA handling

		internal const string GarmetraTypeName = "Instance";
		//GARMETRA type and field names

		internal FilterInstance(IRepoItem repoType, PinDataType typeParam, MacrofilterVariantSection parentSection)
		{
			// Both arguments are required, but typeParam may be null; it is checked later and only
			// matters when the chosen repo item is a template.
			if (repoType == null)
				throw new ArgumentNullException("repoType");

			if (parentSection == null)
				throw new ArgumentNullException("parentSection");

			this.ParentSection = parentSection;

            // A template whose stored type parameter is concrete (not generic) but is rejected by
            // IsValidTypeParam is replaced by an UnknownRepoItem with the same name. The instance
            // then loads as a zombie instead of failing. A generic, uninstantiated parameter skips
            // this test.
            if (repoType.IsTemplate && typeParam != null && !typeParam.IsGeneric && !repoType.IsValidTypeParam(typeParam))
            {
                //Type parameter was deserialized but it's invalid.
                this.filterType = new UnknownRepoItem(repoType.Name, true);
            }
			else if (repoType is CustomFilterType)
			{
				// Custom filter types are cloned with this instance passed in, so each instance
				// holds its own copy of the type. Native and other repo items are referenced
				// directly and are shared between instances.
				this.filterType = ((CustomFilterType)repoType).Clone(this);
			}
			else
			{
				this.filterType = repoType;
			}

			//Initialize type parameter.
			if (filterType.IsTemplate)
			{
				// The check uses filterType, not repoType, so it applies to the zombie created
				// above as well. For a non-template type, any parameter passed in is discarded, so
				// TypeParam is null for non-templates right after construction.
				if (typeParam == null)
					throw new InvalidOperationException(string.Format("Unable to create filter instance of template filter \"{0}\" without valid type parameter.", repoType.Name));

				this.typeParam = typeParam;
			}
			else
                {
				this.typeParam = null;
			}

			//Initialize input ports.
			this.inputs = new List<FilterInstanceInput>(this.filterType.Inputs.Count);
			// One input port is created per repository input, in repository order, so inputs[i]
			// uses filterType.Inputs[i] until virtual or zombie ports are appended.
			// ValidateInstanceConsistency_ReadTheWarningInComment checks this alignment.
			for (int i = 0; i < filterType.Inputs.Count; i++)
			{
				this.inputs.Add(new FilterInstanceInput(this, filterType.Inputs[i]));
			}

			//Initialize output ports.
			this.outputs = new List<FilterInstanceOutput>(this.filterType.Outputs.Count);
			for (int i = 0; i < filterType.Outputs.Count; i++)
			{
				// we must add *base* outputs (not status ports)
				this.outputs.Add(new FilterInstanceOutput(this, filterType.Outputs[i]));
			}

			// Computed once the base outputs exist. It is computed again whenever virtual outputs
			// are added, for example at the end of InitPortsFromGarmetra and of ResyncFilterType.
			UpdateHasStatusPorts();
		}

		//constructor dedicated origin is the clone
		private FilterInstance(FilterInstance stencil, MacrofilterVariantSection parentSection)
		{
			// Used only by CloneDeep. ParentSection is set first because the macrofilter branch
			// below reaches the target program through it.
			this.ParentSection = parentSection;

			if (stencil.filterType is Macrofilter)
			{
				// A macrofilter instance in a cloned program must refer to that program's own
				// macrofilter, so the type is looked up by the stencil's Name in the new parent
				// program. When there is no counterpart, cloning stops with an exception.
				this.filterType = this.ParentSection.ParentProgram.FindMacrofilter(stencil.Name);
				if (filterType == null)
					throw new InvalidOperationException(string.Format("Counterpart macrofilter not found for macrofilter \"{0}\".", stencil.Name));
			}
			else if (stencil.filterType is CustomFilterType)
			{
				this.filterType = ((CustomFilterType)stencil.FilterType).Clone(this);
			}
			else if ((stencil.filterType is NativeFilterRepoItem) || (stencil.filterType is UnknownRepoItem))
			{
				//native filters are immutable, so... sharing them is okay
				//zombies are immutable
				this.filterType = stencil.filterType;
			}
			else
			{
				// Repo kinds not matched by the branches above throw here, so a new kind of repo
				// item needs its own branch before instances of it can be cloned.
				throw new InvalidOperationException("Unknown filter kind while cloning filter instance.");
			}

			//Clone basic filter instance properties.
			this.typeParam = stencil.typeParam;
			this.comment = stencil.comment;

			//Clone input ports.
			this.inputs = new List<FilterInstanceInput>(stencil.inputs.Count);
			for (int i = 0; i < stencil.inputs.Count; i++)
			{
				// Ports are deep-cloned with the new instance as their parent and in the stencil's
				// order, including virtual and zombie ports. The clone therefore has the same port
				// layout, which FindSibling relies on when it maps instances by index.
				this.inputs.Add(stencil.inputs[i].CloneDeep(this));
			}

			//Clone output ports.
			this.outputs = new List<FilterInstanceOutput>(stencil.outputs.Count);
			for (int i = 0; i < stencil.outputs.Count; i++)
			{
				this.outputs.Add(stencil.outputs[i].CloneDeep(this));
			}

			//Clone instance directive flags.
			this.resultingInstanceMode = stencil.resultingInstanceMode;

			//Copy execution state.
			this.ExecutorInstancePtr = IntPtr.Zero;

			// The flags are copied straight into the fields instead of through the property
			// setters, so cloning records no undo action, opens no transaction and raises no
			// change event.
			this.isManuallyDisabled = stencil.isManuallyDisabled;
			this.isMarkedAsDiagnostic = stencil.isMarkedAsDiagnostic;

			// Copied rather than recomputed, because the output list was cloned one to one and
			// gives the same answer.
			this.hasStatusPorts = stencil.hasStatusPorts;
		}

		/// <summary>
		/// Only native filters are checked. A type name ending in "Deprecated", or a category
		/// containing that word, writes a warning to the log. GetIssues uses the same test to
		/// report a DeprecatedFilterProblem at Info level.
		/// </summary>
		public void MaybeWarnAboutDeprecation()
		{
			if (filterType.FilterKind != FilterKind.NativeFilter)
				return;

			if (filterType.Name.EndsWith("Deprecated") || filterType.Category.Contains("Deprecated"))
			{
                Log.Instance.WriteMessage(LogLevel.Warning, Translator.Tr("{0} is deprecated (its use is discouraged). Please refer to the documentation.", filterType.Name));
            }
        }

		/// <summary>
		/// Resolves the repo item from the Kind union of a stored record and builds an instance
		/// with default ports. Stored port values, connections and attributes are applied later by
		/// InitPortsFromGarmetra and ApplyAttributesForPorts. A hashCode of -1 turns off the
		/// name-conflict check; names that cannot be resolved become UnknownRepoItem zombies, and
		/// the message set for them is logged below.
		/// </summary>
		internal static FilterInstance FromGarmetra(Garmetra.Struct data, MacrofilterVariantSection parentSection, int hashCode = -1)
		{
			IRepoItem repoType = null;
			PinDataType typeParam = null;

			string invalidItemMessageFormatString = string.Empty;

			Garmetra.Union itemClass = data["Kind"].asUnion();
			if (itemClass.TypeName == "BasicFilter")
			{
				Garmetra.Struct kindData = itemClass.Value.asStruct();

				//If filter is generic, create type parameter description object from field value.
				if (kindData.HasField("TypeParam"))
				{
					// The value is trimmed first, so a blank or whitespace-only TypeParam field
					// counts as absent and typeParam stays null.
					string typeParamName = kindData["TypeParam"].asString().Value.Trim();
					if (string.IsNullOrEmpty(typeParamName) == false)
						typeParam = new PinDataType(typeParamName);
				}

				//Find the filter type object in repository.
				string name = kindData["Name"].asString().Value;
				repoType = parentSection.ParentProgram.Repository.FindItem(name);

				// check name conflict, that happens in old save files
				if (repoType != null)
				{
					// When a hash code is supplied and differs from the hash of the repo item
					// found, a macrofilter with the same name is treated as a different item.
					// repoType is cleared so a zombie is created below, and name is replaced by a
					// unique identifier. Items that are not macrofilters are kept even when the
					// hash differs.
					if ((hashCode != -1) && (hashCode != repoType.GetHashCode()))
					{
						if (repoType.FilterKind == FilterKind.MacroFilter)
						{
							repoType = null;

							// fix this macrofilter name so that next filter will have ok name
							name = DataHelper.MakeUniqueIdentifier(name, str => parentSection.ParentProgram.Repository.FindItem(name) == null);
						}
					}
				}


				//If filter or type parameter is invalid, create zombie repo item for it.
				if (repoType == null)
				{
					// The zombie keeps the stored name. Its second argument is true only when a
					// type parameter was read, and that parameter is still passed to the
					// constructor below.
					repoType = new UnknownRepoItem(name, typeParam != null);

                    invalidItemMessageFormatString = Translator.Tr("Filter or macrofilter '{0}' does not exist or there is no valid license for it.", repoType.Name);
                }
				else if (repoType.IsTemplate && (typeParam == null))
				{
					//Detect unknown generic filter instance (created with previous compiler version).
					//Create zombie.

					//Find name for unconnected filter instance with reserved name.
					string specialZombieName = repoType.Name + "_NonGeneric";
					// A template stored without a type parameter cannot be instantiated. It
					// becomes a non-template zombie named after the filter with a "_NonGeneric"
					// suffix, and MakeUniqueIdentifier is applied when the repository already
					// holds an item of that name.
					if (parentSection.ParentProgram.Repository.FindItem(specialZombieName) != null)
						specialZombieName = DataHelper.MakeUniqueIdentifier(specialZombieName, str => parentSection.ParentProgram.Repository.FindItem(specialZombieName) == null);

					repoType = new UnknownRepoItem(specialZombieName, false);
                    invalidItemMessageFormatString = Translator.Tr("Unable to create non-generic instance of the generic filter \"{0}\".", repoType.Name);
				}
			}
			else if (itemClass.TypeName == "Expression")
			{
				repoType = ExpressionRepoItem.FromGarmetra(itemClass.Value.asStruct());
			}
			else if (itemClass.TypeName == "CommentBlock")
			{
				repoType = new CommentBlockRepoItem();
			}
			else if (itemClass.TypeName == "GlobalParameterAccess")
			{
                // Global parameter access items are resolved against the parent module rather than
                // the program repository.
                repoType = GlobalParameterAccessRepoItem.FromGarmetra(parentSection.ParentModule, itemClass.Value.asStruct());
			}
            else if (itemClass.TypeName == "QueueAccess")
            {
                repoType = QueueAccessRepoItem.FromGarmetra(parentSection.ParentModule, itemClass.Value.asStruct());

                // When a queue access item cannot be resolved, the call returns null and a zombie
                // named "Queue_Unknown" is used instead. Its message is a fixed string that is not
                // passed through Translator.
                if (repoType == null)
                {
                    repoType = new UnknownRepoItem("Queue_Unknown", false);
                    invalidItemMessageFormatString = "Unknown queue filter type";
                }
            }
			else
			{
				// Unknown Kind union names do not become zombies; the whole record is rejected
				// with an exception.
				throw new InvalidOperationException(string.Format("Unknown filter item class \"{0}\".", itemClass.TypeName));
			}


			//Create filter instance with obtained type.
			FilterInstance result = new FilterInstance(repoType, typeParam, parentSection);

			//Setup comment.
			result.Comment = data["Comment"].asString().Value;

			//Restore flags.
			result.IsManuallyDisabled = data["Disabled"].asBool().Value;
			// The flags are applied through the public setters. A stored true value therefore runs
			// the transaction, undo and RefreshInstanceMode path, while a stored false equals the
			// field default and does nothing.
			result.IsMarkedAsDiagnostic = data["Diagnostic"].asBool().Value;

			// show message if filter instance is invalid
			if (!result.IsValid && !string.IsNullOrEmpty(invalidItemMessageFormatString))
            {
                // A message is logged only when one of the zombie branches above prepared it and
                // the finished instance reports invalid. An instance that is invalid only because
                // of its ports logs nothing here.
                Log.Instance.WriteMessage(LogLevel.Error, invalidItemMessageFormatString,
                    new ConsoleSelectionObject(result));
            }

			return result;
		}

		//Initializes ports to the predefined values from garmetra.
		internal void InitPortsFromGarmetra(Garmetra.Struct instanceData, Dictionary<string, OutputPort> identifiers, bool restoreFromErrors)
		{
			// Applies stored port data to an instance built by FromGarmetra. identifiers maps
			// identifier names to output ports already read and is used to make input connections.
			// portNames gathers the full names already handled, inputs and outputs together, so a
			// repeated entry is skipped with a log message. With restoreFromErrors false, failures
			// propagate; with true, they are logged and loading goes on with the next port.
			Garmetra.List inputsList = instanceData["Inputs"].asList();
			Garmetra.List outputsList = instanceData["Outputs"].asList();
			Garmetra.List attributes = instanceData["Attributes"].asList();

            // stores names of ports that were created already
            List<string> portNames = new List<string>();

            //Inputs.
            for (int i = 0; i < inputsList.Count; i++)
			{
				Garmetra.Struct inputData = inputsList[i].asStruct();
				string portName = inputData["Name"].asString().Value;
				string portProperty = inputData["Property"].asString().Value;
				// The full name joins name and property with a dot, for example name "inA" and
				// property "X" give "inA.X"; an empty property gives just "inA".
				string fullName = string.IsNullOrEmpty(portProperty) ? portName : portName + "." + portProperty;

				FilterInstanceInput portInstance = FindInput(fullName);
				if (portInstance != null)
				{
					// The port becomes internal when some attribute has the InternalPort name and
					// this port's base name as its Parameter. Its Value must also fail to parse as
					// a bool or parse as true, so only a Value of "false" leaves the port not
					// internal. The match uses portName, so every property of a port shares the
					// base port's setting.
					portInstance.IsInternal = attributes.Where(
						a =>
						{
							Garmetra.Struct _bindIdent_ = a.asStruct();
							if (_bindIdent_["Name"].asString().Value != AttributeType.InternalPort.Name) return false;
							if (_bindIdent_["Parameter"].asString().Value != portName) return false;
							bool internalValue;
							return !bool.TryParse(_bindIdent_["Value"].asString().Value, out internalValue) || internalValue;
						}).Any();
				}

				// The check comes after IsInternal was set. IsInternal depends only on portName
				// and the attribute list, so a skipped duplicate gets the same value either way.
				if (portNames.Contains(fullName))
				{
                    string msg = string.Format(Translator.Tr("Input \"{0}\" of filter \"{1}\" is defined more than once. Redefinition skipped."), fullName, filterType.Name);
                    Log.Instance.WriteMessage(LogLevel.Warning, msg);
                    continue;
				}

				try
				{
					// The inner try handles a missing identifier. With restoreFromErrors, a zombie
					// global parameter of the port's data type is created and registered in both
					// the program and identifiers. i is then decremented so the same input is read
					// again and now connects to the zombie. portNames is updated only on success,
					// so the retry does not trip the duplicate check.
					try
					{
						SetupInputFromGarmetra(portName, portProperty, inputData, identifiers);
						portNames.Add(fullName);
					}
					catch (Garmetra.UnrecognizedIdentifierException uiex)
					{
						if (!restoreFromErrors)
							throw;

						//I create a zombie global parameter instead of the missing one and then retry to read this input.
						ZombieGlobalParameterPort zombie = new ZombieGlobalParameterPort(ParentModule, uiex.Identifier, portInstance.DataType, new Garmetra.Null(), GlobalParameterAccess.Public);
						ParentProgram.AddExternal(zombie);
						identifiers.Add(uiex.Identifier, zombie);
						--i;
						continue;
					}
				}
				catch (Exception ex)
				{
					if (!restoreFromErrors)
						throw;

					string msg = string.Format(Translator.Tr("Unable to initialize input \"{0}\" of filter \"{1}\" instantiated in macrofilter \"{2}\". {3} Connection or input value may be lost."), fullName, ShortLocationDescription, ParentSection, ex.Message);
                    Log.Instance.WriteMessage(LogLevel.Error, msg);
                }
			}

            //Outputs.
            var identifierProperties = new List<PortPropertyName>();
            // Built before the loop from every stored output as its name combined with its parsed
            // property. SetupOutputFromGarmetra can then test a property against all outputs in
            // the record, including outputs not read yet.
            List<string> outputNames = outputsList.Select(o => o.asStruct()["Name"].asString().Value + PortPropertyName.Parse(o.asStruct()["Property"].asString().Value)).Select(n => n.ToString()).ToList();
            for (int i = 0; i < outputsList.Count; i++)
			{
                Garmetra.Struct outputData = outputsList[i].asStruct();
				string portName = outputData["Name"].asString().Value;
				PortPropertyName portProperty = PortPropertyName.Parse(outputData["Property"].asString().Value);
				string fullName = string.Format("{0}.{1}", portName, portProperty);

				// Outputs share the portNames list filled by the input loop, but output full names
				// are always built with the "{0}.{1}" format.
				if (portNames.Contains(fullName))
				{
					string msg = string.Format(Translator.Tr("Output \"{0}\" of filter \"{1}\" is defined more than once. Redefinition skipped."), fullName, filterType.Name);
					Log.Instance.WriteMessage(LogLevel.Error, msg);
					continue;
				}

				try
				{
					SetupOutputFromGarmetra(portName, portProperty, outputData, outputNames);
					portNames.Add(fullName);

                    // update idents list
                    if (!portProperty.IsEmpty)
                    {
                        // Reading a Status property queues the StatusStats path for the same base
                        // port and parent property. Reading that StatusStats output later removes
                        // it from the queue. For example, reading the Status property of "out.X"
                        // queues out.X's StatusStats, and a later "out.X.StatusStats" entry
                        // removes it. Entries still queued after the loop are added below as
                        // hidden ports.
                        if (string.Equals(portProperty.Last(), OutputProperty.Status.Name))
                        {
                            identifierProperties.Add(portName + portProperty.TrimEnd(1) + OutputProperty.StatusStats.Name);
                        }
                        else if (string.Equals(portProperty.Last(), OutputProperty.StatusStats.Name))
                        {
                            identifierProperties.Remove(portName + portProperty);
                        }
                    }
				}
				catch (Exception ex)
				{
					if (!restoreFromErrors)
						throw;

					string msg = string.Format(Translator.Tr("Unable to initialize output \"{0}\" of filter \"{1}\" instantiated in macrofilter \"{2}\". {3} Outgoing connections may be lost."), fullName, filterType.Name, ParentSection.ShortLocationDescription, ex.Message);
                    Log.Instance.WriteMessage(LogLevel.Error, msg);
                }
			}

            // add missing output properties if its id depends on variant choice
            foreach (var outProp in identifierProperties)
            {
                // The first segment of the path is the base port name and the rest is the
                // property. AddVirtualOutput returns null when the property cannot be created for
                // that base, and such entries are skipped.
                FilterInstanceOutput statusOut = AddVirtualOutput(outProp.First(), outProp.TrimStart(1));
                if (statusOut != null)
                    statusOut.IsHidden = true;
            }

            UpdateHasStatusPorts();
		}

        /// <summary>
        /// Only virtual outputs that are status ports count. The flag must be recomputed after
        /// every change to the output list; the constructor, InitPortsFromGarmetra,
        /// AddVirtualOutputInternal and ResyncFilterType all call this.
        /// </summary>
        private void UpdateHasStatusPorts()
        {
            // has any virtual status ports?
            hasStatusPorts = outputs.Where(o => o.IsVirtual && o.IsStatusPort).Any();
        }

	    /// <summary>
	    /// Finds or creates the input named by portName and portProperty, then reads its RValue. An
	    /// Identifier literal either names an enum value, which stays a constant, or an output in
	    /// identifiers, which becomes a connection. Other literals are turned into default data for
	    /// the port's type, and ExternalData records set ExternalValue.
	    /// </summary>
	    private void SetupInputFromGarmetra(string portName, string portProperty, Garmetra.Struct inputData, Dictionary<string, OutputPort> identifiers)
		{
			// Find port
			string portWholeName = string.IsNullOrEmpty(portProperty) ? portName : portName + "." + portProperty;

            // The base port is looked up first. For a property, the base is expanded if needed;
            // InternalExpandPort creates the virtual property inputs through ResyncFilterType, and
            // the full "base.property" name is then looked up.
            FilterInstanceInput portInstance = FindInput(portName);
			if (portInstance != null && !string.IsNullOrEmpty(portProperty))
			{
				if (StructInputAnalyzer.HasPortProperty(portInstance, portProperty))
				{
					if (!portInstance.IsExpanded)
						InternalExpandPort(portInstance);

					portInstance = FindInput(portWholeName);
				}
				else
					// some old models had zombie ports defined for non existing properties (for templates)
					portInstance = null;
			}

            // A zombie input is created from the stored data so the port exists for the value or
            // connection read below. The error is logged only when the filter type itself is
            // valid, since an invalid type already reports its own problem.
            if (portInstance == null)
            {
                // If filter instance does not have desired port, we create a zombie input for it
                // so that the port is in place when we try to connect the elements below

                FilterRepoZombieInput zrepo = FilterRepoZombieInput.FromGarmetra(inputData);
                portInstance = new FilterInstanceInput(this, zrepo);
                if (filterType.IsValid)
                {
                    Log.Instance.WriteMessage(LogLevel.Error,
                        Translator.Tr("Input '{0}' not found in filter \"{1}\".", portInstance.Name, FullLocationDescription),
                        new ConsoleSelectionObject(portInstance));
                }
                inputs.Add(portInstance);
            }

            // Setup port
            Garmetra.Struct garmetraRight = inputData["RValue"].asStruct();
            Garmetra.Union rightType = garmetraRight["Literal"].asUnion();
            if (rightType.TypeName == "Identifier")
            {
                //Identifier is a reference to global parameter.
                string identifier = rightType.Value.asString().Value;

                //@ prefixes external parameters in scripts
                bool isLocalParameter = true;
                // A leading "@" is stripped, and the name is then looked up in identifiers.
                // Without it, a valid non-generic port is checked first: if its root type is an
                // enum, or a conditional or optional of an enum, and the identifier is a member of
                // that enum, it stays a literal value. Example: an enum input whose stored
                // identifier equals one of its members is set as a constant, even if identifiers
                // holds an output with that name.
                if (identifier.StartsWith("@"))
                {
                    identifier = identifier.Substring(1);
                    isLocalParameter = true;
                }
                else if (portInstance.DataType.IsValid && !portInstance.DataType.IsGeneric)
                {
                    //Identifiers that name enum values are not connections
                    //in enum, conditional enum and optional enum inputs
                    Garmetra.Type type = portInstance.DataType.ToGarmetraType().GetRootType();
                    if (type.Kind == Garmetra.TypeKind.ENUM)
                    {
                        if (type.asEnumType().HasIdent(identifier))
                            isLocalParameter = false;
                    }
                    else if ((type.Kind == Garmetra.TypeKind.CONDITIONAL) && (type.asConditionalType().ItemType.GetRootType().Kind == Garmetra.TypeKind.ENUM))
                    {
                        if (type.asConditionalType().ItemType.GetRootType().asEnumType().HasIdent(identifier))
                            isLocalParameter = false;
                    }
                    else if ((type.Kind == Garmetra.TypeKind.OPTIONAL) && (type.asOptionalType().ItemType.GetRootType().Kind == Garmetra.TypeKind.ENUM))
                    {
                        if (type.asOptionalType().ItemType.GetRootType().asEnumType().HasIdent(identifier))
                            isLocalParameter = false;
                    }
                }


                //try setting up connection
                OutputPort exporterOutput;
                if (isLocalParameter && (identifiers != null) && identifiers.TryGetValue(identifier, out exporterOutput))
                {
                    // When the variant allows dropping fork nullability and its label is not Nil,
                    // a connection from the macrofilter's fork start port is redirected to
                    // ParentMacro.GetForkForSection for this section. A connection from a property
                    // of that start port goes instead to the property's
                    // PortWithDroppedNullability.
                    if (ParentVariant != null && ParentVariant.CanDropForkNillability)
                    {
                        // if user doesn't use Nil default label,
                        // we need to disable the implicit fork->instance link
                        if (!ParentVariant.Label.IsNil)
                        {
                            var forkSource = exporterOutput as VariantStartPort;
                            if (forkSource != null)
                            {
                                if (forkSource.Parent == ParentMacro.ForkVariantableStartPort)
                                    exporterOutput = ParentMacro.GetForkForSection(ParentSection);
                                else if (forkSource.Parent is MacrofilterStartPortProperty mp && mp.BasePort == ParentMacro.ForkVariantableStartPort)
                                    exporterOutput = forkSource.Parent.PortWithDroppedNullability;
                            }
                        }
                    }

                    // The connection is made even when the source is invalid; that case is only
                    // reported. When there is no variant, the message names the section as
                    // "Initialization".
                    Connection.MakeConnection(exporterOutput, portInstance, ParentSection.ParentProgram);

                    if (!exporterOutput.IsValid)
                    {
                        string msg =
                            string.Format(
                                Translator.Tr("Found invalid data source for input \"{0}\" of filter \"{1}\" instantiated in macrofilter \"{2}\"."),
                                portWholeName, filterType.Name, ParentVariant?.Name ?? "Initialization");
                        Log.Instance.WriteMessage(LogLevel.Error, msg);
                    }
                }
                else
                {
                    //Set up default value.
                    portInstance.DefaultData = Garmetra.Type.CreateDataFromRValue(portInstance.DataType.ToGarmetraType(), garmetraRight);
                }
            }
            else if (!portInstance.IsHidden || portInstance.DefaultData == null)
            {
                // A non-identifier literal is applied unless the port is hidden and already has
                // default data. Invalid or generic ports are skipped and keep whatever default
                // they had.
                if (portInstance.IsValid && !portInstance.DataType.IsGeneric)
                {
                    portInstance.DefaultData = Garmetra.Type.CreateDataFromRValue(portInstance.DataType.ToGarmetraType(), garmetraRight);

                    if (rightType.Value.TypeKind == TypeKind.LIST)
                    {
                        // remember Nil/NotNil
                        portInstance.ExternalValue = DataHelper.GetHashFromFirstElement(rightType.Value.asList(), 0);
                    }
                }
            }

            // Checked separately from the branches above, so an ExternalData literal stores its
            // hash in ExternalValue and also goes through the default-data path.
            if (rightType.TypeName == "ExternalData")
            {
                portInstance.ExternalValue = rightType.Value.asStruct()["Hash"].asString().ToString();
            }
		}

        /// <summary>
        /// Finds the stored output's base port. When it is missing and the stored LValue is not
        /// "Nil", a zombie output is appended so the identifier has a port to sit on. For a
        /// property, a new port is appended on every call, a real virtual port if the property is
        /// accepted and a zombie otherwise, and that port receives the identifier.
        /// </summary>
        private void SetupOutputFromGarmetra(string outputName, PortPropertyName outputProperty, Garmetra.Struct outputData,
            IEnumerable<string> outputNames)
		{
			FilterInstanceOutput portInstance = FindOutput(outputName);
            if (portInstance == null)
            {
                if (outputData["LValue"].asString().Value != "Nil")
                {
                    FilterRepoZombieOutput zrepo = FilterRepoZombieOutput.FromGarmetra(outputData, null);
                    portInstance = new FilterInstanceOutput(this, zrepo);
                    outputs.Add(portInstance);
                }

                // When the base port is missing and LValue is "Nil", nothing is added and
                // portInstance stays null. The log entry then selects the whole instance, and no
                // identifier is set.
                if (filterType.IsValid)
                {
                    Log.Instance.WriteMessage(LogLevel.Error,
                        Translator.Tr("Output '{0}' not found in filter \"{1}\".", outputName, FullLocationDescription),
                        new ConsoleSelectionObject((object)portInstance ?? this));
                }
            }

            if (portInstance != null)
            {
                // A property output is created as a new port every time it is read. The duplicate
                // check in InitPortsFromGarmetra keeps the same property from being added twice.
                if (!outputProperty.IsEmpty)
                {
                    FilterInstanceOutput property;

                    // HasPortProperty also gets the names of all stored outputs, so a nested
                    // property such as a Status under a property can be accepted because its
                    // parent appears in the record, even if that parent is read later.
                    if (StructOutputAnalyzer.HasPortProperty(portInstance, outputProperty.ToString(), outputNames))
                    {
                        IRepoOutput wholeVirtualRepoOutput = new FilterInstanceVirtualRepoOutput(portInstance.OutputType, outputProperty, portInstance.ParentFilter.TypeParam);
                        property = new FilterInstanceOutput(this, wholeVirtualRepoOutput);
                    }
                    else
                    {
                        IRepoOutput wholeVirtualRepoOutput = new FilterRepoZombieOutput(outputName, outputProperty);
                        property = new FilterInstanceOutput(this, wholeVirtualRepoOutput);
                        Log.Instance.WriteMessage(LogLevel.Error,
                            Translator.Tr("Output '{0}' not found in filter \"{1}\".", wholeVirtualRepoOutput.Name, FullLocationDescription),
                            new ConsoleSelectionObject(property));
                    }
                    
                    outputs.Add(property);

                    portInstance = property;
                }

                // The stored LValue is set as given, including "Nil", on the property port when
                // there is one and on the base port otherwise.
                portInstance.SetIdentifier(outputData["LValue"].asString().Value);
            }
		}

        /// <summary>
        /// Saves this instance as an "Instance" GARMETRA record. When storeAttributes is false, only
        /// LimitedPort and LimitedPortArrayElement attributes of outputs are written.
        /// </summary>
        internal Garmetra.Struct ToGarmetra(Predicate<Connection> connectionMatch, bool storeAttributes = true)
		{
			Garmetra.Struct kindData;
			// Custom types write their own kind data. All others write a BasicFilter with Name and
			// TypeParam, where an empty string stands for no parameter; FromGarmetra reads an
			// empty TypeParam back as null.
			if (filterType is CustomFilterType)
			{
				kindData = ((CustomFilterType)filterType).ToGarmetra();
			}
			else
			{
				kindData = Garmetra.Type.Env.NewData("BasicFilter").asStruct();
				kindData["Name"].asString().Value = filterType.Name;
				kindData["TypeParam"].asString().Value = this.typeParam != null ? this.typeParam.GetFullTypeExpression() : string.Empty;
			}

			Garmetra.Struct result = new Garmetra.Struct(Garmetra.Type.Env.GetType(GarmetraTypeName));
			result["Kind"].asUnion().Set(kindData.TypeName, kindData);

			//Store comment.
			result["Comment"].asString().Value = Comment;
			result["Disabled"].asBool().Value = IsManuallyDisabled;
			result["Diagnostic"].asBool().Value = IsMarkedAsDiagnostic;

			//Store inputs.
			Garmetra.List portsConfig = result["Inputs"].asList();
			foreach (FilterInstanceInput input in inputs)
			{
				// Expanded inputs are left out of the record. Their values are carried by their
				// property inputs, and on load SetupInputFromGarmetra expands the base port again
				// when it meets a property name.
				if (!input.IsExpanded)
				{
					portsConfig.Add(input.ToGarmetra(connectionMatch));
				}
			}

			//Store outputs.
			portsConfig = result["Outputs"].asList();
            foreach (FilterInstanceOutput output in outputs)
			{
                // Every output is written, including virtual property ports and zombies, so their
                // identifiers and properties are restored on load.
                portsConfig.Add(output.ToGarmetra());
            }

			//Store port attributes.
			Garmetra.List attributesConfig = result["Attributes"].asList();
			if (storeAttributes)
			{
				foreach (FilterInstanceInput portContainer in inputs)
				{
					portContainer.WriteAttributes(attributesConfig);
				}
				foreach (FilterInstanceOutput portContainer in outputs)
				{
					portContainer.WriteAttributes(attributesConfig);
				}
			}
			else
			{
				// Without full attribute storage, only the LimitedPort and LimitedPortArrayElement
				// attributes of outputs are kept; input attributes are not written at all.
				var allowedTypes = new[]
				{
					AttributeType.LimitedPort,
					AttributeType.LimitedPortArrayElement
				};
				foreach (FilterInstanceOutput portContainer in outputs)
				{
					foreach (var attribute in portContainer.Attributes)
					{
						if (allowedTypes.Contains(attribute.Type))
							attributesConfig.Add(attribute.ToStruct());
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Must run after InitPortsFromGarmetra has created the virtual inputs. Attributes whose
		/// Parameter equals a virtual input's name are parsed onto that input and removed from the
		/// list. Everything left is offered to ReadAttributes of every port container.
		/// </summary>
		internal void ApplyAttributesForPorts(Garmetra.Struct instanceData)
		{
			Garmetra.List attributesCollection = instanceData["Attributes"].asList();

			//First, I move all ordinary attributes to the input ports of the instance
			//(we deserialized them directly to these objects, but virtual ports didn't exist at that moment)
			foreach (FilterInstanceInput virtualInput in this.Inputs.Where(i => i != null && i.IsVirtual))
			{
				// The loop runs backwards so that removing entry i does not shift the indices of
				// entries not yet visited.
				for (int i = attributesCollection.Count - 1; i >= 0; i--)
				{
					Attribute attribute = Attribute.FromStruct(attributesCollection[i].asStruct());

					if (virtualInput.Name == attribute.Parameter)
					{
						virtualInput.ParseAttribute(attribute);
						attributesCollection.Remove(i);
					}
				}
			}

            //suspend expression automation during attributes reading
            var expressionRepo = FilterType as ExpressionRepoItem;
            // Expression interface automation is suspended while attributes are read and resumed
            // in finally with false, so an exception in ReadAttributes still leaves the expression
            // resumed.
            expressionRepo?.SuspendInterfaceAutomation();
            try
            {
                //Read attributes for every port.
                foreach (IPortAttributesContainer attributesContainer in Ports.OfType<IPortAttributesContainer>())
                {
                    attributesContainer.ReadAttributes(attributesCollection);
                }
            }
            finally
            {
                expressionRepo?.ResumeInterfaceAutomation(false);
            }
		}

		//*******************************************************
		//* Main properties

		//Name of the filter instance to display (filter type name extended with type parameter name, if available).
		public virtual string Name
		{
			get
			{
				// For a filter type named "F" with a type parameter whose type name is "T", the
				// display name is "F<T>".
				if (this.typeParam != null)
					return string.Format("{0}<{1}>", this.filterType.Name, this.typeParam.GetTypeName());
				else
					return this.filterType.Name;
			}
		}

		//Filter description used in error messages and debug logger.
		//Example: "(12)GaussianFilter"
		public virtual string ShortLocationDescription
		{
			get
			{
				return string.Format("({0}){1}", FindInstanceIndex(), Name);
			}
		}

		//If this filter instance is member of variant, FullLocaitonDescription contains both variant and filter info.
		//Example: "A → (12)Gaussian"
		public virtual string FullLocationDescription
		{
			get
			{
				// Instances that are neither in the initialization section nor in a variant have
				// no section path, so only the short form is returned. The format places the index
				// third, for example "A → (12)Gaussian"; when the index is negative it is left
				// out, giving "A → Gaussian".
				if (ParentSection.IsInitialize == false && ParentVariant == null)
					return ShortLocationDescription;

				int instanceIndex = FindInstanceIndex();
				if (instanceIndex >= 0)
					return string.Format("{0} → ({2}){1}", ParentSection.FullLocationDescription, Name, instanceIndex);
				else
					return string.Format("{0} → {1}", ParentSection.FullLocationDescription, Name);
			}
		}

		//Parent description (parent section).
		public IDescribedItem ParentDescription
		{
			get { return ParentSection; }
		}

		public string ItemType
		{
            get { return Translator.Tr("Filter instance"); }
		}

		public bool IsLoopGenerator
		{
			get { return FilterType.FilterType == WelreVio.Repository.FilterType.LoopGenerator
				|| FilterType.FilterType == WelreVio.Repository.FilterType.IOLoopGenerator; }
		}

		public bool IsLoopAccumulator
		{
			get { return FilterType.FilterType == WelreVio.Repository.FilterType.LoopAccumulator; }
		}

		public bool IsIOFunction
		{
			get { return FilterType.FilterType == WelreVio.Repository.FilterType.IOFunction; }
		}

		public bool IsIOLoopGenerator
		{
			get { return FilterType.FilterType == WelreVio.Repository.FilterType.IOLoopGenerator; }
		}

		//True if filter instance in this macrofilter has resulting status disabled.
		public bool IsEffectivelyDisabled
		{
			get { return IsManuallyDisabled || (InstanceMode.IsValid && InstanceMode.IsDisabled); }
		}

		//True, if this filter can be instantiated in arrays of macros
		public bool IsArrayExecutionAllowed
		{
			get
			{
				// The checks run in order. A repo item that allows array execution wins over every
				// later rule. Otherwise loop generators, loop accumulators, IO functions and
				// parameter access blocks forbid it, and any other instance allows it.
				if (this.FilterType.IsArrayExecutionAllowed)
					return true;

				if (IsLoopGenerator) //we can tell user about this problem here
					return false;

				if (IsLoopAccumulator) //bad accumulators are common, so we don't tell user it's the reason of disallowing array execution
					return false;

				if (IsIOFunction) //IO functions always break array execution
					return false;

				//we do not permit generating errors and such-like blocks in arrays
				//since users expect that they will appear only once (per variant execution)
				if (this.FilterType.FilterKind == FilterKind.ParameterAccessBlock)
					return false;

				return true;
			}
		}

        //True, if filter is prevents macrofilter from array execution, but its not LG/LA/IOFunc (no warnings)
        public bool IsPreventingMacroFromArrayExecution
        {
            get
            {
                // This is true only for loop generators, loop accumulators and IO functions whose
                // repo item forbids array execution. Parameter access blocks and all other kinds
                // give false here even though IsArrayExecutionAllowed may be false for them.
                if (this.FilterType.IsArrayExecutionAllowed)
                    return false;

                if (IsLoopGenerator)
                    return true;

                if (IsLoopAccumulator)
                    return true;

                if (IsIOFunction)
                    return true;

                return false;
            }
        }

        //True if filter instance was disabled by user (status disabled true on top layer).
        private bool isManuallyDisabled;
		public bool IsManuallyDisabled
		{
			get { return isManuallyDisabled; }
			set
			{
				// Setting the same value does nothing. A change runs in one transaction: the undo
				// action is added before the field changes, the instance mode is recomputed to add
				// or drop the Disabled flag, and both the specific and the general change events
				// are raised.
				if (isManuallyDisabled != value)
				{
					ChangeService.BeginTransaction();
					try
					{
						if (ChangeService.IsUndoEngineActive)
							ChangeService.UndoEngine.AddUndoAction(new FilterInstancePropertiesChangeUndoAction(this));

						this.isManuallyDisabled = value;
						RefreshInstanceMode();
						ChangeService.OnFilterInstanceIsManuallyDisabledChanged(this);
						ChangeService.OnInstanceChanged(this);
					}
					finally
					{
						ChangeService.EndTransaction();
					}
				}
			}
		}

		//True if filter instance was marked as "Diagnostic" (to print program state, stop at breakpoints, etc).
		private bool isMarkedAsDiagnostic;
		public bool IsMarkedAsDiagnostic
		{
			get { return isMarkedAsDiagnostic; }
			set
			{
				// Same pattern as IsManuallyDisabled, but only the general instance change event
				// is raised. RefreshInstanceMode adds or drops the Diagnostic flag and notifies
				// outputs when that flag flips.
				if (isMarkedAsDiagnostic != value)
				{
					ChangeService.BeginTransaction();
					try
					{
						if (ChangeService.IsUndoEngineActive)
							ChangeService.UndoEngine.AddUndoAction(new FilterInstancePropertiesChangeUndoAction(this));

						this.isMarkedAsDiagnostic = value;
						RefreshInstanceMode();
						ChangeService.OnInstanceChanged(this);
					}
					finally
					{
						ChangeService.EndTransaction();
					}
				}
			}
		}

		public bool IsEditable
		{
			get
			{
				// Only native filters can be edited. DefaultEditor names a port path; the loop
				// tries the whole path, then drops the last segment until a port is found or the
				// path runs out. Example: "inA.B.C" tries "inA.B.C", then "inA.B", then "inA". The
				// filter is editable only if such a port exists and is unconnected.
				if (!(this.filterType is NativeFilterRepoItem editable))
					return false;

				//Find the port instance for currently edited port.
				PortPropertyName inputPortProperty = PortPropertyName.Parse(editable.DefaultEditor);
				FilterInstanceInput port;
				do
				{
					port = this.FindInput(inputPortProperty.ToString());
					inputPortProperty = inputPortProperty.TrimEnd(1);
				}
				while (!inputPortProperty.IsEmpty && port == null);

				return port != null && !port.IsConnected;
			}
		}

		//*******************************************************
		//* Core properties

		//filter instance uses this member internally, do not change it outside!
		//If you want to replace filter type, use ResyncInstanceToRepoType.
		private IRepoItem filterType;

		//Type of filter or macrofilter instantiated here
		public IRepoItem FilterType { get { return this.filterType; } }

		/// <summary>
		/// TypeParam is null for non-template types. ResyncFilterType keeps this rule and uses
		/// PinDataType.Uninstantiated when a template gets no parameter.
		/// </summary>
		private PinDataType typeParam = null;

		//Type parameter if this is a template filter, otherwise null
		public PinDataType TypeParam { get { return this.typeParam; } }

		//Comment on parameter.
		private string comment = string.Empty;
		public string Comment
		{
			get
			{
				return comment;
			}
			set
			{
				// Null is stored as an empty string, so Comment is never null. Unlike the flag
				// setters, a change records undo and raises an event without opening its own
				// transaction.
				if (value == null)
					value = string.Empty;

				if (comment != value)
				{
					if (ChangeService.IsUndoEngineActive)
						ChangeService.UndoEngine.AddUndoAction(new FilterInstancePropertiesChangeUndoAction(this));

					comment = value;
					ChangeService.OnInstanceChanged(this);
				}
			}
		}

		//*******************************************************
		//* Mode info
		private ConnectionMode resultingInstanceMode = ConnectionMode.Normal;
		//Resulting instance flags. A boolean wrapper per value.
		public ConnectionMode InstanceMode { get { return this.resultingInstanceMode; } }


		//*******************************************************
		//* Execution state

		private IntPtr executorInstancePtr = IntPtr.Zero;

		//Executor handle for filter instance. When this property is not IntPtr.Zero it means that this filter instance is initialized in executor.
		public IntPtr ExecutorInstancePtr
		{
			get { return this.executorInstancePtr; }
			private set { this.executorInstancePtr = value; }
		}

		//True if this filter instance is initialized in executor.
		public bool InitializedInExecutor { get { return ExecutorInstancePtr != IntPtr.Zero; } }

		//Store port fields and related methods and properties.
		//*******************************************************
		//* Input ports

		//Input ports
		protected List<FilterInstanceInput> inputs;

		//List of input ports of this filter.
		public IList<FilterInstanceInput> Inputs { get { return this.inputs.AsReadOnly(); } }
		/// <summary>
		/// Gives the inputs the container interface needs, through the same read-only view as the
		/// public Inputs property.
		/// </summary>
		IEnumerable<GarmetraTypedInput> IGarmetraInputsContainer.Inputs { get { return Inputs; } }

		public IEnumerable<GarmetraTypedInput> SortedInputsWithVirtualPorts
		{
			get
			{
				// Orders every input with FilterInputsComparer, then groups by base repo name,
				// where virtual inputs use their base port's name. Each base input and its
				// property inputs therefore come out together. GroupBy keeps groups in order of
				// first appearance and elements in their sorted order, so flattening gives the
				// final sequence.
				var properSortedInputs = this.Ports.OfType<FilterInstanceInput>().OrderBy(p => p, new FilterInputsComparer()).GroupBy(p => GetBaseRepoName(p.InputType), p => p, (repo, inputs) => inputs);
				return properSortedInputs.SelectMany(inputs => inputs);
			}
		}

        /// <summary>
        /// Virtual property inputs report their base port's repo name; other inputs report their
        /// own name.
        /// </summary>
        internal static string GetBaseRepoName(IRepoInput rinput)
        {
            FilterInstanceVirtualRepoInput vri = rinput as FilterInstanceVirtualRepoInput;
            if (vri == null)
                return rinput.Name;
            return vri.BaseRepo.Name;
        }

		public IForkablePort GetForkableInput()
		{
			if (this.FilterType is Macrofilter)
				return ((Macrofilter)this.FilterType).Fork;

			// other filters do not can have virtual fork input as usual inputs
			return null;
		}

		public IEnumerable<GarmetraTypedInput> ExpandedPorts(GarmetraTypedInput basePort)
		{
			// Nothing is yielded for a port that is not expanded. Otherwise the result is the
			// virtual inputs whose virtual repo has this port's input type as its base, in list
			// order. As an iterator, it reads the live inputs list only when enumerated.
			if (basePort.IsExpanded)
			{
				foreach (var item in inputs)
				{
					if (item != basePort && item.IsVirtual && (item.InputType as FilterInstanceVirtualRepoInput) is FilterInstanceVirtualRepoInput vi && vi.BaseRepo == basePort.InputType)
						yield return item;
				}
			}
		}

		//Macro that contains this filter.
		public MacrofilterVariant ContainingVariant => ParentVariant;

		//*******************************************************
        //* Output ports

        //Base output port
        protected List<FilterInstanceOutput> outputs;

		//Output ports of this filter.
		public IList<FilterInstanceOutput> Outputs { get { return this.outputs.AsReadOnly(); } }

		//*******************************************************
		//* All ports
		public IEnumerable<Port> Ports
		{
			// All inputs are yielded before all outputs, both in list order, read lazily from the
			// current lists.
			get
			{
				foreach (var input in this.inputs)
				{
					yield return input;
				}
				foreach (var output in this.outputs)
				{
					yield return output;
				}
			}
		}

        //True if this filter is a filter that has output ports that may have status output port
        private bool hasStatusPorts;
        public bool HasStatusPorts
        {
            get { return hasStatusPorts; }
        }
        //*******************************************************
        //* Port functions
		GarmetraTypedInput IGarmetraInputsContainer.FindInput(string name)
		{
			return FindInput(name);
		}

		//Finds input port of specified name in filter instance.
		public FilterInstanceInput FindInput(string name)
		{
			// Returns the first match. Virtual inputs are named with their property, for example
			// "inA.X", so the full name must be passed to find them.
			return this.inputs.Find(input => input.Name == name);
		}

		GarmetraTypedInput IGarmetraInputsContainer.FindInput(IRepoInput repoType)
		{
			return FindInput(repoType);
		}

		//Finds input port of type represented by selected repository object.
		public FilterInstanceInput FindInput(IRepoInput repoType)
		{
			return this.inputs.Find(input => input.InputType == repoType);
		}

		//Finds output port of specified name in filter instance.
		public FilterInstanceOutput FindOutput(string name)
		{
			return this.outputs.Find(output => output.Name == name);
		}

		//Finds output port of type represented by selected repository object.
		public FilterInstanceOutput FindOutput(IRepoOutput repoType)
		{
			return this.outputs.Find(output => output.OutputType == repoType);
		}

		//Finds output port of specified name in filter instance.
		public Port FindPort(string portName)
		{
			// Only the prefix picks the list: names starting with "in" are searched among inputs
			// only, and any other name among outputs only.
			if (portName.StartsWith("in"))
				return FindInput(portName);
			else
				return FindOutput(portName);
		}

		//Finds output port with specified local identifier (within current variant).
		public FilterInstanceOutput FindOutputByIdentifier(string identifier)
		{
			return this.outputs.Find(output => output.Identifier == identifier);
		}

		//Finds index of this instance in macrofilter (or initialization) section.
		public int FindSectionScopeIndex()
		{
			// Returns -1 when the instance has no parent section.
			if (ParentSection != null)
				return ParentSection.FindInstanceIndex(this);
			return -1;
		}

		//Finds index of this instance in variants and initialization section.
		public int FindInstanceIndex()
		{
			if (ParentSection.IsInitialize)
				return FindSectionScopeIndex();

			// Variant instances are numbered after all initialization instances. With 3
			// initialization instances, a variant instance at variant index 2 gets 5, so the two
			// sections share one numbering.
			return ParentMacro.SectionInitialization.Instances.Count + ParentVariant.FindInstanceIndex(this);
		}

		//Finds index of filter instance in the executor item list.
		public int FindExecutorInstanceIndex()
		{
			return ExecutorMapping.FindInstanceIndex(this);
		}

		//Section of macrofilter that contains this filter.
		public MacrofilterVariantSection ParentSection { get; internal set; }

		//Variant of macrofilter that contains this filter.
		//If filter instance belongs to macrofilter initialize section, this property should be null.
		public MacrofilterVariant ParentVariant { get { return ParentSection.ParentVariant; } }

		internal ProgramChangeService ChangeService
		{
			get
			{
				// ChangeService, ParentMacro and ParentProgram all return null rather than throw
				// when no parent section is set.
				if (ParentSection == null)
					return null;

				return ParentSection.ChangeService;
			}
		}

		//Macrofilter that contains this filter.
		public Macrofilter ParentMacro
		{
			get
			{
				if (ParentSection == null)
					return null;

				return ParentSection.ParentMacro;
			}
		}

		public ProgramModel ParentProgram
		{
			get
			{
				if (ParentSection == null)
					return null;

				return ParentSection.ParentProgram;
			}
		}

		public ProgramModule ParentModule => ParentMacro?.ParentModule;

		//*******************************************************
		//* Validation/issue methods

		//True, if this filter instance is valid.
		//Each of its ports must be valid and the filters must be valid.
		public bool IsValid
		{
			get
			{
				// Macrofilter types are not checked for type validity here. Any invalid input,
				// invalid output or invalid instance mode makes the instance invalid.
				if (filterType.FilterKind != FilterKind.MacroFilter && filterType.IsValid == false)
					return false;

				foreach (FilterInstanceInput input in Inputs)
				{
					if (input.IsValid == false)
						return false;
				}
				foreach (FilterInstanceOutput input in Outputs)
				{
					if (input.IsValid == false)
						return false;
				}

				if (InstanceMode.IsValid == false)
					return false;

				return true;
			}
		}

		public IEnumerable<IProgramProblem> GetIssues()
		{
			return GetIssues(ProgramProblemLevelCollection.All);
		}

		//Gets enumeration of current issues on filter instance
		public IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
		{
			//check for filter type validity
			if (filterType.FilterKind != FilterKind.MacroFilter)
			{
				// When Error level is requested and a non-macrofilter type is invalid, a single
				// problem is yielded and enumeration stops, so mode and port issues are not
				// reported for it. Otherwise template, queue and generic problems follow.
				if (levels.Contains(ProgramProblemLevel.Error))
				{
					if (!filterType.IsValid)
					{
						yield return GetProblemDescription();
						yield break;
					}
					else
					{
						// For template types, TypeParam is expected to be set; ResyncFilterType
						// puts in PinDataType.Uninstantiated when no parameter is given.
						if (filterType.IsTemplate)
							if (!typeParam.IsValid)
								yield return new InvalidGenericTypeProblem(this);

                        if (IsUninstantiatedQueueFilter)
                            yield return new InvalidQueueProblem(this);

						if (IsUninstantiatedGenericFilter)
							yield return new UninstantiatedGenericFilterProblem(this);
					}
				}

				// The Info check uses the same deprecation test as MaybeWarnAboutDeprecation.
				if (levels.Contains(ProgramProblemLevel.Info) && filterType.FilterKind == FilterKind.NativeFilter)
				{
					if (filterType.Name.EndsWith("Deprecated") || filterType.Category.Contains("Deprecated"))
						yield return new DeprecatedFilterProblem(this);
				}
			}

			if (!resultingInstanceMode.IsValid)
				yield return new InvalidFilterInstanceDescription(this);

			//check inputs
			foreach (FilterInstanceInput input in this.Inputs)
			{
				foreach (IProgramProblem link in input.GetIssues(levels))
				{
					yield return link;
				}
			}
			//check outputs
			foreach (FilterInstanceOutput output in this.Outputs)
			{
				foreach (IProgramProblem link in output.GetIssues(levels))
				{
					yield return link; //from ports
				}
			}
		}

		//Returns a problem desription object describing the problem, if IsValid is false.
		//If there is any error in filter type repo item, that issue is reported here, too.
		public IProgramProblem GetProblemDescription()
		{
			// Only defined for invalid instances; callers must check IsValid first or catch the
			// exception.
			if (IsValid)
				throw new ApplicationException("Valid object can't return the problem description.");

			return new InvalidFilterInstanceDescription(this);
		}

		//True if any port of this filter instance is invalid.
		public bool HasAnyZombiePorts
		{
			get
			{
				foreach (FilterInstanceInput input in this.Inputs)
				{
					if (!input.IsValid)
						return true;
				}

				foreach (FilterInstanceOutput input in this.Outputs)
				{
					if (!input.IsValid)
						return true;
				}

				return false;
			}
		}

		public bool HasVirtualPorts
		{
			get
			{
				// Only outputs are checked, so virtual inputs created by expanding a port do not
				// make this true.
				foreach (FilterInstanceOutput input in this.Outputs)
				{
					if (input.IsVirtual)
						return true;
				}

				return false;
			}
		}

		public bool IsUninstantiatedGenericFilter
		{
			get { return filterType.IsTemplate && TypeParam.IsGeneric; }
		}

		public bool IsUninstantiatedQueueFilter
		{
			get
			{
				// True for a queue access block whose repo item has no queue assigned.
				return filterType.FilterKind == FilterKind.QueueAccessBlock
                    && (filterType as QueueAccessRepoItem).Queue == null;
            }
		}


		//*******************************************************
		//* Filter changes

		//This method must only be called from high-level methods that publish change engine events.
		//It just setups input properties.
		private void InternalExpandPort(FilterInstanceInput input)
		{
			// Does nothing for ports that cannot be expanded or are expanded already. Marking the
			// port expanded and then resyncing to the same type and parameter makes
			// ResyncFilterType append the property inputs for it. It records no undo and raises no
			// events; Expand adds those around it.
			if (!StructInputAnalyzer.IsPortCreatable(input))
				return;

            if (input.IsExpanded)
				return;

			input.IsExpanded = true;
			ResyncFilterType(filterType, typeParam, false, false);
			// Sorting places the new property inputs where FilterInputsComparer puts them instead
			// of at the end of the list.
			inputs.Sort(new FilterInputsComparer());
			PortAttributesContainer.ClearAttributes(input);
		}

		public void Expand(FilterInstanceInput input)
		{
            if (input.IsExpanded)
                return;

			if (!StructInputAnalyzer.IsPortCreatable(input))
				return;

			ChangeService.BeginTransaction();
			try
			{
				// The base port is disconnected first because an expanded port takes its values
				// through its property inputs. The constant-value undo action is added before
				// expanding, and the expand undo action after.
				input.Disconnect();
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new InputConstValueLostUndoAction(input));
					
				InternalExpandPort(input);
				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new InstancePortExpandUndoAction(input));

				ChangeService.OnInstanceChanged(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal void InternalCollapsePort(FilterInstanceInput input)
		{
            // Resyncing with removeInvalidUnconnectedPorts true drops the property inputs that no
            // longer match an expanded base and are unconnected. Any still connected would become
            // zombies instead.
            input.IsExpanded = false;
            input.IsHidden = false;
			ResyncFilterType(filterType, typeParam, true, false);
			PortAttributesContainer.ClearAttributes(input);
		}

		public void Collapse(FilterInstanceInput input)
		{
            if (!input.IsExpanded)
                return;

			ChangeService.BeginTransaction();
			try
			{
				//Disconnect all property ports of this input
				foreach (var virtualPort in this.ExpandedPorts(input))
				{
                    // Every property input is disconnected before collapsing, so the resync that
                    // follows can drop them instead of keeping connected zombies.
                    virtualPort.Disconnect();
				}

				//set the visible value of basic port as default
				//to copy its value to created after collapse i-variable
				Garmetra.Data basicPortDefaultData;
				try
				{
					// The base port's value is rebuilt from its property inputs before they are
					// removed. If that fails, null leaves the base port's current default in
					// place.
					basicPortDefaultData = StructInputAnalyzer.GenerateBasePortDefaultData(input);
				}
				catch
				{
					basicPortDefaultData = null;
				}

				InternalCollapsePort(input);

				if (ChangeService.IsUndoEngineActive)
				{
					ChangeService.UndoEngine.AddUndoAction(new InstancePortCollapseUndoAction(input));
				}

				// The rebuilt value is applied after the collapse and after its undo action has
				// been added.
				if (basicPortDefaultData != null)
					input.InternalSetDefaultData(basicPortDefaultData);

				ChangeService.OnInstanceChanged(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal void AutomaticExpandHidePorts(PortVisibilityLevel visibilityLevel, bool expandDefaultExpandedPorts)
		{
			if (expandDefaultExpandedPorts)
				this.AddPortsExpandedByDefault();

			// The loop runs over a copy of inputs and passes every input the given visibility
			// level. Outputs that are status or statistics ports are left out of automatic hiding.
			foreach (FilterInstanceInput input in this.inputs.ToArray())
			{
				input.PerformAutomaticHide(visibilityLevel);
			}

			var outsToProperlyHide = this.outputs.Where(o => !o.IsStatusPort && !o.IsStatisticsPort).ToList();
			foreach (FilterInstanceOutput output in outsToProperlyHide)
			{
				output.PerformAutomaticHide(visibilityLevel);
			}
		}


		private void AddPortsExpandedByDefault()
		{
			// Adds each output property the repo item lists as expanded by default, without undo
			// records, and expands default-expanded inputs that are present and unconnected.
			foreach (var outrepo in this.filterType.Outputs)
			{
				if (outrepo.PortsExpandedByDefault != null)
				{
					var portProp = this.FindOutput(outrepo.Name);
					
					foreach (var prop in outrepo.PortsExpandedByDefault)
					{
						AddVirtualOutputInternal(portProp, prop);
					}
				}
			}

			foreach (var inputRepo in this.filterType.Inputs)
			{
				if (inputRepo.IsExpandedByDefault)
				{
					FilterInstanceInput input = this.FindInput(inputRepo.Name);
					if (input != null && !input.IsConnected)
						InternalExpandPort(input);
				}
			}
		}

		private FilterInstanceOutput AddVirtualOutputInternal(FilterInstanceOutput basePort, PortPropertyName property)
		{
			// Returns null for a missing or virtual base port, for a property the base does not
			// support, and when a port with that name already exists. Otherwise the new port is
			// appended and the list is replaced by a sorted copy.
			if (basePort == null || basePort.IsVirtual)
				return null;

			// Find virtual record
			if (StructOutputAnalyzer.HasPortProperty(basePort, property.ToString(), null))
			{
				// Compute property port name
				if (FindOutput((basePort.Name + property).ToString()) == null)
				{
					IRepoOutput virtualRepo = new FilterInstanceVirtualRepoOutput(basePort.OutputType, property, basePort.ParentFilter.TypeParam);
					FilterInstanceOutput propertyPort = new FilterInstanceOutput(this, virtualRepo);
					outputs.Add(propertyPort);
                    //Profiling: List<T>.Sort is inefficient for this and for some reason, IComparer<FilterInstanceOutput> fails to sort correctly
                    List<FilterInstanceOutput> portsCopy = new List<FilterInstanceOutput>(outputs);
					portsCopy.Sort(new FilterOutputsComparer());
                    // This runs before outputs is replaced, but the sorted copy holds the same
                    // ports, so the flag is the same for both lists.
                    UpdateHasStatusPorts();

                    outputs = portsCopy;

					return propertyPort;
				}
			}

			return null;
		}

		public FilterInstanceOutput AddVirtualOutput(FilterInstanceOutput baseOutput, PortPropertyName property)
		{
			return AddVirtualOutput(baseOutput, property, false);
		}

		private FilterInstanceOutput AddVirtualOutput(FilterInstanceOutput baseOutput, PortPropertyName property, bool recoverZombie)
		{
			FilterInstanceOutput output;
			if (baseOutput == null || property.IsEmpty)
				return null;

			//If base port is virtual, compute full path
			if (baseOutput.IsVirtual)
			{
				// A property asked for on a virtual base is turned into a full path from the real
				// base port. Base "out.X" with property "Y" becomes base "out" with property
				// "X.Y".
				property = baseOutput.Property + property;
				baseOutput = FindOutput(baseOutput.PropertyBaseName);
			}

			//Find existing record
			string combinedPortName = string.Format("{0}.{1}", baseOutput.Name, property);
			output = FindOutput(combinedPortName);
			UndoAction virtualZombificationReversalAction = null;
			// An existing port is either brought back from a zombie, when recoverZombie is set and
			// its type is a zombie, or simply made visible. No new port is created in either case.
			if (output != null)
			{
				//If requested in query, and we found an invalid port, we recover it
				if (recoverZombie && output.OutputType is FilterRepoZombieOutput)
				{
					IRepoOutput virtualRepo = new FilterInstanceVirtualRepoOutput(baseOutput.OutputType, property, this.TypeParam);
					output.ResyncPinType(virtualRepo);
					output.RefreshPortType(false);

					if (ChangeService.IsUndoEngineActive)
					{
						virtualZombificationReversalAction = new InstanceOutputDezombiedUndoAction(output, output.Name, true);
					}
				}
				else
					output.IsHidden = false;
			}
			else
			{
				//Create property instance
				//Return null if property is not defined for this port type

				if (!StructOutputAnalyzer.HasPortProperty(baseOutput, property.ToString(), null))
        {
					// A property the base port does not support gives null before any transaction
					// starts.
					return null;
        }
			}

			ChangeService.BeginTransaction();
			try
			{
				if (output == null)
				{
					output = AddVirtualOutputInternal(baseOutput, property);
					if (ChangeService.IsUndoEngineActive)
					{
						virtualZombificationReversalAction = new InstancePropertyCreateUndoAction(baseOutput, property);
					}

					// Notify GUI that the status has been added
					ChangeService.OnOutputPropertyAdded(FindOutput(combinedPortName));
					ChangeService.OnInstanceChanged(this);
					// Input modes are refreshed only after a port was actually created, not when
					// an existing port was recovered or unhidden.
					RefreshInputModes();
				}

				//Update all property port that can be matched to this base port (possibly virtual ports with monitoring, etc)
				var zProps = this.outputs.Where(o => o.IsVirtual && string.Equals(o.PropertyBaseName, baseOutput.PropertyBaseName))
					.Where(o =>
					{
						var pName = o.Property;
						pName = pName.GetAncestorName();
						return pName.Equals(output.Property);
					})
					.Where(o => o.IsStatusPort || o.IsStatisticsPort)
					.Where(o => o.OutputType is FilterRepoZombieOutput)
					.Where(o =>StructOutputAnalyzer.HasPortProperty(baseOutput, o.Property.ToString(), null)).ToList();

				foreach (FilterInstanceOutput zombieStatusPort in zProps)
				{
					if (ChangeService.IsUndoEngineActive)
					{
						ChangeService.UndoEngine.AddUndoAction(new InstanceOutputDezombiedUndoAction(zombieStatusPort, zombieStatusPort.Name, zombieStatusPort.IsStatusPort || zombieStatusPort.IsStatisticsPort));
					}

					IRepoOutput realStatusRepo = new FilterInstanceVirtualRepoOutput(baseOutput.OutputType, zombieStatusPort.Property, this.TypeParam);
					zombieStatusPort.ResyncPinType(realStatusRepo);
					zombieStatusPort.RefreshPortType(false);
				}

				// The create or recover action is added after the child repair actions, in the
				// same transaction.
				if (virtualZombificationReversalAction != null)
				{
					ChangeService.UndoEngine.AddUndoAction(virtualZombificationReversalAction);
				}

				return output;
				
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		public FilterInstanceOutput AddVirtualOutput(string basePortName, string fullPropertyName)
		{
			return AddVirtualOutput(basePortName, PortPropertyName.Parse(fullPropertyName));
		}

		public FilterInstanceOutput AddVirtualOutput(string basePortName, PortPropertyName propertyName)
		{
			if (basePortName == null)
				throw new ArgumentNullException("basePortName");


			return AddVirtualOutput(this.FindOutput(basePortName), propertyName);
		}

		public void ModifyOutputMonitored(FilterInstanceOutput output, bool monitor)
		{
			// The change service and undo engine transactions are opened inside try and closed in
			// finally together with the monitored-changed event, so the event is raised even when
			// an exception occurs. Turning monitoring on adds or recovers the Statistics property
			// and hides it if unconnected; turning it off removes it, or zombifies it when
			// connected.
			try
			{
				this.ChangeService.BeginTransaction();
				this.ChangeService.UndoEngine?.BeginTransaction();

				if (monitor)
				{
					// if we can create property and it was not present before, show it
					if (output.IsValid && output.IsMonitorable)
					{
						var counterport = AddVirtualOutput(output, OutputProperty.Statistics.Name, true);
						if (!counterport.IsConnected)
                        {
							counterport.PerformAutomaticHide(PortVisibilityLevel.Any);
                        }
					}
				}
				else
				{
					TryRemoveProperty(output, OutputProperty.Statistics, true);
				}

				RefreshOutputTypes(false);
			}
			finally
			{
				ChangeService.OnOutputMonitoredChanged(output);
				ChangeService.EndTransaction();
				ChangeService.UndoEngine?.EndTransaction();
			}
		}

		public void ModifyOutputChecked(FilterInstanceOutput output, bool check)
        {
            if (output == null)
                throw new ArgumentNullException("output");
            // A status port cannot have status ports of its own.
            if (output.IsVirtual && output.IsStatusPort)
                throw new ArgumentException("Cannot check Status ports");

            try
            {
                this.ChangeService.BeginTransaction();
                if (check)
                {
                    if (output.IsValid && output.IsCheckable)
                    {
                        // Status and StatusStats are added or recovered together, and each is
                        // hidden if unconnected. ElementStatus is added only for array outputs, or
                        // for generic outputs whose type parameter is an array.
                        var statusout = AddVirtualOutput(output, OutputProperty.Status.Name, true);
                        if (!statusout.IsConnected)
                            statusout.PerformAutomaticHide(PortVisibilityLevel.Any);

                        var bstatusout = AddVirtualOutput(output, OutputProperty.StatusStats.Name, true);
                        if (!bstatusout.IsConnected)
                            bstatusout.PerformAutomaticHide(PortVisibilityLevel.Any);

                        if (output.OutputType.Type.IsArray ||
                                    (output.OutputType.Type.IsGeneric && (TypeParam?.IsArray ?? false)))
                        {
                            var elementstatusout = this.AddVirtualOutput(output, OutputProperty.ElementStatus.Name, true);
                            if (!elementstatusout.IsConnected)
                                elementstatusout.PerformAutomaticHide(PortVisibilityLevel.Any);
                        }
                    }
                }
                else
                {
                    // All three status properties are removed or zombified together, mirroring
                    // what checking adds.
                    TryRemoveProperty(output, OutputProperty.Status, true);
                    TryRemoveProperty(output, OutputProperty.StatusStats, true);
                    TryRemoveProperty(output, OutputProperty.ElementStatus, true);
                }
				this.RefreshOutputTypes(false);
            }
			finally
			{
                this.ChangeService.OnOutputCheckedChanged(output);
                this.ChangeService.EndTransaction();
			}
        }

		internal FilterInstanceOutput FindPropertyOutput(FilterInstanceOutput output, string property)
		{
			// Builds the child name from the real base and the full property path. Output "out.X"
			// with property "Status" gives "out.X.Status".
			PortPropertyName propName = output.Property + property;
			string fullPortName = string.Format("{0}.{1}", output.PropertyBaseName, propName);
			return this.outputs.Find(x => ((x.Name == fullPortName)));
		}

		private void TryRemoveProperty(FilterInstanceOutput output, OutputProperty property, bool allowUndo)
		{
			FilterInstanceOutput statusOutput = FindPropertyOutput(output, property.Name);
			if (statusOutput != null)
			{
                // A connected property port is not removed. It becomes a zombie marked
                // DropWhenDisconnected, so the connection survives until it is disconnected;
                // unconnected ports go through RemoveOutput.
                if (statusOutput.IsConnected)
                {
                    if (allowUndo && this.ChangeService != null && this.ChangeService.IsUndoEngineActive)
                    {
                        this.ChangeService.UndoEngine.AddUndoAction(new InstanceVirtualOutputManuallyZombifiedUndoAction(statusOutput));
                    }

                    FilterRepoZombieOutput virtualStatus = FilterRepoZombieOutput.FromOutput(statusOutput.OutputType, statusOutput.Name);
                    statusOutput.ResyncPinType(virtualStatus);
                    
                    statusOutput.DropWhenDisconnected = true;
                    statusOutput.RefreshPortType(false);
                }
                else
				    this.RemoveOutput(statusOutput);
			}
		}

		//This method does causes resync of outer macrofilter instances.
		public void RemoveAllConnections()
		{
			ChangeService.BeginTransaction();
			try
			{
				// All connections are gathered into a separate list first, so the removal loop
				// does not enumerate the ports' own connection collections. Inputs are also read
				// from a copy of the list.
				List<Connection> allProgramConnections = new List<Connection>();
				foreach (FilterInstanceOutput op in outputs)
				{
					if (op.IsConnected)
					{
						allProgramConnections.AddRange(op.Connections);
					}
				}
				foreach (FilterInstanceInput ip in inputs.ToArray())
				{
					if (ip.IsConnected)
					{
						allProgramConnections.Add(ip.Connection);
					}
				}

				foreach (Connection connection in allProgramConnections)
				{
					connection.Remove();
				}
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		//This method does causes resync of outer macrofilter instances.
		public void Remove()
		{
			ChangeService.BeginTransaction();
			try
			{
				// The instance is taken out of its section first; the macrofilter's type is then
				// refreshed and its instances checked against it, all in one transaction.
				ParentSection.RemoveInstance(this);
				ParentMacro.RefreshFilterType();
				ParentMacro.CheckMacrofilterInstancesConsistency();
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal bool ValidateConnectionDirections(int thisIndex, Function<FilterInstance, int> otherIndexes)
		{
			// Returns false when any neighbour breaks the ordering: every source instance must
			// have a lower index than thisIndex and every destination a higher one. otherIndexes
			// returns -1 for instances it does not rank, and those are skipped. Example: with
			// thisIndex 4, a source at 4 or 6 fails, and a destination at 5 passes.
			foreach (var input in this.inputs)
			{
				if (input.IsConnected)
				{
					var sourceInstancePort = input.Connection.SourcePort as FilterInstanceOutput;
					if (sourceInstancePort != null)
					{
						int index = otherIndexes.Invoke(sourceInstancePort.ParentFilter);

						if (index != -1 && thisIndex <= index)
							return false;
					}
				}
			}

			foreach (FilterInstanceOutput output in this.outputs)
			{
				foreach (Connection connection in output.Connections)
				{
					var destInstancePort = connection.DestinationPort as FilterInstanceInput;
					if (destInstancePort != null)
					{
						int index = otherIndexes.Invoke(destInstancePort.ParentFilter);

						if (index != -1 && thisIndex >= index)
							return false;
					}
				}
			}

			return true;
		}

		public void ChangeFilterTypeParam(PinDataType newTypeParam)
		{
			// Only templates can change parameter. Null or generic parameters are rejected, and
			// ranged types are reduced with GetNonRangedType before use.
			if (!FilterType.IsTemplate)
				throw new InvalidOperationException("Cannot change type of non-generic filter.");

			if (newTypeParam == null || newTypeParam.IsGeneric)
				throw new ArgumentException("Invalid new type argument for generic filter instance.");

			newTypeParam = newTypeParam.GetNonRangedType();

			ChangeService.BeginTransaction();
			try
			{
				// The undo action is created before the resync and added only afterwards, and only
				// if the undo engine is still active.
				FilterClassTypeChangeUndoAction undoAction = null;
				if (ChangeService.IsUndoEngineActive)
				{

					undoAction = new FilterClassTypeChangeUndoAction(this, true);
				}

				ResyncInstanceToRepoType(filterType, newTypeParam, true, false);
				ChangeService.OnFilterTypeChanged(this);

				if (undoAction != null && ChangeService.IsUndoEngineActive)
				{
					ChangeService.UndoEngine.AddUndoAction(undoAction);
				}
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

        //Returns true if something changed.
        internal bool ResyncFilterType(IRepoItem newType, PinDataType newTypeParam, bool removeInvalidUnconnectedPorts = false, bool tryDeduceNames = false)
        {
            // Rebuilds both port lists for newType and newTypeParam, reusing old port objects
            // where they match so their connections and values stay attached. Base ports are
            // matched by repo identity and then by name; outputs can also be matched by similar
            // names when tryDeduceNames is set. Property ports are rebuilt for expanded inputs and
            // remapped to new base outputs, and leftovers become zombies or are dropped. A true
            // result resets execution state; no change events are raised here.
            bool changed = false;

            if (newType == null)
                throw new ArgumentNullException("newType");

            //Detect change of the filter type.
            if ((newType != filterType) || (newTypeParam != typeParam))
			{
				changed = true;
			}

            if (!newType.IsTemplate && newTypeParam != null) //never
			{
				newTypeParam = null;
				changed = true;
			}
            else if (newType.IsTemplate && newTypeParam == null) //never
			{
				// A template with no parameter gets PinDataType.Uninstantiated, so typeParam stays
				// non-null for templates.
				newTypeParam = PinDataType.Uninstantiated;
				changed = true;
			}

            //Update filter type.
            filterType = newType;
			typeParam = newTypeParam;

			// Old ports and their names are captured before any ResyncPinType call, so undo
			// actions and unique-name checks below use the names ports had before this resync.
			List<FilterInstanceInput> oldInputs = new List<FilterInstanceInput>();
			List<FilterInstanceOutput> oldOutputs = new List<FilterInstanceOutput>();

			Dictionary<FilterInstanceInput, string> oldInputNames = new Dictionary<FilterInstanceInput, string>();
			Dictionary<FilterInstanceOutput, string> oldOutputNames = new Dictionary<FilterInstanceOutput, string>();

			oldInputs.AddRange(inputs);
			oldOutputs.AddRange(outputs);

			foreach (var input in inputs)
			{
				oldInputNames.Add(input, input.Name);
			}
			foreach (var output in outputs)
			{
				oldOutputNames.Add(output, output.Name);
			}

			//Reset new port lists.
			List<FilterInstanceInput> newInputs = new List<FilterInstanceInput>();
			List<FilterInstanceInput> oldExpandedPorts = new List<FilterInstanceInput>();

			// One null slot per repo input, so each base input lands at its repo index. Property
			// and zombie inputs are appended after these slots.
			newInputs.AddRange(Enumerable.Repeat<FilterInstanceInput>(null, newType.Inputs.Count));

			//Update inputs with the same type only (keep same position in list).
			for (int i = 0; i < newType.Inputs.Count; i++)
			{
				var type = newType.Inputs[i];
				// Matching by repo object identity. The matched slot in oldInputs is set to null
				// so no port is used twice, and a port that moves, for example from index 2 to
				// index 0, marks the result changed.
				int physicalMappingIdx = oldInputs.FindIndex(input => (input != null) && (input.InputType == type));
				if (physicalMappingIdx >= 0)
				{
					newInputs[i] = oldInputs[physicalMappingIdx];
					oldInputs[physicalMappingIdx] = null;
					if (i != physicalMappingIdx)
						changed = true;
				}
			}

			//Update other inputs by their name.
			for (int i = 0; i < newType.Inputs.Count; i++)
			{
				// Inputs not matched by identity are matched by name, such as the ports of a
				// replaced repo item that keep their names.
				if (newInputs[i] == null)
				{
					var name = newType.Inputs[i].Name;
					int idx = oldInputs.FindIndex(input => (input != null) && input.Name == name);
					if (idx >= 0)
					{
						newInputs[i] = oldInputs[idx];
						oldInputs[idx] = null;
						changed = true;
					}
				}
			}

			//Port types may have changed inside the macrofilter repository itself.
			for (int i = 0; i < newType.Inputs.Count; i++)
			{
				IRepoInput inputPortType = newType.Inputs[i];
				if (newInputs[i] == null)
				{
					//None of the old instances corresponds to target repo type: create new input port.
					newInputs[i] = new FilterInstanceInput(this, inputPortType);
					changed = true;
				}
				else
				{
					//All old port directives must be preserved.
					//Resync type. If type correctness is threatened, type will be assigned as a zombie.
					if (newInputs[i].IsExpanded)
						oldExpandedPorts.Add(newInputs[i]);

					// The undo action is created before ResyncPinType so it is built while the
					// port is still a zombie; it is added afterwards.
					if (newInputs[i].InputType is FilterRepoZombieInput && ChangeService != null && ChangeService.IsUndoEngineActive)
					{
						InstanceInputDezombiedUndoAction undoAction = new InstanceInputDezombiedUndoAction(newInputs[i]);
						newInputs[i].ResyncPinType(inputPortType, newTypeParam);
						changed = true;
						ChangeService.UndoEngine.AddUndoAction(undoAction);
					}
					else if (newInputs[i].ResyncPinType(inputPortType, newTypeParam))
						changed = true;
				}
			}

			//Maintain the virtual input ports.
			foreach (var input in oldExpandedPorts)
			{
				// For each base that is still expanded, one property input is produced per
				// property of its data type. It is matched first by virtual repo base and
				// property, then by the name "base.property", and otherwise created. A base that
				// can no longer be expanded is collapsed, and its old property inputs are handled
				// with the leftovers.
				if (input.IsExpanded)
				{
					//Test if port can be expaded
					if (!StructInputAnalyzer.IsPortCreatable(input))
					{
						changed = true;
						input.IsExpanded = false;
					}
					else
					{
						//Iterate relevant element properties
						foreach (string property in StructInputAnalyzer.GetPortProperties(input.DataType))
						{
							//Find associated old input matching type
                            int virtualInputIndex = oldInputs.FindIndex(i => i != null && (i.InputType is FilterInstanceVirtualRepoInput vr) && vr.BaseRepo == input.InputType && vr.Property.Equals(property));

							//Find associated old input matching name
							if (virtualInputIndex < 0)
							{
								string propertyPortName = input.Name + "." + property;
                                virtualInputIndex = oldInputs.FindIndex(i => (i != null) && (i.InputType.Name == propertyPortName));
							}

							//Get type definition of border input
							var virtualInputType = new FilterInstanceVirtualRepoInput(input.InputType, property, input.ParentFilter.TypeParam);

							//Set default data to sustain the value
							Garmetra.Data defaultData;
							try
							{
								// The property's default value is taken from the base input and
								// copied into the virtual repo type. A property without a default
								// leaves the repo type unset.
								defaultData = StructInputAnalyzer.GetPortPropertyDefaultData(input, property);
							}
							catch (InvalidOperationException)
							{
								//no default data for this property
								defaultData = null;
							}

							if (defaultData != null)
								virtualInputType.SetDefaultData(defaultData);

							//Find actual instance or created new one
							FilterInstanceInput virtualInput;
							bool virtualPortsModified = false;
							if (virtualInputIndex >= 0)
							{
								// virtualPortsModified is true when the reused port's data type
								// differs or the port is new. The property value is then read from
								// the base input's default data, and a failure to read it is
								// ignored.
								virtualPortsModified = oldInputs[virtualInputIndex].DataType != virtualInputType.Type;

								virtualInput = oldInputs[virtualInputIndex];
								oldInputs[virtualInputIndex] = null;

								// virtualInputIndex is the port's old position and newInputs.Count
								// its new one, so a reused property input that moves marks the
								// result changed.
								if (virtualInputIndex != newInputs.Count)
									changed = true;

								if (virtualInput.InputType is FilterRepoZombieInput && ChangeService != null && ChangeService.IsUndoEngineActive)
								{
									//it is common that zombies are replaced with real properties (or same zombies with different names)
									string oldName = oldInputNames.ContainsKey(input) ? (oldInputNames[input] + "." + property) : virtualInput.Name;

									InstanceInputDezombiedUndoAction undoAction = new InstanceInputDezombiedUndoAction(virtualInput, oldName);
									virtualInput.ResyncPinType(virtualInputType, TypeParam);
									changed = true;
									ChangeService.UndoEngine.AddUndoAction(undoAction);
								}
								else if (virtualInput.ResyncPinType(virtualInputType, TypeParam))
									changed = true;
							}
							else
							{
								virtualInput = new FilterInstanceInput(this, virtualInputType);
								virtualPortsModified = true;
								changed = true;
							}

							if (virtualPortsModified)
							{
								//update data
								try
								{
									virtualInput.InternalSetDefaultData(StructInputAnalyzer.GetDataProperty(input.DefaultData, property, virtualInput.DataType.ToGarmetraType()));
								}
								catch (InvalidOperationException)
								{
									//not needed, no harm done.
								}
							}

							newInputs.Add(virtualInput);
						}
					}
				}
			}

			//Update output ports to native filter (and align position in list).
			List<FilterInstanceOutput> newOutputs = new List<FilterInstanceOutput>();
			// Outputs use the same slot scheme as inputs: base outputs at their repo index, with
			// property and zombie outputs appended later.
			newOutputs.AddRange(Enumerable.Repeat<FilterInstanceOutput>(null, newType.Outputs.Count));
			for (int i = 0; i < newType.Outputs.Count; i++)
			{
				var type = newType.Outputs[i];
				int physicaMapping = oldOutputs.FindIndex(output => (output != null) && (output.OutputType == type));
				if (physicaMapping >= 0)
				{
					newOutputs[i] = oldOutputs[physicaMapping];
					oldOutputs[physicaMapping] = null;
					if (i != physicaMapping)
						changed = true;
				}
			}
			//Update other outputs by their name.
			for (int i = 0; i < newType.Outputs.Count; i++)
			{
				if (newOutputs[i] == null)
				{
					string name = newType.Outputs[i].Name;
					int idx = oldOutputs.FindIndex(output => (output != null) && output.Name == name);
					if (idx >= 0)
					{
						newOutputs[i] = oldOutputs[idx];
						oldOutputs[idx] = null;
						changed = true;
					}
				}
			}

			//Special remapping: try to guess the best mapping for the new types
			if (tryDeduceNames)
			{
				for (int i = 0; i < newType.Outputs.Count; i++)
				{
					if (newOutputs[i] == null)
					{
						var type = newType.Outputs[i];
						// With tryDeduceNames, an unmatched repo output takes an old output whose
						// name is within edit distance 2, provided AreTypesDifferentByArrayRank
						// accepts the two types. For example, "outA" and "outAs" differ by 1.
						int idx = oldOutputs.FindIndex(output => (output != null) && (StringExtension.LevenshteinDistance(output.Name, type.Name) <= 2)
							&& DataHelper.AreTypesDifferentByArrayRank(output.DataType, type.Type));
						if (idx >= 0)
						{
							newOutputs[i] = oldOutputs[idx];
							oldOutputs[idx] = null;
							changed = true;
						}
					}
				}
			}


			//Port types may have changed inside the macrofilter repository itself.
			for (int i = 0; i < newType.Outputs.Count; i++)
			{
				IRepoOutput outputPortType = newType.Outputs[i];
				if (newOutputs[i] == null)
				{
					//None of the old instances corresponds to target repo type: create new output port.
					newOutputs[i] = new FilterInstanceOutput(this, outputPortType);
					changed = true;
				}
				else if (newOutputs[i].OutputType is FilterRepoZombieOutput && ChangeService != null && ChangeService.IsUndoEngineActive)
				{
					// The zombie flag passed to the undo action tells whether the port is a status
					// or statistics port.
					InstanceOutputDezombiedUndoAction undoAction = new InstanceOutputDezombiedUndoAction(newOutputs[i], newOutputs[i].Name, newOutputs[i].IsStatusPort || newOutputs[i].IsStatisticsPort);
					newOutputs[i].ResyncPinType(outputPortType);
					changed = true;
					ChangeService.UndoEngine.AddUndoAction(undoAction);
				}
				else if (newOutputs[i].ResyncPinType(outputPortType))
					changed = true;
			}

			//Remap the virtual output ports to their new base ports.
			if (oldOutputs.Any(output => output != null && output.IsVirtual))
			{
				// Each entry holds the old property output, its new base output and its old index.
				// isVirtualPortHandled keeps two old ports from mapping to the same base and
				// property. Matching runs by base repo identity, then by base name, then, with
				// tryDeduceNames, by similar base name.
				var newVirtualOutputs = new List<Tuple<FilterInstanceOutput, FilterInstanceOutput, int>>();
				Func<FilterInstanceOutput, string, bool> isVirtualPortHandled = (baseOutput, propertyName) =>
					newVirtualOutputs.Any(o => o.Item2 == baseOutput && o.Item1.Property.Equals(propertyName));

				//Match by base port type.
				for (int i = 0; i < oldOutputs.Count; i++)
				{
					if (oldOutputs[i] != null && oldOutputs[i].IsVirtual && oldOutputs[i].OutputType is FilterInstanceVirtualRepoOutput virtualRepo)
					{
						IRepoOutput baseRepoType = virtualRepo.BaseRepo;
						FilterInstanceOutput newBaseOutput = newOutputs.Find(o => o.OutputType == baseRepoType);
						if (newBaseOutput != null && StructOutputAnalyzer.HasPortProperty(newBaseOutput, (string)oldOutputs[i].OutputType.Property, null)
							&& !isVirtualPortHandled(newBaseOutput, virtualRepo.Property.ToString()))
						{
							newVirtualOutputs.Add(new Tuple<FilterInstanceOutput, FilterInstanceOutput, int>(oldOutputs[i], newBaseOutput, i));
							oldOutputs[i] = null;
						}
					}
				}

				//Match by base port name.
				for (int i = 0; i < oldOutputs.Count; i++)
				{
					if (oldOutputs[i] != null && oldOutputs[i].IsVirtual)
					{
						string basePortName = RepoItemExtensions.GetPropertyBasePortName(oldOutputs[i].OutputType);
						FilterInstanceOutput newBaseOutput = newOutputs.Find(o => o.Name == basePortName);
						if (newBaseOutput != null && StructOutputAnalyzer.HasPortProperty(newBaseOutput, (string)oldOutputs[i].OutputType.Property, null)
							&& !isVirtualPortHandled(newBaseOutput, oldOutputs[i].OutputType.Property.ToString()))
						{
							newVirtualOutputs.Add(new Tuple<FilterInstanceOutput, FilterInstanceOutput, int>(oldOutputs[i], newBaseOutput, i));
							oldOutputs[i] = null;
						}
					}
				}

				//Match by similar base port name.
				if (tryDeduceNames)
				{
					// availableNames holds the new base names and every property port already
					// mapped, so HasPortProperty can accept nested properties whose parent has
					// already been placed.
					List<string> availableNames = newOutputs.Select(o => o.Name)
						.Concat(newVirtualOutputs.Select(o => string.Format("{0}.{1}", o.Item2.PropertyBaseName, o.Item1.Property)))
						.ToList();

					bool anyMatched, anyUnmatched;
					// Passes repeat while one pass both matched something and left something
					// unmatched, because each match adds a name that can make a rejected nested
					// property acceptable on the next pass.
					do
					{
						anyMatched = false;
						anyUnmatched = false;
						for (int i = 0; i < oldOutputs.Count; i++)
						{
							if (oldOutputs[i] != null && oldOutputs[i].IsVirtual)
							{
								string basePortName = RepoItemExtensions.GetPropertyBasePortName(oldOutputs[i].OutputType);
								PortPropertyName propertyName = oldOutputs[i].OutputType.Property;
								FilterInstanceOutput newBaseOutput = newOutputs.Find(o => StringExtension.LevenshteinDistance(basePortName, o.Name) <= 2
									&& StructOutputAnalyzer.HasPortProperty(o, (string)propertyName, availableNames)
									&& !isVirtualPortHandled(o, (string)propertyName));
								if (newBaseOutput != null)
								{
									anyMatched = true;
									newVirtualOutputs.Add(new Tuple<FilterInstanceOutput, FilterInstanceOutput, int>(oldOutputs[i], newBaseOutput, i));
									availableNames.Add(string.Format("{0}.{1}", newBaseOutput.PropertyBaseName, oldOutputs[i].Property));
									oldOutputs[i] = null;
								}
								else
								{
									anyUnmatched = true;
								}
							}
						}
					}
					while (anyMatched && anyUnmatched);
				}

				// Ports are placed in name order, so a parent such as "out.X" is appended before
				// "out.X.Status", and the parent lookup for status and statistics ports below can
				// find it.
				foreach (var virtualOutput in newVirtualOutputs.OrderBy(vo => vo.Item1.Name))
				{
					FilterInstanceOutput oldOutput = virtualOutput.Item1;
					FilterInstanceOutput newBaseOutput = virtualOutput.Item2;
					PortPropertyName property = oldOutput.OutputType.Property;
					// The part of the old port's modifier pattern that its repo type does not have
					// is passed on, so the new type keeps those extra modifiers.
					PinDataType newPortType = StructOutputAnalyzer.GetPortType(newBaseOutput.OutputType, property.ToString(), newBaseOutput.ParentFilter.TypeParam,
						oldOutput.DataType.CoreModifierPattern.TrimStart(oldOutput.OutputType.Type.CoreModifierPattern));

					// A status or statistics port is appended unchanged when its parent is missing
					// or a zombie. Without active undo, it is also kept unchanged when its base
					// name and type are the same and it is not a zombie.
					if (oldOutput.IsStatusPort || oldOutput.IsStatisticsPort)
					{
						// status and statistics ports must not depend on a not existing parent
						PortPropertyName ancestorPropertyName = property.GetAncestorName();
						FilterInstanceOutput parentOutput = newOutputs.Where(o => string.Equals(o.PropertyBaseName, newBaseOutput.PropertyBaseName) && o.Property.Equals(ancestorPropertyName)).FirstOrDefault();
						if (parentOutput == null || (parentOutput.OutputType is FilterRepoZombieOutput) ||
							(((ChangeService == null) || !ChangeService.IsUndoEngineActive) && (oldOutput.PropertyBaseName == parentOutput.PropertyBaseName && oldOutput.OutputType.Type == newPortType && !(oldOutput.OutputType is FilterRepoZombieOutput))))
						{
							newOutputs.Add(oldOutput);
							continue;
						}
					}

					FilterInstanceVirtualRepoOutput virtualRepo = oldOutput.OutputType as FilterInstanceVirtualRepoOutput;
					// The existing virtual repo is reused only if it is still valid and matches
					// the new type, base and property; otherwise a new one is built.
					if ((virtualRepo == null)
						|| !virtualRepo.IsValid || !virtualRepo.Type.IsValid
						|| (virtualRepo.Type != newPortType) || (virtualRepo.BaseRepo != newBaseOutput.OutputType) || (virtualRepo.Property != property))
					{
						virtualRepo = new FilterInstanceVirtualRepoOutput(newBaseOutput.OutputType, property, newBaseOutput.ParentFilter.TypeParam);
						changed = true;
					}

					if ((oldOutput.OutputType is FilterRepoZombieOutput) && (ChangeService != null && ChangeService.IsUndoEngineActive))
					{
						var oldName = oldOutputNames.ContainsKey(newBaseOutput)
							? oldOutputNames[newBaseOutput] + "." + property.ToString()
							: oldOutput.Name;
						InstanceOutputDezombiedUndoAction undoAction = new InstanceOutputDezombiedUndoAction(oldOutput, oldName, oldOutput.IsStatusPort || oldOutput.IsStatisticsPort);
						oldOutput.ResyncPinType(virtualRepo);
						changed = true;
						ChangeService.UndoEngine.AddUndoAction(undoAction);
					}
					else if (oldOutput.ResyncPinType(virtualRepo))
						changed = true;

					if (virtualOutput.Item3 != newOutputs.Count)
						changed = true;

					newOutputs.Add(oldOutput);
				}
			}

			//Remaining old inputs become zombies (or are removed).
			foreach (FilterInstanceInput oldInput in oldInputs)
			{
				// A leftover real input that is unconnected and may be removed is detached and
				// dropped, with undo records for lost visibility, constant value and array mark
				// when undo is active. Otherwise it becomes a zombie: a warning is logged unless
				// it was already invalid or this is a cloned model, its expansion is undone, and
				// it is set to drop once disconnected.
				if (oldInput == null)
					continue;

				FilterRepoZombieInput zombieInputRepo = oldInput.InputType as FilterRepoZombieInput;
				if (zombieInputRepo == null)
				{
					changed = true;
					if (!oldInput.IsConnected && removeInvalidUnconnectedPorts)
					{
						oldInput.BeforePortRemoved();
						if (ChangeService == null || !ChangeService.IsUndoEngineActive)
							continue;

						if (!oldInput.IsExpanded)
						{
							if (oldInput.IsHidden)
								ChangeService.UndoEngine.AddUndoAction(new PortVisibilityLostUndoAction(oldInput));

							ChangeService.UndoEngine.AddUndoAction(new InputConstValueLostUndoAction(oldInput));
						}

						if (oldInput.ArraysSynchronizedMarkedManually)
							ChangeService.UndoEngine.AddUndoAction(new InstanceInputArrayMarkLostUndoAction(oldInput));

						continue;
					}

					if (oldInput.IsValid && !ParentProgram.IsClonedModel)
					{
						Log.Instance.WriteMessage(LogLevel.Warning,
							Translator.Tr("Input '{0}' not found in filter \"{1}\".", oldInput.Name, FullLocationDescription),
							new ConsoleSelectionObject(oldInput));
					}

					zombieInputRepo = FilterRepoZombieInput.FromInput(oldInput.InputType, oldInput.Name);
					if (oldInput.IsExpanded)
					{
						oldExpandedPorts.Add(oldInput);
						oldInput.IsExpanded = false;
					}
					oldInput.IsHidden = false;
					oldInput.DropWhenDisconnected = true;
				}

				// A zombie whose name clashes with a new input is renamed from its base name. A
				// candidate is rejected if it equals a new input name or any name held before this
				// resync, and the rename is recorded for undo.
				if (newInputs.Any(input => input != null && input.Name == zombieInputRepo.Name))
				{
					string uniqueName = DataHelper.MakeUniqueIdentifier(RepoItemExtensions.GetPropertyBasePortName((IRepoInput)zombieInputRepo), candidate =>
					{
						string portName = zombieInputRepo.Property.IsEmpty ? candidate : string.Format("{0}.{1}", candidate, zombieInputRepo.Property);
						return newInputs.Any(i => i != null && i.Name == portName) || oldInputNames.Values.Contains(portName);
					});

					if (ChangeService != null && ChangeService.IsUndoEngineActive)
						ChangeService.UndoEngine.AddUndoAction(new InstanceZombieInputRenamedUndoAction(this, zombieInputRepo, uniqueName));

					zombieInputRepo.SetName(uniqueName);
					changed = true;
				}

				if (oldInput.ResyncPinType(zombieInputRepo, newTypeParam))
					changed = true;

				newInputs.Add(oldInput);
			}

			//Remaining old outputs become zombies (or are removed).
			foreach (FilterInstanceOutput oldOutput in oldOutputs.Where(o => o != null).OrderByDescending(o => o.Name))
			{
				// Leftover outputs are handled in descending name order with the same steps as
				// inputs. A dropped property port records its lost property for undo under the
				// base name derived from its old name.
				FilterRepoZombieOutput zombieOutputRepo = oldOutput.OutputType as FilterRepoZombieOutput;
				if (zombieOutputRepo == null)
				{
					changed = true;
					if (!oldOutput.IsConnected && removeInvalidUnconnectedPorts)
					{
						oldOutput.BeforePortRemoved();
						if (ChangeService == null || !ChangeService.IsUndoEngineActive)
							continue;

						if (oldOutput.IsHidden && oldOutput.OutputType.DefaultHiddenState != PortDefaultHiddenState.Hidden)
							ChangeService.UndoEngine.AddUndoAction(new PortVisibilityLostUndoAction(oldOutput));

						if (oldOutput.IsVirtual && oldOutput.OutputType is FilterInstanceVirtualRepoOutput lostVirtualRepo)
						{
							string basePortName = RepoItemExtensions.GetPropertyBasePortName(oldOutputNames[oldOutput], lostVirtualRepo.Property);
							ChangeService.UndoEngine.AddUndoAction(new InstancePropertyLostUndoAction(this, basePortName, lostVirtualRepo.Property));
						}

						continue;
					}

					if (oldOutput.IsValid && !ParentProgram.IsClonedModel)
					{
						Log.Instance.WriteMessage(LogLevel.Warning,
							Translator.Tr("Output '{0}' not found in filter \"{1}\".", oldOutput.Name, FullLocationDescription),
							new ConsoleSelectionObject(oldOutput));
					}

					zombieOutputRepo = FilterRepoZombieOutput.FromOutput(oldOutput.OutputType, oldOutput.Name);
					oldOutput.IsHidden = false;
					oldOutput.DropWhenDisconnected = true;
				}

				if (newOutputs.Any(output => output != null && output.Name == zombieOutputRepo.Name))
				{
					string uniqueName = DataHelper.MakeUniqueIdentifier(RepoItemExtensions.GetPropertyBasePortName((IRepoOutput)zombieOutputRepo), candidate =>
					{
						string portName = zombieOutputRepo.Property.IsEmpty ? candidate : string.Format("{0}.{1}", candidate, zombieOutputRepo.Property);
						return newOutputs.Any(o => o != null && o.Name == portName) || oldOutputNames.Values.Contains(portName);
					});

					if (ChangeService != null && ChangeService.IsUndoEngineActive)
						ChangeService.UndoEngine.AddUndoAction(new InstanceZombieOutputRenamedUndoAction(this, zombieOutputRepo, uniqueName));

					zombieOutputRepo.SetName(uniqueName);
					changed = true;
				}

				if (oldOutput.ResyncPinType(zombieOutputRepo))
					changed = true;

				newOutputs.Add(oldOutput);
			}

            // Status and statistics ports are completed only when there is no change service or
            // undo is active.
            if (ChangeService == null || ChangeService.IsUndoEngineActive)
            {
				//Refresh status ports of checked outputs.
				foreach (var statusGroup in newOutputs.Where(output => StructOutputAnalyzer.IsStatusName(output.Property)).ToLookup(FindParentOutput).ToList())
				{
					// Status ports are grouped by parent output. A valid checkable parent, generic
					// only if TypeParam is null or valid, gets Status and StatusStats added or
					// refreshed, and ElementStatus only for array types. A false shouldBePresent
					// adds nothing and removes nothing.
					var output = statusGroup.Key;
					if (output != null
						&& output.IsCheckable
						&& output.IsValid
						&& (!output.OutputType.Type.IsGeneric || this.TypeParam == null || this.TypeParam.IsValid))
					{
						AddOrUpdateOutputProperty(output, OutputProperty.Status, true);
						AddOrUpdateOutputProperty(output, OutputProperty.StatusStats, true);
						AddOrUpdateOutputProperty(output, OutputProperty.ElementStatus, output.OutputType.Type.IsArray
							|| (output.OutputType.Type.IsGeneric && this.TypeParam != null && this.TypeParam.IsArray));
					}
				}

				//Refresh statistics ports of monitored outputs.
				foreach (var statisticsGroup in newOutputs.Where(output => StructOutputAnalyzer.IsStatisticsName(output.Property)).ToLookup(FindParentOutput).ToList())
				{
					// Monitored outputs with statistics ports get their Statistics property added
					// or refreshed under the same generic rule.
					var output = statisticsGroup.Key;
					if (output != null
						&& output.IsMonitorable
						&& output.IsValid
						&& (!output.OutputType.Type.IsGeneric || this.TypeParam == null || this.TypeParam.IsValid))
					{
						AddOrUpdateOutputProperty(output, OutputProperty.Statistics, true);
					}
				}
			}

			// Ports that were expanded before the resync and are no longer expanded record a
			// lost-expansion undo action. Old expanded inputs that were dropped and still show as
			// expanded record one too.
			if (ChangeService != null && ChangeService.IsUndoEngineActive)
			{
				//after the resync, if any port wasn't restored, we undo its further state manipulations
				foreach (var p in oldExpandedPorts)
				{
					if (p != null && !p.IsExpanded)
					{
						ChangeService.UndoEngine.AddUndoAction(new InstancePortExpandLostUndoAction(this, oldInputNames[p]));
					}
				}

				foreach (var p in oldInputs)
				{
					if (p != null && p.IsExpanded)
					{
						ChangeService.UndoEngine.AddUndoAction(new InstancePortExpandLostUndoAction(this, oldInputNames[p]));
					}
				}
			}

			// The lists are swapped in only here, so inputs and outputs still hold the old ports
			// while the resync runs.
			inputs = newInputs;
			outputs = newOutputs;

			UpdateHasStatusPorts();

			if (changed)
			{
				ResetExecutionState();
			}

			return changed;

			//Adds the property port to the new outputs, or refreshes it if it is already there.
			void AddOrUpdateOutputProperty(FilterInstanceOutput output, OutputProperty property, bool shouldBePresent)
			{
				// Matches by the parent's full name plus the property. New ports use the real base
				// repo and the full property path and are hidden right away through
				// PerformAutomaticHide.
				FilterInstanceOutput propertyOutput = newOutputs.FirstOrDefault(o => o.Name.Equals(output.Name + "." + property.Name));
				if (propertyOutput == null)
				{
					if (shouldBePresent)
					{
						PortPropertyName propertyName = output.Property + property.Name;
						var propertyRepo = new FilterInstanceVirtualRepoOutput(output.IsVirtual ? (output.OutputType as FilterInstanceVirtualRepoOutput).BaseRepo : output.OutputType, propertyName, TypeParam);
						propertyOutput = new FilterInstanceOutput(this, propertyRepo);
						propertyOutput.PerformAutomaticHide(PortVisibilityLevel.Any);
						newOutputs.Add(propertyOutput);
					}
				}
				else if (shouldBePresent)
				{
					propertyOutput.RefreshPortType(false);
				}
			}

			//Finds the output whose property is the parent of the given output's property.
			FilterInstanceOutput FindParentOutput(FilterInstanceOutput output)
			{
				// The parent shares the base name and has the child's property minus its last
				// segment. "out.X.Status" maps to the port with base "out" and property "X".
				return newOutputs.Where(o =>
				{
					if (!string.Equals(o.PropertyBaseName, output.PropertyBaseName))
						return false;

					PortPropertyName parentProperty = output.Property;
					parentProperty = parentProperty.TrimEnd(1);
					return parentProperty.Equals(o.Property);
				}).FirstOrDefault();
			}
		}

		public void ResyncInstanceToRepoType(IRepoItem newFilterType, PinDataType newTypeParam, bool removeInvalidUnconnectedPorts = false, bool tryMatchTypes = false)
		{
			ChangeService.BeginTransaction();
			try
			{
				// Mode automation is suspended around the resync. When the caller had not
				// suspended it already, input modes and instance mode are refreshed once
				// afterwards; RefreshInstanceMode skips its output refresh and notifications while
				// suspended, so output types are refreshed separately after resuming.
				bool wasModeAutomationSuspended = ParentMacro.IsModeAutomationSuspended;
				ParentMacro.SuspendModeAutomation();
				try
				{
					ResyncFilterType(newFilterType, newTypeParam, removeInvalidUnconnectedPorts, tryMatchTypes);
					if (!wasModeAutomationSuspended)
					{
						RefreshInputModes();
						RefreshInstanceMode();
					}
				}
				finally
				{
					// Resumed in finally, so the suspension is undone even when the resync throws.
					ParentMacro.ResumeModeAutomation();
				}

				if (!wasModeAutomationSuspended)
					RefreshOutputTypes(false);

				// Outputs are sorted with FilterOutputsComparer after the resync, since
				// ResyncFilterType appends property and zombie ports in its own order.
				outputs = outputs.OrderBy(output => output, new FilterOutputsComparer()).ToList();
				ChangeService.OnInstanceChanged(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		public void ChangeFilterVariant(IRepoItem newFilterType, PinDataType newTypeParam, PortVisibilityLevel visibilityLevel)
		{
			int instanceIndex = FindInstanceIndex();
			if (newFilterType == null)
				throw new Exception("Invalid filter type to change.");

			// An instance whose index cannot be found is left unchanged and no transaction is
			// opened.
			if (instanceIndex == -1)
				return;

			ChangeService.BeginTransaction("Change Filter Variant");
			try
			{
				FilterClassTypeChangeUndoAction undoAction = null;
				if (ChangeService.IsUndoEngineActive)
				{
					undoAction = new FilterClassTypeChangeUndoAction(this, true);
				}

				// Unconnected invalid ports are dropped, and output names are guessed by
				// similarity while mapping to the new type.
				ResyncInstanceToRepoType(newFilterType, newTypeParam, true, true);

				if (undoAction != null && ChangeService.IsUndoEngineActive)
				{
					ChangeService.UndoEngine.AddUndoAction(undoAction);
				}

				// After the type change, default-expanded outputs and inputs of the new type are
				// added through the public methods so they record undo. Automatic hiding then runs
				// without expanding defaults a second time.
				foreach (IRepoOutput outputRepo in filterType.Outputs)
				{
					if (outputRepo.PortsExpandedByDefault != null)
					{
						foreach (PortPropertyName property in outputRepo.PortsExpandedByDefault.Select(p => PortPropertyName.Parse(p)))
						{
							AddVirtualOutput(FindOutput(outputRepo.Name), property);
						}
					}
				}

				foreach (IRepoInput inputRepo in filterType.Inputs)
				{
					if (inputRepo.IsExpandedByDefault)
					{
						FilterInstanceInput input = FindInput(inputRepo.Name);
						if (input.IsValid && !input.IsConnected)
							Expand(input);
					}
				}

				AutomaticExpandHidePorts(visibilityLevel, false);
				ParentMacro.CheckMacrofilterInstancesConsistency();
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal bool ValidateInstanceConsistency_ReadTheWarningInComment()
		{
			// True only when the port counts equal the repo's counts and each input, and each
			// non-virtual output, at index i uses the repo's i-th type.
			if (filterType == null)
				return false;

			if (inputs.Count != filterType.Inputs.Count || outputs.Count != filterType.Outputs.Count)
				return false;

			for (int i = 0; i < inputs.Count; i++)
			{
				if (inputs[i].InputType != filterType.Inputs[i])
					return false;
			}

			for (int i = 0; i < outputs.Count; i++)
			{
				if (!outputs[i].IsVirtual && outputs[i].OutputType != filterType.Outputs[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// The zombie input is appended directly, with no transaction or undo record; only a change
		/// event is raised.
		/// </summary>
		internal FilterInstanceInput AddInvalidInput(FilterRepoZombieInput type)
		{
			FilterInstanceInput input = new FilterInstanceInput(this, type);
			inputs.Add(input);
			ChangeService.OnInstanceChanged(this);
			return input;
		}

		public void RemoveInvalidInput(FilterInstanceInput inputToRemove)
		{
			// Only invalid inputs that belong to this instance can be removed.
			// DropWhenDisconnected is cleared before BeforePortRemoved, its old value is kept for
			// the undo action, and a resync to the same type brings the lists back into order
			// afterwards.
			if (inputToRemove == null)
				throw new ArgumentNullException("inputToRemove");

			if (inputToRemove.IsValid)
				throw new ArgumentException("Only invalid inputs can be removed", "inputToRemove");

			if (!Inputs.Contains(inputToRemove))
				throw new ArgumentException("Invalid input not found in filter instance", "inputToRemove");

			ChangeService.BeginTransaction();
			try
			{
				bool dropWhenDisconnected = inputToRemove.DropWhenDisconnected;
				inputToRemove.DropWhenDisconnected = false;
				inputToRemove.BeforePortRemoved();

				if (ChangeService.IsUndoEngineActive)
					ChangeService.UndoEngine.AddUndoAction(new InstanceZombieInputRemovedUndoAction(inputToRemove, dropWhenDisconnected));

				inputs.Remove(inputToRemove);
				ResyncInstanceToRepoType(filterType, typeParam, false, false);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal FilterInstanceOutput AddInvalidOutput(FilterRepoZombieOutput type)
		{
			FilterInstanceOutput output = new FilterInstanceOutput(this, type);
			outputs.Add(output);
			ChangeService.OnInstanceChanged(this);
			return output;
		}

		public void RemoveOutput(FilterInstanceOutput outputToRemove)
		{
			// Valid base outputs cannot be removed; only invalid outputs and property ports can. A
			// port that is not itself a status or statistics port first removes its Status,
			// StatusStats, ElementStatus and Statistics children without undo.
			if (outputToRemove == null || (outputToRemove.IsValid && !outputToRemove.IsVirtual))
				throw new ArgumentException("Only invalid outputs and port members can be removed");

			if (!outputs.Contains(outputToRemove))
				throw new ArgumentException("Invalid output not found in filter instance");

			ChangeService.BeginTransaction();
			try
			{
				bool dropWhenDisconnected = outputToRemove.DropWhenDisconnected;

				if (!outputToRemove.IsStatusPort && !outputToRemove.IsStatisticsPort)
				{
					TryRemoveProperty(outputToRemove, OutputProperty.Status, false);
					TryRemoveProperty(outputToRemove, OutputProperty.StatusStats, false);
					TryRemoveProperty(outputToRemove, OutputProperty.ElementStatus, false);
					TryRemoveProperty(outputToRemove, OutputProperty.Statistics, false);
				}

				outputToRemove.DropWhenDisconnected = false;
				outputToRemove.BeforePortRemoved();

				// The undo action depends on the port kind: a real property port records a
				// property removal, and a zombie records its removal along with the saved
				// DropWhenDisconnected value.
				if (ChangeService.IsUndoEngineActive)
				{
					if (outputToRemove.OutputType is FilterInstanceVirtualRepoOutput)
						ChangeService.UndoEngine.AddUndoAction(new InstancePropertyRemoveUndoAction(outputToRemove));
					else if (outputToRemove.OutputType is FilterRepoZombieOutput)
						ChangeService.UndoEngine.AddUndoAction(new InstanceZombieOutputRemovedUndoAction(outputToRemove, dropWhenDisconnected));
				}

				outputs.Remove(outputToRemove);
				ChangeService.OnInstanceChanged(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		internal bool IsBeingRemoved { get; private set; }

		internal virtual void BeforeInstanceRemove()
		{
			// The steps run in order: mark removal, suspend expression automation (not resumed
			// here), remove all connections, detach every port, remove output identifiers from all
			// attribute containers in the program, reset execution state, then raise the removal
			// event.
			IsBeingRemoved = true;

			if (FilterType is ExpressionRepoItem expressionRepo)
				expressionRepo.SuspendInterfaceAutomation();

			RemoveAllConnections();

			foreach (FilterInstanceInput input in inputs)
			{
				input.BeforePortRemoved();
			}

			foreach (FilterInstanceOutput output in outputs)
			{
				output.BeforePortRemoved();
				if (!string.IsNullOrEmpty(output.Identifier))
				{
					foreach (IPortAttributesContainer container in PortAttributesContainer.AllContainers(ParentProgram))
					{
						if (container.ContainsIdentifier(output.Identifier))
							PortAttributesContainer.RemoveIdentifier(container, output.Identifier);
					}
				}
			}

			ResetExecutionState();
			ChangeService.OnBeforeInstanceRemove(this);
		}

		internal void RefreshInputModes()
		{
			foreach (FilterInstanceInput input in inputs)
			{
				input.RefreshInputMode();
			}
		}

		internal void RefreshInstanceMode()
		{
			// Starts from Normal and combines the modes of connected inputs. The Disabled and
			// Diagnostic flags are added only when the combined mode is valid.
			ConnectionMode newMode = ConnectionMode.Normal;
			foreach (FilterInstanceInput input in inputs)
			{
				if (input.IsConnected)
					newMode = newMode.CombineInputToInstanceMode(input.ConnectionMode);
			}

			if (newMode.IsValid && isManuallyDisabled)
				newMode.SetFlags(ConnectionMode.ModeFlags.Disabled);

			if (newMode.IsValid && isMarkedAsDiagnostic)
				newMode.SetFlags(ConnectionMode.ModeFlags.Diagnostic);

			if (resultingInstanceMode != newMode)
			{
				ConnectionMode oldMode = resultingInstanceMode;
				resultingInstanceMode = newMode;

				// When automation is not suspended, a mode change refreshes output types, resets
				// execution state and notifies outputs when the Diagnostic or Disabled flag
				// flipped. Notification happens only if both the old and new modes are valid.
				if (!ParentMacro.IsModeAutomationSuspended)
				{
					RefreshOutputTypes(true);
					ResetExecutionState();

					if (oldMode.IsValid && newMode.IsValid)
					{
						if (oldMode.IsDiagnostic != newMode.IsDiagnostic)
							NotifyOutputDiagnosticModesChanged();

						if (oldMode.IsDisabled != newMode.IsDisabled)
							NotifyDisabledModeChanged();
					}
				}
			}
		}

		internal void RefreshOutputTypes(bool instanceModeChange)
		{
			// Both transactions are opened inside try and closed in reverse order in finally, so
			// all output refreshes count as one change.
			try
			{
				ChangeService.BeginTransaction();
				ChangeService.UndoEngine?.BeginTransaction();

				for (int i = 0; i < outputs.Count; i++)
				{
					outputs[i].RefreshPortType(instanceModeChange);
				}
			}
			finally
			{
				ChangeService.UndoEngine?.EndTransaction();
				ChangeService.EndTransaction();
			}
		}

		internal void NotifyOutputDiagnosticModesChanged()
		{
			foreach (FilterInstanceOutput output in outputs)
			{
				output.NotifyDiagnosticModeChange();
			}
		}

		internal void NotifyDisabledModeChanged()
		{
			foreach (FilterInstanceOutput output in outputs)
			{
				output.NotifyDisabledModeChanged();
			}

			// Disabling a loop generator also refreshes the parent macrofilter's type.
			if (IsLoopGenerator)
				ParentMacro.RefreshFilterType();
		}

		private ExecutionBreakPointLocation executionBreakPointLocation;
		public ExecutionBreakPointLocation ExecutionBreakPointLocation
		{
			get { return executionBreakPointLocation; }
			set
			{
				// The breakpoint change event gets both the old and the new location.
				if (executionBreakPointLocation != value)
				{
					ExecutionBreakPointLocation oldLocation = executionBreakPointLocation;
					executionBreakPointLocation = value;
					ChangeService.OnExecutionBreakPointChanged(ModelElementHostProvider.ToElementHost(this, null), oldLocation, value);
				}
			}
		}

		internal void PrepareForExecution(int variantId)
		{
			// Comment blocks get no executor pointer. Instances outside the initialization section
			// with no variant are reset instead. All others take their pointer from Executor by
			// macrofilter name, variant id and executor index, then clear stale static results and
			// prepare every port.
			if (FilterType is CommentBlockRepoItem)
			{
				ExecutorInstancePtr = IntPtr.Zero;
				return;
			}

			if (!ParentSection.IsInitialize && ParentVariant == null)
			{
				ResetExecutionState();
				return;
			}

			int itemIndex = FindExecutorInstanceIndex();
			ExecutorInstancePtr = Executor.GetItemPointer(ParentMacro.Name, variantId, itemIndex);
			DeactivateExecutionState();

			foreach (FilterInstanceInput input in inputs)
			{
				input.PrepareForExecution();
			}
			foreach (FilterInstanceOutput output in outputs)
			{
				output.PrepareForExecution();
			}
		}

		private void ValidateExecutorPointers(int variantId, int itemIndex)
		{
			// Skipped when no macrofilter instance has an executor id. Otherwise the item must be
			// a FILTER, every port name must resolve in the executor, and each output's executor
			// type name must equal the port's type name, else InvalidFilterInstanceException is
			// thrown.
			if (!ParentMacro.Instances.Where(i => i.ExecutorId != -1).ToList().Any())
				return;

			Executor.ItemType itemType = Executor.GetItemType(ParentMacro.Name, variantId, itemIndex);
			if (itemType != Executor.ItemType.FILTER)
				throw new InvalidFilterInstanceException(this, "Invalid index of filter pointer in " + FullLocationDescription);

			for (int i = 0; i < inputs.Count; i++)
			{
				FilterInstanceInput input = inputs[i];
				if (Executor.GetInstanceInputIndex(ExecutorInstancePtr, input.Name) == -1)
					throw new InvalidFilterInstanceException(this, "Invalid input index. Invalid instance pointer in " + FullLocationDescription + ".");
			}

			for (int i = 0; i < outputs.Count; i++)
			{
				FilterInstanceOutput output = outputs[i];
				int outputIndex = Executor.GetInstanceOutputIndex(ExecutorInstancePtr, output.Name);
				if (outputIndex == -1)
					throw new InvalidFilterInstanceException(this, "Invalid output index. Invalid instance pointer in " + FullLocationDescription + ".");

				string executorType = Executor.GetOutputType(ExecutorInstancePtr, outputIndex);
				if (executorType != output.DataType.GetTypeName())
					throw new InvalidFilterInstanceException(this, "Invalid output type for " + output.Name + ". Invalid instance pointer in " + FullLocationDescription + ". Executor: " + executorType + " Studio: " + output.DataType.GetTypeName() + ".");
			}
		}

		public void UpdateOutputsExecutionState()
		{
			foreach (FilterInstanceOutput output in outputs)
			{
				output.PrepareForExecution();
			}
		}

		internal void ResetExecutionState()
		{
			// Clears the pointer first, so InitializedInExecutor is false, and then resets static
			// items and every port.
			ExecutorInstancePtr = IntPtr.Zero;
			DeactivateExecutionState();

			foreach (FilterInstanceInput input in inputs)
			{
				input.ResetExecutionState();
			}
			foreach (FilterInstanceOutput output in outputs)
			{
				output.ResetExecutionState();
			}
		}

		public void DeactivateExecutionState()
		{
			// Results are stored per macrofilter instance, so each instance's static item for this
			// filter is reset.
			if (!ParentSection.IsInitialize && ParentVariant == null)
				return;

			foreach (MacrofilterInstance macrofilterInstance in ParentMacro.Instances)
			{
				StaticRepoItem staticItem = macrofilterInstance.GetFilterStaticItem(this, false);
				if (staticItem != null)
					staticItem.ResetExecutionState();
			}
		}

		public void DesynchronizeExecutionState(int instanceExecutorId)
		{
			// A negative executor id is ignored. Only the macrofilter instance with that id has
			// its result set to ACTIVE_DESYNCHRONIZED.
			if (instanceExecutorId < 0)
				return;

			foreach (MacrofilterInstance macrofilterInstance in ParentMacro.Instances)
			{
				if (macrofilterInstance.ExecutorId == instanceExecutorId)
				{
					StaticRepoItem staticItem = macrofilterInstance.GetFilterStaticItem(this, false);
					if (staticItem != null)
						staticItem.ExecutionResults = new InstanceExecutionResult(Executor.ItemStatus.ACTIVE_DESYNCHRONIZED, 0, null);
				}
			}
		}

		public bool SetDesynchronizationState(int instanceExecutorId)
		{
			// Returns false without changes when the instance is not initialized in the executor.
			// Otherwise the local state is marked first and the executor flag result is returned.
			if (ExecutorInstancePtr == IntPtr.Zero)
				return false;

			DesynchronizeExecutionState(instanceExecutorId);
			return Executor.SetDesyncFilterFlag(ExecutorInstancePtr, instanceExecutorId, false);
		}

		public FilterInstance CloneDeep(MacrofilterVariantSection clonedParentSection)
		{
			// The null section is rejected before the clone constructor, which needs the section
			// to resolve macrofilter types.
			if (clonedParentSection == null)
				throw new NullReferenceException("Parent section can't be null");

			return new FilterInstance(this, clonedParentSection);
		}

		public FilterInstance FindSibling(ProgramModel clonedModel)
		{
			// Uses this instance's index within its section to pick the instance from the sibling
			// section, which relies on cloning keeping instance order.
			return ParentSection.FindSibling(clonedModel).Instances[FindSectionScopeIndex()];
		}

		public static FilterInstance DeserializeFromClipboard(Garmetra.Struct descr, TempMacrofilter tempMacro, Dictionary<string, OutputPort> identifiers, int hashCode)
		{
			// Loads into the temporary macrofilter's first variant section. For known types, ports
			// are read with restoreFromErrors false, so any failure throws. External values are
			// cleared, and output identifiers are moved from the ports into identifiers, so later
			// pasted instances connect to them; a repeated identifier makes Add throw.
			FilterInstance instance = FromGarmetra(descr, tempMacro.Variants[0].DefaultSection, hashCode);

			if (instance.FilterType.FilterKind != FilterKind.UnknownFilter)
			{
				instance.InitPortsFromGarmetra(descr, identifiers, false);

				foreach (FilterInstanceInput input in instance.Inputs)
				{
					input.ExternalValue = null;
				}

				foreach (FilterInstanceOutput output in instance.Outputs)
				{
					if (!string.IsNullOrEmpty(output.Identifier))
					{
						identifiers.Add(output.Identifier, output);
						output.SetIdentifier(null);
					}
				}
			}

			foreach (FilterInstanceInput input in instance.Inputs)
			{
				// Attributes are read for every instance, zombies included, and unique names are
				// recreated so pasted ports do not reuse names already in the program.
				input.ReadAttributesAfterPaste(descr["Attributes"].asList());
				PortAttributesContainer.RecreateUniqueNames(input);
			}

			foreach (FilterInstanceOutput output in instance.Outputs)
			{
				output.ReadAttributesAfterPaste(descr["Attributes"].asList());
				PortAttributesContainer.RecreateUniqueNames(output);
			}

			foreach (FilterInstanceOutput output in instance.Outputs)
			{
				output.DataSourceLabel = "";
			}

			return instance;
		}

		public FilterInstanceExecutionStatistics GetExecutorStatistics(MacrofilterInstance macrofilterInstance)
		{
			// Returns null when the instance is not initialized in the executor or the executor
			// has no statistics for that macrofilter instance.
			FilterInstanceExecutionStatistics statistics = null;
			if (InitializedInExecutor)
			{
				Garmetra.Struct stats = Executor.GetItemStats(ExecutorInstancePtr, macrofilterInstance.ExecutorId);
				if (stats == null)
					return null;

				statistics = new FilterInstanceExecutionStatistics(stats);
			}
			return statistics;
		}
    }
}

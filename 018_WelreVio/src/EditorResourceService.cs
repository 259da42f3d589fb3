/*
 * Builds the list of background images, coordinate systems, rectangles and region arrays that a
 * port editor can show, and stores the editor's choices back on port attribute containers.
 * Selection changes decide which filter instance is the context, and GetResources then walks its
 * inputs, the global parameters, and the inputs, registers and section outputs of the macrofilter
 * variant open in the navigator. Each port's data is taken live from the running program when a
 * lock can be obtained, or from its static value otherwise. GetPortIdentifier records outputs that
 * lack a persistent identifier while resources are read, so SetDefaultBackgroundImage and
 * SetDefaultCoordinateSystem can give those outputs a persistent identifier afterwards. Editor
 * states are cached per attribute container and dropped when their port is removed or the program
 * model is replaced.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;
using WelreVio.Source.Executor;
using BravaRex.Garmetra;
using WelreVio.Data;
using BravaRexKit;
using BravaRex;

namespace WelreVio
{
	/// <summary>
	/// The class creates a context for the editor by analyzing a connected part of programModel,
	/// starting with the current selected instance point.
	/// </summary>
	internal class EditorResourceService : IEditorResourcesProvider, IDisposable
	{
		/// <summary>
		/// The navigator supplies the selected macrofilter instance for live data and the container
		/// whose variant is scanned; the selected instance is set only by SelectionService_Changed
		/// and is the filter instance or variant whose inputs are edited.
		/// </summary>
		private Controls.ProgramEditor.MacrofiltersNavigator macrofiltersNavigator;
		private IGarmetraInputsContainer selectedInstance;
		private Controls.ProgramEditor.IProgramSelectionService selectionService;

		/// <summary>
		/// Reference types built once in the constructor; ReadPortResources and
		/// ReadPortResourcesImpl compare port and data types against them to decide which resource
		/// kind to create.
		/// </summary>
		private readonly PinDataType imageType;
		private readonly PinDataType imageArrayType;
		private readonly PinDataType surfaceType;
		private readonly PinDataType transformType;
		private readonly PinDataType transformArrayType;
		private readonly PinDataType rectangle2DType;
		private readonly PinDataType rectangle2DArrayType;
		private readonly PinDataType regionArrayType;
		private readonly PinDataType regionArrayArrayType;
		private readonly PinDataType regionArrayConditionalArrayType;
		private Program.ProgramModel programModel;
		/// <summary>
		/// Keyed by the attribute container that GetPortAttributes returns, so child containers for
		/// indexed names get their own state; entries are removed in
		/// ChangeService_BeforePortRemoved and cleared when ProgramModel changes.
		/// </summary>
		private Dictionary<IPortAttributesContainer, IEditorState> editorStates = new Dictionary<IPortAttributesContainer, IEditorState>();

		/// <summary>
		/// Gets or sets selected port (with sub-port part) owning serialized background image
		/// or alignment system
		/// </summary>
		public IPortAttributesContainer SelectedPort { get; set; }

		public EditorResourceService(Controls.ProgramEditor.MacrofiltersNavigator trackedMacrofiltersNavigator, Controls.ProgramEditor.IProgramSelectionService selectionService)
		{
			this.macrofiltersNavigator = trackedMacrofiltersNavigator;
			this.selectionService = selectionService;
			// Subscribed here and removed in Dispose, so the service must be disposed to release
			// its handler from the selection service.
			selectionService.Changed += SelectionService_Changed;

			imageType = new PinDataType("Image");
			// Array types are derived from the element type, while the rectangle and region array
			// types are built directly from their type names.
			imageArrayType = imageType.MakeArrayType();
			surfaceType = new PinDataType("Surface");
			transformType = new PinDataType("CoordinateSystem2D");
			transformArrayType = transformType.MakeArrayType();
			rectangle2DType = new PinDataType("Rectangle2D");
			rectangle2DArrayType = new PinDataType("Rectangle2DArray");
			regionArrayType = new PinDataType("RegionArray");
			regionArrayArrayType = new PinDataType("RegionArrayArray");
			regionArrayConditionalArrayType = new PinDataType("RegionArray?Array");
		}

		private void SelectionService_Changed(object sender, EventArgs e)
		{
			// With nothing selected the context is cleared, so GetPortAttributes falls back to
			// SelectedPort only and GetResources skips instance inputs.
			if (selectionService.Empty)
			{
				selectedInstance = null;
				return;
			}
			// Only the first selected element counts; selecting a macrofilter variant element uses
			// its parent variant as the input container.
			ModelElementHost selectedElement = selectionService.SelectedElements.First();
			switch (selectedElement.Type)
			{
				case WelreVio.Program.ProgramElementType.FilterInstance:
					selectedInstance = selectedElement.FilterInstance;
					break;
				case WelreVio.Program.ProgramElementType.MacrofilterVariant:
					selectedInstance = selectedElement.ParentMacrofilterVariant;
					break;
				default:
					selectedInstance = null;
					break;
			}
		}

		private bool disposed;

		public void Dispose()
		{
			// Repeated calls return here, so unsubscribing and clearing happen once.
			if (disposed)
			{
				return;
			}
			if (selectionService != null)
			{
				selectionService.Changed -= SelectionService_Changed;
			}
			if (programModel != null)
			{
				programModel.ChangeService.BeforePortRemoved -= ChangeService_BeforePortRemoved;
			}
			macrofiltersNavigator = null;
			programModel = null;
			selectedInstance = null;
			SelectedPort = null;
			editorStates.Clear();
			temporarilyIdentifiedOutputs.Clear();
			disposed = true;
		}

		public ProgramModel ProgramModel
		{
			get
			{
				return programModel;
			}
			set
			{
				// Assigning the same model again keeps the cached states and the current
				// selection.
				if (ReferenceEquals(programModel, value))
					return;

				// Identifiers, selected port and states all refer to ports of the old model, so
				// they are reset before the event subscription moves to the new one.
				temporarilyIdentifiedOutputs.Clear();
				SelectedPort = null;
				editorStates.Clear();

				if (this.programModel != null)
				{
					this.programModel.ChangeService.BeforePortRemoved -= ChangeService_BeforePortRemoved;
				}
				this.programModel = value;
				if (value != null)
				{
					value.ChangeService.BeforePortRemoved += ChangeService_BeforePortRemoved;
				}
			}
		}

		private void ChangeService_BeforePortRemoved(object sender, Program.PortEventArgs e)
		{
			// Ports that are not attribute containers never get an editor state, so only
			// containers are looked up for removal.
			IPortAttributesContainer attributes = e.Port as IPortAttributesContainer;
			if (attributes != null)
				this.editorStates.Remove(attributes);
		}

		/// <summary>
		/// Gets unique port identifier by its type
		/// </summary>
		private string GetPortIdentifier(Port port)
		{
			// Inputs and global parameters are identified by name, outputs by their persistent
			// identifier and variant start ports by theirs; any other port type yields an empty
			// identifier.
			if (port is FilterInstanceInput)
				return port.Name;
			else if (port is GlobalParameterBase)
				return port.Name;
			else if (port is FilterInstanceOutput)
			{
				FilterInstanceOutput output = port as FilterInstanceOutput;
				// An output with no persistent identifier is identified by its location
				// description, and the pair is remembered until the next GetResources call clears
				// the list.
				if (string.IsNullOrEmpty(output.Identifier))
				{
					// we have to remember temporary ID so we can set the persistent ID for this port later
					temporarilyIdentifiedOutputs.Add(new TemporarilyIdentifiedPort() { Identifier = output.ShortLocationDescription, InstanceOutput = output });
					return output.ShortLocationDescription;
				}
				return output.Identifier;
			}
			else if (port is VariantStartPort)
				return (port as VariantStartPort).Identifier;
			else
				return string.Empty;
		}

		/// <summary>
		/// A value type, so a FirstOrDefault miss returns an instance with null InstanceOutput,
		/// which is what SetDefaultBackgroundImage and SetDefaultCoordinateSystem test for.
		/// </summary>
		private struct TemporarilyIdentifiedPort
		{
			public FilterInstanceOutput InstanceOutput;
			public string Identifier;
		}

		/// <summary>
		/// At present Image has to be bigger then 0
		/// </summary>
		private bool CanAddImage(Garmetra.Data image)
		{
			// A missing image is accepted so that a placeholder resource, carrying only its
			// message, is still listed.
			if (image == null)
				return true;

			var imageStruct = image.asStruct();
			// Reads the first two fields of the image struct as integers and requires both to be
			// positive.
			return imageStruct[0].asInt().Value > 0 && imageStruct[1].asInt().Value > 0;
		}

		/// <summary>
		/// Filled by GetPortIdentifier while GetResources reads ports; the same output can appear
		/// more than once, and lookups take the first match.
		/// </summary>
		private List<TemporarilyIdentifiedPort> temporarilyIdentifiedOutputs = new List<TemporarilyIdentifiedPort>();

		private IPortAttributesContainer GetChildrenAttribute(IPortAttributesContainer source, string parentName, string inputName)
		{
			// The child key is what follows the parent name; for example, inputName "inp[2].x"
			// with parentName "inp" gives "[2].x".
			string indicesNamePart = inputName.Substring(parentName.Length);

			PortChildrenData childData = source.ChildrenAttributes.FirstOrDefault(ch => ch.Name == indicesNamePart);

			// Missing child containers are created and added to the source's children, so a lookup
			// can add entries to the port attributes.
			if (childData == null)
			{
				childData = new PortChildrenData(indicesNamePart, source);
				source.ChildrenAttributes.Add(childData);
			}
			return childData;
		}

		/// <summary>
		/// Gets port attributes container for given input name.
		/// If the input name contains indices or member selections like, "input1?.value"
		/// the method returns standin port attribute container.
		/// </summary>
		public IPortAttributesContainer GetPortAttributes(string fullName)
		{
			// Lookup order: an input of the selected instance matching the full name, then
			// SelectedPort (or its child), then the selected instance input matching the unindexed
			// name (or its child).
			IPortAttributesContainer foundedAttributes = null;
			string unindexedInputName = fullName;
			bool portChildrenAttribute = false;

			if (selectedInstance != null)
			{
				GarmetraTypedInput input = selectedInstance.FindInput(fullName);
				if (input != null)
					return input as IPortAttributesContainer;
			}


			// Everything from the first '[' is cut off, and a name still containing '.' is cut at
			// its first '.'; for example, "inp[0].a" becomes "inp" and "inp.x" becomes "inp", both
			// marking a child lookup.
			if (unindexedInputName.Contains('['))
			{
				unindexedInputName = fullName.Split('[')[0];
				portChildrenAttribute = true;
			}
			if (unindexedInputName.Contains('.'))
			{
				unindexedInputName = fullName.Split('.')[0];
				portChildrenAttribute = true;
			}

			// When SelectedPort is set it always wins, even if its name differs from the requested
			// one.
			if (SelectedPort != null)
			{
				if (portChildrenAttribute)
					foundedAttributes = GetChildrenAttribute(SelectedPort, unindexedInputName, fullName);
				else
					foundedAttributes = SelectedPort;
			}

			if (foundedAttributes == null && selectedInstance != null)
			{
				// if foundedAttribues == null it means that port passed in function argument
				// doesn't have (is not equal to) SelectedPort
				var port = selectedInstance.FindInput(unindexedInputName);
				if (port != null)
				{
					if (portChildrenAttribute)
						foundedAttributes = GetChildrenAttribute(port as IPortAttributesContainer, unindexedInputName, fullName);
					else
						foundedAttributes = port as IPortAttributesContainer;
				}
			}
			return foundedAttributes;
		}

		public void SetEditorState(string inputName, IEditorState state)
		{
			// A null state is ignored rather than stored, so an existing state cannot be cleared
			// through this method.
			if (state == null)
				return;

			var attr = GetPortAttributes(inputName);
			if (attr == null)
				return;

			// Indexer assignment replaces any earlier state for the same container.
			editorStates[attr] = state;
		}

		public IEditorState GetEditorState(string inputName)
		{
			var attr = GetPortAttributes(inputName);
			if (attr != null && editorStates.ContainsKey(attr))
			{
				return editorStates[attr];
			}
			return null;
		}

		public void SetDefaultBackgroundImage(string inputName, BackgroundImageResource backgroundImage)
		{
			var portAttributes = GetPortAttributes(inputName);
			if (portAttributes == null || backgroundImage == null)
				return;

			string bIdentifier = backgroundImage.Identifier;
			// The temporary entry is matched by exact identifier, as GetPortIdentifier recorded it
			// from the output's location description.
			TemporarilyIdentifiedPort temporaryIdentifier = temporarilyIdentifiedOutputs.FirstOrDefault(tmp => tmp.Identifier == backgroundImage.Identifier);
			// we should set an output port its permanent identifier if user has selected not permanent one previously
			// so data and image will not be invalid after the output port temporary identifier had been changed during program modification
			if (temporarilyIdentifiedOutputs != null && temporaryIdentifier.InstanceOutput != null)
			{
				// Gives the output a persistent identifier and stores that instead, so the choice
				// still resolves after the location description changes.
				temporaryIdentifier.InstanceOutput.EnsureHasIdentifier();
				bIdentifier = temporaryIdentifier.InstanceOutput.Identifier;
			}

			// Inputs, macrofilter inputs and registers, and global parameters get their source
			// prefix; outputs and other sources are stored without one.
			string dataSourcePefix = "";
			if (backgroundImage.Source == DataResourceSourceType.Input)
				dataSourcePefix = PortAttributesContainer.InputPreffix;
			else if (backgroundImage.Source == DataResourceSourceType.MacrofilterInput || backgroundImage.Source == DataResourceSourceType.MacrofilterRegister)
				dataSourcePefix = PortAttributesContainer.MacroInputPreffix;
			else if (backgroundImage.Source == DataResourceSourceType.GlobalParameter)
				dataSourcePefix = PortAttributesContainer.GlobalParameterPreffix;

			portAttributes.BackgroundImage = dataSourcePefix + bIdentifier;
		}

		public void SetDefaultCoordinateSystem(string inputName, IDataResource usedSystemResource, IEnumerable<CoordinateSystemResource> allCoordinateSystems)
		{
			var portAttributes = GetPortAttributes(inputName);
			if (portAttributes == null)
				return;

			var coordSystemResource = usedSystemResource as CoordinateSystemResource;
			var coordSystemCollectionResource = usedSystemResource as CoordinateSystemCollectionResource;

			// The stored system is cleared when no resource is given, when it is neither a single
			// system nor a collection, or when it is an alignment grid system while the given list
			// is null or holds no alignment system.
			if (usedSystemResource == null || coordSystemResource == null && coordSystemCollectionResource == null || coordSystemResource != null && coordSystemResource.IsAlignment && coordSystemResource.IsGridSystem && (allCoordinateSystems == null || allCoordinateSystems.All(s => !s.IsAlignment)))
			{
				portAttributes.CoordinateSystem = "";
				return;
			}

			string bIdentifier = usedSystemResource.Identifier;
			// Matched by prefix, so an element identifier such as "Out[1]" finds the temporary
			// entry "Out" created for the whole array.
			TemporarilyIdentifiedPort temporaryIdentifier = temporarilyIdentifiedOutputs.FirstOrDefault(tmp => usedSystemResource.Identifier.StartsWith(tmp.Identifier));
			// we should set an output port its permanent identifier if user has selected not permanent one previously
			// so data and image will not be invalid after the output port temporary identifier had been changed during program modification
			if (temporarilyIdentifiedOutputs != null && temporaryIdentifier.InstanceOutput != null)
			{
				temporaryIdentifier.InstanceOutput.EnsureHasIdentifier();
				string suffix = string.Empty;
				// The element suffix is kept: with temporary identifier "Out" and used identifier
				// "Out[1]", the suffix "[1]" is appended to the output's persistent identifier.
				if (usedSystemResource.Identifier != temporaryIdentifier.Identifier)
					suffix = usedSystemResource.Identifier.Substring(temporaryIdentifier.Identifier.Length);
				bIdentifier = temporaryIdentifier.InstanceOutput.Identifier + suffix;
			}

			string dataSourcePefix = "";
			if (usedSystemResource.Source == DataResourceSourceType.Input)
				dataSourcePefix = PortAttributesContainer.InputPreffix;
			else if (usedSystemResource.Source == DataResourceSourceType.MacrofilterInput || usedSystemResource.Source == DataResourceSourceType.MacrofilterRegister)
				dataSourcePefix = PortAttributesContainer.MacroInputPreffix;
			else if (usedSystemResource.Source == DataResourceSourceType.GlobalParameter)
				dataSourcePefix = PortAttributesContainer.GlobalParameterPreffix;

			portAttributes.CoordinateSystem = dataSourcePefix + bIdentifier;
		}

		public List<IDataResource> GetResources(string inputName)
		{
			// Cleared first so the temporary identifiers that SetDefault* later sees come only
			// from this call's ports.
			temporarilyIdentifiedOutputs.Clear();
			List<IDataResource> resources = new List<IDataResource>();
			var portAttributes = GetPortAttributes(inputName);

			List<string> defaultResourceIdentifiers = new List<string>();
			// The stored background image and coordinate system are the identifiers that mark
			// resources as default below.
			if (portAttributes != null)
			{
				if (!string.IsNullOrEmpty(portAttributes.BackgroundImage))
					defaultResourceIdentifiers.Add(portAttributes.BackgroundImage);
				if (!string.IsNullOrEmpty(portAttributes.CoordinateSystem))
					defaultResourceIdentifiers.Add(portAttributes.CoordinateSystem);
			}

			// The absolute system is always first in the list and is default if stored; it is
			// forced default at the end when nothing else is.
			var absoluteSystem = CoordinateSystemResource.GetAbsoluteSystem();
			absoluteSystem.IsDefault = defaultResourceIdentifiers.Contains(absoluteSystem.Identifier);
			resources.Add(absoluteSystem);

			// Identifiers starting with "@" carry a source prefix; they are split off and, per
			// source, reduced to the part after the prefix's last ':' so they compare with bare
			// port identifiers.
			List<string> reservedIdentifiers = defaultResourceIdentifiers.Where(i => i.StartsWith("@")).ToList();
			defaultResourceIdentifiers.RemoveAll(i => i.StartsWith("@"));

			bool readData = true;
			// Instance inputs are read only when the selected instance lies in the macrofilter
			// whose class the navigator has selected.
			if (selectedInstance != null && selectedInstance.ContainingVariant != null && selectedInstance.ContainingVariant.ParentMacro == macrofiltersNavigator.SelectedInstance?.MacrofilterClass)
			{
				int pos = PortAttributesContainer.InputPreffix.LastIndexOf(':') + 1;
				var definedIdentifiers = new List<string>(defaultResourceIdentifiers);
				definedIdentifiers.AddRange(reservedIdentifiers.Where(s => s.StartsWith(PortAttributesContainer.InputPreffix)).Select(s => s.Substring(pos)));
				foreach (var input in selectedInstance.Inputs)
				{
					ReadPortResources(input, resources, definedIdentifiers, ref readData);
				}
			}

			// Global parameters are always read, with the global prefix stripped from reserved
			// identifiers.
			int pos_ = PortAttributesContainer.GlobalParameterPreffix.LastIndexOf(':') + 1;
			var definedIdentifiers_ = new List<string>(defaultResourceIdentifiers);
			definedIdentifiers_.AddRange(reservedIdentifiers.Where(s => s.StartsWith(PortAttributesContainer.GlobalParameterPreffix)).Select(s => s.Substring(pos_)));
			foreach (var global in macrofiltersNavigator.ProgramModel.Externals)
			{
				ReadPortResources(global, resources, definedIdentifiers_, ref readData);
			}

			// Falls back to the first variant when the navigator container holds a macrofilter but
			// no specific variant.
			var macroVariant = macrofiltersNavigator.SelectedContainer.MacrofilterVariant ?? macrofiltersNavigator.SelectedContainer.Macrofilter?.Variants.FirstOrDefault();
			if (macroVariant != null)
			{
				// Section outputs are matched against unprefixed identifiers only, as outputs are
				// stored without a prefix.
				ReadResourcesFromSection(resources, defaultResourceIdentifiers, ref readData, macroVariant.ParentMacro.SectionInitialization);

				int pos_2 = PortAttributesContainer.MacroInputPreffix.LastIndexOf(':') + 1;
				var definedIdentifiers_2 = new List<string>(defaultResourceIdentifiers);
				definedIdentifiers_2.AddRange(reservedIdentifiers.Where(s => s.StartsWith(PortAttributesContainer.MacroInputPreffix)).Select(s => s.Substring(pos_2)));
				foreach (var input in macroVariant.Inputs)
				{
					ReadPortResources(input, resources, definedIdentifiers_2, ref readData);
				}
				foreach (var register in macroVariant.RegisterStartPorts)
				{
					ReadPortResources(register, resources, definedIdentifiers_2, ref readData);
				}

				foreach (var section in macroVariant.Sections)
				{
					ReadResourcesFromSection(resources, defaultResourceIdentifiers, ref readData, section);
				}
			}

			if (selectedInstance != null)
			{
				string passInputName = inputName;
				// if selected port is an element of a tuple we have to use unindexedInputName
				// because selectedInstance contains only source tuple input
				if (passInputName.Contains('['))
					passInputName = passInputName.Substring(0, passInputName.IndexOf('['));

				GetResourcesFromInstanceInput(passInputName, resources);
			}

			// If no single system or collection is default, the absolute system becomes default so
			// one system is always preselected.
			if (!resources.OfType<CoordinateSystemResource>().Any(s => s.IsDefault))
			{
				if (!resources.OfType<CoordinateSystemCollectionResource>().Any(s => s.IsDefault || s.HasDefaultSystem))
					absoluteSystem.IsDefault = true;
			}

			// select default color image resource for input port
			var iinput = portAttributes as FilterInstanceInput;
			if (iinput != null)
			{
				List<BackgroundImageResource> images = resources.OfType<BackgroundImageResource>().ToList();
				if (images.Count > 0)
				{
					if (!images.Any(r => r.IsDefault))
					{
						foreach (BackgroundImageResource image in images.Where(i => i.Calculated))
						{
							FilterInstanceInput output = image.Port as FilterInstanceInput;
							if (output != null && output.ParentFilter == iinput.ParentFilter)
							{
								image.IsDefault = true;
								break;
							}
						}
					}
				}
			}

			// Drops an output or global parameter resource when an input resource in the list is
			// connected to that same port by a valid, non-converting connection, so the data
			// appears once, under the input.
			resources.RemoveAll(or => (or.Source == DataResourceSourceType.Output || or.Source == DataResourceSourceType.GlobalParameter) && or.Port.IsConnected && resources.Any(
				ir => ir.Source == DataResourceSourceType.Input && (ir.Port as InputPort) != null && (ir.Port as InputPort).IsConnected && (ir.Port as InputPort).Connection.Mode.IsValid && !(ir.Port as InputPort).Connection.Mode.IsConversion && (ir.Port as InputPort).Connection.SourcePort == or.Port));

			return resources;
		}

		private void ReadResourcesFromSection(List<IDataResource> resources, List<string> defaultIdentifiers, ref bool readData, MacrofilterVariantSection section)
		{
			// Outputs are read in section order up to and including the selected instance, so
			// later instances' outputs are not offered; with no match the whole section is read.
			foreach (var instance in section.Instances)
			{
				foreach (var output in instance.Outputs.Where(o => !o.IsHidden))
				{
					ReadPortResources(output, resources, defaultIdentifiers, ref readData);
				}
				// The break comes after reading, so the selected instance's own visible outputs
				// are still included.
				if (instance == selectedInstance)
					break;
			}
		}

		private void GetResourcesFromInstanceInput(string unindexedInputName, List<IDataResource> resources)
		{
			// Only a filter instance input named exactly as given triggers alignment handling; its
			// DefaultAlignmentPortName names the input holding the aligning system.
			var aligningInput = selectedInstance.Inputs.FirstOrDefault(input => input.Name == unindexedInputName) as FilterInstanceInput;
			if (aligningInput == null)
				return;
			var alignmentInput = selectedInstance.Inputs.FirstOrDefault(input => input.Name == aligningInput.DefaultAlignmentPortName) as FilterInstanceInput;

			var alignedSystem = resources.OfType<CoordinateSystemResource>().FirstOrDefault(s => s.Identifier == aligningInput.DefaultAlignmentPortName);
			if (alignedSystem != null)
			{
				// An unconnected alignment input whose system was not calculated leaves the system
				// listed but disabled.
				if (alignmentInput != null && !alignmentInput.IsConnected && !alignedSystem.Calculated)
				{
					alignedSystem.Enabled = false;
				}
				else
				{
					alignedSystem.IsAlignment = true;
					// Otherwise the system is marked as alignment and becomes default unless
					// another single system is already default.
					alignedSystem.IsDefault = !resources.OfType<CoordinateSystemResource>().Any(r => r.IsDefault && !alignedSystem.Equals(r));
				}
			}
			else
			{
				var alignedSystems = resources.OfType<CoordinateSystemCollectionResource>().FirstOrDefault(s => s.Identifier == aligningInput.DefaultAlignmentPortName);
				if (alignedSystems == null)
					return;
				if (alignmentInput != null && !alignmentInput.IsConnected && !alignedSystems.Calculated)
				{
					alignedSystems.Enabled = false;
				}
				else
				{
					// A collection with its own default element stays as it is; otherwise it
					// becomes default unless another collection already is.
					if (!alignedSystems.HasDefaultSystem)
						alignedSystems.IsDefault = !resources.OfType<CoordinateSystemCollectionResource>().Any(r => r.IsDefault && !alignedSystems.Equals(r));
				}
			}
		}

		private void ReadPortResources(Port port, List<IDataResource> resources, List<string> identifiers, ref bool readData)
		{
			// Diagnostic ports are listed only when diagnostics-mode execution is enabled in the
			// settings.
			if (port.IsDiagnostic && !(AVSSettings.Instance.Options.ExecutionInDiagnosticsMode))
				return;
			// Core type equality ignores array and optional wrappers, so for example image arrays
			// pass this check as images.
			if (!port.DataType.Equals(transformType, PinDataType.TypeEquality.CoreTypeEquality) && !port.DataType.Equals(imageType, PinDataType.TypeEquality.CoreTypeEquality) && !port.DataType.Equals(rectangle2DType, PinDataType.TypeEquality.CoreTypeEquality) && !port.DataType.Equals(regionArrayType, PinDataType.TypeEquality.CoreTypeEquality) && !port.DataType.Equals(surfaceType, PinDataType.TypeEquality.CoreTypeEquality))
				return;

			//analizujemy macrofiltry tylko, gdy trzymamy je w nawigatorze

			if (readData && macrofiltersNavigator.SelectedInstance != null && !(port is GlobalParameterBase))
			{
				// Live data is fetched from the selected macrofilter instance under a stream lock;
				// global parameters always take the static path below.
				InstancedPort instancedPort = macrofiltersNavigator.SelectedInstance.GetInstancePort(port);
				using (PortStreamLockWait wait = new PortStreamLockWait("Fetching Editor Background Images"))
				{
					// A failed lock sets readData to false, which also sends every later port in
					// this GetResources call to the static path.
					if (!wait.WaitForLock(instancedPort, null))
						readData = false;

					// The data availability flag is whether the wait returned any data, not
					// whether the lock succeeded.
					ReadPortResourcesImpl(port, resources, identifiers, wait.Data?.GarmetraData, wait.Data != null);
				}
			}
			else
			{
				// On the static path only inputs and global parameters with a static value supply
				// data; everything else reads as null.
				Garmetra.Data data = null;
				var garmetraInput = port as GarmetraTypedInput;
				if (garmetraInput != null && garmetraInput.HasStaticValue)
					data = garmetraInput.DefaultData;
				var global = port as GlobalParameterPort;
				if (global != null && global.HasStaticValue)
					data = global.DefaultData;

				// Passing readData means that after a failed lock a missing value is reported as
				// an aborted fetch.
				ReadPortResourcesImpl(port, resources, identifiers, data, readData);
			}
		}

		private void ReadPortResourcesImpl(Port port, List<IDataResource> resources, List<string> identifiers, Garmetra.Data data, bool dataAvailable)
		{
			DataResourceSourceType sourceType = default(DataResourceSourceType);
			// Order matters: global parameters are tested before inputs; a port matching none of
			// the kinds keeps the enum's default.
			if (port is GlobalParameterBase)
				sourceType = DataResourceSourceType.GlobalParameter;
			else if (port is InputPort)
				sourceType = DataResourceSourceType.Input;
			else if (port is MacrofilterVariantInput)
				sourceType = DataResourceSourceType.MacrofilterInput;
			else if (port is RegisterVariantStartPort)
				sourceType = DataResourceSourceType.MacrofilterRegister;
			else if (port is OutputPort)
				sourceType = DataResourceSourceType.Output;

			// Conditional, optional and union wrappers are unwrapped down to the first struct or
			// list; a list stops unwrapping here.
			data = ExtractData(data, typeKind => typeKind == Garmetra.TypeKind.STRUCT || typeKind == Garmetra.TypeKind.LIST);

			// Getting port data type from data isn't obvious
			// Data provides if the data type is Optional or Conditional
			// If we wants to show optional alignment system we need data type
			// from port description, contained in port.DataType.
			var dataType = (data != null) ? PinDataType.FromGarmetra(data.Type) : port.DataType;

			string identifier = GetPortIdentifier(port);
			// Instance inputs are captioned by name, other ports by their location description.
			string caption = sourceType == DataResourceSourceType.Input ? port.Name : port.ShortLocationDescription;

			string filterDescription = null;
			string automaticResourceMessage = null;
			IFilterInstancePort instancePort = port as IFilterInstancePort;
			var fiInput = instancePort as FilterInstanceInput;
			// For a connected input the described filter is the one feeding it, so the message
			// names the filter that must run.
			if (fiInput != null && fiInput.IsConnected && fiInput.Connection.SourcePort is IFilterInstancePort)
				filterDescription = (fiInput.Connection.SourcePort as IFilterInstancePort).ParentFilter.ShortLocationDescription;
			else if (instancePort != null)
				filterDescription = instancePort.ParentFilter.ShortLocationDescription;

			// An optional, unconnected coordinate-system port with no data gets a fresh system
			// value labelled "Auto".
			if (data == null && port.DataType.IsOptional && !port.IsConnected && dataType.GetCoreTypeName().Equals("CoordinateSystem2D"))
			{
				data = Garmetra.Type.Env.NewData("CoordinateSystem2D");
				automaticResourceMessage = "Auto";
			}

			// The message explains missing data in order: aborted fetch, nil or uncomputed
			// optional value, then which kind of filter has not executed.
			if (data == null)
			{
				if (!dataAvailable)
					automaticResourceMessage = ZENLEVIO.Common.Translator.Tr("data fetch was aborted.");
				else if (port.DataType.IsConditional || port.DataType.IsOptional)
					automaticResourceMessage = ZENLEVIO.Common.Translator.Tr("the selected port contains a Nil value or the value is not computed yet.");
				else
				{
					if (!string.IsNullOrEmpty(filterDescription))
						automaticResourceMessage = ZENLEVIO.Common.Translator.Tr("the {0} filter", filterDescription);
					else if (dataType.GetTypeName().Contains("Image"))
						automaticResourceMessage = ZENLEVIO.Common.Translator.Tr("an acquisition filter");
					else
						automaticResourceMessage = ZENLEVIO.Common.Translator.Tr("a source filter");
					// The message built above is wrapped into a sentence, e.g. "the X filter"
					// becomes "the X filter is not executed.".
					automaticResourceMessage = ZENLEVIO.Common.Translator.Tr("{0} is not executed.", automaticResourceMessage);
				}
			}

			// Transforms, images and surfaces are mutually exclusive here; the rectangle and
			// region checks below are separate and can add further resources.
			if (dataType.Equals(transformType, PinDataType.TypeEquality.BasicTypeEquality))
			{
				AddTransform(resources, caption, identifier, automaticResourceMessage, data != null ? data.asStruct() : null, identifiers.Contains(identifier), sourceType, port);
			}
			else if (dataType.Equals(transformArrayType, PinDataType.TypeEquality.FullTypeEquality))
			{
				// CAD optimization
				// if we don't find any data, we should add an empty optional coord. resource
				var transforms = ExtractData(data, Garmetra.TypeKind.LIST) as Garmetra.List;
				// An empty or missing array adds no collection; instead, if a stored identifier
				// starts with this port's, a single data-less system is added under that stored
				// identifier so the saved choice stays visible.
				if (transforms != null && transforms.Count > 0)
				{
					AddTransforms(resources, caption, identifier, automaticResourceMessage, transforms, identifiers, sourceType, port);
				}
				else if (!string.IsNullOrEmpty(identifier))
				{
					var foundedIdentifier = identifiers.FirstOrDefault(id => id.StartsWith(identifier));
					if (foundedIdentifier != null)
						AddTransform(resources, caption, foundedIdentifier, automaticResourceMessage, null, true, sourceType, port);
				}
			}
			else if (dataType.Equals(imageType, PinDataType.TypeEquality.BasicTypeEquality))
			{
				if (CanAddImage(data))
				{
					// Image data is deep-cloned before being stored in the resource.
					AddImage(resources, caption, identifier, automaticResourceMessage, data != null ? data.CloneDepth().asStruct() : null, identifiers.Contains(identifier), sourceType, port);
				}
			}
			else if (dataType.Equals(imageArrayType, PinDataType.TypeEquality.FullTypeEquality))
			{
				// For image arrays only the first element is shown, and the caption gains the
				// count, e.g. "Images(first of 3)".
				var child = ExtractData(data, Garmetra.TypeKind.STRUCT);
				var list = ExtractData(data, Garmetra.TypeKind.LIST) as Garmetra.List;
				if (list != null)
					caption = ZENLEVIO.Common.Translator.Tr("{0}(first of {1})", caption, list.Count);
				if (CanAddImage(child))
				{
					AddImage(resources, caption, identifier, automaticResourceMessage, child != null ? child.CloneDepth().asStruct() : null, identifiers.Contains(identifier), sourceType, port);
				}
			}
			else if (dataType.Equals(surfaceType, PinDataType.TypeEquality.BasicTypeEquality))
			{
				if (CanAddImage(data))
				{
					AddSurface(resources, caption, identifier, automaticResourceMessage, data, identifiers.Contains(identifier), sourceType, port);
				}
			}

			if (dataType.Equals(rectangle2DArrayType, PinDataType.TypeEquality.BasicTypeEquality))
			{
				// Single rectangles and rectangle arrays both go to AddRectangleResource, which
				// turns either into a list.
				AddRectangleResource(resources, caption, identifier, data, identifiers.Contains(identifier), port);
			}
			if (dataType.Equals(rectangle2DType, PinDataType.TypeEquality.BasicTypeEquality))
			{
				AddRectangleResource(resources, caption, identifier, data, identifiers.Contains(identifier), port);
			}

			if (dataType.Equals(regionArrayType, PinDataType.TypeEquality.BasicTypeEquality))
			{
				AddRegionArray(resources, caption, identifier, data != null ? data.CloneDepth().asList() : null, identifiers.Contains(identifier), port);
			}
			if (dataType.Equals(regionArrayArrayType, PinDataType.TypeEquality.BasicTypeEquality))
			{
				// Returns without a resource when there is no list data, since the number of
				// entries is unknown.
				if (data == null || !(data is Garmetra.List))
					return;
				for (int i = 0; i < data.asList().Count; i++)
					AddRegionArray(resources, caption + "[" + i + "]", identifier, data != null ? data.asList()[i].CloneDepth().asList() : null, identifiers.Contains(identifier), port);
			}
			if (dataType.Equals(regionArrayConditionalArrayType, PinDataType.TypeEquality.BasicTypeEquality))
			{
				if (data == null || !(data is Garmetra.List))
					return;
				for (int i = 0; i < data.asList().Count; i++)
				{
					var dataPart = data.asList()[i];
					// Nil entries are skipped, so captions keep the original indices with gaps.
					if (dataPart == null || dataPart.IsNil)
						continue;
					AddRegionArray(resources, caption + "[" + i + "]", identifier, data.asList()[i].asConditional().Value.CloneDepth().asList(), identifiers.Contains(identifier), port);
				}
			}
		}

		private void AddTransform(List<IDataResource> resources, string caption, string identifier, string details, Garmetra.Struct transform, bool isDefault, DataResourceSourceType sourceType, Port port)
		{
			resources.Add(new CoordinateSystemResource
			{
				Caption = caption,
				Identifier = identifier,
				IsDefault = isDefault,
				Transform = transform,
				Source = sourceType,
				Details = details,
				Enabled = true,
				Port = port
			});
		}

		private void AddTransforms(List<IDataResource> resources, string caption, string identifier, string details, Garmetra.List transforms, IEnumerable<string> identifiers, DataResourceSourceType sourceType, Port port)
		{
			// Each element becomes a child with identifier and caption "name[i]", e.g. "Out[0]",
			// "Out[1]", each default if that exact identifier is stored.
			CoordinateSystemCollectionResource collectionSystem = new CoordinateSystemCollectionResource
			{
				Caption = caption,
				Identifier = identifier,
				IsDefault = identifiers != null && identifiers.Contains(identifier),
				Source = sourceType,
				Details = details,
				Enabled = true,
				Port = port
			};
			for (int i = 0; i < transforms.Count; ++i)
			{
				// Elements that do not unwrap to a struct are skipped, but the index still
				// advances.
				var data = ExtractData(transforms[i], Garmetra.TypeKind.STRUCT) as Garmetra.Struct;
				if (data != null)
				{
					var childResource = new CoordinateSystemResource
					{
						Caption = string.Format("{0}[{1}]", caption, i),
						Identifier = string.Format("{0}[{1}]", identifier, i),
						IsDefault = identifiers != null && identifiers.Contains(string.Format("{0}[{1}]", identifier, i)),
						Transform = data,
						Source = sourceType,
						Details = details,
						Enabled = true,
						Port = port
					};
					collectionSystem.Add(childResource);
				}
			}
			// The collection is added only if at least one element produced a system.
			if (collectionSystem.CoordinateSystems.Any())
			{
				resources.Add(collectionSystem);
			}
		}

		private void AddImage(List<IDataResource> resources, string caption, string identifier, string details, Garmetra.Struct image, bool isDefault, DataResourceSourceType sourceType, Port port)
		{
			resources.Add(new BackgroundImageResource() { Caption = caption, Identifier = identifier, IsDefault = isDefault, Image = image, Source = sourceType, Details = details, Enabled = true, Port = port });
		}

		private static void AddSurface(List<IDataResource> resources, string caption, string identifier, string details, Garmetra.Data data, bool isDefault, DataResourceSourceType sourceType, Port port)
		{
			// Without data a placeholder with no images and an empty extra coordinate system is
			// added.
			if (data == null)
			{
				resources.Add(new BackgroundImageResource { Caption = caption, Identifier = identifier, IsDefault = isDefault, Image = null, ProportionalImage = null, Source = sourceType, Details = details, Enabled = true, Port = port, AdditionalCoordinateSystem = new AdditionalCoordinateSystem() });

				return;
			}

			// All intermediate images and regions are disposed when the block ends; only the
			// Garmetra copies made at the end outlive it.
			using (Image colorImage = new Image())
			using (Image proportionalColorImage = new Image())
			using (Region validRegion = new Region())
			using (Region surfaceRegion = new Region())
			using (Image normalizedSfaceImage = new Image())
			using (Image shiftedSurfaceImage = new Image())
			using (Image replicatedSurfaceImage = new Image())
			using (Surface surface = BravaRex.Garmetra.Convert.ToSurface(data, true))
			using (ColorizeImageState renderer = new ColorizeImageState())
			{
				BravaRexKit.AVL.SurfaceToImage(surface, normalizedSfaceImage);
				BravaRexKit.AVL.SurfaceValidPointsRegion(surface, surfaceRegion, validRegion);
				// An empty valid-point region skips normalization and copies the converted image
				// as it is.
				if (surfaceRegion.Size > 0)
				{
					if (normalizedSfaceImage.Type == BravaRex.PlainType.Int8)
					{
						using (Image imageZ32_1 = new Image())
						using (Image imageZ32_2 = new Image())
						{
							float vmin, vmax;
							// Int8 surfaces are first normalized to -128..127, converted to Int16
							// and shifted by 128, which gives 0..255 before the UInt8 conversion.
							AVL.NormalizeImage(normalizedSfaceImage, surfaceRegion, -128, 127, 0, 0, null, null, imageZ32_1, out vmin, out vmax);
							AVL.ConvertPixelType(imageZ32_1, PlainType.Int16, 0, imageZ32_2);
							AVL.AddToImage(imageZ32_2, 128, shiftedSurfaceImage);
						}
					}
					else
					{
						float vmin, vmax;
						// Other pixel types are normalized over the valid points straight into the
						// 0..255 range.
						AVL.NormalizeImage(normalizedSfaceImage, surfaceRegion, 0, Byte.MaxValue, 0, 0, null, null, shiftedSurfaceImage, out vmax, out vmin);
					}
				}
				else
				{
					shiftedSurfaceImage.Reset(normalizedSfaceImage);
				}
				AVL.ConvertPixelType(shiftedSurfaceImage, PlainType.UInt8, 0, replicatedSurfaceImage);
				AVL.ColorizeImage(renderer, replicatedSurfaceImage, ColorPalette.Hot, false, null, null, colorImage);
				// The valid region is outlined in black on the colored image.
				AVL.DrawRegion(colorImage, surfaceRegion, Pixel.Black, 1.0f);
				AdditionalCoordinateSystem cs = new AdditionalCoordinateSystem(surface.XOffset, surface.XScale, surface.YOffset, surface.YScale);
				// When X and Y scales differ, a second image with the real aspect ratio is made:
				// xScale 0.5 and yScale 1.0 give scale 0.5, so a 640-wide image becomes 320 wide
				// with height unchanged; scale 2 halves the height instead.
				if (cs.xScale != cs.yScale && cs.yScale != 0.0 && cs.xScale != 0.0)
				{
					double scale = cs.xScale / cs.yScale;
					int newWidth, newHeight;
					if (scale < 1)
					{
						newWidth = (int)(colorImage.Width * scale);
						newHeight = colorImage.Height;
					}
					else
					{
						newWidth = colorImage.Width;
						newHeight = (int)(colorImage.Height / scale);
					}

					// Math.Max keeps each side at least one pixel for extreme ratios.
					BravaRexKit.AVL.ResizeImage(colorImage, Math.Max(1, newWidth), Math.Max(1, newHeight), ResizeMethod.Bilinear, proportionalColorImage);
				}

				// Each image is converted only if valid, so the proportional image is set only
				// when the resize above filled it.
				resources.Add(new BackgroundImageResource { Caption = caption, Identifier = identifier, IsDefault = isDefault, Image = colorImage.Valid ? BravaRex.Garmetra.Convert.ToGarmetra(colorImage, true).asStruct() : null, ProportionalImage = proportionalColorImage.Valid ? BravaRex.Garmetra.Convert.ToGarmetra(proportionalColorImage, true).asStruct() : null, Source = sourceType, Details = details, Enabled = true, Port = port, AdditionalCoordinateSystem = cs });
			}
		}

		private void AddRectangleResource(List<IDataResource> resources, string caption, string identifier, Garmetra.Data rectangle, bool isDefault, Port port)
		{
			Garmetra.List list = null;
			if (rectangle != null)
			{
				// A single rectangle is wrapped in a one-element list, so every rectangle resource
				// holds a list or null.
				if (rectangle.TypeKind == Garmetra.TypeKind.STRUCT)
				{
					list = new Garmetra.List("Rectangle2D");
					list.Add(rectangle);
				}
				else if (rectangle.TypeKind == Garmetra.TypeKind.LIST)
					list = rectangle.asList();
			}
			resources.Add(new Rectangle2DCollectionResource() { Caption = caption, Identifier = identifier, IsDefault = isDefault, Enabled = true, Rectangles = list, Port = port });
		}

		private void AddRegionArray(List<IDataResource> resources, string caption, string identifier, Garmetra.List regionArray, bool isDefault, Port port)
		{
			resources.Add(new RegionArrayResource() { Caption = caption, Identifier = identifier, IsDefault = isDefault, Enabled = true, RegionArray = regionArray, Port = port });
		}

		private Garmetra.Data ExtractData(Garmetra.Data data, Garmetra.TypeKind typeKind)
		{
			return ExtractData(data, tk => tk == typeKind);
		}

		private Garmetra.Data ExtractData(Garmetra.Data data, Predicate<Garmetra.TypeKind> typePredicate)
		{
			// Returns the data as soon as its kind matches the predicate; a null input returns
			// null.
			if (data == null || typePredicate(data.TypeKind))
				return data;

			switch (data.TypeKind)
			{
				case Garmetra.TypeKind.STRUCT:
					// A struct that does not match is returned unchanged rather than searched
					// further.
					return data;
				case Garmetra.TypeKind.CONDITIONAL:
					return ExtractData(data.asConditional().Value, typePredicate);
				case Garmetra.TypeKind.OPTIONAL:
					return ExtractData(data.asOptional().Value, typePredicate);
				case Garmetra.TypeKind.LIST:
					// A list is reduced to its first element; an empty list yields null, e.g. a
					// conditional list of structs searched for STRUCT becomes the first struct.
					if (data.asList().Count <= 0)
						return null;
					return ExtractData(data.asList()[0], typePredicate);
				case Garmetra.TypeKind.UNION:
					return ExtractData(data.asUnion().Value, typePredicate);
				default:
					// Kinds other than those listed produce null.
					return null;
			}
		}
	}
}

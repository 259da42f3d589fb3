/*
 * Builds automatic data preview layouts for the current editor selection, which is a macrofilter
 * variant, an optional non-ghost macrofilter instance, chosen filter instances and flags for the
 * variant's input, output and register blocks. SetSelectedBlocks stores that selection and raises
 * OnSelectionChanged only when something differs, while the change and removal notifications just
 * set requiresUpdate, which OnProgramChanged later turns into a layout rebuild.
 * CreatePreviewLayouts groups every previewable port into one PreviewLayout per PreviewType,
 * post-processes image, text and chart layouts (which may append further layouts to the same
 * list), then drops empty ones, sorts by Priority and passes the result to SetNewLayouts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WelreVio.Data;

namespace WelreVio
{
	internal sealed class SelectionAutoPreviewCreator : AutoPreviewCreator
	{
		#region class StructViewDescriptor

		/// <summary>
		/// Pairs a loaded data view description with the preview type assigned to ports it
		/// supports; instances are cached in structViewDescriptors.
		/// </summary>
		private class StructViewDescriptor
		{
			public DataViewDescription ViewDescriptor;
			public AutoPreviewCreator.PreviewType ViewType;
		}

		#endregion

		#region enum SelectionBlocks

		/// <summary>
		/// Combined with |= in SetNewSelection, so selecting macro inputs and end registers
		/// together yields 1 | 8 = 9.
		/// </summary>
		[Flags]
		private enum SelectionBlocks
		{
			None = 0,
			MacroInputs = 1,
			MacroOutputs = 2,
			StartRegisters = 4,
			EndRegisters = 8,
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Separators for the port list in a filter's AutoPreviewInfo; splitting with
		/// RemoveEmptyEntries means runs such as ", " produce no empty tokens.
		/// </summary>
		private static readonly char[] LayoutInfoDelimiters = new char[] { ' ', '\t', ',', ';' };

		/// <summary>
		/// Holds accepted filter instances in the order they arrived; SetNewSelection overwrites it
		/// position by position, so a reordering alone counts as a change.
		/// </summary>
		private readonly List<Program.FilterInstance> selectedInstances = new List<Program.FilterInstance>();
		private Program.MacrofilterVariant selectedVariant;
		private Program.MacrofilterInstance selectedMacrofilterInstance;
		private SelectionBlocks selectedBlocks;
		/// <summary>
		/// Set by the change notifications and consumed by OnProgramChanged; ClearSelection also
		/// resets it.
		/// </summary>
		private bool requiresUpdate;
		/// <summary>
		/// Built lazily on the first struct or list port lookup and then kept; holds only
		/// descriptors whose handlers are loaded.
		/// </summary>
		private StructViewDescriptor[] structViewDescriptors;

		#endregion

		#region Public Methods

		public override bool IsSelectionEmpty
		{
			get { return selectedVariant == null || (selectedInstances.Count == 0 && selectedBlocks == SelectionBlocks.None); }
		}

		/// <summary>
		/// A null variant clears all state and raises the event only if there was something to
		/// clear; otherwise layouts are invalidated and OnSelectionChanged(false) is raised once,
		/// only when the variant, blocks, instances or macrofilter instance differ.
		/// </summary>
		public void SetSelectedBlocks(Program.MacrofilterVariant variant, Program.MacrofilterInstance instance, IEnumerable<Program.ModelElementHost> elements)
		{
			if (variant == null)
			{
				if (ClearSelection())
					OnSelectionChanged(false);
				return;
			}
			// A ghost instance is stored as null, so switching between a ghost and no instance is
			// not treated as a change.
			if (instance != null && instance.IsGhostInstance)
				instance = null;
			bool selectionChanged = SetNewSelection(variant, elements);
			if (selectedMacrofilterInstance != instance)
			{
				selectedMacrofilterInstance = instance;
				selectionChanged = true;
			}
			if (selectionChanged)
			{
				InvalidateLayouts();
				OnSelectionChanged(false);
			}
		}
		/// <summary>
		/// Compares the new elements with the stored selection while updating it in place and
		/// returns whether anything differed. Example: stored [A, B, C] and new filter elements A,
		/// C: position 0 keeps A, position 1 replaces B with C (changed), and the trailing C is
		/// removed, leaving [A, C].
		/// </summary>
		private bool SetNewSelection(Program.MacrofilterVariant variant, IEnumerable<Program.ModelElementHost> elements)
		{
			bool elementChanged = false;
			SelectionBlocks selectionBlocks = SelectionBlocks.None;
			int pos = 0;
			foreach (Program.ModelElementHost elementInfo in elements)
			{
				switch (elementInfo.Type)
				{
					case Program.ProgramElementType.MacrofilterInputs:
						selectionBlocks |= SelectionBlocks.MacroInputs;
						break;
					case Program.ProgramElementType.MacrofilterOutputs:
						selectionBlocks |= SelectionBlocks.MacroOutputs;
						break;
					case Program.ProgramElementType.AcquisitionRegister:
						selectionBlocks |= SelectionBlocks.StartRegisters;
						break;
					case Program.ProgramElementType.ProcessingRegister:
						selectionBlocks |= SelectionBlocks.EndRegisters;
						break;
					case Program.ProgramElementType.FilterInstance:
						Program.FilterInstance instance = elementInfo.FilterInstance;
						// Accepts instances of the given variant, or instances in an initialize
						// section of the same macro; any other filter instance is ignored and does
						// not advance pos.
						if (instance.ParentVariant == variant || (instance.ParentSection.IsInitialize && instance.ParentMacro == variant.ParentMacro))
						{
							if (pos >= selectedInstances.Count)
							{
								selectedInstances.Add(instance);
								elementChanged = true;
							}
							else if (selectedInstances[pos] != instance)
							{
								selectedInstances[pos] = instance;
								elementChanged = true;
							}
							pos++;
						}
						break;
				}
			}
			// Trims entries left over from a longer previous selection.
			if (selectedInstances.Count > pos)
			{
				selectedInstances.RemoveRange(pos, selectedInstances.Count - pos);
				elementChanged = true;
			}
			if (selectionBlocks != this.selectedBlocks)
			{
				this.selectedBlocks = selectionBlocks;
				elementChanged = true;
			}
			if (this.selectedVariant != variant)
			{
				this.selectedVariant = variant;
				elementChanged = true;
			}
			return elementChanged;
		}
		/// <summary>
		/// Returns false when there is no selection and no pending update, letting callers skip a
		/// redundant event; otherwise resets every selection field and the layouts.
		/// </summary>
		private bool ClearSelection()
		{
			if (this.selectedVariant == null && this.selectedBlocks == SelectionBlocks.None && selectedInstances.Count == 0 && !requiresUpdate)
				return false;
			this.selectedVariant = null;
			selectedMacrofilterInstance = null;
			selectedBlocks = SelectionBlocks.None;
			selectedInstances.Clear();
			ClearLayouts();
			requiresUpdate = false;
			return true;
		}

		/// <summary>
		/// Unlike SetSelectedBlocks, the event is raised with true here; base.Clear runs whether or
		/// not anything was cleared.
		/// </summary>
		public override void Clear()
		{
			if (ClearSelection())
				OnSelectionChanged(true);
			base.Clear();
		}

		/// <summary>
		/// Only flags the change; the rebuild happens in the next OnProgramChanged.
		/// </summary>
		public void InstanceChanged(Program.FilterInstance instance)
		{
			if (selectedInstances.Contains(instance))
				requiresUpdate = true;
		}

		public void PortTypeChanged(Program.Port port)
		{
			if (LayoutsContainsPort(port))
				requiresUpdate = true;
		}

		public void RemoveViewsOfPort(Program.Port port)
		{
			// The port's view flags are removed even when the port is not in the current layouts.
			RemovePortViewFlags(port);
			if (LayoutsContainsPort(port))
				requiresUpdate = true;
		}

		public void RemoveViewsOfFilterInstance(Program.FilterInstance instance)
		{
			// Removing the instance from the selection flags a rebuild for the next
			// OnProgramChanged.
			if (selectedInstances.Remove(instance))
				requiresUpdate = true;
		}

		public void RemoveViewsOfMacrofilterInstance(Program.MacrofilterInstance instance)
		{
			// The whole selection is dropped when the macrofilter instance it was shown for is
			// removed.
			if (selectedVariant != null && selectedMacrofilterInstance == instance)
			{
				ClearSelection();
				OnSelectionChanged(true);
			}
		}

		public void OnProgramChanged(Program.ProgramChangeEventArgs e)
		{
			// Rebuilds when an update is pending or the change touched the selected variant's
			// macro; requiresUpdate is passed to the event before it is reset.
			if (requiresUpdate || (selectedVariant != null && e.AffectedMacrofilters.Contains(selectedVariant.ParentMacro)))
			{
				InvalidateLayouts();
				OnSelectionChanged(requiresUpdate);
				requiresUpdate = false;
			}
		}

		#endregion

		#region Layout Generation
		#region Port/Preview Matching

		/// <summary>
		/// Uses the first loaded DataViewDescription whose handler type matches; when none is
		/// loaded nothing is added, so the cache can hold fewer than five entries.
		/// </summary>
		private void LoadStructDescriptor(Type viewControlType, PreviewType previewType, List<StructViewDescriptor> descriptors)
		{
			var descriptor = DataHandlerManager.Instance.LoadedHandlers.OfType<DataViewDescription>().
				FirstOrDefault(d => d.HandlerType == viewControlType);
			if (descriptor != null)
			{
				StructViewDescriptor structDescriptor = new StructViewDescriptor();
				structDescriptor.ViewDescriptor = descriptor;
				structDescriptor.ViewType = previewType;
				descriptors.Add(structDescriptor);
			}
		}
		/// <summary>
		/// Descriptors are tried in the order loaded below, so the first view reporting Main,
		/// Secondary or Tertiary support decides the type; a port supported by both the image and
		/// hex views becomes Image.
		/// </summary>
		private PreviewType GetStructPreviewType(Program.Port port)
		{
			if (structViewDescriptors == null)
			{
				var descriptors = new List<StructViewDescriptor>();
				LoadStructDescriptor(typeof(ImageView), PreviewType.Image, descriptors);
				LoadStructDescriptor(typeof(Data.View3D.View3D), PreviewType.Primitive3D, descriptors);
				LoadStructDescriptor(typeof(HistogramView), PreviewType.Histogram, descriptors);
				LoadStructDescriptor(typeof(ProfileView), PreviewType.Profile, descriptors);
				LoadStructDescriptor(typeof(HexDataView), PreviewType.HexView, descriptors);
				this.structViewDescriptors = descriptors.ToArray();
			}
			foreach (StructViewDescriptor descriptor in structViewDescriptors)
			{
				PortSupportType support = descriptor.ViewDescriptor.GetPortSupportLevel(port);
				if (support == PortSupportType.Main || support == PortSupportType.Secondary ||
					support == PortSupportType.Tertiary)
					return descriptor.ViewType;
			}
			return PreviewType.Unspecified;
		}
		/// <summary>
		/// Accepts bool, int, long, float and double, optional or conditional wrappers of them
		/// (unwrapped without raising the level), and structs of at most four compatible fields. A
		/// struct at level 0 may hold a struct at level 1, but a struct reached at level 2 returns
		/// false.
		/// </summary>
		private bool IsTextViewCompatibleType(Garmetra.Type type, int nestedLevel = 0)
		{
			type = type.GetRootType();
			switch (type.Kind)
			{
				case Garmetra.TypeKind.BOOL:
				case Garmetra.TypeKind.INT:
				case Garmetra.TypeKind.LONG:
				case Garmetra.TypeKind.FLOAT:
				case Garmetra.TypeKind.DOUBLE:
					return true;
				case Garmetra.TypeKind.OPTIONAL:
					return IsTextViewCompatibleType(type.asOptionalType().ItemType, nestedLevel);
				case Garmetra.TypeKind.CONDITIONAL:
					return IsTextViewCompatibleType(type.asConditionalType().ItemType, nestedLevel);
				case Garmetra.TypeKind.STRUCT:
					if (nestedLevel > 1)
						return false;
					var structType = type.asStructType();
					if (structType.FieldCount > 4)
						return false;
					for (int i = 0; i < structType.FieldCount; ++i)
						if (!IsTextViewCompatibleType(structType.GetFieldType(i), nestedLevel + 1))
							return false;
					return true;
				default:
					return false;
			}
		}
		private PreviewType FindPortPreviewType(Program.Port port)
		{
			// Invalid or generic types and arrays above rank 2 get no preview.
			if (!port.IsValid || !port.DataType.IsValid || port.DataType.IsGeneric || port.DataType.ArrayRank > 2)
				return PreviewType.Unspecified;
			// The core type is examined, so an array of structs is matched here by its element
			// type.
			var portType = port.DataType.GetCoreType().ToGarmetraType().GetRootType();
			// Struct and list types try the struct views first and fall back to the text check
			// below.
			if (portType.Kind == Garmetra.TypeKind.STRUCT || portType.Kind == Garmetra.TypeKind.LIST)
			{
				var structPreviewType = GetStructPreviewType(port);
				if (structPreviewType != PreviewType.Unspecified)
					return structPreviewType;
			}
			if (IsTextViewCompatibleType(portType))
				return PreviewType.Text;
			return PreviewType.Unspecified;
		}
		/// <summary>
		/// The validity check is repeated because an explicit previewType skips
		/// FindPortPreviewType. Ports join the single layout of their type, created with priority 0
		/// for the first such port.
		/// </summary>
		private void AddPortToLayouts(Program.Port port, PreviewType previewType, List<PreviewLayout> layouts)
		{
			if (!port.IsValid || !port.DataType.IsValid || port.DataType.IsGeneric || port.DataType.ArrayRank > 2)
				return;
			if (previewType == PreviewType.Unspecified)
			{
				previewType = FindPortPreviewType(port);
				if (previewType == PreviewType.Unspecified)
					return;
			}
			PreviewLayout layout = layouts.Find(l => l.PreviewType == previewType);
			if (layout == null)
			{
				layout = new PreviewLayout(previewType, 0);
				layouts.Add(layout);
			}
			layout.Add(port);
		}
		private void AddPortToLayouts(Program.Port port, List<PreviewLayout> layouts)
		{
			AddPortToLayouts(port, PreviewType.Unspecified, layouts);
		}
		private void AddPredefinedFilterToLayouts(Program.FilterInstance instance, string info, List<PreviewLayout> layouts)
		{
			// Tags starting with @ set the preview type for the port names that follow; unknown
			// tags and @default fall back to automatic detection. Example: "@image Out @text A B"
			// puts Out in the Image layout and A and B in the Text layout; names with no matching
			// port are skipped.
			var parameters = info.Split(LayoutInfoDelimiters, StringSplitOptions.RemoveEmptyEntries);
			if (parameters.Length == 0)
				return;
			var currentPreview = PreviewType.Unspecified;
			foreach (var parameter in parameters)
			{
				if (parameter.StartsWith("@"))
				{
					switch (parameter.ToLower(CultureInfo.InvariantCulture))
					{
						case "@image": currentPreview = PreviewType.Image; break;
						case "@auximage": currentPreview = PreviewType.AuxImage; break;
						case "@3d": currentPreview = PreviewType.Primitive3D; break;
						case "@text": currentPreview = PreviewType.Text; break;
						case "@histogram": currentPreview = PreviewType.Histogram; break;
						case "@profile": currentPreview = PreviewType.Profile; break;
						case "@hex": currentPreview = PreviewType.HexView; break;
						case "@default":
						default: currentPreview = PreviewType.Unspecified; break;
					}
					continue;
				}
				var port = instance.FindPort(parameter);
				if (port != null)
					AddPortToLayouts(port, currentPreview, layouts);
			}
		}
		/// <summary>
		/// A native filter with AutoPreviewInfo uses only that specification. A filter named
		/// Draw... with exactly one output that is an image shows that output as Image and its
		/// first image input as AuxImage, and nothing else. All other filters go through the
		/// heuristic below.
		/// </summary>
		private void AddInstanceToLayouts(Program.FilterInstance instance, List<PreviewLayout> layouts)
		{
			var native = instance.FilterType as Repository.NativeFilterRepoItem;
			if (native != null && !string.IsNullOrEmpty(native.AutoPreviewInfo))
				AddPredefinedFilterToLayouts(instance, native.AutoPreviewInfo, layouts);
			else
			{
				if (instance.FilterType.Name.StartsWith("Draw"))
				{
					if (instance.Outputs.Count == 1 && IsImagePort(instance.Outputs[0]))
					{
						AddPortToLayouts(instance.Outputs[0], PreviewType.Image, layouts);
						var source = instance.Inputs.FirstOrDefault(
							inp => IsImagePort(inp));
						if (source != null)
							AddPortToLayouts(source, PreviewType.AuxImage, layouts);
						return;
					}
				}
				List<Program.FilterInstanceInput> inputs;
				List<Program.OutputPort> outputs;
				GetInstancePreviewablePorts(instance, out inputs, out outputs);
				// add images
				bool hasImageInput = false, hasImageOutput = false, hasRegionOutput = false;
				bool imageOutput;
				if (inputs.Count > 0 && IsImagePort(inputs[0]))
					hasImageInput = true;
				if (outputs.Count > 0 && !outputs[0].IsDiagnostic)
				{
					if (IsImagePort(outputs[0]))
						hasImageOutput = true;
					else if (IsRegionPort(outputs[0]))
						hasRegionOutput = true;
				}
				// An image output, or a region output when the first input is not an image,
				// becomes the primary image; otherwise an image first input does. The chosen port
				// is removed from its list so the loops below do not add it again.
				imageOutput = hasImageOutput | (!hasImageInput & hasRegionOutput);
				if (imageOutput)
				{
					AddPortToLayouts(outputs[0], PreviewType.Image, layouts);
					outputs.RemoveAt(0);
				}
				else if (hasImageInput)
				{
					AddPortToLayouts(inputs[0], PreviewType.Image, layouts);
					inputs.RemoveAt(0);
				}
				// add other primitive ports
				foreach (var input in inputs)
				{
					PreviewType portType = FindPortPreviewType(input);
					switch (portType)
					{
						case PreviewType.Unspecified:
						case PreviewType.Text:
							break;
						default:
							if (portType == PreviewType.Image && imageOutput)
								portType = PreviewType.AuxImage;
							AddPortToLayouts(input, portType, layouts);
							break;
					}
				}
				foreach (var output in outputs)
				{
					PreviewType portType = FindPortPreviewType(output);
					if (portType == PreviewType.Unspecified)
						continue;
					// A region output detected as Image is shown as AuxImage when an image output
					// is already the primary image.
					if (portType == PreviewType.Image && hasImageOutput && IsRegionPort(output))
						portType = PreviewType.AuxImage;
					AddPortToLayouts(output, portType, layouts);
				}
			}
		}

		#endregion
		#region Layouts Post-Processing

		/// <summary>
		/// Walks upstream breadth first: starting from the filters that own the ports, each
		/// filter's inputs are scanned and connected source filters are appended to the list, so
		/// they are visited later and the Contains check stops revisits. Returns the first image
		/// input, or in region mode the first connected region input whose property name does not
		/// end with Roi.
		/// </summary>
		private Program.Port FindImageFromInstances(IEnumerable<Program.Port> ports, bool findRegion)
		{
			// build a filter list from ports
			var instances = new List<Program.FilterInstance>();
			foreach (var port in ports)
			{
				var filterPort = port as Program.IFilterInstancePort;
				if (filterPort != null && !instances.Contains(filterPort.ParentFilter))
					instances.Add(filterPort.ParentFilter);
			}
			for (int i = 0; i < instances.Count; ++i)
			{
				foreach (Program.FilterInstanceInput input in instances[i].Inputs)
				{
					if (findRegion)
					{
						if (input.IsConnected && IsRegionPort(input) && !input.PropertyBaseName.EndsWith("Roi"))
							return input;
					}
					else
					{
						if (IsImagePort(input))
							return input;
					}
					if (input.IsConnected)
					{
						Program.FilterInstanceOutput outputPort = input.Connection.SourcePort as Program.FilterInstanceOutput;
						if (outputPort != null && !instances.Contains(outputPort.ParentFilter))
							instances.Add(outputPort.ParentFilter);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the first variant input of the requested kind, or null when the variant is null
		/// or has none.
		/// </summary>
		private Program.Port FindImageFromMacroInputs(Program.MacrofilterVariant variant, bool findRegion)
		{
			if (variant == null)
				return null;
			foreach (Program.MacrofilterVariantInput input in variant.Inputs)
			{
				if (findRegion)
				{
					if (!IsRegionPort(input))
						continue;
					return input;
				}
				else
				{
					if (IsImagePort(input))
						return input;
				}
			}
			return null;
		}
		private Program.Port FindImageForPrimitives(IEnumerable<Program.Port> ports, bool findRegion)
		{
			// When only macro outputs are selected, the variant's inputs are searched before the
			// upstream filters; otherwise the order is reversed.
			if (selectedBlocks == SelectionBlocks.MacroOutputs && selectedInstances.Count == 0)
				return FindImageFromMacroInputs(selectedVariant, findRegion) ??
				       FindImageFromInstances(ports, findRegion);
			return FindImageFromInstances(ports, findRegion) ??
			       FindImageFromMacroInputs(selectedVariant, findRegion);
		}
		private static void Swap<T>(ref T a, ref T b)
		{
			T c = a;
			a = b;
			b = c;
		}
		/// <summary>
		/// Among ports with Main image support, one is kept as primary: the first found, replaced
		/// by a later one when the current is diagnostic and the new one is not, or when the new
		/// one is an image and the current is not. Swap leaves the losing port and its order in
		/// port and priority, and it gets its own AdditionalImage layout with priority PreviewType
		/// * 100 + order; for example the third such port in a layout of type value N gets N * 100
		/// + 2.
		/// </summary>
		private void ProcessImageLayout(PreviewLayout layout, List<PreviewLayout> layouts)
		{
			// extract port with the highest image support level
			if (layout == null || layout.IsEmpty)
				return;
			Program.Port imagePort = null;
			int portPriority = 0;
			int priority;
			int ixPort = 0, ixPriority = 0;
			while (ixPort < layout.Ports.Count)
			{
				Program.Port port = layout.Ports[ixPort];
				if (ImageView.GetPortSupportLevel(port) == PortSupportType.Main)
				{
					priority = ixPriority++;
					if (imagePort == null ||
					    (imagePort.IsDiagnostic && !port.IsDiagnostic) ||
					    (!IsImagePort(imagePort) && IsImagePort(port)))
					{
						Swap(ref imagePort, ref port);
						Swap(ref portPriority, ref priority);
					}
					if (port != null)
					{
						PreviewLayout newLayout = new PreviewLayout(PreviewType.AdditionalImage,
						                                            (int) layout.PreviewType*100 + priority);
						newLayout.Add(port);
						layouts.Add(newLayout);
					}
					// The index is not advanced because the next port has moved into this slot.
					layout.Ports.RemoveAt(ixPort);
				}
				else
					++ixPort;
			}
			// if no image port is found, search an image in input images, used for primitive support
			if (imagePort == null)
			{
				imagePort = FindImageForPrimitives(layout.Ports, false);
				// The region fallback runs only when the layout holds no region port of its own.
				if (imagePort == null && !layout.Ports.Any(p => IsRegionPort(p)))
					imagePort = FindImageForPrimitives(layout.Ports, true);
			}
			// sort value, graphics and other diagnostic ports
			SortImageLayoutPrimitives(layout.Ports);
			// extract text ports to a separate layout
			PreviewLayout textLayout = null;
			// Text-compatible ports are copied into the shared AdditionalPrimitiveText layout and
			// also stay in this layout.
			foreach (Program.Port port in layout.Ports)
			{
				if (IsTextViewCompatibleType(port.DataType.GetCoreType().ToGarmetraType()))
				{
					if (textLayout == null)
					{
						textLayout = layouts.Find(l => l.PreviewType == PreviewType.AdditionalPrimitiveText);
						if (textLayout == null)
						{
							textLayout = new PreviewLayout(PreviewType.AdditionalPrimitiveText, 0);
							layouts.Add(textLayout);
						}
					}
					textLayout.Add(port);
				}
			}
			// insert primary port into topmost position
			if (imagePort != null)
				layout.Ports.Insert(0, imagePort);
		}

		/// <summary>
		/// A connected input with a valid connection uses its type as expanded by the connection
		/// mode, which can differ from the declared type; every other port uses its declared type.
		/// </summary>
		private PinDataType GetEffectiveDataType(Program.Port port)
		{
			Program.InputPort inputPort = port as Program.InputPort;
			if (inputPort != null && inputPort.IsConnected && inputPort.Connection.IsValid)
				return Program.ConnectionMode.ExpandDataType(inputPort.DataType, inputPort.Connection.Mode);
			return port.DataType;
		}
		/// <summary>
		/// Splits ports by effective array rank: rank 1 into a vector layout with priority 1, rank
		/// 2 into a matrix layout with priority 2, and anything above rank 2 is dropped. When no
		/// scalar port remains, the vectors, or else the matrices, are moved back so this layout is
		/// not left empty.
		/// </summary>
		private void ProcessTextLayout(PreviewLayout layout, List<PreviewLayout> layouts)
		{
			// extract matrices and vectors to separate layouts
			if (layout == null || layout.IsEmpty)
				return;
			PreviewLayout vectorLayout = null, matrixLayout = null;
			int i = 0;
			while (i < layout.Ports.Count)
			{
				PinDataType portType = GetEffectiveDataType(layout.Ports[i]);
				if (portType.ArrayRank > 2)
				{
					layout.Ports.RemoveAt(i);
					continue;
				}
				if (portType.ArrayRank == 2)
				{
					if (matrixLayout == null)
						matrixLayout = new PreviewLayout((PreviewType) ((layout.PreviewType == PreviewType.Text) ? 101 : 106), 2);
					matrixLayout.Ports.Add(layout.Ports[i]);
					layout.Ports.RemoveAt(i);
					continue;
				}
				if (portType.ArrayRank == 1)
				{
					if (vectorLayout == null)
						vectorLayout = new PreviewLayout((PreviewType) ((layout.PreviewType == PreviewType.Text) ? 101 : 106), 1);
					vectorLayout.Ports.Add(layout.Ports[i]);
					layout.Ports.RemoveAt(i);
					continue;
				}
				++i;
			}
			if (layout.Ports.Count == 0)
			{
				if (vectorLayout != null)
				{
					layout.Ports.AddRange(vectorLayout.Ports);
					vectorLayout = null;
				}
				else if (matrixLayout != null)
				{
					layout.Ports.AddRange(matrixLayout.Ports);
					matrixLayout = null;
				}
			}
			if (vectorLayout != null)
				layouts.Add(vectorLayout);
			if (matrixLayout != null)
				layouts.Add(matrixLayout);
		}
		/// <summary>
		/// The first port whose own detected type equals the layout's type is primary; each later
		/// matching port, when it or the primary is an array, is removed and, for Profile and
		/// Histogram, moved to its own array layout whose priority is its index. Ports of another
		/// detected type stay where they are.
		/// </summary>
		private void ProcessChartLayout(PreviewLayout layout, List<PreviewLayout> layouts)
		{
			Program.Port primaryPort = null;
			for (int i = 0; i < layout.Ports.Count; ++i)
			{
				Program.Port port = layout.Ports[i];
				if (layout.PreviewType != FindPortPreviewType(port))
					continue;
				if (primaryPort == null)
					primaryPort = port;
				else if (port.DataType.IsArray || primaryPort.DataType.IsArray)
				{
					PreviewType newSinglePreviewType;
					switch (layout.PreviewType)
					{
						case PreviewType.Profile:
							newSinglePreviewType = PreviewType.AdditionalProfileArray;
							break;
						case PreviewType.Histogram:
							newSinglePreviewType = PreviewType.AdditionalHistogramArray;
							break;
						default:
							newSinglePreviewType = PreviewType.Unspecified;
							break;
					}
					if (newSinglePreviewType != PreviewType.Unspecified)
					{
						var newLayout = new PreviewLayout(newSinglePreviewType, i);
						newLayout.Add(port);
						layouts.Add(newLayout);
					}
					// i-- keeps the loop on the port that shifts into the removed slot.
					layout.Ports.RemoveAt(i--);
				}
			}
		}

		#endregion

		/// <summary>
		/// Returns after clearing layouts when the selection is empty. Ports are collected in the
		/// order macro inputs, start registers, filter instances, end registers, macro outputs,
		/// which sets their order inside each layout.
		/// </summary>
		protected override void CreatePreviewLayouts()
		{
			if (selectedVariant == null || (selectedInstances.Count == 0 && selectedBlocks == SelectionBlocks.None))
			{
				ClearLayouts();
				return;
			}
			List<PreviewLayout> newLayouts = new List<PreviewLayout>();
			// An Image layout is always added first and is the only empty layout kept by the
			// RemoveAll below.
			newLayouts.Add(new PreviewLayout(PreviewType.Image, 0));
			// build layouts based on ports and filters
			if ((selectedBlocks & SelectionBlocks.MacroInputs) != 0)
			{
				foreach (Program.MacrofilterVariantInput input in selectedVariant.Inputs)
					AddPortToLayouts(input, newLayouts);
				foreach (Program.MacrofilterVariantStartPortProperty startPort in selectedVariant.StartPortProperties)
				{
					if (startPort.Parent.BasePort is Program.MacrofilterInput)
						AddPortToLayouts(startPort, newLayouts);
				}
			}
			if ((selectedBlocks & SelectionBlocks.StartRegisters) != 0)
			{
				foreach (Program.RegisterVariantStartPort startPort in selectedVariant.RegisterStartPorts)
					AddPortToLayouts(startPort, newLayouts);
				foreach (Program.MacrofilterVariantStartPortProperty startPort in selectedVariant.StartPortProperties)
				{
					if (startPort.Parent.BasePort is Program.RegisterVariantableStartPort)
						AddPortToLayouts(startPort, newLayouts);
				}
			}
			foreach (Program.FilterInstance instance in selectedInstances)
				AddInstanceToLayouts(instance, newLayouts);
			if ((selectedBlocks & SelectionBlocks.EndRegisters) != 0)
			{
				foreach (Program.RegisterVariantEndPort endPort in selectedVariant.RegisterEndPorts)
					AddPortToLayouts(endPort, newLayouts);
				foreach (Program.MacrofilterVariantEndPortProperty endPort in selectedVariant.EndPortProperties)
				{
					if (endPort.BaseVariantPort is Program.RegisterVariantEndPort)
						AddPortToLayouts(endPort, newLayouts);
				}
			}
			if ((selectedBlocks & SelectionBlocks.MacroOutputs) != 0)
			{
				foreach (Program.MacrofilterVariantOutput output in selectedVariant.Outputs)
					AddPortToLayouts(output, newLayouts);
				foreach (Program.MacrofilterVariantEndPortProperty endPort in selectedVariant.EndPortProperties)
				{
					if (endPort.BaseVariantPort is Program.MacrofilterVariantOutput)
						AddPortToLayouts(endPort, newLayouts);
				}
			}
			// remove duplicates and other invalid ports
			for (int i = 0; i < newLayouts.Count; ++i)
			{
				PreviewLayout layout = newLayouts[i];
				if (layout == null || layout.IsEmpty)
					continue;
				RemoveRedundantPorts(layout.Ports);
				switch (layout.PreviewType)
				{
					case PreviewType.Primitive3D:
						break;
					case PreviewType.Image:
					case PreviewType.AuxImage:
						ProcessImageLayout(layout, newLayouts);
						break;
					case PreviewType.Text:
					case PreviewType.AdditionalPrimitiveText:
						ProcessTextLayout(layout, newLayouts);
						break;
					case PreviewType.Profile:
					case PreviewType.Histogram:
						ProcessChartLayout(layout, newLayouts);
						break;
				}
			}
			// remove empty layouts and sort them
			newLayouts.RemoveAll(layout => layout == null ||
			                               layout.PreviewType == PreviewType.Unspecified ||
			                               (layout.IsEmpty && layout.PreviewType != PreviewType.Image));
			// List.Sort is not stable, so layouts with equal Priority may end up in any relative
			// order.
			newLayouts.Sort((a, b) => a.Priority.CompareTo(b.Priority));
			// Every layout is bound to the selected macrofilter instance unless it is missing or a
			// ghost.
			if (selectedMacrofilterInstance != null && !selectedMacrofilterInstance.IsGhostInstance)
			{
				foreach (PreviewLayout layout in newLayouts)
					layout.SetMacrofilterInstance(selectedMacrofilterInstance);
			}
			SetNewLayouts(newLayouts);
		}

		#endregion
	}
}

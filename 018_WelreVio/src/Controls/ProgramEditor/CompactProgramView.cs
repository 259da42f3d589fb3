/*
 * Builds and maintains the compact block view of one macrofilter variant: it creates blocks for
 * the variant's IO regions and section instances, then turns each output connector into a bunch of
 * connection lines, using labeled portals instead of lines for some labeled connections. It maps
 * model elements to view elements and back, which selection, highlighting, comment editing and
 * reconnection all depend on. The array sync manager is created in the constructor and passed into
 * every block created here. PopulateElements must build the block structure before the connection
 * lines, because line building searches the regions already placed in the element list.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Controls.ProgramEditor.Layout;
using WelreVio.Program;
using WelreVio.Repository;

#endregion // Using Directives

namespace WelreVio.Controls.ProgramEditor {
	internal partial class CompactProgramView : ProgramViewBase, IConnectionRenderer {
		#region Dependency Properties

		/// <summary>
		/// Created once in the constructor, handed to every block built by this view, and switched
		/// to the shown variant whenever the view source changes.
		/// </summary>
		private ArraySyncVisualizationManager arraySyncManager;
		public ArraySyncVisualizationManager ArraySyncManager {
			get { return arraySyncManager; }
		}

		#endregion // Dependency Properties


		/// <summary>
		/// Recomputes the Highlighted flag of every inner connection of each region's leading
		/// MacrofilterIOBlock, using the macrofilter input/output ports currently selected.
		/// </summary>
		protected override void SelectionService_Changed(object sender, EventArgs e) {
			base.SelectionService_Changed(sender, e);

			// Inner connections of MacrofilterIOBlock are highlighted if port in outer connection is highlighted
			List<Port> selectedPorts = SelectionService.SelectedElements
				.Where(element => element.Type == ProgramElementType.MacrofilterInputs || element.Type == ProgramElementType.MacrofilterOutputs)
				.Select(element => element.Port).ToList();
			// Only the first block of each region is examined, and only when it is a
			// MacrofilterIOBlock.
			foreach (var innerConnection in Elements.OfType<Region>().Select(region => region.Blocks.FirstOrDefault()).OfType<MacrofilterIOBlock>().SelectMany(mio => mio.InnerConnections)) {
				// Reset first so that deselecting a port clears a highlight set by an earlier
				// selection change.
				innerConnection.Highlighted = false;
				// A connection whose source or destination port is itself selected is highlighted.
				if (innerConnection.SourceConnector != null && selectedPorts.Contains(innerConnection.SourceConnector.Port) || innerConnection.DestinationConnector != null && selectedPorts.Contains(innerConnection.DestinationConnector.Port)) {
					innerConnection.Highlighted = true;
				}
				// When the destination is a block input, its port is read as a
				// MacrofilterVariantOutput, and the connection is highlighted if that output's
				// default source input variant is selected.
				if (innerConnection.DestinationConnector is BlockInputConnector && selectedPorts.Contains((innerConnection.DestinationConnector.Port as MacrofilterVariantOutput).DefaultSourceInputVariant)) {
					innerConnection.Highlighted = true;
				}
				// A dangling connection (no destination) from a block output is highlighted when
				// any selected variant output names that output's port as its default source input
				// variant.
				if (innerConnection.DestinationConnector == null && innerConnection.SourceConnector is BlockOutputConnector &&
				    selectedPorts.OfType<MacrofilterVariantOutput>()
					    .Any(output => output.DefaultSourceInputVariant == innerConnection.SourceConnector.Port)) {
					innerConnection.Highlighted = true;
				}
			}
		}

		#region IProgramView Members

		/// <summary>
		/// Expression and comment blocks get their own layout managers; every other block type,
		/// including IO and access blocks, uses the compact layout.
		/// </summary>
		protected override IBlockLayoutManager CreateBlockLayoutManager<T>() {
			if (typeof (T) == typeof (ExpressionBlock)) {
				return new ExpressionBlockLayoutManager(Canvas);
			}
			if (typeof (T) == typeof (CommentBlock)) {
				return new CommentBlockLayoutManager(Canvas);
			}
			return new CompactBlockLayoutManager(Canvas);
		}

		protected override IViewLayoutManager CreateLayoutManager() {
			return new BlocksViewLayoutManager(Canvas, null, this);
		}

		protected override IPortVisualizer CreatePortVisualizer() {
			return new LabelledPortVisualizer(Canvas);
		}

		/// <summary>
		/// The sync manager is switched to the new variant before the base handling runs, so
		/// anything that handling does afterward already sees the new variant's state.
		/// </summary>
		protected override void OnViewSourceChanged() {
			arraySyncManager.SetVariant(ViewSource.MacrofilterVariant, false);
			base.OnViewSourceChanged();
		}

		/// <summary>
		/// Each of the four IO getters yields exactly one MacrofilterIOBlock for the current
		/// variant; they differ only in the block type (Inputs, Outputs, PrevRegisters,
		/// NextRegisters).
		/// </summary>
		protected override IEnumerable<IBlock> GetInputBlocks() {
			yield return new MacrofilterIOBlock(this, GetBlockLayoutManager<MacrofilterIOBlock>(), arraySyncManager, ViewSource.MacrofilterVariant, MacrofilterBlockType.Inputs);
		}

		protected override IEnumerable<IBlock> GetOutputBlocks() {
			yield return new MacrofilterIOBlock(this, GetBlockLayoutManager<MacrofilterIOBlock>(), arraySyncManager, ViewSource.MacrofilterVariant, MacrofilterBlockType.Outputs);
		}

		protected override IEnumerable<IBlock> GetRegisterInputBlocks() {
			yield return new MacrofilterIOBlock(this, GetBlockLayoutManager<MacrofilterIOBlock>(), arraySyncManager, ViewSource.MacrofilterVariant, MacrofilterBlockType.PrevRegisters);
		}

		protected override IEnumerable<IBlock> GetRegisterOutputBlocks() {
			yield return new MacrofilterIOBlock(this, GetBlockLayoutManager<MacrofilterIOBlock>(), arraySyncManager, ViewSource.MacrofilterVariant, MacrofilterBlockType.NextRegisters);
		}

		/// <summary>
		/// Produces floating connectors for the given blocks: one external connector per global
		/// parameter read in this variant, and one hub per filter output that feeds external input
		/// ports.
		/// </summary>
		protected override IEnumerable<FicheConnector> GetFicheConnectors(IEnumerable<IBlock> blocks) {
			// Keeps hideable ports that are connected, not hidden and not internal; a null port
			// passes the filters but then matches neither branch below, so it yields nothing.
			foreach (IHideablePort port in blocks
				.SelectMany(block => block.Connectors)
				.Select(connector => connector.Port)
				.OfType<IHideablePort>()
				.Where(p => p == null || (p.IsConnected && !p.IsHidden))
				.Where(p => p == null || !p.IsInternal)) {
				InputPort inputPort = port as InputPort;
				if (inputPort != null) {
					GlobalParameterBase source = inputPort.Connection.SourcePort as GlobalParameterBase;
					// Worked case: if a parameter is read by instances at indices 3 and 1 of this
					// variant, only the input on instance 1 gets the connector; destinations that
					// are not filter instance inputs sort last via int.MaxValue, and readers in
					// other macrofilters or other variants are ignored.
					if (source != null) {
						//If the connector is the first one of a parameter being read in this variant, display an external input
						if (source.Connections
							.Select(c => c.DestinationPort)
							.Where(dp => dp.ParentMacro == ViewSource.Macrofilter)
							.Where(dp => !PortHelpers.IsParentVariantApplicable(dp) || dp.ParentMacroVariant == ViewSource.MacrofilterVariant)
							.OrderBy(dp => (dp as FilterInstanceInput)?.ParentFilter.FindInstanceIndex() ?? int.MaxValue)
							.FirstOrDefault() == inputPort) {
							// Link parameters are shown with a link connector; any other global
							// parameter uses a plain external output connector.
							LinkParameterPort linkParameterPort = source as LinkParameterPort;
							if (linkParameterPort != null) {
								yield return new LinkPortConnector(linkParameterPort, this);
							} else {
								yield return new ExternalOutputConnector(source, this);
							}
						}
					}
				}
				FilterInstanceOutput output = port as FilterInstanceOutput;
				if (output != null) {
					// A single hub is yielded per output no matter how many external input ports
					// it feeds.
					if (output.Connections.Select(c => c.DestinationPort).OfType<ExternalInputPort>().Any()) {
						//All input connectors into FilterInstanceOutput are mapped into a single ExternalInputsHub
						yield return new ExternalInputsHub(this, output);
					}
				}
			}
		}

		/// <summary>
		/// One block per instance, in section order, with the block class picked by filter kind;
		/// any kind not listed falls back to InstanceBlock.
		/// </summary>
		protected override IEnumerable<IBlock> GetSectionBlocks(MacrofilterVariantSection section) {
			foreach (FilterInstance instance in section.Instances) {
				switch (instance.FilterType.FilterKind) {
					case FilterKind.ExpressionsFilter:
						yield return new ExpressionBlock(this, GetBlockLayoutManager<ExpressionBlock>(), arraySyncManager, instance);
						break;
					case FilterKind.CommentBlock:
						yield return new CommentBlock(this, GetBlockLayoutManager<CommentBlock>(), arraySyncManager, instance);
						break;
					case FilterKind.ParameterAccessBlock:
						yield return new GlobalParameterAccessBlock(this, GetBlockLayoutManager<GlobalParameterAccessBlock>(), arraySyncManager, instance);
						break;
					case FilterKind.QueueAccessBlock:
						yield return new QueueAccessBlock(this, GetBlockLayoutManager<QueueAccessBlock>(), arraySyncManager, instance);
						break;
					default:
						yield return new InstanceBlock(this, GetBlockLayoutManager<InstanceBlock>(), arraySyncManager, instance);
						break;
				}
			}
		}

		/// <summary>
		/// Draws a labeled connection as a portal beside the destination instead of a line across
		/// the view: the portal gets the label text and label color, its own bunch holding one
		/// PortalConnection, and is registered as a fiche connector of the destination's region.
		/// The destination port must be an InputPort.
		/// </summary>
		private void CreatePortalConnection(IList<IProgramViewElement> elements, BlockOutputConnector source, BlockInputConnector destination, ILabelablePort labelablePort) {
			if (labelablePort == null) {
				throw new ArgumentNullException("ILabelablePort");
			}
			if (!labelablePort.HasLabel) {
				throw new InvalidOperationException("Cannot create an end portal for connection from unlabelled output.");
			}
			LabeledConnectionPortal endPortal = new LabeledConnectionPortal(this, destination, labelablePort.DataSourceLabel, DataSourceColorProvider.GetLabelColor(labelablePort), source);
			endPortal.Connection = new ConnectionLines.PortalConnection(((destination.Port as InputPort).Connection), endPortal.ConnectionLinesBunch, endPortal, destination, source);
			endPortal.ConnectionLinesBunch.AddConectionLine(endPortal.Connection);
			elements.Add(endPortal.ConnectionLinesBunch);
			destination.ParentContainer.ParentRegion.AddFicheConnector(endPortal);
		}

		/// <summary>
		/// Sort key for connectors. A block connector yields block index * 1000000 + its position
		/// among the block's connectors, e.g. connector 2 of block 4 gives 4000002; ordering stays
		/// consistent while blocks have fewer than 1000000 connectors.
		/// </summary>
		private int GetConnectorId(IPortConnector connector) {
			BlockPortConnector blockConnector = connector as BlockPortConnector;
			if (blockConnector != null) {
				var parentContainer = blockConnector.ParentContainer;
				return (parentContainer.FindBlockIndex() * 1000000) + parentContainer.Connectors.ToList().IndexOf(blockConnector);
			}
			{
				// Other connectors resolve recursively to a block connector: a portal uses its
				// source connector, an input connector uses the source of its line, and an output
				// connector uses the smallest id among its destinations. Anything else returns 0.
				LabeledConnectionPortal labeledConnector = connector as LabeledConnectionPortal;
				if (labeledConnector != null) {
					//Labeled connector assumes that HotPoint is same as HotPoint of incoming connector
					return GetConnectorId(labeledConnector.SourceConnector);
				}
				IInputConnector inConnector = connector as IInputConnector;
				if (inConnector != null) {
					return GetConnectorId(inConnector.ConnectionLine.SourcePortConnector);
				}
				IOutputConnector outConnector = connector as IOutputConnector;
				if (outConnector != null) {
					return outConnector.ConnectionLinesBunch.ConnectionLines.Min(c => GetConnectorId(c.DestinationPortConnector));
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns null when the source connector is not connected or ends up with no lines.
		/// Otherwise it collects every connected block input whose connection comes from this
		/// source, in descending connector id order.
		/// </summary>
		private ConnectionLines.ConnectionLinesBunch CreateConnectionLineBunch(IList<IProgramViewElement> elements, IOutputConnector sourcePortConnector) {
			if (!sourcePortConnector.IsConnected) {
				return null;
			}
			ConnectionLines.ConnectionLinesBunch connectionLinesBunch = new ConnectionLines.ConnectionLinesBunch(this);
			var inputConnectors = (from region in elements.OfType<Region>()
									from block in region.Blocks.OfType<Block>()
									from c in block.Connectors.OfType<BlockInputConnector>()
								 where c.IsConnected && c.Port is InputPort && sourcePortConnector.Contains((c.Port as InputPort).Connection.SourcePort)
								 orderby GetConnectorId(c) descending
								 select c);

			// Z index rises by one per drawn line, so the first input in the ordering (highest id,
			// later block) gets 1 and each earlier one gets a higher value.
			int connectionLineZIndex = 1;
			foreach (var inputConnector in inputConnectors) {
				InputPort inputPort = inputConnector.Port as InputPort;
				FilterInstanceInput port = inputPort as FilterInstanceInput;
				ILabelablePort sourcePort = inputPort.Connection.SourcePort.GetLabelSource();
				// A portal is only considered when the source is a block output and the
				// destination sits in an initialize section or has a parent macro variant.
				if (sourcePortConnector is BlockOutputConnector &&
					//Determines whether we connect a filter with an external filter - it creates a labeled sink connector
					(port?.ParentSection.IsInitialize == true || inputPort.ParentMacroVariant != null)) { // MV-58335 - Initial port drawn as Arrow instead of Portal during Cut & Paste.
					// Initial sections are uninitialized but the user can connect them with a Label option,
					// they exist even between different macro variants to enable Cut & Paste
					//SIC!!!  During update propagation label to output is assigned just after all inputs are connected,
					//        so after restoring connections to filters inside macrofilter MacrofilterXXXOut has a label,
					//        but between filters inside the macrofilter there are connections with IsUsingLabel = false.
					//This hack below fixes this problem - if there is a source with label, it creates a labeled sink connector.
					if (inputPort.Connection.IsUsingLabel && sourcePort != null && sourcePort.HasLabel && sourcePortConnector is BlockOutputConnector) {
						// The portal replaces the line entirely, so no ConnectionLine is added and
						// the z index is not advanced.
						CreatePortalConnection(elements, (BlockOutputConnector)sourcePortConnector, inputConnector, sourcePort);
						continue;
					}
				}
				// All hot segments of one line share the same z index.
				ConnectionLine connectionLine = new ConnectionLine(inputPort.Connection, connectionLinesBunch, sourcePortConnector, inputConnector);
				foreach (var hotElement in connectionLine.Segments.OfType<IHotElement>()) {
					hotElement.ZIndex = connectionLineZIndex;
				}
				connectionLinesBunch.AddConectionLine(connectionLine);
				connectionLineZIndex++;
			}

			// The hub is found among the regions' elements by the source of its first input, so
			// hubs must already be present in elements; each hub input becomes its own line ending
			// at the hub.
			if (sourcePortConnector.Port is FilterInstanceOutput) {
				// Connections from outputs of FilterInstances (but not variant outputs of FilterInstance) are drawn
				// between the output and the MacrofilterIOBlock (with ExternalInputBlock between them)
				var hub = elements.OfType<Region>().SelectMany(region => region.Elements).OfType<ExternalInputsHub>()
												.FirstOrDefault(h => h.Inputs.First().Connection.SourcePort == sourcePortConnector.Port);
				if (hub != null) {
					foreach (ExternalInputPort inputPort in hub.Inputs) {
						connectionLinesBunch.AddConectionLine(new ConnectionLines.ConnectionLine(inputPort.Connection, connectionLinesBunch, sourcePortConnector, hub));
					}
				}
			}
			// A bunch that received only portals, or nothing at all, is discarded.
			if (!connectionLinesBunch.ConnectionLines.Any()) {
				return null;
			}

			return connectionLinesBunch;
		}

		/// <summary>
		/// Sources are all block output connectors plus external output connectors found in the
		/// regions.
		/// </summary>
		private void PopulateConnectionLines(IList<IProgramViewElement> elements) {
			foreach (IOutputConnector portConnector in elements.OfType<Region>().SelectMany(region => region.Blocks).OfType<Block>().SelectMany(b => b.Connectors).OfType<BlockOutputConnector>().Cast<IOutputConnector>()
														.Concat(elements.OfType<Region>().SelectMany(region => region.Elements).OfType<ExternalOutputConnector>()).ToList()) {
				// The source list is materialized with ToList before the loop because bunches are
				// added to elements inside it, and modifying a list while enumerating it directly
				// would throw.
				ConnectionLines.ConnectionLinesBunch bunch = CreateConnectionLineBunch(elements, portConnector);
				if (bunch != null) {
					elements.Add(bunch);
				}
			}
		}

		/// <summary>
		/// Order matters: connection lines are located through the regions and blocks that
		/// PopulateBlockStructure has added.
		/// </summary>
		protected override void PopulateElements(IList<IProgramViewElement> elements) {
			PopulateBlockStructure(elements);
			PopulateConnectionLines(elements);
		}

		/// <summary>
		/// Resolves a model element to its view element; the base lookup is tried first and the
		/// type-specific search below runs only when that finds nothing. Each case returns the
		/// first match or null.
		/// </summary>
		public override IProgramViewElement GetViewElement(ModelElementHost programElement) {
			IProgramViewElement result;
			if ((result = base.GetViewElement(programElement)) != default(IProgramViewElement)) {
				return result;
			}
			switch (programElement.Type) {
				case ProgramElementType.FilterInstance:
					return FilterInstanceBlocks.FirstOrDefault(ib => ib.FilterInstance == programElement.FilterInstance);
				case ProgramElementType.ConnectionLine:
				case ProgramElementType.ConnectionArrow:
					return Elements.OfType<ConnectionLines.ConnectionLinesBunch>().SelectMany(bunch => bunch.ConnectionLines)
						.FirstOrDefault(c => c.Connection == programElement.Connection);
				case ProgramElementType.ConnectionsRoot:
					// Matches the first bunch whose every connection belongs to the root's
					// connection set.
					return Elements.OfType<ConnectionLines.ConnectionLinesBunch>().FirstOrDefault(bunch => bunch.ConnectionLines.Select(c => c.Connection).All(c => programElement.Connections.Contains(c)));
				case ProgramElementType.FilterInstanceInput:
				case ProgramElementType.ExpressionInstanceInput:
					return (from instance in FilterInstanceBlocks
							where instance.FilterInstance == programElement.FilterInstanceInput.ParentFilter
							from ib in instance.Connectors
							select ib).FirstOrDefault(con => con.Port == programElement.Port);
				case ProgramElementType.FilterInstanceOutput:
				case ProgramElementType.ExpressionInstanceOutput:
					return (from instance in FilterInstanceBlocks
							where instance.FilterInstance == programElement.FilterInstanceOutput.ParentFilter
							from ib in instance.Connectors
							select ib).FirstOrDefault(con => con.Port == programElement.Port);
				case ProgramElementType.MacrofilterInputs:
					// Block types are flags, so a block whose type includes the wanted flag
					// matches even when it also carries others.
					return MacrofilterIOBlocks.FirstOrDefault(b => (b.BlockType & MacrofilterBlockType.Inputs) == MacrofilterBlockType.Inputs);
				case ProgramElementType.MacrofilterOutputs:
					return MacrofilterIOBlocks.FirstOrDefault(b => (b.BlockType & MacrofilterBlockType.Outputs) == MacrofilterBlockType.Outputs);
				case ProgramElementType.AcquisitionRegister:
					// Acquisition registers map to the PrevRegisters block and processing
					// registers to the NextRegisters block.
					return MacrofilterIOBlocks.FirstOrDefault(b => (b.BlockType & MacrofilterBlockType.PrevRegisters) == MacrofilterBlockType.PrevRegisters);
				case ProgramElementType.ProcessingRegister:
					return MacrofilterIOBlocks.FirstOrDefault(b => (b.BlockType & MacrofilterBlockType.NextRegisters) == MacrofilterBlockType.NextRegisters);
				case ProgramElementType.MacrofilterInput:
					var inputIO = MacrofilterIOBlocks.FirstOrDefault(b => (b.BlockType & MacrofilterBlockType.Inputs) == MacrofilterBlockType.Inputs);
					if (inputIO == null) {
						return null;
					}
					return inputIO.Connectors.FirstOrDefault(p => p.Port is MacrofilterVariantInput && ((MacrofilterVariantInput)p.Port).Parent == programElement.MacrofilterInput);
				case ProgramElementType.MacrofilterOutput:
					var outputIO = MacrofilterIOBlocks.FirstOrDefault(b => (b.BlockType & MacrofilterBlockType.Outputs) == MacrofilterBlockType.Outputs);
					if (outputIO == null) {
						return null;
					}
					return outputIO.Connectors.FirstOrDefault(p => p.Port is MacrofilterVariantOutput && ((MacrofilterVariantOutput)p.Port).Parent == programElement.MacrofilterOutput);
				case ProgramElementType.RegisterVariantStartPort:
				case ProgramElementType.MacrofilterVariantInput:
				case ProgramElementType.MacrofilterVariantStartPortProperty:
					// Here any overlap with the StartPorts (or, below, EndPorts) flags qualifies a
					// block, and its connectors are searched by port.
					return MacrofilterIOBlocks.Where(b => (b.BlockType & MacrofilterBlockType.StartPorts) != 0).SelectMany(b => b.Connectors).FirstOrDefault(p => p.Port == programElement.Port);
				case ProgramElementType.RegisterVariantEndPort:
				case ProgramElementType.MacrofilterVariantOutput:
				case ProgramElementType.MacrofilterVariantEndPortProperty:
					return MacrofilterIOBlocks.Where(b => (b.BlockType & MacrofilterBlockType.EndPorts) != 0).SelectMany(b => b.Connectors).FirstOrDefault(p => p.Port == programElement.Port);
				case ProgramElementType.HmiInput:
					return FloatingConnectors.OfType<ExternalInputsHub>().FirstOrDefault(hub => hub.Inputs.Any(input => input == programElement.HmiInput));
				case ProgramElementType.GlobalParameter:
				case ProgramElementType.LinkParameterPort:
				case ProgramElementType.HmiOutput:
					return FloatingConnectors.OfType<ExternalOutputConnector>().FirstOrDefault(connector => connector.Port == programElement.Port);
				case ProgramElementType.ParameterPortal:
					return FloatingConnectors.OfType<ExternalOutputConnector>().FirstOrDefault(connector => connector.Port == programElement.Connection.DestinationPort);
				case ProgramElementType.Port:
					return Blocks.OfType<IProgramElementsContainer>().ElementsOfType<PortConnector>().Cast<IPortConnector>().Concat(FloatingConnectors)
						.FirstOrDefault(connector => connector.Port == programElement.Port);
				case ProgramElementType.DataConnectionSource:
					return programElement.DataSource.GetOutputs().SelectMany(o => Blocks.OfType<IProgramElementsContainer>().ElementsOfType<PortConnector>().Where(c => c.Port == o)).FirstOrDefault();
				case ProgramElementType.ConnectionLabel:
					// A connection that does not use a label has no portal, so this case falls
					// through to null.
					if (programElement.Connection.IsUsingLabel) {
						return FloatingConnectors.OfType<LabeledConnectionPortal>().FirstOrDefault(portal => portal.DestinationConnector.Port == programElement.Connection.DestinationPort);
					}
					break;
				case ProgramElementType.ExternalInputs:
					// Matches the hub whose source output feeds the first external input; an empty
					// input collection gives null.
					return FloatingConnectors.OfType<ExternalInputsHub>().FirstOrDefault(hub => ((programElement.ExternalInputs.FirstOrDefault()) as InputPort)?.Connection.SourcePort == hub.SourceOutput);
			}
			return null;
		}

		/// <summary>
		/// Reverse of GetViewElement; the type tests run in this order and the first one that
		/// matches wins, with anything unmatched left to the base class.
		/// </summary>
		public override ModelElementHost GetProgramElement(IProgramViewElement viewElement, Point? location) {
			IProgramViewElement vElement = viewElement;
			if (vElement != null) {
				ConnectionArrow arrow = vElement as ConnectionArrow;
				if (arrow != null) {
					return ModelElementHost.CreateConnectionArrow(arrow.Connection);
				}
				ConnectionEdge edge = vElement as ConnectionEdge;
				if (edge != null) {
					return ModelElementHost.CreateConnectionLine(edge.Connection);
				}
				ConnectionRoot root = vElement as ConnectionRoot;
				if (root != null) {
					// A root whose line starts at a portal maps to that single connection rather
					// than to the whole set of connections from the source port.
					if (root.ParentLine.SourcePortConnector is LabeledConnectionPortal) {
						return ModelElementHost.CreateConnectionLine(root.ParentLine.Connection);
					}
					return ModelElementHost.CreateConnectionsRoot(((ConnectionRoot)viewElement).Connection.SourcePort);
				}
				ConnectionLine line = vElement as ConnectionLine;
				if (line != null) {
					return ModelElementHost.CreateConnectionLine(line.Connection);
				}
				LinkPortConnector link = vElement as LinkPortConnector;
				if (link != null) {
					return ModelElementHost.CreateLinkParameterPort(link.Port as LinkParameterPort, ViewSource.MacrofilterInstance);
				}
				LabeledConnectionPortal portal = vElement as LabeledConnectionPortal;
				if (portal != null) {
					return ModelElementHost.CreateConnectionLabel(portal.Connection.Connection, ViewSource.MacrofilterInstance);
				}
				ExternalOutputConnector output = vElement as ExternalOutputConnector;
				if (output != null) {
					return ModelElementHost.CreateGlobalParameter(output.Port as GlobalParameterBase);
				}
				ExternalInputsHub input = vElement as ExternalInputsHub;
				if (input != null) {
					return ModelElementHost.CreateExternalInputCollection(input.SourceOutput);
				}
			}
			return base.GetProgramElement(viewElement, location);
		}

		public CompactProgramView(IProgramCanvas canvas, IProgramHighlightService highlightService, IProgramSelectionService selectionService, DataSourceColorProvider dataSourceColorProvider)
			: base(canvas, highlightService, selectionService, dataSourceColorProvider) {
			arraySyncManager = new ArraySyncVisualizationManager();
		}

		/// <summary>
		/// Horizontal center of the first block's active rectangle, e.g. Left 100 and Right 300
		/// give 200; 0 when there are no blocks.
		/// </summary>
		public override int ContentSymmetryAxis {
			get {
				var block = Blocks.FirstOrDefault();
				return block == null ? 0 : (block.ActiveRect.Right + block.ActiveRect.Left) / 2;
			}
		}

		/// <summary>
		/// Only InstanceBlocks have a comment editor here; other blocks, or no view controller,
		/// leave this without effect.
		/// </summary>
		public override void EditComment(FilterInstance filterInstance) {
			if (ViewController != null) {
				InstanceBlock iBlock = FilterInstanceBlocks.FirstOrDefault(ib => ib.FilterInstance == filterInstance) as InstanceBlock;
				if (iBlock != null) {
					ViewController.ActivateHotElement(iBlock.CommentEditor, Point.Empty, HotElementActivationMethod.Programatic);
				}
			}
		}

		public override void InvalidateDefaultValue(GarmetraTypedInput input) {
		}

		/// <summary>
		/// After normal painting, each selection candidate's bounds are overlaid with a translucent
		/// (alpha 50) fill.
		/// </summary>
		public override void Paint(PaintEventArgs args) {
			base.Paint(args);

			if (SelectionCandidates.Any()) {
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(50, SystemColors.ButtonHighlight))) {
					foreach (Rectangle selectionBound in SelectionCandidates.SelectMany(candidate => candidate.SelectionBounds)) {
						args.Graphics.FillRectangle(brush, selectionBound);
					}
				}
			}
		}

		/// <summary>
		/// Builds a four-point orthogonal preview path: start hot point, a horizontal step at the
		/// start's height, a vertical run to the probe's height, then the probe itself.
		/// </summary>
		private Point[] AlignConnectionPreview(IConnectableOrigin rootConnector, Point probeLocation) {
			Point[] connectorPath = new Point[4];
			ConnectionLine connector = rootConnector as ConnectionLine;
			// While an output is being reconnected, the fixed end is the destination, so the
			// preview is anchored at the destination's hot point.
			if (connector != null && connector.State == ConnectionState.ReconnectingOutput) {
				connectorPath[0] = connector.DestinationPortConnector.HotPoint;
			} else {
				connectorPath[0] = rootConnector.GetNearestHotPoint(probeLocation);
			}
			connectorPath[3] = probeLocation;

			// Arrow length in pixels at the current editor scale, used to keep the turn clear of
			// the arrow head.
			int arrowLength = (int)ArrowRenderer.MeasureArrowLength(ArrowElement.Normal, AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorScale);
			// Worked case for a primary output at X 400, arrow length 10, probe X 300, where
			// Rescale(5) is 5: min(395, 285) = 285, then clamped to at least frame left + 2, so
			// the path turns at X 285. Other connectors mirror this to the right, clamped at frame
			// right - 2.
			if (rootConnector.ConnectorType == Program.Linq.PortConnectorType.Primary) {
				//Provider's connector
				connectorPath[1] = new Point(Math.Max(Canvas.Frame.Left + 2, Math.Min(connectorPath[0].X - (rootConnector.IsInput ? arrowLength + HighDPIHelper.Rescale(5) : HighDPIHelper.Rescale(5)), probeLocation.X - (int)(1.5f * arrowLength))), connectorPath[0].Y);
			} else {
				//Parameter access connector
				connectorPath[1] = new Point(Math.Min(Canvas.Frame.Right - 2, Math.Max(connectorPath[0].X + (rootConnector.IsInput ? arrowLength + HighDPIHelper.Rescale(5) : HighDPIHelper.Rescale(5)), probeLocation.X + (int)(1.5f * arrowLength))), connectorPath[0].Y);
			}
			connectorPath[2] = new Point(connectorPath[1].X, connectorPath[3].Y);

			return connectorPath;
		}

		/// <summary>
		/// The arrow goes on the first point for inputs and on the probe end otherwise, pointing
		/// right for primary connectors and left for others; then the path is drawn as a polyline.
		/// </summary>
		private void DrawConnection(PaintEventArgs args, IConnectableOrigin origin, Point probeLocation, Pen linePen) {
			Point[] points = AlignConnectionPreview(origin, probeLocation);
			if (points != null && points.Length > 1) {
				ArrowRenderer.DrawArrow(args, ArrowElement.Normal, (origin.ConnectorType == Program.Linq.PortConnectorType.Primary ? ConnectionLines.ArrowDirection.Right : ConnectionLines.ArrowDirection.Left), points[origin.IsInput ? 0 : points.Length - 1], linePen.Color, Canvas.Settings.ProgramEditorScale, Color.Transparent);
				args.Graphics.DrawLines(linePen, points);
			}
		}

		#endregion

		#region IConnectionRenderer Members

		/// <summary>
		/// Hides whatever is being dragged and marks its state. A single line becomes
		/// ReconnectingInput when the maker is reconnecting, otherwise ReconnectingOutput; every
		/// line of a bunch becomes ReconnectingOutput, which makes previews start from their
		/// destinations.
		/// </summary>
		public void BeginReconnection(ConnectionLines.IConnectionMaker connectionMaker) {
			IProgramViewElement viewElement = GetViewElement(connectionMaker.StartElement);
			if (viewElement is ConnectionLines.ConnectionLine) {
				((viewElement as ConnectionLines.ConnectionLine)).Visible = false;
				(viewElement as ConnectionLines.ConnectionLine).State = (connectionMaker.Reconnecting ? ConnectionLines.ConnectionState.ReconnectingInput : ConnectionLines.ConnectionState.ReconnectingOutput);
			} else if (viewElement is ConnectionLines.ConnectionLinesBunch) {
				(viewElement as ConnectionLines.ConnectionLinesBunch).Visible = false;
				foreach (ConnectionLines.ConnectionLine line in (viewElement as ConnectionLines.ConnectionLinesBunch).ConnectionLines) {
					line.State = ConnectionLines.ConnectionState.ReconnectingOutput;
				}
			}
		}

		/// <summary>
		/// Restores every line in every bunch to visible and Static, not just the ones touched by
		/// BeginReconnection.
		/// </summary>
		public void CancelReconnection(ConnectionLines.IConnectionMaker connectionMaker) {
			foreach (ConnectionLines.ConnectionLine connectionLine in Elements.OfType<ConnectionLines.ConnectionLinesBunch>().ElementsOfType<ConnectionLines.ConnectionLine>()) {
				connectionLine.Visible = true;
				connectionLine.State = ConnectionLines.ConnectionState.Static;
			}
			// When a reconnect was dropped onto nothing, the start element is reselected; a
			// connections root is reselected as its individual connection lines.
			if (!connectionMaker.StartElement.IsEmpty) {
				if (connectionMaker.EndElement.IsEmpty && connectionMaker.Reconnecting) {
					if (connectionMaker.StartElement.Type == ProgramElementType.ConnectionsRoot) {
						SelectionService.Select(connectionMaker.StartElement.Connections.Select(c => ModelElementHost.CreateConnectionLine(c)));
					} else {
						SelectionService.Select(connectionMaker.StartElement);
					}
				}
			}
		}

		/// <summary>
		/// The preview pen is green for a valid connection and red otherwise, 2 pixels wide before
		/// DPI rescaling.
		/// </summary>
		public void DrawConnection(PaintEventArgs paintArgs, ConnectionLines.IConnectionMaker connectionMaker) {
			using (Pen linePen = new Pen((connectionMaker.IsValid ? Color.Green : Color.Red), HighDPIHelper.Rescale(2))) {
				IProgramViewElement element = GetViewElement(connectionMaker.StartElement);
				if (element is IConnectableOrigin) {
					DrawConnection(paintArgs, (IConnectableOrigin)element, connectionMaker.ProbeLocation, linePen);
				} else if (element is ConnectionLines.ConnectionLinesBunch) {
					// For a dragged bunch, one preview is drawn from each destination connector
					// that can act as an origin, all converging on the same probe location.
					foreach (IConnectableOrigin line in ((ConnectionLines.ConnectionLinesBunch)element).ConnectionLines.Select(line => line.DestinationPortConnector).OfType<IConnectableOrigin>()) {
						DrawConnection(paintArgs, line, connectionMaker.ProbeLocation, linePen);
					}
				}
			}
		}

		#endregion
	}
}

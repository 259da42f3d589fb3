using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Controls.ProgramEditor.ConnectionLines;

namespace WelreVio.Controls.ProgramEditor
{
	internal class BlocksViewLayoutManager: IViewLayoutManager
	{
		#region Fields

		internal static readonly int BlocksGap = HighDPIHelper.Rescale(18);

		private IConnectionsComposer connectionsComposer;

		/// <summary>
		/// Service class that keeps track of which fiches are to be gapped and computes the proper gaps.
		/// Is used to properly connect fiches that require crossing outputs (or the node)
		/// </summary>
		private GappedFichesManager gappedFichesManager;

		private DefaultsWatch defaultsWatch;

		private IProgramView View { get; }

		private IProgramCanvas Canvas { get; }

		private ConnectionsGrid Grid { get; }

		#endregion

		#region Construction

		public BlocksViewLayoutManager(IProgramCanvas programCanvas, DefaultsWatch defaultsWatch, IProgramView view) 
		{
			this.Canvas = programCanvas;
			this.View = view;
			this.defaultsWatch = defaultsWatch;
			this.connectionsComposer = new ConnectionsComposer();
			gappedFichesManager = new GappedFichesManager(view);
			this.Grid = new ConnectionsGrid(this);
		}

		#endregion

		#region Computing elements widths

		/// <summary>
		/// Computes preferred widths for different program elements.
		/// Some elements may not be covered (like fiches coming into or going out of blocks).
		/// </summary>
		/// <param name="preferredWidth">Preferred width (typically corresponding to the width of the canvas)</param>
		/// <param name="blockWidth">Proposed Width for blocks</param>
		/// <param name="portWidth">Proposed Width for BlockPortConnectors</param>
		/// <param name="watchWidth">Proposed Width for the watch (show defaults)</param>
		/// <param name="nonScrollableProgramWidth">Proposed Width for the "non-scrollable" portions of
		/// the program (equivalent to marks + watch)</param>
		/// <param name="unusedSpace">Space that were not distributed to other elements and will probably end up 
		/// buried in the undeclared wasteland between blocks</param>
		/// <remarks>
		/// <para>Warning: BlockPortConnector instances extend beyond the left and right borders of the containers.
		/// This extending size usually will not fit inside blockWidth and unless some other algorithm is applied, they will clip.
		/// Use portWidth values computed here to extend connector width to the size covered by this function (if enough space is available).</para></remarks>
		protected virtual void GetElementsWidths(
			int preferredWidth,
			out int blockWidth, out int portWidth, out int watchWidth, out int nonScrollableProgramWidth, out int unusedSpace)
		{
			// The watch counts as visible only if it exists. It is hidden further down when no
			// unconnected optional input has default text to show.
			bool watchVisible = (defaultsWatch != null);
			if (View.Empty)
			{
				nonScrollableProgramWidth = blockWidth = portWidth = watchWidth = unusedSpace = 0;
				return;
			}

			//do not automatically size the watch if there are no blocks' inputs with default values that should appear there
			int watchProposedWidth = watchVisible ? DefaultsWatch.MinimumWidth : 0;

			int watchMaxUsefulWidth = watchProposedWidth;
			// DefaultIfEmpty makes the maximum 0 when there are no blocks, because Max on an empty
			// sequence would throw.
			int maxBlockWidth = View.Blocks.Select(block => block.LayoutManager.GetBlockWidth(block, BlockCompression.Name)).DefaultIfEmpty().Max();

			int maxPortWidth = (from connector in View.Blocks.OfType<IProgramElementsContainer>().ElementsOfType<BlockPortConnector>()
								 select View.PortVisualizer.GetSize(connector).Width).DefaultIfEmpty().Max();

			int marginColumnsWidth;

			if (watchVisible)
				if ((from c in View.Blocks.SelectMany(block => block.Connectors).OfType<BlockInputConnector>()
					 where !c.IsConnected && c.ConnectorType == Program.Linq.PortConnectorType.Secondary && !string.IsNullOrEmpty(c.FormattedDefaultValue)
					 select c).Any())
					watchMaxUsefulWidth = Math.Min(
						DefaultsWatch.OptimalWidth,
						(from c in View.Blocks.SelectMany(block => block.Connectors).OfType<BlockInputConnector>()
						 where !c.IsConnected && c.ConnectorType == Program.Linq.PortConnectorType.Secondary
						 select TextRenderer.MeasureText(c.FormattedDefaultValue, EditorFonts.Comment, Size.Empty, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine).Width + 10).Max()
						);
				else
				{
					watchVisible = false;
					watchMaxUsefulWidth = watchProposedWidth = 0;
				}
			else
				watchMaxUsefulWidth = watchProposedWidth = 0;

			marginColumnsWidth = Canvas.Padding.Horizontal + Grid.LeftMarginWidth + Grid.RightMarginWidth + 1; // * 1 dla lewej krawędzi ramek block-portów

			blockWidth = maxBlockWidth;
			portWidth = BlockPortConnector.MinimumWidth;
			watchWidth = watchProposedWidth;

			int nonScrollableProgramSize = maxBlockWidth + watchProposedWidth + marginColumnsWidth;
			nonScrollableProgramWidth = nonScrollableProgramSize;

			// Spare width is handed out in a fixed priority order: first ports up to the widest
			// port, then the watch up to its useful width, then blocks up to
			// Block.NonEllipsedMaximumWidth, and finally any remainder goes to the watch. Without
			// a visible watch, the remainder is reported as unusedSpace.
			int widthLeft = preferredWidth - nonScrollableProgramSize;

			if (portWidth < maxPortWidth)
			{
				// Before using spare canvas width, the port grows into half the room between the
				// widest icon section and the block edge. For example, blockWidth 200, icon
				// section 100 and port 30 give expand = 50 - 30 = 20. The result can be negative,
				// which would shrink the port.
				int expand = (blockWidth - View.Blocks.OfType<Block>().Max(b => b.GetIconSectionWidth())) / 2 - portWidth;	// rozszerzenie boxa o połowę miejsca pomiędzy ikoną a portem
				if (portWidth + expand >= maxPortWidth)
					portWidth = maxPortWidth;
				else
					portWidth = portWidth + expand;

				if (widthLeft > 0)
				{
					int expand2 = (maxPortWidth - portWidth);
					// Ports stick out on both sides of a block, so the block must widen by twice
					// the port growth. For example, maxPortWidth 60, portWidth 40 and widthLeft 30
					// give expand2 = 40. That exceeds 30, so the block grows by 30 and the port by
					// 15.
					if ((expand2 *= 2) > widthLeft)
					{
						blockWidth += widthLeft;
						portWidth += widthLeft / 2;
						widthLeft = 0;
					}
					else
					{
						widthLeft -= expand2;
						blockWidth += expand2;
						portWidth += expand2 / 2;
					}
				}

			}

			if (watchVisible && watchWidth < watchMaxUsefulWidth)
			{
				if (widthLeft > 0 )
				{
					int expand = watchMaxUsefulWidth - watchWidth;
					if (expand > 0)
					{
						if (widthLeft > expand)
						{
							widthLeft -= expand;
							watchWidth = watchMaxUsefulWidth;
						}
						else
						{
							watchWidth += widthLeft;
							widthLeft = 0;
						}
					}
				}
			}

			// Blocks grow only up to the width at which their names no longer need ellipsis. The
			// rest is left for the watch.
			if (widthLeft > 0 && blockWidth < Block.NonEllipsedMaximumWidth)
			{
				int blockExpansion = Math.Min(widthLeft, Block.NonEllipsedMaximumWidth - blockWidth);
				blockWidth += blockExpansion;
				widthLeft -= blockExpansion;
			}

			if (widthLeft > 0 & watchVisible)
			{
				watchWidth += widthLeft;
				widthLeft = 0;
			}

			unusedSpace = widthLeft;
		}

		#endregion

		#region Blocks alignment

		/// <summary>
		/// Realigns the layout in respect with different regions and their sizes as well as the canvas width 
		/// </summary>
		/// <param name="preferredWidth">preferred total width of entire document (so that right-aligned defaults would appear at the physical end)</param>
		/// <returns>A total size needed to display the blocks structure in the calculated position</returns>
		private Size RealignBlocks(int preferredWidth)
		{
			if (View.Empty)
				return Size.Empty;

			Point nextLocation = new Point(
				Grid.LeftMarginWidth + Canvas.Padding.Left, 
				Canvas.Padding.Top); // in canvas coordinates

			int blockWidth, portW, watchW, maxContentAlloc, widthLeft;

			int gapId = 0;

			GetElementsWidths(preferredWidth, out blockWidth, out portW, out watchW, out maxContentAlloc, out widthLeft);

			//fix for center-aligning blocks
			if (widthLeft > 0)
			{
				// Half of the leftover width is put before the blocks, which centres them on the
				// canvas.
				nextLocation.X += widthLeft / 2;
			}

			foreach (Region region in View.Regions)
			{
				region.Align(nextLocation.Y);

				if (!region.Expanded) 
				{
					nextLocation.Y = region.Position + region.Height;
					continue;
				}
				nextLocation.Y = region.BlockClientRectPosition.Y;

				if (region.Visible && !String.IsNullOrEmpty(region.Name))
				{
					var titleHeight = region.Title.Size.Height - region.Padding.Top;
					int titleWidth = TextRenderer.MeasureText(region.Name.ToUpper(), EditorFonts.RegionTitle).Width + region.Title.Location.X;
					// The region title shares height with the first block only when the blocks
					// start to the right of where the title text ends. Otherwise the blocks stay
					// below the title.
					if (nextLocation.X >= titleWidth)
						nextLocation.Y -= titleHeight;
				}
				foreach (IBlock block in region.Blocks)
				{
					// A gap that holds gapped output fiches pushes the block down by the fiches'
					// stacked height. gapId counts blocks across all expanded regions, in the same
					// order the grid uses.
					nextLocation.Y += gappedFichesManager.GetGapHeight(gapId) + block.Margin.Top;
					Block headedBlock = block as Block;
					if (headedBlock != null)
						headedBlock.PortsWidth = portW;
					block.Align(nextLocation, blockWidth);
					// The next block starts below this one plus the horizontal lane height of the
					// cross connections in this gap, so those lanes never cross a block.
					nextLocation.Y = (block.Location.Y + block.BoundingRect.Height) + Grid.GetCrossConnectionsBunchHeight(gapId) + block.Margin.Bottom;
					gapId++;
				}
				nextLocation.Y = region.Position + region.Height;
			}

			if (defaultsWatch != null)
			{
				// The watch is drawn 5 pixels narrower than its allotted width. It sits to the
				// right of the blocks, after the right connection margin and the canvas padding.
				defaultsWatch.Width = watchW - 5;
				int watchX = nextLocation.X + blockWidth + Grid.RightMarginWidth + Canvas.Padding.Right;
				defaultsWatch.Location = new Point(watchX, 0);
			}

			// The width is at least the preferred width, so that right-aligned content lands at
			// the physical right edge.
			return new Size(Math.Max(preferredWidth, maxContentAlloc), nextLocation.Y + Canvas.Padding.Bottom);
		}

		/// <summary>
		/// Flags enum for potential alignment of floating connectors' location
		/// </summary>
		[Flags]
		private enum AlignmentSubject
		{
			None = 0x00,
			/// <summary>
			/// Specifies the vertical alignment of floating connectors' location
			/// </summary>
			Verticaly = 0x01,
			/// <summary>
			/// Specifies the horizontal alignment of floating connectors' location
			/// </summary>
			Horizontaly = 0x02,
			/// <summary>
			/// Specifies the alignment of floating connectors' location
			/// </summary>
			Both = Verticaly | Horizontaly
		}

		private void RealignFicheConnectors(AlignmentSubject subject, Size programSize)
		{
			foreach (FicheConnector fiche in View.FloatingConnectors.OfType<FicheConnector>())
			{
				Point p = Point.Empty;
				if ((subject & AlignmentSubject.Verticaly) > 0)
				{
					// Input fiches and portals line up with the hot point of the port they are
					// bound to, or with Y 0 when unbound. Output fiches take the topmost
					// destination hot point, or the gapped slot position if that is higher.
					if (fiche.IsInput || fiche is LabeledConnectionPortal)
					{
						PortConnector port = fiche.GetPortBindedTo();
						p.Y = (port == null) ? 0 : port.HotPoint.Y;
					}
					else
					{
						ExternalOutputConnector outFiche;
						if ((outFiche = fiche as ExternalOutputConnector) != null)
						{
							// An output fiche with no bunch keeps its old location entirely. This
							// also skips horizontal alignment.
							if (outFiche.ConnectionLinesBunch == null)
								continue;
							if (gappedFichesManager.ContainsConnector(outFiche))
								p.Y = gappedFichesManager.GetConnectorYLocation(outFiche);

							foreach (ConnectionLine line in outFiche.ConnectionLinesBunch.ConnectionLines)
								if (p.IsEmpty)
									p.Y = line.DestinationPortConnector.HotPoint.Y;
								else
									p.Y = Math.Min(p.Y, line.DestinationPortConnector.HotPoint.Y);
						}
					}
					fiche.Location = new Point(fiche.Location.X, p.Y);
				}
				if ((subject & AlignmentSubject.Horizontaly) > 0)
				{
					fiche.HotPointOffset = Point.Empty;
					// Necessary fiches sit at the left edge. Optional ones sit at the watch's left
					// edge, or at the program's right edge when there is no watch.
					if (fiche.ConnectorType == Program.Linq.PortConnectorType.Primary)
					{
						p.X = 0;
					}
					else
					{
						if (defaultsWatch != null)
							p.X = defaultsWatch.Location.X;
						else
							p.X = programSize.Width;
					}
					fiche.Location = new Point(p.X, fiche.Location.Y);
				}
			}
		}

		#endregion

		#region Connections composer

		/// <summary>
		/// Aligns connection margin fields
		/// </summary>
		private void RealignConnections()
		{
			foreach (ConnectionLinesBunch bunch in View.Elements.OfType<ConnectionLinesBunch>())
				bunch.Align(ConnectionsGrid.Unit);
		}
		#endregion

		#region IProgramViewLayoutManager Members

		/// <summary>
		/// sizeOffset reports how much the block grew or shrank, so the caller can shift the
		/// elements that follow. It stays empty for anything that is not a Block.
		/// </summary>
		void IViewLayoutManager.AlignViewElement(IProgramViewElement element, out Size sizeOffset)
		{
			sizeOffset = Size.Empty;
			Block block = element as Block;
			if (block != null)
			{
				sizeOffset = block.Size;
				int blockWidth, portW, watchWidth, nonScrollableProgramWidth, unusedSpace;
				GetElementsWidths(Canvas.Frame.Width, out blockWidth, out portW, out watchWidth, out nonScrollableProgramWidth, out unusedSpace);
				block.Align(block.Location, blockWidth);
				sizeOffset.Width = block.Size.Width - sizeOffset.Width;
				sizeOffset.Height = block.Size.Height - sizeOffset.Height;
			}
		}

		/// <summary>
		/// Aligns the program's elements positions according to current program and canvas sizes.
		/// </summary>
		/// <returns>Document region Size</returns>
		public Size AlignViewElements()
		{
			// The order matters. Gapped fiches are collected first because the grid's program ids
			// include gap sizes. The grid is rebuilt before blocks are placed because block
			// spacing uses its lane heights. Fiches are positioned after blocks because they use
			// port hot points. Connections are routed last.
			gappedFichesManager.Reset();
			Grid.ResetGrid();
			Size programSize = RealignBlocks(Canvas.Frame.Width);
			RealignFicheConnectors(AlignmentSubject.Both, programSize);
			RealignConnections();
			return programSize; 
		}

		#endregion

		#region Internal class: Grid

		public class ConnectionsGrid
		{
			private BlocksViewLayoutManager parent;

			public static int Unit
			{
				// One lane step in pixels, scaled by both DPI and the editor zoom setting.
				get { return (int)(HighDPIHelper.Rescale(8) * AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorScale); }
			}

			public int LeftMarginWidth
			{
				get
				{
					int leftColumns = parent.View.Elements.OfType<ConnectionLinesBunch>().SelectMany(b => b.ConnectionLines)
						.Where(line => line.MarginCoordinates.LeftColumnId > 0).Select(line => line.MarginCoordinates.LeftColumnId).DefaultIfEmpty().Max();
					int fichesMargin = GetFicheMargin(parent.View.FloatingConnectors.OfType<FicheConnector>()
						.Where(f => f.ConnectorType == Program.Linq.PortConnectorType.Primary));
					// Column ids start at 1, so N columns take N Units plus the widest fiche
					// stack. The extra 1 + FirstColumnShift is added only when at least one column
					// is used.
					int result = Unit * leftColumns + fichesMargin;
					if (leftColumns > 0)
						result += 1 + ConnectionLine.FirstColumnShift;
					return result;
				}
			}
			public int RightMarginWidth
			{
				get
				{
					int rightColumns = parent.View.Elements.OfType<ConnectionLinesBunch>().SelectMany(b => b.ConnectionLines)
						.Where(line => line.MarginCoordinates.RightColumnId > 0).Select(line => line.MarginCoordinates.RightColumnId).DefaultIfEmpty().Max();
					int fichesMargin = GetFicheMargin(parent.View.FloatingConnectors.OfType<FicheConnector>()
						.Where(f => f.ConnectorType == Program.Linq.PortConnectorType.Secondary));
					int result = Unit * rightColumns + fichesMargin;
					if (rightColumns > 0)
						result += 1 + ConnectionLine.FirstColumnShift;
					return result;
				}
			}

			private int GetFicheMargin(IEnumerable<FicheConnector> connectors)
			{
				var dict = new Dictionary<PortConnector, List<FicheConnector>>();
				foreach (FicheConnector fiche in connectors)
				{
					PortConnector port = fiche.GetPortBindedTo();
					if (port != null)
					{
						if (!dict.ContainsKey(port))
							dict[port] = new List<FicheConnector>();
						dict[port].Add(fiche);
					}
				}
				// Fiches bound to the same port stand side by side, so their widths add up, plus 2
				// Units of spacing. The margin is the widest such group, or 0 if no fiche is
				// bound.
				return dict.Values.Select(fiches => fiches.Select(f => f.Size.Width).Sum() + 2 * Unit).DefaultIfEmpty().Max();
			}

			#region Constructor

			/// <summary>
			/// Initializes the connection grid class.
			/// </summary>
			public ConnectionsGrid(BlocksViewLayoutManager parent)
			{
				this.parent = parent;
				gapsLeftOccupancy = new List<int>();
				gapsRightOccupancy = new List<int>();
				ResetGrid();
			}

			#endregion

			/// <summary>
			/// Computes the ordinal number of block-port connector within its type (Input, Output, or Optional) group, ignoring the Node if it exists.
			/// </summary>
			/// <param name="connector">The block connector.</param>
			public int GetConnectorBlockId(BlockPortConnector connector)
			{
				// Returns -1 when the connector is not one of its container's connectors.
				// Otherwise it counts the earlier connectors of the same type, so the first one is
				// 0.
				if (!connector.ParentContainer.Connectors.Contains(connector))
					return -1;

				return connector.ParentContainer.Connectors
					.Where(c => c.ConnectorType == connector.ConnectorType)
					.TakeWhile(c => c != connector)
					.Count();
			}

			/// <summary>
			/// Counts preceeding input and output ports, node and connection fiches
			/// </summary>
			/// <param name="connector"> Connector - to be counted up to</param>
			/// <returns>Index + 1</returns>
			public int GetConnectorProgramId(PortConnector connector)
			{
				// Ids run through the whole program in block order. Each block first adds the
				// number of gapped fiches in the gap above it, then its connectors. A gapped
				// output fiche gets the count reached so far plus its slot index.
				int i = 0;
				int blockCrossbirdsId = 0;

				foreach (Block block in parent.View.Blocks)
				{

					ExternalOutputConnector outFiche;
					if ((outFiche = connector as ExternalOutputConnector) != null && parent.gappedFichesManager.ContainsConnector(outFiche))
					{
						i += parent.gappedFichesManager.GetConnectorLocalId(outFiche);
						break;
					}

					i += parent.gappedFichesManager.GetGapSize(blockCrossbirdsId++);

					BlockPortConnector blockPort;
					if ((blockPort = connector as BlockPortConnector) != null && blockPort.ParentContainer == block)
					{
						i += GetConnectorBlockId(blockPort);
						break;
					}

					i += block.Connectors.Count();
				}

				return i;
			}

			#region Grid occupation status

			List<int> gapsLeftOccupancy, gapsRightOccupancy;

			/// <summary>
			/// Computes last input connector id in given block (equivalent of how many input slots the block <paramref name="block"/> provides)
			/// </summary>
			private int GetLastConnectorIdInBlock(IBlock block, Program.Linq.PortConnectorType type)
			{
				// Starts at -1 and adds, as GetConnectorProgramId numbers them, the gapped fiches and
				// all connectors of every block up to and including the given block. The type
				// argument does not affect the count.
				int i = -1;
				int blockCrossbirdsId = 0;
				foreach (Block blk in parent.View.Blocks)
				{
					i += parent.gappedFichesManager.GetGapSize(blockCrossbirdsId++);
					i += blk.Connectors.Count();
					if (blk == block)
						break;
				}
				return i;
			}

			/// <summary>
			/// <para>Computes height of connection lines bunch line falling on <paramref name="gapId"/> gap between blocks 
			/// (so that every horizontal connection requiring that row should fit).</para>
			/// <para>This takes account secondary and primary horizontal lines separately, so the actual needed distance should 
			/// be added to the height of block in question (depending on its colliding status to the both rows. Use the maximal value 
			/// in this case).</para>
			/// </summary>
			/// <param name="gapId">Gap id (index of the gap between ordinal number N - 1 and N block in the program)</param>
			public int GetCrossConnectionsBunchHeight(int gapId)
			{
				// Returns 0 for a gap id past the tracked gaps. This includes the last block,
				// since there are only Blocks.Count - 1 gaps.
				if (gapId >= gapsLeftOccupancy.Count || gapId >= gapsRightOccupancy.Count)
					return 0;
				// Right-side lanes need half a Unit less. For example, with Unit 8, left 2 and
				// right 3, the height is max(16, 20) = 20.
				return (int)Math.Max(
					gapsLeftOccupancy[gapId] * Unit,
					gapsRightOccupancy[gapId] * Unit - 0.5f * Unit
					);
			}



			private void GetExternalLineRange(ConnectionLine line, out int start, out int end)
			{
				if ((line.Type & (ConnectionEdgeType.Cross | ConnectionEdgeType.External)) == (ConnectionEdgeType.Cross | ConnectionEdgeType.External))
					start = GetConnectorProgramId(line.SourcePortConnector as ExternalOutputConnector);
				else if (line.Parent[0].SourcePortConnector is FicheConnector)
					start = GetConnectorProgramId(line.Parent[0].DestinationPortConnector as BlockPortConnector);
				else
					start = GetConnectorProgramId(line.Parent[0].SourcePortConnector as BlockPortConnector);

				if (line.SourcePortConnector is FicheConnector)
					end = GetConnectorProgramId(line.DestinationPortConnector as BlockPortConnector);
				else
					end = GetConnectorProgramId(line.SourcePortConnector as BlockPortConnector);
			}

			/// <summary>
			/// Recalculates the geometry of the grid.
			/// </summary>
			public void ResetGrid()
			{
				var primaryTop = new List<ConnectionYYDescription>();
				var secondaryTop = new List<ConnectionYYDescription>();
				var primaryBottom = new List<ConnectionYYDescription>();
				var secondaryBottom = new List<ConnectionYYDescription>();

				foreach (ConnectionLinesBunch bunch in parent.View.Elements.OfType<ConnectionLinesBunch>())
				{
					foreach (ConnectionLine line in bunch.ConnectionLines)
					{
						// First pass: every routed line is reduced to a vertical id range in one
						// of four lane groups, and the composer assigns columns per group. The
						// second pass below must visit bunches and lines in exactly this order,
						// because it reads the columns back by running index.
						var levelList = ((line.Type & ConnectionEdgeType.Primary) > 0) ? primaryTop : secondaryTop;
						switch (line.Type & (ConnectionEdgeType.Primary | ConnectionEdgeType.Secondary | ConnectionEdgeType.Short | ConnectionEdgeType.Cross | ConnectionEdgeType.Complex | ConnectionEdgeType.External))
						{
							case ConnectionEdgeType.Primary | ConnectionEdgeType.Complex:
							case ConnectionEdgeType.Secondary | ConnectionEdgeType.Complex:
								levelList.Add(new ConnectionYYDescription(
									GetConnectorProgramId(line.SourcePortConnector as BlockPortConnector ?? line.DestinationPortConnector as BlockPortConnector),
									GetConnectorProgramId(line.DestinationPortConnector as BlockPortConnector ?? line.SourcePortConnector as BlockPortConnector)));
								break;
							case ConnectionEdgeType.Primary | ConnectionEdgeType.Cross | ConnectionEdgeType.Short:
							case ConnectionEdgeType.Primary | ConnectionEdgeType.Cross | ConnectionEdgeType.Complex:
							{
								BlockPortConnector port = (BlockPortConnector)line.SourcePortConnector;
								IBlock block = port.ParentContainer;
								if ((line.Type & ConnectionEdgeType.Complex) > 0)
									secondaryBottom.Add(new ConnectionYYDescription(
										GetConnectorProgramId(port),
										GetLastConnectorIdInBlock(block, Program.Linq.PortConnectorType.Primary)));
								primaryBottom.Add(new ConnectionYYDescription(
									GetConnectorProgramId(port),
									GetConnectorProgramId((BlockPortConnector)line.DestinationPortConnector)));
								break;
							}
							case ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross | ConnectionEdgeType.Short:
							case ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross | ConnectionEdgeType.Complex:
							{
								BlockPortConnector port = (BlockPortConnector)line.SourcePortConnector;
								IBlock block = port.ParentContainer;
								if ((line.Type & ConnectionEdgeType.Complex) > 0)
									primaryBottom.Add(new ConnectionYYDescription(
										GetConnectorProgramId(port),
										GetLastConnectorIdInBlock(block, Program.Linq.PortConnectorType.Secondary)));
								secondaryBottom.Add(new ConnectionYYDescription(
									GetConnectorProgramId(port),
									GetConnectorProgramId((BlockPortConnector)line.DestinationPortConnector)));
								break;
							}
							case ConnectionEdgeType.Primary | ConnectionEdgeType.Complex | ConnectionEdgeType.External:
							case ConnectionEdgeType.Secondary | ConnectionEdgeType.Complex | ConnectionEdgeType.External:
								int complexStart, complexEnd;
								GetExternalLineRange(line, out complexStart, out complexEnd);
								levelList.Add(new ConnectionYYDescription(complexStart, complexEnd));
								break;
							case ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross | ConnectionEdgeType.External:
								int secondaryStart, secondaryEnd;
								GetExternalLineRange(line, out secondaryStart, out secondaryEnd);
								secondaryBottom.Add(new ConnectionYYDescription(secondaryStart, secondaryEnd));
								break;
							case ConnectionEdgeType.Primary | ConnectionEdgeType.Cross | ConnectionEdgeType.External:
								int primaryStart, primaryEnd;
								GetExternalLineRange(line, out primaryStart, out primaryEnd);
								primaryBottom.Add(new ConnectionYYDescription(primaryStart, primaryEnd));
								break;
							// Short horizontal lines take no margin column.
							default:	//horizontal, short connections
								line.MarginCoordinates = ConnectionMarginCoordinates.Short;
								break;
						}
					}
				}


				List<int> primaryTopColumns = parent.connectionsComposer.DoConnectionsComposing(primaryTop);
				List<int> secondaryTopColumns = parent.connectionsComposer.DoConnectionsComposing(secondaryTop);
				List<int> secondaryBottomColumns = parent.connectionsComposer.DoConnectionsComposing(secondaryBottom);
				List<int> primaryBottomColumns = parent.connectionsComposer.DoConnectionsComposing(primaryBottom);

				gapsLeftOccupancy.Clear();
				gapsRightOccupancy.Clear();
				// One occupancy slot per gap between consecutive blocks, starting at 0.
				for (int i = 1; i < parent.View.Blocks.Count(); i++)
				{
					gapsLeftOccupancy.Add(0);
					gapsRightOccupancy.Add(0);
				}

				int primaryTopIndex = 0;
				int secondaryTopIndex = 0;
				int primaryBottomIndex = 0;
				int secondaryBottomIndex = 0;
				foreach (ConnectionLinesBunch bunch in parent.View.Elements.OfType<ConnectionLinesBunch>())
				{
					if (bunch.Count == 0)
						continue;
					int blockId;
					if (bunch.SourcePortConnector is BlockPortConnector)
						blockId = (bunch.SourcePortConnector as BlockPortConnector).ParentContainer.FindBlockIndex();
					else
						blockId = (bunch[0].DestinationPortConnector as BlockPortConnector).ParentContainer.FindBlockIndex();

					bool saturationChanged = false;
					List<int> crossColumns = null;
					foreach (ConnectionLine line in bunch.ConnectionLines)
					{
						// In margin coordinates, a column is stored as composer column + 1, and -1
						// marks an unused side. This keeps 0 and negatives out of the Max in the
						// margin widths.
						switch (line.Type)
						{
							case ConnectionEdgeType.Primary | ConnectionEdgeType.Complex:
							case ConnectionEdgeType.Primary | ConnectionEdgeType.Complex | ConnectionEdgeType.External:
								
								line.MarginCoordinates = new ConnectionMarginCoordinates(
									primaryTopColumns[primaryTopIndex] + 1,
									-1,
									0);
								primaryTopIndex++;
								break;
							case ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross | ConnectionEdgeType.Short:
								line.MarginCoordinates = new ConnectionMarginCoordinates(
									secondaryBottomColumns[secondaryBottomIndex] + 1,
									-1,
									gapsRightOccupancy[blockId] + 1);
								secondaryBottomIndex++;
								crossColumns = gapsRightOccupancy;
								saturationChanged = true;
								break;
							case ConnectionEdgeType.Secondary | ConnectionEdgeType.Complex:
							case ConnectionEdgeType.Secondary | ConnectionEdgeType.Complex | ConnectionEdgeType.External:
								line.MarginCoordinates = new ConnectionMarginCoordinates(
									-1,
									secondaryTopColumns[secondaryTopIndex] + 1,
									0);
								secondaryTopIndex++;
								break;
							case ConnectionEdgeType.Primary | ConnectionEdgeType.Cross | ConnectionEdgeType.Short:
								line.MarginCoordinates = new ConnectionMarginCoordinates(
									-1,
									primaryBottomColumns[primaryBottomIndex] + 1,
									gapsLeftOccupancy[blockId] + 1);
								primaryBottomIndex++;
								crossColumns = gapsLeftOccupancy;
								saturationChanged = true;
								break;
							case ConnectionEdgeType.Primary | ConnectionEdgeType.Cross | ConnectionEdgeType.Complex:
							case ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross | ConnectionEdgeType.Complex:
								crossColumns = ((line.Type & ConnectionEdgeType.Primary) > 0) ? gapsLeftOccupancy : gapsRightOccupancy;
								line.MarginCoordinates = new ConnectionMarginCoordinates(
									secondaryBottomColumns[secondaryBottomIndex] + 1,
									primaryBottomColumns[primaryBottomIndex] + 1,
									crossColumns[blockId] + 1);
								saturationChanged = true;
								secondaryBottomIndex++;
								primaryBottomIndex++;
								break;
							case ConnectionEdgeType.Primary | ConnectionEdgeType.Cross | ConnectionEdgeType.External:
								line.MarginCoordinates = new ConnectionMarginCoordinates(
									-1,
									primaryBottomColumns[primaryBottomIndex] + 1,
									0);
								primaryBottomIndex++;
								break;
							case ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross | ConnectionEdgeType.External:
								line.MarginCoordinates = new ConnectionMarginCoordinates(
									secondaryBottomColumns[secondaryBottomIndex] + 1,
									-1,
									0);
								secondaryBottomIndex++;
								break;
						}
					}
					// Occupancy is raised once per bunch, after all its lines, so all cross lines
					// of one bunch share one lane in that gap.
					if (crossColumns != null && saturationChanged)
						++crossColumns[blockId];
				}
			}

			#endregion
		}
		#endregion
		#region fishes manager

		class GappedFichesManager
		{
			List<GappedFicheCollection> gaps;
			IProgramView view;

			public GappedFichesManager(IProgramView view)
			{
				gaps = new List<GappedFicheCollection>();
				this.view = view;
			}

			public void AddConnector(ExternalOutputConnector connector)
			{
				int blockId = GetFicheGapId(connector);
				var gap = gaps.FirstOrDefault(g => g.GapId == blockId);
				if (gap == null)
				{
					gap = new GappedFicheCollection(blockId);
					gaps.Add(gap);
				}
				gap.AddConnector(connector);
			}

			public int GetGapHeight(int blockId)
			{
				var gap = gaps.FirstOrDefault(g => g.GapId == blockId);
				return gap != null ? gap.Height : 0;
			}

			public int GetGapSize(int blockId)
			{
				var gap = gaps.FirstOrDefault(g => g.GapId == blockId);
				return gap != null ? gap.Size : 0;
			}

			public void Reset()
			{
				gaps.Clear();
				// Only output fiches whose lines reach destinations of more than one connector
				// type are gapped. A fiche whose destinations all match its own type stays out.
				foreach (ExternalOutputConnector connector in view.FloatingConnectors.OfType<ExternalOutputConnector>())
				{
					if (connector.ConnectionLinesBunch != null)
					{
						Program.Linq.PortConnectorType lastProcessedType = connector.ConnectorType;
						foreach (ConnectionLine line in connector.ConnectionLinesBunch.ConnectionLines)
						{
							if (lastProcessedType != line.DestinationPortConnector.ConnectorType)
							{
								this.AddConnector(connector);
								break;
							}
							lastProcessedType = line.DestinationPortConnector.ConnectorType;
						}
					}
				}
			}

			private int GetFicheGapId(ExternalOutputConnector connector)
			{
				// The gap is the smallest block index among the block-input destinations. It stays
				// int.MaxValue when there are none.
				int gapId = int.MaxValue;
				foreach (ConnectionLine line in connector.ConnectionLinesBunch.ConnectionLines)
				{
					if (line.DestinationPortConnector is BlockInputConnector)
					{
						int blockId = view.Blocks.ToList().IndexOf((line.DestinationPortConnector as BlockInputConnector).ParentContainer);
						gapId = Math.Min(gapId, blockId);
					}
				}
				return gapId;
			}

			public bool ContainsConnector(ExternalOutputConnector connector)
			{
				return gaps.Any(gap => gap.ContainsConnector(connector));
			}

			public int GetConnectorLocalId(ExternalOutputConnector connector)
			{
				var gap = gaps.FirstOrDefault(g => g.ContainsConnector(connector));
				return gap != null ? gap.GetConnectorId(connector) : 0;

			}

			public int GetConnectorYLocation(ExternalOutputConnector connector)
			{
				foreach (GappedFicheCollection gap in gaps)
				{
					if (gap.ContainsConnector(connector))
					{
						var bbox = view.Blocks.ElementAt(gap.GapId).BoundingRect;
						// Fiches are stacked upward from the top of the block below the gap.
						return bbox.Top - gap.GetConnectorRelativeLocation(connector);
					}
				}
				return 0;
			}

		}
		#endregion
		#region Internal class: GappedFicheCollection
		/// <summary>
		/// Represents a collection of ExternalOutputConnectors fixed in one gap
		/// </summary>
		class GappedFicheCollection
		{
			/// <summary>
			/// Connectors at the gap
			/// </summary>
			List<ExternalOutputConnector> connectors;
			/// <summary>
			/// Ordinal number of the gap this collection belongs to
			/// </summary>
			private int gapId;

			/// <summary>
			/// Calculates the height of the gap
			/// </summary>
			public int Height
			{
				// Each fiche adds its own height plus 2 pixels.
				get { return connectors.Sum(c => c.Size.Height) + connectors.Count * 2; }
			}


			public int Size
			{
				get { return connectors.Count; }
			}

			public bool IsEmpty
			{
				get { return connectors.Count == 0; }
			}

			public int GapId
			{
				get { return gapId; }
			}

			/// <summary>
			/// Instantiates the "Gap" class
			/// </summary>
			/// <param name="gapId">Ordinal number of the gap this set of connectors refers to</param>
			public GappedFicheCollection(int gapId)
			{
				connectors = new List<ExternalOutputConnector>();
				this.gapId = gapId;
			}

			public void AddConnector(ExternalOutputConnector connector)
			{
				// Duplicates are ignored, so slot indices stay stable.
				if (!connectors.Contains(connector))
					connectors.Add(connector);
			}

			public bool ContainsConnector(ExternalOutputConnector connector)
			{
				return connectors.Contains(connector);
			}

			public int GetConnectorRelativeLocation(ExternalOutputConnector connector)
			{
				// Each slot is the fiche height plus 4 pixels. Index 2 with height 20 gives an
				// offset of 48. IndexOf returns -1 for an unknown connector, which gives a
				// negative offset.
				return connectors.IndexOf(connector) * (connector.Size.Height + 4);
			}


			public int GetConnectorId(ExternalOutputConnector connector)
			{
				return connectors.IndexOf(connector);
			}
		}

		#endregion
	}
}

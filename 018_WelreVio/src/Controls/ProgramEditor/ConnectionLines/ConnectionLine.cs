/*
 * Draws one connection between an output port connector and an input port connector in the program
 * editor, as a root segment, an edge segment and an arrow. The constructor resolves the source and
 * destination regions and classifies the link into ConnectionEdgeType flags, and the Type setter
 * decides which segments exist for those flags. Align routes the line: FindPortConnectorHotPoint
 * gives its two end points, EnumerateGuides yields horizontal and vertical guide positions from
 * the type and the margin columns, Navigate turns those guides into an orthogonal polyline, and
 * the joints are shared out among the segments. Selection, highlight and hot state feed UpdatePen,
 * and Paint draws the segments and then the decorators with the resulting pen. The State property
 * switches the IConnectableOrigin answers between a static line and one being prolonged or
 * reconnected.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using TallaRo.Controls.Drawing;
using WelreVio.Program;
using WelreVio.Program.Linq;
using System.Windows.Forms;
using System.Linq;
using TallaRo.Controls;
using static WelreVio.Controls.ProgramEditor.BlocksViewLayoutManager;

namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
    public class ConnectionLine : IProgramViewElement, ISelectableProgramElement, IHighlightable, ILink, IConnectableOrigin, IProgramElementsContainer, IDisposable
    {
        /// <summary>
        /// Horizontal gap between a block edge and the first margin column, in pixels: 12 rescaled
        /// for DPI, times the editor scale, truncated to an integer. For example, a rescaled 12 at
        /// scale 1.5 gives 18. FindPortConnectorHotPoint and EnumerateGuides add it before counting
        /// margin columns.
        /// </summary>
        public static Int32 FirstColumnShift => (Int32)(HighDPIHelper.Rescale(12) * AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorScale);

        /// <summary>
        /// Two and a half times the configured connection line width, so a width of 2 gives 5.
        /// </summary>
        public static float NeighbourhoodScope => AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorConnectionLineWidth * 2.5f;

        public Region SourceRegion { get; }

        public Region DestinationRegion { get; }

        /// <summary>
        /// Yields one empty rectangle, so the line itself adds no selection area.
        /// </summary>
        IEnumerable<Rectangle> ISelectableProgramElement.SelectionBounds
        {
            get
            {
                yield return Rectangle.Empty;
            }
        }

        public IEnumerable<IProgramViewElement> Elements => Segments;

        /// <summary>
        /// Reads the Z index of the first hot segment, or 0 when no segment is hot-capable. The
        /// setter writes the same value to every hot segment, which keeps them in one layer.
        /// </summary>
        public Int32 ZIndex
        {
            get
            {
                return Segments.OfType<IHotElement>().FirstOrDefault()?.ZIndex ?? 0;
            }
            set
            {
                foreach(var hot in Segments.OfType<IHotElement>())
                {
                    hot.ZIndex = value;
                }
            }
        }

        /// <summary>
        /// Created in the constructor only when the connection reports issues at that moment.
        /// Decorators exposes it, and Paint draws it after the segments.
        /// </summary>
        private IDecorator<ConnectionLine> issuesDecorator;

        #region IDispose Pattern

        private bool disposed = false;

        #endregion

        /// <summary>
        /// Null whenever IsShort is true. OnTypeChanged replaces it on every type change.
        /// </summary>
        private ConnectionEdge edgeSegment;
        /// <summary>
        /// Null for external connections that are not short. Otherwise it covers the first joint
        /// pair of the route.
        /// </summary>
        private ConnectionRoot rootSegment;
        private ConnectionMarginCoordinates marginCoordinates;
        private HighlightDescription highlight;
        private bool selected;
        /// <summary>
        /// Owned by this line. Replacing it through CurrentPen disposes the previous pen.
        /// </summary>
        private Pen currentPen;
        private ConnectionEdgeType type;

        public ConnectionEdgeType Type
        {
            get
            {
                return type;
            }
            set
            {
                if (type != value)
                {
                    type = value;

                    OnTypeChanged();
                }
            }
        }

        /// <summary>
        /// Rebuilds the segment set from the current flags. A short line gets only a root, an
        /// external non-short line gets only an edge, and any other line gets both. The arrow is
        /// never touched here. Each change creates new segment instances, so Align has to run again
        /// to place them.
        /// </summary>
        private void OnTypeChanged()
        {
            if (!IsShort)
            {
                edgeSegment = new ConnectionEdge(this);
            }
            else
            {
                edgeSegment = null;
            }

            if (!IsExternal || IsShort)
            {
                rootSegment = new ConnectionRoot(this);
            }
            else
            {
                rootSegment = null;
            }
        }

        public Pen CurrentPen
        {
            get
            {
                return currentPen;
            }
            set
            {
                // The reference check stops a pen from being disposed when the same instance is
                // assigned again. A different or null value disposes the old pen, so the caller
                // hands ownership of the new one to this line.
                if (!ReferenceEquals(currentPen, value))
                {
                    if (currentPen != null)
                        currentPen.Dispose();

                    currentPen = value;
                }
            }
        }

        public HighlightDescription Highlight
        {
            get
            { return highlight; }
            set
            {
                if (highlight != value)
                {
                    highlight = value;

                    OnHighlightedChanged();
                }
            }
        }

        /// <summary>
        /// True only when Short is set and Cross is clear. Primary|Short gives true, while
        /// Primary|Cross|Short gives false and so still gets an edge segment.
        /// </summary>
        public Boolean IsShort => (Type & (ConnectionEdgeType.Cross | ConnectionEdgeType.Short)) == ConnectionEdgeType.Short;

        public Boolean IsExternal => (Type & ConnectionEdgeType.External) == ConnectionEdgeType.External;

        public AccessibleObject AccessibleObject
        {
            get; internal set;
        }

        internal ConnectionMarginCoordinates MarginCoordinates
        {
            get { return marginCoordinates; }
            set { marginCoordinates = value; }
        }

        /// <summary>
        /// Derived from BoundingRectangle. The setter does nothing, so the line cannot be moved
        /// directly.
        /// </summary>
        public Point Location
        {
            get
            {
                return BoundingRectangle.Location;
            }
            set { }
        }

        public Size Size
        {
            get
            {
                return BoundingRectangle.Size;
            }
            set { }
        }

        /// <summary>
        /// Joins the arrow with the edge when an edge exists, otherwise with the root. When both
        /// segments exist, the root rectangle is not added. Without an arrow the result is
        /// Rectangle.Empty.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                if (ArrowSegment != null && edgeSegment != null)
                {
                    return Rectangle.Union(ArrowSegment.BoundingRectangle, edgeSegment.GetBoundingRectangle());
                }

                if (ArrowSegment != null && rootSegment != null)
                {
                    return Rectangle.Union(ArrowSegment.BoundingRectangle, rootSegment.BoundingRectangle);
                }

                if (ArrowSegment != null)
                {
                    return ArrowSegment.BoundingRectangle;
                }

                return Rectangle.Empty;
            }
        }

        internal Connection Connection { get; }

        public IOutputConnector SourcePortConnector { get; private set; }

        internal IInputConnector DestinationPortConnector { get; private set; }

        public Boolean Selected
        {
            get
            { return selected; }
            set
            {
                if (selected != value)
                {
                    selected = value;

                    OnSelectedChanged();
                }
            }
        }

        internal ConnectionLinesBunch Parent { get; }

        /// <summary>
        /// Indica si el <see cref="ConnectionLine" /> se encuentra caliente, por ejemplo por arrastre por encima.
        /// </summary>
        public Boolean IsHot
        {
            get
            {
                var subelements = Segments.OfType<IHotElement>();

                return subelements.Any(s => ((IHotElement)s).IsHot);
            }
        }

        public String Name => Connection.Name;

        internal ConnectionState State { get; set; }

        public ConnectionMode.ModeFlags Mode { get; }

        /// <summary>
        /// Determina si el conector está visible.
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Regions are resolved before Type is assigned, because GetConnectionType reads
        /// SourceRegion and DestinationRegion to set the collapsed flags.
        /// </summary>
        public ConnectionLine(
            Connection connection,
            ConnectionLinesBunch parent,
            IOutputConnector sourcePortConnector,
            IInputConnector destinationPortConnector,
            ArrowElement arrowElements = ArrowElement.None)
        {
            disposed = false;

            Connection = connection;

            Parent = parent;

            SourcePortConnector = sourcePortConnector;
            DestinationPortConnector = destinationPortConnector;

            // When the destination is not a block connector, the source connector's region is used
            // for the destination as well.
            var destinationConnector = (destinationPortConnector as BlockPortConnector) ??
                                       (sourcePortConnector as BlockPortConnector);

            var sourceConnector = sourcePortConnector as BlockPortConnector;

            // For an external source, the region comes from the destination of the first line
            // already in the parent bunch, or else from this line's own destination.
            if (!(sourcePortConnector is BlockPortConnector))
            {
                //el origen es externo, busco la region fuente en las conexiones
                sourceConnector = Parent.ConnectionLines.FirstOrDefault()?.DestinationPortConnector as BlockPortConnector ??
                                  destinationPortConnector as BlockPortConnector;
            }

            DestinationRegion =  destinationConnector.ParentContainer.ParentRegion;
            SourceRegion = sourceConnector.ParentContainer.ParentRegion;

            ArrowSegment = new ConnectionArrow(this, arrowElements);

            edgeSegment = null;
            rootSegment = null;
            // Assigned through the setter so that OnTypeChanged creates the root and edge segments
            // that match the flags.
            Type = GetConnectionType(sourcePortConnector, destinationPortConnector);

            // A broken connection keeps the Normal mode. Only intact connections take their flags
            // from Connection.Mode.
            Mode = ConnectionMode.ModeFlags.Normal;

            if (!connection.IsBroken)
            {
                Mode = connection.Mode.GetFlags();
            }

            this.State = ConnectionState.Static;

            // Gives the line its first pen, so Paint and DrawShadow have a pen to draw with from
            // the start.
            UpdatePen();

            if (connection.GetIssues().Any())
            {
                issuesDecorator = new ConnectionIssuesDecorator(this);
            }
        }

        /// <summary>
        /// Finds the screen point where the route leaves or enters a connector. The four internal
        /// short types use fixed half-unit offsets from the hot point: with gridUnit 10 and hot
        /// point X 100, Primary|Short gives 105 and Secondary|Short gives 95. Every other type
        /// falls to the default branch, including any type that carries a collapsed flag.
        /// </summary>
        private Point FindPortConnectorHotPoint(IPortConnector connector, ConnectionEdgeType connectionType, Int32 gridUnit, Region region)
        {
            Int32 x, y;

            switch (connectionType)
            {
            case ConnectionEdgeType.Primary | ConnectionEdgeType.Short:
                x = connector.HotPoint.X + gridUnit / 2;
                break;
            case ConnectionEdgeType.Primary | ConnectionEdgeType.Cross | ConnectionEdgeType.Short:
                if (connector is IOutputConnector)
                {
                    x = connector.HotPoint.X + gridUnit / 2;
                }
                else
                {
                    x = connector.HotPoint.X;
                }
                break;
            case ConnectionEdgeType.Secondary | ConnectionEdgeType.Short:
                x = connector.HotPoint.X - gridUnit / 2;
                break;
            case ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross | ConnectionEdgeType.Short:
                if (connector is IOutputConnector)
                {
                    x = connector.HotPoint.X - gridUnit / 2;
                }
                else
                {
                    x = connector.HotPoint.X;
                }
                break;
            default:
                // With no blocks in the view, Point.Empty is returned, and BuildJoints treats that
                // as no route.
                if (!Parent.View.Blocks.Any())
                {
                    return Point.Empty;
                }
                if (region.Expanded)
                {
                    // Connections that are not short, and external ones, keep the connector's own
                    // X. An internal short type with extra flags snaps to half a unit inside the
                    // first block's left edge for primary connectors, or inside its right edge for
                    // secondary ones.
                    if (!(connectionType.Includes(ConnectionEdgeType.Short) && !connectionType.Includes(ConnectionEdgeType.External)))
                    {
                        x = connector.HotPoint.X;
                    }
                    else if (connector.ConnectorType == PortConnectorType.Primary)
                    {
                        x = Parent.View.Blocks.FirstOrDefault().ActiveRect.Left + gridUnit / 2;
                    }
                    else
                    {
                        x = Parent.View.Blocks.FirstOrDefault().ActiveRect.Right - gridUnit / 2 + 1;
                    }
                }
                else
                {
                    // In a collapsed region the X moves out to a margin column. The offset is a
                    // full unit for Short and half a unit for Cross. Secondary types negate it and
                    // add 1, so gridUnit 10 with Secondary|Cross gives -4.
                    Int32 internalExtraX;
                    if (connectionType.Includes(ConnectionEdgeType.Short))
                    {
                        internalExtraX = gridUnit;
                    }
                    else if ((connectionType.Includes(ConnectionEdgeType.Cross)))
                    {
                        internalExtraX = gridUnit / 2;
                    }
                    else
                    {
                        internalExtraX = 0;
                    }

                    if (connectionType.Includes(ConnectionEdgeType.Secondary))
                    {
                        internalExtraX = -internalExtraX + 1;
                    }

                    // Chooses the left margin or the right margin. On the left, with block left
                    // 200, offset 0, shift 12, unit 10 and column 2, x = 200 + 0 - 12 - 20 = 168.
                    // The right side mirrors this from the block's right edge.
                    if ((connector.ConnectorType == PortConnectorType.Primary && !connectionType.Includes(ConnectionEdgeType.Primary | ConnectionEdgeType.Cross)) ||
                        (connector.ConnectorType == PortConnectorType.Secondary && connectionType.Includes(ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross)))
                    {
                        x = Parent.View.Blocks.FirstOrDefault().ActiveRect.Left + internalExtraX - FirstColumnShift - gridUnit * MarginCoordinates.LeftColumnId;
                    }
                    else
                    {
                        x = Parent.View.Blocks.FirstOrDefault().ActiveRect.Right + internalExtraX + FirstColumnShift + gridUnit * MarginCoordinates.RightColumnId;
                    }
                }
                break;
            }

            // In an expanded region, an internal short route leaves an output from just below its
            // block, one pixel under ActiveRect.Bottom, and enters a non-cross input at its top.
            // In a collapsed region, every point sits on the region's output or input bus.
            if (region.Expanded)
            {
                if ((connectionType & (ConnectionEdgeType.Short | ConnectionEdgeType.External)) == ConnectionEdgeType.Short)
                {
                    if (connector is BlockOutputConnector)
                    {
                        y = ((BlockOutputConnector)connector).ParentContainer.ActiveRect.Bottom + 1;
                    }
                    else if (connector is BlockInputConnector && (connectionType & ConnectionEdgeType.Cross) != ConnectionEdgeType.Cross)
                    {
                        y = ((BlockInputConnector)connector).Location.Y;
                    }
                    else
                    {
                        y = connector.HotPoint.Y;
                    }
                }
                else
                {
                    y = connector.HotPoint.Y;
                }
            }
            else
            {
                if (connector is IOutputConnector)
                {
                    y = region.OutputsBusPosition;
                }
                else
                {
                    y = region.InputsBusPosition;
                }
            }

            return new Point(x, y);
        }

        /// <summary>
        /// Compares the last two joints. The arrow points left when the penultimate X is larger,
        /// right when it is smaller, and down when both X values are equal. For example, (50,10)
        /// then (30,10) gives Left. At least two joints are required.
        /// </summary>
        private ArrowDirection GetArrowDirection(Point[] joints)
        {
            if (joints == null)
            {
                throw new ArgumentNullException(nameof(joints));
            }
            if (joints.Length < 2)
                throw new ArgumentException("Invalid joints collection");


            var leadingJoint = joints[joints.Length - 2];
            var sourceJoint = joints[joints.Length - 1];

            if (leadingJoint.X > sourceJoint.X)
            {
                return ArrowDirection.Left;
            }
            else if (leadingJoint.X < sourceJoint.X)
            {
                return ArrowDirection.Right;
            }
            return ArrowDirection.Down;
        }

        /// <summary>
        /// Sets the collapsed flags to match the current expansion of both regions. Because the
        /// Type setter ignores equal values, the segments are rebuilt only when an expansion
        /// actually changed.
        /// </summary>
        public void UpdateType()
        {
            var newConnectionType = Type;

            if (SourceRegion.Expanded)
            {
                newConnectionType &= ~(ConnectionEdgeType.TopCollapsed);
            }
            else
            {
                newConnectionType |= ConnectionEdgeType.TopCollapsed;
            }

            if (DestinationRegion.Expanded)
            {
                newConnectionType &= ~(ConnectionEdgeType.BottomCollapsed);
            }
            else
            {
                newConnectionType |= (ConnectionEdgeType.BottomCollapsed);
            }

            Type = newConnectionType;
        }

        /// <summary>
        /// Recomputes the geometry of every segment for the given grid unit. On a null route, such
        /// as a collapsed region linked to itself or a view with no blocks, all segments are
        /// cleared.
        /// </summary>
        internal void Align(Int32 gridUnit)
        {
            Point[] joints = BuildJoints(SourcePortConnector, DestinationPortConnector, gridUnit, Type);

            if (joints != null)
            {
                if (edgeSegment != null)
                {
                    IEnumerable<Point> edgeJoints = joints;
                    // When a root exists and the route has more than three joints, the edge starts
                    // at the second joint, because the root already covers the first pair. With
                    // four joints, the root gets 0 to 1 and the edge gets 1 to 3.
                    if (rootSegment != null && joints.Length > 3)
                    {
                        edgeJoints = edgeJoints.Skip(1);
                    }
                    edgeSegment.Align(edgeJoints);
                }
                if (joints.Length > 1)
                {
                    // The arrow sits on the final joint and faces the way the last leg travels.
                    ArrowSegment.Align(joints.Last(), GetArrowDirection(joints));
                }
                if (rootSegment != null && joints.Length > 1)
                {
                    rootSegment.Align(joints[0], joints[1]);
                }
            }
            else
            {
                //Clean connection points
                rootSegment?.Clear();
                edgeSegment?.Clear();
                ArrowSegment.Clear();
            }
        }

        /// <summary>
        /// Hit-tests the segments in Segments order, so an arrow hidden by BottomCollapsed is never
        /// hit.
        /// </summary>
        public Boolean ContainsPoint(Point point)
        {
            foreach (var element in Elements)
            {
                if (element.ContainsPoint(point))
                    return true;
            }

            return false;
        }

        private Boolean CanUseShortConnections(BlockPortConnector connector)
        {
            return connector.ParentContainer.CanUseShortConnections;
        }

        /// <summary>
        /// Only connectors of the same type count, so a block's first primary connector can also
        /// come after its secondary ones.
        /// </summary>
        private Boolean IsPortConnectorFirstInBlock(BlockPortConnector bpv)
        {
            return bpv.ParentContainer.Connectors.Where(c => c.ConnectorType == bpv.ConnectorType).FirstOrDefault() == bpv;
        }

        private Boolean IsPortConnectorLastInBlock(BlockPortConnector bpv)
        {
            return bpv.ParentContainer.Connectors.Where(c => c.ConnectorType == bpv.ConnectorType).LastOrDefault() == bpv;
        }

        /// <summary>
        /// Builds the type flags from both connectors. It starts with Primary or Secondary from the
        /// source, then adds External, Cross, Short or Complex, and finally the collapsed flags
        /// from region expansion. Those combinations are the ones EnumerateGuides switches on.
        /// </summary>
        private ConnectionEdgeType GetConnectionType(IOutputConnector sourcePortConnector, IInputConnector destinationPortConnector)
        {
            ConnectionEdgeType connectionEdgeType = default(ConnectionEdgeType);

            if (sourcePortConnector.ConnectorType == PortConnectorType.Primary)
            {
                connectionEdgeType |= ConnectionEdgeType.Primary;
            }
            else if (sourcePortConnector.ConnectorType == PortConnectorType.Secondary)
            {
                connectionEdgeType |= ConnectionEdgeType.Secondary;
            }

            // Either end being a non-block connector makes the link External. Differing connector
            // types add only Cross, with no Short or Complex, which matches the Cross|External
            // cases in EnumerateGuides.
            if (!(sourcePortConnector is BlockPortConnector) || !(destinationPortConnector is BlockPortConnector))
            {
                connectionEdgeType |= ConnectionEdgeType.External;

                // ConnectionType es o Externa + Short o bien Externa + Complex

                if (sourcePortConnector.ConnectorType != destinationPortConnector.ConnectorType)
                {
                    connectionEdgeType |= ConnectionEdgeType.Cross;
                }
                else if (sourcePortConnector is ExternalOutputConnector)
                {
                    // Si las filas del origen externo y destino están juntas, el tipo de conexión
                    // dependerá de si hay un único conector externo de origen conectado.
                    if (Parent.Count == 0)
                    {
                        // Short only when Parent.Count is zero at construction. Otherwise the
                        // route is Complex.
                        connectionEdgeType |= ConnectionEdgeType.Short;
                    }
                    else
                    {
                        connectionEdgeType |= ConnectionEdgeType.Complex;
                    }
                }
                else // Source conector de salida
                {
                    // Si las filas del origen externo y destino están juntas, el tipo de conexión
                    // siempre es Short.
                    connectionEdgeType |= ConnectionEdgeType.Short;
                }
            }
            else
            {
                var sourceBlockConnector = (BlockPortConnector)sourcePortConnector;
                var destinationBlockConnector = (BlockPortConnector)destinationPortConnector;

                if (sourceBlockConnector.ConnectorType != destinationBlockConnector.ConnectorType)
                {
                    connectionEdgeType |= ConnectionEdgeType.Cross;
                    
                    // A cross link is short only when the source block allows short connections
                    // and the source is the last connector of its type in that block.
                    if (CanUseShortConnections(sourceBlockConnector) &&
                        IsPortConnectorLastInBlock(sourceBlockConnector))
                    {
                        connectionEdgeType |= ConnectionEdgeType.Short;
                    }
                    else
                    {
                        connectionEdgeType |= ConnectionEdgeType.Complex;
                    }
                }
                else // Misma fila: Short or Complex
                {
                    // Same-type links are short only between adjacent blocks, with the destination
                    // block exactly one index after the source. IndexOf gives -1 for a container
                    // that is not a Block, which makes that test fail unless both are missing.
                    List<IBlock> blocks = Parent.View.Blocks.ToList();

                    var destinationBlockIndex = blocks.IndexOf(destinationBlockConnector.ParentContainer as Block);
                    var sourceBlockIndex = blocks.IndexOf(sourceBlockConnector.ParentContainer as Block);
                    // Si se puede usar shortconection y destino es el primer conector del tipo de la
                    // anterior en el mismo block y los block estan "contiguos"
                    if (CanUseShortConnections(sourceBlockConnector) &&
                        CanUseShortConnections(destinationBlockConnector) &&
                        IsPortConnectorLastInBlock(sourceBlockConnector) &&
                        IsPortConnectorFirstInBlock(destinationBlockConnector) &&
                        destinationBlockIndex - sourceBlockIndex == 1)
                    {
                        connectionEdgeType |= ConnectionEdgeType.Short;
                    }
                    else
                    {
                        connectionEdgeType |= ConnectionEdgeType.Complex;
                    }
                }
            }

            // The collapsed flags are added on top of the shape flags and are removed again before
            // the switch in EnumerateGuides.
            if (!SourceRegion.Expanded)
            {
                connectionEdgeType |= ConnectionEdgeType.TopCollapsed;
            }

            if (!DestinationRegion.Expanded)
            {
                connectionEdgeType |= ConnectionEdgeType.BottomCollapsed;
            }

            return connectionEdgeType;
        }

        /// <summary>
        /// Skipped while disposing or when hidden. The segments are drawn first and the decorators
        /// after, so the decorators appear on top. Any exception from drawing is caught here and
        /// shown in a message box unless exceptions are silenced.
        /// </summary>
        public void Paint(PaintEventArgs e)
        {
            if (IsDisposing || !Visible)
                return;
            try
            {
                foreach (var element in Segments)
                {
                    element.Paint(e);
                }
                foreach(var decorator in Decorators)
                {
                    decorator.Draw(e);
                }
            }
            catch (Exception ex)
            {
                if (!AVSSettings.Instance.Options.SilenceExceptions)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Dibuja la conexión en una matriz de color UNIFORME (Sólo la tinta, sin interpolación con
        /// los colores del fondo).
        /// </summary>
        public void DrawShadow(PaintEventArgs e, Pen shadowPen)
        {
            // Uses the caller's pen instead of CurrentPen, skips the decorators and ignores
            // Visible. The arrow is left out under BottomCollapsed, just as Segments leaves it
            // out.
            edgeSegment?.Paint(e, shadowPen);

            rootSegment?.Paint(e, shadowPen);

            if (ArrowSegment != null && !Type.Includes(ConnectionEdgeType.BottomCollapsed))
            {
                ArrowSegment.Paint(e, shadowPen);
            }

        }

        #region IProgramViewElement Members

        /// <summary>
        /// A read-only view always shows the default cursor. Otherwise the segment under the point
        /// decides.
        /// </summary>
        public virtual Cursor GetCursor(Point location, MouseButtons buttons)
        {
            if (Parent.View.Readonly)
                return Cursors.Default;

            var seg = GetElementInLocation(location, true);
            if (seg != null)
            {
                return seg.GetCursor(location, buttons);
            }
            else
            {
                return Cursors.Default;
            }
        }

        #endregion

        private void OnHighlightedChanged()
        {
            UpdatePen();
        }

        private void OnSelectedChanged()
        {
            UpdatePen();
        }

        /// <summary>
        /// Chooses the base colour by priority: hot, then selected (with a broken variant), then
        /// broken, then highlighted, then normal. A SelectedBlockInput highlight then overrides it
        /// with translucent blue. Disabled connections, and diagnostic ones outside diagnostics
        /// mode, are faded when valid and not broken.
        /// </summary>
        public void UpdatePen()
        {
            Color lineColor;

            ConnectionMode cm = Connection.Mode;

            if (IsHot)
            {
                lineColor = EditorColors.ConnectionHover;
            }
            else if (Selected)
            {
                if (Connection.IsBroken)
                {
                    lineColor = EditorColors.BrokenConnectionSelection;
                }
                else
                {
                    lineColor = EditorColors.ConnectionSelection;
                }
            }
            else if (Connection.IsBroken)
            {
                lineColor = EditorColors.BrokenConnection;
            }
            else if (!Highlight.IsEmpty)
            {
                lineColor = EditorColors.ConnectionHover;
            }
            else
            {
                lineColor = EditorColors.Connection;
            }

            if (Highlight.HighlightType == HighlightType.SelectedBlockInput)
            {
                lineColor = Color.FromArgb(150, Color.DodgerBlue);
            }
            else if (!AVSSettings.Instance.Options.ExecutionInDiagnosticsMode && !Connection.IsBroken && cm.IsValid && cm.IsDiagnostic ||
                !Connection.IsBroken && cm.IsValid && cm.IsDisabled)
            {
                // Blends one third line colour with two thirds workspace colour. Black (0,0,0)
                // over a (240,240,240) workspace gives (160,160,160).
                lineColor = Color.FromArgb(
                    (lineColor.R + EditorColors.Workspace.R * 2) / 3,
                    (lineColor.G + EditorColors.Workspace.G * 2) / 3,
                    (lineColor.B + EditorColors.Workspace.B * 2) / 3
                );
            }

            // A new pen is created on every call. The CurrentPen setter disposes the one it
            // replaces.
            CurrentPen = new Pen(lineColor, AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorConnectionLineWidth);
        }

        bool IConnectableOrigin.CanInitConnection(Point location)
        {
            return true;
        }

        /// <summary>
        /// While the output end is being reconnected, the origin is the destination port. Otherwise
        /// it is the source port, and for a grouped output it is the output matching the
        /// connection's destination port.
        /// </summary>
        Port IConnectableOrigin.Port
        {
            get
            {
                switch (State)
                {
                case ConnectionState.ReconnectingOutput:
                    return DestinationPortConnector.Port;
                case ConnectionState.Static:
                case ConnectionState.Prolonging:
                default:
                    var sourcePorts = SourcePortConnector as IOutputGroupConnector;

                    return sourcePorts != null ? sourcePorts.FindOutput(Connection.DestinationPort) : SourcePortConnector.Port;
                }
            }
        }

        /// <summary>
        /// A static line reports Unknown. During output reconnection it reports the destination's
        /// type, and in any other state the source's type.
        /// </summary>
        PortConnectorType IConnectableOrigin.ConnectorType
        {
            get
            {
                switch (State)
                {
                case ConnectionState.Static:
                    return PortConnectorType.Unknown;
                case ConnectionState.ReconnectingOutput:
                    return DestinationPortConnector.ConnectorType;
                case ConnectionState.Prolonging:
                default:
                    return SourcePortConnector.ConnectorType;
                }
            }
        }

        /// <summary>
        /// True only while the output end is being reconnected.
        /// </summary>
        bool IConnectableOrigin.IsInput
        {
            get
            {
                switch (State)
                {
                case ConnectionState.Static:
                    return false;
                case ConnectionState.ReconnectingOutput:
                    return true;
                case ConnectionState.Prolonging:
                default:
                    return false;
                }
            }
        }

        /// <summary>
        /// Starts from the first point of this line: the root's start, else the edge's first point,
        /// else the arrow. Each visible non-short line in the bunch offers its penultimate edge
        /// point, and the point moves there when that Y lies strictly between the current Y and the
        /// target Y. The order of lines matters. With start Y 100 and target Y 300, candidates 150
        /// then 250 end at 250, while 250 then 150 also stop at 250.
        /// </summary>
        Point IConnectableOrigin.GetNearestHotPoint(Point location)
        {
            Point point = location;

            if (State != ConnectionState.ReconnectingOutput)
            {
                if (rootSegment != null)
                {
                    point = rootSegment.EdgeStartPoint;
                }
                else if (edgeSegment != null)
                {
                    point = edgeSegment.Points.First();
                }
                else if (ArrowSegment != null)
                {
                    point = ArrowSegment.Location;
                }

                foreach (ConnectionLine line in Parent.ConnectionLines)
                {
                    // Non-short lines always have an edge segment, because OnTypeChanged creates
                    // one whenever IsShort is false, so dereferencing it here holds.
                    if (!line.IsShort && line.Visible)
                    {
                        // Alias de las coordenadas a comparar (punto penúltimo de la conexión)
                        Point o = line.edgeSegment.Points.ElementAt(line.edgeSegment.Points.Count() - 2);

                        if (o.Y > point.Y && o.Y < location.Y)
                        {
                            point = o;
                        }
                    }
                }
            }
            else
            {
                // While reconnecting the output end, the anchor is the last point of the edge,
                // which requires this line to have one.
                point = edgeSegment.Points.Last();
            }

            return point;
        }

        protected Boolean IsDisposing { get; private set; }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once. The managed path raises IsDisposing so Paint stops drawing, releases the pen
        /// through the CurrentPen setter and calls the OnDisposing hook. The finalizer path only
        /// marks the line as disposed.
        /// </summary>
        private void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    IsDisposing = true;
                    CurrentPen = null;

                    OnDisposing();
                }

                disposed = true;
            }
        }

        ~ConnectionLine()
        {
            Dispose(false);
        }

        /// <summary>
        /// An empty hook for derived types, called once during managed disposal after the pen is
        /// released.
        /// </summary>
        protected virtual void OnDisposing()
        {
        }

        /// <summary>
        /// Returns the first segment containing the point, in root, edge, arrow order, or null when
        /// none contains it.
        /// </summary>
        public IProgramViewElement GetElementInLocation(Point location, bool snap)
        {
            foreach (var element in Segments)
            {
                if (element.ContainsPoint(location))
                    return element;
            }

            return null;
        }

        public enum LineDirection
        {
            None,
            Left,
            Down,
            Right,
        }

        /// <summary>
        /// Yields the root, then the edge, then the arrow. This order is both the paint order and
        /// the hit-test priority. The arrow is omitted when the bottom region is collapsed.
        /// </summary>
        public IEnumerable<IProgramViewElement> Segments
        {
            get
            {
                if (rootSegment != null)
                {
                    yield return rootSegment;
                }

                if (edgeSegment != null)
                {
                    yield return edgeSegment;
                }

                if (ArrowSegment != null && !Type.Includes(ConnectionEdgeType.BottomCollapsed))
                {
                    yield return ArrowSegment;
                }
            }
        }

        public IEnumerable<IDecorator<ConnectionLine>> Decorators
        {
            get
            {
                if (issuesDecorator != null)
                {
                    yield return issuesDecorator;
                }
            }
        }

        public ConnectionArrow ArrowSegment { get; }

        /// <summary>
        /// Returns null when the line links a collapsed region to itself, or when either end point
        /// is Point.Empty. The first cross row position is passed as a deferred call: the bottom of
        /// the source block, or 0 for a non-block output.
        /// </summary>
        private Point[] BuildJoints(IOutputConnector outputConnector, IInputConnector inputConnector, Int32 gridUnit, ConnectionEdgeType type)
        {
            if (ReferenceEquals(SourceRegion, DestinationRegion) && !SourceRegion.Expanded)
            {
                return null;
            }
            var pocInitPoint = FindPortConnectorHotPoint(outputConnector as PortConnector, type, gridUnit, SourceRegion);
            var pocEndPoint = FindPortConnectorHotPoint(inputConnector as PortConnector, type, gridUnit, DestinationRegion);

            if (pocInitPoint.IsEmpty || pocEndPoint.IsEmpty)
            {
                return null;
            }

            return GetJoints(pocInitPoint, pocEndPoint, type, MarginCoordinates,
                () => (outputConnector as BlockOutputConnector)?.ParentContainer.ActiveRect.Bottom ?? 0).ToArray();

        }

        /// <summary>
        /// Static, so a route can be computed from two points, a type and margins without a
        /// ConnectionLine instance.
        /// </summary>
        internal static IEnumerable<Point> GetJoints(Point startPoint, Point endPoint, ConnectionEdgeType type, ConnectionMarginCoordinates margins,
            Func<int> getFirstCrossRowPosition)
        {
            return ConnectionSnapPoint.Navigate(startPoint, endPoint, ConnectionSnapPoint.EnumerateGuides(startPoint, endPoint, type, margins, getFirstCrossRowPosition));
        }
        public enum ConnectionSnapOrientation
        {
            Horizontal,
            Vertical
        }

        /// <summary>
        /// One routing guide. A horizontal guide fixes Y and a vertical guide fixes X, and equality
        /// compares both the orientation and the position.
        /// </summary>
        private struct ConnectionSnapPoint : IEquatable<ConnectionSnapPoint>
        {
            public ConnectionSnapOrientation Orientation { get; }
            public Int32 Position { get; }

            public ConnectionSnapPoint(ConnectionSnapOrientation orientation, Int32 position)
            {
                Orientation = orientation;
                Position = position;
            }

            /// <summary>
            /// Builds a guide a given length away from a point. Left and Right give vertical guides
            /// at X minus or plus the length, and Down gives a horizontal guide at Y plus the
            /// length.
            /// </summary>
            public ConnectionSnapPoint(Point point, LineDirection direction, int length)
                :this()
            {
                switch (direction)
                {
                    case LineDirection.Left:
                        Orientation = ConnectionSnapOrientation.Vertical;
                        Position = point.X - length;
                        break;
                    case LineDirection.Down:
                        Orientation = ConnectionSnapOrientation.Horizontal;
                        Position = point.Y + length;
                        break;
                    case LineDirection.Right:
                        Orientation = ConnectionSnapOrientation.Vertical;
                        Position = point.X + length;
                        break;
                    default:
                        Orientation = ConnectionSnapOrientation.Horizontal;
                        Position = point.X;
                        break;
                }
            }

            public Boolean Equals(ConnectionSnapPoint other)
            {
                return other.Position == Position && other.Orientation == Orientation;
            }

            public override Boolean Equals(Object obj)
            {
                return (obj is ConnectionSnapPoint) && Equals((ConnectionSnapPoint)obj);
            }

            /// <summary>
            /// Hashes the same two members that Equals compares, so equal guides get equal hashes.
            /// </summary>
            public override Int32 GetHashCode()
            {
                return -7664672 ^ Orientation.GetHashCode() ^ Position.GetHashCode();
            }

            public override String ToString()
            {
                return "ConnectionSnapPoint";
            }

            public static Boolean operator ==(ConnectionSnapPoint g1, ConnectionSnapPoint g2)
            {
                return g1.Equals(g2);
            }

            public static Boolean operator !=(ConnectionSnapPoint g1, ConnectionSnapPoint g2)
            {
                return !g1.Equals(g2);
            }

            /// <summary>
            /// Yields the start, then one point per guide, each changing only the coordinate its
            /// guide fixes, then the end. The result always has the guide count plus two points.
            /// Start (100,50) with guides vertical 80 and horizontal 200 gives (100,50), (80,50),
            /// (80,200) and then the end point.
            /// </summary>
            public static IEnumerable<Point> Navigate(Point startPoint, Point endPoint, IEnumerable<ConnectionSnapPoint> guides)
            {
                Point currentPoint = startPoint;

                yield return currentPoint;

                foreach (var guide in guides)
                {
                    if (guide.Orientation == ConnectionSnapOrientation.Horizontal)
                        currentPoint.Y = guide.Position;
                    else
                        currentPoint.X = guide.Position;

                    yield return currentPoint;
                }

                yield return endPoint;
            }

            /// <summary>
            /// The collapsed flags are stripped before the switch so that only the shape selects a
            /// case. They are still tested separately to skip the legs into collapsed regions. When
            /// every bit of Collapsed is set, no guides are produced and the route runs straight
            /// from start to end.
            /// </summary>
            public static IEnumerable<ConnectionSnapPoint> EnumerateGuides(Point startPoint, Point endPoint, ConnectionEdgeType type, ConnectionMarginCoordinates margins, Func<int> getFirstCrossRowPosition)
            {
                if (getFirstCrossRowPosition == null)
                    throw new ArgumentNullException(nameof(getFirstCrossRowPosition));

                ConnectionEdgeType connExtType = type & ~(ConnectionEdgeType.BottomCollapsed | ConnectionEdgeType.TopCollapsed);

                bool collapsedStart = (type & ConnectionEdgeType.TopCollapsed) == ConnectionEdgeType.TopCollapsed;
                bool collapsedEnd = (type & ConnectionEdgeType.BottomCollapsed) == ConnectionEdgeType.BottomCollapsed;

                if ((type & ConnectionEdgeType.Collapsed) == ConnectionEdgeType.Collapsed)
                {
                    yield break;
                }

                switch (connExtType)
                {
                // Complex and external non-short routes first move to a margin column beside the
                // destination, then drop to the destination's Y. Primary non-cross at end X 300
                // with shift 12, left column 1 and unit 10 gives 300 - 12 - 0 - 10 = 278. Cross
                // types move out by half a unit more.
                case ConnectionEdgeType.Primary | ConnectionEdgeType.Complex:
                case ConnectionEdgeType.Secondary | ConnectionEdgeType.Complex:
                case ConnectionEdgeType.Primary | ConnectionEdgeType.Cross | ConnectionEdgeType.External:
                case ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross | ConnectionEdgeType.External:
                case ConnectionEdgeType.Primary | ConnectionEdgeType.Complex | ConnectionEdgeType.External:
                case ConnectionEdgeType.Secondary | ConnectionEdgeType.Complex | ConnectionEdgeType.External:
                    if (!collapsedStart)
                    {
                        if (collapsedEnd)
                        {
                            yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Vertical, endPoint.X);
                        }
                        else
                        {
                            int crossHalfStepExtra = (type & ConnectionEdgeType.Cross) == ConnectionEdgeType.Cross ?
                                ConnectionsGrid.Unit / 2 : 0;

                            if ((type & (ConnectionEdgeType.Primary | ConnectionEdgeType.Cross)) == ConnectionEdgeType.Primary ||
                                (type & (ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross)) == (ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross))
                            {
                                yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Vertical, endPoint.X - FirstColumnShift - crossHalfStepExtra - margins.LeftColumnId * ConnectionsGrid.Unit);
                            }
                            else
                            {
                                yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Vertical, endPoint.X + FirstColumnShift + crossHalfStepExtra + margins.RightColumnId * ConnectionsGrid.Unit);
                            }
                        }
                    }

                    // A collapsed end omits the final horizontal leg. Jumping to the short case
                    // only ends the enumeration.
                    if (collapsedEnd)
                        goto case ConnectionEdgeType.Primary | ConnectionEdgeType.Short;

                    yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Horizontal, endPoint.Y);
                    goto case ConnectionEdgeType.Primary | ConnectionEdgeType.Short;
                // Internal cross routes leave the source side (complex routes through a margin
                // column first), run along a row below the source block, cross to the opposite
                // margin near the destination, and then drop to its Y. With block bottom 400,
                // margin bottom 2 and unit 10, the row sits at 420 for primary and 415 for
                // secondary.
                case ConnectionEdgeType.Primary | ConnectionEdgeType.Cross | ConnectionEdgeType.Short:
                case ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross | ConnectionEdgeType.Short:
                case ConnectionEdgeType.Primary | ConnectionEdgeType.Cross | ConnectionEdgeType.Complex:
                case ConnectionEdgeType.Secondary | ConnectionEdgeType.Cross | ConnectionEdgeType.Complex:
                    if (!collapsedStart)
                    {
                        if (type.Includes(ConnectionEdgeType.Complex))
                        {
                            if (type.Includes(ConnectionEdgeType.Primary))
                            {
                                yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Vertical, startPoint.X - FirstColumnShift - margins.LeftColumnId * ConnectionsGrid.Unit);
                            }
                            else
                            {
                                yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Vertical, startPoint.X + FirstColumnShift + margins.RightColumnId * ConnectionsGrid.Unit);
                            }
                        }

                        if (type.Includes(ConnectionEdgeType.Primary))
                        {
                            yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Horizontal, getFirstCrossRowPosition() + margins.Bottom * ConnectionsGrid.Unit);
                        }
                        else
                        {
                            yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Horizontal, getFirstCrossRowPosition() + margins.Bottom * ConnectionsGrid.Unit - ConnectionsGrid.Unit / 2);
                        }

                        if (collapsedEnd)
                        {
                            yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Vertical, endPoint.X);
                        }
                        else
                        {
                            if (type.Includes(ConnectionEdgeType.Primary))
                            {
                                yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Vertical, endPoint.X + FirstColumnShift + margins.RightColumnId * ConnectionsGrid.Unit + ConnectionsGrid.Unit / 2);
                            }
                            else
                            {
                                yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Vertical, endPoint.X - FirstColumnShift - margins.LeftColumnId * ConnectionsGrid.Unit - ConnectionsGrid.Unit / 2);
                            }
                        }
                    }

                    if (collapsedEnd)
                        goto case ConnectionEdgeType.Primary | ConnectionEdgeType.Short;

                    yield return new ConnectionSnapPoint(ConnectionSnapOrientation.Horizontal, endPoint.Y);
                    goto case ConnectionEdgeType.Primary | ConnectionEdgeType.Short;
                // Short routes need no guides, so Navigate joins start and end directly.
                case ConnectionEdgeType.Primary | ConnectionEdgeType.Short:
                case ConnectionEdgeType.Secondary | ConnectionEdgeType.Short:
                case ConnectionEdgeType.Primary | ConnectionEdgeType.Short | ConnectionEdgeType.External:
                case ConnectionEdgeType.Secondary | ConnectionEdgeType.Short | ConnectionEdgeType.External:
                    break;
                // Any combination not listed above throws, and Align lets that exception
                // propagate.
                default:
                    throw new InvalidOperationException();
                }
            }
        }
    }
}

/*
 * Shows one side of a macrofilter variant in the program editor as a block: its inputs, outputs or
 * register start and end ports, chosen by a flag-style MacrofilterBlockType. The constructor
 * stores the variant and type, builds connectors from Ports (hidden ports skipped), lets
 * subclasses add inner connection lines, then creates the label, the "Add ..." hot links and, when
 * the parent macro has help text, an inline comment editor bound to that help. Align first
 * positions the block and then recomputes every inner line, and Paint draws the base block before
 * those lines. A hot link click goes through AddPort, which asks the controller's ProgramModifier
 * for a new input, output or register with a default name.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
namespace WelreVio.Controls.ProgramEditor
{
    using TallaRo.Controls.Drawing;
    using ZENLEVIO.Common;
    using WelreVio.Controls.ProgramEditor.Accessibility;
    using WelreVio.Controls.ProgramEditor.ConnectionLines;
    using Program.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using ArrowDirection = WelreVio.Controls.ProgramEditor.ConnectionLines.ArrowDirection;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// View representing a macrofilter I/O block (inputs or outputs).
    /// </summary>
    internal class MacrofilterIOBlock : Block, IMacrofilterIOBlock
    {
        #region nested classes

        /// <summary>
        /// Polyline inside the block that joins two connectors, or one connector to the block's top
        /// or bottom edge when the other is null; solid when Highlighted, dashed otherwise.
        /// </summary>
        public class InnerConnection
        {
            /// <summary>
            /// Spreads parallel lines apart: the horizontal run is shift * (1 + Column * 0.5), so
            /// column 0 moves one arrow length and column 2 moves two.
            /// </summary>
            int Column { get; set; }

            #region fields

            System.Drawing.Point[] points;
            BlockPortConnector sourceConnector;
            BlockPortConnector destinationConnector;
            MacrofilterIOBlock parentBlock;

            #endregion fields

            #region properties

            public bool Highlighted { get; set; }

            public BlockPortConnector SourceConnector { get { return this.sourceConnector; } }
            public BlockPortConnector DestinationConnector { get { return this.destinationConnector; } }

            #endregion properties

            #region constructors

            public InnerConnection(MacrofilterIOBlock parentBlock, BlockPortConnector sourceConnector, BlockPortConnector destinationConnector, int column)
            {
                this.parentBlock = parentBlock;
                this.sourceConnector = sourceConnector;
                this.destinationConnector = destinationConnector;

                // Align fills exactly three points for a line that ends at a block edge and four
                // for a connector-to-connector line. If both connectors are null, no Align branch
                // runs and the three points keep their default values.
                if (sourceConnector == null || destinationConnector == null)
                    this.points = new Point[3];
                else
                    this.points = new Point[4];

                Column = column;
                // Points are computed right away, so Paint has a usable shape even before the
                // owning block's Align runs.
                this.Align();
            }

            #endregion constructors

            #region methods

            /// <summary>
            /// Horizontal unit for the offset run: the normal arrow length at the current editor
            /// scale, so the spacing grows with zoom.
            /// </summary>
            private float GetInnerConnectionShift()
            {
                return ArrowRenderer.MeasureArrowLength(ArrowElement.Normal, AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorScale);
            }

            /// <summary>
            /// Returns the connector's right edge for Primary connectors and its left edge
            /// otherwise, both at the hot point's height.
            /// </summary>
            private Point GetPortInnerHotPoint(PortConnector connector)
            {
                if (connector.ConnectorType == PortConnectorType.Primary)
                {
                    return new Point(
                        connector.Location.X + connector.Size.Width,
                        connector.HotPoint.Y);
                }
                else
                {
                    return new Point(
                        connector.Location.X,
                        connector.HotPoint.Y);
                }
            }

            public void Align()
            {
                if (this.sourceConnector != null && this.destinationConnector != null)
                {
                    // +1 sends the run rightwards from a Primary source and -1 leftwards; only the
                    // source type decides this.
                    int direction = this.sourceConnector.ConnectorType == PortConnectorType.Primary ? 1 : -1;
                    Point sstart = this.GetPortInnerHotPoint(this.sourceConnector);

                    this.points[0] = this.GetPortInnerHotPoint(this.sourceConnector);
                    this.points[3] = this.GetPortInnerHotPoint(this.destinationConnector);

                    // Example: source edge at X=50, shift 10, Column 1, direction 1 gives
                    // points[1].X = 50 + 10 * 1.5 = 65. points[2] then drops vertically at X=65 to
                    // the destination's Y, and points[3] ends on the destination.
                    this.points[1] = new Point((int)(this.points[0].X + GetInnerConnectionShift() * (1 + Column * 0.5f) *direction), this.points[0].Y);
                    this.points[2] = new Point(points[1].X, points[3].Y);
                }
                else if (this.destinationConnector != null)
                {
                    int direction = this.destinationConnector.ConnectorType == PortConnectorType.Primary ? 1 : -1;

                    Point end = this.GetPortInnerHotPoint(this.destinationConnector);

                    // With no source, the line starts one pixel below the block's top edge at the
                    // offset X, goes down to the destination's height, then across into the
                    // destination.
                    this.points[0] = new Point((int)(end.X + GetInnerConnectionShift() * (1 + Column * 0.5f) * direction), parentBlock.ActiveRect.Top + 1);
                    this.points[1] = new Point(this.points[0].X, end.Y);
                    this.points[2] = end;
                }
                else if (this.sourceConnector != null)
                {
                    int direction = this.sourceConnector.ConnectorType == PortConnectorType.Primary ? 1 : -1;
                    this.points[0] = this.GetPortInnerHotPoint(this.sourceConnector);
                    this.points[1] = new Point((int)(points[0].X + GetInnerConnectionShift() * (1 + Column * 0.5f) * direction), points[0].Y);
                    // With no destination, the line leaves the source, runs out by the offset and
                    // then drops to the bottom of the block's ActiveRect.
                    this.points[2] = new Point(points[1].X, parentBlock.ActiveRect.Bottom);
                }
            }

            public void Paint(PaintEventArgs e)
            {
                // A new pen is made on each call and disposed at the end of the method.
                Pen pen = new Pen(Color.FromArgb(112, 124, 159));
                pen.Width = 1.0f;
                if (!this.Highlighted)
                    pen.DashStyle = DashStyle.Dash;

                e.Graphics.DrawLines(pen, this.points);
                if (this.destinationConnector != null)
                {
                    // The arrowhead is drawn only when a destination exists. It sits on the last
                    // point, points right for a Primary destination and left otherwise, is scaled
                    // to 0.6 of the canvas scale and is filled with the block background.
                    ArrowRenderer.DrawArrow(
                        e,
                        ArrowElement.Normal,
                        this.destinationConnector.ConnectorType == PortConnectorType.Primary ? ArrowDirection.Right : ArrowDirection.Left,
                        this.points[this.points.Length - 1],
                        pen.Color,
                        0.6f * this.parentBlock.View.Canvas.Settings.ProgramEditorScale,
                        EditorBrushes.BlockBackground.Color);
                }

                pen.Dispose();
            }

            #endregion methods
        }

        #endregion nested classes

        #region fields

        /// <summary>
        /// Filled once in the constructor by PopulateInnerConnections and realigned on every Align.
        /// </summary>
        private readonly List<InnerConnection> innerConnections;
        /// <summary>
        /// Built once in the constructor from Ports, so ports added later appear only when a new
        /// block is created.
        /// </summary>
        private readonly List<BlockPortConnector> connectors;

        #endregion fields

        #region properties

        public IEnumerable<InnerConnection> InnerConnections
        {
            get { return this.innerConnections; }
        }

        public override IEnumerable<BlockPortConnector> Connectors
        {
            get { return this.connectors; }
        }

        /// <summary>
        /// Yields the parts in a fixed order: body, optional label, icon, optional comment editor,
        /// connectors, then add-port links.
        /// </summary>
        public override IEnumerable<IBlockComponent> Components
        {
            get
            {
                yield return this.Body;
                if (this.Label != null)
                    yield return Label;

                yield return Icon;

                //show comment only for inputs
                if (BlockType == MacrofilterBlockType.Inputs && this.CommentEditor != null && Canvas.Settings.ShowComments)
                {
                    // The editor is shown when it has text or is being edited; an empty, inactive
                    // editor is left out.
                    if (!string.IsNullOrEmpty(this.CommentEditor.Comment) || this.CommentEditor.Active)
                        yield return this.CommentEditor;
                }

                foreach (BlockPortConnector connector in this.Connectors)
                {
                    yield return connector;
                }

                // The add-port links are left out completely when quick command access is set to
                // Hide.
                if (Canvas.Settings.QuickCommandAccess != QuickCommandAccess.Hide)
                {
                    foreach (HotLink link in addPortLinks)
                    {
                        yield return link;
                    }
                }
            }
        }

        #endregion properties

        public MacrofilterBlockType BlockType { get; private set; }
        public Program.MacrofilterVariant MacrofilterVariant { get; private set; }

        /// <summary>
        /// The I/O block is never treated as disabled or diagnostic through this and the next three
        /// states.
        /// </summary>
        protected override bool IsBlockDisactivatedByNonDiagnosticExecution
        {
            get { return false; }
        }

        protected override bool IsBlockManuallyDisabled
        {
            get { return false; }
        }

        protected override bool IsBlockDisabledHereditary
        {
            get { return false; }
        }

        protected override bool IsBlockMarkedAsDiagnostic
        {
            get { return false; }
        }

        protected override bool IsDisabledByErrorHandler
        {
            get
            {
                // An Outputs or NextRegisters block counts as disabled when the variant cannot
                // assign outputs. CanReceive also checks this value.
                bool outputPromoting = (BlockType == MacrofilterBlockType.Outputs || BlockType == MacrofilterBlockType.NextRegisters) && !MacrofilterVariant.CanAssignOutputs;
                return outputPromoting;
            }
        }

        /// <summary>
        /// Each flag present in BlockType adds its own ports, so a combined type yields the groups
        /// in the order inputs, previous registers, next registers, outputs. Port properties are
        /// matched to a group by the kind of their base port.
        /// </summary>
        public override IEnumerable<Program.Port> Ports
        {
            get
            {
                if ((BlockType & MacrofilterBlockType.Inputs) == MacrofilterBlockType.Inputs)
                {
                    foreach (Program.MacrofilterVariantInput input in this.MacrofilterVariant.Inputs)
                        yield return input;

                    foreach (Program.MacrofilterVariantStartPortProperty property in this.MacrofilterVariant.StartPortProperties)
                    {
                        if (property.BasePort.Parent is Program.MacrofilterInput)
                            yield return property;
                    }
                }

                if ((BlockType & MacrofilterBlockType.PrevRegisters) == MacrofilterBlockType.PrevRegisters)
                {
                    foreach (Program.RegisterVariantStartPort register in this.MacrofilterVariant.RegisterStartPorts)
                        yield return register;

                    foreach (Program.MacrofilterVariantStartPortProperty property in this.MacrofilterVariant.StartPortProperties)
                    {
                        if (property.BasePort is Program.RegisterVariantStartPort)
                            yield return property;
                    }
                }

                if ((BlockType & MacrofilterBlockType.NextRegisters) == MacrofilterBlockType.NextRegisters)
                {
                    foreach (Program.RegisterVariantEndPort register in this.MacrofilterVariant.RegisterEndPorts)
                        yield return register;

                    foreach (Program.MacrofilterVariantEndPortProperty property in this.MacrofilterVariant.EndPortProperties)
                    {
                        Program.MacrofilterEndPortProperty parent = property.Parent as Program.MacrofilterEndPortProperty;
                        if (parent?.BasePort is Program.RegisterVariantableEndPort)
                            yield return property;
                    }
                }

                if ((BlockType & MacrofilterBlockType.Outputs) == MacrofilterBlockType.Outputs)
                {
                    // Outputs are joined with end port properties whose base port is a
                    // MacrofilterOutput. The sequence is lazy and is enumerated twice below,
                    // diagnostic ports first, then the rest.
                    IEnumerable<Program.VariantEndPort> outputs = this.MacrofilterVariant.Outputs.OfType<Program.VariantEndPort>()
                        .Concat<Program.VariantEndPort>(this.MacrofilterVariant.EndPortProperties.Where(port => (((Program.VariantEndPort)port).Parent as Program.MacrofilterEndPortProperty)?.BasePort is Program.MacrofilterOutput));

                    foreach (Program.VariantEndPort output in outputs.Where(o => o.IsDiagnostic))
                        yield return output;

                    foreach (Program.VariantEndPort output in outputs.Where(o => !o.IsDiagnostic))
                        yield return output;
                }
            }
        }

        /// <summary>
        /// Filled in the constructor according to the block type and the parent macro's use type.
        /// </summary>
        private List<HotLink> addPortLinks = new List<HotLink>();

        public MacrofilterIOBlock(IProgramView view, IBlockLayoutManager layoutManager, ArraySyncVisualizationManager arraySyncVisualizationManager, Program.MacrofilterVariant macrofilterVariant, MacrofilterBlockType macrofilterBlockType)
            : base(view, layoutManager, arraySyncVisualizationManager)
        {
            this.MacrofilterVariant = macrofilterVariant;
            this.BlockType = macrofilterBlockType;

            // CreateConnectors reads Ports, so MacrofilterVariant and BlockType must be set before
            // this line.
            this.connectors = this.CreateConnectors(macrofilterBlockType, view).ToList();
            this.TryAddPortHider();

            this.innerConnections = new List<InnerConnection>();
            // The base implementation adds nothing. Because this runs after the connectors exist,
            // overrides can look them up with GetPortConnector.
            this.PopulateInnerConnections(innerConnections);

            this.Label = this.CreateBlockLabel();

            // The Add Input and Add Output links appear only for macros with Normal use type,
            // while register links appear whatever the use type.
            if (macrofilterVariant.ParentMacro.UseType == Program.MacroUseType.Normal)
            {
                if ((BlockType & MacrofilterBlockType.Inputs) == MacrofilterBlockType.Inputs)
                    addPortLinks.Add(CreateLink(Translator.Tr("Add Input"), MacrofilterBlockType.Inputs));
            }

            if ((BlockType & MacrofilterBlockType.PrevRegisters) == MacrofilterBlockType.PrevRegisters)
                addPortLinks.Add(CreateLink(Translator.Tr("Add Register"), MacrofilterBlockType.PrevRegisters));
            if ((BlockType & MacrofilterBlockType.NextRegisters) == MacrofilterBlockType.NextRegisters)
                addPortLinks.Add(CreateLink(Translator.Tr("Add Register"), MacrofilterBlockType.NextRegisters));

            if (macrofilterVariant.ParentMacro.UseType == Program.MacroUseType.Normal)
            {
                if ((BlockType & MacrofilterBlockType.Outputs) == MacrofilterBlockType.Outputs)
                    addPortLinks.Add(CreateLink(Translator.Tr("Add Output"), MacrofilterBlockType.Outputs));
            }

            // The comment editor reads and writes ParentMacro.Help directly. With empty help no
            // editor is created, so this block offers no place to enter help.
            if (!string.IsNullOrEmpty(macrofilterVariant.ParentMacro.Help))
            {
                CommentEditor = new InlineCommentEditor(view)
                {
                    MinimalMode = view.Canvas.Settings.EditorViewType == EditorViewType.Minimal,
                    Padding = CommentPadding,
                    ParentBlock = this
                };

                CommentEditor.CommentTextRequested += delegate
                {
                    return macrofilterVariant.ParentMacro.Help;
                };

                CommentEditor.CommentTextChanged += delegate(string text)
                {
                    macrofilterVariant.ParentMacro.Help = text;
                };
            }
        }

        /// <summary>
        /// The link captures its port type, and a click passes the clicking controller to AddPort.
        /// </summary>
        private HotLink CreateLink(string label, MacrofilterBlockType type)
        {
            HotLink link = new HotLink(
                label,
                (location, controller) =>
                {
                    AddPort(controller, type);
                });

            link.CanHide = true;
            link.Visible = DefaultQuickCommandElementVisibility;
            // In the minimal view the link background is transparent; otherwise it matches the
            // block.
            link.BackgroundColor = View.Canvas.Settings.EditorViewType == EditorViewType.Minimal ? Color.Transparent : BackgroundColor;

            return link;
        }

        /// <summary>
        /// Breakpoint markers are added only when BlockType equals Outputs exactly. Before and
        /// after flags can both be set, which adds two decorators.
        /// </summary>
        protected override IEnumerable<IDecorator<IBlock>> GetDecorators()
        {
            foreach (var d in base.GetDecorators())
                yield return d;

            if (BlockType == MacrofilterBlockType.Outputs)
            {
                if (this.MacrofilterVariant.OutputsExecutionBreakpointLocation.HasFlag(Program.ExecutionBreakPointLocation.BeforeStepExecution))
                {
                    yield return new ProgramBreakPointDecorator(this, BreakPointDecoratorPosition.BeforeBlock);
                }
                if (this.MacrofilterVariant.OutputsExecutionBreakpointLocation.HasFlag(Program.ExecutionBreakPointLocation.AfterStepExecution))
                {
                    yield return new ProgramBreakPointDecorator(this, BreakPointDecoratorPosition.AfterBlock);
                }
            }
        }

        /// <summary>
        /// Maps StartPorts to Inputs and EndPorts to Outputs; any other value passes through
        /// unchanged.
        /// </summary>
        protected MacrofilterBlockType DefaultPortType
        {
            get
            {
                switch (BlockType)
                {
                    case MacrofilterBlockType.StartPorts: return MacrofilterBlockType.Inputs;
                    case MacrofilterBlockType.EndPorts: return MacrofilterBlockType.Outputs;
                    default: return BlockType;
                }
            }
        }

        protected void AddPort()
        {
            AddPort(View.ViewController, DefaultPortType);
        }

        /// <summary>
        /// Each kind gets a default name built from "in", "out" or "reg" for the parent macro. Both
        /// register kinds add the same macro register. Any other type, such as a combined flag,
        /// matches no case and adds nothing.
        /// </summary>
        protected void AddPort(IViewController controller, MacrofilterBlockType type)
        {
            switch (type)
            {
                case MacrofilterBlockType.Inputs:
                    controller.ProgramModifier.AddMacrofilterInput(MacrofilterVariant.ParentMacro, ProgramModifier.GetDefaultPortName(MacrofilterVariant.ParentMacro, "in", "Name"), null, null);
                    break;
                case MacrofilterBlockType.Outputs:
                    controller.ProgramModifier.AddMacrofilterOutput(MacrofilterVariant.ParentMacro, ProgramModifier.GetDefaultPortName(MacrofilterVariant.ParentMacro, "out", "Name"), null, false, false);
                    break;
                case MacrofilterBlockType.PrevRegisters:
                case MacrofilterBlockType.NextRegisters:
                    controller.ProgramModifier.AddMacrofilterRegister(MacrofilterVariant.ParentMacro, ProgramModifier.GetDefaultPortName(MacrofilterVariant.ParentMacro, "reg", "Name"), null);
                    break;
            }
        }

        /// <summary>
        /// Gives the input's position among inputs of the same primary-display kind that are the
        /// default source of a register or output. Register sources sort first by register index,
        /// and output sources sort after them at output index plus register count: with two
        /// registers, an input feeding output 1 gets key 3 and one feeding register 0 gets 0.
        /// Returns -1 if the input feeds neither.
        /// </summary>
        private int GetInnerColumn(Program.MacrofilterInput input)
        {
            List<Program.MacrofilterInput> inputs = input.ParentMacro.Inputs
                .Where(mi => input.DataType.IsTypeDisplayedAsPrimary() == mi.DataType.IsTypeDisplayedAsPrimary() && (input.ParentMacro.Registers.Any(r => r.DefaultSourceInput == mi)
                    || input.ParentMacro.Outputs.Any(o => o.DefaultSourceInput == mi)))
                .OrderBy(mi =>
                {
                    int found = input.ParentMacro.Outputs.ToList().FindIndex(o => o.DefaultSourceInput == mi);

                    if (found >= 0)
                        return found + input.ParentMacro.Registers.Count;
                    else return input.ParentMacro.Registers.ToList().FindIndex(r => r.DefaultSourceInput == mi);
                })
                .ToList();

            return inputs.IndexOf(input);
        }

        /// <summary>
        /// Returns null when no connector has that port, for example when the port is hidden.
        /// </summary>
        private BlockPortConnector GetPortConnector(Program.Port port)
        {
            return this.Connectors.Where(c => c.Port == port).FirstOrDefault();
        }

        protected virtual void PopulateInnerConnections(List<InnerConnection> connections)
        {
        }

        public override void Align(Point position, int width)
        {
            // The base Align runs first, so connector locations and ActiveRect are up to date
            // before the inner lines are recomputed from them.
            base.Align(position, width);

            foreach (InnerConnection innerConnection in this.InnerConnections)
            {
                innerConnection.Align();
            }
        }

        #region Execution

        public override Program.InstanceExecutionResult GetExecutionResults()
        {
            // Results come from the view's current variant and instance, filtered by this block's
            // type.
            return ResultsProvider.GetMacrofilterExecutionResults(this.View.MacrofilterVariant, this.View.MacrofilterInstance, BlockType);
        }

        #endregion Execution

        #region creating connectors

        /// <summary>
        /// Creates connectors for block.
        /// </summary>
        /// <param name="blockType">Block type.</param>
        /// <returns>Enumerator over resulted connectors.</returns>
        protected virtual IEnumerable<BlockPortConnector> CreateConnectors(MacrofilterBlockType blockType, IProgramView view)
        {
            List<BlockPortConnector> connectors = new List<BlockPortConnector>();

            // When array synchronization is shown, connectors need an instance, so a view without
            // one throws.
            if (view.Canvas.Settings.ShowArraySynchronizationInProgramEditor && view.MacrofilterInstance == null)
                throw new ApplicationException("Macrofilter selected in Program Editor doesn't have any instances.");

            // The start-ports branch wins: if both bit groups are set, only start-port connectors
            // are made. Start ports become output connectors that feed the graph, and ports whose
            // parent is a fork get a VariantStartConnector.
            if ((blockType & MacrofilterBlockType.StartPorts) != 0)
            {
                connectors.AddRange(
                    this.Ports.OfType<Program.VariantStartPort>().Where(output =>
                    {
                            Program.IHideablePort hideablePort = output as Program.IHideablePort;
                            return hideablePort == null || !hideablePort.IsHidden;
                    }).Select<Program.VariantStartPort, BlockOutputConnector>(input =>
                    {
                        if (!input.Parent.IsFork)
                            return new BlockOutputConnector(input, this, GetArraySyncVisualization(input, view.MacrofilterVariant, view.MacrofilterInstance));
                        return new VariantStartConnector(input, this, this.GetArraySyncVisualization(input, view.MacrofilterVariant, view.MacrofilterInstance));
                    }));
            }
            else if ((blockType & MacrofilterBlockType.EndPorts) != 0)
            {
                // End ports become input connectors. Their array-sync visualization is built from
                // the instance only, with no variant passed.
                connectors.AddRange(
                    this.Ports.OfType<Program.InputPort>().Where(output =>
                    {
                            Program.IHideablePort hideablePort = output as Program.IHideablePort;
                            return hideablePort == null || !hideablePort.IsHidden;
                    }).Select(output => new BlockInputConnector(output, this, GetArraySyncVisualization(output, null, view.MacrofilterInstance))));
            }
            return connectors;
        }

        #endregion creating connectors

        #region painting

        public override void Paint(PaintEventArgs e)
        {
            base.Paint(e);
            // Inner lines are painted only when the clip region overlaps the block's active area.
            if (e.Graphics.ClipBounds.IntersectsWith(this.ActiveRect))
            {
                foreach (InnerConnection innerConnection in this.InnerConnections)
                {
                    innerConnection.Paint(e);
                }
            }
        }

        #endregion painting

        #region interfaces

        #region IDnDReceptor Members

        public bool CanReceive(Point location)
        {
            // A drop is accepted only inside ActiveRect and only while the block is not disabled
            // by the error handler rule above.
            return !this.IsDisabledByErrorHandler && this.ActiveRect.Contains(location);
        }

        #endregion

        #endregion

        /// <summary>
        /// Creates specific label for the block.
        /// </summary>
        /// <returns>The label object (or null)</returns>
        protected override IBlockLabel CreateBlockLabel()
        {
            // The label is produced by the shared factory from the block type and the view.
            return BlockLabel.Factory.CreateMacrofilterIOBlockName(this.BlockType, this.View);
        }

        public override AccessibleObject CreateAccessibleObject()
        {
            // The accessible object is attached to the control of the view's program canvas.
            return new MacrofilterIOBlockAccessibleObject(this, this.View.ViewController.ProgramCanvas.GetControl());
        }
    }
}

/*
 * Lays out and drives the minimal program editor view, which shows a macrofilter variant as
 * regions holding a vertical column of blocks. MinimalProgramView builds blocks from the variant's
 * sections and from its input, output and register ports, picks a layout manager for each block
 * class, and maps program model elements back to the blocks and connectors that display them.
 * MinimalLayoutManager then stacks the regions and their blocks from top to bottom and reports the
 * canvas size they need. When the selection changes, the view extends a selected output port to
 * its filter and highlights the ports that feed a single selected block; it reloads whenever the
 * diagnostics execution option changes.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Controls.ProgramEditor.Layout;
using WelreVio.Controls.ProgramEditor.Linq;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Defines the arrangement of blocks and regions in the editor window body.
    /// </summary>
    internal class MinimalLayoutManager : IViewLayoutManager
    {
        /// <summary>
        /// Narrowest width a block is laid out at unless a comment block's layout manager supplies
        /// its own width, and the floor for the widest-block measurement in AlignViewElements; it
        /// is scaled for the current DPI.
        /// </summary>
        public static int MinimumBlockWidth => HighDPIHelper.Rescale(100);
        public static int MaximumBlockWidth => HighDPIHelper.Rescale(600);

        #region Construction

        public MinimalLayoutManager(IProgramCanvas programCanvas, MinimalProgramView view)
        {
            View = view;
            ProgramCanvas = programCanvas;
        }

        #endregion

        public MinimalProgramView View { get; }
         public IProgramCanvas ProgramCanvas { get; }
     
        #region IViewLayoutManager Members

        /// <summary>
        /// Re-aligns one block at its current location and reports how much it grew or shrank, so
        /// the caller can shift whatever follows it; elements that are not blocks are left alone
        /// and report Size.Empty. Example: a block that was 100x40 and is 100x56 after aligning
        /// yields an offset of 0x16.
        /// </summary>
        public void AlignViewElement(IProgramViewElement element, out Size sizeOffset)
        {
            sizeOffset = Size.Empty;
            if (element is Block block)
            {
                sizeOffset = block.Size;
                // Only comment blocks choose their own width; every other block is aligned at
                // MinimumBlockWidth.
                var width = (block as CommentBlock)?.LayoutManager.GetBlockWidth(block) ?? MinimumBlockWidth;
                block.Align(block.Location, width);
                sizeOffset.Width = block.Size.Width - sizeOffset.Width;
                sizeOffset.Height = block.Size.Height - sizeOffset.Height;
            }
        }

        /// <summary>
        /// Places every region, and every block inside expanded regions, in one vertical pass. It
        /// returns the canvas size needed: the widest block plus horizontal padding, by the final Y
        /// plus bottom padding. An empty view needs no space.
        /// </summary>
        public Size AlignViewElements()
        {
            if (View.Empty)
                return Size.Empty;

            // Top padding is added only for startable macrofilters; otherwise the first region
            // starts at Y 0.
            var currentLocation = new Point(ProgramCanvas.Padding.Left, View.ViewSource.Macrofilter.IsStartable ? ProgramCanvas.Padding.Top : 0);
            var maxWidth = MinimumBlockWidth;

            foreach (var region in View.Regions)
            {
                region.Align(currentLocation.Y);

                // Blocks in a collapsed region are not re-aligned and do not count toward the
                // width.
                if (region.Expanded)
                {
                    currentLocation.Y = region.BlockClientRectPosition.Y;
                    foreach (var block in region.Blocks)
                    {
                        int preferedWidth = (block as CommentBlock)?.LayoutManager.GetBlockWidth(block) ?? MinimumBlockWidth;

                        currentLocation.Y += block.Margin.Top;
                        block.Align(currentLocation, preferedWidth);
                        // Rectangle.Bottom is one past the last row, so subtracting one starts the
                        // next block on this block's last row when margins are zero, overlapping
                        // them by a pixel. Example: a block at Y 20 with height 30 and zero
                        // margins puts the next block at Y 49.
                        currentLocation.Y = block.BoundingRect.Bottom + block.Margin.Bottom - 1;

                       maxWidth = Math.Max(maxWidth, block.BoundingRect.Size.Width);
                    }
                }

                // The next region starts from this region's own extent, not from its last block,
                // so the region's height decides the spacing.
                currentLocation.Y = region.Position + region.Height;
            }

            // Example: widest block 240, horizontal padding 20, final Y 500 and bottom padding 10
            // give 260x510.
            return new Size(maxWidth +  ProgramCanvas.Padding.Horizontal, currentLocation.Y + ProgramCanvas.Padding.Bottom);
        }

        #endregion
    }

    /// <summary>
    /// Defines a minimal program view - view of a macrofilter instance. 
    /// </summary>
    internal class MinimalProgramView : ProgramViewBase
    {
        #region Construction

        public MinimalProgramView(IProgramCanvas canvas, IProgramSelectionService selectionService, IProgramHighlightService highlightService, DataSourceColorProvider dataSourceColorProvider)
            : base(canvas, highlightService, selectionService, dataSourceColorProvider)
        {
            AVSSettings.Instance.Options.ExecutionInDiagnosticsModeChanged += Options_ExecutionInDiagnosticsModeChanged;
        }

        /// <summary>
        /// Any change of the diagnostics execution option rebuilds the whole view through Reload.
        /// </summary>
        void Options_ExecutionInDiagnosticsModeChanged(object sender, EventArgs e)
        {
            Reload();
        }

        protected override void Disposing()
        {
            base.Disposing();
            // The settings singleton would otherwise keep a reference to this view and keep
            // calling Reload on it after disposal.
            AVSSettings.Instance.Options.ExecutionInDiagnosticsModeChanged -= Options_ExecutionInDiagnosticsModeChanged;
        }

        #endregion

        /// <summary>
        /// Horizontal centre of the first block's active area, or 0 when there are no blocks.
        /// Example: Left 20 and Right 120 give 70.
        /// </summary>
        public override int ContentSymmetryAxis
        {
            get
            {
                var firstBlock = Blocks.FirstOrDefault();
                return firstBlock == null ? 0 : (firstBlock.ActiveRect.Right + firstBlock.ActiveRect.Left) / 2;
            }
        }

        /// <summary>
        /// Opens the inline comment editor of the block that shows the given instance. Only comment
        /// blocks and minimal instance blocks have one; for any other block, for an instance with
        /// no block, or for a view without a controller, nothing happens.
        /// </summary>
        public override void EditComment(FilterInstance filterInstance)
        {
            if (ViewController == null)
                return;

            var block = FilterInstanceBlocks.FirstOrDefault(ib => ib.FilterInstance == filterInstance);
            var commentEditor = (block as CommentBlock)?.CommentEditor ?? (block as MinimalInstanceBlock)?.CommentEditor;

            if (commentEditor != null)
                ViewController.ActivateHotElement(commentEditor, Point.Empty, HotElementActivationMethod.Programatic);
        }

        public override void InvalidateDefaultValue(GarmetraTypedInput input)
        {
        }

        protected override ViewAssistantBase CreateAssistant()
        {
            return new SimplifiedProgramViewAssistant(ViewController.ProgramModifier);
        }

        protected override IPortVisualizer CreatePortVisualizer()
        {
            return new DataSourceVisualizer(Canvas, RequestIsPortPreviewed);
        }

        /// <summary>
        /// Maps the requested block class to a layout manager. Comment blocks get their own
        /// manager, expression and macrofilter I/O blocks get minimal managers with their own
        /// templates, and every other class, such as instance and global parameter access blocks,
        /// falls back to the plain minimal template.
        /// </summary>
        protected override IBlockLayoutManager CreateBlockLayoutManager <T>()
        {
            if (typeof(T) == typeof(CommentBlock))
                return new CommentBlockLayoutManager(Canvas);
            if (typeof(T) == typeof(MinimalExpressionBlock))
                return new MinimalBlockLayoutManager<MinimalExpressionBlockTemplate>(Canvas);
            if (typeof(T) == typeof(MinimalMacrofilterIOBlock))
                return new MinimalBlockLayoutManager<MinimalMacroIOBlockTemplate>(Canvas);
            return new MinimalBlockLayoutManager<MinimalBlockTemplate>(Canvas);
        }

        protected override IViewLayoutManager CreateLayoutManager()
        {
            return new MinimalLayoutManager(Canvas, this);
        }

        /// <summary>
        /// Each of these four iterators yields exactly one I/O block for the current variant,
        /// differing only in its MacrofilterBlockType; because they are iterators, they build a new
        /// block each time they are enumerated.
        /// </summary>
        protected override IEnumerable<IBlock> GetInputBlocks()
        {
            yield return new MinimalMacrofilterIOBlock(this,
                GetBlockLayoutManager<MinimalMacrofilterIOBlock>(),
                ViewSource.MacrofilterVariant,
                MacrofilterBlockType.Inputs);
        }

        protected override IEnumerable<IBlock> GetOutputBlocks()
        {
            yield return new MinimalMacrofilterIOBlock(this,
                GetBlockLayoutManager<MinimalMacrofilterIOBlock>(),
                ViewSource.MacrofilterVariant,
                MacrofilterBlockType.Outputs);
        }

        protected override IEnumerable<IBlock> GetRegisterInputBlocks()
        {
            yield return new MinimalMacrofilterIOBlock(this,
                GetBlockLayoutManager<MinimalMacrofilterIOBlock>(),
                ViewSource.MacrofilterVariant,
                MacrofilterBlockType.PrevRegisters);
        }

        protected override IEnumerable<IBlock> GetRegisterOutputBlocks()
        {
            yield return new MinimalMacrofilterIOBlock(this,
                GetBlockLayoutManager<MinimalMacrofilterIOBlock>(),
                ViewSource.MacrofilterVariant,
                MacrofilterBlockType.NextRegisters);
        }

        /// <summary>
        /// Creates one block per filter instance, in section order, and chooses the block class by
        /// the instance's filter kind; any kind not listed gets a generic instance block.
        /// </summary>
        protected override IEnumerable<IBlock> GetSectionBlocks(MacrofilterVariantSection section)
        {
            foreach (var instance in section.Instances)
            {
                switch (instance.FilterType.FilterKind)
                {
                    case FilterKind.CommentBlock:
                        yield return new CommentBlock(this, GetBlockLayoutManager<CommentBlock>(), null, instance);
                        break;
                    case FilterKind.ExpressionsFilter:
                        yield return new MinimalExpressionBlock(this, GetBlockLayoutManager<MinimalExpressionBlock>(), instance);
                        break;
                    case FilterKind.ParameterAccessBlock:
                        yield return new MinimalGlobalParameterAccessBlock(this, GetBlockLayoutManager<MinimalGlobalParameterAccessBlock>(), instance);
                        break;
                    default:
                        yield return new MinimalInstanceBlock(this, GetBlockLayoutManager<MinimalInstanceBlock>(), instance);
                        break;
                }
            }
        }

        /// <summary>
        /// After the base structure is built, every region except section regions gets one pixel of
        /// top padding, the default padding below and no side padding.
        /// </summary>
        protected override void PopulateElements(IList<IProgramViewElement> elements)
        {
            PopulateBlockStructure(elements);
            foreach (var region in elements.OfType<Region>())
            {
                if (!(region is SectionRegion))
                    region.Padding = new Padding(0, 1, 0, Region.DefaultPadding);
            }
        }

        /// <summary>
        /// Resolves a program model element to the view element that displays it. A result from the
        /// base view wins; the cases below cover ports and I/O blocks, and any type not listed
        /// gives null.
        /// </summary>
        public override IProgramViewElement GetViewElement(ModelElementHost programElement)
        {
            var viewElement = base.GetViewElement(programElement);
            if (viewElement != null)
                return viewElement;

            switch (programElement.Type)
            {
                #region Macrofilter

                case ProgramElementType.MacrofilterVariantInput:
                case ProgramElementType.RegisterVariantStartPort:
                case ProgramElementType.MacrofilterVariantStartPortProperty:
                    // StartPorts is tested for any shared bit, so a block carrying any one of its
                    // flags qualifies, whereas the whole-block cases below require every bit of
                    // their flag.
                    return MacrofilterIOBlocks
                        .Where(block => (block.BlockType & MacrofilterBlockType.StartPorts) != 0)
                        .SelectMany(block => block.Connectors)
                        .FirstOrDefault(connector => connector.Port == programElement.Port);

                case ProgramElementType.Port:
                    {
                        return Blocks.OfType<IProgramElementsContainer>().ElementsOfType<IPortConnector>().FirstOrDefault(
                            connector => connector.Port == programElement.Port);
                    }

                case ProgramElementType.FilterInstanceInput:
                case ProgramElementType.ExpressionInstanceInput:
                    // Narrows the search to the block of the input's parent filter before matching
                    // the port.
                    return FilterInstanceBlocks.Where(block => block.FilterInstance == programElement.FilterInstanceInput.ParentFilter).SelectMany(block => block.Connectors).FirstOrDefault(connector => connector.Port == programElement.Port);

                case ProgramElementType.FilterInstanceOutput:
                case ProgramElementType.ExpressionInstanceOutput:
                    return FilterInstanceBlocks.Where(block => block.FilterInstance == programElement.FilterInstanceOutput.ParentFilter).SelectMany(block => block.Connectors).FirstOrDefault(connector => connector.Port == programElement.Port);

                case ProgramElementType.MacrofilterInputs:
                    return MacrofilterIOBlocks
                        .FirstOrDefault(block => (block.BlockType & MacrofilterBlockType.Inputs) == MacrofilterBlockType.Inputs);

                case ProgramElementType.MacrofilterOutputs:
                    return MacrofilterIOBlocks
                        .FirstOrDefault(block => (block.BlockType & MacrofilterBlockType.Outputs) == MacrofilterBlockType.Outputs);

                case ProgramElementType.AcquisitionRegister:
                    return MacrofilterIOBlocks
                        .FirstOrDefault(block => (block.BlockType & MacrofilterBlockType.PrevRegisters) == MacrofilterBlockType.PrevRegisters);

                case ProgramElementType.ProcessingRegister:
                    return MacrofilterIOBlocks
                        .FirstOrDefault(block => (block.BlockType & MacrofilterBlockType.NextRegisters) == MacrofilterBlockType.NextRegisters);
                #endregion

                case ProgramElementType.DataConnectionSource:
                    // When the source is a filter instance output, only the block of its parent
                    // filter is searched; any other source falls back to matching the port across
                    // all blocks.
                    var output = programElement.DataSource as FilterInstanceOutput;
                    if (output != null)
                        return Blocks.OfType<IFilterInstanceBlock>().Where(b => b.FilterInstance == output.ParentFilter).SelectMany(b => b.Connectors).FirstOrDefault(connector => connector.Port == output);
                    return Blocks.OfType<IProgramElementsContainer>().ElementsOfType<IPortConnector>().FirstOrDefault(connector => connector.Port == programElement.Port);

                case ProgramElementType.MacrofilterVariantOutput:
                case ProgramElementType.RegisterVariantEndPort:
                case ProgramElementType.MacrofilterVariantEndPortProperty:
                    return MacrofilterIOBlocks
                        .Where(block => (block.BlockType & MacrofilterBlockType.EndPorts) != 0)
                        .SelectMany(block => block.Connectors).FirstOrDefault(connector => connector.Port == programElement.Port);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Draws the base view, then overlays each selection candidate's bounds with a translucent
        /// fill (alpha 50 of 255); with no candidates, no brush is created.
        /// </summary>
        public override void Paint(PaintEventArgs args)
        {
            base.Paint(args);

            if (!SelectionCandidates.Any())
                return;

            using (var brush = new SolidBrush(Color.FromArgb(50, SystemColors.ButtonHighlight)))
            {
                foreach (var rect in SelectionCandidates.SelectMany(candidate => candidate.SelectionBounds))
                    args.Graphics.FillRectangle(brush, rect);
            }
        }

        /// <summary>
        /// Runs after every selection change. It first extends a selected filter output of this
        /// variant to its owning filter. When exactly one block is selected, it then replaces the
        /// highlight with the source ports that feed that block. Finally it repaints.
        /// </summary>
        protected override void SelectionService_Changed(object sender, EventArgs e)
        {
            base.SelectionService_Changed(sender, e);

            var outputPortElementHost = SelectionService
                .SelectedElements
                .Where((meh) => meh.Type == ProgramElementType.FilterInstanceOutput &&
                                meh.ParentMacrofilterVariant == ViewSource.MacrofilterVariant).FirstOrDefault();
            // When no output matched, the host returned by FirstOrDefault is empty and nothing
            // more is selected.
            if (!outputPortElementHost.IsEmpty)
            {
                var filterInstanceOutput = outputPortElementHost.Port as FilterInstanceOutput;
                if (filterInstanceOutput != null)
                    SelectionService.Select(filterInstanceOutput.ParentFilter,
                        ViewSource.MacrofilterInstance, true);
            }

            if (SelectionService.Size == 1 && ((SelectionService.GetSelectionType() & SelectionType.Blocks) != 0))
            {
                var block = Blocks.FirstOrDefault(element => element.Selected);
                if (block != null)
                {
                    IEnumerable<OutputPort> portsToHighlight = null;

                    var instanceBlock = block as IFilterInstanceBlock;
                    // For a filter block, the sources are the ports wired into its connected
                    // inputs.
                    if (instanceBlock != null)
                        portsToHighlight = instanceBlock.FilterInstance.Inputs.Where(input => input.IsConnected)
                            .Select(input => input.Connection.SourcePort);
                    else
                    {
                        var macroOutputsBlock = block as IMacrofilterIOBlock;
                        if (macroOutputsBlock != null)
                        {
                            // A next-registers block collects the sources of connected register
                            // end ports plus those of connected end port properties whose base
                            // port is a register end port; an outputs block does the same for
                            // macrofilter outputs. Input and previous-register blocks leave the
                            // list null, so nothing is highlighted.
                            if (macroOutputsBlock.BlockType == MacrofilterBlockType.NextRegisters)
                            {
                                portsToHighlight = macroOutputsBlock.MacrofilterVariant.RegisterEndPorts
                                    .Where(ep => ep.IsConnected)
                                    .Select(ep => ep.Connection.SourcePort);

                                portsToHighlight = portsToHighlight.Concat(macroOutputsBlock.MacrofilterVariant.EndPortProperties
                                    .Where(p => p.IsConnected && (p.Parent as MacrofilterEndPortProperty).BasePort is RegisterVariantableEndPort)
                                    .Select(p => p.Connection.SourcePort));
                            }
                            else if (macroOutputsBlock.BlockType == MacrofilterBlockType.Outputs)
                            {
                                portsToHighlight = macroOutputsBlock.MacrofilterVariant.Outputs
                                                                         .Where(output => output.IsConnected)
                                                                         .Select(
                                                                             output =>
                                                                             output.Connection.SourcePort);

                                portsToHighlight = portsToHighlight.Concat(macroOutputsBlock.MacrofilterVariant.EndPortProperties
                                    .Where(p => p.IsConnected && (p.Parent as MacrofilterEndPortProperty).BasePort is MacrofilterOutput)
                                    .Select(p => p.Connection.SourcePort));
                            }
                        }
                    }

                    // The query is lazy: Any runs it once and Highlight runs it again. When it is
                    // empty, existing highlights are left as they are rather than cleared.
                    if (portsToHighlight != null && portsToHighlight.Any())
                    {
                        using (new ServiceTransaction(HighlightService))
                        {
                            HighlightService.Clear();
                            HighlightService.Highlight(
                                portsToHighlight,
                                ViewSource.MacrofilterInstance, HighlightType.Connected);
                        }
                    }
                }
            }

            // Repaints in every case, so selection changes show even when no highlight was set.
            Invalidate();
        }

        /// <summary>
        /// Labels of uninstantiated generic or queue filters get a variant of the dark label colour
        /// from ModifyValue(3); a null instance and all other instances use the dark colour itself.
        /// </summary>
        public override Color GetBlockLabelColor(FilterInstance instance)
        {
            if (instance == null)
                return EditorColors.BlockTypeNameDark;

            if (instance != null && (instance.IsUninstantiatedGenericFilter || instance.IsUninstantiatedQueueFilter))
                return EditorColors.BlockTypeNameDark.ModifyValue(3);

            return EditorColors.BlockTypeNameDark;
        }

        /// <summary>
        /// Returns the same desaturated blue for every instance; the argument is not used.
        /// </summary>
        public override Color GetBlockLabelLinkColor(FilterInstance instance)
        {
            return Color.Blue.ModifySaturation(0.6);
        }
    }
}

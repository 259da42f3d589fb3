/*
 * Keeps the on-screen elements for one macrofilter variant in a program editor, and turns model
 * events, selection changes and highlight changes into layout passes and repaints. ViewSource
 * drives everything: setting it moves the program change subscriptions and calls Reload. Reload
 * disposes the old elements, asks the subclass to populate new regions, lays them out and copies
 * selection and highlight onto them. Layout requests go through ResetLayout, which defers while a
 * change transaction is open or SuspendLayout calls are outstanding, and reruns on
 * TransactionEnded or ResumeLayout. Hit testing, selection and painting walk the regions with
 * VisitElements, which prunes elements by vertical position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Subclasses supply region contents, layout managers and the port visualizer through the
    /// abstract factory and populate members, while the base owns element lifetime, layout
    /// scheduling and the mapping between model and view.
    /// </summary>
    internal abstract class ProgramViewBase : IProgramView, IDisposable
    {

        /// <summary>
        /// Created lazily by ViewAssistant through CreateAssistant, which may return null, and
        /// disposed together with the view.
        /// </summary>
        private ViewAssistantBase assistant;

        /// <summary>
        /// The quick filter insertion block while one is open; while it is set, a second insertion
        /// is refused and every full layout pass scrolls it into view.
        /// </summary>
        private IProgramViewElement currentQfiElement;

        /// <summary>
        /// Top-level regions and connection line bunches in layout order; filled by
        /// PopulateElements during Reload and emptied by Clear.
        /// </summary>
        private readonly List<IProgramViewElement> elements;

        /// <summary>
        /// Total program extent returned by the layout manager; it is also the area that the
        /// parameterless VisitElements walks.
        /// </summary>
        private Size programSize;

        private ProgramViewSource viewSource;

        /// <summary>
        /// A single pending callback that runs once after the next Reload and is then dropped; a
        /// second AddPostloadAction before that replaces the first.
        /// </summary>
        private Action postloadAction;

        private Padding padding;

        /// <summary>
        /// Program whose change service this view is subscribed to, kept so the handlers can be
        /// detached when the source moves to another program or the view is disposed.
        /// </summary>
        private ProgramModel programModel;

        /// <summary>
        /// Blocks marked by a rubber-band selection, exposed to subclasses through
        /// SelectionCandidates.
        /// </summary>
        private readonly List<ISelectableProgramElement> selectionCandidates;

        private IPortVisualizer portVisualizer;

        /// <summary>
        /// Cache holding one block layout manager per block type, filled by GetBlockLayoutManager.
        /// </summary>
        private readonly Dictionary<Type, IBlockLayoutManager> blockLayoutManagers;

        /// <summary>
        /// Only cancelled in OnViewSourceChanged and disposed with the view.
        /// </summary>
        private CancellationTokenSource layoutCancellationSource;

        /// <summary>
        /// Remembers which section regions were collapsed; entries compare by source only, so there
        /// is at most one per view source, and the set is cleared when the program model changes.
        /// </summary>
        private readonly HashSet<RegionExpansionPersistentData> expansionPersistentData;

        /// <summary>
        /// With several handlers, RequestIsPortPreviewed sees only the result of the last handler
        /// invoked; with no handlers it reports false.
        /// </summary>
        public event Func<Port, bool> IsPortPreviewedRequested;

        public event EventHandler SizeChanged;

        public event EventHandler ContentChanged;

        public event EventHandler ViewSourceChanged;

        public bool RequestIsPortPreviewed(Port port)
        {
            return IsPortPreviewedRequested?.Invoke(port) ?? false;
        }

        public void AddPostloadAction(Action action)
        {
            postloadAction = action;
        }

        /// <summary>
        /// Opens an inline insertion block at the slot and keeps it until its editor closes. It
        /// does nothing when an insertion is already open, the view has no elements, the slot is
        /// empty or the slot has no region in this view.
        /// </summary>
        public void BeginQuickFilterInsertion(FilterInsertionSlot slot)
        {
            if (currentQfiElement != null || Empty || slot.IsEmpty || slot.GetRegion(this) == null)
                return;

            var element = InsertBlock.Begin(this, ViewController, SelectionService, slot);

            var region = slot.GetRegion(this);
            // The target region is expanded so the new block is shown and laid out.
            region.Expanded = true;

            // Closing is cancelled whenever currentQfiElement is null, and the |= keeps a cancel
            // already requested by another handler.
            element.EditorSession.Closing += (reason, args) => args.Cancel |= currentQfiElement == null;

            // On close the insertion block is always removed from the region, but the element is
            // disposed and the layout reset only if it is still the current one.
            element.EditorSession.Closed += (reason, name) =>
            {
                region.RemoveBlocks<InsertBlock>();

                if (currentQfiElement == null)
                    return;

                (currentQfiElement as IDisposable)?.Dispose();
                currentQfiElement = null;
                ResetLayout();
            };

            // Control layout is suspended while the block is inserted and laid out, and it is
            // resumed with a forced layout even if the insertion throws.
            Canvas.GetControl().SuspendLayout();

            try
            {
                region.InsertBlock(slot.Index, element);
                currentQfiElement = element;
                ResetLayout();
            }
            finally { Canvas.GetControl().ResumeLayout(true); }

            // Scrolling happens after the layout pass so that Location and Size reflect the new
            // arrangement.
            Canvas.ScrollToRectangle(new Rectangle(currentQfiElement.Location, currentQfiElement.Size));
            Invalidate();
            OnContentChanged();
        }

        /// <summary>
        /// Closes every active inline editor among all hot elements, including those outside the
        /// visible frame. The list is copied first so the closing does not run inside the lazy
        /// enumeration.
        /// </summary>
        public void DisableEditControls(InlineEditorCloseReason reason)
        {
            var all = GetHotElements(false)
                .OfType<IEditableHotElement>()
                .Where(hch => hch.Active)
                .ToList();

            foreach (var element in all)
                element.Close(reason, EventArgs.Empty);
        }

        /// <summary>
        /// Subclasses that show block comments override this; the base rejects the call.
        /// </summary>
        public virtual void EditComment(FilterInstance filterInstance)
        {
            throw new NotSupportedException($"The view {GetType()} does not support editing block comments.");
        }

        /// <summary>
        /// Activates the inline editor of the view element that belongs to a model element and
        /// returns its session. Returns null when no view controller is attached or the element has
        /// no editable view.
        /// </summary>
        public IEditorSession EditElement(ModelElementHost element)
        {
            if (ViewController == null)
                return null;

            var viewElement = GetViewElement(element) as IEditableHotElement;

            if (viewElement != null)
            {
                ViewController.ActivateHotElement(viewElement, Point.Empty, HotElementActivationMethod.Programatic);
                return viewElement.EditorSession;
            }

            return null;
        }

        /// <summary>
        /// Opens the expression editor of the block that owns an expressions-filter output and
        /// selects the part of the text that declares that output. Returns null for other ports,
        /// for outputs of other filter kinds, without a view controller, or when no expression
        /// presenter is found.
        /// </summary>
        public IEditorSession EditPortInline(Port port)
        {
            if (ViewController == null)
                return null;
            if (!(port is FilterInstanceOutput))
                return null;

            var output = (FilterInstanceOutput) port;

            if (output.ParentFilter.FilterType.FilterKind != FilterKind.ExpressionsFilter)
                return null;

            // Looks for the expression presenter inside the block whose filter instance owns the
            // output; the first match wins.
            var presenter = Blocks
                .OfType<IFilterInstanceBlock>()
                .Where(e => output.ParentFilter == e.FilterInstance)
                .OfType<IProgramElementsContainer>()
                .ElementsOfType<ExpressionPresenter>()
                .FirstOrDefault();

            if (presenter != null)
            {
                ViewController.ActivateHotElement(
                   presenter, Point.Empty, HotElementActivationMethod.Programatic);

                var session = presenter.EditorSession;

                if (session != null)
                {
                    var control = session.Control as ITextControl;
                    if (control != null)
                    {
                        // A declaration matches when its name text equals the output name, or when
                        // its label equals the output's data source label and the output has a
                        // label. Because && binds tighter than ||, each side is tested on its own,
                        // and the first matching declaration is used.
                        var targetDeclaration = ExpressionDeclaration.ParseDeclarations(control.Text).Where(d =>
                            !d.Name.IsEmpty && string.Equals(d.Name.Text, output.Name) ||
                            !d.Label.IsEmpty && output.HasLabel && string.Equals(d.Label.Text, output.DataSourceLabel)).FirstOrDefault();

                        // Selection prefers the name, then the label, then the expression; rename
                        // mode is only tried for a name or a label.
                        if (!targetDeclaration.IsEmpty)
                        {
                            if (!targetDeclaration.Name.IsEmpty)
                            {
                                // The selection starts three characters into the name span and is
                                // three characters shorter, so it still ends where the name span
                                // ends.
                                control.SelectText(targetDeclaration.Name.Position + 3, targetDeclaration.Name.Length - 3);
                                presenter.TryActivateRenameMode();
                            }
                            else if (!targetDeclaration.Label.IsEmpty)
                            {
                                control.SelectText(targetDeclaration.Label.Position, targetDeclaration.Label.Length);
                                presenter.TryActivateRenameMode();
                            }
                            else if (!targetDeclaration.Expression.IsEmpty)
                                control.SelectText(targetDeclaration.Expression.Position, targetDeclaration.Expression.Length);
                        }
                    }
                }

                // The session is returned even when no declaration matched, which leaves the
                // editor open without changing the selection.
                return presenter.EditorSession;
            }

            return null;
        }

        /// <summary>
        /// Unions the bounds of the elements that have a view and skips those with no view or a
        /// zero size. For example, boxes (0,0,10,10) and (20,5,10,10) give (0,0,30,15); with no
        /// usable element the result is Rectangle.Empty.
        /// </summary>
        public Rectangle GetBoundingBox(IEnumerable<ModelElementHost> programElements)
        {
            var result = Rectangle.Empty;

            foreach (var element in programElements)
            {
                var rect = GetBoundingBox(element);

                if (!rect.Size.IsEmpty)
                {
                    if (result.IsEmpty)
                        result = rect;
                    else
                        result = Rectangle.Union(result, rect);
                }
            }

            return result;
        }

        /// <summary>
        /// Blocks report their BoundingRect, other view elements use Location and Size, and an
        /// element without a view gives Rectangle.Empty.
        /// </summary>
        public Rectangle GetBoundingBox(ModelElementHost programElement)
        {
            var viewElement = GetViewElement(programElement);

            if (viewElement is IBlock)
                return (viewElement as IBlock).BoundingRect;

            return viewElement == null ?
                Rectangle.Empty : new Rectangle(viewElement.Location, viewElement.Size);
        }

        /// <summary>
        /// Same lookup as GetBoundingBox, but a block reports its ActiveRect instead of its
        /// BoundingRect.
        /// </summary>
        public Rectangle GetActiveRect(ModelElementHost programElement)
        {
            var viewElement = GetViewElement(programElement);

            if (viewElement is IBlock)
                return (viewElement as IBlock).ActiveRect;

            return viewElement == null ?
                Rectangle.Empty : new Rectangle(viewElement.Location, viewElement.Size);
        }

        public ModelElementHost GetElementAtLocation(Point location)
        {
            // A 20 by 20 window centred on the point limits the walk to nearby elements;
            // ContainsPoint then does the exact test.
            var rect = new Rectangle(location.X - 10, location.Y - 10, 20, 20);

            // The last match in visiting order wins, so children visited after their container
            // take precedence. A miss passes null to GetProgramElement, which matches no case and
            // yields ModelElementHost.Empty.
            var viewElement = VisitElements<IProgramViewElement>(rect)
                .Where(e => e.ContainsPoint(location))
                .LastOrDefault();

            return GetProgramElement(viewElement);
        }

        /// <summary>
        /// Trims an element sequence to a vertical band with SkipAbove and IgnoreBelow; without a
        /// rectangle the sequence passes through unchanged.
        /// </summary>
        private IEnumerable<IProgramViewElement> ReduceElements(IEnumerable<IProgramViewElement> elements, Rectangle? rect)
        {
            if (rect != null)
                return elements
                    .SkipAbove(rect.Value.Y)
                    .IgnoreBelow(rect.Value.Bottom);

            return elements;
        }

        /// <summary>
        /// Maps each view element that meets the rectangle to its model element and drops those
        /// that map to an empty host.
        /// </summary>
        public IEnumerable<ModelElementHost> GetElementsInRect(Rectangle rect)
        {
            return VisitElements<IProgramViewElement>(rect)
                .Select(e => GetProgramElement(e))
                .Where(e => !e.IsEmpty);
        }

        /// <summary>
        /// Among the hot elements under the point, picks the one with the highest ZIndex after
        /// discarding containers whose own hot children were also hit, so the innermost element
        /// wins. Returns null when nothing is hit.
        /// </summary>
        public IHotElement GetHotElementAtLocation(Point location)
        {
            IHotElement result = null;

            // OrderBy is stable, so elements with equal ZIndex keep their visiting order and the
            // later one is taken.
            var hotCandidates = GetHotElements(false)
                .Where(element => element.ContainsPoint(location))
                .OrderBy(element => element.ZIndex).ToList();

            hotCandidates.RemoveAll(c => c is IHotElementContainer && ((IHotElementContainer)c).HotElements.Any(cc => hotCandidates.Contains(cc)));

            if (hotCandidates.Count > 0)
                result = hotCandidates.Last();

            return result;
        }

        /// <summary>
        /// Yields each visible hot element and the visible hot children of each container, from the
        /// visible frame when visible is true and from the whole program area otherwise. A
        /// container that is itself hot is yielded before its children.
        /// </summary>
        public IEnumerable<IHotElement> GetHotElements(bool visible)
        {
            var list = visible ? VisitElements<IProgramViewElement>(Canvas.Frame) : VisitElements<IProgramViewElement>();

            foreach (var element in list)
            {
                {
                    var hotElement = element as IHotElement;
                    if (hotElement != null && hotElement.Visible)
                        yield return hotElement;
                }

                {
                    var containerElement = element as IHotElementContainer;
                    if (containerElement != null)
                    {
                        foreach (var childElement in containerElement.HotElements.Where(e => e.Visible))
                            yield return childElement;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the section region that contains the point. With snap, a point above the first
        /// section snaps to that section and any other miss snaps to the last one; the result is
        /// null when there are no section regions.
        /// </summary>
        public SectionRegion FindSectionRegion(Point point, bool snap = true)
        {
            var result = Elements.OfType<SectionRegion>()
                .Where(sr => sr.ContainsPoint(point))
                .FirstOrDefault();

            if (result == null && snap)
            {
                var first = Elements.OfType<SectionRegion>().FirstOrDefault();
                if (first != null && point.Y < first.Position)
                {
                    result = first;
                }
                else
                {
                    result = Elements.OfType<SectionRegion>()
                        .LastOrDefault();
                }
            }

            return result;
        }

        public void Invalidate()
        {
            Canvas.Invalidate();
        }

        /// <summary>
        /// Ignores null and repaints the element's rectangle, given in program coordinates.
        /// </summary>
        protected void Invalidate(IProgramViewElement element)
        {
            if (element == null)
                return;

            Invalidate(new Rectangle(element.Location, element.Size));
        }

        /// <summary>
        /// Converts program coordinates to canvas coordinates by subtracting the frame origin: a
        /// target at (10,600) with the frame at (0,500) repaints (10,100).
        /// </summary>
        public void Invalidate(Rectangle target)
        {
            Canvas.Invalidate(new Rectangle(target.Left - Canvas.Frame.Left, target.Top - Canvas.Frame.Top, target.Width, target.Height));
        }

        /// <summary>
        /// Clears the results on every block that presents execution results, and repaints each of
        /// those blocks that is also a view element.
        /// </summary>
        public void ClearExecutionResults()
        {
            foreach (var presenter in Blocks.OfType<IExecutionResultsPresenter>())
            {
                presenter.ClearExecutionResults();

                var viewElement = presenter as IProgramViewElement;
                if (viewElement != null)
                    Invalidate(viewElement);
            }
        }

        /// <summary>
        /// Only blocks whose InvalidateExecutionResults reports true are repainted.
        /// </summary>
        public void InvalidateExecutionState()
        {
            foreach (var presenter in Blocks.OfType<IExecutionResultsPresenter>())
            {
                if (presenter.InvalidateExecutionResults())
                {
                    var viewElement = presenter as IProgramViewElement;
                    if (viewElement != null)
                        Invalidate(viewElement);
                }
            }
        }

        /// <summary>
        /// All elements paint first, then every region paints again through its overload with
        /// false, and the execution marker paints last so it lies over everything.
        /// </summary>
        public virtual void Paint(PaintEventArgs args)
        {
            foreach (var element in Elements)
                element.Paint(args);

            foreach (var region in Elements.OfType<Region>())
                region.Paint(args, false);

            ExecutionMarker.Paint(args, this);
        }

        /// <summary>
        /// Default selection painting fills each selection rectangle with the brush; subclasses can
        /// override it.
        /// </summary>
        public virtual void PaintSelection(PaintEventArgs args, ISelectableProgramElement element, Brush brush)
        {
            foreach (var rect in element.SelectionBounds)
                args.Graphics.FillRectangle(brush, rect);
        }

        /// <summary>
        /// Marks the block of the model element as erroneous; no repaint is requested here.
        /// </summary>
        public void SetExecutionErrorMarker(ModelElementHost element)
        {
            var blockElement = GetViewElement(element) as IBlock;

            if (blockElement != null)
                blockElement.Erroneous = true;
        }

        /// <summary>
        /// Clears the marker on every erroneous block and repaints only that block's bounds.
        /// </summary>
        public void ClearExecutionErrorMarker()
        {
            foreach (var element in Blocks.Where(b => b.Erroneous))
            {
                element.Erroneous = false;
                Invalidate(element.BoundingRect);
            }
        }

        /// <summary>
        /// Repaints only when the block was actually marked.
        /// </summary>
        public void ClearExecutionErrorMarker(ModelElementHost element)
        {
            var viewElement = GetViewElement(element) as IBlock;

            if(viewElement != null && viewElement.Erroneous)
            {
                viewElement.Erroneous = false;
                Invalidate(viewElement.BoundingRect);
            }
        }

        /// <summary>
        /// Ends any inline edit session with the Reloading reason before the elements are torn
        /// down.
        /// </summary>
        private void Clear()
        {
            Canvas.EndEditSession(InlineEditorCloseReason.Reloading, EventArgs.Empty);

            var items = elements.ToList();
            elements.Clear();

            // These items might also be present in [elements], so remove them from that
            // list first to prevent further accesses to these objects when [ResetLayout]
            // is called in a consumer of the [Disposed] event of these items.
            foreach (var disposable in items.OfType<IDisposable>())
                disposable.Dispose();

            items.Clear();
        }
        
        /// <summary>
        /// Rebuilds the view from ViewSource in order: clear, populate (only for a non-empty
        /// source), lay out, run the pending postload action, copy selection and highlight onto the
        /// new elements, then raise ContentChanged.
        /// </summary>
        public void Reload()
        {
            Clear();

            if (!ViewSource.IsEmpty)
                PopulateElements(elements);

            ResetLayout();

            // The postload action runs after layout, so it sees positioned elements, and it is
            // cleared so that it runs only once.
            if (postloadAction != null)
            {
                postloadAction();
                postloadAction = null;
            }

            // New elements start without selection or highlight state, so the state held by the
            // services is copied onto them.
            if (!Empty)
            {
                if (!SelectionService.Empty)
                    SynchronizeViewElementsSelection();
                if (HighlightService != null && !HighlightService.Empty)
                    SynchronizeViewElementsHighlight();
            }

            OnContentChanged();
        }

        /// <summary>
        /// Only connection lines that start or end in the given region update their type before the
        /// full layout pass.
        /// </summary>
        public void ResetLayout(Region region)
        {
            // Update connection lines if they changed type:

            foreach (var connectionLine in
                Elements.OfType<ConnectionLinesBunch>().SelectMany(bunch => bunch.ConnectionLines))
            {
                if (connectionLine.SourceRegion == region || connectionLine.DestinationRegion == region)
                    connectionLine.UpdateType();
            }

            ResetLayout();
        }

        /// <summary>
        /// Aligns a single block and falls back to a full layout only if the block's height changed
        /// or the widest block width changed. Returns false without any layout when the source is
        /// empty, a transaction is open or layout is suspended; only the suspended case records a
        /// pending request.
        /// </summary>
        public bool ResetLayout(IBlock element)
        {
            if (ViewSource.IsEmpty || ViewSource.Macrofilter.ParentProgram.ChangeService.IsInTransaction || IsLayoutSuspended)
            {
                hasPendingLayoutRequests = IsLayoutSuspended;
                return false;
            }
            hasPendingLayoutRequests = false;

            // DefaultIfEmpty makes the maximum 0 when there are no blocks, instead of throwing.
            var maxWidth = Elements.OfType<IBlock>().Select(b => b.Width).DefaultIfEmpty().Max();

            var newSize = Size.Empty;
            LayoutManager.AlignViewElement(element, out newSize);

            var newMaxWidth = Elements.OfType<IBlock>().Select(b => b.Width).DefaultIfEmpty().Max();

            // Example: a block that keeps its height while the widest width stays 240 needs no
            // full pass. If the block grows from 200 to 260 wide, the maximum becomes 260 and the
            // whole view is laid out again.
            if (newSize.Height == 0 && maxWidth == newMaxWidth)
                return true;

            return ResetLayout();
        }

        /// <summary>
        /// Full layout pass. A request made while a transaction is open or layout is suspended is
        /// recorded in hasPendingLayoutRequests; TransactionEnded always reruns the layout, and
        /// ResumeLayout reruns it only if a request was recorded.
        /// </summary>
        public bool ResetLayout()
        {
            if (ViewSource.IsEmpty || ViewSource.Macrofilter.ParentProgram.ChangeService.IsInTransaction || IsLayoutSuspended)
            {
                hasPendingLayoutRequests = !ViewSource.IsEmpty && (ViewSource.Macrofilter.ParentProgram.ChangeService.IsInTransaction || IsLayoutSuspended);
                return false;
            }
            hasPendingLayoutRequests = false;

            Canvas.GetControl().SuspendLayout();

            try
            {
                // The layout manager returns the total program size, and the Size setter raises
                // SizeChanged only when the size differs.
                Size = LayoutManager.AlignViewElements();

                if (currentQfiElement != null)
                    Canvas.ScrollToRectangle(new Rectangle(currentQfiElement.Location, currentQfiElement.Size));
            }
            finally
            {
                // Because this is in the finally block, control layout resumes and the view still
                // repaints and raises ContentChanged if alignment throws.
                Canvas.GetControl().ResumeLayout();
                Invalidate();
                OnContentChanged();
            }

            return true;
        }

        /// <summary>
        /// Calls nest, so each SuspendLayout needs one matching ResumeLayout.
        /// </summary>
        public void SuspendLayout()
        {
            ++suspensionCounter;
        }

        public void ResumeLayout()
        {
            // Extra ResumeLayout calls at zero are ignored, so the counter never goes negative.
            if (suspensionCounter <= 0)
                return;

            // The deferred layout runs once, when the last suspension ends.
            if (--suspensionCounter == 0 && hasPendingLayoutRequests)
                ResetLayout();
        }

        /// <summary>
        /// Set when a layout request arrives while layout is deferred, and cleared by every layout
        /// call that proceeds.
        /// </summary>
        private bool hasPendingLayoutRequests;

        private int suspensionCounter;

        public bool IsQuickFilterInsertionActive => currentQfiElement != null;

        public DataSourceColorProvider DataSourceColorProvider { get; }

        /// <summary>
        /// Returns the cached manager for the block type and creates it through
        /// CreateBlockLayoutManager on the first request.
        /// </summary>
        public IBlockLayoutManager GetBlockLayoutManager<T>() where T : IBlock
        {
            if (!blockLayoutManagers.ContainsKey(typeof(T)))
                blockLayoutManagers[typeof(T)] = CreateBlockLayoutManager<T>();

            return blockLayoutManagers[typeof(T)];
        }

        /// <summary>
        /// Reload calls this with the emptied element list; subclasses add their regions here and
        /// can use PopulateBlockStructure to do so.
        /// </summary>
        protected abstract void PopulateElements(IList<IProgramViewElement> elements);

        protected abstract IEnumerable<IBlock> GetInputBlocks();

        protected abstract IEnumerable<IBlock> GetOutputBlocks();

        protected abstract IEnumerable<IBlock> GetRegisterInputBlocks();

        protected abstract IEnumerable<IBlock> GetRegisterOutputBlocks();

        /// <summary>
        /// Supplies the blocks of one section region to AddSectionRegion.
        /// </summary>
        protected abstract IEnumerable<IBlock> GetSectionBlocks(MacrofilterVariantSection section);

        public abstract int ContentSymmetryAxis { get; }

        public abstract void InvalidateDefaultValue(GarmetraTypedInput input);

        /// <summary>
        /// Returning null leaves the view without an assistant, and ViewAssistant then calls this
        /// again on every access.
        /// </summary>
        protected virtual ViewAssistantBase CreateAssistant()
        {
            return null;
        }

        protected abstract IBlockLayoutManager CreateBlockLayoutManager<T>() where T : IBlock;

        protected abstract IViewLayoutManager CreateLayoutManager();

        protected abstract IPortVisualizer CreatePortVisualizer();

        /// <summary>
        /// Subscribes to the services and to the canvas frame, and Dispose undoes these
        /// subscriptions. CreateLayoutManager is a virtual call made from the base constructor, so
        /// it runs before the derived constructor body.
        /// </summary>
        public ProgramViewBase(IProgramCanvas canvas, IProgramHighlightService highlightService, IProgramSelectionService selectionService, DataSourceColorProvider dataSourceColorProvider)
        {
            expansionPersistentData = new HashSet<RegionExpansionPersistentData>();
            Canvas = canvas;
            blockLayoutManagers = new Dictionary<Type, IBlockLayoutManager>();
            elements = new List<IProgramViewElement>();
            ExecutionMarker = new ExecutionMarker();
            HighlightService = highlightService;
            SelectionService = selectionService;
            DataSourceColorProvider = dataSourceColorProvider;
            if (highlightService != null)
                highlightService.Changed += HighlightService_Changed;
            if (selectionService != null)
                selectionService.Changed += SelectionService_Changed;
            canvas.FrameChanged += Canvas_FrameChanged;
            LayoutManager = CreateLayoutManager();
            selectionCandidates = new List<ISelectableProgramElement>();
        }

        public IProgramCanvas Canvas { get; }

        protected IProgramSelectionService SelectionService { get; }

        protected IProgramHighlightService HighlightService { get; }

        /// <summary>
        /// Created on first access through CreatePortVisualizer and reused afterwards.
        /// </summary>
        public IPortVisualizer PortVisualizer
        {
            get
            {
                if (portVisualizer == null)
                    portVisualizer = CreatePortVisualizer();

                return portVisualizer;
            }
        }

        public IViewLayoutManager LayoutManager { get; }

        public ViewAssistantBase ViewAssistant
        {
            get
            {
                if (assistant == null)
                    assistant = CreateAssistant();
                return assistant;
            }
        }

        /// <summary>
        /// True when nothing has been populated, as after a Reload with an empty source.
        /// </summary>
        public bool Empty => !Elements.Any();

        public IEnumerable<IProgramViewElement> Elements => elements;

        public IEnumerable<Region> Regions => Elements.OfType<Region>();

        /// <summary>
        /// Blocks of all regions, in region order.
        /// </summary>
        public IEnumerable<IBlock> Blocks => Regions.ElementsOfType<IBlock>();

        public IEnumerable<IPortConnector> FloatingConnectors => Regions.SelectMany(region => region.FloatingConnectors);

        /// <summary>
        /// Sum of the per-region block counts; 0 when there are no regions.
        /// </summary>
        public int BlockCount => Regions.Select(r => r.BlockCount).DefaultIfEmpty().Sum();

        public IEnumerable<IFilterInstanceBlock> FilterInstanceBlocks => Regions.ElementsOfType<IFilterInstanceBlock>();

        /// <summary>
        /// Takes only the first block of each region and keeps those that are macrofilter input or
        /// output blocks.
        /// </summary>
        public IEnumerable<IMacrofilterIOBlock> MacrofilterIOBlocks =>
            Regions.Select(region => region.Blocks.FirstOrDefault()).OfType<IMacrofilterIOBlock>();

        public bool Readonly { get; set; }

        public IExecutionMarker ExecutionMarker { get; }

        /// <summary>
        /// Null when the source was built from a variant.
        /// </summary>
        public MacrofilterInstance MacrofilterInstance => ViewSource.MacrofilterInstance;

        public MacrofilterVariant MacrofilterVariant => ViewSource.MacrofilterVariant;

        /// <summary>
        /// For variant-step macrofilters whose variant structure is not basic and that are not
        /// worker tasks, the active section follows the last selected model element. Otherwise, and
        /// whenever the selection gives no answer, the default section is used.
        /// </summary>
        public MacrofilterVariantSection ActiveSection
        {
            get
            {
                if (MacrofilterVariant.ParentMacro.Structure != MacroStructure.VariantStep ||
                    MacrofilterVariant.Structure == VariantStructure.Basic || MacrofilterVariant.ParentMacro.UseType == MacroUseType.WorkerTask)
                    return MacrofilterVariant.DefaultSection;

                var element = SelectionService.SelectedElements.LastOrDefault();

                switch (element.Type)
                {
                    case ProgramElementType.FilterInstance:
                        return element.FilterInstance.ParentSection;

                    case ProgramElementType.MacrofilterInputs:
                        // Macrofilter inputs map to the first section and macrofilter outputs to
                        // the last.
                        return MacrofilterVariant.Sections.First();

                    case ProgramElementType.MacrofilterOutputs:
                        return MacrofilterVariant.Sections.Last();

                    case ProgramElementType.GlobalParameter:
                        // A global parameter maps to the section of its first connected input in
                        // this variant, or to the last section when that input is a variant end
                        // port.
                        var port = element.GlobalParameter.Connections
                            .Select(c => c.DestinationPort)
                            .Where(input => input.ParentMacroVariant == MacrofilterVariant)
                            .FirstOrDefault();

                        if (port is FilterInstanceInput)
                            return ((FilterInstanceInput) port).ParentFilter.ParentSection;
                        if(port is VariantEndPort)
                            return MacrofilterVariant.Sections.Last();
                        break;
                }

                return MacrofilterVariant.DefaultSection;
            }
        }

        public IViewController ViewController { get; set; }

        /// <summary>
        /// A changed padding triggers a full layout; setting an equal value does nothing.
        /// </summary>
        public Padding Padding
        {
            get
            {
                return padding;
            }
            set
            {
                if (padding != value)
                {
                    padding = value;
                    ResetLayout();
                }
            }
        }

        public Size Size
        {
            get { return programSize; }
            private set
            {
                if (programSize != value)
                {
                    programSize = value;
                    OnSizeChanged();
                }
            }
        }

        /// <summary>
        /// ProgramViewSource does not overload != so the comparison is by reference, and a new
        /// source equal to the old one still reloads the view.
        /// </summary>
        public ProgramViewSource ViewSource
        {
            get
            {
                return viewSource;
            }
            set
            {
                if (viewSource != value)
                {
                    viewSource = value;
                    OnViewSourceChanged();
                }
            }
        }

        /// <summary>
        /// Visits everything from the origin to the current program size.
        /// </summary>
        public IEnumerable<T> VisitElements<T>()
        {
            return VisitElements<T>(new Rectangle(Point.Empty, Size));
        }

        private void OnSizeChanged()
        {
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnContentChanged()
        {
            ContentChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Cancels any running layout and moves the change-service subscriptions when the source
        /// belongs to another program. It then reloads and repaints before raising
        /// ViewSourceChanged.
        /// </summary>
        protected virtual void OnViewSourceChanged()
        {
            layoutCancellationSource?.Cancel();

            var newModel = ViewSource.Macrofilter?.ParentProgram;

            if (newModel != programModel)
            {
                // Saved expansion state is dropped with the old program, because its entries are
                // keyed by sources from that program.
                expansionPersistentData.Clear();

                if (programModel != null)
                {
                    programModel.ChangeService.ProgramChanged -= ChangeService_ProgramChanged;
                    programModel.ChangeService.TransactionEnded -= ChangeService_TransactionEnded;
                    programModel.ChangeService.BreakpointChanged -= ChangeService_BreakpointChanged;
                }

                programModel = newModel;

                if (programModel != null)
                {
                    programModel.ChangeService.ProgramChanged += ChangeService_ProgramChanged;
                    programModel.ChangeService.TransactionEnded += ChangeService_TransactionEnded;
                    programModel.ChangeService.BreakpointChanged += ChangeService_BreakpointChanged;
                }

                // Reading ViewAssistant here creates the assistant if it does not exist yet.
                if (ViewAssistant != null)
                    ViewAssistant.ChangeService = newModel?.ChangeService;
            }

            Reload();
            Invalidate();
            ViewSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reloads only for breakpoints on an element of the macrofilter shown in this view.
        /// </summary>
        private void ChangeService_BreakpointChanged(object sender, BreakPointEventArgs e)
        {
            if(!e.Element.IsEmpty)
            {
                if(e.Element.ParentMacrofilter == ViewSource.Macrofilter)
                {
                    Reload();
                }
            }
        }

        /// <summary>
        /// Runs the layout that was deferred while the transaction was open.
        /// </summary>
        private void ChangeService_TransactionEnded()
        {
            ResetLayout();
        }

        /// <summary>
        /// Every program change abandons any edit session. The view then reloads only if the change
        /// affects its macrofilter or a macrofilter instantiated in its variant.
        /// </summary>
        private void ChangeService_ProgramChanged(object sender, ProgramChangeEventArgs e)
        {
            if (IsDisposed)
                return;

            Canvas.EndEditSession(InlineEditorCloseReason.Abandoned, e);

            if (!ViewSource.IsEmpty &&
                (e.AffectedMacrofilters.Contains(ViewSource.Macrofilter) ||
                 ViewSource.MacrofilterVariant.Instances.Select(i => i.FilterType)
                    .OfType<Macrofilter>()
                    .Any(m => e.AffectedMacrofilters.Contains(m))))
            {
                // If the shown macrofilter is not main and was removed from the program, the view
                // switches to the first variant of main. The setter reloads, so returning here
                // avoids a second reload.
                if (!ViewSource.Macrofilter.IsMain &&
                    !ViewSource.Macrofilter.ParentProgram.Macrofilters.Contains(
                        ViewSource.Macrofilter))
                {
                    ViewSource = new ProgramViewSource(ViewSource.Macrofilter.ParentProgram.Main.Variants.First());
                    return;
                }

                // If this variant is not present in its macrofilter, this editor is defunct:
                if (ViewSource.MacrofilterVariant.ParentMacro.Variants.Contains(ViewSource.MacrofilterVariant))
                    Reload();
            }
        }

        /// <summary>
        /// Filter instances map to their block, expression-filter outputs to their row overlay in
        /// the expression presenter, sections to their region, and expression repository items to
        /// the first presenter of a block of that type. Any other element yields null.
        /// </summary>
        public virtual IProgramViewElement GetViewElement(ModelElementHost programElement)
        {
            switch (programElement.Type)
            {
                case ProgramElementType.FilterInstance:
                    return Blocks.OfType<IFilterInstanceBlock>().FirstOrDefault(
                        ib => ib.FilterInstance == programElement.FilterInstance);

                case ProgramElementType.FilterInstanceOutput:
                    if (programElement.FilterInstanceOutput.ParentFilter.FilterType.FilterKind == FilterKind.ExpressionsFilter)
                    {
                        var block = Blocks.OfType<IFilterInstanceBlock>()
                            .FirstOrDefault(ib =>
                                ib.FilterInstance == programElement.FilterInstanceOutput.ParentFilter);

                        // Only the two expression block types are searched for row overlays; an
                        // output of any other block gives null.
                        if (block is ExpressionBlock ||
                            block is MinimalExpressionBlock)
                        {
                            var connector = block.Connectors.Where(c => c.Port == programElement.Port)
                                .FirstOrDefault();

                            if (connector != null)
                                return block.Components.OfType<ExpressionPresenter>().FirstOrDefault()
                                    .Rows
                                    .OfType<ExpressionPresenter.ExpressionRowOverlay>()
                                    .Where(o => o.Output == programElement.FilterInstanceOutput.OutputType)
                                    .FirstOrDefault();
                        }
                    }
                    break;

                case ProgramElementType.MacrofilterVariantSection:
                    return Elements.OfType<SectionRegion>().FirstOrDefault(
                        sr => sr.Section == programElement.MacrofilterVariantSection);

                case ProgramElementType.ExpressionRepoItem:
                    return Blocks.OfType<IFilterInstanceBlock>()
                        .Where(instanceBlock =>
                            instanceBlock.FilterInstance.FilterType == programElement.ExpressionRepoItem)
                        .SelectMany(block => block.Components)
                        .OfType<ExpressionPresenter>()
                        .FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Reverse of GetViewElement. The first case whose type matches wins, so an element that
        /// implements several of these types maps by the earliest one. Null or unmatched elements
        /// give ModelElementHost.Empty, and the location argument is not read here.
        /// </summary>
        public virtual ModelElementHost GetProgramElement(IProgramViewElement viewElement, Point? location = null)
        {
            ModelElementHost result = default(ModelElementHost);

            switch (viewElement)
            {
                case IFilterInstanceBlock instanceBlock:
                    return ModelElementHostProvider.ToElementHost(
                        instanceBlock.FilterInstance, MacrofilterInstance);

                case IMacrofilterIOBlock macrofilterIOBlock:
                    // Start and end ports map like inputs and outputs, and the register blocks map
                    // to the acquisition and processing registers.
                    switch (macrofilterIOBlock.BlockType)
                    {
                        case MacrofilterBlockType.Inputs:
                        case MacrofilterBlockType.StartPorts:
                            return ModelElementHost.CreateMacrofilterInputs(
                                macrofilterIOBlock.MacrofilterVariant, MacrofilterInstance);

                        case MacrofilterBlockType.Outputs:
                        case MacrofilterBlockType.EndPorts:
                            return ModelElementHost.CreateMacrofilterOutputs(
                                macrofilterIOBlock.MacrofilterVariant, MacrofilterInstance);

                        case MacrofilterBlockType.PrevRegisters:
                            return ModelElementHost.CreateAcquisitionRegister(
                                macrofilterIOBlock.MacrofilterVariant, MacrofilterInstance);

                        case MacrofilterBlockType.NextRegisters:
                            return ModelElementHost.CreateProcessingRegister(
                                macrofilterIOBlock.MacrofilterVariant, MacrofilterInstance);
                    }
                    break;

                case ExpressionPresenter.ExpressionRowOverlay viewport:
                    return ModelElementHost.CreateExpressionInstanceOutput((viewport.BlockConnector.Port as FilterInstanceOutput), MacrofilterInstance);

                case ExpressionPresenter presenter:
                    return ModelElementHostProvider.ToElementHost(presenter.FilterInstance.FilterType as ExpressionRepoItem);

                case IPortConnector connector:
                    if (ModelElementHost.TryCreateFromPort(connector.Port, MacrofilterInstance, out result))
                        return result;
                    break;
            }

            return ModelElementHost.Empty;
        }

        /// <summary>
        /// Copies selection state only onto elements in the visible frame; Canvas_FrameChanged
        /// repeats the copy when the frame moves, so newly visible elements catch up.
        /// </summary>
        private void SynchronizeViewElementsSelection()
        {
            var changed = false;

            foreach (var element in VisitElements<ISelectableProgramElement>(Canvas.Frame))
            {
                var programElement = GetProgramElement(element);

                var wasSelected = element.Selected;
                element.Selected = SelectionService.IsSelected(programElement);

                // A single repaint of the whole canvas is issued only if some element changed.
                changed |= wasSelected != element.Selected;
            }

            if (changed)
                Invalidate();
        }

        private void SynchronizeViewElementsHighlight()
        {
            var changed = false;

            foreach (var hotElement in VisitElements<IHighlightable>(Canvas.Frame))
            {
                var programElement = GetProgramElement(hotElement as IProgramViewElement);

                // An element with no highlight entry receives the default value, which replaces
                // any earlier highlight it had.
                var current = HighlightService.Highlights.Where(h => h.Element.Equals(programElement)).FirstOrDefault();

                if (!hotElement.Highlight.Equals(current))
                {
                    hotElement.Highlight = current;
                    changed = true;
                }
            }

            if (changed)
                Invalidate();
        }

        /// <summary>
        /// A change raised by a different program canvas control ends this view's edit session
        /// instead of syncing the selection.
        /// </summary>
        protected virtual void SelectionService_Changed(object sender, EventArgs e)
        {
            if (sender is ProgramCanvas && Canvas.GetControl() != sender)
            {
                Canvas.EndEditSession(InlineEditorCloseReason.Abandoned, e);
                return;
            }

            SynchronizeViewElementsSelection();
        }

        private void Canvas_FrameChanged(object sender, EventArgs e)
        {
            SynchronizeViewElementsHighlight();
            SynchronizeViewElementsSelection();
        }

        protected virtual void HighlightService_Changed(object sender, EventArgs e)
        {
            SynchronizeViewElementsHighlight();
        }

        /// <summary>
        /// Inside one service transaction, clears old highlights and marks every section except the
        /// one under the position as a suggestion. Acquire sections get the grab suggestion type
        /// when the item has IsGrabImage set or has one of the three listed names.
        /// </summary>
        public void ShowSectionSuggestions(IRepoItem item, Point? position)
        {
            if (item == null)
                return;

            using (new ServiceTransaction(HighlightService))
            {
                HighlightService.Clear();

                var showGrabSuggestions =
                    item.IsGrabImage ||
                    item.Name == "TestImage" ||
                    item.Name == "EmptyImage" ||
                    item.Name == "EnumerateImages";

                foreach (var sectionRegion in Elements.OfType<SectionRegion>())
                {
                    if (position == null || !sectionRegion.ContainsPoint(position.Value))
                    {
                        HighlightType type;

                        if (showGrabSuggestions && sectionRegion.Section.SectionType == MacrofilterVariantSectionType.Acquire)
                            type = HighlightType.GrabSectionSuggestion;
                        else
                            type = HighlightType.Suggestion;

                        HighlightService.Highlight(ModelElementHostProvider.ToElementHost(sectionRegion.Section, MacrofilterInstance), type);
                    }
                }
            }
        }

        protected virtual IEnumerable<FicheConnector> GetFicheConnectors(IEnumerable<IBlock> blocks)
        {
            // You can add fiche connectors customizing that method
            yield break;
        }

        /// <summary>
        /// Builds a section region that cannot collapse and restores its expanded state from the
        /// data saved for the current source.
        /// </summary>
        private void AddSectionRegion(IList<IProgramViewElement> elements,
                                            MacrofilterVariantSection section)
        {
            var blocks = GetSectionBlocks(section).ToList();

            var region = new SectionRegion(section, MacrofilterVariant, blocks, this, GetFicheConnectors(blocks))
            {
                CanCollapse = false,
            };

            // With no saved data, FirstOrDefault yields the default struct whose mask is zero, so
            // the region is expanded.
            expansionPersistentData.FirstOrDefault(data => data.Source.Equals(ViewSource))
                .UpdateRegionExpanded(region);

            elements.Add(region);
        }

        /// <summary>
        /// Adds regions from top to bottom: inputs, initialization section, register inputs,
        /// acquisition section, processing section, register outputs, finalization section and
        /// outputs. Inputs and outputs exist only for macrofilters that are not entry points. The
        /// initialization, acquisition and finalization sections need an error-handler variant that
        /// is not a worker task, and acquisition and finalization also need a variant-step
        /// macrofilter.
        /// </summary>
        protected void PopulateBlockStructure(IList<IProgramViewElement> elements)
        {
            var macrofilter = ViewSource.Macrofilter;
            var variant = ViewSource.MacrofilterVariant;
            bool hasTimingSection = variant.Structure == VariantStructure.ErrorHandler;
            bool isPull = macrofilter.UseType == MacroUseType.WorkerTask;
            bool isSingleSourcePerVariant = macrofilter.Structure == MacroStructure.VariantStep;

            if (!macrofilter.IsEntryPoint)
            {
                // The inputs region is always hidden.
                elements.Add(new Region(string.Empty, GetInputBlocks().ToList(), this)
                    {Visible = false });
            }

            if (macrofilter.SectionInitialization.Visible && hasTimingSection && !isPull)
                AddSectionRegion(elements, macrofilter.SectionInitialization);

            if (macrofilter.Registers.Any())
            {
                var blocks = GetRegisterInputBlocks().ToList();

                // Register inputs are shown only in the full editor view.
                elements.Add(new Region(string.Empty, blocks, this, GetFicheConnectors(blocks))
                {
                    Visible = Canvas.Settings.EditorViewType == EditorViewType.Full
                });
            }

            if (isSingleSourcePerVariant && hasTimingSection && variant.SectionAcquisition.Visible && !isPull)
                AddSectionRegion(elements, variant.SectionAcquisition);

            AddSectionRegion(elements, variant.SectionProcessing);

            bool outputVisible = true;
            
            if (macrofilter.Registers.Any())
            {
                // When registers exist, the register outputs region is shown and the outputs
                // region below it is hidden.
                outputVisible = false;

                var blocks = GetRegisterOutputBlocks().ToList();

                elements.Add(new Region(string.Empty, blocks, this, GetFicheConnectors(blocks))
                {
                    Visible = true,
                    CanCollapse = false
                });
            }

            if (isSingleSourcePerVariant && hasTimingSection && variant.SectionFinalization.Visible && !isPull)
                AddSectionRegion(elements, variant.SectionFinalization);

            if (!macrofilter.IsEntryPoint)
            {
                var blocks = GetOutputBlocks().ToList();

                elements.Add(new Region(string.Empty, blocks, this, GetFicheConnectors(blocks))
                {
                    Visible = outputVisible,
                    CanCollapse = false
                });
            }

            // Every region reports expand and collapse changes so that the state can be saved.
            foreach (var region in elements.OfType<Region>())
                region.ExpandedChanged += Region_ExpandedChanged;

            // With a single section region, every region after the first in the list is shown only
            // in the full editor view, overriding the visibility set above.
            if (elements.OfType<SectionRegion>().Count() == 1)
            {
                foreach (var region in elements.OfType<Region>().Skip(1))
                    region.Visible = Canvas.Settings.EditorViewType == EditorViewType.Full;
            }
        }

        /// <summary>
        /// Replaces the saved state for this source and stores a new entry only if some section is
        /// collapsed, then relays out around the region.
        /// </summary>
        private void Region_ExpandedChanged(Region region)
        {
            expansionPersistentData.RemoveWhere(data => data.Source.Equals(ViewSource));

            if (Elements.OfType<SectionRegion>().Where(r => !r.Expanded).Any())
                expansionPersistentData.Add(new RegionExpansionPersistentData(this));

            ResetLayout(region);
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Standard dispose pattern; the finalizer passes false, which does nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Hook for subclasses, called once after the base detaches its handlers and before
        /// IsDisposed is set.
        /// </summary>
        protected virtual void Disposing()
        {

        }

        /// <summary>
        /// Detaches the handlers attached by the constructor and by OnViewSourceChanged, disposes
        /// the assistant and the cancellation source, and runs its body only once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                if (HighlightService != null)
                    HighlightService.Changed -= HighlightService_Changed;

                if (SelectionService != null)
                    SelectionService.Changed -= SelectionService_Changed;

                if (Canvas != null)
                    Canvas.FrameChanged -= Canvas_FrameChanged;
                
                if (programModel != null)
                {
                    programModel.ChangeService.ProgramChanged -= ChangeService_ProgramChanged;
                    programModel.ChangeService.TransactionEnded -= ChangeService_TransactionEnded;
                    programModel.ChangeService.BreakpointChanged -= ChangeService_BreakpointChanged;
                }

                if (assistant != null)
                {
                    assistant.Dispose();
                    assistant = null;
                }

                layoutCancellationSource?.Dispose();
                layoutCancellationSource = null;

                Disposing();

                IsDisposed = true;
            }
        }

        ~ProgramViewBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Collapsed sections of one view source stored as a bit mask with one bit per section
        /// type. Equality and hashing use only the source, so the set holds one entry per source.
        /// </summary>
        private struct RegionExpansionPersistentData : IEquatable<RegionExpansionPersistentData>
        {
            public ProgramViewSource Source { get; }

            /// <summary>
            /// A byte has room for bits of section type values 0 to 7.
            /// </summary>
            private readonly byte sectionData;

            public void UpdateRegionExpanded(SectionRegion region)
            {
                // A set bit means collapsed: with sectionData 0b0100, a section of type 2 is
                // collapsed and all others are expanded.
                region.Expanded = (sectionData & (1 << (int)region.Section.SectionType)) == 0;
            }

            public bool Equals(RegionExpansionPersistentData other)
            {
                return Source.Equals(other.Source);
            }

            public override bool Equals(object obj)
            {
                if (obj is RegionExpansionPersistentData)
                    return Equals((RegionExpansionPersistentData) obj);
                else
                    return false;
            }

            public override int GetHashCode()
            {
                return Source.GetHashCode();
            }

            public override string ToString() => nameof(RegionExpansionPersistentData);

            /// <summary>
            /// Captures the view's source and sets the bit of each section region that is
            /// collapsed.
            /// </summary>
            public RegionExpansionPersistentData(IProgramView view)
            {
                Source = view.ViewSource;
                sectionData = 0;

                foreach (var region in view.Elements.OfType<SectionRegion>())
                {
                    if(!region.Expanded)
                        sectionData |= (byte) (1 << (int) region.Section.SectionType);
                }
            }
        }

        /// <summary>
        /// Yields the regions that overlap the band vertically, followed by their blocks and
        /// floating connectors. After the regions come the connection line bunches in the band,
        /// each with its lines from shortest to tallest and each line's segments. Only items of
        /// type T are yielded.
        /// </summary>
        public IEnumerable<T> VisitElements<T>(Rectangle rect)
        {
            foreach (var region in Regions)
            {
                // A region is visited when its span from Position to Position plus Height touches
                // the band, with the edges counted as inside.
                if (region.Position + region.Height >= rect.Top &&
                    region.Position <= rect.Bottom)
                {
                    if (region is T)
                        yield return (T)(object)region;

                    foreach (var element in VisitElements<T>(region.Blocks, rect, true))
                        yield return element;

                    foreach (var element in VisitElements<T>(region.FloatingConnectors, rect, false))
                        yield return element;
                }
            }

            var connectionLinesBunches = Elements.OfType<ConnectionLinesBunch>()
                .OrderBy(l => l.Location.Y).SkipAbove(rect.Top).IgnoreBelow(rect.Bottom);

            foreach (var bunch in connectionLinesBunches)
            {
                if (bunch is T)
                    yield return (T)(object)bunch;

                var connectionLines = bunch.ConnectionLines
                    .OrderBy(l => l.Size.Height);

                foreach (var line in connectionLines)
                {
                    if (line is T)
                        yield return (T)(object)line;

                    foreach (var segment in line.Segments.OfType<T>())
                        yield return segment;
                }
            }
        }

        /// <summary>
        /// Keeps the elements that overlap the rectangle and recurses into containers. For column
        /// layouts with more than 20 elements, assumed sorted by Y, two binary searches cut the
        /// list to the band before the exact filter runs.
        /// </summary>
        internal IEnumerable<T> VisitElements<T>(IEnumerable<IProgramViewElement> elements, Rectangle rect, bool columnLayout)
        {
            var list = elements.ToList();
            if (!list.Any()) yield break;

            int bottom = list.Count - 1;
            int top = 0, startIndex = 0, skip = 0;

            // Example with 30 blocks at Y 0, 100, … 2900, each 50 high, and a band from 1000 to
            // 1500: the first search ends with bottom 16, so the 14 elements from 1600 on are
            // skipped. The second search ends with top 10, which leaves 6 elements from 1000 to
            // 1500.
            if (list.Count > 20 && columnLayout)
            {
                // The first search runs only when the last element starts below the band. It
                // narrows bottom to an element past the band and keeps in startIndex a midpoint
                // seen above the band's top.
                if (list[bottom].Location.Y > rect.Bottom)
                {
                    while (top < bottom)
                    {
                        var middle = (top + bottom)/2;
                        if (middle == top || middle == bottom)
                            break;

                        if (list[middle].Location.Y > rect.Bottom)
                            bottom = middle;
                        else
                            top = middle;

                        if (list[middle].Location.Y < rect.Top)
                            startIndex = middle;
                    }

                    // skip counts the elements from bottom to the end, all of which start below
                    // the band.
                    skip = list.Count - bottom;
                }

                // The second search starts from startIndex and narrows top to the last probed
                // element that starts at or above the band's top.
                top = startIndex;

                while (top < bottom)
                {
                    var middle = (top + bottom)/2;
                    if (middle == top || middle == bottom)
                        break;
                    if (list[middle].Location.Y > rect.Top)
                        bottom = middle;
                    else
                        top = middle;
                }

                // If that element ends above the band, it is excluded.
                if (list[top].Location.Y + list[top].Size.Height < rect.Top)
                    ++top;

                // Math.Max keeps the count from going negative when top passes into the skipped
                // range.
                var count = Math.Max(0, list.Count - skip - top);

                IEnumerable<IProgramViewElement> postReduceElements = list.GetRange(top, count);

                postReduceElements = postReduceElements.Where(e =>
                {
                    // The exact test drops elements that lie fully above or fully below the band.
                    if (e.Location.Y + e.Size.Height < rect.Top || e.Location.Y > rect.Bottom)
                        return false;

                    var fe = e as FicheConnector;

                    // A secondary fiche connector is tested as extending leftward from Location.X,
                    // while every other element extends rightward.
                    if (fe != null && fe.ConnectorType == WelreVio.Program.Linq.PortConnectorType.Secondary)
                    {
                        return e.Location.X >= rect.Left && e.Location.X - e.Size.Width <= rect.Right;
                    }

                    return e.Location.X + e.Size.Width >= rect.Left && e.Location.X <= rect.Right;
                });

                foreach (var element in postReduceElements)
                {
                    if (element is T)
                        yield return (T)(object)element;


                    var container = element as IProgramElementsContainer;
                    if (container != null)
                    {
                        // Container children are visited sorted by Y, without the binary search.
                        foreach (var containerElement in VisitElements<T>(
                            container.Elements.OrderBy(e => e.Location.Y), rect, false))
                            yield return containerElement;
                    }
                }
            }
            else
            {
                // Short lists and lists not in column layout are only filtered.
                IEnumerable<IProgramViewElement> postReduceElements = list;

                postReduceElements = postReduceElements.Where(e =>
                {
                    if (e.Location.Y + e.Size.Height < rect.Top || e.Location.Y > rect.Bottom)
                        return false;

                    var fe = e as FicheConnector;

                    if (fe != null && fe.ConnectorType == WelreVio.Program.Linq.PortConnectorType.Secondary)
                    {
                        return e.Location.X >= rect.Left && e.Location.X - e.Size.Width <= rect.Right;
                    }

                    return e.Location.X + e.Size.Width >= rect.Left && e.Location.X <= rect.Right;
                });

                foreach (var element in postReduceElements)
                {
                    if (element is T)
                        yield return (T)(object)element;


                    var container = element as IProgramElementsContainer;
                    if (container != null)
                    {
                        foreach (var containerElement in VisitElements<T>(
                            container.Elements.OrderBy(e => e.Location.Y), rect, false))
                            yield return containerElement;
                    }
                }
            }
        }

        /// <summary>
        /// Repaints only if there were candidates to clear.
        /// </summary>
        public void ClearSelectionCandidates()
        {
            if (selectionCandidates.Count > 0)
            {
                selectionCandidates.Clear();
                Invalidate();
            }
        }

        /// <summary>
        /// An empty rectangle clears the candidates. Otherwise the candidates become the blocks
        /// narrowed to the rectangle's vertical band by SkipAbove and IgnoreBelow.
        /// </summary>
        public void MarkSelectionCandidates(Rectangle rect)
        {
            if (rect.Size.IsEmpty)
            {
                ClearSelectionCandidates();
                return;
            }

            selectionCandidates.Clear();
            selectionCandidates.AddRange(Blocks.SkipAbove(rect.Top).IgnoreBelow(rect.Bottom));

            Invalidate();
        }

        protected IEnumerable<ISelectableProgramElement> SelectionCandidates => selectionCandidates;

        public bool IsLayoutSuspended => suspensionCounter > 0;

        /// <summary>
        /// Uninstantiated generic or queue filters get a distinct label colour; a null instance
        /// gets the normal colour.
        /// </summary>
        public virtual Color GetBlockLabelColor(FilterInstance instance)
        {
            if (instance?.IsUninstantiatedGenericFilter == true ||
                instance?.IsUninstantiatedQueueFilter == true)
                return EditorColors.UninstantiatedBlockType;

            return EditorColors.BlockTypeName;
        }

        /// <summary>
        /// Defaults to the label colour, and subclasses can override it separately.
        /// </summary>
        public virtual Color GetBlockLabelLinkColor(FilterInstance instance)
        {
            return GetBlockLabelColor(instance);
        }
    }
}

/*
 * Routes the program canvas's keyboard, mouse, drag-and-drop and paint input to one active input
 * interpreter, and swaps interpreters as a gesture develops: default, connection creator, instance
 * mover, range selector or filter drag handler. MouseDown resolves the element under the pointer
 * and updates the shared selection and highlight services, mostly inside a selection transaction.
 * MouseMove hands the gesture to a specialised interpreter once the pointer passes a drag
 * threshold. MouseUp returns to the default interpreter and handles plain clicks. Arrow, Home and
 * End keys move or extend the block selection by flat block index through a selection resolver,
 * anchored on a pivot element for Shift ranges.
 */
using TallaRo;
using TallaRo.Controls;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using WelreVio.Repository;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
    internal class ViewController : IViewController
    {
        /// <summary>
        /// Selection state shared with every interpreter this controller creates and with the block
        /// selection resolver, so all of them read and change the same selection.
        /// </summary>
        private readonly IProgramSelectionService selectionService;
        private readonly IProgramHighlightService highlightService;
        /// <summary>
        /// Element found at the last mouse down. MouseMove uses it to choose a drag interpreter,
        /// and MouseUp resets it to Empty.
        /// </summary>
        private ModelElementHost currentElement = ModelElementHost.Empty;
        /// <summary>
        /// Pointer location of the current press, or null when no press is active. IsDragDistance
        /// returns false while it is null, and GetConnectionCreator passes no renderer when it is
        /// null, as in a drag that starts outside the canvas.
        /// </summary>
        private Point? mouseDownPoint;
        /// <summary>
        /// Anchor for Shift range selection. Plain and Ctrl clicks move it, and so do unshifted
        /// navigation keys. Shift actions leave it in place, so repeated Shift presses grow or
        /// shrink the range around the same block.
        /// </summary>
        private ModelElementHost pivotElement = ModelElementHost.Empty;
        private IViewInputInterpreter currentInterpreter;
        /// <summary>
        /// Maps flat block indices, counted across all regions, onto selection changes. KeyDown and
        /// CombineBlocksSelection work through it rather than selecting block hosts directly.
        /// </summary>
        private readonly CombinedSelectionResolver selectionResolver;
        /// <summary>
        /// Menu strip that is open at the moment. It is closed when the canvas view source changes
        /// and is reset to null by the strip's Closed handler.
        /// </summary>
        private ContextMenuStrip currentMenuStrip;

        /// <summary>
        /// Lets MouseMove switch interpreters during a drag. After a switch it holds IsIdle, so it
        /// goes false once a non-default interpreter has taken over. The InputInterpreter setter
        /// sets it back to true on every real change.
        /// </summary>
        private bool allowInterpreterChange = true;
        /// <summary>
        /// Time of the last click activation of a hot element. MouseUp ignores a further click
        /// activation within the system double-click time, which leaves the second click to
        /// MouseDoubleClick.
        /// </summary>
        private DateTime lastClickTime = DateTime.MinValue;
        /// <summary>
        /// Hot element under the pointer at mouse down. MouseUp may activate it on a click. Both
        /// MouseDown and MouseUp reset it to null.
        /// </summary>
        private IHotActionElement clickedHotElement = null;

        /// <summary>
        /// View and ProgramCanvas must be assigned before InputInterpreter, because the setter
        /// invalidates the canvas, sets its cursor and cools the view's hot elements. Assigning
        /// through the setter also subscribes the default interpreter's events.
        /// </summary>
        public ViewController(IProgramView view, IProgramCanvas programCanvas, ContextMenuBuilder contextMenuBuilder, ProgramModifier programModifier, IProgramSelectionService selectionService, IProgramHighlightService highlightService)
        {
            View = view;
            ProgramCanvas = programCanvas;
            ContextMenuBuilder = contextMenuBuilder;
            ProgramModifier = programModifier;
            this.selectionService = selectionService;
            this.highlightService = highlightService;
            InputInterpreter = new DefaultInputInterpreter(selectionService, highlightService, this);
            selectionResolver = new CombinedSelectionResolver(new BlocksSelectionServiceFacade(selectionService, view));
            programCanvas.ViewSourceChanged += ProgramCanvas_ViewSourceChanged;
        }

        /// <summary>
        /// Closes an open context menu when the canvas switches to another view source. The strip's
        /// Closed handler then clears currentMenuStrip.
        /// </summary>
        private void ProgramCanvas_ViewSourceChanged()
        {
            if (currentMenuStrip != null)
            {
                currentMenuStrip.Close();
            }
        }

        public event EventHandler InterpreterChanged;
        /// <summary>
        /// The setter is the only place where interpreters are swapped. It finishes, unsubscribes
        /// and disposes the outgoing interpreter, then wires up the incoming one.
        /// </summary>
        public IViewInputInterpreter InputInterpreter
        {
            get
            {
                return currentInterpreter;
            }
            private set
            {
                // This is a reference comparison. Assigning the instance that is already active
                // does nothing, so GetDefaultInterpreter returning the current default interpreter
                // causes no Finish, no events and no cursor reset.
                if (currentInterpreter != value)
                {
                    var oldInterpreter = currentInterpreter;
                    // The field is updated before the old interpreter is finished, so handlers
                    // raised during Finish see the incoming interpreter as current.
                    currentInterpreter = value;
                    if (oldInterpreter != null)
                    {
                        oldInterpreter.Finish(true);
                    }

                    // Unsubscribing happens after Finish, so the old interpreter's Finished and
                    // Changed events raised during Finish still reach this controller.
                    UnsubscribeInterpreterEvents(oldInterpreter);
                    (oldInterpreter as IDisposable)?.Dispose();
                    SubscribeInterpreterEvents(value);
                    // Clears the hot state of every hot element, so no highlight from the previous
                    // gesture stays lit.
                    CoolHotElementsDown();
                    ProgramCanvas.Invalidate();

                    // The cursor comes from the new interpreter, so the value must not be null at
                    // this point.
                    ProgramCanvas.Cursor = currentInterpreter.DefaultCursor;
                    InterpreterChanged?.Invoke(this, EventArgs.Empty);
                    allowInterpreterChange = true;
                }
            }
        }
        /// <summary>
        /// True only while the default interpreter is active, that is, while no gesture-specific
        /// interpreter is running.
        /// </summary>
        public bool IsIdle { get { return InputInterpreter is DefaultInputInterpreter; } }
        public ModelElementHost CurrentElement { get { return currentElement; } }
        public ProgramModifier ProgramModifier { get; }
        public IProgramView View { get; }
        public IProgramCanvas ProgramCanvas { get; private set; }
        public ContextMenuBuilder ContextMenuBuilder { get; private set; }

        /// <summary>
        /// The interpreter sees the key first. Block navigation runs only if it left the key
        /// unhandled and the view has blocks. Indices are flat over all regions: with 5 blocks and
        /// block 2 last selected, Up selects 1, Down selects 3, End selects 4 and Home selects 0.
        /// </summary>
        public void KeyDown(KeyEventArgs e)
        {
            InputInterpreter.KeyDown(e);
            if (e.Handled == false && View.Empty == false && View.Blocks.Any())
            {
                // -1 means nothing is selected. GetBlockIndex also returns -1 when the last
                // selected element is neither a block nor a block port.
                int lastSelectedIndex = selectionService.Empty ? -1 : GetBlockIndex(selectionService.SelectedElements.Last());
                int blocksCounter = View.Regions.Select(r => r.Blocks.Count()).DefaultIfEmpty(0).Sum();
                int newSelectedIndex = -1;

                // Groups all selection changes made by one key press into a single transaction on
                // the canvas control.
                using (selectionService.BeginTransaction(ProgramCanvas.GetControl()))
                {
                    switch (e.KeyData)
                    {
                        case Keys.Up:
                            // Up does nothing only when the single selected block is already the
                            // first one. With a multi-selection it collapses to one block. With no
                            // selection, Max(0, -2) picks block 0.
                            if (lastSelectedIndex != 0 || selectionService.Size != 1)
                            {
                                newSelectedIndex = Math.Max(0, lastSelectedIndex - 1);
                                selectionResolver.Clear();
                                selectionResolver.Select(newSelectedIndex);
                            }
                            e.Handled = true;
                            break;

                        case Keys.Up | Keys.Shift:
                            // Shift+Up extends from the pivot to the block above the last selected
                            // one. For example, pivot 4 and last 4 gives the range 4 to 3.
                            // newSelectedIndex stays -1, so the pivot does not move.
                            if (lastSelectedIndex != 0)
                            {
                                selectionResolver.SelectRange(GetPivotBlockIndex(), Math.Max(0, lastSelectedIndex - 1), true);
                            }
                            e.Handled = true;
                            break;

                        case Keys.Down:
                            if (lastSelectedIndex != blocksCounter - 1 || selectionService.Size != 1)
                            {
                                // Both bounds are clamped. With no selection, lastSelectedIndex +
                                // 1 is 0, so the first block is chosen. With 5 blocks and block 4
                                // selected as part of a multi-selection, Min keeps the result at
                                // 4.
                                newSelectedIndex = Math.Min((blocksCounter - 1), Math.Max(0, lastSelectedIndex + 1));
                                selectionResolver.Clear();
                                selectionResolver.Select(newSelectedIndex);
                            }
                            e.Handled = true;
                            break;

                        case Keys.Down | Keys.Shift:
                            if (lastSelectedIndex != blocksCounter - 1)
                            {
                                selectionResolver.SelectRange(GetPivotBlockIndex(), Math.Min((blocksCounter - 1), Math.Max(0, lastSelectedIndex + 1)), true);
                            }
                            e.Handled = true;
                            break;

                        case Keys.End:
                            if (lastSelectedIndex != blocksCounter - 1 || selectionService.Size != 1)
                            {
                                newSelectedIndex = (blocksCounter - 1);
                                selectionResolver.Clear();
                                selectionResolver.Select(newSelectedIndex);
                            }
                            e.Handled = true;
                            break;

                        case Keys.Home:
                            if (lastSelectedIndex != 0 || selectionService.Size != 1)
                            {
                                newSelectedIndex = 0;
                                selectionResolver.Clear();
                                selectionResolver.Select(newSelectedIndex);
                            }
                            e.Handled = true;
                            break;

                        case Keys.End | Keys.Shift:
                            // Unlike Shift+Up and Shift+Down, Shift+End and Shift+Home also run
                            // when the edge block is selected together with others, so the range
                            // is rebuilt from the pivot.
                            if (lastSelectedIndex != blocksCounter - 1 || selectionService.Size != 1)
                            {
                                selectionResolver.SelectRange(GetPivotBlockIndex(), blocksCounter - 1, true);
                            }
                            e.Handled = true;
                            break;

                        case Keys.Home | Keys.Shift:
                            if (lastSelectedIndex != 0 || selectionService.Size != 1)
                            {
                                selectionResolver.SelectRange(GetPivotBlockIndex(), 0, true);
                            }
                            e.Handled = true;
                            break;
                    }
                    // The pivot follows only the unshifted moves that chose a single block, so
                    // Shift ranges start from the block last reached by plain navigation.
                    if (newSelectedIndex != -1)
                    {
                        pivotElement = View.GetProgramElement(View.Blocks.ElementAtOrDefault(newSelectedIndex));
                    }
                    // Handled was false on entry, so it is true here only if one of the navigation
                    // cases ran. Only then is the view scrolled to the selection.
                    if (e.Handled)
                    {
                        ProgramCanvas.ScrollToSelection(true);
                    }
                }
            }
        }

        public void KeyUp(KeyEventArgs e)
        {
            this.InputInterpreter.KeyUp(e);
        }

        /// <summary>
        /// A hot element that activates on double-click consumes the event. Otherwise a
        /// double-click on a connection selects every connection near the point that shares its
        /// source port. The event then still goes to the interpreter.
        /// </summary>
        public bool MouseDoubleClick(MouseEventArgs e)
        {
            IHotElement hotElementDoubleclick = View.GetHotElementAtLocation(e.Location);
            if (hotElementDoubleclick != null)
            {
                bool hotElementActivated = ActivateHotElement(hotElementDoubleclick, e.Location, HotElementActivationMethod.DoubleClick);
                if (hotElementActivated)
                {
                    return true;
                }
            }
            // hotElementDoubleclick may be null, or may not be a program view element. The cast
            // then yields null and the lookup relies on the location alone.
            var hotProgramElement = View.GetProgramElement(hotElementDoubleclick as IProgramViewElement, e.Location);
            if (hotProgramElement.IsConnection)
            {
                // A 2×2 pixel rectangle centred on the pointer collects the overlapping connection
                // parts that come from the same source port.
                var programElements = View.GetElementsInRect(new Rectangle(e.X - 1, e.Y - 1, 2, 2))
                    .Where(element => element.IsConnection && element.ConnectionSourcePort == hotProgramElement.ConnectionSourcePort)
                    .ToList();
                // If nothing was hit directly but the element is a connection line, the selection
                // falls back to all connections leaving that source port.
                if (programElements.Count == 0 && hotProgramElement.Type == ProgramElementType.ConnectionLine)
                {
                    programElements.AddRange(hotProgramElement.ConnectionSourcePort.Connections.Select(c => ModelElementHost.CreateConnectionLine(c)));
                }
                // Both services batch their changes. The old selection and highlight are replaced,
                // then the ends of the newly selected connections are highlighted.
                using (highlightService.BeginTransaction())
                using (selectionService.BeginTransaction(ProgramCanvas.GetControl()))
                {
                    selectionService.Clear();
                    highlightService.Clear();
                    selectionService.Select(programElements);
                    HighlightSelectedConnectionEnds();
                }
            }
            return this.InputInterpreter.MouseDoubleClick(e);
        }

        /// <summary>
        /// Resolves the element under the pointer and updates selection and highlight by element
        /// kind. It may also replace the interpreter. For a left or right button it returns true
        /// even when the interpreter does not handle the press.
        /// </summary>
        public bool MouseDown(MouseEventArgs e)
        {
            // Click state is reset and the press point recorded before anything else, because
            // IsDragDistance and GetConnectionCreator measure from mouseDownPoint.
            clickedHotElement = null;
            mouseDownPoint = e.Location;

            ModelElementHost element = View.GetElementAtLocation(e.Location);
            if (!element.IsPort)
            {
                // For a non-port element, the default interpreter sees the press first. If that
                // yields an insertion slot, the click is consumed and the selection is left as it
                // was.
                if (InputInterpreter is DefaultInputInterpreter defInterpret)
                {
                    defInterpret.MouseDown(e);
                    if (!defInterpret.SelectedSlot.IsEmpty)
                    {
                        return true;
                    }
                }
            }
            else
            {
                // Pressing on a port ends whatever interpreter is active, so a new gesture such as
                // a connection can start from the port.
                InputInterpreter.Finish(true);
            }
            ProgramCanvas.ClearToolTip();
            using (selectionService.BeginTransaction(ProgramCanvas.GetControl()))
            {
                clickedHotElement = View.GetHotElementAtLocation(e.Location) as IHotActionElement;
                // False when there is no hot element or it cannot be activated by a click at this
                // point.
                bool clickedHotElementCanActivate = clickedHotElement?.CanActivate(e.Location, HotElementActivationMethod.Click) ?? false;
                if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
                {
                    // An activatable hot element that is neither selectable nor editable skips all
                    // selection changes here. It is activated later, on MouseUp.
                    if (clickedHotElement == null || clickedHotElement is ISelectableProgramElement || clickedHotElement is IEditableHotElement || clickedHotElementCanActivate == false)
                    {
                        highlightService.Clear();
                        bool hotElementActivated = false;
                        if (clickedHotElement != null)
                        {
                            if (e.Button == MouseButtons.Left)
                            {
                                // A left click on an activatable hot element inside its bounds
                                // makes the owning element the sole selection, unless it already
                                // is. hotElementActivated records this for the connection branch
                                // below.
                                if (clickedHotElement.CanActivate(e.Location, HotElementActivationMethod.Click) && clickedHotElement.Bounds.Contains(e.Location))
                                {
                                    if (!element.IsEmpty)
                                    {
                                        if (!selectionService.IsSelected(element) || selectionService.Size > 1)
                                        {
                                            selectionService.Clear();
                                            selectionService.Select(element);
                                            hotElementActivated = true;
                                        }
                                    }
                                }
                            }
                        }

                        // An expression repository item is replaced by the host of its instance,
                        // so the branches below treat it as that element.
                        if (element.Type == ProgramElementType.ExpressionRepoItem)
                        {
                            element = ModelElementHostProvider.ToElementHost(element.ExpressionRepoItem.Instance, View.MacrofilterInstance);
                        }

                        // Block port: a modifier key held on an unselected block combines the
                        // block selection. Ctrl on a port that is already selected drops all ports
                        // from the selection. Otherwise the port's block is selected (replacing
                        // the selection if the block was unselected) and the port is added.
                        if (element.IsBlockPort)
                        {
                            ModelElementHost blockHost = new ModelElementHost();
                            // blockHost stays empty if no host can be made for the port. The
                            // IsEmpty test below then skips combining.
                            ModelElementHost.TryCreatePortHost(element.Port, View.MacrofilterInstance, View.MacrofilterVariant, out blockHost);
                            View.GetViewElement(element);

                            if (blockHost.IsEmpty == false && !selectionService.IsSelected(blockHost) && Control.ModifierKeys != 0)
                            {
                                CombineBlocksSelection(blockHost);
                            }
                            else if (selectionService.IsSelected(element) && Control.ModifierKeys == Keys.Control)
                            {
                                selectionService.Clear(host => host.IsPort);
                                highlightService.Clear();
                            }
                            else
                            {
                                if (!selectionService.IsSelected(blockHost))
                                {
                                    selectionService.Clear();
                                    selectionService.Select(blockHost);
                                }
                                selectionService.Select(element);
                            }

                            // Connected ports and data sources highlight their connections. An
                            // output port passes its list of connections and an input port its
                            // single connection.
                            if (element.Type == ProgramElementType.DataConnectionSource || element.Port.IsConnected)
                            {
                                selectionService.Select(element);
                                if (element.IsOutputPort)
                                {
                                    highlightService.Highlight(((OutputPort)element.Port).Connections, View.MacrofilterInstance,
                                                               HighlightType.Connected);
                                }
                                else if (element.IsInputPort)
                                {
                                    highlightService.Highlight(((InputPort)element.Port).Connection, View.MacrofilterInstance,
                                                               HighlightType.Connected);
                                }
                            }
                        }
                        else if (element.IsBlockKind)
                        {
                            // A right click on a block that is already selected keeps the current
                            // selection. Other presses go through the modifier-aware combine.
                            // Ports are then removed from the selection and the connections of
                            // every selected block are highlighted.
                            if (e.Button == MouseButtons.Left || !selectionService.IsSelected(element))
                            {
                                CombineBlocksSelection(element);
                            }
                            selectionService.Clear(host => host.IsPort);
                            HighlightSelectedBlockConnections();
                        }
                        else if (element.Type == ProgramElementType.ConnectionLabel)
                        {
                            selectionService.Select(element);
                            highlightService.Highlight(element.Connection, View.MacrofilterInstance, HighlightType.Connected);
                        }
                        else if (element.Type == ProgramElementType.ExternalInputs)
                        {
                            selectionService.Select(element);
                            highlightService.Highlight(element.ExternalInputs.Select(ei => ei.Connection), View.MacrofilterInstance, HighlightType.Connected);
                        }
                        else if (element.Type == ProgramElementType.GlobalParameter || element.Type == ProgramElementType.Queue)
                        {
                            // Global parameters and queues always replace the whole selection.
                            selectionService.Clear();
                            selectionService.Select(element);
                        }
                        else if (element.IsConnection)
                        {
                            // At press time the pointer has not moved from mouseDownPoint, so
                            // GetConnectionCreator returns a creator only if one is already
                            // active. Otherwise ?? keeps the current interpreter.
                            if (e.Button == MouseButtons.Left)
                            {
                                InputInterpreter = GetConnectionCreator(element, e, ConnectionCreator.CreatorMode.Connection)
                                                   ?? InputInterpreter;
                            }
                            var connectionElement = element;
                            // An arrow is replaced by the line of its connection, so the selection
                            // holds the line whichever part was clicked.
                            if (connectionElement.Type == ProgramElementType.ConnectionArrow)
                            {
                                connectionElement = ModelElementHost.CreateConnectionLine(element.Connection);
                            }
                            // Selection changes only while the default interpreter is active. Ctrl
                            // toggles the connection in or out. Without Ctrl it replaces the
                            // selection, and end highlighting is skipped when a hot element was
                            // activated.
                            if (IsIdle)
                            {
                                if (Control.ModifierKeys != Keys.Control)
                                {
                                    if (hotElementActivated)
                                    {
                                        selectionService.Clear();
                                        selectionService.Select(connectionElement);
                                    }
                                    else
                                    {
                                        selectionService.Clear();
                                        HighlightSelectedConnectionEnds();
                                        selectionService.Select(connectionElement);
                                    }
                                }
                                else
                                {
                                    selectionService.Switch(connectionElement);
                                }
                            }
                        }
                        else if (element.Type == ProgramElementType.ConnectionsRoot)
                        {
                            // A connections root stands for several connections. The one whose
                            // line has the highest ZIndex is selected; if no line view exists, the
                            // selection is just cleared.
                            selectionService.Clear();
                            ConnectionLine line = element.Connections.Select(c => View.GetViewElement(ModelElementHost.CreateConnectionLine(c)))
                                .OfType<ConnectionLine>().OrderBy(c=>c.ZIndex).LastOrDefault();
                            if (line != null)
                            {
                                selectionService.Select(ModelElementHost.CreateConnectionLine(line.Connection));
                            }
                        }
                        else
                        {
                            // Any other element, including empty space, clears the selection and
                            // lets GetInterpreter choose an interpreter for the press.
                            selectionService.Clear();
                            InputInterpreter = GetInterpreter(element, e);
                        }
                        // Stored so that MouseMove can choose a drag interpreter for the element
                        // under the original press.
                        currentElement = element;
                    }
                }
            }
            return InputInterpreter.MouseDown(e) || e.Button == MouseButtons.Left || e.Button == MouseButtons.Right;
        }

        /// <summary>
        /// Collects the connections of every selected block in one highlight transaction. Distinct
        /// highlights a connection between two selected blocks only once. Macrofilter inputs can
        /// have several connections each and macrofilter outputs one each, the opposite of filter
        /// instance ports.
        /// </summary>
        private void HighlightSelectedBlockConnections()
        {
            using (highlightService.BeginTransaction())
            {
                List<Connection> connections = new List<Connection>();
                foreach (var el in selectionService.SelectedElements.Where(h => h.IsBlockKind))
                {
                    switch (el.Type)
                    {
                        case ProgramElementType.FilterInstance:
                            connections.AddRange(el.FilterInstance.Inputs.Where(input => input.IsConnected).Select(input => input.Connection));
                            connections.AddRange(el.FilterInstance.Outputs.Where(output => output.IsConnected).SelectMany(output => output.Connections));
                            break;
                        case ProgramElementType.MacrofilterInputs:
                            connections.AddRange(el.ParentMacrofilterVariant.Inputs.Where(input => input.IsConnected).SelectMany(input => input.Connections));
                            break;
                        case ProgramElementType.MacrofilterOutputs:
                            connections.AddRange(el.ParentMacrofilterVariant.Outputs.Where(output => output.IsConnected).Select(output => output.Connection));
                            break;
                    }
                }
                foreach (var cn in connections.Distinct())
                {
                    highlightService.Highlight(cn, View.MacrofilterInstance, HighlightType.Connected);
                }
            }
        }

        /// <summary>
        /// For each selected connection, highlights both end ports and the block that owns each
        /// port. Instance ports map to their parent filter, variant start ports to the macrofilter
        /// inputs block and variant end ports to the macrofilter outputs block.
        /// </summary>
        private void HighlightSelectedConnectionEnds()
        {
            foreach (var port in selectionService.GetSelectedConnections().SelectMany(c => new Port[] { c.SourcePort, c.DestinationPort }))
            {
                highlightService.Highlight(port, View.MacrofilterInstance, HighlightType.Connected);
                if (port is IFilterInstancePort)
                {
                    highlightService.Highlight(ModelElementHostProvider.ToElementHost(  ((IFilterInstancePort)port).ParentFilter , View.MacrofilterInstance), HighlightType.Connected);
                }else if (port is VariantStartPort)
                {
                    highlightService.Highlight(ModelElementHost.CreateMacrofilterInputs(View.ViewSource.MacrofilterVariant, View.MacrofilterInstance), HighlightType.Connected);
                }
                else if(port is VariantEndPort)
                {
                    highlightService.Highlight(ModelElementHost.CreateMacrofilterOutputs(View.ViewSource.MacrofilterVariant, View.MacrofilterInstance), HighlightType.Connected);
                }
            }
        }

        /// <summary>
        /// Applies modifier-key rules to a clicked block. Ctrl toggles it. Ctrl+Shift adds the
        /// range from the last selected block. Shift selects the range from the pivot. No modifier
        /// selects only the block unless it is already selected, which keeps an existing
        /// multi-selection intact.
        /// </summary>
        private void CombineBlocksSelection(ModelElementHost touchedElement)
        {
            if (touchedElement.IsBlockKind)
            {
                // Read before the transaction opens, so it reflects the selection as it was before
                // this click.
                int lastSelectedIndex = selectionService.Empty ? -1 : GetBlockIndex(selectionService.SelectedElements.Last());

                using (selectionService.BeginTransaction(ProgramCanvas.GetControl()))
                {
                    switch (Control.ModifierKeys)
                    {
                        case Keys.Control:
                            selectionResolver.Switch(GetBlockIndex(touchedElement));
                            break;

                        case Keys.Control | Keys.Shift:
                            {
                                if (lastSelectedIndex != -1)
                                {
                                    // Range from the last selected block to the touched one, with
                                    // the flag false. The Shift case and keyboard ranges pass
                                    // true.
                                    selectionResolver.SelectRange(lastSelectedIndex, GetBlockIndex(touchedElement), false);
                                }
                                else
                                {
                                    selectionResolver.Select(GetBlockIndex(touchedElement));
                                }
                                break;
                            }
                        case Keys.Shift:
                            {
                                selectionResolver.SelectRange(GetPivotBlockIndex(), GetBlockIndex(touchedElement), true);
                                break;
                            }
                        default:
                            {
                                if (selectionService.IsSelected(touchedElement) == false)
                                {
                                    selectionResolver.Clear();
                                    int index = GetBlockIndex(touchedElement);
                                    // -1 means no view block was found for the element, so nothing
                                    // is selected after the clear.
                                    if (index != -1)
                                    {
                                        selectionResolver.Select(index);
                                    }
                                }
                                break;
                            }
                    }
                    // Only an exact Shift leaves the pivot alone. Plain, Ctrl and Ctrl+Shift
                    // clicks make the touched block the new anchor.
                    if (Control.ModifierKeys != Keys.Shift)
                    {
                        pivotElement = touchedElement;
                    }
                }
            }
        }

        /// <summary>
        /// While a button is held and the default interpreter is active, the first move past the
        /// drag threshold picks a gesture interpreter for the pressed element.
        /// allowInterpreterChange then stops further attempts once a specialised interpreter has
        /// taken over.
        /// </summary>
        public bool MouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                if (IsIdle && IsDragDistance(e.Location) && allowInterpreterChange)
                {
                    InputInterpreter = GetInterpreter(currentElement, e);
                    allowInterpreterChange = IsIdle;
                }
            }
            return InputInterpreter.MouseMove(e);
        }

        /// <summary>
        /// The interpreter finishes its gesture before the controller returns to the default
        /// interpreter. Only then is a plain left click without drag or modifiers processed, and
        /// all press state is reset at the end.
        /// </summary>
        public bool MouseUp(MouseEventArgs e)
        {
            bool handled = InputInterpreter.MouseUp(e);
            InputInterpreter = GetDefaultInterpreter();
            if (IsDragDistance(e.Location) == false && Control.ModifierKeys == 0 && e.Button == MouseButtons.Left)
            {
                var element = View.GetElementAtLocation(e.Location);
                // A click on a member of a blocks-only multi-selection collapses it to that
                // element. MouseDown leaves such selections intact so they can be dragged
                // together. The mask test passes only when no bits other than Blocks are set.
                if (selectionService.Size > 1 && selectionService.IsSelected(element) && (selectionService.GetSelectionType() & ~SelectionType.Blocks) == 0)
                {
                    using (selectionService.BeginTransaction(ProgramCanvas.GetControl()))
                    {
                        selectionService.Clear();
                        selectionService.Select(element);
                    }
                }
                else if (clickedHotElement != null && e.Button == MouseButtons.Left && clickedHotElement.CanActivate(e.Location, HotElementActivationMethod.Click))
                {
                    // With a 500 ms double-click time, a second click 300 ms after the last
                    // activation is ignored here and left to MouseDoubleClick.
                    if (DateTime.Now - lastClickTime > TimeSpan.FromMilliseconds(SystemInformation.DoubleClickTime))
                    {
                        bool activated = ActivateHotElement(clickedHotElement, e.Location, HotElementActivationMethod.Click);
                        if (activated)
                        {
                            handled = true;
                        }
                        lastClickTime = DateTime.Now;
                    }
                }
            }
            currentElement = ModelElementHost.Empty;
            mouseDownPoint = null;
            clickedHotElement = null;
            return handled;
        }

        public bool MouseWheel(MouseEventArgs e)
        {
            return InputInterpreter.MouseWheel(e);
        }

        public void MouseLeave()
        {
            InputInterpreter.MouseLeave();
        }

        /// <summary>
        /// Tries three payload types in order: a single repository item, an item set, then a
        /// grouped set. The first match builds the handler; if none matches, the handler stays null
        /// and the method returns false.
        /// </summary>
        private bool TryCreateFilterDragHandler(IDataObject data, out FilterDragHandler handler)
        {
            handler = null;
            IRepoItem filterItem;
            if (data.TryGetData(out filterItem))
            {
                handler = new FilterDragHandler(this, filterItem, selectionService);
            }
            else
            {
                IRepoItemsSet filterSet;
                if (data.TryGetData(out filterSet))
                {
                    handler = new FilterDragHandler(this, filterSet, selectionService);
                }
                else
                {
                    IGrouppedItemSet grouppedSet;
                    if (data.TryGetData(out grouppedSet))
                    {
                        handler = new FilterDragHandler(this, grouppedSet, selectionService);
                    }
                }
            }
            return handler != null;
        }

        public bool DragEnter(DragEventArgs drgevent)
        {
            // Drag events carry screen coordinates, so they are converted to client coordinates
            // before the frame offset is subtracted.
            Point pt = ProgramCanvas.GetControl().PointToClient(new Point(drgevent.X, drgevent.Y));
            // An active drag-drop interpreter gets the first chance to accept the drag.
            if (InputInterpreter is IDragDropHandler && (InputInterpreter as IDragDropHandler).DragEnter(drgevent))
            {
                return true;
            }
            pt = new Point(pt.X - ProgramCanvas.Frame.X, pt.Y - ProgramCanvas.Frame.Y);
            // In DragDropHandler mode GetConnectionCreator skips the drag-distance test, so the
            // location in these arguments is not consulted.
            var args = new MouseEventArgs(MouseButtons.Left, 0, pt.X, pt.Y, 0);
            FilterDragHandler filterHandler;
            if (TryCreateFilterDragHandler(drgevent.Data, out filterHandler))
            {
                InputInterpreter = filterHandler;
                return true;
            }
            Port port;
            // Port payload: the drag is accepted even when no host can be made from the port. The
            // interpreter is then left unchanged.
            if (drgevent.Data.TryGetData(out port))
            {
                ModelElementHost container = new ModelElementHost();
                if (ModelElementHost.TryCreateFromPort(port, null, out container))
                {
                    // GetConnectionCreator returns null when a modifier key is held or no start
                    // element qualifies. The controller then falls back to the default
                    // interpreter, while the drag is still reported as accepted.
                    InputInterpreter = GetConnectionCreator(container, args, ConnectionCreator.CreatorMode.DragDropHandler)
                                       ?? GetDefaultInterpreter();
                }
                return true;
            }
            RegisterVariantStartPort variantPort;
            if (drgevent.Data.TryGetData(out variantPort))
            {
                InputInterpreter = GetConnectionCreator(ModelElementHost.CreateRegisterVariantStartPort(variantPort, View.MacrofilterInstance), args, ConnectionCreator.CreatorMode.DragDropHandler)
                                   ?? GetDefaultInterpreter();
                return true;
            }
            GlobalParameterBase parameter;
            if (drgevent.Data.TryGetData(out parameter))
            {
                InputInterpreter = GetConnectionCreator(ModelElementHost.CreateGlobalParameter(parameter), args, ConnectionCreator.CreatorMode.DragDropHandler)
                                   ?? GetDefaultInterpreter();
                return true;
            }
            QueuePort queue;
            if (drgevent.Data.TryGetData(out queue))
            {
                InputInterpreter = GetConnectionCreator(ModelElementHost.CreateQueue(queue), args, ConnectionCreator.CreatorMode.DragDropHandler)
                                   ?? GetDefaultInterpreter();
                return true;
            }
            IGlobalParameterConnector output;
            if (drgevent.Data.TryGetData(out output))
            {
                InputInterpreter = GetConnectionCreator(ModelElementHost.CreateHmiOutput(output), args, ConnectionCreator.CreatorMode.DragDropHandler)
                                   ?? GetDefaultInterpreter();
                return true;
            }
            ExternalInputPort input;
            if (drgevent.Data.TryGetData(out input))
            {
                InputInterpreter = GetConnectionCreator(ModelElementHost.CreateHmiInput(input), args, ConnectionCreator.CreatorMode.DragDropHandler)
                                   ?? GetDefaultInterpreter();
                return true;
            }
            // User type payloads are accepted with the default interpreter and get no connection
            // creator.
            if (drgevent.Data.GetDataPresent(typeof(UserType)))
            {
                InputInterpreter = GetDefaultInterpreter();
                return true;
            }
            return false;
        }

        public bool DragOver(DragEventArgs drgevent)
        {
            // While a global parameter or queue is dragged, the interpreter is re-chosen on every
            // move. Over a macro filter instance it reverts to the default interpreter; elsewhere
            // DragEnter rebuilds the handler.
            if (drgevent.Data.GetDataPresent(typeof(GlobalParameterPort)) || drgevent.Data.GetDataPresent(typeof(QueuePort)))
            {
                Point pt = ProgramCanvas.GetControl().PointToClient(new Point(drgevent.X, drgevent.Y));
                pt.X += ProgramCanvas.Frame.X;
                pt.Y += ProgramCanvas.Frame.Y;
                ModelElementHost element = View.GetElementAtLocation(pt);
                if (element.Type == ProgramElementType.FilterInstance
                    && (element.FilterInstance.FilterType.FilterKind == FilterKind.MacroFilter || element.FilterInstance.FilterType.FilterKind == FilterKind.MacroFilter))
                {
                    InputInterpreter = GetDefaultInterpreter();
                }
                else
                {
                    DragEnter(drgevent);
                }
            }
            var dragAndDropHandlerInterpreter = InputInterpreter as IDragDropHandler;
            if (dragAndDropHandlerInterpreter != null)
            {
                return dragAndDropHandlerInterpreter.DragOver(drgevent);
            }
            return false;
        }

        public void DragLeave(EventArgs e)
        {
            var dragAndDropHandlerInterpreter = InputInterpreter as IDragDropHandler;
            if (dragAndDropHandlerInterpreter != null)
            {
                dragAndDropHandlerInterpreter.DragLeave(e);
            }
        }

        public async Task<bool> DragDrop(DragEventArgs drgevent)
        {
            var dragAndDropHandlerInterpreter = InputInterpreter as IDragDropHandler;
            // Returns false without awaiting when no drag-drop interpreter is active.
            return dragAndDropHandlerInterpreter != null && await dragAndDropHandlerInterpreter.DragDrop(drgevent);
        }

        public void QueryContinueDrag(QueryContinueDragEventArgs qcdevent)
        {
            var dragAndDropHandlerInterpreter = InputInterpreter as IDragDropHandler;
            if (dragAndDropHandlerInterpreter != null)
            {
                dragAndDropHandlerInterpreter.QueryContinueDrag(qcdevent);
            }
        }

        public void GiveFeedback(GiveFeedbackEventArgs gfbevent)
        {
            var dragAndDropHandlerInterpreter = InputInterpreter as IDragDropHandler;
            if (dragAndDropHandlerInterpreter != null)
            {
                dragAndDropHandlerInterpreter.GiveFeedback(gfbevent);
            }
        }

        /// <summary>
        /// Maps a block or a block port to its block's index through the view elements. Returns -1
        /// for other elements or when no view block is found.
        /// </summary>
        private int GetBlockIndex(ModelElementHost element)
        {
            IBlock parentBlock = null;
            if (element.IsBlockKind)
            {
                parentBlock = View.GetViewElement(element) as IBlock;
            }
            else if (element.IsBlockPort)
            {
                parentBlock = (View.GetViewElement(element) as BlockPortConnector)?.ParentContainer;
            }
            if (parentBlock == null)
            {
                return -1;
            }
            return parentBlock.FindBlockIndex();
        }

        private int GetPivotBlockIndex()
        {
            // A missing pivot gives -1, which is raised to 0, so Shift ranges then start from the
            // first block.
            return Math.Max(0, GetBlockIndex(pivotElement));
        }

        void IViewController.PaintBackground(PaintEventArgs args)
        {
            InputInterpreter.PaintBackground(args);
        }

        void IViewController.PaintForeground(PaintEventArgs args)
        {
            InputInterpreter.PaintForeground(args);
        }

        /// <summary>
        /// Picks the slot for quick filter insertion. It uses the slot held by the default
        /// interpreter if there is one. Otherwise it takes the slot after the last selected filter
        /// instance, and with no selected instance the last slot of a Process section.
        /// </summary>
        public void BeginQuickFilterInsertion()
        {
            if (!IsIdle)
            {
                InputInterpreter.Finish(true);
            }
            FilterInsertionSlot quickInsertionSlot = FilterInsertionSlot.Empty;
            if (InputInterpreter is DefaultInputInterpreter defInterpreter)
            {
                quickInsertionSlot = defInterpreter.InsertionSlot;
            }
            if (quickInsertionSlot.IsEmpty)
            {
                var insertionSlots = FilterInsertionSlot.GetSlots(View);
                var lastSelectedInstance = selectionService.GetSelectedFilterInstances().LastOrDefault();
                if (lastSelectedInstance != null)
                {
                    // SkipWhile skips slots until one is in the instance's section past its index.
                    // For an instance at section index 2, slots 0 to 2 of that section are skipped
                    // and slot 3 is chosen. If none follows, DefaultIfEmpty yields the overall
                    // last slot.
                    quickInsertionSlot = insertionSlots.SkipWhile(s => s.Section != lastSelectedInstance.ParentSection || s.Index <= lastSelectedInstance.FindSectionScopeIndex()).DefaultIfEmpty(insertionSlots.Last()).FirstOrDefault();
                }
                else
                {
                    quickInsertionSlot = insertionSlots.Where(s => s.Section.SectionType == MacrofilterVariantSectionType.Process).Last();
                }
            }
            View.BeginQuickFilterInsertion(quickInsertionSlot);
        }

        /// <summary>
        /// Compares squared lengths, so no square root is needed. The factor 4 makes the threshold
        /// twice the drag-size diagonal. With a 4×4 drag size the limit is 128: a move of (8, 8)
        /// gives 128 and is not a drag, while (9, 8) gives 145 and is.
        /// </summary>
        private bool IsDragDistance(Point point)
        {
            if (mouseDownPoint == null)
            {
                return false;
            }
            var dragSize = SystemInformation.DragSize;
            int dragLength = dragSize.Width * dragSize.Width + dragSize.Height * dragSize.Height;
            Point pointToDown = new Point(mouseDownPoint.Value.X - point.X, mouseDownPoint.Value.Y - point.Y);
            int distance = pointToDown.X * pointToDown.X + pointToDown.Y * pointToDown.Y;
            return distance > dragLength * 4;
        }

        /// <summary>
        /// Null is allowed, as for the outgoing interpreter on the first assignment in the
        /// constructor.
        /// </summary>
        private void SubscribeInterpreterEvents(IViewInputInterpreter interpreter)
        {
            if (interpreter != null)
            {
                interpreter.Changed += Interpreter_Changed;
                interpreter.Finished += Interpreter_Finished;
                interpreter.CursorChangeRequested += Interpreter_CursorChangeRequested;
            }
        }

        private void Interpreter_CursorChangeRequested(object sender, CursorChangeRequestEventArgs e)
        {
            // Lets the active interpreter set the cursor while it runs. The setter later resets
            // the cursor to the next interpreter's default.
            ProgramCanvas.Cursor = e.Cursor;
        }

        private void UnsubscribeInterpreterEvents(IViewInputInterpreter interpreter)
        {
            if (interpreter != null)
            {
                interpreter.Changed -= Interpreter_Changed;
                interpreter.Finished -= Interpreter_Finished;
                interpreter.CursorChangeRequested -= Interpreter_CursorChangeRequested;
            }
        }

        /// <summary>
        /// Reuses the active default interpreter when there is one, so assigning the result back
        /// through the setter is a no-op rather than a reset.
        /// </summary>
        private IViewInputInterpreter GetDefaultInterpreter()
        {
            return InputInterpreter as DefaultInputInterpreter ?? new DefaultInputInterpreter(selectionService, highlightService, this);
        }

        /// <summary>
        /// Starts from a connection creator: Connection mode for the left button, DragDropInitiator
        /// for the right. Then applies per-type rules. If nothing applies, the default interpreter
        /// is returned.
        /// </summary>
        private IViewInputInterpreter GetInterpreter(ModelElementHost element, MouseEventArgs mouseEventArgs)
        {
            IViewInputInterpreter res = null;
            if (mouseEventArgs.Button == MouseButtons.Left)
            {
                res = GetConnectionCreator(element, mouseEventArgs, ConnectionCreator.CreatorMode.Connection);
            }
            else if (mouseEventArgs.Button == MouseButtons.Right)
            {
                res = GetConnectionCreator(element, mouseEventArgs, ConnectionCreator.CreatorMode.DragDropInitiator);
            }

            switch (element.Type)
            {
                case ProgramElementType.None:
                    {
                        // On empty space, a left drag starts a rubber-band RangeSelector from the
                        // original press point.
                        if (mouseEventArgs.Button == MouseButtons.Left && IsDragDistance(mouseEventArgs.Location) && mouseDownPoint != null)
                        {
                            res = new RangeSelector(mouseDownPoint.Value, View, selectionService);
                        }
                        break;
                    }
                case ProgramElementType.FilterInstance:
                    {
                        // Filter instances always replace any connection creator with an instance
                        // mover. When no instance is selected this yields null, and the default
                        // interpreter is used.
                        res = GetInstanceMoverInterpreter();
                        break;
                    }
                case ProgramElementType.CommentBlock:
                    {
                        // A comment block keeps a connection creator if one was made, and
                        // otherwise becomes an instance mover.
                        if (!(res is ConnectionCreator))
                        {
                            res = GetInstanceMoverInterpreter();
                        }
                        break;
                    }
                default:
                    break;
            }
            return res ?? GetDefaultInterpreter();
        }

        /// <summary>
        /// Connection parts, data sources and ports can start a connection. The element's view may
        /// still refuse at the given point if it is a connectable origin. A view that is not an
        /// origin, or no view at all, accepts the start element as it is.
        /// </summary>
        private ModelElementHost GetConnectionStartElement(ModelElementHost element, Point location)
        {
            ModelElementHost startElement = ModelElementHost.Empty;
            switch (element.Type)
            {
                case ProgramElementType.ConnectionArrow:
                case ProgramElementType.ConnectionLine:
                case ProgramElementType.ConnectionsRoot:
                case ProgramElementType.ConnectionLabel:
                case ProgramElementType.DataConnectionSource:
                    {
                        startElement = element;
                        break;
                    }
                default:
                    {
                        if (element.IsPort)
                        {
                            startElement = element;
                        }
                        break;
                    }
            }
            var programElement = View.GetViewElement(element) as IConnectableOrigin;
            return (programElement == null || programElement.CanInitConnection(location) ? startElement : ModelElementHost.Empty);
        }

        private IViewInputInterpreter GetConnectionCreator(ModelElementHost element, MouseEventArgs args,
            ConnectionCreator.CreatorMode mode)
        {
            // An active connection creator is returned unchanged, so repeated calls during one
            // gesture keep the same creator.
            if (InputInterpreter is ConnectionCreator)
            {
                return InputInterpreter as ConnectionCreator;
            }
            // A connection is created only with no modifier keys held, and only when dragging or
            // handling an external drop.
            if (Control.ModifierKeys == 0)
            {
                if (mode == ConnectionCreator.CreatorMode.DragDropHandler || IsDragDistance(args.Location))
                {
                    // The start point is the press point, or Point.Empty when there is no press,
                    // as in an external drag.
                    var startElement = GetConnectionStartElement(element, mouseDownPoint ?? Point.Empty);
                    if (startElement.IsEmpty == false)
                    {
                        return new ConnectionCreator(startElement, mouseDownPoint == null ? null : View as IConnectionRenderer, highlightService,
                                                     selectionService, this, mode);
                    }
                }
            }
            return null;
        }

        private IViewInputInterpreter GetInstanceMoverInterpreter()
        {
            // Only selected instances that also belong to the current variant's
            // InstancesWithInitialization are moved. No selection, or no press point, yields null.
            var selectedFilers = selectionService.GetSelectedFilterInstances().Intersect(View.MacrofilterVariant.InstancesWithInitialization);
#pragma warning disable HAA0502  // Explicit new reference type allocation
            if (selectedFilers != null && selectedFilers.Any() && mouseDownPoint != null)
            {
                var res = new InstanceMover(selectedFilers, mouseDownPoint.Value, this, true);
                SubscribeInterpreterEvents(res);
                return res;
            }
            return null;
#pragma warning restore HAA0502  // Explicit new reference type allocation
        }

        private void Interpreter_Changed(object sender, InvalidateEventArgs e)
        {
            // An empty rectangle means the interpreter wants the whole view repainted.
            if (e.InvalidRect.IsEmpty)
            {
                View.Invalidate();
            }
            else
            {
                View.Invalidate(e.InvalidRect);
            }
        }
        
        /// <summary>
        /// When a gesture interpreter reports that it has finished, control returns to the default
        /// interpreter and the cursor is reset.
        /// </summary>
        private void Interpreter_Finished(object sender, EventArgs e)
        {
            if (!IsIdle)
            {
                InputInterpreter = GetDefaultInterpreter();
            }
            ProgramCanvas.Cursor = Cursors.Default;
        }

        private void CoolHotElementsDown()
        {
            CoolHotElementsDown(HotElementActivationMethod.Any);
        }

        /// <summary>
        /// With Any, every hot element is cooled. Otherwise only elements that are hot or can be
        /// activated by the given method are cooled. ToList takes a snapshot before IsHot is
        /// changed, and the invalidated area is the union of the elements' bounds.
        /// </summary>
        public void CoolHotElementsDown(HotElementActivationMethod activationMethod)
        {
            Rectangle invalidateRect = Rectangle.Empty;
            foreach (IHotElement element in View.GetHotElements(false).Where(element => element.IsHot ||
                activationMethod == HotElementActivationMethod.Any ||
                (element as IHotActionElement)?.CanActivate(null, activationMethod) == true).ToList())
            {
                if (invalidateRect.IsEmpty)
                {
                    invalidateRect = element.Bounds;
                }
                else
                {
                    invalidateRect = Rectangle.Union(invalidateRect, element.Bounds);
                }
                element.IsHot = false;
                if (!invalidateRect.IsEmpty)
                {
                    View.Invalidate(invalidateRect);
                }
            }
        }

        /// <summary>
        /// Activates an element only if it is an action element that can be activated by this
        /// method at this point. Programmatic activation passes no point. Hover repaints only the
        /// element's bounds; other methods repaint the whole view.
        /// </summary>
        public bool ActivateHotElement(IHotElement hotElement, Point point, HotElementActivationMethod activationMethod)
        {
            IHotActionElement actionElement = hotElement as IHotActionElement;
            if (actionElement != null && actionElement.CanActivate(point, activationMethod))
            {
                hotElement.IsHot = true;
                actionElement.Activate(activationMethod != HotElementActivationMethod.Programatic ? point : null, this, activationMethod);
                if (activationMethod == HotElementActivationMethod.Hover)
                {
                    View.Invalidate(hotElement.Bounds);
                }
                else
                {
                    View.Invalidate();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows no menu and returns null for an empty item list. Otherwise it records the strip so
        /// a change of view source can close it.
        /// </summary>
        public ContextMenuStrip ShowToolStrip( IEnumerable<ToolStripItem> items, Point programLocation, bool center)
        {
            if( items.Count() == 0)
            {
                return null;
            }
            currentMenuStrip = ProgramCanvas.ShowToolStrip(items, programLocation, center);
            currentMenuStrip.Closed += CurrentMenuStrip_Closed;
            return currentMenuStrip;
        }

        /// <summary>
        /// Detaches itself so the handler runs once per strip, then forgets the strip.
        /// </summary>
        private void CurrentMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if(sender is ContextMenuStrip)
            {
                ((sender as ContextMenuStrip)).Closed -= CurrentMenuStrip_Closed;
            }
            currentMenuStrip = null;
        }

        /// <summary>
        /// Clears the press point. Unless forced, it leaves a drag-drop interpreter in place while
        /// it is dropping, and otherwise returns to the default interpreter.
        /// </summary>
        public void SetIdle(bool ignoreInterpreterState)
        {
            mouseDownPoint = null;
            if (ignoreInterpreterState == false)
            {
                var dragDrop = InputInterpreter as IDragDropHandler;
                if (dragDrop != null && dragDrop.IsDropping)
                {
                    return;
                }
            }
            InputInterpreter = GetDefaultInterpreter();
        }

        /// <summary>
        /// Switches to a filter drag handler only when the payload holds a repository item, item
        /// set or grouped set. Other payloads leave the interpreter unchanged.
        /// </summary>
        public void BeginDragHandling(IDataObject data)
        {
            FilterDragHandler filterDragHandler;
            if (TryCreateFilterDragHandler(data, out filterDragHandler))
            {
                InputInterpreter = filterDragHandler;
            }
        }
    }
}
